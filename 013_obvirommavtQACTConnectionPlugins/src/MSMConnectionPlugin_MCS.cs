/*
 * Media control and file transfer calls. Each builds an input or command, sends it through the
 * transporter, then passes it to TranslateMCSFTSResultCode, which turns the target's own result
 * codes 1 to 4 into specific CPResult codes. Recording, playback and combined play-and-record each
 * take one command. PushFileToTarget opens a file on the phone, writes it in chunks bounded by the
 * maximum ACPH buffer and closes it, stopping at the first failing step.
 */
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Media Control Services FTS related functionality
    /// </summary>
    partial class MSMConnectionPlugin
    {
        #region Media Control Services
        //added for MCS and FTS APIs
        //---------------------------------------
        public CPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration,
                            uint channel, uint samplerate, string filepath)
        {
            // Every argument is copied unchanged into the record input; duration is the only
            // signed value among them.
            MCSStartRecordInput input = new MCSStartRecordInput();
            input.TXDeviceID = txdeviceID;
            input.WriteToFile = write;
            input.Bitwidth = bitwidth;
            input.RecordingDuration = duration;
            input.NumberOfChannels = channel;
            input.Samplerate = samplerate;
            input.FileName = filepath;

            CMD_MCS_StartRecord cmdObject = new CMD_MCS_StartRecord(input);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            // Runs even when the transport succeeded, so a target code of 1 to 4 replaces a
            // TC_SUCCESS result.
            TranslateMCSFTSResultCode(commandObj, ref result);

            return result;
        }


        /// <summary>
        /// One stop command with no parameters; its result goes through the same code translation
        /// as the start calls.
        /// </summary>
        public CPResult StopRecording()
        {
            CMD_MCS_Stop cmdObject = new CMD_MCS_Stop();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            TranslateMCSFTSResultCode(commandObj, ref result);
            return result;
        }

        /// <summary>
        /// Functions to start play and record together - the same record session params
        /// </summary>
        /// <returns></returns>
        public CPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write,
                           uint bitwidth, int duration, uint channel, uint samplerate,
                           string playfilepath, string recfilepath, uint playbackMode)
        {
            /* -------------- START RECORD --------------- */
            MCSStartRecordInput rec_input = new MCSStartRecordInput();
            // Bitwidth, duration, channel count and sample rate are shared: the same values go
            // into both the record half and the play half.
            rec_input.TXDeviceID = txdeviceID;
            rec_input.WriteToFile = write;
            rec_input.Bitwidth = bitwidth;
            rec_input.RecordingDuration = duration;
            rec_input.NumberOfChannels = channel;
            rec_input.Samplerate = samplerate;
            rec_input.FileName = recfilepath;

            /* -------------- START PLAY --------------- */
            MCSStartPlaybackInput play_input = new MCSStartPlaybackInput();
            play_input.RXDeviceID = rxdeviceID;
            play_input.PlaybackMode = playbackMode;
            play_input.Bitwidth = bitwidth;
            play_input.PlaybackDuration = duration;
            play_input.NumberOfChannels = channel;
            play_input.Samplerate = samplerate;
            play_input.FileName = playfilepath;

            // Both halves travel in one command, so play and record start from a single request.
            CMD_MCS_StartPlaybackRecord cmdObject = new CMD_MCS_StartPlaybackRecord(play_input, rec_input);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            TranslateMCSFTSResultCode(commandObj, ref result);

            return result;
        }

        /// <summary>
        /// Functions to start play back
        /// </summary>
        /// <returns></returns>
        public CPResult StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate, string playfilepath, uint playbackMode)
        {
            // Mirrors the play half of StartPlayRecording, sent on its own.
            MCSStartPlaybackInput input = new MCSStartPlaybackInput();
            input.RXDeviceID = rxdeviceID;
            input.PlaybackMode = playbackMode;
            input.Bitwidth = bitwidth;
            input.PlaybackDuration = duration;
            input.NumberOfChannels = channel;
            input.Samplerate = samplerate;
            input.FileName = playfilepath;

            CMD_MCS_StartPlayback cmdObject = new CMD_MCS_StartPlayback(input);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            TranslateMCSFTSResultCode(commandObj, ref result);

            return result;
        }


        /// <summary>
        /// sends all the content of a file stored in a stream of bytes to the phone, 
        /// writes the content to a file (previously opened) named phoneFilePath and
        /// closes the file on the phone.
        /// It is a utility built using a stream of packets to send a large number of bytes to phone
        /// responses is QACT are also threshed out here itself
        /// </summary>
        /// <param name="fileDataToWrite"></param>
        /// <param name="phoneFilePath"></param>
        /// <returns></returns>
        public virtual CPResult PushFileToTarget(byte[] fileDataToWrite, string phoneFilePath)
        {
            uint maxACPHBufferSize;
            CPResult result = GetMaxACPHBufferSize(out maxACPHBufferSize);
            // Each write chunk is 16 bytes smaller than the maximum buffer. Example: a 4096-byte
            // maximum gives 4080-byte chunks, so a 10000-byte file goes as 4080, 4080 and 1840
            // bytes.
            int availableMtuSize = (int)maxACPHBufferSize - 16;
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                return result;
            }

            // The handle returned by the open command addresses every following write and the
            // close.
            CMD_FTS_OpenFile fileOpenCommand = new CMD_FTS_OpenFile(phoneFilePath);
            BaseACPHCommand commandObj = fileOpenCommand;
            result = m_Transporter.SendCommand(ref commandObj);
            TranslateMCSFTSResultCode(commandObj, ref result);
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                return result;
            }

            System.IO.MemoryStream source = new System.IO.MemoryStream(fileDataToWrite);
            int remaining;
            int chunkSize;
            byte[] dataChunk;
            CMD_FTS_WriteFileData filedataCommand;

            // An empty array sends no write, only the open and the close.
            while (source.Position < source.Length)
            {
                remaining = (int)(source.Length - source.Position);
                chunkSize = (remaining > availableMtuSize) ? availableMtuSize : remaining;
                dataChunk = new byte[chunkSize];
                // Reads chunkSize bytes from the in-memory copy, which advances Position for the
                // loop test.
                source.Read(dataChunk, 0, chunkSize);

                filedataCommand = new CMD_FTS_WriteFileData(fileOpenCommand.FileHandle, dataChunk);
                commandObj = filedataCommand;
                result = m_Transporter.SendCommand(ref commandObj);
                TranslateMCSFTSResultCode(commandObj, ref result);
                // The first failing write ends the call with that result, and no close command is
                // sent then.
                if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    return result;
                }
            }

            CMD_FTS_CloseFile fileCloseCommand = new CMD_FTS_CloseFile(fileOpenCommand.FileHandle);
            commandObj = fileCloseCommand;
            result = m_Transporter.SendCommand(ref commandObj);
            TranslateMCSFTSResultCode(commandObj, ref result);
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                return result;
            }

            // Replaces the close command's description once every step has succeeded.
            result.Description = "Push file to phone completed";
            return result;
        }

        /// <summary>
        /// The interpretation for the CMD Sessions is both the enumerated and literal string res.
        /// Bcas MCSFTSResultCode enums are private members inside the MCS FTS Class
        /// </summary>
        /// <param name="cmdObject"></param>
        /// <param name="result"></param>
        private void TranslateMCSFTSResultCode(BaseACPHCommand cmdObject, ref CPResult result)
        {
            string timerFlag = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
            // Codes outside 1 to 4 leave the result untouched, including any transport failure.
            switch (cmdObject.ResultCode)
            {
                case PUSH_TARGET_FAILED:
                    result.Code = CPResult.CP_RESULT.FTS_ERR_PUSH_FILE_TO_TARGET_FAILED;
                    result.Description = "Failed to push file to phone";
                    break;

                case UNSUPPORTED_TARGET:
                    result.Code = CPResult.CP_RESULT.MCS_FTS_UNSUPPORTED_TARGET;
                    result.Description = "Media Control Service and File Transfer Service not supported";
                    break;

                case STOP_RECORDING_FAILED:
                    result.Code = CPResult.CP_RESULT.MCS_STOP_RECORDING_FAILED;
                    result.Description = "Failed to stop recording";
                    break;

                case START_PLAYRECORDING_FAILED:
                    result.Code = CPResult.CP_RESULT.MCS_START_PLAYRECORDING_FAILED;
                    result.Description = "Failed to stop playback recording";
                    break;
            }
        }
        #endregion
    }
}

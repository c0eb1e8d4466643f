using obviro.mm.avt.Diagnostics.Logging;
using System;
using System.Collections.Generic;

namespace obviro.mm.avt.FluenceCustomControls.Utility
{
    /// <summary>
    /// Utility class containing helper routines to parse CRL payload
    /// </summary>
    public static class LogCodeParsers
    {
        /// <summary>
        /// Parses the CRL payload for Data Logging (log code: 0x184B)
        /// </summary>
        /// <param name="data">Byte array containing the payload to be parsed</param>
        /// <returns>Dictionary mapping each PID found in the byte array to its payload</returns>
        public static Dictionary<uint, byte[]> ParseLogCode_0x184B(byte[] data)
        {
            Dictionary<uint, byte[]> PIDsToPayloadDic = new Dictionary<uint, byte[]>();

            UInt16[] groupSize = new UInt16[1];
            UInt16[] chCount = new UInt16[1];
            UInt16[] version = new UInt16[1];
            UInt32[] moduleID = new UInt32[1];
            UInt32[] PID = new UInt32[1];
            UInt16[] paramSize = new UInt16[1];
            UInt16[] paramSubSize = new UInt16[1];
            byte[] parameterValue = null;

            // The header is group size (2 bytes), channel count (2) and version (2), each copied
            // in host byte order through a one-element array. The version value is then used as
            // the byte length of the SET block, so version 6 puts the first record at offset 12.
            int curOffSet = 0;
            //Parse the groupsize
            Buffer.BlockCopy(data, curOffSet, groupSize, 0, 2);
            curOffSet += 2;
            //Parse the Channel count
            Buffer.BlockCopy(data, curOffSet, chCount, 0, 2);
            curOffSet += 2;
            //Parse the version
            Buffer.BlockCopy(data, curOffSet, version, 0, 2);
            curOffSet += 2;
            //Parse the SET
            if (version[0] > 0)
            {
                parameterValue = new byte[version[0]];
                Buffer.BlockCopy(data, curOffSet, parameterValue, 0, version[0]);
                curOffSet += version[0];
            }
            //Parse the Audio data
            while (curOffSet < data.Length)
            {
                // Each record is module ID (4 bytes), PID (4), paramSize (2), paramSubSize (2),
                // then paramSize bytes of value. For example, paramSize 8 gives a 20-byte record.
                Buffer.BlockCopy(data, curOffSet, moduleID, 0, 4);
                curOffSet += 4;
                Buffer.BlockCopy(data, curOffSet, PID, 0, 4);
                curOffSet += 4;
                Buffer.BlockCopy(data, curOffSet, paramSize, 0, 2);

                // This check runs while curOffSet still points at the paramSize field. On failure
                // the loop stops and the PIDs parsed so far are returned.
                if (paramSize[0] + curOffSet > data.Length)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "LogCodeParsers", "Unable to parse the remaining payload.");
                    break;
                }

                curOffSet += 2; // move the pointer 2 bytes forward
                Buffer.BlockCopy(data, curOffSet, paramSubSize, 0, 2);
                curOffSet += 2; // move the pointer 2 bytes forward
                parameterValue = new byte[paramSize[0]];
                Buffer.BlockCopy(data, curOffSet, parameterValue, 0, paramSize[0]);
                curOffSet += paramSize[0];
                // Dictionary.Add throws ArgumentException if the same PID appears twice in one
                // payload.
                PIDsToPayloadDic.Add(PID[0], parameterValue);
            }
            return PIDsToPayloadDic;
        }

        /// <summary>
        /// Parses the CRL payload for SPF Output (log code: 0x158A)
        /// </summary>
        /// <param name="data">CRL Payload</param>
        /// <param name="timeInMs">On return, this will be assiged the Timestamp (in ms) for the captured output</param>
        /// <param name="tapPoint">On return, this will be assiged the tap point for the captured output</param>
        /// <param name="sampleRate">On return, this will be assiged the sample rate for the captured output</param>
        /// <param name="numChannels">On return, this will be assiged the number of channels for the captured output</param>
        /// <param name="payload">On return, this will be assiged the output PCM data as a byte[]</param>
        /// <returns>True on success, false if the log header size or the payload size is invalid.</returns>
        public static bool ParseLogCode_0x158A(byte[] data, ref ulong timeInMs, ref uint tapPoint, 
            ref uint sampleRate, ref uint numChannels, ref byte[] payload)
        {
            // 68 is the full header including its own 2-byte size field:
            // 2+2+4+4+4+4+2+2+4+8+2+2+4+4+2+1+1+16. The PCM samples therefore start at offset 68.
            const ushort SPF_LOG_CODE_STREAM_BUFFER_HDR_SIZE = 68;
            bool bRet = true;
            int curOffSet = 0;
            byte[] reserved_str = new byte[16];
            ushort logHeaderSize;

            logHeaderSize = BitConverter.ToUInt16(data, curOffSet);
            curOffSet += sizeof(ushort);
            // Only the exact header size is accepted. Any other value returns false with all ref
            // outputs untouched.
            if (logHeaderSize == SPF_LOG_CODE_STREAM_BUFFER_HDR_SIZE)
            {
                UInt16 version = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;                
                UInt32 filenamecount = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;                
                UInt32 Reserved = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                UInt32 nPayloadSize = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                UInt32 searchkey = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                UInt16 connectionid = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;
                UInt16 moduleid = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;
                UInt32 format = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                timeInMs = BitConverter.ToUInt64(data, curOffSet);
                curOffSet += 8;
                UInt16 pad = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;
                UInt16 HeaderPayloadSize = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;
                tapPoint = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                sampleRate = BitConverter.ToUInt32(data, curOffSet);
                curOffSet += 4;
                numChannels = BitConverter.ToUInt16(data, curOffSet);
                curOffSet += 2;
                byte bitsPerSample = data[curOffSet];
                curOffSet++;
                byte interleaved = data[curOffSet];
                curOffSet++;
                System.Buffer.BlockCopy(data, curOffSet, reserved_str, 0, 16);
                curOffSet += 16;
                // By this point timeInMs, tapPoint, sampleRate and numChannels have already been
                // overwritten, so a false return still changes them while payload keeps its old
                // value. Bytes after the payload are ignored.
                if (nPayloadSize > (uint)(data.Length - curOffSet))
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "LogCodeParsers", "Error parsing logCode 0x158A: Invalid payload size!!");
                    return false;
                }
                payload = new byte[nPayloadSize];
                System.Buffer.BlockCopy(data, curOffSet, payload, 0, (int)nPayloadSize);
                curOffSet += (int)nPayloadSize;

                // A value of 0 means the samples are stored channel after channel. A single
                // channel is identical in both layouts, so only multi-channel data is reordered.
                if (interleaved == 0)
                {
                    if (numChannels > 1)
                    {
                        payload = interleavePCM(payload, numChannels);
                    }
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "LogCodeParsers", "Error parsing logCode 0x158A: Invalid logHeaderSize!!");
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Parses the CRL payload for PCM Data Logging (log code: 0x184B)
        /// </summary>
        /// <param name="data">CRL Paylaod</param>
        /// <param name="tapPoint">On return, this will be assiged the tap point for the captured output</param>
        /// <param name="sampleRate">On return, this will be assiged the sample rate for the captured output</param>
        /// <param name="numChannels">On return, this will be assiged the number of channels for the captured output</param>
        /// <param name="payload">On return, this will be assiged the output PCM data as a byte[]</param>
        /// <returns>True on success, false if the payload size exceeds the provided data.</returns>
        public static bool ParseLogCode_0x184B_PCMData(byte[] data, out uint tapPoint, out uint sampleRate,  out uint numChannels, out byte[] payload)
        {
            bool bRet = true;
            int curOffSet = 0;
            UInt32 nPayloadSize;
            byte[] reserved_str = new byte[32];
            byte interleaved;

            // The header is payload size (4 bytes), tap point (4), sample rate (4), channels (2),
            // bits per sample (1), interleaved flag (1) and 32 reserved bytes. The samples
            // therefore start at offset 48.
            nPayloadSize = BitConverter.ToUInt32(data, curOffSet);
            curOffSet += sizeof(UInt32);
            tapPoint = BitConverter.ToUInt32(data, curOffSet);
            curOffSet += sizeof(UInt32);
            sampleRate = BitConverter.ToUInt32(data, curOffSet);
            curOffSet += sizeof(UInt32);
            numChannels = BitConverter.ToUInt16(data, curOffSet);
            curOffSet += sizeof(UInt16);
            byte bitsPerSample = data[curOffSet];
            curOffSet++;
            interleaved = data[curOffSet];
            curOffSet++;
            System.Buffer.BlockCopy(data, curOffSet, reserved_str, 0, 32);
            curOffSet += 32;
            if (nPayloadSize > (uint)(data.Length - curOffSet))
            {
                Logger.Instance.Log(LogMsgTypes.Error, "LogCodeParsers", "Error parsing PCM data: Invalid payload size!!");
                // An out parameter must be assigned on every path, so the failure path returns an
                // empty array. The other outputs already hold the parsed header values.
                payload = new byte[0];
                return false;
            }
            payload = new byte[nPayloadSize];
            System.Buffer.BlockCopy(data, curOffSet, payload, 0, (int)nPayloadSize);
            curOffSet += (int)nPayloadSize;

            if (interleaved == 0)
            {
                if (numChannels > 1)
                {
                    payload = interleavePCM(payload, numChannels);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Helper method to interleave PCM data from de-interleaved data
        /// </summary>
        /// <param name="payload">De-interleaved PCM data as byte[]</param>
        /// <param name="numChannels">Number of audio channels</param>
        /// <returns>Interleaved PCM data as byte[] (16-bit samples assumed)</returns>
        private static byte[] interleavePCM(byte[] payload, uint numChannels)
        {
            byte[] interleavedPCM = new byte[payload.Length];
            // Integer division splits the payload into equal blocks, one per channel. With 12
            // bytes and 2 channels, each block holds 6 bytes (3 samples) and the output is L0 R0
            // L1 R1 L2 R2. Remainder bytes stay zero in the output, and each block must be a whole
            // number of 2-byte samples.
            int channelBufferLength = payload.Length / (int)numChannels; //assuming int16 (2 bytes per sample PCM)
            int curOffSet = 0;
            int interleaveCounter = 0;
            List<byte[]> channelBuffers = new List<byte[]>();

            for (uint channel = 0; channel < numChannels; channel++)
            {
                byte[] channelBuffer = new byte[channelBufferLength];
                Buffer.BlockCopy(payload, curOffSet, channelBuffer, 0, channelBufferLength);
                curOffSet += channelBufferLength;
                channelBuffers.Add(channelBuffer);
            }

            curOffSet = 0;
            for (int bufferIndex = 0; bufferIndex < channelBufferLength; bufferIndex += 2)
            {
                for (int channel = 0; channel < numChannels; channel++)
                {
                    Buffer.BlockCopy(channelBuffers[channel], bufferIndex, interleavedPCM, curOffSet, 2);
                    curOffSet += 2;
                }                
            }
            return interleavedPCM;
        }

        /// <summary>
        /// Helper method to extracted data contained in a time series log RTM data format <para>NOTE: Used for RTM logging data via CRL</para>
        /// </summary>
        /// <param name="data">Data to be parsed</param>
        /// <param name="curOffset">Current offset in the provided <paramref name="data"/></param>
        /// <param name="payloadLength">Length of the payload to extracted</param>
        /// <returns>Returns the extracted <paramref name="data"/> as a byte[]</returns>
        public static byte[] ParsePayload_RTMdata(byte[] data, int curOffset, int payloadLength)
        {
            // The result is always payloadLength bytes long. If data is null or too short it stays
            // all zeros, and a negative payloadLength throws from the array allocation.
            byte[] extractedData = new byte[payloadLength];
            if (data != null)
            {
                if (data.Length >= (payloadLength + curOffset))
                {
                    Buffer.BlockCopy(data, curOffset, extractedData, 0, payloadLength);
                }
            }
            return extractedData;
        }
    }
}

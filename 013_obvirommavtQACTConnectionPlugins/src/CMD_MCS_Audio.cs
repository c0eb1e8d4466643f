/*
 * Serialises audio record requests and combined playback-and-record requests into little-endian
 * byte payloads. It also defines a command that sends only CMD_MCS_STOP, plus the two settable
 * input holders the payloads are read from. Each command keeps its inputs from construction until
 * ConstructCommandPayload writes them field by field into a MemoryStream and stores the bytes in
 * CommandPayload. Every file name goes through CMD_MCS_StartPlayback.WriteFileName, so all name
 * fields in these payloads share one layout.
 */
using System.IO;
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMD_MCS_StartRecord : BaseACPHCommand
    {
        public MCSStartRecordInput RecordInputParams
        {
            get;
            internal set;
        }

        public CMD_MCS_StartRecord(MCSStartRecordInput recInputParams) : base(TargetCommands.CMD_MCS_REC)
        {
            RecordInputParams = recInputParams;
        }
        /// <summary>
        /// Writes six 4-byte fields, TXDeviceID through WriteToFile (24 bytes), and then the
        /// file-name block. It always returns true. RecordInputParams must be non-null here, or the
        /// first Write throws NullReferenceException.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            // The order of these writes and each property's C# type fix the wire layout. Every
            // field is a uint or an int, so each takes exactly four bytes; changing a type or
            // reordering a line shifts every later offset.
            CmdBuffer.Write(RecordInputParams.TXDeviceID);
            CmdBuffer.Write(RecordInputParams.Samplerate);
            CmdBuffer.Write(RecordInputParams.NumberOfChannels);
            CmdBuffer.Write(RecordInputParams.Bitwidth);
            CmdBuffer.Write(RecordInputParams.RecordingDuration);
            CmdBuffer.Write(RecordInputParams.WriteToFile);
            // FileName buffer in ACPH is 256 bytes: the UTF-8 byte count, then the name padded
            // with zeros (or cut) to 256 bytes.
            CMD_MCS_StartPlayback.WriteFileName(CmdBuffer, RecordInputParams.FileName);

            // ToArray copies all bytes written, whatever the stream position, and flushing the
            // writer first makes sure none are left buffered in it.
            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }
    }

    public class CMD_MCS_StartPlaybackRecord : BaseACPHCommand
    {
        public MCSStartPlaybackInput PlayInputParams
        {
            get;
            internal set;
        }

        public MCSStartRecordInput RecordInputParams
        {
            get;
            internal set;
        }

        /// <summary>
        /// Playback parameters come first here, but the payload below writes the record block
        /// first.
        /// </summary>
        public CMD_MCS_StartPlaybackRecord(MCSStartPlaybackInput playInputParams, MCSStartRecordInput recInputParams) : 
                                                                            base(TargetCommands.CMD_MCS_PLAY_REC)
        {
            PlayInputParams = playInputParams;
            RecordInputParams = recInputParams;
        }
        /// <summary>
        /// The payload is the record block in the same order CMD_MCS_StartRecord writes it, then
        /// the playback block of six 4-byte fields and its own file name. Both input objects must
        /// be non-null.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream CmdBufferStream = new MemoryStream();
            BinaryWriter CmdBuffer = new BinaryWriter(CmdBufferStream);

            CmdBuffer.Write(RecordInputParams.TXDeviceID);
            CmdBuffer.Write(RecordInputParams.Samplerate);
            CmdBuffer.Write(RecordInputParams.NumberOfChannels);
            CmdBuffer.Write(RecordInputParams.Bitwidth);
            CmdBuffer.Write(RecordInputParams.RecordingDuration);
            CmdBuffer.Write(RecordInputParams.WriteToFile);
            CMD_MCS_StartPlayback.WriteFileName(CmdBuffer, RecordInputParams.FileName);


            // The playback block starts right after the 256-byte record name, at a fixed offset.
            CmdBuffer.Write(PlayInputParams.RXDeviceID);
            CmdBuffer.Write(PlayInputParams.Samplerate);
            CmdBuffer.Write(PlayInputParams.NumberOfChannels);
            CmdBuffer.Write(PlayInputParams.Bitwidth);
            CmdBuffer.Write(PlayInputParams.PlaybackMode);
            CmdBuffer.Write(PlayInputParams.PlaybackDuration);
            CMD_MCS_StartPlayback.WriteFileName(CmdBuffer, PlayInputParams.FileName);

            CmdBuffer.Flush();
            CmdBufferStream.Flush();

            CommandPayload = CmdBufferStream.ToArray();
            return true;
        }
    }

    public class CMD_MCS_Stop : BaseACPHCommand
    {
        /// <summary>
        /// Neither payload construction nor response parsing is overridden, so both come from
        /// BaseACPHCommand.
        /// </summary>
        public CMD_MCS_Stop() : base(TargetCommands.CMD_MCS_STOP)
        {

        }
    }

    /// <summary>
    /// Both record payload builders read this holder. RecordingDuration is its only signed field,
    /// and it is still written as four bytes.
    /// </summary>
    public class MCSStartRecordInput
    {
        public uint TXDeviceID
        {
            get;
            set;
        }

        public uint Samplerate
        {
            get;
            set;
        }

        public uint NumberOfChannels
        {
            get;
            set;
        }

        public uint Bitwidth
        {
            get;
            set;
        }

        public int RecordingDuration
        {
            get;
            set;
        }

        public uint WriteToFile
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public MCSStartRecordInput()
        {
        }
    }

    /// <summary>
    /// Holder for the playback block of CMD_MCS_StartPlaybackRecord. PlaybackDuration is its only
    /// signed field.
    /// </summary>
    public class MCSStartPlaybackInput
    {
        public uint RXDeviceID
        {
            get;
            set;
        }

        public uint Samplerate
        {
            get;
            set;
        }

        public uint NumberOfChannels
        {
            get;
            set;
        }

        public uint Bitwidth
        {
            get;
            set;
        }

        public uint PlaybackMode
        {
            get;
            set;
        }

        public int PlaybackDuration
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public MCSStartPlaybackInput()
        {
        }
    }
}

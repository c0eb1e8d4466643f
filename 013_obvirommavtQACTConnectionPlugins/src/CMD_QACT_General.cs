/*
 * Defines parameterless query commands that send only their command ID and read fixed-size fields
 * back from the response. Most parsers give up when CommandResult is false or no payload arrived,
 * leaving the property at its initial value. CMDCheckConnection is the exception: it reads no
 * bytes and takes its answer from CommandResult itself.
 */
using System;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetTGTV : BaseACPHCommand
    {
        public int TGTV
        {
            get;
            internal set;
        }
        public CMDGetTGTV() : base(TargetCommands.CMD_GET_TARGETVERSION)
        {
        }

        /// <summary>
        /// Reads the first four bytes as a signed little-endian int. A shorter payload throws
        /// EndOfStreamException, and extra bytes are ignored.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            TGTV = RespBuffer.ReadInt32();

            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }

    }

    public class CMDCheckConnection : BaseACPHCommand
    {
        public bool isConnected
        {
            get;
            protected set;
        }

        public CMDCheckConnection() : base(TargetCommands.CMD_CHECK_CONNECTION)
        {

        }

        /// <summary>
        /// This always returns true, so a failed check shows up as isConnected being false rather
        /// than as a failed parse.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            isConnected = CommandResult;
            return true;
        }

    }

    public class CMDGetMaxACPHBufferSize : BaseACPHCommand
    {
        /// <summary>
        /// Maximum buffer size (in bytes) supported by ACPH
        /// </summary>
        public uint MaxACPHBuffer
        {
            get;
            set;
        }

        public CMDGetMaxACPHBufferSize() : base(TargetCommands.CMD_QUERY_MAX_RESP_SIZE)
        {
            // A failed or empty response returns before assignment, so the property stays zero in
            // that case.
            MaxACPHBuffer = 0x00;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
            BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

            MaxACPHBuffer = RespBuffer.ReadUInt32();
            RespBuffer.Close();
            RespBufferStream.Close();
            return true;
        }
    }

    public class CMDACPHVersion : BaseACPHCommand
    {
        /// <summary>
        /// Gets the Major Version number of the ACPH Service
        /// </summary>
        public uint Major
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Minor Version number of the ACPH Service
        /// </summary>
        public uint Minor
        {
            get;
            protected set;
        }

        /// <summary>
        /// Constructs the derived ACPHVersion Command
        /// </summary>
        public CMDACPHVersion()
            : base(TargetCommands.CMD_QUERY_ONLINE_VERSION)
        {
            Major = 0x00;
            Minor = 0x00;
        }

        protected override bool ParseResponsePayload()
        {
            if ((CommandResult == false) || (m_respPayload == null))
            {
                return false;
            }

            // Only an exactly 8-byte payload is accepted, read as Major then Minor. A 4- or
            // 12-byte payload is logged as an error and returns false with both values left at
            // zero.
            if (m_respPayload.Length == 0x8)
            {
                MemoryStream RespBufferStream = new MemoryStream(m_respPayload);
                BinaryReader RespBuffer = new BinaryReader(RespBufferStream);

                Major = RespBuffer.ReadUInt32();
                Minor = RespBuffer.ReadUInt32();

                RespBuffer.Close();
                RespBufferStream.Close();
                return true;
            }

            string errMsg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .", m_respPayload.Length);
            // TCLogTag comes from BaseACPHCommand, and the message gives the received length in
            // hex, for example 0xC for 12 bytes.
            Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, errMsg);
            return false;
        }

        /// <summary>
        /// Prepares a string for the received response buffer that could be printed to the console
        /// </summary>
        /// <returns>string to be printed</returns>
        public override string PrintResponseBuffer()
        {
            StringBuilder sBuilder = new StringBuilder();
            // On failure this prints ResultCode with Major and Minor. Those are still the
            // constructor's zeros, because ParseResponsePayload returns before assigning them when
            // CommandResult is false.
            if (CommandResult == true)
            {
                sBuilder.AppendFormat("ACPH Version Info received. Major: {0} Minor: {1}", Major, Minor);
                sBuilder.AppendLine();
            }
            else
            {
                sBuilder.AppendFormat("GetACPHVersionInfo command failed with error code: 0x{0:X}. Defaulting to: Major: {1} Minor: {2}", ResultCode, Major, Minor);
                sBuilder.AppendLine();
            }

            return sBuilder.ToString();
        }
    }
}

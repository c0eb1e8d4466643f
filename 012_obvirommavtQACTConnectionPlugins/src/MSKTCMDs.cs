/*
 * Commands that query the target version, check the connection and read the version pairs of the
 * driver and audio services. None overrides ConstructCommandPayload, so each sends the base
 * class's empty payload. Each decodes its reply in ParseResponsePayload, after the caller has set
 * CommandResult. The two service-version commands start Major and Minor at zero, so a failed query
 * still prints a defined 0.0 version.
 */
using System;
using System.Text;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;   

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// TGT Version info command
    /// </summary>
    public class CMDGetTGTV : BaseACPHCommand
    {
        public int TGTV { get; internal set; }

        #region IACPHCommand Methods
        public CMDGetTGTV()
            : base(TargetCommands.CMD_GET_TARGETVERSION)
        {
            this.m_expectRespPayloadSize = 4;
        }


        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Reads the first four bytes as a signed integer, with no length check. A shorter
            // reply throws, and ParseResponseBuffer turns that into false.
            MemoryStream stream = new MemoryStream(this.m_respPayload);
            BinaryReader reader = new BinaryReader(stream);

            this.TGTV = reader.ReadInt32();

            reader.Close();
            stream.Close();

            return true;
        }
        #endregion
    }

    /// <summary>
    /// This command is used by driver layer to check the MSKT initialization.
    /// </summary>
    public class CMDCheckConnection : BaseACPHCommand
    {
        public Boolean isConnected
        {
            get;
            protected set;
        }

        #region IACPHCommand Methods
        public CMDCheckConnection()
            : base(TargetCommands.CMD_CHECK_CONNECTION)
        {
            this.m_expectRespPayloadSize = 4;
        }

        /// <summary>
        /// Returns true for any reply, so the connection state comes entirely from CommandResult. A
        /// failed check never shows up as a parse error.
        /// </summary>
        protected override Boolean ParseResponsePayload()
        {
            //noting much to do here. 
            this.isConnected = this.CommandResult;

            return true;
        }
        #endregion
    }

    public class CMDDriverServiceVersion : BaseACPHCommand
    {
        public UInt32 Major
        {
            get;
            protected set;
        }


        public UInt32 Minor
        {
            get;
            protected set;
        }


        #region IACPHCommand Methods
        public CMDDriverServiceVersion()
            : base(TargetCommands.CMD_QUERY_DRIVER_SVC_VERSION)
        {
            // These zero defaults are what PrintResponseBuffer reports after a failed query.
            this.Major = 0;
            this.Minor = 0;

            this.m_expectRespPayloadSize = 8; //2 uint32
        }


        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult)
            {
                return false;
            }

            if (m_respPayload == null)
            {
                return false;
            }

            // An exact 8-byte reply is decoded as major, then minor. Any other length keeps the
            // earlier values and returns false.
            if (m_respPayload.Length == 8)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                Major = reader.ReadUInt32();
                Minor = reader.ReadUInt32();

                reader.Close();
                stream.Close();

                return true;
            }
            else
            {
                string msg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .",
                                          m_respPayload.Length);


                Logger.Instance.Log(LogMsgTypes.Error, BaseACPHCommand.TCLogTag, msg);
                return false;
            }

        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            if (this.CommandResult == true)
            {
                strBlr.AppendFormat("ACPH Version Info received. Major: {0} Minor: {1}",
                                    this.Major, this.Minor);

                strBlr.AppendLine();
            }
            else
            {
                // Major and Minor here still hold the constructor's zeros, unless an earlier parse
                // on this same object set them.
                strBlr.AppendFormat("GetACPHVersionInfo command failed. Defaulting to: Major: {0} Minor: {1}",
                                    this.Major, this.Minor);

                strBlr.AppendLine();
            }

            return strBlr.ToString();
        }
        #endregion
    }

    public class CMDAudioServiceVersion : BaseACPHCommand
    {
        public UInt32 Major
        {
            get;
            protected set;
        }


        public UInt32 Minor
        {
            get;
            protected set;
        }


        #region IACPHCommand Methods
        public CMDAudioServiceVersion()
            : base(TargetCommands.CMD_QUERY_AUDIO_SVC_VERSION)
        {
            this.Major = 0;
            this.Minor = 0;
        }


        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult)
            {
                return false;
            }

            if (m_respPayload == null)
            {
                return false;
            }

            // Uses the same checks and layout as the driver-service command. A failed command, a
            // null reply or a length other than 8 returns false.
            if (m_respPayload.Length == 8)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                Major = reader.ReadUInt32();
                Minor = reader.ReadUInt32();

                reader.Close();
                stream.Close();

                return true;
            }
            else
            {
                string msg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .",
                                          m_respPayload.Length);

                Logger.Instance.Log(LogMsgTypes.Error, BaseACPHCommand.TCLogTag, msg);
                return false;
            }

        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            if (this.CommandResult == true)
            {
                strBlr.AppendFormat("ACPH Version Info received. Major: {0} Minor: {1}",
                                    this.Major, this.Minor);

                strBlr.AppendLine();
            }
            else
            {
                strBlr.AppendFormat("GetACPHVersionInfo command failed. Defaulting to: Major: {0} Minor: {1}",
                                    this.Major, this.Minor);

                strBlr.AppendLine();
            }

            return strBlr.ToString();
        }
        #endregion
    }
}

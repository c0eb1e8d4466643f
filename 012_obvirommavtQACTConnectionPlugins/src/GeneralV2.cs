/*
 * Second-version codec commands that address a codec by handle. One lists the codecs present, and
 * the other two read and write a register on a given codec. They follow the base command flow.
 * ConstructCommandPayload puts the codec handle before the register fields, and
 * ParseResponsePayload decodes the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Get codec info 
    /// </summary>
    public class CMDGetCodecInfoV2 : BaseACPHCommand
    {
        /// <summary>
        /// Read from the first word of the reply. It sets how many 16-byte codec records are read
        /// after it.
        /// </summary>
        private uint m_numberOfCodecs = 0;

        public struct CodecInfoType
        {
            public uint ID;
            public uint Handle;
            public uint MajorRev;
            public uint MinorRev;
        }

        /// <summary>
        /// Null until a reply is parsed, then replaced by a new list on each parse.
        /// </summary>
        public List<CodecInfoType> Codecs {get; private set;}



        public CMDGetCodecInfoV2()
            : base(TargetCommands.CMD_GET_CODEC_INFO_V2)
        {
            // 36 bytes is a 4-byte count plus two 16-byte codec records: 4 + 2 × 16 = 36.
            this.m_expectRespPayloadSize = 36;
        }

        protected override Boolean ParseResponsePayload()
        {
            Boolean status = false;

            if (!CommandResult || this.m_respPayload==null)
            {
                return status;
            }


            // Only an exact 36-byte reply is decoded. A count from 0 to 2 fits. A count of 3 reads
            // two records and then throws EndOfStreamException on the third. ParseResponsePayload
            // catches that and returns false, leaving Codecs partly filled.
            if (m_respPayload.Length == 36)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                this.m_numberOfCodecs = reader.ReadUInt32();


                this.Codecs = new List<CodecInfoType>();

                for (int i = 0; i < this.m_numberOfCodecs; i++)
                {
                    CodecInfoType codecInfo;

                    codecInfo.ID = reader.ReadUInt32();
                    codecInfo.Handle = reader.ReadUInt32();
                    codecInfo.MajorRev = reader.ReadUInt32();
                    codecInfo.MinorRev = reader.ReadUInt32();

                    this.Codecs.Add(codecInfo);
                }

                reader.Close();
                stream.Close();

                status = true;
            }
            else
            {
                string msg = string.Format("Unexpected response buffer size received. Received: 0x{0:X} .",
                                            m_respPayload.Length);
                Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, "ADIERTC", "QACTLOGCONTROL");
                status = false;
            }

            return status;
        }
    }

    public class CMDGetRegisterDataV2 : BaseACPHCommand
    {
        public RegisterInfo RegisterInfo { get; set; }

        public uint  Handle { get; set; }

        public CMDGetRegisterDataV2(uint codecHandle, RegisterInfo regInfo)
            : base(TargetCommands.CMD_GET_REG_DATA_V2)
        {
            this.Handle = codecHandle;
            this.RegisterInfo = regInfo;

            this.m_expectRespPayloadSize = 4;
        }

        /// <summary>
        /// The payload is the codec handle as a UInt32, followed by the register ID.
        /// </summary>
        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            // codec handle ID
            writer.Write(this.Handle);

            // Register ID
            writer.Write(this.RegisterInfo.ID);

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // As in the first version, there is no length check. The first four bytes become the
            // register value, and a shorter reply throws, which ParseResponseBuffer turns into
            // false.
            MemoryStream stream = new MemoryStream(this.m_respPayload);
            BinaryReader reader = new BinaryReader(stream);

            this.RegisterInfo.Value = reader.ReadInt32();

            reader.Close();
            stream.Close();

            return true;
        }

        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();
            strBlr.AppendFormat("Register Address: 0x{0:X} Handle:{1}", this.RegisterInfo.ID, this.Handle);
            strBlr.AppendLine();

            return strBlr.ToString();
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("Register Address: 0x{0:X}", this.RegisterInfo.ID);

            if (m_respPayload != null)
            {
                // The raw reply bytes are logged as ASCII text.
                string parseValueStr = System.Text.Encoding.ASCII.GetString(m_respPayload);
                strBlr.AppendLine("Data: " + parseValueStr);
            }
            else
            {
                strBlr.AppendLine("[Data: -null- ]");
            }

            return strBlr.ToString();
        }
    }

    public class CMDSetRegisterDataV2 : BaseACPHCommand
    {
        public RegisterInfo RegisterInfo { get; set; }

        public uint Handle { get; set; }

        public CMDSetRegisterDataV2(uint codecHandle, RegisterInfo regInfo)
            : base(TargetCommands.CMD_SET_REG_DATA_V2)
        {
            this.Handle = codecHandle;
            this.RegisterInfo = regInfo;

        }

        /// <summary>
        /// The payload order is handle, register ID, mask, then value. It differs from
        /// CMDSetRegisterData only by the leading handle.
        /// </summary>
        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(stream);

            // Codec handle
            writer.Write(this.Handle);
            
            // Register ID
            writer.Write(this.RegisterInfo.ID);

            //Bit Mask
            writer.Write(this.RegisterInfo.Mask);

            //Value
            writer.Write(this.RegisterInfo.Value);

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("[{0}] Register ID:0x{1:X8} Mask:0x{2:X8} Value:0x{3:X8} Handle:{4}",
                                this.CommandID, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value, this.Handle);

            strBlr.AppendLine();
            return strBlr.ToString();
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("[{0}] Result", this.CommandResult);

            strBlr.AppendLine();
            return strBlr.ToString();
        }
    }
}

/*
 * Defines two ANC-related commands that turn their fields into little-endian command payloads, and
 * for the endpoint update, read one value back. Each command is built with its arguments. The base
 * class's GenerateCmdBuffer then calls ConstructCommandPayload to fill CommandPayload. After the
 * target replies, ParseResponseBuffer passes the reply to ParseResponsePayload. The Print
 * overrides supply the one-line text that the base class writes to the log.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Command to enable ANC
    /// </summary>
    public class CMDEnableANC : BaseACPHCommand
    {
        /// <summary>
        /// BinaryWriter writes this as a single byte: 1 for true and 0 for false.
        /// </summary>
        public Boolean Flag { get; internal set; }
        /// <summary>
        /// Optional - ANC Device ID
        /// If anc id if provided, CMD_SET_CONTROLLING_CODEC_HANDLE and 
        /// CMD_SET_PATH_PROPERTIES cmds will be triggered. This requires 
        /// codec to perform custom operation during ANC phase. Leave it to 
        /// Zero, if there is no need to do custom ANC operation
        /// </summary>
        public UInt32 AncDevID { get; internal set; }

        #region IACPHCommand Methods
        public CMDEnableANC(Boolean flag, UInt32 devID)
            : base(TargetCommands.CMD_ENABLE_ANC)
        {
            this.Flag = flag;
            this.AncDevID = devID;
        }


        /// <summary>
        /// The payload is 5 bytes: the flag as one byte, then AncDevID as a 4-byte little-endian
        /// unsigned integer. For example, flag true with ID 0x10 gives 01-10-00-00-00. No expected
        /// response size is set, so it stays at the base default of zero.
        /// </summary>
        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.Flag);
            writer.Write(this.AncDevID); 

            writer.Flush();
            stream.Flush();

            // ToArray copies only the bytes written, so the payload length equals what was
            // serialized.
            this.CommandPayload = stream.ToArray();

            return true;
        }
        #endregion
        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder(); 
            // DevID is printed in hex, while Flag prints as True or False.
            strBlr.AppendFormat("[{0}] EnableANC Flag:{1}, DevID: 0x{2:X}", this.CommandID, this.Flag, this.AncDevID);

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

    /// <summary>
    /// Command to update endpoint IDs
    /// </summary>
    public class CMDUpdateEndpointIDs : BaseACPHCommand
    {
        public UInt32 ReferenceEndpoint { get; internal set; }
        public UInt32 SourceID { get; internal set; }
        public UInt32 SinkID { get; internal set; }

        public UInt32 PreviousAudioTerminalID { get; internal set; }

        #region IACPHCommand Methods
        /// <summary>
        /// The reply is parsed as one 4-byte value, so the expected response size is set to 4.
        /// </summary>
        public CMDUpdateEndpointIDs(UInt32 refEndpoint, UInt32 srcID, UInt32 sinkID)
            : base(TargetCommands.CMD_UPDATE_EP_IDS)
        {
            this.ReferenceEndpoint = refEndpoint;
            this.SourceID = srcID;
            this.SinkID = sinkID;

            this.m_expectRespPayloadSize = 4;
        }


        /// <summary>
        /// The payload is 12 bytes: reference endpoint, source ID and sink ID, each a little-endian
        /// UInt32 in that order. This order is the wire layout.
        /// </summary>
        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.ReferenceEndpoint);
            writer.Write(this.SourceID);
            writer.Write(this.SinkID); 

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

        protected override Boolean ParseResponsePayload()
        {
            // A failed command or a missing reply returns false and leaves PreviousAudioTerminalID
            // unchanged.
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Only an exact 4-byte reply is accepted. Any other length is logged here and returned
            // as a parse failure, which ParseResponseBuffer logs again along with the response
            // printout.
            if (m_respPayload.Length == 4)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                this.PreviousAudioTerminalID = reader.ReadUInt32();

                reader.Close();
                stream.Close();
            }
            else
            {
                string msg = string.Format("Error: Unexpected response buffer size received. Expected: 0x8. Received: 0x{0:X} .",
                                           m_respPayload.Length);
                Logger.Instance.Log(LogMsgTypes.Error, BaseACPHCommand.TCLogTag, msg);
                return false;
            }

            return true;
        }
        #endregion
        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();
            strBlr.AppendFormat("[{0}] Reference Endpoint:{1}, Source ID:{2}, Sink ID: {3}",
                                this.CommandID, this.ReferenceEndpoint, this.SourceID, this.SinkID);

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

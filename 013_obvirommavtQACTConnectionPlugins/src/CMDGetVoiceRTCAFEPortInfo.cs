/*
 * Asks the target for the active voice AFE TX and RX port IDs of one COPP handle and stores them
 * on the VoiceRTCCOPPHandleInfoV2 object passed in. The request payload is just the COPP handle.
 * The reply is decoded into a new AFEPortInfo, and PrintResponseBuffer reads that result back, so
 * printing relies on ParseResponsePayload having succeeded first.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Handle the command to query for active voice RTC AFE Port Information: CMD_GET_VOC_AFE_ACTIVE_PORT_IDS
    /// </summary>
    public class CMDGetVoiceRTCAFEPortInfo : BaseACPHCommand
    {
        /// <summary>
        /// Supplies the COPP handle sent in the request and receives the decoded port IDs; it is
        /// the only state the three overrides share.
        /// </summary>
        private VoiceRTCCOPPHandleInfoV2 m_voiceCOPPInfo;

        public CMDGetVoiceRTCAFEPortInfo(ref VoiceRTCCOPPHandleInfoV2 voiceCOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_AFE_ACTIVE_PORT_IDS)
        {
            m_voiceCOPPInfo = voiceCOPPInfo;
        }

        /// <summary>
        /// construct command to send
        /// </summary>
        /// <returns>true on success</returns>
        protected override bool ConstructCommandPayload()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // BinaryWriter writes the handle little-endian, so the payload is as long as
                // COPPHandle's type.
                writer.Write(m_voiceCOPPInfo.COPPHandle);
                writer.Flush();
                stream.Flush();

                CommandPayload = stream.ToArray();

                return true;
            }
        }

		protected override bool ParseResponsePayload()
        {
            if (CommandResult == false || m_respPayload == null)
            {
                return false;
            }

            using (MemoryStream stream = new MemoryStream(m_respPayload))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                m_voiceCOPPInfo.AFEPortInfo = new VoiceRTCAFEPortInfoV2();
                // Reads TX then RX as little-endian Int32 values, eight bytes in all; a shorter
                // payload makes ReadInt32 throw EndOfStreamException, and any extra bytes are
                // ignored.
                m_voiceCOPPInfo.AFEPortInfo.TX_PORT_ID = reader.ReadInt32();
                m_voiceCOPPInfo.AFEPortInfo.RX_PORT_ID = reader.ReadInt32();

                reader.Close();
                stream.Close();
            }

            return true;
        }

        /// <summary>
        /// Print debug information on response buffer back in a format to print to console
        /// </summary>
        /// <returns>data to print</returns>
        public override string PrintResponseBuffer()
        {
            StringBuilder outputString = new StringBuilder();

            if (CommandResult)
            {
                // {0:X} prints uppercase hex without padding, so port 4096 appears as 0x1000.
                outputString.AppendFormat("[Active AFE TX Port ID: 0x{0:X}] [RX Port ID: 0x{1:X}] ", 
					m_voiceCOPPInfo.AFEPortInfo.TX_PORT_ID, m_voiceCOPPInfo.AFEPortInfo.RX_PORT_ID);
                outputString.AppendLine();
            }
            else
            {
                outputString.AppendFormat("Failed to query Active Voice AFE Port Info with error code: 0x{0:X}", ResultCode);
                outputString.AppendLine();
            }

            return outputString.ToString();
        }
    }
}

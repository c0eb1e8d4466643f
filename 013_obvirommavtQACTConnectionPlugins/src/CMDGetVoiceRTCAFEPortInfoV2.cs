/*
 * Asks the target for the active voice AFE TX and RX port IDs, together with their topology IDs,
 * for one COPP handle and stores all four values on the VoiceRTCCOPPHandleInfoV2 object passed in.
 * The request carries only the COPP handle. ParseResponsePayload decodes the reply into a new
 * VoiceRTCAFEPortInfoV2, and PrintResponseBuffer formats that object, so printing depends on a
 * prior successful parse.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Handle the command to query for active voice RTC AFE Port Information: CMD_GET_VOC_AFE_ACTIVE_PORT_IDS_V2
    /// </summary>
    public class CMDGetVoiceRTCAFEPortInfoV2 : BaseACPHCommand
    {
        /// <summary>
        /// Holds the COPP handle for the request and receives the decoded port and topology IDs.
        /// </summary>
        private VoiceRTCCOPPHandleInfoV2 m_voiceCOPPInfo;

        public CMDGetVoiceRTCAFEPortInfoV2(ref VoiceRTCCOPPHandleInfoV2 voiceCOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_AFE_ACTIVE_PORT_IDS_V2)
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
                // The payload is only the COPP handle, written little-endian by BinaryWriter.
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
                // The object is created here as VoiceRTCAFEPortInfoV2, so the casts on the
                // following lines succeed.
                m_voiceCOPPInfo.AFEPortInfo = new VoiceRTCAFEPortInfoV2();
                // Fields are grouped by direction: TX port, TX topology, RX port, RX topology,
                // each a little-endian Int32, sixteen bytes in all; fewer bytes make ReadInt32
                // throw EndOfStreamException.
                m_voiceCOPPInfo.AFEPortInfo.TX_PORT_ID = reader.ReadInt32();
                ((VoiceRTCAFEPortInfoV2)m_voiceCOPPInfo.AFEPortInfo).TX_TopologyID = reader.ReadInt32();
                m_voiceCOPPInfo.AFEPortInfo.RX_PORT_ID = reader.ReadInt32();
                ((VoiceRTCAFEPortInfoV2)m_voiceCOPPInfo.AFEPortInfo).RX_TopologyID = reader.ReadInt32();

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
                // The casts rely on AFEPortInfo having been set by ParseResponsePayload; values
                // print as unpadded uppercase hex, so -1 shows as 0xFFFFFFFF.
                outputString.AppendFormat("[Active AFE TX Port ID: 0x{0:X}] [TX Topology ID: 0x{1:X}] [RX Port ID: 0x{2:X}] [RX Topology ID: 0x{3:X}]", 
					m_voiceCOPPInfo.AFEPortInfo.TX_PORT_ID, ((VoiceRTCAFEPortInfoV2)m_voiceCOPPInfo.AFEPortInfo).TX_TopologyID,
					m_voiceCOPPInfo.AFEPortInfo.RX_PORT_ID, ((VoiceRTCAFEPortInfoV2)m_voiceCOPPInfo.AFEPortInfo).RX_TopologyID);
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

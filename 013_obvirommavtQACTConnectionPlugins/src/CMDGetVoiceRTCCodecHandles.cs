/*
 * Asks the target for the active voice codec TX and RX handles of one COPP handle and stores them
 * in CodecHanldeInfo on the VoiceRTCCOPPHandleInfoV2 object passed in. The request payload is the
 * COPP handle alone. ParseResponsePayload fills a new VoiceRTCCodecHandleInfo and
 * PrintResponseBuffer reads it, so printing follows a successful parse.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Handle the command to query for active voice RTC codec handles: CMD_GET_VOC_ADIE_HANDLES
    /// </summary>
    public class CMDGetVoiceRTCCodecHandles : BaseACPHCommand
    {
        /// <summary>
        /// Source of the COPP handle for the request and destination of the decoded codec handles.
        /// </summary>
        private VoiceRTCCOPPHandleInfoV2 m_voiceCOPPInfo;
    
        public CMDGetVoiceRTCCodecHandles(ref VoiceRTCCOPPHandleInfoV2 voiceCOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_ADIE_HANDLES)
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
                // BinaryWriter emits the handle in little-endian order.
                writer.Write(m_voiceCOPPInfo.COPPHandle);
                writer.Flush();
                stream.Flush();

                CommandPayload = stream.ToArray();

                return true;
            }
        }

        protected override bool ParseResponsePayload()
        {
            // Returns false without touching CodecHanldeInfo when the command failed or no payload
            // arrived, so any earlier value stays in place.
            if (CommandResult == false || m_respPayload == null)
            {
                return false;
            }

            using (MemoryStream stream = new MemoryStream(m_respPayload))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                m_voiceCOPPInfo.CodecHanldeInfo = new VoiceRTCCodecHandleInfo();
                // Reads TX then RX, each a little-endian Int32, eight bytes in total; a shorter
                // reply makes ReadInt32 throw EndOfStreamException.
                m_voiceCOPPInfo.CodecHanldeInfo.TX_Codec_Handle = reader.ReadInt32();
                m_voiceCOPPInfo.CodecHanldeInfo.RX_Codec_Handle = reader.ReadInt32();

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
                // Handles print as unpadded uppercase hex, so 255 appears as 0xFF.
                outputString.AppendFormat("[Active Codec TX Handle ID: 0x{0:X}] [RX Handle ID: 0x{1:X}] ",
					m_voiceCOPPInfo.CodecHanldeInfo.TX_Codec_Handle, m_voiceCOPPInfo.CodecHanldeInfo.RX_Codec_Handle);
                outputString.AppendLine();
            }
            else
            {
                outputString.AppendFormat("Failed to query Active Voice Codec handle Info with error code: 0x{0:X}", ResultCode);
                outputString.AppendLine();
            }

            return outputString.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{    
    /// <summary>
    /// V2 version of the CMD to query audio POPP handle(s)
    /// </summary>
    public class CMDGetAudioRTCPOPPHandlesV2 : BaseACPHCommand
    {
        /// <summary>
        /// storing AudioRTCCOPPHandles reference here which will later
        /// be referenced by Audio RTC classes to provide apis 
        /// </summary>
        private AudioRTCCOPPHandles m_audCOPPInfo;

        /// <summary>
        /// The caller's object is kept so that parsed POPP entries land in it directly.
        /// </summary>
        public CMDGetAudioRTCPOPPHandlesV2(ref AudioRTCCOPPHandles audCOPPInfo)
            : base(TargetCommands.CMD_GET_AUD_POPP_HANDLES_V2)
        {
            m_audCOPPInfo = audCOPPInfo;
        }

        /// <summary>
        /// overriden method to construct the CMD payload
        /// this method needs to be implemented by all inherited classes to reflect
        /// correct instructions as per its protocl
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            string dbgMsg;
            // The request needs the handle and count from the info object, so a null object fails
            // here.
            if (m_audCOPPInfo == null)
            {
                dbgMsg = string.Format("[{0}]Failed to construct command object. Received null AudioCOPPInfoV2 object.", GetCMDIDString(CommandID));
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, dbgMsg);
                return false;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request has the same eight-byte layout as V1: a 32-bit COPP handle and then the
            // POPP count.
            writer.Write(m_audCOPPInfo.COPPHandle);
            writer.Write(m_audCOPPInfo.POPPCount);

            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        /// <summary>
        /// overriden method to parse the received CMD response payload and extract important feilds
        /// this method needs to implemented by all inherited classes to reflect
        /// correct parsing as per the individual protol
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            //pay heed not to do parsing in case of error reponse 
            //hence the very first thing we do here is to check success status
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            // A mismatch between the returned count and POPPCount is logged but does not stop the
            // parse.
            int count = reader.ReadInt32();

            if (count != m_audCOPPInfo.POPPCount)
            {
                string dbgMsg = string.Format("[{0}]Number of POPPs received:{1} Expected:{2}", GetCMDIDString(CommandID), count, m_audCOPPInfo.POPPCount);
                Logger.Instance.Log(LogMsgTypes.Warning, TCLogTag, dbgMsg);
            }

            // The list is declared with the V1 entry type but filled with V2 entries. Printing
            // later casts each entry back to V2, so only this parser should fill the list before
            // that print.
            m_audCOPPInfo.AudioPOPPInfoList = new List<AudioRTCPOPPHandlesInfo>();
            for (int i = 0; i < count; i++)
            {
                //audio rtc call
                AudioRTCPOPPHandlesInfoV2 info = new AudioRTCPOPPHandlesInfoV2();
                // Each V2 entry is eight bytes, POPP ID then topology ID. A count of 2 needs 4 +
                // 2*8 = 20 bytes.
                info.POPP_ID = reader.ReadUInt32();
                info.POPP_Topology_ID = reader.ReadUInt32();
                m_audCOPPInfo.AudioPOPPInfoList.Add(info);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        /// <summary>
        /// overriden method to print the information contained within CMD response payload.
        /// this method needs to implemented by all inherited classes
        /// </summary>
        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                //audio rtc call
                stringBuilder.AppendFormat("[Audio POPP Count:{0}] ", m_audCOPPInfo.AudioPOPPInfoList.Count);
                // The foreach casts every entry to AudioRTCPOPPHandlesInfoV2, so an entry of the
                // plain V1 type here would throw InvalidCastException.
                foreach (AudioRTCPOPPHandlesInfoV2 info in m_audCOPPInfo.AudioPOPPInfoList)
                {
                    stringBuilder.AppendFormat("[POPP ID: 0x{0:X}] [Topology ID: 0x{1:X}]", info.POPP_ID, info.POPP_Topology_ID);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Audio RTC POPP handles with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }
}

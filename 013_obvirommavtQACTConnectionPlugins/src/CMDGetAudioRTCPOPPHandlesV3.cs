using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// V3 version of the CMD to query audio POPP handle(s)
    /// </summary>
    public class CMDGetAudioRTCPOPPHandlesV3 : BaseACPHCommand
    {
        /// <summary>
        /// storing AudioRTCCOPPTopologyHandlesInfoV2 reference here which will later
        /// be referenced by Audio RTC classes to provide apis 
        /// </summary>
        private AudioRTCCOPPTopologyHandlesInfoV2 m_audCOPPInfo;

        /// <summary>
        /// This version writes into AudioRTCCOPPTopologyHandlesInfoV2 and not AudioRTCCOPPHandles,
        /// so it fills a separate V3 list.
        /// </summary>
        public CMDGetAudioRTCPOPPHandlesV3(ref AudioRTCCOPPTopologyHandlesInfoV2 audCOPPInfo)
            : base(TargetCommands.CMD_GET_AUD_POPP_HANDLES_V3)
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
            // A null info object fails payload construction, because the handle and count come
            // from it.
            if (m_audCOPPInfo == null)
            {
                dbgMsg = string.Format("[{0}]Failed to construct command object. Received null AudioCOPPInfoV2 object.", GetCMDIDString(CommandID));
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, dbgMsg);
                return false;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request layout is unchanged from V1 and V2, only the reply grows.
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

            int count = reader.ReadInt32();

            // A count mismatch is only a warning, and the loop trusts the target's count.
            if (count != m_audCOPPInfo.POPPCount)
            {
                string dbgMsg = string.Format("[{0}]Number of POPPs received:{1} Expected:{2}", GetCMDIDString(CommandID), count, m_audCOPPInfo.POPPCount);
                Logger.Instance.Log(LogMsgTypes.Warning, TCLogTag, dbgMsg);
            }

            // A fresh list is created on each parse, so repeated queries never add to old results.
            m_audCOPPInfo.AudioPOPPInfoV3List = new List<AudioRTCPOPPHandlesInfoV3>();
            for (int i = 0; i < count; i++)
            {
                //audio rtc call
                AudioRTCPOPPHandlesInfoV3 info = new AudioRTCPOPPHandlesInfoV3();
                // Each V3 entry is twelve bytes: POPP ID, topology ID, then app type ID. A count
                // of 2 needs 4 + 2*12 = 28 bytes.
                info.POPP_ID = reader.ReadUInt32();
                info.POPP_Topology_ID = reader.ReadUInt32();
                info.POPP_APPType_ID = reader.ReadUInt32();
                m_audCOPPInfo.AudioPOPPInfoV3List.Add(info);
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

            // Printing reads AudioPOPPInfoV3List, which only a successful parse sets.
            if (CommandResult)
            {
                //audio rtc call
                stringBuilder.AppendFormat("[Audio POPP Count:{0}] ", m_audCOPPInfo.AudioPOPPInfoV3List.Count);
                foreach (AudioRTCPOPPHandlesInfoV3 info in m_audCOPPInfo.AudioPOPPInfoV3List)
                {
                    stringBuilder.AppendFormat("[POPP ID: 0x{0:X}] [Topology ID: 0x{1:X}] [APPType ID: 0x{2:X}]", 
                        info.POPP_ID, info.POPP_Topology_ID, info.POPP_APPType_ID);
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

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// V1 version of the CMD to query audio POPP handle(s)
    /// </summary>
    public class CMDGetAudioRTCPOPPHandles : BaseACPHCommand
    {
        /// <summary>
        /// storing AudioRTCCOPPHandles reference here which will later
        /// be referenced by Audio RTC classes to provide apis 
        /// </summary>
        private AudioRTCCOPPHandles m_audCOPPInfo;

        /// <summary>
        /// The constructor keeps the caller's object, so results parsed later are written into that
        /// same object and the caller sees them without a copy.
        /// </summary>
        public CMDGetAudioRTCPOPPHandles(ref AudioRTCCOPPHandles audCOPPInfo)
            : base(TargetCommands.CMD_GET_AUD_POPP_HANDLES)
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
            // Without the info object there is no handle or count to send, so the command reports
            // failure before building any payload.
            if (m_audCOPPInfo == null)
            {
                dbgMsg = string.Format("[{0}]Failed to construct command object. Received null AudioCOPPInfoV2 object.", GetCMDIDString(CommandID));
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, dbgMsg);
                return false;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request is eight bytes: the COPP handle as an unsigned 32-bit value, then the
            // POPP count, both little-endian as BinaryWriter writes them.
            writer.Write(m_audCOPPInfo.COPPHandle);
            writer.Write(m_audCOPPInfo.POPPCount);

            writer.Flush();
            memStream.Flush();

            // The stream is flushed before ToArray so the writer holds no buffered bytes that
            // would be left out of the payload.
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

            // The reply starts with a signed 32-bit count. A negative count makes the loop below
            // run zero times.
            int count = reader.ReadInt32();

            // A count that differs from the one requested is only logged as a warning, and parsing
            // goes on with the count the target sent.
            if (count != m_audCOPPInfo.POPPCount)
            {
                string dbgMsg = string.Format("[{0}]Number of POPPs received:{1} Expected:{2}", GetCMDIDString(CommandID), count, m_audCOPPInfo.POPPCount);
                Logger.Instance.Log(LogMsgTypes.Warning, TCLogTag, dbgMsg);
            }

            // The list is replaced rather than cleared, so entries from an earlier run never mix
            // with this reply.
            m_audCOPPInfo.AudioPOPPInfoList = new List<AudioRTCPOPPHandlesInfo>();
            for (int i = 0; i < count; i++)
            {
                //audio rtc call
                AudioRTCPOPPHandlesInfo info = new AudioRTCPOPPHandlesInfo();
                // Each V1 entry is one 32-bit POPP ID, so a count of 3 needs 4 + 3*4 = 16 bytes. A
                // shorter payload makes ReadUInt32 throw EndOfStreamException.
                info.POPP_ID = reader.ReadUInt32();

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

            // The list is only filled by a successful parse, so on success this relies on
            // ParseResponsePayload having run first.
            if (CommandResult)
            {
                //audio rtc call
                stringBuilder.AppendFormat("[Audio POPP Count:{0}] ", m_audCOPPInfo.AudioPOPPInfoList.Count);
                foreach (AudioRTCPOPPHandlesInfo info in m_audCOPPInfo.AudioPOPPInfoList)
                {
                    stringBuilder.AppendFormat("[POPP ID: 0x{0:X}] ", info.POPP_ID);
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

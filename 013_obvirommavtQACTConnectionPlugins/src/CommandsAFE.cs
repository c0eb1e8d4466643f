using System;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// V2 version of the CMD to query audio AFE port information
    /// </summary>
    public class CMDGetAudioRTCAFEPortsInfoV2 : BaseACPHCommand
    {
        private AudioRTCCOPPTopologyHandlesInfoV2 m_audCOPPInfo;

        /// <summary>
        /// The caller's object is kept so that the parsed AFE port info is stored in it.
        /// </summary>
        public CMDGetAudioRTCAFEPortsInfoV2(ref AudioRTCCOPPTopologyHandlesInfoV2 audCOPPInfo)
            : base(TargetCommands.CMD_GET_AUD_AFE_ACTIVE_PORT_IDS_V2)
        {
            m_audCOPPInfo = audCOPPInfo;
        }

        /// <summary>
        /// Construct the payload to query audio AFE port information
        /// </summary>
        /// <returns>Returns true if payload is constructed sucessfully</returns>
        protected override bool ConstructCommandPayload()
        {
            string dbgMsg;
            // The request carries only the COPP handle, so a null info object fails the command.
            if (m_audCOPPInfo == null)
            {
                dbgMsg = string.Format("[{0}]Failed to construct command object. Received null AudioCOPPInfoV2 object.", GetCMDIDString(CommandID));
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, dbgMsg);
                return false;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The payload is just the four-byte COPP handle. Unlike the POPP queries, no count is
            // sent.
            writer.Write(m_audCOPPInfo.COPPHandle);

            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        /// <summary>
        /// Parse the response payload and retrieve AFE port information. 
        /// The response payload contains a 32-bit port ID and a 32-bit topology ID
        /// </summary>
        /// <returns>Returns true if response is processed sucessfully</returns>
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

            // A new V2 port object is created on each parse. It is stored through the base-typed
            // property and cast back to set the topology.
            m_audCOPPInfo.AudioAFEPortInfo = new AudioRTCAFEPortInfoV2();
            // The reply is eight bytes: port ID, then topology ID. Anything shorter makes
            // ReadUInt32 throw EndOfStreamException.
            m_audCOPPInfo.AudioAFEPortInfo.PORT_ID = reader.ReadUInt32();
            ((AudioRTCAFEPortInfoV2)m_audCOPPInfo.AudioAFEPortInfo).TopologyID = reader.ReadUInt32();
            
            reader.Close();
            memStream.Close();

            return true;
        }

        /// <summary>
        /// All the derived command class need to implement this method
        /// </summary>
        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                // The cast to AudioRTCAFEPortInfoV2 holds only when this class's parser set the
                // object. An object of another type set by a different command would throw here.
                stringBuilder.AppendFormat("[AFEPort ID: 0x{0:X}] [Topology ID: 0x{1:X}]", 
                    m_audCOPPInfo.AudioAFEPortInfo.PORT_ID,  ((AudioRTCAFEPortInfoV2)m_audCOPPInfo.AudioAFEPortInfo).TopologyID);
                stringBuilder.AppendLine();
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query AFEPort Info with error code: 0x{0:X}", ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// V1 version of the CMD to query audio AFE port information
    /// </summary>
    public class CMDGetAudioRTCAFEPortsInfo : BaseACPHCommand
    {
        private AudioRTCCOPPTopologyHandlesInfoV2 m_audCOPPInfo;

        /// <summary>
        /// The V1 port query shares the info object type with V2 and differs only in command ID and
        /// reply length.
        /// </summary>
        public CMDGetAudioRTCAFEPortsInfo(ref AudioRTCCOPPTopologyHandlesInfoV2 audCOPPInfo)
            : base(TargetCommands.CMD_GET_AUD_AFE_ACTIVE_PORT_IDS)
        {
            m_audCOPPInfo = audCOPPInfo;
        }

        /// <summary>
        /// Construct the payload to query audio AFE port information. 
        /// The payload contains a 32-bit handle to the audio COPP, which is returned from the target.
        /// </summary>
        /// <returns>Returns true if payload is constructed sucessfully</returns>
        protected override bool ConstructCommandPayload()
        {
            string dbgMsg;
            // Without the info object there is no COPP handle to send.
            if (m_audCOPPInfo == null)
            {
                dbgMsg = string.Format("[{0}]Failed to construct command object. Received null AudioCOPPTopologyInfoV2 object.", GetCMDIDString(CommandID));
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, dbgMsg);
                return false;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request is the same four-byte COPP handle as in V2.
            writer.Write(m_audCOPPInfo.COPPHandle);

            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        /// <summary>
        /// Parse the response payload and retrieve AFE port information. 
        /// The response payload contains a 32-bit port ID.
        /// </summary>
        /// <returns>Returns true if response is processed sucessfully</returns>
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

            // A V2 port object is created even though V1 returns no topology, so TopologyID keeps
            // its default value.
            m_audCOPPInfo.AudioAFEPortInfo = new AudioRTCAFEPortInfoV2();
            // The V1 reply is only the four-byte port ID.
            m_audCOPPInfo.AudioAFEPortInfo.PORT_ID = reader.ReadUInt32();
            
            reader.Close();
            memStream.Close();

            return true;
        }

        /// <summary>
        /// All the derived command class need to implement this method
        /// </summary>
        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                stringBuilder.AppendFormat("[AFEPort ID: 0x{0:X}]", m_audCOPPInfo.AudioAFEPortInfo.PORT_ID);
                stringBuilder.AppendLine();
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query AFEPort Info with error code: 0x{0:X}", ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Lists every active voice stream. The request has no payload of its own, because
    /// ConstructCommandPayload is not overridden here.
    /// </summary>
    public class CMDGetVoiceRTCPOPPHandles : BaseACPHCommand
    {
        public List<VoiceRTCPOPPInfo> VoicePOPPList { get; private set; }

        /// <summary>
        /// VOC POPP Count
        /// </summary>
        public UInt32 POPPCount { get; internal set; }

        public CMDGetVoiceRTCPOPPHandles()
            : base(TargetCommands.CMD_GET_VOC_ALL_ACTIVE_STREAMS)
        {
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

            // The list is set only after the success check, so on failure it keeps its old value,
            // which may be null.
            VoicePOPPList = new List<VoiceRTCPOPPInfo>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            // The count is unsigned, so the loop runs exactly that many times. Each entry is eight
            // bytes, POPP ID then handle. A count of 2 needs 4 + 2*8 = 20 bytes.
            POPPCount = reader.ReadUInt32();

            for (uint index = 0; index < POPPCount; index++)
            {
                VoiceRTCPOPPInfo popp = new VoiceRTCPOPPInfo();
                popp.POPPID = reader.ReadUInt32();
                popp.POPPHandle = reader.ReadUInt32();
                VoicePOPPList.Add(popp);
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
                // VoicePOPPList is null unless a parse succeeded, so this relies on
                // ParseResponsePayload having run first.
                stringBuilder.AppendFormat("[Voice POPP Count:{0}] ", VoicePOPPList.Count);
                foreach (VoiceRTCPOPPInfo info in VoicePOPPList)
                {
                    stringBuilder.AppendFormat("[POPP ID: 0x{0:X}] [POPP Handle: 0x{1:X}]", info.POPPID, info.POPPHandle);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Voice POPP Info with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// This class has been introduced to support ThunderBolt Chipset. In case of
    /// ThunderBolt Chpset VOC POPP HandleID have seeded value which cannot be 
    /// handled by base class CMDGetVoiceRTCPOPPHandles hence this new implementaion CMDGetVoiceRTCPOPPHandlesV2.
    /// Difference is only in the variable "POPPHandle" which in here is defined as UInt32
    /// </summary>
    public class CMDGetVoiceRTCPOPPHandlesV2 : BaseACPHCommand
    {
        public List<VoiceRTCPOPPInfoV2> VoicePOPPList { get; private set; }

        /// <summary>
        /// VOC POPP Count
        /// </summary>
        public UInt32 POPPCount { get; internal set; }

        /// <summary>
        /// This uses the same command ID and wire layout as CMDGetVoiceRTCPOPPHandles. Only the
        /// entry type it produces differs.
        /// </summary>
        public CMDGetVoiceRTCPOPPHandlesV2()
            : base(TargetCommands.CMD_GET_VOC_ALL_ACTIVE_STREAMS)
        {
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

            VoicePOPPList = new List<VoiceRTCPOPPInfoV2>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            // The layout matches the V1 voice query: a 32-bit count, then eight-byte entries of ID
            // and handle.
            POPPCount = reader.ReadUInt32();

            for (uint index = 0; index < POPPCount; index++)
            {
                VoiceRTCPOPPInfoV2 popp = new VoiceRTCPOPPInfoV2();
                popp.POPPID = reader.ReadUInt32();
                popp.POPPHandle = reader.ReadUInt32();
                VoicePOPPList.Add(popp);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                stringBuilder.AppendFormat("[Voice POPP Handle Count:{0}] ", VoicePOPPList.Count);
                foreach (VoiceRTCPOPPInfoV2 info in VoicePOPPList)
                {
                    stringBuilder.AppendFormat("[POPP ID: 0x{0:X}] [POPP Handle: 0x{1:X}]", info.POPPID, info.POPPHandle);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Voice POPP Info with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// V1 version of a CMD class inherited from Base class and specifically meant to modulate
    /// request to query for Voice RT COPP handles to target device
    /// </summary>
    public class CMDGetVoiceRTCCOPPHandles : BaseACPHCommand
    {
        VoiceRTCPOPPInfo m_voicePOPPInfo;

        /// <summary>
        /// The POPP info object is shared with the caller, so its VoiceCOPPInfoList is filled in
        /// place.
        /// </summary>
        public CMDGetVoiceRTCCOPPHandles(ref VoiceRTCPOPPInfo voicePOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_VS_COPP_HANDLES)
        {
            m_voicePOPPInfo = voicePOPPInfo;
        }

        /// <summary>
        /// Implement method from base to populate specific payload for query COPP 
        /// handle(s) for given POPP handle
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            // There is no null check here. The POPP info given to the constructor has to be
            // non-null.
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request is the POPP handle alone. Its byte width follows the declared type of
            // POPPHandle, because BinaryWriter.Write picks its overload from that type.
            writer.Write(m_voicePOPPInfo.POPPHandle);
            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            //pay heed not to do parsing in case of error reponse 
            //hence the very first thing we do here is to check success status
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // Any COPP list from an earlier query of this POPP is replaced.
            m_voicePOPPInfo.VoiceCOPPInfoList = new List<VoiceRTCCOPPHandleInfo>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            // Each COPP entry is eight bytes, ID then handle. A count of 3 needs 4 + 3*8 = 28
            // bytes.
            uint count = reader.ReadUInt32();

            for (int i = 0; i < count; i++)
            {
                VoiceRTCCOPPHandleInfo info = new VoiceRTCCOPPHandleInfo();
                info.COPPID = reader.ReadUInt32();
                info.COPPHandle = reader.ReadUInt32();

                m_voicePOPPInfo.VoiceCOPPInfoList.Add(info);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                stringBuilder.AppendFormat("[COPP Handle Count:{0}] ", m_voicePOPPInfo.VoiceCOPPInfoList.Count);
                foreach (VoiceRTCCOPPHandleInfo info in m_voicePOPPInfo.VoiceCOPPInfoList)
                {
                    stringBuilder.AppendFormat("[Voice COPP ID: 0x{0:X}] [COPP Handle: 0x{1:X}]", info.COPPID, info.COPPHandle);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Voice COPP Info with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// This class has been introduced to support ThunderBolt Chipset. In case of
    /// ThunderBolt Chpset VOC POPP HandleID have seeded value which cannot be 
    /// handled by base class CMDGetVoiceRTCPOPPHandlesV2 hence this new implementaion CMDGetVoiceRTCCOPPHandlesV2.
    /// Difference is only in the variable of type VoiceRTCPOPPInfoV2
    /// </summary>
    public class CMDGetVoiceRTCCOPPHandlesV2 : BaseACPHCommand
    {
        VoiceRTCPOPPInfoV2 m_voicePOPPInfo;

        /// <summary>
        /// This is the same command ID as CMDGetVoiceRTCCOPPHandles, but it reads into the V2 POPP
        /// and COPP info types.
        /// </summary>
        public CMDGetVoiceRTCCOPPHandlesV2(ref VoiceRTCPOPPInfoV2 voicePOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_VS_COPP_HANDLES)
        {
            m_voicePOPPInfo = voicePOPPInfo;
        }

        /// <summary>
        /// Implement method from base to populate specific payload for query COPP 
        /// handle(s) for given POPP handle
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The payload is the POPP handle written with the overload for its declared type in
            // VoiceRTCPOPPInfoV2.
            writer.Write(m_voicePOPPInfo.POPPHandle);
            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            //pay heed not to do parsing in case of error reponse 
            //hence the very first thing we do here is to check success status
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // The COPP list on the shared POPP object is replaced on every parse.
            m_voicePOPPInfo.VoiceCOPPInfoList = new List<VoiceRTCCOPPHandleInfoV2>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            uint count = reader.ReadUInt32();

            for (int i = 0; i < count; i++)
            {
                VoiceRTCCOPPHandleInfoV2 info = new VoiceRTCCOPPHandleInfoV2();
                info.COPPID = reader.ReadUInt32();
                info.COPPHandle = reader.ReadUInt32();

                m_voicePOPPInfo.VoiceCOPPInfoList.Add(info);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                stringBuilder.AppendFormat("[Voice COPP Count:{0}] ", m_voicePOPPInfo.VoiceCOPPInfoList.Count);
                foreach (VoiceRTCCOPPHandleInfoV2 info in m_voicePOPPInfo.VoiceCOPPInfoList)
                {
                    stringBuilder.AppendFormat("[COPP ID: 0x{0:X}] [COPP Handle: 0x{1:X}]", info.COPPID, info.COPPHandle);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Voice COPP Info with error code: 0x{0:X}", ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// V2 version of a CMD class inherited from Base class and specifically meant to modulate
    /// request to query for Voice RT COPP TX RX device details to target device
    /// </summary>
    public class CMDGetVoiceRTCCOPPDevicePairInfo : BaseACPHCommand
    {
        VoiceRTCCOPPHandleInfo m_voiceCOPPInfo;

        /// <summary>
        /// The COPP info object is shared with the caller, and its device pair list is filled in
        /// place.
        /// </summary>
        public CMDGetVoiceRTCCOPPDevicePairInfo(ref VoiceRTCCOPPHandleInfo voiceCOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_VC_DEVICES)
        {
            m_voiceCOPPInfo = voiceCOPPInfo;
        }

        /// <summary>
        /// Implement method from base to populate specific payload for query COPP 
        /// device pair(s) for given COPP handle
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            // The request is only the COPP handle, so the caller has to pass a non-null COPP info.
            writer.Write(m_voiceCOPPInfo.COPPHandle);
            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            // Unlike the other parsers, this one does not stop on a failed result, because some
            // failure replies still mean "no device pairs".
            if (m_respPayload == null)
            {
                return false;
            }

            // The list is created before the result check, so the "zero pairs" paths below return
            // true with an empty list.
            m_voiceCOPPInfo.ActiveDevicePairInfoList = new List<VoiceRTCDevicePairInfo>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            if (CommandResult == false)
            {
                // When response is false, it depends upon the VC used, return true here
                // for VOC 2.0 with length 0. VOC 1.0 keeps on returning false since it does
                // not support querying of device pair info.
                if (m_respPayload.Length == 0)
                {
                    // VOC 1.0 report device pair count as zero
                    return true;
                }

                // A failure payload of at least four bytes starts with a status word. Fewer than
                // four bytes makes ReadUInt32 throw EndOfStreamException.
                uint status = reader.ReadUInt32();
                // Only status 2 counts as "no device pairs". Any other status is a real failure.
                if (status == 2)
                {
                    // VOC 2.0 reports data size is zero, that means device pair count is zero
                    return true;
                }

                // These early returns leave the reader and stream open. Both only wrap the
                // in-memory payload.
                return false;
            }

            // On success each pair is eight bytes, RX ID then TX ID. A count of 2 needs 4 + 2*8 =
            // 20 bytes.
            uint count = reader.ReadUInt32();

            for (int i = 0; i < count; i++)
            {
                VoiceRTCDevicePairInfo info = new VoiceRTCDevicePairInfo();
                // HasDeviceIDs = true marks these values as device IDs. The topology query sets
                // false for the same fields.
                info.HasDeviceIDs = true;
                info.RX_ID = reader.ReadUInt32();
                info.TX_ID = reader.ReadUInt32();

                m_voiceCOPPInfo.ActiveDevicePairInfoList.Add(info);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // When the failure paths above return true with an empty list, CommandResult is still
            // false, so this prints the error text and not a zero count.
            if (CommandResult)
            {
                stringBuilder.AppendFormat("[Active voice DevicePair Count:{0}] ", m_voiceCOPPInfo.ActiveDevicePairInfoList.Count);
                foreach (VoiceRTCDevicePairInfo info in m_voiceCOPPInfo.ActiveDevicePairInfoList)
                {
                    // The TX ID is printed before the RX ID, the reverse of the wire order, and
                    // both in decimal.
                    stringBuilder.AppendFormat("[TX Device ID: {0}] [RX Device ID: {1}]", info.TX_ID, info.RX_ID);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Active Voice device Info with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// V3 version of a CMD class inherited from Base class and specifically meant to modulate
    /// request to query for Voice RT COPP TX RX topology(s) pair info to target device
    /// </summary>
    public class CMDGetVoiceRTCCOPPTopologyInfo : BaseACPHCommand
    {
        VoiceRTCCOPPHandleInfo m_voiceCOPPInfo;

        public CMDGetVoiceRTCCOPPTopologyInfo(ref VoiceRTCCOPPHandleInfo voiceCOPPInfo)
            : base(TargetCommands.CMD_GET_VOC_VC_TOPOLOGIES)
        {
            m_voiceCOPPInfo = voiceCOPPInfo;
        }

        /// <summary>
        /// Implement method from base to populate specific payload for query COPP Tx, Rx 
        /// topologies for given COPP handle
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memStream);

            writer.Write(m_voiceCOPPInfo.COPPHandle);
            writer.Flush();
            memStream.Flush();

            CommandPayload = memStream.ToArray();

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            //pay heed not to do parsing in case of error reponse 
            //hence the very first thing we do here is to check success status
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            // This reuses ActiveDevicePairInfoList on the COPP info, so it overwrites any device
            // pairs stored there by the device pair query.
            m_voiceCOPPInfo.ActiveDevicePairInfoList = new List<VoiceRTCDevicePairInfo>();
            MemoryStream memStream = new MemoryStream(m_respPayload);
            BinaryReader reader = new BinaryReader(memStream);

            uint count = reader.ReadUInt32();

            for (int i = 0; i < count; i++)
            {
                VoiceRTCDevicePairInfo info = new VoiceRTCDevicePairInfo();
                // The RX and TX fields here carry topology IDs, and HasDeviceIDs = false tells
                // them apart from device pairs.
                info.HasDeviceIDs = false;
                // The wire order is RX topology then TX topology, eight bytes per entry after the
                // 32-bit count.
                info.RX_ID = reader.ReadUInt32();
                info.TX_ID = reader.ReadUInt32();

                m_voiceCOPPInfo.ActiveDevicePairInfoList.Add(info);
            }

            reader.Close();
            memStream.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (CommandResult)
            {
                stringBuilder.AppendFormat("[Active voice DevicePair Count:{0}] ", m_voiceCOPPInfo.ActiveDevicePairInfoList.Count);
                foreach (VoiceRTCDevicePairInfo info in m_voiceCOPPInfo.ActiveDevicePairInfoList)
                {
                    // Topology IDs are printed in hex, TX first, while device IDs above are
                    // printed in decimal.
                    stringBuilder.AppendFormat("[TX Topology ID: 0x{0:X}] [RX Topology ID: 0x{1:X}]", info.TX_ID, info.RX_ID);
                    stringBuilder.AppendLine();
                }
            }
            else
            {
                stringBuilder.AppendFormat("Failed to query Active Voice device Info with error code: 0x{0:X}",
                                        ResultCode);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }
}

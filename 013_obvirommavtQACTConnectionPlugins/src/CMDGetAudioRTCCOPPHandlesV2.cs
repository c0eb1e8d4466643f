/*
 * Version 2 of the COPP handle queries, which also report the application type and, for the device
 * form, the active device alongside the topology. Neither command sends a payload. Each parses a
 * 32-bit count followed by fixed-size records of unsigned 32-bit fields: 24 bytes (six fields) per
 * device record and 20 bytes (five fields) per topology record. Both store results in a list typed
 * for AudioRTCCOPPTopologyHandlesInfoV2. The device command fills its list with
 * AudioRTCCOPPDeviceHandlesInfoV2 objects and its printer iterates them as that type. Output is a
 * count header followed by one line per record.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetAudioRTCCOPPDeviceHandlesV2 : BaseACPHCommand
    {
        public List<AudioRTCCOPPTopologyHandlesInfoV2> AudioRTCCOPPInfoV2List { get; private set; }

        public CMDGetAudioRTCCOPPDeviceHandlesV2() : base(TargetCommands.CMD_GET_AUD_DEVICE_COPP_HANDLES_V2)
        {
        }

        protected override bool ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            int totalCOPPCount = br.ReadInt32();
            
            // The divisor 24 is six 4-byte fields per device record, so a 4-byte count followed by
            // 48 bytes fits 2 records. Math.Max guards against a negative count, and the loop
            // still reads exactly totalCOPPCount records whatever the capacity.
            int availableCount = (int)((ms.Length - ms.Position) / 24);
            AudioRTCCOPPInfoV2List = new List<AudioRTCCOPPTopologyHandlesInfoV2>(Math.Max(0, Math.Min(totalCOPPCount, availableCount)));
            for (int i = 0; i < totalCOPPCount; ++i)
            {
                AudioRTCCOPPDeviceHandlesInfoV2 audioRTCCOPPInfoV2 = new AudioRTCCOPPDeviceHandlesInfoV2();
                // The fields arrive in this order: active device, topology, app type, COPP handle,
                // COPP ID, POPP count.
                audioRTCCOPPInfoV2.ActiveDevice = br.ReadUInt32();
                audioRTCCOPPInfoV2.TopologyID = br.ReadUInt32();
                audioRTCCOPPInfoV2.AppTypeID = br.ReadUInt32();
                audioRTCCOPPInfoV2.COPPHandle  = br.ReadUInt32();
                audioRTCCOPPInfoV2.COPPID      = br.ReadUInt32();
                audioRTCCOPPInfoV2.POPPCount   = br.ReadUInt32();

                AudioRTCCOPPInfoV2List.Add(audioRTCCOPPInfoV2);
            }
            
            br.Close();
            ms.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder sb = new StringBuilder();
            if (CommandResult)
            {
                sb.AppendFormat("[Audio COPP Count:{0}] ", AudioRTCCOPPInfoV2List.Count);
                // The foreach casts each element to AudioRTCCOPPDeviceHandlesInfoV2, so the list
                // must hold only that type, which this class's parse provides.
                foreach (AudioRTCCOPPDeviceHandlesInfoV2 info in AudioRTCCOPPInfoV2List)
                {
                    // The active device prints in decimal and the IDs and handle in hex; the POPP
                    // count stays decimal.
                    sb.AppendFormat("[Device ID: {0}] [Topology ID: 0x{1:X}] [AppType ID: 0x{2:X}] [COPP Handle: 0x{3:X}] [COPP ID: 0x{4:X}] [POPP Count: {5}]", info.ActiveDevice, info.TopologyID, info.AppTypeID, info.COPPHandle, info.COPPID, info.POPPCount);
                    sb.AppendLine();
                }
            }
            else
            {
                sb.AppendFormat("Failed to query Audio RTC COPP handles with error code: 0x{0:X}", ResultCode);
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }

    public class CMDGetAudioRTCCOPPTopologyHandlesV2 : BaseACPHCommand
    {
        public List<AudioRTCCOPPTopologyHandlesInfoV2> AudioRTCCOPPInfoV2List { get; private set; }

        public CMDGetAudioRTCCOPPTopologyHandlesV2() : base(TargetCommands.CMD_GET_AUD_TOPOLOGY_COPP_HANDLES_V2)
        {
        }

        protected override bool ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            int totalCOPPCount = br.ReadInt32();

            // The divisor 20 is five 4-byte fields per topology record, so a 64-byte response
            // leaves 60 bytes, which fits 3.
            int availableCount = (int)((ms.Length - ms.Position) / 20);
            AudioRTCCOPPInfoV2List = new List<AudioRTCCOPPTopologyHandlesInfoV2>(Math.Max(0, Math.Min(totalCOPPCount, availableCount)));
            for (int i = 0; i < totalCOPPCount; ++i)
            {
                AudioRTCCOPPTopologyHandlesInfoV2 audioRTCCOPPInfoV2 = new AudioRTCCOPPTopologyHandlesInfoV2();
                // The order is the device record's order without the leading active-device field.
                audioRTCCOPPInfoV2.TopologyID = br.ReadUInt32();
                audioRTCCOPPInfoV2.AppTypeID  = br.ReadUInt32();
                audioRTCCOPPInfoV2.COPPHandle = br.ReadUInt32();
                audioRTCCOPPInfoV2.COPPID     = br.ReadUInt32();
                audioRTCCOPPInfoV2.POPPCount  = br.ReadUInt32();

                AudioRTCCOPPInfoV2List.Add(audioRTCCOPPInfoV2);
            }

            br.Close();
            ms.Close();

            return true;
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder sb = new StringBuilder();
            if (CommandResult)
            {
                sb.AppendFormat("[Audio COPP Count:{0}] ", AudioRTCCOPPInfoV2List.Count);
                foreach (AudioRTCCOPPTopologyHandlesInfoV2 info in AudioRTCCOPPInfoV2List)
                {
                    // Each record prints on its own line after the shared count header.
                    sb.AppendFormat("[Topology ID: 0x{0:X}] [AppType ID: 0x{1:X}] [COPP Handle: 0x{2:X}] [COPP ID: 0x{3:X}] [POPP Count: {4}]", info.TopologyID, info.AppTypeID, info.COPPHandle, info.COPPID, info.POPPCount);
                    sb.AppendLine();
                }
            }
            else
            {
                sb.AppendFormat("Failed to query Audio RTC COPP handles with error code: 0x{0:X}", ResultCode);
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}

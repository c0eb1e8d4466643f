/*
 * Queries the target for its audio COPP handle table, keyed either by device or by topology, and
 * turns the response into a list of AudioRTCCOPPHandles. Neither command sends a payload of its
 * own. Both parse a 32-bit record count followed by 16-byte records of four unsigned 32-bit
 * fields. The two classes differ in the command ID, in the HasDeviceId flag set on each record,
 * and in whether the first field prints in decimal as a device ID or in hex as a topology ID.
 * PrintResponseBuffer reads AudioRTCCOPPInfoList whenever CommandResult is true, so it relies on
 * ParseResponsePayload having assigned that list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDGetAudioRTCCOPPDeviceHandles : BaseACPHCommand
    {
        public List<AudioRTCCOPPHandles> AudioRTCCOPPInfoList { get; private set; }

        public CMDGetAudioRTCCOPPDeviceHandles() : base(TargetCommands.CMD_GET_AUD_DEVICE_COPP_HANDLES)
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

            // The record count comes first, as a signed 32-bit value.
            int totalCOPPCount = br.ReadInt32();

            // The number of records that fit is the remaining byte count divided by the 16-byte
            // record size, so a 36-byte response leaves 32 bytes, which fits 2. Math.Max keeps the
            // capacity from going negative when the count is negative, and in that case the loop
            // also does nothing. The cap limits only the initial capacity: the loop still reads
            // totalCOPPCount records, and ReadUInt32 throws EndOfStreamException if the buffer
            // runs out first.
            int availableCount = (int)((ms.Length - ms.Position) / 16);
            AudioRTCCOPPInfoList = new List<AudioRTCCOPPHandles>(Math.Max(0, Math.Min(totalCOPPCount, availableCount)));
            for (int i = 0; i < totalCOPPCount; ++i)
            {
                AudioRTCCOPPHandles audioRTCCOPPInfo = new AudioRTCCOPPHandles();
                // This flag marks the first field as a device ID, so readers of DeviceOrTopologyID
                // know how to interpret it.
                audioRTCCOPPInfo.HasDeviceId = true;
                audioRTCCOPPInfo.DeviceOrTopologyID         = br.ReadUInt32();
                audioRTCCOPPInfo.COPPHandle  = br.ReadUInt32();
                audioRTCCOPPInfo.COPPID      = br.ReadUInt32();
                audioRTCCOPPInfo.POPPCount   = br.ReadUInt32();

                AudioRTCCOPPInfoList.Add(audioRTCCOPPInfo);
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
                sb.AppendFormat("[Audio COPP Count:{0}] ", AudioRTCCOPPInfoList.Count);
                foreach (AudioRTCCOPPHandles info in AudioRTCCOPPInfoList)
                {
                    // The device ID prints in decimal, while the handle and COPP ID print in hex.
                    sb.AppendFormat("[Device ID: {0}] [COPP Handle: 0x{1:X}] [COPP ID: 0x{2:X}] [POPP Count: {3}]", info.DeviceOrTopologyID, info.COPPHandle, info.COPPID, info.POPPCount);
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

    public class CMDGetAudioRTCCOPPTopologyHandles : BaseACPHCommand
    {
        public List<AudioRTCCOPPHandles> AudioRTCCOPPInfoList { get; private set; }

        public CMDGetAudioRTCCOPPTopologyHandles() : base(TargetCommands.CMD_GET_AUD_TOPOLOGY_COPP_HANDLES)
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

            int availableCount = (int)((ms.Length - ms.Position) / 16);
            AudioRTCCOPPInfoList = new List<AudioRTCCOPPHandles>(Math.Max(0, Math.Min(totalCOPPCount, availableCount)));
            for (int i = 0; i < totalCOPPCount; ++i)
            {
                AudioRTCCOPPHandles audioRTCCOPPInfo = new AudioRTCCOPPHandles();
                // The record layout matches the device variant; false marks the first field as a
                // topology ID.
                audioRTCCOPPInfo.HasDeviceId = false;
                audioRTCCOPPInfo.DeviceOrTopologyID = br.ReadUInt32();
                audioRTCCOPPInfo.COPPHandle = br.ReadUInt32();
                audioRTCCOPPInfo.COPPID = br.ReadUInt32();
                audioRTCCOPPInfo.POPPCount = br.ReadUInt32();

                AudioRTCCOPPInfoList.Add(audioRTCCOPPInfo);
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
                sb.AppendFormat("[Audio COPP Count:{0}] ", AudioRTCCOPPInfoList.Count);
                foreach (AudioRTCCOPPHandles info in AudioRTCCOPPInfoList)
                {
                    // The topology ID prints in hex here, unlike the decimal device ID in the
                    // device variant.
                    sb.AppendFormat("[Topology ID: 0x{0:X}] [COPP Handle: 0x{1:X}] [COPP ID: 0x{2:X}] [POPP Count: {3}]", info.DeviceOrTopologyID, info.COPPHandle, info.COPPID, info.POPPCount);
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

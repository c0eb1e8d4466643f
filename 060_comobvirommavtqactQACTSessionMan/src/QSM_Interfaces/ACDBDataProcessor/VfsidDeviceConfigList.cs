/*
 * Holds VfsidDeviceConfigData groups and serializes them as a nested counted list. getPayloadSize
 * first computes the exact buffer size, and GeneratePayload then fills that buffer in order. The
 * layout is a 4-byte group count, then for each group its paired device ID, its vfsid count and
 * the vfsid values. The two methods must agree on this layout, because the buffer is sized before
 * anything is written.
 */
#region

using System.Collections.Generic;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class VfsidDeviceConfigList : PropertyData
    {
        private List<VfsidDeviceConfigData> m_vfsidConfigList;

        public List<VfsidDeviceConfigData> VfsidConfigList
        {
            get { return m_vfsidConfigList; }
        }

        public VfsidDeviceConfigList()
        {
            m_vfsidConfigList = new List<VfsidDeviceConfigData>();
        }

        public void Add(VfsidDeviceConfigData vfsidConfig)
        {
            m_vfsidConfigList.Add(vfsidConfig);
        }

        /// <summary>
        /// Returns the first group whose paired device matches deviceID, or null when none does.
        /// </summary>
        public VfsidDeviceConfigData GetVfsidList(uint deviceID)
        {
            foreach (var configData in m_vfsidConfigList)
            {
                if (configData.PairedDevice == deviceID)
                    return configData;
            }
            return null;
        }

        private int getPayloadSize()
        {
            // Starts with 4 bytes for the group count. Each group adds 4 for its device ID, 4 for
            // its count and 4 per vfsid. For example, groups with 2 and 0 vfsids need 4 + 16 + 8 =
            // 28 bytes.
            int payloadSize = 4;
            foreach (VfsidDeviceConfigData data in m_vfsidConfigList)
            {
                payloadSize += 4;
                payloadSize += 4;
                payloadSize += 4*data.VfsIdList.Count;
            }
            return payloadSize;
        }

        public override byte[] GeneratePayload()
        {
            var payload = new byte[getPayloadSize()];
            int index = 0;
            byte[] countBytes = System.BitConverter.GetBytes(m_vfsidConfigList.Count);
            System.Array.Copy(countBytes, 0, payload, index, countBytes.Length);
            index += countBytes.Length;

            foreach (var vfsidConfig in VfsidConfigList)
            {
                byte[] pairedDevice = System.BitConverter.GetBytes(vfsidConfig.PairedDevice);
                System.Array.Copy(pairedDevice, 0, payload, index, pairedDevice.Length);
                index += pairedDevice.Length;

                byte[] size = System.BitConverter.GetBytes(vfsidConfig.VfsIdList.Count);
                System.Array.Copy(size, 0, payload, index, size.Length);
                index += size.Length;

                foreach (uint id in vfsidConfig.VfsIdList)
                {
                    byte[] vfsID = System.BitConverter.GetBytes(id);
                    System.Array.Copy(vfsID, 0, payload, index, vfsID.Length);
                    index += vfsID.Length;
                }
            }

            return payload;
        }
    }
}

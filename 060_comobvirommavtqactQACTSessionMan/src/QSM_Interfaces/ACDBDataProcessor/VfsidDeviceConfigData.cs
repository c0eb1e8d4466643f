/*
 * Groups a paired device ID with an ordered list of vfsid values. The list is filled one value at
 * a time or in bulk through the two add overloads, and duplicates are kept. VfsidDeviceConfigList
 * serializes these groups.
 */
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class VfsidDeviceConfigData
    {
        private uint m_pairedDevice;
        private List<uint> m_vfsIdList;

        public uint PairedDevice
        {
            get { return m_pairedDevice; }
        }

        public List<uint> VfsIdList
        {
            get { return m_vfsIdList; }
        }

        public VfsidDeviceConfigData(uint device)
        {
            m_pairedDevice = device;
            m_vfsIdList = new List<uint>();
        }

        public void add(uint vfsid)
        {
            m_vfsIdList.Add(vfsid);
        }

        public void add(List<uint> vfsidList)
        {
            m_vfsIdList.AddRange(vfsidList);
        }
    }
}

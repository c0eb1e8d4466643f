namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    using System;
    /// <summary>
    /// This class holds the ID of the group id which is a propert of the ACDB global component
    /// </summary>
    public class GroupDevicesData : PropertyData
    {
        private uint m_id;

        public uint Id
        {
            get { return this.m_id; }
        }

        public GroupDevicesData(uint Id)
        {
            m_id = Id;
        }

        /// <summary>
        /// The payload is the id as 4 little-endian bytes.
        /// </summary>
        public override byte[] GeneratePayload()
        {
            return BitConverter.GetBytes(m_id);
        }

    }
}

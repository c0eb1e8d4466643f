using System;
using System.Collections.Generic;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// TDM Lane class
    /// </summary>
    public class TDMLanePropertyData : PropertyData
    {
        #region DataMember
        //Lane settings per group id
        private Dictionary<ushort, List<ushort>> m_tdmGroupLaneList;
        //No of configurations
        private uint m_noOfConfigurations;
        #endregion DataMember

        #region Properities
        /// <summary>
        /// Accessor for TDM list commands
        /// </summary>
        public Dictionary<ushort, List<ushort>> TDMGroupLaneList
        {
            // Keyed by group ID; the list holds the valid flag then the lane mask.
            get { return m_tdmGroupLaneList; }
        }
        /// <summary>
        /// Accessor for total number of commands.
        /// </summary>
        public uint NoOfConfigurations
        {
            get { return m_noOfConfigurations; }
        }
        #endregion Properities

        #region Public Methods
        /// <summary>
        /// Public constructor for TDM property.
        /// </summary>
        /// <param name="payLoad">Contactenate command bytes.</param>
        public TDMLanePropertyData(byte[] payLoad)
        {
            m_tdmGroupLaneList = new Dictionary<ushort, List<ushort>>();
            int start = 0;
            // No length check is made; a short payload throws from BitConverter.
            m_noOfConfigurations = BitConverter.ToUInt32(payLoad, start);
            start += 4;
            // Each entry is 6 bytes: group ID, valid flag, lane mask, 2 bytes each.
            for(int index =1; index <= m_noOfConfigurations; index++)
            {
                ushort groupID = BitConverter.ToUInt16(payLoad, start);
                start += 2;
                ushort valid = BitConverter.ToUInt16(payLoad, start);
                start += 2;
                ushort laneMask = BitConverter.ToUInt16(payLoad, start);
                start += 2;
                // A repeated group ID keeps its first entry, so the stored count can exceed the
                // entries kept.
                if(!m_tdmGroupLaneList.ContainsKey(groupID))
                    m_tdmGroupLaneList.Add(groupID, new List<ushort>() { valid, laneMask });
            }
        }

        /// <summary>
        /// Generates a TDM by calling concatenation of command bytes.
        /// </summary>
        /// <returns>Byte payload for  TDM Data.</returns>
        public override byte[] GeneratePayload()
        {
            List<byte> payLoad = new List<byte>();
            // The count is taken from the entries kept, so duplicates dropped on reading or
            // entries changed through TDMGroupLaneList still give a payload that reads back.
            m_noOfConfigurations = (uint)m_tdmGroupLaneList.Count;
            payLoad.AddRange(BitConverter.GetBytes(m_noOfConfigurations));
            foreach (KeyValuePair<ushort, List<ushort>> laneConfig in m_tdmGroupLaneList)
            {
                payLoad.AddRange(BitConverter.GetBytes(laneConfig.Key));
                foreach (ushort val in laneConfig.Value)
                {
                    payLoad.AddRange(BitConverter.GetBytes(val));
                }
            }
            return payLoad.ToArray();
        }
        #endregion Public Methods
    }
    /// <summary>
    /// GroupLaneConfig class
    /// </summary>
    public class GroupTDMLaneConfig
    {
        ushort group_id;
        ushort isLaneEnable;
        ushort lane_mask;

        /// <summary>
        /// Holds one lane entry in the same 6-byte layout TDMLanePropertyData reads.
        /// </summary>
        public GroupTDMLaneConfig(ushort groupid, ushort isEnable, ushort lanemask)
        {
            group_id = groupid;
            isLaneEnable = isEnable;
            lane_mask = lanemask;
        }

        public byte[] GenerateTDMLanePayload()
        {
            List<byte> payLoad = new List<byte>();
            payLoad.AddRange(BitConverter.GetBytes(group_id));
            payLoad.AddRange(BitConverter.GetBytes(isLaneEnable));
            payLoad.AddRange(BitConverter.GetBytes(lane_mask));
            return payLoad.ToArray();
        }
    }
}

/*
 * Plain data classes for the configurator tree: a device holds use cases, a use case holds
 * subgraph types, and a subgraph type holds MID/IID pairs. SubGraphType also converts its pairs to
 * and from the count-prefixed byte slice embedded in each device blob. IDs are fixed at
 * construction, and ID_str formats them as "0x" plus eight uppercase hex digits, e.g. 26 gives
 * "0x0000001A".
 */
namespace WDSP_Configurator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Forms;
    using WDSP_Configurator.ViewModels;
    using System.Windows.Interop;

    #region Required data structures and related classes

    public class ModInstanceStruct
    {
        private uint m_mid;
        private uint m_iid;

        public uint MID { get { return m_mid; } }
        public uint IID { get { return m_iid; } }

        public ModInstanceStruct(uint mid, uint iid)
        {
            m_mid = mid;
            m_iid = iid;
        }
    }

    public class SubGraphType
    {
        private string m_name;
        private uint m_id;
        private List<ModInstanceStruct> m_midIidList;

        public string NAME { get { return m_name; } }

        public string ID_str { get { return "0x" + m_id.ToString("X8"); } }
        public uint ID_uint { get { return m_id; } }

        public SubGraphType(string name,uint id)
        {
            m_name = name;
            m_id = id;
            m_midIidList = new List<ModInstanceStruct>();
        }

        /// <summary>
        /// Reads past the count and then takes 8-byte pairs until the data ends, so the pair count
        /// comes from the length, not from the stored count. A 28-byte slice yields three pairs. A
        /// length not of the form 4+8k makes ToUInt32 throw on the final partial pair. Each call
        /// appends to any pairs already held.
        /// </summary>
        public void ParseModInstanceStruct(byte[] data)
        {
            int stIndex = 0;
            int num_ModInstanceStruts = BitConverter.ToInt32(data, stIndex);
            stIndex += 4;

            while(stIndex < data.Length)
            {
                uint mid = BitConverter.ToUInt32(data, stIndex);
                stIndex += 4;
                uint iid = BitConverter.ToUInt32(data, stIndex);
                stIndex += 4;
                ModInstanceStruct modInst = new ModInstanceStruct(mid, iid);
                m_midIidList.Add(modInst);
            }
        }

        /// <summary>
        /// Inverse of the parser: it writes the current pair count, then MID and IID for each pair,
        /// so two pairs give 20 bytes.
        /// </summary>
        public byte[] GetModInstanceStructBytes()
        {
            List<byte> retBytes = new List<byte>();

            retBytes.AddRange(BitConverter.GetBytes(m_midIidList.Count));

            foreach(var modInst in m_midIidList)
            {
                retBytes.AddRange(BitConverter.GetBytes(modInst.MID));
                retBytes.AddRange(BitConverter.GetBytes(modInst.IID));
            }
            return retBytes.ToArray();
        }
    }

    public class UseCase
    {
        private string m_name;
        private uint m_id;
        private List<SubGraphType> m_sgtList;

        public string NAME { get { return m_name; } }

        public string ID_str { get { return "0x" + m_id.ToString("X8"); } }
        public uint ID_uint { get { return m_id; } }
        public List<SubGraphType> SgtList { get { return m_sgtList; } }

        public UseCase(string name,uint id)
        {
            m_name = name;
            m_id = id;
            m_sgtList = new List<SubGraphType>();
        }

        /// <summary>
        /// SGTs stay in insertion order, which is the order they are serialized in, and duplicates
        /// are not rejected.
        /// </summary>
        public void AddSgt(SubGraphType sgt)
        {
            try
            {
                m_sgtList.Add(sgt);
            }
            catch (Exception)
            {
            }
        }
    }

    public class WDSPDeviceInfo
    {
        private string m_name;
        private uint m_id;
        private List<UseCase> m_usecaseList;

        /// <summary>
        /// NAME is the only settable member. Serialization writes back whatever value it currently
        /// holds.
        /// </summary>
        public string NAME { get { return m_name; } set { m_name = value; } }

        public string ID_str { get { return "0x" + m_id.ToString("X8"); } }
        public uint ID_uint { get { return m_id; } }
        /// <summary>
        /// The live list is returned, so changes made through it are what GetDevUsecaseSgtInfo
        /// serializes.
        /// </summary>
        public List<UseCase> UsecaseList { get { return m_usecaseList; } }

        public WDSPDeviceInfo(string name,uint id)
        {
            m_name = name;
            m_id = id;
            m_usecaseList = new List<UseCase>();
        }

        public void AddUsecase(UseCase uc)
        {
            try
            {
                m_usecaseList.Add(uc);
            }
            catch (Exception)
            {
            }
        }
    }

    #endregion
}

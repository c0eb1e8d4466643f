/*
 * Wraps a caller-supplied map from module ID to its list of instance IDs and encodes it as a
 * binary payload of 4-byte values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class ModuleInstanceCombinationsInfo : PropertyData
    {
        ////Module ID, Instance ID list
        private Dictionary<uint, List<uint >> m_midIidCombinations;
        public Dictionary<uint, List<uint>> Data
        {
            get { return m_midIidCombinations; }
        }

        public ModuleInstanceCombinationsInfo(Dictionary<uint, List<uint>> midIidCombinations)
        {
            // Kept by reference, so later changes to the caller's dictionary appear in the next
            // payload.
            m_midIidCombinations = midIidCombinations;
        }

        public override byte[] GeneratePayload()
        {
            //total number of modules
            //module ID, # of array, instance ID array
            List<byte> payload = new List<byte>();

            // Example: one module with three instances gives 4 bytes for the count, then 4 + 4 + 3
            // * 4 = 20 bytes, for 24 in total. Modules follow dictionary enumeration order.
            int numberOfModules = m_midIidCombinations.Count;
            payload.AddRange(BitConverter.GetBytes(numberOfModules));
            foreach (uint mid in m_midIidCombinations.Keys)
            {
                payload.AddRange(BitConverter.GetBytes(mid));

                List<uint> iids = m_midIidCombinations[mid];
                payload.AddRange(BitConverter.GetBytes(iids.Count));
                foreach (uint iid in iids)
                {
                    payload.AddRange(BitConverter.GetBytes(iid));
                }
            }
            return payload.ToArray();
        }
    }
}

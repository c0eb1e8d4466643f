using System.Collections.Generic;
using System.Linq;

namespace ResourcesLibrary
{
    public class SampleRates
    {
        /// <summary>
        /// This shares the static array rather than copying it. Writing to an element changes
        /// Utils.supportedSampleRateList for every instance.
        /// </summary>
        public uint[] m_sampleRateList = Utils.supportedSampleRateList;

        /// <summary>
        /// Get sample rates from sample rate mask
        /// </summary>
        /// <param name="sampleRateMask">sample rate mask</param>
        /// <param name="sampleRateList">list which returns from sampleRateMask</param>
        public void GetSampleRateList(string sampleRateMask, ref List<uint> sampleRateList)
        {
            if (sampleRateMask != null && sampleRateList != null)
            {
                // The mask must start with a two-character prefix such as "0x". The hex is parsed
                // as a signed int, so a value above 0x7FFFFFFF comes out negative (0xFFFFFFFF
                // gives -1); only a value wider than 32 bits throws an overflow error.
                int sampleRateMaskVal = int.Parse(sampleRateMask.Substring(2), System.Globalization.NumberStyles.HexNumber);
                // A mask of zero and the all-ones value 0xFFFFFFFF both add nothing. The all-ones
                // value is matched after parsing, so the letter case of its hex digits does not matter.
                if (sampleRateMaskVal != 0 && sampleRateMaskVal != -1)
                {
                    int result_and = 0;
                    // one bit indicates one sample rate
                    for (int i = 0; i < m_sampleRateList.Length; i++)
                    {
                        // Only bits 0 to 14 are read, one for each list entry. Higher bits are
                        // ignored. For example, mask 0x101 gives 8000 and 48000.
                        result_and = (sampleRateMaskVal) & (1 << i);
                        if (result_and != 0)
                        {
                            sampleRateList.Add(m_sampleRateList[i]);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Turns a hexadecimal sample-rate mask string into concrete rates in Hz. Bit i of the mask selects
 * entry i of the fixed rate table, and each selected rate is appended to the caller's list in
 * ascending bit order. A null mask or list, a zero mask and an all-ones mask leave the list
 * unchanged.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.CP_Framework.Utilities
{
    public class SampleRates
    {
        /// <summary>
        /// Table position equals mask bit index, so only bits 0 to 10 have any effect.
        /// </summary>
        public static uint[] m_sampleRateList = 
        {
            8000, 11025, 12000, 16000,
            22050, 24000, 32000, 44100,
            48000, 96000, 192000
        };
        
        public static void GetSampleRateList(string sampleRateMask, ref List<uint> sampleRateList)
        {
            if (sampleRateMask != null && sampleRateList != null)
            {
                // The first two characters are skipped as a prefix; for example "0x0180" parses to
                // 0x180, whose bits 7 and 8 add 44100 and 48000. A string shorter than two
                // characters or with non-hex digits throws.
                int srMask = int.Parse(sampleRateMask.Substring(2),
                    System.Globalization.NumberStyles.HexNumber);

                // A zero mask or the all-ones value 0xFFFFFFFF, in either letter case, adds nothing.
                if ((srMask != 0) && (srMask != -1))
                {
                    int res = 0;
                    for (int i = 0; i < SampleRates.m_sampleRateList.Length; i++)
                    {
                        res = srMask & (1 << i);
                        if (res != 0)
                        {
                            // Rates are appended without clearing the list, so earlier entries
                            // stay and repeated calls can add duplicates.
                            sampleRateList.Add(SampleRates.m_sampleRateList[i]);
                        }
                    }
                }
            } 
        }    
    }
}

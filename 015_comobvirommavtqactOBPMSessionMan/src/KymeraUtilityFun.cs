/*
 * Packs a logical PS key ID from its parts, unpacks it again, and turns byte buffers into lists of
 * 32-bit integers. The key layout is bit 0 for SBID, bits 1 to 6 for UCID and bits 7 to 22 for
 * CAPID. The map method masks each part before shifting it into place, and each extract method
 * shifts back and then masks.
 */
using System;
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public static class KymeraUtilityFun
    {
        public const int SBID_PS_SHIFT = 0;
        public const int SBID_PS_MASK  = 0x01;

        public const int UCID_PS_MASK = 0x3F;
        public const int CAPID_PS_MASK = 0xFFFF;

        public const int UCID_PS_SHIFT = 1;
        public const int CAPID_PS_SHIFT = 7;

        /// <summary>
        /// BlockCopy copies raw bytes, so each group of four bytes becomes one value in the
        /// machine's byte order; for example, an 8-byte buffer gives 2 values.
        /// </summary>
        public static List<int> ConvertByteArrtoInt32Arr(byte[] byteArray)
        {
            int[] intArr = new int[byteArray.Length / 4];
            System.Buffer.BlockCopy(byteArray, 0, intArr, 0, byteArray.Length);
            List<int> convertedList = new List<int>(intArr);
            return convertedList;
        }

        public static List<UInt32> ConvertByteArrtoUInt32Arr(byte[] byteArray)
        {
            UInt32[] intArr = new UInt32[byteArray.Length / 4];
            System.Buffer.BlockCopy(byteArray, 0, intArr, 0, byteArray.Length);
            List<UInt32> convertedList = new List<UInt32>(intArr);

            return convertedList;
        }

        public static UInt32 ExtractCAPIDFromLogicalPskeyId(UInt32 Id) 
        { 
          return (CAPID_PS_MASK & (Id >> CAPID_PS_SHIFT));
        }

        public static UInt32 ExtractSBIDFromLogicalPskeyId(UInt32 Id) 
        {
            return (Id & SBID_PS_MASK);
        }
        public static UInt32 ExtractUCIDFromLogicalPskeyId(UInt32 Id)
        { 
            return (UCID_PS_MASK & (Id >> UCID_PS_SHIFT));
        }

        /// <summary>
        /// Example: capId 1, ucId 2 and sbId 1 give (1 &lt;&lt; 7) | (2 &lt;&lt; 1) | 1 = 133, and
        /// the three extract methods return 1, 2 and 1 from 133.
        /// </summary>
        public static UInt32 Map_CAPID_UCID_SBID_TO_PSKEYID(UInt32 capId, UInt32 ucId, UInt32 sbId = 0)
        {
            return ((CAPID_PS_MASK & capId) << CAPID_PS_SHIFT) |
                   ((UCID_PS_MASK & ucId) << UCID_PS_SHIFT) |
                   (sbId & SBID_PS_MASK);
        }
    }
}

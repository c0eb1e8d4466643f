/*
 * Holds the data passed along when saving, and orders PrimaryIndices for sorting through the
 * class's < and > operators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal class SavePayload
    {
        public MODIFIED_TYPE ModifiedType;
        public List<LutChunkData> OrigLutData;
        public List<SecondaryIndices> UpdatedDataList;
        public Dictionary<UInt32, VOCODER_MODULE_TYPE_DIRECTION> VocoderTypeMap;

        public SavePayload()
        {
            // Only UpdatedDataList starts as an empty list; the other fields stay at their
            // defaults until the caller sets them.
            this.UpdatedDataList = new List<SecondaryIndices>();
        }
    }

    /// <summary>
    /// This comparer is to sort the primary indices list.
    /// </summary>
    public class PrimaryIndicesComparer : IComparer<PrimaryIndices>
    {
        public int Compare(PrimaryIndices x, PrimaryIndices y)
        {
            // Both arguments must be non-null. The operators compare element by element up to the
            // shorter length, so {1,2} vs {1,3} gives -1, while {1,2} vs {1,2,5} falls through to
            // 0.
            if (x < y)
                return -1;
            else if (x > y)
                return 1;

            return 0;
        }
    }
}

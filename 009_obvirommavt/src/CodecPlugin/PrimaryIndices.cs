using System;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Storage mechanism for codec primary indices.
    /// INVARIANT: Contains the Primary Index values in the same order as the TABLE_INDEX enum order defined in the Definitions.cs file.
    /// </summary>
    public class PrimaryIndices
    {
        /// <summary>
        /// Gets or Sets the ordered List of Primary Index values.
        /// </summary>
        public uint[] IdxValueList { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idxList">Ordered list of primary indices</param>
        public PrimaryIndices(uint[] idxList)
        {
            // The array is kept by reference, so the order rule also depends on callers not
            // reordering it later.
            this.IdxValueList = idxList;
        }
    }
}

using System;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Storage mechanism for services secondary indices.
    /// </summary>
    public class SecondaryIndices
    {
        /// <summary>
        /// Gets or Sets the ordered List of Secondary Index values.
        /// </summary>
        public uint[] IdxValueList { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idxList">Ordered list of Secondary indices</param>
        public SecondaryIndices(uint[] idxList)
        {
            // Stored by reference; the order and length are not checked here.
            this.IdxValueList = idxList;
        }
    }
}

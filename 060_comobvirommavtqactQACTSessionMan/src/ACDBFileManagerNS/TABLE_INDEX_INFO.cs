/*
 * Pairs a table index with a sequence number and view flag; ToString prints the sequence, then the
 * index.
 */
using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    public struct TABLE_INDEX_INFO
    {
        public TABLE_INDEX TableIndex;
        public uint Sequence;
        public bool IsIndexView;

        public override string ToString()
        {
            return "Seq: [" + Sequence + "],  Type: " + TableIndex.ToString();
        }
    };
}

using System.Collections.Generic;
using System.Linq;

namespace QACT.Common.DeltaFileParser
{
    /// <summary>
    /// The index values of one entry of a delta file. Two entries are equal when they hold the
    /// same values in the same order, so a repeated entry of the file is found in a list.
    /// </summary>
    internal class Idx
    {
        public List<uint> Indices { get; private set; }

        public Idx(uint count)
        {
            Indices = new List<uint>((int)count);
        }

        public override bool Equals(object obj)
        {
            Idx other = obj as Idx;
            return other != null && Indices.SequenceEqual(other.Indices);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (uint value in Indices)
            {
                hash = hash * 31 + value.GetHashCode();
            }
            return hash;
        }
    }
}

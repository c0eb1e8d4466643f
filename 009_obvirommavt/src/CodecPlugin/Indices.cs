using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// The indices of one calibration entry of a codec table: a map from TABLE_INDEX to its value.
    /// </summary>
    public class Indices : IComparable<Indices>
    {
        /// <summary>
        /// Map from TableIndex to value.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_idxIDValMap;

        /// <summary>
        /// Gets the map from TableIndex to value.
        /// </summary>
        public Dictionary<TABLE_INDEX, uint> IdxIDValMap
        {
            get { return m_idxIDValMap; }
        }

        /// <summary>
        /// Constructor; the map is kept by reference.
        /// </summary>
        /// <param name="idxIDValMap">Map from TableIndex to value</param>
        public Indices(Dictionary<TABLE_INDEX, uint> idxIDValMap)
        {
            m_idxIDValMap = idxIDValMap;
        }

        /// <summary>
        /// Adds the value of a table index that the map does not hold yet.
        /// </summary>
        public void AddIndex(TABLE_INDEX tableIndex, uint value)
        {
            m_idxIDValMap.Add(tableIndex, value);
        }

        /// <summary>
        /// Sets the value of a table index, adding it when the map does not hold it.
        /// </summary>
        public void SetIndexValue(TABLE_INDEX tableIndex, uint value)
        {
            m_idxIDValMap[tableIndex] = value;
        }

        /// <summary>
        /// Returns the values of the given table indices, in the order of that list.
        /// </summary>
        public IEnumerable<uint> GetRawIndiceValues(IEnumerable<TABLE_INDEX> tableIndicesList)
        {
            return tableIndicesList.Select(tableIndex => m_idxIDValMap[tableIndex]).ToList();
        }

        /// <summary>
        /// Returns a new instance holding a copy of the map.
        /// </summary>
        public Indices Clone()
        {
            return new Indices(new Dictionary<TABLE_INDEX, uint>(m_idxIDValMap));
        }

        /// <summary>
        /// Orders by the entries taken in TABLE_INDEX order: the first differing table index or
        /// value decides, and when one list is a prefix of the other the shorter comes first.
        /// </summary>
        public int CompareTo(Indices other)
        {
            var mine = m_idxIDValMap.OrderBy(item => item.Key).ToList();
            var theirs = other.m_idxIDValMap.OrderBy(item => item.Key).ToList();
            for (int count = 0; count < Math.Min(mine.Count, theirs.Count); count++)
            {
                int result = mine[count].Key.CompareTo(theirs[count].Key);
                if (result == 0)
                {
                    result = mine[count].Value.CompareTo(theirs[count].Value);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return mine.Count.CompareTo(theirs.Count);
        }

        /// <summary>
        /// Get string for this indices [tableindex]-[value] Ex. CODEC_PATH-0x00000001
        /// </summary>
        public override string ToString()
        {
            return string.Join(" ", m_idxIDValMap.Select(item => string.Format("{0}-0x{1:X8}", item.Key, item.Value)));
        }
    }
}

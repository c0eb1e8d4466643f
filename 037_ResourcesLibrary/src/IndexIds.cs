/*
 * Wraps an array of uint IDs as a key that can be compared, hashed and sorted. Equality goes
 * through the RawData byte form, while the hash and the ordering work element by element. The ==
 * and != operators deal with null before falling back to Equals. The array is stored as passed,
 * not copied, so changing it after the object is used as a dictionary key changes the key's hash.
 */
using obviro.mm.avt.UtilityLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ResourcesLibrary
{
    public class IndexIds :IEquatable<IndexIds>,IComparable<IndexIds>
    {
        uint[] m_Ids;

        public uint[] Ids
        {
            get { return m_Ids; }
        }
        public IndexIds(uint[] ids)
        {
            m_Ids = ids;
        }

        /// <summary>
        /// Writes each ID in decimal followed by a comma, so {1,2} gives "1,2," with a trailing
        /// comma and an empty array gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder idStr = new StringBuilder();
            for (int i = 0;i<m_Ids.Length;i++)
            {
                idStr.Append(m_Ids[i]);
                idStr.Append(",");
            }

            return idStr.ToString();
        }

        public override bool Equals(object obj)
        {
            IndexIds id = (IndexIds)obj;
            return Utilities.ByteArrayCompare(this.RawData, id.RawData);
        }

        /// <summary>
        /// Combines the IDs with the 17/23 scheme: for {1,2} the hash is 17*23+1 = 392, then
        /// 392*23+2 = 9018; a null array hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_Ids != null)
            { 
                int hash = 17;
                foreach (var item in m_Ids)
                {
                    hash = hash * 23 + item.GetHashCode();
                }
                return hash;
            }
            return 0;
        }

        public bool Equals(IndexIds other)
        {
            return Utilities.ByteArrayCompare(this.RawData, other.RawData);
        }
        public static bool operator == (IndexIds x, IndexIds y)
        {
            // If both are the same instance (or null), return true
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }
            // Either x is non-null, so if y is null, they're
            // not equal
            if (ReferenceEquals(y, null))
            {
                return ReferenceEquals(x, null);
            }
            // Value equality, as normal
            return x.Equals(y);
        }
        public static bool operator !=(IndexIds x, IndexIds y)
        {
            if (ReferenceEquals(x, null))
            {
                return !ReferenceEquals(y, null);
            }
            // Either x is non-null, so if y is null, they're
            // not equal
            if (ReferenceEquals(y, null))
            {
                return !ReferenceEquals(x, null);
            }
            // Value equality, as normal
            return !x.Equals(y);
        }
        public int CompareTo(IndexIds other)
        {
            // Compares up to the shorter length, then the shorter sequence sorts first, so {1,2}
            // comes before {1,2,3}.
            int numSubElements = Math.Min(this.m_Ids.Length, other.m_Ids.Length);
            for (int i = 0; i < numSubElements; i++)
            {
                var result = this.m_Ids[i].CompareTo(other.m_Ids[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return this.m_Ids.Length.CompareTo(other.m_Ids.Length);
        }
        /// <summary>
        /// Concatenates four bytes per ID from BitConverter in the machine's byte order, so {1,2}
        /// on a little-endian machine gives 01 00 00 00 02 00 00 00; two instances with the same
        /// IDs in the same order produce equal bytes.
        /// </summary>
        public byte[] RawData
        {
            get
            {
                List<byte> rawDataList = new List<byte>();

                for (int i = 0; i < m_Ids.Length; i++)
                {
                    rawDataList.AddRange(BitConverter.GetBytes(m_Ids[i]));
                }
                return rawDataList.ToArray();
            }
        }
    }
}

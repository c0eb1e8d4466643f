using System;
using System.Collections.Generic;
using System.Linq;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.IO;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Description of primary index.
    /// A primary index is 4 bytes array which is used to locate the LUT AFE device table header.
    /// This is a sorted list by default.
    /// </summary>
    public class PrimaryIndices : IEquatable<PrimaryIndices>,IComparable<PrimaryIndices>
    {
        private uint[] m_idxValueList;
         /// <summary>
        /// A unique primary indices will have different value list
        /// </summary>
        public uint[] IdxValueList
        {
            get { return m_idxValueList; }
        }

        #region Equality_Comparer
        /// <summary>
        /// This is a constructor of indices list. This is the indices that make a unique
        /// device table in LUT file.
        /// </summary>
        /// <param name="idxValueList"> List of 32bit values</param>
        public PrimaryIndices(params uint[] idxValueList)
        {
            // Copies the input, so later changes to the caller's array do not move the key. A null
            // argument throws.
            m_idxValueList = new List<uint>(idxValueList).ToArray();
        }

        /// <summary>
        /// Override equal method
        /// </summary>
        /// <param name="obj">Other object being compared to</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            PrimaryIndices other = obj as PrimaryIndices;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Override GetHashCode method
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hash is seeded with 17 and multiplied by 23 per element. For example, [1,2] gives
            // (17*23+1)*23+2 = 9018. Arithmetic wraps on overflow in the default unchecked
            // context.
            if (m_idxValueList != null)
            {
                int hash = 17;
                foreach (uint value in m_idxValueList)
                {
                    hash = hash * 23 + value.GetHashCode();
                }
                return hash;
            }
            else { return 0; }
        }

        /// <summary>
        /// Override equal operator: Method will be called when primary indices 
        /// are compared using == operator
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns>True if objects are equal</returns>
        public static bool operator ==(PrimaryIndices x, PrimaryIndices y)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(x, null))
            {
                return System.Object.ReferenceEquals(y, null);
            }
            if (System.Object.ReferenceEquals(y, null))
            {
                return System.Object.ReferenceEquals(x, null);
            }
            return x.Equals(y);
        }
        /// <summary>
        /// Override not equal operator
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns>True if each of the values are equal in the objects</returns>
        public static bool operator !=(PrimaryIndices x, PrimaryIndices y)
        {
            // If both are null, or both are same instance, return false.
            if (System.Object.ReferenceEquals(x, null))
            {
                return !System.Object.ReferenceEquals(y, null);
            }
            if (System.Object.ReferenceEquals(y, null))
            {
                return !System.Object.ReferenceEquals(x, null);
            }
            return !(x.Equals(y));
        }

        /// <summary>
        /// Compare if x value is less than y value
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns></returns>
        public static bool operator <(PrimaryIndices x, PrimaryIndices y)
        {
            // Compares only the common prefix. If one list is a prefix of the other, both < and >
            // return false.
            int count = x.IdxValueList.Length < y.IdxValueList.Length ? x.IdxValueList.Length : y.IdxValueList.Length;
            for (int idx = 0; idx < count; idx++)
            {
                if (x.IdxValueList[idx] != y.IdxValueList[idx])
                {
                    return x.IdxValueList[idx] < y.IdxValueList[idx];
                }
            }
            return false;
        }
        

        /// <summary>
        /// Compare if x value is greater than  y value
        /// </summary>
       /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns></returns>
        public static bool operator >(PrimaryIndices x, PrimaryIndices y)
        {
            int count = x.IdxValueList.Length < y.IdxValueList.Length ? x.IdxValueList.Length : y.IdxValueList.Length;
            for (int idx = 0; idx < count; idx++)
            {
                if (x.IdxValueList[idx] != y.IdxValueList[idx])
                {
                    return x.IdxValueList[idx] > y.IdxValueList[idx];
                }
            }
            return false;
        }


        /// <summary>
        /// Compares two indices and return true if they are equal
        /// </summary>
        /// <param name="other">Othe instance of class PrimaryIndices whic needs to be compared with this instance</param>
        /// <returns>True if all the secondary indices match with this object </returns>
        public bool Equals(PrimaryIndices other)
        {
            // Dereferences other without a null check. Equality needs the same length and the same
            // values in the same order.
            if (other.IdxValueList.Length != this.IdxValueList.Length) { return false; }
            for (int count = 0; count < other.IdxValueList.Length; count++)
            {
                if (other.IdxValueList[count] != this.IdxValueList[count])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Get string value for the class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each item is formatted as eight uppercase hex digits.
            return string.Join(", ", this.IdxValueList.Select(item => string.Format("0x{0:X8}, ", item)));
        }

        #region Comparer
        /// <summary>
        /// CompareTo method
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(PrimaryIndices other)
        {
            // Returns 0 when equal and 1 otherwise, so it gives no ordering. Use
            // PrimaryIndicesComparer when sorting.
            if (this.Equals(other))
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }
    /// <summary>
    /// This comparer is to sort the secondary indices list.
    /// </summary>
    public class UintArrayComparer : IComparer<uint[]>
    {
        /// <summary>
        /// Compares two uint array
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(uint[] x, uint[] y)
        {
            // The initial -1 is returned for two empty arrays, because the loop never runs.
            int result = -1;

            if (x.Length == y.Length)
            {
                for (int counter = 0; counter < x.Length; counter++)
                {
                    if (x[counter] != y[counter])
                    {
                        result = x[counter] < y[counter] ? -1 : 1;
                        break;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            else
            {
                // A shorter array sorts first, whatever its values. For example, [9] comes before
                // [1,1].
                result = x.Length < y.Length ? -1 : 1;
            }

            return result;
        }
    }

    /// <summary>
    /// Description of class SecondaryIndices.
    /// A secondary indices is a 4 bytes value which is used to locate starting point of data chunk.
    /// </summary>
    public class SecondaryIndices : IEquatable<SecondaryIndices>, IComparable<SecondaryIndices>
    {
        /// <summary>
        /// This is a MD5 hash code that will uniquely identify this secondary index list config.
        /// </summary>
        private Guid m_md5IndexHash;
        /// <summary>
        /// A unique primary indices will have different value list
        /// </summary>
        private uint[] m_idxValueList;
        /// <summary>
        /// offset from the beginning of .acdb file.
        /// </summary>
        private UInt32 m_dataOffset;

        /// <summary>
        /// Gets the list of uint secondary indices
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<UInt32> IdxValueList
        {
            // Returns a read-only view of the internal array, not a copy. The array itself is
            // never reassigned after construction.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<UInt32>(m_idxValueList); }
        }

        /// <summary>
        /// File offset where the data is located -> This property is not used in public area
        /// </summary>
        internal UInt32 DataOffset
        {
            get { return m_dataOffset; }
            set { m_dataOffset = value; }

        }

        /// <summary>
        /// MD5 hash index. This is a unique hashcode which differentiates different configuration of secondry indices
        /// list calibration.
        /// For example
        ///     1,10,100 and 1,10,110 has different MD5Hash index
        ///     1,10,100 and 1,10,100 has same MD5Hash index
        /// </summary>
        public Guid MD5IndexHash
        {
            get { return m_md5IndexHash; }
        }

        /// <summary>
        /// Construcor of SecondaryIndices class which takes secondary indices list and data offset values
        /// </summary>
        /// <param name="secIdx">List of secondary indices</param>
        /// <param name="dataOffset">offset where the calibration data for this secondary indices is stored in acdb file</param>
        public SecondaryIndices(uint[] secIdx, uint dataOffset)
        {
            m_idxValueList = new System.Collections.Generic.List<uint>(secIdx).ToArray();
            m_dataOffset = dataOffset;
            // The MD5 of the index bytes is put into a Guid, which holds exactly 16 bytes. It is
            // computed once, so it must stay tied to the array that is never changed.
            m_md5IndexHash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(m_idxValueList)));
        }

        /// <summary>
        /// Construcor of SecondaryIndices class which takes other instance of SecondaryIndices
        /// </summary>
        /// <param name="other">New secondary indices will be initialized from the old one</param>
        public SecondaryIndices(SecondaryIndices other)
        {
            // Makes a deep copy of the values and the offset. The hash is computed again from the
            // copy, so it matches other's hash.
            m_idxValueList = new System.Collections.Generic.List<uint>(other.IdxValueList).ToArray();
            m_dataOffset = other.DataOffset;
            m_md5IndexHash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(m_idxValueList)));
        }

        /// <summary>
        /// This constructor will only be setting the secondaryIndices externally
        /// data offset to be set will be done after reading the chunk.
        /// </summary>
        /// <param name="secIdx"></param>
        public SecondaryIndices(params UInt32[] secIdx)
        {
            m_idxValueList = new System.Collections.Generic.List<uint>(secIdx).ToArray();
            // DataOffset stays 0 until it is set after the chunk is read.
            m_md5IndexHash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(m_idxValueList)));
        }

        #region Equality_Comparer

        /// <summary>
        /// Compares two indices and return true if they are equal
        /// </summary>
        /// <param name="other">Othe instance of class SecondaryIndices which needs to be compared with this instance</param>
        /// <returns>True if all the secondary indices match with this object </returns>
        public bool Equals(SecondaryIndices other)
        {
            // Compared element by element, not by MD5IndexHash. Dereferences other without a null
            // check.
            if (other.IdxValueList.Count != this.IdxValueList.Count) { return false; }
            for (int count = 0; count < other.IdxValueList.Count; count++)
            {
                if (other.IdxValueList[count] != this.IdxValueList[count])
                {
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Override equal method
        /// </summary>
        /// <param name="obj">Other object being compared to</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            SecondaryIndices other = obj as SecondaryIndices;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Override GetHashCode method
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if (m_idxValueList != null)
            {
                int hash = 17;
                foreach (uint value in m_idxValueList)
                {
                    hash = hash * 23 + value.GetHashCode();
                }
                return hash;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Override equal operator: Method will be called when secondary indices 
        /// are compared using == operator
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns>True if objects are equal</returns>
        public static bool operator ==(SecondaryIndices x, SecondaryIndices y)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(x, null))
            {
                return System.Object.ReferenceEquals(y, null);
            }
            if (System.Object.ReferenceEquals(y, null))
            {
                return System.Object.ReferenceEquals(x, null);
            }
            return x.Equals(y);
        }



        /// <summary>
        /// Override not equal operator
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns>True if each of the values are equal in the objects</returns>
        public static bool operator !=(SecondaryIndices x, SecondaryIndices y)
        {
            // If both are null, or both are same instance, return false.
            if (System.Object.ReferenceEquals(x, null))
            {
                return !System.Object.ReferenceEquals(y, null);
            }
            if (System.Object.ReferenceEquals(y, null))
            {
                return !System.Object.ReferenceEquals(x, null);
            }
            return !(x.Equals(y));
        }

        /// <summary>
        /// Compare if x value is less than y value
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns></returns>
        public static bool operator <(SecondaryIndices x, SecondaryIndices y)
        {
            int count = x.IdxValueList.Count < y.IdxValueList.Count ? x.IdxValueList.Count : y.IdxValueList.Count;
            for (int idx = 0; idx < count; idx++)
            {
                if (x.IdxValueList[idx] != y.IdxValueList[idx])
                {
                    return x.IdxValueList[idx] < y.IdxValueList[idx];
                }
            }
            return false;
        }
        /// <summary>
        /// Compare if x value is greater than  y value
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns></returns>
        public static bool operator >(SecondaryIndices x, SecondaryIndices y)
        {
            int count = x.IdxValueList.Count < y.IdxValueList.Count ? x.IdxValueList.Count : y.IdxValueList.Count;
            for (int idx = 0; idx < count; idx++)
            {
                if (x.IdxValueList[idx] != y.IdxValueList[idx])
                {
                    return x.IdxValueList[idx] > y.IdxValueList[idx];
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Override string method of this object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Hex format with no padding. For example, 16 shows as 0x10.
            return string.Join(", ", this.IdxValueList.Select(item => string.Format("0x{0:x0}", item)));
        }

        #region Comparer
        /// <summary>
        /// CompareTo method
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(SecondaryIndices other)
        {
            if (this.Equals(other))
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }

    /// <summary>
    /// This class contains the indices map from TableIndex to value.
    /// This class also has logic to split the primary and secondary indices from the indices map.
    /// There are two types of class definitions - AFV and AFE/CAL/RTC
    /// </summary>
    public class Indices
    {
        /// <summary>
        /// Map from TableIndex To value.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_IndicesList;

        /// <summary>
        /// Primary Indices list that has indices from Primary Indices Indicator from TableDefinition instance
        /// </summary>
        private PrimaryIndices m_primaryIdx;
        /// <summary>
        /// Secondar Indices list that has indices from Secondary Indices Indicator from TableDefinition instance
        /// </summary>
        private SecondaryIndices m_secondaryIdx;

        /// <summary>
        /// Gets the primary indices
        /// </summary>
        public PrimaryIndices PrimaryIndices { get { return m_primaryIdx; } }

        /// <summary>
        /// Gets the secondary indices
        /// </summary>
        public SecondaryIndices SecondaryIndices { get { return m_secondaryIdx; } }

        /// <summary>
        /// Gets the indices list
        /// </summary>
        public Dictionary<TABLE_INDEX, uint> IndicesList { get { return m_IndicesList; } }

        /// <summary>
        /// Constructor for Indices takes TABLE_INDEX_INDICATOR to value map
        /// </summary>
        /// <param name="indicesTypeValueMap">Map from Indicator to Value</param>
        public Indices(Dictionary<TABLE_INDEX, uint> indicesTypeValueMap)
        {
            this.m_IndicesList = indicesTypeValueMap;
            this.m_primaryIdx = null;
            this.m_secondaryIdx = null;
        }

        /// <summary>
        /// This function will separate the primary and secondary indices based on the
        /// primary and secondary indices from TableDefinition instance. 
        /// It also checks TableDefinition if the table data provided from XML is correct or not.
        /// </summary>
        /// <param name="tableDef">Provides list of primary and secondary indices</param>
        /// <returns>ErrorCode - SUCCESS if no errors, ERROR_INPUT_LENGTH_MISMATCH if the number of indices does not match the table definition, ERROR_DATA_NOT_FOUND if an index of the table definition is missing</returns>
        internal QSM_RESULT SplitIndicesToPrimaryAndSecondary(TableDefinition tableDef)
        {
            // The total count is checked first, so a duplicate table index in the definition, or
            // an extra key in the map, is caught here or by the lookups below.
            if (this.m_IndicesList.Count != tableDef.PrimaryIndicesType.Count + tableDef.SecondaryIndicesType.Count)
            {
                return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;
            }
            // The array order follows the table definition's index order, not the dictionary
            // order. This keeps keys from different sources comparable.
            uint[] primIdx = new uint[tableDef.PrimaryIndicesType.Count];
            uint[] secIdx = new uint[tableDef.SecondaryIndicesType.Count];
            for (int count = 0; count < tableDef.PrimaryIndicesType.Count; count++)
            {
                TABLE_INDEX_INFO primType = tableDef.PrimaryIndicesType[count];
                if (false == this.m_IndicesList.TryGetValue(primType.TableIndex, out primIdx[count]))
                {
                    // Returns early and leaves both split properties as they were, which is null
                    // on a fresh instance.
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            for (int count = 0; count < tableDef.SecondaryIndicesType.Count; count++)
            {
                TABLE_INDEX_INFO secType = tableDef.SecondaryIndicesType[count];
                if (false == this.m_IndicesList.TryGetValue(secType.TableIndex, out secIdx[count]))
                {
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }

            // The split is only published once every lookup has succeeded.
            this.m_primaryIdx = new PrimaryIndices(primIdx);
            this.m_secondaryIdx = new SecondaryIndices(secIdx);

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Get string for this indices [tableindex]-[value] Ex. CodecId-1 EQId-0
        /// </summary>
        /// <returns>Index separted by space [tableindex]-[value]</returns>
        public override string ToString()
        {
            // Entries appear in dictionary enumeration order, each followed by a trailing space.
            return string.Join(" ", this.m_IndicesList.Select(item => string.Format("{0}-0x{1:X8} ", item.Key.ToString(), item.Value)));
        }

        /// <summary>
        /// Compares two indices and return true if they are equal
        /// </summary>
        /// <param name="other">Othe instance of class Indices which needs to be compared with this instance</param>
        /// <returns>True if all the secondary indices match with this object </returns>
        public bool Equals(Indices other)
        {
            // Compares by key, so insertion order does not matter. Dereferences other without a
            // null check.
            if (other.m_IndicesList.Count != this.m_IndicesList.Count) { return false; }

            foreach (TABLE_INDEX tableIndex in this.m_IndicesList.Keys)
            {
                uint value = 0;
                if (other.m_IndicesList.TryGetValue(tableIndex, out value))
                {
                    if (this.m_IndicesList[tableIndex] != value)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clones the existing Indices and returns a new instance
        /// </summary>
        /// <returns>returns the new clone of type Indices</returns>
        internal Indices Clone()
        {
            // Copies the map but not the split. The clone has null primary and secondary indices
            // until it is split again.
            return new Indices(new Dictionary<TABLE_INDEX, uint>(this.IndicesList));
        }
    }

    /// <summary>
    /// Class instance of global md5 crypto object
    /// </summary>
    public static class GlobalMD5Hash
    {
        /// <summary>
        /// Global MD5 is a md5 hash function for whole application
        /// </summary>
        public static System.Security.Cryptography.MD5 Md5CryptoServiceObj = new System.Security.Cryptography.MD5CryptoServiceProvider();
    }
}

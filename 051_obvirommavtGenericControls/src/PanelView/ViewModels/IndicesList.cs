using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// The ids that identify a navigation node made from several indices, for example a Tx and an
    /// Rx device id. Two lists are equal when they hold the same values in the same order.
    /// </summary>
    public class IndicesList : IEquatable<IndicesList>
    {
        private uint[] m_idxValueList;

        /// <summary>
        /// The index values, in the order given
        /// </summary>
        public uint[] IdxValueList
        {
            get { return m_idxValueList; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idxValueList">index values; copied, so later changes to the array do not move the key</param>
        public IndicesList(uint[] idxValueList)
        {
            m_idxValueList = new List<uint>(idxValueList).ToArray();
        }

        public bool Equals(IndicesList other)
        {
            return !ReferenceEquals(other, null) && m_idxValueList.SequenceEqual(other.m_idxValueList);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IndicesList);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (uint value in m_idxValueList)
            {
                hash = hash * 23 + value.GetHashCode();
            }
            return hash;
        }

        public static bool operator ==(IndicesList x, IndicesList y)
        {
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }
            return x.Equals(y);
        }

        public static bool operator !=(IndicesList x, IndicesList y)
        {
            return !(x == y);
        }
    }
}

/*
 * Same pattern as MIDIID_Data, except IID is a ushort and so holds only 0 to 65535. IEquatable
 * equality requires both MID and IID to match.
 */
using System;

namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    class MIDIID_PayloadData : IEquatable<MIDIID_PayloadData>
    {
        private uint m_mid;
        public uint MID
        {
            get { return m_mid; }
        }

        private ushort m_iid;
        public ushort IID
        {
            get { return m_iid; }
        }

        public MIDIID_PayloadData(uint mid, ushort iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        /// <summary>
        /// Example: MID 7 with IID 1 equals another instance holding 7 and 1, but not one holding 7
        /// and 2.
        /// </summary>
        public bool Equals(MIDIID_PayloadData other)
        {
            if (this.MID == other.MID && this.IID == other.IID)
                return true;

            return false;
        }
    }
}

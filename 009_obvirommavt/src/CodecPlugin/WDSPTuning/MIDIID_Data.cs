/*
 * Pairs two uint values, MID and IID, fixed at construction. Through IEquatable, two instances are
 * equal exactly when both values match, for example (5, 2) equals (5, 2) but not (5, 3).
 */
using System;

namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    class MIDIID_Data : IEquatable<MIDIID_Data>
    {
        private uint m_mid;
        public uint MID
        {
            get { return m_mid; }
        }

        private uint m_iid;
        public uint IID
        {
            get { return m_iid; }
        }

        public MIDIID_Data(uint mid, uint iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        public bool Equals(MIDIID_Data other)
        {
            if (this.MID == other.MID && this.IID == other.IID)
                return true;

            return false;
        }
    }
}

/*
 * Pairs a 32-bit module ID with a 32-bit instance ID and compares pairs by value through
 * IEquatable. Equals reads other.MID directly, so its argument must not be null.
 */
using System;

namespace CodecPlugin
{
    class MIDIID_Data : IEquatable<MIDIID_Data>
    {
        #region Properties

        private UInt32 m_mid;
        public UInt32 MID { get { return m_mid; } }

        private UInt32 m_iid;
        public UInt32 IID { get { return m_iid; } }

        #endregion

        public MIDIID_Data(UInt32 mid, UInt32 iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        public bool Equals(MIDIID_Data other)
        {
            if (MID == other.MID && IID == other.IID)
                return true;

            return false;
        }
    }
}

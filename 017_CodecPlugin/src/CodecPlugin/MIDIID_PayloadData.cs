/*
 * Pairs a 32-bit module ID with a 16-bit instance ID, the same width as the instance keys in the
 * plugin's payload maps, and compares pairs field by field. Equals dereferences its argument, so
 * it needs a non-null one.
 */
using System;

namespace CodecPlugin
{
    class MIDIID_PayloadData : IEquatable<MIDIID_PayloadData>
    {
        #region Properties

        private UInt32 m_mid;
        public UInt32 MID { get { return m_mid; } }

        private UInt16 m_iid;
        public UInt16 IID { get { return m_iid; } }

        #endregion

        public MIDIID_PayloadData(UInt32 mid, UInt16 iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        public bool Equals(MIDIID_PayloadData other)
        {
            if (MID == other.MID && IID == other.IID)
                return true;

            return false;
        }
    }
}

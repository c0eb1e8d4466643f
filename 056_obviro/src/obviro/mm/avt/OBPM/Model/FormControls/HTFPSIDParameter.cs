/*
 * Pairs a PSID with a list of uint parameters and a selection flag that starts false.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace obviro.mm.avt.OBPM.Model.FormControls
{
    public class HTFPSIDParameter
    {
        private uint m_PSID;
        private List<uint> m_listParam;

        public uint PSID
        {
            get { return m_PSID; }
        }

        public List<uint> ParamList
        {
            get { return m_listParam; }
        }

        public bool PSIDSelected
        {
            get;
            set;
        }

        public HTFPSIDParameter(uint psID, List<uint> listParam)
        {
            m_PSID = psID;
            // Keeps the caller's list reference, so changes made through either side show in
            // ParamList.
            m_listParam = listParam;

            PSIDSelected = false;
        }
    }
}

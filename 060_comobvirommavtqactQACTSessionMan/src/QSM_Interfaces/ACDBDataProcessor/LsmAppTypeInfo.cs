/*
 * Holds an app type ID and a name decoded from UTF-16LE bytes, with no type code.
 * LsmAppTypeInfoList collects these and re-encodes the name for its payload. Neither field changes
 * after construction.
 */
using System;
using System.Text;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class LsmAppTypeInfo
    {
        private uint m_appTypeId;
        private String m_name;

        /// <summary>
        ///  AppType ID
        /// </summary>
        public uint ID
        {
            get { return m_appTypeId; }
        }

        /// <summary>
        /// AppType Name
        /// </summary>
        public String Name
        {
            get { return m_name; }
        }

        public LsmAppTypeInfo(uint appTypeId, byte[] nameInBytes)
        {
            m_appTypeId = appTypeId;
            m_name = Encoding.Unicode.GetString(nameInBytes);
        }
    }
}

/*
 * Describes one app type by its ID, a numeric type code and a name decoded from UTF-16LE bytes,
 * and maps the type code to an APPTYPEDIRECTION. Equality and hashing use the ID alone. Two
 * entries with the same ID but different names or types therefore compare equal and land in the
 * same hash bucket. AppTypeInfoList re-encodes the name when it builds its payload.
 */
#region

using System;
using System.Text;
using ResourcesLibrary;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AppTypeInfo
    {
        private uint m_appTypeId;
        private uint m_type;
        private string m_name;

        /// <summary>
        ///  AppType ID
        /// </summary>
        public uint ID
        {
            get { return m_appTypeId; }
        }

        /// <summary>
        /// Type - 0 - Playback, 1 - capture, 2 - Both
        /// </summary>
        public uint Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// AppType Name
        /// </summary>
        public String Name
        {
            get { return m_name; }
        }

        public APPTYPEDIRECTION Direction
        {
            get
            {
                // Type values outside 0 to 2 fall back to Tx, the same
                // result as 0.
                APPTYPEDIRECTION dir = APPTYPEDIRECTION.Tx;
                switch (m_type)
                {
                    case 0:
                        dir = APPTYPEDIRECTION.Tx;
                        break;
                    case 1:
                        dir = APPTYPEDIRECTION.Rx;
                        break;
                    case 2:
                        dir = APPTYPEDIRECTION.Both;
                        break;
                }
                return dir;
            }
        }


        public AppTypeInfo(uint appTypeId, uint type, byte[] nameInBytes)
        {
            m_appTypeId = appTypeId;
            m_type = type;
            // Any zero bytes in nameInBytes are decoded as '\0' characters and stay part of Name.
            m_name = Encoding.Unicode.GetString(nameInBytes);
        }

        public override bool Equals(object obj)
        {
            AppTypeInfo item = obj as AppTypeInfo;

            // A null argument, or one that is not an AppTypeInfo, compares unequal.
            if (item != null && item.ID == m_appTypeId)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            return m_appTypeId.GetHashCode();
        }
    }
}

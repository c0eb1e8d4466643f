/*
 * Holds AppTypeInfo entries and serializes them as a counted list. The payload is a 4-byte count,
 * then for each entry its ID, type code, name length and UTF-16LE name bytes. Entries are added
 * through the internal Add or the exposed list, and they appear in insertion order.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AppTypeInfoList : PropertyData
    {
        private List<AppTypeInfo> m_appTypeList;

        public List<AppTypeInfo> AppTypeList
        {
            get { return this.m_appTypeList; }
        }

        public AppTypeInfoList()
        {
            m_appTypeList = new List<AppTypeInfo>();
        }

        internal void Add(AppTypeInfo appType)
        {
            m_appTypeList.Add(appType);
        }

        public override byte[] GeneratePayload()
        {
            var byteArr = new List<byte>();
            var enc = new UnicodeEncoding();
            byteArr.AddRange(BitConverter.GetBytes(m_appTypeList.Count));
            foreach (AppTypeInfo at in m_appTypeList)
            {
                byte[] nameInBytes = enc.GetBytes(at.Name);
                byteArr.AddRange(BitConverter.GetBytes(at.ID));
                byteArr.AddRange(BitConverter.GetBytes(at.Type));
                // The length field counts UTF-16 code units, not bytes. For example, the name
                // "Mic" encodes to 6 bytes and is written with a length of 3.
                byteArr.AddRange(BitConverter.GetBytes(nameInBytes.Length/2));
                byteArr.AddRange(nameInBytes);
            }
            return byteArr.ToArray();
        }
    }
}

/*
 * Collects LsmAppTypeInfo entries in insertion order and serializes them as a 4-byte count. After
 * the count, each entry contributes its ID, its name length and its UTF-16LE name bytes, in that
 * order.
 */
#region

using System.Collections.Generic;
using System.Text;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class LsmAppTypeInfoList : PropertyData
    {
        List<LsmAppTypeInfo> m_appTypeList;

        public List<LsmAppTypeInfo> LSMAppTypeList
        {
            get { return m_appTypeList; }
        }

        public LsmAppTypeInfoList()
        {
            m_appTypeList = new List<LsmAppTypeInfo>();
        }

        internal void Add(LsmAppTypeInfo appType)
        {
            m_appTypeList.Add(appType);
        }

        public override byte[] GeneratePayload()
        {
            var byteArr = new List<byte>();
            var enc = new UnicodeEncoding();
            byteArr.AddRange(System.BitConverter.GetBytes(m_appTypeList.Count));
            foreach (LsmAppTypeInfo at in m_appTypeList)
            {
                byte[] nameInBytes = enc.GetBytes(at.Name);
                byteArr.AddRange(System.BitConverter.GetBytes(at.ID));
                // Here the length is in bytes, unlike AppTypeInfoList, which writes UTF-16 code
                // units. For example, "Mic" is written with a length of 6, not 3.
                byteArr.AddRange(System.BitConverter.GetBytes(nameInBytes.Length));
                byteArr.AddRange(nameInBytes);
            }
            return byteArr.ToArray();
        }
    }
}

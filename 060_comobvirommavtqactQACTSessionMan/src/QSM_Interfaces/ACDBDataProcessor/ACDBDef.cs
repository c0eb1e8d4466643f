/*
 * Wraps a codec name and a device name as property data whose payload is the name's UTF-16
 * little-endian bytes, with no terminator or byte-order mark added.
 */
using System;
using System.Text;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class CodecName : PropertyData
    {
        private String m_name;
        public String Name { get { return m_name; } }
        public CodecName(String name)
        {
            m_name = name;
        }

        public override Byte[] GeneratePayload()
        {
            System.Text.UnicodeEncoding encoding = new UnicodeEncoding();
            // Each character takes two bytes, so "ab" gives 4 bytes; a null name makes GetBytes
            // throw.
            return encoding.GetBytes(m_name);
        }
    }

    public class DeviceName : PropertyData
    {
        private String m_name;
        public String Name { get { return m_name; } }
        public DeviceName(String name)
        {
            m_name = name;
        }
        public override Byte[] GeneratePayload()
        {
            System.Text.UnicodeEncoding encoding = new UnicodeEncoding();
            // Encodes the same way as the codec name, so equal strings yield identical payloads.
            return encoding.GetBytes(m_name);
        }
    }

}

using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    static class ConverterUtils
    {
        //This method converts the xml node to a byte array
        public static Byte[] ConvertXmlNodeToBytes(XmlNode xmlnode)
        {
            // Writes UTF-16 little-endian without a byte order mark. ConvertBytesToXmlNode must
            // decode with the same encoding.
            UnicodeEncoding encoding = new UnicodeEncoding();
            Byte[] bytes = encoding.GetBytes(xmlnode.OuterXml);

            return bytes;
        }

        //This method converts a byte array (generally returned from the buffer from the target)
        //and converts it to an XML node
        public static XmlNode ConvertBytesToXmlNode(byte[] bytes, XmlDocument xmlDoc)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();

            //Using unicode encoding so that the null termination does not happen and xml is properly formatted
            String xmlString = encoding.GetString(bytes);
            XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(xmlString));
            // With no resolver, no external DTD or entity is fetched while the node is read.
            reader.XmlResolver = null;
            XmlNode rootNode = xmlDoc.ReadNode(reader);

            reader.Close();

            return rootNode;
        }

        public static Byte[] ConvertHexStringToBytes(string hexStr)
        {
            // Each pair of hex digits makes one byte, for example "0A1F" becomes {0x0A, 0x1F}. An
            // odd length makes the last Substring throw.
            int byteCount = hexStr.Length / 2;
            Byte[] buffer = new Byte[byteCount];

            for (int i = 0; i < hexStr.Length; i += 2)
            {
                buffer[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }

            return buffer;
        }

        //Convert string number (normal or hex format including 0x) to UINT32
        public static UInt32 ConvertStringToUI32(string strValue)
        {
            UInt32 val = 0;
            strValue = strValue.Trim();

            // "0x1F" and "31" both give 31. A value above 4294967295 throws OverflowException, and
            // an empty or non-numeric string throws FormatException.
            if (strValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {//Hex Format
                strValue = strValue.Replace("0x", "");
                strValue = strValue.Replace("0X", "");
                val = UInt32.Parse(strValue, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {//Normal Format
                val = UInt32.Parse(strValue);
            }

            return val;
        }
    }
}

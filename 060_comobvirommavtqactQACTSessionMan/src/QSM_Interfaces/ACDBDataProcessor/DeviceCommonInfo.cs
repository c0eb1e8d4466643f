/*
 * Holds a device common info block: two 4-byte header words, HeaderVersion and DeviceType, plus a
 * raw body, and converts the body into XML fields and back. The constructor splits the input
 * bytes. ParsePayload then reads a definitions node whose first two children describe the header
 * and whose later children give each body field's size, and builds a DEV_INFOS element with a
 * value attribute on every field. GeneratePayload writes the raw body until ParsePayload has run
 * and rebuilds every byte from the XML afterwards. Edits to the value attributes of PayloadXml
 * therefore reach the output only after parsing.
 */
#region

using System;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    ///<summary>
    ///    To store Device Common Info
    ///</summary>
    public class DeviceCommonInfo : PropertyData
    {
        /// <summary>
        /// Holds the body bytes that follow the 8-byte header, or null when there are none.
        /// </summary>
        private readonly byte[] m_payload;
        private bool m_isParsed;
        private XmlNode m_payloadXml;
        private XmlDocument m_xmlDoc;

        /// <summary>
        /// These are public fields. UInt32.MaxValue in both of them marks an input shorter than 8
        /// bytes.
        /// </summary>
        public uint HeaderVersion;
        public uint DeviceType;

        ///<summary>
        ///    Flag to flag Parsed/unParsed state
        ///</summary>
        public bool IsParsed
        {
            get { return m_isParsed; }
        }

        public XmlNode PayloadXml
        {
            get { return m_payloadXml; }
        }

        ///<summary>
        ///    Constructor for Device Common Info
        ///</summary>
        public DeviceCommonInfo(byte[] payload)
        {
            m_payloadXml = null;
            // Example: a 6-byte input sets both header words to UInt32.MaxValue and keeps no body,
            // so an unparsed GeneratePayload returns eight 0xFF bytes.
            if (payload.Length < 8)
            {
                HeaderVersion = UInt32.MaxValue;
                DeviceType = UInt32.MaxValue;
                m_payload = null;
            }
            else
            {
                int bytesParsed = 0;
                HeaderVersion = BitConverter.ToUInt32(payload, bytesParsed);
                bytesParsed += sizeof(uint);
                DeviceType = BitConverter.ToUInt32(payload, bytesParsed);
                bytesParsed += sizeof(uint);
                // Example: a 10-byte input gives a 2-byte body copied from offset 8. An input of
                // exactly 8 bytes leaves the body null.
                if (payload.Length > bytesParsed)
                {
                    m_payload = new byte[payload.Length - bytesParsed];
                    Buffer.BlockCopy(payload, bytesParsed, m_payload, 0, m_payload.Length);
                }
                else
                    m_payload = null;
            }
            // Set by ParsePayload; until then GeneratePayload takes the raw-body branch.
            m_isParsed = false;
            // One XmlDocument per instance owns every node that ParsePayload creates or imports,
            // which is what allows those nodes to be appended to each other.
            m_xmlDoc = new XmlDocument();
        }

        ///<summary>
        ///    function to parse Device Common Info payload
        ///</summary>
        /// <param name="commonDeviceInfoNode">payload object</param>
        public QSM_RESULT ParsePayload(XmlNode commonDeviceInfoNode)
        {
            m_payloadXml = m_xmlDoc.CreateElement("DEV_INFOS");
            // The children are imported as copies, so the definitions node passed in is not
            // modified.
            m_payloadXml.AppendChild(m_xmlDoc.ImportNode(commonDeviceInfoNode.ChildNodes[0], true));
            m_payloadXml.AppendChild(m_xmlDoc.ImportNode(commonDeviceInfoNode.ChildNodes[1], true));
            ((XmlElement) (m_payloadXml.ChildNodes[0])).SetAttribute("value", HeaderVersion.ConvertIDUInt32ToStr());
            ((XmlElement) (m_payloadXml.ChildNodes[1])).SetAttribute("value", DeviceType.ConvertIDUInt32ToStr());

            if (m_payload is object)
            {
                int bytesParsed = 0;
                int index = 2;
                // Walks the body field by field. Each field's byte size comes from the size
                // attribute of the next definition child, starting at index 2. The loop ends once
                // the summed sizes reach the body length.
                while (bytesParsed < m_payload.Length)
                {
                    int len = Int32.Parse(commonDeviceInfoNode.ChildNodes[index].Attributes["size"].Value);
                    string valStr = String.Empty;
                    if (len == 1)
                    {
                        byte[] tempVal = new byte[1];
                        Buffer.BlockCopy(m_payload, bytesParsed, tempVal, 0, len);
                        // A one-byte field becomes "0x" followed by two uppercase hex digits; for
                        // example, 10 gives "0x0A".
                        valStr = "0x" + tempVal[0].ToString("X2");
                    }
                    else if (len == 2)
                    {
                        // Copying into a one-element integer array reads the bytes in machine byte
                        // order, as BitConverter does. For example, body bytes 34 12 with size 2
                        // read as 0x1234 on a little-endian machine.
                        ushort[] tempVal = new ushort[1];
                        Buffer.BlockCopy(m_payload, bytesParsed, tempVal, 0, len);
                        valStr = tempVal[0].ConvertIDUInt16ToStr();
                    }
                    else if (len == 4)
                    {
                        uint[] tempVal = new uint[1];
                        Buffer.BlockCopy(m_payload, bytesParsed, tempVal, 0, len);
                        valStr = tempVal[0].ConvertIDUInt32ToStr();
                    }
                    // A size other than 1, 2 or 4 leaves the value empty but still advances the
                    // offset by that size.
                    m_payloadXml.AppendChild(m_xmlDoc.ImportNode(commonDeviceInfoNode.ChildNodes[index], true));
                    ((XmlElement) (m_payloadXml.ChildNodes[index])).SetAttribute("value", valStr);
                    bytesParsed += len;
                    index++;
                }
            }
            m_isParsed = true;
            return QSM_RESULT.SUCCESS;
        }

        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(BitConverter.GetBytes(HeaderVersion));
            payload.AddRange(BitConverter.GetBytes(DeviceType));
            if (m_isParsed && m_payloadXml is object)
            {
                // The two header children carry HeaderVersion and DeviceType, so they replace the
                // header words written above.
                payload.Clear();
                // Each element contributes size bytes taken from its value attribute, and the
                // header children are included. Elements whose size does not convert, or is not 1,
                // 2 or 4, add nothing.
                foreach (XmlElement key in m_payloadXml)
                {
                    var len = 0;
                    if (key.GetAttribute("size").ConvertToInt32(ref len))
                        if ((len == 1))
                        {
                            byte item = key.GetAttribute("value").ConvertStrValToByte();
                            payload.Add(item);
                        }
                        else if ((len == 2))
                        {
                            var tempValue = new ushort[1];
                            tempValue[0] = key.GetAttribute("value").ConvertStringToUI16();
                            var item = new byte[2];
                            // The bytes are written in machine byte order, matching how
                            // ParsePayload read the field.
                            Buffer.BlockCopy(tempValue, 0, item, 0, 2);
                            payload.AddRange(item);
                        }
                        else if ((len == 4))
                        {
                            var tempValue = new uint[1];
                            tempValue[0] = key.GetAttribute("value").ConvertStringToUI32();
                            var item = new byte[4];
                            Buffer.BlockCopy(tempValue, 0, item, 0, 4);
                            payload.AddRange(item);
                        }
                }
            }
            else if (!m_isParsed && m_payload is object)
            {
                // This is the unparsed path: the header words come from the public fields, then
                // the body follows unchanged. A 10-byte input thus comes back as the same 10 bytes
                // unless HeaderVersion or DeviceType were reassigned.
                payload.AddRange(m_payload);
            }
            return payload.ToArray();
        }
    }
}

/*
 * Holds a device specific info block whose layout depends on DeviceType and on a version read from
 * the block itself. The byte constructor keeps the raw bytes for parsePayload. parsePayload finds
 * the matching DEVICEINFOTYPE and VERSION entries in a definitions XML and builds a DEV_INFO
 * element with one child per field, each carrying a hex value attribute. The XmlNode constructor
 * takes such an element ready-made and marks it parsed. GeneratePayload turns the element back
 * into the version words plus the field bytes, and the Get helpers read named fields from it, so
 * all of these need PayloadData to be set first.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    ///<summary>
    ///    To store the Device Specific Info
    ///</summary>
    public class DeviceSpecificInfo : PropertyData
    {
        private bool m_isParsed;
        /// <summary>
        /// The raw block: a 2-byte major version, a 2-byte minor version, then the fields. It is
        /// null when the object is built from XML.
        /// </summary>
        private readonly byte[] m_payload;
        /// <summary>
        /// Owns the nodes that parsePayload creates or imports, so they can be appended under the
        /// new DEV_INFO element.
        /// </summary>
        private XmlDocument m_xmlDoc;

        ///<summary>
        ///    Device set by QACT client if device info is not to be parsed
        ///</summary>
        public uint DeviceType { get; set; }

        ///<summary>
        ///    Flag the parse or not-parsed state
        ///</summary>
        public bool IsParsed
        {
            get { return m_isParsed; }
            // The public setter lets callers change the flag without touching PayloadData.
            set { m_isParsed = value; }
        }

        private XmlNode m_payloadData;

        ///<summary>
        ///    Holds the device specific payload in the form of XML Node
        ///</summary>
        public XmlNode PayloadData
        {
            get { return m_payloadData; }
            set { m_payloadData = value; }
        }

        ///<summary>
        ///    Constructor for the  Device Specific Info
        ///</summary>
        public DeviceSpecificInfo(uint devType, byte[] payload)
        {
            DeviceType = devType;
            m_isParsed = false;
            m_payload = payload;
            m_xmlDoc = new XmlDocument();
        }

        ///<summary>
        ///    Constructor for the  Device Specific Info
        ///</summary>
        public DeviceSpecificInfo(uint devType, XmlNode payload)
        {
            DeviceType = devType;
            m_isParsed = false;
            // No raw bytes are kept in this case; PayloadData alone carries the content.
            m_payloadData = payload;
            m_isParsed = true;
            m_xmlDoc = new XmlDocument();
        }

        ///<summary>
        ///    function to parse the payload object and get the XmlNode representing device specific Info
        ///</summary>
        /// <param name="devPropertyDefsXml">Device property definition XML containing tags to parse the device specific info from the payload</param>
        public QSM_RESULT parsePayload(XmlNode devPropertyDefsXml)
        {
            //Get the XmlNode from Device PropertyDefinitions representing Specific Dev info
            int bytesParsed = 0;
            // Looks up the DEVICEINFOTYPE entry whose ID attribute equals DeviceType as rendered
            // by ConvertIDUInt32ToStr. If no entry matches, PayloadData is left unchanged, yet the
            // object is still marked parsed and SUCCESS is returned.
            var specificInfoNode = (XmlElement) (devPropertyDefsXml.SelectSingleNode("SPECIFIC_DEVINFO"));
            string devInfoTypeStr = DeviceType.ConvertIDUInt32ToStr();
            XmlNode devInfoTypeNode = specificInfoNode.SelectSingleNode("DEVICEINFOTYPE[@ID='" + devInfoTypeStr + "']");
            if (devInfoTypeNode is object)
            {
                // The new element records the device type name taken from the definition and a
                // fixed paramID, which GeneratePayload reads back.
                m_payloadData = m_xmlDoc.CreateElement("DEV_INFO");
                ((XmlElement) (m_payloadData)).SetAttribute("name", "DeviceType");
                ((XmlElement) (m_payloadData)).SetAttribute("DevTypeName", devInfoTypeNode.Attributes["name"].Value);
                ((XmlElement) (m_payloadData)).SetAttribute("paramID", ConverterUtils.ConvertIDUInt32ToStr(70583));
                var fieldLenVect = new List<int>();
                var tempBuffer = new byte[2];
                Buffer.BlockCopy(m_payload, bytesParsed, tempBuffer, 0, 2);
                bytesParsed += 2;
                // Each version word is read low byte first and written high byte first, and only
                // the major part gets the "0x" prefix. For example, bytes 01 00 02 00 give the key
                // "0x00010002".
                var majorVersionStr = "0x" + tempBuffer[1].ToString("X2") + tempBuffer[0].ToString("X2");
                Buffer.BlockCopy(m_payload, bytesParsed, tempBuffer, 0, 2);
                bytesParsed += 2;
                var minorVersionStr = tempBuffer[1].ToString("X2") + tempBuffer[0].ToString("X2");
                ((XmlElement) (m_payloadData)).SetAttribute("MajorMinor", majorVersionStr + minorVersionStr);
                // The definition must have a VERSION child with exactly that key. Otherwise the
                // method returns ERROR_UNKNOWN, having already replaced PayloadData and without
                // setting the parsed flag.
                devInfoTypeNode =
                    devInfoTypeNode.SelectSingleNode("VERSION[@MajorMinor='" + majorVersionStr + minorVersionStr + "']");
                if (!(devInfoTypeNode is object))
                    return QSM_RESULT.ERROR_UNKNOWN;
                int checkPayloadLen = 0;
                foreach (XmlElement child in devInfoTypeNode.ChildNodes)
                {
                    string fieldSizeStr = child.Attributes["size"].Value;
                    fieldLenVect.Add(Int32.Parse(fieldSizeStr));
                    checkPayloadLen += Int32.Parse(fieldSizeStr);
                }

                // The field sizes must account for every byte after the 4 version bytes. For
                // example, fields of 4, 2 and 1 bytes need an 11-byte block.
                if (checkPayloadLen != m_payload.Length - 4)
                    return QSM_RESULT.ERROR_UNKNOWN;
                int fieldLenCount;
                for (fieldLenCount = 0; fieldLenCount < fieldLenVect.Count; fieldLenCount++)
                {
                    int fieldSize = fieldLenVect[fieldLenCount];
                    var tempData = new byte[fieldSize];
                    Buffer.BlockCopy(m_payload, bytesParsed, tempData, 0, fieldSize);
                    bytesParsed += fieldSize;
                    string tempValueStr = "0x";
                    // Bytes are printed from last to first, so field bytes 34 12 become "0x1234",
                    // the little-endian value written as hex.
                    for (int fieldCount = tempData.Length - 1; fieldCount >= 0; fieldCount--)
                    {
                        tempValueStr += tempData[fieldCount].ToString("X2");
                    }
                    // Each field is a copy of its definition element, keeping attributes such as
                    // size and name, with a value attribute added.
                    var tempNode = (XmlElement) (m_xmlDoc.ImportNode(devInfoTypeNode.ChildNodes[fieldLenCount].Clone(),
                                                                     true));
                    tempNode.SetAttribute("value", tempValueStr);
                    m_payloadData.AppendChild(tempNode);
                }
            }
            m_isParsed = true;
            return QSM_RESULT.SUCCESS;
        }

        internal uint GetDirectionMask()
        {
            // Searches the DEV_INFO children of PayloadData by their name attribute. It returns 0
            // when the field or its value is missing, which looks the same as a stored value of
            // zero.
            XmlNode directionMask = m_payloadData.SelectSingleNode("DEV_INFO[@name='DirectionMask']");
            if (directionMask is object)
            {
                if (directionMask.Attributes["value"] is object)
                    return directionMask.Attributes["value"].Value.ConvertStringToUI32();
            }
            return 0;
        }

        internal uint GetChannelConfig()
        {
            // Performs the same lookup for the ChannelConfig field, with the same 0 fallback.
            XmlNode channelConfig = m_payloadData.SelectSingleNode("DEV_INFO[@name='ChannelConfig']");
            if (channelConfig is object)
            {
                if (channelConfig.Attributes["value"] is object)
                    return channelConfig.Attributes["value"].Value.ConvertStringToUI32();
            }
            return 0;
        }

        public override byte[] GeneratePayload()
        {
            uint paramID = m_payloadData.Attributes["paramID"].Value.ConvertIDStrToUInt32();
            // MajorMinor must be "0x" plus eight hex digits, as parsePayload writes it. Characters
            // 2 to 5 give the major version and characters 6 to 9 the minor; for example,
            // "0x00010002" gives 1 and 2.
            string majorMinor = m_payloadData.Attributes["MajorMinor"].Value;
            int noOfEntries = m_payloadData.ChildNodes.Count;
            var majorVersionInt = new ushort[1];
            var minorVersionInt = new ushort[1];
            majorVersionInt[0] = ushort.Parse(majorMinor.Substring(2, 4), NumberStyles.HexNumber);
            minorVersionInt[0] = ushort.Parse(majorMinor.Substring(6, 4), NumberStyles.HexNumber);
            int payloadLength = 0;
            var payload = new List<byte>();
            // Each child's size attribute decides how its value attribute is written: as 4 or 2
            // bytes through BitConverter, or as a single byte.
            foreach (XmlNode node in m_payloadData)
            {
                int len = (int) (ConverterUtils.ConvertIDStrToUInt32(node.Attributes["size"].Value));
                payloadLength += len;
                switch (len)
                {
                    case 4:
                        payload.AddRange(BitConverter.GetBytes(node.Attributes["value"].Value.ConvertIDStrToUInt32()));
                        break;
                    case 2:
                        payload.AddRange(BitConverter.GetBytes(node.Attributes["value"].Value.ConvertStrValToUInt16()));
                        break;
                    case 1:
                        payload.Add(node.Attributes["value"].Value.ConvertStrValToByte());
                        break;
                }
            }
            // The output is the two version words at offsets 0 and 2, in machine byte order,
            // followed by the field bytes. Fields of 4, 2 and 1 bytes give 11 bytes in total.
            var retPayload = new byte[4 + payloadLength];
            Buffer.BlockCopy(majorVersionInt, 0, retPayload, 0, 2);
            Buffer.BlockCopy(minorVersionInt, 0, retPayload, 2, 2);
            Buffer.BlockCopy(payload.ToArray(), 0, retPayload, 4, payloadLength);
            return retPayload;
        }

        internal string GetSampleRateMask()
        {
            // Unlike the other getters, this one returns the value text without converting it, and
            // returns null when the field or its value is absent.
            XmlNode sampleRateMask = m_payloadData.SelectSingleNode("DEV_INFO[@name='SampleRateMask']");
            if (sampleRateMask is object)
            {
                if (sampleRateMask.Attributes["value"] is object)
                    return sampleRateMask.Attributes["value"].Value;
            }
            return null;
        }
    }
}

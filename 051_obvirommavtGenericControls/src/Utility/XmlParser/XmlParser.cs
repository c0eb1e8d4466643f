/*
 * Converts between a binary payload and an XML tree of typed elements, in both directions.
 * GetXmlInOrgFormat turns the payload into a hex string. It then walks the node's definition
 * children; SetElementValue, CreateSequenceElementXML and CreateArrayElementXML each take bytes
 * off the front of one shared hex string passed by ref and write value and size attributes. Any
 * leftover bytes are then kept as hidden elements, accepted as padding or rejected.
 * CollectBinPayloadForOnePID runs the other way, appending each element's bytes to a ref hex
 * string through GenerateStructureHexStr and ConvertXmlToBin. Numbers are little-endian in the
 * payload and shown as big-endian 0x strings in the XML, and type sizes, enums, structs and
 * constants come from the definition documents held by the Utils instance.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.Utility.XmlParser
{
    /// <summary>
    /// Every method is static, and all state travels through the XML nodes and the ref hex strings
    /// passed between them.
    /// </summary>
    public class XmlParser
    {
        /// <summary>
        /// Tag passed to the logger when SetElementValue reports a failure.
        /// </summary>
        private const string LOG_TAG = "GenericTreeView_XmlParser";

        /// <summary>
        /// Generate Interface element from raw payload
        /// </summary>
        /// <param name="pidNode"></param>
        /// <param name="payload"></param>
        public static void GetXmlInOrgFormat(Utils utilsInstance, XmlElement pIDXmlNode, byte[] payload)
        {
            // A null payload falls back to the bytes already stored in the node's hexStr
            // attribute, which both this method and CollectBinPayloadForOnePID write, so a tree
            // can be parsed again from its last stored bytes.
            if (payload == null)
            {
                string hexString = pIDXmlNode.Attributes["hexStr"].Value;
                payload = ConverterUtils.ConvertHexStringToBytes(hexString);
            }
            // Reached when no payload was given and the stored hex string yielded null; the
            // message reads the parent's name attribute, so the node is expected to sit under a
            // named element.
            if (payload == null)
            {
                throw new Exception("Failed to build an instance for: " + pIDXmlNode.ParentNode.Attributes["name"].Value +
                        "\r\n\r\n For the structure: '" + pIDXmlNode.Attributes["name"].Value + "', the payload is empty.");
            }

            // From here on the payload is handled as a hex string with two characters per byte;
            // oldHexString acts as a cursor that the parsing methods shorten as they consume
            // bytes, and what is left at the end is the unparsed tail.
            string oldHexString = ConverterUtils.ConvertBytesToHexString(payload);
            // Stores the payload actually being parsed, so a later call with a null payload parses
            // the same bytes.
            pIDXmlNode.SetAttribute("hexStr", oldHexString);

            // A structure marked UnknownDef is not decoded: the whole payload becomes one
            // read-only RawData element and no length check follows.
            if (pIDXmlNode.Attributes["UnknownDef"] != null)
            {
                XmlElement childNode = pIDXmlNode.OwnerDocument.CreateElement("CONFIG_ELEMENT");
                childNode.SetAttribute("name", "RawData");
                childNode.SetAttribute("type", "unknown");
                childNode.SetAttribute("value", oldHexString);
                childNode.SetAttribute("readonly", "true");
                childNode.SetAttribute("inBasicView", "true");
                pIDXmlNode.AppendChild(childNode);
                return;
            }

            bool checkData = true;
            // A version attribute makes parsing tolerant of payloads shorter or longer than the
            // definition; the flag is passed down through every parsing call.
            bool hasVersCtrl = pIDXmlNode.HasAttribute("version");
            // With rawData the first child, which must be an element, receives the whole hex
            // string as a byteArray value, and checkData is turned off so no leftover check runs.
            if (pIDXmlNode.HasAttribute("rawData"))
            {
                ((XmlElement)pIDXmlNode.FirstChild).SetAttribute("type", "byteArray");
                ((XmlElement)pIDXmlNode.FirstChild).SetAttribute("value", pIDXmlNode.Attributes["hexStr"].Value);
                checkData = false;
            }
            else
            {
                // A node without children is itself a typed element and is filled directly;
                // otherwise its children are the definition members and are filled in document
                // order.
                if (!pIDXmlNode.HasChildNodes)
                {
                    SetElementValue(utilsInstance, pIDXmlNode, ref oldHexString, hasVersCtrl);
                }
                else
                {
                    CreateConfigElementStructureXML(utilsInstance, pIDXmlNode, ref oldHexString, hasVersCtrl);
                }
			}
            
            //Check the resultant XML data
			if(checkData && oldHexString.Length > 0)
			{
                // Under version control bytes not covered by the definition are kept instead of
                // rejected: each becomes a hidden byte element, so a tail of "0A0B" appends
                // Unknown_Byte_0 with 0x0A and Unknown_Byte_1 with 0x0B. Nothing is checked after
                // this.
                if (hasVersCtrl)
                {
                    //Convert left binary string to xml config element :Unknown_Byte
                    int i = 0;
					for(int j=0; j<oldHexString.Length; j+=2)
					{
                        XmlElement childNode = pIDXmlNode.OwnerDocument.CreateElement("CONFIG_ELEMENT");
                        childNode.SetAttribute("name", "Unknown_Byte_" + i.ToString());
                        childNode.SetAttribute("type", "byte");
						childNode.SetAttribute("value", "0x" + oldHexString.Substring(j, 2));
                        childNode.SetAttribute("min", "0");
                        childNode.SetAttribute("max", "255");
                        childNode.SetAttribute("size", "1");
                        childNode.SetAttribute("hide", "true");
                        pIDXmlNode.AppendChild(childNode);
						i++;
					}
                    return;
                }

				//Make sure that it can really be paded, mubiple of sequence element: 4-bytes, 8-bytes, 12-bytes
                bool isPad = true;
                // Without version control a tail is allowed only when the node has a padding
                // attribute and the tail is one to three bytes (2, 4 or 6 hex characters), the
                // most that padding to a four-byte boundary adds; any other tail throws.
                if (pIDXmlNode.HasAttribute("padding"))
				{
                    if (oldHexString.Length != 2 && oldHexString.Length != 4 && oldHexString.Length != 6)
                    {
                        isPad = false;
                    }
				}
				else
				{
                    isPad = false;
				}

				if (!isPad)
				{
                    // The parent's name is included when the parent is an element; for a node
                    // directly under the document the parent has no attributes, so the shorter
                    // message is used.
                    if (pIDXmlNode.ParentNode is XmlElement)
                    {
                        throw new Exception("Failed to build an instance for: " + pIDXmlNode.ParentNode.Attributes["name"].Value +
                            "\r\n\r\n For the structure: '" + pIDXmlNode.Attributes["name"].Value + "', the binary string is not compatible with its definition.");
                    }
                    else
                    {
                        throw new Exception("Failed to build an instance for the structure: '" + pIDXmlNode.Attributes["name"].Value +
                            "', the binary string is not compatible with its definition.");
                    }
                }
			}
		}


        /// <summary>
        /// Set value of an element based on its type and value
        /// </summary>
        /// <param name="node"></param>
        /// <param name="value"></param>
        private static void SetElementValue(Utils utilsInstance, XmlElement node, ref string binString, bool hasVersCtrl)
        {
            // Dispatches on the type attribute: base types and enums take a fixed byte count from
            // the definitions, structs take a block and recurse into their members, and byteArray
            // and rawData take all remaining bytes. In every branch binString is shortened by what
            // was used, which is how the caller's cursor advances.
            string type = node.Attributes["type"].Value;
            string value = "";
            // Declared outside the try so the error message in the catch can report the size
            // reached.
            int size = 0;
            try
            {
                if (utilsInstance.IsBaseType(type))
                {
                    XmlElement baseTypeNode = (XmlElement)utilsInstance.BaseDataTypeXmlDef.SelectSingleNode("BASE_DATA_TYPE[@name='" + type + "']");
                    size = int.Parse(baseTypeNode.Attributes["sizeInBytes"].Value);
                    // ConvertBinToXml removes size bytes from binString and returns a 0x value;
                    // under version control it returns null when too few bytes remain and leaves
                    // binString untouched.
                    value = ConvertBinToXml(utilsInstance, type, size, ref binString, hasVersCtrl);
                    node.SetAttribute("value", value);
                    node.SetAttribute("size", size.ToString());
                    // A LINK_TO first child means this value sets a count or value on sibling
                    // elements, so it is propagated right after parsing, before those siblings are
                    // reached in document order.
                    if (node.HasChildNodes && node.FirstChild.Name == "LINK_TO")
                    {
                        SetElementSequenceValue(utilsInstance, node, value);
                    }
                }
                else if (utilsInstance.IsEnumeType(type))
                {
                    XmlNode enumNode = utilsInstance.EnumXmlDef.SelectSingleNode("ENUM[@name='" + type + "']");
                    size = int.Parse(enumNode.Attributes["sizeInBytes"].Value);
                    value = ConvertBinToXml(utilsInstance, type, size, ref binString, hasVersCtrl);
                    // Enum values are stored in decimal: 0x0A becomes "10", which is then looked
                    // up among the enum's ENUM_ELEMENT values. A null value from a short
                    // version-controlled payload skips both the conversion and the check.
                    if (value != null && value.StartsWith("0x"))
                    {
                        value = value.Substring(2);
                        value = int.Parse(value, NumberStyles.HexNumber).ToString();
                    }
                    if (value != null)
                    {
                        CheckEnumValueRange(value, enumNode);
                    }
                    node.SetAttribute("value", value);
                    node.SetAttribute("size", size.ToString());
                    if (node.HasChildNodes && node.FirstChild.Name == "LINK_TO")
                    {
                        SetElementSequenceValue(utilsInstance, node, value);
                    }
                }
                else if (utilsInstance.IsStructType(type))
                {
                    // Struct size has three sources: a seqLen together with the size expression
                    // "4+4*w" gives 4+4*count bytes (count 3 gives 16); a plain number is used
                    // directly; a size containing "variable" is computed from a member read ahead
                    // in the data.
                    XmlNode structNode = utilsInstance.StructXmlDef.SelectSingleNode("STRUCT[@name='" + type + "']");
                    string structSize = structNode.Attributes["sizeInBytes"].Value;
                    size = 0;
                    string variableSeqName = "", variableSeqLen = "";
                    if (node.Attributes["seqLen"] != null)
                    {
                        string seqLen = node.Attributes["seqLen"].Value;
                        // seqLen is split at its first colon: the part before it names the member
                        // sequence to preset, the part after it is the count.
                        variableSeqName = seqLen.Substring(0, seqLen.IndexOf(":")); 
                        variableSeqLen = seqLen.Substring(seqLen.IndexOf(":")+1);
                        if (structSize == "4+4*w")
                        {
                            size = 4+4*int.Parse(variableSeqLen);
                        }
                    }
                    else if (!structSize.Contains(@"variable"))
                    {
                        size = int.Parse(structSize);
                    }
                    else
                    {
                        // variableStartPos and variableSize locate, in bytes from the start of the
                        // remaining data, the member whose raw hex feeds GetSizeBasedOnExpression;
                        // the result is rounded up to a multiple of four, so 10 becomes 12 and 12
                        // stays 12.
                        int startPos = int.Parse(structNode.Attributes["variableStartPos"].Value);
                        int memberSize = int.Parse(structNode.Attributes["variableSize"].Value);
                        string memberString = binString.Substring(startPos * 2, memberSize * 2);
                        size = Utils.GetSizeBasedOnExpression(structSize, memberString);
                        if (size % 4 != 0)
                        {
                            size += 4 - size % 4;
                        }
                    }
                    // The size attribute keeps the definition's expression, not the computed byte
                    // count.
                    node.SetAttribute("size", structSize);
                    // Converts bytes to hex characters.
                    size *= 2;
                    // The struct gets its own string of exactly size bytes and its members read
                    // only from it, so bytes the members leave unused are skipped instead of
                    // passed on. Under version control a short payload is cut to what is available
                    // instead of throwing.
                    string structString = binString.Substring(0, hasVersCtrl ? Math.Min(size, binString.Length) : size);
                    // Advances the caller's cursor past the whole struct, leaving an empty string
                    // when nothing remains.
                    if (binString.Length > size)
                    {
                        binString = binString.Substring(size);
                    }
                    else
                    {
                        binString = "";
                    }
                    //copy basic struct layout
                    foreach (XmlElement ele in structNode.ChildNodes)
                    {
                        // Members are deep-copied from the struct definition into this node's
                        // document, and defaultvalue is dropped from each copy.
                        XmlElement childNode = (XmlElement)node.OwnerDocument.ImportNode(ele.Clone(), true);
                        childNode.RemoveAttribute("defaultvalue");
                        // The member named in seqLen gets its SEQUENCE_LENGTH value preset, so
                        // CreateSequenceElementXML uses that count instead of inferring one from
                        // the remaining bytes.
                        if (variableSeqName != "" && variableSeqLen != "" && childNode.Attributes["name"].Value == variableSeqName)
                        {
                            XmlNode temp = childNode.SelectSingleNode(@"SEQUENCE_LENGTH");
                            if(temp != null)
                                ((XmlElement)temp).SetAttribute("value", variableSeqLen);
                        }
                        node.AppendChild(childNode);
                    }
                    //Generate xml with real data
                    foreach (XmlElement ele in node)
                    {
                        // Each member is filled in document order from structString, so the member
                        // layout must match the byte layout.
                        if (ele.Name == "CONFIG_ELEMENT" || ele.Name == "STRUCT_ELEMENT")
                        {
                            SetElementValue(utilsInstance, ele, ref structString, hasVersCtrl);
                        }
                        else if (ele.Name == "STRUCT_ELEMENT_SEQUENCE")
                        {
                            CreateSequenceElementXML(utilsInstance, ele, ref structString, false, hasVersCtrl);
                        }
                        else if (ele.Name == "STRUCT_ELEMENT_ARRAY")
                        {
                            CreateArrayElementXML(utilsInstance, ele, ref structString, hasVersCtrl);
                        }
                    }
                }
                else if(type.Equals("byteArray") || type.Equals("rawData"))
                {
                    // byteArray and rawData take the rest of the current string, so anything after
                    // them in the same container gets no bytes.
                    node.SetAttribute("value", binString);
                    binString = string.Empty;
                }
                else
                {
                    // An unknown type name stops the parse; the catch below adds the element's
                    // name.
                    throw new Exception("For: " + node.Attributes["name"].Value + "\r\n" + "The type: '" + type + "' is not recognizable.");
                } 
            }
            catch (Exception e)
            {
                // The error is logged and rethrown with name, type and size; as the recursion
                // unwinds, each enclosing level wraps it again, so the final message lists the
                // failing element first and its containers after it.
                string errorMsg = "Error in generating value for: " + node.Attributes["name"].Value + " with \r\ntype: '" + type + "',  size: '" + size + "'\r\n" + e.Message + "\r\n" + e.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, XmlParser.LOG_TAG, errorMsg);
                throw new Exception(errorMsg);
            }
        }


        /// <summary>
        /// Create config element xml structure from binary string 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="binString"></param>
        private static void CreateConfigElementStructureXML(Utils utilsInstance, XmlElement node, ref string binString, bool hasVersCtrl)
        {
            try
            {
                // Children to drop are collected and removed after the loop, because removing them
                // during the index-based walk would shift ChildNodes and skip elements.
                List<XmlNode> eleNodeToBeRemoved = new List<XmlNode>();
                // Becomes true once a rawData child has been seen.
                bool isRawData = false;
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode childNode = node.ChildNodes[i];
                    
                    // Under version control a definition may be longer than the payload: once the
                    // data runs out, every remaining child that is not rawData is dropped instead
                    // of failing.
                    if (binString.Length == 0)
                    {
                        if (hasVersCtrl)
                        {
                            if (childNode.Attributes["type"] == null || !childNode.Attributes["type"].Value.Equals("rawData"))
                            {
                                eleNodeToBeRemoved.Add(childNode);
                                continue;
                            }
                        }
                    }
                    //Remove the unnecessary padding bytes at end if binString length == 0
                    if (binString.Length == 0 && isRawData != false)
                    {
                        eleNodeToBeRemoved.Add(childNode);
                        continue;
                    }
                    
                    // Set before the switch so it affects only the children that follow.
                    if (childNode.Attributes["type"] != null && childNode.Attributes["type"].Value.Equals("rawData"))
                    {
                        isRawData = true;
                    }
                    switch (childNode.Name)
                    {
                        case "CONFIG_ELEMENT":
                             SetElementValue(utilsInstance, (XmlElement)childNode, ref binString, hasVersCtrl);
                             break;
                        case "CONFIG_ELEMENT_SEQUENCE":
                        case "CONFIG_ELEMENT_STRUCT_SEQUENCE":
                             // A NewAdded attribute on the parent makes each sequence round its
                             // consumed bytes up to a multiple of four; GenerateStructureHexStr
                             // checks the same attribute when writing.
                             bool pad = false;
                             if (node.HasAttribute("NewAdded"))
                             {
                                pad = true;
                             }
                             CreateSequenceElementXML(utilsInstance, (XmlElement)childNode, ref binString, pad, hasVersCtrl);
                             break;
                        case "CONFIG_ELEMENT_ARRAY":
                             CreateArrayElementXML(utilsInstance, (XmlElement)childNode, ref binString, hasVersCtrl);
                             break;
                        // Children with other names consume no bytes and are left as they are.
                        default:
                             break;
                    }
                }

                //remove extra element nodes
                foreach (XmlNode childNode in eleNodeToBeRemoved)
                {
                    node.RemoveChild(childNode);
                }
            } 
            catch (Exception e)
            {
                // Rewraps with the stack trace appended to the message.
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }


        /// <summary>
        /// Convert binary string to xml value.
        /// The function removes the first size bytes of the hex string.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="size"></param>
        /// <param name="hexString"></param>
        /// <param name="endian"></param>
        /// <returns></returns>
        private static string ConvertBinToXml(Utils utilsInstance, string type, int size, ref string hexString, bool hasVersCtrl)
        {
            string valueString = null;
            // Input must be whole bytes.
            if (hexString.Length % 2 != 0)
            {
                throw new Exception("The length of hex string: '" + hexString + "' is not dividable by 2.");
            }

            // Too few bytes: without version control this throws; with it nothing is consumed and
            // null is returned.
            if (hexString.Length < size*2)
            {
                if (!hasVersCtrl)
                {
                    throw new Exception("The length of hex string: '" + hexString + "' is not long enough for type: " + type + ".");
                }
            }
            else
            {
                // The first size bytes are taken and removed from the caller's string.
                string elementString = hexString.Substring(0, size * 2);
                hexString = hexString.Remove(0, size * 2);
                // float keeps the payload byte order behind a 0x prefix, so "AABBCCDD" gives
                // "0xAABBCCDD"; ConvertXmlToBin writes such a 0x value back without reversing it.
                if (type == "float")
                {
                    elementString = "0x" + elementString;
                    return elementString;
                }

                string newString = "";
                // Other types are read little-endian: bytes are visited from last to first, and
                // high-order zero bytes are dropped until the first nonzero one, so "3412" gives
                // "0x1234", "0100" gives "0x01" and "0000" gives "0x0". Only whole zero bytes are
                // dropped, so "0500" gives "0x05".
                int k = elementString.Length - 2;
                bool removeZero = false;
                for (; k >= 0; k -= 2)
                {
                    if (!removeZero)
                    {
                        if (elementString[k] != '0' || elementString[k + 1] != '0')
                        {
                            newString += elementString.Substring(k, 2);
                            removeZero = true;
                        }
                    }
                    else
                    {
                        newString += elementString.Substring(k, 2);
                    }
                }

                if (newString == "")
                {
                    newString = "0";
                }
                valueString = "0x" + newString;
            }
            return valueString;
        }

        /// <summary>
        /// Caculate value for element with type attribute as LINK_TO
        /// </summary>
        /// <param name="node"></param>
        /// <param name="value"></param>
        private static void SetElementSequenceValue(Utils utilsInstance, XmlElement node, string value)
        {
            // Declared outside the try so the error names the link being processed.
            string name = "";
            try
            {
                // value is the owner's parsed value, either 0x hex from ConvertBinToXml or decimal
                // from the enum branch.
                int number = 0;
                if (value.StartsWith("0x"))
                {
                    value = value.Substring(2);
                    number = int.Parse(value, NumberStyles.HexNumber);
                }
                else
                {
                    number = int.Parse(value);
                }

                // Every child of node is treated as a link naming a sibling by element type and
                // name, with a multiplier times; the sibling receives times multiplied by the
                // value, so value 0x03 with times 2 gives "6".
                foreach (XmlElement state in node.ChildNodes)
                {
                    name = state.Attributes["name"].Value;
                    string type = state.Attributes["type"].Value;
                    string times = state.Attributes["times"].Value;
                    string seqNum = Convert.ToString(int.Parse(times) * number);
                    // Siblings are looked up under the owner's parent, so the linked element must
                    // sit in the same container.
                    XmlElement parentNode = (XmlElement)node.ParentNode;
                    XmlElement refNode = (XmlElement)parentNode.SelectSingleNode(type + "[@name='" + name + "']");
                    if (type == "CONFIG_ELEMENT_SEQUENCE" || type == "STRUCT_ELEMENT_SEQUENCE" || type == "CONFIG_ELEMENT_STRUCT_SEQUENCE")
                    {
                        // With isSubSeqLen the count is appended as ":count" to the sibling
                        // sequence's existing SubSeqInfo, which CreateSequenceElementXML later
                        // copies as seqLen onto each struct item.
                        if (state.HasAttribute("isSubSeqLen"))
                        {
                            string seqLen = refNode.Attributes["SubSeqInfo"].Value;
                            refNode.SetAttribute("SubSeqInfo", seqLen + ":" + seqNum);
                        }
                        else
                        {
                            XmlElement refNodeSubSeq = (XmlElement)refNode.SelectSingleNode("SEQUENCE_LENGTH");
                            string subSeqType = refNodeSubSeq.Attributes["type"].Value;
                            // When the length element is an enum, the computed number is matched
                            // against ENUM_ELEMENT names and replaced by that element's value
                            // attribute.
                            if (utilsInstance.IsEnumeType(subSeqType))
                            {
                                XmlNode enumNode = utilsInstance.EnumXmlDef.SelectSingleNode("ENUM[@name='" + subSeqType + "']");
                                var xNode = enumNode.SelectSingleNode("ENUM_ELEMENT[@name='" + seqNum + "']");
                                seqNum = xNode.Attributes["value"].Value;
                            }
                            
                            // MultDep lists sibling names separated by commas, and the length
                            // becomes the product of their value attributes, so siblings holding 3
                            // and 4 give 12. A name with no sibling, or a sibling without a value,
                            // contributes a factor of one, and seqNum is not used in this case.
                            if(refNodeSubSeq.HasAttribute("MultDep"))
                            {
                                int len = 1;
                                string multDep = refNodeSubSeq.Attributes["MultDep"].Value;
                                string[] dependList = multDep.Split(',');
                                foreach (string str in dependList)
                                {
                                    foreach (XmlNode n in node.ParentNode)
                                    {
                                        if (n.Attributes["name"].Value == str)
                                        {
                                            if (!((XmlElement)n).HasAttribute("value"))
                                            {
                                                break;
                                            }
                                            len = len * ConverterUtils.ConvertStringToI32(n.Attributes["value"].Value);
                                            break;
                                        }
                                    }

                                }
                                refNodeSubSeq.SetAttribute("value", len.ToString());
                            }
                            else
                            {
                                refNodeSubSeq.SetAttribute("value", seqNum);
                            }
                            // Whenever a length is set here, it is given a four-byte size for
                            // encoding.
                            refNodeSubSeq.SetAttribute("size", "4");
                            
                        }
                    }
                    else
                    {
                        // Targets that are not sequences simply take the count as their value.
                        refNode.SetAttribute("value", seqNum);
                    }
                }
            }
            catch (Exception e)
            {
                // Names both the link target and the owner, followed by the inner message and
                // trace.
                throw new Exception("Unable to generate a LINK_TO value for: " + name + " based on: " + node.Attributes["name"].Value + "\r\n" + e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Check if the value of an enum element is in its definition
        /// </summary>
        /// <param name="value"></param>
        /// <param name="enumNode"></param>
        private static void CheckEnumValueRange(string value, XmlNode enumNode)
        {
            // The value arrives in decimal from SetElementValue and is compared as a string, so it
            // matches only value attributes written the same way, such as "10" but not "0x0A"; no
            // match throws.
            XmlNodeList elements = enumNode.SelectNodes("ENUM_ELEMENT[@value='" + value + "']");
            if (elements.Count == 0)
            {
                throw new Exception("The value: '" + value + "' is not a valid value in enum: " + enumNode.Attributes["name"].Value);
            }
        }


        /// <summary>
        /// Create sequence element xml
        /// </summary>
        /// <param name="node">sequence data definition node</param>
        /// <param name="binString"></param>
        /// <returns></returns>
        private static void CreateSequenceElementXML(Utils utilsInstance, XmlElement node, ref string binString, bool checkPaddingForSeq, bool hasVersCtrl)
        {
            try
            {
                // Remembered for the padding step: the bytes consumed are beforeLength minus what
                // remains afterwards.
                int beforeLength = binString.Length;
                string type = node.Attributes["type"].Value;
                string minValue = "";
                string maxValue = "";
                // min and max are copied to new items only when both are present.
                if (node.HasAttribute("min") && node.HasAttribute("max"))
                {
                    minValue = node.Attributes["min"].Value;
                    maxValue = node.Attributes["max"].Value;
                }

                bool readOnly = false;
                if (node.HasAttribute("readonly"))
                {
                    readOnly = true;
                }

                //Get sequence Length
                XmlElement seqLengthNode = (XmlElement)node.SelectSingleNode("SEQUENCE_LENGTH");
                              
                int noOfSequence = 0;

                // The item count comes from SEQUENCE_LENGTH's value, in hex with 0x or in decimal;
                // it is preset either by a LINK_TO owner or by a struct's seqLen.
                string hexValue = "0";
                if (seqLengthNode.HasAttribute("value") && seqLengthNode.Attributes["value"].Value != "")
                {
                    hexValue = seqLengthNode.Attributes["value"].Value;
                    if (hexValue.StartsWith("0x"))
                    {
                        hexValue = hexValue.Substring(2);
                        noOfSequence = int.Parse(hexValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        noOfSequence = int.Parse(hexValue);
                    }
                }
                else
                {
                    // Without a preset count, the sequence takes as many whole items as the
                    // remaining bytes hold: 10 bytes of a four-byte type give 2 items and leave 2
                    // bytes for the caller.
                    int multiple = 0;
                    if (utilsInstance.IsBaseType(type))
                    {
                        XmlElement baseNode = (XmlElement)utilsInstance.BaseDataTypeXmlDef.SelectSingleNode("BASE_DATA_TYPE[@name='" + type + "']");
                        multiple = int.Parse(baseNode.Attributes["sizeInBytes"].Value);
                    }
                    else if (utilsInstance.IsEnumeType(type))
                    {
                        XmlNode enumNode = utilsInstance.EnumXmlDef.SelectSingleNode("ENUM[@name='" + type + "']");
                        multiple = int.Parse(enumNode.Attributes["sizeInBytes"].Value);
                    }
                    else if (utilsInstance.IsStructType(type))
                    {
                        XmlNode sturctNode = utilsInstance.StructXmlDef.SelectSingleNode("STRUCT[@name='" + type + "']");
                        multiple = int.Parse(sturctNode.Attributes["sizeInBytes"].Value);
                    }
                    noOfSequence = (binString.Length / 2) / multiple;
                }

                for (int i = 0; i < noOfSequence; i++)
                {
                    XmlNode childNode = null;
                    // The first child is taken to be SEQUENCE_LENGTH, so item i is child i+1. An
                    // existing child is reused only while i is below ChildNodes.Count minus 2;
                    // otherwise a new STRUCT or SEQUENCE_ELEMENT carrying index and type is
                    // appended.
                    if ((node.ChildNodes.Count - 1 - 1) > i)
                    {
                        childNode = (XmlElement)node.ChildNodes[i+1];
                    }
                    else
                    {
                        if (utilsInstance.IsStructType(type))
                        {
                            childNode = node.OwnerDocument.CreateElement("STRUCT");
                        }
                        else
                        {
                            childNode = node.OwnerDocument.CreateElement("SEQUENCE_ELEMENT");
                        }
                        ((XmlElement)childNode).SetAttribute("index", i.ToString());
                        ((XmlElement)childNode).SetAttribute("type", type);
                        if (minValue != "" && maxValue != "")
                        {
                            ((XmlElement)childNode).SetAttribute("min", minValue);
                            ((XmlElement)childNode).SetAttribute("max", maxValue);
                        }
                        node.AppendChild(childNode);
                    }

                    // SubSeqInfo, possibly extended by a LINK_TO, reaches each item as seqLen for
                    // the struct branch of SetElementValue.
                    if (node.HasAttribute("SubSeqInfo"))
                    {
                        ((XmlElement)childNode).SetAttribute("seqLen", node.Attributes["SubSeqInfo"].Value);
                    }

                    // Each item consumes its bytes from the shared string before the next item is
                    // read.
                    SetElementValue(utilsInstance, (XmlElement)childNode, ref binString, hasVersCtrl);
                    if (readOnly)
                    {
                        ((XmlElement)childNode).SetAttribute("readonly", "true");
                    }
                }

                // Children beyond the length node plus noOfSequence items are removed from the
                // end, so with 1 item and 4 children, children 3 and 2 are removed.
                if ((noOfSequence + 1) < node.ChildNodes.Count)
                {
                    for (int i = node.ChildNodes.Count-1; i > noOfSequence; i--)
                    {
                        node.RemoveChild(node.ChildNodes[i]);
                    }
                }

                // Consumed bytes are rounded up to a multiple of four by skipping the padding in
                // binString, so 6 consumed bytes skip 2 more (4 hex characters).
                if (checkPaddingForSeq)
                {
                    int afterLength = beforeLength - binString.Length;
                    if (((afterLength / 2) % 4) != 0)
                    {
                        int r = 4 - (((afterLength / 2) % 4));
                        binString = binString.Substring(r * 2);
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("Can not create a sequence node for sequence: '"+node.Attributes["name"].Value+"' \r\n"+e.Message+"\r\n"+e.StackTrace);
            }
        }

        /// <summary>
        /// Create Array element xml
        /// </summary>
        /// <param name="node">array data definition node</param>
        /// <param name="binString"></param>
        private static void CreateArrayElementXML(Utils utilsInstance, XmlElement node, ref string binString, bool hasVersCtrl)
        {
            try
            {
                string type = node.Attributes["type"].Value;
                string minValue = "";
                string maxValue = "";
                if (node.HasAttribute("min") && node.HasAttribute("max"))
                {
                    minValue = node.Attributes["min"].Value;
                    maxValue = node.Attributes["max"].Value;
                }
                bool readOnly = false;
                if (node.HasAttribute("readonly"))
                {
                    readOnly = true;
                }

                // length is a hex number with 0x or 0X, a decimal number, or the name of a
                // CONSTANT_ELEMENT whose value is hex with 0x or decimal. A failed decimal parse
                // is what routes to the constant lookup.
                string length = node.Attributes["length"].Value;

                int ArrayLength = 0;
                if (length.StartsWith("0x") || length.StartsWith("0X"))
                {
                    length = length.Substring(2);
                    ArrayLength = int.Parse(length, NumberStyles.HexNumber);
                }
                else
                {
                    try
                    {
                        ArrayLength = int.Parse(length);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // A missing constant or value attribute throws here and is rewrapped
                            // below.
                            XmlElement constant = (XmlElement)utilsInstance.ConstantXmlDef.SelectSingleNode("CONSTANT_ELEMENT[@name='" + length + "']");
                            string constantValue = constant.Attributes["value"].Value;

                            if (constantValue.StartsWith("0x"))
                            {
                                constantValue = constantValue.Substring(2);
                                ArrayLength = int.Parse(constantValue, NumberStyles.HexNumber);
                            }
                            else
                            {
                                ArrayLength = int.Parse(constantValue);
                            }
                        }
                        catch (Exception e)
                        {
                            throw new Exception(e.Message + "\r\n" + e.StackTrace);
                        }
                    }
                }

                
                // Unlike sequences, arrays always create fresh children; each item is filled
                // before it is appended, consuming its bytes from binString.
                for (int i = 0; i < ArrayLength; i++)
                {
                    XmlNode childNode = null;
                    if (utilsInstance.IsStructType(type))
                    {
                        childNode = node.OwnerDocument.CreateElement("STRUCT");
                    }
                    else
                    {
                        childNode = node.OwnerDocument.CreateElement("ARRAY_ELEMENT");
                    }

                    ((XmlElement)childNode).SetAttribute("index", i.ToString());
                    ((XmlElement)childNode).SetAttribute("type", type);
                    if (minValue != "" && maxValue != "")
                    {
                        ((XmlElement)childNode).SetAttribute("min", minValue);
                        ((XmlElement)childNode).SetAttribute("max", maxValue);
                    }
                    SetElementValue(utilsInstance, (XmlElement)childNode, ref binString, hasVersCtrl);
                    if (readOnly)
                    {
                        ((XmlElement)childNode).SetAttribute("readonly", "true");
                    }

                    // A GROUP_ELEMENT with the same index carries display grouping: group and
                    // subGroup, plus inBasicView when present, are copied onto the item, and the
                    // GROUP_ELEMENT is then removed from the array node.
                    XmlNode tmpNode = node.SelectSingleNode(ConverterUtils.GetXmlPath("GROUP_ELEMENT", "index", i.ToString()));
                    if (tmpNode != null)
                    {
                        ((XmlElement)childNode).SetAttribute("group", tmpNode.Attributes["group"].Value);
                        ((XmlElement)childNode).SetAttribute("subGroup", tmpNode.Attributes["subGroup"].Value);
                        if (tmpNode.Attributes["inBasicView"] != null)
                        {
                            ((XmlElement)childNode).SetAttribute("inBasicView", tmpNode.Attributes["inBasicView"].Value);
                        }
                        node.RemoveChild(tmpNode);
                    }

                    // Items are appended after the array node's remaining definition children.
                    node.AppendChild(childNode);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Can not create an array node for array: '" + node.Attributes["name"].Value + "' \r\n" + e.Message + "\r\n" + e.StackTrace);
            }
        }


        //=============================================================================================
        //This block is for generating a xml string value before its send out to client
        //=============================================================================================


        /// <summary>
        /// Collect hex string recursively and return byte []
        /// </summary>
        /// <param name="utilsInstance"></param>
        /// <param name="interfaceNode"></param>
        /// <param name="collectingDataForAll"></param>
        /// <returns></returns>
        public static byte[] CollectBinPayloadForOnePID(Utils utilsInstance, XmlNode interfaceNode, bool collectingDataForAll)
        {
            // Hidden nodes are not re-encoded: when collecting for all, the hexStr stored earlier
            // is returned unchanged; otherwise, or when no hexStr is stored, null is returned.
            if (interfaceNode.Attributes["hide"] != null)
            {
                if (collectingDataForAll)
                {
                    if (interfaceNode.Attributes["hexStr"] != null)
                    {
                        byte[] bin = ConverterUtils.ConvertHexStringToBytes(interfaceNode.Attributes["hexStr"].Value);
                        return bin;
                    }
                }

                return null;
            }
            
            // Built by appending: each GenerateStructureHexStr call adds its bytes to the end.
            string hexStr = "";
            // Mirrors GetXmlInOrgFormat: a childless node is encoded itself, otherwise each child
            // is encoded in document order. Only the node names handled by GenerateStructureHexStr
            // produce bytes.
            if (!interfaceNode.HasChildNodes)
            {
                GenerateStructureHexStr(utilsInstance, interfaceNode, ref hexStr);
            }
            else
            {
                foreach (XmlElement childNode in interfaceNode.ChildNodes)
                {
                    GenerateStructureHexStr(utilsInstance, childNode, ref hexStr);
                }
            }
            //pad for a whole PID payload
            if ((interfaceNode.Attributes["padding"] != null))
            {
                // With a padding attribute the payload is filled with zero bytes to a multiple of
                // four, so 6 bytes get 2 more and become 8; GetXmlInOrgFormat accepts such a tail
                // of one to three bytes when parsing.
                int noOfBytes = hexStr.Length / 2;
                if ((noOfBytes % 4) != 0)
                {
                    int p = 4 - (noOfBytes % 4);
                    for (int i = 0; i < p; i++)
                    {
                        hexStr += "00";
                    }
                }            
            }

            ((XmlElement)interfaceNode).SetAttribute("hexStr", hexStr);
            // The new hexStr is stored first, so a later GetXmlInOrgFormat call with a null
            // payload parses these bytes.
            byte[] binaryContent = ConverterUtils.ConvertHexStringToBytes(hexStr);
            return binaryContent;
        }


        /// <summary>
        /// Generate hex string for some kinds of nodes
        /// </summary>
        /// <param name="node"></param>
        /// <param name="hexStr"></param>
        private static void GenerateStructureHexStr(Utils utilsInstance, XmlNode node, ref string hexStr)
        {
            try
            {
                int maxEleSize = 0;
                // Dispatches on element name: INTERFACE and single elements are encoded directly,
                // sequences and arrays item by item, and other names add nothing.
                switch (node.Name)
                {
                    case "INTERFACE":
                        GenerateElementHexStr(utilsInstance, node, ref hexStr, ref maxEleSize);
                        break;
                    case "CONFIG_ELEMENT":
                    case "STRUCT_ELEMENT":
                        GenerateElementHexStr(utilsInstance, node, ref hexStr, ref maxEleSize);
                        break;
                    case "CONFIG_ELEMENT_SEQUENCE":
                    case "STRUCT_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_STRUCT_SEQUENCE":
                        // The NewAdded rule from parsing: sequences under such a parent are padded
                        // to four bytes.
                        bool checkPad = false;
                        if (((XmlElement)node.ParentNode).HasAttribute("NewAdded"))
                        {
                            checkPad = true;
                        }
                        GenerateSequenceOrArrayHexStr(utilsInstance, node, ref hexStr, ref maxEleSize, checkPad);
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        // Arrays are never padded as a whole; only their STRUCT items are padded.
                        GenerateSequenceOrArrayHexStr(utilsInstance, node, ref hexStr, ref maxEleSize, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Adds the node name, then the inner message and trace.
                throw new Exception("Error in generating hex string for: " + node.Name + "\r\n" + e.Message + "\r\n" + e.StackTrace);
            }
        }


        /// <summary>
        /// Generate hex string for config_element node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="hexStr"></param>
        /// <param name="maxEleSize"></param>
        private static void GenerateElementHexStr(Utils utilsInstance, XmlNode node, ref string hexStr, ref int maxEleSize)
        {
            try
            {
                // The reverse of SetElementValue for one element: reads the type, size and value
                // attributes written during parsing.
                string type = node.Attributes["type"].Value;
                
                string value = "";
                //for base data type element
                if (utilsInstance.IsBaseType(type))
                {
                    int size = int.Parse(node.Attributes["size"].Value);
                    // maxEleSize holds the largest element size seen by the caller.
                    if (maxEleSize < size)
                    {
                        maxEleSize = size;
                    }
                    value = node.Attributes["value"].Value;
                    ConvertXmlToBin(type, size, ref hexStr, value);
                }
                //for enum data type element
                else if (utilsInstance.IsEnumeType(type))
                {
                    int size = int.Parse(node.Attributes["size"].Value);
                    if (maxEleSize < size)
                    {
                        maxEleSize = size;
                    }
                    value = node.Attributes["value"].Value;
                    // Enum values are encoded through the enum's underlying type, taken from its
                    // type attribute, with the element's own size.
                    XmlNode enumNode = utilsInstance.EnumXmlDef.SelectSingleNode("ENUM[@name='" + type + "']");
                    type = enumNode.Attributes["type"].Value;
                    ConvertXmlToBin(type, size, ref hexStr, value);
                }
                else if (utilsInstance.IsStructType(type))
                {
                    // Struct members are encoded into a separate string that is appended whole.
                    // Each member goes through this method, so each one must carry its own type,
                    // size and value, and the largest member size is passed up.
                    int structSize = 0;
                    string structString = "";
                    foreach (XmlElement childNode in node.ChildNodes)
                    {
                        GenerateElementHexStr(utilsInstance, childNode, ref structString, ref structSize);
                    }
                    
                    hexStr += structString;
                    if (structSize > maxEleSize)
                    {
                        maxEleSize = structSize;
                    }
                }
                else if (type.Equals("byteArray") || type.Equals("rawData"))
                {
                    // Raw values are appended verbatim as hex.
                    hexStr += node.Attributes["value"].Value;
                }
                else
                {
                    throw new Exception("'" + type + "' is a unknown data type.");
                }
            }
            catch (Exception e)
            {
                // Includes the element's full XML in the message so the failing values can be
                // seen.
                throw new Exception("Error in generating hex string for an element: " + node.Name + "\r\n" + e.Message + "\r\n" + e.StackTrace + "\r\n" + node.OuterXml.ToString());
            }
        }

        /// <summary>
        /// Generate hex string for config_element_sequence and config_element_struct_sequence
        /// </summary>
        /// <param name="node"></param>
        /// <param name="hexStr"></param>
        /// <param name="maxEleSize"></param>
        private static void GenerateSequenceOrArrayHexStr(Utils utilsInstance, XmlNode node, ref string hexStr, ref int maxEleSize, bool checkPaddingForASeq)
        {
            try
            {
                // Start length, kept for the whole-sequence padding at the end.
                int length = hexStr.Length;
                // get all the element nodes
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    // A SEQUENCE_LENGTH marked enable="false" is not written; otherwise it is
                    // encoded like any element, using the size set when it was parsed or linked.
                    if (childNode.Name == "SEQUENCE_LENGTH" && childNode.HasAttribute("enable") && childNode.Attributes["enable"].Value == "false")
                    {
                        continue;
                    }
                    // Each STRUCT item has its members dispatched through GenerateStructureHexStr
                    // and is then padded with zero bytes to a multiple of four, so 5 bytes get 3
                    // more.
                    if (childNode.Name == "STRUCT")
                    {
                        int beforeLen = hexStr.Length;
                        foreach (XmlElement ele in childNode)
                        {
                            GenerateStructureHexStr(utilsInstance, ele, ref hexStr);
                        }

                        int aftLen = hexStr.Length - beforeLen;
                        if ((aftLen / 2) % 4 != 0)
                        {
                            int p = 4 - (aftLen / 2) % 4;
                            for (int i = 0; i < p; i++)
                            {
                                hexStr += "00";
                            }
                        }
                    }
                    else
                    {
                        GenerateElementHexStr(utilsInstance, childNode, ref hexStr, ref maxEleSize);
                    }
                }

                // With the NewAdded flag the whole sequence, including its length element and any
                // struct padding, is padded to a multiple of four bytes.
                if (checkPaddingForASeq)
                {
                    int len = hexStr.Length - length;
                    if ((len / 2) % 4 != 0)
                    {
                        int p = 4 - (len / 2) % 4;
                        for (int i = 0; i < p; i++)
                        {
                            hexStr += "00";
                        }
                    }                   
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error in generating hex string for a sequence: " + node.Name + "\r\n" + e.Message + "\r\n" + e.StackTrace);
            }
        }


        /// <summary>
        /// Convert xml data based on its type and add the converted string to hex string
        /// </summary>
        /// <param name="type"></param>
        /// <param name="size"></param>
        /// <param name="hexStr"></param>
        /// <param name="value"></param>
        private static void ConvertXmlToBin(string type, int size, ref string hexStr, string value)
        {
            try
            {
                string tmpString = "";
                // A 0x value, in either case, is taken as hex digits already in big-endian order,
                // as ConvertBinToXml writes them; anything else is parsed as a decimal of the
                // given type.
                if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    tmpString = value.Substring(2);
                }
                else
                {
                    switch (type)
                    {
                        case "bool":
                        case "boolean":
                        case "uint8":
                            // bool and boolean are parsed as an unsigned byte, so they expect
                            // numeric text such as 0 or 1.
                            tmpString = String.Format("{0:X2}", Byte.Parse(value));
                            break;
                        case "int8":
                            tmpString = String.Format("{0:X2}", SByte.Parse(value));
                            break;
                        case "uint16":
                            tmpString = String.Format("{0:X4}", UInt16.Parse(value));
                            break;
                        case "uint32":
                            tmpString = String.Format("{0:X8}", UInt32.Parse(value));
                            break;
                        case "int16":
                            // Negative values format as two's complement at the type's width, so
                            // int16 -2 gives "FFFE".
                            tmpString = String.Format("{0:X4}", Int16.Parse(value));
                            break;
                        case "int32":
                        case "int":
                            tmpString = String.Format("{0:X8}", Int32.Parse(value));
                            break;
                        case "int64":
                            tmpString = String.Format("{0:X16}", Int64.Parse(value));
                            break;
                        case "float":
                            // float is written as its BitConverter bytes in the platform's byte
                            // order and is not reversed below.
                            float v = float.Parse(value);
                            byte[] b = BitConverter.GetBytes(v);
							tmpString = ConverterUtils.ConvertBytesToHexString(b);
                            break;
                        default:
                            throw new Exception("Invalid data type: " + type);
                    }
                }

                // Left-pads with zeros to size bytes, so "5" with size 2 becomes "0005".
                while (tmpString.Length < (size*2))
                {
                    tmpString = "0"+tmpString;
                }

                // All other types are reversed to little-endian, so "0005" becomes "0500" and
                // "1234" becomes "3412". When the digits are longer than size bytes, EndianConvert
                // reads only the first size*2 characters, so "12345" with size 2 gives "3412".
                if (type != "float")
                {
                    tmpString = EndianConvert(tmpString, size);
                }
                hexStr += tmpString;
            }
            catch (Exception e)
            {
                // Rewraps with the stack trace appended to the message.
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }


        /// <summary>
        /// Reverse order of a string in 2 char unit
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string EndianConvert(string input, int size)
        {
            // Builds the byte-reversed string from the first size bytes of input, last byte first:
            // "12345678" with size 4 gives "78563412". input must hold at least size*2 characters.
            string reverseStr = "";

            //Reverse string based on size
            for (int i = 0; i < size; i++)
            {
                reverseStr += input[size * 2 - i * 2 - 2];
                reverseStr += input[size * 2 - i * 2 - 1];
            }

            return reverseStr;
        }
    }
}

/*
 * Resizes repeated entries in a calibration XML instance tree when a length value changes.
 * UpdataSequenceNodesBasedOnSeqLenNode reads the LINK_TO children of a length node, scales the new
 * value by each link's times ratio through GetValueByTimes, and passes the result to
 * UpdateOneAssociatedSeqNode for the matching sibling. That method rewrites the sequence's
 * SEQUENCE_LENGTH, mapping it through an enum when its type names one, then appends cloned or
 * freshly built members or trims trailing ones. When the linked node is a CONFIG_ELEMENT, the
 * method instead calls the first method again, so changes cascade. Type lookups use static
 * definition documents on Utils.
 */
using System;
using System.Xml;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    /// <summary>
    /// Holds no state; every method works only on the nodes passed in and the Utils definitions.
    /// </summary>
    public class XmlInstanceProcessor
    {
        //When update a seqLenNode, update all the associated seqNode to  accommodate the change
        public void UpdataSequenceNodesBasedOnSeqLenNode(string value, XmlNode seqLenNode)
        {
            // All failures, including lookup and parsing exceptions from called methods, are
            // rethrown as a plain Exception whose message carries the original message and stack
            // trace, so the original exception type does not reach callers.
            try
            {
                XmlElement parentNode = null;
                // Targets are searched among the length node's siblings; with no parent, links are
                // still evaluated and bad ratios still throw, but nothing is updated.
                if(seqLenNode.ParentNode != null)
                {
                    parentNode = (XmlElement)seqLenNode.ParentNode;
                }

                //Get a list of seqNodes will be updated
                foreach (XmlElement childNode in seqLenNode.ChildNodes)
                {
                    // Children with other names are ignored; each LINK_TO must carry name, type,
                    // defaultvalue and times attributes.
                    if (childNode.Name == "LINK_TO")
                    {
                        string seqNodeName = childNode.Attributes["name"].Value;
                        string seqNodeType = childNode.Attributes["type"].Value;
                        string defaultValue = childNode.Attributes["defaultvalue"].Value;

                        //Update seqNodeList
                        int length = 0;
                        // Example: value "0x10" with times "1/2" gives length 8, and with times
                        // "3" gives 48; value "5" with "1/2" fails and throws below.
                        if (GetValueByTimes(value, childNode.Attributes["times"].Value, ref length))
                        {
                            if (parentNode != null)
                            {
                                // Only the first sibling whose element name equals the link's type
                                // and whose name attribute matches is updated; if none matches,
                                // the link is skipped without error.
                                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                                {
                                    if (parentNode.ChildNodes[i].Name == seqNodeType
                                        && parentNode.ChildNodes[i].Attributes["name"].Value == seqNodeName)
                                    {
                                        UpdateOneAssociatedSeqNode(parentNode.ChildNodes[i], length, defaultValue);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("Unable to get correct value based on times: " + childNode.Attributes["type"].Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Acts on three node kinds. For the two sequence kinds it sets the SEQUENCE_LENGTH child
        /// to newLength and grows or shrinks the members to match. For CONFIG_ELEMENT it cascades
        /// through that element's own links and stores newLength as its value. Any other node name
        /// is left unchanged.
        /// </summary>
        public void UpdateOneAssociatedSeqNode(XmlNode seqNode, int newLength, string defaultValue)
        {
            if (seqNode.Name == "CONFIG_ELEMENT_SEQUENCE" || seqNode.Name == "STRUCT_ELEMENT_SEQUENCE")
            {
                //Set SequenceLength attribute
                XmlElement seqLenNode = (XmlElement)seqNode.SelectSingleNode("SEQUENCE_LENGTH");
                // The previous length is read from the stored attribute, not by counting members;
                // it accepts a lowercase "0x" hex prefix or plain decimal.
                int oldLength = 0;
                string length = seqLenNode.Attributes["value"].Value;
                if (length.StartsWith("0x"))
                {
                    length = length.Substring(2);
                    oldLength = int.Parse(length, System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    oldLength = int.Parse(length);
                }

                // When the length's type names an enum, newLength is treated as an enum element
                // name and replaced by that element's value: an ENUM_ELEMENT named "4" with value
                // "0x2" turns 4 into 2. A failed lookup is rethrown with a message naming the
                // attempted length and enum.
                if (IsEnumeType(seqLenNode.Attributes["type"].Value))
                {
                    string type = seqLenNode.Attributes["type"].Value;
                    string xpath = "ENUM[@name='" + type + "']";
                    XmlElement enume = (XmlElement)Utils.EnumXmlDef.SelectSingleNode(xpath);
                    try
                    {
                        string nameAttribValue = newLength.ToString();
                        xpath = "ENUM_ELEMENT[@name='" + nameAttribValue + "']";
                        XmlElement enumElement = (XmlElement)enume.SelectSingleNode(xpath);
                        string enumValue = enumElement.Attributes["value"].Value;
                        if (enumValue.StartsWith("0x"))
                        {
                            enumValue = enumValue.Substring(2);
                            newLength = int.Parse(enumValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            newLength = int.Parse(enumValue);
                        }
                    }
                    catch (Exception exception)
                    {
                        string enumValueString = newLength.ToString() + " is not an element in Enum " + type + "\r\n";
                        throw new Exception(enumValueString + exception.Message + "\r\n" + exception.StackTrace);
                    }
                }

                // Always written back in decimal, even if stored as hex; when old and new lengths
                // are equal, this is the only change made.
                seqLenNode.SetAttribute("value", newLength.ToString());

                // Sequence length should be greated than Sequence member count
                // If sequence length attribute value > no. of members in sequence currently,
                // create more member nodes
                if (oldLength < newLength)
                {
                    // oldLength doubles as the index of the member being created, so new members
                    // get consecutive zero-based indexes starting at the previous length.
                    for (; oldLength < newLength; oldLength++)
                    {
                        XmlElement newMemberElem = null;
                        XmlDocument document = seqNode.OwnerDocument;
                        // The first existing SEQUENCE_ELEMENT, or failing that the first STRUCT,
                        // is deep-cloned as a template, so new members keep its attributes and
                        // children. Only when the sequence has neither is a member built from the
                        // sequence's own type, min and max.
                        if (seqNode.SelectNodes("SEQUENCE_ELEMENT").Count > 0)
                        {
                            newMemberElem = (XmlElement)(seqNode.SelectSingleNode("SEQUENCE_ELEMENT").Clone());
                        }
                        else if (seqNode.SelectNodes("STRUCT").Count > 0)
                        {
                            newMemberElem = (XmlElement)(seqNode.SelectSingleNode("STRUCT").Clone());
                        }
                        else
                        {
                            string elementType = "";
                            if (((XmlElement)seqNode).HasAttribute("type") == true)
                            {
                                elementType = seqNode.Attributes["type"].Value;
                            }
                            string elementMin = "";
                            if (((XmlElement)seqNode).HasAttribute("min") == true)
                            {
                                elementMin = seqNode.Attributes["min"].Value;
                            }
                            string elementMax = "";
                            if (((XmlElement)seqNode).HasAttribute("max") == true)
                            {
                                elementMax = seqNode.Attributes["max"].Value;
                            }
                            // The type name is resolved against base data types first, then enums,
                            // then structs, and the first match supplies sizeInBytes.
                            XmlElement dataType = (XmlElement)Utils.BaseDataTypeXmlDef.SelectSingleNode("BASE_DATA_TYPE[@name='" + elementType + "']");
                            if (dataType == null)
                            {
                                dataType = (XmlElement)Utils.EnumXmlDef.SelectSingleNode("ENUM[@name='" + elementType + "']");
                            }
                            if (dataType == null)
                            {
                                dataType = (XmlElement)Utils.StructXmlDef.SelectSingleNode("STRUCT[@name='" + elementType + "']");
                            }
                            string elementSize = "";
                            if (dataType.HasAttribute("sizeInBytes") == true)
                            {
                                elementSize = dataType.Attributes["sizeInBytes"].Value;
                            }

                            // A struct-typed member is created as a STRUCT holding one
                            // STRUCT_ELEMENT per field of the struct definition; any other type
                            // becomes an empty SEQUENCE_ELEMENT.
                            if (IsStructType(elementType))
                            {
                                //Create new member XmlElement from its type
                                string xpath = "STRUCT[@name='" + elementType + "']";
                                XmlElement newStructdef = (XmlElement)Utils.StructXmlDef.SelectSingleNode(xpath);
                                newMemberElem = document.CreateElement("STRUCT");
                                GreateAStructXmlNode(newMemberElem, newStructdef, defaultValue);
                            }
                            else
                            {
                                newMemberElem = document.CreateElement("SEQUENCE_ELEMENT");
                            }

                            // Only non-empty attributes are copied, so a missing type, size, min
                            // or max leaves the member without it.
                            if (elementType != "")
                            {
                                newMemberElem.SetAttribute("type", elementType);
                            }
                            if (elementSize != "")
                            {
                                newMemberElem.SetAttribute("size", elementSize);
                            }
                            if (elementMin != "")
                            {
                                newMemberElem.SetAttribute("min", elementMin);
                            }
                            if (elementMax != "")
                            {
                                newMemberElem.SetAttribute("max", elementMax);
                            }
                        }
                        // Overwrites any index copied from a cloned template.
                        newMemberElem.SetAttribute("index", oldLength.ToString());

                        // For members flagged automaticIndex, child elements with indexingType get
                        // hex index values: for index 10, "normal" yields "B" (index plus one) and
                        // "programmed" yields "A". Other indexingType values are left as they are.
                        if (newMemberElem.HasAttribute("automaticIndex") == true
                            && newMemberElem.Attributes["automaticIndex"].Value == "true"
                           )
                        {
                            foreach (XmlElement node in newMemberElem.ChildNodes)
                            {
                                if (node.HasAttribute("indexingType") == true)
                                {
                                    switch (node.Attributes["indexingType"].Value)
                                    {
                                        case "normal":
                                            {
                                                node.SetAttribute("value", (oldLength + 1).ToString("X"));
                                            }
                                            break;

                                        case "programmed":
                                            {
                                                node.SetAttribute("value", oldLength.ToString("X"));
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        // Plain members take defaultValue, replacing any cloned value; STRUCT
                        // members keep the per-field values they already carry.
                        if (newMemberElem.Name != "STRUCT")
                        {
                            newMemberElem.SetAttribute("value", defaultValue);
                        }
                        seqNode.AppendChild(newMemberElem);
                    }
                }
                // Sequence length should be greated than Sequence member count
                // If sequence length attribute value < no. of members in sequence currently,
                // delete existing member nodes to match the sequence length attribute value
                else if (oldLength > newLength)
                {
                    // Each pass looks only at the current last child and removes it when its index
                    // is at or beyond newLength, which relies on members sitting at the end in
                    // ascending index order. Example: going from 5 to 3 runs two passes, removing
                    // indexes 4 then 3.
                    for (; oldLength > newLength; oldLength--)
                    {
                        //This loop will delete sequence member,
                        XmlNode node = seqNode.LastChild;
                        int index = int.Parse(node.Attributes["index"].Value);

                        //The item with the biggest index is the last member to be deleted
                        if (index > newLength - 1)
                        {
                            seqNode.RemoveChild(node);
                        }
                    }
                }
            }
            else if (seqNode.Name == "CONFIG_ELEMENT")
            {
                if (seqNode.Name == "CONFIG_ELEMENT")
                {
                    // The config element is itself treated as a length node, so its LINK_TO
                    // children resize their own sibling sequences with this value; defaultValue is
                    // not passed on, because each link supplies its own.
                    UpdataSequenceNodesBasedOnSeqLenNode(newLength.ToString(), seqNode);
                }
                ((XmlElement)seqNode).SetAttribute("value", newLength.ToString());
            }
        }

        /// <summary>
        /// Appends to parent one STRUCT_ELEMENT per child of the struct definition, copying name,
        /// type, size, min and max, which every child must carry. A field's own defaultvalue takes
        /// precedence over the defaultValue argument.
        /// </summary>
        private void GreateAStructXmlNode(XmlElement parent, XmlElement struc, string defaultValue)
        {
            XmlDocument document = parent.OwnerDocument;
            foreach (XmlElement element in struc.ChildNodes)
            {
                XmlElement newStructEntryElem = document.CreateElement("STRUCT_ELEMENT");
                newStructEntryElem.SetAttribute("name", element.Attributes["name"].Value);
                if (element.HasAttribute("defaultvalue") == true)
                {
                    newStructEntryElem.SetAttribute("value", element.Attributes["defaultvalue"].Value);
                }
                else
                {
                    newStructEntryElem.SetAttribute("value", defaultValue);
                }
                newStructEntryElem.SetAttribute("type", element.Attributes["type"].Value);
                newStructEntryElem.SetAttribute("size", element.Attributes["size"].Value);
                newStructEntryElem.SetAttribute("min", element.Attributes["min"].Value);
                newStructEntryElem.SetAttribute("max", element.Attributes["max"].Value);
                parent.AppendChild(newStructEntryElem);
            }
        }

        //val1/val2 format
        private Boolean GetValueByTimes(string value, string times, ref int output)
        {
            int intValue = 0;
            if (value.StartsWith("0x"))
            {
                value = value.Substring(2);
                intValue = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                intValue = int.Parse(value);
            }

            if (times.Contains("/") == false)
            {
                output = intValue * int.Parse(times);
            }
            else
            {
                Regex r = new Regex("[0-9]+/[0-9]+");
                if (r.IsMatch(times))
                {
                    string[] divisions = times.Split('/');
                    // Multiplies before dividing, so a ratio of 3/4 applied to 16 gives exactly
                    // 12, as checked by the remainder test below.
                    intValue = intValue * int.Parse(divisions[0]);
                    //it should be an integer after division
                    if ((intValue % int.Parse(divisions[1])) != 0)
                    {
                        return false;
                    }
                    output = intValue / int.Parse(divisions[1]);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the shared enum definitions contain an ENUM with this name attribute.
        /// </summary>
        private Boolean IsEnumeType(string type)
        {
            string xpath = "ENUM[@name='" + type + "']";
            if (Utils.EnumXmlDef.SelectNodes(xpath).Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the shared struct definitions contain a STRUCT with this name attribute.
        /// </summary>
        private Boolean IsStructType(string type)
        {
            string xpath = "STRUCT[@name='" + type + "']";
            if (Utils.StructXmlDef.SelectNodes(xpath).Count > 0)
            {
                return true;
            }
            return false;
        }

    }
}

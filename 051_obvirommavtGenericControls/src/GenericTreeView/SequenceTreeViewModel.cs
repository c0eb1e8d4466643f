/*
 * Tree node for a sequence parameter that keeps its XML elements and child nodes in step with a
 * length value. UpdateOneAssociatedSeqNode reads the current length from the SEQUENCE_LENGTH child
 * and works out the new length. The new length comes from the caller, or from the product of
 * sibling values named in MultDep, and is mapped through an enum definition when the length type
 * is an enum. The method writes that length back and then appends or removes elements at the end.
 * Appended elements are cloned from an existing SEQUENCE_ELEMENT or STRUCT, or built from the type
 * definitions, with CreateAStructXmlNode filling in struct members. Copy and name/value export
 * extend the dotted prefix as the other container nodes do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Globalization;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class SequenceTreeViewModel : GenericTreeViewModel
    {
        #region Fields
        #endregion

        #region Constructors
        public SequenceTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, XmlNode tag, 
            string paramName, bool isBasic, bool isShowAdvNodes, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, tag, paramName, isModified)
        {
            SetBasicAndVisibilityForNode(isBasic, isShowAdvNodes);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Appends to parent one element for each child of the struct definition. Each copy gets
        /// the member's name, type, size, min and max, and its value is the member's defaultvalue
        /// or else defaultValue; all five attributes must exist on every definition member. When
        /// parent carries seqLen as name:count and a STRUCT_ELEMENT_SEQUENCE member has that name,
        /// the copy also gets the imported SEQUENCE_LENGTH set to count plus count indexed
        /// SEQUENCE_ELEMENT children. Example: seqLen "items:3" gives items the indexes 0, 1 and 2.
        /// </summary>
        private void CreateAStructXmlNode(XmlElement parent, XmlElement struc, string defaultValue)
        {
            XmlDocument xmldoc = parent.OwnerDocument;

            XmlElement copyOfStructElement;
            //In a struc, only create SEQUENCE_ELEMENT node, Cannot create SEQUENCE node

            foreach (XmlElement structElement in struc.ChildNodes)
            {
                copyOfStructElement = xmldoc.CreateElement(structElement.Name);

                copyOfStructElement.SetAttribute("name", structElement.Attributes["name"].Value);

                if (structElement.HasAttribute("defaultvalue"))
                    copyOfStructElement.SetAttribute("value", structElement.Attributes["defaultvalue"].Value);
                else
                    copyOfStructElement.SetAttribute("value", defaultValue);

                copyOfStructElement.SetAttribute("type", structElement.Attributes["type"].Value);
                copyOfStructElement.SetAttribute("size", structElement.Attributes["size"].Value);
                copyOfStructElement.SetAttribute("min", structElement.Attributes["min"].Value);
                copyOfStructElement.SetAttribute("max", structElement.Attributes["max"].Value);

                //create STRUCT_ELEMENT_SEQUENCE
                if (parent.HasAttribute("seqLen"))
                {
                    if (structElement.Name == "STRUCT_ELEMENT_SEQUENCE")
                    {
                        //check whether the subSequence's name is a child node's name
                        string seqLen = parent.Attributes["seqLen"].Value;
                        // seqLen must contain a colon. The text before the first colon is the
                        // member name and the rest is the count, which int.Parse requires to be a
                        // decimal integer.
                        string childName = seqLen.Substring(0, seqLen.IndexOf(":"));
                        string childLenValue = seqLen.Substring((seqLen.IndexOf(":") + 1));
                        if (childName == structElement.Attributes["name"].Value)
                        {
                            int subSeqLen = int.Parse(childLenValue);
                            XmlNode seqLenNode = structElement.SelectSingleNode("SEQUENCE_LENGTH");
                            if (seqLenNode != null)
                            {
                                // ImportNode deep-copies the definition node into parent's
                                // document, so it can be appended there whichever document it came
                                // from.
                                XmlNode copyOfSeqLenNode = xmldoc.ImportNode(seqLenNode, true);
                                ((XmlElement)copyOfSeqLenNode).SetAttribute("value", childLenValue);
                                copyOfStructElement.AppendChild(copyOfSeqLenNode);
                            }
                            for (int i = 0; i < subSeqLen; i++)
                            {
                                XmlElement seqElement = xmldoc.CreateElement("SEQUENCE_ELEMENT");
                                seqElement.SetAttribute("index", i.ToString());

                                if (structElement.HasAttribute("defaultvalue"))
                                    seqElement.SetAttribute("value", structElement.Attributes["defaultvalue"].Value);
                                else
                                    seqElement.SetAttribute("value", defaultValue);

                                seqElement.SetAttribute("type", structElement.Attributes["type"].Value);
                                seqElement.SetAttribute("size", structElement.Attributes["size"].Value);
                                seqElement.SetAttribute("min", structElement.Attributes["min"].Value);
                                seqElement.SetAttribute("max", structElement.Attributes["max"].Value);
                                copyOfStructElement.AppendChild(seqElement);
                            }
                        }
                    }
                }


                parent.AppendChild(copyOfStructElement);

            }

        }

        public override void UpdateOneAssociatedSeqNode(int newLength, string defaultValue)
        {
            // Stays null unless the tag, or a CONFIG_ELEMENT_STRUCT_SEQUENCE grandparent, has
            // inBasicView. Null is what GenerateTreeNodes receives as the unset value.
            bool? isBasic = null;

            XmlElement seqLengthNode = (XmlElement)Tag.SelectSingleNode("SEQUENCE_LENGTH");

            // The current length accepts a 0x-prefixed hexadecimal or a decimal string; for
            // example, "0x10" gives 16.
            int len = 0;
            string lenStr = seqLengthNode.Attributes["value"].Value;
            if (lenStr.StartsWith("0x"))
            {
                lenStr = lenStr.Substring(2);
                len = Int32.Parse(lenStr, NumberStyles.HexNumber);
            }
            else
            {
                len = Int32.Parse(lenStr);
            }

            //if has multiple dependency
            if (seqLengthNode.HasAttribute("MultDep"))
            {
                // MultDep lists sibling names separated by commas, compared exactly without
                // trimming spaces. The product of those siblings' value attributes replaces the
                // newLength argument. A name with no match, or a match without a value, leaves the
                // product unchanged, so no matches gives 1. Example: "rows,cols" with values 2 and
                // 3 gives 6.
                int num = 1;
                string value = seqLengthNode.Attributes["MultDep"].Value;
                string[] valueArray = value.Split(',');
                foreach (string name in valueArray)
                {
                    foreach (XmlNode node in Tag.ParentNode.ChildNodes)
                    {
                        // Every sibling must have a name attribute, and the first sibling whose
                        // name matches ends the inner search.
                        if (node.Attributes["name"].Value == name)
                        {
                            if (((XmlElement)node).HasAttribute("value"))
                            {
                                num = num * ConverterUtils.ConvertStringToI32(node.Attributes["value"].Value);
                            }
                            break;
                        }
                    }

                }
                newLength = num;
            }

            string seqLengthType = seqLengthNode.Attributes["type"].Value;
            // For an enum length type, newLength is treated as an enum element name and replaced
            // by that element's value, which may be decimal or 0x hexadecimal. Example: an element
            // named "4" with value "0x8" turns 4 into 8. Any failure, such as a missing enum or
            // element, is rethrown as a new Exception carrying the length, the enum name, the
            // original message and its stack trace.
            if (_utilsInstance.IsEnumeType(seqLengthType))
            {
                string queryPath = "ENUM[@name='" + seqLengthType + "']";
                XmlElement enumDefNode = (XmlElement)_utilsInstance.EnumXmlDef.SelectSingleNode(queryPath);
                try
                {
                    string newLengthString = newLength.ToString();
                    queryPath = "ENUM_ELEMENT[@name='" + newLengthString + "']";
                    XmlElement enumElement = (XmlElement)enumDefNode.SelectSingleNode(queryPath);
                    string newLengthStr = enumElement.Attributes["value"].Value;
                    if (newLengthStr.StartsWith("0x"))
                    {
                        newLengthStr = newLengthStr.Substring(2);
                        newLength = Int32.Parse(newLengthStr, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newLength = Int32.Parse(newLengthStr);
                    }
                }
                catch (Exception e)
                {
                    string exceptionMsg = newLength.ToString() + " is not an element in Enum " + seqLengthType + "\r\n";
                    throw new Exception(exceptionMsg + e.Message + "\r\n" + e.StackTrace);
                }
            }
            // The resolved length is written back before any element changes, so the XML already
            // holds it if building nodes later throws.
            seqLengthNode.SetAttribute("value", newLength.ToString());


            if (len < newLength)
            {
                // Each pass appends one element whose index equals the running length, so indexes
                // continue in order. Growing from 2 to 4 adds indexes 2 and 3.
                for (; len < newLength; len++)
                {
                    XmlElement newChild = null;
                    //node with Association relation   
                    if (Tag.SelectNodes("SEQUENCE_ELEMENT").Count >0) {
                        newChild = (XmlElement)Tag.SelectSingleNode("SEQUENCE_ELEMENT").Clone();
                    } else if (Tag.SelectNodes("STRUCT").Count > 0) {
                        newChild = (XmlElement)Tag.SelectSingleNode("STRUCT").Clone();
                    } else { 
                        // node not from Defs.xml, it is from 2007 code, no SEQUENCE_ELEMENT node
                        string seqType = "";
                        if (((XmlElement)Tag).HasAttribute("type"))
                        {
                            seqType = Tag.Attributes["type"].Value;
                        }
                        string seqMin = "";
                        if (((XmlElement)Tag).HasAttribute("min"))
                        {
                            seqMin = Tag.Attributes["min"].Value;
                        }
                        string seqMax = "";
                        if (((XmlElement)Tag).HasAttribute("max"))
                        {
                            seqMax = Tag.Attributes["max"].Value;
                        }

                        XmlElement defNode;

                        //find type definition
                        defNode = (XmlElement)this._utilsInstance.BaseDataTypeXmlDef.SelectSingleNode("BASE_DATA_TYPE[@name='" + seqType + "']");
                        if (defNode == null)
                        {
                            defNode = (XmlElement)this._utilsInstance.EnumXmlDef.SelectSingleNode("ENUM[@name='" + seqType + "']");
                        }

                        if (defNode == null)
                        {
                            defNode = (XmlElement)this._utilsInstance.StructXmlDef.SelectSingleNode("STRUCT[@name='" + seqType + "']");
                        }

                        //get size
                        String typeSize = "";
                        if (defNode.HasAttribute("sizeInBytes"))
                        {
                            typeSize = defNode.Attributes["sizeInBytes"].Value;
                        }

                        XmlDocument doc = Tag.OwnerDocument;

                        if (_utilsInstance.IsStructType(seqType))
                        {
                            string queryPath = "STRUCT[@name='" + seqType + "']";
                            XmlElement strucDefNode =
                                (XmlElement)_utilsInstance.StructXmlDef.SelectSingleNode(queryPath);
                            newChild = doc.CreateElement("STRUCT");

                            // SubSeqInfo on the sequence becomes seqLen on the new struct, so
                            // CreateAStructXmlNode can size the named inner sequence.
                            if (((XmlElement)Tag).Attributes["SubSeqInfo"] != null)
                            {
                                newChild.SetAttribute("seqLen", ((XmlElement)Tag).Attributes["SubSeqInfo"].Value);
                            }
                            CreateAStructXmlNode(newChild, strucDefNode, defaultValue);
                        }
                        else
                        {
                            newChild = doc.CreateElement("SEQUENCE_ELEMENT");
                        }

                        if (seqType != "")
                        {
                            newChild.SetAttribute("type", seqType);
                        }

                        if (typeSize != "")
                        {
                            newChild.SetAttribute("size", typeSize);
                        }

                        if (seqMin != "")
                        {
                            newChild.SetAttribute("min", seqMin);
                        }
                        if (seqMax != "")
                        {
                            newChild.SetAttribute("max", seqMax);
                        }


                    }
                    newChild.SetAttribute("index", len.ToString());


                    // STRUCT elements get no value attribute of their own; their members carry the
                    // values.
                    if (newChild.Name != "STRUCT")
                    {
                        newChild.SetAttribute("value", defaultValue);
                    }

                    Tag.AppendChild(newChild);

                    if (Tag.Attributes["inBasicView"] != null)
                    {
                        isBasic = true;
                    }

                    if (Tag.ParentNode.ParentNode != null && Tag.ParentNode.ParentNode.Name == "CONFIG_ELEMENT_STRUCT_SEQUENCE" && Tag.ParentNode.ParentNode.Attributes["inBasicView"] != null)
                    {
                        isBasic = true;
                    }

                    // The child node is named sequence[index], for example buf[2], marked MODIFIED
                    // and built with the current advanced-view setting. newChild must have a type
                    // attribute at this point.
                    GenerateTreeNodes(_utilsInstance, newChild, this, isBasic, GenericTreeViewModel.IsAdvancedView, MODIFIED_STATUS.MODIFIED, Tag.Attributes["name"].Value + "[" + newChild.Attributes["index"].Value + "]", newChild.Attributes["type"].Value, false);
                }
            }
            else if (len > newLength)
            {
                // Shrinking works from the end, dropping the last XML child and the last tree
                // child together, so both must be in the same order. The last XML child must carry
                // an index attribute, and it is removed only when its index is at or past
                // newLength.
                for (; len > newLength; len--)
                {
                    XmlNode lastChild = Tag.LastChild;

                    int index = int.Parse(lastChild.Attributes["index"].Value);
                    if (index > newLength - 1)
                    {
                        Tag.RemoveChild(lastChild);
                        Children.RemoveAt(Children.Count - 1);
                    }
                }
            }
        }

        public override void DoCopy(System.Text.StringBuilder sb, bool isBasic,
            string prefix)
        {
            // Add the prefix only if the parent was an interface
            if (prefix == null || prefix == string.Empty)
                prefix = GetInterfaceName(Tag);

            // Example: prefix "Cfg" and tag name "list" give children the prefix "Cfg.list".
            string theName = prefix + "." + Tag.Attributes["name"].Value;

            foreach (GenericTreeViewModel c in Children)
            {
                if (isBasic && c.IsBasic || !isBasic)
                    c.DoCopy(sb, isBasic, theName);
            }
        }
        #endregion
        
        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            // Add the prefix only if the parent was an interface
            if (prefix == null || prefix == string.Empty)
                prefix = GetInterfaceName(Tag);

            string theName = prefix + "." + Tag.Attributes["name"].Value;

            foreach (GenericTreeViewModel c in Children)
            {
                // Uses the same filter as DoCopy: basic mode keeps only basic children, and full
                // mode keeps all of them.
                if ((isBasic && c.IsBasic) || !isBasic)
                    c.GetNameValuePairsList(nameValuePairsList, isBasic, theName);
            }
        }
    }
}

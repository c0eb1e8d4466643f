/*
 * Applies a list of pasted name/value pairs to an XML instance tree. StartMerge first lets pasted
 * values for length nodes resize sequences. GenerateDataTree and the Create*Nodes helpers then
 * walk the tree and build dotted paths such as "Block.gain" or "Block.seq[0]" for every editable
 * leaf and every read-only item. Pasted pairs whose names hit read-only paths are set aside, and
 * NameNodeMapper matches the rest to editable leaves, shown in a PasteSelectPopup dialog. Only
 * after OK are values written into each leaf's value attribute; invalid, unmatched and read-only
 * entries are reported through ResultMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using obviro.mm.avt.Diagnostics.Logging;


namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    /// <summary>
    /// The data list passed in is the caller's own list object, and StartMerge shrinks it in place
    /// as pairs are consumed or filtered out.
    /// </summary>
    public class InstanceDataMerger
    {
        /// <summary>
        /// this is the access to the Logging object
        /// </summary>
        private ILogger _logger;
        private XmlElement m_curXmlInstance;                  //it is for the current xml instance. By importing, it represents the imported xml instance.
        private List<NameValuePair> m_dataList;                     //The instancecan accept any kind of data. for example, bin, text, etc.
        private List<NameValuePair> m_xmlNvItemsList;         //this is a list to record the data in xml. only record 'editable data'
        /// <summary>
        /// StartMerge assigns this field the same List object as m_dataList, so a Remove through
        /// either field shrinks both.
        /// </summary>
        private List<NameValuePair> m_unmappedClipboardList; //whatever cannot be mapped in m_dataList will be added to this list
        private StringBuilder m_resultMsg;                    //The message about pasting status
        private List<NameValuePair> m_xmlReadOnlyNvItemsList; // this is a list to record only the  'read-only data in xml'


        /// <summary>
        /// Filled both by the sequence-length pass and by StartMerge. It is read once StartMerge
        /// has returned true.
        /// </summary>
        public StringBuilder ResultMsg
        {
            get { return m_resultMsg; }
        }
        private string LOG_TAG = "InstanceDataMerger";
        /// <summary>
        /// the contructor.
        /// </summary>
        /// <param name="xmlInstance">the current xnl instance</param>
        /// <param name="dataList">the data to be applied</param>
        public InstanceDataMerger(XmlElement xmlInstance, List<NameValuePair> dataList)
        {
            // Null arguments raise NullReferenceException here, not ArgumentNullException, so
            // callers must catch that type.
            if (xmlInstance == null || dataList == null)
                throw new NullReferenceException();

            _logger=Logger.Instance;
            m_curXmlInstance = xmlInstance;
            m_dataList = dataList;
            m_xmlNvItemsList = new List<NameValuePair>();
            m_xmlReadOnlyNvItemsList = new List<NameValuePair>();
            m_resultMsg = new StringBuilder();

        }

        /// <summary>
        /// It is a recurive function to record all xml nodes that hold data.
        /// </summary>
        /// <param name="instance">the xml node</param>
        private void GenerateDataTree(XmlElement instance)
        {
            // Produces name prefixes one container level below instance and hands each child to
            // GenerateTreeNodes. Any failure ends in an ApplicationException, which StartMerge
            // catches and turns into a false return.
            try
            {
                // Every element visited needs a name attribute. A missing one throws
                // NullReferenceException, which the catch below wraps again.
                string prefix = instance.Attributes["name"].Value;

                bool isDataView = false;
                if (instance.Name == "DATA_VIEW" || instance.Name == "RT_VIEW")
                    isDataView = true;

                if (instance.Name != "DATA_VIEW" && instance.Name != "RT_VIEW" && instance.Name != "INTERFACE")
                {
                    XmlNode parentNode = instance;
                    while (parentNode.ParentNode != null && parentNode.Name != "INTERFACE")
                    {
                        parentNode = parentNode.ParentNode;
                        prefix = parentNode.Attributes["name"].Value + "." + prefix;
                    }
                }

                foreach (XmlElement elm in instance.ChildNodes)
                {
                    // Hidden children are skipped entirely, so their items enter neither list, and
                    // pasted pairs with their names are not filtered as read-only.
                    if (elm.HasAttribute("hide") == true && elm.Attributes["hide"].Value == "true")
                        continue;

                    if (isDataView == true)
                    {
                        // Under a view, the prefix restarts at each child's own name, so paths do
                        // not include the view's name.
                        prefix = elm.Attributes["name"].Value;
                        if (elm.Attributes["Volume_Step"] != null)
                        {
                            string vs = elm.Attributes["Volume_Step"].Value;
                            // Substring(2) drops the first two characters before hex parsing. For
                            // example, "0x1A" gives "1A", then 26, then the prefix
                            // "Volume_Step_26". A value shorter than two characters, or one that
                            // is not hex, throws.
                            prefix = "Volume_Step_" + int.Parse(vs.Substring(2), System.Globalization.NumberStyles.HexNumber).ToString();
                        }

                        foreach (XmlElement item in elm)
                        {
                            bool readOnly = false;
                            // An item is read-only if the view child or the item itself has
                            // readonly="true", and that flag is passed down to all of its nested
                            // items.
                            if (elm.HasAttribute("readonly") == true && elm.Attributes["readonly"].Value == "true")
                                readOnly = true;

                            if (item.HasAttribute("readonly") == true && item.Attributes["readonly"].Value == "true")
                                readOnly = true;

                            if (GenerateTreeNodes(item, prefix, "", readOnly) == false)
                            {
                                // Partial results are thrown away, so a failed walk leaves no
                                // editable items behind.
                                m_xmlNvItemsList.Clear();
                                throw new System.ApplicationException("Failed in GenerateDataTree(XmlElement instance) function for " + elm.Attributes["name"].Value);
                            }
                        }
                    }
                    else
                    {
                        bool readOnly = false;
                        if (instance.HasAttribute("readonly") == true && instance.Attributes["readonly"].Value == "true")
                            readOnly = true;

                        if (elm.HasAttribute("readonly") == true && elm.Attributes["readonly"].Value == "true")
                            readOnly = true;

                        if (GenerateTreeNodes(elm, prefix, "", readOnly) == false)
                        {
                            m_xmlNvItemsList.Clear();
                            throw new System.ApplicationException("Failed in GenerateDataTree(XmlElement instance) function for " + elm.Attributes["name"].Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every nesting level wraps the exception again, so the final message holds the
                // first error text plus one stack trace per level.
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
        }


        /// <summary>
        /// Node is a structure
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem"></param>
        /// <returns></returns>
        private bool CreateStructureNodes(XmlElement node, ref NameValuePair nvItem, bool readOnly)
        {
            // Children get this node's type attribute as their prefix, not nvItem.Name, so a
            // CONFIG_ELEMENT "x" inside type "T" becomes "T.x". nvItem keeps an empty Value, so
            // the container itself never becomes an editable item.
            foreach (XmlElement elm in node.ChildNodes)
            {
                if (GenerateTreeNodes(elm, node.Attributes["type"].Value, "", readOnly) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Node is a sequence
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem"></param>
        /// <returns></returns>
        private bool CreateSequenceNodes(XmlElement node, ref NameValuePair nvItem, bool readOnly)
        {
            bool bRetVal = true;
            try
            {
                int i = 0;
                string varName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement elm in node.ChildNodes)
                {
                    // SEQUENCE_LENGTH children produce no item here. Child tags other than the
                    // three checked are ignored rather than failing.
                    if (elm.Name == "SEQUENCE_LENGTH")
                        continue;
                    else if (elm.Name == "SEQUENCE_ELEMENT")
                    {
                        // Elements take the sequence's type attribute as varType and are named by
                        // index under nvItem.Name, e.g. "P.seq[0]". STRUCT children get an empty
                        // type instead.
                        if (GenerateTreeNodes(elm, nvItem.Name, varType, readOnly) == false)
                        {
                            bRetVal = false;
                            break;
                        }
                        i++;
                    }
                    else if (elm.Name == "STRUCT")
                    {
                        if (GenerateTreeNodes(elm, nvItem.Name, "", readOnly) == false)
                        {
                            bRetVal = false;
                            break;
                        }
                        i++;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Node is an array
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem"></param>
        /// <returns></returns>
        private bool CreateArrayNodes(XmlElement node, ref NameValuePair nvItem, bool readOnly)
        {
            bool bRetVal = true;
            try
            {
                int i = 0;
                string varName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement elm in node.ChildNodes)
                {
                    // Unlike in sequences, every child is recursed. A tag that GenerateTreeNodes
                    // does not handle returns false, which fails the whole array.
                    if (GenerateTreeNodes(elm, nvItem.Name, varType, readOnly) == false)
                    {
                        bRetVal = false;
                        break;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                bRetVal = false;
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Node is a struct
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem"></param>
        /// <returns></returns>
        private bool CreateStructNodes(XmlElement node, ref NameValuePair nvItem, bool readOnly)
        {
            bool bRetVal = true;
            try
            {
                int i = 0;
                foreach (XmlElement elm in node.ChildNodes)
                {
                    // Members are prefixed with nvItem.Name, so member "g" of STRUCT "P.seq[1]"
                    // becomes "P.seq[1].g".
                    if (GenerateTreeNodes(elm, nvItem.Name, "", readOnly) == false)
                    {
                        bRetVal = false;
                        break;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                bRetVal = false;
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRetVal;
        }
	
        /// <summary>
        /// to search if the type is a structrue.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool IsStructType(string type)
        {
            // The XPath is relative to Utils.StructXmlDef, so only STRUCT children of that node
            // whose name attribute equals type count as a match.
            string xmlXpath = @"STRUCT[@name='" + type + "']";
            XmlNodeList xmlnodelist = Utils.StructXmlDef.SelectNodes(xmlXpath);
            if (xmlnodelist.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// in xml, everything will fall into "element" or "struct" catalog. you need to consider what it is in the signature (nvItem) that you are going to created.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem">the signature that records the basic informaiton for this issue</param>
        /// <param name="varName"></param>
        /// <param name="varType"></param>
        /// <returns></returns>
        private bool CreateAnyNode(XmlElement node, ref NameValuePair nvItem, string varName, string varType, bool readOnly)
        {
            bool bRetVal = false;
            // A type attribute is required. A type with a STRUCT definition is expanded through
            // CreateStructNodes; any other type is read as a single leaf value.
            string type = node.Attributes["type"].Value;
            if (IsStructType(type) == false)
            {
                if (CreateElementNode(node, ref nvItem, varName, varType, readOnly) == true)
                    bRetVal = true;
            }
            else
            {
                if (CreateStructNodes(node, ref nvItem, readOnly) == true)
                    bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// for the node that is not sequence, struct. that means the current xml node is element
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nvItem"></param>
        /// <param name="varName"></param>
        /// <param name="varType"></param>
        /// <returns></returns>
        private bool CreateElementNode(XmlElement node, ref NameValuePair nvItem, string varName, string varType, bool readOnly)
        {
            bool bRetVal = false;
            try
            {
                string name = "";
                if (varType == "")
                {
                    string type = node.Attributes["type"].Value;
                }

                // A non-empty varName, which is the full dotted path built by the caller, takes
                // precedence over the node's own name attribute.
                if (varName == "")
                {
                    name = node.Attributes["name"].Value;
                }
                else
                {
                    name = varName;
                }

                string value = "";
                try
                {
                    // A missing value attribute is caught and gives false, which GenerateTreeNodes
                    // turns into a failed walk. An empty value still succeeds, but it is later
                    // kept out of the editable list.
                    value = node.Attributes["value"].Value;
                    bRetVal = true;

                }
                catch (Exception)
                {
                    value = "";
                }

                // On failure nvItem is left as the caller built it.
                if (bRetVal == true)
                {
                    nvItem.Name = name;
                    nvItem.Value = value;
                }

            }
            catch (Exception ex)
            {
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// to dermined if the current node is a structure, a sequence or an element. And, call the corresponding function to deal with.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="varName"></param>
        /// <param name="varType"></param>
        /// <returns></returns>
        private bool GenerateTreeNodes(XmlElement node, string varName, string varType, bool readOnly)
        {
            bool bRetVal = false;
            try
            {
                NameValuePair nvListItem = new NameValuePair("", "");

                // Each case builds the item's path. Named tags append "." plus the name attribute;
                // SEQUENCE_ELEMENT, ARRAY_ELEMENT and STRUCT append "[index]" instead.
                switch (node.Name)
                {
                    case "INTERFACE":
                        // An INTERFACE with children is handled like a structure. A childless one
                        // is handled like a single element that carries its own value.
                        if (node.HasChildNodes == true)
                        {
                            nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                            if (CreateStructureNodes(node, ref nvListItem, readOnly) == false)
                                break;
                            bRetVal = true;
                        }
                        else
                        {
                            nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                            if (CreateAnyNode(node, ref nvListItem, "", "", readOnly) == false)
                                break;
                            bRetVal = true;
                        }
                        break;
                    case "CONFIG_ELEMENT_STRUCT":
                        nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                        if (CreateStructureNodes(node, ref nvListItem, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "CONFIG_ELEMENT":
                        nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                        if (CreateAnyNode(node, ref nvListItem, nvListItem.Name, "", readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "CONFIG_ELEMENT_SEQUENCE":
                    case "STRUCT_ELEMENT_SEQUENCE":
                        nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                        if (CreateSequenceNodes(node, ref nvListItem, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "SEQUENCE_LENGTH":
                        // Succeeds without building a name or a value, so this tag is never
                        // registered as editable.
                        bRetVal = true;
                        break;
                    case "SEQUENCE_ELEMENT":
                        nvListItem.Name = varName + "[" + node.Attributes["index"].Value + "]";
                        if (CreateAnyNode(node, ref nvListItem, nvListItem.Name, varType, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                        if (CreateArrayNodes(node, ref nvListItem, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "ARRAY_ELEMENT":
                        nvListItem.Name = varName + "[" + node.Attributes["index"].Value + "]";
                        if (CreateAnyNode(node, ref nvListItem, nvListItem.Name, varType, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "STRUCT":
                        nvListItem.Name = varName + "[" + node.Attributes["index"].Value + "]";
                        if (CreateStructNodes(node, ref nvListItem, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    case "STRUCT_ELEMENT":
                        nvListItem.Name = varName + "." + node.Attributes["name"].Value;
                        if (CreateAnyNode(node, ref nvListItem, nvListItem.Name, varType, readOnly) == false)
                            break;
                        bRetVal = true;
                        break;
                    // Unknown tags return false, and every caller treats false as a failure of the
                    // whole walk.
                    default:
                        break;

                }
                if (bRetVal == true)
                {
                    // An item becomes editable only if it has a non-empty value, is not read-only,
                    // is not a SEQUENCE_LENGTH and does not start with a LINK_TO child. XmlTag
                    // then links it to the element that StartMerge will rewrite.
                    if (nvListItem.Value != "" && readOnly == false)
                    {
                        if (node.HasChildNodes == false || node.FirstChild.Name != "LINK_TO")
                        {
                            if (node.Name != "SEQUENCE_LENGTH")
                            {
                                nvListItem.XmlTag = node;
                                m_xmlNvItemsList.Add(nvListItem);
                            }
                        }
                    }
                    // Read-only registration has no value check, so containers such as structs are
                    // recorded too. Their paths also block pasted pairs with the same name.
                    if (readOnly == true)
                    {
                        m_xmlReadOnlyNvItemsList.Add(nvListItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns true when the dialog is accepted, even if some entries were rejected. Returns
        /// false on cancel or on any exception, with the reason in msg.
        /// </summary>
        public bool StartMerge(ref string msg)
        {

            try
            {
                // Runs first so that sequences already have their pasted lengths when
                // GenerateDataTree lists their elements. Otherwise pasted values for newly added
                // elements would find no target.
                UpdateXmlInstanceForSequenceNodes(m_curXmlInstance, "");

                // Reset so that the read-only filter below uses only paths found in this walk.
                m_xmlReadOnlyNvItemsList.Clear();
                GenerateDataTree(m_curXmlInstance);

                StringBuilder readOnlyData = new StringBuilder();
                //remove read-only items
                if (m_xmlReadOnlyNvItemsList.Count > 0)
                {
                    // Walking backwards keeps indices valid across RemoveAt. Insert(0, ...)
                    // restores the original order in readOnlyData: read-only pairs at indices 1
                    // and 4 are listed as 1, then 4.
                    for (int i = m_dataList.Count - 1; i >= 0 ; i--)
                    {
                        foreach (NameValuePair readOnlyNvItem in m_xmlReadOnlyNvItemsList)
                        {
                            if (m_dataList[i].Name == readOnlyNvItem.Name)
                            {
                                readOnlyData.Insert(0, m_dataList[i].Name + "   " + m_dataList[i].Value + "\r\n");
                                m_dataList.RemoveAt(i);
                                break;
                            }
                        }
                    }

                }


                // Pairs are removed below as they are applied, so the ones left over are exactly
                // the unmatched ones to report.
                m_unmappedClipboardList = m_dataList;
                var nameNodeMapper = new NameNodeMapper(m_xmlNvItemsList, m_dataList);
                // The dialog receives the mapper and the remaining pairs. After OK, the pairs to
                // apply are read back from nameNodeMapper.Candidates, keyed by XML item.
                var dlg = new PasteSelectPopup(nameNodeMapper, m_dataList);                
                dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                var dr = dlg.ShowDialog();

                if (dr == System.Windows.Forms.DialogResult.OK)
                {

                    var Candidates = nameNodeMapper.Candidates;

                    if (Candidates.Count == 0)
                    {
                        m_resultMsg.Append("No data is pasted. \r\n");
                    }
                    else
                    {
                        try
                        {
                            foreach (var item in Candidates.Keys)
                            {
                                string clipboardValue = "";

                                try
                                {
                                    XmlElement xmlnode = item.XmlTag;

                                    // The target element must have type and value attributes, or
                                    // the entry is reported as invalid. min and max are optional.
                                    string type = xmlnode.Attributes["type"].Value;
                                    string defaultValue = xmlnode.Attributes["value"].Value;

                                    string min = "";
                                    string max = "";
                                    // If min exists but max does not, min keeps its value and max
                                    // stays empty.
                                    try
                                    {
                                        min = xmlnode.Attributes["min"].Value;
                                        max = xmlnode.Attributes["max"].Value;
                                    }
                                    catch (Exception)
                                    { }

                                    clipboardValue = Candidates[item].Value;

                                    if (xmlnode.HasAttribute("boolean"))
                                    {
                                        // A boolean attribute of the form "a|b" replaces min and
                                        // max with its two parts, e.g. "off|on" gives min "off"
                                        // and max "on". Any other number of parts leaves them as
                                        // read above.
                                        string def = xmlnode.Attributes["boolean"].Value;
                                        string[] parts = def.Split('|');
                                        if (parts.Length == 2)
                                        {
                                            min = parts[0];
                                            max = parts[1];
                                        }

                                        string newValue="";
                                        // The value attribute receives the pasted text unchanged
                                        // when CheckBaseTypeValue returns false. A true result
                                        // leaves the element as it was.
                                        if (Utils.CheckBaseTypeValue("boolean", type, clipboardValue, ref newValue, defaultValue, min, max) == false)
                                            xmlnode.Attributes["value"].Value = clipboardValue;
                                    }
                                    else
                                    {
                                        string newValue = "";

                                        if (Utils.CheckBaseTypeValue(type, clipboardValue, ref newValue, defaultValue, min, max) == false)
                                            xmlnode.Attributes["value"].Value = clipboardValue;
                                    }
                                }
                                catch (System.Exception exc)
                                {
                                    // An exception from the checks or the write marks only this
                                    // entry as invalid, and the loop goes on with the next
                                    // candidate.
                                    m_resultMsg.Append(item.Name + "   " + clipboardValue + "   (Invalid value!!!)\r\n" + exc.Message + "\r\n");
                                }
                                // Runs after the try, so invalid entries also leave the unmatched
                                // list and are reported only once.
                                m_unmappedClipboardList.Remove(Candidates[item]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure outside the per-item handling stops the remaining
                            // candidates from being applied. Its text goes to msg, not to
                            // ResultMsg.
                            msg += ex.Message + "\r\n" + ex.StackTrace + "\r\n";
                        }

                        // The header goes in front of everything already collected, including
                        // invalid entries from the sequence-length pass.
                        if (m_resultMsg.Length > 0)
                            m_resultMsg.Insert(0, "These data cannot be pasted since they are invalid:\r\n");
                    }

                    // The pairs left here were not applied, not rejected as invalid and not
                    // read-only.
                    if (m_unmappedClipboardList.Count != 0)
                    {
                        m_resultMsg.Append("These data cannot be pasted since cannot find their matched names:\r\n");
                        foreach (var item in m_unmappedClipboardList)
                        {
                            m_resultMsg.Append(item.Name + "   " + item.Value + "\r\n");
                        }
                    }


                    // Read-only pairs were removed before mapping, so they appear only in this
                    // section.
                    if (readOnlyData.Length > 0)
                    {
                        if (m_resultMsg.Length > 0)
                            m_resultMsg.Append("\r\n");

                        m_resultMsg.Append("These data cannot be pasted since they are ready-only:\r\n");
                        m_resultMsg.Append(readOnlyData);
                    }

                    return true;
                }
                else
                {
                    // Cancelling replaces msg, while the exception path below appends to it.
                    msg = "Pasting data is canceled.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg += ex.Message + "\r\n" + ex.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// It is to update the number of sequence nodes based on the sequence length nodes in clipboard list.
        /// It need to be called to update the xml and data tree before going to the step to generate the trees.
        /// If the xml data file is imcompleted based on that in PET, what is described in the PET is still alive and what is not described in PET
        /// will be discarded. For example
        /// PET defines 
        /// Struct1
        ///     SequenceA[2]
        ///     SequenceB[2]
        /// while xml file only desribles.
        /// Struct1
        ///     SequenceA[1]
        /// after round tripping, the file will be represented as
        /// Struct1
        ///     SequenceA[1]
        ///     SequenceB[2]
        /// </summary>
        /// <param name="instance"></param>
        private void UpdateXmlInstanceForSequenceNodes(XmlElement instance, string prefix)
        {
            // A null element ends this branch of the recursion without error.
            if (instance == null)
                return;

            try
            {
                
                // View children are processed with an empty prefix, and the loop below then also
                // runs over the view's own children.
                if (instance.Name == "DATA_VIEW" || instance.Name == "RT_VIEW")
                {
                    foreach (XmlElement child in instance)
                        UpdateXmlInstanceForSequenceNodes(child, "");
                }


                // An INTERFACE starts a new prefix from its own name and drops any prefix passed
                // in.
                if (instance.Name == "INTERFACE")
                    prefix = instance.Attributes["name"].Value;
                // Matched pairs are collected and removed only after the loops, because removing
                // from m_dataList inside the foreach over it would throw
                // InvalidOperationException.
                List<NameValuePair> usedNodes = new List<NameValuePair>();
                foreach (XmlNode child in instance)
                {
                    bool readOnly = false;
                    XmlElement childElem = (XmlElement)child;
                    // A paste attribute with any value lets a readonly element still take a pasted
                    // length.
                    if (childElem.HasAttribute("readonly") == true && childElem.Attributes["readonly"].Value == "true")
                        if (childElem.HasAttribute("paste") == false)
                            readOnly = true;

                    if (child.HasChildNodes == true) // towards the leaf level of the tree
                    {
                        // A child whose first node is LINK_TO takes its value from the pasted pair
                        // whose path is exactly the prefix plus the child's name.
                        if (child.ChildNodes[0].Name == "LINK_TO")
                        {
                            foreach (NameValuePair pair in m_dataList)
                            {
                                string[] words = pair.Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                                string[] parts = prefix.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                                // Paths are compared segment by segment after splitting on '.'.
                                // For example, prefix "I.seq[1]" and pair "I.seq[1].count" give 2
                                // and 3 segments, and they match when the child is named "count".
                                if (words.Length == parts.Length + 1)
                                {
                                    bool found = true;
                                    int k;

                                    for (k = 0; k < parts.Length; k++)
                                    {
                                        if (words[k] != parts[k])
                                        {
                                            found = false;
                                            break;
                                        }
                                    }

                                    if (found == true && words[words.Length - 1] == child.Attributes["name"].Value)
                                    {
                                        try
                                        {
                                            // Here min and max are required as well, and any
                                            // missing attribute lands in the catch below.
                                            string type = child.Attributes["type"].Value;

                                            string defaultValue = child.Attributes["value"].Value;
                                            string min = child.Attributes["min"].Value;
                                            string max = child.Attributes["max"].Value;
                                            string clipboardValue = pair.Value;

                                            string newValue="";
                                            // A read-only match is still added to usedNodes, so
                                            // its pair is removed from the data list without any
                                            // change to the XML.
                                            if (readOnly == false && Utils.CheckBaseTypeValue(type, clipboardValue, ref newValue, defaultValue, min, max) == false)
                                            {
                                                // The sequence is resized from the new length before
                                                // the length node's own value is set.
                                                Utils.XmlInstancePro.UpdataSequenceNodesBasedOnSeqLenNode(newValue, child);
                                                ((XmlElement)child).SetAttribute("value", newValue);
                                            }

                                            usedNodes.Add(pair);
                                            // Only the first matching pair is applied to each
                                            // length node.
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            // The failing pair is not added to usedNodes, so it
                                            // stays in the data list and still goes through
                                            // mapping later.
                                            _logger.Log(LogMsgTypes.Error, LOG_TAG, "This value cannot be pasted:\r\n" + pair.Name + "   " + pair.Value + "\r\nThe reson could be:\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                                            m_resultMsg.Append(pair.Name + "   " + pair.Value + "   (Invalid value!!!)\r\n");
                                            break;
                                        }
                                    }
                                }
                            }
                            continue;
                        }
                        else if (child.Name == "CONFIG_ELEMENT_SEQUENCE" || child.Name == "CONFIG_ELEMENT_ARRAY")
                        {
                            foreach (XmlNode seqNode in child)
                            {
                                if (seqNode.Name == "SEQUENCE_LENGTH")
                                    continue;
                                else if (seqNode.Name == "STRUCT")
                                {
                                    // Each STRUCT gets the prefix "prefix.name[index]", the same
                                    // form GenerateTreeNodes builds for struct members.
                                    UpdateXmlInstanceForSequenceNodes((XmlElement)seqNode, prefix + "." + child.Attributes["name"].Value + "[" + seqNode.Attributes["index"].Value + "]");
                                }
                            }
                        }
                    }
                }
                foreach (NameValuePair pair in usedNodes)
                    m_dataList.Remove(pair);

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so StartMerge continues with whatever length
                // changes were made before the failure.
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "Encountered an issue when pasting data for a xml instance with sequence.\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
    }
}

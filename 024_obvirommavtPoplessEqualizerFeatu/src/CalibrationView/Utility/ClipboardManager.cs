/*
 * Moves calibration values between an XML instance tree and the Windows clipboard as plain text,
 * editing the selected XmlElement in place. DoCopy flattens the selected node into lines of
 * "name<TAB>value" through the recursive CopyValuesFromAXmlNode. DoPaste strips braces from the
 * clipboard text and first tries ParseNameValuePair, whose pairs go to InstanceDataMerger. When no
 * pair matches, it splits the text into bare values and writes them in document order through
 * MergePureData, PasteValuesForInterfaceXmlNode, PasteValuesForXmlNode and
 * PasteValuesForOneDataXmlNode, which share one running offset into the value array. The Clipboard
 * and MessageBox calls of Windows Forms expect to run on an STA UI thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    /// <summary>
    ///     Utility class for handling Copy and Paste
    /// </summary>
    internal class ClipboardManager
    {
        /// <summary>
        ///     logger
        /// </summary>
        private ILogger _logger;

        /// <summary>
        /// Source tag passed to every _logger.Log call made by the paste helpers.
        /// </summary>
        private string LOG_TAG = "ClipboardManager";

        /// <summary>
        ///     Constructor
        /// </summary>
        public ClipboardManager()
        {
            // The shared Logger.Instance, used only for the paste diagnostics below.
            this._logger = Logger.Instance;
        }

        /// <summary>
        ///     Copy the instance data based on the selected xml node
        /// </summary>
        /// <param name="selectedXmlNode">the selected xml node</param>
        public void DoCopy(XmlElement selectedXmlNode)
        {
            // A null selection empties the clipboard, so a later paste cannot pick up stale text
            // from an earlier copy.
            if (selectedXmlNode == null)
            {
                Clipboard.Clear();
                MessageBox.Show("Unable to copy data to clipboard");
                return;
            }

            StringBuilder sb = new StringBuilder();
            // An INTERFACE node prefixes every copied name with its own name attribute plus a dot,
            // e.g. "EQ." for an interface named EQ.
            if (selectedXmlNode.Name == "INTERFACE")
            {
                string moduleName = selectedXmlNode.Attributes["name"].Value + ".";
                this.CopyValuesFromAXmlNode(selectedXmlNode, sb, moduleName);
            }
            else if (selectedXmlNode.Name == "DATA_VIEW" || selectedXmlNode.Name == "RT_VIEW")
            {
                // Each child of a DATA_VIEW or RT_VIEW is cast to XmlElement and copied as its own
                // group, prefixed by its name attribute.
                foreach (XmlElement element in selectedXmlNode.ChildNodes)
                {
                    // Here hide and hideUI must equal "true" exactly, while CopyValuesFromAXmlNode
                    // compares hide case-insensitively.
                    if (element.HasAttribute("hide") && ("true" == element.Attributes["hide"].Value))
                    {
                        continue;
                    }

                    if (element.HasAttribute("hideUI") && ("true" == element.Attributes["hideUI"].Value))
                    {
                        continue;
                    }

                    string prefix = element.Attributes["name"].Value + ".";
                    if (element.HasAttribute("Volume_Step"))
                    {
                        string value = element.Attributes["Volume_Step"].Value;
                        // The Volume_Step attribute is read as hex after dropping its first two
                        // characters, so "0x0A" gives the prefix "Volume_Step_10." in place of the
                        // element name.
                        prefix = "Volume_Step_" + Int32.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber).ToString() + ".";
                    }

                    this.CopyValuesFromAXmlNode(element, sb, prefix);
                }
            }
            else
            {
                //search for the parent interface node and get its name
                string moduleName = "";
                // The walk climbs to the nearest INTERFACE ancestor or stops at the node with no
                // parent; if no INTERFACE is found, moduleName stays empty and lines start with
                // ".".
                XmlNode node = selectedXmlNode.ParentNode;
                while(node.Name != "INTERFACE" && node.ParentNode != null)
                {
                    node = node.ParentNode;
                }
                if (node.Name == "INTERFACE")
                {
                    moduleName = node.Attributes["name"].Value;
                }

                string itemName = selectedXmlNode.Attributes["name"].Value;
                // Only sequence and array nodes produce output in this branch; any other element
                // type leaves sb empty and ends in the "no value" message.
                if (selectedXmlNode.Name == "CONFIG_ELEMENT_SEQUENCE")
                {
                    // The loop starts at index 1, so the sequence's first child is not copied; the
                    // paste side also treats that first child apart, skipping SEQUENCE_LENGTH or
                    // starting at position 1.
                    for (int i = 1; i < selectedXmlNode.ChildNodes.Count; i++)
                    {
                        sb.Append(moduleName + "." + itemName + "[" +
                            selectedXmlNode.ChildNodes[i].Attributes["index"].Value +
                            "]\t" + selectedXmlNode.ChildNodes[i].Attributes["value"].Value + "\r\n");
                    }
                }
                else if (selectedXmlNode.Name == "CONFIG_ELEMENT_ARRAY")
                {
                    // Every array child is copied from index 0 and must carry both index and value
                    // attributes.
                    for (int i = 0; i < selectedXmlNode.ChildNodes.Count; i++)
                    {
                        sb.Append(moduleName + "." + itemName + "[" +
                            selectedXmlNode.ChildNodes[i].Attributes["index"].Value +
                            "]\t" + selectedXmlNode.ChildNodes[i].Attributes["value"].Value + "\r\n");
                    }
                }
            }

            // Every line ends in "\r\n", so a non-empty builder always holds at least one line
            // break to remove.
            if (sb.Length > 0)
            {
                string stringToCopy = sb.ToString();
                // Dropping the trailing break means "A\t1\r\nB\t2\r\n" is copied as
                // "A\t1\r\nB\t2".
                stringToCopy = stringToCopy.Remove(stringToCopy.LastIndexOf("\r\n")); //remove the last return
                // copy=true keeps the text on the clipboard after the program exits, and the call
                // retries up to 5 times with a 2 ms delay if the clipboard is busy.
                Clipboard.SetDataObject(stringToCopy, true, 5, 2);
            }
            else
            {
                Clipboard.Clear();
                MessageBox.Show("There is no value to be copied!");
            }
        }

        /// <summary>
        ///     get all the non-array leaf values from an xml node
        /// </summary>
        /// <param name="curXmlNode">current xml node</param>
        /// <param name="sb">the string builder for output</param>
        /// <param name="prefix">the prefix for this item in a form of 'name1.name2.'</param>
        private void CopyValuesFromAXmlNode(XmlNode curXmlNode, StringBuilder sb, string prefix)
        {
            // Each child is cast to XmlElement; the result is the tab-separated "name<TAB>value"
            // form that ParseNameValuePair reads back on paste.
            foreach (XmlNode node in curXmlNode)
            {
                // Hidden children are skipped together with their whole subtree.
                if (((XmlElement)node).HasAttribute("hide") && node.Attributes["hide"].Value.ToLower() == "true")
                {
                    continue;
                }

                string name;
                // Any child with a value attribute is treated as a leaf and emitted directly,
                // whatever its element name.
                if (((XmlElement)node).HasAttribute("value"))   //leaf node with value
                {
                    name = prefix + node.Attributes["name"].Value;
                    sb.Append(name + "\t" + node.Attributes["value"].Value + "\r\n");
                }
                else if (node.Name == "CONFIG_ELEMENT" || node.Name == "STRUCT_ELEMENT")
                {
                    // A structured element is recursed into only when its first child is not
                    // LINK_TO; otherwise it contributes nothing.
                    if(node.HasChildNodes && node.FirstChild.Name != "LINK_TO" && node.HasChildNodes)
                    {
                        name = prefix + node.Attributes["name"].Value + ".";
                        this.CopyValuesFromAXmlNode(node, sb, name);
                    }
                    continue;
                }
                else if (node.Name == "CONFIG_ELEMENT_ARRAY" || node.Name == "STRUCT_ELEMENT_ARRAY")
                {
                    // Array names get the item index appended, e.g. prefix "EQ.", array "Gain",
                    // item index 2, value 5 gives "EQ.Gain[2]\t5".
                    name = prefix + node.Attributes["name"].Value;
                    foreach (XmlNode item in node)  //item should be CONFIG_ELEMENT_ARRAY_ITEM
                    {
                        // A childless item is a leaf: it is emitted only if it has a value, while
                        // an item with children recurses with a prefix such as "EQ.Gain[2].".
                        if (item.HasChildNodes == false)
                        {
                            if (((XmlElement)item).HasAttribute("value"))
                            {
                                sb.Append(name + "[" + item.Attributes["index"].Value + "]" + "\t" + item.Attributes["value"].Value + "\r\n");
                            }
                            continue;
                        }

                        string newPrefix = name + "[" + item.Attributes["index"].Value + "].";
                        CopyValuesFromAXmlNode(item, sb, newPrefix);
                    }
                }
                else if (node.Name == "CONFIG_ELEMENT_SEQUENCE" || node.Name == "STRUCT_ELEMENT_SEQUENCE")
                {
                    name = prefix + node.Attributes["name"].Value;
                    foreach (XmlNode item in node)      //item should be CONFIG_ELEMENT_SEQUENCE_ITEM
                    {
                        // The SEQUENCE_LENGTH child is skipped, so only the items themselves are
                        // copied.
                        if (item.Name == "SEQUENCE_LENGTH")
                        {
                            continue;
                        }

                        if (item.HasChildNodes == false)
                        {
                            if (((XmlElement)item).HasAttribute("value"))
                            {
                                sb.Append(name + "[" + item.Attributes["index"].Value + "]" + "\t" + item.Attributes["value"].Value + "\r\n");
                            }
                            continue;
                        }

                        string newPrefix = name + "[" + item.Attributes["index"].Value + "].";
                        CopyValuesFromAXmlNode(item, sb, newPrefix);
                    }
                }
            } //end foreach

        }

        /// <summary>
        ///     Merge the instance data into the selected xml node
        /// </summary>
        /// <param name="selectedXmlNode">the selected xml node</param>
        /// <param name="msg">the message to return</param>
        /// <returns>true if merge successfully; otherwise, return false</returns>
        /// <exception cref="Exception">throw an exception if the parameter is incorrect</exception>
        public bool DoPaste(XmlElement selectedXmlNode, ref string msg)
        {
            // Returning true here reports success without touching the node.
            if (Clipboard.GetText() == null)
            {
                return true;
            }

            try
            {
                XmlElement curXmlNode = selectedXmlNode;

                // 1. parse the paste values
                string pasteString = Clipboard.GetText();
                // Braces are removed before either parse, so "{1,2,3}" is handled like "1,2,3".
                pasteString = Regex.Replace(pasteString, @"{|}", ""); //remove {}
                List<NameValuePair> pValuesWithName = null;
                string[] pValuesOnly = null;
                // Any exception from the named parse is swallowed; the code then falls through to
                // the bare-value path.
                try
                {
                    pValuesWithName = this.ParseNameValuePair(pasteString);
                }
                catch (Exception ex) {
                }
                // The bare-value path runs when no line matched the name/value pattern.
                if (pValuesWithName == null || pValuesWithName.Count == 0)
                {
                    // All spaces and tabs are removed first, so "1, 2" and "1,2" split alike.
                    pasteString = Regex.Replace(pasteString, " +|\t+", "");
                    // if there is comma ','
                    if (pasteString.Contains(","))
                    {
                        // Line breaks are dropped before a comma split, so values may span lines;
                        // comma wins over semicolon, and both win over line breaks.
                        pasteString = Regex.Replace(pasteString, @"\r+|\n+", "");
                        pValuesOnly = pasteString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // if there is semi-colon ';'
                    else if (pasteString.Contains(";"))
                    {
                        pasteString = Regex.Replace(pasteString, @"\r+|\n+", "");
                        pValuesOnly = pasteString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // if there is \r\n
                    else if (pasteString.Contains("\r\n"))
                    {
                        // Splitting on '\r' and '\n' with RemoveEmptyEntries yields one value per
                        // non-empty line.
                        pValuesOnly = pasteString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        // A single value with none of the three delimiters is rejected with this
                        // message.
                        msg = "The pasted values: \r\n" + pasteString +
                               "\r\n are not in correct format. Only delimiters ',' ';' and new line are acceptable.";
                        return false;
                    }

                    // call process to set the pasted value to the current xml node and its children
                    if (!this.MergePureData(curXmlNode, pValuesOnly))
                    {
                        // MergePureData returns false only on the INTERFACE path, when a leaf or
                        // array runs out of pasted values.
                        msg = "Failed to paste data completely - The number of pasted values does not match this structure.";
                        return false;
                    }
                    return true;
                }
                else
                {
                    // The merger matches pasted names to nodes; its ResultMsg replaces msg only on
                    // success, and a failure keeps whatever StartMerge wrote into msg.
                    InstanceDataMerger merger = new InstanceDataMerger(curXmlNode, pValuesWithName);
                    if (merger.StartMerge(ref msg) == true)
                    {
                        msg = merger.ResultMsg.ToString();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing attribute in the XML walk, is rethrown as a
                // plain Exception whose message carries the inner message and stack trace.
                throw new Exception("Failed to paste data.\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        ///     parse name value pair from a string
        /// </summary>
        /// <param name="text">the input string</param>
        /// <returns>value pairs</returns>
        private List<NameValuePair> ParseNameValuePair(string text)
        {
            // Only "\r\n" splits lines, so text separated by bare "\n" is one line and yields at
            // most its first pair.
            string[] linesArray = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<NameValuePair> nameValuePairs = new List<NameValuePair>();
            foreach (string str in linesArray)
            {
                // Runs of spaces become tabs, so the separator class in the pattern sees tabs and
                // the pair can still match.
                string newStr = Regex.Replace(str, @" +", "\t");
                // The name must start with a letter and may hold letters, digits, '_', '.', '['
                // and ']'. The value is an optional run of '-' followed by hex digits, 'x' or the
                // letters of true/false, matched case-insensitively. For example "EQ.Gain[2] =
                // 0x1F" gives name "EQ.Gain[2]" and value "0x1F".
                Regex rgdef = new Regex(@"^([a-zA-Z][a-zA-Z0-9_.\[\]]*)[ \t,\;\=]+(\-*[abcdefxtruls0-9]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                Match m = rgdef.Match(newStr);
                // Lines that do not match, and pairs whose construction throws, are dropped
                // without any message.
                if (m.Success == true)
                {
                    try
                    {
                        NameValuePair pair = new NameValuePair(m.Groups[1].Value, m.Groups[2].Value);
                        nameValuePairs.Add(pair);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            // An empty list makes DoPaste fall back to bare values.
            return nameValuePairs;
        }

        /// <summary>
        ///     Use pure pValues without names to fill the curXmlNode and its children
        /// </summary>
        /// <param name="curXmlNode">the current xml node</param>
        /// <param name="pValues">the pure pValues</param>
        private bool MergePureData(XmlElement curXmlNode, string[] pValues)
        {
            string msg = pValues.Length.ToString();

            // if it is a interface node
            if (curXmlNode.Name == "INTERFACE")
            {
                // An INTERFACE node is filled from value 0 by walking its whole subtree in
                // document order.
                return this.PasteValuesForInterfaceXmlNode(curXmlNode, pValues, 0);
            }

            // realvalueStartPos is the index of the next child to write; it advances once per
            // pasted value.
            int realvalueStartPos = 0;

            int times = 0;
            // for the SEQUENCE ELEMENT, get the first item as the length
            if (curXmlNode.Name == "CONFIG_ELEMENT_SEQUENCE")
            {
                // A sequence with both linkto and times also resizes the sibling named by linkto.
                // Its new length is the pasted count scaled by times, e.g. 8 values with times
                // "1/2" give 4.
                if (curXmlNode.HasAttribute("linkto") && curXmlNode.HasAttribute("times"))
                {
                    string attrValue = curXmlNode.Attributes["times"].Value;
                    // The boolean result is ignored, so a non-exact division still uses the
                    // rounded-up count.
                    this.GetValueByTimes(pValues.Length.ToString(), attrValue, ref times);

                    XmlElement parentXmlNode = (XmlElement) curXmlNode.ParentNode;
                    XmlElement associatedSeqXmlNode = null;
                    if (parentXmlNode != null)
                    {
                        for (int i = 0; i < parentXmlNode.ChildNodes.Count; i++)
                        {
                            // Every sibling is expected to have a name attribute; the first one
                            // whose name equals linkto is taken.
                            if (parentXmlNode.ChildNodes[i].Attributes["name"].Value == curXmlNode.Attributes["linkto"].Value) //get the associated Seq elem
                            {
                                associatedSeqXmlNode = (XmlElement)parentXmlNode.ChildNodes[i];
                                break;
                            }
                        }
                    }
                    if (associatedSeqXmlNode != null)
                    {
                        Utils.XmlInstancePro.UpdateOneAssociatedSeqNode(associatedSeqXmlNode, times, "");
                    }
                }

                // Position 1 skips the sequence's first child, so the first pasted value goes to
                // the second child.
                realvalueStartPos = 1;      
            }

            //
            // Assign pasted value to the XMLNodes
            //
            int j;
            for (j = 0; j < pValues.Length; j++)
            {
                // Extra pasted values beyond the last child are dropped without error.
                if (curXmlNode.ChildNodes.Count <= realvalueStartPos)
                {
                    break;
                }

                // A readonly child keeps its value but still consumes one pasted value, which
                // keeps later values aligned.
                if (!((XmlElement)curXmlNode.ChildNodes[realvalueStartPos]).HasAttribute("readonly"))
                {
                    ((XmlElement)curXmlNode.ChildNodes[realvalueStartPos]).SetAttribute("value", pValues[j]);
                }
                realvalueStartPos++;
            }
            // This path reports success even when fewer values than children were pasted; the
            // remaining children keep their old values.
            return true;
        }

        /// <summary>
        ///     Use value without names to fill the curXmlNode as Interface node logic.
        ///     Only be used by MergePureData function.
        /// </summary>
        /// <param name="curXmlNode">the current Xml Node</param>
        /// <param name="pValues">the pasted pure values</param>
        /// <param name="offset">the start position</param>
        /// <returns>true: success; false: failed</returns>
        private bool PasteValuesForInterfaceXmlNode(XmlNode curXmlNode, string[] pValues, int offset)
        {
            // offset is passed by value here but by reference below, so all child calls advance
            // one shared position.
            foreach (XmlNode node in curXmlNode)
            {
                if (this.PasteValuesForXmlNode(node, pValues, ref offset) == false)
                {
                    return false;
                }
            }

            // Surplus values are only logged, and the paste still succeeds.
            if (offset < pValues.Length)
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "The copied data contain more data than the structure. Only part of them are pasted.", _logger.MainLogControlId);
            }

            return true;
        }

        /// <summary>
        ///     Common function to assign the value to a xml node leaf or a whole sub-tree (instance node, array item node or sequence item node.
        ///     Only be used by MergePureData function.
        /// </summary>
        /// <param name="curXmlNode">the current Xml Node</param>
        /// <param name="pValues">the pasted pure values</param>
        /// <param name="offset">the start position</param>
        /// <returns>true: success; false: failed</returns>
        private bool PasteValuesForXmlNode(XmlNode curXmlNode, string[] pValues, ref int offset)
        {
            // Each call consumes values from offset in document order and returns false as soon as
            // a leaf finds none left.
            if (curXmlNode.Name == "CONFIG_ELEMENT" || curXmlNode.Name == "STRUCT_ELEMENT")  //instance or struct node
            {
                if (((XmlElement)curXmlNode).HasAttribute("value"))  //leaf node
                {
                    // A readonly leaf skips one value without writing, so the following fields
                    // still line up with the pasted list.
                    if (((XmlElement)curXmlNode).HasAttribute("readonly"))
                    {
                        offset++;
                        return true;
                    }
                    else
                    {
                        if(this.PasteValuesForOneDataXmlNode(curXmlNode, pValues, ref offset) == false)
                        {
                            return false;
                        }
                    }
                }
                else if(curXmlNode.HasChildNodes && curXmlNode.FirstChild.Name != "LINK_TO") //array item could have no children
                {
                    foreach (XmlNode node in curXmlNode)
                    {
                        if (this.PasteValuesForXmlNode(node, pValues, ref offset) == false)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (curXmlNode.Name == "CONFIG_ELEMENT_ARRAY" || curXmlNode.Name == "STRUCT")    //CONFIG_ELEMENT_ARRAY or STRUCT
            {
                // Before anything is written, the remaining values must cover at least the direct
                // children; e.g. 5 values at offset 3 against 4 items fails, because 2 < 4.
                if ((pValues.Length - offset) < curXmlNode.ChildNodes.Count)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    int itemIndex = 0;
                    foreach (string pasted in pValues)
                    {
                        stringBuilder.Append("pasted[" + itemIndex.ToString() + "] = " + pasted + ";\r\n");
                        itemIndex++;
                    }
                    // The log holds the parent's XML and every pasted value as "pasted[i] = v;" to
                    // show the mismatch.
                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "Failed to paste data --2.\r\n" + curXmlNode.ParentNode.OuterXml.ToString()
                                + "\r\nPasted data are: \r\n" + stringBuilder.ToString());
                    return false;
                }

                foreach (XmlNode node in curXmlNode)
                {
                    // An item with children is an array of structures and is filled recursively.
                    if (node.HasChildNodes)  //array of structures
                    {
                        if (this.PasteValuesForXmlNode(node, pValues, ref offset) == true)  //continue to paste for item
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else  //array of leaf, include readonly ones, the assumption is make readonly item as the last one
                    {
                        // readonly is read from the array node itself, so when the array carries
                        // it every leaf item consumes a value without being written.
                        if (((XmlElement)curXmlNode).HasAttribute("readonly"))
                        {
                            offset++;
                        }
                        else
                        {
                            if (this.PasteValuesForOneDataXmlNode(node, pValues, ref offset) == false)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (curXmlNode.Name == "CONFIG_ELEMENT_SEQUENCE")   //CONFIG_ELEMENT_SEQUENCE
            {
                // A sequence gets no up-front count check; a shortage is caught when a leaf runs
                // out of values.
                foreach (XmlNode node in curXmlNode)
                {
                    // The length child is not filled from pasted values.
                    if (node.Name == "SEQUENCE_LENGTH")
                    {
                        continue;
                    }

                    if (node.HasChildNodes)  //sequence of structures
                    {
                        if (this.PasteValuesForXmlNode(node, pValues, ref offset) == true)  //continue to paste for item
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else  //need to handle the readonly
                    {
                        if (((XmlElement)curXmlNode).HasAttribute("readonly"))
                        {
                            offset++;
                        }
                        else
                        {
                            if(this.PasteValuesForOneDataXmlNode(node, pValues, ref offset) == false)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Node names not handled above consume no values and count as success.
            return true;
        }

        /// <summary>
        ///     Assign pasted value to the xml node leaf
        /// </summary>
        /// <param name="curXmlNode">the current Xml Node</param>
        /// <param name="pValues">the pasted pure values</param>
        /// <param name="offset">the start position</param>
        /// <returns>true: success; false: failed</returns>
        private bool PasteValuesForOneDataXmlNode(XmlNode curXmlNode, string[] pValues, ref int offset)
        {
            // Running past the end of the values means the structure needs more values than were
            // pasted.
            if (offset >= pValues.Length)
            {
                StringBuilder stringBuilder = new StringBuilder();
                int itemIndex = 0;
                foreach (string pasted in pValues)
                {
                    stringBuilder.Append("pasted[" + itemIndex.ToString() + "] = " + pasted + ";\r\n");
                    itemIndex++;
                }

                XmlNode moduleNode = curXmlNode;
                // The log reports the enclosing INTERFACE, or the topmost ancestor if there is
                // none.
                while (moduleNode.ParentNode != null && moduleNode.Name != "INTERFACE")
                {
                    moduleNode = moduleNode.ParentNode;
                }
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "Failed to paste data --1.\r\n" + moduleNode.OuterXml.ToString()
                            + "\r\nPasted data are: \r\n" + stringBuilder.ToString());
                return false;
            }

            // size and type are read without a guard, so a missing one throws out of this method
            // and DoPaste wraps the error.
            string size = curXmlNode.Attributes["size"].Value;
            string type = curXmlNode.Attributes["type"].Value;
            string convError = "";
            string minVal = "";
            string maxVal = "";

            // min and max are optional; if min is missing both stay empty, and if only max is
            // missing min is kept.
            try
            {
                minVal = curXmlNode.Attributes["min"].Value;
                maxVal = curXmlNode.Attributes["max"].Value;
            }
            catch (Exception ex)
            {
                // do nothing
            }

            string value;

            try
            {
                value = curXmlNode.Attributes["value"].Value;
                // The value attribute is changed only when Utils.CheckBaseTypeValue returns false,
                // with convError as its output.
                if (Utils.CheckBaseTypeValue(type, pValues[offset], ref convError, value, minVal, maxVal) == false)
                {
                    // A node with children is passed to the sequence updater with convError before
                    // the value is written.
                    if (curXmlNode.HasChildNodes)
                    {
                        Utils.XmlInstancePro.UpdataSequenceNodesBasedOnSeqLenNode(convError, curXmlNode);
                    }

                    // With no text from the check, the pasted text is written as is, except that a
                    // 0x prefix is turned to decimal, e.g. "0x1F" becomes "31".
                    if (convError == "")
                    {
                        convError = pValues[offset];
                        if (convError.StartsWith("0x"))
                        {
                            convError = convError.Substring(2);
                            convError = Int32.Parse(convError, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                    }
                    ((XmlElement)curXmlNode).SetAttribute("value", convError);
                }
            }
            catch (Exception ex)
            {
                // do nothing
            }

            // The offset advances even when nothing was written, so one pasted value is always
            // consumed per leaf.
            offset++;
            return true;
        }

        /// <summary>
        ///     get the computed value by times
        /// </summary>
        /// <param name="value">value without the times</param>
        /// <param name="times">the times. one of: "4", "1/4", "1/2"</param>
        /// <param name="output">the value with the times</param>
        /// <returns>true: succeed, false: failed</returns>
        private bool GetValueByTimes(string value, string times, ref int output)
        {
            // The input count may be decimal or 0x hex; a malformed one throws from Int32.Parse.
            int valueInt = 0;
            if (value.StartsWith("0x"))     //0x
            {
                value = value.Substring(2);
                valueInt = Int32.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                valueInt = Int32.Parse(value);
            }

            
            if (!times.Contains("/"))       // contains no "/"
            {
                // A whole-number times multiplies directly, e.g. 3 with "4" gives 12.
                output = valueInt * Int32.Parse(times);
            }
            else
            {
                // The pattern is not anchored, so any text holding digits/digits takes this
                // branch.
                Regex rgdef = new Regex(@"[0-9]+/[0-9]+");
                if (rgdef.IsMatch(times))   // contains "/" and route is "a/b"
                {
                    string[] tmp = times.Split(new char[] { '/' });
                    valueInt *= Int32.Parse(tmp[0]);
                    // Numerator first, then division: 7 with "1/2" gives 7*1 = 7, and 7 % 2 = 1,
                    // so output is 4 and the result is false.
                    if (valueInt % Int32.Parse(tmp[1]) != 0)    // round latter
                    {
                        output = (valueInt / Int32.Parse(tmp[1])) + 1;
                        return false;
                    }
                    output = valueInt / Int32.Parse(tmp[1]);
                }
                else
                {
                    // With a '/' but no digits/digits form, output is left unchanged and false is
                    // returned.
                    return false;       // route is not "a/b"
                }
            }

            return true;
        }


    }// end class
}

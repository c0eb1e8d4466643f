using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using System.Text.RegularExpressions;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// This class manages the copy\paste action. It copies and converts the existing data into Clip board.
    /// It takes care of the pasted data and returns whether the pasting was success and the resulting data.
    /// </summary>
    public class ClipboardManager
    {   
        #region Private Data Members
        private const String LOG_TAG = "ClipBoardManager";
        private ILogger m_logger = null;
        #endregion //Private Data Members


        public ClipboardManager()
        {
            //initialize the logger
            m_logger = Logger.Instance;
        }

        /// <summary>
        /// Convert the model into a tab-separated string and copies to the clipboard.
        /// </summary>
        /// <param name="model">The BaseTreeViewModel need to be converted.</param>
        /// <param name="copyOnlyBasic">Only Basic Config Items should be copied.</param>
        public void DoCopy(BaseTreeViewModel model, bool copyOnlyBasic = false)
        {
            if(model == null)
            {
                // The clipboard is cleared here and when nothing is found, so an earlier copy from
                // another source cannot be pasted by mistake.
                Clipboard.Clear();
                MessageBox.Show("Unable to copy data to clipboard");
                return;
            }
            //get the selected child list from model
            IList<NameValuePair> childList = new List<NameValuePair>();
            // Output uses one "name<TAB>value" line per pair, e.g. pairs (a,1) and (b,2) give
            // "a\t1\r\nb\t2" once the trailing line break is removed.
            model.AddNameValuePairsToList(childList, copyOnlyBasic, String.Empty);

            if (childList.Count > 0)
            {
                //join and write to a string
                StringBuilder sb = new StringBuilder();
                foreach (NameValuePair item in childList)
                {
                    sb.Append(item.Name + "\t" + item.Value + "\r\n");
                }
                //remove the last line break
                string itemString = sb.ToString();
                itemString = itemString.Remove(itemString.LastIndexOf("\r\n"));    // No Need to Try-Catch as .LastIndexOf always returns a valid int!

                //add the data to the clipboard
                try
                {
                    // Passing true keeps the data on the clipboard after the application exits.
                    // Failures are only logged, with no message to the user.
                    Clipboard.SetDataObject(itemString, true);
                }
                catch (Exception ex)
                {
                    m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Encountered Exception while Copying Data to Clipboard.Exception = " + ex.Message);
                }
            }
            else
            {
                // Clear the Clipboard in-order to make sure that it does not have data from some other source!
                Clipboard.Clear();
                MessageBox.Show("There is no value to be copied!");
            }
        }

        /// <summary>
        /// Reads the data from the clipboard, merge\replace to the model.
        /// </summary>
        /// <param name="model">The BaseTreeViewModel we need to replace the data to.</param>
        /// <param name="msg">The msg of whether the paste was success. we expect msg to be empty if the paste success.</param>
        /// <param name="pasteOnlyBasic">Should only Basic Config items Be Pasted.</param>
        /// <returns>true if paste succeed; false if there is any error.</returns>
        public bool DoPaste(BaseTreeViewModel model, ref string msg, bool pasteOnlyBasic = false)
        {
            //get the data from clipboard
            String origText = Clipboard.GetText();
            if (origText == null) //nothing to paste, just return
            {
                return true;
            }

            try
            {
                //remove the unneeded string
                origText = Regex.Replace(origText, @"{|}", "");

                List<NameValuePair> pastedNameValuePairs = null;
                String[] rawData = null;
                
                try
                {
                    // Any parse exception is swallowed and treated as "no pairs", which sends the
                    // text down the plain-values path.
                    pastedNameValuePairs = ParseNameValuePair(origText);   
                }catch(Exception)
                {
                    //  nothing to merge, try see if it's a pure data
                }

                if (pastedNameValuePairs == null || pastedNameValuePairs.Count == 0)
                {
                    // remove the empty space at the beginning of each line.
                    origText = Regex.Replace(origText, @" +|\t+", "");

                    // Delimiter precedence is comma, then semicolon, then CRLF. A single value
                    // with no delimiter and no line break is rejected.
                    if (origText.Contains(","))
                    {
                        // Removing the New Line, because Script would treat it as '1' (See ScriptUtility.EvaluateLogicExpression()).
                        origText = Regex.Replace(origText, @"\r+|\n+", "");
                        rawData = origText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else if (origText.Contains(";"))
                    {
                        // Removing the New Line, because Script would treat it as '1' (See ScriptUtility.EvaluateLogicExpression()).
                        origText = Regex.Replace(origText, @"\r+|\n+", "");
                        rawData = origText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else if (origText.Contains("\r\n"))
                    {
                        rawData = origText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        msg = "The pasted values: \r\n" + origText + "\r\n are not in correct format. Only delimiters ',' ';' and new line are acceptable.";
                        return false;
                    }
                    if (!MergePureData(model, rawData))
                    {
                        msg = "Failed to paste data completely - The number of pasted values does not match this structure.";
                        return false;
                    }
                    return true;
                }

                InstanceDataMerger merger = new InstanceDataMerger(model, pastedNameValuePairs);
                // On failure, msg keeps whatever StartMerge wrote into it.
                if (merger.StartMerge(pasteOnlyBasic, ref msg))
                {
                    msg = merger.ResultMsg.ToString();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception whose text carries the inner
                // message and stack trace.
                throw new Exception("Failed to paste data.\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Parse the paste data and convert it into an list of NameValuePairs
        /// </summary>
        /// <param name="text">The raw string data from the clipboard. e.g. name1=value1\r\n name2=value2\r\n</param>
        /// <returns>A list of NameValuePair </returns>
        private List<NameValuePair> ParseNameValuePair(string text)
        {
            String[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            
            List<NameValuePair> result = new List<NameValuePair>();

            // A name starts with a letter and may contain letters, digits, '_', '.', '[' and ']'.
            // It is followed by separators (space, tab, ',', ';' or '='), then a value with
            // optional leading '-'. Example: "gain=-3" gives ("gain", "-3").
            Regex oneLineNameValuePairRegex = new Regex(@"^([a-zA-Z][a-zA-Z0-9_.\[\]]*)[ \t,\;\=]+(\-*[abcdefxtruls0-9.]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            
            foreach(string line in lines)
            {
                // Runs of spaces become a tab first so both separators match the same way. Lines
                // that do not match are silently skipped.
                String trimedLine= Regex.Replace(line, " +", "\t");

                Match mach = oneLineNameValuePairRegex.Match(trimedLine);
                if(mach.Success)
                {
                    try
                    {
                        NameValuePair p = new NameValuePair(mach.Groups[1].Value, mach.Groups[2].Value, null);
                        result.Add(p);
                    }
                    catch (Exception) // Ignore the current NameValuePair and move onto the next one!
                    { }
                }
            }
            return result;
        }

        /// <summary>
        /// Pause the raw data into current structure. 
        /// </summary>
        /// <param name="curModel">The parent model that is to be pasted.</param>
        /// <param name="pValues">The raw data.</param>
        private bool MergePureData(BaseTreeViewModel curModel, string[] pValues)
        {
            // The interface node's direct children are pasted one after another with a shared
            // offset. The remaining-values check below is not applied at this level.
            if (curModel is InterfaceTreeViewModel)   // handling the extra layer of the current InstanceTreeViewModel adding in an extra layer (See AddExpansionNode() of InterfaceTreeViewModel)!
            {   
                return PasteValuesForInterfaceXmlNode(curModel, pValues, 0);
            }
            int offset = 0;
            return PasteValuesForXmlNode(curModel, pValues, ref offset);
        }

        /// <summary>
        /// Special Case for paste the data into interface node
        /// </summary>
        /// <param name="curModel">current node</param>
        /// <param name="pValues">pasted value</param>
        /// <param name="offset">the starting offset</param>
        private bool PasteValuesForInterfaceXmlNode(BaseTreeViewModel curModel, string[] pValues, int offset)
        {
            foreach (BaseTreeViewModel node in curModel.ChildNodes)
            {
                if (!PasteValuesForXmlNode(node, pValues, ref offset))
                {
                    return false;
                }
            }

            // Leftover values are logged but the paste still counts as successful.
            if (offset < pValues.Length)
            {
                m_logger.Log(LogMsgTypes.Error, LOG_TAG, "The copied data contain more data than the structure. Only part of them are pasted.");
            }

            return true;
        }

        /// <summary>
        /// The recursive function paste the raw data into current structure. 
        /// </summary>
        /// <param name="curModel">The parent node that is to be pasted.</param>
        /// <param name="pValues">The raw data.</param>
        /// <param name="offset">The current starting point of the pasted data.</param>
        private bool PasteValuesForXmlNode(BaseTreeViewModel curModel, string[] pValues, ref int offset)
        {
            // Values are used depth-first in tree order. A read-only element takes up one value
            // without being written, so later values stay aligned.
            if (curModel is ConfigElementTreeViewModel)
            {
                if ((curModel as ConfigElementTreeViewModel).IsReadOnly)
                {
                    offset++;
                    return true;
                }

                ConfigElementTreeViewModel curNode = (ConfigElementTreeViewModel)curModel;
                if (!PasteValuesForOneDataXmlNode(curNode, pValues, ref offset))
                {
                    return false;
                }
            }
            else
            {
                // Fails when fewer values remain than this node has direct children. Values
                // already written by earlier nodes stay written.
                if (pValues.Length - offset < curModel.ChildNodes.Count)
                {
                    m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Failed to paste data completely.");
                    return false;
                }
                foreach (BaseTreeViewModel node in curModel.ChildNodes)
                {
                    // A childless node that is not a config element uses up no value.
                    if (node.ChildNodes.Count > 0)
                    {
                        if(!PasteValuesForXmlNode(node, pValues, ref offset))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (node is ConfigElementTreeViewModel)
                        {
                            if ((node as ConfigElementTreeViewModel).IsReadOnly)
                            {
                                offset++;
                                continue;
                            }
                            ConfigElementTreeViewModel aNode = (ConfigElementTreeViewModel)node;
                            if (!PasteValuesForOneDataXmlNode(aNode, pValues, ref offset))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Paste the data for just one ConfigElementTreeViewModel. 
        /// </summary>
        /// <param name="curNode">the node that the single value is to be pasted.</param>
        /// <param name="pValues">The raw data.</param>
        /// <param name="offset">The current starting point of the pasted data.</param>
        /// <returns></returns>
        private bool PasteValuesForOneDataXmlNode(ConfigElementTreeViewModel curNode, string[] pValues, ref int offset)
        {
            if (offset >= pValues.Length)
            {
                m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Failed to paste data - The number of pasted values does not match this structure.");
                return false;
            }
            try
            {
              // A value the element rejects is dropped silently, and the offset still advances so
              // the following elements get their own values.
              curNode.SetValue(pValues[offset]);
            }
            catch (Exception)
            {

            }
            offset++;
            return true;
        } 
       

    }
}

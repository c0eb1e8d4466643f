/*
 * Copies a tree view model's values to the system clipboard as text and pastes clipboard text back
 * into a model. DoCopy lets the model write its entries into a StringBuilder and places the result
 * on the clipboard. DoPaste first tries to read the text as lines of name and value. When at least
 * one line parses, name matching is handed to InstanceDataMerger. Otherwise the text is treated as
 * a plain list of values split on commas, semicolons or line breaks, and the values are written by
 * position into data nodes in tree order, with one offset threaded by ref through the recursive
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using AVTHelper;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
	public class ClipboardManager
	{
        #region Private Data Members

        private const string LOG_TAG = "ClipBoardManager"; 
        private ILogger m_logger;

        #endregion Private Data Members 

        #region Constructors

        public ClipboardManager()
        {
            m_logger = Logger.Instance;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Do copy
        /// </summary>
        public void DoCopy(GenericTreeViewModel model, bool copyOnlyBasic = false)
        {
            // The clipboard is cleared as well as the user being warned, so no earlier content is
            // left there to be pasted later.
            if (model == null)
            {
                Clipboard.Clear();
                MessageBox.Show("Unable to copy data to clipboard");
                return;
            }

            StringBuilder builder = new StringBuilder();
            // The model decides what goes into the builder; copyOnlyBasic is passed through
            // unchanged.
            model.DoCopy(builder, copyOnlyBasic);

            if (builder.Length > 0)
            {
                string msg = builder.ToString();
                // Cuts everything from the last AVTCommon.NEWLINE onward, so the line break after
                // the final entry is not copied; the text is expected to contain at least one
                // AVTCommon.NEWLINE.
                msg = msg.Remove(msg.LastIndexOf(AVTCommon.NEWLINE));

                try
                {
                    // Passing true asks the clipboard to keep the data after the application
                    // exits; a failure is only logged, and no message is shown to the user.
                    Clipboard.SetDataObject(msg, true);
                }
                catch (Exception ex)
                {
                    m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Encountered Exception while Copying Data to Clipboard." + "Exception = " + ex.Message);
                }
            }
            else
            {
                Clipboard.Clear();
                MessageBox.Show("There is no value to be copied!");
            }
        }


        public bool DoPaste(GenericTreeViewModel model, ref string msg, bool pasteOnlyBasic = false)
        {
            // With no text there is nothing to merge, and this counts as success with msg left
            // unchanged.
            if (Clipboard.GetText() == null)
                return true;

            try
            {
                string text = Clipboard.GetText();
                // Braces are removed before either parse mode runs, so "{1, 2, 3}" is handled the
                // same as "1, 2, 3".
                text = System.Text.RegularExpressions.Regex.Replace(text, "{|}", "");

                List<NameValuePair> nvList = null;
                try
                {
                    // A parse failure is swallowed on purpose: a null or empty list sends the text
                    // down the pure-value path below.
                    nvList = ParseNameValuePair(text);
                }
                catch (Exception)
                {
                }

                // it is not a list of Name Value Pairs. It is pure values
                if (nvList == null || nvList.Count == 0)
                {
                    // All spaces and tabs are removed, so a value with inner spaces loses them:
                    // "1, 2, 3" becomes "1,2,3".
                    text = Regex.Replace(text, " +|\\t+", "");
                   
                    string[] pValues = null;
                    // Delimiters are tried in a fixed priority: comma, then semicolon, then line
                    // break. With commas present, line breaks are stripped first, so "1,2,3"
                    // yields the three values "1", "2" and "3".
                    if(text.Contains(","))
                    {
                        text = Regex.Replace(text, @"\r+|\n+", "");
                        pValues = text.Split(new char[] { ',' },
                                                     StringSplitOptions.RemoveEmptyEntries);
                    }
                    else if (text.Contains(";"))
                    {
                        text = Regex.Replace(text, @"\r+|\n+", "");
                        pValues = text.Split(new char[] { ';' },
                                                     StringSplitOptions.RemoveEmptyEntries);
                    }
                    else if (text.Contains(AVTCommon.NEWLINE))
                    {
                        // Splits on each '\r' and '\n' separately; empty entries are dropped, so a
                        // CRLF pair leaves no blank value between lines.
                        pValues = text.Split(new char[] { '\r', '\n' }, 
                                                    StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        // A single value with no delimiter, such as "5", reaches this branch and
                        // is rejected rather than pasted.
                        msg = "The pasted values: " + AVTCommon.NEWLINE + text + AVTCommon.NEWLINE +  " are not in correct format. " +
                            "Only delimiters ',' ';' and new line are acceptable.";
                        return false;
                    }

                    if (!MergePureData(model, pValues))
                    {
                        msg = "Failed to paste data completely - The number of pasted values does not match this structure.";
                        return false;
                    }
                    return true;
                }

                // msg is passed by ref so the merger can add exception text. On success it is
                // replaced by the merger's report of invalid and unmatched entries.
                InstanceDataMerger merger = new InstanceDataMerger(model, nvList);                
                if (merger.StartMerge(pasteOnlyBasic, ref msg))
                {
                    msg = merger.ResultMsg.ToString();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception whose message carries the original
                // message and stack trace.
                throw new Exception("Failed to paste data."  + AVTCommon.NEWLINE + ex.Message + AVTCommon.NEWLINE + ex.StackTrace);
            }
        } 

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// An example of the Name/Value Pair folowing as below:
        /// >2105-28683-5 A530> getclip
        /// rup.is_prepared = 0
        /// print_verbosity = 0
        /// en_log_to_diag = 0
        /// assert_type = 0x0
        /// enable_memory_map_info = 0
        /// dmd_mode = 0x0
        /// >2105-28683-5 A530> getWda
        /// Software_Diversity_Masks                         = 0x111
        /// >2105-28683-5 A530> setdef
        /// custModInfo.apps_secondary                    Application processor 2
        /// ue.size[9]                                          8024
        /// wlan.FW_TX_AMPDU_HOME_CHANNEL                       0x0970
        /// custModInfo.storage_conf                             0
        /// rup.config_type                                     0x1803 
        /// </summary>
        private List<NameValuePair> ParseNameValuePair(string text)
        {
            // Lines are split on the exact AVTCommon.NEWLINE string, and blank lines are dropped.
            string[] lineList = text.Split(new string[] { AVTCommon.NEWLINE }, StringSplitOptions.RemoveEmptyEntries);
            List<NameValuePair> nvList = new List<NameValuePair>();
            foreach (string line in lineList)
            {
                // Runs of spaces become one tab, so column-aligned output and "name = value" lines
                // both present a single separator to the pattern.
                string newLine = Regex.Replace(line, " +", "\t");
                // A name must start with a letter and may hold letters, digits, '_', '.', '[' and
                // ']'. After one or more of space, tab, ',', ';' or '=', the value is optional '-'
                // signs followed by digits, '.' and the listed letters. For example,
                // "assert_type\t=\t0x0" gives the name "assert_type" and the value "0x0". Lines
                // that start with '>' never match.
                Regex regex1 = new Regex(
                @"^([a-zA-Z][a-zA-Z0-9_.\[\]]*)[ \t,\;\=]+(\-*[abcdefxtruls0-9.]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match r2 = regex1.Match(newLine);
                if (r2.Success)
                {
                    try
                    {
                        NameValuePair nv = new NameValuePair(r2.Groups[1].Value, r2.Groups[2].Value);
                        nvList.Add(nv);
                    }
                    catch (Exception)
                    { }
                }
            }
            // An empty list means no line matched, which DoPaste treats as pure-value text.
            return nvList;
        }

        private bool MergePureData(GenericTreeViewModel curModel, string[] pValues )
        {
            // For an interface model, each child is walked in turn and the values are shared
            // across them from offset 0.
            if (curModel is InterfaceTreeViewModel)
            {
                //Common structure of a coldboot instance is that without module node, and the node directly after
                //instance node is interface node.  
                return PasteValuesForInterfaceXmlNode(curModel, pValues, 0);
            }
            else
            {
                // offset counts the values consumed so far and is advanced by ref through every
                // recursive call.
                int offset = 0;
                return PasteValuesForXmlNode(curModel, pValues, ref offset);
            }
        }

        /// <summary>
        /// offset is a local copy here, but it is passed by ref to each child, so later children
        /// continue where earlier ones stopped.
        /// </summary>
        private bool PasteValuesForInterfaceXmlNode(GenericTreeViewModel curModel, string[] pValues, int offset)
        {
            foreach (GenericTreeViewModel node in curModel.Children)
            {
                if(!PasteValuesForXmlNode(node, pValues, ref offset))
                    return false;
            }

            // Surplus values are only logged; the paste still reports success.
            if (offset < pValues.Length)
            {
                m_logger.Log(LogMsgTypes.Error, LOG_TAG,
                                    "The copied data contain more data than the structure. " +
                                    "Only part of them are pasted.");
            }
                

            return true;
        }

        private bool PasteValuesForXmlNode(GenericTreeViewModel curModel, string[] pValues, ref int offset)
        {
            if (curModel is DataNodeTreeViewModel)
            {
                if (!curModel.IsEnabled)
                {
                    // A disabled node still consumes its value, so later values stay aligned with
                    // their positions in the tree.
                    offset++;
                    return true;
                }

                DataNodeTreeViewModel dataNode = (DataNodeTreeViewModel)curModel;
                if (!PasteValuesForOneDataXmlNode(dataNode, pValues, ref offset))
                    return false;                
            }
            else
            {              
                // Fails early when fewer values remain than this node has direct children. For
                // example, 2 remaining values and 3 children returns false before anything is
                // written here.
                if ((pValues.Length - offset) < curModel.Children.Count)
                {
                        m_logger.Log(LogMsgTypes.Error, LOG_TAG,
                                "Failed to paste data completely.");
                        return false;
                }

                foreach (GenericTreeViewModel aSubModel in curModel.Children)
                {
                    // Nested containers are recursed with the same offset, so values are assigned
                    // depth-first in tree order.
                    if (aSubModel.Children.Count > 0)
                    {
                        if (PasteValuesForXmlNode(aSubModel, pValues, ref offset))
                            continue;
                        else
                            return false;
                    }
                    else if (aSubModel is DataNodeTreeViewModel)
                    {
                        if (!aSubModel.IsEnabled)
                        {
                            offset++;
                            continue;
                        }

                        DataNodeTreeViewModel dataNode = (DataNodeTreeViewModel)aSubModel;
                        if (!PasteValuesForOneDataXmlNode(dataNode, pValues, ref offset))
                            return false;
                    }
                }
            }

            return true;
        }

        private bool PasteValuesForOneDataXmlNode(DataNodeTreeViewModel curNode, string[] pValues, ref int offset)
        {
            // Running out of values partway through makes the whole paste report a count mismatch.
            if (offset >= pValues.Length)
            {
                m_logger.Log(LogMsgTypes.Error, LOG_TAG,
                        "Failed to paste data - The number of pasted values does not match this structure.");
                return false;
            }
            try
            {
                // A value the node's setter rejects is silently skipped, but its position is still
                // consumed below.
                curNode.Value = pValues[offset];
            }
            catch (Exception)
            { }
            offset++;
            return true;
        }

        #endregion Private Methods
    }
}

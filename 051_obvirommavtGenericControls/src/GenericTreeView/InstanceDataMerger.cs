/*
 * Merges name/value pairs parsed from the clipboard into a tree view model instance, matching them
 * by name. StartMerge first calls UpdateInstanceForSequenceNodes, which assigns values whose
 * dotted names address data nodes under interface and struct nodes, removing each pair it
 * consumes. StartMerge then collects the instance's own name/value pairs and pairs them with the
 * remaining clipboard entries through NameNodeMapper. Perfect matches are written directly, and
 * fuzzy ones are applied only after the user confirms them in a PasteConfirmWindow. Invalid values
 * and entries with no match are gathered into ResultMsg, which ClipboardManager.DoPaste hands back
 * through its msg parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using AVTHelper;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
	public class InstanceDataMerger
	{
        #region Private Data Memebers

        private const string LOG_TAG = "InstanceDataMerger"; 
        private ILogger m_logger;

        /// <summary>
        /// the data instance that is being pasted.
        /// </summary>
        GenericTreeViewModel m_curInstance;
        
        /// <summary>
        /// the data list from clipboard.
        /// </summary>
        List<NameValuePair> m_dataList;

        /// <summary>
        /// the nascent xml node list. 
        /// </summary>
        List<NameValuePair> m_xmlNvItemsList;

        /// <summary>
        /// Store the clipboard data that cannot be mapped with instance.
        /// </summary>
        List<NameValuePair> m_unmappedClipboardList;

        /// <summary>
        /// Save message of pasting
        /// </summary>
        StringBuilder m_resultMsg;

        List<NameValuePair> m_xmlReadOnlyNvItemsList;
        #endregion Private Data Memebers

        #region Public Properties

        /// <summary>
        /// Empty until StartMerge runs. It is filled by both the sequence pass and the
        /// name-matching pass.
        /// </summary>
        public StringBuilder ResultMsg
        {
            get { return m_resultMsg; }
        }

        #endregion Public Properties 

        #region Constructors

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="instance">Instance that the clipboard data.</param>
        /// <param name="dataList">data list from clipboard.</param>
        public InstanceDataMerger(GenericTreeViewModel instance, List<NameValuePair> dataList)
        {
            // Rejects missing input with NullReferenceException before any field is set.
            if (instance == null || dataList == null)
            {
                throw new NullReferenceException();
            }

            // m_dataList holds the caller's own list object, so every removal made during the
            // merge also shrinks the caller's list.
            m_logger = Logger.Instance;

            m_curInstance = instance;
            m_dataList = dataList;
            m_xmlNvItemsList = new List<NameValuePair>();
            m_xmlReadOnlyNvItemsList = new List<NameValuePair>();

            m_resultMsg = new StringBuilder();
        }

        #endregion Constructors 

        #region Public Methods

        public bool StartMerge(bool pasteOnlyBasic, ref string msg)
        {
            try
            {              
                // This pass runs before name mapping so the entries it consumes are no longer
                // offered to the mapper.
                UpdateInstanceForSequenceNodes(m_curInstance, pasteOnlyBasic, "");

                m_xmlReadOnlyNvItemsList.Clear();
                //Extract name value pair from xmlInstance.
                m_xmlNvItemsList = new List<NameValuePair>();
                // Each pair from the instance is expected to carry its data node in Tag, which is
                // the node written below.
                m_curInstance.GetNameValuePairsList(m_xmlNvItemsList, pasteOnlyBasic);

                StringBuilder readonlyNVItems = new StringBuilder();
                if (m_xmlReadOnlyNvItemsList.Count > 0)
                {
                    for (int i = m_dataList.Count - 1; i >= 0; i--)
                    {
                        foreach (NameValuePair pair in m_xmlReadOnlyNvItemsList)
                        {
                            if (m_dataList[i].Name == pair.Name)
                            {
                                readonlyNVItems.Insert(0, m_dataList[i].Name + "   " + m_dataList[i].Value + AVTCommon.NEWLINE);
                                m_dataList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }

                // This is the same list object as m_dataList, not a copy. Removing a matched entry
                // here is what leaves only unmatched entries for the report.
                m_unmappedClipboardList = m_dataList;
                // Candidate keys are instance-side pairs and values are clipboard pairs; pairs
                // graded Rouge have already been dropped by the mapper.
                NameNodeMapper mapper = new NameNodeMapper(m_xmlNvItemsList, m_dataList);
                Dictionary<NameValuePair, NameValuePair> candidates = mapper.Candidates;

                // Even with no candidates, the remaining clipboard entries are still listed as
                // unmatched further down.
                if (candidates.Count == 0)
                {
                    m_resultMsg.Append("No data is pasted. " + AVTCommon.NEWLINE);
                }
                else
                {
                    try
                    {                       
                        Dictionary<NameValuePair, NameValuePair> fuzzyMatchMap = new Dictionary<NameValuePair, NameValuePair>();

                        foreach (NameValuePair nvp in candidates.Keys)
                        {
                            string val = "";
                            try
                            {
                                // The grade read here is the one the mapper stored on the
                                // instance-side key.
                                if (nvp.MatchPerfection == NameValuePair.MatchPerfectionType.Perfect)
                                {
                                    DataNodeTreeViewModel node = nvp.Tag;
                                    val = candidates[nvp].Value;

                                    // A disabled node is skipped without removing its clipboard
                                    // entry, so that entry is later reported as having no matched
                                    // name.
                                    if (!node.IsEnabled)
                                        continue;

                                    // The setter may throw on a bad value; the catch below records
                                    // the name and value as invalid, and the entry also stays in
                                    // the unmatched list.
                                    node.Value = val;
                                    m_unmappedClipboardList.Remove(candidates[nvp]);
                                }
                                else if (nvp.MatchPerfection == NameValuePair.MatchPerfectionType.Fuzzy)
                                {
                                    // Fuzzy matches are only collected here and are applied after
                                    // the user reviews them in one dialog.
                                    fuzzyMatchMap.Add(nvp, candidates[nvp]);
                                }
                            }
                            catch (Exception ex)
                            {
                                m_resultMsg.Append(nvp.Name + "   " + val + "   (Invalid value!!!)" + AVTCommon.NEWLINE
                                    + ex.Message + AVTCommon.NEWLINE);
                            }
                        }

                        if (fuzzyMatchMap.Count > 0)
                        {
                            PasteConfirmWindow wnd = new PasteConfirmWindow(fuzzyMatchMap);
                            // Only a dialog result of true applies anything; cancelling leaves the
                            // fuzzy entries in the unmatched list.
                            bool? res = wnd.ShowDialog();
                            if (res == true)
                            {
                                Dictionary<NameValuePair, NameValuePair> confirmedFuzzyMatches = wnd.MappedParamList;
                                foreach (NameValuePair nvp in confirmedFuzzyMatches.Keys)
                                {
                                    string val = "";
                                    try
                                    {
                                        DataNodeTreeViewModel node = nvp.Tag;
                                        // The value is read from candidates, keyed by the
                                        // confirmed pair, rather than from the dialog's map.
                                        val = candidates[nvp].Value;
                                        node.Value = val;
                                        m_unmappedClipboardList.Remove(candidates[nvp]);
                                    }
                                    catch (Exception ex)
                                    {
                                        m_resultMsg.Append(nvp.Name + "   " + val + "   (Invalid value!!!)" + AVTCommon.NEWLINE
                                            + ex.Message + AVTCommon.NEWLINE);
                                    }
                                }
                            }
                        }    
                    }
                    catch (Exception ex)
                    {
                        // An exception here is appended to msg, but the merge carries on and still
                        // builds the report.
                        msg += ex.Message + AVTCommon.NEWLINE + ex.StackTrace + AVTCommon.NEWLINE;
                    }

                    // The header also covers invalid lines appended earlier by the sequence pass.
                    if (m_resultMsg.Length > 0 )
                    {
                        m_resultMsg.Insert(0, "These data cannot be pasted since they are invalid:" + AVTCommon.NEWLINE);
                    }                  
                }

                if (m_unmappedClipboardList.Count != 0)
                {
                    m_resultMsg.Append("These data cannot be pasted since cannot find their matched names:" + AVTCommon.NEWLINE);
                    foreach (NameValuePair nvp in m_unmappedClipboardList)
                    {
                        m_resultMsg.Append(nvp.Name + "   " + nvp.Value + AVTCommon.NEWLINE);
                    }
                }

                if (readonlyNVItems.Length > 0)
                {
                    if (m_resultMsg.Length > 0 )
                        m_resultMsg.Append(AVTCommon.NEWLINE);

                    m_resultMsg.Append("These data cannot be pasted since they are ready-only:" + AVTCommon.NEWLINE);
                    m_resultMsg.Append(readonlyNVItems);
                }                
                // Returns true even if nothing was pasted; false is returned only when the outer
                // catch runs.
                return true;
            }
            catch (Exception ex)
            {
                msg += ex.Message + AVTCommon.NEWLINE + ex.StackTrace;
                m_logger.LogEx(LogMsgTypes.Error, InstanceDataMerger.LOG_TAG, "Encountered an issue when Merging Data for a xml instance with Message = "+
                                    ex.Message, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Update instanceData which has sequence node.
        /// </summary>
        private void UpdateInstanceForSequenceNodes(GenericTreeViewModel instance, bool pasteOnlyBasic, string prefix)
        {
            // Recursive walk that assigns values to data nodes by dotted path. prefix is the path
            // of names above the current node, and it is restarted at each interface node.
            if (instance == null)
            {
                return;
            }

            try
            {
                if (instance is ModuleTreeViewModel)
                {
                    // Each child of a module starts with an empty path; the loop below then visits
                    // the same children again with the current prefix.
                    foreach (GenericTreeViewModel node in instance.Children)
                    {
                        UpdateInstanceForSequenceNodes(node, pasteOnlyBasic, "");
                    }
                }

                if (instance is InterfaceTreeViewModel)
                {
                    // An interface's display text becomes the first path segment for everything
                    // below it.
                    prefix = instance.DisplayText;
                }

                List<NameValuePair> toRemove = new List<NameValuePair>();
                foreach (GenericTreeViewModel model in instance.Children)
                {
                    if (model is DataNodeTreeViewModel)
                    {
                        DataNodeTreeViewModel node = (DataNodeTreeViewModel)model;

                        // Nodes outside the requested basic set, and disabled nodes, are neither
                        // written nor matched.
                        if (pasteOnlyBasic && !node.IsBasic)
                        {
                            continue;
                        }

                        if (!node.IsEnabled)
                        {
                            continue;
                        }
                        
                        //if it has child node but it has no data (empty tag)
                        if (node.Tag != null && node.Tag.HasChildNodes)
                        {
                            // A clipboard name matches when its dot-separated segments are the
                            // prefix segments plus exactly one more segment equal to the node's
                            // display text. For example, prefix "rup" and node "config_type" match
                            // "rup.config_type", but not "config_type" or "rup.a.config_type".
                            foreach (NameValuePair item in m_dataList)
                            {
                                string[] words = item.Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                                // RemoveEmptyEntries drops the empty leading segment produced when
                                // an empty prefix is extended with "." + name, so ".name" compares
                                // as just "name".
                                string[] prefixWords = prefix.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                                if (words.Length == (prefixWords.Length + 1))
                                {
                                    bool Match = true;
                                    for (int i = 0; i < prefixWords.Length; i++)
                                    {
                                        if (words[i] != prefixWords[i])
                                        {
                                            Match = false;
                                            break;
                                        }
                                    }
                                    // The last segment is compared with an ordinal, case-sensitive
                                    // Equals, unlike the lowercased comparisons in NameNodeMapper.
                                    if (Match && words[words.Length - 1].Equals(node.DisplayText))
                                    {
                                        try
                                        {
                                            node.Value = item.Value;
                                            // Removal is deferred because changing m_dataList
                                            // inside this foreach would make the enumerator throw
                                            // InvalidOperationException.
                                            toRemove.Add(item);
                                            // Only the first matching clipboard entry is used for
                                            // a node.
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            m_logger.Log(LogMsgTypes.Error, LOG_TAG, "This value cannot be pasted:\r\n" + item.Name + "   " + item.Value + "\r\n" +
                                                                 "The reson could be:\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                                            // The rejected entry is not added to toRemove, so it
                                            // stays in m_dataList and is offered to the name
                                            // mapper as well.
                                            m_resultMsg.Append(item.Name + "   " + item.Value + "   (Invalid value!!!)" + AVTCommon.NEWLINE);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (GenericTreeViewModel subModel in model.Children)
                        {
                            if (subModel is StructTreeViewModel)
                            {
                                // A struct grandchild is recursed with its own name appended to
                                // the path.
                                UpdateInstanceForSequenceNodes(subModel, pasteOnlyBasic, prefix + "." + subModel.DisplayText);
                            }
                            else if (subModel is DataNodeTreeViewModel)
                            {
                                // A grandchild that is a data node causes this child itself to be
                                // recursed, with the child's name appended to the path.
                                UpdateInstanceForSequenceNodes(model, pasteOnlyBasic, prefix + "." + model.DisplayText);
                            }                             
                        }
                    }                   
                }

                foreach (NameValuePair pair in toRemove)
                {
                    m_dataList.Remove(pair);
                }               
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the merge continues with whatever this pass
                // completed.
                m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Encountered an issue when pasting data for a xml instance with sequence." + AVTCommon.NEWLINE
                     + ex.Message + AVTCommon.NEWLINE + ex.StackTrace);
            }
        }

        #endregion Public Methods
    }
}

/*
 * Pastes a list of name-value data into a tree view model, matching each item to a tree element by
 * name. StartMerge first maps the link elements with NameNodeMapper and sets their perfect
 * matches. It then maps every other element against the data that remains, sets the perfect
 * matches directly and passes the fuzzy ones to PasteConfirmWindow for the user to confirm. Each
 * data item that is not set stays in a working copy and is listed at the end. The report builds up
 * in ResultMsg, while an exception outside the per-item handling is written to the caller's msg
 * and makes StartMerge return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// This class is used to merge a list of name-value item to the instance of @see XMLInstanceView
    /// </summary>
    class InstanceDataMerger
    {
        /// <summary>
        /// Tag passed to the logger to identify entries from this class.
        /// </summary>
        private const string LOG_TAG = "InstanceDataMerger";
       
        /// <summary>
        /// m_logger is the instance to log message and exception
        /// </summary>
        private ILogger m_logger;
        /// <summary>
        /// reference to the instance of XMLInstanceView
        /// </summary>
        private BaseTreeViewModel m_curInstance;
        /// <summary>
        /// data to be merged
        /// </summary>
        private List<NameValuePair> m_dataList;
        /// <summary>
        /// Results information
        /// </summary>
        private StringBuilder m_resultMsg;
        
        /// <summary>
        /// Get the result message
        /// </summary>
        public StringBuilder ResultMsg
        {
            get
            {
                // Returns the live builder, so text appended by a later StartMerge call also shows
                // up through a reference taken earlier.
                return m_resultMsg;
            }
        }

        /// <summary>
        /// constructor for InstanceDataMerger
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="dataList"></param>
        public InstanceDataMerger(BaseTreeViewModel instance, List<NameValuePair> dataList)
        {
            // Both arguments are required; a null one raises NullReferenceException here rather
            // than later inside StartMerge.
            if (instance == null || dataList == null)
            {
                throw new NullReferenceException();
            }
            m_logger = Logger.Instance;
            m_curInstance = instance;
            // The caller's list is kept by reference, not copied: StartMerge removes applied link
            // data from it, so the caller sees that list shrink.
            m_dataList = dataList;
            m_resultMsg = new StringBuilder();
        }

        /// <summary>
        /// Merge data of the list to the instance of XMLInstanceView
        /// </summary>
        /// <param name="msg"></param>
        /// <returns>true if succeed, false otherwise</returns>
        public bool StartMerge(bool pasteOnlyBasic, ref string msg)
        {
            try
            {
                // Working copy of the data; each item that gets set is removed from it, so
                // whatever is left at the end is reported as not pasted.
                var tempDataList = new List<NameValuePair>(m_dataList);

                var tempAllValuesInInstance = new List<NameValuePair>();
                m_curInstance.AddNameValuePairsToList(tempAllValuesInInstance, pasteOnlyBasic, string.Empty);

                #region Process links first
                var tempLinkValuesInInstance = new List<NameValuePair>(
                    tempAllValuesInInstance.Where
                        (item => item.Tag.IsLinkToNode()));
                // Link elements are mapped first and on their own, so their data is taken out of
                // m_dataList before the other elements are mapped against it.
                if (tempLinkValuesInInstance.Count > 0)
                {
                    var sequenceNodesMapper = new NameNodeMapper(tempLinkValuesInInstance, m_dataList);
                    var nodeCandidates = sequenceNodesMapper.Candidates;
                    if (nodeCandidates.Count > 0)
                    {
                        var doSet = new List<NameValuePair>();
                        // Only Perfect matches are applied here; a fuzzy link match is not set,
                        // and its data stays in both lists for the second pass.
                        foreach (NameValuePair nvp in nodeCandidates.Keys)
                        {
                            if (nvp.MatchPerfection == NameValuePair.MatchPerfectionType.Perfect && nvp.Tag.IsLinkToNode())
                            {
                                nvp.Tag.SetValue(nodeCandidates[nvp].Value);
                                tempDataList.Remove(nodeCandidates[nvp]);
                                // Removing the data from m_dataList keeps the second
                                // NameNodeMapper from mapping the same item to a non-link element.
                                m_dataList.Remove(nodeCandidates[nvp]);
                                doSet.Add(nvp);
                            }
                        }
                        // Entries are removed after the loop because a Dictionary cannot be
                        // changed while its Keys are being enumerated.
                        doSet.ForEach(item => nodeCandidates.Remove(item));
                    }
                }
                #endregion Process links first

                #region Process all other
                var tempNonLinkValuesInInstance = new List<NameValuePair>();
                // The pairs are collected again after the link values were set, and this time only
                // non-link elements are kept.
                m_curInstance.AddNameValuePairsToList(tempNonLinkValuesInInstance, pasteOnlyBasic, string.Empty);
                var tempAllNonLinkValuesInInstance = new List<NameValuePair>(
                    tempNonLinkValuesInInstance.Where
                        (item => !item.Tag.IsLinkToNode()));

                var elementNodesMapper = new NameNodeMapper(tempAllNonLinkValuesInInstance, m_dataList);
                var matchedParameters = elementNodesMapper.Candidates;

                // The mapper drops Rouge pairs and logs and swallows its own exceptions, so an
                // empty result means that no element matched well enough or that mapping failed
                // before any pair was added.
                if (matchedParameters.Count == 0)
                {
                    m_resultMsg.Append("No data is pasted. \r\n");
                }
                else
                {
                    var fuzzyParameters = new Dictionary<NameValuePair, NameValuePair>();
                    foreach (NameValuePair key in matchedParameters.Keys)
                    {
                        string setStr = "";
                        try
                        {
                            if (key.MatchPerfection == NameValuePair.MatchPerfectionType.Perfect)
                            {
                                ConfigElementTreeViewModel element = key.Tag;
                                setStr = matchedParameters[key].Value;
                                // A read-only element is skipped without a message, and because
                                // its data is not removed from tempDataList it is later listed as
                                // having no matched name.
                                if (element.IsReadOnly)
                                {
                                    //If the tag is read only, the value will not be set.
                                    continue;
                                }
                                // If SetValue throws, the Remove below does not run, so the item
                                // is reported both as invalid and, later, as unmatched.
                                element.SetValue(setStr);
                                tempDataList.Remove(matchedParameters[key]);
                            }
                            else if (key.MatchPerfection == NameValuePair.MatchPerfectionType.Fuzzy)
                            {
                                // Fuzzy pairs are not set yet; they are collected for the
                                // confirmation dialog.
                                fuzzyParameters.Add(key, matchedParameters[key]);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_resultMsg.Append(key.Name + "   " + setStr + "   (Invalid value!!!)\r\n" + ex.Message + "\r\n");
                        }
                    }

                    if (fuzzyParameters.Count > 0)
                    {
                        PasteConfirmWindow pasteConfirm = new PasteConfirmWindow(fuzzyParameters);
                        // Only an explicit true result applies anything; on cancel or close the
                        // fuzzy data stays in tempDataList and is reported as unmatched.
                        bool? ret = pasteConfirm.ShowDialog();
                        if (ret.HasValue && ret.Value)
                        {
                            Dictionary<NameValuePair, NameValuePair> userConfirm = pasteConfirm.MappedParamList;
                            foreach (NameValuePair key in userConfirm.Keys)
                            {
                                string setStr = "";
                                try
                                {
                                    ConfigElementTreeViewModel element = key.Tag;
                                    // The value is read from matchedParameters, not from the
                                    // confirmed dictionary, so each confirmed key must be a key of
                                    // matchedParameters; one that is not throws
                                    // KeyNotFoundException, which is caught below and reported as
                                    // invalid.
                                    setStr = matchedParameters[key].Value;
                                    element.SetValue(setStr);
                                    tempDataList.Remove(matchedParameters[key]);
                                }
                                catch (Exception ex)
                                {
                                    m_resultMsg.Append(key.Name + "   " + setStr + "   (Invalid value!!!)\r\n" + ex.Message + "\r\n");
                                }
                            }
                        }
                    }

                    // Within this branch, the only text this call has appended so far is
                    // invalid-value lines, so the heading goes in front of them before the
                    // unmatched list follows.
                    if (m_resultMsg.Length > 0)
                    {
                        m_resultMsg.Insert(0, "These data cannot be pasted since they are invalid:\r\n");
                    }
                }
                #endregion Process all other

                // Example: with data A, B and C, where A was set, B matched a read-only element
                // and C matched nothing, B and C are listed here with their names and values.
                if (tempDataList.Count != 0)
                {
                    m_resultMsg.Append("These data cannot be pasted since cannot find their matched names:\r\n");
                    foreach (NameValuePair restoreFailedNVP in tempDataList)
                    {
                        m_resultMsg.Append(restoreFailedNVP.Name + "   " + restoreFailedNVP.Value + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // msg is appended to, not replaced, so text the caller already put in it is kept;
                // lines already in ResultMsg are left as they are.
                msg += ex.Message + "\r\n" + ex.StackTrace;
                m_logger.Log(LogMsgTypes.Error, LOG_TAG, string.Format("Encountered an issue when Merging Data for a xml instance with Message = {0}", msg));
                return false;
            }

            // True means the merge ran to the end, not that every item was pasted; failures for
            // single items appear only in ResultMsg.
            return true;
        }
    }
}

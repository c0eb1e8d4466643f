using System;
using System.Collections.Generic;
using System.Linq;

using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// This class is for build the hook weight matrix 
    /// between the configuration data in the ACDB server 
    /// and the data in current XML instance view
    /// </summary>
    class NameNodeMapper
    {
        /// <summary>
        /// This is the dictionary to remember the
        /// name node parameter in the @see XMLInstanceView
        /// to the ACDB data
        /// key - name node parameter in the instance view
        /// value - ACDB data
        /// </summary>
        private Dictionary<NameValuePair, NameValuePair> NodeCandidates = new Dictionary<NameValuePair, NameValuePair>();


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="nodeList">XML tree items starting from current node to its descendants</param>
        /// <param name="nvList">List of ACDB name-value pair</param>
        public NameNodeMapper(List<NameValuePair> nodeList, List<NameValuePair> nvList)
        {
            try
            {
                BuildHookWeightTable(nodeList, nvList);
                CleanRogueItems();
            }
            catch (Exception e)
            {

                // Exceptions are logged and swallowed, so Candidates can come back partially
                // filled or empty instead of the constructor failing.
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, string.Format("Encountered Exception in Constructor with Message = {0}", e.Message), e.StackTrace);
            }
        }

        /// <summary>
        /// remove all the items that does not math
        /// </summary>
        private void CleanRogueItems()
        {
            List<NameValuePair> removedItems = new List<NameValuePair>();
            foreach (NameValuePair key in NodeCandidates.Keys)
            {
                // The test is on the node's own perfection, which is set for the pair it was
                // mapped with.
                if (key.MatchPerfection == NameValuePair.MatchPerfectionType.Rouge)
                {
                    removedItems.Add(key);
                }
            }
            removedItems.ForEach(item => NodeCandidates.Remove(item));
        }        

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string result = "";
            foreach (NameValuePair key in NodeCandidates.Keys)
            {
                result += key.Name + "--" + NodeCandidates[key].Name + "\n";
            }
            return result;
        }
    

        /// <summary>
        /// Get all the mapped name nodes
        /// </summary>
        public Dictionary<NameValuePair, NameValuePair> Candidates
        {
            get
            {
                return NodeCandidates;
            }
        }

        /// <summary>
        /// This is the method to build the hook weight matrix 
        /// between the configuration data in the ACDB server 
        /// and the data in current XML instance view
        /// </summary>
        /// <param name="curXmlInstanceList">XML tree items starting from current node to its descendants</param>
        /// <param name="nvList">List of ACDB name-value pair</param>
        public void BuildHookWeightTable(List<NameValuePair> curXmlInstanceList, List<NameValuePair> nvList)
        {
            // Fast path: when both lists have the same length and every name at the same index
            // matches with distance zero, they are paired by position.
            bool exactMatch = false;
            bool qualified = true;

            if (curXmlInstanceList.Count == nvList.Count)
            {
                for (int i = 0; i < nvList.Count; i++)
                {
                    // Distance zero here also covers an empty name on either side and any
                    // difference in letter case.
                    if (DamerauLevenshteinDistance(nvList[i].Name, curXmlInstanceList[i].Name) != 0)
                    {
                        // A single mismatch drops every positional pairing so far and falls
                        // through to the search over all pairs.
                        NodeCandidates.Clear();
                        qualified = false;
                        break;
                    }
                    else
                    {
                        curXmlInstanceList[i].MatchPerfection = NameValuePair.CalculatePerfection(
                            curXmlInstanceList[i].Name, nvList[i].Name);
                        nvList[i].MatchPerfection = curXmlInstanceList[i].MatchPerfection;
                        NodeCandidates.Add(curXmlInstanceList[i], nvList[i]);
                    }
                }

                if (qualified)
                {
                    exactMatch = true;
                }
            }

            if (!exactMatch)
            {
                // The search for each node starts just after the last exact hit and wraps around.
                // Example: with 5 entries and start 2, entries are checked in the order 3, 4, 0,
                // 1, 2.
                int start = -1; //The index of the last found matched position
                List<HookWeightTableElement> hookWeightTable = new List<HookWeightTableElement>();

                for (int i = 0; i < curXmlInstanceList.Count; i++)
                {
                    NameValuePair curNodeItem = curXmlInstanceList[i];
                    // Only the closest entry is kept; on a tie in distance, the entry met first in
                    // the rotated order wins.
                    int minDistance = int.MaxValue;
                    NameValuePair nodeMatchItem = null;

                    int j;
                    for (j = 0; j < nvList.Count; j++)
                    {
                        NameValuePair nvItem = nvList[(j + start + 1) % nvList.Count];
                        int distance = DamerauLevenshteinDistance(curNodeItem.Name, nvItem.Name);
                        if (distance < minDistance)
                        {
                            nodeMatchItem = nvItem;
                            minDistance = distance;
                            if (distance == 0)
                            {
                                start = (j + start + 1) % nvList.Count;
                                break;
                            }
                        }
                    }
                    // nodeMatchItem is non-null only when nvList has at least one entry. The
                    // perfection value is written onto both items, so a data item matched by
                    // several nodes keeps the value from whichever node was processed last.
                    nodeMatchItem.MatchPerfection = curNodeItem.MatchPerfection = 
                        NameValuePair.CalculatePerfection(nodeMatchItem.Name, curNodeItem.Name);
                    hookWeightTable.Add(new HookWeightTableElement(minDistance,
                        curXmlInstanceList[i], nodeMatchItem));
                }
                
                // The sort puts the smallest distances first, so the closest pairs claim their
                // nodes and data entries greedily.
                hookWeightTable.Sort();
                while (hookWeightTable.Count > 0)
                {
                    HookWeightTableElement firstElementInTable = hookWeightTable[0];
                    if(!NodeCandidates.ContainsKey(firstElementInTable.Key))
                    {
                        NodeCandidates.Add(firstElementInTable.Key, firstElementInTable.Value);
                        // Removing every row that shares either the node or the data entry keeps
                        // the mapping one-to-one in both directions.
                        hookWeightTable.RemoveAll(item => item.Key == firstElementInTable.Key || 
                            item.Value == firstElementInTable.Value);
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, 
                            "Same Key Alreay exists which is an error. Key = " + firstElementInTable.Key.Name + " Value = " + firstElementInTable.Value);
                    }
                }
            }
        }

        /// <summary>
        /// This is the method to get the minimal number from three number 
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private int GetMin(int a, int b, int c)
        {
            if (a < b)
            {
                if (a < c)
                {
                    return a;
                }
                else
                {
                    return c;
                }
            }
            else
            {
                if (b < c)
                {
                    return b;
                }
                else
                {
                    return c;
                }
            }
        }

        /// <summary>
        /// This is the method to get the minimal number from two number 
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int GetMin(int a, int b)
        {
            if (a < b)
            {
                return a;
            }
            else
            {
                return b;
            }
        }

        /// <summary>
        /// This is the method to calculate the Damerau Levenshtein Distance
        /// between two string
        /// </summary>
        /// <param name="str1">string 1</param>
        /// <param name="str2">string 2</param>
        /// <returns>the distance bwtween string 1 and string 2, return 0 if the same</returns>
        private int DamerauLevenshteinDistance(string str1, string str2)
        {
            // The comparison ignores letter case. An empty or null-after-lowering name counts as
            // distance zero, which means it matches anything.
            str1 = str1.ToLower();
            str2 = str2.ToLower();

            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2) || str1.Equals(str2))
            {
                return 0;
            }
            int[,] matrix = new int[str1.Length + 1, str2.Length + 1];
            int cost = 0;

            for (int j = 0; j < str1.Length + 1; j++)
            {
                matrix[j, 0] = j;
            }
            for (int j = 0; j < str2.Length + 1; j++)
            {
                matrix[0, j] = j;
            }

            for (int j = 1; j < str1.Length + 1; j++)
            {
                for (int k = 1; k < str2.Length + 1; k++)
                    {
                    cost = str1[j - 1] == str2[k - 1] ? 0 : 1;

                    matrix[j, k] = GetMin(matrix[j - 1, k - 1] + cost, matrix[j, k - 1] + 1, matrix[j - 1, k] + 1);
                    // An adjacent transposition costs one edit. Example: "ab" to "ba" gives
                    // distance 1, where plain Levenshtein would give 2.
                    if (j > 1 && k > 1 && str1[j - 1] == str2[k - 2] && str1[j - 2] == str2[k - 1])
                    {
                        matrix[j, k] = GetMin(
                            matrix[j, k],
                            matrix[j - 2, k - 2] + cost
                        );
                    }
                }
            }

            return matrix[str1.Length, str2.Length];
        }
    }
}

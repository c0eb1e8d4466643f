/*
 * Pairs items read from XML with pasted name/value pairs by name similarity. The constructor first
 * tries an identity match by position. If that fails, it scores every pasted-by-XML combination
 * with a Damerau-Levenshtein distance in HookWeightTable. It then sorts the table and greedily
 * takes pairs whose source and target are both still free. The result is NodeCandidates, keyed by
 * XML item with the pasted pair as value. Keys compare by reference, because NameValuePair does
 * not override equality.
 */
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    public class NameNodeMapper
    {
        private Dictionary<NameValuePair,Dictionary<NameValuePair,int>> HookDistances;
        private Dictionary<NameValuePair, NameValuePair> NodeCandidates=new Dictionary<NameValuePair, NameValuePair>();
        /// <summary>
        /// Keyed by "pastedName:xmlName", so duplicate name pairs share one entry that keeps the
        /// first source and target objects.
        /// </summary>
        private Dictionary<string, HookWeightTableElement> HookWeightTable=new Dictionary<string,HookWeightTableElement>();

        public NameNodeMapper(List<NameValuePair> nodeList, List<NameValuePair> nvList)
        {
            // Any exception in either step is swallowed, leaving Candidates with whatever pairs
            // were added before it.
            try
            {
                BuildHookWeightTable(nodeList, nvList);
                RetrieveFromHookWeightTable();
            }
            catch (System.Exception )
            {
            }
        }

        public override string ToString()
        {
            string result="";
            foreach (var key in NodeCandidates.Keys)
            {
                // One "xml--pasted" line is written per candidate.
                result+=key.Name+"--"+NodeCandidates[key].Name+"\n";
            }
            return result;
        }

        public Dictionary<NameValuePair, NameValuePair> Candidates
        {
            get
            {
                return NodeCandidates;
            }
        }
        public void RemoveCandidate(NameValuePair tn)
        {
            // The key is the XML item, matched by reference.
            NodeCandidates.Remove(tn);
        }
        public void RetrieveFromHookWeightTable()
        {
            List<HookWeightTableElement> sortedHookTable = new List<HookWeightTableElement>();
            List<NameValuePair> usedSource = new List<NameValuePair>();
            List<NameValuePair> usedTarget = new List<NameValuePair>();
            // retrieve from sorted table.
            foreach (System.Collections.Generic.KeyValuePair<string, HookWeightTableElement> pair in HookWeightTable)
            {
                sortedHookTable.Add(pair.Value);
            }
            sortedHookTable.Sort();
            // The greedy pass has no distance limit: each pasted pair gets an XML item while free
            // ones remain. For example, 3 pasted pairs and 5 XML items give 3 candidates even if
            // the names differ completely.
            foreach (HookWeightTableElement mapping in sortedHookTable)
            {
                // Contains compares by reference, so two distinct pairs with equal names are each
                // still free.
                if (!usedSource.Contains(mapping.source) && !usedTarget.Contains(mapping.target))
                {
                    NodeCandidates.Add(mapping.target, mapping.source);
                    usedSource.Add(mapping.source);
                    usedTarget.Add(mapping.target);
                }
            }
        }

        public void BuildHookWeightTable(List<NameValuePair> curXmlInstanceList, List<NameValuePair> nvList)
        {            
            bool foundAllMatched = false;
            bool found = true;
            HookDistances = new Dictionary<NameValuePair,Dictionary<NameValuePair,int>>();
            // to solve the problem of same name but with different representations. like, FLUSIONGAIN_LO_GAINLEVEL_2 -> 0xC1 nvList & FLUSIONGAIN_LO_GAINLEVEL_2 -> 0xFF0000C1
            if (curXmlInstanceList.Count == nvList.Count)
            {
                //to decide to identical matching
                for (int i = 0; i < nvList.Count; i++)
                {
                    if (DamerauLevenshteinDistance(nvList[i].Name, curXmlInstanceList[i].Name) != 0)
                    {
                        // Cleared so that the fallback's NodeCandidates.Add does not hit a key
                        // added here. A duplicate key would throw and, through the constructor's
                        // catch, stop the mapping.
                        NodeCandidates.Clear();
                        found = false;
                        break;
                    }
                    else
                    {
                        NodeCandidates.Add(curXmlInstanceList[i], nvList[i]);
                    }
                }
                if (found)
                {
                    foundAllMatched = true;
                }
            }

            // build up the hook match table to find the best match.
            if (!foundAllMatched)
            {
                string str = null;
                int distance;
                foreach (NameValuePair nv in nvList)
                {
                    Dictionary<NameValuePair, int> dists = new Dictionary<NameValuePair, int>();                    
                    foreach (var node in curXmlInstanceList)
                    {
                        distance = DamerauLevenshteinDistance(node.Name, nv.Name);
                        str = nv.Name + ":" + node.Name;
                        if (!HookWeightTable.ContainsKey(str))
                            HookWeightTable.Add(str, new HookWeightTableElement(distance, nv, node));
                        else
                            HookWeightTable[str].distance = distance;
                    }
                }
            }
        }

        #region Distance Calculations

        private int GetMin(int a, int b, int c)
        {
            if (a < b)
            {
                if (a < c)
                    return a;
                else
                    return c;
            }
            else
            {
                if (b < c)
                    return b;
                else
                    return c;
            }
        }

        private int GetMin(int a, int b)
        {
            if (a < b)
                return a;
            else return b;
        }

        private int DamerauLevenshteinDistance(string str1, string str2)
        {
            str1 = str1.ToLower();
            str2 = str2.ToLower();
            str1 = str1.Replace("_", "");
            str2 = str2.Replace("_", "");

            // A name that is empty after removing underscores gives distance 0, so it counts as
            // identical to any other name.
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
                return 0;

            int[,] distanceMatrix = new int[str1.Length + 1, str2.Length + 1];
            int cost = 0;

            for (int i = 0; i < (str1.Length + 1); i++)
                distanceMatrix[i, 0] = i;
            for (int i = 0; i < (str2.Length + 1); i++)
                distanceMatrix[0, i] = i;

            for (int i = 1; i < (str1.Length + 1); i++)
            {
                for (int j = 1; j < (str2.Length + 1); j++)
                {
                    cost = (str1[i - 1] == str2[j - 1]) ? 0 : 1;
                    distanceMatrix[i, j] = GetMin(distanceMatrix[i - 1, j - 1] + cost, distanceMatrix[i, j - 1] + 1, distanceMatrix[i - 1, j] + 1); // minimum of delete char from s, delete char from t, and delete char from both
                    // An adjacent swap counts as one edit. For "ab" against "ba", cell [2,2] would
                    // be 2 from the steps above, but d[0,0]+1 lowers it to 1.
                    if (i > 1 && j > 1 && str1[i - 1] == str2[j - 2] && str1[i - 2] == str2[j - 1])
                        distanceMatrix[i, j] = GetMin(distanceMatrix[i, j], distanceMatrix[i - 2, j - 2] + cost); // transposition   
                }
            }

            return distanceMatrix[str1.Length, str2.Length];
        }

        #endregion
    }
}

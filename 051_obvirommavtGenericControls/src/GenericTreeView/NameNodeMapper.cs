/*
 * Pairs names taken from a tree instance with names parsed from the clipboard. NameValuePair
 * carries a name, a value, the data node it came from in Tag, and a MatchPerfection grade that
 * CalculatePerfection computes from the longest common substring of the two names. NameNodeMapper
 * fills its Candidates dictionary, keyed by the instance-side pair with the clipboard pair as
 * value. It pairs by index when both lists hold the same names in the same order. Otherwise it
 * ranks the nearest names by Damerau-Levenshtein distance and pairs them greedily from the
 * smallest distance up. Pairs whose clipboard side is graded Rouge are then removed, and
 * HookWeightTableElement is the sortable row used in that ranking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    class HookWeightTableElement : IComparable<HookWeightTableElement>
    {
        public int Distance;
        public NameValuePair Key, Value;

        public HookWeightTableElement(int d, NameValuePair key, NameValuePair value)
        { Distance = d; Key = key; Value = value; }

        /// <summary>
        /// Sorting is by ascending distance; a null element sorts before any real one.
        /// </summary>
        public int CompareTo(HookWeightTableElement otherElement)
        {
            if (otherElement == null) return 1;
            return Distance.CompareTo(otherElement.Distance);
        }
    }

    public class NameValuePair
    {
        public string Name;
        public string Value;
        public DataNodeTreeViewModel Tag;

        public enum MatchPerfectionType { Rouge, Perfect, Fuzzy};
        /// <summary>
        /// Stays Fuzzy until the mapper computes a grade.
        /// </summary>
        public MatchPerfectionType MatchPerfection = MatchPerfectionType.Fuzzy;

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
            Tag = null;
        }

        /// <summary>
        /// Grades how closely two names agree, ignoring underscores and case.
        /// </summary>
        public static MatchPerfectionType CalculatePerfection(string str1, string str2)
        {
            // A shared run of at least this many characters makes a pair Fuzzy even when neither
            // name contains the other.
            int threshold = 9;

            str1 = str1.Replace("_", "");
            str2 = str2.Replace("_", "");

            str1 = str1.ToLower();
            str2 = str2.ToLower();

            // A name made only of underscores, such as "__", becomes empty here and is graded
            // Rouge.
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return NameValuePair.MatchPerfectionType.Rouge;
            }
            if (str1.Equals(str2))
            {
                return MatchPerfectionType.Perfect;
            }

            // m[i, j] is the length of the common run ending at str1[i] and str2[j], and maxLength
            // keeps the longest run seen.
            int[,] m = new int[str1.Length, str2.Length];
            int maxLength = 0;
            for (int i = 0; i < str1.Length; i++)
            {
                for (int j = 0; j < str2.Length; j++)
                {
                    if (str1[i] != str2[j])
                    {
                        m[i, j] = 0;
                    }
                    else
                    {
                        if (i == 0 || j == 0)
                        {
                            m[i, j] = 1;
                        }
                        else
                        {
                            m[i, j] = 1 + m[i - 1, j - 1];
                        }
                        if (m[i, j] > maxLength)
                        {
                            maxLength = m[i, j];
                        }
                    }
                }
            }

            //Full match;
            if (maxLength == str1.Length && maxLength == str2.Length)
            {
                return MatchPerfectionType.Perfect;
            }

            //Partial match;
            if (maxLength >= threshold || maxLength >= Math.Min(str2.Length, str1.Length))
            {
                return MatchPerfectionType.Fuzzy;
            }

            return MatchPerfectionType.Rouge;
        }
    }

    public class MappedItem
    {
        public NameValuePair NVP;

        public string ACDBParamName { get; set; }
        public string ACDBParamValue { get; set; }
        public string MappedParamName { get; set; }
        public string MappedParamValue { get; set; }
    }

	public class NameNodeMapper
	{
        /// <summary>
        /// Keys are instance-side pairs carrying their node in Tag; values are the matched
        /// clipboard pairs.
        /// </summary>
        Dictionary<NameValuePair, NameValuePair> NodeCandidates = new Dictionary<NameValuePair, NameValuePair>();

        public NameNodeMapper(List<NameValuePair> nodeList, List<NameValuePair> nvList)
        {
            // An exception is logged and the object is still constructed, keeping whatever
            // candidates were added before the failure.
            try { 
                BuildHookWeightTable(nodeList, nvList);
                CleanRogueItems();
            }
            catch ( Exception ex){
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Encountered Exception in Constructor with Message = " + ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Matches are collected first and removed afterwards, because a Dictionary cannot be
        /// changed while its keys are being enumerated.
        /// </summary>
        private void CleanRogueItems()
        {
            List<NameValuePair> RogueItems = new List<NameValuePair>();

            foreach (NameValuePair nvp in NodeCandidates.Keys)
            {
                if (NodeCandidates[nvp].MatchPerfection == NameValuePair.MatchPerfectionType.Rouge)
                {
                    RogueItems.Add(nvp);
                }        
            }

            RogueItems.ForEach(item => { NodeCandidates.Remove(item); });
        }

        public override string ToString()
        {
            string candidateText = "";

            foreach (NameValuePair key in NodeCandidates.Keys)
            {
                // One "instance--clipboard" line is written per candidate pair.
                candidateText += key.Name + "--" + NodeCandidates[key].Name + "\n";
            }

            return candidateText;
        }

        public Dictionary<NameValuePair, NameValuePair> Candidates
        {
            get { return NodeCandidates; }
        }

        /// <summary>
        /// Create a hook weight table.
        /// </summary>
        public void BuildHookWeightTable(List<NameValuePair> curXmlInstanceList, List<NameValuePair> nvList)
        {

            bool bMatched = false;
            bool sameLength = true;

            // The index fast path applies only when both lists have the same length and every name
            // pair has distance 0.
            if (curXmlInstanceList.Count == nvList.Count)
            {
                for (int i = 0; i < nvList.Count; i++)
                {
                    // Distance 0 also covers names that differ only in case, or where one name is
                    // empty. The first mismatch discards the pairs added so far and switches to
                    // the ranked search.
                    if (DamerauLevenshteinDistance(nvList[i].Name, curXmlInstanceList[i].Name) != 0)
                    {
                        NodeCandidates.Clear();
                        sameLength = false;
                        break;
                    }
                    curXmlInstanceList[i].MatchPerfection = NameValuePair.CalculatePerfection(
                        curXmlInstanceList[i].Name, nvList[i].Name);
                    nvList[i].MatchPerfection = curXmlInstanceList[i].MatchPerfection;
                    NodeCandidates.Add(curXmlInstanceList[i], nvList[i]);
                }
                if (sameLength)
                {
                    bMatched = true;
                }
            }

            if (bMatched == false)
            {
                // lastLoc is the index of the most recent exact hit. Each search starts just after
                // it, so repeated names pair up in order.
                int lastLoc = -1;

                List<HookWeightTableElement> table = new List<HookWeightTableElement>();

                for (int i = 0; i < nvList.Count; i++)
                {
                    NameValuePair nvp = nvList[i];
                    int distance = int.MaxValue;
                    NameValuePair node = null;

                    for (int j = 0; j < curXmlInstanceList.Count; j++)
                    {
                        // The scan wraps around the list. For example, with 4 nodes and lastLoc 2,
                        // the order is 3, 0, 1, 2.
                        NameValuePair curNode = curXmlInstanceList[(j + lastLoc + 1) % curXmlInstanceList.Count];
                        int curDistance = DamerauLevenshteinDistance(curNode.Name, nvp.Name);
                        // The strict comparison keeps the first node found at the smallest
                        // distance, in scan order.
                        if (curDistance < distance)
                        {
                            node = curNode;
                            distance = curDistance;

                            if (curDistance == 0)
                            {
                                lastLoc = (j + lastLoc + 1) % curXmlInstanceList.Count;
                                break;
                            }
                        }
                    }
                    node.MatchPerfection = nvp.MatchPerfection = NameValuePair.CalculatePerfection(node.Name, nvp.Name);
                    table.Add(new HookWeightTableElement(distance, node, nvp));
                }

                // List.Sort is not stable, so rows with equal distance have no guaranteed order.
                table.Sort();

                // Greedy pairing: the closest remaining row is taken, and every other row that
                // uses the same node or the same clipboard entry is discarded, so each side is
                // used at most once.
                while (table.Count > 0)
                {
                    HookWeightTableElement firstElementInTable = table[0];

                    if (!NodeCandidates.ContainsKey(firstElementInTable.Key))
                    {
                        NodeCandidates.Add(firstElementInTable.Key, firstElementInTable.Value);
                        table.RemoveAll(item => { return item.Key == firstElementInTable.Key || item.Value == firstElementInTable.Value; });
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "Same Key Alreay exists which is an error. Key = " + firstElementInTable.Key.Name + " Value = " + firstElementInTable.Value);
                    }
                }
            }

            return;
        }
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
        /// Optimal string alignment distance, compared case-insensitively: insertions, deletions,
        /// substitutions and swaps of two adjacent characters each cost 1. An empty string on
        /// either side returns 0.
        /// </summary>
        private int DamerauLevenshteinDistance(string str1, string str2)
        {
            str1 = str1.ToLower();
            str2 = str2.ToLower();
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2) || str1.Equals(str2))
            {
                return 0;
            }

            int[,] m = new int[str1.Length + 1, str2.Length + 1];
            int cost = 0;

            for (int i = 0; i < str1.Length + 1; i++)
            {
                m[i, 0] = i;
            }

            for (int j = 0; j < str2.Length + 1; j++)
            {
                m[0, j] = j;
            }

            for (int i = 1; i < str1.Length + 1; i++)
            {
                for (int j = 1; j < str2.Length + 1; j++)
                {
                    cost = str1[i - 1] == str2[j - 1] ? 0 : 1;
                    m[i, j] = GetMin(m[i - 1, j - 1] + cost, m[i, j - 1] + 1, m[i - 1, j] + 1);
                    // Adjacent swap: "ab" against "ba" would cost 2 as two substitutions, but this
                    // step lowers m[2, 2] to m[0, 0] + 1 = 1.
                    if ((i > 1) && (j > 1) && ((str1[i - 1] == str2[j - 2]) && (str1[i - 2] == str2[j - 1])))
                    {
                        m[i, j] = GetMin(m[i, j], m[i - 2, j - 2] + cost);
                    }
                }
            }

            return m[str1.Length, str2.Length];
        }
    }
}

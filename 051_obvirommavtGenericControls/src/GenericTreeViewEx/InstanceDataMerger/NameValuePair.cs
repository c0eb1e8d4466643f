/*
 * Holds a name, a value and the tree element they belong to, plus a match grade that is set during
 * mapping. CalculatePerfection grades two names: Perfect when they are equal ignoring case and
 * underscores, Fuzzy when their longest common substring is long enough, and Rouge otherwise.
 */
using System;
using System.Linq;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// This is the class to save the name value pair
    /// </summary>
    class NameValuePair
    {
        /// <summary>
        /// Name of the element
        /// </summary>
        public string Name;

        /// <summary>
        /// Value of the element
        /// </summary>
        public string Value;

        /// <summary>
        /// Reference to the element
        /// </summary>
        public ConfigElementTreeViewModel Tag;

        /// <summary>
        /// Starts as Fuzzy, not Rouge (the enum's zero value), until a mapper overwrites it with
        /// the result of CalculatePerfection.
        /// </summary>
        public MatchPerfectionType MatchPerfection = MatchPerfectionType.Fuzzy;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">name of the element</param>
        /// <param name="value">value of the element</param>
        /// <param name="configElementTreeViewModel">reference to the element</param>
        public NameValuePair(string name, string value, ConfigElementTreeViewModel configElementTreeViewModel)
        {
            this.Name = name;
            this.Value = value;
            this.Tag = configElementTreeViewModel;
        }

        public enum MatchPerfectionType
        {
            Rouge = 0,
            Perfect,
            Fuzzy
        }

        /// <summary>
        /// Underscores and case are ignored, so "Rx_Gain" and "rxgain" are Perfect; a name made
        /// only of underscores becomes empty and gives Rouge, and a null name throws at Replace.
        /// </summary>
        public static MatchPerfectionType CalculatePerfection(string str1, string str2)
        {
            int requirementMinimalMatchSigCharacters = 9;
            MatchPerfectionType result = MatchPerfectionType.Rouge;

            str1 = str1.Replace("_", "");
            str2 = str2.Replace("_", "");

            str1 = str1.ToLower();
            str2 = str2.ToLower();

            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return MatchPerfectionType.Rouge;
            }
            else if (str1.Equals(str2))
            {
                return MatchPerfectionType.Perfect;
            }

            //Longest Common Substring
            //http://en.wikibooks.org/wiki/Algorithm_Implementation/Strings/Longest_common_substring
            //http://en.wikipedia.org/wiki/Longest_common_substring_problem
            int[,] L = new int[str1.Length, str2.Length];
            // z ends as the length of the longest common substring, where L[i, j] is the length of
            // the common run ending at str1[i] and str2[j].
            int z = 0;

            for (int i = 0; i < str1.Length; ++i)
            {
                for (int j = 0; j < str2.Length; ++j)
                {
                    if (str1[i] != str2[j])
                    {
                        L[i, j] = 0;
                    }
                    else
                    {
                         if (i == 0 || j == 0)
                         {
                             L[i, j] = 1;
                         }
                         else
                         {
                             L[i, j] = 1 + L[i - 1, j - 1];
                         }

                        if (L[i, j] > z)
                        {
                            z = L[i, j];
                        }
                    }
                }
            }

            if(z == str1.Length && z == str2.Length)
            {
                result = MatchPerfectionType.Perfect;
            }
            else if(z >= requirementMinimalMatchSigCharacters 
                || z >= Math.Min(str2.Length, str1.Length))
            {
                // Fuzzy needs a common run of at least 9 characters, or one that covers the whole
                // shorter name. Example: "Gain" and "RxGain_Left" give z = 4, equal to the shorter
                // length of 4, so the result is Fuzzy; "VolumeIdx" and "VolumeStep" give z = 6,
                // which is under 9 on both tests, so the result is Rouge.
                result = MatchPerfectionType.Fuzzy;
            }
            else
            {
                result = MatchPerfectionType.Rouge;
            }

            return result;
        }

    }
}

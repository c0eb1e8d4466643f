/*
 * Holds a name and value, used both for pasted data and for items read from an XML instance. For
 * XML items, XmlTag points to the element whose value attribute a paste rewrites.
 * CalculatePerfection grades how closely two names match by their longest common substring.
 */
using System.Xml;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    public class NameValuePair
    {
        public enum MatchPerfectionType
        {
            Rouge,
            Perfect,
            Fuzzy
        }
        public string Name;
        public string Value;
        public XmlElement XmlTag;
        /// <summary>
        /// Stays Fuzzy unless code assigns another value.
        /// </summary>
        public MatchPerfectionType MatchPerfection = MatchPerfectionType.Fuzzy;

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
            XmlTag = null;
        }

        public static MatchPerfectionType CalculatePerfection(string str1, string str2)
        {
            int MINIMAL_COMMON_LENGTH = 9;
            str1 = str1.Replace("_", "");
            str2 = str2.Replace("_", "");
            str1 = str1.ToLower();
            str2 = str2.ToLower();

            // A name that is empty after removing underscores always grades as Rouge.
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
                return MatchPerfectionType.Rouge;

            // Commoness[p,q] is the length of the common run ending at str1[p] and str2[q]. max
            // keeps the longest run seen.
            int[,] Commoness = new int[str1.Length, str2.Length];
            int max = 0;
            for (int p = 0; p < str1.Length; ++p)
            {
                for (int q = 0; q < str2.Length; ++q)
                {
                    if (str1[p] != str2[q])
                    {
                        Commoness[p, q] = 0;
                    }
                    else
                    {
                        if ((p == 0) || (q == 0))
                        {
                            Commoness[p, q] = 1;
                        }
                        else
                        {
                            Commoness[p, q] = 1 + Commoness[p - 1, q - 1];
                        }

                        if (Commoness[p, q] > max)
                        {
                            max = Commoness[p, q];
                        }
                    }
                }
            }

            // Equal lengths fully covered means identical strings. For "GAIN_LEVEL" against
            // "gainlevel2" (9 and 10 characters), max is 9, which gives Fuzzy. For "eqband1"
            // against "eqband2", max is 6, below both 9 and 7, which gives Rouge.
            if ((max == str1.Length) && (max == str2.Length))
                return MatchPerfectionType.Perfect;
            else if (max >= MINIMAL_COMMON_LENGTH || max >= System.Math.Min(str2.Length, str1.Length))
                return MatchPerfectionType.Fuzzy;
            else
                return MatchPerfectionType.Rouge;
        }
    }
}

/*
 * Scores one possible pairing of a pasted name/value pair (source) with an item read from XML
 * (target). Elements sort by ascending distance, so NameNodeMapper takes the closest names first.
 */
using System;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{ 
    public class HookWeightTableElement : IComparable<HookWeightTableElement>
    {
        public int distance;
        public NameValuePair source;
        public NameValuePair target;
        public HookWeightTableElement(int d, NameValuePair src, NameValuePair tgt)
        {
            distance = d;
            source = src;
            target = tgt;
        }


        #region IComparable<HookWeightTableElement> Members

        public int CompareTo(HookWeightTableElement other)
        {
            // A null other sorts before this element. Equal distances compare as 0, and List.Sort
            // is not stable, so their order after sorting is not fixed.
            if (other == null)
                return 1;
            return distance.CompareTo(other.distance); 
        }

        #endregion
    }
}

using System;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// This is the hook weight table element
    /// </summary>
    class HookWeightTableElement : IComparable<HookWeightTableElement>
    {   
        /// <summary>
        /// The member defines the distance
        /// </summary>
        public int Distance;

        /// <summary>
        /// The member defines the key
        /// </summary>
        public NameValuePair Key;

        /// <summary>
        /// The member defines the value
        /// </summary>
        public NameValuePair Value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="d"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public HookWeightTableElement(int d, NameValuePair key, NameValuePair value)
        {
            Distance = d;
            Key = key;
            Value = value;
        }


        #region IComparable<HookWeightTableElement> Members
        /// <summary>
        /// CompareTo method
        /// </summary>
        /// <param name="otherElement"></param>
        /// <returns></returns>
        public int CompareTo(HookWeightTableElement otherElement)
        {
            // A null element sorts before every non-null element.
            if (otherElement == null)
            {
                return 1;
            }
            else
            {
                // Only Distance is compared, and List.Sort is not stable, so elements with equal
                // distance can come out in any order.
                return this.Distance.CompareTo(otherElement.Distance);
            }
        }

        #endregion
    }
}

using System;

namespace CustomControls
{
    /// <summary>
    /// Carries one confirmed cell edit to AfterSubItemModified handlers. Only Cancel is writable,
    /// so a handler can reject the edit but cannot change the text that gets stored.
    /// </summary>
    public class SubItemEditEventArgs : EventArgs
    {
        // the flag for cancel
        private bool m_blnCancel;
        // the sub item string value
        private string m_strValue;
        // the item id
        private int m_intItemID;
        // the sub item id
        private int m_intSubItemID;

        /// <summary>
        /// returns the string value of the sub item in the ListView
        /// </summary>
        public string Value
        {
            get { return m_strValue; }
        }

        /// <summary>
        /// justifies whether to cancel the edit of the sub item
        /// </summary>
        public bool Cancel
        {
            // This is read back after the handlers return. If any handler sets it to true, the
            // cell keeps its old text and the edit box stays selected.
            get { return m_blnCancel; }
            set { m_blnCancel = value; }
        }

        /// <summary>
        /// Gives the Item's index
        /// </summary>
        public int ItemIndex
        {
            get { return m_intItemID; }
        }

        /// <summary>
        /// Gives the Sub Item's index
        /// </summary>
        public int SubItemIndex
        {
            get { return m_intSubItemID; }
        }

        /// <summary>
        /// Does the default assignment and initialization of the 
        /// Constructor
        /// </summary>
        /// <param name="intItemIndex">item's id</param>
        /// <param name="intSubItemIndex">sub item's id</param>
        /// <param name="strSubItemValue">sub item's string value</param>
        public SubItemEditEventArgs(int intItemIndex, int intSubItemIndex, string strSubItemValue)
        {
            // These come from IndexOf, so they are zero-based. Column 0 is the item's own text.
            m_intItemID = intItemIndex;
            m_intSubItemID = intSubItemIndex;
            m_strValue = strSubItemValue;
            // Edits are accepted unless a handler says otherwise.
            m_blnCancel = false;
        }
    }
}

using System;

namespace obviro.mm.avt.UtilityLib
{
    /// <summary>
    /// Utitility definition that are used commonly
    /// </summary>
    public static class Common
    {
        #region Constants

        /// <summary>
        /// The top region address
        /// </summary>
        public const byte TOP_REGION_ADDR = 13;

        #endregion

        #region Data Structures

        /// <summary>
        /// Action
        /// </summary>
        public class ActionCdc
        {
            /// <summary>
            /// Plain pair of an action type and an action value. Both stay writable after
            /// construction, and no range is checked.
            /// </summary>
            public ActionCdc(uint actionType, uint actionValue)
            {
                m_actionType = actionType;
                m_actionValue = actionValue;
            }

            uint m_actionType;
            /// <summary>
            /// Gets or Sets the Action Type
            /// </summary>
            public uint ActionType
            {
                get { return m_actionType; }
                set { m_actionType = value; }
            }

            uint m_actionValue;
            /// <summary>
            /// Gets or Sets the Action Value
            /// </summary>
            public uint ActionValue
            {
                get { return m_actionValue; }
                set { m_actionValue = value; }
            }
        }

        #endregion
    }
}

using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Base arguments for session manager events, carrying a result code.
    /// </summary>
    public class QSMEventArgs : EventArgs
    {
        #region Constructors
        public QSMEventArgs()
        {
            // Without an explicit result the event reports ERROR_UNKNOWN.
            m_EventResult = QSM_RESULT.ERROR_UNKNOWN;
        }

        public QSMEventArgs(QSM_RESULT eventResult)
        {
            m_EventResult = eventResult;
        }
        #endregion Public Methods
        /// <summary>
        /// This method is most oftenly used to get a string version of 
        /// the event, for conveying stuff in log messages and exceptions.
        /// Derived classes should ovverride this method to get strings
        /// specific to the handled event and its arguments
        /// </summary>
        /// <returns>String representation</returns>
        public virtual string EventString()
        {
            // The default text is just the result name.
            return this.m_EventResult.ToString();
        }

        #region Protected data members
        protected internal QSM_RESULT m_EventResult;
        #endregion Protected data members

    }
}

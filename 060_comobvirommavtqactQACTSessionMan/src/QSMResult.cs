using System;

using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// This class stores the result of an API used in the library.
    /// It has the error/success status of the API and the associated 
    /// logging messages.
    /// </summary>
    public class QSMResult
    {
        /// <summary>
        /// The result type to indicate the status of the API.
        /// </summary>
        public enum QSM_RESULT_TYPE
        {
            /// <summary>
            /// Ordering matters: AddResultItem lets an ERROR replace anything, but nothing else
            /// replaces an ERROR once one is recorded.
            /// </summary>
            INFO = 0,       // Sucess
            WARNING = 1,    // Successfully performed with lowest priority exception
            ERROR = 2       // Failed with a specific error encountered
        };

        // Tag for logging messages
        private static String QSMLogTag = "QSM";

        /// <summary>
        /// Flag to indicate if the lastResult was intialized once
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Stores the information about the API success/failure
        /// </summary>
        private subResult m_LastResult;

        /// <summary>
        /// Gets the result type 
        /// </summary>
        public QSM_RESULT_TYPE Type
        {
            // Before any Log* call this reads ERROR from the default constructor, so a result that
            // nobody logged to reports failure.
            get { return m_LastResult.m_Type; }            
        }

        /// <summary>
        /// Gets or sets the result code for this result
        /// </summary>
        public QSM_RESULT Code
        {
            // The setter changes only the code. It leaves the type and message alone and skips the
            // priority rules in AddResultItem.
            get { return m_LastResult.m_Code; }
            set { m_LastResult.m_Code = value; }
        }

        /// <summary>
        /// Gets the most recent logging message for the API
        /// </summary>
        public String LogMessage
        {
            // Null until a result with a non-blank message is recorded. Later blank messages keep
            // the earlier text.
            get { return this.m_LastResult.m_Logmessage; }
        }

        /// <summary>
        /// Constructor for QAUD result
        /// </summary>
        public QSMResult()
        {
            // Set it to unknown type and unknown error initially.
            // if the first call to AddResult is an error it will replace this value
            m_LastResult = new subResult(QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN);
        }

        /// <summary>
        /// isInitialized stays false here, so the first Log* call still overwrites this type and
        /// code, even a WARNING or INFO over an ERROR.
        /// </summary>
        internal QSMResult(QSM_RESULT_TYPE resultType, QSM_RESULT resultCode, String message)
        {
            m_LastResult = new subResult(resultType, resultCode, message);
        }

        internal void LogError(QSM_RESULT resultCode)
        {
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.ERROR, resultCode));
        }

        /// <summary>
        /// Helper function to log an error to the result
        /// </summary>
        /// <param name="resultCode">Error code to indicate what caused the error</param>
        /// <param name="message">Log message that describes the error</param>        
        public void LogError(QSM_RESULT resultCode, String message)
        {
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.ERROR, resultCode, message));
        }

        /// <summary>
        /// Helper function to log an error exception to the result
        /// </summary>
        /// <param name="resultCode">Error code to indicate what caused the error</param>
        /// <param name="exceptionMsg"> the exception message</param>
        /// <param name="exceptionStackTrace">the exception stacktrace</param>
        internal void LogError(QSM_RESULT resultCode, String message, string exceptionMsg, string exceptionStackTrace)
        {
            // Layout is message, then the exception message indented one tab, then the stack trace
            // indented two tabs, each on its own CRLF line.
            string strLogMessage = string.Format("{0}\r\n\t{1}\r\n\t\t{2}",message, exceptionMsg, exceptionStackTrace);
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.ERROR, resultCode, strLogMessage));
        }

        /// <summary>
        /// Helper function to log success status with no log messages
        /// </summary>
        public void LogSuccess()
        {
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS));
        }

        /// <summary>
        /// Helper function to log success to the result
        /// </summary>        
        /// <param name="message">Informational Log message</param>                
        internal void LogSuccess(String message)
        {            
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, message));            
        }

        /// <summary>
        /// Helper function to log a warning to the result
        /// </summary>
        /// <param name="resultCode">Error code to indicate what caused the error</param>
        /// <param name="message">Warning Log message that describes the error</param>
        public void LogWarning(QSM_RESULT resultCode, String message)
        {
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.WARNING, resultCode, message));
        }

        internal void LogWarning(QSM_RESULT resultCode)
        {
            this.AddResultItem(new subResult(QSM_RESULT_TYPE.WARNING, resultCode));
        }

        /// <summary>
        /// Helper function to add a Result Item. 
        /// Ensures there is only one result we report overall. Doesnt report Warning or Info, if error exists
        /// Error gets more priority than a warning
        /// Warning gets more priority than an Info and a success
        /// </summary>
        /// <param name="sr">result subitem to be added</param>
        private void AddResultItem(subResult sr)
        {
            // The first recorded item always wins over the constructor's placeholder
            // ERROR_UNKNOWN, whatever its type.
            if (!this.isInitialized)
            {
                this.m_LastResult.m_Type = sr.m_Type;
                this.m_LastResult.m_Code = sr.m_Code;                
                this.isInitialized = true;

                // A null or whitespace-only message does not replace the stored message.
                if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
                {
                    this.m_LastResult.m_Logmessage = sr.m_Logmessage;
                }
            }
            else if ((sr.m_Type == QSM_RESULT_TYPE.ERROR) || (this.m_LastResult.m_Type != QSM_RESULT_TYPE.ERROR))
            {
                // We only overwrite the results if it is an error or it over-writes a non-Error message
                this.m_LastResult.m_Code = sr.m_Code;
                this.m_LastResult.m_Type = sr.m_Type;
                // If the new item has no text, the previous message stays, even when its code and
                // type have been replaced.
                if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
                {
                    this.m_LastResult.m_Logmessage = sr.m_Logmessage;
                }
            }

            // INFO items always go to the verbose log, even with a null message, and the method
            // returns before the message check below.
            if( sr.m_Type == QSM_RESULT_TYPE.INFO)
            {
                Logger.Instance.LogToVerbose(LogMsgTypes.Information,QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
                return;
            }

            // Errors and warnings with no text change the stored state but write nothing to the
            // log.
            if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
            {
                if (sr.m_Type == QSM_RESULT_TYPE.ERROR)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
                }
                else
                {
                    Logger.Instance.LogEx(LogMsgTypes.Information, QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
                }
            }
        }

        /// <summary>
        /// subResult class stores the status to each error/success/info/warning
        /// all this are stored as sub-results for each successful/unsuccessful API call.
        /// </summary>
        private class subResult
        {
            public QSM_RESULT_TYPE m_Type;
            public QSM_RESULT m_Code;
            public String m_Logmessage;
            /// <summary>
            /// Set when the item is created. Nothing in this class reads it.
            /// </summary>
            public System.DateTime m_Timestamp;

            /// <summary>
            /// Creates a subresult with a logging message
            /// </summary>
            /// <param name="type">result type</param>
            /// <param name="code">result code</param>
            /// <param name="logMessage">Log message associated with the result</param>            
            public subResult(QSM_RESULT_TYPE type, QSM_RESULT code, String logMessage)
            {
                this.m_Type = type;
                this.m_Code = code;
                this.m_Logmessage = logMessage;
                this.m_Timestamp = System.DateTime.Now;
            }

            /// <summary>
            /// Creates a subresult with no logging message
            /// </summary>
            /// <param name="type">result type</param>
            /// <param name="code">result code</param>            
            public subResult(QSM_RESULT_TYPE type, QSM_RESULT code)
            {
                this.m_Type = type;
                this.m_Code = code;
                this.m_Logmessage = null;
                this.m_Timestamp = System.DateTime.Now;
            }
        }

        /// <summary>
        /// This static helper only writes to the log. It does not touch any QSMResult instance
        /// state.
        /// </summary>
        internal static void LogError(string strLog, QSM_RESULT resultCode = QSM_RESULT.ERROR_UNKNOWN)
        {
            Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, strLog,resultCode.ToString());                
        }
        internal static void LogException(string strLogMessage, string strStackTrace, QSM_RESULT resultCode = QSM_RESULT.ERROR_UNKNOWN)
        {
            Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, strLogMessage,strStackTrace);   
        }
        internal static void LogInfo(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog);
        }
        internal static void LogWarning(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog);
        }     
        /// <summary>
        /// Same as LogWarning, but also routes the line to the main log control through its id.
        /// </summary>
        internal static void LogWarningToUI(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog,Logger.Instance.MainLogControlId);
        }
    }
}

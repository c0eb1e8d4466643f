/*
 * Collapses the outcome of a sequence of operations into one retained result and forwards each
 * entry to the shared Logger. The first Log* call overwrites the starting type and code
 * unconditionally. After that, an ERROR can be replaced only by another ERROR, so later warnings
 * or successes cannot hide a failure. Static helpers log directly without touching instance state.
 */
using System;

using obviro.mm.avt.Diagnostics.Logging;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class OBPMSMResult
    {
        /// <summary>
        /// Error/Warning/Info
        /// </summary>
        public enum OBPMSM_RESULT_TYPE
        {
            INFO,
            WARNING,
            ERROR
        };

        /// <summary>
        /// False until the first Log* call. While it is false, AddResultItem overwrites type and
        /// code unconditionally, so the constructor's starting values never block the first real
        /// result.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// The single retained result. Every Log* call folds into this one entry rather than
        /// keeping a list, and Type, Code and LogMessage read from it.
        /// </summary>
        private subResult m_LastResult;

        private class subResult
        {
            public OBPMSMResult.OBPMSM_RESULT_TYPE m_Type;
            public OBPM_QSM_RESULT m_Code;
            public string m_Logmessage;
            public DateTime m_Timestamp;

            public subResult(OBPMSM_RESULT_TYPE type, OBPM_QSM_RESULT code, string logMessage)
            {
                this.m_Type = type;
                this.m_Code = code;
                this.m_Logmessage = logMessage;
                this.m_Timestamp = DateTime.Now;
            }

            public subResult(OBPMSM_RESULT_TYPE type, OBPM_QSM_RESULT code)
            {
                this.m_Type = type;
                this.m_Code = code;
                this.m_Logmessage = null;
                this.m_Timestamp = DateTime.Now;
            }
        }

        public OBPMSM_RESULT_TYPE Type
        {
            get
            {
                return m_LastResult.m_Type;
            }
        }

        public OBPM_QSM_RESULT Code
        {
            get
            {
                return m_LastResult.m_Code;
            }

            set
            {
                m_LastResult.m_Code = value;
            }
        }

        public string LogMessage
        {
            get
            {
                return m_LastResult.m_Logmessage;
            }
        }

        public OBPMSMResult()
        {
            // Placeholder ERROR/ERROR_UNKNOWN state, reported only if no Log* method is ever
            // called. The first call replaces it, even with a success.
            m_LastResult = new subResult(OBPMSM_RESULT_TYPE.ERROR, OBPM_QSM_RESULT.ERROR_UNKNOWN);
        }

        internal OBPMSMResult(OBPMSM_RESULT_TYPE resultType, OBPM_QSM_RESULT resultCode, string message)
        {
            // Seeds the retained entry with the given values but leaves isInitialized false. The
            // first later Log* call still overwrites type and code, though a blank message in that
            // call keeps this message.
            m_LastResult = new subResult(resultType, resultCode, message);
        }

        internal void LogError(OBPM_QSM_RESULT resultCode)
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.ERROR, resultCode));
        }

        public void LogError(OBPM_QSM_RESULT resultCode, string message)
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.ERROR, resultCode, message));
        }

        internal void LogError(OBPM_QSM_RESULT resultCode, string message, string exceptionMsg, string exceptionStackTrace)
        {
            // The layout is the message, then the exception text indented one tab, then the stack
            // trace indented two tabs, each on its own CRLF-separated line.
            string complete = string.Format("{0}\r\n\t{1}\r\n\t\t{2}", message, exceptionMsg, exceptionStackTrace);
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.ERROR, resultCode, complete));
        }
        public void LogSuccess()
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.INFO, OBPM_QSM_RESULT.SUCCESS));
        }

        public void LogSuccess(string message)
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.INFO, OBPM_QSM_RESULT.SUCCESS, message));
        }

        public void LogWarning(OBPM_QSM_RESULT resultCode, string message)
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.WARNING, resultCode, message));
        }

        internal void LogWarning(OBPM_QSM_RESULT resultCode)
        {
            AddResultItem(new subResult(OBPMSM_RESULT_TYPE.WARNING, resultCode));
        }

        /// <summary>
        /// Merges sr into the retained entry, then writes sr to the Logger. Example:
        /// LogWarning(c1,"w"), then LogError(c2,"e"), then LogSuccess("ok") leaves ERROR/c2/"e",
        /// because once the retained type is ERROR only another ERROR replaces it. Without the
        /// error, the success would have replaced the warning.
        /// </summary>
        private void AddResultItem(subResult sr)
        {
            if (!isInitialized)
            {
                //We need to initialize "state" for log level & code
                m_LastResult.m_Type = sr.m_Type;
                m_LastResult.m_Code = sr.m_Code;
                isInitialized = true;
                // A null or whitespace-only message leaves the earlier message in place, so type
                // and code can change while LogMessage still shows older text.
                if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
                {
                    m_LastResult.m_Logmessage = sr.m_Logmessage;
                }
            }
            else
            {
                //only overwrite if the current logged result is not an error or the new result is an error. Once error is loggin, we want to preserve that log state.
                // For example, we don't want info message to overwrite a previously logged error.
                if ((sr.m_Type == OBPMSM_RESULT_TYPE.ERROR) || (m_LastResult.m_Type != OBPMSM_RESULT_TYPE.ERROR))
                {
                    // Reached when the new item is an ERROR or the retained one is not. An ERROR
                    // can therefore replace an earlier ERROR, so the last error logged wins.
                    m_LastResult.m_Code = sr.m_Code;
                    m_LastResult.m_Type = sr.m_Type;
                    if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
                    {
                        m_LastResult.m_Logmessage = sr.m_Logmessage;
                    }
                }
            }

            // Logging runs for every item, whether or not it changed the retained entry. INFO
            // items go to the verbose log even when their message is null or blank.
            if (sr.m_Type == OBPMSM_RESULT_TYPE.INFO)
            {
                Logger.Instance.LogToVerbose(LogMsgTypes.Information, QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
                return;
            }

            // Errors and warnings with a null or blank message are not written to the Logger; they
            // only affect the retained state.
            if ((sr.m_Logmessage != null) && (sr.m_Logmessage.Trim().Length > 0))
            {
                if (sr.m_Type == OBPMSM_RESULT_TYPE.ERROR)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
                    return;
                }
                Logger.Instance.LogEx(LogMsgTypes.Information, QSMLogTag, sr.m_Logmessage, sr.m_Code.ToString());
            }
        }

        static string QSMLogTag = "OBPMSM"; //OBPM Session Manager

        /// <summary>
        /// Static helpers write straight to the Logger and leave every instance's retained result
        /// untouched.
        /// </summary>
        internal static void LogError(string strLog, OBPM_QSM_RESULT resultCode = OBPM_QSM_RESULT.ERROR_UNKNOWN)
        {
            Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, strLog, resultCode.ToString());
        }

        internal static void LogException(string strLogMessage, string strStackTrace, OBPM_QSM_RESULT resultCode = OBPM_QSM_RESULT.ERROR_UNKNOWN)
        {
            Logger.Instance.LogEx(LogMsgTypes.Error, QSMLogTag, strLogMessage, strStackTrace);
        }

        internal static void LogInfo(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog);
        }

        internal static void LogWarning(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog);
        }
        internal static void LogWarningToUI(string strLog)
        {
            Logger.Instance.Log(LogMsgTypes.Information, QSMLogTag, strLog, Logger.Instance.MainLogControlId);
        }
    }
}

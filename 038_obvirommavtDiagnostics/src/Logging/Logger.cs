/*
 * Routes application log messages to a timestamped file and to on-screen log views. Logger is a
 * lazily created singleton, and InitializeLogger must run first. It builds one TraceSource per
 * LogLevels value and wires the sources up to the configured level to a shared file listener. Each
 * Log overload formats the text as "[tag]\tType: message" and traces it through the source for its
 * level, then through the source of every requested view made by GetLogViewControl. The Ex
 * overloads join a short and a detailed message with DELIMITER, which the listeners split again
 * for display.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging.Listeners;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace obviro.mm.avt.Diagnostics.Logging
{
    public class ControlIdConstants
    {
        #region Public Constants

        /// <summary>
        /// string Id for Adie RTC log view control.
        /// Use this ID to bind log messages to Adie RTC logview control
        /// </summary>
        public const string ADIE_RTC_CONTROL_ID = "MainLogControl";

        #endregion
    }

    public class Logger : ILogger
    {
        #region Internal Constants

        /// <summary>
        /// Separator between short and detailed text. GetMessageDivided splits on its first
        /// occurrence, so any later occurrence stays inside the detailed part.
        /// </summary>
        internal const string DELIMITER = "|::|";

        #endregion

        #region Private Constants

        private const string _mainLogControlId = "MainLogControl";

        #endregion

        #region Private Member Fields

        private static ILogger _singletonInstance;
        private LogLevels _configuredLogLevel;
        private Dictionary<LogLevels, TraceSource> _logLevelToTraceSourceMap;
        /// <summary>
        /// Filled by GetLogViewControl and emptied by DisposeLogViewControl; only ids present here
        /// receive messages.
        /// </summary>
        private Dictionary<string, TraceSource> _controlIdToTraceSourceMap;
        private string _completeLogFilePath = string.Empty;
        /// <summary>
        /// Taken when the singleton is created, so the log file name reflects the first access to
        /// Instance rather than the InitializeLogger call.
        /// </summary>
        private DateTime _loggerTimestamp;

        //default config
        private bool _isInitialized = false;
        /// <summary>
        /// Applied as the event type filter of every view listener created later.
        /// </summary>
        private SourceLevels _listenerFilterSourceLevels = SourceLevels.All;

        #endregion

        #region Constructor

        private Logger()
        {
            _loggerTimestamp = DateTime.Now;
        }

        #endregion

        #region Public Interface 

        public static ILogger Instance
        {
            get
            {
                if (_singletonInstance == null)
                {
                    _singletonInstance = new Logger();
                }

                return _singletonInstance;
            }
        } 

        public bool InitializeLogger(string logsFolder, string logFilePrefix, LogLevels logLevel, SourceLevels sourceLevels = SourceLevels.All)
        {
            if (_isInitialized)
            {
                Log(LogMsgTypes.Warning, "Logger", "Logger already initialized");
                return false;
            }

            // The flag is set before the try block, so after a failed attempt any retry still
            // returns false.
            _isInitialized = true;

            bool returnVal = true;

            try
            {
                Trace.AutoFlush = true;

                // logsFolder is relative to the current directory; Path.Combine returns it
                // unchanged when it is already rooted.
                string logFilesParentFolder = Path.Combine(Directory.GetCurrentDirectory(), logsFolder);

                if (!Directory.Exists(logFilesParentFolder))
                {
                    Directory.CreateDirectory(logFilesParentFolder);
                }

                // The file name is the prefix, an underscore, then month_day_year run together
                // with hours, minutes and seconds, e.g. prefix "app" gives
                // app_MM_dd_yyyyHHmmss.log with those fields filled in.
                string timeString = _loggerTimestamp.ToString("MM_dd_yyyyHHmmss");
                string logFile = logFilePrefix + "_" + timeString + ".log";
                _completeLogFilePath = Path.Combine(logFilesParentFolder, logFile);

                // Removes the DefaultTraceListener from the Debug listener collection, so output
                // is not also sent to the debugger.
                Debug.Listeners.Remove("Default");

                TraceListener globalTraceListener = new DataTimeTextWriterTraceListener(_completeLogFilePath);

                _configuredLogLevel = logLevel;
                _listenerFilterSourceLevels = sourceLevels;
                // This listener drops events whose type falls outside sourceLevels, even when the
                // source passes them.
                globalTraceListener.Filter = new EventTypeFilter(sourceLevels);

                IEnumerable<LogLevels> logLevels = Enum.GetValues(typeof(LogLevels)).Cast<LogLevels>();
                _logLevelToTraceSourceMap = new Dictionary<LogLevels, TraceSource>();

                foreach (LogLevels level in logLevels)
                {
                    _logLevelToTraceSourceMap.Add(level, new TraceSource(level + "Source"));

                    // Levels whose numeric value is at most the configured one write to the file;
                    // e.g. a configured value of 1 enables levels 0 and 1. The others keep the
                    // default switch, which passes nothing, and their default listener.
                    if ((int) logLevel >= (int) level)
                    {
                        _logLevelToTraceSourceMap[level].Listeners.Remove("Default");
                        _logLevelToTraceSourceMap[level].Listeners.Add(globalTraceListener);
                        _logLevelToTraceSourceMap[level].Switch = new SourceSwitch("SourceSwitch", "All");
                    }
                }


                _controlIdToTraceSourceMap = new Dictionary<string, TraceSource>();

                // A null entry assembly, as in some hosts, throws here and makes InitializeLogger
                // return false.
                WriteInitialLogs(new List<TraceListener> { globalTraceListener }, logFile);
            }
            catch
            {
                returnVal = false;
            }

            return returnVal;
        }

        private void WriteInitialLogs(IList<TraceListener> traceListenersList, string logFileName)
        {
            foreach (TraceListener listener in traceListenersList)
            {
                AssemblyName assemblyName = Assembly.GetEntryAssembly().GetName();
                listener.WriteLine("Logging started at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "by " + assemblyName.Name + " Version = " + assemblyName.Version + " in " + logFileName);
            }
        }

        public string LogFilePath
        {
            get { return _completeLogFilePath; }
        }
        
        public string MainLogControlId
        {
            get { return _mainLogControlId; }
        }

        public void LogEx(LogLevels logLevel, LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds)
        {
            Log(logLevel, messageType, tag, GetCombinedLogMessage(shortMessage, detailedMessage), logControlIds);
        }

        /// <summary>
        /// Returns silently until InitializeLogger has built both maps. LogMsgTypes is cast
        /// straight to TraceEventType, so each value is read as the event type with the same
        /// number.
        /// </summary>
        public void Log(LogLevels logLevel, LogMsgTypes messageType, string tag, string message, params string[] logControlIds)
        {
            if (_logLevelToTraceSourceMap == null || _controlIdToTraceSourceMap == null)
            {
                return;
            }

            try
            {
                string text = GetFormattedText((TraceEventType)messageType, tag, message);
                _logLevelToTraceSourceMap[logLevel].TraceEvent((TraceEventType)messageType, 0, text);

                // Views get the message only when its level is within the configured one, using
                // the same numeric comparison as the file; unknown ids are skipped.
                if (logControlIds != null && logLevel <= _configuredLogLevel)
                {
                    for (int i = 0; i < logControlIds.Length; i++)
                    { 
                        if (_controlIdToTraceSourceMap.ContainsKey(logControlIds[i]))
                        {
                            _controlIdToTraceSourceMap[logControlIds[i]].TraceEvent
                                ((TraceEventType)messageType, 0, text);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void LogEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds)
        {
            Log(messageType, tag, GetCombinedLogMessage(shortMessage, detailedMessage), logControlIds);
        }

        /// <summary>
        /// Plain Log overloads use LogLevels.Default; LogToVerbose and LogToDebug pick their levels
        /// the same way.
        /// </summary>
        public void Log(LogMsgTypes messageType, string tag, string message, params string[] logControlIds)
        {
            Log(LogLevels.Default, messageType, tag, message, logControlIds);
        }

        public void LogToVerboseEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds)
        {
            LogToVerbose(messageType, tag, GetCombinedLogMessage(shortMessage, detailedMessage), logControlIds);
        }

        public void LogToVerbose(LogMsgTypes messageType, string tag, string message, params string[] logControlIds)
        {
            Log(LogLevels.Verbose, messageType, tag, message, logControlIds);
        }

        public void LogToDebugEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds)
        {
            LogToDebug(messageType, tag, GetCombinedLogMessage(shortMessage, detailedMessage), logControlIds);
        }

        public void LogToDebug(LogMsgTypes messageType, string tag, string message, params string[] logControlIds)
        {
            Log(LogLevels.Debug, messageType, tag, message, logControlIds);
        }

        public void LogToDebug(LogMsgTypes messageType, string tag, string message, string[] logControlIds, params object[] objs)
        {
            // Formatted with the invariant culture. An empty objs array still goes through
            // string.Format, so a lone brace in message throws to the caller, as this call is
            // outside Log's try block.
            string formatted = objs == null ? message : string.Format(System.Globalization.CultureInfo.InvariantCulture, message, objs);
            Log(LogLevels.Debug, messageType, tag, formatted, logControlIds);
        }
        #endregion


        #region Public Interface for log view

        /// <summary>
        /// Requests for a log view control for the specified control id and the corresponding logging events will be logged on to this
        /// specified logview control
        /// </summary>
        public bool GetLogViewControl(string logControlId, out Control logViewControl)
        {
            // Requires InitializeLogger to have created the map. An id already in use yields false
            // and a null control, leaving the existing view untouched.
            if (_controlIdToTraceSourceMap.ContainsKey(logControlId))
            {
                logViewControl = null;
                return false;
            }

            // The source name is the id plus "Source". Its switch passes every event, so only the
            // listener's filter, taken from the sourceLevels given at initialization, narrows
            // them.
            var traceSource = new TraceSource(logControlId + "Source")
                                  {
                                      Switch = new SourceSwitch("SourceSwitch", "All")
                                  };

            var traceListener = new LogViewControlTraceListener {Filter = new EventTypeFilter(_listenerFilterSourceLevels)};

            traceSource.Listeners.Add(traceListener);
            logViewControl = traceListener.GetLogViewerControl();

            _controlIdToTraceSourceMap.Add(logControlId, traceSource);

            return true;
        }


        /// <summary>
        /// Disposes the logview control for the specified control id and stops logging messages on to the specified logviewer
        /// </summary>
        public bool DisposeLogViewControl(string logControlId)
        {
            if (!_controlIdToTraceSourceMap.ContainsKey(logControlId))
            {
                return false;
            }

            // Flush and Close act on the source's listeners before the id is removed. A control
            // already handed out stays on screen but gets no further messages.
            _controlIdToTraceSourceMap[logControlId].Flush();
            _controlIdToTraceSourceMap[logControlId].Close();

            return (_controlIdToTraceSourceMap.Remove(logControlId));
        }

        #endregion 

        #region Cleanup Methods

        /// <summary>
        /// Closes the level sources and with them the shared file listener. View sources are not
        /// closed, and the initialized flag stays set, so InitializeLogger still refuses a second
        /// call.
        /// </summary>
        public void Close()
        {
            foreach (TraceSource traceSource in _logLevelToTraceSourceMap.Values)
            {
                traceSource.Close();
            }
        }

        #endregion 

        #region Private Methdos

        /// <summary>
        /// With both parts present the result is "A|::|B". An empty or null short part returns the
        /// detailed part alone, e.g. ("", "B") gives "B", which is later shown as a short message.
        /// Otherwise the short part is returned.
        /// </summary>
        private static string GetCombinedLogMessage(string shortMessage, string detailedMessage)
        {
            if (shortMessage != null && detailedMessage != null && shortMessage != string.Empty && detailedMessage != string.Empty)
            {
                return shortMessage + DELIMITER + detailedMessage;
            }
            else if (shortMessage == null || shortMessage == string.Empty)
            {
                return detailedMessage;
            }

            return shortMessage;
        }

        /// <summary>
        /// Splits at the first delimiter: "A|::|B|::|C" gives "A" and "B|::|C". Without a delimiter
        /// the whole text is the short message and the detailed part is empty.
        /// </summary>
        internal static void GetMessageDivided(string logMessage, out string shortMessage, out string detailedMessage)
        {
            if (logMessage.Contains(DELIMITER))
            {
                int index = logMessage.IndexOf(DELIMITER);
                shortMessage = logMessage.Substring(0, index);
                detailedMessage = logMessage.Substring(index + (DELIMITER.Length));
            }
            else
            {
                shortMessage = logMessage;
                detailedMessage = string.Empty;
            }
        }

        private static string GetFormattedText(TraceEventType messageType, string tag, string message)
        {
            // A null or blank tag gives "\tError: msg", and a tag gives "[Net]\tError: msg".
            // LogViewControlTraceListener relies on the tab and the first colon to take this
            // apart.
            if (tag == null || tag.Trim().Length == 0)
            {
                return ("\t" + messageType + ": " + message);
            }

            return ("[" + tag + "]\t" + messageType + ": " + message);
        }
        #endregion
    }
}

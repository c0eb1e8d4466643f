/*
 * Declares the logging contract and its two enums. Messages carry a level, a flag-style type, a
 * tag and text, and can be sent to log view controls named by string ids. InitializeLogger takes a
 * folder, a file prefix, a level and trace source levels and reports success as a bool. Each Log
 * variant has an Ex form that splits the text into a short and a detailed message.
 */
namespace obviro.mm.avt.Diagnostics.Logging
{
    using System.Windows.Controls;

    public enum LogLevels
    {
        Default = 0,
        /// <summary>
        /// With no explicit values, Verbose is 1 and Debug is 2.
        /// </summary>
        Verbose,
        Debug
    };
    public enum LogMsgTypes
    {
        /// <summary>
        /// Each value is a distinct bit, so the types can be combined with bitwise OR.
        /// </summary>
        Critical = 0x01,
        Error = 0x02,
        Warning = 0x04,
        Information = 0x08
    };

    public interface ILogger
    {
        string LogFilePath { get; }
        string MainLogControlId { get; }

        bool InitializeLogger(string logsFolder, string logFilePrefix, LogLevels logLevel, System.Diagnostics.SourceLevels sourceLevels = System.Diagnostics.SourceLevels.All);

        /// <summary>
        /// The params array may be empty when no control id is passed.
        /// </summary>
        void LogEx(LogLevels logLevel, LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage,
                   params string[] logControlIds);
        void Log(LogLevels logLevel, LogMsgTypes messageType, string tag, string message, params string[] logControlIds);

        void LogEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds);
        void Log(LogMsgTypes messageType, string tag, string message, params string[] logControlIds);

        void LogToVerboseEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds);
        void LogToVerbose(LogMsgTypes messageType, string tag, string message, params string[] logControlIds);

        void LogToDebugEx(LogMsgTypes messageType, string tag, string shortMessage, string detailedMessage, params string[] logControlIds);
        void LogToDebug(LogMsgTypes messageType, string tag, string message, params string[] logControlIds);
        /// <summary>
        /// Here logControlIds is a plain array because a method can have only one params array, and
        /// this overload uses it for objs.
        /// </summary>
        void LogToDebug(LogMsgTypes messageType, string tag, string message, string[] logControlIds, params object[] objs);

        /// <summary>
        /// The bool tells whether a control was returned through the out parameter.
        /// </summary>
        bool GetLogViewControl(string logControlId, out Control logViewControl);

        bool DisposeLogViewControl(string logControlId);

        void Close();
    }
}

/*
 * Shows trace events in a WPF log list instead of a file. Each listener builds its own LogListView
 * bound to a new LogListViewModel, and Logger hands that view out and feeds the listener through a
 * TraceSource. Only TraceEvent produces entries. It applies the filter, and then Log moves onto
 * the application's dispatcher. There it takes apart the text built by Logger's GetFormattedText
 * into tag, short and detailed message, and appends the entry to the view model.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.Diagnostics.Logging.Listeners
{
    internal class LogViewControlTraceListener : TraceListener
    {
        #region Constructor

        public LogViewControlTraceListener()
        {
            _logListView = new LogListView();
            _logListViewModel = new LogListViewModel();

            _logListView.DataContext = _logListViewModel;
        }
        #endregion

        #region Private Member Fields

        private LogListView _logListView;
        private LogListViewModel _logListViewModel;
        #endregion

        #region Public Methods

        public Control GetLogViewerControl()
        {
            return _logListView;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread, because the bound collection must
        /// be changed there; the calling thread waits until the entry is added.
        /// </summary>
        private void Log(TraceEventType messageType, string message)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                     new ThreadStart(() =>
                                                     {
                                                         // For "[Net]\tError: Timeout|::|retry" the tag
                                                         // becomes "[Net]". The text after the first colon, "
                                                         // Timeout|::|retry", splits into " Timeout" and
                                                         // "retry". With no tag, the tag is empty.
                                                         int tabIndex = message.IndexOf('\t');
                                                         int colonIndex = message.IndexOf(':');
                                                         string colonStrippedMessage = message.Substring(colonIndex + 1);
                                                         string shortMessage;
                                                         string detailedMessage;
                                                         Logger.GetMessageDivided(colonStrippedMessage, out shortMessage, out detailedMessage);

                                                         _logListViewModel.AddLogMessage(DateTime.Now.ToString("HH:mm:ss"),
                                                                                                 message.Substring(0, tabIndex), messageType, shortMessage, detailedMessage);
                                                     }));
        }

        #endregion

        #region TraceListener overriden methods

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
            {
                Log(eventType, message);
            }
        }

        /// <summary>
        /// Write and WriteLine are left empty, so only filtered TraceEvent calls reach the view.
        /// </summary>
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }
        #endregion
    }
}

/*
 * Holds the entries shown by LogListView and the current selection. AddLogMessage appends each
 * entry, then selects the newest one and raises PropertyChanged so a bound view can follow it. The
 * view only sees a read-only wrapper over the same collection, so additions and ClearAll show up
 * through it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace obviro.mm.avt.Diagnostics.Logging.LogViewControl
{
    internal class LogListViewModel : INotifyPropertyChanged
    {
        #region private member fields
        private ObservableCollection<LogViewModel> _logViewModelsList;
        /// <summary>
        /// Wraps _logViewModelsList, so changes to the inner list are seen and raised through this
        /// view, while the view itself cannot change the list.
        /// </summary>
        private ReadOnlyObservableCollection<LogViewModel> _readonlyLogViewModelsList;
        private LogViewModel _selectedLogMessage;
        #endregion

        #region public properties
        public ReadOnlyObservableCollection<LogViewModel> LogViewModelsList
        {
            get
            {
                return _readonlyLogViewModelsList;
            }
        }

        public LogViewModel SelectedLogMessage
        {
            get { return _selectedLogMessage; }
            set 
            { 
                _selectedLogMessage = value;
                RaisePropertyChanged("SelectedLogMessage");
            }
        }
        #endregion

        #region Public Methods
        public void CopySelectedLogMessage()
        {
            if (SelectedLogMessage == null)
            {
                return;
            }

            // Tab-separated fields: type, time, short and detailed message, e.g.
            // "Error\t12:00:01\tTimeout\tretry". The tag is left out.
            string textToCopy = SelectedLogMessage.MessageType + "\t" + SelectedLogMessage.DateTime + "\t" +
                SelectedLogMessage.ShortMessage + "\t" + SelectedLogMessage.DetailedMessage;
            // Keeps the data after the application exits, and retries up to 5 times, 2 ms apart,
            // if the clipboard is busy.
            Clipboard.SetDataObject(textToCopy, true, 5, 2);    
        }

        /// <summary>
        /// The selection is not reset here.
        /// </summary>
        public void ClearAll()
        {
            _logViewModelsList.Clear();
        }

        public void AddLogMessage(string datetime, string tag, TraceEventType messageType, string shortMessage, string detailedMessage)
        {
            var logViewModel = new LogViewModel(datetime, tag, messageType, shortMessage, detailedMessage);
            _logViewModelsList.Add(logViewModel);
            SelectedLogMessage = logViewModel;
        }
        #endregion 

        #region INotifyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 

        #region Constructor

        public LogListViewModel()
        {
            _logViewModelsList = new ObservableCollection<LogViewModel>();
            _readonlyLogViewModelsList = new ReadOnlyObservableCollection<LogViewModel>(_logViewModelsList);
        }


        #endregion 
    }
}

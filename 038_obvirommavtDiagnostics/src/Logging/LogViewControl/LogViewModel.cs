/*
 * Represents one log entry for display. The constructor fixes the time, tag, type and both message
 * parts. It derives the icon and text brush from the event type and decides whether a details
 * button is shown. Afterwards only the two Visibility properties change, raising PropertyChanged
 * for the bindings. The ShowDetailedMessage command switches the detailed text between collapsed
 * and visible.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Diagnostics;

namespace obviro.mm.avt.Diagnostics.Logging.LogViewControl
{
    internal class LogViewModel : INotifyPropertyChanged
    {
        #region Private Member Fields
        private string _dateTime;
        /// <summary>
        /// Holds one of the shared static bitmaps chosen by GetImageSource.
        /// </summary>
        private BitmapSource _imageSource;
        private string _tag;
        private TraceEventType _messageType;
        private string _shortMessage;
        private string _detailedMessage;
        private Brush _foregroundColor;
        /// <summary>
        /// RelayCommand whose action toggles DetailedMessageVisibility.
        /// </summary>
        private ICommand _showDetailedMessage;

        /// <summary>
        /// Backs DetailedMessageExists: Collapsed when there is no detailed text, so the details
        /// button stays hidden.
        /// </summary>
        private Visibility _detailsButtonVisible;
        //By default, never show the detailed message
        private Visibility _detailedMessageVisibility;
        #endregion

        #region Private Static Fields

        /// <summary>
        /// Created once from the system icons and shared by all entries, so adding entries does not
        /// convert icons again.
        /// </summary>
        private static readonly BitmapSource ERROR_IMAGE = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        private static readonly BitmapSource INFO_IMAGE = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        private static readonly BitmapSource WARN_IMAGE = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

        #endregion

        #region Private Member Methods

        /// <summary>
        /// Any value other than Collapsed, Hidden included, collapses the text, so repeated clicks
        /// alternate between Collapsed and Visible.
        /// </summary>
        private void ShowDetailedMessageAction(object obj)
        {
            if (_detailedMessageVisibility == Visibility.Collapsed)
            {
                DetailedMessageVisibility = Visibility.Visible;
            }
            else
            {
                DetailedMessageVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Critical and Error share the error icon and Warning gets the warning icon. Every other
        /// type, such as Information, Verbose, Start or Stop, falls back to the information icon.
        /// </summary>
        private static BitmapSource GetImageSource(TraceEventType messageType)
        {
            if (messageType == TraceEventType.Critical ||
                TraceEventType.Error == messageType)
            {
                return ERROR_IMAGE;
            }
            else if (messageType == TraceEventType.Warning)
            {
                return WARN_IMAGE;
            }

            return INFO_IMAGE;
        }

        /// <summary>
        /// Same grouping as GetImageSource: red for Critical and Error, maroon for Warning, black
        /// for the rest.
        /// </summary>
        private static Brush GetForegroundColor(TraceEventType messageType)
        {
            if (messageType == TraceEventType.Critical ||
                TraceEventType.Error == messageType)
            {
                return Brushes.Red;
            }
            else if (messageType == TraceEventType.Warning)
            {
                return (Brushes.Maroon);
            }

            return Brushes.Black;
        }
        #endregion 

        #region Public Properties

        public string DateTime
        {
            get
            {
                return _dateTime;
            }
        }

        public BitmapSource ImageSource
        {
            get
            {
                return _imageSource;
            }
        }

        public string Tag
        {
            get { return _tag; }
        }

        public TraceEventType MessageType
        {
            get { return _messageType; }
        }

        public string ShortMessage
        {
            get { return _shortMessage; }
        }

        public string DetailedMessage
        {
            get { return _detailedMessage; }
        }

        public Brush ForegroundColor
        {
            get { return _foregroundColor; }
        }

        public ICommand ShowDetailedMessage
        {
            get { return _showDetailedMessage; }
        }

        /// <summary>
        /// Holds a Visibility value: Visible when detailed text exists and Collapsed otherwise.
        /// </summary>
        public Visibility DetailedMessageExists
        {
            get { return _detailsButtonVisible; }
            set
            {
                _detailsButtonVisible = value;
                RaisePropertyChanged("DetailedMessageExists");
            }
        }

        public Visibility DetailedMessageVisibility
        {
            get { return _detailedMessageVisibility; }
            set 
            { 
                _detailedMessageVisibility = value;
                RaisePropertyChanged("DetailedMessageVisibility");
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Fields are set directly, so no PropertyChanged is raised while constructing.
        /// </summary>
        public LogViewModel(string datetime, string tag, TraceEventType messageType, string shortMessage, string detailedMessage)
        {
            _dateTime = datetime;
            _tag = tag;
            _messageType = messageType;
            _shortMessage = shortMessage;
            _detailedMessage = detailedMessage;

            // Null and empty detailed text are treated alike; whitespace-only text still counts as
            // present and shows the button.
            if (detailedMessage == null || detailedMessage == string.Empty)
            {
                _detailsButtonVisible = Visibility.Collapsed;
            }
            else
            {
                _detailsButtonVisible = Visibility.Visible;
            }

            _foregroundColor = GetForegroundColor(messageType);
            _imageSource = GetImageSource(messageType);
            _showDetailedMessage = new RelayCommand(ShowDetailedMessageAction);
            // Details start hidden; the user opens them through the command.
            _detailedMessageVisibility = Visibility.Collapsed;
        }

        #endregion
    }
}

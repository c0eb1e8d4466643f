namespace obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Media;
    using obviro.mm.avt.Diagnostics.Logging.LogViewControl;


    /// <summary>
    /// This class is a View Model class for representing the Param Information related to a single Param.
    /// </summary>
    public class ParamInfoViewModel : INotifyPropertyChanged
    {
        private string _paramName;
        private uint _paramId;
        /// <summary>
        /// Null until a caller sets it, as happens for deleted params.
        /// </summary>
        private Brush _foregroundBrush;
        private ICommand _paramDoubleClickCommand;


        /// <summary>
        /// Gets the name of the param.
        /// </summary>
        public string ParamName
        {
            get
            {
                return _paramName;
            }
        }


        /// <summary>
        /// Gets the param id of the param.
        /// </summary>
        public uint ParamId
        {
            get
            {
                return _paramId;
            }
        }


        /// <summary>
        /// Gets or Sets the foreground Brush, for showing for the param name in the UI.
        /// </summary>
        public Brush ForegroundBrush
        {
            get
            {
                return _foregroundBrush;
            }
            set
            {
                _foregroundBrush = value;
                RaisePropertyChanged("ForegroundBrush");
            }
        }

        /// <summary>
        /// Gets the command to be invoked when a param is double clicked in the UI Tree
        /// </summary>
        public ICommand ParamDoubleClickCommand
        {
            get
            {
                return _paramDoubleClickCommand;
            }
        }


        /// <summary>
        /// This event is fired when a param has been doubleclicked in UI.
        /// </summary>
        public event Action<uint> OnParamDoubleClicked;




        #region PropertyChanged


        /// <summary>
        /// This event notifies the listeners that a certain property has changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Function is used to raise the PropertyChanged event 
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Skipped when nobody listens, because the event field is then null.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion



        /// <summary>
        /// The name and id are fixed for the life of the instance. Only the brush can change later.
        /// </summary>
        public ParamInfoViewModel(string paramName, uint paramId)
        {
            _paramName = paramName;
            _paramId = paramId;
            _paramDoubleClickCommand = new RelayCommand(OnParamDoubleClick);
        }


        /// <summary>
        /// The command parameter is ignored. The event carries just this param's id, and the owning
        /// module adds the module id.
        /// </summary>
        private void OnParamDoubleClick(object obj)
        {
            if (OnParamDoubleClicked != null)
            {
                OnParamDoubleClicked(_paramId);
            }
        }
    }
}

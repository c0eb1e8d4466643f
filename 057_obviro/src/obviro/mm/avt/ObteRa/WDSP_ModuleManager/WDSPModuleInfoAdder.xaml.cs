using System;
using System.IO;
using System.Windows;
using System.ComponentModel;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    /// <summary>
    /// View of the WDSP Module Info Adder
    /// </summary>
    internal partial class WDSPModuleInfoAdder : Window, INotifyPropertyChanged
    {
        #region Variables

        /// <summary> Logger used by this window </summary>
        private ILogger _logger;

        /// <summary> Module Id of the Module Info to be added </summary>
        private string _moduleIdStr;

        private MODULE_LOADING_TYPE _selectedModuleLoadingType;
        private LOADING_METAINFO _selectedLoadingMetaInfo;
        private string _libraryFilePath;

        #endregion


        #region Properties

        /// <summary> Module Id of the Module Info to be added </summary>
        public string ModuleIdStr
        {
            get
            {
                return _moduleIdStr;
            }
            set
            {
                _moduleIdStr = value;
                RaisePropertyChanged("ModuleIdStr");
            }
        }

        /// <summary> Loading Type of the Module Info to be added </summary>
        public MODULE_LOADING_TYPE SelectedModuleLoadingType
        {
            get
            {
                return _selectedModuleLoadingType;
            }
            set
            {
                _selectedModuleLoadingType = value;
                RaisePropertyChanged("SelectedModuleLoadingType");
            }
        }

        /// <summary> Loading Meta Info of the Module Info to be added </summary>
        public LOADING_METAINFO SelectedLoadingMetaInfo
        {
            get
            {
                return _selectedLoadingMetaInfo;
            }
            set
            {
                _selectedLoadingMetaInfo = value;
                RaisePropertyChanged("SelectedLoadingMetaInfo");
            }
        }

        /// <summary> Library File Path of the Module Info to be added </summary>
        public string LibraryFilePath
        {
            get
            {
                return _libraryFilePath;
            }
            set
            {
                _libraryFilePath = value;
                RaisePropertyChanged("LibraryFilePath");
            }
        }

        #endregion


        #region Events

        /// <summary> Event that indicates that the Model Info has been Added </summary>
        public event EventHandler<ModuleInfoAddedEventArgs> OnModuleInfoAdded;

        /// <summary> Implementation for the PropertyChangedEvent </summary>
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

        /// <summary>
        /// Creates a new instance of WDSPModuleInfoAdder
        /// </summary>
        public WDSPModuleInfoAdder()
        {
            InitializeComponent();

            _logger = Logger.Instance;
            // Defaults are written to the fields without notification; they still reach the combo
            // boxes because DataContext is assigned afterwards.
            _selectedModuleLoadingType = MODULE_LOADING_TYPE.BOOT_TIME;
            _selectedLoadingMetaInfo = LOADING_METAINFO.NON_ISLAND_HEAP;

            // Must stay after the defaults so the bindings read the initial values.
            DataContext = this;
        }

        #endregion


        #region EventHandlers

        /// <summary> Evenet Handler for the OkButton Click Event </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            uint moduleIdUInt;

            try
            {
                // Any exception from the conversion counts as an invalid id, including when the
                // box was never edited.
                moduleIdUInt = ConverterUtils.ConvertIDStrToUInt32(_moduleIdStr);
            }
            catch
            {
                MessageBox.Show("Invalid Value Entered for Module Id = " + _moduleIdStr);
                return;
            }

            // Only null or empty is rejected; a whitespace-only path passes.
            if (LibraryFilePath == null || LibraryFilePath == String.Empty)
            {
                MessageBox.Show("Library File Path cannot be Empty. Please Enter a valid Value", "WDSP Module Manager",
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // With no subscriber, OK neither adds nor closes the dialog.
            if (OnModuleInfoAdded != null)
            {
                // IsAdded starts false so a handler that returns without setting it counts as a
                // failure.
                ModuleInfoAddedEventArgs argsToPass = new ModuleInfoAddedEventArgs()
                {
                    ModuleId = moduleIdUInt,
                    ModuleLoadingType = this.SelectedModuleLoadingType,
                    LoadingMetaInfo = this.SelectedLoadingMetaInfo,
                    LibraryFilePath = this.LibraryFilePath,
                    IsAdded = false
                };

                // The handler reports back through the same args object, filling IsAdded and
                // ErrorMessage.
                OnModuleInfoAdded(this, argsToPass);
                if (!argsToPass.IsAdded)
                {
                    MessageBox.Show("Unable to add the Module Loading Meta Information due to the Error = " + argsToPass.ErrorMessage,
                                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    // The dialog stays open so the user can correct the input and retry.
                    return;
                }

                // Setting DialogResult closes the window opened with ShowDialog.
                DialogResult = true;
            }
        }

        /// <summary> Event Handler for the Cancel Button Click Event </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}

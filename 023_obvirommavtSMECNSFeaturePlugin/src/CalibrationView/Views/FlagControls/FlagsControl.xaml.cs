/*
 * Shows a fixed list of flag settings for a module as FlagViewModels bound to this control.
 * UpdateFlagsViewModel rebuilds the collection from a data view XML node by looking up each flag
 * name for the module. Any flag's data-modified event is passed on as OnAnyFlagValueModified. The
 * control is its own DataContext, so bindings read FlagViewModels directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using GUtils = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils;
using System.Xml;

using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views.FlagControls
{
    public partial class FlagsControl : UserControl, INotifyPropertyChanged
    {
        private GUtils _utilsInstance;
        private uint _moduleId;
        private ObservableCollection<FlagViewModel> _flagViewModel;
        
        public event Action OnAnyFlagValueModified;        

        public ObservableCollection<FlagViewModel> FlagViewModels
        {
            get { return _flagViewModel; }
        }

        public event PropertyChangedEventHandler PropertyChanged;        
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public FlagsControl(GUtils utilsInstance, uint moduleId)
        {
            _moduleId = moduleId;
            _flagViewModel = new ObservableCollection<FlagViewModel>();
            
            InitializeComponent();
            // Being its own DataContext lets the XAML bind to FlagViewModels without another
            // object.
            this.DataContext = this;
            _utilsInstance = utilsInstance;
        }

        public  void UpdateFlagsViewModel(XmlNode dataViewNode)
        {
            //Remove event handlers of model with the view
            foreach (FlagViewModel model in _flagViewModel)
            {
                // Detaching the old handlers before Clear stops discarded models from still
                // raising OnAnyFlagValueModified if something keeps editing them.
                model.OnDataModified -= OnFlagValueModified;
            }

            _flagViewModel.Clear();

            List<string> flagsList = GetFlagsList(_moduleId);

            foreach (string flagName in flagsList)
            {
                // The leading "//" searches the node's whole document, not only below
                // dataViewNode, and the first match wins; for example, "VAD_Mode" gives
                // //CONFIG_ELEMENT[@name='VAD_Mode']. Names not found are skipped.
                XmlNode flagNode = dataViewNode.SelectSingleNode("//CONFIG_ELEMENT[@name='" + flagName + "']");
                if (flagNode != null)
                {
                    FlagViewModel viewModel = new FlagViewModel(_utilsInstance, flagNode);
                    viewModel.OnDataModified += OnFlagValueModified;
                    _flagViewModel.Add(viewModel);
                }
            }

        }        

        private void OnFlagValueModified()
        {
            if (OnAnyFlagValueModified != null)
            {
                OnAnyFlagValueModified();
            }
        }


        /// <summary>
        /// Only the SMECNS module ID has flags, four names in all; any other ID gives an empty
        /// list, so the control shows nothing.
        /// </summary>
        private static List<string> GetFlagsList(uint moduleId)
        {
            switch (moduleId)
            {
                case Constants.MODULE_ID_SMECNS_V2: //SMECNS
                    List<string> flagsList = new List<string>()
                    {

                        "VAD_Mode",
                        "PP_Mode",
                        "PP_Mode2",
                        "PP_Debug_Mode"

                    };
                    return flagsList;

                default:                    
                    break;

            }

            return new List<string>();
        }        
    }
}

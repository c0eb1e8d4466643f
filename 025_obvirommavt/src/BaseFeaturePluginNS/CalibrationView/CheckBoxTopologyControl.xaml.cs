/*
 * Shows a checkbox for one module setting inside a calibration topology block and reports each
 * toggle outward. Setting IsChecked gives OnCheckBoxValueChanged subscribers the new state, the
 * checkbox interface id and that interface's payload from the module data. It then rebuilds the
 * module data from the same payload dictionary, raises the base DataModified event with it and
 * notifies bindings. The constructor stores the initial state without raising anything, and the
 * XAML binds to the control itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    /// <summary>
    /// Interaction logic for CheckBoxTopologyControl.xaml
    /// </summary>
    internal partial class CheckBoxTopologyControl : TopologyBlockControl, INotifyPropertyChanged
    {
        private uint _checkBoxInterfaceId;
        private string _moduleName;
        private bool _isChecked;

        public string ModuleName
        {
            get { return _moduleName; }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            // Runs on every assignment, even when the value is unchanged. The field is written
            // first so OnCheckBoxChanged reports the new state, and module data is rebuilt before
            // DataModified so listeners receive the rebuilt instance.
            set
            {
                _isChecked = value;

                OnCheckBoxChanged();

                RaiseDataChangedEvent();

                RaisePropertyChanged("IsChecked");
            }
        }

        public Visibility DeprecationNotification
        {
            get
            {
                return m_DeprecationNotification.Visibility;
            }
            set
            {
                m_DeprecationNotification.Visibility = value;
            }
        }

        public event OnCheckBoxChangedDelegate OnCheckBoxValueChanged;

        public CheckBoxTopologyControl(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, uint checkBoxInterfaceId, bool isChecked, string moduleName)
            : base(calMode, indices, moduleData)
        {
            _checkBoxInterfaceId = checkBoxInterfaceId;
            _moduleName = moduleName;
            _isChecked = isChecked;
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties; the initial
            // state went straight into the field, so no change event fires during construction.
            DataContext = this;
        }

        private void OnCheckBoxChanged()
        {
            Dictionary<uint, byte[]> payloadDictionary;
            _moduleData.GetAllPIDData(out payloadDictionary);

            // Nothing is raised when the module data has no payload for the checkbox id or nobody
            // subscribes, but the module data is rebuilt either way.
            if (payloadDictionary.ContainsKey(_checkBoxInterfaceId) && OnCheckBoxValueChanged != null)
            {
                OnCheckBoxValueChanged( _isChecked, _checkBoxInterfaceId, payloadDictionary[_checkBoxInterfaceId]);
            }

            _moduleData = new ModuleData(payloadDictionary);
        }

        private void RaiseDataChangedEvent()
        {
            RaiseDataModifiedEvent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void ShowDeprecationNotification(bool isModuleDeprecated)
        {
            if (isModuleDeprecated)
            {
                DeprecationNotification = Visibility.Visible;
            } 
            else
            {
                DeprecationNotification = Visibility.Hidden;
            } 
        }

    }
}

/*
 * Presents a voice DRC module in the topology view as a single checkbox whose state is written
 * back into the module's payload. Setting IsChecked rewrites the first byte of the module-enable
 * and DRC-enable PIDs. It then replaces the held module data with a new ModuleData built from that
 * dictionary, and raises the base data-modified event and PropertyChanged. The deprecation notice
 * is shown or hidden through the Visibility of the m_DeprecationNotification element.
 */
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for DRCCheckBoxTopologyControl.xaml
    /// </summary>
    internal partial class DRCCheckBoxTopologyControl : TopologyBlockControl, INotifyPropertyChanged
    {
        public const uint VOICE_DRC_PARAM_ID = 69134; //PARAM_ID_MBDRC_ENABLE
        public const uint VOICE_MOD_ENABLE_ID = 69120; //PARAM_ID_MOD_ENABLE
        private uint _checkBoxInterfaceId;
        private string _moduleName;
        private bool _isChecked;
        public string ModuleName { get { return _moduleName; } }
        /// <summary>
        /// There is no equality check, so every assignment, even of the current value, rewrites the
        /// payload and raises both events. The payload is rewritten before the events fire, so a
        /// handler reading the module data gets the new state.
        /// </summary>
        public bool IsChecked
        {
            get 
            {
                return _isChecked;
            }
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
            get { return m_DeprecationNotification.Visibility; }
            set { m_DeprecationNotification.Visibility = value; }
        }
           
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            } 
        }
        public DRCCheckBoxTopologyControl(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, uint checkBoxInterfaceId, bool isChecked,string moduleName)
            : base(calMode, indices, moduleData)
        {
            _checkBoxInterfaceId = checkBoxInterfaceId;
            _moduleName = moduleName;
            // Assigns the field rather than the property, so construction neither edits the
            // payload nor raises any event.
            _isChecked = isChecked;
            InitializeComponent();
            // Makes the control its own binding source, so bindings in its markup resolve against
            // these properties.
            DataContext = this;
        }
        protected virtual void OnCheckBoxChanged()
        {
            //Retrieving the module data
            IModuleData moduleData = _moduleData;
            Dictionary<uint, byte[]> payloadData;
            moduleData.GetAllPIDData(out payloadData);

            // Only PIDs present in the payload are touched, and a missing one is skipped without
            // error. For example, unchecking sets byte 0 of each present enable PID to 0.
            if (payloadData.ContainsKey(VOICE_MOD_ENABLE_ID))
            {
                payloadData[VOICE_MOD_ENABLE_ID][0] = IsChecked ? (byte)1 : (byte)0;
            }
            if (payloadData.ContainsKey(VOICE_DRC_PARAM_ID))
            {
                payloadData[VOICE_DRC_PARAM_ID][0] = IsChecked ? (byte)1 : (byte)0;
            }
            //Modifying the payload
            moduleData = new ModuleData(payloadData);
            _moduleData = moduleData;

        }

        private void RaiseDataChangedEvent()
        {
            RaiseDataModifiedEvent();
        }

        public void ShowDeprecationNotification(bool isModuleDeprecated)
        {

            // Hidden keeps the notice's layout space, unlike Collapsed.
            DeprecationNotification = isModuleDeprecated ? Visibility.Visible : Visibility.Hidden;
        }
    }
}

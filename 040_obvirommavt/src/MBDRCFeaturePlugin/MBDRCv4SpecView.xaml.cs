/*
 * A WPF user control that hosts an MBDRCv4ModelView as its DataContext and keeps two child
 * controls, a frequency tuner and a DRC graph, in step with it. Tuner data and selection changes
 * redraw the graph for the remembered band. Model changes to DRC data, band count or channel
 * selection refresh both controls from the current channel data. The model's calibration-modified
 * notifications are passed on to this control's own listeners. The constructor builds the model,
 * so it exists before any payload, status or modified-flag call reaches it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using obviro.mm.avt.FP_MBDRC.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;


namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Interaction logic for MBDRCv4SpecView.xaml
    /// </summary>
    public partial class MBDRCv4SpecView : UserControl
    {

        MBDRCv4ModelView m_ViewModel;
        int m_selectedBand;

        public event NotifyDataChangeDelegate OnCalibrationDataModified;

        public MBDRCv4SpecView(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFPH_DefinitionsManager definitionsManagerHandle)
        {
            InitializeComponent();
            // -1 means no band is selected yet; the graph gets this value until the tuner reports
            // a selection.
            m_selectedBand = -1;
            //Subscribe to events from m_freqTunerUserCtrl
            m_freqTunerUserCtrl.OnDataChanged += new NotifyDataChangeDelegate(m_freqTunerUserCtrl_OnDataChanged);
            m_freqTunerUserCtrl.OnSelectionChanged += new NotifySelectionChangedDelegate(m_freqTunerUserCtrl_OnSelectionChanged);
            InitializeViewModel(calMode, indices, definitionsManagerHandle);
        }

        void m_freqTunerUserCtrl_OnSelectionChanged(int index)
        {
            // The index is stored so later refreshes from data or model changes keep highlighting
            // the same band.
            m_selectedBand = index;
            m_mbdrcGraphCtrl.UpdateMBDRCData(m_ViewModel.SubBandDRCConfigParam.CurrentChannelData, m_selectedBand);
        }

        void m_freqTunerUserCtrl_OnDataChanged()
        {
            m_mbdrcGraphCtrl.UpdateMBDRCData(m_ViewModel.SubBandDRCConfigParam.CurrentChannelData, m_selectedBand);
        }

        private void InitializeViewModel(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFPH_DefinitionsManager definitionsManagerHandle)
        {
            m_ViewModel = new MBDRCv4ModelView(calMode, indices, definitionsManagerHandle);
            m_ViewModel.OnDRCDataChanged += new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(m_ViewModel_OnDRCDataChanged);
            // One handler serves three different model events, because each of them needs both the
            // tuner and the graph redrawn from the current channel data.
            m_ViewModel.OnNumBandsChanged += new MBDRCv4ModelView.NotifyNumBandsChangeDelegate(m_ViewModel_OnDRCDataChanged);
            m_ViewModel.OnChannelSelectionChanged += new MBDRCv4ModelView.NotifyChannelSelectionChangeDelegate(m_ViewModel_OnDRCDataChanged);
            m_ViewModel.OnCalibrationDataModified += new NotifyDataChangeDelegate(m_ViewModel_OnCalibrationDataModified);
            // DataContext is set last, so the XAML binds to a model whose event handlers are
            // already attached.
            this.DataContext = m_ViewModel;
        }

        void m_ViewModel_OnCalibrationDataModified()
        {
            // The null check skips raising the event when nothing has subscribed to it.
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified();
            }
        }

        void m_ViewModel_OnDRCDataChanged()
        {
            m_freqTunerUserCtrl.UpdateMBDRCData(m_ViewModel.NumOfBands, m_ViewModel.SelectedSampleRate, m_ViewModel.XOverFrequencies.CurrentChannelData, m_ViewModel.SubBandDRCConfigParam.CurrentChannelData);

            m_mbdrcGraphCtrl.UpdateMBDRCData(m_ViewModel.SubBandDRCConfigParam.CurrentChannelData, m_selectedBand);
        }

        internal bool GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The out map is always assigned, even when false is returned.
            PID_DataMap = new Dictionary<uint, byte[]>();

            if (m_ViewModel.GetPayloadFromModel(ref PID_DataMap))
            {
                return true;
            }

            return false;
        }

        internal void SetPayloadToView(IModuleDefinition iModuleDef)
        {
            //update MVVM
            if (m_ViewModel != null)
            {
                // The model is reloaded from the definition first, so the tuner and graph below
                // read the updated values.
                m_ViewModel.UpdateViewModel(iModuleDef);
                //update the graph's view based on model
                m_freqTunerUserCtrl.UpdateMBDRCData(m_ViewModel.NumOfBands, m_ViewModel.SelectedSampleRate, m_ViewModel.XOverFrequencies.CurrentChannelData, m_ViewModel.SubBandDRCConfigParam.CurrentChannelData);

                m_mbdrcGraphCtrl.UpdateMBDRCData(m_ViewModel.SubBandDRCConfigParam.CurrentChannelData, m_selectedBand);
            }
        }

        internal bool GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (m_ViewModel.IsDataModified)
            {
                // This method always returns true; the status only separates unsaved edits from
                // the initialized state.
                viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            }
            else
            {
                viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }

            return true;
        }

        public bool IsDataModified
        {
            get
            {
                return m_ViewModel.IsDataModified;
            }
        }

        internal void SetDataComplete()
        {
            m_ViewModel.SetDataComplete();
        }

    }

    [System.Windows.Data.ValueConversion(typeof(string), typeof(uint))]
    public class UintToBandNumConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string bandNum;
            // Example: a boxed uint 3 becomes "Band# 3"; any other boxed type makes the cast
            // throw.
            bandNum = string.Format("Band# {0}", (uint)value);
            return bandNum;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no reverse conversion; null is returned for every input.
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    public class MBDRCv4ModelView : INotifyPropertyChanged
    {
        public event NotifyDataChangeDelegate OnCalibrationDataModified;


        public delegate void NotifyDRCDataChangeDelegate(); //Triggered when any of the uiparams belonging 
        //SubBandDRCConfigParam is modified
        public event NotifyDRCDataChangeDelegate OnDRCDataChanged;


        public delegate void NotifyNumBandsChangeDelegate();
        public event NotifyNumBandsChangeDelegate OnNumBandsChanged;

        public delegate void NotifyChannelSelectionChangeDelegate();
        public event NotifyChannelSelectionChangeDelegate OnChannelSelectionChanged;

        private bool _isViewModelUpdateInProgress = false; //to ignore the PropertyChange events triggered
        //from modifications to viewmodel while initialization


        //private Model object to hold the cached value of modified UIParams
        ViewModelToModelConverter m_Model;
        private IModuleDefinition m_iModuleDef;
        private bool _isSamplingRateInitialized = false;
        private IFPH_DefinitionsManager m_DefinitionsManagerHandle = null;
        private Dictionary<uint, string> _channelIdToNameMap;

        //DataModificationDetection
        private bool _ignoreDataModifiedEvents = false;
        /// <summary>
        /// This starts as true, so data counts as modified until UpdateViewModel or SetDataComplete
        /// clears it.
        /// </summary>
        private bool m_IsDataModified = true;
        internal bool IsDataModified
        {
            get { return m_IsDataModified; }
            private set { m_IsDataModified = value; }
        }

        private uint m_SelSampleRate = 48000;
        private bool m_EnableModule = false;
        public bool EnableModule
        {
            get { return m_EnableModule; }
            set
            {
                m_EnableModule = value;
                RaisePropertyChanged("EnableModule");
                OnUIParamsDataModified();
            }
        }


        private List<uint> m_supportedSampleRates = null;

        private uint m_NumOfBands = 0;
        public List<uint> SupportedBandNumList
        {
            get
            {
                List<uint> lst = new List<uint>();
                // A new list from 1 to 10 is built on every get.
                for (uint i = 1; i <= 10; i++)
                {
                    lst.Add(i);
                }
                return lst;
            }
        }

        public uint NumOfBands
        {
            get { return m_NumOfBands; }
            set
            {
                m_NumOfBands = value;
                // IIRCoeffs receives the band count here but not the sample rate in
                // SelectedSampleRate. Its coefficients are rebuilt from the rate in
                // UpdateIIRCoeffs.
                m_SubBandDRCConfigParam.NumOfBand = value;
                m_IIRCoeffs.NumOfBand = value;
                m_XOverFrequencies.NumOfBands = value;
                RaisePropertyChanged("NumOfBands");
                // This fires after all sub-parameters hold the new band count.
                if (OnNumBandsChanged != null)
                    OnNumBandsChanged();
                OnUIParamsDataModified();
            }
        }

        //This ChannelTypeList is BindTwoWay from all the nested viewcontrols
        private List<ChannelConfigItem> m_ChannelTypeList;
        //MBDRC ChannelTypes will come from Dialog...not from the Isettings or module def currently
        public List<ChannelConfigItem> ChannelTypeList
        {
            get { return m_ChannelTypeList; }
            set
            {
                // The list is shared by reference with every sub-parameter, and it is propagated
                // before PropertyChanged is raised.
                m_ChannelTypeList = value;
                //Update any changes to the channel settings in all the embedded viewmodels
                OnChannelInfoChanged(value);
                OnUIParamsDataModified();
                RaisePropertyChanged("ChannelTypeList");
            }
        }

        public uint SelectedSampleRate //Bind it from sampling rate controls combobox
        {
            get { return m_SelSampleRate; }
            set
            {
                m_SelSampleRate = value;
                SubBandDRCConfigParam.SamplingRate = value;
                LimiterConfig.SamplingRate = value;
                XOverFrequencies.SamplingRate = value;
                // The DRC chart listener is told about the change after all three sub-parameters
                // hold the new rate.
                if (OnDRCDataChanged != null)
                    OnDRCDataChanged();
                OnUIParamsDataModified();
                RaisePropertyChanged("SelectedSampleRate");
            }
        }

        public List<uint> SupportedSampleRates
        {
            get { return m_supportedSampleRates; }
        }

        //channel type options radio buttons only 
        public ChannelConfigItem SelectedChannelType
        {
            get { return m_selectedChannelType; }
            set
            {
                m_selectedChannelType = value;
                LimiterConfig.SelectedChannelType = value;
                SubBandDRCConfigParam.SelectedChannelType = value;
                XOverFrequencies.SelectedChannelType = value;
                IIRCoeffs.SelectedChannelType = value;
                OnUIParamsDataModified();
                RaisePropertyChanged("SelectedChannelType");
                // Listeners run after every sub-parameter already holds the new selection.
                if (OnChannelSelectionChanged != null)
                    OnChannelSelectionChanged();
            }
        }

        private bool? m_EnablePerChannelConfig = null;
        public bool? EnablePerChannelConfig  //multichannelconfig
        {
            get { return m_EnablePerChannelConfig ; }
            set
            {
                if (m_EnablePerChannelConfig != value)
                {
                    // The first assignment from null is treated as initialization and never opens
                    // the dialog.
                    bool isInitialization = !m_EnablePerChannelConfig.HasValue;
                    m_EnablePerChannelConfig = value;
                    if (!_isViewModelUpdateInProgress && !isInitialization)
                        OnPerChannelConfigChanged();
                    // This is raised after OnPerChannelConfigChanged so a binding reads any value
                    // the dialog step reverted.
                    RaisePropertyChanged("EnablePerChannelConfig");
                }
            }
        }
        LimiterConfigUIParam m_LimiterConfiguration;
        public LimiterConfigUIParam LimiterConfig
        {
            get { return m_LimiterConfiguration; }
            set { m_LimiterConfiguration = value; }
        }

        SubBandDRCConfigUIParam m_SubBandDRCConfigParam;
        public SubBandDRCConfigUIParam SubBandDRCConfigParam
        {
            get { return m_SubBandDRCConfigParam; }
            set { m_SubBandDRCConfigParam = value; }
        }

        //Currently not added in UI as already existing DRC is not having any XOverfreq blocks in it....
        //But while doing the parser changes (GetPayload etc) it may be required
        XOverFrequenciesUIParam m_XOverFrequencies;
        public XOverFrequenciesUIParam XOverFrequencies
        {
            get { return m_XOverFrequencies; }
            set { m_XOverFrequencies = value; }
        }


        IIRFilterCoeffs m_IIRCoeffs;
        //Only Used to pass the modified coeffs to the UI library..not visible in the dll's UI
        public IIRFilterCoeffs IIRCoeffs
        {
            get { return m_IIRCoeffs; }
            set { m_IIRCoeffs = value; }
        }

        private ICommand _changeChannelInfoCommand;
        public ICommand ChangeChannelInfoCommand
        {
            get { return _changeChannelInfoCommand; }
        }

        ChannelConfigItem m_selectedChannelType;
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion



        #region public functions
        public MBDRCv4ModelView(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFPH_DefinitionsManager definitionsManagerHandle)
        {
            m_supportedSampleRates = new List<uint>();
            m_DefinitionsManagerHandle = definitionsManagerHandle;
            // The converter is created before InitializeViewModel because the sample-rate setup
            // there already raises change notifications.
            m_Model = new ViewModelToModelConverter(definitionsManagerHandle);
            InitializeViewModel(calMode, indices, definitionsManagerHandle);
        }

        void m_SubBandDRCConfigParam_OnDRCDataChanged()
        {
            if (OnDRCDataChanged != null)
                OnDRCDataChanged();
        }
        private void InitializeViewModel(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFPH_DefinitionsManager definitionsManagerHandle)
        {
            //Initialize the UIParams
            m_LimiterConfiguration = new LimiterConfigUIParam();
            m_LimiterConfiguration.OnDataModified += OnUIParamsDataModified;

            m_SubBandDRCConfigParam = new SubBandDRCConfigUIParam();
            m_SubBandDRCConfigParam.OnDataModified += OnUIParamsDataModified;
            // The sub-parameter's DRC change is forwarded through this view model's own
            // OnDRCDataChanged event.
            m_SubBandDRCConfigParam.OnDRCDataChanged += m_SubBandDRCConfigParam_OnDRCDataChanged; //Some UI elements
            //are mapped to some other UIElement, but also we need to map them to change the DRCData in the chart which is 
            //available in the mainwindow of .dll in UI library

            m_XOverFrequencies = new XOverFrequenciesUIParam();
            m_XOverFrequencies.OnDataModified += OnUIParamsDataModified;

            m_IIRCoeffs = new IIRFilterCoeffs();

            _changeChannelInfoCommand = new RelayCommand(new Action<object>(ChangeChannelInfoAction));


            // This must stay after the sub-parameter objects are created. The sample-rate step
            // below goes through the SelectedSampleRate setter, which writes into them. If the
            // channel lookup fails, an empty map is used.
            FPResult result = definitionsManagerHandle.GetSupportedChannelTypes(out _channelIdToNameMap);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                _channelIdToNameMap = new Dictionary<uint, string>();
            }

            //Initialize the sample rates
            _isSamplingRateInitialized = InitializeSampleRatesListFromIndices(calMode, indices);
        }

        private bool InitializeSampleRatesListFromIndices(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices)
        {

            // The return value is stored as _isSamplingRateInitialized. It is true only when one
            // rate came from the indices, and false when the full RTC list was collected, which
            // lets UpdateViewModel choose a rate from the crossovers later.
            if (calMode != CALIBRATION_MODE.CM_UNKNOWN)
            {
                //For some targets it might not be available....in legacy architecture if calmode!=AFE,then
                //if it doesnt have ADSP_SAMPLERATE parameter its very possible that some targets might not have sampling rates
                //as constaints in the roottable. In such scenario we need to try to take them from the Spf definitions...
                //even then if the sampling rates are not available the xoverfunctions will not be calculated properly
                if (indices.ContainsKey(CALTABLE_INDEX.TABLE_INDEX))
                {
                    uint indexToRttableSeg = 0;
                    //we can try to get from spfsegments as constaints for the calmodule
                    indices.TryGetValue(CALTABLE_INDEX.TABLE_INDEX, out indexToRttableSeg);

                    // An index of 0 selects the legacy audio global settings path.
                    if (indexToRttableSeg == 0) //legacyaudioGlobalsettings
                    {
                        uint samplingRate = 0;
                        if (indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out samplingRate))  //ISetting has 1 entry for samplerate
                        {
                            m_supportedSampleRates.Add(samplingRate);
                            SelectedSampleRate = samplingRate;
                            return true;
                        }
                        else
                        {
                            String listOfSamplingRates = UtilityFunctions.CollectAllSamplingRatesInRTC();
                            String[] rates = listOfSamplingRates.Split('|');
                            foreach (String rate in rates)
                            {
                                m_supportedSampleRates.Add(ConverterUtils.ConvertStringToUI32(rate));
                            }
                            SelectedSampleRate = m_supportedSampleRates[0];
                            return false;
                        }
                    }

                    else //not in legacy audio glb setting
                    {
                        String voiceSampleRatesOnTarget = UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(indexToRttableSeg));
                        m_supportedSampleRates.Add(ConverterUtils.ConvertStringToUI32(voiceSampleRatesOnTarget));
                        SelectedSampleRate = ConverterUtils.ConvertStringToUI32(voiceSampleRatesOnTarget);
                        return true;
                    }
                }

                uint index = 0;
                if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out index))
                {
                    String listOfSamplingRates = UtilityFunctions.CollectAllSamplingRatesInRTC();
                    String[] rates = listOfSamplingRates.Split('|');
                    foreach (String rate in rates)
                    {
                        m_supportedSampleRates.Add(ConverterUtils.ConvertStringToUI32(rate));
                    }
                    SelectedSampleRate = m_supportedSampleRates[0];
                    return false;
                }
                m_supportedSampleRates.Add(index);
                SelectedSampleRate = index;
                return true;
            }
            else
            {
                String listOfSamplingRates = UtilityFunctions.CollectAllSamplingRatesInRTC();
                String[] rates = listOfSamplingRates.Split('|');
                foreach (String rate in rates)
                {
                    m_supportedSampleRates.Add(ConverterUtils.ConvertStringToUI32(rate));
                }
                //In Feature Plugin no need as modelview propertychange will update the UI...we dont need to update the combobox
                SelectedSampleRate = 0;
                return false;
            }
        }
        #endregion
        private void OnUIParamsDataModified()
        {
            // This is suppressed while the converter is writing model values into the view model.
            if (_ignoreDataModifiedEvents)
                return;
            IsDataModified = true;
            if (OnCalibrationDataModified != null)
                OnCalibrationDataModified();
        }

        #region ChannelConfigDialog
        private void ChangeChannelInfoAction(object obj)
        {
            ShowChannelConfigDialog();
        }

        private bool ShowChannelConfigDialog()
        {
            uint prevSelectChanId = SelectedChannelType == null ? 0 : SelectedChannelType.Id;

            ChannelConfigDlg dlg = new ChannelConfigDlg(_channelIdToNameMap, new List<uint>(ChannelTypeList.Select((item) => item.Id)), (uint)_channelIdToNameMap.Count);

            if (true == dlg.ShowDialog())
            {
                ChannelTypeList = new List<ChannelConfigItem>(dlg.ChannelTypesList);
                // Keep the previous selection if that channel survived the dialog. Otherwise fall
                // back to the first entry, which is null for an empty list.
                ChannelConfigItem selectChanItem = m_ChannelTypeList.Find(i => (i.Id == prevSelectChanId));
                if (selectChanItem == null)
                    SelectedChannelType = m_ChannelTypeList.FirstOrDefault();
                else
                    SelectedChannelType = selectChanItem;

                return true;
            }

            return false;
        }

        private void OnPerChannelConfigChanged()
        {
            if (m_EnablePerChannelConfig == true)
            {
                // If the dialog is cancelled, the backing field reverts to false without the
                // setter. The caller raises PropertyChanged afterwards, so the UI shows the
                // reverted value.
                if (!ShowChannelConfigDialog())
                {
                    m_EnablePerChannelConfig = false;
                    return;
                }
            }
            else if (m_EnablePerChannelConfig == false)
            {
                // Turning per-channel config off collapses to a single entry with id 0.
                ChannelTypeList = new List<ChannelConfigItem> { new ChannelConfigItem(0, "PCM_CHANNEL_NULL") };
                SelectedChannelType = ChannelTypeList.FirstOrDefault();
            }
        }

        private void OnChannelInfoChanged(List<ChannelConfigItem> channelTypeList)
        {
            m_LimiterConfiguration.ChannelTypeList = channelTypeList;
            m_SubBandDRCConfigParam.ChannelTypeList = channelTypeList;
            m_XOverFrequencies.ChannelTypeList = channelTypeList;
            m_IIRCoeffs.ChannelTypeList = channelTypeList;
        }
        #endregion

        #region ModelData - ViewModel Interconversions
        /// <summary>
        /// Updates the view model with modified UIParams. Works in concert with iModuleDefinition data to update the definitions for 
        /// parameters populated in iModuleDefinition and whose values are present in the payload
        /// </summary>
        /// <param name="iModuleDef"></param>
        internal void UpdateViewModel(IModuleDefinition iModuleDef)
        {
            // While this is set, EnablePerChannelConfig changes coming from the model do not open
            // the channel dialog.
            _isViewModelUpdateInProgress = true;
            m_iModuleDef = iModuleDef;
            SubBandDRCConfigParam.UpdateCachedModuleDefinition(iModuleDef);
            LimiterConfig.UpdateCachedModuleDefinition(iModuleDef);
            IIRCoeffs.UpdateCachedModuleDefinition(iModuleDef);
            XOverFrequencies.UpdateCachedModuleDefinition(iModuleDef);

            if (m_Model == null)
                m_Model = new ViewModelToModelConverter(m_DefinitionsManagerHandle);
            MBDRCv4ModelView sectionModelView = this;
            // Values the converter pushes into the properties must not report modified calibration
            // data.
            _ignoreDataModifiedEvents = true;
            m_Model.UpdateViewModelWithModel(iModuleDef, ref sectionModelView, SelectedSampleRate);
            _ignoreDataModifiedEvents = false;
            // The sample rate was not fixed by the calibration indices, so pick one from the
            // crossover data. This only runs when the definition contains the crossover frequency parameter. Once it
            // runs, the flag is set and later loads skip this step.
            if (!_isSamplingRateInitialized) //If sampling rate in module definition...then check sampling with xover
            {
                //******Assumption: All CHmodule has 44.1Khz xover frequencies--> Compare other module xover freq with that of cal. and find max
                //(decrease but near) sampling rate from supported list
                bool broadFMOverFreqPresent = iModuleDef.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY) != null;
                if (broadFMOverFreqPresent)
                {
                    uint maxXoverFreq = 0;
                    if (NumOfBands > 1)//from parser
                    {
                        foreach (XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies value in XOverFrequencies.ChannelData.Values)
                        {
                            // N bands have N-1 crossovers, so index NumOfBands-2 is the last and
                            // highest one. For example, 5 bands give crossovers at indices 0..3,
                            // and index 3 is read.
                            if (maxXoverFreq < value.XOverFrequencies[(int)NumOfBands - 2].XOverFreq) //NumofBands-2 xover freq is the highest
                                maxXoverFreq = value.XOverFrequencies[(int)NumOfBands - 2].XOverFreq;
                        }
                    }
                    // This sorts the shared list in place, so the rate list bound to the UI also
                    // ends up in ascending order.
                    SupportedSampleRates.Sort();
                    foreach (uint sampleRate in SupportedSampleRates)
                    {
                        // Take the lowest supported rate whose Nyquist limit covers the highest
                        // crossover. For example, a 5000 Hz crossover needs at least 10000, so
                        // from 8000, 16000 and 48000 it picks 16000. With one band the maximum
                        // stays 0 and the lowest rate wins.
                        if (sampleRate >= maxXoverFreq * 2)
                        {
                            // The current rate already fits, so the model data loaded above stays
                            // as it is and is not converted again.
                            if (sampleRate == m_SelSampleRate)
                                break;
                            SelectedSampleRate = sampleRate;
                            sectionModelView = this;
                            // Reload the model at the new rate. This pass is not inside the ignore
                            // flag, but IsDataModified is cleared right below anyway.
                            m_Model.UpdateViewModelWithModel(iModuleDef, ref sectionModelView, SelectedSampleRate);
                            break;
                        }
                    }
                    _isSamplingRateInitialized = true;
                }

            }
            // Loading from the definition does not count as an edit, even though setters fired
            // during the load.
            IsDataModified = false;


            _isViewModelUpdateInProgress = false;
        }

        /// <summary>
        /// Only to fix the ModuleDef with modified UIParams..no persistance updates to module defs values done here
        /// </summary>
        internal bool GetPayloadFromModel(ref Dictionary<uint, byte[]> PID_DataMap)
        {
            bool retVal = true;
            byte[] payload=null;
            if (m_Model != null)
            {

                // The coefficients must be refreshed before the view model is copied into the
                // module definition, or the payload would carry values for the old crossovers.
                UpdateIIRCoeffs();
                // On failure this returns before anything is added to the map.
                if (m_Model.UpdateModelWithViewModel(ref m_iModuleDef, this) == false)  //update the persistent model
                    return false;

                // m_iModuleDef is only assigned in UpdateViewModel, so that must have run first.
                foreach (IParamDefinition pd in m_iModuleDef.ParamDefinitions)
                {
                    if (pd.GeneratePayload(out payload))
                    {
                        // Dictionary.Add throws on a duplicate key, so the map passed in must not
                        // already hold these parameter IDs.
                        PID_DataMap.Add(pd.ParamId, payload);
                    }
                    else
                    {
                        // A failing parameter makes the result false, but the remaining parameters
                        // are still collected.
                        retVal = false;
                    }
                }
            }
            else
            {

                retVal = false;
            }
            return retVal;
        }
        private void UpdateIIRCoeffs()
        {
            foreach (ChannelConfigItem channelItem in ChannelTypeList) {
            if (XOverFrequencies.ChannelData.ContainsKey(channelItem.Id))
            {                
                int j = 0;
                foreach (XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI xOverFreqChannel in XOverFrequencies.ChannelData[channelItem.Id].XOverFrequencies)//xover freq
                {
                    // N bands have N-1 crossovers, so with 4 bands only j = 0..2 are computed and
                    // any extra entries are left untouched.
                    if (j >= NumOfBands - 1)
                        break;
                    int[] coeffs = null;
                    uint even_stages = 0;
                    uint odd_stages = 0;
                    // Coefficients depend on both the sample rate and the crossover frequency, so
                    // they are recomputed before every payload. If the calculation fails, the
                    // previous coefficients for that slot are kept.
                    if (CSimUtils.CalculateIIRCoeffs((int)SelectedSampleRate, (int)xOverFreqChannel.XOverFreq, ref coeffs, ref even_stages, ref odd_stages))
                    {
                        if (IIRCoeffs.ChanneNumIIRCoeffsMap.ContainsKey(channelItem.Id))
                        {
                            IIRCoeffs.ChanneNumIIRCoeffsMap[channelItem.Id].IIRCoeffs[j].Num_even_stages = even_stages;
                            IIRCoeffs.ChanneNumIIRCoeffsMap[channelItem.Id].IIRCoeffs[j].Num_odd_stages = odd_stages;
                            // Only the first 10 computed coefficients are copied into each slot.
                            for (int i = 0; i < 10; i++)
                            {
                                IIRCoeffs.ChanneNumIIRCoeffsMap[channelItem.Id].IIRCoeffs[j].IIRCoeffs[i] = coeffs[i];
                            }

                        }
                    }
                    j++;
                }
            }
            }

        }




        internal void SetDataComplete()
        {
            IsDataModified = false;
        }
        #endregion

    }
}

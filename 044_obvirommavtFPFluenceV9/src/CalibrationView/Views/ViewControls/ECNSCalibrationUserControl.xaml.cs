/*
 * Lets the user choose a microphone layout preset and a beamformer steering range, draws the
 * layout, and turns it into beamformer coefficients stored in the module definition. Saved UI
 * bytes are loaded into a UI persistence manager and into an advanced-options module definition
 * built from an embedded XML resource. From there they fill the view model's preset collections,
 * which are bound to the list boxes and drawn by the two graph controls. On Start, the values from
 * the UI are written back into the advanced definition. Its parameters 0x01 to 0x03 are turned
 * into payloads, the view model computes coefficients, and these are given a header and parsed
 * into the main definition's coefficient parameter before subscribers are notified.
 * `_advancedConfigModuleDef`, `_uiPersistenceDataManager` and `_calViewStatus` are shared by most
 * methods, and `InitializeUIData` is expected to run before the range and preset collections are
 * read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shapes;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewModels;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml;
using obviro.mm.avt.FP_FluenceV9.Properties;
using System.Xml.Linq;
using System.Windows.Threading;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for ECNSCalibrationUserControl.xaml
    /// </summary>
    public partial class ECNSCalibrationUserControl : UserControl, INotifyPropertyChanged, IToolTipProvider
    {
        #region Members

        /// <summary>
        /// View model shared by this control and both graph controls; its preset collections hold
        /// the distances, coordinates and range edited in the UI.
        /// </summary>
        OfflineViewModel _offlineViewModel;
        /// <summary>
        /// Main module definition; the coefficient payload is parsed into it and read-write
        /// payloads are collected from it.
        /// </summary>
        IModuleDefinition _moduledefinition;
        /// <summary>
        /// Definition built once from the embedded advanced-options XML; parameter 0x01 holds the
        /// microphone locations, 0x02 the mic count and positions, and 0x03 the beamformer range,
        /// going by the comments in InitializeUIData.
        /// </summary>
        IModuleDefinition _advancedConfigModuleDef;
        OfflineGraphControl _offlineGraphControl;
        OfflineCustomGraphControl _offlineCustomGraphControl;
        /// <summary>
        /// Stores the layout, custom coordinates, distances and advanced parameter payloads that
        /// are written to and read from the workspace.
        /// </summary>
        IUiPersistenceDataManager _uiPersistenceDataManager;
        /// <summary>
        /// Non-modal advanced options window; it is kept between clicks so it can be refreshed
        /// instead of rebuilt.
        /// </summary>
        AdvancedOptionsUserControl _advancedOptionsUserControl;

        /// <summary>
        /// Set to CVS_UNSAVED_DATA after Start or after advanced options are applied, and back to
        /// CVS_INITIALIZED by SetDataComplete.
        /// </summary>
        CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;

        /// <summary>
        /// Started after each Start click so the status label is hidden again.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the view model and both graph controls against the same model, so an edit in one
        /// place shows in every view; the preset graph is shown until a layout is selected.
        /// </summary>
        public ECNSCalibrationUserControl(IModuleDefinition moduledefinition, CALIBRATION_MODE calMode, uint numChannels)
        {
            InitializeComponent();
            _moduledefinition = moduledefinition;
            //create the ViewModal Object
            _offlineViewModel = new OfflineViewModel(moduledefinition, calMode, numChannels);
            // Every model update redraws the graph for the current layout.
            _offlineViewModel.OnModelUpdate += new OnModelUpdateDelegate(_offlineViewModel_OnModelUpdate);

            //the preset UI Control 
            _offlineGraphControl = new OfflineGraphControl(moduledefinition, calMode);
            _offlineGraphControl.UpdateViewModel(_offlineViewModel);
            _offlineCustomGraphControl = new OfflineCustomGraphControl(moduledefinition, calMode);
            _offlineCustomGraphControl.UpdateViewModel(_offlineViewModel);

            //the DataContext for the Complete UI...
            mPresetUserControl.Content = _offlineGraphControl;
            this.DataContext = _offlineViewModel;

            // Each tick collapses the status label, which is made visible at the end of a Start
            // click.
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = new TimeSpan(0, 0, 5);
        }

        /// <summary>
        /// Hooks the host window's Closing event so the advanced options window is shut down with
        /// it.
        /// </summary>
        private void MECNSUserCtrl_Loaded(object sender, RoutedEventArgs e)
        {
           Window.GetWindow(this).Closing += new System.ComponentModel.CancelEventHandler(ECNSCalibrationUserControl_Closing);
        }
        
        /// <summary>
        /// Closes the advanced options window if one exists and clears the reference, so the next
        /// Advanced click builds a fresh one.
        /// </summary>
        private void ECNSCalibrationUserControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_advancedOptionsUserControl == null)
                return;

            _advancedOptionsUserControl.Close();
            _advancedOptionsUserControl = null;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            mStatus.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Restores saved UI state. The persistence manager comes from the saved bytes, and the
        /// advanced definition is built and seeded from it. Parameters 0x01 to 0x03 are then
        /// re-applied, the range and preset selection are put into the view model, and the list
        /// boxes are bound. A reported error shows a message but loading carries on with whatever
        /// manager the factory returned.
        /// </summary>
        public void InitializeUIData(byte[] uiPersistenceData)
        {
            string sError;
            // Assigning the manager here means InitializeAdvancedModuleDef keeps it rather than
            // creating an empty one.
            _uiPersistenceDataManager = UiPersistenceDataManagerFactory.GetUiPersistenceDataManagerInstance(uiPersistenceData, out sError);

            if (!string.IsNullOrEmpty(sError))
            {
                MessageBox.Show("UI Data (Coordinates, distances etc.) in the workspace file is corrupt. So it is set to default values", "Corrupt Data", MessageBoxButton.OK);
            }

            //Intialize Advanced Model
            InitializeAdvancedModuleDef();

            //get the data from the advanced module_def..
            byte[] payload = null;
            byte[] payload1 = null;
            byte[] payload2 = null;
            string errorMsg;

            //microphone locations
            _uiPersistenceDataManager.GetUIPersistenceData(0x01, out payload);
            var param1 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x01);

            if (param1 != null && payload != null)
            {
                param1.ParsePayload(payload, out errorMsg);                
            }

            //number of microphones
            _uiPersistenceDataManager.GetUIPersistenceData(0x02, out payload1);

            var param2 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x02);

            if (param2 != null && payload1 != null)
            {
                param2.ParsePayload(payload1, out errorMsg);
                
            }

            //beamformer range.
            _uiPersistenceDataManager.GetUIPersistenceData(0x03, out payload2);
            var param3 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x03);

            OfflineViewModel.RangePresets rangePreset = null;

            if (param3 != null && payload2 != null)
            {
                // The saved range payload begins with two doubles: the minimum at byte 0 and the
                // maximum at byte 8. Casting to uint drops the fraction, so 12.7 becomes 12.
                double minVal = BitConverter.ToDouble(payload2, 0);
                double maxVal = BitConverter.ToDouble(payload2, 8);

                rangePreset = new OfflineViewModel.RangePresets((uint)minVal, (uint)maxVal);
                // The range collection is reduced to this single entry; the range getters, setters
                // and drawing code always read index 0.
                _offlineViewModel.RangePresetsCollection.Clear();
                _offlineViewModel.RangePresetsCollection.Add(rangePreset);

                param3.ParsePayload(payload2, out errorMsg);
            }

            //InitializePresetSelection
            if (_uiPersistenceDataManager.CurrentPresetSelection != null)
            {
                _offlineViewModel.CurrentPreset = _uiPersistenceDataManager.CurrentPresetSelection;
            }
            else
            {
                _uiPersistenceDataManager.CurrentPresetSelection = _offlineViewModel.CurrentPreset; //Initialising
            }

            double[] distances = _uiPersistenceDataManager.Distances;
            // rangePreset is still null here when parameter 0x03 or its saved payload is missing.
            _offlineViewModel.InitializePresetUnitCollection(rangePreset, _uiPersistenceDataManager);

            //update all the UI Controls
            UpdateMicPositionControls();
        }

        /// <summary>
        /// Raised with the main definition's read-write parameter payloads, keyed by parameter id,
        /// whenever coefficients are regenerated.
        /// </summary>
        public event Action<Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Only swaps the reference; later payload collection and tooltips use the new definition,
        /// but the UI is not refreshed.
        /// </summary>
        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            _moduledefinition = moduleDefinition;

            return new FPResult();
        }

        /// <summary>
        /// Collects payloads only for parameters whose tool policy is one of the three read-write
        /// kinds. A repeated ParamId would make Dictionary.Add throw.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            PID_DataMap = new Dictionary<uint, byte[]>();

            foreach (IParamDefinition paramDef in _moduledefinition.ParamDefinitions)
            {
                if (paramDef.ToolPolicy == TOOL_POLICY.READ_WRITE ||
                    paramDef.ToolPolicy == TOOL_POLICY.READ_WRITE_FACTORY_MODE ||
                    paramDef.ToolPolicy == TOOL_POLICY.READ_WRITE_PERSIST_ONLY)
                {
                    byte[] payload = null;
                    paramDef.GeneratePayload(out payload);
                    PID_DataMap.Add(paramDef.ParamId, payload);
                }
            }
            return new FPResult();
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            viewStatus = _calViewStatus;
            return new FPResult();
        }

        /// <summary>
        /// Called after the host has stored the data, clearing the unsaved state.
        /// </summary>
        public void SetDataComplete()
        {
            //data is stored to the hw so reset the data to unmodified
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        /// <summary>
        /// Serializes the UI state. Current UI values are written into the advanced definition, and
        /// every advanced parameter payload replaces the manager's data. The layout name is saved,
        /// along with either the custom coordinates or the preset distances. The manager then
        /// serializes everything. A failing parameter payload returns an error naming that
        /// parameter id and leaves uiPersistData null.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            byte[] data = null;
            //generate the mic and range data. in th buffercoefficients and store it to the UIpersistence class 

            UpdateModuleDefWithUIValues();

            _uiPersistenceDataManager.ClearAllData();
            foreach (IParamDefinition param in _advancedConfigModuleDef.ParamDefinitions)
            {
                if (!param.GeneratePayload(out data))
                {
                    uiPersistData = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                               "Unable to Generate Payload for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(param.ParamId));
                }
                _uiPersistenceDataManager.AddUIPersistenceData(param.ParamId, data);
            }

            //2. Updating the Custom Coordinates..            
            _uiPersistenceDataManager.CurrentPresetSelection = _offlineViewModel.CurrentPreset;

            // For a non-Custom layout, which distances are saved depends on the list box currently
            // visible. One value is saved for the single-distance layouts and two for the
            // multi-distance layouts.
            if (_uiPersistenceDataManager.CurrentPresetSelection == "Custom" && _offlineViewModel.CustomUnitPresetsCollection != null)
            {
                _uiPersistenceDataManager.CustomPresetData = new MicCoordinates[_offlineViewModel.CustomUnitPresetsCollection.Count];

                for (int i = 0; i < _offlineViewModel.CustomUnitPresetsCollection.Count; i++)
                {
                    var UnitPresets = _offlineViewModel.CustomUnitPresetsCollection[i];
                    _uiPersistenceDataManager.CustomPresetData[i] = new MicCoordinates(UnitPresets.Value_1,
                        UnitPresets.Value_2,
                        UnitPresets.Value_3,
                        UnitPresets.Mic);
                }
            }
            else if (SingleUnitPresetsListBox.Visibility == Visibility.Visible)
            {
                _uiPersistenceDataManager.Distances = new[] { _offlineViewModel.SingleUnitPresetsCollection[0].Value };
            }
            else if (MultiUnitPresetsListBox.Visibility == Visibility.Visible)
            {
                _uiPersistenceDataManager.Distances = new[]{
                    _offlineViewModel.MultiUnitPresetsCollection[0].Value_1, 
                    _offlineViewModel.MultiUnitPresetsCollection[0].Value_2};
            }

            //now generate the payload
            if (!_uiPersistenceDataManager.GeneratePayload(out uiPersistData))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                                    "Unable to Generate Payload for Ui Persistence Data Manager");
            }


            return new FPResult();
        }

        /// <summary>
        /// Builds a tooltip key qualified by module name; with module name "M" and keyword "Range"
        /// it returns "M.Range", and with no module definition it returns the keyword unchanged.
        /// </summary>
        public String GetToolTip(string keyword)
        {
            if (_moduledefinition != null)
            {
                keyword = _moduledefinition.ModuleName + "." + keyword;
                return keyword;
            }
            else
            {
                return keyword;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            _advancedOptionsUserControl = null;
            OnCalibrationDataModified -= OnCalibrationDataModified;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies microphone positions from parameter 0x02 back into the custom preset rows and
        /// redraws the graph. For each of the first N structs in the struct array, children 0, 1
        /// and 2 are parsed as X, Y and Z, where N is the number of custom rows. Because x, y and z
        /// are declared outside the loops, a struct with fewer than three children keeps the
        /// previous mic's value for the missing axis.
        /// </summary>
        private void UpdateMicPositionsToUI()
        {
            int NumberOfMics = _offlineViewModel.CustomUnitPresetsCollection.Count;            

            List<Tuple<double, double, double>> MicPositions = new List<Tuple<double, double, double>>();

            double x = 0.0;
            double y = 0.0;
            double z = 0.0;

            IParamDefinition param = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x02);

            if (param != null)
            {
                foreach (IBaseElement element in param.ElementsList)
                {
                    if (element is IStructArray)
                    {
                        IStructArray structArray = element as IStructArray;

                        for (int i = 0; i < NumberOfMics; i++)
                        {
                            for (int j = 0; j < structArray.StructsList[i].ChildrenList.Count; j++)
                            {
                                IConfigElement configElement = structArray.StructsList[i].ChildrenList[j] as IConfigElement;
                                if (element != null)
                                {
                                    // GetValue returns text, so double.Parse throws if a stored
                                    // value is not a number.
                                    if (j == 0) x = double.Parse(configElement.GetValue());
                                    else if (j == 1) y = double.Parse(configElement.GetValue());
                                    else if (j == 2) z = double.Parse(configElement.GetValue());
                                }
                            }

                            MicPositions.Add(new Tuple<double, double, double>(x, y, z));

                        }
                    }
                }
            }

            //See TO UPDATE TOOL PARARMETERS after the device is re-calibrated
            for (int i = 0; i < NumberOfMics; i++)
            {
                var PresetsElements = _offlineViewModel.CustomUnitPresetsCollection[i];
                PresetsElements.Value_1 = MicPositions[i].Item1;
                PresetsElements.Value_2 = MicPositions[i].Item2;
                PresetsElements.Value_3 = MicPositions[i].Item3;
            }

            MicPositions.Clear();

            UpdateGraphs();
        }

        /// <summary>
        /// A layout must be selected; preset layouts get positions computed by the graph control,
        /// while Custom reads the X, Y and Z entered in each row.
        /// </summary>
        private List<Tuple<double, double, double>> GetMicPositionsFromUI()
        {
            string selectedPreset = mLayOut.SelectedItem.ToString();

            if (selectedPreset != "Custom")
            {
                return _offlineGraphControl.GetMicPositions();
            }
            else
            {
                var micPositions = new List<Tuple<double, double, double>>();
                foreach (var data in _offlineViewModel.CustomUnitPresetsCollection)
                {
                    double X = data.Value_1;
                    double Y = data.Value_2;
                    double Z = data.Value_3;
                    micPositions.Add(new Tuple<double, double, double>(X, Y, Z));
                }

                return micPositions;
            }
        }

        /// <summary>
        /// Reads index 0, which InitializeUIData keeps as the only range entry.
        /// </summary>
        private void GetBeamformerRange(out uint min, out uint max)
        {
            OfflineViewModel.RangePresets rangePresets = _offlineViewModel.RangePresetsCollection[0];
            min = rangePresets.MinVal;
            max = rangePresets.MaxVal;
        }

        internal void SetBeamformerRange(uint min, uint max)
        {
            OfflineViewModel.RangePresets rangePresets = _offlineViewModel.RangePresetsCollection[0];
            rangePresets.MinVal = min;
            rangePresets.MaxVal = max;
        }

        /// <summary>
        /// Binds the four list boxes and shows one preset editor: single distance first, then multi
        /// distance, then custom, by whichever collection is non-empty. If all are empty,
        /// visibility is left unchanged. GetUIPersistData relies on this visibility to decide which
        /// distances to save.
        /// </summary>
        private void UpdateMicPositionControls()
        {
            SingleUnitPresetsListBox.ItemsSource = _offlineViewModel.SingleUnitPresetsCollection;
            MultiUnitPresetsListBox.ItemsSource = _offlineViewModel.MultiUnitPresetsCollection;
            CustomUnitPresetsListBox.ItemsSource = _offlineViewModel.CustomUnitPresetsCollection;
            BeamFormersRangeListBox.ItemsSource = _offlineViewModel.RangePresetsCollection;

            if (_offlineViewModel.SingleUnitPresetsCollection.Count != 0)
            {
                SingleUnitPresetsListBox.Visibility = Visibility.Visible;
                MultiUnitPresetsListBox.Visibility = Visibility.Hidden;
                CustomUnitPresetsListBox.Visibility = Visibility.Hidden;
            }
            else if (_offlineViewModel.MultiUnitPresetsCollection.Count != 0)
            {
                SingleUnitPresetsListBox.Visibility = Visibility.Hidden;
                MultiUnitPresetsListBox.Visibility = Visibility.Visible;
                CustomUnitPresetsListBox.Visibility = Visibility.Hidden;
            }
            else if (_offlineViewModel.CustomUnitPresetsCollection.Count != 0)
            {
                SingleUnitPresetsListBox.Visibility = Visibility.Hidden;
                MultiUnitPresetsListBox.Visibility = Visibility.Hidden;
                CustomUnitPresetsListBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs the calibration. UI values are pushed into the advanced definition and payloads are
        /// taken from parameters 0x01, 0x02 and 0x03. The view model computes coefficients, which
        /// are framed and parsed into the main definition's coefficient parameter, and subscribers
        /// are notified.
        /// </summary>
        private void mStartBtn_Click(object sender, RoutedEventArgs e)
        {

            //update the advancedconfig parameters so that all the parameters
            //are updated. and then use the advance config and generate the 
            //required payload. so first do the UpdateAdvanceConfig
            UpdateModuleDefWithUIValues();

            byte[] coordinatesBuffer = null;
            byte[] micbuffer = null;
            byte[] rangebuffer = null;

            //microphone locations
            var param1 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x01);

            if (param1 != null)
            {
                param1.GeneratePayload(out coordinatesBuffer);
            }

            //number of microphones
            var param2 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x02);

            if (param2 != null)
            {
                param2.GeneratePayload(out micbuffer);
            }

            //beamformer range.
            var param3 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x03);

            if (param3 != null)
            {
                param3.GeneratePayload(out rangebuffer);
            }

            byte[] BufferCoefficients = null;
            _offlineViewModel.GenerateBufferCoefficients(coordinatesBuffer, micbuffer, rangebuffer, out BufferCoefficients);

            if (BufferCoefficients != null)
            {
                Int16 ImageStartFrequencyIndex = 0;

                // Header fields are read from fixed offsets in the payloads: FFT size at byte 12
                // of the locations payload, mic count two bytes from offset Length-4 of the mic
                // payload, and band count at offset Length-6 of the range payload.
                Int16 FFTSize = BitConverter.ToInt16(coordinatesBuffer, 12);
                Int16 NumberOfMics = BitConverter.ToInt16(micbuffer, micbuffer.Length - 4);
                // Example: FFT size 512 gives a half size of 257, and with 2 bands and 4 mics
                // filterSize is 2 * 257 * 4 = 2056.
                Int16 FFTHalfSize = (Int16)((FFTSize / 2) + 1);
                Int16 FilterBand = BitConverter.ToInt16(rangebuffer, rangebuffer.Length - 6);
                int filterSize = FilterBand * FFTHalfSize * NumberOfMics;
                // Two 4-byte singles per entry, so 2056 entries need 16448 bytes. Array.Copy
                // throws if the generated coefficients are shorter, and any extra bytes are
                // ignored.
                byte[] singleBuffer = new byte[filterSize * sizeof(Single) * 2];
                Array.Copy(BufferCoefficients, singleBuffer, singleBuffer.Length);

                var finalBuffer = new List<byte>();

                // Framing is a 4-byte filter size followed by two 2-byte start indices, both 0,
                // making an 8-byte header in front of the coefficients. BitConverter uses the
                // machine's byte order.
                finalBuffer.AddRange(BitConverter.GetBytes(filterSize));
                finalBuffer.AddRange(BitConverter.GetBytes(ImageStartFrequencyIndex));
                finalBuffer.AddRange(BitConverter.GetBytes(ImageStartFrequencyIndex));

                finalBuffer.AddRange(singleBuffer);

                IParamDefinition paramDef = _moduledefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == Constants.PARAM_ID_FFV_BF_COEF);
                string errMsg = "";

                if (paramDef != null)
                {
                    paramDef.ParsePayload(finalBuffer.ToArray(), out errMsg);
                    // The event fires only when the coefficient parameter exists in the main
                    // definition.
                    RaiseCalibrationDataModifiedEvent();
                }
            }

            mStatus.Visibility = Visibility.Visible;

            Logger.Instance.Log(LogMsgTypes.Information, "FFECNS", "Beam former calibration completed", Logger.Instance.MainLogControlId);
            timer.Start();
        }

        /// <summary>
        /// Marks the data unsaved before notifying, so a subscriber that queries the status sees
        /// CVS_UNSAVED_DATA. Subscribers receive the full read-write payload map.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;

            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> PID_DataMap;
                GetPayloadFromView(out PID_DataMap);
                OnCalibrationDataModified(PID_DataMap);
            }
        }

        /// <summary>
        /// Rejects typed text that contains anything other than digits, '.' or '-'. The order of
        /// characters is not checked, so "1-.2" gets through here and is then ignored by TryParse
        /// when Enter is pressed.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9.-]+"); // regex that matches disallowed text
            
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Switches the graph host between the preset control and the custom control for the chosen
        /// layout, then rebinds the editors and redraws.
        /// </summary>
        private void mLayOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = (ComboBox)sender;
            if (combobox.SelectedItem == null) return;

            var preset = combobox.SelectedItem.ToString();

            if (preset != "Custom")
            {
                mPresetUserControl.Content = _offlineGraphControl;
                _offlineGraphControl.InitializePresets(preset);
            }
            else
            {
                mPresetUserControl.Content = _offlineCustomGraphControl;
                // The custom control is sized to the host and laid out before InitializePresets,
                // so the new size is in effect when the mic presets are set up for NumMics
                // microphones.
                _offlineCustomGraphControl.Width = mPresetUserControl.Width;
                _offlineCustomGraphControl.Height = mPresetUserControl.Height;
                _offlineCustomGraphControl.UpdateLayout();
                _offlineCustomGraphControl.InitializePresets(_offlineViewModel.NumMics);
            }
            
            UpdateMicPositionControls();
            UpdateGraphs();
        }

        private void _offlineViewModel_OnModelUpdate()
        {
            UpdateGraphs();
        }

        /// <summary>
        /// Redraws the graph by layout name. Triangle, Triangle Center, Square and Circle use one
        /// distance. Rectangle and L Shape use two distances. Custom uses each row's coordinates.
        /// Any other name draws nothing. The matching collection must have an entry at index 0.
        /// </summary>
        private void UpdateGraphs()
        {
            if(mLayOut.SelectedItem == null) return;

            string selectedPreset = mLayOut.SelectedItem.ToString();

            if (selectedPreset == "Triangle" ||
                selectedPreset == "Triangle Center" ||
                selectedPreset == "Square" ||
                selectedPreset == "Circle")
            {
                var Data = _offlineViewModel.SingleUnitPresetsCollection[0];
                double value = Data.Value;
                _offlineGraphControl.DrawSinglePreset(value, _offlineViewModel.RangePresetsCollection[0].MinVal, _offlineViewModel.RangePresetsCollection[0].MaxVal);
            }
            else if (selectedPreset == "Rectangle" ||
                selectedPreset == "L Shape")
            {
                var Data = _offlineViewModel.MultiUnitPresetsCollection[0];
                double value1 = Data.Value_1;
                double value2 = Data.Value_2;
                _offlineGraphControl.DrawMultiPreset(value1, value2, _offlineViewModel.RangePresetsCollection[0].MinVal, _offlineViewModel.RangePresetsCollection[0].MaxVal);
            }
            else if (selectedPreset == "Custom")
            {
                List<Tuple<double, double, double>> contentInfo = new List<Tuple<double, double, double>>();

                foreach (var data in _offlineViewModel.CustomUnitPresetsCollection)
                {
                    double X = data.Value_1;
                    double Y = data.Value_2;
                    double Z = data.Value_3;
                    contentInfo.Add(new Tuple<double, double, double>(X, Y, Z));
                }

                _offlineCustomGraphControl.DrawGraphs(contentInfo);
            }
        }

        /// <summary>
        /// Opens the advanced options window after pushing the current UI values into the advanced
        /// definition. A new window is built when none exists or the previous one has already
        /// applied data. Otherwise the existing window is refreshed with a payload for every
        /// advanced parameter.
        /// </summary>
        private void mAdvOptns_Click(object sender, RoutedEventArgs e)
        {

            //update the data from the UI to the AdvancedOptions...
            UpdateModuleDefWithUIValues();

            if (_advancedOptionsUserControl == null || _advancedOptionsUserControl.IsDataSet)
            {
                _advancedOptionsUserControl = new AdvancedOptionsUserControl(_advancedConfigModuleDef);
            }
            else
            {
                //update the data...
                Dictionary<uint, byte[]> PID_DataMap = new Dictionary<uint, byte[]>();

                foreach (IParamDefinition paramDef in _advancedConfigModuleDef.ParamDefinitions)
                {
                    byte[] payload = null;
                    paramDef.GeneratePayload(out payload);
                    PID_DataMap.Add(paramDef.ParamId, payload);
                }
                _advancedOptionsUserControl.UpdatePayloadToView(PID_DataMap);
            }
            _advancedOptionsUserControl.Owner = Window.GetWindow(this);
            // Show is non-modal and returns at once, so the check below reads IsDataSet as it
            // stands when the window opens.
            _advancedOptionsUserControl.Show();

            if (_advancedOptionsUserControl.IsDataSet)
            {
                //update the UI
                uint min;
                uint max;
                _advancedOptionsUserControl.GetBeamformerRange(out min, out max);
                // Applied options flow back into the UI: the range goes into the view model and
                // the mic positions into the custom rows.
                SetBeamformerRange(min, max);
                UpdateMicPositionsToUI();

                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            }
        }


        /// <summary>
        /// Builds the advanced definition only on first use and creates an empty persistence
        /// manager if none exists, so repeated calls do nothing. It parses the embedded XML into
        /// parameter definitions and then loads saved payloads, falling back to defaults.
        /// </summary>
        private void InitializeAdvancedModuleDef()
        {

            if (_uiPersistenceDataManager == null)
            {
                _uiPersistenceDataManager = new UiPersistenceDataManagerV1();
            }

            if (_advancedConfigModuleDef == null)
            {
                //Get the resources...            
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, no external resources referenced by the document
                // are loaded.
                doc.XmlResolver = null;
                doc.LoadXml(obviro.mm.avt.FP_FluenceV9.Properties.Resources.AdvancedOptions);

                Dictionary<uint, byte[]> PID_DataMap = new Dictionary<uint, byte[]>();
                foreach (XmlNode node in doc.ChildNodes)
                {
                    Dictionary<uint, obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition> paramDefinitions = new Dictionary<uint, obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition>();

                    var root = XElement.Parse(node.OuterXml);

                    var module = root.Element("MODULE");
                    if (module != null)
                    {
                        var inf = module.Element("INTERFACE_LIST");
                        var structs = module.Element("STRUCT_LIST");

                        if (structs != null)
                        {
                            GenerateParamDefinitions(inf, structs.Elements("STRUCT").ToList(), ref paramDefinitions);
                        }
                        else
                        {
                            GenerateParamDefinitions(inf, null, ref paramDefinitions);
                        }
                    }

                    // A definition is created for each top-level node, so the last node processed
                    // is the one kept; module is passed as-is, even when null.
                    _advancedConfigModuleDef = new DSPModuleDefinition(module, paramDefinitions, true);
                }


                string errorMsg = "";
                //Now, parse the user data on to the module_def
                foreach (IParamDefinition param in _advancedConfigModuleDef.ParamDefinitions)
                {
                    bool needDefault = false;

                    byte[] data;

                    // needDefault is true only when saved data existed and parsed successfully.
                    // Missing data, null data or a failed parse all lead to BasicDefaultData being
                    // parsed instead.
                    if (_uiPersistenceDataManager.GetUIPersistenceData(param.ParamId, out data))
                    {
                        if (data != null)
                        {
                            needDefault = param.ParsePayload(data, out errorMsg);
                        }
                    }

                    //Update the default data....
                    if (!needDefault)
                    {
                        param.ParsePayload(param.BasicDefaultData, out errorMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current UI values into the advanced definition. Mic positions go into
        /// parameter 0x02's struct array (children 0, 1, 2 as X, Y, Z) and the mic count into its
        /// number_input_channels element. Min and max go into entries 0 and 1 of
        /// range_steering_directions in parameter 0x03. UpdateMicPositionsToUI reads the same
        /// struct layout back.
        /// </summary>
        private void UpdateModuleDefWithUIValues()
        {

            //Called from the GetUIPersistence...so the _advancedConfigModuleDef object would
            //not be instantiated..else it might be a faulty statement.
            InitializeAdvancedModuleDef();

            List<Tuple<double, double, double>> MicPositions = GetMicPositionsFromUI();
            uint min;
            uint max;
            GetBeamformerRange(out min, out max);

            var param1 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x02);

            if (param1 != null)
            {
                //Micpositions configuration element
                foreach (IBaseElement element in param1.ElementsList)
                {
                    if (element is IStructArray)
                    {
                        IStructArray structArray = element as IStructArray;

                        // The struct array must hold at least as many entries as there are
                        // positions.
                        for (int i = 0; i < MicPositions.Count; i++)
                        {
                            for (int j = 0; j < structArray.StructsList[i].ChildrenList.Count; j++)
                            {
                                IConfigElement configElement = structArray.StructsList[i].ChildrenList[j] as IConfigElement;
                                if (element != null)
                                {
                                    if (j == 0) configElement.SetValue(MicPositions[i].Item1);
                                    else if (j == 1) configElement.SetValue(MicPositions[i].Item2);
                                    else if (j == 2) configElement.SetValue(MicPositions[i].Item3);
                                }
                            }
                        }
                    }
                    else if (element is IConfigElement)
                    {
                        IConfigElement con = element as IConfigElement;
                        if (con.Name.Equals("number_input_channels"))
                        {
                            con.SetValue(MicPositions.Count);
                        }
                    }
                }
            }

            var param3 = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 0x03);

            if (param3 != null)
            {
                foreach (IBaseElement element in param3.ElementsList)
                {
                    if (element is IConfigElementArray)
                    {
                        IConfigElementArray configElementArray = element as IConfigElementArray;
                        if (configElementArray.Name.Equals("range_steering_directions"))
                        {
                            configElementArray.ConfigElementsList[0].SetValue(min);
                            configElementArray.ConfigElementsList[1].SetValue(max);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one parameter definition per child of the interface list, keyed by its I_id
        /// attribute converted to a number. When an id repeats, only the first one is kept. Each
        /// child must carry I_id, because reading Value on a missing attribute throws.
        /// </summary>
        private void GenerateParamDefinitions(XElement viewNode, List<XElement> structList,
            ref Dictionary<uint, obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition> paramDefinitions)
        {
            if (viewNode != null)
            {
                foreach (XElement intNode in viewNode.Elements())
                {
                    string stringID = intNode.Attribute("I_id").Value;
                    uint ID = ConverterUtils.ConvertIDStrToUInt32(stringID);

                    //If the dictionary contains a parameter dont add it again..
                    if (!paramDefinitions.ContainsKey(ID))
                    {
                        obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition paramDefinition = null;
                        DSPParamDefinition.GetInterfaceObject(intNode, structList, out paramDefinition);
                        paramDefinitions.Add(ID, paramDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// When Enter is pressed, the text box's value is committed to the model entry chosen by
        /// the box's name. Text that does not parse leaves the stored value unchanged.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            var tb = ((sender as TextBox));

            if (tb != null)
            {
                double d;
                uint u;
                if (tb.Name.Equals("singleTB"))
                {
                    var presetData = _offlineViewModel.SingleUnitPresetsCollection[0];
                    if (Double.TryParse(tb.Text, out d)) presetData.Value = d;
                }
                else if (tb.Name.Equals("multiTB1"))
                {
                    var presetData = _offlineViewModel.MultiUnitPresetsCollection[0];
                    if (Double.TryParse(tb.Text, out d)) presetData.Value_1 = d;
                }
                else if (tb.Name.Equals("multiTB2"))
                {
                    var presetData = _offlineViewModel.MultiUnitPresetsCollection[0];
                    if (Double.TryParse(tb.Text, out d)) presetData.Value_2 = d;
                }
                else if (tb.Name.Equals("beamTB1"))
                {
                    var presetData = _offlineViewModel.RangePresetsCollection[0];
                    // The range boxes take unsigned integers only, so "-5" or "3.5" is ignored
                    // even though the input filter lets those characters through.
                    if (UInt32.TryParse(tb.Text, out u)) presetData.MinVal = u;
                }
                else if (tb.Name.Equals("beamTB2"))
                {
                    var presetData = _offlineViewModel.RangePresetsCollection[0];
                    if (UInt32.TryParse(tb.Text, out u)) presetData.MaxVal = u;
                }
            }

        }

        /// <summary>
        /// Enter inside a custom row bubbles up to the list box; the originating text box carries
        /// its row in Tag, and its name picks the field: cutomTB1 for Value_1, cutomTB2 for
        /// Value_2, cutomTB3 for Value_3.
        /// </summary>
        private void CustomUnitPresetsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            var tb = e.OriginalSource as TextBox;

            if (tb != null)
            {
                var presetData = tb.Tag as OfflineViewModel.CustomUnitPresets;

                if (presetData != null)
                {
                    double d;
                    if (tb.Name.Equals("cutomTB1"))
                    {
                        if (Double.TryParse(tb.Text, out d)) presetData.Value_1 = d;
                    }
                    else if (tb.Name.Equals("cutomTB2"))
                    {
                        if (Double.TryParse(tb.Text, out d)) presetData.Value_2 = d;
                    }
                    else if (tb.Name.Equals("cutomTB3"))
                    {
                        if (Double.TryParse(tb.Text, out d)) presetData.Value_3 = d;
                    }
                }
            }
        }  
        #endregion
    }
}

/*
 * Backs an offline calibration view with editable microphone-layout presets. Construction scans
 * the module's parameter definitions, and a matching global definition fills the layout list from
 * the microphone count. The first layout is then chosen through CurrentPreset, which rebuilds the
 * preset collections. Exactly one of the single-distance, two-distance or per-microphone
 * coordinate collections is filled for a layout, and the other two are cleared. Each preset item
 * and the angular range forward their edits to OnModelUpdate. GenerateBufferCoefficients packs
 * three parameter blobs with length prefixes into one buffer and hands it to CSimUtils.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence;
using obviro.mm.avt.FP_FluenceV9.QCLibHost;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewModels
{
    /// <summary>
    /// Takes no arguments, so subscribers learn only that some preset value changed and must read
    /// the collections themselves.
    /// </summary>
    public delegate void OnModelUpdateDelegate();

    /// <summary>
    /// Owns the preset collections bound by the view; the collection setters replace the reference
    /// without raising PropertyChanged.
    /// </summary>
    public class OfflineViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This event notifies that the UI is updated by interaction with the View
        /// </summary>
        public event OnModelUpdateDelegate OnModelUpdate = null;

        /// <summary>
        /// Layout Dropdown Collection
        /// </summary>
        public ObservableCollection<string> LayOutContentCollection
        {
            get { return mLayOutContentCollection; }
            set { mLayOutContentCollection = value; }
        }
        private ObservableCollection<string> mLayOutContentCollection = new ObservableCollection<string>();

        /// <summary>
        /// Single Unit Presets Collection
        /// </summary>
        public ObservableCollection<SingleUnitPresets> SingleUnitPresetsCollection
        {
            get { return mSingleUnitPresetsCollection; }
            set { mSingleUnitPresetsCollection = value; }
        }
        private ObservableCollection<SingleUnitPresets> mSingleUnitPresetsCollection = new ObservableCollection<SingleUnitPresets>();

        /// <summary>
        /// Multi Unit Presets Collection
        /// </summary>
        public ObservableCollection<MultiUnitPresets> MultiUnitPresetsCollection
        {
            get { return mMultiUnitPresetsCollection; }
            set { mMultiUnitPresetsCollection = value; }
        }
        private ObservableCollection<MultiUnitPresets> mMultiUnitPresetsCollection = new ObservableCollection<MultiUnitPresets>();

        /// <summary>
        /// Custom Unit Presets Collection
        /// </summary>
        public ObservableCollection<CustomUnitPresets> CustomUnitPresetsCollection
        {
            get { return mCustomUnitPresetsCollection; }
            set { mCustomUnitPresetsCollection = value; }
        }
        private ObservableCollection<CustomUnitPresets> mCustomUnitPresetsCollection = new ObservableCollection<CustomUnitPresets>();

        /// <summary>
        /// Distance range Presets Collection
        /// </summary>
        public ObservableCollection<RangePresets> RangePresetsCollection
        {
            get { return rangePresetsCollection; }
            set { rangePresetsCollection = value; }
        }
        private ObservableCollection<RangePresets> rangePresetsCollection = new ObservableCollection<RangePresets>();

        /// <summary>
        /// Buffer Coefficients
        /// </summary>
        public byte[] _mBufferCoeff { get; set; }

        /// <summary>
        /// Default mic distance
        /// </summary>
        private const double DEFAULT_DISTANCE = 0.2;

        /// <summary>
        /// Source of the ParamDefinitions scanned once at construction.
        /// </summary>
        private IModuleDefinition _moduledefinition = null;
        
        public List<Tuple<double, double, double>> _micPositions = new List<Tuple<double, double, double>>();

        /// <summary>
        /// Num Of Microphones connected
        /// </summary>
        private uint _numMics;
        /// <summary>
        /// Drives which layouts are offered and how many M1..Mn rows a Custom preset gets; setting
        /// it later does not rebuild either list.
        /// </summary>
        public uint NumMics
        {
            get { return _numMics; }
            set
            { 
                _numMics = value;
            }
        }
        
        /// <summary>
        /// Set to the last parameter definition whose id matches either global id.
        /// </summary>
        private IParamDefinition _globalViewModel;

        /// <summary>
        /// Interface members to access various collections across controls
        /// </summary>
        #region INotifyPropertyChanged Interface Members
        
        /// <summary>
        /// Property Changed Event 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = null;

        /// <summary>
        /// Raises when the property is changed to the actual value
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Guards the no-subscriber case, where raising the event would otherwise throw on a
            // null delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Preset selection string
        /// </summary>
        private string _curPresetSelection;
        /// <summary>
        /// Setting this rebuilds the preset collections with default distances before notifying, so
        /// a persisted distance is lost when a preset is chosen through this property.
        /// </summary>
        public string CurrentPreset
        {
            get
            {
                return _curPresetSelection;
            }
            set
            {
                _curPresetSelection = value;                
                InitializePresetUnitCollection();
                RaisePropertyChanged("CurrentPreset");
            }
        }
        #endregion INotifyPropertyChanged Interface Members

        /// <summary>
        /// ViewModel encaspsulates all paramdefinitions
        /// </summary>
        /// <param name="moduledefinition">IModuleDefinition of Fluence</param>
        /// <param name="calMode">Calibration Mode</param>
        /// <param name="numChannels">Number of channels</param>
        public OfflineViewModel(IModuleDefinition moduledefinition, CALIBRATION_MODE calMode, uint numChannels)
        {
            // Both fields must be set before InitializeAllViewModels, because the layout switch
            // and the Custom row count read _numMics.
            _moduledefinition = moduledefinition;
            _numMics = numChannels;

            InitializeAllViewModels();
        }

        /// <summary>
        /// Initializes all viewmodels
        /// </summary>
        private void InitializeAllViewModels()
        {
            // If no definition matches, the layout list stays empty and CurrentPreset stays null.
            // If both global ids match, the layout list is built twice and the later match becomes
            // _globalViewModel.
            foreach (IParamDefinition paramDef in _moduledefinition.ParamDefinitions)
            {
                if (paramDef.ParamId == Constants.PARAM_ID_FFNS_GLOBAL || paramDef.ParamId == Constants.PARAM_ID_FFECNS_GLOBAL)
                {
                    InitializeGlobalViewModel(paramDef);
                }
            }
        }

        /// <summary>
        /// Initialize Global ViewModel 
        /// </summary>
        /// <param name="paramDef">Global Parameter Definition</param>
        private void InitializeGlobalViewModel(IParamDefinition paramDef)
        {
            // Layouts are chosen only after a global definition is found, which makes the global
            // parameter the trigger for the first preset selection.
            _globalViewModel = paramDef;
            InitializeLayOutContentCollection();
        }

        /// <summary>
        /// Initialize Presest unit collection
        /// </summary>
        private void InitializePresetUnitCollection()
        {
            // Full 0..360 range and the 0.2 default for both distances; this overload does not
            // store or subscribe the range, and only the distances reach the collections.
            RangePresets range = new RangePresets(0, 360);
            double[] distances = new double[] { DEFAULT_DISTANCE, DEFAULT_DISTANCE };
            InitializePresetUnitCollection(range, _curPresetSelection, distances);
        }

        /// <summary>
        /// Restores the view from persisted UI state. A null range becomes 0..360, and it is
        /// subscribed so edits to it raise OnModelUpdate. For Custom, saved coordinates are
        /// restored here because the string overload would reset them to zero. Any other preset
        /// goes to the string overload with the saved distances.
        /// </summary>
        internal void InitializePresetUnitCollection(RangePresets range, IUiPersistenceDataManager uiPersistenceDataManager)
        {
            if (range == null)
                range = new RangePresets(0, 360);

            range.PropertyChanged += prest_PropertyChanged;
            // Replaces the range collection with a one-item collection holding this range.
            RangePresetsCollection = new ObservableCollection<RangePresets>() { range };

            if (uiPersistenceDataManager.CurrentPresetSelection == "Custom")
            {
                mCustomUnitPresetsCollection = new ObservableCollection<CustomUnitPresets>();

                // With no saved coordinates, one zeroed row per microphone is built, named M1..Mn;
                // with _numMics 3 that gives M1, M2, M3 at (0,0,0).
                if (uiPersistenceDataManager.CustomPresetData == null)
                {
                    for (int i = 1; i <= _numMics; i++)
                    {
                        CustomUnitPresets coordinates = new CustomUnitPresets(0, 0, 0, "M" + i);
                        coordinates.PropertyChanged += prest_PropertyChanged;
                        mCustomUnitPresetsCollection.Add(coordinates);
                    }
                }
                else 
                {
                    // Saved rows are restored in their stored order with their stored names, so
                    // their count follows the saved data rather than _numMics.
                    foreach (var mic in uiPersistenceDataManager.CustomPresetData)
                    {
                        CustomUnitPresets coordinates = new CustomUnitPresets(mic.X, mic.Y, mic.Z, mic.MicName);
                        coordinates.PropertyChanged += prest_PropertyChanged;
                        mCustomUnitPresetsCollection.Add(coordinates);
                    }
                }

                CustomUnitPresetsCollection = mCustomUnitPresetsCollection;
                // Clearing the other two collections leaves only the Custom rows visible.
                MultiUnitPresetsCollection.Clear();
                SingleUnitPresetsCollection.Clear();

                // Returning here skips the string overload, whose Custom branch would replace the
                // restored coordinates with zeros.
                return;
            }

            InitializePresetUnitCollection(range, uiPersistenceDataManager.CurrentPresetSelection, uiPersistenceDataManager.Distances);
        }

        /// <summary>
        /// Fills the collection that matches the preset name and clears the other two; an unknown
        /// name or null clears all three. Single-distance layouts read distances[0], and L Shape
        /// and Rectangle read distances[0] and distances[1], so a non-null array needs two entries
        /// for those. A null array falls back to 0.2. The range argument is not used here.
        /// </summary>
        internal void InitializePresetUnitCollection(RangePresets range, string currentSelectedPreset, double[] distances)
        {
            if (currentSelectedPreset == "Triangle" || currentSelectedPreset == "Triangle Center" || currentSelectedPreset == "Square" || currentSelectedPreset == "Circle")
            {
                // A new collection is built, not cleared, so any control bound to the previous
                // instance keeps its old item.
                mSingleUnitPresetsCollection = new ObservableCollection<SingleUnitPresets>();

                if (distances == null)
                    mSingleUnitPresetsCollection.Add(new SingleUnitPresets(DEFAULT_DISTANCE));
                else
                    mSingleUnitPresetsCollection.Add(new SingleUnitPresets(distances[0]));

                SingleUnitPresetsCollection = mSingleUnitPresetsCollection;
                // Subscribing after construction means the initial value raises no update; only
                // later edits reach OnModelUpdate.
                foreach (SingleUnitPresets p in SingleUnitPresetsCollection)
                {
                    p.PropertyChanged += prest_PropertyChanged;
                }
                MultiUnitPresetsCollection.Clear();
                CustomUnitPresetsCollection.Clear();
            }
            else if (currentSelectedPreset == "L Shape" || currentSelectedPreset == "Rectangle")
            {
                // Example: four microphones select Rectangle first, and with default distances
                // this adds one item with Value_1 = 0.2 and Value_2 = 0.2.
                mMultiUnitPresetsCollection = new ObservableCollection<MultiUnitPresets>();

                if (distances == null)
                    mMultiUnitPresetsCollection.Add(new MultiUnitPresets(DEFAULT_DISTANCE, DEFAULT_DISTANCE));
                else
                    mMultiUnitPresetsCollection.Add(new MultiUnitPresets(distances[0], distances[1]));

                MultiUnitPresetsCollection = mMultiUnitPresetsCollection;
                foreach (MultiUnitPresets p in MultiUnitPresetsCollection)
                {
                    p.PropertyChanged += prest_PropertyChanged;
                }
                SingleUnitPresetsCollection.Clear();
                CustomUnitPresetsCollection.Clear();
            }
            else if (currentSelectedPreset == "Custom")
            {
                // Always zeroed M1..Mn rows, unlike the persistence overload, which can restore
                // saved coordinates.
                mCustomUnitPresetsCollection = new ObservableCollection<CustomUnitPresets>();
                for (int i = 1; i <= _numMics; i++)
                {
                    mCustomUnitPresetsCollection.Add(new CustomUnitPresets(0, 0, 0, "M" + i));
                }
                CustomUnitPresetsCollection = mCustomUnitPresetsCollection;
                foreach (CustomUnitPresets px in CustomUnitPresetsCollection)
                {
                    px.PropertyChanged += prest_PropertyChanged;
                }
                MultiUnitPresetsCollection.Clear();
                SingleUnitPresetsCollection.Clear();
            }
            else
            {
                // Clearing all three collections hides every preset editor for a name that no
                // branch recognises.
                SingleUnitPresetsCollection.Clear();
                MultiUnitPresetsCollection.Clear();
                CustomUnitPresetsCollection.Clear();
            }
        }

        /// <summary>
        /// Shared handler for every preset item and the range; it drops sender and property name
        /// and raises OnModelUpdate only when someone has subscribed.
        /// </summary>
        void prest_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
              if (OnModelUpdate != null)
                OnModelUpdate();  
        }

        /// <summary>
        /// Choose Layout content collection based on number of microphones
        /// </summary>
        private void InitializeLayOutContentCollection()
        {
            // Only 3, 4 and 6 microphones get geometric layouts; any other count, including 0,
            // offers Custom alone.
            switch (_numMics)
            {
                case 3:
                    mLayOutContentCollection = new ObservableCollection<string> { "L Shape", "Triangle", "Custom" };
                    break;
                case 4:
                    mLayOutContentCollection = new ObservableCollection<string> { "Rectangle", "Triangle Center", "Square", "Custom" };
                    break;
                case 6:
                    mLayOutContentCollection = new ObservableCollection<string> { "Circle", "Custom" };
                    break;
                default:
                    mLayOutContentCollection = new ObservableCollection<string> { "Custom" };
                    break;
            }
            // Assigning through the property instead of the field also rebuilds the preset
            // collections for the first layout and notifies the view; for 6 microphones this
            // selects Circle with one distance of 0.2.
            this.CurrentPreset = mLayOutContentCollection[0];
        }

        /// <summary>
        /// Lays out the three blobs in a fixed order, each prefixed with its length as four bytes
        /// from BitConverter in machine byte order. Example: blobs of 10, 6 and 20 bytes give
        /// 4+10+4+6+4+20 = 48 bytes. All three arrays must be non-null, since Length is read from
        /// each. The output comes back only through bfcoeffs.
        /// </summary>
        internal void GenerateBufferCoefficients(byte[] globalParamData, byte[] ioParamData, byte[] bfParamData, out byte[] bfcoeffs)
        {
            List<byte> totalbuffer = new List<byte>();

            //append globalParamData length and globalParamData
            totalbuffer.AddRange(BitConverter.GetBytes(globalParamData.Length));
            totalbuffer.AddRange(globalParamData);

            //append IO param length and IO param data
            totalbuffer.AddRange(BitConverter.GetBytes(ioParamData.Length));
            totalbuffer.AddRange(ioParamData);

            //Append BF param length and BF param data
            totalbuffer.AddRange(BitConverter.GetBytes(bfParamData.Length));
            totalbuffer.AddRange(bfParamData);

            // The combined buffer is copied into a new array and passed to CSimUtils, which
            // produces the coefficients returned through bfcoeffs.
            CSimUtils.CalculateAndGetBFCoeffs(totalbuffer.ToArray(), out bfcoeffs);
        }
        #region Unit Control ViewModels

        #region SingleUnitControl
        /// <summary>
        /// One editable distance with the fixed label "d", used by Triangle, Triangle Center,
        /// Square and Circle.
        /// </summary>
        public class SingleUnitPresets : INotifyPropertyChanged
        {
            private string distance = "d";

            public string Distance 
            {
                get { return distance; }
            }
            
            
            private double _value;
            public double Value
            {
                get { return _value; }
                set
                {
                    // Keeps values strictly between 0 and 1; 0.0, 1.0 or 1.5 are ignored without
                    // notification, so a bound editor may show text the model never accepted.
                    if (value >= 1.0 || value <= 0.0)
                        return;

                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }

            /// <summary>
            /// The constructor skips the range check, so a persisted or default value outside (0,1)
            /// is stored as given.
            /// </summary>
            public SingleUnitPresets(double value)
            {
                _value = value;
            }

            public event PropertyChangedEventHandler PropertyChanged = null;

            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion

        #region MultiUnitControl
        /// <summary>
        /// Two editable distances labelled "d1" and "d2", used by L Shape and Rectangle.
        /// </summary>
        public class MultiUnitPresets : INotifyPropertyChanged
        {
            public string distance_1 = "d1";
            public string distance_2 = "d2";

            public string Distance_1
            {
                get { return distance_1; }
            }
            public string Distance_2
            {
                get { return distance_2; }
            }

            private double value_1;
            private double value_2;
            public double Value_1
            {
                get { return value_1; }
                set
                {
                    // Same open interval (0,1) as the single preset; a rejected value leaves
                    // value_1 unchanged and raises nothing.
                    if (value >= 1.0 || value <= 0.0)
                        return;

                    value_1 = value;
                    RaisePropertyChanged("Value_1");
                }
            }
            public double Value_2
            {
                get { return value_2; }
                set
                {
                    // Each distance is checked on its own, with no rule tying Value_2 to Value_1.
                    if (value >= 1.0 || value <= 0.0)
                        return;

                    value_2 = value;
                    RaisePropertyChanged("Value_2");
                }
            }

            /// <summary>
            /// Constructor values bypass the (0,1) check.
            /// </summary>
            public MultiUnitPresets(double value1, double value2)
            {
                value_1 = value1;
                value_2 = value2;
            }

            public event PropertyChangedEventHandler PropertyChanged = null;

            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion
        #endregion

        #region Custom Unit Control ViewModel

        #region CustomUnitControl
        /// <summary>
        /// One microphone's x, y and z coordinates with fixed axis labels "x", "y", "z" and a name
        /// such as M1.
        /// </summary>
        public class CustomUnitPresets : INotifyPropertyChanged
        {
            public string _xCoordinate = "x";
            public string _yCoordinate = "y";
            public string _zCoordinate = "z";
            private string _mic = "M";

            public string Distance_1
            {
                get { return _xCoordinate; }
            }
            public string Distance_2
            {
                get { return _yCoordinate; }
            }
            public string Distance_3
            {
                get { return _zCoordinate; }
            }
            /// <summary>
            /// Unlike the values, the name setter raises no change event, so renaming does not
            /// reach OnModelUpdate.
            /// </summary>
            public string Mic
            {
                get { return _mic; }
                set { _mic = value; }
            }

            private double value_1;
            private double value_2;
            private double value_3;
            public double Value_1
            {
                get { return value_1; }
                set
                {
                    // Coordinates accept the closed interval [-1,1], so the 1.0 and -1.0 ends are
                    // kept; 1.01 is ignored without notification.
                    if (value > 1.0 || value < -1.0)
                        return;

                    value_1 = value;
                    RaisePropertyChanged("Value_1");
                }
            }
            public double Value_2
            {
                get { return value_2; }
                set
                {
                    if (value > 1.0 || value < -1.0)
                        return;

                    value_2 = value;
                    RaisePropertyChanged("Value_2");
                }
            }
            public double Value_3
            {
                get { return value_3; }
                set
                {
                    if (value > 1.0 || value < -1.0)
                        return;

                    value_3 = value;
                    RaisePropertyChanged("Value_3");
                }
            }

            /// <summary>
            /// Coordinates restored from persistence are stored without the [-1,1] check.
            /// </summary>
            public CustomUnitPresets(double x, double y, double z, string mic)
            {
                value_1 = x;
                value_2 = y;
                value_3 = z;
                _mic = mic;
            }

            public event PropertyChangedEventHandler PropertyChanged = null;

            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion
        #endregion

        #region Range Control ViewModel

        #region Range Presets
        /// <summary>
        /// Angular range in whole degrees with labels "min" and "max". Edits keep min at or below
        /// max and max at or below 360.
        /// </summary>
        public class RangePresets : INotifyPropertyChanged
        {
            public string minStr = "min";
            public string maxStr = "max";            
            public string Min
            {
                get { return minStr; }                
            }
            public string Max
            {
                get { return maxStr; }
            }

            private uint minVal;
            private uint maxVal;
            public uint MinVal
            {
                get { return minVal; }
                set
                {
                    // A minimum above the current maximum is dropped. Example: with max 90,
                    // setting MinVal to 100 is ignored, and to lift min past 90 the maximum must
                    // be raised first.
                    if (value > maxVal || value < 0)
                        return;

                    minVal = value;
                    RaisePropertyChanged("MinVal");
                }
            }
            public uint MaxVal
            {
                get { return maxVal; }
                set
                {
                    // Example: with min 30, MaxVal 20 and MaxVal 400 are both ignored, while 180
                    // is stored and notified.
                    if (value > 360 || value < minVal)
                        return;

                    maxVal = value;
                    RaisePropertyChanged("MaxVal");
                }
            }

            /// <summary>
            /// The constructor does not check the limits, so min &gt; max or max &gt; 360 can be
            /// created directly.
            /// </summary>
            public RangePresets(uint min, uint max)
            {
                minVal = min;
                maxVal = max;
            }

            public event PropertyChangedEventHandler PropertyChanged = null;

            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion
        #endregion
    }
}

/*
 * Presents one capability as a graph editor module, building read-only property rows, port view
 * models and statistics from an ICapabilityData and keeping them current. InitializeViewModel
 * copies the capability's fixed values into fields and ModulePropertyList, creates the port and
 * statistic entries, and subscribes capability_PropertyChanged to the capability. That handler
 * turns each reported change into a call to a protected setter. The setter compares the new value
 * with the stored one, updates the MCPS or Heap holder, creates or updates a row in
 * DevicePropertyList, and raises a change notification. Statistic items are linked back to this
 * module through the collection's change handler.
 */
using System;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;

using System.ComponentModel;
using System.Collections.ObjectModel;


namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// This ViewModel class define the properties and process of a ModuleElement, 
    /// which composed of a ModulePropertyList and a DevicePropertyList.
    /// I.e., This class defines what is a ModuleElement.
    /// Basically, this class acts as the Model for the VIEW - ModuleElement.xaml
    /// </summary>
    public class OBPMModuleViewModel : ModuleViewModel
    {
        /// <summary>
        /// Actual storage for individual ModuleProperty elements
        /// </summary>
        protected ModuleProperty _mpMIPSMemory;
        /// <summary>
        /// Holds the mcps and free values that the MCPS and Free properties display and compare
        /// against; InitializeViewModel sets it to a new MCPS object as its last steps.
        /// </summary>
        protected IMCPS _moduleMCPS;
        protected ModuleProperty _mpMCPS;
        protected ModuleProperty _mpFree;
        /// <summary>
        /// Holds the six heap and pool numbers behind CurrentHeap through PoolMin; each of those
        /// setters compares its parsed value with the matching member here before doing anything
        /// else.
        /// </summary>
        protected IHeap _moduleHeap;
        protected ModuleProperty _mpHeapCurrent;
        protected ModuleProperty _mpHeapSize;
        protected ModuleProperty _mpHeapMinimum;
        protected ModuleProperty _mpPoolCurrent;
        protected ModuleProperty _mpPoolSize;
        protected ModuleProperty _mpPoolMinimum;

        /// <summary>
        /// Text shown by MIPSMemory until the capability reports a value; the setter compares
        /// incoming strings with this field, not with the row.
        /// </summary>
        protected string _mipsmemory = "no data";

        /// <summary>
        /// These five values are copied once from the capability in InitializeViewModel; later
        /// changes reach them only through the protected setters below.
        /// </summary>
        protected uint _moduleUCID;
        protected string _moduleLicense;
        protected uint _moduleSampleRate;
        protected uint _moduleInpPortCount;
        protected uint _moduleOutPortCount;

        /// <summary>
        /// Statistics
        /// </summary>
        protected ObservableCollection<StatisticModel> _statistics;

        #region Constructor

        /// <summary>
        /// Both arguments are handed unchanged to the ModuleViewModel constructor; nothing else is
        /// stored here.
        /// </summary>
        public OBPMModuleViewModel(ICapabilityData moduleData, OBPMSubGraphDataViewModel subGraphDataViewModel)
            : base(moduleData, subGraphDataViewModel)
        {
        }

        #endregion

        /// <summary>
        /// Fills ModulePropertyList in a fixed order: Name, Capability Id and Operator Id first,
        /// then UCID, License, Sample Rate and the two port counts, so the rows show in that order.
        /// It also builds one PortViewModel per port and one StatisticModel per statistic,
        /// subscribes to the capability's changes and creates the MCPS and Heap holders that the
        /// device properties read.
        /// </summary>
        protected override void InitializeViewModel()
        {
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Name", this.ModuleName));

            // The (ushort) cast keeps only the low 16 bits, so an id of 65537 appears as 1.
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_UINT32, "Capability Id", (ushort)this.ModuleId));
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_UINT32, "Operator Id", this.InstanceId));

            // Config ModuleElement for Input Ports
            foreach (IPort inpPort in _moduleData.InputPorts)
            {
                // Each port is given the total number of ports on its side and the subgraph's
                // stream direction: three inputs give three PortViewModels, each told the count is
                // 3.
                this.InputPorts.Add(
                    new PortViewModel(
                        inpPort.PortName,
                        inpPort.PortId,
                        _moduleData.InputPorts.Count,
                        this._subGraphDataViewModel._streamDirection));
            }

            // Config ModuleElement for Output Ports
            foreach (IPort outPort in _moduleData.OutputPorts)
            {
                this.OutputPorts.Add(
                    new PortViewModel(
                        outPort.PortName,
                        outPort.PortId,
                        _moduleData.OutputPorts.Count,
                        this._subGraphDataViewModel._streamDirection));
            }

            // _moduleData has to be an ICapabilityData here; the as cast yields null otherwise,
            // and the reads that follow would throw.
            ICapabilityData mobj = _moduleData as ICapabilityData;

            // These fields are set before the rows further down because those rows read them back
            // through ModuleUCID, ModuleLicense and the other getters.
            this._moduleUCID = mobj.UCID;

            this._moduleLicense = mobj.License;

            this._moduleSampleRate = mobj.SampleRate;

            this._moduleInpPortCount = (uint)mobj.InputPorts.Count;

            this._moduleOutPortCount = (uint)mobj.OutputPorts.Count;


            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_UINT32, "UCID", (ushort)this.ModuleUCID));
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "License", this.ModuleLicense));
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Sample Rate", this.ModuleSampleRate));
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Number of Inputs", this.ModuleInputPort));
            this.ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Number of Outputs", this.ModuleOutputPort));

            // Statistic rows start with a name only; their values arrive with a later Statistics
            // change. Adding through the Statistics getter creates the collection and its handler
            // first, so each item gets this module as its parent.
            foreach (IStatistic statistic in mobj.Statistics)
            {
                this.Statistics.Add(new StatisticModel(statistic.Name));
            }

            // From here on, capability_PropertyChanged routes every change the capability reports
            // into the setters below.
            mobj.PropertyChanged += new PropertyChangedEventHandler(capability_PropertyChanged);

            // The getters of MCPS, Free and the heap and pool properties dereference these
            // holders, so those properties must not be read before InitializeViewModel has run.
            this._moduleMCPS = new MCPS(0,0);
            this._moduleHeap = new Heap(0, 0, 0, 0, 0, 0);
        }
        /// <summary>
        /// Builds the caption from the backing fields. With _metaData at 0 it lists id, instance,
        /// UCID and license: name "Mix", id 26, instance 16385, UCID 5 and license "L1" give "Mix
        /// [0x1A, 0x4001, 5, L1]". Any other _metaData replaces all four: 3 gives "Mix [0x03]". X2
        /// and X4 pad to at least two and four hex digits.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string str = "";

                if (this._metaData == 0)
                {
                    str = this._moduleName + " [0x" + this._moduleId.ToString("X2")
                        + ", 0x" + this._instanceId.ToString("X4")
                        + ", " + this._moduleUCID
                        + ", " + this._moduleLicense
                        + "]";
                }
                else
                {
                    str = this._moduleName + " [0x" + this._metaData.ToString("X2") + "]";
                }

                return str;
            }
        }

        public uint ModuleUCID
        {
            get
            {
                return this._moduleUCID;
            }
            protected set
            {
                // Equal values return early, so no change is raised for them. Otherwise the UCID
                // row takes the new value and a change is raised for the field and for
                // ModulePropertyList, so views bound to the list refresh too.
                if (this._moduleUCID == value)
                    return;

                this._moduleUCID = value;
                // First throws InvalidOperationException when no row is named "UCID", so this
                // setter relies on InitializeViewModel having added that row. The cast keeps the
                // low 16 bits, as in the row created at start.
                this.ModulePropertyList.First(item => item.Name == "UCID").Value = (ushort)value;

                RaisePropertyChanged("ModuleUCID");

                RaisePropertyChanged("ModulePropertyList");
            }
        }

        public string ModuleLicense
        {
            get
            {
                return this._moduleLicense;
            }
            // Unlike ModuleUCID, this setter and the three after it leave their ModulePropertyList
            // rows as they are and only raise notifications.
            protected set
            {
                if (this._moduleLicense == value)
                    return;

                this._moduleLicense = value;

                RaisePropertyChanged("ModuleLicense");

                RaisePropertyChanged("ModulePropertyList");
            }
        }

        public uint ModuleSampleRate
        {
            get
            {
                return this._moduleSampleRate;
            }
            protected set
            {
                if (this._moduleSampleRate == value)
                    return;

                this._moduleSampleRate = value;

                RaisePropertyChanged("ModuleSR");

                RaisePropertyChanged("ModulePropertyList");
            }
        }

        public uint ModuleInputPort
        {
            get
            {
                return this._moduleInpPortCount;
            }
            protected set
            {
                if (this._moduleInpPortCount == value)
                    return;

                this._moduleInpPortCount = value;

                RaisePropertyChanged("ModuleInpPort");

                RaisePropertyChanged("ModulePropertyList");
            }
        }

        public uint ModuleOutputPort
        {
            get
            {
                return this._moduleOutPortCount;
            }
            protected set
            {
                if (this._moduleOutPortCount == value)
                    return;

                this._moduleOutPortCount = value;

                RaisePropertyChanged("ModuleOutPort");

                RaisePropertyChanged("ModulePropertyList");
            }
        }

        /// <summary>
        /// Device rows are created on first need: the first read, or the first set with a changed
        /// value, adds the row to DevicePropertyList. The list therefore holds rows in the order
        /// they were first touched, and a row never read or changed is absent. MCPS through PoolMin
        /// follow the same pattern.
        /// </summary>
        public string MIPSMemory
        {
            get
            {
                if (this._mpMIPSMemory == null)
                {
                    this._mpMIPSMemory = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "MIPSMemory", _mipsmemory);
                    this.DevicePropertyList.Add(_mpMIPSMemory);
                }

                // Returns the row's value, which the setter keeps equal to _mipsmemory.
                return _mpMIPSMemory.Value.ToString();
            }

            protected set
            {

                // An equal string returns before any row is created, so setting the starting "no
                // data" text adds nothing to the list.
                if (this._mipsmemory == value)
                    return;

                this._mipsmemory = value;

                if (this._mpMIPSMemory == null)
                {
                    this._mpMIPSMemory = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "MIPSMemory", _mipsmemory);
                    this.DevicePropertyList.Add(_mpMIPSMemory);
                }
                else
                {
                    this._mpMIPSMemory.Value = this._mipsmemory;
                }

                // The notification names the list rather than MIPSMemory, so views bound to the
                // device rows refresh.
                RaisePropertyChanged("DevicePropertyList");
            }
        }

        /// <summary>
        /// The value is held as a double in _moduleMCPS.mcps, while the view reads and writes text.
        /// </summary>
        public string MCPS
        { 
            get{
                if (this._mpMCPS == null)
                {
                    this._mpMCPS = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "MCPS", _moduleMCPS.mcps);
                    this.DevicePropertyList.Add(_mpMCPS);
                }

                return _mpMCPS.Value.ToString();
            }
        
            protected set{
               double mcps = Convert.ToDouble(value);

               if (this._moduleMCPS.mcps == mcps)
                    return;

                this._moduleMCPS.mcps = mcps;

                if (this._mpMCPS == null)
                {
                    this._mpMCPS = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "MCPS", _moduleMCPS.mcps);
                    this.DevicePropertyList.Add(_mpMCPS);
                }
                else
                {
                    // The row receives the double itself, not the incoming text, so the getter
                    // returns the double's own string form.
                    this._mpMCPS.Value = this._moduleMCPS.mcps;
                }

                RaisePropertyChanged("DevicePropertyList");
            }  
        
        }

        /// <summary>
        /// Same steps as MCPS, using the free member of _moduleMCPS and a row named "Free".
        /// </summary>
        public string Free {
            get
            {
                if (this._mpFree == null)
                {
                    this._mpFree = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Free", _moduleMCPS.free);
                    this.DevicePropertyList.Add(_mpFree);
                }

                return _mpFree.Value.ToString();
            }
            
            protected set {
                double free = Convert.ToDouble(value);

                if (this._moduleMCPS.free == free)
                    return;

                this._moduleMCPS.free = free;

                if (this._mpFree == null)
                {
                    this._mpFree = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "Free", _moduleMCPS.free);
                    this.DevicePropertyList.Add(_mpFree);
                }
                else
                {
                    this._mpFree.Value = this._moduleMCPS.free;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }

        /// <summary>
        /// The six heap and pool properties repeat the MCPS pattern with int members of _moduleHeap
        /// and rows named CurrentHeap, HeapSize, HeapMin, CurrentPool, PoolSize and PoolMin.
        /// </summary>
        public string CurrentHeap {
            get
            {
                if (this._mpHeapCurrent == null)
                {
                    this._mpHeapCurrent = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "CurrentHeap", _moduleHeap.heapCur);
                    this.DevicePropertyList.Add(_mpHeapCurrent);
                }

                return _mpHeapCurrent.Value.ToString();
            }

            protected set
            {
                // Convert.ToInt32 accepts whole numbers only, so "12.5" throws FormatException;
                // the handler below passes int.ToString output, which parses back.
                int heapCur = Convert.ToInt32(value);

                if (this._moduleHeap.heapCur == heapCur)
                    return;

                this._moduleHeap.heapCur = heapCur;

                if (this._mpHeapCurrent == null)
                {
                    this._mpHeapCurrent = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "CurrentHeap", _moduleHeap.heapCur);
                    this.DevicePropertyList.Add(_mpHeapCurrent);
                }
                else
                {
                    this._mpHeapCurrent.Value = this._moduleHeap.heapCur;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }

        public string HeapSize
        {
            get
            {
                if (this._mpHeapSize == null)
                {
                    this._mpHeapSize = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "HeapSize", _moduleHeap.heapSize);
                    this.DevicePropertyList.Add(_mpHeapSize);
                }

                return _mpHeapSize.Value.ToString();
            }

            protected set
            {
                int heapSize = Convert.ToInt32(value);

                if (this._moduleHeap.heapSize == heapSize)
                    return;

                this._moduleHeap.heapSize = heapSize;

                if (this._mpHeapSize == null)
                {
                    this._mpHeapSize = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "HeapSize", _moduleHeap.heapSize);
                    this.DevicePropertyList.Add(_mpHeapSize);
                }
                else
                {
                    this._mpHeapSize.Value = this._moduleHeap.heapSize;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }


        public string HeapMin
        {
            get
            {
                if (this._mpHeapMinimum == null)
                {
                    this._mpHeapMinimum = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "HeapMin", _moduleHeap.heapMin);
                    this.DevicePropertyList.Add(_mpHeapMinimum);
                }

                return _mpHeapMinimum.Value.ToString();
            }

            protected set
            {
                int heapMin = Convert.ToInt32(value);

                if (this._moduleHeap.heapMin == heapMin)
                    return;

                this._moduleHeap.heapMin = heapMin;

                if (this._mpHeapMinimum == null)
                {
                    this._mpHeapMinimum = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "HeapMin", _moduleHeap.heapMin);
                    this.DevicePropertyList.Add(_mpHeapMinimum);
                }
                else
                {
                    this._mpHeapMinimum.Value = this._moduleHeap.heapMin;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }


        /// <summary>
        /// The pool values share _moduleHeap with the heap values, so one Heap report from the
        /// capability updates all six.
        /// </summary>
        public string CurrentPool
        {
            get
            {
                if (this._mpPoolCurrent == null)
                {
                    this._mpPoolCurrent = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "CurrentPool", _moduleHeap.poolCur);
                    this.DevicePropertyList.Add(_mpPoolCurrent);
                }

                return _mpPoolCurrent.Value.ToString();
            }

            protected set
            {
                int poolCur = Convert.ToInt32(value);

                if (this._moduleHeap.poolCur == poolCur)
                    return;

                this._moduleHeap.poolCur = poolCur;

                if (this._mpPoolCurrent == null)
                {
                    this._mpPoolCurrent = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "CurrentPool", _moduleHeap.poolCur);
                    this.DevicePropertyList.Add(_mpPoolCurrent);
                }
                else
                {
                    this._mpPoolCurrent.Value = this._moduleHeap.poolCur;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }

        public string PoolSize
        {
            get
            {
                if (this._mpPoolSize == null)
                {
                    this._mpPoolSize = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "PoolSize", _moduleHeap.poolSize);
                    this.DevicePropertyList.Add(_mpPoolSize);
                }

                return _mpPoolSize.Value.ToString();
            }

            protected set
            {
                int poolSize = Convert.ToInt32(value);

                if (this._moduleHeap.poolSize == poolSize)
                    return;

                this._moduleHeap.poolSize = poolSize;

                if (this._mpPoolSize == null)
                {
                    this._mpPoolSize = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "PoolSize", _moduleHeap.poolSize);
                    this.DevicePropertyList.Add(_mpPoolSize);
                }
                else
                {
                    this._mpPoolSize.Value = this._moduleHeap.poolSize;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }

        public string PoolMin
        {
            get
            {
                if (this._mpPoolMinimum == null)
                {
                    this._mpPoolMinimum = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "PoolMin", _moduleHeap.poolMin);
                    this.DevicePropertyList.Add(_mpPoolMinimum);
                }

                return _mpPoolMinimum.Value.ToString();
            }

            protected set
            {
                int poolMin = Convert.ToInt32(value);

                if (this._moduleHeap.poolMin == poolMin)
                    return;

                this._moduleHeap.poolMin = poolMin;

                if (this._mpPoolMinimum == null)
                {
                    this._mpPoolMinimum = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING, "PoolMin", _moduleHeap.poolMin);
                    this.DevicePropertyList.Add(_mpPoolMinimum);
                }
                else
                {
                    this._mpPoolMinimum.Value = this._moduleHeap.poolMin;
                }

                RaisePropertyChanged("DevicePropertyList");
            }
        }

        public event EventHandler<obviro.mm.avt.GraphEditor.Interfaces.InstanceIdModifiedEventArgs> OnMCPSModified;
        public event EventHandler<obviro.mm.avt.GraphEditor.Interfaces.MetaDataModifiedEventArgs> OnHeapModified;

        /// <summary>
        /// Runs for each PropertyChanged of the capability subscribed in InitializeViewModel, with
        /// sender cast to ICapabilityData. Each name is tested on its own, and names not listed
        /// here are ignored. Because the setters compare before updating, repeated equal reports
        /// add no rows and raise nothing.
        /// </summary>
        protected void capability_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ICapabilityData moduleData = (ICapabilityData)sender;

            if (e.PropertyName == "UCID")
            {
                this.ModuleUCID = moduleData.UCID;
            }

            if (e.PropertyName == "MIPSMemory")
            {
                this.MIPSMemory = moduleData.MIPSMemory;
            }

            // One MCPS report updates both mcps and free; the numbers go over as text and are
            // parsed again in the setters.
            if (e.PropertyName == "MCPS")
            {
                this.MCPS = moduleData.MCPS.mcps.ToString();
                this.Free = moduleData.MCPS.free.ToString();
            }

            // All six heap and pool values are pushed together, and each setter skips the ones
            // that have not changed.
            if (e.PropertyName == "Heap")
            {
                this.CurrentHeap = moduleData.Heap.heapCur.ToString();
                this.HeapSize = moduleData.Heap.heapSize.ToString();
                this.HeapMin = moduleData.Heap.heapMin.ToString();
                this.CurrentPool = moduleData.Heap.poolCur.ToString();
                this.PoolSize = moduleData.Heap.poolSize.ToString();
                this.PoolMin = moduleData.Heap.poolMin.ToString();
            }

            // Builds a fresh collection instead of changing items in place, then swaps it in
            // through the Statistics setter.
            if (e.PropertyName == "Statistics")
            {
                ObservableCollection<StatisticModel> statisticsList = new ObservableCollection<StatisticModel>();

                // The number of entries copied is the count of the current collection, and each
                // entry is read by position from the capability's list: with three current
                // entries, indexes 0, 1 and 2 are read.
                for (ushort i = 0; i < this.Statistics.Count; i++)
                {
                    StatisticModel m = new StatisticModel(moduleData.Statistics[i].Name);
                    m.Value = moduleData.Statistics[i].Value;
                    statisticsList.Add(m);
                }
                // The setter attaches the collection handler, sets ParentModule on each new item
                // and raises "Statistics".
                this.Statistics = statisticsList;
            }
        }

        
        /// <summary>
        /// The getter creates the collection on first read and attaches
        /// statistics_CollectionChanged, so items added afterwards get their parent set.
        /// </summary>
        public ObservableCollection<StatisticModel> Statistics
        {
            get
            {
                if (_statistics == null)
                {
                    _statistics = new ObservableCollection<StatisticModel>();
                    _statistics.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(statistics_CollectionChanged);
                }
                return _statistics;
            }

            set
            {

                this._statistics = value;
                // The replacement is tracked like the first collection, and its items get this
                // module as their parent.
                this._statistics.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(statistics_CollectionChanged);
                foreach (StatisticModel item in this._statistics)
                    item.ParentModule = this;

                this.RaisePropertyChanged("Statistics");
            }
        }

        /// <summary>
        /// Handles the CollectionChanged Event of the Statistics collection.
        /// </summary>
        /// <param name="sender">The object that sent the Event, i.e., the collection of statistics of this module.</param>
        /// <param name="e">Event argument, which type is System.Collections.Specialized.NotifyCollectionChangedEventArgs. It defines the change of item(s) in the statistics, including an empty situation.</param>
        protected void statistics_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removed items lose their parent link and added ones gain this module.
            // ObservableCollection.Clear raises Reset with no OldItems, so items cleared that way
            // keep their ParentModule.
            if (e.OldItems != null)
            {
                foreach (StatisticModel item in e.OldItems)
                    item.ParentModule = null;
            }

            if (e.NewItems != null)
            {
                foreach (StatisticModel item in e.NewItems)
                    item.ParentModule = this;
            }

            // Raised for every add, remove or replace, so bindings on Statistics refresh even
            // though the collection reference has not changed.
            RaisePropertyChanged("Statistics");
        }


        /// <summary>
        /// Created on first read; every lazily created device row is added through this getter.
        /// Assigning a new list raises "DevicePropertyList", while the _mp fields keep the rows
        /// they already created.
        /// </summary>
        public ObservableCollection<ModuleProperty> DevicePropertyList
        {
            get
            {
                if (_devicePropertyList == null)
                {
                    _devicePropertyList = new ObservableCollection<ModuleProperty>();
                }
                return _devicePropertyList;
            }
            set
            {
                _devicePropertyList = value;
                RaisePropertyChanged("DevicePropertyList");
            }
        }

        /// <summary>
        /// Actual storage for the DevicePropertyList
        /// </summary>
        protected ObservableCollection<ModuleProperty> _devicePropertyList;
    }
}

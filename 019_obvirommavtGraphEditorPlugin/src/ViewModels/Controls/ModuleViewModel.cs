/*
 * Presents one module of a graph as a bindable view model. The constructor copies name, module id,
 * instance id and metadata from an IModuleData and then builds two things from them: property-grid
 * rows and one PortViewModel per input and output port. Edits to the Instance Id or MetaData rows
 * are parsed and checked, then offered to subscribers through an event. Only when a subscriber
 * sets IsModified is the value applied; otherwise the row is put back. Position, selection and
 * port membership also push state into the parent sub-graph and usecase view models.
 * ModuleProperty is the row type used by the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GraphEditor.Interfaces;
using System.Windows;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Depends on its parent SubGraphDataViewModel for stream direction, duplicate lookup,
    /// connection routing and selection, so a parent must be supplied.
    /// </summary>
    public class ModuleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A subscriber accepts a requested change by setting IsModified on the arguments. If
        /// nothing is subscribed, edits to the grid row are neither applied nor reverted.
        /// </summary>
        public event EventHandler<InstanceIdModifiedEventArgs> OnInstanceIdModified;
        public event EventHandler<MetaDataModifiedEventArgs> OnMetaDataModified;

        /// <summary>
        /// The four values go through their setters before InitializeViewModel runs, so the grid
        /// rows are built from the copied values. The parent is read during initialisation, so it
        /// cannot be null.
        /// </summary>
        public ModuleViewModel(IModuleData moduleData, SubGraphDataViewModel subGraphDataViewModel)
        {
            _moduleData = moduleData;
            _subGraphDataViewModel = subGraphDataViewModel;

            ModuleName = _moduleData.ModuleName;
            ModuleId = _moduleData.ModuleId;
            InstanceId = _moduleData.InstanceId;
            MetaData = _moduleData.MetaData;

            InitializeViewModel();
        }

        /// <summary>
        /// Builds the rows in the order Name, Module Id, Instance Id, MetaData. Only the two
        /// writable rows get change handlers. Being virtual, a derived class can replace or extend
        /// this setup.
        /// </summary>
        protected virtual void InitializeViewModel()
        {
            ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_STRING,
                "Name", ModuleName));
            ModulePropertyList.Add(new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RO_UINT32,
                "Module Id", ModuleId));

            ModuleProperty instanceIdProperty = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RW_UINT16,
                "Instance Id", InstanceId);
            ModulePropertyList.Add(instanceIdProperty);
            instanceIdProperty.PropertyChanged += new PropertyChangedEventHandler(instanceIdProperty_PropertyChanged);

            ModuleProperty metaDataProperty = new ModuleProperty(MODULEPROPERTY_TYPE.TYPE_RW_UINT16,
                "MetaData", MetaData);
            ModulePropertyList.Add(metaDataProperty);
            metaDataProperty.PropertyChanged += new PropertyChangedEventHandler(metaDataProperty_PropertyChanged);

            // Each port receives the total number of ports on its own side and the parent's stream
            // direction. Adding a port to InputPorts or OutputPorts fires the collection handler,
            // which sets its ParentModule and Type.
            foreach (IPort inputPort in _moduleData.InputPorts)
            {
                InputPorts.Add(new PortViewModel(inputPort.PortName, inputPort.PortId, _moduleData.InputPorts.Count, _subGraphDataViewModel._streamDirection));
            }
            foreach (IPort outputPort in _moduleData.OutputPorts)
            {
                OutputPorts.Add(new PortViewModel(outputPort.PortName, outputPort.PortId, _moduleData.OutputPorts.Count, _subGraphDataViewModel._streamDirection));
            }
        }

        /// <summary>
        /// Runs whenever the Instance Id row's Value changes. The steps are: parse the text, return
        /// if it is unchanged, reject an id already used by this module type, then ask the
        /// subscribers. An accepted change updates InstanceId and every attached connection. A
        /// rejected or unparseable value is written back into the row.
        /// </summary>
        protected void instanceIdProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ModuleProperty item = sender as ModuleProperty;
            if (item != null)
            {
                if (OnInstanceIdModified != null)
                {
                    string strValue = item.Value.ToString();
                    bool isValid = true;
                    // Stays 0xFFFF when parsing throws, and that value still reaches the equality
                    // and duplicate checks below before isValid is examined.
                    ushort newInstanceId = 0xFFFF;
                    try
                    {
                        newInstanceId = ConverterUtils.ConvertStringToUI16(strValue);
                    }
                    catch (Exception) { isValid = false; }

                    // This check also ends the re-entry that follows writing item.Value back to
                    // InstanceId further down, because that write raises PropertyChanged again.
                    if (newInstanceId == InstanceId)
                    {
                        return;
                    }
                    // Searches the whole parent usecase for a module with the same module id and
                    // the new instance id. Any match blocks the change and restores the row.
                    if (null != ParentSubGraphDataViewModel.ParentUsecaseViewModel.FindModule(ModuleId, newInstanceId))
                    {
                        System.Windows.MessageBox.Show("Module " + ModuleName + "." + newInstanceId + " already exists",
                                                    "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        item.Value = InstanceId;
                        return;
                    }

                    if (isValid)
                    {
                        // Gives subscribers the full location of the module (device, usecase,
                        // sub-graph and module id) together with both the old and the new instance
                        // id.
                        InstanceIdModifiedEventArgs args = new InstanceIdModifiedEventArgs()
                        {
                            DeviceId = ParentSubGraphDataViewModel.ParentUsecaseViewModel.DeviceId,
                            UsecaseId = ParentSubGraphDataViewModel.ParentUsecaseViewModel.UsecaseId,
                            SubGraphId = ParentSubGraphDataViewModel.SubGraphId,
                            ModuleId = ModuleId,
                            OldInstanceId = InstanceId,
                            NewInstanceId = newInstanceId
                        };
                        OnInstanceIdModified(this, args);

                        if (args.IsModified)
                        {
                            // The setter also raises DisplayName. Connections are then rewritten
                            // to match. On input ports this module is the remote end, so
                            // RemoteInstanceId is updated. On output ports it is the local end, so
                            // InstanceId is updated.
                            InstanceId = newInstanceId;
                            foreach (var inputPort in InputPorts)
                            {
                                foreach (var conn in inputPort.AttachedConnections)
                                    conn.RemoteInstanceId = newInstanceId;
                                foreach (var conn in inputPort.AttachedSubGraphConnections)
                                    conn.RemoteInstanceId = newInstanceId;
                            }
                            foreach (var outputPort in OutputPorts)
                            {
                                foreach (var conn in outputPort.AttachedConnections)
                                    conn.InstanceId = newInstanceId;
                                foreach (var conn in outputPort.AttachedSubGraphConnections)
                                    conn.InstanceId = newInstanceId;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Module " + ModuleName + "." + InstanceId + ": Instance Id can't be changed to " + newInstanceId,
                                                                "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                            item.Value = InstanceId;
                            return;
                        }
                    }
                    else
                    {
                        // Text that cannot be converted to a 16-bit value is reported, and the row
                        // is reset to the current InstanceId.
                        System.Windows.MessageBox.Show("Invalid Instance Id entered: " + strValue,
                                                            "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        item.Value = InstanceId;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the instance id handler, but it has no duplicate check. Its
        /// arguments carry only the module id, the current instance id and the new metadata.
        /// </summary>
        protected void metaDataProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ModuleProperty item = sender as ModuleProperty;
            if (item != null)
            {
                if (OnMetaDataModified != null)
                {
                    string strValue = item.Value.ToString();
                    bool isValid = true;
                    ushort newMetaData = 0xFFFF;
                    try
                    {
                        newMetaData = ConverterUtils.ConvertStringToUI16(strValue);
                    }
                    catch (Exception) { isValid = false; }

                    // Returning here on an unchanged value also ends the re-entry caused by
                    // writing MetaData back into the row.
                    if (newMetaData == MetaData)
                    {
                        return;
                    }

                    if (isValid)
                    {
                        MetaDataModifiedEventArgs args = new MetaDataModifiedEventArgs()
                        {
                            ModuleId = ModuleId,
                            InstanceId = InstanceId,
                            MetaData = newMetaData
                        };
                        OnMetaDataModified(this, args);

                        // The value is applied only when a subscriber has set IsModified.
                        // Otherwise the row is restored after the message.
                        if (args.IsModified)
                        {
                            MetaData = newMetaData;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Module " + ModuleName + "." + InstanceId + ": MetaData can't be changed to " + newMetaData,
                                                                "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                            item.Value = MetaData;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Invalid MetaData entered: " + strValue,
                                                            "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        item.Value = MetaData;
                    }
                }
            }
        }

        #region Data member

        private const double LINESPACE = 5.0;

        #region Data fields

        protected string _moduleName;
        protected uint _moduleId;
        protected ushort _instanceId;
        protected ushort _metaData;
        protected double _x;
        protected double _y;
        protected int _zIndex;
        protected Size _size;
        protected ObservableCollection<PortViewModel> _inputPorts;
        protected ObservableCollection<PortViewModel> _outputPorts;
        protected bool _isSelected;
        protected BlockingRect _blockingRect;

        /// <summary>
        /// Shared parent, read for stream direction, SubGraphId and access to the usecase view
        /// model.
        /// </summary>
        protected SubGraphDataViewModel _subGraphDataViewModel;
        public IModuleData _moduleData;

        public int RowNumber;
        public int ColumnNumber;
        public bool IsVisited;

        // For property grid
        protected ObservableCollection<ModuleProperty> _modulePropertyList;

        #endregion

        #endregion

        #region Properties
        public SubGraphDataViewModel ParentSubGraphDataViewModel
        {
            get { return _subGraphDataViewModel; }
        }
        /// <summary>
        /// A change also raises DisplayName, because DisplayName is built from the name.
        /// </summary>
        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
            protected set
            {
                if (_moduleName == value)
                {
                    return;
                }
                _moduleName = value;
                RaisePropertyChanged("ModuleName");
                RaisePropertyChanged("DisplayName");
            }
        }
        public uint ModuleId
        {
            get
            {
                return _moduleId;
            }
            protected set
            {
                if (_moduleId == value)
                {
                    return;
                }
                _moduleId = value;
                RaisePropertyChanged("ModuleId");
            }
        }
        /// <summary>
        /// Public setter. Assigning directly skips the duplicate check and the event used by the
        /// grid path, and it does not update connections.
        /// </summary>
        public ushort InstanceId
        {
            get
            {
                return _instanceId;
            }
            set
            {
                if (_instanceId == value)
                {
                    return;
                }
                _instanceId = value;
                RaisePropertyChanged("InstanceId");
                RaisePropertyChanged("DisplayName");
            }
        }
        public ushort MetaData
        {
            get
            {
                return _metaData;
            }
            set
            {
                if (_metaData == value)
                {
                    return;
                }
                _metaData = value;
                RaisePropertyChanged("MetaData");
            }
        }
        /// <summary>
        /// Joins name and instance id with a dot. For example, name "Mixer" with instance 3 gives
        /// "Mixer.3".
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _moduleName + "." + _instanceId;
            }
        }
        /// <summary>
        /// Created lazily on first read, so InitializeViewModel can add rows without any earlier
        /// setup.
        /// </summary>
        public ObservableCollection<ModuleProperty> ModulePropertyList
        {
            get
            {
                if (_modulePropertyList == null)
                    _modulePropertyList = new ObservableCollection<ModuleProperty>();
                return _modulePropertyList;
            }
        }

        /// <summary>
        /// Every actual change reroutes all connections in the parent usecase after the
        /// notification. Moving both X and Y therefore routes twice.
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x == value)
                {
                    return;
                }
                _x = value;
                RaisePropertyChanged("X");
                ParentSubGraphDataViewModel.ParentUsecaseViewModel.RouteConnections();
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y == value)
                {
                    return;
                }
                _y = value;
                RaisePropertyChanged("Y");
                ParentSubGraphDataViewModel.ParentUsecaseViewModel.RouteConnections();
            }
        }

        /// <summary>
        /// Raises no change notification, unlike the other layout properties.
        /// </summary>
        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public int ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                if (_zIndex == value)
                {
                    return;
                }
                _zIndex = value;
                RaisePropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// Returns null for any stream direction other than the two handled here.
        /// </summary>
        public ObservableCollection<PortViewModel> LeftSidePorts
        {
            get
            {
                // Left to right draws inputs on the left, and right to left draws outputs on the
                // left.
                switch (_subGraphDataViewModel._streamDirection)
                {
                    case STREAM_DIRECTION.LEFT_TO_RIGHT:
                        return InputPorts;

                    case STREAM_DIRECTION.RIGHT_TO_LEFT:
                        return OutputPorts;
                }
                return null;
            }
        }

        public ObservableCollection<PortViewModel> RightSidePorts
        {
            get
            {
                // Mirror of LeftSidePorts.
                switch (_subGraphDataViewModel._streamDirection)
                {
                    case STREAM_DIRECTION.LEFT_TO_RIGHT:
                        return OutputPorts;

                    case STREAM_DIRECTION.RIGHT_TO_LEFT:
                        return InputPorts;
                }
                return null;
            }
        }

        /// <summary>
        /// Created lazily, and the CollectionChanged handler is attached once, at creation. This is
        /// why ports must be added through this property rather than the field.
        /// </summary>
        public ObservableCollection<PortViewModel> InputPorts
        {
            get
            {
                if (null == _inputPorts)
                {
                    _inputPorts = new ObservableCollection<PortViewModel>();
                    _inputPorts.CollectionChanged += new NotifyCollectionChangedEventHandler(inputPorts_CollectionChanged);
                }
                return _inputPorts;
            }
        }

        public ObservableCollection<PortViewModel> OutputPorts
        {
            get
            {
                if (null == _outputPorts)
                {
                    _outputPorts = new ObservableCollection<PortViewModel>();
                    _outputPorts.CollectionChanged += new NotifyCollectionChangedEventHandler(outputPorts_CollectionChanged);
                }
                return _outputPorts;
            }
        }

        /// <summary>
        /// Builds a new list on every read, with input-port connections first and output-port
        /// connections after. Changing the list does not affect the ports.
        /// </summary>
        public ICollection<ModuleConnectionViewModel> AttachedConnections
        {
            get
            {
                List<ModuleConnectionViewModel> connections = new List<ModuleConnectionViewModel>();
                foreach (PortViewModel pvm in InputPorts)
                {
                    connections.AddRange(pvm.AttachedConnections);
                }
                foreach (PortViewModel pvm in OutputPorts)
                {
                    connections.AddRange(pvm.AttachedConnections);
                }
                return connections;
            }
        }

        public ICollection<SubGraphConnectionViewModel> AttachedSubGraphConnections
        {
            get
            {
                List<SubGraphConnectionViewModel> connections = new List<SubGraphConnectionViewModel>();
                foreach (PortViewModel pvm in InputPorts)
                {
                    connections.AddRange(pvm.AttachedSubGraphConnections);
                }
                foreach (PortViewModel pvm in OutputPorts)
                {
                    connections.AddRange(pvm.AttachedSubGraphConnections);
                }
                return connections;
            }
        }

        /// <summary>
        /// Selecting makes this the usecase's SelectedModule. Deselecting leaves that reference
        /// unchanged.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;

                if (_isSelected)
                {
                    this.ParentSubGraphDataViewModel.ParentUsecaseViewModel.SelectedModule = this;
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Removed ports are detached and marked Undefined. Added ports are bound to this module as
        /// inputs. A Reset notification carries no OldItems, so clearing the collection does not
        /// detach ports.
        /// </summary>
        protected void inputPorts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (PortViewModel pvm in e.OldItems)
                {
                    pvm.ParentModule = null;
                    pvm.Type = PortType.Undefined;
                }
            }
            if (e.NewItems != null)
            {
                foreach (PortViewModel pvm in e.NewItems)
                {
                    pvm.ParentModule = this;
                    pvm.Type = PortType.Input;
                }
            }
        }

        /// <summary>
        /// Mirrors the input handler, except that added ports are marked as outputs.
        /// </summary>
        protected void outputPorts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (PortViewModel pvm in e.OldItems)
                {
                    pvm.ParentModule = null;
                    pvm.Type = PortType.Undefined;
                }
            }
            if (e.NewItems != null)
            {
                foreach (PortViewModel pvm in e.NewItems)
                {
                    pvm.ParentModule = this;
                    pvm.Type = PortType.Output;
                }
            }
        }

        /// <summary>
        /// Plain storage with no notification. Its value is set outside this class.
        /// </summary>
        public BlockingRect BlockingRect
        {
            get { return _blockingRect; }
            set { _blockingRect = value; }
        }

        #endregion

        #region Event

        public event OnModuleCalViewRequestedDelegate OnModuleCalViewRequested;
        public virtual void RaiseModuleCalViewRequestedEvent()
        {
            if (OnModuleCalViewRequested != null)
                OnModuleCalViewRequested(ModuleId, InstanceId);
        }

        public event OnShowModuleInstancesRequestedDelegate OnShowModuleInstancesRequested;
        /// <summary>
        /// Asks for every instance of this module type, so no instance id is passed.
        /// </summary>
        public virtual void RaiseShowModuleInstancesRequestedEvent()
        {
            if (OnShowModuleInstancesRequested != null)
                OnShowModuleInstancesRequested(SHOW_MODULE_TYPE.ALL_INSTANCES, ModuleId, null);
        }
        /// <summary>
        /// Raises the same event as the method above, but limited to this particular instance id.
        /// </summary>
        public virtual void RaiseShowDeviceUsecasesRequestedEvent()
        {
            if (OnShowModuleInstancesRequested != null)
                OnShowModuleInstancesRequested(SHOW_MODULE_TYPE.PARTICULAR_INSTANCE, ModuleId, InstanceId);
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// One row of the property grid: a type tag, a label and a boxed value. Value changes notify
    /// listeners, which lets ModuleViewModel react to edits.
    /// </summary>
    public class ModuleProperty : INotifyPropertyChanged
    {
        public MODULEPROPERTY_TYPE ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                if (_itemType == value)
                {
                    return;
                }
                _itemType = value;
                RaisePropertyChanged("ItemType");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The comparison is reference equality on object. Two separately boxed numbers with the
        /// same value therefore still count as a change and raise Value.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Assigns the fields directly, so construction raises no notifications.
        /// </summary>
        public ModuleProperty(MODULEPROPERTY_TYPE itemType, string name, object value)
        {
            _itemType = itemType;
            _name = name;
            _value = value;
        }
        #region Data fields

        protected MODULEPROPERTY_TYPE _itemType;
        protected string _name;
        protected object _value;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

/*
 * Presents the use-case graphs of one device for editing and opens dialogs for calibration views
 * and module-instance usage. The constructor stores the device id, calibration mode and host, asks
 * the host for the device name, and then loads the supported modules and the use-case list. When
 * the first use case is selected, the dependency-property callback asks the host for that use
 * case's graph and builds a UsecaseDataViewModel and a UIUsecaseElement for it. Graph-change
 * events from that view model are passed on through OnGraphModified. Requests to show module
 * instances or calibration open modal windows that query the same host.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleInfo;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.View.Controls;
using obviro.mm.avt.GraphEditor.BaseGraphEditorNS;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Derives from DependencyObject so that SelectedUsecaseInfo can be a dependency property with
    /// a change callback, while the other properties notify through INotifyPropertyChanged.
    /// </summary>
    public class GraphEditorViewModel : DependencyObject, INotifyPropertyChanged
    {
        protected const String HEADER_TEXT     = "Graph Editor";

        protected IGraphEditorHost                        _graphEditorHost       = null;
        /// <summary>
        /// Passed unchanged to the host whenever a calibration view is requested.
        /// </summary>
        protected CALIBRATION_MODE                        _calMode;
        /// <summary>
        /// Filled by the host in InitializeViewModel and shared by the module chooser and every
        /// UsecaseDataViewModel built here, so it must be loaded before any use case is selected.
        /// </summary>
        protected IList<IModuleInfo>                      _supportedModuleInfoList   = null;

        protected bool _isGraphEditingInProgress = false;
        public bool IsGraphEditingInProgress
        {
            get { 
                return _isGraphEditingInProgress; 
            }
            // The setter is protected, so only this class or a subclass can change the flag, and
            // each change raises a notification.
            protected set
            {
                _isGraphEditingInProgress = value;
                RaisePropertyChanged("IsGraphEditingInProgress");
            }
        }

        protected UInt32   _deviceId    = 0;
        protected String   _deviceName  = null;
        /// <summary>
        /// Returns the device name the host supplied in the constructor, not the numeric _deviceId.
        /// </summary>
        public String DeviceIdValue
        {
            get { return _deviceName; }
        }

        /// <summary>
        /// Stays null if the host fails to return the use-case list.
        /// </summary>
        protected List<IUsecaseInfo> _usecaseInfoList = null;
        public List<IUsecaseInfo>  UsecaseInfoList
        {
            get { return _usecaseInfoList; }
        }

        /// <summary>
        /// The registered name matches the CLR wrapper below, and the metadata callback sends every
        /// value change on to SelectedUsecaseChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedUsecaseProperty = DependencyProperty.Register(
            "SelectedUsecaseInfo", typeof(IUsecaseInfo), typeof(GraphEditorViewModel), new PropertyMetadata(OnSelectedUsecasePropertyChanged));

        /// <summary>
        /// WPF bindings call GetValue and SetValue directly without going through this wrapper, so
        /// the selection logic sits in the property callback instead.
        /// </summary>
        public IUsecaseInfo SelectedUsecaseInfo
        {
            get {
                return (IUsecaseInfo)GetValue(SelectedUsecaseProperty);
            }
            set
            {
                SetValue(SelectedUsecaseProperty, value);
            }
        }

        /// <summary>
        /// A static callback is needed for dependency properties, so it casts the sender back to
        /// the instance and passes both values on.
        /// </summary>
        protected static void OnSelectedUsecasePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphEditorViewModel            obj_self    = d as GraphEditorViewModel;
            IUsecaseInfo                    old_uci     = e.OldValue as IUsecaseInfo;
            IUsecaseInfo                    new_uci     = e.NewValue as IUsecaseInfo;

            if (obj_self != null)
            {
                obj_self.SelectedUsecaseChanged(old_uci, new_uci);
            }
        }

        /// <summary>
        /// Reads newUsecaseInfo.UsecaseId without a null check, so it expects a non-null selection.
        /// </summary>
        protected virtual void    SelectedUsecaseChanged(IUsecaseInfo  oldUsecaseInfo, IUsecaseInfo  newUsecaseInfo)
        {
            IUseCaseGraphData            useCaseData        = null;

            // The content is only replaced when the host returns SUCCESS for this device and use
            // case.
            if (_graphEditorHost.GetUseCaseGraphData(_deviceId, newUsecaseInfo.UsecaseId, out useCaseData).Code == GEResult.ERROR_CODE.SUCCESS)
            {
                // The stream direction is always left to right for use cases built here.
                UsecaseDataViewModel            uaViewModel    = new UsecaseDataViewModel(_deviceId, 
                                                                                          useCaseData, 
                                                                                          STREAM_DIRECTION.LEFT_TO_RIGHT,
                                                                                          _supportedModuleInfoList);
                
                UIUsecaseElement                usecaseControl = new UIUsecaseElement(uaViewModel);
                
                // The handlers for module calibration and instance display are attached before the
                // control is published as CurrentContent.
                uaViewModel.OnModuleCalViewRequested += usecaseViewModel_OnModuleCalViewRequested;
                uaViewModel.OnShowModuleInstancesRequested += usecaseDataViewModel_OnShowModuleInstancesRequested;

                // These two assignments raise two separate PropertyChanged notifications, first
                // for the control and then for its view model.
                CurrentContent           = usecaseControl;
                CurrentContentViewModel  = uaViewModel;

                // All eight kinds of graph change go to one handler, so subscribers of
                // OnGraphModified see them all through one event.
                uaViewModel.OnModuleAdded                   += usecaseDataViewModel_GraphModified;
                uaViewModel.OnModuleDeleted                 += usecaseDataViewModel_GraphModified;
                uaViewModel.OnConnectionAdded               += usecaseDataViewModel_GraphModified;
                uaViewModel.OnConnectionDeleted             += usecaseDataViewModel_GraphModified;
                uaViewModel.OnSubGraphConnectionAdded       += usecaseDataViewModel_GraphModified;
                uaViewModel.OnSubGraphConnectionDeleted     += usecaseDataViewModel_GraphModified;
                uaViewModel.OnInstanceIdModified            += usecaseDataViewModel_GraphModified;
                uaViewModel.OnMetaDataModified              += usecaseDataViewModel_GraphModified;
            }
            else
            {
                // When the query fails, the previously shown use case stays in CurrentContent.
                MessageBox.Show("Unable to get the Usecase Graph Data from the Host", 
                    GraphEditorViewModel.HEADER_TEXT, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Handles instance-display requests from the current use case view by collecting device
        /// combinations from the host and showing them in a modal popup.
        /// </summary>
        protected void usecaseDataViewModel_OnShowModuleInstancesRequested(SHOW_MODULE_TYPE type, 
            UInt32 moduleId, UInt16? instanceIdToShow)
        {
            GEResult result;

            if (type == SHOW_MODULE_TYPE.ALL_INSTANCES)
            {
                // Get list of all instance IDs
                List<UInt32> lstInstanceIds;
                // The ALL_INSTANCES path first lists the instance ids in use and then fetches the
                // combinations for each of them.
                result = _graphEditorHost.GetInstanceIdsInUse(moduleId, out lstInstanceIds);
                if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    MessageBox.Show("Error getting list of instance IDs in use: " + result.Description);
                    return;
                }

                // Get list of device combinations for each instance IDs
                Dictionary<UInt32, List<IDeviceUsecaseSgtInfo>> mapDevCombos = 
                    new Dictionary<uint, List<IDeviceUsecaseSgtInfo>>();
                // If any lookup fails, the map is set to null and the loop stops, so no popup and
                // no message appear. Dictionary.Add throws if the host lists the same instance id
                // twice.
                foreach(var instanceId in lstInstanceIds)
                {
                    List<IDeviceUsecaseSgtInfo> lstDevInfo;
                    result = _graphEditorHost.GetDeviceCombinationsForMid(moduleId, instanceId, out lstDevInfo);
                    if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                    {
                        mapDevCombos = null;
                        break;
                    }

                    mapDevCombos.Add(instanceId, lstDevInfo);
                }

                if (mapDevCombos != null)
                {
                    // Now get the module name
                    String moduleName;
                    // The result of this call is ignored, so the header uses whatever moduleName
                    // holds when the call returns.
                    _graphEditorHost.GetModuleName(moduleId, out moduleName);

                    // X8 pads the id to eight uppercase hex digits; for example, module id 0x1A2B
                    // gives "(0x00001A2B)".
                    String header = "Module: " + moduleName + " (0x" + moduleId.ToString("X8") + ")";

                    UIPopupWindow win = new UIPopupWindow(header, mapDevCombos);
                    // Makes the popup owned by the window that hosts the current use-case control.
                    win.Owner = Window.GetWindow(this.CurrentContent);
                    win.ShowDialog();
                }
            }
            else if (type == SHOW_MODULE_TYPE.PARTICULAR_INSTANCE)
            {
                // Get list of device combinations for an instance ID
                List<IDeviceUsecaseSgtInfo> lstDevInfo;
                // instanceIdToShow.Value throws if the id is null, so callers must supply an
                // instance id for PARTICULAR_INSTANCE.
                result = _graphEditorHost.GetDeviceCombinationsForMid(moduleId, instanceIdToShow.Value, out lstDevInfo);

                if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    // Unlike the failed instance-id query above, this failure returns without
                    // showing a message.
                    return;
                }

                // Now get the module name
                String moduleName;
                _graphEditorHost.GetModuleName(moduleId, out moduleName);

                // X2 gives at least two hex digits; for example, instance 5 shows as "0x05" and
                // instance 0x1A3 shows as "0x1A3".
                String header = "Module: " + moduleName + " (0x" + moduleId.ToString("X8") + "), " + 
                    "Instance: 0x" + instanceIdToShow.Value.ToString("X2");

                UIPopupWindow win = new UIPopupWindow(header, lstDevInfo);
                win.Owner = Window.GetWindow(this.CurrentContent);
                win.ShowDialog();
            }
            else 
            {
                // Any other SHOW_MODULE_TYPE value only produces this message.
                MessageBox.Show("Unknown type: " + type.ToString());
            }
        }

        /// <summary>
        /// Holds the control for the selected use case, which is also used to find the owner window
        /// of the popups.
        /// </summary>
        protected Control  _currentContent = null;
        public Control  CurrentContent
        {
            get { return _currentContent; }
            set
            {
                _currentContent = value;
                RaisePropertyChanged("CurrentContent");
            }
        }

        protected UsecaseDataViewModel _currentContentViewModel = null;
        public UsecaseDataViewModel  CurrentContentViewModel
        {
            get { return _currentContentViewModel; }
            protected set
            {
                _currentContentViewModel = value;
                RaisePropertyChanged("CurrentContentViewModel");
            }
        }

        protected ModuleChooserViewModel _currentModuleChooserViewModel = null;
        public ModuleChooserViewModel  CurrentModuleChooserViewModel
        {
            get { return _currentModuleChooserViewModel; }
            protected set
            {
                _currentModuleChooserViewModel = value;
                RaisePropertyChanged("CurrentModuleChooserViewModel");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Virtual so subclasses can change how notifications are raised; nothing is raised when
        /// there are no subscribers.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised with this view model as the sender and carries the event args from the use case
        /// view model.
        /// </summary>
        public event EventHandler<BaseGraphModifiedEventArgs>  OnGraphModified;

        // Ctor
        public GraphEditorViewModel(UInt32 deviceId, CALIBRATION_MODE   calMode,
            IGraphEditorHost  graphEditorHost)
        {
            _deviceId        = deviceId;
            _calMode         = calMode;
            _graphEditorHost = graphEditorHost;

            // The device name is fetched before initialization, and the host's result code is not
            // checked.
            _graphEditorHost.GetDeviceName(deviceId, out _deviceName);

            InitializeViewModel();
        }

        protected void InitializeViewModel()
        {
            // This must run before the use case is selected below, because the selection callback
            // passes _supportedModuleInfoList into the new UsecaseDataViewModel.
            _graphEditorHost.GetSupportedModuleList(out _supportedModuleInfoList);

            ModuleChooserViewModel moduleChooserViewModel = new ModuleChooserViewModel(_supportedModuleInfoList);
            this.CurrentModuleChooserViewModel = moduleChooserViewModel;

            IList<IUsecaseInfo>        usecaseInfoList;
            if (_graphEditorHost.GetUseCaseList(_deviceId, out usecaseInfoList).Code == GEResult.ERROR_CODE.SUCCESS)
            {
                // The host's IList is copied into a new List to match the type of the
                // UsecaseInfoList property.
                _usecaseInfoList = new List<IUsecaseInfo>(usecaseInfoList);
                // An empty list leaves the selection unset, so no use case content is built.
                if (_usecaseInfoList.Count > 0)
                {
                    // Setting the dependency property runs the change callback right away, so the
                    // first use case's graph is loaded while the constructor is still running.
                    this.SelectedUsecaseInfo = _usecaseInfoList.FirstOrDefault();
                }
            }
            else
            {
                MessageBox.Show("Unable to Query the List of Usecases", HEADER_TEXT, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Forwards each graph change with this view model as the sender and the original event
        /// args.
        /// </summary>
        protected void   usecaseDataViewModel_GraphModified(Object sender, BaseGraphModifiedEventArgs e)
        {
            if (OnGraphModified != null)
            {
                OnGraphModified(this, e);
            }
        }

        protected virtual void usecaseViewModel_OnModuleCalViewRequested(UInt32 moduleId, UInt32 instanceId)
        {
            ICalViewControl     calViewControl = null;

            // This result is compared against FPResult codes rather than GEResult codes.
            if(_graphEditorHost.GetCalibrationView(
                _calMode, moduleId, instanceId, out calViewControl).Code == FPResult.ERROR_CODE.SUCCESS)
            {
                CalibrationViewWindow calWin = new CalibrationViewWindow("Calibration View", 
                    moduleId, instanceId, 
                    calViewControl, _graphEditorHost);
                // The calibration window is modal, so this handler returns only after the window
                // is closed.
                calWin.ShowDialog();
            }
            else
            {
                MessageBox.Show("Unable to get the Calibration View from the Host", HEADER_TEXT, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }
}

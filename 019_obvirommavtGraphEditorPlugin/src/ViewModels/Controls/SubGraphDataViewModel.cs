using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.ComponentModel;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.GraphEditorPlugin.ViewModels;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility;
using obviro.mm.avt.GraphEditorPlugin.Utility;
using obviro.mm.avt.GraphEditor.Interfaces;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Holds the modules and connections of one subgraph. Every add or delete is first raised as an
    /// event, and it is applied only when a handler sets IsAdded or IsDeleted. With no handler
    /// attached, CreateModule, DeleteModule and DeleteConnection change nothing and show nothing.
    /// </summary>
    public class SubGraphDataViewModel : INotifyPropertyChanged
    {
        #region Constants
        private const string MESSAGE_BOX_HEADER = "SubGraph Editor";
        /// <summary>
        /// Passed as the last argument to every BlockingRect built in RouteConnections, for the
        /// subgraph as well as for each module.
        /// </summary>
        private const double LINESPACE = 5;
        /// <summary>
        /// Layout spacing used by ArrangeTheModules. A module in column 2, row 1 lands at X = 30 +
        /// 2 * 250 = 530 and Y = 30 + 1 * 150 = 180.
        /// </summary>
        private const double MODULE_BORDER_MARGIN = 30;
        private const double MODULE_ARRANGE_STEP_WIDTH = 250;
        private const double MODULE_ARRANGE_STEP_HEIGHT = 150;
        #endregion

        #region Public Events
        /// <summary>
        /// Called when module is added
        /// </summary>
        public event EventHandler<ModuleAddedEventArgs> OnModuleAdded;

        /// <summary>
        /// Called when module is deleted
        /// </summary>
        public event EventHandler<ModuleDeletedEventArgs> OnModuleDeleted;

        /// <summary>
        /// Called when connection is added
        /// </summary>
        public event EventHandler<ModuleConnectionAddedEventArgs> OnConnectionAdded;

        /// <summary>
        /// Called when connection is deleted
        /// </summary>
        public event EventHandler<ModuleConnectionDeletedEventArgs> OnConnectionDeleted;

        /// <summary>
        /// Called when instance id is modified
        /// </summary>
        public event EventHandler<InstanceIdModifiedEventArgs> OnInstanceIdModified;

        /// <summary>
        /// Called when meta info is modified
        /// </summary>
        public event EventHandler<MetaDataModifiedEventArgs> OnMetaDataModified;
        #endregion

        #region Private Members
        public STREAM_DIRECTION _streamDirection;
        private List<IModuleInfo> _supportedModuleInfoList;
        private string _subGraphName;
        private uint _subGraphId;
        private double _x;  //Top-left position w.r.t parent canvas
        private double _y;  //Top-left position w.r.t parent canvas
        private Size _size;
        private BlockingRect _blockingRect;
        private int _columnNumber;  //Column number is assigned to module
        private int _rowNumber;     //Row number is assigned to module
        private bool _isVisited;    //Indicates that module is visited

        public UsecaseDataViewModel _parentUsecaseViewModel;
        private ObservableCollection<ModuleViewModel> _modules;
        public ObservableCollection<ModuleConnectionViewModel> _connections;
        #endregion  
     
        #region Constructor
        public SubGraphDataViewModel(ISubGraphData subGraphData, STREAM_DIRECTION streamDirection, IList<IModuleInfo> supportedModuleInfoList, UsecaseDataViewModel usecaseViewModel)
        {
            _streamDirection = streamDirection;
            // Copied, so later changes to the caller's list do not affect the lookups in
            // DuplicateModule. A null list throws here.
            _supportedModuleInfoList = new List<IModuleInfo>(supportedModuleInfoList);

            // Must be set before InitializeViewModel. Every change to the module or connection
            // lists calls ParentUsecaseViewModel.RouteConnections, so a null parent throws on the
            // first Add.
            _parentUsecaseViewModel = usecaseViewModel;
            _rowNumber = 0;
            _columnNumber = 0;
            _isVisited = false;
            
            InitializeViewModel(subGraphData);
        }

        /// <summary>
        /// Create and initialize the viewmodel based on the gdf information
        /// </summary>
        /// <param name="subGraphData">subgraph information</param>
        protected virtual void InitializeViewModel(ISubGraphData subGraphData)
        {
            _subGraphName = subGraphData.SubGraphName;
            _subGraphId = subGraphData.SubGraphId;

            ModuleViewModelsList.Clear();

            foreach (IModuleData moduleData in subGraphData.ModuleList)
            {
                // The same four forwarding handlers are wired in CreateModule. Keep both places in
                // step, or modules created later will not forward their requests.
                ModuleViewModel moduleViewModel = new ModuleViewModel(moduleData, this);
                moduleViewModel.OnModuleCalViewRequested += new OnModuleCalViewRequestedDelegate(moduleViewModel_OnModuleCalViewRequested);
                moduleViewModel.OnShowModuleInstancesRequested += new OnShowModuleInstancesRequestedDelegate(moduleViewModel_OnShowModuleInstancesRequested);
                moduleViewModel.OnInstanceIdModified += new EventHandler<InstanceIdModifiedEventArgs>(moduleViewModel_OnInstanceIdModified);
                moduleViewModel.OnMetaDataModified += new EventHandler<MetaDataModifiedEventArgs>(moduleViewModel_OnMetaDataModified);
                ModuleViewModelsList.Add(moduleViewModel);
            }
            ConnectionViewModelsList.Clear();

            foreach (IModuleConnectionInfo moduleConnection in subGraphData.ModuleConnectionList)
            {
                ModuleConnectionViewModel connectionViewModel = new ModuleConnectionViewModel(moduleConnection, this);
                // Connections whose ports could not both be resolved are dropped here without a
                // message.
                if (connectionViewModel.SourcePort != null && connectionViewModel.RemotePort != null)
                {
                    ConnectionViewModelsList.Add(connectionViewModel);
                }
            }

            // Runs after both lists are filled, because the topology sort is given the connections
            // as well as the modules.
            ArrangeTheModules();
        }

        #endregion  

        #region Public Properties
        public UsecaseDataViewModel ParentUsecaseViewModel
        {
            get { return _parentUsecaseViewModel;}
        }

        public uint SubGraphId
        {
            get { return _subGraphId;}
            set { _subGraphId = value;}
        }

        public string SubGraphName
        {
            get {return _subGraphName;}
            set { _subGraphName=value;}
        }

        public double X
        {
            get { return _x; }

            set
            {
                // The equality check avoids rerouting the whole use case when the same value is
                // assigned again.
                if (_x != value)
                {
                    _x = value;
                    RaisePropertyChanged("X");

                    // Any position change reroutes every connection in the parent use case, not
                    // only those in this subgraph.
                    ParentUsecaseViewModel.RouteConnections();
                }
            }
        }

        public double Y
        {
            get { return _y; }

            set
            {
                if (_y != value)
                {
                    _y = value;
                    RaisePropertyChanged("Y");

                    ParentUsecaseViewModel.RouteConnections();
                }
            }
        }

        /// <summary>
        /// Has no change notification and does not reroute. A new size takes effect at the next
        /// RouteConnections.
        /// </summary>
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }
        // Blocking Rect of the Parent subgraph
        public BlockingRect BlockingRect
        {
            get { return _blockingRect; }
            set { _blockingRect = value; }
        }

        public int ColumnNumber
        {
            get { return _columnNumber; }
            set { _columnNumber = value; }
        }

        public int RowNumber
        {
            get { return _rowNumber; }
            set { _rowNumber = value; }
        }

        public bool IsVisited
        {
            get { return _isVisited; }
            set { _isVisited = value; }
        }

        public void ArrangeTheModules()
        {
            int totalColumnNumber, totalRowNumber;

            // Initialise the position of the modules
            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                module.RowNumber = 0;
                module.ColumnNumber = 0;
                module.IsVisited = false;
            }

            PerformTopologySortOfModules(out totalColumnNumber, out totalRowNumber);

                 
            //Set the positions of the module 
            int columnIndex;

            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                // Left to right keeps the sorted column order. Right to left mirrors it.
                if (_streamDirection == STREAM_DIRECTION.LEFT_TO_RIGHT)
                {
                    columnIndex = module.ColumnNumber;
                }
                else
                {
                    // Mirrored column. With 4 columns, column 0 maps to index 3 and X = 30 + 3 *
                    // 250 = 780.
                    columnIndex = totalColumnNumber - module.ColumnNumber - 1;
                }

                // Set Module position
                module.X = MODULE_BORDER_MARGIN + columnIndex * MODULE_ARRANGE_STEP_WIDTH;
                module.Y = MODULE_BORDER_MARGIN + module.RowNumber * MODULE_ARRANGE_STEP_HEIGHT;
            }

        }
        public void PerformTopologySortOfModules(out int numberOfColumns, out int numberOfRows)
        {
            GraphAlgorithms.UpdateModuleViewModelsWithPositions(ModuleViewModelsList, ConnectionViewModelsList, out numberOfColumns, out numberOfRows);
        }
                
        #endregion

        #region Module List methods and data

        /// <summary>
        /// Created lazily so the change handler is attached exactly once. Always use this property
        /// rather than _modules, which stays null until first access.
        /// </summary>
        public ObservableCollection<ModuleViewModel> ModuleViewModelsList
        {
            get
            {
                if (_modules == null)
                {
                    _modules = new ObservableCollection<ModuleViewModel>();
                    _modules.CollectionChanged += new NotifyCollectionChangedEventHandler(modules_CollectionChanged);
                }

                return _modules;
            }
        }

        /// <summary>
        /// Any add, remove or reset of modules reroutes the whole use case.
        /// </summary>
        void modules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ParentUsecaseViewModel.RouteConnections();
        }
        #endregion

        #region Connections list methods and data

        public ObservableCollection<ModuleConnectionViewModel> ConnectionViewModelsList
        {
            get
            {
                if (_connections == null)
                {
                    _connections = new ObservableCollection<ModuleConnectionViewModel>();
                    _connections.CollectionChanged += new NotifyCollectionChangedEventHandler(connections_CollectionChanged);
                }

                return _connections;
            }
        }

        void connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed connections have both ports cleared, so a removed connection no longer
            // refers to either port.
            if (e.OldItems != null)
            {
                foreach (ModuleConnectionViewModel connection in e.OldItems)
                {
                    connection.SourcePort = null;
                    connection.RemotePort = null;
                }
            }

            // Runs for every change, including the temporary connection added at drag start.
            ParentUsecaseViewModel.RouteConnections();
        }
        
        #endregion Connections list methods and data
        #region Other helper methods

        #region FindBlockingModule
        /// <summary>
        /// Find the nearest Blocking Module(Can be configured to Ignore certain modules)
        /// Mainly Used to route the connection for Tail Portion
        /// </summary>
        /// <param name="currentPoint">Start Point</param>
        /// <param name="targetPoint">End Point(The Point Upto which Convenction is to RouteConnections</param>
        /// <param name="routeDir">Direction in which it needs to detect the blocking module</param>
        /// <param name="BlockingModuleList">Modules To Ignore</param>
        /// <returns>Returns the Blocking Module (if any)</returns>
        public ModuleViewModel FindBlockingModule(Point currentPoint, Point targetPoint, ROUTE_DIRECTION routeDir , List<ModuleViewModel> BlockingModuleList)
        {
            ModuleViewModel blockingModule = null;
            Rect nearestRect;

            // Unknown directions return null without scanning. For right and down, the sentinel
            // sits far past any module, so the nearest one has the smallest X or Y. For left and
            // up, it has the largest. Modules beyond plus or minus 1,000,000 are never chosen.
            switch (routeDir)
            {
                case ROUTE_DIRECTION.ROUTE_RIGHT:
                case ROUTE_DIRECTION.ROUTE_DOWN:
                    nearestRect = new Rect(1000000, 1000000, 0, 0);
                    break;
                case ROUTE_DIRECTION.ROUTE_LEFT:
                case ROUTE_DIRECTION.ROUTE_UP:
                    nearestRect = new Rect(-1000000, -1000000, 0, 0);
                    break;
                default:
                    return null;
            }
            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                Rect rect = module.BlockingRect.GetRect();
                //Checks whether Module is in Blocking Module List, that needs to be ignored
                if(!BlockingModuleList.Contains(module))
                {
                    switch (routeDir)
                    {
                        case ROUTE_DIRECTION.ROUTE_RIGHT:
                            // A module blocks a rightward run when its right edge lies past the
                            // current point, its left edge lies before the target, and the current
                            // Y lies within its top and bottom. Only the leftmost such module is
                            // kept.
                            if (currentPoint.X < rect.X + rect.Width && rect.X < targetPoint.X && currentPoint.Y >= rect.Top
                                   && currentPoint.Y <= rect.Bottom && nearestRect.X > rect.X)
                            {
                                nearestRect.X = rect.X;
                                blockingModule = module;
                            }
                            break;
                        case ROUTE_DIRECTION.ROUTE_LEFT:
                            // Mirror of the right case. The right edge must pass the target and
                            // the left edge must lie before the current point. The rightmost such
                            // module is kept.
                            if (currentPoint.X > rect.X && rect.X + rect.Width > targetPoint.X && currentPoint.Y >= rect.Top
                                   && currentPoint.Y <= rect.Bottom && nearestRect.X < rect.X)
                            {
                                nearestRect.X = rect.X;
                                blockingModule = module;
                            }
                            break;
                        case ROUTE_DIRECTION.ROUTE_DOWN:
                            // Same test as the right case on the other axis. The topmost blocking
                            // module is kept.
                            if (currentPoint.Y < rect.Y + rect.Height && rect.Y < targetPoint.Y && currentPoint.X >= rect.Left
                                   && currentPoint.X <= rect.Right && nearestRect.Y > rect.Y)
                            {
                                nearestRect.Y = rect.Y;
                                blockingModule = module;
                            }
                            break;
                        case ROUTE_DIRECTION.ROUTE_UP:
                            if (currentPoint.Y > rect.Y && rect.Y + rect.Height > targetPoint.Y && currentPoint.X >= rect.Left
                                  && currentPoint.X <= rect.Right && nearestRect.Y < rect.Y)
                            {
                                nearestRect.Y = rect.Y;
                                blockingModule = module;
                            }
                            break;
                    }
                }
            }
            return blockingModule;
        }
        #endregion

        /// <summary>
        /// Find the maximum zindex in the subgraph
        /// </summary>
        /// <returns></returns>
        internal int FindMaxZIndex()
        {
            // Starting at 0 means an empty subgraph, or one with only negative z-indices, returns
            // 0.
            int maxZIndex=0;
            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                if (maxZIndex < module.ZIndex)
                    maxZIndex = module.ZIndex;
            }
            foreach (ModuleConnectionViewModel connc in ConnectionViewModelsList)
            {
                if (maxZIndex < connc.ZIndex)
                    maxZIndex = connc.ZIndex;
            }
            return maxZIndex;
        }

        /// <summary>
        /// Look in the modules list to find a module
        /// </summary>
        /// <param name="mid">module id</param>
        /// <param name="iid">module instance id</param>
        /// <returns></returns>
        public ModuleViewModel FindModule(uint mid, uint iid)
        {
            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                if ((module.ModuleId == mid) && (module.InstanceId == iid))
                {
                    return module;
                }
            }
            return null;
        }

        /// <summary>
        /// Look in the connections list of first port to find a connection
        /// if not found look in other way round
        /// </summary>
        /// <param name="port1">first port</param>
        /// <param name="port2">second port</param>
        /// <returns></returns>
        public ModuleConnectionViewModel FindConnection(PortViewModel port1, PortViewModel port2)
        {
            // If port1 is not an output, port2 is taken as the output, whatever its own type. Only
            // the output port's AttachedConnections are searched, and the input port is matched by
            // reference.
            PortViewModel outputPort = (port1.Type == PortType.Output) ? port1 : port2;
            PortViewModel inputPort = (port1.Type == PortType.Output) ? port2 : port1;

            foreach (ModuleConnectionViewModel connection in outputPort.AttachedConnections)
            {
                if (connection.RemotePort == inputPort)
                {
                    return connection;
                }
            }

            return null;
        }

        /// <summary>
        /// Find a connection attached to a port in a subgraph
        /// by the wayone port will have only one connection so using the simplent way
        /// </summary>
        /// <param name="port">port to find connection for</param>
        /// <returns>found connection</returns>
        public ModuleConnectionViewModel FindAttachedConnection(PortViewModel port)
        {
            // Returns the first attached connection, or null when the port has none.
            foreach (ModuleConnectionViewModel connection in port.AttachedConnections)
            {
                return connection;
            }

            return null;
        }

        /// <summary>
        /// Do operations on dragging start
        /// </summary>
        /// <param name="startPort">starting port for connection</param>
        /// <param name="curMousePoint">current mouse point</param>
        /// <returns>created connection to drag</returns>
        public ModuleConnectionViewModel ConnectionDragStart(PortViewModel startPort, Point curMousePoint)
        {
            // Added to the list at once so it is routed and drawn while dragging. The null port
            // marks the loose end that follows the mouse, and ConnectionDragUpdate and
            // ConnectionDragEnd rely on it.
            ModuleConnectionViewModel connection = new ModuleConnectionViewModel(this);

            if (startPort.Type == PortType.Output)
            {
                connection.SourcePort = startPort;
                connection.RemotePortRelativeLocation = curMousePoint;
            }
            else
            {
                connection.RemotePort = startPort;
                connection.SourcePortRelativeLocation = curMousePoint;
            }
            ConnectionViewModelsList.Add(connection);

            return connection;
        }

        /// <summary>
        /// Update the connection configuration while the connection is being drag opened
        /// </summary>
        /// <param name="connection">connection viewmodel</param>
        /// <param name="curMousePoint">current mouse point</param>
        public void ConnectionDragUpdate(ModuleConnectionViewModel connection, Point curMousePoint)
        {
            // A null RemotePort means the drag started from an output port.
            if (connection.RemotePort == null)
            {
                //The source port is already set hence just set the remote port relative location
                connection.RemotePortRelativeLocation = curMousePoint;
            }
            else
            {
                //The remote port is already set hence just set the source port relative location
                connection.SourcePortRelativeLocation = curMousePoint;
            }
        }

        /// <summary>
        /// Perform operations at the ending of drag of a connection
        /// </summary>
        /// <param name="connection">connection thats being dragged</param>
        /// <param name="startPort">port that dragging started from</param>
        /// <param name="endPort">port that was hit at end</param>
        public void ConnectionDragEnd(ModuleConnectionViewModel connection, PortViewModel startPort, PortViewModel endPort)
        {
            //Check if the start and end port are compatible
            if (endPort == null || startPort.Type == endPort.Type)
            {
                //The drag simply stopped off so remove connection
                ConnectionViewModelsList.Remove(connection);
                // A discarded drag is removed locally and no host request is made.
                return;
            }

            //Find if there is an existing connection for these ports
            ModuleConnectionViewModel existingConnection = FindConnection(startPort, endPort);

            // The same output-to-input pair is already connected. The dragged copy is dropped and
            // the existing one is kept.
            if (existingConnection != null)
            {
                ConnectionViewModelsList.Remove(connection);
                return;
            }

            //Set the connection to proper connection object
            if (startPort.Type == PortType.Input)
            {
                //check if there any connection  already attahed from the start port.
                //since input port cannot have more than one connection attached to it
                //we need to delete the exisiting connection
                existingConnection = FindAttachedConnection(startPort);

                if (existingConnection != null)
                {
                    // The dragged connection is itself attached to the start port, so it may be
                    // the one found. This check keeps it from being deleted.
                    if (existingConnection != connection)
                    {
                        // DeleteConnection asks the host. If the host refuses, the old connection
                        // stays, a warning is shown, and the new connection is still attempted
                        // below.
                        DeleteConnection(existingConnection);
                    }
                }

                //The input port that is already connected to output port of other subgraph should be disconnected
                SubGraphConnectionViewModel attSubGraphConnection = ParentUsecaseViewModel.FindAttachedSubGraphConnection(startPort);

                if (attSubGraphConnection != null)
                {
                    // The parent removes any link from another subgraph to this input port as
                    // well.
                    ParentUsecaseViewModel.DeleteConnection(attSubGraphConnection);
                }
            }

            if (endPort.Type == PortType.Input)
            {
                //check if there any connection  already attahed from the start port.
                //since input port cannot have more than one connection attached to it
                //we need to delete the exisiting connection
                existingConnection = FindAttachedConnection(endPort);

                if (existingConnection != null)
                {
                    DeleteConnection(existingConnection);
                }

                //The input port that is already connected to output port of other subgraph should be disconnected
                SubGraphConnectionViewModel attSubGraphConnection = ParentUsecaseViewModel.FindAttachedSubGraphConnection(endPort);

                if (attSubGraphConnection != null)
                {
                    ParentUsecaseViewModel.DeleteConnection(attSubGraphConnection);
                }
            }

            //Set the final port based on its type
            if (connection.RemotePort == null)
            {
                //Final port now is remote port
                connection.RemotePort = endPort;
            }
            else
            {
                //Final port now is source port
                connection.SourcePort = endPort;
            }

            // Selected before the host has confirmed it. A refusal below removes it again.
            connection.IsSelected = true;
           
            // Without a subscriber, the connection is kept without any host confirmation.
            if(OnConnectionAdded != null)
            {
                // Built only after both ports are set, so the ids describe the final endpoints.
                ModuleConnectionInfo tempConnInfo = new ModuleConnectionInfo(connection.ModuleId,connection.InstanceId,
                        connection.PortId,connection.RemoteModuleId,connection.RemoteInstanceId,connection.RemotePortId);


                // IsAdded starts false. The handler must set it true, or the connection is removed
                // and the reason is shown.
                ModuleConnectionAddedEventArgs eventArgs = new ModuleConnectionAddedEventArgs { DeviceId = ParentUsecaseViewModel.DeviceId, UsecaseId = ParentUsecaseViewModel.UsecaseId, SubGraphId = this.SubGraphId, Connection = tempConnInfo, IsAdded = false };
                OnConnectionAdded(this, eventArgs);

                if (eventArgs.IsAdded == false)
                {
                    ConnectionViewModelsList.Remove(connection);
                    System.Windows.MessageBox.Show("Could not add the Module Connection Info on Host Side due to following reason = " +"\r\n" + " " + eventArgs.ErrorMessage, MESSAGE_BOX_HEADER, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
             
         }

        /// <summary>
        /// Create a module
        /// </summary>
        /// <param name="moduleInfo">module information</param>
        /// <param name="position">module position</param>
        public void CreateModule(IModuleInfo moduleInfo, Point position)
        {
            // Without a subscriber, nothing is created and no message is shown.
            if (OnModuleAdded != null)
            {
                ModuleAddedEventArgs eventArgs = new ModuleAddedEventArgs { DeviceId = ParentUsecaseViewModel.DeviceId, UsecaseId = ParentUsecaseViewModel.UsecaseId, SubGraphId = this.SubGraphId, ModuleId = moduleInfo.ModuleId };
                OnModuleAdded(this, eventArgs);

                // The host supplies the instance id and metadata through the event args. The
                // module id comes from moduleInfo.
                if (eventArgs.IsAdded)
                {
                    // The duplicate check covers the whole use case, not only this subgraph. On a
                    // match, only an error is shown and nothing is added here.
                    if (this.ParentUsecaseViewModel.FindModule(moduleInfo.ModuleId, eventArgs.InstanceId) != null)
                    {
                        MessageBox.Show("Module instance " + moduleInfo.ModuleId + "." + eventArgs.InstanceId + " alredy exists", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    IModuleData newModuleData = new ModuleData(moduleInfo,eventArgs.InstanceId, eventArgs.MetaData);

                    ModuleViewModel newModuleViewModel = new ModuleViewModel(newModuleData, this);

                    // Position is set before the Add, so the reroute raised by the Add sees the
                    // final position.
                    newModuleViewModel.X = position.X;
                    newModuleViewModel.Y = position.Y;
                    newModuleViewModel.OnModuleCalViewRequested += new OnModuleCalViewRequestedDelegate(moduleViewModel_OnModuleCalViewRequested);
                    newModuleViewModel.OnShowModuleInstancesRequested += new OnShowModuleInstancesRequestedDelegate(moduleViewModel_OnShowModuleInstancesRequested);
                    newModuleViewModel.OnInstanceIdModified += new EventHandler<InstanceIdModifiedEventArgs>(moduleViewModel_OnInstanceIdModified);
                    newModuleViewModel.OnMetaDataModified += new EventHandler<MetaDataModifiedEventArgs>(moduleViewModel_OnMetaDataModified);
                    ModuleViewModelsList.Add(newModuleViewModel);

                    // Clears selection across the use case so that only the new module ends up
                    // selected.
                    ParentUsecaseViewModel.DeselectAll();
                    
                    newModuleViewModel.IsSelected = true; 
                }
                else
                {
                    System.Windows.MessageBox.Show("Could not add the Module on Host Side due to following reason = " + "\r\n" + " " + eventArgs.ErrorMessage, MESSAGE_BOX_HEADER, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }


        /// <summary>
        /// moduleviewmodel request to show module instances
        /// </summary>
        public event OnShowModuleInstancesRequestedDelegate OnShowModuleInstancesRequested;
        /// <summary>
        /// moduleviewmodel request to show module instances
        /// </summary>
        protected void moduleViewModel_OnShowModuleInstancesRequested(SHOW_MODULE_TYPE type, uint moduleId, ushort? instanceId)
        {
            if (OnShowModuleInstancesRequested != null)
            {
                OnShowModuleInstancesRequested(type,moduleId,instanceId);
            }
        }

        /// <summary>
        /// Duplicate a module
        /// </summary>
        /// <param name="module"></param>
        public void DuplicateModule(ModuleViewModel module)
        {
            // Find the module serarchable information
            IModuleInfo duplicateModuleInfo = _supportedModuleInfoList.Find(item => item.ModuleId == module.ModuleId);

            if (duplicateModuleInfo != null)
            {
                // The copy is placed 50 to the right and 50 down. A module at (280, 180) gets its
                // copy at (330, 230). It goes through CreateModule, so the host assigns a new
                // instance id.
                CreateModule(duplicateModuleInfo, new Point(module.X + 50, module.Y + 50));
            }
            else
            {
                System.Windows.MessageBox.Show("Module not found in supported modules list", MESSAGE_BOX_HEADER, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Delete the selected connections and modules
        /// </summary>
        public void DeleteSelected()
        {
            //Duplicatre the collection
            foreach (ModuleViewModel module in ModuleViewModelsList.ToList<ModuleViewModel>())
            {
                // Both loops iterate ToList snapshots because the deletes remove items mid-loop.
                // Modules go first, and connections removed with a module are not in the second
                // snapshot, so no separate host request is made for them.
                if (module.IsSelected)
                {
                    DeleteModule(module);
                }
            }

            //Duplicate the collection
            foreach (ModuleConnectionViewModel connection in ConnectionViewModelsList.ToList<ModuleConnectionViewModel>())
            {
                if (connection.IsSelected)
                {
                    DeleteConnection(connection);
                }
            }
        }

        /// <summary>
        /// On user request delete a module with attached connections from the subgraph
        /// </summary>
        /// <param name="module">module to delete</param>
        public void DeleteModule(ModuleViewModel module)
        {
            if (OnModuleDeleted != null)
            {
                ModuleDeletedEventArgs eventArgs = new ModuleDeletedEventArgs { DeviceId = ParentUsecaseViewModel.DeviceId, UsecaseId = ParentUsecaseViewModel.UsecaseId, SubGraphId = this.SubGraphId, ModuleId = module.ModuleId, InstanceId = module.InstanceId, IsDeleted = false };
                OnModuleDeleted(this, eventArgs);

                // IsDeleted starts false, so a handler that does not set it counts as a refusal.
                if (eventArgs.IsDeleted == true)
                {
                    //Delete all the attached connections first
                    foreach (ModuleConnectionViewModel connection in module.AttachedConnections)
                    {
                        // Attached connections are removed locally, with no host request for each
                        // one.
                        ConnectionViewModelsList.Remove(connection);
                    }

                    //Delete the subgraph connections first

                    foreach (SubGraphConnectionViewModel subgraphConnection in module.AttachedSubGraphConnections )
                    {
                        // Links to other subgraphs are removed straight from the parent's list,
                        // without going through ParentUsecaseViewModel.DeleteConnection.
                        ParentUsecaseViewModel.ConnectionViewModelsList.Remove(subgraphConnection);
                    }

                    ParentUsecaseViewModel.DeselectAll();
                    // The module is removed last, after its connections. Its removal triggers the
                    // reroute.
                    ModuleViewModelsList.Remove(module);
                }
                else
                {
                    System.Windows.MessageBox.Show("Could not Delete the Module on Host Side due to following reason = " + "\r\n" + " " + eventArgs.ErrorMessage, MESSAGE_BOX_HEADER, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            
        }

        /// <summary>
        /// On user request delete a connection from the subgraph
        /// </summary>
        /// <param name="connection">connection to delete</param>
        public void DeleteConnection(ModuleConnectionViewModel connection)
        {
            if (OnConnectionDeleted != null)
            {
                ModuleConnectionInfo tempConnInfo = new ModuleConnectionInfo(connection.ModuleId, connection.InstanceId,
                        connection.PortId, connection.RemoteModuleId, connection.RemoteInstanceId, connection.RemotePortId);

                ModuleConnectionDeletedEventArgs eventArgs = new ModuleConnectionDeletedEventArgs { DeviceId = ParentUsecaseViewModel.DeviceId, UsecaseId = ParentUsecaseViewModel.UsecaseId, SubGraphId = this.SubGraphId, Connection = tempConnInfo, IsDeleted = false };
                OnConnectionDeleted(this, eventArgs);

                // On refusal, the connection stays in the list and the host's reason is shown.
                if (eventArgs.IsDeleted)
                {
                    ConnectionViewModelsList.Remove(connection);
                }
                else
                {
                    System.Windows.MessageBox.Show("Could not Delete the Module Connection Info on Host Side due to following reason = " + "\r\n" + " " + eventArgs.ErrorMessage, MESSAGE_BOX_HEADER, System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            
        }

        /// <summary>
        /// Route all the connections
        /// </summary>
        public void RouteConnections()
        {
            // update the subgraph's blocking rect
            BlockingRect = new BlockingRect(X, Y, Size.Width, Size.Height, LINESPACE);

            foreach (ModuleViewModel module in ModuleViewModelsList)
            {
                // update the module's blocking rect
                module.BlockingRect = new BlockingRect(module.X, module.Y, module.Size.Width, module.Size.Height, LINESPACE);
                module.BlockingRect.AddLeft();
                module.BlockingRect.AddTop();
                module.BlockingRect.AddRight();
                module.BlockingRect.AddBottom();

                // add extra blocking lines on the input side
                if (_streamDirection == STREAM_DIRECTION.LEFT_TO_RIGHT)
                {
                    module.BlockingRect.AddLeft();
                    module.BlockingRect.AddLeft();
                }
                else
                {
                    module.BlockingRect.AddRight();
                    module.BlockingRect.AddRight();
                }
            }

            //Route connections where source wants to connect to remote from bottom
            var ltrBottomConnections = from connection in ConnectionViewModelsList
                                       where connection.SourcePortRelativeLocation.Y <= connection.RemotePortRelativeLocation.Y
                                       orderby connection.SourcePortRelativeLocation.Y descending
                                       select connection;

            // Connections whose source is at or above the remote go first, starting from the
            // lowest source. Equal Y falls in this group.
            foreach (ModuleConnectionViewModel connection in ltrBottomConnections)
            {
                connection.RouteConnection();
            }

            //Route connections where source wants to connect to remote from top
            var ltrTopConnections = from connection in ConnectionViewModelsList
                                    where connection.SourcePortRelativeLocation.Y > connection.RemotePortRelativeLocation.Y
                                    orderby connection.SourcePortRelativeLocation.Y
                                    select connection;

            // The rest, whose source is below the remote, are routed next, starting from the
            // highest source.
            foreach (ModuleConnectionViewModel connection in ltrTopConnections)
            {
                connection.RouteConnection();
            }
        }

        /// <summary>
        /// after the routes are decided on the ui, finalize the connections
        /// </summary>
        public void RoutesFinalize()
        {
            // Call after the UI has laid out the routes from RouteConnections.
            foreach (ModuleConnectionViewModel connection in ConnectionViewModelsList)
            {
                connection.RouteFinalize();
            }
        }

        #endregion Other helper methods

        #region Callbacks from module viewmodel list
        public event OnModuleCalViewRequestedDelegate OnModuleCalViewRequested;
        /// <summary>
        /// Only forwards the module's request. Nothing happens when no subscriber is attached.
        /// </summary>
        protected void moduleViewModel_OnModuleCalViewRequested(uint moduleId, uint instanceId)
        {
            if (OnModuleCalViewRequested != null)
            {
                OnModuleCalViewRequested(moduleId, instanceId);
            }
        }

        protected void moduleViewModel_OnInstanceIdModified(object sender, InstanceIdModifiedEventArgs e)
        {
            if (OnInstanceIdModified != null)
            {
                OnInstanceIdModified(sender, e);
            }
        }

        protected void moduleViewModel_OnMetaDataModified(object sender, MetaDataModifiedEventArgs e)
        {
            if (OnMetaDataModified != null)
            {
                OnMetaDataModified(sender, e);
            }

        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so derived view models can change how notifications are raised.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members
    }
}

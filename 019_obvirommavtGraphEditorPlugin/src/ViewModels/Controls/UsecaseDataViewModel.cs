using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.Utility;
using System.Windows.Media;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// This is a useacse data viewmodel which holds different subgraph data viewmodels and connections
    /// between them.
    /// </summary>
    public class UsecaseDataViewModel: INotifyPropertyChanged
    {
        // Message box header.
        private const string MESSAGE_BOX_HEADER = "Sub Graphs Connection Editor";

        protected IList<IModuleInfo> _supportedModuleInfoList;
        /// <summary>
        /// Spacing per input port used to size the nudging window in GlobalRouteNudging.
        /// </summary>
        private const double LINESPACE = 5.0;
        /// <summary>
        /// Ids are shown in hex until a view turns this off.
        /// </summary>
        private bool _isHexDisplay = true;
        private uint _deviceId;
        protected string _usecaseName;
        protected uint _usecaseId;
        public STREAM_DIRECTION _streamDirection;
        protected List<SubGraphDataViewModel> _subGraphDataViewModelsList;
        public ObservableCollection<SubGraphConnectionViewModel> _connectionViewModelsList;
        private ModuleViewModel _selectedModule;


        /// <summary>
        /// This property returns device id.
        /// </summary>
        public uint DeviceId
        {
            get
            {
                return _deviceId;
            }
        }


        /// <summary>
        /// It gets use case name.
        /// </summary>
        public string UsecaseName
        {
            get
            {
                return _usecaseName;
            }
        }

        /// <summary>
        /// It gets Usecase ID.
        /// </summary>
        public uint UsecaseId
        {
            get
            {
                return _usecaseId;
            }
        }


        /// <summary>
        /// Used to set and get selected module view model.
        /// </summary>
        public ModuleViewModel SelectedModule
        {
            get
            {
                return _selectedModule;
            }
            set
            {
                // Same-value assignments return early, so bindings are not notified again.
                if (_selectedModule == value)
                    return;

                _selectedModule = value;
                RaisePropertyChanged("SelectedModule");
            }
        }


        /// <summary>
        /// This property specifies weather to show the values of the
        /// instance id and module id in hex or decimal formats.
        /// </summary>
        public bool IsHexDisplay
        {
            get
            {
                return _isHexDisplay;
            }
            set
            {
                // Same-value assignments return early, so bindings are not notified again.
                if (_isHexDisplay == value)
                {
                    return;
                }

                _isHexDisplay = value;
                RaisePropertyChanged("IsHexDisplay");
            }
        }


        /// <summary>
        /// It gets SubGraph Data View Models.
        /// </summary>
        public List<SubGraphDataViewModel> SubGraphDataViewModelsList
        {
            get
            {
                return _subGraphDataViewModelsList;
            }
        }


        /// <summary>
        /// This instnace of the collecton of SubGraphConnectionViewModels, which
        /// tells about the connections between different subgraphs.
        /// </summary>
        public ObservableCollection<SubGraphConnectionViewModel> ConnectionViewModelsList
        {
            get
            {
                // Created on first access, so the change handler is attached exactly once. Code
                // that adds links must go through this property and not the field, or routing will
                // not be triggered.
                if (_connectionViewModelsList == null)
                {
                    _connectionViewModelsList = new ObservableCollection<SubGraphConnectionViewModel>();
                    _connectionViewModelsList.CollectionChanged += new NotifyCollectionChangedEventHandler(subGraphConnections_CollectionChanged);
                }

                return _connectionViewModelsList;
            }
        }

        void subGraphConnections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed links have their port references cleared. Every add, remove or reset then
            // reroutes all connections, both inside the subgraphs and between them.
            if (e.OldItems != null)
            {
                foreach (SubGraphConnectionViewModel connection in e.OldItems)
                {
                    connection.SourcePort = null;
                    connection.RemotePort = null;
                }
            }

            // Calculate the routes...
            RouteConnections();

        }


        /// <summary>
        /// Constructer.
        /// </summary>
        /// <param name="deviceId">Device Id.</param>
        /// <param name="usecaseGraphData">Usecase data.</param>
        /// <param name="streamDirection">Direction.</param>
        /// <param name="supportedModuleInfoList">Expose the list of supported modules.</param>
        public UsecaseDataViewModel(
            uint deviceId,
            IUseCaseGraphData usecaseGraphData,
            STREAM_DIRECTION streamDirection,
            IList<IModuleInfo> supportedModuleInfoList)
        {
            _deviceId = deviceId;
            _streamDirection = streamDirection;
            _supportedModuleInfoList = supportedModuleInfoList;
            // InitializeViewModel is virtual and is called from the constructor. An override runs
            // before a derived class's constructor body, so it cannot rely on fields that body
            // sets.
            InitializeViewModel(usecaseGraphData);
        }


        /// <summary>
        /// Conversion of device uscase graph model into collection of
        /// sub graph data view model.
        /// </summary>
        /// <param name="usecaseGraphData">Usecase data.</param>
        protected virtual void InitializeViewModel(IUseCaseGraphData usecaseGraphData)
        {
            _usecaseName = usecaseGraphData.UsecaseInfo.UsecaseName;
            _usecaseId = usecaseGraphData.UsecaseInfo.UsecaseId;
            // Must be assigned before the connection loop below, which triggers routing over this
            // list.
            _subGraphDataViewModelsList = new List<SubGraphDataViewModel>();

            foreach (ISubGraphData subGraphData in usecaseGraphData.SubGraphsList)
            {
                SubGraphDataViewModel subGraphDataViewModel = new SubGraphDataViewModel(subGraphData, _streamDirection, _supportedModuleInfoList, this);
                subGraphDataViewModel.OnModuleAdded += new EventHandler<ModuleAddedEventArgs>(subGraphDataViewModel_OnModuleAdded);
                subGraphDataViewModel.OnModuleDeleted += new EventHandler<ModuleDeletedEventArgs>(subGraphDataViewModel_OnModuleDeleted);
                subGraphDataViewModel.OnConnectionAdded += new EventHandler<ModuleConnectionAddedEventArgs>(subGraphDataViewModel_OnConnectionAdded);
                subGraphDataViewModel.OnConnectionDeleted += new EventHandler<ModuleConnectionDeletedEventArgs>(subGraphDataViewModel_OnConnectionDeleted);
                subGraphDataViewModel.OnModuleCalViewRequested += new OnModuleCalViewRequestedDelegate(subGraphDataViewModel_OnModuleCalViewRequested);
                // Subgraph events are forwarded to this object's events. The original sender,
                // which is the subgraph, is passed on rather than this object.
                subGraphDataViewModel.OnShowModuleInstancesRequested += subGraph_OnShowModuleInstancesRequested;
                subGraphDataViewModel.OnInstanceIdModified += new EventHandler<InstanceIdModifiedEventArgs>(subGraphDataViewModel_OnInstanceIdModified);
                subGraphDataViewModel.OnMetaDataModified += new EventHandler<MetaDataModifiedEventArgs>(subGraphDataViewModel_OnMetaDataModified);
                _subGraphDataViewModelsList.Add(subGraphDataViewModel);
            }

            // Links are added only after all subgraphs exist. Each Add raises CollectionChanged,
            // and RouteConnections walks SubGraphDataViewModelsList, which must already be set.
            foreach (ISubGraphConnectionInfo connection in usecaseGraphData.SubGraphConnectionList)
            {
                ConnectionViewModelsList.Add(new SubGraphConnectionViewModel(connection, this));
            }
        }


        /// <summary>
        /// This event is triggered when sub graph view model requests show module instances.
        /// </summary>
        public event OnShowModuleInstancesRequestedDelegate OnShowModuleInstancesRequested;


        /// <summary>
        /// This method is called when sub graph view model requests show module instances.
        /// </summary>
        /// <param name="type">Type of modules to show.</param>
        /// <param name="moduleId">Module id.</param>
        /// <param name="instanceId">Instance id.</param>
        protected void subGraph_OnShowModuleInstancesRequested(SHOW_MODULE_TYPE type, uint moduleId, ushort? instanceId)
        {
            // Nothing is raised when no one has subscribed.
            if (OnShowModuleInstancesRequested != null)
                OnShowModuleInstancesRequested(type, moduleId, instanceId);
        }

        /// <summary>
        /// This method finds the module with the given mid, iid.
        /// </summary>
        /// <param name="mid">Module id.</param>
        /// <param name="iid">Instance id.</param>
        /// <returns>Returns the found module viewmodel. null if not found.</returns>
        public ModuleViewModel FindModule(uint mid, uint iid)
        {
            ModuleViewModel foundModule = null;
            // Subgraphs are searched in list order. The first match wins and null means no match.
            foreach (SubGraphDataViewModel subGraph in SubGraphDataViewModelsList)
            {
                foundModule = subGraph.FindModule(mid, iid);


                if (foundModule != null)
                {
                    break;
                }
            }
            return foundModule;

        }


        /// <summary>
        /// Deselects everything.
        /// </summary>
        public void DeselectAll()
        {
            // Clears the single selection as well as the IsSelected flag on every module, module
            // link and subgraph link.
            SelectedModule = null;
            foreach (SubGraphDataViewModel subGraph in SubGraphDataViewModelsList)
            {
                foreach (ModuleViewModel module in subGraph.ModuleViewModelsList)
                {
                    module.IsSelected = false;
                }

                foreach (ModuleConnectionViewModel connection in subGraph.ConnectionViewModelsList)
                {
                    connection.IsSelected = false;
                }
            }

            foreach (SubGraphConnectionViewModel connection in ConnectionViewModelsList)
            {
                connection.IsSelected = false;
            }

        }


        /// <summary>
        /// This function returns the max z index in connection view model.
        /// </summary>
        /// <returns>Returns the max z index in connection view model.</returns>
        internal int FindMaxZIndex()
        {
            // Starts at 0, so an empty list, or a list with only negative z indexes, yields 0.
            int maxZIndex = 0;
            foreach (SubGraphConnectionViewModel connection in this.ConnectionViewModelsList)
            {
                if (maxZIndex < connection.ZIndex)
                {
                    maxZIndex = connection.ZIndex;
                }
            }
            return maxZIndex;
        }


        /// <summary>
        /// This method finds a connection attached to the given port
        /// </summary>
        /// <param name="port">Port for which the connection needs to be found.</param>
        /// <returns>Returns the attached connection.</returns>
        public ModuleConnectionViewModel FindAttachedConnection(PortViewModel port)
        {
            // Returns the first attached module link, or null when the port has none.
            foreach (ModuleConnectionViewModel connection in port.AttachedConnections)
            {
                return connection;
            }

            return null;
        }


        /// <summary>
        /// This method finds the sub graph connection between the two given ports.
        /// </summary>
        /// <param name="port1">First port.</param>
        /// <param name="port2">Second port.</param>
        /// <returns>Returns the found connection.</returns>
        public SubGraphConnectionViewModel FindSubGraphConnection(PortViewModel port1, PortViewModel port2)
        {
            // Both orders are accepted: the output port is treated as the source and the other
            // port as the remote. Links are looked up only on the source port's list.
            PortViewModel sourcePort = (port1.Type == PortType.Output) ? port1 : port2;
            PortViewModel remotePort = (port1.Type == PortType.Output) ? port2 : port1;
            foreach (SubGraphConnectionViewModel subGraphConnection in sourcePort.AttachedSubGraphConnections)
            {
                if (subGraphConnection.RemotePort == remotePort)
                {
                    return subGraphConnection;
                }
            }

            return null;
        }

         /// <summary>
        /// This method finds a connection attached to the given port
        /// </summary>
        /// <param name="port">Port for which the connection needs to be found.</param>
        /// <returns>Returns the attached connection.</returns>
        public SubGraphConnectionViewModel FindAttachedSubGraphConnection(PortViewModel port)
        {
            // Returns the first attached subgraph link, or null when the port has none.
            foreach (SubGraphConnectionViewModel subGraphConnection in port.AttachedSubGraphConnections)
            {
                return subGraphConnection;
            }

            return null;
        }


        /// <summary>
        /// This method creates a connection.
        /// </summary>
        /// <param name="startPort"></param>
        /// <param name="endPort"></param>
        public void CreateConnection(PortViewModel startPort, PortViewModel endPort)
        {
            // A link needs one output and one input. A missing end port or two ports of the same
            // type is ignored.
            if (endPort == null || startPort.Type == endPort.Type)
            {
                return;
            }

            // The pair is already linked, so nothing is done. Either argument order is matched.
            SubGraphConnectionViewModel foundSubGraphConnection = FindSubGraphConnection(startPort, endPort);
            if (foundSubGraphConnection != null)
            {
                return;
            }

            // Find connection attached to start port and if an existing connection exists
            // delete the existing connections.
            if (startPort.Type == PortType.Input)
            {
                ModuleConnectionViewModel attachedModInput = FindAttachedConnection(startPort);
                if (attachedModInput != null)
                {
                    attachedModInput.ParentSubGraphDataViewModel.DeleteConnection(attachedModInput);
                }

                foundSubGraphConnection = FindAttachedSubGraphConnection(startPort);
                if (foundSubGraphConnection != null)
                {
                    DeleteConnection(foundSubGraphConnection);
                }

            }

            // Find connection attached to end port and if an existing connection exists
            // delete the existing connections.
            if (endPort.Type == PortType.Input)
            {
                ModuleConnectionViewModel attachedModInput = FindAttachedConnection(endPort);
                if (attachedModInput != null)
                {
                    attachedModInput.ParentSubGraphDataViewModel.DeleteConnection(attachedModInput);
                }

                foundSubGraphConnection = FindAttachedSubGraphConnection(endPort);
                if (foundSubGraphConnection != null)
                {
                    DeleteConnection(foundSubGraphConnection);
                }
            }


            SubGraphConnectionViewModel connection = null;
            // The view model is always built as (output, input), whichever end the user dragged
            // from.
            if (startPort.Type == PortType.Output && endPort.Type == PortType.Input)
            {
                connection = new SubGraphConnectionViewModel(startPort, endPort, this);
            }
            else if (startPort.Type == PortType.Input && endPort.Type == PortType.Output)

            {
                connection = new SubGraphConnectionViewModel(endPort, startPort, this);
            }


            // This code is used to raise an event to check whether the 
            // connection established is valid or not with the platform.
            // It is done because on the host side since the connected is added always
            // even if the port is allocated.
            // As part of this check the route between sub graph connection is created.
            if (connection.SourcePort != null && connection.RemotePort != null && OnSubGraphConnectionAdded != null)
            {
                // The host is asked before the link is added to ConnectionViewModelsList. Adding
                // it raises CollectionChanged, which reroutes every connection.
                SubGraphConnectionInfo info =
                    new SubGraphConnectionInfo(connection.SubGraphId,
                                                connection.ModuleId,
                                                connection.InstanceId,
                                                connection.PortId,
                                                connection.RemoteSubGraphId,
                                                connection.RemoteModuleId,
                                                connection.RemoteInstanceId,
                                                connection.RemotePortId);

                SubGraphConnectionAddedEventArgs ea = new SubGraphConnectionAddedEventArgs()
                {
                    DeviceId = this._deviceId,
                    UsecaseId = this.UsecaseId,
                    Connection = info,
                    IsAdded = false
                };

                OnSubGraphConnectionAdded(this, ea);

                if (ea.IsAdded == true)
                {
                    ConnectionViewModelsList.Add(connection);
                }
                else
                {
                    // A refused link gets the same port cleanup that a removed link gets in
                    // subGraphConnections_CollectionChanged.
                    connection.SourcePort = null;
                    connection.RemotePort = null;
                    MessageBox.Show("Could not add the Sub Graph Connection Info on Host Side due to following reason = \r\n " + ea.ErrorMessage, MESSAGE_BOX_HEADER, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

            }

            // The new link ends up as the only thing selected among the two modules and the link
            // itself.
            connection.SourcePort.ParentModule.IsSelected = false;
            connection.RemotePort.ParentModule.IsSelected = false;
            connection.IsSelected = true;
        }


        /// <summary>
        /// This method deletes a connection.
        /// </summary>
        /// <param name="connection">Connection which needs to be deleted.</param>
        public void DeleteConnection(SubGraphConnectionViewModel connection)
        {

            // With no handler attached nothing is removed. The link leaves the list only when the
            // host sets IsDeleted to true. A refusal leaves it in place and shows the host's
            // message.
            if (OnSubGraphConnectionDeleted != null)
            {

                SubGraphConnectionInfo info =
                    new SubGraphConnectionInfo(connection.SubGraphId,
                                                connection.ModuleId,
                                                connection.InstanceId,
                                                connection.PortId,
                                                connection.RemoteSubGraphId,
                                                connection.RemoteModuleId,
                                                connection.RemoteInstanceId,
                                                connection.RemotePortId);

                SubGraphConnectionDeletedEventArgs ea = new SubGraphConnectionDeletedEventArgs()
                {
                    DeviceId = this._deviceId,
                    UsecaseId = this.UsecaseId,
                    Connection = info,
                    IsDeleted = false
                };

                OnSubGraphConnectionDeleted(this, ea);

                if (ea.IsDeleted == true)
                {
                    ConnectionViewModelsList.Remove(connection);
                }
                else
                {
                    MessageBox.Show("Could not Delete the Sub Graph Connection Info on Host Side due to following reason = \r\n " + ea.ErrorMessage, MESSAGE_BOX_HEADER, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
        }


        /// <summary>
        /// This method deletes the selected modules and links
        /// </summary>
        public void DeleteSelected()
        {
            // Subgraphs delete their own selected items first. Links between subgraphs are handled
            // afterwards.
            foreach (SubGraphDataViewModel subGraph in SubGraphDataViewModelsList)
            {
                subGraph.DeleteSelected();
            }

            // ToList takes a snapshot, because DeleteConnection removes items from
            // ConnectionViewModelsList. Changing an ObservableCollection while enumerating it
            // throws.
            foreach (SubGraphConnectionViewModel connection in ConnectionViewModelsList.ToList<SubGraphConnectionViewModel>())
            {
                if (connection.IsSelected)
                {
                    DeleteConnection(connection);
                }
            }
        }

        public void PerformTopologySortOfSubGraphs(
            out int numberOfColumns,
            out int numberOfRows)
        {

            // Lays out the subgraphs from the link structure. It reports the grid size through
            // numberOfColumns and numberOfRows.
            GraphAlgorithms.UpdateSubGraphViewModelsWithPositions(
                SubGraphDataViewModelsList,
                ConnectionViewModelsList,
                out numberOfColumns,
                out numberOfRows);
        }

        #region Module CalView handling
        /// <summary>
        /// This event will be triggered when calview needs to be show.
        /// </summary>
        public event OnModuleCalViewRequestedDelegate OnModuleCalViewRequested;

        /// <summary>
        /// This method is called when calview for any module needs to be opened.
        /// </summary>
        protected void subGraphDataViewModel_OnModuleCalViewRequested(uint moduleId, uint instanceId)
        {
            // Nothing is raised when no one has subscribed.
            if (OnModuleCalViewRequested != null)
                OnModuleCalViewRequested(moduleId, instanceId);
        }
        #endregion Module CalView handling


        #region Route handling
        /// <summary>
        /// Order matters. Links inside each subgraph are routed first. Then links between subgraphs
        /// are routed. Then all segments are nudged together. Finalizing comes last, so nudging
        /// sees every computed route before any route is finalized.
        /// </summary>
        public void RouteConnections()
        {
            foreach (SubGraphDataViewModel subGraph in this.SubGraphDataViewModelsList)
            {
                subGraph.RouteConnections();
            }

            ///////////////////////////////////////////////////////////////////////
            ////// This needs to be sorted in to see which connection
            ////// to first route.
            ////// Conections whose source are getting connected at the same level 
            ////// needs to be rendered first.
            ////////////////////////////////////////////////////////////////////////

            // Connections in which src connection is at a higher y value
            var connectionsHavingSrcConnectionHigh =
                from connection in this.ConnectionViewModelsList
                where connection.SourcePortAbsoluteLocation.Y <= connection.RemotePortAbsoluteLocation.Y
                orderby connection.SourcePortAbsoluteLocation.Y descending
                select connection;

            foreach (SubGraphConnectionViewModel connection in connectionsHavingSrcConnectionHigh)
            {
                connection.RouteConnection();
            }


            // Connections in which src connection is at a lower y value
            var connectionsHavingSrcConnectionLow =
                from connection in this.ConnectionViewModelsList
                where connection.SourcePortAbsoluteLocation.Y > connection.RemotePortAbsoluteLocation.Y
                orderby connection.SourcePortAbsoluteLocation.Y ascending
                select connection;

            foreach (SubGraphConnectionViewModel connection in connectionsHavingSrcConnectionLow)
            {
                connection.RouteConnection();
            }

            GlobalRouteNudging();

            foreach (SubGraphDataViewModel subGraph in this.SubGraphDataViewModelsList)
            {
                subGraph.RoutesFinalize();
            }

            foreach (SubGraphConnectionViewModel connection in this.ConnectionViewModelsList)
            {
                connection.RouteFinalize();
            }

        }


        /// <summary>
        /// Makes a global search as to which path segments needs to be moved
        /// and moves them if they are close by.
        /// This is almost as per PCB based routing algorithms.
        /// </summary>
        private void GlobalRouteNudging()
        {
            foreach (SubGraphDataViewModel subGraph in this.SubGraphDataViewModelsList)
            {
                foreach (ModuleViewModel module in subGraph.ModuleViewModelsList)
                {
                    // index picks the segment to compare: points[index - 1], points[index] and
                    // points[index + 1] on each connection. It starts at 1 so that index - 1 is
                    // valid.
                    int index = 1;
                    // The loop moves on to the next segment index as long as the last pass found
                    // at least one pair of segments within the distance window, whether or not
                    // they were swapped. It ends at the first index where no pair qualifies, for
                    // example once no connection has more than index + 2 points.
                    int isMovedCounter = 1;
                    while (isMovedCounter != 0)
                    {
                        // Reset the moved counter...
                        isMovedCounter = 0;

                        // Repeat 5 times and then check if more moved segment found and repeat...
                        bool mightNeedMove = true;
                        // Up to 5 passes at the same index while a pass still swapped something. A
                        // swap can create a new crossing with another port, so one pass may not
                        // settle it.
                        for (int repeatCounter = 0;
                            mightNeedMove == true && repeatCounter < 5;
                            repeatCounter++)
                        {
                            mightNeedMove = false;

                            int inpCount = module.InputPorts.Count();
                            // For input port...
                            for (int inpIndex = inpCount - 1;
                                inpIndex > 0;
                                inpIndex--)
                            {
                                // Check if input port is a subgraph connection...
                                bool isSubgraphConnection = false;

                                PointCollection points = null;

                                ModuleConnectionViewModel inputConnection =
                                    module.InputPorts[inpIndex].AttachedConnections.FirstOrDefault();

                                if (inputConnection != null)
                                {
                                    points = inputConnection.ComputedPoints;
                                }
                                else
                                {
                                    SubGraphConnectionViewModel inputSubGraphConnection =
                                        module.InputPorts[inpIndex].AttachedSubGraphConnections.FirstOrDefault();

                                    if (inputSubGraphConnection != null)
                                    {
                                        points = inputSubGraphConnection.ComputedPoints;
                                        isSubgraphConnection = true;
                                    }
                                }

                                // This represents the current segment which we want to check...
                                if (points != null && points.Count() > (index + 2))
                                {
                                    Point curInputConnectionPoint = points[(index - 1)];
                                    Point curConnectionPoint = points[index];
                                    Point nextConnectionPoint = points[(index + 1)];

                                    // Now for each of the other input ports...
                                    for (int inpIndexNext = inpIndex - 1; inpIndexNext >= 0; inpIndexNext--)
                                    {
                                        PointCollection otherConnectionPoints = null;

                                        // Only connections of the same kind are compared: subgraph
                                        // links with subgraph links, and module links with module
                                        // links.
                                        if (isSubgraphConnection)
                                        {
                                            SubGraphConnectionViewModel otherSubGraphConnection =
                                                module.InputPorts[inpIndexNext].AttachedSubGraphConnections.FirstOrDefault();

                                            if (otherSubGraphConnection != null)
                                            {
                                                otherConnectionPoints = otherSubGraphConnection.ComputedPoints;
                                            }
                                        }
                                        else
                                        {
                                            ModuleConnectionViewModel otherConnection =
                                                module.InputPorts[inpIndexNext].AttachedConnections.FirstOrDefault();
                                            if (otherConnection != null)
                                            {
                                                otherConnectionPoints = otherConnection.ComputedPoints;
                                            }
                                        }

                                        if (otherConnectionPoints != null && otherConnectionPoints.Count() > (index + 2))
                                        {
                                            // Get other points...
                                            Point otherCurConnectionPoint = otherConnectionPoints[(index - 1)];
                                            Point otherConnectionPointIndex = otherConnectionPoints[index];
                                            Point otherNextConnectionPoint = otherConnectionPoints[(index + 1)];

                                            // Check if the segment can be moved...
                                            if (Math.Abs(otherConnectionPointIndex.X - curConnectionPoint.X) <= inpCount * LINESPACE)
                                            {
                                                // The current segment from index - 1 to index spans
                                                // the other connection's X at index, and both
                                                // following segments are vertical (their Y changes).
                                                // If the vertical parts also overlap in Y, the two
                                                // connections swap the X of points index and index +
                                                // 1, which removes the crossing.
                                                if ((curInputConnectionPoint.X >= otherConnectionPointIndex.X && curConnectionPoint.X <= otherConnectionPointIndex.X) ||
                                                    (curInputConnectionPoint.X <= otherConnectionPointIndex.X && curConnectionPoint.X >= otherConnectionPointIndex.X))
                                                {
                                                    if (otherConnectionPointIndex.Y != otherNextConnectionPoint.Y && curConnectionPoint.Y != nextConnectionPoint.Y)
                                                    {
                                                        if ((otherConnectionPointIndex.Y >= curConnectionPoint.Y && otherNextConnectionPoint.Y <= curConnectionPoint.Y) ||
                                                            (otherConnectionPointIndex.Y <= curConnectionPoint.Y && otherNextConnectionPoint.Y >= curConnectionPoint.Y))
                                                        {

                                                            double tempX = (double)curConnectionPoint.X;
                                                            double tempNextX = (double)nextConnectionPoint.X;

                                                            curConnectionPoint.X = otherConnectionPointIndex.X;
                                                            nextConnectionPoint.X = otherNextConnectionPoint.X;

                                                            otherConnectionPointIndex.X = tempX;
                                                            otherNextConnectionPoint.X = tempNextX;

                                                            // Point is a struct, so the changed copies must be
                                                            // written back into the collections. Without this
                                                            // the swap would have no effect.
                                                            points[index] = curConnectionPoint;
                                                            points[(index + 1)] = nextConnectionPoint;

                                                            otherConnectionPoints[index] = otherConnectionPointIndex;
                                                            otherConnectionPoints[(index + 1)] = otherNextConnectionPoint;

                                                            mightNeedMove = true;
                                                        }
                                                    }
                                                }


                                                // The mirror case: the other connection's leading
                                                // segment spans the current X. The swap is the same.
                                                if ((otherCurConnectionPoint.X >= curConnectionPoint.X && otherConnectionPointIndex.X <= curConnectionPoint.X) ||
                                                   (otherCurConnectionPoint.X <= curConnectionPoint.X && otherConnectionPointIndex.X >= curConnectionPoint.X))
                                                {
                                                    if (otherConnectionPointIndex.Y != otherNextConnectionPoint.Y && curConnectionPoint.Y != nextConnectionPoint.Y)
                                                    {
                                                        if ((curConnectionPoint.Y >= otherConnectionPointIndex.Y && nextConnectionPoint.Y <= otherConnectionPointIndex.Y) ||
                                                            (curConnectionPoint.Y <= otherConnectionPointIndex.Y && nextConnectionPoint.Y >= otherConnectionPointIndex.Y))
                                                        {
                                                            double tempX = (double)curConnectionPoint.X;
                                                            double tempNextX = (double)nextConnectionPoint.X;

                                                            curConnectionPoint.X = otherConnectionPointIndex.X;
                                                            nextConnectionPoint.X = otherNextConnectionPoint.X;

                                                            otherConnectionPointIndex.X = tempX;
                                                            otherNextConnectionPoint.X = tempNextX;

                                                            points[index] = curConnectionPoint;
                                                            points[(index + 1)] = nextConnectionPoint;

                                                            otherConnectionPoints[index] = otherConnectionPointIndex;
                                                            otherConnectionPoints[(index + 1)] = otherNextConnectionPoint;
                                                            mightNeedMove = true;
                                                        }
                                                    }
                                                }

                                                // The same tests on the Y axis: horizontal segments
                                                // that cross are resolved by swapping the Y of
                                                // points index and index + 1.
                                                if ((curInputConnectionPoint.Y >= otherConnectionPointIndex.Y && curConnectionPoint.Y <= otherConnectionPointIndex.Y) ||
                                                    (curInputConnectionPoint.Y <= otherConnectionPointIndex.Y && curConnectionPoint.Y >= otherConnectionPointIndex.Y))
                                                {
                                                    if (otherConnectionPointIndex.X >= curConnectionPoint.X && otherNextConnectionPoint.X <= curConnectionPoint.X ||
                                                        otherConnectionPointIndex.X <= curConnectionPoint.X && otherNextConnectionPoint.X >= curConnectionPoint.X)
                                                    {

                                                        double tempY = (double)curConnectionPoint.Y;
                                                        double tempNextY = (double)nextConnectionPoint.Y;

                                                        curConnectionPoint.Y = otherConnectionPointIndex.Y;
                                                        nextConnectionPoint.Y = otherNextConnectionPoint.Y;

                                                        otherConnectionPointIndex.Y = tempY;
                                                        otherNextConnectionPoint.Y = tempNextY;

                                                        points[index] = curConnectionPoint;
                                                        points[(index + 1)] = nextConnectionPoint;

                                                        otherConnectionPoints[index] = otherConnectionPointIndex;
                                                        otherConnectionPoints[(index + 1)] = otherNextConnectionPoint;
                                                        mightNeedMove = true;
                                                    }
                                                }

                                                if ((otherCurConnectionPoint.Y >= curConnectionPoint.Y && otherConnectionPointIndex.Y <= curConnectionPoint.Y) ||
                                                    (otherCurConnectionPoint.Y <= curConnectionPoint.Y && otherConnectionPointIndex.Y >= curConnectionPoint.Y))
                                                {
                                                    if ((curConnectionPoint.X >= otherConnectionPointIndex.X && nextConnectionPoint.X <= otherConnectionPointIndex.X) ||
                                                        (curConnectionPoint.X <= otherConnectionPointIndex.X && nextConnectionPoint.X >= otherConnectionPointIndex.X))
                                                    {
                                                        double tempY = (double)curConnectionPoint.Y;
                                                        double tempNextY = (double)nextConnectionPoint.Y;

                                                        curConnectionPoint.Y = otherConnectionPointIndex.Y;
                                                        nextConnectionPoint.Y = otherNextConnectionPoint.Y;

                                                        otherConnectionPointIndex.Y = tempY;
                                                        otherNextConnectionPoint.Y = tempNextY;

                                                        points[index] = curConnectionPoint;
                                                        points[(index + 1)] = nextConnectionPoint;

                                                        otherConnectionPoints[index] = otherConnectionPointIndex;
                                                        otherConnectionPoints[(index + 1)] = otherNextConnectionPoint;
                                                        mightNeedMove = true;
                                                    }
                                                }
                                                // Counted for every pair inside the distance window,
                                                // even when no swap happened. This keeps the outer
                                                // loop advancing to the next index.
                                                isMovedCounter++;
                                            }
                                        }
                                    }
                                }


                            }
                        }
                        index++;

                    }
                }
            }
        }
        #endregion Route handling

        /// <summary>
        /// Looks for a subgraph which has to be routed to. The subgraph
        /// which is having coordinates present in the currentPoint is
        /// given priority and we need to find its top, bottom, 
        /// left or right corridors to route.
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <param name="remotePoint"></param>
        /// <param name="routeDir"></param>
        /// <returns></returns>
        public SubGraphDataViewModel FindNearestSubGraph(
            Point currentPoint,
            Point remotePoint,
            ROUTE_DIRECTION routeDir,
            SubGraphDataViewModel currentSubGraph,
            List<SubGraphDataViewModel> visitedSubGraphList)
        {
            // Sentinel bounds: a subgraph whose coordinate is at or beyond ±1000000 is never
            // picked. For up and down routing the same two variables hold Y values instead of X.
            double minX = 1000000.0;
            double maxX = -1000000.0;
            SubGraphDataViewModel foundDataModel = null;
            SubGraphDataViewModel containedDataModel = null;

            foreach (SubGraphDataViewModel subGraph in this.SubGraphDataViewModelsList)
            {
                // Visited subgraphs cannot be chosen as the corridor subgraph. The containment
                // test further below still runs for them.
                if (!visitedSubGraphList.Contains(subGraph))
                {
                    // Search for the corridor having y greater than this subgraphs y...
                    if (currentPoint.Y > subGraph.Y)
                    {
                        // Strict comparisons: a point lying exactly on a subgraph's top or bottom
                        // edge does not count as inside it.
                        if (currentPoint.Y < subGraph.Y + subGraph.Size.Height)
                        {
                            // This subgraph is nearest higher one on which y of
                            // the current point lies...

                            if (routeDir == ROUTE_DIRECTION.ROUTE_RIGHT)
                            {
                                // Routing right picks the leftmost subgraph that covers the
                                // current Y, extends past the current X and starts before the
                                // remote X. Routing left picks the rightmost such subgraph.
                                if (currentPoint.X < subGraph.X + subGraph.Size.Width &&
                                    subGraph.X < remotePoint.X &&
                                    minX > subGraph.X)
                                {
                                    minX = subGraph.X;
                                    foundDataModel = subGraph;
                                }
                            }

                            if (routeDir == ROUTE_DIRECTION.ROUTE_LEFT &&
                                currentPoint.X > subGraph.X)
                            {
                                if (subGraph.X + subGraph.Size.Width > remotePoint.X &&
                                    maxX < subGraph.X)
                                {
                                    maxX = subGraph.X;
                                    foundDataModel = subGraph;
                                }
                            }
                        }
                    }

                    if (currentPoint.X > subGraph.X)
                    {
                        if (currentPoint.X < subGraph.X + subGraph.Size.Width)
                        {
                            // This subgraph is nearest higher one on which y of
                            // the current point lies...

                            if (routeDir == ROUTE_DIRECTION.ROUTE_DOWN)
                            {
                                // The same selection along Y: routing down picks the topmost
                                // candidate and routing up picks the bottommost one.
                                if (currentPoint.Y < subGraph.Y + subGraph.Size.Height &&
                                    subGraph.Y < remotePoint.Y &&
                                    minX > subGraph.Y)
                                {
                                    minX = subGraph.Y;
                                    foundDataModel = subGraph;
                                }
                            }

                            if (routeDir == ROUTE_DIRECTION.ROUTE_UP &&
                                currentPoint.Y > subGraph.Y)
                            {
                                if (subGraph.Y + subGraph.Size.Height > remotePoint.Y &&
                                    maxX < subGraph.Y)
                                {
                                    maxX = subGraph.Y;
                                    foundDataModel = subGraph;
                                }
                            }
                        }
                    }
                }

                // Fallback: this remembers the last subgraph in list order that strictly contains
                // the remote point. It is returned only when no corridor subgraph was found.
                if (subGraph.Y < remotePoint.Y)
                {
                    if (remotePoint.Y < subGraph.Y + subGraph.Size.Height &&
                        subGraph.X < remotePoint.X)
                    {
                        if (remotePoint.X < subGraph.X + subGraph.Size.Width)
                        {
                            containedDataModel = subGraph;
                        }
                    }
                }
            }

            // A corridor subgraph takes priority over the one containing the remote point. The
            // result is null when neither exists.
            if (foundDataModel != null)
            {
                return foundDataModel;
            }

            if (containedDataModel != null)
            {
                return containedDataModel;
            }

            return null;
        }


        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module added.
        /// </summary>
        public event EventHandler<ModuleAddedEventArgs> OnModuleAdded;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module being deleted.
        /// </summary>
        public event EventHandler<ModuleDeletedEventArgs> OnModuleDeleted;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module connection added.
        /// </summary>
        public event EventHandler<ModuleConnectionAddedEventArgs> OnConnectionAdded;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module being deleted.
        /// </summary>
        public event EventHandler<ModuleConnectionDeletedEventArgs> OnConnectionDeleted;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any subgraph connection added.
        /// </summary>
        public event EventHandler<SubGraphConnectionAddedEventArgs> OnSubGraphConnectionAdded;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any sub graph connection being deleted.
        /// </summary>
        public event EventHandler<SubGraphConnectionDeletedEventArgs> OnSubGraphConnectionDeleted;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module instance id changed.
        /// </summary>
        public event EventHandler<InstanceIdModifiedEventArgs> OnInstanceIdModified;

        /// <summary>
        /// This event is triggered when any sub graph view model raise an event about
        /// any module meta data changed.
        /// </summary>
        public event EventHandler<MetaDataModifiedEventArgs> OnMetaDataModified;

        private void subGraphDataViewModel_OnModuleAdded(object sender, ModuleAddedEventArgs e)
        {
            if (OnModuleAdded != null)
            {
                OnModuleAdded(sender, e);
            }
        }

        private void subGraphDataViewModel_OnModuleDeleted(object sender, ModuleDeletedEventArgs e)
        {
            if (OnModuleDeleted != null)
            {
                OnModuleDeleted(sender, e);
            }
        }

        private void subGraphDataViewModel_OnConnectionAdded(object sender, ModuleConnectionAddedEventArgs e)
        {
            if (OnConnectionAdded != null)
            {
                OnConnectionAdded(sender, e);
            }
        }

        private void subGraphDataViewModel_OnConnectionDeleted(object sender, ModuleConnectionDeletedEventArgs e)
        {
            if (OnConnectionDeleted != null)
            {
                OnConnectionDeleted(sender, e);
            }
        }

        private void subGraphDataViewModel_OnInstanceIdModified(object sender, InstanceIdModifiedEventArgs e)
        {
            if (OnInstanceIdModified != null)
            {
                OnInstanceIdModified(sender, e);
            }
        }

        private void subGraphDataViewModel_OnMetaDataModified(object sender, MetaDataModifiedEventArgs e)
        {
            if (OnMetaDataModified != null)
            {
                OnMetaDataModified(sender, e);
            }
        }


        #region INotifyPropertyChanged implementation.
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged implementation.
    }
}

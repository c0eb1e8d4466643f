/*
 * Models one connection in a graph editor between an output port of a source module and an input
 * port of a remote module, and computes the right-angled polyline that draws it. Attaching a port
 * adds the connection to that port's AttachedConnections and subscribes to its location updates.
 * Any change of either end location asks the parent usecase to reroute connections through
 * RouteConnections. Routing takes two calls: RouteConnection builds ComputedPoints by alternating
 * horizontal and vertical legs in the recursive RouteNextSegment, stepping around modules that
 * FindBlockingModule reports, and RouteFinalize freezes that collection and publishes it as
 * Points. The routing fields hold state shared across the recursion and are reset at the start of
 * every RouteConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.Utility;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Raises PropertyChanged for ZIndex, IsSelected, both ports, both end locations, Points and
    /// ComputedPoints. ZIndex and IsSelected skip the event when the value is unchanged; the
    /// location setters do not.
    /// </summary>
    public class ModuleConnectionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A non-null port has this connection in its AttachedConnections and a
        /// RelativeLocationUpdated handler from it. Both ports are null when the first constructor
        /// cannot resolve both ends.
        /// </summary>
        private PortViewModel _sourcePort = null;
        private PortViewModel _remotePort = null;

        /// <summary>
        /// Starts at -1 until a caller assigns a stacking order.
        /// </summary>
        private int _zIndex = -1;
        /// <summary>
        /// Cached end locations that routing reads; each assignment triggers a full reroute through
        /// the usecase.
        /// </summary>
        private Point _sourcePortRelativeLocation;
        private Point _remotePortRelativeLocation;

        /// <summary>
        /// Points is the frozen, published route; ComputedPoints is the collection the current
        /// RouteConnection call builds, which becomes Points in RouteFinalize.
        /// </summary>
        private PointCollection _points;
        private PointCollection _computedPoints;

        #region Used to route module connection
        /// <summary>
        /// Scratch state for one routing pass: currentPoint is the end of the last leg, and
        /// remotePoint is the target, which may be shifted to a gap column beside the remote
        /// module. RouteConnection resets these before each pass.
        /// </summary>
        private Point currentPoint;
        private Point remotePoint;
        private ModuleViewModel sourceModule;
        private ModuleViewModel remoteModule;
        /// <summary>
        /// Modules already met during the pass; passed to FindBlockingModule on every search.
        /// </summary>
        private List<ModuleViewModel> blockingModuleList;
        /// <summary>
        /// needSourceGap makes the first horizontal leg treat the source module as the blocker, so
        /// the line first leaves its blocking rectangle. needRemoteGap lets the remote gap shift
        /// remotePoint.X at most once per pass.
        /// </summary>
        private bool needSourceGap = true;
        private bool needRemoteGap = true;
        #endregion

        private bool _isSelected = false;

        /// <summary>
        /// Owning subgraph; used to look up modules, find blockers, read the stream direction and
        /// reach the usecase that reroutes.
        /// </summary>
        protected SubGraphDataViewModel _subGraphDataViewModel;

        /// <summary>
        /// Identity of the source end; reset from SourcePort when a port is assigned and left
        /// unchanged when it is set to null.
        /// </summary>
        private uint _moduleId;
        private ushort _instanceId;
        private ushort _portId;

        /// <summary>
        /// Identity of the remote end; kept in step with RemotePort in the same way.
        /// </summary>
        private uint _remoteModuleId;
        private ushort _remoteInstanceId;
        private ushort _remotePortId;

        /// <summary>
        /// Copies the six ids from connectionInfo first, so they remain even when a module or port
        /// cannot be found.
        /// </summary>
        public ModuleConnectionViewModel(obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleConnectionInfo connectionInfo, SubGraphDataViewModel subGraphDataViewModel)
        {
            _moduleId = connectionInfo.ModuleId;
            _instanceId = connectionInfo.InstanceId;
            _portId = connectionInfo.PortId;

            _remoteModuleId = connectionInfo.RemoteModuleId;
            _remoteInstanceId = connectionInfo.RemoteInstanceId;
            _remotePortId = connectionInfo.RemotePortId;

            // Must be assigned before the port setters run, because they reach the usecase's
            // RouteConnections through this view model.
            _subGraphDataViewModel = subGraphDataViewModel;

            // Modules are looked up by module id and instance id together.
            ModuleViewModel localModuleVM = subGraphDataViewModel.FindModule(connectionInfo.ModuleId, connectionInfo.InstanceId);
            ModuleViewModel remoteModuleVM = subGraphDataViewModel.FindModule(connectionInfo.RemoteModuleId, connectionInfo.RemoteInstanceId);

            if (localModuleVM != null && remoteModuleVM != null)
            {
                // The source end is searched only among output ports and the remote end only among
                // input ports; the first port with a matching id is used.
                this.SourcePort = localModuleVM.OutputPorts.FirstOrDefault(port => port.PortId == connectionInfo.PortId);
                this.RemotePort = remoteModuleVM.InputPorts.FirstOrDefault(port => port.PortId == connectionInfo.RemotePortId);

                // A half-resolved connection is not kept: clearing both ports also detaches the
                // one that was found from its AttachedConnections and its location event.
                if (this.SourcePort == null || this.RemotePort == null)
                {
                    this.SourcePort = null;
                    this.RemotePort = null;
                }
            }
        }

        /// <summary>
        /// Leaves both ports unset and all ids at zero; ports attached later through SourcePort and
        /// RemotePort fill in the ids.
        /// </summary>
        public ModuleConnectionViewModel(SubGraphDataViewModel subGraphDataViewModel)
        {
            _subGraphDataViewModel = subGraphDataViewModel;
        }

        #region Public Properties

        public uint ModuleId
        {
            get { return _moduleId; }
        }

        /// <summary>
        /// Changes only the stored id; it does not touch SourcePort or its module.
        /// </summary>
        public ushort InstanceId
        {
            get { return _instanceId; }
            set { _instanceId = value; }
        }

        public ushort PortId
        {
            get { return _portId; }
        }

        public uint RemoteModuleId
        {
            get { return _remoteModuleId; }
        }

        /// <summary>
        /// Changes only the stored id; it does not touch RemotePort or its module.
        /// </summary>
        public ushort RemoteInstanceId
        {
            get { return _remoteInstanceId; }
            set { _remoteInstanceId = value; }
        }

        public ushort RemotePortId
        {
            get { return _remotePortId; }
        }

        public SubGraphDataViewModel ParentSubGraphDataViewModel
        {
            get { return _subGraphDataViewModel; }
        }

        public int ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (_zIndex == value)
                    return;
                else
                    _zIndex = value;

                RaisePropertyChanged("ZIndex");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                else
                    _isSelected = value;

                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Swapping the port moves this connection between the ports' AttachedConnections lists and
        /// event subscriptions. Unsubscribing with a new delegate works because delegates to the
        /// same method on the same instance compare equal. Assigning the port's RelativeLocation at
        /// the end triggers a reroute before the SourcePort change is raised.
        /// </summary>
        public PortViewModel SourcePort
        {
            get { return _sourcePort; }
            set
            {
                if (_sourcePort == value)
                    return;

                if (_sourcePort != null)
                {
                    _sourcePort.AttachedConnections.Remove(this);
                    _sourcePort.RelativeLocationUpdated -= new EventHandler<EventArgs>(sourcePort_RelativeLocationUpdated);
                }

                _sourcePort = value;
                if (_sourcePort != null)
                {
                    // Ids come from the port's parent module and override whatever the constructor
                    // stored.
                    _moduleId = _sourcePort.ParentModule.ModuleId;
                    _instanceId = _sourcePort.ParentModule.InstanceId;
                    _portId = _sourcePort.PortId;

                    _sourcePort.AttachedConnections.Add(this);
                    _sourcePort.RelativeLocationUpdated += new EventHandler<EventArgs>(sourcePort_RelativeLocationUpdated);
                    SourcePortRelativeLocation = _sourcePort.RelativeLocation;
                }

                RaisePropertyChanged("SourcePort");
            }
        }

        /// <summary>
        /// Mirror of SourcePort for the input end; ids come from the remote port's parent module.
        /// </summary>
        public PortViewModel RemotePort
        {
            get { return _remotePort; }
            set
            {
                if (_remotePort == value)
                    return;

                if (_remotePort != null)
                {
                    _remotePort.AttachedConnections.Remove(this);
                    _remotePort.RelativeLocationUpdated -= new EventHandler<EventArgs>(remotePort_RelativeLocationUpdated);
                }

                _remotePort = value;
                if (_remotePort != null)
                {
                    _remoteModuleId = _remotePort.ParentModule.ModuleId;
                    _remoteInstanceId = _remotePort.ParentModule.InstanceId;
                    _remotePortId = _remotePort.PortId;

                    _remotePort.AttachedConnections.Add(this);
                    _remotePort.RelativeLocationUpdated += new EventHandler<EventArgs>(remotePort_RelativeLocationUpdated);
                    RemotePortRelativeLocation = _remotePort.RelativeLocation;
                }

                RaisePropertyChanged("RemotePort");
            }
        }

        /// <summary>
        /// There is no equality check: every assignment, even of the same point, reroutes through
        /// ParentUsecaseViewModel.RouteConnections before the change is raised.
        /// </summary>
        public Point SourcePortRelativeLocation
        {
            get { return _sourcePortRelativeLocation; }
            set
            {
                _sourcePortRelativeLocation = value;
                ParentSubGraphDataViewModel.ParentUsecaseViewModel.RouteConnections();
                RaisePropertyChanged("SourcePortRelativeLocation");
            }
        }

        public Point RemotePortRelativeLocation
        {
            get { return _remotePortRelativeLocation; }
            set
            {
                _remotePortRelativeLocation = value;
                ParentSubGraphDataViewModel.ParentUsecaseViewModel.RouteConnections();
                RaisePropertyChanged("RemotePortRelativeLocation");
            }
        }

        /// <summary>
        /// The setter is private. Only RouteFinalize replaces the value, using a frozen collection,
        /// so bindings see a new instance for each route.
        /// </summary>
        public PointCollection Points
        {
            get { return _points; }
            private set
            {
                _points = value;
                RaisePropertyChanged("Points");
            }
        }

        /// <summary>
        /// RouteConnection replaces this with a new collection at the start of every pass, so a
        /// collection already frozen and published as Points is not modified afterwards.
        /// </summary>
        public PointCollection ComputedPoints
        {
            get { return _computedPoints; }
            private set
            {
                _computedPoints = value;
                RaisePropertyChanged("ComputedPoints");
            }
        }

        /// <summary>
        /// Each location update from the port is pushed through SourcePortRelativeLocation, which
        /// reroutes.
        /// </summary>
        private void sourcePort_RelativeLocationUpdated(object sender, EventArgs e)
        {
            this.SourcePortRelativeLocation = this.SourcePort.RelativeLocation;
        }

        /// <summary>
        /// Each location update from the port is pushed through RemotePortRelativeLocation, which
        /// reroutes.
        /// </summary>
        private void remotePort_RelativeLocationUpdated(object sender, EventArgs e)
        {
            this.RemotePortRelativeLocation = this.RemotePort.RelativeLocation;
        }

        #endregion

        #region Route Connection
        /// <summary>
        /// Builds ComputedPoints from the source location to the remote location. When both ports
        /// are present, it resets the pass state and starts with a horizontal leg. Without them,
        /// the result is just the two end locations. The actual RemotePortRelativeLocation is
        /// appended last, which closes the short stub when remotePoint was shifted to a gap column.
        /// </summary>
        public void RouteConnection()
        {
            STREAM_DIRECTION streamDir = this.ParentSubGraphDataViewModel._streamDirection;
            this.ComputedPoints = new PointCollection();
            this.ComputedPoints.Add(this.SourcePortRelativeLocation);

            if (_remotePort != null && _sourcePort != null)
            {
                currentPoint = this.SourcePortRelativeLocation;
                remotePoint = this.RemotePortRelativeLocation;

                sourceModule = this.SourcePort.ParentModule;
                remoteModule = this.RemotePort.ParentModule;

                this.blockingModuleList = new List<ModuleViewModel>();
                this.needSourceGap = true;
                this.needRemoteGap = true;
                RouteNextSegment(ROUTE_DIRECTION.ROUTE_X, null);
            }

            this.ComputedPoints.Add(this.RemotePortRelativeLocation);
            // The finished collection is processed in place through
            // GraphAlgorithms.RemoveRedundantPoints.
            GraphAlgorithms.RemoveRedundantPoints(this.ComputedPoints);
        }

        /// <summary>
        /// Must follow RouteConnection, which creates ComputedPoints. Freezing makes the collection
        /// read-only as a WPF Freezable; it is then published as Points.
        /// </summary>
        public void RouteFinalize()
        {
            this.ComputedPoints.Freeze();
            this.Points = this.ComputedPoints;
        }

        /// <summary>
        /// Each call adds one leg, then recurses on the other axis until currentPoint equals
        /// remotePoint. blockingModule carries a module found on the previous leg that this leg
        /// must pass around. Every recursive call is the last step of its frame, so nothing is
        /// added after an inner call returns.
        /// </summary>
        private void RouteNextSegment(ROUTE_DIRECTION direction, ModuleViewModel blockingModule)
        {
            // Once more than 50 points exist, the route collapses to the two end locations.
            // Because the recursion is in tail position, unwinding adds nothing more;
            // RouteConnection then appends the remote location a second time.
            if (this.ComputedPoints.Count() > 50)
            {
                this.ComputedPoints.Clear();
                this.ComputedPoints.Add(this.SourcePortRelativeLocation);
                this.ComputedPoints.Add(this.RemotePortRelativeLocation);
                return;
            }

            STREAM_DIRECTION streamDir = this.ParentSubGraphDataViewModel._streamDirection;
            if (direction == ROUTE_DIRECTION.ROUTE_X)
            {
                // With no carried blocker, the horizontal direction points toward the target:
                // RIGHT, LEFT, or NONE when X is already equal.
                if (blockingModule == null)
                {
                    ROUTE_DIRECTION dir = ROUTE_DIRECTION.ROUTE_NONE;
                    if ((currentPoint.X < remotePoint.X))
                    {
                        dir = ROUTE_DIRECTION.ROUTE_RIGHT;
                    }
                    if (currentPoint.X > remotePoint.X)
                    {
                        dir = ROUTE_DIRECTION.ROUTE_LEFT;
                    }

                    // The first horizontal leg steps out past the source module's blocking
                    // rectangle instead of searching.
                    if (this.needSourceGap)
                    {
                        blockingModule = this.sourceModule;
                        this.needSourceGap = false;
                    }
                    else
                    {
                        // Later legs ask the subgraph for a module on the horizontal path, passing
                        // the modules already in blockingModuleList.
                        blockingModule = this.ParentSubGraphDataViewModel.FindBlockingModule(currentPoint, remotePoint, dir, this.blockingModuleList);
                    }
                    if (blockingModule != null)
                    {
                        this.blockingModuleList.Add(blockingModule);

                        // Leaving the source, the line exits on the side that the stream direction
                        // selects. If the target also lies that way, the blocker is dropped.
                        // Otherwise the source stays as the blocker, and the next vertical leg
                        // goes around it.
                        if (blockingModule == this.sourceModule)
                        {
                            if (streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT)
                            {
                                currentPoint.X = blockingModule.BlockingRect.AddRight();
                                if (dir == ROUTE_DIRECTION.ROUTE_RIGHT)
                                {
                                    blockingModule = null;
                                }
                            }
                            else
                            {
                                currentPoint.X = blockingModule.BlockingRect.AddLeft();
                                if (dir == ROUTE_DIRECTION.ROUTE_LEFT)
                                {
                                    blockingModule = null;
                                }
                            }
                        }

                        else if (blockingModule == remoteModule)
                        {
                            // The remote module is in the way while heading right. Example with
                            // LEFT_TO_RIGHT, current (100, 50) and remote (300, 80): Y differs, so
                            // remotePoint.X moves once to the X that AddLeft returns for the
                            // remote rectangle, and current.X jumps there, leaving the vertical
                            // leg to line up Y.
                            if (dir == ROUTE_DIRECTION.ROUTE_RIGHT)
                            {
                                if ((streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT) && (currentPoint.X < remotePoint.X))
                                {
                                    // We're lined up to connect but might not have a gap yet.
                                    // If Y's are NOT aligned we need to put the gap in there!
                                    // Only need gap if Y is not already aligned.
                                    if (currentPoint.Y != remotePoint.Y)
                                    {
                                        if (needRemoteGap)
                                        {
                                            remotePoint.X = remoteModule.BlockingRect.AddLeft();
                                            needRemoteGap = false; // Don't need gap later on
                                        }
                                    }

                                    currentPoint.X = remotePoint.X;
                                    blockingModule = null;
                                }
                                else if (currentPoint.X < blockingModule.BlockingRect.Left)
                                {
                                    // Left of the remote module, the leg stops at its left gap.
                                    // Under RIGHT_TO_LEFT the remote is taken out of the list
                                    // again so later searches can report it, and it stays carried
                                    // into the vertical leg.
                                    currentPoint.X = blockingModule.BlockingRect.AddLeft(); // Route left again
                                    if (streamDir == STREAM_DIRECTION.RIGHT_TO_LEFT)
                                    {
                                        this.blockingModuleList.Remove(blockingModule);
                                    }
                                    else
                                    {
                                        blockingModule = null;
                                    }
                                }
                                else // Must be to the right
                                {
                                    // Otherwise only RIGHT_TO_LEFT moves to the remote's right
                                    // gap; in both cases the blocker is dropped.
                                    if (streamDir == STREAM_DIRECTION.RIGHT_TO_LEFT)
                                    {
                                        currentPoint.X = blockingModule.BlockingRect.AddRight(); // Route right
                                        blockingModule = null;
                                    }
                                    else
                                    {
                                        blockingModule = null;
                                    }
                                }
                            }
                            else // Must be going LEFT
                            {
                                // Mirror of the rightward case for a leftward or level heading,
                                // with AddRight as the remote gap and the roles of the two stream
                                // directions swapped.
                                if ((streamDir == STREAM_DIRECTION.RIGHT_TO_LEFT) && (currentPoint.X > remotePoint.X))
                                {
                                    // We're lined up to connect but might not have a gap yet.
                                    // If Y's are NOT aligned we need to put the gap in there!
                                    // Only need gap if Y is not already aligned.
                                    if (currentPoint.Y != remotePoint.Y)
                                    {
                                        if (needRemoteGap)
                                        {
                                            remotePoint.X = remoteModule.BlockingRect.AddRight();
                                            needRemoteGap = false; // Don't need gap later on
                                        }
                                    }

                                    currentPoint.X = remotePoint.X;
                                    blockingModule = null;
                                }
                                else if (currentPoint.X > blockingModule.BlockingRect.Right)
                                {
                                    currentPoint.X = blockingModule.BlockingRect.AddRight(); // Route right again
                                    if (streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT)
                                    {
                                        this.blockingModuleList.Remove(blockingModule);
                                    }
                                    else
                                    {
                                        blockingModule = null;
                                    }
                                }
                                else // Must be to the left
                                {
                                    if (streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT)
                                    {
                                        currentPoint.X = blockingModule.BlockingRect.AddLeft(); // Route left
                                        blockingModule = null;
                                    }
                                    else
                                    {
                                        blockingModule = null;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // For any other module, the leg stops in the gap on the near side
                            // (left of it when the target lies right), and the module is kept as
                            // the blocker for the vertical leg.
                            if (currentPoint.X < remotePoint.X)
                            {
                                currentPoint.X = blockingModule.BlockingRect.AddLeft();
                            }
                            else
                            {
                                currentPoint.X = blockingModule.BlockingRect.AddRight();
                            }
                        }

                        // One point per leg, whichever branch moved currentPoint.
                        this.ComputedPoints.Add(currentPoint);
                    }
                    else
                    {
                        // On a clear path, the leg runs straight to the target's X. That X is
                        // first shifted once to the remote gap on the upstream side: left for
                        // LEFT_TO_RIGHT, right otherwise.
                        if (streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT)
                        {
                            // Need gap
                            if (needRemoteGap)
                            {
                                remotePoint.X = remoteModule.BlockingRect.AddLeft();
                                needRemoteGap = false; // Don't need gap later on
                            }

                            currentPoint.X = remotePoint.X;
                        }
                        else
                        {
                            // Need gap
                            if (needRemoteGap)
                            {
                                remotePoint.X = remoteModule.BlockingRect.AddRight();
                                needRemoteGap = false; // Don't need gap later on
                            }

                            currentPoint.X = remotePoint.X;
                        }
                        this.ComputedPoints.Add(currentPoint);
                    }
                }
                else
                {
                    // A blocker carried from a vertical leg, which has already moved above or
                    // below it. For the remote module, the leg goes to its gap column; any other
                    // module is passed to its far side.
                    if (blockingModule == remoteModule)
                    {
                        if (streamDir == STREAM_DIRECTION.LEFT_TO_RIGHT)
                        {
                            if (needRemoteGap)
                            {
                                remotePoint.X = blockingModule.BlockingRect.AddLeft();
                                needRemoteGap = false; // Don't need gap later on
                            }
                            currentPoint.X = remotePoint.X;
                        }
                        else
                        {
                            // Need gap
                            if (needRemoteGap)
                            {
                                remotePoint.X = blockingModule.BlockingRect.AddRight();
                                needRemoteGap = false; // Don't need gap later on
                            }
                            currentPoint.X = remotePoint.X;
                        }
                    }
                    else if (currentPoint.X < remotePoint.X)
                    {
                        currentPoint.X = blockingModule.BlockingRect.AddRight();
                    }
                    else
                    {
                        currentPoint.X = blockingModule.BlockingRect.AddLeft();
                    }

                    this.ComputedPoints.Add(currentPoint);
                    // Cleared so the next leg searches afresh.
                    blockingModule = null;
                }

                // Routing stops only when both coordinates match; if this leg reached the target's
                // X with Y already equal, no vertical leg follows.
                if (currentPoint != remotePoint)
                    RouteNextSegment(ROUTE_DIRECTION.ROUTE_Y, blockingModule);
            }
            else if (direction == ROUTE_DIRECTION.ROUTE_Y)
            {
                if (blockingModule == null)
                {
                    // The vertical direction points toward the target: DOWN when current Y is
                    // smaller, UP when it is larger, NONE when level.
                    ROUTE_DIRECTION dir = ROUTE_DIRECTION.ROUTE_NONE;
                    if ((currentPoint.Y < remotePoint.Y))
                    {
                        dir = ROUTE_DIRECTION.ROUTE_DOWN;
                    }
                    if (currentPoint.Y > remotePoint.Y)
                    {
                        dir = ROUTE_DIRECTION.ROUTE_UP;
                    }

                    blockingModule = this.ParentSubGraphDataViewModel.FindBlockingModule(currentPoint, remotePoint, dir, this.blockingModuleList);
                    if (blockingModule != null)
                    {
                        this.blockingModuleList.Add(blockingModule);
                        // When the blocker is the remote or source module and current Y lies
                        // strictly inside its rectangle's vertical span, the leg goes straight to
                        // the target's Y instead of around it.
                        if ((blockingModule == remoteModule) &&
                            (currentPoint.Y > blockingModule.BlockingRect.Top) &&
                            (currentPoint.Y < blockingModule.BlockingRect.Bottom))
                        {
                            currentPoint.Y = remotePoint.Y;
                        }
                        else if ((blockingModule == this.sourceModule) &&
                            (currentPoint.Y > blockingModule.BlockingRect.Top) &&
                            (currentPoint.Y < blockingModule.BlockingRect.Bottom))
                        {
                            currentPoint.Y = remotePoint.Y;
                        }
                        else if (currentPoint.Y < (blockingModule.Y + blockingModule.Size.Height / 2))
                        {
                            // Reached when current Y is above the module's centre, which is Y plus
                            // half of Size.Height. The leg stops at the gap AddTop returns, or at
                            // AddBottom in the else branch.
                            currentPoint.Y = blockingModule.BlockingRect.AddTop();
                        }
                        else
                        {
                            currentPoint.Y = blockingModule.BlockingRect.AddBottom();
                        }

                        // The blocker stays set and is carried into the next horizontal leg, which
                        // steps past it.
                        this.ComputedPoints.Add(currentPoint);
                    }
                    else
                    {
                        // Is there a module along the path between the remote and itself?
                        // Try to avoid collision with it!
                        Point checkPoint = currentPoint;
                        // checkPoint probes the horizontal run at the target's Y that would follow
                        // this leg.
                        checkPoint.Y = remotePoint.Y;

                        ROUTE_DIRECTION dirBlockingModule = ROUTE_DIRECTION.ROUTE_NONE;
                        if (currentPoint.X < remotePoint.X)
                        {
                            dirBlockingModule = ROUTE_DIRECTION.ROUTE_RIGHT;
                        }
                        else
                        {
                            dirBlockingModule = ROUTE_DIRECTION.ROUTE_LEFT;
                        }

                        ModuleViewModel blockingModuleCheck = this.ParentSubGraphDataViewModel.FindBlockingModule(checkPoint, remotePoint, dirBlockingModule, this.blockingModuleList);
                        // If a module other than the remote sits on that run, this leg stops
                        // short: at the Y from AddTop when moving down, or from AddBottom when
                        // moving up. The module is recorded in the list but not carried, so the
                        // next horizontal leg searches again.
                        if (blockingModuleCheck != null && blockingModuleCheck != remoteModule)
                        {
                            this.blockingModuleList.Add(blockingModuleCheck);
                            if (currentPoint.Y < remotePoint.Y)
                            {
                                currentPoint.Y = blockingModuleCheck.BlockingRect.AddTop();
                            }
                            else
                            {
                                currentPoint.Y = blockingModuleCheck.BlockingRect.AddBottom();
                            }
                        }
                        else
                        {
                            // Otherwise the leg goes all the way to the target's Y.
                            currentPoint.Y = remotePoint.Y;
                        }

                        this.ComputedPoints.Add(currentPoint);
                    }
                }
                else
                {
                    // For a carried blocker, the edge with the smaller total vertical travel from
                    // current Y and target Y wins. Example: current Y 100, target Y 120, Top 150,
                    // Bottom 250 gives 50+30=80 against 150+130=280, so the top gap is used; a tie
                    // goes to the bottom.
                    double distToTop;
                    double distToBottom;
                    distToTop = Math.Abs(currentPoint.Y - blockingModule.BlockingRect.Top) + Math.Abs(remotePoint.Y - blockingModule.BlockingRect.Top);
                    distToBottom = Math.Abs(currentPoint.Y - blockingModule.BlockingRect.Bottom) + Math.Abs(remotePoint.Y - blockingModule.BlockingRect.Bottom);
                    if (distToTop < distToBottom)
                        currentPoint.Y = blockingModule.BlockingRect.AddTop();
                    else
                        currentPoint.Y = blockingModule.BlockingRect.AddBottom();
                    this.ComputedPoints.Add(currentPoint);

                    blockingModule = null;
                }

                // Same stop test as the horizontal leg, switching back to a horizontal leg while
                // the points differ.
                if (currentPoint != remotePoint)
                    RouteNextSegment(ROUTE_DIRECTION.ROUTE_X, blockingModule);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, which must match a public property for
        /// bindings to update; nothing happens when no handler is subscribed.
        /// </summary>
        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

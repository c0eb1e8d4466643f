/*
 * Keeps one cross-subgraph connection in step with its two ports and turns their absolute
 * positions into an orthogonal polyline. Ports are attached through the SourcePort and RemotePort
 * setters. Each setter copies the endpoint IDs from its port, registers the connection in that
 * port's AttachedSubGraphConnections and subscribes to AbsoluteLocationUpdated. A location event
 * stores the new point and asks the parent use case to reroute its connections. RouteConnection
 * fills ComputedPoints, and RouteFinalize freezes that collection and publishes it as Points. The
 * IDs are kept apart from the ports, so a connection whose ports were not found still carries its
 * endpoints.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.Utility;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// A connection from an output port of a module in one subgraph to an input port of a module
    /// in another subgraph. It is drawn on the use case canvas, so it works with the absolute port
    /// locations, where ModuleConnectionViewModel works with locations relative to its subgraph.
    /// </summary>
    public class SubGraphConnectionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Distance kept between a route and the subgraph it leaves or enters.
        /// </summary>
        private const double ROUTE_GAP = 10.0;

        /// <summary>
        /// Both stay null when the first constructor cannot resolve both ends.
        /// </summary>
        private PortViewModel _sourcePort = null;
        private PortViewModel _remotePort = null;

        /// <summary>
        /// Starts at -1. The ZIndex setter raises PropertyChanged only for a different value.
        /// </summary>
        private int _zIndex = -1;
        private bool _isSelected = false;
        /// <summary>
        /// Cached copies of the ports' AbsoluteLocation. They are taken when a port is attached and
        /// refreshed by its AbsoluteLocationUpdated event, and routing reads these rather than the
        /// ports.
        /// </summary>
        private Point _sourcePortAbsoluteLocation;
        private Point _remotePortAbsoluteLocation;

        /// <summary>
        /// Points is what bindings see; ComputedPoints is the working route and replaces Points
        /// only in RouteFinalize.
        /// </summary>
        private PointCollection _points;
        private PointCollection _computedPoints;

        private UsecaseDataViewModel _usecaseDataViewModel;

        /// <summary>
        /// Endpoint IDs come from the host data or, once a port is attached, from that port's
        /// module and subgraph, so they remain set when a port lookup fails.
        /// </summary>
        private uint _subGraphId;
        private uint _moduleId;
        private ushort _instanceId;
        private ushort _portId;

        private uint _remoteSubGraphId;
        private uint _remoteModuleId;
        private ushort _remoteInstanceId;
        private ushort _remotePortId;

        /// <summary>
        /// Builds the connection from the host's data. The ports are looked up in the two named
        /// subgraphs; if either end is missing, both stay null and only the IDs are kept.
        /// </summary>
        public SubGraphConnectionViewModel(ISubGraphConnectionInfo connectionInfo, UsecaseDataViewModel usecaseDataViewModel)
        {
            _usecaseDataViewModel = usecaseDataViewModel;

            _subGraphId = connectionInfo.SubGraphId;
            _moduleId = connectionInfo.ModuleId;
            _instanceId = connectionInfo.InstanceId;
            _portId = connectionInfo.PortId;

            _remoteSubGraphId = connectionInfo.RemoteSubGraphId;
            _remoteModuleId = connectionInfo.RemoteModuleId;
            _remoteInstanceId = connectionInfo.RemoteInstanceId;
            _remotePortId = connectionInfo.RemotePortId;

            // A module is found by subgraph, module ID and instance. The source must be an output
            // port and the remote an input port, so a matching port ID on the wrong side counts as
            // missing.
            ModuleViewModel localModuleVM = FindModule(connectionInfo.SubGraphId, connectionInfo.ModuleId, connectionInfo.InstanceId);
            ModuleViewModel remoteModuleVM = FindModule(connectionInfo.RemoteSubGraphId, connectionInfo.RemoteModuleId, connectionInfo.RemoteInstanceId);

            if (localModuleVM != null && remoteModuleVM != null)
            {
                PortViewModel sourcePort = localModuleVM.OutputPorts.FirstOrDefault(port => port.PortId == connectionInfo.PortId);
                PortViewModel remotePort = remoteModuleVM.InputPorts.FirstOrDefault(port => port.PortId == connectionInfo.RemotePortId);

                // Both ports are attached together or not at all, so the connection never listens
                // to only one end.
                if (sourcePort != null && remotePort != null)
                {
                    this.SourcePort = sourcePort;
                    this.RemotePort = remotePort;
                }
            }
        }

        /// <summary>
        /// Builds a new connection between an output port and an input port; the IDs are taken
        /// from the ports.
        /// </summary>
        public SubGraphConnectionViewModel(PortViewModel sourcePort, PortViewModel remotePort, UsecaseDataViewModel usecaseDataViewModel)
        {
            _usecaseDataViewModel = usecaseDataViewModel;
            this.SourcePort = sourcePort;
            this.RemotePort = remotePort;
        }

        #region Public Properties

        public uint SubGraphId
        {
            get { return _subGraphId; }
        }

        public uint ModuleId
        {
            get { return _moduleId; }
        }

        public ushort InstanceId
        {
            get { return _instanceId; }
            set { _instanceId = value; }
        }

        public ushort PortId
        {
            get { return _portId; }
        }

        public uint RemoteSubGraphId
        {
            get { return _remoteSubGraphId; }
        }

        public uint RemoteModuleId
        {
            get { return _remoteModuleId; }
        }

        public ushort RemoteInstanceId
        {
            get { return _remoteInstanceId; }
            set { _remoteInstanceId = value; }
        }

        public ushort RemotePortId
        {
            get { return _remotePortId; }
        }

        public UsecaseDataViewModel ParentUsecaseViewModel
        {
            get { return _usecaseDataViewModel; }
        }

        public int ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (_zIndex == value)
                    return;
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
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public PortViewModel SourcePort
        {
            get { return _sourcePort; }
            set
            {
                // Without this check, assigning the same port again would add this connection to
                // the port's list a second time.
                if (_sourcePort == value)
                    return;

                // Detaches from the previous port first. Removing a newly built delegate works
                // because delegates made from the same method and target compare equal.
                if (_sourcePort != null)
                {
                    _sourcePort.AttachedSubGraphConnections.Remove(this);
                    _sourcePort.AbsoluteLocationUpdated -= new EventHandler<EventArgs>(sourcePort_AbsoluteLocationUpdated);
                }

                _sourcePort = value;
                if (_sourcePort != null)
                {
                    // The IDs always follow the attached port, overwriting any IDs the constructor
                    // stored.
                    _subGraphId = _sourcePort.ParentModule.ParentSubGraphDataViewModel.SubGraphId;
                    _moduleId = _sourcePort.ParentModule.ModuleId;
                    _instanceId = _sourcePort.ParentModule.InstanceId;
                    _portId = _sourcePort.PortId;

                    _sourcePort.AttachedSubGraphConnections.Add(this);
                    _sourcePort.AbsoluteLocationUpdated += new EventHandler<EventArgs>(sourcePort_AbsoluteLocationUpdated);
                    // Written to the field rather than the property, so attaching a port does not
                    // reroute the use case.
                    _sourcePortAbsoluteLocation = _sourcePort.AbsoluteLocation;
                }

                RaisePropertyChanged("SourcePort");
            }
        }

        public PortViewModel RemotePort
        {
            get { return _remotePort; }
            set
            {
                if (_remotePort == value)
                    return;

                if (_remotePort != null)
                {
                    _remotePort.AttachedSubGraphConnections.Remove(this);
                    _remotePort.AbsoluteLocationUpdated -= new EventHandler<EventArgs>(remotePort_AbsoluteLocationUpdated);
                }

                _remotePort = value;
                if (_remotePort != null)
                {
                    _remoteSubGraphId = _remotePort.ParentModule.ParentSubGraphDataViewModel.SubGraphId;
                    _remoteModuleId = _remotePort.ParentModule.ModuleId;
                    _remoteInstanceId = _remotePort.ParentModule.InstanceId;
                    _remotePortId = _remotePort.PortId;

                    _remotePort.AttachedSubGraphConnections.Add(this);
                    _remotePort.AbsoluteLocationUpdated += new EventHandler<EventArgs>(remotePort_AbsoluteLocationUpdated);
                    _remotePortAbsoluteLocation = _remotePort.AbsoluteLocation;
                }

                RaisePropertyChanged("RemotePort");
            }
        }

        /// <summary>
        /// A new location reroutes every connection of the use case, as a moved module connection
        /// does.
        /// </summary>
        public Point SourcePortAbsoluteLocation
        {
            get { return _sourcePortAbsoluteLocation; }
            set
            {
                // Rerouting runs on every assignment, even of an unchanged point, and before
                // PropertyChanged is raised.
                _sourcePortAbsoluteLocation = value;
                ParentUsecaseViewModel.RouteConnections();
                RaisePropertyChanged("SourcePortAbsoluteLocation");
            }
        }

        public Point RemotePortAbsoluteLocation
        {
            get { return _remotePortAbsoluteLocation; }
            set
            {
                _remotePortAbsoluteLocation = value;
                ParentUsecaseViewModel.RouteConnections();
                RaisePropertyChanged("RemotePortAbsoluteLocation");
            }
        }

        public PointCollection Points
        {
            get { return _points; }
            private set
            {
                _points = value;
                RaisePropertyChanged("Points");
            }
        }

        public PointCollection ComputedPoints
        {
            get { return _computedPoints; }
            private set
            {
                _computedPoints = value;
                RaisePropertyChanged("ComputedPoints");
            }
        }

        private void sourcePort_AbsoluteLocationUpdated(object sender, EventArgs e)
        {
            // Reads the position back from the port, because the event arguments carry none.
            this.SourcePortAbsoluteLocation = this.SourcePort.AbsoluteLocation;
        }

        private void remotePort_AbsoluteLocationUpdated(object sender, EventArgs e)
        {
            this.RemotePortAbsoluteLocation = this.RemotePort.AbsoluteLocation;
        }

        #endregion

        #region Route Connection

        /// <summary>
        /// Computes an orthogonal route: out of the source port's subgraph in the stream
        /// direction, then along Y, then into the remote port's subgraph from the opposite side.
        /// The result stays in ComputedPoints until RouteFinalize.
        /// </summary>
        public void RouteConnection()
        {
            // A new collection is built on every call, since the previous one may already be
            // frozen by RouteFinalize.
            this.ComputedPoints = new PointCollection();
            Point source = this.SourcePortAbsoluteLocation;
            Point remote = this.RemotePortAbsoluteLocation;
            this.ComputedPoints.Add(source);

            // Without both ports the route is just the straight segment from source to remote.
            if (_sourcePort != null && _remotePort != null)
            {
                // Any stream direction other than LEFT_TO_RIGHT routes right to left.
                bool streamRight = (ParentUsecaseViewModel._streamDirection == STREAM_DIRECTION.LEFT_TO_RIGHT);
                SubGraphDataViewModel sourceSubGraph = _sourcePort.ParentModule.ParentSubGraphDataViewModel;
                SubGraphDataViewModel remoteSubGraph = _remotePort.ParentModule.ParentSubGraphDataViewModel;

                // The X just outside the source subgraph on its output side, and outside the
                // remote subgraph on its input side.
                double exitX = streamRight ? sourceSubGraph.X + sourceSubGraph.Size.Width + ROUTE_GAP
                                           : sourceSubGraph.X - ROUTE_GAP;
                double entryX = streamRight ? remoteSubGraph.X - ROUTE_GAP
                                            : remoteSubGraph.X + remoteSubGraph.Size.Width + ROUTE_GAP;

                // Example with LEFT_TO_RIGHT: a source subgraph at X 100 and width 200 gives exitX
                // 310, and a remote subgraph at X 400 gives entryX 390. As 310 <= 390, the route
                // bends at midX 350. With the remote subgraph at X 50 and width 100, entryX is 40
                // and the route goes around below.
                if ((streamRight && exitX <= entryX) || (!streamRight && exitX >= entryX))
                {
                    // The remote subgraph lies ahead: one vertical segment halfway between them.
                    double midX = (exitX + entryX) / 2;
                    this.ComputedPoints.Add(new Point(midX, source.Y));
                    this.ComputedPoints.Add(new Point(midX, remote.Y));
                }
                else
                {
                    // The remote subgraph lies behind: go around below both subgraphs.
                    double belowY = Math.Max(sourceSubGraph.Y + sourceSubGraph.Size.Height,
                                             remoteSubGraph.Y + remoteSubGraph.Size.Height) + ROUTE_GAP;
                    // Four corners: out to exitX, to ROUTE_GAP below the lower of the two subgraph
                    // bottoms, across to entryX, then to the remote port's Y.
                    this.ComputedPoints.Add(new Point(exitX, source.Y));
                    this.ComputedPoints.Add(new Point(exitX, belowY));
                    this.ComputedPoints.Add(new Point(entryX, belowY));
                    this.ComputedPoints.Add(new Point(entryX, remote.Y));
                }
            }

            this.ComputedPoints.Add(remote);
            GraphAlgorithms.RemoveRedundantPoints(this.ComputedPoints);
        }

        /// <summary>
        /// Must run after RouteConnection; the frozen route is what Points exposes.
        /// </summary>
        public void RouteFinalize()
        {
            // Freezing makes the collection read-only, so the published Points cannot change
            // afterwards; the next RouteConnection builds a new one.
            this.ComputedPoints.Freeze();
            this.Points = this.ComputedPoints;
        }

        #endregion

        private ModuleViewModel FindModule(uint subGraphId, uint moduleId, ushort instanceId)
        {
            // Gives null when no subgraph of the use case has the ID; if IDs repeat, the first
            // match wins.
            SubGraphDataViewModel subGraph = _usecaseDataViewModel.SubGraphDataViewModelsList.FirstOrDefault(item => item.SubGraphId == subGraphId);
            if (subGraph == null)
            {
                return null;
            }
            return subGraph.FindModule(moduleId, instanceId);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

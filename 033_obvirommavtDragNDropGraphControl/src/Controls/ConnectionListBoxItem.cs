using System;
using System.Windows;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// This is a list box item for a connection between nodes
    /// </summary> 
    public class ConnectionListBoxItem : ListBoxItem, IConnection
    {
        /// <summary>
        /// Holds the owning sub graph, when there is one. OnMouseDown consults it before
        /// ParentGraphControl.
        /// </summary>
        internal static readonly DependencyProperty ParentSubGraphControlProperty =
                      DependencyProperty.Register("ParentSubGraphControl",
                                                   typeof(SubGraphControl),
                                                   typeof(ConnectionListBoxItem));

        /// <summary>
        /// Holds the owning graph. OnKeyDown reads it directly when Delete is pressed, so it must
        /// be set before the item can take keyboard focus.
        /// </summary>
        internal static readonly DependencyProperty ParentGraphControlProperty =
                      DependencyProperty.Register("ParentGraphControl",
                                                   typeof(GraphControl),
                                                   typeof(ConnectionListBoxItem));

        /// <summary>
        /// The same geometry properties as Connection, registered separately on this item type. A
        /// template can bind a Connection to them.
        /// </summary>
        public static readonly DependencyProperty X1Property;

        public static readonly DependencyProperty Y1Property;

        public static readonly DependencyProperty X2Property;

        public static readonly DependencyProperty Y2Property;

        public static readonly DependencyProperty ArrowWidthProperty;

        public static readonly DependencyProperty ArrowHeightProperty;

        public static readonly DependencyProperty LengthProperty;

        public static readonly DependencyProperty BreadthProperty;

        public static readonly DependencyProperty YWidthProperty;

        public static readonly DependencyProperty XStepLengthProperty;

        public static readonly DependencyProperty YStepLengthProperty;

        private INode _sourceNode;
        private IPort _sourcePort;
        private INode _destinationNode;
        private IPort _destinationPort;

        internal SubGraphControl ParentSubGraphControl
        {
            get
            {
                return (SubGraphControl)GetValue(ParentSubGraphControlProperty);
            }
            set
            {
                SetValue(ParentSubGraphControlProperty, value);
            }
        }

        internal GraphControl ParentGraphControl
        {
            get
            {
                return (GraphControl)GetValue(ParentGraphControlProperty);
            }
            set
            {
                SetValue(ParentGraphControlProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the X1 property.
        /// </summary>
        /// <value>The X1 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double X1
        {
            get
            {
                return (double)GetValue(X1Property);
            }
            set
            {
                SetValue(X1Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y1 property.
        /// </summary>
        /// <value>The Y1 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Y1
        {
            get
            {
                return (double)GetValue(Y1Property);
            }
            set
            {
                SetValue(Y1Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the X2 property.
        /// </summary>
        /// <value>The X2 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double X2
        {
            get
            {
                return (double)GetValue(X2Property);
            }
            set
            {
                SetValue(X2Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y2 property.
        /// </summary>
        /// <value>The Y2 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Y2
        {
            get
            {
                return (double)GetValue(Y2Property);
            }
            set
            {
                SetValue(Y2Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the XStepLength property.
        /// </summary>
        /// <value>The XStepLength property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double XStepLength
        {
            get
            {
                return (double)GetValue(XStepLengthProperty);
            }
            set
            {
                SetValue(XStepLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the YStepLength property.
        /// </summary>
        /// <value>The YStepLength property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double YStepLength
        {
            get
            {
                return (double)GetValue(YStepLengthProperty);
            }
            set
            {
                SetValue(YStepLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ArrowWidth property.
        /// </summary>
        /// <value>The ArrowWidth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double ArrowWidth
        {
            get
            {
                return (double)GetValue(ArrowWidthProperty);
            }
            set
            {
                SetValue(ArrowWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ArrowHeight property.
        /// </summary>
        /// <value>The ArrowHeight property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double ArrowHeight
        {
            get
            {
                return (double)GetValue(ArrowHeightProperty);
            }
            set
            {
                SetValue(ArrowHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Length property.
        /// </summary>
        /// <value>The Length property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Length
        {
            get
            {
                return (double)GetValue(LengthProperty);
            }
            set
            {
                SetValue(LengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Breadth property.
        /// </summary>
        /// <value>The Breadth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Breadth
        {
            get
            {
                return (double)GetValue(BreadthProperty);
            }
            set
            {
                SetValue(BreadthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the YWidth property.
        /// </summary>
        /// <value>The YWidth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double YWidth
        {
            get
            {
                return (double)GetValue(YWidthProperty);
            }
            set
            {
                SetValue(YWidthProperty, value);
            }
        }

        /// <summary>
        /// Occurs when a connection's port location gets updated due to some node
        /// movement acitivty.
        /// </summary>
        public event ConnectionPortLocationUpdatedDelegate OnConnectionPortLocationUpdated;

        /// <summary>
        /// Occurs when a connection request has been made to delete this connection.
        /// </summary>
        public event EventHandler<DeleteConnectionEventArgs> OnDeleteConnectionRequested;

        /// <summary>
        /// Registers the geometry properties with defaults of 0, flagged to re-measure and
        /// re-render. It also points the default style lookup at this type.
        /// </summary>
        static ConnectionListBoxItem()
        {
            X1Property = System.Windows.DependencyProperty.Register("X1", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            Y1Property = System.Windows.DependencyProperty.Register("Y1", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            X2Property = System.Windows.DependencyProperty.Register("X2", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            Y2Property = System.Windows.DependencyProperty.Register("Y2", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            ArrowWidthProperty = System.Windows.DependencyProperty.Register("ArrowWidth", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            ArrowHeightProperty = System.Windows.DependencyProperty.Register("ArrowHeight", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            LengthProperty = System.Windows.DependencyProperty.Register("Length", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            BreadthProperty = System.Windows.DependencyProperty.Register("Breadth", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            YWidthProperty = System.Windows.DependencyProperty.Register("YWidth", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            XStepLengthProperty = System.Windows.DependencyProperty.Register("XStepLength", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            YStepLengthProperty = System.Windows.DependencyProperty.Register("YStepLength", typeof(double), typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionListBoxItem), new FrameworkPropertyMetadata(typeof(ConnectionListBoxItem)));
        }

        /// <summary>
        /// Gets the source node for the connection.
        /// </summary>
        /// <value>The source node for the connection.</value>
        public INode SourceNode
        {
            get
            {
                return _sourceNode;
            }
        }

        /// <summary>
        /// Gets the source port on the source node for the connection.
        /// </summary>
        /// <value>The source port on the source node for the connection.</value>
        public IPort SourcePort
        {
            get
            {
                return _sourcePort;
            }
        }

        /// <summary>
        /// Gets the destination node for the connection.
        /// </summary>
        /// <value>The destination node for the connection.</value>
        public INode DestinationNode
        {
            get
            {
                return _destinationNode;
            }
        }

        /// <summary>
        /// Gets the destination port on the destination node for the connection.
        /// </summary>
        /// <value>The destination port on the destination node for the connection.</value>
        public IPort DestinationPort
        {
            get
            {
                return _destinationPort;
            }
        }

        /// <summary>
        /// Sets the same 5 x 5 default arrow head as Connection.
        /// </summary>
        public ConnectionListBoxItem()
        {
            ArrowHeight = 5;
            ArrowWidth = 5;
        }

        /// <summary>
        /// Creates a connection from a source node to a destination node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        /// <param name="sourcePort">The source port on the source node.</param>
        /// <param name="destinationNode">The destination node.</param>
        /// <param name="destinationPort">The destination port on the destination node.</param>
        public ConnectionListBoxItem(INode sourceNode,
                     IPort sourcePort,
                     INode destinationNode,
                     IPort destinationPort): this()
        {
            // Both ports keep a reference to this item through their event handlers. Either port
            // moving raises OnConnectionPortLocationUpdated.
            _sourceNode = sourceNode;
            _sourcePort = sourcePort;
            // A null sourcePort or destinationPort throws here. A null node throws a few lines
            // later, when its AutomationId is read.
            _sourcePort.OnPortLocationUpdated += new PortLocationUpdatedDelegate(_sourcePort_OnPortLocationUpdated);
            _destinationNode = destinationNode;
            _destinationPort = destinationPort;
            _destinationPort.OnPortLocationUpdated += new PortLocationUpdatedDelegate(_destinationPort_OnPortLocationUpdated);

            //set the automation id
            AutomationProperties.SetAutomationId(this, sourceNode.AutomationId + "_" + destinationNode.AutomationId);
        }

        /// <summary>
        /// Selects the connection when selection is enabled on the parent graph
        /// and shows the context menu on a right click when the graph is editable.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Selection and the menu depend on the nearest parent only. A sub graph, when present,
            // decides, and the outer graph is ignored.
            base.OnMouseDown(e);
            if (ParentSubGraphControl != null)
            {
                // if selection is enabled, select this connection
                if (ParentSubGraphControl.IsSelectionEnabled)
                {
                    this.Focus();
                    IsSelected = true;
                    // if editable and right button down display the context menu
                    if (ParentSubGraphControl.IsGraphEditable &&
                        e.ChangedButton == MouseButton.Right)
                    {
                        RightMouseButtonDownLogic();
                    }
                }
            }
            else if (ParentGraphControl != null)
            {
                if (ParentGraphControl.IsSelectionEnabled)
                {
                    this.Focus();
                    IsSelected = true;
                    if (ParentGraphControl.IsGraphEditable &&
                       e.ChangedButton == MouseButton.Right)
                    {
                        RightMouseButtonDownLogic();
                    }
                }
            }
            //mark the event as handled so that any superceding actions such as node movement
            //do not happen
            e.Handled = true;
        }

        /// <summary>
        /// Requests deletion of the connection when the Delete key is pressed
        /// and the parent graph is editable.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Delete is acted on. The request is raised only when someone is subscribed and
            // the graph is editable. The sender is null here, and DeletePermitted carries
            // IsGraphEditable, which is true on this path.
            base.OnKeyDown(e);
            switch (e.Key)
            {
                case Key.Delete:
                    {
                        if (OnDeleteConnectionRequested != null && ParentGraphControl.IsGraphEditable)
                        {
                            OnDeleteConnectionRequested(null, new DeleteConnectionEventArgs(this) { DeletePermitted = ParentGraphControl.IsGraphEditable });
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// if editable and right button down display the context menu
        /// </summary>
        private void RightMouseButtonDownLogic()
        {
            // define the context menu for context menu
            Style menuItemStyle = (Style)FindResource("QMenuItem");
            Style contextMenuStyle = (Style)FindResource("MenuContextMenu");
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Style = contextMenuStyle;
            MenuItem menuItem;
            menuItem = new MenuItem();
            menuItem.Header = "Delete Connection";
            menuItem.Click += new RoutedEventHandler(DeleteConnectionMenuItem_Click);
            menuItem.Style = menuItemStyle;
            contextMenu.Items.Add(menuItem);
            ContextMenu = contextMenu;
            ContextMenu.PlacementTarget = this;
            ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Both port handlers forward the item itself rather than the port, so a listener re-reads
        /// both ends from the connection.
        /// </summary>
        void _sourcePort_OnPortLocationUpdated(IPort portReference)
        {
            if (OnConnectionPortLocationUpdated != null)
            {
                OnConnectionPortLocationUpdated(this);
            }
        }

        void _destinationPort_OnPortLocationUpdated(IPort portReference)
        {
            if (OnConnectionPortLocationUpdated != null)
            {
                OnConnectionPortLocationUpdated(this);
            }
        }

        /// <summary>
        /// The menu path passes this item as sender and sets DeletePermitted to false. The Delete
        /// key path instead sets it from IsGraphEditable, so listeners can tell the two apart.
        /// </summary>
        private void DeleteConnectionMenuItem_Click(object sender,
            RoutedEventArgs e)
        {
            // raise the event to delete the connection
            if (OnDeleteConnectionRequested != null)
            {
                OnDeleteConnectionRequested(this,new DeleteConnectionEventArgs(this) { DeletePermitted = false });
            }
        }
    }
}

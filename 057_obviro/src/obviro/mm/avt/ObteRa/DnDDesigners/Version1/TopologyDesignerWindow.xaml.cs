namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    using System;
    using System.Windows;
    
    using QC.WPF.Controls;

    /// <summary>
    /// Interaction logic for TopologyDesignerWindow.xaml
    /// </summary>
    public partial class TopologyDesignerWindow : QWindow, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// All three child controls are created once and reused. Switching views only swaps
        /// CurrentContentControl.Content, so each control keeps its subscriptions.
        /// </summary>
        private TopologyDesignerControl _topologyDesignerControl;

        private TopologyAdderControl _topologyAdderControl;

        private TopologyEditorControl _topologyEditorControl;
        #endregion Private Variables
    
        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TopologyDesignerWindow"/> class.
        /// </summary>
        public TopologyDesignerWindow(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();

            // Each child gets the same controller, so all three views work on one shared set of
            // topologies.
            _topologyDesignerControl = new TopologyDesignerControl(topologyDesignerController);
            _topologyDesignerControl.OnAddTopologyRequested += new EventHandler(TopologyDesignerControl_OnAddTopologyRequested);
            _topologyDesignerControl.OnEditTopologyRequested += new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditTopologyRequested);
            _topologyDesignerControl.OnEditUnusedTopologyRequested += new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditUnusedTopologyRequested);

            _topologyAdderControl = new TopologyAdderControl(topologyDesignerController);
            _topologyAdderControl.OnTopologyAdded += new EventHandler<TopologyAddedEventArgs>(TopologyAdderControl_OnTopologyAdded);
            _topologyAdderControl.OnUnusedTopologyModified += new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderControl_OnUnusedTopologyModified);
            _topologyAdderControl.OnTopologyAdditionCancelled += new EventHandler(TopologyAdderControl_OnTopologyAdditionCancelled);

            _topologyEditorControl = new TopologyEditorControl(topologyDesignerController);
            _topologyEditorControl.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(TopologyEditorControl_OnTopologyModified);
            _topologyEditorControl.OnTopologyModificationCancelled += new EventHandler(TopologyEditorControl_OnTopologyModificationCancelled);

            CurrentContentControl.Content = _topologyDesignerControl;
        }
        #endregion Public Constructor

        #region EventHandlers
        /// <summary>
        /// Topology Designer Control object OnAddTopologyRequested event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyDesignerControl_OnAddTopologyRequested(object sender, EventArgs e)
        {
            // A null definition asks the adder for a new topology. The refresh runs before the
            // control is shown so stale content is never displayed.
            _topologyAdderControl.RefreshContent(null);
            CurrentContentControl.Content = _topologyAdderControl;
        }

        /// <summary>
        /// Topology Adder Control object OnTopologyAdded event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyAdderControl_OnTopologyAdded(object sender, TopologyAddedEventArgs e)
        {
            // Returns to the designer view first, even when the definition is null. A null
            // definition adds nothing.
            CurrentContentControl.Content = _topologyDesignerControl;
            if (e.TopologyDefinition != null)
            {
                _topologyDesignerControl.AddTopologyToDefinitions(e.TopologyDefinition);
            }
        }

        /// <summary>
        /// Topology Designer Control object OnEditUnusedTopologyRequested event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyDesignerControl_OnEditUnusedTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            // The same adder control is used for unused topologies, seeded with the topology to
            // change instead of null.
            _topologyAdderControl.RefreshContent(e.TopologyDefinition);
            CurrentContentControl.Content = _topologyAdderControl;
        }

        /// <summary>
        /// Topology Adder Control object OnUnusedTopologyModified event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyAdderControl_OnUnusedTopologyModified(object sender, UnusedTopologyModifiedEventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;

            // Replaces only when both old and new definitions are present. Otherwise the view just
            // switches back.
            if ((e.OldTopologyDefinition != null) && (e.NewTopologyDefinition != null))
            {
                _topologyDesignerControl.ReplaceTopologyDefinition(e.OldTopologyDefinition, e.NewTopologyDefinition);
            }
        }

        /// <summary>
        /// Topology Adder Control object OnTopologyAdditionCancelled event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyAdderControl_OnTopologyAdditionCancelled(object sender, EventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
        }
        /// <summary>
        /// Topology Designer Control object OnEditTopologyRequested event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyDesignerControl_OnEditTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            // The area type travels with the definition so the finished edit is written back to
            // the same area.
            _topologyEditorControl.RefreshContent(e.TopologyDefinition, e.AreaType);
            CurrentContentControl.Content = _topologyEditorControl;
        }

        /// <summary>
        /// Topology Editor Control object OnTopologyModified event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyEditorControl_OnTopologyModified(object sender, TopologyModifiedEventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
            if (e.TopologyDefinition != null)
            {
                // A null definition switches views without changing the stored topologies.
                _topologyDesignerControl.EditTopologyDefinition(e.TopologyDefinition, e.AreaType);
            }
        }

        /// <summary>
        /// Topology Editor Control object OnTopologyModificationCancelled event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyEditorControl_OnTopologyModificationCancelled(object sender, EventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
        }

        /// <summary>
        /// Close Click event handler.
        /// </summary>
        /// <param name="sender">Menu Item object that has triggered the click event.</param>
        /// <param name="e">Event Args.</param>
        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Detaches every handler added in the constructor before disposing each child. Close does
        /// not call this, so the owner must call it.
        /// </summary>
        public void Dispose()
        {
            _topologyDesignerControl.OnAddTopologyRequested -= new EventHandler(TopologyDesignerControl_OnAddTopologyRequested);
            _topologyDesignerControl.OnEditTopologyRequested -= new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditTopologyRequested);
            _topologyDesignerControl.OnEditUnusedTopologyRequested -= new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditUnusedTopologyRequested);
            _topologyDesignerControl.Dispose();

            _topologyAdderControl.OnTopologyAdded -= new EventHandler<TopologyAddedEventArgs>(TopologyAdderControl_OnTopologyAdded);
            _topologyAdderControl.OnUnusedTopologyModified -= new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderControl_OnUnusedTopologyModified);
            _topologyAdderControl.OnTopologyAdditionCancelled -= new EventHandler(TopologyAdderControl_OnTopologyAdditionCancelled);
            _topologyAdderControl.Dispose();

            _topologyEditorControl.OnTopologyModified -= new EventHandler<TopologyModifiedEventArgs>(TopologyEditorControl_OnTopologyModified);
            _topologyEditorControl.OnTopologyModificationCancelled -= new EventHandler(TopologyEditorControl_OnTopologyModificationCancelled);
            _topologyEditorControl.Dispose();
        }
        #endregion IDisposable Members
    }
}

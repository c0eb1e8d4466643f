namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using obviro.mm.avt.DragNDropGraphControl.Utility;
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

    /// <summary>
    /// Interaction logic for TopologyEditorControl.xaml
    /// </summary>
    public partial class TopologyEditorControl : UserControl, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// Minimum pointer travel before a press on the module list becomes a drag. It is measured
        /// in device-independent units relative to this control. A plain click moves 0 and never
        /// starts a drag.
        /// </summary>
        private const double DRAG_THRESHOLD = 1;

        /// <summary>
        /// Mouse coordinate with respect to topology editor control
        /// </summary>
        private Point _lastMousePoint;

        /// <summary>
        /// Kept so the mouse-move handler can ask for the disabled module IDs at drag time.
        /// </summary>
        private ITopologyDesignerController _topologyDesignerController;

        private TopologyEditorControlViewModel _topologyEditorCtrlViewModel;
        #endregion Private Variables

        #region Public Events
        /// <summary>
        /// Occurs when a topology is modified
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnTopologyModified;

        /// <summary>
        /// Occurs when the topology modification is cancelled
        /// </summary>
        public event EventHandler OnTopologyModificationCancelled;
        #endregion Public Events

        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TopologyEditorControl"/> class.
        /// </summary>
        /// <param name="topologyDesignerController">The topology designer controller.</param>
        public TopologyEditorControl(ITopologyDesignerController topologyDesignerController)
        {
            // Must run first so the named columns and the list exist before the view model is
            // attached and the bindings resolve.
            InitializeComponent();

            _topologyDesignerController = topologyDesignerController;
            _topologyEditorCtrlViewModel = new TopologyEditorControlViewModel(topologyDesignerController);
            // The view model's events are re-raised by this control, so the hosting window
            // subscribes only to the control.
            _topologyEditorCtrlViewModel.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyModified);
            _topologyEditorCtrlViewModel.OnTopologyModificationCancelled += new EventHandler(TopologyAdderCtrlViewModel_OnTopologyModificationCancelled);
            _topologyEditorCtrlViewModel.OnShowModuleInfoRequested += new EventHandler(TopologyEditorCtrlViewModel_OnShowModuleInfoRequested);
            // Set after the subscriptions, so the list binding to DraggableModuleViewModelsList
            // resolves against a fully wired view model.
            DataContext = _topologyEditorCtrlViewModel;
        }
        #endregion Public Constructor

        #region IDisposable Members

        /// <summary>
        /// Detaches the three handlers added in the constructor, then disposes the view model.
        /// Removing with a new delegate works because delegates to the same method and target
        /// compare equal.
        /// </summary>
        public void Dispose()
        {
            _topologyEditorCtrlViewModel.OnShowModuleInfoRequested -= new EventHandler(TopologyEditorCtrlViewModel_OnShowModuleInfoRequested);
            _topologyEditorCtrlViewModel.OnTopologyModificationCancelled -= new EventHandler(TopologyAdderCtrlViewModel_OnTopologyModificationCancelled);
            _topologyEditorCtrlViewModel.OnTopologyModified -= new EventHandler<TopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyModified);
            _topologyEditorCtrlViewModel.Dispose();
        }

        #endregion IDisposable Members

        /// <summary>
        /// Sets the topology definition.
        /// </summary>
        /// <param name="topologyDefinition">The topology definition.</param>
        public void RefreshContent(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            // Resets the view model for the given topology and area, then always closes the info
            // panel, so each edit session starts with the panel hidden.
            if (_topologyEditorCtrlViewModel != null)
            {
                _topologyEditorCtrlViewModel.ResetViewModel(topologyDefinition, areaType);
            }

            // Close the info panel
            InfoPanel_CloseEvent(null, null);
        }

        #region EventHandlers
        /// <summary>
        /// Topology Adder Control View model object OnTopologyModified event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyAdderCtrlViewModel_OnTopologyModified(object sender, TopologyModifiedEventArgs e)
        {
            // Raised only when someone has subscribed. The sender becomes this control rather than
            // the view model.
            if (OnTopologyModified != null)
            {
                OnTopologyModified(this, e);
            }
        }

        /// <summary>
        /// Topology Adder Control View model object OnTopologyModificationCancelled event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event Args.</param>
        private void TopologyAdderCtrlViewModel_OnTopologyModificationCancelled(object sender, EventArgs e)
        {
            // Same forwarding as the modified event. The sender becomes this control.
            if (OnTopologyModificationCancelled != null)
            {
                OnTopologyModificationCancelled(this, e);
            }
        }

        /// <summary>
        /// Handles the OnShowModuleInfoRequested event of the TopologyEditorCtrlViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void TopologyEditorCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            // Reuses the toolbar click handler with null arguments, which that handler never
            // reads.
            OpenInfoToolbarItem_Click(null, null);
        }

        /// <summary>
        /// SearchTextBox (search text box)'s Search event handler.
        /// </summary>
        /// <param name="sender">SearchTextBox object that has triggered the event.</param>
        /// <param name="e">Event Args.</param>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            // Only a TextBox sender is handled. Any other sender returns without changing
            // visibility.
            TextBox searchTextBox = sender as TextBox;
            if (searchTextBox == null)
            {
                return;
            }

            // Text to be searched for
            string searchText = searchTextBox.Text.ToLower();

            if (_topologyEditorCtrlViewModel == null)
            {
                return;
            }

            // Update visibility of module buttons accordingly
            if (!string.IsNullOrEmpty(searchText))
            {
                // A module stays visible if the lowered search text is contained in either the
                // lowered module name or the string form of its ID.
                foreach (DraggableModuleViewModel moduleViewModel in _topologyEditorCtrlViewModel.DraggableModuleViewModelsList)
                {
                    if (moduleViewModel.ModuleName.ToLower().Contains(searchText) || UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleViewModel.ModuleId).Contains(searchText))
                    {
                        moduleViewModel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Convert the search string into module ID and then check if the module is visible
                        try
                        {
                            // Otherwise the search text is parsed as an ID for an exact match.
                            // Text that cannot be parsed throws, and the catch collapses the
                            // module.
                            UInt32 moduleID = UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(searchText);
                            if (moduleID == moduleViewModel.ModuleId)
                            {
                                moduleViewModel.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                moduleViewModel.Visibility = Visibility.Collapsed;
                            }
                        }
                        catch
                        {
                            moduleViewModel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {
                // An empty search shows every module again.
                foreach (DraggableModuleViewModel moduleViewModel in _topologyEditorCtrlViewModel.DraggableModuleViewModelsList)
                {
                    moduleViewModel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is the first point at which the control sits in a window's tree, so the host
            // window is looked up here rather than in the constructor.
            Window hostingWindow = Window.GetWindow(this);
            if (_topologyEditorCtrlViewModel != null)
            {
                _topologyEditorCtrlViewModel.SetWindowHandle(hostingWindow);
            }
        }

        #endregion EventHandlers

        #region Private methods
        /// <summary>
        /// Handles the PreviewMouseLeftButtonDown event of the ModuleList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ModuleList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press position in this control's coordinates. The move handler measures
            // drag distance from it.
            _lastMousePoint = e.GetPosition(this);
        }

        /// <summary>
        /// Handles the PreviewMouseMove event of the ModuleList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void ModuleList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Get the IDs of the disabled modules
            List<UInt32> disabledModuleIdList;
            // Fetched on every mouse move, before the threshold and button checks.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleIdList);
            Point currentMousePoint = e.GetPosition(this);
            Vector diff = currentMousePoint - _lastMousePoint;
            // Example: a press at (10,10) and a move to (10.5,11) give a length of about 1.12,
            // above the threshold of 1, so a drag starts.
            double distance = Math.Abs(diff.Length);

            if (e.LeftButton == MouseButtonState.Pressed && distance > DRAG_THRESHOLD)
            {
                ListBox moduleList = sender as ListBox;
                // OriginalSource may be an inner element of the item's visuals, so this walks up
                // to the owning ListBoxItem. It gets null over blank list space, and then no drag
                // starts.
                ListBoxItem moduleListBoxItem = WpfUtility.FindVisualParentWithType<ListBoxItem>((FrameworkElement)e.OriginalSource);
                if (moduleListBoxItem != null)
                {
                    DraggableModuleViewModel dataContext = (DraggableModuleViewModel)moduleList.ItemContainerGenerator.ItemFromContainer(moduleListBoxItem);
                    string displayName = dataContext.ModuleDefinition.ModuleName;
                    // Falls back to ModuleName when the module has no display name.
                    if ((dataContext.ModuleDefinition != null) && !string.IsNullOrEmpty(dataContext.ModuleDefinition.ModuleDisplayName))
                    {
                        displayName = dataContext.ModuleDefinition.ModuleDisplayName;
                    }

                    bool isEnabled = true;
                    // Disabled modules can still be dragged. The graph node is only marked as not
                    // enabled.
                    if (disabledModuleIdList.Contains(dataContext.ModuleDefinition.ModuleId))
                    {
                        isEnabled = false;
                    }

                    // "DRAG_NODE" is the data format the drop target must request. Only Copy is
                    // offered, so the module stays in the list.
                    DataObject data = new DataObject("DRAG_NODE", GraphUtility.GetGraphNode(new BlockInfo(dataContext.ModuleDefinition), new ModuleSequenceInfo(dataContext.ModuleId, null, null), isEnabled, displayName));
                    // Blocks until the drop completes or is cancelled.
                    DragDrop.DoDragDrop(moduleListBoxItem, data, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Toolbar Item's Open Info Click event handler. (Open information panel when the toolbar item is clicked.)
        /// </summary>
        /// <param name="sender">Toolbar Item object that has triggered the click event.</param>
        /// <param name="e">Event Args.</param>
        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            // Open the Info Panel
            InfoPanelColumn.Width = new GridLength(1, GridUnitType.Auto);
            // Opening sizes the panel column to its content and collapses the button column.
            // Closing does the reverse, so exactly one of the two shows.
            InfoButtonColumn.Width = new GridLength(0);
        }

        /// <summary>
        /// Info Panel's Close event handler. (Close information panel when X button in info panel is closed or when topology is replaced)
        /// </summary>
        /// <param name="sender">Info Panel object that has triggered the Close event or Null if the Close is triggered not because of a Close event.</param>
        /// <param name="e">Event Args.</param>
        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
            // Close the Info Panel
            InfoPanelColumn.Width = new GridLength(0);
            // Also called with null arguments from RefreshContent, so it must not read sender or
            // e.
            InfoButtonColumn.Width = new GridLength(1, GridUnitType.Auto);
        }
        #endregion
    }
}

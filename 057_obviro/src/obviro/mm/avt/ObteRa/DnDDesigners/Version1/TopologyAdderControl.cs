/*
 * Lists draggable modules in a WPF control, filters them by search text, and starts a drag that
 * carries a graph node for each module picked. The constructor builds a view model from the
 * designer controller, sets it as the DataContext and re-raises its add, modify and cancel events
 * with this control as sender. Dispose undoes those subscriptions before disposing the view model.
 * A left-button press stores a point that the next mouse moves measure against to tell a click
 * from a drag. An info panel is shown or hidden by swapping the widths of two grid columns.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.DragNDropGraphControl.Utility;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Interaction logic for TopologyAdderControl.xaml
    /// </summary>
    public partial class TopologyAdderControl : UserControl, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Minimum pointer travel, in the control's coordinate units, that turns a press into a
        /// drag; the travel must be strictly greater than this.
        /// </summary>
        private const double DRAG_THRESHOLD = 1.0;

        /// <summary>
        /// Set on each left-button press and read by the mouse-move handler as the drag origin.
        /// </summary>
        private Point _lastMousePoint;

        /// <summary>
        /// Asked on every mouse move over the list for the IDs of disabled modules.
        /// </summary>
        private ITopologyDesignerController _topologyDesignerController;

        private TopologyAdderControlViewModel _topologyAdderCtrlViewModel;

        #endregion Member Variables

        #region Events

        /// <summary>
        /// These events are re-raised from the view model's matching events, with this control as
        /// the sender.
        /// </summary>
        public event EventHandler<TopologyAddedEventArgs> OnTopologyAdded;
        public event EventHandler<UnusedTopologyModifiedEventArgs> OnUnusedTopologyModified;
        public event EventHandler OnTopologyAdditionCancelled;

        #endregion Events

        #region Constructors

        public TopologyAdderControl(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();
            _topologyDesignerController = topologyDesignerController;

            // The view model gets the same controller the control keeps for drag checks.
            _topologyAdderCtrlViewModel = new TopologyAdderControlViewModel(topologyDesignerController);
            _topologyAdderCtrlViewModel.OnTopologyAdded += new EventHandler<TopologyAddedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyAdded);
            _topologyAdderCtrlViewModel.OnUnusedTopologyModified += new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnUnusedTopologyModified);
            _topologyAdderCtrlViewModel.OnTopologyAdditionCancelled += new EventHandler(TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled);
            _topologyAdderCtrlViewModel.OnShowModuleInfoRequested += new EventHandler(TopologyAdderCtrlViewModel_OnShowModuleInfoRequested);

            // Bindings in the markup resolve against this view model.
            this.DataContext = _topologyAdderCtrlViewModel;
        }

        #endregion Constructors

        #region IDisposable Members

        /// <summary>
        /// Each removal works with a freshly built delegate because delegates compare equal by
        /// target and method.
        /// </summary>
        public void Dispose()
        {
            _topologyAdderCtrlViewModel.OnShowModuleInfoRequested -= new EventHandler(TopologyAdderCtrlViewModel_OnShowModuleInfoRequested);
            _topologyAdderCtrlViewModel.OnTopologyAdditionCancelled -= new EventHandler(TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled);
            _topologyAdderCtrlViewModel.OnUnusedTopologyModified -= new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnUnusedTopologyModified);
            _topologyAdderCtrlViewModel.OnTopologyAdded -= new EventHandler<TopologyAddedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyAdded);
            _topologyAdderCtrlViewModel.Dispose();
        }

        #endregion IDisposable Members

        /// <summary>
        /// A null definition clears the view model; any other value refreshes it from that
        /// definition.
        /// </summary>
        internal void RefreshContent(ITopologyDefinition topologyDefinition)
        {
            if (_topologyAdderCtrlViewModel != null)
            {
                if (topologyDefinition == null)
                {
                    _topologyAdderCtrlViewModel.ResetViewModel();
                }
                else
                {
                    _topologyAdderCtrlViewModel.RefreshViewModel(topologyDefinition);
                }
            }

            // The info panel is closed on every refresh, even when there is no view model; the
            // handler ignores both arguments, so nulls are passed.
            InfoPanel_CloseEvent(null, null);
        }

        #region Event Handlers

        /// <summary>
        /// The null check keeps raising from failing when nobody has subscribed.
        /// </summary>
        private void TopologyAdderCtrlViewModel_OnTopologyAdded(object sender, TopologyAddedEventArgs e)
        {
            if (OnTopologyAdded != null)
            {
                OnTopologyAdded(this, e);
            }
        }

        private void TopologyAdderCtrlViewModel_OnUnusedTopologyModified(object sender, UnusedTopologyModifiedEventArgs e)
        {
            if (OnUnusedTopologyModified != null)
            {
                OnUnusedTopologyModified(this, e);
            }
        }

        private void TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled(object sender, EventArgs e)
        {
            if (OnTopologyAdditionCancelled != null)
            {
                OnTopologyAdditionCancelled(this, e);
            }
        }

        /// <summary>
        /// A view model request opens the info panel the same way as the toolbar button.
        /// </summary>
        private void TopologyAdderCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            OpenInfoToolbarItem_Click(null, null);
        }

        /// <summary>
        /// Shows a module when its lowercased name contains the lowercased text, or its ID string
        /// contains it, or the text converts to an ID equal to the module's ID; for example, "abc"
        /// shows a module named "MyABCModule".
        /// </summary>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }

            string searchID = txtBox.Text.ToLower();

            if (_topologyAdderCtrlViewModel == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(searchID))
            {
                foreach (var item in _topologyAdderCtrlViewModel.DraggableModuleViewModelsList)
                {
                    if (item.ModuleName.ToLower().Contains(searchID)
                        || ConverterUtils.ConvertIDUInt32ToStr(item.ModuleId).Contains(searchID))
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Any exception from converting the text to an ID counts as no match, so
                        // the item is hidden.
                        try
                        {
                            UInt32 searchIdInt = ConverterUtils.ConvertIDStrToUInt32(searchID);

                            if (searchIdInt == item.ModuleId)
                            {
                                item.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                        catch
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {
                // Empty search text makes every module visible again.
                foreach (var item in _topologyAdderCtrlViewModel.DraggableModuleViewModelsList)
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is looked up at Loaded, when the control is part of a window's visual
            // tree.
            Window window = Window.GetWindow(this);
            if (_topologyAdderCtrlViewModel != null)
            {
                _topologyAdderCtrlViewModel.SetWindowHandle(window);
            }
        }

        private void ModuleList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Measured against this control, the same reference the move handler uses, so the
            // difference is a real distance.
            _lastMousePoint = e.GetPosition(this);
        }

        private void ModuleList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            System.Collections.Generic.List<UInt32> disabledModuleContent;
            // Fetched on every move, whether or not a drag starts.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleContent);

            Point currentMousePoint = e.GetPosition(this);
            Vector diff = currentMousePoint - _lastMousePoint;

            // For example, a press at (10,10) and a move to (11,11) give a length of about 1.414,
            // which exceeds 1.0 and starts a drag; a move to (10.5,10.5) gives about 0.707 and
            // stays a click.
            double dragSize = Math.Abs(diff.Length);

            // Verify if left mouse button is pressed and the threshold is moved, 
            // else its considered a left click.
            if (e.LeftButton == MouseButtonState.Pressed && dragSize > DRAG_THRESHOLD)
            {
                ListBox mousePressedLBox = sender as ListBox;

                // Find the list box item from where mouse is moved.
                ListBoxItem parentListBoxItem = WpfUtility.FindVisualParentWithType<ListBoxItem>((FrameworkElement)e.OriginalSource);

                // No item is found when the pointer is over empty list space or over parts outside
                // any item.
                if (parentListBoxItem != null)
                {
                    // Maps the container back to its data item; the cast needs every list entry to
                    // be a DraggableModuleViewModel.
                    DraggableModuleViewModel item = (DraggableModuleViewModel)mousePressedLBox.ItemContainerGenerator.ItemFromContainer(parentListBoxItem);

                    // The display name is used when it is not empty; otherwise the module name is
                    // used.
                    string dragNodeName = item.ModuleDefinition.ModuleName;
                    if (item.ModuleDefinition != null &&
                        !string.IsNullOrEmpty(item.ModuleDefinition.ModuleDisplayName))
                    {
                        dragNodeName = item.ModuleDefinition.ModuleDisplayName;
                    }

                    // A disabled module can still be dragged, but its node is flagged as not
                    // enabled.
                    bool isItemEnabled = true;
                    if (disabledModuleContent.Contains(item.ModuleDefinition.ModuleId))
                    {
                        isItemEnabled = false;
                    }

                    // Drop targets read the node under the "DRAG_NODE" format, and the drag offers
                    // only the copy effect.
                    DataObject data = new DataObject("DRAG_NODE", GraphUtility.GetGraphNode(new BlockInfo(item.ModuleDefinition), new ModuleSequenceInfo(item.ModuleId, null, null), isItemEnabled, dragNodeName));
                    DragDrop.DoDragDrop(parentListBoxItem, data, DragDropEffects.Copy);
                }
            }
        }

        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            // Shows the panel by sizing its column to content and collapsing the column that holds
            // the open button.
            InfoPanelColumn.Width = new GridLength(1, GridUnitType.Auto);
            InfoButtonColumn.Width = new GridLength(0);
        }

        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
            // Hides the panel by collapsing its column to zero and sizing the open-button column
            // to content again, so only one of the two is visible.
            InfoPanelColumn.Width = new GridLength(0);
            InfoButtonColumn.Width = new GridLength(1, GridUnitType.Auto);
        }
        #endregion Event Handlers
    }
}

/*
 * User control that lists the modules of a topology, filters them by a name or ID search, lets the
 * user drag a module out as a new graph node, and opens or closes an info panel. The constructor
 * builds a view model from the designer controller, subscribes to its four events and makes it the
 * DataContext. Three of those events are re-raised with this control as sender, and the fourth
 * opens the info panel. Dispose removes the same handlers and disposes the view model. A drag
 * begins only after a left-button press recorded in PreviewMouseLeftButtonDown is followed by
 * movement past DRAG_THRESHOLD.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.DragNDropGraphControl.Utility;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Interaction logic for TopologyAdderControl.xaml
    /// </summary>
    public partial class TopologyAdderControl : System.Windows.Controls.UserControl, IDisposable
    {
        #region Private/Protected Members

        /// <summary>
        /// Minimum pointer travel, in WPF device-independent units, before a drag starts. A move of
        /// (0.6, 0.6) has length about 0.85 and starts nothing, while (1, 1) has length about 1.41
        /// and starts a drag.
        /// </summary>
        private const double DRAG_THRESHOLD = 1.0;

        /// <summary>
        /// Press position relative to this control, set on each left-button press. It stays (0,0)
        /// until the first press.
        /// </summary>
        private Point _lastMousePoint;

        /// <summary>
        /// Asked for the list of disabled module IDs on every mouse move over the list.
        /// </summary>
        private ITopologyDesignerController _topologyDesignerController;

        /// <summary>
        /// Owned by this control: it is also the DataContext, and it is disposed in Dispose.
        /// </summary>
        private TopologyAdderControlViewModel _topologyAdderCtrlViewModel;

        #endregion

        #region Constructor
        public TopologyAdderControl(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();

            //  Keep the topologyadder ctrl view model and the topologycontroler in sync.
            _topologyDesignerController = topologyDesignerController;

            _topologyAdderCtrlViewModel = new TopologyAdderControlViewModel(topologyDesignerController);

            // These subscriptions keep the view model referencing this control until Dispose
            // removes them.
            this._topologyAdderCtrlViewModel.OnTopologyAdded += new System.EventHandler<TopologyAddedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyAdded);
            this._topologyAdderCtrlViewModel.OnUnusedTopologyModified += new System.EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnUnusedTopologyModified);
            this._topologyAdderCtrlViewModel.OnTopologyAdditionCancelled += new System.EventHandler(TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled);
            this._topologyAdderCtrlViewModel.OnShowModuleInfoRequested += new System.EventHandler(TopologyAdderCtrlViewModel_OnShowModuleInfoRequested);

            // Set after the subscriptions, so bindings in the markup resolve against the same view
            // model whose events are already wired.
            this.DataContext = _topologyAdderCtrlViewModel;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removing with newly built delegates works because delegate equality compares target and
        /// method. After this, the view model no longer calls into this control.
        /// </summary>
        public void Dispose()
        {
            this._topologyAdderCtrlViewModel.OnShowModuleInfoRequested -= new System.EventHandler(TopologyAdderCtrlViewModel_OnShowModuleInfoRequested);
            this._topologyAdderCtrlViewModel.OnTopologyAdditionCancelled -= new System.EventHandler(TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled);
            this._topologyAdderCtrlViewModel.OnUnusedTopologyModified -= new System.EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnUnusedTopologyModified);
            this._topologyAdderCtrlViewModel.OnTopologyAdded -= new System.EventHandler<TopologyAddedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyAdded);

            this._topologyAdderCtrlViewModel.Dispose();
        }

        #endregion

        #region Public Event Handlers

        public event EventHandler<TopologyAddedEventArgs> OnTopologyAdded;
        public event EventHandler<UnusedTopologyModifiedEventArgs> OnUnusedTopologyModified;
        public event EventHandler OnTopologyAdditionCancelled;

        #endregion

        #region Public Methods

        /// <summary>
        /// A null definition resets the view model and a non-null one refreshes it. The info panel
        /// is closed in both cases, even when there is no view model.
        /// </summary>
        internal void RefreshContent(ITopologyDefinition topologyDefinition)
        {
            //  Reset or refresh the view model for the loaded view 
            if (null != _topologyAdderCtrlViewModel)
            {
                if (null == topologyDefinition)
                {
                    _topologyAdderCtrlViewModel.ResetViewModel();
                }
                else
                {
                    this._topologyAdderCtrlViewModel.RefreshViewModel(topologyDefinition);
                }
            }

            //  Hide the info panel and show the info button.
            this.InfoPanel_CloseEvent(null, null);
        }

        #endregion

        #region TopologyAdderCtrlViewModel Event Handlers

        /// <summary>
        /// Re-raised with this control as sender, so subscribers see the control rather than the
        /// view model. With no subscribers nothing happens.
        /// </summary>
        private void TopologyAdderCtrlViewModel_OnTopologyAdded(object sender, TopologyAddedEventArgs e)
        {
            if (null != OnTopologyAdded)
            {
                OnTopologyAdded(this, e);
            }
        }

        private void TopologyAdderCtrlViewModel_OnUnusedTopologyModified(object sender, UnusedTopologyModifiedEventArgs e)
        {
            if (null != OnUnusedTopologyModified)
            {
                OnUnusedTopologyModified(this, e);
            }
        }

        private void TopologyAdderCtrlViewModel_OnTopologyAdditionCancelled(object sender, EventArgs e)
        {
            if (null != OnTopologyAdditionCancelled)
            {
                OnTopologyAdditionCancelled(this, e);
            }
        }

        /// <summary>
        /// A request from the view model opens the info panel through the same handler the toolbar
        /// button uses.
        /// </summary>
        private void TopologyAdderCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            OpenInfoToolbarItem_Click(null, null);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Filter the entries in the module list with search string
        /// </summary>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            // Only a TextBox sender is handled. Any other sender leaves all visibilities
            // unchanged.
            System.Windows.Controls.TextBox searchTextBox = sender as System.Windows.Controls.TextBox;
            if (null != searchTextBox)
            {
                // Lowercased here, and each module name is lowercased below, so name matching
                // ignores case.
                string searchString = searchTextBox.Text.ToLower();

                if (null == _topologyAdderCtrlViewModel)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(searchString))
                {
                    uint searchId;
                    foreach (DraggableModuleViewModel item in _topologyAdderCtrlViewModel.DraggableModuleViewModelsList)
                    {
                        // The first test shows an item whose name contains the text, or whose ID,
                        // formatted by ConvertIDUInt32ToStr, contains it.
                        if (item.ModuleName.ToLower().Contains(searchString)
                            || ConverterUtils.ConvertIDUInt32ToStr(item.ModuleId).Contains(searchString))
                        {
                            item.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            // Failing that, the text is converted to an ID and must equal the
                            // module ID exactly. If the conversion throws, the catch collapses the
                            // item.
                            try
                            {
                                searchId = ConverterUtils.ConvertIDStrToUInt32(searchString);
                                if (searchId == item.ModuleId)
                                {
                                    item.Visibility = System.Windows.Visibility.Visible;
                                }
                                else
                                {
                                    item.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                            catch
                            {
                                item.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
                else
                {
                    // Searchtext is empty, if previously modules were collapsed, show them now 
                    foreach (DraggableModuleViewModel item in _topologyAdderCtrlViewModel.DraggableModuleViewModelsList)
                    {
                        // An empty search shows every module again, undoing any earlier filtering.
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Please do not remove [Loading fix].
            // Cannot search window handle in the constructor since "this" is not added to the visual-tree under PowerAMP
            Window mainWindowHandle = Window.GetWindow(this);

            // Keep the handle of this window; it should be passed to the QdcmReader/ModuleDefinition/TopologyDefinition
            if (null != this._topologyAdderCtrlViewModel)
            {
                // Window.GetWindow returns null when the control has no Window ancestor, so the
                // value passed on may be null.
                this._topologyAdderCtrlViewModel.SetWindowHandle(mainWindowHandle);                
            }
        }

        private void ModuleList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastMousePoint = e.GetPosition(this);
        }

        private void ModuleList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //Get the disabled modules list, the modules which are not required.
            System.Collections.Generic.List<uint> disabledModuleContents;
            // Queried on every move, before the button and distance checks.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleContents);

            Point currentTouchPoint = e.GetPosition(this);
            Vector diff = currentTouchPoint - _lastMousePoint;
            double distance = Math.Abs(diff.Length);

            // Needs both a held left button and travel past the threshold since the last recorded
            // press.
            if (e.LeftButton == MouseButtonState.Pressed && (distance > DRAG_THRESHOLD))
            {
                ListBox itemsControl = sender as ListBox;

                if (null != itemsControl)
                {
                    // Walks up from the element under the pointer to its ListBoxItem. If the
                    // pointer is not over an item, the result is null and no drag starts.
                    ListBoxItem itemContainer = WpfUtility.FindVisualParentWithType<ListBoxItem>((FrameworkElement)e.OriginalSource);

                    // The container is mapped back to its DraggableModuleViewModel through the
                    // list's ItemContainerGenerator.
                    if (null != itemContainer)
                    {
                        // Get the selected module item
                        DraggableModuleViewModel draggedModule = (DraggableModuleViewModel)itemsControl.ItemContainerGenerator.ItemFromContainer(itemContainer);


                        // Get the default module name
                        String moduleIdString = draggedModule.ModuleDefinition.ModuleName;
                        // updating moduleIdString, if ModuleDisplayName in qdcm is not null
                        if (null != draggedModule.ModuleDefinition
                            && !String.IsNullOrEmpty(draggedModule.ModuleDefinition.ModuleDisplayName))
                        {
                            // A non-empty display name replaces the module name as the node's
                            // label.
                            moduleIdString = draggedModule.ModuleDefinition.ModuleDisplayName;
                        }

                        //Check whether module is required or not
                        bool isModuleReq = true;
                        // A module whose ID is in the disabled list becomes a node marked not
                        // required, and that flag is passed into GetGraphNode.
                        if (disabledModuleContents.Contains(draggedModule.ModuleDefinition.ModuleId))
                        {
                            //If the module Id not present in the current topology, 
                            //disable the module from drag drop. 
                            isModuleReq = false;
                        }

                        // Start the drag and drop process
                        DataObject dataObject = new DataObject(
                                "DRAG_NODE",
                                GraphUtility.GetGraphNode(new BlockInfo(draggedModule.ModuleDefinition), // Build the new graph node
                                 new ModuleSequenceInfo(draggedModule.ModuleId,
                                                        null/*sequenceId*/,
                                                        (ushort)_topologyAdderCtrlViewModel.SelectedProcID.Id),
                                                        isModuleReq,
                                                        moduleIdString));

                        // The node travels under the "DRAG_NODE" format key, which the drop target
                        // has to read, and only the Copy effect is offered. The call returns once
                        // the drag-and-drop operation ends.
                        DragDrop.DoDragDrop(itemContainer, dataObject, DragDropEffects.Copy);
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the panel column to its content and shrinks the button column to zero. Because the
        /// arguments are ignored, code can call it with nulls.
        /// </summary>
        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            //  Show the info panel and hide the info button.
            this.InfoPanelColumn.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);
            this.InfoButtonColumn.Width = new System.Windows.GridLength(0);
        }

        /// <summary>
        /// Reverses OpenInfoToolbarItem_Click by collapsing the panel column and sizing the button
        /// column to its content.
        /// </summary>
        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
            //  Hide the info panel and show the info button.
            this.InfoPanelColumn.Width = new System.Windows.GridLength(0);
            this.InfoButtonColumn.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);
        }
        #endregion
    }
}

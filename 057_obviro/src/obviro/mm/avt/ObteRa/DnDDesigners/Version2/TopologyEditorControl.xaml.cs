/*
 * Lets a user build a topology by dragging modules from a filterable list, wrapping a
 * TopologyEditorControlViewModel that serves as DataContext and does the editing itself. The view
 * model's modified and cancelled events are re-raised from this control with itself as sender, and
 * its show-info request opens the info panel. The parent calls RefreshContent to load a definition
 * and area into the view model and collapse the info panel before showing the control. Dragging
 * packs the pressed module into a "DRAG_NODE" graph node, flagged invalid when the controller
 * lists its ID as disabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using obviro.mm.avt.DragNDropGraphControl.Utility;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Interaction logic for TopologyEditorControl.xaml
    /// </summary>
    public partial class TopologyEditorControl : UserControl, IDisposable
    {
        /// <summary>
        /// Minimum pointer travel, in WPF device-independent units, before a press on the module
        /// list becomes a drag; for a press at (10,10), moving to (10.5,10.5) covers about 0.71 and
        /// does nothing, while (11,11) covers about 1.41 and starts a drag.
        /// </summary>
        private const double DRAG_THRESHOLD = 1.0;
        private Point _lastMousePoint;
        private ITopologyDesignerController _topologyDesignerController;
        private TopologyEditorControlViewModel _topologyEditorCtrlViewModel;

        public event EventHandler<TopologyModifiedEventArgs> OnTopologyModified;
        public event EventHandler OnTopologyModificationCancelled;

        public TopologyEditorControl(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();

            _topologyDesignerController = topologyDesignerController;

            _topologyEditorCtrlViewModel = new TopologyEditorControlViewModel(topologyDesignerController);
            _topologyEditorCtrlViewModel.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyModified);
            _topologyEditorCtrlViewModel.OnTopologyModificationCancelled += new EventHandler(TopologyAdderCtrlViewModel_OnTopologyModificationCancelled);
            _topologyEditorCtrlViewModel.OnShowModuleInfoRequested += new EventHandler(TopologyEditorCtrlViewModel_OnShowModuleInfoRequested);

            this.DataContext = _topologyEditorCtrlViewModel;
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the three view model handlers before disposing the view model; fresh delegates
        /// match the originals because delegate equality compares target and method.
        /// </summary>
        public void Dispose()
        {
            _topologyEditorCtrlViewModel.OnShowModuleInfoRequested -= new EventHandler(TopologyEditorCtrlViewModel_OnShowModuleInfoRequested);
            _topologyEditorCtrlViewModel.OnTopologyModificationCancelled -= new EventHandler(TopologyAdderCtrlViewModel_OnTopologyModificationCancelled);
            _topologyEditorCtrlViewModel.OnTopologyModified -= new EventHandler<TopologyModifiedEventArgs>(TopologyAdderCtrlViewModel_OnTopologyModified);

            _topologyEditorCtrlViewModel.Dispose();
        }

        #endregion

        #region Public methods

        public void RefreshContent(UtilityLib.TopologyDefinitionNS.ITopologyDefinition topologyDefinition, UtilityLib.Enums.AREA areaType)
        {
            if (_topologyEditorCtrlViewModel != null)
            {
                _topologyEditorCtrlViewModel.ResetViewModel(topologyDefinition, areaType);
            }

            // Each loaded definition starts with the info panel hidden and the info button shown.
            InfoPanel_CloseEvent(null, null);
        }

        #endregion

        #region Event Handlers

        private void TopologyAdderCtrlViewModel_OnTopologyModified(object sender, TopologyModifiedEventArgs e)
        {
            if (OnTopologyModified != null)
            {
                OnTopologyModified(this, e);
            }
        }

        private void TopologyAdderCtrlViewModel_OnTopologyModificationCancelled(object sender, EventArgs e)
        {
            if (OnTopologyModificationCancelled != null)
            {
                OnTopologyModificationCancelled(this, e);
            }
        }

        /// <summary>
        /// The view model has no access to the grid columns, so it raises an event and this handler
        /// reuses the toolbar click to widen the panel.
        /// </summary>
        private void TopologyEditorCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            OpenInfoToolbarItem_Click(null, null);
        }

        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox searchTextBox = sender as TextBox;
            if (searchTextBox == null) return;

            string queryText = searchTextBox.Text.ToLower();

            if (_topologyEditorCtrlViewModel == null) return;

            if (!string.IsNullOrEmpty(queryText))
            {
                foreach (DraggableModuleViewModel module in _topologyEditorCtrlViewModel.DraggableModuleViewModelsList)
                {
                    // A module stays visible when its lowercased name contains the lowercased
                    // query, or when the string form of its ID contains the query; for query "ab",
                    // a module named "TabView" matches by name.
                    if (module.ModuleName.ToLower().Contains(queryText) ||
                        ConverterUtils.ConvertIDUInt32ToStr(module.ModuleId).Contains(queryText))
                    {
                        module.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // As a last try the whole query is converted to an ID and compared
                        // exactly; if the conversion throws, the module is hidden.
                        try
                        {
                            UInt32 queryId = ConverterUtils.ConvertIDStrToUInt32(queryText);
                            if (queryId == module.ModuleId)
                            {
                                module.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                module.Visibility = Visibility.Collapsed;
                            }
                        }
                        catch
                        {
                            module.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {
                foreach (DraggableModuleViewModel module in _topologyEditorCtrlViewModel.DraggableModuleViewModelsList)
                {
                    module.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The parent window is available only once the control is loaded, so the handle is passed
        /// to the view model here rather than in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window parentWindow = Window.GetWindow(this);
            if (_topologyEditorCtrlViewModel != null)
            {
                _topologyEditorCtrlViewModel.SetWindowHandle(parentWindow);
            }
        }

        private void ModuleList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastMousePoint = e.GetPosition(this);
        }

        private void ModuleList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            List<UInt32> disabledContent;
            // The disabled list is read from the controller on each mouse move, so it reflects the
            // controller's state at the moment a drag starts.
            _topologyDesignerController.GetDisabledModuleContent(out disabledContent);

            Point currentMousePoint = e.GetPosition(this);
            Vector diff = _lastMousePoint - currentMousePoint;
            double diffLength = Math.Abs(diff.Length);

            if (e.LeftButton == MouseButtonState.Pressed && diffLength > DRAG_THRESHOLD)
            {
                ListBox listBox = sender as ListBox;
                // The hit element may be a child inside the item template, so the visual tree is
                // walked up to the containing ListBoxItem; a press outside any item starts no
                // drag.
                ListBoxItem listBoxItem = WpfUtility.FindVisualParentWithType<ListBoxItem>((FrameworkElement)e.OriginalSource);
                if (listBoxItem != null)
                {
                    DraggableModuleViewModel draggableModule = (DraggableModuleViewModel)(listBox.ItemContainerGenerator.ItemFromContainer(listBoxItem));

                    string nodeName = draggableModule.ModuleDefinition.ModuleName;
                    // A non-empty display name replaces the module name as the dragged node's
                    // label.
                    if (draggableModule.ModuleDefinition != null && !string.IsNullOrEmpty(draggableModule.ModuleDefinition.ModuleDisplayName))
                    {
                        nodeName = draggableModule.ModuleDefinition.ModuleDisplayName;
                    }

                    bool valid = true;
                    // Disabled modules can still be dragged; the node they produce just carries
                    // valid set to false.
                    if (disabledContent.Contains(draggableModule.ModuleDefinition.ModuleId))
                    {
                        valid = false;
                    }

                    // The node pairs the module's block info with a sequence entry for its ID on
                    // SelectedProcID's Id, cast to UInt16; a drop target has to request this same
                    // "DRAG_NODE" format name to read it.
                    DataObject data = new DataObject("DRAG_NODE", GraphUtility.GetGraphNode(new UtilityLib.ModuleDefinitionNS.BlockInfo(draggableModule.ModuleDefinition), new UtilityLib.TopologyDefinitionNS.ModuleSequenceInfo(draggableModule.ModuleId, null, (UInt16)_topologyEditorCtrlViewModel.SelectedProcID.Id), valid, nodeName));
                    // DoDragDrop blocks until the drop finishes or is cancelled, and offering only
                    // Copy leaves the module in the list.
                    DragDrop.DoDragDrop(listBoxItem, data, DragDropEffects.Copy);
                }
            }
        }

        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            // The info panel shows by letting its column size to its content while the button
            // column drops to zero width; InfoPanel_CloseEvent reverses both.
            InfoPanelColumn.Width = new GridLength(1, GridUnitType.Auto);
            InfoButtonColumn.Width = new GridLength(0);
        }

        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
            InfoPanelColumn.Width = new GridLength(0);
            InfoButtonColumn.Width = new GridLength(1, GridUnitType.Auto);
        }

        #endregion
    }
}

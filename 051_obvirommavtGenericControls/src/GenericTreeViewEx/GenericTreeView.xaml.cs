using obviro.mm.avt.GenericControls.Editors;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx
{
    /// <summary>
    /// Interaction logic for GenericTreeView.xaml
    /// </summary>
    public partial class GenericTreeView : UserControl, IDisposable
    {
        /* Log TAG */
        private const string LOG_TAG = "GenericTreeViewEx";

        private const string DEFAULT_SEARCH_TEXT = "Search Parameters (Ctrl + F)";

        /* Contains the Interface Id as key and the Payload as the value */
        private Dictionary<UInt32, byte[]> _existingPayload;

        /* Base Tree View Model for the Generic Tree View */
        private BaseTreeViewModel _baseTreeViewModel;

        /* Clip Board Manager */
        private ClipboardManager _clipBoardManager;

        /// <summary>
        /// True only for the parameter-definition view, where it suppresses the right-click menu.
        /// </summary>
        private bool _isViewOnlyMode;
        /// <summary>
        /// Shared by the Advanced box and the search text. Every change is reapplied to the whole
        /// tree from the root.
        /// </summary>
        private FilterConfiguration _filterConfiguration;
        private TREE_VIEW_TYPE _treeViewType;

        /// <summary>
        /// Raised with the node's view model, which can be null, and with true for expand or false
        /// for collapse.
        /// </summary>
        public event OnExpandedCollapsedDelegate OnExpandedCollapsed;

        /// <summary>
        /// Raised for model edits and menu pastes, but not while payloads are loaded
        /// programmatically.
        /// </summary>
        public event DataModifiedDelegate OnDataModified;

        public event InvalidDataDelegate OnInvalidDataAddedRemoved;

        /// <summary>
        /// Raised only when the dialog closes with OK; the argument is the edited clone.
        /// </summary>
        public event ModuleDisplayConfigModifiedDelegate OnModuleDisplayConfigModified;
        private GenericTreeView(bool isConfigurable, bool isViewOnlyMode)
        {
            InitializeComponent();

            this._isViewOnlyMode = isViewOnlyMode;

            _clipBoardManager = new ClipboardManager();

            // Hidden keeps the button's column width, so the search box stays in place whether or
            // not the view is configurable.
            ConfigureButton.Visibility = isConfigurable ? Visibility.Visible : Visibility.Hidden;

            _filterConfiguration = new FilterConfiguration
            {
                MaxElementPolicy = ELEMENT_POLICY.BASIC,
                SearchText = string.Empty
            };
            // The map starts empty, so calling UpdateModuleDefinition before any payload load
            // replays nothing.
            _existingPayload = new Dictionary<uint, byte[]>();
        }

        /* Constructor presenting the Param Definition */
        public GenericTreeView(IParamDefinition paramDefinition)
            : this(false, true)
        {
            _baseTreeViewModel = new InterfaceTreeViewModel(paramDefinition, null);

            /* Attach Listeners */
            _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
            _baseTreeViewModel.OnInvalidDataAddedRemoved += new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

            /* Set the Filter params for Interface tree view */
            FilterConfiguration filterConfiguration = new FilterConfiguration
            {
                MaxElementPolicy = ELEMENT_POLICY.ADVANCED,
                SearchText = string.Empty
            };
            // The interface view uses the ADVANCED policy, the same one the Advanced box selects.
            // Its filter bar is collapsed below.
            _baseTreeViewModel.UpdateVisibilityBasedOnFilterParams(filterConfiguration, "Data");

            ViewConfigGrid.Visibility = Visibility.Collapsed;

            /* Set this Tree View as Read Only */
            _baseTreeViewModel.SetReadOnly(true);

            /* Set the tree view */
            m_TreeView.Items.Add(_baseTreeViewModel);

            /* Expand all the Items when it is showed initially */
            this.ExpandAll();
        }

        /* Constructor presenting Module Definition */
        public GenericTreeView(IModuleDefinition moduleDefinition, bool isConfigurable, bool isReadOnly)
            : this(isConfigurable, false)
        {
            _baseTreeViewModel = new ModuleTreeViewModel(moduleDefinition, null);

            /* Attach listeners */

            _baseTreeViewModel.OnVisibilityChanged += new VisibilityChangedDelegate(_baseTreeViewModel_OnVisibilityChanged);
            _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
            _baseTreeViewModel.OnInvalidDataAddedRemoved += new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

            /* Set this Tree View as Read Only */
            _baseTreeViewModel.SetReadOnly(isReadOnly);

            /* Set the Tree View */
            m_TreeView.Items.Add(_baseTreeViewModel);

            /* Expand all the Items when it is showed initially */
            this.ExpandAll();

            // Runs after the model is attached and expanded, so the basic policy set in the
            // private constructor is applied. If that policy would hide the root, the Advanced box
            // is forced on.
            ChangeElementPolicyIfNeeded();
        }

        /* Constructor presenting Module Definition */
        public GenericTreeView(IModuleDefinition moduleDefinition, bool isConfigurable, bool isReadOnly, TREE_VIEW_TYPE treeViewType)
            : this(isConfigurable, false)
        {
            // Only this constructor sets the type; the others keep the enum's default. That value
            // decides how UpdatePayloadToView pushes payloads.
            _treeViewType = treeViewType;

            _baseTreeViewModel = new ModuleTreeViewModel(moduleDefinition, null, treeViewType);

            /* Attach listeners */

            _baseTreeViewModel.OnVisibilityChanged += new VisibilityChangedDelegate(_baseTreeViewModel_OnVisibilityChanged);
            _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
            _baseTreeViewModel.OnInvalidDataAddedRemoved += new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

            /* Set this Tree View as Read Only */
            _baseTreeViewModel.SetReadOnly(isReadOnly);

            /* Set the Tree View */
            m_TreeView.Items.Add(_baseTreeViewModel);

            /* Expand all the Items when it is showed initially */
            this.ExpandAll();

            ChangeElementPolicyIfNeeded();
        }

        /* If the visibilty of the Tree View is basic, enable the advance check box*/
        private void ChangeElementPolicyIfNeeded()
        {
            // The current filter is applied first because the visibility check below reads its
            // result.
            _baseTreeViewModel.UpdateVisibilityBasedOnFilterParams(
                _filterConfiguration,
                "Data");

            /* If the tree view type is Group, then it is in Dependency tabpage. So no need to make any changes in advance
             * parameter. Else for others, least one level should be displayed.*/
            if (_treeViewType != TREE_VIEW_TYPE.GROUP)
            {
                // The root is checked only after filtering with the current policy. A Group view
                // keeps the checkbox as it is.
                if (_baseTreeViewModel.Visibility != Visibility.Visible)
                {
                    // Setting IsChecked raises Checked, and ShowAdvParam_Checked then switches the
                    // filter to MAX and filters again, so a root hidden under the basic policy
                    // becomes visible. The box is disabled so the user cannot go back to a view
                    // where nothing is shown.
                    ShowAdvParamCheckBox.IsChecked = true;
                    ShowAdvParamCheckBox.IsEnabled = false;
                }
                else
                {
                    // Unchecked is raised only if the box was checked, and that moves the filter
                    // back to NONE.
                    ShowAdvParamCheckBox.IsChecked = false;
                    ShowAdvParamCheckBox.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// This method refreshes the view as per the existing payload.
        /// </summary>
        public void RefreshView()
        {
            _baseTreeViewModel.RefreshViewFromPayload();
        }

        /* Get the Root Node of the Tree View. Currently used in the Generic Sequence Control */
        internal BaseTreeViewModel GetRootNodeTreeViewModel()
        {
            return _baseTreeViewModel;
        }

        /// <summary>
        /// Expand all the nodes in the view.
        /// </summary>
        public void ExpandAll()
        {
            _baseTreeViewModel.ExpandAllNodes();
        }

        /// <summary>
        /// Collapse all nodes.
        /// </summary>
        public void CollapseAll()
        {
            _baseTreeViewModel.CollapseAllNodes();
        }

        /// <summary>
        /// This method should be called when the user is done enterring data.
        /// This way existing payload will get updated. Else when there is a change in module definition
        /// the updation of the view will go for a toss.
        /// </summary>
        public void SetDataComplete()
        {
            // The model completes its edits before the payload is read from it.
            _baseTreeViewModel.SetDataComplete();

            Dictionary<UInt32, byte[]> interfaceIdToPayloadMap;
            if (GetPayloadFromView(out interfaceIdToPayloadMap) == true)
            {
                // The stored payload is replaced only when the view yields one. For an interface
                // view GetPayloadFromView returns false, and the last stored map is kept. Clones
                // keep the stored arrays apart from the view's.
                _existingPayload.Clear();
                foreach (var interfaceId in interfaceIdToPayloadMap.Keys)
                {
                    _existingPayload.Add(interfaceId, (byte[])interfaceIdToPayloadMap[interfaceId].Clone());
                }
            }
        }

        /*
         * Set the treeview to Read Only or Editable
         */
        public void SetReadOnly(bool isReadOnly)
        {
            _baseTreeViewModel.SetReadOnly(isReadOnly);
        }

        /*
         * This update the existing Module Definition with a new one
         * */
        public bool UpdateModuleDefinition(IModuleDefinition moduleDefinition, out string errorMsg)
        {
            // Replays the last stored payload onto the new definition. Edits made since the last
            // SetDataComplete or payload update are not carried over.
            return UpdatePayloadToView(moduleDefinition, _existingPayload, out errorMsg);
        }

        /// <summary>
        /// This method tries to update/replace the module definition and tries to update view as per the 
        /// payload in 'interfaceIdToPayloadMap'.
        /// </summary>
        /// <param name="moduleDefinition">Module definition xml.</param>
        /// <param name="interfaceIdToPayloadMap">Module ID and it's corresponding payload.</param>
        /// <param name="errorMsg">Error message describing the update failure. Will be null for no failure.</param>
        /// <returns>Boolean depending on whether the update is successful (returns true if successful)</returns>
        public bool UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<UInt32, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            // A fresh dictionary is built instead of clearing the old one because
            // UpdateModuleDefinition passes _existingPayload itself as the source, and clearing
            // first would leave nothing to copy. Each array is cloned, so later changes to the
            // caller's buffers do not reach the stored copy. A null array throws here.
            _existingPayload = new Dictionary<uint, byte[]>();
            foreach (var interfaceId in interfaceIdToPayloadMap.Keys)
            {
                _existingPayload.Add(interfaceId, (byte[])interfaceIdToPayloadMap[interfaceId].Clone());
            }

            // Only module views can be replaced. An interface view returns false here, but the
            // stored payload has already been replaced above.
            if (_baseTreeViewModel is ModuleTreeViewModel)
            {
                /* Clear the Existing Items */
                m_TreeView.Items.Clear();

                /* Detach Listeners */
                _baseTreeViewModel.OnDataModified -= new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
                _baseTreeViewModel.OnInvalidDataAddedRemoved -= new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

                /* Dispose the Existing Basetreeview model */
                _baseTreeViewModel.Dispose();
                // Clearing the field matters: ResetAllFilterControls unchecks the Advanced box,
                // which raises Unchecked, and ShowAdvParam_Checked returns early while the field
                // is null instead of filtering the disposed model.
                _baseTreeViewModel = null;

                // Filters go back to the basic policy and an empty search, so the new model does
                // not inherit the old view's state. ChangeElementPolicyIfNeeded applies them
                // below.
                ResetAllFilterControls();

                /* Create the new Module Tree View Model */
                _baseTreeViewModel = new ModuleTreeViewModel(moduleDefinition, null, _treeViewType);

                /* Set the Data Editable */
                _baseTreeViewModel.SetReadOnly(false);

                /* Set the Tree View */
                m_TreeView.Items.Add(_baseTreeViewModel);

                /* Expand all the Items when it is showed initially */
                this.ExpandAll();

                ChangeElementPolicyIfNeeded();

                // The payload is pushed before the listeners are attached again, so loading the
                // new definition does not raise OnDataModified.
                if (this.UpdatePayloadToView(interfaceIdToPayloadMap, out errorMsg) == false)
                {
                    return false;
                }


                /* Attach Listeners */
                _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
                _baseTreeViewModel.OnInvalidDataAddedRemoved += new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

                return true;
            }
            else
            {
                errorMsg = "MainTreeViewModel is not of the type ModuleTreeViewModel";
                return false;
            }
        }

        /* Update an existing Module Definition with payload */
        public bool UpdatePayloadToView(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            _existingPayload = new Dictionary<uint, byte[]>();
            foreach (var interfaceId in interfaceIdToPayloadMap.Keys)
            {
                _existingPayload.Add(interfaceId, (byte[])interfaceIdToPayloadMap[interfaceId].Clone());
            }
            if (_baseTreeViewModel is ModuleTreeViewModel)
            {
                /* Detach Listener */
                _baseTreeViewModel.OnDataModified -= new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);

                 bool retVal = true;

                errorMsg = string.Empty;

                // Only FLAT and GROUP views receive the payload. For any other type the view is
                // left as it is, and the call returns true with an empty message.
                if (_treeViewType == TREE_VIEW_TYPE.FLAT)
                {
                    retVal = (_baseTreeViewModel as ModuleTreeViewModel).UpdatePayloadToView(interfaceIdToPayloadMap, out errorMsg);
                }
                else if (_treeViewType == TREE_VIEW_TYPE.GROUP)
                {
                    retVal = (_baseTreeViewModel as ModuleTreeViewModel).UpdatePayloadToGroupView(interfaceIdToPayloadMap, out errorMsg);
                }

                /* Attach Listeners */
                _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
                return retVal;            
            }
            else
            {
                errorMsg = "MainTreeViewModel is not of the type ModuleTreeViewModel";
                return false;
            }
        }

        /// <summary>
        /// This method tries to update the view as per the payload in 'interfaceIdToPayloadMap'.
        /// It also replaces the existing 'ExistingPayload' with the passed 'interfaceIdToPayloadMap'.
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">Module ID and it's corresponding payload.</param>
        /// <param name="errorMsg">Error message describing the update failure. Will be null for no failure.</param>
        /// <returns>Boolean depending on whether the update is successful (returns true if successful)</returns>
        public bool RefreshPayloadToView(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            // This clears the stored map in place, so the caller must not pass _existingPayload
            // itself, or the source would be emptied before it is copied.
            _existingPayload.Clear();
            foreach (var interfaceId in interfaceIdToPayloadMap.Keys)
            {
                _existingPayload.Add(interfaceId, (byte[])interfaceIdToPayloadMap[interfaceId].Clone());
            }
            if (_baseTreeViewModel is ModuleTreeViewModel)
            {
                /* Detach Listener */
                _baseTreeViewModel.OnDataModified -= new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);

                bool result = (_baseTreeViewModel as ModuleTreeViewModel).RefreshPayloadToView(interfaceIdToPayloadMap, out errorMsg);

                /* Attach Listeners */
                _baseTreeViewModel.OnDataModified += new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
                return result;
            }
            else
            {
                errorMsg = "MainTreeViewModel is not of the type ModuleTreeViewModel";
                return false;
            }
        }

        /* Update an existing Param Definition with payload presenting a particular Interface Id */
        public bool UpdatePayloadToView(byte[] interfacePayload, out string errorMsg)
        {
            // The interface payload is pushed as is and is not stored in _existingPayload.
            if (_baseTreeViewModel is InterfaceTreeViewModel)
            {
                return (_baseTreeViewModel as InterfaceTreeViewModel).UpdatePayloadToView(interfacePayload, out errorMsg);
            }
            else
            {
                errorMsg = "MainTreeViewModel is not of the type InterfaceTreeViewModel";
                return false;
            }
        }

        /* Get the Payload from the View - This will be useful for Module Definition where multiple interface Ids exists */
        public bool GetPayloadFromView(out Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (_baseTreeViewModel is ModuleTreeViewModel)
            {
                return (_baseTreeViewModel as ModuleTreeViewModel).GetPayloadFromView(out interfaceIdToPayloadMap);
            }
            else
            {
                // Interface views have no map, so callers get null together with false.
                interfaceIdToPayloadMap = null;
                return false;
            }
        }

        /// <summary>
        /// This method adds a group to the existing Data group.
        /// 
        /// example of Data group
        /// "Data"
        /// "DataStartConfig"
        /// "DataStartClientConfig"
        /// "DataStartClientConfig:CIF-SCIF"
        /// "DataStartClientConfig:SCIF-CIF"
        /// "DataStartClientConfig:DAC"
        /// </summary>
        /// <param name="groupName">Name of the group that needs to be added</param>
        public void AddGroup(string groupName)
        {
            (_baseTreeViewModel as ModuleTreeViewModel).AddGroup(groupName);
        }

        /// <summary>
        /// This method removes a group from the existing Data group.
        /// 
        /// example of Data group
        /// "Data"
        /// "DataStartConfig"
        /// "DataStartClientConfig"
        /// "DataStartClientConfig:CIF-SCIF"
        /// "DataStartClientConfig:SCIF-CIF"
        /// "DataStartClientConfig:DAC"
        /// </summary>
        /// <param name="groupName">Name of the group that needs to be removed</param>
        public void RemoveGroup(string groupName)
        {
            (_baseTreeViewModel as ModuleTreeViewModel).RemoveGroup(groupName);
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded and Collapsed bubble, and every TreeViewItem has this handler, so the event
            // is marked handled to stop ancestors from reporting the same change as their own. It
            // is not marked when no one listens.
            if (sender is TreeViewItem && OnExpandedCollapsed != null)
            {
                OnExpandedCollapsed(((TreeViewItem)sender).DataContext as BaseTreeViewModel, true);
                e.Handled = true;
            }
        }

        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem && OnExpandedCollapsed != null)
            {
                OnExpandedCollapsed(((TreeViewItem)sender).DataContext as BaseTreeViewModel, false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// This method process keyboard commands that need to be supported in this module.
        /// Currently handled keys - ctrl + f, ctrl + c, ctrl + v.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Ctrl is tested, so Ctrl combined with Shift or Alt still triggers these
            // shortcuts.
            if (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                if (e.Key == System.Windows.Input.Key.F)
                {
                    BringSearchTextBoxToFocus();
                }
                else if (e.Key == System.Windows.Input.Key.C)
                {
                    CopySelectedNodeInfoToClipBoard();
                }
                else if (e.Key == System.Windows.Input.Key.V)
                {
                    PasteClipBoardInfoIntoSelectedNode();
                }
            }
        }

        private void BringSearchTextBoxToFocus()
        {
            m_searchParamsTxtBox.Focus();
        }

        private void CopySelectedNodeInfoToClipBoard()
        {
            if (m_TreeView.SelectedItem == null)
            {
                return;
            }

            // Items in this tree are view models, so SelectedItem is the node's BaseTreeViewModel
            // rather than its TreeViewItem. Anything else is ignored.
            BaseTreeViewModel selectedDG = m_TreeView.SelectedItem as BaseTreeViewModel;

            // its addition, remove, etc are not valid copy commands...
            if (selectedDG == null)
            {
                return;
            }
            // False matches the plain and Entire copy menu items; only the Basic menu items pass
            // true.
            _clipBoardManager.DoCopy(selectedDG, false);
        }

        private void PasteClipBoardInfoIntoSelectedNode()
        {
            if (m_TreeView.SelectedItem == null)
            {
                return;
            }

            BaseTreeViewModel selectedDG = m_TreeView.SelectedItem as BaseTreeViewModel;

            // its addition, remove, etc are not valid copy commands...
            if (selectedDG == null)
            {
                return;
            }
            String pastedNodesInfo = String.Empty;
            _clipBoardManager.DoPaste(selectedDG, ref pastedNodesInfo, false);

            // Any text returned from DoPaste lists the nodes that were not pasted.
            if (pastedNodesInfo != "")
            {
                InformationDialog informActiveExecDialog = new InformationDialog();
                // Owner keeps the dialog above the host window.
                informActiveExecDialog.Owner = Window.GetWindow(this);
                informActiveExecDialog.warningText.Text = "Not all data in clipboard are pasted.\r\n" + pastedNodesInfo;
                informActiveExecDialog.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                informActiveExecDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Inserts a minus sign at the caret when the numeric keypad subtract key is pressed.
        /// </summary>
        private void DBTextBoxControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Subtract)
            {
                var textbox = sender as TextBox;
                if (textbox != null)
                {
                    // Replaces any selection with a minus and puts the caret after it. With text
                    // "12.5" and the caret at 0, the result is "-12.5" with the caret at 1. With
                    // text "abc" and "b" selected, the result is "a-c" with the caret at 2.
                    var start = textbox.SelectionStart;
                    var finish = start + textbox.SelectionLength;
                    var prefix = textbox.Text.Substring(0, start);
                    var postfix = textbox.Text.Substring(finish, textbox.Text.Length - finish);
                    textbox.Text = prefix + "-" + postfix;
                    textbox.SelectionStart = start + 1;
                    // Marked handled so the key is not processed further by the text box.
                    e.Handled = true;
                }
            }
        }

        private void TextBox_UpdateBindingSourceUponEnterKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tBox;
                tBox = (TextBox)sender;
                if (tBox != null)
                {
                    DependencyProperty prop = TextBox.TextProperty;
                    // Pushes the text to its source on Enter, so the value is committed without
                    // moving focus out of the box.
                    BindingExpression binding = BindingOperations.GetBindingExpression(tBox, prop);
                    if (binding != null) { binding.UpdateSource(); }
                }
            }
        }

        /// <summary>
        /// Get the information about the addition or removal of invalid data at the base view model.
        /// Then notify our listeners.
        /// </summary>
        /// <param name="isInvalidDataPresent">Boolean indicating whether data is present or not</param>
        private void _baseTreeViewModel_OnInvalidDataAddedRemoved(bool isInvalidDataPresent)
        {

            if (OnInvalidDataAddedRemoved != null)
            {
                OnInvalidDataAddedRemoved(isInvalidDataPresent);
            }
        }

        /// <summary>
        /// Get the information about the data modification at the base view model.
        /// Then notify our listeners.
        /// </summary>
        private void _baseTreeViewModel_OnDataModified()
        {
            if (OnDataModified != null)
            {
                OnDataModified();
            }
        }

        private void _baseTreeViewModel_OnVisibilityChanged(Visibility visibility)
        {
            ChangeElementPolicyIfNeeded();
        }

        private void SearchText_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBox tbSource = sender as TextBox;

            if (_baseTreeViewModel == null || tbSource == null)
            {
                return;
            }

            // The filter always receives lowercase text, converted in the current culture.
            _filterConfiguration.SearchText = tbSource.Text.ToLower();
            _baseTreeViewModel.UpdateVisibilityBasedOnFilterParams(
                _filterConfiguration,
                "Data");
        }

        private void ShowAdvParam_Checked(object sender, RoutedEventArgs e)
        {
            if (_baseTreeViewModel == null)
                return;

            if (ShowAdvParamCheckBox.IsChecked == true && ShowAdvParamCheckBox.IsChecked != null)
            {
                _filterConfiguration.MaxElementPolicy = ELEMENT_POLICY.ADVANCED;
            }
            else
            {
                _filterConfiguration.MaxElementPolicy = ELEMENT_POLICY.BASIC;
            }

            _baseTreeViewModel.UpdateVisibilityBasedOnFilterParams(
                    _filterConfiguration, "Data");
        }

        private TreeViewItem FindTreeViewParent(DependencyObject source)
        {
            // Starts at the source itself, so a click directly on a TreeViewItem returns that
            // item. Returns null if no item is found.
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        // Enable the selection of the node when a right click happens...
        /* Attach to PreviewMouseRightButtonDown in TreeViewItem style */
        private void TreeViewPreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Preview events tunnel, so the outermost TreeViewItem sees the click first. Using
            // OriginalSource rather than sender finds the innermost item under the mouse, and
            // marking the event handled stops the inner items from repeating the work.
            TreeViewItem item = FindTreeViewParent(e.OriginalSource as DependencyObject);

            if (item != null)
            {
                // Focusing a TreeViewItem selects it, so the right-clicked node becomes
                // SelectedItem for the keyboard copy and paste.
                item.Focus();
                e.Handled = true;
            }
        }

        private void copyBasicMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if(!(sender is MenuItem))
            {
                return;
            }
            MenuItem mnuItem = sender as MenuItem;

            if (mnuItem.Tag == null)
            {
                return;
            }

            // Check whether there are any invalid data...
            if (this._baseTreeViewModel.HasInvalidData == true)
            {
                MessageBox.Show(Window.GetWindow(this),
                    "Some values are not valid in this view. Please correct them and then make a copy.",
                    _baseTreeViewModel.DisplayText,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                return;
            }


            // Tag holds the node captured when the menu was built.
            BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)mnuItem.Tag;

            _clipBoardManager.DoCopy(baseTreeViewModel, true);
        }

        private void pasteBasicMenuItem_Click(object sender, RoutedEventArgs e)
        {
            String nonPastedNodesInfo = "";
            if(!(sender is MenuItem))
            {
                return;
            }
            MenuItem mnuItem = sender as MenuItem;

            if (mnuItem.Tag == null)
            {
                return;
            }

            BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)mnuItem.Tag;
            _clipBoardManager.DoPaste(baseTreeViewModel, ref nonPastedNodesInfo, true);

            // The host is told about the paste whether or not any value changed.
            _baseTreeViewModel_OnDataModified();

            if (nonPastedNodesInfo != "")
            {
                InformationDialog informActiveExecDialog = new InformationDialog();
                informActiveExecDialog.Owner = Window.GetWindow(this);
                informActiveExecDialog.warningText.Text = "Not all data in clipboard are pasted.\r\n" + nonPastedNodesInfo;
                informActiveExecDialog.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                informActiveExecDialog.ShowDialog();
            }
        }

        private void copyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem))
            {
                return;
            }
            MenuItem mnuItem = sender as MenuItem;

            if (mnuItem.Tag == null)
            {
                return;
            }

            BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)mnuItem.Tag;
            _clipBoardManager.DoCopy(baseTreeViewModel, false);
        }

        private void pasteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string nonPastedNodesInfo = "";
            if (!(sender is MenuItem))
            {
                return;
            }
            MenuItem mnuItem = sender as MenuItem;

            if (mnuItem.Tag == null)
            {
                return;
            }

            BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)mnuItem.Tag;
            _clipBoardManager.DoPaste(baseTreeViewModel, ref nonPastedNodesInfo, false);
            _baseTreeViewModel_OnDataModified();

            // notify the user...
            if (nonPastedNodesInfo != "")
            {
                InformationDialog informActiveExecDialog = new InformationDialog();
                informActiveExecDialog.Owner = Window.GetWindow(this);
                informActiveExecDialog.warningText.Text = "Not all data in clipboard are pasted.\r\n" + nonPastedNodesInfo;
                informActiveExecDialog.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                informActiveExecDialog.ShowDialog();
            }
        }

        /* Attach to PreviewMouseRightButtonUp in TreeViewItem style */
        private void TreeViewPreviewMouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            // The parameter-definition view is view-only, so right-click is swallowed and no copy
            // or paste menu appears.
            if (_isViewOnlyMode)
            {
                e.Handled = true;
                return;
            }

            // As in the down handler, OriginalSource picks the innermost item, and with no item
            // the event is left unhandled. Otherwise it is marked handled below, so inner items
            // do not build a second menu.
            TreeViewItem item = FindTreeViewParent(e.OriginalSource as DependencyObject);
            if (item == null)
                return;

            BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)(item.Header);
            string value;
            bool isCopyPasteEnabled;
            // When the node gives no copy-paste info, no menu is shown, but the click is still
            // marked handled.
            if (baseTreeViewModel.GetCopyPasteInfo(out value, out isCopyPasteEnabled))
            {
                string copyPasteInfo = value;
                // FindResource throws if these styles cannot be found from this control, so they
                // must be provided in an ancestor's or the application's resources.
                Style movableMenuItemStyle = (Style)this.FindResource("QMenuItem");
                Style movableMenuContextMenuStyle = (Style)this.FindResource("MenuContextMenu");

                // With advanced parameters shown, or when the node reports copy-paste as not
                // enabled, only the plain Copy and Paste pair is offered. The Basic and Entire
                // split appears only under the basic policy.
                if (_filterConfiguration.MaxElementPolicy != ELEMENT_POLICY.BASIC || isCopyPasteEnabled == false)
                {
                    ContextMenu copyPasteContextMenu = new ContextMenu();
                    copyPasteContextMenu.Style = movableMenuContextMenuStyle;

                    MenuItem copyMenuItem = new MenuItem();
                    copyMenuItem.Header = "Copy " + copyPasteInfo;
                    copyMenuItem.Click += new RoutedEventHandler(copyMenuItem_Click);
                    copyMenuItem.Tag = baseTreeViewModel;
                    copyMenuItem.Style = movableMenuItemStyle;

                    MenuItem pasteMenuItem = new MenuItem();
                    pasteMenuItem.Header = "Paste " + copyPasteInfo;
                    pasteMenuItem.Click += new RoutedEventHandler(pasteMenuItem_Click);
                    pasteMenuItem.Tag = baseTreeViewModel;
                    pasteMenuItem.Style = movableMenuItemStyle;

                    copyPasteContextMenu.Items.Add(copyMenuItem);
                    copyPasteContextMenu.Items.Add(pasteMenuItem);

                    // The menu is rebuilt on each right-click, so its headers and Tag reflect the
                    // node and filter policy at that moment.
                    item.ContextMenu = copyPasteContextMenu;
                    item.ContextMenu.PlacementTarget = item;
                    item.ContextMenu.IsOpen = true;
                }
                else
                {
                    ContextMenu copyPasteContextMenu = new ContextMenu();
                    copyPasteContextMenu.Style = movableMenuContextMenuStyle;

                    // Basic Copy membership menu items ...
                    MenuItem copyBasicMenuItem = new MenuItem();
                    copyBasicMenuItem.Header = "Copy Basic " + copyPasteInfo;
                    copyBasicMenuItem.Click += new RoutedEventHandler(copyBasicMenuItem_Click);
                    copyBasicMenuItem.Tag = baseTreeViewModel;
                    copyBasicMenuItem.Style = movableMenuItemStyle;

                    // Basic Paste membership menu items ...
                    MenuItem pasteBasicMenuItem = new MenuItem();
                    pasteBasicMenuItem.Header = "Paste Basic " + copyPasteInfo;
                    pasteBasicMenuItem.Click += new RoutedEventHandler(pasteBasicMenuItem_Click);
                    pasteBasicMenuItem.Tag = baseTreeViewModel;
                    pasteBasicMenuItem.Style = movableMenuItemStyle;

                    // Copy membership menu items ...
                    MenuItem copyMenuItem = new MenuItem();
                    copyMenuItem.Header = "Copy Entire " + copyPasteInfo;
                    copyMenuItem.Click += new RoutedEventHandler(copyMenuItem_Click);
                    copyMenuItem.Tag = baseTreeViewModel;
                    copyMenuItem.Style = movableMenuItemStyle;

                    // Paste membership menu items ...
                    MenuItem pasteMenuItem = new MenuItem();
                    pasteMenuItem.Header = "Paste Entire " + copyPasteInfo;
                    pasteMenuItem.Click += new RoutedEventHandler(pasteMenuItem_Click);
                    pasteMenuItem.Tag = baseTreeViewModel;
                    pasteMenuItem.Style = movableMenuItemStyle;

                    copyPasteContextMenu.Items.Add(copyBasicMenuItem);
                    copyPasteContextMenu.Items.Add(pasteBasicMenuItem);
                    copyPasteContextMenu.Items.Add(copyMenuItem);
                    copyPasteContextMenu.Items.Add(pasteMenuItem);

                    item.ContextMenu = copyPasteContextMenu;
                    item.ContextMenu.PlacementTarget = item;
                    item.ContextMenu.IsOpen = true;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// This method removes listeners attached to it.
        /// </summary>
        public void Dispose()
        {
            m_TreeView.Items.Clear();

            /* Detach Listeners */
            _baseTreeViewModel.OnDataModified -= new DataModifiedDelegate(_baseTreeViewModel_OnDataModified);
            _baseTreeViewModel.OnInvalidDataAddedRemoved -= new InvalidDataDelegate(_baseTreeViewModel_OnInvalidDataAddedRemoved);

            _baseTreeViewModel.Dispose();
        }

        private void OnConfigureButtonClicked(object sender, RoutedEventArgs e)
        {
            if (_baseTreeViewModel is ModuleTreeViewModel)
            {
                ModuleTreeViewModel moduleTreeViewModel = _baseTreeViewModel as ModuleTreeViewModel;

                // Invalid data is asked about before unsaved changes. Answering Yes to either
                // prompt goes on to the dialog; No cancels.
                if (moduleTreeViewModel.HasInvalidData == true)
                {
                    MessageBoxResult result =
                        MessageBox.Show(Window.GetWindow(this),
                        "The current Data has some Invalid Data. Would like to ignore the changes before Configuring the Generic Tree View?",
                        LOG_TAG,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning);
                    if (result == MessageBoxResult.No)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else if (moduleTreeViewModel.ModifiedStatus == MODIFIED_STATUS.MODIFIED)
                {
                    MessageBoxResult result =
                        MessageBox.Show(Window.GetWindow(this),
                        "The current Data has some Unsaved Data. Would like to ignore the changes before Configuring the Generic Tree View?",
                        LOG_TAG,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning);

                    if (result == MessageBoxResult.No)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // The dialog edits a clone, so the shown model stays unchanged. On OK the edited
                // definition is handed to the host, and this control does not apply it itself.
                MainConfigurableView mainConfigurableView = new MainConfigurableView(moduleTreeViewModel.ModuleDefinition.Clone());
                mainConfigurableView.Owner = Window.GetWindow(this);
                bool? dialogResult = mainConfigurableView.ShowDialog();
                if (dialogResult == true && OnModuleDisplayConfigModified != null)
                {
                    OnModuleDisplayConfigModified(mainConfigurableView.ModuleDefinition);
                }

                e.Handled = true;
            }
            else
            {
                // Reached whenever the root is not a ModuleTreeViewModel, such as the
                // parameter-definition view.
                MessageBox.Show("Unable to Show the Configurable as Module Definitions is null",
                    LOG_TAG,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// This method resets all filter controls in the UserControl. This is required
        /// to set default values to all controls when a new Module definition xml is supplied.
        /// </summary>
        private void ResetAllFilterControls()
        {
            // reset the advance param control
            ShowAdvParamCheckBox.IsChecked = false;
            // Set directly as well, because the Unchecked handler does nothing while no model is
            // attached.
            _filterConfiguration.MaxElementPolicy = ELEMENT_POLICY.BASIC;

            // reset the search text box control
            m_searchParamsTxtBox.Text = string.Empty;
            _filterConfiguration.SearchText = string.Empty;
        }

        /// <summary>
        /// Returns the help keyword for the control present at location x,y with respect to the parameter viewer on the screen.
        /// </summary>
        /// <param name="x">x location on the screen requesting help.</param>
        /// <param name="y">y location on the screen requesting help.</param>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // find where exactly on parameter viewer is x,y located.
            // Use the point from screen function to determine where x,y lies.
            // Set that point
            Point pointOnParameterViewer = this.PointFromScreen(new Point(x, y));

            IInputElement inputElem = this.InputHitTest(pointOnParameterViewer);

            if (inputElem != null)
            {
                // FindParent starts at the hit element's parent, so the hit element itself is
                // never returned, even if it is a TreeViewItem.
                TreeViewItem treeViewItem = FindParent<TreeViewItem>(inputElem as DependencyObject);

                // check if the tree view item was found.
                if (treeViewItem != null)
                {
                    // Header is the node's view model, because the tree items are view models.
                    BaseTreeViewModel baseTreeViewModel = (BaseTreeViewModel)(treeViewItem.Header);

                    return baseTreeViewModel.GetHelpKeyword();
                }
            }

            // Empty when no node lies under the point.
            return "";
        }

        /// <summary>
        /// Search for parents, until the target object type is found, else return null if not found.
        /// </summary>

        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we’ve reached the end of the tree
            if (parentObject == null)
            {
                return null;
            }

            //check if the parent matches the type we’re looking for
            if (parentObject is T)
            {
                return parentObject as T;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParent<T>(parentObject);
            }
        }
    }
}

/*
 * Shows one module's XML interface definitions and their binary data as an editable tree of view
 * models, with a search filter, a basic/advanced toggle and per-node copy and paste, and turns the
 * edited XML back into binary payloads. Callers pass definitions and data to
 * ParseAndUpdateGenericView, which merges them under one DATA_VIEW element and hands it to
 * UpdateGenericView; that builds a single ModuleTreeViewModel root or refreshes the existing one.
 * The root's DataModified and InvalidData events are forwarded to this control's own events, and
 * ParseAndGetPayload later reads the stored XML back. The root model, the stored XML and the
 * static GenericTreeViewModel flags IsAdvancedView and HasBasicNodes are the state these methods
 * share, so an update call must come before payload, group or filter work has anything to act on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Data;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// Interaction logic for GenericTreeView.xaml
    /// </summary>
    public partial class GenericTreeView : UserControl
    {
        #region Private members
        /// <summary>
        /// Placeholder shown in the search box while it is empty and unfocused; the focus handlers
        /// swap it in and out with TextChanged detached, and TextChanged treats it like an empty
        /// box when deciding whether to show the close button.
        /// </summary>
        private const string DEFAULT_SEARCH_TEXT = "Search Parameters (Ctrl + F)";
        private Utils _utilsInstance = null;

        public string m_cookie;
        /// <summary>
        /// Merged DATA_VIEW element from the last UpdateGenericView call; ParseAndGetPayload and
        /// AddGroup read it, so they need an update call first.
        /// </summary>
        private XmlNode m_curDataNodeXml;
        /// <summary>
        /// Mode of the last update; AddGroup and RemoveGroup act only when it is GROUP.
        /// </summary>
        private TREE_VIEW_TYPE m_treeViewType;
        /// <summary>
        /// Root of the displayed tree; null until the first generate call and again after
        /// ClearTreeView, and while non-null, data and group updates refresh it in place instead of
        /// rebuilding it.
        /// </summary>
        private ModuleTreeViewModel m_treeViewModel;
        private ClipboardManager m_clipBoardMngr;
        /// <summary>
        /// Set around DoPaste so that the per-node modifications a paste raises are not forwarded
        /// one by one; a single DataModified is raised after the paste instead.
        /// </summary>
        private bool _ignoreDataModifiedEvents = false;
        /// <summary>
        /// Last validity reported by the root model through InvalidData; the copy handlers refuse
        /// to copy while it is false. Starts true.
        /// </summary>
        private Boolean m_allDataValid;
        #endregion

        public event DataModifiedDelegate DataModified;
        public event InvalidDataDelegate InvalidData;
        public string ModuleName
        {
            get;
            set;
        }

        /// <summary>
        /// Basic view means the advanced checkbox is not checked; IsChecked is nullable, so an
        /// indeterminate (null) state also counts as basic. Setting false checks the box and hides
        /// it so the user cannot switch back; setting true unchecks it and shows it.
        /// </summary>
        public bool IsBasicView
        {
            get
            {
                if (m_showAdvParam.IsChecked == true)
                {
                    return false;
                }
                return true;
            }
            set
            {
                if (value == false)
                {
                    m_showAdvParam.IsChecked = true;
                    m_showAdvParam.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    m_showAdvParam.IsChecked = false;
                    m_showAdvParam.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Hidden, not Collapsed, is used when turning it off, so the checkbox keeps its layout
        /// space.
        /// </summary>
        public bool AdvChkBoxVisible
        {
            get
            {
                if (m_showAdvParam.Visibility == System.Windows.Visibility.Visible)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    m_showAdvParam.Visibility = System.Windows.Visibility.Visible;
                    return;
                }
                m_showAdvParam.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// The Utils instance is passed on to every view model and XML parser call this control
        /// makes.
        /// </summary>
        public GenericTreeView(Utils utilsInstance)
        {
            this.InitializeComponent();
            m_clipBoardMngr = new ClipboardManager();
            m_allDataValid = true;
            _utilsInstance = utilsInstance;
        }

        #region Utility Methods
        
        /// <summary>
        /// Clears the treeview contents
        /// </summary>
        public void ClearTreeView()
        {
            try
            {
                // Children are cleared recursively before the root reference is dropped, and then
                // the TreeView items are removed, so the next UpdateGenericView finds no model and
                // builds a fresh one. Any exception here is caught and discarded.
                ClearTreeViewModelNodes(m_treeViewModel);
                m_treeViewModel = null;

                if (m_TreeView != null)
                {
                    m_TreeView.Items.Clear();
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Clears the treeview nodes. Used when new interface needs to be refreshed.
        /// </summary>
        /// <param name="node"></param>
        private void ClearTreeViewModelNodes(GenericTreeViewModel node)
        {
            try
            {
                // Depth-first: each child's subtree is emptied before its parent's Children
                // collection is cleared, and leaf nodes are left untouched.
                if (node != null)
                {
                    if (node.Children.Count > 0)
                    {
                        foreach (GenericTreeViewModel child in node.Children)
                        {
                            ClearTreeViewModelNodes(child);
                        }
                        // Clear runs after the foreach ends because changing the collection while
                        // enumerating it would throw.
                        node.Children.Clear();
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Generates the groups from the XML
        /// </summary>
        /// <param name="instance"></param>
        private void GenerateGroupTree(XmlNode instance)
        {
            try
            {
                bool advView;
                // The view mode is taken from the checkbox at build time; == true maps a null
                // IsChecked to basic view.
                if (m_showAdvParam.IsChecked == true)
                {
                    advView = true;
                }
                else
                {
                    advView = false;
                }

                if (m_treeViewModel != null)
                {
                    // Existing root: the groups are rebuilt from the new XML, and MODIFIED is
                    // reset so that a refresh from the interface is not shown as a user edit.
                    m_treeViewModel.RefreshGroups(instance, advView);

                    // Reset node status so that the treeview is displayed as usual
                    if (m_treeViewModel.IsModified == MODIFIED_STATUS.MODIFIED)
                    {
                        m_treeViewModel.IsModified = MODIFIED_STATUS.NOT_MODIFIED;
                    }
                    return;
                }

                // The root element must carry a "name" attribute (ParseAndUpdateGenericView sets
                // it); without one this line throws, and the catch below wraps that as
                // ApplicationException.
                string moduleName = instance.Attributes["name"].Value;
                m_treeViewModel = new ModuleTreeViewModel(_utilsInstance, moduleName, instance, MODIFIED_STATUS.NOT_MODIFIED);
                m_treeViewModel.DataModified += new DataModifiedDelegate(m_treeViewModel_DataModified);
                m_treeViewModel.InvaliData += new InvalidDataDelegate(m_treeViewModel_InvaliData);
                // IsAdvancedView is static, so every GenericTreeViewModel instance sees the same
                // value.
                GenericTreeViewModel.IsAdvancedView = advView;

                m_TreeView.Items.Add(m_treeViewModel);
                m_treeViewModel.SetToolTip(moduleName);
            }
            catch (Exception e)
            {
                // The original message and stack trace are folded into the new exception's
                // message; UpdateGenericView catches it and wraps it once more.
                throw new ApplicationException(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Generates the tree view with all the parameters.
        /// </summary>
        /// <param name="instance"></param>
        private void GenerateDataTree(XmlNode instance)
        {
            try
            {
                if (m_treeViewModel != null)
                {
                    // Data mode with an existing root: values are refreshed from the new XML
                    // without rebuilding, then the modified flag is reset as in the group path.
                    m_treeViewModel.Refresh(instance);
                    
                    // Reset node status so that the treeview is displayed as usual
                    if (m_treeViewModel.IsModified == MODIFIED_STATUS.MODIFIED)
                    {
                        m_treeViewModel.IsModified = MODIFIED_STATUS.NOT_MODIFIED;
                    }
                    return;
                }

                // Reset before Initialize so that the check after it reflects only this module.
                GenericTreeViewModel.HasBasicNodes = false;
                bool advView;
                if (m_showAdvParam.IsChecked == true)
                {
                    advView = true;
                }
                else
                {
                    advView = false;
                }

                string moduleName = instance.Attributes["name"].Value;
                m_treeViewModel = new ModuleTreeViewModel(_utilsInstance, moduleName, instance, MODIFIED_STATUS.NOT_MODIFIED);
                m_treeViewModel.DataModified += new DataModifiedDelegate(m_treeViewModel_DataModified);
                m_treeViewModel.InvaliData += new InvalidDataDelegate(m_treeViewModel_InvaliData);
                m_treeViewModel.Initialize(instance, advView);
                m_treeViewModel.SetToolTip(moduleName);

                GenericTreeViewModel.IsAdvancedView = advView;

                // With no basic nodes, a basic view would have nothing to list, so advanced view
                // is forced on and the checkbox disabled.
                if (!GenericTreeViewModel.HasBasicNodes)
                {
                    m_showAdvParam.IsChecked = true;
                    m_showAdvParam.IsEnabled = false;
                }
                m_TreeView.Items.Add(m_treeViewModel);
            }
            catch(Exception e)
            {
                throw new ApplicationException(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds only when no root exists; its caller clears the tree first, so in practice every
        /// call rebuilds. Unlike GenerateDataTree, it calls SetUserParamMode on the new root before
        /// Initialize.
        /// </summary>
        private void GenerateDataTree_WithTrackBarSupport(XmlNode instance)
        {
            try
            {
                if (m_treeViewModel != null)
                {
                    return; 
                }

                GenericTreeViewModel.HasBasicNodes = false;
                bool advView;
                if (m_showAdvParam.IsChecked == true)
                {
                    advView = true;
                }
                else
                {
                    advView = false;
                }

                string moduleName = instance.Attributes["name"].Value;
                m_treeViewModel = new ModuleTreeViewModel(_utilsInstance, moduleName, instance, MODIFIED_STATUS.NOT_MODIFIED);
                m_treeViewModel.DataModified += new DataModifiedDelegate(m_treeViewModel_DataModified);
                m_treeViewModel.InvaliData += new InvalidDataDelegate(m_treeViewModel_InvaliData);
                m_treeViewModel.SetUserParamMode();
                m_treeViewModel.Initialize(instance, advView);
                m_treeViewModel.SetToolTip(moduleName);

                GenericTreeViewModel.IsAdvancedView = advView;

                if (!GenericTreeViewModel.HasBasicNodes)
                {
                    m_showAdvParam.IsChecked = true;
                    m_showAdvParam.IsEnabled = false;
                }
                m_TreeView.Items.Add(m_treeViewModel);
            }
            catch (Exception e)
            {
                throw new ApplicationException(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Triggered whenever invalid is changed
        /// </summary>
        /// <param name="val"></param>
        private void m_treeViewModel_InvaliData(bool val)
        {
            // Validity is cached before forwarding so that the copy handlers can check it even
            // when nobody subscribes to InvalidData.
            m_allDataValid = val;
            if (this.InvalidData != null)
            {
                InvalidData(val);
            }
        }

        /// <summary>
        /// Triggered whenever data is modified.
        /// </summary>
        void m_treeViewModel_DataModified()
        {
            // Forwarded only when there is a subscriber and no paste is in progress.
            if (DataModified != null && !_ignoreDataModifiedEvents)
            {
                DataModified();
            }
        }

        /// <summary>
        /// This function finds the node at given point
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // x and y are screen coordinates; they are converted to control coordinates,
            // hit-tested, and the hit element's nearest TreeViewItem ancestor is found. The result
            // is "" when nothing is hit or no item encloses the hit.
            Point p = this.PointFromScreen(new Point(x, y));
            var element = this.InputHitTest(p);
            if (element != null)
            {
                TreeViewItem item = FindParent<TreeViewItem>(element as DependencyObject);
                if (item != null)
                {
                    // The item's Header is expected to be a GenericTreeViewModel; any other header
                    // type makes this cast throw.
                    GenericTreeViewModel info = (GenericTreeViewModel)item.Header;
                    return info.GetHelpKeyword();
                }
            }
            return "";
        }
        #endregion

        #region Binding Methods
        /// <summary>
        /// This functions converts the dictionary given by the interface,
        /// binary  data to in-memory xml, and refresh the treeview to accommodate 
        /// the new xml.
        /// </summary>
        /// <param name="interfaceDefinitionsAndData"></param>
        /// <param name="moduleName"></param>
        /// <param name="treeViewType"></param>
        public void ParseAndUpdateGenericView(Dictionary<XmlNode, byte[]> interfaceDefinitionsAndData, string moduleName, TREE_VIEW_TYPE treeViewType)
        {
            // Each definition is cloned so the caller's node is left as it was; GetXmlInOrgFormat
            // fills the clone from its byte array, and the clone is imported into a new document
            // under one DATA_VIEW element. Two dictionary entries yield a DATA_VIEW with two
            // children, in enumeration order.
            XmlDocument interfaceDefinition = new XmlDocument();
            XmlNode node = interfaceDefinition.CreateElement("DATA_VIEW");

            foreach (KeyValuePair<XmlNode, byte[]> var in interfaceDefinitionsAndData)
            {
                XmlNode interface_cloned = var.Key.Clone();
                byte[] data = var.Value;

                Utility.XmlParser.XmlParser.GetXmlInOrgFormat(_utilsInstance, interface_cloned as XmlElement, var.Value);
                // ImportNode is needed because the clone still belongs to the caller's document,
                // and AppendChild rejects a node from another document.
                node.AppendChild(interfaceDefinition.ImportNode(interface_cloned, true));
            }
            (node as XmlElement).SetAttribute("name", moduleName);

            // The merged element is handed to the normal entry point, which refreshes an existing
            // tree or builds a new one.
            UpdateGenericView(node, treeViewType);
        }

        /// <summary>
        /// Same merge as ParseAndUpdateGenericView, but routed to the track-bar path, which always
        /// discards the current tree and rebuilds.
        /// </summary>
        public void ParseAndUpdateGenericView_WithTrackBarSupport(Dictionary<XmlNode, byte[]> interfaceDefinitionsAndData, string moduleName)
        {
            XmlDocument interfaceDefinition = new XmlDocument();
            XmlNode node = interfaceDefinition.CreateElement("DATA_VIEW");

            foreach (KeyValuePair<XmlNode, byte[]> var in interfaceDefinitionsAndData)
            {
                XmlNode interface_cloned = var.Key.Clone();
                byte[] data = var.Value;

                Utility.XmlParser.XmlParser.GetXmlInOrgFormat(_utilsInstance, interface_cloned as XmlElement, var.Value);
                node.AppendChild(interfaceDefinition.ImportNode(interface_cloned, true));
            }
            (node as XmlElement).SetAttribute("name", moduleName);

            UpdateGenericView_WithTrackBarSupport(node);
        }

        /// <summary>
        /// Parses the in-memory xml and gets the binary data stored in Dictionary object.
        /// (Only nodes with "hide" attribute != true are collected)
        /// (Nodes with "readonly" attribute == true are skipped)
        /// </summary>
        /// <returns></returns>
        public Dictionary<uint, byte[]> ParseAndGetPayload()
        {
            // Each child of the stored DATA_VIEW is turned into one payload keyed by its I_id,
            // skipping children whose hide or readonly attribute is exactly "true" (so "True" is
            // not skipped). A duplicate I_id makes Dictionary.Add throw ArgumentException, and a
            // missing I_id throws as well.
            Dictionary<uint, byte[]> result = new Dictionary<uint, byte[]>();
            foreach (XmlNode n in m_curDataNodeXml.ChildNodes)
            {
                if (n.Attributes["hide"] == null || n.Attributes["hide"].Value != "true")
                {
                    if (n.Attributes["readonly"] == null || n.Attributes["readonly"].Value != "true")
                    {
                        // I_id is parsed as hexadecimal, so "1A" becomes key 26; Convert.ToUInt32
                        // with base 16 also accepts a "0x" prefix.
                        result.Add(System.Convert.ToUInt32(n.Attributes["I_id"].Value, 16), Utility.XmlParser.XmlParser.CollectBinPayloadForOnePID(_utilsInstance, n, true));
                    }
                }
            }
            return result;
        }
        #endregion

        #region Group Methods
        public void AddGroup(string groupName)
        {
            // No-op outside GROUP mode; in GROUP mode the root model must already exist.
            if (m_treeViewType != TREE_VIEW_TYPE.GROUP)
                return;

            // The group is built against the stored XML from the last update.
            m_treeViewModel.AddGroup(groupName, m_curDataNodeXml);
        }

        public void RemoveGroup(string groupName)
        {
            if (m_treeViewType != TREE_VIEW_TYPE.GROUP)
                return;

            m_treeViewModel.RemoveGroup(groupName);
        }
        #endregion

        #region Entry and re-entry point from interface
        /// <summary>
        /// This function is called by the interface
        /// to update the data or group view.
        /// </summary>
        /// <param name="newXml"></param>
        /// <param name="treeViewType"></param>
        public void UpdateGenericView(XmlNode newXml, TREE_VIEW_TYPE treeViewType)
        {
            // The XML and mode are stored before generating, so they hold the new values even if
            // generation fails. Modes other than DATA and GROUP store the values and build
            // nothing.
            m_curDataNodeXml = newXml;
            m_treeViewType = treeViewType;
            try
            {
                // Generate the treeview based on the mode
                if (treeViewType == TREE_VIEW_TYPE.DATA)
                {
                    GenerateDataTree(m_curDataNodeXml);
                }
                else if (treeViewType == TREE_VIEW_TYPE.GROUP)
                {
                    GenerateGroupTree(m_curDataNodeXml);
                }
            }
            catch (Exception e)
            {
                // A failed build leaves no partial tree: the tree is cleared, and the next update
                // builds from scratch.
                ClearTreeView();
                throw new ApplicationException(e.Message + "\r\n" + e.StackTrace);
            }
        }

        private void UpdateGenericView_WithTrackBarSupport(XmlNode newXml)
        {
            m_curDataNodeXml = newXml;
            // Clearing first guarantees GenerateDataTree_WithTrackBarSupport finds no root and
            // rebuilds; m_treeViewType is left unchanged here.
            ClearTreeView();
            try
            {
                // Generate the treeview based on the mode
                GenerateDataTree_WithTrackBarSupport(m_curDataNodeXml);
            }
            catch (Exception e)
            {
                ClearTreeView();
                throw new ApplicationException(e.Message + "\r\n" + e.StackTrace);
            }
        }
        #endregion

        #region UI Events
        /// <summary>
        /// This function is used to take keyboard focus to the textbox
        /// that is used to store search parameters. This is used when
        /// Ctrl + F is pressed.
        /// </summary>
        public void BringSearchTextBoxToFocus()
        {
            // Focusing raises GotFocus, whose handler removes the placeholder text.
            m_searchParamsTxtBox.Focus();
        }
        #endregion

        #region Coloring of UI based on IF status
        /// <summary>
        /// This function is used to set the treeview to indicate final state.
        /// This function is used to change the background color of data nodes in LIVE mode after User sets data on UI.
        /// </summary>
        public void SetDataComplete()
        {
            // Does nothing until a tree has been built.
            if (m_treeViewModel != null)
                m_treeViewModel.SetDataComplete();
        }
        #endregion

        #region Search Parameter TextChanged Event handler
        /// <summary>
        /// This function searches for nodes with matching search text.
        /// Doesn't support search with multiple strings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Filtering needs a root; before the first build, typing only changes the text.
            if (m_treeViewModel == null)
            {
                return;
            }

            // Lowercasing both the search text and each DisplayText makes the match
            // case-insensitive, so "gain" matches "Gain".
            string searchTextVal = m_searchParamsTxtBox.Text.ToLower();
            // Also runs for an empty string, which every DisplayText contains, so clearing the box
            // makes all displayable nodes visible again.
            FilterData(m_treeViewModel, searchTextVal);

            // The close button appears only for real search text, not for an empty box or the
            // placeholder.
            if (m_searchParamsTxtBox.Text != "" && m_searchParamsTxtBox.Text != DEFAULT_SEARCH_TEXT)
            {
                m_searchCloseBtn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_searchCloseBtn.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void m_searchCloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting Text to "" raises TextChanged, which reruns the filter with an empty string
            // and restores every displayable node.
            m_searchParamsTxtBox.Text = "";
            m_searchParamsTxtBox.Focus();
            m_searchCloseBtn.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// This functions looks for the search string in the window.
        /// DEEF search
        /// </summary>
        /// <param name="t"></param>
        /// <param name="searchTextVal"></param>
        /// <returns></returns>
        private bool FilterData(GenericTreeViewModel t, string searchTextVal)
        {
            // Returns false when the node ends up visible and true when it is hidden. Module and
            // interface nodes are never matched on their own text. A node that is not displayable
            // in the current view (a non-basic node in basic view) keeps its visibility and
            // returns true.
            bool returnResult = true;
            if (!(t is ModuleTreeViewModel) && !(t is InterfaceTreeViewModel))
            {
                bool display = false;
                if (t.IsBasic && IsBasicView)
                {
                    display = true;
                }
                else if (!IsBasicView)
                {
                    display = true;
                }

                if (display)
                {
                    // Substring match against the already lowercased search text.
                    if (t.DisplayText.ToLower().Contains(searchTextVal))
                    {
                        t.IsVisible = System.Windows.Visibility.Visible;
                        returnResult = false;
                    }
                    else
                    {
                        t.IsVisible = System.Windows.Visibility.Collapsed;
                        returnResult = true;
                    }
                }
            }
            // For a node with children, the children decide its visibility: a group whose own name
            // matches but none of whose children match is still collapsed.
            if (t.Children.Count > 0)
            {
                bool childResult = true;
                bool retVal;
                // Every child is visited, not only up to the first match, so each one's visibility
                // is updated.
                foreach (GenericTreeViewModel child in t.Children)
                {
                    retVal = FilterData(child, searchTextVal);
                    if (retVal == false)
                    {
                        childResult = false;
                    }
                }

                // Nodes whose DisplayText is exactly "Data" keep their own visibility and return
                // value whatever their children do. Example: a group with matching child A and
                // non-matching child B gets A visible (false), B collapsed (true), so childResult
                // is false and the group is shown.
                if (t.DisplayText != "Data")
                {
                    if (childResult == true)
                    {
                        t.IsVisible = System.Windows.Visibility.Collapsed;
                        returnResult = true;
                    }
                    else
                    {
                        t.IsVisible = System.Windows.Visibility.Visible;
                        returnResult = false;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// This function is used to find the parent item for a give dependency object
        /// It is used to find the right mouse click related tree view item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // The search starts at the parent, so the child itself is never returned even if it is
            // a T; it walks up until a T is found or the visual root gives null.
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }
        #endregion

        /// <summary>
        /// Called when Search textbox gets focus. 
        /// Handles the Default text behaviour.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchText_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // TextChanged is detached while the placeholder is cleared so that this change does
            // not run the filter or touch the close button, and it is reattached afterwards.
            if (m_searchParamsTxtBox.Text == DEFAULT_SEARCH_TEXT)
            {
                m_searchParamsTxtBox.TextChanged -= searchText_TextChanged;
                m_searchParamsTxtBox.Text = "";
                m_searchCloseBtn.Visibility = System.Windows.Visibility.Collapsed;
                m_searchParamsTxtBox.TextChanged += searchText_TextChanged;
            }
        }

        /// <summary>
        /// Called when TextBox loses focus
        /// Handles the default text behaviour.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchText_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // An empty box gets the placeholder back with TextChanged detached; otherwise the
            // filter would run with the placeholder text and hide every node that does not contain
            // it.
            if (m_searchParamsTxtBox.Text == "")
            {
                m_searchParamsTxtBox.TextChanged -= searchText_TextChanged;
                m_searchParamsTxtBox.Text = DEFAULT_SEARCH_TEXT;
                m_searchCloseBtn.Visibility = System.Windows.Visibility.Collapsed;
                m_searchParamsTxtBox.TextChanged += searchText_TextChanged;
            }
        }
        
        /// <summary>
        /// Called when Adv mode is toggled
        /// Updates the Enable/Disable status of the nodes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_showAdvParam_Checked(object sender, RoutedEventArgs e)
        {
            // The mode is read from the checkbox's current state, not inferred from the event.
            bool basicView;
            if (m_showAdvParam.IsChecked == true)
            {
                basicView = false;
            }
            else
            {
                basicView = true;
            }
            // The static flag is updated even when no tree exists, and before the root is told, so
            // view models read the new mode during the update.
            GenericTreeViewModel.IsAdvancedView = !basicView;
            if (m_treeViewModel != null)
            {
                m_treeViewModel.UpdateViewModelWithAdvCheckBoxInfo(basicView);
            }
        }

        /// <summary>
        /// Copy/Paste related functions
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        #region Copy/Paste 
        private TreeViewItem FindTreeViewParent(DependencyObject source)
        {
            // Unlike FindParent, this includes the source itself, so a click directly on a
            // TreeViewItem returns that item.
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        /// <summary>
        /// This is used to highlight the treeviewitem on right click
        /// and to make the context menu appear as Microsoft's stuffs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewPreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Focusing the item under the right click selects and highlights it, and marking the
            // event handled stops further handling of the button press.
            TreeViewItem treeViewItem = FindTreeViewParent(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copy function for basic version of the nodes    (X)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyBasicMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag holds the view model placed there by the right-button-up
            // handler.
            MenuItem menuItemSender = sender as MenuItem;
            if (menuItemSender == null)
            {
                return;
            }
            GenericTreeViewModel nodeToCopy = (GenericTreeViewModel)menuItemSender.Tag;
            if (nodeToCopy == null)
            {
                return;
            }
            // Copying is refused while the root has reported invalid data.
            if (m_allDataValid == false)
            {
                MessageBox.Show("Some values are not valid in this view. Please correct them then make a copy.", "Error!");
                return;
            }
            bool copyBasic = true;
            // true copies only the basic part of the node.
            m_clipBoardMngr.DoCopy(nodeToCopy, copyBasic);
        }

        /// <summary>
        /// Paste function for basic version of the nodes   (X)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pasteBasicMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // DoPaste appends any problems to errormsgs through ref; a non-empty result is shown
            // in a dialog after the paste.
            string errormsgs = "";
            MenuItem menuItemSender = sender as MenuItem;
            if (menuItemSender == null)
            {
               return;
             }
            GenericTreeViewModel nodeToCopy = (GenericTreeViewModel)menuItemSender.Tag;
            if (nodeToCopy == null)
            {
                return;
            }
            bool pasteBasic = true;
            // Per-node modification events are suppressed during the paste, and one DataModified
            // is raised afterwards through the normal forwarding method.
            _ignoreDataModifiedEvents = true;
            m_clipBoardMngr.DoPaste(nodeToCopy, ref errormsgs, pasteBasic);
            _ignoreDataModifiedEvents = false;
            m_treeViewModel_DataModified();
            if (errormsgs != "")
            {
                // The dialog is owned by the window that contains this control and shown modally.
                InformationDailog idg = new InformationDailog();
                idg.Owner = Window.GetWindow(this);
                idg.warningText.Text = "Not all data in clipboard are pasted.\r\n" + errormsgs;
                idg.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                idg.ShowDialog();
            }
        }

        /// <summary>
        /// Copy function for nodes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItemSender = sender as MenuItem;
            if (menuItemSender == null)
            {
                return;
            }
            GenericTreeViewModel nodeToCopy = (GenericTreeViewModel)menuItemSender.Tag;
            if (nodeToCopy == null)
            {
                return;
            }
            // Same validity check as the basic copy.
            if (m_allDataValid == false)
            {
                MessageBox.Show("Some values are not valid in this view. Please correct them then make a copy.", "Error!");
                return;
            }
            // false copies the entire node, not only its basic part.
            m_clipBoardMngr.DoCopy(nodeToCopy, false);
        }

        /// <summary>
        /// Paste function for nodes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pasteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string errormsgs = "";
            MenuItem menuItemSender = sender as MenuItem;
            if (menuItemSender == null)
            {
                return;
            }
            GenericTreeViewModel nodeToCopy = (GenericTreeViewModel)menuItemSender.Tag;
            if (nodeToCopy == null)
            {
                return;
            }
            // Same event suppression as the basic paste, with false pasting the entire node.
            _ignoreDataModifiedEvents = true;
            m_clipBoardMngr.DoPaste(nodeToCopy, ref errormsgs, false);
            _ignoreDataModifiedEvents = false;
            m_treeViewModel_DataModified();
            if (errormsgs != "")
            {
                InformationDailog idg = new InformationDailog();
                idg.Owner = Window.GetWindow(this);
                idg.warningText.Text = "Not all data in clipboard are pasted.\r\n" + errormsgs;
                idg.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                idg.ShowDialog();
            }
        }

        /// <summary>
        /// Handler for right mouse click event.
        /// It sets up the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewPreviewMouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            // A new context menu is built on each right click over a copy-paste node: advanced
            // view gets Copy and Paste, basic view gets Basic and Entire variants of both. Each
            // menu item's Tag carries the node's view model, and the item type text is appended to
            // every header.
            TreeViewItem treeViewItem = FindTreeViewParent(e.OriginalSource as DependencyObject);
            if (treeViewItem == null)
            {
                return;
            }
            // The item's Header is cast to GenericTreeViewModel, as in GetHelpKeywordAtPoint.
            GenericTreeViewModel info = (GenericTreeViewModel)treeViewItem.Header;
            if (info.IsCopyPasteNode == true)
            {
                string itemType = info.GetNodeTypeText();
                if (IsBasicView == false)
                {
                    ContextMenu menu = new ContextMenu();
                    MenuItem copyMenu = new MenuItem();
                    MenuItem pasteMenu = new MenuItem();
                    copyMenu.Header = "Copy " + itemType;
                    pasteMenu.Header = "Paste " + itemType;
                    copyMenu.Click += new RoutedEventHandler(this.copyMenuItem_Click);
                    copyMenu.Tag = info;
                    pasteMenu.Click += new RoutedEventHandler(this.pasteMenuItem_Click);
                    pasteMenu.Tag = info;
                    menu.Items.Add(copyMenu);
                    menu.Items.Add(pasteMenu);
                    // The menu is attached to the item and opened explicitly, with the item as
                    // placement target so it appears beside it.
                    treeViewItem.ContextMenu = menu;
                    treeViewItem.ContextMenu.PlacementTarget = treeViewItem;
                    treeViewItem.ContextMenu.IsOpen = true;
                }
                else
                {
                    ContextMenu menu = new ContextMenu();
                    MenuItem copyBasicMenu = new MenuItem();
                    MenuItem pasteBasicMenu = new MenuItem();
                    copyBasicMenu.Header = "Copy Basic " + itemType;
                    pasteBasicMenu.Header = "Paste Basic " + itemType;
                    copyBasicMenu.Click += new RoutedEventHandler(this.copyBasicMenuItem_Click);
                    copyBasicMenu.Tag = info;
                    pasteBasicMenu.Click += new RoutedEventHandler(this.pasteBasicMenuItem_Click);
                    pasteBasicMenu.Tag = info;
                    MenuItem copyMenu = new MenuItem();
                    MenuItem pasteMenu = new MenuItem();
                    copyMenu.Header = "Copy Entire " + itemType;
                    pasteMenu.Header = "Paste Entire " + itemType;
                    copyMenu.Click += new RoutedEventHandler(this.copyMenuItem_Click);
                    copyMenu.Tag = info;
                    pasteMenu.Click += new RoutedEventHandler(this.pasteMenuItem_Click);
                    pasteMenu.Tag = info;
                    menu.Items.Add(copyBasicMenu);
                    menu.Items.Add(pasteBasicMenu);
                    menu.Items.Add(copyMenu);
                    menu.Items.Add(pasteMenu);
                    treeViewItem.ContextMenu = menu;
                    treeViewItem.ContextMenu.PlacementTarget = treeViewItem;
                    treeViewItem.ContextMenu.IsOpen = true;
                }
            }
            // Marked handled even for nodes that are not copy-paste nodes.
            e.Handled = true;
        }
        #endregion

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl + F with either Ctrl key moves focus to the search box.
            if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
            {
                switch (e.Key)
                {
                    case Key.F:
                        BringSearchTextBoxToFocus();
                        break;
                }
            }
        }

        /// <summary>
        /// On the Subtract key, the selection is replaced with "-" and the caret is placed just
        /// after it. Example: Text "1234", SelectionStart 1, SelectionLength 2 gives firstPart "1"
        /// and last part "4", so Text becomes "1-4" with the caret at 2.
        /// </summary>
        private void DBTextBoxControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Subtract:

                    TextBox t = sender as TextBox;
                    if (t != null)
                    {
                        int carretPos = t.SelectionStart;
                        int secondPartStartPos = carretPos + t.SelectionLength;
                        string firstPart = t.Text.Substring(0, carretPos);
                        string lastParyt = t.Text.Substring(secondPartStartPos, t.Text.Length - secondPartStartPos);
                        t.Text = firstPart + "-" + lastParyt;
                        t.SelectionStart = carretPos + 1;
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Pressing Enter pushes the Text binding to its source at once, without waiting for the
        /// binding's normal update trigger; a TextBox with no Text binding is left alone.
        /// </summary>
        private void TextBox_UpdateBindingSourceUponEnterKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox txt = (TextBox)sender;
                if (txt != null)
                {
                    DependencyProperty property = TextBox.TextProperty;
                    BindingExpression binding = BindingOperations.GetBindingExpression(txt, property);
                    if (binding != null)
                    {
                        binding.UpdateSource();
                    }
                }
            }
        }

    }
}

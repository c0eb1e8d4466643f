/*
 * Drives a real-time calibration panel. It turns the session XML for AUDIO_RTC and VOICE_RTC into
 * a navigation tree. When a Block module is picked, it builds index dictionaries, reads each
 * parameter payload from the DSP through the online controller, and shows the calibration view
 * built from those payloads. Selecting another module, closing, batch copy and the view-switch
 * check all call SetDataToDSP(false) first, so pending edits are offered for writing before the
 * selection changes. m_selectedModule and m_selectedIndices are shared state: the two Collect
 * methods rewrite m_selectedIndices, and the calibration view manager is queried with whatever
 * they last left there. AFE_PORTID and ADIE_HANDLE containers use port and codec keys, while other
 * containers use service, DSP and handle keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows.Media;
using System.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;


namespace QACT.QACTView
{
    partial class DatabaseViewRtc : BaseViewWpf
    {
        /// <summary>
        /// Class Name for logging purpose.
        /// </summary>
        private const String LOG_TAG = "DatabaseViewRTC";

        /// <summary>
        /// Set when a rebuilt tree no longer contains the previously selected path. The next
        /// GetPayloadsFromDSP then removes the stale calibration view for the old m_selectedIndices
        /// and clears this flag.
        /// </summary>
        private bool m_isInvalidCalViewActive;
        /// <summary>
        /// Column of m_mainGrid that holds the navigation tree; the expander handlers resize only
        /// this column.
        /// </summary>
        private const int NAVIGATIONVIEW_COLUMN = 0;
        /// <summary>
        /// Source of the RTC session XML, of the DSP get and set calls, and of the calibration view
        /// manager used throughout.
        /// </summary>
        private IOnlineController m_onlineController;
        /// <summary>
        /// It is different from the original full qdb parsed in ACDBQueryTreeView because
        /// For passive calibration, we have non-search indices, search indices and search key,
        /// and we only need to parse the first two groups out.
        /// </summary>
        private XmlNode m_curOrgXmlRTC = null;

        /// <summary>
        /// ModuleTreeViewModel for RTC.
        /// </summary>
        private GenericTreeViewModel m_treeViewModel;

        /// <summary>
        /// Currently selected ModuleTreeView.
        /// </summary>
        private ModuleTreeViewModel m_selectedModule;

        /// <summary>
        /// TreeView tag will contain selected isecond level nodes in a Dictionary data structure.
        ///  1st entry is for service domain (VQFactoryStd_fe/fc/wp), 2nd entry is DSP domain
        ///  and 3rd entry is topology id
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedIndices;

        /// <summary>
        /// Since AUDIO_RTC module has 2 IDs, therefore this is the all ID combination list for
        /// currently selected AUDIO_RTC module.
        /// </summary>
        private List<Dictionary<TABLE_INDEX, uint>> m_IDsForSelectingModuleRTC;

        /// <summary>
        /// Flipped by the instance toggle button. While true, CreateTreeListRTC labels each Block
        /// as name plus "_" plus its instance_id.
        /// </summary>
        protected bool m_isInstanceIdDisplayedRTC = false;

        /// <summary>
        /// Re-entrancy guard shared by both Refresh overloads. A call that arrives while a rebuild
        /// is running returns true without doing anything.
        /// </summary>
        private bool m_isRefreshInProgress = false;

        /// <summary>
        /// Holds the last row of m_CalViewDataOpsGrid after SetDataOperationsStatus removes it, so
        /// the same row can be added back later.
        /// </summary>
        private RowDefinition m_DataOperationsRow;

        #region Constructor
        /// <summary>
        /// Builds an empty navigation tree whose single root model is "DSP_Calibration". The tree's
        /// children are filled later by Refresh. All data buttons stay disabled until a module view
        /// has loaded.
        /// </summary>
        public DatabaseViewRtc(Window ownerWindow, DBViewContext viewContext, IOnlineController onlineController) :
            base(ownerWindow, viewContext, onlineController)
        {
            // This call is required by the designer.
            InitializeComponent();
            // Fills the inherited m_curCalDataTblList through the controller's out parameter.
            m_controller.GetTableList(out m_curCalDataTblList);
            m_selectedIndices = new Dictionary<TABLE_INDEX, uint>();
            m_onlineController = onlineController;
            m_treeViewModel = new GenericTreeViewModel(null, null, "DSP_Calibration");

            // The root model stays the only item of m_TreeView. GenerateNaviTreeView clears and
            // refills its children rather than replacing the root.
            m_TreeView.Items.Add(m_treeViewModel);

            //show a information string in m_calViewContentPresenter
            TextBlock showInfoText = new TextBlock();
            showInfoText.FontSize = 14;
            showInfoText.FontWeight = FontWeights.Bold;
            showInfoText.Text = "Please select a module to start real-time calibration!";
            showInfoText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            showInfoText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // Placeholder text, shown until GetDataAndShowCalibrationView puts a calibration view
            // or an error text in its place.
            m_calViewContentPresenter.Content = showInfoText;

            // The instance toggle is shown only when the base view reports that instance IDs are
            // supported; otherwise it keeps its designer visibility.
            if (m_isInstanceIdsSupported == true)
                m_instanceToggleButtonRTC.Visibility = Visibility.Visible;

            // Get, Set and batch copy are enabled again only by ShowSelectedModuleNodeView or
            // after a calibration view loads successfully.
            m_getButton.IsEnabled = false;
            m_setButton.IsEnabled = false;
            m_batchCopyButton.IsEnabled = false;
        }

        #endregion

        /// <summary>
        /// Exapnder operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            // On expand, the navigation column gets a 100-pixel minimum and auto width, so it
            // sizes to the tree without collapsing.
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 100;
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }

        /// <summary>
        /// Event handler of collpse expander
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            // On collapse, the minimum drops to 0 so the auto-width column can shrink down to the
            // expander header.
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 0;
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }

        /// <summary>
        /// Get button handler: re-reads all payloads of the selected module from the DSP and
        /// rebuilds its view, under a wait cursor.
        /// </summary>
        private void m_getButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // GetDataAndShowCalibrationView catches its own exceptions, so this catch only
                // sees what escapes that method.
                GetDataAndShowCalibrationView();
            }
            catch (Exception ex)
            {
                String errStr = "Unknown error for getting data from DSP!\r\n";
                System.Windows.MessageBox.Show(errStr, "Error!" +
                DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
                // The dialog shows only a fixed text; the exception message and stack trace go
                // only to the log.
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, errStr + ex.Message, ex.StackTrace);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Set button handler: passing true writes unsaved edits without the confirmation prompt.
        /// </summary>
        private void m_setButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The return value is ignored here; SetDataToDSP reports its outcome through the
                // log window and message boxes.
                SetDataToDSP(true);
            }
            catch (Exception ex)
            {
                String errStr = "Unknown error for setting data to DSP!\r\n";
                System.Windows.MessageBox.Show(errStr, "Warning! " +
                DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, errStr + ex.Message, ex.StackTrace);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// RT Session file has been changed. Update RT view
        /// </summary>
        /// <returns></returns>
        public override bool Refresh()
        {
            // A nested call during a rebuild reports success, so callers cannot tell that nothing
            // was rebuilt.
            if (m_isRefreshInProgress == true)
                return true;
            m_isRefreshInProgress = true;

            bool retVal = true;
            XmlNode curQdb; //curQdb represents session file includes valid payload information
            // Pulls the latest RTC session XML from the online controller. A null result leaves
            // the tree and m_curOrgXmlRTC as they were and returns false.
            m_onlineController.GetRtcSessionData(out curQdb);
            if (curQdb != null)
            {
                // The stored XML must be replaced before the rebuild, because GenerateNaviTreeView
                // reads m_curOrgXmlRTC rather than a parameter.
                m_curOrgXmlRTC = curQdb;
                GenerateNaviTreeView();
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            // retVal reports only whether session data was present; the bool returned by
            // GenerateNaviTreeView is not used.
            m_isRefreshInProgress = false;
            return retVal;
        }

        /// <summary>
        /// Session data has been changed. Update RT view with the given data
        /// </summary>
        /// <returns></returns>
        public override bool Refresh(XmlNode sessionData)
        {
            // Same flow as the parameterless Refresh, but with XML supplied by the caller instead
            // of fetched from the controller.
            if (m_isRefreshInProgress == true)
                return true;
            m_isRefreshInProgress = true;

            bool retVal = true;
            if (sessionData != null)
            {
                m_curOrgXmlRTC = sessionData;
                GenerateNaviTreeView();
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            m_isRefreshInProgress = false;
            return retVal;
        }

        /// <summary>
        /// Updates the get button state. This method is required to enable and disable
        /// the get button acording to the node selection in full QCT only view.
        /// </summary>
        /// <returns></returns>
        public override void UpdateGetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices )
        {
            // Only the enable state is applied; this view does not use selectedIndices.
            m_getButton.IsEnabled = isEnable;
        }

       /// <summary>
        /// Updates the set button state. This method is required to enable and disable
       /// the set button acording to the node selection in full QCT only view.
       /// </summary>
       /// <returns></returns>
        public override void UpdateSetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            // Only the enable state is applied; this view does not use selectedIndices.
            m_setButton.IsEnabled = isEnable;
        }
        /// <summary>
        /// Flag to enable or disable auto refresh functionality
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="selectedIndices"></param>
        public override void IsAutoRefreshRtc(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            // No Implementaiton
        }

        /// <summary>
        /// Checks if the data needs to be set to the target
        /// and sets the view switch accordingly
        /// </summary>
        /// <returns></returns>
        public override bool GetViewSwitchStatus()
        {
            // Called before the main window switches views. SetDataToDSP(false) asks about unsaved
            // edits. It returns false only when the user chooses to fix invalid data, or when the
            // edited module data cannot be read, and false keeps the switch from happening.
            bool retval = SetDataToDSP(false);
            return retval;
        }

        #region Code to manage XmlNode Tree

        /// <summary>
        /// Creates the left side tree view using XmlNode of RTC info from session mgr cache
        /// </summary>
        /// <returns></returns>
        public bool GenerateNaviTreeView()
        {
            // Rebuilds the whole tree from m_curOrgXmlRTC, then tries to reselect the module that
            // was selected before. Every exception is logged and turned into false, leaving
            // buttons and flags as they were when it was thrown.
            bool result = true;

            try
            {
                // The selection path is captured before the children are cleared, so the same
                // module can be found again in the new tree.
                string selectedModulePath = "";
                if (m_selectedModule != null)
                    m_selectedModule.GetFullPath(ref selectedModulePath);

                // Set the tree view header
                m_treeViewModel.DisplayText = m_curOrgXmlRTC.Name;
                // The root's display text comes from the XML root element's name.
                GenericTreeViewModel treeNode = m_treeViewModel;
                // Old child models are discarded. m_selectedModule keeps pointing at an old model
                // until the path lookup below replaces it.
                treeNode.Children.Clear();
                foreach (XmlNode xmlFirstChild in m_curOrgXmlRTC)
                {
                    // Top-level elements without children get no tree node at all.
                    if (xmlFirstChild.ChildNodes.Count == 0) continue;//it probably means there's no panel symbol
                    String nodeDisplayText = xmlFirstChild.Name;
                    GenericTreeViewModel parent = new GenericTreeViewModel(treeNode, xmlFirstChild, nodeDisplayText);
                    treeNode.Children.Add(parent);
                    // AUDIO_RTC children are grouped by COPP direction first, and VOICE_RTC
                    // children are added recursively. A top-level element with any other name is
                    // still added, but as a node with no children.
                    if (xmlFirstChild.Name.Equals("AUDIO_RTC") == true)
                    {
                        CreateAudioRTCTreeList(xmlFirstChild, parent);
                    }
                    else if (xmlFirstChild.Name.Equals("VOICE_RTC") == true)
                    {
                        CreateTreeListRTC(xmlFirstChild, parent);
                    }
                }

                if (selectedModulePath != "")
                {
                    // Example: a saved path "A/B/C" becomes the segments A, B, C, which FindPath
                    // looks up from depth 0 of the root model.
                    string[] moduleTreePath = selectedModulePath.Split(new char[] { '/' });
                    GenericTreeViewModel selectedModuleTreeViewItem = null;
                    selectedModuleTreeViewItem = treeNode.FindPath(moduleTreePath, 0);
                    if (selectedModuleTreeViewItem != null)
                    {
                        // Only a module node restores the selection. Showing it may first prompt
                        // about unsaved edits, and then it reloads the module's payloads from the
                        // DSP.
                        if (selectedModuleTreeViewItem is ModuleTreeViewModel)
                        {
                            m_selectedModule = (selectedModuleTreeViewItem as ModuleTreeViewModel);
                            m_selectedModule.IsSelected = true;
                            ShowSelectedModuleNodeView(m_selectedModule);
                        }
                    }
                    else
                    {
                        // The old selection no longer exists. The stale view is marked for removal
                        // on the next get, and the data buttons are disabled, while
                        // m_selectedModule still refers to the old model.
                        m_isInvalidCalViewActive = true;
                        m_getButton.IsEnabled = false;
                        m_setButton.IsEnabled = false;
                        m_batchCopyButton.IsEnabled = false;
                    }
                }
                // The navigation expander is opened after every successful rebuild.
                m_treeViewExpander.IsExpanded = true;//Expand the Expander
            }
            catch (Exception ex)
            {
                // The message and stack trace go to the log only; no dialog is shown.
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG,
                    "Failed to generate navigation tree view for RTC due to exception = " + ex.Message, ex.StackTrace);
                return false;
            }
            return result;
        }

        /// <summary>
        /// CreateStreamTree for AUDIO_RTC node
        /// </summary>
        /// <param name="rtcNode"> Xml Node containing AUDIO_RTC element</param>
        /// <param name="tNode"> corresponding wpf tree node, which might not be the TreeViewItem in UI</param>
        private void CreateAudioRTCTreeList(XmlNode rtcNode, GenericTreeViewModel tNode)
        {
            // The three direction groups are created up front but attached only if they end up
            // with children. Their order among the AUDIO_RTC children is RX, then TX, then RX&TX.
            GenericTreeViewModel rxTreeNode = new GenericTreeViewModel(tNode, rtcNode, "COPP_RX");
            GenericTreeViewModel txTreeNode = new GenericTreeViewModel(tNode, rtcNode, "COPP_TX");
            GenericTreeViewModel cppTreeNode = new GenericTreeViewModel(tNode, rtcNode, "COPP_RX&TX");
            foreach (XmlNode xNode in rtcNode)
                {
                    if (xNode.Name.Equals("COPP_HANDLE") == true)
                    {
                        // The direction comes from the first ACTIVE_DEVICE child that has a type
                        // attribute, or is empty if none has one.
                        string dspAreaMask = GetDSPAreaMask(xNode);
                        string copp_id = "";
                        if (xNode.Attributes["ID"] != null)
                        {
                            // COPP ID
                            copp_id = xNode.Attributes["ID"].Value;
                        }
                         // Example: a COPP_HANDLE with ID "5" and type "RX" renames the RX group
                         // to "COPP_RX_5". A second RX handle with ID "7" makes it "COPP_RX_5_7".
                         // Any other mask, including an empty one, goes to the RX&TX group without
                         // a suffix.
                         switch (dspAreaMask)
                        {
                            case "RX":
                                rxTreeNode.DisplayText = rxTreeNode.DisplayText + "_" + copp_id;
                                CreateTreeListRTC(xNode, rxTreeNode);
                                break;
                            case "TX":
                                txTreeNode.DisplayText = txTreeNode.DisplayText + "_" + copp_id;
                                CreateTreeListRTC(xNode, txTreeNode);
                                break;
                            default:
                                CreateTreeListRTC(xNode, cppTreeNode);
                                break;
                            }
                }
            }


            // A group is attached only if at least one module subtree was added under it, so empty
            // directions produce no node.
            if (rxTreeNode.Children.Count > 0)
            {
                tNode.Children.Add(rxTreeNode);
            }
            if (txTreeNode.Children.Count > 0)
            {
                tNode.Children.Add(txTreeNode);
            }
            if (cppTreeNode.Children.Count > 0)
            {
                tNode.Children.Add(cppTreeNode);
            }
        }

        /// <summary>
        /// Identifies the DSP area of COPP node (RX/TX/RX_TX)
        /// </summary>
        /// <param name="COPPnode">Xml node with tag name COPP_HANDLE</param>
        /// <returns></returns>
        private string GetDSPAreaMask(XmlNode COPPnode)
        {
            // The empty result sends the COPP_HANDLE to the combined RX&TX group in
            // CreateAudioRTCTreeList.
            string result = "";

            foreach (XmlNode deviceNode in COPPnode)
            {
                if (deviceNode.Name.Equals("ACTIVE_DEVICE") == true)
                {
                    if (deviceNode.Attributes["type"] != null)
                    { // dsp area
                        // The first ACTIVE_DEVICE that has a type wins; any later device elements
                        // are not examined.
                        return deviceNode.Attributes["type"].Value;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Create tree list recursively
        /// </summary>
        /// <param name="xNode"></param>
        /// <param name="parent"></param>
        private void CreateTreeListRTC(XmlNode xNode, GenericTreeViewModel parent)
        {
            // Declared outside the loop, so a Block without instance_id reuses the instanceID of
            // the previous Block while IDs are displayed.
            String instanceID = "";
            //1st level child
            foreach (XmlNode xChildChild in xNode)
            {


                // The first child that has no name, or that has an emptyModule attribute, ends the
                // whole method, so its later siblings are not added either.
                if (xChildChild.Attributes["name"] == null || xChildChild.Attributes["emptyModule"] != null)
                {
                    return;//it probably means there's no panel symbol
                }

                string nodeDisplayText = xChildChild.Attributes["name"].Value;
                GenericTreeViewModel subTree;

                // Non-Block elements become plain container nodes. With appTypeName, a name "M"
                // and appTypeName "T" give the label "M (T)".
                if (string.Equals(xChildChild.Name, "Block") == false)
                {
                    // The cast assumes the child is an element; other node kinds would throw an
                    // invalid-cast exception here.
                    if(((XmlElement)xChildChild).HasAttribute("appTypeName") == true)
                    {
                        string appendString = "";
                        appendString = "(" + xChildChild.Attributes["appTypeName"].Value + ")";
                        appendString = nodeDisplayText + " " + appendString;
                        subTree = new GenericTreeViewModel(parent, null, appendString);
                    }
                    else
                    {
                        subTree = new GenericTreeViewModel(parent, null, nodeDisplayText);
                    }
                }
                else
                {
                    
                    // Blocks become ModuleTreeViewModel, the only node type that the selection
                    // handler and the path reselection act on.
                    if (m_isInstanceIdDisplayedRTC == true)
                    {
                        if (xChildChild.Attributes["instance_id"] != null)
                            instanceID = xChildChild.Attributes["instance_id"].Value;
                        // Example: a Block named "M" with instance_id "2" is labelled "M_2" while
                        // instance IDs are shown.
                        nodeDisplayText = nodeDisplayText + "_" + instanceID;
                    }
                    subTree = new ModuleTreeViewModel(parent, null, nodeDisplayText);
                }

                // Recursion goes only into containers, so the children of a Block, such as its
                // view definitions, never become tree nodes.
                if (xChildChild.HasChildNodes == true && xChildChild.Name != "Block")
                    CreateTreeListRTC(xChildChild, subTree);
                //only add the tree node if it has some children.
                if (subTree.Children.Count > 0 || xChildChild.Name == "Block")
                {
                    // Only nodes that are added get their XML element as Tag. The ID collectors
                    // later read Tag and Parent.Tag to build keys.
                    subTree.Tag = xChildChild;
                    // The tooltip shows the raw ID attribute text exactly as it appears in the
                    // XML.
                    if (xChildChild.Name == "Block" && xChildChild.Attributes["ID"] != null)
                    {
                        String moduleID = xChildChild.Attributes["ID"].Value;
                        subTree.ToolTipText = "Module ID: " + moduleID;
                    }
                    parent.Children.Add(subTree);
                }
            }
        }

        /// <summary>
        /// get information node from the dummy node
        /// </summary>
        /// <param name="dummyNode"></param>
        /// <returns></returns>
        private XmlNode GetInfoNode(XmlNode dummyNode)
        {
            // Returns the nearest ancestor of the argument that has no "dummy" attribute, walking
            // past any number of dummy levels. It returns null for a null argument or a parentless
            // node. Example: called with a dummy node whose parent is AFE_PORTID, it returns that
            // AFE_PORTID node.
            if (dummyNode == null)
            {
                return null;
            }

            if (dummyNode.ParentNode != null)
            {
                if (dummyNode.ParentNode.Attributes["dummy"] != null)
                {
                    return GetInfoNode(dummyNode.ParentNode);
                }
                else
                {
                    return dummyNode.ParentNode;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Generates list of isecond level ID Key Pair list to select module in RTC
        /// Needed because AUDIO_RTC has 2 IDs associated with it
        /// </summary>
        /// <returns> Takes node as its input except of firsts level node like AUDIO_RTC or VOICE_RTC</returns>
        private List<Dictionary<TABLE_INDEX, UInt32>> CollectAllIDsForCurSelectedModuleInRTC()
        {
            // Builds one key dictionary per search key of the selected module, for non-AFE
            // containers. The container is the XML on the module's parent tree node, and its
            // service_ID and DSP_ID attributes must exist, or reading their Value throws.
            List<Dictionary<TABLE_INDEX, UInt32>> retVal = new List<Dictionary<TABLE_INDEX, uint>>();
            // The parent tree node's Tag is the container element whose attributes supply the
            // service, DSP and handle IDs.
            XmlNode corrNode = m_selectedModule.Parent.Tag;

            UInt32 vqSvcID = ConverterUtils.ConvertIDStrToUInt32(corrNode.Attributes["service_ID"].Value);
            UInt32 dspID = ConverterUtils.ConvertIDStrToUInt32(corrNode.Attributes["DSP_ID"].Value);

            UInt32 fieldCopp = 0;
            UInt32 fieldRx = 0;
            UInt32 fieldTx = 0;
            // A plain ID becomes the handle key. "A&B" splits into an RX sync ID A and a TX sync
            // ID B. An ID with '&' that does not split into exactly two non-empty parts leaves
            // both at 0, and both are still added as 0 below.
            if (corrNode.Attributes["ID"] != null)
            {
                string lowerModuleCombinedId = corrNode.Attributes["ID"].Value;
                if (lowerModuleCombinedId.Contains("&") == false)
                {
                    fieldCopp = ConverterUtils.ConvertIDStrToUInt32(lowerModuleCombinedId);
                }
                else
                {
                    string[] lowerModuleIDList = lowerModuleCombinedId.Split(new char[] { '&' },
                    StringSplitOptions.RemoveEmptyEntries);
                    if (lowerModuleIDList.Length == 2)
                    {
                        fieldRx = ConverterUtils.ConvertIDStrToUInt32(lowerModuleIDList[0]);
                        fieldTx = ConverterUtils.ConvertIDStrToUInt32(lowerModuleIDList[1]);
                    }
                }
            }

            XmlNode moduleNode = m_selectedModule.Tag;
            UInt32 moduleId = ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["ID"].Value);

            // The instance key is added only when instances are supported and the Block actually
            // carries an instance_id.
            UInt32? instance_id = null;
            if (m_isInstanceIdsSupported == true && moduleNode.Attributes["instance_id"] != null)
            {
                instance_id = ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["instance_id"].Value);
            }

            // Side effect on the shared view context: TopologyId is taken from the
            // paraentTopologyId attribute, spelled as in the XML, or reset to 0. This happens even
            // when no search keys are found afterwards.
            if(m_isInstanceIdsSupported == true && moduleNode.Attributes["paraentTopologyId"] != null)
            {
                m_viewContext.TopologyId = ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["paraentTopologyId"].Value);
            }
            else
            {
                m_viewContext.TopologyId = 0;
            }
            // Search keys come from the first child's RT_VIEW element, or from DATA_VIEW if
            // RT_VIEW is absent. With neither, the list is empty and m_selectedIndices keeps the
            // previous module's keys, because it is cleared only inside this branch.
            if (moduleNode.FirstChild != null)
            {
                XmlNode child = moduleNode.FirstChild;
                XmlNode realTimeKeyNode = child.SelectSingleNode("RT_VIEW");
                if (realTimeKeyNode == null)
                    realTimeKeyNode = child.SelectSingleNode("DATA_VIEW");
                if (realTimeKeyNode != null)
                {
                    // add search IDs and module ID
                    m_selectedIndices.Clear();
                    m_selectedIndices.Add(TABLE_INDEX.AV_SERVICE_ID, vqSvcID);
                    m_selectedIndices.Add(TABLE_INDEX.DSP_ID, dspID);
                    m_selectedIndices.Add(TABLE_INDEX.MODULE, moduleId);

                    if (corrNode.Attributes["ID"] != null)
                    {
                        if (corrNode.Attributes["ID"].Value.Contains("&") == false)
                        {
                            m_selectedIndices.Add(TABLE_INDEX.AV_HANDLE_ID, fieldCopp);
                        }
                        else
                        {
                            m_selectedIndices.Add(TABLE_INDEX.RTC_RSYNC_ID, fieldRx);
                            m_selectedIndices.Add(TABLE_INDEX.RTC_TSYNC_ID, fieldTx);

                        }
                    }
                    if (instance_id.HasValue)
                    {
                        m_selectedIndices.Add(TABLE_INDEX.INSTANCE, instance_id.Value);
                    }

                    // now modify search id for each case
                    foreach (XmlNode key in realTimeKeyNode)
                    {
                        // Every key child must have an I_id attribute, or reading its Value
                        // throws.
                        UInt32 searchId = ConverterUtils.ConvertIDStrToUInt32(key.Attributes["I_id"].Value);
                        Dictionary<TABLE_INDEX, UInt32> temp = new Dictionary<TABLE_INDEX, uint>(m_selectedIndices);
                        temp.Add(TABLE_INDEX.PARAM, searchId);
                        retVal.Add(temp);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Generates list of isecond level ID Key Pair list to select module in RTC
        /// Special function for AFE and ADIE
        /// </summary>
        /// <returns> Takes node as its input except of firsts level node like AUDIO_RTC or VOICE_RTC</returns>
        private List<Dictionary<TABLE_INDEX, UInt32>> CollectAllIDsForCurSelectedModuleInRTCForAfeOrCodec(XmlNode devNode, bool isSetCommand)
        {
            // The mode comes from the container's element name. Any other name leaves both flags
            // false, and then only the single-ID branch below can add a key.
            bool isAfeOrCodec_PID = false;
            bool isADieCodec_PID = false;

            if (devNode.Name == "AFE_PORTID")
            {
                isAfeOrCodec_PID = true;
            }
            else if (devNode.Name == "ADIE_HANDLE")
            {
                isADieCodec_PID = true;
            }

            List<Dictionary<TABLE_INDEX, UInt32>> retVal = new List<Dictionary<TABLE_INDEX, uint>>();

            // The container's ID attribute is required. A value with '&' holds an RX and a TX
            // part; a value without it holds one audio port.
            string ids = devNode.Attributes["ID"].Value;

            // Unlike the non-AFE collector, the shared keys are cleared right away, even if no
            // search keys turn out to exist.
            if (m_selectedIndices == null)
                m_selectedIndices = new Dictionary<TABLE_INDEX, uint>();
            else
                m_selectedIndices.Clear();

            // Here the module's own Block element supplies the module ID, the instance ID and the
            // search keys; its parent supplies the direction used in get mode.
            XmlNode corrNode = m_selectedModule.Tag;
            if (ids.Contains("&") == true)
            {
                string[] lowerModuleIDList = ids.Split(new char[] { '&' },
                    StringSplitOptions.RemoveEmptyEntries);
                if (lowerModuleIDList.Length == 2)
                {
                    String rxId = lowerModuleIDList[0];
                    String txId = lowerModuleIDList[1];

                    // Set Command AFE table using this information
                    if (isSetCommand == true)
                    {
                        m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, ConverterUtils.ConvertIDStrToUInt32(rxId));
                        m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, ConverterUtils.ConvertIDStrToUInt32(txId));
                    }
                    // Get command AFE table using this information
                    else if (isAfeOrCodec_PID == true)
                    {
                        XmlNode copp_handleNode = corrNode.ParentNode;
                        if (copp_handleNode != null)
                        {
                            if (copp_handleNode.Attributes["type"] != null)
                            {
                                string dspAreaMask = copp_handleNode.Attributes["type"].Value;

                                if (dspAreaMask == "RX")
                                {
                                    m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, ConverterUtils.ConvertIDStrToUInt32(txId));
                                }
                                else if (dspAreaMask == "TX")
                                {
                                    m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, ConverterUtils.ConvertIDStrToUInt32(rxId));
                                }
                                else
                                {
                                    m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, ConverterUtils.ConvertIDStrToUInt32(rxId));
                                }
                            }
                            else
                            {
                                m_selectedIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, ConverterUtils.ConvertIDStrToUInt32(rxId));
                            }
                        }
                    }

                    // Set Command and Get Command are same for CODEC table
                    if (isADieCodec_PID == true)
                    {
                        m_selectedIndices.Add(TABLE_INDEX.ADIE_HANDLE_ID, ConverterUtils.ConvertIDStrToUInt32(txId));
                    }
                }
            }
            else
            {
                    m_selectedIndices.Add(TABLE_INDEX.AFE_AUDIO_PORT_ID, ConverterUtils.ConvertIDStrToUInt32(ids));
            }
            String thirdLevelModuleId = corrNode.Attributes["ID"].Value;

            UInt32? instance_id = null;
            if (m_isInstanceIdsSupported == true && corrNode.Attributes["instance_id"] != null)
            {
                instance_id = ConverterUtils.ConvertIDStrToUInt32(corrNode.Attributes["instance_id"].Value);
            }

            // The Block must have a first child; if it has none, child is null and the call below
            // throws.
            XmlNode child = corrNode.FirstChild;
            XmlNode realTimeKeyNode = child.SelectSingleNode("RT_VIEW");
            if (realTimeKeyNode == null)
                realTimeKeyNode = child.SelectSingleNode("DATA_VIEW");
            if (realTimeKeyNode != null)
            {
                // now find module id and add to all of them
                UInt32 moduleId = ConverterUtils.ConvertIDStrToUInt32(thirdLevelModuleId);

                m_selectedIndices.Add(TABLE_INDEX.MODULE, moduleId);

                if (instance_id.HasValue)
                {
                    m_selectedIndices.Add(TABLE_INDEX.INSTANCE, instance_id.Value);
                }

                // now modify search id for each case
                foreach (XmlNode key in realTimeKeyNode)
                {
                    UInt32 searchId = ConverterUtils.ConvertIDStrToUInt32(key.Attributes["I_id"].Value);
                    Dictionary<TABLE_INDEX, UInt32> temp = new Dictionary<TABLE_INDEX, uint>(m_selectedIndices);
                    temp.Add(TABLE_INDEX.PARAM, searchId);
                    retVal.Add(temp);
                }
            }

            return retVal;
        }
        #endregion

        #region Code to get/set dsp data and show calview
        /// <summary>
        /// Gets the data from dsp using native dll
        /// </summary>
        /// <returns>a dictionary: key - payload id (QACT internally uses uint), value - payload value</returns>
        private Dictionary<UInt32, Byte[]> GetPayloadsFromDSP()
        {
            bool logToui = true;

            // The stale view is removed with the previous keys, before the collectors below
            // overwrite m_selectedIndices.
            if (m_isInvalidCalViewActive)
            {
                m_onlineController.CalibrationViewManager.RemoveCalibrationView(m_viewContext,
                    m_selectedIndices);
                m_isInvalidCalViewActive = false;
            }

            Dictionary<UInt32, Byte[]> pidValPairs = new Dictionary<UInt32, Byte[]>();

            // Only Block elements are read. For any other node the method returns null, not an
            // empty dictionary.
            XmlNode corrNode = m_selectedModule.Tag;
            if (corrNode.Name != "Block")
            {
                return null;
            }
            StringBuilder getBuilder = new StringBuilder();

            bool retValForAll = true;

            // The container that decides the AFE or AV path is the Block's parent, with dummy
            // wrapper levels skipped.
            XmlNode infoNode = corrNode.ParentNode;
            if (infoNode.Attributes["dummy"] != null)
            {
                infoNode = GetInfoNode(corrNode.ParentNode);
            }

            // Without a usable container, an empty map is returned and no DSP call is made.
            if (infoNode == null)
            {
                return pidValPairs;
            }
            bool isAfeorCodecPId = false;
            bool isSuccessForGetCommand = true;

            if (infoNode.Name == "AFE_PORTID" || infoNode.Name == "ADIE_HANDLE")
            {
                // isAfeorCodecPId is false here, so the collector runs in get mode and picks a
                // single direction's port ID.
                m_IDsForSelectingModuleRTC = CollectAllIDsForCurSelectedModuleInRTCForAfeOrCodec(infoNode, isAfeorCodecPId);
                foreach (Dictionary<TABLE_INDEX, uint> Ids in m_IDsForSelectingModuleRTC)
                {
                    UInt32 pidValue = Ids[TABLE_INDEX.PARAM];
                    Byte[] byteBuffer = null;

                    QACTRESULT result;

                        // The AFE path records a failed result, but still uses any buffer the call
                        // returns.
                        result = this.m_onlineController.OnlineControllerHandle.GetDataRTC(RTC_MODULE_TYPE.AFE, Ids, ref byteBuffer);
                        if (result.Result != RESULT.SUCCESS)
                            isSuccessForGetCommand = false;

                    // A missing buffer marks the whole get as partial, even if every other PID
                    // arrived.
                    if (byteBuffer != null)
                    {
                        pidValPairs.Add(pidValue, byteBuffer);
                        if (logToui == true)
                            getBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data received: " +
                            ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                    }
                    else
                    {
                        retValForAll = false;
                        if (logToui == true)
                            getBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "]: no data received.\r\n");
                    }
                }
                // A failed AFE command only adds this notice. The module's name attribute is read
                // here, so it must exist.
                if (isSuccessForGetCommand == false)
                {
                    String mName = m_selectedModule.Tag.Attributes["name"].Value;
                    if (logToui == true)
                        UpdateLogWindow(mName + " is disabled on target. Its previously set calibration data is being shown in UI.", LogMsgTypes.Information);
                }
            }
            else
            {
                m_IDsForSelectingModuleRTC = CollectAllIDsForCurSelectedModuleInRTC();
                foreach (Dictionary<TABLE_INDEX, uint> Ids in m_IDsForSelectingModuleRTC)
                {
                    UInt32 pidValue = Ids[TABLE_INDEX.PARAM];
                    Byte[] byteBuffer = null;

                    QACTRESULT result;
                    // The AV path never looks at the result object; success is judged only by
                    // whether a buffer came back.
                    result = this.m_onlineController.OnlineControllerHandle.GetDataRTC(RTC_MODULE_TYPE.AV, Ids, ref byteBuffer);
                    if (byteBuffer != null)
                    {
                        // Dictionary.Add throws if two search keys share the same I_id, because
                        // both map to the same PID key.
                        pidValPairs.Add(pidValue, byteBuffer);
                        if (logToui == true)
                        {
                            // Payloads of 10000 bytes or more are logged by length only, to keep
                            // the log window readable.
                            if (byteBuffer.Length < 10000)
                                getBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data received: " +
                                ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                            else
                            {
                                getBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data received: ");
                                getBuilder.Append("<Large Data of length = " + byteBuffer.Length + ">\r\n");
                            }

                        }
                    }
                    else
                    {
                        retValForAll = false;
                        if (logToui == true)
                            getBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "]: no data received.\r\n");
                    }
                }
            }

            // The success message needs every buffer and, on the AFE path, every command to have
            // succeeded. If all buffers arrived but an AFE command failed, only the
            // disabled-module notice appears.
            if (retValForAll == true)
            {
                if (isSuccessForGetCommand == true)
                {
                    if (logToui == true)
                        UpdateLogWindow("'Get Data DSP' was successful.", getBuilder.ToString(), LogMsgTypes.Information);
                }
            }
            else
            {
                String format = "'Get Data DSP' failed! Not all PID data was received.\r\n";
                if (logToui == true)
                    UpdateLogWindow(format, getBuilder.ToString(), LogMsgTypes.Information);
            }
            // Partial results are returned as they are; callers receive whatever PIDs did arrive.
            return pidValPairs;
        }

        /// <summary>
        /// Sets the data to DSP using native dll
        /// </summary>
        /// <param name="settingData"> When it is false, a message box asks the user
        /// to confirm setting modified data. True means no popup window at all.
        /// Mostly, when switch to other tab in main window RT tab, we call
        /// this function with false parameter.
        /// </param>
        private bool SetDataToDSP(bool settingData)
        {
            // Checks the view status for the current mode and m_selectedIndices, which still hold
            // the last collected module's keys. Invalid data asks whether to fix it. Unsaved data
            // is written, after a prompt when settingData is false. Any other status writes
            // nothing.
            try
            {
                CALVIEW_STATUS status;
                m_onlineController.CalibrationViewManager.GetCalibrationViewStatus(m_viewContext.CalibrationMode,
                    m_selectedIndices, out status);

                // Yes returns false, so the caller stops its selection change, view switch or
                // batch copy and leaves the edits for fixing. No returns true without writing
                // anything.
                if (status == CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    // invalidated data
                    String errStr = "Invalid data!";
                    MessageBoxResult modalResult = System.Windows.MessageBox.Show(
                    errStr + "\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.",
                    "There is invalid data!!!" +
                        DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.YesNo,
                        MessageBoxImage.Hand);

                    if (modalResult == MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
                else if (status == CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    bool toSetDataToDSP = false;
                    // Declining reloads the module from the DSP and then clears every calibration
                    // view's edits, not just this module's.
                    if (settingData == false)
                    {
                        MessageBoxResult result = System.Windows.MessageBox.Show("Data for: '" + m_selectedModule.Tag.Attributes["name"].Value +
                         "' has been modified. \r\nDo you want to set the modified data?", "Warning! " +
                           DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo);
                        if (result == MessageBoxResult.Yes)
                        {
                            toSetDataToDSP = true;
                        }
                        else
                        {
                            toSetDataToDSP = false;

                            // Since we won't set data, update payload UI as DSP read data
                            status = CALVIEW_STATUS.CVS_INITIALIZED;
                            GetDataAndShowCalibrationView();

                            // And do not retain previous modifications
                            m_onlineController.CalibrationViewManager.ClearAllCalibrationViews();
                        }
                    }
                    else
                    {
                        // The explicit Set button skips the prompt and always writes.
                        toSetDataToDSP = true;
                    }
                    if (toSetDataToDSP == true)
                    {
                        bool isSetSuccess = false;
                        Dictionary<uint, byte[]> pidValPairs = null;
                        IModuleData moduleData;

                        // The edited payloads come from the view manager. Any failure to get them
                        // leaves pidValPairs null, which produces the error box and a false
                        // result.
                        QACTRESULT setResult = this.m_onlineController.CalibrationViewManager.GetModuleData(m_viewContext.CalibrationMode,
                                      this.m_selectedIndices, out moduleData);
                        if (setResult.Result == RESULT.SUCCESS)
                            moduleData.GetAllPIDData(out pidValPairs);

                        if (pidValPairs == null)
                        {
                            System.Windows.MessageBox.Show("Cannot set data for this node. " +
                                "Please check log file for details.", "Error! " +
                                        DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                                     MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                            return false;
                        }

                        // get module sub-keys
                        XmlNode tag = m_selectedModule.Parent.Tag;
                        if (tag.Attributes["dummy"] != null)
                        {
                            tag = GetInfoNode(tag);
                        }
                        bool isSetAllSuccess = true;
                        StringBuilder setBuilder = new StringBuilder();

                        if (tag.Name == "AFE_PORTID" || tag.Name == "ADIE_HANDLE")
                        {
                            bool isAfeOrCodecPID = true; // set command for AFE  and ADIE PID

                            // Set mode makes the collector add both RX and TX port IDs, plus the
                            // codec key for ADIE_HANDLE.
                            m_IDsForSelectingModuleRTC = CollectAllIDsForCurSelectedModuleInRTCForAfeOrCodec(tag, isAfeOrCodecPID);
                            foreach (Dictionary<TABLE_INDEX, uint> Ids in m_IDsForSelectingModuleRTC)
                            {
                                UInt32 pidValue = Ids[TABLE_INDEX.PARAM];
                                Byte[] byteBuffer = null;

                                // Only PIDs present in the edited module data are written; search
                                // keys without edited data are skipped silently.
                                if (pidValPairs.TryGetValue(pidValue, out byteBuffer) == true)
                                {                                 
                                        setResult = this.m_onlineController.OnlineControllerHandle.SetDataRTC(RTC_MODULE_TYPE.AFE, Ids, byteBuffer);
                                   
                                    if (setResult.Result != RESULT.SUCCESS)
                                    {
                                        isSetAllSuccess = false;
                                        setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] set data failed: " +
                                        ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                                    }
                                    else
                                    {
                                        setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data set: " +
                                                ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                                    }
                                    
                                }
                            }
                        }
                        else
                        {
                            // The collector rebuilds fresh per-PID copies, and the handle key is
                            // then removed from each copy before the AV write. m_selectedIndices
                            // itself keeps the handle key for the later status and completion
                            // calls.
                            m_IDsForSelectingModuleRTC = CollectAllIDsForCurSelectedModuleInRTC();
                            foreach (Dictionary<TABLE_INDEX, uint> Ids in m_IDsForSelectingModuleRTC)
                            {
                                if (Ids.ContainsKey(TABLE_INDEX.AV_HANDLE_ID))
                                {
                                    Ids.Remove(TABLE_INDEX.AV_HANDLE_ID);
                                }
                                UInt32 pidValue = Ids[TABLE_INDEX.PARAM];
                                Byte[] byteBuffer = null;

                                if (pidValPairs.TryGetValue(pidValue, out byteBuffer) == true)
                                {
                                    setResult = this.m_onlineController.OnlineControllerHandle.SetDataRTC(RTC_MODULE_TYPE.AV, Ids, byteBuffer);

                                    if (setResult.Result != RESULT.SUCCESS)
                                    {
                                        isSetAllSuccess = false;
                                        UInt32 moduleId = Ids[TABLE_INDEX.MODULE];
                                        // Two specific module IDs get a sampling-rate hint in the
                                        // log instead of the payload dump.
                                        if (moduleId == 0x10F23)
                                        {
                                            setBuilder.Append("RX_VOICE_MBDRC_V2 set operation failed." +
                                            "Incorrect sampling rate may be selected for tuning\r\n");
                                        }
                                        else if (moduleId == 0x1090B)
                                        {
                                            setBuilder.Append("AUDIO_MBDRC_V3 set operation failed." +
                                                "Incorrect sampling rate may be selected for tuning\r\n");
                                        }
                                        else
                                        {
                                            if (byteBuffer.Length < 10000)
                                                setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] set data failed: " +
                                                ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                                            else
                                            {
                                                setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] set data failed. \r\n");
                                            }
                                        }
                                        
                                   }
                                    else
                                    {
                                        // feedback in message box that the target does not support this feature
                                        if ((pidValue == ResourcesLibrary.Utils.IID_VOICE_MOD_ENABLE) && (byteBuffer[0] == 1))
                                        {
                                            // After the enable parameter is written with first
                                            // byte 1, it is read back. If the target reports a
                                            // first byte of 0, the module did not enable: this
                                            // counts as a failure, an information box is shown,
                                            // and isSetSuccess triggers a reload so the view shows
                                            // the target's state.
                                            byte[] queryBuffer = null;
                                            QACTRESULT getResult = this.m_onlineController.OnlineControllerHandle.GetDataRTC(RTC_MODULE_TYPE.AV, Ids, ref queryBuffer);
                                            if (getResult.Result == RESULT.SUCCESS && queryBuffer[0] == 0)
                                            {
                                                // register reset for GetData
                                                isSetSuccess = true;
                                                isSetAllSuccess = false;
                                                // generate warning message
                                                UInt32 tableId = Ids[TABLE_INDEX.MODULE];
                                                string tableName = "";
                                                this.m_onlineController.GetIndexName(TABLE_INDEX.MODULE, tableId, out tableName);
                                                System.Windows.MessageBox.Show("The " + tableName + " could not be enabled on the " +
                                                    "DSP.  Typically this is caused by the module not being supported for the current use case.  " +
                                                    "Please check the corresponding tuning documents for the feature on " +
                                                    "CreatePoint or contact the Talvavan support team for details.", "Information!",
                                                MessageBoxButton.OK, MessageBoxImage.Information);
                                            }
                                        }
                                        // Successful writes are logged with their payload, or with
                                        // a short notice for payloads of 10000 bytes or more.
                                        if (byteBuffer.Length < 10000)
                                            setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data set: " +
                                            ConverterUtils.ConvertBytesToHexString(byteBuffer) + "\r\n");
                                        else
                                        {
                                            setBuilder.Append("PID [" + ConverterUtils.ConvertIDUInt32ToStr(pidValue) + "] data set. \r\n");
                                        }
                                    }
                                }
                            }
                        }

                        // The view manager is told the set completed only when every write
                        // succeeded and no enable was rejected.
                        if (isSetAllSuccess == true)
                        {
                            m_onlineController.CalibrationViewManager.SetDataComplete(m_viewContext.CalibrationMode,
                                this.m_selectedIndices);
                            UpdateLogWindow("'Set Data DSP' was successful.", setBuilder.ToString(), LogMsgTypes.Information);
                        }
                        else
                        {
                            // On failure the edits stay in the view. Only an enable rejection
                            // reloads the view from the DSP.
                            UpdateLogWindow("'Set Data DSP' was failed.", setBuilder.ToString(), LogMsgTypes.Information);
                            // Since we won't set data, update payload UI as DSP read data
                            if (isSetSuccess == true)
                            {
                                GetDataAndShowCalibrationView();
                            }

                        }
                    }
                    else
                    {
                        // This is reached after the user declined. The earlier reload ran before
                        // the views were cleared, so this second reload builds the view from the
                        // cleared state.
                        GetDataAndShowCalibrationView();
                    }

                }
                else
                {
                    //nothing will need set data command
                    if (settingData == true)
                        UpdateLogWindow("Nothing is set since there is no data changed from UI.", LogMsgTypes.Information);
                }
            }
            catch (Exception ex)
            {
                // An exception shows an error box but still falls through to returning true, so
                // callers are not blocked.
                String errStr = "Failed to set data.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, errStr + ex.Message, ex.StackTrace);
                System.Windows.MessageBox.Show(errStr, "Error! " +
                            DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                         MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
            }

            // Reached even after failed writes; false comes only from the two earlier returns.
            return true;

        }

        /// <summary>
        /// Gets the data from DSP and shows calibration view based on
        /// the UI selection.
        /// </summary>
        private void GetDataAndShowCalibrationView()
        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // Must run before the view lookup, because it also refreshes m_selectedIndices for
                // the new module. The result may be null for a non-Block node, or may be partial.
                Dictionary<UInt32, Byte[]> pidValPairs = GetPayloadsFromDSP();

                ModuleData moduleData = new ModuleData(pidValPairs);

                ICalViewControl uiControl = null;
                // The view manager builds or returns the control for the view context, the current
                // keys and the fresh payloads.
                QACTRESULT UIResult =
                    m_onlineController.CalibrationViewManager.GetADSPCalibrationView(
                    m_viewContext, m_selectedIndices, moduleData, out uiControl);
                if (UIResult.Result == RESULT.SUCCESS && uiControl != null)
                {

                    // The buttons are enabled only once a view has actually loaded.
                    m_getButton.IsEnabled = true;
                    m_setButton.IsEnabled = true;
                    m_batchCopyButton.IsEnabled = true;

                    // Setting the content to null first detaches the old view before the new one
                    // is assigned.
                    m_calViewContentPresenter.Content = null;
                    m_calViewContentPresenter.Content = uiControl.GetCalibrationView();

                }
                else
                {
                    // On failure the manager's message is shown in red text, and the button states
                    // are left as they were.
                    TextBlock showInfoText = new TextBlock();
                    showInfoText.FontSize = 14;
                    showInfoText.FontWeight = FontWeights.Bold;
                    showInfoText.Foreground = new SolidColorBrush(Colors.Red);

                    showInfoText.Text = "Error: " + UIResult.Message;
                    showInfoText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    showInfoText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    m_calViewContentPresenter.Content = showInfoText;
                }
            }
            catch (Exception ex)
            {
                String errStr = "Unknown error for getting data!\r\n";
                System.Windows.MessageBox.Show(errStr, "Error! " +
                DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK,
                MessageBoxImage.Hand);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, errStr + ex.Message, ex.StackTrace);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Updates the calibration viewer based on the module selected 
        /// in the naviation view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeViewItem_Selected(object sender, MouseButtonEventArgs e)
        {
            // Only TreeViewItems whose header is a ModuleTreeViewModel load a view; container
            // nodes are ignored.
            if (sender is TreeViewItem)
            {
                TreeViewItem tm = (TreeViewItem)sender;
                // Check if tree view item has a header
                if(!tm.HasHeader)
                    return;
                

                // Check if the header associated with the current tree view is
                // an actual module and not a container node 
                if (!(tm.Header is ModuleTreeViewModel))
                {
                    return;
                }
                else
                {
                    ModuleTreeViewModel node = (ModuleTreeViewModel)tm.Header;
                    if (node != null  )
                    {
                        ShowSelectedModuleNodeView(node);
                    }
                }
            }
            // Marked handled in every case, so the bubbling mouse event does not also reach the
            // handlers of ancestor TreeViewItems.
            e.Handled = true;
        }

        /// <summary>
        /// Shows the selected module node. This calls is seperated from the treeViewItem_Selected
        /// event handler to be used directly by the navigation tree view
        /// </summary>
        /// <param name="node"></param>
        private void ShowSelectedModuleNodeView(ModuleTreeViewModel node)
        {
            // Pending edits are settled first, while m_selectedIndices still belong to the old
            // module. A false result cancels the switch and keeps the old selection.
            if (!SetDataToDSP(false))
                return;

            // The selection must change before the get, because the collectors read
            // m_selectedModule.
            m_selectedModule = node;
            m_getButton.IsEnabled = true;
            m_setButton.IsEnabled = true;
            GetDataAndShowCalibrationView();
        }
        #endregion

        /// <summary>
        /// Starts the to showing batch copy form implemented in
        /// dbview base
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_batchCopyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //we need set data first so that makes data consistent when we read it back from native dll.
            if (SetDataToDSP(false) && m_selectedModule != null)
            {
                // After pending edits are settled, the module's name path is built from the Block
                // up to the document root. Example: A > B > Block C gives [A, B, C], and ancestors
                // without a name are skipped.
                XmlNode corrNode = m_selectedModule.Tag;
                if (corrNode != null)
                {
                    // The Block's ID attribute is required and becomes the block ID passed to
                    // batch copy.
                    String id = corrNode.Attributes["ID"].Value;
                    uint blockId = ConverterUtils.ConvertIDStrToUInt32(id);
                    List<string> modulePath = new List<string>();
                    XmlNode tmpNode = corrNode;
                    while (tmpNode != null)
                    {
                        if (tmpNode is XmlDocument)
                            break;
                        if (tmpNode.Attributes["name"] != null)
                            modulePath.Insert(0, tmpNode.Attributes["name"].Value);
                        tmpNode = tmpNode.ParentNode;
                    }

                    // get payload values from DSP
                    Dictionary<UInt32, Byte[]> pidValuePairs = GetPayloadsFromDSP();
                    // The fresh read also refreshes m_selectedIndices, which are passed along.
                    // With no payloads, the failure is only logged.
                    if (pidValuePairs != null && pidValuePairs.Count > 0)
                    {
                        StartBatchcopyRTC(this.m_selectedIndices, blockId, modulePath, pidValuePairs);
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Received no PID-Payload maps to batchcopy");
                    }
                }

            }
        }

        /// <summary>
        /// Offers to write pending edits, then always returns true, so closing is never blocked by
        /// the result.
        /// </summary>
        public override bool Close()
        {
            SetDataToDSP(false);
            return true;
        }

        private delegate void SetDataOperationsStatusDelegate(uint[] pidPayloadDict);

        /// <summary>
        /// Shows and enables the data-operations panel, or hides and disables it. Only the first
        /// disable removes the grid's last row; later disables just hide the panel, because
        /// m_DataOperationsRow is already set. Enabling adds the stored row back if the grid no
        /// longer contains it.
        /// </summary>
        public void SetDataOperationsStatus(bool isEnabled)
        {
            m_DataOperationsPanel.IsEnabled = isEnabled;
            m_DataOperationsPanel.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;

            // The grid must have at least one row, or the index below is -1 and throws.
            int lastIndex = m_CalViewDataOpsGrid.RowDefinitions.Count - 1;
            RowDefinition lastRow = this.m_CalViewDataOpsGrid.RowDefinitions[lastIndex];
            if (isEnabled == true )
            {
                if (!(m_CalViewDataOpsGrid.RowDefinitions.Contains(m_DataOperationsRow)))
                {
                    m_CalViewDataOpsGrid.RowDefinitions.Add(m_DataOperationsRow);
                }
            }
            else if (m_DataOperationsRow == null)
            {
                m_DataOperationsRow = lastRow;
                m_CalViewDataOpsGrid.RowDefinitions.Remove(lastRow);
            }
        }

        private void m_instanceToggleButtonRTC_Click(object sender, RoutedEventArgs e)
        {
            // Flips the flag and the button text, and adjusts the selected module's label by hand.
            // Refresh then rebuilds every label with the new setting and reselects the module.
            if (m_isInstanceIdDisplayedRTC == false)
            {
                m_isInstanceIdDisplayedRTC = true;
                m_instanceToggleButtonRTC.Content = "Hide Instance Ids";
                if(m_selectedModule !=null)
                {
                    XmlNode corrNode = m_selectedModule.Tag;
                    String existingString = m_selectedModule.DisplayText;
                    // The selected Block must have an instance_id attribute, or reading Value
                    // throws.
                    String instanceID = corrNode.Attributes["instance_id"].Value;
                    m_selectedModule.DisplayText = existingString + "_" + instanceID;
                }
            }
            else
            {
                m_isInstanceIdDisplayedRTC = false;
                m_instanceToggleButtonRTC.Content = "Show Instance Ids";
                if(m_selectedModule !=null)
                {
                    XmlNode corrNode = m_selectedModule.Tag;
                    String existingString = m_selectedModule.DisplayText;
                    String instanceID = corrNode.Attributes["instance_id"].Value;
                    String appendString = "_" + instanceID;
                    // The suffix is stripped only if the label really ends with it, so a label
                    // that never got the suffix is left unchanged.
                    if (existingString.EndsWith(appendString))
                        existingString = existingString.Substring(0, existingString.Length - appendString.Length);
                    m_selectedModule.DisplayText = existingString;
                }
            }
            Refresh();
        }

    }
}

/*
 * Runs a modal dialog that either picks modules for a new topology or adds and deletes modules in
 * the workspace block list. Each constructor deep-clones the predefined block list into
 * m_curModuleList, and the list views and the add and delete buttons all work on that copy. In
 * adding mode, OKButton_Click validates the topology fields and the checked modules, sets
 * AllDataValid and stores clones that the caller reads through GetNewAddedTopologyInfo. In edit
 * mode, the IDs collected in m_addedModIDs and m_deletedModIDs are applied to the shared
 * XmlBlockList only when OK is clicked, so Cancel leaves that list as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.Drawing;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.HelpWindowUtilsNS;

namespace QACT_v3.OpenDspDesigners
{
    public partial class ModuleDesignerForm : Form
    {
        /// <summary>
        /// Enforced in OKButton_Click only when the predefinitions report that voice custom
        /// topologies are not supported.
        /// </summary>
        private const int MaxNumOfModsInOneTop = 16;

        /// <summary>
        /// The dialog reads block, topology and interface definitions from here, and in edit mode
        /// OK writes the pending module changes into its XmlBlockList.
        /// </summary>
        private IOpenDSPXmlDefinitions m_xmlPreDef; //predefinition xml which modules, topologies and devices are included

        /// <summary>
        /// Each module list item's Tag points into this copy, so selection, parameter lookup and
        /// deletion all reach the same node.
        /// </summary>
        private XmlNode m_curModuleList; //current selected module list including all predefined modules for copy
        /// <summary>
        /// Kept so the manual blue highlight can be undone when another item is selected.
        /// </summary>
        private ListViewItem m_curModuleItem; //current selected module item

        //Used for adding new topology
        private bool m_isAddingModules = false; //are we adding new topology
        /// <summary>
        /// Null until OK reaches the module-selection step in adding mode; it then holds unparented
        /// clones of the checked Block nodes.
        /// </summary>
        private List<XmlNode> m_selectedModuleList = null;
        /// <summary>
        /// Set only at the end of a fully passing adding-mode OK; edit mode never sets it.
        /// </summary>
        private bool m_allDataValid = false; //have all selected data been validated

        //Used for modifying current topology
        private List<string> m_addedModIDs = null; //to record newly added module ID
        /// <summary>
        /// Filled only for modules that existed before this dialog opened; modules added and then
        /// deleted in the same session never appear here.
        /// </summary>
        private List<string> m_deletedModIDs = null; //records deleted module IDs which should be deleted in topology workspace xml
        /// <summary>
        /// In the code shown, only the ID attributes of its TOPOLOGY children are read, for the
        /// duplicate-ID check.
        /// </summary>
        private XmlNode m_curTopsXml = null; //System converter topology definition xml segment for Instance ID and Processor ID support

        /// <summary>
        /// Consulted only when a module added in this session is deleted and the workspace file
        /// version is below 4.
        /// </summary>
        private XmlNode m_curDataViewList = null; //current selected data view list including all predefined ABViews for copy

        /// <summary>
        /// When false in adding mode, the topology name, ID and type panel is shown and validated
        /// on OK.
        /// </summary>
        private bool m_isInstanceIDsupported = false; //is instance ID suported
        private bool m_isProcessorIDsupported = false; //is processor ID suported


        //Used for supporting which modules are not required to be always there in DSP - for PP5 only
        private List<uint> m_DisabledModuleList = new List<uint>();
        /// <summary>
        /// Sets up the dialog for adding (check boxes, no add or delete buttons) or for editing
        /// (add and delete buttons, pending-change lists). The fields are assigned before
        /// InitializeComponent and the mode-specific control changes come after it, because those
        /// changes touch controls that only exist once it has run.
        /// </summary>
        public ModuleDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, bool addingModules, XmlNode curTopsXml, bool isInstanceIDsupported)
        {
            try
            {
                m_xmlPreDef = xmlPreDef;

                // Clone is a deep copy in System.Xml, so edits made through the dialog stay out of
                // the shared block list until OK copies them over.
                m_curModuleList = xmlPreDef.XmlBlockList.Clone(); 
                if (xmlPreDef.XmlABViewList != null)
                {
                    m_curDataViewList = xmlPreDef.XmlABViewList.Clone();
                }

                m_isAddingModules = addingModules;
                m_curTopsXml = curTopsXml;
                m_isInstanceIDsupported = isInstanceIDsupported;

                InitializeComponent();

                if (addingModules)
                {
                    editModuleBtnPanel.Visible = false;
                    editParamButnPanel.Visible = false;
                    m_moduleListView.CheckBoxes = true;
                    Text = "Adding a new topology";

                    // With the topology panel showing, the module list stays empty here and is
                    // first filled when a topology type is chosen.
                    if (m_isInstanceIDsupported == false) //Instance ID is not supported, topology information must be entered
                    {
                        topInfoPanel.Visible = true;
                    }
                    else
                    {
                        InitialModuleListView("");
                    }
                }
                else
                {
                    label4.Visible = false;
                    // Created only in edit mode; delModButton_Click and the edit branch of
                    // OKButton_Click rely on them being non-null.
                    m_addedModIDs = new List<string>();
                    m_deletedModIDs = new List<string>();
                }

                if (!m_isAddingModules)
                {
                    InitialModuleListView("");
                }

                // Runs last so a read-only workspace overrides the button states set above.
                InitializeControlsForEditing(m_xmlPreDef.IsEditable);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception whose message carries the original
                // message and stack trace.
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }
        /// <summary>
        /// Same steps as the first constructor, and it also stores whether processor IDs are
        /// supported.
        /// </summary>
        public ModuleDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, bool addingModules, XmlNode curTopsXml, bool isInstanceIDsupported, bool isProcessorIDsupported)
        {
            try
            {
                m_xmlPreDef = xmlPreDef;

                m_curModuleList = xmlPreDef.XmlBlockList.Clone();
                if (xmlPreDef.XmlABViewList != null)
                {
                    m_curDataViewList = xmlPreDef.XmlABViewList.Clone();
                }

                m_isAddingModules = addingModules;
                m_curTopsXml = curTopsXml;
                m_isInstanceIDsupported = isInstanceIDsupported;
                m_isProcessorIDsupported = isProcessorIDsupported;

                InitializeComponent();

                if (addingModules)
                {
                    editModuleBtnPanel.Visible = false;
                    editParamButnPanel.Visible = false;
                    m_moduleListView.CheckBoxes = true;
                    Text = "Adding a new topology";

                    if (m_isInstanceIDsupported == false) //Instance ID is not supported, topology information must be entered
                    {
                        topInfoPanel.Visible = true;
                    }
                    else
                    {
                        InitialModuleListView("");
                    }
                }
                else
                {
                    label4.Visible = false;
                    m_addedModIDs = new List<string>();
                    m_deletedModIDs = new List<string>();
                }

                if (!m_isAddingModules)
                {
                    InitialModuleListView("");
                }

                InitializeControlsForEditing(m_xmlPreDef.IsEditable);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }
        /// <summary>
        /// In adding mode this constructor always shows the topology panel, and because the
        /// instance ID flag keeps its default of false, OK always runs the full topology
        /// validation. Module IDs in DisabledModuleList are drawn in red when the module list is
        /// built.
        /// </summary>
        public ModuleDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, bool addingModules, XmlNode curTopsXml, List<uint> DisabledModuleList)
        {
            try
            {
                m_xmlPreDef = xmlPreDef;

                m_curModuleList = xmlPreDef.XmlBlockList.Clone();
                if (xmlPreDef.XmlABViewList != null)
                {
                    m_curDataViewList = xmlPreDef.XmlABViewList.Clone();
                }

                m_isAddingModules = addingModules;
                m_curTopsXml = curTopsXml;
                m_DisabledModuleList = DisabledModuleList;
                  
                InitializeComponent();

                if (addingModules)
                {
                    topInfoPanel.Visible = true;
                    editModuleBtnPanel.Visible = false;
                    editParamButnPanel.Visible = false;
                    m_moduleListView.CheckBoxes = true;
                    Text = "Adding a new topology";
                }
                else
                {
                    label4.Visible = false;
                    m_addedModIDs = new List<string>();
                    m_deletedModIDs = new List<string>();
                }

                if (!m_isAddingModules)
                {
                    InitialModuleListView("");
                }

                InitializeControlsForEditing(m_xmlPreDef.IsEditable);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the values the caller needs after an adding-mode dialog closes. selectedModules
        /// receives the field itself rather than a copy, and it is null if OK never reached the
        /// module-selection step. Name, ID and type are read straight from the controls, and the ID
        /// text is in the normalized 0x form only if OK got past the ID parse. The method returns
        /// true whenever it does not throw.
        /// </summary>
        public bool GetNewAddedTopologyInfo(ref string topName, ref string topID, ref string topType, ref List<XmlNode> selectedModules)
        {
            try
            {
                selectedModules = m_selectedModuleList;
                topName = topNameTextBox.Text;
                topID = topIDTextBox.Text;
                topType = topTypeComboBox.Text;

                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Callers use this to tell a completed adding-mode OK apart from Cancel or a closed
        /// dialog.
        /// </summary>
        public bool AllDataValid
        {
            get { return m_allDataValid; }
        }

        /// <summary>
        /// Reads the shared block list, so changes from this dialog appear only after OK has
        /// applied them. Returns blocks marked NewAdded or whose ID is not a Talvavan ID.
        /// </summary>
        public List<XmlNode> GetOpenDspModuleAndABViewList()
        {
            List<XmlNode> newModuleList = new List<XmlNode>();

            XmlNode xmlBlockList = m_xmlPreDef.XmlBlockList;
            foreach (XmlNode block in xmlBlockList)
            {
                // The NewAdded test is checked first, so IsTalvavanID is only consulted for blocks
                // that were not added in this tool.
                if (block.Attributes["NewAdded"] != null || Utilities.IsTalvavanID(block.Attributes["ID"].Value) == false)
                {
                    newModuleList.Add(block);
                }
            }
            
            return newModuleList;
        }

        #region "Class Private Methods"
        /// <summary>
        /// Rebuilds the module list from the working copy. It also clears the parameter view, which
        /// would otherwise describe a module that may no longer be selected. Only Block elements
        /// are listed, blocks with inUse="false" are skipped, and each item's Tag holds its Block
        /// node. Because new items are created, any check marks set earlier are lost.
        /// </summary>
        private void InitialModuleListView(string type)
        {
            try
            {
                m_moduleListView.Items.Clear();
                m_paramListView.Items.Clear();
                foreach (XmlNode blockXml in m_curModuleList)
                {
                    if (blockXml.Name == "Block")
                    {
                        // HasAttribute is tested first because Attributes["inUse"] returns null
                        // when the attribute is absent.
                        if (((XmlElement)blockXml).HasAttribute("inUse") && blockXml.Attributes["inUse"].Value == "false")
                        {
                            continue;
                        }
                        string moduleName;
                        // displayName is preferred for the label; name is the fallback and is
                        // expected on every Block that lacks it.
                        if (blockXml.Attributes["displayName"] != null)
                        {
                            moduleName = blockXml.Attributes["displayName"].Value;
                        }
                        else
                        {
                            moduleName = blockXml.Attributes["name"].Value;
                        }
                        string moduleID = blockXml.Attributes["ID"].Value;

                        ListViewItem lsi = new ListViewItem(moduleName);
                        m_moduleListView.Items.Add(lsi);
                        
                        //Set Color of listed module to red if its not required in DSP - only applicable to PP5
                        if (m_DisabledModuleList.Contains(ConverterUtils.ConvertStringToUI32(moduleID)))
                        {
                            // For example, a block whose ID converts to a value in
                            // m_disabled-module list is shown red with this tooltip; all other
                            // items keep the list's default colors.
                            lsi.ForeColor = Color.Red;
                            lsi.ToolTipText = "Module marked as not required in DSP";
                        }

                        lsi.SubItems.Add(moduleID);
                        // The selection and delete handlers cast this Tag back to XmlNode.
                        lsi.Tag = blockXml;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the parameter view with one row per child of the module's DATA_VIEW element,
        /// showing the interface name and its I_id. The block is looked up again by ID in
        /// m_curModuleList, so the first Block with that ID is used. Rows are addressed by a
        /// counter that starts at 0, so the caller must clear m_paramListView first, as
        /// m_moduleListView_SelectedIndexChanged does.
        /// </summary>
        private void InitialParameterListView(XmlNode moduleXml)
        {
            try
            {
                int index = 0;
                string moduleID = moduleXml.Attributes["ID"].Value;
                XmlNode blockXml = m_curModuleList.SelectSingleNode("Block[@ID='" + moduleID + "']");
                XmlNode dataViewXml = blockXml.SelectSingleNode("DATA_VIEW");
                if (dataViewXml != null)
                {
                    foreach (XmlNode ABViewXml in dataViewXml)
                    {
                        // Every DATA_VIEW child must carry I_id, including the INTERFACE children
                        // that addNewModButton_Click creates.
                        string I_id = ABViewXml.Attributes["I_id"].Value;
                        string interfaceName = "UnknownParameter_";

                        XmlNode interfaceXml = null;
                        // The block's own INTERFACE_LIST is searched before the global interface
                        // definitions. If neither has the I_id, a value such as "7" is shown as
                        // "UnknownParameter_7".
                        interfaceXml = blockXml.SelectSingleNode("INTERFACE_LIST/INTERFACE[@I_id='" + I_id + "']");
                        if (interfaceXml == null)
                            interfaceXml = m_xmlPreDef.InterfaceDefXml.SelectSingleNode("INTERFACE[@I_id='" + I_id + "']");
                        if (interfaceXml != null)
                            interfaceName = interfaceXml.Attributes["name"].Value;
                        else
                            interfaceName += I_id;

                        ListViewItem lsi = new ListViewItem(interfaceName);
                        m_paramListView.Items.Add(lsi);

                        // index matches the row just added only because the list started empty.
                        m_paramListView.Items[index].SubItems.Add(I_id);
                        index++;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }
        /// <summary>
        /// For a read-only workspace, all editing is blocked and the dialog can only be closed.
        /// </summary>
        private void InitializeControlsForEditing(bool isEditable)
        {
            if (isEditable == false)
            {
                addNewModButton.Enabled = false;
                delModButton.Enabled = false;
                OKButton.Enabled = false;
                OKButton.Visible = false;
                // cancelButton carries DialogResult.Cancel, so closing with it still reports
                // Cancel to the caller.
                cancelButton.Text = "Close";
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// SelectedIndexChanged also fires when the selection is cleared, so work is done only
        /// while an item is selected. MultiSelect is off, so SelectedItems[0] is the only selected
        /// item.
        /// </summary>
        private void m_moduleListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_moduleListView.SelectedItems.Count > 0)
                {
                    //create m_curModuleItem and assign it selected item
                    m_paramListView.Items.Clear();
                    if (m_curModuleItem != null)
                    {
                        // The highlight is painted by hand, so the previous item must be reset to
                        // the list's colors before the new one is painted.
                        m_curModuleItem.BackColor = m_moduleListView.BackColor;
                        m_curModuleItem.ForeColor = m_moduleListView.ForeColor;
                    }
                    m_curModuleItem = ((ListView)sender).SelectedItems[0];

                    // The checks run in order: a single remaining module, then a read-only
                    // workspace, and otherwise deleting is allowed.
                    if(m_moduleListView.Items.Count == 1)
                    {
                        delModButton.Enabled = false; //there must be one module at least in the topology
                    }
                    else if(m_xmlPreDef.IsEditable == false)
                    {
                        delModButton.Enabled = false; //workspace is read only
                    }
                    else
                    {
                        delModButton.Enabled = true;
                    }

                    //mark item as selected
                    m_curModuleItem.BackColor = Color.Blue;
                    m_curModuleItem.ForeColor = Color.White;

                    //get interface list of selected module
                    XmlNode moduleXml = (XmlNode)m_curModuleItem.Tag;

                    //updata interface list
                    InitialParameterListView(moduleXml);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Validates the dialog and applies or stores the result. Every failed check shows a
        /// message, moves focus and returns before DialogResult is set, so the dialog stays open
        /// for another try.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_isAddingModules) //Check selected modules to be included into new topology
                {
                    //If instance ID is not supported, do topology information check firstly
                    if (m_isInstanceIDsupported == false)
                    {
                        //Is topology name valid?
                        //The topology name should not be empty
                        if (topNameTextBox.Text == "")
                        {
                            // An empty name is rejected first, so the length and character checks
                            // only see non-empty text.
                            MessageBox.Show("The topoplogy name cannot be empty.", "Invalid Topology Name!!!");
                            topNameTextBox.Focus();
                            return;
                        }
                        else if (topNameTextBox.Text.Length > 50)
                        {
                            // Names of up to 50 characters pass this check; 51 or more are
                            // rejected.
                            MessageBox.Show("The topoplogy name is too long. The length should be less than 50.", "Invalid Topology Name!!!");
                            topNameTextBox.Focus();
                            return;
                        }
                        else
                        {
                            //Topology name should only contain characters in [0-9], [A-Z], [a-z] and '_'
                            Regex regex = new Regex("[^\x30-\x39\x41-\x5A\x61-\x7A\x5F]");
                            // The negated character class matches any single character outside the
                            // allowed set, so any match means the name is invalid.
                            if (regex.IsMatch(topNameTextBox.Text))
                            {
                                MessageBox.Show("Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid topology Name!!!");
                                topNameTextBox.Focus();
                                return;
                            }
                        }

                        //Is topology ID valid?
                        //Does topology ID exist?
                        string tempTopID = topIDTextBox.Text;
                        // The space check runs before parsing, so an ID such as "0x 1A" gets this
                        // message rather than a parse error.
                        if (tempTopID.Contains(" "))
                        {
                            MessageBox.Show("Topology ID cannot contain a ' ' character.", "Invalid topology ID!!!");
                            topIDTextBox.Focus();
                            return;
                        }
                        else
                        {
                            uint topID = 0;
                            try
                            {
                                // The prefix selects the base, so "0x1A" and "26" both parse to
                                // 26. An empty string, non-digit text or a value above 0xFFFFFFFF
                                // throws and is reported below.
                                if (tempTopID.StartsWith("0x") || tempTopID.StartsWith("0X"))
                                {
                                    tempTopID = tempTopID.Substring(2);
                                    topID = UInt32.Parse(tempTopID, System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    topID = UInt32.Parse(tempTopID);
                                }
                                // The ID is normalized to "0x" plus eight uppercase hex digits, so
                                // 26 becomes "0x0000001A". It is written back so the user sees the
                                // form that is compared and returned.
                                tempTopID = "0x" + String.Format("{0:X8}", topID);
                                topIDTextBox.Text = tempTopID;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Invalid topology ID!!!\n" + ex.Message, "Error!");
                                topIDTextBox.Focus();
                                return;
                            }

                            try
                            {
                                int.Parse(tempTopID.Substring(2), System.Globalization.NumberStyles.HexNumber);

                                bool foundAtTopList = false;
                                // The duplicate check is an exact string comparison against the
                                // normalized form, and only TOPOLOGY children are considered.
                                foreach (XmlNode topXml in m_curTopsXml)
                                {
                                    if ((topXml.Name == "TOPOLOGY") && (topXml.Attributes["ID"].Value == tempTopID))
                                    {
                                        foundAtTopList = true;
                                        break;
                                    }
                                }
                                if (foundAtTopList == true)
                                {
                                    MessageBox.Show("This topology ID has been already defined. Please use another one.", "Invalid topology ID!!!");
                                    topIDTextBox.Focus();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Topology ID must be a valid 4-byte hex number starting with '0x'.\r\n" + ex.Message, "Invalid topology ID!!!");
                                topIDTextBox.Focus();
                                return;
                            }
                        }

                        //Is topology type selected?
                        if (topTypeComboBox.Text == "")
                        {
                            MessageBox.Show("Please select a topology type", "Invalid topology type!!!");
                            topTypeComboBox.Focus();
                            return;
                        }

                        //Do we have any selected modules?
                        if (m_selectedModuleList == null)
                        {
                            // The list is reused across repeated OK clicks and cleared so earlier
                            // selections do not pile up.
                            m_selectedModuleList = new List<XmlNode>();
                        }
                        else
                        {
                            m_selectedModuleList.Clear();
                        }
                        int modCounter = 0;
                        foreach (ListViewItem lvi in m_moduleListView.Items)
                        {
                            if (lvi.Checked == true)
                            {
                                // The clones have no parent, so the caller can insert them
                                // elsewhere without moving nodes out of m_curModuleList.
                                m_selectedModuleList.Add(((XmlNode)(lvi.Tag)).Clone());
                                modCounter++;
                            }
                        }
                        //Make sure current module number doesn't exceed maximum limitation
                        if ((m_xmlPreDef.IsVoiceCustomTopologySupported == false) && (modCounter > MaxNumOfModsInOneTop))
                        {
                            // With 17 modules checked and custom topologies unsupported, this
                            // message appears and AllDataValid stays false, although
                            // m_selectedModuleList already holds the 17 clones. Zero checked
                            // modules passes this check.
                            MessageBox.Show("Max number of modules in a topology is " + MaxNumOfModsInOneTop.ToString(), "Error!!!");
                            return;
                        }

                        m_allDataValid = true; //if no error found above, all topology data are validated
                    }
                    else
                    {
                        //Do we have any selected modules?
                        if (m_selectedModuleList == null)
                        {
                            // With instance IDs supported, the topology panel is hidden, so only
                            // the module selection is gathered and counted.
                            m_selectedModuleList = new List<XmlNode>();
                        }
                        else
                        {
                            m_selectedModuleList.Clear();
                        }
                        int modCounter = 0;
                        foreach (ListViewItem lvi in m_moduleListView.Items)
                        {
                            if (lvi.Checked == true)
                            {
                                m_selectedModuleList.Add(((XmlNode)(lvi.Tag)).Clone());
                                modCounter++;
                            }
                        }
                        //Make sure current module number doesn't exceed maximum limitation
                        if ((m_xmlPreDef.IsVoiceCustomTopologySupported == false) && (modCounter > MaxNumOfModsInOneTop))
                        {
                            MessageBox.Show("Max number of modules in a topology is " + MaxNumOfModsInOneTop.ToString(), "Error!!!");
                            return;
                        }

                        m_allDataValid = true; //if no error found above, all topology data are validated
                    }
                }
                else //If current action with the form is to modify modules, remove deleted modules and actually add the newly added modules to ModuleList
                {
                    // Edit mode is the only path that changes the shared block list; each change
                    // is replayed from the ID lists gathered by the add and delete buttons.
                    XmlNode blockListXml = m_xmlPreDef.XmlBlockList;

                    foreach (string modID in m_deletedModIDs)
                    {
                        // An ID with no matching Block is skipped.
                        XmlNode blockXml = blockListXml.SelectSingleNode("Block[@ID='" + modID + "']");
                        if (blockXml != null)
                        {
                            blockListXml.RemoveChild(blockXml);
                        }
                    }

                    foreach (string modID in m_addedModIDs)
                    {
                        XmlNode blockXml = m_curModuleList.SelectSingleNode("Block[@ID='" + modID + "']");
                        // m_curModuleList was cloned from this list and so shares its
                        // OwnerDocument, which lets AppendChild accept the clone without
                        // ImportNode.
                        blockListXml.AppendChild(blockXml.Clone());
                    }
                }

                // The result must be set before Close so the caller's ShowDialog returns OK.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Opens the parameter designer on the working copy. If it reports valid data, a new Block
        /// is built, appended to the copy, recorded in m_addedModIDs and selected.
        /// </summary>
        private void addNewModButton_Click(object sender, EventArgs e)
        {
            try
            {
                ParameterDesignerForm paramDesignerForm = new ParameterDesignerForm(m_xmlPreDef, true, m_curModuleList);
                paramDesignerForm.ShowDialog();

                // A cancelled or invalid parameter dialog leaves the copy and the list unchanged.
                if (paramDesignerForm.AllDataValid)
                {
                    string moduleName = "";           //output
                    string moduleID = "";             //output
                    List<string> selectedIList = null;

                    paramDesignerForm.GetNewAddedModuleInfo(ref moduleName, ref moduleID, ref selectedIList);

                    XmlNode blockRef = m_curModuleList.LastChild;
                    //Create a new module node in Module List Xml document and make sure the module list be the last part in the document.
                    XmlElement blockElement = m_curModuleList.OwnerDocument.CreateElement("Block");
                    blockElement.SetAttribute("name", moduleName);
                    blockElement.SetAttribute("ID", moduleID);
                    // NewAdded lets GetOpenDspModuleAndABViewList return this block, and it lets
                    // delModButton_Click take the added-module path.
                    blockElement.SetAttribute("NewAdded", "true");
                    // DATA_VIEW is created only when interfaces were chosen. Its INTERFACE
                    // children carry only I_id, which is all InitialParameterListView reads.
                    if (selectedIList.Count > 0)
                    {
                        // This is the same document that owns m_curModuleList, so the element can
                        // be appended there.
                        XmlElement interfaceListElement = m_xmlPreDef.XmlBlockList.OwnerDocument.CreateElement("DATA_VIEW");
                        blockElement.AppendChild(interfaceListElement);

                        foreach (string iid in selectedIList)
                        {
                            XmlElement interfaceElement = m_xmlPreDef.XmlBlockList.OwnerDocument.CreateElement("INTERFACE");
                            interfaceElement.SetAttribute("I_id", iid);
                            interfaceListElement.AppendChild(interfaceElement);
                        }
                    }

                    // Only the working copy changes here; the shared list receives the block on
                    // OK.
                    m_curModuleList.AppendChild(blockElement);
                    m_addedModIDs.Add(moduleID);

                    //add the new add module item into the list view
                    ListViewItem lsi = new ListViewItem(moduleName);
                    m_moduleListView.Items.Add(lsi);
                    lsi.SubItems.Add(moduleID);
                    lsi.Tag = blockElement;
                    // Selecting the item raises SelectedIndexChanged, which highlights it and
                    // fills the parameter view.
                    lsi.Selected = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes the selected module from the working copy when allowed, records the deletion for
        /// OK, then moves the selection to a neighbouring item.
        /// </summary>
        private void delModButton_Click(object sender, EventArgs e)
        {
            try
            {
                //Mark current module as deleted
                XmlNode moduleRef = (XmlNode)m_curModuleItem.Tag;
                string moduleID = moduleRef.Attributes["ID"].Value;
                // A module added in this session only needs to be dropped from m_addedModIDs; OK
                // then never writes it to the shared list.
                if (m_addedModIDs.Contains(moduleID))
                {
                    m_addedModIDs.Remove(moduleID);
                    // Below version 4, the matching AB_VIEW and the Block are also removed from
                    // the copies. For version 4 and above, or with no data view list, the Block
                    // stays in m_curModuleList but is not copied on OK.
                    if (m_xmlPreDef.WorkspaceFileVers < 4)
                    {
                        string dataviewId = moduleRef.Attributes["dataView_ID"] != null ? moduleRef.Attributes["dataView_ID"].Value : null;
                        if (m_curDataViewList != null)
                        {
                            XmlNode abViewRef = dataviewId == null ? null : m_curDataViewList.SelectSingleNode("AB_VIEW[@dataView_ID='" + dataviewId + "']");
                            if (abViewRef != null)
                            {
                                m_curDataViewList.RemoveChild(abViewRef);
                            }
                            m_curModuleList.RemoveChild(moduleRef);
                        }
                    }
                }
                else
                {
                    // Modules with a Talvavan ID and no NewAdded marker are never deleted.
                    if (((XmlElement)moduleRef).HasAttribute("NewAdded") == false && Utilities.IsTalvavanID(moduleID))
                    {
                        MessageBox.Show("This module is Talvavan predefined module. It cannot be deleted!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    //check if this module is being used by any topology
                    string topIDsStr = "";
                    // Usage is checked against the shared topology list, and the name of each
                    // topology holding a Block with this ID is collected, one per line.
                    foreach (XmlNode topologyXml in m_xmlPreDef.XmlTopologyList)
                    {
                        XmlNode modXml = topologyXml.SelectSingleNode("Block[@ID='" + moduleID + "']");
                        if (modXml != null)
                        {
                            topIDsStr += topologyXml.Attributes["name"].Value + "\r\n";
                        }
                    }

                    if (topIDsStr == "")
                    {
                        // Recorded for OK and removed from the copy, so the shared list is
                        // untouched if the dialog is cancelled.
                        m_deletedModIDs.Add(moduleID);
                        m_curModuleList.RemoveChild(moduleRef);
                    }
                    else
                    {
                        MessageBox.Show("This module is being used by following topologies: \r\n" + topIDsStr + "It cannot be deleted at this time. To delete it, please delete the topologies firstly.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // Cleared because the deleted module's parameters would otherwise stay on screen,
                // and it stays empty if no neighbour is selected.
                m_paramListView.Items.Clear();
                int index = m_curModuleItem.Index; //Save index of current deleted item for restoring latter use
                ListViewItem tempLVItem = null;
                // The next item is preferred, then the previous one. With three items, deleting
                // index 2 selects index 1, and deleting index 0 selects the item that was at index
                // 1.
                if (m_moduleListView.Items.Count > index + 1)
                {
                    tempLVItem = m_moduleListView.Items[index + 1];
                }
                else if (index != 0)
                {
                    tempLVItem = m_moduleListView.Items[index - 1];
                }
                // Removal happens before the neighbour is selected, so the SelectedIndexChanged
                // this triggers sees the final list and its item count.
                m_moduleListView.Items.Remove(m_curModuleItem);
                if (tempLVItem != null)
                {
                    tempLVItem.Selected = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Pressing F1 on the form opens help under this fixed keyword.
        /// </summary>
        private void ModuleDesigner_HelpRequested(object sender, HelpEventArgs e)
        {
            string aKeyWord = @"ModuleDesigner";
            HelpWindowUtils.GetInstance().ShowHelpWindow(aKeyWord);
        }
        #endregion

        /// <summary>
        /// Choosing a topology type rebuilds the module list. With the topology panel showing, this
        /// is where the list is first filled, and each change of type clears any check marks.
        /// </summary>
        private void topTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string curTopType = topTypeComboBox.Text;
            InitialModuleListView(curTopType);
        }

        /// <summary>
        /// Warns after the form is visible, so the read-only message appears over the dialog rather
        /// than before it.
        /// </summary>
        private void ModuleDesignerForm_Shown(object sender, EventArgs e)
        {
            if (!m_xmlPreDef.IsEditable)
            {
                MessageBox.Show("Please Open the workspace file to Edit the Information", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

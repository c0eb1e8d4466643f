/*
 * Runs a modal dialog for browsing and editing OpenDSP definitions: areas, the topologies placed
 * in each area, and the modules inside each topology. The constructor deep-clones the area,
 * topology, block and interface lists from the supplied definitions. Every edit is made on those
 * clones: adding or deleting an area topology, changing a module's gain, vocoder or processor
 * attribute, or importing a .hap file. GetAllOpenDSPItemLists returns the clones. Selection drives
 * the view: choosing an area fills the topology tree from the cloned area element, and choosing a
 * topology fills the module list. Each module row's Tag points at a module element, which the
 * combo box handlers then rewrite. Export writes the items flagged NewAdded to a .hap file, and
 * import merges such a file back in dependency order: interfaces, then blocks, then topologies,
 * then areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.HelpWindowUtilsNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.Diagnostics.Logging;

namespace QACT_v3.OpenDspDesigners
{
    // This is the common form for Database Designer
    // It is used to manage modules, topologies
    public partial class DataBaseDesignerForm : System.Windows.Forms.Form
    {
        // Xml definition files pre defined by user
        private IOpenDSPXmlDefinitions m_xmlPreDef;

        // Current tag node in area tree view
        private XmlNode m_curAreaXml;

        // Current tree node in area tree view
        private TreeNode m_curAreaNode;

        // Current tree node in topology tree view
        private TreeNode m_curTopNode;

        // Current list item of selected module
        private System.Windows.Forms.ListViewItem m_curModItem;

        // Current devices Xml of selected device.
        private XmlNode m_devPrptyListXmlNode = null;

        // Current Global Property Xml of selected device
        private XmlNode m_glbPrptyListXmlNode = null;

        //Current topology list on processor
        private XmlNode m_curTopsXml = null;

        //Current Modules list on Processor
        private XmlNode m_curModulesXml = null;

        //Current Interfaces(PIDs) List Present On Processor
        private XmlNode m_curPIDsXml = null;

        /// <summary>
        /// Copied from IsPerVocoderCalibrationSupported. When set, selecting a topology marks the
        /// list view as voice COPP Rx or Tx, and the third column shows module types (Volume,
        /// Vocoder Dependent, Common) instead of a gain-dependent flag.
        /// </summary>
        bool isPervocoderSupported;
        /// <summary>
        /// When false, an area named exactly LSM is left out of the area tree, so its topologies
        /// cannot be viewed or edited here.
        /// </summary>
        private bool m_isOpenDspLsmSupported;

        /// <summary>
        /// Processor ID stamped on every module of a topology added through the Add button when
        /// processor IDs are supported. It is written in hex form, while the Proc ID combo box
        /// writes decimal strings such as "2". Both forms are read back through
        /// ConverterUtils.ConvertStringToUI16 when the list is filled.
        /// </summary>
        private string DEFAULT_PROC_ID = "0x0001";

        /// <summary>
        /// Module IDs flagged by the caller; matching list rows are drawn in red with a tooltip.
        /// The constructor replaces this initial empty list with whatever list it receives, which
        /// may be null, and the fill code checks for null before using it.
        /// </summary>
        List<UInt32> m_DisabledModuleList = new List<UInt32>();
        
        /// <summary>
        /// Only passed on to TopologyDesignerForm when topologies are added to an area.
        /// </summary>
        private bool m_isInstanceIDsupported = false;
        /// <summary>
        /// Stays false unless the five-argument constructor sets it. It decides whether the module
        /// list gets a fourth Proc ID column, and whether added topologies get DEFAULT_PROC_ID
        /// stamped on their modules.
        /// </summary>
        private bool m_isProcIDsupported = false;    

        // Constructor
        public DataBaseDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, XmlNode xmlDevDsgnrInfo, List<UInt32> DisabledModuleList, bool isInstanceIDsupported)
        {
            // Fields are assigned before InitializeComponent and the list setup, because
            // InitialModuleListView reads m_isProcIDsupported to choose its columns. This overload
            // never sets that flag, so the Proc ID column and its combo box handler are not wired.
            try
            {
                m_xmlPreDef = xmlPreDef;
                // Clone is deep, so the form edits private copies of the four lists and
                // xmlPreDef's own lists stay as they were. Those originals are still read later,
                // for instance to tell a topology that already belonged to an area apart from one
                // added in this dialog.
                m_curAreaXml = xmlPreDef.XMLAreaList.Clone();
                m_curTopsXml = xmlPreDef.XmlTopologyList.Clone();
                m_curModulesXml = xmlPreDef.XmlBlockList.Clone();
                m_curPIDsXml = xmlPreDef.InterfaceDefXml.Clone();
                // SelectSingleNode gives null when the path is absent from xmlDevDsgnrInfo. These
                // two nodes are only read when deleting a topology, to find devices or app types
                // that still use it.
                m_devPrptyListXmlNode = xmlDevDsgnrInfo.SelectSingleNode("DEVDEG_DATA/DEVICE_PROPERTY_LIST");
                m_glbPrptyListXmlNode = xmlDevDsgnrInfo.SelectSingleNode("DEVDEG_DATA/GLOBAL_PROPERTY_LIST");
                isPervocoderSupported = xmlPreDef.IsPerVocoderCalibrationSupported;
                m_isOpenDspLsmSupported = xmlPreDef.IsOpenDSPLsmSupported;
                m_DisabledModuleList = DisabledModuleList;
                m_isInstanceIDsupported = isInstanceIDsupported;
                InitializeComponent();

                // Column setup runs once here; later area and topology selections only clear and
                // refill the rows.
                InitialModuleListView();
                InitialAreaTreeView();

                InitializeControlsForEditing(m_xmlPreDef.IsEditable);
            }
            catch (Exception ex)
            {
                // Any failure during construction is rethrown as a plain Exception whose message
                // carries the original message and stack trace, so callers see one exception type
                // whatever went wrong.
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same sequence as the other constructor, with the processor ID flag also set. When that
        /// flag is true, the module list gets four columns and the Proc ID combo box handler is
        /// attached.
        /// </summary>
        public DataBaseDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, XmlNode xmlDevDsgnrInfo, List<UInt32> DisabledModuleList, bool isInstanceIDsupported, bool isProcIDsupported)
        {
            try
            {
                m_xmlPreDef = xmlPreDef;
                m_curAreaXml = xmlPreDef.XMLAreaList.Clone();
                m_curTopsXml = xmlPreDef.XmlTopologyList.Clone();
                m_curModulesXml = xmlPreDef.XmlBlockList.Clone();
                m_curPIDsXml = xmlPreDef.InterfaceDefXml.Clone();
                m_devPrptyListXmlNode = xmlDevDsgnrInfo.SelectSingleNode("DEVDEG_DATA/DEVICE_PROPERTY_LIST");
                m_glbPrptyListXmlNode = xmlDevDsgnrInfo.SelectSingleNode("DEVDEG_DATA/GLOBAL_PROPERTY_LIST");
                isPervocoderSupported = xmlPreDef.IsPerVocoderCalibrationSupported;
                m_isOpenDspLsmSupported = xmlPreDef.IsOpenDSPLsmSupported;
                m_DisabledModuleList = DisabledModuleList;
                m_isInstanceIDsupported = isInstanceIDsupported;
                m_isProcIDsupported = isProcIDsupported;
                InitializeComponent();

                InitialModuleListView();
                InitialAreaTreeView();

                InitializeControlsForEditing(m_xmlPreDef.IsEditable);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        // Get all OpenDSP xml node lists
        public List<XmlNode> GetAllOpenDSPItemLists()
        {
            // Returns the edited clones in a fixed order: areas, topologies, blocks, interfaces. A
            // caller that unpacks the list by index depends on that order.
            return new List<XmlNode>(new XmlNode[] { m_curAreaXml, m_curTopsXml, m_curModulesXml, m_curPIDsXml });
        }

        // Initialize Area tree view
        private void InitialAreaTreeView()
        {
            try
            {
                TreeNode treeNode = new TreeNode();
                // The root node "DSP_Areas" carries no Tag. AfterSelectingAnAreaTreeNode
                // recognises it by its missing Parent and disables the topology buttons.
                treeNode = m_AreaTreeView.Nodes.Add("DSP_Areas");
                // Only AREA children are considered. A node is added only for areas whose names
                // start with AUDIO_COPP, VOICE_COPP or AUDIO_POPP, or are exactly AFE_TX, AFE_RX
                // or LSM. For example VOICE_COPP_RX appears while AFE_PROXY does not. Areas left
                // out of the tree still stay in m_curAreaXml, so they are still exported and still
                // matched during import.
                foreach (XmlNode child in m_curAreaXml)
                {
                    if (child.Name == "AREA")
                    {
                        string areaName = child.Attributes["name"].Value;

                        // We only support Copp Stream and Device topology editing
                        if (areaName.StartsWith("AUDIO_COPP") ||
                            areaName.StartsWith("VOICE_COPP") ||
                            areaName.StartsWith("AUDIO_POPP") ||
                            areaName == "AFE_TX" ||
                            areaName == "AFE_RX" ||
                            areaName == "LSM")
                        {
                            // LSM passes the name filter but is dropped again unless OpenDSP LSM
                            // support is reported.
                            if (!((areaName == "LSM") && !m_isOpenDspLsmSupported))
                            {
                                string name = child.Attributes["name"].Value;
                                TreeNode tN = treeNode.Nodes.Add(name, name);
                                // The tag is the cloned AREA element itself, so topology additions
                                // and deletions made through this node change m_curAreaXml
                                // directly.
                                tN.Tag = child;
                            }
                        }
                    }
                }
                m_AreaTreeView.ExpandAll();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        // Initialize topology tree view
        private void InitialTopologyTreeView(XmlNode topNode)
        {
            try
            {
                TreeNode treeNode = new TreeNode();
                // The root "TOPOLOGIES" is always Nodes[0]. addTopBtn_Click appends new topologies
                // under it, and topology selection treats it, having no Parent, as a non-topology.
                treeNode = m_TopologyTreeView.Nodes.Add("TOPOLOGIES");
                // Every child of the area element becomes a node, with no check of the element
                // name. Each child must therefore have a name attribute, or the whole fill is
                // aborted with an exception. Each node's Tag is the TOPOLOGY element inside the
                // cloned area.
                foreach (XmlNode child in topNode)
                {
                    string name = child.Attributes["name"].Value;
                    TreeNode tN = treeNode.Nodes.Add(name, name);
                    tN.Tag = child;
                }
                m_TopologyTreeView.ExpandAll();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only ever disables controls; with an editable database nothing is changed here. The Add
        /// and Delete buttons keep their designer default of disabled until an area or topology is
        /// selected. Export stays available in read-only mode.
        /// </summary>
        private void InitializeControlsForEditing(bool isEditable)
        {
            if (isEditable == false)
            {
                importButton.Enabled = false;
                OKButton.Enabled = false;
                OKButton.Visible = false;
                cancelButton.Text = "Close";
                addTopBtn.Enabled = false;
                delTopBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Removes rows only; the column headers set up once by InitialModuleListView() are kept.
        /// </summary>
        private void CleanModuleListView()
        {
            m_moduleListView.Items.Clear();
        }

        // Initialize module list view
        private void InitialModuleListView()
        {
            try
            {
                ColumnHeader colHeader = new ColumnHeader();
                ColumnHeader colHeader1 = new ColumnHeader();
                ColumnHeader colHeader2 = new ColumnHeader();
                ColumnHeader colHeader3 = new ColumnHeader();

                colHeader.Text = "Module";
                colHeader.Width = 200;

                colHeader1.Text = "ID";
                colHeader1.TextAlign = HorizontalAlignment.Center;
                colHeader1.Width = 100;

                colHeader2.Text = "Gain Dependent";
                colHeader2.TextAlign = HorizontalAlignment.Center;
                colHeader2.Width = 150;

                colHeader3.Text = "Proc ID";
                colHeader3.TextAlign = HorizontalAlignment.Center;
                colHeader3.Width = 150;
                // EditListView is given the index of each combo box column: column 2 for the gain
                // flag or module type, and column 3 for the processor when supported. The attached
                // handlers write the chosen value into the XML element behind the selected row.
                if (m_isProcIDsupported)
                {
                    m_moduleListView.Columns.AddRange(new ColumnHeader[] { colHeader, colHeader1, colHeader2, colHeader3 });
                    m_moduleListView.ColumWCmbox = 2;
                    m_moduleListView.ColumWCmboxProcID = 3;
                    m_moduleListView.MainComboBox.SelectedIndexChanged += new EventHandler(MainComboBox_SelectedIndexChanged);
                    m_moduleListView.ProcIDComboBox.SelectedIndexChanged += new EventHandler(ProcIDComboBox_SelectedIndexChanged);
                }
                else
                {
                    m_moduleListView.Columns.AddRange(new ColumnHeader[] { colHeader, colHeader1, colHeader2 });
                    m_moduleListView.ColumWCmbox = 2;
                    m_moduleListView.MainComboBox.SelectedIndexChanged += new EventHandler(MainComboBox_SelectedIndexChanged);
                }                
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }


        /// <summary>
        /// Handles the SelectedIndexChanged event of the MainComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void MainComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reacts to a new choice in the list view's main combo box by rewriting attributes of
            // the module element behind the selected row. If no row has been selected yet,
            // m_curModItem is null, reading its Tag throws, and the catch only logs it.
            ComboBox comboBox = (ComboBox)sender;
            try
            {
                XmlNode modNode = (XmlNode)m_curModItem.Tag;
                // Module type choices map to attributes. Vocoder Dependent sets
                // dynamicModule="true" and drops gain_dependant. Volume sets gain_dependant="Yes"
                // and drops dynamicModule. Common drops both. Any other text, such as Yes or No
                // from the gain-dependent column, is stored as gain_dependant verbatim.
                // InitialModuleListView reads the same attributes back to pick the displayed text.
                if (comboBox.Text == "Vocoder Dependent")
                {
                    ((XmlElement)modNode).SetAttribute("dynamicModule", "true");
                    if (((XmlElement)modNode).HasAttribute("gain_dependant"))
                        ((XmlElement)modNode).RemoveAttribute("gain_dependant");
                }
                else if (comboBox.Text == "Volume")
                {
                    ((XmlElement)modNode).SetAttribute("gain_dependant", "Yes");
                    if (((XmlElement)modNode).HasAttribute("dynamicModule"))
                        ((XmlElement)modNode).RemoveAttribute("dynamicModule");
                }
                else if (comboBox.Text == "Common")
                {
                    if (((XmlElement)modNode).HasAttribute("gain_dependant"))
                        ((XmlElement)modNode).RemoveAttribute("gain_dependant");
                    if (((XmlElement)modNode).HasAttribute("dynamicModule"))
                        ((XmlElement)modNode).RemoveAttribute("dynamicModule");
                }
                else
                {
                    ((XmlElement)modNode).SetAttribute("gain_dependant", ((ComboBox)sender).Text);
                }

                // This check runs after the attribute has been written, so the edited module
                // counts among its siblings. If every module in the topology now has
                // gain_dependant="Yes", the user is told and the combo box text is set back to No.
                // Example: in a topology of three modules where two are already Yes, setting the
                // third to Yes or Volume makes all three Yes, so the message appears. If one
                // module is still No, the loop stops at it and nothing happens.
                bool MakeGainIndModule = true;
                foreach (XmlNode nd in modNode.ParentNode)
                {
                    if (nd.Attributes["gain_dependant"] == null || nd.Attributes["gain_dependant"].Value != "Yes")
                    {
                        MakeGainIndModule = false;
                        break;
                    }
                }

                if (MakeGainIndModule)
                {
                    MessageBox.Show("You cannot change this module to gain-dependent at this time. At least one module in this topology should be gain-independent!",
                        "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    ((ComboBox)sender).Text = "No";
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the ProcIDComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ProcIDComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Processor choices are stored by position: index 0 gives procID "1", index 1 gives
            // "2", index 2 gives "3". When the list is refilled, GetProcStringfromID turns these
            // numbers back into ADSP, MDSP and SDSP.
            ComboBox comboBox = (ComboBox)sender;
            try
            {
                XmlNode modNode = (XmlNode)m_curModItem.Tag;
                ((XmlElement)modNode).SetAttribute("procID", (comboBox.SelectedIndex + 1).ToString());
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }
     
        // Initialize module list view
        private void InitialModuleListView(XmlNode moduleXml)
        {
            try
            {
                m_moduleListView.ShowItemToolTips = true;                

                // i is the index of the row just added and is used to reach it through Items[i].
                // That only holds because the caller clears the list first (CleanModuleListView
                // runs before this fill), so counting starts at zero rows.
                int i = 0;
                foreach (XmlNode node in moduleXml)
                {
                    string id = node.Attributes["ID"].Value;
                    string name = node.Attributes["name"].Value;
                    // A module with an instance_id attribute is shown as name_instance. For
                    // example, name "EQ" with instance_id "2" becomes "EQ_2"; the element's own
                    // name attribute is not changed.
                    string instanceID = node.Attributes["instance_id"] != null ? node.Attributes["instance_id"].Value : "";
                    if(instanceID != "")
                    {
                        name = name + "_" + instanceID;
                    }
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(name);

                    // The ID is converted with ConverterUtils.ConvertStringToUI32 before the
                    // lookup, so the disabled list is matched as numbers, not as text.
                    if (id != null && id != string.Empty && m_DisabledModuleList != null)
                    {
                        if (m_DisabledModuleList.Contains(ConverterUtils.ConvertStringToUI32(id)) == true)
                        {
                            item.ToolTipText = "Module marked as not required in DSP";
                            item.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                    // Without this the sub-items would take the item's red foreground. With it,
                    // only the name cell turns red for a disabled module.
                    item.UseItemStyleForSubItems = false;
                    m_moduleListView.Items.Add(item);
                    // Sub-item 1 is the ID. Sub-item 2, the main combo box column, holds the type
                    // or gain flag added below, and sub-item 3 holds the processor name.
                    m_moduleListView.Items[i].SubItems.Add(id);
                    
                    

                    // With per-vocoder calibration, the flags IsVoicCoppRx and IsVoicCoppTx pick
                    // the wording of column 2; the topology selection handler sets them just
                    // before this call. Voice COPP Rx shows Volume, Vocoder Dependent or Common,
                    // and Voice COPP Tx has no Volume option. Other areas fall through to the
                    // plain gain flag.
                    if (isPervocoderSupported == true)
                    {
                        if (m_moduleListView.IsVoicCoppRx == true)
                        {
                            // A module counts as Volume when gain_dependant is present with any
                            // value other than No, or when it has volumeModule. A module with only
                            // volumeModule is given gain_dependant="Yes" here, so filling the list
                            // can change the cloned XML. Example: volumeModule present and no
                            // gain_dependant means the row shows Volume and the element gains
                            // gain_dependant="Yes".
                            if ((node.Attributes["gain_dependant"] != null && node.Attributes["gain_dependant"].Value != "No") || ((XmlElement)node).HasAttribute("volumeModule"))
                            {
                                m_moduleListView.Items[i].SubItems.Add("Volume");
                                if (node.Attributes["gain_dependant"] == null)
                                    ((XmlElement)node).SetAttribute("gain_dependant", "Yes");
                            }
                            else if (((XmlElement)node).HasAttribute("dynamicModule"))
                                m_moduleListView.Items[i].SubItems.Add("Vocoder Dependent");
                            else
                                m_moduleListView.Items[i].SubItems.Add("Common");

                            // The header text is set on each row; within one topology all rows set
                            // the same value.
                            m_moduleListView.Columns[2].Text = "Type";
                        }
                        else if (m_moduleListView.IsVoicCoppTx == true)
                        {
                            if (((XmlElement)node).HasAttribute("dynamicModule"))
                                m_moduleListView.Items[i].SubItems.Add("Vocoder Dependent");
                            else
                                m_moduleListView.Items[i].SubItems.Add("Common");

                            m_moduleListView.Columns[2].Text = "Type";
                        }
                        else
                        {
                            // Here, and in the branch below used without per-vocoder calibration,
                            // the cell shows the raw gain_dependant value, or No when the
                            // attribute is absent.
                            if (((XmlElement)node).HasAttribute("gain_dependant"))
                                m_moduleListView.Items[i].SubItems.Add(node.Attributes["gain_dependant"].Value);
                            else
                                m_moduleListView.Items[i].SubItems.Add("No");

                            m_moduleListView.Columns[2].Text = "Gain Dependent";
                        }
                    }
                    else if (((XmlElement)node).HasAttribute("gain_dependant"))
                        m_moduleListView.Items[i].SubItems.Add(node.Attributes["gain_dependant"].Value);
                    else
                        m_moduleListView.Items[i].SubItems.Add("No");

                   
                    // A module without procID gets no fourth cell at all rather than a default
                    // name, even when the Proc ID column exists.
                    if ((m_isProcIDsupported) && (((XmlElement)node).HasAttribute("procID")))
                    {
                        m_moduleListView.Items[i].SubItems.Add(
                            GetProcStringfromID(ConverterUtils.ConvertStringToUI16(node.Attributes["procID"].Value)));
                    }

                    // The row's Tag is the module element in the cloned area; the combo box
                    // handlers later modify it through m_curModItem.
                    item.Tag = node;
                    ++i;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps 1 to ADSP, 2 to MDSP and 3 to SDSP; every other value, including 0, also yields
        /// ADSP.
        /// </summary>
        private string GetProcStringfromID(UInt16 p)
        {
            if (p == 1) return "ADSP";

            else if (p == 2) return "MDSP";

            else if (p == 3) return "SDSP";

            return "ADSP";
            
        }

        // Base module list view after selecting an area treeview node
        private void m_AreaTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Delegates so that importButton_Click can rebuild the same views for the current area
            // after a merge.
            AfterSelectingAnAreaTreeNode(e.Node);
        }

        // Base module list view after selecting an area treeview node
        private void AfterSelectingAnAreaTreeNode(TreeNode tNode)
        {
            // A null node returns at once. This happens after an import when no area has been
            // chosen yet, since the import passes m_curAreaNode.
            if (tNode == null)
            {
                return;
            }

            try
            {
                // Clear contents in current topology tree view
                if (m_TopologyTreeView.Nodes.Count > 0)
                {
                    // Topology rows and module rows belong to the previous area, so both are
                    // emptied before anything else. Otherwise the module list could keep showing
                    // modules of a topology that is no longer in the tree.
                    m_TopologyTreeView.Nodes.Clear();
                }

                // Clear contents in current module list view
                CleanModuleListView();

                // Change color of current node to normal
                if (m_curAreaNode != null)
                {
                    // The previously highlighted area node is set back to the tree's own colours
                    // before the new one is painted white on blue.
                    m_curAreaNode.BackColor = m_AreaTreeView.BackColor;
                    m_curAreaNode.ForeColor = m_AreaTreeView.ForeColor;
                }

                // Current node is root node or second level node
                if (tNode.Parent == null)
                {
                    // The root DSP_Areas node has no Parent and no Tag. Choosing it leaves no
                    // current area and disables both topology buttons.
                    m_curAreaNode = null;
                    if (addTopBtn.Enabled == true)
                    {
                        addTopBtn.Enabled = false;
                    }
                    delTopBtn.Enabled = false;
                    return;
                }

                // Initiate current area node
                m_curAreaNode = tNode;

                // Change color of current node
                m_curAreaNode.BackColor = Color.Blue;
                m_curAreaNode.ForeColor = Color.White;

                // The Tag is the cloned AREA element, so the topology tree built from it shows
                // this session's additions and deletions.
                XmlNode areaNode = (XmlNode)m_curAreaNode.Tag;

                InitialTopologyTreeView(areaNode);

                // Add is offered only for an editable database. Delete stays off until a topology
                // is selected, and the module hint panel is hidden because no topology is shown
                // yet.
                if (m_xmlPreDef.IsEditable && addTopBtn.Enabled == false)
                {
                    addTopBtn.Enabled = true;
                }

                panel2.Visible = false;
                delTopBtn.Enabled = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        // Show module list view after selecting a topology
        private void m_TopologyTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Clear contents in current module list view
                CleanModuleListView();

                // Change color of current node to normal
                if (m_curTopNode != null)
                {
                    m_curTopNode.BackColor = m_TopologyTreeView.BackColor;
                    m_curTopNode.ForeColor = m_TopologyTreeView.ForeColor;
                }

                // Current node is root node or second level node
                if (e.Node.Parent == null)
                {
                    // Choosing the TOPOLOGIES root clears the current topology and disables
                    // Delete; the module list has already been emptied above.
                    m_curTopNode = null;
                    delTopBtn.Enabled = false;
                    return;
                }

                // Initiate current area node
                m_curTopNode = e.Node;

                // Change color of current node
                m_curTopNode.BackColor = Color.Blue;
                m_curTopNode.ForeColor = Color.White;

                XmlNode topNode = (XmlNode)m_curTopNode.Tag;                

                if (m_xmlPreDef.IsEditable)
                {
                    // Delete is offered only when the topology has a sibling, so this button never
                    // empties an area of topologies. delTopBtn_Click checks again whether the
                    // topology may really be removed.
                    if (m_curTopNode.NextNode != null || m_curTopNode.PrevNode != null)
                    {
                        delTopBtn.Enabled = true;
                    }
                }

                XmlNode areaNode = null;
                string topID = null;
                // The area is looked up by display name in xmlPreDef's own list, not the clone.
                // m_curAreaNode is expected to be set, because the topology tree is only filled
                // after an area was chosen. A name prefix of VOICE_COPP_RX or VOICE_COPP_TX turns
                // on the matching list view flag, and the flags must be set before
                // InitialModuleListView reads them.
                if (isPervocoderSupported)
                {
                    areaNode = m_xmlPreDef.XMLAreaList.SelectSingleNode("AREA[@name='" + m_curAreaNode.Text + "']");
                    topID = topNode.Attributes["ID"].Value;
                    if (areaNode.Attributes["name"].Value.StartsWith("VOICE_COPP_RX"))
                    {
                        m_moduleListView.IsVoicCoppRx = true;
                    }
                    else
                    {
                        m_moduleListView.IsVoicCoppRx = false;
                    }

                    // If it's VOICE_COPP_TX
                    areaNode = m_xmlPreDef.XMLAreaList.SelectSingleNode("AREA[@name='" + m_curAreaNode.Text + "']");
                    topID = topNode.Attributes["ID"].Value;
                    if (areaNode.Attributes["name"].Value.StartsWith("VOICE_COPP_TX"))
                    {
                        m_moduleListView.IsVoicCoppTx = true;
                    }   
                    else
                    {
                        m_moduleListView.IsVoicCoppTx = false;
                    }

                    // The hint text in label4 follows the column's meaning: module type for voice
                    // COPP areas, gain dependence otherwise.
                    if (m_moduleListView.IsVoicCoppTx == true || m_moduleListView.IsVoicCoppRx == true)
                    {
                        label4.Text = "Double click a Module type item to set Module type property.";
                    }
                    else
                    {
                        label4.Text = "Double click a gain dependent item to set gain dependant property.";
                    }
                }

                // Fill in module list view
                InitialModuleListView(topNode);

                panel2.Visible = true;

                // The area is read from xmlPreDef's unedited list, so refTopNode is found only
                // when the topology was already part of that area before this dialog opened.
                areaNode = m_xmlPreDef.XMLAreaList.SelectSingleNode("AREA[@name='" + m_curAreaNode.Text + "']");
                topID = topNode.Attributes["ID"].Value;

                XmlNode refTopNode = areaNode.SelectSingleNode("TOPOLOGY[@ID='" + topID + "']");

                // Double-click editing of modules is allowed only in areas not starting with AFE
                // or LSM, and only for topologies placed in the area during this session through
                // Add or import. Example: a topology added to an AUDIO_COPP area with the Add
                // button has no match in the original area, so its modules can be edited and the
                // hint panel shows. A predefined topology in the same area cannot be edited.
                if (!areaNode.Attributes["name"].Value.StartsWith("AFE") &&
                    !areaNode.Attributes["name"].Value.StartsWith("LSM") &&
                    refTopNode == null)
                {
                    m_moduleListView.DisableDoubleClick = false;
                    panel2.Visible = true;
                }
                else
                {
                    m_moduleListView.DisableDoubleClick = true;
                    panel2.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        // Add a new topology on Processor
        private void addTopBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // m_curAreaNode is set here, because the button is only enabled after an area is
                // chosen and is disabled again when the root is chosen.
                XmlNode areaXml = (XmlNode)m_curAreaNode.Tag;
                string curAreaName = areaXml.Attributes["name"].Value;
                // The topology designer receives the cloned topology list, the area name and the
                // area's type attribute. After it closes, SelectedTopologyList holds the
                // topologies chosen there, or null.
                TopologyDesignerForm topDesigner = new TopologyDesignerForm(m_xmlPreDef, m_curTopsXml, true, areaXml.Attributes["name"].Value, areaXml.Attributes["type"].Value, m_isInstanceIDsupported, m_isProcIDsupported);
                topDesigner.ShowDialog();
                string strNotSelTops = "";

                // The warning text and strNotSelTops collect rejected topologies, so that each
                // reason is reported once in a single message box rather than once per topology.
                string Warning = "Following topologies has gain dependent modules. You cannot add them to " + curAreaName + " area. \r\n";
                bool warningPresent = false;

                if (topDesigner.SelectedTopologyList != null)
                {
                    XmlNode curAreaXML = (XmlNode)m_curAreaNode.Tag;
                    foreach (XmlNode node in topDesigner.SelectedTopologyList)
                    {
                        string topID = node.Attributes["ID"].Value;
                        // A topology whose ID is already in the area is not added again; its name
                        // goes to strNotSelTops.
                        XmlNode refTopNode = curAreaXML.SelectSingleNode("TOPOLOGY[@ID='" + topID + "']");

                        if (refTopNode == null)
                        {
                            // AUDIO_POPP areas refuse any topology that has a module with
                            // gain_dependant="Yes"; other areas accept it.
                            bool isGainDepent = CheckForGainDependentModules(node);
                            if (curAreaName.StartsWith("AUDIO_POPP") && isGainDepent)
                            {
                                string tName = node.Attributes["name"].Value;
                                Warning = Warning + tName + "\r\n";
                                warningPresent = true;

                            }
                            else
                            {
                                //holding the newly imported node as new object, so that treeview can be supported for new 
                                //elements in the treeview
                                XmlNode impNode = node.Clone();
                                // Each module of the added copy gets procID DEFAULT_PROC_ID,
                                // overwriting any procID it already had, so every module of a
                                // newly added topology starts on the same processor.
                                if (m_isProcIDsupported)
                                {
                                    foreach (XmlNode mNode in impNode.ChildNodes)
                                    {
                                        ((XmlElement)mNode).SetAttribute("procID", DEFAULT_PROC_ID);
                                    }
                                }
                                // The copy is appended to the cloned AREA element and shown under
                                // the TOPOLOGIES root with the copy as its Tag, so a later Delete
                                // removes that same element.
                                curAreaXML.AppendChild(impNode);

                                TreeNode tN = m_TopologyTreeView.Nodes[0].Nodes.Add(impNode.Attributes["name"].Value, impNode.Attributes["name"].Value);
                                tN.Tag = impNode;
                            }
                        }
                        else
                        {
                            string tName = refTopNode.Attributes["name"].Value;
                            strNotSelTops = strNotSelTops + tName + "\r\n";
                        }
                    }
                   if (warningPresent) MessageBox.Show(Warning, "Warning");

                }
                
                if(strNotSelTops != "") 
                {
                    MessageBox.Show("Following topologies already exist in this area. You cannot add them now.\r\n" +
                                      strNotSelTops,"Warning");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true at the first module whose gain_dependant is exactly "Yes"; the comparison
        /// is case-sensitive. An empty topology, or one with only No or missing values, gives
        /// false.
        /// </summary>
        private bool CheckForGainDependentModules(XmlNode topNode)
        {
            bool GainDependenceFound = false;
            foreach (XmlNode node in topNode)
            {
                if (node.Attributes["gain_dependant"] != null
                    && node.Attributes["gain_dependant"].Value.Equals("Yes"))
                {
                    GainDependenceFound = true;
                    break;
                }
            }
            return GainDependenceFound;
        }

        // Delete a topology on Processor
        private void delTopBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Every check below returns before the tree or the XML is touched, so a refused
                // deletion leaves both unchanged.
                XmlNode topNode = (XmlNode)m_curTopNode.Tag;

                string topID = topNode.Attributes["ID"].Value;

                // Only topologies carrying NewAdded can be removed; any other topology is reported
                // as a Talvavan predefined one.
                if (!((XmlElement)topNode).HasAttribute("NewAdded"))
                {
                    MessageBox.Show("This topology is Talvavan predefined topology. It cannot be deleted!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // For AUDIO_POPP areas, use is judged from the global property list: any
                // AUD_STREAM_TOPOLOGY child whose ID matches blocks the deletion, and the message
                // names its appTypeID. If m_glbPrptyListXmlNode is null, the lookup throws and the
                // catch only logs.
                if (m_curAreaNode.Text.Contains("AUDIO_POPP"))
                {
                    XmlNode devProplistXmlNode;
                    devProplistXmlNode = m_glbPrptyListXmlNode.SelectSingleNode("AUD_STREAM_TOPOLOGY");

                    if (devProplistXmlNode != null)
                    {
                        foreach (XmlNode nodeApp in devProplistXmlNode)
                        {
                            if (nodeApp.Attributes["ID"].Value == topID)
                            {
                                string app = nodeApp.Attributes["appTypeID"].Value;
                                MessageBox.Show("Unable to delete the topology as it is in use by the AppType:\r\n" + app
                                                    + ".\r\nTo delete it, please change the AppType to use a new topology or delete the AppType.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }

                    }
                }
                else
                {
                    // For the other areas, each device in the device property list is checked in
                    // turn. The first device that references the topology stops the deletion and
                    // is named in the message. The area name decides which child elements are
                    // searched.
                    foreach (XmlNode nodeDev in m_devPrptyListXmlNode)
                    {
                        if (m_curAreaNode.Text.Contains("AUDIO_COPP"))
                        {
                            // Check if module list xml node is empty
                            XmlNode devProplistXmlNode;
                            // AUDIO_COPP devices list their topologies as children of
                            // AUDIO_COPP_TOPOLOGY, so every child ID is compared.
                            devProplistXmlNode = nodeDev.SelectSingleNode("AUDIO_COPP_TOPOLOGY");
                            if (devProplistXmlNode != null)
                            {
                                foreach (XmlNode childNodeCopp in devProplistXmlNode.ChildNodes)
                                {
                                    if (childNodeCopp.Attributes["ID"].Value == topID)
                                    {
                                        string dev = nodeDev.Attributes["name"].Value;
                                        MessageBox.Show("Unable to delete the topology as it is in use by the device:\r\n" + dev
                                                            + ".\r\nTo delete it, please change the device to use a new topology or delete the device.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }
                                }
                            }
                        }
                        else if (m_curAreaNode.Text.Contains("VOICE_COPP"))
                        {
                            XmlNode devProplistXmlNode;
                            // For VOICE_COPP, the VOICE_COPP_TOPOLOGY element carries a single ID
                            // on itself, while AUDIO_COPP_TOPOLOGY is searched child by child as
                            // above. A match in either stops the deletion.
                            devProplistXmlNode = nodeDev.SelectSingleNode("VOICE_COPP_TOPOLOGY");
                            if (devProplistXmlNode != null)
                            {
                                if (devProplistXmlNode.Attributes["ID"].Value == topID)
                                {
                                    string dev = nodeDev.Attributes["name"].Value;
                                    MessageBox.Show("Unable to delete the topology as it is in use by the device:\r\n" + dev
                                                        + ".\r\nTo delete it, please change the device to use a new topology or delete the device.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                            }

                            devProplistXmlNode = nodeDev.SelectSingleNode("AUDIO_COPP_TOPOLOGY");
                            if (devProplistXmlNode != null)
                            {
                                foreach (XmlNode childNodeCopp in devProplistXmlNode.ChildNodes)
                                {
                                    if (childNodeCopp.Attributes["ID"].Value == topID)
                                    {
                                        string dev = nodeDev.Attributes["name"].Value;
                                        MessageBox.Show("Unable to delete the topology as it is in use by the device:\r\n" + dev
                                                            + ".\r\nTo delete it, please change the device to use a new topology or delete the device.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (m_curAreaNode.Text.StartsWith("AFE"))
                            {
                                // Check if module list xml node is empty
                                XmlNode devProplistXmlNode;
                                // AFE devices use AFE_CMN_TOPOLOGY, or AFE_CMN_TOPOLOGY_V2 when
                                // the first is absent; the topology ID is an attribute of that
                                // element itself.
                                devProplistXmlNode = nodeDev.SelectSingleNode("AFE_CMN_TOPOLOGY");
                                if (devProplistXmlNode == null)
                                {
                                    devProplistXmlNode = nodeDev.SelectSingleNode("AFE_CMN_TOPOLOGY_V2");
                                }

                                if (devProplistXmlNode != null && devProplistXmlNode.Attributes["ID"].Value == topID)
                                {
                                    string dev = nodeDev.Attributes["name"].Value;
                                    MessageBox.Show("Unable to delete the topology as it is in use by the device:\r\n" + dev
                                                        + ".\r\nTo delete it, please change the device to use a new topology or delete the device.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                            else if (m_curAreaNode.Text.StartsWith("LSM"))
                            {
                                XmlNode devProplistXmlNode;

                                // Check if module list xml node is empty
                                devProplistXmlNode = nodeDev.SelectSingleNode("LSM_TOPOLOGY");
                                if (devProplistXmlNode == null)
                                {
                                    devProplistXmlNode = nodeDev.SelectSingleNode("LSM_TOPOLOGY_V2");
                                }

                                if (devProplistXmlNode != null)
                                {
                                    foreach (XmlNode childNodeLSM in devProplistXmlNode.ChildNodes)
                                    {
                                        if (childNodeLSM.Attributes["ID"].Value == topID)
                                        {
                                            string dev = nodeDev.Attributes["name"].Value;
                                            MessageBox.Show("Unable to delete the topology as it is in use by the device:\r\n" + dev
                                                                + ".\r\nTo delete it, please change the device to use a new topology or delete the device.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Delete XmlNode
                TreeNode selTopNode = null;
                // The next sibling, or failing that the previous one, becomes the current
                // topology, so m_curTopNode does not keep pointing at the removed node. Example:
                // deleting the last of three topologies makes the second one current.
                if (m_curTopNode.NextNode != null)
                {
                    selTopNode = m_curTopNode.NextNode;
                }
                else if (m_curTopNode.PrevNode != null)
                {
                    selTopNode = m_curTopNode.PrevNode;
                }
                m_curTopNode.Remove();
                m_curTopNode = selTopNode;

                XmlNode curAreaXML = (XmlNode)m_curAreaNode.Tag;
                // The tree node's Tag and this XML child are the same element, so removing topNode
                // from the cloned area deletes exactly what was shown.
                curAreaXML.RemoveChild(topNode);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        // When clicking on OK button, accept the changes
        private void OKButton_Click(object sender, EventArgs e)
        {
            // The designer already gives this button DialogResult.OK. Setting it here as well
            // closes the modal form with OK, after which the caller can read the edited lists.
            DialogResult = DialogResult.OK;
        }

        private void m_moduleListView_SelectedIndexChanged(object sender, EventArgs e)
        {            
            // When the selection is momentarily empty, as happens while moving between rows, the
            // last chosen item is kept for the combo box handlers.
            if (m_moduleListView.SelectedItems.Count <= 0)
                return;

            m_curModItem = ((ListView)sender).SelectedItems[0];
        }

        // Import operation
        private void importButton_Click(object sender, EventArgs e)
        {
            // The file is read in full before the try, so a failure to open or read it is not
            // turned into the wrong-format message below.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "HAP files (*.hap)|*.hap";

            DialogResult r = open.ShowDialog();
            if (r == DialogResult.OK)
            {
                string pathHAPName = open.FileName;
                System.IO.StreamReader reader = new System.IO.StreamReader(pathHAPName);
                string xml = reader.ReadToEnd();
                reader.Close();
                try
                {
                    XmlDocument xmlImptedItems = new XmlDocument(); ;
                    // With no resolver set, LoadXml does not fetch external resources, such as a
                    // DTD, referenced by the file.
                    xmlImptedItems.XmlResolver = null;
                    xmlImptedItems.LoadXml(xml);

                    // Only a document whose root is OpenDSP is merged; any other root is ignored
                    // without a message.
                    XmlNode impOpenDspNode = xmlImptedItems.SelectSingleNode("OpenDSP");
                    if (impOpenDspNode != null)
                    {
                        StringBuilder sbMsg = new StringBuilder();
                        MergeImportedOpenDSPItems(impOpenDspNode, ref sbMsg);
                        // The summary is shown in a WPF window. WindowInteropHelper makes this
                        // WinForms form its owner, so CenterOwner places it over the designer.
                        obviro.mm.avt.GenericControls.Windows.WarningWindow warningWindow = new obviro.mm.avt.GenericControls.Windows.WarningWindow(sbMsg.ToString());
                        new System.Windows.Interop.WindowInteropHelper(warningWindow).Owner = this.Handle;
                        warningWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        warningWindow.ShowDialog();

                        // Re-selecting the current area rebuilds the topology tree and clears the
                        // module list, so topologies imported into that area become visible. With
                        // no area chosen, this returns at once.
                        AfterSelectingAnAreaTreeNode(this.m_curAreaNode);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from parsing or merging lands here, including one raised
                    // midway through a merge. Items merged before the failure stay in the cloned
                    // lists.
                    string errMsg = "Failed to import. The imported HAP file has a wrong format.";
                    MessageBox.Show(errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, errMsg, new string[] { ex.Message, ex.StackTrace });

                }
            }
        }

        // Export operation
        private void exportButton_Click(object sender, EventArgs e)
        {
            // CollectOpenDSPItems returns null when nothing qualifies for export, and then no file
            // dialog is shown.
            XmlElement exportXmlElem = CollectOpenDSPItems();
            if (exportXmlElem != null)
            {
                SaveFileDialog save = new SaveFileDialog();
                save.Filter = "HAP files (*.hap)|*.hap";
                DialogResult r = save.ShowDialog();
                if (r == DialogResult.OK)
                {
                    //save the module list to xml file
                    string strPathFileName = save.FileName;
                    // Saving the element's owner document writes the whole OpenDSP tree built by
                    // CollectOpenDSPItems, the same shape that importButton_Click reads back.
                    exportXmlElem.OwnerDocument.Save(strPathFileName);
                }
            }
            else
            {
                MessageBox.Show("There is no cusomized Topology/Module/Parameter. Nothing can be saved.", "Information!",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        // Collect items to export
        private XmlElement CollectOpenDSPItems()
        {
            // Builds a new document rooted at OpenDSP with four lists: AREA_LIST, TOPOLOGY_LIST,
            // BLOCK_LIST and INTERFACE_LIST. isChanged turns true once any item is copied. All
            // four lists are appended even when empty, but the element is returned only if
            // something was copied.
            bool isChanged = false;
            XmlElement exportXmlElem = null;
            XmlDocument xmlDocExp = new XmlDocument();
            exportXmlElem = xmlDocExp.CreateElement("OpenDSP");
            xmlDocExp.AppendChild(exportXmlElem);

            //export new added AREA items
            XmlElement areasList = xmlDocExp.CreateElement("AREA_LIST");
            foreach (XmlNode nodeArea in m_curAreaXml)
            {
                XmlElement areaElem = xmlDocExp.CreateElement("AREA");
                // Only topologies flagged NewAdded inside each area are exported. An area element
                // is written only when it received at least one, and it then copies every
                // attribute of the source area, so import can match the area by name.
                foreach (XmlNode nodeTop in nodeArea)
                {
                    if (nodeTop.Attributes["NewAdded"] != null)
                    {
                        areaElem.AppendChild(xmlDocExp.ImportNode(nodeTop, true));
                        isChanged = true;
                    }
                }
                if (areaElem.HasChildNodes)
                {
                    //copy all the attributes from Area node
                    foreach (XmlAttribute attri in nodeArea.Attributes)
                    {
                        areaElem.SetAttribute(attri.Name, attri.Value);
                    }
                    areasList.AppendChild(areaElem);
                }
            }
            exportXmlElem.AppendChild(areasList);

            //export new added TOPS items
            XmlElement topoList = xmlDocExp.CreateElement("TOPOLOGY_LIST");
            foreach (XmlNode nodeTop in m_curTopsXml)
            {
                if (nodeTop.Attributes["NewAdded"] != null)
                {
                    topoList.AppendChild(xmlDocExp.ImportNode(nodeTop, true));
                    isChanged = true;
                }
            }
            exportXmlElem.AppendChild(topoList);

            //export new added BLOCK items
            XmlElement blockList = xmlDocExp.CreateElement("BLOCK_LIST");
            // Blocks are exported when flagged NewAdded, or when Utilities.IsTalvavanID returns
            // false for their ID, so a block can be exported without the flag.
            foreach (XmlNode nodeModule in m_curModulesXml)
            {
                //export new added Module items, or not a Talvavan predefined module
                if ((nodeModule.Attributes["NewAdded"] != null) || (!Utilities.IsTalvavanID(nodeModule.Attributes["ID"].Value)))
                {
                    blockList.AppendChild(xmlDocExp.ImportNode(nodeModule, true));
                    isChanged = true;
                }
            }
            exportXmlElem.AppendChild(blockList);

            //export new added Interface items
            XmlElement PIDSL = xmlDocExp.CreateElement("INTERFACE_LIST");
            foreach (XmlNode nodePID in m_curPIDsXml)
            {
                // ImportNode is needed because the source elements belong to another document;
                // appending them directly would throw. The deep flag copies each element with its
                // children.
                if (nodePID.Attributes["NewAdded"] != null)
                {
                    PIDSL.AppendChild(xmlDocExp.ImportNode(nodePID, true));
                    isChanged = true;
                }

            }
            exportXmlElem.AppendChild(PIDSL);

            if (isChanged == true)
            {
                return exportXmlElem;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Merges the imported open DSP items.
        /// </summary>
        /// <param name="imptedOpenDspNode">The imptedOpenDspNode.</param>
        /// <param name="sbMsg">The StringBuilder to build message.</param>
        private bool MergeImportedOpenDSPItems(XmlNode imptedOpenDspNode, ref StringBuilder sbMsg)
        {
            // Merges in dependency order so each stage can rely on what earlier stages added:
            // interfaces first, then blocks whose DATA_VIEW interfaces must exist, then topologies
            // whose modules must exist, then area placements whose topologies must exist. Example:
            // one file with interface P1, block M1 using P1, topology T1 holding M1, and area
            // AUDIO_COPP listing T1 imports all four, since each lookup finds the item added just
            // before it.
            StringBuilder sbAddedItemsMsg = new StringBuilder();
            StringBuilder sbNotAddedItemsMsg = new StringBuilder();
            // The method returns true when anything was rejected. sbMsg receives the accepted
            // items first and the rejected ones second.
            bool hasNotAddeditems = false;
            XmlNode impPIDsList = null;
            XmlNode impModulesList = null;
            XmlNode impTopologiesList = null;
            XmlNode impAreasList = null;

            //import PIDs and verify they don't exist already
            impPIDsList = imptedOpenDspNode.SelectSingleNode("INTERFACE_LIST");
            if (impPIDsList != null)
            {
                StringBuilder sbPIDsExisted = new StringBuilder();
                sbPIDsExisted.Append("   Cannot import Parameter IDs:\r\n");
                StringBuilder sbPIDsImported = new StringBuilder();
                bool isPIDsExist = false;

                foreach (XmlNode nodePID in impPIDsList)
                {
                    // An interface is rejected when its I_id already exists in the current list.
                    // Otherwise a deep copy is imported into the list's own document and appended.
                    string strPID = nodePID.Attributes["I_id"].Value;
                    //check if a PID exists or not
                    if (m_curPIDsXml.SelectSingleNode(ConverterUtils.GetXmlPath("INTERFACE", "I_id", strPID)) != null)
                    {
                        isPIDsExist = true;
                        sbPIDsExisted.Append("      PID: " + strPID + " already exists. Cannot import it.\r\n");

                    }
                    else
                    {
                        XmlNode nodeP = m_curPIDsXml.OwnerDocument.ImportNode(nodePID.Clone(), true);
                        // Imported items are flagged NewAdded so that a later export picks them up
                        // again.
                        if (nodeP.Attributes["NewAdded"] == null)
                        {
                            ((XmlElement)nodeP).SetAttribute("NewAdded", "true");
                        }
                        m_curPIDsXml.AppendChild(nodeP);
                        sbPIDsImported.Append("      " + strPID + "\r\n");
                    }
                }
                if (isPIDsExist)
                {
                    sbNotAddedItemsMsg.Append(sbPIDsExisted);
                    hasNotAddeditems = true;
                }
                if (sbPIDsImported.Length > 0)
                {
                    sbAddedItemsMsg.Append("   Imported Parameter IDs:\r\n" + sbPIDsImported.ToString());
                }

            }

            //import BLOCKs and verify they don't exist already
            impModulesList = imptedOpenDspNode.SelectSingleNode("BLOCK_LIST");
            if (impModulesList != null)
            {
                XmlNode impModuleViewsList = imptedOpenDspNode.SelectSingleNode("AB_VIEW_LIST");

                StringBuilder sbModsExisted = new StringBuilder();
                sbModsExisted.Append("   Cannot import Moudle IDs:\r\n");
                StringBuilder sbModsImported = new StringBuilder();
                bool isModulesExist = false;

                foreach (XmlNode nodeMod in impModulesList)
                {
                    // A block is rejected when its ID already exists, when its view reference
                    // cannot be resolved, or when its DATA_VIEW names an interface that is not in
                    // the current list. That list by now includes interfaces imported above.
                    // isModulesExist marks any rejection, not only duplicates.
                    string strMod = nodeMod.Attributes["ID"].Value;

                    //check if a module exists or not
                    XmlNode modDetailNode = m_curModulesXml.SelectSingleNode(ConverterUtils.GetXmlPath("Block", "ID", strMod));
                    if (modDetailNode != null)
                    {
                        isModulesExist = true;
                        sbModsExisted.Append("      MID: " + strMod + " already exists. Cannot import it.\r\n");
                    }
                    else
                    {
                        // A module that refers to a view through dataView_ID gets that view's
                        // DATA_VIEW copied into it, and the reference attribute is dropped. If the
                        // view is missing from AB_VIEW_LIST, the module is rejected. Export never
                        // writes AB_VIEW_LIST, so only modules that carry dataView_ID need one.
                        if (nodeMod.Attributes["dataView_ID"] != null && impModuleViewsList != null)
                        {
                            string abViewID = nodeMod.Attributes["dataView_ID"].Value;

                            XmlNode abViewNode = impModuleViewsList.SelectSingleNode(ConverterUtils.GetXmlPath("AB_VIEW", "dataView_ID", abViewID));
                            if (abViewNode == null)
                            {
                                isModulesExist = true;
                                sbModsExisted.Append("      ABView ID: " + abViewID + " is missing for module ID: " + strMod + ". This module cannot be imported\r\n");
                                continue;
                            }
                            
                            // nodeMod is edited inside the imported document itself. The copy
                            // added to the current list is made afterwards, so it includes the
                            // appended DATA_VIEW.
                            XmlNode dataView = abViewNode.SelectSingleNode("DATA_VIEW");
                            if (dataView != null)
                            {
                                nodeMod.AppendChild(dataView.Clone());
                            }
                            ((XmlElement)nodeMod).RemoveAttribute("dataView_ID");
                        }

                        bool bAdd = true;

                        XmlNode nodePID_Array = nodeMod.SelectSingleNode("DATA_VIEW");

                        // Check for PID existance. If not, skip the module
                        if (nodePID_Array != null)
                        {
                            bool foundUnknownPID = false;

                            // The first unknown I_id rejects the whole block and stops the search.
                            // For example, a DATA_VIEW with P1 known and P7 unknown reports P7 and
                            // skips the block.
                            foreach (XmlNode nodePID in nodePID_Array)
                            {
                                string nodePID_id = nodePID.Attributes["I_id"].Value;

                                if (m_curPIDsXml.SelectSingleNode(ConverterUtils.GetXmlPath("INTERFACE", "I_id", nodePID_id)) == null)
                                {
                                    bAdd = false;
                                    isModulesExist = true;
                                    sbModsExisted.Append("      PID " + nodePID_id + " in module ID " + strMod + " is unknown. This module cannot be imported.\r\n");
                                    foundUnknownPID = true;
                                    break;
                                }
                            }

                            if (foundUnknownPID == true)
                                continue;
                        }

                        if (bAdd)
                        {
                            XmlNode nodeM = m_curModulesXml.OwnerDocument.ImportNode(nodeMod.Clone(), true);
                            if (nodeM.Attributes["NewAdded"] == null)
                            {
                                ((XmlElement)nodeM).SetAttribute("NewAdded", "true");
                            }

                            m_curModulesXml.AppendChild(nodeM);
                            sbModsImported.Append("      " + strMod + "\r\n");
                        }
                    }
                }

                if (isModulesExist)
                {
                    sbNotAddedItemsMsg.Append(sbModsExisted);
                    hasNotAddeditems = true;
                }
                if (sbModsImported.Length > 0)
                {
                    sbAddedItemsMsg.Append("   Imported Module IDs:\r\n" + sbModsImported.ToString());
                }
            }

            //import TOPs and verify the TOPs , MODs existed or not
            List<string> UnknownModList = new List<string>();

            impTopologiesList = imptedOpenDspNode.SelectSingleNode("TOPOLOGY_LIST");
            if (impTopologiesList != null)
            {
                StringBuilder sbTopExisted = new StringBuilder();
                sbTopExisted.Append("   Cannot import Topology IDs:\r\n");
                StringBuilder sbTopImported = new StringBuilder();
                bool isTopExist = false;

                foreach (XmlNode nodeTop in impTopologiesList)
                {
                    // A topology is rejected when its ID already exists, or when any child names a
                    // block ID missing from the current block list, blocks imported above
                    // included. The first unknown block stops the check and is the one reported.
                    string strTop = nodeTop.Attributes["ID"].Value;

                    //check if a top exists or not
                    if (m_curTopsXml.SelectSingleNode(ConverterUtils.GetXmlPath("TOPOLOGY", "ID", strTop)) != null)
                    {
                        isTopExist = true;
                        sbTopExisted.Append("      TopID: " + strTop + " already exists. Cannot import it.\r\n");
                    }
                    else
                    {
                        // check if the modules in the topology are existed.
                        bool bAddTopNode = true;// for checking the modules in the topology.
                        foreach (XmlNode nodeM in nodeTop)
                        {
                            string strMID = nodeM.Attributes["ID"].Value;
                            //check if a module exists or not
                            XmlNode modDetailNode = m_curModulesXml.SelectSingleNode(ConverterUtils.GetXmlPath("Block", "ID", strMID));
                            if (modDetailNode == null)
                            {
                                isTopExist = true;
                                sbTopExisted.Append("      MID " + strMID + " in topology " + strTop + " is unknown. This topology cannot be imported.\r\n");

                                bAddTopNode = false;
                                break;
                            }

                        }

                        if (bAddTopNode == true)
                        {
                            XmlNode nodeTop1 = m_curTopsXml.OwnerDocument.ImportNode(nodeTop.Clone(), true);
                            if (nodeTop1.Attributes["NewAdded"] == null)
                            {
                                ((XmlElement)nodeTop1).SetAttribute("NewAdded", "true");
                            }
                            m_curTopsXml.AppendChild(nodeTop1);
                            sbTopImported.Append("      " + strTop + "\r\n");
                        }

                    }
                }
                if (isTopExist)
                {
                    sbNotAddedItemsMsg.Append(sbTopExisted);
                    hasNotAddeditems = true;
                }
                if (sbTopImported.Length > 0)
                {
                    sbAddedItemsMsg.Append("   Imported Topology IDs:\r\n" + sbTopImported.ToString());
                }
            }

            impAreasList = imptedOpenDspNode.SelectSingleNode("AREA_LIST");
            //import AREAs and verify the all TOPs existed or not
            if (impAreasList != null)
            {
                StringBuilder sbAreaInfo= new StringBuilder();
                sbAreaInfo.Append("   For importing Areas:\r\n");
                StringBuilder sbAreaImported = new StringBuilder();
                bool isAreaInvalid = false;
                foreach (XmlNode nodeArea in impAreasList)
                {
                    // Areas are never created here: the name must match an AREA already in the
                    // cloned area list, including areas not shown in the tree.
                    string strArea = nodeArea.Attributes["name"].Value;
                    XmlNode areaNode = m_curAreaXml.SelectSingleNode(ConverterUtils.GetXmlPath("AREA", "name", strArea));
                    //check if the area in the importd items is supported
                    if (areaNode != null)
                    {
                        foreach (XmlNode nodeTop in nodeArea)
                        {
                            //check if the top exists or not
                            string strTop = nodeTop.Attributes["ID"].Value;
                            // Each listed topology must exist in the topology list, imported ones
                            // included, and must not already sit in that area. Only then is a deep
                            // copy of the file's area topology element, with its module children,
                            // appended to the cloned area.
                            if (m_curTopsXml.SelectSingleNode(ConverterUtils.GetXmlPath("TOPOLOGY", "ID", strTop)) == null)
                            {
                                isAreaInvalid = true;
                                sbAreaInfo.Append("      TopID " + strTop + " in area " + strArea + " is unknown. Cannot import it to this area.\r\n");
                            }
                            else
                            {
                                //check if the top existed or not, otherwise add it
                                if (areaNode.SelectSingleNode(ConverterUtils.GetXmlPath("TOPOLOGY", "ID", strTop)) != null)
                                {
                                    isAreaInvalid = true;
                                    sbAreaInfo.Append("      Topology ID: " + strTop + " in area " + strArea + " already exists. Cannot import it to this area. \r\n");

                                }
                                else
                                {
                                    //replace the unknown module ID with its name "UnknownModule_ID"
                                    foreach (string modID in UnknownModList)
                                    {
                                        XmlNode modNode = nodeTop.SelectSingleNode (ConverterUtils . GetXmlPath ("Block","ID",modID ));
                                        //a topology contains a module many times
                                        if ( modNode != null )
                                        {
                                            ((XmlElement)modNode).SetAttribute("name", "UnknownModule_" + modID);
                                        }
                                    }

                                    // Export writes only area topologies flagged NewAdded. A
                                    // topology placed this way from an exported file therefore
                                    // keeps that flag, so it can later be deleted and exported
                                    // again.
                                    areaNode.AppendChild(areaNode.OwnerDocument.ImportNode(nodeTop.Clone(), true));
                                    sbAreaImported.Append("      " + strTop + " has been imported in Area " + strArea + "\r\n");
                                }
                            }
                        } 
                    }
                    else
                    {
                        isAreaInvalid = true;
                        sbAreaInfo.Append("      Area: " + strArea + " is not supporeted in loaded ACDBs. Cannot import it.");
                    }
                    if (isAreaInvalid)
                    {
                        sbNotAddedItemsMsg.Append(sbAreaInfo);
                        hasNotAddeditems = true;
                    }

                }
                if (sbAreaImported.Length > 0)
                {
                    sbAddedItemsMsg.Append("   Imported Areas:\r\n" + sbAreaImported.ToString());
                }
            }

            // The accepted section comes first and the rejected section second. When the file held
            // none of the four lists, sbMsg stays empty.
            if (sbAddedItemsMsg.Length > 0)
            {
                sbMsg.Append("Following information has been imported sucessfully.\r\n" + sbAddedItemsMsg.ToString());
            }
            if (sbNotAddedItemsMsg.Length > 0)
            {
                sbMsg.Append("\r\n\r\nFollowing information cannot be imported.\r\n" + sbNotAddedItemsMsg.ToString());
            }
            return hasNotAddeditems;
        }

        // ------------------- Help functionality --------------------------------
        #region Help Functionality

        /// <summary>
        /// Handles the HelpRequested event of the DataBaseDesigner control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.HelpEventArgs"/> instance containing the event data.</param>
        private void DataBaseDesigner_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
        {
            // The form's HelpRequested event, raised for example by F1, opens the DataBaseDesigner
            // topic through the shared HelpWindowUtils instance.
            string helpTopic = "DataBaseDesigner";
            HelpWindowUtils.GetInstance().ShowHelpWindow(helpTopic);
        }
        #endregion

        //On window shown, if database is not editable, show information to user
        private void DataBaseDesignerForm_Shown(object sender, EventArgs e)
        {
            // Shown fires once the form is on screen, so this warning appears over the visible
            // read-only designer; the constructor has already limited its controls.
            if (!m_xmlPreDef.IsEditable)
            {
                MessageBox.Show("Please Open the workspace file to Edit the Information", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

/*
 * Lets the user pick or edit open DSP topologies, held as TOPOLOGY nodes of the definitions'
 * topology list. The constructor clones that list, and the list views and the add and delete
 * buttons all work on the clone, each row carrying its XML node in Tag. Added and deleted
 * topologies are also recorded by ID, and OK in editing mode replays those IDs on the definitions'
 * own list, so Cancel leaves the definitions untouched. In selecting mode only the topologies
 * fitting the area type are listed, and OK collects the checked ones. Selecting a topology row
 * lists its Block children in the module view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;

namespace QACT_v3.OpenDspDesigners
{
    /// <summary>
    /// Designer of the open DSP topologies. In selecting mode (database designer, adding topologies
    /// to an area) the predefined topologies are listed with check boxes and OK hands the checked
    /// ones out through SelectedTopologyList. In editing mode (topology designer menu) topologies are
    /// added through AddTopologyDialog and user topologies deleted; OK applies the changes to the
    /// topology list of the definitions and GetOpenDspTopologyList hands out the user topologies.
    /// </summary>
    public partial class TopologyDesignerForm : Form
    {
        private IOpenDSPXmlDefinitions m_xmlPreDef; //predefinition xml which modules, topologies and areas are included
        private XmlNode m_curTopologyList; //working copy of the topology list of the definitions

        private bool m_isSelectingTopologies = false; //are we selecting topologies for an area
        /// <summary>
        /// Type of the area that topologies are picked for. When it is null or empty, every
        /// topology is listed (see IsTopologyTypeOfArea).
        /// </summary>
        private string m_areaType;
        private List<XmlNode> m_selectedTopologyList = null; //checked topologies, set on OK in selecting mode

        private List<string> m_addedTopIDs = new List<string>(); //newly added topology IDs
        private List<string> m_deletedTopIDs = new List<string>(); //deleted topology IDs

        /// <summary>
        /// Passed on to AddTopologyDialog when a topology is added.
        /// </summary>
        private bool m_isInstanceIDsupported = false;
        /// <summary>
        /// When set, imported modules that lack a procID attribute are given 0x0001 in
        /// addTopButton_Click.
        /// </summary>
        private bool m_isProcIDsupported = false;
        //Modules which are not required to be always there in DSP
        private List<uint> m_DisabledModuleList = new List<uint>();

        /// <summary>
        /// Selecting mode: lists the topologies whose type fits the area type, with check boxes.
        /// </summary>
        public TopologyDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, XmlNode curTopsXml, bool selectingTopologies, string areaName, string areaType, bool isInstanceIDsupported, bool isProcIDsupported)
            : this(xmlPreDef, selectingTopologies, areaName, areaType, null, isInstanceIDsupported, isProcIDsupported)
        {
        }

        /// <summary>
        /// Editing mode when selectingTopologies is false: topologies can be added and user
        /// topologies deleted. Modules in disabledModuleList are shown as not required.
        /// </summary>
        public TopologyDesignerForm(IOpenDSPXmlDefinitions xmlPreDef, bool selectingTopologies, string areaName, string areaType, List<uint> disabledModuleList, bool isInstanceIDsupported, bool isProcIDsupported)
        {
            // Any failure during setup, including a null xmlPreDef, is rethrown as a plain
            // Exception whose message carries the original message and stack trace.
            try
            {
                m_xmlPreDef = xmlPreDef;
                // Clone of an element copies its children, so adds and deletes here leave the
                // definitions unchanged until OK. The copy keeps the definitions' OwnerDocument,
                // which addTopButton_Click uses to create nodes.
                m_curTopologyList = xmlPreDef.XmlTopologyList.Clone();
                m_isSelectingTopologies = selectingTopologies;
                m_areaType = areaType;
                m_isInstanceIDsupported = isInstanceIDsupported;
                m_isProcIDsupported = isProcIDsupported;
                if (disabledModuleList != null)
                {
                    // The caller's list is kept by reference, not copied. Without one, the empty
                    // default list marks no module.
                    m_DisabledModuleList = disabledModuleList;
                }

                // The controls must exist before the mode settings below touch them.
                InitializeComponent();

                // Selecting mode hides the add and delete panel and turns on the check boxes that
                // OKButton_Click reads.
                if (m_isSelectingTopologies)
                {
                    editTopologyBtnPanel.Visible = false;
                    m_topologyListView.CheckBoxes = true;
                    Text = "Adding topologies to " + areaName;
                }
                else if (!m_xmlPreDef.IsEditable)
                {
                    // With read-only definitions the form only shows topologies and modules and
                    // offers no way to apply changes.
                    addTopButton.Enabled = false;
                    delTopButton.Enabled = false;
                    OKButton.Visible = false;
                    cancelButton.Text = "Close";
                }

                InitialTopologyListView();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// The topologies checked when OK was pressed (selecting mode); null after Cancel.
        /// </summary>
        public List<XmlNode> SelectedTopologyList
        {
            // Rows are tagged with nodes of the working copy, so these nodes belong to the clone,
            // not to the definitions' own list.
            get { return m_selectedTopologyList; }
        }

        /// <summary>
        /// Reads the topology list of the definitions, so the changes of this dialog appear only
        /// after OK has applied them. Returns the topologies marked NewAdded or whose ID is not a
        /// Talvavan ID.
        /// </summary>
        public List<XmlNode> GetOpenDspTopologyList()
        {
            List<XmlNode> newTopologyList = new List<XmlNode>();

            foreach (XmlNode topology in m_xmlPreDef.XmlTopologyList)
            {
                // Nodes other than TOPOLOGY are skipped before IsUserTopology reads their
                // attributes.
                if (topology.Name == "TOPOLOGY" && IsUserTopology(topology))
                {
                    newTopologyList.Add(topology);
                }
            }

            return newTopologyList;
        }

        #region "Class Private Methods"

        private static bool IsUserTopology(XmlNode topology)
        {
            // A topology counts as the user's if it carries the NewAdded mark set when it was
            // added through this form, or if its ID fails Utilities.IsTalvavanID. An ID attribute
            // is required.
            return topology.Attributes["NewAdded"] != null || Utilities.IsTalvavanID(topology.Attributes["ID"].Value) == false;
        }

        /// <summary>
        /// A topology of type BOTH, or with no type, fits every area; an area with no type takes
        /// every topology.
        /// </summary>
        private bool IsTopologyTypeOfArea(XmlNode topology)
        {
            // Example: area type "X" lists topologies typed "X", "BOTH" or untyped, and skips one
            // typed "Y"; area type "BOTH" lists all.
            if (string.IsNullOrEmpty(m_areaType) || topology.Attributes["type"] == null)
                return true;
            string topType = topology.Attributes["type"].Value;
            return topType == m_areaType || topType == "BOTH" || m_areaType == "BOTH";
        }

        private void InitialTopologyListView()
        {
            // Both views are rebuilt from scratch after each add or delete. The module view is
            // cleared because no topology row stays selected.
            m_topologyListView.Items.Clear();
            m_moduleListView.Items.Clear();

            foreach (XmlNode topology in m_curTopologyList)
            {
                if (topology.Name != "TOPOLOGY")
                    continue;
                // In editing mode every TOPOLOGY node is listed regardless of its type.
                if (m_isSelectingTopologies && !IsTopologyTypeOfArea(topology))
                    continue;

                ListViewItem item = new ListViewItem(topology.Attributes["name"].Value);
                item.SubItems.Add(topology.Attributes["ID"].Value);
                item.SubItems.Add(topology.Attributes["type"] != null ? topology.Attributes["type"].Value : "");
                // The Tag ties the row to its node, which the selection, delete and OK handlers
                // read back.
                item.Tag = topology;
                m_topologyListView.Items.Add(item);
            }
        }

        private void InitialModuleListView(XmlNode topology)
        {
            m_moduleListView.Items.Clear();

            foreach (XmlNode module in topology)
            {
                // Only Block children are listed as modules.
                if (module.Name != "Block")
                    continue;

                string moduleID = module.Attributes["ID"].Value;
                ListViewItem item = new ListViewItem(module.Attributes["name"] != null ? module.Attributes["name"].Value : "");
                item.SubItems.Add(moduleID);
                item.SubItems.Add(module.Attributes["instance_id"] != null ? module.Attributes["instance_id"].Value : "");
                // The ID string is converted to uint to compare it with the disabled list. A
                // module found there is drawn red, and its tooltip shows because the view has
                // ShowItemToolTips set.
                if (m_DisabledModuleList.Contains(ConverterUtils.ConvertStringToUI32(moduleID)))
                {
                    item.ForeColor = Color.Red;
                    item.ToolTipText = "Module marked as not required in DSP";
                }
                item.Tag = module;
                m_moduleListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Names of the areas of the definitions that hold the topology.
        /// </summary>
        private string GetAreasUsingTopology(string topID)
        {
            // Scans the definitions' own area list, not a copy. Each area naming the ID in a
            // TOPOLOGY child adds its name and a line break, so an empty result means no area uses
            // the topology.
            string areaNames = "";
            if (m_xmlPreDef.XMLAreaList != null)
            {
                foreach (XmlNode area in m_xmlPreDef.XMLAreaList)
                {
                    if (area.Name == "AREA" && area.SelectSingleNode("TOPOLOGY[@ID='" + topID + "']") != null)
                    {
                        areaNames += area.Attributes["name"].Value + "\r\n";
                    }
                }
            }
            return areaNames;
        }

        #endregion

        #region Event Handler

        private void m_topologyListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_topologyListView.SelectedItems.Count > 0)
                {
                    // Only the first selected row is used. When the selection is cleared, the
                    // module view keeps its last content.
                    InitialModuleListView((XmlNode)m_topologyListView.SelectedItems[0].Tag);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown, so the form stays open.
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        private void addTopButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog gets the working copy, which includes topologies added in this form
                // and lacks those deleted in it.
                AddTopologyDialog topDialog = new AddTopologyDialog(m_xmlPreDef, m_curTopologyList, m_isInstanceIDsupported);
                if (topDialog.ShowDialog() != DialogResult.OK)
                    return;

                string topName = "";
                string topID = "";
                string topType = "";
                List<XmlNode> selectedModules = new List<XmlNode>();
                topDialog.GetNewAddedTopologyInfo(ref topName, ref topID, ref topType, ref selectedModules);

                // Nodes are created in the working copy's document, which is also the definitions'
                // document because Clone keeps the OwnerDocument.
                XmlDocument doc = m_curTopologyList.OwnerDocument;
                XmlElement topology = doc.CreateElement("TOPOLOGY");
                topology.SetAttribute("name", topName);
                topology.SetAttribute("ID", topID);
                topology.SetAttribute("type", topType);
                // NewAdded makes IsUserTopology accept the topology even if its ID passes as a
                // Talvavan ID, so it can be deleted and is returned by GetOpenDspTopologyList
                // after OK.
                topology.SetAttribute("NewAdded", "true");
                foreach (XmlNode module in selectedModules)
                {
                    // ImportNode makes a deep copy of each module, so the dialog's nodes are left
                    // as they are.
                    XmlNode newModule = doc.ImportNode(module, true);
                    if (m_isProcIDsupported && newModule.Attributes["procID"] == null)
                    {
                        ((XmlElement)newModule).SetAttribute("procID", "0x0001");
                    }
                    topology.AppendChild(newModule);
                }
                m_curTopologyList.AppendChild(topology);
                // OK replays this ID; until then the node lives only in the working copy.
                m_addedTopIDs.Add(topID);

                InitialTopologyListView();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        private void delTopButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_topologyListView.SelectedItems.Count <= 0)
                    return;

                XmlNode topology = (XmlNode)m_topologyListView.SelectedItems[0].Tag;
                string topID = topology.Attributes["ID"].Value;

                // A topology added in this form never reached the definitions, so dropping its ID
                // from the added list keeps OK from applying it.
                if (m_addedTopIDs.Contains(topID)) //delete a topology added in this dialog
                {
                    m_addedTopIDs.Remove(topID);
                }
                else
                {
                    // An existing topology can be deleted only when it is the user's and no area
                    // of the definitions refers to its ID.
                    if (!IsUserTopology(topology))
                    {
                        MessageBox.Show("This topology is Talvavan predefined topology. It cannot be deleted!", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    string areaNames = GetAreasUsingTopology(topID);
                    if (areaNames != "")
                    {
                        MessageBox.Show("This topology is used in the following areas. It cannot be deleted!\r\n" + areaNames, "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    m_deletedTopIDs.Add(topID);
                }

                m_curTopologyList.RemoveChild(topology);
                InitialTopologyListView();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_isSelectingTopologies)
                {
                    m_selectedTopologyList = new List<XmlNode>();
                    foreach (ListViewItem item in m_topologyListView.CheckedItems)
                    {
                        m_selectedTopologyList.Add((XmlNode)item.Tag);
                    }
                }
                else
                {
                    // Deletions are applied before additions, so each ID lookup here sees only the
                    // topologies the definitions held before. A deleted ID that is not found there
                    // is skipped.
                    XmlNode topologyList = m_xmlPreDef.XmlTopologyList;
                    foreach (string topID in m_deletedTopIDs)
                    {
                        XmlNode topology = topologyList.SelectSingleNode("TOPOLOGY[@ID='" + topID + "']");
                        if (topology != null)
                        {
                            topologyList.RemoveChild(topology);
                        }
                    }
                    foreach (string topID in m_addedTopIDs)
                    {
                        // Added nodes are found by ID in the working copy and copied in. Deleting
                        // such a topology in this form has already removed its ID from the added
                        // list.
                        XmlNode topology = m_curTopologyList.SelectSingleNode("TOPOLOGY[@ID='" + topID + "']");
                        topologyList.AppendChild(topologyList.OwnerDocument.ImportNode(topology, true));
                    }
                }
                // This line is also reached in selecting mode when no row is checked, which gives
                // an empty list rather than null.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Nothing has been applied to the definitions, and SelectedTopologyList stays null.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }
}

/*
 * Collects a new topology's name, ID and type, plus an ordered list of module XML nodes. The Add
 * button opens ModuleDesignerForm and takes the Block nodes it returns. Each one is stamped with
 * an instance ID one past the last matching module already in the list, and the list view is
 * rebuilt from that list. Selecting a row fills the parameter view from the cloned block list and
 * the interface definitions. OK validates and normalizes the fields before setting
 * DialogResult.OK, and GetNewAddedTopologyInfo hands back the fields and the shared module list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.UtilityLib;

namespace QACT_v3.OpenDspDesigners
{
    public partial class AddTopologyDialog : Form
    {
        /// <summary>
        /// Source of the block list, the interface definitions and the IsEditable flag that gates
        /// deletion.
        /// </summary>
        IOpenDSPXmlDefinitions m_xmlPreDef;
        /// <summary>
        /// Cloned block list used only as a lookup table when showing a module's parameters.
        /// </summary>
        XmlNode m_curModuleList;
        /// <summary>
        /// Existing topologies; passed to ModuleDesignerForm and scanned on OK for a duplicate ID.
        /// </summary>
        XmlNode m_curTopsXml;
        bool m_isInstanceIDsupported;

        /// <summary>
        /// Row currently painted as selected; its colours are restored on the next selection, and
        /// delete removes it.
        /// </summary>
        ListViewItem m_curModuleItem;
        /// <summary>
        /// Module nodes in display order; the module list view is always rebuilt from this list,
        /// and GetNewAddedTopologyInfo returns this same object.
        /// </summary>
        List<XmlNode> m_selectedModuleList;

        public AddTopologyDialog(IOpenDSPXmlDefinitions xmlPreDef, XmlNode curTopsXml, bool isInstanceIDsupported)
        {
            m_xmlPreDef = xmlPreDef;
            m_curModuleList = xmlPreDef.XmlBlockList.Clone();
            m_curTopsXml = curTopsXml;
            m_isInstanceIDsupported = isInstanceIDsupported;
            m_selectedModuleList = new List<XmlNode>();
            InitializeComponent();
        }

        private void addNewModButton_Click(object sender, EventArgs e)
        {
            try
            {
                ModuleDesignerForm fm = new ModuleDesignerForm(m_xmlPreDef, true, 
                                                                 m_curTopsXml, 
                                                                 m_isInstanceIDsupported);                                
                fm.ShowDialog();

                if (fm.DialogResult == DialogResult.OK)
                {
                    string topName = "";
                    string topID = "";
                    string topType = "";
                    List<XmlNode> selectedModules = new List<XmlNode>();
                    // Only selectedModules is used from the designer; its name, ID and type
                    // outputs are ignored, and topType is overwritten from this dialog's combo box
                    // below.
                    fm.GetNewAddedTopologyInfo(ref topName, ref topID, ref topType, ref selectedModules);

                    //Update instance ID & add the newly added modules
                    foreach (XmlNode moduleNode in selectedModules)
                    {
                        // Nodes other than Block are skipped and never added.
                        if (moduleNode.Name == "Block")
                        {
                            string moduleID = moduleNode.Attributes["ID"].Value;
                            
                            //look for the last instance of the same module in m_selectedModuleList
                            bool bFoundAnotherInstance = false;
                            UInt32 curInstanceID = 0;
                            // The loop does not break, so the last matching entry wins. Example:
                            // entries of module X with instance 0 then 1 give curInstanceID 1, and
                            // the new X gets 2; with no match it stays 0.
                            foreach (XmlNode m in m_selectedModuleList)
                            {
                                if (m.Attributes["ID"] != null)
                                {
                                    if (moduleID == m.Attributes["ID"].Value)
                                    {
                                        curInstanceID = ConverterUtils.ConvertIDStrToUInt32(m.Attributes["instance_id"].Value);
                                        bFoundAnotherInstance = true;
                                    }
                                }
                            }

                            //Use the next instance ID after the existing one
                            if (bFoundAnotherInstance)
                            {
                                curInstanceID++;
                            }

                            XmlElement em = (XmlElement)moduleNode;
                            topType = topTypeComboBox.Text;
                            // The instance ID string depends on the currently selected topology
                            // type, which is why changing the type clears the list.
                            String instIDStr = Utilities.GetInstanceIDForATopologyType(topType, curInstanceID);
                            em.SetAttribute("instance_id", instIDStr);
                            // Appending inside the loop lets two copies of the same module in one
                            // batch get consecutive instance IDs.
                            m_selectedModuleList.Add(moduleNode);
                        }
                    }

                    //Update modulelist view
                    m_moduleListView.Items.Clear();
                    foreach (XmlNode m in m_selectedModuleList)
                    {
                        ListViewItem it = new ListViewItem(m.Attributes["name"].Value);
                        it.SubItems.Add(m.Attributes["ID"].Value);
                        // The displayed instance ID goes through a 16-bit conversion even though
                        // it was computed as 32-bit.
                        UInt16 instID = ConverterUtils.ConvertIDStrToUInt16(m.Attributes["instance_id"].Value);
                        it.SubItems.Add(ConverterUtils.ConvertIDUInt16ToStr(instID));
                        // Tag links the row back to its node for the parameter view and for
                        // delete.
                        it.Tag = m;
                        m_moduleListView.Items.Add(it);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged only; the dialog stays open with the list as it was before
                // the rebuild started.
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Always returns true. The ID text is in normalized "0x" plus eight hex digits form only
        /// once OK has rewritten the text box.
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
            catch (Exception excp)
            {
                throw new Exception(excp.Message + "\r\n" + excp.StackTrace);
            }
        }

        private void m_moduleListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The event also fires when a selection is cleared; returning here keeps the
                // previous parameter list on screen.
                if (m_moduleListView.SelectedItems.Count <= 0) return;

                paramlistView.Items.Clear();

                // Undoes the manual highlight on the previously selected row.
                if (m_curModuleItem != null)
                {
                    m_curModuleItem.BackColor = m_moduleListView.BackColor;
                    m_curModuleItem.ForeColor = m_moduleListView.ForeColor;
                }

                m_curModuleItem = ((ListView)sender).SelectedItems[0];

                // With a single module, or with non-editable definitions, delete stays disabled,
                // so the last module cannot be removed.
                if (m_moduleListView.Items.Count == 1 || !m_xmlPreDef.IsEditable)
                {
                    delModButton.Enabled = false;
                }
                else
                {
                    delModButton.Enabled = true;
                }

                m_curModuleItem.BackColor = System.Drawing.Color.Blue;
                m_curModuleItem.ForeColor = System.Drawing.Color.White;

                XmlNode curModule = (XmlNode)(m_curModuleItem.Tag);

                InitialParameterListView(curModule);

            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, ex.Message, ex.StackTrace);
            }
        }

        private void InitialParameterListView(XmlNode moduleXml)
        {
            try
            {
                int i = 0;
                string modID = moduleXml.Attributes["ID"].Value;
                // Looks up the block by ID in the cloned list rather than reading the selected
                // node. An unknown ID leaves this null, the next line throws, and the caller logs
                // the error.
                XmlNode curModuleXml = m_curModuleList.SelectSingleNode("Block[@ID='" + modID + "']");
                XmlNode dataView = curModuleXml.SelectSingleNode("DATA_VIEW");

                if (dataView != null)
                {
                    // Every child of DATA_VIEW is read as a parameter carrying an I_id attribute.
                    foreach (XmlNode param in dataView)
                    {
                        string paramID = param.Attributes["I_id"].Value;
                        // A parameter missing from the interface definitions is shown as this
                        // prefix followed by its ID.
                        string paraName = "UnknownParameter_";
                        XmlNode paramXml = m_xmlPreDef.InterfaceDefXml.SelectSingleNode("INTERFACE[@I_id='" + paramID + "']");
                        if (paramXml != null)
                        {
                            paraName = paramXml.Attributes["name"].Value;
                        }
                        else
                        {
                            paraName = paraName + paramID;
                        }

                        ListViewItem it = new ListViewItem(paraName);
                        paramlistView.Items.Add(it);
                        // Index i matches the item just added only because the caller clears
                        // paramlistView first.
                        paramlistView.Items[i].SubItems.Add(paramID);
                        i++;
                    }
                }
            }
            catch (Exception excp)
            {
                throw new Exception(excp.Message + "\r\n" + excp.StackTrace);
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                //Valid topology name
                if (topNameTextBox.Text == "")
                {
                    MessageBox.Show("The topoplogy name cannot be empty.", "Invalid Topology Name!!!");
                    topNameTextBox.Focus();
                    return;
                }

                // Names of exactly 50 characters are still accepted.
                if (topNameTextBox.Text.Length > 50)
                {
                    MessageBox.Show("The topoplogy name is too long. The length should be less than 50.", "Invalid Topology Name!!!");
                    topNameTextBox.Focus();
                    return;
                }

                // Any character outside ASCII digits, letters and underscore makes the name
                // invalid.
                Regex r = new Regex("[^\\x30-\\x39\\x41-\\x5A\\x61-\\x7A\\x5F]");
                if (r.IsMatch(topNameTextBox.Text))
                {
                    MessageBox.Show("Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid topology Name!!!");
                    topNameTextBox.Focus();
                    return;
                }

                //Valid Topology ID
                string topID = topIDTextBox.Text;

                if (topID.Contains(" "))
                {
                    MessageBox.Show("Topology ID cannot contain a ' ' character.", "Invalid topology ID!!!");
                    topIDTextBox.Focus();
                    return;
                }

                UInt32 int32ID = 0;
                try
                {
                    // Accepts "0x"/"0X" hex or plain decimal. Example: "0x1a" and "26" both become
                    // 26 and then "0x0000001A". Text that is empty, malformed or above
                    // UInt32.MaxValue throws and is reported below.
                    if (topID.StartsWith("0x")||topID.StartsWith("0X"))
                    {
                        topID = topID.Substring(2);
                        int32ID = UInt32.Parse(topID, NumberStyles.HexNumber);
                    }
                    else
                    {
                        int32ID = UInt32.Parse(topID);
                    }
                    topID = "0x" + string.Format("{0:X8}", int32ID);
                    // Writing the normalized form back is what GetNewAddedTopologyInfo later
                    // returns.
                    topIDTextBox.Text = topID;
                }
                catch (Exception exp)
                {
                    MessageBox.Show("Invalid topology ID!!!\n" + exp.Message, "Error!");
                    topIDTextBox.Focus();
                    return;
                }

                try
                {
                   int.Parse(topID.Substring(2), NumberStyles.HexNumber);
                    //Check if there is topology with the same ID

                   bool b_sameTopoID = false;
                    // Plain string comparison against the normalized ID, so an existing ID stored
                    // as "0x0000001a" would not match "0x0000001A".
                    foreach (XmlNode nd in m_curTopsXml)
                    {
                        if (nd.Name == "TOPOLOGY" && nd.Attributes["ID"].Value == topID)
                        {
                            b_sameTopoID = true;
                            break;
                        }
                    }

                    if (b_sameTopoID)
                    {
                        MessageBox.Show("This topology ID has been already defined. Please use another one.", "Invalid topology ID!!!");
                        topIDTextBox.Focus();
                        return;
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show("Topology ID must be a valid 4-byte hex number starting with '0x'.\r\n" + exp.Message, "Invalid topology ID!!!");
                    topIDTextBox.Focus();
                    return;
                }

                //Valid topology type
                if (topTypeComboBox.Text == "")
                {
                    // The list is drop-down only, so the text is empty only when no type has been
                    // chosen.
                    MessageBox.Show("Please select a topology type","Invalid topology type!!!");
                    topTypeComboBox.Focus();
                    return;
                }

                // The only place DialogResult becomes OK; each failed check returns before Close,
                // so the dialog stays open for correction.
                this.DialogResult = DialogResult.OK;
            }
            catch(Exception)
            { 
            }

            // Also reached when an unexpected exception is swallowed above, closing the dialog
            // without OK.
            this.Close();
        }

        private void topTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Instance IDs are formatted per topology type, so the shown and selected module lists
            // are cleared when the type changes.
            m_moduleListView.Items.Clear();
            m_selectedModuleList.Clear();
            paramlistView.Items.Clear();
            // Clearing the reference stops delete from acting on a row that was removed.
            m_curModuleItem = null;
            delModButton.Enabled = false;
        }

        private void delModButton_Click(object sender, EventArgs e)
        {
            // Depends on a prior selection; the button is only enabled from the selection handler.
            XmlNode curModule = (XmlNode)(m_curModuleItem.Tag);
            m_selectedModuleList.Remove(curModule);

            paramlistView.Items.Clear();

            // The index and the neighbour are taken before removal shifts the indices. Example:
            // with three rows, deleting index 2 selects the old index 1, and deleting index 0
            // selects the old index 1.
            int curIndex = m_curModuleItem.Index;
            ListViewItem select_it = null;
            if (m_moduleListView.Items.Count > (curIndex + 1))
            {
                select_it = m_moduleListView.Items[curIndex + 1];
            }
            else if (curIndex != 0)
            {
                select_it = m_moduleListView.Items[curIndex - 1];
            }

            m_moduleListView.Items.Remove(m_curModuleItem);

            if (select_it != null)
            {
                // Setting Selected raises SelectedIndexChanged, which repaints the highlight,
                // re-evaluates the delete button and refills the parameter view.
                select_it.Selected = true;
            }
        }
    }
}

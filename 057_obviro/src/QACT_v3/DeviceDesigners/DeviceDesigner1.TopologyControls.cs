/*
 * Builds and refreshes the topology controls of the device designer from XML. Audio COPP and LSM
 * V2 topologies get one name label, one ID label and one topology combo box per app type, stacked
 * 25 pixels apart in three parallel panels; AFE common and legacy LSM topologies use single combo
 * boxes. The Generate methods lay out each row and hand its combo box to a Setup method, which
 * fills it from the current definition area (m_curAudCOPPTopXmlDef, m_curLsmTopXmlDef) and appends
 * unknown IDs to a shared error string. The Initialize and Hide methods choose the definition area
 * from the device definition XML, keep it in those fields, and read or reset the ID attributes in
 * devInfo. The tab-change handler first saves the device properties and, only on success,
 * refreshes the tab that was opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using ResourcesLibrary;


namespace QACT_v3.DeviceDesigners
{
    #region ********* DeviceDesigner1 **********

    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        //Audio COPP Topology
        private void GenerateCtrlsForAudCoppTops(ref string errorMsg)
        {
            // Y position of the current row. It starts at 3 and grows by 25 per app type, so rows
            // sit at 3, 28, 53 and so on, and the three panels stay aligned row for row.
            int topY = 3;
            // All three panels and the combo box list are emptied first, so a rebuild never leaves
            // rows from the previous device.
            audCoppAppTypeListPanel.Controls.Clear();
            audCoppTopologyCBListPanel.Controls.Clear();
            audCoppTopologyIDListPanel.Controls.Clear();
            // The list is created lazily here, because the loop below adds every combo box to it.
            if (m_audCoppTopologyCmbBoxList == null)
                m_audCoppTopologyCmbBoxList = new List<AudioCoppTopologyCombobox>();
            m_audCoppTopologyCmbBoxList.Clear();

            try
            {
                // One row per item in m_audCoppAppTypeItems, in list order. Each item's
                // CoppElement must carry appTypeID and ID attributes, since both are read without
                // a null check.
                foreach (CoppAppTypeItemTag item in m_audCoppAppTypeItems)
                {
                    //Add app type name controls ++
                    string appTypeName = item.AppTypeName;
                    string appTypeID = item.CoppElement.Attributes["appTypeID"].Value;

                    Label lbl = new Label();
                    // Shows the name with its app type ID; for example, name 'X' with ID '5' gives
                    // 'X (5)'.
                    lbl.Text = appTypeName + " (" + appTypeID + ")";
                    lbl.Location = new Point(0, topY);
                    lbl.Width = 210;
                    lbl.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);

                    audCoppAppTypeListPanel.Controls.Add(lbl);
                    //Add app type name controls --

                    //topology ID
                    Label topIdLbl = new Label();
                    // The ID label shows the topology ID stored on the item, and it is passed to
                    // the combo box constructor together with the item.
                    topIdLbl.Text = item.CoppElement.Attributes["ID"].Value;
                    topIdLbl.Location = new Point(0, topY);
                    topIdLbl.Width = 70;
                    topIdLbl.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);
                    audCoppTopologyIDListPanel.Controls.Add(topIdLbl);

                    //topology name combo-box
                    AudioCoppTopologyCombobox topComboBox = new AudioCoppTopologyCombobox(item, topIdLbl);
                    // The box is shifted up 3 pixels from the row's labels. Its requested height
                    // is the designer's own Height property.
                    topComboBox.Location = new Point(0, topY - 3);
                    topComboBox.Size = new Size(250, Height);
                    topComboBox.Visible = true;

                    topComboBox.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);
                    // The combo box is named after the app type, so names repeat if two items
                    // share an app type name.
                    topComboBox.Name = appTypeName;
                    // Fills the items and picks the selection. Unknown topology IDs are appended
                    // to errorMsg rather than thrown.
                    SetupCoppTopologyCombobox(item, topComboBox, ref errorMsg);

                    // Initialized is set only after SetupCoppTopologyCombobox has filled and
                    // selected the box, so anything that checks the flag sees false during that
                    // setup.
                    topComboBox.Initialized = true;
                    // DropDownList stops the user from typing a topology name; only listed items
                    // can be picked.
                    topComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    //
                    audCoppTopologyCBListPanel.Controls.Add(topComboBox);
                    // Holds the same combo boxes as the panel, in row order.
                    m_audCoppTopologyCmbBoxList.Add(topComboBox);
                    
                    //Update for in the for-loop
                    topY += 25;
                }
                // In read-only mode the whole group box is disabled after the rows are built,
                // which greys out every row at once.
                if (m_isReadOnly)
                    audioCoppTopology_groupBox.Enabled = false;
            }
            catch (Exception)
            {

            }
        }

        //Sets the current index of the AudioCoppTopologyCombobox
        private void SetupCoppTopologyCombobox(CoppAppTypeItemTag item, AudioCoppTopologyCombobox topComboBox, ref string errorMsg)
        {
            // Stays -1 only when a non-empty ID skips the unknown branch but matches no audio
            // entry, for example an ID found only among the voice COPP topologies.
            int indexToSelect = -1;
            string itemAppTypeID = item.CoppElement.Attributes["appTypeID"].Value;
            string itemTopologyID = item.CoppElement.Attributes["ID"].Value;

            //Add topology name combo-box

            //If the item has no topology ID, offer "Select One" followed by every known topology
            if (itemTopologyID == "")
            {
                // The first entry carries an empty topology ID, and index 0 selects it.
                AudioCoppTopologyComboboxItem cmbItemDefault = new AudioCoppTopologyComboboxItem(STR_SELECT_ONE, itemAppTypeID, "");
                topComboBox.Items.Add(cmbItemDefault);

                // Lists every child of the audio COPP definition area in document order. Each
                // child is cast to XmlElement and must have name and ID attributes.
                for (int i = 0; i < m_curAudCOPPTopXmlDef.ChildNodes.Count; i++)
                {
                    XmlElement elem = (XmlElement)m_curAudCOPPTopXmlDef.ChildNodes[i];
                    string topName = elem.Attributes["name"].Value;
                    string topID = elem.Attributes["ID"].Value;

                    AudioCoppTopologyComboboxItem cmbItem = new AudioCoppTopologyComboboxItem(topName, itemAppTypeID, topID);
                    topComboBox.Items.Add(cmbItem);
                }
                indexToSelect = 0;
            }
            else
            {
                // The XPath query is built by concatenation, so the ID must not contain a single
                // quote.
                XmlNode aNode = m_curAudCOPPTopXmlDef.SelectSingleNode("TOPOLOGY[@ID='" + itemTopologyID + "']");
                if (aNode == null)
                {
                    //With AVS topology info, also look in the voice COPP topologies
                    if (glbPropertyList != null )
                    {
                        // Voice COPP topologies are searched only when the global property list
                        // contains an ACDB_GBL_PROPID_AVS_TOPO_INFO node.
                        if( glbPropertyList.SelectSingleNode("ACDB_GBL_PROPID_AVS_TOPO_INFO") != null )
                        {
                            aNode = m_curVocCOPPTopXmlDef.SelectSingleNode("TOPOLOGY[@ID='" + itemTopologyID + "']");
                        }
                    }

                    // When the ID is still not found, the raw ID becomes the first item and index
                    // 0 selects it, since no audio entry below can match.
                    if (aNode == null)
                    {
                        indexToSelect = 0;
                        AudioCoppTopologyComboboxItem cmbItemOtherOption = new AudioCoppTopologyComboboxItem(itemTopologyID, itemAppTypeID, itemTopologyID);
                        topComboBox.Items.Add(cmbItemOtherOption);
                        // The message is appended, so one errorMsg can collect lines for several
                        // rows.
                        errorMsg = errorMsg + "AudioTopologyID: '" + itemTopologyID + "' is unknown.\r\n";
                    }
                }                

                // Without an unknown item at the top, position i in ChildNodes is also the item's
                // index in the combo box. With that item present, nothing below matches, so index
                // 0 stays chosen.
                for (int i = 0; i < m_curAudCOPPTopXmlDef.ChildNodes.Count; i++)
                {
                    XmlElement elem = (XmlElement)m_curAudCOPPTopXmlDef.ChildNodes[i];
                    string topName = elem.Attributes["name"].Value;
                    string topID = elem.Attributes["ID"].Value;

                    AudioCoppTopologyComboboxItem cmbItem = new AudioCoppTopologyComboboxItem(topName, itemAppTypeID, topID);
                    topComboBox.Items.Add(cmbItem);
                    // Ordinal comparison of the IDs. If several children share the ID, the last
                    // one wins.
                    if (string.Equals(topID, itemTopologyID))
                        indexToSelect = i;
                }
            }

            //Don't allow user to change unknown topologyID
            if( indexToSelect == -1 )
            {
                // Reached when the ID was found only among voice COPP topologies. No audio entry
                // matched, so the raw ID is appended as a final item, selected directly and
                // reported as unknown.
                AudioCoppTopologyComboboxItem cmbItemOtherOption = new AudioCoppTopologyComboboxItem(itemTopologyID, itemAppTypeID, itemTopologyID);
                topComboBox.Items.Add(cmbItemOtherOption);
                topComboBox.SelectedItem = cmbItemOtherOption;
                errorMsg = errorMsg + "Audio COPP Topology ID: '" + itemTopologyID + "' is unknown.\r\n";
                // The early return skips SetComboboxSelection, since SelectedItem has already
                // chosen the appended entry.
                return;
            }
            else
                topComboBox.SetComboboxSelection(indexToSelect);
        }

        //LSM topology
        private void GenerateCtrlsForLsmTops(List<LsmAppTypeItemTag> lsmAppTypeItems, Boolean isEnabled, ref string errorMsg)
        {
            // Same row layout as the audio COPP rows: 25 pixels per app type, starting at 3.
            int topY = 3;
            lsmAppTypeListPanel.Controls.Clear();
            lsmTopologyCBListPanel.Controls.Clear();
            lsmTopologyIDListPanel.Controls.Clear();
            // Unlike the audio COPP list, m_lsmTopologyCmbBoxList is not created here and must
            // already exist.
            m_lsmTopologyCmbBoxList.Clear();
            try
            {
                // Items may have no LsmElement, as HideLSMTopology passes null. In that case the
                // app type and topology IDs stay empty.
                foreach (LsmAppTypeItemTag item in lsmAppTypeItems)
                {
                    //Add app type name controls ++
                    string appTypeName = item.LsmAppTypeName;

                    string appTypeID = "";
                    if (item.LsmElement != null)
                        appTypeID = item.LsmElement.Attributes["lsmAppTypeID"].Value;

                    string appTypeNameWithId = "";

                    // With no ID the name is shown as is. Callers that pass null elements already
                    // put the ID into the name, for example 'N(2)'.
                    if (appTypeID == "")
                        appTypeNameWithId = appTypeName;
                    else
                        appTypeNameWithId = appTypeName + " (" + appTypeID + ")";

                    Label lbl = new Label();
                    lbl.Text = appTypeNameWithId;
                    lbl.Location = new Point(0, topY);
                    lbl.Width = 210;
                    lbl.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);

                    lsmAppTypeListPanel.Controls.Add(lbl);
                    //Add app type name controls --

                    //topology ID
                    string topoloyID = "";
                    if (item.LsmElement != null)
                        topoloyID = item.LsmElement.Attributes["ID"].Value;

                    Label topIdLbl = new Label();
                    topIdLbl.Text = topoloyID;
                    topIdLbl.Location = new Point(0, topY);
                    topIdLbl.Width = 70;
                    topIdLbl.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);
                    lsmTopologyIDListPanel.Controls.Add(topIdLbl);

                    //topology name combo-box
                    LsmTopologyCombobox topComboBox = new LsmTopologyCombobox(item, topIdLbl);
                    topComboBox.Location = new Point(0, topY - 3);
                    topComboBox.Size = new Size(250, Height);
                    topComboBox.Visible = true;

                    topComboBox.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Regular, GraphicsUnit.Point, 0);
                    // Named after the full label text, including the ID in parentheses when there
                    // is one.
                    topComboBox.Name = lbl.Text;
                    // isEnabled decides whether the user can change this row's topology;
                    // HideLSMTopology passes false.
                    SetupLsmTopologyCombobox(isEnabled, item, topComboBox, ref errorMsg);
                    topComboBox.Initialized = true;
                    topComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    //
                    lsmTopologyCBListPanel.Controls.Add(topComboBox);
                    m_lsmTopologyCmbBoxList.Add(topComboBox);

                    //Update for in the for-loop
                    topY += 25;
                }
                if (m_isReadOnly)
                    lsmTopology_groupBox.Enabled = false;
            }
            catch (Exception ex)
            {
                // An exception's message is appended to errorMsg. Rows built before the failure
                // stay in the panels.
                errorMsg += ex.Message;
            }
        }

        /// <summary>
        /// Fills one LSM combo box from m_curLsmTopXmlDef and selects the row's current topology.
        /// It follows the same cases as SetupCoppTopologyCombobox, without the voice lookup, and
        /// finally applies isEnabled.
        /// </summary>
        private void SetupLsmTopologyCombobox(Boolean isEnabled, LsmAppTypeItemTag item, LsmTopologyCombobox topComboBox, ref string errorMsg)
        {
            int indexToSelect = -1;

            string itemAppTypeID = "" ;
            string itemTopologyID = "" ;
            // A null element leaves both IDs empty, which leads into the 'Select One' branch.
            if (item.LsmElement != null)
            {
                itemAppTypeID = item.LsmElement.Attributes["lsmAppTypeID"].Value;
                itemTopologyID = item.LsmElement.Attributes["ID"].Value;
            }    
            //Add topology name combo-box

            //If the item has no topology ID, offer "Select One" followed by every known topology
            if (itemTopologyID == "")
            {
                
                LsmTopologyComboboxItem cmbItemDefault = new LsmTopologyComboboxItem(STR_SELECT_ONE, itemAppTypeID, "");
                topComboBox.Items.Add(cmbItemDefault);
                // In this branch, a missing LSM definition area still yields a box that holds only
                // 'Select One'.
                if (m_curLsmTopXmlDef != null)
                {
                    for (int i = 0; i < m_curLsmTopXmlDef.ChildNodes.Count; i++)
                    {
                        XmlElement elem = (XmlElement)m_curLsmTopXmlDef.ChildNodes[i];
                        string topName = elem.Attributes["name"].Value;
                        string topID = elem.Attributes["ID"].Value;

                        LsmTopologyComboboxItem cmbItem = new LsmTopologyComboboxItem(topName, itemAppTypeID, topID);
                        topComboBox.Items.Add(cmbItem);
                    }
                }
                indexToSelect = 0;
            }

            else
            {
                // This branch reads m_curLsmTopXmlDef without a null check, so a non-empty ID
                // requires the LSM area to have been found.
                XmlNode aNode = m_curLsmTopXmlDef.SelectSingleNode("TOPOLOGY[@ID='" + itemTopologyID + "']");
                if (aNode == null)
                {
                    // The unknown ID becomes item 0 and stays selected, because no definition
                    // entry below can match it.
                    indexToSelect = 0;
                    LsmTopologyComboboxItem cmbItemOtherOption = new LsmTopologyComboboxItem(itemTopologyID, itemAppTypeID, itemTopologyID);
                    topComboBox.Items.Add(cmbItemOtherOption);
                    errorMsg = errorMsg + "LsmTopologyID: '" + itemTopologyID + "' is unknown.\r\n";
                }

                for (int i = 0; i < m_curLsmTopXmlDef.ChildNodes.Count; i++)
                {
                    XmlElement elem = (XmlElement)m_curLsmTopXmlDef.ChildNodes[i];
                    string topName = elem.Attributes["name"].Value;
                    string topID = elem.Attributes["ID"].Value;

                    LsmTopologyComboboxItem cmbItem = new LsmTopologyComboboxItem(topName, itemAppTypeID, topID);
                    topComboBox.Items.Add(cmbItem);

                    // Index i equals the combo box index only when no unknown item was inserted
                    // first.
                    if (String.Equals(topID, itemTopologyID))
                        indexToSelect = i;
                }
            }

            //Don't allow user to change unknown topologyID
            if (indexToSelect == -1)
            {
                // Reached only if the XPath lookup found the ID but no child in the loop matched
                // it. The raw ID is appended and selected directly.
                LsmTopologyComboboxItem cmbItemOtherOption = new LsmTopologyComboboxItem(itemTopologyID, itemAppTypeID, itemTopologyID);
                topComboBox.Items.Add(cmbItemOtherOption);
                topComboBox.SelectedItem = cmbItemOtherOption;
                errorMsg = errorMsg + "LSM Topology ID: '" + itemTopologyID + "' is unknown.\r\n";
            }
            else
                topComboBox.SetComboboxSelection(indexToSelect);
            // Applied last, after the selection, so every case ends with the requested enabled
            // state.
            topComboBox.Enabled = isEnabled;
        }

        /// <summary>
        /// Mirrors a device property flag into the speaker feedback check box. It is checked when
        /// the node's ID text ends in '1' (for example '1' or '21') and unchecked for '0' or '10'.
        /// The box is then disabled, so it only displays the value.
        /// </summary>
        private void UpdateSpkrCheckBox(XmlNode isSpkrFBNode)
        {
            if (isSpkrFBNode.Attributes["ID"].Value.EndsWith("1"))
                spkrFeedbackCheckBox.Checked = true;
            else
                spkrFeedbackCheckBox.Checked = false;
            spkrFeedbackCheckBox.Enabled = false;
        }

        /// <summary>
        /// Same rule as UpdateSpkrCheckBox, applied to the adaptive ANC check box: an ID ending in
        /// '1' checks it, and the box is disabled afterwards.
        /// </summary>
        private void UpdateAANCCheckBox(XmlNode isAANCNode)
        {
            if (isAANCNode.Attributes["ID"].Value.EndsWith("1"))
            {
                isAANCDevCheckBox.Checked = true;
            }
            else
            {
                isAANCDevCheckBox.Checked = false;
                
            }
            isAANCDevCheckBox.Enabled = false;
        }


        /// <summary>
        /// Enables the legacy LSM controls and fills them from devInfo, then resizes the topology
        /// group box and moves the group boxes. The relayout comes after InitializeLsmTopology so
        /// it reflects the controls just added.
        /// </summary>
        private void ShowLSMTopology(XmlNode devInfo)
        {
            lsmTopComboBox.Enabled = true;
            lsmTopIDLabel.Enabled = true;
            lsmTopLabel.Enabled = true;
            InitializeLsmTopology(devInfo);
            ResizeGroupBox(topoplogy_groupBox);
            UpdateGroupboxesLocations();            
        }

        /// <summary>
        /// Clears the LSM topology choice in devInfo and resets the LSM controls to an empty,
        /// disabled state.
        /// </summary>
        private void HideLSMTopology(XmlNode devInfo)
        {
            // The legacy LSM_TOPOLOGY node is checked first; LSM_TOPOLOGY_V2 is looked at only
            // when the legacy node is absent.
            XmlNode lsm_topolgy_node = devInfo.SelectSingleNode("LSM_TOPOLOGY");
            if (lsm_topolgy_node != null)
            {
                XmlElement elem = (XmlElement)lsm_topolgy_node;
                // An empty ID stands for no topology, matching the empty ID of the 'Select One'
                // entries.
                elem.SetAttribute("ID", "");
            }
            else
            {
                String errorMsgs = "" ;
                lsm_topolgy_node = devInfo.SelectSingleNode("LSM_TOPOLOGY_V2");
                if (lsm_topolgy_node != null)
                {
                    // Every child of the V2 node loses its ID, and each child is cast to
                    // XmlElement.
                    foreach (XmlNode node in lsm_topolgy_node)
                    {
                        XmlElement elem = (XmlElement)node;
                        elem.SetAttribute("ID", "");
                    }

                    // The rows are rebuilt from the global LSMAPPTYPES list rather than from
                    // devInfo. Their elements are null, so every row starts at 'Select One' and is
                    // disabled.
                    XmlNode lsmAppTypesNode = m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
                    if (lsmAppTypesNode != null)
                    {
                        List<LsmAppTypeItemTag> items = new List<LsmAppTypeItemTag>();
                        foreach (XmlNode appNode in lsmAppTypesNode)
                        {
                            // Name and ID are joined without a space; for example, name 'N' and ID
                            // '2' give 'N(2)'. GenerateCtrlsForLsmTops shows this unchanged
                            // because the element is null.
                            string appName = appNode.Attributes["name"].Value + "(" + appNode.Attributes["ID"].Value + ")";
                            LsmAppTypeItemTag lsmAppTag = new LsmAppTypeItemTag(appName, null);
                            items.Add(lsmAppTag);
                        }
                        // Errors collected here go into the local errorMsgs and are not passed on.
                        GenerateCtrlsForLsmTops(items, false, ref errorMsgs);
                    }
                }
            }

            // The legacy combo box is reset based on the device property template, whichever node
            // devInfo held.
            if (m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY") != null)
            {
                lsmTopComboBox.Items.Clear();
                lsmTopComboBox.Items.Add(STR_SELECT_ONE);
                lsmTopComboBox.Text = STR_SELECT_ONE;

                lsmTopComboBox.Enabled = false;
                lsmTopIDLabel.Enabled = false;
                lsmTopLabel.Enabled = false;
                lsmTopIDLabel.Text = "";
            }

            // When the template has LSM_TOPOLOGY_V2, the three V2 panels are emptied, including
            // any rows GenerateCtrlsForLsmTops added above.
            if (m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY_V2") != null)
            {
                lsmAppTypeListPanel.Controls.Clear();
                lsmTopologyCBListPanel.Controls.Clear();
                lsmTopologyIDListPanel.Controls.Clear();
            }


            // Relayout runs last, so the group box sizes reflect the cleared or rebuilt controls.
            ResizeGroupBox(topoplogy_groupBox);
            UpdateGroupboxesLocations();
        }

        /// <summary>
        /// Reads the DirectionMask value under devInfo's DeviceType entry and turns three known
        /// values into 'RX', 'TX' or 'AUXPGA'; other values pass back unchanged. If the
        /// DirectionMask node is missing, directionMaskNode becomes null and directionMask keeps
        /// its prior value.
        /// </summary>
        private void GetDirectionMask(XmlNode devInfo, ref XmlNode directionMaskNode, ref string directionMask)
        {
            // The DeviceType entry is dereferenced directly, so devInfo must contain
            // DEV_INFOS/DEV_INFO[@name='DeviceType'].
            directionMaskNode = devInfo.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']").SelectSingleNode("DEV_INFO[@name='DirectionMask']");
            if (directionMaskNode != null)
            {
                directionMask = directionMaskNode.Attributes["value"].Value;
                // Only these exact spellings are mapped; for example, '0x1' comes back as '0x1'.
                if (directionMask == "0x00000001")
                    directionMask = "RX";
                else if (directionMask == "0x00000002")
                    directionMask = "TX";
                else if (directionMask == "0x00000004")
                    directionMask = "AUXPGA";
            }
        }

        /// <summary>
        /// Resets the device's AFE common topology. It chooses the AFE area that fits the direction
        /// and check boxes and keeps it in m_curAfeCmnTopXmlDef. It then empties the saved ID and
        /// refills afeTopComboBox with 'Select One' plus the area's topology names.
        /// </summary>
        private void InitializeAfeCmnTopology(XmlNode devInfo, string directionMask)
        {
            XmlNode areaListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");
            XmlNode mmpmTopologyNode = devInfo.SelectSingleNode("AFE_CMN_TOPOLOGY");
            // The legacy AFE_CMN_TOPOLOGY node takes precedence; AFE_CMN_TOPOLOGY_V2 is used only
            // when it is missing. With neither node, nothing here changes.
            if (mmpmTopologyNode == null)
            {
                mmpmTopologyNode = devInfo.SelectSingleNode("AFE_CMN_TOPOLOGY_V2");
            }

            if (mmpmTopologyNode != null)
            {
                XmlNode afeTopDefNode = null;
                if (directionMask == "TX")
                    GetAfeArea(ref afeTopDefNode, directionMask);

                else if (directionMask == "RX")
                    GetAfeArea(ref afeTopDefNode, directionMask);

                else if (directionMask == "AUXPGA") //AUXPGA uses the AFE_RX topology list
                {
                    // AUXPGA reads the AFE_RX area directly, without the feedback or listen
                    // variants that GetAfeArea would choose.
                    XmlNode mmpmTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_RX']");
                    if (mmpmTopDefNode != null)
                    {
                        // The area is cloned, so trimming its children below does not alter the
                        // device definition XML.
                        afeTopDefNode = mmpmTopDefNode.Clone();
                        // Walks from the last child down to index 1 and removes each one, leaving
                        // only the first child; with 4 children it removes indices 3, 2 and 1.
                        // Going backwards keeps the indices still to visit valid.
                        for (int i = afeTopDefNode.ChildNodes.Count - 1; i > 0; i--)
                        {
                            afeTopDefNode.RemoveChild(afeTopDefNode.ChildNodes[i]);
                        }
                        
                    }
                }
                // Stored even when null, so an unrecognised direction clears the previous
                // definition.
                m_curAfeCmnTopXmlDef = afeTopDefNode;

                // The box and ID label are reset to 'Select One' and empty, matching the empty ID
                // written into devInfo below.
                afeTopComboBox.Items.Clear();
                afeTopIDLabel.Text =  "";
                afeTopComboBox.Items.Add( STR_SELECT_ONE ) ;
                afeTopComboBox.Text = STR_SELECT_ONE;

                XmlElement elem = (XmlElement)mmpmTopologyNode;
                elem.SetAttribute("ID", ""); //ALways set to default value


                // afeTopDefNode is null when the direction is not TX, RX or AUXPGA, or when AUXPGA
                // has no AFE_RX area. No topologies are listed then.
                if (afeTopDefNode != null)
                    foreach (XmlElement tmp in afeTopDefNode)
                    {
                        // Only TOPOLOGY children are listed. The loop variable is typed
                        // XmlElement, so each child node is cast.
                        if (tmp.Name == "TOPOLOGY")
                        {
                            afeTopComboBox.Items.Add(tmp.Attributes["name"].Value);
                        }
                    }
                // The box is enabled even when no topologies were listed.
                afeTopComboBox.Enabled = true;
            }
        }

        /// <summary>
        /// Picks the AFE area for a direction from m_curDevDefXml. Speaker feedback selects the
        /// feedback area, a checked listen box selects a MAD area, and otherwise the plain area is
        /// used. The plain AFE_&lt;dir&gt; area is the fallback in every case.
        /// </summary>
        private void GetAfeArea(ref XmlNode afeTopDefNode, string dir)
        {
            XmlNode areaListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");
            // Returned as null when the definition has no AREA_LIST.
            afeTopDefNode = null;
            if (areaListNode == null)
                return;

            // Any direction other than TX is treated as RX.
            if (dir != "TX")
                dir = "RX";

            if (spkrFeedbackCheckBox.Checked)
            {
                // With feedback checked and both listen boxes also checked, no area is picked here
                // and the fallback below applies.
                if(lowPwrListenCheckBox.Checked == false || highPwrListenCheckBox.Checked == false) 
                    afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"_FB']");
            }
            else if (lowPwrListenCheckBox.Checked || highPwrListenCheckBox.Checked)
            {
                // High and low variants apply only when m_isHighPwrListenSupport is set, and high
                // wins if both boxes are checked. Without support, either box gives AFE_<dir>_MAD.
                if (m_isHighPwrListenSupport && highPwrListenCheckBox.Checked)
                    afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"_MAD_HIGH']");
                else if( m_isHighPwrListenSupport && lowPwrListenCheckBox.Checked)
                    afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"_MAD_LOW']");
                else
                    afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"_MAD']");
            }
            else
                afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"']");

            // Example: dir 'RX', feedback unchecked, low listen checked, support on.
            // AFE_RX_MAD_LOW is tried first; if the definition lacks it, AFE_RX is used, which may
            // itself be null.
            if (afeTopDefNode == null)
                afeTopDefNode = areaListNode.SelectSingleNode("AREA[@name='AFE_"+dir+"']");
        }

        /// <summary>
        /// Fills the LSM controls from devInfo. A legacy LSM_TOPOLOGY node fills the single combo
        /// box; otherwise LSM_TOPOLOGY_V2 becomes one row per LSM app type through
        /// GenerateCtrlsForLsmTops.
        /// </summary>
        private void InitializeLsmTopology(XmlNode devInfo)
        {
            XmlNode areaListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");
            XmlNode lsmTopologyNode = devInfo.SelectSingleNode("LSM_TOPOLOGY");
            String lsmTopID = "";
            String lsmTopNameText = STR_SELECT_ONE;
            if (lsmTopologyNode != null)
            {
                XmlNode lsmTopDefNode = null;
                    // The LSM area becomes m_curLsmTopXmlDef, which SetupLsmTopologyCombobox
                    // reads. It is enumerated below without a null check, so the definition must
                    // contain AREA[@name='LSM'].
                    lsmTopDefNode = areaListNode.SelectSingleNode("AREA[@name='LSM']");

                m_curLsmTopXmlDef = lsmTopDefNode;

                lsmTopComboBox.Items.Clear();
                lsmTopComboBox.Items.Add(STR_SELECT_ONE);
                // An empty stored ID leaves lsmTopID empty, so the box shows 'Select One' unless a
                // topology itself has an empty ID.
                if (lsmTopologyNode.Attributes["ID"].Value != "")
                {
                    lsmTopID = lsmTopologyNode.Attributes["ID"].Value;
                }

                foreach (XmlElement tmp in lsmTopDefNode)
                {
                    if (tmp.Name == "TOPOLOGY")
                    {
                        lsmTopComboBox.Items.Add(tmp.Attributes["name"].Value);

                        // Matching is by ID, but the box holds names, so the matched name becomes
                        // its Text. If no ID matches, the text stays 'Select One' while the ID
                        // label still shows the stored ID.
                        if (tmp.Attributes["ID"].Value == lsmTopID)
                        {
                            lsmTopNameText = tmp.Attributes["name"].Value;
                        }
                    }
                }
                lsmTopIDLabel.Text = lsmTopID;
                lsmTopComboBox.Text = lsmTopNameText;
                // The box's Name is set to the current topology ID.
                lsmTopComboBox.Name = lsmTopID;
                lsmTopComboBox.Enabled = true;
            }
            else
            {
                // Row errors collected below stay in this local string and are not passed on.
                string errorMsgs = "";
                string tempStr = "";
                List<LsmAppTypeItemTag> items = new List<LsmAppTypeItemTag>();
                lsmTopologyNode = devInfo.SelectSingleNode("LSM_TOPOLOGY_V2");
                if (lsmTopologyNode != null)
                {                                    
                    XmlNode lsmTopDefNode = null;
                        lsmTopDefNode = areaListNode.SelectSingleNode("AREA[@name='LSM']");
                    m_curLsmTopXmlDef = lsmTopDefNode;
                    string appName = "";

                    if (m_glbPrptyXml == null) //if no global property xml - we don't have names for LSM apptypes
                    {
                        foreach (XmlNode node in lsmTopologyNode.ChildNodes)
                        {
                            tempStr = node.Attributes["lsmAppTypeID"].Value;
                            // Without names, each row is labelled from its ID; for example,
                            // lsmAppTypeID '3' gives 'LSMAPPTYPE_3'.
                            appName = "LSMAPPTYPE_" + tempStr;
                            LsmAppTypeItemTag lsmAppTag = new LsmAppTypeItemTag(appName, (XmlElement)node);
                            items.Add(lsmAppTag);
                        } 
                    }
                    else
                    {
                        // With a global property XML but no LSMAPPTYPES section, the method
                        // returns before GenerateCtrlsForLsmTops, so the V2 panels keep their
                        // previous rows.
                        XmlNode lsmAppTypesNode = m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
                        if (lsmAppTypesNode == null)
                            return; //if no node - can't find lsm apptypes
                        foreach (XmlNode node in lsmTopologyNode.ChildNodes)
                        {
                            tempStr = node.Attributes["lsmAppTypeID"].Value;

                            //Find the matching entry in the LSMAPPTYPES section
                            XmlNode nodeFound = lsmAppTypesNode.SelectSingleNode("LSMAPPTYPE[@ID='" + tempStr + "']");
                            // An ID missing from LSMAPPTYPES falls back to the same
                            // 'LSMAPPTYPE_<id>' label used when there is no global XML.
                            if (nodeFound != null)
                            {
                                appName = nodeFound.Attributes["name"].Value;
                            }
                            else
                            {
                                appName = "LSMAPPTYPE_" + tempStr;
                            }
                            LsmAppTypeItemTag lsmAppTag = new LsmAppTypeItemTag(appName, (XmlElement)node);
                            items.Add(lsmAppTag);
                        }
                   }
                }

                // Runs even when neither LSM node exists. The list is then empty, so the panels
                // are just cleared.
                GenerateCtrlsForLsmTops(items, true, ref errorMsgs);                    
            }
        }

        /// <summary>
        /// Saves the device properties before any tab switch, then refreshes the newly opened tab,
        /// chosen by its caption.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The flag is set below just before the selection is forced back to tab 0. That forced
            // change raises this event again, and this check swallows it once.
            if (bypassTabSwitch == true)
            {
                bypassTabSwitch = false;
                return;
            }

            // If the current edits cannot be written to the XML, the user is sent back to the
            // Device Designer tab.
            if (this.UpdateDevicePropertiesXml() == false)
            {
                // Set only when the index actually changes. Assigning the same SelectedIndex
                // raises no event, so the flag would otherwise stay set and swallow the next real
                // switch.
                bypassTabSwitch = tabControl1.SelectedIndex != 0;
                tabControl1.SelectedIndex = 0; //index 0 is Device Designer Tab
                return;
            }

            // Dispatch is by tab caption text, so renaming a tab without updating its case sends
            // it to the default branch, which does nothing.
            switch (tabControl1.SelectedTab.Text)
            {
                case "Device Designer":
                    if (deviceTreeView == null)
                        return;
                    if (m_curDevTreeNode == null)
                        return;
                    // Re-runs the tree's AfterSelect handler for the current node, so the Device
                    // Designer page is rebuilt from the current data.
                    deviceTreeView_AfterSelect(deviceTreeView, new System.Windows.Forms.TreeViewEventArgs(m_curDevTreeNode));
                    break;

                case "DevicePair Designer":
                    UpdateDevicePairTreeView(devPairTreeView, m_devPairList);
                    UpdateDevicePairComboBoxes("DEVICE_PAIR", txDevComboBox, rxDevComboBox);

                    //If adaptive anc device pair is supported
                    if (m_AANCdevPairList.Count > 0)
                    {
                        UpdateDevicePairTreeView(AANCDevPairTreeView, m_AANCdevPairList);
                    }
                    // Without any voice volume FSID entries, the group box is hidden instead of
                    // filled.
                    if (m_vocVolFsidGlbList != null && m_vocVolFsidGlbList.Count > 0)
                    {
                        InitializeVfsidPanel(m_panelVocFsidList, m_vocVolFsidGlbList, null, null);
                    }
                    else
                    {
                        m_groupBoxDevVocFSID.Visible = false;
                    }
                    break;


                case "Audio POPP Topology":
                    InitializeAudioPOPPTopology();
                    break;


                case "Volume Levels":
                    // Without a global property XML there is nothing to show on this tab.
                    if (m_glbPrptyXml == null)
                        return;

                    XmlNode nodeAud = m_glbPrptyXml.SelectSingleNode("AUD_VOL_LEVELS");

                    if (nodeAud != null)
                    {
                        // numOfSteps, min and max must parse as Int32, because Int32.Parse throws
                        // FormatException otherwise.
                        string tempAud = nodeAud.Attributes["numOfSteps"].Value;
                        string tempMin;
                        if (nodeAud.Attributes["min"] != null)
                        {
                            tempMin = nodeAud.Attributes["min"].Value;
                            // The warnings only inform; the out-of-range count is still shown. For
                            // example, numOfSteps 3 with min 5 warns and then displays 3.
                            if (Int32.Parse(tempAud) < Int32.Parse(tempMin))
                            {
                                MessageBox.Show("Number of Audio Volume Levels must be larger than: " + tempMin, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        string tempMax;
                        if (nodeAud.Attributes["max"] != null)
                        {
                            tempMax = nodeAud.Attributes["max"].Value;
                            if (Int32.Parse(tempAud) > Int32.Parse(tempMax))
                            {
                                MessageBox.Show("Number of Audio Volume Levels must be less than: " + tempMax, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        AudVolLevelTxtBox.Text = tempAud;
                        // The interval comes from the designer's field, not from the XML node.
                        AudVolIntervaltxtBox.Text = this.audioVolumeInterval.ToString();
                        // Each handler is detached around its Checked assignment, so setting the
                        // radio buttons from code does not run VoiceVolumeAscendingChecked or
                        // VoiceVolumeDescendingChecked. This voice pair is set only when
                        // AUD_VOL_LEVELS exists.
                        if (this.isVoiceVolumeAscending == true)
                        {
                            this.voiceAscendingrb.CheckedChanged -= VoiceVolumeAscendingChecked;
                            this.voiceAscendingrb.Checked = true;
                            this.voiceAscendingrb.CheckedChanged += VoiceVolumeAscendingChecked;

                            this.voiceDescendingrb.CheckedChanged -= VoiceVolumeDescendingChecked;
                            this.voiceDescendingrb.Checked = false;
                            this.voiceDescendingrb.CheckedChanged += VoiceVolumeDescendingChecked;
                        }
                        else
                        {
                            this.voiceAscendingrb.CheckedChanged -= VoiceVolumeAscendingChecked;
                            this.voiceAscendingrb.Checked = false;
                            this.voiceAscendingrb.CheckedChanged += VoiceVolumeAscendingChecked;

                            this.voiceDescendingrb.CheckedChanged -= VoiceVolumeDescendingChecked;
                            this.voiceDescendingrb.Checked = true;
                            this.voiceDescendingrb.CheckedChanged += VoiceVolumeDescendingChecked;
                        }
                    }

                    //Voc Volume Levels
                    XmlNode nodeVoc = m_glbPrptyXml.SelectSingleNode("VOC_VOL_LEVELS");
                    // A missing VOC_VOL_LEVELS returns before the audio ascending and descending
                    // buttons further down are set.
                    if (nodeVoc == null)
                        return;

                    string tempVoc = nodeVoc.Attributes["numOfSteps"].Value;
                    if (nodeVoc.Attributes["min"] != null)
                    {
                        string tempMin = nodeVoc.Attributes["min"].Value;
                        if (Int32.Parse(tempVoc) < Int32.Parse(tempMin))
                        {
                            MessageBox.Show("Number of Voice Volume Levels must be larger than: " + tempMin, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    if (nodeVoc.Attributes["max"] != null)
                    {
                        string tempMax = nodeVoc.Attributes["max"].Value;
                        if (Int32.Parse(tempVoc) > Int32.Parse(tempMax))
                        {
                            MessageBox.Show("Number of Voice Volume Levels must be less than: " + tempMax, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    VocVolLevelTxtBox.Text = tempVoc;
                    VocVolIntervaltxtBox.Text = this.voiceVolumeInterval.ToString();
                    // The audio radio pair is set from isAudioVolumeAscending, with the same
                    // detach and reattach of handlers as above.
                    if (this.isAudioVolumeAscending == true)
                    {
                        this.audioAscendingrb.CheckedChanged -= AudioVolumeAscendingChecked;
                        this.audioAscendingrb.Checked = true;
                        this.audioAscendingrb.CheckedChanged += AudioVolumeAscendingChecked;

                        this.audioDescendingrb.CheckedChanged -= AudioVolumeDescendingChecked;
                        this.audioDescendingrb.Checked = false;
                        this.audioDescendingrb.CheckedChanged += AudioVolumeDescendingChecked;
                    }
                    else
                    {
                        this.audioAscendingrb.CheckedChanged -= AudioVolumeAscendingChecked;
                        this.audioAscendingrb.Checked = false;
                        this.audioAscendingrb.CheckedChanged += AudioVolumeAscendingChecked;

                        this.audioDescendingrb.CheckedChanged -= AudioVolumeDescendingChecked;
                        this.audioDescendingrb.Checked = true;
                        this.audioDescendingrb.CheckedChanged += AudioVolumeDescendingChecked;

                    }


                    break;

                case "Config":
                    // Like "Volume Levels", this case checks m_glbPrptyXml for null.
                    if (m_glbPrptyXml == null)
                        return;
                    // Each section present in the global XML fills its list. The APPTYPES and
                    // LSMAPPTYPES group boxes are hidden when their section is absent.
                    if (m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST") != null)
                    {
                        
                        UpdateFSIDListView();
                    }
                    if (m_glbPrptyXml.SelectSingleNode("APPTYPES") != null)  //dcn changes
                    {
                        HideAddAppTypeControls();
                        InitializeConfigListView();
                    }
                    else
                    {
                        HideAppTypeGroupBox();
                    }
                    if (m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES") != null)  //dcn changes
                    {
                        InitializeLsmAppTypesListView();
                    }
                    else
                    {
                        m_groupBoxConfig_LsmApptypes.Hide();
                    }

                    break;

                case "Group TDM configuration":
                    InitializeGroupTDMDeviceConfigTab();            
                    break;

                case "ANCDevicePair Designer":
                    UpdateDevicePairTreeView(ANCDevPairTreeView, m_ANCdevPairList);
                    UpdateDevicePairComboBoxes("ANC_DEVICE_PAIR", txANCDevComboBox, rxANCDevComboBox);
                    break;

                // Record Tx - Rx Pair
                case "Audio EC DevicePair Designer":
                    UpdateDevicePairTreeView(AudioECDevicePairList, m_AudioECRecorddevPairList);
                    UpdateDevicePairComboBoxes("AUDIO_REC_DEVICE_PAIR", txRecComboBox, rxRecComboBox);
                    break;

                // Tx - Any Pair
                case "Audio Record Tx-Any Device Pair":
                    UpdateDevicePairTreeView(AudioECDevicePairList_txtoany, m_AudioECRecorddevPairList_txtoany);
                    UpdateDevicePairComboBoxes("AUDIO_REC_DEVICE_PAIR_TXTOANY", txRecComboBox_txtoany, RecComboBox_txtoany);
                    break;

                case "APQ-MDM Device Mapping":
                    UpdateDevicePairTreeView(APQMDMDeviceMappingPairList, m_APQMDMdevPairList);
                    // Passes null for the second combo box, as this page has only one.
                    UpdateDevicePairComboBoxes("APQ_MDM_DEVICE_PAIR", NativeDeviceCBox, null);
                    break;

                case "AFE SpkrFeedback Pair Designer":
                    UpdateSpkrProtFbDevicePairTreeView(m_spkrProtPairtreeView, m_spkrProtFbDevPairList);
                    UpdateDevicePairComboBoxes("SPKR_PROT_FB_DEVICE_PAIR", m_txSpkrProtComboBox, m_rxSpkrProtComboBox);
                    break;

                // Refreshes both the regular and the adaptive ANC pair trees before filling the
                // AANC combo boxes.
                case "AdaptiveANC DevicePair Designer":
                    UpdateDevicePairTreeView(devPairTreeView, m_devPairList);
                    UpdateDevicePairTreeView(AANCDevPairTreeView, m_AANCdevPairList);
                    UpdateDevicePairComboBoxes("AANC_DEVICE_PAIR", txAANCDevComboBox, rxAANCDevComboBox);
                    break;

                // Any other tab caption does nothing.
                default:
                    return;
            }
        }
    }

    #endregion
} //namespace QACT_v3.DeviceDesigners

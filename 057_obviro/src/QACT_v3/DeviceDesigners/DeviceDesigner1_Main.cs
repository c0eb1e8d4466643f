using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region Late482 Functions

        #region VFSID functions

        /// <summary>
        /// Initialize the passed VFSID tab with fsid controls.
        /// </summary>
        /// <param name="idMap">Dictionary mapping FSID and its name.</param>
        /// <param name="supportedIds">FSID supported for the device.</param>
        /// <param name="readonlyIds">FSID list read only.</param>
        private void InitializeVfsidPanel(Panel panel, Dictionary<uint, string> idMap, List<uint> supportedIds, List<uint> readonlyIds)
        {
            panel.Controls.Clear();
            int x = 50, y = 20;
            int index = 0;


            // One checkbox per FSID, stacked 25 px apart from (50, 20). With supportedIds null
            // every box is disabled; otherwise supported FSIDs start checked and read-only ones
            // are disabled but keep their checked state.
            foreach (uint i in idMap.Keys)
            {
                CheckBox ctrl = new CheckBox();
                ctrl.Name = idMap[i];
                ctrl.Location = new Point(x, y);
                ctrl.Text = idMap[i];
                ctrl.BackColor = panel.BackColor;
                ctrl.Size = new System.Drawing.Size(200, 20);
                ctrl.TabIndex = index;
                // The FSID is kept in Tag as a decimal string, and vfsidChkBox_CheckedChanged
                // parses it back to find the matching item under the pair node.
                ctrl.Tag = i.ToString();
                if (supportedIds == null)
                {
                    ctrl.Enabled = false;
                }
                else
                {
                    if (supportedIds.Contains(i))
                    {
                        // Checked is set before the CheckedChanged handler is attached below, so
                        // building the panel does not mark the snapshot as edited.
                        ctrl.Checked = true;
                    }
                    if (readonlyIds != null && readonlyIds.Contains(i))
                    {
                        ctrl.Enabled = false;
                    }
                }

                // The handler is attached after the initial state is set, for the reason given
                // above.
                ctrl.CheckedChanged += new EventHandler(vfsidChkBox_CheckedChanged);
                panel.Controls.Add(ctrl);

                y += 25;
                index++;
            }
        }


        /// <summary>
        /// Event handler for CheckedChanged event of VFSID pair checkboxes.
        /// This event will update the XMLNode of the saved snapshot,
        /// based on the FSIDs checked/unchecked.
        /// </summary>
        /// <param name="sender">CheckedChanged event sender.</param>
        /// <param name="e">CheckedChanged event EventArgs.</param>
        private void vfsidChkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_currentPairNode == null)
                return;

            // The pair tree node's Tag is expected to hold "deviceTypeID&pairID". Without an '&',
            // IndexOf returns -1 and Substring throws.
            string tag = m_currentPairNode.Tag.ToString();
            int pos = tag.IndexOf("&");
            string devTypeID = tag.Substring(0, pos);
            string pairID = tag.Substring(pos + 1);

            XmlNode devNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "ID", devTypeID));
            if (devNode == null)
                return;

            XmlNode pairConfigListNode = devNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
            if (pairConfigListNode == null)
                return;

            foreach (XmlNode pairNode in pairConfigListNode.ChildNodes)
            {
                // Children without an ID attribute, such as comments or unrelated elements, are
                // skipped. A non-element child would fail this cast.
                if (!((XmlElement)pairNode).HasAttribute("ID")) continue;

                // Both IDs are compared as numbers, so "0x10" and "16" match even though the
                // strings differ.
                uint pairID1 = ConverterUtils.ConvertStringToUI32(pairNode.Attributes["ID"].Value);
                uint pairID2 = ConverterUtils.ConvertStringToUI32(pairID);
                if (pairID1 != pairID2) continue;

                // The value of the CheckBox which is being processed 
                // correlates to the FSID of a given VFSID

                if (!(sender is CheckBox)) break;

                // The sender and its Tag are checked inside the loop. If either check fails, the
                // loop stops and no Edited markers are written.
                CheckBox currentCheckBox = (CheckBox)sender;

                if (currentCheckBox.Tag == null) break;

                uint currentFsidValue = ConverterUtils.ConvertStringToUI32(currentCheckBox.Tag.ToString());

                // It is expected that the VFSID nodes are marked as edited
                // Markup for the node is based on the checked/unchecked status of the FSID
                // value represented by the current CheckBox
                if (currentCheckBox.Checked)
                {
                    // If the current check box states that the value (FSID) is supported, 
                    // Ensure that the relevant device node and VFSID nodes are also so
                    bool exists = false;
                    foreach (XmlNode child in pairNode.ChildNodes)
                    {
                        // Every item under the pair node is assumed to carry an ID attribute; one
                        // without it throws here.
                        if (ConverterUtils.ConvertStringToUI32(child.Attributes["ID"].Value) == currentFsidValue)
                        {
                            // Re-checking an FSID that was masked with Delete only drops the mask,
                            // so no duplicate item is added.
                            exists = true;
                            // remove "Delete" attribute if exists.
                            if (child.Attributes["Delete"] != null)
                                ((XmlElement)child).RemoveAttribute("Delete");
                            break;
                        }
                    }
                    // A new item is cloned from the first existing child so it keeps that child's
                    // attributes, and only ID is replaced. This needs the pair to have at least
                    // one item already.
                    if (!exists)
                    {
                        // append new VFSID_ITEM node to device config
                        XmlNode newFsidNode = pairNode.FirstChild.Clone();
                        // The ID is written as eight-digit hex, so FSID 4096 becomes "0x00001000".
                        newFsidNode.Attributes["ID"].Value = "0x" + currentFsidValue.ToString("X8");
                        ((XmlElement)newFsidNode).SetAttribute("Add", "true");
                        pairNode.AppendChild(newFsidNode);
                    }
                }
                else
                {
                    // Otherwise, make sure that the relevant device node and VFSID nodes
                    // reflect a change

                    // Does not matter if this node is 'new' or not since
                    // we are removing the node. If there is an 'add' or 'edit' attribute
                    // on the node, the node is removed as the node was added after
                    // committing -etc- otherwise we mask the node with a 'delete' attribute

                    // Iterate through nodes to find the one to be changed
                    foreach (XmlNode child in pairNode.ChildNodes)
                    {
                        // Only the first matching item is changed; the break after it also stops
                        // the loop while RemoveChild has changed the collection.
                        if (ConverterUtils.ConvertStringToUI32(child.Attributes["ID"].Value) == currentFsidValue)
                        {
                            // An item that was never committed can be dropped. A committed one is
                            // kept and masked with Delete so the removal can be applied later.
                            if (child.Attributes["Add"] != null)
                            {
                                // remove the added item entirely
                                pairNode.RemoveChild(child);
                            }
                            else
                            {
                                // add "Delete" attribute
                                ((XmlElement)child).SetAttribute("Delete", "true");
                            }
                            break;
                        }
                    }
                }

                // NewPair applies when a new pair definition is added in the ADD Xml dialog.
                // Later when the VFSID changes are checked, the newly added pair won't be picked again,
                // because it's already in the snapshot as a new pair. 
                // However, the attribute "NewPair" is not permanent in the snapshot Xml. 
                // If setting "Edited" to the pair node, and the ADD operation is removed
                // Later the config is saved. In the new session the config file will be loaded.
                // The pair config node will be edited and ADD operation will be performed.
                // But, the "NewPair" attr is no longer present in config file,
                // So the pair configs will be appended again.
                // Thereby there will be 2 pair configs. 
                // To solve this issue we need to check whether it is a "New Pair".
                //
                if (pairNode.Attributes["NewPair"] == null)
                {
                    ((XmlElement)pairNode).SetAttribute("Edited", "true");
                }

                // set PairEdited at the parent node.
                ((XmlElement)pairConfigListNode).SetAttribute("PairEdited", "true");

                ((XmlElement)devNode).SetAttribute("Edited", "true");

                // Only the first pair with a matching ID is processed.
                break;
            }
        }

        /// <summary>
        /// Updates the fsid list view control to display the fsids for the Voice Volume pair of the specifc device type.  
        /// </summary>
        private void UpdateFSIDListView()
        {
            if (m_vocVolFsidGlbList != null)
            {
                //clear the list of items.
                m_listViewFSID.Items.Clear();

                // The subitems array is reused for every row. This relies on ListViewItem copying
                // the strings; column 0 holds the name and column 1 the hex FSID.
                string[] subitems = new string[m_listViewFSID.Columns.Count];

                foreach (uint fsid in m_vocVolFsidGlbList.Keys)
                {
                    subitems[1] = "0x" + fsid.ToString("X8");
                    subitems[0] = m_vocVolFsidGlbList[fsid];
                    ListViewItem lvi = new ListViewItem(subitems);
                    m_listViewFSID.Items.Add(lvi);
                }
            }
        }
        #endregion

        #region Target Specific Device Info

        /// <summary>
        /// Event handler for BitsPerSampleChkBox_CheckedChanged event.
        /// This handler updates the bitspersample mask value in the xml and ui
        /// display contol.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void BitsPerSampleChkBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // Only clicks by the user count. Programmatic changes to Checked, such as loading the
            // device, leave the unfocused box alone and do not rewrite the mask or set Edited.
            if (!cb.Focused)
                return;

            string nodeId = "AfeBitsPerSampleMask";

            Label idLabel = null;
            if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(nodeId, out idLabel))
            {
                bool isChecked = true;

                int val = 0;
                // the length of checkboxes can be larger than value bits since some checkboxes may be able
                // to configured with more than one values. e.g. bitpersmaplecheckboxlist can have 16bits and 20bits for one checkbox.
                for (int index = 0; index < m_afeBytePerSrCheckBoxList.Count; index++)
                {
                    if (m_afeBytePerSrCheckBoxList[index].Checked)
                    {
                        val = val + (1 << index);
                        isChecked = false;
                    }
                }

                string valStr = "";
                // isChecked stays true only when no box is checked. In that case the mask is
                // written as all zeros.
                if (isChecked)
                {
                    valStr = "0x00000000";
                }
                else
                {
                    valStr = "0x" + string.Format("{0:X8}", val);
                }

                // update device info ui.
                idLabel.Text = valStr;

                // update xml snapshot of the device.
                XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
                XmlNode devTypeInfoNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                if (devTypeInfoNode != null)
                {
                    XmlNode trgtDevInfoNode = devTypeInfoNode.SelectSingleNode("DEV_INFO[@name='" + nodeId + "']");
                    if (trgtDevInfoNode != null)
                    {
                        ((XmlElement)trgtDevInfoNode).SetAttribute("value", valStr);
                        // While a device is being added, the whole device is new, so the Edited
                        // markers are left off. The grandparent is the DEV_INFOS node.
                        if (false == m_addingDevice)
                        {
                            ((XmlElement)trgtDevInfoNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                            ((XmlElement)devNode).SetAttribute("Edited", "true");
                        }
                    }
                }
            }
        }

        #endregion

        #region shared channel group for group device configuration.

        /// <summary>
        /// Event handler for SlotNumberTextBox_Enter event.
        /// Register a textbox event handler to detect whether
        /// fsid value has changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SlotNumberTextBox_Enter(object sender, EventArgs e)
        {
            // register event handler to check if text has changed.
            TextBox tb = (TextBox)sender;
            // The handlers are attached on Enter and detached on Leave, so TextChanged fires only
            // for typing during this focus. The flag is reset so that entering and leaving without
            // typing writes nothing.
            tb.TextChanged += new EventHandler(SlotNumberTextBox_TextChanged);
            tb.Leave += new EventHandler(SlotNumberTextBox_Leave);
            m_slotNumberIsChanged = false;
        }

        /// <summary>
        /// Event handler to handle the text change event for SlotNumberTextBox
        /// and set the changed flag to indicate the text changed.
        ///
        /// To use the event handler for the group control,
        /// we must first registered/unregistered it for each text box in the group.
        /// then called via the sender object.
        ///
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SlotNumberTextBox_TextChanged(object sender, EventArgs e)
        {
            m_slotNumberIsChanged = true;
        }

        /// <summary>
        /// Event handler for "ShareChannelTextBox_Enter" event.
        /// Registers a textbox event handler to detect whether
        /// the SharedChannel switch value has changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ShareChannelTextBox_Enter(object sender, EventArgs e)
        {
            //register event handler to check if text has changed.
            TextBox tb = (TextBox)sender;
            // This uses the same Enter/Leave attach pattern as the slot number box.
            tb.TextChanged += new EventHandler(SharedChannelTextBox_TextChanged);
            tb.Leave += new EventHandler(SharedChannelTextBox_Leave);
            m_shareChannelIsChanged = false;
        }

        /// <summary>
        /// Event handler to handle the text change event for ShareChannelTextBox
        /// and set the changed flag to indicate the text changed.
        ///
        /// To use the event handler for the group control,
        /// we must first registered/unregistered it for each text box in the group.
        /// then called via the sender object.
        /// 
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SharedChannelTextBox_TextChanged(object sender, EventArgs e)
        {
            m_shareChannelIsChanged = true;
        }

        /// <summary>
        /// Event handler for SharedChannelTextBox_Leave event.
        /// This handler updates the Shared Channel value in the xml and ui
        /// display contol.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SharedChannelTextBox_Leave(object sender, EventArgs e)
        {
            //unregister the event handler.
            TextBox tb = (TextBox)sender;
            // Handlers are detached first, so the "0x00" reset below does not set the changed flag
            // again.
            tb.TextChanged -= new EventHandler(SharedChannelTextBox_TextChanged);
            tb.Leave -= new EventHandler(SharedChannelTextBox_Leave);

            if (m_shareChannelIsChanged)
            {
                string tbText = ((TextBox)sender).Text;
                // The TextBox Name must equal the DEV_INFO name attribute and the key in the label
                // dictionary.
                string nodeId = ((TextBox)sender).Name;

                Label idLabel = null;
                if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(nodeId, out idLabel))
                {
                    try
                    {
                        string tbTexttoConvert = tbText;
                        byte byteVal = 0;
                        // Only a lowercase "0x" prefix is read as hex; anything else is parsed as
                        // decimal. Values above 255 overflow byte.Parse and go to the catch below.
                        if (tbText.StartsWith("0x"))
                        {
                            tbTexttoConvert = tbText.Substring(2);
                            byteVal = byte.Parse(tbTexttoConvert, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            byteVal = byte.Parse(tbTexttoConvert);
                        }

                        string valStr = "";
                        //checks the shared channel number is within the range. 
                        if (byteVal != 0)
                        {
                            // Valid values are 0 or 128 to 255. The byteVal > 255 test can never
                            // be true for a byte. Out-of-range input is reset to "0x00", but the
                            // label and XML keep their previous value.
                            if (byteVal < 128 || byteVal > 255)
                            {
                                MessageBox.Show("Error: SharedChannel value must be either '0' or a number in range [128 ~ 255]. Defaulting to 0x00",
                                                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                ((TextBox)sender).Text = "0x00";
                                return;
                            }
                        }

                        // The value is stored as two-digit hex, so 200 becomes "0xC8".
                        valStr = "0x" + string.Format("{0:X2}", byteVal);

                        // update device info ui.
                        idLabel.Text = valStr;

                        // update xml snapshot of the device.
                        XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
                        XmlNode devTypeInfoNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                        if (devTypeInfoNode != null)
                        {
                            XmlNode trgtDevInfoNode = devTypeInfoNode.SelectSingleNode("DEV_INFO[@name='" + nodeId + "']");
                            if (trgtDevInfoNode != null)
                            {
                                ((XmlElement)trgtDevInfoNode).SetAttribute("value", valStr);
                                if (false == m_addingDevice)
                                {
                                    ((XmlElement)trgtDevInfoNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                                    ((XmlElement)devNode).SetAttribute("Edited", "true");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse failures reset the text the same way and leave the XML unchanged.
                        MessageBox.Show("Error: " + ex.Message + ".\r\nSharedChannel value must be either '0' or a number in range [128 ~ 255]. Defaulting to 0x00",
                                                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        ((TextBox)sender).Text = "0x00";
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for SlotNumberTextBox_Leave event.
        /// This handler updates the Slot Number value in the xml and ui
        /// display contol.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SlotNumberTextBox_Leave(object sender, EventArgs e)
        {
            //unregister the event handler.
            TextBox tb = (TextBox)sender;
            // This is the same detach-before-write order as the shared channel handler.
            tb.TextChanged -= new EventHandler(SlotNumberTextBox_TextChanged);
            tb.Leave -= new EventHandler(SlotNumberTextBox_Leave);

            if (m_slotNumberIsChanged)
            {
                string tbText = ((TextBox)sender).Text;
                string nodeId = ((TextBox)sender).Name;

                Label idLabel = null;
                if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(nodeId, out idLabel))
                {
                    try
                    {
                        string tbTexttoConvert = tbText;
                        byte byteVal = 0;

                        // The parsing rules match the shared channel box, so "0x20" and "32" are
                        // the same value.
                        if (tbText.StartsWith("0x"))
                        {
                            tbTexttoConvert = tbText.Substring(2);
                            byteVal = byte.Parse(tbTexttoConvert, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            byteVal = byte.Parse(tbTexttoConvert);
                        }
                        string valStr = "";

                        //checks the slot number is within the range [0,32]. 
                        if (byteVal < 0 || byteVal > 32)
                        {
                            // Unlike the shared channel box, an out-of-range slot is not reset.
                            // The text stays as typed while the XML keeps its old value.
                            MessageBox.Show("Error: SlotNumber value must be between 0 and 32.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        valStr = "0x" + string.Format("{0:X2}", byteVal);

                        // update device info ui.
                        idLabel.Text = valStr;

                        // update xml snapshot of the device.
                        XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
                        XmlNode devTypeInfoNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                        if (devTypeInfoNode != null)
                        {
                            XmlNode trgtDevInfoNode = devTypeInfoNode.SelectSingleNode("DEV_INFO[@name='" + nodeId + "']");
                            if (trgtDevInfoNode != null)
                            {
                                ((XmlElement)trgtDevInfoNode).SetAttribute("value", valStr);
                                if (false == m_addingDevice)
                                {
                                    ((XmlElement)trgtDevInfoNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                                    ((XmlElement)devNode).SetAttribute("Edited", "true");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: " + ex.Message + "\r\nSlotNumber value must be between 0 and 32.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Late482 Device Editor Methods

        /// <summary>
        /// handle device type combo box selection change event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void devTypeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The device-specific controls are rebuilt for the new type. The group box is
            // re-enabled because it may have been disabled while no type was chosen.
            tsDevInfo_groupBox.Controls.Clear();
            if (tsDevInfo_groupBox.Enabled == false)
            {
                tsDevInfo_groupBox.Enabled = true;
            }

            XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlNode infoNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");

            string devTypeName = devTypeComboBox.Text;
            if (devTypeName != STR_SELECT_ONE && devTypeName != "")
            {
                XmlNode allDevNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/SPECIFIC_DEVINFO");
                if (allDevNode == null)
                {
                    MessageBox.Show("Cannot find device type definitions for this device.",
                     "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                XmlNode devTypeNode = allDevNode.SelectSingleNode("DEVICEINFOTYPE[@name='" + devTypeName + "']");
                string devTypeValue = "";
                if (devTypeNode != null)
                {
                    devTypeValue = devTypeNode.Attributes["ID"].Value;
                }
                Label_devTypeID.Text = devTypeValue;
                // Only this device type ID offers the group device checkbox, and only when the
                // global config has a GROUP_TDM_DEVICE_CONFIG_LIST.
                if (devTypeValue == "0x000131E9")
                {
                    m_glbGrpDevConfigListNode = m_glbPrptyXml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG_LIST");
                    if (m_glbGrpDevConfigListNode != null)
                    {
                        isGrpDevChckBx.Visible = true;
                    }
                }
                else
                {
                    isGrpDevChckBx.Visible = false;
                    GroupEditBttn.Visible = false;
                }
                // devTypeNode is dereferenced without a null check. A name not found in
                // SPECIFIC_DEVINFO throws here, after Label_devTypeID has already been cleared.
                XmlNode devTypeContent = devTypeNode.LastChild;
                string majorMinor = devTypeContent.Attributes["MajorMinor"].Value;
                Label_devTypeID.Tag = majorMinor;

                //update device type info contents.
                if (m_addingDevice)
                {
                    //Generate controls for devtype info specified by devtype definition.
                    GenerateCtrlsForTargetSpecDevInfoForAddingDev(devTypeContent, null, false);

                    // When a device is being added, a type change discards any AV sync delay items
                    // and their controls, since they belonged to the previous type's sample rates.
                    XmlNode syncDelayNode = devNode.SelectSingleNode("AV_SYNC_DELAY");
                    if (syncDelayNode != null)
                    {
                        //if the SampleRateInHz node is already there in the xml ,then clear all the tabpage and tabcontrols in the 
                        // AV Sync delay panel in the ui.
                        avSyncDelay_groupBox.Controls.Clear();
                        avSyncDelay_groupBox.Refresh();
                        avSyncDelay_groupBox.Visible = false;

                        if (m_AVSyncDelayList.Count > 0)
                        {
                            m_AVSyncDelayList.Clear();
                        }

                        //remove the SampleRateInHz node from the xml.
                        for (int index = syncDelayNode.ChildNodes.Count - 1; index >= 0; index--)
                            syncDelayNode.RemoveChild(syncDelayNode.ChildNodes[index]);

                    }
                }
                else
                {
                    //Generate controls for memory info and devtype info
                    GenerateCtrlsForTargetSpecDevInfoForAddingDev(devTypeContent, infoNode, true);

                    if (infoNode != null)
                    {
                        ((XmlElement)devNode).SetAttribute("Edited", "true");
                        ((XmlElement)infoNode.ParentNode).SetAttribute("Edited", "true");
                    }
                }

                // update DeviceType info
                if (infoNode != null)
                {
                    ((XmlElement)infoNode).SetAttribute("value", devTypeValue);
                    ((XmlElement)infoNode).SetAttribute("DevTypeName", devTypeName);
                    ((XmlElement)infoNode).SetAttribute("MajorMinor", majorMinor);

                    //Get SampleRateMask,DirectionMask and ChannelConfig values
                    //These values need to be copied over as it is possible
                    //that the values in Device Type Content again SampleRateMask,DirectionMask and ChannelConfig
                    SortedDictionary<string, string> tempSortedDictionary = new SortedDictionary<string, string>();
                    // All old children are cleared. DirectionMask, ChannelConfig and
                    // SampleRateMask values are saved first so that a type change keeps those user
                    // choices.
                    for (int index = infoNode.ChildNodes.Count - 1; index >= 0; index--)
                    {
                        if (infoNode.ChildNodes[index].Attributes["name"].Value == "DirectionMask" ||
                            infoNode.ChildNodes[index].Attributes["name"].Value == "ChannelConfig" ||
                            infoNode.ChildNodes[index].Attributes["name"].Value == "SampleRateMask")
                        {
                            XmlNode temptNode = infoNode.ChildNodes[index];
                            if (temptNode.Attributes["name"] != null && temptNode.Attributes["value"] != null)
                            {
                                // A duplicate name among the saved entries would make Add throw.
                                tempSortedDictionary.Add(temptNode.Attributes["name"].Value, temptNode.Attributes["value"].Value);
                            }
                        }
                        infoNode.RemoveChild(infoNode.ChildNodes[index]);
                    }

                    foreach (XmlNode orgNode in devTypeContent)
                    {
                        XmlNode newNode = orgNode.Clone();
                        string node_id = newNode.Attributes["name"].Value;
                        // The bits-per-sample mask is reset, because bit positions follow the
                        // checkbox list of the new type.
                        if (node_id == "AfeBitsPerSampleMask")
                        {
                            ((XmlElement)newNode).SetAttribute("value", "0x00000000");
                        }
                        else if (node_id == "DirectionMask" || node_id == "ChannelConfig" || node_id == "SampleRateMask")
                        {
                            string value = "";
                            // A mask the old type did not have keeps the default value from the
                            // type definition.
                            if (tempSortedDictionary.TryGetValue(node_id, out value))
                            {
                                ((XmlElement)newNode).SetAttribute("value", value);
                            }
                        }
                        infoNode.AppendChild(newNode);
                    }
                }
                UpdateGroupboxesLocations();
            }
            else
            {
                // Clearing the selection empties the DeviceType node entirely.
                if (infoNode != null)
                {
                    ((XmlElement)infoNode).SetAttribute("value", "");
                    ((XmlElement)infoNode).SetAttribute("DevTypeName", "");
                    ((XmlElement)infoNode).SetAttribute("MajorMinor", "");
                    for (int index = infoNode.ChildNodes.Count - 1; index >= 0; index--)
                        infoNode.RemoveChild(infoNode.ChildNodes[index]);
                }
            }
        }

        #region Device Editor in device designer 1.0

        /// <summary>
        /// Event handler for SampleRateChkBox_CheckedChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event EventArgs.</param>
        private void SampleRateChkBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            // This uses the same focus guard as bits-per-sample: only user clicks rewrite the
            // mask.
            if (!cb.Focused)
            {
                return;
            }

            string id = "SampleRateMask";
            Label valueLabel = null;

            if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(id, out valueLabel))
            {
                int valueAsInt = 0;
                List<uint> tempSampleRateList = new List<uint>();

                //Get the sample rate values selected.
                for (int index = 0; index < m_sampleRateCheckBoxList.Count; index++)
                {
                    if (m_sampleRateCheckBoxList[index].Checked)
                    {
                        string sr = m_sampleRateCheckBoxList[index].Text;
                        // The checkbox text must start with the rate in Hz, followed by '_'.
                        uint srValueAsUint = GetSampleRateUintValue(sr);
                        tempSampleRateList.Add(srValueAsUint);
                    }
                }
                
                //Loops through the list of the Sample Rates that are supported and generates a corresponding mask to represent
                //all of the supported sample rates.
                for (int index = 0; index < ResourcesLibrary.Utils.supportedSampleRateList.Length; index++)
                {
                    if (tempSampleRateList.Contains(ResourcesLibrary.Utils.supportedSampleRateList[index]))
                    {
                        valueAsInt = valueAsInt + (1 << index);
                    }
                }

                if (tempSampleRateList.Count == 0)
                {
                    valueLabel.Text = "0x00000000";
                }
                else
                {
                    valueLabel.Text = "0x" + string.Format("{0:X8}", valueAsInt);
                }

                //updates the sample rate mask xml node for the device being worked on.
                XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
                XmlNode typeNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                XmlNode valueNode;

                if (typeNode != null)
                {
                    valueNode = typeNode.SelectSingleNode("DEV_INFO[@name='" + id + "']");

                    if (valueNode != null)
                    {
                        ((XmlElement)valueNode).SetAttribute("value", valueLabel.Text);
                        if (false == m_addingDevice)
                        {
                            ((XmlElement)valueNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                            ((XmlElement)devNode).SetAttribute("Edited", "true");
                        }
                    }
                }
                //The av sync default values corresponding to the sample rate are updated from the sample rate mask chosen. 
                XmlNode avSyncDelayNode = devNode.SelectSingleNode("AV_SYNC_DELAY");
                if (avSyncDelayNode != null)
                {
                    //As the sample rate mask is chosen, the av sync default delay values are returned in
                    //a list corresponding to the sample rate mask. The current storage of av sync info and the 
                    //default values from SR mask are reconciled here.
                    UpdateAvSyncDelayXmlWithSystemDefaultValue(ref devNode);
                    
                    //For a given sample rate mask, this call gets all of the av sync values.
                    SampleRates objSR = new SampleRates();
                    List<uint> slList = new List<uint>();
                    objSR.GetSampleRateList(valueLabel.Text, ref slList);

                    // Rates that are new gain a zero delay entry. The ITEM node created here is
                    // never appended; only the dictionary grows.
                    if (slList.Count > m_AVSyncDelayList.Count)
                    {
                        foreach (uint sampleRate in slList)
                        {
                            XmlNode newItemNode = avSyncDelayNode.OwnerDocument.CreateElement("ITEM");

                            string sampleRateKey = ConverterUtils.ConvertIDUInt32ToStr(sampleRate);
                            string avSyncDelay = ConverterUtils.ConvertIDUInt32ToStr(0);

                            if (m_AVSyncDelayList.ContainsKey(sampleRateKey) == false)
                                m_AVSyncDelayList.Add(sampleRateKey, avSyncDelay);                            
                        }

                    }
                    else if (slList.Count < m_AVSyncDelayList.Count)
                    {
                        // When no rates are left, only the first ITEM node is removed, and the
                        // dictionary is cleared.
                        if (slList.Count == 0)
                        {
                            if (m_AVSyncDelayList.Count != 0)
                            {
                                avSyncDelayNode.RemoveChild(avSyncDelayNode.ChildNodes[0]);
                                m_AVSyncDelayList.Clear();
                            }
                        }
                        else
                        {
                            string sampleRateKey = "";
                            foreach (KeyValuePair<string, string> keyVal in m_AVSyncDelayList)
                            {
                                if (!slList.Contains(ConverterUtils.ConvertIDStrToUInt32(keyVal.Key)))
                                {
                                    XmlNode removeNode = avSyncDelayNode.SelectSingleNode("ITEM[@SampleRateInHz='" + keyVal.Key + "']");
                                    if (removeNode != null)
                                    {
                                        avSyncDelayNode.RemoveChild(removeNode);
                                        sampleRateKey = keyVal.Key;
                                        // Only one stale rate is removed per change. This is
                                        // enough because each click toggles a single box.
                                        break;
                                    }
                                }
                            }
                            m_AVSyncDelayList.Remove(sampleRateKey);
                        }

                    }
                    UpdateAVSyncDelayCtrlsForSampleRate(devNode);
                }
                // This is taken from text before '_'; text without '_' throws.
                string allDevType = cb.Text.Substring(0, cb.Text.IndexOf("_"));
                if (m_addingDevice == false)
                {

                    if (cb.Checked == false)
                    {
                        // Unchecking a rate saved in the snapshot risks calibration data.
                        // Declining re-checks the box; because the box still has focus, that
                        // re-check reruns this handler, restores the mask and sets
                        // SampleRateEdited.
                        if (m_DeviceSnapshot.samplerates.Contains(cb.Text))
                        {
                            WarningForm wForm = new WarningForm(
                                  "Samplerate property change will trigger the loss of existing calibration data,\n" +
                                  "Do you want to proceed?",
                                  "Unchecking Current Samplerate will permanantly remove the calibration data in AudProc,VocProc,AfeCmn tables",
                                  "Proceed", "No");
                            if (DialogResult.OK == wForm.ShowDialog())
                            {
                                ((XmlElement)devNode).SetAttribute("SampleRateEdited", "true");
                                return;
                            }
                            else
                            {
                                cb.Checked = true;
                                return;
                            }
                        }
                    }
                    else
                    {
                        ((XmlElement)devNode).SetAttribute("SampleRateEdited", "true");
                    }
                }
            }
        }

        private uint GetSampleRateUintValue(string sr)
        {

            // The text must contain '_'; otherwise Substring(0, -1) throws. The part before it
            // must parse as a uint.
            int position = sr.IndexOf('_');
            sr = sr.Substring(0, position);
            return UInt32.Parse(sr);

        }

        #endregion
        #endregion


    }
}

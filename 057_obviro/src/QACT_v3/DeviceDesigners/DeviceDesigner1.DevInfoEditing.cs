/*
 * Edits a device held as an XML element in the Tag of the current device tree node, keeping that
 * XML and the WinForms controls in step as the user picks device info values, channel types, a
 * category, a slot mask or a device ID, or starts a new blank device. The handlers share
 * m_curDevTreeNode, m_curDevDefXml and the m_addingDevice flag. For an existing device, each
 * committed change marks the DEV_INFOS element and the device element with Edited="true", while a
 * device being added skips that marking and the channel change warning. The category handler
 * selects m_curDevDefXml, and the direction branch of the device info handler later reads its
 * AREA_LIST and INDEX_LIST definitions, so a category must be chosen first. The ChannelConfig
 * choice drives DynamicBindingChannelTypes, which grows or trims the rows of per-channel type
 * controls in channelTypeGroupBox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Linq;
namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {

        #region Combobxes update
        /// <summary>
        /// Handles a committed choice in a target-specific device info combo box, telling the items
        /// apart by the combo box Name, such as "DirectionMask" or "ChannelConfig", and then
        /// rebuilding the controls and XML that depend on that item.
        /// </summary>
        private void TargetSpecificDevInfoComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The displayed text is the new value, so a reset to STR_SELECT_ONE or an empty text
            // is treated as clearing the item.
            string newValue = ((System.Windows.Forms.ComboBox)sender).Text;
            string name = ((System.Windows.Forms.ComboBox)sender).Name;
            System.Windows.Forms.Label idLabel = null;
            XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlElement editedInfosEle = null;
            // The device's Edited value is saved here because a declined channel change near the
            // end restores it after the recursive call has marked the device again.
            string prevInfosEdited = "", prevDevEdited = ((XmlElement)devNode).GetAttribute("Edited");
            // Designer version "4" needs a GATEWAY_TOPOLOGY child, cloned from the global template
            // when the device lacks one.
            if (m_devDesignerVers == "4")
            {
                XmlNode devTopolNode = devNode.SelectSingleNode("GATEWAY_TOPOLOGY");
                if (devTopolNode == null)
                {
                    devTopolNode = m_glbgatewaytopNode.Clone();
                }
                // When the node is already a child of devNode, AppendChild moves it to the end of
                // the children rather than adding a second copy.
                devNode.AppendChild(devTopolNode);
            }
            // Only combo boxes registered with an ID label get the ID label and XML value updates;
            // for any other, idLabel stays null and only the branches below run.
            if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(name, out idLabel))
            {
                // change the ID UI and xml
                XmlNode devInfoNode = null;

                // The item's DEV_INFO sits under the DeviceType DEV_INFO; if either is absent, the
                // ID label still changes but no XML value is written.
                XmlNode targetDevInfsNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                if (targetDevInfsNode != null)
                {
                    devInfoNode = targetDevInfsNode.SelectSingleNode("DEV_INFO[@name='" + name + "']");
                }

                if (newValue != STR_SELECT_ONE && newValue != "")
                {
                    // The combo box Tag holds the definition node whose items map the chosen name
                    // to its ID string.
                    string id = FindAItemDefID(newValue, (XmlNode)((System.Windows.Forms.ComboBox)sender).Tag);
                    idLabel.Text = id;
                    idLabel.Refresh();
                    if (devInfoNode != null)
                    {
                        ((XmlElement)devInfoNode).SetAttribute("value", id);
                    }

                    // A direction choice turns the topology group back on after an earlier
                    // clearing turned it off.
                    if (name == "DirectionMask" && (!topoplogy_groupBox.Enabled))
                    {
                        topoplogy_groupBox.Enabled = true;
                    }

                }
                else
                {
                    // Clearing the choice empties the ID label and the XML value, then leaves the
                    // handler before any topology or channel rebuilding.
                    idLabel.Text = "";
                    idLabel.Refresh();

                    // Every topology list and each feature check box depends on the direction, so
                    // clearing it empties the voice, audio and AFE topology combos and turns those
                    // controls off.
                    if (name == "DirectionMask")
                    {
                        vocTopComboBox.Items.Clear();
                        label_VocTopID.Text = "";

                        audCoppTopComboBox.Items.Clear();
                        audCOPPTopIDLabel.Text = "";

                        afeTopComboBox.Items.Clear();
                        afeTopIDLabel.Text = "";

                        if (topoplogy_groupBox.Enabled)
                            topoplogy_groupBox.Enabled = false;

                        //Topo changed, check support ListenPlayback
                        if (lowPwrListenCheckBox.Enabled)
                            lowPwrListenCheckBox.Enabled = false;
                        if (highPwrListenCheckBox.Enabled)
                            highPwrListenCheckBox.Enabled = false;
                        if (spkrFeedbackCheckBox.Enabled)
                            spkrFeedbackCheckBox.Enabled = false;
                        //Topo changed, check support ANC
                        if (isANCDevCheckBox.Enabled)
                            isANCDevCheckBox.Enabled = false;
                        //Topo changed, check support VOC TestFIR
                        if (isInvFirTestDevCheckBox.Enabled)
                            isInvFirTestDevCheckBox.Enabled = false;
                        //Topo changed, check support AANC
                        if (isAANCDevCheckBox.Enabled)
                            isAANCDevCheckBox.Enabled = false;
                    }
                    else if (name == "ChannelConfig")
                    {
                        // With no channel configuration there are no channel rows to show.
                        channelTypeGroupBox.Visible = false;
                    }
                    if (devInfoNode != null)
                    {
                        ((XmlElement)devInfoNode).SetAttribute("value", "");
                    }
                    // The early return also skips the Edited marking below, so clearing an item
                    // does not flag the device as edited.
                    return;
                }
                if (!m_addingDevice)
                {
                    if (devInfoNode != null)
                    {
                        // The DEV_INFO lies two levels under DEV_INFOS
                        // (DEV_INFOS/DEV_INFO/DEV_INFO), so its grandparent is the DEV_INFOS
                        // element; its previous Edited value is kept so a declined channel change
                        // can restore it.
                        editedInfosEle = (XmlElement)devInfoNode.ParentNode.ParentNode;
                        prevInfosEdited = editedInfosEle.GetAttribute("Edited");
                        editedInfosEle.SetAttribute("Edited", "true");
                        ((XmlElement)devNode).SetAttribute("Edited", "true");
                    }
                }
            }

            // Choosing a direction rebuilds feature check boxes and the voice, gateway, audio and
            // AFE topologies for "TX", "RX" or "AUXPGA".
            if (name == "DirectionMask")
            {
                string direction = newValue;
                XmlNode supListenNode = devNode.SelectSingleNode("SUPPORT_LISTEN");
                XmlNode supHighPwrListenNode = devNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                XmlNode supSpkrFeedbackNodeTX = devNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                XmlNode supSpkrFeedbackNodeRX = devNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");
                // TX turns on and unchecks each listen or speaker feedback check box only when the
                // device XML carries the matching SUPPORT_ node; speaker feedback needs both the
                // TX and RX nodes.
                if (direction.Equals("TX"))
                {
                    if (supListenNode != null)
                    {
                        lowPwrListenCheckBox.Enabled = true;
                        lowPwrListenCheckBox.Checked = false;
                    }
                    if (supHighPwrListenNode != null)
                    {
                        highPwrListenCheckBox.Enabled = true;
                        highPwrListenCheckBox.Checked = false;
                    }
                    if (supSpkrFeedbackNodeTX != null && supSpkrFeedbackNodeRX != null)
                    {
                        spkrFeedbackCheckBox.Enabled = true;
                        spkrFeedbackCheckBox.Checked = false;
                    }
                }
                else if (direction.Equals("RX") || direction.Equals("AUXPGA"))
                {
                    // RX and AUXPGA turn the listen boxes off, and HideLSMTopology runs only for a
                    // box that was on, so it can run twice when both boxes were enabled.
                    if (supListenNode != null)
                    {
                        if (lowPwrListenCheckBox.Enabled)
                        {
                            lowPwrListenCheckBox.Enabled = false;
                            lowPwrListenCheckBox.Checked = false;
                            HideLSMTopology(devNode);
                        }
                    }
                    if (supHighPwrListenNode != null)
                    {
                        if (highPwrListenCheckBox.Enabled)
                        {
                            highPwrListenCheckBox.Enabled = false;
                            highPwrListenCheckBox.Checked = false;
                            HideLSMTopology(devNode);
                        }
                    }

                    // Speaker feedback stays available for RX and AUXPGA as well as for TX.
                    if (supSpkrFeedbackNodeTX != null && supSpkrFeedbackNodeRX != null)
                    {
                        spkrFeedbackCheckBox.Enabled = true;
                        if (!spkrFeedbackCheckBox.Enabled)
                        {
                            spkrFeedbackCheckBox.Enabled = true;
                        }
                    }

                }
                // These three boxes are enabled for any direction value that reaches here,
                // including one outside the three handled names.
                isANCDevCheckBox.Enabled = true;
                isAANCDevCheckBox.Enabled = true;
                isInvFirTestDevCheckBox.Enabled = true;
                // Check boxes have just changed visibility or state, so the group boxes are laid
                // out again before the topology lists are filled.
                UpdateGroupboxesLocations();

                //Directly from the template device xml
                XmlNode areaListDefNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");

                //Add default for voice topology
                XmlNode devVocTopologyNode = devNode.SelectSingleNode("VOICE_COPP_TOPOLOGY");
                // The voice topology list is rebuilt only when the device XML has a
                // VOICE_COPP_TOPOLOGY node.
                if (devVocTopologyNode != null)
                {
                    XmlNode vCtopNode = null;
                    if (direction.Equals("TX"))
                    {
                        vCtopNode = areaListDefNode.SelectSingleNode("AREA[@name='VOICE_COPP_TX']");
                    }
                    else if (direction.Equals("RX"))
                    {
                        vCtopNode = areaListDefNode.SelectSingleNode("AREA[@name='VOICE_COPP_RX']");
                    }
                    else if (direction.Equals("AUXPGA"))
                    {
                        // AUXPGA reuses the RX voice area but keeps only its first child; the area
                        // is cloned so the definition XML itself is not trimmed.
                        XmlNode topoNodeString = areaListDefNode.SelectSingleNode("AREA[@name='VOICE_COPP_RX']");
                        if (topoNodeString != null)
                        {
                            vCtopNode = topoNodeString.Clone();

                            // Removing from the last index down to 1 keeps unvisited indices
                            // steady, for example 4 children lose indices 3, 2 and 1 and keep
                            // index 0.
                            for (int j = vCtopNode.ChildNodes.Count - 1; j > 0; j--)
                            {
                                vCtopNode.RemoveChild(vCtopNode.ChildNodes[j]);
                            }
                        }
                    }
                    // The chosen area becomes the current voice definition, and the device's
                    // topology ID is emptied until the user picks a topology.
                    m_curVocCOPPTopXmlDef = vCtopNode;
                    vocTopComboBox.Items.Clear();
                    vocTopComboBox.Items.Add(STR_SELECT_ONE);
                    vocTopComboBox.Text = STR_SELECT_ONE;
                    ((XmlElement)devVocTopologyNode).SetAttribute("ID", "");

                    // Only TOPOLOGY children become list items, after the STR_SELECT_ONE entry.
                    foreach (XmlElement ele in vCtopNode)
                    {
                        if (ele.Name == "TOPOLOGY")
                        {
                            vocTopComboBox.Items.Add(ele.Attributes["name"].Value);
                        }
                    }
                    vocTopComboBox.Enabled = true;
                }
                if (m_devDesignerVers == "4")
                {
                    XmlNode devTopolNode = devNode.SelectSingleNode("GATEWAY_TOPOLOGY");
                    if (devTopolNode == null)
                    { devTopolNode = m_glbgatewaytopNode.Clone(); }
                    devNode.AppendChild(devTopolNode);
                    // With a codec and loaded CDSP definitions the gateway list comes from
                    // TX_CDSP_AREA or RX_CDSP_AREA; otherwise the gateway ID is set to a fixed
                    // all-zero value.
                    if (!hasNoneCodec && m_devDsgnrCDSPXml != null)
                    {
                        XmlNode areaListCDSPDefNode = m_devDsgnrCDSPXml.SelectSingleNode("AREA_LIST");
                        XmlNode GatewayTopNode = null;

                        if (direction.Equals("TX"))
                        {
                            GatewayTopNode = areaListCDSPDefNode.SelectSingleNode("AREA[@name='TX_CDSP_AREA']");
                        }
                        else if (direction.Equals("RX"))
                        {
                            GatewayTopNode = areaListCDSPDefNode.SelectSingleNode("AREA[@name='RX_CDSP_AREA']");
                        }
                        else if (direction.Equals("AUXPGA"))
                        {
                            XmlNode gatewayAreaNode = areaListCDSPDefNode.SelectSingleNode("AREA[@name='RX_CDSP_AREA']");
                            if (gatewayAreaNode != null)
                            {
                                GatewayTopNode = gatewayAreaNode.Clone();

                                for (int j = GatewayTopNode.ChildNodes.Count - 1; j > 0; j--)
                                {
                                    GatewayTopNode.RemoveChild(GatewayTopNode.ChildNodes[j]);
                                }
                            }
                        }
                        // AUXPGA again uses a trimmed clone of the RX area, kept as the current
                        // gateway definition.
                        m_curGatewayTopXmlDef = GatewayTopNode;
                        Gateway_top_cmbox.Items.Clear();
                        Gateway_top_cmbox.Items.Add(STR_SELECT_ONE);
                        Gateway_top_cmbox.Text = STR_SELECT_ONE;

                        foreach (XmlElement ele in GatewayTopNode)
                        {
                            // Gateway names are added once each, since the area may list the same
                            // topology name more than once.
                            if (ele.Name == "TOPOLOGY" && !Gateway_top_cmbox.Items.Contains(ele.Attributes["name"].Value))
                                Gateway_top_cmbox.Items.Add(ele.Attributes["name"].Value);
                        }
                        Gateway_top_cmbox.Enabled = true;
                        gatewayTopIDLabel.Visible = true;
                        Gateway_top_cmbox.Visible = true;
                        label_GatewayTopID.Visible = true;
                    }
                    else
                    { ((XmlElement)devTopolNode).SetAttribute("ID", "0x00000000"); }
                }

                //Add default for audio topology
                XmlNode devAudCoppTopologyNode = devNode.SelectSingleNode("AUDIO_COPP_TOPOLOGY");
                // The audio topology is rebuilt only when the device's AUDIO_COPP_TOPOLOGY node
                // already has children.
                if (devAudCoppTopologyNode != null && devAudCoppTopologyNode.ChildNodes.Count != 0)
                {
                    XmlNode audioCoppTopNode = null;
                    if (direction.Equals("TX"))
                    {
                        audioCoppTopNode = areaListDefNode.SelectSingleNode("AREA[@name='AUDIO_COPP_TX']");
                    }
                    else if (direction.Equals("RX"))
                    {
                        audioCoppTopNode = areaListDefNode.SelectSingleNode("AREA[@name='AUDIO_COPP_RX']");
                    }
                    else if (direction.Equals("AUXPGA"))
                    {
                        XmlNode topoNodeString = areaListDefNode.SelectSingleNode("AREA[@name='AUDIO_COPP_RX']");
                        if (topoNodeString != null)
                        {
                            audioCoppTopNode = topoNodeString.Clone();

                            for (int j = audioCoppTopNode.ChildNodes.Count - 1; j > 0; j--)
                            {
                                audioCoppTopNode.RemoveChild(audioCoppTopNode.ChildNodes[j]);
                            }
                        }
                    }

                    // Kept as the current audio definition for both layouts below.
                    m_curAudCOPPTopXmlDef = audioCoppTopNode;

                    // Versions "2" and "4" hold one ITEM per application type, each with its own
                    // topology controls built by GenerateCtrlsForAudCoppTops.
                    if (m_devDesignerVers == "2" || m_devDesignerVers == "4")
                    {
                        string errMsg = "";
                        if (m_audCoppAppTypeItems == null)
                        {
                            m_audCoppAppTypeItems = new List<CoppAppTypeItemTag>();
                        }
                        // Removing the first child until none remain empties the node while
                        // keeping its attributes.
                        while (devAudCoppTopologyNode.ChildNodes.Count > 0)
                        {
                            devAudCoppTopologyNode.RemoveChild(devAudCoppTopologyNode.FirstChild);
                        }
                        m_audCoppAppTypeItems.Clear();
                        audioCoppTopology_groupBox.Enabled = true;

                        //add new COPP type
                        XmlNode indexListDefNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/INDEX_LIST");
                        // Each ApplicationType INDEX entry whose direction matches ignoring case,
                        // or is exactly "Both", becomes an ITEM with its appTypeID and an empty
                        // ID, paired with its name in a CoppAppTypeItemTag.
                        XmlNode appType = indexListDefNode.SelectSingleNode(ConverterUtils.GetXmlPath("INDEX", "name", "ApplicationType"));
                        foreach (XmlElement item in appType)
                        {
                            string itemID = item.Attributes["ID"].Value;
                            string itemName = item.Attributes["name"].Value;
                            string itemDirection = item.Attributes["direction"].Value;
                            if (itemDirection.ToUpper() == direction.ToUpper() || itemDirection == "Both")
                            {
                                XmlElement audCoppAppEle = devAudCoppTopologyNode.OwnerDocument.CreateElement("ITEM");
                                audCoppAppEle.SetAttribute("appTypeID", itemID);
                                audCoppAppEle.SetAttribute("ID", "");
                                CoppAppTypeItemTag coppAppTypeItem = new CoppAppTypeItemTag(itemName, audCoppAppEle);
                                m_audCoppAppTypeItems.Add(coppAppTypeItem);
                                devAudCoppTopologyNode.AppendChild(audCoppAppEle);
                            }
                        }
                        // Controls are generated and placed before any error collected in errMsg
                        // is shown.
                        GenerateCtrlsForAudCoppTops(ref errMsg);
                        UpdateTopInfoCtrlsPosition();
                        if (errMsg != "")
                        {
                            System.Windows.Forms.MessageBox.Show(errMsg, "Error!");
                        }
                    }
                    else
                    {
                        // Other versions use a single audio topology combo box, and every existing
                        // ITEM has its ID emptied.
                        audCoppTopComboBox.Items.Clear();
                        audCoppTopComboBox.Items.Add(STR_SELECT_ONE);
                        audCoppTopComboBox.Text = STR_SELECT_ONE;
                        foreach (XmlNode item in devAudCoppTopologyNode)
                        {
                            ((XmlElement)item).SetAttribute("ID", "");
                        }
                        foreach (XmlElement ele in audioCoppTopNode)
                        {
                            if (ele.Name == "TOPOLOGY")
                            {
                                audCoppTopComboBox.Items.Add(ele.Attributes["name"].Value);
                            }
                        }
                        audCoppTopComboBox.Enabled = true;
                        // added appType
                        XmlNode appTemplat = m_glbPrptyXml.SelectSingleNode("APPTYPES");
                        // When the global property XML has APPTYPES, the ITEM list is rebuilt from
                        // it; RemoveAll strips attributes as well as children, so paramID is read
                        // first and written back afterwards.
                        if (appTemplat != null)
                        {
                            string paramID = devAudCoppTopologyNode.Attributes["paramID"].Value;
                            devAudCoppTopologyNode.RemoveAll();
                            foreach (XmlNode child in appTemplat)
                            {
                                if (child.Attributes["direction"].Value == "Both" || string.Equals(child.Attributes["direction"].Value.ToUpper(), direction.ToUpper()))
                                {
                                    XmlElement itemEle = devAudCoppTopologyNode.OwnerDocument.CreateElement("ITEM");
                                    itemEle.SetAttribute("appTypeID", child.Attributes["ID"].Value);
                                    itemEle.SetAttribute("ID", "");
                                    devAudCoppTopologyNode.AppendChild(itemEle);
                                }
                            }
                            ((XmlElement)devAudCoppTopologyNode).SetAttribute("paramID", paramID);
                        }
                    }

                }
                // The AFE topology and the AV sync delay are set from the new direction after the
                // other topologies are in place.
                InitializeAfeCmnTopology(devNode, direction);
                UpdateAvSyncDelayWithSystemDefaultValue(direction, ref devNode);
            }
            else if (name == "ChannelConfig")
            {
                XmlNode channelTypeNode = devNode.SelectSingleNode("CHANNELTYPE");
                if (channelTypeNode != null)
                {
                    channelTypeGroupBox.Visible = true;
                    // The channel count is the hex value after the two-character prefix of the ID
                    // label, for example "0x02" gives 2.
                    int channelNum = int.Parse(idLabel.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    int chanIndex = 0;
                    // After this call the list holds exactly channelNum combo boxes, growing or
                    // trimming rows as needed.
                    DynamicBindingChannelTypes(channelNum);
                    XmlNode channelTypeListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/CHANNEL_TYPE_LIST");
                    for (int i = 0; i < m_ChanelTypeCmbBoxList.Count; i++)
                    {
                        // Only combo boxes with no selection get the channel type names appended,
                        // so a row that already has a choice keeps its items.
                        if (m_ChanelTypeCmbBoxList[i].SelectedIndex == -1)
                        {
                            foreach (XmlNode chanTypeItem in channelTypeListNode)
                            {
                                m_ChanelTypeCmbBoxList[i].Items.Add(chanTypeItem.Attributes["name"].Value);
                            }
                        }
                    }
                    // Each row up to the channel count shows its combo box, the ID label held in
                    // its Tag and its caption label.
                    foreach (System.Windows.Forms.ComboBox cmbBox in m_ChanelTypeCmbBoxList)
                    {
                        if (chanIndex < channelNum)
                        {
                            cmbBox.Visible = true;
                            cmbBox.Enabled = true;
                            ((System.Windows.Forms.Label)cmbBox.Tag).Visible = true;
                            m_ChanelTypeLabelList[chanIndex].Visible = true;
                            if (m_ChanelTypeCmbBoxList[chanIndex].Text == "")
                            {
                                // Setting SelectedIndex in code does not raise
                                // SelectionChangeCommitted, so the channel type handler does not
                                // run for this default.
                                m_ChanelTypeCmbBoxList[chanIndex].SelectedIndex = 0;
                            }
                        }
                        chanIndex++;
                    }
                    UpdateGroupboxesLocations();
                    // For an existing device, a channel count that differs from the snapshot asks
                    // the user first, since calibration data is lost.
                    if (!m_addingDevice && m_DeviceSnapshot.channels != m_ChannelConfigcmbBox.SelectedIndex)
                    {
                        WarningForm warningForm = new WarningForm("Channel type change will trigger the loss of existing calibration data,\nDo you want to proceed?",
                            "Channel type information change remove the existing Module in AudProcVoltbl adds new module, AUDIO_VOLUME_STEREO module will be added only in case channel type is stereo and the audio copp topology is RX_Stereo_None, otherwise AUDIO_VOLUME_MONO modules will be added",
                            "Proceed", "No");
                        // On proceed, each audio topology combo gets STR_SELECT_ONE inserted at
                        // the top and shown, and the device is marked ChannelAdded before
                        // returning.
                        if (System.Windows.Forms.DialogResult.OK == warningForm.ShowDialog())
                        {
                            if (m_devDesignerVers == "2" || m_devDesignerVers == "4")
                            {
                                foreach (System.Windows.Forms.ComboBox topCmbBox in m_audCoppTopologyCmbBoxList)
                                {
                                    topCmbBox.Items.Insert(0, STR_SELECT_ONE);
                                    topCmbBox.Text = STR_SELECT_ONE;
                                }
                            }
                            else
                            {
                                audCoppTopComboBox.Items.Insert(0, STR_SELECT_ONE);
                                audCoppTopComboBox.Text = STR_SELECT_ONE;
                            }
                            ((XmlElement)devNode).SetAttribute("ChannelAdded", "true");
                            return;
                        }
                        // On decline, the snapshot channel count is restored and the handler runs
                        // again to rebuild the rows; in that call the index matches the snapshot,
                        // so the warning is not shown again.
                        m_ChannelConfigcmbBox.SelectedIndex = m_DeviceSnapshot.channels;
                        TargetSpecificDevInfoComboBox_SelectionChangeCommitted(sender, e);
                        // The recursive call marks DEV_INFOS and the device as edited again, so
                        // the values saved on the outer pass are put back, and an attribute that
                        // was absent is removed.
                        if (editedInfosEle != null)
                        {
                            if (prevInfosEdited == "") editedInfosEle.RemoveAttribute("Edited"); else editedInfosEle.SetAttribute("Edited", prevInfosEdited);
                            if (prevDevEdited == "") ((XmlElement)devNode).RemoveAttribute("Edited"); else ((XmlElement)devNode).SetAttribute("Edited", prevDevEdited);
                        }
                    }
                }
            }
        }


        #endregion

        #region Channels

        /// <summary>
        /// Each row's combo box and caption label share one index across these two lists; the row's
        /// ID label is reachable through the combo box Tag.
        /// </summary>
        private List<System.Windows.Forms.ComboBox> m_ChanelTypeCmbBoxList;
        private List<System.Windows.Forms.Label> m_ChanelTypeLabelList;
        /// <summary>
        /// Grows or trims the rows of channel type controls; each row adds three controls to
        /// channelTypeGroupBox in the order combo box, caption label, ID label, placed 27 pixels
        /// below the previous row.
        /// </summary>
        private void DynamicBindingChannelTypes(int channelNum)
        {
            int tmpYLabel = 22;
            int tmpYCmbBox = 19;
            int tabIndex = 94;

            if (m_ChanelTypeCmbBoxList == null)
            {
                m_ChanelTypeCmbBoxList = new List<System.Windows.Forms.ComboBox>();
                m_ChanelTypeLabelList = new List<System.Windows.Forms.Label>();
            }

            // Trimming assumes the group box holds only these rows, three controls each, so for 4
            // rows cut to 2, controls 11 down to 6 and combo boxes 3 and 2 are removed.
            if (m_ChanelTypeCmbBoxList.Count > channelNum)
            {
                // Removing from the end keeps the lower indices valid during the loop.
                for (int i = channelTypeGroupBox.Controls.Count - 1; i >= channelNum * 3; i--)
                {
                    channelTypeGroupBox.Controls.RemoveAt(i);
                }
                for (int i = m_ChanelTypeCmbBoxList.Count - 1; i >= channelNum; i--)
                {
                    m_ChanelTypeCmbBoxList.RemoveAt(i);
                }

                // Only the combo box list is trimmed here; the caption label list keeps its
                // length, and callers index it only below the channel count.
                return;
            }

                // New rows start below the existing ones, for example 2 existing rows put the next
                // caption at y 76 and its combo box at y 73.
                tmpYLabel += m_ChanelTypeCmbBoxList.Count * 27;
                tmpYCmbBox += m_ChanelTypeCmbBoxList.Count * 27;

                // Rows are numbered from 1, so the names and the caption "Channel 3:" continue
                // from the existing count.
                for (int i = m_ChanelTypeCmbBoxList.Count + 1; i <= channelNum; i++)
                {
                    System.Windows.Forms.ComboBox cmbBox = new System.Windows.Forms.ComboBox();
                    System.Windows.Forms.Label shwChannelTypeIDLabel = new System.Windows.Forms.Label();
                    System.Windows.Forms.Label chanTypeLabel = new System.Windows.Forms.Label();

                    // chanTypeLabel
                    chanTypeLabel.AutoSize = true;
                    chanTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                    chanTypeLabel.Location = new System.Drawing.Point(14, tmpYLabel);
                    chanTypeLabel.Name = "chanTypeLabel" + i;
                    chanTypeLabel.Size = new System.Drawing.Size(68, 13);
                    chanTypeLabel.TabIndex = tabIndex;
                    chanTypeLabel.Text = "Channel " + i + ":";
                    // 
                    // cmbBox
                    // 
                    cmbBox.BackColor = System.Drawing.Color.White;
                    cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    // New combo boxes start disabled, and the ChannelConfig branch turns on the
                    // rows within the channel count.
                    cmbBox.Enabled = false;
                    cmbBox.FormattingEnabled = true;
                    cmbBox.Location = new System.Drawing.Point(176, tmpYCmbBox);
                    cmbBox.Name = "channelTypeComboBox" + i;
                    cmbBox.Size = new System.Drawing.Size(343, 21);
                    cmbBox.TabIndex = tabIndex + 1;
                    // The ID label is kept in the Tag so callers can reach it from the combo box
                    // alone.
                    cmbBox.Tag = shwChannelTypeIDLabel;

                    // shwChannelTypeIDLabel
                    shwChannelTypeIDLabel.AutoSize = true;
                    shwChannelTypeIDLabel.Location = new System.Drawing.Point(525, tmpYLabel);
                    shwChannelTypeIDLabel.Name = "channelTypeIDLable" + i;
                    shwChannelTypeIDLabel.Size = new System.Drawing.Size(18, 13);
                    shwChannelTypeIDLabel.TabIndex = tabIndex + 2;
                    shwChannelTypeIDLabel.Text = "ID";

                    // add
                    channelTypeGroupBox.Controls.Add(cmbBox);
                    channelTypeGroupBox.Controls.Add(chanTypeLabel);
                    channelTypeGroupBox.Controls.Add(shwChannelTypeIDLabel);
                    m_ChanelTypeCmbBoxList.Add(cmbBox);
                    m_ChanelTypeLabelList.Add(chanTypeLabel);

                    // The next row moves down 27 pixels, and the tab index advances by the three
                    // controls just added.
                    tmpYLabel += 27;
                    tmpYCmbBox += 27;
                    tabIndex += 3;
                }

                //add event
                foreach (System.Windows.Forms.ComboBox cmbBox in m_ChanelTypeCmbBoxList)
                {
                    cmbBox.SelectionChangeCommitted += new EventHandler(channelTypeComboBox_SelectionChangeCommitted);
                }
            }

        
        #endregion

        #region Set a new blank device
        /// <summary>
        /// add new data sets and its UI to the device list
        /// if a new device data set has been created, but the data is unavailable, for example, there is not direction, this device cannot be added correctly.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            // Starts a blank device: the current device's edits are committed first, and a failure
            // there stops the add.
            try
            {
                if (m_curDevTreeNode != null)
                {
                    // UpdateDevicePropertiesXml returns false when the current device cannot be
                    // saved, and in that case the new node is not created.
                    bool fullfill = UpdateDevicePropertiesXml();
                    if (!fullfill)
                    {
                        System.Windows.Forms.MessageBox.Show("Can not add a new device before the problem is solved.", "Warning!");
                        return;
                    }
                    //cancel highlight
                    m_curDevTreeNode.BackColor = deviceTreeView.BackColor;
                    // The previous node is drawn in the tree's own colors again, because blue on
                    // white marks only the unsaved node.
                    m_curDevTreeNode.ForeColor = deviceTreeView.ForeColor;
                }

                // The category is reset and the controls are cleared so no values from the
                // previous device carry over.
                devCategoryComboBox.SelectedIndex = 0;
                label_devCategoryID.Text = "";

                CleanControlValues();

                devCategoryComboBox.Enabled = true;

                // make a new tree node
                System.Windows.Forms.TreeNode devNode = deviceTreeView.Nodes[0].Nodes.Add("New_Device", "New_Device");

                //higlight
                devNode.BackColor = System.Drawing.Color.Blue;//Indicates that this node is not existed yet
                devNode.ForeColor = System.Drawing.Color.White;
                // The flag is set before SelectedNode changes, so it is in place when the tree's
                // selection change is processed.
                m_bypassDevNodeSelectFuntion = true;
                deviceTreeView.SelectedNode = devNode;

                // Creat a new node set
                XmlNode devXmlNode = m_devPrptyListXmlTemplat.Clone();
                ((XmlElement)devXmlNode).SetAttribute("ID", "");
                ((XmlElement)devXmlNode).SetAttribute("name", "");
                ((XmlElement)devXmlNode).SetAttribute("NewDevice", "true");
                // The new device XML, a template clone with empty ID and name and
                // NewDevice="true", is held in the tree node Tag and becomes the current device.
                devNode.Tag = devXmlNode;
                m_curDevTreeNode = devNode;

                // Existing channel rows are removed when the template has CHANNELTYPE, so the
                // first DynamicBindingChannelTypes call for this device starts at row one.
                XmlNode channelTypeNode = devXmlNode.SelectSingleNode("CHANNELTYPE");
                if (channelTypeNode != null)
                {
                    channelTypeGroupBox.Visible = true;
                    // The channel lists and their controls in the group box are cleared, so the
                    // next DynamicBindingChannelTypes call starts again from the first row.
                    if (m_ChanelTypeCmbBoxList != null && m_ChanelTypeCmbBoxList.Count > 0)
                    {
                        channelTypeGroupBox.Controls.Clear();
                        m_ChanelTypeCmbBoxList.Clear();
                        m_ChanelTypeLabelList.Clear();
                    }
                }
                else
                {
                    channelTypeGroupBox.Visible = false;
                }

                // Each feature check box is hidden when the template lacks its SUPPORT_ node; none
                // is shown again here when the node is present.
                XmlNode listenNode = devXmlNode.SelectSingleNode("SUPPORT_LISTEN");
                if (listenNode == null)
                {
                    lowPwrListenCheckBox.Visible = false;
                }

                XmlNode lsmTopoNode = devXmlNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                if (lsmTopoNode == null)
                {
                    highPwrListenCheckBox.Visible = false;
                }

                XmlNode lspbTopoNode = devXmlNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                XmlNode lspbTopoNodeRX = devXmlNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");
                if (lspbTopoNode == null || lspbTopoNodeRX == null)
                {
                    spkrFeedbackCheckBox.Visible = false;
                }

                // WDSP support starts unchecked with its XML ID set to "0".
                XmlNode supportWDSPNode = devXmlNode.SelectSingleNode("SUPPORT_WDSP");
                if (supportWDSPNode != null)
                {
                    if (!supportWDSPCheckbox.Enabled)
                    {
                        supportWDSPCheckbox.Enabled = true;
                    }
                    supportWDSPCheckbox.Checked = false;
                    // change the ID information
                    ((XmlElement)supportWDSPNode).SetAttribute("ID", "0"); // update current id value
                }
                // While this flag is set, later edits skip the Edited marking and the channel
                // change warning.
                m_addingDevice = true;
                deletButton.Enabled = true;
                if (hexRadioButton.Checked)
                {
                    devIDTextBox.Text = "0x";
                }

                UpdateGroupboxesLocations();

                devCategoryComboBox.Focus();
                devCategoryComboBox.SelectionChangeCommitted += new System.EventHandler(devCategoryComboBox_SelectionChangeCommitted);
                isGrpDevChckBx.Visible = false;
                isGrpDevChckBx.Checked = false;
                GroupEditBttn.Visible = false;
            }
            catch (Exception ex)
            {
                // Any exception during the add is logged with its stack trace and is not shown to
                // the user.
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name,
                ex.Message, ex.StackTrace);
            }
        }
               

        #endregion

        #region Slot Mask

        /// <summary>
        /// Tracks whether the slot mask text changed between entering and leaving the text box.
        /// </summary>
        private bool m_slotNumberIsChanged = false;
        /// <summary>
        /// TextChanged and Leave are attached only while the box has focus, so typing elsewhere
        /// does not set the flag.
        /// </summary>
        private void SlotMaskTextBox_Enter(object sender, EventArgs e)
        {
            System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
            textBox.TextChanged += new EventHandler(SlotMaskTextBox_TextChanged);
            textBox.Leave += new EventHandler(SlotMaskTextBox_Leave);
            m_slotNumberIsChanged = false;
        }

        private void SlotMaskTextBox_TextChanged(object sender, EventArgs e)
        {
            m_slotNumberIsChanged = true;
        }

        private void SlotMaskTextBox_Leave(object sender, EventArgs e)
        {
            System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
            // A new delegate for the same method and instance compares equal, so these removals
            // detach the handlers attached on Enter.
            textBox.TextChanged -= new EventHandler(SlotMaskTextBox_TextChanged);
            textBox.Leave -= new EventHandler(SlotMaskTextBox_Leave);
            // Leaving without a text change writes nothing.
            if (!m_slotNumberIsChanged)
            {
                return;
            }
            string TextStr = textBox.Text;
            string name = textBox.Name;
            System.Windows.Forms.Label idLabel = null;
            if (m_dic_trgtSpecDevInfoItem_idLabels.TryGetValue(name, out idLabel))
            {
                try
                {
                    //validation check
                    string strNew = TextStr;
                    UInt32 inputValue = 0;
                    // Only a lowercase "0x" prefix is read as hex; "0X10" goes to the decimal
                    // parse, fails and shows the error message.
                    if (TextStr.StartsWith("0x"))
                    {
                        strNew = TextStr.Substring(2);
                        inputValue = UInt32.Parse(strNew, System.Globalization.NumberStyles.HexNumber);

                    }
                    else
                    {
                        inputValue = UInt32.Parse(strNew);
                    }

                    string newValue = "";
                    // Zero is rejected here, and text beyond the UInt32 range throws during
                    // parsing and reaches the same message through the catch.
                    if (inputValue < 1 || inputValue > UInt32.MaxValue)
                    {
                        System.Windows.Forms.MessageBox.Show("Error: SlotMask value must be between 1 and 2^32-1.",
                            "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }
                    else
                    {
                        // X2 gives at least two hex digits, so 5 becomes "0x05" and 300 becomes
                        // "0x12C".
                        newValue = "0x" + string.Format("{0:X2}", inputValue);
                    }

                    // The ID label and the XML value get the normalized text, while the text box
                    // keeps what the user typed.
                    idLabel.Text = newValue;

                    XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;

                    XmlNode targetDevInfsNode = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                    if (targetDevInfsNode != null)
                    {
                        XmlNode devInfoNode = targetDevInfsNode.SelectSingleNode("DEV_INFO[@name='" + name + "']");
                        if (devInfoNode != null)
                        {
                            ((XmlElement)devInfoNode).SetAttribute("value", newValue);

                            // As with combo box items, an existing device gets its DEV_INFOS and
                            // device elements marked as edited.
                            if (!m_addingDevice) // update the data set
                            {
                                ((XmlElement)devInfoNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                                ((XmlElement)devNode).SetAttribute("Edited", "true");
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Error: SlotMask value must be between 1 and 2^32-1.",
                        "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
        }

        #endregion

        #region Device category and ID

        /// <summary>
        /// Handles a category choice: it clears the controls, records the category and its file
        /// type on the device, and loads that file type's definitions.
        /// </summary>
        private void devCategoryComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            CleanControlValues();
            XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
            string category = ((System.Windows.Forms.ComboBox)sender).Text;
            string categoryID = "";
            // An unknown category empties the ID label and both device attributes and stops.
            if (!m_devCategoryDic.TryGetValue(category, out categoryID))
            {
                label_devCategoryID.Text = "";
                ((XmlElement)devNode).SetAttribute("category", "");
                ((XmlElement)devNode).SetAttribute("fileTypeInfoID", "");
                return;
            }
            label_devCategoryID.Text = categoryID;
            // The device ID becomes editable, and in hex mode it is primed with "0x".
            devIDTextBox.ReadOnly = false;
            if (hexRadioButton.Checked)
            {
                devIDTextBox.Text = "0x";
            }
            cmnDevInfoGroupbox.Enabled = true;

            // The category ID selects a FILETYPEINFO definition, which becomes m_curDevDefXml for
            // every later handler.
            string fileTypeInfoID = GetFileTypeInfoIDBasedOnCategoryID(categoryID);
            m_curDevDefXml = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO[@ID='" + fileTypeInfoID + "']");
            // When no definition matches, m_curDevDefXml is left null and the category attributes
            // are not written.
            if (m_curDevDefXml == null)
            {
                System.Windows.Forms.MessageBox.Show("Cannot find definitions for filetypeInfoID: " + fileTypeInfoID,
                    "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            ((XmlElement)devNode).SetAttribute("category", category);
            ((XmlElement)devNode).SetAttribute("fileTypeInfoID", fileTypeInfoID);

            // Device types are rebuilt from the DEVICEINFOTYPE children of SPECIFIC_DEVINFO, after
            // a STR_SELECT_ONE entry.
            devTypeComboBox.Items.Clear();
            XmlNode specDevInfoNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/SPECIFIC_DEVINFO");
            if (specDevInfoNode == null)
            {
                System.Windows.Forms.MessageBox.Show("Cannot find device type definitions for this device.",
                    "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            devTypeComboBox.Items.Add(STR_SELECT_ONE);
            devTypeComboBox.Text = STR_SELECT_ONE;
            foreach (XmlNode devInfoType in specDevInfoNode)
            {
                if (devInfoType.Name == "DEVICEINFOTYPE")
                {
                    devTypeComboBox.Items.Add(devInfoType.Attributes["name"].Value);
                }
            }
            // Channel rows are hidden until a ChannelConfig choice shows them again.
            channelTypeGroupBox.Visible = false;

            XmlNode channelTypeListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/CHANNEL_TYPE_LIST");
            XmlNode channelTypeNode = devNode.SelectSingleNode("CHANNELTYPE");
            // Existing channel combo boxes are refilled with the new category's channel types, and
            // clearing their items also drops any selection.
            if (channelTypeNode != null && channelTypeListNode != null && m_ChanelTypeCmbBoxList != null)
            {
                for (int i = 0; i < m_ChanelTypeCmbBoxList.Count; i++)
                {
                    m_ChanelTypeCmbBoxList[i].Items.Clear();
                    foreach (XmlNode chanTypeItem in channelTypeListNode)
                    {
                        m_ChanelTypeCmbBoxList[i].Items.Add(chanTypeItem.Attributes["name"].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every text change, normalizing the typed ID to "0x" with 8 hex digits and
        /// writing it to the device only when no other live device uses it.
        /// </summary>
        private void devIDTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_curDevTreeNode != null)
            {
                XmlNode devNode = (XmlNode)m_curDevTreeNode.Tag;
                string oldID = devNode.Attributes["ID"].Value;
                string newID = devIDTextBox.Text;
                uint oldValue = 0;
                uint newValue = 0;
                try
                {
                    // When both IDs convert and are equal in value, nothing changes; a conversion
                    // failure, such as an empty ID, falls through to the checks below.
                    oldValue = ConverterUtils.ConvertIDStrToUInt32(oldID);
                    newValue = ConverterUtils.ConvertIDStrToUInt32(newID);
                    if (oldValue == newValue)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                if (oldID != newID)
                {
                    try
                    {
                        uint inputValue = 0;
                        string strNew = "";
                        bool isParsed = false;
                        // A bare "0x" or "0X" is left unparsed, so typing only the prefix writes
                        // nothing and shows no error.
                        if (newID.StartsWith("0x") || newID.StartsWith("0X"))
                        {
                            if (newID.Length > 2)
                            {
                                strNew = newID.Substring(2);
                                inputValue = uint.Parse(strNew, System.Globalization.NumberStyles.HexNumber);
                                isParsed = true;
                            }
                        }
                        else
                        {
                            // Text without a prefix is read as decimal; empty or non-digit text
                            // throws and shows the invalid ID error.
                            inputValue = uint.Parse(newID);
                            isParsed = true;
                        }
                        if (isParsed)
                        {
                            // For example "255" and "0xff" both become "0x000000FF", the form
                            // compared against other devices.
                            strNew = "0x" + string.Format("{0:X8}", inputValue);
                            bool isInUse = false;
                            // Devices marked DelDevice are skipped, so a deleted device's ID can
                            // be reused.
                            foreach (XmlNode otherDev in m_devPrptyListXml)
                            {
                                if (otherDev.Attributes["DelDevice"] == null && otherDev.Attributes["ID"].Value == strNew)
                                {
                                    isInUse = true;
                                    break;
                                }
                            }
                            // A clash empties the device's ID attribute and shows the error beside
                            // the text box, so the device holds no ID until a free one is typed.
                            if (isInUse)
                            {
                                ((XmlElement)devNode).SetAttribute("ID", "");
                                string errMsg = "This device ID is already in use by another device. Please try another one.";
                                m_errorProvider.SetError(devIDTextBox, errMsg);
                            }
                            else
                            {
                                ((XmlElement)devNode).SetAttribute("ID", strNew);
                                m_errorProvider.SetError(devIDTextBox, "");
                                // Only edits to an existing device set the ID change flag.
                                if (!m_addingDevice)
                                {
                                    isDeviceIDTextChanged = true;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A parse failure leaves the ID attribute unchanged, shows the error and
                        // returns focus to the text box.
                        m_errorProvider.SetError(devIDTextBox, "Invalid Device ID!");
                        devIDTextBox.Focus();
                    }
                }
            }
        }

        #endregion
    }
}

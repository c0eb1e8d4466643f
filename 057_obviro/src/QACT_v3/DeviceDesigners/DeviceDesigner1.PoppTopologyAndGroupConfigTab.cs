/*
 * Fills and edits the device designer's WinForms controls from XML held in fields: global
 * properties (APPTYPES, AUD_STREAM_TOPOLOGY), designer definitions (topology areas and TDM lists)
 * and optional codec properties. Reference app types and POPP topology comboboxes are rebuilt from
 * that XML, and default AV sync delays are written back as ITEM elements, one for each checked
 * sample rate. Device editing is two-step: DeviceEdit_bt_Click records the current values in
 * m_DeviceSnapshot, and devIDTextBox_Leave compares against that snapshot before it accepts a new
 * device ID. VerifyWarning sets a flag that the Shown handler reads, and the group TDM tab builds
 * its ID-to-name lookups the first time it is initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Media;
using System.Xml;

using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib;
using System.Linq;

namespace QACT_v3.DeviceDesigners
{
    /// <summary>
    /// QACT Device Designer derived class
    /// </summary>
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region Private Methods

        /// <summary>
        /// Rebuilds configReferenceComboBox with a placeholder first, then the names of APPTYPES
        /// children that are not deleted, do not themselves carry ReferenceAppType, and whose
        /// direction equals the direction combobox text. It expects m_glbPrptyXml to contain an
        /// APPTYPES node made up only of elements.
        /// </summary>
        private void InitializeReferenceAppType()
        {
            this.configReferenceComboBox.Items.Clear();
            configReferenceComboBox.Items.Add(STR_SELECT_ONE);
            XmlElement appNodes = (XmlElement)m_glbPrptyXml.SelectSingleNode("APPTYPES");
            for (int idx = 0; idx < appNodes.ChildNodes.Count; ++idx)
            {
                XmlElement childNode = (XmlElement)appNodes.ChildNodes[idx];
                bool configDeleted = false;
                // The Deleted check is an exact, case-sensitive match, so only the value "true"
                // hides an app type.
                if (childNode.Attributes["Deleted"] != null && string.Equals(childNode.Attributes["Deleted"].Value, "true"))
                {
                    configDeleted = true;
                }
                // An app type that already references another one cannot be offered as a
                // reference. The direction attribute is read only for entries that pass the first
                // two tests, and it is compared exactly with the combobox text.
                if (!configDeleted && childNode.HasAttribute("ReferenceAppType") == false && string.Equals(childNode.Attributes["direction"].Value, this.configDirectionComboBox.Text))
                {
                    configReferenceComboBox.Items.Add(childNode.Attributes["name"].Value);
                }
            }
            // A count of one means only the placeholder was added. In that case the combobox is
            // disabled and the placeholder text becomes "No reference".
            if (configReferenceComboBox.Items.Count == 1)
            {
                this.configReferenceComboBox.Enabled = false;
                configReferenceComboBox.Items[0] = "No reference";
            }
            else
            {
                this.configReferenceComboBox.Enabled = true;
            }
            // Index 0 is selected in both branches, so the placeholder or "No reference" is always
            // what the user sees first.
            configReferenceComboBox.SelectedIndex = 0;
        }
        #endregion
        #region Application Types Setup

        /// <summary>
        /// Refreshing here keeps the reference list filtered by whichever direction is now chosen.
        /// </summary>
        private void configDirectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeReferenceAppType();
        }

        /// <summary>
        /// Fills comboBox with topologies from the AUDIO_POPP_TX area, the AUDIO_POPP_RX area, or
        /// both, chosen by the item's third subitem ("Tx", "Rx" or "Both"). Each entry gets the
        /// item's second subitem as its direction. The method remembers the position of the entry
        /// whose converted ID equals the ID on the combobox's PoppElement. That position counts
        /// only the entries added here, so it matches the combobox index when the combobox starts
        /// empty.
        /// </summary>
        private void SetupPoppTopologyCombobox(ListViewItem item, string id, AudioPoppTopologyCombobox comboBox)
        {

            int index = -1;
            int rx_sel_index = 0;
            int tx_sel_index = 0;
            int count = 0;
            string direction = item.SubItems[1].Text;
            string topologyIdStr = comboBox.PoppElement.GetAttribute("ID");
            // The current topology ID is converted once so that each candidate can be compared as
            // a uint, not as raw text.
            uint topologyIdDigit = ConverterUtils.ConvertIDStrToUInt32(topologyIdStr);


            //TX or Both assume Both includes Tx Topologies
            if (string.Equals(item.SubItems[2].Text, "Tx") ||
                string.Equals(item.SubItems[2].Text, "Both"))
            {
                string TX = "AUDIO_POPP_TX";
                XmlElement txNode = GetAudioPoppTopologyArea(TX);
                tx_sel_index = 0;
                // The loop counter only walks the area's children; selection is tracked through
                // count and index instead.
                for (; tx_sel_index < txNode.ChildNodes.Count; tx_sel_index++)
                {
                    XmlElement childNode = (XmlElement)txNode.ChildNodes[tx_sel_index];
                    string txName = childNode.GetAttribute("name");
                    string txIdStr = childNode.GetAttribute("ID");
                    AudioPoppTopologyComboboxItem cbItem = new AudioPoppTopologyComboboxItem(txName, direction, txIdStr);
                    comboBox.Items.Add(cbItem);
                    // If several TX entries convert to the same ID, the last one wins because
                    // index is overwritten.
                    if (ConverterUtils.ConvertIDStrToUInt32(txIdStr) == topologyIdDigit)
                    {
                        index = count;
                    }
                    count++;
                }
            }

            //RX or Both assume Both includes Tx Topologies
            if (string.Equals(item.SubItems[2].Text, "Rx") ||
                string.Equals(item.SubItems[2].Text, "Both"))
            {
                string RX = "AUDIO_POPP_RX";

                XmlElement rxNode = GetAudioPoppTopologyArea(RX);
                rx_sel_index = 0;
                for (; rx_sel_index < rxNode.ChildNodes.Count; rx_sel_index++)
                {
                    XmlElement childNode = (XmlElement)rxNode.ChildNodes[rx_sel_index];
                    string rxName = childNode.GetAttribute("name");
                    string rxIdStr = childNode.GetAttribute("ID");

                    //skip if this ID already exists in comboBox (i.e skip duplicated topologies in Rx case)
                    bool duplicated = false;
                    // Duplicates are filtered only in the "Both" case, where TX entries are
                    // already in the combobox. In the "Rx" case every RX child is added.
                    if (string.Equals(item.SubItems[2].Text, "Both"))
                    {
                        // This foreach casts every item, so the combobox must hold only
                        // AudioPoppTopologyComboboxItem objects.
                        foreach (AudioPoppTopologyComboboxItem cbItem in comboBox.Items)
                        {
                            // The duplicate test compares raw ID strings, unlike the match test,
                            // which compares converted numbers.
                            if (cbItem.TopologyId == rxIdStr)
                            {
                                duplicated = true;
                                break;
                            }
                        }
                    }
                    if (!duplicated)
                    {
                        AudioPoppTopologyComboboxItem cbItem = new AudioPoppTopologyComboboxItem(rxName, direction, rxIdStr);
                        comboBox.Items.Add(cbItem);
                        if (ConverterUtils.ConvertIDStrToUInt32(rxIdStr) == topologyIdDigit)
                        {
                            index = count;
                        }
                        // count advances only for entries actually added, so a skipped duplicate
                        // does not shift later positions.
                        count++;
                    }
                }
            }
            // When no entry matched, an entry whose name and ID are both the raw ID string is
            // appended and selected. A message naming the app type from the first subitem then
            // asks the user to correct it.
            if (index == -1)
            {
                //no topology match, set the plain id as the selected item
                AudioPoppTopologyComboboxItem cbItem = new AudioPoppTopologyComboboxItem(topologyIdStr, direction, topologyIdStr);
                comboBox.Items.Add(cbItem);
                comboBox.SelectedItem = cbItem;
                MessageBox.Show("AppType " + item.SubItems[0].Text + " contains unknown topology ID: " + topologyIdStr + ". Please fix it.");
            }
            else
            {
                // Selects the matching entry by the position computed in the loops above.
                comboBox.SetComboboxSelection(index);
            }
        }

        /// <summary>
        /// Returns the AREA element whose name attribute equals name, building the XPath by quoting
        /// name inside single quotes. The callers read ChildNodes on the result straight away, so
        /// the AUDIO_POPP_TX and AUDIO_POPP_RX areas must exist in the definitions.
        /// </summary>
        private XmlElement GetAudioPoppTopologyArea(string name)
        {
            XmlElement area = (XmlElement)m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/AREA_LIST/AREA[@name='" + name + "']");
            return area;
        }

        /// <summary>
        /// Validates the Selected Application Types.
        /// </summary>
        /// <returns>Returns true if all the selected Application Types are valid, or else
        /// returns false
        /// </returns>
        private bool VerifyOneValidPoppSelected()
        {
            // Both branches set status to true, so any call that does not throw returns true. The
            // remaining work is attribute cleanup.
            bool status = false;
            {
                if (m_configListView.Items.Count == 0)
                {
                    status = true;
                }
                else
                {
                    status = true;
                }
            }
            if (m_glbPrptyXml != null)
            {
                XmlNode appTypes = m_glbPrptyXml.SelectSingleNode("AUD_STREAM_TOPOLOGY");
                if (appTypes != null)
                {
                    // For every AUD_STREAM_TOPOLOGY child marked with ReferenceAppTypeCorrection,
                    // both that marker and ReferenceAppType are removed. Only attributes change,
                    // so the child list being iterated stays intact.
                    foreach (XmlElement appType in appTypes)
                    {
                        if (appType.HasAttribute("ReferenceAppTypeCorrection"))
                        {
                            appType.RemoveAttribute("ReferenceAppType");
                            appType.RemoveAttribute("ReferenceAppTypeCorrection");
                        }
                    }
                }
            }
            return status;
        }


        /// <summary>
        /// Writes default AV sync delays into the device's AV_SYNC_DELAY node. The direction comes
        /// from the DirectionMask entry under the DeviceType DEV_INFO: "0x00000002" becomes TX,
        /// "0x00000001" becomes RX, and anything else leaves it empty. Unlike the overload that
        /// takes a direction, this one does not refresh the sample-rate controls afterwards.
        /// </summary>
        private void UpdateAvSyncDelayXmlWithSystemDefaultValue(ref XmlNode devInfoNode)
        {
            string codec_type = "";
            if (m_codecPrptyXml != null)
            {
                // codec_type stays empty when there is no codec property XML; otherwise Codec_Info
                // must be present.
                codec_type = m_codecPrptyXml.Attributes["Codec_Info"].Value;
            }
            string category = devInfoNode.Attributes["category"].Value;
            string direction = "";
            XmlNode devInfosNode = devInfoNode.SelectSingleNode("DEV_INFOS");
            if (devInfosNode != null)
            {
                XmlNode dev_info_node = devInfosNode.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "DeviceType"));
                if (dev_info_node != null)
                {
                    // DirectionMask is searched relative to the DeviceType node, not beside it
                    // under DEV_INFOS.
                    XmlNode directionNode = dev_info_node.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "DirectionMask"));
                    if (directionNode != null && directionNode.Attributes["value"] != null)
                    {
                        // Matching is exact on the string, so a value such as "0x00000003" leaves
                        // direction empty.
                        if (directionNode.Attributes["value"].Value == "0x00000002")
                        {
                            direction = "TX";
                        }
                        else if (directionNode.Attributes["value"].Value == "0x00000001")
                        {
                            direction = "RX";
                        }
                    }
                    // AV_SYNC_DELAY is read from the device node itself, and only once a
                    // DeviceType entry has been found.
                    XmlNode av_sync_node = devInfoNode.SelectSingleNode("AV_SYNC_DELAY");
                    if (av_sync_node != null)
                    {
                        string paramID = av_sync_node.Attributes["paramID"].Value;
                        foreach (CheckBox checkBox in m_sampleRateCheckBoxList)
                        {
                            if (checkBox.Checked)
                            {
                                // Each checkbox text must begin with a decimal rate followed by an
                                // underscore. For example, "48000_..." parses to 48000, which is
                                // formatted as "0x0000BB80". Text without an underscore makes
                                // Substring throw.
                                string sampleRateHexStr = "0x" + Int32.Parse(checkBox.Text.Substring(0, checkBox.Text.IndexOf("_"))).ToString("X8");

                                string delayHexStr = "0x" + DefaultCalDataProcessor.GetAvSyncDelayDefaultData(paramID, category, sampleRateHexStr, direction, codec_type).ToString("X8");

                                // An existing ITEM for this rate has its delay overwritten;
                                // otherwise a new ITEM is appended. ITEMs for unchecked rates are
                                // left untouched.
                                XmlNode item_node = av_sync_node.SelectSingleNode(ConverterUtils.GetXmlPath("ITEM", "SampleRateInHz", sampleRateHexStr));
                                if (item_node != null)
                                {
                                    ((XmlElement)item_node).SetAttribute("DelayInMicroSec", delayHexStr);
                                }
                                else
                                {
                                    // The element is created from the node's own document so that
                                    // AppendChild accepts it.
                                    XmlElement child_node = av_sync_node.OwnerDocument.CreateElement("ITEM");
                                    child_node.SetAttribute("SampleRateInHz", sampleRateHexStr);
                                    child_node.SetAttribute("DelayInMicroSec", delayHexStr);

                                    av_sync_node.AppendChild(child_node);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same work as the direction-deriving overload, but the caller supplies the
        /// direction. After the ITEMs are written, it refreshes the sample-rate delay controls. The
        /// DeviceType DEV_INFO entry is required here only as a gate.
        /// </summary>
        private void UpdateAvSyncDelayWithSystemDefaultValue(string direction, ref XmlNode devInfoNode)
        {
            string codec_type = "";
            if (m_codecPrptyXml != null)
            {
                codec_type = m_codecPrptyXml.Attributes["Codec_Info"].Value;
            }
            string category = devInfoNode.Attributes["category"].Value;
            XmlNode devInfosNode = devInfoNode.SelectSingleNode("DEV_INFOS");
            if (devInfosNode != null)
            {
                XmlNode dev_info_node = devInfosNode.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "DeviceType"));
                if (dev_info_node != null)
                {
                    XmlNode av_sync_node = devInfoNode.SelectSingleNode("AV_SYNC_DELAY");
                    if (av_sync_node != null)
                    {
                        string paramID = av_sync_node.Attributes["paramID"].Value;
                        foreach (CheckBox checkBox in m_sampleRateCheckBoxList)
                        {
                            if (checkBox.Checked)
                            {
                                string sampleRateHexStr = "0x" + Int32.Parse(checkBox.Text.Substring(0, checkBox.Text.IndexOf("_"))).ToString("X8");

                                string delayHexStr = "0x" + DefaultCalDataProcessor.GetAvSyncDelayDefaultData(paramID, category, sampleRateHexStr, direction, codec_type).ToString("X8");

                                XmlNode item_node = av_sync_node.SelectSingleNode(ConverterUtils.GetXmlPath("ITEM", "SampleRateInHz", sampleRateHexStr));
                                if (item_node != null)
                                {
                                    ((XmlElement)item_node).SetAttribute("DelayInMicroSec", delayHexStr);
                                }
                                else
                                {
                                    XmlElement child_node = av_sync_node.OwnerDocument.CreateElement("ITEM");
                                    child_node.SetAttribute("SampleRateInHz", sampleRateHexStr);
                                    child_node.SetAttribute("DelayInMicroSec", delayHexStr);

                                    av_sync_node.AppendChild(child_node);
                                }
                            }
                        }
                        // The refresh runs once, after every checked rate has been written, and
                        // only when an AV_SYNC_DELAY node exists.
                        UpdateAVSyncDelayCtrlsForSampleRate(devInfoNode);
                    }
                }
            }
        }

        /// <summary>
        /// When the designer is not read-only, this disables the edit button, returns early for
        /// devices flagged NewDevice, enables the device controls and records the checked sample
        /// rates. In every case that does not return early, it then copies the current control
        /// values into m_DeviceSnapshot, which devIDTextBox_Leave uses as its baseline.
        /// </summary>
        private void DeviceEdit_bt_Click(object sender, EventArgs e)
        {
            if (!m_isReadOnly)
            {
                DeviceEdit_bt.Enabled = false;
                XmlNode devInfoNode = (XmlNode)m_curDevTreeNode.Tag;
                // A NewDevice device returns before the snapshot is taken, and the edit button
                // stays disabled.
                if (devInfoNode != null && devInfoNode.Attributes["NewDevice"] != null)
                {
                    return;
                }

                XmlNode devsNode = null;
                string direction = "";
                GetDirectionMask(devInfoNode, ref devsNode, ref direction);
                // The listen checkboxes are enabled only for a direction mask of "0x00000002", the
                // value the AV sync helpers treat as TX.
                if (devsNode.Attributes["value"].Value == "0x00000002")
                {
                    this.lowPwrListenCheckBox.Enabled = true;
                    highPwrListenCheckBox.Enabled = true;
                }
                isAANCDevCheckBox.Enabled = true;
                isANCDevCheckBox.Enabled = true;
                isInvFirTestDevCheckBox.Enabled = true;
                devIDTextBox.Enabled = true;
                devIDTextBox.ReadOnly = false;
                spkrFeedbackCheckBox.Enabled = true;
                m_ChannelConfigcmbBox.Enabled = true;
                for (int index = 0; index < m_sampleRateCheckBoxList.Count; index++)
                {
                    m_sampleRateCheckBoxList[index].Enabled = true;
                    if (m_sampleRateCheckBoxList[index].Checked)
                    {
                        // The snapshot keeps the full checkbox texts of the checked rates as they
                        // stood when editing began.
                        m_DeviceSnapshot.samplerates.Add(m_sampleRateCheckBoxList[index].Text);
                    }
                }
                for (int index = 0; index < m_ChanelTypeCmbBoxList.Count; index++)
                    m_ChanelTypeCmbBoxList[index].Enabled = true;

                m_ChannelConfigcmbBox.Enabled = true;
            }
            // The device ID is stored as a converted uint so that later edits are compared by
            // value, not by text.
            m_DeviceSnapshot.devID = ConverterUtils.ConvertIDStrToUInt32(devIDTextBox.Text);
            m_DeviceSnapshot.channels = m_ChannelConfigcmbBox.SelectedIndex;
            m_DeviceSnapshot.isaanc = isAANCDevCheckBox.Checked;
            m_DeviceSnapshot.isanc = isANCDevCheckBox.Checked;
            m_DeviceSnapshot.islisten = lowPwrListenCheckBox.Checked;
            m_DeviceSnapshot.isHPlisten = highPwrListenCheckBox.Checked;
            m_DeviceSnapshot.isspkrprot = spkrFeedbackCheckBox.Checked;
            m_DeviceSnapshot.isInvFirTest = isInvFirTestDevCheckBox.Checked;
        }

        /// <summary>
        /// Acts only while an existing device is being edited: the edit button is disabled, the ID
        /// box is writable and the text has changed. If the converted ID differs from the snapshot
        /// and no device is being added, the user must confirm. Any exception, including a
        /// conversion failure, shows an error and returns focus to the ID box.
        /// </summary>
        private void devIDTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                if (m_curDevTreeNode != null && !DeviceEdit_bt.Enabled && !devIDTextBox.ReadOnly && isDeviceIDTextChanged == true)
                {
                    XmlNode devInfoNode = (XmlNode)m_curDevTreeNode.Tag;
                    if (devInfoNode.Attributes["NewDevice"] != null)
                    {
                        return;
                    }

                    // The original ID is kept as a decimal string, so 0x10 is stored as "16".
                    var orgdevidstr = m_DeviceSnapshot.devID.ToString();
                    string devIDText = devIDTextBox.Text;
                    // isDeviceIDTextChanged is cleared only inside this branch. If the value is
                    // unchanged, the flag stays set.
                    if (m_DeviceSnapshot.devID != ConverterUtils.ConvertIDStrToUInt32(devIDText) && m_addingDevice == false) //if id is changed
                    {
                        WarningForm warningFrm = new WarningForm("Changing the Device ID field of existing device will break the depedencies if any,\nDo you want to proceed?", "Devide ID could be mapped in other than acdb layers(eg.. Apps layers use ACDB device ids mapped to internal device ids), altering exising device id will break those depedencies", "Proceed", "No");
                        if (DialogResult.OK == warningFrm.ShowDialog())
                        {
                            ((XmlElement)devInfoNode).SetAttribute("IDEdited", orgdevidstr.ToString());//update original ID to be updated in to the files at json2acdb

                            XmlNode wdsp = devInfoNode.SelectSingleNode("SUPPORT_WDSP");
                            if (wdsp != null) //2.0=>2.1, wdsp device 
                            {
                                var newid = ConverterUtils.ConvertIDStrToUInt32(devIDText);
                                var oldid = m_DeviceSnapshot.devID;
                                string name;
                                byte[] sgtinfo;
                                // The WDSP maps are rekeyed only when both the name and the
                                // segment-info maps hold the old ID. Dictionary.Add throws if the
                                // new ID is already a key, or if the old ID was already recorded
                                // as changed, and that exception reaches the catch below.
                                if (m_wdspDev_ID_name != null && m_wdspDev_ID_name.ContainsKey(oldid)
                                    && m_wdspDev_ID_name.TryGetValue(oldid, out name)
                                    && m_wdspDev_ID_ucSgtInfo.TryGetValue(oldid, out sgtinfo))
                                {
                                    m_wdspDev_ID_name.Remove(oldid);
                                    m_wdspDev_ID_ucSgtInfo.Remove(oldid);
                                    m_wdspDev_ID_name.Add(newid, name);
                                    m_wdspDev_ID_ucSgtInfo.Add(newid, sgtinfo);

                                    m_wdspDev_ID_changed.Add(oldid, newid); //this record is for newly added wdsp devices which has not been saved as old version yet
                                }
                            }
                        }
                        else
                        {
                            //If the user doesn't intend to change the ID, we must restore the textbox text. old_id will be kept at json2acdb
                            if (hexRadioButton.Checked)
                            {
                                // Hex mode restores eight-digit form, so 16 becomes "0x00000010".
                                devIDTextBox.Text = "0x" + m_DeviceSnapshot.devID.ToString("X8");
                            }
                            else
                            {
                                devIDTextBox.Text = m_DeviceSnapshot.devID.ToString();
                            }
                        }
                        // The flag is cleared whether the user proceeded or declined, so leaving
                        // the box again does not prompt twice.
                        isDeviceIDTextChanged = false;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid value for: Device ID", "Error!!!");
                devIDTextBox.Focus();
                return;
            }
        }

        /// <summary>
        /// Wired to the device-limit dialog in the Shown handler; it stores the dialog's "don't
        /// show" choice.
        /// </summary>
        void warningMesg_RaiseDontShowWarningMessage(bool value)
        {
            m_disableWarningMessages = value;
        }
        #endregion

        #region WarningType Handler
        /// <summary>
        /// Only DEVICE_DESIGNER_DEVICE_CHECK_5_0_X sets the flag, and other warning types are
        /// ignored. The flag is read when the form is shown.
        /// </summary>
        public override void VerifyWarning(WarningType warningType)
        {
            if (warningType == WarningType.DEVICE_DESIGNER_DEVICE_CHECK_5_0_X)
            {
                m_check5xDevDesignerDataCount = true;
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// When the 5.0.x check flag is set, warns if the first tree root has more than 100 child
        /// devices or there are more than 100 device pairs. For example, 101 devices with 20 pairs
        /// triggers the warning, while exactly 100 of each does not.
        /// </summary>
        private void DeviceDesigner1_Shown(object sender, EventArgs e)
        {
            if (m_check5xDevDesignerDataCount == true)
            {
                int nLimitDevices = 100;

                // Check the count as long as the user is still in Visual Mode
                if (deviceTreeView.Nodes.Count > 0 && m_devPairList != null)
                {
                    // The comparisons use the literal 100; nLimitDevices only feeds the message
                    // text.
                    if ((deviceTreeView.Nodes[0].Nodes.Count > 100) || (m_devPairList.Count > 100))
                    {
                        string strMsg = String.Format("We recommend cleaning up unused devices and device pair profiles to avoid stability issues. It has been determined that you have {0} devices and {1} device pairs. This is more than our {2} device or device pairs recommendation.", deviceTreeView.Nodes[0].Nodes.Count, m_devPairList.Count, nLimitDevices);
                        WarningForm_DeviceLimit warningMesg = new WarningForm_DeviceLimit(strMsg);
                        warningMesg.RaiseDontShowWarningMessage += new RaiseDontShowWarningMessageDelegate(
                                                                warningMesg_RaiseDontShowWarningMessage);
                        warningMesg.ShowDialog();
                    }
                }
            }
        }

        private void DeviceDesigner1_HelpRequested(object sender, HelpEventArgs e)
        {
            String action = "DeviceDesigner";
            // Opens the shared help window with the "DeviceDesigner" action.
            obviro.mm.avt.HelpWindowUtilsNS.HelpWindowUtils.GetInstance().ShowHelpWindow(action);
        }

        /// <summary>
        /// Empties and disables the group-name, channel-mode, sample-rate, port and bit-width
        /// controls and blanks their ID labels, leaving the tab ready to be filled by selection.
        /// </summary>
        private void ResetGroupDevConfigControls()
        {
            grpNametxtBx.Clear();
            channelModeCmbBx.Items.Clear();
            sampleRateCmbBx.Items.Clear();
            portID0CmbBx.Items.Clear();
            portID1CmbBx.Items.Clear();
            portID2CmbBx.Items.Clear();
            portID3CmbBx.Items.Clear();
            portID4CmbBx.Items.Clear();
            portID5CmbBx.Items.Clear();
            portID6CmbBx.Items.Clear();
            portID7CmbBx.Items.Clear();
            grpDevConfigBitwidthCmbBx.Items.Clear();
            channelModeCmbBx.Enabled = false;
            sampleRateCmbBx.Enabled = false;
            portID0CmbBx.Enabled = false;
            portID1CmbBx.Enabled = false;
            portID2CmbBx.Enabled = false;
            portID3CmbBx.Enabled = false;
            portID4CmbBx.Enabled = false;
            portID5CmbBx.Enabled = false;
            portID6CmbBx.Enabled = false;
            portID7CmbBx.Enabled = false;
            grpDevConfigBitwidthCmbBx.Enabled = false;
            grpNameIDLbl1.Text = "";
            portID0IDLbl.Text = "";
            portID1IDLbl.Text = "";
            portID2IDLbl.Text = "";
            portID3IDLbl.Text = "";
            portID4IDLbl.Text = "";
            portID5IDLbl.Text = "";
            portID6IDLbl.Text = "";
            portID7IDLbl.Text = "";
            grpDevConfigBitwidthIDLbl.Text = "";
        }

        /// <summary>
        /// Builds the group TDM tab only while its tree is empty, so the lookups and combobox items
        /// are created once. Each list from the definitions becomes a dictionary from ID to name,
        /// and each name is added to its combobox in the same order. Dictionary.Add throws on a
        /// repeated ID in every list except slot width, which skips duplicates.
        /// </summary>
        private void InitializeGroupTDMDeviceConfigTab()
        {
            if (grpDevConfigTreeView.Nodes.Count == 0)
            {
                m_grpDevConfigInit = true;
                ResetGroupDevConfigControls();

                //construct channel modes dictionary
                m_grpDevConfigChannelModes = new Dictionary<string, string>();
                XmlNode childChIDNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_CHANNELS");
                foreach (XmlElement chChild in childChIDNodes)
                {
                    string chaName = chChild.GetAttribute("name");
                    string chaId = chChild.GetAttribute("ID");
                    m_grpDevConfigChannelModes.Add(chaId, chaName);
                    channelModeCmbBx.Items.Add(chaName);
                }
                channelModeCmbBx.Enabled = false;
                channelModeIDLbl.Text = "";

                //construct sampling rates dictionary
                m_grpDevConfigSamplerates = new Dictionary<string, string>();
                XmlNode childRateIDNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_DEV_CONFIG_SAMPLERATE_LIST");
                foreach (XmlElement rateChild in childRateIDNodes)
                {
                    string rateName = rateChild.GetAttribute("name");
                    string rateId = rateChild.GetAttribute("ID");
                    m_grpDevConfigSamplerates.Add(rateId, rateName);
                    sampleRateCmbBx.Items.Add(rateName);
                }
                sampleRateCmbBx.Enabled = false;
                samplerateIDLbl.Text = "";

                //construct channel ports dictionary and bit widths dictionary
                m_grpDevConfigPortIDs = new Dictionary<string, string>();
                XmlNode childPortIDNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/GROUP_DEV_CONFIG_PORT_ID_LIST/DEVICEINFORTYPE");
                foreach (XmlElement portChild in childPortIDNodes)
                {
                    string portName = portChild.GetAttribute("name");
                    string portId = portChild.GetAttribute("ID");
                    m_grpDevConfigPortIDs.Add(portId, portName);
                    // All eight port comboboxes receive the same names in the same order, so one
                    // index maps to one port ID for any slot.
                    portID0CmbBx.Items.Add(portName);
                    portID1CmbBx.Items.Add(portName);
                    portID2CmbBx.Items.Add(portName);
                    portID3CmbBx.Items.Add(portName);
                    portID4CmbBx.Items.Add(portName);
                    portID5CmbBx.Items.Add(portName);
                    portID6CmbBx.Items.Add(portName);
                    portID7CmbBx.Items.Add(portName);
                }
                m_grpDevConfigBitWidths = new Dictionary<string, string>();
                // Bit widths come only from the 32-bit slot configuration list.
                XmlNode childDefaultChIDNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_BITWIDTH_32");
                foreach (XmlElement poChild in childDefaultChIDNodes)
                {
                    string poName = poChild.GetAttribute("name");
                    string poId = poChild.GetAttribute("ID");
                    m_grpDevConfigBitWidths.Add(poId, poName);
                    grpDevConfigBitwidthCmbBx.Items.Add(poName);
                }
                /*slot and afe slots per frame */
                m_grpDevConfigSlotwidth = new Dictionary<string, string>();
                XmlNode childSlotwidthNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/SLOT_WIDTH_DATA");
                slotwidth_cb.Items.Clear();
                foreach (XmlElement poChild in childSlotwidthNodes)
                {
                    string poName = poChild.GetAttribute("name");
                    string poId = poChild.GetAttribute("ID");
                    if (!m_grpDevConfigSlotwidth.ContainsKey(poId))
                    {
                        /*if key exists then skip*/
                        m_grpDevConfigSlotwidth.Add(poId, poName);
                        slotwidth_cb.Items.Add(poName);
                    }
                }

                m_grpDevConfigSlotsperFrame = new Dictionary<string, string>();
                XmlNode chSlotIDNodes = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_AFESLOTNO_LIST");

                foreach (XmlElement fsChild in chSlotIDNodes)
                {
                    string fsName = fsChild.GetAttribute("name");
                    string fsId = fsChild.GetAttribute("ID");
                    m_grpDevConfigSlotsperFrame.Add(fsId, fsName);
                    slotsperFrame_cb.Items.Add(fsName);
                }

                /*done slot width and afe slots per frame*/

                TreeNode rootNode = grpDevConfigTreeView.Nodes.Add("Group_IDs");
                string tempName = "";
                // Each group config entry gets one tree node, keyed by its group_ID value and
                // labelled from m_grpDevConfigIDs. That dictionary is expected to already contain
                // every group_ID value.
                foreach (XmlNode childNode in m_glbGrpDevConfigListNode.ChildNodes)
                {
                    TreeNode childTreeNode = null;
                    foreach (XmlElement attribNode in childNode)
                    {
                        tempName = attribNode.GetAttribute("value");
                        switch (attribNode.GetAttribute("name"))
                        {
                            case "group_ID":
                                childTreeNode = rootNode.Nodes.Add(tempName, m_grpDevConfigIDs[tempName].ToString());
                                // The whole config XML node is kept in Tag so that a selected tree
                                // node leads straight back to its data.
                                childTreeNode.Tag = childNode;
                                break;
                        }
                    }
                }

                rootNode.ExpandAll();
            }
            // This runs outside the one-time block, so the existing root is re-expanded on every
            // call.
            grpDevConfigTreeView.Nodes[0].ExpandAll();
        }
        #endregion
    }
}

/*
 * Event handlers that copy the user's choices from the device designer's topology combo boxes,
 * feature check boxes and channel-type combo boxes into the XML node stored in the Tag of the
 * selected device tree node (m_curDevTreeNode). Topology handlers look the chosen name up in a
 * per-kind TOPOLOGY definition document to get its ID. Feature handlers create any missing
 * optional parameter element, write a hex flag into its ID attribute, and keep exclusive check
 * boxes consistent (ANC against AANC, listen against speaker-protection feedback). Unless
 * m_addingDevice is set, each change also stamps Edited, TopEdited or feature Added/Removed
 * attributes on the element and its device node. Turning off a feature that the device had when
 * m_DeviceSnapshot was taken asks for confirmation through a WarningForm and restores the check
 * box if the user declines.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics.Eventing;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region Event Handling

        /// <summary>
        /// Stores the ID of the chosen voice COPP topology in the device's VOICE_COPP_TOPOLOGY
        /// element and shows it in label_VocTopID. A device without that element is left untouched.
        /// </summary>
        private void vocTopComboBox_SelectionChangeCommitted(object sender,EventArgs e)
        {
             // The combo's visible text is the topology name, and it is the lookup key into the
             // definition document.
             string curDevTopStr = ((ComboBox)sender).Text;
             // The selected tree node's Tag carries the device's XML node, so every edit below
             // goes straight into the device document.
             XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
             XmlNode curDevVocCOPPTopNode = curDevNode.SelectSingleNode("VOICE_COPP_TOPOLOGY");
             if (curDevVocCOPPTopNode == null)
                return;

             // The STR_SELECT_ONE placeholder and an empty text both mean no topology, which
             // clears the ID instead of looking anything up.
             if (curDevTopStr != STR_SELECT_ONE && curDevTopStr != "")
             {
                // Builds an XPath on the name attribute. For a selection named X the path is
                // TOPOLOGY[@name='X'], searched among the children of m_curVocCOPPTopXmlDef.
                XmlNode curTopXmlNode =
                   m_curVocCOPPTopXmlDef.SelectSingleNode("TOPOLOGY[@name='"+curDevTopStr+"']");
                // If no definition has that name, neither the label nor the ID changes, but the
                // edit flags below are still set.
                if (curTopXmlNode != null)
                {
                    // The label and the attribute receive the same ID string, so what is shown
                    // matches what is saved.
                    label_VocTopID.Text = curTopXmlNode.Attributes["ID"].Value;
                    ((XmlElement)curDevVocCOPPTopNode).SetAttribute("ID",
                        curTopXmlNode.Attributes["ID"].Value);
                }
             }
             else
             {
                ((XmlElement)curDevVocCOPPTopNode).SetAttribute("ID","");
                label_VocTopID.Text = "";
             }

             // During device creation no flags are set; otherwise both the topology element and
             // its device node get TopEdited.
             if (m_addingDevice != true)
             {
                ((XmlElement)curDevVocCOPPTopNode).SetAttribute("TopEdited", "true");
                ((XmlElement)(curDevVocCOPPTopNode.ParentNode)).SetAttribute("TopEdited", "true");
             }
        }

        /// <summary>
        /// Same flow as the voice handler, but for GATEWAY_TOPOLOGY looked up in
        /// m_curGatewayTopXmlDef, and the device node is marked Edited rather than TopEdited.
        /// </summary>
        private void GatewayComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string curDevTopStr = ((ComboBox)sender).Text;
            XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlNode curDevGatewayTopNode = curDevNode.SelectSingleNode("GATEWAY_TOPOLOGY");
            if (curDevGatewayTopNode == null)
                return;

            if (curDevTopStr != STR_SELECT_ONE && curDevTopStr != "")
            {
                XmlNode curTopXmlNode =
                   m_curGatewayTopXmlDef.SelectSingleNode("TOPOLOGY[@name='"+curDevTopStr+"']");
                // The lookup result is used without a null check, so the selected name must exist
                // among the gateway definitions.
                label_GatewayTopID.Text = curTopXmlNode.Attributes["ID"].Value;
                ((XmlElement)curDevGatewayTopNode).SetAttribute("ID",
                     curTopXmlNode.Attributes["ID"].Value);
            }
            else
            {
                ((XmlElement)curDevGatewayTopNode).SetAttribute("ID", "");
                label_GatewayTopID.Text = "";
            }

            // Outside device creation, TopEdited goes on the gateway element and Edited on its
            // parent device node.
            if (m_addingDevice != true)
            {
                ((XmlElement)curDevGatewayTopNode).SetAttribute("TopEdited", "true");
                ((XmlElement)(curDevGatewayTopNode.ParentNode)).SetAttribute("Edited", "true");
            }
        }

        /// <summary>
        /// Writes the chosen audio COPP topology ID into every child of AUDIO_COPP_TOPOLOGY rather
        /// than into that element itself, and shows the ID in audCOPPTopIDLabel.
        /// </summary>
        private void audCoppTopComboBox_SelectionChangeCommitted(object sender,EventArgs e)
        {
            string curDevTopStr = ((ComboBox)sender).Text;
            XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlNode curDevAudCOPPTopNode = curDevNode.SelectSingleNode("AUDIO_COPP_TOPOLOGY");
            if (curDevAudCOPPTopNode == null)
                return;

            if (curDevTopStr != STR_SELECT_ONE && curDevTopStr != "")
            {
                XmlNode curTopXmlNode =
                    m_curAudCOPPTopXmlDef.SelectSingleNode("TOPOLOGY[@name='" + curDevTopStr + "']");
                // As in the gateway handler, the selected name must exist in m_curAudCOPPTopXmlDef
                // because the result is dereferenced directly.
                audCOPPTopIDLabel.Text = curTopXmlNode.Attributes["ID"].Value;
                audCoppTopComboBox.Name = audCOPPTopIDLabel.Text;

                // Each child receives the same ID: with three child elements, all three get the ID
                // of the chosen topology. Every child is cast to XmlElement, so the element is
                // expected to hold only element children.
                foreach (XmlNode curChildNode in curDevAudCOPPTopNode)
                {
                    ((XmlElement)curChildNode).SetAttribute("ID",
                        curTopXmlNode.Attributes["ID"].Value);
                }
            }
            else
            {
                // Clearing empties the ID of every child, mirroring the set branch above.
                foreach (XmlNode curChildNode in curDevAudCOPPTopNode)
                {
                    ((XmlElement)curChildNode).SetAttribute("ID","");
                }
                audCOPPTopIDLabel.Text = "";
            }

            // Outside device creation the topology element and its device node are both marked
            // TopEdited.
            if (m_addingDevice != true)
            {
                ((XmlElement)curDevAudCOPPTopNode).SetAttribute("TopEdited", "true");
                ((XmlElement)(curDevAudCOPPTopNode.ParentNode)).SetAttribute("TopEdited", "true");
            }
        }

        /// <summary>
        /// Handles the AFE common topology, which a device may hold as AFE_CMN_TOPOLOGY or
        /// AFE_CMN_TOPOLOGY_V2. The first of the two that is found receives the ID.
        /// </summary>
        private void afeTopComboBox_SelectionChangeCommitted(object sender,EventArgs e)
        {
            string curDevTopStr = ((ComboBox)sender).Text;
            XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlNode curDevAfeCmnTopNode = curDevNode.SelectSingleNode("AFE_CMN_TOPOLOGY");
            if (curDevAfeCmnTopNode == null)
            {
                // The V2 name is tried only when the original is absent, so a device that has both
                // keeps using AFE_CMN_TOPOLOGY.
                curDevAfeCmnTopNode = curDevNode.SelectSingleNode("AFE_CMN_TOPOLOGY_V2");
            }

            if (curDevAfeCmnTopNode == null)
                return;

            if (curDevTopStr != STR_SELECT_ONE && curDevTopStr != "")
            {
                XmlNode curTopXmlNode =
                    m_curAfeCmnTopXmlDef.SelectSingleNode("TOPOLOGY[@name='"+curDevTopStr+"']");
                
                // An unknown name leaves the label and the ID unchanged, while the edit flags
                // below are still set.
                if (curTopXmlNode != null)
                {
                    afeTopIDLabel.Text = curTopXmlNode.Attributes["ID"].Value;
                    ((XmlElement)curDevAfeCmnTopNode).SetAttribute("ID",
                        curTopXmlNode.Attributes["ID"].Value);
                }
            }
            else
            {
                ((XmlElement)curDevAfeCmnTopNode).SetAttribute("ID","");
                afeTopIDLabel.Text = "";
            }

            if (m_addingDevice != true)
            {
                ((XmlElement)curDevAfeCmnTopNode).SetAttribute("TopEdited", "true");
                ((XmlElement)(curDevAfeCmnTopNode.ParentNode)).SetAttribute("TopEdited", "true");
            }
        }

        /// <summary>
        /// Writes the ANC flag into the device's IS_ANC element and keeps the ANC and AANC boxes
        /// exclusive: checking ANC clears and disables AANC, and unchecking re-enables it.
        /// </summary>
        private void isANCDevCheckBox_CheckedChanged(object sender,EventArgs e)
        {
            // Nothing happens when no device tree node is selected.
            if (m_curDevTreeNode != null)
            {
                XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                CheckBox checkBox = (CheckBox)sender;
                // Checked maps to 0x00000001 and unchecked to 0x00000000; both are stored as these
                // literal hex strings.
                string isANCStr = checkBox.Checked?"0x00000001":"0x00000000";
                // Runs for a user click, when this box has focus, and also while the AANC box is
                // checked. Checking AANC makes its handler clear this box, raising this event
                // without focus, so IS_ANC is then written as 0x00000000 here.
                if (checkBox.Focused == true || isAANCDevCheckBox.Checked == true)
                {
                    // Only an existing device gets a missing IS_ANC element created; during device
                    // creation a missing element stays missing and the writes below skip it.
                    if (!m_addingDevice)
                    {
                        XmlNode xmlIsANCDev = curDevNode.SelectSingleNode("IS_ANC");
                        if (xmlIsANCDev == null)
                        {
                            // The new element is created in the device's own document with a
                            // paramID, optional set to true and an empty ID, which the following
                            // lines then fill in.
                            xmlIsANCDev = curDevNode.OwnerDocument.CreateElement("IS_ANC");
                            XmlElement curDev = (XmlElement)xmlIsANCDev;
                            curDev.SetAttribute("paramID","0x000113B4");
                            curDev.SetAttribute("optional","true");
                            curDev.SetAttribute("ID","");
                            curDevNode.AppendChild(xmlIsANCDev);
                        }
                    }
                    // Re-read so the lookup finds either the element that was already there or the
                    // one just appended.
                    XmlNode curDevIsANCDevNode = curDevNode.SelectSingleNode("IS_ANC");
                    if (curDevIsANCDevNode != null)
                    {
                        ((XmlElement)curDevIsANCDevNode).SetAttribute("ID", isANCStr);
                    }
                    // Outside device creation both IS_ANC and its parent device node are marked
                    // Edited.
                    if (m_addingDevice != true)
                    {
                        ((XmlElement)curDevIsANCDevNode).SetAttribute("Edited", "true");
                        ((XmlElement)(curDevIsANCDevNode.ParentNode)).SetAttribute("Edited", "true");
                    }
                    if (checkBox.Checked == true)
                    { 
                        if (isAANCDevCheckBox.Checked == true)
                        {
                            // Unchecking AANC here runs its handler. That handler sees ANC
                            // checked, writes the AANC flag as 0x00000000 and may ask to confirm
                            // removing AANC, and then control returns here and AANC is disabled.
                            isAANCDevCheckBox.Checked = false;
                        }

                        isAANCDevCheckBox.Enabled = false;

                        // Records the addition on the device node unless the device is being
                        // created.
                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevNode).SetAttribute("ANCAdded", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                        }
                    }
                    else
                    {
                        // Unchecking ANC makes AANC selectable again.
                        if (isAANCDevCheckBox.Enabled == false)
                        {
                            isAANCDevCheckBox.Enabled = true;
                        }
                        // Confirmation is needed only for an existing device whose snapshot says
                        // it had ANC. A device that gained ANC in this session can be unchecked
                        // without a prompt.
                        if (!m_addingDevice && m_DeviceSnapshot.isanc)
                        { 
                                WarningForm warningform = new WarningForm("Unchecking ANC type for this device will trigger loss of calibration data associated with this device,device pairs,\nDo you want to proceed?",
                                "Removing ANC feature type for this device will remove the calibration data in ADIE ANC table and the ANC device pairs will be deleted associated with this device.",
                                "Proceed", "No");
                                // On OK the removal is recorded: ANCRemoved and Edited on the
                                // device, and the IS_ANC ID reset to "0", replacing the 0x00000000
                                // written above.
                                if (warningform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    ((XmlElement)curDevNode).SetAttribute("ANCRemoved", "true");
                                    ((XmlElement)curDevNode).SetAttribute("Edited", "true");

                                    XmlNode xmlIsANCDev = curDevNode.SelectSingleNode("IS_ANC");
                                    if (xmlIsANCDev != null)
                                    {
                                        ((XmlElement)xmlIsANCDev).SetAttribute("ID", "0");
                                        
                                    }
                                    // The Contains check adds the device node to
                                    // m_ancDevicesEdited only once, even if ANC is removed
                                    // repeatedly.
                                    if (!m_ancDevicesEdited.Contains(curDevNode))
                                    {
                                        m_ancDevicesEdited.Add(curDevNode);
                                    }
                                }
                                else
                            {
                                // Declining re-checks the box, which raises this handler again
                                // with Checked true.
                                isANCDevCheckBox.Checked = true;
                            }
                        }
                    }
                }//if(checkBox.Focused == true)
            }
        }

        /// <summary>
        /// Same pattern as the ANC handler, for IS_INVERSE_FIR_TEST_DEVICE. There is no paired
        /// check box and no confirmation: unchecking a device that had the feature in
        /// m_DeviceSnapshot marks InvFirTestRemoved immediately.
        /// </summary>
        private void isInvFirTestDevCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_curDevTreeNode != null)
            {
                XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                CheckBox checkBox = (CheckBox)sender;
                string isInvFirTestStr = checkBox.Checked ? "0x00000001" : "0x00000000";
                // Only user-driven changes, made while the box has focus, are handled;
                // programmatic changes to Checked do nothing here.
                if (checkBox.Focused == true)
                {
                    if (!m_addingDevice)
                    {
                        XmlNode xmlIsInvFirTestDev = curDevNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
                        if (xmlIsInvFirTestDev == null)
                        {
                            // Created with its paramID, optional set to true and an empty ID, then
                            // appended to the device node.
                            xmlIsInvFirTestDev = curDevNode.OwnerDocument.CreateElement("IS_INVERSE_FIR_TEST_DEVICE");
                            XmlElement curDev = (XmlElement)xmlIsInvFirTestDev;
                            curDev.SetAttribute("paramID", "0x00013256");
                            curDev.SetAttribute("optional", "true");
                            curDev.SetAttribute("ID", "");
                            curDevNode.AppendChild(xmlIsInvFirTestDev);
                        }
                    }
                    // Re-read so that both an existing element and a newly created one are found.
                    XmlNode curDevIsInvFirTestDevNode = curDevNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
                    if (curDevIsInvFirTestDevNode != null)
                    {
                        ((XmlElement)curDevIsInvFirTestDevNode).SetAttribute("ID", isInvFirTestStr);
                    }
                    if (m_addingDevice != true)
                    {
                        ((XmlElement)curDevIsInvFirTestDevNode).SetAttribute("Edited", "true");
                        ((XmlElement)(curDevIsInvFirTestDevNode.ParentNode)).SetAttribute("Edited", "true");
                    }
                    // Checking records InvFirTestAdded; the ID written above already holds
                    // 0x00000001.
                    if (checkBox.Checked == true)
                    {
                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevNode).SetAttribute("InvFirTestAdded", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                        }
                    }
                    else
                    {
                        // When the snapshot had the feature, unchecking marks the removal and sets
                        // the ID to "0" in place of the 0x00000000 written above.
                        if (!m_addingDevice && m_DeviceSnapshot.isInvFirTest)
                        {
                            ((XmlElement)curDevNode).SetAttribute("InvFirTestRemoved", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                            XmlNode xmlIsInvFirTestDev = curDevNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
                            if (xmlIsInvFirTestDev != null)
                            {
                                ((XmlElement)xmlIsInvFirTestDev).SetAttribute("ID", "0");
                            }
                        }
                    }
                }//if(checkBox.Focused == true)
            }
        }

        /// <summary>
        /// Handles the adaptive ANC box. It first keeps it exclusive with the ANC box on every
        /// change, then writes the flag into IS_AANC_TX or IS_AANC_RX according to the device
        /// direction.
        /// </summary>
        private void isAANCDevCheckBox_CheckedChanged(object sender,EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // The enable/disable logic runs for programmatic changes too, so the two boxes stay
            // exclusive whichever side changed.
            if (checkBox.Checked == true)
            {
                if (isANCDevCheckBox.Checked == true)
                {
                    // Clearing ANC raises its handler, which sees AANC checked and writes IS_ANC
                    // as 0x00000000.
                    isANCDevCheckBox.Checked = false;
                }

                isANCDevCheckBox.Enabled = false;
            }
            else
            {
                if (isANCDevCheckBox.Enabled == false)
                {
                    isANCDevCheckBox.Enabled = true;
                }
            }
            // Continues for a user click, or while ANC is checked, which is the case when the ANC
            // handler unchecks this box.
            if (checkBox.Focused == true || isANCDevCheckBox.Checked == true)
            {
                string isAANCStr = checkBox.Checked?"0x00000001":"0x00000000";
                XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;

                // For an existing device, IS_AANC_TX and IS_AANC_RX are each created if missing,
                // so the pair is present whichever direction applies.
                if (!m_addingDevice)
                {
                    XmlNode xmlDev = curDevNode.SelectSingleNode("IS_AANC_TX");
                    if (xmlDev == null)
                    {
                        xmlDev = curDevNode.OwnerDocument.CreateElement("IS_AANC_TX");
                        XmlElement curDev = (XmlElement)xmlDev;
                        curDev.SetAttribute("paramID","0x00012E52");
                        curDev.SetAttribute("ID","");
                        curDev.SetAttribute("optional","true");
                        curDevNode.AppendChild(xmlDev);

                    }
                    xmlDev = curDevNode.SelectSingleNode("IS_AANC_RX");
                    if (xmlDev == null)
                    {
                        xmlDev = curDevNode.OwnerDocument.CreateElement("IS_AANC_RX");
                    XmlElement curDev = (XmlElement)xmlDev;
                        curDev.SetAttribute("paramID","0x00012E53");
                        curDev.SetAttribute("ID","");
                        curDev.SetAttribute("optional","true");
                        curDevNode.AppendChild(xmlDev);
                    }
                }
                XmlNode curxmlDev = curDevNode.SelectSingleNode("IS_AANC_TX");
                XmlNode curRxXmlDev = curDevNode.SelectSingleNode("IS_AANC_RX");
                string direction = "";
                XmlNode mGatewayNode = null;
                // GetDirectionMask fills direction through its ref parameter. Only the exact
                // string "TX" selects the TX element; any other value, including an empty one,
                // selects RX.
                GetDirectionMask(curDevNode, ref mGatewayNode, ref direction);
                // The flag is written only when both elements exist, so during device creation a
                // device lacking either one gets no update.
                if ((curxmlDev != null) && (curRxXmlDev != null))
                {
                    if (direction == "TX")
                    {
                        ((XmlElement)curxmlDev).SetAttribute("ID", isAANCStr);
                    }

                    else
                    {

                        ((XmlElement)curRxXmlDev).SetAttribute("ID", isAANCStr);
                    }
                    if (!m_addingDevice)
                    {
                        if (direction == "TX")
                        {
                            ((XmlElement)curxmlDev).SetAttribute("Edited", "true");
                            ((XmlElement)(curxmlDev.ParentNode)).SetAttribute("Edited", "true");
                        }
                        else
                        {
                            ((XmlElement)curRxXmlDev).SetAttribute("Edited", "true");
                            ((XmlElement)(curRxXmlDev.ParentNode)).SetAttribute("Edited", "true");
                        }
                    }
                }
                // Checking records AANCAdded on the device node unless the device is being
                // created.
                if (checkBox.Checked == true)
                {
                    if (m_addingDevice != true)
                    {
                        ((XmlElement)curDevNode).SetAttribute("AANCAdded", "true");
                        ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                    }
                }
                else
                {
                    // Confirmation is asked only for an existing device whose snapshot says it had
                    // AANC.
                    if (!m_addingDevice && m_DeviceSnapshot.isaanc)
                    {
                        WarningForm warningform = new WarningForm("Unchecking AANC Property for this device will trigger loss of calibration data associated with this device,device pairs,\nDo you want to proceed?",
                               "Removing AANC feature type for this device will remove the calibration data in ADAPTIVE ANC table and the AANC device pairs will be deleted associated with this device.",
                              "Proceed", "No");
                        // Confirmed removal resets both the TX and the RX IDs to "0", not only the
                        // current direction, and adds the device to m_aancDevicesEdited once.
                        if (warningform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ((XmlElement)curDevNode).SetAttribute("AANCRemoved", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");

                            XmlNode xmlDev2 = curDevNode.SelectSingleNode("IS_AANC_TX");
                            XmlNode rxXmlDev = curDevNode.SelectSingleNode("IS_AANC_RX");
                            if (!m_aancDevicesEdited.Contains(curDevNode))
                            {
                                m_aancDevicesEdited.Add(curDevNode);
                            }
                            if (xmlDev2 != null)
                            {
                                ((XmlElement)xmlDev2).SetAttribute("ID", "0");
                                
                            }
                            if (rxXmlDev != null)
                            {
                                ((XmlElement)rxXmlDev).SetAttribute("ID", "0");
                            }
                        }
                        else
                        {
                            // Declining restores the check, which re-runs this handler and
                            // disables the ANC box again.
                            isAANCDevCheckBox.Checked = true;
                        }
                        }
                    }
                }
            }

        /// <summary>
        /// Handles the low-power listen box. For an existing device it ensures SUPPORT_LISTEN and
        /// an LSM topology element exist, then writes the flag, keeps listen and speaker feedback
        /// exclusive, reinitialises the AFE common topology and shows or hides the LSM topology.
        /// </summary>
        private void lowPwrListenCheckBox_CheckedChanged(object sender,EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            // Only user-driven changes, made while the box has focus, are handled.
            if (checkBox.Focused == true)
            {
                if (m_curDevTreeNode != null)
                {
                    XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                    if (!m_addingDevice)
                    { 
                        XmlNode xmlDev = curDevNode.SelectSingleNode("SUPPORT_LISTEN");
                        if (xmlDev == null)
                        {
                            xmlDev = curDevNode.OwnerDocument.CreateElement("SUPPORT_LISTEN");
                            XmlElement curDev = (XmlElement)xmlDev;
                            curDev.SetAttribute("paramID","0x00012E11");
                            curDev.SetAttribute("optional","true");
                            curDev.SetAttribute("ID","");
                            // The device-property template decides which LSM topology form is
                            // added: LSM_TOPOLOGY builds a new element, and LSM_TOPOLOGY_V2 copies
                            // the template element.
                            XmlNode lsmTopNode = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY");
                            if (lsmTopNode != null)
                            {
                                XmlNode lsmTopXmlDev = curDevNode.OwnerDocument.CreateElement("LSM_TOPOLOGY");
                                XmlElement lsmTop = (XmlElement)lsmTopXmlDev;
                                lsmTop.SetAttribute("paramID","0x00012E12");
                                lsmTop.SetAttribute("ID","0x00012E12");
                                lsmTop.SetAttribute("ID","");
                                lsmTop.SetAttribute("optional","true");
                                // SUPPORT_LISTEN is appended together with an LSM element, so it
                                // is added only when the template holds one of the two LSM forms.
                                curDevNode.AppendChild(xmlDev);
                                curDevNode.AppendChild(lsmTopXmlDev);

                            }

                            XmlNode lsmTopNode2 = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY_V2");
                            if (lsmTopNode2 != null)
                            {
                                // Any existing V2 element is removed before the template copy is
                                // appended, so the device ends up with a single LSM_TOPOLOGY_V2
                                // that matches the template.
                                XmlNode oldLsmTopXmlDev2 = curDevNode.SelectSingleNode("LSM_TOPOLOGY_V2");
                                if (oldLsmTopXmlDev2 != null)
                                {
                                    curDevNode.RemoveChild(oldLsmTopXmlDev2);
                                }
                                // Clone appends a deep copy, so the template's own node stays
                                // where it is.
                                curDevNode.AppendChild(lsmTopNode2.Clone());
                                curDevNode.AppendChild(xmlDev);
                            }
                        }
                    }
                    // Checked writes 0x00000001; unchecked writes an empty ID rather than
                    // 0x00000000.
                    string lowPwrListenStr = checkBox.Checked?"0x00000001":"";
                    XmlNode curDevSupportListenXmlNode = curDevNode.SelectSingleNode("SUPPORT_LISTEN");
                    string direction = "";
                    XmlNode mGatewayNode = null;
                    // The direction is needed only to reinitialise the AFE common topology below.
                    GetDirectionMask(curDevNode, ref mGatewayNode, ref direction);
                    if (curDevSupportListenXmlNode != null)
                    {
                        ((XmlElement)curDevSupportListenXmlNode).SetAttribute("ID", lowPwrListenStr);

                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevSupportListenXmlNode).SetAttribute("Edited", "true");
                            ((XmlElement)(curDevSupportListenXmlNode.ParentNode)).SetAttribute("Edited", "true");
                        }
                    }
                    if (checkBox.Checked == true)
                    {

                        // Listen and speaker-protection feedback exclude each other, and so do the
                        // two listen modes. Those other boxes lack focus, so their handlers return
                        // without changes when they are cleared here.
                        spkrFeedbackCheckBox.Checked = false;
                        spkrFeedbackCheckBox.Enabled = false;
                        highPwrListenCheckBox.Checked = false;
                        // After the feature set changes, the AFE common topology is reinitialised
                        // for the device's direction and the LSM topology controls are shown.
                        InitializeAfeCmnTopology(curDevNode, direction);
                        ShowLSMTopology(curDevNode);
                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevNode).SetAttribute("ListenAdded", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                        }

                    }
                    else
                    {
                        // Unchecking re-enables the feedback box, leaves it and high-power listen
                        // cleared, and hides the LSM topology controls.
                        spkrFeedbackCheckBox.Checked = false;
                        spkrFeedbackCheckBox.Enabled = true;
                        highPwrListenCheckBox.Checked = false;
                        InitializeAfeCmnTopology(curDevNode, direction);
                        HideLSMTopology(curDevNode);
                        // A prompt appears only when the device had low-power listen in its
                        // snapshot.
                        if (!m_addingDevice && m_DeviceSnapshot.islisten)
                        {
                            WarningForm warningform = new WarningForm("Removing Listen Property for this device will trigger loss of calibration data associated with this device,\nDo you want to proceed?",
                                "Removing Listen feature type for this device will remove the calibration data in LSM table.",
                                "Proceed", "No");
                            // Confirmed removal marks ListenRemoved, sets optional to true on
                            // whichever LSM topology forms exist, and resets the ID of
                            // SUPPORT_LISTEN to "0".
                            if (warningform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                ((XmlElement)curDevNode).SetAttribute("ListenRemoved", "true");
                                ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                                XmlNode lsmTopXmlDev = curDevNode.SelectSingleNode("LSM_TOPOLOGY");
                                XmlNode lsmTopXmlDev2 = curDevNode.SelectSingleNode("LSM_TOPOLOGY_V2");

                                if (lsmTopXmlDev != null)
                                {
                                    ((XmlElement)lsmTopXmlDev).SetAttribute("optional", "true");
                                }
                                if (lsmTopXmlDev2 != null)
                                {
                                    ((XmlElement)lsmTopXmlDev2).SetAttribute("optional", "true");
                                }
                                XmlNode xmlDev = curDevNode.SelectSingleNode("SUPPORT_LISTEN");
                                if (xmlDev != null)
                                {
                                    ((XmlElement)xmlDev).SetAttribute("ID", "0");
                                }
                            }
                            else
                            {
                                // Declining re-checks the box, which runs this handler again with
                                // Checked true if the box still has focus.
                                lowPwrListenCheckBox.Checked = true;
                            }
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the low-power listen handler for SUPPORT_HIGH_POWER_LISTEN and shares the same
        /// LSM topology elements. The two listen boxes clear each other, and the change is tracked
        /// with HPListenAdded/HPListenRemoved against m_DeviceSnapshot.isHPlisten.
        /// </summary>
        private void highPwrListenCheckBox_CheckedChanged(object sender,EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            if (checkBox.Focused == true)
            {
                if (m_curDevTreeNode != null)
                {
                    XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                    if (!m_addingDevice)
                    {
                        XmlNode xmlDev = curDevNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                        if (xmlDev == null)
                        {
                            xmlDev = curDevNode.OwnerDocument.CreateElement("SUPPORT_HIGH_POWER_LISTEN");
                            XmlElement curDev = (XmlElement)xmlDev;
                            curDev.SetAttribute("paramID","0x00012EF6");
                            curDev.SetAttribute("optional", "true");
                            curDev.SetAttribute("ID", "");
                            // The LSM element is created the same way as in the low-power handler,
                            // driven by which LSM form the template contains.
                            XmlNode lsmTopNode = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY");
                            if (lsmTopNode != null)
                            {
                                XmlNode lsmTopXmlDev = curDevNode.OwnerDocument.CreateElement("LSM_TOPOLOGY");
                                XmlElement lsmTop = (XmlElement)lsmTopXmlDev;
                                lsmTop.SetAttribute("paramID","0x00012E12");
                                lsmTop.SetAttribute("ID","0x00012E12");
                                lsmTop.SetAttribute("optional","true");
                                lsmTop.SetAttribute("ID","");
                                curDevNode.AppendChild(xmlDev);
                                curDevNode.AppendChild(lsmTopXmlDev);

                            }
                            XmlNode lsmTopNode2 = m_devPrptyListXmlTemplat.SelectSingleNode("LSM_TOPOLOGY_V2");
                            if (lsmTopNode2 != null)
                            {
                                // As in the low-power path, any existing LSM_TOPOLOGY_V2 is
                                // removed first.
                                XmlNode oldLsmTopXmlDev2 = curDevNode.SelectSingleNode("LSM_TOPOLOGY_V2");
                                if (oldLsmTopXmlDev2 != null)
                                {
                                    curDevNode.RemoveChild(oldLsmTopXmlDev2);
                                }
                                curDevNode.AppendChild(lsmTopNode2.Clone());
                                curDevNode.AppendChild(xmlDev);
                            }
                        }
                    }
                    // As in the low-power handler, unchecked writes an empty ID.
                    string highPwrListenStr = checkBox.Checked?"0x00000001":"";
                    XmlNode curDevSupportHighPwrListenXmlNode = curDevNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                    string direction = "";
                    XmlNode mGatewayNode = null;
                    GetDirectionMask(curDevNode, ref mGatewayNode, ref direction);
                    if (curDevSupportHighPwrListenXmlNode != null)
                    {
                        ((XmlElement)curDevSupportHighPwrListenXmlNode).SetAttribute("ID", highPwrListenStr);

                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevSupportHighPwrListenXmlNode).SetAttribute("Edited", "true");
                            ((XmlElement)(curDevSupportHighPwrListenXmlNode.ParentNode)).SetAttribute("Edited", "true");
                        }
                    }
                    if (checkBox.Checked == true)
                    {
                        spkrFeedbackCheckBox.Checked = false;
                        spkrFeedbackCheckBox.Enabled = false;
                        // Clearing low-power listen raises its handler, which returns at once
                        // because that box lacks focus.
                        lowPwrListenCheckBox.Checked = false;
                        // Reinitialising the AFE common topology and showing the LSM topology
                        // follow the same order as the low-power path.
                        InitializeAfeCmnTopology(curDevNode, direction);
                        ShowLSMTopology(curDevNode);
                        if (m_addingDevice != true)
                        {
                            ((XmlElement)curDevNode).SetAttribute("HPListenAdded", "true");
                            ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                        }

                    }
                    else
                    {
                        spkrFeedbackCheckBox.Checked = false;
                        spkrFeedbackCheckBox.Enabled = true;
                        lowPwrListenCheckBox.Checked = false;
                        InitializeAfeCmnTopology(curDevNode, direction);
                        HideLSMTopology(curDevNode);
                        // A prompt appears only when the device had high-power listen in its
                        // snapshot.
                        if (!m_addingDevice && m_DeviceSnapshot.isHPlisten)
                        {
                            WarningForm warningform = new WarningForm("Removing Listen Property for this device will trigger loss of Listen related calibration data associated with this device,device pairs,\nDo you want to proceed?",
                          "",
                          "Proceed", "No");
                            // Confirming marks the shared LSM topology elements optional in the
                            // same way the low-power path does, and resets the high-power
                            // element's ID to "0".
                            if (warningform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                ((XmlElement)curDevNode).SetAttribute("HPListenRemoved", "true");
                                ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                               
                                XmlNode lsmTopXmlDev = curDevNode.SelectSingleNode("LSM_TOPOLOGY");
                                XmlNode lsmTopXmlDev2 = curDevNode.SelectSingleNode("LSM_TOPOLOGY_V2");
                                if (lsmTopXmlDev != null)
                                {
                                    ((XmlElement)lsmTopXmlDev).SetAttribute("optional", "true");
                                }
                                if (lsmTopXmlDev2 != null)
                                {
                                    ((XmlElement)lsmTopXmlDev2).SetAttribute("optional", "true");
                                }
                                XmlNode xmlDev = curDevNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                                if (xmlDev != null)
                                {
                                    ((XmlElement)xmlDev).SetAttribute("ID", "0");
                                }
                            }
                            else
                            {
                                // Declining restores the check.
                                highPwrListenCheckBox.Checked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the speaker-protection feedback box. It ensures the TX and RX parameter elements
        /// exist, writes the flag to the one matching the device direction, reinitialises the AFE
        /// common topology, and disables both listen boxes while feedback is on.
        /// </summary>
        private void spkrFeedbackCheckBox_CheckedChanged(object sender,EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            // Only user-driven changes, made while the box has focus, are handled.
            if (checkBox.Focused == true)
            {
                // Checked writes 0x00000001 and unchecked an empty ID, as in the listen handlers.
                string curDevSpkrFeedbackStr = checkBox.Checked?"0x00000001":"";

                XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
                if (!m_addingDevice)
                {
                    XmlNode xmlDev = curDevNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                    // The TX and RX elements are created together, and only when TX is missing, so
                    // a device that has TX but lacks RX gets no new RX element.
                    if (xmlDev == null)
                    {
                        xmlDev = curDevNode.OwnerDocument.CreateElement("SUPPORT_SPKR_PROT_FB_TX");
                        XmlElement curDev = (XmlElement)xmlDev;
                        curDev.SetAttribute("paramID","0x00012E0E");
                        curDev.SetAttribute("optional", "true");
                        curDev.SetAttribute("ID", "");
                        XmlNode curDevRX = curDevNode.OwnerDocument.CreateElement("SUPPORT_SPKR_PROT_FB_RX");
                        XmlElement curDevRxTop = (XmlElement)curDevRX;
                        curDevRxTop.SetAttribute("paramID","0x00012E0F");
                        curDevRxTop.SetAttribute("optional", "true");
                        curDevRxTop.SetAttribute("ID", "");
                        curDevNode.AppendChild(xmlDev);
                        curDevNode.AppendChild(curDevRX);
                    }
                }

                XmlNode curDevTXSpkrFeedbackXmlNode = curDevNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                XmlNode curDevRXSpkrFeedbackXmlNode = curDevNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");
                string direction = "";
                XmlNode mGatewayNode = null;
                GetDirectionMask(curDevNode, ref mGatewayNode, ref direction);
                // Only the exact value "TX" selects the TX element; any other direction writes to
                // the RX element.
                if (direction == "TX")
                {
                    if (curDevTXSpkrFeedbackXmlNode != null)
                    {
                        ((XmlElement)curDevTXSpkrFeedbackXmlNode).SetAttribute("ID", curDevSpkrFeedbackStr);
                    }
                }
                else
                {
                    if (curDevRXSpkrFeedbackXmlNode != null)
                    {
                        ((XmlElement)curDevRXSpkrFeedbackXmlNode).SetAttribute("ID", curDevSpkrFeedbackStr);
                    }
                }


                // Outside device creation, the element for the current direction and its device
                // node are marked Edited, provided that element exists.
                if (m_addingDevice != true)
                {
                    if (direction == "TX")
                    {
                        if (curDevTXSpkrFeedbackXmlNode != null)
                        {
                            ((XmlElement)curDevTXSpkrFeedbackXmlNode).SetAttribute("Edited", "true");
                            ((XmlElement)(curDevTXSpkrFeedbackXmlNode.ParentNode)).SetAttribute("Edited", "true");
                        }

                    }
                    else if (curDevRXSpkrFeedbackXmlNode != null)
                    {
                        ((XmlElement)curDevRXSpkrFeedbackXmlNode).SetAttribute("Edited", "true");
                        ((XmlElement)(curDevRXSpkrFeedbackXmlNode.ParentNode)).SetAttribute("Edited", "true");
                    }
                }
                // The AFE common topology is refreshed for both checking and unchecking, before
                // the listen boxes change.
                InitializeAfeCmnTopology(curDevNode, direction);
                if (checkBox.Checked == true)
                {
                    // Clearing the listen boxes raises their handlers, which do nothing because
                    // those boxes lack focus.
                    lowPwrListenCheckBox.Checked = false;
                    lowPwrListenCheckBox.Enabled = false;
                    highPwrListenCheckBox.Checked = false;
                    highPwrListenCheckBox.Enabled = false;
                    if (m_addingDevice != true)
                    {
                        ((XmlElement)curDevNode).SetAttribute("SPKRProtAdded", "true");
                        ((XmlElement)curDevNode).SetAttribute("Edited", "true"); 
                    }
                }
                else
                {
                    // Only a TX device re-enables the listen boxes on unchecking; in the RX branch
                    // they keep their current state.
                    if (direction == "TX")
                    {
                        lowPwrListenCheckBox.Checked = false;
                        lowPwrListenCheckBox.Enabled = true;
                        highPwrListenCheckBox.Checked = false;
                        highPwrListenCheckBox.Enabled = true;
                       
                        if (!m_addingDevice && m_DeviceSnapshot.isspkrprot)
                        {
                            WarningForm warningform = new WarningForm("Removing SpkrFeedbackProt property for this device will trigger loss of  calibration data associated with this device,device pairs,\nDo you want to proceed?",
                            "Removing the spkrprotfeedback type for this device will remove the calibration data for associated pairs ",
                            "Proceed", "No");
                            // Confirmed removal on TX sets the TX element's ID to "0" and optional
                            // to true, and adds the device to m_spkrProtFBDevicesEdited once.
                            if (warningform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                ((XmlElement)curDevNode).SetAttribute("SPKRProtRemoved", "true");
                                ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                                XmlNode spkrProtFBTXXMLDev = curDevNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");

                                ((XmlElement)curDevTXSpkrFeedbackXmlNode).SetAttribute("ID", "0");
                                ((XmlElement)curDevTXSpkrFeedbackXmlNode).SetAttribute("optional", "true");
                                if (!m_spkrProtFBDevicesEdited.Contains(curDevNode))
                                {
                                    m_spkrProtFBDevicesEdited.Add(curDevNode);
                                }
                            }
                            else
                            {
                            // Declining re-checks the box.
                            spkrFeedbackCheckBox.Checked = true;
                            }
                        }
                    }
                    else
                    {
                        // The RX path asks the same question. Confirming resets the RX element,
                        // but does not add the device to m_spkrProtFBDevicesEdited.
                        if (!m_addingDevice && m_DeviceSnapshot.isspkrprot)                           
                        {
                            WarningForm warningform = new WarningForm("Removing SpkrFeedbackProt property for this device will trigger loss of  calibration data associated with this device,device pairs,\nDo you want to proceed?",
                            "Removing the spkrprotfeedback type for this device will remove the calibration data for associated pairs ",
                            "Proceed", "No");
                            if(warningform.ShowDialog()==System.Windows.Forms.DialogResult.OK)
                            {
                                ((XmlElement)curDevNode).SetAttribute("SPKRProtRemoved", "true");
                                ((XmlElement)curDevNode).SetAttribute("Edited", "true");
                                ((XmlElement)curDevRXSpkrFeedbackXmlNode).SetAttribute("ID", "0");
                                ((XmlElement)curDevRXSpkrFeedbackXmlNode).SetAttribute("optional", "true");
                            }
                            else
                            {
                                // Declining re-checks the box.
                                spkrFeedbackCheckBox.Checked = true;
                            }
                            }
                    }

                }
            }
        }

        /// <summary>
        /// Handles any of the channel-type combo boxes. The combo's Tag holds the Label that shows
        /// the ID, and the combo's position in m_ChanelTypeCmbBoxList picks the matching child of
        /// the device's CHANNELTYPE element.
        /// </summary>
        private void channelTypeComboBox_SelectionChangeCommitted(object sender,EventArgs e)
        {
            ComboBox curDevCBoxObj = (ComboBox)sender;

            Label curSelIDLbl = (Label)curDevCBoxObj.Tag;

            string curDevChannelTypeStr = curDevCBoxObj.Text;

            // Channel type names and IDs come from DEFINITIONS/CHANNEL_TYPE_LIST in the device
            // definition document; without that list nothing changes.
            XmlNode curDevXmlstrChTypeListXmlNode =
                m_curDevDefXml.SelectSingleNode("DEFINITIONS/CHANNEL_TYPE_LIST");
            if (curDevXmlstrChTypeListXmlNode == null)
                return;

            // The chosen name must have a CHANNELTYPE entry in the list, because the lookup result
            // is dereferenced directly.
            curSelIDLbl.Text = curDevXmlstrChTypeListXmlNode.
                SelectSingleNode("CHANNELTYPE[@name='" + curDevChannelTypeStr + "']").
                Attributes["ID"].
                Value;

            XmlNode curDevNode = (XmlNode)m_curDevTreeNode.Tag;
            XmlNode curDevChannelTypeNode = curDevNode.SelectSingleNode("CHANNELTYPE");
            if (curDevChannelTypeNode != null)
            {
                // The third combo in the list has index 2 and updates ChildNodes[2], so the list
                // order must match the order of CHANNELTYPE's children.
                int chTypeIndex = m_ChanelTypeCmbBoxList.IndexOf(curDevCBoxObj);
                ((XmlElement)(curDevChannelTypeNode.ChildNodes[chTypeIndex])).SetAttribute("ID",
                    curSelIDLbl.Text);

                // Only the CHANNELTYPE element and its device node are marked Edited; the child
                // that was changed is not.
                if (m_addingDevice != true)
                { 
                    ((XmlElement)curDevChannelTypeNode).SetAttribute("Edited", "true");
                    ((XmlElement)(curDevChannelTypeNode.ParentNode)).SetAttribute("Edited", "true");
                } 
            }
        }


       
        #endregion
    }
}

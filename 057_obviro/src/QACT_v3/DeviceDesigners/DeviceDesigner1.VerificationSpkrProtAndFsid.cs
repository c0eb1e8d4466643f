/*
 * Validates and commits edits to device-property XML nodes, and handles the UI events for
 * low-power-listen topology choice, speaker-protection feedback pairing and voice-volume FSID
 * lists. Pair state lives in two places that the code changes together: child elements under each
 * device node, and string lists whose entries have the form "txID&rxID". Changes to existing data
 * are marked with Edited, PairEdited or TopEdited attributes on the touched nodes and their
 * parents. FSID add and remove keep four stores in step: the list view, m_vocVolFsidGlbList, the
 * global VFSID_INDEX_LIST and each device's VFSID_DEVICE_CONFIG entries. Removal marks device
 * entries with Delete instead of deleting them, so adding the same ID again can clear that mark.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using obviro.mm.avt.GenericControls;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Reconciles pairing data after device edits. It first passes an edited ID of the current
        /// device on to UpdateDeviceIDchanges. Then, for each device flagged as removed from the
        /// speaker-protection, AANC or ANC role, it strips pairing children that refer to that
        /// device from every device node and drops the list entries that contain its ID.
        /// </summary>
        private void VerifyAnyDeviceInfoTobeModified()
        {
            List<XmlNode> delDevList = new List<XmlNode>();
            XmlNode curDevInfoXml = (XmlNode)m_curDevTreeNode.Tag;
          
            //Update SpkrProtFBPair related properties on changes
            if (!m_addingDevice && (curDevInfoXml.Attributes["IDEdited"] != null))
            {
                // Only an existing device can carry IDEdited. A device still being added has no
                // old ID for other nodes to refer to.
                String oldDevID = curDevInfoXml.Attributes["ID"].Value;
                UInt32 newDevID = ConverterUtils.ConvertIDStrToUInt32(curDevInfoXml.Attributes["IDEdited"].Value);
                // The new ID is normalised to "0x" plus eight uppercase hex digits before it is
                // passed on. For example, a parsed value of 26 becomes "0x0000001A".
                UpdateDeviceIDchanges(oldDevID, "0x" + newDevID.ToString("X8"));
            }

            //check removed proper spkrProtFB devices
            foreach (XmlNode curDevXml in m_spkrProtFBDevicesEdited)
            {
                // Only devices that carry the SPKRProtRemoved attribute trigger cleanup. Other
                // edited devices in this list are left alone.
                if (curDevXml.Attributes["SPKRProtRemoved"] != null)
                {
                    String devID = curDevXml.Attributes["ID"].Value;
                    foreach (XmlNode tempDevXml in m_devPrptyListXml)
                    {
                        XmlNode spkrProtFBParingNode = tempDevXml.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");
                        if (spkrProtFBParingNode != null)
                        {
                            // The loop walks backwards because RemoveChild shifts the later
                            // children down. A forward loop would skip the child that follows each
                            // removed one.
                            for (int i = spkrProtFBParingNode.ChildNodes.Count - 1; i >= 0; i--)
                            {
                                // A child is removed either when it names the removed device, or
                                // when the owning device is itself the removed one. In the second
                                // case every pairing child of that device goes. For example, if
                                // devID is "0x10" and device 0x10 holds pairs for 0x20 and 0x30,
                                // both are removed.
                                if ((spkrProtFBParingNode.ChildNodes[i].Attributes["ID"].Value == devID) || (tempDevXml.Attributes["ID"].Value == devID))
                                {
                                    spkrProtFBParingNode.RemoveChild(spkrProtFBParingNode.ChildNodes[i]);
                                    ((XmlElement)spkrProtFBParingNode).SetAttribute("Edited", "true");
                                    ((XmlElement)tempDevXml).SetAttribute("Edited", "true");
                                }
                            }

                            // Each entry is a "tx&rx" string, and Contains checks whether devID
                            // occurs anywhere in it. The loop runs backwards so RemoveAt does not
                            // skip entries. It runs only for devices that have a pairing node.
                            for (int i = m_spkrProtFbDevPairList.Count - 1; i >= 0; i--)
                            {
                                if (m_spkrProtFbDevPairList[i].Contains(devID))
                                {
                                    m_spkrProtFbDevPairList.RemoveAt(i);
                                }
                            }
                        }  
                    }
                }
            }
            
            // This is the same cleanup for AANC, triggered by AANCRemoved or AANCRemoved_RX. Here
            // the pairing node is flagged with PairEdited rather than Edited.
            foreach (XmlNode curDevXml in m_aancDevicesEdited)
            {
                if (curDevXml.Attributes["AANCRemoved"] != null || curDevXml.Attributes["AANCRemoved_RX"] != null)
                {
                    String devID = curDevXml.Attributes["ID"].Value;
                    foreach (XmlNode tempDevXml in m_devPrptyListXml)
                    {
                        XmlNode aandDevParingNode = tempDevXml.SelectSingleNode("AANC_DEVICE_PAIR");
                        if (aandDevParingNode != null)
                        {
                            for (int i = aandDevParingNode.ChildNodes.Count - 1; i >= 0; i--)
                            {
                                if ((aandDevParingNode.ChildNodes[i].Attributes["ID"].Value == devID) || (tempDevXml.Attributes["ID"].Value == devID))
                                {
                                    aandDevParingNode.RemoveChild(aandDevParingNode.ChildNodes[i]);
                                    ((XmlElement)aandDevParingNode).SetAttribute("PairEdited", "true");
                                    ((XmlElement)tempDevXml).SetAttribute("Edited", "true");
                                } 
                            }

                            for (int i = m_AANCdevPairList.Count - 1; i >= 0; i--)
                            {
                                if (m_AANCdevPairList[i].Contains(devID))
                                {
                                    m_AANCdevPairList.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
            
            
            // This is the same cleanup for ANC, triggered by ANCRemoved or ANCRemoved_TX.
            foreach (XmlNode curDevXml in m_ancDevicesEdited)
            {
                if (curDevXml.Attributes["ANCRemoved"] != null || curDevXml.Attributes["ANCRemoved_TX"] != null)
                {
                    String devID = curDevXml.Attributes["ID"].Value;
                    foreach (XmlNode tempDevXml in m_devPrptyListXml)
                    {
                        XmlNode ancDevParingNode = tempDevXml.SelectSingleNode("ANC_DEVICE_PAIR");
                        if (ancDevParingNode != null)
                        {
                            for (int i = ancDevParingNode.ChildNodes.Count - 1; i >= 0; i--)
                            {
                                if ((ancDevParingNode.ChildNodes[i].Attributes["ID"].Value == devID) || (tempDevXml.Attributes["ID"].Value == devID))
                                {
                                    ancDevParingNode.RemoveChild(ancDevParingNode.ChildNodes[i]);
                                    ((XmlElement)ancDevParingNode).SetAttribute("PairEdited", "true");
                                    ((XmlElement)tempDevXml).SetAttribute("Edited", "true");
                                }
                            }
                        }
                    }

                    // Unlike the speaker-protection and AANC passes, this list cleanup sits
                    // outside the per-device loop. It runs once per removed device even when no
                    // device has an ANC_DEVICE_PAIR node.
                    for (int i = m_ANCdevPairList.Count - 1; i >= 0; i--)
                    {
                        if (m_ANCdevPairList[i].Contains(devID))
                        {
                            m_ANCdevPairList.RemoveAt(i);
                        }
                    }
                }
            }

            foreach (XmlNode delDevNode in delDevList)
            {
                m_devPrptyListXml.RemoveChild(delDevNode);
            }
        }

     
        /// <summary>
        /// Returns true when the device node passes every check. On the first failure it shows a
        /// message box and returns false. Along the way it writes the tree-node text back as the
        /// name attribute and sets the group-device counts. A null node counts as valid.
        /// </summary>
        private bool VerifyPropertiesForOneDevice(XmlNode devInfoXml)
        {
            if (devInfoXml == null)
                return true;

            // When adding, the name from the tree node is always validated and stamped. When
            // editing, it is validated only if it differs from the stored name, and Edited is set
            // only in that case.
            if (m_addingDevice)
            {
                String devName = m_curDevTreeNode.Text;

                if (IsValidDeviceName(devName) == false)
                {
                    return false;
                }

                ((XmlElement)devInfoXml).SetAttribute("name", devName);
                foreach (XmlAttribute attrib in devInfoXml.Attributes)
                {
                    // Any empty top-level attribute blocks saving, except fileTypeInfoID, which
                    // may stay empty.
                    if ((attrib.Value == "") && (attrib.Name != "fileTypeInfoID")) //fileTypeInfoID for test gen xml compatibitily
                    {
                        System.Windows.Forms.MessageBox.Show("Please set a value for Device " + attrib.Name + ".", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            else
            {
                String devName = m_curDevTreeNode.Text;
                if (((XmlElement)devInfoXml).HasAttribute("name"))
                {
                    String tmpString = devInfoXml.Attributes["name"].Value;
                    if (tmpString != devName)
                    {
                        if (IsValidDeviceName(devName) == false)
                        {
                            return false;
                        }

                        ((XmlElement)devInfoXml).SetAttribute("name", devName);
                        ((XmlElement)devInfoXml).SetAttribute("Edited", "true");
                    }
                }

                foreach (XmlAttribute attrib in devInfoXml.Attributes)
                {
                    if ((attrib.Value == "") && (attrib.Name != "fileTypeInfoID")) //fileTypeInfoID for test gen xml compatibitily)
                    {
                        // In edit mode the ID box is focused and cleared before the message
                        // appears.
                        this.devIDTextBox.Focus();
                        this.devIDTextBox.Text = "";
                        System.Windows.Forms.MessageBox.Show("Please set a value for Device " + attrib.Name + ".", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        return false;
                    }
                }
            }

            // Walks the direct children of the device node. One child can pass through several of
            // the blocks below in turn.
            foreach (XmlNode tempNode in devInfoXml)
            {
                // For GROUP_DEVICES, NoOfEntries in the current tree node's DEV_INFOS is first
                // reset to 0. If the group checkbox is ticked, it becomes 1 without a
                // TDM_SLOT_CONFIG child or 2 with one, and GROUP_DEVICES gets value 0x00000001 and
                // ID "1". If the box is unticked, NoOfEntries stays 0.
                if (tempNode.Name == "GROUP_DEVICES")
                {
                    XmlNode curDevInfoNode = (XmlNode)m_curDevTreeNode.Tag;
                    XmlNode devNode = curDevInfoNode.SelectSingleNode("DEV_INFOS");
                    XmlNode noOfEntriesNode = devNode.SelectSingleNode(ConverterUtils.GetXmlPath("DEV_INFO", "name", "NoOfEntries"));
                    ((XmlElement)noOfEntriesNode).SetAttribute("value", "0x00000000");
 
                    XmlNode tmpNode1 = devInfoXml.SelectSingleNode("GROUP_DEVICES");
                    {
                        XmlNode serChannelNode = curDevInfoNode.SelectSingleNode("TDM_SLOT_CONFIG");
                        if (tmpNode1 != null && isGrpDevChckBx.Checked)
                        {
                            ((XmlElement)tempNode).SetAttribute("ID", "1");
                            if (serChannelNode == null)
                            {
                                ((XmlElement)noOfEntriesNode).SetAttribute("value", "0x00000001");
                                ((XmlElement)tmpNode1).SetAttribute("value", "0x00000001");
                            }
                            else
                            {
                                ((XmlElement)noOfEntriesNode).SetAttribute("value", "0x00000002");
                                ((XmlElement)tmpNode1).SetAttribute("value", "0x00000001");
                            }
                        }
                    }
                }
                
                // A child whose ID attribute is present but empty is an error, unless it is marked
                // optional="true" or is GROUP_DEVICES. The continue skips the remaining checks for
                // that child. Children with no ID attribute pass this check.
                if (tempNode.Attributes["ID"] != null && tempNode.Attributes["ID"].Value == "")
                {
                    if (((XmlElement)tempNode).HasAttribute("optional") && tempNode.Attributes["optional"].Value == "true"
                     || tempNode.Name == "GROUP_DEVICES")
                    {
                        continue;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Please set a value for " + tempNode.Name + ".", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        return false;
                    }
                }

                // Only children that have their own child nodes get the deeper checks below,
                // chosen by element name.
                if (tempNode.HasChildNodes)
                {
                    if (tempNode.Name == "AUDIO_COPP_TOPOLOGY")
                    {
                        foreach (XmlNode topNode in tempNode)
                        {
                            // Every topology entry needs a non-empty ID. A missing ID attribute
                            // fails the same way as an empty one.
                            if (topNode.Attributes["ID"] == null || topNode.Attributes["ID"].Value == "")
                            {
                                System.Windows.Forms.MessageBox.Show("Please set a value for " + tempNode.Name + ".", "Error",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                return false;
                            }

                            //remove the temp attribute which is used to indicate the POPP topology is really selected by the user.
                            if (topNode.Attributes["ReferenceAppTypeCorrection"] != null)
                            {
                                ((XmlElement)topNode).RemoveAttribute("ReferenceAppType");
                                ((XmlElement)topNode).RemoveAttribute("ReferenceAppTypeCorrection");
                            }
                        }
                    }
                    else if (tempNode.Name == "DEV_INFOS")
                    {
                        // Each non-optional DEV_INFO needs a non-empty value. Its sub-entries are
                        // then checked whatever their own optional flag says. Sub-entries of an
                        // optional DEV_INFO are not checked at all.
                        foreach (XmlNode devInfoMapXml in tempNode)
                        {
                            if (!((XmlElement)devInfoMapXml).HasAttribute("optional") 
                             || devInfoMapXml.Attributes["optional"].Value != "true")
                            {
                                if (devInfoMapXml.Attributes["value"] == null || devInfoMapXml.Attributes["value"].Value == "")
                                {
                                    System.Windows.Forms.MessageBox.Show("Please set a value for " + devInfoMapXml.Attributes["name"].Value + ".", "Error",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                    return false;
                                }

                                if (devInfoMapXml.HasChildNodes)
                                {
                                    foreach (XmlNode subDevInfoMap in devInfoMapXml)
                                    {
                                        if (subDevInfoMap.Attributes["value"] == null || subDevInfoMap.Attributes["value"].Value == "")
                                        {
                                            System.Windows.Forms.MessageBox.Show("Please set a value for " + subDevInfoMap.Attributes["name"].Value + ".", "Error",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                            return false;
                                        }

                                        // A SampleRateMask of 0x00000000 has no rate bit set and
                                        // is rejected. Any nonzero mask, such as 0x00000001,
                                        // passes.
                                        if (subDevInfoMap.Attributes["name"].Value == "SampleRateMask"
                                         && subDevInfoMap.Attributes["value"].Value == "0x00000000")
                                        {
                                            System.Windows.Forms.MessageBox.Show("At least one sample rate should be selected.", "Error",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (tempNode.Name == "GROUP_DEVICES")
                    {
                        // Reached only when GROUP_DEVICES has children. With the group checkbox
                        // ticked, its ID is stamped as "1" again.
                        XmlNode serChannelNode = devInfoXml.SelectSingleNode("GROUP_DEVICES");
                        if (serChannelNode != null && isGrpDevChckBx.Checked)
                        {
                            String attrValue = ((XmlElement)serChannelNode).GetAttribute("ID");
                            ((XmlElement)tempNode).SetAttribute("ID", "1");
                        } 
                    }
                    else if (lowPwrListenCheckBox.Checked || highPwrListenCheckBox.Checked)
                    {
                        // Entries of LSM_TOPOLOGY_V2 are checked only when low- or high-power
                        // listen is ticked, so with both unticked empty IDs there pass. Because of
                        // the else-if chain, names handled in the earlier branches never reach
                        // this check.
                        if (tempNode.Name == "LSM_TOPOLOGY_V2")
                        {
                            foreach (XmlNode topNode in tempNode)
                            {
                                if (topNode.Attributes["ID"] == null || topNode.Attributes["ID"].Value == "")
                                {
                                    System.Windows.Forms.MessageBox.Show("Please set a value for " + tempNode.Name + ".", "Error",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                    return false;
                                }
                            }
                        }
                        
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs three checks in order: length, character set, then uniqueness. The first failure
        /// shows a message and returns false.
        /// </summary>
        private bool IsValidDeviceName(String devName)
        {
            // A name of 50 characters is accepted and one of 51 is rejected.
            if (devName.Length > 50)
            {
                MessageBox.Show("The device name is too long. The length should be less than 50.",
                            "Invalid Device Name!!!");
                return false;
            }

            // The negated class matches any character outside ASCII digits, letters and
            // underscore, so IsMatch means at least one bad character. For example, "Mic_1" passes
            // and "Mic-1" fails. An empty name passes this test.
            Regex regex = new Regex(@"[^\x30-\x39\x41-\x5A\x61-\x7A\x5F]");
            if (regex.IsMatch(devName))
            {
                MessageBox.Show("Some characters in the device name are invlaid.\r\n" +
                    "Device name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid Device Name!!!");

                return false;
            }

            foreach (XmlNode tmpNode in m_devPrptyListXml)
            {
                // Devices flagged DelDevice are skipped, so their names can be reused. The
                // comparison is case-sensitive, so "mic" and "Mic" count as different names.
                if ((tmpNode.Attributes["DelDevice"] == null) && (tmpNode.Attributes["name"].Value == devName))
                {
                    MessageBox.Show("This device name already exists. Please use another name", "Invalid Device Name!!!");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the chosen topology name to its ID through m_curLsmTopXmlDef. The ID is written on
        /// LSM_TOPOLOGY itself and on every child of LSM_TOPOLOGY_V2; when both nodes exist, both
        /// are updated. Choosing the placeholder or an empty text clears the ID and the label.
        /// </summary>
        private void lsmTopComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            String topName = ((ComboBox)sender).Text;
            XmlNode devPropertyInfo = ((XmlNode)m_curDevTreeNode.Tag);
            XmlNode tmpNode = devPropertyInfo.SelectSingleNode("LSM_TOPOLOGY");
            XmlNode tmpNode1 = devPropertyInfo.SelectSingleNode("LSM_TOPOLOGY_V2");

            if (tmpNode == null && tmpNode1 == null)
                return;

            // for lsm v1
            if (tmpNode != null)
            {
                if (topName != STR_SELECT_ONE && topName != "")
                {
                    // The name is placed in single quotes inside the XPath predicate and matched
                    // against the name attribute of TOPOLOGY entries.
                    XmlNode tmpmodNode = m_curLsmTopXmlDef.SelectSingleNode("TOPOLOGY[@name='" + topName + "']");
                    lsmTopIDLabel.Text = tmpmodNode.Attributes["ID"].Value;
                    ((XmlElement)tmpNode).SetAttribute("ID", tmpmodNode.Attributes["ID"].Value);
                }
                else
                {
                    ((XmlElement)tmpNode).SetAttribute("ID", "");
                    lsmTopIDLabel.Text = "";
                }

                // Only existing devices get the TopEdited marks, on the topology node and its
                // parent. A device being added gets none.
                if (!m_addingDevice)
                {
                    ((XmlElement)tmpNode).SetAttribute("TopEdited", "true");
                    ((XmlElement)tmpNode.ParentNode).SetAttribute("TopEdited", "true");
                }
            }

            if (tmpNode1 != null)
            {
                if (topName != STR_SELECT_ONE && topName != "")
                {
                    XmlNode tmpmodNode = m_curLsmTopXmlDef.SelectSingleNode("TOPOLOGY[@name='" + topName + "']");
                    lsmTopIDLabel.Text = tmpmodNode.Attributes["ID"].Value;
                    foreach (XmlNode node in tmpNode1.ChildNodes)
                    {
                        ((XmlElement)node).SetAttribute("ID", tmpmodNode.Attributes["ID"].Value);
                    }
                }
                else
                {
                    foreach (XmlNode node in tmpNode1.ChildNodes)
                    {
                        ((XmlElement)node).SetAttribute("ID", "");
                    }
                    lsmTopIDLabel.Text = "";
                }

                if (!m_addingDevice)
                {
                    ((XmlElement)tmpNode1).SetAttribute("TopEdited", "true");
                    ((XmlElement)tmpNode1.ParentNode).SetAttribute("TopEdited", "true");
                }
            }

        }

        /// <summary>
        /// Checks that both combo boxes have a selection and that the RX device is not already in a
        /// pair. It then adds a tree node, a PAIRED_DEVICE child under the RX device's XML, and an
        /// entry in m_spkrProtFbDevPairList.
        /// </summary>
        private void m_spkrProtPairAddButton_Click(object sender, EventArgs e)
        {
            // Change Color of old selected node.
            if (m_currentSpkrProtFbPairNode != null)
            {
                // Restores the previous node's colours so that only the new node will appear
                // highlighted.
                m_currentSpkrProtFbPairNode.BackColor = devPairTreeView.BackColor;
                m_currentSpkrProtFbPairNode.ForeColor = devPairTreeView.ForeColor;
            }

            if (m_txSpkrProtComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a TX device firstly.", "Error!");
                return;
            }
            if (m_rxSpkrProtComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!");
                return;
            }


            String txText = m_txSpkrProtComboBox.Text;
            String rxText = m_rxSpkrProtComboBox.Text;

            // Devices are looked up by their name attribute. If either one is not found, nothing
            // is added and no message is shown.
            XmlNode tmpTxNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "name", txText));
            XmlNode tmpRxNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "name", rxText));

            //Check if any one of RX device exist in device pair list.
            if (tmpTxNode != null && tmpRxNode != null)
            {
                String txID = tmpTxNode.Attributes["ID"].Value;
                String rxID = tmpRxNode.Attributes["ID"].Value;

                // The pair key joins the IDs with '&'. For example, TX 0x10 and RX 0x20 give
                // "0x10&0x20". The same string becomes the tree node's Tag and the list entry, and
                // the delete handler splits it again.
                String pairDevID = txID + "&" + rxID;
                foreach(String pairStr in m_spkrProtFbDevPairList)
                {
                    String[] tmpArr = pairStr.Split(new Char[] { '&' });
                    // An entry that does not split into exactly two parts ends the scan.
                    if (tmpArr == null || tmpArr.Length != 2)
                        break;
                    // The RX ID is compared with both halves, so an RX device already used on
                    // either side of any pair is refused. The TX ID is not checked, so one TX
                    // device can feed several RX devices.
                    if ((rxID == tmpArr[0]) || (rxID == tmpArr[1]))
                    {
                        MessageBox.Show("An RX device can be paired up with only one Tx device!!\r\n", "Error!");
                        m_txSpkrProtComboBox.Text = STR_SELECT_ONE;
                        m_txSpkrProtComboBox.Focus();
                        return;
                    }
                }

                // The tree node shows device names, while its Tag holds the IDs used for the XML
                // lookups.
                TreeNode node = new TreeNode(txText + "&" + rxText);
                node.Name = txText + "&" + rxText;
                node.Tag = pairDevID;
                m_currentSpkrProtFbPairNode = node;
                m_currentSpkrProtFbPairNode.BackColor = Color.Blue;
                m_currentSpkrProtFbPairNode.ForeColor = Color.White;
                m_spkrProtPairtreeView.SelectedNode = m_currentSpkrProtFbPairNode;
                // New pairs go under the first root node, which the AfterSelect handler treats as
                // the non-deletable parent.
                m_spkrProtPairtreeView.Nodes[0].Nodes.Add(node);

                // The pairing is stored on the RX device. SPKR_PROT_FB_DEVICE_PAIR is created on
                // demand with a fixed paramID, and each PAIRED_DEVICE child holds a TX ID.
                XmlNode tmpNode = tmpRxNode.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");
                if (tmpNode == null)
                {
                    tmpNode = tmpRxNode.OwnerDocument.CreateElement("SPKR_PROT_FB_DEVICE_PAIR");
                    ((XmlElement)tmpNode).SetAttribute("paramID", "0x00012E10");
                    tmpRxNode.AppendChild(tmpNode);
                }

                XmlElement tempPairNode = tmpNode.OwnerDocument.CreateElement("PAIRED_DEVICE");
                tempPairNode.SetAttribute("ID", txID);
                tmpNode.AppendChild(tempPairNode);
                ((XmlElement)tmpNode).SetAttribute("Edited", "true");
                ((XmlElement)tmpRxNode).SetAttribute("Edited", "true");

                m_spkrProtFbDevPairList.Add(pairDevID);
            }
        }

        /// <summary>
        /// Removes the selected pair from the RX device's XML, from m_spkrProtFbDevPairList and
        /// from the tree. It then moves the selection to a sibling node.
        /// </summary>
        private void m_spkrProtDeleteButton_Click(object sender, EventArgs e)
        {
            if (m_currentSpkrProtFbPairNode != null)
            {
                String pairDevID = m_currentSpkrProtFbPairNode.Tag.ToString();
                // The Tag is split at the first '&'. For example, "0x10&0x20" has '&' at index 4,
                // which gives TX "0x10" and RX "0x20".
                int index = pairDevID.IndexOf("&");
                String txDevID = pairDevID.Substring(0, index);
                String rxDevID = pairDevID.Substring(index + 1);

                // The RX device is found by its ID attribute. If the device or its pairing child
                // is missing, the XML is left unchanged, but the list and tree are still updated.
                XmlNode tmpDevNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "ID", rxDevID));
                if (tmpDevNode != null)
                {
                    XmlNode tmpNode = tmpDevNode.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");
                    if (tmpNode != null)
                    {
                        XmlNode delTmpDevNode = tmpNode.SelectSingleNode(ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));
                        if (delTmpDevNode != null)
                        {
                            tmpNode.RemoveChild(delTmpDevNode);
                            ((XmlElement)tmpNode).SetAttribute("Edited", "true");
                            ((XmlElement)tmpDevNode).SetAttribute("Edited", "true");
                        }
                    }
                }

                m_spkrProtFbDevPairList.Remove(pairDevID);

                // prevNode gets the following sibling and nextNode the preceding one. Both are
                // read before the removal, because after it the node has no siblings.
                TreeNode prevNode = m_currentSpkrProtFbPairNode.NextNode;
                TreeNode nextNode = m_currentSpkrProtFbPairNode.PrevNode;
                m_spkrProtPairtreeView.Nodes[0].Nodes.Remove(m_currentSpkrProtFbPairNode);

                // The following sibling is chosen first, then the preceding one. With neither, the
                // selection is cleared, Delete_AudioECPair is disabled and the handler returns
                // early.
                if (prevNode == null)
                {
                    if (nextNode == null)
                    {
                        m_currentSpkrProtFbPairNode = null;
                        m_spkrProtPairtreeView.Refresh();
                        this.Delete_AudioECPair.Enabled = false;
                        return;
                    }
                    else
                    {
                        m_currentSpkrProtFbPairNode = nextNode;
                    }
                }
                else
                {
                    m_currentSpkrProtFbPairNode = prevNode;
                }

                // Calls the AfterSelect handler directly to highlight the new current node and
                // update the delete button. The tree view's SelectedNode is not changed here.
                m_spkrProtPairtreeView_AfterSelect(m_spkrProtPairtreeView, new TreeViewEventArgs(m_currentSpkrProtFbPairNode));
            }
        }

        /// <summary>
        /// Clears the old highlight first. Selecting the root, which has no parent, clears the
        /// current pair and disables delete. Any other node becomes current and is highlighted, and
        /// delete is enabled unless the view is read-only.
        /// </summary>
        private void m_spkrProtPairtreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Change Color of the selected node.
            if (m_currentSpkrProtFbPairNode != null)
            {
                m_currentSpkrProtFbPairNode.BackColor = m_spkrProtPairtreeView.BackColor;
                m_currentSpkrProtFbPairNode.ForeColor = m_spkrProtPairtreeView.ForeColor;
            }

            if (e.Node.Parent == null)
            {
                m_currentSpkrProtFbPairNode = null;
                m_spkrProtDeleteButton.Enabled = false;
                return;
            }

            if(!m_isReadOnly)
                m_spkrProtDeleteButton.Enabled = true;
            m_currentSpkrProtFbPairNode = e.Node;

            // Change Color of the selected node.
            m_currentSpkrProtFbPairNode.BackColor = System.Drawing.Color.Blue;
            m_currentSpkrProtFbPairNode.ForeColor = System.Drawing.Color.White;

        }

        /// <summary>
        /// Parses the ID and validates the name for length, emptiness and character set, then
        /// rejects an ID or name already in the list. It then records the FSID in the list view,
        /// m_vocVolFsidGlbList and the global VFSID_INDEX_LIST, and clears Delete marks on matching
        /// device entries.
        /// </summary>
        private void m_buttonAddFSID_Click(object sender, EventArgs e)
        {
            UInt32 ID = 0;
            try
            {
                // Text that ConvertStringToUI32 cannot parse throws, and the catch reports it with
                // the raw text.
                ID = ConverterUtils.ConvertStringToUI32(m_textBoxFSID_ID.Text);
            }
            catch
            {
                MessageBox.Show("The FSID ID is invalid: " + m_textBoxFSID_ID.Text, "Error");
                m_textBoxFSID_ID.Focus();
                return;
            }

            // Length is checked before emptiness. A 51-character name is refused here, while 50 is
            // allowed.
            if (m_textBoxFSID_Name.Text.Length > 50)
            {
                MessageBox.Show("The FSID name is too long. The length should be less than 50.", "Error");
                    m_textBoxFSID_Name.Focus();
                    return;
            }

            if (String.IsNullOrEmpty(m_textBoxFSID_Name.Text))
            {
                MessageBox.Show("The FSID name cannot be empty.", "Error");
                m_textBoxFSID_Name.Focus();
                return;
            }

            Regex regex = new Regex(@"[^\x30-\x39\x41-\x5A\x61-\x7A\x5F]");
            if (regex.IsMatch(m_textBoxFSID_Name.Text))
            {
                MessageBox.Show("Some characters in the FSID name are invalid.\r\n" +
                    " FSID name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Error");

                m_textBoxFSID_Name.Focus();
                return;
            }

            foreach (ListViewItem item in m_listViewFSID.Items)
            {
                // For each row, the ID is compared first and then the name. The stored ID text is
                // parsed with ConvertStringToI32 and compared with the unsigned ID. The name
                // comparison is case-sensitive.
                if (ConverterUtils.ConvertStringToI32(item.SubItems[1].Text) == ID)
                {
                    MessageBox.Show("The FSID ID: " + m_textBoxFSID_ID.Text + " already exists.", "Error");
                    m_textBoxFSID_ID.Focus();
                    return;
                }
                else if (item.SubItems[0].Text == m_textBoxFSID_Name.Text)
                {
                    MessageBox.Show("The FSID Name: " + m_textBoxFSID_Name.Text + " already exists.", "Error");
                    m_textBoxFSID_Name.Focus();
                    return;
                }
            }

            // The array is sized to the column count. Column 0 holds the name and column 1 holds
            // the ID as "0x" plus eight hex digits; for example, 255 becomes "0x000000FF". Any
            // further columns stay null.
            String[] itemString = new String[m_listViewFSID.Columns.Count];
            itemString[1] = "0x" + ID.ToString("X8");
            itemString[0] = m_textBoxFSID_Name.Text;

            ListViewItem lstItem = new ListViewItem(itemString);
            m_listViewFSID.Items.Add(lstItem);

            m_vocVolFsidGlbList.Add(ID, m_textBoxFSID_Name.Text);

            // Without a VFSID_INDEX_LIST node, only the list view and m_vocVolFsidGlbList get the
            // new FSID.
            XmlNode tmpNode = m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST");
            if (tmpNode != null)
            {
                XmlElement newElement = tmpNode.OwnerDocument.CreateElement("Index_Node");
                newElement.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(ID));
                newElement.SetAttribute("name", m_textBoxFSID_Name.Text);
                tmpNode.AppendChild(newElement);
                ((XmlElement)tmpNode).SetAttribute("Edited", "true");
                ((XmlElement)tmpNode.ParentNode).SetAttribute("Edited", "true");
            }

            // An ID removed earlier leaves device entries marked Delete="true", and clearing the
            // mark brings them back. Only the first entry with a matching ID in each group is
            // looked at. No Edited flags are set in this pass.
            foreach (XmlNode devNode in m_devPrptyListXml.ChildNodes)
            {
                XmlNode vfsidNode = devNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
                if (vfsidNode != null)
                {
                    foreach (XmlNode groupNode in vfsidNode.ChildNodes)
                    {
                        for (int i = 0; i < groupNode.ChildNodes.Count; ++i)
                        {
                            XmlNode tmpIndexNode = groupNode.ChildNodes[i];

                            if(ID == ConverterUtils.ConvertStringToUI32(tmpIndexNode.Attributes["ID"].Value))
                            {
                                if(tmpIndexNode.Attributes["Delete"] == null)
                                    break;

                                ((XmlElement)tmpIndexNode).RemoveAttribute("Delete");
                                break;
                            }
                        }

                    }
                }
            }
          
            m_textBoxFSID_ID.Text = "";
            m_textBoxFSID_Name.Text = "";
        }

        /// <summary>
        /// Handles each selected FSID in turn. It removes the FSID from the list view,
        /// m_vocVolFsidGlbList and VFSID_INDEX_LIST, and marks matching device entries with Delete
        /// together with edit flags on their parents.
        /// </summary>
        private void m_buttonRemoveFSID_Click(object sender, EventArgs e)
        {
            if (m_listViewFSID.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select atleast one FSID to remove.", "Error");
                return;
            }

            foreach (ListViewItem item in m_listViewFSID.SelectedItems)
            {
                UInt32 ID = ConverterUtils.ConvertStringToUI32(item.SubItems[1].Text);
                // ID 0 is the default FSID and is never removed. The continue lets the other
                // selected items still be processed.
                if (ID == 0)
                {
                    MessageBox.Show("Cannot delete default FSID", "Error");
                    continue;
                }

                m_listViewFSID.Items.Remove(item);

                if (m_vocVolFsidGlbList.ContainsKey(ID))
                    m_vocVolFsidGlbList.Remove(ID);

                XmlNode tmpFSIDIndexNode = m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST");
                if (tmpFSIDIndexNode != null)
                {
                    foreach (XmlNode tmpIndexNode in tmpFSIDIndexNode.ChildNodes)
                    {
                        // Index entries without an ID are skipped. The break follows RemoveChild
                        // at once, so the foreach does not continue over the changed child list.
                        if (((XmlElement)tmpIndexNode).HasAttribute("ID"))
                        {
                            UInt32 indexID = ConverterUtils.ConvertStringToUI32(tmpIndexNode.Attributes["ID"].Value);
                            if (indexID == ID)
                            {
                                tmpFSIDIndexNode.RemoveChild(tmpIndexNode);

                                ((XmlElement)tmpFSIDIndexNode).SetAttribute("Edited", "true");
                                ((XmlElement)tmpFSIDIndexNode.ParentNode).SetAttribute("Edited", "true");
                                break;
                            }
                        }
                    }
                }

                // Device entries are marked rather than removed. Edited goes on the group and the
                // device, and PairEdited on VFSID_DEVICE_CONFIG, so later processing can tell that
                // the FSID was dropped.
                foreach (XmlNode devNode in m_devPrptyListXml.ChildNodes)
                {
                    XmlNode vfsidNode = devNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
                    if (vfsidNode != null)
                    {
                        foreach (XmlNode groupNode in vfsidNode.ChildNodes)
                        {
                            for (int i = 0; i < groupNode.ChildNodes.Count; ++i)
                            {
                                XmlNode tmpIndexNode = groupNode.ChildNodes[i];

                                if(ID == ConverterUtils.ConvertStringToUI32(tmpIndexNode.Attributes["ID"].Value))
                                {
                                    ((XmlElement)tmpIndexNode).SetAttribute("Delete", "true");
                                    ((XmlElement)groupNode).SetAttribute("Edited", "true");
                                    ((XmlElement)vfsidNode).SetAttribute("PairEdited", "true");
                                    ((XmlElement)devNode).SetAttribute("Edited", "true");
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// Moves focus to the FSID panel as soon as the pointer enters it, without a click.
        /// </summary>
        private void m_panelVocFsidList_MouseEnter(object sender, EventArgs e)
        {
            m_panelVocFsidList.Focus();
        }

        /// <summary>
        /// Moves focus to the right-hand panel of the split container when the pointer enters the
        /// container.
        /// </summary>
        private void m_splitContainer_MouseEnter(object sender, EventArgs e)
        {
            m_splitContainer.Panel2.Focus();
        }
#region UI Fucntions
        private void configAddButton_Click(object sender, EventArgs e)
        {
            ShowAddAppTypeControls();
        }

        private void configCancelButton_Click(object sender, EventArgs e)
        {
            HideAddAppTypeControls();
        }
        #endregion
        /// <summary>
        /// Reads the DirectionMask DEV_INFO nested under DeviceType in a device's DEV_INFOS and
        /// converts its value attribute to an unsigned integer. If that path is missing, tmpNode is
        /// null and reading Attributes throws NullReferenceException.
        /// </summary>
        public static UInt32 GetDeviceDirection(XmlNode deviceNode)
        {
            XmlNode tmpNode = deviceNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']/DEV_INFO[@name='DirectionMask']");
            UInt32 direction = ConverterUtils.ConvertIDStrToUInt32(tmpNode.Attributes["value"].Value);
            return direction;
        }
    }
}

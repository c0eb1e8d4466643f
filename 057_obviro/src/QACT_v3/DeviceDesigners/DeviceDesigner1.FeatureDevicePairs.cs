/*
 * Adds and removes pairs of devices in a device-property XML document, for ANC, AANC, audio
 * echo-cancellation record, its tx-to-any variant and native-to-remote APQ/MDM mappings. Each add
 * handler checks the user's combo box or text box choices and looks up the Device elements. It
 * rejects a tag already in that kind's in-memory list, adds a highlighted tree node whose Tag
 * holds "ID&ID", and writes a PAIRED_DEVICE child into a group element on one of the two devices.
 * Each delete handler parses the selected node's tag back into IDs, changes the XML, removes the
 * list entry and tree node, and moves the selection to a neighbouring node. For every kind, a
 * current-node field, a tag list, a tree and the XML must change together, because the lists are
 * the only duplicate check.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections.Generic;
namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1:BaseDeviceDesigner
    {
        #region ANC related Device
        /// <summary>
        /// Adds the pair chosen in the two ANC combo boxes. The pair is stored on the RX device:
        /// its ANC_DEVICE_PAIR group gets a PAIRED_DEVICE whose ID is the TX device's ID. The tree
        /// node shows "txName&amp;rxName" and carries the tag "txID&amp;rxID", which
        /// delANCDevPairButton_Click later splits to find the same XML element.
        /// </summary>
        private void addANCDevPairButton_Click(object sender, EventArgs e)
        {

            #region ANC Related
            // The old current node's highlight is removed before validation, so even a rejected
            // add leaves no node painted blue.
            if (m_currentANCPairNode != null)
            {
                m_currentANCPairNode.BackColor = ANCDevPairTreeView.BackColor;
                m_currentANCPairNode.ForeColor = ANCDevPairTreeView.ForeColor;
            }

            // STR_SELECT_ONE is the placeholder text, so matching it means no device was chosen.
            if (txANCDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a TX device firstly.", "Error!");
                return;
            }

            if (rxANCDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!");
                return;
            }

            string txDev = txANCDevComboBox.Text;
            string rxDev = rxANCDevComboBox.Text;

            // Devices are found by display name here but by ID in the delete handler, which is why
            // the tag keeps IDs rather than names.
            XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", txDev));
            XmlNode rxDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", rxDev));

            // If either name has no Device element, nothing further happens: no tree node, no XML
            // change and no list entry.
            if ((txDevNode != null) && (rxDevNode != null))
            {
                string txDevID = txDevNode.Attributes["ID"].Value;
                string rxDevID = rxDevNode.Attributes["ID"].Value;
                // Example: TX ID "5" and RX ID "9" give the tag "5&9". Order matters, so "9&5"
                // counts as a different pair.
                string tagStr = txDevID + "&" + rxDevID;

                // The in-memory list, not the XML, is the duplicate check. A pair soft-deleted
                // with DelPair is no longer in the list, so it can be added again.
                if (m_ANCdevPairList.Contains(tagStr))
                {
                    MessageBox.Show("This ANC device pair already exists, please select another one.", "Error!");
                    // On a duplicate, only the TX choice is reset and focused so the user picks
                    // again; the RX choice is kept.
                    txANCDevComboBox.Text = STR_SELECT_ONE;
                    txANCDevComboBox.Focus();
                    return;
                }

                // Text and Name use device names for display, while Tag uses IDs for the XML
                // lookups.
                TreeNode devPairNode = new TreeNode(txDev + "&" + rxDev);
                devPairNode.Name = txDev + "&" + rxDev;
                devPairNode.Tag = tagStr;
                m_currentANCPairNode = devPairNode;
                // Blue on white is the same highlight the selection handlers give the current
                // node.
                m_currentANCPairNode.BackColor = Color.Blue;
                m_currentANCPairNode.ForeColor = Color.White;
                ANCDevPairTreeView.SelectedNode = m_currentANCPairNode;
                // Every pair node is a child of the tree's first root node, which must already
                // exist.
                ANCDevPairTreeView.Nodes[0].Nodes.Add(devPairNode);

                // handle RX device node
                XmlNode txDevPairNodeParent = rxDevNode.SelectSingleNode("ANC_DEVICE_PAIR");
                // The group element is created on demand, once per RX device, with a fixed
                // paramID.
                if (txDevPairNodeParent == null)
                {
                    txDevPairNodeParent = rxDevNode.OwnerDocument.CreateElement("ANC_DEVICE_PAIR");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("paramID", "0x000113AC");
                    rxDevNode.AppendChild(txDevPairNodeParent);
                }

                // append the paired device node
                XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                    ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));
                // An existing element that carries DelPair was soft-deleted earlier. Removing the
                // mark restores it instead of creating a second PAIRED_DEVICE for the same ID.
                if (pairedDevNode != null)
                {
                    if (pairedDevNode.Attributes["DelPair"] != null)
                    {
                        ((XmlElement)pairedDevNode).RemoveAttribute("DelPair");
                    }
                }
                else
                {
                    // NewPair marks the element as created in this session, so a later delete
                    // removes it outright instead of marking it. PairEdited and Edited flag the
                    // group and the RX device as changed.
                    XmlElement pairedDevNode_new = txDevPairNodeParent.OwnerDocument.CreateElement(
                        "PAIRED_DEVICE");
                    pairedDevNode_new.SetAttribute("ID", txDevID);
                    txDevPairNodeParent.AppendChild(pairedDevNode_new);
                    pairedDevNode_new.SetAttribute("NewPair", "true");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                    ((XmlElement)rxDevNode).SetAttribute("Edited", "true");
                }

                // The same tag string is removed again by the delete handler.
                m_ANCdevPairList.Add(tagStr);
            }
            #endregion ANC Related
        }
        /// <summary>
        /// Removes the currently selected ANC pair. It splits the tag at the first '&amp;' into TX
        /// and RX IDs and looks up the device by the RX ID, because the add handler stores ANC
        /// pairs on the RX device. The local named txDevNode therefore holds the RX device.
        /// </summary>
        private void delANCDevPairButton_Click(object sender, EventArgs e)
        {

            #region ANC Related
            if (m_currentANCPairNode != null)
            {
                // The add handler always builds the tag with a '&', so IndexOf finds a separator;
                // a tag without one would make Substring throw.
                string enCode = m_currentANCPairNode.Tag.ToString();
                int separatorIndex = enCode.IndexOf("&");
                string txDevID = enCode.Substring(0, separatorIndex);
                string rxDevID = enCode.Substring(separatorIndex + 1);

                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                    ConverterUtils.GetXmlPath("Device", "ID", rxDevID));

                if (txDevNode != null)
                {
                    // If any of the three XML lookups fails, the XML is left alone, but the list
                    // entry and tree node are still removed below.
                    XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("ANC_DEVICE_PAIR");
                    if (txDevPairNodeParent != null)
                    {
                        XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                            ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));

                        if (pairedDevNode != null)
                        {
                            // There are two delete modes. A pair added in this session (NewPair)
                            // is removed from the XML. A pair from the loaded document is kept but
                            // marked DelPair, with PairEdited and Edited set, so the removal is
                            // recorded in the document.
                            if (pairedDevNode.Attributes["NewPair"] != null)
                            {
                                txDevPairNodeParent.RemoveChild(pairedDevNode);

                                // if no paired device node, it also will be deleted
                                if (txDevPairNodeParent.ChildNodes.Count == 0)
                                {
                                    txDevNode.RemoveChild(txDevPairNodeParent);
                                }
                            }
                            else
                            {
                                ((XmlElement)pairedDevNode).SetAttribute("DelPair", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }
                }

                // Removing the tag lets the same pair be added again later.
                m_ANCdevPairList.Remove(enCode);

                // Neighbours are read before the node leaves the root's collection, because a
                // detached node has no siblings.
                TreeNode nextNode = m_currentANCPairNode.NextNode;
                TreeNode prevNode = m_currentANCPairNode.PrevNode;

                ANCDevPairTreeView.Nodes[0].Nodes.Remove(m_currentANCPairNode);

                // Selection moves to the next sibling, or else the previous one. With neither
                // left, nothing is current and delete is disabled.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        m_currentANCPairNode = null;
                        devPairTreeView.Refresh();
                        delANCDevPairButton.Enabled = false;
                    }
                    else
                    {
                        m_currentANCPairNode = prevNode;
                        // Calling the selection handler directly repaints the new current node and
                        // updates the buttons as a user selection would.
                        ANCDevPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentANCPairNode));
                    }
                }
                else
                {
                    m_currentANCPairNode = nextNode;
                    ANCDevPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentANCPairNode));
                }
            }
            #endregion ANC Related
        }
        #endregion ANC Related

        #region AANC Related
        /// <summary>
        /// Adds an AANC pair the same way ANC pairs are added: under the RX device's
        /// AANC_DEVICE_PAIR group, keyed by the TX ID. It then also creates the matching general
        /// pair, shown in devPairTreeView, listed in m_devPairList and stored on the TX device's
        /// DEVICE_PAIR group, keyed by the RX ID.
        /// </summary>
        private void addAANCDevPairButton_Click(object sender, EventArgs e)
        {


            #region AANC Related
            if (m_currentAANCPairNode != null)
            {
                m_currentAANCPairNode.BackColor = AANCDevPairTreeView.BackColor;
                m_currentAANCPairNode.ForeColor = AANCDevPairTreeView.ForeColor;
            }

            if (txAANCDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a TX device firstly.", "Error!");
                return;
            }

            if (rxAANCDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!");
                return;
            }

            string txDev = txAANCDevComboBox.Text;
            string rxDev = rxAANCDevComboBox.Text;

            XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", txDev));
            XmlNode rxDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", rxDev));

            if ((txDevNode != null) && (rxDevNode != null))
            {
                string txDevID = txDevNode.Attributes["ID"].Value;
                string rxDevID = rxDevNode.Attributes["ID"].Value;
                string tagStr = txDevID + "&" + rxDevID;

                // This duplicate check covers AANC pairs only; the general pair list is checked
                // separately further down.
                if (m_AANCdevPairList.Contains(tagStr))
                {
                    MessageBox.Show("This device pair already exists, please select another one.", "Error!");
                    // As with ANC, only the TX choice is reset and focused on a duplicate.
                    txAANCDevComboBox.Text = STR_SELECT_ONE;
                    txAANCDevComboBox.Focus();
                    return;
                }

                TreeNode devPairNode = new TreeNode(txDev + "&" + rxDev);
                devPairNode.Name = txDev + "&" + rxDev;
                devPairNode.Tag = tagStr;
                m_currentAANCPairNode = devPairNode;
                m_currentAANCPairNode.BackColor = Color.Blue;
                m_currentAANCPairNode.ForeColor = Color.White;
                AANCDevPairTreeView.SelectedNode = m_currentAANCPairNode;
                AANCDevPairTreeView.Nodes[0].Nodes.Add(devPairNode);

                // handle RX device node
                XmlNode txDevPairNodeParent = rxDevNode.SelectSingleNode("AANC_DEVICE_PAIR");
                if (txDevPairNodeParent == null)
                {
                    txDevPairNodeParent = rxDevNode.OwnerDocument.CreateElement("AANC_DEVICE_PAIR");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("paramID", "0x00012E54");
                    rxDevNode.AppendChild(txDevPairNodeParent);
                }

                // append the paired device node
                XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                    ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));
                if (pairedDevNode != null)
                {
                    if (pairedDevNode.Attributes["DelPair"] != null)
                    {
                        ((XmlElement)pairedDevNode).RemoveAttribute("DelPair");
                    }
                }
                else
                {
                    XmlElement pairedDevNode_new = txDevPairNodeParent.OwnerDocument.CreateElement(
                        "PAIRED_DEVICE");
                    pairedDevNode_new.SetAttribute("ID", txDevID);
                    txDevPairNodeParent.AppendChild(pairedDevNode_new);
                    pairedDevNode_new.SetAttribute("NewPair", "true");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                    ((XmlElement)rxDevNode).SetAttribute("Edited", "true");
                }

                // The AANC pair is complete at this point; the rest of the handler only adds the
                // general pair.
                m_AANCdevPairList.Add(tagStr);


                #region buildin pair
                // If the general pair already exists, the handler returns with the AANC pair added
                // and the existing general pair untouched.
                if (m_devPairList.Contains(tagStr))
                {
                    return;

                }

                TreeNode devPairNode_tx = new TreeNode(txDev + "&" + rxDev);
                devPairNode_tx.Name = txDev + "&" + rxDev;
                devPairNode_tx.Tag = tagStr;
                // The new general pair also becomes the current, highlighted node of
                // devPairTreeView.
                m_currentPairNode = devPairNode_tx;
                m_currentPairNode.BackColor = Color.Blue;
                m_currentPairNode.ForeColor = Color.White;
                devPairTreeView.SelectedNode = m_currentPairNode;
                devPairTreeView.Nodes[0].Nodes.Add(devPairNode_tx);

                // handle TX device node

                txDevPairNodeParent = txDevNode.SelectSingleNode("DEVICE_PAIR");
                if (txDevPairNodeParent == null)
                {
                    txDevPairNodeParent = txDevNode.OwnerDocument.CreateElement("DEVICE_PAIR");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("paramID", "0x000113A9");
                    txDevNode.AppendChild(txDevPairNodeParent);
                }

                // append the paired device node
                pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                    ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));
                // Same rule as above: a soft-deleted entry is restored by dropping DelPair rather
                // than duplicated.
                if (pairedDevNode != null)
                {
                    if (pairedDevNode.Attributes["DelPair"] != null)
                    {
                        ((XmlElement)pairedDevNode).RemoveAttribute("DelPair");
                    }
                }
                else
                {
                    // New general entries get NewPair too, so deleting them in the same session
                    // removes them outright.
                    XmlElement pairedDevNode_new = txDevPairNodeParent.OwnerDocument.CreateElement(
                        "PAIRED_DEVICE");
                    pairedDevNode_new.SetAttribute("ID", rxDevID);
                    txDevPairNodeParent.AppendChild(pairedDevNode_new);
                    pairedDevNode_new.SetAttribute("NewPair", "true");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                    ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                }


                // Recording the tag makes the Contains check above skip this pair the next time it
                // is added through AANC.
                m_devPairList.Add(tagStr);
                #endregion
            }
            #endregion AANC Related

        }

        /// <summary>
        /// Removes the selected AANC pair from the RX device's AANC_DEVICE_PAIR group, using the
        /// same NewPair-remove or DelPair-mark rule as ANC. It touches only the AANC XML entry,
        /// list and tree; the general pair created alongside it is left as it is.
        /// </summary>
        private void delAANCDevPairButton_Click(object sender, EventArgs e)
        {


            #region AANC Related
            if (m_currentAANCPairNode != null)
            {
                // The tag is "txID&rxID", as built by addAANCDevPairButton_Click, and is split at
                // the first '&'.
                string enCode = m_currentAANCPairNode.Tag.ToString();
                int separatorIndex = enCode.IndexOf("&");
                string txDevID = enCode.Substring(0, separatorIndex);
                string rxDevID = enCode.Substring(separatorIndex + 1);

                // The lookup uses the RX ID, because AANC pairs are stored on the RX device.
                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                    ConverterUtils.GetXmlPath("Device", "ID", rxDevID));

                if (txDevNode != null)
                {
                    XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("AANC_DEVICE_PAIR");
                    if (txDevPairNodeParent != null)
                    {
                        XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                            ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));

                        if (pairedDevNode != null)
                        {
                            // An element created this session is dropped, and its group goes too
                            // once empty; a loaded one is only marked DelPair.
                            if (pairedDevNode.Attributes["NewPair"] != null)
                            {
                                txDevPairNodeParent.RemoveChild(pairedDevNode);

                                // if no paired device node, it also will be deleted
                                if (txDevPairNodeParent.ChildNodes.Count == 0)
                                {
                                    txDevNode.RemoveChild(txDevPairNodeParent);
                                }
                            }
                            else
                            {
                                ((XmlElement)pairedDevNode).SetAttribute("DelPair", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }
                }

                // Removing the tag lets this AANC pair be added again.
                m_AANCdevPairList.Remove(enCode);

                // Neighbours are captured before removal, because the detached node no longer has
                // siblings.
                TreeNode nextNode = m_currentAANCPairNode.NextNode;
                TreeNode prevNode = m_currentAANCPairNode.PrevNode;

                AANCDevPairTreeView.Nodes[0].Nodes.Remove(m_currentAANCPairNode);

                // The next sibling is preferred, then the previous; with neither left, nothing is
                // current.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        m_currentAANCPairNode = null;
                        devPairTreeView.Refresh();
                        delANCDevPairButton.Enabled = false;
                    }
                    else
                    {
                        m_currentAANCPairNode = prevNode;
                        AANCDevPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentAANCPairNode));
                    }
                }
                else
                {
                    m_currentAANCPairNode = nextNode;
                    AANCDevPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentAANCPairNode));
                }
            }
            #endregion AANC Related


        }
        #endregion AANC Related

        #region Aud EC REC related
        /// <summary>
        /// Adds an audio EC record pair. Unlike ANC, the pair is stored on the TX device: its
        /// AUDIO_REC_DEVICE_PAIR group gets a PAIRED_DEVICE whose ID is the RX device's ID. Under
        /// m_UniquePairPolicy, each TX device can be used in one pair only.
        /// </summary>
        private void AudECDevPairAddButton_Click(object sender, EventArgs e)
        {
            if (m_currentAudECDevPairNode != null)
            {
                m_currentAudECDevPairNode.BackColor = devPairTreeView.BackColor;
                m_currentAudECDevPairNode.ForeColor = devPairTreeView.ForeColor;
            }

            if (txRecComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a TX device firstly.", "Error!");
                return;
            }

            if (rxRecComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!");
                return;
            }

            string txDev = txRecComboBox.Text;
            string rxDev = rxRecComboBox.Text;

            XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", txDev));
            XmlNode rxDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", rxDev));

            if ((txDevNode != null) && (rxDevNode != null))
            {
                string txDevID = txDevNode.Attributes["ID"].Value;
                string rxDevID = rxDevNode.Attributes["ID"].Value;
                string tagStr = txDevID + "&" + rxDevID;

                // Duplicates are found by the "txID&rxID" tag in m_AudioECRecorddevPairList.
                if (m_AudioECRecorddevPairList.Contains(tagStr))
                {
                    MessageBox.Show("This device pair already exists, please select another one.", "Error!");
                    txRecComboBox.Text = STR_SELECT_ONE;
                    txRecComboBox.Focus();
                    return;
                }

                TreeNode devPairNode = new TreeNode(txDev + "&" + rxDev);
                devPairNode.Name = txDev + "&" + rxDev;
                devPairNode.Tag = tagStr;
                m_currentAudECDevPairNode = devPairNode;
                m_currentAudECDevPairNode.BackColor = Color.Blue;
                m_currentAudECDevPairNode.ForeColor = Color.White;
                AudioECDevicePairList.SelectedNode = m_currentAudECDevPairNode;
                // The node goes under the root when the tree has one, and otherwise becomes a
                // top-level node.
                if (AudioECDevicePairList.Nodes.Count > 0)
                {
                    AudioECDevicePairList.Nodes[0].Nodes.Add(devPairNode);
                }
                else
                {
                    AudioECDevicePairList.Nodes.Add(devPairNode);
                }


                // handle TX device node
                XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");
                // The group is created on demand on the TX device with a fixed paramID.
                if (txDevPairNodeParent == null)
                {
                    txDevPairNodeParent = txDevNode.OwnerDocument.CreateElement("AUDIO_REC_DEVICE_PAIR");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("paramID", "0x000113B2");
                    txDevNode.AppendChild(txDevPairNodeParent);
                }

                // append the paired device node
                XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                    ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));
                // A soft-deleted entry is restored by removing DelPair, so no second element is
                // created.
                if (pairedDevNode != null)
                {
                    if (pairedDevNode.Attributes["DelPair"] != null)
                    {
                        ((XmlElement)pairedDevNode).RemoveAttribute("DelPair");
                    }
                }
                else
                {
                    // Besides PairEdited, this group also gets Edited, as does the TX device.
                    XmlElement pairedDevNode_new = txDevPairNodeParent.OwnerDocument.CreateElement(
                        "PAIRED_DEVICE");
                    pairedDevNode_new.SetAttribute("ID", rxDevID);
                    txDevPairNodeParent.AppendChild(pairedDevNode_new);
                    pairedDevNode_new.SetAttribute("NewPair", "true");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("Edited", "true");
                    ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                }


                m_AudioECRecorddevPairList.Add(tagStr);

                // With the unique-pair policy, the TX device is taken out of the TX combo box so
                // it cannot be chosen again until its pair is deleted. Both combos go back to the
                // placeholder.
                if (m_UniquePairPolicy)
                {
                    txRecComboBox.Items.Remove(txDev);
                    txRecComboBox.Text = STR_SELECT_ONE;
                    rxRecComboBox.Text = STR_SELECT_ONE;
                }
            }
        }
        /// <summary>
        /// Removes the selected audio EC record pair. The node text supplies the TX device name for
        /// the combo box, and the tag supplies the IDs. The pair is looked up on the TX device,
        /// which is where the add handler stores it.
        /// </summary>
        private void Delete_AudioECPair_Click(object sender, EventArgs e)
        {
            if (m_currentAudECDevPairNode != null)
            {
                // Example: text "Mic&Spk" gives txDevName "Mic". Both parts come from the first
                // '&' split, but only the TX name is used later.
                string keyName = m_currentAudECDevPairNode.Text;
                int separatorIndex = keyName.IndexOf("&");
                string txDevName = keyName.Substring(0, separatorIndex);
                string rxDevName = keyName.Substring(separatorIndex + 1);

                string enCode = m_currentAudECDevPairNode.Tag.ToString();
                separatorIndex = enCode.IndexOf("&");
                string txDevID = enCode.Substring(0, separatorIndex);
                string rxDevID = enCode.Substring(separatorIndex + 1);

                // The lookup uses the TX ID, because this kind is stored on the TX device and
                // keyed by the RX ID.
                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                    ConverterUtils.GetXmlPath("Device", "ID", txDevID));

                if (txDevNode != null)
                {
                    XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");
                    if (txDevPairNodeParent != null)
                    {
                        XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                            ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));

                        if (pairedDevNode != null)
                        {
                            // An element created this session is removed; unlike ANC, the group
                            // itself stays even if it becomes empty. A loaded element is marked
                            // DelPair, and the group and device are flagged.
                            if (pairedDevNode.Attributes["NewPair"] != null)
                            {
                                txDevPairNodeParent.RemoveChild(pairedDevNode);
                            }
                            else
                            {
                                ((XmlElement)pairedDevNode).SetAttribute("DelPair", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("Edited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }
                }

                // Removing the tag lets the pair be added again.
                m_AudioECRecorddevPairList.Remove(enCode);

                // Neighbours are read before the node is detached, since a removed node has no
                // siblings.
                TreeNode nextNode = m_currentAudECDevPairNode.NextNode;
                TreeNode prevNode = m_currentAudECDevPairNode.PrevNode;

                // Pair nodes are removed from under the first root node.
                AudioECDevicePairList.Nodes[0].Nodes.Remove(m_currentAudECDevPairNode);

                // Selection moves to the next sibling, then the previous; with none left, nothing
                // is current and delete is disabled.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        m_currentAudECDevPairNode = null;
                        AudioECDevicePairList.Refresh();
                        Delete_AudioECPair.Enabled = false;
                    }
                    else
                    {
                        m_currentAudECDevPairNode = prevNode;
                        AudioECDevicePairList_AfterSelect(AudioECDevicePairList, new TreeViewEventArgs(m_currentAudECDevPairNode));
                    }
                }
                else
                {
                    m_currentAudECDevPairNode = nextNode;
                    AudioECDevicePairList_AfterSelect(AudioECDevicePairList, new TreeViewEventArgs(m_currentAudECDevPairNode));
                }

                // The TX device name goes back into the combo box, at the end of its items,
                // undoing the removal made by the add handler under the same policy.
                if (m_UniquePairPolicy)
                {
                    txRecComboBox.Items.Add(txDevName);
                }
            }
        }

        /// <summary>
        /// Tracks which audio EC pair is current. It first restores the default colors of the old
        /// current node, then either clears the current node (root selected) or makes the selected
        /// node current and highlights it. The delete handler calls it directly to move the
        /// selection after a removal.
        /// </summary>
        void AudioECDevicePairList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_currentAudECDevPairNode != null)
            {
                m_currentAudECDevPairNode.BackColor = AudioECDevicePairList.BackColor;
                m_currentAudECDevPairNode.ForeColor = AudioECDevicePairList.ForeColor;
            }

            // Only the root has no parent, and selecting it leaves nothing to delete.
            if (e.Node.Parent == null) // means the root node
            {
                m_currentAudECDevPairNode = null;
                Delete_AudioECPair.Enabled = false;
            }
            else
            {
                // In read-only mode the delete button stays disabled, but the node still becomes
                // current and highlighted.
                if (!m_isReadOnly)
                {
                    Delete_AudioECPair.Enabled = true;
                }

                m_currentAudECDevPairNode = e.Node;
                m_currentAudECDevPairNode.BackColor = Color.Blue;
                m_currentAudECDevPairNode.ForeColor = Color.White;
            }
        }
        #endregion Aud EC REC related


        #region Aud EC REC related txtoany
        /// <summary>
        /// Removes the selected tx-to-any audio EC pair. It works like Delete_AudioECPair_Click,
        /// but uses the AUDIO_REC_DEVICE_PAIR_TXTOANY group on the TX device, together with its own
        /// list, tree, current-node field and combo box.
        /// </summary>
        private void Delete_AudioECPair_txtoany_Click(object sender, EventArgs e)
        {
            if (m_currentAudECDevPairNode_txtoany != null)
            {
                // The TX device name comes from the node text, split at the first '&'; it is only
                // needed to refill the combo box.
                string keyName = m_currentAudECDevPairNode_txtoany.Text;
                int separatorIndex = keyName.IndexOf("&");
                string txDevName = keyName.Substring(0, separatorIndex);
                string rxDevName = keyName.Substring(separatorIndex + 1);

                string enCode = m_currentAudECDevPairNode_txtoany.Tag.ToString();
                separatorIndex = enCode.IndexOf("&");
                string txDevID = enCode.Substring(0, separatorIndex);
                string rxDevID = enCode.Substring(separatorIndex + 1);

                // The device is found by the TX ID taken from the tag, and the paired element by
                // the RX ID.
                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                    ConverterUtils.GetXmlPath("Device", "ID", txDevID));

                if (txDevNode != null)
                {
                    XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode(
                        "AUDIO_REC_DEVICE_PAIR_TXTOANY");
                    if (txDevPairNodeParent != null)
                    {
                        XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(
                            ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));

                        if (pairedDevNode != null)
                        {
                            // NewPair elements are dropped outright, and the group is kept even
                            // when empty. Loaded ones are marked DelPair, and the group and device
                            // are flagged Edited.
                            if (pairedDevNode.Attributes["NewPair"] != null)
                            {
                                txDevPairNodeParent.RemoveChild(pairedDevNode);
                            }
                            else
                            {
                                ((XmlElement)pairedDevNode).SetAttribute("DelPair", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevPairNodeParent).SetAttribute("Edited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }
                }

                m_AudioECRecorddevPairList_txtoany.Remove(enCode);

                // Siblings are captured before removal, because the node loses them once detached.
                TreeNode nextNode = m_currentAudECDevPairNode_txtoany.NextNode;
                TreeNode prevNode = m_currentAudECDevPairNode_txtoany.PrevNode;

                AudioECDevicePairList_txtoany.Nodes[0].Nodes.Remove(m_currentAudECDevPairNode_txtoany);

                // The next sibling becomes current if there is one, then the previous; otherwise
                // the delete button is disabled.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        m_currentAudECDevPairNode_txtoany = null;
                        AudioECDevicePairList_txtoany.Refresh();
                        Delete_AudioECPair_txtoany.Enabled = false;
                    }
                    else
                    {
                        m_currentAudECDevPairNode_txtoany = prevNode;
                        AudioECDevicePairList_AfterSelect_txtoany(AudioECDevicePairList_txtoany, new TreeViewEventArgs(m_currentAudECDevPairNode_txtoany));
                    }
                }
                else
                {
                    m_currentAudECDevPairNode_txtoany = nextNode;
                    AudioECDevicePairList_AfterSelect_txtoany(AudioECDevicePairList_txtoany, new TreeViewEventArgs(m_currentAudECDevPairNode_txtoany));
                }

                // Under the unique-pair policy, the freed TX device name is returned to the
                // tx-to-any combo box.
                if (m_UniquePairPolicy)
                {
                    txRecComboBox_txtoany.Items.Add(txDevName);
                }
            }
        }

        /// <summary>
        /// Does for the tx-to-any tree what AudioECDevicePairList_AfterSelect does for the audio EC
        /// tree: it restores the old node's colors, clears the current node when the root is
        /// selected, and otherwise highlights the selection and enables delete unless read-only.
        /// </summary>
        void AudioECDevicePairList_AfterSelect_txtoany(object sender, TreeViewEventArgs e)
        {
            if (m_currentAudECDevPairNode_txtoany != null)
            {
                m_currentAudECDevPairNode_txtoany.BackColor = AudioECDevicePairList_txtoany.BackColor;
                m_currentAudECDevPairNode_txtoany.ForeColor = AudioECDevicePairList_txtoany.ForeColor;
            }

            if (e.Node.Parent == null) // means the root node
            {
                m_currentAudECDevPairNode_txtoany = null;
                Delete_AudioECPair_txtoany.Enabled = false;
            }
            else
            {
                if (!m_isReadOnly)
                {
                    Delete_AudioECPair_txtoany.Enabled = true;
                }

                m_currentAudECDevPairNode_txtoany = e.Node;
                m_currentAudECDevPairNode_txtoany.BackColor = Color.Blue;
                m_currentAudECDevPairNode_txtoany.ForeColor = Color.White;
            }
        }
        #endregion Aud EC REC related



        #region APQ MDM Device
        /// <summary>
        /// Tracks the current APQ/MDM mapping node in the same way as the other selection handlers.
        /// Selecting the root clears it and disables delete; any other node becomes current and
        /// highlighted, and delete is enabled unless read-only. The delete handler calls it
        /// directly after a removal.
        /// </summary>
        private void APQMDMDeviceTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_currentAPQMDMPairNode != null)
            {
                m_currentAPQMDMPairNode.BackColor = APQMDMDeviceMappingPairList.BackColor;
                m_currentAPQMDMPairNode.ForeColor = APQMDMDeviceMappingPairList.ForeColor;
            }

            if (e.Node.Parent == null) // means the root node
            {
                m_currentAPQMDMPairNode = null;
                DeleteButton_APQMDMMap.Enabled = false;
            }
            else
            {
                if (!m_isReadOnly)
                {
                    DeleteButton_APQMDMMap.Enabled = true;
                }

                m_currentAPQMDMPairNode = e.Node;
                m_currentAPQMDMPairNode.BackColor = Color.Blue;
                m_currentAPQMDMPairNode.ForeColor = Color.White;
            }
        }
        /// <summary>
        /// Maps a native device, chosen by name, to a remote device ID typed as a number. The ID is
        /// normalised to hex text, and the mapping is stored as a PAIRED_DEVICE under the native
        /// device's APQ_MDM_DEVICE_PAIR group. Each native device may have only one mapping.
        /// </summary>
        private void addAPQMDMDevButton_Click(object sender, EventArgs e)
        {
            // The old current node is un-highlighted first, so a failed add leaves no node
            // highlighted.
            if (m_currentAPQMDMPairNode != null)
            {
                m_currentAPQMDMPairNode.BackColor = APQMDMDeviceMappingPairList.BackColor;
                m_currentAPQMDMPairNode.ForeColor = APQMDMDeviceMappingPairList.ForeColor;
            }

            if (NativeDeviceCBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a Native device firstly.", "Error!");
                return;
            }

            // Only an empty box is rejected here; any other bad input is caught by the parse
            // below.
            if (RemoteDeviceIDTB.Text == "")
            {
                MessageBox.Show("Please enter a Remote Device ID device firstly.", "Error!");
                return;
            }
            string nativeDev = NativeDeviceCBox.Text;
            string remoteDeviceID = RemoteDeviceIDTB.Text;
            int remoteDeviceIDInt = 0;
            try
            {
                // The "0x" prefix is matched ignoring case, so "0X1f" is read as hex, and
                // Convert.ToInt32 with base 16 accepts the prefix itself. Without a prefix the
                // text is read as decimal, so "1f" fails.
                if (remoteDeviceID.StartsWith("0x", true, null))
                {
                    // Hex values above 0x7FFFFFFF wrap to negative ints, so "0xFFFFFFFF" becomes
                    // -1, while longer values such as "0x1FFFFFFFF" throw OverflowException.
                    remoteDeviceIDInt = Convert.ToInt32(remoteDeviceID, 16);
                }
                else
                {
                    // Decimal text outside the int range throws OverflowException, and non-numeric
                    // text throws FormatException; both are caught below.
                    remoteDeviceIDInt = int.Parse(remoteDeviceID);
                }
            }
            catch (Exception ex)
            {
                // Any parse failure shows the exception message, clears the box and returns before
                // anything is changed.
                MessageBox.Show("Please enter a valid Remote Device ID\r\n" + ex.Message, "Error!");
                RemoteDeviceIDTB.Text = "";
                return;
            }

            // Normalises to "0x" plus eight uppercase hex digits: "255" and "0xff" both become
            // "0x000000FF", and -1 becomes "0xFFFFFFFF". The same ID therefore always gives the
            // same tag and XML value.
            remoteDeviceID = "0x" + remoteDeviceIDInt.ToString("X8");
            XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                ConverterUtils.GetXmlPath("Device", "name", nativeDev));


            // If the native name has no Device element, nothing is added and no message is shown.
            if (txDevNode != null)
            {
                string nativeDevID = txDevNode.Attributes["ID"].Value;

                // The native ID is compared with the part of each tag before the '&', so only an
                // exact native ID match counts as already paired.
                foreach (string item in m_APQMDMdevPairList)
                {
                    if (item.StartsWith(nativeDevID + "&", StringComparison.Ordinal))
                    {
                        MessageBox.Show("The device: " + nativeDev + " has already been paired, please select another one.", "Error!");
                        NativeDeviceCBox.Text = STR_SELECT_ONE;
                        NativeDeviceCBox.Focus();
                        return;

                    }

                }
                // The tag is "nativeID&0x........", while the node text pairs the native device
                // name with the normalised remote ID.
                string tagStr = nativeDevID + "&" + remoteDeviceID;

                TreeNode devPairNode = new TreeNode(nativeDev + "&" + remoteDeviceID);
                devPairNode.Name = nativeDev + "&" + remoteDeviceID;

                devPairNode.Tag = tagStr;
                m_currentAPQMDMPairNode = devPairNode;
                m_currentAPQMDMPairNode.BackColor = Color.Blue;
                m_currentAPQMDMPairNode.ForeColor = Color.White;
                APQMDMDeviceMappingPairList.SelectedNode = m_currentAPQMDMPairNode;
                APQMDMDeviceMappingPairList.Nodes[0].Nodes.Add(devPairNode);

                // handle TX device node
                XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("APQ_MDM_DEVICE_PAIR");
                // The group is created on demand on the native device with a fixed paramID.
                if (txDevPairNodeParent == null)
                {
                    txDevPairNodeParent = txDevNode.OwnerDocument.CreateElement("APQ_MDM_DEVICE_PAIR");
                    ((XmlElement)txDevPairNodeParent).SetAttribute("paramID", "0x000113B3");
                    txDevNode.AppendChild(txDevPairNodeParent);
                }

                // append the paired device node

                XmlElement pairedDevNode_new = txDevPairNodeParent.OwnerDocument.CreateElement(
                    "PAIRED_DEVICE");
                // Unlike the other pair kinds, there is no NewPair mark and no reuse of an
                // existing element: a PAIRED_DEVICE is always appended, and only the Edited flags
                // record the change.
                pairedDevNode_new.SetAttribute("ID", remoteDeviceID);
                txDevPairNodeParent.AppendChild(pairedDevNode_new);
                ((XmlElement)txDevPairNodeParent).SetAttribute("Edited", "true");
                ((XmlElement)txDevNode).SetAttribute("Edited", "true");

                // This list entry is what blocks a second mapping for the same native device in
                // the loop above.
                m_APQMDMdevPairList.Add(tagStr);
            }
        }
        /// <summary>
        /// Removes the selected mapping. Mappings carry no NewPair mark, so the PAIRED_DEVICE is
        /// always removed from the XML rather than marked DelPair. The group and native device are
        /// flagged Edited, and an emptied group is kept.
        /// </summary>
        private void DeleteButton_APQMDMMap_Click(object sender, EventArgs e)
        {
            if (m_currentAPQMDMPairNode != null)
            {
                // The tag splits at the first '&' into the native device ID and the normalised
                // remote ID.
                string enCode = m_currentAPQMDMPairNode.Tag.ToString();
                int separatorIndex = enCode.IndexOf("&");
                string nativeDevID = enCode.Substring(0, separatorIndex);
                string remoteDevID = enCode.Substring(separatorIndex + 1);

                // The native device is found by ID, and its paired element by the remote ID text,
                // which matches because both were written from the same normalised string.
                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(
                    ConverterUtils.GetXmlPath("Device", "ID", nativeDevID));

                if (txDevNode != null)
                {
                    XmlNode txDevPairNodeParent = txDevNode.SelectSingleNode("APQ_MDM_DEVICE_PAIR");
                    if (txDevPairNodeParent != null)
                    {
                        XmlNode pairedDevNode = txDevPairNodeParent.SelectSingleNode(ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", remoteDevID));

                        if (pairedDevNode != null)
                        {


                            txDevPairNodeParent.RemoveChild(pairedDevNode);
                            ((XmlElement)txDevPairNodeParent).SetAttribute("Edited", "true");
                            ((XmlElement)txDevNode).SetAttribute("Edited", "true");

                        }
                    }
                }

                // Removing the tag frees the native device for a new mapping.
                m_APQMDMdevPairList.Remove(enCode);

                // Siblings are read before removal, since a detached node has none.
                TreeNode nextNode = m_currentAPQMDMPairNode.NextNode;
                TreeNode prevNode = m_currentAPQMDMPairNode.PrevNode;

                APQMDMDeviceMappingPairList.Nodes[0].Nodes.Remove(m_currentAPQMDMPairNode);

                // The next sibling becomes current if there is one, then the previous; with
                // neither, nothing is current and delete is disabled.
                if (nextNode == null)
                {
                    if (prevNode == null)
                    {
                        m_currentAPQMDMPairNode = null;
                        APQMDMDeviceMappingPairList.Refresh();
                        DeleteButton_APQMDMMap.Enabled = false;
                    }
                    else
                    {
                        m_currentAPQMDMPairNode = prevNode;
                        APQMDMDeviceTreeView_AfterSelect(APQMDMDeviceMappingPairList, new TreeViewEventArgs(m_currentAPQMDMPairNode));
                    }
                }
                else
                {
                    m_currentAPQMDMPairNode = nextNode;
                    APQMDMDeviceTreeView_AfterSelect(APQMDMDeviceMappingPairList, new TreeViewEventArgs(m_currentAPQMDMPairNode));
                }

            }
        }
        #endregion APQ MDM Device
    }
}

/*
 * Handles the designer form's group device configuration panel and its device pair trees, keeping
 * an in-memory XML device property list in step with the controls. Each port ID combo box turns
 * its chosen display text back into a key of m_grpDevConfigPortIDs and writes that key into the
 * matching CONFIG_ITEM. It then marks the ancestors Edited and copies the whole group config node
 * into every device whose config has the same group_ID. Selecting a group tree node fills the
 * controls from its XML while m_grpDevConfigInit is true, so the change handlers do not write back
 * during loading. Adding and deleting pairs edit DEVICE_PAIR and VFSID_DEVICE_CONFIG under the TX
 * device together with m_devPairList, using NewPair, DelPair, Add and Delete attributes so unsaved
 * pairs are dropped outright and saved ones are only flagged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;




using System.Text.RegularExpressions;
using UtilityLib = obviro.mm.avt.UtilityLib;
namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Writes the port_id_1 choice into the selected group's XML. The handlers for ports 2 to 7
        /// below follow the same steps and differ only in the item name and the ID label they
        /// update.
        /// </summary>
        private void portID1CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedItem while grpDevConfigTreeView_AfterSelect loads a node raises this
            // event too. The flag stops that load from being written back and marked Edited.
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            // The selected group tree node's Tag holds the group config XmlNode, so this handler
            // relies on grpDevConfigTreeView_AfterSelect having already set
            // m_curGrpDevConfigTreeNode.
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_1"));
            // Reverse lookup: the combo shows dictionary values but the XML stores keys. For
            // example, with entries {"1": "A", "2": "B"}, choosing "B" writes "2". If no value
            // matches, nothing is written.
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    // The key goes into the value attribute and the ID label beside the combo. The
                    // element's parent, grandparent and great-grandparent are all flagged Edited
                    // so each enclosing level counts as changed.
                    ele.SetAttribute("value", key);
                    portID1IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    // Stops at the first key whose value matches, so if two keys share a display
                    // text, the one met first in enumeration order is stored.
                    break;
                }
            }
            // Runs even when no key matched, so the current node is copied to every device of the
            // same group in either case.
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_2 item and
        /// portID2IDLbl.
        /// </summary>
        private void portID2CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_2"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID2IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_3 item and
        /// portID3IDLbl.
        /// </summary>
        private void portID3CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_3"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID3IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_4 item and
        /// portID4IDLbl.
        /// </summary>
        private void portID4CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_4"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID4IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_5 item and
        /// portID5IDLbl.
        /// </summary>
        private void portID5CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_5"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID5IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_6 item and
        /// portID6IDLbl.
        /// </summary>
        private void portID6CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_6"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID6IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Same steps as portID1CmbBx_SelectedIndexChanged, for the port_id_7 item and
        /// portID7IDLbl.
        /// </summary>
        private void portID7CmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_grpDevConfigInit == true)
                return;

            ComboBox cmbBx = (ComboBox)sender;
            string val = (string)cmbBx.SelectedItem;
            XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
            XmlElement ele = (XmlElement)node.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("CONFIG_ITEM", "name", "port_id_7"));
            foreach (string key in m_grpDevConfigPortIDs.Keys)
            {
                if (val == m_grpDevConfigPortIDs[key])
                {
                    ele.SetAttribute("value", key);
                    portID7IDLbl.Text = key;
                    ((XmlElement)ele.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    ((XmlElement)ele.ParentNode.ParentNode.ParentNode).SetAttribute("Edited", "true");
                    break;
                }
            }
            UpdateGroupDeviceConfigDeviceProperties(node);
        }

        /// <summary>
        /// Pushes an edited group config to every device that uses it. It reads the group_ID
        /// attribute of the given node and scans the Device children of m_devPrptyListXml. Where a
        /// device has a GROUP_TDM_DEVICE_CONFIG with a matching group_ID, that child is swapped for
        /// a copy of the edited node and the device is flagged Edited; other devices are left
        /// alone.
        /// </summary>
        private void UpdateGroupDeviceConfigDeviceProperties(XmlNode groupDeviceConfigNode)
        {
            string gdcID = groupDeviceConfigNode.Attributes["group_ID"].Value;
            // SelectNodes with a plain element name returns only the direct Device children of
            // m_devPrptyListXml, not deeper descendants.
            XmlNodeList lst = m_devPrptyListXml.SelectNodes("Device");
            XmlNode node;
            string path;
            XmlNode devNode;
            for (int i = 0; i < lst.Count; i++)
            {
                node = lst.Item(i);
                // The path depends only on gdcID, so it is the same on every pass of the loop.
                path = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("GROUP_TDM_DEVICE_CONFIG", "group_ID", gdcID);
                devNode = node.SelectSingleNode(path);
                if (devNode != null)
                {
                    // XmlNode.Clone copies the node with all its children, so each device gets its
                    // own copy while the node held in the tree node's Tag stays as it is. Later
                    // edits go to that Tag node and are copied out again by the next call.
                    node.ReplaceChild(groupDeviceConfigNode.Clone(), devNode);
                    ((XmlElement)node).SetAttribute("Edited", "true");
                }
            }
        }

        /// <summary>
        /// Loads the selected group node into the panel. It stores the node as
        /// m_curGrpDevConfigTreeNode for the port handlers, then, with m_grpDevConfigInit set,
        /// walks the node's child elements and sets each control from that child's name and value
        /// attributes.
        /// </summary>
        private void grpDevConfigTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_curGrpDevConfigTreeNode = e.Node;
            // A tree node with no Tag has no config to show. Only an error is logged, and the
            // controls keep whatever they showed before.
            if (m_curGrpDevConfigTreeNode.Tag != null)
            {
                XmlNode node = (XmlNode)m_curGrpDevConfigTreeNode.Tag;
                // Must stay true until every SelectedItem below is set, since each assignment
                // fires SelectedIndexChanged. It is cleared only at the end of this block.
                m_grpDevConfigInit = true;
                {
                    string value;
                    string cName;
                    // The foreach casts each child to XmlElement, so the node must hold only
                    // element children; any other node type would raise InvalidCastException.
                    foreach(XmlElement cNode2 in node)
                    {
                        // GetAttribute returns an empty string for a missing attribute, so a child
                        // without a name matches no case and is skipped.
                        value = cNode2.GetAttribute("value");
                        cName = cNode2.GetAttribute("name");
                        switch (cName)
                        {
                            case "group_ID":
                                // The group name and ID come from the tree node's Text and Name
                                // rather than from the value attribute. The name box is disabled,
                                // so the group cannot be renamed here.
                                grpNametxtBx.Text = m_curGrpDevConfigTreeNode.Text;
                                grpNametxtBx.Enabled = false;
                                grpNameIDLbl1.Text = m_curGrpDevConfigTreeNode.Name;
                                break;
                            case "channel_mode":
                                // Each dictionary lookup turns the stored key into the combo's
                                // display text. A value absent from the dictionary throws
                                // KeyNotFoundException.
                                channelModeCmbBx.SelectedItem = m_grpDevConfigChannelModes[value].ToString();
                                channelModeIDLbl.Text = value;
                                break;
                            case "sample_rate":
                                sampleRateCmbBx.SelectedItem = m_grpDevConfigSamplerates[value].ToString();
                                samplerateIDLbl.Text = value;
                                break;
                            case "port_id_0":
                                // Every port uses the same m_grpDevConfigPortIDs table that the
                                // port change handlers search in reverse.
                                portID0CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID0IDLbl.Text = value;
                                break;
                            case "port_id_1":
                                portID1CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID1IDLbl.Text = value;
                                break;
                            case "port_id_2":
                                portID2CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID2IDLbl.Text = value;
                                break;

                            case "port_id_3":
                              
                                portID3CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID3IDLbl.Text = value;
                                break;
                            case "port_id_4":
                                
                                portID4CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID4IDLbl.Text = value;
                                break;
                            case "port_id_5":
                                
                                portID5CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID5IDLbl.Text = value;
                                break;
                            case "port_id_6":
                               
                                portID6CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID6IDLbl.Text = value;
                                break;
                            case "port_id_7":
                                portID7CmbBx.SelectedItem = m_grpDevConfigPortIDs[value].ToString();
                                portID7IDLbl.Text = value;
                                break;
                            case "bit_width":
                                grpDevConfigBitwidthCmbBx.SelectedItem = m_grpDevConfigBitWidths[value].ToString();
                                grpDevConfigBitwidthIDLbl.Text = value;
                                break;
                            // num_channels drives the same channel mode combo and label as
                            // channel_mode, so if both items occur, the later one in document
                            // order decides what is shown.
                            case "num_channels":
                                channelModeCmbBx.SelectedItem = m_grpDevConfigChannelModes[value].ToString();
                                channelModeIDLbl.Text = value;
                                break;

                            // nslots_per_frame and SlotsPerFrame both fill the slots per frame
                            // controls; as with channel mode, the last one read wins.
                            case "nslots_per_frame":
                                slotsperFrame_cb.SelectedItem = m_grpDevConfigSlotsperFrame[value].ToString();
                                slotsperFrame_lb.Text = value;
                                break;
                            case "SlotsPerFrame":
                                slotsperFrame_cb.SelectedItem = m_grpDevConfigSlotsperFrame[value].ToString();
                                slotsperFrame_lb.Text = value;
                                break;
                            case "SlotWidth":
                                slotwidth_cb.SelectedItem = m_grpDevConfigSlotwidth[value].ToString();
                                slotWidth_lb.Text = value;
                                break;
                            // The slot mask is shown as raw text, with no lookup table.
                            case "SlotMask":
                                slotMask_Tb.Text = value;
                                break;
                        }
                    }
                    // Only the channel mode, sample rate, port and bit width combos are enabled
                    // here; the slot controls keep whatever state they had.
                    channelModeCmbBx.Enabled = true;
                    sampleRateCmbBx.Enabled = true;
                    portID0CmbBx.Enabled = true;
                    portID1CmbBx.Enabled = true;
                    portID2CmbBx.Enabled = true;
                    portID3CmbBx.Enabled = true;
                    portID4CmbBx.Enabled = true;
                    portID5CmbBx.Enabled = true;
                    portID6CmbBx.Enabled = true;
                    portID7CmbBx.Enabled = true;
                    grpDevConfigBitwidthCmbBx.Enabled = true;

                    // Cleared only after all controls are set, so user changes from here on reach
                    // the change handlers.
                    m_grpDevConfigInit = false;
                }
            }
            else
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, GetType().Name, "No Group Device Config Info");
            }
        }

        /// <summary>
        /// Moves the highlight to the selected pair and refreshes the VFSID panel for it. The root
        /// node (no Parent) clears the selection and disables delete. Any child node becomes
        /// m_currentPairNode, shown white on blue, with delete enabled unless m_isReadOnly. The add
        /// and delete handlers also call this directly with a TreeViewEventArgs they build.
        /// </summary>
        private void devPairTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The previous pair is reset to the tree's own colours first, so at most one node
            // shows the highlight.
            if (m_currentPairNode != null)
            {
                m_currentPairNode.BackColor = devPairTreeView.BackColor;
                m_currentPairNode.ForeColor = devPairTreeView.ForeColor;
            }

            if (e.Node.Parent == null)
            {
                m_currentPairNode = null;
                delDevPairButton.Enabled = false;
            }
            else
            {
                if (m_isReadOnly == false)
                    delDevPairButton.Enabled = true;
                m_currentPairNode = e.Node;
                m_currentPairNode.BackColor = System.Drawing.Color.Blue;
                m_currentPairNode.ForeColor = System.Drawing.Color.White;

                // load VFSID
                List<uint> tmpVfsidList = new List<uint>();
                // With no global VFSID list, the VFSID group box is hidden instead of filled.
                if ((m_vocVolFsidGlbList != null) && (m_vocVolFsidGlbList.Count > 0))
                {
                    if (m_currentPairNode != null)
                    {
                        // The Tag is the pair ID built by addDevPairButton_Click as TX ID, '&', RX
                        // ID, and it is split on the first '&'. For example, "A&B" gives TX "A"
                        // and RX "B". A Tag without '&' gives IndexOf -1, and Substring then
                        // throws.
                        string tmpTag = (string)(m_currentPairNode.Tag);
                        int tmpIndex = tmpTag.IndexOf("&");
                        string tmpTxID = tmpTag.Substring(0, tmpIndex);
                        string tmpRxID = tmpTag.Substring(tmpIndex + 1);
                        string tmpPath = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("Device", "ID", tmpTxID);

                        // The TX device is found by ID, since a pair's VFSID data lives under its
                        // TX device.
                        XmlNode devNode = m_devPrptyListXml.SelectSingleNode(tmpPath);
                        XmlNode vfsidListNode;
                        if (devNode != null)
                        {
                            vfsidListNode = devNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
                            if (vfsidListNode != null)
                            {
                                foreach (XmlNode tmpNode in vfsidListNode.ChildNodes)
                                {
                                    if (((XmlElement)tmpNode).HasAttribute("ID"))
                                    {
                                        // Entry IDs and the RX ID are compared after conversion
                                        // with ConvertStringToUI32, not as raw text.
                                        uint tmpID = UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(tmpNode.Attributes["ID"].Value);
                                        uint tmpRXID = UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(tmpRxID);
                                        if (tmpRXID == tmpID)
                                        {
                                            // Collects the ID of each child of the matching
                                            // PAIRED_DEVICE entry. The break below stops at the
                                            // first matching entry.
                                            foreach (XmlNode vfsidIDNode in tmpNode.ChildNodes)
                                            {
                                                if (((XmlElement)vfsidIDNode).HasAttribute("ID"))
                                                {
                                                    uint tmpVfsidID = UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(vfsidIDNode.Attributes["ID"].Value);
                                                    tmpVfsidList.Add(tmpVfsidID);
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            }

                            // Called whenever the TX device exists, even when no VFSID config or
                            // matching entry was found; tmpVfsidList is then empty.
                            InitializeVfsidPanel(m_panelVocFsidList, m_vocVolFsidGlbList, tmpVfsidList, DEFAULT_VFSID_LIST);
                        }
                    }
                }
                else
                {
                    if (this.m_groupBoxDevVocFSID.Visible)
                        this.m_groupBoxDevVocFSID.Visible = false;
                }
            }
        }

        /// <summary>
        /// Creates a pair from the TX and RX combo selections. Once both are chosen and the pair is
        /// new, it adds a tree node under the first root and records the pair in the TX device's
        /// DEVICE_PAIR. When global VFSID data exists, it also adds the pair with the default
        /// VFSIDs to VFSID_DEVICE_CONFIG. It then adds the ID to m_devPairList and re-selects the
        /// new node.
        /// </summary>
        private void addDevPairButton_Click(object sender, EventArgs e)
        {
            if (m_currentPairNode != null)
            {
                m_currentPairNode.BackColor = devPairTreeView.BackColor;
                m_currentPairNode.ForeColor = devPairTreeView.ForeColor;
            }

            // STR_SELECT_ONE is the placeholder text, so a combo still showing it has no device
            // chosen. Each check returns before anything changes, leaving the tree and XML
            // untouched.
            if (txDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a TX device firstly.", "Error!");
                return;
            }

            if (rxDevComboBox.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!");
                return;
            }

            string txDevName = txDevComboBox.Text;
            string rxDevName = rxDevComboBox.Text;
            // Devices are looked up by name, since the combos show names. If either name matches
            // no Device, the method stops here without a message.
            string path_tx = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("Device", "name", txDevName);
            string path_rx = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("Device", "name", rxDevName);

            XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(path_tx);
            XmlNode rxDevNode = m_devPrptyListXml.SelectSingleNode(path_rx);

            if (txDevNode != null && rxDevNode != null)
            {
                string txDevID = txDevNode.Attributes["ID"].Value;
                string rxDevID = rxDevNode.Attributes["ID"].Value;

                // The pair ID joins the XML IDs with '&', while the tree node's text and name join
                // the display names. devPairTreeView_AfterSelect and delDevPairButton_Click parse
                // this Tag format.
                string devPairID = txDevID + "&" + rxDevID;
                // Pairs are directional: A&B and B&A are different IDs, so only the same TX and RX
                // in the same order count as a duplicate. Only the TX combo is then reset and
                // focused; the RX choice is kept.
                if (m_devPairList.Contains(devPairID))
                {
                    MessageBox.Show("This device pair already exists, please select another one.", "Error!");
                    txDevComboBox.Text = STR_SELECT_ONE;
                    txDevComboBox.Focus();
                    return;
                }

                TreeNode pairNode = new TreeNode(txDevName + "&" + rxDevName);
                pairNode.Name = txDevName + "&" + rxDevName;
                pairNode.Tag = devPairID;
                m_currentPairNode = pairNode;
                m_currentPairNode.BackColor = System.Drawing.Color.Blue;
                m_currentPairNode.ForeColor = System.Drawing.Color.White;
                devPairTreeView.SelectedNode = m_currentPairNode;
                // New pairs always go under the first root node of the tree.
                devPairTreeView.Nodes[0].Nodes.Add(pairNode);

                //// Add to xml
                XmlNode devPairNode = txDevNode.SelectSingleNode("DEVICE_PAIR");
                // The DEVICE_PAIR container is created on first use with a fixed paramID.
                if (devPairNode == null)
                {
                    devPairNode = txDevNode.OwnerDocument.CreateElement("DEVICE_PAIR");
                    ((XmlElement)devPairNode).SetAttribute("paramID", "0x000113A9");
                    txDevNode.AppendChild(devPairNode);
                }
                string path_pair = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID);
                XmlNode pairedDevNode = devPairNode.SelectSingleNode(path_pair);
                // delDevPairButton_Click flags a saved pair with DelPair instead of removing it,
                // so an element may already be here. Clearing that flag revives it rather than
                // adding a second element; an existing element without the flag is left unchanged.
                if (pairedDevNode != null)
                {
                    // For a pair the deleted flag may be present
                    if (pairedDevNode.Attributes["DelPair"] != null)
                    {
                        // Resurrect it and maintain it as a new pair so that delete q is not invoked for changed data
                        ((XmlElement)pairedDevNode).RemoveAttribute("DelPair");
                    }
                }
                else
                {
                    // A brand-new element is tagged NewPair, which delDevPairButton_Click uses to
                    // remove it outright instead of flagging it. PairEdited and Edited mark the
                    // container and the device as changed.
                    XmlElement newPairedDevNode = devPairNode.OwnerDocument.CreateElement("PAIRED_DEVICE");
                    newPairedDevNode.SetAttribute("ID", rxDevID);
                    devPairNode.AppendChild(newPairedDevNode);
                    newPairedDevNode.SetAttribute("NewPair", "true");
                    ((XmlElement)devPairNode).SetAttribute("PairEdited", "true");
                    ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                }
                // Added after the XML update so that the duplicate check above and the XML stay in
                // step.
                m_devPairList.Add(devPairID);

                // Add Vfsid
                if (m_glbPrptyXml != null)
                {
                    // VFSID entries are written only if the global properties contain a
                    // VFSID_INDEX_LIST; otherwise the pair gets no VFSID part.
                    XmlNode vfsidList = m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST");
                    if (vfsidList != null)
                    {
                        XmlNode vfsidPairNode = txDevNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
                        if (vfsidPairNode == null)
                        {
                            // Like DEVICE_PAIR, the VFSID container is created on first use with
                            // its own fixed paramID.
                            vfsidPairNode = txDevNode.OwnerDocument.CreateElement("VFSID_DEVICE_CONFIG");
                            ((XmlElement)vfsidPairNode).SetAttribute("paramID", "0x00012ECD");
                            txDevNode.AppendChild(vfsidPairNode);
                        }
                        XmlNode vfsidPath = vfsidPairNode.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID)); ;
                        // When the entry exists, only a DelPair flag is undone. Either way,
                        // PairEdited and Edited are set below on the container and the TX device.
                        if (vfsidPath != null)
                        {
                            // For a pair the deleted flag may be present
                            if (vfsidPath.Attributes["DelPair"] != null)
                            {
                                // Resurrect it and maintain it as a new pair so that delete q is not invoked for changed data
                                ((XmlElement)vfsidPath).RemoveAttribute("DelPair");
                                // On revival, the Delete flag is cleared only on VFSID_ID entries
                                // whose ID is in DEFAULT_VFSID_LIST; other entries keep any Delete
                                // flag they had.
                                foreach (uint vfsid in DEFAULT_VFSID_LIST)
                                {
                                    // check if exists
                                    int tmpvfsid = (int)vfsid;
                                    // The ID is formatted as "0x" plus eight upper-case hex
                                    // digits, so 26 becomes "0x0000001A". The XPath compares the
                                    // text exactly, so an entry stored with any other spelling is
                                    // not found and stays flagged.
                                    var vfPath = vfsidPath.SelectSingleNode("VFSID_ID[@ID='0x" + tmpvfsid.ToString("X8") + "']");

                                    if (null != vfPath)
                                    {
                                        // may have also the deleted flag set from before
                                        if (vfPath.Attributes["Delete"] != null)
                                        {
                                            // Resurrect it and maintain it as a new pair so that delete q is not invoked for changed data
                                            ((XmlElement)vfPath).RemoveAttribute("Delete");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // no entry corresponding to this RX id
                            // create PAIR
                            XmlElement newPairedDevNode = vfsidPairNode.OwnerDocument.CreateElement("PAIRED_DEVICE");
                            newPairedDevNode.SetAttribute("ID", rxDevID);
                            vfsidPairNode.AppendChild(newPairedDevNode);

                            // A new VFSID pair gets one VFSID_ID per default value, each marked
                            // Add. They use the same format the revival branch searches for.
                            foreach (uint vfsid in DEFAULT_VFSID_LIST)
                            {
                                int tmpvfsid = (int)vfsid;
                                XmlElement newVfsidNode = newPairedDevNode.OwnerDocument.CreateElement("VFSID_ID");
                                newVfsidNode.SetAttribute("ID", "0x" + tmpvfsid.ToString("X8"));
                                newVfsidNode.SetAttribute("Add", "true");
                                newPairedDevNode.AppendChild(newVfsidNode);
                            }
                            // delDevPairButton_Click checks NewPair to drop this entry whole
                            // rather than flag it.
                            newPairedDevNode.SetAttribute("NewPair", "true");
                        }
                        ((XmlElement)vfsidPairNode).SetAttribute("PairEdited", "true");
                        ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                    }
                }

                // Re-running the select handler refreshes the highlight, the delete button and the
                // VFSID panel for the new pair.
                if (m_currentPairNode != null)
                {
                    devPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentPairNode));
                }

            }
        }

        /// <summary>
        /// Deletes the highlighted pair from the XML, the lists and the tree, then selects a
        /// neighbour. Elements still marked NewPair were never saved and are removed. Saved ones
        /// are kept and flagged DelPair, with PairEdited and Edited on their parents.
        /// </summary>
        private void delDevPairButton_Click(object sender, EventArgs e)
        {
            if (m_currentPairNode != null)
            {
                // The Tag format is TX ID, '&', RX ID, as built in addDevPairButton_Click.
                string devPairID = (string)m_currentPairNode.Tag;
                int idx = devPairID.IndexOf("&");
                string txDevID = devPairID.Substring(0, idx);
                string rxDevID = devPairID.Substring(idx + 1);

                string tmpPath = UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("Device", "ID", txDevID);
                XmlNode txDevNode = m_devPrptyListXml.SelectSingleNode(tmpPath);
                if (txDevNode != null)
                {
                    // PairNode
                    XmlNode pairNode = txDevNode.SelectSingleNode("DEVICE_PAIR");
                    if (pairNode != null)
                    {
                        XmlNode devPairNode = pairNode.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));
                        if (devPairNode != null)
                        {
                            if (devPairNode.Attributes["NewPair"] != null)
                            {
                                // User wants to delete an unsaved pair
                                // Simply remove from XML since it is not Q'ed for sending to ARM
                                pairNode.RemoveChild(devPairNode);
                                // An emptied DEVICE_PAIR container is removed too;
                                // addDevPairButton_Click recreates it when needed.
                                if (pairNode.ChildNodes.Count == 0)
                                {
                                    txDevNode.RemoveChild(pairNode);
                                }
                            }
                            else
                            {
                                ((XmlElement)devPairNode).SetAttribute("DelPair", "true");
                                ((XmlElement)pairNode).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }

                    // VfsidNode
                    XmlNode vfsidNode = txDevNode.SelectSingleNode("VFSID_DEVICE_CONFIG");
                    if (vfsidNode != null)
                    {
                        XmlNode vfsidDevNode = vfsidNode.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxDevID));
                        if (vfsidDevNode != null)
                        {
                            if (vfsidDevNode.Attributes["NewPair"] != null)
                            {
                                // User wants to delete an unsaved pair
                                vfsidNode.RemoveChild(vfsidDevNode);
                                // As with DEVICE_PAIR, an emptied VFSID container is removed with
                                // its last entry.
                                if (vfsidNode.ChildNodes.Count == 0)
                                {
                                    txDevNode.RemoveChild(vfsidNode);
                                }
                            }
                            else
                            {
                                // Every VFSID_ID under a saved pair is marked Delete. If the pair
                                // is added back, addDevPairButton_Click clears these flags only
                                // for the default VFSIDs.
                                foreach (XmlNode vfsidID in vfsidDevNode)
                                {
                                    ((XmlElement)vfsidID).SetAttribute("Delete", "true");
                                }
                                ((XmlElement)vfsidDevNode).SetAttribute("DelPair", "true");
                                ((XmlElement)vfsidNode).SetAttribute("PairEdited", "true");
                                ((XmlElement)txDevNode).SetAttribute("Edited", "true");
                            }
                        }
                    }
                }
                // The pair leaves m_devPairList and the tree even when the TX device is no longer
                // in the XML.
                m_devPairList.Remove(devPairID);

                // for AANC
                if (m_AANCdevPairList.Contains(devPairID))
                {
                    // The AANC pair is stored the other way round: under the RX device, in
                    // AANC_DEVICE_PAIR, with a PAIRED_DEVICE whose ID is the TX device's.
                    XmlNode rxDevNode = m_devPrptyListXml.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("Device", "ID", rxDevID));
                    if (rxDevNode != null)
                    {
                        // Aanc Pair
                        XmlNode aancPairNode = rxDevNode.SelectSingleNode("AANC_DEVICE_PAIR");
                        if (aancPairNode != null)
                        {
                            XmlNode aancDevPairNode = aancPairNode.SelectSingleNode(UtilityLib.ConverterUtility.ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", txDevID));
                            if (aancDevPairNode != null)
                            {
                                if (aancDevPairNode.Attributes["NewPair"] != null)
                                {
                                    // User wants to delete an unsaved pair
                                    // Simply remove from XML since it is not Q'ed for sending to ARM
                                    aancPairNode.RemoveChild(aancDevPairNode);
                                    if (aancPairNode.ChildNodes.Count == 0)
                                    {
                                        rxDevNode.RemoveChild(aancPairNode);
                                    }
                                }
                                else
                                {
                                    ((XmlElement)aancDevPairNode).SetAttribute("DelPair", "true");
                                    ((XmlElement)aancPairNode).SetAttribute("PairEdited", "true");
                                    ((XmlElement)rxDevNode).SetAttribute("Edited", "true");
                                }
                            }
                        }
                    }
                    m_AANCdevPairList.Remove(devPairID);

                    // Only the first AANC tree node whose Tag equals the pair ID is removed; the
                    // loop breaks right after.
                    foreach (TreeNode tNode in AANCDevPairTreeView.Nodes[0].Nodes)
                    {
                        if ((tNode.Tag != null) && ((string)tNode.Tag == devPairID))
                        {
                            AANCDevPairTreeView.Nodes[0].Nodes.Remove(tNode);
                            break;
                        }
                    }
                }

                // keep a ref
                TreeNode nxtNode = m_currentPairNode.NextNode;
                // Both siblings are read before the node is removed, because after removal it no
                // longer has siblings to find.
                TreeNode prevNode = m_currentPairNode.PrevNode;

                devPairTreeView.Nodes[0].Nodes.Remove(m_currentPairNode);

                // Selection falls to the next sibling, else the previous one, else nothing. For
                // pairs A, B, C, deleting B selects C; deleting C next selects A.
                if (nxtNode == null)
                {
                    if (prevNode == null)
                    {
                        // With no pair left, delete is disabled and the tree refreshed here
                        // directly, without going through devPairTreeView_AfterSelect.
                        m_currentPairNode = null;
                        devPairTreeView.Refresh();
                        delDevPairButton.Enabled = false;
                    }
                    else
                    {
                        m_currentPairNode = prevNode;
                        devPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentPairNode));
                    }
                }
                else
                {
                    m_currentPairNode = nxtNode;
                    devPairTreeView_AfterSelect(devPairTreeView, new TreeViewEventArgs(m_currentPairNode));
                }
            }
        }

        /// <summary>
        /// Moves the highlight in the ANC pair tree. It follows the same rules as
        /// devPairTreeView_AfterSelect but uses its own current node and delete button and does no
        /// XML or VFSID work.
        /// </summary>
        private void ANCDevPairTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_currentANCPairNode != null)
            {
                m_currentANCPairNode.BackColor = ANCDevPairTreeView.BackColor;
                m_currentANCPairNode.ForeColor = ANCDevPairTreeView.ForeColor;
            }

            if (e.Node.Parent == null)
            {
                m_currentANCPairNode = null;
                delANCDevPairButton.Enabled = false;
            }
            else
            {
                if (m_isReadOnly == false)
                    delANCDevPairButton.Enabled = true;
                m_currentANCPairNode = e.Node;
                m_currentANCPairNode.BackColor = System.Drawing.Color.Blue;
                m_currentANCPairNode.ForeColor = System.Drawing.Color.White;
            }
        }
        /// <summary>
        /// Applies the same highlight and delete-button handling to the AANC pair tree, tracked by
        /// m_currentAANCPairNode; delDevPairButton_Click also removes nodes from this tree.
        /// </summary>
        private void AANCDevPairTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {

            if (m_currentAANCPairNode != null)
            {
                m_currentAANCPairNode.BackColor = AANCDevPairTreeView.BackColor;
                m_currentAANCPairNode.ForeColor = AANCDevPairTreeView.ForeColor;
            }

            if (e.Node.Parent == null)
            {
                m_currentAANCPairNode = null;
                delAANCDevPairButton.Enabled = false;
            }
            else
            {
                if (m_isReadOnly == false)
                    delAANCDevPairButton.Enabled = true;
                m_currentAANCPairNode = e.Node;
                m_currentAANCPairNode.BackColor = System.Drawing.Color.Blue;
                m_currentAANCPairNode.ForeColor = System.Drawing.Color.White;
            }
        }
    }

}

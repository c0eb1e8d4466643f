/*
 * Handles the device designer's edits to global volume step counts, the decimal/hex display toggle
 * for device IDs, channels and slots, and the XML and list views for device properties and device
 * pairs. Leave handlers parse a text box, check it against min and max from the definitions XML,
 * and write numOfSteps and Edited flags back into the global properties XML. The template methods
 * blank a device-property node recursively. They then append version-specific nodes cloned from
 * DEVICE_PROPERTIES in the definitions and hide the check boxes the definitions lack. The pair
 * views read m_devPrptyListXml to name devices by ID in tree views and to sort devices into first-
 * and second-member combo boxes. The AV sync method rebuilds one row of controls per sample rate
 * and then re-lays out the group boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        #region User created private events

        /// <summary>
        /// Validates and stores the voice volume step count when the text box loses focus. Nothing
        /// happens unless both VOC_VOL_LEVELS in the global properties and its definition exist.
        /// Any rejected input returns early, so the XML keeps its previous numOfSteps and no Edited
        /// flag is set.
        /// </summary>
        private void VocVolLevelTxtBox_Leave(object sender, EventArgs e)
        {
            uint vocLevel = 0;
            XmlNode vocVolLevelNode = m_glbPrptyXml.SelectSingleNode("VOC_VOL_LEVELS");
            if (vocVolLevelNode != null)
            {
                // The // steps let VOC_VOL_LEVELS sit at any depth below GLOBAL_PROPERTIES,
                // searched from the first child of the definitions document.
                XmlNode definitionsNode = m_devDsgnrDefXml.FirstChild.SelectSingleNode("DEFINITIONS//GLOBAL_PROPERTIES//VOC_VOL_LEVELS");
                if (definitionsNode != null)
                {
                    // The stored step count is read before parsing so a non-numeric entry can be
                    // replaced by it; this indexer throws if the node has no numOfSteps attribute.
                    String currValue = vocVolLevelNode.Attributes["numOfSteps"].Value;
                    string minVocVolLevel = "";
                    string maxVocVolLevel = "";

                    // A missing min or max attribute leaves its string empty, which the range
                    // checks below treat as no bound on that side.
                    if (definitionsNode.Attributes["min"] != null)
                    {
                        minVocVolLevel = definitionsNode.Attributes["min"].Value;
                    }
                    if (definitionsNode.Attributes["max"] != null)
                    {
                        maxVocVolLevel = definitionsNode.Attributes["max"].Value;
                    }

                    try
                    {
                        // uint.Parse rejects negatives, empty text and values above 4294967295, so
                        // "-1" or "" land in the catch and the box reverts to currValue.
                        vocLevel = uint.Parse(VocVolLevelTxtBox.Text);
                    }
                    catch (Exception )
                    {
                        MessageBox.Show("Please provide a valid Integer value", "Error");
                        VocVolLevelTxtBox.Text = currValue;
                        VocVolLevelTxtBox.Focus();
                        VocVolLevelTxtBox.SelectAll();
                        return;
                    }
                    // Only values strictly below min are rejected, so with min "2" an entry of 2
                    // is stored. Unlike a parse failure, the text is not reverted here; focus
                    // returns to the box with the out-of-range text selected.
                    if (minVocVolLevel != "" && vocLevel < Int32.Parse(minVocVolLevel))
                    {
                        MessageBox.Show("Number of Voice Volume Levels must be larger than: " + minVocVolLevel, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        VocVolLevelTxtBox.Focus();
                        VocVolLevelTxtBox.SelectAll();
                        return;
                    }
                    // Likewise only values strictly above max fail; with max "15", 15 passes and
                    // 16 is rejected.
                    if (maxVocVolLevel != "" && vocLevel > Int32.Parse(maxVocVolLevel))
                    {
                        MessageBox.Show("Number of Voice Volume Levels must be less than: " + maxVocVolLevel, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        VocVolLevelTxtBox.Focus();
                        VocVolLevelTxtBox.SelectAll();
                        return;
                    }
                    ((XmlElement)vocVolLevelNode).SetAttribute("numOfSteps", vocLevel.ToString());
                    ((XmlElement)vocVolLevelNode).SetAttribute("Edited", "true");
                    ((XmlElement)vocVolLevelNode.ParentNode).SetAttribute("Edited", "true");
                }
            }
        }
        /// <summary>
        /// Same flow as the voice handler but for AUD_VOL_LEVELS and AudVolLevelTxtBox. It parses
        /// the text and reverts non-numeric input. It rejects values outside the inclusive min..max
        /// from the definitions, and only then writes numOfSteps and marks the node and its parent
        /// as Edited.
        /// </summary>
        private void AudVolLevelTxtBox_Leave(object sender, EventArgs e)
        {
            uint audioLevel = 0;
            XmlNode audVolLevelNode = m_glbPrptyXml.SelectSingleNode("AUD_VOL_LEVELS");
            if (audVolLevelNode != null)
            {
                XmlNode definitionsNode = m_devDsgnrDefXml.FirstChild.SelectSingleNode("DEFINITIONS//GLOBAL_PROPERTIES//AUD_VOL_LEVELS");
                if (definitionsNode != null)
                {
                    string currValue = audVolLevelNode.Attributes["numOfSteps"].Value;
                    string minAudVolLevel = "";
                    string maxAudVolLevel = "";

                    if (definitionsNode.Attributes["min"] != null)
                    {
                        minAudVolLevel = definitionsNode.Attributes["min"].Value;
                    }
                    if (definitionsNode.Attributes["max"] != null)
                    {
                        maxAudVolLevel = definitionsNode.Attributes["max"].Value;
                    }

                    try
                    {
                        audioLevel = uint.Parse(AudVolLevelTxtBox.Text);
                    }
                    catch (Exception )
                    {
                        MessageBox.Show("Please provide a valid Integer value", "Error");
                        AudVolLevelTxtBox.Text = currValue;
                        AudVolLevelTxtBox.Focus();
                        AudVolLevelTxtBox.SelectAll();
                        return;
                    }
                    // Example: with min "1" and max "8", "0" is rejected here, "9" by the next
                    // check, and "5" is written as numOfSteps="5".
                    if (minAudVolLevel != "" && audioLevel < Int32.Parse(minAudVolLevel))
                    {
                        MessageBox.Show("Number of Audio Volume Levels must be larger than: " + minAudVolLevel, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        AudVolLevelTxtBox.Focus();
                        AudVolLevelTxtBox.SelectAll();
                        return;
                    }
                    if (maxAudVolLevel != "" && audioLevel > Int32.Parse(maxAudVolLevel))
                    {
                        MessageBox.Show("Number of Audio Volume Levels must be less than: " + maxAudVolLevel, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        AudVolLevelTxtBox.Focus();
                        AudVolLevelTxtBox.SelectAll();
                        return;
                    }
                    ((XmlElement)audVolLevelNode).SetAttribute("numOfSteps", audioLevel.ToString());
                    ((XmlElement)audVolLevelNode).SetAttribute("Edited", "true");
                    ((XmlElement)audVolLevelNode.ParentNode).SetAttribute("Edited", "true");
                }
            }
        }

        /// <summary>
        /// Rewrites the device ID, shared channel and slot number boxes in decimal or hex to match
        /// decRadioButton. Each value is parsed from its current form: hex when prefixed by 0x or
        /// 0X, decimal otherwise. It is then reformatted, so toggling twice returns the same
        /// number.
        /// </summary>
        private void decRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            string currDevId = devIDTextBox.Text;
            uint tempDevId = 0;
            string idType = "";
            try
            {
                // An empty device ID skips parsing and leaves tempDevId at 0; the writes below
                // also check for empty text, so the box stays empty rather than showing 0.
                if (currDevId != "")
                {
                    // Device
                    idType = "Device ID";
                    // The prefix is stripped because the HexNumber style does not accept a leading
                    // 0x. Example: "0x1A" becomes "1A" and parses to 26.
                    if (currDevId.StartsWith("0x") || currDevId.StartsWith("0X"))
                    {
                        currDevId = currDevId.Substring(2);
                        tempDevId = UInt32.Parse(currDevId, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        tempDevId = UInt32.Parse(currDevId);
                    }
                }

                if (!decRadioButton.Checked)
                {
                    //Show Hex Values
                    if (devIDTextBox.Text != "")
                    {
                        // X8 pads to eight uppercase hex digits, so 26 is shown as "0x0000001A",
                        // while the decimal branch shows "26".
                        devIDTextBox.Text = "0x" + String.Format("{0:X8}", tempDevId);
                    }
                }
                else
                {
                    //Show Dec Values
                    if (devIDTextBox.Text != "")
                    {
                        devIDTextBox.Text = tempDevId.ToString();
                    }
                }
                byte chanelVal = 0;
                string tempStr;
                // Channel values are bytes, so anything above 255 or 0xFF fails to parse. Each box
                // has its own try, so a bad or empty box is skipped with its text untouched while
                // the rest are still converted. No message is shown for these.
                foreach (TextBox shareChanelTxtBox in m_shareChanelTxtBoxList)
                {
                    try
                    {
                        chanelVal = 0;
                        tempStr = shareChanelTxtBox.Text;
                        if (tempStr.StartsWith("0x") || tempStr.StartsWith("0X"))
                        {
                            tempStr = tempStr.Substring(2);
                            chanelVal = byte.Parse(tempStr, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            chanelVal = byte.Parse(tempStr);
                        }

                        if (!decRadioButton.Checked)
                        {
                            //Show Hex Values
                            if (shareChanelTxtBox.Text != "")
                            {
                                // X2 gives two uppercase hex digits, so 10 becomes "0x0A".
                                shareChanelTxtBox.Text = "0x" + String.Format("{0:X2}", chanelVal);
                            }
                        }
                        else
                        {
                            //Show Dec Values
                            if (shareChanelTxtBox.Text != "")
                            {
                                shareChanelTxtBox.Text = chanelVal.ToString();
                            }
                        }
                    }
                    catch (Exception )
                    {}
                }

                byte slotVal = 0;
                // Slot numbers follow the same byte limits and per-box error swallowing as the
                // shared channel boxes.
                foreach (TextBox slotNumberTxtBox in m_slotNumberTxtBoxList)
                {
                    try
                    {
                        slotVal = 0;
                        tempStr = slotNumberTxtBox.Text;
                        if (tempStr.StartsWith("0x") || tempStr.StartsWith("0X"))
                        {
                            tempStr = tempStr.Substring(2);
                            slotVal = byte.Parse(tempStr, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            slotVal = byte.Parse(tempStr);
                        }

                        if (!decRadioButton.Checked)
                        {
                            //Show Hex Values
                            if (slotNumberTxtBox.Text != "")
                            {
                                slotNumberTxtBox.Text = "0x" + String.Format("{0:X2}", slotVal);
                            }
                        }
                        else
                        {
                            //Show Dec Values
                            if (slotNumberTxtBox.Text != "")
                            {
                                slotNumberTxtBox.Text = slotVal.ToString();
                            }
                        }
                    }
                    catch (Exception )
                    { }
                }
             }
            catch (Exception )
            {
                // Errors from the channel and slot loops never reach here because they are caught
                // per box. A device ID parse failure does, leaving the ID box with its unconverted
                // text and giving it focus. idType is set before parsing, so the message names the
                // device ID.
                MessageBox.Show("Invalid value for: " + idType, "Error!!!");
                if (idType == "Device ID")
                {
                    devIDTextBox.Focus();
                }
            }  
        }
        #endregion

        #region User created private methods

        /// <summary>
        /// Turns a device-property node into an empty template in place. Its own attributes are
        /// blanked except size and paramID. Each child is then handled by name: pair nodes are
        /// removed, header version and entry count children are kept as they are, and the rest get
        /// zeroed or blanked IDs and values. Nested children are cleared, zeroed or recursed into
        /// depending on the container.
        /// </summary>
        private void GenerateDevPrptyXMLTemplat(XmlNode newNode)
        {
            //Change all the TagValues to null
            
            foreach (XmlAttribute attr in newNode.Attributes)
            {
                //Keep size and paramID
                if (attr.Name != "size" && attr.Name != "paramID")
                {
                    ((XmlElement)newNode).SetAttribute(attr.Name, "");
                }

            }

            // Pair nodes are collected and removed after the loop, because removing a child while
            // enumerating newNode's children would disturb the enumeration.
            List<XmlNode> DevicePairsNodeList = new List<XmlNode>();
            foreach (XmlNode node in newNode)
            {
                // Children with these six element names are dropped entirely from the template;
                // they are queued before any of their attributes are touched.
                if ((node.Name == "DEVICE_PAIR") || (node.Name == "ANC_DEVICE_PAIR" || (node.Name == "AANC_DEVICE_PAIR") || (node.Name == "AUDIO_REC_DEVICE_PAIR") || (node.Name == "APQ_MDM_DEVICE_PAIR") || (node.Name == "VFSID_DEVICE_CONFIG")))
                {
                    DevicePairsNodeList.Add(node);
                    continue;
                }
                // Children named headerVersion or NoOfEntries keep all their attributes and are
                // not recursed into, so the template carries those values unchanged.
                if (node.Attributes["name"] != null && node.Attributes["name"].Value == "headerVersion")
                {
                    continue;
                }
                if (node.Attributes["name"] != null && node.Attributes["name"].Value == "NoOfEntries")
                {
                    continue;
                }
                // IS_ANC and IS_INVERSE_FIR_TEST_DEVICE get a zero ID rather than an empty one and
                // are not processed further.
                if (node.Name == "IS_ANC")
                {
                    ((XmlElement)node).SetAttribute("ID", "0x00000000");
                    continue;
                }
                if (node.Name == "IS_INVERSE_FIR_TEST_DEVICE")
                {
                    ((XmlElement)node).SetAttribute("ID", "0x00000000");
                    continue;
                }

                // Blanking ID and value happens before the container checks, so a container such
                // as DEV_INFO also loses these before its own handling below.
                if (node.Attributes["ID"] != null)
                {
                    ((XmlElement)node).SetAttribute("ID", "");
                }
                if (node.Attributes["value"] != null)
                {
                    // For Pre-Suffix
                    ((XmlElement)node).SetAttribute("value", "");
                }
                if (node.HasChildNodes)
                {
                    // For DEV_INFO, every attribute except name and paramID is blanked and all its
                    // children are removed.
                    if (node.Name == "DEV_INFO")
                    {
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            //KeepName and ParamID
                            if (attr.Name != "name" && attr.Name != "paramID")
                            {
                                ((XmlElement)node).SetAttribute(attr.Name, "");
                            }
                        }
                        // Children are removed from the last index down so the indices still to
                        // visit do not shift; with three children, indices 2, 1 and 0 are removed
                        // in turn.
                        for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                    else if (node.Name == "AUDIO_COPP_TOPOLOGY")
                    {
                        // Only the direct children's IDs are blanked; their other attributes and
                        // any deeper levels are kept, and each child is cast to an element.
                        foreach (XmlNode childValueNode in node)
                        {
                            ((XmlElement)childValueNode).SetAttribute("ID", "");
                        }
                    }
                    else if (node.Name == "CHANNELTYPE")
                    {
                        // CHANNELTYPE and GROUP_DEVICES children are reset to a zero ID instead of
                        // an empty one.
                        foreach (XmlNode childValueNode in node)
                        {
                            ((XmlElement)childValueNode).SetAttribute("ID", "0x00000000");
                        }
                    }
                    else if (node.Name == "GROUP_DEVICES")
                    {
                        foreach (XmlNode childValueNode in node)
                        {
                            ((XmlElement)childValueNode).SetAttribute("ID", "0x00000000");
                        }
                    }
                    else if (node.Name == "AV_SYNC_DELAY")
                    {
                        // AV_SYNC_DELAY loses all its per-rate entries, so a new template starts
                        // with no sample rates.
                        for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                    else
                    {
                        // Any other container is templated recursively with the same rules, which
                        // blanks its own attributes except size and paramID and drops pair-named
                        // nodes at that level too.
                        GenerateDevPrptyXMLTemplat(node);
                    }
                }
            }
            //Remomve the Device Pairs
            foreach (XmlNode devPairNode in DevicePairsNodeList)
            {
                newNode.RemoveChild(devPairNode);
            }
        }

        /// <summary>
        /// Adds to newNode any version-specific children that the definitions' DEVICE_PROPERTIES
        /// offers but newNode lacks, each with an empty ID. When newNode lacks a child and the
        /// definitions do not offer it either, the matching control is hidden. Children newNode
        /// already has are kept, and SUPPORT_LISTEN and LSM_TOPOLOGY_V2 are additionally flagged
        /// optional="true".
        /// </summary>
        private void AddVersionSpecificXML(XmlNode newNode)
        {
            // Working from a clone keeps the definitions XML intact, since each template node
            // appended below is moved out of this copy. The path must exist, as Clone is called on
            // the result without a check. The clone belongs to the definitions' document, and
            // AppendChild needs newNode to share that owner document.
            XmlNode devPrpList = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/DEVICE_PROPERTIES").Clone();

            XmlNode sptLstnNode;
            if (!DoesNodeExist(newNode, "SUPPORT_LISTEN"))
            {
                sptLstnNode = devPrpList.SelectSingleNode("SUPPORT_LISTEN");
                if (sptLstnNode != null)
                {
                    ((XmlElement)sptLstnNode).SetAttribute("ID", "");
                    newNode.AppendChild(sptLstnNode);
                }
                else
                {
                    lowPwrListenCheckBox.Visible = false;
                }
            }
            else
            {
                // An existing SUPPORT_LISTEN keeps its ID and is only flagged optional.
                XmlNode existingNode = newNode.SelectSingleNode("SUPPORT_LISTEN");
                ((XmlElement)existingNode).SetAttribute("optional", "true");
            }

            //check if high power is supported
            m_isHighPwrListenSupport = !(devPrpList.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN") == null);

            XmlNode sptHighPwrLstnNode;
            // Unlike SUPPORT_LISTEN, an existing high power listen node is left unchanged.
            if (!DoesNodeExist(newNode, "SUPPORT_HIGH_POWER_LISTEN"))
            {
                sptHighPwrLstnNode = devPrpList.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                if (sptHighPwrLstnNode != null)
                {
                    ((XmlElement)sptHighPwrLstnNode).SetAttribute("ID", "");
                    newNode.AppendChild(sptHighPwrLstnNode);
                }
                else
                {
                    highPwrListenCheckBox.Visible = false;
                }
            }

            XmlNode lsmTopNode;
            XmlNode lsmTopNodeV2;
            // LSM_TOPOLOGY_V2 is preferred; the older LSM_TOPOLOGY is considered only when the
            // definitions have no V2 template. The LSM controls are hidden only when neither
            // template exists and newNode has no LSM_TOPOLOGY.
            if (!DoesNodeExist(newNode, "LSM_TOPOLOGY_V2"))
            {
                lsmTopNodeV2 = devPrpList.SelectSingleNode("LSM_TOPOLOGY_V2");
                if (lsmTopNodeV2 != null)
                {
                    // add supported application types to lsmTopologyV2
                    if (m_glbPrptyXml != null)
                    {
                        XmlNode supportedlsmAppTypesNode = m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
                        if (supportedlsmAppTypesNode != null)
                        {
                            // One ITEM is appended per child of LSMAPPTYPES, copying that child's
                            // ID into lsmAppTypeID and leaving ID empty; with two app types, the
                            // V2 node gets two ITEM children. Each child must carry an ID
                            // attribute, as it is read without a check.
                            foreach (XmlNode item in supportedlsmAppTypesNode)
                            {
                                XmlElement newItem = lsmTopNodeV2.OwnerDocument.CreateElement("ITEM");
                                newItem.SetAttribute("lsmAppTypeID", item.Attributes["ID"].Value);
                                newItem.SetAttribute("ID", "");
                                lsmTopNodeV2.AppendChild(newItem);
                            }
                        }
                    }
                    newNode.AppendChild(lsmTopNodeV2);
                }
                else if (!DoesNodeExist(newNode, "LSM_TOPOLOGY"))
                {
                    lsmTopNode = devPrpList.SelectSingleNode("LSM_TOPOLOGY");
                    if (lsmTopNode != null)
                    {
                        ((XmlElement)lsmTopNode).SetAttribute("ID", "");
                        newNode.AppendChild(lsmTopNode);
                    }
                    else
                    {
                        lsmTopLabel.Visible = false;
                        lsmTopComboBox.Visible = false;
                        lsmTopIDLabel.Visible = false;
                        // Once the three LSM controls are hidden, the topology group box is
                        // resized to fit what remains.
                        ResizeGroupBox(topoplogy_groupBox);
                    }
                }
            }
            else
            {
                // An existing V2 node keeps its current children and ID and is flagged optional.
                lsmTopNodeV2 = newNode.SelectSingleNode("LSM_TOPOLOGY_V2");
                ((XmlElement)lsmTopNodeV2).SetAttribute("optional", "true");

                XmlNode curr = lsmTopNodeV2.SelectSingleNode("LSMAPPTYPES|ITEM");
                // On an existing V2 node, the app-type items are added only when it has no
                // LSMAPPTYPES child and no ITEM. This check looks for that child element and for
                // the ITEM entries added above.
                if (curr == null && m_glbPrptyXml != null)
                {
                    XmlNode supportedlsmAppTypesNode = m_glbPrptyXml.SelectSingleNode("LSMAPPTYPES");
                    if (supportedlsmAppTypesNode != null)
                    {
                        foreach (XmlNode item in supportedlsmAppTypesNode)
                        {
                            XmlElement newItem = lsmTopNodeV2.OwnerDocument.CreateElement("ITEM");
                            newItem.SetAttribute("lsmAppTypeID", item.Attributes["ID"].Value);
                            newItem.SetAttribute("ID", "");
                            lsmTopNodeV2.AppendChild(newItem);
                        }
                    }
                }
            }

            XmlNode splrFbTxNode;
            // The speaker feedback Tx and Rx templates share one check box. It is hidden if either
            // template is missing from the definitions while newNode lacks that node.
            if (!DoesNodeExist(newNode, "SUPPORT_SPKR_PROT_FB_TX"))
            {
                splrFbTxNode = devPrpList.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                if (splrFbTxNode != null)
                {
                    ((XmlElement)splrFbTxNode).SetAttribute("ID", "");
                    newNode.AppendChild(splrFbTxNode);
                }
                else
                {
                    spkrFeedbackCheckBox.Visible = false;
                }
            }

            XmlNode splrFbRxNode;
            if (!DoesNodeExist(newNode, "SUPPORT_SPKR_PROT_FB_RX"))
            {
                splrFbRxNode = devPrpList.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");
                if (splrFbRxNode != null)
                {
                    ((XmlElement)splrFbRxNode).SetAttribute("ID", "");
                    newNode.AppendChild(splrFbRxNode);
                }
                else
                {
                    spkrFeedbackCheckBox.Visible = false;
                }

            }

            XmlNode isANCNode;
            // IS_ANC is added here with an empty ID, whereas GenerateDevPrptyXMLTemplat sets an
            // existing IS_ANC to "0x00000000".
            if (!DoesNodeExist(newNode, "IS_ANC"))
            {
                isANCNode = devPrpList.SelectSingleNode("IS_ANC");
                if (isANCNode != null)
                {
                    ((XmlElement)isANCNode).SetAttribute("ID", "");
                    newNode.AppendChild(isANCNode);
                }
                else
                {
                    isANCDevCheckBox.Visible = false;
                }
            }

            XmlNode isAANCTxNode;
            // As with speaker feedback, IS_AANC_TX and IS_AANC_RX share isAANCDevCheckBox, and a
            // missing template for either side hides it.
            if (!DoesNodeExist(newNode, "IS_AANC_TX"))
            {
                isAANCTxNode = devPrpList.SelectSingleNode("IS_AANC_TX");
                if (isAANCTxNode != null)
                {
                    ((XmlElement)isAANCTxNode).SetAttribute("ID", "");
                    newNode.AppendChild(isAANCTxNode);
                }
                else
                {
                    isAANCDevCheckBox.Visible = false;
                }
            }

            XmlNode isAANCRxNode;
            if (!DoesNodeExist(newNode, "IS_AANC_RX"))
            {
                isAANCRxNode = devPrpList.SelectSingleNode("IS_AANC_RX");
                if (isAANCRxNode != null)
                {
                    ((XmlElement)isAANCRxNode).SetAttribute("ID", "");
                    newNode.AppendChild(isAANCRxNode);
                }
                else
                {
                    isAANCDevCheckBox.Visible = false;
                }
            }
           
        }

        /// <summary>
        /// Returns whether nodeName, evaluated as an XPath relative to nodeToCheck, matches any
        /// node; for a plain name like "IS_ANC" that means a direct child element of that name.
        /// </summary>
        private bool DoesNodeExist(XmlNode nodeToCheck, string nodeName)
        {
            XmlNode tempNode = nodeToCheck.SelectSingleNode(nodeName);
            if (tempNode == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds tView with a single root "Device_Pairs" holding one child per pair string. Each
        /// entry is read as two fixed-width IDs, characters 0 to 9 and 11 to 20, with character 10
        /// skipped as a separator. Entries shorter than 21 characters make Substring throw.
        /// Example: with IDs "0x00000001" and "0x00000002" for devices named Mic and Spk, the child
        /// reads "Mic&amp;Spk".
        /// </summary>
        private void UpdateDevicePairTreeView(TreeView tView, List<string> pairIDList)
        {

            tView.Nodes.Clear();
            TreeNode node = new TreeNode();
            node = tView.Nodes.Add("Device_Pairs");
            foreach (string pair in pairIDList)
            {
                string part1 = pair.Substring(0, 10);
                string part2 = pair.Substring(11, 10);
                string part1Name = "";
                string part2Name = "";

                // IDs are matched textually against the Device elements' ID attribute, so the case
                // and zero-padding in the pair string must match the stored ID exactly. An
                // unmatched ID is shown as UnknownDevice_ followed by the ID instead of failing.
                XmlNode part1Node = m_devPrptyListXml.SelectSingleNode("Device[@ID='" + part1 + "']");
                if (part1Node == null)
                {
                    part1Name = "UnknownDevice_" + part1;
                }
                else
                {
                    part1Name = part1Node.Attributes["name"].Value;
                }

                // For the APQ/MDM mapping view the second ID is not looked up in the device list;
                // it is shown as Remote_ID_ followed by the raw text.
                if (tView != APQMDMDeviceMappingPairList)
                {
                    XmlNode part2Node = m_devPrptyListXml.SelectSingleNode("Device[@ID='" + part2 + "']");
                    if (part2Node == null)
                    {
                        part2Name = "UnknownDevice_" + part2;
                    }
                    else
                    {
                        part2Name = part2Node.Attributes["name"].Value;
                    }
                }
                else
                {
                    part2Name = "Remote_ID_" + part2;
                }

                string name = part1Name + "&" + part2Name;
                // The text doubles as the node key. Tag keeps the raw pair string, since the
                // displayed names do not carry the IDs.
                TreeNode newNode = node.Nodes.Add(name, name);
                newNode.Tag = pair;
            }

            node.Expand();
            // Sort orders the tree's nodes by text, so children appear alphabetically by combined
            // name rather than in list order.
            tView.Sort();

        }

        /// <summary>
        /// Builds exactly the same tree as UpdateDevicePairTreeView. It uses the same 21-character
        /// entry layout, the same UnknownDevice_ and Remote_ID_ naming, and keeps raw pair strings
        /// in Tag.
        /// </summary>
        private void UpdateSpkrProtFbDevicePairTreeView(TreeView tView, List<string> pairIDList)
        {

            tView.Nodes.Clear();
            TreeNode node = new TreeNode();
            node = tView.Nodes.Add("Device_Pairs");
            foreach (string pair in pairIDList)
            {
                string part1 = pair.Substring(0, 10);
                string part2 = pair.Substring(11, 10);
                string part1Name = "";
                string part2Name = "";

                XmlNode part1Node = m_devPrptyListXml.SelectSingleNode("Device[@ID='" + part1 + "']");
                if (part1Node == null)
                {
                    part1Name = "UnknownDevice_" + part1;
                }
                else
                {
                    part1Name = part1Node.Attributes["name"].Value;
                }

                if (tView != APQMDMDeviceMappingPairList)
                {
                    XmlNode part2Node = m_devPrptyListXml.SelectSingleNode("Device[@ID='" + part2 + "']");
                    if (part2Node == null)
                    {
                        part2Name = "UnknownDevice_" + part2;
                    }
                    else
                    {
                        part2Name = part2Node.Attributes["name"].Value;
                    }
                }
                else
                {
                    part2Name = "Remote_ID_" + part2;
                }

                string name = part1Name + "&" + part2Name;
                TreeNode newNode = node.Nodes.Add(name, name);
                newNode.Tag = pair;
            }

            node.Expand();
            tView.Sort();

        }

        /// <summary>
        /// Refills the two pair combo boxes from m_devPrptyListXml: cmbox1 gets candidates for the
        /// first pair member and cmbox2 for the second. devPairNodeName picks the rule. Both boxes
        /// are first reset to hold only STR_SELECT_ONE, selected.
        /// </summary>
        private void UpdateDevicePairComboBoxes(string devPairNodeName, ComboBox cmbox1, ComboBox cmbox2)
        {
            // The null checks cover only this reset; the branches below add without checking. A
            // box may therefore be null only when the chosen branch never fills it, as with cmbox2
            // for APQ_MDM_DEVICE_PAIR.
            if (cmbox1 != null)
            {
                cmbox1.Items.Clear();
                cmbox1.Items.Add(STR_SELECT_ONE);
                cmbox1.SelectedIndex = 0;
            }
            if (cmbox2 != null)
            {
                cmbox2.Items.Clear();
                cmbox2.Items.Add(STR_SELECT_ONE);
                cmbox2.SelectedIndex = 0;
            }
                
            foreach (XmlNode devNode in m_devPrptyListXml)
            {
                // Any device carrying a DelDevice attribute is skipped, whatever its value. Each
                // remaining device must have name and ID attributes, which are read without
                // checks.
                if (devNode.Attributes["DelDevice"] != null)
                    continue;

                string name = devNode.Attributes["name"].Value;
                string id = devNode.Attributes["ID"].Value;
                // For APQ_MDM_DEVICE_PAIR, every listed device goes into cmbox1 with no direction
                // test.
                if (devPairNodeName == "APQ_MDM_DEVICE_PAIR")
                {
                    cmbox1.Items.Add(name);
                }
                else if (devPairNodeName == "ANC_DEVICE_PAIR")
                {
                    XmlNode ANCNode = devNode.SelectSingleNode("IS_ANC");
                    if (ANCNode != null)
                    {
                        string directionVal = ANCNode.Attributes["ID"].Value;
                        // IS_ANC counts as enabled when its ID text ends in 1, as in "0x00000001".
                        // Then a DirectionMask value of exactly "0x00000002" puts the device in
                        // cmbox1, and any other value puts it in cmbox2. A device with IS_ANC but
                        // no DirectionMask entry is left out.
                        if (directionVal.EndsWith("1"))
                        {
                            XmlNode node = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO/DEV_INFO[@name='DirectionMask']");
                            if (node != null)
                            {
                                string tempIDStr = node.Attributes["value"].Value;
                                if (tempIDStr == "0x00000002")  //Tx
                                {
                                    cmbox1.Items.Add(name);
                                }
                                else //Rx
                                {
                                    cmbox2.Items.Add(name);
                                }
                            }
                        }
                    }
                }
                else if (devPairNodeName == "AANC_DEVICE_PAIR")
                {
                    // AANC checks Tx and Rx separately, so a device whose IS_AANC_TX and
                    // IS_AANC_RX IDs both end in 1 appears in both boxes; DirectionMask is not
                    // consulted.
                    XmlNode TxNode = devNode.SelectSingleNode("IS_AANC_TX");
                    if (TxNode != null)
                    {
                        string directionVal = TxNode.Attributes["ID"].Value;
                        if (directionVal.EndsWith("1"))
                        {
                            cmbox1.Items.Add(name);
                        }
                    }
                    XmlNode RxNode = devNode.SelectSingleNode("IS_AANC_RX");
                    if (RxNode != null)
                    {
                        string directionVal = RxNode.Attributes["ID"].Value;
                        if (directionVal.EndsWith("1"))
                        {
                            cmbox2.Items.Add(name);
                        }
                    }
                }
                else if (devPairNodeName == "SPKR_PROT_FB_DEVICE_PAIR")
                {
                    XmlNode RxNode = devNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");
                    XmlNode TxNode = devNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                    // For speaker feedback, the device must support the feature on the side its
                    // DirectionMask names. Mask "0x00000002" needs a TX node with ID ending in 1
                    // for cmbox1. Any other mask needs an RX node with ID ending in 1 for cmbox2.
                    if (RxNode != null || TxNode != null)
                    {
                        XmlNode node = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO/DEV_INFO[@name='DirectionMask']");
                        if (node != null)
                        {
                            string dirValue = node.Attributes["value"].Value;

                            if (dirValue == "0x00000002") //Tx
                            {
                                if (TxNode != null)
                                {
                                    if (TxNode.Attributes["ID"].Value.EndsWith("1"))
                                    {
                                        cmbox1.Items.Add(name);
                                    }
                                }
                            }
                            else //Rx
                            {
                                if (RxNode != null)
                                {
                                    if (RxNode.Attributes["ID"].Value.EndsWith("1"))
                                    {
                                        cmbox2.Items.Add(name);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (devPairNodeName == "AUDIO_REC_DEVICE_PAIR")
                {
                    bool tempAudRecPair = false;
                    XmlNode node = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO/DEV_INFO[@name='DirectionMask']");
                    if (node != null)
                    {
                        string tempIDStr = node.Attributes["value"].Value;
                        if (tempIDStr == "0x00000002") //Tx
                        {
                            // Under m_UniquePairPolicy, a Tx device already used as the first
                            // member of an entry in m_AudioECRecorddevPairList is withheld from
                            // cmbox1. The check compares the first 10 characters of each entry
                            // with the device ID exactly.
                            if (m_UniquePairPolicy)
                            {
                                foreach (string pair in m_AudioECRecorddevPairList)
                                {
                                    string part1 = pair.Substring(0, 10);
                                    if (part1 == id)
                                    {
                                        tempAudRecPair = true;
                                    }
                                }
                            }
                            if (!tempAudRecPair)
                            {
                                cmbox1.Items.Add(name);
                            }
                        }
                        else
                        {
                            // Devices whose mask is anything other than "0x00000002" go to cmbox2
                            // without the pairing check.
                            cmbox2.Items.Add(name);
                        }
                    }
                }
                else if (devPairNodeName == "AUDIO_REC_DEVICE_PAIR_TXTOANY")
                {
                    bool tempAudRecPair = false;
                    XmlNode node = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO/DEV_INFO[@name='DirectionMask']");
                    if (node != null)
                    {
                        string tempIDStr = node.Attributes["value"].Value;
                        if (tempIDStr == "0x00000002") //Tx
                        {
                            if (m_UniquePairPolicy)
                            {
                                foreach (string pair in m_AudioECRecorddevPairList)
                                {
                                    string part1 = pair.Substring(0, 10);
                                    if (part1 == id)
                                    {
                                        tempAudRecPair = true;
                                    }
                                }
                            }
                            if (!tempAudRecPair)
                            {
                                cmbox1.Items.Add(name);
                            }
                        }
                        // In the TXTOANY variant, every device with a DirectionMask is offered in
                        // cmbox2, Tx devices included. cmbox1 follows the same Tx and unique-pair
                        // rules as AUDIO_REC_DEVICE_PAIR.
                        cmbox2.Items.Add(name);
                    }
                }
                else
                {
                    // Any other pair name uses the DirectionMask alone: "0x00000002" goes to
                    // cmbox1, everything else to cmbox2, and devices without a mask are not
                    // listed.
                    XmlNode node = devNode.SelectSingleNode("DEV_INFOS/DEV_INFO/DEV_INFO[@name='DirectionMask']");
                    if (node != null)
                    {
                        string tempIDStr = node.Attributes["value"].Value;
                        if (tempIDStr == "0x00000002") //Tx
                        {
                            cmbox1.Items.Add(name);
                        }
                        else //Rx
                        {
                            cmbox2.Items.Add(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the AV sync delay group box from devInfoNode's AV_SYNC_DELAY children, one row
        /// per sample rate. Each row holds a bold rate label, a delay text box and a unit label,
        /// recorded in three parallel lists at the same index. Without an AV_SYNC_DELAY child the
        /// existing controls and lists are left as they are, but the group box layout is still
        /// refreshed at the end.
        /// </summary>
        private void UpdateAVSyncDelayCtrlsForSampleRate(XmlNode devInfoNode)
        {
            XmlNode avSyncDelayinfoNode = devInfoNode.SelectSingleNode("AV_SYNC_DELAY");
            if (avSyncDelayinfoNode != null)
            {
                // The dictionary orders rows by rate text using string comparison, not numeric
                // value, so rows come out in numeric order only when the rate strings share one
                // format and width. A repeated SampleRateInHz makes Add throw, and each child
                // needs both attributes.
                SortedDictionary<string, string> tempDict = new SortedDictionary<string, string>();
                string sampleRateStr;
                string delayStr;
                foreach (XmlNode avSyncNode in avSyncDelayinfoNode)
                {
                    sampleRateStr = avSyncNode.Attributes["SampleRateInHz"].Value;
                    delayStr = avSyncNode.Attributes["DelayInMicroSec"].Value;

                    tempDict.Add(sampleRateStr, delayStr);
                }
                // Old controls are removed before the new rows are added. The box stays hidden
                // while it is rebuilt and remains hidden if there are no rates.
                avSyncDelay_groupBox.Controls.Clear();
                avSyncDelay_groupBox.Refresh();
                avSyncDelay_groupBox.Visible = false;

                // The lists are cleared here but not created, so they must already exist for the
                // Add calls below whenever there is at least one rate.
                if (m_AVSyncDelaySampleRateList != null)
                {
                    m_AVSyncDelaySampleRateList.Clear();
                }
                if (m_AVSyncDelayValueList != null)
                {
                    m_AVSyncDelayValueList.Clear();
                }
                if (m_AVSyncDelayValueScaleList != null)
                {
                    m_AVSyncDelayValueScaleList.Clear();
                }

                if (tempDict.Count != 0)
                {
                    Label currLabel;
                    UInt32 tempInt32;
                    TextBox currTextBox;
                    UInt32 sampRate;
                    Label currLabel2;

                    // Row y starts at 22 inside the group box. The x positions come from label1
                    // and devIDTextBox so the columns line up with the form's own label and ID
                    // box.
                    int increaseAxisByValue = 22;
                    Point tempPoint1 = new Point(label1.Location.X, label1.Location.Y);
                    Point tempPoint2 = new Point(devIDTextBox.Location.X, devIDTextBox.Location.Y);
                    foreach (KeyValuePair<string, string> pair in tempDict)
                    {
                        currLabel = new Label();
                        // The rate key is converted with ConverterUtils.ConvertIDStrToUInt32 and
                        // shown in decimal, while the label's Name keeps the raw key string.
                        tempInt32 = ConverterUtils.ConvertIDStrToUInt32(pair.Key);
                        currLabel.Text =  "For " + Convert.ToString(tempInt32) + "_Hz:";
                        currLabel.Name = pair.Key;
                        tempPoint1.Y = increaseAxisByValue;
                        currLabel.Location = new Point(tempPoint1.X, tempPoint1.Y);
                        currLabel.AutoSize = false;
                        currLabel.Font = new Font("Microsoft Sans Serif", 8.25f,
                        FontStyle.Bold, GraphicsUnit.Point, 0);
                        currLabel.Visible = true;

                        currLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        avSyncDelay_groupBox.Controls.Add(currLabel);
                        m_AVSyncDelaySampleRateList.Add(currLabel);

                        currTextBox = new TextBox();
                        // sampRate holds the converted delay here, not a rate, and the box shows
                        // it in decimal.
                        sampRate = ConverterUtils.ConvertIDStrToUInt32(pair.Value);
                        currTextBox.Text = Convert.ToString(sampRate);
                        // The text box sits 4 pixels above its label's y.
                        tempPoint2.Y = increaseAxisByValue - 4;
                        currTextBox.Location = new Point(tempPoint2.X, tempPoint2.Y);
                        currTextBox.BackColor = Color.White;
                        currTextBox.Size = new Size(144, 20);
                        if (m_isReadOnly)
                        {
                            currTextBox.Enabled = false;
                        }
                        // Each box reports edits through UpdateAVSyncDelayValue; in read-only mode
                        // the box is disabled, but the handler is still attached.
                        currTextBox.TextChanged += UpdateAVSyncDelayValue;


                        avSyncDelay_groupBox.Controls.Add(currTextBox);
                        m_AVSyncDelayValueList.Add(currTextBox);

                        currLabel2 = new Label();
                        currLabel2.Text = "Micro Seconds";
                        tempPoint1.Y = increaseAxisByValue;
                        // The unit label sits 15 pixels right of the 144-pixel text box, on the
                        // rate label's row.
                        currLabel2.Location = new Point(tempPoint2.X + currTextBox.Size.Width + 15, tempPoint1.Y);
                        currLabel2.AutoSize = true;
                        currLabel2.Font = new Font("Microsoft Sans Serif", 8.25f,
                        FontStyle.Regular, GraphicsUnit.Point, 0);
                        currLabel2.Visible = true;

                        avSyncDelay_groupBox.Controls.Add(currLabel2);
                        m_AVSyncDelayValueScaleList.Add(currLabel2);

                        // Each row moves down by the rate label's height plus 3; if that label is
                        // 23 pixels high, rows land at y 22, 48 and 74.
                        increaseAxisByValue += currLabel.Size.Height + 3;
                    }

                    avSyncDelay_groupBox.Visible = true;
                    avSyncDelay_groupBox.Refresh();
                    ResizeGroupBox(avSyncDelay_groupBox);
                }

            }
            // Runs whether or not any rows were built, so the other group boxes are repositioned
            // around the AV sync box's current size and visibility.
            UpdateGroupboxesLocations();

        }
        #endregion
    }
}

/*
 * Fills the device editor panel when the user picks a node in the device tree, after first
 * committing the edits made to the previously selected device. The handler commits through
 * UpdateDevicePropertiesXml, highlights the new leaf node, reads the XmlNode kept in its Tag, and
 * looks up that device's FILETYPEINFO definition. From these it populates the category, ID, device
 * type, listen, speaker feedback, AANC, voice, audio, AFE and gateway topology, ANC, channel type
 * and WDSP controls. The resolved definition nodes are kept in fields of the partial class.
 * Unknown topology IDs are gathered into one warning string and shown at the end.
 */
namespace QACT_v3.DeviceDesigners
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Linq;
    using System.ComponentModel;
    using System.Xml;
    using WinForms = System.Windows.Forms;
    using System.Drawing;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using obviro.mm.avt.UtilityLib;
    using obviro.mm.avt.UtilityLib.ConverterUtility;
    using System.Linq.Expressions;

    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Runs on every tree selection change, including the ones this handler triggers itself by
        /// resetting SelectedNode. If the old device fails to commit, the selection is put back. A
        /// non-leaf node clears the current device. A leaf node reloads all panel controls from its
        /// XML.
        /// </summary>
        private void deviceTreeView_AfterSelect(object sender, WinForms.TreeViewEventArgs e)
        {
            // Any selection change ends add-device mode and turns off label editing before any of
            // the early returns below.
            m_addingDevice = false; //reset flag
            deviceTreeView.LabelEdit = false;

            // Setting SelectedNode below raises AfterSelect again. This flag makes that nested
            // call clear itself and return at once, so the panel is not reloaded and the failed
            // commit is not retried.
            if (m_bypassDevNodeSelectFuntion)
            {
                m_bypassDevNodeSelectFuntion = false;
                return;
            }
            if (m_curDevTreeNode != null)
            {
                // The old device's edits must be written back to its XML before the panel is
                // overwritten. When that fails, the selection is forced back to the old node so
                // the user can correct it.
                if (!UpdateDevicePropertiesXml())
                {
                    m_bypassDevNodeSelectFuntion = true;
                    deviceTreeView.SelectedNode = m_curDevTreeNode;
                    return;

                }

                // Gives the node being left the tree's default colors again, undoing the highlight
                // applied when it was selected.
                m_curDevTreeNode.BackColor = deviceTreeView.BackColor;
                m_curDevTreeNode.ForeColor = deviceTreeView.ForeColor;

            }
            // Only leaf nodes carry a device. A group node leaves no current device and disables
            // delete, so the next selection skips the commit step above.
            if (e.Node.Nodes.Count > 0)// not a leaf node
            {
                m_curDevTreeNode = null;
                deletButton.Enabled = false;
                return;
            }
            // Delete stays disabled in read-only mode; otherwise any leaf can be deleted.
            if (!m_isReadOnly)
            {
                deletButton.Enabled = true;
            }

            // The new leaf becomes the current device and is highlighted; the next selection
            // change commits it and removes the highlight.
            m_curDevTreeNode = e.Node;

            // update node color
            m_curDevTreeNode.BackColor = System.Drawing.Color.Blue;
            m_curDevTreeNode.ForeColor = System.Drawing.Color.White;


            // The leaf's Tag holds the device's XML element. A null Tag still leaves the node
            // highlighted but stops before any field is filled.
            XmlNode devXmlNode = (XmlNode)m_curDevTreeNode.Tag;

            // Edit is enabled only for devices lacking the NewDevice attribute, and only when the
            // designer is not read-only.
            if (!m_isReadOnly && devXmlNode != null)
            {
                if (devXmlNode.Attributes["NewDevice"] == null)
                {
                    DeviceEdit_bt.Enabled = true;
                }
                else
                {
                    DeviceEdit_bt.Enabled = false;
                }
            }

            if (devXmlNode == null)
                return;

            // The category attribute is read directly here. The dictionary maps a category name to
            // the ID shown beside it; an unmapped name leaves that label as the previous device
            // set it.
            string category = devXmlNode.Attributes["category"].Value;
            string CategoryId = "";

            if (m_devCategoryDic.TryGetValue(category, out CategoryId))
            {
                label_devCategoryID.Text = CategoryId;
            }
            // The combo box shows the category name even when no ID mapping exists for it.
            devCategoryComboBox.Text = category;
            // Enable device category if this is a new device
            if (devXmlNode.Attributes["NewDevice"] == null)
                devCategoryComboBox.Enabled = false;
            else
                devCategoryComboBox.Enabled = true;

            // IDs found in m_loadedDevIDList are locked; only IDs not in that list can be edited.
            string id = devXmlNode.Attributes["ID"].Value;
            if (!m_loadedDevIDList.Contains(id))
            {
                devIDTextBox.ReadOnly = false;
            }
            else
            {
                devIDTextBox.ReadOnly = true;
            }

            // The stored ID is hex text. In decimal mode an optional 0x prefix is stripped and the
            // rest is parsed as hex, so "0x0000001A" becomes "0000001A", then 26, and is shown as
            // "26". Without a prefix the text is still read as hex.
            if (decRadioButton.Checked)
            {
                string dec = id;
                if (id.Contains("0x"))
                    dec = id.Substring(2);

                uint idHex = uint.Parse(dec, System.Globalization.NumberStyles.HexNumber);
                dec = idHex.ToString();
                devIDTextBox.Text = dec;

            }
            else
            {
                devIDTextBox.Text = id;
            }
            // Clears any validation error left on the ID box by an earlier device.
            m_errorProvider.SetError(devIDTextBox, "");

            // Each device points to a FILETYPEINFO block by ID, and that block supplies every
            // definition used below. Without it the handler stops and the remaining controls keep
            // their previous contents.
            string fileTypeInfoId = devXmlNode.Attributes["fileTypeInfoID"].Value;
            m_curDevDefXml = m_devDsgnrDefXml.SelectSingleNode(string.Format("FILETYPEINFO[@ID='{0}']", fileTypeInfoId));
            if (m_curDevDefXml == null)
            {
                WinForms.MessageBox.Show("Cannot find definitions for filetypeInfoID: " + fileTypeInfoId,
                                                "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // get device type list
            devTypeComboBox.Items.Clear();
            // Device type names come only from DEVICEINFOTYPE children of SPECIFIC_DEVINFO;
            // children with other names are skipped.
            XmlNode specDevInfoListNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/DEVICE_PROPERTIES/SPECIFIC_DEVINFO");
            if (specDevInfoListNode == null)
            {
                WinForms.MessageBox.Show("Cannot find device type definitions for this device.",
                    "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            foreach (XmlNode specDevInfoNode in specDevInfoListNode)
            {
                if (specDevInfoNode.Name == "DEVICEINFOTYPE")
                {
                    devTypeComboBox.Items.Add(specDevInfoNode.Attributes["name"].Value);
                }
            }

            // This only disables the box in read-only mode; nothing here re-enables it.
            if (m_isReadOnly)
            {
                devTypeComboBox.Enabled = false;
            }
            {
                XmlNode devInfosNode;
                #region obtin device type node
                XmlNode devTypeIndexNode;
                // find device type node
                devInfosNode = devXmlNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']");
                // The DeviceType DEV_INFO entry holds the type name in DevTypeName and the type ID
                // in value. It is also the parent of the ChannelConfig entry read later.
                if (devInfosNode == null)
                {
                    WinForms.MessageBox.Show("Cannot find device type definitions for this device.",
                        "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                devTypeIndexNode = devInfosNode;
                #endregion obtin device type node

                string devTypeName = devTypeIndexNode.Attributes["DevTypeName"].Value;
                devTypeComboBox.Text = devTypeName;

                // display device type id
                Label_devTypeID.Text = devTypeIndexNode.Attributes["value"].Value;

                // display device type specific info

                if (devTypeName == "TDM_DEVICE_TYPE")
                {
                    #region Enable Group Tdm Config Editor from a device
                    // check if group tdm config exist
                    if (m_glbPrptyXml != null)
                    {
                        // Group TDM controls appear only when the global property XML defines
                        // GROUP_TDM_DEVICE_CONFIG_LIST. The checkbox is ticked when this device
                        // has its own GROUP_TDM_DEVICE_CONFIG child, and the edit button is then
                        // shown only for ticked devices.
                        m_glbGrpDevConfigListNode = m_glbPrptyXml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG_LIST");

                        if (m_glbGrpDevConfigListNode != null)
                        {
                            GroupEditBttn.Visible = true;
                            isGrpDevChckBx.Visible = true;
                            isGrpDevChckBx.Enabled = true;

                            XmlNode grpDevConfigNode = null;
                            grpDevConfigNode = devXmlNode.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG");
                            if (grpDevConfigNode != null)
                            {
                                m_glbGrpDevConfigListNode = m_glbPrptyXml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG_LIST");
                                if (m_glbGrpDevConfigListNode != null)
                                    isGrpDevChckBx.Checked = true;
                            }
                            else
                                isGrpDevChckBx.Checked = false;

                            if (isGrpDevChckBx.Checked)
                                GroupEditBttn.Visible = true;
                            else
                                GroupEditBttn.Visible = false;
                        }
                    }

                    #endregion Enable Edit Group Tdm Config

                }
                else
                {

                    // Device types other than TDM hide both group controls.
                    isGrpDevChckBx.Visible = false;
                    GroupEditBttn.Visible = false;

                }
                {
                    // The target-specific controls are rebuilt from scratch for each device, from
                    // the DeviceType node.
                    tsDevInfo_groupBox.Controls.Clear();
                    GenerateCtrlsForTargetSpecDevInfo(devTypeIndexNode);
                    // av sync delay map
                    #region av sync delay mapping
                    XmlNode AVSyncDelayListNode = devXmlNode.SelectSingleNode("AV_SYNC_DELAY");
                    // The AV sync table is replaced with this device's rate-to-delay pairs only
                    // when the device has an AV_SYNC_DELAY node; otherwise m_AVSyncDelayList keeps
                    // its previous entries.
                    if (AVSyncDelayListNode != null)
                    {
                        if (m_AVSyncDelayList.Count > 0)
                        {
                            m_AVSyncDelayList.Clear();
                        }
                        foreach (XmlNode avSyncDelayNode in AVSyncDelayListNode)
                        {
                            string rate = avSyncDelayNode.Attributes["SampleRateInHz"].Value;
                            string delay = avSyncDelayNode.Attributes["DelayInMicroSec"].Value;
                            m_AVSyncDelayList.Add(rate, delay);
                        }
                        UpdateAVSyncDelayCtrlsForSampleRate(devXmlNode);


                    }
                    #endregion av sync delay mapping
                    // Collects one line per unknown topology ID; all of them are shown in a single
                    // message box at the end.
                    string warnStr = "";

                    // determine deivce direction based on direction mask
                    string direction = "";

                    XmlNode devDirNode = null;
                    // GetDirectionMask returns the direction node and a direction string through
                    // ref. The branches below compare that string with "TX", "RX" and "AUXPGA".
                    GetDirectionMask(devXmlNode, ref devDirNode, ref direction);

                    #region Low/High Power Listen
                    // Listen options apply only when the direction node's value is exactly the
                    // text "0x00000002"; the same number written differently, for example without
                    // the leading zeros, does not match.
                    if (devDirNode.Attributes["value"].Value == "0x00000002")
                    {
                        XmlNode listenNode = devXmlNode.SelectSingleNode("SUPPORT_LISTEN");
                        XmlNode listenHighPwrNode = devXmlNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
                        // A SUPPORT_LISTEN node with a non-empty ID takes precedence over
                        // SUPPORT_HIGH_POWER_LISTEN. An ID ending in "1", such as "0x00000001",
                        // ticks the matching box and shows the LSM topology; any other ending
                        // clears both boxes and hides it.
                        if (listenNode != null && listenNode.Attributes["ID"] != null && listenNode.Attributes["ID"].Value != "")
                        {
                            // Only the checkbox of the option found is disabled; the other box
                            // keeps its previous Enabled state.
                            lowPwrListenCheckBox.Enabled = false;
                            if (listenNode.Attributes["ID"].Value.EndsWith("1"))
                            {
                                lowPwrListenCheckBox.Checked = true;
                                highPwrListenCheckBox.Checked = false;
                                ShowLSMTopology(devXmlNode);
                            }
                            else
                            {
                                lowPwrListenCheckBox.Checked = false;
                                highPwrListenCheckBox.Checked = false;
                                HideLSMTopology(devXmlNode);
                            }
                        }
                        else if (listenHighPwrNode != null && listenHighPwrNode.Attributes["ID"] != null && listenHighPwrNode.Attributes["ID"].Value != "")
                        {
                            highPwrListenCheckBox.Enabled = false;
                            if (listenHighPwrNode.Attributes["ID"].Value.EndsWith("1"))
                            {
                                lowPwrListenCheckBox.Checked = false;
                                highPwrListenCheckBox.Checked = true;
                                ShowLSMTopology(devXmlNode);
                            }
                            else
                            {
                                lowPwrListenCheckBox.Checked = false;
                                highPwrListenCheckBox.Checked = false;
                                HideLSMTopology(devXmlNode);
                            }
                        }
                        else
                        {
                            // When neither listen node has an ID, both boxes are cleared and
                            // disabled.
                            lowPwrListenCheckBox.Enabled = false;
                            lowPwrListenCheckBox.Checked = false;
                            highPwrListenCheckBox.Enabled = false;
                            highPwrListenCheckBox.Checked = false;
                            HideLSMTopology(devXmlNode);
                        }
                    }
                    else
                    {
                        // Any other direction value clears and disables both listen options.
                        lowPwrListenCheckBox.Checked = false;
                        lowPwrListenCheckBox.Enabled = false;
                        highPwrListenCheckBox.Enabled = false;
                        highPwrListenCheckBox.Checked = false;

                        HideLSMTopology(devXmlNode);
                    }
                    #endregion Low/High Power Listen

                    #region speaker fb
                    XmlNode spkrFBTxNode = devXmlNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_TX");
                    XmlNode spkrFBRxNode = devXmlNode.SelectSingleNode("SUPPORT_SPKR_PROT_FB_RX");

                    // Speaker feedback reads the node that matches the device direction. An AUXPGA
                    // device, any other direction, or a device without the matching node gets the
                    // box cleared and disabled.
                    if (direction == "TX" && spkrFBTxNode != null)
                    {
                        UpdateSpkrCheckBox(spkrFBTxNode);

                    }
                    else if (direction == "RX" && spkrFBRxNode != null)
                    {
                        UpdateSpkrCheckBox(spkrFBRxNode);
                    }
                    else
                    {
                        spkrFeedbackCheckBox.Checked = false;
                        spkrFeedbackCheckBox.Enabled = false;
                    }
                    #endregion

                    #region AANC
                    XmlNode devAANCTxNode = devXmlNode.SelectSingleNode("IS_AANC_TX");
                    XmlNode devAANCRxNode = devXmlNode.SelectSingleNode("IS_AANC_RX");
                    // Uses the same direction rule as speaker feedback, applied to the AANC
                    // checkbox.
                    if (direction == "TX" && devAANCTxNode != null) //tx
                    {
                        UpdateAANCCheckBox(devAANCTxNode);
                    }
                    else if (direction == "RX" && devAANCRxNode != null)
                    {
                        UpdateAANCCheckBox(devAANCRxNode);
                    }
                    else
                    {
                        isAANCDevCheckBox.Checked = false;
                        isAANCDevCheckBox.Enabled = false;
                    }
                    #endregion AANC

                    // handle voice and audio cps
                    XmlNode devVoiceTopNode = devXmlNode.SelectSingleNode("VOICE_COPP_TOPOLOGY");
                    // The stored voice COPP topology ID is shown raw in the label and looked up by
                    // name in the VOICE_COPP area for the device's direction.
                    if (devVoiceTopNode != null)
                    {
                        label_VocTopID.Text = "";
                        string vocTopID = devVoiceTopNode.Attributes["ID"].Value;
                        label_VocTopID.Text = vocTopID;
                        // Any exception inside, for example from a null area node when the
                        // direction matches none of the branches, goes to the catch, which shows
                        // the raw ID and records a warning.
                        try
                        {
                            XmlNode areaNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");
                            XmlNode xmlTopDef = null;
                            if (direction == "TX")
                            {
                                xmlTopDef = areaNode.SelectSingleNode("AREA[@name='VOICE_COPP_TX']");
                            }
                            else if (direction == "RX")
                            {
                                xmlTopDef = areaNode.SelectSingleNode("AREA[@name='VOICE_COPP_RX']");
                            }
                            //added for AUX PGA
                            else if (direction == "AUXPGA")
                            {
                                // AUXPGA uses a copy of the RX voice area trimmed to its first
                                // child (the loop stops above index 0), so the definition XML
                                // itself is not altered.
                                XmlNode xmlTopDefRX = areaNode.SelectSingleNode("AREA[@name='VOICE_COPP_RX']");
                                if (xmlTopDefRX != null)
                                {
                                    xmlTopDef = xmlTopDefRX.Clone();
                                    for (int i = xmlTopDef.ChildNodes.Count - 1; i > 0; i--)
                                        xmlTopDef.RemoveChild(xmlTopDef.ChildNodes[i]);

                                }
                            }

                            // get the defnition node

                            m_curVocCOPPTopXmlDef = xmlTopDef;
                            vocTopComboBox.Items.Clear();
                            XmlNode curTopNode = xmlTopDef.SelectSingleNode("TOPOLOGY[@ID='" + vocTopID + "']");
                            string topName = "";
                            // An ID not found in the area is added as its own raw item and used as
                            // the text, so the box can still display it, and a warning line is
                            // recorded.
                            if (curTopNode != null)
                            {
                                topName = curTopNode.Attributes["name"].Value;
                            }
                            else
                            {
                                topName = vocTopID;
                                vocTopComboBox.Items.Add(topName);
                                warnStr += "VoiceTopologyID: '" + topName + "' is unknown.\r\n";
                            }
                            // Every TOPOLOGY child is added by name; setting Text afterwards
                            // selects the matching name.
                            foreach (XmlElement xmlEle in xmlTopDef)
                            {
                                if (xmlEle.Name == "TOPOLOGY")
                                {
                                    vocTopComboBox.Items.Add(xmlEle.Attributes["name"].Value);
                                }

                            }

                            vocTopComboBox.Text = topName;
                            if (m_isReadOnly)
                            {
                                vocTopComboBox.Enabled = false;
                            }

                        }
                        catch (Exception)
                        {
                            // no topology list defined in well known input data
                            vocTopComboBox.Items.Add(vocTopID);
                            vocTopComboBox.Text = vocTopID;
                            warnStr += "VoiceTopologyID: '" + vocTopID + "' is unknown.\r\n";
                        }

                    }

                    XmlNode devAudTopNode = devXmlNode.SelectSingleNode("AUDIO_COPP_TOPOLOGY");

                    // The audio section runs only when the AUDIO_COPP_TOPOLOGY node is present and
                    // has children.
                    if ((devAudTopNode != null) && (devAudTopNode.ChildNodes.Count != 0))
                    {
                        #region aud copp
                        XmlNode areaNode = m_curDevDefXml.SelectSingleNode("DEFINITIONS/AREA_LIST");
                        XmlNode xmlTopDef = null;
                        if (direction == "TX")
                        {
                            xmlTopDef = areaNode.SelectSingleNode("AREA[@name='AUDIO_COPP_TX']");

                        }
                        else if (direction == "RX")
                        {
                            xmlTopDef = areaNode.SelectSingleNode("AREA[@name='AUDIO_COPP_RX']");

                        }
                        else if (direction == "AUXPGA")
                        {
                            xmlTopDef = areaNode.SelectSingleNode("AREA[@name='AUDIO_COPP_RX']");
                        }
                        m_curAudCOPPTopXmlDef = xmlTopDef;

                        // Designer versions "2" and "4" treat each child of AUDIO_COPP_TOPOLOGY as
                        // one application-type entry; other versions show only the first child as
                        // a single topology.
                        if (m_devDesignerVers == "2" || m_devDesignerVers == "4")
                        {
                            // initialize application type dictionary
                            if (m_audCoppAppTypeItems == null)
                                m_audCoppAppTypeItems = new List<CoppAppTypeItemTag>();
                            m_audCoppAppTypeItems.Clear();
                            XmlNode indexList = m_curDevDefXml.SelectSingleNode("DEFINITIONS/INDEX_LIST");
                            // Application type names and directions come from the ApplicationType
                            // INDEX in the definition's INDEX_LIST.
                            XmlNode appTypeIndexNode = indexList.SelectSingleNode(ConverterUtils.GetXmlPath("INDEX", "name",
                                                                                                            "ApplicationType"));
                            // find all the copp app node

                            foreach (XmlElement audTopEle in devAudTopNode)
                            {
                                string appTypeID = audTopEle.Attributes["appTypeID"].Value;

                                XmlNode indexNode = appTypeIndexNode.SelectSingleNode(ConverterUtils.GetXmlPath("Index_Node", "ID",
                                                                                                         appTypeID));

                                string name = "";
                                string direct = "";
                                // An appTypeID with no index entry gets a name built from the ID,
                                // so ID "0x1" becomes "AppType_0x1", and it is treated as usable
                                // in both directions.
                                if (indexNode == null)
                                {
                                    // AppType definition is missing. This could happen when AVT get phased out
                                    // and only array file is used.
                                    name = "AppType_" + appTypeID;
                                    direct = "Both";

                                }
                                else
                                {
                                    name = indexNode.Attributes["name"].Value;
                                    direct = indexNode.Attributes["direction"].Value;
                                }
                                // An entry is kept when its direction matches the device's
                                // direction ignoring case ("Tx" matches "TX") or when it is marked
                                // "Both"; all other entries are dropped.
                                if (direct.ToUpper() == direction.ToUpper() || direct == "Both")
                                {
                                    CoppAppTypeItemTag tag = new CoppAppTypeItemTag(name, audTopEle);
                                    m_audCoppAppTypeItems.Add(tag);
                                }


                            }
                            // Builds the per-app-type controls from m_audCoppAppTypeItems and
                            // passes warnStr by ref so it can add warnings.
                            GenerateCtrlsForAudCoppTops(ref warnStr);
                        }
                        else
                        {
                            audCOPPTopIDLabel.Text = "";
                            // Only the first child's ID is used here, and the combo box's Name is
                            // set to that ID as well.
                            string audCoppTopID = devAudTopNode.FirstChild.Attributes["ID"].Value;
                            audCOPPTopIDLabel.Text = audCoppTopID;
                            audCoppTopComboBox.Name = audCOPPTopIDLabel.Text;


                            try
                            { // get the defnition node
                                audCoppTopComboBox.Items.Clear();
                                XmlNode curTopNode = xmlTopDef.SelectSingleNode("TOPOLOGY[@ID='" + audCoppTopID + "']");
                                string topName = "";
                                if (curTopNode != null)
                                {
                                    topName = curTopNode.Attributes["name"].Value;
                                }
                                else
                                {
                                    audCoppTopComboBox.Items.Add(topName);
                                    // For an unknown TX audio ID, when the global property list
                                    // has ACDB_GBL_PROPID_AVS_TOPO_INFO, the ID is also looked up
                                    // among the VOICE_COPP_TX topologies and that name is used if
                                    // found. Otherwise the raw ID is shown and a warning is added.
                                    if (glbPropertyList != null && glbPropertyList.SelectSingleNode("ACDB_GBL_PROPID_AVS_TOPO_INFO") != null && direction == "TX")
                                    {
                                        // for affenity with Free Style - try to match device topology id with voice topology id
                                        XmlNode topDef = null;

                                        topDef = areaNode.SelectSingleNode("AREA[@name='VOICE_COPP_TX']");

                                        if (topDef != null)
                                        {
                                            curTopNode = topDef.SelectSingleNode("TOPOLOGY[@ID='" + audCoppTopID + "']");
                                        }
                                        if (curTopNode != null)
                                        {
                                            topName = curTopNode.Attributes["name"].Value;
                                        }
                                        else
                                        {
                                            topName = audCoppTopID;
                                            warnStr += "AudioTopologyID: '" + topName + "' is unknown.\r\n";
                                        }
                                    }
                                    else
                                    {
                                        topName = audCoppTopID;
                                        warnStr += "AudioTopologyID: '" + topName + "' is unknown.\r\n";
                                    }
                                }
                                foreach (XmlElement xmlEle in xmlTopDef)
                                {
                                    if (xmlEle.Name == "TOPOLOGY")
                                    {

                                        audCoppTopComboBox.Items.Add(xmlEle.Attributes["name"].Value);

                                    }
                                }
                                audCoppTopComboBox.Text = topName;
                                if (m_isReadOnly)
                                {
                                    audCoppTopComboBox.Enabled = false;
                                }

                            }
                            catch (Exception)
                            {
                                // no topology list defined in well known input data
                                audCoppTopComboBox.Items.Add(audCoppTopID);
                                audCoppTopComboBox.Text = audCoppTopID;
                                warnStr += "Audio COPP Topology ID: '" + audCoppTopID + "' is unknown.\r\n";
                            }
                        }
                        #endregion
                        // Repositions the topology info controls after the audio controls change.
                        UpdateTopInfoCtrlsPosition();


                    }


                    #region Handle AFE Topology
                    // handle afe topoloy
                    XmlNode afeTopNode = devXmlNode.SelectSingleNode("AFE_CMN_TOPOLOGY");
                    // AFE_CMN_TOPOLOGY is preferred; AFE_CMN_TOPOLOGY_V2 is read only when the
                    // first node is absent.
                    if (afeTopNode == null)
                    {
                        afeTopNode = devXmlNode.SelectSingleNode("AFE_CMN_TOPOLOGY_V2");
                    }
                    if (afeTopNode != null)
                    {
                        afeTopIDLabel.Text = "";
                        XmlNode afeArea = null;
                        string afeTopID = afeTopNode.Attributes["ID"].Value;
                        afeTopIDLabel.Text = afeTopID;

                        // get the defnition node
                        try
                        {
                            // GetAfeArea returns the AFE definition area for this direction
                            // through ref. The rest works like the voice topology lookup,
                            // including the raw-ID fallback in the catch.
                            GetAfeArea(ref afeArea, direction);
                            m_curAfeCmnTopXmlDef = afeArea;

                            afeTopComboBox.Items.Clear();
                            XmlNode curTopNode = afeArea.SelectSingleNode("TOPOLOGY[@ID='" + afeTopID + "']");
                            string topName = "";
                            if (curTopNode != null)
                            {
                                topName = curTopNode.Attributes["name"].Value;
                            }
                            else
                            {
                                topName = afeTopID;
                                afeTopComboBox.Items.Add(topName);
                                warnStr += "AFETopologyID: '" + topName + "' is unknown.\r\n";
                            }

                            foreach (XmlElement xmlEle in afeArea)
                            {
                                if (xmlEle.Name == "TOPOLOGY")
                                {

                                    afeTopComboBox.Items.Add(xmlEle.Attributes["name"].Value);

                                }

                            }

                            afeTopComboBox.Text = topName;
                            if (m_isReadOnly)
                            {
                                afeTopComboBox.Enabled = false;
                            }

                        }
                        catch (Exception)
                        {
                            // no topology list defined in well known input data
                            afeTopComboBox.Items.Add(afeTopID);
                            afeTopComboBox.Text = afeTopID;
                            warnStr += "AFETopologyID: '" + afeTopID + "' is unknown.\r\n";
                        }

                    }
                    #endregion

                    #region handle ANC
                    // An IS_ANC ID ending in "1" ticks the box; any other value, or a missing
                    // node, clears it.
                    XmlNode ancNode = devXmlNode.SelectSingleNode("IS_ANC");
                    if (ancNode != null)
                    {
                        if (ancNode.Attributes["ID"].Value.EndsWith("1"))
                        {
                            isANCDevCheckBox.Checked = true;
                        }
                        else
                            isANCDevCheckBox.Checked = false;
                    }
                    else
                        isANCDevCheckBox.Checked = false;
                    #endregion Handle ANC

                    #region handle Inverse Fir device
                    //Mark device as Inverse Fir Test Device
                    XmlNode isInvFirTestDevNode = devXmlNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
                    // The inverse FIR test device flag uses the same ends-with-"1" rule.
                    if (isInvFirTestDevNode != null)
                    {

                        if (isInvFirTestDevNode.Attributes["ID"].Value.EndsWith("1"))
                        {
                            isInvFirTestDevCheckBox.Checked = true;
                        }
                        else
                            isInvFirTestDevCheckBox.Checked = false;
                    }
                    else
                        isInvFirTestDevCheckBox.Checked = false;
                    #endregion Handle Inverse Fir device

                    #region handle channel type
                    // handle channel type
                    XmlNode chTypeNode = devXmlNode.SelectSingleNode("CHANNELTYPE");
                    // Channel type controls are shown only when the device has CHANNELTYPE and the
                    // definition has CHANNEL_TYPE_LIST; without the list, the group box keeps its
                    // earlier visibility.
                    if (chTypeNode != null)
                    {
                        // update channel type list
                        XmlNode indexList = m_curDevDefXml.SelectSingleNode("DEFINITIONS/CHANNEL_TYPE_LIST");
                        if (indexList != null)
                        {
                            channelTypeGroupBox.Visible = true;
                            XmlNode chCfgNode = devXmlNode.SelectSingleNode("DEV_INFOS/DEV_INFO[@name='DeviceType']").
                                                                    SelectSingleNode("DEV_INFO[@name='ChannelConfig']");
                            // The channel count is the ChannelConfig value with its first two
                            // characters dropped, read as hex; "0x00000002" gives 2 channels.
                            int numOfChannels = Int32.Parse(chCfgNode.Attributes["value"].Value.Substring(2),
                                                                             System.Globalization.NumberStyles.HexNumber);

                            // reset channel type comboboxes
                            for (int i = 0; i < m_ChanelTypeCmbBoxList.Count; i++)
                            {
                                // Every combo box is refilled with all list names in list order.
                                // Only the first numOfChannels boxes and their tag labels are then
                                // shown.
                                m_ChanelTypeCmbBoxList[i].Items.Clear();
                                foreach (XmlNode indexNode in indexList)
                                {
                                    m_ChanelTypeCmbBoxList[i].Items.Add(indexNode.Attributes["name"].Value);
                                }
                                if (i < numOfChannels)
                                {
                                    // display the box
                                    m_ChanelTypeLabelList[i].Visible = true;
                                    m_ChanelTypeCmbBoxList[i].Visible = true;
                                    if (!m_isReadOnly)
                                    {
                                        m_ChanelTypeCmbBoxList[i].Enabled = true;
                                    }
                                    ((Label)m_ChanelTypeCmbBoxList[i].Tag).Visible = true;

                                }
                                else
                                {
                                    m_ChanelTypeLabelList[i].Visible = false;
                                    m_ChanelTypeCmbBoxList[i].Visible = false;
                                    ((Label)m_ChanelTypeCmbBoxList[i].Tag).Visible = false;
                                }
                            }

                            // The i-th CHANNELTYPE child supplies channel i. Its type ID is parsed
                            // as hex and used directly as the combo index, so "0x00000003" selects
                            // the fourth name in CHANNEL_TYPE_LIST, while the label in the box's
                            // Tag shows the raw ID.
                            for (int i = 0; i < numOfChannels; i++)
                            {
                                string channelTypeId = chTypeNode.ChildNodes[i].Attributes["ID"].Value;

                                int typeId = Int32.Parse(channelTypeId.Substring(2),
                                                         System.Globalization.NumberStyles.HexNumber);
                                m_ChanelTypeCmbBoxList[i].SelectedIndex = typeId;
                                ((Label)m_ChanelTypeCmbBoxList[i].Tag).Text = channelTypeId;
                            }

                            // Resizes the group box after the channel controls' visibility
                            // changes.
                            ResizeGroupBox(channelTypeGroupBox);

                        }
                    }
                    else
                    {
                        channelTypeGroupBox.Visible = false;
                    }
                    #endregion handle channel type
                    // Repositions the group boxes after the channel and topology sections; this is
                    // done again after the gateway section.
                    UpdateGroupboxesLocations();
                    cmnDevInfoGroupbox.Enabled = true;
                    tsDevInfo_groupBox.Enabled = true;
                    topoplogy_groupBox.Enabled = true;

                    #region handle gateway device topology
                    // Gateway topology is handled only for designer version "4".
                    if (m_devDesignerVers == "4")
                    {
                        XmlNode gatewayTopIDNode = devXmlNode.SelectSingleNode("GATEWAY_TOPOLOGY");
                        // A device without its own GATEWAY_TOPOLOGY gets a clone of the global one
                        // appended, so selecting it changes the device XML. When the device
                        // already has the node, AppendChild moves that same node to the end of its
                        // children.
                        if (gatewayTopIDNode == null && m_glbgatewaytopNode != null)
                        {
                            gatewayTopIDNode = m_glbgatewaytopNode.Clone();
                        }
                        if (gatewayTopIDNode != null)
                        {
                            devXmlNode.AppendChild(gatewayTopIDNode);
                        }

                        XmlNode gatewaytop = devXmlNode.SelectSingleNode("GATEWAY_TOPOLOGY");

                        // A gateway node without an ID is given "0x00000000" and the box shows the
                        // select-one prompt; the next block then runs with that ID.
                        if (gatewaytop != null && gatewaytop is XmlElement && !((XmlElement)gatewaytop).HasAttribute("ID"))
                        {
                            this.Gateway_top_cmbox.Text = STR_SELECT_ONE;
                            ((XmlElement)gatewaytop).SetAttribute("ID", "0x00000000");
                        }
                        // The lookup needs the CDSP definition XML; without it the label and combo
                        // box are left untouched.
                        if (gatewaytop != null && gatewaytop is XmlElement && ((XmlElement)gatewaytop).HasAttribute("ID") && m_devDsgnrCDSPXml != null)
                        {

                            label_GatewayTopID.Text = "";
                            string str = ((XmlElement)gatewaytop).GetAttribute("ID");
                            // An empty ID attribute is displayed and looked up as "0x00000000".
                            if (str == "")
                                str = "0x00000000";
                            label_GatewayTopID.Text = str;
                            try
                            { // get the defnition node

                                XmlNode cdspAreaListNode = m_devDsgnrCDSPXml.SelectSingleNode("AREA_LIST");

                                XmlNode cdsptopdef = null;
                                if (direction == "TX")
                                {
                                    cdsptopdef = cdspAreaListNode.SelectSingleNode("AREA[@name='TX_CDSP_AREA']");
                                }
                                else if (direction == "RX")
                                {
                                    cdsptopdef = cdspAreaListNode.SelectSingleNode("AREA[@name='RX_CDSP_AREA']");
                                }
                                else if (direction == "AUXPGA")
                                {
                                    // AUXPGA uses a copy of the RX CDSP area trimmed to its first
                                    // child, as in the voice topology case.
                                    XmlNode xmlTopDefRX = cdspAreaListNode.SelectSingleNode("AREA[@name='RX_CDSP_AREA']");

                                    if (xmlTopDefRX != null)
                                    {
                                        cdsptopdef = xmlTopDefRX.Clone();
                                        for (int i = cdsptopdef.ChildNodes.Count - 1; i > 0; i--)
                                            cdsptopdef.RemoveChild(cdsptopdef.ChildNodes[i]);

                                    }

                                }
                                m_curGatewayTopXmlDef = cdsptopdef;
                                Gateway_top_cmbox.Items.Clear();
                                XmlNode curGatewayTopNode = cdsptopdef.SelectSingleNode("TOPOLOGY[@ID='" + str + "']");

                                string gatewaytopName = "";
                                if (curGatewayTopNode != null)
                                {
                                    gatewaytopName = curGatewayTopNode.Attributes["name"].Value;
                                }
                                else
                                {
                                    gatewaytopName = str;
                                    // The Contains checks keep duplicate names out of the combo
                                    // box when the raw ID or a repeated topology name is added.
                                    if (!Gateway_top_cmbox.Items.Contains(gatewaytopName))
                                        Gateway_top_cmbox.Items.Add(gatewaytopName);

                                }

                                foreach (XmlElement xmlEle in cdsptopdef)
                                {
                                    if (xmlEle.Name == "TOPOLOGY")
                                    {
                                        if (!Gateway_top_cmbox.Items.Contains(xmlEle.Attributes["name"].Value))
                                            Gateway_top_cmbox.Items.Add(xmlEle.Attributes["name"].Value);

                                    }
                                }
                                Gateway_top_cmbox.Text = gatewaytopName;
                                if (m_isReadOnly)
                                {
                                    Gateway_top_cmbox.Enabled = false;
                                }
                                else
                                {
                                    Gateway_top_cmbox.Enabled = true;
                                }
                                // Refreshes the gateway controls for the chosen topology. Any
                                // exception in this block is swallowed without a warning, unlike
                                // the other topology sections.
                                UpdateGatewayTopologyControl();




                            }
                            catch (Exception)
                            {
                                //do nothing
                            }
                        }

                    }
                    #endregion handle gateway device topology
                    // Second layout pass, after the gateway section.
                    UpdateGroupboxesLocations();
                    #region handle SUPPORT_WDSP
                    // handle SUPPORT_WDSP
                    XmlNode supportWDSPNode = devXmlNode.SelectSingleNode("SUPPORT_WDSP");
                    // When SUPPORT_WDSP exists, the box is enabled and ticked unless the ID ends
                    // in "0". Without the node, the box keeps the state left by the previously
                    // shown device.
                    if (supportWDSPNode != null)
                    {
                        supportWDSPCheckbox.Enabled = true;
                        if (supportWDSPNode.Attributes["ID"].Value.EndsWith("0"))
                        {
                            supportWDSPCheckbox.Checked = false;
                        }
                        else
                        {
                            supportWDSPCheckbox.Checked = true;
                        }

                    }

                    #endregion

                    // Unknown topology IDs are reported together once, and only when every earlier
                    // step ran; the early returns above skip this message.
                    if (warnStr != "")
                    {


                        WinForms.MessageBox.Show(warnStr, "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"));
                    }
                }
            }
        }
    }
}

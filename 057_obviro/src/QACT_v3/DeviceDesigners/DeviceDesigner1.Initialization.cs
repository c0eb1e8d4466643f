/*
 * Sets up the device designer form from two XML documents: the data XML (m_devDsgnrDataXml)
 * supplies the device, codec and global property lists, and the definition XML (m_devDsgnrDefXml)
 * says which properties this target supports. Initialization runs in a fixed order: it applies
 * read-only state, makes sure a codec with ID 0x00000000 named NONE exists, picks the TDM version
 * and builds a device template from the first device. It then shows, hides or removes tabs and
 * controls depending on which property nodes are present. The topology helpers run after the flags
 * they read are set, stacking rows vertically by designer version and sizing group boxes from
 * their visible check boxes. Last, when a group TDM device config list exists, it fills lookup
 * dictionaries from the definition option lists; otherwise it removes that tab and returns early.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Globalization;
using QACT_v3.DeviceDesigners;
using Control = System.Windows.Forms.Control;


namespace QACT_v3.DeviceDesigners
{
    /// <summary>
    /// Device Designer control Version 1
    /// </summary>
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Both XML documents must already be loaded before this runs, because SelectSingleNode is
        /// called on them directly. Several fields set here (m_hasAudCoppTopCmnTop,
        /// m_lsmTopV2Present, hasNoneCodec) are read by later steps of this same method, so the
        /// order of the blocks matters.
        /// </summary>
        protected override void Initialization()
        {
            // Read-only mode disables every add/delete button, pair combo box, volume text box and
            // config group box, including OKButton. CanButton is not touched here, so it keeps its
            // designer state. In editable mode only OKButton and CanButton are explicitly enabled.
            if (m_isReadOnly)
            {
                addButton.Enabled = false;
                deletButton.Enabled = false;
                addDevPairButton.Enabled = false;
                delDevPairButton.Enabled = false;
                addANCDevPairButton.Enabled = false;
                delANCDevPairButton.Enabled = false;
                txDevComboBox.Enabled = false;
                rxDevComboBox.Enabled = false;
                txANCDevComboBox.Enabled = false;
                txRecComboBox.Enabled = false;
                txAANCDevComboBox.Enabled = false;
                rxANCDevComboBox.Enabled = false;
                rxRecComboBox.Enabled = false;
                rxAANCDevComboBox.Enabled = false;
                NativeDeviceCBox.Enabled = false;
                RemoteDeviceIDTB.Enabled = false;
                addAPQMDMDevButton.Enabled = false;
                DeleteButton_APQMDMMap.Enabled = false;
                VocVolLevelTxtBox.Enabled = false;
                AudVolLevelTxtBox.Enabled = false;
                lowPwrListenCheckBox.Enabled = false;
                highPwrListenCheckBox.Enabled = false;
                spkrFeedbackCheckBox.Enabled = false;
                m_groupBoxConfig_FSID.Enabled = false;
                m_groupBoxDevVocFSID.Enabled = false;
                addAANCDevPairButton.Enabled = false;
                delAANCDevPairButton.Enabled = false;
                AudECDevPairAddButton.Enabled = false;
                AudECDevPairAddButton_txtoany.Enabled = false;
                Delete_AudioECPair.Enabled = false;
                Delete_AudioECPair_txtoany.Enabled = false;
                m_txSpkrProtComboBox.Enabled = false;
                m_rxSpkrProtComboBox.Enabled = false;
                m_spkrProtPairAddButton.Enabled = false;
                m_spkrProtDeleteButton.Enabled = false;
                configAppTypeGroupBox.Enabled = false;
                m_groupBoxConfig_LsmApptypes.Enabled = false;
                topologyComboBoxPanel.Enabled = false;
                OKButton.Enabled = false;
                customCVDGridView1.enableCheckbox.IsEnabled = false;
            }
            else
            {
                OKButton.Enabled = true;
                CanButton.Enabled = true;
            }
            // The group-device check box and edit button are hidden in both modes.
            isGrpDevChckBx.Visible = false;
            GroupEditBttn.Visible = false;
            // Designer version is a string; only "1" turns off the subsystem add/remove buttons.
            if (m_devDesignerVers.Equals("1"))
            {
                // Remove New SubSystem options
                configAddButton.Enabled = false;
                configRemoveButton.Enabled = false;
            }
            
            // DEVICE_PROPERTY_LIST must exist in the data, since its children are read below
            // without a null check. GLOBAL_PROPERTY_LIST and CODEC_PROPERTY_LIST may be missing,
            // and later blocks test them for null.
            m_devPrptyListXml = m_devDsgnrDataXml.SelectSingleNode("DEVICE_PROPERTY_LIST");
            m_glbPrptyXml = m_devDsgnrDataXml.SelectSingleNode("GLOBAL_PROPERTY_LIST");
            glbPropertyList = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/GLOBAL_PROPERTIES");
            m_codecPrptyXml = m_devDsgnrDataXml.SelectSingleNode("CODEC_PROPERTY_LIST");
            // An empty codec list gets a fresh Codec element with ID 0x00000000 and name NONE.
            // This path does not set hasNoneCodec, so for version "4" the gateway controls stay
            // visible.
            if (m_codecPrptyXml != null)
            {
                if (m_codecPrptyXml.FirstChild == null)
                {
                    XmlElement elem = m_codecPrptyXml.OwnerDocument.CreateElement("Codec");
                    elem.SetAttribute("ID", "0x00000000");
                    elem.SetAttribute("name", "NONE");
                    m_codecPrptyXml.AppendChild(elem);
                }
                else
                {
                    // Every codec child must carry an ID attribute, since its Value is read
                    // directly. hasNoneCodec is a field and is only ever set to true here, never
                    // reset.
                    foreach (XmlNode codecNode in m_codecPrptyXml)
                    {
                        if (codecNode.Attributes["ID"].Value == "0x00000000")
                        {
                            hasNoneCodec = true;
                            break;
                        }
                    }
                    if (!hasNoneCodec)
                    {
                        // XmlNode.Clone is a deep copy, so the added NONE codec keeps the first
                        // codec's child nodes and other attributes; only ID and name are
                        // overwritten.
                        XmlNode newCodecNode = m_codecPrptyXml.FirstChild.Clone();
                        ((XmlElement)newCodecNode).SetAttribute("ID", "0x00000000");
                        ((XmlElement)newCodecNode).SetAttribute("name", "NONE");
                        m_codecPrptyXml.AppendChild(newCodecNode);
                    }
                }
            }

            //Initialize all the UI here

            //Device Categeroy Property
            XmlNode devpropertyXmlNode = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/DEVICE_PROPERTIES").Clone();
            // The code below sets ID attributes on nodes in these definition subtrees (gateway
            // topology, inverse FIR flag). Working on clones keeps those edits out of
            // m_devDsgnrDefXml.
            XmlNode globalpropertyXmlNode = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/GLOBAL_PROPERTIES").Clone();
            XmlNode m_indexPropertyXmlNode = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/INDEX_LIST").Clone();
            // Setting the version of tdm
            XmlNode tdmNode = devpropertyXmlNode.SelectSingleNode("TDM_SLOT_CONFIG_V2");
            // V2 wins when both TDM nodes are defined. If neither is defined, m_tdmVersion keeps
            // its previous value.
            if (tdmNode != null)
            {
                m_tdmVersion = 2;
            }
            else
            {
                tdmNode = devpropertyXmlNode.SelectSingleNode("TDM_SLOT_CONFIG");
                if (tdmNode != null)
                {
                    m_tdmVersion = 1;
                }
            }
            // The first device entry acts as the template for new devices. With no devices the
            // template stays null, and the inverse FIR check below skips it.
            if (m_devPrptyListXml.FirstChild != null)
            {
                m_devPrptyListXmlTemplat = m_devPrptyListXml.FirstChild.Clone();
                // Only the clone is passed to the two template helpers, in this order, so the
                // first device in the data list is not changed by them.
                GenerateDevPrptyXMLTemplat(m_devPrptyListXmlTemplat);
                AddVersionSpecificXML(m_devPrptyListXmlTemplat);
            }
            // Interface properties
            InitializeTreeViews();
            InitializeDevCatergoryComboBox();

            // Sample Rate
            m_dic_trgtSpecDevInfoItem_idLabels = new Dictionary<string, Label>();
            m_sampleRateCheckBoxList = new List<CheckBox>();
            m_afeBytePerSrCheckBoxList = new List<CheckBox>();
            m_shareChanelTxtBoxList = new List<TextBox>();
            m_slotNumberTxtBoxList = new List<TextBox>();

            // m_groupItemsList gathers the group boxes and check boxes shown for each device. The
            // listen block further down removes entries the definitions do not support.
            m_groupItemsList = new List<Control>();
            
            // Define Groups
            m_groupItemsList.Add(tsDevInfo_groupBox);

            // Add support whisper/mi2s group box
            m_groupItemsList.Add(supportWdsp_groupBox);
            // With high-power listen support the whole listen group box is listed; otherwise only
            // the low-power check box is.
            if(m_isHighPwrListenSupport)
            {
                m_groupItemsList.Add(supportListen_groupBox);
            }
            else 
            {
                //low power listen checkbox
                m_groupItemsList.Add(lowPwrListenCheckBox);
            }
            
            //speaker feedback
            m_groupItemsList.Add(spkrFeedbackCheckBox);

            // Add Topology Group Box   
            ResizeGroupBox(topoplogy_groupBox);
            m_groupItemsList.Add(topoplogy_groupBox);
            // Add ANC group box
            m_groupItemsList.Add(isANCDevCheckBox);
            m_groupItemsList.Add(isAANCDevCheckBox);

            // Add Inverse FIR Test device CheckBox
            m_groupItemsList.Add(isInvFirTestDevCheckBox);

            // The AV sync group box starts hidden. The AV_SYNC_DELAY check below only hides it
            // again, so it ends this method hidden either way.
            m_AVSyncDelaySampleRateList = new List<Label>();
            m_AVSyncDelayValueScaleList = new List<Label>();
            m_AVSyncDelayValueList = new List<TextBox>();
            m_groupItemsList.Add(avSyncDelay_groupBox);
            ResizeGroupBox(avSyncDelay_groupBox);
            avSyncDelay_groupBox.Visible = false;

            // Add channel Type Group box
            m_groupItemsList.Add(channelTypeGroupBox);

            // Hide control if the information is not found in the XML
            isInvFirTestDevCheckBox.Enabled = false;
            isANCDevCheckBox.Enabled = false;
            isAANCDevCheckBox.Enabled = false;
            lowPwrListenCheckBox.Enabled = false;
            highPwrListenCheckBox.Enabled = false;
            spkrFeedbackCheckBox.Enabled = false;

            // There are four cases. If both nodes exist, the low-power box moves into the listen
            // group box beside the high-power box at y=23 (x=15 and 176). If only low power
            // exists, the high-power box and listen group box are hidden and dropped. If only high
            // power exists, the low-power box leaves the split panel. If neither exists, both are
            // dropped.
            XmlNode m_supportListenNdoe = devpropertyXmlNode.SelectSingleNode("SUPPORT_LISTEN");
            XmlNode m_supportHiPwrLstnNode = devpropertyXmlNode.SelectSingleNode("SUPPORT_HIGH_POWER_LISTEN");
            if (m_supportListenNdoe != null && m_supportHiPwrLstnNode != null)
            {
                
                // Adding a control to another collection reparents it, so the check box leaves its
                // previous container.
                supportListen_groupBox.Controls.Add(lowPwrListenCheckBox);
                lowPwrListenCheckBox.Text = "Low Power Listen:";
                // Low power listen & High power listen both are defined
                lowPwrListenCheckBox.Location = new System.Drawing.Point(15, 23);
                highPwrListenCheckBox.Location = new System.Drawing.Point(176,23);
            }
            else if (m_supportListenNdoe != null)
            {
                // Only low power listen is defined
                //Hide the high power recording check box and all the high power listen controls.
                highPwrListenCheckBox.Enabled = false;
                highPwrListenCheckBox.Visible = false;
                supportListen_groupBox.Enabled = false;
                supportListen_groupBox.Visible = false;
                m_groupItemsList.Remove(supportListen_groupBox);
                // List<T>.Remove simply returns false when the item was never added, as happens
                // when high-power listen support is off.
                m_splitContainer.Panel2.Controls.Remove(supportListen_groupBox);    // Remove in case if expand control is visible.
            }
            else if (m_supportHiPwrLstnNode != null)
            {
                // Only high power listen is defined.
                m_splitContainer.Panel2.Controls.Remove(lowPwrListenCheckBox);
            }
            else 
            {
                m_groupItemsList.Remove(supportListen_groupBox);
                supportListen_groupBox.Enabled = false;
                supportListen_groupBox.Visible = false;
                m_splitContainer.Panel2.Controls.Remove(lowPwrListenCheckBox);
                m_splitContainer.Panel2.Controls.Remove(supportListen_groupBox);    // Remove in case if expand control is visiable
            }

            // Each tab below is tied to one definition node and is removed when that node is
            // absent. CUSTOM_CVD_SUPPORT is looked up in the global definitions; the rest are
            // looked up in the device definitions.
            XmlNode customCvdSupport = globalpropertyXmlNode.SelectSingleNode("CUSTOM_CVD_SUPPORT");
            if (customCvdSupport == null)
            {
                tabControl1.Controls.Remove(tabPage11);
            }

            // Tabs related to Audio REC/TX devices
            XmlNode Audio_RecIDPair = devpropertyXmlNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR");
            if (Audio_RecIDPair == null)
            {
                tabControl1.Controls.Remove(tabPage5); // Audio_RX_EC Tab
            }
            XmlNode Audio_TxMultiRecIDPair = devpropertyXmlNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR_TXTOANY");
            if (Audio_TxMultiRecIDPair == null)
            {
                tabControl1.Controls.Remove(tabPage13); // Audio_TX_to_any_EC Tab
            }

            // TX/RX device pairs for APQ/MDM audio
            XmlNode APQMDM = devpropertyXmlNode.SelectSingleNode("APQ_MDM_DEVICE_PAIR");
            if (APQMDM == null)
            {
                tabControl1.Controls.Remove(tabPage6);
            }

            // Speaker protection device pair
			XmlNode spkrProt = devpropertyXmlNode.SelectSingleNode("SPKR_PROT_FB_DEVICE_PAIR");
            if (spkrProt == null)
            {
                tabControl1.Controls.Remove(tabPage7);
            }

            // AANC device pair
			XmlNode Audio_AANC = devpropertyXmlNode.SelectSingleNode("AANC_DEVICE_PAIR");
            if (Audio_AANC == null)
            {
                tabControl1.Controls.Remove(tabPage8);
            }

            // ANC device pair
			XmlNode Audio_ANC = devpropertyXmlNode.SelectSingleNode("ANC_DEVICE_PAIR");
            if (Audio_ANC == null)
            {
                tabControl1.Controls.Remove(tabPage3);
            }
            
            // AV sync delay
			XmlNode avSyncDelay = devpropertyXmlNode.SelectSingleNode("AV_SYNC_DELAY");
            if (avSyncDelay == null)
            {
                avSyncDelay_groupBox.Visible = false;
            }

            // If the inverse FIR flag is undefined, its check box is hidden. If it is defined but
            // the template lacks it, the definition node is appended to the template with an empty
            // ID. Without a template (no devices), nothing is added.
            XmlNode isInvFirTestDevNode = devpropertyXmlNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
            if (isInvFirTestDevNode == null)
            {
                isInvFirTestDevCheckBox.Visible = false;
            }
            else if (m_devPrptyListXmlTemplat != null && !DoesNodeExist(m_devPrptyListXmlTemplat, "IS_INVERSE_FIR_TEST_DEVICE"))
            {
                // Since only the nodes which are present (both missing and orphaned nodes)  in the XML will be replace it, but this node is missing in the XML hence explictly
                // have to add it.
                XmlNode importIsCustomProp = devpropertyXmlNode.SelectSingleNode("IS_INVERSE_FIR_TEST_DEVICE");
                if (importIsCustomProp != null)
                {
                    ((XmlElement)importIsCustomProp).SetAttribute("ID", "");
                    m_devPrptyListXmlTemplat.AppendChild(importIsCustomProp);
                }
            }

            // Source Tracking properties
            XmlNode lsmTopologyNode = devpropertyXmlNode.SelectSingleNode("LSM_TOPOLOGY_V2");
            if (lsmTopologyNode == null)
            {
                m_lsmTopV2Present = false;
            }
            else
            {
                m_lsmTopV2Present = true;
            }

       
            // One device with AUDIO_COPP_TOPOLOGY is enough to keep the audio COPP controls. If no
            // device has it, UpdateTopInfoCtrlsPosition hides and removes them.
            foreach (XmlNode node in m_devPrptyListXml)
            {
                XmlNode audCoppTopNode = node.SelectSingleNode("AUDIO_COPP_TOPOLOGY");
                if (audCoppTopNode != null)
                {
                    m_hasAudCoppTopCmnTop = true;
                    break;
                }
            }
            // m_glbgatewaytopNode points into the cloned definition subtree, so the ID reset below
            // is also seen through that field.
            XmlNode gatewayTopNode = devpropertyXmlNode.SelectSingleNode("GATEWAY_TOPOLOGY");
            if (gatewayTopNode != null)
            {
                m_glbgatewaytopNode = gatewayTopNode;
            }
            // Gateway controls show only for version "4" when the data did not already hold a NONE
            // codec. For example, version "2" hides them and forces the gateway ID to 0x00000000.
            if (hasNoneCodec || m_devDesignerVers != "4")
            {
                gatewayTopIDLabel.Visible = false;
                Gateway_top_cmbox.Visible = false;
                label_GatewayTopID.Visible = false;
                if (gatewayTopNode != null)
                {
                    ((XmlElement)gatewayTopNode).SetAttribute("ID", "0x00000000");
                }
            }
            // This runs before the AFE check below, so the AFE row is positioned even when it is
            // hidden afterwards.
            UpdateTopInfoCtrlsPosition();


            // check if AFE top is present
            bool afeTopNodePresent = false;
            // A device counts if it has either AFE_CMN_TOPOLOGY or AFE_CMN_TOPOLOGY_V2. Without
            // any such device, the AFE label, combo box and ID label are hidden.
            foreach (XmlNode node in m_devPrptyListXml)
            {
                XmlNode afeTopNode = node.SelectSingleNode("AFE_CMN_TOPOLOGY");
                if (afeTopNode == null)
                {
                    afeTopNode = node.SelectSingleNode("AFE_CMN_TOPOLOGY_V2");
                }
                if (afeTopNode != null)
                {
                    afeTopNodePresent = true;
                    break;
                }
            }
            if (!afeTopNodePresent)
            {
                afeTopLabel.Visible = false;
                afeTopComboBox.Visible = false;
                afeTopIDLabel.Visible = false;
            }

            // populate audio/voice volume combo boxes with configured values

            if (m_glbPrptyXml == null)
            {
                // Without a global property list, both the volume tab and the app type/FSID tab
                // are removed.
                tabControl1.TabPages.Remove(tabPage4);
                tabControl1.TabPages.Remove(tabPage9);
            }
            else
            {
                XmlNode audVolLevelNode = m_glbPrptyXml.SelectSingleNode("AUD_VOL_LEVELS");
                // Each volume level control and its label is hidden when its node is absent.
                if (audVolLevelNode == null)
                {
                    label44.Visible = false;
                    AudVolLevelTxtBox.Visible = false;
                }

                XmlNode vocVolLevelNode = m_glbPrptyXml.SelectSingleNode("VOC_VOL_LEVELS");
                if (vocVolLevelNode == null)
                {
                    label45.Visible = false;
                    VocVolLevelTxtBox.Visible = false;
                }


                // FSIDs to associate to VOC volumes
                XmlNode vocVolFsidNode = m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST");
                if (vocVolFsidNode == null) //don't show groupbox if there is no definition/config for VFSIDs
                {
                    tabPage9.Controls.Remove(panelConfigFsid);
                }
                else	// config exists; add list of vocvol fsids to global list
                {
                    // Keys are the numeric FSID IDs and values their names. Child nodes without
                    // both an ID and a name attribute are skipped.
                    m_vocVolFsidGlbList = new Dictionary<uint, string>();
                    foreach (XmlNode vocfsIndexItemNode in vocVolFsidNode.ChildNodes)
                    {
                        if (((XmlElement)vocfsIndexItemNode).HasAttribute("ID")
                            && ((XmlElement)vocfsIndexItemNode).HasAttribute("name"))
                        {
                            // Substring(2) drops the two-character prefix and the rest is parsed
                            // as hex; "0x0000001A" becomes 26. A repeated ID makes Dictionary.Add
                            // throw.
                            uint vocfsIndexID = uint.Parse(vocfsIndexItemNode.Attributes["ID"].Value.Substring(2), NumberStyles.HexNumber);
                            string vocfsIndexName = vocfsIndexItemNode.Attributes["name"].Value;
                            m_vocVolFsidGlbList.Add(vocfsIndexID, vocfsIndexName);
                        }
                    }
                }
            }

            // The app type tab stays only if APPTYPES or VFSID_INDEX_LIST exists in the global
            // properties.
            bool hasAppType = false;
            if (m_glbPrptyXml != null)
            {
                XmlNode appiedTypesNode = m_glbPrptyXml.SelectSingleNode("APPTYPES");
                XmlNode vdfsidNode = m_glbPrptyXml.SelectSingleNode("VFSID_INDEX_LIST");
                if ((appiedTypesNode != null) || (vdfsidNode != null))
                {
                    hasAppType = true;
                }

            }
            // Remove tab page in case if no new applied types are defined.
            if (!hasAppType)
            {
                tabControl1.TabPages.Remove(tabPage9);
            }

            // remove stream topology tab if node is not there
            bool hasAudStreamTopNode = false;
            if (m_glbPrptyXml != null)
            {
                // The stream topology tab is kept only when AUD_STREAM_TOPOLOGY is in the global
                // property list.
                if (m_glbPrptyXml.SelectSingleNode("AUD_STREAM_TOPOLOGY") != null)
                {
                    hasAudStreamTopNode = true;
                }
            }
            if (!hasAudStreamTopNode)
            {
                tabControl1.TabPages.Remove(tabPage12);
            }
            
            m_errorProvider = new ErrorProvider();
            // A BlinkRate of 0 makes the error icon stay steady instead of blinking.
            m_errorProvider.BlinkRate = 0;

            // Dispose the empty group boxes which are inside the tab pages.
            UpdateGroupboxesLocations();


            // Group Device Config List
            if (m_glbPrptyXml != null) 
            {
                m_glbGrpDevConfigListNode = m_glbPrptyXml.SelectSingleNode("GROUP_TDM_DEVICE_CONFIG_LIST");
            }
            // Without a group TDM config list, the tab is removed and the layout is redone before
            // returning. The lookup dictionaries below are then not rebuilt and keep their
            // previous values.
            if (m_glbGrpDevConfigListNode == null)
            {
                tabControl1.TabPages.Remove(tabPage10);
                UpdateGroupboxesLocations();
                return;
            }
            m_grpDevConfigIDs = new Dictionary<string, string>();
            // This definition node must exist, and its children are cast to XmlElement in the
            // foreach. IDs are kept as strings, and a duplicate ID makes Add throw.
            XmlNode grpDevConfigIdDef = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/GROUP_DEV_CONFIG_ID_LIST/DEVICEINFORTYPE");
            foreach (XmlElement grpDevPropOption in grpDevConfigIdDef)
            {
                m_grpDevConfigIDs.Add(grpDevPropOption.GetAttribute("ID"), grpDevPropOption.GetAttribute("name"));
            }

            m_tdmSlotBitWidths = new Dictionary<string, string>();
            // Here the options are the direct children of TDM_SLOT_CONFIG_BITWIDTH, not of a
            // DEVICEINFORTYPE child as in the other lists.
            XmlNode tdmBitWidthDef = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_BITWIDTH");
            foreach (XmlElement tdmSlotBitWidthOption in tdmBitWidthDef)
            {
                m_tdmSlotBitWidths.Add(tdmSlotBitWidthOption.GetAttribute("ID"), tdmSlotBitWidthOption.GetAttribute("name"));
            }

            m_tdmSlotNoOfChannels = new Dictionary<string, string>();
            XmlNode noOfChannels = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_NUMBER_OF_CHANNELS/DEVICEINFORTYPE");
            foreach (XmlElement channelNo in noOfChannels)
            {
                m_tdmSlotNoOfChannels.Add(channelNo.GetAttribute("ID"), channelNo.GetAttribute("name"));
            }
            // Data align options are keyed by their ID converted to an int through
            // ConverterUtils.ConvertStringToI32. They are read only when the definition provides
            // them.
            m_tdmSlotdataaligntype = new Dictionary<int, string>();
            XmlNode dataaligntype = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_DATA_ALIGN_TYPE/DEVICEINFORTYPE");
            if (null != dataaligntype)
            {
                foreach (XmlElement tdmslotOption in dataaligntype)
                {
                    m_tdmSlotdataaligntype.Add(ConverterUtils.ConvertStringToI32(tdmslotOption.GetAttribute("ID")), tdmslotOption.GetAttribute("name"));
                }
            }
            m_tdmSlotoffset = new Dictionary<string, string>();
            // Data offset options are optional too, but keep their IDs as strings.
            XmlNode dataoffset = m_devDsgnrDefXml.SelectSingleNode("FILETYPEINFO/DEFINITIONS/TDM_SLOT_CONFIG_DATA_OFFSET/DEVICEINFORTYPE");
            if (null != dataoffset)
            {
                foreach (XmlElement tdmslotOption in dataoffset)
                {
                    m_tdmSlotoffset.Add(tdmslotOption.GetAttribute("ID"), tdmslotOption.GetAttribute("name"));
                }
            }
        }

        /// <summary>
        /// Positions or removes the audio COPP topology controls according to the designer version
        /// </summary>
        private void UpdateTopInfoCtrlsPosition()
        {
            // Versions "1" and "2"/"4" pick the V1 or V2 layout; any other version leaves the
            // controls where they are. Without any audio COPP topology, the single-row controls
            // and the COPP group box are hidden, removed from the form, and configAppTypeGroupBox
            // is disabled.
            if (m_hasAudCoppTopCmnTop)
            {
                switch (m_devDesignerVers)
                {
                    case "1":
                        UpdateAudCoppTopCtrlsV1();
                        break;
                    case "2":
                    case "4":
                        UpdateAudCoppTopCtrlsV2();
                        break;
                }
            }
            else
            {
                audCOPPTopLabel.Visible = false;
                audCoppTopComboBox.Visible = false;
                audCOPPTopIDLabel.Visible = false;

                audioCoppTopology_groupBox.Visible = false;
                this.Controls.Remove(audioCoppTopology_groupBox);
                this.Controls.Remove(audCOPPTopLabel);
                this.Controls.Remove(audCoppTopComboBox);
                this.Controls.Remove(audCOPPTopIDLabel);
                configAppTypeGroupBox.Enabled = false;
            }
            // Resizing last lets the topology group box height reflect whichever check boxes are
            // still visible.
            ResizeGroupBox(topoplogy_groupBox);
        }

        /// <summary>
        /// Rows are stacked below voiceCOPPTopLabel with 15 px gaps, and combo boxes sit 3 px
        /// higher than their labels. For example, a label at Y=20 with height 13 puts the COPP
        /// group box at 48; a group box 60 high then puts the AFE row at 123 (combo at 120).
        /// </summary>
        private void UpdateAudCoppTopCtrlsV2()
        {
            int offset;
            Point voiceGbLocation = voiceCOPPTopLabel.Location;
            offset = voiceGbLocation.Y;

            offset += voiceCOPPTopLabel.Size.Height + 15;
            audioCoppTopology_groupBox.Location = new System.Drawing.Point(audioCoppTopology_groupBox.Location.X, offset);

            offset += audioCoppTopology_groupBox.Size.Height + 15;
            afeTopLabel.Location = new System.Drawing.Point(afeTopLabel.Location.X, offset);
            afeTopComboBox.Location = new System.Drawing.Point(afeTopComboBox.Location.X, offset - 3);
            afeTopIDLabel.Location = new System.Drawing.Point(afeTopIDLabel.Location.X, offset);
            offset += afeTopIDLabel.Size.Height + 15;

            // With LSM V2, the LSM group box is placed at the COPP group box's X and the single
            // LSM row is removed. Otherwise the row is placed and the group box is taken out of
            // the topology group box.
            if (m_lsmTopV2Present)
            {
                lsmTopology_groupBox.Location = new System.Drawing.Point(audioCoppTopology_groupBox.Location.X, offset);
                lsmTopLabel.Visible = false;
                lsmTopComboBox.Visible = false;
                lsmTopIDLabel.Visible = false;

                this.Controls.Remove(lsmTopLabel);
                this.Controls.Remove(lsmTopComboBox);
                this.Controls.Remove(lsmTopIDLabel);
            }
            else
            {
                lsmTopLabel.Location = new System.Drawing.Point(lsmTopLabel.Location.X, offset);
                lsmTopComboBox.Location = new System.Drawing.Point(lsmTopComboBox.Location.X, offset - 3);
                lsmTopIDLabel.Location = new System.Drawing.Point(lsmTopIDLabel.Location.X, offset);
                topoplogy_groupBox.Controls.Remove(lsmTopology_groupBox);
            }
            // In this layout the COPP group box replaces the single audio COPP row, so that row is
            // always removed.
            audCOPPTopLabel.Visible = false;
            audCoppTopComboBox.Visible = false;
            audCOPPTopIDLabel.Visible = false;
            this.Controls.Remove(audCOPPTopLabel);
            this.Controls.Remove(audCOPPTopIDLabel);
            this.Controls.Remove(audCoppTopComboBox);
        }

        /// <summary>
        /// Rows for audio COPP, AFE and LSM are stacked with 15 px gaps and 3 px combo offsets.
        /// With the voice label at Y=20, height 13, and 13 px rows, they land at Y=48, 76 and 104.
        /// The COPP group box is not used in this layout and is removed.
        /// </summary>
        private void UpdateAudCoppTopCtrlsV1()
        {
            int offset;
            Point voiceGbLocation = voiceCOPPTopLabel.Location;
            offset = voiceGbLocation.Y;

            offset += voiceCOPPTopLabel.Size.Height + 15;
            audCOPPTopLabel.Location = new System.Drawing.Point(audCOPPTopLabel.Location.X,offset);
            audCoppTopComboBox.Location = new System.Drawing.Point(audCoppTopComboBox.Location.X,offset - 3);
            audCOPPTopIDLabel.Location = new System.Drawing.Point(audCOPPTopIDLabel.Location.X,offset);
            offset += audCOPPTopLabel.Size.Height + 15;
            afeTopLabel.Location = new System.Drawing.Point(afeTopLabel.Location.X,offset);
            afeTopComboBox.Location = new System.Drawing.Point(afeTopComboBox.Location.X,offset - 3);
            afeTopIDLabel.Location = new System.Drawing.Point(afeTopIDLabel.Location.X,offset);
            offset += afeTopLabel.Size.Height + 15;
            lsmTopLabel.Location = new System.Drawing.Point(lsmTopLabel.Location.X,offset);
            lsmTopComboBox.Location = new System.Drawing.Point(lsmTopComboBox.Location.X,offset - 3);
            lsmTopIDLabel.Location = new System.Drawing.Point(lsmTopIDLabel.Location.X, offset);

            audioCoppTopology_groupBox.Visible = false;
            this.Controls.Remove(audioCoppTopology_groupBox);
        }

        /// <summary>
        /// Resize Group box height according to number of rows and with of group, based
        /// on global group width.
        /// </summary>
        /// <param name="grpBox"></param>
        private void ResizeGroupBox(GroupBox grpBox)
        {
            // Height starts at 10 and grows by each visible CheckBox's height plus 5; other
            // control types are ignored and the width is kept. For example, three visible 17 px
            // check boxes give 10 + 3 × 22 = 76, and none gives 10.
            int initial_x = 10;
            int initial_y = initial_x;
            int rowSpace = 5;

            foreach (Control ctrlBtn in grpBox.Controls)
            {
                if (ctrlBtn is CheckBox)
                {
                    if (ctrlBtn.Visible)
                    {
                        initial_y = initial_y + ctrlBtn.Size.Height + rowSpace;
                    }
                }
            }
            grpBox.Size = new System.Drawing.Size(grpBox.Size.Width, initial_y);
        }

        private void UpdateGatewayTopologyControl()
        {
            // The result depends on lsmTopology_groupBox's current position, so it reflects
            // wherever that box was last placed.
            int ctrlOffset = 10;
            
            Point lblLocation;
            Point lsmGBLocation = lsmTopology_groupBox.Location;
            // The gateway label goes 10 px below the LSM group box at the same X, with the combo
            // box and ID label each 10 px to the right of the previous control. For example, a box
            // at (12,150) of height 80 puts the label at (12,240), and a label 90 wide puts the
            // combo box at X=112.
            lblLocation = new Point(lsmGBLocation.X, lsmTopology_groupBox.Location.Y + lsmTopology_groupBox.Height + ctrlOffset);
            gatewayTopIDLabel.Location = lblLocation;
            Gateway_top_cmbox.Location = new Point(gatewayTopIDLabel.Location.X + gatewayTopIDLabel.Width + ctrlOffset, gatewayTopIDLabel.Location.Y);
            label_GatewayTopID.Location = new Point(Gateway_top_cmbox.Location.X + Gateway_top_cmbox.Width + ctrlOffset, Gateway_top_cmbox.Location.Y);
        }


    }

}

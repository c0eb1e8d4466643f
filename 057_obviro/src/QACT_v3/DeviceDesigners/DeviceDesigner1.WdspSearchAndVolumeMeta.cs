/*
 * Lets the user pair devices for echo cancellation, mark devices as WDSP-capable, search the
 * device list and edit volume ordering and interval settings, all within one device designer form.
 * Pair and WDSP edits are written straight into the device XML in m_devPrptyListXml and into
 * in-memory collections, with Edited and NewPair attributes recording what changed. The overridden
 * Initialize/Get/Set methods pass WDSP dictionaries, custom CVD data, global table modules and
 * volume settings between the host and the form's fields and child controls. Typing in the search
 * box restarts a 500 ms timer, and its tick rebuilds deviceTreeView from the device XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using WDSP_Configurator.Views;
using WDSP_Configurator.ViewModels;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Adds a TX-to-any pair: both combos must hold a device, both names must resolve to device
        /// nodes, and the ID key "txID&amp;rxID" must be new. The pair then goes into the tree,
        /// into m_AudioECRecorddevPairList_txtoany and into a PAIRED_DEVICE element under the TX
        /// device node.
        /// </summary>
        private void AudECDevPairAddButton_txtoany_Click(object sender, System.EventArgs e)
        {
            //If pairing got change to not select
            if (m_currentAudECDevPairNode_txtoany != null)
            {
                // Resets the previously highlighted pair node to normal colours, so only the node
                // added below ends up blue on white; this runs even if validation later fails.
                m_currentAudECDevPairNode_txtoany.BackColor = devPairTreeView.BackColor;
                m_currentAudECDevPairNode_txtoany.ForeColor = devPairTreeView.ForeColor;
            }

            //Check is tx and rx device selected
            //If none selected checks are made to ask for selecting device
            if (txRecComboBox_txtoany.Text == STR_SELECT_ONE)
            {
                // An unselected TX or RX combo stops the method before any XML or list change.
                MessageBox.Show("Please select a TX device firstly.", "Error!"); return;
            }
            if (RecComboBox_txtoany.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select a RX device firstly.", "Error!"); return;
            }

            //Get tx and rx device string
            string txDevice, rxDevice;
            txDevice = txRecComboBox_txtoany.Text;
            rxDevice = RecComboBox_txtoany.Text;

            // Devices are looked up by their display name; if either lookup fails the method does
            // nothing and shows no message.
            XmlNode txNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "name", txDevice));
            XmlNode rxNode = m_devPrptyListXml.SelectSingleNode(ConverterUtils.GetXmlPath("Device", "name", rxDevice));
            if (txNode != null && rxNode != null)
            {
                //Get devices Id's
                string txID = txNode.Attributes["ID"].Value;
                // Both device nodes need an ID attribute, because .Value is read without a null
                // check.
                string rxID = rxNode.Attributes["ID"].Value;

                //One string is a combination of device Id's combination ex: ID1&ID2
                string device = txID + "&" + rxID;
                //Checks for duplicated device pair
                if (m_AudioECRecorddevPairList_txtoany.Contains(device))
                {
                    // Duplicates are found by ID key, not by name; for example TX ID 0x10 with RX
                    // ID 0x20 gives "0x10&0x20". On a duplicate, only the TX combo is reset and
                    // focused.
                    MessageBox.Show("This device pair already exists, please select another one.", "Error!"); txRecComboBox_txtoany.Text = STR_SELECT_ONE; txRecComboBox_txtoany.Focus(); return;
                }

                // Text and Name show the readable "txName&rxName", while Tag keeps the ID key used
                // for the duplicate check.
                TreeNode newNode = new TreeNode(txDevice + "&" + rxDevice);
                newNode.Name = txDevice + "&" + rxDevice;
                newNode.Tag = device;
                m_currentAudECDevPairNode_txtoany = newNode;
                m_currentAudECDevPairNode_txtoany.BackColor = System.Drawing.Color.Blue;
                m_currentAudECDevPairNode_txtoany.ForeColor = System.Drawing.Color.White;
                AudioECDevicePairList_txtoany.SelectedNode = m_currentAudECDevPairNode_txtoany;

                //If parent node is device list then add new node to child of parent node
                if (AudioECDevicePairList_txtoany.Nodes.Count > 0)
                    AudioECDevicePairList_txtoany.Nodes[0].Nodes.Add(newNode);
                else AudioECDevicePairList_txtoany.Nodes.Add(newNode);

                //Add the paired device to the tx device's pair list
                XmlNode pairListNode = txNode.SelectSingleNode("AUDIO_REC_DEVICE_PAIR_TXTOANY");
                // The pair list element is created the first time this TX device gets a pair, with
                // its fixed paramID attribute.
                if (pairListNode == null)
                {
                    pairListNode = txNode.OwnerDocument.CreateElement("AUDIO_REC_DEVICE_PAIR_TXTOANY");
                    ((XmlElement)pairListNode).SetAttribute("paramID", "0x0001324F");
                    txNode.AppendChild(pairListNode);
                }
                // A pair loaded from the file and deleted in this session is still there with
                // DelPair; removing the flag brings it back without a second PAIRED_DEVICE.
                XmlNode oldPairedDeviceNode = pairListNode.SelectSingleNode(ConverterUtils.GetXmlPath("PAIRED_DEVICE", "ID", rxID));
                // When a stored entry is revived, no NewPair or Edited attributes are added here.
                if (oldPairedDeviceNode != null)
                {
                    ((XmlElement)oldPairedDeviceNode).RemoveAttribute("DelPair");
                }
                else
                {
                    // A new entry is flagged NewPair, and the list element and the TX device node
                    // are marked edited so the change can be found in the XML.
                    XmlElement pairedDeviceNode = pairListNode.OwnerDocument.CreateElement("PAIRED_DEVICE");
                    pairedDeviceNode.SetAttribute("ID", rxID);
                    pairListNode.AppendChild(pairedDeviceNode);
                    pairedDeviceNode.SetAttribute("NewPair", "true");
                    ((XmlElement)pairListNode).SetAttribute("PairEdited", "true");
                    ((XmlElement)pairListNode).SetAttribute("Edited", "true");
                    ((XmlElement)txNode).SetAttribute("Edited", "true");
                }
                // The key is recorded only after the XML update, so a second click on the same
                // pair hits the duplicate check above.
                m_AudioECRecorddevPairList_txtoany.Add(device);

                //Remove device from tx device combo box if unique pair policy is on
                if (m_UniquePairPolicy == true)
                {
                    // With the unique pair policy on, the TX device leaves the combo and cannot be
                    // picked again. Both combos then return to the select prompt.
                    txRecComboBox_txtoany.Items.Remove(txDevice);
                    txRecComboBox_txtoany.Text = DeviceDesigner1.STR_SELECT_ONE;
                    RecComboBox_txtoany.Text = DeviceDesigner1.STR_SELECT_ONE;
                }
            }
        }

        /// <summary>
        /// Handles the SUPPORT_WDSP checkbox and keeps the XML attribute and the two WDSP
        /// dictionaries in step.
        /// </summary>
        private void supportWDSPCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;
            // Only acts while the box has focus, so Checked values set by code, for example when
            // another device is loaded, do not write to the XML.
            if (chkBox.Focused)
            {
                // The flag is stored as a hex string in the ID attribute of the SUPPORT_WDSP
                // child.
                String checkBoxVal = chkBox.Checked == true ? "0x00000001" : "0x00000000";

                // The current device tree node's Tag must hold its device XmlNode, and that node
                // needs a SUPPORT_WDSP child, or SetAttribute is called on null.
                XmlNode deviceNode = (XmlNode)m_curDevTreeNode.Tag;
                uint devId = ConverterUtils.ConvertIDStrToUInt32(deviceNode.Attributes["ID"].Value);
                String devName = m_curDevTreeNode.Text;
                XmlNode supportNode = deviceNode.SelectSingleNode("SUPPORT_WDSP");
                ((XmlElement)supportNode).SetAttribute("ID", checkBoxVal);
                // While a device is being added no Edited flags are set; they mark changes to
                // existing devices only.
                if (!m_addingDevice)
                {
                    ((XmlElement)supportNode).SetAttribute("Edited", "true");
                    ((XmlElement)supportNode.ParentNode).SetAttribute("Edited", "true");
                }
                //Update Dictionary
                if (m_wdspDev_ID_name == null)
                {
                    // The dictionaries are created on demand, so the checkbox works even if
                    // InitializeWdspPropertiesInfo supplied null.
                    m_wdspDev_ID_name = new Dictionary<uint, string>();
                }
                if (m_wdspDev_ID_ucSgtInfo == null)
                {
                    m_wdspDev_ID_ucSgtInfo = new Dictionary<uint, byte[]>();
                }
                if (chkBox.Checked == true)
                {
                    if (!m_wdspDev_ID_name.ContainsKey(devId))
                    {
                        m_wdspDev_ID_name.Add(devId, devName);
                    }
                    if (!m_wdspDev_ID_ucSgtInfo.ContainsKey(devId))
                    {
                        // A newly enabled device gets a zeroed 4-byte entry. Unchecking removes
                        // both entries, so check, uncheck, check again starts over at four zero
                        // bytes.
                        m_wdspDev_ID_ucSgtInfo.Add(devId, new byte[4]);
                    }
                }
                else
                {
                    if (m_wdspDev_ID_name.ContainsKey(devId))
                    {
                        m_wdspDev_ID_name.Remove(devId);
                    }
                    if (m_wdspDev_ID_ucSgtInfo.ContainsKey(devId))
                    {
                        m_wdspDev_ID_ucSgtInfo.Remove(devId);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the WPF WDSP configurator as a modal dialog on the current dictionaries. Only a
        /// true dialog result replaces all four fields with the view model's output; false or null
        /// leaves the field references as they were.
        /// </summary>
        private void WDSPConfigButton_Click(object sender, EventArgs e)
        {
            WDSP_ConfiguratorWindow wdspConfigWin = new WDSP_ConfiguratorWindow();
            WDSP_ConfiguratorWindowViewModel wdspConfigWinVM = new WDSP_ConfiguratorWindowViewModel(m_wdspDev_ID_name, m_wdspDev_ID_ucSgtInfo, m_wdspUsecase_ID_Name, m_wdspSgt_ID_Name);
            wdspConfigWin.DataContext = wdspConfigWinVM;
            wdspConfigWin.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            bool? dialogResult = wdspConfigWin.ShowDialog();
            if (dialogResult != null)
            {
                if (dialogResult == true)
                {
                    wdspConfigWinVM.GetDevUsecaseSgtInfo(
                        out m_wdspDev_ID_name,
                        out m_wdspDev_ID_ucSgtInfo,
                        out m_wdspUsecase_ID_Name,
                        out m_wdspSgt_ID_Name
                    );
                }
            }
        }

        /// <summary>
        /// Keeps references to the caller's dictionaries rather than copies. m_wdspDev_ID_changed
        /// starts as a new empty dictionary here.
        /// </summary>
        public override void InitializeWdspPropertiesInfo(
            Dictionary<uint, String> wdspDev_ID_name,
            Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
            Dictionary<uint, String> wdspUsecase_ID_Name,
            Dictionary<uint, String> wdspSgt_ID_Name,
            Dictionary<uint, uint> wdspDev_ID_changed
        )
        {
            m_wdspDev_ID_name = wdspDev_ID_name;
            m_wdspDev_ID_ucSgtInfo = wdspDev_ID_ucSgtInfo;
            m_wdspUsecase_ID_Name = wdspUsecase_ID_Name;
            m_wdspSgt_ID_Name = wdspSgt_ID_Name;
            m_wdspDev_ID_changed = new Dictionary<uint, uint>();
        }

        /// <summary>
        /// Before handing back the dictionaries, every device in the name map gets an sgt info
        /// entry. For example, names {5, 7} with info {5} adds 7 → four zero bytes, since
        /// BitConverter.GetBytes on an int gives 4 bytes. The member dictionaries themselves are
        /// returned, so the caller and the designer share them afterwards.
        /// </summary>
        public override void GetWdspPropertiesInfo(ref Dictionary<uint, String> wdspDev_ID_name, ref Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
            ref Dictionary<uint, String> wdspUsecase_ID_Name, ref Dictionary<uint, String> wdspSgt_ID_Name, ref Dictionary<uint, uint> wdspDevID_changed)
        {
            int val;
            
            if (m_wdspDev_ID_name != null && m_wdspDev_ID_ucSgtInfo != null)
                foreach (uint devId in m_wdspDev_ID_name.Keys)
                {
                    if (!m_wdspDev_ID_ucSgtInfo.ContainsKey(devId))
                    {
                        val = 0;
                        m_wdspDev_ID_ucSgtInfo.Add(devId, BitConverter.GetBytes(val));
                    }
                }

            wdspDev_ID_name = m_wdspDev_ID_name;
            wdspDev_ID_ucSgtInfo = m_wdspDev_ID_ucSgtInfo;
            wdspUsecase_ID_Name = m_wdspUsecase_ID_Name;
            wdspSgt_ID_Name = m_wdspSgt_ID_Name;
            wdspDevID_changed = m_wdspDev_ID_changed;
        }

        /// <summary>
        /// Moving focus to the panel takes it from whatever control had it, so a text box's Leave
        /// handler, such as the interval parsers below, runs when the user clicks empty space.
        /// </summary>
        private void m_splitContainer_Panel2_MouseClick(object sender, MouseEventArgs e)
        {
            m_splitContainer.Panel2.Focus();
        }

        /// <summary>
        /// The WDSP group is shown only when supported, and then enabled unless the designer is
        /// read-only.
        /// </summary>
        public override void SupportWDSPConfig(bool supportWdspConfig)
        {
            if(supportWdspConfig)
            {
                supportWdsp_groupBox.Visible = true;
                if(m_isReadOnly)
                {
                    supportWdsp_groupBox.Enabled = false;
                }
                else
                {
                    supportWdsp_groupBox.Enabled = true;
                }
            }
            else
            {
                supportWdsp_groupBox.Visible = false;
            }
        }

        public override void InitializeCustomCVDData(CustomCVDCombinationsList customCVDData)
        {
            customCVDGridView1.InitializeData(customCVDData);
        }

        public override void GetCustomCVDData(ref bool isEdited, ref CustomCVDCombinationsList newCustomCVDData)
        {
            customCVDGridView1.GetCustomCVDData(ref isEdited, ref newCustomCVDData);
        }

        /// <summary>
        /// When global tables are unsupported, the tab is removed and the control is never given
        /// module data.
        /// </summary>
        public override void InitializeGlobalTblConfigView(List<IModuleDefinition> moduleList, List<IModuleDefinition> glblTblmoduleList, bool isGlobalTableConfigSupported)
        {
            if(!isGlobalTableConfigSupported)
            {
                tabControl1.Controls.Remove(tabPage14);
                return;
            }
            globalTableConfigurationControl.InitializeData(moduleList, glblTblmoduleList);     

        }


        public override void GetGlobalTblModules(out List<IModuleDefinition> newGlblTblModulesList)
        {

            globalTableConfigurationControl.GetGlobalTblModules(out newGlblTblModulesList);
        }

        /// <summary>
        /// Limits the maximized size to the working area of the screen showing the form, so a
        /// maximized window does not cover the taskbar.
        /// </summary>
        private void DeviceDesigner1_Load(object sender, EventArgs e)
        {
            Screen currentScreen = Screen.FromControl(this);
            this.MaximizedBounds = currentScreen.WorkingArea;
        }

        /// <summary>
        /// Timer tick handler that rebuilds the device tree under one "Device_List" root. Tests are
        /// tried in order: name contains the upper-cased text or ID starts with the lower-cased
        /// text; else for "0x…" text, a match on the converted ID; else, for integer text, a match
        /// on the converted ID.
        /// </summary>
        private void deviceListSearchTextChanged(object sender, EventArgs e)
        {
            deviceTreeView.BeginUpdate();
            deviceTreeView.Nodes.Clear();
            TreeNode deviceListNode = deviceTreeView.Nodes.Add("Device_List");
            TreeNode treeNode = null;
            string devId = "";
            string devName = "";
            string strDevId = "";//Converting different ID Representation to single representation to compare
            if (this.deviceListSearchTextBox.Text != String.Empty)
            {
                // Any exception, such as a "0x" text the converter rejects, ends the scan
                // silently, and the tree keeps the matches found so far.
                try
                {
                    // Each child of m_devPrptyListXml is treated as a device element with an ID
                    // attribute.
                    foreach (XmlNode node in m_devPrptyListXml)
                    {
                        treeNode = this.GetDevNameAndDevId(ref devId, ref devName, node);
                        //Directly comparing device name
                        if (devName.Contains(this.deviceListSearchTextBox.Text.ToUpper()) || devId.StartsWith(this.deviceListSearchTextBox.Text.ToLower()))
                        {
                            treeNode = deviceListNode.Nodes.Add(devName, devName);
                            treeNode.Tag = node;
                        }
                        // Searching by '0x'
                        else if (this.deviceListSearchTextBox.Text.ToLower().StartsWith("0x"))
                        {
                            // The typed hex is parsed and turned back into a string by the same
                            // converters, so the comparison is against the converted string rather
                            // than the raw text.
                            UInt32 numConvId = ConverterUtils.ConvertIDStrToUInt32(this.deviceListSearchTextBox.Text.ToLower());
                            strDevId = ConverterUtils.ConvertIDUInt32ToStr(numConvId);
                            if (devId == strDevId)
                            {
                                treeNode = deviceListNode.Nodes.Add(devName, devName);
                                treeNode.Tag = node;
                            }

                        }
                        // Searching by '0'
                        else if (Int32.TryParse(this.deviceListSearchTextBox.Text, out int numId))
                        {
                            // Decimal input is converted the same way, so for example "10" is
                            // compared to the converted string form of 10.
                            strDevId = ConverterUtils.ConvertIDInt32ToStr(numId);
                            if (devId == strDevId)
                            {
                                treeNode = deviceListNode.Nodes.Add(devName, devName);
                                treeNode.Tag = node;
                            }

                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // An empty search lists every device; GetDevNameAndDevId is still called so
                // unnamed devices receive a default name.
                foreach (XmlNode deviceNode in m_devPrptyListXml)
                {
                    treeNode = this.GetDevNameAndDevId(ref devId, ref devName, deviceNode);
                    treeNode = deviceListNode.Nodes.Add(devName, devName);
                    treeNode.Tag = deviceNode;
                }
            }
            this.deviceTreeView.ExpandAll();
            this.deviceTreeView.EndUpdate();
            // GetNodeCount(true) counts all nodes under the root. If there is any match the first
            // one is selected; otherwise the editing controls are cleared and disabled because no
            // device is current.
            if (this.deviceTreeView.Nodes[0].GetNodeCount(true) > 0)
                this.deviceTreeView.SelectedNode = this.deviceTreeView.Nodes[0].Nodes[0];
            else
            {
                DeviceEdit_bt.Enabled = false;
                devCategoryComboBox.SelectedIndex = 0;
                label_devCategoryID.Text = "";
                CleanControlValues();
                channelTypeGroupBox.Visible = false;
            }
            // Stopping the timer makes each pause in typing trigger one rebuild rather than one
            // every 500 ms.
            m_searchTimer.Stop();
        }

        /// <summary>
        /// Debounces the search: each keystroke restarts a 500 ms timer, so typing "abc" quickly
        /// rebuilds the tree once, half a second after the last key.
        /// </summary>
        private void deviceListSearchTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.m_searchTimer == null)
            {
                this.m_searchTimer = new System.Windows.Forms.Timer();
                this.m_searchTimer.Interval = 500;
                this.m_searchTimer.Tick += new System.EventHandler(this.deviceListSearchTextChanged);
            }
            this.m_searchTimer.Stop();
            this.m_searchTimer.Start();
        }

        /// <summary>
        /// Reads ID and name from a device node. A node with no name is given
        /// "NewDevice_&lt;ID&gt;" and, if missing, a default paramID written back into the XML, so
        /// listing or searching can change the document. The returned node is null in every path;
        /// callers add their own tree node.
        /// </summary>
        private TreeNode GetDevNameAndDevId(ref string devID, ref string devName, XmlNode devNode)
        {
            TreeNode devTreeNode = null;
            devID = devNode.Attributes["ID"].Value;
            if (((XmlElement)devNode).HasAttribute("name"))
            {
                devName = devNode.Attributes["name"].Value;
            }
            else
            {
                devName = "NewDevice_" + devID;
                ((XmlElement)devNode).SetAttribute("name", devName);

                if (!((XmlElement)devNode).HasAttribute("paramID"))
                {
                    // X8 gives eight upper-case hex digits after the "0x" prefix.
                    string strValue = "0x" + 0x113B8.ToString("X8");
                    ((XmlElement)devNode).SetAttribute("paramID", strValue);
                }
            }
            return devTreeNode;
        }

        private void clearSearchButton_Click(object sender, EventArgs e)
        {
            // Clearing the text fires TextChanged, which starts the timer and, after the delay,
            // lists every device again.
            this.deviceListSearchTextBox.Clear();
        }

        public override void GetVolumeMetaInfo(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval)
        {
            // Values are the fields last set by SetVolumeMetaInfo or by the radio and text box
            // handlers.
            isAudioAscending = isAudioVolumeAscending;
            audioInterval = audioVolumeInterval;
            isVoiceAscending = isVoiceVolumeAscending;
            voiceInterval = voiceVolumeInterval;
        }

        public override void SetVolumeMetaInfo(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval)
        {
            this.isAudioVolumeAscending = isAudioAscending;
            this.audioVolumeInterval = audioInterval;
            this.isVoiceVolumeAscending = isVoiceAscending;
            this.voiceVolumeInterval = voiceInterval;
        }

        /// <summary>
        /// Each pair of radio handlers writes the same field. When the choice moves, both handlers
        /// fire and agree: clicking Descending gives Ascending Checked=false → false, and
        /// Descending Checked=true → false.
        /// </summary>
        private void AudioVolumeAscendingChecked(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    this.isAudioVolumeAscending = true;
                }
                else
                {
                    this.isAudioVolumeAscending = false;
                }
            }
        }

        private void AudioVolumeDescendingChecked(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    this.isAudioVolumeAscending = false;
                }
                else
                {
                    this.isAudioVolumeAscending = true;
                }
            }
        }

        private void VoiceVolumeAscendingChecked(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    this.isVoiceVolumeAscending = true;
                }
                else
                {
                    this.isVoiceVolumeAscending = false;
                }
            }
        }

        private void VoiceVolumeDescendingChecked(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    this.isVoiceVolumeAscending = false;
                }
                else
                {
                    this.isVoiceVolumeAscending = true;
                }
            }
        }

        /// <summary>
        /// Parses on Leave; on failure the field keeps its last valid value, the box is reset to it
        /// and the user is warned.
        /// </summary>
        private void VoicevolumeIntervalTBLeave(object sender, EventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                string value = textbox.Text;
                try
                {
                    this.voiceVolumeInterval = ConverterUtils.ConvertStrValToDouble(value);
                }
                catch (Exception)
                {
                    textbox.Text = this.voiceVolumeInterval.ToString();
                    MessageBox.Show("Enter a valid double value.");
                }
            }
        }

        /// <summary>
        /// Same as the voice handler, for the audio interval.
        /// </summary>
        private void AudioVolumeIntervalTBLeave(object sender, EventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                string value = textbox.Text;
                try
                {
                    this.audioVolumeInterval = ConverterUtils.ConvertStrValToDouble(value);
                }
                catch (Exception)
                {
                    textbox.Text = this.audioVolumeInterval.ToString();
                    MessageBox.Show("Enter a valid double value.");
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is null when the designer created no container components. With disposing
            // false, only the base cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

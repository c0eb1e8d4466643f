using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Controls;
using ObteRa.Designers.DeviceDesigners;

namespace QACT_v3.DeviceDesigners
{
    partial class DeviceDesigner1
    {
        #region Designer generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          this.panel2 = new System.Windows.Forms.Panel();
          this.OKButton = new System.Windows.Forms.Button();
          this.CanButton = new System.Windows.Forms.Button();
          this.tabControl1 = new System.Windows.Forms.TabControl();
          this.tabPage1 = new System.Windows.Forms.TabPage();
          this.m_splitContainer = new System.Windows.Forms.SplitContainer();
          this.splitContainer4 = new System.Windows.Forms.SplitContainer();
          this.searchPanel = new System.Windows.Forms.Panel();
          this.searchLabel = new System.Windows.Forms.Label();
          this.deviceListSearchTextBox = new System.Windows.Forms.TextBox();
          this.clearSearchButton = new System.Windows.Forms.Button();
          this.deviceTreeView = new System.Windows.Forms.TreeView();
          this.panel3 = new System.Windows.Forms.Panel();
          this.DeviceEdit_bt = new System.Windows.Forms.Button();
          this.addButton = new System.Windows.Forms.Button();
          this.deletButton = new System.Windows.Forms.Button();
          this.supportWdsp_groupBox = new System.Windows.Forms.GroupBox();
          this.WDSPConfigButton = new System.Windows.Forms.Button();
          this.supportWDSPCheckbox = new System.Windows.Forms.CheckBox();
          this.supportListen_groupBox = new System.Windows.Forms.GroupBox();
          this.highPwrListenCheckBox = new System.Windows.Forms.CheckBox();
          this.avSyncDelay_groupBox = new System.Windows.Forms.GroupBox();
          this.isAANCDevCheckBox = new System.Windows.Forms.CheckBox();
          this.spkrFeedbackCheckBox = new System.Windows.Forms.CheckBox();
          this.lowPwrListenCheckBox = new System.Windows.Forms.CheckBox();
          this.isANCDevCheckBox = new System.Windows.Forms.CheckBox();
          this.isInvFirTestDevCheckBox = new System.Windows.Forms.CheckBox();
          this.devCategoryComboBox = new System.Windows.Forms.ComboBox();
          this.label_devCategoryID = new System.Windows.Forms.Label();
          this.label8 = new System.Windows.Forms.Label();
          this.channelTypeGroupBox = new System.Windows.Forms.GroupBox();
          this.topoplogy_groupBox = new System.Windows.Forms.GroupBox();
          this.label_GatewayTopID = new System.Windows.Forms.Label();
          this.Gateway_top_cmbox = new System.Windows.Forms.ComboBox();
          this.gatewayTopIDLabel = new System.Windows.Forms.Label();
          this.lsmTopology_groupBox = new System.Windows.Forms.GroupBox();
          this.label17 = new System.Windows.Forms.Label();
          this.lsmTopologyIDListPanel = new System.Windows.Forms.Panel();
          this.lsmTopologyCBListPanel = new System.Windows.Forms.Panel();
          this.lsmAppTypeListPanel = new System.Windows.Forms.Panel();
          this.label18 = new System.Windows.Forms.Label();
          this.label19 = new System.Windows.Forms.Label();
          this.audioCoppTopology_groupBox = new System.Windows.Forms.GroupBox();
          this.audCoppTopologyIDLabel = new System.Windows.Forms.Label();
          this.audCoppTopologyIDListPanel = new System.Windows.Forms.Panel();
          this.audCoppTopologyCBListPanel = new System.Windows.Forms.Panel();
          this.audCoppAppTypeListPanel = new System.Windows.Forms.Panel();
          this.audCoppTopologyLabel = new System.Windows.Forms.Label();
          this.audCoppAppTypeLabel = new System.Windows.Forms.Label();
          this.lsmTopIDLabel = new System.Windows.Forms.Label();
          this.lsmTopComboBox = new System.Windows.Forms.ComboBox();
          this.lsmTopLabel = new System.Windows.Forms.Label();
          this.afeTopIDLabel = new System.Windows.Forms.Label();
          this.afeTopComboBox = new System.Windows.Forms.ComboBox();
          this.afeTopLabel = new System.Windows.Forms.Label();
          this.vocTopComboBox = new System.Windows.Forms.ComboBox();
          this.voiceCOPPTopLabel = new System.Windows.Forms.Label();
          this.label_VocTopID = new System.Windows.Forms.Label();
          this.audCOPPTopIDLabel = new System.Windows.Forms.Label();
          this.audCOPPTopLabel = new System.Windows.Forms.Label();
          this.audCoppTopComboBox = new System.Windows.Forms.ComboBox();
          this.tsDevInfo_groupBox = new System.Windows.Forms.GroupBox();
          this.cmnDevInfoGroupbox = new System.Windows.Forms.GroupBox();
          this.GroupEditBttn = new System.Windows.Forms.Button();
          this.isGrpDevChckBx = new System.Windows.Forms.CheckBox();
          this.devTypeComboBox = new System.Windows.Forms.ComboBox();
          this.label1 = new System.Windows.Forms.Label();
          this.devIDTextBox = new System.Windows.Forms.TextBox();
          this.hexRadioButton = new System.Windows.Forms.RadioButton();
          this.decRadioButton = new System.Windows.Forms.RadioButton();
          this.label5 = new System.Windows.Forms.Label();
          this.Label_devTypeID = new System.Windows.Forms.Label();
          this.tabPage2 = new System.Windows.Forms.TabPage();
          this.panel4 = new System.Windows.Forms.Panel();
          this.devPairSplitContainer = new System.Windows.Forms.SplitContainer();
          this.m_groupBoxDevVocFSID = new System.Windows.Forms.GroupBox();
          this.m_panelVocFsidList = new System.Windows.Forms.Panel();
          this.addDevPairButton = new System.Windows.Forms.Button();
          this.rxDevComboBox = new System.Windows.Forms.ComboBox();
          this.txDevComboBox = new System.Windows.Forms.ComboBox();
          this.label11 = new System.Windows.Forms.Label();
          this.label20 = new System.Windows.Forms.Label();
          this.devPairTreeView = new System.Windows.Forms.TreeView();
          this.panel5 = new System.Windows.Forms.Panel();
          this.delDevPairButton = new System.Windows.Forms.Button();
          this.tabPage3 = new System.Windows.Forms.TabPage();
          this.panel14 = new System.Windows.Forms.Panel();
          this.ANCDevPairSplitContainer = new System.Windows.Forms.SplitContainer();
          this.label40 = new System.Windows.Forms.Label();
          this.txANCDevComboBox = new System.Windows.Forms.ComboBox();
          this.rxANCDevComboBox = new System.Windows.Forms.ComboBox();
          this.label41 = new System.Windows.Forms.Label();
          this.addANCDevPairButton = new System.Windows.Forms.Button();
          this.ANCDevPairTreeView = new System.Windows.Forms.TreeView();
          this.panel15 = new System.Windows.Forms.Panel();
          this.delANCDevPairButton = new System.Windows.Forms.Button();
          this.tabPage8 = new System.Windows.Forms.TabPage();
          this.panel8 = new System.Windows.Forms.Panel();
          this.splitContainer1 = new System.Windows.Forms.SplitContainer();
          this.label13 = new System.Windows.Forms.Label();
          this.txAANCDevComboBox = new System.Windows.Forms.ComboBox();
          this.rxAANCDevComboBox = new System.Windows.Forms.ComboBox();
          this.label14 = new System.Windows.Forms.Label();
          this.addAANCDevPairButton = new System.Windows.Forms.Button();
          this.AANCDevPairTreeView = new System.Windows.Forms.TreeView();
          this.panel9 = new System.Windows.Forms.Panel();
          this.delAANCDevPairButton = new System.Windows.Forms.Button();
          this.tabPage5 = new System.Windows.Forms.TabPage();
          this.panel_ARP = new System.Windows.Forms.Panel();
          this.RecECDevPairSplitContainer = new System.Windows.Forms.SplitContainer();
          this.label3 = new System.Windows.Forms.Label();
          this.txRecComboBox = new System.Windows.Forms.ComboBox();
          this.rxRecComboBox = new System.Windows.Forms.ComboBox();
          this.label4 = new System.Windows.Forms.Label();
          this.AudECDevPairAddButton = new System.Windows.Forms.Button();
          this.AudioECDevicePairList = new System.Windows.Forms.TreeView();
          this.panel6 = new System.Windows.Forms.Panel();
          this.Delete_AudioECPair = new System.Windows.Forms.Button();
          this.tabPage7 = new System.Windows.Forms.TabPage();
          this.m_spkrProtFbSplitContainer = new System.Windows.Forms.SplitContainer();
          this.m_spkrProtPairAddButton = new System.Windows.Forms.Button();
          this.m_rxSpkrProtComboBox = new System.Windows.Forms.ComboBox();
          this.m_txSpkrProtComboBox = new System.Windows.Forms.ComboBox();
          this.label12 = new System.Windows.Forms.Label();
          this.label9 = new System.Windows.Forms.Label();
          this.panel7 = new System.Windows.Forms.Panel();
          this.m_spkrProtDeleteButton = new System.Windows.Forms.Button();
          this.m_spkrProtPairtreeView = new System.Windows.Forms.TreeView();
          this.tabPage6 = new System.Windows.Forms.TabPage();
          this.panel_AMM = new System.Windows.Forms.Panel();
          this.APQMDMDevPairSplitContainer = new System.Windows.Forms.SplitContainer();
          this.RemoteDeviceIDTB = new System.Windows.Forms.TextBox();
          this.label6 = new System.Windows.Forms.Label();
          this.NativeDeviceCBox = new System.Windows.Forms.ComboBox();
          this.label7 = new System.Windows.Forms.Label();
          this.addAPQMDMDevButton = new System.Windows.Forms.Button();
          this.APQMDMDeviceMappingPairList = new System.Windows.Forms.TreeView();
          this.panel1 = new System.Windows.Forms.Panel();
          this.DeleteButton_APQMDMMap = new System.Windows.Forms.Button();
          this.tabPage4 = new System.Windows.Forms.TabPage();
          this.groupBox2 = new System.Windows.Forms.GroupBox();
          this.audioDescendingrb = new System.Windows.Forms.RadioButton();
          this.audioAscendingrb = new System.Windows.Forms.RadioButton();
          this.AudVolIntervaltxtBox = new System.Windows.Forms.TextBox();
          this.label30 = new System.Windows.Forms.Label();
          this.label44 = new System.Windows.Forms.Label();
          this.label45 = new System.Windows.Forms.Label();
          this.AudVolLevelTxtBox = new System.Windows.Forms.TextBox();
          this.groupBox1 = new System.Windows.Forms.GroupBox();
          this.label31 = new System.Windows.Forms.Label();
          this.voiceDescendingrb = new System.Windows.Forms.RadioButton();
          this.voiceAscendingrb = new System.Windows.Forms.RadioButton();
          this.VocVolIntervaltxtBox = new System.Windows.Forms.TextBox();
          this.label27 = new System.Windows.Forms.Label();
          this.VocVolLevelTxtBox = new System.Windows.Forms.TextBox();
          this.label45 = new System.Windows.Forms.Label();
          this.tabPage9 = new System.Windows.Forms.TabPage();
          this.m_groupBoxConfig_LsmApptypes = new System.Windows.Forms.GroupBox();
          this.m_listView_LsmApptype = new System.Windows.Forms.ListView();
          this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
          this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
          this.label2 = new System.Windows.Forms.Label();
          this.m_textBoxLsmApptype_ID = new System.Windows.Forms.TextBox();
          this.m_textBoxLsmApptype_Name = new System.Windows.Forms.TextBox();
          this.label10 = new System.Windows.Forms.Label();
          this.m_buttonRemoveLsmApptype = new System.Windows.Forms.Button();
          this.m_buttonAddLsmApptype = new System.Windows.Forms.Button();
          this.panelConfigAppType = new System.Windows.Forms.Panel();
          this.configAppTypeGroupBox = new System.Windows.Forms.GroupBox();
          this.splitContainer2 = new System.Windows.Forms.SplitContainer();
          this.panel13 = new System.Windows.Forms.Panel();
          this.configReferenceComboBox = new System.Windows.Forms.ComboBox();
          this.configReferenceLabel = new System.Windows.Forms.Label();
          this.configDirectionComboBox = new System.Windows.Forms.ComboBox();
          this.configDirectionLabel = new System.Windows.Forms.Label();
          this.configIdTextBox = new System.Windows.Forms.TextBox();
          this.configIdLabel = new System.Windows.Forms.Label();
          this.configNameTextBox = new System.Windows.Forms.TextBox();
          this.configNameLabel = new System.Windows.Forms.Label();
          this.panel12 = new System.Windows.Forms.Panel();
          this.configRemoveButton = new System.Windows.Forms.Button();
          this.configDoneButton = new System.Windows.Forms.Button();
          this.configCancelButton = new System.Windows.Forms.Button();
          this.configAddButton = new System.Windows.Forms.Button();
          this.m_configListView = new System.Windows.Forms.ListView();
          this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
          this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
          this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
          this.panelConfigFsid = new System.Windows.Forms.Panel();
          this.m_groupBoxConfig_FSID = new System.Windows.Forms.GroupBox();
          this.m_listViewFSID = new System.Windows.Forms.ListView();
          this.nameColumn = new System.Windows.Forms.ColumnHeader();
          this.idColumn = new System.Windows.Forms.ColumnHeader();
          this.label16 = new System.Windows.Forms.Label();
          this.m_textBoxFSID_ID = new System.Windows.Forms.TextBox();
          this.m_textBoxFSID_Name = new System.Windows.Forms.TextBox();
          this.label15 = new System.Windows.Forms.Label();
          this.m_buttonRemoveFSID = new System.Windows.Forms.Button();
          this.m_buttonAddFSID = new System.Windows.Forms.Button();
          this.tabPage12 = new System.Windows.Forms.TabPage();
          this.topologyComboBoxSelectedIdPanel = new System.Windows.Forms.Panel();
          this.label24 = new System.Windows.Forms.Label();
          this.topologyComboBoxPanel = new System.Windows.Forms.Panel();
          this.label23 = new System.Windows.Forms.Label();
          this.topologyAppTypeIdPanel = new System.Windows.Forms.Panel();
          this.label22 = new System.Windows.Forms.Label();
          this.topologyAppTypeNamePanel = new System.Windows.Forms.Panel();
          this.tabPage10 = new System.Windows.Forms.TabPage();
          this.splitContainer7 = new System.Windows.Forms.SplitContainer();
          this.grpDevConfigTreeView = new System.Windows.Forms.TreeView();
          this.slotMask_Tb = new System.Windows.Forms.TextBox();
          this.label25 = new System.Windows.Forms.Label();
          this.slotWidth_lb = new System.Windows.Forms.Label();
          this.slotsperFrame_lb = new System.Windows.Forms.Label();
          this.label28 = new System.Windows.Forms.Label();
          this.label29 = new System.Windows.Forms.Label();
          this.slotwidth_cb = new System.Windows.Forms.ComboBox();
          this.slotsperFrame_cb = new System.Windows.Forms.ComboBox();
          this.grpDevConfigBitwidthIDLbl = new System.Windows.Forms.Label();
          this.grpDevConfigBitwidthLbl = new System.Windows.Forms.Label();
          this.grpDevConfigBitwidthCmbBx = new System.Windows.Forms.ComboBox();
          this.samplerateIDLbl = new System.Windows.Forms.Label();
          this.channelModeIDLbl = new System.Windows.Forms.Label();
          this.grpNameIDLbl1 = new System.Windows.Forms.Label();
          this.samplerateLbl = new System.Windows.Forms.Label();
          this.channelModeLbl = new System.Windows.Forms.Label();
          this.afePortIDConfigGrpBx = new System.Windows.Forms.GroupBox();
          this.portID7IDLbl = new System.Windows.Forms.Label();
          this.portID6IDLbl = new System.Windows.Forms.Label();
          this.portID5IDLbl = new System.Windows.Forms.Label();
          this.portID4IDLbl = new System.Windows.Forms.Label();
          this.portID3IDLbl = new System.Windows.Forms.Label();
          this.portID2IDLbl = new System.Windows.Forms.Label();
          this.portID1IDLbl = new System.Windows.Forms.Label();
          this.portID0IDLbl = new System.Windows.Forms.Label();
          this.portID7Lbl = new System.Windows.Forms.Label();
          this.portID7CmbBx = new System.Windows.Forms.ComboBox();
          this.portID6Lbl = new System.Windows.Forms.Label();
          this.portID6CmbBx = new System.Windows.Forms.ComboBox();
          this.portID5Lbl = new System.Windows.Forms.Label();
          this.portID5CmbBx = new System.Windows.Forms.ComboBox();
          this.portID4Lbl = new System.Windows.Forms.Label();
          this.portID4CmbBx = new System.Windows.Forms.ComboBox();
          this.portID3Lbl = new System.Windows.Forms.Label();
          this.portID3CmbBx = new System.Windows.Forms.ComboBox();
          this.portID2Lbl = new System.Windows.Forms.Label();
          this.portID2CmbBx = new System.Windows.Forms.ComboBox();
          this.portID1Lbl = new System.Windows.Forms.Label();
          this.portID1CmbBx = new System.Windows.Forms.ComboBox();
          this.portID0Lbl = new System.Windows.Forms.Label();
          this.portID0CmbBx = new System.Windows.Forms.ComboBox();
          this.sampleRateCmbBx = new System.Windows.Forms.ComboBox();
          this.channelModeCmbBx = new System.Windows.Forms.ComboBox();
          this.grpNametxtBx = new System.Windows.Forms.TextBox();
          this.grpNameLbl = new System.Windows.Forms.Label();
          this.tabPage13 = new System.Windows.Forms.TabPage();
          this.panel10 = new System.Windows.Forms.Panel();
          this.splitContainer3 = new System.Windows.Forms.SplitContainer();
          this.label21 = new System.Windows.Forms.Label();
          this.txRecComboBox_txtoany = new System.Windows.Forms.ComboBox();
          this.RecComboBox_txtoany = new System.Windows.Forms.ComboBox();
          this.label26 = new System.Windows.Forms.Label();
          this.AudECDevPairAddButton_txtoany = new System.Windows.Forms.Button();
          this.AudioECDevicePairList_txtoany = new System.Windows.Forms.TreeView();
          this.panel11 = new System.Windows.Forms.Panel();
          this.Delete_AudioECPair_txtoany = new System.Windows.Forms.Button();
          this.tabPage11 = new System.Windows.Forms.TabPage();
          this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
          this.customCVDGridView1 = new ObteRa.Designers.DeviceDesigners.CustomCVDGridView();
          this.globalTableConfigurationControl = new obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfigurationControl();
          this.tabPage14 = new System.Windows.Forms.TabPage();
          this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
          this.cVDCombinationBindingSource = new System.Windows.Forms.BindingSource(this.components);
          this.label32 = new System.Windows.Forms.Label();
          this.panel2.SuspendLayout();
          this.tabControl1.SuspendLayout();
          this.tabPage1.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).BeginInit();
          this.m_splitContainer.Panel1.SuspendLayout();
          this.m_splitContainer.Panel2.SuspendLayout();
          this.m_splitContainer.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
          this.splitContainer4.Panel1.SuspendLayout();
          this.splitContainer4.Panel2.SuspendLayout();
          this.splitContainer4.SuspendLayout();
          this.searchPanel.SuspendLayout();
          this.panel3.SuspendLayout();
          this.supportWdsp_groupBox.SuspendLayout();
          this.supportListen_groupBox.SuspendLayout();
          this.channelTypeGroupBox.SuspendLayout();
          this.topoplogy_groupBox.SuspendLayout();
          this.lsmTopology_groupBox.SuspendLayout();
          this.audioCoppTopology_groupBox.SuspendLayout();
          this.cmnDevInfoGroupbox.SuspendLayout();
          this.tabPage2.SuspendLayout();
          this.panel4.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.devPairSplitContainer)).BeginInit();
          this.devPairSplitContainer.Panel1.SuspendLayout();
          this.devPairSplitContainer.Panel2.SuspendLayout();
          this.devPairSplitContainer.SuspendLayout();
          this.m_groupBoxDevVocFSID.SuspendLayout();
          this.panel5.SuspendLayout();
          this.tabPage3.SuspendLayout();
          this.panel14.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.ANCDevPairSplitContainer)).BeginInit();
          this.ANCDevPairSplitContainer.Panel1.SuspendLayout();
          this.ANCDevPairSplitContainer.Panel2.SuspendLayout();
          this.ANCDevPairSplitContainer.SuspendLayout();
          this.panel15.SuspendLayout();
          this.tabPage8.SuspendLayout();
          this.panel8.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
          this.splitContainer1.Panel1.SuspendLayout();
          this.splitContainer1.Panel2.SuspendLayout();
          this.splitContainer1.SuspendLayout();
          this.panel9.SuspendLayout();
          this.tabPage5.SuspendLayout();
          this.panel_ARP.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.RecECDevPairSplitContainer)).BeginInit();
          this.RecECDevPairSplitContainer.Panel1.SuspendLayout();
          this.RecECDevPairSplitContainer.Panel2.SuspendLayout();
          this.RecECDevPairSplitContainer.SuspendLayout();
          this.panel6.SuspendLayout();
          this.tabPage7.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_spkrProtFbSplitContainer)).BeginInit();
          this.m_spkrProtFbSplitContainer.Panel1.SuspendLayout();
          this.m_spkrProtFbSplitContainer.Panel2.SuspendLayout();
          this.m_spkrProtFbSplitContainer.SuspendLayout();
          this.panel7.SuspendLayout();
          this.tabPage6.SuspendLayout();
          this.panel_AMM.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.APQMDMDevPairSplitContainer)).BeginInit();
          this.APQMDMDevPairSplitContainer.Panel1.SuspendLayout();
          this.APQMDMDevPairSplitContainer.Panel2.SuspendLayout();
          this.APQMDMDevPairSplitContainer.SuspendLayout();
          this.panel1.SuspendLayout();
          this.tabPage4.SuspendLayout();
          this.groupBox2.SuspendLayout();
          this.groupBox1.SuspendLayout();
          this.tabPage9.SuspendLayout();
          this.m_groupBoxConfig_LsmApptypes.SuspendLayout();
          this.panelConfigAppType.SuspendLayout();
          this.configAppTypeGroupBox.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
          this.splitContainer2.Panel1.SuspendLayout();
          this.splitContainer2.Panel2.SuspendLayout();
          this.splitContainer2.SuspendLayout();
          this.panel13.SuspendLayout();
          this.panel12.SuspendLayout();
          this.panelConfigFsid.SuspendLayout();
          this.m_groupBoxConfig_FSID.SuspendLayout();
          this.tabPage12.SuspendLayout();
          this.tabPage10.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer7)).BeginInit();
          this.splitContainer7.Panel1.SuspendLayout();
          this.splitContainer7.Panel2.SuspendLayout();
          this.splitContainer7.SuspendLayout();
          this.afePortIDConfigGrpBx.SuspendLayout();
          this.tabPage13.SuspendLayout();
          this.panel10.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
          this.splitContainer3.Panel1.SuspendLayout();
          this.splitContainer3.Panel2.SuspendLayout();
          this.splitContainer3.SuspendLayout();
          this.panel11.SuspendLayout();
          this.tabPage11.SuspendLayout();
          this.tabPage14.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.cVDCombinationBindingSource)).BeginInit();
          this.SuspendLayout();
          // 
          // panel2
          // 
          this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel2.Controls.Add(this.OKButton);
          this.panel2.Controls.Add(this.CanButton);
          this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel2.Location = new System.Drawing.Point(0, 642);
          this.panel2.Name = "panel2";
          this.panel2.Size = new System.Drawing.Size(1176, 37);
          this.panel2.TabIndex = 2;
          // 
          // OKButton
          // 
          this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
          this.OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.OKButton.Location = new System.Drawing.Point(919, 8);
          this.OKButton.Name = "OKButton";
          this.OKButton.Size = new System.Drawing.Size(75, 23);
          this.OKButton.TabIndex = 0;
          this.OKButton.Text = "OK";
          this.OKButton.UseVisualStyleBackColor = true;
          this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
          // 
          // CanButton
          // 
          this.CanButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.CanButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this.CanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.CanButton.Location = new System.Drawing.Point(1018, 8);
          this.CanButton.Name = "CanButton";
          this.CanButton.Size = new System.Drawing.Size(75, 23);
          this.CanButton.TabIndex = 1;
          this.CanButton.Text = "Cancel";
          this.CanButton.UseVisualStyleBackColor = true;
          // 
          // tabControl1
          // 
          this.tabControl1.Controls.Add(this.tabPage1);
          this.tabControl1.Controls.Add(this.tabPage2);
          this.tabControl1.Controls.Add(this.tabPage3);
          this.tabControl1.Controls.Add(this.tabPage8);
          this.tabControl1.Controls.Add(this.tabPage5);
          this.tabControl1.Controls.Add(this.tabPage7);
          this.tabControl1.Controls.Add(this.tabPage6);
          this.tabControl1.Controls.Add(this.tabPage4);
          this.tabControl1.Controls.Add(this.tabPage9);
          this.tabControl1.Controls.Add(this.tabPage12);
          this.tabControl1.Controls.Add(this.tabPage10);
          this.tabControl1.Controls.Add(this.tabPage13);
          this.tabControl1.Controls.Add(this.tabPage11);
          this.tabControl1.Controls.Add(this.tabPage14);
          this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
          this.tabControl1.Location = new System.Drawing.Point(0, 0);
          this.tabControl1.Name = "tabControl1";
          this.tabControl1.SelectedIndex = 0;
          this.tabControl1.Size = new System.Drawing.Size(1176, 642);
          this.tabControl1.TabIndex = 3;
          this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
          // 
          // tabPage1
          // 
          this.tabPage1.Controls.Add(this.m_splitContainer);
          this.tabPage1.Location = new System.Drawing.Point(4, 22);
          this.tabPage1.Name = "tabPage1";
          this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage1.Size = new System.Drawing.Size(1168, 616);
          this.tabPage1.TabIndex = 0;
          this.tabPage1.Text = "Device Designer";
          this.tabPage1.UseVisualStyleBackColor = true;
          // 
          // m_splitContainer
          // 
          this.m_splitContainer.BackColor = System.Drawing.Color.Silver;
          this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_splitContainer.Location = new System.Drawing.Point(3, 3);
          this.m_splitContainer.Name = "m_splitContainer";
          // 
          // m_splitContainer.Panel1
          // 
          this.m_splitContainer.Panel1.AutoScroll = true;
          this.m_splitContainer.Panel1.Controls.Add(this.splitContainer4);
          this.m_splitContainer.Panel1.Controls.Add(this.panel3);
          // 
          // m_splitContainer.Panel2
          // 
          this.m_splitContainer.Panel2.AutoScroll = true;
          this.m_splitContainer.Panel2.BackColor = System.Drawing.Color.WhiteSmoke;
          this.m_splitContainer.Panel2.Controls.Add(this.supportWdsp_groupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.supportListen_groupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.avSyncDelay_groupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.isAANCDevCheckBox);
          this.m_splitContainer.Panel2.Controls.Add(this.spkrFeedbackCheckBox);
          this.m_splitContainer.Panel2.Controls.Add(this.lowPwrListenCheckBox);
          this.m_splitContainer.Panel2.Controls.Add(this.isANCDevCheckBox);
          this.m_splitContainer.Panel2.Controls.Add(this.isInvFirTestDevCheckBox);
          this.m_splitContainer.Panel2.Controls.Add(this.devCategoryComboBox);
          this.m_splitContainer.Panel2.Controls.Add(this.label_devCategoryID);
          this.m_splitContainer.Panel2.Controls.Add(this.label8);
          this.m_splitContainer.Panel2.Controls.Add(this.channelTypeGroupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.topoplogy_groupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.tsDevInfo_groupBox);
          this.m_splitContainer.Panel2.Controls.Add(this.cmnDevInfoGroupbox);
          this.m_splitContainer.Panel2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_splitContainer_Panel2_MouseClick);
          this.m_splitContainer.Size = new System.Drawing.Size(1162, 610);
          this.m_splitContainer.SplitterDistance = 351;
          this.m_splitContainer.SplitterWidth = 5;
          this.m_splitContainer.TabIndex = 8;
          this.m_splitContainer.MouseEnter += new System.EventHandler(this.m_splitContainer_MouseEnter);
          // 
          // splitContainer4
          // 
          this.splitContainer4.BackColor = System.Drawing.Color.Silver;
          this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
          this.splitContainer4.Location = new System.Drawing.Point(0, 0);
          this.splitContainer4.Name = "splitContainer4";
          this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
          // 
          // splitContainer4.Panel1
          // 
          this.splitContainer4.Panel1.Controls.Add(this.searchPanel);
          this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
          // 
          // splitContainer4.Panel2
          // 
          this.splitContainer4.Panel2.Controls.Add(this.deviceTreeView);
          this.splitContainer4.Size = new System.Drawing.Size(351, 571);
          this.splitContainer4.SplitterDistance = 40;
          this.splitContainer4.TabIndex = 44;
          // 
          // searchPanel
          // 
          this.searchPanel.BackColor = System.Drawing.Color.WhiteSmoke;
          this.searchPanel.Controls.Add(this.searchLabel);
          this.searchPanel.Controls.Add(this.deviceListSearchTextBox);
          this.searchPanel.Controls.Add(this.clearSearchButton);
          this.searchPanel.Dock = System.Windows.Forms.DockStyle.Top;
          this.searchPanel.Location = new System.Drawing.Point(0, 0);
          this.searchPanel.Name = "searchPanel";
          this.searchPanel.Size = new System.Drawing.Size(351, 50);
          this.searchPanel.TabIndex = 43;
          // 
          // searchLabel
          // 
          this.searchLabel.AutoSize = true;
          this.searchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.searchLabel.Location = new System.Drawing.Point(0, 14);
          this.searchLabel.Name = "searchLabel";
          this.searchLabel.Size = new System.Drawing.Size(95, 13);
          this.searchLabel.TabIndex = 0;
          this.searchLabel.Text = "Search Device:";
          // 
          // deviceListSearchTextBox
          // 
          this.deviceListSearchTextBox.BackColor = System.Drawing.Color.White;
          this.deviceListSearchTextBox.Location = new System.Drawing.Point(100, 11);
          this.deviceListSearchTextBox.Name = "deviceListSearchTextBox";
          this.deviceListSearchTextBox.Size = new System.Drawing.Size(200, 20);
          this.deviceListSearchTextBox.TabIndex = 101;
          this.deviceListSearchTextBox.TextChanged += new System.EventHandler(this.deviceListSearchTextBox_TextChanged);
          // 
          // clearSearchButton
          // 
          this.clearSearchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.clearSearchButton.ForeColor = System.Drawing.Color.Red;
          this.clearSearchButton.Location = new System.Drawing.Point(300, 10);
          this.clearSearchButton.Name = "clearSearchButton";
          this.clearSearchButton.Size = new System.Drawing.Size(20, 22);
          this.clearSearchButton.TabIndex = 102;
          this.clearSearchButton.Text = "X";
          this.clearSearchButton.Click += new System.EventHandler(this.clearSearchButton_Click);
          // 
          // deviceTreeView
          // 
          this.deviceTreeView.BackColor = System.Drawing.Color.WhiteSmoke;
          this.deviceTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
          this.deviceTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.deviceTreeView.Location = new System.Drawing.Point(0, 0);
          this.deviceTreeView.Name = "deviceTreeView";
          this.deviceTreeView.Size = new System.Drawing.Size(351, 282);
          this.deviceTreeView.TabIndex = 0;
          this.deviceTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.deviceTreeView_BeforeSelect);
          this.deviceTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.deviceTreeView_AfterSelect);
          this.deviceTreeView.DoubleClick += new System.EventHandler(this.deviceTreeView_DoubleClick);
          this.deviceTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.deviceTreeView_KeyUp);
          // 
          // panel3
          // 
          this.panel3.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel3.Controls.Add(this.DeviceEdit_bt);
          this.panel3.Controls.Add(this.addButton);
          this.panel3.Controls.Add(this.deletButton);
          this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel3.Location = new System.Drawing.Point(0, 571);
          this.panel3.Name = "panel3";
          this.panel3.Size = new System.Drawing.Size(351, 39);
          this.panel3.TabIndex = 3;
          // 
          // DeviceEdit_bt
          // 
          this.DeviceEdit_bt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.DeviceEdit_bt.Enabled = false;
          this.DeviceEdit_bt.Location = new System.Drawing.Point(206, 6);
          this.DeviceEdit_bt.Margin = new System.Windows.Forms.Padding(4);
          this.DeviceEdit_bt.Name = "DeviceEdit_bt";
          this.DeviceEdit_bt.Size = new System.Drawing.Size(75, 23);
          this.DeviceEdit_bt.TabIndex = 2;
          this.DeviceEdit_bt.Text = "Edit";
          this.DeviceEdit_bt.UseVisualStyleBackColor = true;
          this.DeviceEdit_bt.Click += new System.EventHandler(this.DeviceEdit_bt_Click);
          // 
          // addButton
          // 
          this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.addButton.Location = new System.Drawing.Point(14, 7);
          this.addButton.Name = "addButton";
          this.addButton.Size = new System.Drawing.Size(75, 23);
          this.addButton.TabIndex = 0;
          this.addButton.Text = "Add +";
          this.addButton.UseVisualStyleBackColor = true;
          this.addButton.Click += new System.EventHandler(this.addButton_Click);
          // 
          // deletButton
          // 
          this.deletButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.deletButton.Location = new System.Drawing.Point(106, 7);
          this.deletButton.Name = "deletButton";
          this.deletButton.Size = new System.Drawing.Size(75, 23);
          this.deletButton.TabIndex = 1;
          this.deletButton.Text = "Delete -";
          this.deletButton.UseVisualStyleBackColor = true;
          this.deletButton.Click += new System.EventHandler(this.deletButton_Click);
          // 
          // supportWdsp_groupBox
          // 
          this.supportWdsp_groupBox.AutoSize = true;
          this.supportWdsp_groupBox.Controls.Add(this.WDSPConfigButton);
          this.supportWdsp_groupBox.Controls.Add(this.supportWDSPCheckbox);
          this.supportWdsp_groupBox.Location = new System.Drawing.Point(415, 215);
          this.supportWdsp_groupBox.Name = "supportWdsp_groupBox";
          this.supportWdsp_groupBox.Padding = new System.Windows.Forms.Padding(0);
          this.supportWdsp_groupBox.Size = new System.Drawing.Size(322, 71);
          this.supportWdsp_groupBox.TabIndex = 131;
          this.supportWdsp_groupBox.TabStop = false;
          this.supportWdsp_groupBox.Text = "Support WDSP";
          // 
          // WDSPConfigButton
          // 
          this.WDSPConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.WDSPConfigButton.Location = new System.Drawing.Point(158, 20);
          this.WDSPConfigButton.Name = "WDSPConfigButton";
          this.WDSPConfigButton.Size = new System.Drawing.Size(154, 23);
          this.WDSPConfigButton.TabIndex = 171;
          this.WDSPConfigButton.Text = "WDSP Configuration";
          this.WDSPConfigButton.UseVisualStyleBackColor = true;
          this.WDSPConfigButton.Click += new System.EventHandler(this.WDSPConfigButton_Click);
          // 
          // supportWDSPCheckbox
          // 
          this.supportWDSPCheckbox.AutoSize = true;
          this.supportWDSPCheckbox.Enabled = false;
          this.supportWDSPCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.supportWDSPCheckbox.Location = new System.Drawing.Point(10, 24);
          this.supportWDSPCheckbox.Name = "supportWDSPCheckbox";
          this.supportWDSPCheckbox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
          this.supportWDSPCheckbox.Size = new System.Drawing.Size(115, 17);
          this.supportWDSPCheckbox.TabIndex = 151;
          this.supportWDSPCheckbox.Text = ":Support WDSP";
          this.supportWDSPCheckbox.UseVisualStyleBackColor = true;
          this.supportWDSPCheckbox.CheckedChanged += new System.EventHandler(this.supportWDSPCheckbox_CheckedChanged);
          // 
          // supportListen_groupBox
          // 
          this.supportListen_groupBox.AutoSize = true;
          this.supportListen_groupBox.Controls.Add(this.highPwrListenCheckBox);
          this.supportListen_groupBox.Location = new System.Drawing.Point(16, 215);
          this.supportListen_groupBox.Name = "supportListen_groupBox";
          this.supportListen_groupBox.Padding = new System.Windows.Forms.Padding(0);
          this.supportListen_groupBox.Size = new System.Drawing.Size(393, 67);
          this.supportListen_groupBox.TabIndex = 130;
          this.supportListen_groupBox.TabStop = false;
          this.supportListen_groupBox.Text = "Support Listen";
          // 
          // highPwrListenCheckBox
          // 
          this.highPwrListenCheckBox.AutoSize = true;
          this.highPwrListenCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.highPwrListenCheckBox.Enabled = false;
          this.highPwrListenCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
          this.highPwrListenCheckBox.Location = new System.Drawing.Point(15, 23);
          this.highPwrListenCheckBox.Margin = new System.Windows.Forms.Padding(0);
          this.highPwrListenCheckBox.Name = "highPwrListenCheckBox";
          this.highPwrListenCheckBox.Size = new System.Drawing.Size(133, 17);
          this.highPwrListenCheckBox.TabIndex = 117;
          this.highPwrListenCheckBox.Text = "High Power Listen:";
          this.highPwrListenCheckBox.UseVisualStyleBackColor = true;
          this.highPwrListenCheckBox.CheckedChanged += new System.EventHandler(this.highPwrListenCheckBox_CheckedChanged);
          // 
          // avSyncDelay_groupBox
          // 
          this.avSyncDelay_groupBox.AutoSize = true;
          this.avSyncDelay_groupBox.Location = new System.Drawing.Point(22, 795);
          this.avSyncDelay_groupBox.Name = "avSyncDelay_groupBox";
          this.avSyncDelay_groupBox.Size = new System.Drawing.Size(650, 58);
          this.avSyncDelay_groupBox.TabIndex = 149;
          this.avSyncDelay_groupBox.TabStop = false;
          this.avSyncDelay_groupBox.Text = "AV Sync Delay";
          // 
          // isAANCDevCheckBox
          // 
          this.isAANCDevCheckBox.AutoSize = true;
          this.isAANCDevCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isAANCDevCheckBox.Enabled = false;
          this.isAANCDevCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.isAANCDevCheckBox.Location = new System.Drawing.Point(26, 711);
          this.isAANCDevCheckBox.Name = "isAANCDevCheckBox";
          this.isAANCDevCheckBox.Size = new System.Drawing.Size(171, 17);
          this.isAANCDevCheckBox.TabIndex = 148;
          this.isAANCDevCheckBox.Text = "Is Adaptive ANC Device: ";
          this.isAANCDevCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isAANCDevCheckBox.UseVisualStyleBackColor = true;
          this.isAANCDevCheckBox.CheckedChanged += new System.EventHandler(this.isAANCDevCheckBox_CheckedChanged);
          // 
          // spkrFeedbackCheckBox
          // 
          this.spkrFeedbackCheckBox.AutoSize = true;
          this.spkrFeedbackCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.spkrFeedbackCheckBox.Enabled = false;
          this.spkrFeedbackCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
          this.spkrFeedbackCheckBox.Location = new System.Drawing.Point(31, 312);
          this.spkrFeedbackCheckBox.Name = "spkrFeedbackCheckBox";
          this.spkrFeedbackCheckBox.Size = new System.Drawing.Size(150, 17);
          this.spkrFeedbackCheckBox.TabIndex = 141;
          this.spkrFeedbackCheckBox.Text = "Support Spkr Prot FB:";
          this.spkrFeedbackCheckBox.UseVisualStyleBackColor = true;
          this.spkrFeedbackCheckBox.CheckedChanged += new System.EventHandler(this.spkrFeedbackCheckBox_CheckedChanged);
          // 
          // lowPwrListenCheckBox
          // 
          this.lowPwrListenCheckBox.AutoSize = true;
          this.lowPwrListenCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.lowPwrListenCheckBox.Enabled = false;
          this.lowPwrListenCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
          this.lowPwrListenCheckBox.Location = new System.Drawing.Point(31, 284);
          this.lowPwrListenCheckBox.Name = "lowPwrListenCheckBox";
          this.lowPwrListenCheckBox.Size = new System.Drawing.Size(112, 17);
          this.lowPwrListenCheckBox.TabIndex = 140;
          this.lowPwrListenCheckBox.Text = "Support Listen:";
          this.lowPwrListenCheckBox.UseVisualStyleBackColor = true;
          this.lowPwrListenCheckBox.CheckedChanged += new System.EventHandler(this.lowPwrListenCheckBox_CheckedChanged);
          // 
          // isANCDevCheckBox
          // 
          this.isANCDevCheckBox.AutoSize = true;
          this.isANCDevCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isANCDevCheckBox.Enabled = false;
          this.isANCDevCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.isANCDevCheckBox.Location = new System.Drawing.Point(26, 678);
          this.isANCDevCheckBox.Name = "isANCDevCheckBox";
          this.isANCDevCheckBox.Size = new System.Drawing.Size(117, 17);
          this.isANCDevCheckBox.TabIndex = 147;
          this.isANCDevCheckBox.Text = "Is ANC Device: ";
          this.isANCDevCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isANCDevCheckBox.UseVisualStyleBackColor = true;
          this.isANCDevCheckBox.CheckedChanged += new System.EventHandler(this.isANCDevCheckBox_CheckedChanged);
          // 
          // isInvFirTestDevCheckBox
          // 
          this.isInvFirTestDevCheckBox.AutoSize = true;
          this.isInvFirTestDevCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isInvFirTestDevCheckBox.Enabled = false;
          this.isInvFirTestDevCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.isInvFirTestDevCheckBox.Location = new System.Drawing.Point(22, 756);
          this.isInvFirTestDevCheckBox.Name = "isInvFirTestDevCheckBox";
          this.isInvFirTestDevCheckBox.Size = new System.Drawing.Size(187, 17);
          this.isInvFirTestDevCheckBox.TabIndex = 151;
          this.isInvFirTestDevCheckBox.Text = "Is Test Device: ";
          this.isInvFirTestDevCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isInvFirTestDevCheckBox.UseVisualStyleBackColor = true;
          this.isInvFirTestDevCheckBox.CheckedChanged += new System.EventHandler(this.isInvFirTestDevCheckBox_CheckedChanged);
          // 
          // devCategoryComboBox
          // 
          this.devCategoryComboBox.BackColor = System.Drawing.Color.White;
          this.devCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.devCategoryComboBox.Enabled = false;
          this.devCategoryComboBox.FormattingEnabled = true;
          this.devCategoryComboBox.Location = new System.Drawing.Point(180, 21);
          this.devCategoryComboBox.Name = "devCategoryComboBox";
          this.devCategoryComboBox.Size = new System.Drawing.Size(343, 21);
          this.devCategoryComboBox.TabIndex = 100;
          // 
          // label_devCategoryID
          // 
          this.label_devCategoryID.AutoSize = true;
          this.label_devCategoryID.Location = new System.Drawing.Point(530, 24);
          this.label_devCategoryID.Name = "label_devCategoryID";
          this.label_devCategoryID.Size = new System.Drawing.Size(18, 13);
          this.label_devCategoryID.TabIndex = 108;
          this.label_devCategoryID.Text = "ID";
          // 
          // label8
          // 
          this.label8.AutoSize = true;
          this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label8.Location = new System.Drawing.Point(20, 24);
          this.label8.Name = "label8";
          this.label8.Size = new System.Drawing.Size(109, 13);
          this.label8.TabIndex = 106;
          this.label8.Text = "Device Category: ";
          // 
          // channelTypeGroupBox
          // 
          this.channelTypeGroupBox.AutoSize = true;
          this.channelTypeGroupBox.Location = new System.Drawing.Point(22, 859);
          this.channelTypeGroupBox.Name = "channelTypeGroupBox";
          this.channelTypeGroupBox.Size = new System.Drawing.Size(673, 271);
          this.channelTypeGroupBox.TabIndex = 170;
          this.channelTypeGroupBox.TabStop = false;
          this.channelTypeGroupBox.Text = "Channel Type Infomation";
          this.channelTypeGroupBox.Visible = false;
          // 
          // topoplogy_groupBox
          // 
          this.topoplogy_groupBox.AutoSize = true;
          this.topoplogy_groupBox.Controls.Add(this.audioCoppTopology_groupBox);
          this.topoplogy_groupBox.Controls.Add(this.afeTopIDLabel);
          this.topoplogy_groupBox.Controls.Add(this.afeTopComboBox);
          this.topoplogy_groupBox.Controls.Add(this.afeTopLabel);
          this.topoplogy_groupBox.Controls.Add(this.lsmTopology_groupBox);
          this.topoplogy_groupBox.Controls.Add(this.audioCoppTopology_groupBox);
          this.topoplogy_groupBox.Controls.Add(this.lsmTopIDLabel);
          this.topoplogy_groupBox.Controls.Add(this.lsmTopComboBox);
          this.topoplogy_groupBox.Controls.Add(this.lsmTopLabel);
          this.topoplogy_groupBox.Controls.Add(this.label_GatewayTopID);
          this.topoplogy_groupBox.Controls.Add(this.Gateway_top_cmbox);
          this.topoplogy_groupBox.Controls.Add(this.gatewayTopIDLabel);
          this.topoplogy_groupBox.Controls.Add(this.vocTopComboBox);
          this.topoplogy_groupBox.Controls.Add(this.voiceCOPPTopLabel);
          this.topoplogy_groupBox.Controls.Add(this.label_VocTopID);
          this.topoplogy_groupBox.Controls.Add(this.audCOPPTopIDLabel);
          this.topoplogy_groupBox.Controls.Add(this.audCOPPTopLabel);
          this.topoplogy_groupBox.Controls.Add(this.audCoppTopComboBox);
          this.topoplogy_groupBox.Location = new System.Drawing.Point(19, 346);
          this.topoplogy_groupBox.Name = "topoplogy_groupBox";
          this.topoplogy_groupBox.Size = new System.Drawing.Size(718, 404);
          this.topoplogy_groupBox.TabIndex = 142;
          this.topoplogy_groupBox.TabStop = false;
          this.topoplogy_groupBox.Text = "Topology Information";
          // 
          // label_GatewayTopID
          // 
          this.label_GatewayTopID.AutoSize = true;
          this.label_GatewayTopID.Location = new System.Drawing.Point(526, 437);
          this.label_GatewayTopID.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.label_GatewayTopID.Name = "label_GatewayTopID";
          this.label_GatewayTopID.Size = new System.Drawing.Size(18, 13);
          this.label_GatewayTopID.TabIndex = 150;
          this.label_GatewayTopID.Text = "ID";
          // 
          // Gateway_top_cmbox
          // 
          this.Gateway_top_cmbox.BackColor = System.Drawing.Color.White;
          this.Gateway_top_cmbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.Gateway_top_cmbox.FormattingEnabled = true;
          this.Gateway_top_cmbox.Location = new System.Drawing.Point(173, 434);
          this.Gateway_top_cmbox.Margin = new System.Windows.Forms.Padding(4);
          this.Gateway_top_cmbox.Name = "Gateway_top_cmbox";
          this.Gateway_top_cmbox.Size = new System.Drawing.Size(346, 21);
          this.Gateway_top_cmbox.TabIndex = 149;
          this.Gateway_top_cmbox.SelectionChangeCommitted += new System.EventHandler(this.GatewayComboBox_SelectionChangeCommitted);
          // 
          // gatewayTopIDLabel
          // 
          this.gatewayTopIDLabel.AutoSize = true;
          this.gatewayTopIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.gatewayTopIDLabel.Location = new System.Drawing.Point(14, 437);
          this.gatewayTopIDLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.gatewayTopIDLabel.Name = "gatewayTopIDLabel";
          this.gatewayTopIDLabel.Size = new System.Drawing.Size(129, 13);
          this.gatewayTopIDLabel.TabIndex = 148;
          this.gatewayTopIDLabel.Text = "Gateway TopologyID:";
          // 
          // lsmTopology_groupBox
          // 
          this.lsmTopology_groupBox.AutoSize = true;
          this.lsmTopology_groupBox.Controls.Add(this.label17);
          this.lsmTopology_groupBox.Controls.Add(this.lsmTopologyIDListPanel);
          this.lsmTopology_groupBox.Controls.Add(this.lsmTopologyCBListPanel);
          this.lsmTopology_groupBox.Controls.Add(this.lsmAppTypeListPanel);
          this.lsmTopology_groupBox.Controls.Add(this.label18);
          this.lsmTopology_groupBox.Controls.Add(this.label19);
          this.lsmTopology_groupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lsmTopology_groupBox.Location = new System.Drawing.Point(16, 232);
          this.lsmTopology_groupBox.Name = "lsmTopology_groupBox";
          this.lsmTopology_groupBox.Size = new System.Drawing.Size(638, 76);
          this.lsmTopology_groupBox.TabIndex = 145;
          this.lsmTopology_groupBox.TabStop = false;
          this.lsmTopology_groupBox.Text = "LSM TopologyID per LSM App Type";
          // 
          // label17
          // 
          this.label17.AutoSize = true;
          this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label17.Location = new System.Drawing.Point(533, 23);
          this.label17.Name = "label17";
          this.label17.Size = new System.Drawing.Size(26, 13);
          this.label17.TabIndex = 139;
          this.label17.Text = "IDs";
          // 
          // lsmTopologyIDListPanel
          // 
          this.lsmTopologyIDListPanel.AutoSize = true;
          this.lsmTopologyIDListPanel.Location = new System.Drawing.Point(530, 42);
          this.lsmTopologyIDListPanel.Name = "lsmTopologyIDListPanel";
          this.lsmTopologyIDListPanel.Size = new System.Drawing.Size(75, 10);
          this.lsmTopologyIDListPanel.TabIndex = 137;
          // 
          // lsmTopologyCBListPanel
          // 
          this.lsmTopologyCBListPanel.AutoSize = true;
          this.lsmTopologyCBListPanel.Location = new System.Drawing.Point(274, 42);
          this.lsmTopologyCBListPanel.Name = "lsmTopologyCBListPanel";
          this.lsmTopologyCBListPanel.Size = new System.Drawing.Size(250, 10);
          this.lsmTopologyCBListPanel.TabIndex = 136;
          // 
          // lsmAppTypeListPanel
          // 
          this.lsmAppTypeListPanel.AutoSize = true;
          this.lsmAppTypeListPanel.Location = new System.Drawing.Point(18, 42);
          this.lsmAppTypeListPanel.Name = "lsmAppTypeListPanel";
          this.lsmAppTypeListPanel.Size = new System.Drawing.Size(250, 10);
          this.lsmAppTypeListPanel.TabIndex = 134;
          // 
          // label18
          // 
          this.label18.AutoSize = true;
          this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label18.Location = new System.Drawing.Point(278, 23);
          this.label18.Name = "label18";
          this.label18.Size = new System.Drawing.Size(98, 13);
          this.label18.TabIndex = 121;
          this.label18.Text = "LSM Topologies";
          // 
          // label19
          // 
          this.label19.AutoSize = true;
          this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label19.Location = new System.Drawing.Point(19, 23);
          this.label19.Name = "label19";
          this.label19.Size = new System.Drawing.Size(121, 13);
          this.label19.TabIndex = 120;
          this.label19.Text = "LSM App Types (ID)";
          // 
          // audioCoppTopology_groupBox
          // 
          this.audioCoppTopology_groupBox.AutoSize = true;
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppTopologyIDLabel);
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppTopologyIDListPanel);
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppTopologyCBListPanel);
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppAppTypeListPanel);
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppTopologyLabel);
          this.audioCoppTopology_groupBox.Controls.Add(this.audCoppAppTypeLabel);
          this.audioCoppTopology_groupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.audioCoppTopology_groupBox.Location = new System.Drawing.Point(16, 84);
          this.audioCoppTopology_groupBox.Name = "audioCoppTopology_groupBox";
          this.audioCoppTopology_groupBox.Size = new System.Drawing.Size(654, 76);
          this.audioCoppTopology_groupBox.TabIndex = 144;
          this.audioCoppTopology_groupBox.TabStop = false;
          this.audioCoppTopology_groupBox.Text = "Audio COPP TopologyID per App Type";
          // 
          // audCoppTopologyIDLabel
          // 
          this.audCoppTopologyIDLabel.AutoSize = true;
          this.audCoppTopologyIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.audCoppTopologyIDLabel.Location = new System.Drawing.Point(533, 23);
          this.audCoppTopologyIDLabel.Name = "audCoppTopologyIDLabel";
          this.audCoppTopologyIDLabel.Size = new System.Drawing.Size(26, 13);
          this.audCoppTopologyIDLabel.TabIndex = 139;
          this.audCoppTopologyIDLabel.Text = "IDs";
          // 
          // audCoppTopologyIDListPanel
          // 
          this.audCoppTopologyIDListPanel.AutoSize = true;
          this.audCoppTopologyIDListPanel.Location = new System.Drawing.Point(530, 42);
          this.audCoppTopologyIDListPanel.Name = "audCoppTopologyIDListPanel";
          this.audCoppTopologyIDListPanel.Size = new System.Drawing.Size(75, 10);
          this.audCoppTopologyIDListPanel.TabIndex = 137;
          // 
          // audCoppTopologyCBListPanel
          // 
          this.audCoppTopologyCBListPanel.AutoSize = true;
          this.audCoppTopologyCBListPanel.Location = new System.Drawing.Point(274, 42);
          this.audCoppTopologyCBListPanel.Name = "audCoppTopologyCBListPanel";
          this.audCoppTopologyCBListPanel.Size = new System.Drawing.Size(250, 10);
          this.audCoppTopologyCBListPanel.TabIndex = 136;
          // 
          // audCoppAppTypeListPanel
          // 
          this.audCoppAppTypeListPanel.AutoSize = true;
          this.audCoppAppTypeListPanel.Location = new System.Drawing.Point(18, 42);
          this.audCoppAppTypeListPanel.Name = "audCoppAppTypeListPanel";
          this.audCoppAppTypeListPanel.Size = new System.Drawing.Size(250, 10);
          this.audCoppAppTypeListPanel.TabIndex = 134;
          // 
          // audCoppTopologyLabel
          // 
          this.audCoppTopologyLabel.AutoSize = true;
          this.audCoppTopologyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.audCoppTopologyLabel.Location = new System.Drawing.Point(278, 23);
          this.audCoppTopologyLabel.Name = "audCoppTopologyLabel";
          this.audCoppTopologyLabel.Size = new System.Drawing.Size(106, 13);
          this.audCoppTopologyLabel.TabIndex = 121;
          this.audCoppTopologyLabel.Text = "COPP Topologies";
          // 
          // audCoppAppTypeLabel
          // 
          this.audCoppAppTypeLabel.AutoSize = true;
          this.audCoppAppTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.audCoppAppTypeLabel.Location = new System.Drawing.Point(19, 23);
          this.audCoppAppTypeLabel.Name = "audCoppAppTypeLabel";
          this.audCoppAppTypeLabel.Size = new System.Drawing.Size(92, 13);
          this.audCoppAppTypeLabel.TabIndex = 120;
          this.audCoppAppTypeLabel.Text = "App Types (ID)";
          // 
          // lsmTopIDLabel
          // 
          this.lsmTopIDLabel.AutoSize = true;
          this.lsmTopIDLabel.Enabled = false;
          this.lsmTopIDLabel.Location = new System.Drawing.Point(525, 197);
          this.lsmTopIDLabel.Name = "lsmTopIDLabel";
          this.lsmTopIDLabel.Size = new System.Drawing.Size(18, 13);
          this.lsmTopIDLabel.TabIndex = 114;
          this.lsmTopIDLabel.Text = "ID";
          // 
          // lsmTopComboBox
          // 
          this.lsmTopComboBox.BackColor = System.Drawing.Color.White;
          this.lsmTopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.lsmTopComboBox.Enabled = false;
          this.lsmTopComboBox.FormattingEnabled = true;
          this.lsmTopComboBox.Location = new System.Drawing.Point(176, 193);
          this.lsmTopComboBox.Name = "lsmTopComboBox";
          this.lsmTopComboBox.Size = new System.Drawing.Size(343, 21);
          this.lsmTopComboBox.TabIndex = 146;
          this.lsmTopComboBox.SelectionChangeCommitted += new System.EventHandler(this.lsmTopComboBox_SelectionChangeCommitted);
          // 
          // lsmTopLabel
          // 
          this.lsmTopLabel.AutoSize = true;
          this.lsmTopLabel.Enabled = false;
          this.lsmTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lsmTopLabel.Location = new System.Drawing.Point(14, 193);
          this.lsmTopLabel.Name = "lsmTopLabel";
          this.lsmTopLabel.Size = new System.Drawing.Size(105, 13);
          this.lsmTopLabel.TabIndex = 112;
          this.lsmTopLabel.Text = "LSM TopologyID:";
          // 
          // afeTopIDLabel
          // 
          this.afeTopIDLabel.AutoSize = true;
          this.afeTopIDLabel.Location = new System.Drawing.Point(525, 167);
          this.afeTopIDLabel.Name = "afeTopIDLabel";
          this.afeTopIDLabel.Size = new System.Drawing.Size(18, 13);
          this.afeTopIDLabel.TabIndex = 111;
          this.afeTopIDLabel.Text = "ID";
          // 
          // afeTopComboBox
          // 
          this.afeTopComboBox.BackColor = System.Drawing.Color.White;
          this.afeTopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.afeTopComboBox.FormattingEnabled = true;
          this.afeTopComboBox.Location = new System.Drawing.Point(176, 165);
          this.afeTopComboBox.Name = "afeTopComboBox";
          this.afeTopComboBox.Size = new System.Drawing.Size(343, 21);
          this.afeTopComboBox.TabIndex = 145;
          this.afeTopComboBox.SelectionChangeCommitted += new System.EventHandler(this.afeTopComboBox_SelectionChangeCommitted);
          // 
          // afeTopLabel
          // 
          this.afeTopLabel.AutoSize = true;
          this.afeTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.afeTopLabel.Location = new System.Drawing.Point(14, 167);
          this.afeTopLabel.Name = "afeTopLabel";
          this.afeTopLabel.Size = new System.Drawing.Size(103, 13);
          this.afeTopLabel.TabIndex = 109;
          this.afeTopLabel.Text = "AFE TopologyID:";
          // 
          // vocTopComboBox
          // 
          this.vocTopComboBox.BackColor = System.Drawing.Color.White;
          this.vocTopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.vocTopComboBox.FormattingEnabled = true;
          this.vocTopComboBox.Location = new System.Drawing.Point(176, 28);
          this.vocTopComboBox.Name = "vocTopComboBox";
          this.vocTopComboBox.Size = new System.Drawing.Size(343, 21);
          this.vocTopComboBox.TabIndex = 142;
          this.vocTopComboBox.SelectionChangeCommitted += new System.EventHandler(this.vocTopComboBox_SelectionChangeCommitted);
          // 
          // voiceCOPPTopLabel
          // 
          this.voiceCOPPTopLabel.AutoSize = true;
          this.voiceCOPPTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.voiceCOPPTopLabel.Location = new System.Drawing.Point(14, 31);
          this.voiceCOPPTopLabel.Name = "voiceCOPPTopLabel";
          this.voiceCOPPTopLabel.Size = new System.Drawing.Size(149, 13);
          this.voiceCOPPTopLabel.TabIndex = 1;
          this.voiceCOPPTopLabel.Text = "Voice COPP TopologyID:";
          // 
          // label_VocTopID
          // 
          this.label_VocTopID.AutoSize = true;
          this.label_VocTopID.Location = new System.Drawing.Point(525, 31);
          this.label_VocTopID.Name = "label_VocTopID";
          this.label_VocTopID.Size = new System.Drawing.Size(18, 13);
          this.label_VocTopID.TabIndex = 93;
          this.label_VocTopID.Text = "ID";
          // 
          // audCOPPTopIDLabel
          // 
          this.audCOPPTopIDLabel.AutoSize = true;
          this.audCOPPTopIDLabel.Location = new System.Drawing.Point(525, 59);
          this.audCOPPTopIDLabel.Name = "audCOPPTopIDLabel";
          this.audCOPPTopIDLabel.Size = new System.Drawing.Size(18, 13);
          this.audCOPPTopIDLabel.TabIndex = 100;
          this.audCOPPTopIDLabel.Text = "ID";
          // 
          // audCOPPTopLabel
          // 
          this.audCOPPTopLabel.AutoSize = true;
          this.audCOPPTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.audCOPPTopLabel.Location = new System.Drawing.Point(14, 59);
          this.audCOPPTopLabel.Name = "audCOPPTopLabel";
          this.audCOPPTopLabel.Size = new System.Drawing.Size(153, 13);
          this.audCOPPTopLabel.TabIndex = 98;
          this.audCOPPTopLabel.Text = "Audio COPP TopologyID: ";
          // 
          // audCoppTopComboBox
          // 
          this.audCoppTopComboBox.BackColor = System.Drawing.Color.White;
          this.audCoppTopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.audCoppTopComboBox.FormattingEnabled = true;
          this.audCoppTopComboBox.Location = new System.Drawing.Point(176, 56);
          this.audCoppTopComboBox.Name = "audCoppTopComboBox";
          this.audCoppTopComboBox.Size = new System.Drawing.Size(343, 21);
          this.audCoppTopComboBox.TabIndex = 143;
          this.audCoppTopComboBox.SelectionChangeCommitted += new System.EventHandler(this.audCoppTopComboBox_SelectionChangeCommitted);
          // 
          // tsDevInfo_groupBox
          // 
          this.tsDevInfo_groupBox.AutoSize = true;
          this.tsDevInfo_groupBox.Location = new System.Drawing.Point(16, 153);
          this.tsDevInfo_groupBox.Name = "tsDevInfo_groupBox";
          this.tsDevInfo_groupBox.Size = new System.Drawing.Size(653, 44);
          this.tsDevInfo_groupBox.TabIndex = 105;
          this.tsDevInfo_groupBox.TabStop = false;
          this.tsDevInfo_groupBox.Text = "Target Specific Information";
          // 
          // cmnDevInfoGroupbox
          // 
          this.cmnDevInfoGroupbox.Controls.Add(this.GroupEditBttn);
          this.cmnDevInfoGroupbox.Controls.Add(this.isGrpDevChckBx);
          this.cmnDevInfoGroupbox.Controls.Add(this.devTypeComboBox);
          this.cmnDevInfoGroupbox.Controls.Add(this.label1);
          this.cmnDevInfoGroupbox.Controls.Add(this.devIDTextBox);
          this.cmnDevInfoGroupbox.Controls.Add(this.hexRadioButton);
          this.cmnDevInfoGroupbox.Controls.Add(this.decRadioButton);
          this.cmnDevInfoGroupbox.Controls.Add(this.label5);
          this.cmnDevInfoGroupbox.Controls.Add(this.Label_devTypeID);
          this.cmnDevInfoGroupbox.Location = new System.Drawing.Point(16, 57);
          this.cmnDevInfoGroupbox.Name = "cmnDevInfoGroupbox";
          this.cmnDevInfoGroupbox.Size = new System.Drawing.Size(770, 80);
          this.cmnDevInfoGroupbox.TabIndex = 101;
          this.cmnDevInfoGroupbox.TabStop = false;
          this.cmnDevInfoGroupbox.Text = "Common Device Information";
          // 
          // GroupEditBttn
          // 
          this.GroupEditBttn.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.GroupEditBttn.Location = new System.Drawing.Point(734, 42);
          this.GroupEditBttn.Name = "GroupEditBttn";
          this.GroupEditBttn.Size = new System.Drawing.Size(31, 24);
          this.GroupEditBttn.TabIndex = 150;
          this.GroupEditBttn.Text = ">";
          this.GroupEditBttn.UseVisualStyleBackColor = true;
          this.GroupEditBttn.Visible = false;
          this.GroupEditBttn.Click += new System.EventHandler(this.GroupEditBttn_Click);
          // 
          // isGrpDevChckBx
          // 
          this.isGrpDevChckBx.AutoSize = true;
          this.isGrpDevChckBx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.isGrpDevChckBx.Location = new System.Drawing.Point(617, 47);
          this.isGrpDevChckBx.Margin = new System.Windows.Forms.Padding(4);
          this.isGrpDevChckBx.Name = "isGrpDevChckBx";
          this.isGrpDevChckBx.Size = new System.Drawing.Size(118, 17);
          this.isGrpDevChckBx.TabIndex = 149;
          this.isGrpDevChckBx.Text = "Is Group Device";
          this.isGrpDevChckBx.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
          this.isGrpDevChckBx.UseVisualStyleBackColor = true;
          this.isGrpDevChckBx.Visible = false;
          this.isGrpDevChckBx.MouseClick += new System.Windows.Forms.MouseEventHandler(this.isGrpDevChckBx_CheckedChanged);
          // 
          // devTypeComboBox
          // 
          this.devTypeComboBox.BackColor = System.Drawing.Color.White;
          this.devTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.devTypeComboBox.FormattingEnabled = true;
          this.devTypeComboBox.Location = new System.Drawing.Point(176, 45);
          this.devTypeComboBox.Name = "devTypeComboBox";
          this.devTypeComboBox.Size = new System.Drawing.Size(343, 21);
          this.devTypeComboBox.TabIndex = 104;
          this.devTypeComboBox.SelectionChangeCommitted += new System.EventHandler(this.devTypeComboBox_SelectionChangeCommitted);
          // 
          // label1
          // 
          this.label1.AutoSize = true;
          this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label1.Location = new System.Drawing.Point(16, 22);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(72, 13);
          this.label1.TabIndex = 0;
          this.label1.Text = "Device ID: ";
          // 
          // devIDTextBox
          // 
          this.devIDTextBox.BackColor = System.Drawing.Color.White;
          this.devIDTextBox.Location = new System.Drawing.Point(176, 18);
          this.devIDTextBox.Name = "devIDTextBox";
          this.devIDTextBox.ReadOnly = true;
          this.devIDTextBox.Size = new System.Drawing.Size(198, 20);
          this.devIDTextBox.TabIndex = 101;
          this.devIDTextBox.TextChanged += new System.EventHandler(this.devIDTextBox_TextChanged);
          this.devIDTextBox.Leave += new System.EventHandler(this.devIDTextBox_Leave);
          // 
          // hexRadioButton
          // 
          this.hexRadioButton.AutoSize = true;
          this.hexRadioButton.Checked = true;
          this.hexRadioButton.Location = new System.Drawing.Point(399, 20);
          this.hexRadioButton.Name = "hexRadioButton";
          this.hexRadioButton.Size = new System.Drawing.Size(44, 17);
          this.hexRadioButton.TabIndex = 102;
          this.hexRadioButton.TabStop = true;
          this.hexRadioButton.Text = "Hex";
          this.hexRadioButton.UseVisualStyleBackColor = true;
          // 
          // decRadioButton
          // 
          this.decRadioButton.AutoSize = true;
          this.decRadioButton.Location = new System.Drawing.Point(453, 20);
          this.decRadioButton.Name = "decRadioButton";
          this.decRadioButton.Size = new System.Drawing.Size(45, 17);
          this.decRadioButton.TabIndex = 103;
          this.decRadioButton.Text = "Dec";
          this.decRadioButton.UseVisualStyleBackColor = true;
          this.decRadioButton.CheckedChanged += new System.EventHandler(this.decRadioButton_CheckedChanged);
          // 
          // label5
          // 
          this.label5.AutoSize = true;
          this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label5.Location = new System.Drawing.Point(16, 48);
          this.label5.Name = "label5";
          this.label5.Size = new System.Drawing.Size(87, 13);
          this.label5.TabIndex = 12;
          this.label5.Text = "Device Type: ";
          // 
          // Label_devTypeID
          // 
          this.Label_devTypeID.AutoSize = true;
          this.Label_devTypeID.Location = new System.Drawing.Point(525, 48);
          this.Label_devTypeID.Name = "Label_devTypeID";
          this.Label_devTypeID.Size = new System.Drawing.Size(18, 13);
          this.Label_devTypeID.TabIndex = 84;
          this.Label_devTypeID.Text = "ID";
          // 
          // tabPage2
          // 
          this.tabPage2.Controls.Add(this.panel4);
          this.tabPage2.Location = new System.Drawing.Point(4, 22);
          this.tabPage2.Name = "tabPage2";
          this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage2.Size = new System.Drawing.Size(1168, 616);
          this.tabPage2.TabIndex = 1;
          this.tabPage2.Text = "DevicePair Designer";
          this.tabPage2.UseVisualStyleBackColor = true;
          // 
          // panel4
          // 
          this.panel4.Controls.Add(this.devPairSplitContainer);
          this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel4.Location = new System.Drawing.Point(3, 3);
          this.panel4.Name = "panel4";
          this.panel4.Size = new System.Drawing.Size(1162, 610);
          this.panel4.TabIndex = 0;
          // 
          // devPairSplitContainer
          // 
          this.devPairSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.devPairSplitContainer.Location = new System.Drawing.Point(0, 0);
          this.devPairSplitContainer.Name = "devPairSplitContainer";
          // 
          // devPairSplitContainer.Panel1
          // 
          this.devPairSplitContainer.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.devPairSplitContainer.Panel1.Controls.Add(this.m_groupBoxDevVocFSID);
          this.devPairSplitContainer.Panel1.Controls.Add(this.addDevPairButton);
          this.devPairSplitContainer.Panel1.Controls.Add(this.rxDevComboBox);
          this.devPairSplitContainer.Panel1.Controls.Add(this.txDevComboBox);
          this.devPairSplitContainer.Panel1.Controls.Add(this.label11);
          this.devPairSplitContainer.Panel1.Controls.Add(this.label20);
          // 
          // devPairSplitContainer.Panel2
          // 
          this.devPairSplitContainer.Panel2.Controls.Add(this.devPairTreeView);
          this.devPairSplitContainer.Panel2.Controls.Add(this.panel5);
          this.devPairSplitContainer.Size = new System.Drawing.Size(1162, 610);
          this.devPairSplitContainer.SplitterDistance = 584;
          this.devPairSplitContainer.SplitterWidth = 8;
          this.devPairSplitContainer.TabIndex = 6;
          // 
          // m_groupBoxDevVocFSID
          // 
          this.m_groupBoxDevVocFSID.Controls.Add(this.m_panelVocFsidList);
          this.m_groupBoxDevVocFSID.Location = new System.Drawing.Point(41, 289);
          this.m_groupBoxDevVocFSID.Name = "m_groupBoxDevVocFSID";
          this.m_groupBoxDevVocFSID.Size = new System.Drawing.Size(369, 171);
          this.m_groupBoxDevVocFSID.TabIndex = 22;
          this.m_groupBoxDevVocFSID.TabStop = false;
          this.m_groupBoxDevVocFSID.Text = "Configure FSID for Selected Device Pair";
          // 
          // m_panelVocFsidList
          // 
          this.m_panelVocFsidList.AutoScroll = true;
          this.m_panelVocFsidList.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_panelVocFsidList.Location = new System.Drawing.Point(3, 16);
          this.m_panelVocFsidList.Name = "m_panelVocFsidList";
          this.m_panelVocFsidList.Size = new System.Drawing.Size(363, 152);
          this.m_panelVocFsidList.TabIndex = 0;
          this.m_panelVocFsidList.MouseEnter += new System.EventHandler(this.m_panelVocFsidList_MouseEnter);
          // 
          // addDevPairButton
          // 
          this.addDevPairButton.Location = new System.Drawing.Point(352, 185);
          this.addDevPairButton.Name = "addDevPairButton";
          this.addDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.addDevPairButton.TabIndex = 21;
          this.addDevPairButton.Text = "Add -- >";
          this.addDevPairButton.UseVisualStyleBackColor = true;
          this.addDevPairButton.Click += new System.EventHandler(this.addDevPairButton_Click);
          // 
          // rxDevComboBox
          // 
          this.rxDevComboBox.FormattingEnabled = true;
          this.rxDevComboBox.Location = new System.Drawing.Point(41, 137);
          this.rxDevComboBox.Name = "rxDevComboBox";
          this.rxDevComboBox.Size = new System.Drawing.Size(386, 21);
          this.rxDevComboBox.TabIndex = 20;
          // 
          // txDevComboBox
          // 
          this.txDevComboBox.FormattingEnabled = true;
          this.txDevComboBox.Location = new System.Drawing.Point(41, 54);
          this.txDevComboBox.Name = "txDevComboBox";
          this.txDevComboBox.Size = new System.Drawing.Size(386, 21);
          this.txDevComboBox.TabIndex = 19;
          // 
          // label11
          // 
          this.label11.AutoSize = true;
          this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label11.Location = new System.Drawing.Point(10, 107);
          this.label11.Name = "label11";
          this.label11.Size = new System.Drawing.Size(89, 16);
          this.label11.TabIndex = 18;
          this.label11.Text = "RX Device: ";
          // 
          // label20
          // 
          this.label20.AutoSize = true;
          this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label20.Location = new System.Drawing.Point(10, 24);
          this.label20.Name = "label20";
          this.label20.Size = new System.Drawing.Size(88, 16);
          this.label20.TabIndex = 16;
          this.label20.Text = "TX Device: ";
          // 
          // devPairTreeView
          // 
          this.devPairTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.devPairTreeView.Location = new System.Drawing.Point(0, 0);
          this.devPairTreeView.Name = "devPairTreeView";
          this.devPairTreeView.Size = new System.Drawing.Size(570, 571);
          this.devPairTreeView.TabIndex = 0;
          this.devPairTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.devPairTreeView_AfterSelect);
          this.devPairTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.devPairTreeView_KeyUp);
          // 
          // panel5
          // 
          this.panel5.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel5.Controls.Add(this.delDevPairButton);
          this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel5.Location = new System.Drawing.Point(0, 571);
          this.panel5.Name = "panel5";
          this.panel5.Size = new System.Drawing.Size(570, 39);
          this.panel5.TabIndex = 4;
          // 
          // delDevPairButton
          // 
          this.delDevPairButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.delDevPairButton.Enabled = false;
          this.delDevPairButton.Location = new System.Drawing.Point(210, 8);
          this.delDevPairButton.Name = "delDevPairButton";
          this.delDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.delDevPairButton.TabIndex = 0;
          this.delDevPairButton.Text = "Delete -";
          this.delDevPairButton.UseVisualStyleBackColor = true;
          this.delDevPairButton.Click += new System.EventHandler(this.delDevPairButton_Click);
          // 
          // tabPage3
          // 
          this.tabPage3.Controls.Add(this.panel14);
          this.tabPage3.Location = new System.Drawing.Point(4, 22);
          this.tabPage3.Name = "tabPage3";
          this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage3.Size = new System.Drawing.Size(1168, 616);
          this.tabPage3.TabIndex = 4;
          this.tabPage3.Text = "ANCDevicePair Designer";
          this.tabPage3.UseVisualStyleBackColor = true;
          // 
          // panel14
          // 
          this.panel14.Controls.Add(this.ANCDevPairSplitContainer);
          this.panel14.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel14.Location = new System.Drawing.Point(3, 3);
          this.panel14.Name = "panel14";
          this.panel14.Size = new System.Drawing.Size(1162, 610);
          this.panel14.TabIndex = 0;
          // 
          // ANCDevPairSplitContainer
          // 
          this.ANCDevPairSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.ANCDevPairSplitContainer.Location = new System.Drawing.Point(0, 0);
          this.ANCDevPairSplitContainer.Name = "ANCDevPairSplitContainer";
          // 
          // ANCDevPairSplitContainer.Panel1
          // 
          this.ANCDevPairSplitContainer.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.ANCDevPairSplitContainer.Panel1.Controls.Add(this.label40);
          this.ANCDevPairSplitContainer.Panel1.Controls.Add(this.txANCDevComboBox);
          this.ANCDevPairSplitContainer.Panel1.Controls.Add(this.rxANCDevComboBox);
          this.ANCDevPairSplitContainer.Panel1.Controls.Add(this.label41);
          this.ANCDevPairSplitContainer.Panel1.Controls.Add(this.addANCDevPairButton);
          // 
          // ANCDevPairSplitContainer.Panel2
          // 
          this.ANCDevPairSplitContainer.Panel2.Controls.Add(this.ANCDevPairTreeView);
          this.ANCDevPairSplitContainer.Panel2.Controls.Add(this.panel15);
          this.ANCDevPairSplitContainer.Size = new System.Drawing.Size(1162, 610);
          this.ANCDevPairSplitContainer.SplitterDistance = 541;
          this.ANCDevPairSplitContainer.SplitterWidth = 8;
          this.ANCDevPairSplitContainer.TabIndex = 6;
          // 
          // label40
          // 
          this.label40.AutoSize = true;
          this.label40.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label40.Location = new System.Drawing.Point(10, 107);
          this.label40.Name = "label40";
          this.label40.Size = new System.Drawing.Size(124, 16);
          this.label40.TabIndex = 18;
          this.label40.Text = "RX ANC Device: ";
          // 
          // txANCDevComboBox
          // 
          this.txANCDevComboBox.FormattingEnabled = true;
          this.txANCDevComboBox.Location = new System.Drawing.Point(113, 50);
          this.txANCDevComboBox.Name = "txANCDevComboBox";
          this.txANCDevComboBox.Size = new System.Drawing.Size(330, 21);
          this.txANCDevComboBox.TabIndex = 0;
          // 
          // rxANCDevComboBox
          // 
          this.rxANCDevComboBox.FormattingEnabled = true;
          this.rxANCDevComboBox.Location = new System.Drawing.Point(113, 133);
          this.rxANCDevComboBox.Name = "rxANCDevComboBox";
          this.rxANCDevComboBox.Size = new System.Drawing.Size(330, 21);
          this.rxANCDevComboBox.TabIndex = 1;
          // 
          // label41
          // 
          this.label41.AutoSize = true;
          this.label41.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label41.Location = new System.Drawing.Point(10, 24);
          this.label41.Name = "label41";
          this.label41.Size = new System.Drawing.Size(123, 16);
          this.label41.TabIndex = 16;
          this.label41.Text = "TX ANC Device: ";
          // 
          // addANCDevPairButton
          // 
          this.addANCDevPairButton.Location = new System.Drawing.Point(368, 205);
          this.addANCDevPairButton.Name = "addANCDevPairButton";
          this.addANCDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.addANCDevPairButton.TabIndex = 2;
          this.addANCDevPairButton.Text = "Add -- >";
          this.addANCDevPairButton.UseVisualStyleBackColor = true;
          this.addANCDevPairButton.Click += new System.EventHandler(this.addANCDevPairButton_Click);
          // 
          // ANCDevPairTreeView
          // 
          this.ANCDevPairTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.ANCDevPairTreeView.Location = new System.Drawing.Point(0, 0);
          this.ANCDevPairTreeView.Name = "ANCDevPairTreeView";
          this.ANCDevPairTreeView.Size = new System.Drawing.Size(613, 571);
          this.ANCDevPairTreeView.TabIndex = 0;
          this.ANCDevPairTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ANCDevPairTreeView_AfterSelect);
          this.ANCDevPairTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ANCDevPairTreeView_KeyUp);
          // 
          // panel15
          // 
          this.panel15.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel15.Controls.Add(this.delANCDevPairButton);
          this.panel15.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel15.Location = new System.Drawing.Point(0, 571);
          this.panel15.Name = "panel15";
          this.panel15.Size = new System.Drawing.Size(613, 39);
          this.panel15.TabIndex = 4;
          // 
          // delANCDevPairButton
          // 
          this.delANCDevPairButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.delANCDevPairButton.Enabled = false;
          this.delANCDevPairButton.Location = new System.Drawing.Point(230, 8);
          this.delANCDevPairButton.Name = "delANCDevPairButton";
          this.delANCDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.delANCDevPairButton.TabIndex = 0;
          this.delANCDevPairButton.Text = "Delete -";
          this.delANCDevPairButton.UseVisualStyleBackColor = true;
          this.delANCDevPairButton.Click += new System.EventHandler(this.delANCDevPairButton_Click);
          // 
          // tabPage8
          // 
          this.tabPage8.Controls.Add(this.panel8);
          this.tabPage8.Location = new System.Drawing.Point(4, 22);
          this.tabPage8.Name = "tabPage8";
          this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage8.Size = new System.Drawing.Size(1168, 616);
          this.tabPage8.TabIndex = 8;
          this.tabPage8.Text = "AdaptiveANC DevicePair Designer";
          this.tabPage8.UseVisualStyleBackColor = true;
          // 
          // panel8
          // 
          this.panel8.Controls.Add(this.splitContainer1);
          this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel8.Location = new System.Drawing.Point(3, 3);
          this.panel8.Name = "panel8";
          this.panel8.Size = new System.Drawing.Size(1162, 610);
          this.panel8.TabIndex = 0;
          // 
          // splitContainer1
          // 
          this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
          this.splitContainer1.Location = new System.Drawing.Point(0, 0);
          this.splitContainer1.Name = "splitContainer1";
          // 
          // splitContainer1.Panel1
          // 
          this.splitContainer1.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.splitContainer1.Panel1.Controls.Add(this.label13);
          this.splitContainer1.Panel1.Controls.Add(this.txAANCDevComboBox);
          this.splitContainer1.Panel1.Controls.Add(this.rxAANCDevComboBox);
          this.splitContainer1.Panel1.Controls.Add(this.label14);
          this.splitContainer1.Panel1.Controls.Add(this.addAANCDevPairButton);
          // 
          // splitContainer1.Panel2
          // 
          this.splitContainer1.Panel2.Controls.Add(this.AANCDevPairTreeView);
          this.splitContainer1.Panel2.Controls.Add(this.panel9);
          this.splitContainer1.Size = new System.Drawing.Size(1162, 610);
          this.splitContainer1.SplitterDistance = 541;
          this.splitContainer1.SplitterWidth = 8;
          this.splitContainer1.TabIndex = 6;
          // 
          // label13
          // 
          this.label13.AutoSize = true;
          this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label13.Location = new System.Drawing.Point(10, 107);
          this.label13.Name = "label13";
          this.label13.Size = new System.Drawing.Size(134, 16);
          this.label13.TabIndex = 18;
          this.label13.Text = "RX AANC Device: ";
          // 
          // txAANCDevComboBox
          // 
          this.txAANCDevComboBox.FormattingEnabled = true;
          this.txAANCDevComboBox.Location = new System.Drawing.Point(113, 50);
          this.txAANCDevComboBox.Name = "txAANCDevComboBox";
          this.txAANCDevComboBox.Size = new System.Drawing.Size(330, 21);
          this.txAANCDevComboBox.TabIndex = 0;
          // 
          // rxAANCDevComboBox
          // 
          this.rxAANCDevComboBox.FormattingEnabled = true;
          this.rxAANCDevComboBox.Location = new System.Drawing.Point(113, 133);
          this.rxAANCDevComboBox.Name = "rxAANCDevComboBox";
          this.rxAANCDevComboBox.Size = new System.Drawing.Size(330, 21);
          this.rxAANCDevComboBox.TabIndex = 1;
          // 
          // label14
          // 
          this.label14.AutoSize = true;
          this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label14.Location = new System.Drawing.Point(10, 24);
          this.label14.Name = "label14";
          this.label14.Size = new System.Drawing.Size(133, 16);
          this.label14.TabIndex = 16;
          this.label14.Text = "TX AANC Device: ";
          // 
          // addAANCDevPairButton
          // 
          this.addAANCDevPairButton.Location = new System.Drawing.Point(368, 205);
          this.addAANCDevPairButton.Name = "addAANCDevPairButton";
          this.addAANCDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.addAANCDevPairButton.TabIndex = 2;
          this.addAANCDevPairButton.Text = "Add -- >";
          this.addAANCDevPairButton.UseVisualStyleBackColor = true;
          this.addAANCDevPairButton.Click += new System.EventHandler(this.addAANCDevPairButton_Click);
          // 
          // AANCDevPairTreeView
          // 
          this.AANCDevPairTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.AANCDevPairTreeView.Location = new System.Drawing.Point(0, 0);
          this.AANCDevPairTreeView.Name = "AANCDevPairTreeView";
          this.AANCDevPairTreeView.Size = new System.Drawing.Size(613, 571);
          this.AANCDevPairTreeView.TabIndex = 0;
          this.AANCDevPairTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AANCDevPairTreeView_AfterSelect);
          this.AANCDevPairTreeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AANCDevPairTreeView_KeyUp);
          // 
          // panel9
          // 
          this.panel9.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel9.Controls.Add(this.delAANCDevPairButton);
          this.panel9.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel9.Location = new System.Drawing.Point(0, 571);
          this.panel9.Name = "panel9";
          this.panel9.Size = new System.Drawing.Size(613, 39);
          this.panel9.TabIndex = 4;
          // 
          // delAANCDevPairButton
          // 
          this.delAANCDevPairButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.delAANCDevPairButton.Enabled = false;
          this.delAANCDevPairButton.Location = new System.Drawing.Point(230, 8);
          this.delAANCDevPairButton.Name = "delAANCDevPairButton";
          this.delAANCDevPairButton.Size = new System.Drawing.Size(75, 23);
          this.delAANCDevPairButton.TabIndex = 0;
          this.delAANCDevPairButton.Text = "Delete -";
          this.delAANCDevPairButton.UseVisualStyleBackColor = true;
          this.delAANCDevPairButton.Click += new System.EventHandler(this.delAANCDevPairButton_Click);
          // 
          // tabPage5
          // 
          this.tabPage5.Controls.Add(this.panel_ARP);
          this.tabPage5.Location = new System.Drawing.Point(4, 22);
          this.tabPage5.Name = "tabPage5";
          this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage5.Size = new System.Drawing.Size(1168, 616);
          this.tabPage5.TabIndex = 5;
          this.tabPage5.Text = "Audio EC DevicePair Designer";
          this.tabPage5.UseVisualStyleBackColor = true;
          // 
          // panel_ARP
          // 
          this.panel_ARP.Controls.Add(this.RecECDevPairSplitContainer);
          this.panel_ARP.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel_ARP.Location = new System.Drawing.Point(3, 3);
          this.panel_ARP.Name = "panel_ARP";
          this.panel_ARP.Size = new System.Drawing.Size(1162, 610);
          this.panel_ARP.TabIndex = 0;
          // 
          // RecECDevPairSplitContainer
          // 
          this.RecECDevPairSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.RecECDevPairSplitContainer.Location = new System.Drawing.Point(0, 0);
          this.RecECDevPairSplitContainer.Name = "RecECDevPairSplitContainer";
          // 
          // RecECDevPairSplitContainer.Panel1
          // 
          this.RecECDevPairSplitContainer.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.RecECDevPairSplitContainer.Panel1.Controls.Add(this.label3);
          this.RecECDevPairSplitContainer.Panel1.Controls.Add(this.txRecComboBox);
          this.RecECDevPairSplitContainer.Panel1.Controls.Add(this.rxRecComboBox);
          this.RecECDevPairSplitContainer.Panel1.Controls.Add(this.label4);
          this.RecECDevPairSplitContainer.Panel1.Controls.Add(this.AudECDevPairAddButton);
          // 
          // RecECDevPairSplitContainer.Panel2
          // 
          this.RecECDevPairSplitContainer.Panel2.Controls.Add(this.AudioECDevicePairList);
          this.RecECDevPairSplitContainer.Panel2.Controls.Add(this.panel6);
          this.RecECDevPairSplitContainer.Size = new System.Drawing.Size(1162, 610);
          this.RecECDevPairSplitContainer.SplitterDistance = 541;
          this.RecECDevPairSplitContainer.SplitterWidth = 8;
          this.RecECDevPairSplitContainer.TabIndex = 6;
          // 
          // label3
          // 
          this.label3.AutoSize = true;
          this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label3.Location = new System.Drawing.Point(14, 132);
          this.label3.Name = "label3";
          this.label3.Size = new System.Drawing.Size(89, 16);
          this.label3.TabIndex = 23;
          this.label3.Text = "RX Device: ";
          // 
          // txRecComboBox
          // 
          this.txRecComboBox.FormattingEnabled = true;
          this.txRecComboBox.Location = new System.Drawing.Point(118, 76);
          this.txRecComboBox.Name = "txRecComboBox";
          this.txRecComboBox.Size = new System.Drawing.Size(330, 21);
          this.txRecComboBox.TabIndex = 19;
          // 
          // rxRecComboBox
          // 
          this.rxRecComboBox.FormattingEnabled = true;
          this.rxRecComboBox.Location = new System.Drawing.Point(118, 158);
          this.rxRecComboBox.Name = "rxRecComboBox";
          this.rxRecComboBox.Size = new System.Drawing.Size(330, 21);
          this.rxRecComboBox.TabIndex = 20;
          // 
          // label4
          // 
          this.label4.AutoSize = true;
          this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label4.Location = new System.Drawing.Point(14, 50);
          this.label4.Name = "label4";
          this.label4.Size = new System.Drawing.Size(88, 16);
          this.label4.TabIndex = 22;
          this.label4.Text = "TX Device: ";
          // 
          // AudECDevPairAddButton
          // 
          this.AudECDevPairAddButton.Location = new System.Drawing.Point(374, 230);
          this.AudECDevPairAddButton.Name = "AudECDevPairAddButton";
          this.AudECDevPairAddButton.Size = new System.Drawing.Size(75, 23);
          this.AudECDevPairAddButton.TabIndex = 21;
          this.AudECDevPairAddButton.Text = "Add -- >";
          this.AudECDevPairAddButton.UseVisualStyleBackColor = true;
          this.AudECDevPairAddButton.Click += new System.EventHandler(this.AudECDevPairAddButton_Click);
          // 
          // AudioECDevicePairList
          // 
          this.AudioECDevicePairList.Dock = System.Windows.Forms.DockStyle.Fill;
          this.AudioECDevicePairList.Location = new System.Drawing.Point(0, 0);
          this.AudioECDevicePairList.Name = "AudioECDevicePairList";
          this.AudioECDevicePairList.Size = new System.Drawing.Size(613, 571);
          this.AudioECDevicePairList.TabIndex = 7;
          this.AudioECDevicePairList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AudioECDevicePairList_AfterSelect);
          this.AudioECDevicePairList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AudioECDevPairTreeView_KeyUp);
          // 
          // panel6
          // 
          this.panel6.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel6.Controls.Add(this.Delete_AudioECPair);
          this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel6.Location = new System.Drawing.Point(0, 571);
          this.panel6.Name = "panel6";
          this.panel6.Size = new System.Drawing.Size(613, 39);
          this.panel6.TabIndex = 6;
          // 
          // Delete_AudioECPair
          // 
          this.Delete_AudioECPair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.Delete_AudioECPair.Enabled = false;
          this.Delete_AudioECPair.Location = new System.Drawing.Point(230, 8);
          this.Delete_AudioECPair.Name = "Delete_AudioECPair";
          this.Delete_AudioECPair.Size = new System.Drawing.Size(75, 23);
          this.Delete_AudioECPair.TabIndex = 2;
          this.Delete_AudioECPair.Text = "Delete -";
          this.Delete_AudioECPair.UseVisualStyleBackColor = true;
          this.Delete_AudioECPair.Click += new System.EventHandler(this.Delete_AudioECPair_Click);
          // 
          // tabPage7
          // 
          this.tabPage7.Controls.Add(this.m_spkrProtFbSplitContainer);
          this.tabPage7.Location = new System.Drawing.Point(4, 22);
          this.tabPage7.Name = "tabPage7";
          this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage7.Size = new System.Drawing.Size(1168, 616);
          this.tabPage7.TabIndex = 7;
          this.tabPage7.Text = "AFE SpkrFeedback Pair Designer";
          this.tabPage7.UseVisualStyleBackColor = true;
          // 
          // m_spkrProtFbSplitContainer
          // 
          this.m_spkrProtFbSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_spkrProtFbSplitContainer.Location = new System.Drawing.Point(3, 3);
          this.m_spkrProtFbSplitContainer.Name = "m_spkrProtFbSplitContainer";
          // 
          // m_spkrProtFbSplitContainer.Panel1
          // 
          this.m_spkrProtFbSplitContainer.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.m_spkrProtFbSplitContainer.Panel1.Controls.Add(this.m_spkrProtPairAddButton);
          this.m_spkrProtFbSplitContainer.Panel1.Controls.Add(this.m_rxSpkrProtComboBox);
          this.m_spkrProtFbSplitContainer.Panel1.Controls.Add(this.m_txSpkrProtComboBox);
          this.m_spkrProtFbSplitContainer.Panel1.Controls.Add(this.label12);
          this.m_spkrProtFbSplitContainer.Panel1.Controls.Add(this.label9);
          // 
          // m_spkrProtFbSplitContainer.Panel2
          // 
          this.m_spkrProtFbSplitContainer.Panel2.Controls.Add(this.panel7);
          this.m_spkrProtFbSplitContainer.Panel2.Controls.Add(this.m_spkrProtPairtreeView);
          this.m_spkrProtFbSplitContainer.Size = new System.Drawing.Size(1162, 610);
          this.m_spkrProtFbSplitContainer.SplitterDistance = 584;
          this.m_spkrProtFbSplitContainer.SplitterWidth = 8;
          this.m_spkrProtFbSplitContainer.TabIndex = 0;
          // 
          // m_spkrProtPairAddButton
          // 
          this.m_spkrProtPairAddButton.Location = new System.Drawing.Point(362, 185);
          this.m_spkrProtPairAddButton.Name = "m_spkrProtPairAddButton";
          this.m_spkrProtPairAddButton.Size = new System.Drawing.Size(75, 23);
          this.m_spkrProtPairAddButton.TabIndex = 4;
          this.m_spkrProtPairAddButton.Text = "Add -- >";
          this.m_spkrProtPairAddButton.UseVisualStyleBackColor = true;
          this.m_spkrProtPairAddButton.Click += new System.EventHandler(this.m_spkrProtPairAddButton_Click);
          // 
          // m_rxSpkrProtComboBox
          // 
          this.m_rxSpkrProtComboBox.FormattingEnabled = true;
          this.m_rxSpkrProtComboBox.Location = new System.Drawing.Point(41, 137);
          this.m_rxSpkrProtComboBox.Name = "m_rxSpkrProtComboBox";
          this.m_rxSpkrProtComboBox.Size = new System.Drawing.Size(386, 21);
          this.m_rxSpkrProtComboBox.TabIndex = 3;
          // 
          // m_txSpkrProtComboBox
          // 
          this.m_txSpkrProtComboBox.FormattingEnabled = true;
          this.m_txSpkrProtComboBox.Location = new System.Drawing.Point(41, 54);
          this.m_txSpkrProtComboBox.Name = "m_txSpkrProtComboBox";
          this.m_txSpkrProtComboBox.Size = new System.Drawing.Size(386, 21);
          this.m_txSpkrProtComboBox.TabIndex = 2;
          // 
          // label12
          // 
          this.label12.AutoSize = true;
          this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
          this.label12.Location = new System.Drawing.Point(10, 107);
          this.label12.Name = "label12";
          this.label12.Size = new System.Drawing.Size(151, 16);
          this.label12.TabIndex = 1;
          this.label12.Text = "Rx Spkr Prot Device:";
          // 
          // label9
          // 
          this.label9.AutoSize = true;
          this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
          this.label9.Location = new System.Drawing.Point(10, 24);
          this.label9.Name = "label9";
          this.label9.Size = new System.Drawing.Size(150, 16);
          this.label9.TabIndex = 0;
          this.label9.Text = "Tx Spkr Prot Device:";
          // 
          // panel7
          // 
          this.panel7.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel7.Controls.Add(this.m_spkrProtDeleteButton);
          this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel7.Location = new System.Drawing.Point(0, 569);
          this.panel7.Name = "panel7";
          this.panel7.Size = new System.Drawing.Size(570, 41);
          this.panel7.TabIndex = 1;
          // 
          // m_spkrProtDeleteButton
          // 
          this.m_spkrProtDeleteButton.Location = new System.Drawing.Point(210, 8);
          this.m_spkrProtDeleteButton.Name = "m_spkrProtDeleteButton";
          this.m_spkrProtDeleteButton.Size = new System.Drawing.Size(75, 23);
          this.m_spkrProtDeleteButton.TabIndex = 0;
          this.m_spkrProtDeleteButton.Text = "Delete -";
          this.m_spkrProtDeleteButton.UseVisualStyleBackColor = true;
          this.m_spkrProtDeleteButton.Click += new System.EventHandler(this.m_spkrProtDeleteButton_Click);
          // 
          // m_spkrProtPairtreeView
          // 
          this.m_spkrProtPairtreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_spkrProtPairtreeView.Location = new System.Drawing.Point(0, 0);
          this.m_spkrProtPairtreeView.Name = "m_spkrProtPairtreeView";
          this.m_spkrProtPairtreeView.Size = new System.Drawing.Size(570, 610);
          this.m_spkrProtPairtreeView.TabIndex = 0;
          this.m_spkrProtPairtreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_spkrProtPairtreeView_AfterSelect);
          // 
          // tabPage6
          // 
          this.tabPage6.Controls.Add(this.panel_AMM);
          this.tabPage6.Location = new System.Drawing.Point(4, 22);
          this.tabPage6.Name = "tabPage6";
          this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage6.Size = new System.Drawing.Size(1168, 616);
          this.tabPage6.TabIndex = 6;
          this.tabPage6.Text = "APQ-MDM Device Mapping";
          this.tabPage6.UseVisualStyleBackColor = true;
          // 
          // panel_AMM
          // 
          this.panel_AMM.Controls.Add(this.APQMDMDevPairSplitContainer);
          this.panel_AMM.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel_AMM.Location = new System.Drawing.Point(3, 3);
          this.panel_AMM.Name = "panel_AMM";
          this.panel_AMM.Size = new System.Drawing.Size(1162, 610);
          this.panel_AMM.TabIndex = 0;
          // 
          // APQMDMDevPairSplitContainer
          // 
          this.APQMDMDevPairSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
          this.APQMDMDevPairSplitContainer.Location = new System.Drawing.Point(0, 0);
          this.APQMDMDevPairSplitContainer.Name = "APQMDMDevPairSplitContainer";
          // 
          // APQMDMDevPairSplitContainer.Panel1
          // 
          this.APQMDMDevPairSplitContainer.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.APQMDMDevPairSplitContainer.Panel1.Controls.Add(this.RemoteDeviceIDTB);
          this.APQMDMDevPairSplitContainer.Panel1.Controls.Add(this.label6);
          this.APQMDMDevPairSplitContainer.Panel1.Controls.Add(this.NativeDeviceCBox);
          this.APQMDMDevPairSplitContainer.Panel1.Controls.Add(this.label7);
          this.APQMDMDevPairSplitContainer.Panel1.Controls.Add(this.addAPQMDMDevButton);
          // 
          // APQMDMDevPairSplitContainer.Panel2
          // 
          this.APQMDMDevPairSplitContainer.Panel2.Controls.Add(this.APQMDMDeviceMappingPairList);
          this.APQMDMDevPairSplitContainer.Panel2.Controls.Add(this.panel1);
          this.APQMDMDevPairSplitContainer.Size = new System.Drawing.Size(1162, 610);
          this.APQMDMDevPairSplitContainer.SplitterDistance = 541;
          this.APQMDMDevPairSplitContainer.SplitterWidth = 8;
          this.APQMDMDevPairSplitContainer.TabIndex = 6;
          // 
          // RemoteDeviceIDTB
          // 
          this.RemoteDeviceIDTB.Location = new System.Drawing.Point(87, 154);
          this.RemoteDeviceIDTB.Margin = new System.Windows.Forms.Padding(2);
          this.RemoteDeviceIDTB.Name = "RemoteDeviceIDTB";
          this.RemoteDeviceIDTB.Size = new System.Drawing.Size(330, 20);
          this.RemoteDeviceIDTB.TabIndex = 24;
          // 
          // label6
          // 
          this.label6.AutoSize = true;
          this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label6.Location = new System.Drawing.Point(17, 124);
          this.label6.Name = "label6";
          this.label6.Size = new System.Drawing.Size(138, 16);
          this.label6.TabIndex = 23;
          this.label6.Text = "Remote Device ID:";
          // 
          // NativeDeviceCBox
          // 
          this.NativeDeviceCBox.FormattingEnabled = true;
          this.NativeDeviceCBox.Location = new System.Drawing.Point(87, 71);
          this.NativeDeviceCBox.Name = "NativeDeviceCBox";
          this.NativeDeviceCBox.Size = new System.Drawing.Size(330, 21);
          this.NativeDeviceCBox.TabIndex = 19;
          // 
          // label7
          // 
          this.label7.AutoSize = true;
          this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label7.Location = new System.Drawing.Point(17, 41);
          this.label7.Name = "label7";
          this.label7.Size = new System.Drawing.Size(114, 16);
          this.label7.TabIndex = 22;
          this.label7.Text = "Native Device: ";
          // 
          // addAPQMDMDevButton
          // 
          this.addAPQMDMDevButton.Location = new System.Drawing.Point(377, 223);
          this.addAPQMDMDevButton.Name = "addAPQMDMDevButton";
          this.addAPQMDMDevButton.Size = new System.Drawing.Size(75, 23);
          this.addAPQMDMDevButton.TabIndex = 21;
          this.addAPQMDMDevButton.Text = "Add -- >";
          this.addAPQMDMDevButton.UseVisualStyleBackColor = true;
          this.addAPQMDMDevButton.Click += new System.EventHandler(this.addAPQMDMDevButton_Click);
          // 
          // APQMDMDeviceMappingPairList
          // 
          this.APQMDMDeviceMappingPairList.Dock = System.Windows.Forms.DockStyle.Fill;
          this.APQMDMDeviceMappingPairList.Location = new System.Drawing.Point(0, 0);
          this.APQMDMDeviceMappingPairList.Name = "APQMDMDeviceMappingPairList";
          this.APQMDMDeviceMappingPairList.Size = new System.Drawing.Size(613, 571);
          this.APQMDMDeviceMappingPairList.TabIndex = 6;
          this.APQMDMDeviceMappingPairList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.APQMDMDeviceTreeView_AfterSelect);
          this.APQMDMDeviceMappingPairList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.APQMDMMapDevPairTreeView_KeyUp);
          // 
          // panel1
          // 
          this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel1.Controls.Add(this.DeleteButton_APQMDMMap);
          this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel1.Location = new System.Drawing.Point(0, 571);
          this.panel1.Name = "panel1";
          this.panel1.Size = new System.Drawing.Size(613, 39);
          this.panel1.TabIndex = 5;
          // 
          // DeleteButton_APQMDMMap
          // 
          this.DeleteButton_APQMDMMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.DeleteButton_APQMDMMap.Enabled = false;
          this.DeleteButton_APQMDMMap.Location = new System.Drawing.Point(230, 9);
          this.DeleteButton_APQMDMMap.Name = "DeleteButton_APQMDMMap";
          this.DeleteButton_APQMDMMap.Size = new System.Drawing.Size(75, 23);
          this.DeleteButton_APQMDMMap.TabIndex = 3;
          this.DeleteButton_APQMDMMap.Text = "Delete -";
          this.DeleteButton_APQMDMMap.UseVisualStyleBackColor = true;
          this.DeleteButton_APQMDMMap.Click += new System.EventHandler(this.DeleteButton_APQMDMMap_Click);
          // 
          // tabPage4
          // 
          this.tabPage4.Controls.Add(this.groupBox2);
          this.tabPage4.Controls.Add(this.groupBox1);
          this.tabPage4.Location = new System.Drawing.Point(4, 22);
          this.tabPage4.Name = "tabPage4";
          this.tabPage4.Size = new System.Drawing.Size(1168, 616);
          this.tabPage4.TabIndex = 6;
          this.tabPage4.Text = "Volume Levels";
          this.tabPage4.UseVisualStyleBackColor = true;
          // 
          // groupBox2
          // 
          this.groupBox2.Controls.Add(this.label32);
          this.groupBox2.Controls.Add(this.audioDescendingrb);
          this.groupBox2.Controls.Add(this.audioAscendingrb);
          this.groupBox2.Controls.Add(this.AudVolIntervaltxtBox);
          this.groupBox2.Controls.Add(this.label30);
          this.groupBox2.Controls.Add(this.label44);
          this.groupBox2.Controls.Add(this.AudVolLevelTxtBox);
          this.groupBox2.Location = new System.Drawing.Point(25, 212);
          this.groupBox2.Name = "groupBox2";
          this.groupBox2.Size = new System.Drawing.Size(270, 150);
          this.groupBox2.TabIndex = 4;
          this.groupBox2.TabStop = false;
          this.groupBox2.Text = "Audio";
          // 
          // label32
          // 
          this.label32.AutoSize = true;
          this.label32.Location = new System.Drawing.Point(7, 70);
          this.label32.Name = "label32";
          this.label32.Size = new System.Drawing.Size(73, 13);
          this.label32.TabIndex = 7;
          this.label32.Text = "Volume Gain :";
          // 
          // audioDescendingrb
          // 
          this.audioDescendingrb.AutoSize = true;
          this.audioDescendingrb.Location = new System.Drawing.Point(170, 70);
          this.audioDescendingrb.Name = "audioDescendingrb";
          this.audioDescendingrb.Size = new System.Drawing.Size(82, 17);
          this.audioDescendingrb.TabIndex = 6;
          this.audioDescendingrb.TabStop = true;
          this.audioDescendingrb.Text = "Descending";
          this.audioDescendingrb.UseVisualStyleBackColor = true;
          this.audioDescendingrb.CheckedChanged += new System.EventHandler(this.AudioVolumeDescendingChecked);
          // 
          // audioAscendingrb
          // 
          this.audioAscendingrb.AutoSize = true;
          this.audioAscendingrb.Location = new System.Drawing.Point(90, 70);
          this.audioAscendingrb.Name = "audioAscendingrb";
          this.audioAscendingrb.Size = new System.Drawing.Size(75, 17);
          this.audioAscendingrb.TabIndex = 5;
          this.audioAscendingrb.TabStop = true;
          this.audioAscendingrb.Text = "Ascending";
          this.audioAscendingrb.UseVisualStyleBackColor = true;
          this.audioAscendingrb.CheckedChanged += new System.EventHandler(this.AudioVolumeAscendingChecked);
          // 
          // AudVolIntervaltxtBox
          // 
          this.AudVolIntervaltxtBox.Location = new System.Drawing.Point(130, 110);
          this.AudVolIntervaltxtBox.Name = "AudVolIntervaltxtBox";
          this.AudVolIntervaltxtBox.Size = new System.Drawing.Size(100, 20);
          this.AudVolIntervaltxtBox.TabIndex = 3;
          this.AudVolIntervaltxtBox.Leave += new System.EventHandler(this.AudioVolumeIntervalTBLeave);
          // 
          // label30
          // 
          this.label30.AutoSize = true;
          this.label30.Location = new System.Drawing.Point(7, 110);
          this.label30.Name = "label30";
          this.label30.Size = new System.Drawing.Size(51, 13);
          this.label30.TabIndex = 4;
          this.label30.Text = "Interval : ";
          // 
          // label44
          // 
          this.label44.AutoSize = true;
          this.label44.Location = new System.Drawing.Point(7, 30);
          this.label44.Name = "label44";
          this.label44.Size = new System.Drawing.Size(106, 13);
          this.label44.TabIndex = 2;
          this.label44.Text = "No of Audio Levels : ";
          // 
          // AudVolLevelTxtBox
          // 
          this.AudVolLevelTxtBox.Location = new System.Drawing.Point(130, 30);
          this.AudVolLevelTxtBox.Name = "AudVolLevelTxtBox";
          this.AudVolLevelTxtBox.Size = new System.Drawing.Size(100, 20);
          this.AudVolLevelTxtBox.TabIndex = 1;
          this.AudVolLevelTxtBox.Leave += new System.EventHandler(this.AudVolLevelTxtBox_Leave);
          // 
          // groupBox1
          // 
          this.groupBox1.Controls.Add(this.label31);
          this.groupBox1.Controls.Add(this.voiceDescendingrb);
          this.groupBox1.Controls.Add(this.voiceAscendingrb);
          this.groupBox1.Controls.Add(this.VocVolIntervaltxtBox);
          this.groupBox1.Controls.Add(this.label27);
          this.groupBox1.Controls.Add(this.VocVolLevelTxtBox);
          this.groupBox1.Controls.Add(this.label45);
          this.groupBox1.Location = new System.Drawing.Point(25, 24);
          this.groupBox1.Name = "groupBox1";
          this.groupBox1.Size = new System.Drawing.Size(270, 150);
          this.groupBox1.TabIndex = 3;
          this.groupBox1.TabStop = false;
          this.groupBox1.Text = "Voice";
          // 
          // label31
          // 
          this.label31.AutoSize = true;
          this.label31.Location = new System.Drawing.Point(7, 70);
          this.label31.Name = "label31";
          this.label31.Size = new System.Drawing.Size(73, 13);
          this.label31.TabIndex = 5;
          this.label31.Text = "Volume Gain :";
          // 
          // voiceDescendingrb
          // 
          this.voiceDescendingrb.AutoSize = true;
          this.voiceDescendingrb.Location = new System.Drawing.Point(170, 70);
          this.voiceDescendingrb.Name = "voiceDescendingrb";
          this.voiceDescendingrb.Size = new System.Drawing.Size(82, 17);
          this.voiceDescendingrb.TabIndex = 4;
          this.voiceDescendingrb.TabStop = true;
          this.voiceDescendingrb.Text = "Descending";
          this.voiceDescendingrb.UseVisualStyleBackColor = true;
          this.voiceDescendingrb.CheckedChanged += new System.EventHandler(this.VoiceVolumeDescendingChecked);
          // 
          // voiceAscendingrb
          // 
          this.voiceAscendingrb.AutoSize = true;
          this.voiceAscendingrb.Location = new System.Drawing.Point(90, 70);
          this.voiceAscendingrb.Name = "voiceAscendingrb";
          this.voiceAscendingrb.Size = new System.Drawing.Size(75, 17);
          this.voiceAscendingrb.TabIndex = 3;
          this.voiceAscendingrb.TabStop = true;
          this.voiceAscendingrb.Text = "Ascending";
          this.voiceAscendingrb.UseVisualStyleBackColor = true;
          this.voiceAscendingrb.CheckedChanged += new System.EventHandler(this.VoiceVolumeAscendingChecked);
          // 
          // VocVolIntervaltxtBox
          // 
          this.VocVolIntervaltxtBox.Location = new System.Drawing.Point(130, 110);
          this.VocVolIntervaltxtBox.Name = "VocVolIntervaltxtBox";
          this.VocVolIntervaltxtBox.Size = new System.Drawing.Size(99, 20);
          this.VocVolIntervaltxtBox.TabIndex = 1;
          this.VocVolIntervaltxtBox.Leave += new System.EventHandler(this.VoicevolumeIntervalTBLeave);
          // 
          // label27
          // 
          this.label27.AutoSize = true;
          this.label27.Location = new System.Drawing.Point(7, 110);
          this.label27.Name = "label27";
          this.label27.Size = new System.Drawing.Size(51, 13);
          this.label27.TabIndex = 2;
          this.label27.Text = "Interval : ";
          // 
          // VocVolLevelTxtBox
          // 
          this.VocVolLevelTxtBox.Location = new System.Drawing.Point(147, 39);
          this.VocVolLevelTxtBox.Name = "VocVolLevelTxtBox";
          this.VocVolLevelTxtBox.Size = new System.Drawing.Size(100, 20);
          this.VocVolLevelTxtBox.TabIndex = 0;
          this.VocVolLevelTxtBox.Leave += new System.EventHandler(this.VocVolLevelTxtBox_Leave);
          // 
          // label45
          // 
          this.label45.AutoSize = true;
          this.label45.Location = new System.Drawing.Point(7, 30);
          this.label45.Name = "label45";
          this.label45.Size = new System.Drawing.Size(106, 13);
          this.label45.TabIndex = 0;
          this.label45.Text = "No of Voice Levels : ";
          // 
          // tabPage9
          // 
          this.tabPage9.Controls.Add(this.m_groupBoxConfig_LsmApptypes);
          this.tabPage9.Controls.Add(this.panelConfigAppType);
          this.tabPage9.Controls.Add(this.panelConfigFsid);
          this.tabPage9.Location = new System.Drawing.Point(4, 22);
          this.tabPage9.Name = "tabPage9";
          this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage9.Size = new System.Drawing.Size(1168, 616);
          this.tabPage9.TabIndex = 9;
          this.tabPage9.Text = "Config";
          this.tabPage9.UseVisualStyleBackColor = true;
          // 
          // m_groupBoxConfig_LsmApptypes
          // 
          this.m_groupBoxConfig_LsmApptypes.BackColor = System.Drawing.Color.WhiteSmoke;
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.m_listView_LsmApptype);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.label2);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.m_textBoxLsmApptype_ID);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.m_textBoxLsmApptype_Name);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.label10);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.m_buttonRemoveLsmApptype);
          this.m_groupBoxConfig_LsmApptypes.Controls.Add(this.m_buttonAddLsmApptype);
          this.m_groupBoxConfig_LsmApptypes.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_groupBoxConfig_LsmApptypes.Location = new System.Drawing.Point(3, 511);
          this.m_groupBoxConfig_LsmApptypes.Name = "m_groupBoxConfig_LsmApptypes";
          this.m_groupBoxConfig_LsmApptypes.Size = new System.Drawing.Size(1162, 102);
          this.m_groupBoxConfig_LsmApptypes.TabIndex = 3;
          this.m_groupBoxConfig_LsmApptypes.TabStop = false;
          this.m_groupBoxConfig_LsmApptypes.Text = "Configure LSM App Types";
          // 
          // m_listView_LsmApptype
          // 
          this.m_listView_LsmApptype.BackColor = System.Drawing.SystemColors.Window;
          this.m_listView_LsmApptype.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5});
          this.m_listView_LsmApptype.Dock = System.Windows.Forms.DockStyle.Right;
          this.m_listView_LsmApptype.FullRowSelect = true;
          this.m_listView_LsmApptype.GridLines = true;
          this.m_listView_LsmApptype.Location = new System.Drawing.Point(419, 16);
          this.m_listView_LsmApptype.Name = "m_listView_LsmApptype";
          this.m_listView_LsmApptype.Size = new System.Drawing.Size(740, 83);
          this.m_listView_LsmApptype.TabIndex = 0;
          this.m_listView_LsmApptype.TabStop = false;
          this.m_listView_LsmApptype.UseCompatibleStateImageBehavior = false;
          this.m_listView_LsmApptype.View = System.Windows.Forms.View.Details;
          // 
          // columnHeader4
          // 
          this.columnHeader4.Text = "Name";
          this.columnHeader4.Width = 248;
          // 
          // columnHeader5
          // 
          this.columnHeader5.Text = "ID";
          this.columnHeader5.Width = 159;
          // 
          // label2
          // 
          this.label2.AutoSize = true;
          this.label2.Location = new System.Drawing.Point(74, 63);
          this.label2.Name = "label2";
          this.label2.Size = new System.Drawing.Size(38, 13);
          this.label2.TabIndex = 6;
          this.label2.Text = "Name:";
          // 
          // m_textBoxLsmApptype_ID
          // 
          this.m_textBoxLsmApptype_ID.Location = new System.Drawing.Point(130, 102);
          this.m_textBoxLsmApptype_ID.Name = "m_textBoxLsmApptype_ID";
          this.m_textBoxLsmApptype_ID.Size = new System.Drawing.Size(175, 20);
          this.m_textBoxLsmApptype_ID.TabIndex = 5;
          // 
          // m_textBoxLsmApptype_Name
          // 
          this.m_textBoxLsmApptype_Name.Location = new System.Drawing.Point(130, 60);
          this.m_textBoxLsmApptype_Name.Name = "m_textBoxLsmApptype_Name";
          this.m_textBoxLsmApptype_Name.Size = new System.Drawing.Size(175, 20);
          this.m_textBoxLsmApptype_Name.TabIndex = 4;
          // 
          // label10
          // 
          this.label10.AutoSize = true;
          this.label10.Location = new System.Drawing.Point(90, 106);
          this.label10.Name = "label10";
          this.label10.Size = new System.Drawing.Size(21, 13);
          this.label10.TabIndex = 3;
          this.label10.Text = "ID:";
          // 
          // m_buttonRemoveLsmApptype
          // 
          this.m_buttonRemoveLsmApptype.Location = new System.Drawing.Point(210, 177);
          this.m_buttonRemoveLsmApptype.Name = "m_buttonRemoveLsmApptype";
          this.m_buttonRemoveLsmApptype.Size = new System.Drawing.Size(75, 23);
          this.m_buttonRemoveLsmApptype.TabIndex = 7;
          this.m_buttonRemoveLsmApptype.Text = "Remove";
          this.m_buttonRemoveLsmApptype.UseVisualStyleBackColor = true;
          this.m_buttonRemoveLsmApptype.Click += new System.EventHandler(this.m_buttonRemoveLsmApptype_Click);
          // 
          // m_buttonAddLsmApptype
          // 
          this.m_buttonAddLsmApptype.Location = new System.Drawing.Point(114, 177);
          this.m_buttonAddLsmApptype.Name = "m_buttonAddLsmApptype";
          this.m_buttonAddLsmApptype.Size = new System.Drawing.Size(75, 23);
          this.m_buttonAddLsmApptype.TabIndex = 6;
          this.m_buttonAddLsmApptype.Text = "Add";
          this.m_buttonAddLsmApptype.UseVisualStyleBackColor = true;
          this.m_buttonAddLsmApptype.Click += new System.EventHandler(this.m_buttonAddLsmApptype_Click);
          // 
          // panelConfigAppType
          // 
          this.panelConfigAppType.Controls.Add(this.configAppTypeGroupBox);
          this.panelConfigAppType.Dock = System.Windows.Forms.DockStyle.Top;
          this.panelConfigAppType.Location = new System.Drawing.Point(3, 222);
          this.panelConfigAppType.Name = "panelConfigAppType";
          this.panelConfigAppType.Size = new System.Drawing.Size(1162, 289);
          this.panelConfigAppType.TabIndex = 2;
          // 
          // configAppTypeGroupBox
          // 
          this.configAppTypeGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.configAppTypeGroupBox.Controls.Add(this.splitContainer2);
          this.configAppTypeGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
          this.configAppTypeGroupBox.Location = new System.Drawing.Point(0, 0);
          this.configAppTypeGroupBox.Name = "configAppTypeGroupBox";
          this.configAppTypeGroupBox.Size = new System.Drawing.Size(1162, 289);
          this.configAppTypeGroupBox.TabIndex = 1;
          this.configAppTypeGroupBox.TabStop = false;
          this.configAppTypeGroupBox.Text = "Configure AppTypes";
          // 
          // splitContainer2
          // 
          this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
          this.splitContainer2.Location = new System.Drawing.Point(3, 16);
          this.splitContainer2.Name = "splitContainer2";
          // 
          // splitContainer2.Panel1
          // 
          this.splitContainer2.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.splitContainer2.Panel1.Controls.Add(this.panel13);
          this.splitContainer2.Panel1.Controls.Add(this.panel12);
          // 
          // splitContainer2.Panel2
          // 
          this.splitContainer2.Panel2.AutoScroll = true;
          this.splitContainer2.Panel2.AutoScrollMinSize = new System.Drawing.Size(210, 0);
          this.splitContainer2.Panel2.Controls.Add(this.m_configListView);
          this.splitContainer2.Size = new System.Drawing.Size(1156, 270);
          this.splitContainer2.SplitterDistance = 410;
          this.splitContainer2.TabIndex = 5;
          this.splitContainer2.TabStop = false;
          // 
          // panel13
          // 
          this.panel13.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel13.Controls.Add(this.configReferenceComboBox);
          this.panel13.Controls.Add(this.configReferenceLabel);
          this.panel13.Controls.Add(this.configDirectionComboBox);
          this.panel13.Controls.Add(this.configDirectionLabel);
          this.panel13.Controls.Add(this.configIdTextBox);
          this.panel13.Controls.Add(this.configIdLabel);
          this.panel13.Controls.Add(this.configNameTextBox);
          this.panel13.Controls.Add(this.configNameLabel);
          this.panel13.Location = new System.Drawing.Point(38, 24);
          this.panel13.MinimumSize = new System.Drawing.Size(200, 0);
          this.panel13.Name = "panel13";
          this.panel13.Size = new System.Drawing.Size(298, 193);
          this.panel13.TabIndex = 1;
          // 
          // configReferenceComboBox
          // 
          this.configReferenceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.configReferenceComboBox.FormattingEnabled = true;
          this.configReferenceComboBox.Location = new System.Drawing.Point(90, 147);
          this.configReferenceComboBox.Name = "configReferenceComboBox";
          this.configReferenceComboBox.Size = new System.Drawing.Size(175, 21);
          this.configReferenceComboBox.TabIndex = 14;
          this.configReferenceComboBox.SelectedIndexChanged += new System.EventHandler(this.configReferenceComboBox_SelectedIndexChanged);
          // 
          // configReferenceLabel
          // 
          this.configReferenceLabel.AutoSize = true;
          this.configReferenceLabel.Location = new System.Drawing.Point(10, 150);
          this.configReferenceLabel.Name = "configReferenceLabel";
          this.configReferenceLabel.Size = new System.Drawing.Size(63, 26);
          this.configReferenceLabel.TabIndex = 13;
          this.configReferenceLabel.Text = "Reference: \r\n(Optional)  ";
          this.configReferenceLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
          // 
          // configDirectionComboBox
          // 
          this.configDirectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.configDirectionComboBox.FormattingEnabled = true;
          this.configDirectionComboBox.Items.AddRange(new object[] {
            "Both",
            "Tx",
            "Rx"});
          this.configDirectionComboBox.Location = new System.Drawing.Point(90, 102);
          this.configDirectionComboBox.Name = "configDirectionComboBox";
          this.configDirectionComboBox.Size = new System.Drawing.Size(175, 21);
          this.configDirectionComboBox.TabIndex = 12;
          this.configDirectionComboBox.SelectedIndexChanged += new System.EventHandler(this.configDirectionComboBox_SelectedIndexChanged);
          // 
          // configDirectionLabel
          // 
          this.configDirectionLabel.AutoSize = true;
          this.configDirectionLabel.Location = new System.Drawing.Point(18, 106);
          this.configDirectionLabel.Name = "configDirectionLabel";
          this.configDirectionLabel.Size = new System.Drawing.Size(52, 13);
          this.configDirectionLabel.TabIndex = 4;
          this.configDirectionLabel.Text = "Direction:";
          // 
          // configIdTextBox
          // 
          this.configIdTextBox.Location = new System.Drawing.Point(90, 58);
          this.configIdTextBox.Name = "configIdTextBox";
          this.configIdTextBox.Size = new System.Drawing.Size(175, 20);
          this.configIdTextBox.TabIndex = 11;
          this.configIdTextBox.LostFocus += new System.EventHandler(this.configIdTextBox_LostFocus);
          // 
          // configIdLabel
          // 
          this.configIdLabel.AutoSize = true;
          this.configIdLabel.Location = new System.Drawing.Point(50, 58);
          this.configIdLabel.Name = "configIdLabel";
          this.configIdLabel.Size = new System.Drawing.Size(21, 13);
          this.configIdLabel.TabIndex = 2;
          this.configIdLabel.Text = "ID:";
          // 
          // configNameTextBox
          // 
          this.configNameTextBox.Location = new System.Drawing.Point(90, 11);
          this.configNameTextBox.Name = "configNameTextBox";
          this.configNameTextBox.Size = new System.Drawing.Size(175, 20);
          this.configNameTextBox.TabIndex = 10;
          // 
          // configNameLabel
          // 
          this.configNameLabel.AutoSize = true;
          this.configNameLabel.Location = new System.Drawing.Point(32, 15);
          this.configNameLabel.Name = "configNameLabel";
          this.configNameLabel.Size = new System.Drawing.Size(38, 13);
          this.configNameLabel.TabIndex = 0;
          this.configNameLabel.Text = "Name:";
          // 
          // panel12
          // 
          this.panel12.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.panel12.Controls.Add(this.configRemoveButton);
          this.panel12.Controls.Add(this.configDoneButton);
          this.panel12.Controls.Add(this.configCancelButton);
          this.panel12.Controls.Add(this.configAddButton);
          this.panel12.Location = new System.Drawing.Point(90, 224);
          this.panel12.MinimumSize = new System.Drawing.Size(200, 0);
          this.panel12.Name = "panel12";
          this.panel12.Size = new System.Drawing.Size(207, 33);
          this.panel12.TabIndex = 2;
          // 
          // configRemoveButton
          // 
          this.configRemoveButton.Location = new System.Drawing.Point(117, 7);
          this.configRemoveButton.Name = "configRemoveButton";
          this.configRemoveButton.Size = new System.Drawing.Size(75, 23);
          this.configRemoveButton.TabIndex = 14;
          this.configRemoveButton.Text = "Remove";
          this.configRemoveButton.UseVisualStyleBackColor = true;
          this.configRemoveButton.Click += new System.EventHandler(this.configRemoveButton_Click);
          // 
          // configDoneButton
          // 
          this.configDoneButton.Location = new System.Drawing.Point(21, 7);
          this.configDoneButton.Name = "configDoneButton";
          this.configDoneButton.Size = new System.Drawing.Size(75, 23);
          this.configDoneButton.TabIndex = 15;
          this.configDoneButton.Text = "Done";
          this.configDoneButton.UseVisualStyleBackColor = true;
          this.configDoneButton.Click += new System.EventHandler(this.configDoneButton_Click);
          // 
          // configCancelButton
          // 
          this.configCancelButton.Location = new System.Drawing.Point(117, 7);
          this.configCancelButton.Name = "configCancelButton";
          this.configCancelButton.Size = new System.Drawing.Size(75, 23);
          this.configCancelButton.TabIndex = 16;
          this.configCancelButton.Text = "Cancel";
          this.configCancelButton.UseVisualStyleBackColor = true;
          this.configCancelButton.Click += new System.EventHandler(this.configCancelButton_Click);
          // 
          // configAddButton
          // 
          this.configAddButton.Location = new System.Drawing.Point(22, 7);
          this.configAddButton.Name = "configAddButton";
          this.configAddButton.Size = new System.Drawing.Size(75, 23);
          this.configAddButton.TabIndex = 13;
          this.configAddButton.Text = "Add";
          this.configAddButton.UseVisualStyleBackColor = true;
          this.configAddButton.Click += new System.EventHandler(this.configAddButton_Click);
          // 
          // m_configListView
          // 
          this.m_configListView.BackColor = System.Drawing.SystemColors.Window;
          this.m_configListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
          this.m_configListView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_configListView.FullRowSelect = true;
          this.m_configListView.GridLines = true;
          this.m_configListView.Location = new System.Drawing.Point(0, 0);
          this.m_configListView.Name = "m_configListView";
          this.m_configListView.ShowItemToolTips = true;
          this.m_configListView.Size = new System.Drawing.Size(742, 270);
          this.m_configListView.TabIndex = 17;
          this.m_configListView.UseCompatibleStateImageBehavior = false;
          this.m_configListView.View = System.Windows.Forms.View.Details;
          // 
          // columnHeader1
          // 
          this.columnHeader1.Text = "Name";
          this.columnHeader1.Width = 250;
          // 
          // columnHeader2
          // 
          this.columnHeader2.Text = "ID";
          this.columnHeader2.Width = 100;
          // 
          // columnHeader3
          // 
          this.columnHeader3.Text = "Direction";
          this.columnHeader3.Width = 100;
          // 
          // panelConfigFsid
          // 
          this.panelConfigFsid.Controls.Add(this.m_groupBoxConfig_FSID);
          this.panelConfigFsid.Dock = System.Windows.Forms.DockStyle.Top;
          this.panelConfigFsid.Location = new System.Drawing.Point(3, 3);
          this.panelConfigFsid.Name = "panelConfigFsid";
          this.panelConfigFsid.Size = new System.Drawing.Size(1162, 219);
          this.panelConfigFsid.TabIndex = 1;
          // 
          // m_groupBoxConfig_FSID
          // 
          this.m_groupBoxConfig_FSID.BackColor = System.Drawing.Color.WhiteSmoke;
          this.m_groupBoxConfig_FSID.Controls.Add(this.m_listViewFSID);
          this.m_groupBoxConfig_FSID.Controls.Add(this.label16);
          this.m_groupBoxConfig_FSID.Controls.Add(this.m_textBoxFSID_ID);
          this.m_groupBoxConfig_FSID.Controls.Add(this.m_textBoxFSID_Name);
          this.m_groupBoxConfig_FSID.Controls.Add(this.label15);
          this.m_groupBoxConfig_FSID.Controls.Add(this.m_buttonRemoveFSID);
          this.m_groupBoxConfig_FSID.Controls.Add(this.m_buttonAddFSID);
          this.m_groupBoxConfig_FSID.Dock = System.Windows.Forms.DockStyle.Fill;
          this.m_groupBoxConfig_FSID.Location = new System.Drawing.Point(0, 0);
          this.m_groupBoxConfig_FSID.Name = "m_groupBoxConfig_FSID";
          this.m_groupBoxConfig_FSID.Size = new System.Drawing.Size(1162, 219);
          this.m_groupBoxConfig_FSID.TabIndex = 0;
          this.m_groupBoxConfig_FSID.TabStop = false;
          this.m_groupBoxConfig_FSID.Text = "Configure FSID";
          // 
          // m_listViewFSID
          // 
          this.m_listViewFSID.BackColor = System.Drawing.SystemColors.Window;
          this.m_listViewFSID.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.idColumn});
          this.m_listViewFSID.Dock = System.Windows.Forms.DockStyle.Right;
          this.m_listViewFSID.FullRowSelect = true;
          this.m_listViewFSID.GridLines = true;
          this.m_listViewFSID.Location = new System.Drawing.Point(419, 16);
          this.m_listViewFSID.Name = "m_listViewFSID";
          this.m_listViewFSID.Size = new System.Drawing.Size(740, 200);
          this.m_listViewFSID.TabIndex = 0;
          this.m_listViewFSID.TabStop = false;
          this.m_listViewFSID.UseCompatibleStateImageBehavior = false;
          this.m_listViewFSID.View = System.Windows.Forms.View.Details;
          // 
          // nameColumn
          // 
          this.nameColumn.Text = "Name";
          this.nameColumn.Width = 248;
          // 
          // idColumn
          // 
          this.idColumn.Text = "ID";
          this.idColumn.Width = 159;
          // 
          // label16
          // 
          this.label16.AutoSize = true;
          this.label16.Location = new System.Drawing.Point(74, 63);
          this.label16.Name = "label16";
          this.label16.Size = new System.Drawing.Size(38, 13);
          this.label16.TabIndex = 6;
          this.label16.Text = "Name:";
          // 
          // m_textBoxFSID_ID
          // 
          this.m_textBoxFSID_ID.Location = new System.Drawing.Point(130, 102);
          this.m_textBoxFSID_ID.Name = "m_textBoxFSID_ID";
          this.m_textBoxFSID_ID.Size = new System.Drawing.Size(175, 20);
          this.m_textBoxFSID_ID.TabIndex = 5;
          // 
          // m_textBoxFSID_Name
          // 
          this.m_textBoxFSID_Name.Location = new System.Drawing.Point(130, 60);
          this.m_textBoxFSID_Name.Name = "m_textBoxFSID_Name";
          this.m_textBoxFSID_Name.Size = new System.Drawing.Size(175, 20);
          this.m_textBoxFSID_Name.TabIndex = 4;
          // 
          // label15
          // 
          this.label15.AutoSize = true;
          this.label15.Location = new System.Drawing.Point(90, 106);
          this.label15.Name = "label15";
          this.label15.Size = new System.Drawing.Size(21, 13);
          this.label15.TabIndex = 3;
          this.label15.Text = "ID:";
          // 
          // m_buttonRemoveFSID
          // 
          this.m_buttonRemoveFSID.Location = new System.Drawing.Point(210, 177);
          this.m_buttonRemoveFSID.Name = "m_buttonRemoveFSID";
          this.m_buttonRemoveFSID.Size = new System.Drawing.Size(75, 23);
          this.m_buttonRemoveFSID.TabIndex = 7;
          this.m_buttonRemoveFSID.Text = "Remove";
          this.m_buttonRemoveFSID.UseVisualStyleBackColor = true;
          this.m_buttonRemoveFSID.Click += new System.EventHandler(this.m_buttonRemoveFSID_Click);
          // 
          // m_buttonAddFSID
          // 
          this.m_buttonAddFSID.Location = new System.Drawing.Point(114, 177);
          this.m_buttonAddFSID.Name = "m_buttonAddFSID";
          this.m_buttonAddFSID.Size = new System.Drawing.Size(75, 23);
          this.m_buttonAddFSID.TabIndex = 6;
          this.m_buttonAddFSID.Text = "Add";
          this.m_buttonAddFSID.UseVisualStyleBackColor = true;
          this.m_buttonAddFSID.Click += new System.EventHandler(this.m_buttonAddFSID_Click);
          // 
          // tabPage12
          // 
          this.tabPage12.Controls.Add(this.topologyComboBoxSelectedIdPanel);
          this.tabPage12.Controls.Add(this.label24);
          this.tabPage12.Controls.Add(this.topologyComboBoxPanel);
          this.tabPage12.Controls.Add(this.label23);
          this.tabPage12.Controls.Add(this.topologyAppTypeIdPanel);
          this.tabPage12.Controls.Add(this.label22);
          this.tabPage12.Controls.Add(this.topologyAppTypeNamePanel);
          this.tabPage12.Location = new System.Drawing.Point(4, 22);
          this.tabPage12.Name = "tabPage12";
          this.tabPage12.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage12.Size = new System.Drawing.Size(1168, 616);
          this.tabPage12.TabIndex = 10;
          this.tabPage12.Text = "Audio POPP Topology";
          this.tabPage12.UseVisualStyleBackColor = true;
          // 
          // topologyComboBoxSelectedIdPanel
          // 
          this.topologyComboBoxSelectedIdPanel.Location = new System.Drawing.Point(667, 52);
          this.topologyComboBoxSelectedIdPanel.Name = "topologyComboBoxSelectedIdPanel";
          this.topologyComboBoxSelectedIdPanel.Size = new System.Drawing.Size(152, 628);
          this.topologyComboBoxSelectedIdPanel.TabIndex = 15;
          // 
          // label24
          // 
          this.label24.AutoSize = true;
          this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label24.Location = new System.Drawing.Point(439, 17);
          this.label24.Name = "label24";
          this.label24.Size = new System.Drawing.Size(96, 13);
          this.label24.TabIndex = 5;
          this.label24.Text = "POPP Topology";
          // 
          // topologyComboBoxPanel
          // 
          this.topologyComboBoxPanel.Location = new System.Drawing.Point(442, 52);
          this.topologyComboBoxPanel.Name = "topologyComboBoxPanel";
          this.topologyComboBoxPanel.Size = new System.Drawing.Size(219, 628);
          this.topologyComboBoxPanel.TabIndex = 14;
          // 
          // label23
          // 
          this.label23.AutoSize = true;
          this.label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label23.Location = new System.Drawing.Point(271, 17);
          this.label23.Name = "label23";
          this.label23.Size = new System.Drawing.Size(20, 13);
          this.label23.TabIndex = 3;
          this.label23.Text = "ID";
          // 
          // topologyAppTypeIdPanel
          // 
          this.topologyAppTypeIdPanel.Location = new System.Drawing.Point(274, 52);
          this.topologyAppTypeIdPanel.Name = "topologyAppTypeIdPanel";
          this.topologyAppTypeIdPanel.Size = new System.Drawing.Size(162, 628);
          this.topologyAppTypeIdPanel.TabIndex = 12;
          // 
          // label22
          // 
          this.label22.AutoSize = true;
          this.label22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label22.Location = new System.Drawing.Point(24, 17);
          this.label22.Name = "label22";
          this.label22.Size = new System.Drawing.Size(39, 13);
          this.label22.TabIndex = 1;
          this.label22.Text = "Name";
          // 
          // topologyAppTypeNamePanel
          // 
          this.topologyAppTypeNamePanel.Location = new System.Drawing.Point(27, 52);
          this.topologyAppTypeNamePanel.Name = "topologyAppTypeNamePanel";
          this.topologyAppTypeNamePanel.Size = new System.Drawing.Size(242, 628);
          this.topologyAppTypeNamePanel.TabIndex = 10;
          // 
          // tabPage10
          // 
          this.tabPage10.Controls.Add(this.splitContainer7);
          this.tabPage10.Location = new System.Drawing.Point(4, 22);
          this.tabPage10.Name = "tabPage10";
          this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage10.Size = new System.Drawing.Size(1168, 616);
          this.tabPage10.TabIndex = 11;
          this.tabPage10.Text = "Group TDM configuration";
          this.tabPage10.UseVisualStyleBackColor = true;
          // 
          // splitContainer7
          // 
          this.splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
          this.splitContainer7.Location = new System.Drawing.Point(3, 3);
          this.splitContainer7.Margin = new System.Windows.Forms.Padding(4);
          this.splitContainer7.Name = "splitContainer7";
          // 
          // splitContainer7.Panel1
          // 
          this.splitContainer7.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.splitContainer7.Panel1.Controls.Add(this.grpDevConfigTreeView);
          // 
          // splitContainer7.Panel2
          // 
          this.splitContainer7.Panel2.BackColor = System.Drawing.Color.WhiteSmoke;
          this.splitContainer7.Panel2.Controls.Add(this.slotMask_Tb);
          this.splitContainer7.Panel2.Controls.Add(this.label25);
          this.splitContainer7.Panel2.Controls.Add(this.slotWidth_lb);
          this.splitContainer7.Panel2.Controls.Add(this.slotsperFrame_lb);
          this.splitContainer7.Panel2.Controls.Add(this.label28);
          this.splitContainer7.Panel2.Controls.Add(this.label29);
          this.splitContainer7.Panel2.Controls.Add(this.slotwidth_cb);
          this.splitContainer7.Panel2.Controls.Add(this.slotsperFrame_cb);
          this.splitContainer7.Panel2.Controls.Add(this.grpDevConfigBitwidthIDLbl);
          this.splitContainer7.Panel2.Controls.Add(this.grpDevConfigBitwidthLbl);
          this.splitContainer7.Panel2.Controls.Add(this.grpDevConfigBitwidthCmbBx);
          this.splitContainer7.Panel2.Controls.Add(this.samplerateIDLbl);
          this.splitContainer7.Panel2.Controls.Add(this.channelModeIDLbl);
          this.splitContainer7.Panel2.Controls.Add(this.grpNameIDLbl1);
          this.splitContainer7.Panel2.Controls.Add(this.samplerateLbl);
          this.splitContainer7.Panel2.Controls.Add(this.channelModeLbl);
          this.splitContainer7.Panel2.Controls.Add(this.afePortIDConfigGrpBx);
          this.splitContainer7.Panel2.Controls.Add(this.sampleRateCmbBx);
          this.splitContainer7.Panel2.Controls.Add(this.channelModeCmbBx);
          this.splitContainer7.Panel2.Controls.Add(this.grpNametxtBx);
          this.splitContainer7.Panel2.Controls.Add(this.grpNameLbl);
          this.splitContainer7.Size = new System.Drawing.Size(1162, 610);
          this.splitContainer7.SplitterDistance = 424;
          this.splitContainer7.SplitterWidth = 10;
          this.splitContainer7.TabIndex = 7;
          // 
          // grpDevConfigTreeView
          // 
          this.grpDevConfigTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
          this.grpDevConfigTreeView.Location = new System.Drawing.Point(0, 0);
          this.grpDevConfigTreeView.Margin = new System.Windows.Forms.Padding(4);
          this.grpDevConfigTreeView.Name = "grpDevConfigTreeView";
          this.grpDevConfigTreeView.Size = new System.Drawing.Size(424, 610);
          this.grpDevConfigTreeView.TabIndex = 0;
          this.grpDevConfigTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.grpDevConfigTreeView_AfterSelect);
          // 
          // slotMask_Tb
          // 
          this.slotMask_Tb.Location = new System.Drawing.Point(187, 592);
          this.slotMask_Tb.Name = "slotMask_Tb";
          this.slotMask_Tb.Size = new System.Drawing.Size(384, 20);
          this.slotMask_Tb.TabIndex = 41;
          this.slotMask_Tb.TextChanged += new System.EventHandler(this.grpDevConfigslotMaskCmbBx_SelectedIndexChanged);
          this.slotMask_Tb.Leave += new System.EventHandler(this.SlotMaskTextBox_Leave);
          // 
          // label25
          // 
          this.label25.AutoSize = true;
          this.label25.Location = new System.Drawing.Point(50, 592);
          this.label25.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.label25.Name = "label25";
          this.label25.Size = new System.Drawing.Size(53, 13);
          this.label25.TabIndex = 40;
          this.label25.Text = "Slot mask";
          // 
          // slotWidth_lb
          // 
          this.slotWidth_lb.AutoSize = true;
          this.slotWidth_lb.Location = new System.Drawing.Point(579, 543);
          this.slotWidth_lb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.slotWidth_lb.Name = "slotWidth_lb";
          this.slotWidth_lb.Size = new System.Drawing.Size(18, 13);
          this.slotWidth_lb.TabIndex = 38;
          this.slotWidth_lb.Text = "ID";
          // 
          // slotsperFrame_lb
          // 
          this.slotsperFrame_lb.AutoSize = true;
          this.slotsperFrame_lb.Location = new System.Drawing.Point(578, 501);
          this.slotsperFrame_lb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.slotsperFrame_lb.Name = "slotsperFrame_lb";
          this.slotsperFrame_lb.Size = new System.Drawing.Size(18, 13);
          this.slotsperFrame_lb.TabIndex = 37;
          this.slotsperFrame_lb.Text = "ID";
          // 
          // label28
          // 
          this.label28.AutoSize = true;
          this.label28.Location = new System.Drawing.Point(50, 543);
          this.label28.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.label28.Name = "label28";
          this.label28.Size = new System.Drawing.Size(56, 13);
          this.label28.TabIndex = 36;
          this.label28.Text = "Slot width:";
          // 
          // label29
          // 
          this.label29.AutoSize = true;
          this.label29.Location = new System.Drawing.Point(48, 502);
          this.label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.label29.Name = "label29";
          this.label29.Size = new System.Drawing.Size(80, 13);
          this.label29.TabIndex = 35;
          this.label29.Text = "Slots per frame:";
          // 
          // slotwidth_cb
          // 
          this.slotwidth_cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.slotwidth_cb.FormattingEnabled = true;
          this.slotwidth_cb.Location = new System.Drawing.Point(186, 540);
          this.slotwidth_cb.Margin = new System.Windows.Forms.Padding(4);
          this.slotwidth_cb.Name = "slotwidth_cb";
          this.slotwidth_cb.Size = new System.Drawing.Size(384, 21);
          this.slotwidth_cb.TabIndex = 34;
          this.slotwidth_cb.SelectionChangeCommitted += new System.EventHandler(this.grpDevConfigSlotwidthCmbBx_SelectedIndexChanged);
          // 
          // slotsperFrame_cb
          // 
          this.slotsperFrame_cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.slotsperFrame_cb.FormattingEnabled = true;
          this.slotsperFrame_cb.Location = new System.Drawing.Point(186, 498);
          this.slotsperFrame_cb.Margin = new System.Windows.Forms.Padding(4);
          this.slotsperFrame_cb.Name = "slotsperFrame_cb";
          this.slotsperFrame_cb.Size = new System.Drawing.Size(384, 21);
          this.slotsperFrame_cb.TabIndex = 33;
          this.slotsperFrame_cb.SelectionChangeCommitted += new System.EventHandler(this.grpDevConfigSlotperframeCmbBx_SelectedIndexChanged);
          // 
          // grpDevConfigBitwidthIDLbl
          // 
          this.grpDevConfigBitwidthIDLbl.AutoSize = true;
          this.grpDevConfigBitwidthIDLbl.Location = new System.Drawing.Point(579, 461);
          this.grpDevConfigBitwidthIDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.grpDevConfigBitwidthIDLbl.Name = "grpDevConfigBitwidthIDLbl";
          this.grpDevConfigBitwidthIDLbl.Size = new System.Drawing.Size(18, 13);
          this.grpDevConfigBitwidthIDLbl.TabIndex = 32;
          this.grpDevConfigBitwidthIDLbl.Text = "ID";
          // 
          // grpDevConfigBitwidthLbl
          // 
          this.grpDevConfigBitwidthLbl.AutoSize = true;
          this.grpDevConfigBitwidthLbl.Location = new System.Drawing.Point(50, 461);
          this.grpDevConfigBitwidthLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.grpDevConfigBitwidthLbl.Name = "grpDevConfigBitwidthLbl";
          this.grpDevConfigBitwidthLbl.Size = new System.Drawing.Size(47, 13);
          this.grpDevConfigBitwidthLbl.TabIndex = 31;
          this.grpDevConfigBitwidthLbl.Text = "Bit width";
          // 
          // grpDevConfigBitwidthCmbBx
          // 
          this.grpDevConfigBitwidthCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.grpDevConfigBitwidthCmbBx.FormattingEnabled = true;
          this.grpDevConfigBitwidthCmbBx.Location = new System.Drawing.Point(186, 458);
          this.grpDevConfigBitwidthCmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.grpDevConfigBitwidthCmbBx.Name = "grpDevConfigBitwidthCmbBx";
          this.grpDevConfigBitwidthCmbBx.Size = new System.Drawing.Size(384, 21);
          this.grpDevConfigBitwidthCmbBx.TabIndex = 30;
          this.grpDevConfigBitwidthCmbBx.SelectionChangeCommitted += new System.EventHandler(this.grpDevConfigBitwidthCmbBx_SelectedIndexChanged);
          // 
          // samplerateIDLbl
          // 
          this.samplerateIDLbl.AutoSize = true;
          this.samplerateIDLbl.Location = new System.Drawing.Point(579, 425);
          this.samplerateIDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.samplerateIDLbl.Name = "samplerateIDLbl";
          this.samplerateIDLbl.Size = new System.Drawing.Size(18, 13);
          this.samplerateIDLbl.TabIndex = 9;
          this.samplerateIDLbl.Text = "ID";
          // 
          // channelModeIDLbl
          // 
          this.channelModeIDLbl.AutoSize = true;
          this.channelModeIDLbl.Location = new System.Drawing.Point(578, 385);
          this.channelModeIDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.channelModeIDLbl.Name = "channelModeIDLbl";
          this.channelModeIDLbl.Size = new System.Drawing.Size(18, 13);
          this.channelModeIDLbl.TabIndex = 8;
          this.channelModeIDLbl.Text = "ID";
          // 
          // grpNameIDLbl1
          // 
          this.grpNameIDLbl1.AutoSize = true;
          this.grpNameIDLbl1.Location = new System.Drawing.Point(580, 44);
          this.grpNameIDLbl1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.grpNameIDLbl1.Name = "grpNameIDLbl1";
          this.grpNameIDLbl1.Size = new System.Drawing.Size(18, 13);
          this.grpNameIDLbl1.TabIndex = 7;
          this.grpNameIDLbl1.Text = "ID";
          // 
          // samplerateLbl
          // 
          this.samplerateLbl.AutoSize = true;
          this.samplerateLbl.Location = new System.Drawing.Point(50, 425);
          this.samplerateLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.samplerateLbl.Name = "samplerateLbl";
          this.samplerateLbl.Size = new System.Drawing.Size(63, 13);
          this.samplerateLbl.TabIndex = 6;
          this.samplerateLbl.Text = "Samplerate:";
          // 
          // channelModeLbl
          // 
          this.channelModeLbl.AutoSize = true;
          this.channelModeLbl.Location = new System.Drawing.Point(48, 386);
          this.channelModeLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.channelModeLbl.Name = "channelModeLbl";
          this.channelModeLbl.Size = new System.Drawing.Size(91, 13);
          this.channelModeLbl.TabIndex = 5;
          this.channelModeLbl.Text = "Num of Channels:";
          // 
          // afePortIDConfigGrpBx
          // 
          this.afePortIDConfigGrpBx.Controls.Add(this.portID7IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID6IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID5IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID4IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID3IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID2IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID1IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID0IDLbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID7Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID7CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID6Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID6CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID5Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID5CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID4Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID4CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID3Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID3CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID2Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID2CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID1Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID1CmbBx);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID0Lbl);
          this.afePortIDConfigGrpBx.Controls.Add(this.portID0CmbBx);
          this.afePortIDConfigGrpBx.Location = new System.Drawing.Point(41, 76);
          this.afePortIDConfigGrpBx.Margin = new System.Windows.Forms.Padding(4);
          this.afePortIDConfigGrpBx.Name = "afePortIDConfigGrpBx";
          this.afePortIDConfigGrpBx.Padding = new System.Windows.Forms.Padding(4);
          this.afePortIDConfigGrpBx.Size = new System.Drawing.Size(632, 297);
          this.afePortIDConfigGrpBx.TabIndex = 4;
          this.afePortIDConfigGrpBx.TabStop = false;
          this.afePortIDConfigGrpBx.Text = "AFE Port ID Configuration";
          // 
          // portID7IDLbl
          // 
          this.portID7IDLbl.AutoSize = true;
          this.portID7IDLbl.Location = new System.Drawing.Point(540, 262);
          this.portID7IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID7IDLbl.Name = "portID7IDLbl";
          this.portID7IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID7IDLbl.TabIndex = 29;
          this.portID7IDLbl.Text = "ID";
          // 
          // portID6IDLbl
          // 
          this.portID6IDLbl.AutoSize = true;
          this.portID6IDLbl.Location = new System.Drawing.Point(540, 227);
          this.portID6IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID6IDLbl.Name = "portID6IDLbl";
          this.portID6IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID6IDLbl.TabIndex = 28;
          this.portID6IDLbl.Text = "ID";
          // 
          // portID5IDLbl
          // 
          this.portID5IDLbl.AutoSize = true;
          this.portID5IDLbl.Location = new System.Drawing.Point(540, 193);
          this.portID5IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID5IDLbl.Name = "portID5IDLbl";
          this.portID5IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID5IDLbl.TabIndex = 27;
          this.portID5IDLbl.Text = "ID";
          // 
          // portID4IDLbl
          // 
          this.portID4IDLbl.AutoSize = true;
          this.portID4IDLbl.Location = new System.Drawing.Point(540, 161);
          this.portID4IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID4IDLbl.Name = "portID4IDLbl";
          this.portID4IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID4IDLbl.TabIndex = 26;
          this.portID4IDLbl.Text = "ID";
          // 
          // portID3IDLbl
          // 
          this.portID3IDLbl.AutoSize = true;
          this.portID3IDLbl.Location = new System.Drawing.Point(540, 128);
          this.portID3IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID3IDLbl.Name = "portID3IDLbl";
          this.portID3IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID3IDLbl.TabIndex = 25;
          this.portID3IDLbl.Text = "ID";
          // 
          // portID2IDLbl
          // 
          this.portID2IDLbl.AutoSize = true;
          this.portID2IDLbl.Location = new System.Drawing.Point(540, 95);
          this.portID2IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID2IDLbl.Name = "portID2IDLbl";
          this.portID2IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID2IDLbl.TabIndex = 24;
          this.portID2IDLbl.Text = "ID";
          // 
          // portID1IDLbl
          // 
          this.portID1IDLbl.AutoSize = true;
          this.portID1IDLbl.Location = new System.Drawing.Point(540, 61);
          this.portID1IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID1IDLbl.Name = "portID1IDLbl";
          this.portID1IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID1IDLbl.TabIndex = 23;
          this.portID1IDLbl.Text = "ID";
          // 
          // portID0IDLbl
          // 
          this.portID0IDLbl.AutoSize = true;
          this.portID0IDLbl.Location = new System.Drawing.Point(540, 28);
          this.portID0IDLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID0IDLbl.Name = "portID0IDLbl";
          this.portID0IDLbl.Size = new System.Drawing.Size(18, 13);
          this.portID0IDLbl.TabIndex = 10;
          this.portID0IDLbl.Text = "ID";
          // 
          // portID7Lbl
          // 
          this.portID7Lbl.AutoSize = true;
          this.portID7Lbl.Location = new System.Drawing.Point(22, 262);
          this.portID7Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID7Lbl.Name = "portID7Lbl";
          this.portID7Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID7Lbl.TabIndex = 22;
          this.portID7Lbl.Text = "Port ID[7]:";
          // 
          // portID7CmbBx
          // 
          this.portID7CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID7CmbBx.FormattingEnabled = true;
          this.portID7CmbBx.Location = new System.Drawing.Point(146, 256);
          this.portID7CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID7CmbBx.Name = "portID7CmbBx";
          this.portID7CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID7CmbBx.TabIndex = 21;
          this.portID7CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID7CmbBx_SelectedIndexChanged);
          // 
          // portID6Lbl
          // 
          this.portID6Lbl.AutoSize = true;
          this.portID6Lbl.Location = new System.Drawing.Point(22, 227);
          this.portID6Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID6Lbl.Name = "portID6Lbl";
          this.portID6Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID6Lbl.TabIndex = 20;
          this.portID6Lbl.Text = "Port ID[6]:";
          // 
          // portID6CmbBx
          // 
          this.portID6CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID6CmbBx.FormattingEnabled = true;
          this.portID6CmbBx.Location = new System.Drawing.Point(146, 223);
          this.portID6CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID6CmbBx.Name = "portID6CmbBx";
          this.portID6CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID6CmbBx.TabIndex = 19;
          this.portID6CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID6CmbBx_SelectedIndexChanged);
          // 
          // portID5Lbl
          // 
          this.portID5Lbl.AutoSize = true;
          this.portID5Lbl.Location = new System.Drawing.Point(22, 193);
          this.portID5Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID5Lbl.Name = "portID5Lbl";
          this.portID5Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID5Lbl.TabIndex = 18;
          this.portID5Lbl.Text = "Port ID[5]:";
          // 
          // portID5CmbBx
          // 
          this.portID5CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID5CmbBx.FormattingEnabled = true;
          this.portID5CmbBx.Location = new System.Drawing.Point(146, 190);
          this.portID5CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID5CmbBx.Name = "portID5CmbBx";
          this.portID5CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID5CmbBx.TabIndex = 17;
          this.portID5CmbBx.SelectedValueChanged += new System.EventHandler(this.portID5CmbBx_SelectedIndexChanged);
          // 
          // portID4Lbl
          // 
          this.portID4Lbl.AutoSize = true;
          this.portID4Lbl.Location = new System.Drawing.Point(22, 161);
          this.portID4Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID4Lbl.Name = "portID4Lbl";
          this.portID4Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID4Lbl.TabIndex = 16;
          this.portID4Lbl.Text = "Port ID[4]:";
          // 
          // portID4CmbBx
          // 
          this.portID4CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID4CmbBx.FormattingEnabled = true;
          this.portID4CmbBx.Location = new System.Drawing.Point(146, 156);
          this.portID4CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID4CmbBx.Name = "portID4CmbBx";
          this.portID4CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID4CmbBx.TabIndex = 15;
          this.portID4CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID4CmbBx_SelectedIndexChanged);
          // 
          // portID3Lbl
          // 
          this.portID3Lbl.AutoSize = true;
          this.portID3Lbl.Location = new System.Drawing.Point(22, 128);
          this.portID3Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID3Lbl.Name = "portID3Lbl";
          this.portID3Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID3Lbl.TabIndex = 14;
          this.portID3Lbl.Text = "Port ID[3]:";
          // 
          // portID3CmbBx
          // 
          this.portID3CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID3CmbBx.FormattingEnabled = true;
          this.portID3CmbBx.Location = new System.Drawing.Point(146, 123);
          this.portID3CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID3CmbBx.Name = "portID3CmbBx";
          this.portID3CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID3CmbBx.TabIndex = 13;
          this.portID3CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID3CmbBx_SelectedIndexChanged);
          // 
          // portID2Lbl
          // 
          this.portID2Lbl.AutoSize = true;
          this.portID2Lbl.Location = new System.Drawing.Point(22, 95);
          this.portID2Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID2Lbl.Name = "portID2Lbl";
          this.portID2Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID2Lbl.TabIndex = 12;
          this.portID2Lbl.Text = "Port ID[2]:";
          // 
          // portID2CmbBx
          // 
          this.portID2CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID2CmbBx.FormattingEnabled = true;
          this.portID2CmbBx.Location = new System.Drawing.Point(146, 89);
          this.portID2CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID2CmbBx.Name = "portID2CmbBx";
          this.portID2CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID2CmbBx.TabIndex = 11;
          this.portID2CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID2CmbBx_SelectedIndexChanged);
          // 
          // portID1Lbl
          // 
          this.portID1Lbl.AutoSize = true;
          this.portID1Lbl.Location = new System.Drawing.Point(22, 61);
          this.portID1Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID1Lbl.Name = "portID1Lbl";
          this.portID1Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID1Lbl.TabIndex = 10;
          this.portID1Lbl.Text = "Port ID[1]:";
          // 
          // portID1CmbBx
          // 
          this.portID1CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID1CmbBx.FormattingEnabled = true;
          this.portID1CmbBx.Location = new System.Drawing.Point(146, 57);
          this.portID1CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID1CmbBx.Name = "portID1CmbBx";
          this.portID1CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID1CmbBx.TabIndex = 9;
          this.portID1CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID1CmbBx_SelectedIndexChanged);
          // 
          // portID0Lbl
          // 
          this.portID0Lbl.AutoSize = true;
          this.portID0Lbl.Location = new System.Drawing.Point(22, 28);
          this.portID0Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.portID0Lbl.Name = "portID0Lbl";
          this.portID0Lbl.Size = new System.Drawing.Size(55, 13);
          this.portID0Lbl.TabIndex = 8;
          this.portID0Lbl.Text = "Port ID[0]:";
          // 
          // portID0CmbBx
          // 
          this.portID0CmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.portID0CmbBx.FormattingEnabled = true;
          this.portID0CmbBx.Location = new System.Drawing.Point(146, 23);
          this.portID0CmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.portID0CmbBx.Name = "portID0CmbBx";
          this.portID0CmbBx.Size = new System.Drawing.Size(384, 21);
          this.portID0CmbBx.TabIndex = 7;
          this.portID0CmbBx.SelectionChangeCommitted += new System.EventHandler(this.portID0CmbBx_SelectedIndexChanged);
          // 
          // sampleRateCmbBx
          // 
          this.sampleRateCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.sampleRateCmbBx.FormattingEnabled = true;
          this.sampleRateCmbBx.Location = new System.Drawing.Point(186, 422);
          this.sampleRateCmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.sampleRateCmbBx.Name = "sampleRateCmbBx";
          this.sampleRateCmbBx.Size = new System.Drawing.Size(384, 21);
          this.sampleRateCmbBx.TabIndex = 3;
          this.sampleRateCmbBx.SelectedIndexChanged += new System.EventHandler(this.sampleRateCmbBx_SelectedIndexChanged);
          // 
          // channelModeCmbBx
          // 
          this.channelModeCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.channelModeCmbBx.FormattingEnabled = true;
          this.channelModeCmbBx.Location = new System.Drawing.Point(186, 382);
          this.channelModeCmbBx.Margin = new System.Windows.Forms.Padding(4);
          this.channelModeCmbBx.Name = "channelModeCmbBx";
          this.channelModeCmbBx.Size = new System.Drawing.Size(384, 21);
          this.channelModeCmbBx.TabIndex = 2;
          this.channelModeCmbBx.SelectionChangeCommitted += new System.EventHandler(this.channelModeCmbBx_SelectedIndexChanged);
          // 
          // grpNametxtBx
          // 
          this.grpNametxtBx.Location = new System.Drawing.Point(187, 41);
          this.grpNametxtBx.Margin = new System.Windows.Forms.Padding(4);
          this.grpNametxtBx.Name = "grpNametxtBx";
          this.grpNametxtBx.Size = new System.Drawing.Size(384, 20);
          this.grpNametxtBx.TabIndex = 1;
          // 
          // grpNameLbl
          // 
          this.grpNameLbl.AutoSize = true;
          this.grpNameLbl.Location = new System.Drawing.Point(50, 44);
          this.grpNameLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
          this.grpNameLbl.Name = "grpNameLbl";
          this.grpNameLbl.Size = new System.Drawing.Size(53, 13);
          this.grpNameLbl.TabIndex = 0;
          this.grpNameLbl.Text = "Group ID:";
          // 
          // tabPage13
          // 
          this.tabPage13.Controls.Add(this.panel10);
          this.tabPage13.Location = new System.Drawing.Point(4, 22);
          this.tabPage13.Name = "tabPage13";
          this.tabPage13.Padding = new System.Windows.Forms.Padding(3);
          this.tabPage13.Size = new System.Drawing.Size(1168, 616);
          this.tabPage13.TabIndex = 13;
          this.tabPage13.Text = "Audio Record Tx-Any Device Pair";
          this.tabPage13.UseVisualStyleBackColor = true;
          // 
          // panel10
          // 
          this.panel10.Controls.Add(this.splitContainer3);
          this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
          this.panel10.Location = new System.Drawing.Point(3, 3);
          this.panel10.Name = "panel10";
          this.panel10.Size = new System.Drawing.Size(1162, 610);
          this.panel10.TabIndex = 0;
          // 
          // splitContainer3
          // 
          this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
          this.splitContainer3.Location = new System.Drawing.Point(0, 0);
          this.splitContainer3.Name = "splitContainer3";
          // 
          // splitContainer3.Panel1
          // 
          this.splitContainer3.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
          this.splitContainer3.Panel1.Controls.Add(this.label21);
          this.splitContainer3.Panel1.Controls.Add(this.txRecComboBox_txtoany);
          this.splitContainer3.Panel1.Controls.Add(this.RecComboBox_txtoany);
          this.splitContainer3.Panel1.Controls.Add(this.label26);
          this.splitContainer3.Panel1.Controls.Add(this.AudECDevPairAddButton_txtoany);
          // 
          // splitContainer3.Panel2
          // 
          this.splitContainer3.Panel2.Controls.Add(this.AudioECDevicePairList_txtoany);
          this.splitContainer3.Panel2.Controls.Add(this.panel11);
          this.splitContainer3.Size = new System.Drawing.Size(1162, 610);
          this.splitContainer3.SplitterDistance = 541;
          this.splitContainer3.SplitterWidth = 8;
          this.splitContainer3.TabIndex = 6;
          // 
          // label21
          // 
          this.label21.AutoSize = true;
          this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label21.Location = new System.Drawing.Point(14, 132);
          this.label21.Name = "label21";
          this.label21.Size = new System.Drawing.Size(65, 16);
          this.label21.TabIndex = 23;
          this.label21.Text = "Device: ";
          // 
          // txRecComboBox_txtoany
          // 
          this.txRecComboBox_txtoany.FormattingEnabled = true;
          this.txRecComboBox_txtoany.Location = new System.Drawing.Point(118, 76);
          this.txRecComboBox_txtoany.Name = "txRecComboBox_txtoany";
          this.txRecComboBox_txtoany.Size = new System.Drawing.Size(330, 21);
          this.txRecComboBox_txtoany.TabIndex = 19;
          // 
          // RecComboBox_txtoany
          // 
          this.RecComboBox_txtoany.FormattingEnabled = true;
          this.RecComboBox_txtoany.Location = new System.Drawing.Point(118, 158);
          this.RecComboBox_txtoany.Name = "RecComboBox_txtoany";
          this.RecComboBox_txtoany.Size = new System.Drawing.Size(330, 21);
          this.RecComboBox_txtoany.TabIndex = 20;
          // 
          // label26
          // 
          this.label26.AutoSize = true;
          this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.label26.Location = new System.Drawing.Point(14, 50);
          this.label26.Name = "label26";
          this.label26.Size = new System.Drawing.Size(88, 16);
          this.label26.TabIndex = 22;
          this.label26.Text = "TX Device: ";
          // 
          // AudECDevPairAddButton_txtoany
          // 
          this.AudECDevPairAddButton_txtoany.Location = new System.Drawing.Point(374, 230);
          this.AudECDevPairAddButton_txtoany.Name = "AudECDevPairAddButton_txtoany";
          this.AudECDevPairAddButton_txtoany.Size = new System.Drawing.Size(75, 23);
          this.AudECDevPairAddButton_txtoany.TabIndex = 21;
          this.AudECDevPairAddButton_txtoany.Text = "Add -- >";
          this.AudECDevPairAddButton_txtoany.UseVisualStyleBackColor = true;
          this.AudECDevPairAddButton_txtoany.Click += new System.EventHandler(this.AudECDevPairAddButton_txtoany_Click);
          // 
          // AudioECDevicePairList_txtoany
          // 
          this.AudioECDevicePairList_txtoany.Dock = System.Windows.Forms.DockStyle.Fill;
          this.AudioECDevicePairList_txtoany.Location = new System.Drawing.Point(0, 0);
          this.AudioECDevicePairList_txtoany.Name = "AudioECDevicePairList_txtoany";
          this.AudioECDevicePairList_txtoany.Size = new System.Drawing.Size(613, 571);
          this.AudioECDevicePairList_txtoany.TabIndex = 7;
          this.AudioECDevicePairList_txtoany.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AudioECDevicePairList_AfterSelect_txtoany);
          this.AudioECDevicePairList_txtoany.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AudioECDevPairTreeView_txtoany_KeyUp);
          // 
          // panel11
          // 
          this.panel11.BackColor = System.Drawing.Color.WhiteSmoke;
          this.panel11.Controls.Add(this.Delete_AudioECPair_txtoany);
          this.panel11.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.panel11.Location = new System.Drawing.Point(0, 571);
          this.panel11.Name = "panel11";
          this.panel11.Size = new System.Drawing.Size(613, 39);
          this.panel11.TabIndex = 6;
          // 
          // Delete_AudioECPair_txtoany
          // 
          this.Delete_AudioECPair_txtoany.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.Delete_AudioECPair_txtoany.Enabled = false;
          this.Delete_AudioECPair_txtoany.Location = new System.Drawing.Point(230, 8);
          this.Delete_AudioECPair_txtoany.Name = "Delete_AudioECPair_txtoany";
          this.Delete_AudioECPair_txtoany.Size = new System.Drawing.Size(75, 23);
          this.Delete_AudioECPair_txtoany.TabIndex = 2;
          this.Delete_AudioECPair_txtoany.Text = "Delete -";
          this.Delete_AudioECPair_txtoany.UseVisualStyleBackColor = true;
          this.Delete_AudioECPair_txtoany.Click += new System.EventHandler(this.Delete_AudioECPair_txtoany_Click);
          // 
          // tabPage11
          // 
          this.tabPage11.Controls.Add(this.elementHost1);
          this.tabPage11.Location = new System.Drawing.Point(4, 22);
          this.tabPage11.Margin = new System.Windows.Forms.Padding(2);
          this.tabPage11.Name = "tabPage11";
          this.tabPage11.Padding = new System.Windows.Forms.Padding(2);
          this.tabPage11.Size = new System.Drawing.Size(1168, 616);
          this.tabPage11.TabIndex = 14;
          this.tabPage11.Text = "Custom BWE Config";
          this.tabPage11.UseVisualStyleBackColor = true;
          // 
          // elementHost1
          // 
          this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
          this.elementHost1.Location = new System.Drawing.Point(2, 2);
          this.elementHost1.Margin = new System.Windows.Forms.Padding(2);
          this.elementHost1.Name = "elementHost1";
          this.elementHost1.Size = new System.Drawing.Size(1164, 612);
          this.elementHost1.TabIndex = 8;
          this.elementHost1.Text = "elementHost1";
          this.elementHost1.Child = this.customCVDGridView1;
          // 
          // tabPage14
          // 
          this.tabPage14.Controls.Add(this.elementHost2);
          this.tabPage14.Location = new System.Drawing.Point(4, 29);
          this.tabPage14.Name = "tabPage14";
          this.tabPage14.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
          this.tabPage14.Size = new System.Drawing.Size(1268, 602);
          this.tabPage14.TabIndex = 15;
          this.tabPage14.Text = "Global Table Config";
          this.tabPage14.UseVisualStyleBackColor = true;
          // 
          // elementHost2
          // 
          this.elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
          this.elementHost2.Location = new System.Drawing.Point(3, 3);
          this.elementHost2.Name = "elementHost2";
          this.elementHost2.Size = new System.Drawing.Size(1262, 596);
          this.elementHost2.TabIndex = 0;
          this.elementHost2.Text = "elementHost2";
          this.elementHost2.Child = this.globalTableConfigurationControl;
          // 
          // DeviceDesigner1
          // 
          this.AcceptButton = this.OKButton;
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.CancelButton = this.CanButton;
          this.ClientSize = new System.Drawing.Size(1176, 679);
          this.Controls.Add(this.tabControl1);
          this.Controls.Add(this.panel2);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
          this.Name = "DeviceDesigner1";
          this.ShowIcon = false;
          this.ShowInTaskbar = false;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
          this.Text = "DeviceDesigner";
          this.Load += new System.EventHandler(this.DeviceDesigner1_Load);
          this.Shown += new System.EventHandler(this.DeviceDesigner1_Shown);
          this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DeviceDesigner1_HelpRequested);
          this.panel2.ResumeLayout(false);
          this.tabControl1.ResumeLayout(false);
          this.tabPage1.ResumeLayout(false);
          this.m_splitContainer.Panel1.ResumeLayout(false);
          this.m_splitContainer.Panel2.ResumeLayout(false);
          this.m_splitContainer.Panel2.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).EndInit();
          this.m_splitContainer.ResumeLayout(false);
          this.splitContainer4.Panel1.ResumeLayout(false);
          this.splitContainer4.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
          this.splitContainer4.ResumeLayout(false);
          this.searchPanel.ResumeLayout(false);
          this.searchPanel.PerformLayout();
          this.panel3.ResumeLayout(false);
          this.supportWdsp_groupBox.ResumeLayout(false);
          this.supportWdsp_groupBox.PerformLayout();
          this.supportListen_groupBox.ResumeLayout(false);
          this.supportListen_groupBox.PerformLayout();
          this.channelTypeGroupBox.ResumeLayout(false);
          this.channelTypeGroupBox.PerformLayout();
          this.topoplogy_groupBox.ResumeLayout(false);
          this.topoplogy_groupBox.PerformLayout();
          this.lsmTopology_groupBox.ResumeLayout(false);
          this.lsmTopology_groupBox.PerformLayout();
          this.audioCoppTopology_groupBox.ResumeLayout(false);
          this.audioCoppTopology_groupBox.PerformLayout();
          this.cmnDevInfoGroupbox.ResumeLayout(false);
          this.cmnDevInfoGroupbox.PerformLayout();
          this.tabPage2.ResumeLayout(false);
          this.panel4.ResumeLayout(false);
          this.devPairSplitContainer.Panel1.ResumeLayout(false);
          this.devPairSplitContainer.Panel1.PerformLayout();
          this.devPairSplitContainer.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.devPairSplitContainer)).EndInit();
          this.devPairSplitContainer.ResumeLayout(false);
          this.m_groupBoxDevVocFSID.ResumeLayout(false);
          this.panel5.ResumeLayout(false);
          this.tabPage3.ResumeLayout(false);
          this.panel14.ResumeLayout(false);
          this.ANCDevPairSplitContainer.Panel1.ResumeLayout(false);
          this.ANCDevPairSplitContainer.Panel1.PerformLayout();
          this.ANCDevPairSplitContainer.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.ANCDevPairSplitContainer)).EndInit();
          this.ANCDevPairSplitContainer.ResumeLayout(false);
          this.panel15.ResumeLayout(false);
          this.tabPage8.ResumeLayout(false);
          this.panel8.ResumeLayout(false);
          this.splitContainer1.Panel1.ResumeLayout(false);
          this.splitContainer1.Panel1.PerformLayout();
          this.splitContainer1.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
          this.splitContainer1.ResumeLayout(false);
          this.panel9.ResumeLayout(false);
          this.tabPage5.ResumeLayout(false);
          this.panel_ARP.ResumeLayout(false);
          this.RecECDevPairSplitContainer.Panel1.ResumeLayout(false);
          this.RecECDevPairSplitContainer.Panel1.PerformLayout();
          this.RecECDevPairSplitContainer.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.RecECDevPairSplitContainer)).EndInit();
          this.RecECDevPairSplitContainer.ResumeLayout(false);
          this.panel6.ResumeLayout(false);
          this.tabPage7.ResumeLayout(false);
          this.m_spkrProtFbSplitContainer.Panel1.ResumeLayout(false);
          this.m_spkrProtFbSplitContainer.Panel1.PerformLayout();
          this.m_spkrProtFbSplitContainer.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.m_spkrProtFbSplitContainer)).EndInit();
          this.m_spkrProtFbSplitContainer.ResumeLayout(false);
          this.panel7.ResumeLayout(false);
          this.tabPage6.ResumeLayout(false);
          this.panel_AMM.ResumeLayout(false);
          this.APQMDMDevPairSplitContainer.Panel1.ResumeLayout(false);
          this.APQMDMDevPairSplitContainer.Panel1.PerformLayout();
          this.APQMDMDevPairSplitContainer.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.APQMDMDevPairSplitContainer)).EndInit();
          this.APQMDMDevPairSplitContainer.ResumeLayout(false);
          this.panel1.ResumeLayout(false);
          this.tabPage4.ResumeLayout(false);
          this.groupBox2.ResumeLayout(false);
          this.groupBox2.PerformLayout();
          this.groupBox1.ResumeLayout(false);
          this.groupBox1.PerformLayout();
          this.tabPage9.ResumeLayout(false);
          this.m_groupBoxConfig_LsmApptypes.ResumeLayout(false);
          this.m_groupBoxConfig_LsmApptypes.PerformLayout();
          this.panelConfigAppType.ResumeLayout(false);
          this.configAppTypeGroupBox.ResumeLayout(false);
          this.splitContainer2.Panel1.ResumeLayout(false);
          this.splitContainer2.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
          this.splitContainer2.ResumeLayout(false);
          this.panel13.ResumeLayout(false);
          this.panel13.PerformLayout();
          this.panel12.ResumeLayout(false);
          this.panelConfigFsid.ResumeLayout(false);
          this.m_groupBoxConfig_FSID.ResumeLayout(false);
          this.m_groupBoxConfig_FSID.PerformLayout();
          this.tabPage12.ResumeLayout(false);
          this.tabPage12.PerformLayout();
          this.tabPage10.ResumeLayout(false);
          this.splitContainer7.Panel1.ResumeLayout(false);
          this.splitContainer7.Panel2.ResumeLayout(false);
          this.splitContainer7.Panel2.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer7)).EndInit();
          this.splitContainer7.ResumeLayout(false);
          this.afePortIDConfigGrpBx.ResumeLayout(false);
          this.afePortIDConfigGrpBx.PerformLayout();
          this.tabPage13.ResumeLayout(false);
          this.panel10.ResumeLayout(false);
          this.splitContainer3.Panel1.ResumeLayout(false);
          this.splitContainer3.Panel1.PerformLayout();
          this.splitContainer3.Panel2.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
          this.splitContainer3.ResumeLayout(false);
          this.panel11.ResumeLayout(false);
          this.tabPage11.ResumeLayout(false);
          this.tabPage14.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.cVDCombinationBindingSource)).EndInit();
          this.ResumeLayout(false);
        }
        #endregion
    }
}

/*
 * Holds the state of a Windows Forms designer dialog that extends BaseDeviceDesigner. The state
 * covers XmlNode references into device, global and codec property XML, string lists and TreeNode
 * cursors for several device-pairing tabs, and dictionaries for group device and TDM slot
 * settings. It also has dictionaries keyed by 32-bit IDs for WDSP snapshot data, and the controls
 * laid out by InitializeComponent. The constructor runs the base constructor, then
 * InitializeComponent, then creates the LSM topology combo box list and three lists of edited
 * XmlNodes. Three combo box lists are static, so every instance shares them, while most other
 * collection fields stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using ResourcesLibrary;

namespace QACT_v3.DeviceDesigners
{
    public partial class DeviceDesigner1 : BaseDeviceDesigner
    {
        /// <summary>
        /// Compile-time constant: the compiler copies the literal into each place it is used, so
        /// editing this one line changes every use at once.
        /// </summary>
        private const string STR_SELECT_ONE = "-- Select One --";

        /// <summary>
        /// XmlNode fields hold references to nodes inside their XML documents, not copies, so
        /// changes made through them show up in the document that owns each node.
        /// </summary>
        private XmlNode m_devPrptyListXml;
        private XmlNode m_glbPrptyXml;
        private XmlNode m_codecPrptyXml;

        /// <summary>
        /// The constructor does not set these two references, so they stay null until some other
        /// code assigns them and readers must allow for that.
        /// </summary>
        private XmlNode m_curDevDefXml;
        private XmlNode m_devPrptyListXmlTemplat;

        /// <summary>
        /// Five XmlNode references whose names line up with the vocTopComboBox, Gateway_top_cmbox,
        /// audCoppTopComboBox, afeTopComboBox and lsmTopComboBox controls declared below; all start
        /// null.
        /// </summary>
        private XmlNode m_curVocCOPPTopXmlDef;
        private XmlNode m_curGatewayTopXmlDef;
        private XmlNode m_curAudCOPPTopXmlDef;
        private XmlNode m_curAfeCmnTopXmlDef;
        private XmlNode m_curLsmTopXmlDef;

        /// <summary>
        /// Each pairing tab has a string list here and a TreeNode field further down, so a pairing
        /// kind is represented by both a list and a tree cursor.
        /// </summary>
        private List<string> m_devPairList;
        private List<string> m_ANCdevPairList;
        private List<string> m_AANCdevPairList;
        private List<string> m_AudioECRecorddevPairList;
        private List<string> m_AudioECRecorddevPairList_txtoany;
        private List<string> m_APQMDMdevPairList;
        private List<string> m_loadedDevIDList;
        /// <summary>
        /// Typed control lists let code walk a set of text boxes or check boxes in one loop; the
        /// ComboBox field just below is a single reference, not a list.
        /// </summary>
        private List<TextBox> m_shareChanelTxtBoxList;
        private List<TextBox> m_slotNumberTxtBoxList;
        private List<CheckBox> m_sampleRateCheckBoxList;
        private List<CheckBox> m_afeBytePerSrCheckBoxList;
        private ComboBox m_ChannelConfigcmbBox;
        private List<Control> m_groupItemsList;
        private List<string> m_spkrProtFbDevPairList;
        /// <summary>
        /// Static, so the list belongs to the class rather than one dialog; two open designers
        /// would read and write the same list.
        /// </summary>
        private static List<AudioPoppTopologyCombobox> m_audPoppTopologyCmbBoxList;
        private XmlNode glbPropertyList;

        private List<CoppAppTypeItemTag> m_audCoppAppTypeItems;
        /// <summary>
        /// Also static and shared by all instances, but unlike the LSM list the constructor does
        /// not recreate it, so it keeps whatever an earlier instance left in it.
        /// </summary>
        private static List<AudioCoppTopologyCombobox> m_audCoppTopologyCmbBoxList;
        /// <summary>
        /// Static as well, yet the constructor assigns a fresh empty list each time, so creating a
        /// second designer replaces the list the first one was using.
        /// </summary>
        private static List<LsmTopologyCombobox> m_lsmTopologyCmbBoxList;
        /// <summary>
        /// With the default string comparer, keys are ordered by culture-sensitive text comparison,
        /// not numeric value: keys "8000" and "48000" enumerate as "48000" first, then "8000".
        /// </summary>
        private SortedDictionary<string, string> m_AVSyncDelayList;
        private List<Label> m_AVSyncDelaySampleRateList;
        private List<Label> m_AVSyncDelayValueScaleList;
        private List<TextBox> m_AVSyncDelayValueList;
        /// <summary>
        /// String-to-string map; the Dictionary indexer throws KeyNotFoundException for a missing
        /// key, whereas TryGetValue returns false instead.
        /// </summary>
        private Dictionary<string, string> m_devCategoryDic;
        private Dictionary<string, Label> m_dic_trgtSpecDevInfoItem_idLabels;
        /// <summary>
        /// Keys are unsigned 32-bit values, so a lookup with an int variable needs an explicit cast
        /// to UInt32 before it compiles.
        /// </summary>
        private Dictionary<UInt32, string> m_vocVolFsidGlbList;
        /// <summary>
        /// One TreeNode field per tree; each starts null, so any reader must handle the case where
        /// no node has been stored yet.
        /// </summary>
        private TreeNode m_curDevTreeNode;
        private TreeNode m_currentPairNode;
        private TreeNode m_currentANCPairNode;
        private TreeNode m_currentAANCPairNode;
        private TreeNode m_currentAudECDevPairNode;
        private TreeNode m_currentAudECDevPairNode_txtoany;
        private TreeNode m_currentAPQMDMPairNode;
        private TreeNode m_currentSpkrProtFbPairNode;

        private string m_curDevChannelID;

        /// <summary>
        /// Explicitly initialized to false, which is the same as the bool default.
        /// </summary>
        private bool m_bypassDevNodeSelectFuntion = false;
        private List<XmlNode> m_ancDevicesEdited;
        private List<XmlNode> m_aancDevicesEdited;
        private bool m_shareChannelIsChanged;

        /// <summary>
        /// Fields written without an access modifier are private by default in a C# class, exactly
        /// like the ones declared private.
        /// </summary>
        bool m_UniquePairPolicy;
        bool m_isHighPwrListenSupport;
        bool m_hasAudCoppTopCmnTop;
        private List<XmlNode> m_spkrProtFBDevicesEdited;
        private bool hasNoneCodec;
        private bool isDeviceIDTextChanged = false;  //bool flag to detect change in deviceID text

        private bool m_lsmTopV2Present; // bool flag to decide which version of LSM top will be used
        private bool m_check5xDevDesignerDataCount;
        /// <summary>
        /// ErrorProvider shows an error icon beside a control when SetError is called with a
        /// non-empty message; an empty message clears it.
        /// </summary>
        ErrorProvider m_errorProvider;
        XmlNode m_glbgatewaytopNode;

        #region GroupDevCOnfig Variables

        private bool m_grpDevConfigInit = false;
        /// <summary>
        /// Group device settings are kept as separate string-to-string dictionaries, one per
        /// setting; none of them is created by the constructor.
        /// </summary>
        private Dictionary<string, string> m_grpDevConfigIDs;
        private Dictionary<string, string> m_grpDevConfigChannelModes;
        private Dictionary<string, string> m_grpDevConfigSamplerates;
        private Dictionary<string, string> m_grpDevConfigPortIDs;
        private Dictionary<string, string> m_grpDevConfigBitWidths;

        // PCM Slot Configuration Starts Here
        private Dictionary<string, string> m_grpDevConfigSlotwidth;
        private Dictionary<string, string> m_grpDevConfigSlotsperFrame;
        private Dictionary<string, string> m_tdmSlotBitWidths;
        private Dictionary<string, string> m_tdmSlotNoOfChannels;
        /// <summary>
        /// Unlike the neighbouring string-keyed dictionaries, this one is keyed by int, so lookups
        /// must use an integer key.
        /// </summary>
        private Dictionary<int, string> m_tdmSlotdataaligntype;
        private Dictionary<string, string> m_tdmSlotoffset;
        // PCM Slot Configuration Ends Here

        private TreeNode m_curGrpDevConfigTreeNode;
        private XmlNode m_glbGrpDevConfigListNode;
        /// <summary>
        /// UInt32 field that reads as 0 until something assigns it.
        /// </summary>
        private UInt32 m_tdmVersion;
        #endregion

        /// <summary>
        /// Written fully qualified because System.Threading is also imported and declares its own
        /// Timer, which would make the short name ambiguous; the Windows Forms timer raises Tick on
        /// the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer m_searchTimer;
        private bool isAudioVolumeAscending;// Variables to find the direction of audio Volumes 
        private bool isVoiceVolumeAscending;// Variables to find the direction of Voice Volumes
        /// <summary>
        /// Declared as double, so the interval can be fractional; both intervals read as 0.0 until
        /// set.
        /// </summary>
        private double audioVolumeInterval;// to define Audio Volume level interval
        private double voiceVolumeInterval;// to define Voice Volume level interval
        private bool bypassTabSwitch = false;

        /// <summary>
        /// Field initializers run before the base constructor call and before InitializeComponent,
        /// so this snapshot and the other initialized fields already exist when those run.
        /// </summary>
        private DeviceSnapshot m_DeviceSnapshot = new DeviceSnapshot();
        private ComboBox Gateway_top_cmbox;

        private Label gatewayTopIDLabel;
        private Label label_GatewayTopID;

        #region WDSP Snapshot variables
        private Dictionary<UInt32,string> m_wdspDev_ID_name; // new device ID(uint), name(string)
        /// <summary>
        /// The byte-array dictionary stores a reference to each array, so changing an array after
        /// adding it also changes the stored entry.
        /// </summary>
        private Dictionary<UInt32,byte[]> m_wdspDev_ID_ucSgtInfo; // deviceID(uint), ucSgt(byte[4])
        private Dictionary<UInt32,string> m_wdspUsecase_ID_Name;
        private Dictionary<UInt32,string> m_wdspSgt_ID_Name;
        /// <summary>
        /// Maps one UInt32 to another; both sides are 32-bit values, and the dictionary is not
        /// created in the constructor.
        /// </summary>
        private Dictionary<UInt32,UInt32> m_wdspDev_ID_changed;
        #endregion

        private IContainer components;
        private Panel panel2;
        private Button OKButton;
        private Button CanButton;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private SplitContainer m_splitContainer;
        private TreeView deviceTreeView;
        private Panel panel3;
        private Button addButton;
        private Button deletButton;
        private GroupBox channelTypeGroupBox;
        private Panel searchPanel;
        private Label searchLabel;
        private TextBox deviceListSearchTextBox;
        private Button clearSearchButton;
        private CheckBox isANCDevCheckBox;
        private GroupBox topoplogy_groupBox;
        private Label afeTopIDLabel;
        private ComboBox afeTopComboBox;
        private Label afeTopLabel;
        private ComboBox vocTopComboBox;
        private Label voiceCOPPTopLabel;
        private Label label_VocTopID;
        private Label audCOPPTopIDLabel;
        private Label audCOPPTopLabel;
        private ComboBox audCoppTopComboBox;
        private GroupBox tsDevInfo_groupBox;
        private GroupBox cmnDevInfoGroupbox;
        private ComboBox devTypeComboBox;
        private Label label1;
        private TextBox devIDTextBox;
        private RadioButton hexRadioButton;
        private RadioButton decRadioButton;
        private Label label5;
        private Label Label_devTypeID;
        private TabPage tabPage2;
        private Panel panel4;
        private SplitContainer devPairSplitContainer;
        private Button addDevPairButton;
        private ComboBox rxDevComboBox;
        private ComboBox txDevComboBox;
        private Label label11;
        private Label label20;
        private TreeView devPairTreeView;
        private Panel panel5;
        private Button delDevPairButton;
        private TabPage tabPage3;
        private Panel panel14;
        private SplitContainer ANCDevPairSplitContainer;
        private Label label40;
        private ComboBox txANCDevComboBox;
        private ComboBox rxANCDevComboBox;
        private Label label41;
        private Button addANCDevPairButton;
        private TreeView ANCDevPairTreeView;
        private Panel panel15;
        private Button delANCDevPairButton;
        private TabPage tabPage5;
        private Panel panel_ARP;
        private SplitContainer RecECDevPairSplitContainer;
        private Label label3;
        private ComboBox txRecComboBox;
        private ComboBox rxRecComboBox;
        private Label label4;
        private Button AudECDevPairAddButton;
        private Button Delete_AudioECPair;
        private TabPage tabPage6;
        private Panel panel_AMM;
        private SplitContainer APQMDMDevPairSplitContainer;
        private TextBox RemoteDeviceIDTB;
        private Label label6;
        private ComboBox NativeDeviceCBox;
        private Label label7;
        private Button addAPQMDMDevButton;
        private Button DeleteButton_APQMDMMap;
        private TabPage tabPage4;
        private Label label44;
        private Label label45;
        private TextBox AudVolLevelTxtBox;
        private TextBox VocVolLevelTxtBox;
        private ComboBox devCategoryComboBox;
        private Label label_devCategoryID;
        private Label label8;
        private TreeView APQMDMDeviceMappingPairList;
        private Panel panel1;
        private TreeView AudioECDevicePairList;
        private Panel panel6;
        private Label lsmTopLabel;
        private Label lsmTopIDLabel;
        private ComboBox lsmTopComboBox;
        private TabPage tabPage7;
        private SplitContainer m_spkrProtFbSplitContainer;
        private Label label12;
        private Label label9;
        private TreeView m_spkrProtPairtreeView;
        private Button m_spkrProtPairAddButton;
        private ComboBox m_rxSpkrProtComboBox;
        private ComboBox m_txSpkrProtComboBox;
        private Panel panel7;
        private Button m_spkrProtDeleteButton;
        private CheckBox lowPwrListenCheckBox;
        private CheckBox spkrFeedbackCheckBox;
        private CheckBox isAANCDevCheckBox;
        private TabPage tabPage8;
        private Panel panel8;
        private SplitContainer splitContainer1;
        private Label label13;
        private ComboBox txAANCDevComboBox;
        private ComboBox rxAANCDevComboBox;
        private Label label14;
        private Button addAANCDevPairButton;
        private TreeView AANCDevPairTreeView;
        private Panel panel9;
        private Button delAANCDevPairButton;
        private TabPage tabPage12;
        private Label label22;
        private Panel topologyAppTypeNamePanel;
        private Label label23;
        private Panel topologyAppTypeIdPanel;
        private Label label24;
        private Panel topologyComboBoxPanel;
        private TabPage tabPage9;
        private GroupBox m_groupBoxConfig_FSID;
        private Button m_buttonRemoveFSID;
        private Button m_buttonAddFSID;
        private Panel panelConfigFsid;
        private Label label16;
        private TextBox m_textBoxFSID_ID;
        private TextBox m_textBoxFSID_Name;
        private Label label15;
        private GroupBox m_groupBoxDevVocFSID;
        private ListView m_listViewFSID;
        private ColumnHeader nameColumn;
        private ColumnHeader idColumn;
        private Panel m_panelVocFsidList;
        private Panel panelConfigAppType;
        private GroupBox configAppTypeGroupBox;
        private SplitContainer splitContainer2;
        private Panel panel12;
        private Button configRemoveButton;
        private Button configDoneButton;
        private Button configCancelButton;
        private Button configAddButton;
        private Panel panel13;
        private ComboBox configDirectionComboBox;
        private Label configDirectionLabel;
        private TextBox configIdTextBox;
        private Label configIdLabel;
        private TextBox configNameTextBox;
        private Label configNameLabel;
        private ListView m_configListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private GroupBox avSyncDelay_groupBox;
        private Panel topologyComboBoxSelectedIdPanel;
        private GroupBox supportListen_groupBox;
        private CheckBox highPwrListenCheckBox;
        private ComboBox configReferenceComboBox;
        private Label configReferenceLabel;
        private GroupBox audioCoppTopology_groupBox;
        private Label audCoppTopologyLabel;
        private Label audCoppAppTypeLabel;
        private Panel audCoppAppTypeListPanel;
        private Panel audCoppTopologyIDListPanel;
        private Panel audCoppTopologyCBListPanel;
        private Label audCoppTopologyIDLabel;
        private Button DeviceEdit_bt;
        private GroupBox m_groupBoxConfig_LsmApptypes;
        private ListView m_listView_LsmApptype;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Label label2;
        private TextBox m_textBoxLsmApptype_ID;
        private TextBox m_textBoxLsmApptype_Name;
        private Label label10;
        private Button m_buttonRemoveLsmApptype;
        private Button m_buttonAddLsmApptype;
        private GroupBox lsmTopology_groupBox;
        private Label label17;
        private Panel lsmTopologyIDListPanel;
        private Panel lsmTopologyCBListPanel;
        private Panel lsmAppTypeListPanel;
        private Label label18;
        private Label label19;
        private CheckBox isGrpDevChckBx;
        private TabPage tabPage10;
        private SplitContainer splitContainer7;
        private TreeView grpDevConfigTreeView;
        private Label grpDevConfigBitwidthIDLbl;
        private Label grpDevConfigBitwidthLbl;
        private ComboBox grpDevConfigBitwidthCmbBx;
        private Label samplerateIDLbl;
        private Label channelModeIDLbl;
        private Label grpNameIDLbl1;
        private Label samplerateLbl;
        private Label channelModeLbl;
        private GroupBox afePortIDConfigGrpBx;
        private Label portID7IDLbl;
        private Label portID6IDLbl;
        private Label portID5IDLbl;
        private Label portID4IDLbl;
        private Label portID3IDLbl;
        private Label portID2IDLbl;
        private Label portID1IDLbl;
        private Label portID0IDLbl;
        private Label portID7Lbl;
        private ComboBox portID7CmbBx;
        private Label portID6Lbl;
        private ComboBox portID6CmbBx;
        private Label portID5Lbl;
        private ComboBox portID5CmbBx;
        private Label portID4Lbl;
        private ComboBox portID4CmbBx;
        private Label portID3Lbl;
        private ComboBox portID3CmbBx;
        private Label portID2Lbl;
        private ComboBox portID2CmbBx;
        private Label portID1Lbl;
        private ComboBox portID1CmbBx;
        private Label portID0Lbl;
        private ComboBox portID0CmbBx;
        private ComboBox sampleRateCmbBx;
        private ComboBox channelModeCmbBx;
        private TextBox grpNametxtBx;
        private Label grpNameLbl;
        private Button GroupEditBttn;
        private Label label25;
        private Label slotWidth_lb;
        private Label slotsperFrame_lb;
        private Label label28;
        private Label label29;
        private ComboBox slotwidth_cb;
        private ComboBox slotsperFrame_cb;
        private TextBox slotMask_Tb;
        private CheckBox supportWDSPCheckbox;
        private GroupBox supportWdsp_groupBox;
        private Button WDSPConfigButton;
        private TabPage tabPage13;
        private Panel panel10;
        private SplitContainer splitContainer3;
        private Label label21;
        private ComboBox txRecComboBox_txtoany;
        private ComboBox RecComboBox_txtoany;
        private Label label26;
        private Button AudECDevPairAddButton_txtoany;
        private TreeView AudioECDevicePairList_txtoany;
        private Panel panel11;
        private Button Delete_AudioECPair_txtoany;
        private CheckBox isInvFirTestDevCheckBox;
        private TabPage tabPage11;
        /// <summary>
        /// A BindingSource sits between a data source and the controls bound to it, passing
        /// currency and change notifications between them.
        /// </summary>
        private BindingSource cVDCombinationBindingSource;
        /// <summary>
        /// ElementHost embeds a WPF element inside this Windows Forms dialog; the two hosts here
        /// are declared next to the custom grid view and global table control they can contain.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ObteRa.Designers.DeviceDesigners.CustomCVDGridView customCVDGridView1;
        private TabPage tabPage14;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfigurationControl globalTableConfigurationControl;
        private SplitContainer splitContainer4;
        private GroupBox groupBox2;
        private RadioButton audioDescendingrb;
        private RadioButton audioAscendingrb;
        private TextBox AudVolIntervaltxtBox;
        private Label label30;
        private GroupBox groupBox1;
        private RadioButton voiceDescendingrb;
        private RadioButton voiceAscendingrb;
        private TextBox VocVolIntervaltxtBox;
        private Label label27;
        private Label label31;
        private Label label32;

        private string m_referenceAppTypeID = "";

        /// <summary>
        /// Holds a single value, 0; it is an instance list rather than a constant, so each designer
        /// gets its own list and a change to it does not reach other instances.
        /// </summary>
        private List<UInt32> DEFAULT_VFSID_LIST = new List<UInt32> { 0 };

        /// <summary>
        /// Order matters: base() completes first, InitializeComponent then creates the controls,
        /// and only afterwards are the four lists created, so any code run during
        /// InitializeComponent would still find the three edited lists null.
        /// </summary>
        public DeviceDesigner1()
            : base()
        {
            InitializeComponent();
            // Replaces the static list shared with every other instance by a new empty one.
            m_lsmTopologyCmbBoxList = new List<LsmTopologyCombobox>();
            // Three separate edited-node lists start empty; they hold XmlNode references, so each
            // stored node stays tied to its owning document.
            m_ancDevicesEdited = new List<XmlNode>();
            m_aancDevicesEdited = new List<XmlNode>();
            m_spkrProtFBDevicesEdited = new List<XmlNode>();
        }
    }
}

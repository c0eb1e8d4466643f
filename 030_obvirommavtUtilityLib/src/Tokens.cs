/*
 * Collects, as named members, the strings that spell XML element and attribute names in workspace,
 * definition, session and H2XML files, plus fixed attribute values, file extensions, file names,
 * user messages, notification tags and a few numeric identifiers. The type has no methods and no
 * state beyond these members. Almost every member is a compile-time const, so C# copies its value
 * into each assembly that reads it, and a changed value only takes effect in code rebuilt against
 * this library. The last three members are static fields instead, so they are read at run time.
 * Many members share one value under different names, and some pairs differ only in letter case,
 * which matters because XML names are case-sensitive.
 */
namespace obviro.mm.avt.UtilityLib
{
    /// <summary>
    /// Static, so it can't be instantiated or subclassed, and every member is read as Tokens.Name
    /// with no setup and no order of calls.
    /// </summary>
    public static class Tokens
    {
        /// <summary>
        /// The four notification tags all begin with "N_" and are distinct, so a tag can be matched
        /// by plain string equality against exactly one of them.
        /// </summary>
        public const string NOTIFICATION_DEPRECATED = "N_DEPRECATED";
        public const string NOTIFICATION_ERROR = "N_ERROR";
        public const string NOTIFICATION_INFO = "N_INFO";
        public const string NOTIFICATION_WARNING = "N_WARNING";

        /// <summary>
        /// Declared with no explicit numbers, so C# gives REMOVE the value 0 and ADD the value 1;
        /// for example (NOTIFICAION_OP)1 is ADD. Reordering the two names would swap the numbers
        /// behind any stored or cast value.
        /// </summary>
        public enum NOTIFICAION_OP { REMOVE, ADD };

        /// <summary>
        /// The four deprecation messages share one wording and differ only in the subject word.
        /// None ends with a full stop, so text appended after one of them needs its own separator.
        /// </summary>
        public const string MESSAGE_MODULE_DEPRECATION = "This module will be deprecated soon";
        public const string MESSAGE_PARAMETER_DEPRECATION = "This parameter will be deprecated soon";
        public const string MESSAGE_PARAMETER_VERSION_DEPRECATION = "This parameter version will be deprecated soon";
        public const string MESSAGE_TOPOLOGY_DEPRECATION = "This topology will be deprecated soon";

        /// <summary>
        /// The + joins only literals, so the compiler folds it into a single constant and the
        /// member can stay const. Each piece but the last ends in a space so the sentences don't
        /// run together.
        /// </summary>
        public const string WARNING_WSP_CONTAINS_5_0_X_FILES =
            "Due to QACT stability and KPI issues, Talvavan does not recommend using ACDB version 5.0.x files. " +
            "ACDB v5.0.x files are now obsolete, and have been replaced on newer builds with ACDB v4.2.x files. " +
            "Talvavan strongly recommends to use the SWP Conversion option in QACT conversion wizard and convert " +
            "the acdb files to ACDB 4.2.x (or newer). If vocoder dependent tuning support is needed, the files " +
            "should be converted to v5.1.x (or newer) using the QACT conversion wizard. " +
            "For further questions contact Talvavan tech support";

        /// <summary>
        /// Same value as WORKSPACE_VER_ATTRIBUTE below. Since XML attribute names are
        /// case-sensitive, a lookup for "wsversid" would not find this attribute.
        /// </summary>
        public const string WSP_VERSID_ATTRIBUTE_NAME = "WSVersID";
        public const string WSP_TOOLPLUGIN_ATTRIBUTE_NAME = "ToolPlugin";
        /// <summary>
        /// Same value as WORKSPACE_ROOT, so code using either name reads and writes the same root
        /// element.
        /// </summary>
        public const string WSP_ROOT_NODE_NAME = "WorkSpace_Data";
        /// <summary>
        /// Kept as a bare prefix with no separator after it. The same word appears in upper case
        /// inside several AFE list names further down, which are separate values.
        /// </summary>
        public const string WSP_VERSID_PREFIX = "Badger";
        public const string WSP_ACDBPATHS_NODE_NAME = "ACDBFile_Paths";
        /// <summary>
        /// Lower case, unlike the mixed-case node names around it; the attribute in the file has to
        /// be spelled exactly "path".
        /// </summary>
        public const string WSP_ACDBPATH_ATTRIBUTE_NAME = "path";

        //Constants for UI persist
        public const string WSP_GUI_DATA_NODE_NAME = "GUI_Data";
        /// <summary>
        /// The UI persist names use underscores between capitalised words, while the table names
        /// just below are all upper case.
        /// </summary>
        public const string WSP_UI_PERSIST_DATA_NODE_NAME = "UI_Persist_Data";
        public const string WSP_UI_PERSIST_DATA_UNIQUEDATA_NODE_NAME = "Unique_Data";
        /// <summary>
        /// Same text as XML_AUDSEQ_MOD_DATA_ATTRIBUTE, but that one names an attribute and this one
        /// an element, so the two never collide in XML.
        /// </summary>
        public const string WSP_UI_PERSIST_DATA_UNIQUEDATA_DATA_NODE_NAME = "Data";

        public const string WSP_UI_PERSIST_DATA_TABLES_NODE_NAME = "TABLES";
        /// <summary>
        /// Same value as XML_TBL_DEF_NODE_NAME, so an element found under either name is the same
        /// element name in the file.
        /// </summary>
        public const string WSP_UI_PERSIST_DATA_TABLE_NODE_NAME = "TABLE";
        /// <summary>
        /// Lower case "guid", while the two guid attributes below are spelled "Indices_Guid" and
        /// "Unique_Data_Guid"; the three are distinct names.
        /// </summary>
        public const string WSP_UI_PERSIST_DATA_GUID_ATTRIBUTE = "guid";
        /// <summary>
        /// Same value as XML_VALUE_ATTRIBUTE, so either constant reads the same attribute.
        /// </summary>
        public const string WSP_UI_PERSIST_DATA_VALUE_ATTRIBUTE = "value";

        public const string WSP_UI_PERSIST_DATA_INDICES_GUID_ATTRIBUTE = "Indices_Guid";
        public const string WSP_UI_PERSIST_DATA_UNIQUEDATA_GUID_ATTRIBUTE = "Unique_Data_Guid";

        //FILE EXTENSIONS ; should all be lowercase
        public const string FILE_EXT_QWSP = ".qwsp";
        /// <summary>
        /// Each extension keeps its leading dot, the form Path.GetExtension returns, as in "a.acdb"
        /// giving ".acdb". That method keeps the case of the file name, so "A.ACDB" gives ".ACDB",
        /// which ordinal equality with this value rejects unless lowered first.
        /// </summary>
        public const string FILE_EXT_ACDB = ".acdb";
        public const string FILE_EXT_XML = ".xml";

        /// <summary>
        /// The session list names mix SESSION_ and XML_ prefixes; the prefix is part of the member
        /// name only and does not appear in the value.
        /// </summary>
        public const string SESSION_DEV_DIRECTION_LIST_NODE_NAME = "DEV_DIRECTION_LIST";
        public const string XML_DEVICE_TYPE_NODE_NAME = "DEVICE_TYPE";
        public const string SESSION_CHANNEL_LIST_NODE_NAME = "CHANNEL_LIST";
        /// <summary>
        /// Same value as H2XML_NODE_CHANNEL.
        /// </summary>
        public const string XML_CHANNEL_NODE_NAME = "CHANNEL";

        public const string SESSION_XML_DEV_PRPTY_LIST_NODE_NAME = "DEVICE_PROPERTY_LIST";
        public const string SESSION_XML_GLB_PRPTY_LIST_NODE_NAME = "GLOBAL_PROPERTY_LIST";
        public const string SESSION_XML_CODEC_PRPTY_LIST_NODE_NAME = "CODEC_PROPERTY_LIST";
        /// <summary>
        /// Each SESSION_XML_..._LIST name ends in "_LIST" except TOPOLOGY_INFO, whose member name
        /// still reads as a list.
        /// </summary>
        public const string SESSION_XML_TABLE_LIST_NODE_NAME = "TABLE_LIST";
        public const string SESSION_XML_BLOCK_LIST_NODE_NAME = "BLOCK_LIST";
        public const string SESSION_XML_INDEX_LIST_NODE_NAME = "INDEX_LIST";
        public const string SESSION_XML_INTERFACE_LIST_NODE_NAME = "INTERFACE_LIST";
        public const string SESSION_XML_RTC_TOPOLOGY_LIST_NODE_NAME = "RTC_TOPOLOGY_LIST";
        public const string SESSION_XML_AREA_LIST_NODE_NAME = "AREA_LIST";
        public const string SESSION_XML_TOPOLOGY_LIST_NODE_NAME = "TOPOLOGY_LIST";
        public const string SESSION_XML_ABVIEW_LIST_NODE_NAME = "AB_VIEW_LIST";
        public const string SESSION_XML_USER_COMMAND_LIST = "USER_COMMAND_LIST";
        public const string XML_LINKTO_NODE_NAME = "LINK_TO";
        public const string SESSION_XML_TIER_NODE_NAME = "TIER";
        public const string SESSION_XML_UNIQUE_TOPOLOGY_LIST_NODE_NAME = "TOPOLOGY_INFO";
        /// <summary>
        /// camelCase with a short form inside the value, so it must be matched letter for letter.
        /// </summary>
        public const string XML_EXTERNAL_TABLE_ID_ATTRIBUTE_NAME = "externalTblID";

        /// <summary>
        /// Same value as DEFINITIONS_NODE_NAME further down.
        /// </summary>
        public const string XML_DEFINIIONS_NODE_NAME = "DEFINITIONS";
        public const string XML_DEVPRPTY_NODE_NAME = "DEVICE_PROPERTIES";
        public const string XML_GLBPRPTY_NODE_NAME = "GLOBAL_PROPERTIES";
        public const string XML_CODECPRPTY_NODE_NAME = "CODEC_PROPERTIES";
        /// <summary>
        /// camelCase attribute name; XML_PID_ID_ATTRIBUTE and XML_PID_HEXSTR_ATTRIBUTE below name
        /// separate attributes.
        /// </summary>
        public const string XML_PARAM_ID_NAME = "paramID";
        public const string XML_DEV_CMN_INFO_NODE_NAME = "COMMON_DEVINFO";
        public const string XML_DEV_SPEC_INFO_NODE_NAME = "SPECIFIC_DEVINFO";
        public const string XML_DEV_DESIGNER_VERS_NAME = "DevDesignerVers";
        public const string XML_PARAM_DESIGNER_VERS_NAME = "ParamDesignerVers";
        public const string XML_TOPOLOGY_DESIGNER_VERS_NAME = "TopologyDesignerVers";
        public const string XML_DEV_NAME_NODE_NAME = "DEVICE_NAME";
        public const string XML_USECASE_SGT_INFO_NODE_NAME = "USECASE_SGT_INFO";
        public const string XML_SGT_COMBINATIONS_NODE_NAME = "SGT_COMBINATIONS";
        public const string XML_FWK_IDS_NODE_NAME = "FWK_IDS";
        public const string XML_MODULE_INSTANCE_COMBINATIONS_NODE_NAME = "MODULE_INSTANCE_COMBINATIONS";
        public const string XML_DEV_NAME_ENTRY_NAME = "Device";
        /// <summary>
        /// Same value as WSP_UI_PERSIST_DATA_TABLE_NODE_NAME.
        /// </summary>
        public const string XML_TBL_DEF_NODE_NAME = "TABLE";
        public const string XML_ABVIEW_NODE_NAME = "AB_VIEW";
        /// <summary>
        /// Same value as DATA_VIEW_NODE_NAME, and the next member has the same value as
        /// RT_VIEW_NODE_NAME.
        /// </summary>
        public const string XML_DATAVIEW_NODE_NAME = "DATA_VIEW";
        public const string XML_RTVIEW_NODE_NAME = "RT_VIEW";
        public const string XML_DEVINFO_NODE_NAME = "DEV_INFOS";
        public const string XML_DEVINFO_CHILD_NODE_NAME = "DEV_INFO";
        public const string XML_CODEC_NODE_NAME = "CODEC";
        public const string XML_CODEC_NAME_ENTRY_NAME = "Codec";
        public const string XML_CODEC_NAME_NODE_NAME = "CODEC_NAME";
        /// <summary>
        /// "ApplicationType" and "LSMApplicationType" are distinct names; a check with Contains or
        /// EndsWith for the first would also hit the second.
        /// </summary>
        public const string XML_INDEX_APPLICATIONTYPE_NAME = "ApplicationType";
        public const string XML_INDEX_LSMAPPLICATIONTYPE_NAME = "LSMApplicationType";
        public const string XML_INDEX_TYPE_NODE = "IndexType";

        /// <summary>
        /// Same value as CONFIG_ELEMENT_NODE_NAME.
        /// </summary>
        public const string XML_CONFIG_ELEMENT_NODE = "CONFIG_ELEMENT";
        public const string XML_CONFIG_ELEMENT_SEQUENCE_NODE = "CONFIG_ELEMENT_SEQUENCE";
        public const string XML_SEQUENCE_LENGTH_NODE = "SEQUENCE_LENGTH";
        public const string XML_STRUCT_NODE = "STRUCT";
        public const string XML_STRUCT_ELEMENT_NODE = "STRUCT_ELEMENT";
        public const string XML_VOCODER_LIST_NODE_NAME = "VOCODER_LIST";
        /// <summary>
        /// Same value as H2XML_NODE_GROUP.
        /// </summary>
        public const string XML_GROUP_NODE_NAME = "GROUP";
        public const string XML_TOOLPOLICIES_ELEMENT_NODE = "TOOL_POLICIES";
        public const string XML_DEVICEINFORTYPE_NODE_NAME = "DEVICEINFORTYPE";
        public const string XML_CODEC_DATA_PID = "Codec_Data_Pid";
        public const string XML_CODEC_DATA = "Codec_Data";
        public const string XML_ATTRIBUTE_CODEC_INFO = "Codec_Info";
        public const string XML_ATTRIBUTE_GAIN_DEPEND = "gain_dependant";
        /// <summary>
        /// Same value as XML_TYPE_ATTRIBUTE, while XML_TYPE_ATTRIBUTE2 is "Type" with a capital T
        /// and names a different attribute.
        /// </summary>
        public const string XML_ATTRIBUTE_DIRECTION_TYPE = "type";

        /// <summary>
        /// Same value as H2XML_NODE_INDEX; the child name on the next line is mixed case.
        /// </summary>
        public const string XML_INDEX_NODE_NAME = "INDEX";
        /// <summary>
        /// Same value as XML_INDEX_ITEM_NODE_NAME.
        /// </summary>
        public const string XML_INDEX_CHILD_NODE_NAME = "Index_Node";
        public const string XML_DEVPAIR_NODE_NAME = "DEVICE_PAIR";
        public const string XML_ANCDEVPAIR_NODE_NAME = "ANC_DEVICE_PAIR";
        public const string XML_AANCDEVPAIR_NODE_NAME = "AANC_DEVICE_PAIR";
        public const string XML_AUDRECDEVPAIR_NODE_NAME = "AUDIO_REC_DEVICE_PAIR";
        public const string XML_AUDRECDEVPAIR_TXTOANY_NODE_NAME = "AUDIO_REC_DEVICE_PAIR_TXTOANY";
        public const string XML_APQMDMDEVPAIR_NODE_NAME = "APQ_MDM_DEVICE_PAIR";
        /// <summary>
        /// Same value as XML_SPKRFB_DEVPAIR_NODE_NAME.
        /// </summary>
        public const string XML_SPKRPROTDEVPAIR_NODE_NAME = "SPKR_PROT_FB_DEVICE_PAIR";
        public const string XML_PAIRED_DEV_NODE_NAME = "PAIRED_DEVICE";
        public const string XML_APPTYPES_NODE_NAME = "APPTYPES";
        public const string XML_LSMAPPTYPES_NODE_NAME = "LSMAPPTYPES";
        public const string XML_APPTYPES_ITEM_NODE_NAME = "APPTYPE";
        public const string XML_LSMAPPTYPES_ITEM_NODE_NAME = "LSMAPPTYPE";
        public const string XML_VOCVOLLEVEL_NODE_NAME = "VOC_VOL_LEVELS";
        public const string XML_AUDVOLLEVEL_NODE_NAME = "AUD_VOL_LEVELS";
        public const string XML_AUDCOPPTOP_NODE_NAME = "AUDIO_COPP_TOPOLOGY";
        public const string XML_GROUPDEVICES_NODE_NAME = "GROUP_DEVICES";
        public const string XML_VOCCOPPTOP_NODE_NAME = "VOICE_COPP_TOPOLOGY";
        public const string XML_AUDSTRMTOP_NODE_NAME = "AUD_STREAM_TOPOLOGY";
        public const string XML_AUDSTRMTOP_ITEM_NODE_NAME = "AUDSTRM_APP_TOP";
        public const string XML_AFECMNTOP_NODE_NAME = "AFE_CMN_TOPOLOGY";
        /// <summary>
        /// Same value as XML_ISANC_TOPOLOGY_NODE_NAME, so both members select the same element.
        /// </summary>
        public const string XML_AFECMNTOPV2_NODE_NAME = "AFE_CMN_TOPOLOGY_V2";
        public const string XML_LSMTOP_NODE_NAME = "LSM_TOPOLOGY";
        public const string XML_LSMTOP_V2_NODE_NAME = "LSM_TOPOLOGY_V2";
        public const string XML_ISPOPP_ATTRIBUTE = "isPOPP";
        public const string XML_INUSE_ATTRIBUTE = "inUse";
        public const string XML_VOLUME_MODULE_ATTRIBUTE = "volumeModule";
        /// <summary>
        /// Same value as XML_LENGTH_ATTRIBUTE.
        /// </summary>
        public const string XML_ARRAY_LENGTH_ATTRIBUTE = "length";

        public const string XML_ALIAS_ATTRIBUTE = "alias";
        public const string XML_DEVDESIGNER_DATA_NODE_NAME = "DEVDEG_DATA";
        public const string XML_DEVDESIGNER_DEF_NODE_NAME = "DEVDEG_DEF";
        public const string XML_DEVDESIGNER_DEF_FILETYPEINFO_NODE_NAME = "FILETYPEINFO";
        public const string XML_ISANC_NODE_NAME = "IS_ANC";
        public const string XML_IS_INVERSE_FIR_TEST_DEVICE_NODE_NAME = "IS_INVERSE_FIR_TEST_DEVICE";
        public const string XML_ISAANC_TX_NODE_NAME = "IS_AANC_TX";
        public const string XML_ISAANC_RX_NODE_NAME = "IS_AANC_RX";
        /// <summary>
        /// These two ids are held as hex text with a "0x" prefix and upper-case digits, not as
        /// numbers, so ordinal comparison against "0x00012e52" fails; turning them into numbers
        /// needs a hex parse that accepts the prefix.
        /// </summary>
        public const string XML_AANC_TX_PID = "0x00012E52";
        public const string XML_AANC_RX_PID = "0x00012E53";
        public const string XML_ISLOW_POWER_LISTEN_NODE_NAME = "SUPPORT_LISTEN";
        public const string XML_ISHIGH_POWER_LISTEN_NODE_NAME = "SUPPORT_HIGH_POWER_LISTEN";
        public const string XML_ISSPKRFB_TX_NODE_NAME = "SUPPORT_SPKR_PROT_FB_TX";
        public const string XML_ISSPKRFB_RX_NODE_NAME = "SUPPORT_SPKR_PROT_FB_RX";
        /// <summary>
        /// Same value as XML_SPKRPROTDEVPAIR_NODE_NAME.
        /// </summary>
        public const string XML_SPKRFB_DEVPAIR_NODE_NAME = "SPKR_PROT_FB_DEVICE_PAIR";
        public const string XML_AREA_NODE_NAME = "AREA";
        public const string XML_TOPOLOGY_NODE_NAME = "TOPOLOGY";
        public const string XML_ITEM_NODE_NAME = "ITEM";
        public const string XML_CHANNELTYPE_NODE_NAME = "CHANNELTYPE";
        public const string XML_CHANNELTYPELIST_NODE_NAME = "CHANNEL_TYPE_LIST";
        public const string XML_CUSTOM_CVD_SUPPPORT_NODE_NAME = "CUSTOM_CVD_SUPPORT";
        public const string XML_ENABLE_NAME = "Enable";
        public const string XML_I2SMSMODE_LIST_NODE_NAME = "I2SMSMODE_LIST";
        public const string XML_AFEPORT_LIST_NODE_NAME = "AFEPORT_LIST";
        public const string XML_AFECHANNELMODE_LIST_NODE_NAME = "AFECHANNELMODE_LIST";
        public const string XML_AFEQUANTTYPE_LIST_NODE_NAME = "AFEQUANTTYPE_LIST";
        public const string XML_AFEBYTEPERSAMPLE_LIST_NODE_NAME = "AFEBYTEPERSAMPLE_LIST";
        public const string XML_AFEMONOSTEREO_LIST_NODE_NAME = "AFEMONOSTEREO_LIST";
        public const string XML_AFESYNCSRCSELECT_LIST_NODE_NAME = "AFESYNCSRCSELECT_LIST";
        public const string XML_AFEFRAMESETTING_LIST_NODE_NAME = "AFEFRAMESETTING_LIST";
        public const string XML_AFESLOTNO_LIST_NODE_NAME = "AFESLOTNO_LIST";
        public const string XML_AFEDATAOUTENABLECTRL_LIST_NODE_NAME = "AFEDATAOUTENABLECTRL_LIST";
        public const string XML_AFEAUXMODE_LIST_NODE_NAME = "AFEAUXMODE_LIST";
        public const string XML_AFEDATATYPE_LIST_NODE_NAME = "AFEDATATYPE_LIST";
        public const string XML_TIMINGMODE_LIST_NODE_NAME = "TIMINGMODE_LIST";
        public const string XML_AFESLIMBUSDEVID_LIST_NODE_NAME = "AFESLIMBUSDEVID_LIST";
        public const string XML_AFEDATAFORMAT_LIST_NODE_NAME = "AFEDATAFORMAT_LIST";
        public const string XML_AFEVIRTUALDATAFORMAT_LIST_NODE_NAME = "AFEVIRTUALDATAFORMAT_LIST";
        public const string XML_AFEI2SDATAFORMAT_LIST_NODE_NAME = "AFEI2SDATAFORMAT_LIST";
        /// <summary>
        /// The four BADGER list names are separate values from the matching AFE list names above,
        /// such as AFEPORT_LIST.
        /// </summary>
        public const string XML_AFEPORTBADGER_LIST_NODE_NAME = "AFEPORTBADGER_LIST";
        public const string XML_AFEI2SCHANNELMODEBADGER_LIST_NODE_NAME = "AFEI2SCHANNELMODEBADGER_LIST";
        public const string XML_AFEI2SMONOSTEREOBADGER_LIST_NODE_NAME = "AFEI2SMONOSTEREOBADGER_LIST";
        public const string XML_MUXTYPEBADGER_LIST_NODE_NAME = "MUXTYPEBADGER_LIST";
        public const string XML_AMDB_VERSION_LIST_NODE_NAME = "AMDB_VERSION_LIST";

        public const string XML_UNAVAILIBLE_TOOLS_LIST_NODE_NAME = "UNAVAILIBLE_TOOLS_LIST";

        public const string XML_DEVICE_CODEC_PROPERTIES_LIST_NODE_NAME = "DEVICE_CODEC_PROPERTIES_LIST";
        public const string XML_SUPPORTED_CODEC_FEATURES_NODE_NAME = "SUPPORTED_CODEC_FEATURES";

        /// <summary>
        /// "INTERFACE" in upper case, the same value as INTERFACE_NODE_NAME, while the next member
        /// is "Interface"; the two match different elements.
        /// </summary>
        public const string XML_INTERFACES_NODE_NAME2 = "INTERFACE";
        public const string XML_INTERFACE_NODE_NAME = "Interface";
        /// <summary>
        /// The value is "Block", not "MODULE"; the next member holds "MODULE", the same value as
        /// MODULE_NODE_NAME.
        /// </summary>
        public const string XML_MODULE_NODE_NAME = "Block";
        public const string XML_WORKPSACE_MODULE_NODE_NAME = "MODULE";

        public const string XML_RTC_AUDIO_NODE_NAME = "AUDIO_RTC";
        public const string XML_RTC_VOICE_NODE_NAME = "VOICE_RTC";

        public const string XML_RTC_ACT_DEV_NODE_NAME = "ACTIVE_DEVICE";
        public const string XML_RTC_COPP_HANDLE_NODE_NAME = "COPP_HANDLE";
        public const string XML_RTC_POPP_HANDLE_NODE_NAME = "POPP_HANDLE";
        public const string XML_VFSID_GLB_LIST_NODE_NAME = "VFSID_INDEX_LIST";
        /// <summary>
        /// Same value as XML_INDEX_CHILD_NODE_NAME.
        /// </summary>
        public const string XML_INDEX_ITEM_NODE_NAME = "Index_Node";
        public const string XML_VFSID_DEV_CONFIG_NODE_NAME = "VFSID_DEVICE_CONFIG";
        public const string XML_DEV_VFSID_ID_NAME = "VFSID_ID";
        public const string XML_RTC_AFE_PORTID_NODE_NAME = "AFE_PORTID";
        public const string XML_RTC_ADIE_HANDLE_NODE_NAME = "ADIE_HANDLE";
        public const string XML_AV_SYNC_DELAY_NODE_NAME = "AV_SYNC_DELAY";

        public const string XML_ENUM_NODE_NAME = "ENUM";
        public const string XML_COMBINATION_NODE_NAME = "COMBINATION";

        public const string XML_OPEN_DSP_LSM_TOP_NODE_NAME = "OPENDSP_LSM_TOP_INFO";
        /// <summary>
        /// Same value as XML_AFECMNTOPV2_NODE_NAME.
        /// </summary>
        public const string XML_ISANC_TOPOLOGY_NODE_NAME = "AFE_CMN_TOPOLOGY_V2";
        public const string XML_AVCS_GLOBAL_NODE_NAME = "ACDB_GBL_PROPID_AVS_TOPO_INFO";
        public const string XML_RAWDATA_ATTRIBUTE = "rawData";
        public const string XML_BATCHCOPY_ATTRIBUTE = "batchCopy";
        /// <summary>
        /// "name" here and "Name" in XML_NAME_ATTRIBUTE1 are two different XML attributes because
        /// of the case.
        /// </summary>
        public const string XML_NAME_ATTRIBUTE = "name";
        public const string XML_BITNAME_ATTRIBUTE = "bitName";
        public const string XML_DISPLAYNAME_ATTRIBUTE = "displayName";
        public const string XML_NAME_ATTRIBUTE1 = "Name";
        public const string XML_PRIMARY_INDEX_ATTRIBUTE = "primaryIndex";
        public const string XML_DUMMY_ATTRIBUTE = "dummy";
        /// <summary>
        /// Same value as XML_CATEGORYNAME_ATTRIBUTE.
        /// </summary>
        public const string XML_CATEGORY_ATTRIBUTE = "category";
        public const string XML_ID_ATTRIBUTE = "ID";
        /// <summary>
        /// Same value as XML_PID_ID_ATTRIBUTE.
        /// </summary>
        public const string XML_INTERFACE_ID_ATTRIBUTE = "I_id";
        public const string XML_PID_MAXSIZE_ATTRIBUTE = "maxSize";
        public const string XML_AVCS_VERSION = "Version";
        public const string XML_AVCS_TOPO_CONFIG = "Topo_config";
        public const string XML_SUBSYSTEM_ATTRIBUTE = "subsystem";
        public const string XML_DEF_ATTRIBUTE = "def";
        public const string XML_SIZE_ATTRIBUTE = "size";
        public const string XML_VALUE_ATTRIBUTE = "value";
        public const string XML_HIDE_ATTRIBUTE = "hide";
        public const string XML_HIDE_IN_NAVIGATION_ATTRIBUTE = "hideInNavigation";
        public const string XML_HIDE_EXTERNAL_ATTRIBUTE = "hideExternal";
        public const string XML_OPTIONAL_ATTRIBUTE = "optional";
        public const string XML_FILETYPEINFOID_ATTRIBUTE = "fileTypeInfoID";
        public const string XML_DATAVIEWID_ATTRIBUTE = "dataView_ID";
        public const string XML_MODULEID_ATTRIBUTE = "module_ID";
        public const string XML_SIZEINBYTES_ATTRIBUTE = "sizeInBytes";
        /// <summary>
        /// Has no XML_ prefix but is an attribute name like its neighbours; the value is lower
        /// case.
        /// </summary>
        public const string DEPRECATED_ATTRIBUTE = "deprecated";

        public const string XML_PID_ID_ATTRIBUTE = "I_id";
        public const string XML_TOOL_POLICY_ATTRIBUTE = "toolpolicy";
        public const string XML_PID_HEXSTR_ATTRIBUTE = "hexStr";
        public const string XML_CATEGORYNAME_ATTRIBUTE = "category";
        public const string XML_NUM_OF_VOL_STEPS_ATTRIBUTE = "numOfSteps";
        public const string XML_DIRECTION_ATTRIBUTE = "direction";
        /// <summary>
        /// Same value as XML_INDEX_ATRRIBUTE and H2XML_ATTRIBUTE_INDEX.
        /// </summary>
        public const string XML_INDEX_ATTRIBUTE = "index";
        public const string XML_APPID_ATTRIBUTE = "appTypeID";
        public const string XML_LSM_APPID_ATTRIBUTE = "lsmAppTypeID";
        public const string XML_APP_NAME_ATTRIBUTE = "appTypeName";
        public const string XML_BOOLEAN_ATTRIBUTE = "boolean";
        public const string XML_MIN_ATTRIBUTE = "min";
        public const string XML_MAX_ATTRIBUTE = "max";
        public const string XML_DEVTYPE_ATTRIBUTE = "DeviceType";
        public const string XML_MAJORMINOR_ATTRIBUTE = "MajorMinor";
        public const string XML_DEVTYPENAME_ATTRIBUTE = "DevTypeName";
        public const string XML_NEWDEV_ATTRIBUTE = "NewDevice";
        public const string XML_DEVID_EDITED_ATTRIBUTE = "IDEdited";
        /// <summary>
        /// The edit markers come in two spellings, "Added"/"Deleted" and "Add"/"Delete", and
        /// matching one spelling never finds the other.
        /// </summary>
        public const string XML_DEVPRPTY_EDITED_ATTRIBUTE = "Edited";
        public const string XML_DEVPRPTY_DELETED_ATTRIBUTE = "Deleted";
        public const string XML_DEVPRPTY_ADDED_ATTRIBUTE = "Added";
        public const string XML_DEVPRPTY_ADD_ATTRIBUTE = "Add";
        public const string XML_DEVPRPTY_DELETE_ATTRIBUTE = "Delete";
        public const string XML_DEVTOP_EDITED_ATTRIBUTE = "TopEdited";
        public const string XML_DEVSAMPLERATE_EDITED_ATTRIBUTE = "SampleRateEdited";
        public const string XML_TIMES_ATTRIBUTE = "times";
        public const string XML_DEFAULTVALUE_ATTRIBUTE = "defaultvalue";
        /// <summary>
        /// From here the markers come in Added/Removed pairs, one pair per feature; each value is
        /// distinct, so a Removed marker can't be mistaken for its Added partner.
        /// </summary>
        public const string XML_DEVAANC_EDITED_ADDED_ATTRIBUTE = "AANCAdded";
        public const string XML_DEVAANC_EDITED_REMOVED_ATTRIBUTE = "AANCRemoved";
        public const string XML_DEVANC_TX_EDITED_ADDED_ATTRIBUTE = "ANCAdded_TX";
        public const string XML_DEVANC_TX_EDITED_REMOVED_ATTRIBUTE = "ANCRemoved_TX";
        public const string XML_DEVAANC_RX_EDITED_ADDED_ATTRIBUTE = "AANCAdded_RX";
        public const string XML_DEVAANC_RX_EDITED_REMOVED_ATTRIBUTE = "AANCRemoved_RX";
        public const string XML_DEVSPKRPROT_EDITED_ADDED_ATTRIBUTE = "SPKRProtAdded";
        public const string XML_DEVSPKRPROT_EDITED_REMOVED_ATTRIBUTE = "SPKRProtRemoved";
        public const string XML_DEVCHANNEL_EDITED_ADDED_ATTRIBUTE = "ChannelAdded";
        public const string XML_DEVANC_EDITED_ADDED_ATTRIBUTE = "ANCAdded";
        public const string XML_DEVANC_EDITED_REMOVED_ATTRIBUTE = "ANCRemoved";
        public const string XML_DEVINVFIRTEST_EDITED_ADDED_ATTRIBUTE = "InvFirTestAdded";
        public const string XML_DEVINVFIRTEST_EDITED_REMOVED_ATTRIBUTE = "InvFirTestRemoved";
        public const string XML_DEVLISTEN_EDITED_ADDED_ATTRIBUTE = "ListenAdded";
        public const string XML_DEVLISTEN_EDITED_REMOVED_ATTRIBUTE = "ListenRemoved";
        public const string XML_DEVHPLISTEN_EDITED_ADDED_ATTRIBUTE = "HPListenAdded";
        public const string XML_DEVHPLISTEN_EDITED_REMOVED_ATTRIBUTE = "HPListenRemoved";

        /// <summary>
        /// Same value as WSP_ROOT_NODE_NAME, and the next member has the same value as
        /// WSP_VERSID_ATTRIBUTE_NAME.
        /// </summary>
        public const string WORKSPACE_ROOT = "WorkSpace_Data";
        public const string WORKSPACE_VER_ATTRIBUTE = "WSVersID";
        /// <summary>
        /// Same value as CDSP_WORKSPACEFILE_NODE_NAME.
        /// </summary>
        public const string WORKSPACE_OPENDSP_INFO_NODE = "CodecOpenDSP";

        /// <summary>
        /// Same values as XML_CODEC_BLOCK_LIST and XML_CODEC_BLOCK further down.
        /// </summary>
        public const string CODEC_BLOCK_LIST_INFO_NODE = "CODEC_BLOCK_LIST";
        public const string CODEC_BLOCK_INFO_NODE = "CODEC_BLOCK";

        public const string XML_DELDEV_ATTRIBUTE = "DelDevice";
        public const string XML_DEVPAIR_EDITED_ATTRIBUTE = "PairEdited";
        public const string XML_NEWPAIR_ATTRIBUTE = "NewPair";
        public const string XML_DELPAIR_ATTRIBUTE = "DelPair";
        public const string XML_DEPENDENT_INDICES_ATTRIBUTE = "dependentIndices";
        public const string XML_VOLLEVEL_ASCEND_ATTRIBUTE = "ascending";
        public const string XML_VOLLEVEL_INTERVAL_ATTRIBUTE = "interval";
        public const string XML_TBL_NUM_INDICES_ATTRIBUTE = "numOfIndices";
        public const string XML_TBL_COMMENT_ATTRIBUTE = "comment";

        public const string XML_RTC_SERVICE_ID_ATTRIBUTE = "service_ID";
        public const string XML_RTC_DSP_ID_ATTRIBUTE = "DSP_ID";
        public const string XML_RTC_USING_TOP_ATTRIBUTE = "Is_Topology";
        /// <summary>
        /// The audio and voice volume step attributes differ only in their first word.
        /// </summary>
        public const string XML_AUDVOLUMEINDEX_NAME_ATRRIBUTE = "AudioVolumeStep";
        public const string XML_VOCVOLUMEINDEX_NAME_ATRRIBUTE = "VoiceVolumeStep";
        public const string XML_TOP_ID_ATTRIBUTE = "top_id";
        /// <summary>
        /// Same value as XML_ATTRIBUTE_DIRECTION_TYPE.
        /// </summary>
        public const string XML_TYPE_ATTRIBUTE = "type";
        public const string XML_SEQ_ATTRIBUTE = "seq";
        public const string XML_INDEXVIEW_ATTRIBUTE = "indexView";
        public const string XML_VAR_ARRAY_SIZE_ATTRIBUTE = "variableArraySize";
        public const string XML_ARRELEMENTS_ATTRIBUTE = "arrayElements";
        /// <summary>
        /// Same value as XML_INDEX_ATTRIBUTE.
        /// </summary>
        public const string XML_INDEX_ATRRIBUTE = "index";
        public const string XML_INBASICVIEW_ATTRIBUTE = "inBasicView";
        public const string XML_TOPID_ATTRIBUTE = "TopID";
        public const string XML_SAMPLE_RATE_ATRRIBUTE = "SampleRateInHz";
        public const string XML_DELAY_TIME_ATRRIBUTE = "DelayInMicroSec";
        public const string XML_SHOWDB_ATRRIBUTE = "showDB";
        public const string XML_REFERENCE_APPTYPE_ATTRIBUTE = "ReferenceAppType";
        public const string XML_REFERENCE_APPTYPE_CORRECTION_ATTRIBUTE = "ReferenceAppTypeCorrection";
        public const string XML_EMPTY_MODULE_ATRRIBUTE = "emptyModule";
        public const string XML_LAYER_ATTRIBUTE = "layer";
        /// <summary>
        /// "readonly" here and "readOnly" in XML_READ_ONLY_CAMEL_CASE_ATTRIBUTE are different
        /// attribute names.
        /// </summary>
        public const string XML_READ_ONLY_ATTRIBUTE = "readonly";
        public const string XML_WRITE_ONLY_ATTRIBUTE = "writeonly";
        public const string XML_IGNORE_VALIDATION_ATTRIBUTE = "ignoreValidation";
        public const string XML_RTM_LOGCODE_ATTRIBUTE = "rtmLogcode";
        public const string XML_IGNORE_VIEW_IF_RTM_SUPPORTED_ATTRIBUTE = "IgnoreViewIfRtmSupported";
        public const string XML_VERSION_ATTRIBUTE = "version";
        public const string XML_BIN_FILENAME_ATTRIBUTE = "libName";


        public const string XML_PVC_INDICES = "PVC_INDICES";

        public const string XML_COMMON = "Common";
        public const string XML_VOCODER_DEPENDENT = "VocoderDependant";
        public const string XML_VOLUME = "Volume";

        public const string XML_INSTANCE_ID_ATTRIBUTE = "instance_id";
        public const string XML_MODULE_ID_ATTRIBUTE = "module_id";
        /// <summary>
        /// The attribute has to be spelled in the file exactly as this value is.
        /// </summary>
        public const string XML_PARENT_TOPOLOGY_ID_ATTRIBUTE = "paraentTopologyId";

        /// <summary>
        /// Attribute or node text compared by exact match, so "newadded" would not count.
        /// </summary>
        public const string OPEN_DSP_NEWADDED_MARK = "NewAdded";
        //End of Open DSP workspace file attribute and node

        public const string AREA_NAME_AUDIO_POPP = "AUDIO_POPP";
        /// <summary>
        /// The area names are all upper case with underscores; the TX and RX forms extend the plain
        /// POPP name.
        /// </summary>
        public const string AREA_NAME_AUDIO_POPP_TX = "AUDIO_POPP_TX";
        public const string AREA_NAME_AUDIO_POPP_RX = "AUDIO_POPP_RX";
        public const string AREA_NAME_VOICE_COPP_TX = "VOICE_COPP_TX";
        public const string AREA_NAME_VOICE_COPP_RX = "VOICE_COPP_RX";
        public const string AREA_NAME_AFE_TX = "AFE_TX";
        public const string AREA_NAME_AFE_RX = "AFE_RX";

        /// <summary>
        /// One node name per DSP kind; CDSP_WORKSPACEFILE_NODE_NAME holds "CodecOpenDSP", the same
        /// as WORKSPACE_OPENDSP_INFO_NODE.
        /// </summary>
        public const string OPENDSP_WORKSPACEFILE_NODE_NAME = "OpenDSP";
        public const string ADSP_WORKSPACEFILE_NODE_NAME = "ADSP";
        public const string CDSP_WORKSPACEFILE_NODE_NAME = "CodecOpenDSP";
        public const string WDSP_WORKSPACEFILE_NODE_NAME = "WDSP";
        public const string WHS_WORKSPACEFILE_NODE_NAME = "WHS";
        public const string KYMERA_WORKSPACEFILE_NODE_NAME = "KYMERA";

        /// <summary>
        /// These are mixed case ("Tx") while DIRECTION_TX below is "TX"; ordinal comparison treats
        /// them as different.
        /// </summary>
        public const string APPTYPE_DIRECTION_BOTH = "Both";
        public const string APPTYPE_DIRECTION_TX = "Tx";
        public const string APPTYPE_DIRECTION_RX = "Rx";

        public const string DIRECTION_TX = "TX";
        public const string DIRECTION_RX = "RX";
        public const string DIRECTION_BOTH = "BOTH";

        /// <summary>
        /// Lower case, unlike bool.ToString(), which gives "True" and "False", so writing a bool
        /// straight into XML does not produce these values; bool.Parse ignores case and accepts
        /// both.
        /// </summary>
        public const string XML_ATTRIBUTE_VALUE_TRUE = "true";
        public const string XML_ATTRIBUTE_VALUE_FALSE = "false";
        /// <summary>
        /// Same text as XML_HIDE_ATTRIBUTE, but used as a value where that one is an attribute
        /// name.
        /// </summary>
        public const string XML_ATTRIBUTE_VALUE_HIDE = "hide";
        public const string XML_ATTRIBUTE_VALUE_BASIC = "basic";

        public const string XML_AUDSEQ_COPPTOP_NODE_NAME = "AudCoppTop";
        public const string XML_AUDSEQ_POPPTOP_NODE_NAME = "AudPoppTop";
        public const string XML_AUDSEQ_AFETOP_NODE_NAME = "AfeTop";
        public const string XML_AUDSEQ_LSMTOP_NODE_NAME = "LsmTop";

        public const string NETWORK_NAME_GSM = "GSM";
        public const string NETWORK_NAME_CDMA = "CDMA";
        public const string NETWORK_NAME_WCDMA = "WCDMA";
        public const string NETWORK_NAME_VOIP = "VOIP";
        public const string NETWORK_NAME_VOLTE = "VOLTE";

        /// <summary>
        /// "NONE" in upper case, while VOC_OPERATING_MODE_NONE and VOC_SR_NONE are "None".
        /// </summary>
        public const string VOCODER_NONE = "NONE";
        public const string VOCODER_13K = "13K";
        public const string VOCODER_EVRC = "EVRC";
        public const string VOCODER_4GV_NB = "4GV_NB";
        public const string VOCODER_4GV_WB = "4GV_WB";
        public const string VOCODER_4GV_NW = "4GV_NW";
        public const string VOCODER_4GV_NW2K = "4GV_NW2K";
        public const string VOCODER_AMR_WB = "AMR_WB";
        public const string VOCODER_AMR_NB = "AMR_NB";
        /// <summary>
        /// The only vocoder value with a lower-case letter, so upper-casing input before matching
        /// would miss it.
        /// </summary>
        public const string VOCODER_EAMR = "eAMR";
        public const string VOCODER_EFR = "EFR";
        public const string VOCODER_FR = "FR";
        public const string VOCODER_HR = "HR";
        public const string VOCODER_EVS = "EVS";

        //Information related to voc operating mode
        public const string VOC_OPERATING_MODE_NONE = "None";
        /// <summary>
        /// The operating mode values equal the VOC_SR values below one for one; for example
        /// VOC_OPERATING_MODE_WB == VOC_SR_WB is true.
        /// </summary>
        public const string VOC_OPERATING_MODE_NB = "8KHz";
        public const string VOC_OPERATING_MODE_WB = "16KHz";
        public const string VOC_OPERATING_MODE_SWB = "32KHz";
        public const string VOC_OPERATING_MODE_FB = "48KHz";

        //Information related to voc sampling rate
        public const string VOC_SR_NONE = "None";
        public const string VOC_SR_NB = "8KHz";
        public const string VOC_SR_WB = "16KHz";
        public const string VOC_SR_SWB = "32KHz";
        public const string VOC_SR_FB = "48KHz";

        /// <summary>
        /// Four distinct upper-case enable modes; the DEFAULT and FORCED pairs differ only in their
        /// first word.
        /// </summary>
        public const string ENABLE_MODE_DEFAULT_OFF = "DEFAULT_OFF";
        public const string ENABLE_MODE_DEFAULT_ON = "DEFAULT_ON";
        public const string ENABLE_MODE_FORCED_OFF = "FORCED_OFF";
        public const string ENABLE_MODE_FORCED_ON = "FORCED_ON";

        //Audio sequencer
        //XML attributes and whatnot
        public const string XML_AUDSEQ_MOD_USELPM_ATTRIBUTE = "UseLPM";
        public const string XML_AUDSEQ_MOD_DATA_ATTRIBUTE = "Data";

        public const string XML_AUDIO_EC_UNIQUEPOLICY_ATTRIBUTE = "UniquePairPolicy";
        public const string XML_TBL_INDEX_NAME_AUD_AFE_SAMPLE_RATE = "Samplerate";
        public const string XML_TBL_INDEX_NAME_VOC_NETWORK = "Network";
        public const string XML_TBL_INDEX_NAME_VOICE_SAMPLE_RATE = "VocSamplerate";
        /// <summary>
        /// Each prefix ends in an underscore, so appending a suffix gives a name such as
        /// "UnknownModule_" + "3" = "UnknownModule_3".
        /// </summary>
        public const string NEW_TOPOLOGY_NAME_PREFIX = "UnknownTopology_";
        public const string NEW_MODULE_NAME_PREFIX = "UnknownModule_";
        public const string NEW_PARAM_NAME_PREFIX = "UnknownParameter_";
        /// <summary>
        /// "metaData" here and "MetaData" in XML_META_DATA_ELEMENT_NAME1 are different element
        /// names.
        /// </summary>
        public const string XML_META_DATA_ELEMENT_NAME = "metaData";
        public const string XML_KEY_ATTRIBUTE = "key";
        public const string XML_PAYLOAD_ATTRIBUTE = "payload";
        public const string XML_INFO_ATTRIBUTE = "info";
        public const string XML_ATTRIBUTE_DYNAMIC = "dynamicModule";
        public const string XML_ATTRIBUTE_PROCID = "procID";
        public const string PROCID_DEFINITIONS = "PROCID_LIST";

        public const string XML_GATEWAY_NODE_NAME = "GATEWAY_TOPOLOGY";

        public const string XML_GROUP_DEVICE_CONFIG_LIST_NODE_NAME = "GROUP_DEVICE_CONFIG_LIST";
        public const string XML_GROUP_DEVICE_CONFIG_NODE_NAME = "GROUP_DEVICE_CONFIG";
        public const string XML_GROUP_DEV_CONFIG_ID_LIST_NODE_NAME = "GROUP_DEV_CONFIG_ID_LIST";
        public const string XML_GROUP_DEV_CONFIG_PORT_ID_LIST_NODE_NAME = "GROUP_DEV_CONFIG_PORT_ID_LIST";
        public const string XML_GROUP_DEV_CONFIG_ID_ATTRIBUTE = "group_ID";
        /// <summary>
        /// Stored as hex text with a "0x" prefix, like the AANC ids above.
        /// </summary>
        public const string GROUP_DEVICES_PARAM_ID = "0x0001314E";
        public const string XML_TDM_SLOT_CONFIG_NODE_NAME = "TDM_SLOT_CONFIG";
        public const string XML_TDM_SLOT_CONFIG_V2_NODE_NAME = "TDM_SLOT_CONFIG_V2";
        public const string XML_TDM_SLOT_SYNC_CONFIG_NODE_NAME = "TDM_SLOT_SYNC_CONFIG";
        public const string XML_TDM_SLOT_CONFIG_BITWIDTH_NODE_NAME = "TDM_SLOT_CONFIG_BITWIDTH";
        public const string XML_TDM_SLOT_CONFIG_NUMBER_OF_CHANNELS_NODE_NAME = "TDM_SLOT_CONFIG_NUMBER_OF_CHANNELS";
        public const string XML_TDM_SLOT_CONFIG_DATA_OFFSET_NODE_NAME = "TDM_SLOT_CONFIG_DATA_OFFSET";
        public const string XML_TDM_SLOT_CONFIG_DATA_ALIGN_TYPE_NODE_NAME = "TDM_SLOT_CONFIG_DATA_ALIGN_TYPE";
        public const string XML_CONFIG_ITEM_NODE_NAME = "CONFIG_ITEM";
        public const string XML_GRPDEVCONFIG_EDITED_REMOVED_ATTRIBUTE = "GroupDevConfigRemoved";
        public const string XML_TDMSLTCONFIG_EDITED_REMOVED_ATTRIBUTE = "TDMSlotConfigRemoved";

        // default paths to codec plugin items
        public const string DEFAULT_CODEC_PLUGIN_PATH = @"Plugin\CodecPlugin";

        //Codec Workspace datail
        public const string XML_CODEC_BLOCK_LIST = "CODEC_BLOCK_LIST";
        /// <summary>
        /// Same values as CODEC_BLOCK_LIST_INFO_NODE and CODEC_BLOCK_INFO_NODE.
        /// </summary>
        public const string XML_CODEC_BLOCK = "CODEC_BLOCK";
        public const string XML_CB_CDSP = "CB_CDSP";

        /// <summary>
        /// Full file names with extension, in mixed case; the extension part equals FILE_EXT_ACDB.
        /// </summary>
        public const string AMDB_FILE_NAME = "adsp_avs_config.acdb";
        public const string CODEC_FILE_NAME = "Codec_cal.acdb";

        public const string XML_ACDB_AMDB_SUPPORT = "ACDB_AMDB_SUPPORT";

        public const string AMDB_SWPNAME = "AMDB";

        //TDM specific Constants
        public const string TDM_DEV_TYPE_ID = "0x000131E9";
        public const string XML_GROUP_TDM_DEVICE_CONFIG_LIST = "GROUP_TDM_DEVICE_CONFIG_LIST";
        public const string XML_GROUP_TDM_DEVICE_CONFIG_NODE_NAME = "GROUP_TDM_DEVICE_CONFIG";
        public const string TDM_SLOT_CONFIG_BITWIDTH_32 = "TDM_SLOT_CONFIG_BITWIDTH_32";
        public const string TDM_DEVICE_TYPE = "TDM_DEVICE_TYPE";
        /// <summary>
        /// Contains spaces, so it is display text; XML names can't contain spaces.
        /// </summary>
        public const string GROUP_TDM_CONFIG_TABITEM = "Group TDM configuration";
        public const string TDM_SLOT_CONFIG_CHANNELS = "TDM_SLOT_CONFIG_CHANNELS";
        public const string TDM_DEV_CONFIG_SAMPLERATE_LIST = "TDM_DEV_CONFIG_SAMPLERATE_LIST";
        public const string SLOT_WIDTH_DATA = "SLOT_WIDTH_DATA";
        public const string TDM_AFESLOTNO_LIST = "TDM_AFESLOTNO_LIST";
        public const string XML_GROUP_DEV_CONFIG_IDS_ATTRIBUTE = "Group_IDs";
        public const string STR_NO_OF_ENTRIES = "NoOfEntries";
        public const string STR_GROUP_TDM_DEV_CONFIG = "GroupTDMDeviceConfig";
        public const string STR_TDM_SLOT_CONFIG = "TDMSlotConfig";

        //for ACDB DEF file
        public const string XML_CONFIG_ELEMENT_ARRAY_NODE = "CONFIG_ELEMENT_ARRAY";

        public const string XML_ACDBVERSION_NODE = "ACDB_VERSION";
        /// <summary>
        /// The four version attributes are lower case; each names one part of the version on the
        /// ACDB_VERSION element.
        /// </summary>
        public const string XML_ATTRIBUTE_MAJOR = "major";
        public const string XML_ATTRIBUTE_MINOR = "minor";
        public const string XML_ATTRIBUTE_REVISION = "revision";
        public const string XML_ATTRIBUTE_CPLNUM = "cplnum";

        /// <summary>
        /// Same value as XML_DEFINIIONS_NODE_NAME.
        /// </summary>
        public const string DEFINITIONS_NODE_NAME = "DEFINITIONS";
 
        public const string CONSTANT_LIST_NONE_NAME = "CONSTANT_LIST";

        public const string BASE_DATA_TYPE_LIST_NODE_NAME = "BASE_DATA_TYPE_LIST";

        public const string ENUMS_LIST_NODE_NAME = "ENUMS_LIST";

        public const string STRUCT_LIST_NODE_NAME = "STRUCT_LIST";

        /// <summary>
        /// Same values as SESSION_XML_INTERFACE_LIST_NODE_NAME and XML_INTERFACES_NODE_NAME2.
        /// </summary>
        public const string INTERFACE_LIST_NODE_NAME = "INTERFACE_LIST";
        public const string INTERFACE_NODE_NAME = "INTERFACE";

        public const string XML_VERSIONBYTESSTART_ATTRIBUTE = "versionBytesStart";
        public const string XML_VERSIONBYTESLENGTH_ATTRIBUTE = "versionBytesLength";
        public const string XML_VERSIONOFFSET_ATTRIBUTE = "versionOffset";
        public const string XML_VERSIONLENGTH_ATTRIBUTE = "versionLength";

        /// <summary>
        /// Same value as XML_DATAVIEW_NODE_NAME; SPEC_VIEW and SPEC_VIEW_RTC are separate names.
        /// </summary>
        public const string DATA_VIEW_NODE_NAME = "DATA_VIEW";
        public const string SPEC_VIEW_NODE_NAME = "SPEC_VIEW";
        public const string SPEC_VIEW_RTC_NODE_NAME = "SPEC_VIEW_RTC";
        public const string RT_VIEW_NODE_NAME = "RT_VIEW";
        public const string MODULE_LIST_NODE_NAME = "MODULE_LIST";
        public const string SIMILAR_MODULE_LIST_NODE_NAME = "SIMILAR_MODULES_LIST";
        public const string MODULE_NODE_NAME = "MODULE";
        public const string MODULE_GROUP_NODE_NAME = "MODULE_GROUP";
        public const string VERSION_NODE_NAME = "VERSION";
        public const string XML_GAIN_DEP_TABLE_ATTRIBUTE = "gainDepTable";
        /// <summary>
        /// Register attributes are lower case while the revision attributes below use capitals.
        /// </summary>
        public const string XML_REGISTER_ADDRESS_ATTRIBUTE = "address";
        public const string XML_REGISTER_BITS_ATTRIBUTE = "bits";
        public const string XML_PAGE_NAME_ATTRIBUTE = "page_name";
        public const string XML_PAGE_ID_ATTRIBUTE = "page_id";
        public const string XML_CODEC_ID_V_1_2_ATTRIBUTE = "ID_V_1_2";
        public const string XML_MAJOR_REV_ATTRIBUTE = "MajorRevision";
        public const string XML_MINOR_REV_ATTRIBUTE = "MinorRevision";
        public const string XML_PAGE_NODE = "PAGE";
        public const string XML_REGISTER_NODE = "REGISTER";
        public const string XML_BITFIELD_NODE = "BITFIELD";

        /// <summary>
        /// Same value as XML_CONFIG_ELEMENT_NODE.
        /// </summary>
        public const string CONFIG_ELEMENT_NODE_NAME = "CONFIG_ELEMENT";

        public const string XML_BYTE_ARRAY_ATTRIBUTE_VALUE = "byteArray";

        public const string XML_GROUP_ELEMENT_NODE_NAME = "GROUP_ELEMENT";
        public const string XML_GROUP_ATTRIBUTE = "group";
        /// <summary>
        /// "subGroup" with a capital G, while H2XML_ATTRIBUTE_SUBGROUP is "subgroup"; the two name
        /// different attributes.
        /// </summary>
        public const string XML_SUBGROUP_ATTRIBUTE = "subGroup";
        public const string XML_LENGTH_ATTRIBUTE = "length";

        public const string XML_ISBASICRTMPARAM_ATTRIBUTE = "isBasicRTMParam";
        public const string XML_RTMPLOTTYPE_ATTRIBUTE = "rtmPlotType";

        public const string XML_PIN_INFO_NODE_NAME = "Pin_Info";
        public const string XML_SUPPORT_WDSP_NODE_NAME = "SUPPORT_WDSP";
        public const string WDSP_USECASE_LIST_NODE_NAME = "USECASE_LIST";
        public const string WDSP_SGT_LIST_NODE_NAME = "SUBGRAPHTYPE_LIST";
        public const string WDSP_DEV_PROPERTIES_DEF_NODE_NAME = "WDSP_DEVICE_PROPERTIES";
        public const string WDSP_GLB_PROPERTIES_DEF_NODE_NAME = "WDSP_GLOBAL_PROPERTIES";
        public const string TOPOLOGY_NAME = "Topology_Name";
        public const string WDSP_USECASE_NODE_NAME = "USECASE";
        public const string WDSP_SGT_NODE_NAME = "SGT";
        public const string XML_META_DATA_ELEMENT_NAME1 = "MetaData";
        public const string XML_PIN_TYPE_STATIC_VALUE = "Static";
        public const string XML_PIN_TYPE_DYNAMIC_VALUE = "Dynamic";
        /// <summary>
        /// "Type" with a capital T, unlike XML_TYPE_ATTRIBUTE; the same split holds for "Max" on
        /// XML_MAX_ATTRIBUTE2 against "max".
        /// </summary>
        public const string XML_TYPE_ATTRIBUTE2 = "Type";
        public const string XML_INPUT_PINS_ELEMENT_NAME = "Input_Pins";
        public const string XML_OUTPUT_PINS_ELEMENT_NAME = "Output_Pins";
        public const string XML_MAX_ATTRIBUTE2 = "Max";
        public const string XML_PIN_ID_SIZE_ATTRIBUTE = "PinIDSize";
        public const string XML_POLICY_ATTRIBUTE = "policy";
        public const string XML_BYTE_SIZE_ATTRIBUTE = "byteSize";
        public const string XML_BYTE_OFFSET_ATTRIBUTE = "byteOffset";
        public const string XML_DEFAULT_ATTRIBUTE = "default";
        public const string XML_VISIBILITY_ATTRIBUTE = "visibility";
        public const string XML_READ_ONLY_CAMEL_CASE_ATTRIBUTE = "readOnly";
        public const string XML_DISPLAY_TYPE_ATTRIBUTE = "displayType";
        public const string XML_DESCRIPTION_ATTRIBUTE = "description";
        public const string XML_DATAFORMAT_ATTRIBUTE = "dataFormat";
        public const string XML_TYPE_UNSIGNED_ATTRIBUTE = "typeUnSigned";
        public const string XML_TYPE_INCREMENT_ATTRIBUTE = "increment";
        public const string XML_TYPE_DEFAULT_FILE_ATTRIBUTE = "defaultFile";
        public const string XML_ARRAY_DEFAULT_ATTRIBUTE = "arrayDefault";
        public const string XML_FORMULA_ATTRIBUTE = "formula";
        public const string XML_FORMULA_REV_ATTRIBUTE = "formula_revs";
        public const string XML_UNITSTRING_ATTRIBUTE = "unit";

        public const string XML_DEPENDENT_ATTRIBUTE = "dependent";
        public const string XML_UIPRECISION_ATTRIBUTE = "uiValPrecision";

        /// <summary>
        /// The display values are lower case except "bitMask", which has a capital M and must be
        /// matched that way.
        /// </summary>
        public const string XML_ATTRIBUTE_VALUE_SLIDER = "slider";
        public const string XML_ATTRIBUTE_VALUE_DROPDOWN = "dropdown";
        public const string XML_ATTRIBUTE_VALUE_CHECKBOX = "checkbox";
        public const string XML_ATTRIBUTE_VALUE_DUMP = "dump";
        public const string XML_ATTRIBUTE_VALUE_BITFIELD = "bitfield";
        public const string XML_ATTRIBUTE_VALUE_FILE = "file";
        public const string XML_ATTRIBUTE_VALUE_QFORMATTED = "qformatted";
        public const string XML_ATTRIBUTE_VALUE_TEXTBOX = "textbox";
        public const string XML_ATTRIBUTE_VALUE_DBTEXTBOX = "dbtextbox";
        public const string XML_ATTRIBUTE_VALUE_BITMASK = "bitMask";

        //for H2XML to support quisite features
        public const uint CUSTOM_BWE_FEATURE_ID = 78424;
        /// <summary>
        /// These ids are plain decimal values of type uint, so each must fit 0 to 4294967295; the
        /// six values are all distinct.
        /// </summary>
        public const uint FEATURE_ID_NONE = 77962;
        public const uint CUSTOM_FEATURE_CFG_MODULE = 78425;
        public const uint CUSTOM_FEATURE_CFG_PARAM = 78426;
        public const uint OBVIRO_BBWE_CFG_MODULE = 77989;
        public const uint OBVIRO_BBWE_CFG_PARAM = 77990;

        public const string XML_ATTRIBUTE_PASTE = "paste";
        public const string XML_NODE_NAME_RANGELIST = "RANGE_LIST";
        public const string XML_ATTRITUTE_DEFAULTS = "DEFAULTS";
        /// <summary>
        /// A two-character delimiter; joining "A" and "B" with it gives "A::B", and splitting needs
        /// the string overload of Split so the pair isn't treated as two single colons.
        /// </summary>
        public const string XML_ELEMENT_DELIMITER = "::";

        public const string DEFAULT_DEPENDENCIES_NODE = "DEFAULT_DEPENDENCIES";

        public const string XML_HORSEQ_ATTRIBUTE = "HorSeq";
        public const string XML_VERSEQ_ATTRIBUTE = "VerSeq";

        public const string REVS_FORMULA_STR_SPECIAL_1 = "SpecialFormula1";

        /// <summary>
        /// Same value as XML_VISIBILITY_ATTRIBUTE; the plot type attribute here is "plottype" while
        /// XML_RTMPLOTTYPE_ATTRIBUTE is "rtmPlotType".
        /// </summary>
        public const string H2XML_ATTRIBUTE_VISIBILITY = "visibility";
        public const string H2XML_ATTRIBUTE_RTMPLOTTYPE = "plottype";
        public const string H2XML_ATTRIBUTE_BASICVIEW = "inBasicView";
        public const string H2XML_ATTRIBUTE_DATAFORMAT = "dataFormat";
        public const string H2XML_ATTRIBUTE_GROUP = "group";
        public const string H2XML_ATTRIBUTE_SUBGROUP = "subgroup";
        public const string H2XML_ATTRIBUTE_INDEX = "index";
        public const string H2XML_ATTRIBUTE_INDEX_MAX = "indexMax";
        public const string H2XML_ATTRIBUTE_INDEX_MIN = "indexMin";
        public const string H2XML_ATTRIBUTE_GROUPSET = "groupSet";
        public const string H2XML_ATTRIBUTE_CHANNEL = "channel";
        public const string H2XML_ATTRIBUTE_GROUPINDEXBASEDON = "groupIndexBasedOn";
        public const string H2XML_NODE_GROUP = "GROUP";
        public const string H2XML_NODE_SUBGROUP = "SUBGROUP";
        public const string H2XML_NODE_GROUPINDEX = "GROUPINDEX";
        public const string H2XML_NODE_RTMPLOTTYPE = "RTMPLOTTYPES";
        public const string H2XML_NODE_CHANNEL = "CHANNEL";
        public const string H2XML_NODE_INDEX = "INDEX";
        // Target Specific XML tags for AFE
        public const string XML_AFETDMDATAFORMAT_LIST_NODE_NAME = "AFETDMDATAFORMAT_LIST";
        public const string XML_AFE_PORT_TDM_SYNC_DATA_NODE_NAME = "AFE_PORT_TDM_SYNC_DATA";
        public const string XML_AFE_PORT_TDM_SYNC_SRC_NODE_NAME = "AFE_PORT_TDM_SYNC_SRC";
        public const string XML_AFE_PORT_TDM_CTRL_DATA_NODE_NAME = "AFE_PORT_TDM_CTRL_DATA";
        public const string XML_AFE_PORT_TDM_SYNC_PULSE_NODE_NAME = "AFE_PORT_TDM_SYNC_PULSE";
        public const string XML_AFE_PORT_TDM_DATA_DELAY_NODE_NAME = "AFE_PORT_TDM_DATA_DELAY";

        // added to suppport DISPLAY TABLE XML
        public static string XML_MODULE_INFO_NODE_NAME = "ModuleInfo";

        /// <summary>
        /// Also a static field, with the same run-time behaviour as the one above.
        /// </summary>
        public static string  XML_PIN_NODE_NAME ="Pin";

        //for H2XML Support feature name to ID
        public static string XML_PID_FWK_ATTRIBUTE = "PID_fwk";

    }
}

using obviro.mm.avt.UtilityLib;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3
{
    // The identifier sets below are named by the converters, but no file of the project holds
    // their values. The values here were chosen for this project: table ids continue after the
    // ones that the session manager's ACDBConstants chose (0x30 to 0x3C), table definition ids
    // after its 0x2xx definition tables, and property, module and parameter ids lie in 0x135xx,
    // apart from every id that the project's files use. Where a member means the same as an id
    // that the project already has, it takes that id (noted at the member).

    /// <summary>
    /// Calibration table ids of older file layouts, as the converters pass them to the file
    /// managers.
    /// </summary>
    public enum ModuleIndex : uint
    {
        LSM_v2_7_Module_Index = 0x00000040,
    }

    /// <summary>
    /// Table ids of per-file data.
    /// </summary>
    public static class FILE_TYPE
    {
        public const uint FILE_TYPE_DEVICE_ABSENT = 0x00000045;
    }

    /// <summary>
    /// Table ids by table category.
    /// </summary>
    public enum TABLE_CATEGORY : uint
    {
        TABLE_CALIBRATION_INDEPENDENT = 0x00000041,
        TABLE_DEVICE_INDEPENDENT = 0x00000042,
        TABLE_VOICE_CONTROL = 0x00000043,
    }

    /// <summary>
    /// Table ids of audio processing tables.
    /// </summary>
    public static class AudioProcType
    {
        public const uint WDSP_TX_BE = 0x00000044;
    }

    /// <summary>
    /// Table definition ids that the converters look up in the session manager.
    /// </summary>
    public static class HardCodedIDs
    {
        public const uint
            VOICEPROC_GAIN_TABLE = 0x00000301,
            PARAM_AM_CUST_SUBID_PARAMS_TABLE = 0x00000302,
            ADM_CUST_POST_PARAMS_TABLE = 0x00000303,
            ADM_AANC_FF_FB_TABLE = 0x00000304,
            PARAM_MODULE_ANC_CONFIG_TABLE = 0x00000305;
    }

    /// <summary>
    /// Device property ids.
    /// </summary>
    public static class PropertyIDs
    {
        public const uint
            // Same property as ACDBV3DevicePropertyPIDS.SUPPORT_RX_AANC.
            AANC_SUPPORT_RX = ACDBV3DevicePropertyPIDS.SUPPORT_RX_AANC,
            // Same property as ACDBV3DevicePropertyPIDS.SUPPORT_TX_AANC.
            AANC_SUPPORT_TX = ACDBV3DevicePropertyPIDS.SUPPORT_TX_AANC,
            // Same property as ACDBV3DevicePropertyPIDS.SUPPORT_WDSP_PID.
            WDSP_ENABLE = ACDBV3DevicePropertyPIDS.SUPPORT_WDSP_PID,
            // Same property as ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, the voice
            // topology that DeviceProperties.GetVoiceTopology reads.
            PROPERTY_ID_VOICE_TOPOLOGY_TABLE_VALUE = ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID,
            AANC_DELAY = 0x00013501,
            ADM_CUSTOM_POST_TOPOLGY = 0x00013502,
            ANC_MODE_SUPPORTED = 0x00013503,
            ANC_SELECTABLE_PASSIVE_SUPPORT = 0x00013504,
            DIRECT_PORT = 0x00013505;
    }

    /// <summary>
    /// Property ids that the file managers hold per device.
    /// </summary>
    public enum ACDBFileManagerPropIDEnum : uint
    {
        PROP_ID_FLUENCE_DYNAMIC_MODULE_IDS_LIST = 0x00013506,
    }

    /// <summary>
    /// Voice topology ids written as the voice topology property.
    /// </summary>
    public static class PropertyValuesIds
    {
        public const uint
            VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE3_TOPOLOGY = 0x00013507,
            VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE7_TOPOLOGY = 0x00013508;
    }

    /// <summary>
    /// Module ids.
    /// </summary>
    public static class ModuleID
    {
        public const uint
            // Same id as the ANC parameter that Convert_9_0_6_to_9_0_7 checks
            // (0x1312C).
            ANC_CONFIG_MODULE = ParameterIDs.PARAM_ANC_CONFIG,
            CUSTOM_ANC_MODULE = 0x00013509;
    }

    /// <summary>
    /// Modules of the WDSP processor.
    /// </summary>
    public static class ModuleIDs
    {
        public const uint
            PARAMETER_TIMER_MODULE_ID = 0x0001350A,
            PARAMETER_QUEUE_MODULE_ID = 0x0001350B,
            SAL_MODULE_ID = 0x0001350C,
            WDSP_HW_ACCELERATOR_MODULE_ID = 0x0001350D;
    }

    /// <summary>
    /// Parameter ids.
    /// </summary>
    public static class ParameterIDs
    {
        public const uint
            // The ANC parameter that Convert_9_0_6_to_9_0_7 checks.
            PARAM_ANC_CONFIG = 0x0001312C,
            PARAM_GROUP_ANC_DEFAULT_CONFIG = 0x0001350E,
            PARAM_QUEUE_DEALLOC_SPACE = 0x0001350F,
            PARAM_QUEUE_CREATE_QUEUE_ID = 0x00013510,
            PARAM_QUEUE_DELETE_QUEUE_ID = 0x00013511,
            PARAM_TIMER_EXPIRY_VALUE = 0x00013512,
            PARAM_TIMER_PERIODIC_VALUE = 0x00013513,
            PARAM_QUEUE_RESERVE_SPACE = 0x00013514,
            PARAM_QUEUE_RESERVE_SPACE_BACKUP = 0x00013515,
            PARAM_ACCELERATOR_CTRL = 0x00013516,
            PARAM_SAL_LAST_RMT_LOGTIME = 0x00013517;
    }

    /// <summary>
    /// ADSP module and parameter ids.
    /// </summary>
    public enum AUDIO_ADSPMODULES : uint
    {
        AUDPROC_ID = 0x00013518,
        AUDPROC_PARAM_ID_ENABLE_HIGH_THD_RESAMPLER = 0x00013519,
        VOICEPROC_TOPOLOGY_COMMON_ID = 0x0001351A,
        /// <summary>The AVC/RVE V2 parameter id that Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0
        /// uses.</summary>
        VOICE_PARAM_AVC_RVE_V2 = 0x00010E41,
    }

    /// <summary>
    /// Payload schema (version) ids of stored payloads.
    /// </summary>
    public enum ACDBStoragePayloadSchemaIDEnum : uint
    {
        VOCODER_ENCODER_MODE_ACDB2_9_0 = 0x0001351B,
    }

    /// <summary>
    /// Voice processing sample rates in Hz, as SYSDEF_VOCPROC_SAMPLERATE counts them.
    /// </summary>
    public enum VOCPROC_SAMPLERATE : uint
    {
        VOCPROC_SAMPLERATE_16000 = 16000,
    }

    /// <summary>
    /// Sample rates of voice processing calibration data, in Hz.
    /// </summary>
    public enum VocProcessorCalDataSampleRate : uint
    {
        SR_16k = 16000,
    }

    /// <summary>
    /// Global property ids of the custom topologies.
    /// </summary>
    public enum AcdbPropertyInfo : uint
    {
        /// <summary>Same property as ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY:
        /// per topology its id, names, area and modules.</summary>
        AVCS_CUSTOM_TOPOLOGIES = ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY,
        /// <summary>Same property as ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, which
        /// the session manager sets with an AVCSTopologySeqInfo.</summary>
        AVCS_CUSTOM_TOPOLOGIES_SEQUENCE = ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY,
    }

    /// <summary>
    /// Bit numbers of a topology's configuration flags. The audio COPP is bit 0, the bit that
    /// Convert_9_0_4_to_9_0_5 takes for any configuration other than these.
    /// </summary>
    public enum TopoConfigIndex
    {
        COPP_TX = 1,
        AFE_TX = 2,
        LSM = 3,
    }

    /// <summary>
    /// A topology's configuration flags: one bit per area, at TopoConfigIndex's bit numbers.
    /// </summary>
    public enum AVCS_TOPO_CONFIG : uint
    {
        AUDIO_COPP_TX = 1u << 0,
        VOC_COPP_TX = 1u << TopoConfigIndex.COPP_TX,
        AFE_TX = 1u << TopoConfigIndex.AFE_TX,
        LSM = 1u << TopoConfigIndex.LSM,
    }

    /// <summary>
    /// Voice network ids of the voice calibration indices.
    /// </summary>
    public static class VoiceNetwork
    {
        public const uint
            // Same id as ACDBV3VocNetworks.ACDB_NETWORK_ID_CDMA.
            NETWORK_ID_VOICE_CDMA = ACDBV3VocNetworks.ACDB_NETWORK_ID_CDMA,
            NETWORK_ID_VOICE_NB1 = 0x00013525,
            NETWORK_ID_VOICE_WB1 = 0x00013526,
            NETWORK_ID_VOICE_WB2 = 0x00013527;
    }

    /// <summary>
    /// Voice operating modes.
    /// </summary>
    public static class VoiceMode
    {
        // Same id as ACDBV3VocOpeartingModes.ACDB_VOC_OPERATING_MODE_NB.
        public const uint MODE_ID_VOICE_NB = ACDBV3VocOpeartingModes.ACDB_VOC_OPERATING_MODE_NB;
    }

    /// <summary>
    /// Media sample rates in Hz.
    /// </summary>
    public static class Media
    {
        // The wideband rate, ACDBV3VocSrs.ACDB_VOC_SR_WB.
        public const uint WB = ACDBV3VocSrs.ACDB_VOC_SR_WB;
    }
}

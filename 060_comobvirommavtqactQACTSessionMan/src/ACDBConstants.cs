namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    // The identifier sets below are named by the session manager's code, but no file of the
    // project holds their values. The values here were chosen for this project: each set is
    // distinct from the table ids of ResourcesLibrary.ACDBCalTableIds (0x01 to 0x2F) and from the
    // property ids of ResourcesLibrary's property classes, except where a member means the same as
    // an id the project already has (noted at the member). Files written by this project carry
    // these values; files made elsewhere with other values for the same names are not read as such.

    /// <summary>
    /// Calibration table ids that the session manager names but ACDBCalTableIds does not hold.
    /// </summary>
    public static class ACDBConstants
    {
        public enum ACDB_TABLE_ID : uint
        {
            /// <summary>The codec table (CDCLUT0 chunk); the first id free among the codec ids.</summary>
            CODEC = 0x0000001C,
            ACDB_AUDPROC_COPP_TOPOLOGY_DATA = 0x00000030,
            ACDB_AUDPROC_ASM_TOPOLOGY_DATA = 0x00000031,
            ACDB_AUDPROC_AFE_TOPOLOGY_DATA = 0x00000032,
            ACDB_AUDPROC_POPP_TOPOLOGY_DATA = 0x00000033,
            ACDB_AUDPROC_LSM_TOPOLOGY_DATA = 0x00000034,
            ACDB_MVM_COMMON_TOPOLOGY = 0x00000035,
            ACDB_CVP_COMMON_TOPOLOGY = 0x00000036,
            ACDB_VP_TX_DYNAMIC_COMMON = 0x00000037,
            ACDB_VP_RX_DYNAMIC_COMMON = 0x00000038,
        }
    }

    /// <summary>
    /// Voice header tables, in the same id space as the calibration tables.
    /// </summary>
    public enum TABLE_ID : uint
    {
        TID_VOICE_RX_ADDR_HEADER = 0x00000039,
        TID_VOICE_TX_ADDR_HEADER = 0x0000003A,
        TID_VOICE_RX_INSTANCE_HEADER = 0x0000003B,
        TID_VOICE_TX_INSTANCE_HEADER = 0x0000003C,
    }

    /// <summary>
    /// Ids of the definition tables that list the topologies of each processing area.
    /// </summary>
    public enum ACDBID : uint
    {
        ADSP_PP_TOPO_DEV_ACTIVE_TABLE_ID = 0x00000101,
        ADSP_PP_TOPO_DEV_STREAM_TABLE_ID = 0x00000102,
        ADSP_PP_TOPO_SPKR_PROT_ACTIVE_TABLE_ID = 0x00000103,
        ADSP_PP_TOPO_SPKR_PROT_STREAM_TABLE_ID = 0x00000104,
        ADSP_PP_TOPO_TX_AFE_TABLE_ID = 0x00000105,
        ADSP_PP_TOPO_AFE_PP_TABLE_ID = 0x00000106,
        ADSP_PP_TOPO_TX_VP_TABLE_ID = 0x00000107,
        ADSP_PP_TOPO_AANC_TABLE_ID = 0x00000108,
        ADSP_PP_TOPO_LSM_ACTIVE_TABLE_ID = 0x00000109,
        ADSP_PP_TOPO_LSM_STREAM_TABLE_ID = 0x0000010A,
        ADSP_PP_TOPO_WNS_TABLE_ID = 0x0000010B,
        ADSP_PP_TOPO_VSM_TABLE_ID = 0x0000010C,
        ADSP_PP_TOPO_VPM_TABLE_ID = 0x0000010D,
        ADSP_PP_TOPO_VOC_DEC_TABLE_ID = 0x0000010E,
        ADSP_PP_TOPO_VOC_TABLE_ID = 0x0000010F,
        ADSP_PP_TOPO_PIP_TABLE_ID = 0x00000110,
        ADSP_PP_TOPO_VOC_TICK2_TABLE_ID = 0x00000111,
        ADSP_PP_TOPO_VOC_PROC_TABLE_ID = 0x00000112,
        ADSP_PP_TOPO_AVC_VOL_TABLE_ID = 0x00000113,
        ADSP_PP_TOPO_INTERCHANNEL_TABLE_ID = 0x00000114,
        QSYNTH_VOC_TABLE_ID = 0x00000115,
    }

    /// <summary>
    /// Ids of the definition tables that list the modules of each processing area.
    /// </summary>
    public enum ADSP_QACT_TABLE_ID : uint
    {
        ADSP_QACT_TABLE_ID_AUDPROCMODULES_POPREMOVED = 0x00000201,
        ADSP_QACT_TABLE_ID_VOCPROCMODULES_POPREMOVED = 0x00000202,
        ADSP_QACT_TABLE_ID_LSMPROCMODULES = 0x00000203,
        ADSP_QACT_TABLE_ID_LSM_POPREMOVED = 0x00000204,
        ADSP_QACT_TABLE_ID_MATMODULES = 0x00000205,
        ADSP_QACT_TABLE_ID_MATMODULES_POPREMOVED = 0x00000206,
        ADSP_QACT_TABLE_ID_VPCMMODULES = 0x00000207,
        ADSP_QACT_TABLE_ID_VOICEPROCMODULES_POPREMOVED = 0x00000208,
    }

    /// <summary>
    /// Device property ids of the feature and topology properties that devices carry.
    /// </summary>
    public enum DynamicPropertyId : uint
    {
        /// <summary>Same property as ACDBV3DevicePropertyPIDS.SUPPORT_LISTEN.</summary>
        LISTEN = 0x00012E11,
        CALIBRATION = 0x00013401,
        RECORD = 0x00013402,
        MULTICHANNEL_CALIBRATION_SUPPORT = 0x00013403,
        AANC_ADAPTIVE = 0x00013404,
        AANC_FEEDBACK = 0x00013405,
        AANC_FEEDFORWARD = 0x00013406,
        ADSP_PP_TOPOLOGY_MAP = 0x00013407,
    }

    /// <summary>
    /// Device property ids that device editing treats apart.
    /// </summary>
    public enum DeviceProperty : uint
    {
        PROP_STREAM_TOPOLOGY_ID = 0x00013411,
        PROP_VOCODER_ID = 0x00013412,
        PROP_VOICE_NUM_OF_TX_CH = 0x00013413,
        PROP_VOCPROC_NUM_OF_RX_CH = 0x00013414,
        PROP_VOICE_RX_SAMPLING_RATE = 0x00013415,
        PROP_LSM_V2_SAMPLING_RATE = 0x00013416,
    }

    /// <summary>
    /// Index kinds of the audio topology list. An LSM topology is listed under 1, as the
    /// session manager's other LSM topology lists do.
    /// </summary>
    public enum AUDIO_ACDB_PROFILES_INDICES : uint
    {
        ACDB_LSM_TOPOLOGY_ID_INDEX = 1,
    }
}

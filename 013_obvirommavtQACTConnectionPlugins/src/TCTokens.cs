/*
 * Collects shared names for an XML layout and a set of numeric command codes. TCTokens holds
 * string constants for element and attribute names, and TargetCommands gives each operation a
 * fixed integer code. Neither type has state or behavior; both exist for callers to use when
 * building or reading XML and when choosing a command. Because all values are compile-time
 * constants, callers pick up a changed value only after they are recompiled.
 */
using System;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// A static class cannot be instantiated, and each const string is copied into the code that
    /// uses it.
    /// </summary>
    public static class TCTokens 
    {

        public const String XML_RTC_AUDIO_NODE_NAME = "AUDIO_RTC";
        public const String XML_RTC_VOICE_NODE_NAME = "VOICE_RTC";
        public const String XML_RTC_ACT_DEV_NODE_NAME = "ACTIVE_DEVICE";
        public const String XML_RTC_COPP_HANDLE_NODE_NAME = "COPP_HANDLE";
        public const String XML_RTC_POPP_HANDLE_NODE_NAME = "POPP_HANDLE";
        public const String XML_RTC_ROOT_NODE = "DSP_Calibration";
        public const String XML_NAME_ATTRIBUTE = "name";
        /// <summary>
        /// XML names are case-sensitive, so "ID" matches only that exact spelling.
        /// </summary>
        public const String XML_ID_ATTRIBUTE = "ID";
        public const String XML_RTC_USING_TOP_ATTRIBUTE = "Is_Topology";
        public const String XML_APPID_ATTRIBUTE = "appTypeID";
        public const String XML_RTC_SERVICE_ID_ATTRIBUTE = "service_ID";
        public const String XML_RTC_DSP_ID_ATTRIBUTE = "DSP_ID";
        /// <summary>
        /// "TopID" and "top_id" are two separate XML attributes, so use the one that the XML being
        /// read or written actually contains.
        /// </summary>
        public const String XML_TOPID_ATTRIBUTE = "TopID";
        public const String XML_TOP_ID_ATTRIBUTE = "top_id";
        public const String XML_RTC_AFE_PORTID_NODE_NAME = "AFE_PORTID";
        public const String XML_RTC_ADIE_HANDLE_NODE_NAME = "ADIE_HANDLE";

    }

    /// <summary>
    /// The underlying type is int. Casting an int with no matching member does not throw, so call
    /// Enum.IsDefined to check a received code. For example, (int)CMD_GET_DATA_RT is 256.
    /// </summary>
    public enum TargetCommands
    {
        CMD_GET_TARGETVERSION = 0x01,
        CMD_CHECK_CONNECTION = 0x02,
        CMD_GET_FILES_INFO = 0x03,
        CMD_QUERY_MAX_RESP_SIZE = 0x04,
        CMD_GET_FILE_DATA = 0x05,
        CMD_GET_NO_OF_TBL_ENTRIES_ON_HEAP = 0x06,
        CMD_GET_TBL_ENTRIES_ON_HEAP = 0x07,
        CMD_GET_ONLINE_DATA = 0x08,
        CMD_SET_ONLINE_DATA = 0x09,
        CMD_QUERY_ONLINE_VERSION = 0x0A,
        CMD_IS_PERSISTENCE_SUPPORTED = 0x0B,
        CMD_DELETE_DELTA_ACDB_FILES = 0x0C,
        CMD_BATCH_SET = 0x0D,
        /// <summary>
        /// The codes jump from 0x0D to 0xFB, so reordering members never shifts a code.
        /// </summary>
        CMD_GET_AUD_DEVICE_COPP_HANDLES = 0xFB,
        CMD_GET_AUD_POPP_HANDLES = 0xFC,
        CMD_GET_VOC_ALL_ACTIVE_STREAMS = 0xFD,
        CMD_GET_VOC_VS_COPP_HANDLES = 0xFE,
        CMD_GET_VOC_VC_DEVICES = 0xFF,
        CMD_GET_DATA_RT = 0x100,
        CMD_SET_DATA_RT = 0x101,
        CMD_GET_AUD_TOPOLOGY_COPP_HANDLES = 0x102,
        CMD_GET_VOC_VC_TOPOLOGIES = 0x103,
        CMD_GET_DSP_RTC_VERSION = 0x104,
        CMD_GET_AUD_POPP_HANDLES_V2 = 0x105,
        CMD_GET_VOC_AFE_ACTIVE_PORT_IDS = 0x106,
        CMD_GET_AUD_AFE_ACTIVE_PORT_IDS = 0x107,
        CMD_GET_DATA_AFE_RT = 0x108,
        CMD_SET_DATA_AFE_RT = 0x109,
        CMD_GET_DATA_AFE_SIDETONE_GAIN_RT = 0x10A,
        CMD_SET_DATA_AFE_SIDETONE_GAIN_RT = 0x10B,
        CMD_GET_AUD_DEVICE_COPP_HANDLES_V2 = 0x10C,
        CMD_GET_AUD_TOPOLOGY_COPP_HANDLES_V2 = 0x10D,
        CMD_GET_AUD_POPP_HANDLES_V3 = 0x10E,
        CMD_GET_VOC_AFE_ACTIVE_PORT_IDS_V2 = 0x10F,
        CMD_GET_AUD_AFE_ACTIVE_PORT_IDS_V2 = 0x110,
        CMD_GET_INSTANCE_DATA_RT = 0x111,
        CMD_SET_INSTANCE_DATA_RT = 0x112,
        CMD_GET_INSTANCE_DATA_AFE_RT = 0x113,
        CMD_SET_INSTANCE_DATA_AFE_RT = 0x114,
        /// <summary>
        /// Here the SET code (0x1F5, 501) is one lower than the GET code (0x1F6, 502), which is the
        /// reverse of the pairs above. A code cannot be found from its partner by adding one.
        /// </summary>
        CMD_GET_ADIE = 0x1F6,
        CMD_SET_ADIE = 0x1F5,
        CMD_GET_MULT_ADIE = 0x1F8,
        CMD_SET_MULT_ADIE = 0x1F7,
        CMD_GET_ADIE_RTC_VERSION = 0x1F9,
        CMD_GET_VOC_ADIE_HANDLES = 0x1FA,
        CMD_GET_DATA_ADIE_SIDETONE_RT = 0x1FB,
        CMD_SET_DATA_ADIE_SIDETONE_RT = 0x1FC,
        CMD_GET_CODEC_INFO = 0x1FD,
        CMD_GET_ADIE_V2 = 0x1FE,
        CMD_SET_ADIE_V2 = 0x1FF,
        CMD_GET_MULT_ADIE_V2 = 0x200,
        CMD_SET_MULT_ADIE_V2 = 0x201,
        /// <summary>
        /// The three FTS codes are consecutive, 751 to 753.
        /// </summary>
        CMD_FTS_OPEN_FILE = 0x2EF,
        CMD_FTS_CLOSE_FILE = 0x2F0,
        CMD_FTS_WRITE_FILE_DATA = 0x2F1,
        CMD_MCS_REC = 0x321,
        CMD_MCS_START_PLAYBACK = 0x322,
        CMD_MCS_PLAY_REC = 0x323,
        CMD_MCS_STOP = 0x324,
    }
}

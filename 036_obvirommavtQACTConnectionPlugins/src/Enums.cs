/*
 * Holds the numeric constants of the device protocol: licence product words W0 to W5 and a licence
 * status, masks that split a 16-bit endpoint ID into type, operator ID and channel, operator
 * message commands with result and status codes, OBPM signal IDs, system-event bits, memory-usage
 * offsets and stream device types. Nothing here runs, and none of the enums has [Flags], so
 * ToString on an OR-ed combination of bit members prints the number, not the names.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    #region Licence Enums
    /// <summary>
    /// Each value is a one-byte code shifted left by 8, so the code sits in bits 8 to 15 and the
    /// low byte is zero: ALL is 0x01&lt;&lt;8 = 0x100, CSR8670 is 0x04&lt;&lt;8 = 0x400, CSR8676 is
    /// 0x06&lt;&lt;8 = 0x600. These are codes, not flags: 0x600 contains the 0x400 bit, so a
    /// bitwise or HasFlag test for CSR8670 also matches CSR8676; compare whole values.
    /// </summary>
    public enum ELICENCING_W0_PRODUCT_ID
    {
        LICENCING_W0_PRODUCT_ID_ALL = ( 0x01 << 8 ),
        LICENCING_W0_PRODUCT_ID_CSR8670 = ( 0x01 << 10 ),
        LICENCING_W0_PRODUCT_ID_CSR8675 = ( 0x05 << 8 ),
        LICENCING_W0_PRODUCT_ID_CSR8676 = ( 0x01 << 9 ) + ( 0x01 << 10 ),
        LICENCING_W0_PRODUCT_ID_CSR_ATLAS7DA = ( 0x01 << 8 ) + ( 0x01 << 9 ) + ( 0x01 << 10 ),
        LICENCING_W0_PRODUCT_ID_AMBER = ( 0x01 << 11 ),
        LICENCING_W0_PRODUCT_ID_PRESTO = ( 0x09 << 8 ),
        LICENCING_W0_PRODUCT_ID_CSRA68100 = ( 0x01 << 9 ) + ( 0x01 << 11 ),
        /// <summary>
        /// Same value as CSRA68100 above, 0x200 + 0x800 = 0xA00, so Enum.Parse of either name gives
        /// 0xA00 and ToString of 0xA00 may return either name.
        /// </summary>
        LICENCING_W0_PRODUCT_ID_CRESCENDO_A05 = ( 0x01 << 9 ) + ( 0x01 << 11 ),
        /// <summary>
        /// Codes continue one per member from 0x0B up to 0x20 (QCC3034 = 0x2000), with no member
        /// for 0x0C.
        /// </summary>
        LICENCING_W0_PRODUCT_ID_QCC5120 = ( 0x0B << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC5121 = ( 0x0D << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC5122 = ( 0x0E << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC5123 = ( 0x0F << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC5124 = ( 0x10 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC5125 = ( 0x11 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3020 = ( 0x12 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3021 = ( 0x13 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3022 = ( 0x14 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3023 = ( 0x15 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3024 = ( 0x16 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3025 = ( 0x17 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3026 = ( 0x18 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3027 = ( 0x19 << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3028 = ( 0x1A << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3029 = ( 0x1B << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3030 = ( 0x1C << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3031 = ( 0x1D << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3032 = ( 0x1E << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3033 = ( 0x1F << 8 ),
        LICENCING_W0_PRODUCT_ID_QCC3034 = ( 0x20 << 8 ),
    }

    /// <summary>
    /// Unlike W0, each member here is a single bit from 0 to 11, so several can be OR-ed into one
    /// word: CVC_RECV | CVC_SEND_HS_1MIC = 0x1 | 0x2 = 0x3, and the highest is 0x800.
    /// </summary>
    public enum ELICENCING_W1_PRODUCT_ID
    {
        LICENCING_W1_PRODUCT_ID_CVC_RECV = ( 0x01 << 0 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_HS_1MIC = ( 0x01 << 1 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_HS_2MIC_MO = ( 0x01 << 2 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_HS_2MIC_BI = ( 0x01 << 3 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_HS_3MIC_MO = ( 0x01 << 4 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_HS_3MIC_BI = ( 0x01 << 5 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_1MIC = ( 0x01 << 6 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_2MIC = ( 0x01 << 7 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_3MIC_BS = ( 0x01 << 8 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_4MIC_BS = ( 0x01 << 9 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_3MIC_CC = ( 0x01 << 10 ),
        LICENCING_W1_PRODUCT_ID_CVC_SEND_SPKR_4MIC_CC = ( 0x01 << 11 ),
    }

    /// <summary>
    /// Only bits 8 and 9 are named, 0x100 and 0x200; the low byte has no member.
    /// </summary>
    public enum ELICENCING_W2_PRODUCT_ID
    {
        LICENCING_W2_PRODUCT_ID_CVC_SEND_AUTO_1MIC = ( 0x01 << 8 ),
        LICENCING_W2_PRODUCT_ID_CVC_SEND_AUTO_2MIC = ( 0x01 << 9 ),
    }

    /// <summary>
    /// Bits 0 to 3, values 0x1, 0x2, 0x4 and 0x8, so all four together give 0xF.
    /// </summary>
    public enum ELICENCING_W3_PRODUCT_ID
    {
        LICENCING_W3_PRODUCT_ID_APTX_CLASSIC = 0x01,
        LICENCING_W3_PRODUCT_ID_APTX_HD = ( 0x01 << 1 ),
        LICENCING_W3_PRODUCT_ID_APTX_LOWLATENCY = ( 0x01 << 2 ),
        LICENCING_W3_PRODUCT_ID_APTX_MONO = ( 0x01 << 3 ),
    }

    public enum LICENCING_W4_PRODUCT_ID
    {
        LICENCING_W4_PRODUCT_ID_VOICEACT_VAD = ( 0x01 << 0 ),
        LICENCING_W4_PRODUCT_ID_VOICEACT_QVA = ( 0x01 << 1 ),
    }

    public enum LICENCING_W5_PRODUCT_ID
    {
        LICENCING_W5_PRODUCT_ID_IIR_SIDETONE = ( 0x01 << 0 ),
        LICENCING_W5_PRODUCT_ID_ANC_FF = ( 0x01 << 1 ),
        LICENCING_W5_PRODUCT_ID_ANC_FB = ( 0x01 << 2 ),
        LICENCING_W5_PRODUCT_ID_ANC_HYBRID = ( 0x01 << 3 ),
    }


    /// <summary>
    /// INVALID is 0, so an unassigned field or default(LICENCING_STATUS) reads as INVALID.
    /// </summary>
    public enum LICENCING_STATUS
    {
        LICENCING_STATUS_INVALID = 0,
        LICENCING_STATUS_VALID = 1,
        LICENCING_STATUS_PENDING = 2,
        LICENCING_STATUS_NOT_UNDER_LICENSE = 3
    }
    #endregion Licence Enums
    #region StreamServiceConstants
    //
    // Endpoint/Stream Terminal ID Format
    //
    // Bits 13..15 are endpoint type ID.
    //      Types of Endpoint:-
    //      (Bit 13 = EP_BIT, Bit 14 = OP_BIT, Bit 15 = Sink Bit).
    //      001 => Software, streaming source.
    //      011 => Operator endpoint, streaming source.
    //      111 => Operator endpoint, streaming sink.
    //      101 => Software, transform sink.
    //

    public static class StreamEPConstants
    {
        public const ushort STREAM_EP_CHAN_POSN = 0;
        public const ushort STREAM_EP_EXT_ID_POSN = 0;

        public const ushort STREAM_EP_CHAN_MASK = 0x3f;
        /// <summary>
        /// 0x1fc0 covers bits 6 to 12, seven bits, so the operator ID is (id &amp; 0x1fc0) &gt;&gt;
        /// 6, in 0 to 127; for id 0x6083 that is 0x80 &gt;&gt; 6 = 2, and the channel, id &amp;
        /// 0x3f, is 3.
        /// </summary>
        public const ushort STREAM_EP_OPID_MASK = 0x1fc0;
        /// <summary>
        /// 0x400 already lies inside 0x1fff, so the OR leaves 0x1fff, the 13 bits below the type
        /// field.
        /// </summary>
        public const ushort STREAM_EP_EXT_ID_MASK = ( 0x1fff | 0x400 );
        public const ushort STREAM_EP_EP_BIT = 0x2000;
        public const ushort STREAM_EP_OP_BIT = 0x4000;
        public const ushort STREAM_EP_SINK_BIT = 0x8000;
        /// <summary>
        /// 0x9fff keeps the sink bit and the low 13 bits while clearing bits 13 and 14.
        /// </summary>
        public const ushort STREAM_EP_SHADOW_ID_MASK = 0x9fff;
        public const ushort STREAM_EP_OPID_POSN = 6;

        /// <summary>
        /// The type constants OR the bits together: OP_SOURCE = 0x4000 | 0x2000 = 0x6000, OP_SINK =
        /// 0x8000 | 0x6000 = 0xE000, EXT_SINK = 0xA000. The OR of ushort constants is an int
        /// constant, which converts to ushort only while it stays within 0xFFFF.
        /// </summary>
        public const ushort STREAM_EP_EXT_SOURCE = STREAM_EP_EP_BIT;
        public const ushort STREAM_EP_OP_SOURCE = ( STREAM_EP_OP_BIT | STREAM_EP_EXT_SOURCE );

        public const ushort STREAM_EP_OP_SINK = ( STREAM_EP_SINK_BIT | STREAM_EP_OP_SOURCE );
        public const ushort STREAM_EP_EXT_SINK = ( STREAM_EP_SINK_BIT | STREAM_EP_EXT_SOURCE );

        /// <summary>
        /// Both shadow masks are 0x6000, the EP and OP bits without the sink bit, so masking
        /// OP_SOURCE or OP_SINK with them gives the same 0x6000.
        /// </summary>
        public const ushort STREAM_EP_SHADOW_MASK = 0x6000;
        public const ushort STREAM_EP_SHADOW_TYPE_MASK = 0x6000;
        /// <summary>
        /// For id 0x6083, id &amp; 0xE000 = 0x6000, which equals OP_SOURCE; since OP_SINK equals
        /// this mask, a match on OP_SINK needs all three type bits set.
        /// </summary>
        public const ushort STREAM_EP_TYPE_MASK = 0xE000;
    }


    #endregion StreamServiceConstants

    #region Public Enums
    #region OperatorMessage
    /// <summary>
    /// GET_CAPABILITY_VERSION sits alone at 0x1000; the other 22 members run without gaps from
    /// 0x2000 to 0x2015.
    /// </summary>
    public enum EOPMSGCommonIDCmds
    {
        OPMSG_COMMON_ID_GET_CAPABILITY_VERSION = ( 0x1000 ),
        OPMSG_COMMON_ID_FADEOUT_ENABLE = ( 0x2000 ),
        OPMSG_COMMON_ID_FADEOUT_DISABLE = ( 0x2001 ),
        OPMSG_COMMON_ID_SET_CONTROL = ( 0x2002 ),
        OPMSG_COMMON_ID_GET_PARAMS = ( 0x2003 ),
        OPMSG_COMMON_ID_GET_DEFAULTS = ( 0x2004 ),
        OPMSG_COMMON_ID_SET_PARAMS = ( 0x2005 ),
        OPMSG_COMMON_ID_GET_STATUS = ( 0x2006 ),
        OPMSG_COMMON_ID_SET_UCID = ( 0x2007 ),
        OPMSG_COMMON_ID_GET_LOGICAL_PS_ID = ( 0x2008 ),
        OPMSG_COMMON_CONFIGURE = ( 0x2009 ),
        OPMSG_COMMON_GET_CONFIGURATION = ( 0x200A ),
        OPMSG_COMMON_GET_CLOCK_ID = ( 0x200B ),
        OPMSG_COMMON_ID_SET_BUFFER_SIZE = ( 0x200C ),
        OPMSG_COMMON_ID_SET_TERMINAL_BUFFER_SIZE = ( 0x200D ),
        OPMSG_COMMON_SET_SAMPLE_RATE = ( 0x200E ),
        OPMSG_COMMON_SET_DATA_STREAM_BASED = ( 0x200F ),
        OPMSG_COMMON_GET_RM_ABILITY = ( 0x2010 ),
        OPMSG_COMMON_SET_RM_ENACTING = ( 0x2011 ),
        OPMSG_COMMON_SET_TTP_LATENCY = ( 0x2012 ),
        OPMSG_COMMON_SET_TTP_PARAMS = ( 0x2013 ),
        OPMSG_COMMON_SET_METADATA_DELAY = ( 0x2014 ),
        OPMSG_COMMON_SET_LATENCY_LIMITS = ( 0x2015 ),
    }

    public enum EOPMSGResultStates
    {
        OPMSG_RESULT_STATES_NORMAL_STATE = 0,
        OPMSG_RESULT_STATES_MESSAGE_TOO_BIG = 1,
        OPMSG_RESULT_STATES_PARAMETER_STATE_NOT_READY = 2,
        OPMSG_RESULT_STATES_INVALID_PARAMETER = 3,
        OPMSG_RESULT_STATES_UNSUPPORTED_CONTROL = 4,
        OPMSG_RESULT_STATES_INVALID_CONTROL_VALUE = 5,
        OPMSG_RESULT_STATES_UNSUPPORTED_ENCODING = 6,
    }
    #endregion OperatorMessage

    public enum EPERSIST
    {
        PERSIST_ANY = 0x00,           //  Always works, defaults to PERSIST_UNTIL_POWERDOWN
        PERSIST_UNTIL_POWERDOWN = 0x01,
        PERSIST_ACROSS_POWERCYCLES = 0x02,
        PERSIST_ACROSS_POWERCYCLES_DEFAULTS = 0x03,
    }

    /// <summary>
    /// Only STATUS_OK is 0; every other member lies from 0x1000 to 0x1005.
    /// </summary>
    public enum EOPMSGCmdStatus
    {
        STATUS_OK = 0,
        STATUS_CMD_FAILED = 0x1000,
        STATUS_UNKNOWN_COMMAND = 0x1001,
        STATUS_UNSUPPORTED_COMMAND = 0x1002,
        STATUS_INVALID_CMD_PARAMS = 0x1003,
        STATUS_INVALID_CMD_LENGTH = 0x1004,
        STATUS_INVALID_CONNECTION_ID = 0x1005
    }

    public enum EOPMSGPSTORE
    {
        OPMSG_P_STORE_PARAMETER_SUB_ID = 0, //!< no padding / word alignment required
        OPMSG_P_STORE_STATE_VARIABLE_SUB_ID = 1  //!< must be 32-bit word aligned
    }

    #region OBPM
    //!@brief OBPM signal Req/Res ids
    public enum EOBPMSignalReqResIDs
    {
        /// <summary>
        /// Each response ID is its request ID plus one, for example GET_BUILD_INFO_REQ 0x4A4A and
        /// GET_BUILD_INFO_RES 0x4A4B; the pairs are not in contiguous blocks, so a new pair must
        /// avoid every value already taken.
        /// </summary>
        OBPM_SIGNAL_ID_GET_OPID_LIST_REQ = 0x4242,
        OBPM_SIGNAL_ID_GET_OPID_LIST_RES = 0x4243,
        OBPM_SIGNAL_ID_OPERATOR_MESSAGE_REQ = 0x4343,
        OBPM_SIGNAL_ID_OPERATOR_MESSAGE_RES = 0x4344,
        OBPM_SIGNAL_ID_GET_CONN_LIST_REQ = 0x4444,
        OBPM_SIGNAL_ID_GET_CONN_LIST_RES = 0x4445,
        OBPM_SIGNAL_ID_GET_INSTALLED_CAPID_LIST_REQ = 0x4446,
        OBPM_SIGNAL_ID_GET_INSTALLED_CAPID_LIST_RES = 0x4447,
        OBPM_SIGNAL_ID_GET_ENDPOINT_TYPE_REQ = 0x4545,
        OBPM_SIGNAL_ID_GET_ENDPOINT_TYPE_RES = 0x4546,
        OBPM_SIGNAL_ID_GET_ENDPOINT_CONFIG_REQ = 0x4646,
        OBPM_SIGNAL_ID_GET_ENDPOINT_CONFIG_RES = 0x4647,
        OBPM_SIGNAL_ID_SET_ENDPOINT_CONFIG_REQ = 0x4747,
        OBPM_SIGNAL_ID_SET_ENDPOINT_CONFIG_RES = 0x4748,
        OBPM_SIGNAL_ID_GET_SYSTEM_STREAM_RATE_REQ = 0x4749,
        OBPM_SIGNAL_ID_GET_SYSTEM_STREAM_RATE_RES = 0x474A,
        OBPM_SIGNAL_ID_SET_SYSTEM_STREAM_RATE_REQ = 0x474B,
        OBPM_SIGNAL_ID_SET_SYSTEM_STREAM_RATE_RES = 0x474C,
        OBPM_SIGNAL_ID_WRITE_PS_ENTRY_REQ = 0x4848,
        OBPM_SIGNAL_ID_WRITE_PS_ENTRY_RES = 0x4849,
        OBPM_SIGNAL_ID_READ_PS_ENTRY_REQ = 0x4949,
        OBPM_SIGNAL_ID_READ_PS_ENTRY_RES = 0x494A,
        OBPM_SIGNAL_ID_GET_BUILD_INFO_REQ = 0x4A4A,
        OBPM_SIGNAL_ID_GET_BUILD_INFO_RES = 0x4A4B,
        OBPM_SIGNAL_ID_GET_MEM_USAGE_REQ = 0x4A4C,
        OBPM_SIGNAL_ID_GET_MEM_USAGE_RES = 0x4A4D,
        OBPM_SIGNAL_ID_CLEAR_MEM_WATERMARKS_REQ = 0x4A4E,
        OBPM_SIGNAL_ID_CLEAR_MEM_WATERMARKS_RES = 0x4A4F,
        OBPM_SIGNAL_ID_GET_MIPS_USAGE_REQ = 0x4A50,
        OBPM_SIGNAL_ID_GET_MIPS_USAGE_RES = 0x4A51,
        OBPM_SIGNAL_ID_LICENCE_STATUS_REQ = 0x4A52,
        OBPM_SIGNAL_ID_LICENCE_STATUS_RES = 0x4A53,
        OBPM_SIGNAL_ID_SYSTEM_EVENT_REQ = 0x4A54,
        OBPM_SIGNAL_ID_SYSTEM_EVENT_RES = 0x4A55,
        OBPM_SIGNAL_ID_ENABLE_PROFILER_REQ = 0x4A56,
        OBPM_SIGNAL_ID_ENABLE_PROFILER_RES = 0x4A57,

    }

    //!@brief State change events sent to PC tools
    public enum EOBPMSystemEvent
    {
        /// <summary>
        /// Each event is one bit: bits 0 to 6 for operator events, 8 and 9 for endpoints, 10 for
        /// UCID change and 12 to 14 for the rest, with bits 7 and 11 unnamed. Events OR into one
        /// mask, as OP_CREATE | OP_START = 0x5, and NONE means no bit set.
        /// </summary>
        OBPM_SYS_EVENT_OP_NONE = 0x00000000,
        OBPM_SYS_EVENT_OP_CREATE = 0x00000001,
        OBPM_SYS_EVENT_OP_DESTROY = 0x00000002,
        OBPM_SYS_EVENT_OP_START = 0x00000004,
        OBPM_SYS_EVENT_OP_STOP = 0x00000008,
        OBPM_SYS_EVENT_OP_RESET = 0x00000010,
        OBPM_SYS_EVENT_OP_CONNECT = 0x00000020,
        OBPM_SYS_EVENT_OP_DISCONNECT = 0x00000040,

        OBPM_SYS_EVENT_EP_CREATE = 0x00000100,
        OBPM_SYS_EVENT_EP_DESTROY = 0x00000200,

        OBPM_SYS_EVENT_UCID_CHANGE = 0x00000400,

        OBPM_SYS_EVENT_PS_READY = 0x00001000,
        OBPM_SYS_EVENT_LICENCE_READY = 0x00002000,
        OBPM_SYS_EVENT_MIPS_AVAILABLE = 0x00004000
    }

    //!@brief Memory usage offset
    public enum EMemUsageOffset
    {
        /// <summary>
        /// Offsets step by 2 and WORD_SIZE is 12, so each of the six values, heap size, current and
        /// minimum, then pool size, current and minimum, takes two word slots; the pool minimum
        /// starts at word 10.
        /// </summary>
        OBPM_GET_MEM_USAGE_RES_HEAP_SIZE_WORD_OFFSET = 0,
        OBPM_GET_MEM_USAGE_RES_HEAP_CURRENT_WORD_OFFSET = 2,
        OBPM_GET_MEM_USAGE_RES_HEAP_MIN_WORD_OFFSET = 4,
        OBPM_GET_MEM_USAGE_RES_POOL_SIZE_WORD_OFFSET = 6,
        OBPM_GET_MEM_USAGE_RES_POOL_CURRENT_WORD_OFFSET = 8,
        OBPM_GET_MEM_USAGE_RES_POOL_MIN_WORD_OFFSET = 10,
        OBPM_GET_MEM_USAGE_RES_WORD_SIZE = 12
    }

    #endregion OBPM

    /// <summary>
    /// Values are not contiguous: 0x04, 0x08, 0x0D, 0x12 to 0x1D and 0x1F to 0x7C have no member,
    /// so casting such a number gives an unnamed value for which Enum.IsDefined returns false.
    /// </summary>
    public enum ESTREAM_DEVICE
    {
        /** This endpoint is unknown upstream of the operator or
         *  downstream of s_source */
        STREAM_DEVICE_UNKNOWN = 0x00,
        /** This endpoint is an internal PCM device */
        STREAM_DEVICE_PCM = 0x01,
        /** This endpoint is an internal I2S device */
        STREAM_DEVICE_I2S = 0x02,
        /** This endpoint is an internal codec device */
        STREAM_DEVICE_CODEC = 0x03,
        /** This endpoint is an internal spdifIN/spdifOUT device */
        STREAM_DEVICE_SPDIF = 0x05,
        /** This endpoint is an internal digital PDM (DMIC) device */
        STREAM_DEVICE_DIGITAL_MIC = 0x06,
        /** This endpoint is an internal SHUNT device */
        STREAM_DEVICE_SHUNT = 0x07,
        /** This endpoint is an SCO packet-based device */
        STREAM_DEVICE_SCO = 0x09,
        /** This endpoint is a portion of flash instantiated as a file */
        STREAM_DEVICE_FILE = 0x0A,
        /** This endpoint is the default application data endpoint instance */
        STREAM_DEVICE_APPDATA = 0x0B,
        /** A2DP etc */
        STREAM_DEVICE_L2CAP = 0x0C,
        /** This endpoint is a usb device */
        STREAM_DEVICE_USB_ENDPOINT = 0x0E,
        /** This endpoint is a capability download stream */
        STREAM_DEVICE_CAP_DOWNLOAD = 0x0F,
        /** This endpoint is a pwm device */
        STREAM_DEVICE_PWM = 0x10,
        /** This endpoint a timestamped one which has metadata */
        STREAM_DEVICE_TIMESTAMPED = 0x11,
        /** This endpoint samples come from an operator */
        STREAM_DEVICE_OPERATOR = 0x1E,
        /** This endpoint is a portion of a file on a workstation, that should be
         *  processed as though it were a live stream */
        STREAM_DEVICE_SIMULATION_FILE = 0x7D,
        /** This endpoint is an app timer device - timer or tone generator */
        STREAM_DEVICE_TESTER = 0x7E,
        /** This is a raw capability buffer endpoint */
        STREAM_DEVICE_RAW_BUFFER = 0x7F,
    }
    #endregion Public Enums
}

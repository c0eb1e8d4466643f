using System;
using System.Collections.Generic;

namespace obviro.mm.avt.FP_FluenceV9
{
    /// <summary>
    /// Module IDs, parameter IDs and tuning limits shared across the plugin. Each module ID is also
    /// listed as a FeaturePluginAttribute on FluenceFeaturePlugin, and all but MODULE_ID_FFNS are
    /// values in FLUENCEMODULE_ID_MAP. When an ID is added or changed, update those lists too.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Module Id of Fluence module
        /// </summary>
        public const uint MODULE_ID_FFECNS = 0x00010952;

        /// <summary>
        /// Module Id of DLF2 module.
        /// </summary>
        public const uint MODULE_ID_FFNS = 0x00010962;

        /// <summary>
        /// Module IDs for the rest of the family, all between 0x00010F31 and 0x00010F39. UInt32 and
        /// uint are the same type, so the mixed spelling has no effect.
        /// </summary>
        public const UInt32 MODULE_ID_FLUENCE_SM_V2 = 0x00010F31;
        public const UInt32 MODULE_ID_FLUENCE_PRO_VC = 0x00010F35;
        public const UInt32 MODULE_ID_FLUENCE_PRO_VR = 0x00010F36;
        public const UInt32 MODULE_ID_FLUENCE_EF = 0x00010F33;
        public const UInt32 MODULE_ID_FLUENCE_BS = 0x00010F34;
        public const UInt32 MODULE_ID_FLUENCE_SM = 0x00010F32;
        public const uint MODULE_ID_SM_FLUENCE_SB = 0x00010F38;
        public const uint MODULE_ID_MM_FLUENCE_SB = 0x00010F39;

        /// <summary>
        /// counter for bound params
        /// </summary>
        public const uint UI_PARAM_BFC_GLOBAL = 1;
        /// <summary>
        /// These are numbered 1 to 3 in order and are not the BFC_STRUCT_IDS values, where IO is 3
        /// and BF is 5. Don't use one set in place of the other.
        /// </summary>
        public const uint UI_PARAM_BFC_IO = 2;
        public const uint UI_PARAM_BFC_BF = 3;

        /// <summary>
        /// Param ID of Voice Mode Enable PID
        /// </summary>
        public const uint PARAM_ID_VOICE_MOD_ENABLE = 0x00010E00;

        /// <summary>
        /// Param ID for BFV_V2 common version parameter
        /// </summary>
        public const uint PARAM_ID_COMN_VERSION_PARAM = 0x00010ED9;

        /// <summary>
        /// Param Id of PARAM_ID_SMECNS_V2_GLOBAL
        /// </summary>
        public const uint PARAM_ID_SMECNS_V2_GLOBAL = 0x00010EBE;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_EF_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FLUENCE_EF_GLOBAL = 0x00010ECA;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_BS_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FLUENCE_BS_GLOBAL = 0x00010ED0;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_PRO_VR_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FLUENCE_PRO_VR_GLOBAL = 0x00010EDA;

        /// <summary>
        /// PID:: FLUENCE_PRO_VC_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FLUENCE_PRO_VC_GLOBAL = 0x00010ED5;

        /// <summary>
        /// Param Id of PARAM_ID_FLUENCE_SM_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FLUENCE_SM_GLOBAL = 0x00010EC5;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_CMN_LEC_AF_COEFF_MONITOR
        /// </summary>
        public const uint PARAM_ID_FLUENCE_CMN_LEC_AF_COEFF_MONITOR = 0x00010EBD;

        /// <summary>
        /// PID:: PARAM_ID_RTM_PCM_LOGGING
        /// </summary>
        public const uint PARAM_ID_RTM_PCM_LOGGING = 0x00010EB2;

        /// <summary>
        /// Param Id of PARAM_ID_RTM_LOGGING_ENABLE
        /// </summary>
        public const uint PARAM_ID_RTM_LOGGING_ENABLE = 0x00010EB1;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_CMN_LEC_MONITOR
        /// </summary>
        public const uint PARAM_ID_FLUENCE_CMN_LEC_MONITOR = 0x00010ED4;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FFECNS_GLOBAL = 0x00010953;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_AEC
        /// </summary>
        public const uint PARAM_ID_FFECNS_AEC = 0x00010954;

        /// <summary>
        /// PID:: PARAM_ID_FFV_SB_AEC
        /// </summary>
        public const uint PARAM_ID_FFV_SB_AEC = 0x0001097A;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_DELAY
        /// </summary>
        public const uint PARAM_ID_FFECNS_DELAY = 0x00010956;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_HW_AF
        /// </summary>
        public const uint PARAM_ID_FFECNS_HW_AF = 0x0001095B;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_EC_CALIBRATION_MODE
        /// </summary>
        public const uint PARAM_ID_FFECNS_EC_CALIBRATION_MODE = 0x00010961;

        /// <summary>
        /// PID:: PARAM_ID_FFV_SPF_MONITOR
        /// </summary>
        public const uint PARAM_ID_FFV_SPF_MONITOR = 0x0001095E;

        /// <summary>
        /// PID:: PARAM_ID_FFNS_GLOBAL
        /// </summary>
        public const uint PARAM_ID_FFNS_GLOBAL = 0x00010963;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_EC_MONITOR
        /// </summary>
        public const uint PARAM_ID_FFECNS_EC_MONITOR = 0x0001095D;

        /// <summary>
        /// PID:: PARAM_ID_FFNS_EC_MONITOR
        /// </summary>
        public const uint PARAM_ID_FFNS_EC_MONITOR = 0x0001096D;

        /// <summary>
        /// PID:: PARAM_ID_FFV_BF_COEF
        /// </summary>
        public const uint PARAM_ID_FFV_BF_COEF = 0x00010959;

        /// <summary>
        /// PID:: PARAM_ID_FFV_BF
        /// </summary>
        public const uint PARAM_ID_FFV_BF = 0x00010958;

        /// <summary>
        /// PID:: PARAM_ID_FFV_OUT_CONFIG
        /// </summary>
        public const uint PARAM_ID_FFV_OUT_CONFIG = 0x00010964;

        /// <summary>
        /// PID:: PARAM_ID_FFECNS_EC_AF_COEFFS
        /// </summary>
        public const uint PARAM_ID_FFECNS_EC_AF_COEFFS = 0x0001095F;

        /// <summary>
        /// PID:: PARAM_ID_SURROUND_EC_CAL
        /// </summary>
        public const uint PARAM_ID_SURROUND_EC_CAL = 0x0001095C;

        /// <summary>
        /// PID:: PARAM_ID_FLUENCE_PRO_VC_NS_MONITOR
        /// </summary>
        public const uint PARAM_ID_FLUENCE_PRO_VC_NS_MONITOR = 0x00010ED8;

        /// <summary>
        /// PID for FFV DOA tracking monitor param
        /// </summary>
        public const uint PARAM_ID_FFV_DOA_TRACKING_MONITOR = 0x00011004;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC0
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC0 = 0x0001098E;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC1
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC1 = 0x0001098F;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC2
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC2 = 0x000109D8;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC3
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC3 = 0x000109D9;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC4
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC4 = 0x000109DA;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC5
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC5 = 0x000109DB;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC6
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC6 = 0x000109DC;

        /// <summary>
        /// PID:: PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC7
        /// </summary>
        public const uint PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC7 = 0x000109DD;

        /// <summary>
        /// PID:: PARAM_ID_SEC_FREQS_TO_MONITOR_AF_COEFF
        /// </summary>
        public const uint PARAM_ID_SEC_FREQS_TO_MONITOR_AF_COEFF = 0x000109DE;

        /// <summary>
        /// PID:: PARAM_ID_MM_FLUENCE_SB_GLOBAL
        /// </summary>
        public const uint PARAM_ID_MM_FLUENCE_SB_GLOBAL = 0x00010983;

        /// <summary>
        /// PID:: PARAM_ID_SM_FLUENCE_SB_GLOBAL
        /// /// </summary>
        public const uint PARAM_ID_SM_FLUENCE_SB_GLOBAL = 0x00010993;

        /// <summary>
        /// PID:: PARAM_ID_MM_FLUENCE_SB_HW_AF
        /// /// </summary>
        public const uint PARAM_ID_MM_FLUENCE_SB_HW_AF = 0x00010985;

        /// <summary>
        /// PID:: PARAM_ID_SM_FLUENCE_SB_HW_AF
        /// /// </summary>
        public const uint PARAM_ID_SM_FLUENCE_SB_HW_AF = 0x00010995;

        /// <summary>
        /// PID:: PARAM_ID_MM_FLUENCE_SB_EC_MONITOR
        /// /// </summary>
        public const uint PARAM_ID_MM_FLUENCE_SB_EC_MONITOR = 0x00010986;

        /// <summary>
        /// PID:: PARAM_ID_SM_FLUENCE_SB_EC_MONITOR
        /// /// </summary>
        public const uint PARAM_ID_SM_FLUENCE_SB_EC_MONITOR = 0x00010996;

        /// <summary>
        /// PID:: PARAM_ID_MM_FLUENCE_SB_DELAY
        /// /// </summary>
        public const uint PARAM_ID_MM_FLUENCE_SB_DELAY = 0x00010984;

        /// <summary>
        /// PID:: PARAM_ID_SM_FLUENCE_SB_DELAY
        /// /// </summary>
        public const uint PARAM_ID_SM_FLUENCE_SB_DELAY = 0x00010994;

        /// <summary>
        /// PID:: PARAM_ID_SEC_CALIBRATION_MODE
        /// /// </summary>
        public const uint PARAM_ID_SEC_CALIBRATION_MODE = 0x00010961;


        /// <summary>
        /// Each parameter block has an ID and a _DEFAULT ID one higher: GLOBAL 1/2, IO 3/4, BF 5/6.
        /// A new block should keep that pairing. The enum is private, so only code inside Constants
        /// can use it.
        /// </summary>
        private enum BFC_STRUCT_IDS
        {
            /// <summary>
            /// Because the version struct is 0, default(BFC_STRUCT_IDS) selects it rather than a
            /// parameter block.
            /// </summary>
            BFC_VERSION_PARAM = 0,  //!< Parameters used to determine the version numbers of the static library configuration ID of the SDDL1 module.

            BFC_GLOBAL_PARAM = 1,       //!< Parameters required for the SDDL1 module
            BFC_GLOBAL_PARAM_DEFAULT = 2,//!< Default Parameters required for the SDDL1 module

            BFC_IO_PARAM = 3,       //!< Parameters used to define the channel mapping and other I/O configurations required for the SDDL1 module
            BFC_IO_PARAM_DEFAULT = 4,//!< Default Parameters used to define the channel mapping and other I/O configurations required for the SDDL1 module

            BFC_BF_PARAM = 5,       //!< Parameters required for the Beam Former submodule of the SDDL1 module
            BFC_BF_PARAM_DEFAULT = 6,//!< Default Parameters required for the Beam Former submodule of the SDDL1 module

            BFC_BF_COEFFICIENTS_SPLIT = 7,      //!< Beam former coefficients structure stored as Split Real and Imaginary
            BFC_BF_COEFFICIENTS_COMPLEX = 8     //!< Beam former coefficients structure stored as Complex numbers

        }


        /// <summary>
        /// ADD is 0, so an uninitialised GRAPH_ACTION means ADD.
        /// </summary>
        public enum GRAPH_ACTION
        {
            ADD = 0,
            /// <summary>
            /// Implicitly 1, one more than ADD.
            /// </summary>
            REMOVE
        }

        /// <summary>
        /// Values are explicit numbers, not ordinals, with a gap between 4 and 21. A new code needs
        /// an explicit value. Casting any other integer to this enum still succeeds and gives an
        /// unnamed value, so check with Enum.IsDefined when converting.
        /// </summary>
        public enum RTCErrorCode
        {
            /// <summary>
            /// SUCCESS is 0, so default(RTCErrorCode) is SUCCESS and not UNKNOWN. Set UNKNOWN
            /// explicitly wherever "not yet known" matters.
            /// </summary>
            UNKNOWN = -1, // Default Initialization value            
            SUCCESS = 0,
            PUSH_TARGET_FAILED = 1, // PUSH Failed
            UNSUPPORTED_TARGET = 2, // This implies that the Target DSP to which we are trying to connect to does NOT have the fluence Plugin Services
            STOP_RECORDING_FAILED = 3, // Stop Recording Failed
            START_PLAYRECORDING_FAILED = 4, // Start Recording Failed.
            ERR_INVALID_FILE_PATH = 21,  // Invalid file path
            ERR_INVALID_REC_DURATION = 22, // Invalid Recording Duration
            ERR_NO_ACTIVE_SESSION_FOUND = 23, // No Active Recording Session found
            ERR_ACTIVE_SESSION_FOUND = 24,    // Active Recording Session found
        }

        /// <summary>
        /// Maps a FLUENCE_MODULE to its module ID. Indexing with a key that has no entry throws
        /// KeyNotFoundException, so use TryGetValue for keys that may be absent. SM and SM_V2 are
        /// separate keys with separate IDs.
        /// </summary>
        public static Dictionary< FLUENCE_MODULE, uint> FLUENCEMODULE_ID_MAP =
            new Dictionary<FLUENCE_MODULE, uint> 
        {
                             { FLUENCE_MODULE.FFECNS,MODULE_ID_FFECNS},
                             { FLUENCE_MODULE.FLUENCE_SM_V2,MODULE_ID_FLUENCE_SM_V2},
                             { FLUENCE_MODULE.FLUENCE_SM,MODULE_ID_FLUENCE_SM},
                             { FLUENCE_MODULE.FLUENCE_TMEF,MODULE_ID_FLUENCE_EF},
                             { FLUENCE_MODULE.FLUENCEPRO_QMVC,MODULE_ID_FLUENCE_PRO_VC},
                             { FLUENCE_MODULE.FLUENCEPRO_QMVR,MODULE_ID_FLUENCE_PRO_VR},
                             { FLUENCE_MODULE.FLUENCE_DMBS,MODULE_ID_FLUENCE_BS},
                             { FLUENCE_MODULE.FLUENCE_SMSB,MODULE_ID_SM_FLUENCE_SB},
                             { FLUENCE_MODULE.FLUENCE_MMSB,MODULE_ID_MM_FLUENCE_SB},
                              
                         };

        /// <summary>
        /// Playback duration if play recording
        /// </summary>
        public const int MIN_PLAYBACK_DURATION = 5;  //secs
        /// <summary>
        /// Whole seconds, so 5 s to 10 s is 5000 ms to 10000 ms if a caller works in milliseconds.
        /// </summary>
        public const int MAX_PLAYBACK_DURATION = 10; // secs

        /// <summary>
        /// Acceptable Ranges for Various SPF Parameters
        /// </summary>
        public const int MAX_DELAY_MIN = -400;
        /// <summary>
        /// The maximum-delay and minimum-delay settings have the same allowed span, -400 to 400.
        /// These constants do not keep the minimum at or below the maximum.
        /// </summary>
        public const int MAX_DELAY_MAX = 400;
        public const int MIN_DELAY_MIN = -400;
        public const int MIN_DELAY_MAX = 400;
        /// <summary>
        /// Range of the delay interval setting: 20 to 40.
        /// </summary>
        public const int DELAY_INTERVAL_MIN = 20;
        public const int DELAY_INTERVAL_MAX = 40;
        /// <summary>
        /// Delay calibration accepts a minimum ERLE of 10 to 20, and EC calibration accepts 20 to
        /// 40. The two ranges meet at 20.
        /// </summary>
        public const int DELAY_CALIB_MIN_ERLE_MIN = 10;
        public const int DELAY_CALIB_MIN_ERLE_MAX = 20;
        public const int EC_CALIB_MIN_ERLE_MIN = 20;
        public const int EC_CALIB_MIN_ERLE_MAX = 40;

        /// <summary>
        /// Array Configurations for Fluence UI Elements
        /// </summary>
        public const string XML_LIBVERSIONBYTESSTART_ATTRIBUTE = "libVersionBytesStart";
        /// <summary>
        /// XML attribute names are case-sensitive, so these strings must match the attribute text
        /// exactly.
        /// </summary>
        public const string XML_LIBVERSIONBYTESLENGTH_ATTRIBUTE = "libVersionBytesLength";

        /*
        QMVC - 4 mic shape - rule for preset -  Rectangle
        QMVC - 3 mic shape - rule for preset - triangle
        TMEF2, dmbs, smss - 4 mic shape - rule for preset - L shape
        TMEF2, dmbs, smss - 3 mic shape - rule for preset - triangle
        TMEF2, dmbs, smss - 6 mic shape - rule for preset - Rectange HEX
        QMVR - 3 mic shape - rule for preset - linear
        Circle and Circle/Center - 4/5 mic presets
        *
        * */
        public const string UI_NAME_L_SHAPE = "L Shape";
        public const string UI_NAME_TRIANGLE = "Triangle";
        public const string UI_NAME_TRIANGLE_WITH_CENTER = "Triangle Center";
        public const string UI_NAME_RECTANGLE = "Rectangle";
        /// <summary>
        /// This differs from UI_NAME_RECTANGLE only by the trailing space. String equality in .NET
        /// is ordinal and case-sensitive by default, so trimming these names would make the two
        /// compare equal.
        /// </summary>
        public const string UI_NAME_RECTANGLE_HEX = "Rectangle ";
        public const string UI_NAME_SQUARE = "Square";
        public const string UI_NAME_LINEAR = "Linear";
        public const string UI_NAME_CIRCLE = "Circle";
        public const string UI_NAME_CIRCLE_CENTER = "Circle/Center";
        public const string UI_NAME_CUSTOM = "Custom";

        public const string UI_PRESET_3MIC = "3Mics";
        public const string UI_PRESET_4MIC = "4Mics";
        public const string UI_PRESET_6MIC = "6Mics";
        public const string UI_PRESET_CUSTOM = "Custom";

        public const int mic_ch_map_l16_index = 4;  // index of mic_ch_map_l16 array in param within FLUENCE_ChMapCfg_t

        /// <summary>
        /// Array Index Constants
        /// </summary>
        public const int param_mode_element_index = 0;
        /// <summary>
        /// These are zero-based element positions. For example, aec_erle_dB_index = 11 is the
        /// twelfth element and param_flag_element_index = 5 is the sixth.
        /// </summary>
        public const int param_flag_element_index = 5;
        public const int aec_erle_dB_index = 11;
        public const int num_bf_out_chan_index = 2;

        /// <summary>
        /// RTM string constants
        /// </summary>
        public const short RTM_STATE_LOG_CODE = 0x184B;
        /// <summary>
        /// These codes are typed short, so any new code must be at most 0x7FFF. A larger literal
        /// will not compile as a short constant.
        /// </summary>
        public const short PCM_LOG_CODE = 0x158A;
        public const uint INTERFACE_ID_FLUENCE_NS_SPK_STATE = 0x00010E40;
        public const uint INTERFACE_ID_FPRO_STATE = 0x00010E30; // FPRO State IID
        public const uint INTERFACE_ID_FV5_STATE = 0x00010E31; // fluence v5 state IID
        public const uint INTERFACE_ID_MUTE_DET_STATE = 0x00010EA1;
        public const uint NEAR_END_TAP_POINT = 0x00010F60;
        public const uint FAR_END_TAP_POINT = 0x00010F61;
        public const uint OUT_TAP_POINT = 0x00010F62;

        /// <summary>
        /// PCM Data PID
        /// </summary>
        public const uint PCM_DATA_PID = 0x00010EB2;
    }
}

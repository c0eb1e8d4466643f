/*
 * Defines the numeric IDs of the ACDB calibration tables as unsigned constants and turns any such
 * ID into a fixed-width hex string.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ResourcesLibrary
{
    /// <summary>
    /// Holds only constants and one static helper and keeps no state, so nothing needs to be
    /// created or called first.
    /// </summary>
    public class ACDBCalTableIds
    {
        /// <summary>
        /// Values run from 0x00 to 0x2F with 0x1C to 0x1E unused, and they are listed out of
        /// numeric order, so the declaration order says nothing about the numbers; NONE is zero.
        /// </summary>
        public const uint
            NONE = 0x00000000,
            AUDPROC_TBL_ID = 0x00000001,
            VOCPROC_TBL_ID = 0x00000005,
            VOCSTRM_TBL_ID = 0x00000007,
            AUDSTRM_TBL_ID = 0x00000004,
            VOCPROCVOL_TBL_ID = 0x00000006,
            AUDPROCVOL_TBL_ID = 0x00000003,
            AUDPROCGAINDEPENDNAT_TBL_ID = 0x00000002,
            ADIEPROFILE_TBL_ID = 0x0000000B,
            ADIEANC_TBL_ID = 0x0000000A,
            AFE_TBL_ID = 0x00000008,
            GLOBAL_TBL_ID = 0x0000000C,
            AFECMN_TBL_ID = 0x00000009,
            VOCPROC_DEVPAIR_CFG_TBL = 0x0000000D,
            LSM_TBL_ID = 0x0000000E,
            CODECFEATURES_TBL_ID = 0x0000000F,
            ADIESIDETONE_TBL_ID = 0x00000010,
            ADAPTIVE_ANC_TBL_ID = 0x00000011,
            VOCPROCVOL_V2_TBL_ID = 0x00000012,
            VOICE_VP3_TBL_ID = 0x00000013,
            AUDIOREC_VP3_TBL_ID = 0x00000014,
            AUDIOREC_EC_VP3_TBL_ID = 0x00000015,
            MINFOLUT_TBL_ID = 0x00000016,
            VOCPROC_DYN_TBL_ID = 0x00000017,
            VOCPROC_STAT_TBL_ID = 0x00000018,
            VOCSTRM2_TBL_ID = 0x00000019,
            AUDSTREAM_PER_DEV_TBL_ID = 0x0000001F,
            CODEC_COMMON_TBL_ID = 0x0000001A,
            CODEC_VOLUME_TBL_ID = 0x0000001B,
            ADIEPROFILE_FAMILYA_TBL_ID = 0x00000020,
            WDSP_MODULE_CAL_TBL_ID = 0x00000021,
            WDSP_MODULE_CONN_TBL_ID = 0x00000022,
            WDSP_SUBGRAPH_CONN_TBL_ID = 0x00000023,
            WDSP_DYN_MOD_INFO_TBL_ID = 0x00000024,
            WDSP_MOD_INFO_DATA_TBL_ID = 0x00000025,


            DEVPROC_TBL_ID = 0x00000026,
            DEVPAIRPROC_TBL_ID = 0x00000027,
            AUDPROC_INST_TBL_ID = 0x00000028,
            AUDPROCGAINDEPENDENT_INST_TBL_ID = 0x00000029,
            AFECMN_INST_TBL_ID = 0x0000002A,
            AUDSTRM_INST_TBL_ID = 0x0000002B,
            LSM_INST_TBL_ID = 0x0000002C,
            VOCSTRM_INST_TBL_ID = 0x0000002D,
            VOCPROC_DYN_INST_TBL_ID = 0x0000002E,
            VOCPROC_STAT_INST_TBL_ID = 0x0000002F;

        /// <summary>
        /// Formats the ID as "0x" plus eight uppercase hex digits, zero-padded, so 0x1F gives
        /// "0x0000001F" and 0 gives "0x00000000"; every uint fits in eight hex digits, so the
        /// result is always ten characters long.
        /// </summary>
        public static string ConvertTblIDtoHexString(uint id)
        {
            return "0x"+id.ToString("X8");
        }
    }
}

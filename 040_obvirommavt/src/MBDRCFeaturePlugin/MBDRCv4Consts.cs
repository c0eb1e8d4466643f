namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Parameter IDs of the MBDRC v4 module and the positions of the elements inside its
    /// parameters, in the order the MBDRCv4Definition resource declares them.
    /// </summary>
    internal static class MBDRCv4Consts
    {
        public const uint PARAM_ID_MBDRC_ENABLE = 0x00010944;
        public const uint PARAM_ID_MBDRC_CONFIG = 0x00010945;
        public const uint PARAM_ID_MBDRC_XO_FREQUENCY = 0x00010946;

        /// <summary>
        /// Elements of the config parameter.
        /// </summary>
        public enum ConfigParamIndex
        {
            NUM_BANDS_INDEX = 0,
            LIM_MODE_INDEX = 1,
            DRC_DELAY_INDEX = 2,
            DRC_DELAY_ARRAY_INDEX = 3,
            NUM_UNIQUE_SET_INDEX = 4,
            CHANNEL_STRUCT_ARRAY_INDEX = 5,
        }

        /// <summary>
        /// Children of one channel struct of the config parameter, and of its limiter struct.
        /// </summary>
        public enum ModuleParamIndex
        {
            VAL_1_2_FOR_XOVER_INDEX = 0,
            VAL_2_FOR_XOVER_INDEX = 1,
            MUTE_BAND_VALUE = 2,
            LIMITER_STRUCT_INDEX = 3,
            FIRST_DRC_SUB_BAND_ARRAY_INDEX = 4,
            IIR_COEFFS_INDEX = 5,

            // Children of the limiter struct.
            LIM_THRESHOLD_INDEX = 0,
            LMAKEUP_GAIN_INDEX = 1,
            LGC_INDEX = 2,
            LMAX_WAIT_INDEX = 3,
            LGAIN_ATTACK_INDEX = 4,
            LGAIN_RELEASE_INDEX = 5,
            LA_CO_INDEX = 6,
            LR_CO_INDEX = 7,
            LHARD_THR_INDEX = 8,
        }

        /// <summary>
        /// Children of one sub-band struct of a channel.
        /// </summary>
        public enum DRCSubBandsModuleParamIndex
        {
            DRC_MODE_INDEX = 0,
            DRC_LINK_FLAG_INDEX,
            DRC_DOWN_SAMPLE_LEVEL_INDEX,
            DRC_RMS_TIME_AVERAGE_CONST_INDEX,
            DRC_MAKEUP_GAIN_INDEX,
            DOWN_EXPDR_THRESHOLD_INDEX,
            DOWN_EXPDR_SLOPE_INDEX,
            DOWN_EXPDR_HYST_INDEX,
            DOWN_EXPDR_ATTACK_INDEX,
            DOWN_EXPDR_RELEASE_INDEX,
            DOWN_EXPDR_MIN_GAIN_DB_INDEX,
            UPCOMPRESSOR_THRESHOLD_INDEX,
            UPCOMPRESSOR_SLOPE_INDEX,
            UPCOMPRESSOR_ATTACK_INDEX,
            UPCOMPRESSOR_RELEASE_INDEX,
            UPCOMPRESSOR_HYSTERESIS_INDEX,
            DOWNCOMPRESSOR_THRESHOLD_INDEX,
            DOWNCOMPRESSOR_SLOPE_INDEX,
            DOWNCOMPRESSOR_HYSTERESIS_INDEX,
            DOWNCOMPRESSOR_ATTACK_INDEX,
            DOWNCOMPRESSOR_RELEASE_INDEX,
        }

        /// <summary>
        /// Elements of the crossover frequency parameter and children of its channel structs.
        /// </summary>
        public enum XOverFrequenciesParamIndex
        {
            NUM_BANDS = 0,
            STRUCT_ARRAY_INDEX = 1,

            // Children of one channel struct.
            VAL_1_INDEX = 0,
            VAL_2_INDEX = 1,
            XOVER_FREQ_IN_HZ_ARRAY = 2,
        }
    }
}

namespace obviro.mm.avt.IIRFeaturePlugin.Model
{
    /// <summary>
    /// Defines the constants used by IIR plugin.
    /// </summary>
    class Constants
    {
        #region Public Constants

        /// <summary>
        /// Min range value of PEQ.
        /// </summary>
        public const int IIR_PEQ_MIN_RANGE = -21;

        /// <summary>
        /// Max range value of PEQ.
        /// </summary>
        public const int IIR_PEQ_MAX_RANGE = 12;

        /// <summary>
        /// IIR PID signalling whether to enable or disable IIR per channel.
        /// </summary>
        public const uint PID_AUDIO_MULTICHAN_IIR_ENABLE = 0x0001031C;

        /// <summary>
        /// IIR PID containing the pre-gain per channel.
        /// </summary>
        public const uint PID_AUDIO_MULTICHAN_IIR_PREGAIN = 0x0001031D;

        /// <summary>
        /// IIR PID Containing the Config Parameters of Peq.
        /// </summary>
        public const uint PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM = 0x0001031E;

        /// <summary>
        /// MID
        /// </summary>
        public const uint MID_AUDIO_MULTICHAN_IIR = 0x0001031F;

        #endregion
    }
}

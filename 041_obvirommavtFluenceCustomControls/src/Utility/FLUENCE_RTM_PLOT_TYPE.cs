namespace obviro.mm.avt.FluenceCustomControls.Utility
{
    /// <summary>
    /// Stored as int. The Q and log suffixes name the plot variant, so keep the existing numbers
    /// when adding members.
    /// </summary>
    public enum FLUENCE_RTM_PLOT_TYPE : int
    {
        NONE = 0,
        NEAR_END_ON_MIC1 = 1,
        NEAR_END_ON_MIC2 = 2,
        NEAR_END_ON_MIC3 = 3,
        NEAR_END_ON_MIC4 = 4,
        FAR_END = 5,
        RTM_PLOT = 6,
        RTM_PLOT_Q13 = 7,
        RTM_PLOT_Q15 = 8,
        RTM_PLOT_Q24 = 9,
        RTM_PLOT_10LOG10 = 10,
        RTM_PLOT_10LOG10_Q8 = 11,
        RTM_PLOT_10LOG10_Q24 = 12,
        RTM_PLOT_10LOG10_Q30 = 13,
        RTM_PLOT_10LOG10_Q31 = 14,
        RTM_PLOT_20LOG10 = 15,
        RTM_PLOT_20LOG10_Q13 = 16,
        RTM_PLOT_20LOG10_Q31 = 17,
        RTM_PLOT_DIVIDE_2VAR = 18,
        /// <summary>
        /// NEAR_END is the value that Description labels "Near End". The NEAR_END_ON_MIC values get
        /// no "Plotted on" text.
        /// </summary>
        NEAR_END = 19,
        /// <summary>
        /// Plot types of the SMECNS RTM definitions: speaker, mic and user streams, then the
        /// monitored echo canceller, noise suppressor and AGC states.
        /// </summary>
        SPKR_A = 20,
        SPKR_B = 21,
        MIC_A = 22,
        MIC_B = 23,
        USER = 24,
        AF_DTD_FLAG = 25,
        AF_RERL = 26,
        NSX_NOISE_ATTEN = 27,
        NS_SNR = 28,
        NS_VAD_FLAG = 29,
        AF_ERLE = 30,
        NSX_SNR = 31,
        AGC_A = 32,
        NS_REF_LVL = 33,
        AGC_STATE = 34,
        AF_ADJ_ERL = 35,
        NS_TRUE_REF_LVL = 36,
        AF_OUT = 37,
        /// <summary>
        /// Plot types of the Fluence RTM definitions: near-end time-domain input and output,
        /// channel quality, gain and the near-end spectrum (drawn in log scale).
        /// </summary>
        NE_TIME_INPUT = 38,
        NE_TIME_OUTPUT = 39,
        NE_CH_QUALITY = 40,
        NE_CHQUALITY_2 = 41,
        GAIN_PLOT = 42,
        NE_FFT_PLOT = 43,
    }
}

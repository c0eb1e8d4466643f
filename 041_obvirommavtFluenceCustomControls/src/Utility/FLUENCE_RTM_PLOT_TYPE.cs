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
    }
}

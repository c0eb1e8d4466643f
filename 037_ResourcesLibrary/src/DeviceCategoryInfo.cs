namespace ResourcesLibrary
{
    /// <summary>
    /// Unknown is zero, so a default or unset value reads as Unknown; later members count up from
    /// one.
    /// </summary>
    public enum DeviceCategoryInfo
    {
        Unknown = 0,
        Handset,
        Speaker,
        Headset,
        Bluetooth,
        Hdmi,
        General,
        INVALID,
        /// <summary>
        /// Dual-mic handset and dual-mic headset, which the conversions tell apart from the
        /// single-mic Handset and Headset.
        /// </summary>
        DUALMIC_HANDSET,
        DUALMIC_HEADSET
    }
}

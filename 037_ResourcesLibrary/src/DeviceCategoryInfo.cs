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
        INVALID
    }
}

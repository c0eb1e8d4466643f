namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// CVC send mode values as the mode control and the device report them: 0 is bypass, then
    /// modes 1 to 7.
    /// </summary>
    internal enum MODE
    {
        BYPASS = 0,
        MODE1,
        MODE2,
        MODE3,
        MODE4,
        MODE5,
        MODE6,
        MODE7
    }
}

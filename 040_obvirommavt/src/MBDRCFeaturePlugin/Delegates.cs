namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Raised by a UI parameter when one of its values has changed.
    /// </summary>
    public delegate void OnDataModifiedDelegate();

    /// <summary>
    /// Raised by a view or view model when its calibration data has changed.
    /// </summary>
    public delegate void NotifyDataChangeDelegate();

    /// <summary>
    /// Raised when the selected point (band) changes; index is the newly selected one.
    /// </summary>
    public delegate void NotifySelectionChangedDelegate(int index);
}

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// Raised by MCFirSpecView when a filter value is set; handlers read the new values from the
    /// view.
    /// </summary>
    public delegate void ValuesChanged();
}

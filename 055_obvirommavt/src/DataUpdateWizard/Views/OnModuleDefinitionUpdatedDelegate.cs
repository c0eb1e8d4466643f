namespace obviro.mm.avt.DataUpdateWizard.Views
{
    using obviro.mm.avt.UtilityLib.Enums;

    /// <summary>
    /// Raised for each module whose definition the wizard wrote to (or deleted from) the session.
    /// </summary>
    public delegate void OnModuleDefinitionUpdatedDelegate(DSP_TYPE dspType, uint moduleId);
}

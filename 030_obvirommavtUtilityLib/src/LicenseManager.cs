namespace obviro.mm.avt.UtilityLib
{
    /// <summary>
    /// Licence check of the calibration modules: only a whitelisted module may be shown, edited,
    /// imported or exported. A module is whitelisted by the licence issued for an installation,
    /// which this build does not hold, and nothing in the project issues one; so no module is
    /// whitelisted.
    /// </summary>
    public sealed class LicenseManager
    {
        private static readonly LicenseManager s_instance = new LicenseManager();

        private LicenseManager()
        {
        }

        /// <summary>
        /// The one licence manager of the process.
        /// </summary>
        public static LicenseManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Whether the licence covers the module.
        /// </summary>
        public bool IsModuleWhiteListed(uint moduleId)
        {
            return false;
        }
    }
}

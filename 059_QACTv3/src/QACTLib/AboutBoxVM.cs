namespace QACTLib
{
    class AboutBoxVM
    {
        private AboutBoxModel _aboutBoxModel;
        #region public_properties
        private string _packageInfo;
        /// <summary>
        /// Public property to get the package information.
        /// </summary>
        public string PackageInfo
        {
            get
            {
                return _packageInfo;
            }
        }

        private string _assemblyVersion;
        /// <summary>
        /// Public property to get the assembly version.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return _assemblyVersion;
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public AboutBoxVM()
        {
            _aboutBoxModel = new AboutBoxModel();
            // The registry is read once at construction, so the values do not change while this
            // object lives. AssemblyVersion has to be read after GetPackageInformation, because
            // that call is what sets it.
            _packageInfo = _aboutBoxModel.GetPackageInformation();
            _assemblyVersion = _aboutBoxModel.AssemblyVersion;

        }


    }
}

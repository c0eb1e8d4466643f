/*
 * Read-only holder of a module's name, MIDInfo and definition string, implementing IModuleInfo
 * through getters over fields set once in the constructor.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.BaseFeaturePluginNS.Utility
{
    public class ModuleInfo : IModuleInfo
    {
        private string _moduleName;
        private MIDInfo _mIdInfo;
        private string _moduleDefinition;

        /// <summary>
        /// Values are stored without checks; nulls pass straight through to the getters.
        /// </summary>
        public ModuleInfo(string moduleName, MIDInfo mIdInfo, string moduleDefinition)
        {
            this._moduleName = moduleName;
            this._mIdInfo = mIdInfo;
            this._moduleDefinition = moduleDefinition;
        }

        #region IModuleInfo Members

        public MIDInfo MIDinfo
        {
            get
            {
                return _mIdInfo;
            }
        }

        public string ModuleDefinition
        {
            get
            {
                return _moduleDefinition;
            }
        }

        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
        }

        #endregion
    }
}

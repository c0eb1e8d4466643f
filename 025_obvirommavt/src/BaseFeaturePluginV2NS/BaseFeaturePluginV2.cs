using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using IModuleInfo = obviro.mm.avt.FeaturePluginHost.IModuleInfo;
using obviro.mm.avt.UtilityLib.Parsers;
using System.Reflection;

namespace obviro.mm.avt.BaseFeaturePluginV2NS
{
    /// <summary>
    /// Base for feature plugins built from module definition XML strings. Subclasses supply
    /// Description and may override the view, default data and diff/merge handles, which return
    /// null here.
    /// </summary>
    public abstract class BaseFeaturePluginV2 : IFeaturePlugin
    {
        protected Version_Info _versioInfo;
        protected List<IModuleInfo> _supportedModulesList;
        protected IList<IModuleDefinition> _moduleDefinitions;

        //Read only sub collections
        protected ReadOnlyCollection<IModuleDefinition> _moduleDefinitionsReadOnlyList;

        /// <summary>
        /// Nothing in this class assigns this list, so SimilarModulesList is empty unless a subclass
        /// fills it first.
        /// </summary>
        protected List<ISimilarModulesInfo> _similarModulesList;

        // Read Only Sub collections
        protected ReadOnlyCollection<IModuleInfo> _supportedModulesReadOnlyList;

        public abstract string Description { get; }
        public virtual Version_Info Version
        {
            get
            {
                return _versioInfo;
            }
        }

        public virtual ReadOnlyCollection<IModuleInfo> SupportedModules
        {
            // Each call wraps the live list, so modules added later show through an earlier
            // returned collection.
            get { return _supportedModulesList.AsReadOnly(); }
        }

        public virtual ReadOnlyCollection<ISimilarModulesInfo> SimilarModulesList
        {
            get { return (_similarModulesList ?? new List<ISimilarModulesInfo>()).AsReadOnly(); }
        }

        /// <summary>
        /// This function returns the calibration Id - Version Map for a Module Version 
        /// for a given calibration mode (SET, GET, UPLOAD, DOWNLOAD)
        /// </summary>
        /// <param name="calMode"> Calibration Mode For which calibration Ids and its corresponding Version are required </param>
        /// <param name="moduleId">  Module ID for which calibration Ids are required</param>
        /// <param name="moduleVersion">  Version of the Module </param>
        /// <param name="pIdVersionMap"> PId - Version Map Output for the module, for the calibration mode </param>
        /// <returns> Success on Valid values of Calibration Mode, Module ID and Module Version </returns>
        public FPResult GetPIDVersionMap(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IDictionary<uint, uint?> pIdVersionMap)
        {
            // Every PID query below is retired: it sets the out value to null and always returns
            // an UNSUPPORTED_MID error with "Deprecated API".
            pIdVersionMap = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API");
        }

        /// <summary>
        /// This function returns the Module Data View Block for a given Module Id and Module Version.
        /// Module Data View Block is the Calibration View (or Data View) for the Module Data.
        /// </summary>
        /// <param name="moduleId"> Module Id </param>
        /// <param name="moduleVersion"> Module Version </param>
        /// <param name="dataViewXml"> Data View Block Xml </param>
        /// <returns> Possible Errors are
        /// 1.Invalid Module Id
        /// </returns>
        public FPResult GetModuleDataViewXml(uint moduleId, uint moduleVersion, out XmlNode dataViewXml)
        {
            dataViewXml = null;
            return
                new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API");
        }

        /// <summary>
        /// This function returns all the Calibration Interface Xml Definitions of the Module Version (on the plugin side) for a given Module Id - Module Version combination
        /// </summary>
        /// <param name="calMode">  Calibration Mode for which module definition is required</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="moduleVersion">The module version.</param>
        /// <param name="interfaceDefinitionsXml">
        /// Output Calibration Interface Xml Definitions
        /// </param>
        /// <returns> Possible Errors are
        /// 1.Invalid Module Id
        /// 2.Invalid Module Version
        /// </returns>
        public FPResult GetPIDDefinitions(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IList<XmlNode> interfaceDefinitionsXml)
        {
            interfaceDefinitionsXml = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API"); ;
        }

        public FPResult GetPIDDefinition(uint interfaceId, uint? interfaceVersion, out string interfaceDefinitionXml)
        {
            interfaceDefinitionXml = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API");
        }

        /// <summary>
        /// This function returns the name (PID property Name Tag on the plugin calibaration interface Xml) for the given PId
        /// </summary>
        /// <param name="PID"> Calibration Interface Id for which Name is required </param>
        /// <param name="PIDName"> Calibration Interface Name</param>
        /// <returns> Possible errors are
        /// 1.Invalid Calibration Interface Id
        /// </returns>
        public FPResult GetPIDName(uint PID, out string PIDName)
        {
            PIDName = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API");
        }

        public FPResult GetBatchCopySimilarModules(uint moduleId, uint moduleVersion, out IDictionary<uint, List<uint>> similarModulesMap)
        {
            similarModulesMap = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Deprecated API");
        }

        public virtual IFP_CalibrationView hCalibrationView
        {
            get
            {
                return null;
            }
        }

        public virtual IFP_DefaultData hDefaultData
        {
            get
            {
                return null;
            }
        }

        public virtual IFP_DiffMerge hDiffMerge
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Version info is set up before the module list is built, and both run before any derived
        /// constructor body, so overridden members called from there see empty fields.
        /// </summary>
        protected BaseFeaturePluginV2(IList<string> moduleDefinitionsStrings)
        {
            InitializeVersionInformation();
            BuildSupportedModulesList(moduleDefinitionsStrings);
        }

        /// <summary>
        /// The read-only wrappers are views over the lists created just before them, so each entry
        /// added in the loop also shows through them.
        /// </summary>
        private void BuildSupportedModulesList(IList<string> moduleDefinitionsStrings)
        {
            _moduleDefinitions = new List<IModuleDefinition>();
            _moduleDefinitionsReadOnlyList = new ReadOnlyCollection<IModuleDefinition>(_moduleDefinitions);
            _supportedModulesList = new List<IModuleInfo>();
            _supportedModulesReadOnlyList = new ReadOnlyCollection<IModuleInfo>(_supportedModulesList);

            foreach (var xmlString in moduleDefinitionsStrings)
            {
                // Parse throws on malformed XML, which aborts construction of the whole plugin.
                XDocument xDoc = XDocument.Parse(xmlString);
                DSP_TYPE target;
                List<IModuleDefinition> moduleDefList;
                ParseResult result = AvsFileParser.ParseFile(xDoc, out target, out moduleDefList);
                // A file that fails to parse is skipped without logging, and its modules are left
                // out of both lists.
                if (result.Code == ParseResult.ERROR_CODE.SUCCESS)
                {
                    foreach (var moduleDef_n in moduleDefList)
                    {
                        // The definitions list and the supported list grow together, so entry i of
                        // each comes from the same definition.
                        _moduleDefinitions.Add(moduleDef_n);
                        var moduleId = moduleDef_n.ModuleId;
                        var moduleName = moduleDef_n.ModuleName;
                        var moduleType = moduleDef_n.ModuleType;
                        // The version slot is left null, so a supported module entry never names a
                        // module version.
                        var midInfo = new MIDInfo(moduleId, null, (FeaturePluginHost.MODULE_TYPE)System.Enum.Parse(typeof(FeaturePluginHost.MODULE_TYPE), moduleType.ToString()));
                        var modInfo = new ModuleInfo(moduleName, midInfo, xmlString);
                        _supportedModulesList.Add(modInfo);
                    }
                }                
            }
        }

        private void InitializeVersionInformation()
        {
            var versionNumber = Assembly.GetExecutingAssembly().GetName().Version;
            _versioInfo = new Version_Info();
            _versioInfo.Major = (uint)versionNumber.Major;
            _versioInfo.Minor = (uint)versionNumber.Minor;
            _versioInfo.Revision = (uint)versionNumber.Revision;
        }
    }
}

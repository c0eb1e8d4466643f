/*
 * Abstract base for feature plugins that parses XML definition strings once at construction and
 * then answers queries about modules and their interfaces (PIDs). The constructor sets the version
 * info, builds one supported-module entry per MODULE/VERSION pair (each holding that VERSION
 * element's XML), and loads the shared INTERFACE_LIST. Queries re-parse a module's stored VERSION
 * XML, choose DATA_VIEW or RT_VIEW by calibration mode, and match its INTERFACE entries against
 * INTERFACE_LIST by I_id and optional version. Lookup misses come back as error FPResult values,
 * and the capability properties return null unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.BaseFeaturePluginNS
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Xml;
    using System.Xml.Linq;
    using UtilityLib.ConverterUtility;
    using FeaturePlugin;
    using FeaturePluginHost;
    using Diagnostics.Logging;
    using UtilityLib;
    using Utility;

    public abstract class BaseFeaturePlugin : IFeaturePlugin
    {
        #region Member_Variables
        /// <summary>
        /// INTERFACE_LIST element shared by all modules. It stays null when the interface
        /// definitions string is null or fails to parse, and the lookup methods read it directly.
        /// </summary>
        protected XElement _interfaceListElement = null;
        /// <summary>
        /// Filled from the assembly that contains this base class, because GetExecutingAssembly
        /// reports the assembly of the running code, not of the derived plugin.
        /// </summary>
        protected Version_Info _versioInfo = null;

        /// <summary>
        /// Holds one entry per MODULE/VERSION pair, so a MID with three VERSION elements appears
        /// three times, distinguished by MIDinfo.Version.
        /// </summary>
        protected List<IModuleInfo> _supportedModulesList = null;
        /// <summary>
        /// Stays null unless the three-argument constructor ran; the readers below treat null as no
        /// groups.
        /// </summary>
        protected List<ISimilarModulesInfo> _similarModulesList = null;
        /// <summary>
        /// A live read-only wrapper over _supportedModulesList, so entries added later show through
        /// it.
        /// </summary>
        protected ReadOnlyCollection<IModuleInfo> _supportedModulesReadOnlyList = null;
        #endregion

        #region Virtual_Methods
        public abstract string Description { get;  }

        public virtual Version_Info Version
        {
            get { return _versioInfo; }
        }

        public virtual ReadOnlyCollection<IModuleInfo> SupportedModules
        {
            // AsReadOnly builds a new wrapper over the same list on each call; callers cannot
            // modify it but see its current contents.
            get { return _supportedModulesList.AsReadOnly(); }
        }

        public virtual ReadOnlyCollection<ISimilarModulesInfo> SimilarModulesList
        {
            // A null list is replaced by an empty one, so callers always get a collection.
            get { return (_similarModulesList ?? new List<ISimilarModulesInfo>()).AsReadOnly(); }
        }


        /// <summary>
        /// Gets the set of PIDs supported by the feature
        /// </summary>
        /// <param name="calMode">Specifies the calibration mode</param>
        /// <param name="pIdVersionMap">Dictionary with PIDs and their versions</param>
        /// <returns>result of the Plugin operation</returns>
        public virtual FPResult GetPIDVersionMap(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IDictionary<uint, uint?> pIdVersionMap)
        {
            FPResult fpResult = null;
            // Returns null when no module matches both ID and version, or when the chosen view
            // element is missing; both lead to the error branch.
            var interfaceListElement = this.GetInterfacesListBasedOnCalMode(calMode, moduleId, moduleVersion);
            if (interfaceListElement != null)
            {
                // Only INTERFACE children of the view count; other child elements are ignored.
                var interfaceElements = interfaceListElement.Elements("INTERFACE");
                pIdVersionMap = new Dictionary<uint, uint?>();
                foreach (var interfaceElement in interfaceElements)
                {
                    uint? version = null;
                    // A missing version attribute leaves the map value null, meaning any version
                    // of that PID.
                    if (interfaceElement.Attribute("version") != null)
                        version = ConverterUtils.ConvertIDStrToUInt32(interfaceElement.Attribute("version").Value);
                    // Dictionary.Add throws ArgumentException if the view lists the same I_id
                    // twice, for example one PID with two versions.
                    pIdVersionMap.Add(ConverterUtils.ConvertIDStrToUInt32(interfaceElement.Attribute("I_id").Value), version);
                }
                fpResult = new FPResult();
            }
            else
            {
                // The map is null, not empty, on failure, so callers must check the result before
                // using it.
                pIdVersionMap = null;
                fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to get PID List");
            }
            return fpResult;
            
        }

        /// <summary>
        /// Gets the generic type PID definition for a PID
        /// </summary>
        /// <param name="interfaceId">The PID</param>
        /// <param name="interfaceVersion">The PID version</param>
        /// <param name="interfaceDefinitionXml">The Definition associated with the PID</param>
        public virtual FPResult GetPIDDefinition(uint interfaceId, uint? interfaceVersion, out string interfaceDefinitionXml)
        {
            XElement requiredInterfaceElement = null;

            // Without a version, the first child with a matching I_id wins whatever its version.
            // The ID is compared as text, so the attribute must be written exactly as
            // ConvertIDUInt32ToStr formats it.
            if (!interfaceVersion.HasValue)
                requiredInterfaceElement = _interfaceListElement.Elements().FirstOrDefault(item => item.Attribute("I_id").Value == ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
            else
                requiredInterfaceElement = _interfaceListElement.Elements().FirstOrDefault(item => item.Attribute("I_id").Value == ConverterUtils.ConvertIDUInt32ToStr(interfaceId) && 
													  ConverterUtils.ConvertIDStrToUInt32(item.Attribute("version").Value) == interfaceVersion.Value);
            if (requiredInterfaceElement == null)
            {
                interfaceDefinitionXml = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_PID, "Unable to find the PID Definition");
            }
            else
            {

                // Returns the whole matching element, children included, serialized as an XML
                // string.
                interfaceDefinitionXml = requiredInterfaceElement.ToString();
                return new FPResult();
            }
        }

        public virtual FPResult GetModuleDataViewXml(uint moduleId, uint moduleVersion, out XmlNode dataViewXml)
        {
            dataViewXml = null;
            // The exact MID plus version pair must be a supported module; another version of the
            // same MID does not match.
            IModuleInfo moduleInfo = this._supportedModulesList.Find(item => { return item.MIDinfo.MID == moduleId && item.MIDinfo.Version == moduleVersion; });
            if (moduleInfo == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to get MID Definitions");

            XmlDocument tempModuleDefinitionDoc = new XmlDocument();
            // The stored text is the module's VERSION element, so this document holds every view
            // of that version.
            tempModuleDefinitionDoc.LoadXml(moduleInfo.ModuleDefinition);

            // Returns a deep copy of the whole VERSION element, with all its views, not a single
            // view.
            dataViewXml = tempModuleDefinitionDoc.DocumentElement.Clone();
            return new FPResult();
        }


        /// <summary>
        /// Gets the all generic type PID definitions for the specified
        /// </summary>
        /// <param name="calMode">Specifies the calibration mode</param>
        /// <returns>XmlNode corresponding to PID subtree. It returns all PIDs along with their details</returns>
        public virtual FPResult GetPIDDefinitions(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IList<XmlNode> interfaceXmlDefinitions)
        {
            FPResult fpResult = null;
            var interfaceListElement = this.GetInterfacesListBasedOnCalMode(calMode, moduleId, moduleVersion);
            if (interfaceListElement != null)
            {
                IEnumerable<XElement> interfaceElements = interfaceListElement.Elements("INTERFACE");
                // The list holds one node per INTERFACE entry that finds a match; unmatched
                // entries are skipped below.
                interfaceXmlDefinitions = new List<System.Xml.XmlNode>();
                // One XmlDocument is reused for every interface; each LoadXml replaces its
                // content, while nodes already added stay referenced by the list.
                XmlDocument tempInterfaceDefinitionDoc = new XmlDocument();

                foreach (var interfaceElement in interfaceElements)
                {
                    var matchingInterfaceElements = _interfaceListElement.Elements().Where(item =>
                    {
                        // A view entry without a version matches by I_id alone. Otherwise both
                        // I_id and version are compared as raw strings, unlike GetPIDDefinition,
                        // which parses the version.
                        if (interfaceElement.Attribute("version") == null)
                            return item.Attribute("I_id").Value == interfaceElement.Attribute("I_id").Value;
						else
                            return item.Attribute("I_id").Value == interfaceElement.Attribute("I_id").Value && 
                               item.Attribute("version").Value == interfaceElement.Attribute("version").Value;
                    });

                    // The Where query is lazy and runs again for each Count and First call, up to
                    // three scans of INTERFACE_LIST per interface.
                    if (matchingInterfaceElements.Count() >= 1)
                    {
                        var matchingInterfaceElement = matchingInterfaceElements.First();
                        if (matchingInterfaceElements.Count() > 1)
                            Logger.Instance.Log(LogMsgTypes.Warning, GetType().Name, "More than one matching Interface Definitions found");

                        tempInterfaceDefinitionDoc.LoadXml(matchingInterfaceElement.ToString(SaveOptions.None));
                        // FirstChild is the parsed definition element, since an element's ToString
                        // output carries no XML declaration.
                        interfaceXmlDefinitions.Add(tempInterfaceDefinitionDoc.FirstChild);
                    }
                    else
                        Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "No matching Interface Definitions found");  
                }

                fpResult = new FPResult();
            }
            else
            {
                interfaceXmlDefinitions = null;
                fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to get PID Definitions");
            }
            return fpResult;

            
        }

        /// <summary>
        /// Returns the PID Name 
        /// </summary>
        /// <param name="pId">PID</param>
        /// <param name="PIDName">PID Name</param>
        public virtual FPResult GetPIDName(uint pId, out string PIDName)
        {
            // Matches only INTERFACE children, takes the first one with this I_id whatever its
            // version, and compares the ID as formatted text.
            XElement requiredInterfaceElement = _interfaceListElement.Elements("INTERFACE").FirstOrDefault(item => item.Attribute("I_id").Value == ConverterUtils.ConvertIDUInt32ToStr(pId));

            if (requiredInterfaceElement != null)
            {
                PIDName = requiredInterfaceElement.Attribute("name").Value;
                return new FPResult();
            }
            else
            {
                // An empty string, not null, is returned on a miss.
                PIDName = "";
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_PID, "PID name not found");
            }

        }

        /// <summary>
        /// This method will return list of MIDs, across the versions, which named in the same way with same sizes
        /// </summary>
        public virtual FPResult GetBatchCopySimilarModules(uint moduleId, uint moduleVersion, out IDictionary<uint, List<uint>> similarModulesMap)
        {
            // The map is always created and the result is always success; no group or no match
            // yields an empty map.
            similarModulesMap = new Dictionary<uint, List<uint>>();
            if (this._similarModulesList != null)
            {
                foreach (ISimilarModulesInfo moduleGroup in this._similarModulesList)
                {
                    // Finds the group that contains this exact MID and version; only the first
                    // such group is used because of the break below.
                    MIDInfo matchingModule = moduleGroup.SimilarModules.Find(x => { return x.MID == moduleId && x.Version == moduleVersion; });
                    if (matchingModule != null)
                    {
                        foreach (MIDInfo item in moduleGroup.SimilarModules)
                        {
                            // Every entry with the queried MID is excluded, including its other
                            // versions. Example: group {(5,1),(5,2),(7,1),(7,3),(9,2)} queried
                            // with (5,1) gives {7:[1,3], 9:[2]}.
                            if (item.MID != moduleId)
                            {
                                if (!similarModulesMap.ContainsKey(item.MID))
                                {
                                    similarModulesMap.Add(item.MID, new List<uint>());
                                }
                                // Versions collect in group order, so a MID listed several times
                                // in the group gets several versions.
                                similarModulesMap[item.MID].Add((uint)item.Version);
                            }
                        }
                        //matching module found. break from loop
                        break;
                    }
                }
            }
            return new FPResult();
        }
        #endregion

        #region Virtual_Interfaces

        /// <summary>
        /// Property that can be overridden to return the interface to support Calibration view
        /// </summary>
        public virtual IFP_CalibrationView hCalibrationView { get { return null; } }

        /// <summary>
        /// Property that can be overridden to return the calibration interface to support default data
        /// </summary>
        public virtual IFP_DefaultData hDefaultData { get { return null; } }

        public virtual IFP_DiffMerge hDiffMerge { get { return null; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="moduleDefinitionsString">Module definitions string</param>
        /// <param name="interfaceDefinitionsString">Interface definitions string</param>
        protected BaseFeaturePlugin(string moduleDefinitionsString, string interfaceDefinitionsString)
        {
            // Version info does not depend on the XML, so it is set even if a later step throws.
            this.InitializeVersionInformation();
            // Parse errors or a missing DEFINITIONS or MODULE_LIST element here are not caught and
            // fail construction.
            this.BuildSupportedModulesList(moduleDefinitionsString);
            // Unlike module definitions, problems in interface definitions are only logged,
            // leaving _interfaceListElement null.
            this.UpdateInterfaceListElement(interfaceDefinitionsString);
        }

        /// <summary>
        /// Constructor to be used in only RTM plugins where similar modules are supported
        /// </summary>
        protected BaseFeaturePlugin(string moduleDefinitionsString, string interfaceDefinitionsString, string similarModulesDefinitionsString)
            : this(moduleDefinitionsString, interfaceDefinitionsString)
        {
            // Without this constructor _similarModulesList stays null, so SimilarModulesList
            // returns an empty collection and GetBatchCopySimilarModules returns an empty map.
            this.BuildSimilarModulesList(similarModulesDefinitionsString);
        }

        #endregion
        
        #region Private_Methods
        private void InitializeVersionInformation()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this._versioInfo = new Version_Info();
            this._versioInfo.Major = (uint)version.Major;
            this._versioInfo.Minor = (uint)version.Minor;
            // Only Major, Minor and Revision are copied; the Build number is dropped.
            this._versioInfo.Revision = (uint)version.Revision;
        }

        private void BuildSupportedModulesList(string moduleDefinitionsString)
        {
            this._supportedModulesList = new List<IModuleInfo>();
            // Set up before parsing so the wrapper exists even when an exception interrupts the
            // loop.
            this._supportedModulesReadOnlyList = new ReadOnlyCollection<IModuleInfo>(this._supportedModulesList);
            var doc = XDocument.Parse(moduleDefinitionsString);
            var definitionsElement = doc.Element("DEFINITIONS");
            var moduleListElement = definitionsElement.Element("MODULE_LIST");
            var moduleElements = moduleListElement.Elements("MODULE");
            foreach (var moduleElement in moduleElements)
            {
                // The ID attribute is required and is read with the ID converter, while the
                // version below uses ConvertStringToUI32.
                UInt32 moduleId = ConverterUtils.ConvertIDStrToUInt32(moduleElement.Attribute("ID").Value);
                var versionElements = moduleElement.Elements("VERSION");
                foreach (var versionElement in versionElements)
                {
                    // A VERSION element without a version attribute is registered as version 0.
                    UInt32 identifiedVersion = 0;
                    var versionAttribute = versionElement.Attribute("version");
                    if (versionAttribute != null)
                    {
                        identifiedVersion = ConverterUtils.ConvertStringToUI32(versionAttribute.Value);
                    }
                    string moduleName = string.Empty;
                    // Name and type are read from the MODULE element, so every VERSION of one
                    // module shares them. Without a name the fallback is "Module_" followed by the
                    // formatted ID.
                    XAttribute moduleNameAttribute = moduleElement.Attribute("name");
                    if (moduleNameAttribute != null)
                    {
                        moduleName = moduleNameAttribute.Value;
                    }
                    else
                    {
                        moduleName = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(moduleId);
                    }
					
					MODULE_TYPE moduleType = MODULE_TYPE.UNKNOWN;
                    XAttribute moduleTypeAttribute = moduleElement.Attribute("type");
                    if (moduleTypeAttribute != null)
                    {
                        // TryParse leaves the out value at the enum default on failure, so UNKNOWN
                        // is assigned again explicitly.
                        bool bResult = Enum.TryParse(moduleTypeAttribute.Value, out moduleType);
                        if (bResult == false)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "Unknown Module Type present in Module Definitions = " + moduleTypeAttribute.Value);
                            moduleType = MODULE_TYPE.UNKNOWN;
                        }
                    }

                    var midInfo = new MIDInfo(moduleId, identifiedVersion, moduleType);
                    // Stores the VERSION element's full XML; GetInterfacesListBasedOnCalMode and
                    // GetModuleDataViewXml re-parse it on every call.
                    var module = new obviro.mm.avt.BaseFeaturePluginNS.Utility.ModuleInfo(moduleName, midInfo, versionElement.ToString(SaveOptions.None));
                    this._supportedModulesList.Add(module);
					
                }
            }
        }

        /// <summary>
        /// Called only by the three-argument constructor, after the base constructor has finished.
        /// Parse errors or missing DEFINITIONS or SIMILAR_MODULES_LIST elements propagate to the
        /// caller.
        /// </summary>
        private void BuildSimilarModulesList(string similarModulesDefinitionsString)
        {
            this._similarModulesList = new List<ISimilarModulesInfo>();
            var doc = XDocument.Parse(similarModulesDefinitionsString);
            var definitionsElement = doc.Element("DEFINITIONS");
            var similarModulesListElement = definitionsElement.Element("SIMILAR_MODULES_LIST");
            var moduleGroupElements = similarModulesListElement.Elements("MODULE_GROUP");
            foreach (var moduleGroupElement in moduleGroupElements)
            {
                var moduleElements = moduleGroupElement.Elements("MODULE");
                List<MIDInfo> similarModules = new List<MIDInfo>();
                foreach (var moduleElement in moduleElements)
                {
                    UInt32 moduleId = 0;
                    UInt32 moduleVersion = 0;

                    var idAttribute = moduleElement.Attribute("ID");
                    if (idAttribute != null)
                    {
                        // The ID here uses ConvertStringToUI32, not the ID converter used for
                        // MODULE_LIST, and a missing ID or version becomes 0.
                        moduleId = ConverterUtils.ConvertStringToUI32(idAttribute.Value);
                    }

                    var versionAttribute = moduleElement.Attribute("version");
                    if (versionAttribute != null)
                    {
                        moduleVersion = ConverterUtils.ConvertStringToUI32(versionAttribute.Value);
                    }

                    // The type is UNKNOWN because GetBatchCopySimilarModules matches only on MID
                    // and version.
                    var similarModule = new MIDInfo(moduleId, moduleVersion, MODULE_TYPE.UNKNOWN);
                    similarModules.Add(similarModule);
                }
                var similarModuleGroup = new SimilarModulesInfo(similarModules);
                _similarModulesList.Add(similarModuleGroup);
            }
        }

        private void UpdateInterfaceListElement(string interfaceDefinitionsString)
        {
            // A null string leaves _interfaceListElement null without any log entry.
            if (interfaceDefinitionsString != null)
            {
                try
                {
                    var doc = XDocument.Parse(interfaceDefinitionsString);
                    var definitionsElement = doc.Element("DEFINITIONS");
                    // A missing INTERFACE_LIST also leaves the field null without a log entry,
                    // while a missing DEFINITIONS throws and is caught below.
                    _interfaceListElement = definitionsElement.Element("INTERFACE_LIST");

                }
                catch (Exception e)
                {
                    // Only the stack trace is logged, not the exception message.
                    Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "Unable to Initialize the interface Definitions due to exception = " + e.StackTrace);
                }

            }
        }

        private XElement GetInterfacesListBasedOnCalMode(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion)
        {
            // Same exact MID plus version lookup as GetModuleDataViewXml; no match returns null,
            // which callers turn into an error result.
            var moduleInfo = this._supportedModulesList.Find(item => { return item.MIDinfo.MID == moduleId && item.MIDinfo.Version == moduleVersion; });
            if (moduleInfo == null)
                return null;

            var moduleDefinitionElement = XElement.Parse(moduleInfo.ModuleDefinition);

            XElement interfaceListElement = null;

            // Offline and online modes use DATA_VIEW. Real-time mode prefers RT_VIEW and falls
            // back to DATA_VIEW. Any other mode returns null.
            if (calMode == CALIBRATION_MODE.CM_OFFLINE || calMode == CALIBRATION_MODE.CM_ONLINE)
                interfaceListElement = moduleDefinitionElement.Element("DATA_VIEW");
            else if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                interfaceListElement = moduleDefinitionElement.Element("RT_VIEW");
                if (interfaceListElement == null)
                    interfaceListElement = moduleDefinitionElement.Element("DATA_VIEW");
            }
            return interfaceListElement;
        }
        #endregion
    }
}

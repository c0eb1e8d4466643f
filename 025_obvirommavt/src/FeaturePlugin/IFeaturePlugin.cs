using obviro.mm.avt.FeaturePluginHost;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace obviro.mm.avt.FeaturePlugin
{
    /// <summary>
    /// Feature Plugin interface
    /// </summary>
    public interface IFeaturePlugin
    {
        /// <summary>
        /// Plugin description
        /// </summary>
        String Description { get; }

        /// <summary>
        /// Plugin version
        /// </summary>
        Version_Info Version { get; }

        /// <summary>
        /// List of supported modules interface mapping table.
        /// </summary>
        ReadOnlyCollection<IModuleInfo> SupportedModules { get; }

        /// <summary>
        /// Get PID version map. This is a map of PID and corresponding version of every supported PID for a particular module. A null version means the PID is not versioned
        /// </summary>
        /// <param name="calMode">Cal mode </param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="moduleVersion">Module version can be null</param>
        /// <param name="pIdVersionMap">PID/version map</param>
        FPResult GetPIDVersionMap(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IDictionary<uint, uint?> pIdVersionMap);


        /// <summary>
        /// Get module data view XML. This XML is like a template for querying the View data
        /// </summary>
        /// <param name="moduleId"> Module ID</param>
        /// <param name="moduleVersion">Module version </param>
        /// <param name="dataViewXml">Output dataview Xml. Format opern for each plugin</param>
        FPResult GetModuleDataViewXml(uint moduleId, uint moduleVersion, out XmlNode dataViewXml);
       
       /// <summary>
        /// Get XMLs that defines all PID associated with a module supported by this plugin
        /// </summary>
        /// <param name="moduleId"> Module ID</param>
        /// <param name="moduleVersion">Module version </param>
        /// <param name="interfaceDefinitionsXml">XML that defines the PIDs</param>
        FPResult GetPIDDefinitions(CALIBRATION_MODE calMode, uint moduleId, uint moduleVersion, out IList<XmlNode> interfaceDefinitionsXml);

        /// <summary>
        /// Get XMLs that defines the PID
        /// </summary>
        FPResult GetPIDDefinition(uint interfaceId, uint? interfaceVersion, out string interfaceDefinitionXml);

        /// <summary>
        /// Get user friendly PID name
        /// </summary>
        FPResult GetPIDName(uint PID, out string PIDName);

        /// <summary>
        /// Retrieve the list of modules that share the same payload structure for the given module
        /// </summary>
        FPResult GetBatchCopySimilarModules(uint moduleId, uint moduleVersion, out IDictionary<uint, List<uint>> similarModulesMap);

        /// <summary>
        /// Retrieve function pointer for default payload for a PID
        /// </summary>
        IFP_DefaultData hDefaultData
        {
            get;
        }

        /// <summary>
        /// Retrieve function pointer for calibration views
        /// </summary>
        IFP_CalibrationView hCalibrationView
        {
            get;
        }
               
        /// <summary>
        /// Retrieve function pointer for diffmerge views
        /// </summary>
        IFP_DiffMerge hDiffMerge
        {
            get;
        }

    };
}

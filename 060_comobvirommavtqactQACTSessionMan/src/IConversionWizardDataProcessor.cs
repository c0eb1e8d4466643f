using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Structural edits used by the conversion and upgrade wizards. These calls change definitions
    /// and tables, not calibration values.
    /// </summary>
    public interface IConversionWizardDataProcessor
    {
        #region Conversion Wizard       
        /// <summary>
        /// This API will allow the caller to remove the module definitions
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="unsupportedModuleList"></param>
        /// <returns></returns>
        QSMResult RemoveUnsupportedModules(DSP_TYPE dspType, List<uint> unsupportedModuleList);

        /// <summary>
        /// This API will allow the caller to replace the module definition
        /// </summary>
        /// <param name="oldMID"></param>
        /// <param name="newModXmlDef"></param>
        /// <returns></returns>
        QSMResult ReplaceModule(DSP_TYPE dspType, UInt32 oldMID, XmlNode newModXmlDef);

        /// <summary>
        /// Create an empty instance of codec acdb file for conversion wizard
        /// </summary>
        /// <returns></returns>
        QSMResult CreateCodecAcdbFileInstance();

        /// <summary>
        /// Remove file instance of eacdb file for conversion wizard
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveCodecAcdbFileInstance();
        
        /// <summary>
        /// add table
        /// </summary>
        /// <param name="fileCategory"></param>
        /// <param name="tblID"></param>
        /// <returns></returns>
        QSMResult AddTable(FILE_CATEGORY fileCategory, UInt32 tblID);

        /// <summary>
        /// remove table
        /// </summary>
        /// <param name="fileCategory"></param>
        /// <param name="tblID"></param>
        /// <returns></returns>
        QSMResult RemoveTable(FILE_CATEGORY fileCategory, UInt32 tblID);
        
        /// <summary>
        /// This method is used for training and the APIs should not have any use of this 
        /// </summary>
        /// <param name="dSP_TYPE"></param>
        /// <param name="oldMID"></param>
        /// <param name="newModXmlDef"></param>
        /// <param name="updateTopDef"></param>
        QSMResult UpdateModuleVersion(DSP_TYPE dSP_TYPE, UInt32 oldMID, XmlNode newModXmlDef, bool updateTopDef);

        /// <summary>
        /// This API will allow the caller to add new module definition
        /// </summary>
        /// <param name="newModXmlDef"></param>
        QSMResult AddModule(DSP_TYPE dspType, XmlNode newModXmlDef);

        /// <summary>
        /// Used by Epos only
        /// </summary>
        /// <param name="devPrptPID">device property id</param>
        /// <param name="payload">All byte array</param> 
        /// <returns></returns>
        QSMResult AddANewDevicePropertyADSP(UInt32 devPrptPID, byte[] payload);

        /// <summary>
        /// This API will allow the caller to add new topology definition
        /// </summary>
        /// <param name="newModXmlDef"></param>
        QSMResult AddNewTopology(XmlNode newModXmlDef, AREA areaType);

        /// <summary>
        /// To call this API to add new module definition
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="newModXmlDef"></param>
        QSMResult AddModuleDefinition(DSP_TYPE dspType, XmlNode newModXmlDef);

        /// <summary>
        /// To call this API to add new Area definition
        /// </summary>
        /// <param name="newArea"></param>
        QSMResult AddAreaDefinition(XmlNode newArea);

        /// <summary>
        /// This API will allow the caller to add new Parameter definition
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="newParamXmlDef"> Param Definition XML Node</param>
        QSMResult AddParamDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef);

        /// <summary>
        /// This API is used for updation the existing topologies with new versions
        /// </summary>
        /// <param name="topID_version_map">A dictionary of existing topo IDs and their new versions</param>
        /// <returns></returns>
        QSMResult UpdateTopologyVersion(Dictionary<UInt32, UInt32> topID_version_map);

        /// <summary>
        /// This API will allow the caller to remove the device property
        /// </summary>
        /// <param name="devPrptPID"></param>
        QSMResult RemoveDevicePropertyADSP(UInt32 devPrptPID);

        /// <summary>
        /// Will be used for training only
        /// </summary>
        /// <param name="pID"></param>
        /// <param name="payload"></param>
        QSMResult AddANewGlobalPropertyWDSP(UInt32 pID, byte[] payload);

        /// <summary>
        /// Will be used for training only
        /// </summary>
        /// <param name="defNode"></param>
        void SetDevPropertiesDefWDSP(XmlNode defNode);

        /// <summary>
        /// Will be used for training only
        /// </summary>
        /// <param name="defNode"></param>
        void SetGlobalPropertiesDefWDSP(XmlNode defNode);

        /// <summary>
        /// Removes the WDSP information from the workspace. It pairs with the WDSP training setters
        /// above.
        /// </summary>
        QSMResult RemoveWdspInfoFromWorkspace();

        /// <summary>
        /// This API will be internally used, after training (for instanceIDs) is done
        /// </summary>
        /// <param name="topID_version_map"></param> topologies to be removed from topology list
        /// <returns>throws QSMFailureException</returns>
        QSMResult RemoveTopology(Dictionary<UInt32, UInt32> topID_version_map);

        /// <summary>
        /// This API will be internally used, after training (for instanceIDs) is done
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveABViewIDInTopologies();

        /// <summary>
        /// This API will be internally used, after training (for instanceIDs) is done
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="newParamXmlDef"></param>
        /// <returns></returns>
        QSMResult ReplaceParamDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef);

        /// <summary>
        /// This API will be internally used, after training (for instanceIDs) is done
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="interfaceID"></param>
        /// <returns></returns>
        QSMResult RemoveParamDefinition(DSP_TYPE dspType, uint interfaceID);

        #region API for Chunk upgrade wizard
        /// <summary>
        /// For adding chunks in chunk upgrade wizard,whenever unknown chunk is found.
        /// </summary>
        /// <param name="fileCategory"></param>
        /// <param name="chunkId"></param>
        /// <returns></returns>
        QSMResult AddChunk(FILE_CATEGORY fileCategory, UInt64 chunkId);
        #endregion

        /// <summary>
        /// This API is only for module training workflow
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="newModuleDef"></param>
        /// <returns></returns>
        QSMResult AddModule(DSP_TYPE dspType, IModuleDefinition newModuleDef);

        /// <summary>
        /// Looks up a parameter definition by DSP type and pid. The definition object comes back in
        /// the out parameter.
        /// </summary>
        QSMResult GetParamDefinitionObject(DSP_TYPE dspType, UInt32 pid, out IParamDefinition paramDef);

        //deprecation API
        QSMResult DeprecateTopology(DSP_TYPE dspType, UInt32 topologyID);

        //deprecate module
        QSMResult DeprecateModule(DSP_TYPE dspType, UInt32 moduleID);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="interfaceID"></param>
        /// <param name="pidVersionDeprecationMap"></param>
        /// <returns></returns>
        QSMResult DeprecateParameter(DSP_TYPE dspType, UInt32 interfaceID, Dictionary<uint, List<uint>> pidVersionDeprecationMap = null);

        //copy table definition
        QSMResult GetAnyTableDefinition(AcdbVersionInfo acdbVerInfo,out TableDefinitions tDefList);

        #region API for Instance ID Upgrade Wizard
        //training function
        QSMResult AddInstanceIDtoAreaDefinitions();
        #endregion

        #region Name change module API
        //Name change in am def files
        QSMResult UpdateModuleName(DSP_TYPE dSP_TYPE, uint mID, string moduleName);
        #endregion

        #region API for AMBD version upgrade wizards
        /// <summary>
        /// To add module to particular topology definition
        /// </summary>
        /// <param name="topologyId"></param>
        /// <param name="addedModDef"></param>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        QSMResult AppendModuleToTopologyDefinition(uint topologyId, IModuleDefinition addedModDef, ushort? instanceId);

        /// <summary>
        /// replaces topology id with new topology id
        /// </summary>
        /// <param name="existingTopId"></param>
        /// <param name="newTopId"></param>
        /// <returns></returns>
        QSMResult ReplaceTopologyIdInAreaTopologyList(uint existingTopId, uint newTopId);

        /// <summary>
        /// adds module to blocklist with action type
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="actionType"></param>
        /// <param name="moduleInfoList"></param>
        /// <returns></returns>
        QSMResult AppendModuleToBlockList(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfoList);

        /// <summary>
        /// adds new topology in existing area topo list
        /// </summary>
        /// <param name="referenceTopID"></param>
        /// <param name="newTopID"></param>
        /// <param name="newModuleDef"></param>
        /// <param name="existingModId"></param>
        /// <returns></returns>
        QSMResult AppendNewTopologyInAreaTopoList(uint referenceTopID, uint newTopID, IModuleDefinition newModuleDef, uint existingModId);

        /// <summary>
        /// Change topology name in topology list and not in topology definition
        /// </summary>
        /// <param name="TopologyId"></param>
        /// <param name="newTopologyName"></param>
        /// <returns></returns>
        QSMResult ReplaceTopologyNameInAreaTopologyList(uint TopologyId, string newTopologyName);
        #endregion API for AMBD version upgrade wizards

        #region API for Codec profile
        /// <summary>
        /// The name marks this as a best-effort attempt; the result tells whether the codec profile
        /// was reset in the device info.
        /// </summary>
        QSMResult TryResetCodecProfileInDevInfo();
        #endregion

        #region API for ProcID wizard


        /// <summary>
        /// To Add new procId to workspace file
        /// </summary>
        /// <param name="procID"></param>
        /// <param name="procName"></param>
        /// <returns></returns>
        QSMResult AddNewProcID(uint procID, string procName);
        #endregion

        #region API changes done for annotation
        /// <summary>
        /// To initialize empty definitions.
        /// API call has to be Executed once before AddModuleDefinition and ReplaceModule are called.
        /// </summary>
        /// <param name="dspType"></param>
        /// <returns></returns>
        QSMResult InitializeEmptyDefinitions(DSP_TYPE dspType);

        /// <summary>
        /// To set the area definition xml.
        /// This API has to be called if any changes has been done to the area definition which has to be saved back to workspace.
        /// </summary>
        /// <param name="areaNodeXml"></param>
        /// <returns></returns>
        QSMResult SetAreaDefinitionXml(XmlNode areaNodeXml);

        /// <summary>
        /// To Remove the given area definition xml.
        /// </summary>
        /// <param name="areaName"></param>
        /// <returns></returns>
        QSMResult RemoveAreaDefinition(string areaName);

        #endregion
        #endregion
    }
}

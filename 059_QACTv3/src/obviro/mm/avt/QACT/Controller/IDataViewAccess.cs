using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Xml;
using obviro.mm.avt.FeaturePluginHost;
using VOLUME_MODULE_TYPE = obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Read and write access to calibration tables, definitions, metadata and batch copy for the
    /// open session.
    /// </summary>
    public interface IDataViewAccess
    {
        /// <summary>
        /// The calibration view, tuning tool and diff/merge plugin managers are only exposed as
        /// read-only properties, so callers cannot swap them out.
        /// </summary>
        PluginManager.IPM_CalibrationView CalibrationViewManager { get; }
        PluginManager.IPM_TuningTool TuningToolManager { get; }
        PluginManager.IPM_DiffMerge DiffMergeManager { get; }
        LicenseManager LicMgrHandle { get; }
        
        // Return whether ACDB or Global file is loaded
        bool ContainsAVDBOrGlobalFiles();

        #region TableAccess

        /// <summary>
        /// Tables come back as a list, and each ID in it can be passed as tblID to the calls below.
        /// </summary>
        QACTRESULT GetTableList(out List<CalDataTable> tblList);
        /// <summary>
        /// secIdxList is passed by ref and filled for the given primary indices.
        /// </summary>
        QACTRESULT GetSecondaryIndices(uint tblID, PrimaryIndices primeIdx, ref List<SecondaryIndices> secIdxList);        
        /// <summary>
        /// allIndices must include the parameter ID. GetModuleData takes indices without it and
        /// returns one payload for each parameter ID.
        /// </summary>
        QACTRESULT GetData(uint tblID, Indices allIndices, out byte[] payload);
        QACTRESULT GetModuleData(uint tblID, Indices indicesWithoutPid, out Dictionary<uint, byte[]> payloadMap);
        /// <summary>
        /// Writes a single payload at the exact indices given, which is the same addressing GetData
        /// uses.
        /// </summary>
        QACTRESULT SetData(uint tblID, Indices allIndices, byte[] payload);

        /// <summary>
        /// Dynamic module info is keyed by Indices. Add creates an entry, Set changes an existing
        /// one, and Delete removes one.
        /// </summary>
        QACTRESULT GetAllDynamicModuleInfo(out Dictionary<Indices, byte[]> indicesToPayloadMap);
        QACTRESULT AddDynamicModuleInfo(Indices indices, byte[] payload);
        QACTRESULT SetDynamicModuleInfo(Indices indices, byte[] payload);
        QACTRESULT DeleteDynamicModuleInfo(Indices indices);

        #endregion

        #region BATCH_COPY
        /// <summary>
        /// possibleTargetIndices is passed by ref and filled with the targets that BatchSet may
        /// copy to. sourceTableID is nullable.
        /// </summary>
        QACTRESULT GetBatchcopyIndices(uint sourceID, uint? sourceTableID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices);
        event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;

        // Setting data similar to what SetData would do [error is not handled]
        // Module and Instance ID cannot be changed in / [copy from - copy to] target indices
        // sourceID or sourceTableID / [copy from - copy to] target indices shouldn't be same, necessarily [e.g.. ACDB tableID to AudioFile tableID is allowed]. 
        // Source module will be read at currentlt selected primaryIndices for module
        // If copy to multiple device, current primary indices values will be used for setting at all possible target device, and if fails will skip the instance.
        QACTRESULT BatchSet(CopyModuleDataDelegate fpCopyModuleData, QACT_v3.BatchCopy.BatchCopyHeader bcHeader, BatchCopySourcePayload srcPayload, List<BatchCopyIndices> targetIndices);
        /// <summary>
        /// Two progress events: one for offline copying and one for copying to a connected target.
        /// </summary>
        event QSMDelegateBatchCopyProgress BatchCopyProgressEvent;
        event QSMDelegateBatchCopyProgress BatchCopyOnlineProgressEvent;

        #endregion

        #region DEFINITIONS

        #region MODULE

        // Common module def for WDSP and ADSP overwriting original definition if newer version is found from either repository. 
        QACTRESULT GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr);
        /// <summary>
        /// Two overloads: one looks a module up by DSP type, the other by topology, module and
        /// instance.
        /// </summary>
        QACTRESULT GetModuleDefinition(DSP_TYPE dspType, uint moduleId, out IModuleDefinition wDspModuleDefinition);
        QACTRESULT GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition);

        #endregion

        #region TOPOLOGY

        /// <summary>
        /// Area definitions must already exist before GetTopologyDefinition is called, as noted
        /// below.
        /// </summary>
        QACTRESULT GetAllAreaDefinitions(out AreaDefinitions areaDefinitions);

        /// <summary>
        /// Check this before removing or replacing a topology.
        /// </summary>
        QACTRESULT IsTopologyInUse(AREA areaType, uint topologyId, out bool isInUse);

        /// <summary>
        /// Returns every topology definition. GetAllTopologyUIInfo returns the UI info keyed by
        /// topology ID.
        /// </summary>
        QACTRESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topoDefinitions);

        QACTRESULT GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap);

        #endregion

        #endregion

        #region MODULE_INTERFACE_NAME_DESCRIPTION

        /// <summary>
        /// The module description comes from XML, and the interface definition is returned as a raw
        /// XML string.
        /// </summary>
        QACTRESULT GetModuleDescriptionFromXml(uint moduleId, out IModuleDescription moduleDesc);
        QACTRESULT GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr);

        #endregion

        #region  METADATA_ACCESS
        /// <summary>
        /// These calls return session metadata, and the device designer info comes back as an XML
        /// node.
        /// </summary>
        QACTRESULT GetTopologyDesignerVersion(out uint topologyDesignerVersion);
        QACTRESULT GetDeviceDesignerInfo(out XmlNode devInfo);
        QACTRESULT GetWHSDeviceDesignerDataProcessorHandle(out IWHSDeviceDesignerDataProcessor deviceDesignerDataProcessor);
        QACTRESULT GetAllDeviceInfo(out List<DeviceProperties> devInfoList);
        QACTRESULT GetAllGlobalProperties(out GlobalPropertyInfo glbInfoList);
        QACTRESULT GetCodecPluginHost(out CodecPluginHost.QACTCodecPluginHost host);
        QACTRESULT GetLatestXMLDefinitions(out IOpenDSPXmlDefinitions openDspXmlDef);
        QACTRESULT GetTopologySequenceInfoXml(out XmlNode audioTopologySeqInfoXml);
        /// <summary>
        /// Returns the module IDs whose content is disabled.
        /// </summary>
        QACTRESULT GetDisabledModuleContent(out List<uint> list);

        #endregion

        #region ABSOLUTE_DSP_MODULE

        // Flag specify if current Session contains AMDB data.
        QACTRESULT IsAMDBSupport(out bool isSupported);

        // Flag specify if current Session contains WMDB data.
        QACTRESULT IsWMDBSupport(out bool isSupported);
        /// <summary>
        /// Metadata is passed as an enumerator in both directions. Set takes a whole sequence
        /// rather than single items.
        /// </summary>
        QACTRESULT GetAllMetaInfo(out IEnumerator<MetaInfo> metaInfoEnumerator);
        QACTRESULT SetAllMetaInfo(IEnumerator<MetaInfo> metaInfoEnumerator);       

        /// <summary>
        /// Maps each topology ID that uses the module to the topology's name.
        /// </summary>
        QACTRESULT GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap);
        QACTRESULT GetModuleDefinitions(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions);
        /// <summary>
        /// Applies add, replace and overwrite actions for one DSP type. resultSummary reports, for
        /// each action, which modules succeeded.
        /// </summary>
        QACTRESULT SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                 Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList,
                                 Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                 out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);
        #endregion

        #region CHANNEL_MAPPING

        // Flag to specify if the DSP supports particular topology
        QACTRESULT IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported);

        #endregion

        #region ACDB_SESSION_MANAGER_SPECIFICS
        /// <summary>
        /// Session capability flags that callers check before offering custom CVD, instance IDs or
        /// SWP and codec name configuration.
        /// </summary>
        QACTRESULT GetIsCustomCVDEnableData(out bool isCustomCVDEnabled);
        QACTRESULT GetIsInstanceIdsSupported(out bool isSupported);
        QACTRESULT IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig);
        #endregion

        #region ACDB_UTILITY_ACCESS

        // Used in Audio Workspace Overview Page.
        QACTRESULT GetDeviceName(List<uint> deviceIDList, ref Dictionary<uint, string> devIDNameMap);
        /// <summary>
        /// The map is passed by ref and filled with index value-to-name pairs for one index type.
        /// </summary>
        QACTRESULT GetIndexNameList(TABLE_INDEX indexType, ref Dictionary<uint, string> idxValueNameMap);
        /// <summary>
        /// The volume module type is returned through a ref parameter instead of an out parameter.
        /// </summary>
        QACTRESULT GetVolumeModuleType(uint MID,uint TableID, ref VOLUME_MODULE_TYPE volumeModuleType);
        QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string idxName);
        /// <summary>
        /// Resolves the display name of the module at the given table and indices.
        /// </summary>
        QACTRESULT GetModuleName(uint tblID, Indices idx, out string modName);
        
        // Common topology read interface.  Returns topology definition for topology id which will return default topology for area type.
        // It looks into all mrepo and vrepo for topology definitions and merges them as well
        // Pre-Condition: Should be called only after opening the $SessionManager has done creating area definitions
        // Ex: If INPUT_TX is passed as area  and 1234 as topology id, the returned topology will be default channel balancer 
        // mapping to hardware mmq6 port
        QACTRESULT GetTopologyDefinition(uint DeviceID, AREA area, uint topologyID, out XmlNode xmlTopologyDef);

        /// <summary>
        /// Typed overload that takes no device ID and returns a definition object instead of XML.
        /// </summary>
        QACTRESULT GetTopologyDefinition(AREA area, uint topologyID, out ITopologyDefinition topologyDef);

        #endregion

        // called when ACDBFiles are loaded
        QACTRESULT GetSupportedChannelTypes(out Dictionary<uint, string> channelMapping);

        //============
        #region WarningMessage

        /// Get warning message for current session corresponding to the warning type
        /// WarningMessagePresent is set to false if no warnig is present
        /// or the warning message shown to user
        QACTRESULT IsWarningMessagePresent(ResourcesLibrary.WarningType warningType, out string warningStr);
        #endregion

        //=========== CKV

        #region PluginHost API
        QACTRESULT GetCalViewUIPersistData(uint tblID, Indices allIndices, out byte[] payload);
        /// <summary>
        /// UI persistence data is stored per table and indices, alongside the calibration data.
        /// </summary>
        QACTRESULT SetCalViewUIPersistData(uint tblID, Indices allIndices, byte[] payload);
        #endregion

        //========= DDM
        QACTRESULT GetUnavailableToolList(out XmlNode unavalibleToolsListNode);

        //============
        #region ACDB Manager Interfacing

        /// <summary>
        /// Purpose : Get topology id for the given tableid and indices
        /// Precondition : 1.Table Indices data should be open 
        /// 2.Indices data should be vaild
        /// Post Condition : NA
        /// </summary>
        QACTRESULT GetTopologyIDfromTableandIndices(uint tableId, Indices indices, out uint topologyId);
        #endregion ACDB Manager interact

        #region Volume Meta Data

        /// <summary>
        /// Ascending order and interval are kept separately for audio and for voice.
        /// GetVolumeMetaData returns the same four values.
        /// </summary>
        QACTRESULT SetVolumeMetaData(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval);

        QACTRESULT GetVolumeMetaData(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval);

        #endregion
    }
}

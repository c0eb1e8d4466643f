using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using System.ComponentModel.Composition;
using ResourcesLibrary;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using ACDB_TABLE_ID = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBConstants.ACDB_TABLE_ID;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// This library will have util fns to make all the modification with 
    /// the the QAct file system .
    /// 
    /// Created: Sep 3 2012
    /// 
    /// - Implements IQACTSessionManager
    /// - Export IQACTSessionManager type to let other find this plugin 
    /// - create filemanager instance and pass it to each fileHandlers. 
    /// - Fw exposes a variable containing the WS obj.  
    /// - Is responsible in conversion of filemanager instances 
    /// </summary>
    internal partial class QACTSessionManager :
        IACDBDataValidator,
        IModuleDiscoveryDataProcessor,
        IQACTSessionManager,
        IACDBDataProcessor,
        IAMDBDataProcessor,
        IBatchcopyDataProcessor,
        ICodecDataProcessor,
        IConversionWizardDataProcessor,
        IDefinitionsProvider,
        IDeviceDesignerDataProcessor,
        IDisposable,
        IWHSDeviceDesignerDataProcessor,
        IDiffMergeDataProcessor,
        IMetaInfoDataProcessor,
        IOpenDSPDataProcessor,
        ISystemDefaultDataProcessor,
        IWHSDataProcessor
    {

        /// <summary>
        /// Gets the TopologyID for the given tableID and indices list. This will be obtained from Device Properties or ModuleDefinitionsFile.
        /// 
        /// <param name="tableId">Table Id</param>
        /// <param name="indices">Indices</param>
        /// <param name="topologyId">Topology Id</param>
        /// <param name="devInfo">Device Properties for Post/Pre Processor Topology Id and Audio Stream, Audio/Voice RX/TX Topology </param>
        /// <returns>Error code</returns>
        /// </summary>
        public QSMResult GetTopologyIDfromTableandIndices(uint tableId, Indices indices, out uint? topologyId,
            DeviceProperties devInfo = null)
        {
            var qsmResult = new QSMResult();

            topologyId = null;

            GlobalPropertyInfo globalPropInfo;
            // Global info is required up front, even for table kinds that never use it. Without
            // it, no topology is resolved.
            qsmResult = m_qwspFileManager.GetGlobalInfo(out globalPropInfo);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qsmResult.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND, "Global Property Data not found!");
                return qsmResult;
            }

            // Each table kind gets its topology from a different source. COPP/ASM use the device's
            // audio topology for the app type. AFE uses the device's AFE topology. POPP uses the
            // global list. LSM uses the device's LSM list for the LSM app type. Voice common
            // tables use the voice topology. Unknown table IDs leave topologyId null.
            switch (tableId)
            {
                case (int)ACDB_TABLE_ID.ACDB_AUDPROC_COPP_TOPOLOGY_DATA:
                case (int)ACDB_TABLE_ID.ACDB_AUDPROC_ASM_TOPOLOGY_DATA:
                    {
                        var deviceId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.DEVICE];
                        var appTypeId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.APPTYPE];

                        // Passed-in device properties take priority over the stored ones. This
                        // lets callers resolve topologies for properties that have not been saved
                        // yet.
                        var devProperties = devInfo;
                        if (devInfo == null)
                        {
                            // The lookup result replaces qsmResult. A failed device lookup is
                            // therefore returned even though topologyId stays null.
                            qsmResult = GetDeviceInfo(deviceId, out devProperties);
                        }

                        if (devProperties != null)
                        {
                            var audioTopoList = devProperties.GetAudioTopology();
                            if (audioTopoList != null)
                            {
                                var audioTopology = audioTopoList.GetAudioTopology(appTypeId);
                                if (audioTopology != null)
                                {
                                    topologyId = audioTopology.TopologyId;
                                }
                            }
                        }
                        break;
                    }
                case (int)ACDB_TABLE_ID.ACDB_AUDPROC_AFE_TOPOLOGY_DATA:
                    {
                        var deviceId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.DEVICE];

                        var devProperties = devInfo;
                        if (devInfo == null)
                        {
                            qsmResult = GetDeviceInfo(deviceId, out devProperties);
                        }

                        if (devProperties != null)
                        {
                            var afeTopology = devProperties.GetAfeTopologyV2();
                            topologyId = afeTopology.TopologyId;
                        }
                        break;
                    }
                case (int)ACDB_TABLE_ID.ACDB_AUDPROC_POPP_TOPOLOGY_DATA:
                    {
                        var appTypeId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.APPTYPE];

                        if (globalPropInfo != null)
                        {
                            var audioPoppTopologyList = globalPropInfo.GetAudioPoppTopologyList();
                            if (audioPoppTopologyList != null)
                            {
                                var audioTopology = audioPoppTopologyList.GetAudioTopology(appTypeId);
                                if (audioTopology != null)
                                {
                                    topologyId = audioTopology.TopologyId;
                                }
                            }
                        }
                        break;
                    }
                case (int)ACDB_TABLE_ID.ACDB_AUDPROC_LSM_TOPOLOGY_DATA:
                    {
                        var deviceId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.DEVICE];
                        var lsmAppTypeId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.LSM_APPTYPE];

                        var devProperties = devInfo;
                        if (devInfo == null)
                        {
                            qsmResult = GetDeviceInfo(deviceId, out devProperties);
                        }

                        if (devProperties != null)
                        {
                            var lsmTopologyList = devProperties.GetLSMTopology_V2();
                            if (lsmTopologyList != null)
                            {
                                var audioTopology = lsmTopologyList.GetAudioTopology(lsmAppTypeId);
                                if (audioTopology != null)
                                {
                                    topologyId = audioTopology.TopologyId;
                                }
                            }
                        }
                        break;
                    }
                case (int)ACDB_TABLE_ID.ACDB_MVM_COMMON_TOPOLOGY:
                case (int)ACDB_TABLE_ID.ACDB_CVP_COMMON_TOPOLOGY:
                    {
                        // With devInfo given, the voice topology is taken directly. Otherwise the
                        // owning device is found through the module instance in the indices.
                        if (devInfo != null)
                        {
                            var voice = devInfo.GetVoiceTopology();
                            if (voice != null)
                            {
                                topologyId = voice.TopologyId;
                            }
                        }
                        else
                        {
                            uint? instanceID = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.INSTANCE];
                            var moduleId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.MODULE];
                            // With no instance index, nothing is looked up, and success is
                            // returned with a null topologyId.
                            if (instanceID != null)
                            {
                                var deviceId = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.DEVICE_TX];

                                DeviceProperties devPropTx;
                                // The TX device is checked first. If its voice-control topology
                                // contains the module ID and instance, its topology wins. The RX
                                // device is only consulted when the TX device has no match.
                                GetDeviceInfo(deviceId, out devPropTx);
                                if (devPropTx != null)
                                {
                                    var voiceTx = devPropTx.GetVoiceTopology();
                                    if (voiceTx != null)
                                    {
                                        ITopologyDefinition txTopoDefn;
                                        if (GetTopologyDefinition(AREA.VOICE_COPP_TX, voiceTx.TopologyId, out txTopoDefn).Code == QSM_RESULT.SUCCESS)
                                        {
                                            var modSeqList = txTopoDefn.ModuleSequenceList;
                                            if (null != modSeqList.FirstOrDefault(mod => mod.ModuleId == moduleId && mod.InstanceId == instanceID))
                                            {
                                                topologyId = voiceTx.TopologyId;
                                                // Success is logged explicitly because qsmResult
                                                // still holds the global-info result. The lookups
                                                // here do not assign it.
                                                qsmResult.LogSuccess();
                                                return qsmResult;
                                            }
                                        }
                                    }
                                }

                                var deviceRx = indices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.DEVICE_RX];

                                DeviceProperties devPropRx;
                                GetDeviceInfo(deviceRx, out devPropRx);
                                if (devPropRx != null)
                                {
                                    var voiceRx = devPropRx.GetVoiceTopology();
                                    if (voiceRx != null)
                                    {
                                        ITopologyDefinition rxTopoDefn;
                                        if (GetTopologyDefinition(AREA.VOICE_COPP_RX, voiceRx.TopologyId, out rxTopoDefn).Code == QSM_RESULT.SUCCESS)
                                        {
                                            var modSeqList = rxTopoDefn.ModuleSequenceList;
                                            if (null != modSeqList.FirstOrDefault(mod => mod.ModuleId == moduleId && mod.InstanceId == instanceID))
                                            {
                                                topologyId = voiceRx.TopologyId;
                                                qsmResult.LogSuccess();
                                                return qsmResult;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }
            }

            return qsmResult;
        }

        #region IDefinitionsProvider implementations

        /// <summary>
        /// Gets the Table definations Xml
        /// </summary>
        /// <param name="tblDefinitionsXml">Xml node containing Table defination</param>
        /// <returns></returns>
        public QSMResult GetTableDefinitionsXml(out XmlNode tblDefinitionsXml)
        {
            return m_definitionsManager.GetTableDefinitionsXml(out tblDefinitionsXml);
        }

        /// <summary>
        /// Set the complete Xml data into table definition.xml file
        /// </summary>
        /// <param name="tblDefinitionsXml"></param>
        /// <returns></returns>
        public QSMResult SetTableDefinitionsXml(XmlNode tblDefinitionsXml)
        {
            return m_definitionsManager.SetTableDefinitionsXml(tblDefinitionsXml);
        }

        /// <summary>
        /// Gets the Workspace Version.
        /// </summary>
        /// <param name="topologyDesignerVersion">Workspace Version</param>
        /// <returns></returns>
        public QSMResult GetTopologyDesignerVersion(out uint topologyDesignerVersion)
        {
            return this.m_definitionsManager.GetTopologyDesignerVersion(out topologyDesignerVersion);
        }

        /// <summary>
        /// Update Workspace version with the given workspace version.
        /// </summary>
        /// <param name="topDesgnVer"></param>
        /// <returns></returns>
        public QSMResult UpdateTopologyDesignerVersion(int topDesgnVer)
        {
            return this.m_definitionsManager.UpdateTopologyDesignerVersion(topDesgnVer);
        }

        /// <summary>
        /// Setting all parameter default data of a module from QSM
        /// </summary>
        /// <param name="dspType">DSP Type</param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="paramDefaultData">Keys are Param Ids, 
        ///Values are Byte array of param default data (to be used to extract each params default data)</param>
        /// <returns></returns>
        public QSMResult SetModuleDefaultData(DSP_TYPE dspType, uint moduleId, Dictionary<uint, byte[]> paramDefaultData)
        {
            var qsmResult = new QSMResult();

            switch (dspType)
            {
                case DSP_TYPE.DSP_MODULE_DEFINITION:
                    // Only module-definition DSP types are stored. Any other type returns a fresh,
                    // unmodified result.
                    qsmResult = this.m_definitionsManager.SetModuleDefaultData(moduleId, paramDefaultData);
                    break;
            }

            return qsmResult;
        }

        /// <summary>
        /// Gets a particular definition node in an XmlNode
        /// </summary>
        /// <param name="defNodeListName"> Definitions Node List Name</param>
        /// <param name="definitionsNodeLisXml">Required Definition node in an XmlNode</param>
        /// <returns>Code 0 in case of SUCCESS and non-zero on FAIL</returns>
        public QSMResult GetDefinitionsNodeListXml(string defNodeListName, out XmlNode definitionsNodeLisXml)
        {
            return this.m_definitionsManager.GetDefinitionsNodeListXml(defNodeListName, out definitionsNodeLisXml);

        }

        /// <summary>
        /// Sets the changes made to a module or connection or pin definitions in the QDesigner to the Prototypes table definitions
        /// </summary>
        /// <param name="defNodeListName">Name of the Definition node there in Prototypes</param>
        /// <param name="definitionsNodeLisXml">XmlNode defination of one module definition or one connection definition or 
        /// one pin definition (these are single definitions in the above file)</param>
        /// <returns>Code 0 in case of SUCCESS and non-zero on FAIL</returns>
        public QSMResult SetDefinitionsNodeListXml(string defNodeListName, XmlNode definitionsNodeLisXml)
        {
            return this.m_definitionsManager.SetDefinitionsNodeListXml(defNodeListName, definitionsNodeLisXml);
        }

        /// <summary>
        /// Appends the definition node to the corresponding node list (i.e. one of the group of ModuleDefinitions, 
        /// TopologyDefinitions, ConnectionDefinitions, PinDefinitions   )
        /// </summary>
        /// <param name="definitionsNodeLisXml">Definition node</param>
        /// <returns>Code 0 in case of SUCCESS and non-zero on FAIL</returns>
        public QSMResult AppendNewDefinitionNodeXml(XmlNode definitionsNodeLisXml)
        {
            return this.m_definitionsManager.AppendNewDefinitionNodeXml(definitionsNodeLisXml);
        }


        #endregion IDefinitionsProvider interface implementations

        #region IDeviceDesignerDataProcessor interface implementaion

        /// <summary>
        /// Gets the information of all devices
        /// </summary>
        /// <param name="lstDeviceInfo">Output parameter to contain information of all devices in Workspace</param>
        /// <returns>Response indicating Success or Failure</returns>
        public QSMResult GetAllDeviceInfo(out List<DeviceProperties> lstDeviceInfo)
        {
            var qsmResult = this.m_qwspFileManager.GetAllDeviceInfo(out lstDeviceInfo);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                qsmResult.LogSuccess("Returning All DeviceInfo successfully");
            }
            else
            {
                // The failing code is logged again without being changed, so callers see the
                // original error.
                qsmResult.LogError(qsmResult.Code, "Failed to return all device info");
            }

            return qsmResult;
        }

        /// <summary>
        /// Gets the information of all devices - used exclusively by DD
        /// </summary>
        /// <param name="deviceInfo">Output parameter to contain information of all devices in Workspace</param>
        /// <returns>Response indicating Success or Failure</returns>
        public QSMResult GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo)
        {
            return this.m_qwspFileManager.GetAllDeviceInfo(fileInfo, out deviceInfo);
        }

        /// <summary>
        /// Gets the information of Device with Device ID given as input
        /// </summary>
        /// <param name="devID">Device ID</param>
        /// <param name="deviceInfo">Output parameter to contain Properties of the Requested Device</param>
        /// <returns>Response indicating Success or Failure</returns>
        public QSMResult GetDeviceInfo(uint devID, out DeviceProperties deviceInfo)
        {
            var qsmResult = new QSMResult();
            // This forwards directly to the workspace file manager. deviceInfo is whatever that
            // manager outputs, and callers above still check it for null.
            qsmResult = this.m_qwspFileManager.GetDeviceInfo(devID, out deviceInfo);
            return qsmResult;
        }

        /// <summary>
        /// Tests the Device ID provided against exisiting list of device ID. If a match is not found, it 
        /// updates all the device ids in local ACDB files and Device properties in Name Database table.
        /// </summary>
        /// <param name="oldDeviceID">Old Device ID</param>
        /// <param name="newDeviceID">New Device ID provided</param>
        /// <returns>Response indicating Success or Failure</returns>
        public QSMResult EditDeviceID(uint oldDeviceID, uint newDeviceID)
        {
            var qsmResult = new QSMResult();

            // Renaming the ID is delegated completely. Whatever result the file manager returns is
            // passed back unchanged.
            qsmResult = this.m_qwspFileManager.EditDeviceIDInAllFiles(oldDeviceID, newDeviceID);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }

            return qsmResult;
        }

        /// <summary>
        /// Updates the properties of the given device and regenerates its calibration data in the ACDB files.
        /// </summary>
        /// <param name="devID">Device ID</param>
        /// <param name="newDeviceInfo">Edited device properties</param>
        /// <returns>Response indicating Success or Failure</returns>
        public QSMResult SetDeviceInfo(uint devID, DeviceProperties newDeviceInfo)
        {
            var qsmResult = new QSMResult();
            XmlNode devPropDef = null;

            qsmResult.Code = m_definitionsManager.GetDevicePropertiesDefinition(out devPropDef);

            // A missing device-properties definition also exits here. In that case the code may
            // still be SUCCESS while nothing is done.
            if (qsmResult.Code != QSM_RESULT.SUCCESS || devPropDef == null)
            {
                return qsmResult;
            }

            IACDBFileManager voiceACDBMgr = null;
            IACDBFileManager newDeviceACDBMgr = null;
            // Only AUDIOVOICE files are considered. The first one whose device category ID equals
            // the new category is used. A file whose category cannot be read is skipped rather
            // than treated as an error.
            foreach (var acdbFileMgr in m_qwspFileManager.ACDBFileManagerMap.Values)
            {
                uint unDevCatId = 0;

                if (acdbFileMgr.FileInfo.FileType != FILE_CATEGORY.AUDIOVOICE)
                {
                    continue;
                }

                var code = acdbFileMgr.GetDeviceCategoryId(ref unDevCatId);

                if (code != QSM_RESULT.SUCCESS)
                {
                    continue;
                }

                if (unDevCatId == newDeviceInfo.CategoryId)
                {
                    voiceACDBMgr = acdbFileMgr;
                    break;
                }
            }

            // With no matching voice ACDB file, no device data can be written, so this exits with
            // ERROR_INVALID_FILE_TYPE.
            if (voiceACDBMgr == null)
            {
                qsmResult.Code = QSM_RESULT.ERROR_INVALID_FILE_TYPE;
                return qsmResult;
            }

            DeviceProperties oldDeviceInfo = null;
            qsmResult = m_qwspFileManager.GetDeviceInfo(devID, out oldDeviceInfo);

            if (QSM_RESULT.SUCCESS != qsmResult.Code)
            {
                return qsmResult;
            }

            // These properties only name the device or select topologies and vocoders. Editing
            // only these leaves the calibration tables unchanged, so only the stored device
            // properties are rewritten.
            var propertiesToSkipList = new List<uint>();
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.DEVICE_NAME);
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID);
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID);
            propertiesToSkipList.Add((uint)DeviceProperty.PROP_STREAM_TOPOLOGY_ID);
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID);
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.LSM_TOPID_V2);
            propertiesToSkipList.Add(ACDBV3DevicePropertyPIDS.GATEWAY_TOPID);
            propertiesToSkipList.Add((uint)DeviceProperty.PROP_VOCODER_ID);

            // A name change is flagged as an edited property before the edit list is checked. A
            // rename alone is therefore always handled by the property-only path further down. The
            // name DB is updated immediately, even if later steps fail.
            if (!oldDeviceInfo.GetDeviceName().Equals(newDeviceInfo.GetDeviceName()))
            {
                newDeviceInfo.AddEditedProperty(ACDBV3DevicePropertyPIDS.DEVICE_NAME);
                m_qwspFileManager.UpdateDeviceNameInNameDb(new KeyValuePair<uint, string>(devID, newDeviceInfo.GetDeviceName()));
            }
            // A null edit list means the device kind has no tracked edits. Execution falls through
            // to the full combination rebuild below without the early exits.
            if (newDeviceInfo.EditedPropertiesList == null)
            {
                // AFE, CSD and ADSP_Audio device.
                // Remove All of the device properties and add properties to ACDB files.
                // No necessary to update topology and calibration data.
            }
            else
            {
                // An empty, non-null edit list means nothing changed. It returns success without
                // touching any file.
                if (newDeviceInfo.EditedPropertiesList.Count == 0)
                {
                    qsmResult.Code = QSM_RESULT.SUCCESS;
                    return qsmResult;
                }

                bool needUpdateCalData = false;
                foreach (var propID in newDeviceInfo.EditedPropertiesList)
                {
                    if (!propertiesToSkipList.Contains(propID))
                    {
                        needUpdateCalData = true;
                        break;
                    }
                }

                // Update voice, feature, vocproc, and vocoder devices.
                if (!needUpdateCalData)
                {
                    qsmResult.Code = voiceACDBMgr.RemoveAllDeviceProperties(oldDeviceInfo.DeviceId);
                    if (qsmResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return qsmResult;
                    }

                    qsmResult.Code = voiceACDBMgr.AddDeviceProperties(newDeviceInfo);
                    if (qsmResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return qsmResult;
                    }

                    qsmResult.Code = QSM_RESULT.SUCCESS;
                    return qsmResult;
                }

                // Changing the TX or RX channel count changes the channel types. Calibration data
                // is migrated from the old channel types and configuration to the new ones before
                // the combinations are regenerated.
                if (newDeviceInfo.EditedPropertiesList.Contains((uint)DeviceProperty.PROP_VOICE_NUM_OF_TX_CH) ||
                    newDeviceInfo.EditedPropertiesList.Contains((uint)DeviceProperty.PROP_VOCPROC_NUM_OF_RX_CH))
                {
                    // Update voice device channel type
                    var newChTypes = newDeviceInfo.GetChannelTypes();
                    var oldChTypes = oldDeviceInfo.GetChannelTypes();
                    var deviceIndices = new PrimaryIndices(new[] { newDeviceInfo.DeviceId });
                    qsmResult.Code = UpdateCalDataForChangingChannelType(voiceACDBMgr, deviceIndices, newChTypes, oldChTypes,
                        newDeviceInfo.GetChannelConfig(), oldDeviceInfo.GetChannelConfig());
                    if (qsmResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return qsmResult;
                    }
                }

                if (newDeviceInfo.EditedPropertiesList.Contains(((uint)DeviceProperty.PROP_VOICE_RX_SAMPLING_RATE)) ||
                    newDeviceInfo.EditedPropertiesList.Contains(((uint)DeviceProperty.PROP_LSM_V2_SAMPLING_RATE)))
                {
                    // If it is not #powerlistenion device, LSM topology ID does not exist.
                    var isPowerListionDevice = newDeviceInfo.IsPowerListionDevice();
                    if (false == isPowerListionDevice)
                    {
                        // Update TX Lsm topology
                        qsmResult = m_qwspFileManager.DeleteADeviceCalDataFromOneTable(newDeviceInfo.DeviceId, 14u);
                        if (qsmResult.Code != QSM_RESULT.SUCCESS)
                        {
                            return qsmResult;
                        }

                        // update old device property cache for back nav.
                        if (null != oldDeviceInfo)
                        {
                            oldDeviceInfo.DeleteLsmV2TopologyProperty();
                        }

                        // update edited device property cache for back nav.
                        if (null != newDeviceInfo)
                        {
                            newDeviceInfo.DeleteLsmV2TopologyProperty();
                        }
                    }
                }
            }

            var oldTableIndicesList = new Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>>();
            qsmResult = GenerateCombinations(newDeviceInfo, out oldTableIndicesList);
            if (QSM_RESULT.SUCCESS != qsmResult.Code)
            {
                return qsmResult;
            }
            var newTableIndicesList = new Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>>();
            qsmResult = GenerateCombinations(oldDeviceInfo, out newTableIndicesList);
            if (QSM_RESULT.SUCCESS != qsmResult.Code)
            {
                return qsmResult;
            }

            var tableDefs = new List<TableDefinition>();
            // get All the table definitions form Prototype (AcdbMod) which is caching table definitions from ACDB index file
            qsmResult.Code = m_definitionsManager.GetAllTableDefinitions(out tableDefs);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }
            // System default data is loaded lazily. It must exist before
            // GetDefaultDataAndSetDataV2 fills in the new indices.
            if (null == m_systemDefaultDataManager)
            {
                InitSystemDefaultData();
            }

            foreach (var tableID in oldTableIndicesList.Keys)
            {
                TableDefinition tableDef = null;
                qsmResult.Code = getTableDefinition(tableID, tableDefs, out tableDef);
                if (QSM_RESULT.SUCCESS != qsmResult.Code)
                {
                    return qsmResult;
                }

                List<PrimaryIndices> remainingPrimIdxs = null;
                List<PrimaryIndices> removeIdxs = null;
                // FindChanges splits the two primary-index sets into kept entries and entries to
                // remove. The removed primaries are erased from the voice ACDB table first. Their
                // calibration data is then gone before any default data is written.
                qsmResult.Code = FindChanges(oldTableIndicesList[tableID], newTableIndicesList[tableID], out remainingPrimIdxs, out removeIdxs);

                foreach (var removeIdx in removeIdxs)
                {
                    List<SecondaryIndices> removingSecIndices = null;
                    voiceACDBMgr.GetSecondaryIndicesList(tableID, removeIdx, out removingSecIndices);

                    //Remove the primary indices from Voice ACDB table.
                    qsmResult.Code = voiceACDBMgr.RemoveCalData(tableID, removeIdx);
                    if (qsmResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return qsmResult;
                    }
                }

                foreach (var primIdx in oldTableIndicesList[tableID].Keys)
                {
                    List<SecondaryIndices> expandedSecondaryIndices = null;
                    List<SecondaryIndices> removeSecondaryIndices = null;
                    uint pairDeviceId = 0;
                    DeviceProperties txDevInfo = null;
                    DeviceProperties pairDevInfo = null;
                    IACDBFileManager pairACDBMgr = null;

                    if (tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        //if edited item is RX (For TX we get correct index without mutating it to create combinations)
                        if (newDeviceInfo.GetDirection() == DIRECTION.RX)
                        {
                            pairDevInfo = newDeviceInfo; //edited device goes as RX device id
                            // For a device-pair table edited from the RX side, the pair device ID
                            // is read from the second-to-last primary index value. For example,
                            // with primary index values {12, 34}, device 12 is looked up here and
                            // its properties go in as the TX device, while the edited device goes
                            // in as the RX device. The index list therefore needs at least two
                            // values, or this line throws IndexOutOfRangeException.
                            pairDeviceId = primIdx.IdxValueList[primIdx.IdxValueList.Length - 2];
                            qsmResult = GetDeviceInfo(pairDeviceId, out txDevInfo); //get the properties of TX device from Old indices

                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                return qsmResult;
                            }

                            pairACDBMgr = voiceACDBMgr;

                        }
                        else
                        {
                            txDevInfo = newDeviceInfo; //edited device goes as TX device id
                            // On the TX side the pair device ID is taken from the last primary
                            // index value. With {12, 34} this is 34.
                            pairDeviceId = primIdx.IdxValueList[primIdx.IdxValueList.Length - 1];
                            qsmResult = GetDeviceInfo(pairDeviceId, out pairDevInfo); //pair device is present in old list hence can't 
                                                                                      //be the one which got edited

                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                return qsmResult;
                            }

                            // Unlike the RX branch, which reuses the voice manager, the TX branch
                            // writes pair data through the file manager that GetACDBFileManger
                            // resolves for the pair device. That manager can be a different ACDB
                            // file from the edited device's.
                            qsmResult.Code = GetACDBFileManger(pairDevInfo, out pairACDBMgr);
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                return qsmResult;
                            }
                        }

                    }
                    else
                    {
                        pairACDBMgr = voiceACDBMgr;
                    }

                    // A primary index that exists only in the first map is new. All its secondary
                    // indices are expanded, and nothing is removed for it. Otherwise, both
                    // secondary lists are compared so that only the differences are added or
                    // removed.
                    if (oldTableIndicesList[tableID].ContainsKey(primIdx) && !newTableIndicesList[tableID].ContainsKey(primIdx))
                    {
                        expandedSecondaryIndices = oldTableIndicesList[tableID][primIdx];
                        removeSecondaryIndices = new List<SecondaryIndices>();
                    }
                    else
                    {
                        qsmResult.Code = FindChanges(oldTableIndicesList[tableID][primIdx], newTableIndicesList[tableID][primIdx],
                          out expandedSecondaryIndices, out removeSecondaryIndices);

                        if (qsmResult.Code != QSM_RESULT.SUCCESS)
                        {
                            return qsmResult;
                        }
                    }

                    //Add default data for new secondary indices to ACDB Calibration Data file and Voice Calibration Data
                    foreach (var secInd in expandedSecondaryIndices)
                    {
                        Indices indices;

                        qsmResult.Code = tableDef.MergePrimaryAndSecondaryToIndices(primIdx, secInd, out indices);
                        if (qsmResult.Code != QSM_RESULT.SUCCESS)
                        {
                            return qsmResult;
                        }

                        // Device-pair tables take their default data from the pair manager with
                        // both RX and TX properties. All other tables use the voice manager and
                        // only the edited device.
                        if(tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                        {
                            qsmResult = GetDefaultDataAndSetDataV2(pairACDBMgr, txDevInfo, pairDevInfo, null, tableDef.TableID, indices);
                        }
                        else
                        {
                            qsmResult = GetDefaultDataAndSetDataV2(voiceACDBMgr, newDeviceInfo, null, null, tableDef.TableID, indices);
                        }

                        if (qsmResult.Code != QSM_RESULT.SUCCESS)
                        {
                            return qsmResult;
                        }
                    }

                    // Secondary indices that no longer apply are removed only after the new
                    // defaults are written. A failure in the add loop therefore returns before
                    // anything is removed for this primary index.
                    qsmResult.Code = RemoveCalData(pairACDBMgr, tableID, primIdx, removeSecondaryIndices);
                    if (qsmResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return qsmResult;
                    }
                }
            }


            // The device properties are replaced only after every table has been updated. Any
            // earlier failure leaves the old properties in place.
            qsmResult.Code = voiceACDBMgr.RemoveAllDeviceProperties(oldDeviceInfo.DeviceId);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }

            qsmResult.Code = voiceACDBMgr.AddDeviceProperties(newDeviceInfo);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }
            // For voice common tables, the vocoder module map is rebuilt for every TX/RX pair. A
            // later assignment to priIndList overrides an earlier one for the TX dynamic table.
            // The RX dynamic and MVM keys are unioned in, so each pair is handled once.
            if (oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_VP_TX_DYNAMIC_COMMON)
                || oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_VP_RX_DYNAMIC_COMMON)
                || oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_MVM_COMMON_TOPOLOGY)
                || oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_CVP_COMMON_TOPOLOGY))
            {
                IEnumerable<PrimaryIndices> priIndList = null;
                if (oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_VP_TX_DYNAMIC_COMMON))
                {
                    priIndList = oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_VP_TX_DYNAMIC_COMMON].Keys;
                }
                if (oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_CVP_COMMON_TOPOLOGY))
                {
                    priIndList = oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_CVP_COMMON_TOPOLOGY].Keys;
                }
                if (oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_VP_RX_DYNAMIC_COMMON))
                {
                    if (null != priIndList)
                    {
                        priIndList = priIndList.Union(oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_VP_RX_DYNAMIC_COMMON].Keys);
                    }
                    else
                    {
                        priIndList = oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_VP_RX_DYNAMIC_COMMON].Keys;
                    }
                }
                if (oldTableIndicesList.ContainsKey((uint)ACDB_TABLE_ID.ACDB_MVM_COMMON_TOPOLOGY))
                {
                    if (null != priIndList)
                    {
                        priIndList = priIndList.Union(oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_MVM_COMMON_TOPOLOGY].Keys);
                    }
                    else
                    {
                        priIndList = oldTableIndicesList[(uint)ACDB_TABLE_ID.ACDB_MVM_COMMON_TOPOLOGY].Keys;
                    }
                }
                if (null != priIndList)
                {
                    foreach (var primIdx in priIndList)
                    {
                        DeviceProperties rx_devInfo = null;
                        DeviceProperties tx_devInfo = null;

                        // Index 0 is read as the TX device and index 1 as the RX device. Pairs
                        // where either device lookup fails are skipped silently.
                        m_qwspFileManager.GetDeviceInfo(primIdx.IdxValueList[0], out tx_devInfo);
                        m_qwspFileManager.GetDeviceInfo(primIdx.IdxValueList[1], out rx_devInfo);
                        if (tx_devInfo != null && rx_devInfo != null)
                        {
                            var pDict = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
                            qsmResult.Code = getVocoderMapping(tx_devInfo, rx_devInfo, out pDict);
                            if (QSM_RESULT.SUCCESS != qsmResult.Code)
                            {
                                return qsmResult;
                            }
                            qsmResult.Code = GetACDBFileManger(tx_devInfo, out newDeviceACDBMgr);
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                return qsmResult;
                            }
                            // The map is stored in the TX device's ACDB file manager, not the
                            // voice manager.
                            newDeviceACDBMgr.SetVocoderModuleMap(primIdx, pDict);
                        }
                    }
                }
            }

            // refresh propertyName DB. for not exist device id need to update
            m_qwspFileManager.RefreshDevicePropertiesNameDB();
            return qsmResult;
        }

        #endregion IDeviceDesignerDataProcessor interface implementaion

    }

}

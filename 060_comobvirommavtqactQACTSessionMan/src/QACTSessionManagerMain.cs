/*
 * Adds calibration data for new devices and fills in default parameter payloads, working between a
 * definitions manager, a workspace manager and a per-device ACDB file manager. When a device is
 * added, index combinations are generated for every table that applies to it. Each combination is
 * written with default data, first for the device alone and then for each paired RX device, and
 * vocoder module maps are recorded for those pairs. Default payloads come from one of three
 * places: a feature-plugin delegate cached per module and parameter, the parameter definition
 * itself, or the system default data manager. The choice between the definitions manager and the
 * system default data manager depends on the workspace file version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using obviro.mm.avt.FeaturePluginHost;
using ResourcesLibrary;
using UtilityLib = obviro.mm.avt.UtilityLib;
using AREA = obviro.mm.avt.UtilityLib.Enums.AREA;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Audio Calibration Tool Session Manager. This class is used by UI to interact with acdbFileManager and 
    /// QWSPFileManager
    /// </summary>
    partial class QACTSessionManager :
        IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager
        , IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor
        , IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor
        , IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {

        #region MISC

        /// <summary>
        /// Resolves the module IDs of the topology named by a device property. The device is looked
        /// up by ID, and its ACDB file manager must also resolve before the topology is read. The
        /// selected topology's ID and area are then passed to GetModuleList. Any non-SUCCESS code
        /// from these steps is returned at once, leaving moduleList null.
        /// </summary>
        private QSM_RESULT GetModuleListForPID(uint devID, uint propertyID, out List<uint> moduleList)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            moduleList = null;


            DeviceProperties deviceInfo = null;

            // GetDeviceInfo returns a QSMResult object, while this method returns only the bare
            // QSM_RESULT code, so the code is taken out of it.
            QSMResult getDevInfoResult = GetDeviceInfo(devID, out deviceInfo);
            if (getDevInfoResult.Code != QSM_RESULT.SUCCESS)
            {
                return getDevInfoResult.Code;
            }

            IACDBFileManager acdbFileManger = null;

            // The file manager fetched here is not used later in this method; only its success
            // code decides whether the lookup goes on.
            result = GetACDBFileManger(deviceInfo, out acdbFileManger);

            if (result != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            AREA area = AREA.UNKNOWN;
            VoiceTopology VTopology = null;

            // The property ID selects which topology the device supplies and which area it is
            // looked up in. For example, an RX device with AFE_CMN_TOPID or AFE_CMN_TOPID_V2 uses
            // AFE_RX, while a TX device uses AFE_TX.
            switch (propertyID)
            {
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID:
                    {
                        VTopology = deviceInfo.GetVoiceTopology();
                        area = AREA.VOICE_COPP_TX;
                        if (deviceInfo.GetDirection() == ResourcesLibrary.DIRECTION.RX)
                        {
                            area = AREA.VOICE_COPP_RX;
                        }
                        break;
                    }
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.LSM_TOPID:
                    {
                        VTopology = deviceInfo.GetLSMTopology();
                        area = AREA.LSM;
                        break;
                    }
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID:
                    {
                        VTopology = deviceInfo.GetAfeTopology();
                        area = AREA.AFE_TX;
                        if (deviceInfo.GetDirection() == ResourcesLibrary.DIRECTION.RX)
                        {
                            area = AREA.AFE_RX;
                        }
                        break;
                    }

                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID_V2:
                    {
                        VTopology = deviceInfo.GetAfeTopologyV2();
                        area = AREA.AFE_TX;
                        if (deviceInfo.GetDirection() == ResourcesLibrary.DIRECTION.RX)
                        {
                            area = AREA.AFE_RX;
                        }
                        break;
                    }
            }

            // For example, an LSM_TOPID request uses the LSM topology's TopologyId with AREA.LSM.
            result = GetModuleList(area, VTopology.TopologyId, out moduleList);
            if (result != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads the topology definition XML for an area and topology ID and turns it into a list
        /// of module IDs. moduleList is created empty before anything else, so callers get an empty
        /// list, not null, when the lookup fails or the XML is null.
        /// </summary>
        private QSM_RESULT GetModuleList(AREA area, uint topoID, out List<uint> moduleList)
        {
            moduleList = new List<uint>();

            string topology_xml = null;
            // Failure from the definitions manager is passed straight back, and moduleList stays
            // empty.
            QSMResult getTopologyResult = m_definitionsManager.GetTopologyDefinition(area, topoID, out topology_xml);
            if (getTopologyResult.Code != QSM_RESULT.SUCCESS)
            {
                return getTopologyResult.Code;
            }


            // A successful lookup with no XML still returns the SUCCESS code together with an
            // empty list.
            if (topology_xml != null)
            {
                System.Xml.XmlDocument xmldoc = new XmlDocument();
                // Setting XmlResolver to null stops XmlDocument from resolving external entities
                // or DTDs referenced by the topology text.
                xmldoc.XmlResolver = null;

                xmldoc.LoadXml(topology_xml);
                XmlNode xmlrootnode = xmldoc.DocumentElement;

                // Each direct child of the root element is taken to be one module and adds one
                // entry, in document order. A child without an ID attribute would make the
                // Attributes lookup return null before Value is read.
                foreach (XmlNode node in xmlrootnode)
                {
                    // The ID attribute text is converted to a uint by ConvertIDStrToUInt32, so the
                    // stored values are numeric module IDs.
                    moduleList.Add(UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value));
                }
            }

            return getTopologyResult.Code;
        }

        /// <summary>
        /// Builds a map from vocoder module ID to that module's type and direction for one TX/RX
        /// device pair. The TX device's voice topology is read first and the RX device's second.
        /// Because an ID already in the map is never replaced, a module in both topologies keeps
        /// the TX device's direction. The result code is always SUCCESS.
        /// </summary>
        private QSM_RESULT getVocoderMapping(DeviceProperties txDeviceInfo, DeviceProperties rxDeviceInfo,
            out Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderMapping)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;

            vocoderMapping = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();

            #region TX Device
            // The area comes from the device's own reported direction rather than from its TX
            // role. Any direction other than TX, including UNKNOWN, maps to VOICE_COPP_RX.
            ResourcesLibrary.DIRECTION dir = txDeviceInfo.GetDirection();
            VoiceTopology voiceTopology = txDeviceInfo.GetVoiceTopology();
            AREA area = AREA.UNKNOWN;
            if (dir == ResourcesLibrary.DIRECTION.TX)
            {
                area = AREA.VOICE_COPP_TX;
            }
            else
            {
                area = AREA.VOICE_COPP_RX;
            }

            System.Collections.Generic.Dictionary<UtilityLib.ModuleDefinitionNS.VOCODER_MODULE_TYPE, System.Collections.Generic.List<uint>> vocModulesList = null;
            // vocModulesList groups module IDs by vocoder module type for this topology. Its
            // return code is not examined, and the loops below read the out value directly.
            m_definitionsManager.GetVocoderTableModuleList(area, voiceTopology.TopologyId, out vocModulesList);

            VOCODER_MODULE_TYPE_DIRECTION vocMode;
            foreach (var vocType in vocModulesList.Keys)
            {
                foreach (uint modID in vocModulesList[vocType])
                {
                    // A new struct value is built for each module, so entries in the map do not
                    // share state.
                    vocMode = new VOCODER_MODULE_TYPE_DIRECTION();
                    vocMode.Direction = dir;
                    vocMode.VocoderModuleType = vocType;
                    // Skipping IDs already present keeps the first entry. For example, if module 5
                    // appears under two vocoder types, only the type met first in key order is
                    // kept.
                    if (!vocoderMapping.ContainsKey(modID))
                    {
                        vocoderMapping.Add(modID, vocMode);
                    }

                }
            }
            #endregion

            #region RX Device
            // The RX pass repeats the same area rule for the second device. Its entries only fill
            // in IDs that the TX pass did not add.
            dir = rxDeviceInfo.GetDirection();
            voiceTopology = rxDeviceInfo.GetVoiceTopology();
            area = AREA.UNKNOWN;
            if (dir == ResourcesLibrary.DIRECTION.TX)
            {
                area = AREA.VOICE_COPP_TX;
            }
            else
            {
                area = AREA.VOICE_COPP_RX;
            }

            vocModulesList = null;
            m_definitionsManager.GetVocoderTableModuleList(area, voiceTopology.TopologyId, out vocModulesList);


            foreach (var vocType in vocModulesList.Keys)
            {
                foreach (uint modID in vocModulesList[vocType])
                {
                    vocMode = new VOCODER_MODULE_TYPE_DIRECTION();
                    vocMode.Direction = dir;
                    vocMode.VocoderModuleType = vocType;
                    if (!vocoderMapping.ContainsKey(modID))
                    {
                        vocoderMapping.Add(modID, vocMode);
                    }
                }
            }
            #endregion

            return result;
        }
        
    #endregion
        
        /// <summary>
        /// Function to add deviceinfo
        /// Gets the calibration Data for the AcdbFileManager
        /// </summary>
        /// <returns></returns>
        public QSMResult AddDevice(uint devID, DeviceProperties deviceInfo)
        {
            //Generate the Available Indices based on the Available Channels, Category.. e.t.c
            QSMResult result = new QSMResult();

            // Maps each table ID to its primary indices, and each primary index to the list of
            // secondary indices that must get calibration entries.
            System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<PrimaryIndices, System.Collections.Generic.List<SecondaryIndices>>> indicesCollection = null;

            // Combinations come from the device's properties, such as channels and category, per
            // the note above. A failure here stops the add before anything is written.
            result = GenerateCombinationsToAddDevice(deviceInfo
                , out indicesCollection);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }


            IACDBFileManager acdbFileManger = null;

            // The file manager is chosen from the device's properties. All data for this device,
            // and for its pairs, is written through this one instance.
            result.Code = GetACDBFileManger(deviceInfo, out acdbFileManger);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            //Get all table definitions
            List<TableDefinition> allTableDefs = new List<TableDefinition>();
            // Loading every table definition once lets getTableDefinition look tables up in memory
            // inside the loops below.
            result.Code = m_definitionsManager.GetAllTableDefinitions(out allTableDefs);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            //Initialize the System Default Data Manager if needed
            if (m_systemDefaultDataManager == null)
            {
                // The system default data manager is created lazily, on the first add that finds
                // it missing. Later adds reuse it.
                InitSystemDefaultData();
            }

            // For every table, primary index and secondary index triple, one full Indices value is
            // merged and one default entry is written. For example, a table with two primaries of
            // three secondaries each yields six writes.
            foreach (uint tblID in indicesCollection.Keys)
            {
                TableDefinition tbl = null;
                // A table ID produced by the combination step but absent from allTableDefs ends
                // the whole add with that error code.
                result.Code = getTableDefinition(tblID, allTableDefs, out tbl);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }

                foreach (PrimaryIndices prime in indicesCollection[tblID].Keys)
                {
                    foreach (SecondaryIndices secondary in indicesCollection[tblID][prime])
                    {
                        Indices indexCombination = null;
                        // The table definition knows its own index layout, so it is the table that
                        // merges a primary/secondary pair into one Indices value.
                        result.Code = tbl.MergePrimaryAndSecondaryToIndices(prime, secondary, out indexCombination);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }

                        // This call returns a QSMResult object, so the result variable is replaced
                        // rather than only its Code being set. The null arguments mark a
                        // single-device entry with no second device.
                        result = GetDefaultDataAndSetDataV2(acdbFileManger, deviceInfo, null, null, tbl.TableID, indexCombination);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            // A failure part-way through returns at once. Entries already written
                            // for earlier combinations stay in the file manager.
                            return result;
                        }
                    }
                }
            }


            //Populating vocoder data
            System.Collections.Generic.List<uint> vocDevIds = deviceInfo.GetPairedRxDeviceIds();
            // Paired RX devices get device-pair tables. A device with no paired list skips this
            // whole section.
            if (vocDevIds != null)
            {
                foreach (uint rxDevId in vocDevIds)
                {
                    DeviceProperties rxDevProp = null;
                    // Every paired RX ID must resolve to a known device, or the add stops here.
                    result = GetDeviceInfo(rxDevId, out rxDevProp);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }
                    indicesCollection = null;
                    // The collection is rebuilt for each pair, so only tables that depend on both
                    // devices are walked in the loop below.
                    result = GenerateCombinationsToAddDevicePair(deviceInfo, rxDevProp,
                                  out indicesCollection);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }

                    foreach (uint tblId in indicesCollection.Keys)
                    {
                        TableDefinition tableDef = null;
                        result.Code = getTableDefinition(tblId, allTableDefs, out tableDef);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                        foreach (PrimaryIndices pIndices in indicesCollection[tblId].Keys)
                        {
                            foreach (SecondaryIndices sIndices in indicesCollection[tblId][pIndices])
                            {
                                Indices indexCombination = null;
                                result.Code = tableDef.MergePrimaryAndSecondaryToIndices(pIndices, sIndices, out indexCombination);

                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    return result;
                                }

                                // The RX device is passed as the second device so the default data
                                // lookup can use both devices' properties.
                                result = GetDefaultDataAndSetDataV2(acdbFileManger, deviceInfo, rxDevProp, null, tableDef.TableID, indexCombination);

                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    return result;
                                }
                            }
                        }
                    }

                    //Vocoder module mapping
                    if (indicesCollection.ContainsKey(23u) ||
                        indicesCollection.ContainsKey(24u) ||
                        indicesCollection.ContainsKey(47u) ||
                        indicesCollection.ContainsKey(46u))
                    {
                        // A vocoder module map is stored only when the pair's collection holds one
                        // of the four table IDs tested above. The map is built from both devices'
                        // voice topologies.
                        Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleMap = new System.Collections.Generic.Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();

                        result.Code = getVocoderMapping(deviceInfo, rxDevProp,
                            out vocoderModuleMap);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }

                        // The pair key lists the TX device ID first and the RX device ID second.
                        // This matches the primary index order used for the pair's calibration
                        // entries.
                        PrimaryIndices primeIndices = new PrimaryIndices(new uint[] { deviceInfo.DeviceId, rxDevProp.DeviceId });
                        acdbFileManger.SetVocoderModuleMap(primeIndices, vocoderModuleMap);
                    }
                }
            }


            // The device's properties are stored only after all of its calibration data and
            // vocoder maps have been written without error.
            QSM_RESULT addPropResult = acdbFileManger.AddDeviceProperties(deviceInfo);
            if (addPropResult != QSM_RESULT.SUCCESS)
            {
                result.Code = addPropResult;
                return result;
            }

            {
                // The workspace's device name database is refreshed last, so that it sees the
                // newly added device properties.
                m_qwspFileManager.RefreshDevicePropertiesNameDB();
            }



            return result;
        }


        /// <summary>
        /// Deletes calibration entries under one table and primary index, one secondary index at a
        /// time. An entry that is already missing is logged and skipped. Any other error stops the
        /// loop and is returned. An empty list returns SUCCESS without touching the file manager.
        /// </summary>
        private QSM_RESULT RemoveCalData(IACDBFileManager acdbFileManger, uint tblID, PrimaryIndices primeIndices, List<SecondaryIndices> tobeDeleted)
        {
            foreach (SecondaryIndices secondIndices in tobeDeleted)
            {
                QSM_RESULT result = acdbFileManger.RemoveCalData(tblID, primeIndices, secondIndices);
                if (result != QSM_RESULT.SUCCESS)
                {
                    if (result == QSM_RESULT.ERROR_INDICES_NOT_FOUND)
                    {
                        // ERROR_INDICES_NOT_FOUND is treated as non-fatal, so deleting a partly
                        // populated set still removes the entries that exist.
                        QSMResult.LogError(("Data missing for: " + primeIndices.ToString() + secondIndices.ToString()), result);
                    }
                    else
                    {
                        return result;
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
        

        /// <summary>
        /// Looks up a single-device default payload from the system default data and writes it as
        /// calibration data. With a null device the lookup uses only the table ID and indices. Any
        /// non-SUCCESS result from the lookup or the write is returned.
        /// </summary>
        private QSMResult GetDefaultDataAndSetData(IACDBFileManager acdbFileManger, DeviceProperties deviceInfo,
            uint tableID, Indices indexCombination)
        {
            QSMResult result = new QSMResult();

            AcdbDefaultDataInfo_with_Dev AcdbTblInfo =
                new AcdbDefaultDataInfo_with_Dev();

            if (deviceInfo != null)
            {
                DevicePropertyDependencies DevDepend = new DevicePropertyDependencies();

                // The ACDB file's version info is part of the lookup key, so the same device and
                // table can resolve to different defaults under different file versions.
                DevDepend.acdbVerInfo = acdbFileManger.FileInfo.VersionInfo;

                DevDepend.CategoryId = (ResourcesLibrary.DeviceCategoryInfo)deviceInfo.CategoryId;

                DevDepend.channels = deviceInfo.GetChannelConfig();

                DevDepend.channel_types = deviceInfo.GetChannelTypes();

                AcdbTblInfo.DevProperties = DevDepend;

                // The V2 AFE topology is preferred, and the original AFE topology is used only
                // when V2 is absent.
                VoiceTopology afetopo = deviceInfo.GetAfeTopologyV2();

                if (afetopo == null)
                {
                    afetopo = deviceInfo.GetAfeTopology();
                }

                AcdbTblInfo.DevProperties.afe_top_id = afetopo.TopologyId;
            }


            AcdbTblInfo.TableID = tableID;

            AcdbTblInfo.IndicesInfo = indexCombination;

            byte[] defaultdata = null;

            // GetSystemDefaultData takes the table info object built above. When it fails, nothing
            // is written and its result is returned unchanged.
            result = GetSystemDefaultData(AcdbTblInfo, out defaultdata);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // The last argument passed to SetCalData is true for every default-data write in
                // this file.
                QSM_RESULT setCalresult = acdbFileManger.SetCalData(tableID, indexCombination, defaultdata, true);

                if (setCalresult != QSM_RESULT.SUCCESS)
                {
                    result.Code = setCalresult;
                    return result;
                }
            }
            else
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Device-pair variant. It builds a separate set of dependencies for the TX and the RX
        /// device, looks up the pair's default payload and writes it under the given table and
        /// indices. Both devices must be non-null, because their properties are read without
        /// checks.
        /// </summary>
        private QSMResult GetDefaultDataAndSetData(IACDBFileManager acdbFileManger, DeviceProperties txDeviceInfo, DeviceProperties rxDeviceInfo,
            uint tableID, Indices indexCombination)
        {
            QSMResult result = new QSMResult();

            DevicePropertyDependencies txDevDepend = new DevicePropertyDependencies();

            txDevDepend.acdbVerInfo = acdbFileManger.FileInfo.VersionInfo;

            txDevDepend.CategoryId = (ResourcesLibrary.DeviceCategoryInfo)txDeviceInfo.CategoryId;

            txDevDepend.channels = txDeviceInfo.GetChannelConfig();

            txDevDepend.channel_types = txDeviceInfo.GetChannelTypes();

            DevicePropertyDependencies rxDevDepend = new DevicePropertyDependencies();

            rxDevDepend.acdbVerInfo = acdbFileManger.FileInfo.VersionInfo;

            rxDevDepend.CategoryId = (ResourcesLibrary.DeviceCategoryInfo)rxDeviceInfo.CategoryId;

            rxDevDepend.channels = rxDeviceInfo.GetChannelConfig();

            rxDevDepend.channel_types = rxDeviceInfo.GetChannelTypes();

            // AcdbDefaultDataInfo_with_Devpair holds both devices' dependencies, unlike the
            // single-device info object. This makes GetSystemDefaultData run its pair lookup.
            AcdbDefaultDataInfo_with_Devpair AcdbTblInfo =
                new AcdbDefaultDataInfo_with_Devpair();

            AcdbTblInfo.TableID = tableID;

            AcdbTblInfo.IndicesInfo = indexCombination;

            AcdbTblInfo.TxDevProperties = txDevDepend;

            AcdbTblInfo.RxDevProperties = rxDevDepend;


            byte[] defaultdata = null;

            result = GetSystemDefaultData(AcdbTblInfo, out defaultdata);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT setCalresult = acdbFileManger.SetCalData(tableID, indexCombination, defaultdata, true);

                if (setCalresult != QSM_RESULT.SUCCESS)
                {
                    result.Code = setCalresult;
                    return result;
                }
            }
            else
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Names the possible origins of default calibration payloads. DefaultDataSource returns
        /// one of the first two.
        /// </summary>
        private enum DEFAULT_DATA_SOURCE
        {
            DEFINITIONS_MANAGER,
            SYSTEM_DEFAULT_DATA_MANAGER,
            FEATURE_PLUGIN
        };

        /// <summary>
        /// Returns the shared default data context given to feature-plugin delegates, creating it
        /// on first use. Creation needs both volume-step queries to succeed, the workspace manager
        /// to be present and its global info to load. If any of these fails, null is returned and
        /// nothing is cached, so the next call tries again.
        /// </summary>
        private IDefaultDataContext GetDefaultDataContextObject()
        {
            if (_defaultDataContext == null)    //_defaultDataContext not yet initialized
            {
                bool isAudioVolumeLevelsAscending, isVoiceVolumeLevelsAscending;
                double audioVolumeStepsInterval, voiceVolumeStepsInterval;

                if ((m_definitionsManager.GetAudioVolStepIsAscending(out isAudioVolumeLevelsAscending, 
                                                                     out audioVolumeStepsInterval) == QSM_RESULT.SUCCESS)
                    &&
                    (m_definitionsManager.GetVoiceVolStepIsAscending(out isVoiceVolumeLevelsAscending, 
                                                                     out voiceVolumeStepsInterval) == QSM_RESULT.SUCCESS)
                    &&
                    (m_qwspFileManager != null)
                )
                {
                    QSMResult getProperties = m_qwspFileManager.GetGlobalInfo(out QSM_Interfaces.ACDBDataProcessor.GlobalPropertyInfo globalInfo);
                    if (getProperties.Code == QSM_RESULT.SUCCESS)
                    {
                        uint audioVolumeLevels;
                        try
                        {
                            // If reading the audio volume levels throws, 16 levels are used
                            // instead. The voice level read below has no such fallback.
                            audioVolumeLevels = globalInfo.GetAudioVolumeLevels().VolumeLevel;
                        }
                        catch (Exception)
                        {
                            audioVolumeLevels = 16;
                        }
                        uint voiceVolumeLevels = globalInfo.GetVoiceVolumeLevels().VolumeLevel;

                        // Level counts are captured only when the context is created. Later calls
                        // refresh the ascending flags and step intervals but never the level
                        // counts.
                        _defaultDataContext = new DefaultDataContext()
                        {
                            AudioVolumeLevels = audioVolumeLevels,
                            IsAudioGainDataLevelsAscending = isAudioVolumeLevelsAscending,
                            AudioVolumeStepsInterval = audioVolumeStepsInterval,

                            VoiceVolumeLevels = voiceVolumeLevels,
                            IsVoiceGainDataLevelsAscending = isVoiceVolumeLevelsAscending,
                            VoiceVolumeStepsInterval = voiceVolumeStepsInterval
                        };

                        return _defaultDataContext;
                    }
                }
                return null;
            }
            else    //_defaultDataContext has been already initialized
            {
                //Update the volume metadata
                bool isAudioVolumeLevelsAscending, isVoiceVolumeLevelsAscending;
                double audioVolumeStepsInterval, voiceVolumeStepsInterval;

                // On reuse, the four volume metadata values are read again through one
                // GetVolumeMetaData call, which replaces the two separate queries used at
                // creation. Its return code is not checked.
                m_definitionsManager.GetVolumeMetaData(out isAudioVolumeLevelsAscending,
                                                            out audioVolumeStepsInterval, 
                                                            out isVoiceVolumeLevelsAscending,
                                                            out voiceVolumeStepsInterval);

                _defaultDataContext.IsAudioGainDataLevelsAscending = isAudioVolumeLevelsAscending;
                _defaultDataContext.IsVoiceGainDataLevelsAscending = isVoiceVolumeLevelsAscending;
                _defaultDataContext.AudioVolumeStepsInterval = audioVolumeStepsInterval;
                _defaultDataContext.VoiceVolumeStepsInterval = voiceVolumeStepsInterval;

                return _defaultDataContext;
            }
        }

        /// <summary>
        /// Produces the default payload for one module/parameter entry and writes it through the
        /// file manager. The payload comes from a feature-plugin delegate when one is registered
        /// for the module and parameter. Otherwise it comes from the module definition's parameter
        /// definition. device2Info is non-null only for device-pair (vocoder) tables.
        /// </summary>
        internal QSMResult GetDefaultDataFromDefinitionsManagerAndSetData(IACDBFileManager acdbFileManger, DeviceProperties device1Info, DeviceProperties device2Info,
            GlobalPropertyInfo globalProperties, uint tableID, Indices indexCombination)
        {
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, string.Empty);

            //1. Retrieve Required Params - Module Id, Param Id, ProcId
            if (indexCombination.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out uint moduleId)
                && indexCombination.IndicesList.TryGetValue(TABLE_INDEX.PARAM, out uint paramId))
            {
                //2. Retrieve Delegate
                //Cache the Function Delegate first time it is obtained
                if (!_moduleIdToPIdToDefaultDataDelegateMap.ContainsKey(moduleId))
                {
                    // The plugin support check runs once per module. A module without plugin
                    // support is cached as a null entry, so later calls skip the plugin manager
                    // for it.
                    if (m_definitionsManager.PluginManager.SupportsDefaultDataFromFeaturePlugin(moduleId))
                    {
                        _moduleIdToPIdToDefaultDataDelegateMap.Add(moduleId, new Dictionary<uint, GetDefaultDataDelegate>());
                    }
                    else
                    {
                        _moduleIdToPIdToDefaultDataDelegateMap.Add(moduleId, null);
                    }
                }

                GetDefaultDataDelegate getDefaultDataMethod;
                if (_moduleIdToPIdToDefaultDataDelegateMap[moduleId] == null)
                {
                    getDefaultDataMethod = null;
                }
                else
                {
                    if (!_moduleIdToPIdToDefaultDataDelegateMap[moduleId].ContainsKey(paramId))
                    {
                        //Retrieve and store the function for this paramId if we don't already have it
                        m_definitionsManager.PluginManager.GetDefaultDataFunctionPointer(moduleId, paramId, out GetDefaultDataDelegate newDelegate);
                        _moduleIdToPIdToDefaultDataDelegateMap[moduleId].Add(paramId, newDelegate);
                    }

                    getDefaultDataMethod = _moduleIdToPIdToDefaultDataDelegateMap[moduleId][paramId];
                }
 
                //3. Call the function to retrieve the data
                //Retrieve required information
                UtilityLib.Enums.DSP_TYPE ProcType = UtilityLib.Enums.DSP_TYPE.COMMON;
                // The processor type stays COMMON unless the lookup succeeds and returns a
                // non-null proc ID. That ID is then cast to DSP_TYPE.
                if (m_definitionsManager.GetProcIdIDfromTableandIndices(tableID, indexCombination, device1Info, device2Info, globalProperties, out ushort? procId).Code == QSM_RESULT.SUCCESS)
                {
                    if (procId != null)
                    {
                        ProcType = (UtilityLib.Enums.DSP_TYPE)procId;
                    }
                }

                ResourcesLibrary.DIRECTION moduleDir;
                // Module direction is resolved only for pair tables. Single-device tables, and
                // pair tables whose direction lookup fails, use UNKNOWN.
                if (device2Info != null) //this is a vocoder type module
                {
                    QSMResult getDirectionResult = m_definitionsManager.GetModuleDirectionfromTableandIndices(tableID, indexCombination, device1Info, device2Info, out moduleDir);
                    if (getDirectionResult.Code != QSM_RESULT.SUCCESS)
                    {
                        moduleDir = ResourcesLibrary.DIRECTION.UNKNOWN;
                    }
                }
                else
                {
                    moduleDir = ResourcesLibrary.DIRECTION.UNKNOWN;
                }

                UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDef;
                // The module definition is needed on both paths: the parameter definition is taken
                // from it, and it is also passed to the plugin delegate.
                QSMResult getModulDefresult = GetModuleDefinition(ProcType, moduleId, out moduleDef);
                if (getModulDefresult.Code != QSM_RESULT.SUCCESS)
                {
                    return getModulDefresult;
                }

                byte[] defaultDataPayload;
                if (getDefaultDataMethod == null)   //Default Param Data Must be Retrieved from Param Definition
                {
                    // The first parameter definition whose ParamId matches is used. If none
                    // matches, the error is logged and returned without writing.
                    UtilityLib.ParamDefinitionNS.IParamDefinition paramDef = moduleDef.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                    if (paramDef == null)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN,
                                            "Param Definition for Param Id = "
                                        + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId)
                                        + " Not present in Module Definition for Module Id  = "
                                        + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                        return result;
                    }

                    UtilityLib.DefaultDataNS.DefaultDataDependencies paramDependencies = GenerateDependenciesObject(tableID, indexCombination);
                    // If the dependency-based payload cannot be produced, a warning is logged and
                    // the parameter's BasicDefaultData is written instead, so this path still ends
                    // in a write.
                    if (!paramDef.GetDefaultPayload(paramDependencies, out defaultDataPayload))
                    {
                        QSMResult.LogWarning("Unable to query Default Data for Module Id = "
                                + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId)
                                    + " Param Id = "
                                + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                        defaultDataPayload = paramDef.BasicDefaultData;
                    }
                }
                else   //Default Param Data is to be retrieved from the Feature Plugin Function obtained earlier
                {
                    //Construct Required Structures
                    IDeviceProperties devToQuery = null;
                    // The device given to the plugin is the one whose direction matches the
                    // module's. With no match, it falls back to device1. For example, a
                    // single-device call has moduleDir UNKNOWN, and device2Info is null, so
                    // device1 is always chosen.
                    if (moduleDir == device1Info.GetDirection())
                    {
                        devToQuery = FPDeviceProperties.GetFPDevicePropertiesInstance(device1Info);
                    }
                    else if (device2Info != null)
                    {
                        if (moduleDir == device2Info.GetDirection())
                        {
                            devToQuery = FPDeviceProperties.GetFPDevicePropertiesInstance(device2Info);
                        }
                        else
                        {
                            devToQuery = FPDeviceProperties.GetFPDevicePropertiesInstance(device1Info);
                        }
                    }
                    else
                    {
                        devToQuery = FPDeviceProperties.GetFPDevicePropertiesInstance(device1Info);
                    }

                    // Table indices are translated into the CALTABLE_INDEX keys that the plugin
                    // delegate signature expects.
                    TranlateSelectedIndices(indexCombination.IndicesList, out Dictionary<CALTABLE_INDEX, uint> convertedIndices);

                    IDefaultDataContext defaultDataContext = GetDefaultDataContextObject();
                    // A null context is logged on result, and the delegate is still called with
                    // that null context.
                    if (defaultDataContext == null)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to Get the Default Data Context Object");
                    }

                    //Call the function with the required structures
                    if (!getDefaultDataMethod(defaultDataContext, devToQuery, moduleDef, (ACDB_CALTABLE)tableID, convertedIndices, out defaultDataPayload))
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to query Default Data for Module Id = "
                                    + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId)
                                    + " Param Id = "
                                    + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId) + " Function Delegate");
                        return result;
                    }
                }
                // The payload is written only if result.Code is still SUCCESS after the steps
                // above. A failed write's code replaces it.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    QSM_RESULT setCalresult = acdbFileManger.SetCalData(tableID, indexCombination, defaultDataPayload, true);

                    if (setCalresult != QSM_RESULT.SUCCESS)
                    {
                        result.Code = (setCalresult);
                        return result;
                    }
                }

                return result;
            }
            result.LogError(QSM_RESULT.ERROR_INDEX_TYPE_NOT_FOUND, "Unable to find Module Id or Param Id for Index Combination = " + indexCombination.ToString());
            return result;
        }

        /// <summary>
        /// Gets the source of the default data
        /// </summary>
        DEFAULT_DATA_SOURCE DefaultDataSource
        {
            get
            {
                // Workspace files of version 6 or later take defaults from the definitions
                // manager. For example, version 5 uses the system default data manager.
                if (m_definitionsManager.WorkspaceFileVers >= 6)
                {
                    return DEFAULT_DATA_SOURCE.DEFINITIONS_MANAGER;
                }
                else
                {
                    return DEFAULT_DATA_SOURCE.SYSTEM_DEFAULT_DATA_MANAGER;
                }
            }
        }

        /// <summary>
        /// Builds the dependency object used to pick a parameter's default payload. For now its
        /// only input is a sample rate read from the indices.
        /// </summary>
        private UtilityLib.DefaultDataNS.DefaultDataDependencies GenerateDependenciesObject(uint tableId, Indices indices)
        {
            UtilityLib.DefaultDataNS.DependenciesList paramDependencyList = new UtilityLib.DefaultDataNS.DependenciesList();
            m_definitionsManager.GetTableDefinition(tableId, out TableDefinition tableDef);
            uint sampleRate = 0;

            // Device-based tables read the device sample rate, and device-pair tables read the
            // vocoder sample rate. Any other table type leaves the rate at 0.
            if (tableDef.Type == TABLE_TYPE.DEVICE_BASED)
            {
                sampleRate = GetSamplingRateFromIndices(indices);
            }
            if (tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
            {
                sampleRate = GetVocSampleRateFromIndices(indices);
            }
            // The rate is formatted as a decimal string, and Enum.Parse maps a numeric string to
            // the SAMPLERATE value with that number. For example, 0 becomes the member whose value
            // is 0.
            paramDependencyList.SampleRate = (UtilityLib.DefaultDataNS.SAMPLERATE)Enum.Parse(typeof(UtilityLib.DefaultDataNS.SAMPLERATE), sampleRate.ToString());
            UtilityLib.DefaultDataNS.DefaultDataDependencies paramDependencies = new UtilityLib.DefaultDataNS.DefaultDataDependencies(paramDependencyList);

            return paramDependencies;
        }
    }
}

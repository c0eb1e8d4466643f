/*
 * Manages an audio/voice metafile: the header adds a category ID and name, properties add a DSP
 * version string and a device property list, and the public device methods edit that list.
 * GetSecondaryIndicesList turns a table's LUT chunks into secondary indices the first time it is
 * asked for them and caches the result in the TableData. For the four vocproc/vocstrm tables it
 * first builds a module-ID map of vocoder type and direction from the tx and rx device topologies,
 * and when no rx topology is found it parses the matching static table first to complete that map.
 * Modified state lives on the device list and on each device; IsFileModified checks it and
 * SaveProperties clears it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal class ACDBMetaFile_AudioVoice : ACDBMetaFile, IDevicePropertiesAccessor
    {
        /// <summary>
        /// Table IDs compared against TableDefinition.TableID in GetSecondaryIndicesList and
        /// CheckCustomBweSupport.
        /// </summary>
        private const uint CustomVocProcInfoTableId = 13;
        private const uint VocProcStaticTableId = 23;
        private const uint VocProcDynamicTableId = 24;
        private const uint VocStrmStaticTableId = 46;
        private const uint VocStrmDynamicTableId = 47;
        /// <summary>
        /// Compared with the second-to-last value of each secondary index of the custom vocproc
        /// info table.
        /// </summary>
        private const uint BweModuleId = 78425;

        private uint m_categoryID;
        private string m_categoryName = "";
        private string m_dspVersion = "";
        /// <summary>
        /// Created in the constructor and wired to two callbacks, so the list can pull property
        /// definitions from the definitions manager and pull data pool chunks on demand.
        /// </summary>
        private DevicePropertyList m_deviceProperties;

        public uint CategoryID
        {
            get { return m_categoryID; }
        }

        public string CategoryName
        {
            get { return m_categoryName; }
        }

        public string DspVersion
        {
            get
            {
                return m_dspVersion;
            }
        }

        public ACDBMetaFile_AudioVoice
            (
                ACDBV3File v3File,
                DefinitionManagerNS.DefinitionsManager defManager
            )
            : base(ACDBFileTypes.AUDIOVOICE, v3File, defManager)
        {

            m_deviceProperties = new DevicePropertyList();
            m_deviceProperties.GetPropertyDefinitions += new GetPropertyDefinitionsDelegate(m_deviceProperties_GetPropertyDefinitions);
            m_deviceProperties.GetDataPoolChunk += new GetDataPoolChunkDelegate(GetDataPoolChunkEventHandler);
        }

        /// <summary>
        /// Callback for the device list; it returns whatever node the definitions manager gives
        /// back, which stays null if none is set.
        /// </summary>
        System.Xml.XmlNode m_deviceProperties_GetPropertyDefinitions()
        {
            XmlNode propertyListNode = null;
            m_definitionManager.GetDevicePropertiesDefinition(out propertyListNode);

            return propertyListNode;
        }        

        /// <summary>
        /// Reads the tx and rx device IDs from the primary index values, resolves each device's
        /// voice topology definition, then adds every tx module as TX and every rx module as RX.
        /// Existing keys are never overwritten, so a module ID found in both topologies keeps TX
        /// because tx is added first. The tx device and its topology are required, while rx is
        /// optional; when rx gives no topology, needParseDynamicTbl tells the caller to fill the
        /// map from another table.
        /// </summary>
        private QSM_RESULT TryGetVocoderModuleTypeInfo(TableDefinition tDef, PrimaryIndices primaryIndices, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap, out bool needParseDynamicTbl)
        {
            needParseDynamicTbl = false;
            TopologyDefinition txTopoDef = null;
            TopologyDefinition rxTopoDef = null;
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            uint txDevId = 0;
            uint rxDevId = 0;

            result = tDef.GetIndexValue(TABLE_INDEX.DEVICE_TX, primaryIndices.IdxValueList, true, out txDevId);
            result = tDef.GetIndexValue(TABLE_INDEX.DEVICE_RX, primaryIndices.IdxValueList, true, out rxDevId);

            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("Error getting index values for vocoder module type!", result);
                return result;
            }

            DeviceProperties txDevProp = m_deviceProperties.FindDevice(txDevId);
            DeviceProperties rxDevProp = m_deviceProperties.FindDevice(rxDevId);

            // A missing tx device ends with ERROR_AREA_NOT_FOUND, whereas a missing rx device only
            // leaves rxTopoDef null.
            if (txDevProp != null)
            {
                VoiceTopology txTopo = txDevProp.GetVoiceTopology();
                m_definitionManager.GetTopologyDefinition(AREA.VOICE_COPP_TX, txTopo.TopologyId, out txTopoDef);
            }
            else
            {
                QSMResult.LogError("Unable to find tx device property object for ID: "+ txDevId, QSM_RESULT.ERROR_UNKNOWN);
                result = QSM_RESULT.ERROR_AREA_NOT_FOUND;
                return result;
            }

            if (rxDevProp != null)
            {
                VoiceTopology rxTopo = rxDevProp.GetVoiceTopology();
                m_definitionManager.GetTopologyDefinition(AREA.VOICE_COPP_RX, rxTopo.TopologyId, out rxTopoDef);
            }

            // Covers a tx device whose topology ID has no definition in the manager.
            if (txTopoDef == null)
            {
                QSMResult.LogError("Topology Info object is null!", QSM_RESULT.ERROR_UNKNOWN);
                result = QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                return result;
            }

            VOCODER_MODULE_TYPE_DIRECTION value;
            foreach (IModuleDescription idesc in txTopoDef.ModuleList)
            {
                if(!vocoderModuleTypeMap.ContainsKey(idesc.ModuleId))
                {
                    value.Direction = DIRECTION.TX;
                    value.VocoderModuleType = idesc.VocoderModuleType;
                    vocoderModuleTypeMap.Add(idesc.ModuleId, value);
                }                
            }
            
            VOCODER_MODULE_TYPE_DIRECTION rx_value;
            if (rxTopoDef != null)
            {
                foreach (IModuleDescription idesc in rxTopoDef.ModuleList)
                {
                    if (!vocoderModuleTypeMap.ContainsKey(idesc.ModuleId))
                    {
                        rx_value.Direction = DIRECTION.RX;
                        rx_value.VocoderModuleType = idesc.VocoderModuleType;
                        vocoderModuleTypeMap.Add(idesc.ModuleId, rx_value);
                    }
                }
            }
            else
                needParseDynamicTbl = true;
                
            result = QSM_RESULT.SUCCESS;
            return result;
        }

        public override QSM_RESULT InitializeHeader()
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // The base header comes first; if it fails, the category info is not read.
            result = base.InitializeHeader();
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("Error in initializing header!", result);
                return result;
            }

            result = InitializeCategoryInfo();

            return result;
        }

        public override QSM_RESULT SaveHeader(bool saveWordAligned, ref Dictionary<ulong, byte[]> chunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // Same order as loading: base header chunks first, then the category chunk, which is
            // skipped if the base save fails.
            result = base.SaveHeader(saveWordAligned, ref chunkData);
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("Error in saving header!", result);
                return result;
            }

            result = SetCategoryInfo(ref chunkData);
            return result;
        }

        private QSM_RESULT InitializeCategoryInfo()
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_acdbFileV3.InitCategoryInfo(ref m_categoryID, ref m_categoryName);

            return result;
        }

        private QSM_RESULT SetCategoryInfo(ref Dictionary<ulong, byte[]> chunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_acdbFileV3.SaveCategoryInfo(m_categoryID, m_categoryName, ref chunkData);

            return result;
        }


        /// <summary>
        /// Uses CategoryID, which InitializeCategoryInfo sets during InitializeHeader; before that
        /// it is still 0. The DSP version result is overwritten, so only the device property load
        /// decides the returned code.
        /// </summary>
        public override QSM_RESULT InitializeProperties()
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_acdbFileV3.InitDspVersionInfo(ref m_dspVersion);            
            result = m_acdbFileV3.InitDeviceProperties(this.CategoryID, m_dataOffsetData, ref m_deviceProperties);
            
            return result;
        }

        public override QSM_RESULT ValidateProperties()
        {
            QSM_RESULT result = m_deviceProperties.ValidateProperties(m_definitionManager);
            return result;
        }

        public override QSM_RESULT SaveProperties(ref Dictionary<ulong, byte[]> chunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // An empty DSP version writes no chunk at all.
            if (m_dspVersion != "")
            {
                result = m_acdbFileV3.SaveDspVersionInfo(m_dspVersion, ref chunkData);
            }

            // m_dataOffsetData is passed by ref so the save can update the offsets it kept from
            // loading.
            result = m_acdbFileV3.SaveDeviceProperties(m_deviceProperties, ref m_dataOffsetData, ref chunkData);
            if (result != QSM_RESULT.SUCCESS) return result;

            // Clearing all modified flags..as save operation have been done..
            foreach (DeviceProperties devProp in m_deviceProperties.AllDeviceProperties)
            {
                devProp.IsModified = false;
            }
            m_deviceProperties.IsModified = false;

            return result;
        }


        /// <summary>
        /// The list-level flag is checked first, then each device, and only then the base file
        /// state.
        /// </summary>
        internal override QSM_RESULT IsFileModified(out bool isModified)
        {
            // check device propeties for modified ness
            if (m_deviceProperties.IsModified)
            {
                isModified = true;
                return QSM_RESULT.SUCCESS;
            }

            foreach(DeviceProperties devProp in m_deviceProperties.GetAllDeviceProperties())
            {
                if (devProp.IsModified)
                {
                    isModified = true;
                    return QSM_RESULT.SUCCESS;
                }
            }

            return base.IsFileModified(out isModified);
        }

        /// <summary>
        /// Returns an empty list if the table definition, the cal data for its type, the entry
        /// matching primaryIdx or the table data is absent. Otherwise it returns a copy of the
        /// cached secondary indices, parsing them first on the initial request.
        /// </summary>
        public override void GetSecondaryIndicesList(uint tblID, PrimaryIndices primaryIdx, out List<SecondaryIndices> secIdxList)
        {
            secIdxList = new List<SecondaryIndices>();
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);

            if (tDef == null)
                return;

            if (!m_calDataMap.ContainsKey(tDef.Type))
                return;

            List<CalData> calDataListforType = m_calDataMap[tDef.Type];
            // Matching uses the == operator of PrimaryIndices, so the result depends on how that
            // type defines equality.
            CalData calDataForPrimaryIdx = calDataListforType.Find(
            delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (calDataForPrimaryIdx == null)
                return;

            TableData tData = calDataForPrimaryIdx.GetTableData(tDef.TableID);
            if (tData != null)
            {
                // Parsing happens only once per TableData; later calls go straight to the cached
                // SecondaryIndicesList.
                if (!tData.IsParsed)
                {
                    if (tDef.TableID == VocProcDynamicTableId 
                        || tDef.TableID == VocProcStaticTableId 
                        || tDef.TableID == VocStrmDynamicTableId 
                        || tDef.TableID == VocStrmStaticTableId)
                    {
                        // The map belongs to the CalData, so all four vocoder tables under the
                        // same primary indices share and extend it.
                        Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap = calDataForPrimaryIdx.VocoderModuleTypeMap;
                        bool needParseDynamicTbl = false;
                        // The returned result is not checked here; parsing continues with whatever
                        // entries were added to the map.
                        QSM_RESULT result = TryGetVocoderModuleTypeInfo(tDef, primaryIdx, ref vocoderModuleTypeMap, out needParseDynamicTbl);

                        if (tDef.TableID == VocProcDynamicTableId)
                        {
                            // With no rx topology, dynamic table 24 first parses static table 23
                            // through a recursive call. That call runs this same path for 23 and
                            // stores the map it extends, which is then read back. If 23 is already
                            // parsed, the call only copies its cached list and leaves the map
                            // unchanged.
                            if (needParseDynamicTbl)
                            {
                                List<SecondaryIndices> tmpSecIdxList = new List<SecondaryIndices>();
                                GetSecondaryIndicesList(VocProcStaticTableId, primaryIdx, out tmpSecIdxList);
                                vocoderModuleTypeMap = calDataForPrimaryIdx.VocoderModuleTypeMap;
                            }
                        }

                        if (tDef.TableID == VocStrmDynamicTableId)
                        {
                            // Same arrangement for vocstrm: dynamic table 47 relies on static
                            // table 46 to fill the map.
                            if (needParseDynamicTbl)
                            {
                                List<SecondaryIndices> tmpSecIdxList = new List<SecondaryIndices>();
                                GetSecondaryIndicesList(VocStrmStaticTableId, primaryIdx, out tmpSecIdxList);
                                vocoderModuleTypeMap = calDataForPrimaryIdx.VocoderModuleTypeMap;
                            }
                        }

                        List<LutChunkData> lutChunkDataList = tData.LutChunks;
                        // Entries keyed by their uint array and kept in the order set by
                        // UintArrayComparer; the stored list follows that order.
                        SortedList<uint[], SecondaryIndices> secIdxListMap = new SortedList<uint[], SecondaryIndices>(new UintArrayComparer());

                        VocoderLib vLib = null;
                        result = m_definitionManager.GetVocoderLib(m_versionInfo, out vLib);
                        if (result != QSM_RESULT.SUCCESS)
                        {
                            QSMResult.LogError("Error in getting vocoder library!", result);
                            return;
                        }

                        DynamicVocoderLib dynamicVocoderLib = null;
                        bool isCustomBweSupported = false;
                        byte[] dynamicVocoderLibData = null;

                        // Parses the custom vocproc info table for this entry if it has not been
                        // parsed yet.
                        CheckCustomBweSupport(calDataForPrimaryIdx, ref isCustomBweSupported, out dynamicVocoderLibData);
                        dynamicVocoderLib = DynamicVocoderLib.GetInstance();


                        // Every LUT chunk adds to the same sorted list and map; result holds only
                        // the last chunk's outcome, and with no chunks it stays as the
                        // GetVocoderLib result.
                        foreach (LutChunkData lutChunk in lutChunkDataList)
                        {
                            result = m_acdbFileV3.GetVocoderSecondaryIndices(tDef, vLib, dynamicVocoderLib, lutChunk, ref vocoderModuleTypeMap, ref secIdxListMap);
                        }

                        // Stores the map back so later vocoder tables under the same primary
                        // indices start from it.
                        calDataForPrimaryIdx.VocoderModuleTypeMap = vocoderModuleTypeMap;

                        // Secondary indices are stored only on success; on failure the caller
                        // receives whatever the TableData already holds.
                        if (result == QSM_RESULT.SUCCESS)
                        {
                            tData.SetSecondaryIdxData(new List<SecondaryIndices>(secIdxListMap.Values));
                        }
                    }
                    else
                    {
                        // Tables other than the four vocoder tables are parsed from their LUT
                        // chunks without a module map.
                        List<LutChunkData> lutChunkDataList = tData.LutChunks;
                        List<SecondaryIndices> tmpSecIdxList = new List<SecondaryIndices>();
                        QSM_RESULT result = m_acdbFileV3.GetSecondaryIndices(tDef, lutChunkDataList, ref tmpSecIdxList);

                        if (result == QSM_RESULT.SUCCESS)
                        {
                            tData.SetSecondaryIdxData(tmpSecIdxList);
                        }
                    }
                }

                secIdxList = new List<SecondaryIndices>(tData.SecondaryIndicesList);
            }
        }

        /// <summary>
        /// Parses table 13 for this CalData on demand, the same way as GetSecondaryIndicesList
        /// does, then scans its secondary indices. At the first entry whose second-to-last value
        /// equals BweModuleId, for example values [x, 78425, y], it sets the flag, loads that
        /// entry's cal data into dynamicVocoderLibData and stops. When there is no table data or no
        /// match, the outputs stay false and null.
        /// </summary>
        private void CheckCustomBweSupport(CalData calData, ref bool isCustomBweSupported, out byte[] dynamicVocoderLibData)
        {
            isCustomBweSupported = false;
            dynamicVocoderLibData = null;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(CustomVocProcInfoTableId, out tDef);
            TableData tData = calData.GetTableData(CustomVocProcInfoTableId);

            if (tData != null)
            {
                if (!tData.IsParsed)
                {
                    List<LutChunkData> lutChunkDataList = tData.LutChunks;
                    List<SecondaryIndices> tmpSecIdxList = new List<SecondaryIndices>();
                    QSM_RESULT result = m_acdbFileV3.GetSecondaryIndices(tDef, lutChunkDataList, ref tmpSecIdxList);

                    if (result == QSM_RESULT.SUCCESS)
                    {
                        tData.SetSecondaryIdxData(tmpSecIdxList);
                    }
                }

                foreach (SecondaryIndices secIdx in tData.SecondaryIndicesList)
                {
                    // Assumes every entry has at least two index values.
                    if (secIdx.IdxValueList[secIdx.IdxValueList.Count - 2] == BweModuleId)
                    {
                        isCustomBweSupported = true;
                        GetCalData(CustomVocProcInfoTableId, calData.PrimaryIndices, secIdx, out dynamicVocoderLibData);
                        break;
                    }
                }
            }
        }


        public void GetDeviceInfo(uint devId, ref DeviceProperties devProperty)
        {
            devProperty = m_deviceProperties.FindDevice(devId);
        }

        /// <summary>
        /// A false result from the list maps to ERROR_DATA_NOT_FOUND; any exception is logged and
        /// reported as ERROR_UNKNOWN.
        /// </summary>
        public QSM_RESULT EditDeviceID(uint oldDeviceID, uint newDeviceID)
        {
            try
            {
                bool bRes = m_deviceProperties.EditDeviceID(oldDeviceID, newDeviceID);
                if (bRes == true) return QSM_RESULT.SUCCESS;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            catch (Exception exception)
            {
                QSMResult.LogException("Exeption while updating device info" + "\r\n" + exception.Message, exception.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                return QSM_RESULT.ERROR_UNKNOWN;
            }
        }

        public override void Dispose()
        {
            // The base is disposed first, then the device list.
            base.Dispose();
            m_deviceProperties.Dispose();
        }

        /// <summary>
        /// The result keeps its initial state unless the device exists, the factory builds property
        /// data and the device accepts it; only then is LogSuccess called.
        /// </summary>
        public QSMResult SetDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData)
        {
            QSMResult qsm_result = new QSMResult();
            DeviceProperties dp = m_deviceProperties.FindDevice(devID);

            if (dp != null)
            {
                PropertyData pd = PropertyFactory.GetPropertyData(propertyId, devicePropertyData);
                if (pd != null)
                {
                    if (dp.SetPropertyData(propertyId, pd))
                    {
                        qsm_result.LogSuccess();
                        return qsm_result;
                    }
                }
            }

            return qsm_result;
        }
        /// <summary>
        /// Same flow as SetDevicePropertyData, but the property data is added to the device instead
        /// of replacing an existing entry.
        /// </summary>
        public QSMResult AddDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData)
        {
            QSMResult qsm_result = new QSMResult();
            
            DeviceProperties dp = m_deviceProperties.FindDevice(devID);

            if (dp != null)
            {
                PropertyData pd = PropertyFactory.GetPropertyData(propertyId, devicePropertyData);
                if (pd != null)
                {
                    if (dp.AddPropertyData(propertyId, pd))
                    {
                        qsm_result.LogSuccess();
                        return qsm_result;
                    }
                }
            }

            return qsm_result;
        }
        /// <summary>
        /// Success is logged only when the device exists and the delete returns true.
        /// </summary>
        public QSMResult RemoveDevicePropertyData(uint devID, uint propertyId)
        {
            QSMResult qsm_result = new QSMResult();
            DeviceProperties dp = m_deviceProperties.FindDevice(devID);

            if (dp != null)
            {
                if (dp.DeletePropertyData(propertyId))
                {
                    qsm_result.LogSuccess();
                    return qsm_result;
                }
            }

            return qsm_result;
        }
        public void GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            devInfoList = m_deviceProperties.GetAllDeviceProperties();
        }

        /// <summary>
        /// Always reports SUCCESS; any rule about duplicate device IDs rests with AddDevice.
        /// </summary>
        public QSM_RESULT AddDeviceProperties(DeviceProperties devInfo)
        {
            m_deviceProperties.AddDevice(devInfo);

            return QSM_RESULT.SUCCESS;
        }

        public QSM_RESULT RemoveAllDeviceProperties(uint devId)
        {
            // A false result from RemoveDevice, including an unknown ID, is reported as
            // ERROR_UNKNOWN.
            bool bRes = m_deviceProperties.RemoveDevice(devId);      
            if(bRes) 
                return QSM_RESULT.SUCCESS;
            else 
                return QSM_RESULT.ERROR_UNKNOWN;            
        }
    }
}

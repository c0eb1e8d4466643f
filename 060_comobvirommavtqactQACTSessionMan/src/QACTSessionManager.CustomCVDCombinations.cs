/*
 * Builds calibration index tuples and keeps per-file calibration data in step with custom CVD
 * combinations, using the definitions manager (m_definitionsManager) and the workspace file
 * manager (m_qwspFileManager) that are shared across the partial class.
 * GenerateCombinationsToStreamTable turns a topology's modules, params and optional instances into
 * secondary index tuples under one app-type primary key. GetDeviceDesignerData gathers version,
 * device, global, codec and definitions inputs once, then builds one DeviceDesignerData per
 * non-AMDB file. AddDataForNewCVDCombination and RemoveDataForCVDCombination walk the same nested
 * loops over file managers, primary index pairs, vocoder modules, params, VFSIDs and volume levels
 * to create or delete entries. Both then patch the 32-byte record list held in table 13 entries
 * and finally update the definitions manager's dynamic library. ConvertCustomCVDToUIIndices runs
 * first in both, because its input and output combinations feed every index they build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;

using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;


using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;



namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager,
        IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor,
        IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor,
        IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {



        #region IBatchcopyDataProcessor Members
        
        //IBatchcopyDataProcessor interface

        internal QSM_RESULT GenerateCombinationsToStreamTable(GlobalPropertyInfo globalPropertyInfo, AudioTopology audTopp, TableDefinition tblDefinition, out Dictionary<PrimaryIndices, List<SecondaryIndices>> combinations, List<uint> moduleList = null)
        {

            // Starting at SUCCESS means an empty module list returns success with a single key
            // that maps to an empty list.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // The out dictionary is created on every call, so callers get a non-null dictionary
            // even on the early return below.
            combinations = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();

            AppTypeInfoList deviceList = globalPropertyInfo.GetAppTypeList();

            uint topologyId = audTopp.TopologyId;

            // A caller-supplied module list skips the lookup. Otherwise the TX area is queried
            // first, and the RX area only when TX reports that the topology is not found.
            if (moduleList == null)
            {
                result = m_definitionsManager.GetModuleList(AREA.AUDIO_POPP_TX, topologyId, false, out moduleList);

                if (result == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                {
                    result = m_definitionsManager.GetModuleList(AREA.AUDIO_POPP_RX, topologyId, false, out moduleList);
                }
                if (result == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                {
                    
                    // Returning here leaves combinations empty, without even the app-type key.
                    return result;
                }
            }


            // Every tuple goes under one primary index built from the topology's app type id, so
            // the dictionary holds at most one key.
            PrimaryIndices primaryIndicesForAppTypeTable = new PrimaryIndices(audTopp.AppTypeId);
            if (!combinations.ContainsKey(primaryIndicesForAppTypeTable))
            {
                combinations.Add(primaryIndicesForAppTypeTable, new List<SecondaryIndices>());
            }

            bool isInstancePresent = false;
            // Instance support is asked once, before the loop. If this query does not return
            // SUCCESS, every module takes the module/param path below.
            var instanceIdPresentResult = m_qwspFileManager.IsInstanceIdsSupported(out isInstancePresent);

            foreach (uint module in moduleList)
            {
                List<uint> paramList = null;
                QSMResult paramResult = null;

                // The instance branch runs only when the query succeeded and reported instances
                // present. In every other case control falls through to the two-value path.
                if (instanceIdPresentResult.Code == QSM_RESULT.SUCCESS)
                {
                    if (isInstancePresent) //handling instance
                    {
                        List<uint> instList = null;
                        // The instance list is looked up like the module list, TX area first and
                        // then RX. Any remaining failure stops the whole loop and returns that
                        // code, keeping the tuples already added.
                        QSM_RESULT instanceIdResult = m_definitionsManager.GetInstanceList(AREA.AUDIO_POPP_TX, topologyId, module, out instList);
                        if (instanceIdResult != QSM_RESULT.SUCCESS)
                        {
                            instanceIdResult = m_definitionsManager.GetInstanceList(AREA.AUDIO_POPP_RX, topologyId, module, out instList);
                        }
                        if (instanceIdResult != QSM_RESULT.SUCCESS)
                        {
                            result = instanceIdResult;
                            break;
                        }
                        // Each (instance, param) pair yields a three-value index. For example,
                        // module 5 with instances [1,2] and params [10,11] adds (5,1,10),
                        // (5,1,11), (5,2,10) and (5,2,11).
                        paramResult = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, module, out paramList, DefinitionsManager.ABDefinitionInputType.MODULE, false);
                        if (paramResult.Code == QSM_RESULT.SUCCESS && paramList != null)
                        {
                            foreach (uint instanceId in instList)
                            {
                                foreach (uint param in paramList)
                                {
                                    SecondaryIndices secondaryIndicesForDataItemTable = new SecondaryIndices(module, instanceId, param);
                                    combinations[primaryIndicesForAppTypeTable].Add(secondaryIndicesForDataItemTable);
                                }
                            }
                            // Continuing here keeps the module from also reaching the two-value
                            // path below and being added twice.
                            continue;
                        }
                        else
                        {
                            // A module with no data view is skipped without error. Any other
                            // failure, or a null param list with a success code, ends the loop and
                            // that code is returned.
                            if (paramResult.Code == QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE)
                            {
                                continue;
                            }
                            result = paramResult.Code;
                            break;
                        }
                    }
                }

                // This is the path without instances: one (module, param) index per param. Module
                // 5 with params [10,11] adds (5,10) and (5,11).
                paramResult = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, module, out paramList, DefinitionsManager.ABDefinitionInputType.MODULE, false);
                if (paramResult.Code == QSM_RESULT.SUCCESS && paramList != null)
                {
                    foreach (uint param in paramList)
                    {
                        SecondaryIndices secondaryIndicesForDataItemTable = new SecondaryIndices(module, param);
                        combinations[primaryIndicesForAppTypeTable].Add(secondaryIndicesForDataItemTable);
                    }
                    
                    continue;
                }
                else
                {
                    // The rule matches the instance branch: a missing data view is skipped, and
                    // any other outcome aborts with its code.
                    if (paramResult.Code == QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE)
                    {
                        continue;
                    }
                    result = paramResult.Code;
                    break;
                }
            }
            // The result is SUCCESS unless a lookup broke out of the loop, in which case it holds
            // that lookup's code.
            return result;
        }
        #endregion

        #region IDeviceDesignerDataProcessor Implementation


        /// <summary>
        /// Reads the version straight from the definitions manager and always reports SUCCESS.
        /// </summary>
        public QSMResult GetDeviceDesignerVersion(out int devDsgnrVers)
        {
            devDsgnrVers = m_definitionsManager.DeviceDesignerVersion;
            return new QSMResult { Code = QSM_RESULT.SUCCESS };
        }

      

        /// <summary>
        /// The shared inputs are fetched in a fixed order, and the first hard failure returns at
        /// once. The dictionary then holds whatever was added before the failure.
        /// </summary>
        public QSMResult GetDeviceDesignerData(out Dictionary<IACDBFileInfo, DeviceDesignerData> allDeviceDesignerData)
        {
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
            allDeviceDesignerData = new Dictionary<IACDBFileInfo, DeviceDesignerData>();

            int devDsgnrVers = 0;
            // The version obtained here is passed unchanged into every DeviceDesignerData built
            // below.
            result = GetDeviceDesignerVersion(out devDsgnrVers);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            List<DeviceProperties> deviceInfoList = null;
            result = GetAllDeviceInfo(out deviceInfoList);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            GlobalPropertyInfo globalProp = null;
            result = GetAllGlbalProperties(out globalProp);
            // A missing global file is not treated as an error. The code is reset to SUCCESS and
            // globalProp is passed on as GetAllGlbalProperties left it.
            if (result.Code == QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED)
                result.Code = QSM_RESULT.SUCCESS;
            else if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            IEnumerator<CodecProfile> codecProfileList = null;
            QSM_RESULT codecResult = GetAllCodecInfo(out codecProfileList);
            // A codec lookup that finds no indices is tolerated, so device designer data is still
            // built when no codec profiles exist.
            if (codecResult != QSM_RESULT.SUCCESS && codecResult != QSM_RESULT.ERROR_INDICES_NOT_FOUND)
            {
                result.Code = codecResult;
                return result;
            }

            List<IACDBFileInfo> allFiles = null;
            result = GetACDBFilesInfo(out allFiles);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            foreach (IACDBFileInfo acdbFile in allFiles)
            {
                // AMDB files get no entry. The ContainsKey check stops a repeated file info from
                // making Add throw.
                if (acdbFile.FileType != FILE_CATEGORY.AMDB && !allDeviceDesignerData.ContainsKey(acdbFile))
                {
                    XmlNode deviceSignerSettings;
                    // The definitions versions node is fetched again for each file. A failure
                    // returns at once, leaving the entries already added.
                    codecResult = GetDefinitionsVersions(out deviceSignerSettings);
                    if (codecResult != QSM_RESULT.SUCCESS)
                    {
                        result.Code = codecResult;
                        return result;
                    }
                    // The same device list, global properties and codec enumerator objects are
                    // handed to every file's DeviceDesignerData.
                    DeviceDesignerData deviceDesignerData = new DeviceDesignerData(devDsgnrVers, acdbFile, m_definitionsManager, deviceInfoList,
                    globalProp, codecProfileList, deviceSignerSettings);
                    allDeviceDesignerData.Add(acdbFile, deviceDesignerData);
                }
            }
            return result;
        }
        #endregion

        #region GenericHelper functions

        /// <summary>
        /// Populates default calibration entries for a new custom combination in every loaded file,
        /// optionally appends a 32-byte record to the table 13 record lists, then registers the
        /// combination in the dynamic library.
        /// </summary>
        public QSMResult AddDataForNewCVDCombination(CustomCVDCombination newCombination,bool newlyAddedModule)
        {
            QSMResult result = new QSMResult();

            TableDefinitions tableDefinitions = null;

            UsecaseCombination inputCombination, outputCombination;
            // The input combination supplies network, vocoder class, BWE and the TX-direction
            // bandwidth and vocoder. The output combination supplies only the RX-direction
            // bandwidth and vocoder.
            result = m_definitionsManager.ConvertCustomCVDToUIIndices(newCombination, out inputCombination, out outputCombination);

            // With no file managers loaded, no calibration entries are created, but the dynamic
            // library is still updated at the end.
            if (m_qwspFileManager.ACDBFileManagerList.Count> 0)
            {            
                result.Code = m_definitionsManager.GetTableDefinitions(out tableDefinitions);

                TableDefinition tblDefinition = null;
                GlobalPropertyInfo globalPropertyInfo = null;
                m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);

                // Table 46 is used when instance IDs are supported, table 23 otherwise.
                // RemoveDataForCVDCombination applies the same choice.
                if (globalPropertyInfo.IsInstanceIDsupported())
                {
                    result.Code = tableDefinitions.GetTableDefinition(46u, out tblDefinition);
                }
                else
                {
                    result.Code = tableDefinitions.GetTableDefinition(23u, out tblDefinition);
                }

                bool isRepeat = false;
                int topologyIndex;
                tblDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isRepeat, out topologyIndex);
                // Volume levels are read once and set how many volume entries each wideband module
                // gets.
                VolumeLevels volumeLevels = globalPropertyInfo.GetVoiceVolumeLevels();

                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    // Each primary index of the chosen table is read as a device pair: position 0
                    // is looked up as the TX device, position 1 as the RX device.
                    acdbFileManager.GetPrimeIndicesList(tblDefinition.TableID, out primaryIndicesList);

                    List<SecondaryIndices> secondaryIndicesList = null;

                    foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                    {
                        DeviceProperties txDevProperties = null;
                        // TX device properties come from the file manager, while RX device
                        // properties come from the workspace manager.
                        acdbFileManager.GetDeviceInfo(primaryIndices.IdxValueList[0], ref txDevProperties);

                        DeviceProperties rxDevProperties = null;
                        m_qwspFileManager.GetDeviceInfo(primaryIndices.IdxValueList[1], out rxDevProperties);

                        VfsidDeviceConfigList vfsidList = txDevProperties.GetDeviceVfsidList();
                        // The VFSID config used is the entry in the TX device's list whose paired
                        // device is this RX device. Each of its VFSIDs produces its own set of
                        // entries.
                        VfsidDeviceConfigData currentVfsidDeviceConfigData = vfsidList.VfsidConfigList.Find(X=> X.PairedDevice == rxDevProperties.DeviceId);

                        Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleVocTypeDictCur = null;
                        acdbFileManager.GetSecondaryIndicesList(tblDefinition.TableID, primaryIndices, out secondaryIndicesList);
                        // The vocoder module map for this device pair decides which modules get
                        // entries, and whether each is TX or RX and narrowband or wideband.
                        acdbFileManager.GetVocoderModuleMap(primaryIndices, ref moduleVocTypeDictCur);
                        foreach (uint module in moduleVocTypeDictCur.Keys)
                        {
                            List<uint> paramList = null;
                            result = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, module, out paramList, DefinitionsManager.ABDefinitionInputType.MODULE, false);

                            List<uint> voiceVolumeLevelList = new List<uint>(); 

                            // Narrowband modules get the single volume value 0xFFFFFFFF. Wideband
                            // modules get one entry per level from 0 to VolumeLevel-1, so
                            // VolumeLevel 3 gives 0, 1, 2. Any other type gets an empty list and
                            // so no entries.
                            if (moduleVocTypeDictCur[module].VocoderModuleType == VOCODER_MODULE_TYPE.NB)
                            {
                                voiceVolumeLevelList.Add(0xFFFFFFFF);
                            }
                            else if (moduleVocTypeDictCur[module].VocoderModuleType == VOCODER_MODULE_TYPE.WB)
                            {
                                for (uint i = 0; i < volumeLevels.VolumeLevel; i++)
                                {
                                    voiceVolumeLevelList.Add(i);
                                }
                            }
                            // A module whose param list is null adds nothing and the loop moves to
                            // the next module.
                            if (paramList == null)
                            {
                                continue;
                            }
                            foreach (uint param in paramList)
                            {
                                foreach (uint vfsid in currentVfsidDeviceConfigData.VfsIdList)
                                {
                                    foreach (uint vv in voiceVolumeLevelList)
                                    {
                                        // The secondary index holds nine values in this order:
                                        // VFSID, network, vocoder class, bandwidth, vocoder, BWE,
                                        // volume, module, param. The removal path rebuilds exactly
                                        // this order so that it hits the same keys.
                                        List<uint> indices = new List<uint>();
                                        indices.Add(vfsid);
                                        indices.Add(inputCombination.NWID);
                                        indices.Add(inputCombination.VOC_CLASS_ID);
                                        // TX modules take bandwidth and vocoder from the input
                                        // combination. All other directions take them from the
                                        // output combination.
                                        if (moduleVocTypeDictCur[module].Direction == DIRECTION.TX)
                                        {
                                            indices.Add(inputCombination.VoiceBandwidth_ID);
                                            indices.Add(inputCombination.Vocoder_ID);
                                        }
                                        else
                                        {
                                            indices.Add(outputCombination.VoiceBandwidth_ID);
                                            indices.Add(outputCombination.Vocoder_ID);
                                        }
                                        indices.Add(inputCombination.BWE_ID);
                                        indices.Add(vv);
                                        indices.Add(module);
                                        indices.Add(param);

                                        SecondaryIndices secondaryIndices = new SecondaryIndices(indices.ToArray());
                                        
                                        Indices completeIndices = null;
                                        // The nine-value secondary index is merged with the
                                        // device-pair primary index into a full index. That index
                                        // is passed, with both devices' properties, to
                                        // GetDefaultDataAndSetDataV2 for this file.
                                        tblDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out completeIndices);
                                        GetDefaultDataAndSetDataV2(acdbFileManager, txDevProperties, rxDevProperties, null, tblDefinition.TableID, completeIndices);
                                    }
                                }
                            }

                        }
                    }
                }
            }


            // The table 13 record lists are extended only when newlyAddedModule is false. Removal,
            // by contrast, always patches them.
            if (!newlyAddedModule)
            {
                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    // Every table 13 entry of every file is scanned. Only entries whose
                    // second-to-last secondary index value equals 78425 are patched.
                    acdbFileManager.GetPrimeIndicesList(13u, out primaryIndicesList);

                    List<SecondaryIndices> secondaryIndicesList = null;

                    foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                    {

                        acdbFileManager.GetSecondaryIndicesList(13u, primaryIndices, out secondaryIndicesList);
                        foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                        {
                            if (secondaryIndices.IdxValueList[secondaryIndices.IdxValueList.Count - 2] == 78425)
                            {
                                byte[] payload = null;
                                // Entries whose read fails are left untouched. result.Code is
                                // replaced by the dynamic library call at the end.
                                result.Code = acdbFileManager.GetCalData(13u, primaryIndices, secondaryIndices, out payload);

                                if (result.Code == QSM_RESULT.SUCCESS)
                                {
                                    // The uint at byte offset 4 is raised by
                                    // ADIE_PROFILE_TABLE_ID_FAMILY_A and written back in place.
                                    // RemoveDataForCVDCombination lowers it by the same constant.
                                    // BitConverter uses the machine's byte order for both the read
                                    // and the write.
                                    uint tableId = BitConverter.ToUInt32(payload, 4);
                                    tableId += ADIE_PROFILE_TABLE_ID_FAMILY_A;
                                    Buffer.BlockCopy(BitConverter.GetBytes(tableId), 0, payload, 4, 4);

                                    // The uint at byte offset 60 is the record count. It goes up
                                    // by one because exactly one 32-byte record is appended below.
                                    uint numOfEntries = BitConverter.ToUInt32(payload, 60);
                                    numOfEntries++;
                                    Buffer.BlockCopy(BitConverter.GetBytes(numOfEntries), 0, payload, 60, 4);

                                    // The new buffer is the old payload, copied unchanged,
                                    // followed by 32 bytes. Eight fields are then written at 4
                                    // bytes each to fill them exactly.
                                    byte[] updatedPayload = new byte[payload.Length+32];
                                    Buffer.BlockCopy(payload, 0, updatedPayload, 0, payload.Length);

                                    int index = payload.Length;
                                    // The record layout is Network, Vocoder, Rx_operating_mode,
                                    // Tx_operating_mode, FeatureID, EnableID, Rx_voc_sr,
                                    // Tx_voc_sr. AreEqual reads back the first four fields in this
                                    // same order.
                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Network), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Vocoder), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Rx_operating_mode), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Tx_operating_mode), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.FeatureID), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.EnableID), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Rx_voc_sr), 0, updatedPayload, index, 4);
                                    index += 4;

                                    Buffer.BlockCopy(BitConverter.GetBytes(newCombination.Tx_voc_sr), 0, updatedPayload, index, 4);
                                    index += 4;

                                    // The longer payload replaces the entry under the same primary
                                    // and secondary indices.
                                    acdbFileManager.SetCalData(13u, primaryIndices, secondaryIndices, updatedPayload, false);

                                }

                            }
                        }
                    }
                }
            }



            // Both the input and output combinations are registered. Only the second call's result
            // is returned, so earlier codes in this method are not reported.
            result = m_definitionsManager.AddNewCombinationToDynamicLibrary(newCombination, inputCombination);
            result = m_definitionsManager.AddNewCombinationToDynamicLibrary(newCombination, outputCombination);

            return result;

        }

        /// <summary>
        /// Mirrors AddDataForNewCVDCombination. It deletes the entries built from the same
        /// nine-value keys, then drops the combination's 32-byte record from the table 13 record
        /// lists, then removes it from the dynamic library.
        /// </summary>
        public QSMResult RemoveDataForCVDCombination(CustomCVDCombination oldCombination)
        {

            QSMResult result = new QSMResult();

            TableDefinitions tableDefinitions = null;

            UsecaseCombination inputCombination, outputCombination;
            result = m_definitionsManager.ConvertCustomCVDToUIIndices(oldCombination, out inputCombination, out outputCombination);

            if (m_qwspFileManager.ACDBFileManagerList.Count > 0)
            {
                result.Code = m_definitionsManager.GetTableDefinitions(out tableDefinitions);

                GlobalPropertyInfo globalPropertyInfo = null;
                m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);
                uint tableId = 0;
                // The table choice must match the one made when the data was added, or the keys
                // built below will not line up.
                if (globalPropertyInfo.IsInstanceIDsupported())
                {
                    tableId = 46;
                }
                else
                {
                    tableId = 23;
                }

                VolumeLevels volumeLevels = globalPropertyInfo.GetVoiceVolumeLevels();

                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    acdbFileManager.GetPrimeIndicesList(tableId, out primaryIndicesList);

                    List<SecondaryIndices> secondaryIndicesList = null;

                    foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                    {
                        DeviceProperties txDevProperties = null;
                        acdbFileManager.GetDeviceInfo(primaryIndices.IdxValueList[0], ref txDevProperties);

                        DeviceProperties rxDevProperties = null;
                        m_qwspFileManager.GetDeviceInfo(primaryIndices.IdxValueList[1], out rxDevProperties);

                        VfsidDeviceConfigList vfsidList = txDevProperties.GetDeviceVfsidList();
                        VfsidDeviceConfigData currentVfsidDeviceConfigData = vfsidList.VfsidConfigList.Find(X => X.PairedDevice == rxDevProperties.DeviceId);

                        Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleVocTypeDictCur = null;
                        acdbFileManager.GetSecondaryIndicesList(tableId, primaryIndices, out secondaryIndicesList);
                        acdbFileManager.GetVocoderModuleMap(primaryIndices, ref moduleVocTypeDictCur);
                        // Entries are rebuilt from the current vocoder module map, VFSID list and
                        // volume levels. Keys exist to remove only if these still match what was
                        // used when the data was added.
                        foreach (uint module in moduleVocTypeDictCur.Keys)
                        {
                            List<uint> paramList = null;
                            result = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, module, out paramList, DefinitionsManager.ABDefinitionInputType.MODULE, false);

                            List<uint> voiceVolumeLevelList = new List<uint>();

                            if (moduleVocTypeDictCur[module].VocoderModuleType == VOCODER_MODULE_TYPE.NB)
                            {
                                voiceVolumeLevelList.Add(0xFFFFFFFF);
                            }
                            else if (moduleVocTypeDictCur[module].VocoderModuleType == VOCODER_MODULE_TYPE.WB)
                            {
                                for (uint i = 0; i < volumeLevels.VolumeLevel; i++)
                                {
                                    voiceVolumeLevelList.Add(i);
                                }
                            }
                            if (paramList == null)
                            {
                                continue;
                            }
                            foreach (uint param in paramList)
                            {
                                foreach (uint vfsid in currentVfsidDeviceConfigData.VfsIdList)
                                {
                                    foreach (uint vv in voiceVolumeLevelList)
                                    {
                                        List<uint> indices = new List<uint>();
                                        indices.Add(vfsid);
                                        indices.Add(inputCombination.NWID);
                                        indices.Add(inputCombination.VOC_CLASS_ID);
                                        if (moduleVocTypeDictCur[module].Direction == DIRECTION.TX)
                                        {
                                            indices.Add(inputCombination.VoiceBandwidth_ID);
                                            indices.Add(inputCombination.Vocoder_ID);
                                        }
                                        else
                                        {
                                            indices.Add(outputCombination.VoiceBandwidth_ID);
                                            indices.Add(outputCombination.Vocoder_ID);
                                        }
                                        indices.Add(inputCombination.BWE_ID);
                                        indices.Add(vv);
                                        indices.Add(module);
                                        indices.Add(param);

                                        SecondaryIndices secondaryIndices = new SecondaryIndices(indices.ToArray());

                                        // The full set of entries that the add path created for
                                        // this device pair and module is targeted by these keys.
                                        acdbFileManager.RemoveCalData(tableId, primaryIndices, secondaryIndices);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Unlike the add path, this table 13 pass runs unconditionally, and it runs even when
            // no file managers are loaded, in which case it loops over an empty list.
            foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
            {
                List<PrimaryIndices> primaryIndicesList = null;
                acdbFileManager.GetPrimeIndicesList(13u, out primaryIndicesList);

                List<SecondaryIndices> secondaryIndicesList = null;

                foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                {
                    acdbFileManager.GetSecondaryIndicesList(13u, primaryIndices, out secondaryIndicesList);
                    foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                    {
                        if (secondaryIndices.IdxValueList[secondaryIndices.IdxValueList.Count - 2] == 78425)
                        {
                            byte[] payload = null;
                            result.Code = acdbFileManager.GetCalData(13u, primaryIndices, secondaryIndices, out payload);

                            if (result.Code == QSM_RESULT.SUCCESS)
                            {
                                uint tableId = BitConverter.ToUInt32(payload, 4);
                                // Reverses the add path's change to the uint at offset 4 by
                                // subtracting ADIE_PROFILE_TABLE_ID_FAMILY_A.
                                tableId -= ADIE_PROFILE_TABLE_ID_FAMILY_A;
                                Buffer.BlockCopy(BitConverter.GetBytes(tableId), 0, payload, 4, 4);

                                // The count sits at offset 60, and the records start right after
                                // it at offset 64, each 32 bytes long.
                                int payloadIndex = 60;
                                uint numOfEntries = BitConverter.ToUInt32(payload, payloadIndex);
                                numOfEntries--;
                                Buffer.BlockCopy(BitConverter.GetBytes(numOfEntries), 0, payload, 60, 4);
                                payloadIndex += 4;

                                // The output buffer is one 32-byte record shorter than the input.
                                byte[] updatedPayload = new byte[payload.Length-32];

                                bool recordFound = false;

                                // The loop runs over the count as it was before the decrement. For
                                // example, with 3 records and a match on the second, payloadIndex
                                // is 96: bytes 0 to 95 are copied as they are, and everything from
                                // byte 128 onward moves down to byte 96.
                                for (int cnt = 0; cnt < (numOfEntries + 1); cnt++)
                                {
                                    byte[] recordData = new byte[32];
                                    Buffer.BlockCopy(payload, payloadIndex, recordData, 0, recordData.Length);

                                    // Records are matched only on their first four fields.
                                    // Feature, enable and sample-rate fields play no part in the
                                    // match.
                                    bool response = AreEqual(recordData, oldCombination);

                                    if (response)
                                    {
                                        recordFound = true;
                                        Buffer.BlockCopy(payload,0,updatedPayload,0,payloadIndex);
                                                                              
                                        Buffer.BlockCopy(payload, payloadIndex+recordData.Length, updatedPayload, payloadIndex, updatedPayload.Length - payloadIndex);
                                    }
                                    else
                                    {
                                        payloadIndex += recordData.Length;
                                    }
                                }
                                
                                // The payload is written back only when a record matched.
                                // Otherwise the header changes stay in the local buffer and the
                                // stored entry is unchanged.
                                if (recordFound)
                                {
                                    acdbFileManager.SetCalData(13u, primaryIndices, secondaryIndices, updatedPayload, false);
                                }

                            }

                        }
                    }
                }
            }


            // The dynamic library removal runs last, and its result is what the caller receives.
            result = m_definitionsManager.RemoveCombinationFromDynamicLibrary(oldCombination);

            return result;
        }

        /// <summary>
        /// Reads four uints at offsets 0, 4, 8 and 12, compares them in turn with Network, Vocoder,
        /// Rx_operating_mode and Tx_operating_mode, and returns false at the first mismatch. The
        /// record must therefore be at least 16 bytes long.
        /// </summary>
        private bool AreEqual(byte[] payload, CustomCVDCombination oldCombination)
        {
            int index = 0;
            uint network = BitConverter.ToUInt32(payload,index);
            index += 4;
            if (network != oldCombination.Network)
            {
                return false;
            }
            uint vocoder = BitConverter.ToUInt32(payload, index);
            index += 4;
            if (vocoder != oldCombination.Vocoder)
            {
                return false;
            }
            uint rxDir = BitConverter.ToUInt32(payload, index);
            index += 4;
            if (rxDir != oldCombination.Rx_operating_mode)
            {
                return false;
            }
            uint txDir = BitConverter.ToUInt32(payload, index);
            index += 4;
            if (txDir != oldCombination.Tx_operating_mode)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region OBVIRO Features Helper functions
        /// <summary>
        /// Fetches the vocoder library from the workspace and returns early if that fails.
        /// Otherwise the narrowband combination lists go to the static-table routine and the
        /// wideband lists to the dynamic-table routine.
        /// </summary>
        public QSMResult AddOBVIROFeatureCalibData()
        {
            QSMResult result = new QSMResult();
            VocoderLib vocLib = null;

            result = m_qwspFileManager.GetVocoderLibrary(out vocLib);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            List<List<uint>> rxNBComboList = null;
            List<List<uint>> rxWBComboList = null;
            List<List<uint>> txNBComboList = null;
            List<List<uint>> txWBComboList = null;
            // The out parameters come in the order RX narrowband, TX narrowband, RX wideband, TX
            // wideband, which differs from the order of the local declarations above.
            vocLib.GetOBVIROFeatureCombinations(out rxNBComboList, out txNBComboList, out rxWBComboList, out txWBComboList);


            result = AddStaticTblObviroFeaturesData(rxNBComboList, txNBComboList);
            // The static-table result is overwritten, so only the dynamic-table result is
            // returned.
            result = AddDynamicTblObviroFeaturesData(rxWBComboList, txWBComboList);

            return result;
        }

        #endregion
    }
}

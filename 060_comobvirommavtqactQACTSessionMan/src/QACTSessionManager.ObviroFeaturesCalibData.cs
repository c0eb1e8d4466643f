/*
 * Fills and prunes calibration entries in every ACDB file manager held by m_qwspFileManager, using
 * table definitions from m_definitionsManager to find each table's primary and secondary index
 * lists. The two private Add methods walk each primary index, which pairs a TX and an RX device.
 * They build secondary keys from vocoder module maps, parameter lists, and either VFSIDs with
 * volume values or TX/RX sample-rate pairs, then pass each merged index set to
 * GetDefaultDataAndSetDataV2. The public Remove methods scan secondary indices and call
 * RemoveCalData on matching rows, and two of them re-add each removed table-13 row under a
 * different module and parameter pair. The public Remove methods fetch table definitions before
 * any per-file work and skip that work when the fetch fails. GetIsCustomCVDEnableData reads a
 * single flag from the workspace's global properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel.Composition;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    #region QACTSessionManager implements IQACTSessionManager
    partial class QACTSessionManager: IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IACDBDataValidator,
                              IModuleDiscoveryDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor,
                              IDefinitionsProvider, IConversionWizardDataProcessor, IDeviceDesignerDataProcessor,
                              IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, 
                              IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor,
                              IDisposable
    {
        #region Private Member Functions

        #region QFEATURES

        /// <summary>
        /// Walks every primary index of the voice-features table in each ACDB file and, for each TX
        /// module that has a parameter list, writes one entry per parameter, RX VFSID, volume value
        /// and module-type row. Each row of the two lists must hold at least five values, which
        /// fill positions two to six of the nine-value secondary key. Example: 2 parameters, 3
        /// VFSIDs, a DYNAMIC module with 4 volume levels and 2 rows give 2×3×4×2 = 48 calls to
        /// GetDefaultDataAndSetDataV2.
        /// </summary>
        private QSMResult AddDynamicTblObviroFeaturesData(List<List<uint>> dynamicTableDynamicModuleList, List<List<uint>> dynamicTableVolumeModuleList)
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;

            // With no ACDB files the method returns the fresh QSMResult without fetching any
            // definitions.
            if (m_qwspFileManager.ACDBFileManagerList.Count > 0)
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                TableDefinition voiceFeaturesTableDef = null;
                GlobalPropertyInfo globalPropertyInfo = null;
                m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);

                // Workspaces that report instance-ID support use table 46 and others use table 23;
                // both get the same nine-value secondary key below.
                if (globalPropertyInfo.IsInstanceIDsupported())
                {
                    qsmRes.Code = tableDefns.GetTableDefinition(46, out voiceFeaturesTableDef);
                }
                else
                {
                    qsmRes.Code = tableDefns.GetTableDefinition(23, out voiceFeaturesTableDef);
                }

                // Read once per call; its VolumeLevel count bounds the volume values generated for
                // DYNAMIC modules.
                VolumeLevels volLevels = globalPropertyInfo.GetVoiceVolumeLevels();

                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    // Each primary index holds the TX device ID at position 0 and the RX device ID
                    // at position 1.
                    acdbFileManager.GetPrimeIndicesList(voiceFeaturesTableDef.TableID, out primaryIndicesList);

                    foreach (PrimaryIndices primeIdx in primaryIndicesList)
                    {
                        DeviceProperties txDevProperties = null;
                        // The TX device is resolved through this ACDB file manager, while the RX
                        // device is resolved through the workspace file manager.
                        acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[0], ref txDevProperties);
                        DeviceProperties rxDevProperties = null;
                        m_qwspFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], out rxDevProperties);

                        VfsidDeviceConfigList txVfsidConfigList = txDevProperties.GetDeviceVfsidList();
                        // Takes the first VFSID configuration on the TX device whose paired device
                        // is this RX device; its VfsIdList supplies the first value of every
                        // secondary key.
                        VfsidDeviceConfigData rxVfsidConfigData = txVfsidConfigList.VfsidConfigList.Find(
                                                                        delegate(VfsidDeviceConfigData X)
                                                                        {
                                                                            return (X.PairedDevice == rxDevProperties.DeviceId);
                                                                        }
                                                                  );

                        Dictionary<UInt32, ResourcesLibrary.VOCODER_MODULE_TYPE_DIRECTION> txModuleList = null;
                        List<SecondaryIndices> secondaryIndicesList = null;
                        acdbFileManager.GetSecondaryIndicesList(voiceFeaturesTableDef.TableID, primeIdx, out secondaryIndicesList);
                        // The map's keys are module IDs; each value's VocoderModuleType decides
                        // both the volume values and which module-type list is used.
                        acdbFileManager.GetVocoderModuleMap(primeIdx, ref txModuleList);

                        foreach (uint txModule in txModuleList.Keys)
                        {
                            List<List<uint>> moduleTypeList = null;
                            List<uint> txParamList = null;
                            // Each GetParamList call replaces qsmRes as a whole, so the method's
                            // result tracks the last module visited.
                            qsmRes = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, txModule, out txParamList,
                                                                       DefinitionsManager.ABDefinitionInputType.MODULE);

                            List<uint> volIdxValueList = new List<uint>();
                            // STATIC modules get the single volume value 0xFFFFFFFF and use the
                            // dynamic-module rows.
                            if (txModuleList[txModule].VocoderModuleType == VOCODER_MODULE_TYPE.STATIC)
                            {
                                volIdxValueList.Add(0xFFFFFFFF);
                                moduleTypeList = dynamicTableDynamicModuleList;
                            }
                            else if (txModuleList[txModule].VocoderModuleType == VOCODER_MODULE_TYPE.DYNAMIC)
                            {
                                // DYNAMIC modules use the volume-module rows with one value per
                                // level; VolumeLevel 4 gives 0, 1, 2, 3. A module of any other
                                // type leaves volIdxValueList empty, so the loops below write
                                // nothing for it even though moduleTypeList stays null.
                                moduleTypeList = dynamicTableVolumeModuleList;
                                for (uint volLevel = 0; volLevel < volLevels.VolumeLevel; volLevel++)
                                {
                                    volIdxValueList.Add(volLevel);
                                }
                            }

                            // Modules without a parameter list are skipped; the volume list built
                            // above is simply discarded for them.
                            if (txParamList == null)
                            {
                                continue;
                            }
                            foreach (uint txparam in txParamList)
                            {
                                foreach (uint rxVfsid in rxVfsidConfigData.VfsIdList)
                                {
                                    foreach (uint volLevel in volIdxValueList)
                                    {
                                        foreach (List<uint> moduleType in moduleTypeList)
                                        {
                                            // Secondary key order: RX VFSID, the five module-type
                                            // values, volume value, TX module, parameter. That
                                            // makes nine values in all.
                                            List<uint> tempSecondaryIdxList = new List<uint>();
                                            tempSecondaryIdxList.Add(rxVfsid);
                                            tempSecondaryIdxList.Add(moduleType[0]);
                                            tempSecondaryIdxList.Add(moduleType[1]);
                                            tempSecondaryIdxList.Add(moduleType[2]);
                                            tempSecondaryIdxList.Add(moduleType[3]);
                                            tempSecondaryIdxList.Add(moduleType[4]);
                                            tempSecondaryIdxList.Add(volLevel);
                                            tempSecondaryIdxList.Add(txModule);
                                            tempSecondaryIdxList.Add(txparam);
                                            SecondaryIndices secIndice = new SecondaryIndices(tempSecondaryIdxList.ToArray());

                                            Indices allIndices = null;
                                            // Combines the TX/RX primary pair with this key into
                                            // the full index set the table definition expects.
                                            voiceFeaturesTableDef.MergePrimaryAndSecondaryToIndices(primeIdx, secIndice, out allIndices);

                                            // The result of this call is not checked, so one
                                            // entry's outcome does not stop the loops.
                                            GetDefaultDataAndSetDataV2(acdbFileManager, txDevProperties, rxDevProperties,
                                                                       null, voiceFeaturesTableDef.TableID, allIndices);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            // Returns qsmRes as last assigned. That is the GetParamList result for the last module
            // visited, or else the table-lookup code, or else a new result when there are no ACDB
            // files.
            return qsmRes;
        }

        /// <summary>
        /// Same as AddDynamicTblObviroFeaturesData, but for static table 24, keyed by TX and RX
        /// sample rates instead of VFSID and volume. A device with two TX rates and three RX rates
        /// gives six entries for each parameter and module-type row.
        /// </summary>
        private QSMResult AddStaticTblObviroFeaturesData(List<List<uint>> staticTableStaticModuleList, List<List<uint>> staticTableDynamicModuleList)
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;

            // As in the dynamic variant, no ACDB files means no definitions fetch and a default
            // result.
            if (m_qwspFileManager.ACDBFileManagerList.Count > 0)
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                TableDefinition voiceFeaturesTableDef = null;

                // Table 24 is used whether or not instance IDs are supported, unlike the dynamic
                // variant's choice between 46 and 23.
                qsmRes.Code = tableDefns.GetTableDefinition(24, out voiceFeaturesTableDef);

                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                {
                    List<PrimaryIndices> primaryIndicesList = null;
                    acdbFileManager.GetPrimeIndicesList(voiceFeaturesTableDef.TableID, out primaryIndicesList);

                    foreach (PrimaryIndices primeIdx in primaryIndicesList)
                    {
                        DeviceProperties txDevProperties = null;
                        // Same device split as the dynamic variant: TX from the ACDB file manager,
                        // RX from the workspace file manager.
                        acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[0], ref txDevProperties);
                        DeviceProperties rxDevProperties = null;
                        m_qwspFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], out rxDevProperties);

                        // These rates form the first two secondary-key values; an empty list on
                        // either side means no entries for this primary index.
                        List<uint> tsampleRates = txDevProperties.GetSupportedSampleRates();
                        List<uint> rsampleRates = rxDevProperties.GetSupportedSampleRates();

                        Dictionary<UInt32, ResourcesLibrary.VOCODER_MODULE_TYPE_DIRECTION> txModuleList = null;
                        List<SecondaryIndices> secondaryIndicesList = null;
                        acdbFileManager.GetSecondaryIndicesList(voiceFeaturesTableDef.TableID, primeIdx, out secondaryIndicesList);
                        acdbFileManager.GetVocoderModuleMap(primeIdx, ref txModuleList);

                        foreach (uint txModule in txModuleList.Keys)
                        {
                            List<List<uint>> moduleTypeList = null;
                            // Only NEUTRAL modules use the static-module rows; every other type,
                            // including STATIC and DYNAMIC, uses the dynamic-module rows.
                            if (txModuleList[txModule].VocoderModuleType == VOCODER_MODULE_TYPE.NEUTRAL)
                            {
                                moduleTypeList = staticTableStaticModuleList;
                            }
                            else
                            {
                                moduleTypeList = staticTableDynamicModuleList;
                            }

                            List<uint> txParamList = null;
                            // As above, qsmRes is replaced per module, so its last value is what
                            // the method returns.
                            qsmRes = m_definitionsManager.GetParamList(DSP_TYPE.ADSP, txModule, out txParamList,
                                                                       DefinitionsManager.ABDefinitionInputType.MODULE);

                            // A module with no parameter list contributes no entries.
                            if (txParamList == null)
                            {
                                continue;
                            }
                            foreach (uint txparam in txParamList)
                            {
                                foreach (uint txSampleRate in tsampleRates)
                                {
                                    foreach (uint rxSampleRate in rsampleRates)
                                    {
                                        foreach (List<uint> moduleType in moduleTypeList)
                                        {
                                            // Secondary key order: TX rate, RX rate, the five
                                            // module-type values, TX module, parameter. There is
                                            // no volume value here.
                                            List<uint> tempSecondaryIdxList = new List<uint>();
                                            tempSecondaryIdxList.Add(txSampleRate);
                                            tempSecondaryIdxList.Add(rxSampleRate);
                                            tempSecondaryIdxList.Add(moduleType[0]);
                                            tempSecondaryIdxList.Add(moduleType[1]);
                                            tempSecondaryIdxList.Add(moduleType[2]);
                                            tempSecondaryIdxList.Add(moduleType[3]);
                                            tempSecondaryIdxList.Add(moduleType[4]);
                                            tempSecondaryIdxList.Add(txModule);
                                            tempSecondaryIdxList.Add(txparam);
                                            SecondaryIndices secIndice = new SecondaryIndices(tempSecondaryIdxList.ToArray());

                                            Indices allIndices = null;
                                            voiceFeaturesTableDef.MergePrimaryAndSecondaryToIndices(primeIdx, secIndice, out allIndices);

                                            // Called once per combination with the merged indices;
                                            // its result is not checked.
                                            GetDefaultDataAndSetDataV2(acdbFileManager, txDevProperties, rxDevProperties,
                                                                       null, voiceFeaturesTableDef.TableID, allIndices);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return qsmRes;
        }
        #endregion QFEATURES

        #region Custom Feature

        /// <summary>
        /// Moves table-13 entries from one module to another. Every secondary index whose
        /// second-to-last value is A_VOC_30K_CAL has its data removed. It is then re-created with
        /// its last two values replaced by V_VOC_30K_CAL and V_VOC_30K_CAL_PARAM, keeping the other
        /// key values and the data offset.
        /// </summary>
        public QSMResult RemoveBBWEConfigModule()
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;
            List<IACDBFileInfo> acdbInfoList = null;
            // Literal IDs compared with and written into the secondary key; the code treats the
            // last two key values as module and parameter.
            uint A_VOC_30K_CAL = 77989;
            uint V_VOC_30K_CAL = 78425;
            uint V_VOC_30K_CAL_PARAM = 78426;
            TableDefinition table13TableDef = null;

            // Needs a successful file-info fetch and at least one entry; otherwise it goes
            // straight to LogSuccess.
            qsmRes = m_qwspFileManager.GetACDBFilesInfo(out acdbInfoList);
            if ((qsmRes.Code == QSM_RESULT.SUCCESS) && (acdbInfoList.Count > 0))
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    // The table-13 definition is needed later to merge each rewritten secondary
                    // key with its primary index.
                    tableDefns.GetTableDefinition(13, out table13TableDef);
                    foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                    {
                        List<PrimaryIndices> primaryIndicesList = null;
                        acdbFileManager.GetPrimeIndicesList(13, out primaryIndicesList);

                        if (primaryIndicesList != null)
                        {
                            foreach (PrimaryIndices primeIdx in primaryIndicesList)
                            {
                                DeviceProperties txDevProperties = null;
                                DeviceProperties rxDevProperties = null;

                                acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[0], ref txDevProperties);
                                // The RX device is looked up in this ACDB file first; when that
                                // leaves it null, the workspace file manager is asked instead.
                                acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], ref rxDevProperties);

                                if (rxDevProperties == null)
                                {
                                    m_qwspFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], out rxDevProperties);
                                }

                                List<SecondaryIndices> secondaryIndicesList = null;
                                acdbFileManager.GetSecondaryIndicesList(13, primeIdx, out secondaryIndicesList);

                                if (secondaryIndicesList != null)
                                {
                                    foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                    {
                                        // Example: a key ending in 77989 followed by any parameter
                                        // matches; the re-added row ends in 78425, 78426.
                                        if (secIndex.IdxValueList[secIndex.IdxValueList.Count - 2] == A_VOC_30K_CAL)
                                        {
                                            // Remove Calibration
                                            qsmRes.Code = acdbFileManager.RemoveCalData(13, primeIdx, secIndex);

                                            // A failed removal ends the whole method at once with
                                            // ERROR_DATA_NOT_FOUND; rows already moved stay moved.
                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                qsmRes.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Failed to delete BBWE config module data");
                                                return qsmRes;
                                            }

                                            // The copy keeps every other key value, so only the
                                            // module and parameter positions change.
                                            uint[] IndexValueList = new uint[secIndex.IdxValueList.Count];
                                            secIndex.IdxValueList.CopyTo(IndexValueList, 0);
                                            IndexValueList[secIndex.IdxValueList.Count - 2] = V_VOC_30K_CAL;
                                            IndexValueList[secIndex.IdxValueList.Count - 1] = V_VOC_30K_CAL_PARAM;

                                            Indices indices = null;

                                            // The original DataOffset is carried over to the new
                                            // secondary index.
                                            SecondaryIndices newSecIndices = new SecondaryIndices(IndexValueList, secIndex.DataOffset);

                                            table13TableDef.MergePrimaryAndSecondaryToIndices(primeIdx, newSecIndices, out indices);

                                            // Writes the entry under the replacement module and
                                            // parameter; the result of this call is not checked.
                                            GetDefaultDataAndSetDataV2(acdbFileManager, txDevProperties, rxDevProperties,
                                                                       null, 13, indices);
                                        }

                                    }
                                }
                            }
                        }


                    }
                }
            }

            // Reached on every path that does not return early, including when there are no ACDB
            // files or the definitions fetch failed.
            qsmRes.LogSuccess();
            return qsmRes;
        }
        /// <summary>
        /// The reverse of RemoveBBWEConfigModule. Table-13 rows whose second-to-last key value is
        /// V_VOC_30K_CAL are removed and re-created with A_VOC_30K_CAL and A_VOC_30K_CAL_PARAM as
        /// their last two values. The device lookups, early error return and LogSuccess ending
        /// match that method.
        /// </summary>
        public QSMResult RemoveCustomBWEConfigModule()
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;
            List<IACDBFileInfo> acdbInfoList = null;
            uint A_VOC_30K_CAL = 77989;
            uint A_VOC_30K_CAL_PARAM = 77990;
            uint V_VOC_30K_CAL = 78425;
            TableDefinition table13TableDef = null;

            qsmRes = m_qwspFileManager.GetACDBFilesInfo(out acdbInfoList);
            if ((qsmRes.Code == QSM_RESULT.SUCCESS) && (acdbInfoList.Count > 0))
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    tableDefns.GetTableDefinition(13, out table13TableDef);
                    foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                    {
                        List<PrimaryIndices> primaryIndicesList = null;
                        acdbFileManager.GetPrimeIndicesList(13, out primaryIndicesList);

                        if (primaryIndicesList != null)
                        {
                            foreach (PrimaryIndices primeIdx in primaryIndicesList)
                            {
                                DeviceProperties txDevProperties = null;
                                DeviceProperties rxDevProperties = null;

                                acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[0], ref txDevProperties);
                                // RX lookup falls back to the workspace file manager when the ACDB
                                // file does not resolve the device.
                                acdbFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], ref rxDevProperties);

                                if (rxDevProperties == null)
                                {
                                    m_qwspFileManager.GetDeviceInfo(primeIdx.IdxValueList[1], out rxDevProperties);
                                }

                                List<SecondaryIndices> secondaryIndicesList = null;
                                acdbFileManager.GetSecondaryIndicesList(13, primeIdx, out secondaryIndicesList);

                                if (secondaryIndicesList != null)
                                {
                                    foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                    {
                                        // Example: a key ending in 78425 and any parameter is
                                        // re-added ending in 77989, 77990, whatever the original
                                        // parameter was.
                                        if (secIndex.IdxValueList[secIndex.IdxValueList.Count - 2] == V_VOC_30K_CAL)
                                        {
                                            // Remove Calibration
                                            qsmRes.Code = acdbFileManager.RemoveCalData(13, primeIdx, secIndex);

                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                // Same early return as the other method, with the
                                                // same log text.
                                                qsmRes.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Failed to delete BBWE config module data");
                                                return qsmRes;
                                            }

                                            uint[] IndexValueList = new uint[secIndex.IdxValueList.Count];
                                            secIndex.IdxValueList.CopyTo(IndexValueList, 0);
                                            IndexValueList[secIndex.IdxValueList.Count - 2] = A_VOC_30K_CAL;
                                            IndexValueList[secIndex.IdxValueList.Count - 1] = A_VOC_30K_CAL_PARAM;

                                            Indices indices = null;

                                            // DataOffset is preserved so the new key keeps the
                                            // removed row's offset.
                                            SecondaryIndices newSecIndices = new SecondaryIndices(IndexValueList, secIndex.DataOffset);

                                            table13TableDef.MergePrimaryAndSecondaryToIndices(primeIdx, newSecIndices, out indices);

                                            GetDefaultDataAndSetDataV2(acdbFileManager, txDevProperties, rxDevProperties,
                                                                       null, 13, indices);
                                        }

                                    }
                                }
                            }
                        }


                    }
                }
            }

            // As in RemoveBBWEConfigModule, success is logged whenever no removal failed, even if
            // nothing matched.
            qsmRes.LogSuccess();
            return qsmRes;
        }
        /// <summary>
        /// Removes rows from every table that defines both a BWE index and a VOICE_BANDWIDTH index.
        /// A row is removed when its voice-bandwidth value is in subMiVLSampleValueList or its BWE
        /// value is in primarySampleValueList.
        /// </summary>
        public QSMResult RemoveOBVIROFeaturesCalibData()
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;
            List<IACDBFileInfo> acdbInfoList = null;

            qsmRes = m_qwspFileManager.GetACDBFilesInfo(out acdbInfoList);
            if ((qsmRes.Code == QSM_RESULT.SUCCESS) && (acdbInfoList.Count > 0))
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    bool isFound = false;
                    int BWEIdx = 0;
                    int voiceBwIdx = 0;
                    // Example: a row with voice-bandwidth value 11 is removed whatever its BWE
                    // value; one with voice bandwidth 6 and BWE 3 is removed; one with 6 and 1 is
                    // kept.
                    List<uint> primarySampleValueList = new List<uint> { 2, 3, 4 };
                    List<uint> subMiVLSampleValueList = new List<uint> { 5, 11, 14, 17 };

                    foreach (TableDefinition tableDefn in tableDefns)
                    {
                        // Tables lacking either index are skipped. Both lookups write qsmRes.Code,
                        // so the returned code comes from the last lookup made on the last table.
                        qsmRes.Code = tableDefn.GetIndexSequence(TABLE_INDEX.BWE, out isFound, out BWEIdx);

                        if (qsmRes.Code == QSM_RESULT.SUCCESS)
                        {
                            qsmRes.Code = tableDefn.GetIndexSequence(TABLE_INDEX.VOICE_BANDWIDTH, out isFound, out voiceBwIdx);

                            if (qsmRes.Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                                {
                                    List<PrimaryIndices> primaryIndicesList = null;
                                    // Every ACDB file is scanned for each qualifying table; a null
                                    // primary or secondary list just skips that level.
                                    acdbFileManager.GetPrimeIndicesList(tableDefn.TableID, out primaryIndicesList);

                                    if (primaryIndicesList != null)
                                    {
                                        foreach (PrimaryIndices primeIdx in primaryIndicesList)
                                        {
                                            List<SecondaryIndices> secondaryIndicesList = null;
                                            acdbFileManager.GetSecondaryIndicesList(tableDefn.TableID, primeIdx, out secondaryIndicesList);

                                            if (secondaryIndicesList != null)
                                            {
                                                foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                                {
                                                    // The positions from GetIndexSequence index straight
                                                    // into the secondary key's value list. The
                                                    // voice-bandwidth test is made first, so a row
                                                    // matching both tests is removed only once.
                                                    if (subMiVLSampleValueList.Contains(secIndex.IdxValueList[voiceBwIdx]))
                                                    {
                                                        // RemoveCalData results are ignored here, so a
                                                        // failed removal neither stops the scan nor changes
                                                        // the returned code.
                                                        acdbFileManager.RemoveCalData(tableDefn.TableID, primeIdx, secIndex);
                                                    }
                                                    else if (primarySampleValueList.Contains(secIndex.IdxValueList[BWEIdx]))
                                                    {
                                                        acdbFileManager.RemoveCalData(tableDefn.TableID, primeIdx, secIndex);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The returned code can be a non-success index lookup from the last table even when
            // rows were removed from earlier tables.
            return qsmRes;
        }
        /// <summary>
        /// Removes, from every table that defines a BWE index, each row whose value at that index
        /// position is 78424.
        /// </summary>
        public QSMResult RemoveCustomFeatureCalibData()
        {
            QSMResult qsmRes = new QSMResult();
            TableDefinitions tableDefns = null;
            List<IACDBFileInfo> acdbInfoList = null;

            qsmRes = m_qwspFileManager.GetACDBFilesInfo(out acdbInfoList);
            if ((qsmRes.Code == QSM_RESULT.SUCCESS) && (acdbInfoList.Count > 0))
            {
                qsmRes.Code = m_definitionsManager.GetTableDefinitions(out tableDefns);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    bool isFound = false;
                    int BWEIdx = 0;

                    foreach (TableDefinition tableDefn in tableDefns)
                    {
                        // The lookup result goes into a local variable so a table without a BWE
                        // index does not overwrite the returned code; unlike
                        // RemoveOBVIROFeaturesCalibData, this method returns the code from the
                        // table-definition fetch.
                        QSM_RESULT indexResult = tableDefn.GetIndexSequence(TABLE_INDEX.BWE, out isFound, out BWEIdx);

                        if (indexResult == QSM_RESULT.SUCCESS)
                        {
                            // Only tables whose BWE lookup succeeded reach this loop; the rest are
                            // skipped.
                            foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerList)
                            {
                                List<PrimaryIndices> primaryIndicesList = null;
                                acdbFileManager.GetPrimeIndicesList(tableDefn.TableID, out primaryIndicesList);

                                if (primaryIndicesList != null)
                                {
                                    foreach (PrimaryIndices primeIdx in primaryIndicesList)
                                    {
                                        List<SecondaryIndices> secondaryIndicesList = null;
                                        acdbFileManager.GetSecondaryIndicesList(tableDefn.TableID, primeIdx, out secondaryIndicesList);

                                        if (secondaryIndicesList != null)
                                        {
                                            foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                            {
                                                // Rows with any other value at the BWE position are
                                                // kept. The removal result is not checked, so the
                                                // scan always runs to the end.
                                                if (secIndex.IdxValueList[BWEIdx] == 78424)
                                                {
                                                    acdbFileManager.RemoveCalData(tableDefn.TableID, primeIdx, secIndex);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns the table-definitions fetch result, or the GetACDBFilesInfo result when that
            // failed or found no files.
            return qsmRes;
        }

        /// <summary>
        /// Reports the IsEnabled flag of the workspace's custom CVD combinations list. A missing
        /// list or a failed global-info fetch leaves the out value false.
        /// </summary>
        public QSMResult GetIsCustomCVDEnableData(out bool isCustomCVDEnabled)
        {
            QSMResult qsmRes = new QSMResult();
            // Set before any call so the out parameter is defined even when GetGlobalInfo fails.
            isCustomCVDEnabled = false;
            GlobalPropertyInfo globalPropertyInfo = null;
            qsmRes = m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);
            if (qsmRes.Code == QSM_RESULT.SUCCESS)
            {
                CustomCVDCombinationsList customCombinationsList = globalPropertyInfo.GetCustomCVDConfigData();

                // A null combinations list is treated as disabled rather than as an error.
                if (customCombinationsList == null)
                {
                    isCustomCVDEnabled = false;
                }
                else
                {
                    isCustomCVDEnabled = customCombinationsList.IsEnabled;
                }
            }

            // Returns the GetGlobalInfo result; the flag reflects the stored setting only when
            // that code is SUCCESS.
            return qsmRes;
        }
        #endregion Custom Feature

        #endregion

    }
    #endregion //QACTSessionManager implements IQACTSessionManager
}

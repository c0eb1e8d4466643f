/*
 * Implements the WHS device designer side of the session manager, along with workspace validation
 * and a few workspace accessors. Device reads and edits go to one ACDB file manager, the one whose
 * file category is WHDB, which GetWHDBFileManager finds. Module associations are written through
 * the workspace file manager m_qwspFileManager as calibration rows in the device, device-pair and
 * global tables. Each of the three association setters reads the current module list, generates
 * and inserts index combinations for every newly requested module, then regenerates and removes
 * them for every dropped module. GetDeviceDesignerData reads these tables back through
 * GetModuleAssociationMaps and builds one designer data object per ACDB file. Module and table
 * definitions come from m_definitionsManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Principal;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Class to expose interfaces for handling metafile
    /// </summary>
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        /// <summary>
        /// Third workspace check. It passes when at least one file in the workspace has category
        /// GLOBAL or WHDB, so a WHDB file alone counts as the global file. An empty dictionary
        /// fails with GLOBAL_FILE_NOT_FOUND. The outcome is logged into the caller's result and
        /// also returned as an OpenFileResult.
        /// </summary>
        private OpenFileResult ValidateWorkspaceFileStage3(Dictionary<uint, IACDBFileInfo> qwspFileInfo, ref QSMResult result)
        {
            bool isGlobalFilePresent = false;

            // The loop does not stop at the first match. One hit is enough, and later entries
            // cannot clear the flag.
            foreach (KeyValuePair<uint, IACDBFileInfo> fileInfo in qwspFileInfo)
            {
                if (FILE_CATEGORY.GLOBAL == fileInfo.Value.FileType || FILE_CATEGORY.WHDB == fileInfo.Value.FileType)
                {
                    isGlobalFilePresent = true;
                }
            }


            if (!isGlobalFilePresent)
            {
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to find the Global File");
                return new OpenFileResult(OPEN_FILE_RESULT.GLOBAL_FILE_NOT_FOUND);
            }

            result.LogSuccess("Workspace validated - 3");
            return new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
        }

        /// <summary>
        /// Disposing hands off entirely to CloseFile(true); no other cleanup happens here.
        /// </summary>
        public void Dispose()
        {
            CloseFile(true);
        }

        public QSMResult GetACDBFileManagers(out List<IACDBFileManager> acdbFileManagerList)
        {

            // Code is set to SUCCESS only when a workspace is loaded. Otherwise it keeps whatever
            // the QSMResult constructor gives it.
            QSMResult result = new QSMResult();
            if (m_qwspFileManager != null)
            {
                acdbFileManagerList = m_qwspFileManager.ACDBFileManagerList;
                result.Code = QSM_RESULT.SUCCESS;
            }
            else
            {
                // When no workspace is loaded the caller gets a new empty list rather than null,
                // so it can always enumerate the output.
                acdbFileManagerList = new List<IACDBFileManager>();
            }
            return result;
        }

        /// <summary>
        /// Both path accessors dereference m_qwspFileManager without a check, so they need a loaded
        /// workspace. Calling them without one throws NullReferenceException.
        /// </summary>
        public void setWorkspaceFilePath(string outputFile)
        {
            m_qwspFileManager.FilePath = outputFile;
        }

        public void GetWorkspaceFilePath(out string outputFile)
        {
            outputFile = m_qwspFileManager.FilePath;
        }

        /// <summary>
        /// Returns false when no workspace is loaded. Otherwise it reports the workspace manager's
        /// IsAMDBFile flag.
        /// </summary>
        public bool IsOnlyAMDBFileLoaded()
        {
            return m_qwspFileManager != null && m_qwspFileManager.IsAMDBFile;
        }

        #region IWHSDeviceDesignerDataProcessor Interface

        /// <summary>
        /// Returns the session manager itself. The designer methods below are explicit interface
        /// implementations, so callers can reach them only through this interface-typed reference.
        /// </summary>
        public IWHSDeviceDesignerDataProcessor WHSDeviceDesignerDataProcessor
        {
            get { return this; }
        }

        #region Get Operations

        bool IWHSDeviceDesignerDataProcessor.IsWHSDeviceDesignerSupported()
        {
            // Support depends only on whether WHS definitions have been imported into the
            // definitions manager, not on whether a WHDB file is open.
            return m_definitionsManager.AreWHSDefinitionsImported();
        }

        QSMResult IWHSDeviceDesignerDataProcessor.GetDeviceProperties(uint deviceId, out DeviceProperties deviceProperties)
        {
            // Without a WHDB file manager there is nowhere to read devices from, so the call fails
            // at once with a null output.
            IACDBFileManager acdbFileManager = GetWHDBFileManager();

            if (acdbFileManager == null)
            {
                deviceProperties = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to find a ACDB File with File Category = " + FILE_CATEGORY.WHDB);
            }

            // The output is cleared before the ref call so that success can be judged by whether
            // GetDeviceInfo filled it in. No return value from that call is used.
            deviceProperties = null;
            acdbFileManager.GetDeviceInfo(deviceId, ref deviceProperties);

            if (deviceProperties != null)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Device Retrieved Successfully");
            }

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Get Device from Meta File");
        }

        QSMResult IWHSDeviceDesignerDataProcessor.GetDeviceDesignerData(out IDictionary<IACDBFileInfo, WHSDeviceDesignerData> allDeviceDesignerData)
        {
            // Builds one WHSDeviceDesignerData per ACDB file info listed by the workspace, keyed
            // by that file info. If the version, the module definitions or the file list cannot be
            // read, the output stays null. Once the dictionary exists, a later failure returns
            // early with only the entries built so far.
            QSMResult retVal = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
            allDeviceDesignerData = null;

            // The designer version is fetched first and passed unchanged into every per-file data
            // object.
            int dependentDefsVersion = 0;
            retVal = this.GetDeviceDesignerVersion(out dependentDefsVersion);
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            // All WHS module definitions are read once and shared by every file's data object.
            IList<IModuleDefinition> allWHSModules;
            retVal = m_definitionsManager.GetAllWHSModuleDefinitions(out allWHSModules);
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

             // This is the full list returned by GetACDBFilesInfo. This method applies no category
             // filter of its own.
             List<IACDBFileInfo> whdbFilesInfo;
             retVal = m_qwspFileManager.GetACDBFilesInfo(out whdbFilesInfo);
             if (retVal.Code != QSM_RESULT.SUCCESS)
             {
                 return retVal;
             }

            allDeviceDesignerData = new Dictionary<IACDBFileInfo, WHSDeviceDesignerData>();

            foreach (IACDBFileInfo whdbInfo in whdbFilesInfo)
            {

                // A file info that has already been added is skipped, so duplicates in the list
                // give one entry. Key equality is whatever Equals gives for IACDBFileInfo.
                if (allDeviceDesignerData.ContainsKey(whdbInfo))
                {

                    continue;
                }
                List<DeviceProperties> allDevicesOnachdbFile;
                // Devices are read per file through a QSMFileTypeInfo wrapper built from the same
                // file info that the association maps use below, so devices and modules come from
                // the same file.
                retVal = m_qwspFileManager.GetAllDeviceInfo(new QSMFileTypeInfo(whdbInfo), out allDevicesOnachdbFile);

                if (retVal.Code != QSM_RESULT.SUCCESS)
                {
                    return retVal;
                }

                IDictionary<uint, IList<uint>> deviceIdToModulesAssociatedMap;
                IDictionary<DevicePairInfo, IList<uint>> devicePairInfoToModulesAssociatedMap;
                IList<uint> modulesPresentInGlobalTable;

                retVal = this.GetModuleAssociationMaps(whdbInfo, out deviceIdToModulesAssociatedMap, out devicePairInfoToModulesAssociatedMap, out modulesPresentInGlobalTable);

                if (retVal.Code != QSM_RESULT.SUCCESS)
                {
                    return retVal;
                }

                // Every file gets the same version, definitions manager and full WHS module list.
                // Only the device list and the three association maps differ between files.
                WHSDeviceDesignerData deviceDesignerDataForThisACDBFile = new WHSDeviceDesignerData(dependentDefsVersion, whdbInfo, m_definitionsManager, allWHSModules, allDevicesOnachdbFile, deviceIdToModulesAssociatedMap, devicePairInfoToModulesAssociatedMap, modulesPresentInGlobalTable);
                allDeviceDesignerData.Add(whdbInfo, deviceDesignerDataForThisACDBFile);
            }

            // On the success path this is the result from the last file's association maps. If the
            // file list was empty, it is the GetACDBFilesInfo result, and the dictionary returned
            // is empty.
            return retVal;
        }

        #endregion

        #region Add\Delete\Edit operations

        QSMResult IWHSDeviceDesignerDataProcessor.AddDeviceProperties(DeviceProperties newDeviceProperties)
        {
            // Devices are added directly through the WHDB file manager, not through
            // m_qwspFileManager.
            IACDBFileManager acdbFileManager = GetWHDBFileManager();

            if (acdbFileManager == null)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to find a ACDB File with File Category = " + FILE_CATEGORY.WHDB);
            }

            // Any non-SUCCESS code from the file manager is reported as ERROR_UNKNOWN, so the
            // specific cause is not passed on.
            if (acdbFileManager.AddDeviceProperties(newDeviceProperties) == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Device Added Successfully");
            }

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Add Device to Meta File");
        }

        QSMResult IWHSDeviceDesignerDataProcessor.DeleteDeviceProperties(uint deviceId)
        {
            IACDBFileManager acdbFileManager = GetWHDBFileManager();

            if (acdbFileManager == null)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to find a ACDB File with File Category = " + FILE_CATEGORY.WHDB);
            }

            // Only the device id is passed. Association rows written by the setters below are left
            // as they are by this method.
            if (acdbFileManager.RemoveAllDeviceProperties(deviceId) == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Device Deletec Successfully");
            }

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Deleted Device from Meta File");
        }

        QSMResult IWHSDeviceDesignerDataProcessor.EditDeviceProperties(DeviceProperties editedDeviceProperties)
        {
            // The device id comes from the edited object, so this path cannot change an id;
            // EditDeviceId is the path for that.
            uint deviceId = editedDeviceProperties.DeviceId;

            IACDBFileManager acdbFileManager = GetWHDBFileManager();

            if (acdbFileManager == null)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to find a ACDB File with File Category = " + FILE_CATEGORY.WHDB);
            }

            // Editing is remove-then-add. If the add fails, the old properties are already
            // removed, and the returned message says so.
            if (acdbFileManager.RemoveAllDeviceProperties(deviceId) == QSM_RESULT.SUCCESS)
            {
                if (acdbFileManager.AddDeviceProperties(editedDeviceProperties) == QSM_RESULT.SUCCESS)
                {
                    return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Device Edited Successfully");
                }

                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Device Properties Deleted but unable to Add Device to Meta File");
            }

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Deleted Device from Meta File");
        }

        /// <summary>
        /// Changes the device id in the WHS database file, where the WHS devices are kept.
        /// </summary>
        QSMResult IWHSDeviceDesignerDataProcessor.EditDeviceId(uint oldDeviceId, uint newDeviceId)
        {
            IACDBFileManager acdbFileManager = GetWHDBFileManager();

            if (acdbFileManager == null)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to find a ACDB File with File Category = " + FILE_CATEGORY.WHDB);
            }

            // Unlike the other edit paths, the file manager's own result code is kept in the error
            // result, so callers can tell failure causes apart.
            QSM_RESULT result = acdbFileManager.EditDeviceID(oldDeviceId, newDeviceId);
            if (result == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Device Id Edited Successfully");
            }

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, result, "Unable to edit the Device Id in Meta File");
        }

        QSMResult IWHSDeviceDesignerDataProcessor.SetDeviceModuleAssocationInfo(uint deviceId, IList<uint> associatedModuleIdsList)
        {
            IList<uint> existingModuleIdList;

            // Works as a diff between the requested list and the modules currently linked to the
            // device in device-based tables. Example: existing {1, 2} and requested {2, 3} means
            // rows are generated and set for module 3, then generated and removed for module 1,
            // and module 2 is left alone. A module repeated in the requested list is processed
            // once per occurrence.
            QSMResult retVal = this.GetDeviceModuleAssociatedMap(deviceId, out existingModuleIdList);

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            foreach (uint moduleId in associatedModuleIdsList)
            {
                if (!existingModuleIdList.Contains(moduleId))
                {
                    IModuleDefinition module;
                    // A module id without a WHS definition ends the whole call with that result.
                    // Rows already written for earlier modules stay in place; nothing is rolled
                    // back.
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsForAModuleAndDevice;

                        // Rows are built from the device id and the module definition. Each
                        // combination pairs an index key with the byte data stored under it.
                        GenerateCombinationUtility.GenerateCombinationsForDevProcTable(deviceId, module, out combinationsForAModuleAndDevice);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModuleAndDevice in combinationsForAModuleAndDevice)
                        {
                            QSMResult qsmResult = m_qwspFileManager.SetCalData(ResourcesLibrary.ACDBCalTableIds.DEVPROC_TBL_ID, combinationForAModuleAndDevice.Key, combinationForAModuleAndDevice.Value, true);

                            // A failed row write is logged and kept in retVal, but the loop goes
                            // on. Other rows are still applied, and the call returns the last
                            // failure.
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Add Combination to DevProc Table for Indices = " + combinationForAModuleAndDevice.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }

            // Removals run only after all additions. For each dropped module the combinations are
            // regenerated, so the keys to remove are built the same way the add path builds them.
            foreach (uint moduleId in existingModuleIdList)
            {
                if (!associatedModuleIdsList.Contains(moduleId))
                {
                    IModuleDefinition module;
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        // As on the add path, a missing definition returns at once and keeps the
                        // changes made so far.
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsForAModuleAndDevice;

                        GenerateCombinationUtility.GenerateCombinationsForDevProcTable(deviceId, module, out combinationsForAModuleAndDevice);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModuleAndDevice in combinationsForAModuleAndDevice)
                        {
                            // Only the key is needed for removal; the generated byte data is
                            // ignored on this path.
                            QSMResult qsmResult = m_qwspFileManager.RemoveCalData(ResourcesLibrary.ACDBCalTableIds.DEVPROC_TBL_ID, combinationForAModuleAndDevice.Key);

                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Delete Combination to DevProc Table for Indices = " + combinationForAModuleAndDevice.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        QSMResult IWHSDeviceDesignerDataProcessor.SetDevicePairModuleAssocationInfo(uint txDeviceId, uint rxDeviceId, IList<uint> associatedModuleIdsList)
        {
            IList<uint> existingModuleIdList;

            // Same diff scheme as the single-device setter, applied to the device-pair table. Rows
            // are generated from txDeviceId and rxDeviceId in that order.
            QSMResult retVal = this.GetDevicePairModuleAssociatedMap(txDeviceId, rxDeviceId, out existingModuleIdList);

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            foreach (uint moduleId in associatedModuleIdsList)
            {
                if (!existingModuleIdList.Contains(moduleId))
                {
                    IModuleDefinition module;
                    // A missing definition returns at once, and rows already written stay in the
                    // table.
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsForAModuleAndDevicePair;

                        GenerateCombinationUtility.GenerateCombinationsForDevPairProcTable(txDeviceId, rxDeviceId, module, out combinationsForAModuleAndDevicePair);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModuleAndDevice in combinationsForAModuleAndDevicePair)
                        {
                            QSMResult qsmResult = m_qwspFileManager.SetCalData(ResourcesLibrary.ACDBCalTableIds.DEVPAIRPROC_TBL_ID, combinationForAModuleAndDevice.Key, combinationForAModuleAndDevice.Value, true);

                            // Failures are logged and carried in retVal while the loop continues
                            // with the remaining combinations.
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Add Combination to DevProc Table for Indices = " + combinationForAModuleAndDevice.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }

            // Modules dropped from the pair are removed after all additions, using regenerated
            // keys for the same tx and rx ids.
            foreach (uint moduleId in existingModuleIdList)
            {
                if (!associatedModuleIdsList.Contains(moduleId))
                {
                    IModuleDefinition module;
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsForAModuleAndDevice;

                        GenerateCombinationUtility.GenerateCombinationsForDevPairProcTable(txDeviceId, rxDeviceId, module, out combinationsForAModuleAndDevice);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModuleAndDevice in combinationsForAModuleAndDevice)
                        {
                            QSMResult qsmResult = m_qwspFileManager.RemoveCalData(ResourcesLibrary.ACDBCalTableIds.DEVPAIRPROC_TBL_ID, combinationForAModuleAndDevice.Key);

                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Delete Combination to DevProc Table for Indices = " + combinationForAModuleAndDevice.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }

            // Returns SUCCESS from the initial read unless a row write or a removal failed along
            // the way.
            return retVal;
        }

        QSMResult IWHSDeviceDesignerDataProcessor.SetModulesPresentInGlobalTable(IList<uint> moduleIdsPresentInGlobalTable)
        {
           
            IList<uint> existingModuleIdList;

            // Same diff scheme for the global table, which has no device index, so combinations
            // depend only on the module definition. Example: existing {4} and requested {} removes
            // every generated global row for module 4.
            QSMResult retVal = this.GetModulesListPresentinGlobalTable(out existingModuleIdList);

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            foreach (uint moduleId in moduleIdsPresentInGlobalTable)
            {
                if (!existingModuleIdList.Contains(moduleId))
                {
                    IModuleDefinition module;
                    // A missing definition stops the call and leaves earlier global rows in place.
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsListForAModule;

                        GenerateCombinationUtility.GenerateCobinationForGlobalTable(module, out combinationsListForAModule);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModule in combinationsListForAModule)
                        {
                            QSMResult qsmResult = m_qwspFileManager.SetCalData(ResourcesLibrary.ACDBCalTableIds.GLOBAL_TBL_ID, combinationForAModule.Key, combinationForAModule.Value, true);

                            // A failed write is logged and remembered, and the loop goes on with
                            // the next combination.
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Add Combination to DevProc Table for Indices = " + combinationForAModule.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }

            // Modules no longer requested have their regenerated global keys removed after all
            // additions.
            foreach (uint moduleId in existingModuleIdList)
            {
                if (!moduleIdsPresentInGlobalTable.Contains(moduleId))
                {
                    IModuleDefinition module;
                    QSMResult defResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out module, false);

                    if (defResult.Code != QSM_RESULT.SUCCESS)
                    {
                        return defResult;
                    }

                    {
                        List<KeyValuePair<Indices, byte[]>> combinationsListForAModule;

                        GenerateCombinationUtility.GenerateCobinationForGlobalTable(module, out combinationsListForAModule);

                        foreach (KeyValuePair<Indices, byte[]> combinationForAModule in combinationsListForAModule)
                        {
                            QSMResult qsmResult = m_qwspFileManager.RemoveCalData(ResourcesLibrary.ACDBCalTableIds.GLOBAL_TBL_ID, combinationForAModule.Key);

                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("WHSDeviceDesignerDataProcessor: Unable to Delete Combination to DevProc Table for Indices = " + combinationForAModule.Key.ToString(), QSM_RESULT.ERROR_UNKNOWN);
                                retVal = qsmResult;
                            }
                        }
                    }
                }
            }
            // The result is SUCCESS unless some global row write or removal failed, in which case
            // it is the last such failure.
            return retVal;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first manager with category WHDB in the enumeration order of
        /// ACDBFileManagerMap, or null if there is none, so further WHDB managers are never
        /// reached. Requires m_qwspFileManager to be set.
        /// </summary>
        private IACDBFileManager GetWHDBFileManager()
        {
            foreach (IACDBFileManager acdbFileManager in m_qwspFileManager.ACDBFileManagerMap.Values)
            {
                if (acdbFileManager.FileInfo.FileType == FILE_CATEGORY.WHDB)
                {
                    return acdbFileManager;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans every device-based, device-pair-based and global-based table and builds three maps
        /// from the index values found there: device to modules, device pair to modules, and
        /// modules present in the global table. The rows are those of the given file, found by its
        /// type and device category as for its device list. A table whose primary or secondary index list
        /// cannot be read, or whose indices cannot be merged, is skipped without error. The method
        /// then still reports success, so the maps may be incomplete.
        /// </summary>
        private QSMResult GetModuleAssociationMaps(IACDBFileInfo acdbFileInfo, out IDictionary<uint, IList<uint>> deviceIdToModulesAssociatedMap, out IDictionary<DevicePairInfo, IList<uint>> devicePairInfoToModulesAssociatedMap, out IList<uint> modulesPresentInGlobalTable)
        {
            // Without table definitions nothing can be scanned, so all three outputs are set to
            // null and an error is returned.
            TableDefinitions tableDefinitions;
            if(m_definitionsManager.GetTableDefinitions(out tableDefinitions) != QSM_RESULT.SUCCESS)
            {
                deviceIdToModulesAssociatedMap = null;
                devicePairInfoToModulesAssociatedMap = null;
                modulesPresentInGlobalTable = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, "Unable to get the List of Table Definitions");
            }

            // The maps are created empty before the scan, so a file with no matching rows yields
            // empty maps and success.
            deviceIdToModulesAssociatedMap = new Dictionary<uint, IList<uint>>();
            devicePairInfoToModulesAssociatedMap = new Dictionary<DevicePairInfo, IList<uint>>();
            modulesPresentInGlobalTable = new List<uint>();

            foreach (TableDefinition tableDefinition in tableDefinitions)
            {
                // Only device, device-pair and global tables are scanned for module associations;
                // every other table type is ignored.
                if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED || tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED || tableDefinition.Type == TABLE_TYPE.GLOBAL_BASED)
                {
                    QSMResult qsmResult = new QSMResult();
                    // Primary indices are read for this specific file, while secondary indices are
                    // read by table and primary indices only.
                    List<PrimaryIndices> primaryIndicesList = m_qwspFileManager.GetPrimaryIndicesList(new QSMFileTypeInfo(acdbFileInfo), tableDefinition.TableID, ref qsmResult);

                    if (qsmResult.Code == QSM_RESULT.SUCCESS)
                    {
                        foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                        {
                            QSMResult qsmResult2 = new QSMResult();
                            List<SecondaryIndices> secondaryIndicesList = m_qwspFileManager.GetSecondaryIndicesList(tableDefinition.TableID, primaryIndices, ref qsmResult2);

                            if (qsmResult2.Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                                {
                                    Indices allIndicesSeq;
                                    // The primary and secondary parts are merged into one index
                                    // set, so DEVICE, DEVICE_TX, DEVICE_RX and MODULE can be
                                    // looked up by kind, whichever part holds them.
                                    if (tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out allIndicesSeq) == QSM_RESULT.SUCCESS)
                                    {
                                        if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED)
                                        {
                                            uint deviceId;
                                            uint moduleId;
                                            // A row that lacks either index is skipped. Example:
                                            // rows (DEVICE 5, MODULE 10), (DEVICE 5, MODULE 10)
                                            // and (DEVICE 5, MODULE 11) give 5 -> [10, 11], since
                                            // the repeated row adds nothing.
                                            if (allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.DEVICE, out deviceId)
                                                &&
                                                allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out moduleId)
                                                )
                                            {
                                                IList<uint> associatedModulesList;

                                                if (!deviceIdToModulesAssociatedMap.ContainsKey(deviceId))
                                                {
                                                    associatedModulesList = new List<uint>() { moduleId };
                                                    deviceIdToModulesAssociatedMap.Add(deviceId, associatedModulesList);
                                                }
                                                else
                                                {
                                                    associatedModulesList = deviceIdToModulesAssociatedMap[deviceId];

                                                    if (!associatedModulesList.Contains(moduleId))
                                                    {
                                                        associatedModulesList.Add(moduleId);
                                                    }
                                                }
                                            }
                                        }
                                        else if (tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                                        {
                                            uint deviceIdRx;
                                            uint deviceIdTx;
                                            uint moduleId;
                                            // All three indices must be present, otherwise the row
                                            // is skipped.
                                            if (allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.DEVICE_TX, out deviceIdTx)
                                                &&
                                                allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.DEVICE_RX, out deviceIdRx)
                                                &&
                                                allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out moduleId)
                                                )
                                            {
                                                // A new DevicePairInfo is built for each row, so
                                                // grouping relies on DevicePairInfo equality. The tx
                                                // id comes first, as it does in the pair setter.
                                                DevicePairInfo devicePairInfo = new DevicePairInfo(deviceIdTx, deviceIdRx);

                                                IList<uint> associatedModulesList;
                                                if (!devicePairInfoToModulesAssociatedMap.ContainsKey(devicePairInfo))
                                                {
                                                    associatedModulesList = new List<uint>() { moduleId };
                                                    devicePairInfoToModulesAssociatedMap.Add(devicePairInfo, associatedModulesList);
                                                }
                                                else
                                                {
                                                    associatedModulesList = devicePairInfoToModulesAssociatedMap[devicePairInfo];
                                                    if (!associatedModulesList.Contains(moduleId))
                                                    {
                                                        associatedModulesList.Add(moduleId);
                                                    }
                                                }
                                            }
                                        }
                                        else if (tableDefinition.Type == TABLE_TYPE.GLOBAL_BASED)
                                        {
                                            uint moduleId;
                                            if (allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out moduleId)
                                                )
                                            {
                                                // A linear Contains check keeps the global module
                                                // list free of duplicates.
                                                if (!modulesPresentInGlobalTable.Contains(moduleId))
                                                {
                                                    modulesPresentInGlobalTable.Add(moduleId);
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

            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Module Association Maps are successfully Constructed");
        }

        private QSMResult GetDeviceModuleAssociatedMap(uint deviceId, out IList<uint> associatedModuleIdsList)
        {
            // Collects the distinct module ids linked to one device across DEVICE_BASED tables
            // only. If the device appears in no row, the result is an empty list with SUCCESS.
            // Unlike GetModuleAssociationMaps, it reads primary indices without naming a file.
            TableDefinitions tableDefinitions;
            if (m_definitionsManager.GetTableDefinitions(out tableDefinitions) != QSM_RESULT.SUCCESS)
            {
                associatedModuleIdsList = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, "Unable to get the List of Table Definitions");
            }

            associatedModuleIdsList = new List<uint>();

            foreach (TableDefinition tableDefinition in tableDefinitions)
            {
                if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED)
                {
                    bool deviceIndicesPresent;
                    int deviceIndexSequence;
                    // When DEVICE is one of the table's primary indices, deviceIndexSequence is
                    // used as its position in each primary value list. This lets rows for other
                    // devices be skipped before their secondary indices are read.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.DEVICE, out deviceIndicesPresent, out deviceIndexSequence);

                    QSMResult qsmResult = new QSMResult();
                    List<PrimaryIndices> primaryIndicesList = m_qwspFileManager.GetPrimaryIndicesList(tableDefinition.TableID, ref qsmResult);

                    if (qsmResult.Code == QSM_RESULT.SUCCESS)
                    {
                        foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                        {
                            // Example: with deviceIndexSequence 0, primary values [7, 3] and
                            // deviceId 5, the row is skipped. If DEVICE is not a primary index,
                            // nothing is skipped here and the check happens after merging.
                            if (deviceIndicesPresent && primaryIndices.IdxValueList[deviceIndexSequence] != deviceId)
                            {
                                continue;
                            }

                            QSMResult qsmResult2 = new QSMResult();
                            List<SecondaryIndices> secondaryIndicesList = m_qwspFileManager.GetSecondaryIndicesList(tableDefinition.TableID, primaryIndices, ref qsmResult2);

                            if (qsmResult2.Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                                {
                                    Indices allIndicesSeq;
                                    if (tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out allIndicesSeq) == QSM_RESULT.SUCCESS)
                                    {

                                        uint deviceIdTemp;
                                        uint moduleId;
                                        // The device comparison is repeated after merging because
                                        // the early filter above applies only when DEVICE is a
                                        // primary index.
                                        if (allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.DEVICE, out deviceIdTemp)
                                            &&
                                            allIndicesSeq.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out moduleId)
                                            &&
                                            deviceIdTemp == deviceId
                                            && !associatedModuleIdsList.Contains(moduleId)
                                            )
                                        {
                                            associatedModuleIdsList.Add(moduleId);
                                        }


                                    }
                                }
                            }
                        }
                    }


                }
            }
            // Success is reported even when some tables or rows could not be read or merged, so
            // the list may be incomplete.
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Module Association Maps are successfully Constructed");
        }
        #endregion
        #endregion
    }
}

/*
 * Rewrites the calibration rows of one module in the ACDB file managers when its module definition
 * is replaced. OverWriteCalDataFromPrimaryIdx removes every row carrying the module's id under
 * each primary index, then writes default payloads for the module's INIT and VARY_INIT params.
 * UpdateCalDataFromPrimaryIdx applies a param diff instead: it adds defaults for new params,
 * removes rows of params not found, and hands changed params to UpdateParamData. Both read the
 * table definition, walk each manager's primary indices, fetch device info for device-based
 * tables, and merge primary with secondary indices to find the module's rows.
 * GetDefaultDataForModule supplies each default payload, from cached feature-plugin delegates or
 * from the param definition itself.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

using obviro.mm.avt.UtilityLib.DefaultDataNS;

using ParamDescriptionType = obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDescription;
using ParamDefinitionType = obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition;
using ModuleDescriptionType = obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDescription;
using ModuleDefinitionType = obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition;
using obviro.mm.avt.FeaturePluginHost;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    partial class QACTSessionManager : IACDBDataValidator
    {
        #region Private Methods

        /// <summary>
        /// Overwrites cal data from primary idx.
        /// </summary>
        /// <param name="tableID">The table ID.</param>
        /// <param name="area">The area.</param>
        /// <param name="primaryIndicesMap"> Dictionary containing ACDBFileManagers and corresponding list of PrimaryIndices </param>
        /// <param name="tobeUpdatedModule">The tobe updated module.</param>
        private QSMResult OverWriteCalDataFromPrimaryIdx(uint tableID, AREA area, Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap, ModuleDefinitionType tobeUpdatedModule)
        {
            // Stays unset until the end, unless a failing remove or set logs an error and returns
            // it early.
            QSMResult result = new QSMResult();

            TableDefinition tableDefinition;
            // The table definition supplies the table type and the merge of primary and secondary
            // indices that both loops below rely on.
            GetTableDefinition(tableID, out tableDefinition);

            foreach (var mgr in primaryIndicesMap.Keys)
            {
                // Every remove and set for these primary indices goes through this same manager.
                List<PrimaryIndices> primaryIndicesList = primaryIndicesMap[mgr];

                foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                {
                    //get _DeviceInfo
                    DeviceProperties deviceProperties = null;

                    // Only device-based and device-pair tables fetch device info, using the first
                    // primary index value; for other tables deviceProperties stays null and is
                    // passed on as null to GetDefaultDataForModule.
                    if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED || tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        mgr.GetDeviceInfo(primaryIndices.IdxValueList[0], ref deviceProperties);
                    }

                    List<SecondaryIndices> secondaryIndicesList;

                    // Both passes below walk this same secondary list, first to remove rows and
                    // then to rebuild their index combinations for the defaults.
                    mgr.GetSecondaryIndicesList(tableID, primaryIndices, out secondaryIndicesList);

                    // Holds the PARAM id of the first matching row seen in the second pass, so
                    // defaults are written once per combination of the other indices rather than
                    // once per existing param row.
                    uint? paramidInRemovingIndices = null;

                    // First pass: removes each row whose MODULE index equals the updated module's
                    // id, stopping at the first failure.
                    foreach (SecondaryIndices secIdx in secondaryIndicesList)
                    {
                        Indices completeIndices;
                        tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secIdx, out completeIndices);

                        // Rows of tables without a MODULE index never match, so such tables are
                        // left untouched.
                        if (completeIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE)
                            && completeIndices.IndicesList[TABLE_INDEX.MODULE] == tobeUpdatedModule.ModuleId)
                        {
                            //delete cal row
                            QSM_RESULT qsmRet = mgr.RemoveCalData(tableID, primaryIndices, secIdx);
                            if (qsmRet != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(qsmRet, "Error deleting cal data!");
                                return result;
                            }
                        }
                    }

                    // Second pass: for example, rows (instance 1, P1), (instance 1, P2) and
                    // (instance 2, P1) fix P1 as the marker, so only the two P1 rows trigger
                    // writes, one full set of params for each instance.
                    foreach (SecondaryIndices secIdx in secondaryIndicesList)
                    {
                        Indices completeIndices;
                        tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secIdx, out completeIndices);

                        if (completeIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE)
                            && completeIndices.IndicesList[TABLE_INDEX.MODULE] == tobeUpdatedModule.ModuleId
                            && (paramidInRemovingIndices == null || completeIndices.IndicesList[TABLE_INDEX.PARAM] == paramidInRemovingIndices.Value))
                        {
                            if (paramidInRemovingIndices == null)
                            {
                                // The first matching row fixes the marker for the rest of this
                                // primary index.
                                paramidInRemovingIndices = completeIndices.IndicesList[TABLE_INDEX.PARAM];
                            }

                            //get defaults and add to ACDB

                            foreach (ParamDefinitionType paramDefinition in tobeUpdatedModule.ParamDefinitions)
                            {
                                // Params with any other tool policy get no row back after the
                                // removal pass.
                                if (paramDefinition.ToolPolicy == TOOL_POLICY.INIT || paramDefinition.ToolPolicy == TOOL_POLICY.VARY_INIT)
                                {
                                    byte[] payload = null;

                                    // The row's indices are copied so that overriding PARAM leaves
                                    // completeIndices unchanged for the following params.
                                    Dictionary<TABLE_INDEX, uint> indexCombinationList = new Dictionary<TABLE_INDEX, uint>(completeIndices.IndicesList);
                                    indexCombinationList[TABLE_INDEX.PARAM] = paramDefinition.ParamId;
                                    Indices indexCombination = new Indices(indexCombinationList);

                                    // The payload comes from a plugin delegate or from the param
                                    // definition's defaults; see GetDefaultDataForModule.
                                    GetDefaultDataForModule(tobeUpdatedModule, deviceProperties, tableID, indexCombination, out payload);

                                    QSM_RESULT qsmRet = mgr.SetCalData(tableID, indexCombination, payload, true);
                                    if (qsmRet != QSM_RESULT.SUCCESS)
                                    {
                                        // Returning here leaves rows already removed or set in
                                        // their changed state.
                                        result.LogError(qsmRet, "Error setting cal data!");
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Applies the diff between curModule and tobeUpdatedModule to the existing rows of the
        /// module without clearing them first: new params get default rows, params not found lose
        /// their rows, and changed params have their data converted by UpdateParamData.
        /// </summary>
        private QSMResult UpdateCalDataFromPrimaryIdx(uint tableID, AREA area, Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap, 
            ModuleDefinitionType tobeUpdatedModule, ModuleDefinitionType curModule, Dictionary<DIFF_TYPE,List<ParamDescriptionType>> paramDiffMap)
        {              
            QSMResult result = new QSMResult();

            TableDefinition tableDefinition;
            GetTableDefinition(tableID, out tableDefinition);

            // A diff kind missing from the map leaves its list empty, so that step simply does
            // nothing.
            List<ParamDescriptionType> addedParams = new List<ParamDescriptionType>();
            List<ParamDescriptionType> deletedParams = new List<ParamDescriptionType>();
            List<ParamDescriptionType> changedParams = new List<ParamDescriptionType>();
            if (paramDiffMap.ContainsKey(DIFF_TYPE.NEW))
                addedParams = paramDiffMap[DIFF_TYPE.NEW];

            if (paramDiffMap.ContainsKey(DIFF_TYPE.DIFFERENT))
                changedParams = paramDiffMap[DIFF_TYPE.DIFFERENT];

            if (paramDiffMap.ContainsKey(DIFF_TYPE.NOT_FOUND))
                deletedParams = paramDiffMap[DIFF_TYPE.NOT_FOUND];

            foreach (var mgr in primaryIndicesMap.Keys)
            {
                List<PrimaryIndices> primaryIndicesList = primaryIndicesMap[mgr];

                foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                {
                    //get _DeviceInfo
                    DeviceProperties deviceProperties = null;

                    if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED || tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        mgr.GetDeviceInfo(primaryIndices.IdxValueList[0], ref deviceProperties);
                    }

                    List<SecondaryIndices> secondaryIndicesList;

                    mgr.GetSecondaryIndicesList(tableID, primaryIndices, out secondaryIndicesList);

                    // Same marker as in the overwrite path: new params are added only on rows
                    // carrying the first PARAM id seen, once for each combination of the other
                    // indices.
                    uint? paramidInRemovingIndices = null;

                    foreach (SecondaryIndices secIdx in secondaryIndicesList)
                    {
                        Indices completeIndices;
                        tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secIdx, out completeIndices);

                        if (completeIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE)                            
                            && completeIndices.IndicesList[TABLE_INDEX.MODULE] == tobeUpdatedModule.ModuleId)
                        {
                            if (paramidInRemovingIndices == null)
                            {
                                paramidInRemovingIndices = completeIndices.IndicesList[TABLE_INDEX.PARAM];
                            }

                            if (completeIndices.IndicesList[TABLE_INDEX.PARAM] == paramidInRemovingIndices.Value)
                            {
                                // foreach casts each NEW entry to ParamDefinitionType, so these
                                // entries are expected to be full definitions carrying ToolPolicy
                                // and ParamId.
                                foreach (ParamDefinitionType paramDefinition in addedParams)
                                {
                                    // As in the overwrite path, only INIT and VARY_INIT params
                                    // receive a default row.
                                    if (paramDefinition.ToolPolicy == TOOL_POLICY.INIT || paramDefinition.ToolPolicy == TOOL_POLICY.VARY_INIT)
                                    {
                                        byte[] payload = null;

                                        Dictionary<TABLE_INDEX, uint> indexCombinationList = new Dictionary<TABLE_INDEX, uint>(completeIndices.IndicesList);
                                        indexCombinationList[TABLE_INDEX.PARAM] = paramDefinition.ParamId;
                                        Indices indexCombination = new Indices(indexCombinationList);

                                        GetDefaultDataForModule(tobeUpdatedModule, deviceProperties, tableID, indexCombination, out payload);

                                        QSM_RESULT qsmRet = mgr.SetCalData(tableID, indexCombination, payload, true);
                                        if (qsmRet != QSM_RESULT.SUCCESS)
                                        {
                                            result.LogError(qsmRet, "Error setting cal data!");
                                            return result;
                                        }
                                    }                                
                                }
                            }

                            // Checked on every row of the module, independent of the add step
                            // above; the row's own primary and secondary indices identify what is
                            // removed.
                            if (deletedParams.Find(x => x.ParamId == completeIndices.IndicesList[TABLE_INDEX.PARAM]) != null)
                            {
                                QSM_RESULT qsmRet = mgr.RemoveCalData(tableID, primaryIndices, secIdx);
                                if (qsmRet != QSM_RESULT.SUCCESS)
                                {
                                    result.LogError(qsmRet, "Error deleting cal data!");
                                    return result;
                                }
                            }

                            // A changed param is looked up by id in both definitions;
                            // FirstOrDefault yields null for either one that lacks it.
                            if (changedParams.Find(x => x.ParamId == completeIndices.IndicesList[TABLE_INDEX.PARAM]) != null)
                            {
                                var newParam = tobeUpdatedModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == completeIndices.IndicesList[TABLE_INDEX.PARAM]);
                                var oldParam = curModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == completeIndices.IndicesList[TABLE_INDEX.PARAM]);

                                DefaultDataDependencies dependencies;
                                // Dependencies are built from the table, area, manager and this
                                // row's full indices for UpdateParamData to use.
                                GetDefaultDependencies(tableDefinition, area, mgr, completeIndices, out dependencies);

                                // result is replaced by UpdateParamData's outcome; on success the
                                // loops continue and LogSuccess below marks the whole update
                                // successful.
                                result = UpdateParamData(newParam, oldParam, dependencies, mgr, tableID, primaryIndices, secIdx);
                                if (result.Code != QSM_RESULT.SUCCESS)
                                    return result;
                            }
                        }
                    }
                }
            }        

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Produces the default payload for one row and needs both MODULE and PARAM in
        /// indexCombination. A feature-plugin delegate is preferred when the plugin manager offers
        /// one; otherwise the param definition's defaults are used.
        /// </summary>
        internal QSMResult GetDefaultDataForModule(ModuleDefinitionType moduleDefinition, DeviceProperties deviceInfo,
            uint tableID, Indices indexCombination, out byte[] payload)
        {
            // Starts as an INFO success and is returned unchanged when a payload is found without
            // errors.
            var result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, String.Empty);
            payload = null;

            uint moduleId;
            uint paramId;
            if (indexCombination.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out moduleId) &&
                indexCombination.IndicesList.TryGetValue(TABLE_INDEX.PARAM, out paramId))
            {
                // Per-module cache: a null entry records that the plugin manager does not provide
                // defaults for the module, so later calls skip asking; a dictionary entry caches
                // delegates per param id.
                if (!_moduleIdToPIdToDefaultDataDelegateMap.ContainsKey(moduleId))
                {
                    if (m_definitionsManager.PluginManager.SupportsDefaultDataFromFeaturePlugin(moduleId))
                    {
                        _moduleIdToPIdToDefaultDataDelegateMap.Add(moduleId, new Dictionary<uint, GetDefaultDataDelegate>());
                    }
                    else
                    {
                        _moduleIdToPIdToDefaultDataDelegateMap.Add(moduleId, null);
                    }
                }

                GetDefaultDataDelegate delegatePtr;
                if (_moduleIdToPIdToDefaultDataDelegateMap[moduleId] == null)
                {
                    delegatePtr = null;
                }
                else
                {
                    if (!_moduleIdToPIdToDefaultDataDelegateMap[moduleId].ContainsKey(paramId))
                    {
                        GetDefaultDataDelegate curDelegatePtr;
                        // Whatever comes back, null included, is cached, so the plugin manager is
                        // asked only once per module and param pair.
                        m_definitionsManager.PluginManager.GetDefaultDataFunctionPointer(moduleId, paramId, out curDelegatePtr);
                        _moduleIdToPIdToDefaultDataDelegateMap[moduleId].Add(paramId, curDelegatePtr);
                    }

                    delegatePtr = _moduleIdToPIdToDefaultDataDelegateMap[moduleId][paramId];
                }
                

                // Fallback path: the payload comes from the module's own param definition.
                if (delegatePtr == null)
                {
                    ParamDefinitionType paramDefinition = moduleDefinition.ParamDefinitions
                        .FirstOrDefault(item => item.ParamId == paramId);
                    if (paramDefinition == null)
                    {
                        // A param id missing from the module definition is an error and leaves
                        // payload null.
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Param Definition for Param Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(paramId) + " Not present in Module Definition for Module Id  = " +
                            ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                        return result;
                    }

                    // Dependencies are derived from the table id and the index combination so the
                    // definition can pick a matching default.
                    DefaultDataDependencies dependencies = GenerateDependenciesObject(tableID, indexCombination);
                    if (paramDefinition.GetDefaultPayload(dependencies, out payload) == false)
                    {
                        // Only a warning: BasicDefaultData is used as the payload and the result
                        // stays a success.
                        QSMResult.LogWarning("Unable to query Default Data for Module Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " Param Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(paramId));
                        payload = paramDefinition.BasicDefaultData;
                    }
                }
                else
                {
                    // Plugin path: device info is wrapped for the plugin, and the indices are
                    // translated to CALTABLE_INDEX keys.
                    IDeviceProperties deviceProperties = FPDeviceProperties.GetFPDevicePropertiesInstance(deviceInfo);
                    Dictionary<CALTABLE_INDEX, uint> indexCombinationList;
                    TranlateSelectedIndices(indexCombination.IndicesList, out indexCombinationList);
                    IDefaultDataContext dataContext = GetDefaultDataContextObject();
                    // A missing context logs an error on result, but the delegate is still called
                    // afterwards.
                    if (dataContext == null)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to Get the Default Data Context Object");
                    }

                    // The table id is passed to the delegate as an ACDB_CALTABLE value.
                    if (delegatePtr(dataContext, deviceProperties, moduleDefinition,
                        (ACDB_CALTABLE)tableID, indexCombinationList, out payload) == false)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to query Default Data for Module Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " Param Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(paramId) + " Function Delegate");
                        return result;
                    }
                }

                // Reached after either path has filled payload, or after the fallback has
                // substituted BasicDefaultData.
                return result;
            }

            // Reached only when MODULE or PARAM is absent from the index combination; payload
            // stays null.
            result.LogError(QSM_RESULT.ERROR_INDEX_TYPE_NOT_FOUND, "Unable to find Module Id or Param Id for Index Combination = "
                + indexCombination.ToString());
            return result;
        }

        #endregion Private Methods
    }
}

/*
 * Applies a session's module changes to a WHS tuning host and keeps calibration data in a fixed
 * set of tables in line with the module definitions. SetModulesListToSession first handles
 * delete-and-add pairs from replaceModuleIdMap by moving calibration rows from the old module to
 * the new one. It then takes those pairs out of the caller's lists so the general pass over ADD,
 * DELETE and UPDATE entries does not act on them again. Every calibration helper fetches all
 * indices of each id in WHSTableIds and picks rows by their MODULE value, and for some helpers
 * their PARAM value too. Updates merge the incoming definition into the host's stored definition
 * and adjust calibration rows for new, removed and version-changed params. Outcomes come back as a
 * CPResult, which each failure sets to an error, and as a per-action map of per-module success
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;


namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.WHSTuning
{
    /// <summary>
    /// Every host call goes through _whsTuningHost, which is supplied to the base constructor.
    /// </summary>
    class WHSTuningController : BaseWHSTuningController
    {
        /// <summary>
        /// Ids of the calibration tables searched by every helper below, visited in list order;
        /// rows in any other table are never read or changed here.
        /// </summary>
        private List<uint> WHSTableIds = null;
        public WHSTuningController(ICPH_WHSTuning whsTuningHostHandle)
            : base(whsTuningHostHandle)
        {
            // Fixed at construction, so all instances touch the same three tables.
            this.WHSTableIds = new List<uint>() { 
                    38u,
                    39u,
                    12u,
                };
        }

        #region IWHSTuningController Members

        /// <summary>
        /// Returns a success result unless some step failed, and does not stop at the first
        /// failure. resultSummary maps each action to the modules tried and whether the host
        /// accepted them; for UPDATE the key is the incoming definition, not the merged one sent to
        /// the host.
        /// </summary>
        public override CPResult SetModulesListToSession(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                                        Dictionary<uint, uint> replaceModuleIdMap,
                                                        Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                                        out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            CPResult result = new CPResult();
            // Always assigned, even when the input lists are empty; each action bucket is created
            // only when that action is processed.
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>>();
            // The replacement path runs only when there is at least one pair and both the DELETE
            // and ADD lists exist; otherwise replaceModuleIdMap is ignored and every listed module
            // goes through the general pass on its own.
            if (replaceModuleIdMap != null && replaceModuleIdMap.Keys.Count > 0 &&
                actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.DELETE)
                && actionTypeToModuleListMap[ACTION_TYPE.DELETE] != null
                && actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.ADD)
                && actionTypeToModuleListMap[ACTION_TYPE.ADD] != null
                )
            {
                // Both buckets are created up front because every branch of the pair loop writes
                // into both.
                if (!resultSummary.ContainsKey(ACTION_TYPE.ADD))
                {
                    resultSummary.Add(ACTION_TYPE.ADD, new Dictionary<IModuleDefinition, bool>());
                }
                if (!resultSummary.ContainsKey(ACTION_TYPE.DELETE))
                {
                    resultSummary.Add(ACTION_TYPE.DELETE, new Dictionary<IModuleDefinition, bool>());
                }
                // Several deleted modules may map to the same added module id; the host is told
                // about that added module only once. For map {5→9, 6→9}, modules 5 and 6 are each
                // reported as deleted but 9 is reported as added once.
                List<UInt32> alreadyProcessedModules = new List<uint>();
                foreach (uint toDeleteModuleId in replaceModuleIdMap.Keys)
                {
                    // Modules are looked up by id in the caller's lists, which still hold every
                    // pair at this point.
                    IModuleDefinition tobeDeletedModule = actionTypeToModuleListMap[ACTION_TYPE.DELETE].FirstOrDefault(x => x.ModuleId == toDeleteModuleId);
                    IModuleDefinition tobeAddedModule = actionTypeToModuleListMap[ACTION_TYPE.ADD].FirstOrDefault(x => x.ModuleId == replaceModuleIdMap[toDeleteModuleId]);
                    // Calibration rows are moved to the new module before the host is told about
                    // either module.
                    CPResult replaceResult = this.ReplaceModule(tobeDeletedModule, tobeAddedModule);
                    if (replaceResult.Code == CPResult.ERROR_CODE.SUCCESS)
                    {
                        // The delete is reported only after the row move succeeded; a host refusal
                        // marks the old module failed but still lets the add go ahead.
                        bool isTuningHostOperationSuccessful = this._whsTuningHost.SetUpdatedModuleInfo(ACTION_TYPE.DELETE, tobeDeletedModule);
                        if (!isTuningHostOperationSuccessful)
                        {
                            resultSummary[ACTION_TYPE.DELETE].Add(tobeDeletedModule, false);
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                            "Unable to Delete the Module with module ID:" + tobeDeletedModule.ModuleId.ConvertIDUInt32ToStr());
                        }
                        else
                        {
                            resultSummary[ACTION_TYPE.DELETE].Add(tobeDeletedModule, true);
                        }
                        // Skips the add when an earlier pair in this loop already reported the
                        // same target module.
                        if (!alreadyProcessedModules.Contains(tobeAddedModule.ModuleId))
                        {
                            isTuningHostOperationSuccessful = this._whsTuningHost.SetUpdatedModuleInfo(ACTION_TYPE.ADD, tobeAddedModule);
                            if (!isTuningHostOperationSuccessful)
                            {
                                resultSummary[ACTION_TYPE.ADD].Add(tobeAddedModule, false);
                                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                                    "Unable to Add the Module with module ID:" + tobeAddedModule.ModuleId.ConvertIDUInt32ToStr());
                            }
                            else
                            {
                                resultSummary[ACTION_TYPE.ADD].Add(tobeAddedModule, true);
                            }
                            alreadyProcessedModules.Add(tobeAddedModule.ModuleId);
                        }
                    }
                    else
                    {
                        // A failed row move marks both modules failed, and the host hears about
                        // neither.
                        resultSummary[ACTION_TYPE.ADD].Add(tobeAddedModule, false);
                        resultSummary[ACTION_TYPE.DELETE].Add(tobeDeletedModule, false);
                    }
                }
                // Pairs are removed in a separate loop after all moves, so the lookups above still
                // find a shared target such as 9 for every pair that maps to it. The caller's
                // lists are changed in place.
                foreach (uint toDeleteModuleId in replaceModuleIdMap.Keys)
                {
                    IModuleDefinition tobeDeletedModule = actionTypeToModuleListMap[ACTION_TYPE.DELETE].FirstOrDefault(x => x.ModuleId == toDeleteModuleId);
                    IModuleDefinition tobeAddedModule = actionTypeToModuleListMap[ACTION_TYPE.ADD].FirstOrDefault(x => x.ModuleId == replaceModuleIdMap[toDeleteModuleId]);
                    if (tobeDeletedModule != null) actionTypeToModuleListMap[ACTION_TYPE.DELETE].Remove(tobeDeletedModule);
                    if (tobeAddedModule != null) actionTypeToModuleListMap[ACTION_TYPE.ADD].Remove(tobeAddedModule);
                }
            }
            // General pass over every action key still present; a key with no matching case below
            // gets an empty summary bucket and nothing else.
            foreach (ACTION_TYPE key in actionTypeToModuleListMap.Keys)
            {
                if (!resultSummary.ContainsKey(key))
                {
                    resultSummary.Add(key, new Dictionary<IModuleDefinition, bool>());
                }
                IList<IModuleDefinition> listModuleToBeProcessed = actionTypeToModuleListMap[key];
                foreach (IModuleDefinition moduleDef in listModuleToBeProcessed)
                {
                    switch (key)
                    {
                        case ACTION_TYPE.ADD:
                            // An added module is only reported to the host; no calibration rows
                            // are created for it here.
                            bool isTuningHostOperationSuccessful = this._whsTuningHost.SetUpdatedModuleInfo(ACTION_TYPE.ADD, moduleDef);
                            if (!isTuningHostOperationSuccessful)
                            {
                                resultSummary[ACTION_TYPE.ADD].Add(moduleDef, false);
                                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                                    "Unable to add new Module with module Id:" + moduleDef.ModuleId.ConvertIDUInt32ToStr());
                            }
                            else
                            {
                                resultSummary[ACTION_TYPE.ADD].Add(moduleDef, true);
                            }
                            break;
                        case ACTION_TYPE.DELETE:
                             // The module's calibration rows in every table are removed first; the
                             // host is told of the delete only if that fully succeeded.
                             CPResult deleteResult = this.DeleteModuleCalData(moduleDef);
                             isTuningHostOperationSuccessful = deleteResult.Code == CPResult.ERROR_CODE.SUCCESS ? this._whsTuningHost.SetUpdatedModuleInfo(ACTION_TYPE.DELETE, moduleDef) : false;
                             if (isTuningHostOperationSuccessful)
                             {
                                 resultSummary[ACTION_TYPE.DELETE].Add(moduleDef, true);
                             }
                             else
                             {
                                 resultSummary[ACTION_TYPE.DELETE].Add(moduleDef, false);
                                 result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                                      "Unable to delete Module with module Id:" + moduleDef.ModuleId.ConvertIDUInt32ToStr());
                             }
                             break;
                        case ACTION_TYPE.UPDATE:
                             IModuleDefinition updatedModuleDef = null;
                             // updatedModuleDef is the host's stored definition after the merge,
                             // and that object is what gets sent to the host.
                             CPResult updateResult = this.UpdateModule(moduleDef, out updatedModuleDef);
                             isTuningHostOperationSuccessful = updateResult.Code == CPResult.ERROR_CODE.SUCCESS && updatedModuleDef != null ? this._whsTuningHost.SetUpdatedModuleInfo(ACTION_TYPE.UPDATE, updatedModuleDef) : false;
                             if (isTuningHostOperationSuccessful)
                             {
                                 resultSummary[ACTION_TYPE.UPDATE].Add(moduleDef, true);
                             }
                             else
                             {
                                 resultSummary[ACTION_TYPE.UPDATE].Add(moduleDef, false);
                                 result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                                      "Unable to update Module with module Id:" + moduleDef.ModuleId.ConvertIDUInt32ToStr());
                             }
                             break;
                    }
                }
            }
            // Carries the error set by the most recent failure, if any; the summary shows which
            // modules failed.
            return result;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Replacing a module here means only moving its calibration rows.
        /// </summary>
        private CPResult ReplaceModule(IModuleDefinition tobeDeletedModule, IModuleDefinition tobeAddedModule)
        {
            return this.ReplaceCalDataForModule(tobeDeletedModule, tobeAddedModule);
        }

        /// <summary>
        /// In each table, every row whose MODULE is the deleted module and that has a PARAM index
        /// is deleted, and for each param of the added module a row with the same other indices but
        /// the new MODULE and PARAM is created from that param's BasicDefaultData. Example: row
        /// {MODULE=5, PARAM=1} with added module 9 having params 3 and 4 yields rows {MODULE=9,
        /// PARAM=3} and {MODULE=9, PARAM=4}. Rows without a PARAM index are left alone.
        /// </summary>
        private CPResult ReplaceCalDataForModule(IModuleDefinition tobeDeletedModule, IModuleDefinition tobeAddedModule)
        {
            CPResult result = new CPResult();
            #region Pre and Post WHS Processing

            foreach (uint tableID in this.WHSTableIds)
            {
                IList<Indices> indicesList = null;
                this._whsTuningHost.GetAllIndices(tableID, out indicesList);
                foreach (Indices indices in indicesList)
                {
                    uint moduleVal;
                    if (indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleVal)
                        && moduleVal == tobeDeletedModule.ModuleId
                        && indices.IdxIDValMap.ContainsKey(TABLE_INDEX.PARAM)
                        )
                    {
                        // Each source row is deleted before its target rows are made; if the
                        // delete fails, no target rows are made from that source row.
                        bool isTuningHostOperationSuccessful = this._whsTuningHost.DeleteCalData(tableID, indices);
                        if (isTuningHostOperationSuccessful)
                        {
                            foreach (IParamDefinition paramDef in tobeAddedModule.ParamDefinitions)
                            {
                                // Works on a clone so the enumerated indices keep their original
                                // values.
                                Indices tmpIndices = indices.Clone();
                                tmpIndices.SetIndexValue(TABLE_INDEX.MODULE, tobeAddedModule.ModuleId);
                                tmpIndices.SetIndexValue(TABLE_INDEX.PARAM, paramDef.ParamId);
                                byte[] data = null;
                                // Rows that already exist keep their data. Source rows that differ
                                // only in PARAM map to the same targets, so a later source row
                                // finds the targets made by an earlier one and skips them.
                                if (!this._whsTuningHost.GetCalData(tableID, tmpIndices, out data))
                                {
                                    data = paramDef.BasicDefaultData;
                                    if (data != null)
                                    {
                                        isTuningHostOperationSuccessful = this._whsTuningHost.AddCalData(tableID, tmpIndices, paramDef.BasicDefaultData);
                                        if (!isTuningHostOperationSuccessful)
                                        {
                                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Add Calibration Data for Indices = " + tmpIndices.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A param with no default data leaves its target row
                                        // missing and sets an error, but the loops go on to the
                                        // rest.
                                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Get Default Calibration Data for Indices = " + tmpIndices.ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Delete Calibration Data for Indices = " + indices.ToString());
                        }
                    }
                }
            }
            #endregion
            // Success unless some delete, add or default lookup failed; work done before a failure
            // is not undone.
            return result;
        }

        /// <summary>
        /// Deletes every row of the module in each table, whatever its PARAM value. The first
        /// failed delete returns at once and leaves earlier deletions in place.
        /// </summary>
        private CPResult DeleteModuleCalData(IModuleDefinition tobeDeletedModule)
        {
            CPResult result = new CPResult();
            foreach (uint tableID in this.WHSTableIds)
            {
                IList<Indices> indicesList = null;
                this._whsTuningHost.GetAllIndices(tableID, out indicesList);
                foreach (Indices indices in indicesList)
                {
                    uint moduleVal;
                    if (indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleVal)
                        && moduleVal == tobeDeletedModule.ModuleId
                        )
                    {
                        bool isTuningHostOperationSuccessful = this._whsTuningHost.DeleteCalData(tableID, indices);
                        if (!isTuningHostOperationSuccessful)
                        {
                            result = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Delete Calibration Data on Host Side for Indices = " + indices.ToString());
                            return result;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Merges newModuleDef into the host's stored definition with the same id, changing that
        /// stored object in place. Names, description and the Deprecated flag are copied, then
        /// calibration rows and the param list are adjusted from the per-param diff. On success
        /// updatedModuleDef is that stored object; on any failure it is null.
        /// </summary>
        private CPResult UpdateModule(IModuleDefinition newModuleDef, out IModuleDefinition updatedModuleDef)
        {
            CPResult result = new CPResult();
            if (newModuleDef == null)
            {
                updatedModuleDef = null;
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Module cannot be null");
                return result;
            }
            IList<IModuleDefinition> moduleDefinitions = null;
            // Without the host's definition list there is nothing to merge into, so the call fails
            // before any change.
            bool whsStatus = this._whsTuningHost.GetAllModuleDefinitionsList(out moduleDefinitions);
            if (!whsStatus)
            {
                updatedModuleDef = null;
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to get all the Module Definition from Host Side");
                return result;
            }
            // The stored definition is matched by ModuleId alone.
            IModuleDefinition moduleDefinition = moduleDefinitions.FirstOrDefault(X => X.ModuleId == newModuleDef.ModuleId);
            if (moduleDefinition == null)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to get the Module Definition from Host Side with Module Id = " + newModuleDef.ModuleId.ConvertIDUInt32ToStr());
                updatedModuleDef = null;
                return result;
            }
            Dictionary<IParamDescription, DIFF_TYPE> paramWithDiffType = null;
            // Fills paramWithDiffType with one DIFF_TYPE for each param description, with the
            // stored definition as the side being compared.
            moduleDefinition.CompareTo(DSP_TYPE.WHS, newModuleDef, out paramWithDiffType);
            // Each metadata field is copied only when it differs; these changes are made before
            // any param work, so a later failure leaves them applied.
            if (moduleDefinition.ModuleName != newModuleDef.ModuleName)
            {
                moduleDefinition.SetModuleName(newModuleDef.ModuleName);
            }
            if (moduleDefinition.ModuleDisplayName != newModuleDef.ModuleDisplayName)
            {
                moduleDefinition.SetModuleDisplayName(newModuleDef.ModuleDisplayName);
            }
            if (moduleDefinition.ModuleDescription != newModuleDef.ModuleDescription)
            {
                moduleDefinition.ModuleDescription = newModuleDef.ModuleDescription;
            }
            if (moduleDefinition.Deprecated != newModuleDef.Deprecated)
            {
                moduleDefinition.Deprecated = newModuleDef.Deprecated;
            }
            // Entries are collected here and removed after the loop, because a Dictionary cannot
            // be changed while it is being enumerated.
            List<IParamDescription> tobeRemoved = new List<IParamDescription>();
            foreach (IParamDescription paramDescription in paramWithDiffType.Keys)
            {
                if (paramWithDiffType[paramDescription] == DIFF_TYPE.DIFFERENT)
                {
                    IParamDefinition moduleParamDef = moduleDefinition.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDescription.ParamId);
                    IParamDefinition newParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDescription.ParamId);
                    // A parameter merged with its version unchanged (SAME) is taken out of the
                    // diff so that its stored data is not touched. PARAM_VERSION keeps it in the
                    // diff so its stored data gets the new version. Any other result ends the
                    // update.
                    DIFF_CODE code = moduleParamDef.CopyFrom(newParamDef);
                    if (code == DIFF_CODE.SAME)
                    {
                        tobeRemoved.Add(paramDescription);
                    }
                    else if (code != DIFF_CODE.PARAM_VERSION)
                    {
                        updatedModuleDef = null;
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, 
                            "Issue with param merging for MID: " + newModuleDef.ModuleName + " PID: " + paramDescription.ParamName);
                        return result;
                    }
                }
            }
            // After this only NEW, NOT_FOUND and those DIFFERENT entries whose merge reported
            // PARAM_VERSION remain.
            foreach (IParamDefinition removeParam in tobeRemoved)
            {
                paramWithDiffType.Remove(removeParam);
            }
            if (paramWithDiffType.Count > 0)
            {
                // First pass changes calibration rows. It returns on the first failure, before the
                // param list is changed in the second pass.
                foreach (IParamDescription paramDescription in paramWithDiffType.Keys)
                {
                    DIFF_TYPE type = paramWithDiffType[paramDescription];
                    switch (type)
                    {
                        case DIFF_TYPE.NEW:
                            IParamDefinition newParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramDescription.ParamId);
                            if (newParamDef != null)
                            {
                                // Adds rows for the new param beside each existing row of the
                                // module, filled with the incoming param's default data; a param
                                // missing from newModuleDef is skipped.
                                result = AddWHSParam(moduleDefinition.ModuleId, paramDescription.ParamId, newParamDef.BasicDefaultData);
                                if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                {
                                    updatedModuleDef = null;
                                    return result;
                                }
                            }
                            break;
                        case DIFF_TYPE.NOT_FOUND:
                            // Removes only the rows whose MODULE and PARAM both match the param
                            // that is no longer present.
                            result = DeleteWHSParam(moduleDefinition.ModuleId, paramDescription.ParamId);
                            if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                            {
                                updatedModuleDef = null;
                                return result;
                            }
                            break;
                        case DIFF_TYPE.DIFFERENT:
                            // Rewrites the version bytes of the stored rows when the param's
                            // version changed.
                            result = UpdateWHSParam(newModuleDef,moduleDefinition, paramDescription.ParamId);
                            if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                            {
                                updatedModuleDef = null;
                                return result;
                            }
                            break;
                        case DIFF_TYPE.SAME:
                            break;
                    }
                }
                // Second pass makes the stored param list match: new params are added as clones,
                // missing ones removed, and changed ones replaced by a clone of the incoming
                // definition.
                foreach (IParamDescription param in paramWithDiffType.Keys)
                {
                    switch (paramWithDiffType[param])
                    {
                        case DIFF_TYPE.NEW:
                            IParamDefinition newParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                            if (newParamDef != null)
                            {
                                moduleDefinition.ParamDefinitions.Add(newParamDef.Clone());
                            }
                            break;
                        case DIFF_TYPE.NOT_FOUND:
                            IParamDefinition existingParamDef = moduleDefinition.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                            if (existingParamDef != null)
                            {
                                moduleDefinition.ParamDefinitions.Remove(existingParamDef);
                            }
                            break;
                        case DIFF_TYPE.DIFFERENT:
                            newParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                            existingParamDef = moduleDefinition.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                            if (newParamDef != null && existingParamDef != null)
                            {
                                moduleDefinition.ParamDefinitions.Remove(existingParamDef);
                                moduleDefinition.ParamDefinitions.Add(newParamDef.Clone());
                            }
                            break;
                    }
                }
            }
            // result holds the last helper result, or the initial success when no calibration work
            // was needed.
            if (result.Code == CPResult.ERROR_CODE.SUCCESS)
            {
                updatedModuleDef = moduleDefinition;
            }
            else
            {
                updatedModuleDef = null;
            }

            return result;
        }
        /// <summary>
        /// For every row of the module in each table, whatever its PARAM value, adds a copy with
        /// PARAM set to paramID and payload as its data. The first failed add returns at once, and
        /// rows added before it stay.
        /// </summary>
        private CPResult AddWHSParam(uint moduleID, uint paramID, byte[] payload)
        {
            CPResult result = new CPResult();
            #region Pre and Post WHS Processing
            foreach (uint tableID in this.WHSTableIds)
            {
                IList<Indices> indicesList = null;
                this._whsTuningHost.GetAllIndices(tableID, out indicesList);
                foreach (Indices indices in indicesList)
                {
                    uint moduleVal;
                    if (indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleVal)
                        && moduleVal == moduleID)
                    {
                        // The clone keeps every other index of the matched row, so the new row
                        // sits beside it in the same table.
                        Indices tmpIndices = indices.Clone();
                        tmpIndices.IdxIDValMap[TABLE_INDEX.PARAM] = paramID;
                        bool isTuningHostOperationSuccessful = this._whsTuningHost.AddCalData(tableID, tmpIndices, payload);
                        if (!isTuningHostOperationSuccessful)
                        {
                            // The message shows the matched source row's indices, not the new
                            // row's.
                            result = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Add Calibration Data on Host Side for Indices = " + indices.ToString());
                            return result;
                        }
                    }
                }
            }
            #endregion
            return result;

        }
        /// <summary>
        /// Deletes rows matching both moduleID and paramID in each table, and stops at the first
        /// failed delete.
        /// </summary>
        private CPResult DeleteWHSParam(uint moduleID, uint paramID)
        {
            CPResult result = new CPResult();
            #region Pre and Post WHS Processing
            foreach (uint tableID in this.WHSTableIds)
            {
                IList<Indices> indicesList = null;
                this._whsTuningHost.GetAllIndices(tableID, out indicesList);
                foreach (Indices indices in indicesList)
                {
                    uint moduleVal, paramVal;
                    if (indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleVal) && moduleVal == moduleID
                        && indices.IdxIDValMap.TryGetValue(TABLE_INDEX.PARAM, out paramVal) && paramVal == paramID)
                    {
                        bool isTuningHostOperationSuccessful = this._whsTuningHost.DeleteCalData(tableID, indices);
                        if (!isTuningHostOperationSuccessful)
                        {
                            result = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Delete Calibration Data on Host Side for Indices = " + indices.ToString());
                            return result;
                        }
                    }
                }
            }
            #endregion
            return result;

        }
        /// <summary>
        /// Acts only when the new param has a version that differs from the stored one and both
        /// version byte fields are set; otherwise it returns success with no host call.
        /// </summary>
        private CPResult UpdateWHSParam(IModuleDefinition newModule, IModuleDefinition oldModule, uint paramID)
        {
            CPResult result = new CPResult();
            IParamDefinition newParamDef = newModule.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramID);
            IParamDefinition oldParamDef = oldModule.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramID);
            if (newParamDef.Version != null && newParamDef.Version != oldParamDef.Version)
            {
                if (newParamDef.VersionByteStart != null && newParamDef.VersionByteLength!=null)
                {
                    // The casts are reached only after both nullable fields were checked for null.
                    uint versionStart = (uint)newParamDef.VersionByteStart;
                    uint versionByteLength = (uint)newParamDef.VersionByteLength;

                    result = UpdateWHSParamVersion(oldModule.ModuleId, paramID, newParamDef.BasicDefaultData, versionStart, versionByteLength);
                    if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                    {
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a buffer the length of the new default data: old data first, cut short or padded
        /// with the tail of the new default, then the version bytes taken from the new default.
        /// Example: old 6 bytes, new default 8 bytes, version start 0 length 2 gives default bytes
        /// 0-1, old bytes 2-5, default bytes 6-7.
        /// </summary>
        private CPResult UpdateWHSParamVersion(uint moduleID, uint paramID, byte[] newParamDefaultData, uint versionByteStart, uint versionBytesLength)
        {
            CPResult result = new CPResult();
            #region Pre and Post WHS Processing
            foreach (uint tableID in this.WHSTableIds)
            {
                IList<Indices> indicesList = null;
                this._whsTuningHost.GetAllIndices(tableID, out indicesList);
                foreach (Indices indices in indicesList)
                {
                    uint moduleVal, paramVal;
                    if (indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleVal) && moduleVal == moduleID
                        && indices.IdxIDValMap.TryGetValue(TABLE_INDEX.PARAM, out paramVal) && paramVal == paramID)
                    {
                        byte[] oldParamData = null;
                        // A matching row that cannot be read ends the whole update with an error.
                        if (this._whsTuningHost.GetCalData(tableID, indices, out oldParamData))
                        {
                            byte[] tmpParamData = new byte[newParamDefaultData.Length];
                            // Old data longer than the new default is cut to the new length; the
                            // bytes past it are dropped.
                            if (oldParamData.Length > newParamDefaultData.Length)
                            {
                                Array.Copy(oldParamData, 0, tmpParamData, 0, tmpParamData.Length);
                            }
                            else
                            {
                                // The new default is written first so that any bytes past the end
                                // of the old data take default values.
                                Array.Copy(newParamDefaultData, 0, tmpParamData, 0, tmpParamData.Length);
                                Array.Copy(oldParamData,0,tmpParamData,0,oldParamData.Length);
                            }
                            // The version region always comes from the new default, over whatever
                            // the old data held there.
                            Array.Copy(newParamDefaultData, versionByteStart, tmpParamData, versionByteStart, versionBytesLength);
                            // SetCalData writes the rebuilt buffer over the existing row; the
                            // first failure returns at once and leaves earlier rows already
                            // rewritten.
                            bool isTuningHostOperationSuccessful = this._whsTuningHost.SetCalData(tableID, indices, tmpParamData);
                            if (!isTuningHostOperationSuccessful)
                            {
                                result = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Set Data for Indices = " + indices.ToString());
                                return result;
                            }
                        }
                        else
                        {
                            result = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to Get Data for Indices = " + indices.ToString());
                            return result;
                        }
                    }
                }
            }

            #endregion
            return result;
        }

        #endregion
    }
}

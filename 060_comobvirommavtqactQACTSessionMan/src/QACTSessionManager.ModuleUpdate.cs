/*
 * Merges a newly supplied module definition into the one already stored in the session for a DSP
 * type, then adjusts calibration data in the topologies that contain the module. UpdateModule
 * finds the stored module by ID and copies its changed attributes. It then walks the param diff,
 * computed with CompareTo when none is given, and merges changed params in place. Depending on the
 * remaining diff, it either appends or updates cal data before MergeModuleDefinition applies the
 * diff to the stored param list. UpdateParamData rewrites a single param's cal entry when its
 * version changes. The public methods fetch table definitions and turn table index values into
 * names, resolving module names through topology and processor IDs.
 */
using System.Collections.Generic;
using System;
using System.Xml.Linq;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    using System.ComponentModel.Composition;

    using global::obviro.mm.avt.UtilityLib.Enums;
    using global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.DefaultDataNS;

    internal partial class QACTSessionManager : IQACTSessionManager
    {


        #region Implemented Interface functions

        /// <summary>
        /// Update Module definition to already added definitions
        /// </summary>
        /// <param name="type">DSP type</param>
        /// <param name="newModuleDef">New module definition</param>
        /// <param name="diffModuleParam">List of params with diff codes</param>
        /// <param name="updatedModuleDef">Updated module definition return value</param>
        /// <returns>Result of the operation</returns>
        private QSMResult UpdateModule(DSP_TYPE type, IModuleDefinition newModuleDef, Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam, out IModuleDefinition updatedModuleDef)
        {
            // Cleared first so every failure path hands the caller null; it is only set at the end
            // when the whole update succeeds.
            updatedModuleDef = null;

            QSMResult result = new QSMResult();

            if (newModuleDef == null)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_PAYLOAD, "Module cannot be null");
                return result;
            }

            IList<IModuleDefinition> definitions;

            // Whatever error the lookup reports is not passed on; the caller only sees
            // ERROR_INVALID_PAYLOAD.
            QSMResult res = GetDefinitionsFromSession(type, out definitions);

            if (res.Code != QSM_RESULT.SUCCESS)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_PAYLOAD);
                return result;
            }

            // Modules are matched by ModuleId alone, so a renamed module is still found and its
            // new name is copied below.
            IModuleDefinition toBeUpdatedModule = definitions.FirstOrDefault(X => X.ModuleId == newModuleDef.ModuleId);

            if (toBeUpdatedModule == null)
            {
                result.LogError(QSM_RESULT.ERROR_MDW_MODULE_NOT_FOUND, "Module not found in database. ID: " + newModuleDef.ModuleId);
                return result;
            }

            //Compare if different module is got from patch
            if (diffModuleParam == null)
            {
                // Only the local parameter receives the computed diff. A dictionary passed in by
                // the caller is edited in place below (values changed, entries removed), so the
                // caller sees those changes.
                toBeUpdatedModule.CompareTo(type, newModuleDef, out diffModuleParam);
            }

            //Update module attributes
            if(toBeUpdatedModule.ModuleName != newModuleDef.ModuleName)
                toBeUpdatedModule.SetModuleName(newModuleDef.ModuleName);
            // Attributes are written to the stored module before any param is checked, so a later
            // param merge error returns with these changes already applied.
            if (toBeUpdatedModule.ModuleDisplayName != newModuleDef.ModuleDisplayName)
                toBeUpdatedModule.SetModuleDisplayName(newModuleDef.ModuleDisplayName);
            if (toBeUpdatedModule.ModuleDescription != newModuleDef.ModuleDescription)
                toBeUpdatedModule.ModuleDescription = newModuleDef.ModuleDescription;
            if (toBeUpdatedModule.Deprecated != newModuleDef.Deprecated)
                toBeUpdatedModule.Deprecated = newModuleDef.Deprecated;
            if (toBeUpdatedModule.ToolPolicy != newModuleDef.ToolPolicy)
                toBeUpdatedModule.ToolPolicy = newModuleDef.ToolPolicy;

            //Update param definitions
            List<IParamDescription> removeParamDef = new List<IParamDescription>();
            // Changes to the diff are gathered here and in removeParamDef and applied after the
            // loop, because changing a Dictionary while enumerating its Keys throws
            // InvalidOperationException.
            Dictionary<IParamDescription, DIFF_TYPE> updateParamType = new Dictionary<IParamDescription, DIFF_TYPE>();

            // Only DIFFERENT entries are handled in this loop; NEW and NOT_FOUND entries pass
            // straight on to the cal data and merge steps.
            foreach (IParamDescription param in diffModuleParam.Keys)
            {
                if (diffModuleParam[param] == DIFF_TYPE.DIFFERENT)
                {
                    // A DIFFERENT entry must name a param present in both the stored and the new
                    // module, since both lookups are used below without a null check.
                    IParamDefinition modifyParamDef = toBeUpdatedModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                    IParamDefinition paramNewDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);

                    if (paramNewDef.ToolPolicy == TOOL_POLICY.EXPOSE_NEW_FOR_STATIC_TUNING 
                        || paramNewDef.ToolPolicy == TOOL_POLICY.EXPOSE_FOR_STATIC_TUNING
                        || paramNewDef.ToolPolicy == TOOL_POLICY.HIDE_FROM_TOOL
                        || paramNewDef.ToolPolicy == TOOL_POLICY.NOT_CONFIGURED)
                    {
                        // A param moving from a real-time policy to a static, hidden or
                        // unconfigured one is not merged. It is marked NOT_FOUND instead, so it is
                        // handled as removed. For example, stored EXPOSE_FOR_REAL_TIME_TUNING with
                        // new HIDE_FROM_TOOL skips CopyFrom and later deletes the stored param.
                        if (modifyParamDef.ToolPolicy == TOOL_POLICY.EXPOSE_NEW_FOR_REAL_TIME_TUNING
                        || modifyParamDef.ToolPolicy == TOOL_POLICY.EXPOSE_FOR_REAL_TIME_TUNING
                        || modifyParamDef.ToolPolicy == TOOL_POLICY.HIDE_FROM_TOOL_FOR_REAL_TIME_TUNING)
                        {
                            // Returns the first key with this ParamId, which is param itself
                            // unless two keys share an ID.
                            var paramKey = diffModuleParam.Keys.FirstOrDefault(x => x.ParamId == param.ParamId);
                            if (paramKey != null)
                                updateParamType.Add(paramKey, DIFF_TYPE.NOT_FOUND);
                            continue;
                        }
                    }

                    // CopyFrom merges the new definition into the stored one in place. SAME
                    // means nothing more is needed, so the param is dropped from the diff.
                    // PARAM_VERSION keeps it in the diff so its cal data is moved to the
                    // new version. Any other code stops the whole update, and params merged before
                    // it stay merged.
                    DIFF_CODE diffCode = modifyParamDef.CopyFrom(paramNewDef);
                    if (diffCode == DIFF_CODE.SAME)
                        removeParamDef.Add(param);
                    else if (diffCode != DIFF_CODE.PARAM_VERSION)
                    {
                        result.LogError(QSM_RESULT.ERROR_MDW_PARAM_MERGE, "Issue with param merging for MID: " + newModuleDef.ModuleName + " PID: "+ param.ParamName);
                        return result;
                    }
                }

            }

            //Update the Diff Param Type
            foreach (var param in updateParamType.Keys)
            {
                // The keys come from diffModuleParam itself, so the check finds them. Keeping
                // these params as NOT_FOUND leaves them in the diff, so the cal data path below
                // still runs for them.
                if (diffModuleParam.ContainsKey(param))
                {
                    diffModuleParam[param] = updateParamType[param];
                }
            }

            //Remove the merged parameters from the diff parameters list
            foreach (var item in removeParamDef)
            {
                // Once SAME params are dropped, an empty diff means nothing else changed, and the
                // update succeeds without touching cal data.
                diffModuleParam.Remove(item);
            }

            if (diffModuleParam.Count > 0)
            {
                Dictionary<AREA, List<TopologyDefinition>> a_topoDef;
                // The returned status is not checked; whatever a_topoDef holds is passed on.
                GetTopologiesContainingModule(type, newModuleDef.ModuleId, out a_topoDef);
               
                // newModuleDef is passed here, so this tests whether the diff has exactly one
                // entry per new param and all are NEW. For example, three new params with a diff
                // of three NEW entries appends cal data, while a diff of two NEW entries takes the
                // update path.
                bool isNewParams = AreNewParams(newModuleDef, diffModuleParam);

                if (isNewParams == true)
                {
                    result = AppendCalDataForModule(a_topoDef, newModuleDef);
                }
                else
                {
                    result = UpdateCalDataForModule(a_topoDef, newModuleDef, toBeUpdatedModule, diffModuleParam);
                }

                
                // The stored param list is only merged after cal data succeeds. On a cal failure
                // the attribute and CopyFrom changes above stay, but the param list is left as it
                // was.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    //Update module
                    result = MergeModuleDefinition(diffModuleParam, newModuleDef, ref toBeUpdatedModule);
                }
            }
            else
            {
                result.LogSuccess();
            }

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // The stored module object itself is returned, updated in place.
                updatedModuleDef = toBeUpdatedModule;
            }

            return result;
        }


        /// <summary>
        /// Replace module definition to already added definitions
        /// </summary>
        /// <param name="type">DSP type</param>
        /// <param name="toDelMod">Module to be removed</param>
        /// <param name="toAddMod">Module to be added</param>
        /// <returns>Result of the operation</returns>
        private QSMResult ReplaceModule(DSP_TYPE type, IModuleDefinition toDelMod, IModuleDefinition toAddMod)
        {
            QSMResult result = new QSMResult();

            Dictionary<AREA, List<TopologyDefinition>> a_topoDef;

            // Topologies are looked up by the outgoing module's ID, since those hold the cal data
            // to be replaced.
            GetTopologiesContainingModule(type, toDelMod.ModuleId, out a_topoDef);

            result = ReplaceCalDataForModule(a_topoDef, toDelMod, toAddMod);

            result.LogSuccess();

            return result;
        }

        /// <summary>
        /// Applies each diff entry to curModule's param list in place. NEW adds a clone of the new
        /// param, NOT_FOUND removes the stored one, and DIFFERENT swaps the stored param for a
        /// clone of the new one. Other diff values and params missing from either module are
        /// skipped, and the result is always success.
        /// </summary>
        private QSMResult MergeModuleDefinition(Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam, IModuleDefinition newModuleDef, ref IModuleDefinition curModule)
        {
            QSMResult retVal = new QSMResult();

            //Update param definitions
            foreach (IParamDescription param in diffModuleParam.Keys)
            {
                switch(diffModuleParam[param])
                {
                    case DIFF_TYPE.NEW:
                        //Add new param definition
                        IParamDefinition newParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                        // A clone is added so the stored module does not hold the param object of
                        // newModuleDef.
                        if (newParamDef != null)
                            curModule.ParamDefinitions.Add(newParamDef.Clone());
                        break;
                    case DIFF_TYPE.NOT_FOUND:
                        //Remove param definition
                        IParamDefinition toRemParamDef = curModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                        if (toRemParamDef != null)
                            curModule.ParamDefinitions.Remove(toRemParamDef);
                        break;
                    case DIFF_TYPE.DIFFERENT:
                        //Copy values of the param definition
                        IParamDefinition upParamDef = newModuleDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                        IParamDefinition curParamDef = curModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == param.ParamId);
                        if (upParamDef != null && curParamDef != null)
                        {
                            // The replacement is appended, so a changed param moves to the end of
                            // the list.
                            curModule.ParamDefinitions.Remove(curParamDef);
                            curModule.ParamDefinitions.Add(upParamDef.Clone());
                        } 
                        break;
               }
            }
           
            retVal.LogSuccess();

            return retVal;
        }

        /// <summary>
        /// Helper to identify new params are added in the patch definition
        /// </summary>
        /// <param name="toBeUpdatedModule">Module to be updated</param>
        /// <param name="diffModuleParam">List of params with diff code</param>
        /// <returns>Flag whether the case is new params is else modified params</returns>
        private bool AreNewParams(IModuleDefinition toBeUpdatedModule, Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam)
        {
            // The count check runs first. foreach casts each key to IParamDefinition, so keys are
            // expected to be param definitions.
            if (toBeUpdatedModule.ParamDefinitions.Count != diffModuleParam.Count)
                return false;

            bool isNewParams = true;

            foreach (IParamDefinition diffParam in diffModuleParam.Keys)
            {
                if (diffModuleParam[diffParam] != DIFF_TYPE.NEW)
                {
                    isNewParams = false;
                    break;
                }
            }

            return isNewParams;
        }

        /// <summary>
        /// Update the parameter cal data 
        /// </summary>
        /// <param name="newParam">New parameter</param>
        /// <param name="curParam">Existing parameter</param>
        /// <param name="tableID">Table identifier</param>
        /// <param name="primaryIdx">Primary indices</param>
        /// <param name="secIdx">Secondary indices</param>
        /// <returns>Result of the operation</returns>
        private QSMResult UpdateParamData(IParamDefinition newParam, IParamDefinition curParam, DefaultDataDependencies defaultDependencies, ACDBFileManagerNS.IACDBFileManager afm, uint tableID, ACDBFileManagerNS.PrimaryIndices primaryIdx, ACDBFileManagerNS.SecondaryIndices secIdx)
        {
            QSMResult retVal = new QSMResult();
            string error = null;

            // Cal data is rewritten only when the new param has a version that differs from the
            // current one and gives both the byte start and the length. Otherwise the method
            // succeeds without writing.
            if (newParam.Version != null && newParam.Version != curParam.Version
                && newParam.VersionByteStart.HasValue && newParam.VersionByteLength.HasValue)
            {
                //Update parameter version
                UInt32 version = newParam.Version.Value;
                UInt32 versionStart = (UInt32)newParam.VersionByteStart;
                UInt32 versionLen = (UInt32)newParam.VersionByteLength;

                byte[] oldData = null;
                byte[] updatedData = null;

                // Reads the stored payload for this table entry. It is parsed against the current
                // definition, and a parse failure stops before anything is written.
                QSM_RESULT res = afm.GetCalData(tableID, primaryIdx, secIdx, out oldData);

                Boolean parserRes = curParam.ParsePayload(oldData, out error);

                if (parserRes == false)
                {
                    retVal.LogError(QSM_RESULT.ERROR_MDW_PARSE_PARAM);
                    return retVal;
                }

                //Allocate default payload based on new param def
                IParamDefinition cloneParamDef = curParam.Clone();
                if (cloneParamDef is DSPParamDefinition)
                {
                    DSPParamDefinition dspParamDef = cloneParamDef as DSPParamDefinition;

                    if (newParam.ElementsList.Count > curParam.ElementsList.Count)
                    {
                        for (int index = curParam.ElementsList.Count; index < newParam.ElementsList.Count; index++)
                        {
                            IBaseElement eleCopy = newParam.ElementsList[index].Clone();
                            dspParamDef.ElementsList.Add(eleCopy);
                        }
                    }
                    else
                    {
                        while (dspParamDef.ElementsList.Count != newParam.ElementsList.Count)
                        {
                            dspParamDef.ElementsList.RemoveAt(dspParamDef.ElementsList.Count - 1);
                        }
                    }

                    // The written payload is the default for the resized definition; oldData is
                    // only parsed and none of its bytes are copied across.
                    dspParamDef.GetDefaultPayload(defaultDependencies, out updatedData);

                    //Make sure to copy to version start byte and length
                    byte[] versionBytes = BitConverter.GetBytes(version);

                    if (versionLen <= versionBytes.Length)
                    {
                        Array.Copy(versionBytes, 0, updatedData, versionStart, versionLen);
                    }

                    res = afm.SetCalData(tableID, primaryIdx, secIdx, updatedData, false);

                }

                // For a definition that is not a DSPParamDefinition, nothing is written, and res
                // still holds the GetCalData status.
                if (res != QSM_RESULT.SUCCESS)
                {
                    retVal.LogError(res, "Error updating cal data!");
                    return retVal;
                }
            }

            retVal.LogSuccess();

            return retVal;
        }

        public QSMResult GetTableDefinition(uint tableId, out ACDBFileManagerNS.TableDefinition tableDefinition)
        {
            List<ACDBFileManagerNS.TableDefinition> tableDefinitions;

            // Loads every table definition and takes the first with a matching TableID. The out
            // value is null both when loading fails and when no table matches.
            QSMResult retVal = GetTableDefinitions(out tableDefinitions);
            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                tableDefinition = tableDefinitions.Find(item => item.TableID == tableId);
                if (tableDefinition == null)
                {
                    retVal.LogError(QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, "Unable to find the Table Definition");
                }
            }
            else
            {
                tableDefinition = null;
            }

            return retVal;

        }

        public QSMResult GetTableDefinitions(out List<ACDBFileManagerNS.TableDefinition> lstTableDefs)
        {
            QSMResult retVal = new QSMResult();

            // The definitions manager's status code is carried into the result either way, so
            // callers can tell failure causes apart.
            QSM_RESULT res = m_definitionsManager.GetAllTableDefinitions(out lstTableDefs);

            if (res == QSM_RESULT.SUCCESS)
            {
                retVal.LogSuccess();
            }
            else
            {
                retVal.LogError(res, "Error parsing table definitions.");
            }

            return retVal;
        }

        public QSMResult GetIndexName(ACDBFileManagerNS.TABLE_INDEX indexType, UInt32 IndexValue, out string indexName, bool isLongName = false)
        {
            QSMResult retVal = new QSMResult();
            QSM_RESULT res;
            // Module and param names are resolved in this class, and instance names are built from
            // the value (3 gives "Instance_3"). All other index types go to the definitions
            // manager, the only path that uses isLongName.
            if (indexType == ACDBFileManagerNS.TABLE_INDEX.MODULE)
            {
                res = GetModuleName(IndexValue, out indexName);
            }
            else if (indexType == ACDBFileManagerNS.TABLE_INDEX.PARAM)
            {
                res = GetParamName(IndexValue, out indexName);
            }
            else if (indexType == ACDBFileManagerNS.TABLE_INDEX.INSTANCE)
            {
                indexName = "Instance_" + IndexValue;
                res = QSM_RESULT.SUCCESS;
            }
            else
            {
                res = m_definitionsManager.GetIndexName(indexType, IndexValue, out indexName, isLongName);
            }

            if (res != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(res, "Could not return name for index type: " + indexType.ToString() + " Value: " + IndexValue);
            }
            else
            {
                retVal.LogSuccess();
            }

            return retVal;
        }

        /// <summary>
        /// Resolves a name in three steps: the topology ID from the table and its indices, then the
        /// processor ID from the topology, module and instance, then the module name for that
        /// processor cast to DSP_TYPE.
        /// </summary>
        public QSMResult GetModuleName(UInt32 tblID, ACDBFileManagerNS.Indices idx, out string modName)
        {
            QSMResult retVal = new QSMResult();
            ushort? procID = null;
            var topoID = default(uint?);

            // Stays empty unless every step finds its value. If the indices lack a module or
            // instance, the topology lookup result is returned with an empty name.
            modName = "";

            retVal = GetTopologyIDfromTableandIndices(tblID, idx, out topoID);

            if (retVal.Code == QSM_RESULT.SUCCESS && topoID != null && idx.IndicesList.ContainsKey(ACDBFileManagerNS.TABLE_INDEX.INSTANCE) && idx.IndicesList.ContainsKey(ACDBFileManagerNS.TABLE_INDEX.MODULE))
            {
                UInt32 modID = idx.IndicesList[ACDBFileManagerNS.TABLE_INDEX.MODULE];

                retVal = m_definitionsManager.GetProcIDFromTopologyModuleInstanceIDs(
                                                                                        topoID.Value,
                                                                                        idx.IndicesList[ACDBFileManagerNS.TABLE_INDEX.MODULE],
                                                                                        idx.IndicesList[ACDBFileManagerNS.TABLE_INDEX.INSTANCE],
                                                                                        out procID);

                // Without a processor ID, the result of the processor lookup is returned and no
                // name is set.
                if (procID != null)
                {
                    retVal = GetModuleNameFromDefinition((DSP_TYPE)procID, modID, out modName);
                }
            }
            return retVal;
        }

    }
}
        #endregion

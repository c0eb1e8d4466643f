/*
 * Applies a batch of module-definition changes (add, delete, update) to the WDSP tuning session
 * held by the codec plugin host, and carries them into per-instance calibration and use-case data
 * through the graph editor host. SetModuleList is the entry point. It handles the add, delete and
 * update lists in that fixed order, and for deletes and updates it does the graph-side work before
 * recording the change with SetUpdatedModuleInfo. UpdateWDSPModules diffs an incoming definition
 * against the session's copy. It patches description fields until they compare as SAME, then sends
 * each parameter difference to an add, version-update or delete helper that loops over the
 * module's instances. Every step reports through CPResult, and a failing delete or update step
 * ends the whole batch at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.GraphEditor;

namespace CodecPlugin
{
    /// <summary>
    /// Holds the two hosts passed to its constructor and works through them. Module definitions and
    /// calibration data go through the codec plugin host, while instance lists, use-case data and
    /// metadata go through the graph editor host.
    /// </summary>
    class DataUpdateWizardHost
    {
        /// <summary>
        /// Gives access to cphWdspTuningHandle, which every method uses for session definitions and
        /// calibration data reads, writes and deletes.
        /// </summary>
        private ICodecPluginHost m_iCPH;
        private ILogger _logger;

        /// <summary>
        /// Supplies the instance IDs in use for a module, per-device use-case info, per-instance
        /// metadata changes and module data deletion.
        /// </summary>
        private GraphEditorPluginHost m_graphPluginHost;

        public DataUpdateWizardHost(ICodecPluginHost iCPH, GraphEditorPluginHost graphPluginHost)
        {
            m_iCPH = iCPH;
            _logger = Logger.Instance;
            m_graphPluginHost = graphPluginHost;
        }


        /// <summary>
        /// Processes the ADD, DELETE and UPDATE entries of the map, and fills resultSummary with
        /// one true/false flag per module for each action present. A missing key is skipped and
        /// gets no summary entry. A module listed twice in one list makes Dictionary.Add throw.
        /// Example: ADD = [A, B] where SetUpdatedModuleInfo fails for B gives resultSummary[ADD] =
        /// {A: true, B: false}, and the result carries the error "Unable to add new module ID:"
        /// with B's ID. The loop keeps going after such a failure.
        /// </summary>
        internal CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            CPResult result = new CPResult();

            //Initialize the result summary.
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>>();

            IList<IModuleDefinition> modules = null;
            bool tempResult;


            // The actions always run in this order, ADD then DELETE then UPDATE, whatever order
            // the map holds. So a module that is both deleted and updated is deleted first.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.ADD))
            {
                resultSummary.Add(ACTION_TYPE.ADD, new Dictionary<IModuleDefinition, bool>());
                modules = actionTypeToModuleListMap[ACTION_TYPE.ADD];

                foreach (IModuleDefinition moduleDef in modules)
                {
                    // Adds need no graph-side work here, so the tuning handle is told directly.
                    tempResult = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP, ACTION_TYPE.ADD, moduleDef);
                    if (tempResult == false)
                    {
                        resultSummary[ACTION_TYPE.ADD].Add(moduleDef, false);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to add new module ID:" + moduleDef.ModuleId);
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.ADD].Add(moduleDef, true);
                    }
                }
            }

            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.DELETE))
            {
                resultSummary.Add(ACTION_TYPE.DELETE,  new Dictionary<IModuleDefinition, bool>());
                modules = actionTypeToModuleListMap[ACTION_TYPE.DELETE];

                foreach (IModuleDefinition moduleDef in modules)
                {
                    // Graph data is removed before the session is told of the delete. On failure
                    // the method returns deleteResult straight away. resultSummary then stays
                    // partly filled and any later DELETE or UPDATE modules are not processed.
                    CPResult deleteResult = deleteWDSPModules(moduleDef);
                    if (deleteResult.Code != CPResult.ERROR_CODE.SUCCESS)
                        return deleteResult;

                    tempResult = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP, ACTION_TYPE.DELETE, moduleDef);
                    if (tempResult == false)
                    {
                        resultSummary[ACTION_TYPE.DELETE].Add(moduleDef, false);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to delete module ID:" + moduleDef.ModuleId);
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.DELETE].Add(moduleDef, true);
                    }
                }
            }

            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.UPDATE))
            {
                resultSummary.Add(ACTION_TYPE.UPDATE, new Dictionary<IModuleDefinition, bool>());
                modules = actionTypeToModuleListMap[ACTION_TYPE.UPDATE];

                foreach (IModuleDefinition moduleDef in modules)
                {
                    // Same early-return rule as deletes: if the session-side diff and the
                    // calibration changes fail, the session is not told and the rest of the batch
                    // is dropped.
                    CPResult updateResult = UpdateWDSPModules(moduleDef);
                    if (updateResult.Code != CPResult.ERROR_CODE.SUCCESS)
                        return updateResult;

                    tempResult = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP, ACTION_TYPE.UPDATE, moduleDef);
                    if (tempResult == false)
                    {
                        resultSummary[ACTION_TYPE.UPDATE].Add(moduleDef, false);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to update module ID:" + moduleDef.ModuleId);
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.UPDATE].Add(moduleDef, true);
                    }
                }
            }

            // Carries the error set by any SetUpdatedModuleInfo failure. If none failed, it is the
            // CPResult as constructed. Per-module outcomes are in resultSummary.
            return result;
        }

        /// <summary>
        /// Compare the saved updates to the DSP's module descriptors
        /// Update the appropriate pieces of the module descriptor
        /// </summary>
        /// <param name="toBeUpdatedModule">The updated module.</param>
        /// <returns></returns>
        private CPResult UpdateWDSPModules(IModuleDefinition toBeUpdatedModule)
        {
            // A null module is an error here, unlike deleteWDSPModules, which treats null as
            // success.
            CPResult result = new CPResult();
            if (toBeUpdatedModule == null)
            {
                result.SetResult(
                    CPResult.RESULT_TYPE.ERROR,
                    CPResult.ERROR_CODE.UNKNOWN,
                    "Module cannot be null");
                return result;
            }

            IList<IModuleDefinition> modules = null;
            // Loads the current session definitions. If this fails, the result gets an error code
            // and type but no description.
            bool tempResult = m_iCPH.cphWdspTuningHandle.GetDefinitionsFromSession(DSP_TYPE.WDSP, out modules);
            if(!tempResult)
            {
                result.Code = CPResult.ERROR_CODE.UNKNOWN;
                result.Type = CPResult.RESULT_TYPE.ERROR;
                return result;
            }

            // The session copy is found by ModuleId. Changes are applied to this object itself, so
            // the session's definition is edited in place.
            IModuleDefinition currentModule = modules.FirstOrDefault(
                X => {
                    return X.ModuleId == toBeUpdatedModule.ModuleId;
                });

            // A module that is not in the session is left alone, and the result returns as
            // constructed.
            if(currentModule == null) {
                return result;
            }

            /* General diff - update info of the module */
            Dictionary<IParamDescription, DIFF_TYPE> moduleParamDescriptionDifferenceMap = null;

            // CompareModuleDescription reports one difference per call. Each case copies that one
            // field onto currentModule, so the next comparison moves on to the next difference.
            // Every handled case must clear its own difference, or the loop would not move on.
            // Example: if name and description differ, the first pass sets the name, the second
            // sets the description, and the third compare returns SAME.
            DIFF_CODE temp = toBeUpdatedModule.CompareModuleDescription(DSP_TYPE.WDSP, currentModule);
            while (temp != DIFF_CODE.SAME)
            {
                switch (temp)
                {
                    // A difference in module ID ends the update with an error and logs it. Fields
                    // already copied in earlier passes stay changed.
                    case DIFF_CODE.MODULE_ID:
                        Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD", "Module ID cannot be changed");
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Module ID cannot be changed");
                        return result;

                    case DIFF_CODE.MODULE_NAME:
                        currentModule.SetModuleName(toBeUpdatedModule.ModuleName);
                        break;

                    case DIFF_CODE.MODULE_DISPLAYNAME:
                        currentModule.SetModuleDisplayName(toBeUpdatedModule.ModuleDisplayName);
                        break;

                    case DIFF_CODE.MODULE_DESCRIPTION:
                        currentModule.ModuleDescription = toBeUpdatedModule.ModuleDescription;
                        break;

                    case DIFF_CODE.MODULE_INFO_PINTYPE:
                        currentModule.ModuleInfo.PinInfo.SetPinType(toBeUpdatedModule.ModuleInfo.PinInfo.PinType);
                        break;

                    case DIFF_CODE.MODULE_INFO_METADATA:
                        // The new metadata is pushed to every instance through the graph host
                        // before it is stored on the session definition. A graph failure therefore
                        // leaves the definition's metadata unchanged.
                        result = UpdateWDSPModuleInfoMetaData(currentModule.ModuleId, toBeUpdatedModule.ModuleInfo.MetaData);
                        if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                            return result;

                        currentModule.ModuleInfo.SetMetaData(toBeUpdatedModule.ModuleInfo.MetaData);
                        break;

                    // Only the definition's PID framework value changes; no instance or
                    // calibration data is touched.
                    case DIFF_CODE.MODULE_INFO_PIDFWK:
                        currentModule.ModuleInfo.SetPidFwk(toBeUpdatedModule.ModuleInfo.PidFwk);
                        break;

                    case DIFF_CODE.MODULE_INFO_INPUTPINS:
                        // Pin differences are fixed by editing currentModule's input pin object in
                        // place. This continues until Pin.AreEqual reports SAME or a pin ID change
                        // aborts.
                        result = UpdateWDSPModuleInfoPins(toBeUpdatedModule.ModuleInfo.PinInfo.InputPins, currentModule.ModuleInfo.PinInfo.InputPins);
                        if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                            return result;
                        break;

                    case DIFF_CODE.MODULE_INFO_OUTPUTPINS:
                        result = UpdateWDSPModuleInfoPins(toBeUpdatedModule.ModuleInfo.PinInfo.OutputPins, currentModule.ModuleInfo.PinInfo.OutputPins);
                        if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                            return result;
                        break;

                    // Any diff code without a case here, including the pin-level codes, aborts the
                    // update with a logged error.
                    default:
                        Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD", "Unknown diff_code: " + temp);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unknown diff_code: " + temp);
                        return result;
                } /* End of switch */
                // Compare again now module info has been updated
                temp = toBeUpdatedModule.CompareModuleDescription(DSP_TYPE.WDSP, currentModule);
            } /* End of while */

            /* Single module description checks passed. Now check parameter definitions */
            temp = currentModule.CompareTo(DSP_TYPE.WDSP, toBeUpdatedModule, out moduleParamDescriptionDifferenceMap);

            // CompareTo maps each parameter description to how it differs. As handled below, NEW
            // is looked up in the incoming module and written to every instance, DIFFERENT may
            // rewrite version bytes, and NOT_FOUND deletes that parameter's calibration data. A
            // null map or a SAME result skips all parameter work.
            if (temp != DIFF_CODE.SAME && moduleParamDescriptionDifferenceMap != null)
            {
                foreach (IParamDescription paramDescription in moduleParamDescriptionDifferenceMap.Keys)
                {
                    DIFF_TYPE diffValue = moduleParamDescriptionDifferenceMap[paramDescription];
                    switch (diffValue)
                    {
                        case DIFF_TYPE.NEW:

                            // If the incoming module has no definition with this ParamId, the NEW
                            // entry is passed over without an error.
                            IParamDefinition toBeUpdatedParamDefinition = toBeUpdatedModule.ParamDefinitions.FirstOrDefault(
                                X =>
                                {
                                    return X.ParamId == paramDescription.ParamId;
                                });

                            if (toBeUpdatedParamDefinition != null)
                            {
                                // The incoming definition's BasicDefaultData becomes the initial
                                // calibration payload for every instance of the module.
                                result = AddWDSPParam(currentModule.ModuleId, paramDescription.ParamId, toBeUpdatedParamDefinition.BasicDefaultData);
                                if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                    return result;
                            }

                            break;

                        case DIFF_TYPE.DIFFERENT:
                            // Only a version change leads to calibration writes; other differences
                            // in the definition do not touch instance data.
                            result = UpdateWDSPParam(toBeUpdatedModule, currentModule, paramDescription.ParamId);
                            if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                return result;
                            break;

                        case DIFF_TYPE.NOT_FOUND:
                            result = DeleteWDSPParam(currentModule.ModuleId, paramDescription.ParamId);
                            if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                return result;
                            break;

                        case DIFF_TYPE.SAME:
                            // Matching parameters need no work, so the loop goes on to the next
                            // key.
                            continue;

                        default:
                            Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD", "Unknown diff_code: " + temp);
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unknown diff_code: " + temp);
                            return result;
                    }
                }
            }
            // Returns the result of the last helper call, or the one set earlier in the method if
            // no helper ran.
            return result;
        }

        /// <summary>
        /// Updates the wdsp param.
        /// </summary>
        /// <param name="newModule">The new module.</param>
        /// <param name="oldModule">The old module.</param>
        /// <param name="paramID">The param ID.</param>
        /// <returns></returns>
        private CPResult UpdateWDSPParam(IModuleDefinition newModule, IModuleDefinition oldModule, uint paramID)
        {
            // Both lookups expect paramID to exist in both modules. If either is missing,
            // FirstOrDefault returns null and the property access below throws.
            CPResult result = new CPResult();
            IParamDefinition newParamDefinition = newModule.ParamDefinitions.FirstOrDefault(
                X =>
                {
                    return X.ParamId == paramID;
                });

            IParamDefinition oldParamDefinition = oldModule.ParamDefinitions.FirstOrDefault(
                X =>
                {
                    return X.ParamId == paramID;
                });

            // Version is nullable, so this is true when the new version is set and the old one is
            // null or holds another value. Example: new 3 and old 2 passes; new null never passes.
            if (newParamDefinition.Version != null && //new version must be set
                newParamDefinition.Version != oldParamDefinition.Version)
            {
                /* version has changed */
                uint version = newParamDefinition.Version.Value;

                // Without both a byte start and a byte length, the place to write the version is
                // unknown, so no calibration data is changed.
                if (newParamDefinition.VersionByteStart != null && newParamDefinition.VersionByteLength != null)
                {
                    uint versionByteStart = newParamDefinition.VersionByteStart.Value;
                    uint versionBytesLength = newParamDefinition.VersionByteLength.Value;
                    result = UpdateWDSPParamVersion(oldModule.ModuleId, paramID, version, newParamDefinition.BasicDefaultData, versionByteStart, versionBytesLength);
                    if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                        return result;
                }
            }
            oldParamDefinition = newParamDefinition;
            return result;
        }

        /// <summary>
        /// Rewrites the version field inside the stored calibration payload of every instance in
        /// use. Each new payload is as long as the incoming default payload. Example: default 8
        /// bytes, existing 6 bytes, newVersion 3, start 4, length 2. Bytes 0 to 5 come from the
        /// existing data and bytes 6 and 7 from the default. Then bytes 4 and 5 become the first
        /// two bytes of 3 as given by BitConverter.
        /// </summary>
        private CPResult UpdateWDSPParamVersion(uint moduleID, uint paramID, uint newVersion, byte[] payload, uint versionByteStart, uint versionBytesLength)
        {
            CPResult result = new CPResult();
            List<uint> instanceIDList = null;
            // Instance IDs come from the graph editor host. If that lookup fails, its description
            // is passed on as the error text.
            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIDList);
            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, geResult.Description);
                return result;
            }

            foreach (uint instanceID in instanceIDList)
            {
                PrimaryIndices pIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                PrimaryIndices primaryIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                SecondaryIndices secIndices = new SecondaryIndices(new uint[] { paramID });
                Indices idxs = new Indices(new Dictionary<TABLE_INDEX, uint>{
                                                                                {TABLE_INDEX.MODULE, moduleID},
                                                                                {TABLE_INDEX.INSTANCE,instanceID},
                                                                                {TABLE_INDEX.PARAM,paramID}
                                                                            });
                byte[] existingPayloadInDSP = null;
                m_iCPH.cphWdspTuningHandle.GetCalData(33u, idxs, out existingPayloadInDSP);


                byte[] newPayloadForDSP = new byte[payload.Length];
                // When the stored payload is longer, it is cut to the new length. Otherwise the
                // default payload is laid down first and the stored bytes are copied over its
                // front. Existing values stay, and any new trailing bytes take their defaults.
                if (existingPayloadInDSP.Length > payload.Length)
                {
                    Array.Copy(existingPayloadInDSP, 0, newPayloadForDSP, 0, newPayloadForDSP.Length);
                }
                else
                {
                    Array.Copy(payload, 0, newPayloadForDSP, 0, newPayloadForDSP.Length);
                    Array.Copy(existingPayloadInDSP, 0, newPayloadForDSP, 0, existingPayloadInDSP.Length);
                }

                // BitConverter gives 4 bytes for a uint, in the machine's byte order
                // (little-endian on common platforms). A field wider than 4 bytes makes this
                // instance be skipped.
                byte[] version = BitConverter.GetBytes(newVersion);
                if (versionBytesLength > version.Length)
                    continue;

                // Copies the low versionBytesLength bytes of the version to versionByteStart. If
                // start plus length runs past the payload, Array.Copy throws.
                Array.Copy(version, 0, newPayloadForDSP, versionByteStart, versionBytesLength);
                m_iCPH.cphWdspTuningHandle.SetCalData(33u, idxs, newPayloadForDSP, false);
            }
            return result;
        }

        /// <summary>
        /// Deletes the param.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="paramID">The param ID.</param>
        /// <returns></returns>
        private CPResult DeleteWDSPParam(uint moduleID, uint paramID)
        {
            // Removes one parameter's calibration data from every instance in use. For each
            // instance it lists the secondary indices stored under (module, instance) and deletes
            // the entry whose first index is paramID.
            CPResult result = new CPResult();
            List<uint> instanceIDList = null;
            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIDList);
            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, geResult.Description);
                return result;
            }

            foreach (uint instanceID in instanceIDList)
            {
                PrimaryIndices pIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                PrimaryIndices primaryIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                List<SecondaryIndices> secIndicesList;
                bool cphResult = m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(33u, primaryIndices, out secIndicesList);
                // A failed lookup stops the loop. Instances already handled keep their deletions.
                if (!cphResult)
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to get secondary indices for module: " + moduleID);
                    return result;
                }

                foreach (SecondaryIndices secIndices in secIndicesList)
                {
                    // The first secondary index holds the parameter ID, matching the
                    // single-element SecondaryIndices used when parameters are added.
                    if (paramID == secIndices.IdxValueList[0])
                    {
                        Dictionary<TABLE_INDEX, uint> IDTableIndexValue = new Dictionary<TABLE_INDEX, uint>();
                        IDTableIndexValue.Add(TABLE_INDEX.MODULE, moduleID);
                        IDTableIndexValue.Add(TABLE_INDEX.INSTANCE, instanceID);
                        IDTableIndexValue.Add(TABLE_INDEX.PARAM, paramID);
                        Indices idxs = new Indices(IDTableIndexValue);
                        m_iCPH.cphWdspTuningHandle.DeleteCalData(33u, idxs);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the param.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="paramID">The param ID.</param>
        /// <param name="payload">The payload.</param>
        /// <returns></returns>
        private CPResult AddWDSPParam(uint moduleID, uint paramID, byte[] payload)
        {
            // Writes the same payload for the new parameter under (module, instance, param) for
            // every instance in use. If no instances are in use, nothing is written and the result
            // returns as constructed.
            CPResult result = new CPResult();

            List<uint> instanceIDList = null;
            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIDList);
            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, geResult.Description);
                return result;
            }

            foreach (uint instanceID in instanceIDList)
            {
                PrimaryIndices pIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                PrimaryIndices primaryIndices = new PrimaryIndices(new uint[] { moduleID, instanceID });
                SecondaryIndices secIndices = new SecondaryIndices(new uint[] { paramID });
                Dictionary<TABLE_INDEX, uint> IDTableIndexValue = new Dictionary<TABLE_INDEX, uint>();
                IDTableIndexValue.Add(TABLE_INDEX.MODULE, moduleID);
                IDTableIndexValue.Add(TABLE_INDEX.INSTANCE, instanceID);
                IDTableIndexValue.Add(TABLE_INDEX.PARAM, paramID);
                Indices idxs = new Indices(IDTableIndexValue);
                m_iCPH.cphWdspTuningHandle.SetCalData(33u, idxs, payload, true);
            }
            return result;
        }

        /// <summary>
        /// Updates the wdsp PIDFWK.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="oldPidFwk">The old pid FWK.</param>
        /// <param name="newPidFwk">The new pid FWK.</param>
        /// <returns></returns>
        private CPResult UpdateWDSPPIDFWK(uint moduleID, uint oldPidFwk, uint newPidFwk)
        {
            CPResult result = new CPResult();
            return result;
        }

        private CPResult UpdateWDSPModuleInfoMetaData(uint moduleID, ushort metaData)
        {
            // Instance IDs here come from the module-instance combinations global property, not
            // from GetInstanceIdsInUse as in the parameter helpers.
            CPResult result = new CPResult();
            bool bResult;
            PropertyData propData;
            bResult = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(GraphEditorPluginHost.MODULE_INSTANCE_COMNINATIONS_INFO_PID, out propData);
            // The property must exist and be of type ModuleInstanceCombinationsInfo, or the
            // metadata update fails before any instance is touched.
            if (!bResult || propData == null)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Error getting module instance combinations property");
                return result;
            }

            if (!(propData is ModuleInstanceCombinationsInfo))
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Wrong type returned for module combinations property");
                return result;
            }

            string errorMsg = "";
            ModuleInstanceCombinationsInfo propData2 = (ModuleInstanceCombinationsInfo)propData;
            // A module with no entry in the combinations map has no instances to update, so the
            // result returns as constructed.
            if (propData2.Data.ContainsKey(moduleID))
            {
                List<uint> instanceIDList = propData2.Data[moduleID];
                foreach (uint instanceID in instanceIDList)
                {
                    // Instance IDs are narrowed to ushort, so a value above 65535 wraps in the
                    // default unchecked context. The first failure returns the graph host's
                    // message, and earlier instances keep the new metadata.
                    bResult = m_graphPluginHost.ModifyMetaData(moduleID, (ushort)instanceID, metaData, out errorMsg);
                    if (!bResult)
                    {
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, errorMsg);
                        return result;
                    }
                }
            }
            return result;
        }


        private CPResult UpdateWDSPModuleInfoPins(IPin newPins, IPin oldPins)
        {
            // Works like the description loop in UpdateWDSPModules. Pin.AreEqual reports one
            // difference per call, and each case copies that value onto oldPins so the next
            // comparison moves on. A pin ID change aborts instead.
            CPResult result = new CPResult();

            for (DIFF_CODE diffValue = Pin.AreEqual(newPins, oldPins); diffValue != DIFF_CODE.SAME; diffValue = Pin.AreEqual(newPins, oldPins))
            {
                switch (diffValue)
                {
                    case DIFF_CODE.MODULE_INFO_PINSIZE:
                        oldPins.SetPinIdSize(newPins.PinIdSize);
                        break;

                    case DIFF_CODE.MODULE_INFO_MAXPINS:
                        oldPins.SetMaxPins(newPins.MaxPins);
                        break;

                    case DIFF_CODE.MODULE_INFO_PINID:
                        Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD", "Module info pin ids cannot be changed");
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Module info pin ids cannot be changed");
                        return result;

                    case DIFF_CODE.MODULE_INFO_PINNAME:
                        // The names are set on oldPins itself through an alias, so the module
                        // definition that owns those pins is changed in place.
                        IPin toBeUpdatedPinInfo = oldPins;
                        toBeUpdatedPinInfo.SetPinNames(newPins.Pins);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the module.
        /// </summary>
        /// <param name="tobeDeletedModule">The tobe deleted module.</param>
        /// <returns></returns>
        private CPResult deleteWDSPModules(IModuleDefinition tobeDeletedModule)
        {
            // A null module counts as success: the code is set to SUCCESS outright and nothing is
            // deleted.
            CPResult result = new CPResult();
            if (tobeDeletedModule == null)
            {
                result.Code = CPResult.ERROR_CODE.SUCCESS;
                return result;
            }
            UseCaseSgtInfo usecaseInfo = null;
            string errorMessage = null;
            List<uint> wdspDeviceList = null;
            // Walks every WDSP device and its use-case info. The data is nested as port direction,
            // then use-case ID/priority, then a list of (module ID, instance ID) pairs. Module
            // data is deleted for every pair whose module ID matches.
            m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out wdspDeviceList);
            foreach (uint deviceID in wdspDeviceList)
            {
                bool geResult = m_graphPluginHost.GetUseCaseInfo(deviceID, out errorMessage, out usecaseInfo);
                // Failing to read one device's use-case info stops the whole delete. Devices
                // already processed keep their deletions.
                if (!geResult)
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to get usecase info for device: " + deviceID);
                    return result;
                }

                //Remove modules and params for all applicable use cases
                foreach (uint portDir in usecaseInfo.Data.Keys)
                {
                    Dictionary<uint, List<KeyValuePair<uint, uint>>> data = usecaseInfo.Data[portDir];
                    foreach (uint usecaseIDPriority in data.Keys)
                    {
                        foreach (KeyValuePair<uint, uint> moduleIDInstanceID in usecaseInfo.Data[portDir][usecaseIDPriority])
                        {
                            if (tobeDeletedModule.ModuleId == moduleIDInstanceID.Key)
                            {
                                // Passes the device, port direction, use-case key and the pair's
                                // module and instance IDs, so only that one placement of the
                                // module is removed.
                                geResult = m_graphPluginHost.DeleteModuleData(deviceID, portDir, usecaseIDPriority, moduleIDInstanceID.Key, moduleIDInstanceID.Value, out errorMessage);
                                if (!geResult)
                                {
                                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unable to delete moduleID:" + moduleIDInstanceID.Key + " info for device: " + deviceID);
                                    return result;
                                }
                            }
                        }
                    }
                }
            }
            // With no failures this is the result as constructed. The caller checks it for SUCCESS
            // before telling the session of the delete.
            return result;
        }
    }
}

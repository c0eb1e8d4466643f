/*
 * Applies a batch of WDSP module-definition changes to the tuning session and to the per-instance
 * data held by the graph editor and the cal store. SetModuleList is the entry point. It always
 * handles the UPDATE list first, then DELETE, then ADD, and records a success flag for each
 * module. For DELETE and ADD modules it first carries the change into live instances, then reports
 * the module to the tuning handle. ADD modules go through UpdateWDSPModules, which reconciles
 * descriptor differences one at a time and then parameter differences, passing each to a helper
 * that works across every instance. The class keeps no state beyond the two hosts given to its
 * constructor.
 */
#region manv
using System;
using System.Runtime.Remoting.Messaging;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Collections.Generic;
using System.Linq;
#endregion
namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    /// <summary>
    /// Each method reports its own failures through a CPResult and returns at the first failing
    /// step, so changes already made stay applied.
    /// </summary>
    internal class DataUpdateWizardHost
    {
        #region Private memebers
        /// <summary>
        /// Cal table used by every GetCalData, SetCalData, DeleteCalData and
        /// GetCodecSecondaryIndicesList call in this class; rows in it are addressed by module,
        /// instance and param IDs.
        /// </summary>
        private const uint CODEC_SQ_TABLE_ID = 33;
        /// <summary>
        /// Codec global property read by UpdateWDSPModuleInfoMetaData; the value must come back as
        /// a ModuleInstanceCombinationsInfo whose Data maps module IDs to instance IDs.
        /// </summary>
        private const uint MODULE_INSTANCE_LIST_PROP_ID = 78403;

        /// <summary>
        /// Its cphWdspTuningHandle supplies the session's module definitions, the WDSP device list,
        /// the cal store and the final SetUpdatedModuleInfo bookkeeping.
        /// </summary>
        private ICodecPluginHost m_iCPH;
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies the instance IDs in use and the use-case data, and applies metadata changes and
        /// module-data deletions to live instances.
        /// </summary>
        private GraphEditorPluginHost m_graphPluginHost;
        #endregion

        #region Constructor
        /// <summary>
        /// Neither host is checked here; a null host surfaces as a NullReferenceException in the
        /// first method that uses it.
        /// </summary>
        public DataUpdateWizardHost(ICodecPluginHost iCPH, GraphEditorPluginHost graphPluginHost)
        {
            m_iCPH = iCPH;
            _logger = Logger.Instance;
            m_graphPluginHost = graphPluginHost;
            
        }
        #endregion

        #region Internal member function
        /// <summary>
        /// Keys missing from the map are skipped and get no summary entry. resultSummary is
        /// assigned before any work, so an early return still hands back the entries recorded so
        /// far. For example, take a DELETE list [A, B] where removing B's instances fails. A is
        /// deleted and marked true. The call then returns B's error, with no DELETE entry for B and
        /// no ADD processing at all.
        /// </summary>
        internal CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            CPResult result = new CPResult();
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>>();
            IList<IModuleDefinition> moduleList = null;
            bool status;

            // UPDATE modules are only passed to the tuning handle; no definition comparison and no
            // instance data change happens for them.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.UPDATE))
            {
                resultSummary.Add(ACTION_TYPE.UPDATE, new Dictionary<IModuleDefinition, bool>());

                moduleList = actionTypeToModuleListMap[ACTION_TYPE.UPDATE];

                // The module object is the summary key, so a module that equals one already
                // recorded in the same list makes Dictionary.Add throw.
                foreach (var module in moduleList)
                {
                     status = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP,
                        ACTION_TYPE.UPDATE, module);
                    if (!status)
                    {
                        // The result keeps the error from the last failed module. A later
                        // successful deleteWDSPModules or UpdateWDSPModules call does not replace it.
                        resultSummary[ACTION_TYPE.UPDATE].Add(module, false);
 
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD,
                            "Unable to add new module ID:" + module.ModuleId);
 
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.UPDATE].Add(module, true);
                    }
                }
            }

            // Each DELETE module's instances are removed from every use case before the tuning
            // handle drops the definition. A failure in that first step aborts the whole call and
            // returns that helper's result.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.DELETE))
            {
                resultSummary.Add(ACTION_TYPE.DELETE, new Dictionary<IModuleDefinition, bool>());

                moduleList = actionTypeToModuleListMap[ACTION_TYPE.DELETE];

                foreach (var module in moduleList)
                {
                    // Delete modules from each use case it is used inside
                    CPResult deleteResult = deleteWDSPModules(module);
                    if (deleteResult.Code != CPResult.ERROR_CODE.SUCCESS)
                    {
                        return deleteResult;
                    }

                    // Delete modules from all the lists
                    status = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP,
                        ACTION_TYPE.DELETE, module);
                    // A failed SetUpdatedModuleInfo does not stop the loop; the module is marked
                    // false and the next one is processed.
                    if (!status)
                    {
                        resultSummary[ACTION_TYPE.DELETE].Add(module, false);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD,
                            "Unable to delete module ID:" + module.ModuleId);
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.DELETE].Add(module, true);
                    }
                }
            }
            // Each ADD module is first reconciled with the session definition that has the same
            // ID. Any error from that step returns at once, so the remaining ADD modules are not
            // processed.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.ADD))
            {
                resultSummary.Add(ACTION_TYPE.ADD, new Dictionary<IModuleDefinition, bool>());

                moduleList = actionTypeToModuleListMap[ACTION_TYPE.ADD];

                foreach (var module in moduleList)
                {
                    CPResult updateResult = UpdateWDSPModules(module);
                    if (updateResult.Code != CPResult.ERROR_CODE.SUCCESS)
                    {
                        return updateResult;
                    }

                    status = m_iCPH.cphWdspTuningHandle.SetUpdatedModuleInfo(DSP_TYPE.WDSP,
                        ACTION_TYPE.ADD, module);
                    if (!status)
                    {
                        resultSummary[ACTION_TYPE.ADD].Add(module, false);
                        result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD,
                            "Unable to update module ID:" + module.ModuleId);
                    }
                    else
                    {
                        resultSummary[ACTION_TYPE.ADD].Add(module, true);
                    }

                }
            }

            

            // Early returns above pass back the helper's own result instead of this one, so the
            // caller sees either a helper failure or the SetUpdatedModuleInfo outcome.
            return result;
        }
        #endregion

        #region Private member functions

        /// <summary>
        /// Finds the session definition with the same module ID and brings it in line with
        /// toBeUpdatedModule. Module-level descriptor fields are handled first. Parameter
        /// differences come next and are written into each instance's cal data. A null module is an
        /// error.
        /// </summary>
        private CPResult UpdateWDSPModules(IModuleDefinition toBeUpdatedModule)
        {
            CPResult result = new CPResult();
            if (toBeUpdatedModule == null)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, "Module cannot be null");
                return result;
            }


            IList<IModuleDefinition> currentModuleDefinitionsList = null ;

            // get base module definition
            bool status =
                m_iCPH.cphWdspTuningHandle.GetDefinitionsFromSession(DSP_TYPE.WDSP,
                    out currentModuleDefinitionsList);

            // This failure is returned with code and type set but no description, unlike the other
            // error paths.
            if (!status)
            {
                result.Code = CPResult.ERROR_CODE.INVALID_PAYLOAD;
                result.Type = CPResult.RESULT_TYPE.ERROR;
                return result;
            }

            // Matching is by ModuleId alone; if the session held two definitions with the same ID,
            // only the first would be reconciled.
            var oldModule =
                currentModuleDefinitionsList.FirstOrDefault(
                    X => X.ModuleId == toBeUpdatedModule.ModuleId);

            // With no existing definition there is nothing to reconcile, and the module is left to
            // SetModuleList's SetUpdatedModuleInfo call.
            if (oldModule == null)
            {
                return result;
            }

            Dictionary<IParamDescription, DIFF_TYPE> paramDifferences = null;

            DIFF_CODE diffCode = toBeUpdatedModule.CompareModuleDescription(DSP_TYPE.WDSP, oldModule);

            // CompareModuleDescription reports one difference at a time. Each case must clear that
            // difference on oldModule, or the loop never ends, because the compare below repeats
            // until SAME.
            while (diffCode != DIFF_CODE.SAME)
            {
                switch (diffCode)
                {
                    // The definition was found by ModuleId, so any ID difference reported here is
                    // treated as fatal rather than applied.
                    case DIFF_CODE.MODULE_ID:
                        {
                            // Module ID cannot be changed.

                            Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD",
                                "Module ID cannot be changed");
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_DIFFCODE,
                                "Module ID cannot be changed");
                            return result;
                        }


                    // Name, display name, description, pin type and PidFwk changes only touch the
                    // definition object; no instance data is rewritten for them.
                    case DIFF_CODE.MODULE_NAME:
                        {
                            oldModule.SetModuleName(toBeUpdatedModule.ModuleName);

                            break;
                        }
                    case DIFF_CODE.MODULE_DISPLAYNAME:
                        {
                            oldModule.SetModuleDisplayName(toBeUpdatedModule.ModuleDisplayName);

                            break;
                        }
                    case DIFF_CODE.MODULE_DESCRIPTION:
                        {
                            oldModule.ModuleDescription = toBeUpdatedModule.ModuleDescription;
       
                            break;
                        }
                    case DIFF_CODE.MODULE_INFO_PINTYPE:
                        {
                            oldModule.ModuleInfo.PinInfo.SetPinType(toBeUpdatedModule.ModuleInfo.PinInfo.PinType);
                            break;
                        }

                    // The new metadata is pushed to every instance through the graph host before
                    // the definition object changes. If any instance refuses, the definition keeps
                    // its old metadata and the update stops on the nonzero code.
                    case DIFF_CODE.MODULE_INFO_METADATA:
                        {
                            // Update WDSP for this attribute

                            // Get all the instances for the given module ID
                            result =
                                UpdateWDSPModuleInfoMetaData(oldModule.ModuleId,
                                    toBeUpdatedModule.ModuleInfo.MetaData);

                            if (result.Code != 0)
                            {
                                return result;
                            }

                            oldModule.ModuleInfo.SetMetaData(toBeUpdatedModule.ModuleInfo.MetaData);

                            break;
                        }

                    case DIFF_CODE.MODULE_INFO_PIDFWK:
                        {
                            oldModule.ModuleInfo.SetPidFwk(toBeUpdatedModule.ModuleInfo.PidFwk);
                            break;
                        }

                    // UpdateWDSPModuleInfoPins edits oldModule's pin object through the reference
                    // passed in, so no assignment is needed afterwards.
                    case DIFF_CODE.MODULE_INFO_INPUTPINS:
                        {
                            result = UpdateWDSPModuleInfoPins(toBeUpdatedModule.ModuleInfo.PinInfo.InputPins,
                                oldModule.ModuleInfo.PinInfo.InputPins);
                            if (result.Code != 0)
                            {
                                return result;
                            }
                            break;
                        }
                    case DIFF_CODE.MODULE_INFO_OUTPUTPINS:
                        {
                            result = UpdateWDSPModuleInfoPins(toBeUpdatedModule.ModuleInfo.PinInfo.OutputPins,
                                oldModule.ModuleInfo.PinInfo.OutputPins);
                            if (result.Code != 0)
                            {
                                return result;
                            }
                            break;
                        }
                    // Any other diff code stops the update with INVALID_DIFFCODE instead of
                    // looping, since no case would clear it.
                    default:
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD",
                                "Unknown diff_code: " + diffCode);
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_DIFFCODE,
                                "Unknown diff_code: " + diffCode);
                            return result;
                        }
                }

                // Re-calculate differences for finer differences
                diffCode = toBeUpdatedModule.CompareModuleDescription(DSP_TYPE.WDSP, oldModule);
            }

            // once module descriptor is updated find out if any params have changed.
            diffCode = oldModule.CompareTo(DSP_TYPE.WDSP, toBeUpdatedModule, out paramDifferences);

            // paramDifferences maps each parameter description to how it differs between the two
            // definitions. A null map means there is nothing to apply. Entries are handled in the
            // map's enumeration order, and the first failure returns with earlier parameter
            // changes already written.
            if (diffCode != DIFF_CODE.SAME && paramDifferences !=null)
            {
                // There were some differences in the params.

                foreach (IParamDescription paramDescription in paramDifferences.Keys)
                {
                    var paramDiff = paramDifferences[paramDescription];

                    switch (paramDiff)
                    {
                        case DIFF_TYPE.NEW:
                            {
                                // The new parameter's BasicDefaultData becomes the initial cal
                                // value in every instance. If the ID is not found among the new
                                // module's ParamDefinitions, the entry is skipped without error.
                                var newParam =
                                    toBeUpdatedModule.ParamDefinitions.FirstOrDefault(
                                        X => X.ParamId == paramDescription.ParamId);

                                // add the new param to the wdsp
                                if (newParam != null)
                                {
                                    result = AddWDSPParam(oldModule.ModuleId, paramDescription.ParamId, newParam.BasicDefaultData);
                                    if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                    {
                                        return result;
                                    }
                                }
                                break;
                            }
                        case DIFF_TYPE.NOT_FOUND:
                            {
                                // delete the param from the wdsp
                                result = DeleteWDSPParam(oldModule.ModuleId, paramDescription.ParamId);
                                if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                {
                                    return result;
                                }
                                break;
                            }
                        case DIFF_TYPE.DIFFERENT:
                            {
                                // Find out if the param version has changed, if so call a function to update wdsp
                                result = UpdateWDSPParam(toBeUpdatedModule, oldModule, paramDescription.ParamId);
                                if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                                {
                                    return result;
                                }
                                break;
                            }
                        case DIFF_TYPE.SAME:
                            {
                                break;
                            }
                        default:
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD",
                                    "Unknown diff_code: " + diffCode);
                                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_DIFFCODE,
                                    "Unknown diff_code: " + diffCode);
                                return result;
                            }

                    }
                    
                }
            }
            return result;
        }

        /// <summary>
        /// Looks the parameter up by ID in both definitions. When the new definition carries a
        /// Version that differs from the old one, the version bytes are rewritten in every
        /// instance's stored data. No write happens when the new Version is null or equal.
        /// newParamDef must exist, and so must oldParamDef whenever the new Version is set, or the
        /// Version access throws.
        /// </summary>
        private CPResult UpdateWDSPParam(IModuleDefinition newModule, IModuleDefinition oldModule, uint paramID)
        {
            CPResult result = new CPResult();

            var newParamDef = newModule.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramID);

            var oldParamDef = oldModule.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramID);

            if (newParamDef.Version != null && (newParamDef.Version != oldParamDef.Version || newParamDef.Version == null))
            {
                // Version changed, need to update
                uint newVersion = (uint) newParamDef.Version;

                uint versionStart, versionLength;

                 // Both byte-position fields are needed to place the version inside the payload;
                 // if either is missing, the version change is written nowhere and the result
                 // stays as constructed.
                 if (newParamDef.VersionByteStart != null && newParamDef.VersionByteLength != null)
                 {
                     versionStart = (uint) newParamDef.VersionByteStart;
                     versionLength = (uint) (newParamDef.VersionByteLength);
                     result = UpdateWDSPParamVersion(oldModule.ModuleId, paramID, newVersion, newParamDef.BasicDefaultData, versionStart,
                         versionLength);
                     if (result.Code != CPResult.ERROR_CODE.SUCCESS)
                     {
                         return result;
                     }
                 }
                
            }
            oldParamDef = newParamDef;

            return result;
        }

        /// <summary>
        /// For each instance the graph host reports in use, reads the stored cal data, fits it to
        /// the default payload's length and stamps newVersion into it. Example: an 8-byte payload,
        /// 6 stored bytes, version 258, start 4 and length 2. newPayload starts as the 8 default
        /// bytes, and its first 6 bytes are replaced with the stored ones. The first 2 of the 4
        /// bytes BitConverter gives for 258 (02 01 00 00 on a little-endian machine) then land at
        /// offsets 4 and 5.
        /// </summary>
        private CPResult UpdateWDSPParamVersion(uint moduleID, uint paramID, uint newVersion, byte[] payload, uint versionByteStart, uint versionBytesLength)
        {
            CPResult result = new CPResult();

            List<uint> instanceIdsList = null;

            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIdsList);

            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, geResult.Description);
                return result;
            }

            foreach (var instanceID in instanceIdsList)
            {
                var p = new PrimaryIndices(new uint[] { moduleID, instanceID });
                var i = new PrimaryIndices(new uint[] { moduleID, instanceID });
                var s = new SecondaryIndices(new uint[] { paramID });
                // The cal row for this one instance of the parameter is addressed by its module,
                // instance and param IDs.
                var indices = new Indices(new Dictionary<TABLE_INDEX, uint>(){{TABLE_INDEX.MODULE, moduleID},{TABLE_INDEX.INSTANCE, instanceID},{TABLE_INDEX.PARAM, paramID}});

                // Check the data in wdsp
                byte[] configData = null;
                m_iCPH.cphWdspTuningHandle.GetCalData(CODEC_SQ_TABLE_ID, indices, out configData);

                // pad the payload from basic default data
                byte[] newPayload = new byte[payload.Length];

                // Stored data longer than the default payload is cut to the payload's length.
                // Shorter stored data keeps its bytes at the front and takes the remaining tail
                // bytes from the default payload. Either way newPayload ends up exactly
                // payload.Length long.
                if (configData.Length > payload.Length)
                {
                    // copy only the first payload.length bytes
                    Array.Copy(configData, 0, newPayload, 0, newPayload.Length);
                }
                else
                {
                    Array.Copy(payload, 0, newPayload, 0, newPayload.Length);

                    Array.Copy(configData, 0, newPayload, 0, configData.Length);
                    
                }

                // BitConverter.GetBytes on a uint always returns 4 bytes in the machine's byte
                // order, so the version field can span at most 4 bytes.
                var versionData = BitConverter.GetBytes(newVersion);

                // A versionBytesLength above 4 skips the write for this instance and leaves its
                // cal data unchanged. A shorter length keeps only the leading bytes. For example,
                // a length of 1 with version 300 writes just 0x2C on a little-endian machine.
                // versionByteStart plus versionBytesLength must fit inside newPayload, or
                // Array.Copy throws.
                if (versionBytesLength <= versionData.Length)
                {
                    // Pad the existing payload with the new versionNo
                    Array.Copy(versionData, 0, newPayload, versionByteStart, versionBytesLength);

                    // Update the data Value
                    m_iCPH.cphWdspTuningHandle.SetCalData(CODEC_SQ_TABLE_ID, indices, newPayload, false);
                }


            }
            return result;
        }

        /// <summary>
        /// Removes the parameter's cal row from every in-use instance of the module. For each
        /// instance it lists the secondary indices stored under the (module, instance) pair. It
        /// deletes only rows whose first secondary index equals paramID, so instances that never
        /// had the parameter are left alone. A failed index lookup returns at once, and rows
        /// already deleted for earlier instances stay deleted.
        /// </summary>
        private CPResult DeleteWDSPParam(uint moduleID, uint paramID)
        {
            CPResult result = new CPResult();

            List<uint> instanceIdsList = null;

            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIdsList);


            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, geResult.Description);
                return result;
            }
            foreach (var instanceID in instanceIdsList)
            {
                // Update all the instances with corresponding moduleID in WDSP
                var p = new PrimaryIndices(new uint[] {moduleID, instanceID});

                List<SecondaryIndices> secondaryIndicesList;

                bool status = m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(CODEC_SQ_TABLE_ID,p, out secondaryIndicesList);

                if (!status)
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD,
                        "Unable to get secondary indices for module: " + moduleID);
                    return result;
                }
                else
                {
                    foreach (SecondaryIndices index in secondaryIndicesList)
                    {
                        // Rows are matched on the first value of their secondary index, the same
                        // position where paramID is placed when SecondaryIndices are built in this
                        // class.
                        if (paramID == index.IdxValueList[0])
                        {
                            // Delete the parm id from the list
                            var indices = new Dictionary<TABLE_INDEX, uint>();
                            indices.Add(TABLE_INDEX.MODULE, moduleID);
                            indices.Add(TABLE_INDEX.INSTANCE, instanceID);
                            indices.Add(TABLE_INDEX.PARAM, paramID);

                            var codecIndices = new Indices(indices);

                            m_iCPH.cphWdspTuningHandle.DeleteCalData(CODEC_SQ_TABLE_ID, codecIndices);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the same payload as the parameter's cal data for every instance the graph host
        /// reports for the module. When no instance is in use, nothing is written and the result is
        /// returned as constructed. The final SetCalData argument is true here, while
        /// UpdateWDSPParamVersion passes false.
        /// </summary>
        private CPResult AddWDSPParam(uint moduleID, uint paramID, byte[] payload)
        {
            CPResult result = new CPResult();

            List<uint> instanceIdsList = null;
            GEResult geResult = m_graphPluginHost.GetInstanceIdsInUse(moduleID, out instanceIdsList);

            if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, geResult.Description);
                return result;
            }

            foreach (var instanceID in instanceIdsList)
            {
                var p = new PrimaryIndices(new uint[] { moduleID, instanceID });
                var i = new PrimaryIndices(new uint[] { moduleID, instanceID });
                var s = new SecondaryIndices(new uint[] { paramID });
                var indices = new Dictionary<TABLE_INDEX, uint>();
                indices.Add(TABLE_INDEX.MODULE, moduleID);
                indices.Add(TABLE_INDEX.INSTANCE, instanceID);
                indices.Add(TABLE_INDEX.PARAM, paramID);

                var codecIndices = new Indices(indices);

                m_iCPH.cphWdspTuningHandle.SetCalData(CODEC_SQ_TABLE_ID, codecIndices, payload, true);

            }
            return result;

        }

        private CPResult UpdateWDSPPIDFWK(UInt32 moduleID, UInt32 oldPidFwk, UInt32 newPidFwk)
        {
            var result = new CPResult();

            return result;
        }

        /// <summary>
        /// Applies a new metadata value to every instance of the module. The instance list comes
        /// from a codec global property, not from the graph host's in-use list that the parameter
        /// helpers use. A module ID that is absent from that property means there is nothing to
        /// update, and no error is raised.
        /// </summary>
        private CPResult UpdateWDSPModuleInfoMetaData(UInt32 moduleID, UInt16 metaData)
        {
            var result= new CPResult();

                // get all the instances for the module 
                bool status;
                PropertyData instanceIDObj;
                status = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_LIST_PROP_ID,
                    out instanceIDObj);

                // Both a failed read and a null value are reported with ERROR_CODE.UNKNOWN.
                if (!status || instanceIDObj == null)
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                        "Error getting module instance combinations property");
                    return result;
                }
                // we assume this property exists and will always return a module combinations info object
                if (!(instanceIDObj is ModuleInstanceCombinationsInfo))
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN,
                        "Wrong type returned for module combinations property");
                    return result;
                }

                String debugMsg = "";
                var moduleInstancePropInfo = (ModuleInstanceCombinationsInfo)instanceIDObj;

                if (moduleInstancePropInfo.Data.ContainsKey(moduleID))
                {

                    var instanceIDList = moduleInstancePropInfo.Data[moduleID];
                    foreach (UInt32 instanceID in instanceIDList)
                    {
                        // Stops at the first instance the graph host refuses and returns its debug
                        // message; instances handled before it keep the new metadata.
                        status = m_graphPluginHost.ModifyMetaData(moduleID, (UInt16)instanceID, metaData, out debugMsg);
                        if (!status)
                        {
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, debugMsg);
                            return result;
                        }
                    }
                    
                }
            return result;
        }
        /// <summary>
        /// Copies pin-level differences from newPins onto oldPins one at a time, re-comparing after
        /// each, until Pin.AreEqual reports SAME. Pin ID size, maximum pin count and pin names are
        /// copied, while a change of pin IDs is refused with INVALID_DIFFCODE. The do-while runs
        /// the switch once even when the pins already match; SAME has no case, so that pass changes
        /// nothing.
        /// </summary>
        private CPResult UpdateWDSPModuleInfoPins(IPin newPins, IPin oldPins)
        {
            var result = new CPResult();

            DIFF_CODE diffcode = Pin.AreEqual(newPins, oldPins);

            do
            {
                switch (diffcode)
                {
                    case DIFF_CODE.MODULE_INFO_PINSIZE:
                        {
                            oldPins.SetPinIdSize(newPins.PinIdSize);
                            break;
                        }
                    case DIFF_CODE.MODULE_INFO_MAXPINS:
                        {
                            oldPins.SetMaxPins(newPins.MaxPins);
                            break;
                        }
                    case DIFF_CODE.MODULE_INFO_PINID:
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "DATAUPDATEWIZARD",
                                "Module info pin ids cannot be changed");
                            result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_DIFFCODE,
                                "Module info pin ids cannot be changed");
                            return result;
                        }
                    case DIFF_CODE.MODULE_INFO_PINNAME:
                        {
                            // pinObjNewValue refers to the same object as oldPins, so setting the
                            // names through it changes oldPins.
                            var pinObjNewValue = oldPins;

                            pinObjNewValue.SetPinNames(newPins.Pins);
                            break;
                        }
                }

                diffcode = Pin.AreEqual(newPins, oldPins);
            } while (diffcode != DIFF_CODE.SAME);

            return result;

        }

        /// <summary>
        /// Removes every instance of the module from every use case of every WDSP device, using the
        /// graph host's use-case data. That data is nested by SGT key, then use-case ID, then pairs
        /// of module ID and a value that DeleteModuleData also receives. A null module counts as
        /// success. The first failing use-case lookup or deletion returns an error, and deletions
        /// already made remain.
        /// </summary>
        private CPResult deleteWDSPModules(IModuleDefinition tobeDeletedModule)
        {
            CPResult result = new CPResult();

            if (tobeDeletedModule == null)
            {
                result.Code = CPResult.ERROR_CODE.SUCCESS;
                return result;
            }

            // get all device use cases

            UseCaseSgtInfo useCaseSgtInfo =null;
            string debugMsg = null;

            List<uint> wdspDevicesList = null;
            // Only devices in this list are searched, so a module used on a device outside it
            // keeps its data.
            m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out wdspDevicesList);

            foreach (var deviceID in wdspDevicesList)
            {
                // useCaseSgtInfo is replaced on each call, so the loops below always walk the
                // current device's use cases.
                bool status = m_graphPluginHost.GetUseCaseInfo(deviceID, out debugMsg, out useCaseSgtInfo);

                if (!status)
                {
                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, "Unable to get usecase info for device: " + deviceID);
                    return result;
                }

                foreach (var sgt in useCaseSgtInfo.Data.Keys)
                {
                    var useCase= useCaseSgtInfo.Data[sgt];

                    foreach (var usecaseID in useCase.Keys)
                    {
                        foreach (var moduleInstance in useCaseSgtInfo.Data[sgt][usecaseID])
                        {
                            // check to see if its the module to delete
                            if (tobeDeletedModule.ModuleId == moduleInstance.Key)
                            {
                                // Matching is on module ID alone, so every instance of the module
                                // in each use case is deleted.
                                status = m_graphPluginHost.DeleteModuleData(deviceID, sgt, usecaseID, moduleInstance.Key,
                                    moduleInstance.Value, out debugMsg);

                                if (!status)
                                {
                                    result.SetResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.INVALID_PAYLOAD, "Unable to delete moduleID:" +moduleInstance.Key + " info for device: "+ deviceID);
                                    return result;
                                }
                            }
                        }

                    }


                }


            }

            return result;
        }



        #endregion
    }



}

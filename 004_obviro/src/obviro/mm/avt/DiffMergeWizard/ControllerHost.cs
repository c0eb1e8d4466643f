/*
 * Runs a diff and merge between two files: a reference side and a target side, each opened in its
 * own OfflineController, with a DiffMergeEngine working out the differences. Initialize opens both
 * files. The Get…Differences and GetModuleList calls read definitions from both controllers and
 * pass them to the engine, target data first and reference data second. The Set calls, Save and
 * the delta-file calls act on the target controller, and some of them are also given the reference
 * controller or its SessionManager. GetUsecaseDifferences stores both sides' usecase maps in
 * fields that SetDeviceUsecaseData reads later, so it must run first. Failures are reported
 * through a DMW_Result built from the controllers' QACTRESULT or the engine's DME_Result.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.DiffMergeEngineNS;
using System.Reflection;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using System.IO;
using System.Windows;
using System.Xaml;
using System.Security.Permissions;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ConverterUtility = obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.DiffMergeWizard
{
    /// <summary>
    /// Implements IDMW_ControllerHost over two controllers. Every Set, Save and delta-file write in
    /// this class is made on the target controller, never on the reference one.
    /// </summary>
    public class ControllerHost : IDMW_ControllerHost
    {
        /// <summary>
        /// Log tag used by the warnings in GetParamDataCompareControl; the error logs in
        /// GetModuleList pass the literal "ControllerHost" instead.
        /// </summary>
        private const string LOGTAG = "DiffMergeWizard";
        /// <summary>
        /// Shared logger taken from Logger.Instance in the constructor.
        /// </summary>
        ILogger _logger;
        /// <summary>
        /// Reference-side controller. Close sets it to null and Initialize recreates it; most
        /// members call it without a null check, so they need an initialized host.
        /// </summary>
        IDMW_Controller m_referenceController;
        /// <summary>
        /// Target-side controller, on which all writes in this class are made. IsSessionModified
        /// and Save check it for null; its other callers do not.
        /// </summary>
        IDMW_Controller m_targetController;
        /// <summary>
        /// Per-device reference usecase maps with uint inner keys. GetUsecaseDifferences fills this
        /// field and SetDeviceUsecaseData reads it, looking devices up by IDeviceData key equality.
        /// </summary>
        Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> referenceUsecaseDefinitions;
        /// <summary>
        /// Target counterpart of the field above, filled in the same call. SetDeviceUsecaseData
        /// searches it by DeviceId instead of by key.
        /// </summary>
        Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> targetUsecaseDefinitions;
        /// <summary>
        /// Diff engine shared by the topology, module and usecase comparisons. Each call passes the
        /// target data before the reference data.
        /// </summary>
        DiffMergeEngine m_diffEngine;
        /// <summary>
        /// Reference session file list. Each CreateAcdbDeltaFiles call overwrites it, and only that
        /// method reads it.
        /// </summary>
        List<QSMFileTypeInfo> m_referenceQwspFiles;
        /// <summary>
        /// Target session file list, searched by FileName to pair each reference file with a target
        /// file.
        /// </summary>
        List<QSMFileTypeInfo> m_targetQwspFiles;

        /// <summary>
        /// Creates both controllers unopened. Initialize closes and replaces them before any file
        /// is opened.
        /// </summary>
        public ControllerHost()
            {
                _logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
                m_referenceController = new OfflineController();
                m_targetController = new OfflineController();
                m_diffEngine = new DiffMergeEngine();
            }

            /// <summary>
            /// Opens the reference file first, then the target file, each in a new controller. If
            /// the reference open fails, the method returns at once and the new target controller
            /// stays unopened. On a failure, the error text is the fixed prefix followed directly
            /// by the controller's message.
            /// </summary>
            public DMW_Result Initialize(string referenceFile, string targetFile)
            {
                DMW_Result result = new DMW_Result();

                // Controllers from an earlier session are closed first, so their sessions end
                // before the new ones start.
                if (m_referenceController != null)
                {
                    m_referenceController.Close();
                    m_referenceController = null;
                }

                if (m_targetController != null)
                {
                    m_targetController.Close();
                    m_targetController = null;
                }

                // Both fields are null at this point, so these checks always create new
                // controllers.
                if (m_referenceController == null)
                    m_referenceController = new OfflineController();

                if (m_targetController == null)
                    m_targetController = new OfflineController();

                QACTRESULT qactResult = m_referenceController.OpenFile(referenceFile);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.OPEN_FAILED, "Error opening reference File!" + qactResult.Message);

                    return result;
                }

                qactResult = m_targetController.OpenFile(targetFile);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.OPEN_FAILED, "Error opening target file!" + qactResult.Message);

                    return result;
                }

                return result;
            }

            /// <summary>
            /// Returns only the first out value of the target controller's IsSessionModified, held
            /// here as bSaveStatus; the second value goes into bDirtyStatus and is not used. After
            /// Close the target controller is null, and the method returns false.
            /// </summary>
            public bool IsSessionModified()
            {
                if (m_targetController != null)
                {
                    bool bDirtyStatus;
                    bool bSaveStatus;
                    m_targetController.IsSessionModified(out bSaveStatus, out bDirtyStatus);

                    return bSaveStatus;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Saves only the target file. If the target controller is null, nothing is saved, and
            /// the outcome depends on what a default-constructed QACTRESULT holds.
            /// </summary>
            public DMW_Result Save()
            {
                DMW_Result result = new DMW_Result();

                QACTRESULT qactResult = new QACTRESULT();
                if(m_targetController != null)
                    qactResult = m_targetController.SaveFile();

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_SAVING_FILES, "Error saving files: " + qactResult.Message);
                }

                return result;
            }

            /// <summary>
            /// Closes the database
            /// </summary>
            public DMW_Result Close()
            {
                // Closes and nulls each controller that is still set, so a repeat call does
                // nothing. The returned result is always a new, unmodified DMW_Result.
                DMW_Result result = new DMW_Result();

                if (m_referenceController != null)
                {
                    m_referenceController.Close();
                    m_referenceController = null;
                }

                if (m_targetController != null)
                {
                    m_targetController.Close();
                    m_targetController = null;
                }

                return result;
            }

            /// <summary>
            /// Opens the two given files in temporary controllers, separate from the session
            /// fields, and returns the capabilities both files report. On an open failure,
            /// capabilities stays an empty list. Intersect keeps the left order and drops
            /// duplicates: left [A, B, B, C] with right [C, B] gives [B, C], wrapped read-only.
            /// </summary>
            public DMW_Result GetDiffMergeCapabilities(string leftAcdbFile, string rightAcdbFile, out IList<DIFF_CAPABILITIES> capabilities)
            {
                capabilities = new List<DIFF_CAPABILITIES>();
                DMW_Result result = new DMW_Result();
                IList<DIFF_CAPABILITIES> leftCapabilities, rightCapabilities;
                IDMW_Controller leftController = new OfflineController();
                IDMW_Controller rightController = new OfflineController();
                QACTRESULT qactResult = leftController.OpenFile(leftAcdbFile);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.OPEN_FAILED, "Error opening Left workspace File. Please check logs for more information.");

                    return result;
                }

                qactResult = rightController.OpenFile(rightAcdbFile);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.OPEN_FAILED, "Error opening Right workspace File. Please check logs for more information.");

                    return result;
                    
                }
                leftController.GetDiffMergeCapabilities(out leftCapabilities);
                rightController.GetDiffMergeCapabilities(out rightCapabilities);

                capabilities = leftCapabilities.Intersect(rightCapabilities).ToList().AsReadOnly();
                leftController.Close();
                rightController.Close();
                return result;
            }

            /// <summary>
            /// Diffs the two sides' topologies together with their module definitions, which are
            /// always fetched for DSP_TYPE.ADSP. The four fetches run in order and stop at the
            /// first failure. Both out maps start empty, so an early error return still gives the
            /// caller empty, non-null maps; once the engine runs, they hold whatever it assigned.
            /// </summary>
            public DMW_Result GetTopologyDifferences(out Dictionary<DIFF_TYPE, IList<ITopologyDefinition>> diffTypeToTopologyDataMap, out Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffModuleParamMap)
            {
                diffTypeToTopologyDataMap = new Dictionary<DIFF_TYPE, IList<ITopologyDefinition>>();
                diffModuleParamMap = new Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>>();
                DMW_Result result = new DMW_Result();
                IList<ITopologyDefinition> referenceTopologyDefinitions;
                IList<ITopologyDefinition> targetTopologyDefinitions;
                IList<IModuleDefinition> referenceModuleDefinitions, targetModuleDefinitions;

                QACTRESULT qactResult = m_referenceController.GetTopologyDefinitions(out referenceTopologyDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error getting topology list for reference file: " + qactResult.Message);

                    return result;
                }

                qactResult = m_targetController.GetTopologyDefinitions(out targetTopologyDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error getting topology list for target file: " + qactResult.Message);

                    return result;
                }

                qactResult = m_referenceController.GetModuleDefinitions(DSP_TYPE.ADSP, out referenceModuleDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_MODULE_LIST, "Error getting module list for reference file: " + qactResult.Message);

                    return result;
                }

                qactResult = m_targetController.GetModuleDefinitions(DSP_TYPE.ADSP, out targetModuleDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error getting module list for target file: " + qactResult.Message);

                    return result;
                }

                // Target lists go first and reference lists second, for both the topology pair and
                // the module pair.
                DME_Result deResult = m_diffEngine.DiffTopologyDefinitions(targetTopologyDefinitions, referenceTopologyDefinitions,
                    targetModuleDefinitions, referenceModuleDefinitions, out diffTypeToTopologyDataMap, out diffModuleParamMap);

                if (deResult.Code != DME_Result.ERROR_CODE.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error diff/merge topology definitions: " + deResult.Description);
                }
                
            
                return result;
            }

            /// <summary>
            /// Forwards the chosen module actions for one DSP type to the target controller.
            /// resultSummary is whatever that controller assigns, even when the call fails.
            /// </summary>
            public DMW_Result SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, 
                Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
            {
                DMW_Result result = new DMW_Result();

                QACTRESULT qactResult = m_targetController.SetModuleList(dspType, actionTypeToModuleListMap, replaceModuleIdMap, overWriteModuleList,
                                                                         diffModuleParamMap, out resultSummary);


                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error setting module list for target file: " + qactResult.Message);

                    return result;
                }

                return result;
            }


            /// <summary>
            /// Applies the chosen topology actions to the target controller, passing the reference
            /// controller's SessionManager as the first argument.
            /// </summary>
            public DMW_Result SetTopologyList(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
                Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap,
                out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
            {
                DMW_Result result = new DMW_Result();

                QACTRESULT qactResult = m_targetController.SetTopologyList(m_referenceController.SessionManager, actionTypeToTopologyListMap, diffTopoModuleMap, out resultSummary);
                                                                               


                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error setting topology list for target file: " + qactResult.Message);

                    return result;
                }

                return result;
            }

            /// <summary>
            /// Returns the target file's module definitions for the given DSP type without
            /// filtering; GetModuleList is the path that filters by whitelist and diffs.
            /// </summary>
            public DMW_Result GetTargetModuleDefinitions(DSP_TYPE dspType, out IList<IModuleDefinition> definitions)
            {
                DMW_Result result = new DMW_Result();
                
                QACTRESULT qactResult = m_targetController.GetModuleDefinitions(dspType, out definitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_MODULE_LIST, "Error getting module list for reference file: " + qactResult.Message);

                    return result;
                }

                return result;
            }

            /// <summary>
            /// Reads module definitions from both sessions, drops each module whose ModuleId that
            /// side's license manager does not whitelist, and diffs the rest. Unlike the other
            /// getters, every out value stays null if a failure happens before the engine call.
            /// leftModules holds the reference definitions and refModules holds the target
            /// definitions.
            /// </summary>
            public DMW_Result GetModuleList(DSP_TYPE dspType, out Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModuleDataMap,
                out Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap,
                out IList<uint> deprecatedModuleIdsList,out IList<uint> stubbedModuleIdsList)
            {
                diffTypeToModuleDataMap =null;
                diffModuleParamMap = null;
                replaceModuleMap = null;
                deprecatedModuleIdsList = null;
                stubbedModuleIdsList = null;
                DME_Result deResult = new DME_Result();
               
                IList<IModuleDefinition> leftModules,refModules ;
                QACTRESULT qactResult = m_referenceController.GetDefinitionsFromSession(dspType, out leftModules);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    _logger.Log(LogMsgTypes.Error, "ControllerHost", "Unable to Get Module Definitions from QACT");
                    return new DMW_Result(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Unable to get Module Definitions");
                }

                // This class only ever assigns OfflineController instances to the controller
                // fields, so the cast gives back the same object, with access to LicMgrHandle.
                OfflineController controller = m_referenceController as OfflineController;
                // Walks backwards so RemoveAt never shifts an element not yet visited. For [A, B,
                // C] with B not whitelisted: index 2 keeps C, index 1 removes B, index 0 keeps A,
                // giving [A, C]. A forward loop would skip the element after each removal.
                for (int index = leftModules.Count - 1; index >= 0; index--)
                {
                    bool status = controller.LicMgrHandle.IsModuleWhiteListed(leftModules[index].ModuleId);
                    if (status == false)
                    {
                        leftModules.RemoveAt(index);
                    }
                }

                qactResult = m_targetController.GetDefinitionsFromSession(dspType, out refModules);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    _logger.Log(LogMsgTypes.Error, "ControllerHost", "Unable to Get Module Definitions from QACT");
                    return new DMW_Result(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Unable to get Module Definitions");
                }

                // The target side is filtered by its own license manager, so a module whitelisted
                // on only one side is missing from the other side's list when diffed.
                OfflineController targetController = m_targetController as OfflineController;
                for (int index = refModules.Count - 1; index >= 0; index--)
                {
                    bool status = targetController.LicMgrHandle.IsModuleWhiteListed(refModules[index].ModuleId);
                    if (status == false)
                    {
                        refModules.RemoveAt(index);
                    }
                }
                // Target list first, reference list second, matching the other engine calls; the
                // engine assigns all five out values.
                deResult = m_diffEngine.DiffModuleDefinitions(dspType, refModules, leftModules, out diffTypeToModuleDataMap, out diffModuleParamMap,
                    out replaceModuleMap,out deprecatedModuleIdsList,out stubbedModuleIdsList);
                if (deResult.Code != DME_Result.ERROR_CODE.SUCCESS)
                {
                    _logger.Log(LogMsgTypes.Error, "ControllerHost", "Unable to diff Module Definitions");
                    return new DMW_Result(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Unable to diff Module Definitions");

                }

                return new DMW_Result();
            }

            /// <summary>
            /// Fetches both sides' per-device usecase maps into referenceUsecaseDefinitions and
            /// targetUsecaseDefinitions, then diffs them. Those fields keep their values after
            /// return for SetDeviceUsecaseData. If the target fetch fails, the reference field has
            /// already been replaced.
            /// </summary>
            public DMW_Result GetUsecaseDifferences(out Dictionary<DIFF_TYPE, IList<IDeviceData>> diffTypeToDeviceMap, out Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>> diffUsecaseDataMap,
                out Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>> diffUsecaseDefinitions)
            {
                DMW_Result result = new DMW_Result();
                diffTypeToDeviceMap = new Dictionary<DIFF_TYPE, IList<IDeviceData>>();
                diffUsecaseDataMap = new Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>>();
                diffUsecaseDefinitions = new Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>>();

                QACTRESULT qactResult = m_referenceController.GetUsecaseDefinitions(out referenceUsecaseDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_USECASE_LIST, "Error getting usecase list for reference file: " + qactResult.Message);

                    return result;
                }

                qactResult = m_targetController.GetUsecaseDefinitions(out targetUsecaseDefinitions);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_USECASE_LIST, "Error getting usecase list for target file: " + qactResult.Message);

                    return result;
                }

                // Target map first and reference map second, as in the other diffs.
                DME_Result deResult = m_diffEngine.DiffDeviceUsecaseDefinitions(targetUsecaseDefinitions, referenceUsecaseDefinitions, out diffTypeToDeviceMap, out diffUsecaseDataMap,
                    out diffUsecaseDefinitions);

                if (deResult.Code != DME_Result.ERROR_CODE.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_GET_TOPOLOGY_LIST, "Error diff/merge topology definitions: " + deResult.Description);
                }
                return result;
            }

            public DMW_Result SetDeviceUsecaseData(IDeviceData deviceData,
                Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData)
            {
                DMW_Result result = new DMW_Result();
                // The diff pairs devices by DeviceId alone, so the target device is found by id
                // (its name may differ); a device missing from a cached map gets an empty usecase
                // map for that side. GetUsecaseDifferences must have filled the maps first.
                Dictionary<uint, IUseCaseGraphData> referenceUsecases;
                // The reference lookup uses the IDeviceData key itself, so deviceData must equal a
                // key in the stored reference map, not just share its id.
                if (!referenceUsecaseDefinitions.TryGetValue(deviceData, out referenceUsecases))
                    referenceUsecases = new Dictionary<uint, IUseCaseGraphData>();
                // When no DeviceId matches, FirstOrDefault on a dictionary yields a default
                // KeyValuePair whose Value is null, and the ?? turns that into an empty map.
                Dictionary<uint, IUseCaseGraphData> targetUsecases = targetUsecaseDefinitions.FirstOrDefault(X => X.Key.DeviceId == deviceData.DeviceId).Value
                    ?? new Dictionary<uint, IUseCaseGraphData>();
                // The target call receives the reference controller itself, the device id, the
                // chosen usecase changes and both sides' maps for this device.
                QACTRESULT qactResult = m_targetController.SetDeviceUsecaseData(m_referenceController, deviceData.DeviceId, usecaseData, referenceUsecases, targetUsecases);

                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.ERROR_SET_USECASE_DATA, "Error setting usecase list for target file: " + qactResult.Message);

                    return result;
                }
                return result;
            }

            /// <summary>
            /// Builds a compare control for one parameter, with the reference definition as the
            /// left side and the target definition as the right. A module or parameter missing on
            /// either side is only logged, and null is passed in its place, so the control is still
            /// requested.
            /// </summary>
            public DMW_Result GetParamDataCompareControl(DSP_TYPE dspType, uint moduleId, uint paramId, out Control dataCompareView)
            {
                DMW_Result result = new DMW_Result();
                IParamDefinition leftParamDef = null;
                ICollection<ModuleType> parentModuleTypes;
                IModuleDefinition leftModuleDef = null;
                IList<IModuleDefinition> leftModuleDefList = null;
                m_referenceController.GetModuleDefinitions(dspType, out leftModuleDefList);
                // If the list holds several modules with the same id, the first one is used; the
                // same applies to the parameter lookup below.
                leftModuleDef = leftModuleDefList.FirstOrDefault((item) => item.ModuleId == moduleId);
                if (leftModuleDef == null)
                {
                    _logger.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find Module Defintion in Session for Module Id = " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                }
                else
                {
                    leftParamDef = leftModuleDef.ParamDefinitions.FirstOrDefault((item) => item.ParamId == paramId);
                    if (leftParamDef == null)
                    {
                        _logger.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find Param Defintion in Module with Module Id =" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId)
                            + " and Param Id = " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                    }
                }

                IModuleDefinition rightModuleDef = null;
                IParamDefinition rightParamDef = null;
                IList<IModuleDefinition> rightModuleDefList = null;
                m_targetController.GetModuleDefinitions(dspType, out rightModuleDefList);
                // Same lookup on the target side; its warnings say "References" while the
                // reference-side warnings say "Session".
                rightModuleDef = rightModuleDefList.FirstOrDefault((item) => item.ModuleId == moduleId);
                if (rightModuleDef == null)
                {
                    _logger.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find Module Defintion in References for Module Id = " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                }
                else
                {
                    rightParamDef = rightModuleDef.ParamDefinitions.FirstOrDefault((item) => item.ParamId == paramId);
                    if (rightParamDef == null)
                    {
                        _logger.Log(LogMsgTypes.Warning, LOGTAG, "Unable to find Param Defintion in References with Module Id =" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(moduleId)
                            + " and Param Id = " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId));
                    }
                }

                // The call is made on the reference controller, and the right (target) definition
                // is passed before the left (reference) one.
                QACTRESULT qactResult = m_referenceController.GetParamDataCompareControl(moduleId, paramId, rightParamDef, leftParamDef, out dataCompareView);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Error getting param control!" + qactResult.Message);
                }

                return result;
            }

             /// <summary>
             /// Creates new Adjust Files for AVTW from the file passed in 
             /// </summary>
            public DMW_Result CreateAcdbDeltaFiles(string acdbDeltaFilePath, out List<string> addedAcdbDeltaFiles)
            {
                // For each reference file whose category is neither AUDIOVOICE nor UNKNOWN and
                // whose FileName also appears in the target list, compares every shared dataset in
                // the tables marked SAME. It then saves the differences as a delta file under
                // acdbDeltaFilePath. A path is added to the output only when the save returns a
                // non-null path.
                DMW_Result result = new DMW_Result();
                addedAcdbDeltaFiles = new List<string>();
               
                // A failed file-list fetch only sets the error in result; the method carries on
                // with whatever list the controller assigned.
                QACTRESULT qactResult = m_referenceController.GetSessionFileList(out m_referenceQwspFiles);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Unable to get reference files" + qactResult.Message);
                }

                qactResult = m_targetController.GetSessionFileList(out m_targetQwspFiles);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    result.SetResult(DMW_Result.RESULT_TYPE.ERROR, DMW_Result.ERROR_CODE.UNKOWN, "Unable to get target files" + qactResult.Message);
                }

                if (m_referenceController != null)
                {
                    foreach (QSMFileTypeInfo refFileInfo in m_referenceQwspFiles)
                    {
                        // Files in these two categories are never paired or compared.
                        if ((refFileInfo.FileType != FILE_CATEGORY.AUDIOVOICE) && (refFileInfo.FileType != FILE_CATEGORY.UNKNOWN))
                        {
                            // Files are paired by exact FileName, and the first target file with
                            // that name is used.
                            QSMFileTypeInfo matchedFileInfo = m_targetQwspFiles.Find(x => x.FileName == refFileInfo.FileName);
                            if (matchedFileInfo != null)    // Found the matching AVTW file...
                            {
                                /// Compare the data
                                List<TableDefinition> referenceTableDefinitions;
                                List<TableDefinition> targetTableDefinitions;
                                Dictionary<uint, DiffCodes> masterTblDefinitions;
                                // These calls take no file argument, so the same table definitions
                                // are fetched and merged again for every matched file.
                                m_referenceController.GetTableDefinitions(out referenceTableDefinitions);
                                m_targetController.GetTableDefinitions(out targetTableDefinitions);
                                // Only tables that GetMasterTblDefinitions marks SAME are compared
                                // below; all other codes are skipped.
                                GetMasterTblDefinitions(referenceTableDefinitions, targetTableDefinitions, out masterTblDefinitions);
                                // Starts as null for each matched file and is passed by ref, so
                                // SetAcdbDeltaFileData may create or replace it; the manager held
                                // at the end is passed to SaveAcdbDeltaFileData.
                                ACDBDeltaFileManager deltaFileManager = null;
                                foreach (uint tableID in masterTblDefinitions.Keys)
                                {
                                    List<PrimaryIndices> leftDataSetInstances;
                                    List<PrimaryIndices> rightDataSetInstances;
                                    if (masterTblDefinitions[tableID] == DiffCodes.SAME)
                                    {
                                        // Index lists are read per file and table: reference
                                        // instances from the reference file, and target instances
                                        // from the matched target file.
                                        m_referenceController.GetPrimaryIndicesList(refFileInfo, tableID, out leftDataSetInstances);
                                        m_targetController.GetPrimaryIndicesList(matchedFileInfo, tableID, out rightDataSetInstances);
                                        
                                        foreach (PrimaryIndices refDataSetInstance in leftDataSetInstances)
                                        {
                                            /// Determine if the reference Data Set Instance is present in target too. If yes, only then compare the Delta.
                                            PrimaryIndices tarDataSetInstance = rightDataSetInstances.Find(x => x == refDataSetInstance);
                                            if (tarDataSetInstance != null)
                                            {
                                                DeltaComparisionInfo deltaInfo;
                                                // The reference controller compares the two
                                                // instances. It is also given the target
                                                // SessionManager, and the same tableID is used for
                                                // both sides.
                                                m_referenceController.ComparePrimaryIndicesDelta(refFileInfo, tableID, refDataSetInstance, matchedFileInfo,
                                                                                                 m_targetController.SessionManager, tableID, tarDataSetInstance,out deltaInfo);
                                                if (deltaInfo != null)
                                                {
                                                    // A null deltaInfo adds nothing. A non-null one is
                                                    // recorded with the table id and the reference
                                                    // instance.
                                                    m_targetController.SetAcdbDeltaFileData(matchedFileInfo, new DeltaParamTableInfo(tableID, refDataSetInstance, deltaInfo), ref deltaFileManager);
                                                    deltaInfo = null;
                                                }
                                            }
                                        }
                                    }
                                }
                                string path;
                                // Runs even when no delta was recorded, in which case
                                // deltaFileManager may still be null; whether a file is listed
                                // depends only on path being non-null.
                                qactResult = m_targetController.SaveAcdbDeltaFileData(matchedFileInfo, acdbDeltaFilePath, deltaFileManager, out path);
                                if (path != null)
                                {
                                    addedAcdbDeltaFiles.Add(path);
                                }
                            }
                        }
                    }
                }

                return result;
            }


            /// <summary>
            /// Get From Parent Tables and Child Tables Diff Codes.
            /// </summary>
            private void GetMasterTblDefinitions(List<TableDefinition> refTblDefs, List<TableDefinition> targetTblDefs, 
                                                 out Dictionary<uint, DiffCodes> masterTblDef)
            {
                /// Intialize the Master Definitions with Reference file's Parent Table
                masterTblDef = new Dictionary<uint, DiffCodes>();
                // Starts at LEFT_UNIQUE: every visible, non-internal reference table counts as
                // reference-only until the target pass below finds it too. Internal tables start
                // as IGNORE, and hidden non-internal tables are never entered, so they are never
                // compared.
                DiffCodes thisDiffCode = DiffCodes.LEFT_UNIQUE;
                // Reference tables flagged internal, kept so the target pass can tell which shared
                // ids were internal on the reference side.
                List<TableDefinition> internalTablesRef = new List<TableDefinition>();
                // Null entries are skipped. A TableID listed twice in refTblDefs makes
                // Dictionary.Add throw, because this pass does not check ContainsKey.
                foreach(TableDefinition tblDef in refTblDefs)
                {
                    if (tblDef != null)
                    {
                        if (tblDef.IsInternalTbl == true)
                        {
                            // Internal reference tables start as IGNORE and are remembered for the
                            // target pass.
                            masterTblDef.Add(tblDef.TableID, DiffCodes.IGNORE);
                            internalTablesRef.Add(tblDef);
                        }
                        else if (tblDef.IsHidden == false)
                        {
                            masterTblDef.Add(tblDef.TableID, thisDiffCode);
                        }
                    }
                }
                // From here on, a table first seen in the target pass counts as target-only. Only
                // entries left as SAME are walked by CreateAcdbDeltaFiles, so tables present
                // on one side only never produce delta data.
                thisDiffCode = DiffCodes.RIGHT_UNIQUE;
                /// Check if the Master has all tables in target file too. 
                /// If any target table's not present in Master, add it into Master.
                /// If it is, then compare the Diff Code, and update it in Master.
                /// This procedure will combine all common tables + new tables in one list.
                foreach (TableDefinition tblDef in targetTblDefs)
                {
                    // This pass checks ContainsKey first, so a repeated target id takes the
                    // "already present" branch instead of throwing.
                    if (tblDef != null)
                    {
                        if (masterTblDef.ContainsKey(tblDef.TableID) == false)
                        {
                            if (tblDef.IsInternalTbl == true)
                            {
                                masterTblDef.Add(tblDef.TableID, DiffCodes.IGNORE);
                            }
                            else if (tblDef.IsHidden == false)
                            {
                                // Visible tables found only in the target become RIGHT_UNIQUE; a
                                // hidden target-only table is left out of the map.
                                masterTblDef.Add(tblDef.TableID, thisDiffCode);
                            }
                        }
                        else /// Present in Master already
                        {
                            /// If its an internal table, compare external tables

                            if (internalTablesRef.Count > 0)
                            {
                                // A shared id that was internal in the reference takes this
                                // branch, and each path through it ends with continue.
                                TableDefinition interTbl = internalTablesRef.Find(t => t.TableID == tblDef.TableID);
                                if (interTbl != null)
                                {
                                    if (tblDef.IsInternalTbl == true)
                                    {
                                        // Internal on both sides: the table is ignored, and its
                                        // external table is left unchanged.
                                        masterTblDef[tblDef.TableID] = DiffCodes.IGNORE;
                                        continue;
                                    }
                                    else
                                    {
                                        // Internal only in the reference: the table becomes DIFF,
                                        // and the reference table's ExternalTableID, cast to uint
                                        // to match the keys, is forced to IGNORE. Example:
                                        // reference table 2 internal with ExternalTableID 5,
                                        // target table 2 normal, gives {2: DIFF, 5: IGNORE}.
                                        masterTblDef[tblDef.TableID] = DiffCodes.DIFF;
                                        TableDefinition refExtTbl = refTblDefs.Find(t => t.TableID == tblDef.TableID);
                                        uint refExtTblId = (uint)refExtTbl.ExternalTableID;
                                        // The external table may already be present with any code,
                                        // or absent. It is set or added as IGNORE either way,
                                        // which keeps it out of delta comparison.
                                        if (masterTblDef.ContainsKey(refExtTblId) == false)
                                        {
                                            masterTblDef.Add(refExtTblId, DiffCodes.IGNORE);
                                            continue;
                                        }
                                        masterTblDef[refExtTblId] = DiffCodes.IGNORE;
                                        continue;
                                    }
                                }
                            }

                            // Reached when the reference table was not internal. An internal
                            // target table then becomes RIGHT_INTERNAL, and its external
                            // table is marked IGNORE.
                            if (tblDef.IsInternalTbl == true)
                            {
                                masterTblDef[tblDef.TableID] = DiffCodes.RIGHT_INTERNAL;
                                // The target table's own ExternalTableID is used here, while the
                                // DIFF branch above reads the reference table's.
                                uint extTblId = (uint)tblDef.ExternalTableID;
                                if (masterTblDef.ContainsKey(extTblId) == false)
                                {
                                    masterTblDef.Add(extTblId, DiffCodes.IGNORE);
                                }
                                else
                                {
                                    masterTblDef[extTblId] = DiffCodes.IGNORE;
                                }
                            }
                            else if(masterTblDef[tblDef.TableID] != DiffCodes.IGNORE)
                            {
                                // Non-internal on both sides: LEFT_UNIQUE becomes SAME, but an id
                                // already marked IGNORE, such as an external table set by an
                                // earlier target entry, stays IGNORE. Worked case: reference {1
                                // visible, 2 internal with external 5, 3 hidden} and target {1, 2
                                // normal, 4 visible} end as {1: SAME, 2: DIFF, 5: IGNORE, 4:
                                // RIGHT_UNIQUE}, so only table 1 gets delta comparison.
                                masterTblDef[tblDef.TableID] = DiffCodes.SAME;
                            }
                        }
                    }
                }
            }
    }
}

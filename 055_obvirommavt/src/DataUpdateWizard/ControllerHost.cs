/*
 * Bridges the data update wizard to a controller. It loads reference module definitions from AVS
 * files into memory, keeping only modules the license manager whitelists. It then fetches the
 * session's definitions from the controller and diffs the two sets with a DiffMergeEngine. The
 * reference list and DSP type are set by LoadAvsXmlFile, and the session list is set by
 * GetModuleList; later lookups read this shared state, so calls must load first and run
 * GetModuleList before any param compare or definition lookup. Lookup misses are logged rather
 * than returned as errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.DataUpdateWizard
{
    public class ControllerHost : IMDW_ControllerHost
    {
        private const string LOGTAG = "DataUpdateWizard";

        ILogger _logger = Logger.Instance;
        #region Private members
        /// <summary>
        /// Reference definitions build up across LoadAvsXmlFile calls, and only
        /// ClearLoadedAvsXmlFiles empties the list. Loading two files merges their modules, and a
        /// lookup by module id returns the first-loaded match.
        /// </summary>
        List<IModuleDefinition> m_referenceModuleDefinitions;
        /// <summary>
        /// Set only by GetModuleList after the DSP type check passes. The lookup methods call
        /// FirstOrDefault on it, which throws ArgumentNullException while it is still null, so
        /// GetModuleList must have run first.
        /// </summary>
        IList<IModuleDefinition> _sessionModuleDefinitions;
        IMDW_Controller m_qactController;
        DiffMergeEngine m_diffEngine;
        LicenseManager m_licMgr;

        //performance profile - start
        Regex regEx;
        /// <summary>
        /// DSP type of the most recently loaded file. It starts as ADSP before any load, and
        /// GetModuleList and SetModuleList report it and pass it on.
        /// </summary>
        DSP_TYPE _dspType;

        public DSP_TYPE DspType
        {
            get { return _dspType; }
        }

        public IList<IModuleDefinition> SessionModuleDefinitions
        {
            get { return _sessionModuleDefinitions; }
        }

        string newLinePattern = @"#\[\s*#\]";
        //performance profile - end
        #endregion

        #region interface methods

        public ControllerHost(IMDW_Controller qactController)
        {
            regEx = new Regex(newLinePattern);
            m_qactController = qactController;
            m_diffEngine = new DiffMergeEngine();
            m_referenceModuleDefinitions = new List<IModuleDefinition>();
            m_licMgr = LicenseManager.Instance;
            _dspType = DSP_TYPE.ADSP;
        }

        public MDW_Result ClearLoadedAvsXmlFiles()
        {
            // Clears only the reference list; the DSP type and the session definitions keep their
            // last values.
            m_referenceModuleDefinitions.Clear();
            return new MDW_Result();
        }


        public MDW_Result GetAvsFileType(String filePath, out DSP_TYPE fileType)
        {
            MDW_Result result = new MDW_Result();
            // Only reads the file's type through the parser. Nothing is added to the reference
            // list and _dspType is left unchanged.
            ParseResult avsResult = AvsFileParser.GetFileType(filePath, out fileType);

            if (avsResult.Code != ParseResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(MDW_Result.RESULT_TYPE.ERROR,
                             MDW_Result.ERROR_CODE.INVALID_FILE,
                             avsResult.Description);
            }
            return result;
        }

        public MDW_Result LoadAvsXmlFile(string filePath)
        {
            MDW_Result result = new MDW_Result();

            List<IModuleDefinition> moduleDefinitions;
            DSP_TYPE avsDspType;
            ParseResult parseResult = AvsFileParser.ParseFile(filePath, out avsDspType, out moduleDefinitions);
            if (parseResult.Code == ParseResult.ERROR_CODE.SUCCESS)
            {
                // A successful parse replaces the DSP type, so the last successful load decides
                // the type used by the later diff.
                _dspType = avsDspType;
                StringBuilder blackListedModuleIdNameList = new StringBuilder();
                bool unLicensedModulesFound = false;
                bool licensed;
                foreach (IModuleDefinition moduleDef in moduleDefinitions)
                {
                    // Each module id is checked against the license whitelist. Unlicensed modules
                    // are kept out of the reference list and collected into the warning text
                    // instead.
                    licensed = m_licMgr.IsModuleWhiteListed(moduleDef.ModuleId);

                    //Do not add blacklisted module defintions to the in-memory reference
                    if (licensed)
                        m_referenceModuleDefinitions.Add(moduleDef);
                    else
                    {
                        // For example, two rejected modules A and B give "A(x) B(y) ", where each
                        // entry ends with a space and x and y are the ids as ConvertUInt32ToString
                        // renders them.
                        blackListedModuleIdNameList.Append(moduleDef.ModuleName + "(" + moduleDef.ModuleId.ConvertUInt32ToString() + ") ");
                        unLicensedModulesFound = true;
                    }
                }
                // One rejected module is enough to turn the whole load into a WARNING with
                // HAS_UNLICENSED_MODULES, yet the licensed modules from the same file are still
                // kept.
                if (unLicensedModulesFound)
                    result.SetResult(MDW_Result.RESULT_TYPE.WARNING,
                                             MDW_Result.ERROR_CODE.HAS_UNLICENSED_MODULES,
                                             blackListedModuleIdNameList.ToString());
                else
                    result.Description = "Succesfully loaded the Reference Model";
            }
            else if (parseResult.Code == ParseResult.ERROR_CODE.DUPLICATE_MODULES)
            {
                // With duplicate modules the parse still yields definitions, so they are appended
                // and the parser's description is passed on as a plain WARNING.
                _dspType = avsDspType;
                m_referenceModuleDefinitions.AddRange(moduleDefinitions);   
                result.SetResult(MDW_Result.RESULT_TYPE.WARNING,
                             MDW_Result.ERROR_CODE.WARNING,
                             parseResult.Description);
            }
            else
            {
                // Any other parse code leaves both the reference list and the DSP type untouched.
                result.SetResult(MDW_Result.RESULT_TYPE.ERROR,
                             MDW_Result.ERROR_CODE.INVALID_FILE,
                             parseResult.Description);
            }
            return result;
        }

        public MDW_Result GetModuleList(
            out DSP_TYPE dspType,
            out Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModuleDataMap,
            out Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap,
            out IList<uint> deprecatedModuleIdsList,
            out IList<uint> stubbedModuleIdsList)
        {
            // The current DSP type is reported even on the early-return paths below.
            dspType = _dspType;

            // The out collections start null, so every early return leaves them null; callers must
            // check the result code before using them.
            diffTypeToModuleDataMap = null;
            diffModuleParamMap = null;
            replaceModuleMap = null;
            deprecatedModuleIdsList = null;
            stubbedModuleIdsList = null;

            DME_Result diffResult = new DME_Result();

            bool isDspTypeSupported = false;
            // When the controller says the type is unsupported, its result is returned unchanged
            // and no session fetch or diff happens.
            MDW_Result result = m_qactController.IsDSPTypeSupported(dspType, out isDspTypeSupported);
            if (isDspTypeSupported == false)
            {
                _logger.Log(LogMsgTypes.Information, "ControllerHost", "ACDB files do not support " + dspType.ToString());
                return result;
            }

            // Fills the shared session list that the compare and lookup methods later search.
            result = m_qactController.GetDefinitionsFromSession(_dspType, out _sessionModuleDefinitions);
            if(result.Code != MDW_Result.ERROR_CODE.SUCCESS)
            {
                _logger.Log(LogMsgTypes.Information, "ControllerHost", "Unable to Get Module Definitions from QACT");
                return result;
            }

            // Diffs session against reference for the current DSP type, and the engine supplies
            // all five out collections.
            diffResult = m_diffEngine.DiffModuleDefinitions(_dspType, _sessionModuleDefinitions, m_referenceModuleDefinitions, 
                                                            out diffTypeToModuleDataMap, out diffModuleParamMap,
                                                            out replaceModuleMap, out deprecatedModuleIdsList, out stubbedModuleIdsList);
            if (diffResult.Code != DME_Result.ERROR_CODE.SUCCESS)
            {
                _logger.Log(LogMsgTypes.Information, "ControllerHost", "Unable to diff Module Definitions");
               // Any engine failure is reported as an UNKOWN error with a fixed message, and the
               // engine's own description is not passed on.
               return new MDW_Result(MDW_Result.RESULT_TYPE.ERROR,
                                     MDW_Result.ERROR_CODE.UNKOWN, "Unable to diff Module Definitions");
            }
            return new MDW_Result();
        }

        public MDW_Result SetModuleList(
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            Dictionary<uint, uint> replaceModuleIdMap,
            List<uint> overWriteModuleList,
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            MDW_Result result = new MDW_Result();
            // Passes the user's choices straight to the controller along with the current DSP
            // type. The controller's result and summary reach the caller as they are on either
            // branch.
            result = m_qactController.SetModuleList(_dspType, actionTypeToModuleListMap, replaceModuleIdMap, overWriteModuleList, diffModuleParamMap, out resultSummary);
            if (result.Code != MDW_Result.ERROR_CODE.SUCCESS)
            {
                return result;
            }

            return result;
        }

        public MDW_Result GetADSPTopologiesList(uint moduleId,
                                   out Dictionary<uint, string> topNameMap)
        {
            // Straight pass-through to the controller; no local state is read.
            return m_qactController.GetADSPTopologiesInfo(moduleId, out topNameMap);
        }

        /// <summary>
        /// Looks up the param in both the session and reference sets, first by module id and then
        /// by param id. A missing module or param is logged and null is passed for that side,
        /// leaving the controller to handle one-sided or empty comparisons.
        /// </summary>
        public MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, out Control dataCompareView)
        {
            //Locate the param definition and pass to the view
            IParamDefinition sessionParamDefinition = null;
            IModuleDefinition sessionModuleDefinition = _sessionModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            if (sessionModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in Session for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            else
            {
                sessionParamDefinition = sessionModuleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                if (sessionParamDefinition == null)
                    _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Param Defintion in Module with Module Id =" +
                        ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " and Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId));
            }

            IParamDefinition referenceParamDefinition = null;
            IModuleDefinition referenceModuleDefinition = m_referenceModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            if (referenceModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in References for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            else
            {
                referenceParamDefinition = referenceModuleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                if (referenceParamDefinition == null)
                    _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Param Defintion in References with Module Id =" +
                        ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " and Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId));
            }

            return m_qactController.GetParamDataCompareControl(moduleId, paramId, referenceParamDefinition, sessionParamDefinition,
                                                               out dataCompareView);
        }
        #endregion

        #region
        /// <summary>
        /// Does the same lookups as the overload above, but also asks each found param definition
        /// for its default payload under the given dependency. A side whose module or param is
        /// missing sends both a null definition and a null payload.
        /// </summary>
        public MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, out Control dataCompareView, DefaultDataDependencies dependency)
        {
            //Locate the param definition and pass to the view
            IParamDefinition sessionParamDefinition = null;
            IModuleDefinition sessionModuleDefinition = _sessionModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            byte[] session_paramPayload = null;

            if (sessionModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in Session for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            else
            {
                sessionParamDefinition = sessionModuleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                if (sessionParamDefinition == null)
                    _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Param Defintion in Module with Module Id =" +
                        ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " and Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId));
                else
                    sessionParamDefinition.GetDefaultPayload(dependency, out session_paramPayload);
            }
            
            IParamDefinition referenceParamDefinition = null;
            IModuleDefinition referenceModuleDefinition = m_referenceModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            byte[] reference_paramPayload = null;

            if (referenceModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in References for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            else
            {
                referenceParamDefinition = referenceModuleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                if (referenceParamDefinition == null)
                    _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Param Defintion in References with Module Id =" +
                        ConverterUtils.ConvertIDUInt32ToStr(moduleId) + " and Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId));
                else
                    referenceParamDefinition.GetDefaultPayload(dependency, out reference_paramPayload);
            }

            return m_qactController.GetParamDataCompareControl(moduleId, paramId, reference_paramPayload, referenceParamDefinition, session_paramPayload, sessionParamDefinition, out dataCompareView);
        }

        /// <summary>
        /// Returns success even when neither module is found, so only the null out values and the
        /// error log reveal a failed lookup.
        /// </summary>
        public MDW_Result GetSessionAndReferenceModuleDefinition(uint moduleId, uint paramId, out IModuleDefinition referenceModuleDefinition ,out IModuleDefinition sessionModuleDefinition)
        {
            referenceModuleDefinition = null;
            sessionModuleDefinition = null;
            sessionModuleDefinition = _sessionModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            if (sessionModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in Session for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));

            referenceModuleDefinition = m_referenceModuleDefinitions.FirstOrDefault(item => item.ModuleId == moduleId);
            if (referenceModuleDefinition == null)
                _logger.Log(LogMsgTypes.Error, LOGTAG, "Unable to find Module Defintion in References for Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));

            return new MDW_Result();
        }
        #endregion
    }
}

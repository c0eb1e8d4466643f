using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.DataUpdateWizard;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Adapts the wizard's controller interface to the session controller, forwarding each call
    /// unchanged and translating only the result type.
    /// </summary>
    public class ModuleDiscoveryWizardController : IMDW_Controller
    {
        #region Member Variables

        /// <summary>
        /// Set only in the constructor and used without null checks, so a null controller makes
        /// every method throw.
        /// </summary>
        private IBaseController _baseController;

        #endregion Member Variables

        #region Public Methods

        /// <summary>
        /// Get topologies info from adsp image
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="topNameMap">Out param. Contains <topID, topName></param>
        /// <returns>Result of type IResult</returns>
        public MDW_Result GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap)
        {
            QACTRESULT result;
            result = _baseController.GetADSPTopologiesInfo(moduleId, out topNameMap);
            return GetDUWResultFromQACTResult(result);
        }

        public MDW_Result GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions)
        {
            QACTRESULT result;
            result = _baseController.GetModuleDefinitions(dspType, out moduleDefinitions);
            return GetDUWResultFromQACTResult(result);
        }

        /// <summary>
        /// Compares the parameter using only the two definitions, without explicit data buffers.
        /// </summary>
        public MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out Control dataCompareView)
        {
            QACTRESULT result = _baseController.DiffMergeManager.CompareModuleData(moduleId, paramId, leftParamDefinition, rightParamDefinition, out dataCompareView);
            return GetDUWResultFromQACTResult(result);
        }

        /// <summary>
        /// Overload for when the caller already holds the raw parameter bytes for each side.
        /// </summary>
        public MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, byte[] LeftPIDData, IParamDefinition leftParamDefinition, byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control dataCompareView)
        {
            QACTRESULT result = _baseController.DiffMergeManager.CompareModuleData(moduleId, paramId, LeftPIDData, leftParamDefinition, RightPIDData, rightParamDefinition, out dataCompareView);
            return GetDUWResultFromQACTResult(result);
        }

        public ModuleDiscoveryWizardController(IBaseController baseController)
        {
            _baseController = baseController;
        }

        /// <summary>
        /// Set the module list for which the setting should be given.
        /// </summary>
        /// <param name="dspType">Type of DSP</param>
        /// <param name="actionTypeToModuleListMap">List of modules for which setting is to be done.</param>
        /// <param name="replaceModuleIdMap">Map relating which modules to replace to which module speifcically exists in the case of OVERRIDE</param>
        /// <param name="overWriteModuleList">List of modules whose PID params are to be overridden. Exists in the case of UPDATE</param>
        /// <param name="diffModuleParamMap">Module->{Param, Difftype} map. Applicable only to UPDATE Type Modules</param>
        /// <param name="resultSummary">Out param. Summary of the result indicating pass or failure for each module</param>
        /// <returns></returns>
        public MDW_Result SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            // Out values come straight from the session controller, so on failure their content
            // depends on what it assigned.
            QACTRESULT result = _baseController.SetModuleList(dspType, actionTypeToModuleListMap, replaceModuleIdMap, overWriteModuleList, diffModuleParamMap, out resultSummary);
            return GetDUWResultFromQACTResult(result);
        }

        public MDW_Result IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported)
        {
            QACTRESULT result;
            result = _baseController.IsDSPTypeSupported(dspType, out isSupported);
            return GetDUWResultFromQACTResult(result);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Every non-success result becomes an ERROR that carries the session message, paired with
        /// the generic UNKOWN code, so callers must read the message rather than the code for the
        /// cause.
        /// </summary>
        private static MDW_Result GetDUWResultFromQACTResult(QACTRESULT result)
        {
            if (result.Result == RESULT.SUCCESS)
            {
                // The parameterless result is returned on success; its contents are defined by
                // MDW_Result.
                return new MDW_Result();
            }
            else
            {
                return new MDW_Result(MDW_Result.RESULT_TYPE.ERROR, MDW_Result.ERROR_CODE.UNKOWN, result.Message);
            }
        }

        #endregion Private Methods
    }
}

/*
 * Controller-side WDSP tuning contract with the same six operations and CPResult returns as
 * IWDSPTuning.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWDSPTuningController
    {
        CPResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out Control control);
        CPResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData);
        CPResult GetDefinitionsFromSession(out IList<IModuleDefinition> moduleList, out IList<IParamDefinition> paramList);
        CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result);
        /// <summary>
        /// AddUsecaseData and UpdateUsecaseData take no ICodecPluginHost here, unlike in
        /// IWDSPTuning, so any host access has to come from the implementing object itself.
        /// </summary>
        CPResult AddUsecaseData(uint deviceId, IUseCaseGraphData usecase);
        /// <summary>
        /// Both a reference usecase and a target usecase are passed; which one changes is decided
        /// by the implementation.
        /// </summary>
        CPResult UpdateUsecaseData(uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase);
    }
}

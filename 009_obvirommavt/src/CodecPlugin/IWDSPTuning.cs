/*
 * Exposed as ICodecPlugin.WDSPTuningHandle, this is the WDSP graph tuning contract. It gets a
 * graph control and per-usecase graph data for a device, reads module and parameter definitions
 * from the session, applies module lists grouped by ACTION_TYPE, and adds or updates usecase data.
 * Every method returns a CPResult.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWDSPTuning
    {
        CPResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out Control control);
        CPResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData);
        CPResult GetDefinitionsFromSession(out IList<IModuleDefinition> moduleList, out IList<IParamDefinition> paramList);
        /// <summary>
        /// The out result maps each action type to a bool per module, so one call can report
        /// different outcomes for different modules.
        /// </summary>
        CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result);
        /// <summary>
        /// Unlike IWDSPTuningController, the add and update calls take the ICodecPluginHost as an
        /// argument.
        /// </summary>
        CPResult AddUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId, IUseCaseGraphData usecase);
        CPResult UpdateUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase);
    }
}

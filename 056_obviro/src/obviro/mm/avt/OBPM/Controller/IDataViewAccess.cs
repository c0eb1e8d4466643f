using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.OBPM.Controller.PluginManager;
using obviro.mm.avt.OBPM.Model;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Provides APIs to access data stored in DataView.
    /// </summary>
    public interface IDataViewAccess
    {
        /// <summary>
        /// Calibration View handled to get CalibrationView object.
        /// </summary>
        IPM_CalibrationView CalibrationViewManager { get; }

        /// <summary>
        /// Tuning Tools handled to get TuningTool object.
        /// </summary>
        IPM_TuningTool TuningToolManager { get; }

        /// <summary>
        /// API to get Modules definition for a particular module by module ID.
        /// </summary>
        OBPMRESULT GetModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition);

         /// <summary>
        /// API to set modulelist for a dsp type with target devices.
        /// </summary>
        OBPMRESULT SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                 Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap, Dictionary<uint, Dictionary<IParamDescription , DIFF_TYPE >> diffModuleParamMap,
                                 out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);

        /// <summary>
        /// API to read terminals(Inputs/Outputs) of the module.
        /// </summary>
        OBPMRESULT ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals, out string capName);

        /// <summary>
        /// API to trigger AboutBox.
        /// </summary>
        OBPMRESULT DisplayAboutBox();

        /// <summary>
        /// Set/Get Current View type for online mode.
        /// </summary>
        ETabView TabViewType { get; set; }
    }
}

using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.DataUpdateWizard
{
    /// <summary>
    /// What the data update wizard needs from the calibration session: the session's module
    /// definitions, the write-back of the chosen changes, topology names and data compare views.
    /// The main application hands one in when it opens the wizard.
    /// </summary>
    public interface IMDW_Controller
    {
        MDW_Result IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported);

        MDW_Result GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions);

        MDW_Result SetModuleList(DSP_TYPE dspType,
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            Dictionary<uint, uint> replaceModuleIdMap,
            List<uint> overWriteModuleList,
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);

        MDW_Result GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap);

        MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId,
            IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition,
            out Control dataCompareView);

        MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId,
            byte[] LeftPIDData, IParamDefinition leftParamDefinition,
            byte[] RightPIDData, IParamDefinition rightParamDefinition,
            out Control dataCompareView);
    }
}

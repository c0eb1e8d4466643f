/*
 * Declares the calls that the wizard's page view models make on one shared host. The wizard view
 * builds that host around the session's IMDW_Controller and hands it to both page models. Every
 * member except the two properties returns an MDW_Result and passes its data back through out
 * parameters, so callers check the result before they use the outputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.DataUpdateWizard
{
    /// <summary>
    /// What the wizard pages use: the reference definitions loaded from AVS files, their diff
    /// against the session, the write-back of the chosen changes and the data compare views.
    /// </summary>
    public interface IMDW_ControllerHost
    {
        DSP_TYPE DspType { get; }

        IList<IModuleDefinition> SessionModuleDefinitions { get; }

        MDW_Result ClearLoadedAvsXmlFiles();

        MDW_Result GetAvsFileType(String filePath, out DSP_TYPE fileType);

        MDW_Result LoadAvsXmlFile(string filePath);

        /// <summary>
        /// The diff map it returns has the same type as the one SetModuleList takes, so a page can
        /// hand it back unchanged with the chosen actions.
        /// </summary>
        MDW_Result GetModuleList(
            out DSP_TYPE dspType,
            out Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModuleDataMap,
            out Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap,
            out IList<uint> deprecatedModuleIdsList,
            out IList<uint> stubbedModuleIdsList);

        /// <summary>
        /// Replacements come back as a uint-to-uint map rather than the definition-to-definition
        /// map of GetModuleList. This matches IMDW_Controller.SetModuleList, which takes the same
        /// arguments after a DSP type.
        /// </summary>
        MDW_Result SetModuleList(
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            Dictionary<uint, uint> replaceModuleIdMap,
            List<uint> overWriteModuleList,
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);

        MDW_Result GetADSPTopologiesList(uint moduleId, out Dictionary<uint, string> topNameMap);

        MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, out Control dataCompareView);

        MDW_Result GetParamDataCompareControl(uint moduleId, uint paramId, out Control dataCompareView, DefaultDataDependencies dependency);
    }
}

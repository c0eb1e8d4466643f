/*
 * Declares the contract through which the wizard drives a host that compares a reference file with
 * a target file and merges them. A session starts with Initialize. It is then queried for module,
 * parameter, topology and use-case differences, changed through the Set methods, and ended with
 * Save or Close, though the interface itself enforces no order. Apart from IsSessionModified, each
 * operation returns a DMW_Result and hands its data back through out parameters. The difference
 * queries group items by DIFF_TYPE, while SetModuleList and SetTopologyList take items grouped by
 * ACTION_TYPE and report a bool per item in resultSummary.
 */
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace obviro.mm.avt.DiffMergeWizard
{
    public delegate void OnCancelled();

    public interface IDMW_ControllerHost
    {
        bool                    IsSessionModified               ();
        DMW_Result              Initialize                      (string referenceFile, string targetFile);
        DMW_Result              Save                            ();
        DMW_Result              Close                           ();
        /// <summary>
        /// Takes its own pair of file paths rather than using the pair given to Initialize.
        /// </summary>
        DMW_Result              GetDiffMergeCapabilities        (string leftAcdbFile, string rightAcdbFile, out IList<DIFF_CAPABILITIES> capabilities);

        /// <summary>
        /// The second map is keyed by a uint and gives each module description's DIFF_TYPE.
        /// </summary>
        DMW_Result              GetTopologyDifferences          (out Dictionary<DIFF_TYPE, IList<ITopologyDefinition>> diffTypeToTopologyDataMap,
                                                                    out Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffModuleParamMap);
        DMW_Result              GetTargetModuleDefinitions      (DSP_TYPE dspType, out IList<IModuleDefinition> definitions);
        /// <summary>
        /// Besides modules grouped by DIFF_TYPE, also returns replacement pairs of definitions and
        /// the ids of deprecated and stubbed modules for this DSP.
        /// </summary>
        DMW_Result              GetModuleList                   (DSP_TYPE dspType, out Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModuleDataMap,
                                                                    out Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                                                    out Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap,
                                                                    out IList<uint> deprecatedModuleIdsList,
                                                                    out IList<uint> stubbedModuleIdsList);

        /// <summary>
        /// diffModuleParamMap has the same shape as the map GetModuleList returns, while
        /// replaceModuleIdMap pairs module ids rather than definitions.
        /// </summary>
        DMW_Result              SetModuleList                   (DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                                                    Dictionary<uint, uint> replaceModuleIdMap,
                                                                    List<uint> overWriteModuleList,
                                                                    Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                                                    out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);

        /// <summary>
        /// diffTopoModuleMap has the same shape as the second map GetTopologyDifferences returns.
        /// </summary>
        DMW_Result              SetTopologyList                 (Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
                                                                    Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap, 
                                                                    out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);
        
        /// <summary>
        /// Returns a WPF Control for the data of one parameter of one module.
        /// </summary>
        DMW_Result              GetParamDataCompareControl      (DSP_TYPE dspType, uint moduleId, uint paramId, out Control dataCompareView);


        DMW_Result              GetUsecaseDifferences           (out Dictionary<DIFF_TYPE, IList<IDeviceData>> diffTypeToDeviceMap,
                                                                    out Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>> diffUsecaseDataMap,
                                                                    out Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>> diffUsecaseDefinitions);
        DMW_Result              SetDeviceUsecaseData            (IDeviceData deviceData, Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData);
        /// <summary>
        /// Returns the names of the delta files it added under the given path.
        /// </summary>
        DMW_Result              CreateAcdbDeltaFiles            (string acdbDeltaFilePath, out List<string> addedAcdbDeltaFiles);
    }
}

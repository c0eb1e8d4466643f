using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows.Controls;

namespace obviro.mm.avt.FeaturePlugin
{
    /// <summary>
    /// Diff merge view service for displaying changes in the payload data for a particular interface.
    /// </summary>
    public interface IFP_DiffMerge
    {

        /// <summary>
        /// Compares two raw payloads, using the host to find definitions when needed.
        /// </summary>
        FPResult CompareModuleData(uint PID, byte[] LeftPIDData, byte[] RightPIDData, IFeaturePluginHost featurePluginHost, out Control PIDCompareControl);

        /// <summary>
        /// Compares definitions filled with their own default data; either side may be null.
        /// </summary>
        FPResult CompareModuleData(uint PID, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out Control PIDCompareControl);

        /// <summary>
        /// Compares payloads parsed through the given definitions; either definition may be null.
        /// </summary>
        FPResult CompareModuleData(uint PID, byte[] LeftPIDData, IParamDefinition leftParamDefinition, byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control PIDCompareControl);
        /// <summary>
        /// Get merge function
        /// </summary>
        FPResult GetDiffMergeFunctionPointer(out MergeModuleDataDelegate fpMergeModuleData);

    };
} 

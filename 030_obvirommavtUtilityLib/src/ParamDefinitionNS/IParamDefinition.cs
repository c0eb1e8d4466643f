/*
 * A complete parameter built on IParamDescription: a size limit, default data, a tool policy and
 * an ordered element list, with payload parsing and generation, defaults by dependency, cloning,
 * comparison and copying.
 */
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.Generic;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IParamDefinition : IParamDescription
    {
        uint MaxSize { get; }

        byte[] BasicDefaultData { get; }

        TOOL_POLICY ToolPolicy { get; }

        IList<IBaseElement> ElementsList { get; }

        /// <summary>
        /// Returns bool and passes error text out through errorMsg.
        /// </summary>
        bool ParsePayload(byte[] payload, out string errorMsg);

        bool GeneratePayload(out byte[] payload);

        bool ApplyDefaultDataToValues(DefaultDataDependencies dependency);

        bool GetDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload);

        IParamDefinition Clone();

        bool HasDynamicData { get; }

        DIFF_CODE CompareTo(IParamDefinition other);

        /// <summary>
        /// CompareElementTypes, CompareTo and CopyFrom all return DIFF_CODE.
        /// </summary>
        DIFF_CODE CompareElementTypes(IParamDefinition other);

        DIFF_CODE CopyFrom(IParamDefinition other);

        string PrintParamsDefinition();
    }
}

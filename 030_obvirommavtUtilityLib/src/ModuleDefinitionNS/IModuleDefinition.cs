using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    using System.Xml.Linq;

    /// <summary>
    /// Values are explicit. The combined policies (4 and 6) are separate values, not bit flags, so
    /// test them by equality, not by masking.
    /// </summary>
    public enum TOOL_POLICY
    {
        NO_SUPPORT = 0,
        CALIBRATION = 1,
        RTC = 2, 
        RTM = 3,
        CALIBRATION_AND_RTC = 4,
        RTC_READONLY = 5,
        CALIBRATION_AND_RTC_READONLY = 6
    }

    /// <summary>
    /// BOTH is 3, which equals TX | RX as bits, but the code only compares these as whole values.
    /// </summary>
    public enum MODULE_TYPE
    { 
        UNKNOWN = 0,
        TX = 1,
        RX = 2,
        BOTH = 3
    }

    public enum VOCODER_MODULE_TYPE
    {
        UNKNOWN = 0,
        STATIC = 1,
        DYNAMIC = 2,
        VOLUME = 3
    }

    /// <summary>
    /// A full module: description, pin info, tool policy and parameter definitions. The nullable
    /// bools leave room for "not specified" as distinct from false.
    /// </summary>
    public interface IModuleDefinition : IModuleDescription
    {
        string ModuleDisplayName { get; }

        string ModuleDescription { get; set; }

        string RTMLogCode { get; }

        /// <summary>
        /// Null when no replacement module is recorded.
        /// </summary>
        uint? ReplacedBy { get; }

        List<uint> Replaces { get; }

        bool? Deprecated { get; set; }

        bool? Stubbed { get; set; }

        MODULE_TYPE ModuleType { get; }

        IModuleInfo ModuleInfo { get; }

        TOOL_POLICY ToolPolicy { get; set; }

        IList<IParamDefinition> ParamDefinitions { get; }

        void SetModuleName(string moduleName);

        void SetModuleDisplayName(string moduleDisplayName);

        bool GenerateXml(out XElement ModuleNode);

        IModuleDefinition Clone();

        /// <summary>
        /// Comparison is per DSP type. Parameter-level differences come back in diffModuleParam,
        /// keyed by param description.
        /// </summary>
        DIFF_CODE CompareTo(DSP_TYPE dspType, IModuleDefinition other, out Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam);

        DIFF_CODE CompareModuleDescription(DSP_TYPE dspType, IModuleDefinition other);

        /// <summary>
        /// Returns whether the definition was removed. It is false when it was not in the list.
        /// </summary>
        bool RemoveParamDefiniton(IParamDefinition paramDef);
    }
}

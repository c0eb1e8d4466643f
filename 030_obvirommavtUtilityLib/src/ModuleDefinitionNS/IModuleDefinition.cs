/*
 * Module-level contract: enums for tool policy, module direction and vocoder module kind, and
 * IModuleDefinition, which adds display, replacement, deprecation, policy and parameter data to
 * IModuleDescription. A definition can be cloned, written to XML through an out XElement with a
 * bool result, and compared with another definition for a given DSP_TYPE.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    using System.Xml.Linq;

    /// <summary>
    /// Values are sequential, not bit flags: CALIBRATION | RTC gives 1 | 2 = 3, which is RTM, so a
    /// combined policy must use its own member, such as CALIBRATION_AND_RTC.
    /// </summary>
    public enum TOOL_POLICY
    {
        NO_SUPPORT = 0,
        CALIBRATION = 1,
        RTC = 2, 
        RTM = 3,
        CALIBRATION_AND_RTC = 4,
        RTC_READONLY = 5,
        CALIBRATION_AND_RTC_READONLY = 6,
        // Policies named by the session manager (060), numbered after the ones above.
        READ_WRITE = 7,
        READ_ONLY = 8,
        WRITE_ONLY = 9,
        INIT = 10,
        VARY_INIT = 11,
        SET_TO_DEFAULTS = 12,
        READ_ONLY_DEFAULTS = 13,
        EXPOSE_FOR_STATIC_TUNING = 14,
        EXPOSE_NEW_FOR_STATIC_TUNING = 15,
        EXPOSE_FOR_REAL_TIME_TUNING = 16,
        EXPOSE_NEW_FOR_REAL_TIME_TUNING = 17,
        HIDE_FROM_TOOL = 18,
        HIDE_FROM_TOOL_FOR_REAL_TIME_TUNING = 19,
        NOT_CONFIGURED = 20,
        // Policies named by the main application (059); values chosen here, after the ones above.
        CAL_ACDB = 21,
        CAL_CMN = 22,
        RTC_ACDB = 23,
        RTC_CMN = 24,
        RTC_WRITEONLY = 25,
        PROTECTED_ANC = 26,
        PROTECTED_QDART = 27,
        NOT_PROTECTED_VALIDATION_NONE = 28,
        // Writable policies named by the Fluence feature plugin (044); values chosen here.
        READ_WRITE_FACTORY_MODE = 29,
        READ_WRITE_PERSIST_ONLY = 30
    }

    /// <summary>
    /// BOTH equals TX | RX numerically (1 | 2 = 3), though the enum has no Flags attribute.
    /// </summary>
    public enum MODULE_TYPE
    { 
        UNKNOWN = 0,
        TX = 1,
        RX = 2,
        BOTH = 3
    }

    /// <summary>
    /// Separate from MODULE_TYPE despite shared names: VOCODER_MODULE_TYPE.TX is 4 while
    /// MODULE_TYPE.TX is 1, so values must not be cast between them.
    /// </summary>
    public enum VOCODER_MODULE_TYPE
    {
        UNKNOWN = 0,
        STATIC = 1,
        DYNAMIC = 2,
        VOLUME = 3,
        // Vocoder module kinds named by the session manager (060).
        TX = 4,
        NB = 5,
        WB = 6,
        SW = 7,
        SW_DYNAMIC = 8,
        RX_RATE_MATCH = 9,
        NEUTRAL = 10,
        POST_PROC = 11,
        VOCODER = 12,
        VOICE = 13,
        VOICE_RX_PATH = 14,
        VOCODER_MODULE_ANY = 15,
        // Vocoder module kinds named by the main application (059); values chosen here.
        VOC_ENCODER_DECODER = 16,
        VOCODER_ENCDEC_MODULE_IN_CHAIN = 17,
        NOT_VOCODER_MODULE = 18,
        VENC = 19,
        VDEC = 20
    }

    public interface IModuleDefinition : IModuleDescription
    {
        string ModuleDisplayName { get; }

        string ModuleDescription { get; set; }

        string RTMLogCode { get; }

        uint? ReplacedBy { get; }

        List<uint> Replaces { get; }

        /// <summary>
        /// Deprecated and Stubbed are tri-state: null is distinct from false.
        /// </summary>
        bool? Deprecated { get; set; }

        bool? Stubbed { get; set; }

        MODULE_TYPE ModuleType { get; }

        /// <summary>
        /// Resolves to the pin and metadata IModuleInfo of ModuleDefinitionNS, not the graph type
        /// of the same name, since only this namespace is in scope.
        /// </summary>
        IModuleInfo ModuleInfo { get; }

        TOOL_POLICY ToolPolicy { get; set; }

        IList<IParamDefinition> ParamDefinitions { get; }

        void SetModuleName(string moduleName);

        void SetModuleDisplayName(string moduleDisplayName);

        bool GenerateXml(out XElement ModuleNode);

        IModuleDefinition Clone();

        /// <summary>
        /// Takes a DSP_TYPE along with the other definition, returns the overall DIFF_CODE and maps
        /// parameters to DIFF_TYPE, keyed by IParamDescription, which IParamDefinition extends.
        /// </summary>
        DIFF_CODE CompareTo(DSP_TYPE dspType, IModuleDefinition other, out Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam);

        DIFF_CODE CompareModuleDescription(DSP_TYPE dspType, IModuleDefinition other);

        bool RemoveParamDefiniton(IParamDefinition paramDef);
    }
}

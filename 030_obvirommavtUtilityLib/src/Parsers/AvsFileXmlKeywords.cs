/*
 * Holds the string constants for the node names, attribute names and fixed attribute values of the
 * DSP module description XML, plus two enums naming number formats and operators. The classes and
 * enums share no state and need no call order, since every member is a compile-time constant.
 */
namespace obviro.mm.avt.UtilityLib.Parsers
{
    /// <summary>
    /// Represent all the XML tags required
    /// </summary>
    public static class AvsFileTokens
    {
        #region Constants
        /// <summary>
        /// XML names are case-sensitive, so each value must match the markup letter for letter, for
        /// example "MODULE_LIST" and not "Module_List".
        /// </summary>
        public const string DSP_NODE = "DSP";
        public const string MODULE_LIST_NODE = "MODULE_LIST";
        public const string MODULE_NODE = "MODULE";
        public const string MODULE_INFO_NODE = "MODULE_INFO";
        public const string PIN_INFO_NODE = "PIN_INFO";
        public const string INPUT_PINS_NODE = "INPUT_PINS";
        public const string OUTPUT_PINS_NODE = "OUTPUT_PINS";
        public const string TOOL_POLICIES_NODE = "TOOL_POLICIES";
        public const string POLICY_NODE = "POLICY";
        public const string PARAM_LIST_NODE = "PARAMETER_LIST";
        public const string PARAMETER_NODE = "PARAMETER";
        public const string CONFIG_ELEMENT_NODE = "CONFIG_ELEMENT";
        public const string DEFAULT_DEPENDENCIES_NODE = "DEFAULT_DEPENDENCIES";
        public const string REPLACES_NODE = "REPLACES";
        public const string REPLACE_ID_NODE = "REPLACE_ID";

        /// <summary>
        /// Attribute names mix camelCase ("pinIdSize") with underscored capitals ("Major_Version",
        /// "ProcID"), so keep each spelling exactly as written rather than making them uniform.
        /// </summary>
        public const string ID_ATTRIBUTE = "id";
        public const string PID_ATTRIBUTE = "pid";
        public const string MAX_SIZE_ATTRIBUTE = "maxSize";
        public const string MAX_ATTRIBUTE = "max";
        public const string PINSIZE_ATTRIBUTE = "pinIdSize";
        public const string PIDFWK_ATTRIBUTE = "pidFwk";
        public const string NAME_ATTRIBUTE = "name";
        public const string DISPLAYNAME_ATTRIBUTE = "displayName";
        public const string DESCRIPTION_ATTRIBUTE = "description";
        public const string TYPE_ATTRIBUTE = "type";
        public const string PROCID_ATTRIBUTE = "ProcID";
        public const string MAJOR_VERSION_ATTRIBUTE = "Major_Version";
        public const string MINOR_VERSION_ATTRIBUTE = "Minor_Version";
        public const string BRANCH_VERSION_ATTRIBUTE = "Branch_Version";
        public const string SUBBRANCH_VERSION_ATTRIBUTE = "SubBranch_Version";
        public const string HEXSTR_ATTRIBUTE = "hexStr";
        public const string VERSION_ATTRIBUTE = "version";
        public const string ISVERSION_ATTRIBUTE = "isVersion";
        public const string BYTEOFFSET_ATTRIBUTE = "byteOffset";
        public const string BYTESIZE_ATTRIBUTE = "byteSize";
        public const string REPLACEDBY_ATTRIBUTE = "replacedBy";
        public const string DEPRECATED_ATTRIBUTE = "deprecated";
        public const string IS_STUBBED_ATTRIBUTE = "isStubbed";
        public const string HIDE_ATTRIBUTE = "hide";
        public const string READ_ONLY_ATTRIBUTE = "readOnly";

        /// <summary>
        /// These hold attribute values rather than names: "static" and "dynamic" are two
        /// alternative values, and "true" is lower case as XML booleans are.
        /// </summary>
        public const string CONST_STATIC = "static";
        public const string CONST_DYNAMIC = "dynamic";
        public const string CONST_TRUE = "true";
        public const string XML_RAWDATA_ATTRIBUTE = "rawData";
        // Serial data types
        public const string CONST_RTC = "rtc";
        /// <summary>
        /// The serial data type values are distinct strings, so "rtc_readonly" will not match a
        /// comparison against "rtc".
        /// </summary>
        public const string CONST_RTC_READONLY = "rtc_readonly";
        public const string CONST_RTM = "rtm";
        public const string CONST_NO_SUPPORT = "no_support";
        public const string CONST_CALIBRATION = "calibration";

        //Design sheet fields
        public const string DSPTYPE_ADSP = "ADSP";
        /// <summary>
        /// DSP type names are upper case, unlike the lower-case serial data type values above.
        /// </summary>
        public const string DSPTYPE_WDSP = "WDSP";
        public const string DSPTYPE_CDSP = "CDSP";
        public const string DSPTYPE_MDSP = "MDSP";
        public const string DSPTYPE_SDSP = "SDSP";
        public const string DSPTYPE_WHS = "WHS";

        #endregion
    }

    /// <summary>
    /// Members take implicit values from 0 upward, so NONE is 0 and the default of an unset field.
    /// Inserting a member renumbers every member after it. In the usual Qn notation, a raw 16384
    /// read as Q15 is 16384 / 2^15 = 0.5.
    /// </summary>
    public enum QFACTOR {
        NONE,
        Q8,
        Q13,
        Q15,
        Q24,
        Q30,
        Q31,
        // Levels in dB (RTM plots of 023); the graph applies no fixed-point scaling to them.
        AF_ERLE_DB,
        DB,
        NSX_ATTEN_DB,
        NS_SNR_DB,
        AGC_DB,
        NS_REF_LVL_DB
    }

    /// <summary>
    /// NONE is 0, so an OPERATOR field left unassigned reads as NONE. The other members are
    /// numbered in declaration order.
    /// </summary>
    public enum OPERATOR {
        NONE,
        DIVIDE_2VAR,
        MUL,
        /// <summary>
        /// The base-10 logarithm of the one value at the offset.
        /// </summary>
        LOG10
    }
}

/*
 * Display and range contract for configurable elements: enums for element policy, storage type and
 * display type, and an interface for name, visibility, min and max limits, validity checks, and
 * formula, dependent and precision settings. Values cross the interface as strings, so range and
 * validity calls take and return text.
 */
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.Generic;
using System.Xml.Linq;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public enum ELEMENT_POLICY
    {
        BASIC = 0,
        ADVANCED = 1,
    }

    /// <summary>
    /// Each signed member is the matching unsigned member plus 4, e.g. UINT16 is 1 and INT16 is 5;
    /// RAW_DATA and DOUBLE follow at 8 and 9.
    /// </summary>
    public enum ELEMENT_TYPE
    {
        UINT8 = 0,
        UINT16 = 1,
        UINT32 = 2,
        UINT64 = 3,
        INT8 = 4,
        INT16 = 5,
        INT32 = 6,
        INT64 = 7,
        RAW_DATA = 8,
        DOUBLE = 9,
        /// <summary>
        /// No element type: what a lookup reports before it has found an element.
        /// </summary>
        VOID = 10,
    }

    public enum DISPLAY_TYPE
    {
        TEXTBOX = 0,
        DB_TEXTBOX = 1,
        QFORMATTED_VALUE = 2,
        SLIDER = 3,
        CHECKBOX = 4,
        DROPDOWN = 5,
        DUMP = 6,
        FILE = 7,
        BITFIELD = 8,
        FORMULA = 9,
    }

    public interface IConfigurableElement
    {
        string Name { get; }

        string Description { get; set; }

        bool IsReadOnly { get; set; }

        bool IsHidden { get; set; }

        bool ShowDB { get; }

        string QFormatValue { get; set; }

        ELEMENT_POLICY Policy { get; set; }

        DISPLAY_TYPE DisplayType { get; }

        IList<XElement> Children { get;  }

        /// <summary>
        /// DisplayType has no property setter; it changes only through SetDisplayType, which
        /// returns bool and passes an error message out.
        /// </summary>
        bool SetDisplayType(DISPLAY_TYPE displayType,out string errorMsg);

        bool SetChildrenList(IEnumerable<XElement> childrensList);

        IList<DISPLAY_TYPE> ValidDisplayTypes { get; }

        string GetMinValue();

        bool SetMinValue(string minValueStr);

        string GetMaxValue();

        bool SetMaxValue(string maxValueStr);

        bool SetMinMaxValue(string minValueStr, string maxValueStr);

        bool IsValidValue(string valueStr);

        ELEMENT_TYPE ElementType { get; }

        /// <summary>
        /// This overload takes the min and max as arguments, unlike the single-string overload.
        /// </summary>
        bool IsValidValue(string minValueStr, 
                          string maxValueStr, 
                          string valueStr);
        bool AreValuesEqual(string string1, string string2);

        string FormulaStr { get; set; }

        string FormulaRevsStr { get; set; }

        string DisplayName { get; }

        string DependentStr { get; set; }

        /// <summary>
        /// Declared uint, so the precision can never be negative.
        /// </summary>
        uint UIValPrecision { get; set; }
    }
}

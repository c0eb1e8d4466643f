/*
 * Chooses the editor that a configuration element or element array is shown with. It refines the
 * declared display type using the first XML child node and the Q-format value. Both overloads
 * apply the same rules, one to IConfigElement and one to IConfigElementArray. The tree factory
 * calls the array overload to decide between the text-box array node and the general array node.
 */
using System;
using System.Linq;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml.Linq;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility
{
    static class Utils
    {
        /// <summary>
        /// Refines the declared display type using the first child node only; any later children
        /// are ignored. A RANGE_LIST child upgrades TEXTBOX to DROPDOWN, and a BITFIELD child
        /// forces BITFIELD whatever the declared type. With no children, a non-empty Q-format value
        /// turns TEXTBOX into QFORMATTED_VALUE.
        /// </summary>
        public static DISPLAY_TYPE GetDisplayTypeBasedOnChildNodes(IConfigElement configElement)
        {
            // An empty Children sequence is handled the same way as a null one. The sequence is
            // enumerated once by Count() and again by First().
            if (configElement.Children != null && configElement.Children.Count() > 0)
            {
                XElement child = configElement.Children.First<XElement>();

                // Order matters here. RANGE_LIST counts only when the declared type is TEXTBOX.
                // For example, a DROPDOWN element with a RANGE_LIST child fails both checks and
                // keeps DROPDOWN.
                if (configElement.DisplayType == DISPLAY_TYPE.TEXTBOX && child.Name.LocalName.Equals("RANGE_LIST"))
                {
                    return DISPLAY_TYPE.DROPDOWN;
                }
                else if (child.Name.LocalName.Equals("BITFIELD"))
                {
                    return DISPLAY_TYPE.BITFIELD;
                }
                else
                {
                    return configElement.DisplayType;
                }
            }
            else if (!string.IsNullOrEmpty(configElement.QFormatValue) && configElement.DisplayType == DISPLAY_TYPE.TEXTBOX)
            {
                return DISPLAY_TYPE.QFORMATTED_VALUE;
            }
            else
            {
                return configElement.DisplayType;
            }
        }

        /// <summary>
        /// Applies the same rules as the IConfigElement overload to an array's declared type,
        /// children and Q-format value. For example, a TEXTBOX array with no children and a
        /// non-empty QFormatValue returns QFORMATTED_VALUE.
        /// </summary>
        public static DISPLAY_TYPE GetDisplayTypeBasedOnChildNodes(IConfigElementArray configElementArray)
        {
            if (configElementArray.Children != null && configElementArray.Children.Count() > 0)
            {
                XElement child = configElementArray.Children.First<XElement>();

                if (configElementArray.DisplayType == DISPLAY_TYPE.TEXTBOX && child.Name.LocalName.Equals("RANGE_LIST"))
                {
                    return DISPLAY_TYPE.DROPDOWN;
                }
                else if (child.Name.LocalName.Equals("BITFIELD"))
                {
                    return DISPLAY_TYPE.BITFIELD;
                }
                else
                {
                    return configElementArray.DisplayType;
                }
            }
            else if (!string.IsNullOrEmpty(configElementArray.QFormatValue) && configElementArray.DisplayType == DISPLAY_TYPE.TEXTBOX)
            {
                return DISPLAY_TYPE.QFORMATTED_VALUE;
            }
            else
            {
                return configElementArray.DisplayType;
            }
        }
    }
}

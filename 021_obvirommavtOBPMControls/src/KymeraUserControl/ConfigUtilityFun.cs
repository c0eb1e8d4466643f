/*
 * Static helpers for configuration views that compare two ID strings by their numeric value and
 * pull a bit field out of a value with a mask. Others read the checked and unchecked values from
 * an element's RANGE_LIST, or set read-only on tree nodes whose group name matches. The comparison
 * swallows every exception and returns false. The range reader and the tree walk log their
 * exceptions, so callers get false, a partial dictionary or partial changes instead of an
 * exception.
 */
namespace obviro.mm.avt.OBPM_Controls.KymeraUserControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using GenericControls.GenericTreeViewEx.ViewModels;
    using System.Windows.Controls;
    using UtilityLib.ConverterUtility;

    /// <summary>
    /// class to have the common utility like AreConfigValuesEqual,GetBitFieldValueString.
    /// from the element it helps to get the bitfield value.
    /// </summary>
    public static class ConfigUtilityFun
    {
        /// <summary>
        /// These keys are used in the dictionary that GetRangeListElements fills, and range names
        /// are compared to them in lower case.
        /// </summary>
        public static string STR_VALUE_CHECKED = "checked";

        public static string STR_VALUE_UNCHECKED = "unchecked";

        /// <summary>
        /// Check whether to match with the given element by splitting the string
        /// to the delimiter specified.
        /// </summary>
        /// <param name="string1">parameters 1</param>
        /// <param name="string2">parameters 2</param>
        /// <returns>true/false.</returns>
        public static bool AreConfigValuesEqual(string string1, string string2)
        {
            bool tagsContain = false;
            try
            {
                // Both strings go through ConvertIDStrToUInt32, so they are compared by their
                // converted numbers rather than their text, and a failed conversion yields false.
                uint uiDown = ConverterUtils.ConvertIDStrToUInt32(string1);
                uint uiCheck = ConverterUtils.ConvertIDStrToUInt32(string2);
                tagsContain = (uiDown == uiCheck);
            }
            catch
            {
            }

            return tagsContain;
        }

        /// <summary>
        /// GetBitFieldValueString.
        /// </summary>
        /// <param name="currentValueStr">currentValueStr</param>
        /// <param name="bitMaskStr">bitMaskStr</param>
        /// <returns>string.</returns>
        public static string GetBitFieldValueString(string currentValueStr, string bitMaskStr)
        {
            uint uiBitMask = ConverterUtils.ConvertStringToUI32(bitMaskStr);
            // The mask becomes a 32-character binary string, and its first and last '1' mark the
            // field, including any zeros between them, so a mask of 0x101 takes nine bits.
            string formedInit = Convert.ToString(uiBitMask, 2).PadLeft(32, '0');
            int startIndex = formedInit.IndexOf('1');
            int lastIndex = formedInit.LastIndexOf('1');
            // With value 0x35 and mask 0xF0 the field covers bits 7..4, "0011", which is 3. A mask
            // of 0 leaves IndexOf at -1 and makes Substring throw.
            uint val = ConverterUtils.ConvertStringToUI32(currentValueStr);
            string formedDefault = Convert.ToString(val, 2).PadLeft(32, '0');
            return ConverterUtils.ConvertIDUInt32ToStr(Convert.ToUInt32(formedDefault.Substring(startIndex, lastIndex - startIndex + 1), 2));
        }

        /// <summary>
        /// GetRangeListElements
        /// </summary>
        /// <param name="bitFieldXElement">bitFieldXElement</param>
        /// <param name="rangleelements">rangleelements</param>
        public static void GetRangeListElements(XElement bitFieldXElement, out Dictionary<string, string> rangleelements)
        {
            string rangeList = "RANGE_LIST";
            string checkedValue = string.Empty;
            string uncheckedValue = string.Empty;
            // A dictionary is always returned, and it is empty when there is no RANGE_LIST child.
            rangleelements = new Dictionary<string, string>();
            try
            {
                var elementXmlChild = bitFieldXElement.Elements(rangeList).FirstOrDefault();
                if (elementXmlChild != null)
                {
                    foreach (var listelem in elementXmlChild.Elements())
                    {
                        if (listelem.Attribute("name") != null)
                        {
                            // Names are matched case-insensitively; a second entry with the same
                            // name makes Add throw, which is logged and leaves the entries added
                            // before it.
                            string lowerCaseName = listelem.Attribute("name").Value.ToLower();
                            if (lowerCaseName.Equals(STR_VALUE_CHECKED) && listelem.Attribute("value") != null)
                            {
                                checkedValue = listelem.Attribute("value").Value;
                                rangleelements.Add(STR_VALUE_CHECKED, checkedValue);
                            }
                            else if (lowerCaseName.Equals(STR_VALUE_UNCHECKED) && listelem.Attribute("value") != null)
                            {
                                uncheckedValue = listelem.Attribute("value").Value;
                                rangleelements.Add(STR_VALUE_UNCHECKED, uncheckedValue);
                            }    
                        }                        
                    }                    
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, "KymeraUserCtl:ConfigUtilityFun", "Exception during GetRangeListElements " + ex.ToString());
            }
        }

        /// <summary>
        /// EnableGroupItem
        /// </summary>
        /// <param name="SpecViewTreeViewCtrl">SpecViewTreeViewCtrl</param>
        /// <param name="groupBlockName">groupBlockName</param>
        /// <param name="checkValue">checkValue</param>
        public static void EnableGroupItem(TreeView SpecViewTreeViewCtrl, string groupBlockName, bool checkValue)
        {
            try
            {
                // The walk goes two levels below each top-level header and compares only
                // grandchild GroupName values; an item without a generated container makes the
                // Header access throw, and the logged exception ends the walk.
                var firstTreeViewItemCollection = SpecViewTreeViewCtrl as ItemsControl;
                if (firstTreeViewItemCollection != null)
                {
                    foreach (var firstItem in firstTreeViewItemCollection.Items)
                    {
                        var firstTvItem = firstTreeViewItemCollection.ItemContainerGenerator.ContainerFromItem(firstItem) as TreeViewItem;

                        var firstTvItemHeader = (BaseTreeViewModel)firstTvItem.Header;

                        var firstSubChildCol = firstTvItemHeader.ChildNodes;
                        foreach (var firstSubChildItem in firstSubChildCol)
                        {
                            var secondlyNestedSubChildCol = firstSubChildItem.ChildNodes;
                            foreach (var recurvSubChild in secondlyNestedSubChildCol)
                            {
                                if (recurvSubChild.GroupName == groupBlockName)
                                {
                                    // checkValue is passed to SetReadOnly unchanged, so true makes
                                    // the matching group read-only.
                                    recurvSubChild.SetReadOnly(checkValue);
                                    // The break stops at the first match within one child's list,
                                    // but the other children are still searched.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, "KymeraUserCtl:ConfigUtilityFun", "Exception during Enable/disable group item in calibration view " + ex.ToString());
            }            
        }        
    }
}

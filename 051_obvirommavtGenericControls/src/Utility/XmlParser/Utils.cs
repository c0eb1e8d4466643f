/*
 * Validates parameter values entered as text against type definitions held in XML, and converts
 * fixed-point register values to natural-unit or decibel figures and back. An instance keeps four
 * XML definition nodes taken from an IXmlDefinitionsDatabase at construction, plus an optional
 * two-level tooltip map. The enum checks in validation and the Is...Type lookups query those
 * nodes. The two validators follow the same steps: strip a 0x prefix, parse with the .NET type
 * that matches the declared type, check an optional inclusive min/max range, produce a decimal
 * string, then compare numerically with the previous value. The static converters scale by 2 to
 * the power of a Q factor, with decibels taken as 20*log10 of the scaled ratio, and
 * GetCustomDbErrorMessage uses them to word range messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.Utility.XmlParser
{
    /// <summary>
    /// Only members that read the definition nodes or the tooltip map need an instance. The numeric
    /// converters, type-name mappings, value comparison and expression helpers are static and can
    /// be called without constructing one.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Parent node of the BASE_DATA_TYPE definitions, read only by IsBaseType. The field is
        /// public and settable, so assigning a different node changes what later lookups return.
        /// </summary>
        public XmlNode BaseDataTypeXmlDef;
        /// <summary>
        /// Parent node of the ENUM definitions. The value attributes of each ENUM's child nodes are
        /// the only values the validators accept for that enum type.
        /// </summary>
        public XmlNode EnumXmlDef;
        public XmlNode ConstantXmlDef;
        /// <summary>
        /// Parent node of the STRUCT definitions, read only by IsStructType.
        /// </summary>
        public XmlNode StructXmlDef;
        /// <summary>
        /// Keyed first by the part of a parameter name before its first dot, then by the full
        /// parameter name. It is null when the one-argument constructor is used, and then
        /// GetToolTipText returns an empty string for every keyword.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _dspUiToolTip = null;
        
        #region Constructor

        /// <summary>
        /// Pulls the four definition nodes out of the database once. The methods below read only
        /// these fields, so the database is not asked again after construction. dspUiToolTip may be
        /// null.
        /// </summary>
        public Utils(IXmlDefinitionsDatabase definitionsDataBase, Dictionary<string, Dictionary<string, string>> dspUiToolTip)
        {
            //Strips down these references from IXmlDefinitionsDatabase
            BaseDataTypeXmlDef = definitionsDataBase.GetBaseTypeDefinitionsInXml();
            EnumXmlDef = definitionsDataBase.GetEnumTypeDefinitionsInXml();
            ConstantXmlDef = definitionsDataBase.GetConstantDefinitionsInXml();
            StructXmlDef = definitionsDataBase.GetStructDefinitionsInXml();
            _dspUiToolTip = dspUiToolTip;
        }

        /// <summary>
        /// Chains to the main constructor with no tooltip map, which disables tooltip lookups.
        /// </summary>
        public Utils(IXmlDefinitionsDatabase definitionsDataBase)
            : this(definitionsDataBase,null)
        {
        }

        #endregion Constructor                                

        /// <summary>
        /// Returns "" for a null or empty keyword, when no map was given, or when the lookup
        /// throws. Returns the fixed fallback text when the keyword has no dot, starts with a dot,
        /// or has no non-empty entry. Example: "eq.gain" looks up map["eq"]["eq.gain"].
        /// </summary>
        public string GetToolTipText(string keyword)
        {
            if (keyword == null || keyword == "" || _dspUiToolTip == null)
            {
                return "";
            }

            try
            {
                string streamKey = "";

                // IndexOf > 0 requires at least one character before the first dot. Only the text
                // before the first dot is the outer key, so "a.b.c" is looked up under "a" with
                // the full "a.b.c" as the inner key.
                if (keyword.IndexOf('.') > 0)
                {
                    streamKey = keyword.Substring(0, keyword.IndexOf('.'));
                }
                else
                {
                    // Names without a dot, such as "gain", never reach the dictionary and always
                    // get the fallback text.
                    return "No tooltip available for this parameter";
                }

                string tooltip = "";
                // Both levels are checked before indexing, so a missing stream or keyword leads to
                // the fallback text instead of a KeyNotFoundException.
                if (_dspUiToolTip.ContainsKey(streamKey) && _dspUiToolTip[streamKey].ContainsKey(keyword))
                {
                    tooltip = _dspUiToolTip[streamKey][keyword];
                }
                // An entry stored as an empty string is reported the same way as a missing entry.
                if (tooltip == "")
                {
                    return "No tooltip available for this parameter";
                }
                return tooltip;
            }
            catch (Exception ex)
            {
                // Any failure is logged and the method returns an empty string, which callers can
                // tell apart from the fallback text.
                Logger.Instance.LogEx(LogMsgTypes.Error, GetType().Name, "Exception in GetToolTipText() = " + ex.Message, ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Maps a type name, compared case-insensitively, to a .NET type through the out parameter
        /// and to a byte size through the return value. Unknown names give t null and size 0. A
        /// null typeStr throws NullReferenceException from ToLower.
        /// </summary>
        public static int GetTypeLengthFromString(string typeStr, out Type t)
        {
            int lengthBytes = 0;

            switch (typeStr.ToLower())
            {
                // Both "uint8" and "int8" map to byte, so the signed 8-bit name also gets an
                // unsigned .NET type of size 1.
                case "uint8":
                case "int8":
                    t = typeof(byte);
                    lengthBytes = 1;
                    break;
                case "uint16":
                    t = typeof(UInt16);
                    lengthBytes = 2;
                    break;
                case "uint32":
                    t = typeof(UInt32);
                    lengthBytes = 4;
                    break;
                case "int16":
                    t = typeof(short);
                    lengthBytes = 2;
                    break;
                case "int32":
                // "int" is treated as another name for "int32", as in GetDataType and
                // IsValidValue.
                case "int":
                    t = typeof(int);
                    lengthBytes = 4;
                    break;
                case "int64":
                    t = typeof(long);
                    lengthBytes = 8;
                    break;
                // Names missing from the table, such as "float", "byteArray" or "boolean", come
                // back as size 0 with t null.
                default:
                    t = null;
                    lengthBytes = 0;
                    break;
            }
            return lengthBytes;
        }

        #region check the input String format
        /// <summary>
        /// Validates newValue for a DataValueType and writes its decimal form to newDecValue.
        /// Returns true only when a non-empty oldValue parses to the same number. Returns false
        /// when it differs, when oldValue is empty, or when an enum type has no definition. Invalid
        /// or out-of-range input throws ApplicationException instead. Types without their own
        /// branch here, FLOAT included, are looked up as ENUM definitions.
        /// </summary>
        public bool CheckBaseTypeValue(DataValueType strType, string newValue, ref string newDecValue, string oldValue, string rangeMin, string rangeMax)
        {
            bool newValueIsHex = false;
            bool oldValueIsHex = false;

            // The pattern has no ^ or $ anchors, so any text that contains a digit passes this
            // first check. Text such as "12ab" is rejected by the typed Parse calls further down.
            Regex decRegex = new Regex(@"(0[xX])*[0-9][0-9]*");


            // Text with no digit at all, such as "" or "abc", is rejected here before any prefix
            // handling. A null newValue makes IsMatch throw ArgumentNullException outside the try.
            if (!decRegex.IsMatch(newValue))
            {
                throw new ApplicationException("Invalid Hex or Decimal number");
            }

            string inputNewValue = newValue;
            // Contains looks anywhere in the text, but Substring(2) removes the first two
            // characters, so the prefix is expected at the start: "0x1F" becomes "1F".
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                newValueIsHex = true;
                newValue = newValue.Substring(2);
            }
            // oldValue must not be null. It is read here, outside the try, so a null throws
            // NullReferenceException straight to the caller.
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                oldValueIsHex = true;
            }

            
            // Every exception raised inside this block is caught below and rethrown with an
            // "Invalid value for" prefix, including the range errors thrown on purpose. Callers
            // therefore see a single wrapped ApplicationException.
            try
            {
                #region Check Basetype
                // BOOLEAN is held in a byte, so any value from 0 to 255 parses here. Only a
                // supplied range narrows it: with range 0~1, "2" is rejected.
                if (strType == DataValueType.BOOLEAN)
                {
                    byte result = 0;
                    byte oldResult = 0;

                    if (newValueIsHex)
                    {
                        // HexNumber parsing allows neither a prefix nor a sign, which is why the
                        // 0x was stripped above. "FF" gives 255.
                        result = byte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = byte.Parse(newValue);
                    }

                    // The range is enforced only when both bounds are non-empty. If either bound
                    // is empty, no range check is done at all.
                    if (rangeMin != "" && rangeMax != "")
                    {
                        byte minValue, maxValue;

                        // Each bound's prefix is detected on its own, independent of newValue, so
                        // a decimal value can be checked against hex bounds and the other way
                        // round.
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = byte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = byte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = byte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = byte.Parse(rangeMax);
                        }

                        // Bounds are inclusive: with range 0x00~0x0A, 10 passes and 11 fails.
                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    // newDecValue is written before the old value is compared, so it is set even
                    // when the method goes on to return false.
                    newDecValue = result.ToString();
                    // decRegex is applied again so that an old value with no digit is skipped
                    // instead of failing Parse. In that case the method falls through to return
                    // false.
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = byte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = byte.Parse(oldValue);
                        }

                        // The comparison is numeric, so an old "0x10" and a new "16" count as the
                        // same value and the method returns true.
                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.UINT16)
                {
                    // Same steps as the BOOLEAN branch using UInt16, so decimal input above 65535
                    // throws OverflowException, which the outer catch wraps.
                    UInt16 result = 0;
                    UInt16 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = UInt16.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = UInt16.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        UInt16 minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = UInt16.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = UInt16.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = UInt16.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = UInt16.Parse(rangeMax);
                        }

                        // Example: with range 0x0000~0x0400, values up to 1024 pass and 1025 is
                        // rejected.
                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = UInt16.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = UInt16.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.UINT32) //%:uint32
                {
                    // UInt32 branch. An input such as "4294967296" overflows and is reported
                    // through the outer catch.
                    UInt32 result = 0;
                    UInt32 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = UInt32.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = UInt32.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        UInt32 minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = UInt32.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = UInt32.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = UInt32.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = UInt32.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = UInt32.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = UInt32.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.INT8)
                {
                    // For sbyte, HexNumber reads the digits as two's complement, so "0xFF" parses
                    // to -1 and "0x80" to -128, while decimal "200" overflows.
                    sbyte result = 0;
                    sbyte oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = sbyte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = sbyte.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        sbyte minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = sbyte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = sbyte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = sbyte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = sbyte.Parse(rangeMax);
                        }

                        // Signed comparison: with range -10~10, "0xF6" parses to -10 and passes.
                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = sbyte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = sbyte.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.INT16)
                {
                    // short also reads hex as two's complement: "0xFFFF" is -1, and a hex bound of
                    // 0x8000 is -32768.
                    short result = 0;
                    short oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = short.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = short.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        short minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = short.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = short.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = short.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = short.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = short.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = short.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.INT32) //%: int32
                {
                    // The same rule applies to int: "0xFFFFFFFF" is -1 and "0x7FFFFFFF" is the
                    // largest positive value.
                    int result = 0;
                    int oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = int.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = int.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        int minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = int.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = int.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = int.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = int.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = int.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = int.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (strType == DataValueType.INT64)
                {
                    // long reads up to 16 hex digits as two's complement, so "0xFFFFFFFFFFFFFFFF"
                    // is -1.
                    long result = 0;
                    long oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = long.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = long.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        long minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = long.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = long.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = long.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = long.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "" && decRegex.IsMatch(oldValue))
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = long.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = long.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else //%:type is enum
                {
                    // Any other DataValueType is looked up as an ENUM whose name attribute equals
                    // the enum member's name, because the concatenation uses strType's ToString.
                    // When no ENUM matches, nothing is validated, newDecValue is left alone and
                    // the method returns false.
                    XmlNode enumDefNode = EnumXmlDef.SelectSingleNode("ENUM[@name='" + strType + "']");

                    if (enumDefNode != null)
                    {
                        int result = 0;
                        int oldResult = 0;

                        if (newValueIsHex)
                        {
                            // Enum values are parsed as int, so hex input follows the int
                            // two's-complement rules.
                            result = int.Parse(newValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            result = int.Parse(newValue);
                        }

                        // Becomes true as soon as any child's value attribute equals the parsed
                        // input. The range arguments play no part here except in the error text.
                        bool normalvalue = false;

                        //check the enum defination
                        foreach (XmlNode enumValueNode in enumDefNode.ChildNodes)
                        {
                            string tempValue = "";
                            int tempIntValue = 0;
                            try
                            {
                                // A child with no value attribute, or a non-element child such as
                                // a comment whose Attributes is null, throws here. The exception
                                // is ignored and tempValue stays empty.
                                tempValue = enumValueNode.Attributes["value"].Value;
                            }
                            catch { }
                            // With tempValue empty, tempIntValue stays 0, so such a child makes an
                            // input of 0 count as a legal enum value.
                            if (tempValue != "")
                            {
                                if (tempValue.Contains("0x") || tempValue.Contains("0X"))
                                {
                                    // A definition value with 0x is parsed as a hex int. A
                                    // malformed definition value throws out of the loop and is
                                    // reported through the outer catch.
                                    tempIntValue = int.Parse(tempValue.Substring(2), NumberStyles.HexNumber);
                                }
                                else
                                {
                                    tempIntValue = int.Parse(tempValue);
                                }
                            }

                            if (result == tempIntValue)
                            {
                                normalvalue = true;
                                break;
                            }
                        }
                        // When both range arguments are empty, the message ends in "(~)".
                        if (normalvalue == false)
                        {
                            throw new ApplicationException("The value: " + inputNewValue +
                                " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                        newDecValue = result.ToString();
                        if (oldValue != "" && decRegex.IsMatch(oldValue))
                        {
                            if (oldValueIsHex)
                            {
                                oldResult = int.Parse(oldValue, NumberStyles.HexNumber);
                            }
                            else
                            {
                                oldResult = int.Parse(oldValue);
                            }

                            if (result == oldResult)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                #endregion Check Basetype
            }
            catch (Exception ex)
            {
                // newValue has already lost any 0x prefix at this point, so input "0x1F" is shown
                // as '1F'. strType appears by its enum member name.
                string msg = "Invalid value for: '" + newValue + "' Type: '" + strType + "'\r\n Error: ";
                throw new ApplicationException(msg + ex.Message);
            }
            // Reached when no old value was compared, or when an enum type had no definition.
            return false;
        }

        /// <summary>
        /// Builds a readable allowed-range string into error for a value scaled by QFactor. It uses
        /// natural units with the showNUnitlabel text when the tag has a showNUnit attribute, and
        /// decibels otherwise. Any exception, such as a missing label attribute, becomes the text
        /// of error instead of propagating.
        /// </summary>
        public void GetCustomDbErrorMessage(XmlNode Tag, DataValueType DataType, int QFactor, string min, string max, ref string error)
        {
            try
            {
                String Minvolumeestr = "";
                String Maxvolumeestr = "";
                // Only the presence of showNUnit matters, not its value. Tag is cast to
                // XmlElement, so a node that is not an element throws InvalidCastException, and
                // the catch turns it into the message.
                if (((XmlElement)Tag).HasAttribute("showNUnit"))
                {
                    // Both bounds are converted to display text before branching. Later branches
                    // may replace the upper end with the converted all-ones value.
                    Minvolumeestr = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, min);
                    Maxvolumeestr = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, max);
                    // With Q factor 0 no scaling happens, so the message shows the raw integers
                    // followed by the label, in the form "Range[0 L, 100 L]" where L is the label.
                    if (QFactor == 0)
                    {
                        error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                   ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                    }
                    else
                    {
                        switch (DataType)
                        {
                            // Unsigned types have no sign wrap, so min and max map straight to the
                            // two ends of the shown range.
                            case DataValueType.UINT16:
                            case DataValueType.UINT32:
                                error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                       ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                break;
                            case DataValueType.INT16:
                                // The signed bounds are compared as integers only to choose how
                                // the range is laid out. The numbers shown still come from the
                                // strings converted above.
                                short minValue16 = ConverterUtils.ConvertStringToI16(min);
                                short maxValue16 = ConverterUtils.ConvertStringToI16(max);
                                //2.14 Qfactor -14
                                if (maxValue16 < 0)//-16384~-1(0x8000~0xFFFF).Show error range1
                                {
                                    // Both bounds negative (max below zero): a single range
                                    // between the two converted negatives.
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                                 ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue16 < 0 && maxValue16 == 0)// -16384~0;Show error range2: [minvalue, 0xFFFF] or [-infinity, 0]
                                {
                                    // Min negative and max zero: the upper end shown is the
                                    // natural value of 0xFFFF, which is -1 as a signed 16-bit
                                    // value divided by 2^QFactor. With QFactor 14 that is
                                    // -1/16384, rounded to four places as -0.0001.
                                    string tempvalue = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, "0xFFFF");
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                           ", " + tempvalue + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue16 < 0 && maxValue16 > 0)// -16384~0xFFFF;Show error range3: [minvalue, 0xFFFF] or [-infinity, maxValue]
                                {
                                    // Min negative and max positive: two spans are shown, one from
                                    // min up to the converted 0xFFFF and one from -infinity up to
                                    // max.
                                    string tempvalue = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, "0xFFFF");
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                          ", " + tempvalue + " " + Tag.Attributes["showNUnitlabel"].Value + "]" +
                                           " and [-infinity " + Tag.Attributes["showNUnitlabel"].Value +
                                           ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue16 < 0)
                                {
                                    //do nothing
                                }
                                else
                                {
                                    // Min zero or positive: a single range from min to max.
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                                 ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                break;
                            case DataValueType.INT32:
                                // The INT32 case repeats the INT16 decision with 32-bit bounds,
                                // using 0xFFFFFFFF as the top of the negative span.
                                int minValue32 = ConverterUtils.ConvertStringToI32(min);
                                int maxValue32 = ConverterUtils.ConvertStringToI32(max);
                                if (maxValue32 < 0) //-2147483648~-1(0x80000000~0xFFFFFFFF).Show error range1
                                {
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                             ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue32 < 0 && maxValue32 == 0)// -2147483648~0;Show error range2: [minvalue, 0xFFFFFFFF] or [-infinity, 0]
                                {
                                    // 0xFFFFFFFF read as int is -1, so the top shown is -1 divided
                                    // by 2^QFactor, rounded to four decimals.
                                    string tempvalue = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, "0xFFFFFFFF");
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                           ", " + tempvalue + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue32 < 0 && maxValue32 > 0)// -2147483648~0xFFFFFFFF;Show error range3: [minvalue, 0xFFFFFFFF] or [-infinity, maxValue]
                                {
                                    string tempvalue = GetNaturalPointvaluefromFixedPoint(DataType, QFactor, "0xFFFFFFFF");
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                            ", " + tempvalue + " " + Tag.Attributes["showNUnitlabel"].Value + "]" +
                                            " and [-infinity " + Tag.Attributes["showNUnitlabel"].Value +
                                            ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                else if (minValue32 < 0)
                                {
                                    //do nothing
                                }
                                else
                                {
                                    error = "Range[" + Minvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value +
                                               ", " + Maxvolumeestr + " " + Tag.Attributes["showNUnitlabel"].Value + "]";
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // dB path. The bounds go through GetStringdBValueFromLinearValue, which reads
                    // signed types as unsigned whenever QFactor is not 0.
                    Minvolumeestr = GetStringdBValueFromLinearValue(DataType, QFactor, min);
                    Maxvolumeestr = GetStringdBValueFromLinearValue(DataType, QFactor, max);
                    if (QFactor == 0)
                    {
                        // With QFactor 0 the converter skips the logarithm, so the raw integers
                        // are shown with a dB suffix.
                        error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                    }
                    else
                    {
                        switch (DataType)
                        {
                            case DataValueType.UINT16:
                            case DataValueType.UINT32:
                                // For UINT16 with QFactor 14, bounds worth 8192 and 32768 are
                                // shown as "Range[-6.02 dB, 6.02 dB]", since 20*log10(0.5) =
                                // -6.0206 and 20*log10(2) = 6.0206.
                                error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                                break;
                            case DataValueType.INT16:
                                // The layout in dB mode is chosen from the signed bounds, even
                                // though the dB converter reads them as unsigned.
                                short minValue16 = ConverterUtils.ConvertStringToI16(min);
                                short maxValue16 = ConverterUtils.ConvertStringToI16(max);
                                //2.14 Qfactor -14
                                if (maxValue16 < 0)//-16384~-1(0x8000~0xFFFF).Show error range1
                                {
                                    error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                                }
                                else if (minValue16 < 0 && maxValue16 == 0)// -16384~0;Show error range2: [minValue, 0xFFFF] or [-infinity, 0]dB
                                {
                                    // 0xFFFF read as unsigned is 65535. With QFactor 14 that is
                                    // 20*log10(65535/16384), about 12.04 dB, the highest value a
                                    // 16-bit field can show.
                                    string tempvalue = GetStringdBValueFromLinearValue(DataType, QFactor, "0xFFFF");
                                    error = "Range[" + Minvolumeestr + " dB, " + tempvalue + " dB]";
                                }
                                else if (minValue16 < 0 && maxValue16 > 0)// -16384~0xFFFF;Show error range3: [minvalue, 0xFFFF] or [-infinity, maxValue]
                                {
                                    string tempvalue = GetStringdBValueFromLinearValue(DataType, QFactor, "0xFFFF");
                                    // Two spans: from min's dB value up to the converted 0xFFFF,
                                    // or from -infinity dB up to max's dB value.
                                    error = "Range[" + Minvolumeestr + " dB, " + tempvalue + " dB] or [-infinity dB, " + Maxvolumeestr + " dB]";
                                }
                                else if (minValue16 < 0)
                                {
                                    //do nothing
                                }
                                else
                                {
                                    error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                                }
                                break;
                            case DataValueType.INT32:
                                // INT32 follows the same split as INT16, using 0xFFFFFFFF, which
                                // is 4294967295 when read as unsigned.
                                int minValue32 = ConverterUtils.ConvertStringToI32(min);
                                int maxValue32 = ConverterUtils.ConvertStringToI32(max);
                                if (maxValue32 < 0) //-2147483648~-1(0x80000000~0xFFFFFFFF).Show error range1
                                {
                                    error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                                }
                                else if (minValue32 < 0 && maxValue32 == 0)// -2147483648~0;Show error range2: [minvalue, 0xFFFFFFF] or [-infinity, 0] dB
                                {
                                    // With QFactor 30, 0xFFFFFFFF gives
                                    // 20*log10(4294967295/1073741824), also about 12.04 dB.
                                    string tempvalue = GetStringdBValueFromLinearValue(DataType, QFactor, "0xFFFFFFFF");
                                    error = "Range[" + Minvolumeestr + " dB, " + tempvalue + " dB]";
                                }
                                else if (minValue32 < 0 && maxValue32 > 0)// -2147483648~0xFFFFFFFF;Show error range3: [minvalue, 0xFFFFFFFF] or [-infinity, maxvalue]
                                {
                                    string tempvalue = GetStringdBValueFromLinearValue(DataType, QFactor, "0xFFFFFFFF");
                                    error = "Range[" + Minvolumeestr + " dB, " + tempvalue + " dB] and [-infinity dB, " + Maxvolumeestr + " dB]";
                                }
                                else if (minValue32 < 0)
                                {
                                    //do nothing
                                }
                                else
                                {
                                    error = "Range[" + Minvolumeestr + " dB, " + Maxvolumeestr + " dB]";
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the error string, so converter failures show up as a
                // message such as "Invalid volume value: ..." instead of an exception.
                error = ex.Message;
            }
        }

        /// <summary>
        /// True when EnumXmlDef has at least one direct ENUM child whose name attribute equals type
        /// exactly. The XPath is relative, so ENUM elements nested deeper are not found.
        /// </summary>
        public bool IsEnumeType(string type)
        {
            string xpathStr = "ENUM[@name='" + type + "']";  //typename

            XmlNodeList node = EnumXmlDef.SelectNodes(xpathStr);
            if (node.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup against StructXmlDef, looking for direct STRUCT children.
        /// </summary>
        public bool IsStructType(string type)
        {
            string xpathStr = "STRUCT[@name='" + type + "']";
            XmlNodeList node = StructXmlDef.SelectNodes(xpathStr);
            if (node.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup against BaseDataTypeXmlDef, looking for direct BASE_DATA_TYPE children.
        /// Matching is case-sensitive.
        /// </summary>
        public bool IsBaseType(string type)
        {
            string xpathStr = "BASE_DATA_TYPE[@name='" + type + "']";
            XmlNodeList node = BaseDataTypeXmlDef.SelectNodes(xpathStr);
            if (node.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Maps a type name to DataValueType using case-sensitive matching, unlike
        /// GetTypeLengthFromString, which lowercases first; "UINT16" gives UNKNOWN here. "uint8",
        /// "byte" and "boolean" all become BOOLEAN, while "int8" stays INT8.
        /// </summary>
        public static DataValueType GetDataType(string type)
        {
            DataValueType t = DataValueType.UNKNOWN;
            switch (type)
            {
                case "uint8":
                case "byte":
                case "boolean":
                    t = DataValueType.BOOLEAN;
                    break;

                case "uint16":
                    t = DataValueType.UINT16;
                    break;

                case "uint32":
                    t = DataValueType.UINT32;
                    break;

                case "int8":
                    t = DataValueType.INT8;
                    break;

                case "int16":
                    t = DataValueType.INT16;
                    break;

                case "int32":
                case "int":
                    t = DataValueType.INT32;
                    break;
                case "int64":
                    t = DataValueType.INT64;
                    break;
                case "float":
                    t = DataValueType.FLOAT;
                    break;

                // "byteArray" and "rawData" are camel-case and must match that exact casing.
                case "byteArray":
                    t = DataValueType.BYTEARRAY;
                    break;
                case "rawData":
                    t = DataValueType.RAWDATA;
                    break;
                default:
                    t = DataValueType.UNKNOWN;
                    break;
            }

            return t;
        }


        /// <summary>
        /// Parses both strings as the .NET type for the given DataValueType and returns true only
        /// when they are numerically equal. Parse errors are logged and give false, and so do types
        /// without a case here, such as BYTEARRAY. Only lowercase "0x" is recognised as a hex
        /// prefix, so "0X10" goes to decimal parsing and fails.
        /// </summary>
        public static bool CompareValues(string v1, string v2, DataValueType type)
        {
            bool tempMatch = false;

            switch (type)
            {
                case DataValueType.BOOLEAN:
                    try
                    {
                        byte val1, val2;
                        // Hex and decimal can be mixed: "0x0A" and "10" compare equal.
                        if (v1.StartsWith("0x"))
                        {
                            val1 = Byte.Parse(v1.Substring(2), NumberStyles.HexNumber);                         
                        }
                        else
                        {
                            val1 = Byte.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = Byte.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = Byte.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        // Failures are logged under the source name "GenericTreeView" and leave
                        // tempMatch false. A null v1 or v2 also ends up here, through StartsWith.
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;
                case DataValueType.UINT16:
                    try
                    {
                        UInt16 val1, val2;
                        if (v1.StartsWith("0x"))
                        {
                            val1 = UInt16.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = UInt16.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = UInt16.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = UInt16.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }

                    break;
                case DataValueType.UINT32:
                    try
                    {
                        UInt32 val1, val2;
                        if (v1.StartsWith("0x"))
                        {
                            val1 = UInt32.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = UInt32.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = UInt32.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = UInt32.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;
                case DataValueType.INT8:
                    try
                    {
                        sbyte val1, val2;
                        if (v1.StartsWith("0x"))
                        {
                            val1 = sbyte.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = sbyte.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = sbyte.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = sbyte.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;
                case DataValueType.INT16:
                    try
                    {
                        short val1, val2;
                        // For short, "0xFFFF" parses to -1, so it compares equal to "-1".
                        if (v1.StartsWith("0x"))
                        {
                            val1 = short.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = short.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = short.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = short.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;
                case DataValueType.INT32: //%: int32
                // FLOAT uses the same Int32 parsing, so text with a decimal point fails to parse
                // and counts as unequal. Only integer or hex forms of a float value can match.
                case DataValueType.FLOAT:
                    try
                    {
                        Int32 val1, val2;
                        if (v1.StartsWith("0x"))
                        {
                            val1 = Int32.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = Int32.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = Int32.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = Int32.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;
                case DataValueType.INT64: //%: int64
                    try
                    {
                        // Int64 reads up to 16 hex digits, with the top bit giving a negative
                        // value.
                        Int64 val1, val2;
                        if (v1.StartsWith("0x"))
                        {
                            val1 = Int64.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val1 = Int64.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            val2 = Int64.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            val2 = Int64.Parse(v2);
                        }

                        if (val1 == val2)
                            tempMatch = true;
                    }
                    catch (Exception ex)
                    {
                        string strMethod = ex.TargetSite == null ? null : ex.TargetSite.Name;
                        Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericTreeView", "[Internal] Exception in " + strMethod + "." + ex.Message);
                    }
                    break;

                default:
                    break;
            }

            return tempMatch;
        }

        /// <summary>
        /// Validation of the input string
        /// </summary>
        public bool IsValidValue(string strType, string newValue, ref string newDecValue, string oldValue, string rangeMin, string rangeMax, out bool valueChanged, out string error)
    {
      // Validates newValue against a type given by name, returning false with error set instead of
      // throwing. On success error is empty, newDecValue holds the decimal form, and valueChanged
      // tells whether the value differs numerically from a non-empty oldValue. Unlike
      // CheckBaseTypeValue, a true result here means the value is valid, not that it is unchanged.
      bool newValueIsHex = false;
      bool oldValueIsHex = false;

      // An optional leading minus followed by digits, anchored at both ends. A lone "-" also
      // matches and is left for Parse to reject.
      Regex intRegex = new Regex(@"^([-]|[0-9])[0-9]*$");
      // Accepts forms such as "1.5", ".5", "-.5" and "-1.5". Text ending in a dot such as "1.",
      // and exponent notation, do not match.
      Regex floatRegex = new Regex(@"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$");

      // Anchored hex literal: the prefix must start the string, at least one hex digit must
      // follow, and trailing whitespace is allowed. Leading whitespace is not.
      Regex hexRegex = new Regex(@"^0[xX][0-9a-fA-F]+\s*$");

      // byteArray text must consist of hex digits only, with no prefix or separators. An empty
      // string fails because + needs at least one digit.
      Regex binaryRegex = new Regex("^[0-9a-fA-F]+$");
      // Set before any early return so the out parameter is assigned on every path. error is
      // likewise assigned on each return.
      valueChanged = false;

            // A value is taken as hex if it contains "0x" anywhere, but hexRegex then accepts only
            // "0x" at the start followed by hex digits (and trailing spaces).
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                // This branch is taken for any type, so a hex float or hex enum value is checked
                // only by hexRegex at this stage.
                if (!hexRegex.IsMatch(newValue))
                {
                    error = "Invalid Hex number";
                    return false;
                }
            }
            else if (strType.Equals("float"))
            {
                // A single digit such as "5" fails floatRegex, which needs at least two
                // characters, so intRegex is also tried for float input.
                if (!floatRegex.IsMatch(newValue) && !intRegex.IsMatch(newValue))
                {
                    error = "Invalid float number";
                    return false;
                }
            }
            else if (strType.Equals("byteArray"))
            {
                // byteArray skips numeric parsing entirely. Later only a text comparison with
                // oldValue is made.
                if (!binaryRegex.IsMatch(newValue))
                {
                    error = "Invalid Model Data";
                    return false;
                }
            }
            else if (!intRegex.IsMatch(newValue))
            {
                // For "int32" and "int" only, text that fails intRegex gets a second chance
                // through int.TryParse with default styles, which allow surrounding whitespace and
                // a leading plus sign, so " +5 " passes. Every other type reports an invalid
                // decimal here.
                int result;
                if (!(strType.Equals("int32") || strType.Equals("int")) || !int.TryParse(newValue, out result))
                {
                    error = "Invalid Decimal number";
                    return false;
                }

            }

            string inputNewValue = newValue;
            // The prefix is stripped the same way as in CheckBaseTypeValue. After hexRegex has
            // passed, the prefix is known to be at the start.
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                newValueIsHex = true;
                newValue = newValue.Substring(2);
            }
            // oldValue gets no regex check. A malformed previous value makes Parse throw inside
            // the try, so the call returns false with that error even when newValue is valid. A
            // null oldValue throws here, outside the try.
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                oldValueIsHex = true;
            }

            try
            {
                #region Check Basetype
                // Type names are compared case-sensitively with Equals. "uint8", "byte" and
                // "boolean" share this byte branch.
                if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                {
                    byte result = 0;
                    byte oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = byte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = byte.Parse(newValue);
                    }

                    // Same inclusive range rule as CheckBaseTypeValue: both bounds must be
                    // non-empty for the check to apply.
                    if (rangeMin != "" && rangeMax != "")
                    {
                        byte minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = byte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = byte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = byte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = byte.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            // Returns at once with valueChanged false and newDecValue left as the
                            // caller passed it.
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;                            
                        }
                    }
                    // newDecValue is the plain decimal form: "0x1F" becomes "31".
                    newDecValue = result.ToString();
                    // There is no digit check on oldValue as in CheckBaseTypeValue, so any
                    // non-empty oldValue must parse, or the call fails through the catch.
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = byte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = byte.Parse(oldValue);
                        }

                        // The comparison is numeric: an old "0x05" and a new "5" leave
                        // valueChanged false.
                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                       
                    }
                }
                else if (strType.Equals("uint16"))
                {
                    // uint16 branch, with the same steps using UInt16.
                    UInt16 result = 0;
                    UInt16 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = UInt16.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = UInt16.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        UInt16 minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = UInt16.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = UInt16.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = UInt16.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = UInt16.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = UInt16.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = UInt16.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                       
                    }
                }
                else if (strType.Equals("uint32")) //%:uint32
                {
                    UInt32 result = 0;
                    UInt32 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = UInt32.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = UInt32.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        UInt32 minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = UInt32.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = UInt32.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = UInt32.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = UInt32.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = UInt32.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = UInt32.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                       
                    }
                }
                else if (strType.Equals("int8"))
                {
                    // Hex for int8 is two's complement: "0x80" gives -128, so newDecValue becomes
                    // "-128".
                    sbyte result = 0;
                    sbyte oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = sbyte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = sbyte.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        sbyte minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = sbyte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = sbyte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = sbyte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = sbyte.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = sbyte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = sbyte.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                        
                    }
                }
                else if (strType.Equals("int16"))
                {
                    // For int16, "0xFFFF" becomes -1 and newDecValue becomes "-1".
                    short result = 0;
                    short oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = short.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = short.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        short minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = short.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = short.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = short.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = short.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = short.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = short.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                        
                    }
                }
                else if (strType.Equals("int32")||strType.Equals("int")) //%: int32
                {
                    // Reached by "int32" or "int". Hex "0x80000000" becomes -2147483648.
                    Int32 result = 0;
                    Int32 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = int.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = int.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        int minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = int.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = int.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = int.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = int.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = int.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = int.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                        
                    }
                }
                else if (strType.Equals("int64"))
                {
                    // int64 branch, with the same steps using Int64 and up to 16 hex digits.
                    Int64 result = 0;
                    Int64 oldResult = 0;

                    if (newValueIsHex)
                    {
                        result = Int64.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        result = Int64.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        Int64 minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = Int64.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = Int64.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = Int64.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = Int64.Parse(rangeMax);
                        }

                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = Int64.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldResult = Int64.Parse(oldValue);
                        }

                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                        
                    }
                }
                else if (strType.Equals("float"))
                {
                    // Decimal text goes through float.Parse with the current culture. Hex text is
                    // taken as the raw single-precision bytes via ParseHexFloat, not as an
                    // integer.
                    float result = 0;
                    float oldResult = 0;

                    if (newValueIsHex)
                    {
                        //Hex note only 8 digits and 4 byte value ie values ranging from 0x00000000 to 0xFFFFFFFF as float has standard length 4 bytes.
                        if (newValue.StartsWith("0x") || newValue.StartsWith("0X"))
                        {
                            newValue = newValue.Substring(2);
                        }
                        // Each group of four bytes becomes one float in machine byte order, which
                        // is little-endian on the platforms this framework runs on, and only the
                        // first float is used. Fewer than four bytes gives an empty array, so
                        // ParseHexFloat throws and the catch reports the value as invalid.
                        result = ParseHexFloat(newValue);
                    }
                    else
                    {
                        result = float.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        float minValue, maxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            // A hex range bound is read as the raw bytes of a float, like a hex
                            // value.
                            minValue = ParseHexFloat(rangeMin.Substring(2));
                        }
                        else
                        {
                            minValue = float.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = ParseHexFloat(rangeMax.Substring(2));
                        }
                        else
                        {
                            maxValue = float.Parse(rangeMax);
                        }

                        // Float bounds are inclusive and compared in single precision.
                        if (result < minValue || result > maxValue)
                        {
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }
                    // newDecValue is float.ToString in the current culture, so a hex input is
                    // turned into its decimal float text.
                    newDecValue = result.ToString();
                    if (oldValue != "")
                    {
                        if (oldValueIsHex)
                        {
                            oldResult = ParseHexFloat(oldValue);
                        }
                        else
                        {
                            oldResult = float.Parse(oldValue);
                        }

                        // Exact float equality: a hex old value and a decimal new value match only
                        // when they decode to the same single-precision number.
                        if (result == oldResult)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("byteArray"))
                {
                    // byteArray compares the raw strings, so a difference in letter case counts as
                    // a change. newDecValue is left as the caller passed it.
                    if (oldValue != newValue)
                    {
                        valueChanged = true;
                    }
                }
                else //%:type is enum
                {
                    // Any other type name is looked up as an ENUM definition. An unknown name
                    // skips validation entirely, and the call returns true with error empty.
                    XmlNode enumDefNode = EnumXmlDef.SelectSingleNode("ENUM[@name='" + strType + "']");

                    if (enumDefNode != null)
                    {
                        int result = 0;
                        int oldResult = 0;

                        if (newValueIsHex)
                        {
                            result = int.Parse(newValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            result = int.Parse(newValue);
                        }

                        // Same membership test as in CheckBaseTypeValue: a child without a value
                        // attribute counts as 0.
                        bool normalvalue = false;
                     
                            //check the enum defination
                            foreach (XmlNode enumValueNode in enumDefNode.ChildNodes)
                            {
                                string tempValue = "";
                                int tempIntValue = 0;
                                try
                                {
                                    // Errors while reading the attribute are swallowed. A value
                                    // that is present but cannot be parsed escapes the loop and is
                                    // reported by the outer catch.
                                    tempValue = enumValueNode.Attributes["value"].Value;
                                }
                                catch { }
                                if (tempValue != "")
                                {
                                    if (tempValue.Contains("0x") || tempValue.Contains("0X"))
                                    {
                                        tempIntValue = int.Parse(tempValue.Substring(2), NumberStyles.HexNumber);
                                    }
                                    else
                                    {
                                        tempIntValue = int.Parse(tempValue);
                                    }
                                }

                                if (result == tempIntValue)
                                {
                                    normalvalue = true;
                                    break;
                                }
                            }
                        if (normalvalue == false)
                        {
                            // When the range arguments are empty, the text ends in "(~)".
                            error = "The value: " + inputNewValue + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                        newDecValue = result.ToString();
                        if (oldValue != "")
                        {
                            if (oldValueIsHex)
                            {
                                oldResult = int.Parse(oldValue, NumberStyles.HexNumber);
                            }
                            else
                            {
                                oldResult = int.Parse(oldValue);
                            }

                            if (result == oldResult)
                            {
                                valueChanged = false;
                            }
                            else
                            {
                                valueChanged = true;
                            }
                        }
                    }
                }
                #endregion Check Basetype
            }
            catch (Exception ex)
            {
                // Uses the prefix-stripped newValue, so input "0x1FF" for uint8 is reported as
                // '1FF' together with the overflow text.
                string _errorMessage = "Invalid value for: '" + newValue + "' Type: '" + strType + "'\r\n Error: " + ex.Message;
                error = _errorMessage;
                return false;
            }
            // Success path: error is cleared so callers can test it for emptiness.
            error = string.Empty;
            return true;
    }

        /// <summary>
        /// Decodes hex text into bytes and reinterprets them as floats, returning the first one.
        /// The byte count must be a multiple of four: with six bytes, fval holds one float (four
        /// bytes) while BlockCopy is asked to copy six, so it throws ArgumentException.
        /// </summary>
        public static float ParseHexFloat(string hex)
        {
            byte[] hexval = ConverterUtils.ConvertHexStringToBytes(hex);
            float[] fval = new float[(hexval.Length) / 4];
            System.Buffer.BlockCopy(hexval, 0, fval, 0, hexval.Length);
            return fval[0];
        }

        #endregion check the input String format

        #region dB Range Converter
        /// <summary>
        /// Converts fixed-point text to a dB string. The text is read as an integer, then
        /// 20*log10(value / 2^qfactor) is rounded to two places; with qfactor 0 the integer itself
        /// is returned. Example: UINT16 value 32768 with qfactor 14 gives 20*log10(2) = 6.0206,
        /// shown as "6.02".
        /// </summary>
        public static string GetStringdBValueFromLinearValue(DataValueType type, int qfactor, string lv)
        {
            // This parameter check throws outside the try, so its message reaches the caller
            // unchanged. qfactor is limited to 0..64.
            if (type == DataValueType.UNKNOWN || qfactor < 0 || qfactor > 64)
            {
                throw new Exception("Invalid type or qftr parameter value: '" + lv + "'. cannot convert it to dB value.");
            }
            double result;
            try
            {
                // result stays 0 for types without a case here, such as BOOLEAN, INT8, INT64 or
                // FLOAT. Those give "0" when qfactor is 0 and "-Infinity" otherwise.
                result = 0;
                switch (type)
                {
                    case DataValueType.UINT16:
                        result = ConverterUtils.ConvertStringToUI16(lv);
                        break;

                    case DataValueType.INT16:
                        short int16Value = ConverterUtils.ConvertStringToI16(lv);
                        if (qfactor == 0)//qfactor=0 use signed value
                        {
                            result = int16Value;
                        }
                        else //qfactor!=0 use ushort value
                        {
                            // Signed values are reinterpreted as unsigned for scaling, so -1
                            // (0xFFFF) becomes 65535. Without this, a negative ratio would make
                            // the logarithm NaN.
                            result = (UInt16)int16Value;
                        }
                        break;

                    case DataValueType.UINT32:
                        result = ConverterUtils.ConvertStringToUI32(lv);
                        break;

                    case DataValueType.INT32: //%: int32
                        int int32Value = ConverterUtils.ConvertStringToI32(lv);
                        if (qfactor == 0)//qfactor=0 use signed value
                        {
                            result = int32Value;
                        }
                        else //qfactor!=0 use uint32 value
                        {
                            result = (UInt32)int32Value;
                        }
                        break;
                }
                double dBvalue;
                if (qfactor == 0) //if qfactor=0not need convert
                {
                    dBvalue = result;
                }
                else
                {
                    // An input of 0 gives log10(0) = -Infinity, which survives rounding and prints
                    // as "-Infinity".
                    dBvalue = linear2dB(result, qfactor);
                }

                // Rounded to two decimals for display. ToString uses the invariant culture, so the
                // decimal separator is the "." that GetStringLinearValueFromdBValue parses.
                dBvalue = Math.Round(dBvalue, 2);
                return dBvalue.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Every failure inside the try, including parse errors from ConverterUtils, is
                // replaced by this one message.
                throw new Exception("Invalid volume value: '" + lv + "'. cannot convert it to dB value.");
            }
        }

        /// <summary>
        /// Converts a natural-unit decimal string to fixed-point hex: parse, multiply by 2^qfactor,
        /// cast to the target type, and format as "0x" plus uppercase hex without leading zeros.
        /// Example: INT16 with qfactor 14 turns "0.5" into 8192 and "0x2000", and "-0.5" into
        /// -8192, printed in two's complement as "0xE000".
        /// </summary>
        public static string GetFixedPointvaluefromNaturalUnit(DataValueType type, int qfactor, string lv)
        {
            if (type == DataValueType.UNKNOWN || qfactor < 0 || qfactor > 64) 
            {
                throw new Exception("Invalid type or qftr parameter value: '" + lv + "'. cannot convert to Fixed point value.");
            }
            double result;
            try
            {
                double volumestr;
                // Leading and trailing spaces are trimmed before parsing. A null lv throws inside
                // the try and is reported through the catch.
                lv = lv.Trim();//trime space
                // The invariant culture means the decimal separator is always ".", the same one
                // the dB formatter writes.
                volumestr = double.Parse(lv, CultureInfo.InvariantCulture);
                if (qfactor == 0) //if qfactor=0,use volume value
                {
                    result = volumestr;
                }
                else
                {
                    // The product is not rounded, and the casts below drop the fractional part
                    // toward zero: 0.30001 at qfactor 14 is 4915.36, which becomes 4915, or
                    // "0x1333".
                    result = convertNaturalUnittoFixedUnit(qfactor, volumestr);
                }

                string value = "";

                // Only values above the type's maximum count as overflow. The Exception thrown
                // below is caught by this method's own catch, so callers see the "Invalid value"
                // message instead.
                bool overflow = false;
                switch (type)
                {

                    case DataValueType.UINT16:
                        if (result > UInt16.MaxValue)
                        {overflow = true; }
                        value = "0x" + ((UInt16)result).ToString("X");//if number over uint16 maxvalue,modulus division
                        break;

                    case DataValueType.INT16:
                        // INT16 is compared against UInt16.MaxValue, so the check trips only above
                        // 65535.
                        if (result > UInt16.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((Int16)result).ToString("X");
                        break;

                    case DataValueType.UINT32:
                        if (result > UInt32.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((UInt32)result).ToString("X");
                        break;

                    case DataValueType.INT32: //%: int32
                        // INT32 uses >= UInt32.MaxValue, where the other types use >.
                        if (result >= UInt32.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((int)result).ToString("X");
                        break;
                }
                if (overflow)
                    throw new Exception("Fixed point value overflow");
                // Types other than the four handled return an empty string.
                return value;
            }
            catch (Exception)
            {
                throw new Exception("Invalid value: '" + lv + "'. cannot convert it to fixed point value.");
            }
        }

        /// <summary>
        /// Reverse of GetFixedPointvaluefromNaturalUnit: reads the fixed-point text as the given
        /// integer type, divides by 2^qfactor and rounds to four decimals. Example: INT16 with
        /// qfactor 14 turns -16384 into "-1", while the same bits read as UINT16 (49152) give "3".
        /// </summary>
        public static string GetNaturalPointvaluefromFixedPoint(DataValueType type, int qfactor, string lv)
        {
            if (type == DataValueType.UNKNOWN || qfactor < 0 || qfactor > 64)
            {
                throw new Exception("Invalid type or qftr parameter value: '" + lv + "'. cannot convert it to natural unit value.");
            }
            double result;
            try
            {
                // Signed types keep their sign here, whereas the dB converter reads them as
                // unsigned when qfactor is not 0.
                switch (type)
                {
                    case DataValueType.UINT16:
                        if (qfactor == 0)
                            result = ConverterUtils.ConvertStringToUI16(lv);
                        else
                            result = fixed_pt_u16_to_natural_unit(ConverterUtils.ConvertStringToUI16(lv), qfactor);
                        break;

                    case DataValueType.INT16:
                        if (qfactor == 0)
                            result = ConverterUtils.ConvertStringToI16(lv);
                        else
                            result = fixed_pt_s16_to_natural_unit(ConverterUtils.ConvertStringToI16(lv), qfactor);
                        break;

                    case DataValueType.UINT32:
                        if (qfactor == 0)
                            result = ConverterUtils.ConvertStringToUI32(lv);
                        else
                            result = fixed_pt_u32_to_natural_unit(ConverterUtils.ConvertStringToUI32(lv), qfactor);
                        break;

                    case DataValueType.INT32: //%: int32
                        if (qfactor == 0)
                            result = ConverterUtils.ConvertStringToI32(lv);
                        else
                            result = fixed_pt_s32_to_natural_unit(ConverterUtils.ConvertStringToI32(lv), qfactor);
                        break;

                    // Types without their own case are read as Int32, so INT8 text, for example,
                    // is converted with 32-bit rules.
                    default:
                        if (qfactor == 0)
                            result = ConverterUtils.ConvertStringToI32(lv);
                        else
                            result = fixed_pt_s32_to_natural_unit(ConverterUtils.ConvertStringToI32(lv), qfactor);
                        break;
                }
                // Four decimals: with qfactor 14 one step is about 0.000061, so a single step near
                // zero is shown as 0.0001 or -0.0001.
                result = Math.Round(result, 4);
                // ToString with no culture argument formats using the current culture's decimal
                // separator.
                return result.ToString();
            }
            catch (Exception)
            {
                throw new Exception("Invalid value: '" + lv + "'. cannot convert it to natural unit value.");
            }
        }
        public enum SpecialCases {
            UpdateModeInFluenceFromSETWNR,
            UpdateSETWNRFromModeInFLuence,
            UpdateDuplicateParamsInEchoCancellerRTC
        }

        /// <summary>
        /// Scales a natural-unit value up by 2^qfactor: 0.25 at qfactor 15 gives 8192. No rounding
        /// or range check is done here.
        /// </summary>
        public static double convertNaturalUnittoFixedUnit(int qfactor, double value)
        {
            return value * Math.Pow(2, qfactor);
        }
        

        /// <summary>
        /// Divides by Math.Pow(2, q_factor): -16384 at q_factor 14 gives -1.0.
        /// </summary>
        public static double fixed_pt_s32_to_natural_unit(int fixed_point_val_s32, int q_factor)
        {
            double tmp = fixed_point_val_s32 / Math.Pow(2, q_factor);
            return tmp;
        }

        /// <summary>
        /// Divides by the int shift 1 &lt;&lt; q_factor, which equals 2^q_factor for q_factor
        /// 0..30. -8192 at q_factor 14 gives -0.5.
        /// </summary>
        public static double fixed_pt_s16_to_natural_unit(short fixed_point_val_s16, int q_factor)
        {
            double tmp = (double)fixed_point_val_s16 / (1 << q_factor);
            return tmp;
        }

        /// <summary>
        /// Uses a long shift, so the divisor is 2^q_factor for q_factor 0..62. 4294967295 at
        /// q_factor 16 gives about 65535.99998.
        /// </summary>
        public static double fixed_pt_u32_to_natural_unit(UInt32 fixed_point_val_u32, int q_factor)
        {
            double tmp = (double)fixed_point_val_u32 / (1L << q_factor);
            return tmp;
        }

        /// <summary>
        /// The int shift gives 2^q_factor for q_factor 0..30. 49152 at q_factor 14 gives 3.0.
        /// </summary>
        public static double fixed_pt_u16_to_natural_unit(UInt16 fixed_point_val_u16, int q_factor)
        {
            double tmp = (double)fixed_point_val_u16 / (1 << q_factor);
            return tmp;
        }

        //dB to linear value
        public static string GetStringLinearValueFromdBValue(DataValueType type, int qfactor, string dBv)
        {
            // Converts dB text back to fixed-point hex: 10^(dB/20) * 2^qfactor, rounded to the
            // nearest integer, then cast and formatted like GetFixedPointvaluefromNaturalUnit.
            // Example: UINT16, qfactor 14, "6.02" gives 32765.74, rounded to 32766, "0x7FFE". So
            // 0x8000 shown as 6.02 dB comes back one step lower.
            if (type == DataValueType.UNKNOWN || qfactor < 0 || qfactor > 64)
            {
                throw new Exception("Invalid type or qftr parameter value: '" + dBv + "'. cannot convert it to dB value.");
            }
            double result;
            try
            {
                dBv = dBv.Trim();//trime space
                // Trimmed and parsed with the invariant culture, the same format
                // GetStringdBValueFromLinearValue writes.
                double volumestr = double.Parse(dBv, CultureInfo.InvariantCulture);

                // With qfactor 0 the dB text is taken as the linear integer itself, matching the
                // qfactor 0 shortcut in the dB formatter.
                if (qfactor == 0)
                    result = volumestr;
                else
                    result = dB2linear(volumestr, qfactor);

                // Math.Round defaults to round-half-to-even, so 2.5 becomes 2 and 3.5 becomes 4.
                result = Math.Round(result);
                string value = "";
                bool overflow = false;
                switch (type)
                {
                    case DataValueType.UINT16:
                        if (result > UInt16.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((UInt16)result).ToString("X");
                        break;

                    case DataValueType.INT16:
                        // When qfactor is not 0 the result is always positive, since it is a power
                        // of 10 times a power of 2. The check is against UInt16.MaxValue.
                        if (result > UInt16.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((Int16)result).ToString("X");
                        break;

                    case DataValueType.UINT32:
                        if (result > UInt32.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((UInt32)result).ToString("X");
                        break;

                    case DataValueType.INT32: //%: int32
                        if (result > UInt32.MaxValue)
                        { overflow = true; }
                        value = "0x" + ((int)result).ToString("X");
                        break;
                }
                // As in the natural-unit converter, this overflow Exception is replaced by the
                // catch's message.
                if (overflow)
                    throw new Exception("Linear value overflow");
                return value;
            }
            catch (Exception)
            {
                // Parse errors and the overflow above both end up as this message. The parameter
                // check before the try throws its own message instead.
                throw new Exception("Invalid volume dB value: '" + dBv + "'. cannot convert it to linear value.");
            }
        }

        //linear value to dB
        public static double linear2dB(double input, int Qfactor)
        {
            // Expresses the ratio of the value to 2^Qfactor in amplitude decibels. A value equal
            // to 2^Qfactor is 0 dB, half of it about -6.02 dB, and 0 gives -Infinity.
            double dBvalue = 20 * (Math.Log10(input / (Math.Pow(2, Qfactor))));
            return dBvalue;
        }

        //dB to linear value
        public static double dB2linear(double input, int Qfactor)
        {
            // Exact inverse of linear2dB: 0 dB returns 2^Qfactor, for example 16384 for Qfactor
            // 14.
            double emvalue = Math.Pow(10, input / 20);
            emvalue *= (Math.Pow(2, Qfactor));
            return emvalue;
        }
        #endregion dB Range Converter

        //returns size based on the expression and the bytes values of the variable.
        public static int GetSizeBasedOnExpression(string expression, string variableBytes)
        {
            //ex expression: 36*variable+36
            //ex variableBytes: a0 00 00 00
            //get rid of any spaces in the expression
            expression = Regex.Replace(expression, " ", "");
            // Terms are split on "+" only. Empty pieces, such as those from "36++4", are dropped.
            string[] splittedExp = expression.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries); //{36*variable , 36}
            string byteVal = "";
            // Walks the byte string two characters at a time from the end, reversing the byte
            // order: "a0000000" becomes "000000a0".
            for (int i = variableBytes.Length - 2; i >= 0; i -= 2)
            {
                byteVal += variableBytes.Substring(i, 2);
            }
            // Read as a hex int, so "000000a0" is 160. An empty variableBytes leaves byteVal
            // empty, and int.Parse throws FormatException to the caller, since nothing here
            // catches it.
            int bytes = int.Parse(byteVal, NumberStyles.HexNumber);//a0

            int TotalBytes = 0;

            foreach (string s in splittedExp)
            {
                // A term is a hex constant, a decimal constant, or a product of factors joined by
                // "*". With the variable worth 160, "36*variable+36" totals 36*160 + 36 = 5796.
                if (s.StartsWith("0x"))
                {
                    int b = int.Parse(s.Substring(2), NumberStyles.HexNumber);
                    TotalBytes += b;
                }
                else
                {
                    // A failed decimal parse is what marks the term as a product; the choice
                    // between the two cases is made by the exception.
                    try
                    {
                        int b = int.Parse(s);
                        TotalBytes += b;

                    }
                    catch (Exception)
                    {
                        string[] varExp = s.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
                        int val = 1;

                        foreach (string str in varExp)
                        {
                            // "variable" must match exactly and may appear more than once, each
                            // time multiplying by the decoded value.
                            if (str == "variable")
                            {
                                val *= bytes;
                            }
                            else if (str.StartsWith("0x"))
                            {
                                int b = int.Parse(str.Substring(2), NumberStyles.HexNumber);
                                val *= b;
                            }
                            else
                            {
                                int b = int.Parse(str);
                                val *= b;
                            }
                        }
                        TotalBytes += val;
                    }
                }
            }
            return TotalBytes;
        }

        //Retrieving the text without array index appended at the end.
        public static string GetTextWithoutArrayIndex(string text)
        {
            // Removes the text inside the first [...] pair and keeps the brackets: "gain[3]"
            // becomes "gain[]" and "a[1][2]" becomes "a[][2]".
            int indOfStartBrace = -1, indOfEndBrace = -1;
            indOfStartBrace = text.IndexOf('[', 0);
            // With no '[', the search starts at 0, but the start test below still fails, so the
            // text is returned unchanged. A ']' that appears only before the '[' is not found
            // either.
            indOfEndBrace = text.IndexOf(']', indOfStartBrace + 1);
            if (indOfStartBrace >= 0 && indOfEndBrace >= 0)
            {
                text = text.Remove(indOfStartBrace + 1, indOfEndBrace - indOfStartBrace - 1);
            }
            return text;
        }
    }
}

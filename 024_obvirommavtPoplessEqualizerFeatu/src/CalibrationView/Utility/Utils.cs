/*
 * Shared static helpers for a calibration parameter editor. InitializeUtils loads an embedded XML
 * interface-definition resource once and caches its constant, base-type, enum, struct and
 * interface sections in public static nodes; the type lookups and the enum branch of value
 * validation then query those nodes by XPath. CheckBaseTypeValue parses a hex or decimal string as
 * the named integer type, checks it against a min/max range or an enum's listed values, writes
 * back the decimal form and reports whether it equals the previous value. CompareValues does a
 * similar typed equality test but logs failures instead of throwing, and the dB helpers convert
 * between Q-format fixed-point linear values and decibel strings. InitializeUtils has to run
 * before any XML-backed lookup or logging path, and DisposeUtils drops the cached nodes so that
 * the next InitializeUtils reloads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Windows;
using System.Globalization;


using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties;
using System.Text.RegularExpressions;


namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    /// <summary>
    /// Holds only static state, so every caller in the process shares the same definition nodes,
    /// dictionary, processor and initialization flag.
    /// </summary>
    public static class Utils
    {
        /******** Definitions ********/
        public const UInt64 WSP_FILETYPEINFO_ID = 0x00;
      
        public const string ADIE_PARAM_TABLA = "0x000113BB";
        /// <summary>
        /// Assigned only inside InitializeUtils and used by the catch blocks of CompareValues, so
        /// InitializeUtils has to run before CompareValues can log a parse failure.
        /// </summary>
        static ILogger _Logger;
        /// <summary>
        /// InitializeXmlDefinitionGlobalInfo fills these five nodes and DisposeUtils resets them to
        /// null. Each one stays null if the resource lacks the matching element under DEFINITIONS.
        /// IsBaseType, IsEnumeType, IsStructType and the enum branch of CheckBaseTypeValue call
        /// SelectNodes or SelectSingleNode on them directly, so those callers need initialization
        /// first.
        /// </summary>
        public static XmlNode BaseDataTypeXmlDef = null;
        public static XmlNode EnumXmlDef = null;
        public static XmlNode ConstantXmlDef = null;
        public static XmlNode StructXmlDef = null;
        public static XmlNode InterfaceDef = null;
        
        public enum CalMode { OFFLINE, ONLINE, REALTIME };
        public enum SpecialCases { UpdateModeInFluenceFromSETWNR, UpdateSETWNRFromModeInFLuence, UpdateDuplicateParamsInEchoCancellerRTC };

        public enum DisconnectToDo { SAVETOFILE, RETRY };
        static string LOG_TAG = "Utils";

        /// <summary>
        /// Created empty by InitializeUtils. DisposeUtils empties it but does not set it to null,
        /// so after a dispose it still refers to the old, now empty dictionary until the next
        /// initialization replaces it.
        /// </summary>
        public static Dictionary<short, bool> LogCodesSupportStatus = null;

        /******** methods ********/
        public static bool Initialized = false;

        // Import and Export
        public static XmlInstanceProcessor XmlInstancePro;

        /// <summary>
        /// Runs the setup at most once per Initialized cycle. A second call while Initialized is
        /// true does nothing. After DisposeUtils, the next call reloads the XML and creates a fresh
        /// XmlInstanceProcessor and dictionary.
        /// </summary>
        public static void InitializeUtils()
        {
            if (Initialized == false)
            {
                // Loading runs before the flag is set. If the resource fails to parse, the
                // exception leaves Initialized false, and a later call will try the whole setup
                // again.
                InitializeXmlDefinitionGlobalInfo();
                XmlInstancePro = new XmlInstanceProcessor();
                LogCodesSupportStatus = new Dictionary<short, bool>();

                // Initialized becomes true only after the XML sections, the processor and the
                // dictionary exist, which is the state DisposeUtils assumes when it sees the flag
                // set.
                Initialized = true;
                _Logger = Logger.Instance;
            }
        }

        /// <summary>
        /// Parses the embedded InterfaceDefinitions string and keeps references to five top-level
        /// lists. The XmlDocument itself is not stored in a field, but the kept nodes still reach
        /// it through their OwnerDocument.
        /// </summary>
        private static void InitializeXmlDefinitionGlobalInfo()
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml takes the resource as XML text and throws XmlException if the text is not
            // well-formed. The paths below assume the root element is DEFINITIONS; a different
            // root leaves all five fields null.
            doc.LoadXml(Resources.InterfaceDefinitions);
            // Get Definitions for EACH TYPE
            ConstantXmlDef = doc.SelectSingleNode("DEFINITIONS/CONSTANT_LIST");
            BaseDataTypeXmlDef = doc.SelectSingleNode("DEFINITIONS/BASE_DATA_TYPE_LIST");
            EnumXmlDef = doc.SelectSingleNode("DEFINITIONS/ENUMS_LIST");
            StructXmlDef = doc.SelectSingleNode("DEFINITIONS/STRUCT_LIST");
            InterfaceDef = doc.SelectSingleNode("DEFINITIONS/INTERFACE_LIST");
        }

        /// <summary>
        /// Acts only when initialized, so a second call is harmless. It drops the definition nodes
        /// but leaves XmlInstancePro and _Logger in place; InitializeUtils replaces the processor
        /// on the next cycle.
        /// </summary>
        public static void DisposeUtils()
        {
            if (Initialized)
            {
                LogCodesSupportStatus.Clear();
                BaseDataTypeXmlDef = null;
                EnumXmlDef = null;
                ConstantXmlDef = null;
                StructXmlDef = null;
                InterfaceDef = null;
                // Resetting the flag is what lets the next InitializeUtils call reload everything.
                Initialized = false;
            }
        }

        /************************** Parameter Editor Supporting Functions *******************************/
        public static bool CheckBaseTypeValue(string strType, string newValue, ref string newDecValue, string oldValue,string rangeMin,string rangeMax)
        {
            // Validates newValue for the named type and reports whether it equals oldValue. After
            // a 0x or 0X prefix the string is parsed as hex, otherwise as decimal. If both
            // rangeMin and rangeMax are non-empty, the number must lie in [rangeMin, rangeMax]
            // inclusive; for an enum type it must equal one of the enum's listed values. On
            // success newDecValue receives the decimal text. The method returns true only when a
            // usable oldValue is given and is numerically equal. Every failure inside the try
            // surfaces as an ApplicationException.
            bool bNewHex = false;
            bool bOldHex = false;
            // IsMatch is unanchored, so this pattern succeeds on any string that contains a
            // decimal digit somewhere. It only screens out text with no digits; the typed Parse
            // calls below reject other malformed input by throwing.
            Regex HexOrDecRegx = new Regex("(0[xX])*[0-9][0-9]*");
            if (!HexOrDecRegx.IsMatch(newValue))
            {
                // This check runs outside the try block, so its message is not wrapped with the
                // "Invalid value for" prefix that the catch at the end adds.
                throw new ApplicationException("Invalid Hex or Decimal number");
            }
            string newValueForLog = newValue;
            // Substring(2) removes the first two characters, so the prefix is expected at the very
            // start: 0x1F leaves 1F, which is then parsed with NumberStyles.HexNumber.
            // newValueForLog keeps the text as typed for the range error messages.
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                bNewHex = true;
                newValue = newValue.Substring(2);
            }
            // oldValue must not be null, because this Contains call runs before the try and a null
            // would escape as a NullReferenceException rather than an ApplicationException. An
            // empty string is allowed and skips the comparison later.
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                bOldHex = true;
            }
            try
            {
                #region if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                // Each branch below repeats one pattern with a different .NET integer type: parse
                // the new value, check the optional range, store the decimal text, then compare
                // with the old value. A value that does not fit the type, such as 256 for uint8 or
                // -1 for any unsigned type, makes Parse throw OverflowException, which the outer
                // catch turns into an ApplicationException.
                if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                {
                    byte newNum = 0;
                    byte oldNum = 0;
                    if (bNewHex)
                    {
                        // byte.Parse with HexNumber accepts hex digits without the prefix and
                        // without a sign. For example, 0x7F is read as 127, so newDecValue later
                        // becomes "127".
                        newNum = byte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newNum = byte.Parse(newValue);
                    }
                    // The range applies only when both bounds are non-empty; if either is empty,
                    // any value the type can hold is accepted. The bounds are parsed as the same
                    // type, so a bound outside the type's span also throws here.
                    if (rangeMin != "" && rangeMax != "")
                    {
                        byte uiMinValue;
                        byte uiMaxValue;
                        // Bounds may be written in hex or decimal independently of the new value.
                        // A rangeMin of 0x10 and a rangeMax of 200 give the byte bounds 16 and
                        // 200.
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = byte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = byte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = byte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = byte.Parse(rangeMax);
                        }
                        // Both ends are inclusive. With bounds 16 and 200, the values 16 and 200
                        // pass while 15 and 201 throw. The thrown ApplicationException is caught
                        // below and rethrown with the type prefix added.
                        if (newNum < uiMinValue || newNum > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    // newDecValue is written before the old-value comparison, so the caller gets
                    // the decimal form even when the method then returns false.
                    newDecValue = newNum.ToString();
                    // The comparison runs only when oldValue is non-empty and, after its prefix
                    // was removed, still matches the digit pattern. Otherwise control falls past
                    // the remaining branches to the final return false.
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            oldNum = byte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldNum = byte.Parse(oldValue);
                        }
                        // Equality is numeric, so hex and decimal spellings of the same number
                        // match. A new value of 0x0A and an old value of 10 both parse to 10 and
                        // give true.
                        if (newNum == oldNum)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("uint16"))
                else if (strType.Equals("uint16"))
                {
                    // The ushort branch covers 0 to 65535. For example, 0xFFFF parses to 65535 and
                    // newDecValue becomes "65535", while decimal 65536 overflows.
                    ushort iNewValue = 0;
                    ushort iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = ushort.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = ushort.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        ushort uiMinValue;
                        ushort uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = ushort.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = ushort.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = ushort.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = ushort.Parse(rangeMax);
                        }
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = ushort.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = ushort.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("uint32"))
                else if (strType.Equals("uint32"))
                {
                    // In the uint branch, 0xFFFFFFFF parses to 4294967295, the largest value it
                    // accepts. Decimal 4294967296 overflows and ends as an ApplicationException.
                    uint iNewValue = 0;
                    uint iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = uint.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = uint.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        uint uiMinValue;
                        uint uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = uint.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = uint.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = uint.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = uint.Parse(rangeMax);
                        }
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = uint.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = uint.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int8"))
                else if (strType.Equals("int8"))
                {
                    // The sbyte branch covers -128 to 127. Hex input is read as the
                    // two's-complement bit pattern, so 0xFF parses to -1 and newDecValue becomes
                    // "-1", while decimal 255 overflows.
                    sbyte iNewValue = 0;
                    sbyte iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = sbyte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = sbyte.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        sbyte uiMinValue;
                        sbyte uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = sbyte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = sbyte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = sbyte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = sbyte.Parse(rangeMax);
                        }
                        // The range comparison is signed. With rangeMin -10 and rangeMax 10, the
                        // input 0xF6 parses to -10 and passes, while 0x0B parses to 11 and throws.
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = sbyte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = sbyte.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int16"))
                else if (strType.Equals("int16"))
                {
                    // The short branch covers -32768 to 32767. By the same two's-complement
                    // reading, 0x8000 parses to -32768.
                    short iNewValue = 0;
                    short iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = short.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = short.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        short uiMinValue;
                        short uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = short.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = short.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = short.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = short.Parse(rangeMax);
                        }
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = short.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = short.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int32") || strType.Equals("int"))
                else if (strType.Equals("int32") || strType.Equals("int"))
                {
                    // int32 and the alias int share this branch. Here 0xFFFFFFFF parses to -1,
                    // whereas the uint32 branch reads it as 4294967295, so the same text gives a
                    // different newDecValue depending on the type name.
                    int iNewValue = 0;
                    int iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = int.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = int.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        int uiMinValue;
                        int uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = int.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = int.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = int.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = int.Parse(rangeMax);
                        }
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = int.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = int.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int64"))
                else if (strType.Equals("int64"))
                {
                    // The long branch accepts up to 16 hex digits. 0x8000000000000000 parses to
                    // the most negative long value by the same two's-complement reading.
                    long iNewValue = 0;
                    long iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = long.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = long.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        long uiMinValue;
                        long uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = long.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = long.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = long.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = long.Parse(rangeMax);
                        }
                        if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = long.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = long.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                else
                {
                    // Any other type name is looked up as an enum in EnumXmlDef, which needs
                    // InitializeUtils first. If no ENUM with that name attribute exists, nothing
                    // is checked, newDecValue is left unchanged and the method returns false.
                    XmlNode EnumNode = EnumXmlDef.SelectSingleNode("ENUM[@name='" + strType + "']");
                    if (EnumNode != null)
                    {
                        int iNewValue = 0;
                        int iOldValue = 0;
                        if (bNewHex)
                        {
                            iNewValue = int.Parse(newValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iNewValue = int.Parse(newValue);
                        }
                        // Range bounds are not used for enums. The value is valid only if it
                        // equals the value attribute of one of the enum's children, which is read
                        // as hex after 0x or as decimal.
                        bool isValid = false;
                        foreach (XmlNode enums in EnumNode.ChildNodes)
                        {
                            string strTemp = "";
                            int iValue = 0;
                            try
                            {
                                // A child element without a value attribute, or a non-element
                                // child whose Attributes is null, throws here. The empty catch
                                // then leaves strTemp empty.
                                strTemp = enums.Attributes["value"].Value;
                            }
                            catch
                            {
                            }
                            if (strTemp != "")
                            {
                                if (strTemp.Contains("0x") || strTemp.Contains("0X"))
                                {
                                    iValue = int.Parse(strTemp.Substring(2), NumberStyles.HexNumber);
                                }
                                else
                                {
                                    iValue = int.Parse(strTemp);
                                }
                            }
                            // A child whose value could not be read keeps iValue at 0, so a new
                            // value of 0 matches it. A child value that int.Parse rejects throws
                            // outside the inner try and is rewrapped by the outer catch.
                            if (iNewValue == iValue)
                            {
                                isValid = true;
                                break;
                            }
                        }

                        // The loop stops at the first match, so duplicate values in the enum do
                        // not matter. When nothing matches, the value is rejected.
                        if (!isValid)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                        // newDecValue holds the enum value in decimal, so an input of 0x1F is
                        // stored as "31" before the old-value comparison.
                        newDecValue = iNewValue.ToString();
                        if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                        {
                            if (bOldHex)
                            {
                                iOldValue = int.Parse(oldValue, NumberStyles.HexNumber);
                            }
                            else
                            {
                                iOldValue = int.Parse(oldValue);
                            }
                            if (iNewValue == iOldValue)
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

                // This is reached when oldValue is empty or unusable, or when the type is neither
                // a known integer name nor an enum. A false result therefore does not by itself
                // mean the value differs.
                return false;
            }
            catch (Exception exp)
            {
                // Every exception in the try, including the range and enum ApplicationExceptions
                // thrown above, is rewrapped with this prefix plus the inner message. At this
                // point newValue has had any 0x prefix removed.
                string message = "Invalid value for: '" + newValue + "' Type: '" + strType + "'\r\n Error: ";
                throw new ApplicationException(message + exp.Message);
            }
        }
        /// <summary>
        /// Performs the same validation as the overload above, with one extra argument. When
        /// comparisonType is "boolean", a value with bounds must equal rangeMin or rangeMax exactly
        /// instead of lying between them. comparisonType is independent of strType, so a uint16 or
        /// int32 parameter can also be validated as a two-state flag.
        /// </summary>
        public static bool CheckBaseTypeValue(string comparisonType, string strType, string newValue, ref string newDecValue, string oldValue, string rangeMin, string rangeMax)
        {
            bool bNewHex = false;
            bool bOldHex = false;
            bool bBoolean = false;
            Regex HexOrDecRegx = new Regex("(0[xX])*[0-9][0-9]*");
            if (comparisonType == "boolean")
            {
                bBoolean = true;
            }
            if (!HexOrDecRegx.IsMatch(newValue))
            {
                throw new ApplicationException("Invalid Hex or Decimal number");
            }
            string newValueForLog = newValue;
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                bNewHex = true;
                newValue = newValue.Substring(2);
            }
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                bOldHex = true;
            }
            try
            {
                #region if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                {
                    byte newNum = 0;
                    byte oldNum = 0;
                    if (bNewHex)
                    {
                        newNum = byte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newNum = byte.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        byte uiMinValue;
                        byte uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = byte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = byte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = byte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = byte.Parse(rangeMax);
                        }
                        // Example of boolean mode: bounds 0 and 1 accept 0 and 1 and reject 2.
                        // With bounds 0 and 0xFF, the value 0x80 is rejected even though it lies
                        // between them. The parse type and its overflow limits still follow
                        // strType.
                        if (bBoolean)
                        {
                            if (newNum != uiMinValue && newNum != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            // Outside boolean mode, this is the same inclusive range test as in
                            // the first overload.
                            if (newNum < uiMinValue || newNum > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = newNum.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            oldNum = byte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldNum = byte.Parse(oldValue);
                        }
                        if (newNum == oldNum)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("uint16"))
                else if (strType.Equals("uint16"))
                {
                    ushort iNewValue = 0;
                    ushort iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = ushort.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = ushort.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        ushort uiMinValue;
                        ushort uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = ushort.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = ushort.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = ushort.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = ushort.Parse(rangeMax);
                        }
                        // The same two-state rule applies to ushort: with bounds 0 and 0xFFFF,
                        // only 0 and 65535 pass.
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = ushort.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = ushort.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("uint32"))
                else if (strType.Equals("uint32"))
                {
                    uint iNewValue = 0;
                    uint iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = uint.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = uint.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        uint uiMinValue;
                        uint uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = uint.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = uint.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = uint.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = uint.Parse(rangeMax);
                        }
                        // Bounds are compared numerically, so a bound written as 0x1 matches a new
                        // value of 1.
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = uint.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = uint.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int8"))
                else if (strType.Equals("int8"))
                {
                    sbyte iNewValue = 0;
                    sbyte iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = sbyte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = sbyte.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        sbyte uiMinValue;
                        sbyte uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = sbyte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = sbyte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = sbyte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = sbyte.Parse(rangeMax);
                        }
                        // Hex bounds are read as two's complement too. With rangeMin 0 and
                        // rangeMax 0xFF, the accepted values are 0 and -1, whether -1 is written
                        // as 0xFF or as -1.
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = sbyte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = sbyte.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int16"))
                else if (strType.Equals("int16"))
                {
                    short iNewValue = 0;
                    short iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = short.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = short.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        short uiMinValue;
                        short uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = short.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = short.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = short.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = short.Parse(rangeMax);
                        }
                        // Boolean mode tests equality, not order, so it does not matter which
                        // bound is larger. In the range test below, a rangeMin above rangeMax
                        // rejects every value.
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = short.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = short.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int32") || strType.Equals("int"))
                else if (strType.Equals("int32") || strType.Equals("int"))
                {
                    int iNewValue = 0;
                    int iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = int.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = int.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        int uiMinValue;
                        int uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = int.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = int.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = int.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = int.Parse(rangeMax);
                        }
                        // When either bound is empty, this block is skipped entirely, so boolean
                        // mode checks nothing and any int is accepted.
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = int.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = int.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region else if (strType.Equals("int64"))
                else if (strType.Equals("int64"))
                {
                    long iNewValue = 0;
                    long iOldValue = 0;
                    if (bNewHex)
                    {
                        iNewValue = long.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        iNewValue = long.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        long uiMinValue;
                        long uiMaxValue;
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            uiMinValue = long.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMinValue = long.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            uiMaxValue = long.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uiMaxValue = long.Parse(rangeMax);
                        }
                        if (bBoolean)
                        {
                            if (iNewValue != uiMinValue && iNewValue != uiMaxValue)
                            {
                                throw new ApplicationException("The boolean value: " + newValueForLog + " does not match (" + rangeMin + "," + rangeMax + ")");
                            }
                        }
                        else
                        {
                            if (iNewValue < uiMinValue || iNewValue > uiMaxValue)
                            {
                                throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                            }
                        }
                    }
                    newDecValue = iNewValue.ToString();
                    if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                    {
                        if (bOldHex)
                        {
                            iOldValue = long.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iOldValue = long.Parse(oldValue);
                        }
                        if (iNewValue == iOldValue)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion
                else
                {
                    // The enum branch does not look at comparisonType, so boolean mode has no
                    // effect on enum-typed parameters.
                    XmlNode EnumNode = EnumXmlDef.SelectSingleNode("ENUM[@name='" + strType + "']");
                    if (EnumNode != null)
                    {
                        int iNewValue = 0;
                        int iOldValue = 0;
                        bool isValid = false;
                        if (bNewHex)
                        {
                            iNewValue = int.Parse(newValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            iNewValue = int.Parse(newValue);
                        }
                        foreach (XmlNode enums in EnumNode.ChildNodes)
                        {
                            string strTemp = "";
                            int iValue = 0;
                            try
                            {
                                strTemp = enums.Attributes["value"].Value;
                            }
                            catch
                            {
                            }
                            if (strTemp != "")
                            {
                                if (strTemp.Contains("0x") || strTemp.Contains("0X"))
                                {
                                    iValue = int.Parse(strTemp.Substring(2), NumberStyles.HexNumber);
                                }
                                else
                                {
                                    iValue = int.Parse(strTemp);
                                }
                            }
                            if (iNewValue == iValue)
                            {
                                isValid = true;
                                break;
                            }
                        }

                        if (!isValid)
                        {
                            throw new ApplicationException("The value: " + newValueForLog + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                        newDecValue = iNewValue.ToString();
                        if (oldValue != "" && HexOrDecRegx.IsMatch(oldValue))
                        {
                            if (bOldHex)
                            {
                                iOldValue = int.Parse(oldValue, NumberStyles.HexNumber);
                            }
                            else
                            {
                                iOldValue = int.Parse(oldValue);
                            }
                            if (iNewValue == iOldValue)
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

                return false;
            }
            catch (Exception exp)
            {
                // Unlike the first overload, the rethrown message quotes the value as typed, with
                // its prefix included.
                string message = "Invalid value for: '" + newValueForLog + "' Type: '" + strType + "'\r\n Error: ";
                throw new ApplicationException(message + exp.Message);
            }
        }

        /// <summary>
        /// Returns true when BASE_DATA_TYPE_LIST has at least one child whose name attribute equals
        /// this type, compared case-sensitively. The name is placed inside the XPath literal as is,
        /// so it must not contain a single quote, which would make SelectNodes throw an
        /// XPathException.
        /// </summary>
        public static bool IsBaseType(string type)
        {
            string strCheck = "BASE_DATA_TYPE[@name='" + type + "']";
            if (BaseDataTypeXmlDef.SelectNodes(strCheck).Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Performs the same lookup against ENUMS_LIST. CheckBaseTypeValue tests the integer type
        /// names first, so a name that is both listed here and an integer name is validated as the
        /// integer type.
        /// </summary>
        public static bool IsEnumeType(string type)
        {
            string strCheck = "ENUM[@name='" + type + "']";
            if (EnumXmlDef.SelectNodes(strCheck).Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Performs the same lookup against STRUCT_LIST. All three lookups need InitializeUtils to
        /// have loaded the definitions first.
        /// </summary>
        public static bool IsStructType(string type)
        {
            string strCheck = "STRUCT[@name='" + type + "']";
            if (StructXmlDef.SelectNodes(strCheck).Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tests numeric equality of two strings of the same integer type. Only a lowercase 0x
        /// prefix is recognised here, so "0XFF" goes to the decimal parser and fails. A parse
        /// failure is logged as Critical and yields false.
        /// </summary>
        public static bool CompareValues(string v1, string v2, string type)
        {
            bool bMatch = false;

            // type is matched exactly and case-sensitively. Names such as "uint64", "UINT8" or any
            // enum name fall through the switch and leave bMatch false without logging.
            switch (type)
            {
                case "uint8":
                case "byte":
                case "boolean":
                    try
                    {
                        byte n1, n2;
                        // Example: "0x10" and "16" with type uint8 both parse to 16 and match. The
                        // value "256" overflows byte, is logged, and the method returns false.
                        if (v1.StartsWith("0x"))
                        {
                            n1 = byte.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = byte.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = byte.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = byte.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        // TargetSite can be null, hence the guard; in that case the logged text
                        // reads "Exception in ." followed by the message.
                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                case "uint16":
                    try
                    {
                        ushort n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = ushort.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = ushort.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = ushort.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = ushort.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                case "uint32":
                    try
                    {
                        uint n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = uint.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = uint.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = uint.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = uint.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                // For int8, "0xFF" and "-1" compare equal because the hex text is read as two's
                // complement.
                case "int8":
                    try
                    {
                        sbyte n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = sbyte.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = sbyte.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = sbyte.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = sbyte.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                case "int16":

                    try
                    {
                        short n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = short.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = short.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = short.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = short.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                // For int32, "0xFFFFFFFF" equals "-1", whereas under uint32 the same hex equals
                // 4294967295 and does not match "-1".
                case "int32":
                case "int":
                    try
                    {
                        int n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = int.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = int.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = int.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = int.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
                case "int64":

                    try
                    {
                        long n1, n2;
                        if (v1.StartsWith("0x"))
                        {
                            n1 = long.Parse(v1.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n1 = long.Parse(v1);
                        }

                        if (v2.StartsWith("0x"))
                        {
                            n2 = long.Parse(v2.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            n2 = long.Parse(v2);
                        }

                        if (n1 == n2)
                            bMatch = true;

                    }
                    catch (Exception exp)
                    {

                        string strErr = exp.TargetSite == null ? null : exp.TargetSite.Name;
                        _Logger.Log(LogMsgTypes.Critical, LOG_TAG, "[Internal] Exception in " + strErr + "." + exp.Message);
                    }
                    break;
            }

            // bMatch starts false, so any path that does not parse both values to equal numbers
            // ends here as false.
            return bMatch;
        }


        /// <summary>
        /// Turns a fixed-point linear value string into a dB string. With qfactor 0 the integer
        /// itself is returned. Otherwise the integer is treated as a Q-format number: it is divided
        /// by 2^qfactor and converted with 20*log10. Example: a uint16 value of 2048 with qfactor
        /// 13 gives 2048/8192 = 0.25, and 20*log10(0.25) = -12.0412, returned as "-12.04".
        /// </summary>
        public static string GetStringdBValueFromLinearValue(string type, int qfactor, string lv)
        {
            // qfactor is limited to 0 through 64. Outside that range, or with a null or empty
            // type, this throws before any parsing and outside the try, so the message keeps this
            // text.
            if (type == null || type == "" || qfactor < 0 || qfactor > 64)
            {
                throw new Exception("Invalid type or qftr parameter value: '" + lv + "'. cannot convert it to dB value.");
            }

            // Initialize the linear value so that initialization check not required
            double linear = 0;

            try
            {
                // The ConverterUtils helpers do the string parsing. Anything they throw is caught
                // below and replaced by the generic "Invalid volume value" exception.
                switch (type)
                {
                    case "uint16":
                        linear = ConverterUtils.ConvertStringToUI16(lv);
                        break;
                    case "int16":
                        short iVal = ConverterUtils.ConvertStringToI16(lv);
                        if (qfactor == 0)
                        {
                            linear = iVal;
                        }
                        else
                        {
                            // With a nonzero qfactor, the signed value is reinterpreted as its
                            // unsigned 16-bit pattern before scaling, so -1 becomes 65535. With
                            // qfactor 15 that gives 65535/32768 = 1.99997, about 6.02 dB. Only
                            // qfactor 0 keeps the sign.
                            linear = (UInt16)iVal;
                        }
                        break;
                    case "uint32":
                        linear = ConverterUtils.ConvertStringToUI32(lv);
                        break;
                    case "int32":
                    case "int":
                        Int32 lVal = ConverterUtils.ConvertStringToI32(lv);
                        if (qfactor == 0)
                        {
                            linear = lVal;
                        }
                        else
                        {
                            // The same reinterpretation applies to 32 bits: -1 becomes 4294967295
                            // before the division by 2^qfactor.
                            linear = (UInt32)lVal;
                        }
                        break;
                    // For other type names, linear stays 0. qfactor 0 then returns "0", and any
                    // other qfactor takes the log of 0, which is negative infinity and formats as
                    // "-Infinity".
                    default:
                        // no conversion required. ignore
                        break;
                }

                //Handling the q-factor == 0 case
                double dbVal;
                // qfactor 0 skips the logarithm entirely, so the dB result is simply the integer
                // rounded to two places.
                if (qfactor == 0)
                {
                    dbVal = (double)linear;
                }
                else
                {
                    // A linear value of 0 yields negative infinity from Math.Log10, and Math.Round
                    // and ToString pass it through without throwing.
                    dbVal = linear2dB(linear, qfactor);
                }

                // This rounds to two decimals, so -6.0206 is shown as -6.02. The string uses the
                // invariant culture, so the decimal separator is the "." that
                // GetStringLinearValueFromdBValue parses.
                dbVal = Math.Round(dbVal, 2);

                return dbVal.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // The caught exception is discarded here, so callers learn only which input
                // failed, not the reason.
                throw new Exception("Invalid volume value: '" + lv + "'. cannot convert it to dB value.");
            }
        }

        /// <summary>
        /// Inverse of GetStringdBValueFromLinearValue. It parses a dB string, converts it with
        /// 10^(dB/20)*2^qfactor (or uses it directly when qfactor is 0), rounds to an integer and
        /// returns uppercase hex with a 0x prefix. Example: "-12.04" with qfactor 13 gives
        /// 10^(-0.602) = 0.25003, times 8192 = 2048.3, which rounds to 2048 and is returned as
        /// "0x800".
        /// </summary>
        public static string GetStringLinearValueFromdBValue(string type, int qfactor, string dBv)
        {
            // This check runs outside the try, so a bad qfactor or a missing type surfaces with
            // this message rather than the generic one below.
            if (type == null || type == "" || qfactor < 0 || qfactor > 64)
            {
                throw new Exception("Invalid type or qftr parameter value: '" + dBv + "'. cannot convert it to dB value.");
            }

            double linear;
            string linearValue;
            double dBValue;
            bool overflow;

            try
            {
                // Trim allows surrounding spaces. A null dBv throws here and is reported through
                // the catch, where the null concatenates as an empty quoted value.
                dBv = dBv.Trim();
                // With InvariantCulture, "." is the decimal separator whatever the machine's
                // settings are, matching the text that GetStringdBValueFromLinearValue produces.
                dBValue = double.Parse(dBv, CultureInfo.InvariantCulture);

                if (qfactor == 0)
                {
                    linear = dBValue;
                }
                else
                {
                    linear = dB2linear(dBValue, qfactor);
                }

                // Math.Round with no mode rounds a fraction of exactly .5 to the nearest even
                // integer, so 2.5 becomes 2 and 3.5 becomes 4.
                linear = Math.Round(linear);

                linearValue = "";
                overflow = false;
                switch (type)
                {
                    case "uint16":
                        // A result above 65535 sets the flag. The formatting on the next line
                        // still runs, and the flag is acted on only after the switch.
                        if (linear > UInt16.MaxValue) overflow = true;
                        linearValue = "0x" + ((UInt16)linear).ToString("X");
                        break;
                    case "int16":
                        // The int16 case compares against the unsigned 16-bit maximum, so values
                        // up to 65535 pass this test. This matches the way the dB conversion above
                        // reads int16 bits as unsigned when qfactor is nonzero.
                        if (linear > UInt16.MaxValue) overflow = true;
                        linearValue = "0x" + ((Int16)linear).ToString("X");
                        break;
                    case "uint32":
                        if (linear > UInt32.MaxValue) overflow = true;
                        linearValue = "0x" + ((UInt32)linear).ToString("X");
                        break;
                    case "int32":
                    case "int":
                        // In the same way, the int32 case compares against the unsigned 32-bit
                        // maximum, mirroring the unsigned reading used for a nonzero qfactor in
                        // the opposite conversion.
                        if (linear > UInt32.MaxValue) overflow = true;
                        linearValue = "0x" + ((Int32)linear).ToString("X");
                        break;
                    // For unknown types, linearValue stays empty and that empty string is returned
                    // without an exception.
                    default:
                        // no conversion required. ignore
                        break;
                }

                // This throw is inside the try, so callers see it as the generic "Invalid volume
                // dB value" exception below.
                if (overflow)
                {
                    throw new Exception("Linear value overflow");
                }

                return linearValue;
            }
            catch (Exception)
            {
                throw new Exception("Invalid volume dB value: '" + dBv + "'. cannot convert it to linear value.");
            }
        }

        /// <summary>
        /// Converts a Q-format integer to dB. The input is divided by 2^Qfactor to get the real
        /// gain, then 20*log10 is applied. With Qfactor 13, an input of 8192 is unity gain and
        /// gives 0 dB, and 16384 gives about 6.02 dB.
        /// </summary>
        public static double linear2dB(double input, int Qfactor)
        {
            double ret = 20 * Math.Log10(input / Math.Pow(2, Qfactor));
            return ret;
        }

        public static double dB2linear(double input, int Qfactor)
        {
            // Inverse of linear2dB: 10^(dB/20) is the real gain, and multiplying by 2^Qfactor
            // returns it to fixed point. 0 dB with Qfactor 13 returns exactly 8192. The result is
            // not rounded here; GetStringLinearValueFromdBValue does the rounding.
            double ret = Math.Pow(10, input / 20);
            ret *= Math.Pow(2, Qfactor);
            return ret;
        }
    }
}

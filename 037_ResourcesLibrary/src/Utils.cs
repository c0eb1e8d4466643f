/*
 * Holds process-wide definitions for the resources library: XML definition nodes, enums, device
 * and network ID constants, the supported sample rate table and a typed value checker.
 * InitializeUtils loads the interface definition resource once and caches its constant, base type,
 * enum, struct and interface sections in static fields. DisposeUtils clears them and resets
 * Initialized, so a later InitializeUtils reloads them. CheckBaseTypeValue validates a user-typed
 * number against a named type and optional range, and for enum types it reads EnumXmlDef, so
 * InitializeUtils must run first. Bit i of a sample rate mask stands for entry i of
 * supportedSampleRateList, which is how SampleRates decodes masks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using obviro.mm.avt.UtilityLib;

namespace ResourcesLibrary
{
    public static class Utils
    {
        #region Utils Interface(XmlDefinitaion) APIs
        /// <summary>
        /// An empty string marks "not yet computed"; ExecutingDir fills it on first read.
        /// </summary>
        private static string m_exeDir = "";

        public static string ExecutingDir 
        {
            get 
            {
                // Executing location
                if (m_exeDir == "")
                {
                    // Uses the entry assembly's location, so the result is the folder of the
                    // started executable, not of this library. After the first read the cached
                    // value is returned without another lookup.
                    m_exeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }
                return m_exeDir;
            }
        }
        // Log interface start
        private const string LOGTAG = "ResourceLibrary";
        /// <summary>
        /// Public and settable, so any caller can change it. InitializeUtils and DisposeUtils test
        /// it so that repeated calls do nothing.
        /// </summary>
        public static bool Initialized = false;

        public enum SwpEnum
        {
            /// <summary>
            /// Default enum for each parameter spaces
            /// </summary>
            UNKNOWN = 0x00,
            /// <summary>
            /// EnumSWpName.SWP_LA
            /// </summary>
            LA = 0x01,
            /// <summary>
            ///EnumSWpName.SWP_WP
            /// </summary>
            WP = 0x02,
            /// <summary>
            ///EnumSWpName.SWP_QNX
            /// </summary>
            QNX = 0x03,
            /// <summary>
            ///EnumSWpName.MDM
            ///not supporting now.
            /// </summary>
            MDM = 0x04,
            /// <summary>
            ///EnumSWpName.SWP_LA_ADIE_8x10
            ///not supporting now.
            /// </summary>
            LA_8X10_1_0 = 0x05,
            /// <summary>
            ///EnumSWpName.SWP_LA_ADIE_8x10_256MB
            ///not supporting now.
            /// </summary>
            LA_8X10_256MB = 0x06,
            /// <summary>
            /// EnumSWpName.SWP_WP_8916_1_0
            ///not supporting now.
            /// </summary>
            WP_8916_1_0 = 0x07,
            /// <summary>
            /// EnumSWpName.SWP_WP_8912_2_0
            ///not supporting now.
            /// </summary>
            WP_8912_2_0 = 0x08,
            /// <summary>
            /// EnumSWpName.SWP_WP_8909_1_0
            ///not supporting now.
            /// </summary>
            WP_8909_1_0 = 0x09,
            /// <summary>
            /// EnumSWpName.SWP_LA_8916_1_0
            ///not supporting now.
            /// </summary>
            LA_8916_1_0 = 0x0A,
            /// <summary>
            /// EnumSWpName.SWP_LA_8909_1_0
            ///not supporting now.
            /// </summary>
            LA_8909_1_0 = 0x0B,
            /// <summary>
            /// EnumSWpName.SWP_8994_1_0
            ///used for MTP
            /// </summary>
            MSM8994_1_0 = 0x0C,
            /// <summary>
            /// EnumSWpName.SWP_8953_1_0
            /// used for MTP
            /// </summary>
            MSM8953_1_0 = 0x0D,
            /// <summary>
            /// EnumSWpName.SWP_WP_8953_1.0
            /// used for MTP
            /// </summary>
            WP_MSM8953_1_0 = 0x0E,
            /// <summary>
            /// EnumSWpName.SWP_WP_8994_1_0
            /// </summary>
            WP_MSM8994_1_0 = 0x0F
        };

        public enum CalMode
        {
            OFFLINE = 0x00,
            ONLINE = 0x01,
            REALTIME = 0x02
        };

        public enum ModifyingOpenDSPItem
        {
            AREA = 0,
            TOPOLOGY = 1,
            MODULE = 2,
            PARAMETER = 3,
            ALL = 4
        };
        public enum AERA2
        {
            AUDIO_COPP = 0,
            AUDIO_POPP = 1,
            VOICE_COPP = 2,
            VOICE_POPP = 3,
            AFE = 4
        };

        public enum AREA
        {
            AUDIO_COPP_TX = 0,
            AUDIO_COPP_RX = 1,
            AUDIO_POPP_TX = 2,
            AUDIO_POPP_RX = 3,
            VOICE_COPP_TX = 4,
            VOICE_COPP_RX = 5,
            VOICE_POPP = 6,
            AFE_TX = 7,
            AFE_RX = 8
        };


        /// <summary>
        /// Flag values: BOTH is 0x03, so a test such as (value &amp; RX) != 0 holds for both RX and
        /// BOTH, and NA matches neither.
        /// </summary>
        public enum ModuleType
        {
            NA = 0,
            RX = 0x01,
            TX = 0x02,
            BOTH = RX | TX
        };

        public enum DisconnectToDo
        {
            SAVETOFILE = 0,
            RETRY = 1
        }
        public enum CalViewBasicAdvancedType
        {
            Basic = 0,
            Advanced = 1
        }

        public enum IIRViewMode
        {
            YUWKR = 0,
            PEQ_YUWLKR = 1
        }

        public enum SpecialCases
        {
            UpdateModeInFluenceFromSETWNR = 0,
            UpdateSETWNRFromModeInFLuence = 1,
            UpdateDuplicateParamsInEchoCancellerRTC = 2
        }


        /// <summary>
        /// These five nodes are null until InitializeUtils runs and again after DisposeUtils. A
        /// path missing from the resource also leaves its field null.
        /// </summary>
        public static XmlNode BaseDataTypeXmlDef;
        public static XmlNode EnumXmlDef;
        public static XmlNode ConstantXmlDef;
        public static XmlNode StructXmlDef;
        public static XmlNode InterfaceDef;
        /// <summary>
        /// Created empty by InitializeUtils. DisposeUtils empties it but keeps the same instance,
        /// and the next InitializeUtils replaces it with a new one.
        /// </summary>
        public static Dictionary<short, bool> LogCodesSupportStatus;

        /// <summary>
        /// Initialize Utils module
        /// </summary>
        public static void InitializeUtils()
        {
            // Initialized is set last, so if loading the XML throws, the flag stays false and the
            // next call tries again.
            if (Initialized == false)
            {
                InitializeXmlDefinitionGlobalInfo();
                LogCodesSupportStatus = new Dictionary<short, bool>();
                Initialized = true;
            }
        }

        /// <summary>
        /// Init XmlDefinition which contains basetype/enums/interfaces/params definisions.
        /// </summary>
        private static void InitializeXmlDefinitionGlobalInfo()
        {
            //Load interface_base.xml
            XmlDocument interfaceBase = new XmlDocument();
            // ReadResource fills interfaceBase from the embedded resource of this name before the
            // sections below are selected.
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.Definition_Interfaces.xml", ref interfaceBase);

            ConstantXmlDef = interfaceBase.SelectSingleNode("INTERFACE_DB/CONSTANT_LIST");
            BaseDataTypeXmlDef = interfaceBase.SelectSingleNode("INTERFACE_DB/BASE_DATA_TYPE_LIST");
            EnumXmlDef = interfaceBase.SelectSingleNode("INTERFACE_DB/ENUMS_LIST");
            StructXmlDef = interfaceBase.SelectSingleNode("INTERFACE_DB/STRUCT_LIST");
            // Only the QDSP6/COMMON interface list is cached; other interface lists in the file
            // are not kept.
            InterfaceDef = interfaceBase.SelectSingleNode("INTERFACE_DB/INTERFACE_LIST/QDSP6/COMMON");
        }

        /// <summary>
        /// Dispose Utils module
        /// </summary>
        public static void DisposeUtils()
        {
            // Skipped when not initialized, so calling it twice, or before InitializeUtils, does
            // nothing.
            if (Initialized != false)
            {
                LogCodesSupportStatus.Clear();
                BaseDataTypeXmlDef = null;
                EnumXmlDef = null;
                ConstantXmlDef = null;
                StructXmlDef = null;
                InterfaceDef = null;
                Initialized = false;
            }
        }

        /// <summary>
        /// Check the basetype value whether include boundary of range.
        /// The new input value will be input by user.
        /// </summary>
        /// <param name="strType">base type</param>
        /// <param name="newValue">new input value</param>
        /// <param name="newDecValue">return val for newValue</param>
        /// <param name="oldValue">old value</param>
        /// <param name="rangeMin">range min value</param>
        /// <param name="rangeMax">range max value</param>
        /// <returns>whether new value and old value are equal</returns>
        public static bool CheckBaseTypeValue(string strType, string newValue, ref string newDecValue, string oldValue, string rangeMin, string rangeMax)
        {
            bool isHex = false;
            bool isOldValHex = false;
            // The pattern has no anchors, so any string containing a digit passes, such as
            // "12abc". The real check is the typed Parse further down, whose failures are caught
            // and rewrapped at the end.
            Regex simpleNumberRegex = new Regex(@"(0[xX])*[0-9][0-9]*");
            if (!simpleNumberRegex.IsMatch(newValue))
            {
                throw new ApplicationException("Invalid Hex or Decimal number");
            }
            // Keeps the text as typed, prefix included, for the out-of-range message.
            string console_strValue = newValue;

            // The prefix is found anywhere in the text but removed by dropping the first two
            // characters, so "0x1F" becomes "1F" and is parsed as hex.
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                isHex = true;
                newValue = newValue.Substring(2);
            }

            // oldValue is stripped the same way but tracked by its own flag, so a hex new value
            // can be compared with a decimal old value. newValue and oldValue are both used before
            // the try, so null for either throws without being rewrapped.
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                isOldValHex = true;
            }

            // Every exception raised inside, including the out-of-range ApplicationException
            // thrown here, is caught below and rewrapped, so the final message nests the inner
            // one.
            try
            {
                // uint8, byte and boolean all parse as byte, so a boolean accepts 0 to 255 unless
                // a range narrows it.
                if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                {
                    byte newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = byte.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = byte.Parse(newValue);
                    }
                    // The range applies only when both bounds are non-empty; a single bound is
                    // ignored. Bounds are parsed in the same type, so a bound that does not fit
                    // the type fails as invalid input.
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = byte.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = byte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = byte.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = byte.Parse(rangeMax);
                        }
                        // Bounds are inclusive: with range 0~10, 10 passes and 11 throws.
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    // newDecValue gets the decimal form before the old value is compared, so
                    // "0x10" as uint8 yields "16" even when the method then returns false.
                    newDecValue = newVal.ToString();
                    // If oldValue is empty or contains no digit, this branch is skipped and the
                    // method falls through to return false.
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = byte.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = byte.Parse(oldValue);
                        }
                        // The comparison is numeric after parsing: a new value "0x0A" and an old
                        // value "10" both give 10 and return true.
                        if (newVal == oldVal)
                        {                            
                            return true;
                        }
                        return false; 
                    }
                }
                else if (strType.Equals("uint16"))
                {
                    ushort newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = ushort.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = ushort.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = ushort.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = ushort.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = ushort.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = ushort.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = ushort.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = ushort.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {                            
                            return true;
                        }
                        return false; 
                    }
                }
                else if (strType.Equals("uint32"))
                {
                    // Hex text up to "0xFFFFFFFF" parses to 4294967295. Decimal text above that
                    // overflows and is reported as an invalid value.
                    uint newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = uint.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = uint.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = uint.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = uint.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = uint.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = uint.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = uint.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = uint.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {                            
                            return true;
                        }
                        return false; 
                    }
                }
                else if (strType.Equals("int8"))
                {
                    // HexNumber reads the digits as the type's two's complement, so for int8
                    // "0x80" gives -128 and "0xFF" gives -1, and newDecValue holds the signed
                    // decimal. Range bounds written in hex are read the same way.
                    sbyte newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = sbyte.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = sbyte.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = sbyte.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = sbyte.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = sbyte.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = sbyte.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {                        
                        if (isOldValHex)
                        {
                            oldVal = sbyte.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = sbyte.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {                            
                            return true;
                        }
                        return false; 
                    }
                }
                else if (strType.Equals("int16"))
                {
                    // For int16, "0x8000" parses to -32768 and "0xFFFF" to -1.
                    short newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = short.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = short.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = short.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = short.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = short.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = short.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = short.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = short.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else if (strType.Equals("int32") || strType.Equals("int"))
                {
                    // "int" is accepted as another name for int32.
                    int newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = int.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = int.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = int.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = int.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = int.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = int.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = int.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = int.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {                            
                            return true;
                        }
                        return false; 
                    }
                }
                else if (strType.Equals("int64"))
                {
                    // For int64, sixteen hex digits of F parse to -1.
                    long newVal = 0, oldVal = 0, minValue = 0, maxValue = 0;
                    if (isHex)
                    {
                        newVal = long.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        newVal = long.Parse(newValue);
                    }
                    if (rangeMin != "" && rangeMax != "")
                    {
                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            minValue = long.Parse(rangeMin.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            minValue = long.Parse(rangeMin);
                        }
                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            maxValue = long.Parse(rangeMax.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            maxValue = long.Parse(rangeMax);
                        }
                        if (newVal < minValue || newVal > maxValue)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                    }
                    newDecValue = newVal.ToString();
                    if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                    {
                        if (isOldValHex)
                        {
                            oldVal = long.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldVal = long.Parse(oldValue);
                        }
                        if (newVal == oldVal)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else // find enum
                {
                    // Any strType not matched above is looked up as an ENUM by name. EnumXmlDef is
                    // null before InitializeUtils, and the resulting exception is rewrapped like a
                    // parse failure. If no ENUM has that name, nothing is checked, newDecValue is
                    // left unchanged and the method returns false.
                    XmlNode xmlEnum = EnumXmlDef.SelectSingleNode("ENUM[@name='" + strType + "']");
                    if (xmlEnum != null)
                    {
                        int newVal = 0, oldVal = 0;
                        if (isHex)
                        {
                            newVal = int.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            newVal = int.Parse(newValue);
                        }
                        bool found = false;
                        foreach (XmlNode enumVal in xmlEnum.ChildNodes)
                        {
                            string enumValString = "";
                            int enumIntVal = 0;
                            try
                            {
                                // A child without a readable value attribute is treated as 0, so
                                // an input of 0 matches such an entry.
                                enumValString = enumVal.Attributes["value"].Value;
                            }
                            catch
                            { }
                            if (enumValString != "")
                            {
                                // Enum values in the XML may be hex or decimal; both are parsed as
                                // int.
                                if (enumValString.Contains("0x") || enumValString.Contains("0X"))
                                {
                                    enumIntVal = int.Parse(enumValString.Substring(2), System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    enumIntVal = int.Parse(enumValString);
                                }
                            }
                            // Enum checks ignore rangeMin and rangeMax; membership in the list is
                            // the only test, though the failure message still prints both bounds.
                            if (newVal == enumIntVal)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            throw new ApplicationException("The value: " + console_strValue + " is out of range (" + rangeMin + "~" + rangeMax + ")");
                        }
                        newDecValue = newVal.ToString();
                        if (oldValue != "" && simpleNumberRegex.IsMatch(oldValue))
                        {
                            if (isOldValHex)
                            {
                                oldVal = int.Parse(oldValue, System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                oldVal = int.Parse(oldValue);
                            }
                            if (newVal == oldVal)
                            {
                                return true;
                            }
                            return false; 
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // newValue has already lost its prefix here, so "0x1FF" entered for uint8 is
                // reported as '1FF'.
                throw new ApplicationException("Invalid value for: \'" + newValue + "\' Type: \'" + strType + "\'\r\n Error: " + e1.Message);
            }
            // Reached when the old-value comparison was skipped or when the type matched neither a
            // base type nor an ENUM.
            return false;
        }
        #endregion

        #region device definition
        // This section is about device def that should be matched with WSP_device_def.h

        public const uint simpleDevTypeId = 0x00012A58;
        public const uint i2sDevTypeId = 0x00012A50;
        public const uint pcmDevTypeId = 0x00012A51;
        public const uint slimbusDevTypeId = 0x00012A52;
        public const uint digitalMicDevTypeId = 0x00012A53;
        public const uint hdmiDevTypeId = 0x00012A54;
        public const uint virtualDevTypeId = 0x00012A55;
        public const uint intBtfmDevTypeId = 0x00012A56;
        public const uint rxProxyDevTypeId = 0x00012A57;
        public const uint simpleDeviceTypeParamId = 0x00011328;
        
        /// <summary>
        /// These older IDs are distinct from pcmDevTypeId and rxProxyDevTypeId, so a comparison
        /// against one set does not match the other.
        /// </summary>
        public const uint oldpcmDevTypeId = 0x00011297;
        public const uint oldrxProxyDevTypeId = 0x0001129D;

        #endregion

        #region Network List
        /// <summary>
        /// A public mutable list shared by the whole process; a change made through it by any
        /// caller is seen everywhere.
        /// </summary>
        public static List<uint> networkList_Global = new List<uint>() { 
            0x0001135F,
            0x00011360,
            0x00011361,
            0x00011362,
            0x00011363
        };

        /// <summary>
        /// Holds the same IDs as networkList_Global without 0x00011363.
        /// </summary>
        public static List<uint> networkList_WP = new List<uint>() { 
            0x0001135F,
            0x00011360,
            0x00011361,
            0x00011362
        };
        #endregion

        #region Sample Rate list
        /// <summary>
        /// The supportedSampleRateList below is indexed by bit position: mask 0x0108 sets bits 3
        /// and 8 and selects 16000 and 48000. Entries after 192000 are not ascending, so bit 11 is
        /// 88200 and bit 14 is 384000. A mask bit at 15 or above has no entry, and SampleRates
        /// ignores it.
        /// </summary>
        public const ulong WSP_FILETYPEINFO_ID = 0x00;

        // supportedSampleRateList must be same as WSP_SAMPLE_RATE_ENUM
        public static uint[] supportedSampleRateList = new uint[15] { 8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000, 96000, 192000, 88200, 176400, 352800, 384000 };
        #endregion

        // Special convert functions -------------------------------
        #region Specific Parameters
        public const uint IID_VOICE_MOD_ENABLE = 0x00010E00;
        public const uint IID_VOICE_SMECNS_PARAM = 0x00010E01;
        public const uint IID_VOICE_WV_PARAM = 0x00010E04;
        public const uint IID_VOICE_SMECNS_EXT_PARAM = 0x00010E27;
        /// <summary>
        /// ADIE_PARAM_TABLA is held as hex text rather than as a uint like the IDs above, so it
        /// compares against ID strings, not numbers.
        /// </summary>
        public const string ADIE_PARAM_TABLA = "0x000113BB";
        #endregion



    }

}

/*
 * Models a 16-bit unsigned configuration parameter with a minimum, a maximum and a current value.
 * It can be built from AVS XML or QWSP XML, written back as XML, and emitted as a two-byte
 * payload. Values arrive as strings, doubles or dB text. The Q-format string in _qFormatValue
 * scales between the raw integer and a floating-point or dB view. Setting a value can push the new
 * number to linked dynamic arrays and to formula-dependent elements, and both parsers finish by
 * settling the module default before they read per-dependency defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Globalization;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// Instances come only from ParseFromAvsXml, ParseFromQwspXml or Clone, because the constructor
    /// is private.
    /// </summary>
    class UInt16ConfigElement : ConfigElement
    {
        #region Class variables

        /// <summary>
        /// The parsers assign the bounds directly with no ordering check; only the Set*Value
        /// methods keep min &lt;= max.
        /// </summary>
        UInt16 _min;
        UInt16 _max;
        /// <summary>
        /// SetValue and SetValueOnly store a parsed number here before checking its range, so this
        /// can hold an out-of-range value. IsValidValue() reports that case.
        /// </summary>
        UInt16 _value;
        /// <summary>
        /// Clone copies this into a new list, so a clone never shares the list with its source.
        /// </summary>
        IList<DISPLAY_TYPE> _validDisplayTypes;

        #endregion

        #region Properties

        public UInt16 Min
        {
            get
            {
                return _min;
            }
        }

        public UInt16 Max
        {
            get
            {
                return _max;
            }
        }

        public UInt16 Value
        {
            get
            {
                return _value;
            }
        }
        #endregion

        #region Abstract method overrides

        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }
        
        /// <summary>
        /// Always four upper-case hex digits with a 0x prefix; for example, 300 gives "0x012C".
        /// </summary>
        public override string GetMinValue()
        {
            return "0x" + _min.ToString("X4");
        }

        public override string GetMaxValue()
        {
            return "0x" + _max.ToString("X4");
        }

        /// <summary>
        /// Same format as the bounds, so a value of 65535 is shown as "0xFFFF".
        /// </summary>
        public override string GetValue()
        {
            return "0x" + _value.ToString("X4");
        }

        /// <summary>
        /// An empty Q string returns the raw value unscaled. A plain number n from 0 to 16 divides
        /// by 2^n. An "a.b" string divides by 2^b and is accepted only when a+b is at most 16. Any
        /// other string returns false with 0.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }
            int qFormat;
            if (false == _qFormatValue.Contains('.'))
            {
                // qFormat is a single number
                if ((false == Int32.TryParse(_qFormatValue, out qFormat))
                    || 0 > qFormat || 16 < qFormat)
                {
                    qFormattedValue = 0;
                    return false;
                }
                // For example, value 16384 with "14" gives 16384 * 2^-14 = 1.0.
                qFormattedValue = _value * Math.Pow(2, -1 * qFormat);
                return true;
            }
            int q1, q2;
            // "1.15" splits into two parts and passes; "1.2.3" gives three parts and falls through
            // to failure.
            string[] qFormatParts = _qFormatValue.Split(new char[] { '.' });
            if (2 == qFormatParts.Length
                && Int32.TryParse(qFormatParts[0], out q1)
                && Int32.TryParse(qFormatParts[1], out q2)
                && 16 >= (q1 + q2))
            {
                // Only the fractional part q2 sets the scale, so "1.15" with value 16384 gives
                // 0.5. q1 only counts toward the 16-bit total.
                qFormattedValue = _value * Math.Pow(2, -1 * q2);
                return true;
            }
            qFormattedValue = 0;
            return false;
        }

        /// <summary>
        /// Reverses GetQFormattedValue by multiplying by 2^n, using the same parsing rules. The
        /// result is neither rounded nor range-checked, so the caller must fit it into 0..65535.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }
            int qFormat;
            if (false == _qFormatValue.Contains('.'))
            {
                // qFormat is a single number
                if ((false == Int32.TryParse(_qFormatValue, out qFormat))
                    || 0 > qFormat || 16 < qFormat)
                {
                    value = 0;
                    return false;
                }
                // For example, input 0.5 with "15" gives 0.5 / 2^-15 = 16384.
                value = input / Math.Pow(2, -1 * qFormat);
                return true;
            }
            int q1, q2;
            string[] qFormatParts = _qFormatValue.Split(new char[] { '.' });
            if (2 == qFormatParts.Length
                && Int32.TryParse(qFormatParts[0], out q1)
                && Int32.TryParse(qFormatParts[1], out q2)
                && 16 >= (q1 + q2))
            {
                value = input / Math.Pow(2, -1 * q2);
                return true;
            }
            value = 0;
            return false;

        }

        /// <summary>
        /// A scalar default becomes decimal text read from its first two bytes. An array default
        /// becomes a hex string. If no default bytes exist for the dependency, the method returns
        /// "0x0". GenerateXml passes null to get the module-level default.
        /// </summary>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] defaultData = null;
            if (true == _defaultValue.GetDefaultDataBytes(dependency, out defaultData))
            {
                if (false == _defaultValue.HasDefaultDataForArray(dependency))
                {
                    return BitConverter.ToUInt16(defaultData, 0).ToString();
                }
                else
                {
                    return defaultData.ConvertBytesToHexString();
                }
            }
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool retValue = false;
            doubleValue = 0;
            try
            {
                if (valueStr.StartsWith("0x", true, null))
                {
                    doubleValue = UInt16.Parse(valueStr.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }
                retValue = true;
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// With an integer Q value q, returns 20*log10(value / 2^q) rounded to two places. For
        /// example, 8192 with q=14 gives 20*log10(0.5) = -6.02. A value of 0 gives negative
        /// infinity. With an empty Q string, the raw value is returned, not dB. An "a.b" Q string
        /// yields 0.
        /// </summary>
        public override double GetDbValue()
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }
            else
            {
                if (false == _qFormatValue.Contains('.'))
                {
                    double doubleValue = Convert.ToDouble(_value);
                    // The Q text is read as a double and rounded, so "14" and "14.0" both mean 14.
                    int qFormat = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    return Math.Round((20 * Math.Log10(doubleValue / Math.Pow(2, qFormat))), 2);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A minimum above the current maximum is rejected and the old minimum is kept. Parse
        /// errors are swallowed and return false.
        /// </summary>
        public override bool SetMinValue(string minValueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 minValue = minValueStr.ConvertStrValToUInt16();
                if (minValue <= _max)
                {
                    _min = minValue;
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// A maximum below the current minimum is rejected and the old maximum is kept.
        /// </summary>
        public override bool SetMaxValue(string maxValueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 maxValue = maxValueStr.ConvertStrValToUInt16();
                if (_min <= maxValue)
                {
                    _max = maxValue;
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Checks the new pair only against each other, so it can move the whole range anywhere.
        /// That is why CopyFrom uses it rather than the single setters, which could reject a valid
        /// new range because of the old opposite bound.
        /// </summary>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 minValue = minValueStr.ConvertStrValToUInt16();
                UInt16 maxValue = maxValueStr.ConvertStrValToUInt16();
                if (minValue <= maxValue)
                {
                    _min = minValue;
                    _max = maxValue;
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Convert.ToUInt16 rounds to the nearest integer, taking the even one on a tie, so 2.5
        /// becomes 2. A value outside 0..65535 throws, which is caught, and _value stays unchanged.
        /// </summary>
        public override bool SetValue(double doubleValue)
        {
            bool retValue = false;
            try
            {
                UInt16 value = Convert.ToUInt16(doubleValue);
                // The value is stored before the range check, so an out-of-range number stays
                // stored even though the method returns false.
                _value = value;
                if (value >= Min && value <= Max)
                {
                    // In range, each linked dynamic array first receives this element's name and
                    // new value as a length. Then each formula or dependent element recomputes.
                    // The first failure returns false, and updates already made stay in place.
                    if (null != LinkedToElementsDynamicArr)
                    {
                        foreach (IDynamicArray _linkedToElement in LinkedToElementsDynamicArr)
                        {
                            if (false == _linkedToElement.UpdateArrayLen(Name, _value))
                            {
                                return false;
                            }
                        }
                    }
                    if (LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement _linkedToConfigElement in LinkedToElementsForFormulaOrDependent)
                        {
                            if (false == _linkedToConfigElement.UpdateLinkedEleFormulaValue())
                            {
                                return false;
                            }
                        }
                    }
                    retValue = true;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Uses the same rounding, store-then-check and range rule as SetValue(double), but
        /// notifies no linked arrays or dependent elements.
        /// </summary>
        public override bool SetValueOnly(double doubleValue)
        {
            bool retValue = false;
            try
            {
                UInt16 value = Convert.ToUInt16(doubleValue);
                _value = value;
                if (value >= Min && value <= Max)
                {
                    retValue = true;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Reverses GetDbValue: raw = 10^(dB/20) * 2^q, so "0" with q=14 gives 16384. With an empty
        /// Q string, the text is the raw number itself. An "a.b" Q string returns false with
        /// nothing changed. No min/max check is made, and only formula or dependent elements are
        /// refreshed.
        /// </summary>
        public override bool SetDbValue(string doubleValueStr)
        {
            bool retValue = false;
            try
            {
                double doubleValue = Convert.ToDouble(doubleValueStr);
                if (String.IsNullOrEmpty(_qFormatValue))
                {
                    _value = Convert.ToUInt16(doubleValue);
                }
                else
                {
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int qFormat = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // A result above 65535 or below 0 throws in Convert.ToUInt16, which is caught,
                    // and _value stays unchanged.
                    _value = Convert.ToUInt16(Math.Pow(10, doubleValue / 20) * Math.Pow(2, qFormat));
                }
                if (LinkedToElementsForFormulaOrDependent != null)
                {
                    foreach (IConfigElement _linkedToConfigElement in LinkedToElementsForFormulaOrDependent)
                    {
                        if (false == _linkedToConfigElement.UpdateLinkedEleFormulaValue())
                        {
                            return false;
                        }
                    }
                }
                retValue = true;
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Unlike the double overload, this refreshes linked dynamic array lengths but not formula
        /// or dependent elements. It also stores the parsed value before the range check.
        /// </summary>
        public override bool SetValue(string valueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 value = valueStr.ConvertStrValToUInt16();
                _value = value;
                if (value >= Min && value <= Max)
                {
                    if (null != LinkedToElementsDynamicArr)
                    {
                        foreach (IDynamicArray _linkedToElement in LinkedToElementsDynamicArr)
                        {
                            if (false == _linkedToElement.UpdateArrayLen(Name, _value))
                            {
                                return false;
                            }
                        }
                    }
                    retValue = true;
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Compares parsed numbers, not text, so two spellings that parse to the same number match.
        /// Unparsable input returns false.
        /// </summary>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 otherValue = otherValueStr.ConvertStrValToUInt16();
                retValue = (otherValue == _value);
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Returns false whenever either string fails to parse, even if both are the same text.
        /// </summary>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool retValue = false;
            try
            {

                UInt16 value1 = string1.ConvertStrValToUInt16();
                UInt16 value2 = string2.ConvertStrValToUInt16();
                retValue = (value1 == value2);
            }
            catch
            {
            }
            return retValue;
        }

        public override bool IsValidValue()
        {
            // The bounds are inclusive: with min 0 and max 10, both 0 and 10 are valid.
            return ((_value < _min || _value > _max) ? false : true);
        }

        public override bool IsValidValue(string valueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 value = valueStr.ConvertStrValToUInt16();
                return ((value < _min || value > _max) ? false : true);
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// Checks against the supplied bounds instead of the stored ones. If the supplied minimum
        /// exceeds the maximum, every value fails.
        /// </summary>
        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool retValue = false;
            try
            {
                UInt16 minValue = minValueStr.ConvertStrValToUInt16();
                UInt16 maxValue = maxValueStr.ConvertStrValToUInt16();
                UInt16 value = valueStr.ConvertStrValToUInt16();
                return ((value < minValue || value > maxValue) ? false : true);
            }
            catch
            {
            }
            return retValue;
        }

        public override bool GeneratePayload(out byte[] payload)
        {
            // Two bytes in BitConverter's machine byte order, which is little-endian on x86 and
            // x64; 0x1234 becomes 34 12.
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        /// <summary>
        /// There wont be any menu based default, so just generate default here.
        /// </summary>
        public override bool GenerateXml(out XElement node)
        {
            // The base class creates the node. Type, min and max are then written as decimal
            // attributes, and the module default is written through GetDefaultValueStr(null).
            if (base.GenerateXml(out node) == true)
            {
                XAttribute type = new XAttribute("type", "uint16");
                node.Add(type);

                XAttribute min = new XAttribute("min", _min);
                node.Add(min);

                XAttribute max = new XAttribute("max", _max);
                node.Add(max);

                XAttribute defaultValue = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defaultValue);

                // The default-dependency XML is held as text and appended as a parsed child
                // element, so malformed text would throw from XElement.Parse here.
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the range is compared; the current value and the defaults do not affect equality.
        /// Any other element type is unequal.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is UInt16ConfigElement)
            {
                UInt16ConfigElement otherRealType = other as UInt16ConfigElement;
                return (Min == otherRealType.Min) && (Max == otherRealType.Max);
            }
            return false;
        }
        #endregion

        #region Constructor
        private UInt16ConfigElement()
            : base(ELEMENT_TYPE.UINT16)
        {
            // Each instance, including every clone, gets its own list of allowed display types.
            _validDisplayTypes = new List<DISPLAY_TYPE>() {
                        DISPLAY_TYPE.CHECKBOX,
                        DISPLAY_TYPE.DB_TEXTBOX,
                        DISPLAY_TYPE.DROPDOWN,
                        DISPLAY_TYPE.SLIDER,
                        DISPLAY_TYPE.TEXTBOX,
                        DISPLAY_TYPE.FORMULA
                    };
        } 
        #endregion

        /// <summary>
        /// The base comparison runs first. Only when it reports SAME are type and range checked,
        /// and the current value is never compared.
        /// </summary>
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            DIFF_CODE diffCode = base.CompareTo(otherBase);
            if (DIFF_CODE.SAME == diffCode)
            {
                if (false == (otherBase is UInt16ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
                UInt16ConfigElement otherElement = otherBase as UInt16ConfigElement;
                if (Min == otherElement.Min && Max == otherElement.Max)
                {
                    return DIFF_CODE.SAME;
                }
                else
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }
            }
            return diffCode;
        }

        /// <summary>
        /// Checks the element type only, with no range comparison, and only after the base type
        /// check passes.
        /// </summary>
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            DIFF_CODE diffCode = base.CompareElementType(otherBase);
            if (DIFF_CODE.SAME == diffCode)
            {
                if (false == (otherBase is UInt16ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
            }
            return diffCode;
        }

        /// <summary>
        /// The base copy runs even when the other element is not a UInt16ConfigElement. In that
        /// case the method still returns ELEMENT_INTERFACE_TYPE afterwards.
        /// </summary>
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            DIFF_CODE diffCode = base.CopyFrom(otherBase);
            if (false == (otherBase is UInt16ConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            UInt16ConfigElement otherElement = otherBase as UInt16ConfigElement;
            // The bounds are passed as decimal text. If they are refused, this element keeps its
            // old range and ELEMENT_MIN_MAX is returned. The current value is not copied here.
            bool setMinMax = this.SetMinMaxValue(otherElement.Min.ToString(), otherElement.Max.ToString());
            if (setMinMax)
            {
                return diffCode;
            }
            return DIFF_CODE.ELEMENT_MIN_MAX;
        }

        /// <summary>
        /// Attributes are read in document order. Min and max are assigned with no ordering check,
        /// and a min or max conversion error propagates unwrapped. A bad "default" is rethrown with
        /// the node text. Unknown attributes go to the common parser.
        /// </summary>
        public static UInt16ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            UInt16ConfigElement configElement = new UInt16ConfigElement();
            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        configElement._min = attribute.Value.ConvertStringToUI16();
                        break;
                    case "max":
                        configElement._max = attribute.Value.ConvertStringToUI16();
                        break;
                    case "default":
                        try
                        {
                            Byte[] data = BitConverter.GetBytes(attribute.Value.ConvertStringToUI16());
                            configElement._defaultValue = new DefaultData(false, data);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        break;
                    default:
                        // The ref parameter needs a variable typed exactly as ConfigElement, so
                        // the element is passed through this local.
                        ConfigElement configElementTmp = configElement;
                        ConfigElement.ParseCommonAvsAttribute(attribute, ref configElementTmp);
                        break;
                }
            }
            ConfigElement configElementTmp1 = configElement;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref configElementTmp1);

            // Each BITFIELD folds its default into a running value, starting at 0x0, under its bit
            // mask. The result replaces any "default" attribute. If any BITFIELD lacks bitMask or
            // default, no bitfield default is stored and the attribute default stays.
            var bitFieldCollection = configElementNode.Elements("BITFIELD");
            if (bitFieldCollection != null && bitFieldCollection.Count() > 0)
            {
                try
                {
                    string valueStr = "0x0";
                    bool hasValidValues = true;
                    foreach (XElement bitField in bitFieldCollection)
                    {
                        string bitMaskStr = "";
                        string bitValueStr = "";
                        if (bitField.Attribute("bitMask") != null &&
                            bitField.Attribute("default") != null)
                        {
                            bitMaskStr = bitField.Attribute("bitMask").Value;
                            bitValueStr = bitField.Attribute("default").Value;
                            valueStr = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.UINT16, valueStr, bitMaskStr, bitValueStr);
                        }
                        else
                        {
                            hasValidValues = false;
                            break;
                        }
                    }

                    if (hasValidValues)
                    {
                        UInt16 data = valueStr.ConvertStringToUI16();
                        configElement._defaultValue = new DefaultData(false, BitConverter.GetBytes(data));
                    }
                }
                catch (Exception e)
                {
                    // Any error while combining bitfields is rethrown with its message and the
                    // node text.
                    throw new Exception("Cannot parse default values from bitfield. " + e.Message + "\r\n" + configElementNode.ToString());
                }
            }
            // Guarantees that a default always exists, as two zero bytes. ParseDefaultDependencies
            // and GetDefaultValueStr read _defaultValue without a null check.
            if (configElement._defaultValue == null)
            {
                // HACK: default value is null, ideally it should not happen. It is happening when there is data
                // overflow of <= sizeof(UInt16). So in such a case, we put a <0x00> as default value
                Byte[] defaultData = new Byte[2];
                configElement._defaultValue = new DefaultData(false, defaultData);
            }
            // Per-dependency defaults are parsed only after the module default is final, because
            // each one is compared against it.
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            // Every child except DEFAULTS is kept, BITFIELD nodes included, in document order.
            foreach (XElement node in configElementNode.Elements())
            {
                if (node != defaultsEle)
                {
                    configElement._children.Add(node);
                }
            }
            return configElement;
        }

        /// <summary>
        /// Unlike the AVS path, min and max are parsed here with UInt16.Parse, there is no BITFIELD
        /// handling, and LINK_TO children register linked element names. Out-of-range or
        /// non-numeric bounds throw out of the method.
        /// </summary>
        public static UInt16ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            UInt16ConfigElement configElement = new UInt16ConfigElement();

            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        string minStr = configElementNode.Attribute("min").Value;
                        // If "0x" appears anywhere in the text, the first two characters are
                        // dropped and the rest is read as hex, so "0x00FF" gives 255. Other text
                        // is parsed as decimal in the current culture.
                        if (minStr.Contains("0x") || minStr.Contains("0X"))
                        {
                            minStr = minStr.Substring(2);
                            configElement._min = UInt16.Parse(minStr, NumberStyles.HexNumber);
                        }
                        else
                        {
                            configElement._min = UInt16.Parse(minStr);
                        }
                        break;
                    case "max":
                        string maxStr = configElementNode.Attribute("max").Value;
                        if (maxStr.Contains("0x") || maxStr.Contains("0X"))
                        {
                            maxStr = maxStr.Substring(2);
                            configElement._max = UInt16.Parse(maxStr, NumberStyles.HexNumber);
                        }
                        else
                        {
                            configElement._max = UInt16.Parse(maxStr);
                        }
                        break;
                    case "default":
                        try
                        {
                            Byte[] data = BitConverter.GetBytes(attribute.Value.ConvertStringToUI16());
                            configElement._defaultValue = new DefaultData(false, data);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        break;
                    default:
                        ConfigElement configElementTmp = configElement;
                        ConfigElement.ParseCommonQWSPAttribute(attribute, ref configElementTmp);
                        break;
                }
            }
            ConfigElement configElementTmp1 = configElement;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref configElementTmp1);

            // Same zero fallback as the AVS path, and it is needed for the same reason before
            // ParseDefaultDependencies runs.
            if (configElement._defaultValue == null)
            {
                // HACK: default value is null, ideally it should not happen. It is happening when there is data
                // overflow of <= sizeof(UInt16). So in such a case, we put a <0x00> as default value
                Byte[] defaultData = new Byte[2];
                configElement._defaultValue = new DefaultData(false, defaultData);
            }
            // Each LINK_TO with a name registers that name with its "times" text, which defaults
            // to "1". Entries without a name are ignored.
            var linkToDataCollection = configElementNode.Elements("LINK_TO");
            if (linkToDataCollection != null)
            {
                foreach (XElement linkToEle in linkToDataCollection)
                {
                    var nameAttribute = linkToEle.Attribute("name");
                    var repetitions = linkToEle.Attribute("times");
                    if (nameAttribute != null)
                    {
                        string nameOfLinkedItem = nameAttribute.Value;
                        string repString = "1";
                        if (repetitions != null)
                        {
                            repString = repetitions.Value;
                        }
                        configElement.AddLinkedToElementNames(nameOfLinkedItem, repString);
                    }
                }
            }
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            // DEFAULTS and LINK_TO are consumed above, so only the other children are kept.
            foreach (XElement node in configElementNode.Elements())
            {
                if (node != defaultsEle && (!node.Name.LocalName.Equals("LINK_TO")))
                {
                    configElement._children.Add(node);
                }
            }
            return configElement;
        }

        /// <summary>
        /// Copies the range, the value, a cloned default and a fresh display-type list.
        /// ControlSubStructArr is assigned from this element, and the base helper then copies the
        /// common attributes.
        /// </summary>
        public override IBaseElement Clone()
        {
            UInt16ConfigElement newElement = new UInt16ConfigElement();
            newElement._min = this._min;
            newElement._max = this._max;
            newElement._value = this._value;
            newElement.ControlSubStructArr = this.ControlSubStructArr;
            newElement._defaultValue = _defaultValue.Clone();
            newElement._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);

            CopyCommonAttributes(newElement);

            return newElement;
        }

        /// <summary>
        /// For each child of DEFAULTS, a "default" attribute becomes a two-byte scalar default and
        /// an "arrayDefault" becomes hex-decoded bytes flagged as an array. A child with neither
        /// attribute is skipped. A null DEFAULTS element does nothing.
        /// </summary>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref UInt16ConfigElement configElement)
        {
            try
            {
                if (null != defaultsEle)
                {
                    // fetch module default bytes for comparison. This will avoid storage of redundant data
                    Byte[] dataDefault;
                    // The return value is ignored; dataDefault may stay null, and the comparisons
                    // below check for that.
                    configElement._defaultValue.GetDefaultDataBytes(null, out dataDefault);

                    foreach (XElement defineChild in defaultsEle.Elements())
                    {
                        // Parse default attribute - default="xxx"
                        XAttribute uaListDefault = defineChild.Attribute("default");
                        if (null != uaListDefault)
                        {
                            // The bytes use the same BitConverter layout as the module default, so
                            // SequenceEqual can detect a repeat of it.
                            Byte[] djustDefaultBytes = BitConverter.GetBytes(uaListDefault.Value.ConvertStringToUI16());

                            // compare with module default, This will avoid storage of redundant data
                            if (dataDefault != null && djustDefaultBytes != null
                                && djustDefaultBytes.SequenceEqual(dataDefault))
                            {
                                continue;
                            }

                            DefaultDataDependencies _dependency = new DefaultDataDependencies(defineChild);
                            configElement._defaultValue.SetDefaultData(_dependency, false, djustDefaultBytes);
                        }
                        else
                        {
                            // Parse default attribute for arrays - arrayDefault="xxx"
                            XAttribute arrayDefaultAtr = defineChild.Attribute("arrayDefault");
                            if (null != arrayDefaultAtr)
                            {
                                // Comments are removed from the attribute text before hex
                                // decoding.
                                string arrayDefaultAtrValue = AvsFileParser.ClearCommentsInDescription(arrayDefaultAtr.Value);
                                Byte[] djustDefaultBytes = arrayDefaultAtrValue.ConvertHexStringToBytes();

                                // compare with module default, This will avoid storage of redundant data
                                if (dataDefault != null && djustDefaultBytes != null
                                    && djustDefaultBytes.SequenceEqual(dataDefault))
                                {
                                    continue;
                                }

                                DefaultDataDependencies _dependency = new DefaultDataDependencies(defineChild);
                                configElement._defaultValue.SetDefaultData(_dependency, true, djustDefaultBytes);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure inside DEFAULTS is rethrown with the whole DEFAULTS element text,
                // hiding the original exception type.
                throw new Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }
    }
}

/*
 * Represents a signed 64-bit configuration parameter with an inclusive min/max range, a current
 * value, and a default that may vary by dependency. Instances come only from ParseFromAvsXml,
 * ParseFromQwspXml or Clone, because the constructor is private. The parsers fill in the range,
 * the default, the dependent defaults and the kept child nodes. Callers then read or change the
 * value through string, double or dB setters, with the Q-format text in _qFormatValue, when set,
 * scaling between the stored integer and a real number or dB level. GenerateXml and
 * GeneratePayload turn the state back into XML attributes and an 8-byte buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// Used for creating int 64 params
    /// </summary>
    internal class Int64ConfigElement : ConfigElement
    {
        /************************************************* Private Members **************************************************/
        private long _min;
        /// <summary>
        /// Range limits are inclusive; the setters keep _min &lt;= _max, but the XML parsers assign
        /// them directly without that check.
        /// </summary>
        private long _max;
        /// <summary>
        /// Can hold a number outside the range, because the setters store first and report the
        /// range check only through their return value.
        /// </summary>
        private long _value;
        /// <summary>
        /// Filled once by the constructor and copied into a new list by Clone.
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;
        /************************************************* Public Members **************************************************/
        public long Min
        {
            get { return _min; }
        }
        public long Max
        {
            get { return _max; }
        }
        public long Value
        {
            get { return _value; }
        }
        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }
        /// <summary>
        /// Text is 0x plus 16 upper-case hex digits of the two's-complement bits, so -1 prints as
        /// 0xFFFFFFFFFFFFFFFF and 255 as 0x00000000000000FF.
        /// </summary>
        public override string GetMinValue() { return "0x" + _min.ToString("X16"); }
        public override string GetMaxValue() { return "0x" + _max.ToString("X16"); }
        public override string GetValue() { return "0x" + _value.ToString("X16"); }

        /// <summary>
        /// Converts the raw integer to a real number by scaling by 2^-n. Empty Q text returns the
        /// value unchanged. Text "n" (0 to 63) means Qn, so 384 with "8" gives 1.5. Text "m.n"
        /// means Qm.n with m+n at most 63 and only n applied, so 8192 with "3.12" gives 2.0.
        /// Unparsable or out-of-limit text returns false with 0.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }
            int value;
            //value is N for Qn format
            if (_qFormatValue.Contains('.') == false)
            {
                if (int.TryParse(_qFormatValue, out value) == false || value > 63 || value < 0)
                {
                    qFormattedValue = 0;
                    return false;
                }
                qFormattedValue = _value*Math.Pow(2.0, -1*value);
                return true;
            }
            int m, n;
            string[] items = _qFormatValue.Split('.');
            if (items.Length != 2 || int.TryParse(items[0], out m) == false ||
                int.TryParse(items[1], out n) == false || (m + n) > 63)
            {
                qFormattedValue = 0;
                return false;
            }
            qFormattedValue = _value*Math.Pow(2, -1*n);
            return true;
        }

        /// <summary>
        /// Inverse of GetQFormattedValue: dividing by 2^-n multiplies by 2^n, so 1.5 with "8" gives
        /// 384.0. The same Q text limits apply, and the result is returned as a double without
        /// rounding.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }
            int n;
            //value is N for Qn format
            if (_qFormatValue.Contains('.') == false)
            {
                if (int.TryParse(_qFormatValue, out n) == false || n > 63 || n < 0)
                {
                    value = 0;
                    return false;
                }
                value = input/Math.Pow(2.0, -1*n);
                return true;
            }
            int m;
            string[] items = _qFormatValue.Split('.');
            if (items.Length != 2 || int.TryParse(items[0], out m) == false ||
                int.TryParse(items[1], out n) == false || (m + n) > 63)
            {
                value = 0;
                return false;
            }
            value = input/Math.Pow(2, -1*n);
            return true;
        }

        /// <summary>
        /// Returns DefaultValue
        /// </summary>
        /// <returns></returns>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] defaultValueBytes = null;
            // The dependency selects which default applies; when no default bytes are found, the
            // text 0x0 is returned.
            if (_defaultValue.GetDefaultDataBytes(dependency, out defaultValueBytes))
            {
                if (_defaultValue.HasDefaultDataForArray(dependency))
                {
                    // Array-style defaults are returned as hex byte text rather than as a number.
                    string str = ConverterUtils.ConvertBytesToHexString(defaultValueBytes);
                    return str;
                }
                else
                {
                    // Scalar defaults are read from the first 8 bytes in machine byte order and
                    // printed in decimal, unlike the hex form of GetValue.
                    long defaultVal = BitConverter.ToInt64(defaultValueBytes, 0);
                    return defaultVal.ToString();
                }
            }
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool ret = false;
            doubleValue = 0.0;
            try
            {
                if (valueStr.StartsWith("0x", true, null))
                    doubleValue = Int64.Parse(valueStr.Substring(2), NumberStyles.HexNumber);
                else
                    doubleValue = Convert.ToDouble(valueStr);

                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Get db value corresponding to the element
        /// </summary>
        /// <returns></returns>
        public override double GetDbValue()
        {
            // Without Q text, the raw value is returned as a plain number.
            if (String.IsNullOrEmpty(_qFormatValue))
                return Convert.ToDouble(_value);
            else
            {
                if (_qFormatValue.Contains('.') == false)
                {
                    double doubleValue = Convert.ToDouble(_value);
                    // The Q text is read as a number and rounded, so "10" gives an exponent of 10.
                    int value = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // Level in dB relative to 2^q, rounded to 2 decimals: 2048 with Q "10" gives
                    // 20*log10(2) = 6.02, and a value equal to 2^q gives 0.
                    return Math.Round(20.0*Math.Log10(doubleValue/Math.Pow(2.0, value)), 2);
                }

            }
            // Q text in the m.n form has no dB conversion and falls through to 0.0.
            return 0.0;
        }

        /// <summary>
        /// Set the minimum value of the element
        /// </summary>
        /// <param name="minValueStr">New min value string</param>
        /// <returns></returns>
        public override bool SetMinValue(string minValueStr)
        {
            // Accepts the new minimum only when it does not exceed the current maximum; a
            // conversion failure is caught, leaves _min unchanged and returns false.
            bool ret = false;
            try
            {
                long minValue = ConverterUtils.ConvertIDStrToInt64(minValueStr);
                if (minValue <= _max)
                {
                    _min = minValue;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the maximum value of the element
        /// </summary>
        /// <param name="maxValueStr">New max value string</param>
        /// <returns></returns>
        public override bool SetMaxValue(string maxValueStr)
        {
            // Accepts the new maximum only when it is not below the current minimum; a conversion
            // failure leaves _max unchanged.
            bool ret = false;
            try
            {
                long maxValue = ConverterUtils.ConvertIDStrToInt64(maxValueStr);
                if (_min <= maxValue)
                {
                    _max = maxValue;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the min-max value of the element
        /// </summary>
        /// <param name="minValueStr">New min value string</param>
        /// <param name="maxValueStr">New max value string</param>
        /// <returns></returns>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            // Both limits are checked against each other instead of against the stored ones, so a
            // range that does not overlap the old one can be set. With 0..10 stored,
            // SetMinValue("20") fails but SetMinMaxValue("20", "30") succeeds. Neither limit
            // changes when either string fails to convert.
            bool ret = false;
            try
            {
                long minValue = ConverterUtils.ConvertIDStrToInt64(minValueStr);
                long maxValue = ConverterUtils.ConvertIDStrToInt64(maxValueStr);
                if (minValue <= maxValue)
                {
                    _min = minValue;
                    _max = maxValue;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the value of the element
        /// </summary>
        /// <param name="doubleValue">New value</param>
        /// <returns></returns>
        public override bool SetValue(double doubleValue)
        {
            bool ret = false;
            try
            {
                // Convert.ToInt64 rounds to the nearest integer with ties to even, so 2.5 becomes
                // 2 and 3.5 becomes 4. NaN or a number beyond the long range throws, is caught,
                // and leaves _value unchanged.
                long longValue = Convert.ToInt64(doubleValue);
                // Stored before the range test, so an out-of-range number is kept and only the
                // false return reports it.
                _value = longValue;

                if (longValue >= Min && longValue <= Max)
                    ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the value of the element without appending linked to value
        /// </summary>
        /// <param name="doubleValue">New value</param>
        /// <returns></returns>
        public override bool SetValueOnly(double doubleValue)
        {
            // Same rounding and storing as SetValue(double); linked elements are not updated here,
            // unlike SetValue(string).
            bool ret = false;
            try
            {
                long longValue = Convert.ToInt64(doubleValue);
                _value = longValue;

                if (longValue >= Min && longValue <= Max)
                    ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the value of the element
        /// </summary>
        /// <param name="doubleValueStr">New value</param>
        /// <returns></returns>
        public override bool SetDbValue(string doubleValueStr)
        {
            bool ret = false;
            try
            {
                // The dB text is parsed with the current culture; unparsable text is caught and
                // returns false.
                double doubleValue = Convert.ToDouble(doubleValueStr);
                // With no Q text, the number is taken as the raw value itself.
                if (String.IsNullOrEmpty(_qFormatValue))
                    _value = Convert.ToInt64(doubleValue);
                else
                {
                    if (_qFormatValue.Contains('.'))
                    {
                        // Q text in the m.n form has no dB conversion, so the value is left
                        // unchanged and false is returned.
                        return false;
                    }
                    int value = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // Inverse of GetDbValue, computing 10^(dB/20) * 2^q: "6.02" with Q "10" gives
                    // about 1.99986*1024 = 2047.86, rounded to 2048. No range check is made, so
                    // true is returned even outside min..max.
                    _value = Convert.ToInt64(Math.Pow(10.0, doubleValue/20.0)*Math.Pow(2, value));
                }

                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Set the value of the element
        /// </summary>
        /// <param name="valueStr">New value</param>
        /// <returns></returns>
        public override bool SetValue(string valueStr)
        {
            bool ret = false;
            try
            {
                long longValue = ConverterUtils.ConvertIDStrToInt64(valueStr);
                // Stored before the range test, as in SetValue(double).
                _value = longValue;

                if (longValue >= Min && longValue <= Max)
                {
                    ret = true;
                    // Only an in-range value updates linked elements, each of which is asked to
                    // recompute its formula. The first failure returns false at once, so later
                    // linked elements are not updated while _value keeps the new number.
                    if (LinkedToElementsForFormulaOrDependent != null && LinkedToElementsForFormulaOrDependent.Count > 0)
                    {
                        //ELement would be validated while Updating linked element value so :
                        foreach (IConfigElement linkedElement in LinkedToElementsForFormulaOrDependent)
                        {
                            if (linkedElement.UpdateLinkedEleFormulaValue() == false)
                                return false;
                        }
                    }

                }

            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Check if Value of the element equals the given value in string
        /// </summary>
        /// <param name="otherValueStr">String to be compared</param>
        /// <returns></returns>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool ret = false;
            try // conversion of the values to numeric value may not be generic. ((for example string))
            {
                // Both sides are compared as longs after conversion, so texts that convert to the
                // same number are equal; text that cannot be converted gives false.
                long otherValue = ConverterUtils.ConvertIDStrToInt64(otherValueStr);
                ret = (otherValue == _value);
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// Check if the two given value strings hold the same value
        /// </summary>
        /// <param name="string1">First string to be compared</param>
        /// <param name="string2">Second string to be compared</param>
        /// <returns></returns>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool ret = false;
            try
            {
                // Neither string is compared with the element's own value; a conversion failure of
                // either one returns false.
                long otherValue = ConverterUtils.ConvertIDStrToInt64(string1);
                long value = ConverterUtils.ConvertIDStrToInt64(string2);
                ret = (otherValue == value);
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// Check if current Value of the element is within min-max bounds
        /// </summary>
        /// <returns></returns>
        public override bool IsValidValue()
        {
            // Both bounds are inclusive, so a value equal to _min or _max is valid.
            if (_value < _min)
                return false;
            if (_value > _max)
                return false;

            return true;
        }

        /// <summary>
        /// Check if given value is within min-max bounds
        /// </summary>
        /// <returns></returns>
        public override bool IsValidValue(string valueStr)
        {
            bool ret = false;
            try
            {
                // Text that cannot be converted is treated as invalid.
                long value = ConverterUtils.ConvertIDStrToInt64(valueStr);
                if (value < _min)
                    return false;
                if (value > _max)
                    return false;

                return true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Check if given value is within given min-max bounds
        /// </summary>
        /// <returns></returns>
        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool ret = false;
            try
            {
                // Uses only the given bounds, not the stored ones, and does not require min <=
                // max; with min above max, every value fails one of the two tests.
                long minValue = ConverterUtils.ConvertIDStrToInt64(minValueStr);
                long maxValue = ConverterUtils.ConvertIDStrToInt64(maxValueStr);
                long value = ConverterUtils.ConvertIDStrToInt64(valueStr);
                if (value < minValue)
                    return false;
                if (value > maxValue)
                    return false;

                return true;
            }
            catch
            {
            }
            return ret;
        }

        public override bool GeneratePayload(out byte[] payload)
        {
            // GetBytes on a long gives 8 bytes in machine byte order; on a little-endian machine,
            // a value of 1 gives 01 00 00 00 00 00 00 00.
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        public override bool GenerateXml(out XElement node)
        {
            // Base attributes come first; type, range and default are added only when the base
            // step succeeds.
            if (base.GenerateXml(out node))
            {
                //type attribute
                XAttribute typeAttr = new XAttribute("type", "int64");
                node.Add(typeAttr);

                //min attribute
                XAttribute minAttr = new XAttribute("min", _min);
                node.Add(minAttr);

                //max attribute
                XAttribute maxAttr = new XAttribute("max", _max);
                node.Add(maxAttr);

                //value attribute
                XAttribute defaultValueAttr = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defaultValueAttr);

                if (String.IsNullOrEmpty(_defaultValue.DependencyXmlStr) == false)
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                return true;
            }
            return false;
        }

        public override bool Equals(IBaseElement other)
        {
            // Only the concrete type and the min/max range are compared, so two elements with
            // equal ranges but different values or defaults are equal.
            if (other is Int64ConfigElement)
            {
                Int64ConfigElement otherInt64ConfigElement = other as Int64ConfigElement;
                if (Min != otherInt64ConfigElement.Min)
                    return false;
                if (Max != otherInt64ConfigElement.Max)
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Private default constructor
        /// </summary>
        private Int64ConfigElement()
            : base(ELEMENT_TYPE.INT64)
        {
            // Every instance starts with the same display types; Clone copies this list into a new
            // one, so changes to one element's list do not reach another.
            _validDisplayTypes = new List<DISPLAY_TYPE>()
                                     {
                                         DISPLAY_TYPE.CHECKBOX, DISPLAY_TYPE.DB_TEXTBOX, DISPLAY_TYPE.DROPDOWN,
                                         DISPLAY_TYPE.SLIDER, DISPLAY_TYPE.TEXTBOX, DISPLAY_TYPE.FORMULA
                                     };
        }

        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            // A non-SAME result from the base comparison is returned as is. Only after it passes
            // are the type and then the range compared, with any range difference giving
            // ELEMENT_MIN_MAX.
            DIFF_CODE result = base.CompareTo(otherBase);
            if (result == DIFF_CODE.SAME)
            {

                //because already base class has checked for 'other' nullity we can safely exclude them now.
                if (!(otherBase is Int64ConfigElement))
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

                Int64ConfigElement _otherInt64Element = otherBase as Int64ConfigElement;
                if (Min != _otherInt64Element.Min ||
                    Max != _otherInt64Element.Max)
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                else
                    return DIFF_CODE.SAME;
            }
            else
                return result;
        }
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            // Unlike CompareTo, the range is not compared; only the concrete type must match.
            DIFF_CODE result = base.CompareElementType(otherBase);
            if (result == DIFF_CODE.SAME)
            {

                //because already base class has checked for 'other' nullity we can safely exclude them now.
                if (!(otherBase is Int64ConfigElement))
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                return result;
            }
            return result;
        }
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            // The base copy runs before the type test, so for a different element type the base
            // state is already copied when ELEMENT_INTERFACE_TYPE is returned.
            DIFF_CODE result = base.CopyFrom(otherBase);
            if (!(otherBase is Int64ConfigElement))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            else
            {
                Int64ConfigElement _otherInt64Element = otherBase as Int64ConfigElement;
                // The range goes through SetMinMaxValue as decimal text, so it is rejected if min
                // > max; the current value is not copied.
                if (SetMinMaxValue(_otherInt64Element.Min.ToString(), _otherInt64Element.Max.ToString()))
                    return result;
                else
                    return DIFF_CODE.ELEMENT_MIN_MAX;

            }
        }
        /// <summary>
        /// Parses xml node and retrieves element
        /// </summary>
        /// <param name="configElementNode">XML Node for element</param>
        /// <returns>ConfigElement</returns>
        public static Int64ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            Int64ConfigElement element = new Int64ConfigElement();
            // Attributes are handled in document order; min and max are set directly without
            // checking that min <= max.
            foreach (XAttribute attr in configElementNode.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "min":
                        element._min = ConverterUtils.ConvertIDStrToInt64(attr.Value);
                        break;
                    case "max":
                        element._max = ConverterUtils.ConvertIDStrToInt64(attr.Value);
                        break;
                    case "default":
                        try
                        {
                            // A default that fails to convert is rethrown with the whole node text
                            // in the message.
                            byte[] payload = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToInt64(attr.Value));
                            element._defaultValue = new DefaultData(false, payload);
                        }
                        catch (Exception)
                        {
                            throw new Exception(
                                "Default value for following node is invalid:" + Environment.NewLine +
                                configElementNode);
                        }
                        break;
                    default:
                        ConfigElement attrElement = element;
                        // Any other attribute goes to the shared AVS attribute parser through a
                        // base-typed reference to the same object.
                        ConfigElement.ParseCommonAvsAttribute(attr, ref attrElement);
                        break;


                }
            }

            ConfigElement childElement = element;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref childElement);

            // BITFIELD children build the default by merging each field's default under its
            // bitMask into a running value that starts at 0x0.
            IEnumerable<XElement> bitFieldNodes = configElementNode.Elements("BITFIELD");
            if (bitFieldNodes != null && bitFieldNodes.Count() > 0)
            {
                try
                {
                    string defaultValue = "0x0";
                    bool bitFieldParsed = true;
                    foreach (XElement singleBitFieldElement in bitFieldNodes)
                    {
                        string bitMask = "", defaultBitValue = "";
                        if (singleBitFieldElement.Attribute("bitMask") != null &&
                            singleBitFieldElement.Attribute("default") != null)
                        {
                            bitMask = singleBitFieldElement.Attribute("bitMask").Value;
                            defaultBitValue = singleBitFieldElement.Attribute("default").Value;
                            defaultValue = (ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.INT64, defaultValue,
                                                                                         bitMask, defaultBitValue));
                        }
                        else
                        {
                            // One field lacking bitMask or default abandons the bitfield default
                            // and leaves any default attribute in place.
                            bitFieldParsed = false;
                            break;
                        }
                    }
                    if (bitFieldParsed)
                    {
                        long defaultValueInInt64 = ConverterUtils.ConvertIDStrToInt64(defaultValue);
                        // A complete bitfield default replaces the default attribute.
                        element._defaultValue = new DefaultData(false, BitConverter.GetBytes(defaultValueInInt64));
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Cannot parse default values from bitfield. " + e.Message +
                                        Environment.NewLine + configElementNode);
                }
            }

            // With no default from the attribute or the bitfields, an 8-byte zero default is used,
            // so the dependency parsing below has a base default to compare against.
            if (element._defaultValue == null)
            {
                byte[] payload = new byte[8];
                element._defaultValue = new DefaultData(false, payload);
            }
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            // Must run after the base default is set, because dependent defaults equal to it are
            // skipped.
            ParseDefaultDependencies(defaultsEle, ref element);
            // Every other child, BITFIELD nodes included, is kept in _children.
            foreach (XElement childNode in configElementNode.Elements())
            {
                //Ignore defaults node
                if (childNode != defaultsEle)
                    element._children.Add(childNode);
            }

            return element;
        }

        /// <summary>
        /// Parses xml node and retrieves element
        /// </summary>
        /// <param name="configElementNode">XML Node for element</param>
        /// <returns>ConfigElement</returns>
        public static Int64ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            Int64ConfigElement element = new Int64ConfigElement();
            foreach (XAttribute attr in configElementNode.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "min":
                        string minValue = configElementNode.Attribute("min").Value;
                        // Text containing 0x or 0X anywhere loses its first two characters, and
                        // the rest is parsed as hex, so 0x7F gives 127. Other text is parsed as a
                        // decimal long with the current culture. Failures here are not caught and
                        // reach the caller.
                        if (minValue.Contains("0x") || minValue.Contains("0X"))
                        {
                            minValue = minValue.Substring(2);
                            element._min = long.Parse(minValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            element._min = long.Parse(minValue);
                        }
                        break;
                    case "max":
                        // Same hex-or-decimal handling as min, with failures also reaching the
                        // caller.
                        string maxValue = configElementNode.Attribute("max").Value;
                        if (maxValue.Contains("0x") || maxValue.Contains("0X"))
                        {
                            maxValue = maxValue.Substring(2);
                            element._max = long.Parse(maxValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            element._max = long.Parse(maxValue);
                        }
                        break;
                    case "default":
                        try
                        {
                            byte[] payload = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToInt64(attr.Value));
                            element._defaultValue = new DefaultData(false, payload);
                        }
                        catch (Exception)
                        {
                            throw new Exception(
                                "Default value for following node is invalid:" + Environment.NewLine +
                                configElementNode);
                        }
                        break;
                    default:
                        ConfigElement attrElement = element;
                        // Other attributes go to the QWSP attribute parser rather than the AVS
                        // one.
                        ConfigElement.ParseCommonQWSPAttribute(attr, ref attrElement);
                        break;
                }
            }

            ConfigElement childElement = element;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref childElement);

            #region Default Value
            // This path reads no BITFIELD defaults; without a default attribute, the default is 8
            // zero bytes.
            if (element._defaultValue == null)
            {
                byte[] payload = new byte[8];
                element._defaultValue = new DefaultData(false, payload);
            }
            #endregion

            #region LINK_TOs
            // Each LINK_TO with a name registers a link, with times defaulting to 1 when absent;
            // nameless LINK_TO nodes are skipped.
            IEnumerable<XElement> linkToNodes = configElementNode.Elements("LINK_TO");
            if (linkToNodes != null)
            {
                foreach (XElement linkToNode in linkToNodes)
                {
                    XAttribute linkToAttNameAtt = linkToNode.Attribute("name");
                    XAttribute linkToAttTimesAtt = linkToNode.Attribute("times");
                    if (linkToAttNameAtt != null)
                    {
                        string name = linkToAttNameAtt.Value;
                        string times = "1";
                        if (linkToAttTimesAtt != null)
                            times = linkToAttTimesAtt.Value;
                        element.AddLinkedToElementNames(name, times);
                    }
                }
            }
            #endregion

            #region Defaults
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref element);
            // LINK_TO and DEFAULTS nodes are left out of _children because they are consumed
            // above.
            foreach (XElement childNode in configElementNode.Elements())
            {
                //Ignore defaults node
                if (childNode != defaultsEle && !childNode.Name.LocalName.Equals("LINK_TO"))
                    element._children.Add(childNode);
            }
            #endregion

            return element;
        }

        /// <summary>
        /// Clones the current 64 bit Element and returns the cloned instance 
        /// </summary>
        /// <returns>Cloned IConfigElement</returns>
        public override IBaseElement Clone()
        {
            // Range, value and control substructure are copied into a fresh instance. The default
            // data goes through its own Clone, and the display types go into a new list before the
            // shared base attributes are copied.
            Int64ConfigElement cloneElement = new Int64ConfigElement();
            cloneElement._min = _min;
            cloneElement._max = _max;
            cloneElement._value = _value;
            cloneElement.ControlSubStructArr = ControlSubStructArr;
            cloneElement._defaultValue = _defaultValue.Clone();
            cloneElement._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);
            CopyCommonAttributes(cloneElement);
            return cloneElement;
        }

        /// <summary>
        /// Parse default values from defaults node
        /// </summary>
        /// <param name="defaultsEle"></param>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref Int64ConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] valueBytes;
                    // The base default bytes, read with no dependency, are the reference for
                    // skipping redundant entries.
                    configElement._defaultValue.GetDefaultDataBytes(null, out valueBytes);

                    foreach (XElement defaultEle in defaultsEle.Elements())
                    {
                        // A default attribute is a scalar stored as 8 bytes; an entry equal to the
                        // base default adds nothing.
                        XAttribute valueAtt = defaultEle.Attribute("default");
                        if (valueAtt != null)
                        {

                            byte[] value = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToInt64(valueAtt.Value));
                            if (valueBytes == null || value == null || !valueBytes.SequenceEqual(value))
                            {
                                DefaultDataDependencies defaultsEleDependency = new DefaultDataDependencies(defaultEle);
                                configElement._defaultValue.SetDefaultData(defaultsEleDependency, false, value);
                            }
                        }
                        else
                        {
                            // Without default, an arrayDefault attribute is read as hex text after
                            // description comments are removed and is stored flagged as array
                            // data. Children with neither attribute are ignored.
                            valueAtt = defaultEle.Attribute("arrayDefault");
                            if (valueAtt != null)
                            {
                                string validHexString = AvsFileParser.ClearCommentsInDescription(valueAtt.Value);
                                byte[] value = ConverterUtils.ConvertHexStringToBytes(validHexString);
                                if (valueBytes == null || value == null || !valueBytes.SequenceEqual(value))
                                {
                                    DefaultDataDependencies defaultsEleDependency = new DefaultDataDependencies(defaultEle);
                                    configElement._defaultValue.SetDefaultData(defaultsEleDependency, true, value);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is rethrown with the DEFAULTS node text, and the message of the
                // first exception is not carried over.
                throw new Exception("Default value for following node is invalid:" + Environment.NewLine +
                              defaultsEle);
            }
        }
    }
}

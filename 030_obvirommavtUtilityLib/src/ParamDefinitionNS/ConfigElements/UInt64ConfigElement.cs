/*
 * Represents one 64-bit unsigned configuration parameter: a current value, an inclusive min/max
 * range and a default kept in DefaultData. It converts between text, double, Q-format and decibel
 * forms, and writes itself out as XML or as an 8-byte payload. The constructor is private, so
 * instances come only from ParseFromAvsXml, ParseFromQwspXml or Clone. Each parser reads
 * attributes first, then common child nodes, then supplies an all-zero default if none was set,
 * and finally layers per-dependency defaults from the DEFAULTS child. The string setters and
 * validators all share _min, _max and _value, and they report bad input by returning false rather
 * than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Parsers;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// Concrete ConfigElement for ELEMENT_TYPE.UINT64. The inherited _qFormatValue string decides
    /// how the raw integer maps to a real number in the Q-format and decibel methods.
    /// </summary>
    internal class UInt64ConfigElement : ConfigElement
    {
        /// <summary>
        /// The inclusive range and the current raw value. SetMinValue, SetMaxValue and
        /// SetMinMaxValue keep min &lt;= max. The parsers assign _min and _max directly without
        /// that check.
        /// </summary>
        private ulong _min, _max, _value;
        /// <summary>
        /// Built in the constructor. Clone copies it into a new list, so later edits to a clone's
        /// list do not affect the source.
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        public ulong Min
        {
            get { return _min; }
        }

        public ulong Max
        {
            get { return _max; }
        }

        public ulong Value
        {
            get { return _value; }
        }

        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }

        /// <summary>
        /// Converts the raw value to a real number using the Q-format string. An empty format
        /// returns the plain value. A bare count n is taken as the number of fractional bits. An
        /// "i.f" form uses f as the fractional bits, provided i + f &lt;= 64. Any other string
        /// yields 0 and false.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            if (string.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }
            // q format can be .8 or 16.16 form, but not be
            // -2.8 or 4.-5
            if (!_qFormatValue.Contains('.'))
            {
                // Bare form: the format must parse as an int from 0 to 64, otherwise the
                // conversion fails.
                int intValue;
                if (!(int.TryParse(_qFormatValue, out intValue)) ||
                    intValue < 0 || intValue > 64)
                {
                    qFormattedValue = 0;
                    return false;
                }

                // Divides by 2^n. Example: _value 512 with format "8" gives 512 * 2^-8 = 2.0.
                qFormattedValue = _value * Math.Pow(2, -1 * intValue);
                return true;
            }
            // Dotted form: both halves must parse as ints, and their sum must fit in 64 bits. Only
            // the fractional half affects the result.
            int integer, fractional;
            string[] subStrs = _qFormatValue.Split(new char[] { '.' });
            if (subStrs.Length == 2 &&
                int.TryParse(subStrs[0], out integer) &&
                int.TryParse(subStrs[1], out fractional) &&
                integer + fractional <= 64)
            {
                // Example: format "16.16" with _value 98304 gives 98304 / 65536 = 1.5.
                qFormattedValue = _value * Math.Pow(2, -1 * fractional);
                return true;
            }
            qFormattedValue = 0;
            return false;
        }

        /// <summary>
        /// Inverse of GetQFormattedValue. It turns a real number into the raw scaled value,
        /// applying the same format parsing and the same failure cases. An empty format passes the
        /// input through unchanged.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (string.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }
            // q format can be .8 or 16.16 form, but not be
            // -2.8 or 4.-5
            if (!_qFormatValue.Contains('.'))
            {
                int intValue;
                if (!(int.TryParse(_qFormatValue, out intValue)) ||
                    intValue < 0 || intValue > 64)
                {
                    value = 0;
                    return false;
                }

                // Dividing by 2^-n multiplies by 2^n. Example: input 1.5 with format "8" gives
                // 384.
                value = input / Math.Pow(2, -1 * intValue);
                return true;
            }
            int integer, fractional;
            string[] subStrs = _qFormatValue.Split(new char[] { '.' });
            if (subStrs.Length == 2 &&
                int.TryParse(subStrs[0], out integer) &&
                int.TryParse(subStrs[1], out fractional) &&
                integer + fractional <= 64)
            {
                // Example: input 1.5 with format "16.16" gives 1.5 * 65536 = 98304.
                value = input / Math.Pow(2, -1 * fractional);
                return true;
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// The min, max and value getters return a "0x" prefix followed by 16 upper-case hex
        /// digits. Example: 255 becomes "0x00000000000000FF".
        /// </summary>
        public override string GetMinValue()
        {
            return "0x" + _min.ToString("X16");
        }

        public override string GetMaxValue()
        {
            return "0x" + _max.ToString("X16");
        }

        public override string GetValue()
        {
            return "0x" + _value.ToString("X16");
        }

        /// <summary>
        /// Returns the default for the given dependency as text. A scalar default is printed in
        /// decimal. An array default is printed as a hex string from ConverterUtils. If no default
        /// data exists for the dependency, the result is "0x0".
        /// </summary>
        public override string GetDefaultValueStr(DefaultDataNS.DefaultDataDependencies dependency)
        {
            byte[] defaultValues = null;
            if (_defaultValue.GetDefaultDataBytes(dependency, out defaultValues))
            {
                if (!_defaultValue.HasDefaultDataForArray(dependency))
                {
                    // Reads the first 8 bytes in platform byte order. The parsers build these
                    // bytes with BitConverter.GetBytes in the same order, so the value comes back
                    // unchanged.
                    ulong uintValue = BitConverter.ToUInt64(defaultValues, 0);
                    return uintValue.ToString();
                }
                else
                {
                    string result = ConverterUtils.ConvertBytesToHexString(defaultValues);
                    return result;
                }
            }
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool ret = false;
            doubleValue = 0;
            try
            {
                if (valueStr.StartsWith("0x", true, null))
                {
                    // Example: "0x1F" strips the prefix and parses "1F" as hex, giving 31.
                    doubleValue =
                        ulong.Parse(valueStr.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }
                ret = true;
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Expresses the raw value in decibels relative to 2^q. With no Q-format it returns the
        /// plain value. With a bare q it returns 20*log10(value / 2^q) rounded to 2 places.
        /// </summary>
        public override double GetDbValue()
        {
            if (string.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }
            // q format can be .8 or 16.16 form, but not be
            // -2.8 or 4.-5
            if (!_qFormatValue.Contains('.'))
            {
                double doubleValue = Convert.ToDouble(_value);
                // The format is read as a double and rounded to an int. Unlike GetQFormattedValue,
                // there is no 0–64 range check here.
                int qvalue = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                // Example: _value 512 with format "8" gives 20*log10(512/256) = 6.02.
                return Math.Round(20 * Math.Log10(doubleValue / (Math.Pow(2, qvalue))), 2);
            }

            // A dotted "i.f" format has no decibel mapping here, so the result is 0.
            return 0;
        }

        /// <summary>
        /// Accepts the new minimum only if it does not exceed the current maximum. When raising
        /// both bounds, set the maximum first or use SetMinMaxValue, otherwise this call returns
        /// false and leaves _min unchanged.
        /// </summary>
        public override bool SetMinValue(string minValueStr)
        {
            bool ret = false;
            try
            {
                ulong min = ConverterUtils.ConvertIDStrToUInt64(minValueStr);
                if (min <= _max)
                {
                    _min = min;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Mirror of SetMinValue: the new maximum must not be below the current minimum.
        /// </summary>
        public override bool SetMaxValue(string maxValueStr)
        {
            bool ret = false;
            try
            {
                ulong max = ConverterUtils.ConvertIDStrToUInt64(maxValueStr);
                if (_min <= max)
                {
                    _max = max;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Validates the pair against each other rather than against the stored bounds, so it can
        /// move the whole range in one step. If either string fails to convert, neither field
        /// changes.
        /// </summary>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            bool ret = false;
            try
            {
                ulong min = ConverterUtils.ConvertIDStrToUInt64(minValueStr);
                ulong max = ConverterUtils.ConvertIDStrToUInt64(maxValueStr);
                if (min <= max)
                {
                    _min = min;
                    _max = max;
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Inverse of GetDbValue. It stores the raw value that produces the given decibel figure. A
        /// dotted Q-format is rejected. The stored value is not range-checked, and this setter does
        /// not update linked elements.
        /// </summary>
        public override bool SetDbValue(string doubleValueStr)
        {
            bool ret = false;
            try
            {
                double doubleValue = Convert.ToDouble(doubleValueStr);
                if (string.IsNullOrEmpty(_qFormatValue))
                {
                    // Convert.ToUInt64 rounds to the nearest integer. A negative input that rounds
                    // below zero throws, which is caught and returns false.
                    _value = Convert.ToUInt64(doubleValue);
                    ret = true;
                }
                else
                {
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int qvalue = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // Example: "6.02" with format "8" gives 10^(6.02/20) * 256, about 511.96,
                    // which rounds to 512.
                    _value = Convert.ToUInt64(Math.Pow(10, doubleValue / 20) * Math.Pow(2, qvalue));
                    ret = true;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Stores the rounded value even when it is outside [Min, Max]. The return value only
        /// reports whether it is in range. Linked elements are not updated.
        /// </summary>
        public override bool SetValue(double doubleValue)
        {
            bool ret = false;
            try
            {
                // A negative or too-large double makes Convert.ToUInt64 throw, so _value is left
                // as it was and the method returns false.
                ulong llValue = Convert.ToUInt64(doubleValue);
                _value = llValue;
                if (llValue >= Min && llValue <= Max)
                {
                    ret = true;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Has the same body as SetValue(double): it stores the rounded value and returns whether
        /// it falls inside the range.
        /// </summary>
        public override bool SetValueOnly(double doubleValue)
        {
            bool ret = false;
            try
            {
                ulong llValue = Convert.ToUInt64(doubleValue);
                _value = llValue;
                if (llValue >= Min && llValue <= Max)
                {
                    ret = true;
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Stores the converted value whatever its range. Only when the value is in range does it
        /// ask each linked formula or dependent element to recompute.
        /// </summary>
        public override bool SetValue(string valueStr)
        {
            bool ret = false;
            try
            {
                ulong value = ConverterUtils.ConvertIDStrToUInt64(valueStr);
                _value = value;
                if (value >= Min && value <= Max)
                {
                    ret = true;

                    if (null != LinkedToElementsForFormulaOrDependent)
                    {
                        foreach (IConfigElement element in
                            LinkedToElementsForFormulaOrDependent)
                        {
                            if (!element.UpdateLinkedEleFormulaValue())
                            {
                                // Stops at the first linked element that fails. The elements after
                                // it are not updated, and the new _value stays stored.
                                return false;
                            }
                        }
                    }
                }
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Compares the converted text with _value numerically, so different spellings of the same
        /// number compare equal. A conversion failure counts as not equal.
        /// </summary>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool ret = false;
            try
            {
                ulong otherValue = ConverterUtils.ConvertIDStrToUInt64(otherValueStr);
                ret = (otherValue == _value);
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Both strings go through the same conversion. If either one fails, the result is false
        /// rather than an exception.
        /// </summary>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool ret = false;
            try
            {
                ulong string1Val = ConverterUtils.ConvertIDStrToUInt64(string1);
                ulong string2Val = ConverterUtils.ConvertIDStrToUInt64(string2);

                ret = (string1Val == string2Val);
            }
            catch 
            { 
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Inclusive range test of the stored value against the stored bounds.
        /// </summary>
        public override bool IsValidValue()
        {
            return (_value >= _min && _value <= _max);
        }

        /// <summary>
        /// Tests a candidate string against the stored bounds without storing it. Text that will
        /// not convert is treated as invalid.
        /// </summary>
        public override bool IsValidValue(string valueStr)
        {
            bool ret = false;
            try
            {
                ulong value =
                    ConverterUtils.ConvertIDStrToUInt64(valueStr);
                return (value >= _min && value <= _max);
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// Self-contained check that ignores _min and _max. Any of the three strings failing to
        /// convert makes the result false.
        /// </summary>
        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool ret = false;
            try
            {
                ulong min = ConverterUtils.ConvertIDStrToUInt64(minValueStr);
                ulong max = ConverterUtils.ConvertIDStrToUInt64(maxValueStr);
                ulong value = ConverterUtils.ConvertIDStrToUInt64(valueStr);
                // The range test uses the supplied min and max.
                return (value >= min && value <= max);
            }
            catch
            {
                //swallow
            }
            return ret;
        }

        /// <summary>
        /// The payload is always the 8 bytes of _value in platform byte order. Its length does not
        /// depend on the value.
        /// </summary>
        public override bool GeneratePayload(out byte[] payload)
        {
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        /// <summary>
        /// Adds the type, range and default attributes to the node produced by the base class. If
        /// the base fails, it returns false without adding anything.
        /// </summary>
        public override bool GenerateXml(out XElement node)
        {
            if (base.GenerateXml(out node))
            {
                XAttribute typeAttr = new XAttribute("type", "uint64");
                node.Add(typeAttr);

                // An XAttribute built from a ulong writes it in decimal, unlike the hex getters
                // above.
                XAttribute minAttr = new XAttribute("min", _min);
                node.Add(minAttr);

                XAttribute maxAttr = new XAttribute("max", _max);
                node.Add(maxAttr);

                // Uses the default for a null dependency, so a scalar default is written in
                // decimal.
                XAttribute defaultAttr = new XAttribute("default",
                    GetDefaultValueStr(null));
                node.Add(defaultAttr);
                // Per-dependency defaults are kept as raw XML text and parsed back into a child
                // element here.
                if (false == string.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Equality looks only at the range. Two elements with the same Min and Max are equal even
        /// if their values or defaults differ.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is UInt64ConfigElement)
            {
                UInt64ConfigElement castedOther = other as UInt64ConfigElement;
                return (Min == castedOther.Min &&
                    Max == castedOther.Max);
            }
            return false;
        }

        /// <summary>
        /// Private, so callers create elements through the two parsers or Clone.
        /// </summary>
        private UInt64ConfigElement()
            : base(ELEMENT_TYPE.UINT64)
        {
            _validDisplayTypes =
                 new List<DISPLAY_TYPE>() { DISPLAY_TYPE.CHECKBOX, DISPLAY_TYPE.DB_TEXTBOX, DISPLAY_TYPE.DROPDOWN, DISPLAY_TYPE.SLIDER, DISPLAY_TYPE.TEXTBOX, DISPLAY_TYPE.FORMULA };
        }

        // Compare the element with other element
        // and return the difference code
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            // The range comparison runs only when the base comparison reports SAME. Otherwise the
            // base difference code is returned as is.
            DIFF_CODE diffCode = base.CompareTo(otherBase);
            if (diffCode == DIFF_CODE.SAME)
            {
                // An element of a different concrete type is reported as an interface-type
                // difference before any cast.
                if (false == (otherBase is UInt64ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
                UInt64ConfigElement other = otherBase as UInt64ConfigElement;
                if (Min == other.Min && Max == other.Max)
                {
                    // Nothing changed
                    return DIFF_CODE.SAME;
                }
                else
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }
            }
            return diffCode;
        }

        // Compare the element type
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            // Adds a concrete-type check on top of the base comparison. Min, max and value are not
            // compared here.
            DIFF_CODE diffCode = base.CompareElementType(otherBase);
            if (diffCode == DIFF_CODE.SAME && !(otherBase is UInt64ConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            return diffCode;
        }

        // Copy current configuration (customattribute, name, element specific details) from old option.
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            // The base copy runs first and its result is kept, unless the types differ or the
            // range is rejected.
            DIFF_CODE diffCode = base.CopyFrom(otherBase);
            if (false == (otherBase is UInt64ConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            UInt64ConfigElement other = otherBase as UInt64ConfigElement;
            // Sending the bounds through SetMinMaxValue applies both together. A separate
            // SetMinValue call could fail when the new min is above the current max.
            if (SetMinMaxValue(other.Min.ToString(), other.Max.ToString()))
            {
                return diffCode;
            }
            return DIFF_CODE.ELEMENT_MIN_MAX;
        }

        /// <summary>
        /// Builds an element from an AVS-format node. The min and max conversions are not wrapped,
        /// so their exceptions reach the caller. A bad default is rethrown with the node text
        /// attached.
        /// </summary>
        public static UInt64ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            UInt64ConfigElement new_element = new UInt64ConfigElement();
            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        new_element._min = ConverterUtils.ConvertIDStrToUInt64(attribute.Value);
                        break;
                    case "max":
                        new_element._max = ConverterUtils.ConvertIDStrToUInt64(attribute.Value);
                        break;
                    case "default":
                        try
                        {
                            byte[] defaultValue = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt64(attribute.Value));
                            new_element._defaultValue = new DefaultData(false, defaultValue);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                configElementNode.ToString());
                        }
                        break;
                    default:
                        // Any attribute not handled above goes to the shared ConfigElement parser.
                        // A local of the base type is needed because that parser takes the element
                        // by ref.
                        ConfigElement commonElement = new_element;
                        ParseCommonAvsAttribute(attribute, ref commonElement);
                        break;
                }
            }

            ConfigElement childElement = new_element;
            ParseCommonChildNodes(ref configElementNode, ref childElement);

            // When BITFIELD children exist, their defaults are merged into one value, starting
            // from "0x0". If this succeeds, the result replaces any default taken from the
            // "default" attribute.
            IEnumerable<XElement> bitFields = configElementNode.Elements("BITFIELD");
            if (null != bitFields && bitFields.Count() > 0)
            {
                try
                {
                    string defaultValue = "0x0";
                    bool parsed = true;
                    foreach (XElement bitField in bitFields)
                    {
                        string bitMask = "";
                        string defaultAttVal = "";
                        // Each bitfield must carry both bitMask and default. A single incomplete
                        // bitfield discards the merged value and leaves the earlier default in
                        // place.
                        if ((null != bitField.Attribute("bitMask")) &&
                            (null != bitField.Attribute("default")))
                        {
                            bitMask = bitField.Attribute("bitMask").Value;
                            defaultAttVal = bitField.Attribute("default").Value;
                            defaultValue = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.UINT64, defaultValue, bitMask, defaultAttVal);
                        }
                        else
                        {
                            parsed = false;
                            break;
                        }
                    }
                    if (parsed)
                    {
                        ulong defaultIntValue = ConverterUtils.ConvertIDStrToUInt64(defaultValue);
                        new_element._defaultValue = new DefaultData(false, BitConverter.GetBytes(defaultIntValue));
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception("Cannot parse default values from bitfield. " + exc.Message + "\r\n" + configElementNode.ToString());
                }
            }

            // Without a default attribute or usable bitfields, the default becomes 8 zero bytes.
            // This makes _defaultValue non-null before the DEFAULTS step reads it.
            if (new_element._defaultValue == null)
            {
                byte[] defaultData = new byte[8];
                new_element._defaultValue = new DefaultData(false, defaultData);
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependendices(defaultsEle, ref new_element);
            // Every child except DEFAULTS is kept in _children, including the BITFIELD elements.
            foreach (XElement ele in configElementNode.Elements())
            {
                if (ele != defaultsEle)
                {
                    new_element._children.Add(ele);
                }
            }

            return new_element;
        }

        /// <summary>
        /// Builds an element from a QWSP-format node. It differs from the AVS parser in three ways:
        /// min and max use ulong.Parse directly, there is no BITFIELD merge, and LINK_TO children
        /// become linked-element names.
        /// </summary>
        public static UInt64ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            UInt64ConfigElement new_element = new UInt64ConfigElement();
            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        string min = configElementNode.Attribute("min").Value;
                        // A "0x" or "0X" anywhere in the text picks hex, and then the first two
                        // characters are cut off. Example: "0x10" becomes 16 and "100" becomes
                        // 100. A parse error propagates to the caller.
                        if (min.Contains("0x") || min.Contains("0X"))
                        {
                            min = min.Substring(2);
                            new_element._min = ulong.Parse(min, NumberStyles.HexNumber);
                        }
                        else
                        {
                            new_element._min = ulong.Parse(min);
                        }
                        break;
                    case "max":
                        string max = configElementNode.Attribute("max").Value;
                        if (max.Contains("0x") || max.Contains("0X"))
                        {
                            max = max.Substring(2);
                            new_element._max = ulong.Parse(max, NumberStyles.HexNumber);
                        }
                        else
                        {
                            new_element._max = ulong.Parse(max);
                        }
                        break;
                    case "default":
                        try
                        {
                            // Handled the same way as in the AVS parser: the converted value's 8
                            // bytes become the base default, and a failure is rethrown with the
                            // node text.
                            byte[] defaultValue = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt64(attribute.Value));
                            new_element._defaultValue = new DefaultData(false, defaultValue);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                configElementNode.ToString());
                        }
                        break;
                    default:
                        //Parse and Apply common attributes here
                        ConfigElement commonElement = new_element;
                        ParseCommonQWSPAttribute(attribute, ref commonElement);
                        break;
                }
            }

            ConfigElement childElement = new_element;
            ParseCommonChildNodes(ref configElementNode, ref childElement);

            // The zero default has to exist before ParseDefaultDependendices, which reads the base
            // default bytes to compare against.
            if (new_element._defaultValue == null)
            {
                byte[] defaultData = new byte[8];
                new_element._defaultValue = new DefaultData(false, defaultData);
            }

            // Each LINK_TO that has a name is recorded with its "times" value, or "1" when times
            // is absent. Entries without a name are skipped.
            IEnumerable<XElement> linkedElements = configElementNode.Elements("LINK_TO");
            if (null != linkedElements)
            {
                foreach (XElement ele in linkedElements)
                {
                    XAttribute name = ele.Attribute("name");
                    XAttribute times = ele.Attribute("times");
                    if (null != name)
                    {
                        string nameStr = name.Value;
                        string timesStr = "1";
                        if (null != times)
                        {
                            timesStr = times.Value;
                        }

                        new_element.AddLinkedToElementNames(nameStr, timesStr);
                    }
                }
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependendices(defaultsEle, ref new_element);
            foreach (XElement ele in configElementNode.Elements())
            {
                // DEFAULTS and LINK_TO have already been consumed, so they are not kept as generic
                // children.
                if ((ele != defaultsEle) && (false == ele.Name.LocalName.Equals("LINK_TO")))
                {
                    new_element._children.Add(ele);
                }
            }

            return new_element;
        }

        /// <summary>
        /// Copies the range and current value. The default data is cloned and the display types get
        /// a new list. ControlSubStructArr is assigned by reference, and the base-class members are
        /// copied last.
        /// </summary>
        public override IBaseElement Clone()
        {
            UInt64ConfigElement newOptElement = new UInt64ConfigElement();
            newOptElement._min = _min;
            newOptElement._max = _max;
            newOptElement._value = _value;
            newOptElement.ControlSubStructArr = ControlSubStructArr;
            newOptElement._defaultValue = _defaultValue.Clone();
            newOptElement._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);
            // copy the members defined in base class
            CopyCommonAttributes(newOptElement);
            return newOptElement;
        }

        /// <summary>
        /// Reads each child of DEFAULTS as a default tied to the dependency that the child
        /// describes. A child is stored only when its bytes differ from the base default, so a
        /// child equal to it adds nothing.
        /// </summary>
        private static void ParseDefaultDependendices(XElement defaultsEle, ref UInt64ConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] defaultData;
                    // Fetches the base default, meaning the one for a null dependency, which each
                    // dependent default is compared against.
                    configElement._defaultValue.GetDefaultDataBytes(null, out defaultData);

                    foreach (XElement ele in defaultsEle.Elements())
                    {
                        XAttribute defaultAttr = ele.Attribute("default");
                        if (null != defaultAttr)
                        {
                            // A scalar "default" is converted and stored as 8 bytes with the array
                            // flag false.
                            byte[] dependentDefaultValue = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt64(defaultAttr.Value));
                            if (defaultData == null || dependentDefaultValue == null || !dependentDefaultValue.SequenceEqual(defaultData))
                            {
                                DefaultDataDependencies dependentDefaultData = new DefaultDataDependencies(ele);
                                configElement._defaultValue.SetDefaultData(dependentDefaultData, false, dependentDefaultValue);
                            }
                        }
                        else
                        {
                            defaultAttr = ele.Attribute("arrayDefault");
                            if (null != defaultAttr)
                            {
                                // An "arrayDefault" has its comments removed and is converted from
                                // hex to bytes, then stored with the array flag true. It is only
                                // considered when the "default" attribute is absent.
                                string defaultStr = AvsFileParser.ClearCommentsInDescription(defaultAttr.Value);
                                byte[] arrayDefaultData = ConverterUtils.ConvertHexStringToBytes(defaultStr);
                                if (defaultData == null || arrayDefaultData == null || !arrayDefaultData.SequenceEqual(defaultData))
                                {
                                    DefaultDataDependencies dependentDefaultData = new DefaultDataDependencies(ele);
                                    configElement._defaultValue.SetDefaultData(dependentDefaultData, true, arrayDefaultData);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the loop is rethrown as one exception that carries the whole
                // DEFAULTS element's text.
                throw new Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }
    }
}

/*
 * Models a configuration parameter that holds one unsigned byte, with a min/max range, a current
 * value and default data that can vary by dependency. The constructor is private, so instances
 * come from the two static XML parsers, the default factory or Clone. The parsers read min, max
 * and default from attributes, merge BITFIELD defaults, read DEFAULTS dependencies and keep the
 * remaining child nodes. Values arrive as strings, doubles or decibel strings, are turned into a
 * byte and checked against min and max; the SetValue overloads then pass the change on to linked
 * array and formula elements. Results go out as hex strings, a one-byte payload, XML attributes,
 * or Q-format and decibel readings computed from the stored byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// Concrete implementation of ConfigElement.
    /// Element Description : Contains a unsigned byte value. Byte value scope is [0, 255]
    /// </summary>
    internal class UInt8ConfigElement : ConfigElement
    {
        /// <summary>
        /// Lower bound of the accepted range. SetMinValue and SetMinMaxValue keep it no greater
        /// than _max, but the XML parsers assign it without that check.
        /// </summary>
        private byte _min;
        /// <summary>
        /// Upper bound of the accepted range. GenerateXml writes it in decimal, and Equals and
        /// CompareTo compare it.
        /// </summary>
        private byte _max;
        /// <summary>
        /// Current byte. The setters store it even when it falls outside [_min, _max];
        /// IsValidValue() reports whether it does.
        /// </summary>
        private byte _value;

        /// <summary>
        /// Valid display types for this config element.
        /// CHECKBOX,DB_TEXTBOX,DROPDOWN,SLIDER,TEXTBOX,FORMULA
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        public byte Min
        {
            get { return _min; }
        }

        public byte Max
        {
            get { return _max; }
        }

        public byte Value
        {
            get { return _value; }
        }

        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get
            {
                return this._validDisplayTypes;
            }
        }

        public override string GetMinValue()
        {
            // Formats the byte as two uppercase hex digits after a 0x prefix, so 10 becomes "0x0A"
            // and 255 becomes "0xFF". GetMaxValue and GetValue use the same format.
            return "0x" + _min.ToString("X2");
        }

        public override string GetMaxValue()
        {
            return "0x" + _max.ToString("X2");
        }

        public override string GetValue()
        {
            return "0x" + _value.ToString("X2");
        }

        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            // With no Q format the raw byte is the reading, so a value of 200 gives 200.0.
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }

            if (!_qFormatValue.Contains('.'))
            {
                //This must be a positive number.
                int qFactor;
                // A plain integer Q factor must parse and lie in 0..8, the bit width of a byte.
                // Anything else returns false with 0.
                if (!Int32.TryParse(_qFormatValue, out qFactor) || qFactor < 0 || qFactor > 8)
                {
                    qFormattedValue = 0;
                    return false;
                }

                // Scales by 2^-q. With Q format "4" and a value of 64, the result is 64 * 2^-4 =
                // 4.0.
                qFormattedValue = _value * Math.Pow(2, ((-1) * qFactor));
                return true;
            }
            else
            {
                //This is a floating point.
                int integer;
                int fraction;
                // An "integer.fraction" format such as "1.7" must split into exactly two integers
                // whose sum is at most 8. Only the fraction part sets the scale.
                string[] pieces = _qFormatValue.Split('.');
                if (2 == pieces.Length
                    && Int32.TryParse(pieces[0], out integer)
                    && Int32.TryParse(pieces[1], out fraction)
                    && integer + fraction <= 8)
                {
                    // For "1.7" and a value of 128 this gives 128 * 2^-7 = 1.0.
                    qFormattedValue = _value * Math.Pow(2, ((-1) * fraction));
                    return true;
                }
            }

            // Reached when the dotted format fails to split or parse, or its parts add up to more
            // than 8 bits.
            qFormattedValue = 0;
            return false;
        }

        /// <summary>
        /// Inverse of GetQFormattedValue: takes a real-world reading and returns the raw number it
        /// would be stored as, under the same Q-format rules and limits.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }

            if (!_qFormatValue.Contains('.'))
            {
                //This must be a positive number.
                int qFactor;
                if (!Int32.TryParse(_qFormatValue, out qFactor) || qFactor < 0 || qFactor > 8)
                {
                    value = 0;
                    return false;
                }

                // Dividing by 2^-q multiplies by 2^q, so 4.0 with Q format "4" maps back to 64.
                // The result is not rounded or range-checked here.
                value = input / Math.Pow(2, ((-1) * qFactor));
                return true;
            }
            else
            {
                //This is a floating point.
                int integer;
                int fraction;
                string[] pieces = _qFormatValue.Split('.');
                if (2 == pieces.Length
                    && Int32.TryParse(pieces[0], out integer)
                    && Int32.TryParse(pieces[1], out fraction)
                    && integer + fraction <= 8)
                {
                    // With "1.7", an input of 1.0 gives 1.0 / 2^-7 = 128.
                    value = input / Math.Pow(2, ((-1) * fraction));
                    return true;
                }

                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Returns the default that applies under the given dependency. GenerateXml passes null to
        /// get the base default.
        /// </summary>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] temp = null;
            if (this._defaultValue.GetDefaultDataBytes(dependency, out temp))
            {
                // A single-byte default is written in decimal, so a stored 0x1F comes back as
                // "31". Array defaults are turned into a hex string by ConverterUtils.
                if (!this._defaultValue.HasDefaultDataForArray(dependency))
                {
                    return temp[0].ToString();
                }

                string retStr = ConverterUtils.ConvertBytesToHexString(temp);
                return retStr;
            }

            // Fallback used when no default bytes exist for the dependency.
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool ret = false;
            doubleValue = 0;
            try
            {
                // The prefix test ignores case, so both "0x1F" and "0X1F" parse as hex 31. Hex
                // input is limited to a byte, so "0x100" throws and the method returns false.
                if (valueStr.StartsWith("0x", true, null))
                {
                    doubleValue = byte.Parse(valueStr.Substring(2), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }

                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Returns the raw value when there is no Q format. For an integer Q format it returns
        /// 20*log10(value / 2^q), rounded to two places. For a dotted Q format it returns 0.
        /// </summary>
        public override double GetDbValue()
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }

            if (!_qFormatValue.Contains('.'))
            {
                double actualValue = Convert.ToDouble(_value);
                // The Q-format string is read as a number and rounded, so "6" gives q = 6.
                // Non-numeric text throws out of this method, because nothing here catches it.
                int qFormat = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                // With q = 6, a value of 64 gives 20*log10(1) = 0 and a value of 128 gives
                // 20*log10(2) = 6.02. A value of 0 gives negative infinity.
                return Math.Round(20 * Math.Log10(actualValue / Math.Pow(2, qFormat)), 2);
            }

            return 0;
        }

        /// <summary>
        /// Accepts the new minimum only if it is not above the current maximum, so moving a range
        /// upward must set the max first. From [0,10], SetMinValue("20") fails, while
        /// SetMaxValue("30") followed by SetMinValue("20") succeeds. Conversion failures return
        /// false.
        /// </summary>
        public override bool SetMinValue(string minValueStr)
        {
            bool ret = false;
            try
            {
                byte minVal = ConverterUtils.ConvertStrValToByte(minValueStr);
                if (minVal <= _max)
                {
                    _min = minVal;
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
        /// Mirror of SetMinValue: if the new maximum is below the current minimum, it returns false
        /// and leaves _max unchanged.
        /// </summary>
        public override bool SetMaxValue(string maxValueStr)
        {
            bool ret = false;
            try
            {
                byte maxVal = ConverterUtils.ConvertStrValToByte(maxValueStr);
                if (_min <= maxVal)
                {
                    _max = maxVal;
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
        /// Checks the two new bounds only against each other, not against the current range, so one
        /// call can move a range, for example from [0,10] to [20,30]. The current value is not
        /// rechecked.
        /// </summary>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            bool ret = false;
            try
            {
                byte minVal = ConverterUtils.ConvertStrValToByte(minValueStr);
                byte maxVal = ConverterUtils.ConvertStrValToByte(maxValueStr);
                if (minVal <= maxVal)
                {
                    _min = minVal;
                    _max = maxVal;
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

        public override bool SetValue(double doubleValue)
        {
            bool ret = false;
            try
            {
                // Convert.ToByte rounds to the nearest integer, with ties going to the even
                // number, so 2.5 becomes 2 and 3.5 becomes 4. Anything that rounds outside 0..255
                // throws, and the method returns false with _value unchanged.
                byte setVal = Convert.ToByte(doubleValue);
                // The byte is stored before the range check, so an out-of-range value is kept
                // while false is returned and no linked element is told.
                _value = setVal;
                if (setVal >= Min && setVal <= Max)
                {
                    // Each linked dynamic array receives this element's name and new value as its
                    // length. The first refusal returns false at once: later arrays and all
                    // formula links are not updated, while _value stays changed.
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        foreach (var arrEle in this.LinkedToElementsDynamicArr)
                        {
                            if (!arrEle.UpdateArrayLen(this.Name, this._value))
                            {
                                return false;
                            }
                        }
                    }

                    // Formula or dependent elements are recalculated in list order, only after
                    // every array length update has succeeded, and the loop stops at the first
                    // failure.
                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (var eleDependent in this.LinkedToElementsForFormulaOrDependent)
                        {
                            if (!eleDependent.UpdateLinkedEleFormulaValue())
                            {
                                return false;
                            }
                        }
                    }

                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        public override bool SetValueOnly(double doubleValue)
        {
            //This function is only for reseting the value of the config element. It will NOT notify the LinkedTo or Linked from Elements.
            bool ret = false;
            try
            {
                // Uses the same rounding and range rules as SetValue(double) but skips the array
                // and formula updates, so linked elements keep working from the old value.
                byte setVal = Convert.ToByte(doubleValue);
                _value = setVal;
                if (setVal >= Min && setVal <= Max)
                {                    
                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        public override bool SetDbValue(string doubleValueStr)
        {
            bool ret = false;
            try
            {
                // The input is a decibel figure. With no Q format it is rounded and stored
                // directly as a byte.
                double doubleValue = Convert.ToDouble(doubleValueStr);
                if (String.IsNullOrEmpty(_qFormatValue))
                {
                    _value = Convert.ToByte(doubleValue);
                }
                else
                {
                    // Dotted Q formats have no decibel conversion, as in GetDbValue, so the value
                    // is left unchanged.
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int qFormat = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // Inverse of GetDbValue: 10^(dB/20) * 2^q, so "6.02" with q = 6 gives about
                    // 127.99, which rounds to 128. There is no check against min and max and no
                    // update of linked elements.
                    _value = Convert.ToByte(Math.Pow(10, doubleValue / 20.0) * Math.Pow(2, qFormat));
                }

                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        public override bool SetValue(string valueStr)
        {
            bool ret = false;
            try
            {
                // Same flow as SetValue(double), but the string is parsed by ConverterUtils. Any
                // parsing or conversion exception returns false before _value is touched.
                byte setVal = ConverterUtils.ConvertStrValToByte(valueStr);
                _value = setVal;
                if (setVal >= Min && setVal <= Max)
                {
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        foreach (var arrEle in this.LinkedToElementsDynamicArr)
                        {
                            if (!arrEle.UpdateArrayLen(this.Name, this._value))
                            {
                                return false;
                            }
                        }
                    }

                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (var eleDependent in this.LinkedToElementsForFormulaOrDependent)
                        {
                            if (!eleDependent.UpdateLinkedEleFormulaValue())
                            {
                                return false;
                            }
                        }
                    }

                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool ret = false;
            try
            {
                // A string that fails to convert compares as unequal instead of throwing.
                byte otherVal = ConverterUtils.ConvertStrValToByte(otherValueStr);
                ret = (otherVal == _value);
            }
            catch
            {
            }
            return ret;
        }

        public override bool AreValuesEqual(string string1, string string2)
        {
            bool ret = false;
            try
            {
                // Both strings are compared as bytes, so different spellings of the same number
                // can compare equal. If either fails to convert, the result is false.
                byte val1 = ConverterUtils.ConvertStrValToByte(string1);
                byte val2 = ConverterUtils.ConvertStrValToByte(string2);
                ret = (val1 == val2);
            }
            catch
            {
            }
            return ret;
        }

        public override bool IsValidValue()
        {
            // Inclusive at both ends: with range [10,20], both 10 and 20 are valid.
            return (_value >= _min && _value <= _max);
        }

        public override bool IsValidValue(string valueStr)
        {
            bool ret = false;
            try
            {
                // Checks the parsed byte against the stored bounds without changing _value. Text
                // that cannot be converted counts as invalid.
                byte otherVal = ConverterUtils.ConvertStrValToByte(valueStr);
                return (otherVal >= _min && otherVal <= _max);
            }
            catch
            {
            }
            return ret;
        }

        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool ret = false;
            try
            {
                // The range comes from the arguments, not from _min and _max. A failure converting
                // any of the three strings gives false.
                byte minVal = ConverterUtils.ConvertStrValToByte(minValueStr);
                byte maxVal = ConverterUtils.ConvertStrValToByte(maxValueStr);
                byte otherVal = ConverterUtils.ConvertStrValToByte(valueStr);

                return (otherVal >= minVal && otherVal <= maxVal);
            }
            catch
            {
            }
            return ret;
        }

        public override bool GeneratePayload(out byte[] payload)
        {
            // The payload is the raw stored byte, with no Q-format scaling and no range check.
            payload = new byte[1];
            payload[0] = _value;
            return true;
        }

        public override bool GenerateXml(out XElement node)
        {
            // The base attributes are written first; this element then adds its type tag, its
            // bounds and its default.
            if (base.GenerateXml(out node))
            {
                XAttribute typeAttr = new XAttribute("type", "uint8");
                node.Add(typeAttr);

                // A byte attribute is written as a decimal number, so a max of 255 appears as
                // "255", not in the 0x form that GetMaxValue returns.
                XAttribute minAttr = new XAttribute("min", this._min);
                node.Add(minAttr);

                XAttribute maxAttr = new XAttribute("max", this._max);
                node.Add(maxAttr);

                // Null selects the base default, so a single-byte default is written in decimal
                // through GetDefaultValueStr.
                XAttribute defaultAttr = new XAttribute("default", this.GetDefaultValueStr(null));
                node.Add(defaultAttr);

                // The stored dependency XML is parsed back into a child element. Malformed text
                // would make XElement.Parse throw out of this method.
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Two elements are equal here when both are UInt8ConfigElement and share min and max.
        /// Value, name and defaults are not compared.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is UInt8ConfigElement)
            {
                UInt8ConfigElement otherCast = other as UInt8ConfigElement;

                if (this._min != otherCast.Min)
                {
                    return false;
                }

                if (this._max != otherCast.Max)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the element type and the fixed list of display types this element allows. Being
        /// private, it is reached through the static parsers, GetDefaultConfigElement and Clone.
        /// </summary>
        private UInt8ConfigElement()
            : base(ELEMENT_TYPE.UINT8)
        {
            this._validDisplayTypes = new List<DISPLAY_TYPE>();
            this._validDisplayTypes.Add(DISPLAY_TYPE.CHECKBOX);
            this._validDisplayTypes.Add(DISPLAY_TYPE.DB_TEXTBOX);
            this._validDisplayTypes.Add(DISPLAY_TYPE.DROPDOWN);
            this._validDisplayTypes.Add(DISPLAY_TYPE.SLIDER);
            this._validDisplayTypes.Add(DISPLAY_TYPE.TEXTBOX);
            this._validDisplayTypes.Add(DISPLAY_TYPE.FORMULA);
        }

        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            // The base comparison runs first, and any difference it finds is returned unchanged.
            // Only when it reports SAME are the concrete type, then min, then max checked.
            DIFF_CODE code = base.CompareTo(otherBase);
            if (code == DIFF_CODE.SAME)
            {
                if (!(otherBase is UInt8ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }

                UInt8ConfigElement otherCast = otherBase as UInt8ConfigElement;

                // A difference in either bound reports the same code, so callers cannot tell a min
                // change from a max change.
                if (this.Min != otherCast.Min)
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }

                if (this.Max != otherCast.Max)
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }

                return DIFF_CODE.SAME;
            }
            else
            {
                return code;
            }
        }

        /// <summary>
        /// This is used to compare only the element type and skip the name. used in comparisons for MCDB to ensure the same data type.
        /// </summary>
        /// <param name="otherBase"></param>
        /// <returns></returns>
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            // Checks only the base type comparison and the concrete class; unlike CompareTo, the
            // range is ignored.
            DIFF_CODE code = base.CompareElementType(otherBase);
            if (code == DIFF_CODE.SAME)
            {
                if (!(otherBase is UInt8ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
            }

            return code;
        }

        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            // The base copy result is kept and returned at the end, but the type check and range
            // copy run whatever that result is.
            DIFF_CODE code = base.CopyFrom(otherBase);

            if (!(otherBase is UInt8ConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }

            UInt8ConfigElement otherCast = otherBase as UInt8ConfigElement;            

            // The bounds are passed as decimal strings and set together, so the copy cannot fail
            // because of the order of the old range. This method does not copy the value or the
            // defaults.
            bool ret = this.SetMinMaxValue(otherCast.Min.ToString(), otherCast.Max.ToString());
            if (!ret)
            {
                return DIFF_CODE.ELEMENT_MIN_MAX;
            }

            return code;
        }

        #region Static Functions

        public static UInt8ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            UInt8ConfigElement uint8Ele = new UInt8ConfigElement();

            // Attributes are read in document order. Min, max and default are handled here;
            // anything else goes to the shared AVS attribute parser.
            foreach (var attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        // Conversion errors on min or max propagate without the node text, unlike
                        // errors on the default attribute.
                        uint8Ele._min = ConverterUtils.ConvertStrValToByte(attribute.Value);
                        break;

                    case "max":
                        uint8Ele._max = ConverterUtils.ConvertStrValToByte(attribute.Value);
                        break;

                    case "default":
                        try
                        {
                            byte[] temp = new byte[] { ConverterUtils.ConvertStrValToByte(attribute.Value) };
                            uint8Ele._defaultValue = new DefaultData(false, temp);
                        }
                        catch (Exception)
                        {
                            // The failing node's XML is put into the message so the bad entry can
                            // be found.
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        break;

                    default:
                        // A ref argument must have exactly the parameter's type, so the element is
                        // passed through a ConfigElement-typed local that refers to the same
                        // object.
                        ConfigElement attributeEle = uint8Ele;
                        ParseCommonAvsAttribute(attribute, ref attributeEle);
                        break;
                }
            }

            ConfigElement childNodesEle = uint8Ele;
            ParseCommonChildNodes(ref configElementNode, ref childNodesEle);

            // BITFIELD children build the default by starting from 0x0 and merging in each field's
            // default under its bit mask.
            IEnumerable<XElement> bitFieldNodes = configElementNode.Elements("BITFIELD");

            if (null != bitFieldNodes && bitFieldNodes.Count() > 0)
            {
                try
                {
                    string defaultValue = "0x0";
                    bool hasDefault = true;
                    foreach (var bitField in bitFieldNodes)
                    {
                        string bitMask = "";
                        string val = "";
                        // If any BITFIELD lacks bitMask or default, merging stops and the
                        // bitfields set no default at all.
                        if (null != bitField.Attribute("bitMask") && null != bitField.Attribute("default"))
                        {
                            bitMask = bitField.Attribute("bitMask").Value;
                            val = bitField.Attribute("default").Value;
                            defaultValue = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.UINT8, defaultValue, bitMask, val);
                        }
                        else
                        {
                            hasDefault = false;
                            break;
                        }
                    }

                    // When every BITFIELD had a default, the combined value replaces any default
                    // attribute read earlier.
                    if (hasDefault)
                    {
                        byte tempVal = ConverterUtils.ConvertStrValToByte(defaultValue);
                        byte[] temp = new byte[1] { tempVal };
                        uint8Ele._defaultValue = new DefaultData(false, temp);
                    }
                }
                catch (Exception e)
                {

                    // Any failure while merging or converting the bitfield defaults is rethrown
                    // with the original message and the node's XML.
                    throw new Exception("Cannot parse default values from bitfield. " + e.Message + "\r\n" + configElementNode.ToString());
                }
            }

            // An element with neither a default attribute nor complete bitfield defaults gets a
            // single zero byte. ParseDefaultDependencies reads this object, so it must not stay
            // null.
            if (uint8Ele._defaultValue == null)
            {
                byte[] temp = new byte[1];
                uint8Ele._defaultValue = new DefaultData(false, temp);
            }

            // Dependency-specific defaults are read only after the base default is settled,
            // because each one is compared against it.
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref uint8Ele);

            foreach (var ele in configElementNode.Elements())
            {
                // Every child except DEFAULTS is kept, including the BITFIELD nodes already used
                // above.
                if (ele != defaultsEle)
                {
                    uint8Ele._children.Add(ele);
                }
            }

            return uint8Ele;
        }

        public static UInt8ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            UInt8ConfigElement configElement = new UInt8ConfigElement();

            foreach (var attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "min":
                        {
                            string minVal = configElementNode.Attribute("min").Value;
                            // Any 0x or 0X anywhere in the text selects hex parsing, and the first
                            // two characters are then cut off; other text parses as decimal.
                            // Values above 255 throw out of the parser without the node text. The
                            // max case below follows the same rules.
                            if (minVal.Contains("0x") || minVal.Contains("0X"))
                            {
                                minVal = minVal.Substring(2);
                                configElement._min = byte.Parse(minVal, System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                configElement._min = byte.Parse(minVal);
                            }
                            break;
                        }

                    case "max":
                        {
                            string maxVal = configElementNode.Attribute("max").Value;
                            if (maxVal.Contains("0x") || maxVal.Contains("0X"))
                            {
                                maxVal = maxVal.Substring(2);
                                configElement._max = byte.Parse(maxVal, System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                configElement._max = byte.Parse(maxVal);
                            }
                            break;
                        }

                    case "default":
                        try
                        {
                            // Same single-byte default handling as the AVS parser.
                            byte[] temp = new byte[] { ConverterUtils.ConvertStrValToByte(attribute.Value) };
                            configElement._defaultValue = new DefaultData(false, temp);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        break;

                    default:
                        ConfigElement attributeEle = configElement;
                        // Remaining attributes go to the QWSP common parser. Unlike the AVS path,
                        // this method does no BITFIELD merging.
                        ParseCommonQWSPAttribute(attribute, ref attributeEle);
                        break;
                }
            }

            //Go parse THE COMMON ChildNodes.
            ConfigElement childNodesEle = configElement;
            ParseCommonChildNodes(ref configElementNode, ref childNodesEle);

            // Falls back to a zero byte before DEFAULTS are read, because ParseDefaultDependencies
            // reads the base default.
            if (configElement._defaultValue == null)
            {
                byte[] temp = new byte[1];
                configElement._defaultValue = new DefaultData(false, temp);
            }

            // Each LINK_TO that has a name registers a link by that name, with times defaulting to
            // "1". Entries without a name are skipped.
            IEnumerable<XElement> linkToEles = configElementNode.Elements("LINK_TO");
            if (null != linkToEles)
            {
                foreach (var linkTo in linkToEles)
                {
                    XAttribute nameAttr = linkTo.Attribute("name");
                    XAttribute timesAttr = linkTo.Attribute("times");
                    if (nameAttr != null)
                    {
                        string name = nameAttr.Value;
                        string times = "1";

                        if (timesAttr != null)
                        {
                            times = timesAttr.Value;
                        }

                        configElement.AddLinkedToElementNames(name, times);
                    }
                }
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            foreach (var ele in configElementNode.Elements())
            {
                // DEFAULTS and LINK_TO nodes were consumed above, so only the other children are
                // kept.
                if (ele != defaultsEle && !ele.Name.LocalName.Equals("LINK_TO"))
                {
                    configElement._children.Add(ele);
                }
            }

            return configElement;
        }

        /// <summary>
        /// Builds an element covering the full byte range, with value 0, a zero default, no Q
        /// format, and a visible, editable textbox.
        /// </summary>
        public static UInt8ConfigElement GetDefaultConfigElement(string configElementName)
        {
            UInt8ConfigElement configElement = new UInt8ConfigElement();
            configElement._min = 0;
            configElement._max = 255;
            configElement._value = 0;
            configElement._defaultValue = new DefaultData(false, new byte[1]);
            configElement._name = configElementName;

            configElement._qFormatValue = string.Empty;
            configElement._displayType = DISPLAY_TYPE.TEXTBOX;
            configElement._elementPolicy = ELEMENT_POLICY.BASIC;
            configElement._description = "Extra Bytes";
            configElement._isHidden = false;
            configElement._isReadOnly = false;
            return configElement;
        }

        public override IBaseElement Clone()
        {
            UInt8ConfigElement clone = new UInt8ConfigElement();
            clone._min = this._min;
            clone._max = this._max;
            clone._value = this._value;
            // ControlSubStructArr is assigned as is, while the defaults get their own Clone and
            // the display types a new list, so editing the clone's display list does not affect
            // the original.
            clone.ControlSubStructArr = this.ControlSubStructArr;
            clone._defaultValue = this._defaultValue.Clone();
            clone._validDisplayTypes = new List<DISPLAY_TYPE>(this._validDisplayTypes);
            CopyCommonAttributes(clone);
            return clone;
        }

        /// <summary>
        /// Read only the default tags, doesn't copy them.
        /// </summary>
        /// <param name="defaultsEle"></param>
        /// <param name="configElement"></param>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref UInt8ConfigElement configElement)
        {
            try
            {
                if (null != defaultsEle)
                {
                    byte[] comparableDefaultData;
                    // The base default, looked up with a null dependency, is the reference that
                    // every entry is compared with.
                    configElement._defaultValue.GetDefaultDataBytes(null, out comparableDefaultData);
                    foreach (var node in defaultsEle.Elements())
                    {
                        var defaultAttribute = node.Attribute("default");
                        if (null != defaultAttribute)
                        {
                            // A default attribute holds one byte value.
                            byte[] defaultData = new byte[1] { ConverterUtils.ConvertStrValToByte(defaultAttribute.Value) };
                            // An entry equal to the base default is not stored, so only defaults
                            // that differ become dependencies.
                            if (comparableDefaultData == null || defaultData == null || !defaultData.SequenceEqual(comparableDefaultData))
                            {
                                // The dependency is built from the whole DEFAULTS child node, and
                                // the byte is stored under it as a non-array default.
                                DefaultDataDependencies dependency = new DefaultDataDependencies(node);
                                configElement._defaultValue.SetDefaultData(dependency, false, defaultData);
                            }
                        }
                        else
                        {
                            // Without a default attribute, an arrayDefault is read instead:
                            // comments are stripped and the hex string becomes bytes stored as an
                            // array default. A child with neither attribute is ignored.
                            defaultAttribute = node.Attribute("arrayDefault");
                            if (null != defaultAttribute)
                            {
                                string temStr = AvsFileParser.ClearCommentsInDescription(defaultAttribute.Value);
                                byte[] arrayDefaultData = ConverterUtils.ConvertHexStringToBytes(temStr);
                                if (comparableDefaultData == null || arrayDefaultData == null || !arrayDefaultData.SequenceEqual(comparableDefaultData))
                                {
                                    DefaultDataDependencies dependency = new DefaultDataDependencies(node);
                                    configElement._defaultValue.SetDefaultData(dependency, true, arrayDefaultData);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including one bad value among the entries, stops parsing with the
                // DEFAULTS XML in the message. Dependencies stored before the failure remain set.
                throw new Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }
        #endregion //Static Functions
    }
}

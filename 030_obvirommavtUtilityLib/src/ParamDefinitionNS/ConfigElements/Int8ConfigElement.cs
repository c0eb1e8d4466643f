/*
 * Models an 8-bit signed configuration parameter with a current value, a min/max range and a
 * default value that can vary by dependency. Instances come only from the two XML parsers or from
 * Clone, because the constructor is private. Setters convert text or doubles to sbyte and check
 * them against the stored range. A successful SetValue also pushes the new value to linked dynamic
 * arrays and formula-dependent elements. Display helpers render values as hex, Q-format helpers
 * scale by powers of two, and GenerateXml and GeneratePayload turn the element back into XML or a
 * single wire byte.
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
    /// Config element whose range, value and default are each stored in one signed byte; most
    /// conversion and validation is done by ConverterUtils and the base class.
    /// </summary>
    class Int8ConfigElement : ConfigElement
    {
        #region Public data

        #region Get, Set functions

        public sbyte Min { get { return _min; } }
        public sbyte Max { get { return _max; } }
        public sbyte Value { get { return _value; } }

        /// <summary>
        /// Returns the list built in the constructor or copied in Clone, not a copy, so callers
        /// share it with the element.
        /// </summary>
        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }

        #endregion

        /// <summary>
        /// "X2" on a negative sbyte prints its two's-complement byte, so a min of -128 is shown as
        /// "0x80" and -1 as "0xFF".
        /// </summary>
        public override string GetMinValue()
        {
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

        /// <summary>
        /// Scales the raw value by 2^-fractionBits. A plain Q factor such as "4" with _value 32
        /// gives 32 * 2^-4 = 2.0. A dotted form "integer.fraction" such as "1.6" uses only the
        /// fraction part, so 64 gives 64 / 64 = 1.0. An empty format returns the raw value
        /// unchanged.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }
            int qFactor;
            // Dotted formats are accepted only when they split into exactly two integers whose sum
            // is at most 7, the bits available beside the sign in an 8-bit value.
            if (_qFormatValue.Contains('.'))
            {
                int integerValue;
                int fractionValue;
                string[] values = _qFormatValue.Split(new char[] { '.' });
                if (values.Length == 2 && int.TryParse(values[0], out integerValue) && int.TryParse(values[1], out fractionValue) && (integerValue + fractionValue) <= 7)
                {
                    qFormattedValue = _value * (Math.Pow(2, -1 * fractionValue));
                    return true;
                }
                else
                {
                    qFormattedValue = 0;
                    return false;
                }
            }
            else
            {
                // A bare Q factor outside 0..7 or one that is not an integer makes the method
                // return false with 0 as the output.
                if (int.TryParse(_qFormatValue, out qFactor) && qFactor >= 0 && qFactor <= 7)
                {
                    qFormattedValue = _value * (Math.Pow(2, -1 * qFactor));
                    return true;
                }
                else
                {
                    qFormattedValue = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// Inverse of GetQFormattedValue: multiplies by 2^fractionBits, so 2.0 with Q factor "4"
        /// gives 32. It returns a double and does no rounding or range check against Min and Max.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }
            int qFactor;
            if (_qFormatValue.Contains('.'))
            {
                int integerValue;
                int fractionValue;
                string[] values = _qFormatValue.Split(new char[] { '.' });
                if (values.Length == 2 && int.TryParse(values[0], out integerValue) && int.TryParse(values[1], out fractionValue) && (integerValue + fractionValue) <= 7)
                {
                    value = input * (Math.Pow(2, fractionValue));
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
            else
            {
                if (int.TryParse(_qFormatValue, out qFactor) && qFactor >= 0 && qFactor <= 7)
                {
                    value = input * (Math.Pow(2, qFactor));
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
        }
        
        /// <summary>
        /// With a non-array default for the dependency, the first byte is read back as sbyte and
        /// printed in decimal, so byte 0xFE yields "-2". Array defaults are printed as a hex string
        /// of all their bytes. When no default bytes are found, the result is "0x0".
        /// </summary>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] defValue = null;
            if (_defaultValue.GetDefaultDataBytes(dependency, out defValue))
            {
                if (!_defaultValue.HasDefaultDataForArray(dependency))
                    return ((sbyte)defValue[0]).ToString();
                else
                {
                    string valueStr = ConverterUtils.ConvertBytesToHexString(defValue);
                    return valueStr;
                }
            }
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool status = false;
            doubleValue = 0;
            try
            {
                if (valueStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    doubleValue = sbyte.Parse(valueStr.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    doubleValue = Convert.ToDouble(valueStr);
                status = true;
            }
            catch { }
            return status;
        }

        /// <summary>
        /// With a bare Q factor, returns 20*log10(value / 2^q) rounded to two decimals. For
        /// example, _value 64 with q 6 gives 0 dB, and 127 with q 6 gives about 5.95 dB. With no Q
        /// format the raw value is returned, and with a dotted format the result is 0.
        /// </summary>
        public override double GetDbValue()
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }
            if (!_qFormatValue.Contains('.'))
            {
                double value = Convert.ToDouble(_value);
                int qFactor = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                return Math.Round(20 * Math.Log10(value / Math.Pow(2, qFactor)), 2);
            }
            return 0;
        }

        /// <summary>
        /// The new min is accepted only if it does not exceed the current max. With max 10, "20" is
        /// rejected and _min keeps its value. Conversion errors also end in false.
        /// </summary>
        public override bool SetMinValue(string minValueStr)
        {
            bool status = false;
            try
            {
                sbyte temp = ConverterUtils.ConvertStrValToSByte(minValueStr);
                if (temp <= _max)
                {
                    _min = temp;
                    status = true;
                }
                else
                    status = false;
            }
            catch { }

            return status;
        }

        /// <summary>
        /// Mirrors SetMinValue: the new max must be at least the current min, or nothing changes.
        /// </summary>
        public override bool SetMaxValue(string maxValueStr)
        {
            bool status = false;
            try
            {
                sbyte temp = ConverterUtils.ConvertStrValToSByte(maxValueStr);
                if (_min <= temp)
                {
                    _max = temp;
                    status = true;
                }
                else
                    status = false;
            }
            catch { }

            return status;
        }

        /// <summary>
        /// Sets both bounds at once so that a range can move past the old one. With a current range
        /// of 0..10, calling SetMinValue("20") alone fails because 20 &gt; 10, but this method
        /// accepts 20..30. Only the relation between the two new values is checked.
        /// </summary>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            bool status = false;
            try
            {
                sbyte tempMin = ConverterUtils.ConvertStrValToSByte(minValueStr);
                sbyte tempMax = ConverterUtils.ConvertStrValToSByte(maxValueStr);
                if (tempMin <= tempMax)
                {
                    _min = tempMin;
                    _max = tempMax;
                    status = true;
                }
                else
                    status = false;
            }
            catch { }
            return status;
        }

        /// <summary>
        /// Convert.ToSByte rounds to the nearest integer, with halves going to even, so 2.5 becomes
        /// 2. It throws on anything outside -128..127, which ends in false.
        /// </summary>
        public override bool SetValue(double doubleValue)
        {
            bool status = false;
            try
            {
                sbyte temp = Convert.ToSByte(doubleValue);
                // The value is stored before the range check, so an out-of-range number stays in
                // _value while the method returns false. IsValidValue() then reports it as
                // invalid.
                _value = temp;
                if (temp >= Min && temp <= Max)
                {
                    // Each linked dynamic array gets this value as its new length. The first array
                    // that refuses ends the method with false, and later arrays and formula
                    // dependents are not updated.
                    if (LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray ele in LinkedToElementsDynamicArr)
                        {
                            if (!ele.UpdateArrayLen(Name, (uint)_value))
                                return false;
                        }
                    }
                    // Formula-dependent elements recompute from this element after the array
                    // updates. A failure here also stops the loop early and returns false.
                    if (LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement ele in LinkedToElementsForFormulaOrDependent)
                        {
                            if (!ele.UpdateLinkedEleFormulaValue())
                                return false;
                        }
                    }
                    status = true;
                }
            }
            catch { }
            return status;
        }

        /// <summary>
        /// Same conversion and range check as SetValue(double), but nothing linked is updated. Use
        /// it when dependents must not be recalculated.
        /// </summary>
        public override bool SetValueOnly(double doubleValue)
        {
            bool status = false;
            try
            {
                sbyte temp = Convert.ToSByte(doubleValue);
                _value = temp;
                if (temp >= Min && temp <= Max)
                {
                    status = true;
                }
            }
            catch { }
            return status;
        }


        /// <summary>
        /// Converts a dB figure back to a raw value as 10^(dB/20) * 2^q. For example, 0 dB with q 6
        /// gives 64. With q 7 the result is 128, which overflows sbyte and returns false.
        /// </summary>
        public override bool SetDbValue(string doubleValueStr)
        {
            bool status = false;
            try
            {
                double dbValue = Convert.ToDouble(doubleValueStr);
                if (String.IsNullOrEmpty(_qFormatValue))
                {
                    _value = Convert.ToSByte(dbValue);
                }
                else
                {
                    // Dotted Q formats are not supported for dB input, and the value is left
                    // unchanged.
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int qFactor = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    _value = Convert.ToSByte((Math.Pow(10.0, dbValue / 20.0)) * Math.Pow(2, qFactor));
                }
                // No range check is made here, so any value that fits in sbyte is stored and
                // reported as success.
                status = true;
            }
            catch { }
            return status;
        }

        /// <summary>
        /// String form of SetValue. It stores the value first, then range-checks it and propagates
        /// to linked arrays and formula elements with the same early exit on the first failure.
        /// </summary>
        public override bool SetValue(string valueStr)
        {
            bool status = false;
            try
            {
                sbyte temp = ConverterUtils.ConvertStrValToSByte(valueStr);
                _value = temp;
                if (temp >= Min && temp <= Max)
                {
                    if (LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray ele in LinkedToElementsDynamicArr)
                        {
                            if (!ele.UpdateArrayLen(Name, (uint)_value))
                                return false;
                        }
                    }
                    if (LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement ele in LinkedToElementsForFormulaOrDependent)
                        {
                            if (!ele.UpdateLinkedEleFormulaValue())
                                return false;
                        }
                    }
                    status = true;
                }
            }
            catch { }
            return status;
        }

        /// <summary>
        /// Compares as numbers after conversion, not as text. A string that cannot be converted
        /// gives false.
        /// </summary>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool status = false;
            try
            {
                sbyte otherValue = ConverterUtils.ConvertStrValToSByte(otherValueStr);
                status = otherValue == _value; //compare values
            }
            catch
            {}
            return status;
        }

        /// <summary>
        /// Both strings are converted to sbyte before comparing, and a conversion failure on either
        /// one gives false.
        /// </summary>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool status = false;
            try
            {
                sbyte str1 = ConverterUtils.ConvertStrValToSByte(string1);
                sbyte str2 = ConverterUtils.ConvertStrValToSByte(string2);
                status = str1 == str2; //compare values
            }
            catch { }
            return status;
        }

        /// <summary>
        /// Checks the stored value against the stored bounds. It is false after a setter kept an
        /// out-of-range value.
        /// </summary>
        public override bool IsValidValue()
        {
            if (_value >= _min && _value <= _max)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Tests a candidate against the stored range without changing _value. Text that cannot be
        /// converted counts as invalid.
        /// </summary>
        public override bool IsValidValue(string valueStr)
        {
            bool status = false;
            try
            {
                sbyte temp = ConverterUtils.ConvertStrValToSByte(valueStr);
                if (temp >= _min && temp <= _max)
                    return true;
                else
                    return false;
            }
            catch { }
            return status;
        }

        /// <summary>
        /// The stored _min and _max play no part here.
        /// </summary>
        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool status = false;
            try
            {
                // The value is tested against the min and max parsed from the arguments.
                sbyte min = ConverterUtils.ConvertStrValToSByte(minValueStr);
                sbyte max = ConverterUtils.ConvertStrValToSByte(maxValueStr);
                sbyte temp = ConverterUtils.ConvertStrValToSByte(valueStr);
                if (temp >= min && temp <= max)
                    return true;
                else
                    return false;
            }
            catch { }
            return status;
        }

        /// <summary>
        /// The cast keeps the two's-complement bit pattern, so -1 is sent as 0xFF.
        /// </summary>
        public override bool GeneratePayload(out byte[] payload)
        {
            payload = new byte[1] { (byte)_value };
            return true;
        }

        /// <summary>
        /// Adds type, min, max and default attributes to the node built by the base class, and
        /// returns false without touching the node if the base fails. Min and max are written as
        /// decimal sbyte values. The default is the dependency-free value from GetDefaultValueStr.
        /// </summary>
        public override bool GenerateXml(out XElement node)
        {
            if (base.GenerateXml(out node))
            {
                // Generate XML for: type
                XAttribute typeAttrib = new XAttribute("type", "int8");
                node.Add(typeAttrib);
                // Generate XML for: min
                XAttribute minAttrib = new XAttribute("min", _min);
                node.Add(minAttrib);
                // Generate XML for: max
                XAttribute maxAttrib = new XAttribute("max", _max);
                node.Add(maxAttrib);
                // Generate XML for: default value
                XAttribute defValAttrib = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defValAttrib);

                // Generate defaults dependency XML  
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Two Int8 elements count as equal when their bounds match. Current value, default and
        /// base attributes are not compared.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is Int8ConfigElement)
            {
                Int8ConfigElement otherInt8Var = other as Int8ConfigElement;
                if (this.Min == otherInt8Var.Min && this.Max == otherInt8Var.Max)
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Private, so elements are built only by the parsers and Clone. Bounds and value start at
        /// 0 until a parser sets them, which means a node without min and max attributes gets the
        /// range 0..0.
        /// </summary>
        private Int8ConfigElement() : base(ELEMENT_TYPE.INT8) 
        {
            _validDisplayTypes = new List<DISPLAY_TYPE>() { DISPLAY_TYPE.CHECKBOX, DISPLAY_TYPE.DB_TEXTBOX, DISPLAY_TYPE.DROPDOWN, DISPLAY_TYPE.SLIDER, DISPLAY_TYPE.TEXTBOX, DISPLAY_TYPE.FORMULA};
        }


        #region Comparisons

        /// <summary>
        /// Differences found by the base class take priority. Only when the base reports SAME are
        /// the type and then the bounds checked, and a bounds difference is reported as
        /// ELEMENT_MIN_MAX.
        /// </summary>
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            DIFF_CODE diffCode = base.CompareTo(otherBase);
            if (diffCode == DIFF_CODE.SAME)
            {
                if (!(otherBase is Int8ConfigElement))
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                Int8ConfigElement otherInt8Var = otherBase as Int8ConfigElement;
                if (this.Min == otherInt8Var.Min && this.Max == otherInt8Var.Max)
                {
                    return DIFF_CODE.SAME;
                }
                else
                    return DIFF_CODE.ELEMENT_MIN_MAX;
            }
            else
                return diffCode;
        }

        /// <summary>
        /// Adds an Int8-specific type check only after the base type comparison succeeds. Otherwise
        /// the base result is returned unchanged.
        /// </summary>
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            DIFF_CODE diff_code = base.CompareElementType(otherBase);
            if (diff_code == DIFF_CODE.SAME)
            {
                if (!(otherBase is Int8ConfigElement))
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            return diff_code;
        }

        #endregion

        #region Copy

        /// <summary>
        /// The base copy runs before the type check, so a non-Int8 source still has its common
        /// attributes copied even though the result is ELEMENT_INTERFACE_TYPE.
        /// </summary>
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            DIFF_CODE diff = base.CopyFrom(otherBase);

            if (!(otherBase is Int8ConfigElement))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            Int8ConfigElement otherInt8 = otherBase as Int8ConfigElement;

            // Bounds are passed as decimal strings and copied together, which avoids the ordering
            // failure of the separate min and max setters. The current value is not copied.
            bool status = this.SetMinMaxValue(otherInt8.Min.ToString(), otherInt8.Max.ToString());
            if (status)
                return diff;
            else
                return DIFF_CODE.ELEMENT_MIN_MAX;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Bounds and value are copied directly, bypassing the setter checks. The default data is
        /// cloned and the display-type list is rebuilt, so changing either leaves the source alone.
        /// ControlSubStructArr is assigned, not cloned.
        /// </summary>
        public override IBaseElement Clone()
        {
            Int8ConfigElement clone = new Int8ConfigElement();
            clone._min = this._min;
            clone._max = this._max;
            clone._value = this._value;
            clone.ControlSubStructArr = this.ControlSubStructArr;
            clone._defaultValue = this._defaultValue.Clone();
            clone._validDisplayTypes = new List<DISPLAY_TYPE>(this._validDisplayTypes);
            // Common base-class attributes are copied last, onto the new instance.
            this.CopyCommonAttributes(clone);
            return clone;
        }

        #endregion

        #endregion

        /// <summary>
        /// Reads attributes first, then common child nodes, then BITFIELD defaults, the zero
        /// fallback, DEFAULTS dependencies and finally the child list. This order matters: a
        /// complete BITFIELD set replaces the default attribute, and ParseDefaultDependencies needs
        /// _defaultValue to be non-null.
        /// </summary>
        public static Int8ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            Int8ConfigElement config_element = new Int8ConfigElement();
            foreach (XAttribute attrib in configElementNode.Attributes())
            {
                switch (attrib.Name.LocalName)
                {
                    case "min":
                        // Min and max conversion errors are not caught here and reach the caller
                        // unchanged.
                        config_element._min = ConverterUtils.ConvertStrValToSByte(attrib.Value);
                        break;
                    case "max":
                        config_element._max = ConverterUtils.ConvertStrValToSByte(attrib.Value);
                        break;
                    case "default":
                        try
                        {
                            byte[] defaultValue = new byte[1] { (byte)ConverterUtils.ConvertStrValToSByte(attrib.Value) };
                            config_element._defaultValue = new DefaultData(false, defaultValue);
                        }
                        catch (Exception)
                        {
                            // Any conversion failure is rethrown with the whole node text so the
                            // bad entry can be found. The original exception message is dropped.
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        break;
                    default:
                        // A ref argument must have exactly the parameter's type, so the element is
                        // passed through a local typed as ConfigElement.
                        ConfigElement other_config_element = config_element;
                        ConfigElement.ParseCommonAvsAttribute(attrib, ref other_config_element);
                        break;
                }
            }

            {
                ConfigElement config_element1 = config_element;
                ConfigElement.ParseCommonChildNodes(ref configElementNode, ref config_element1);
            }

            //BITFIELD
            IEnumerable<XElement> bitFields = configElementNode.Elements("BITFIELD");
            // Each bitfield's default is merged into an accumulated value that starts at "0x0". If
            // any BITFIELD lacks bitMask or default, the whole merged result is discarded and the
            // earlier default stays.
            if (bitFields != null && bitFields.Count() > 0)
            {
                try
                {
                    string defStr = "0x0";
                    bool status = true;
                    foreach (XElement bitEle in bitFields)
                    {
                        string bitMask = "";
                        string value = "";
                        if (bitEle.Attribute("bitMask") != null && bitEle.Attribute("default") != null)
                        {
                            bitMask = bitEle.Attribute("bitMask").Value;
                            value = bitEle.Attribute("default").Value;
                            defStr = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.INT8, defStr, bitMask, value);
                        }
                        else
                        {
                            status = false;
                            break;
                        }
                    }

                    if (status)
                    {
                        // The merged bitfield default replaces any value from the default
                        // attribute.
                        sbyte defValue = ConverterUtils.ConvertStrValToSByte(defStr);
                        byte[] defaultValue = new byte[1] { (byte)defValue };
                        config_element._defaultValue = new DefaultData(false, defaultValue);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Cannot parse default values from bitfield. " + e.Message + 
                        "\r\n" + configElementNode.ToString());
                }
            }

            // Without a default attribute or a complete BITFIELD set, the default becomes 0.
            if (config_element._defaultValue == null)
            {
                //Setting default value to 0. This is a case when user has not specified default value in xml
                byte[] defaultValue = new byte[1] { 0 };
                config_element._defaultValue = new DefaultData(false, defaultValue);
            }

            //DEFAULTS
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            // Runs after the zero fallback, so the dependency parser can always read the base
            // default bytes.
            ParseDefaultDependencies(defaultsEle, ref config_element);

            //populate children
            foreach (XElement childEle in configElementNode.Elements())
            {
                if (childEle != defaultsEle)
                    config_element._children.Add(childEle);
            }
            return config_element;
        }

        /// <summary>
        /// Same overall flow as ParseFromAvsXml, but min and max are parsed locally, BITFIELD is
        /// not handled, and LINK_TO elements register linked element names.
        /// </summary>
        public static Int8ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            Int8ConfigElement config_element = new Int8ConfigElement();
            foreach (XAttribute attrib in configElementNode.Attributes())
            {
                switch (attrib.Name.LocalName)
                {
                    case "min":
                        #region min
                        string minString = configElementNode.Attribute("min").Value;
                        // Hex detection looks for "0x" anywhere in the text, but only the first
                        // two characters are removed. Hex digits are read as two's complement, so
                        // "0xFF" gives -1. Parse errors are not caught.
                        if (minString.Contains("0x") || minString.Contains("0X"))
                        {
                            minString = minString.Substring(2);
                            config_element._min = sbyte.Parse(minString, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            config_element._min = sbyte.Parse(minString);
                        }
                        #endregion
                        break;
                    case "max":
                        #region max
                        string maxString = configElementNode.Attribute("max").Value;
                        if (maxString.Contains("0x") || maxString.Contains("0X"))
                        {
                            maxString = maxString.Substring(2);
                            config_element._max = sbyte.Parse(maxString, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            config_element._max = sbyte.Parse(maxString);
                        }
                        #endregion
                        break;
                    case "default":
                        #region default
                        try
                        {
                            byte[] defaultValue = new byte[1] { (byte)ConverterUtils.ConvertStrValToSByte(attrib.Value) };
                            config_element._defaultValue = new DefaultData(false, defaultValue);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                        }
                        #endregion
                        break;
                    default:
                        ConfigElement other_config_element = config_element;
                        ConfigElement.ParseCommonQWSPAttribute(attrib, ref other_config_element);
                        break;
                }
            }

            {
                ConfigElement config_element1 = config_element;
                ConfigElement.ParseCommonChildNodes(ref configElementNode, ref config_element1);
            }

            if (config_element._defaultValue == null)
            {
                // setting default value to 0. This is a case when user has not specified default value in xml
                byte[] defaultValue = new byte[1] { 0 };
                config_element._defaultValue = new DefaultData(false, defaultValue);
            }

            //LINK_TO
            IEnumerable<XElement> linkEles = configElementNode.Elements("LINK_TO");
            if (linkEles != null)
            {
                foreach (XElement linkEle in linkEles)
                {
                    XAttribute linkEleName = linkEle.Attribute("name");
                    XAttribute timeStr = linkEle.Attribute("times");
                    if (linkEleName != null)
                    {
                        string name = linkEleName.Value;
                        string times = "1";
                        if (timeStr != null)
                        {
                            times = timeStr.Value;
                        }
                        config_element.AddLinkedToElementNames(name, times);
                    }
                }
            }

            //DEFAULTS
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref config_element);

            //populate children
            foreach (XElement childEle in configElementNode.Elements())
            {
                // LINK_TO and DEFAULTS elements are left out of the child list, and every other
                // child is kept.
                if (childEle != defaultsEle && !childEle.Name.LocalName.Equals("LINK_TO"))
                    config_element._children.Add(childEle);
            }

            return config_element;
        }

        #region Private data

        /// <summary>
        /// Raw bounds and current value, all signed 8-bit. Nothing in the class enforces _min &lt;=
        /// _max when the parsers or Clone write these fields directly.
        /// </summary>
        private sbyte _min;
        private sbyte _max;
        private sbyte _value;

        private IList<DISPLAY_TYPE> _validDisplayTypes;

        #endregion

        /// <summary>
        /// Reads the dependency-free default, then walks the DEFAULTS children. A scalar "default"
        /// or a hex "arrayDefault" is stored against the dependency described by that child, but
        /// only when its bytes differ from the base default. A child with the same value as the
        /// base adds nothing.
        /// </summary>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref Int8ConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] oldDefValue;
                    configElement._defaultValue.GetDefaultDataBytes(null, out oldDefValue);
                    foreach (XElement defEle in defaultsEle.Elements())
                    {
                        XAttribute defAttrib = defEle.Attribute("default");
                        if (defAttrib != null)
                        {
                            // A scalar default is stored as one byte holding the sbyte's bit
                            // pattern, with the array flag false.
                            byte[] newDefValue = new byte[1] { (byte)ConverterUtils.ConvertStrValToSByte(defAttrib.Value) };
                            if (oldDefValue == null || newDefValue == null || (!Enumerable.SequenceEqual(newDefValue, oldDefValue)))
                            {
                                DefaultDataDependencies defaultDepInfo = new DefaultDataDependencies(defEle);
                                configElement._defaultValue.SetDefaultData(defaultDepInfo, false, newDefValue);
                            }
                        }
                        else
                        {
                            defAttrib = defEle.Attribute("arrayDefault");
                            if (defAttrib != null)
                            {
                                //Clear for _DEFAULTS
                                string buffer = AvsFileParser.ClearCommentsInDescription(defAttrib.Value);
                                //Let's not worry about whitespace and commas. We want to user to be able to provide some kind of format in the value string.
                                //On the other hand, we need the total number of bytes to match as well as the hexadecimal bytes.
                                byte[] newDefValue = ConverterUtils.ConvertHexStringToBytes(buffer);
                                if (oldDefValue == null || newDefValue == null || (!Enumerable.SequenceEqual(newDefValue, oldDefValue)))
                                {
                                    DefaultDataDependencies defaultDepInfo = new DefaultDataDependencies(defEle);
                                    configElement._defaultValue.SetDefaultData(defaultDepInfo, true, newDefValue);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Every failure inside the loop is reported with the text of the whole DEFAULTS
                // element, and the original exception is discarded.
                throw new Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }

    }
}

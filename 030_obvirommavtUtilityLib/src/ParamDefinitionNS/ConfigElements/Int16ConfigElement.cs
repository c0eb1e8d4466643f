/*
 * Models a configuration parameter stored as a signed 16-bit integer, with a min/max range, a
 * current value, and a default that can vary by dependency. Instances are created only by the
 * static parsers or by Clone. Each parser reads a definition XML element and fills in the range,
 * the default (possibly built from bitfields), the dependency defaults, the links and any leftover
 * child nodes. After that, setters turn strings or doubles into Int16, store the value, check it
 * against the range and push the change to linked dynamic arrays and formula elements. Q-format
 * and dB helpers scale the raw value by powers of two using the inherited _qFormatValue string,
 * and GenerateXml and GeneratePayload write the element back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Globalization;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.DefaultDataNS;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    class Int16ConfigElement : ConfigElement
    {
        #region Attributes
        // member attributes
        private Int16 _min;
        /// <summary>
        /// The setters keep _min &lt;= _max, but the parsers assign both fields straight from the
        /// XML without that check. If an attribute is absent, the field keeps its default of 0.
        /// </summary>
        private Int16 _max;
        /// <summary>
        /// No parser assigns this field, so it starts at 0 until one of the setters runs; the
        /// default lives separately in _defaultValue.
        /// </summary>
        private Int16 _value;
        /// <summary>
        /// Filled once by the private constructor; Clone gives the copy its own list, so changing
        /// one element's list never affects another.
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        public Int16 Min { get { return _min; } }
        public Int16 Max { get { return _max; } }
        public Int16 Value { get { return _value; } }

        public override IList<DISPLAY_TYPE> ValidDisplayTypes { get { return _validDisplayTypes; } }

        #endregion

        #region Functions

        #region Get_Functions
        /// <summary>
        /// Gets the Min value
        /// </summary>
        /// <returns>Min value as a formatted string</returns>
        public override string GetMinValue()
        {
            // X4 on a signed Int16 gives the two's-complement bit pattern, so -1 becomes "0xFFFF"
            // and 255 becomes "0x00FF".
            return "0x" + _min.ToString("X4");
        }

        /// <summary>
        /// Gets the Max value
        /// </summary>
        /// <returns>Max value as a formatted string</returns>
        public override string GetMaxValue()
        {
            return "0x" + _max.ToString("X4");
        }

        /// <summary>
        /// Gets the current value of the element as a formatted string
        /// </summary>
        /// <returns>current value as a formatted string</returns>
        public override string GetValue()
        {
            // Same fixed four-digit hex form as the min and max getters, so all three strings can
            // be compared or parsed the same way.
            return "0x" + _value.ToString("X4");
        }

        /// <summary>
        /// Turns the raw integer into a real number by multiplying by 2^-n, where n is the
        /// fractional bit count read from _qFormatValue. It returns false and sets the output to 0
        /// when the Q format cannot be read.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            // With no Q format set, the raw integer is returned unchanged and the call counts as a
            // success.
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }

            int result;
            //Case 1 -No decimal in qformat
            if (!_qFormatValue.Contains('.'))
            {
                // A plain Q format "n" must be an integer from 0 to 15. For example, "15" with
                // _value 16384 gives 16384 * 2^-15 = 0.5, while "16" or "-1" is rejected.
                if (!int.TryParse(_qFormatValue, out result) || 0 > result || 15 < result)
                {
                    //Invalid Q format value
                    qFormattedValue = 0;
                    return false;
                }

                qFormattedValue = _value * Math.Pow(2, (-1 * result));
                return true;
            }

            //case 2 - Decimal in Qformat

            int m, n;
            // For the form "m.n", only n scales the value, and m + n must not exceed 15. For
            // example, "1.14" with _value 16384 gives 1.0, while "1.15" fails because the sum is
            // 16. Any text with more than one dot splits into more than two parts and fails.
            string[] splitResult = _qFormatValue.Split(new char[] { '.' });
            if (splitResult.Length == 2 && int.TryParse(splitResult[0], out m) &&
                int.TryParse(splitResult[1], out n) && (m + n) <= 15)
            {
                qFormattedValue = _value * Math.Pow(2, (-1 * n));
                return true;
            }

            // Reached when the dotted form has the wrong number of parts, a part is not an
            // integer, or m + n is over 15.
            qFormattedValue = 0;
            return false;

        }

        /// <summary>
        /// Inverse of GetQFormattedValue: divides by 2^-n, which is the same as multiplying by 2^n,
        /// under the same rules for reading the Q format. The result is not rounded or
        /// range-checked, so a caller must still convert it to Int16 (for example through
        /// SetValue(double)).
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                // With no Q format, the input passes through unchanged, matching the pass-through
                // in GetQFormattedValue.
                value = Convert.ToDouble(input);
                return true;
            }


            int result;
            //Case 1 -No decimal in qformat
            if (!_qFormatValue.Contains('.'))
            {
                if (!int.TryParse(_qFormatValue, out result) || 0 > result || 15 < result)
                {
                    //Invalid Q format value
                    value = 0;
                    return false;
                }

                // For example, Q format "15" and input 0.5 give 0.5 / 2^-15 = 16384.
                value = input / Math.Pow(2, (-1 * result));
                return true;
            }

            //case 2 - Decimal in Qformat

            int m, n;
            string[] splitResult = _qFormatValue.Split(new char[] { '.' });
            if (splitResult.Length == 2 && int.TryParse(splitResult[0], out m) &&
                int.TryParse(splitResult[1], out n) && (m + n) <= 15)
            {
                // For the form "m.n", only n is used again. For example, "1.14" with input 1.0
                // gives 16384.
                value = input / Math.Pow(2, (-1 * n));
                return true;
            }

            value = 0;
            return false;
        }
        #endregion

        /// <summary>
        /// Gets the default value
        /// </summary>
        /// <returns>string containing the default value</returns>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            // Looks up the default bytes for the given dependency; GenerateXml passes null to get
            // the plain default.
            byte[] defaultDataBytes = null;
            if (_defaultValue.GetDefaultDataBytes(dependency, out defaultDataBytes))
            {
                if (_defaultValue.HasDefaultDataForArray(dependency))
                {
                    // Array defaults are rendered as a hex byte string, because they may hold more
                    // than the two bytes of one Int16.
                    string ret = ConverterUtils.ConvertBytesToHexString(defaultDataBytes);
                    return ret;
                }
                else
                {
                    // A scalar default is read back as an Int16 in decimal, using the same
                    // platform byte order that BitConverter.GetBytes used when the parsers stored
                    // it.
                    return BitConverter.ToInt16(defaultDataBytes, 0).ToString();
                }
            }
            else
            {
                // The fallback is hex, while a found scalar default is decimal, so callers can get
                // either notation.
                return "0x0";
            }
        }

        /// <summary>
        /// Gets the given value string in floating point number format
        /// </summary>
        /// <param name="valueStr">input string to be evaluated</param>
        /// <param name="doubleValue">floating point format of the current value</param>
        /// <returns>true if successful</returns>
        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            Boolean retVal = false;
            doubleValue = 0;

            try
            {
                // The prefix test ignores case, so both "0x" and "0X" take the hex path. A null
                // string throws here and the catch turns it into false.
                if (valueStr.StartsWith("0x", true, null))
                {
                    // Hex text is parsed as a signed Int16, so "0xFFFF" gives -1.0, and "0x10000"
                    // overflows, is caught, and returns false.
                    doubleValue = Int16.Parse(valueStr.Substring(2), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }
                retVal = true;
            }
            catch
            {

            }

            return retVal;
        }

        /// <summary>
        /// Gets the value of the element expressed in dB using the
        /// Q format, or the plain value if no Q format is set
        /// </summary>
        /// <returns>current value expressed in dB as Double</returns>
        public override double GetDbValue()
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }
            else if (!_qFormatValue.Contains('.'))
            {
                // For example, Q format "14" with _value 16384 gives 20 * log10(1) = 0 dB, and
                // _value 8192 gives about -6.02. A raw value of 0 gives negative infinity, and a
                // negative value gives NaN.
                double dValue = Convert.ToDouble(_value);
                // Unlike the Q-format helpers, this path does not limit q to 0..15; the text is
                // parsed as a double and rounded to an int.
                int qFormatValue = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                return Math.Round((20 * Math.Log10(dValue / Math.Pow(2, qFormatValue))), 2);
            }
            return 0;
        }

        #region Set_Functions

        /// <summary>
        /// Sets the Min to the given value
        /// </summary>
        /// <returns>true if successful</returns>
        public override bool SetMinValue(string minValueStr)
        {
            // Parsing errors from the converter are caught below, so a bad string simply leaves
            // _min unchanged and returns false.
            Boolean retVal = false;
            try
            {
                Int16 minVal = ConverterUtils.ConvertStrValToInt16(minValueStr);
                // A new minimum is accepted only if it does not exceed the current maximum, which
                // keeps _min <= _max.
                if (minVal <= _max)
                {
                    _min = minVal;
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Sets the Max to the given value
        /// </summary>
        /// <returns>true if successful</returns>
        public override bool SetMaxValue(string maxValueStr)
        {
            Boolean retVal = false;
            try
            {
                Int16 maxVal = ConverterUtils.ConvertStrValToInt16(maxValueStr);
                // A new maximum is accepted only if it is at least the current minimum.
                if (_min <= maxVal)
                {
                    _max = maxVal;
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Sets the Min & Max to the given values
        /// </summary>
        /// <returns>true if successful</returns>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            // Both bounds are checked against each other rather than against the old values. This
            // lets a range be moved entirely in one call, which two separate SetMinValue and
            // SetMaxValue calls could reject partway through.
            Boolean retVal = false;

            try
            {
                Int16 minVal = ConverterUtils.ConvertStrValToInt16(minValueStr);
                Int16 maxVal = ConverterUtils.ConvertStrValToInt16(maxValueStr);

                // If either string fails to parse, the exception skips this block, so the two
                // bounds are updated together or not at all.
                if (minVal <= maxVal)
                {
                    _min = minVal;
                    _max = maxVal;
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Sets the element's current value to the given value
        /// </summary>
        /// <param name="doubleValue">the new value as a double format</param>
        /// <returns>true if successful</returns>
        public override bool SetValue(double doubleValue)
        {
            Boolean retVal = false;

            try
            {
                // Convert.ToInt16 rounds to the nearest integer, with halves going to the even
                // number (2.5 gives 2, 3.5 gives 4). Values outside -32768..32767 throw, are
                // caught, and return false.
                Int16 valInInt = Convert.ToInt16(doubleValue);
                // The value is stored before the range check, so an out-of-range value is still
                // kept; only the return value reports that it is out of range.
                _value = valInInt;
                if (valInInt >= Min && valInInt <= Max)
                {
                    //update the link to elements
                    if (LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray aDynamicArr in LinkedToElementsDynamicArr)
                        {
                            // Each linked dynamic array is told its new length under this
                            // element's name. The first one that refuses ends the method with
                            // false, leaving _value changed and any earlier arrays already
                            // updated.
                            if (aDynamicArr.UpdateArrayLen(this.Name, (uint)_value) == false)
                            {
                                return false;
                            }
                        }
                    }

                    if (LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement aElement in LinkedToElementsForFormulaOrDependent)
                        {
                            // Dependent elements then recompute their formula values. This runs
                            // after the array updates, and it stops at the first failure in the
                            // same way.
                            if (aElement.UpdateLinkedEleFormulaValue() == false)
                            {
                                return false;
                            }
                        }
                    }
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Sets the element's current value to the given value
        /// </summary>
        /// <param name="doubleValue">the new value as a double format</param>
        /// <returns>true if successful</returns>
        public override bool SetValueOnly(double doubleValue)
        {
            Boolean retVal = false;

            try
            {
                // Same conversion and range check as SetValue(double), but linked arrays and
                // formula elements are not notified, so they may fall out of step with this value.
                Int16 valInInt = Convert.ToInt16(doubleValue);
                _value = valInInt;
                if (valInInt >= Min && valInInt <= Max)
                {
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }
        /// <summary>  
        /// set value from a string to be treated fully as double value
        /// </summary>
        public override bool SetDbValue(string doubleValueStr)
        {
            Boolean retVal = false;
            try
            {
                // The input is a dB level. With no Q format it is stored directly as an integer;
                // with a whole-number Q format q it is converted back to raw as 10^(dB/20) * 2^q,
                // the inverse of GetDbValue.
                double doubleValue = Convert.ToDouble(doubleValueStr);
                if (String.IsNullOrEmpty(_qFormatValue))
                {
                    _value = Convert.ToInt16(doubleValue);
                }
                else
                {
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int qFormatValue = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // For example, 0 dB with q = 14 gives 16384, while 0 dB with q = 15 gives
                    // 32768, which overflows Int16 and returns false. No min/max check or link
                    // update is done on this path.
                    _value = Convert.ToInt16((Math.Pow(10, (doubleValue / 20))) * Math.Pow(2, qFormatValue));
                }
                retVal = true;
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Sets the element's current value to the given value
        /// </summary>
        /// <param name="valueStr">the new value in the formatted form
        /// recognized by the element</param>
        /// <returns>true if successful</returns>
        public override bool SetValue(string valueStr)
        {
            Boolean retVal = false;

            try
            {
                // Same flow as SetValue(double), except the string is turned into Int16 by
                // ConverterUtils, so parsing failures also end in false.
                Int16 valInInt = ConverterUtils.ConvertStrValToInt16(valueStr);
                _value = valInInt;
                if (valInInt >= Min && valInInt <= Max)
                {
                    //update the link to elements
                    if (LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray aDynamicArr in LinkedToElementsDynamicArr)
                        {
                            if (aDynamicArr.UpdateArrayLen(this.Name, (uint)_value) == false)
                            {
                                return false;
                            }
                        }
                    }

                    if (LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement aElement in LinkedToElementsForFormulaOrDependent)
                        {
                            if (aElement.UpdateLinkedEleFormulaValue() == false)
                            {
                                return false;
                            }
                        }
                    }
                    retVal = true;
                }
            }
            catch
            {
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Checks whether given value is equivalent to the current value
        /// </summary>
        /// <param name="otherValueStr">the other value to be checked
        /// as a formatted string</param>
        /// <returns>true if yes otherwise false</returns>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            Boolean retVal = false;
            try
            {
                // The comparison is numeric, so different spellings of the same number are treated
                // as equal, as long as the converter accepts both.
                Int16 valInInt = ConverterUtils.ConvertStrValToInt16(otherValueStr);

                retVal = (valInInt == _value);
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Checks whether given values are equivalent
        /// </summary>
        /// <param name="string1">first string in formatted format</param>
        /// <param name="string2">second string in formatted format</param>
        /// <returns>true if yes otherwise false</returns>
        public override bool AreValuesEqual(string string1, string string2)
        {
            Boolean retVal = false;

            try
            {
                // If either string fails to parse, the result is false, even if the two strings
                // are identical.
                Int16 string1Val = ConverterUtils.ConvertStrValToInt16(string1);
                Int16 string2Val = ConverterUtils.ConvertStrValToInt16(string2);

                retVal = (string1Val == string2Val);
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Checks whether the current value of the element is
        /// valid or not
        /// </summary>
        /// <returns>true if valid otherwise false</returns>
        public override bool IsValidValue()
        {
            // Checks the stored value against the stored range; it can be false because the
            // setters keep out-of-range values.
            return ((_value >= _min) && (_value <= _max));
        }

        /// <summary>
        /// Checks whether given value is valid for the
        /// element
        /// </summary>
        /// <param name="valueStr">the value to be checked
        /// in the formatted form</param>
        /// <returns>true if valid otherwise false</returns>
        public override bool IsValidValue(string valueStr)
        {
            Boolean retVal = false;
            try
            {
                Int16 valInInt = ConverterUtils.ConvertStrValToInt16(valueStr);
                // A string that fails to parse counts as invalid rather than throwing.
                return ((valInInt >= _min ) && (valInInt <= _max));
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Checks whether given value is valid for the
        /// element
        /// </summary>
        /// <param name="valueStr">string value to be checked
        /// in String format</param>
        /// <returns>true if valid otherwise false</returns>
        public override bool IsValidValue(String minValueStr, String maxValueStr, String valueStr)
        {
            Boolean retVal = false;
            try
            {
                Int16 min = ConverterUtils.ConvertStrValToInt16(minValueStr);
                Int16 max = ConverterUtils.ConvertStrValToInt16(maxValueStr);
                // The value is parsed with ConvertStringToI16, while the bounds use
                // ConvertStrValToInt16.
                Int16 valInInt = ConverterUtils.ConvertStringToI16(valueStr);
                // The range check uses the min and max parsed from the arguments.
                return ((valInInt >= min) && (valInInt <= max));
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Generates payload using the current value
        /// </summary>
        /// <param name="payload">variable to receive the payload</param>
        /// <returns>true if successful</returns>
        public override bool GeneratePayload(out byte[] payload)
        {
            // Always two bytes in the platform's byte order; on a little-endian machine, 0x1234
            // becomes {0x34, 0x12}.
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        /// <summary>
        /// Generates the element's xml corresponding to
        /// the current value
        /// </summary>
        /// <param name="node">The generated xml element node</param>
        /// <returns>true if successful, otherwise false</returns>
        public override bool GenerateXml(out XElement node)
        {
            // The base class builds the node first; this override only adds the Int16-specific
            // attributes to it.
            if (base.GenerateXml(out node))
            {
                XAttribute typeAttr = new XAttribute("type", "int16");
                node.Add(typeAttr);
                // XAttribute writes the Int16 min and max as decimal text, while GetMinValue and
                // GetMaxValue return hex.
                XAttribute minAttr = new XAttribute("min", _min);
                node.Add(minAttr);
                XAttribute maxAttr = new XAttribute("max", _max);
                node.Add(maxAttr);
                // The default written is the one with no dependency; defaults that vary by
                // dependency are written separately as the stored DEFAULTS XML just below.
                XAttribute defAttr = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defAttr);
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    // The dependency XML is stored as text and parsed again on each call;
                    // malformed text would make XElement.Parse throw from this method.
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the other element to check whether both are of same type
        /// and whether both have same other characteristics
        /// </summary>
        /// <param name="other">other IBaseElement type</param>
        /// <returns>true if equal otherwise false</returns>
        public override bool Equals(IBaseElement other)
        {
            if (other is Int16ConfigElement)
            {
                Int16ConfigElement otherInt16 = (other as Int16ConfigElement);

                // Only the type and the range are compared; the current value and the default play
                // no part.
                return (Min == otherInt16.Min && Max == otherInt16.Max);
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from the two parsers and Clone; every instance is tagged
        /// as ELEMENT_TYPE.INT16 and gets the same list of display types.
        /// </summary>
        private Int16ConfigElement()
            : base(ELEMENT_TYPE.INT16)
        {
            _validDisplayTypes = new List<DISPLAY_TYPE>(new DISPLAY_TYPE[] {
                                                                         DISPLAY_TYPE.CHECKBOX,
                                                                         DISPLAY_TYPE.DB_TEXTBOX,
                                                                         DISPLAY_TYPE.DROPDOWN,
                                                                         DISPLAY_TYPE.SLIDER,
                                                                         DISPLAY_TYPE.TEXTBOX,
                                                                         DISPLAY_TYPE.FORMULA
                                                                     });
        }


        #endregion

        #region Compare_Functions
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            // The base comparison runs first, and only a SAME result from it leads to the Int16
            // checks. This gives priority to base differences over interface-type and range
            // differences.
            DIFF_CODE retCode = base.CompareTo(otherBase);
            if (retCode == DIFF_CODE.SAME)
            {
                if ((otherBase is Int16ConfigElement) == false)
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }

                Int16ConfigElement otherInt16 = (otherBase as Int16ConfigElement);
                if (Min != otherInt16.Min || Max != otherInt16.Max)
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }
                return DIFF_CODE.SAME;
            }
            return retCode;
        }

        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            DIFF_CODE retCode = base.CompareElementType(otherBase);

            if (retCode == DIFF_CODE.SAME)
            {
                if ((otherBase is Int16ConfigElement) == false)
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
            }

            return retCode;
        }

        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            // Base state is copied before the type check, so a non-Int16 source still has its
            // common attributes copied even though ELEMENT_INTERFACE_TYPE is returned.
            DIFF_CODE retCode = base.CopyFrom(otherBase);

            if ((otherBase is Int16ConfigElement) == false)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }

            Int16ConfigElement otherInt16 = (otherBase as Int16ConfigElement);
            // The source range is passed through its string form and SetMinMaxValue. If that is
            // refused, this element's range stays as it was and ELEMENT_MIN_MAX replaces the base
            // result.
            if (SetMinMaxValue(otherInt16.Min.ToString(), otherInt16.Max.ToString()) == true)
            {
                return retCode;
            }

            return DIFF_CODE.ELEMENT_MIN_MAX;
        }

        #endregion

        #region Parse_Avs_Function

        public static Int16ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            // Reads the AVS form of a definition. Attributes are read first, then common child
            // nodes, then any BITFIELD default (which overrides the default attribute), then a
            // zero fallback, then dependency defaults, and finally the leftover child nodes.
            Int16ConfigElement retObj = new Int16ConfigElement();

            // The following for loop parses attributes
            foreach (XAttribute anAttribute in configElementNode.Attributes())
            {

                switch (anAttribute.Name.LocalName)
                {
                    case "min":
                        // min and max are converted without their own error handling, so a bad
                        // value raises whatever exception the converter throws. Only the default
                        // attribute gets a wrapped error message.
                        retObj._min = ConverterUtils.ConvertStringToI16((anAttribute.Value));
                        break;
                    case "max":
                        retObj._max = ConverterUtils.ConvertStringToI16(anAttribute.Value);
                        break;
                    case "default":
                        try
                        {
                            // The default is stored as the two bytes of an Int16 and flagged as
                            // not an array.
                            byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStringToI16(anAttribute.Value));
                            retObj._defaultValue = new DefaultData(false, defaultVal);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                                configElementNode.ToString());
                        }
                        break;
                    default:
                        ConfigElement commonObj = retObj;
                        // Any attribute not handled above is passed to the shared base parser; a
                        // local of the base type is needed because it is passed by ref.
                        ParseCommonAvsAttribute(anAttribute, ref commonObj);
                        break;
                }
            }

            // parse common child nodes
            ConfigElement childObj = retObj;
            ParseCommonChildNodes(ref configElementNode, ref childObj);

            // extract bitfields
            IEnumerable<XElement> bitFields = configElementNode.Elements("BITFIELD");
            // Stays null unless BITFIELD children exist; it collects the combined default as a
            // string.
            string finalInt16Default = null;

            //get the final default value in HEX byte[]
            if (bitFields != null && bitFields.Count() > 0)
            {
                //start with a zero string   
                try
                {
                    // Starts from zero, and each bitfield's default is merged in under its mask by
                    // ParamDefinitionUtils, so the bitfields build one Int16 in turn.
                    finalInt16Default = "0x0";
                    bool ret = true;
                    foreach (XElement aBitFieldElement in bitFields)
                    {
                        string bitMask = "";
                        string defaultVal = "";

                        if (aBitFieldElement.Attribute("bitMask") != null &&
                            aBitFieldElement.Attribute("default") != null)
                        {
                            bitMask = aBitFieldElement.Attribute("bitMask").Value;
                            defaultVal = aBitFieldElement.Attribute("default").Value;
                            finalInt16Default =
                                ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.INT16, finalInt16Default, bitMask, defaultVal);
                        }
                        else
                        {
                            // A bitfield without both bitMask and default stops the merge, and the
                            // default from the attribute (or the zero fallback) is kept.
                            ret = false;
                            break;
                        }
                    }

                    //if bitfields are parsed correctly, default value of the retObj is overwrriten
                    if (ret)
                    {
                        Int16 finalInt16Value = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToI16(finalInt16Default);
                        // Only a complete merge replaces the default, and it is stored in the same
                        // two-byte, non-array form as the attribute default.
                        retObj._defaultValue = new DefaultData(false, BitConverter.GetBytes(finalInt16Value));
                    }
                }
                catch (Exception exp)
                {
                    // Any failure while merging, converting or storing is rethrown with the
                    // message and the whole node added.
                    throw new Exception("Cannot parse default values from bitfield. " + exp.Message + "\r\n" +
                                                configElementNode.ToString());
                }
            }

            if (retObj._defaultValue == null)
            {
                // Two zero bytes make sure every element has a scalar default, which
                // GetDefaultValueStr and ParseDefaultDependencies read from.
                byte[] zeroByte = new byte[2];
                retObj._defaultValue = new DefaultData(false, zeroByte);
            }

            //check configElementNode element "DEFAULTS"
            XElement dependencyXmlNode = configElementNode.Element("DEFAULTS");
            // Must run after the fallback above, because it compares each dependency default with
            // the plain default that must already exist.
            ParseDefaultDependencies(dependencyXmlNode, ref retObj);

            // Systematically adding any skipped sub nodes
            foreach (XElement child in configElementNode.Elements())
            {
                // Every child except DEFAULTS is kept, including BITFIELD and any children the
                // common parser has already read.
                if (child != dependencyXmlNode)
                {
                    retObj._children.Add(child);
                }
            }
            return retObj;
        }


        #endregion

        #region Parse_Qwsp_Function

        public static Int16ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            // Reads the QWSP form of a definition. It differs from the AVS parser in how it reads
            // min and max, in reading LINK_TO elements, and in having no bitfield step.
            Int16ConfigElement retObj = new Int16ConfigElement();

            // The following for loop parses common attributes
            // for all the IConfigElement
            foreach (XAttribute anAttribute in configElementNode.Attributes())
            {
                switch (anAttribute.Name.LocalName)
                {
                    case "min":
                        //check min if hex
                        string min = configElementNode.Attribute("min").Value;
                        // The prefix test matches "0x" anywhere in the text and then removes the
                        // first two characters. For example, "0x7FFF" gives 32767, and "0x8000"
                        // gives -32768 because the hex is parsed as signed.
                        if (min.Contains("0x") || min.Contains("0X"))
                        {
                            min = min.Substring(2);
                            retObj._min = Int16.Parse(min, NumberStyles.HexNumber);
                        }
                        else
                        {
                            // Decimal text is parsed with the current culture. Format or overflow
                            // errors are not caught here and go up to the caller.
                            retObj._min = Int16.Parse(min);
                        }
                        break;

                    case "max":
                        //check max if hex
                        string max = configElementNode.Attribute("max").Value;
                        if (max.Contains("0x") || max.Contains("0X"))
                        {
                            max = max.Substring(2);
                            retObj._max = Int16.Parse(max, NumberStyles.HexNumber);
                        }
                        else
                        {
                            retObj._max = Int16.Parse(max);
                        }
                        break;
                    case "default":
                        try
                        {
                            // The default attribute is handled the same way as in the AVS parser,
                            // with a wrapped error message.
                            byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStringToI16(anAttribute.Value));
                            retObj._defaultValue = new DefaultData(false, defaultVal);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                                configElementNode.ToString());
                        }
                        break;
                    default:
                        ConfigElement commonObj = retObj;
                        ParseCommonQWSPAttribute(anAttribute, ref commonObj);
                        break;
                }
            }

            // parse common child nodes
            ConfigElement childObj = retObj;
            ParseCommonChildNodes(ref configElementNode, ref childObj);

            if (retObj._defaultValue == null)
            {
                byte[] zeroByte = new byte[2];
                // Zero fallback, so ParseDefaultDependencies always has a plain default to compare
                // against.
                retObj._defaultValue = new DefaultData(false, zeroByte);
            }

            // parse Link To Element
            IEnumerable<XElement> linkToElement = configElementNode.Elements("LINK_TO");
            if (linkToElement != null)
            {
                foreach (XElement aLinkTo in linkToElement)
                {
                    // Each LINK_TO child needs a name; the times attribute is optional and
                    // defaults to "1". The two are registered as a pair for later linking, and a
                    // LINK_TO without a name is skipped.
                    XAttribute nameAttr = aLinkTo.Attribute("name");
                    XAttribute groupAttr = aLinkTo.Attribute("times");
                    if (nameAttr != null)
                    {
                        String name = nameAttr.Value;
                        String group = "1";
                        if (groupAttr != null)
                        {
                            group = groupAttr.Value;
                        }
                        retObj.AddLinkedToElementNames(name, group);
                    }
                }
            }

            //check configElementNode element "DEFAULTS"
            XElement dependencyXmlNode = configElementNode.Element("DEFAULTS");
            // Dependency defaults are read only after the default and its fallback are settled, as
            // in the AVS parser.
            ParseDefaultDependencies(dependencyXmlNode, ref retObj);

            // Systematically adding any skipped sub nodes
            foreach (XElement child in configElementNode.Elements())
            {
                // LINK_TO children are left out of the leftovers as well as DEFAULTS, because they
                // were read just above.
                if (child != dependencyXmlNode && !child.Name.LocalName.Equals("LINK_TO"))
                {
                    retObj._children.Add(child);
                }
            }
            return retObj;
        }


        #endregion

        #region Clone_Function

        public override IBaseElement Clone()
        {
            // Builds a new instance through the private constructor and then copies the Int16
            // fields, the default, and the display types.
            Int16ConfigElement newClone = new Int16ConfigElement();

            newClone._min = _min;
            newClone._max = _max;
            newClone._value = _value;
            // The default data is cloned, so dependency defaults set on the copy do not change the
            // original.
            newClone._defaultValue = _defaultValue.Clone();
            newClone._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);
            // This reference is assigned directly rather than cloned, so the clone and the
            // original share it.
            newClone.ControlSubStructArr = this.ControlSubStructArr;
            // Common base attributes are copied last, through the base helper.
            CopyCommonAttributes(newClone);
            return newClone;
        }

        #endregion

        #region Helper_Functions

        /// <summary>
        /// Reads each child of a DEFAULTS element as a dependency-specific default and stores it
        /// only when its bytes differ from the plain default. Scalar defaults are read from default
        /// and array defaults from arrayDefault.
        /// </summary>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref Int16ConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] defaultData;
                    // The plain default with no dependency is fetched once and used as the
                    // reference for every comparison below.
                    configElement._defaultValue.GetDefaultDataBytes(null, out defaultData);
                    foreach (XElement ele in defaultsEle.Elements())
                    {
                        //first check if dependency on scalar default
                        XAttribute defaultAtt = ele.Attribute("default");
                        if (defaultAtt != null)
                        {
                            // A scalar dependency default becomes two Int16 bytes, the same form
                            // as the plain default, so a byte comparison finds equal values.
                            byte[] defaultAttData = BitConverter.GetBytes(ConverterUtils.ConvertStringToI16(defaultAtt.Value));
                            // A dependency whose default matches the plain one is not stored, so
                            // lookups for it fall back to the plain default.
                            if (defaultData == null || defaultAttData == null || !defaultAttData.SequenceEqual(defaultData))
                            {
                                DefaultDataDependencies depndancy = new DefaultDataDependencies(ele);
                                configElement._defaultValue.SetDefaultData(depndancy, false, defaultAttData);
                            }
                        }
                        else
                        {
                            //check depndancy on array defaults
                            defaultAtt = ele.Attribute("arrayDefault");
                            if (defaultAtt != null)
                            {
                                // Array defaults are hex text; comments in the text are stripped
                                // before converting it to bytes.
                                string defaultHexStr = AvsFileParser.ClearCommentsInDescription(defaultAtt.Value);
                                byte[] defaultAttData = ConverterUtils.ConvertHexStringToBytes(defaultHexStr);
                                if (defaultData == null || defaultAttData == null || !defaultAttData.SequenceEqual(defaultData))
                                {
                                    DefaultDataDependencies depndancy = new DefaultDataDependencies(ele);
                                    // The true flag marks this default as array data, which makes
                                    // GetDefaultValueStr show it as a hex byte string.
                                    configElement._defaultValue.SetDefaultData(depndancy, true, defaultAttData);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is rethrown with the whole DEFAULTS element added, and the original
                // exception is dropped.
                throw new Exception("Default value for following node is invalid:\r\n" +
                                    defaultsEle.ToString());
            }
        }

        #endregion
    }
}

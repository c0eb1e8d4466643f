/*
 * Holds a double-valued configuration parameter with a range, a current value and default data,
 * and converts that value between strings, Q-format fixed point, dB and raw bytes. Instances come
 * only from the two static XML parsers or from Clone. The parsers read attributes, BITFIELD
 * defaults and a DEFAULTS block, and always leave a default in place. Setters parse strings
 * through ConverterUtils and keep min no greater than max. When a new value is in range, the
 * setters pass it on to linked dynamic arrays and formula-dependent elements. GenerateXml and
 * GeneratePayload write the state back out, and the comparison methods look only at type and
 * bounds beyond the base class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Globalization;
using obviro.mm.avt.UtilityLib.Parsers;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    internal class DoubleConfigElement : ConfigElement
    {
        #region public stuff

        #region public properties

        /// <summary>
        /// Gets the minimum value
        /// </summary>
        public double Min
        {
            get
            {
                return _min;
            }
        }

        /// <summary>
        /// Gets the maximum value
        /// </summary>
        public double Max
        {
            get
            {
                return _max;
            }
        }

        /// <summary>
        /// Gets the value
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets a list of DISPLAY_TYPEs which are valid for this type of element
        /// </summary>
        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get
            {
                // Set in the private constructor to five display types, and copied into a fresh
                // list by Clone.
                return _validDisplayTypes;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the minimum value for this config element in string format
        /// </summary>
        /// <returns></returns>
        public override string GetMinValue()
        {
            // Formats with the current culture's default double format.
            return _min.ToString();
        }

        /// <summary>
        /// Gets the maximum value for this config element in string format
        /// </summary>
        /// <returns></returns>
        public override string GetMaxValue()
        {
            return _max.ToString();
        }

        /// <summary>
        /// Gets the present value for this config element in string format
        /// </summary>
        /// <returns></returns>
        public override string GetValue()
        {
            return _value.ToString();
        }

        /// <summary>
        /// Gets the value in Q format
        /// </summary>
        /// <param name="qFormattedValue"></param>
        /// <returns></returns>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            // With no Q format string, the stored value is already the real value and is returned
            // unchanged.
            if (string.IsNullOrEmpty(_qFormatValue) == true)
            {
                //Q Format not present
                qFormattedValue = _value;
                return true;
            }

            // A Q format without a dot is one fractional bit count. Non-integer text or a count
            // outside 0..15 fails with 0 and false.
            if (_qFormatValue.Contains('.') == false)
            {
                int qValue;
                if ((int.TryParse(_qFormatValue, out qValue) == false) ||
                    (qValue < 0) ||
                    (qValue > 15))
                {
                    qFormattedValue = 0;
                    return false;
                }
                else
                {
                    //Multiply by 2^(-qValue); Vaue = Value x (1/2^qValue)
                    qFormattedValue = _value * Math.Pow(2, (-1 * qValue));
                    // Example: Q format "15" with a stored value of 16384 gives 16384 × 2^-15 =
                    // 0.5.
                    return true;
                }
            }
            else
            {
                int intPartBitLen;
                int fracPartBitLen;
                // A dotted Q format is read as integer bits, then fractional bits. Only the
                // fractional count scales the value, and the two counts must sum to at most 15.
                // Example: "1.14" with 8192 gives 8192 × 2^-14 = 0.5. "1.15" sums to 16 and fails,
                // and "2.3.4" splits into three parts and fails.
                string [] bitPartsStr = _qFormatValue.Split('.');

                if((bitPartsStr.Length == 2) &&
                    (int.TryParse(bitPartsStr[0], out intPartBitLen)) &&
                    (int.TryParse(bitPartsStr[1], out fracPartBitLen)) &&
                    ((intPartBitLen + fracPartBitLen) <= 15))
                {
                    //Multiply by 2^(-qValue); Vaue = Value x (1/2^qValue)
                    qFormattedValue = _value * Math.Pow(2, (-1 * fracPartBitLen));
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
        /// Reverse operation of GetQFormattedValue. Given the value, it determines the raw value from it.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            // Inverse of GetQFormattedValue with the same validation. Dividing by 2^-q is the same
            // as multiplying by 2^q.
            if (string.IsNullOrEmpty(_qFormatValue) == true)
            {
                //Q Format not present
                value = Convert.ToDouble(input);
                return true;
            }

            if (_qFormatValue.Contains('.') == false)
            {
                int qValue;
                if ((int.TryParse(_qFormatValue, out qValue) == false) ||
                    (qValue < 0) ||
                    (qValue > 15))
                {
                    value = 0;
                    return false;
                }
                else
                {
                    //Divide by 2^(-qValue); Vaue = Value x (2 ^ qValue)
                    value = input / Math.Pow(2, (-1 * qValue));
                    // Example: Q format "15" with input 0.5 gives 0.5 × 32768 = 16384.
                    return true;
                }
            }
            else
            {
                int intPartBitLen;
                int fracPartBitLen;
                // Same dotted rule as GetQFormattedValue: only the fractional count scales, so
                // "1.14" turns 0.5 into 8192.
                string[] bitPartsStr = _qFormatValue.Split('.');

                if ((bitPartsStr.Length == 2) &&
                    (int.TryParse(bitPartsStr[0], out intPartBitLen)) &&
                    (int.TryParse(bitPartsStr[1], out fracPartBitLen)) &&
                    ((intPartBitLen + fracPartBitLen) <= 15))
                {
                    //Divide by 2^(-qValue); Vaue = Value x (2 ^ qValue)
                    value = input / Math.Pow(2, (-1 * fracPartBitLen));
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
        /// Gets the default value in string format
        /// </summary>
        /// <param name="dependency"></param>
        /// <returns></returns>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] defValue = null;
            // Looks up the default for the given dependency; a null dependency means the plain
            // default used by GenerateXml. A missing entry yields the literal "0x0".
            if (_defaultValue.GetDefaultDataBytes(dependency, out defValue) == true)
            {
                if (_defaultValue.HasDefaultDataForArray(dependency) == false)
                {
                    // Scalar defaults are stored as the 8 bytes of a double, so they are decoded
                    // back into a number from offset 0.
                    return BitConverter.ToDouble(defValue, 0).ToString();
                }
                else
                {
                    // Array defaults have no single numeric form, so their bytes are shown as a
                    // hex string.
                    string strValue = ConverterUtils.ConvertBytesToHexString(defValue);
                    return strValue;
                }
            }
            else
            {
                return "0x0";
            }
        }

        /// <summary>
        /// Gets the double format of a value represented as string
        /// </summary>
        /// <param name="valueStr"></param>
        /// <param name="doubleValue"></param>
        /// <returns></returns>
        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            bool bRetVal = false;
            // Any failure is swallowed and reported as false with doubleValue 0, including a null
            // string, which throws on StartsWith.
            doubleValue = 0;

            try
            {
                // The 0x prefix is matched ignoring case, and the digits are parsed as a signed
                // 16-bit integer. So "0x7FFF" gives 32767, "0xFFFF" gives -1, and "0x10000"
                // overflows and returns false.
                if (valueStr.StartsWith("0x", true, null))
                {
                    doubleValue = short.Parse(valueStr.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }
                bRetVal = true;
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Gets the present value in dB
        /// This method just calulates db value. Doesnt take into consideration whether this
        /// is valid dB value.
        /// </summary>
        /// <returns>
        /// If the value is correct, it returns the dB value.
        /// If the Q format is invalid, it returns 0.
        /// </returns>
        public override double GetDbValue()
        {
            // With no Q format, the value is returned as is, without any logarithm.
            if (string.IsNullOrEmpty(this._qFormatValue) == true)
            {
                //Q format is not present. So just return the value
                return _value; 
            }
            else
            {
                // The Q number is rounded to an integer, the value is divided by 2^q, and 20·log10
                // of that is rounded to two decimals. Example: q 15 and value 16384 give
                // 20·log10(0.5) ≈ -6.02. A stored 0 gives negative infinity, a negative value
                // gives NaN, and a dotted Q format gives 0.
                if (_qFormatValue.Contains('.') == false)
                {
                    //Valid case
                    double val = this._value;
                    int qFormat = Convert.ToInt32(Math.Round(Convert.ToDouble(this._qFormatValue)));
                    return Math.Round(20 * Math.Log10(val / Math.Pow(2, qFormat)), 2);
                }
                else
                {
                    //Invalid case. return 0.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sets the minimum value for this parameter
        /// </summary>
        /// <param name="minValueStr"></param>
        /// <returns></returns>
        public override bool SetMinValue(string minValueStr)
        {
            // Accepted only if it does not exceed the current maximum, so raising both bounds past
            // the old maximum needs SetMaxValue first or SetMinMaxValue. Example: with range
            // 0..10, SetMinValue("20") returns false. The current value is not rechecked, and
            // parse errors return false.
            bool bRetVal = false;
            try
            {
                double minValue = ConverterUtils.ConvertStrValToDouble(minValueStr);
                if (minValue <= _max)
                {
                    _min = minValue;
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets the max value for this parameter
        /// </summary>
        /// <param name="maxValueStr"></param>
        /// <returns></returns>
        public override bool SetMaxValue(string maxValueStr)
        {
            // Mirror of SetMinValue: the new maximum is accepted only if it is not below the
            // current minimum.
            bool bRetVal = false;
            try
            {
                double maxValue = ConverterUtils.ConvertStrValToDouble(maxValueStr); ;
                if (_min <= maxValue)
                {
                    _max = maxValue;
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets the min and max values from the provided strings
        /// </summary>
        /// <param name="minValueStr"></param>
        /// <param name="maxValueStr"></param>
        /// <returns></returns>
        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            // Both strings are parsed before anything is written. So a parse failure, or a min
            // above the max, leaves both bounds unchanged.
            bool bRetVal = false;
            try
            {
                double minValue = ConverterUtils.ConvertStrValToDouble(minValueStr);
                double maxValue = ConverterUtils.ConvertStrValToDouble(maxValueStr);
                if (minValue <= maxValue)
                {
                    _min = minValue;
                    _max = maxValue;
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets value from double type
        /// </summary>
        /// <param name="doubleValue"></param>
        /// <returns></returns>
        public override bool SetValue(double doubleValue)
        {
            bool bRetVal = false;
            try
            {
                // The value is stored before the range check. An out-of-range value is therefore
                // kept while false is returned, and nothing linked is notified.
                _value = doubleValue;
                if ((doubleValue >= this.Min) && (doubleValue <= this.Max))
                {
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        // Each linked dynamic array takes the value, truncated to uint, as its new
                        // length under this element's name; for example, 3.7 gives length 3. The
                        // first array that refuses ends the call with false. By then _value is
                        // changed and earlier arrays are already updated.
                        foreach (IDynamicArray dynamicArr in LinkedToElementsDynamicArr)
                        {
                            if (dynamicArr.UpdateArrayLen(Name, (uint) this._value) == false)
                            {
                                return false;
                            }
                        }
                    }

                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        // Next, every formula-dependent element recomputes from the new value. A
                        // failure stops the loop and returns false in the same partial state, and
                        // exceptions from these calls are swallowed.
                        foreach (IConfigElement element in LinkedToElementsForFormulaOrDependent)
                        {
                            if (element.UpdateLinkedEleFormulaValue() == false)
                            {
                                return false;
                            }
                        }
                    }
                    bRetVal = true;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Function to just set value without any validation.
        /// This is used in the required range
        /// Like checkboxes can have only 0 and 1 as the values. but there can be 3 or more subparams.
        /// In such case, sppl should be able to slelct 0 or 1 and the min max should be unaffected accordingly.
        /// </summary>
        /// <param name="doubleValue"></param>
        /// <returns></returns>
        public override bool SetValueOnly(double doubleValue)
        {
            bool bRetVal = false;

            try
            {
                // Converting a double to double changes nothing; the value is taken as given.
                double tempVal = Convert.ToDouble(doubleValue);

                // Stored regardless of range, with no updates to linked arrays or formula
                // elements. Only the return value reports whether it lies within min and max.
                _value = tempVal;
                if ((tempVal >= this.Min) && (tempVal <= this.Max))
                {
                    bRetVal = true;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets the Db value
        /// </summary>
        /// <param name="doubleValueStr"></param>
        /// <returns></returns>
        public override bool SetDbValue(string doubleValueStr)
        {
            bool bRetVal = false;
            try
            {
                // Converts a dB string back to a raw value, as the inverse of GetDbValue. There is
                // no range check and no linked-element update. A dotted Q format returns false
                // with the value unchanged.
                double dValue = ConverterUtils.ConvertStrValToDouble(doubleValueStr);
                if (string.IsNullOrEmpty(this._qFormatValue))
                {
                    _value = dValue;
                }
                else
                {
                    if (_qFormatValue.Contains('.'))
                    {
                        return false;
                    }
                    int QVal = Convert.ToInt32(Math.Round(Convert.ToDouble(this._qFormatValue)));
                    // The raw value is 10^(dB/20) × 2^q, rounded into Int16. Example: -6.02 dB
                    // with q 15 gives 0.500035 × 32768 ≈ 16385. 0 dB gives 32768, which exceeds
                    // Int16, so the conversion throws and the method returns false.
                    this._value = Convert.ToInt16(Math.Pow(10, (dValue / 20)) * Math.Pow(2, QVal));
                }
                bRetVal = true;
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets the value from a string format
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public override bool SetValue(string valueStr)
        {
            bool bRetVal = false;
            try
            {
                double doubleValue = ConverterUtils.ConvertStrValToDouble(valueStr);
                // String counterpart of SetValue(double), with the same store-first behaviour,
                // range check and linked updates. A string that fails to parse leaves _value
                // unchanged.
                _value = doubleValue;
                if ((doubleValue >= this.Min) && (doubleValue <= this.Max))
                {
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray dynamicArr in LinkedToElementsDynamicArr)
                        {
                            if (dynamicArr.UpdateArrayLen(Name, (uint)this._value) == false)
                            {
                                return false;
                            }
                        }
                    }

                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement element in LinkedToElementsForFormulaOrDependent)
                        {
                            if (element.UpdateLinkedEleFormulaValue() == false)
                            {
                                return false;
                            }
                        }
                    }
                    bRetVal = true;
                }
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks whether the present value is equal to the value provided
        /// 
        /// </summary>
        /// <param name="otherValueStr"></param>
        /// <returns></returns>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool bRetVal = false;
            try
            {
                // Exact double equality after parsing, so "0.5" matches a stored 0.5, while
                // unparsable input returns false.
                double otherValue = ConverterUtils.ConvertStrValToDouble(otherValueStr); ;
                bRetVal = (otherValue == _value);
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks whether the two values are equal
        /// </summary>
        /// <param name="string1"></param>
        /// <param name="string2"></param>
        /// <returns></returns>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool bRetVal = false;
            try
            {
                // Both strings must parse and be exactly equal; a failure on either returns false.
                double value1 = ConverterUtils.ConvertStrValToDouble(string1); ;
                double value2 = ConverterUtils.ConvertStrValToDouble(string2); ;
                bRetVal = (value1 == value2);
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks whether the present value is valid
        /// </summary>
        /// <returns></returns>
        public override bool IsValidValue()
        {
            // Both bounds are inclusive, so a value equal to min or max is valid.
            return ((this._value >= _min) && (this._value <= _max));
        }

        /// <summary>
        /// Checks whether the valueStr provided is valid according to present min, max values
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public override bool IsValidValue(string valueStr)
        {
            bool bRetVal = false;
            try
            {
                // Tests the parsed value against the stored bounds without storing it.
                double value = ConverterUtils.ConvertStrValToDouble(valueStr);
                return ((value >= _min) && (value <= _max));
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks whether the valueStr is valid for the given min, max values
        /// </summary>
        /// <param name="minValueStr"></param>
        /// <param name="maxValueStr"></param>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            bool bRetVal = false;
            try
            {
                // Uses only the given bounds, not the stored ones, and rejects everything if any
                // of the three strings fails to parse.
                double minValue = ConverterUtils.ConvertStrValToDouble(minValueStr);
                double maxValue = ConverterUtils.ConvertStrValToDouble(maxValueStr);
                double value = ConverterUtils.ConvertStrValToDouble(valueStr);

                return ((value >= minValue) && (value <= maxValue));
            }
            catch
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Generates the payload for the element. Used during payload creation.
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public override bool GeneratePayload(out byte[] payload)
        {
            // Always the 8 bytes of the current value in the platform's byte order, whatever the Q
            // format or range.
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        /// <summary>
        /// Generates the avs xml of this command for final cft config xml generation
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public override bool GenerateXml(out XElement node)
        {
            // Adds type, min, max and default attributes to the node built by the base class. The
            // default is the dependency-free one. A non-empty dependency XML string is parsed and
            // appended as a child element.
            if (base.GenerateXml(out node) == true)
            {
                XAttribute typeAttr = new XAttribute("type", "double");
                node.Add(typeAttr);

                XAttribute minAttr = new XAttribute("min", _min);
                node.Add(minAttr);

                XAttribute maxAttr = new XAttribute("max", _max);
                node.Add(maxAttr);

                XAttribute defaultAttr = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defaultAttr);

                if (string.IsNullOrEmpty(_defaultValue.DependencyXmlStr) == false)
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// To check whether this DoubleConfigElement conatains the same values as other
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IBaseElement other)
        {
            // Only min and max are compared; the current value, the default and base-class state
            // play no part.
            if (other is DoubleConfigElement)
            {
                DoubleConfigElement tempName = other as DoubleConfigElement;

                return (tempName.Min == _min && tempName.Max == _max);
            }

            return false;
        }
        #endregion
        #endregion

        #region private stuff

        #region data members

        /// <summary>
        /// Bounds of the accepted range. The setters keep _min no greater than _max, but the
        /// parsers assign them directly.
        /// </summary>
        private double _min;
        private double _max;
        /// <summary>
        /// Current value, which may lie outside the bounds after SetValue or SetValueOnly, since
        /// both store before checking.
        /// </summary>
        private double _value;
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        #endregion

        #region methods

        private DoubleConfigElement()
            :base(ELEMENT_TYPE.DOUBLE)
        {
            // The constructor is private, so only the parsers and Clone create instances. This
            // list fixes which display types suit a double element.
            _validDisplayTypes = new List<DISPLAY_TYPE>()
            {
                DISPLAY_TYPE.DB_TEXTBOX,
                DISPLAY_TYPE.DROPDOWN,
                DISPLAY_TYPE.SLIDER,
                DISPLAY_TYPE.TEXTBOX,
                DISPLAY_TYPE.FORMULA
            };
        }

        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            // Returns the base code unless it is SAME; only then are type and bounds checked. So
            // the current value never affects the result.
            DIFF_CODE baseDiffCode =  base.CompareTo(otherBase);
            if (baseDiffCode == DIFF_CODE.SAME)
            {
                //Ensure the types are same
                if (!(otherBase is DoubleConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
                DoubleConfigElement otherEle = otherBase as DoubleConfigElement;

                if ((Min != otherEle.Min) || (Max != otherEle.Max))
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;
                }
                return DIFF_CODE.SAME;
            }
            else
            {
                return baseDiffCode;
            }
        }

        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            // A base SAME result becomes ELEMENT_INTERFACE_TYPE when the other element is not a
            // double element; any other base code is passed through.
            DIFF_CODE baseDiffCode = base.CompareElementType(otherBase);
            if ((baseDiffCode == DIFF_CODE.SAME) && (!(otherBase is DoubleConfigElement)))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            return baseDiffCode;
        }

        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            // The base copy runs before the type check, so a non-double element still has its
            // common data copied but returns ELEMENT_INTERFACE_TYPE. Bounds are copied through
            // their string forms via SetMinMaxValue, and the current value is not copied.
            DIFF_CODE baseDiffCode = base.CopyFrom(otherBase);
            if (!(otherBase is DoubleConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            DoubleConfigElement otherEle = otherBase as DoubleConfigElement;
            bool bCopy = this.SetMinMaxValue(otherEle.Min.ToString(), otherEle.Max.ToString());
            if (bCopy)
            {
                return baseDiffCode;
            }
            // Reached when SetMinMaxValue rejects the pair, which leaves this element's bounds
            // unchanged.
            return DIFF_CODE.ELEMENT_MIN_MAX;
        }
        #endregion

        public static DoubleConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            DoubleConfigElement configElement = new DoubleConfigElement();
            // Only min, max and default are handled here; every other attribute goes to the
            // base-class parser. A bad default is rethrown with the node's XML, while min and max
            // get no local handling.
            foreach (XAttribute attrib in configElementNode.Attributes())
            {
                switch (attrib.Name.LocalName)
                {
                    case "min":
                        configElement._min = ConverterUtils.ConvertStrValToDouble(attrib.Value); ;
                        break;

                    case "max":
                        configElement._max = ConverterUtils.ConvertStrValToDouble(attrib.Value); ;
                        break;

                    case "default":
                        try
                        {
                            // The default is kept as the 8 bytes of a double and marked as
                            // non-array data.
                            byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStrValToDouble(attrib.Value));
                            configElement._defaultValue = new DefaultData(false, defaultVal);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                                 configElementNode.ToString());
                        }
                        break;

                    default:
                        //This attribute is parsed by the base class.
                        ConfigElement attribElement = configElement;
                        ConfigElement.ParseCommonAvsAttribute(attrib, ref attribElement);
                        break;
                }
            }

            ConfigElement childNodesElement = configElement;
            // Base-class helpers take a ConfigElement by ref, so the element is passed through a
            // local of that type.
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref childNodesElement);

            IEnumerable<XElement> bitFieldChildren = configElementNode.Elements("BITFIELD");
            // When BITFIELD children exist, each default is merged through its bitMask into a
            // running value that starts at "0x0". The result replaces any default attribute.
            if ((null != bitFieldChildren) && (bitFieldChildren.Count() > 0))
            {
                try
                {
                    string consolidatedValue = "0x0";
                    bool bCorrectDefaultFound = true;
                    foreach (XElement bitFieldNode in bitFieldChildren)
                    {
                        string bitMaskStr = "";
                        string valueStr = "";
                        if ((bitFieldNode.Attribute("bitMask") != null) && (bitFieldNode.Attribute("default") != null))
                        {
                            bitMaskStr = bitFieldNode.Attribute("bitMask").Value;
                            valueStr = bitFieldNode.Attribute("default").Value;

                            consolidatedValue = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.DOUBLE, consolidatedValue, bitMaskStr, valueStr);
                        }
                        else
                        {
                            // A BITFIELD without both bitMask and default stops the merge, and the
                            // earlier default is kept.
                            bCorrectDefaultFound = false;
                            break;
                        }
                    }

                    if (bCorrectDefaultFound)
                    {
                        double bitFieldDefault = ConverterUtils.ConvertStrValToDouble(consolidatedValue);
                        configElement._defaultValue = new DefaultData(false, BitConverter.GetBytes(bitFieldDefault));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the merge is rethrown with the whole node's XML, so the
                    // failing element can be found.
                    throw new Exception("Cannot parse default values from bitfield. " + ex.Message + "\r\n" +
                                            configElementNode.ToString());
                }
            }

            // A default must exist before ParseDefaultDependencies, which reads it. Eight zero
            // bytes decode to 0.0.
            if (configElement._defaultValue == null)
            {
                //No default value was found. Set default value to 0.
                byte[] defData = new byte[8];
                configElement._defaultValue = new DefaultData(false, defData);
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            // Every child except DEFAULTS, BITFIELD nodes included, is kept in _children.
            foreach (XElement childEle in configElementNode.Elements())
            {
                if (childEle != defaultsEle)
                {
                    configElement._children.Add(childEle);
                }
            }
            return configElement;
        }

        public static DoubleConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            // QWSP variant of the parser. There is no BITFIELD merge, min and max get their own
            // hex handling, and LINK_TO children register linked element names.
            DoubleConfigElement configElement = new DoubleConfigElement();
            foreach (XAttribute attrib in configElementNode.Attributes())
            {
                switch (attrib.Name.LocalName)
                {
                    case "min":
                        {
                            string minValueStr = configElementNode.Attribute("min").Value;
                            // Text containing 0x or 0X has its first two characters dropped and
                            // the rest parsed as a 64-bit hex integer; for example, "0x10" gives
                            // 16. Other text goes through double.Parse in the current culture.
                            if ((minValueStr.Contains("0x")) || (minValueStr.Contains("0X")))
                            {
                                minValueStr = minValueStr.Substring(2);
                                configElement._min = long.Parse(minValueStr, NumberStyles.HexNumber);
                            }
                            else
                            {
                                configElement._min = double.Parse(minValueStr);
                            }
                        }
                        break;

                    case "max":
                        {
                            string maxValueStr = configElementNode.Attribute("max").Value;
                            if((maxValueStr.Contains("0x")) || (maxValueStr.Contains("0X")))
                            {
                                maxValueStr = maxValueStr.Substring(2);
                                configElement._max = long.Parse(maxValueStr, NumberStyles.HexNumber);
                            }
                            else
                            {
                                configElement._max = double.Parse(maxValueStr);
                            }
                        }
                        break;

                    case "default":
                        try
                        {
                            byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStrValToDouble(attrib.Value));
                            configElement._defaultValue = new DefaultData(false, defaultVal);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:\r\n" +
                                                 configElementNode.ToString());
                        }
                        break;

                    default:
                        //This attribute is parsed by the base class.
                        ConfigElement attribElement = configElement;
                        ConfigElement.ParseCommonQWSPAttribute(attrib, ref attribElement);
                        break;
                }
            }

            ConfigElement childNodesElement = configElement;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref childNodesElement);

            // The zero default is set before LINK_TO and DEFAULTS processing, as
            // ParseDefaultDependencies reads it.
            if (configElement._defaultValue == null)
            {
                //No default value was found. Set default value to 0.
                byte[] defData = new byte[8];
                configElement._defaultValue = new DefaultData(false, defData);
            }

            IEnumerable<XElement> linkTos = configElementNode.Elements("LINK_TO");
            if (linkTos != null)
            {
                foreach (XElement linkTo in linkTos)
                {
                    XAttribute nameAttrib = linkTo.Attribute("name");
                    XAttribute timesAttrib = linkTo.Attribute("times");

                    // A LINK_TO without a name is skipped, and a missing times attribute defaults
                    // to "1".
                    if (nameAttrib != null)
                    {
                        string name = nameAttrib.Value;
                        string times = "1";
                        if (timesAttrib != null)
                        { 
                            times = timesAttrib.Value;
                        }

                        configElement.AddLinkedToElementNames(name, times);
                    }
                }
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            foreach (XElement childEle in configElementNode.Elements())
            {
                // Children kept for later exclude DEFAULTS and LINK_TO, which are already consumed
                // above.
                if ((childEle != defaultsEle) && (!(childEle.Name.LocalName.Equals("LINK_TO"))))
                {
                    configElement._children.Add(childEle);
                }
            }
            return configElement;
        }

        public override IBaseElement Clone()
        {
            // Copies bounds and value, clones the default data, and copies the display types into
            // a new list. ControlSubStructArr is assigned directly, and CopyCommonAttributes fills
            // the base-class state.
            DoubleConfigElement clone = new DoubleConfigElement();

            clone._min = _min;
            clone._max = _max;
            clone._value = _value;
            clone._defaultValue = _defaultValue.Clone();
            clone._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);
            clone.ControlSubStructArr = ControlSubStructArr;

            CopyCommonAttributes(clone);

            return clone;
        }

        private static void ParseDefaultDependencies(XElement defaultsEle, ref DoubleConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] defValue;
                    // Reads the dependency-free default first, as the reference for each
                    // dependency entry.
                    configElement._defaultValue.GetDefaultDataBytes(null, out defValue);

                    foreach (XElement child in defaultsEle.Elements())
                    {
                        // A dependency default is stored only when its bytes differ from that
                        // reference, so entries equal to the plain default are not repeated.
                        XAttribute attrib = child.Attribute("default");
                        if (attrib != null)
                        {
                            // A default attribute is a scalar stored as 8 double bytes.
                            byte[] thisVal = BitConverter.GetBytes(ConverterUtils.ConvertStrValToDouble(attrib.Value));
                            if ((defValue == null) ||
                                (thisVal == null) ||
                                (thisVal.SequenceEqual(defValue) == false))
                            {
                                DefaultDataDependencies defDependency = new DefaultDataDependencies(child);
                                configElement._defaultValue.SetDefaultData(defDependency, false, thisVal);
                            }
                        }
                        else
                        {
                            // arrayDefault is hex text, with comments removed, stored as array
                            // data. Children with neither attribute are ignored.
                            attrib = child.Attribute("arrayDefault");
                            if (attrib != null)
                            {
                                string valueStr = AvsFileParser.ClearCommentsInDescription(attrib.Value);
                                byte[] thisArrayDefVal = ConverterUtils.ConvertHexStringToBytes(valueStr);
                                if ((defValue == null) ||
                                    (thisArrayDefVal == null) ||
                                    (thisArrayDefVal.SequenceEqual(defValue) == false))
                                {
                                    DefaultDataDependencies defDependency = new DefaultDataDependencies(child);
                                    configElement._defaultValue.SetDefaultData(defDependency, true, thisArrayDefVal);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is rethrown with the DEFAULTS XML, and the original exception's
                // message is dropped.
                throw new Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }

        #endregion
    }
}

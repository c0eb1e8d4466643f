/*
 * Models a 32-bit signed integer configuration parameter with an inclusive min/max range and a
 * current value. It converts that value to and from hex strings, Q-format fixed-point numbers and
 * decibels, and writes it out as a four-byte payload or an XML node. Instances come only from the
 * two static XML parsers or from Clone, because the constructor is private. Both parsers read
 * attributes, pass shared ones to the base class, make sure a default exists, and then apply
 * per-dependency defaults from a DEFAULTS child. SetValue stores the value first, range-checks it,
 * and then pushes it to linked dynamic arrays and then to formula-dependent elements. Equality,
 * comparison and copying add only the min/max pair to any base-class work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Globalization;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Parsers;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// Range and value are held here as plain ints; the Q-format string, default data and child
    /// list it uses are inherited from ConfigElement.
    /// </summary>
    internal class Int32ConfigElement : ConfigElement
    {
        #region PROPERTIES

        public int Min
        {
            get { return _min; }
        }

        public int Max
        {
            get { return _max; }
        }

        public int Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Returns the stored list itself, so callers see the order set in the constructor, and any
        /// change they make affects this element.
        /// </summary>
        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Writes the two's-complement bits as eight uppercase hex digits, so 1000 gives
        /// "0x000003E8" and -1 gives "0xFFFFFFFF"; the max and value getters below use the same
        /// form.
        /// </summary>
        public override String GetMinValue()
        {
            return "0x" + _min.ToString("X8");
        }

        public override String GetMaxValue()
        {
            return "0x" + _max.ToString("X8");
        }

        public override String GetValue()
        {
            return "0x" + _value.ToString("X8");
        }

        /// <summary>
        /// Turns the raw integer into a real number by scaling it by 2 to the minus the number of
        /// fractional bits. With no Q format the raw value comes back unchanged. A format that
        /// cannot be parsed, or that lies outside the 0..31 bit range, yields 0 and false.
        /// </summary>
        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                qFormattedValue = Convert.ToDouble(_value);
                return true;
            }
            else if (!_qFormatValue.Contains('.'))  //It's Qn format
            {
                int temp;
                // Example: format "14" with value 16384 gives 16384 * 2^-14 = 1.0. "-1" parses but
                // fails the lower bound, and "32" fails the upper one.
                if (!(int.TryParse(_qFormatValue, out temp)) || temp < 0 || temp > 31)
                {
                    qFormattedValue = 0;
                    return false;
                }
                else
                {
                    qFormattedValue = _value * Math.Pow(2, (-1 * temp));
                    return true;
                }
            }
            else  //It's Z.Y format
            {
                // Splitting on the dot must give exactly two integers: integer bits first, then
                // fractional bits, and their sum must fit in 31 bits. Example: "1.15" with value
                // 16384 gives 16384 * 2^-15 = 0.5, while "16.16" fails because 32 > 31.
                String[] splitStrArr = _qFormatValue.Split('.');
                int y, z;
                if (splitStrArr.Length == 2 && int.TryParse(splitStrArr[0], out y) && int.TryParse(splitStrArr[1], out z) && (y + z) <= 31)
                {
                    qFormattedValue = _value * Math.Pow(2, (-1 * z));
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
        /// Inverse of GetQFormattedValue: dividing by 2^-n multiplies by 2^n, so input 0.5 with
        /// format "15" gives 16384. The result is neither rounded nor range-checked. The same
        /// format rules apply, and a failure yields 0 and false.
        /// </summary>
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                value = Convert.ToDouble(input);
                return true;
            }
            else if (!_qFormatValue.Contains('.'))  //It's Qn format
            {
                int temp;
                if (!(int.TryParse(_qFormatValue, out temp)) || temp < 0 || temp > 31)
                {
                    value = 0;
                    return false;
                }
                else
                {
                    value = input / Math.Pow(2, (-1 * temp));
                    return true;
                }
            }
            else  //It's Z.Y format
            {
                String[] splitStrArr = _qFormatValue.Split('.');
                int y, z;
                if (splitStrArr.Length == 2 && int.TryParse(splitStrArr[0], out y) && int.TryParse(splitStrArr[1], out z) && (y + z) <= 31)
                {
                    value = input / Math.Pow(2, (-1 * z));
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
        /// Reads the default bytes for the given dependency. A scalar default is shown as a decimal
        /// integer built from the first four bytes in machine byte order. An array default is shown
        /// as a hex string of all its bytes. When no bytes are available, the text "0x0" is
        /// returned.
        /// </summary>
        public override String GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] byteArr = null;
            if (_defaultValue.GetDefaultDataBytes(dependency, out byteArr))
            {
                if (!_defaultValue.HasDefaultDataForArray(dependency))
                {
                    return BitConverter.ToInt32(byteArr, 0).ToString();
                }
                else
                {
                    String resultHexString = ConverterUtils.ConvertBytesToHexString(byteArr);
                    return resultHexString;
                }
            }
            return "0x0";
        }

        public override bool GetValueInDoubleFormat(String valueStr, out double doubleValue)
        {
            bool success = false;
            doubleValue = 0;
            try
            {
                if (valueStr.StartsWith("0x", true, null))
                {
                    doubleValue = int.Parse(valueStr.Substring(2),
                                System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    doubleValue = Convert.ToDouble(valueStr);
                }
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Expresses the value in decibels relative to 2^n, as 20*log10(value / 2^n) rounded to two
        /// decimals. With no Q format it returns the raw value, and a format containing a dot falls
        /// through to 0.
        /// </summary>
        public override double GetDbValue()
        {
            if (String.IsNullOrEmpty(_qFormatValue))
            {
                return Convert.ToDouble(_value);
            }
            else
            {
                //Only the Qn format is handled here
                if (!(_qFormatValue.Contains('.')))
                {
                    double constant = Convert.ToDouble(_value);
                    int n = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));

                    return Math.Round(20 * Math.Log10(constant / Math.Pow(2, n)), 2);
                }
            }
            return 0;
        }

        /// <summary>
        /// Accepts the new minimum only if it does not exceed the current maximum. A parse error or
        /// a violation returns false and leaves _min as it was.
        /// </summary>
        public override bool SetMinValue(String minValueStr)
        {
            bool success = false;
            try
            {
                int intValue = ConverterUtils.ConvertIDStrToInt32(minValueStr);
                if (intValue <= _max)
                {
                    _min = intValue;
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Mirror of SetMinValue: the new maximum must be at least the current minimum.
        /// </summary>
        public override bool SetMaxValue(String maxValueStr)
        {
            bool success = false;
            try
            {
                int intValue = ConverterUtils.ConvertIDStrToInt32(maxValueStr);
                if (_min <= intValue)
                {
                    _max = intValue;
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Checks the two new bounds only against each other, so one call can move the range where
        /// the single setters would refuse. Example: from 0..10, SetMinValue("20") fails because 20
        /// &gt; 10, but SetMinMaxValue("20", "30") succeeds. Neither bound is written unless both
        /// parse and are ordered.
        /// </summary>
        public override bool SetMinMaxValue(String minValueStr, String maxValueStr)
        {
            bool success = false;
            try
            {
                int min = ConverterUtils.ConvertIDStrToInt32(minValueStr);
                int max = ConverterUtils.ConvertIDStrToInt32(maxValueStr);
                if (min <= max)
                {
                    _min = min;
                    _max = max;
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2. A
        /// double outside the int range throws OverflowException, which is caught, and the method
        /// returns false.
        /// </summary>
        public override bool SetValue(double doubleValue)
        {
            bool success = false;
            try
            {
                int intValue = Convert.ToInt32(doubleValue);
                // The value is stored before the range check, so an out-of-range input stays in
                // _value while the method returns false; IsValidValue() then reports false.
                _value = intValue;
                if (intValue >= this.Min && intValue <= this.Max)
                {
                    // Each linked dynamic array takes this value as its new length, keyed by this
                    // element's name. The first array that refuses stops the loop with false;
                    // earlier arrays are already updated and formula elements are not notified.
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray arr in this.LinkedToElementsDynamicArr)
                        {
                            if (!arr.UpdateArrayLen(this.Name, ((uint)_value)))
                            {
                                return false;
                            }
                        }
                    }

                    // Runs only after every array length has been updated. A failing element
                    // returns false at once, and elements before it keep their recalculated
                    // values.
                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement ele in this.LinkedToElementsForFormulaOrDependent)
                        {
                            if (!ele.UpdateLinkedEleFormulaValue())
                            {
                                //error occured when update linked ele value
                                return false;
                            }
                        }
                    }
                    success = true;
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Call this function when you don't want to call UpdateArrayLen() and UpdateLinkedEleFormulaValue()
        /// </summary>
        /// <param name="doubleValue"></param>
        /// <returns></returns>
        public override bool SetValueOnly(double doubleValue)
        {
            // Uses the same rounding, store-before-check and inclusive range rule as
            // SetValue(double).
            bool success = false;
            try
            {
                int intValue = Convert.ToInt32(doubleValue);
                _value = intValue;
                if (intValue >= this.Min && intValue <= this.Max)
                {
                    success = true;
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Turns a decibel string back into a raw value, inverting GetDbValue: value = 10^(dB/20) *
        /// 2^n, rounded to the nearest integer. Example: "0" with format "14" gives 16384. No range
        /// check is made and linked elements are not notified. A result outside the int range
        /// throws, returns false and leaves _value unchanged.
        /// </summary>
        public override bool SetDbValue(String doubleValueStr)
        {
            bool success = false;
            try
            {
                double tempValue = Convert.ToDouble(doubleValueStr);

                if (String.IsNullOrEmpty(_qFormatValue))
                {
                    // Without a Q format the text is taken as the raw value itself, not as
                    // decibels.
                    _value = Convert.ToInt32(tempValue);
                }
                else
                {
                    // A Qn string is read as a number and rounded; for a "Z.Y" string only the part
                    // after the dot is used, so "1.15" gives n = 15.
                    int n = _qFormatValue.Contains('.')
                        ? Convert.ToInt32(_qFormatValue.Split('.')[1])
                        : Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                    // Example: "6.02" with n = 14 gives 10^0.301 * 16384, about 32766 rather than
                    // 32768, because GetDbValue rounded the decibels to two places.
                    _value = Convert.ToInt32(Math.Pow(10, tempValue / 20) * Math.Pow(2, n));
                }
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// String counterpart of SetValue(double). Parsing goes through
        /// ConverterUtils.ConvertIDStrToInt32, and the store, range check and notification order
        /// are the same.
        /// </summary>
        public override bool SetValue(String valueStr)
        {
            bool success = false;
            try
            {
                int intValue = ConverterUtils.ConvertIDStrToInt32(valueStr);
                _value = intValue;
                if (intValue >= this.Min && intValue <= this.Max)
                {
                    if (this.LinkedToElementsDynamicArr != null)
                    {
                        foreach (IDynamicArray arr in this.LinkedToElementsDynamicArr)
                        {
                            if (!arr.UpdateArrayLen(this.Name, ((uint)_value)))
                            {
                                return false;
                            }
                        }
                    }

                    if (this.LinkedToElementsForFormulaOrDependent != null)
                    {
                        foreach (IConfigElement ele in this.LinkedToElementsForFormulaOrDependent)
                        {
                            if (!ele.UpdateLinkedEleFormulaValue())
                            {
                                //error occured when update linked ele value
                                return false;
                            }
                        }
                    }
                    success = true;
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Compares parsed integers, not text, so two spellings that parse to the same number count
        /// as equal. A parse failure returns false.
        /// </summary>
        public override bool IsCurrentValueEqualTo(String otherValueStr)
        {
            bool isCurrentValueEqualTo = false;
            try
            {
                int intValue = ConverterUtils.ConvertIDStrToInt32(otherValueStr);
                isCurrentValueEqualTo = (intValue == _value);
            }
            catch
            {
            }
            return isCurrentValueEqualTo;
        }

        /// <summary>
        /// Both strings must parse; if either conversion throws, the answer is false, not an
        /// exception.
        /// </summary>
        public override bool AreValuesEqual(String string1, String string2)
        {
            bool success = false;
            try
            {
                int intValue1 = ConverterUtils.ConvertIDStrToInt32(string1);
                int intValue2 = ConverterUtils.ConvertIDStrToInt32(string2);

                success = (intValue1 == intValue2);
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// The check is inclusive at both ends and reads the stored _value, which may be out of
        /// range after a failed SetValue.
        /// </summary>
        public override bool IsValidValue()
        {
            return (_value >= _min && _value <= _max);
        }

        public override bool IsValidValue(String valueStr)
        {
            bool success = false;
            try
            {
                int intValue = ConverterUtils.ConvertIDStrToInt32(valueStr);
                return (intValue >= _min && intValue <= _max);
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Uses the bounds passed in rather than this element's own, so a proposed range and value
        /// can be checked before anything is set.
        /// </summary>
        public override bool IsValidValue(String minValueStr, String maxValueStr, String valueStr)
        {
            bool success = false;
            try
            {
                int min = ConverterUtils.ConvertIDStrToInt32(minValueStr);
                int max = ConverterUtils.ConvertIDStrToInt32(maxValueStr);
                int intValue = ConverterUtils.ConvertIDStrToInt32(valueStr);
                return (intValue >= min && intValue <= max);
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Always succeeds. The four bytes follow BitConverter's machine byte order; on a
        /// little-endian machine 1000 becomes E8 03 00 00.
        /// </summary>
        public override bool GeneratePayload(out byte[] payload)
        {
            payload = BitConverter.GetBytes(_value);
            return true;
        }

        /// <summary>
        /// Adds type, then min and max as decimal text, then the default from
        /// GetDefaultValueStr(null) to the base node. Any dependency XML string is parsed and
        /// appended as a child element, so it must be well-formed or XElement.Parse throws.
        /// </summary>
        public override bool GenerateXml(out XElement node)
        {
            if (base.GenerateXml(out node) == true)
            {
                XAttribute typeAttr = new XAttribute("type", "int32");
                node.Add(typeAttr);
                XAttribute minAttr = new XAttribute("min", _min);
                node.Add(minAttr);
                XAttribute maxAttr = new XAttribute("max", _max);
                node.Add(maxAttr);
                XAttribute defautAttr = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(defautAttr);
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the range decides: two Int32 elements with the same min and max are equal whatever
        /// their values or defaults.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is Int32ConfigElement)
            {
                Int32ConfigElement theOther = other as Int32ConfigElement;
                return (this.Min == theOther.Min && this.Max == theOther.Max);
            }
            else
            {
                return false;
            }
        }

        #endregion METHODS

        #region VARIABLES

        /// <summary>
        /// These are inclusive bounds. The setters keep _min &lt;= _max, but both XML parsers
        /// assign them straight from attributes without that check, and a missing attribute leaves
        /// 0.
        /// </summary>
        private int _min;
        private int _max;
        /// <summary>
        /// The current raw value; it can lie outside the range after a failed set.
        /// </summary>
        private int _value;

        /// <summary>
        /// Each instance owns its own list; Clone builds a new list rather than sharing this one.
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        #endregion VARIABLES

        #region CONSTRUCTORS

        /// <summary>
        /// Private, so instances come only from the static parsers and from Clone.
        /// </summary>
        private Int32ConfigElement() : base(ELEMENT_TYPE.INT32)
        {
            //The order of adding to list is the order in which these types will be shown in drop down list in GUI
            _validDisplayTypes = new List<DISPLAY_TYPE> { DISPLAY_TYPE.CHECKBOX, DISPLAY_TYPE.DB_TEXTBOX, DISPLAY_TYPE.DROPDOWN, 
                                                          DISPLAY_TYPE.SLIDER, DISPLAY_TYPE.TEXTBOX, DISPLAY_TYPE.FORMULA };
        }

        /// <summary>
        /// Base differences win. Only when the base reports SAME do the concrete type and then the
        /// min/max pair decide the result.
        /// </summary>
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            DIFF_CODE result = base.CompareTo(otherBase);
            if (result == DIFF_CODE.SAME)
            {
                if (!(otherBase is Int32ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
                else
                {
                    Int32ConfigElement other = otherBase as Int32ConfigElement;
                    if (this.Min == other.Min && this.Max == other.Max)
                    {
                        return DIFF_CODE.SAME;
                    }
                    else
                    {
                        return DIFF_CODE.ELEMENT_MIN_MAX;
                    }
                }
            }
            else   //Not SAME. meaning there are common diffs
            {
                return result;
            }
        }

        /// <summary>
        /// Like CompareTo, but it stops after the type check and ignores the range.
        /// </summary>
        public override DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            DIFF_CODE result = base.CompareElementType(otherBase);
            if (result == DIFF_CODE.SAME)
            {
                if (!(otherBase is Int32ConfigElement))
                {
                    return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies base data first, then the range through SetMinMaxValue using decimal strings; the
        /// current value is not copied here. A non-Int32 source returns ELEMENT_INTERFACE_TYPE
        /// after base.CopyFrom has already run.
        /// </summary>
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            DIFF_CODE result = base.CopyFrom(otherBase);
            if (otherBase is Int32ConfigElement)
            {
                Int32ConfigElement other = otherBase as Int32ConfigElement;
                // The source range is checked only against itself, not against this element's
                // current bounds.
                bool success = SetMinMaxValue(other.Min.ToString(), other.Max.ToString());
                if (success)
                {
                    return result;
                }
                else
                {
                    return DIFF_CODE.ELEMENT_MIN_MAX;   /* Set Min-Max value for the copied Int32 config element failed */
                }
            }
            else
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;   /* Trying to copy an non-Int32 ConfigElement to an Int32 ConfigElement */
            }
        }

        /// <summary>
        ///     <INT32 name="AVS_MODULE_CFG_PARAM_992_PARAM_2" min="0" max="1000"/>
        /// Parses an Int32 config element from an AVS XML configuration file.
        /// </summary>
        /// <param name="configElementNode"></param>
        /// <returns></returns>
        public static Int32ConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            Int32ConfigElement newConfigElement = new Int32ConfigElement();

            // Attributes are handled in document order. min, max and default belong to this type,
            // and every other attribute goes to the shared AVS attribute parser.
            foreach (XAttribute configAttribute in configElementNode.Attributes())
            {
                switch (configAttribute.Name.LocalName)
                {
                    case "min":
                        {
                            newConfigElement._min = ConverterUtils.ConvertIDStrToInt32(configAttribute.Value);
                            break;
                        }
                    case "max":
                        {
                            newConfigElement._max = ConverterUtils.ConvertIDStrToInt32(configAttribute.Value);
                            break;
                        }
                    case "default":
                        {
                            try
                            {
                                // The default is stored as the four BitConverter bytes of the
                                // parsed int. Any parse error is rethrown with the whole node's
                                // XML so the bad entry can be found, and the original exception is
                                // not kept as the inner exception.
                                byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStringToI32(configAttribute.Value));
                                newConfigElement._defaultValue = new DefaultData(false, defaultVal);
                            }
                            catch (Exception)
                            {
                                throw new System.Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                            }
                            break;
                        }
                    default:
                        {
                            ConfigElement ele = newConfigElement;
                            ConfigElement.ParseCommonAvsAttribute(configAttribute, ref ele);
                            break;
                        }
                }
            }

            ConfigElement configEle = newConfigElement;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref configEle);

            // BITFIELD children build the default bit by bit. Starting from "0x0", each field's
            // default is merged under its bitMask by ParamDefinitionUtils.GetBitFieldsValueString,
            // and the result feeds the next field.
            IEnumerable<XElement> bitFields = configElementNode.Elements("BITFIELD");
            if (bitFields != null && bitFields.Count() > 0)
            {
                try
                {
                    String defaultValueStr = "0x0";
                    bool success = true;
                    foreach (var bitField in bitFields)
                    {
                        String mask = "";
                        String def = "";
                        // A field missing either attribute stops the loop, and the whole bitfield
                        // result is discarded. Any value from the "default" attribute stays in
                        // place.
                        if (bitField.Attribute("bitMask") != null && bitField.Attribute("default") != null)
                        {
                            mask = bitField.Attribute("bitMask").Value;
                            def = bitField.Attribute("default").Value;
                            defaultValueStr = ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.INT32, defaultValueStr, mask, def);
                        }
                        else
                        {
                            success = false;
                            break;
                        }
                    }

                    // When every field has both attributes, the combined value replaces any
                    // default taken from the attribute.
                    if (success)
                    {
                        int value = ConverterUtils.ConvertStringToI32(defaultValueStr);
                        newConfigElement._defaultValue = new DefaultData(false, BitConverter.GetBytes(value));
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Cannot parse default values from bitfield. " +
                                            e.Message + "\r\n" +
                                            configElementNode.ToString());
                }
            }

            //if there is still no default value assigned to this element, assign 0
            if (newConfigElement._defaultValue == null)
            {
                // Four zero bytes, so later steps, ParseDefaultDependencies among them, can rely
                // on a non-null default.
                byte[] data = new byte[4];
                newConfigElement._defaultValue = new DefaultData(false, data);
            }

            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            // Must run after a default is in place, because it compares each dependency default
            // with the file-level one.
            ParseDefaultDependencies(defaultsEle, ref newConfigElement);

            // Every child except DEFAULTS is kept in _children, BITFIELD nodes included.
            foreach (XElement childEle in configElementNode.Elements())
            {
                if (childEle != defaultsEle)
                {
                    newConfigElement._children.Add(childEle);
                }
            }

            return newConfigElement;
        }

        /// <summary>
        ///     <INT32 name="AVS_MODULE_CFG_PARAM_992_PARAM_2" min="0" max="1000"/>
        /// Parses an Int32 config element from a QWSP XML file.
        /// </summary>
        /// <param name="configElementNode"></param>
        /// <returns></returns>
        public static Int32ConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            Int32ConfigElement newConfigElement = new Int32ConfigElement();

            foreach (XAttribute configAttribute in configElementNode.Attributes())
            {
                switch (configAttribute.Name.LocalName)
                {
                    case "min":
                        {
                            // Unlike the AVS parser, min and max are parsed directly. If "0x" or
                            // "0X" appears anywhere, the first two characters are dropped and the
                            // rest is read as hex, so "0xFFFFFFFF" gives -1. Otherwise the text is
                            // read as a decimal int in the current culture. Parse errors are not
                            // caught and reach the caller.
                            String valStr = configElementNode.Attribute("min").Value;
                            if (valStr.Contains("0x") || valStr.Contains("0X"))
                            {
                                valStr = valStr.Substring(2);
                                newConfigElement._min = int.Parse(valStr, NumberStyles.HexNumber);
                            }
                            else
                                newConfigElement._min = int.Parse(valStr);
                            break;
                        }
                    case "max":
                        {
                            String valStr = configElementNode.Attribute("max").Value;
                            if (valStr.Contains("0x") || valStr.Contains("0X"))
                            {
                                valStr = valStr.Substring(2);
                                newConfigElement._max = int.Parse(valStr, NumberStyles.HexNumber);
                            }
                            else
                                newConfigElement._max = int.Parse(valStr);
                            break;
                        }
                    case "default":
                        {
                            try
                            {
                                byte[] defaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStringToI32(configAttribute.Value));
                                newConfigElement._defaultValue = new DefaultData(false, defaultVal);
                            }
                            catch (Exception)
                            {
                                throw new System.Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                            }
                            break;
                        }
                    default:
                        {
                            ConfigElement ele = newConfigElement;
                            ConfigElement.ParseCommonQWSPAttribute(configAttribute, ref ele);
                            break;
                        }
                }
            }

            ConfigElement configEle = newConfigElement;
            ConfigElement.ParseCommonChildNodes(ref configElementNode, ref configEle);

            //if there is still no default value assigned to this element, assign 0
            if (newConfigElement._defaultValue == null)
            {
                byte[] data = new byte[4];
                newConfigElement._defaultValue = new DefaultData(false, data);
            }

            // add linked-to elements  
            IEnumerable<XElement> linkTos = configElementNode.Elements("LINK_TO");
            // Each LINK_TO child needs a name attribute, or it is skipped. times defaults to "1"
            // when absent.
            if (linkTos != null)
            {
                foreach (XElement linkTo in linkTos)
                {
                    XAttribute nameAttr = linkTo.Attribute("name");
                    XAttribute timesAttr = linkTo.Attribute("times");

                    if (nameAttr != null)
                    {
                        String linkToName = nameAttr.Value;
                        String times = "1";
                        if (timesAttr != null)
                        {
                            times = timesAttr.Value;
                        }
                        newConfigElement.AddLinkedToElementNames(linkToName, times);
                    }
                }
            }

            // This parser does not read BITFIELD children when building the default.
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref newConfigElement);

            foreach (XElement childEle in configElementNode.Elements())
            {
                // LINK_TO nodes, already read above, are left out of _children as well as
                // DEFAULTS.
                if (childEle != defaultsEle && !childEle.Name.LocalName.Equals("LINK_TO"))
                {
                    newConfigElement._children.Add(childEle);
                }
            }

            return newConfigElement;
        }

        public override IBaseElement Clone()
        {
            // Create an empty object
            Int32ConfigElement newInstance = new Int32ConfigElement();
            newInstance._min = this._min;
            newInstance._max = this._max;
            newInstance._value = this._value;

            newInstance._defaultValue = this._defaultValue.Clone();
            // Assigned directly, not through a Clone call, unlike the default data above.
            newInstance.ControlSubStructArr = this.ControlSubStructArr;
            newInstance._validDisplayTypes = new List<DISPLAY_TYPE>(this._validDisplayTypes);

            // Base-class data is copied last, after the type-specific fields.
            this.CopyCommonAttributes(newInstance);
            return newInstance;
        }


        #endregion CONSTRUCTORS

        /* Example:
         * <DEFAULTS>
              <DEPENDENCY name="AFE_MODULE_CLASSIFIER" value="0x00011016" default="0x00000000"/>
            </DEFAULTS>
         */
        private static void ParseDefaultDependencies(XElement defaultsEle, ref Int32ConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    byte[] defaultValueInXmlFile;
                    // The file-level default, read with a null dependency, is fetched once and
                    // used as a filter: a dependency default equal to it is not stored.
                    bool defaultFromXmlFileValid = configElement._defaultValue.GetDefaultDataBytes(null, out defaultValueInXmlFile);

                    foreach (XElement dependEleNode in defaultsEle.Elements())
                    {
                        XAttribute defaultAttribute = dependEleNode.Attribute("default");
                        if (defaultAttribute != null)
                        {
                            byte[] otherDefaultVal = BitConverter.GetBytes(ConverterUtils.ConvertStringToI32(defaultAttribute.Value));
                            // Example: with a file default of 0, a DEPENDENCY default of
                            // "0x00000000" gives the same four bytes and is skipped, while "0x5"
                            // is stored under that dependency as a scalar default.
                            if (defaultValueInXmlFile == null || otherDefaultVal == null || !defaultValueInXmlFile.SequenceEqual(otherDefaultVal))
                            {
                                DefaultDataDependencies otherDependency = new DefaultDataDependencies(dependEleNode);
                                configElement._defaultValue.SetDefaultData(otherDependency, false, otherDefaultVal);
                            }
                        }
                        else
                        {
                            // A child without a "default" attribute may give "arrayDefault"
                            // instead. Comments are stripped from the text, it is read as a hex
                            // byte string, and it is stored with the array flag set. Children with
                            // neither attribute are ignored.
                            defaultAttribute = dependEleNode.Attribute("arrayDefault");
                            if (defaultAttribute != null)
                            {
                                String defStr = AvsFileParser.ClearCommentsInDescription(defaultAttribute.Value);
                                byte[] otherDefaultVal = ConverterUtils.ConvertHexStringToBytes(defStr);

                                if (defaultValueInXmlFile == null || otherDefaultVal == null || !defaultValueInXmlFile.SequenceEqual(otherDefaultVal))
                                {
                                    DefaultDataDependencies otherDependency = new DefaultDataDependencies(dependEleNode);
                                    configElement._defaultValue.SetDefaultData(otherDependency, true, otherDefaultVal);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is rethrown with the DEFAULTS node's XML. defaultsEle is non-null
                // here, because the try body does nothing when it is null.
                throw new System.Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
            }
        }
    }
}

/*
 * Models one unsigned 32-bit configuration parameter: it holds bounds and a current value, shows
 * them as hex, converts to and from Q fixed-point and decibels, and writes a 4-byte payload and
 * XML. One of the two static parse methods builds an instance by reading the min, max and default
 * attributes, then common child nodes, then a base default (four zero bytes when none is given),
 * then per-dependency defaults from DEFAULTS. Callers then change the value through SetValue,
 * which checks the range and pushes the new value to linked dynamic arrays and then to formula or
 * dependent elements. The state shared across methods is _min, _max and _value, plus the inherited
 * _qFormatValue, _defaultValue and _children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Globalization;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    namespace ConfigElements
    {
        /// <summary>
        /// Implements the UINT32 kind of ConfigElement; Min, Max and Value are read-only from
        /// outside, so any change goes through the Set methods or the parse and copy methods.
        /// </summary>
        class UInt32ConfigElement : ConfigElement
        {
            /// <summary>
            /// Private, so instances are created only by ParseFromAvsXml, ParseFromQwspXml and
            /// Clone; the base is given the element type UINT32.
            /// </summary>
            private UInt32ConfigElement()
                : base(ELEMENT_TYPE.UINT32)
            {
            }

            #region Properties
            /// <summary>
            /// All three fields start at zero; the parse methods assign the bounds directly without
            /// comparing them, while SetMinValue, SetMaxValue and SetMinMaxValue keep min &lt;=
            /// max.
            /// </summary>
            private UInt32 _min;
            private UInt32 _max;
            /// <summary>
            /// May hold a number outside Min..Max, because SetValue and SetValueOnly store the
            /// value before checking the bounds; IsValidValue() tells callers whether it is in
            /// range.
            /// </summary>
            private UInt32 _value;

            public UInt32 Min { get { return _min; } }
            public UInt32 Max { get { return _max; } }
            public UInt32 Value { get { return _value; } }
            #endregion
            #region overriding functions
            public override string GetMinValue()
            {
                // X8 pads to eight uppercase hex digits, so 255 becomes "0x000000FF"; GetMaxValue
                // and GetValue use the same format.
                return "0x" + _min.ToString("X8");
            }
            public override string GetMaxValue()
            {
                return "0x" + _max.ToString("X8");
            }
            public override string GetValue()
            {
                return "0x" + _value.ToString("X8");
            }
            /// <summary>
            /// Reads _qFormatValue either as a plain count of fraction bits ("8") or as
            /// "integer.fraction" ("16.16") and multiplies the raw value by 2 to the minus fraction
            /// bits. For example, "8" with raw 384 gives 384 * 2^-8 = 1.5, and "16.16" with raw
            /// 0x00018000 (98304) gives 1.5. An empty format returns the raw number unchanged.
            /// </summary>
            public override bool GetQFormattedValue(out Double qFormattedValue)
            {
                if (string.IsNullOrEmpty(_qFormatValue) == true)
                {
                    qFormattedValue = Convert.ToDouble(_value);
                    return true;
                }
                else
                {
                    if (_qFormatValue.Contains('.') == false)
                    {
                        int qFormat;
                        if (Int32.TryParse(_qFormatValue, out qFormat) == true)
                        {
                            // A fraction count outside 0..32, or non-numeric text, falls through
                            // to the false result with 0.
                            if ((qFormat >= 0) && (qFormat <= 32))
                            {
                                qFormattedValue = _value * Math.Pow(2, -1 * qFormat);
                                return true;
                            }
                        }
                    }
                    else
                    {
                        int leftNum, rightNum;
                        string[] qFormatStrArr = _qFormatValue.Split('.');
                        if (qFormatStrArr.Length == 2)
                        {
                            if ((Int32.TryParse(qFormatStrArr[0], out leftNum) == true) && (Int32.TryParse(qFormatStrArr[1], out rightNum) == true))
                            {
                                // The integer part is used only for this 32-bit limit; the scaling
                                // uses the fraction part alone.
                                if ((leftNum + rightNum) <= 32)
                                {
                                    qFormattedValue = _value * Math.Pow(2, -1 * rightNum);
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Reached when the format does not parse, the count is outside 0..32, the dotted
                // form does not have exactly two parts, or the two parts sum to more than 32.
                qFormattedValue = 0;
                return false;
            }
            /// <summary>
            /// Inverse of GetQFormattedValue: dividing by 2^-q multiplies the real number by 2^q,
            /// so with format "8" an input of 1.5 yields 384. The result stays a double and is
            /// neither rounded nor range-checked here, and the same format rules and failure cases
            /// apply.
            /// </summary>
            public override bool GetFloatingPointValueForQFormatted(Double input, out Double value)
            {
                if (string.IsNullOrEmpty(_qFormatValue) == true)
                {
                    value = Convert.ToDouble(input);
                    return true;
                }
                else
                {
                    if (_qFormatValue.Contains('.') == false)
                    {
                        int qFormat;
                        if (Int32.TryParse(_qFormatValue, out qFormat) == true)
                        {
                            if ((qFormat >= 0) && (qFormat <= 32))
                            {
                                value = input / Math.Pow(2, -1 * qFormat);
                                return true;
                            }
                        }
                    }
                    else
                    {
                        int leftNum, rightNum;
                        string[] qFormatStrArr = _qFormatValue.Split('.');
                        if (qFormatStrArr.Length == 2)
                        {
                            if ((Int32.TryParse(qFormatStrArr[0], out leftNum) == true) && (Int32.TryParse(qFormatStrArr[1], out rightNum) == true))
                            {
                                if ((leftNum + rightNum) <= 32)
                                {
                                    value = input / Math.Pow(2, -1 * rightNum);
                                    return true;
                                }
                            }
                        }
                    }
                }
                value = 0;
                return false;
            }
            public override string GetDefaultValueStr(DefaultDataDependencies dependency)
            {
                byte[] defaultData = null;
                if (_defaultValue.GetDefaultDataBytes(dependency, out defaultData) == true)
                {
                    if (_defaultValue.HasDefaultDataForArray(dependency) == false)
                    {
                        // Scalar defaults are the four bytes that BitConverter.GetBytes writes in
                        // the parse methods, so ToUInt32 at offset 0 restores the number; it is
                        // returned in decimal, unlike the hex text of GetValue.
                        return BitConverter.ToUInt32(defaultData, 0).ToString();
                    }
                    else
                    {
                        // Array defaults hold an arbitrary number of bytes, so they are returned
                        // as one hex string rather than as a number.
                        string retVal = ConverterUtils.ConvertBytesToHexString(defaultData);
                        return retVal;
                    }
                }
                else
                {
                    // When there is no default data for this dependency, the result is the fixed
                    // text "0x0".
                    return "0x0";
                }
            }

            /// <summary>
            /// Turns user text into a double: null input throws inside the try and yields false
            /// with 0.
            /// </summary>
            public override bool GetValueInDoubleFormat(String valueStr, out Double doubleValue)
            {
                Boolean retVal = false;
                doubleValue = 0;
                try
                {
                    if (valueStr.StartsWith("0x", true, null))
                    {
                        doubleValue = UInt32.Parse((valueStr.Substring(2)), NumberStyles.HexNumber);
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
            /// Converts the raw value to decibels relative to 2^q as 20 * log10(value / 2^q),
            /// rounded to two decimals. With format "8", raw 512 gives 20 * log10(2) = 6.02, raw
            /// 256 gives 0, and raw 0 gives negative infinity. Without a format the raw number is
            /// returned, and a dotted format gives 0.
            /// </summary>
            public override Double GetDbValue()
            {
                if (string.IsNullOrEmpty(_qFormatValue) == true)
                {
                    return Convert.ToDouble(_value);
                }
                else
                {
                    if (_qFormatValue.Contains('.') == false)
                    {
                        Double d = Convert.ToDouble(_value);
                        // Numeric text such as "8" is rounded to an integer exponent; text that is
                        // not a number throws, and this method does not catch it.
                        Int32 exponent = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                        Double val = 20 * Math.Log10(d / Math.Pow(2, exponent));
                        return Math.Round(val,2);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// Accepts the new minimum only if it is not above the current maximum, so raising both
            /// bounds past the old maximum needs SetMaxValue first, or SetMinMaxValue. A string the
            /// converter rejects is caught and gives false with _min unchanged.
            /// </summary>
            public override Boolean SetMinValue(String minValueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 minValue = ConverterUtils.ConvertIDStrToUInt32(minValueStr);
                    if (minValue <= _max)
                    {
                        _min = minValue;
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
            /// Mirror of SetMinValue: the new maximum must not be below the current minimum, so
            /// lowering both bounds needs SetMinValue first.
            /// </summary>
            public override Boolean SetMaxValue(String maxValueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 maxValue = ConverterUtils.ConvertIDStrToUInt32(maxValueStr);
                    if (_min <= maxValue)
                    {
                        _max = maxValue;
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
            /// Checks the two new bounds only against each other, so it can move the whole range at
            /// once, for example from 0..10 to 100..200, which SetMinValue alone would refuse.
            /// Neither bound changes unless both convert and min &lt;= max. _value is not rechecked
            /// against the new range.
            /// </summary>
            public override Boolean SetMinMaxValue(String minValueStr, String maxValueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 minValue = ConverterUtils.ConvertIDStrToUInt32(minValueStr);
                    UInt32 maxValue = ConverterUtils.ConvertIDStrToUInt32(maxValueStr);
                    if (minValue <= maxValue)
                    {
                        _min = minValue;
                        _max = maxValue;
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
            /// Convert.ToUInt32 rounds to the nearest integer with ties to even (2.5 becomes 2) and
            /// throws for negatives or values above UInt32.MaxValue, which the catch turns into
            /// false.
            /// </summary>
            public override Boolean SetValue(Double doubleValue)
            {
                try
                {
                    UInt32 valueToSet = Convert.ToUInt32(doubleValue);
                    // The value is stored before the range check, so an out-of-range input still
                    // changes _value, returns false and skips the propagation below.
                    _value = valueToSet;
                    if ((valueToSet >= Min) && (valueToSet <= Max))
                    {
                        //this element will change dynamicArr elements, so we need to change the arrays first and then change itself
                        if (LinkedToElementsDynamicArr != null)
                        {
                            // Each linked dynamic array receives this element's Name and the new
                            // value as its length. The first refusal returns false at once; arrays
                            // resized before it stay resized, and _value stays as set.
                            foreach (IDynamicArray dyArr in LinkedToElementsDynamicArr)
                            {
                                if (dyArr.UpdateArrayLen(Name, _value) == false)
                                {
                                    return false;
                                }
                            }
                        }

                        // Formula or dependent elements are recomputed after the arrays, so they
                        // see the resized arrays and this new value; here too the first failure
                        // ends the method with false.
                        if (LinkedToElementsForFormulaOrDependent != null)
                        {
                            foreach (IConfigElement ele in LinkedToElementsForFormulaOrDependent)
                            {
                                if (ele.UpdateLinkedEleFormulaValue() == false)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    }
                }
                catch
                {
                }

                return false;
            }
            /// <summary>
            /// Uses the same conversion, storage and range check as SetValue(Double) but does not
            /// notify linked arrays or formula elements, so dependents keep their old state until
            /// they are updated separately.
            /// </summary>
            public override Boolean SetValueOnly(Double doubleValue)
            {
                try
                {
                    UInt32 valueToSet = Convert.ToUInt32(doubleValue);
                    _value = valueToSet;
                    if ((valueToSet >= Min) && (valueToSet <= Max))
                    {
                        return true;
                    }
                }
                catch
                {
                }

                return false;
            }
            /// <summary>
            /// Inverse of GetDbValue: raw = 10^(dB/20) * 2^q. With format "8", "6.02" gives 1.99986
            /// * 256 = 511.96, which Convert.ToUInt32 rounds to 512. Without a format the number is
            /// stored as a plain integer. There is no min/max check and no propagation, and a
            /// dotted format returns false before _value changes.
            /// </summary>
            public override Boolean SetDbValue(String doubleValueStr)
            {
                Boolean retVal = false;
                try
                {
                    Double d = Convert.ToDouble(doubleValueStr);
                    if (string.IsNullOrEmpty(_qFormatValue) == true)
                    {
                        _value = Convert.ToUInt32(d);
                    }
                    else
                    {
                        if (_qFormatValue.Contains('.'))
                        {
                            return false;
                        }
                        Int32 exponent = Convert.ToInt32(Math.Round(Convert.ToDouble(_qFormatValue)));
                        // Negative dB values give fractions of 2^q. Results above UInt32.MaxValue
                        // throw before the assignment and are caught, so false is returned and
                        // _value is unchanged.
                        _value = Convert.ToUInt32((Math.Pow(10, d / 20)) * Math.Pow(2, exponent));
                    }
                    retVal = true;
                }
                catch
                {
                }
                return retVal;
            }
            /// <summary>
            /// String counterpart of SetValue(Double): the text is turned into a UInt32 by
            /// ConverterUtils.ConvertIDStrToUInt32, and then the same storage, range check and
            /// propagation to arrays and formula elements follow.
            /// </summary>
            public override Boolean SetValue(String valueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 valueToSet = ConverterUtils.ConvertIDStrToUInt32(valueStr);
                    
                    _value = valueToSet;
                    if ((valueToSet >= Min) && (valueToSet <= Max))
                    {
                        //this element will change dynamicArr elements, so we need to change the arrays first and then change itself
                        if (LinkedToElementsDynamicArr != null)
                        {
                            foreach (IDynamicArray dyArr in LinkedToElementsDynamicArr)
                            {
                                    if (dyArr.UpdateArrayLen(Name, _value) == false)
                                    {
                                        return false;
                                    }
                            }
                        }

                        if (LinkedToElementsForFormulaOrDependent != null)
                        {
                            foreach (IConfigElement ele in LinkedToElementsForFormulaOrDependent)
                            {
                                if (ele.UpdateLinkedEleFormulaValue() == false)
                                {
                                    return false;
                                }
                            }
                        }

                        return true;
                    }
                }
                catch
                {
                }
                return retVal;
            }

            /// <summary>
            /// Compares numbers, not text, after converting with the same converter as
            /// SetValue(String); a string the converter rejects yields false rather than an
            /// exception.
            /// </summary>
            public override Boolean IsCurrentValueEqualTo(String otherValueStr)
            {
                Boolean retVal = false;

                try
                {
                    UInt32 otherValue = ConverterUtils.ConvertIDStrToUInt32(otherValueStr);


                    retVal = (otherValue == _value);
                }
                catch
                {
                }
                return (retVal);
            }
            /// <summary>
            /// Ignores this element's state; it only tells whether both strings convert to the same
            /// UInt32, and returns false if either fails to convert.
            /// </summary>
            public override Boolean AreValuesEqual(String string1, String string2)
            {
                Boolean retVal = false;


                try
                {
                    UInt32 value1 = ConverterUtils.ConvertIDStrToUInt32(string1);
                    UInt32 value2 = ConverterUtils.ConvertIDStrToUInt32(string2);

                    retVal = (value1 == value2);
                }
                catch
                {
                }

                return (retVal);
            }
            /// <summary>
            /// Both ends are inclusive, so a value equal to Min or Max is valid.
            /// </summary>
            public override Boolean IsValidValue()
            {
                return ((_value >= _min) && (_value <= _max));
            }
            /// <summary>
            /// Tests a candidate against this element's bounds without storing it.
            /// </summary>
            public override Boolean IsValidValue(String valueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 value = ConverterUtils.ConvertIDStrToUInt32(valueStr);
                    return ((value >= _min) && (value <= _max));
                }
                catch
                {
                }

                return (retVal);
            }
            /// <summary>
            /// Uses only the given strings and ignores _min and _max, so a value can be tested
            /// against a proposed range before that range is applied with SetMinMaxValue.
            /// </summary>
            public override Boolean IsValidValue(String minValueStr, String maxValueStr, String valueStr)
            {
                Boolean retVal = false;
                try
                {
                    UInt32 minValue = ConverterUtils.ConvertIDStrToUInt32(minValueStr);
                    UInt32 maxValue = ConverterUtils.ConvertIDStrToUInt32(maxValueStr);
                    UInt32 value = ConverterUtils.ConvertIDStrToUInt32(valueStr);
                    return ((value >= minValue) && (value <= maxValue));
                }
                catch
                {
                }

                return (retVal);
            }

            /// <summary>
            /// Always four bytes in the platform byte order that BitConverter uses, the same order
            /// in which the parse methods build default bytes; for example, 0x01020304 on a
            /// little-endian machine becomes 04 03 02 01.
            /// </summary>
            public override Boolean GeneratePayload(out Byte[] payload)
            {
                payload = BitConverter.GetBytes(_value);

                return (true);
            }

            /// <summary>
            /// Extends the base node with type, bounds and default. Min and max come from the
            /// UInt32 fields and so are written in decimal, while the default comes from
            /// GetDefaultValueStr(null) and may be decimal or hex. When the base fails, false is
            /// returned and nothing is added.
            /// </summary>
            public override Boolean GenerateXml(out XElement node)
            {
                if (base.GenerateXml(out node))
                {
                    XAttribute typeAttr = new XAttribute("type", "uint32");
                    node.Add(typeAttr);

                    XAttribute minValue = new XAttribute("min", _min);
                    node.Add(minValue);

                    XAttribute maxValue = new XAttribute("max", _max);
                    node.Add(maxValue);

                    XAttribute defValue = new XAttribute("default", this.GetDefaultValueStr(null));
                    node.Add(defValue);

                    // add dependency XML strings:
                    if (string.IsNullOrEmpty(_defaultValue.DependencyXmlStr) == false)
                    {
                        // The stored dependency text is parsed back into an element and added as a
                        // child; text that is not well-formed XML makes XElement.Parse throw.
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
            /// Compares only Min and Max; the current value, the default and the Q format are
            /// ignored, and any other element type is unequal.
            /// </summary>
            public override bool Equals(IBaseElement other)
            {
                if (other is UInt32ConfigElement)
                {
                    UInt32ConfigElement otherElement = other as UInt32ConfigElement;
                    return ((this.Min == otherElement.Min) && (this.Max == otherElement.Max));
                }
                return false;
            }

            /// <summary>
            /// Reads each child of the DEFAULTS node as a dependency-specific default. It adds a
            /// default to _defaultValue only when its bytes differ from the base default, so a
            /// dependency that repeats the base value is not stored. It must run after the base
            /// default is set, because it reads that default with a null dependency.
            /// </summary>
            private static void ParseDefaultDependencies(XElement defaultsEle, ref UInt32ConfigElement configElement)
            {
                try
                {
                    if (defaultsEle != null)
                    {
                        //get the original default value:
                        byte[] originalDefaultValue;
                        configElement._defaultValue.GetDefaultDataBytes(null, out originalDefaultValue);

                        foreach (XElement curDepEle in defaultsEle.Elements())
                        {
                            XAttribute attr = curDepEle.Attribute("default");
                            if (attr != null)
                            {
                                // A "default" attribute is a scalar: it is converted to UInt32 and
                                // stored as four BitConverter bytes with the array flag false. The
                                // continue means an "arrayDefault" attribute on the same child is
                                // never read.
                                Byte[] defaultValue = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt32(attr.Value));
                                //if the default value is different from the original one, then add it:
                                if ((originalDefaultValue == null) || (defaultValue == null) || (defaultValue.SequenceEqual(originalDefaultValue) == false))
                                {
                                    DefaultDataDependencies newDependency = new DefaultDataDependencies(curDepEle);
                                    configElement._defaultValue.SetDefaultData(newDependency, false, defaultValue);
                                }

                                continue;
                            }

                            attr = curDepEle.Attribute("arrayDefault");
                            if (attr != null)
                            {
                                // An "arrayDefault" attribute is hex text: comments are stripped
                                // first, then the bytes are stored with the array flag true, which
                                // later makes GetDefaultValueStr return hex.
                                string defaultHexStr = Parsers.AvsFileParser.ClearCommentsInDescription(attr.Value);
                                Byte[] defaultValue = ConverterUtils.ConvertHexStringToBytes(defaultHexStr);
                                //if the default value is different from the original one, then add it:
                                if ((originalDefaultValue == null) || (defaultValue == null) || (defaultValue.SequenceEqual(originalDefaultValue) == false))
                                {
                                    DefaultDataDependencies newDependency = new DefaultDataDependencies(curDepEle);
                                    configElement._defaultValue.SetDefaultData(newDependency, true, defaultValue);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {

                    // Any failure while reading dependencies is reported as a single exception
                    // that carries the whole DEFAULTS node text; the inner exception's message is
                    // not included.
                    throw new System.Exception("Default value for following node is invalid:\r\n" + defaultsEle.ToString());
                }
            }

            /// <summary>
            /// Builds an element from an AVS node in a fixed order: attributes, common child nodes,
            /// BITFIELD defaults, fallback default, DEFAULTS dependencies, then the remaining child
            /// nodes. Attributes other than min, max and default go to ParseCommonAvsAttribute.
            /// </summary>
            public static UInt32ConfigElement ParseFromAvsXml(XElement configElementNode)
            {
                UInt32ConfigElement newElement = new UInt32ConfigElement();

                // Parse Attributes:
                foreach (XAttribute configAttr in configElementNode.Attributes())
                {
                    switch (configAttr.Name.LocalName)
                    {
                        case "min":
                            // Bounds are assigned directly with no min <= max check, and any
                            // exception from the converter is not caught here.
                            newElement._min = ConverterUtils.ConvertIDStrToUInt32(configAttr.Value);
                            break;
                        case "max":
                            newElement._max = ConverterUtils.ConvertIDStrToUInt32(configAttr.Value);
                            break;
                        case "default":
                            try
                            {
                                byte[] defaultbytes = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt32(configAttr.Value));
                                newElement._defaultValue = new DefaultData(false, defaultbytes);
                            }
                            catch (System.Exception)
                            {
                                // A default that fails to convert is reported with the full
                                // element node text so the bad entry can be found.
                                throw new System.Exception("Default value for following node is invalid:\r\n" + configElementNode.ToString());
                            }
                            break;
                        default:
                            ConfigElement attrElement = newElement;
                            ParseCommonAvsAttribute(configAttr, ref attrElement);
                            break;
                    }
                }

                // Parse Child-Nodes:
                ConfigElement childElement = newElement;
                ParseCommonChildNodes(ref configElementNode, ref childElement);

                // When BITFIELD children exist, their defaults are merged into one value starting
                // from 0x0, with each bitMask/default pair folded in by GetBitFieldsValueString;
                // the result replaces any "default" attribute.
                IEnumerable<XElement> bitFields = configElementNode.Elements("BITFIELD");
                if ((bitFields != null) && (bitFields.Count() > 0))
                {
                    try
                    {
                        //at the beginning, turn all bits to 0:
                        string defaultValueInBitFields = "0x0";
                        //get bit fields info:
                        bool successToAppend = true;
                        foreach (XElement bit in bitFields)
                        {
                            string bitMask = "", defaltValue = "";
                            if ((bit.Attribute("bitMask") != null) && (bit.Attribute("default") != null))
                            {
                                bitMask = bit.Attribute("bitMask").Value;
                                defaltValue = bit.Attribute("default").Value;
                                defaultValueInBitFields = ParamDefinitionNS.ParamDefinitionUtils.GetBitFieldsValueString(ELEMENT_TYPE.UINT32, defaultValueInBitFields, bitMask, defaltValue);
                            }
                            else
                            {
                                // One BITFIELD that lacks bitMask or default stops the merge and
                                // discards it, so the element keeps the default from its attribute
                                // or the zero fallback below.
                                successToAppend = false;
                                break;
                            }
                        }

                        if (successToAppend == true)
                        {
                            UInt32 value32 = ConverterUtils.ConvertStringToUI32(defaultValueInBitFields);
                            newElement._defaultValue = new DefaultData(false, BitConverter.GetBytes(value32));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Keeps the inner message and appends the node text, unlike the other
                        // rethrows in this class.
                        throw new System.Exception("Cannot parse default values from bitfield. " + ex.Message + "\r\n" + configElementNode.ToString());
                    }
                }

                // Without a default attribute or complete bitfields, the default becomes four zero
                // bytes (value 0). ParseDefaultDependencies below reads _defaultValue without a
                // null check, so this step must come first.
                if (newElement._defaultValue == null)
                {
                    byte[] defaultbytes = new byte[4];
                    newElement._defaultValue = new DefaultData(false, defaultbytes);
                }

                XElement defaultsNode = configElementNode.Element("DEFAULTS");
                ParseDefaultDependencies(defaultsNode, ref newElement);

                // Every child except DEFAULTS, including BITFIELD nodes, is kept in _children.
                foreach (XElement curNode in configElementNode.Elements())
                {
                    if (curNode != defaultsNode)
                    {
                        newElement._children.Add(curNode);
                    }
                }

                return newElement;
            }
            /// <summary>
            /// Builds an element from a QWSP node like the AVS path, but parses the bounds in
            /// place, has no BITFIELD handling and registers LINK_TO children as links. Exceptions
            /// from parsing min, max or default are not caught here and reach the caller unwrapped.
            /// </summary>
            public static UInt32ConfigElement ParseFromQwspXml(XElement configElementNode)
            {
                UInt32ConfigElement newElement = new UInt32ConfigElement();

                // Parse Attributes:
                foreach (XAttribute configAttr in configElementNode.Attributes())
                {
                    switch (configAttr.Name.LocalName)
                    {
                        case "min":
                            {
                                string minStr = configElementNode.Attribute("min").Value;
                                // Any occurrence of "0x" or "0X" in the text selects hex, and the
                                // first two characters are dropped, so "0x1F" gives 31; text
                                // without it is parsed as decimal by UInt32.Parse.
                                if (minStr.Contains("0x") || minStr.Contains("0X"))
                                {
                                    minStr = minStr.Substring(2);
                                    newElement._min = UInt32.Parse(minStr, System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    newElement._min = UInt32.Parse(minStr);
                                }
                            }
                            break;
                        case "max":
                            {
                                string maxStr = configElementNode.Attribute("max").Value;
                                if (maxStr.Contains("0x") || maxStr.Contains("0X"))
                                {
                                    maxStr = maxStr.Substring(2);
                                    newElement._max = UInt32.Parse(maxStr, System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    newElement._max = UInt32.Parse(maxStr);
                                }
                            }
                            break;
                        case "default":
                            byte[] defaultbytes = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToUInt32(configAttr.Value));
                            newElement._defaultValue = new DefaultData(false, defaultbytes);
                            break;
                        default:
                            ConfigElement attrElement = newElement;
                            ParseCommonQWSPAttribute(configAttr, ref attrElement);
                            break;
                    }
                }

                // Parse Child-Nodes:
                ConfigElement childElement = newElement;
                ParseCommonChildNodes(ref configElementNode, ref childElement);

                // Same zero fallback as the AVS path, set before ParseDefaultDependencies reads
                // it.
                if (newElement._defaultValue == null)
                {
                    byte[] defaultbytes = new byte[4];
                    newElement._defaultValue = new DefaultData(false, defaultbytes);
                }

                // Each LINK_TO child with a name attribute is registered together with its times
                // attribute, or "1" when that is absent; a LINK_TO without a name is skipped.
                IEnumerable<XElement> linkToElements = configElementNode.Elements("LINK_TO");
                if (linkToElements != null)
                {
                    foreach (XElement ele in linkToElements)
                    {
                        XAttribute nameAttr = ele.Attribute("name");
                        XAttribute timesAttr = ele.Attribute("times");

                        if (nameAttr != null)
                        {
                            string name = nameAttr.Value;
                            string times = "1";
                            if (timesAttr != null)
                            {
                                times = timesAttr.Value;
                            }
                            newElement.AddLinkedToElementNames(name, times);
                        }
                    }
                }

                XElement defaultsNode = configElementNode.Element("DEFAULTS");
                ParseDefaultDependencies(defaultsNode, ref newElement);

                // Children other than DEFAULTS and LINK_TO are kept in _children, so links are not
                // stored twice.
                foreach (XElement curNode in configElementNode.Elements())
                {
                    if ((curNode != defaultsNode) && (curNode.Name.LocalName.Equals("LINK_TO") == false))
                    {
                        newElement._children.Add(curNode);
                    }
                }

                return newElement;
            }                     

            /// <summary>
            /// Copies the bounds and value, gives the clone its own default data through
            /// DefaultData.Clone and its own display-type list, then has the base copy the common
            /// attributes.
            /// </summary>
            public override IBaseElement Clone()
            {
                UInt32ConfigElement newElement = new UInt32ConfigElement();

                newElement._min = this._min;
                newElement._max = this._max;
                newElement._value = this._value;

                newElement.ControlSubStructArr = this.ControlSubStructArr;

                newElement._defaultValue = this._defaultValue.Clone();

                newElement._validDisplayTypes = new List<DISPLAY_TYPE>(this._validDisplayTypes);

                this.CopyCommonAttributes(newElement);

                return newElement;
            }
            /// <summary>
            /// Per-instance list of the six display types this element allows; Clone gives the copy
            /// its own list, so changing one element's list does not affect the other.
            /// </summary>
            private IList<DISPLAY_TYPE> _validDisplayTypes = new List<DISPLAY_TYPE>
            {
                DISPLAY_TYPE.CHECKBOX,
                DISPLAY_TYPE.DB_TEXTBOX,
                DISPLAY_TYPE.DROPDOWN,
                DISPLAY_TYPE.SLIDER,
                DISPLAY_TYPE.TEXTBOX,
                DISPLAY_TYPE.FORMULA,
            };

            public override IList<DISPLAY_TYPE> ValidDisplayTypes
            {
                get { return _validDisplayTypes; }
            }

            #endregion
            #region COMPARISION
            /// <summary>
            /// Runs the base comparison first and, only when it reports SAME, checks the type and
            /// then the bounds. Current values are not compared, so two elements with equal bounds
            /// but different values are SAME.
            /// </summary>
            public override DIFF_CODE CompareTo(IBaseElement otherBase)
            {
                DIFF_CODE retVal = base.CompareTo(otherBase);
                if (retVal == DIFF_CODE.SAME)
                {
                    if (otherBase is UInt32ConfigElement)
                    {
                        UInt32ConfigElement other = otherBase as UInt32ConfigElement;
                        if ((this.Min == other.Min) && (this.Max == other.Max))
                        {
                            return DIFF_CODE.SAME;
                        }
                        else
                        {
                            return DIFF_CODE.ELEMENT_MIN_MAX;
                        }
                    }
                    else
                    {
                        return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                    }
                }
                else
                {
                    return retVal;
                }
            }
            /// <summary>
            /// A SAME result from the base is turned into ELEMENT_INTERFACE_TYPE when the other
            /// element is not a UInt32ConfigElement; any other base result is returned unchanged.
            /// </summary>
            public override DIFF_CODE CompareElementType(IBaseElement otherBase)
            {
                DIFF_CODE retVal = base.CompareElementType(otherBase);
                if ((retVal == DIFF_CODE.SAME) && !(otherBase is UInt32ConfigElement))
                {
                    retVal = DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }

                return retVal;
            }
            #endregion
            #region COPY
            /// <summary>
            /// The base copy runs first, and its result is returned when the bounds copy succeeds.
            /// Bounds go through SetMinMaxValue as decimal strings, so they change together; if
            /// that fails, the result is ELEMENT_MIN_MAX and the old bounds stay. A different
            /// element type gives ELEMENT_INTERFACE_TYPE after the base copy has already run. The
            /// current value is not copied.
            /// </summary>
            public override DIFF_CODE CopyFrom(IBaseElement otherBase)
            {
                DIFF_CODE retVal = base.CopyFrom(otherBase);

                if (otherBase is UInt32ConfigElement)
                {
                    UInt32ConfigElement other = otherBase as UInt32ConfigElement;
                    if (this.SetMinMaxValue(other.Min.ToString(), other.Max.ToString()) == true)
                    {
                        return (retVal);
                    }
                    else
                    {
                        return (DIFF_CODE.ELEMENT_MIN_MAX);
                    }
                }
                else
                {
                    retVal = DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
                return (retVal);
            }
            #endregion
        }
    }
}

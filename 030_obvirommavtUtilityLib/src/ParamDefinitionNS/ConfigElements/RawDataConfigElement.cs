/*
 * Holds a configuration parameter whose value is an arbitrary byte array, kept as bytes and shown
 * as hex text. Instances come only from the two XML parsers or from Clone, because the constructor
 * is private. Each parser reads the element's attributes, sets a fallback default, and then reads
 * a DEFAULTS child into per-dependency defaults. Later, setters replace the byte array and tell
 * linked elements to recompute their formulas. GenerateXml writes the element back as a "rawData"
 * node. Min/max and Q-format operations throw, so callers must not use them for this element type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    class RawDataConfigElement : ConfigElement
    {
        #region Private members

        /// <summary>
        /// Upper limit on the value length in bytes, used only by the IsValidValue overloads; 0
        /// turns the limit off.
        /// </summary>
        private uint _maxSize;
        private byte[] _value;
        /// <summary>
        /// Declared byte size from the "byteSize" attribute. It is written back to XML only when
        /// nonzero, and it is the field CopyFrom and CompareTo act on.
        /// </summary>
        private int _byteSize;
        /// <summary>
        /// Filled in the constructor with FILE and DUMP, and copied into a new list by Clone so
        /// clones never share it.
        /// </summary>
        private IList<DISPLAY_TYPE> _validDisplayTypes;

        #endregion

        #region Getter functions

        public uint MaxSize
        {
            get { return _maxSize; }
        }
        public byte[] Value
        {
            get { return _value; }
        }
        public int ByteSize
        {
            get { return _byteSize; }
        }
        public override IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _validDisplayTypes; }
        }

        public override string GetMinValue()
        {
            throw new NotImplementedException();
        }

        public override string GetMaxValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Renders the current bytes as hex; a freshly built element holds an empty array, not
        /// null.
        /// </summary>
        public override string GetValue()
        {
            return ConverterUtils.ConvertBytesToHexString(_value);
        }

        public override bool GetQFormattedValue(out double qFormattedValue)
        {
            throw new NotImplementedException();
        }
        public override bool GetFloatingPointValueForQFormatted(double input, out double value)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// A null dependency asks the default store for the base default. If the store has no bytes
        /// for the given dependency, the literal "0x0" is returned instead.
        /// </summary>
        public override string GetDefaultValueStr(DefaultDataDependencies dependency)
        {
            byte[] defaultValueBytes = null;
            if (_defaultValue.GetDefaultDataBytes(dependency, out defaultValueBytes))
            {
                return ConverterUtils.ConvertBytesToHexString(defaultValueBytes);
            }

            return "0x0";
        }

        /// <summary>
        /// Raw bytes have no numeric meaning here, so any input yields 0 and success. That is why
        /// linked raw-data elements contribute 0 when substituted into another element's formula.
        /// </summary>
        public override bool GetValueInDoubleFormat(string valueStr, out double doubleValue)
        {
            doubleValue = 0;
            return true;
        }

        public override double GetDbValue()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Setter functions

        public override bool SetMinValue(string minValueStr)
        {
            throw new NotImplementedException();
        }

        public override bool SetMaxValue(string maxValueStr)
        {
            throw new NotImplementedException();
        }

        public override bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stores the 8 bytes that BitConverter gives for the double, in machine byte order, so the
        /// value length becomes 8 whatever it was before.
        /// </summary>
        public override bool SetValue(double doubleValue)
        {
            _value = BitConverter.GetBytes (doubleValue);
            return true;
        }

        /// <summary>
        /// Same byte conversion as SetValue(double); neither overload notifies linked elements.
        /// </summary>
        public override bool SetValueOnly(double doubleValue)
        {
            _value = BitConverter.GetBytes(doubleValue);
            return true;
        }
        public override bool SetDbValue(string doubleValueStr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces the bytes and then asks every element linked to this one to recompute its
        /// formula value. If one of them fails, the method returns false at once, but the new bytes
        /// are already stored and any remaining elements are not updated. A conversion exception is
        /// swallowed and reported as false, leaving the old value in place.
        /// </summary>
        public override bool SetValue(string valueStr)
        {
            bool value = false;
            try
            {
                _value = ConverterUtils.ConvertHexStringToBytes(valueStr);

                if (this.LinkedToElementsForFormulaOrDependent != null)
                {
                    foreach (IConfigElement configEle in this.LinkedToElementsForFormulaOrDependent)
                    {
                        if (configEle.UpdateLinkedEleFormulaValue() == false)
                            return false;
                    }
                }

                value = true;
            }
            catch
            {
            }

            return value;
        }

        #endregion

        #region APIs to check value

        /// <summary>
        /// Compares bytes, not text, so two hex strings that convert to the same bytes match. A
        /// string that fails to convert gives false rather than an exception.
        /// </summary>
        public override bool IsCurrentValueEqualTo(string otherValueStr)
        {
            bool value = false;
            try
            {
                byte[] otherValue = ConverterUtils.ConvertHexStringToBytes(otherValueStr);
                value = _value.SequenceEqual(otherValue);
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Both strings go through the same hex conversion; failure of either one gives false.
        /// </summary>
        public override bool AreValuesEqual(string string1, string string2)
        {
            bool value = false;
            try
            {
                byte[] value1 = ConverterUtils.ConvertHexStringToBytes(string1);
                byte[] value2 = ConverterUtils.ConvertHexStringToBytes(string2);

                value = value1.SequenceEqual(value2);
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Example: with _maxSize 4, a 5-byte value is invalid and a 4-byte one is valid; with
        /// _maxSize 0, any length passes.
        /// </summary>
        public override bool IsValidValue()
        {
            if (_maxSize != 0 && _value.Length > _maxSize)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a candidate string without storing it, using the same length rule as
        /// IsValidValue(). A string that fails to convert is invalid.
        /// </summary>
        public override bool IsValidValue(string valueStr)
        {
            bool value = false;

            try
            {
                byte[] tempValue = ConverterUtils.ConvertHexStringToBytes(valueStr);
                if (_maxSize != 0)
                {
                    return tempValue.Length <= _maxSize;
                }
                return true;
            }
            catch
            {
            }

            return value;
        }

        public override bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Hands out the element's own array rather than a copy, so changes to the payload show in
        /// Value.
        /// </summary>
        public override bool GeneratePayload(out byte[] payload)
        {
            payload = _value;
            return true;
        }

        /// <summary>
        /// The base node is built first and the raw-data attributes are appended to it. If the base
        /// fails, nothing is added and false is returned.
        /// </summary>
        public override bool GenerateXml(out XElement node)
        {
            if (base.GenerateXml(out node))
            {
                XAttribute attributeType = new XAttribute("type", "rawData");
                node.Add(attributeType);

                // Writes the base default only; per-dependency defaults are carried by the
                // dependency XML appended below.
                XAttribute attributeDefault = new XAttribute("default", GetDefaultValueStr(null));
                node.Add(attributeDefault);

                // The formula string is written under the name "variableArraySize", the size
                // expression for the array.
                if (_formulaStr != null && _formulaStr != "")
                {
                    XAttribute attributeFormula = new XAttribute("variableArraySize", _formulaStr);
                    node.Add(attributeFormula);
                }

                if (_byteSize != 0)
                {
                    XAttribute attributeBytesize = new XAttribute("byteSize", ConverterUtils.ConvertIDUInt32ToStr((UInt32)_byteSize));
                    node.Add(attributeBytesize);
                }

                // The stored dependency XML text is re-parsed so it appears as a child element.
                // Text that is not well-formed XML makes XElement.Parse throw.
                if (!String.IsNullOrEmpty(_defaultValue.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_defaultValue.DependencyXmlStr));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Two raw-data elements count as equal when their current values have the same length,
        /// whatever the bytes are. Any other element type is unequal.
        /// </summary>
        public override bool Equals(IBaseElement other)
        {
            if (other is RawDataConfigElement)
            {
                RawDataConfigElement tempOther = other as RawDataConfigElement;
                return (tempOther.Value.Length == Value.Length);
            }
            return false;
        }

        /// <summary>
        /// Evaluates _formulaStr with the values of the elements this one is linked by. Each linked
        /// element's lower-cased name is replaced by its double value; raw-data elements give 0
        /// through GetValueInDoubleFormat. After that, every x or X left in the text is replaced by
        /// 0, the starting value of the local. Example: "len*2" with a linked element named "Len"
        /// whose value is 3 becomes "3*2".
        /// </summary>
        public override double GetForumlaConvertedValue()
        {
            double value = 0;
            try
            {
                string formula = _formulaStr;

                if (this.LinkedByElementsForFormulaOrDependent != null)
                {
                    foreach (IConfigElement linkedToElement in this.LinkedByElementsForFormulaOrDependent)
                    {
                        double linkedToValue = 0;
                        linkedToElement.GetValueInDoubleFormat(linkedToElement.GetValue(), out linkedToValue);
                        // The name is used as a case-sensitive regex pattern against the formula,
                        // so the formula must spell it in lower case for the substitution to
                        // happen.
                        formula = Regex.Replace(formula, linkedToElement.Name.ToLower(), linkedToValue.ToString());
                    }
                }

                formula = Regex.Replace(formula, "x|X", value.ToString());

                double resultValue = value;
                // Utilities.CalculateDataForFormula is tried first. Only when it reports failure
                // does DataTable.Compute evaluate the expression.
                bool r = Utilities.CalculateDataForFormula(formula, out resultValue);
                if (r == true)
                {
                    return resultValue;
                }

                DataTable dataTable = new DataTable();
                object outputObject = dataTable.Compute(formula, "");
                return Convert.ToDouble(outputObject.ToString());
            }
            catch (Exception exp)
            {
                string msg = "Failed to calculate value for: " + GetValue().ToString() + " with formula: " + _formulaStr + Environment.NewLine + exp.Message + Environment.NewLine + exp.StackTrace;
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Starts with an empty value so GetValue, IsValidValue and Equals can read Length before
        /// any value is set.
        /// </summary>
        private RawDataConfigElement()
            : base(ELEMENT_TYPE.RAW_DATA)
        {
            _validDisplayTypes = new List<DISPLAY_TYPE>() { DISPLAY_TYPE.FILE, DISPLAY_TYPE.DUMP };
            _value = new byte[0];
        }

        /// <summary>
        /// Attributes are handled in document order. Both "default" and "arrayDefault" write the
        /// same default, so the one that comes later wins. Unrecognised attributes go to the shared
        /// AVS attribute parser on the base class.
        /// </summary>
        public static RawDataConfigElement ParseFromAvsXml(XElement configElementNode)
        {
            RawDataConfigElement configElement = new RawDataConfigElement();

            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "default":
                    case "arrayDefault":
                        try
                        {
                            // A "0x"-prefixed default is read as a single 32-bit integer and
                            // stored as its 4 BitConverter bytes. Example: "0x1" becomes 4 bytes,
                            // not 1. Any other text goes through the hex-to-bytes conversion.
                            if (attribute.Value.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                            {
                                String value = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                                Byte[] value2 = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToInt32(value));
                                configElement._defaultValue = new DefaultData(false, value2);
                            }
                            else
                            {
                                string value = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                                Byte[] value2 = ConverterUtils.ConvertHexStringToBytes(value);
                                configElement._defaultValue = new DefaultData(false, value2);
                            }
                        }
                        catch (Exception)
                        {
                            // Any conversion error is rethrown with the whole node's XML, so the
                            // caller sees which element was bad.
                            throw new Exception("Default value for following node is invalid:" + Environment.NewLine + configElementNode.ToString());
                        }
                        break;

                    case "byteSize":
                        {
                            // The AVS path converts byteSize with ConvertStringToI32, while the
                            // QWSP path uses ConvertIDStrToInt32.
                            configElement._byteSize = ConverterUtils.ConvertStringToI32(attribute.Value);
                        }
                        break;

                    default:
                        ConfigElement baseElement = configElement;
                        ConfigElement.ParseCommonAvsAttribute(attribute, ref baseElement);
                        break;
                }
            }

            // Without a default attribute, the base default is one zero byte. This must be set
            // before ParseDefaultDependencies, which reads it to filter duplicates.
            if (configElement._defaultValue == null)
            {
                Byte[] value2 = new byte[1];
                configElement._defaultValue = new DefaultData(false, value2);
            }

            // Parse Defaults
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            // Other child elements are kept in _children only when a DEFAULTS element is present;
            // otherwise no children are stored.
            if (defaultsEle != null)
            {
                foreach (XElement childElement in configElementNode.Elements())
                {
                    if (childElement != defaultsEle)
                    {
                        configElement._children.Add(childElement);
                    }
                }
            }

            return configElement;
        }

        /// <summary>
        /// Follows the same steps as ParseFromAvsXml, but uses the QWSP attribute parser. It also
        /// converts the default text without stripping comments.
        /// </summary>
        public static RawDataConfigElement ParseFromQwspXml(XElement configElementNode)
        {
            RawDataConfigElement configElement = new RawDataConfigElement();

            foreach (XAttribute attribute in configElementNode.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "default":
                    case "arrayDefault":
                        try
                        {
                            if (attribute.Value.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                            {
                                Byte[] value = BitConverter.GetBytes(ConverterUtils.ConvertIDStrToInt32(attribute.Value));
                                configElement._defaultValue = new DefaultData(false, value);
                            }
                            else
                            {
                                Byte[] value = ConverterUtils.ConvertHexStringToBytes(attribute.Value);
                                configElement._defaultValue = new DefaultData(false, value);
                            }
                        }
                        catch (Exception)
                        {
                            throw new Exception("Default value for following node is invalid:" + Environment.NewLine + configElementNode.ToString());
                        }
                        break;

                    case "byteSize":
                        {
                            configElement._byteSize = ConverterUtils.ConvertIDStrToInt32(attribute.Value);
                        }
                        break;

                    default:
                        ConfigElement baseElement = configElement;
                        ConfigElement.ParseCommonQWSPAttribute(attribute, ref baseElement);
                        break;
                }
            }

            if (configElement._defaultValue == null)
            {
                Byte[] value = new byte[1];
                configElement._defaultValue = new DefaultData(false, value);
            }

            // Parse Defaults
            XElement defaultsEle = configElementNode.Element("DEFAULTS");
            ParseDefaultDependencies(defaultsEle, ref configElement);

            if (defaultsEle != null)
            {
                foreach (XElement childElement in configElementNode.Elements())
                {
                    if (childElement != defaultsEle)
                    {
                        configElement._children.Add(childElement);
                    }
                }
            }

            return configElement;
        }

        /// <summary>
        /// Deep-copies the value, default store and display-type list so edits to the clone do not
        /// reach this element. CopyCommonAttributes then copies the base-class state.
        /// </summary>
        public override IBaseElement Clone()
        {
            RawDataConfigElement clone = new RawDataConfigElement();
            clone._maxSize = _maxSize;
            clone._byteSize = _byteSize;
            clone._value = (byte[])_value.Clone();
            clone._defaultValue = _defaultValue.Clone();
            clone._validDisplayTypes = new List<DISPLAY_TYPE>(_validDisplayTypes);

            CopyCommonAttributes(clone);
            return clone;
        }

        /// <summary>
        /// Takes the element by ref, although only its fields are changed. A null DEFAULTS element
        /// does nothing.
        /// </summary>
        private static void ParseDefaultDependencies(XElement defaultsEle, ref RawDataConfigElement configElement)
        {
            try
            {
                if (defaultsEle != null)
                {
                    // Fetch default value without any dependencies
                    byte[] defaultValueWithoutDependency = null;
                    // The base default set by the parsers is fetched once and compared with every
                    // entry below.
                    configElement._defaultValue.GetDefaultDataBytes(null, out defaultValueWithoutDependency);
                    foreach (XElement defaultElement in defaultsEle.Elements())
                    {
                        XAttribute attribute = defaultElement.Attribute("default");
                        if (attribute != null)
                        {
                            // A "default" attribute is converted without comment stripping and
                            // stored with the flag false. An "arrayDefault" attribute is
                            // comment-stripped and stored with the flag true.
                            byte[] defaultValue = ConverterUtils.ConvertHexStringToBytes(attribute.Value);

                            // ignore dependency which has same default value as the configration element that has no dependency
                            if (defaultValueWithoutDependency != null && defaultValue != null && defaultValue.SequenceEqual(defaultValueWithoutDependency))
                            {
                                continue;
                            }

                            DefaultDataDependencies dependency = new DefaultDataDependencies(defaultElement);
                            configElement._defaultValue.SetDefaultData(dependency, false, defaultValue);
                        }
                        else
                        {
                            attribute = defaultElement.Attribute("arrayDefault");
                            if (attribute != null)
                            {
                                string temp = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                                byte[] defaultValue = ConverterUtils.ConvertHexStringToBytes(temp);

                                // ignore dependency which has same default value as the configration element that has no dependency
                                if (defaultValueWithoutDependency != null && defaultValue != null && defaultValue.SequenceEqual(defaultValueWithoutDependency))
                                {
                                    continue;
                                }

                                DefaultDataDependencies dependency = new DefaultDataDependencies(defaultElement);
                                configElement._defaultValue.SetDefaultData(dependency, true, defaultValue);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any error inside the DEFAULTS block, including a bad hex string, is reported
                // with the DEFAULTS XML text.
                throw new Exception("Default value for following node is invalid:" + Environment.NewLine + defaultsEle.ToString());
            }
        }

        /// <summary>
        /// Byte size is copied only from another raw-data element. All other state is left to the
        /// base CopyFrom, whose result is returned.
        /// </summary>
        public override DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (otherBase is RawDataConfigElement)
            {
                RawDataConfigElement other = otherBase as RawDataConfigElement;
                if (this.ByteSize != other.ByteSize)
                {
                    this._byteSize = other.ByteSize;
                }
            }

            return base.CopyFrom(otherBase);
        }

        /// <summary>
        /// The base comparison runs first; the byte size is checked only if the base reports SAME.
        /// A non-raw-data element that the base still calls SAME is reported as a different
        /// interface type.
        /// </summary>
        public override DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            DIFF_CODE result = base.CompareTo(otherBase);

            if (result == DIFF_CODE.SAME)
            {
                if (otherBase is RawDataConfigElement)
                {
                    RawDataConfigElement other = otherBase as RawDataConfigElement;
                    if (this.ByteSize != other.ByteSize)
                    {
                        result = DIFF_CODE.ELEMENT_BYTESIZE;
                    }
                }
                else
                {
                    result = DIFF_CODE.ELEMENT_INTERFACE_TYPE;
                }
            }

            return result;
        }
    }
}

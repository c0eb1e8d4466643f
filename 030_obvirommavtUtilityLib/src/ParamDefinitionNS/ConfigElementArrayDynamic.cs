/*
 * Models a configuration element array whose length is not fixed but computed from a formula over
 * the current values of other elements. One key element holds the shared settings and serves as
 * the template; the per-index entries are clones of it named like "Key[i]". The parse methods
 * create only the key and the formula, so the list is empty and the length is zero until
 * UpdateArrayLen substitutes the linked values, parses the result and grows or trims the list.
 * Most setters write the key first and then every entry. GenerateXml writes the formula into a
 * "times" attribute, which ParseFromQwspXml reads back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Text.RegularExpressions;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements;
using obviro.mm.avt.UtilityLib.Parsers;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// Value and payload operations work on the per-index entries in list order. Range checks,
    /// validation rules and most settings come from _keyConfigElement, so a key must be assigned
    /// before any member is used.
    /// </summary>
    internal class ConfigElementArrayDynamic : IConfigElementArray, IDynamicArray
    {
        #region IConfigElement Members

        public ELEMENT_TYPE ElementType { get { return _keyConfigElement.ElementType; } }

        public int ArrayLength { get { return _arrayLength; } }
        /// <summary>
        /// AsReadOnly wraps the live list, so the returned view reflects later growth or shrinking
        /// done by UpdateArrayLen.
        /// </summary>
        public ReadOnlyCollection<IConfigElement> ConfigElementsList { get { return _configElementsList.AsReadOnly(); } }

        /// <summary>
        /// The setter reads value.Value, so assigning null throws InvalidOperationException instead
        /// of clearing the channel.
        /// </summary>
        public uint? Channel { get { return _channel; } set { _channel = value.Value; } }

        /// <summary>
        /// Backed by the non-nullable _groupSet, so the getter never yields null and reads 0 until
        /// set; assigning null throws InvalidOperationException.
        /// </summary>
        public uint? GroupSet { get { return _groupSet; } set { _groupSet = value.Value; } }

        public bool IsValidValue(string valueStr) { return _keyConfigElement.IsValidValue(valueStr); }
        public bool IsValidValue(string minValueStr, string maxValueStr, string valueStr) { return _keyConfigElement.IsValidValue(minValueStr, maxValueStr, valueStr); }

        public string GetMinValue() { return _keyConfigElement.GetMinValue(); }

        /// <summary>
        /// Entries are updated only when the key accepts the new minimum, and their own results are
        /// ignored, so the return value reflects the key alone.
        /// </summary>
        public bool SetMinValue(string minValueStr)
        {
            if (_keyConfigElement.SetMinValue(minValueStr))
            {
                _configElementsList.ForEach(item => item.SetMinValue(minValueStr));
                return true;
            }
            return false;
        }
        public string GetMaxValue() { return _keyConfigElement.GetMaxValue(); }

        /// <summary>
        /// Same pattern as SetMinValue: the key decides, and the entries follow without their
        /// results being checked.
        /// </summary>
        public bool SetMaxValue(string maxValueStr)
        {
            if (_keyConfigElement.SetMaxValue(maxValueStr))
            {
                _configElementsList.ForEach(item => item.SetMaxValue(maxValueStr));
                return true;
            }
            return false;
        }
        /// <summary>
        /// The pair is applied to the key first; entries receive it only on success.
        /// </summary>
        public bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            if (_keyConfigElement.SetMinMaxValue(minValueStr, maxValueStr))
            {
                _configElementsList.ForEach(item => item.SetMinMaxValue(minValueStr, maxValueStr));
                return true;
            }
            return false;
        }
        public bool AreValuesEqual(string string1, string string2){ return _keyConfigElement.AreValuesEqual(string1, string2); }

        /// <summary>
        /// Each entry value is expected to carry a two-character prefix, which Substring(2) strips
        /// before the digits are joined. For example, entries "0x12" and "0x34" give "0x1234", and
        /// an empty list gives just "0x". An entry value shorter than two characters throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetValue()
        {
            StringBuilder tmpStr = new StringBuilder();
            _configElementsList.ForEach(delegate(IConfigElement item) { tmpStr.Append(item.GetValue().Substring(2)); });
            return "0x" + tmpStr.ToString();
        }

        /// <summary>
        /// True when no entry reports an invalid value, which includes an empty list.
        /// </summary>
        public bool IsValidValue() { return _configElementsList.Find(item => item.IsValidValue() == false) == null; }
        /// <summary>
        /// Concatenates the entry payloads in index order. The first entry that fails aborts the
        /// whole call with a null payload, and an empty list yields an empty array.
        /// </summary>
        public bool GeneratePayload(out byte[] payload)
        {
            List<byte> tmpByteList = new List<byte>();
            foreach (IConfigElement item in _configElementsList)
            {
                byte[] tmpPayload;
                if (item.GeneratePayload(out tmpPayload) == false)
                {
                    payload = null;
                    return false;
                }
                tmpByteList.AddRange(tmpPayload);
            }
            payload = tmpByteList.ToArray();
            return true;
        }

        /// <summary>
        /// Two routes lead to a payload. When the array has entries and the key is a concrete
        /// ConfigElement holding array-wide default data for this dependency, the key alone
        /// produces the whole payload. Otherwise each entry's default payload is concatenated in
        /// index order.
        /// </summary>
        public bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();

            if (_configElementsList != null && _configElementsList.Count > 0)
            {
                ConfigElement keyConfigElement = _keyConfigElement as ConfigElement;
                if (keyConfigElement != null && keyConfigElement.DefaultValue.HasDefaultDataForArray(deftDependency))
                {
                    if (false == keyConfigElement.GenerateDefaultPayload(deftDependency, out payload))
                    {
                        payload = null;
                        return false;
                    }
                    // payloadList is still empty here, so the result is a copy of the key's
                    // payload.
                    payloadList.AddRange(payload);
                    payload = payloadList.ToArray();
                    return true;
                }
            }

            // Also reached with an empty list, where it returns an empty payload and true.
            byte[] elementPayload = null;
            foreach (IConfigElement iConfigElement in _configElementsList)
            {
                if (false == iConfigElement.GenerateDefaultPayload(deftDependency, out elementPayload))
                {
                    payload = null;
                    return false;
                }
                payloadList.AddRange(elementPayload);
            }
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// Serialises the array as one CONFIG_ELEMENT_SEQUENCE node built from the key's settings
        /// rather than from the entries. It always returns true, and exceptions from XML parsing or
        /// attribute creation propagate to the caller.
        /// </summary>
        public bool GenerateXml(out XElement node)
        {

            node = new XElement("CONFIG_ELEMENT_SEQUENCE");
            {
                XAttribute attr = new XAttribute("name", _name);
                node.Add(attr);
            }
            // _displayName starts as string.Empty, so the attribute appears only after a non-empty
            // name has been parsed or assigned.
            if (this._displayName != string.Empty)
            {
                XAttribute attr = new XAttribute("displayName", _displayName);
                node.Add(attr);
            }

            {
                XAttribute attr = new XAttribute("type", ElementType);
                node.Add(attr);
            }
            if (Description != null)
            {
                XAttribute attr = new XAttribute("description", Description);
                node.Add(attr);
            }

            string minStr;
            string maxStr;
            // Keys that do not support ranges throw NotImplementedException. Both bounds are then
            // written as empty strings, even when GetMinValue succeeded and only GetMaxValue
            // threw.
            try
            {
                minStr = _keyConfigElement.GetMinValue();
                maxStr = _keyConfigElement.GetMaxValue();
            }
            catch (NotImplementedException)
            {
                minStr = "";
                maxStr = "";
            }
            {
                XAttribute attr = new XAttribute("min", minStr);
                node.Add(attr);
            }
            {
                XAttribute attr = new XAttribute("max", maxStr);
                node.Add(attr);
            }
            {
                //times tag will be used to store the dynamic array length formula.
                XAttribute attr = new XAttribute("times", ArrayLenFormulaStr);
                node.Add(attr);
            }
            // Exactly one of "arrayDefault" and "default" is written, depending on whether the key
            // carries array-wide defaults.
            if (_keyConfigElement.HasArrayDefaults(null))
            {
                XAttribute attr = new XAttribute("arrayDefault", _keyConfigElement.GetDefaultValueStr(null));
                node.Add(attr);
            }
            else
            {
                XAttribute attr = new XAttribute("default", _keyConfigElement.GetDefaultValueStr(null));
                node.Add(attr);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.GetDependencyXmlStr()))
            {
                // The dependency string is parsed as an XML element, so it must be well-formed or
                // XmlException propagates.
                node.Add(XElement.Parse(_keyConfigElement.GetDependencyXmlStr()));
            }
            // If a child element already has a parent, LINQ to XML adds a copy of it instead of
            // moving it.
            foreach (XElement childNode in _keyConfigElement.Children)
            {
                node.Add(childNode);
            }
            {
                XAttribute attr = new XAttribute("displayType", _keyConfigElement.DisplayType);
                node.Add(attr);
            }
            if (_keyConfigElement.IsHidden)
            {
                XAttribute attr = new XAttribute("hide", _keyConfigElement.IsHidden);
                node.Add(attr);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.QFormatValue))
            {
                XAttribute attr = new XAttribute("dataFormat", "Q" + _keyConfigElement.QFormatValue);
                node.Add(attr);
            }
            if (_keyConfigElement.ShowDB)
            {
                XAttribute attr = new XAttribute("showDB", "true");
                node.Add(attr);
            }
            if (_keyConfigElement.Policy == ELEMENT_POLICY.BASIC)
            {
                XAttribute attr = new XAttribute("inBasicView", "true");
                node.Add(attr);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.Group))
            {
                XAttribute attr = new XAttribute("group", _keyConfigElement.Group);
                node.Add(attr);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.SubGroup))
            {
                XAttribute attr = new XAttribute("subGroup", _keyConfigElement.SubGroup);
                node.Add(attr);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.RTMPlotType))
            {
                XAttribute attr = new XAttribute("plottype", _keyConfigElement.RTMPlotType);
                node.Add(attr);
            }

            //this is not required for .avs generation, but keeping track of route here so that it can be picked up later
            if (_keyConfigElement.GroupSet != null)
            {
                // This reads the key's GroupSet, not this array's own _groupSet, and is written
                // only when the key's value is non-null.
                XAttribute attr = new XAttribute("groupSet", ConverterUtils.ConvertUInt32ToString((uint)_keyConfigElement.GroupSet));
                node.Add(attr);
            }
            // Handle the grouped indices
            if (_keyConfigElement.GroupIndexElementsList != null)
            {
                foreach (XNode groupIndex in _keyConfigElement.GroupIndexElementsList)
                {
                    node.Add(groupIndex);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks properties in a fixed order and returns the code of the first difference found.
        /// Only when every array-level property, the children and the formula match is the result
        /// left to the keys' own comparison. A type that implements both interfaces but is not
        /// ConfigElementArrayDynamic fails the cast at the end with InvalidCastException.
        /// </summary>
        public DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            if (!(otherBase is IDynamicArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IConfigElementArray otherdynamicArray = otherBase as IConfigElementArray;
            if (Name != otherdynamicArray.Name)
            {
                return DIFF_CODE.ELEMENT_NAME;
            }
            if (DisplayName != otherdynamicArray.DisplayName)
            {
                return DIFF_CODE.ELEMENT_DISPLAYNAME;
            }
            if (Description != otherdynamicArray.Description)
            {
                return DIFF_CODE.ELEMENT_DESCRIPTION;
            }
            if (Policy != otherdynamicArray.Policy)
            {
                return DIFF_CODE.ELEMENT_POLICY;
            }
            if (ElementType != otherdynamicArray.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }
            if (DisplayType != otherdynamicArray.DisplayType)
            {
                return DIFF_CODE.ELEMENT_DISPLAY_TYPE;
            }
            if (IsReadOnly != otherdynamicArray.IsReadOnly)
            {
                return DIFF_CODE.ELEMENT_READ_ONLY;
            }
            if (IsHidden != otherdynamicArray.IsHidden)
            {
                return DIFF_CODE.ELEMENT_IS_HIDDEN;
            }
            if (QFormatValue != otherdynamicArray.QFormatValue)
            {
                return DIFF_CODE.ELEMENT_QFORMAT;
            }
            // Children are compared pairwise by their serialised text. A null entry in the other
            // list is skipped instead of counted as a difference.
            if (this.Children != null && otherdynamicArray.Children != null)
            {
                if (Children.Count != otherdynamicArray.Children.Count)
                {
                    return DIFF_CODE.ELEMENT_CHILDREN;
                }
                int nodeIndex = 0;
                foreach (XElement node in Children)
                {
                    // Indexing is in range because the counts were checked as equal just above.
                    XNode otherChildNode = otherdynamicArray.Children[nodeIndex];
                    if (otherChildNode != null)
                    {
                        if (node.ToString() != otherChildNode.ToString())
                        {
                            return DIFF_CODE.ELEMENT_CHILDREN;
                        }
                    }
                    nodeIndex = nodeIndex + 1;
                }

            }
            //added children comparison for dynamic arrays
            else if ((this.Children != null && otherdynamicArray.Children == null) || (this.Children == null && otherdynamicArray.Children != null))
            {
                return DIFF_CODE.ELEMENT_CHILDREN;
            }
            IDynamicArray otherArray = otherBase as IDynamicArray;
            if (ArrayLenFormulaStr != otherArray.ArrayLenFormulaStr)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;
            }

            return _keyConfigElement.CompareTo(((ConfigElementArrayDynamic)otherdynamicArray)._keyConfigElement);
        }

        /// <summary>
        /// Lighter than CompareTo: it checks only the element type and the length formula, then
        /// defers to the keys.
        /// </summary>
        public DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            if (!(otherBase is IDynamicArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IConfigElementArray otherdynamicArray = otherBase as IConfigElementArray;
            if (ElementType != otherdynamicArray.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }
            IDynamicArray otherArray = otherBase as IDynamicArray;
            if (ArrayLenFormulaStr != otherArray.ArrayLenFormulaStr)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;
            }
            return _keyConfigElement.CompareElementType(((ConfigElementArrayDynamic)otherdynamicArray)._keyConfigElement);
        }

        /// <summary>
        /// Copies onto this array in place. The array-level settings go through the propagating
        /// setters, so the entries change as well. These settings and the children are overwritten
        /// before the formula check, so a formula mismatch returns ELEMENT_ARRAY_LENGTH_FORMULA
        /// with them already changed and the key not yet copied.
        /// </summary>
        public DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IConfigElementArray other = otherBase as IConfigElementArray;
            if (ElementType != other.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }
            if (Name != other.Name)
            {
                Name = other.Name;
            }
            if (DisplayName != other.DisplayName)
            {
                DisplayName = other.DisplayName;
            }
            if (Description != other.Description)
            {
                Description = other.Description;
            }
            if (Policy != other.Policy)
            {
                Policy = other.Policy;
            }
            if (IsHidden != other.IsHidden)
            {
                IsHidden = other.IsHidden;
            }
            if (IsReadOnly != other.IsReadOnly)
            {
                IsReadOnly = other.IsReadOnly;
            }
            if (QFormatValue != other.QFormatValue)
            {
                QFormatValue = other.QFormatValue;
            }
            if (DisplayType != other.DisplayType)
            {
                string error;
                SetDisplayType(other.DisplayType, out error);
            }
            if (GroupSet != other.GroupSet)
            {
                GroupSet = other.GroupSet;
            }
            // Clean up children elements.
            this.Children.Clear();

            // Duplicate the child elements.
            foreach(XElement child in other.Children)
            {
                // Each child is round-tripped through its string form, so the two arrays never
                // share XElement instances.
                this.Children.Add(XElement.Parse(child.ToString()));
            }
            IDynamicArray otherArray =otherBase as IDynamicArray;
            if (ArrayLenFormulaStr!=otherArray.ArrayLenFormulaStr)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;
            }
            _keyConfigElement.CopyFrom(((ConfigElementArrayDynamic)other)._keyConfigElement);
            // Every entry copies from the other array's key, not from the matching entry of the
            // other array.
            _configElementsList.ForEach(item => item.CopyFrom(((ConfigElementArrayDynamic)other)._keyConfigElement));
            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Produces an independent array with a cloned key and cloned entries. The clone starts
        /// with an empty linked-element list, no event subscribers and a null channel.
        /// </summary>
        public IBaseElement Clone()
        {
            ConfigElementArrayDynamic configEleArray = new ConfigElementArrayDynamic(_arrayLenFormulaStr);
            //because of the permanent binding to the _keyConfigElement the clone can't be a const function
            //each array will have 1 base element and an array that references it
            //clone the key, and create the array using the nw key
            configEleArray._keyConfigElement = (IConfigElement)_keyConfigElement.Clone();
            configEleArray._arrayLength = _arrayLength;
            configEleArray._groupSet = _groupSet;

            // Reads _configElementsList[i] for i up to _arrayLength, which relies on the list
            // holding at least that many entries, as it does after a successful UpdateArrayLen.
            for (int i = 0; i < configEleArray._arrayLength; ++i)
            {
                IConfigElement confElement = (IConfigElement)_configElementsList[i].Clone();
                configEleArray._configElementsList.Add(confElement);
                // The group info is recomputed with the entry's index as its parent index and the
                // source's group set.
                UpdateGroupInfoForAChildConfigElement(confElement,null, i, _groupSet, null );
            }

            configEleArray._name = _name;
            configEleArray._displayName = _displayName;
            configEleArray._groupSet = _groupSet;
            return configEleArray;
        }


        /// <summary>
        /// Name and DisplayName belong to the array itself and are separate from the key's own
        /// name, which UpdateArrayLen uses to name the entries.
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        public string DisplayName { get { return _displayName; } set { _displayName = value; } }
        /// <summary>
        /// Description is kept only on the key. Entries keep whatever text they were cloned with.
        /// </summary>
        public string Description { get { return _keyConfigElement.Description; } set { _keyConfigElement.Description = value; } }

        /// <summary>
        /// The read-only flag is mirrored onto every existing entry. Entries added later inherit it
        /// because they are cloned from the key.
        /// </summary>
        public bool IsReadOnly { get { return _keyConfigElement.IsReadOnly; } set { _keyConfigElement.IsReadOnly = value; _configElementsList.ForEach(item => item.IsReadOnly = value); } }

        public bool IsHidden { get { return _keyConfigElement.IsHidden; } set { _keyConfigElement.IsHidden = value; _configElementsList.ForEach(item => item.IsHidden = value); } }

        public string QFormatValue { get { return _keyConfigElement.QFormatValue; } set { _keyConfigElement.QFormatValue = value; _configElementsList.ForEach(item => item.QFormatValue = value); } }

        public ELEMENT_POLICY Policy { get { return _keyConfigElement.Policy; } set { _keyConfigElement.Policy = value; _configElementsList.ForEach(item => item.Policy = value); } }

        public DISPLAY_TYPE DisplayType { get { return _keyConfigElement.DisplayType; } }

        public bool ShowDB { get { return _keyConfigElement.ShowDB; } }

        public string FormulaStr { get { return _keyConfigElement.FormulaStr; } set { _keyConfigElement.FormulaStr = value; _configElementsList.ForEach(item => item.FormulaStr = value); } }

        public string FormulaRevsStr { get { return _keyConfigElement.FormulaRevsStr; } set { _keyConfigElement.FormulaRevsStr = value; _configElementsList.ForEach(item => item.FormulaRevsStr = value); } }

        /// <summary>
        /// Group, SubGroup and RTMPlotType change only the key. Existing entries keep their earlier
        /// values, while entries added afterwards pick up the new ones.
        /// </summary>
        public string Group { get { return _keyConfigElement.Group; } set { _keyConfigElement.Group = value; } }

        public string SubGroup { get { return _keyConfigElement.SubGroup; } set { _keyConfigElement.SubGroup = value; } }

        public string DependentStr { get { return _keyConfigElement.DependentStr; } set { _keyConfigElement.DependentStr = value; _configElementsList.ForEach(item => item.DependentStr = value); } }
        
        public uint UIValPrecision { get { return _keyConfigElement.UIValPrecision; } set { _keyConfigElement.UIValPrecision = value; _configElementsList.ForEach(item => item.UIValPrecision = value); } }

        public string RTMPlotType { get { return _keyConfigElement.RTMPlotType; } set { _keyConfigElement.RTMPlotType = value; } }


        /// <summary>
        /// This is the key's live list, which CopyFrom clears and refills in place.
        /// </summary>
        public IList<XElement> Children { get { return _keyConfigElement.Children; } }

        public IList<XElement> GroupIndexElementsList { get { return _keyConfigElement.GroupIndexElementsList; } }

        /// <summary>
        /// Entries are updated only when the key accepts the display type. Their results are
        /// ignored, and errorMsg ends up holding the last entry's message, or the key's when the
        /// list is empty.
        /// </summary>
        public bool SetDisplayType(DISPLAY_TYPE displayType, out string errorMsg)
        {
            if (_keyConfigElement.SetDisplayType(displayType, out errorMsg))
            {
                foreach (IConfigElement item in _configElementsList)
                {
                    item.SetDisplayType(displayType, out errorMsg);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same enumerable is handed to the key and then to every entry in turn.
        /// </summary>
        public bool SetChildrenList(IEnumerable<XElement> childrensList)
        {
            if (_keyConfigElement.SetChildrenList(childrensList))
            {
                _configElementsList.ForEach(item => item.SetChildrenList(childrensList));
                return true;
            }
            return false;
        }

        public IList<DISPLAY_TYPE> ValidDisplayTypes { get { return _keyConfigElement.ValidDisplayTypes; } }
        #endregion

        #region IConfigElementArray Members

        #endregion


        #region IDynamicArray Members

        public string ArrayLenFormulaStr { get { return _arrayLenFormulaStr; } set { _arrayLenFormulaStr = value; } }

        /// <summary>
        /// Returns the live list rather than a copy, so callers can change which elements feed the
        /// formula.
        /// </summary>
        public IList<IConfigElement> LinkedByElementsDynamicArrSize { get { return _linkedByElementsDynamicArrSize; } }

        public void AddLinkedByElementDynamicArrSize(IConfigElement ele) { _linkedByElementsDynamicArrSize.Add(ele); }

        /// <summary>
        /// Recomputes the array length after the element called name changes to lenValue. Every
        /// name in the dictionary is substituted by its value in the formula. For example, with
        /// formula "N*2", name "N" and lenValue 4, the text passed to ParseArrayLenFormulaStr is
        /// "4*2". Any exception, including an invalid cast of the key or one thrown by an event
        /// handler, is logged and turns into a false result.
        /// </summary>
        public bool UpdateArrayLen(string name, uint lenValue)
        {
            try
            {
                Dictionary<string, UInt32> paramDictionary = new Dictionary<string, UInt32>();
                paramDictionary.Add(name, lenValue);
                double tempVal = 0;
                foreach (IConfigElement ele in _linkedByElementsDynamicArrSize)
                {
                    // The caller's name is added first, so its new value wins over the stored
                    // value of a linked element with the same name.
                    if (false == paramDictionary.ContainsKey(ele.Name))
                    {
                        tempVal = 0;
                        ele.GetValueInDoubleFormat(ele.GetValue(), out tempVal);
                        // The cast truncates the double value, so 3.7 becomes 3.
                        UInt32 eleval = (UInt32)tempVal;
                        paramDictionary.Add(ele.Name, eleval);
                    }
                }
                string formula = _arrayLenFormulaStr;
                // Each name is matched literally and replaced only where it is not part of a
                // longer word, so "N" does not match inside "NUM".
                foreach (String name1 in paramDictionary.Keys)
                {
                    String eleval1 = paramDictionary[name1].ToString();
                    formula = Regex.Replace(formula, @"(?<!\w)" + Regex.Escape(name1) + @"(?!\w)", eleval1);
                }
                int oldArrayLength = _arrayLength;

                // Because _arrayLength is passed as out, the parser writes it even when it returns
                // false. In that case the list is left as it was.
                if (false == Utilities.ParseArrayLenFormulaStr(formula, out _arrayLength))
                {
                    return false;
                }

                int newArrayLength = _arrayLength;
                int i = _configElementsList.Count;
                // Growing clones the key once per missing index. With 2 entries and a new length
                // of 4, entries "Key[2]" and "Key[3]" are added, while the existing entries keep
                // their values.
                if (_arrayLength > _configElementsList.Count)
                {
                    for (; i < _arrayLength; i++)
                    {
                        // The cast requires the key to be a concrete ConfigElement. Any other
                        // implementation throws, and the exception is logged below.
                        ConfigElement tmpConfigElement = (ConfigElement)_keyConfigElement.Clone();
                        tmpConfigElement.Name = _keyConfigElement.Name + "[" + i.ToString() + "]";
                        // New entries start from the default value rather than from the key's
                        // current value.
                        tmpConfigElement.ApplyDefaultValueToValue(null);
                        if (string.IsNullOrEmpty(_keyConfigElement.DisplayName) == false)
                        {
                            tmpConfigElement.DisplayName = _keyConfigElement.DisplayName + "[" + i.ToString() + "]";
                        }

                        UpdateGroupInfoForAChildConfigElement(tmpConfigElement, null, i, _groupSet, null);
                        _configElementsList.Add(tmpConfigElement);
                    }
                }
                else if (_arrayLength < _configElementsList.Count)
                {
                    // Shrinking removes entries from the end. With 5 entries and a length of 3,
                    // indices 4 and then 3 are removed.
                    for (; i > _arrayLength; i--)
                    {
                        _configElementsList.RemoveAt(i - 1);
                    }
                }

                // throw event to ElementArrayGroup if array length changed.
                if (OnDynamicArrayLengthChanged != null)
                {
                    OnDynamicArrayLengthChanged(this, oldArrayLength, newArrayLength);
                }

                return true;

            }
            catch (Exception e1)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition", "Cannot update dynamic array size for: " + name + " with length: " + lenValue + "\r\n" + e1.Message + "\r\n" + e1.StackTrace);
            }

            return false;
        }
        public event OnDynamicArrayLengthChangedDelegate OnDynamicArrayLengthChanged;

        #endregion
        #region private members
        /// <summary>
        /// Defaults to empty so that GenerateXml omits the displayName attribute until a name is
        /// set.
        /// </summary>
        private string _displayName = string.Empty;

        /// <summary>
        /// Private, so instances come only from the two parse methods and Clone. Each of these
        /// assigns _keyConfigElement, which is null until then.
        /// </summary>
        private ConfigElementArrayDynamic(string arrLenFormulaStr)
        {
            _arrayLenFormulaStr = arrLenFormulaStr;
            _linkedByElementsDynamicArrSize = new List<IConfigElement>();
            _configElementsList = new List<IConfigElement>();
        }

        public override string ToString()
        {
            return GetType().Name + " " + _name;
        }

        /// <summary>
        /// Parse from .avs XML.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static IConfigElementArray ParseFromAvsXml(XElement element)
        {
            // The "variableArraySize" attribute is mandatory in this format. Its absence throws an
            // Exception that includes the element text.
            XAttribute formula = element.Attribute("variableArraySize");
            if (formula == null)
            {
                throw new Exception("The dynamic array config element: " + element + " does not have attribute 'variableArraySize'.");
            }
            string formulaStr = AvsFileParser.ClearCommentsInDescription(formula.Value);

            // The key is built from the same element, so it carries the per-element settings, such
            // as range, defaults and display type, that all entries inherit.
            IConfigElement confElement = ConfigElementFactory.GetElementAvsXml(element);


            ConfigElementArrayDynamic param = new ConfigElementArrayDynamic(formulaStr);
            param._keyConfigElement = confElement;


            XAttribute nameAttribute = element.Attribute("name");
            if (nameAttribute != null)
            {
                param._name = nameAttribute.Value;
            }
            // dynamic array in AVS file does not contains a 'name' attribute
            else
            {
                // Without a "name" attribute, the array takes its name from the key element.
                param._name = param._keyConfigElement.Name;
            }

            XAttribute displayNameAttribute = element.Attribute("displayName");
            if (displayNameAttribute != null)
            {
                param._displayName = displayNameAttribute.Value;
            }
            
            return param;
        }

        /// <summary>
        /// Parse from .qwsp XML.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static IConfigElementArray ParseFromQwspXml(XElement element)
        {
            // Unlike the .avs form, the "times" attribute is optional here. When it is missing,
            // the formula is the empty string.
            IConfigElement confElement = ConfigElementFactory.GetElementQwspXml(element);
            string formulaStr = "";

            //read out the length
            XAttribute formula = element.Attribute("times");
            if (formula != null)
            {
                formulaStr = formula.Value;
            }

            ConfigElementArrayDynamic dynamicArr = new ConfigElementArrayDynamic(formulaStr);
            dynamicArr._keyConfigElement = confElement;


            XAttribute nameAttribute = element.Attribute("name");
            if (nameAttribute != null)
            {
                dynamicArr._name = nameAttribute.Value;
            }
            // dynamic array in AVS file does not contains a 'name' attribute
            else
            {
                dynamicArr._name = dynamicArr._keyConfigElement.Name;
            }

            XAttribute displayNameAttribute = element.Attribute("displayName");
            if (displayNameAttribute != null)
            {
                dynamicArr._displayName = displayNameAttribute.Value;
            }
            
            return dynamicArr;

        }

        /// <summary>
        /// Forwards the grouping information to every existing entry with the same parent index.
        /// The key itself is not updated.
        /// </summary>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex, uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
             foreach (IBaseElement ele in _configElementsList)
             {
                 ele.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
             }
        }


        /// <summary>
        /// A case-insensitive match on the key's group adds the whole array once and does not
        /// descend into its entries. A non-matching or null group leads to each entry being checked
        /// on its own.
        /// </summary>
        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {
            if (_keyConfigElement.Group != null && _keyConfigElement.Group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
            {
                groupMatchingBaseElements.Add(this);
            }
            else
            {
                foreach (IConfigElement ele in ConfigElementsList)
                {
                    ele.AddMatchingGroupElements(groupName, ref groupMatchingBaseElements);
                }
            }
        }

        /// <summary>
        /// Every call inside this class passes a null groupIndexBasedOnStr, so here only the first
        /// branch runs and each entry keeps its own index. When a string is supplied, the map must
        /// be non-null, and the name after the last '.' or ':' is looked up. For example, "A.B:C"
        /// is looked up as "C".
        /// </summary>
        private static void UpdateGroupInfoForAChildConfigElement(IConfigElement configElement, string groupIndexBasedOnStr, int parentIndex, uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            //if no dependecy give, just use the same parentIndex
            if(string.IsNullOrEmpty(groupIndexBasedOnStr ))
            {
                configElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
                return;
            }
            string basedOnName = groupIndexBasedOnStr.Split(new char[] { '.', ':' }).Last();
            //else, use the index of the element the grouping is based on
            if (configElementNameToIndexMap.ContainsKey(basedOnName))
            {
                configElement.ParseGroupingInfoFromGroupIndexInfo(configElementNameToIndexMap[basedOnName], groupSet, configElementNameToIndexMap);
            }
            //other elements keeps the same index
            else
            {
                configElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
            }
        }
        #endregion
        #region private member vars
        /// <summary>
        /// Template and settings holder for the array. All range, default, display and grouping
        /// queries read from it.
        /// </summary>
        private IConfigElement _keyConfigElement;

        /// <summary>
        /// The length produced by the last parse. After a successful UpdateArrayLen it equals the
        /// number of entries in the list.
        /// </summary>
        private int _arrayLength;

        /// <summary>
        /// The per-index entries in index order. Entry i is named after the key with the suffix
        /// "[i]".
        /// </summary>
        private List<IConfigElement> _configElementsList;

        private uint? _channel = null;
        /// <summary>
        /// Passed as the group set of each entry when entries are created or cloned.
        /// </summary>
        protected uint _groupSet = 0;

        private String _name;

        /// <summary>
        /// Length formula whose terms are element names, for example "N*2". UpdateArrayLen replaces
        /// each name with that element's value.
        /// </summary>
        private String _arrayLenFormulaStr;

        /// <summary>
        /// Elements whose current values are substituted into the formula whenever UpdateArrayLen
        /// runs.
        /// </summary>
        private IList<IConfigElement> _linkedByElementsDynamicArrSize;
        #endregion

    }
}

/*
 * Models a fixed-length array of configuration elements: a key element is built from the original
 * XML node, plus one element per index built from a copy of that node renamed with an "[i]"
 * suffix. Two parsers produce instances from different XML layouts. Shared settings such as
 * limits, read-only state and policy are applied to the key first and, when the key accepts them,
 * pushed to every per-index element. Reads of shared metadata, validation and XML export mostly go
 * to the key. Value, validity and payload generation walk the per-index list in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// Array element whose length is fixed when it is parsed. Because the per-index list is filled
    /// by the parsers and Clone, its count matches _arrayLength.
    /// </summary>
    internal class ConfigElementArrayStatic: IConfigElementArray
    {
        /// <summary>
        /// Template element parsed from the unmodified XML node. It keeps the base name and answers
        /// the metadata getters, the validation calls and GenerateXml.
        /// </summary>
        private IConfigElement _keyConfigElement;
        private int _arrayLength;
        /// <summary>
        /// One element per index, in index order; GetValue and the payload methods concatenate
        /// their results in this order.
        /// </summary>
        private List<IConfigElement> _configElementsList;
        private UInt32? _channel;
        /// <summary>
        /// Array-level group set, set by the parsers and CopyFrom; GenerateXml writes the key
        /// element's GroupSet rather than this field.
        /// </summary>
        private UInt32? _groupSet;
        private string _name;
        /// <summary>
        /// Read and written only through the RTMPlotType property; GenerateXml reads the key
        /// element's RTMPlotType instead.
        /// </summary>
        protected string _rtmPlotType;


        /// <summary>
        /// Private, so instances come only from the two parsers and Clone; the list is created here
        /// so they can Add to it straight away.
        /// </summary>
        private ConfigElementArrayStatic()
        {
            _configElementsList = new List<IConfigElement>();
        }

        public override string ToString()
        {
            return GetType().Name + " " + _name;
        }

        public ELEMENT_TYPE ElementType
        {
            get
            {
                return _keyConfigElement.ElementType;
            }
        }

        public int ArrayLength
        {
            get
            {
                return _arrayLength;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when "arrayElements" is missing or cannot be
        /// converted, or when the factory gives no key element. Nothing is built until all three
        /// checks pass, so a rejected node leaves no partial object.
        /// </summary>
        public static IConfigElementArray ParseFromAvsXml(XElement element)
        {
            var xAttribute = element.Attribute("arrayElements");
            if (xAttribute == null)
            {
                return null;
            }
            string strArrayLength = xAttribute.Value;
            int arrayLength = 0;
            try
            {
                arrayLength = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToI32(strArrayLength);
            }
            catch
            {
                return null;
            }
            // The key element comes from the original node, so it keeps the unsuffixed name, while
            // the per-index elements below come from renamed copies.
            IConfigElement keyConfigElement = ConfigElementFactory.GetElementAvsXml(element);
            if (keyConfigElement == null)
            {
                return null;
            }

            ConfigElementArrayStatic arrayStatic = new ConfigElementArrayStatic();
            arrayStatic._keyConfigElement = keyConfigElement;
            arrayStatic._arrayLength = arrayLength;

            // The base name is read before the loop so that every copy gets the same prefix.
            string strName = element.Attribute("name").Value;

            var xAttributeDisplayName = element.Attribute("displayName");
            if (xAttributeDisplayName != null)
            {
                arrayStatic._displayName = xAttributeDisplayName.Value;
            }

            // With name "gain" and length 3, the loop builds elements named "gain[0]", "gain[1]"
            // and "gain[2]", and a displayName of "Gain" becomes "Gain[0]" and so on. A length of
            // zero or less skips the loop and leaves the list empty.
            for (int i = 0; i < arrayStatic._arrayLength; i++)
            {
                // clone the XElement and edit
                XElement tempElement = new XElement(element);
                tempElement.SetAttributeValue("name", strName + "[" + i.ToString() + "]");


                if (!string.IsNullOrEmpty(arrayStatic._displayName))
                {
                    tempElement.SetAttributeValue("displayName", arrayStatic._displayName + "[" + i.ToString() + "]"); ;
                }
                // Each result is added as the factory returns it, with no null check.
                IConfigElement configElement = ConfigElementFactory.GetElementAvsXml(tempElement);
                arrayStatic._configElementsList.Add(configElement);
            }

            // The name attribute is preferred; the first per-index element's name is the fallback.
            var xAttributeName = element.Attribute("name");
            if (xAttributeName != null)
            {
                arrayStatic._name = xAttributeName.Value; 
            }
            else
            {
                arrayStatic._name = arrayStatic._configElementsList[0].Name;
            }


            var xAttribute_groupSet = element.Attribute("groupSet");
            if (xAttribute_groupSet != null)
            {
                // The group set goes through the ID-string converter rather than the plain integer
                // converter used for the length.
                arrayStatic._groupSet = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(xAttribute_groupSet.Value);
            }

            return arrayStatic;
        }

        /// <summary>
        /// Reads the same layout as GenerateXml writes ("length", "displayName", "groupSet").
        /// Unlike the other parser it throws when "length" is missing or is not a number, but it
        /// still returns null when the factory gives no key element.
        /// </summary>
        public static IConfigElementArray ParseFromQwspXml(XElement element)
        {
            var xAttribute = element.Attribute("length");
            if (xAttribute == null)
            {
                throw new Exception("The static array config element: " + element + " does not have attribute 'length'.");
            }
            string strArrayLength = xAttribute.Value;
            int arrayLength = 0;
            try
            {
                arrayLength = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToI32(strArrayLength);
            }
            catch(Exception)
            {
                throw new Exception("The static array config element: " + element + " has invalid array size: " + strArrayLength);
            }
            IConfigElement keyConfigElement = ConfigElementFactory.GetElementQwspXml(element);
            if (keyConfigElement == null)
            {
                return null;
            }

            ConfigElementArrayStatic arrayStatic = new ConfigElementArrayStatic();
            arrayStatic._keyConfigElement = keyConfigElement;
            arrayStatic._arrayLength = arrayLength;

            string strName = element.Attribute("name").Value;

            var xAttributeDisplayName = element.Attribute("displayName");
            if (xAttributeDisplayName != null)
            {
                arrayStatic._displayName = xAttributeDisplayName.Value;
            }

            // Same renaming as the other parser: with name "mode" and length 2, the copies are
            // named "mode[0]" and "mode[1]", and each goes through the QWSP factory.
            for (int i = 0; i < arrayStatic._arrayLength; i++)
            {
                // clone the XElement and edit
                XElement tempElement = new XElement(element);
                tempElement.SetAttributeValue("name", strName + "[" + i.ToString() + "]");
                if (!string.IsNullOrEmpty(arrayStatic._displayName))
                {
                    tempElement.SetAttributeValue("displayName", arrayStatic._displayName + "[" + i.ToString() + "]"); ;
                }
                arrayStatic._configElementsList.Add(ConfigElementFactory.GetElementQwspXml(tempElement));
            }

            // The name attribute wins; the first per-index name is used only without one.
            var xAttributeName = element.Attribute("name");
            if (xAttributeName != null)
            {
                arrayStatic._name = xAttributeName.Value; 
            }
            else
            {
                arrayStatic._name = arrayStatic._configElementsList[0].Name;
            }


            var xAttribute_groupSet = element.Attribute("groupSet");
            if (xAttribute_groupSet != null)
            {
                arrayStatic._groupSet = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(xAttribute_groupSet.Value);
            }

            return arrayStatic;

        }

        /// <summary>
        /// Validation is decided by the key element alone, since all indexes share its type and
        /// limits.
        /// </summary>
        public bool IsValidValue(string valueStr)
        {
            return _keyConfigElement.IsValidValue(valueStr);
        }

        public bool IsValidValue(string minValueStr, string maxValueStr, string valueStr)
        {
            return _keyConfigElement.IsValidValue(minValueStr, maxValueStr, valueStr);            
        }

        public string GetMinValue()
        {
            return _keyConfigElement.GetMinValue();
        }

        /// <summary>
        /// The key is asked first. Only when it accepts the new minimum is the value pushed to
        /// every index. The per-index results are ignored, so the return value is the key's answer.
        /// </summary>
        public bool SetMinValue(string minValueStr)
        {
            if (_keyConfigElement.SetMinValue(minValueStr))
            {
                foreach (IConfigElement configElement in _configElementsList)
                {
                    configElement.SetMinValue(minValueStr);
                }
                return true;
            }
            return false;
        }

        public string GetMaxValue()
        {
            return _keyConfigElement.GetMaxValue();
        }

        /// <summary>
        /// Same order as SetMinValue: key first, then every index only when the key accepts. The
        /// indexes' own return values are discarded.
        /// </summary>
        public bool SetMaxValue(string maxValueStr)
        {
            if (_keyConfigElement.SetMaxValue(maxValueStr))
            {
                foreach (IConfigElement configElement in _configElementsList)
                {
                    configElement.SetMaxValue(maxValueStr);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both limits are applied as one call on the key, then passed unchanged to each index when
        /// the key succeeds.
        /// </summary>
        public bool SetMinMaxValue(string minValueStr, string maxValueStr)
        {
            if (_keyConfigElement.SetMinMaxValue(minValueStr, maxValueStr))
            {
                foreach (IConfigElement configElement in _configElementsList)
                {
                    configElement.SetMinMaxValue(minValueStr, maxValueStr);
                }
                return true;
            }
            return false;           
        }

        /// <summary>
        /// Builds one hex string for the whole array. The first two characters of each index's
        /// value are dropped, so values "0x0A" and "0x1B" give "0x0A1B". An empty list gives "0x".
        /// </summary>
        public string GetValue()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            _configElementsList.ForEach(item => builder.Append(item.GetValue().Substring(2)));
            return "0x" + builder.ToString();
        }

        public bool IsValidValue()
        {
            // True when no index reports an invalid value; an empty list therefore counts as
            // valid.
            return _configElementsList.Find(item => !item.IsValidValue()) == null;
        }

        public bool AreValuesEqual(string string1, string string2)
        {
            return _keyConfigElement.AreValuesEqual(string1, string2);
        }

        /// <summary>
        /// Concatenates each index's payload in index order. The first index that fails makes the
        /// whole call fail with a null payload, and bytes gathered so far are discarded. An empty
        /// list yields an empty array and true.
        /// </summary>
        public bool GeneratePayload(out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            byte[] indvPayload;
            foreach (IConfigElement configElement in _configElementsList)
            {
                if (!configElement.GeneratePayload(out indvPayload))
                {
                    payload = null;
                    return false;
                }
                payloadList.AddRange(indvPayload);
            }
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// Has two paths. When the key is a concrete ConfigElement holding array-wide default data
        /// for this dependency, its single default payload stands for the whole array. Otherwise
        /// each index's default payload is concatenated in order.
        /// </summary>
        public bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            //Generate payload based on arrayDefault for given dependency if it exists.
            if( _configElementsList != null && _configElementsList.Count > 0 )
            {
                // The array-default path needs the concrete ConfigElement type for DefaultValue. A
                // key of any other IConfigElement type falls through to the per-index loop.
                ConfigElement configElement = _keyConfigElement as ConfigElement;
                if (configElement != null && configElement.DefaultValue.HasDefaultDataForArray(deftDependency))
                {
                    byte[] indvPayload;
                    if (!configElement.GenerateDefaultPayload(deftDependency, out indvPayload))
                    {
                        payload = null;
                        return false;
                    }
                    payloadList.AddRange(indvPayload);
                    payload = payloadList.ToArray();
                    return true;
                }
            }
            //If list is null or has no arryDefault data, go ahead and generate using defaults.
            byte[] indvDefltPayload;
            // Per-index fallback: the first failing index returns false with a null payload. With
            // an empty list the result is an empty array and true.
            foreach (IConfigElement configElement in _configElementsList)
            {
                if (!configElement.GenerateDefaultPayload(deftDependency, out indvDefltPayload))
                {
                    payload = null;
                    return false;
                }
                payloadList.AddRange(indvDefltPayload);
            }
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// Writes a CONFIG_ELEMENT_ARRAY node in the layout ParseFromQwspXml reads, using "length"
        /// for the size. Apart from name, displayName and length, every attribute and child element
        /// comes from the key element, not from the indexes. Always returns true.
        /// </summary>
        public bool GenerateXml(out XElement node)
        {
            node = new XElement("CONFIG_ELEMENT_ARRAY");

            XAttribute attributeName = new XAttribute("name", _name);
            node.Add(attributeName);
            // The display name defaults to string.Empty, so the attribute is written only when a
            // parser or setter gave it a different value.
            if(_displayName != string.Empty)
            {
                XAttribute attributeDisplayName = new XAttribute("displayName", _displayName);
                node.Add(attributeDisplayName);
            }
            XAttribute attributeArraySize = new XAttribute("length", _arrayLength);
            node.Add(attributeArraySize);
            XAttribute attributeType = new XAttribute("type", this.ElementType);
            node.Add(attributeType);
            if(this.Description != null)
            {
                XAttribute attributeDescription = new XAttribute("description", this.Description);
                node.Add(attributeDescription);
            }
            XAttribute attributeMinValue = new XAttribute("min", this.GetMinValue());
            node.Add(attributeMinValue);
            XAttribute attributeMaxValue = new XAttribute("max", this.GetMaxValue());
            node.Add(attributeMaxValue);
            // Array-wide defaults are written as "arrayDefault"; otherwise the key's single
            // default is written as "default". Only one of the two ever appears.
            if(_keyConfigElement.HasArrayDefaults(null))
            {
                XAttribute attributeDefaultValue = new XAttribute("arrayDefault", _keyConfigElement.GetDefaultValueStr(null));
                node.Add(attributeDefaultValue);
            }
            else
            {
                XAttribute attributeDefaultValue = new XAttribute("default", _keyConfigElement.GetDefaultValueStr(null));
                node.Add(attributeDefaultValue);
            }
            // The dependency comes back as an XML string and is parsed into a child element; an
            // empty or null string adds nothing.
            if (!string.IsNullOrEmpty(_keyConfigElement.GetDependencyXmlStr()))
            {
                node.Add(XElement.Parse(_keyConfigElement.GetDependencyXmlStr()));
            }
            foreach (XElement childXElement in _keyConfigElement.Children)
            {
                node.Add(childXElement);
            }

            XAttribute attributeDisplayType = new XAttribute("displayType", _keyConfigElement.DisplayType);
            node.Add(attributeDisplayType);
            // "hide" is written only when true, so an absent attribute means visible.
            if(_keyConfigElement.IsHidden)
            {
                var attHidden = new XAttribute("hide", _keyConfigElement.IsHidden);
                node.Add(attHidden);
            }

            if (!string.IsNullOrEmpty(_keyConfigElement.QFormatValue))
            {
                // The stored Q-format value is prefixed with "Q"; a stored "15" becomes
                // dataFormat="Q15".
                var attQFormat = new XAttribute("dataFormat", "Q" + _keyConfigElement.QFormatValue);
                node.Add(attQFormat);
            }
            if(_keyConfigElement.ShowDB)
            {
                var attShowDB = new XAttribute("showDB", "true");
                node.Add(attShowDB);
            }
            // Only the BASIC policy leaves a trace, as inBasicView="true"; other policies write
            // nothing.
            if (_keyConfigElement.Policy == ELEMENT_POLICY.BASIC)
            {
                var attPolicy = new XAttribute("inBasicView", "true");
                node.Add(attPolicy);              
            }

            if (!string.IsNullOrEmpty(_keyConfigElement.Group))
            {
                var attGroup = new XAttribute("group", _keyConfigElement.Group.ToString());
                node.Add(attGroup);
            }
            if (!string.IsNullOrEmpty(_keyConfigElement.SubGroup))
            {
                var attSubgroup = new XAttribute("subgroup", _keyConfigElement.SubGroup.ToString());
                node.Add(attSubgroup);
            }
            if(!string.IsNullOrEmpty(_keyConfigElement.RTMPlotType))
            {
                var attPlotType = new XAttribute("plottype", _keyConfigElement.RTMPlotType.ToString());
                node.Add(attPlotType);
            }

            // Channel and group set are written only when the key has them, converted through the
            // shared UInt32 formatter.
            if(_keyConfigElement.Channel != null)
            {
                var attChannel = new XAttribute("channel",
                    obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertUInt32ToString(_keyConfigElement.Channel.Value));
                node.Add(attChannel);
            }

            if (_keyConfigElement.GroupSet != null)
            {
                var attGroupSet = new XAttribute("groupSet",
                    obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertUInt32ToString(_keyConfigElement.GroupSet.Value));
                node.Add(attGroupSet);
            }

            if (_keyConfigElement.GroupIndexElementsList != null)
            {
                foreach (XNode childXElement in _keyConfigElement.GroupIndexElementsList)
                {
                    node.Add(childXElement);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first difference found, checked in a fixed order: interface, name, display
        /// name, description, policy, element type, display type, children, length, list count, and
        /// finally the key elements. Per-index elements are compared only by count. Dynamic arrays
        /// count as a different interface even though they are also IConfigElementArray.
        /// </summary>
        public DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }


            var otherTemp = otherBase as IConfigElementArray;

            if (_name != otherTemp.Name)
            {
                return DIFF_CODE.ELEMENT_NAME;
            }
            if (_displayName != otherTemp.DisplayName)
            {
                return DIFF_CODE.ELEMENT_DISPLAYNAME;
            }
            if (Description != otherTemp.Description)
            {
                return DIFF_CODE.ELEMENT_DESCRIPTION;
            }
            if (Policy != otherTemp.Policy)
            {
                return DIFF_CODE.ELEMENT_POLICY;
            }
            if (ElementType != otherTemp.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }
            if (DisplayType != otherTemp.DisplayType)
            {
                return DIFF_CODE.ELEMENT_DISPLAY_TYPE;
            }

            // Children are compared by count and then by serialized text, position by position. A
            // null entry on the other side is skipped rather than reported.
            if (this.Children != null && otherTemp.Children != null)
            {
                if (this.Children.Count != otherTemp.Children.Count)
                {
                    return DIFF_CODE.ELEMENT_CHILDREN;
                }
                int childIndex = 0;
                foreach (XElement element in this.Children)
                {
                    var otherElement = otherTemp.Children[childIndex];
                    if (otherElement != null && element.ToString() != otherElement.ToString())
                    {
                        return DIFF_CODE.ELEMENT_CHILDREN;
                    }
                    childIndex++;
                }
            }
            // Exactly one side having a null children list also counts as a children difference.
            if ((this.Children != null && otherTemp.Children == null) ||
                (this.Children == null && otherTemp.Children != null))
            {
                return DIFF_CODE.ELEMENT_CHILDREN;
            }

            if (this.ArrayLength != otherTemp.ArrayLength)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }

            if (this.ConfigElementsList.Count != otherTemp.ConfigElementsList.Count)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }


            // Reaching here requires the other object to be a ConfigElementArrayStatic, because
            // the cast reaches into its private key element.
            return this._keyConfigElement.CompareTo(((ConfigElementArrayStatic)otherTemp)._keyConfigElement);
        }

        /// <summary>
        /// A lighter check than CompareTo: it looks only at interface, element type and index
        /// count, then leaves the rest to the key elements' own type comparison.
        /// </summary>
        public DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }


            var otherTemp = otherBase as IConfigElementArray;

            if (ElementType != otherTemp.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }

            if (this.ConfigElementsList.Count != otherTemp.ConfigElementsList.Count)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }


            return this._keyConfigElement.CompareElementType(((ConfigElementArrayStatic)otherTemp)._keyConfigElement);
        }

        /// <summary>
        /// Every rejection (other interface, dynamic array, different length, different type) is
        /// checked before anything is assigned, so a refused copy leaves this array unchanged. On
        /// success it returns SAME.
        /// </summary>
        public DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (!(otherBase is IConfigElementArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }


            var other = otherBase as IConfigElementArray;

            if (this.ArrayLength != other.ArrayLength)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }

            if (this.ElementType != other.ElementType)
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
            if (DisplayType != other.DisplayType)
            {
                // SetDisplayType is used because DisplayType has no setter; it also pushes the
                // type to every index. Its error message is dropped.
                string errorMsg;
                SetDisplayType(other.DisplayType, out errorMsg);
            }
            if (GroupSet != other.GroupSet)
            {
                GroupSet = other.GroupSet;
            }
         
            // Children are rebuilt by reparsing each source element's text, so the new elements
            // are separate objects from the source's.
            this.Children.Clear();
            foreach (XElement element in other.Children)
            {
                this.Children.Add(XElement.Parse(element.ToString()));
            }

            // Relies on the other being a ConfigElementArrayStatic for its private key element;
            // the earlier length check keeps the index loop below within the source list.
            _keyConfigElement.CopyFrom(((ConfigElementArrayStatic)other)._keyConfigElement);

            // Every index is overwritten from the source's matching index.
            for (int i = 0; i < _configElementsList.Count; i++)
            {
                _configElementsList[i].CopyFrom(other.ConfigElementsList[i]);
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Copies the key element, the length, each per-index element (each through its own Clone),
        /// the name and the display name. The loop reads _configElementsList by _arrayLength, which
        /// relies on the two matching.
        /// </summary>
        public IBaseElement Clone()
        {
            var tempArrayStatic = new ConfigElementArrayStatic();
            tempArrayStatic._keyConfigElement = (IConfigElement)_keyConfigElement.Clone();
            tempArrayStatic._arrayLength = _arrayLength;
            for(int i=0 ; i< tempArrayStatic._arrayLength; i++)
            {
                tempArrayStatic._configElementsList.Add( (IConfigElement)_configElementsList[i].Clone());
            }

            tempArrayStatic._name = this._name;
            tempArrayStatic._displayName = this._displayName;

            return tempArrayStatic;
        }

        /// <summary>
        /// Forwards the same arguments to each index in order; the key element is not called.
        /// </summary>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex, UInt32? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            foreach (IBaseElement baseElement in _configElementsList)
            {
                baseElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
            }
        }

        /// <summary>
        /// A case-insensitive match on the key's group (for example "Audio" against "audio") adds
        /// the whole array once and stops. Only without that match does each index get its own
        /// chance to add itself.
        /// </summary>
        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {
            if (_keyConfigElement.Group != null && _keyConfigElement.Group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
            {
                groupMatchingBaseElements.Add(this);
                return;
            }

            foreach (IConfigElement tempConfigElement in _configElementsList)
            {
                tempConfigElement.AddMatchingGroupElements(groupName, ref groupMatchingBaseElements);                
            }

        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string _displayName = string.Empty;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Stored only on the key, so per-index elements keep the description they were parsed
        /// with.
        /// </summary>
        public string Description
        {
            get
            {
                return _keyConfigElement.Description;
            }
            set
            {
                _keyConfigElement.Description = value;
            }
        }

        /// <summary>
        /// Setters of this kind write the key and then every index, so they stay in step; the
        /// getter reads only the key.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _keyConfigElement.IsReadOnly;
            }
            set
            {
                _keyConfigElement.IsReadOnly = value;
                _configElementsList.ForEach(item => item.IsReadOnly = value);
            }
        }

        public bool IsHidden
        {
            get
            {
                return _keyConfigElement.IsHidden;
            }
            set
            {
                _keyConfigElement.IsHidden = value;
                _configElementsList.ForEach(item => item.IsHidden = value);
            }
        }

        public string QFormatValue
        {
            get
            {
                return _keyConfigElement.QFormatValue;
            }
            set
            {
                _keyConfigElement.QFormatValue = value;
                _configElementsList.ForEach(item => item.QFormatValue = value);
            }
        }

        public ELEMENT_POLICY Policy
        {
            get
            {
                return _keyConfigElement.Policy;
            }
            set
            {
                _keyConfigElement.Policy = value;
                _configElementsList.ForEach(item => item.Policy = value);
            }
        }

        /// <summary>
        /// No setter: changes go through SetDisplayType, which the key can refuse.
        /// </summary>
        public DISPLAY_TYPE DisplayType
        {
            get
            {
                return _keyConfigElement.DisplayType;
            }
        }

        public bool ShowDB
        {
            get
            {
                return _keyConfigElement.ShowDB;
            }
        }

        public string FormulaStr
        {
            get
            {
                return _keyConfigElement.FormulaStr;
            }
            set
            {
                _keyConfigElement.FormulaStr = value;
                _configElementsList.ForEach(item => item.FormulaStr = value);
            }
        }

        public string FormulaRevsStr
        {
            get
            {
                return _keyConfigElement.FormulaRevsStr;
            }
            set
            {
                _keyConfigElement.FormulaRevsStr = value;
                _configElementsList.ForEach(item => item.FormulaRevsStr = value);
            }
        }

        /// <summary>
        /// Group and SubGroup are written only to the key, unlike the properties that also update
        /// every index.
        /// </summary>
        public string Group
        {
            get
            {
                return _keyConfigElement.Group;
            }
            set
            {
                _keyConfigElement.Group = value;
            }
        }

        public string SubGroup
        {
            get
            {
                return _keyConfigElement.SubGroup;
            }
            set
            {
                _keyConfigElement.SubGroup = value;
            }
        }

        public string DependentStr
        {
            get
            {
                return _keyConfigElement.DependentStr;
            }
            set
            {
                _keyConfigElement.DependentStr = value;
                _configElementsList.ForEach(item => item.DependentStr = value);
            }
        }

        public uint UIValPrecision
        {
            get
            {
                return _keyConfigElement.UIValPrecision;
            }
            set
            {
                _keyConfigElement.UIValPrecision = value;
                _configElementsList.ForEach(item => item.UIValPrecision = value);
            }
        }

        public string RTMPlotType
        {
            get
            {
                return _rtmPlotType;
            }
            set
            {
                _rtmPlotType = value;
            }
        }

        /// <summary>
        /// Returns a read-only view of the list; the elements inside are the live objects and can
        /// still be changed through their own members.
        /// </summary>
        public ReadOnlyCollection<IConfigElement> ConfigElementsList
        {
            get
            {
                return _configElementsList.AsReadOnly();
            }
        }

        /// <summary>
        /// Stored on the array itself; GenerateXml writes the key element's Channel rather than
        /// this value.
        /// </summary>
        public UInt32? Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        public UInt32? GroupSet
        {
            get
            {
                return _groupSet;
            }
            set
            {
                _groupSet = value;
            }
        }

        public IList<XElement> Children
        {
            get
            {
                return _keyConfigElement.Children;
            }
        }

        public IList<XElement> GroupIndexElementsList
        {
            get
            {
                return _keyConfigElement.GroupIndexElementsList;
            }
        }

        /// <summary>
        /// The indexes are updated only when the key accepts the type. errorMsg ends up holding the
        /// last index's message, or the key's when the list is empty.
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
        /// The same children sequence is handed to the key and then to each index, only after the
        /// key accepts it.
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

        /// <summary>
        /// The allowed display types are the key's, because SetDisplayType asks the key first.
        /// </summary>
        public IList<DISPLAY_TYPE> ValidDisplayTypes
        {
            get { return _keyConfigElement.ValidDisplayTypes; }
        }

    }
}

/*
 * Models a fixed-length array of struct elements in a parameter definition. Instances come only
 * from the two static XML parsers or from Clone. AVS input gives the length in "arrayElements",
 * and Qwsp input gives it in "length". A key struct describes the element type, and there is one
 * struct instance per index. The payload is the children's bytes joined in index order, unless
 * array-level default data replaces it. Grouping info flows down the tree as a map from array name
 * to index, and UpdateGroupInfoForAChildStructElement decides which index each child receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// A static array of IStruct children. The key struct serves as the type template, and
    /// _structsList holds the concrete elements in index order.
    /// </summary>
    public class StructArrayStatic : IStructArray
    {
        #region public properties

        /// <summary>
        /// Set from the parsed length. After parsing it equals the number of children, but the
        /// ArrayLength setter does not add or remove children, and the payload methods iterate the
        /// list, not this value.
        /// </summary>
        private int _arrayLength;
        /// <summary>
        /// Template struct for the element type. In the Qwsp parser every child is a renamed clone
        /// of it. CompareTo, CompareElementType and CopyFrom pass their final step to it.
        /// </summary>
        private IStruct _keyStruct;
        private string _name;
        private string _description;
        private string _structureType;
        private List<IStruct> _structsList;
        protected string _group;
        protected string _subGroup;
        protected string _rtmPlotType;
        private uint? _channel;
        private uint? _groupSet;
        private string _groupIndexBasedOn;
        // attribute/element name to index
        private Dictionary<string, int> _parentConfigElementNameToIndexMap;
        /// <summary>
        /// When non-null, it replaces the children in GenerateDefaultPayload, and GenerateXml
        /// writes it as XML. A base payload can be combined with dependency-specific payloads read
        /// from DEFAULTS.
        /// </summary>
        private DefaultData _arrayDefaultData;
        public static Dictionary<Tuple<int, int>, Tuple<String, String, String, uint?>> grpSetList;

        public IStruct KeyStructureDefinition
        {
            get { return _keyStruct; }
        }
        public string Name
        {
            get{return _name;}
            set{_name = value;}
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string StructureType
        {
            get {return _structureType;}
        }

        public int ArrayLength
        {
            get{return _arrayLength;}
            set { _arrayLength = value; }
        }

        public ReadOnlyCollection<IStruct> StructsList
        {
            get { return _structsList.AsReadOnly(); }
        }
        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
            }
        }
        public string SubGroup
        {
            get
            {
                return _subGroup;
            }
            set
            {
                _subGroup = value;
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

        public uint? Channel
        {
            get { return _channel; }
            set { _channel = value.Value; }
        }


       // Note: GroupSet will be same as the GroupSet value of the struct element of which parent is this array element
       // So, no need to set GroupSet for child struct elements of this array element
        public uint? GroupSet
        {
            get { return _groupSet; }
            set { _groupSet = value.Value; }
        }

        public string GroupIndexBasedOn
        {
            get { return _groupIndexBasedOn; }
            set { _groupIndexBasedOn = value; }
        }

        public DefaultData ArrayDefaultData
        {
            get { return _arrayDefaultData; }
            set { _arrayDefaultData = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// True when no child reports an invalid value. An empty children list therefore yields
        /// true.
        /// </summary>
        public bool IsValidValue()
        {
            return _structsList.Find(item => !(item.IsValidValue())) == null;
        }

        /// <summary>
        /// Joins each child's payload in list order. For example, three children of 4 bytes each
        /// give 12 bytes. The first child that fails stops the loop with a null payload and false,
        /// so no partial payload is returned.
        /// </summary>
        public bool GeneratePayload(out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            byte[] tmpPayload;
            foreach (IStruct curStruct in _structsList)
            {
                if (curStruct.GeneratePayload(out tmpPayload))
                {
                    payloadList.AddRange(tmpPayload);
                    continue; // Continue to next iteration
                }

                // We shouldn't reach this point unless there was an error
                payload = null;
                return false;
            }
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// When array-level default data exists, it alone supplies the bytes for the given
        /// dependencies and the children's defaults are never consulted. Otherwise the children's
        /// default payloads are joined in order, with the same stop-on-first-failure rule as
        /// GeneratePayload.
        /// </summary>
        public bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            if (_arrayDefaultData != null)
            {
                return _arrayDefaultData.GetDefaultDataBytes(deftDependency, out payload);
            }

            List<byte> payloadList = new List<byte>();
            byte[] tmpPayload;
            foreach (IStruct curStruct in _structsList)
            {
                if (curStruct.GenerateDefaultPayload(deftDependency, out tmpPayload))
                {
                    payloadList.AddRange(tmpPayload);
                    continue; // Continue to next iteration
                }

                // We shouldn't reach this point unless there was an error
                payload = null;
                return false;
            }
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// Writes a CONFIG_ELEMENT_ARRAY node using the "length" attribute, which ParseFromQwspXml
        /// reads, so the node can be parsed back by that method. The type comes from the key
        /// struct. Optional attributes are added only when their fields are non-null. This method
        /// returns true on every path that does not throw.
        /// </summary>
        public bool GenerateXml(out XElement node)
        {             
            node = new XElement("CONFIG_ELEMENT_ARRAY");
            XAttribute n_name = new XAttribute("name", _name);
            node.Add(n_name);
            XAttribute n_length = new XAttribute("length", _arrayLength);
            node.Add(n_length);
            XAttribute n_type = new XAttribute("type", _keyStruct.StructureType);
            node.Add(n_type);

            if (_description != null)
            {
                XAttribute n_description = new XAttribute("description", _description);
                node.Add(n_description);
            }

            if (_groupSet != null)
            {
                XAttribute n_groupSet = new XAttribute("groupSet", _groupSet.Value.ConvertUInt32ToString());
                node.Add(n_groupSet);
            }

            if (_groupIndexBasedOn != null)
            {
                XAttribute n_groupIndexBasedOn = new XAttribute("groupIndexBasedOn", _groupIndexBasedOn);
                node.Add(n_groupIndexBasedOn);
            }
          
            if (_arrayDefaultData != null)
            {
                // A stored dependency XML string is embedded as a child element. XElement.Parse
                // throws XmlException if the string is not well-formed XML.
                if (!string.IsNullOrEmpty(_arrayDefaultData.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_arrayDefaultData.DependencyXmlStr));
                }
                else
                {
                    byte[] defaultPayload = null;
                    // A null dependency asks for the plain base default, which is written as a hex
                    // "arrayDefault" attribute. If no base default is available, nothing is
                    // written.
                    if (_arrayDefaultData.GetDefaultDataBytes(null, out defaultPayload))
                    {
                        XAttribute n_arrayDefault = new XAttribute("arrayDefault", defaultPayload.ConvertBytesToHexString());
                        node.Add(n_arrayDefault);
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Private, so only the parsers and Clone create instances. It prepares an empty children
        /// list and an empty index map, and leaves every other field at null or zero for the caller
        /// to fill.
        /// </summary>
        private StructArrayStatic(string name)
        {
            _name = name;
            _structsList = new List<IStruct>();
            _parentConfigElementNameToIndexMap = new Dictionary<string, int>();
        }

        public override string ToString()
        {
            return this.GetType().Name + " " + _name;
        }

        /// <summary>
        /// Returns the first difference found, in a fixed order: interface type, name, description,
        /// structure type, length, group set, group-index source, default data, and finally the key
        /// struct's own result. Children are not compared one by one. The final cast requires the
        /// other element to be a StructArrayStatic.
        /// </summary>
        public DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE; //not an Array
            }

            // An element implementing IDynamicArray counts as a different interface type even
            // though it passed the IStructArray check above.
            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }

            IStructArray sArrayElement = otherBase as IStructArray;

            if (Name != sArrayElement.Name)
            {
                return DIFF_CODE.ELEMENT_NAME;
            }

            if (Description != sArrayElement.Description)
            {
                return DIFF_CODE.ELEMENT_DESCRIPTION;
            }

            if (StructureType != sArrayElement.StructureType)
            {
                return DIFF_CODE.ELEMENT_STRUCTURE_TYPE;
            }

            if (ArrayLength != sArrayElement.ArrayLength)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }

            if (GroupSet != sArrayElement.GroupSet)
            {
                return DIFF_CODE.ELEMENT_GROUP_SET;
            }

            if (GroupIndexBasedOn != sArrayElement.GroupIndexBasedOn)
            {
                return DIFF_CODE.ELEMENT_GROUP_INDEX_BASED_ON;
            }

            // Default data matches only when both sides are null, or when both are present and
            // DefaultData.CompareTo reports them equal.
            if ((ArrayDefaultData == null && sArrayElement.ArrayDefaultData != null) ||
                (ArrayDefaultData != null && sArrayElement.ArrayDefaultData == null) ||
                (ArrayDefaultData != null && sArrayElement.ArrayDefaultData != null &&
                !ArrayDefaultData.CompareTo(sArrayElement.ArrayDefaultData)))
            {
                return DIFF_CODE.ELEMENT_ARRAYDEFAULT;
            }

            return _keyStruct.CompareTo(((StructArrayStatic)sArrayElement)._keyStruct);
        }

        /// <summary>
        /// A shape-only comparison. It checks the same interface, structure type, length and
        /// default data as CompareTo, but ignores name, description and the grouping attributes,
        /// then passes the final step to the key struct's CompareElementType.
        /// </summary>
        public DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE; //not an Array
            }

            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }

            IStructArray sArrayElement = otherBase as IStructArray;

            if (StructureType != sArrayElement.StructureType)
            {
                return DIFF_CODE.ELEMENT_STRUCTURE_TYPE;
            }

            if (ArrayLength != sArrayElement.ArrayLength)
            {
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH;
            }

            if ((ArrayDefaultData == null && sArrayElement.ArrayDefaultData != null) ||
                (ArrayDefaultData != null && sArrayElement.ArrayDefaultData == null) ||
                (ArrayDefaultData != null && sArrayElement.ArrayDefaultData != null &&
                !ArrayDefaultData.CompareTo(sArrayElement.ArrayDefaultData)))
            {
                return DIFF_CODE.ELEMENT_ARRAYDEFAULT;
            }

            return _keyStruct.CompareElementType(((StructArrayStatic)sArrayElement)._keyStruct);
        }

        /// <summary>
        /// Takes over only name, description, length and group set at this level, then copies
        /// values into the key struct and every child. Rejection happens only through the
        /// interface-type checks; once those pass, the result is SAME.
        /// </summary>
        public DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE; //not a Struct
            }

            if (otherBase is IDynamicArray)
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }

            IStructArray sArrayElement = otherBase as IStructArray;

            if (Name != sArrayElement.Name)
            {
                Name = sArrayElement.Name;
            }

            if (Description != sArrayElement.Description)
            {
                Description = sArrayElement.Description;
            }

            if (ArrayLength != sArrayElement.ArrayLength)
            {
                ArrayLength = sArrayElement.ArrayLength;
            }

            if (GroupSet != sArrayElement.GroupSet)
            {
                // Writing the field directly lets a null group set be copied. The GroupSet setter
                // dereferences .Value and would throw on null.
                _groupSet = sArrayElement.GroupSet;
            }

            _keyStruct.CopyFrom(((StructArrayStatic)sArrayElement)._keyStruct);

            // Every child copies from the other array's key struct, not from the child at the same
            // index in the other array.
            _structsList.ForEach(item => item.CopyFrom(((StructArrayStatic)sArrayElement)._keyStruct));

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Builds a deep copy. Scalars and the parent map are copied, the key struct and default
        /// data are cloned, and each child is cloned and has its grouping info re-applied with a
        /// fresh index map, so the clone's children are set up independently of this array's.
        /// </summary>
        public IBaseElement Clone()
        {
            StructArrayStatic arrayElement = new StructArrayStatic(_name);
            arrayElement._arrayLength = _arrayLength;
            arrayElement._groupSet = _groupSet;
            arrayElement._groupIndexBasedOn = _groupIndexBasedOn;
            arrayElement._group = _group;
            arrayElement._subGroup = _subGroup;
            arrayElement._channel = _channel;
            arrayElement._parentConfigElementNameToIndexMap =
                _parentConfigElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);
            arrayElement._description = _description;
            arrayElement._structureType = _structureType;
            arrayElement._keyStruct = (IStruct)_keyStruct.Clone();
            List<IStruct> cloneChildrenList = new List<IStruct>();

            // current entry is added by default
            Dictionary<string, int> configElementNameToIndexMap =
                _parentConfigElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);
            // The map is seeded with this array's name at index 0 and advanced after each child.
            // For an array "a" with three children, child 0 sees a→0, child 1 sees a→1 and child 2
            // sees a→2. Add throws ArgumentException if the inherited map already holds this name.
            configElementNameToIndexMap.Add(_name, 0);
            int parentIndex = 0;
            foreach (IStruct child in _structsList)
            {
                IStruct cloneChild = (IStruct)child.Clone();
                UpdateGroupInfoForAChildStructElement(cloneChild, _groupIndexBasedOn, parentIndex, _groupSet,
                                                       configElementNameToIndexMap);
                parentIndex++;
                // The map is updated after the child is processed, so each child sees its own
                // position rather than the next one.
                configElementNameToIndexMap[_name] = parentIndex;
                cloneChildrenList.Add(cloneChild);
            }
            arrayElement._structsList = cloneChildrenList;

            if (_arrayDefaultData != null)
            {
                arrayElement._arrayDefaultData = _arrayDefaultData.Clone();
            }
            return arrayElement;
        }

        /// <summary>
        /// Requires an "arrayElements" attribute that converts to an int, plus "type" and "name"
        /// attributes, and a struct node whose name equals the type. If any of these is missing, it
        /// returns null. An error is logged only when the struct definition is not found. Each
        /// child is built from the struct nodes on its own and named like "arr[0]".
        /// </summary>
        public static IStructArray ParseFromAvsXml(XElement element, List<XElement> structNodesList)
        {           
            XAttribute at_arrayLength = element.Attribute("arrayElements");
            if (at_arrayLength == null)
            {
                return null;
            }
            string arrayLengthStr = at_arrayLength.Value;
            int arrayLength = 0;
            try
            {
                 // Any exception from the conversion makes the whole parse return null.
                 arrayLength = ConverterUtils.ConvertStringToI32(arrayLengthStr);
            }
            catch
            {
                return null;
            }

            XAttribute at_type = element.Attribute("type");
            XAttribute at_name = element.Attribute("name");
            if (at_type != null && at_name != null)
            {
                string type = at_type.Value;
                // Every node in structNodesList needs a "name" attribute, or this lookup throws
                // NullReferenceException.
                XElement structElement = structNodesList.Find(ele => ele.Attribute("name").Value == type);
                if (structElement != null)
                {
                    StructArrayStatic arrayElement = new StructArrayStatic(at_name.Value);
                    arrayElement._keyStruct = Struct.GetInstanceFromAvsXml(at_name.Value, type, structNodesList);
                    arrayElement._arrayLength = arrayLength;
                    XAttribute at_description = element.Attribute("description");
                    if (at_description == null)
                    {
                        arrayElement._description = string.Empty;
                        arrayElement._keyStruct.Description = string.Empty;
                    }
                    else
                    {
                        // Comment text is removed from the description before it is stored on both
                        // the array and its key struct.
                        arrayElement._keyStruct.Description = AvsFileParser.ClearCommentsInDescription(at_description.Value);
                         arrayElement._description = AvsFileParser.ClearCommentsInDescription(at_description.Value);
                    }

                    XAttribute at_groupSet = element.Attribute("groupSet");
                    if (at_groupSet != null)
                    {
                        arrayElement._groupSet = ConverterUtils.ConvertIDStrToUInt32(at_groupSet.Value);
                    }

                    // parsing indexBasedOn grouping info
                    for(int i = 0; i < arrayLength; i++)
                    {
                        IStruct childStruct = Struct.GetInstanceFromAvsXml(at_name.Value + "[" + i.ToString() + "]",
                                                                           type, structNodesList);
                        // Each child receives a fresh map holding only this array's name mapped to
                        // i. This parser never sets _groupIndexBasedOn, so
                        // UpdateGroupInfoForAChildStructElement takes its first branch and passes
                        // i unchanged.
                        Dictionary<string, int> configElementNameToIndexMap = new Dictionary<string, int>() { { arrayElement._name, i } };
                        UpdateGroupInfoForAChildStructElement(childStruct, arrayElement._groupIndexBasedOn,
                                                               i, arrayElement._groupSet,
                                                               configElementNameToIndexMap);
                        arrayElement._structsList.Add(childStruct);
                    }

                    // set 'StructureType'
                    XAttribute attr_SturctureType = element.Attribute("type");
                    if (attr_SturctureType != null)
                    {
                        arrayElement._structureType = attr_SturctureType.Value;
                    }
                    else
                    {
                        arrayElement._structureType = arrayElement._structsList[0].StructureType;
                    }
                    // set 'arrayDefault data'
                    XAttribute attr_arrayDefault = element.Attribute("arrayDefault");
                    if (attr_arrayDefault != null)
                    {
                        // The hex string from "arrayDefault" becomes the base default used by
                        // GenerateDefaultPayload and by the comparison below.
                        arrayElement._arrayDefaultData = new DefaultData(true, attr_arrayDefault.Value.ConvertHexStringToBytes());
                    }

                    // set 'default data'
                    XElement defaultsElement = element.Element("DEFAULTS");
                    // Each DEFAULTS entry with an "arrayDefault" attribute whose bytes differ from
                    // the base default is stored under that entry's dependencies. For example,
                    // with base 01 02, an entry of 01 02 is skipped and an entry of 03 04 is
                    // stored.
                    if (defaultsElement != null)
                    {
                        byte[] defaultPayload = null;
                        if (arrayElement._arrayDefaultData != null)
                        {
                            // The base payload is fetched with no dependency only to compare
                            // against it. The bool result is ignored, and defaultPayload stays
                            // null if nothing is returned.
                            arrayElement._arrayDefaultData.GetDefaultDataBytes(null, out defaultPayload);
                        }

                        foreach (XElement node in defaultsElement.Elements())
                        {
                            XAttribute attr_dflt = node.Attribute("arrayDefault");
                            if (attr_dflt != null)
                            {
                                var data = AvsFileParser.ClearCommentsInDescription(attr_dflt.Value);
                                var payload = data.ConvertHexStringToBytes();
                                // If no "arrayDefault" attribute was given, _arrayDefaultData is
                                // created from the first such entry.
                                if (defaultPayload == null ||
                                    payload == null ||
                                    !payload.SequenceEqual(defaultPayload))
                                {
                                    // Built from the DEFAULTS child node, so the entry's own
                                    // content defines the dependencies under which its payload
                                    // applies.
                                    DefaultDataDependencies deftDependency = new DefaultDataDependencies(node);
                                    if (arrayElement._arrayDefaultData == null)
                                    {
                                        arrayElement._arrayDefaultData = new DefaultData(true, payload);
                                    }
                                    // When the first entry has just created the DefaultData, its
                                    // payload is both the base value and the value registered for
                                    // this dependency.
                                    arrayElement._arrayDefaultData.SetDefaultData(deftDependency, true, payload);
                                }
                            }
                        }
                    }
                    return arrayElement;
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition",
                                        "Cannot find struct definition for '" + type + "'.");
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same path as ParseFromAvsXml, with these differences: the length comes from
        /// "length", the key struct is read from this element itself, the description is kept as
        /// written, "groupIndexBasedOn" is read, and children are renamed clones of the key struct.
        /// </summary>
        public static IStructArray ParseFromQwspXml(XElement element, List<XElement> structNodesList)
        {
            XAttribute at_arrayLength = element.Attribute("length");
            if (at_arrayLength == null)
            {
                return null;
            }
            string arrayLengthStr = at_arrayLength.Value;
            int arrayLength = 0;
            try
            {
                arrayLength = ConverterUtils.ConvertStringToI32(arrayLengthStr);
            }
            catch
            {
                return null;
            }
            
            XAttribute at_type = element.Attribute("type");
            XAttribute at_name = element.Attribute("name");
            if (at_type != null && at_name != null)
            {
                string type = at_type.Value;
                XElement structElement = structNodesList.Find(ele => ele.Attribute("name").Value == type);
                if (structElement != null)
                {
                    StructArrayStatic arrayElement = new StructArrayStatic(at_name.Value);
                    arrayElement._arrayLength = arrayLength;
                    // The array element itself is passed, so the key struct is built from this
                    // element and the struct node list.
                    arrayElement._keyStruct = Struct.GetInstanceFromQwspXml(element, structNodesList);
                    XAttribute at_description = element.Attribute("description");
                    if (at_description == null)
                    {
                        arrayElement._description = string.Empty;
                        arrayElement._keyStruct.Description = string.Empty;
                    }
                    else
                    {
                        arrayElement._keyStruct.Description = at_description.Value;
                        arrayElement._description = at_description.Value;
                    }
                    XAttribute at_groupSet = element.Attribute("groupSet");
                    if (at_groupSet != null)
                    {
                        arrayElement._groupSet = ConverterUtils.ConvertIDStrToUInt32(at_groupSet.Value);
                    }
                    XAttribute at_GroupIndexBasedOn = element.Attribute("groupIndexBasedOn");
                    if (at_GroupIndexBasedOn != null)
                    {
                        arrayElement._groupIndexBasedOn = at_GroupIndexBasedOn.Value;
                    }
                    // A length of zero or less gives an empty children list. The _structsList[0]
                    // fallback below would then throw, but it is only reached when "type" is
                    // missing, and this branch already required "type".
                    for (int i = 0; i < arrayLength; i++)
                    {
                        Struct elementStructType = (Struct)(arrayElement._keyStruct.Clone());
                        // Child names come from the key struct's name plus the index. For example,
                        // key name "cfg" gives "cfg[0]", "cfg[1]" and so on.
                        elementStructType.Name = arrayElement._keyStruct.Name + "[" + i.ToString() + "]";
                        Dictionary<string, int> configElementNameToIndexMap = new Dictionary<string, int>() { { arrayElement._name, i } };
                        // Here _groupIndexBasedOn may already be set, so a child can take the
                        // index of another named element from the map instead of i.
                        UpdateGroupInfoForAChildStructElement(elementStructType, arrayElement._groupIndexBasedOn,
                                                                   i, arrayElement._groupSet,
                                                                   configElementNameToIndexMap);
                        arrayElement._structsList.Add(elementStructType);
                    }

                    // set 'StructureType'
                    XAttribute attr_SturctureType = element.Attribute("type");
                    if (attr_SturctureType != null)
                    {
                        arrayElement._structureType = attr_SturctureType.Value;
                    }
                    else
                    {
                        arrayElement._structureType = arrayElement._structsList[0].StructureType;
                    }
                    // set 'arrayDefault data'
                    XAttribute attr_arrayDefault = element.Attribute("arrayDefault");
                    if (attr_arrayDefault != null)
                    {
                        arrayElement._arrayDefaultData = new DefaultData(true, attr_arrayDefault.Value.ConvertHexStringToBytes());
                    }

                    // set 'default data'
                    XElement defaultsElement = element.Element("DEFAULTS");
                    if (defaultsElement != null)
                    {
                        byte[] defaultPayload = null;
                        if (arrayElement._arrayDefaultData != null)
                        {
                            arrayElement._arrayDefaultData.GetDefaultDataBytes(null, out defaultPayload);
                        }

                        foreach (XElement node in defaultsElement.Elements())
                        {
                            XAttribute attr_dflt = node.Attribute("arrayDefault");
                            if (attr_dflt != null)
                            {
                                // Comment text is removed from the hex value before conversion, as
                                // in the AVS parser.
                                var data = AvsFileParser.ClearCommentsInDescription(attr_dflt.Value);
                                var payload = data.ConvertHexStringToBytes();
                                if (defaultPayload == null ||
                                    payload == null ||
                                    !payload.SequenceEqual(defaultPayload))
                                {
                                    DefaultDataDependencies deftDependency = new DefaultDataDependencies(node);
                                    if (arrayElement._arrayDefaultData == null)
                                    {
                                        arrayElement._arrayDefaultData = new DefaultData(true, payload);
                                    }
                                    arrayElement._arrayDefaultData.SetDefaultData(deftDependency, true, payload);
                                }
                            }
                        }
                    }
                    return arrayElement;
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition",
                                        "Cannot find struct definition for '" + type + "'.");
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects STRUCT definitions for the key struct's type. Definitions of nested struct and
        /// array elements are added before the containing STRUCT node, so each type appears after
        /// the types it uses. The same type may be listed more than once.
        /// </summary>
        public bool GetStructureDefinition(out IList<XElement> structElementList)
        {
            structElementList = new List<XElement>();
            XElement node = new XElement("STRUCT");
            if (StructsList != null)
            {
                node = new XElement("STRUCT");
                XAttribute name = new XAttribute("name", _keyStruct.StructureType);
                node.Add(name);
                // Only the key struct's children are walked. The indexed children share its type
                // and add no further definitions.
                foreach (IBaseElement baseElement in _keyStruct.ChildrenList)
                {
                    IStruct structElement = baseElement as IStruct;
                    IStructArray structArrayElement = baseElement as IStructArray;
                    if (structElement != null)
                    {
                        IList<XElement> structElementNodeList = null;
                        if (structElement.GetStructureDefinition(out structElementNodeList))
                        {
                            foreach (XElement ele in structElementNodeList)
                            {
                                structElementList.Add(ele);
                            }
                        }
                    }
                    if (structArrayElement != null)
                    {
                        IList<XElement> structElementNodeList = null;
                        if (structArrayElement.GetStructureDefinition(out structElementNodeList))
                        {
                            foreach (XElement ele in structElementNodeList)
                            {
                                structElementList.Add(ele);
                            }
                        }
                    }
                    XElement ele_n = null;
                    // If any child fails to produce XML, the method returns false, and the out
                    // list keeps whatever nested definitions were already added.
                    if (!(baseElement.GenerateXml(out ele_n)))
                    {
                        return false;
                    }
                    node.Add(ele_n);
                }
                // The containing STRUCT node is added last, after all its nested definitions.
                structElementList.Add(node);
            }
            return true;
        }


        /// <summary>
        /// Called by a parent to pass grouping info down. It stores a copy of the parent's map for
        /// later cloning, then walks the children with this array's own group set and group-index
        /// source. Each child sees the parent entries plus this array's name mapped to its
        /// position.
        /// </summary>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex,
                                        uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            this._parentConfigElementNameToIndexMap =
                configElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);

            // current entry is added by default
            Dictionary<string, int> curConfigElementNameToIndexMap =
                configElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);

            int origParentIndex = 0;
            // Add throws ArgumentException if the parent map already contains an entry with this
            // array's name.
            curConfigElementNameToIndexMap.Add(_name, 0);
            foreach (IStruct child in _structsList)
            {
                UpdateGroupInfoForAChildStructElement(child, _groupIndexBasedOn, origParentIndex, _groupSet,
                                                       curConfigElementNameToIndexMap);
                origParentIndex++;
                curConfigElementNameToIndexMap[_name] = origParentIndex;
            }
        }

        #region group support

        // groupMatchingBaseElements should anyway be instantiated before invoking this method
        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {

            // The match ignores case and culture, and a null group never matches. On a match the
            // whole array is added and its children are not searched, so a matching child inside
            // it is never added on its own.
            if (this._group != null && this._group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
            {
                groupMatchingBaseElements.Add(this);
                return;
            }
            foreach (IStruct child in _structsList)
            {
                child.AddMatchingGroupElements(groupName, ref groupMatchingBaseElements);
            }
        }

        #endregion
        /// <summary>
        /// Chooses which index a child receives. With no group-index source, the child gets its own
        /// position. Otherwise the named element's index is looked up in the map, and if that name
        /// is absent the child's own position is used. The group set and map are passed on
        /// unchanged.
        /// </summary>
        private static void UpdateGroupInfoForAChildStructElement(IStruct childElement, string groupIndexBasedOnStr,
                                        int parentIndex,
                                        uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            if (string.IsNullOrEmpty(groupIndexBasedOnStr))
            {
                childElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
                return;
            }

            // Only the last segment after any '.' or ':' is used as the lookup key. For example,
            // "outer.inner:arr" gives "arr". If the map holds arr→2, every child receives 2,
            // whatever its own position.
            string dependentParamName = groupIndexBasedOnStr.Split('.', ':').Last();
            if (configElementNameToIndexMap.ContainsKey(dependentParamName))
            {
                childElement.ParseGroupingInfoFromGroupIndexInfo(configElementNameToIndexMap[dependentParamName],
                                                                   groupSet, configElementNameToIndexMap);
            }
            else
            {
                childElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
            }
        }
    }
}

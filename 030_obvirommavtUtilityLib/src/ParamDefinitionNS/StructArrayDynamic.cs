/*
 * Models a variable-length sequence of struct elements whose length comes from a formula string
 * over the values of other config elements. Instances are built only by the two static XML parsers
 * or by cloning. Each holds a key struct that serves as the template, and UpdateArrayLen puts the
 * current variable values into the formula, parses the result, grows the list by cloning the
 * template or shrinks it from the end, and then raises OnDynamicArrayLengthChanged. Payload and
 * default payload are the elements' bytes joined in list order, unless an array-level default
 * exists. Grouping info is pushed down to the elements through a name-to-index map, and the map
 * from the last grouping pass is kept so that elements added later get the same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.Diagnostics.Logging;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// This class represents a dynamic 1D array, includes array length formular and link element info
    /// </summary>
    public class StructArrayDynamic : IStructArray, IDynamicArray
    {
        /// <summary>
        /// Template element. Every element added by UpdateArrayLen is a clone of it, and CompareTo,
        /// CompareElementType and CopyFrom work on it. It is set by the parsers and the Clone
        /// methods, not by the constructor.
        /// </summary>
        private IStruct _keyStruct;
        private string _name=null;
        private string _description=null;
        private string _structureType = null;
        /// <summary>
        /// Length last parsed from the formula. After a successful UpdateArrayLen it equals the
        /// number of entries in _structsList; right after parsing both are 0.
        /// </summary>
        private int _arrayLength;
        /// <summary>
        /// Actual elements in index order. The constructor creates the list empty, so it is not
        /// null in any instance built here.
        /// </summary>
        private List<IStruct> _structsList = null;

        protected string _group;
        protected string _subGroup;
        protected string _rtmPlotType;
        protected uint? _channel;
        private uint? _groupSet = null;
        private string _groupIndexBasedOn = null;

        /// <summary>
        /// Index first stored under this array's own name in the working index maps, until each
        /// element's real index replaces it.
        /// </summary>
        private const int _defaultVal = 0;

        /// <summary>
        /// Copy of the name-to-index map received in the last ParseGroupingInfoFromGroupIndexInfo
        /// call, without this array's own name. UpdateArrayLen extends a fresh copy of it when
        /// adding elements. It starts empty.
        /// </summary>
        private Dictionary<string, int> _parentConfigElementNameToIndexMap = null;

        // default data
        private DefaultData _arrayDefaultData = null;       

        public static Dictionary<Tuple<int, int>, Tuple<string, string, string>> grpSetList;

        /// <summary>
        /// Length formula text in which other elements' names stand for their values; see
        /// UpdateArrayLen.
        /// </summary>
        private string _arrayLenFormulaStr = null;
        /// <summary>
        /// Elements whose values feed the formula. Null until the first
        /// AddLinkedByElementDynamicArrSize call.
        /// </summary>
        private IList<IConfigElement> _linkedByElements = null;

        /// <summary>
        /// Raised at the end of every successful UpdateArrayLen, whether or not the length changed.
        /// </summary>
        public event OnDynamicArrayLengthChangedDelegate OnDynamicArrayLengthChanged;

        public IStruct KeyStructureDefinition
        {
            get
            {
                return _keyStruct;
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

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public string StructureType
        {
            get
            {
                return _structureType;
            }
        }

        public int ArrayLength
        {
            get
            {
                return _arrayLength;
            }
        }

        public ReadOnlyCollection<IStruct> StructsList
        {
            get
            {
                // Wraps the live list, so callers cannot add or remove entries. The elements
                // themselves stay mutable, and later resizes show through the wrapper.
                return _structsList.AsReadOnly();
            }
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
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        public uint? GroupSet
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

        public string GroupIndexBasedOn
        {
            get
            {
                return _groupIndexBasedOn;
            }
            set
            {
                _groupIndexBasedOn = value;
            }
        }

        /// <summary>
        /// Default for whole dynamic array.
        /// </summary>
        public DefaultData ArrayDefaultData
        {
            get
            {
                return _arrayDefaultData;
            }
            set
            {
                _arrayDefaultData = value;
            }
        }

        /// <summary>
        /// True when no element reports an invalid value, which includes the case of an empty list.
        /// </summary>
        public bool IsValidValue()
        {
            // check whether all structs are valid.
            if (_structsList.Find(item => false == item.IsValidValue()) != null)
            {
                // found 1 invalid struct.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins each element's payload in list order. One failing element makes the whole call
        /// fail with a null payload. An empty list yields an empty array and true.
        /// </summary>
        public bool GeneratePayload(out byte[] payload)
        {
            List<byte> bytesList = new List<byte>();

            foreach (var item in _structsList)
            {
                byte[] structBytes;
                if (false == item.GeneratePayload(out structBytes))
                {
                    payload = null;
                    return false;
                }

                bytesList.AddRange(structBytes);
            }

            payload = bytesList.ToArray();
            return true;
        }

        public bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            // An array-level default replaces the per-element defaults entirely; the element loop
            // below runs only when there is none.
            if (null != _arrayDefaultData)
            {
                return _arrayDefaultData.GetDefaultDataBytes(deftDependency, out payload);
            }

            List<byte> bytesList = new List<byte>();

            foreach (var item in _structsList)
            {
                byte[] structBytes;
                if (false == item.GenerateDefaultPayload(deftDependency, out structBytes))
                {
                    payload = null;
                    return false;
                }

                bytesList.AddRange(structBytes);
            }

            payload = bytesList.ToArray();
            return true;
        }

        /// <summary>
        /// Writes the form that ParseFromQwspXml reads: the length formula goes into 'times', not
        /// into the 'variableArraySize' attribute that ParseFromAvsXml expects. Always returns
        /// true.
        /// </summary>
        public bool GenerateXml(out XElement node)
        {
            node = new XElement(@"CONFIG_ELEMENT_SEQUENCE");

            // name
            XAttribute nameAttr = new XAttribute(@"name", _name);
            // XAttribute rejects a null value, so name here and type and formula below must be
            // non-null; the optional attributes are guarded instead.
            node.Add(nameAttr);

            // type
            XAttribute typeAttr = new XAttribute(@"type", _structureType);
            node.Add(typeAttr);

            // description
            if (null != _description)
            {
                XAttribute descriptionAttr = new XAttribute(@"description", _description);
                node.Add(descriptionAttr);
            }

            // groupSet
            if (_groupSet != null)
            {
                // Written through ConvertUInt32ToString; both parsers read it back with
                // ConvertIDStrToUInt32.
                XAttribute groupSetAttr = new XAttribute(@"groupSet", ConverterUtils.ConvertUInt32ToString((uint)_groupSet));
                node.Add(groupSetAttr);
            }

            // groupIndexBasedOn
            if (null != _groupIndexBasedOn)
            {
                XAttribute groupIndexBasedOnAttr = new XAttribute(@"groupIndexBasedOn", _groupIndexBasedOn);
                node.Add(groupIndexBasedOnAttr);
            }

            // arrayLenFormulaStr
            XAttribute timeAtt = new XAttribute(@"times", ArrayLenFormulaStr);
            node.Add(timeAtt);

            // array default            
            if (null != _arrayDefaultData)
            {
                // A default that carries dependency XML is written as that XML element. Otherwise
                // only the plain bytes are written as a hex 'arrayDefault' attribute, and nothing
                // is written if the bytes cannot be produced.
                if (!string.IsNullOrEmpty(_arrayDefaultData.DependencyXmlStr))
                {
                    node.Add(XElement.Parse(_arrayDefaultData.DependencyXmlStr));
                }
                else
                {
                    byte[] bytes = null;
                    if (_arrayDefaultData.GetDefaultDataBytes(null, out bytes))
                    {
                        XAttribute arrayDefaultAttr = new XAttribute(@"arrayDefault", ConverterUtils.ConvertBytesToHexString(bytes));
                        node.Add(arrayDefaultAttr);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first difference found, checked in this order: interface types, name,
        /// description, structure type, group set, group index source, formula, array default and
        /// finally the key struct. Group, SubGroup, RTMPlotType and Channel are not compared, and
        /// of the elements only the template is compared.
        /// </summary>
        public DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            if (!(otherBase is IDynamicArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            IStructArray otherArr = otherBase as IStructArray;

            if (this.Name != otherArr.Name)
                return DIFF_CODE.ELEMENT_NAME;

            if (this.Description != otherArr.Description)
                return DIFF_CODE.ELEMENT_DESCRIPTION;

            if (this.StructureType != otherArr.StructureType)
                return DIFF_CODE.ELEMENT_STRUCTURE_TYPE;


            if (this.GroupSet != otherArr.GroupSet)
                return DIFF_CODE.ELEMENT_GROUP_SET;

            if (this.GroupIndexBasedOn != otherArr.GroupIndexBasedOn)
                return DIFF_CODE.ELEMENT_GROUP_INDEX_BASED_ON;

            // Group (old version 8190 no such info)

            // check dynamic array case

            IDynamicArray dynamicArray = otherBase as IDynamicArray;
            if (this.ArrayLenFormulaStr != dynamicArray.ArrayLenFormulaStr)
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;

            // Defaults match when both are null, or when both exist and DefaultData.CompareTo
            // reports them equal. One null and one set counts as a difference.
            if ((this.ArrayDefaultData == null && otherArr.ArrayDefaultData != null)
                || (this.ArrayDefaultData != null && otherArr.ArrayDefaultData == null)
                || (this.ArrayDefaultData != null && otherArr.ArrayDefaultData != null && !this.ArrayDefaultData.CompareTo(otherArr.ArrayDefaultData)))
                return DIFF_CODE.ELEMENT_ARRAYDEFAULT;

            // key Struct defintion comparison
            return this._keyStruct.CompareTo((otherBase as StructArrayDynamic)._keyStruct);            
        }

        /// <summary>
        /// Like CompareTo but only for the shape. Name, description, group set and group index
        /// source are ignored, and the key struct is compared with its own CompareElementType.
        /// </summary>
        public DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            if (!(otherBase is IDynamicArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            IStructArray otherArr = otherBase as IStructArray;

            if (this.StructureType != otherArr.StructureType)
                return DIFF_CODE.ELEMENT_STRUCTURE_TYPE;

            // check dynamic array case

            IDynamicArray dynamicArray = otherBase as IDynamicArray;
            if (this.ArrayLenFormulaStr != dynamicArray.ArrayLenFormulaStr)
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;

            if ((this.ArrayDefaultData == null && otherArr.ArrayDefaultData != null)
                || (this.ArrayDefaultData != null && otherArr.ArrayDefaultData == null)
                || (this.ArrayDefaultData != null && otherArr.ArrayDefaultData != null && !this.ArrayDefaultData.CompareTo(otherArr.ArrayDefaultData)))
                return DIFF_CODE.ELEMENT_ARRAYDEFAULT;

            // key Struct defintion comparison
            return this._keyStruct.CompareElementType((otherBase as StructArrayDynamic)._keyStruct);            
        }

        /// <summary>
        /// Takes over name, description and group set, then copies the other side's key struct into
        /// this template and into every existing element. GroupIndexBasedOn, the array default, the
        /// formula and the element count are not taken over. Returns ELEMENT_ARRAY_LENGTH_FORMULA
        /// when the formulas differ and SAME otherwise.
        /// </summary>
        public DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (!(otherBase is IStructArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            if (!(otherBase is IDynamicArray))
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;

            IStructArray other = otherBase as IStructArray;

            if (this.Name != other.Name)
                this.Name = other.Name;

            if (this.Description != other.Description)
                this.Description = other.Description;

            // ignore structure type difference here

            if (this.GroupSet != other.GroupSet)
                this.GroupSet = other.GroupSet;

            _keyStruct.CopyFrom(other.KeyStructureDefinition);
            // Each element receives the other side's template, not the other side's element at the
            // same index, so per-element values of the source are not copied.
            _structsList.ForEach(item => item.CopyFrom(other.KeyStructureDefinition));

            // check dynamic array case

            IDynamicArray dynamicArray = otherBase as IDynamicArray;
            if (this.ArrayLenFormulaStr != dynamicArray.ArrayLenFormulaStr)
                return DIFF_CODE.ELEMENT_ARRAY_LENGTH_FORMULA;

            this._keyStruct.CopyFrom((other as StructArrayDynamic)._keyStruct);

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Deep copy of the template, the elements and the array default. Group, SubGroup,
        /// RTMPlotType, Channel, the linked elements, the saved parent index map and the event
        /// subscribers are not carried over, so the clone keeps the constructor's empty map.
        /// </summary>
        public IBaseElement Clone()
        {
            StructArrayDynamic cloned = new StructArrayDynamic(this._name, this._structureType, this._arrayLenFormulaStr);
            cloned._arrayLength = this._arrayLength;
            cloned._description = this._description;
            cloned._groupSet = this._groupSet;
            cloned._groupIndexBasedOn = this._groupIndexBasedOn;

            // key struct defintion
            cloned._keyStruct = (IStruct)this._keyStruct.Clone();

            // structs list
            List<IStruct> structsListB = new List<IStruct>();
            foreach (var item in this._structsList)
            {
                structsListB.Add((IStruct)item.Clone());
            }
            cloned._structsList = structsListB;

            //copy array basic mull default data
            if (null != _arrayDefaultData)
            {
                cloned._arrayDefaultData = _arrayDefaultData.Clone();
            }

            return cloned;
        }

        /// <summary>
        /// Same copy as Clone(), but the template and each element go through
        /// Struct.Clone(linkedByElements), so they must be of type Struct or the cast throws.
        /// </summary>
        public IBaseElement Clone(IList<IBaseElement> linkedByElements)
        {
            StructArrayDynamic cloned = new StructArrayDynamic(this._name, this._structureType, this._arrayLenFormulaStr);
            cloned._arrayLength = this._arrayLength;
            cloned._description = this._description;
            cloned._groupSet = this._groupSet;
            cloned._groupIndexBasedOn = this._groupIndexBasedOn;

            // key struct defintion
            cloned._keyStruct = (IStruct)((Struct)this._keyStruct).Clone(linkedByElements);

            // structs list
            List<IStruct> structsListB = new List<IStruct>();
            foreach (var item in this._structsList)
            {
                structsListB.Add((IStruct)((Struct)item).Clone(linkedByElements));
            }
            cloned._structsList = structsListB;

            //copy array basic mull default data
            if (null != _arrayDefaultData)
            {
                cloned._arrayDefaultData = _arrayDefaultData.Clone();
            }

            return cloned;
        }

        public string ArrayLenFormulaStr
        {
            get
            {
                return _arrayLenFormulaStr;
            }
            set
            {
                _arrayLenFormulaStr = value;
            }
        }

        public IList<IConfigElement> LinkedByElementsDynamicArrSize
        {
            get
            {
                return _linkedByElements;
            }
        }

        /// <summary>
        /// Creates the list on first use and appends without checking for duplicates;
        /// UpdateArrayLen uses only the first entry for each name.
        /// </summary>
        public void AddLinkedByElementDynamicArrSize(IConfigElement ele)
        {
            if (_linkedByElements == null)
            {
                _linkedByElements = new List<IConfigElement>();
            }
            _linkedByElements.Add(ele);
        }

        /// <summary>
        /// Recomputes the length once the element called name takes lenValue, then resizes the
        /// element list to match. Returns false when the substituted formula cannot be parsed or
        /// when anything throws, which is logged. The event is raised only on success.
        /// </summary>
        public bool UpdateArrayLen(string name, uint lenValue)
        {
            try
            {
                // The passed value goes in first, so a linked element with the same name keeps
                // lenValue rather than its own current value.
                Dictionary<string, uint> lenVariable = new Dictionary<string, uint>();
                lenVariable.Add(name, lenValue);

                // The list must have been filled through AddLinkedByElementDynamicArrSize. While
                // it is null this loop throws, and the catch below logs the error and returns
                // false.
                foreach (IConfigElement ele in _linkedByElements)
                {
                    if (!lenVariable.ContainsKey(ele.Name))
                    {
                        double value;
                        ele.GetValueInDoubleFormat(ele.GetValue(), out value);
                        // The cast drops the fraction, e.g. 3.7 becomes 3.
                        uint tmpValue = (uint)value;

                        lenVariable.Add(ele.Name, tmpValue);
                    }
                }

                string tempStr = _arrayLenFormulaStr;
                // Example: with n = 3, nCh = 2 and the formula 'nCh*n', nCh is replaced first,
                // giving '2*n', and then n, giving '2*3'. That text is what
                // ParseArrayLenFormulaStr evaluates.
                foreach (string key in lenVariable.Keys.OrderByDescending(k => k.Length))
                {
                    string strValue = lenVariable[key].ToString();                    
                    // Each variable name is matched literally and only as a whole name, longest
                    // names first, so a name inside a longer name is not rewritten.
                    tempStr = Regex.Replace(tempStr, @"(?<!\w)" + Regex.Escape(key) + @"(?!\w)", strValue);
                }

                // Kept for the event, because the parse below writes _arrayLength directly.
                int oldArrayLen = _arrayLength;
                if (!Utilities.ParseArrayLenFormulaStr(tempStr, out _arrayLength))
                {
                    return false;
                }

                // Holds the length just parsed; it becomes the event's third argument.
                int oldStructListCount = _arrayLength;
                int count = _structsList.Count; 
                // Growing: the new indexes Count to length-1 are filled with clones of the
                // template. For example, a template named 'Ch' with 2 elements and a new length of
                // 4 adds 'Ch[2]' and 'Ch[3]'. Existing elements keep their values.
                if (_arrayLength > _structsList.Count)
                {
                    // Need to clone struct element
                    Dictionary<string, int> configElementNameToIndexMap = _parentConfigElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);
                    configElementNameToIndexMap.Add(_name, _defaultVal);

                    for (; count < _arrayLength; count++)
                    {
                        Struct newStructEle = (Struct)_keyStruct.Clone();

                        // the child ele name is same with this struct ele unless user specified a wrong groupIndex;
                        newStructEle.Name = _keyStruct.Name + "[" + count.ToString() + "]";
                        // Each new element sees its own index under this array's name in the map
                        // and also receives that index as parentIndex.
                        configElementNameToIndexMap[_name] = count;

                        UpdateGroupInfoForAChildStructElement(newStructEle, _groupIndexBasedOn, count, _groupSet, configElementNameToIndexMap);
                        // Runs after the grouping info is set and before the element is appended,
                        // with null as the second argument.
                        DSPParamDefinition.SetDefaultDataToValueForStructure(newStructEle, null);
                        _structsList.Add(newStructEle);
                    }
                }
                else if (_arrayLength < _structsList.Count)
                {
                    // Need to reduce struct element
                    for (; count > _arrayLength; count--)
                    {
                        // Removes from the end, so the first length elements and their values
                        // survive. For example, 5 elements and a new length of 3 drop index 4 and
                        // then index 3.
                        _structsList.RemoveAt(count - 1);
                    }
                }

                // Raised with this array, the length before the update and the length just parsed,
                // even when neither branch above ran.
                if (OnDynamicArrayLengthChanged != null)
                    OnDynamicArrayLengthChanged(this, oldArrayLen, oldStructListCount);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition",
                        "Cannot update dynamic array size for: " + name + " with length: " + lenValue.ToString() + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Only the parsers and the Clone methods create instances, and they set the template
        /// afterwards. The list and the parent map start empty, so UpdateArrayLen and
        /// ParseGroupingInfoFromGroupIndexInfo can copy them at any time.
        /// </summary>
        private StructArrayDynamic(string name, string structureType, string arrLenFormulaStr)
        {
            _name = name;
            _structureType = structureType;
            _arrayLenFormulaStr = arrLenFormulaStr;
            _structsList = new List<IStruct>();
            _parentConfigElementNameToIndexMap = new Dictionary<string, int>();
        }

        public override string ToString()
        {
            // Type name plus array name, e.g. 'StructArrayDynamic Ch'.
            return GetType().Name + " " + _name;
        }

        /// <summary>
        /// When a structure array is printed to AVS XML file, also need to generate its
        /// referenced structure definitions, which is listed in design document.
        /// 
        /// For structure definition, it includes "STRUCT" node which defines a name and a child list, i.e. "STRUCT" is
        /// a sibling node instead of a parent node.
        /// </summary>
        /// <param name="structElementList"></param>
        /// <returns></returns>
        public bool GetStructureDefinition(out IList<XElement> structElementList)
        {
            // Assigned before any check, so the out list is not null even when false is returned.
            structElementList = new List<XElement>();

            XElement retStructEle = null;

            if (null != KeyStructureDefinition)
            {
                retStructEle = new XElement("STRUCT");

                XAttribute retStructNameAttr = new XAttribute("name", KeyStructureDefinition.StructureType);
                retStructEle.Add(retStructNameAttr);

                // For each child, its nested STRUCT definitions are appended before this STRUCT,
                // so every definition in the returned list comes ahead of the ones that use it.
                // Each child is then written as a config element inside this STRUCT.
                foreach (var item in KeyStructureDefinition.ChildrenList)
                {
                    IStruct itemStruct = item as IStruct;
                    if (null != itemStruct)
                    {
                        IList<XElement> childStructElementList = null;
                        if (itemStruct.GetStructureDefinition(out childStructElementList))
                        {
                            foreach (var nestedStructDef in childStructElementList)
                            {
                                structElementList.Add(nestedStructDef);
                            }
                        }
                    }

                    IStructArray itemStructArray = item as IStructArray;
                    if (null != itemStructArray)
                    {
                        IList<XElement> nestedStructElementList = null;
                        if (itemStructArray.GetStructureDefinition(out nestedStructElementList))
                        {
                            foreach (var nestedStructDef in nestedStructElementList)
                            {
                                structElementList.Add(nestedStructDef);
                            }
                        }
                    }

                    XElement itemConfigEle = null;
                    if (item.GenerateXml(out itemConfigEle))
                    {
                        retStructEle.Add(itemConfigEle);
                    }
                    else
                    {
                        // A child that fails to serialize makes the call return false; definitions
                        // already collected stay in the list.
                        return false;
                    }
                }

                structElementList.Add(retStructEle);
                return true;
            }

            // Without a template there is nothing to define.
            return false;
        }

        /// <summary>
        /// Saves a copy of the incoming map for later growth, then walks the elements with a
        /// working copy in which this array's name maps to the element's position: 0 for the first,
        /// 1 for the second and so on. Each element is grouped by parentIndex unless its group
        /// index source names an entry in that map.
        /// </summary>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex, uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            _parentConfigElementNameToIndexMap = configElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);

            Dictionary<string, int> configElementNameToIndexMapTmp = configElementNameToIndexMap.ToDictionary(entry => entry.Key, entry => entry.Value);
            int count = 0;
            configElementNameToIndexMapTmp.Add(_name, _defaultVal);
            foreach (var item in _structsList)
            {
                UpdateGroupInfoForAChildStructElement(item, _groupIndexBasedOn, parentIndex, groupSet, configElementNameToIndexMapTmp);
                // The index advances after the call, so the element at position i was handled
                // while the map held i.
                count++; 
                configElementNameToIndexMapTmp[_name] = count;
            }
        }

        /// <summary>
        /// A case-insensitive match on this array's group adds the array itself and stops there.
        /// Otherwise the search continues into every element. A null group never matches here.
        /// </summary>
        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {
            if (_group != null && _group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
            {
                groupMatchingBaseElements.Add(this);
            }
            else
            {                
                foreach (var item in _structsList)
                {
                    item.AddMatchingGroupElements(groupName, ref groupMatchingBaseElements);
                }
            }
        }

        /// <summary>
        /// Chooses the index an element is grouped by. With no group index source it is
        /// parentIndex. Otherwise the last segment after '.' or ':' is looked up in the map: for
        /// example, 'outer.Ch' with Ch mapped to 2 gives 2. A name that is not in the map falls
        /// back to parentIndex.
        /// </summary>
        private static void UpdateGroupInfoForAChildStructElement(IStruct childElement, string groupIndexBasedOnStr, int parentIndex, uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            if (string.IsNullOrEmpty(groupIndexBasedOnStr))
            {
                childElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
            }
            else
            {
                string idxStr = groupIndexBasedOnStr.Split(new char[] { '.', ':' }).Last();
                if (configElementNameToIndexMap.ContainsKey(idxStr))
                {
                    childElement.ParseGroupingInfoFromGroupIndexInfo(configElementNameToIndexMap[idxStr], groupSet, configElementNameToIndexMap);
                }
                else
                {
                    childElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
                }
            }
        }

        /// <summary>
        /// Builds an array from an AVS element whose 'type' names a STRUCT node in structNodesList.
        /// Throws when 'variableArraySize' is missing, returns null when name or type is missing,
        /// and logs and returns null when no STRUCT node has that name. The result has its template
        /// but an empty element list and length 0 until UpdateArrayLen runs.
        /// </summary>
        public static IStructArray ParseFromAvsXml(XElement element, List<XElement> structNodesList)
        {
            // length formula str
            XAttribute sizeAttr = element.Attribute(@"variableArraySize");

            if (null == sizeAttr)
            {
                throw new Exception("The dynamic array config element: " + element + " does not have attribute 'variableArraySize'.");
            }

            string arrLenFormulaStr = sizeAttr.Value;

            // structure type
            XAttribute structTypeAttr = element.Attribute(@"type");

            // name
            XAttribute nameAttr = element.Attribute(@"name");

            if (null != structTypeAttr && null != nameAttr)
            {
                // structure -> child elements
                string structTypeStr = structTypeAttr.Value;

                // Only checks that a STRUCT definition of this type exists before anything is
                // built.
                XElement structElement = structNodesList.Find(ele => ele.Attribute(@"name").Value == structTypeStr);

                if (null != structElement)
                {
                    StructArrayDynamic ret = new StructArrayDynamic(nameAttr.Value, structTypeAttr.Value, arrLenFormulaStr);
                    // The template is built under the array's own name, which UpdateArrayLen later
                    // suffixes with indexes.
                    ret._keyStruct = Struct.GetInstanceFromAvsXml(nameAttr.Value, structTypeStr, structNodesList);

                    XAttribute descriptionAttr = element.Attribute(@"description");
                    if (null == descriptionAttr)
                    {
                        ret._description = String.Empty;
                        ret._keyStruct.Description = string.Empty;
                    }
                    else
                    {
                        // The text goes through AvsFileParser.ClearCommentsInDescription before it
                        // is stored on both the array and the template; with no attribute, both
                        // get an empty string.
                        ret._keyStruct.Description = AvsFileParser.ClearCommentsInDescription(descriptionAttr.Value);
                        ret._description = AvsFileParser.ClearCommentsInDescription(descriptionAttr.Value);
                    }

                    XAttribute groupSetAttr = element.Attribute(@"groupSet");
                    if (null != groupSetAttr)
                    {
                        ret._groupSet = ConverterUtils.ConvertIDStrToUInt32(groupSetAttr.Value);
                    }

                    XAttribute groupIndexBasedOnAttr = element.Attribute(@"groupIndexBasedOn");
                    if (null != groupIndexBasedOnAttr)
                    {
                        ret._groupIndexBasedOn = groupIndexBasedOnAttr.Value;
                    }

                    // default data                    
                    XAttribute arrayDefaultAttr = element.Attribute(@"arrayDefault");
                    if (null != arrayDefaultAttr)
                    {
                        // The hex text of the base default is converted to bytes here.
                        ret._arrayDefaultData = new DefaultData(true, ConverterUtils.ConvertHexStringToBytes(arrayDefaultAttr.Value));
                    }

                    // A DEFAULTS entry is stored only when its bytes differ from the base
                    // arrayDefault. When there is no base arrayDefault, the default data is
                    // created from the first such entry.
                    XElement defaultsElement = element.Element(@"DEFAULTS");

                    if (null != defaultsElement)
                    {
                        byte[] bytes = null;
                        // bytes is captured once, so every DEFAULTS entry is compared with the
                        // base arrayDefault and not with earlier entries.
                        if (null != ret._arrayDefaultData)
                        {
                            ret._arrayDefaultData.GetDefaultDataBytes(null, out bytes);
                        }

                        foreach (XElement defaultElement in defaultsElement.Elements())
                        {
                            XAttribute defaultElementArryaDeftAttr = defaultElement.Attribute(@"arrayDefault");

                            if (null != defaultElementArryaDeftAttr)
                            {
                                string cleanedDefaultAttrStr = AvsFileParser.ClearCommentsInDescription(defaultElementArryaDeftAttr.Value);
                                byte[] cleanedBytes = ConverterUtils.ConvertHexStringToBytes(cleanedDefaultAttrStr);

                                // With no base default, bytes is null and every entry that has an
                                // arrayDefault attribute is kept. For example, a base of '0102'
                                // skips an entry of '0102' but keeps '0304' with the dependency
                                // read from its element.
                                if (bytes == null || cleanedBytes == null || !cleanedBytes.SequenceEqual(bytes))
                                {
                                    DefaultDataDependencies dependency = new DefaultDataDependencies(defaultElement);
                                    if (null == ret._arrayDefaultData)
                                    {
                                        ret._arrayDefaultData = new DefaultData(true, cleanedBytes);
                                    }
                                    ret._arrayDefaultData.SetDefaultData(dependency, true, cleanedBytes);
                                }
                            }
                        }
                    }
                    
                    return ret;
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition",
                        "Cannot find struct definition for '" + structTypeStr + "'.");
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Same as ParseFromAvsXml but for the form GenerateXml writes. The formula comes from
        /// 'times', the template is built from this element itself, and the description is stored
        /// as it is, without the clearing step used for AVS.
        /// </summary>
        public static IStructArray ParseFromQwspXml(XElement element, List<XElement> structNodesList)
        {
            // length formula str
            XAttribute sizeAttr = element.Attribute(@"times");

            if (null == sizeAttr)
            {
                throw new Exception("The dynamic array config element: " + element + " does not have attribute 'times'.");
            }

            string arrLenFormulaStr = sizeAttr.Value;

            // structure type
            XAttribute structTypeAttr = element.Attribute(@"type");

            // name
            XAttribute nameAttr = element.Attribute(@"name");

            if (null != structTypeAttr && null != nameAttr)
            {
                // structure -> child elements
                string structTypeStr = structTypeAttr.Value;

                XElement structElement = structNodesList.Find(ele => ele.Attribute(@"name").Value == structTypeStr);

                if (null != structElement)
                {
                    StructArrayDynamic ret = new StructArrayDynamic(nameAttr.Value, structTypeAttr.Value, arrLenFormulaStr);
                    ret._keyStruct = Struct.GetInstanceFromQwspXml(element, structNodesList);

                    XAttribute descriptionAttr = element.Attribute(@"description");
                    if (null == descriptionAttr)
                    {
                        ret._description = String.Empty;
                        ret._keyStruct.Description = String.Empty;
                    }
                    else
                    {
                        ret._keyStruct.Description = descriptionAttr.Value;
                        ret._description = descriptionAttr.Value;
                    }

                    XAttribute groupSetAttr = element.Attribute(@"groupSet");
                    if (null != groupSetAttr)
                    {
                        ret._groupSet = ConverterUtils.ConvertIDStrToUInt32(groupSetAttr.Value);
                    }

                    XAttribute groupIndexBasedOnAttr = element.Attribute(@"groupIndexBasedOn");
                    if (null != groupIndexBasedOnAttr)
                    {
                        ret._groupIndexBasedOn = groupIndexBasedOnAttr.Value;
                    }

                    // default data
                    XAttribute arrayDefaultAttr = element.Attribute(@"arrayDefault");
                    if (null != arrayDefaultAttr)
                    {
                        ret._arrayDefaultData = new DefaultData(true, ConverterUtils.ConvertHexStringToBytes(arrayDefaultAttr.Value));
                    }

                    // DEFAULTS entries are kept only when their bytes differ from the base
                    // arrayDefault. With no base, the first entry creates the default data, and
                    // every kept entry is stored with the dependency read from its element.
                    XElement defaultsElement = element.Element(@"DEFAULTS");

                    if (null != defaultsElement)
                    {
                        byte[] bytes = null;
                        if (null != ret._arrayDefaultData)
                        {
                            ret._arrayDefaultData.GetDefaultDataBytes(null, out bytes);
                        }

                        foreach (XElement defaultElement in defaultsElement.Elements())
                        {
                            XAttribute defaultElementArryaDeftAttr = defaultElement.Attribute(@"arrayDefault");

                            if (null != defaultElementArryaDeftAttr)
                            {
                                string cleanedDefaultAttrStr = AvsFileParser.ClearCommentsInDescription(defaultElementArryaDeftAttr.Value);
                                byte[] cleanedBytes = ConverterUtils.ConvertHexStringToBytes(cleanedDefaultAttrStr);

                                if (bytes == null || cleanedBytes == null || !cleanedBytes.SequenceEqual(bytes))
                                {
                                    DefaultDataDependencies dependency = new DefaultDataDependencies(defaultElement);
                                    if (null == ret._arrayDefaultData)
                                    {
                                        ret._arrayDefaultData = new DefaultData(true, cleanedBytes);
                                    }
                                    ret._arrayDefaultData.SetDefaultData(dependency, true, cleanedBytes);
                                }
                            }
                        }
                    }

                    return ret;
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition",
                        "Cannot find struct definition for '" + structTypeStr + "'.");
                    return null;
                }
            }

            return null;
        }
    }
}

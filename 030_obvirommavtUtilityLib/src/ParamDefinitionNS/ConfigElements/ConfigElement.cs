using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Parsers;
using System.Linq;
using System.Text.RegularExpressions;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS.ConfigElements
{
    /// <summary>
    /// This abstract class is a derived class of IConfigElement. Provides common implementation for all Configurable Elements
    /// </summary>
    abstract class ConfigElement : IConfigElement
    {
        #region Protected members forInit

        protected string _qFormatValue;
        protected ELEMENT_TYPE _elementType;
        protected IList<XElement> _children;
        protected DISPLAY_TYPE _displayType;
        protected ELEMENT_POLICY _elementPolicy;
        protected string _name;
        protected string _displayName = string.Empty;
        protected string _description;
        protected bool _isHidden;
        protected bool _isReadOnly;
        protected IList<GroupIndexInfo> _groupIndexInfoList;
        protected IList<XElement> _groupIndexElementsList;
        protected List<IDynamicArray> _linkedToElementsForDynamicArr;
        //IMP NOTE: No logic for this as of now. Should be handled in external implementations if need arises.
        protected List<IConfigElement> _linkedToElementsForFormulaOrDependent;
        protected Dictionary<string, string> _linkedToElementsNameTime;
        protected DefaultData _defaultValue;
        private bool _showDB = false; //To show the display name on DB in DB-textbox 
        protected string _formulaStr;
        protected string _formulaRevsStr;
        protected uint _uiValPrecision = 5;
        protected string _unitStr;
        protected string _group;
        protected string _subGroup;
        protected uint _rtmLogCode;
        protected string _rtmPlotType;
        protected bool _inBasicView;
        protected uint? _channel;
        protected uint? _groupSet;
        protected string _dependentStr;
        /// <summary>
        /// List of other elements (only formula and dependent) which will call UpdateLinkedEleFormulaValue when Value of this element is changed
        /// </summary>
        private IList<IConfigElement> _linkedByElementsForFormula;

        public bool ControlSubStructArr;

        #endregion Protected members forInit

        #region Public static methods

        /// <summary>
        /// Constructor
        /// </summary>
        protected ConfigElement(ELEMENT_TYPE elementType)
        {
            _elementPolicy = ELEMENT_POLICY.ADVANCED;
            _displayType = DISPLAY_TYPE.TEXTBOX;
            _qFormatValue = string.Empty;
            _elementType = elementType;
            _children = new List<XElement>();
            _groupIndexElementsList = new List<XElement>();
            _groupIndexInfoList = new List<GroupIndexInfo>();
            _linkedByElementsForFormula = new List<IConfigElement>();
        }

        /// <summary>
        /// Converts the object to a string value. This is mostly used for logging purpose.
        /// </summary>
        public override string ToString()
        {
            return this.GetType().Name + " " + _name;
        }

        /// <summary>
        /// Compare two IBaseElement object
        /// </summary>
        /// <param name="otherBase">Object to compare with current object</param>
        /// <returns>Diff code, SAME if two object are same</returns>
        public virtual DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            //Check whether otherBase is IConfigurableElement or not and get the ConfigElement object of otherBase
            if (!(otherBase is IConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            // "as ConfigElement" gives null for an IConfigElement that is not a ConfigElement, and
            // the next line would then throw.
            ConfigElement other = otherBase as ConfigElement;

            //Compare the Name.
            if (this.Name != other.Name)
            {
                return DIFF_CODE.ELEMENT_NAME;
            }

            //Compare the Display Name
            if (this.DisplayName != other.DisplayName)
            {
                return DIFF_CODE.ELEMENT_DISPLAYNAME;
            }

            //Compare the Description
            if (this.Description != other.Description)
            {
                return DIFF_CODE.ELEMENT_DESCRIPTION;
            }

            //Compare the Policy
            if (this.Policy != other.Policy)
            {
                return DIFF_CODE.ELEMENT_POLICY;
            }

            //Compare the ElementType
            if (this.ElementType != other.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }

            //Compare the DisplayType
            if (this.DisplayType != other.DisplayType)
            {
                return DIFF_CODE.ELEMENT_DISPLAY_TYPE;
            }

            //Compare the IsReadOnly
            if (this.IsReadOnly != other.IsReadOnly)
            {
                return DIFF_CODE.ELEMENT_READ_ONLY;
            }

            //Compare the IsHidden for visibilty
            if (this.IsHidden != other.IsHidden)
            {
                return DIFF_CODE.ELEMENT_IS_HIDDEN;
            }

            //Compare the QFormat Value
            if (this.QFormatValue != other.QFormatValue)
            {
                return DIFF_CODE.ELEMENT_QFORMAT;
            }

            if (this.FormulaStr != other.FormulaStr)
            {
                return DIFF_CODE.ELEMENT_FORMULASTR;
            }
            if (this.FormulaRevsStr != other.FormulaRevsStr)
            {
                return DIFF_CODE.ELEMENT_FORMULAREVSSTR;
            }
            //Compare the Group
            if (this.Group != other.Group)
            {
                return DIFF_CODE.ELEMENT_GROUP;
            }

            //Compare the SubGroup
            if (this.SubGroup != other.SubGroup)
            {
                return DIFF_CODE.ELEMENT_SUBGROUP;
            }

            //Compate the RTM Plot Type
            if (this.RTMPlotType != other.RTMPlotType)
            {
                return DIFF_CODE.ELEMENT_RTM_PLOT_TYPE;
            }

            //Compare the Property Channel
            if (Channel != other.Channel)
            {
                return DIFF_CODE.ELEMENT_CHANNEL;
            }

            //Compare the Property Dependent
            if (this.DependentStr != other.DependentStr)
            {
                return DIFF_CODE.ELEMENT_DEPENDENT;
            }

            //Compare the UI Value Precision
            if (this.UIValPrecision != other.UIValPrecision)
            {
                return DIFF_CODE.ELEMENT_UIVALPRECISION;
            }

            if (this.GroupIndexElementsList != null && other.GroupIndexElementsList != null)
            {
                //Compare the Group Index Elements
                if (this.GroupIndexElementsList.Count != other.GroupIndexElementsList.Count)
                {
                    return DIFF_CODE.ELEMENT_GROUP_INDEX_ELEMENTS;
                }
                // The lists are compared in order by their serialized XML text, so a reordering
                // counts as a difference. Null entries in the other list are skipped.
                int i = 0;
                foreach (XElement groupIndexElement in this.GroupIndexElementsList)
                {
                    XElement tempElem = other.GroupIndexElementsList[i];
                    if (tempElem != null)
                    {
                        if (groupIndexElement.ToString() != tempElem.ToString())
                        {
                            return DIFF_CODE.ELEMENT_GROUP_INDEX_ELEMENTS;
                        }
                    }
                    i++;
                }
            }
            // One list being null and the other not is a difference. When both are null, the lists
            // count as equal.
            if ((this.GroupIndexElementsList != null && other.GroupIndexElementsList == null) ||
                (this.GroupIndexElementsList == null && other.GroupIndexElementsList != null))
            {
                return DIFF_CODE.ELEMENT_GROUP_INDEX_ELEMENTS;
            }

            if (this.Children != null && other.Children != null)
            {
                //Compare the Children XML
                if (this.Children.Count != other.Children.Count)
                {
                    return DIFF_CODE.ELEMENT_CHILDREN;
                }
                int i = 0;
                foreach (XElement xNode in this.Children)
                {
                    XNode tempNode = other.Children[i];
                    if (tempNode != null)
                    {
                        if (xNode.ToString() != tempNode.ToString())
                        {
                            return DIFF_CODE.ELEMENT_CHILDREN;
                        }
                    }
                    i++;
                }
            }
            if ((this.Children != null && other.Children == null) ||
                (this.Children == null && other.Children != null))
            {
                return DIFF_CODE.ELEMENT_CHILDREN;
            }

            //DefaultData Comparison
            if (_defaultValue.CompareTo(other.DefaultValue) != true)
            {
                return DIFF_CODE.PARAM_DEFAULT_DATA;
            }
            //Finally the two objects should match, Return DIFF_CODE.SAME
            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Compares the element type of two config elements
        /// </summary>
        /// <param name="otherBase"></param>
        /// <returns></returns>
        public virtual DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            //Check whether otherBase is IConfigurableElement or not and get the ConfigElement object of otherBase
            if (!(otherBase is IConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            ConfigElement other = otherBase as ConfigElement;

            //Compare the ElementType
            if (this.ElementType != other.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }

            return DIFF_CODE.SAME;
        }

        public virtual DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            //Check whether otherBase is IConfigurableElement or not and get the ConfigElement object of otherBase
            if (!(otherBase is IConfigElement))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            // Unlike CompareTo, this works with any IConfigElement, since it only uses interface
            // members.
            IConfigElement other = otherBase as IConfigElement;

            //Compare the ElementType
            if (this.ElementType != other.ElementType)
            {
                return DIFF_CODE.ELEMENT_TYPE;
            }

            //Copy the Name
            if (this.Name != other.Name)
            {
                this.Name = other.Name;
            }

            //Copy the Display Name
            if (this.DisplayName != other.DisplayName)
            {
                this.DisplayName = other.DisplayName;
            }

            //Copy the Description
            if (this.Description != other.Description)
            {
                this.Description = other.Description;
            }

            //Copy the Policy
            if (this.Policy != other.Policy)
            {
                this.Policy = other.Policy;
            }

            //Copy the IsHidden for visibilty
            if (this.IsHidden != other.IsHidden)
            {
                this.IsHidden = other.IsHidden;
            }

            //Copy the IsReadOnly
            if (this.IsReadOnly != other.IsReadOnly)
            {
                this.IsReadOnly = other.IsReadOnly;
            }

            //Copy the QFormat Value
            if (this.QFormatValue != other.QFormatValue)
            {
                this.QFormatValue = other.QFormatValue;
            }

            //Copy the DisplayType
            if (this.DisplayType != other.DisplayType)
            {
                string errorMsg;
                // A display type that is invalid for this element type is logged and skipped, and
                // the copy still reports SAME.
                bool status = SetDisplayType(other.DisplayType, out errorMsg);
                if (status == false)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, errorMsg);
                }
            }

            if (this.FormulaStr != other.FormulaStr)
            {
                this.FormulaStr = other.FormulaStr;
            }
            if (this.FormulaRevsStr != other.FormulaRevsStr)
            {
                this.FormulaRevsStr = other.FormulaRevsStr;
            }
            //Copy the Group
            if (this.Group != other.Group)
            {
                this.Group = other.Group;
            }

            //Copy the SubGroup
            if (this.SubGroup != other.SubGroup)
            {
                this.SubGroup = other.SubGroup;
            }

            //Copy the RTM Plot Type
            if (this.RTMPlotType != other.RTMPlotType)
            {
                this.RTMPlotType = other.RTMPlotType;
            }

            //Copy the Main Property Channel
            if (Channel != other.Channel)
            {
                Channel = other.Channel;
            }

            //Copy the Main Property Group
            if (GroupSet != other.GroupSet)
            {
                GroupSet = other.GroupSet;
            }

            //Copy the Property Dependent
            if (this.DependentStr != other.DependentStr)
            {
                this.DependentStr = other.DependentStr;
            }

            //Copy the UI Value Precision
            if (this.UIValPrecision != other.UIValPrecision)
            {
                this.UIValPrecision = other.UIValPrecision;
            }

            // Group index XML is deep-copied by reparsing, and the info objects are rebuilt from
            // the copies, so the two elements never share nodes.
            _groupIndexElementsList = new List<XElement>();
            _groupIndexInfoList = new List<GroupIndexInfo>();
            foreach (XElement xEle in other.GroupIndexElementsList)
            {
                XElement newGroupIndexXElement = XElement.Parse(xEle.ToString());
                _groupIndexElementsList.Add(newGroupIndexXElement);
                GroupIndexInfo groupIndexInfo = GroupIndexInfo.GetGroupIndexInfoInstance(newGroupIndexXElement);
                if (groupIndexInfo != null)
                {
                    _groupIndexInfoList.Add(groupIndexInfo);
                }
            }

            //Copy the Children Xml
            this._children = new List<XElement>();
            foreach (XElement childXmlNode in other.Children)
            {
                this.Children.Add(XElement.Parse(childXmlNode.ToString()));
            }

            //Copy the DefaultData
            _defaultValue = other.DefaultValue.Clone();

            //Finally the two objects should match, Return DIFF_CODE.SAME
            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Set the display type of the element
        /// </summary>
        /// <param name="displayType">type of display</param>
        /// <param name="errorMsg">error msg if it fails</param>
        public virtual bool SetDisplayType(DISPLAY_TYPE displayType, out string errorMsg)
        {
            // Only display types that the derived element type lists as valid are accepted. The
            // current type is kept otherwise.
            if (ValidDisplayTypes.Contains(displayType))
            {
                _displayType = displayType;
                errorMsg = string.Empty;
                return true;
            }

            errorMsg = "Display Type = " + displayType + " is not a Valid Display Type for Element Type = " + _elementType;
            return false;
        }

        /// <summary>
        /// This is helper function which replaces the elements list from other element
        /// </summary>
        public virtual bool SetChildrenList(IEnumerable<XElement> childrensList)
        {
            // Null empties the current list instead of replacing it. A non-null sequence is copied
            // into a new list.
            if (childrensList == null)
            {
                _children.Clear();
            }
            else
            {
                _children = new List<XElement>(childrensList);
            }
            return true;
        }

        /// <summary>
        /// Set the element value based on Default Data and given dependency
        /// </summary>
        /// <param name="dependency">value of dependency</param>
        /// <returns>True if it passes else False</returns>
        public virtual bool ApplyDefaultValueToValue(DefaultDataDependencies dependency)
        {
            string value = GetDefaultValueStr(dependency);
            return SetValue(value);
        }

        /// <summary>
        /// Check whether this element has default data for array for given dependency
        /// </summary>
        /// <param name="dependency">value of dependency</param>
        public bool HasArrayDefaults(DefaultDataDependencies dependency)
        {
            return _defaultValue.HasDefaultDataForArray(dependency);
        }

        /// <summary>
        /// Generate XElement for this element which can be used while saving the module file
        /// </summary>
        /// <param name="node">Updated XElement</param>
        public virtual bool GenerateXml(out XElement node)
        {
            // Group and subgroup are written as attributes, and GROUP/SUBGROUP child nodes are not
            // written. On the QWSP path, "inBasicView=true" is what reads back as the BASIC
            // policy.
            node = new XElement("CONFIG_ELEMENT");

            //Add Common Attributes

            XAttribute attribute = new XAttribute("name", _name);
            node.Add(attribute);

            if (_displayName != string.Empty)
            {
                attribute = new XAttribute("displayName", _displayName);
                node.Add(attribute);
            }

            if (_description != null)
            {
                attribute = new XAttribute("description", _description);
                node.Add(attribute);
            }

            if (_elementPolicy == ELEMENT_POLICY.BASIC)
            {
                attribute = new XAttribute("inBasicView", "true");
                node.Add(attribute);
            }

            if (_isReadOnly)
            {
                attribute = new XAttribute("readonly", "true");
                node.Add(attribute);
            }

            if (_isHidden)
            {
                attribute = new XAttribute("hide", "true");
                node.Add(attribute);
            }

            // Throws KeyNotFoundException for a display type that is not in
            // DisplayTypeToAttributeValueMap.
            attribute = new XAttribute("displayType", DisplayTypeToAttributeValueMap[_displayType]);
            node.Add(attribute);

            if (!string.IsNullOrEmpty(_qFormatValue))
            {
                // The leading "Q" that the dataFormat parsers strip off is put back here.
                attribute = new XAttribute("dataFormat", "Q" + _qFormatValue.ToString());
                node.Add(attribute);
            }

            if (_channel.HasValue)
            {
                attribute = new XAttribute("channel", _channel.ToString());
                node.Add(attribute);
            }
            if (!string.IsNullOrEmpty(_rtmPlotType))
            {
                attribute = new XAttribute("plottype", _rtmPlotType.ToString());
                node.Add(attribute);
            }

            if (!string.IsNullOrEmpty(_group))
            {
                attribute = new XAttribute("group", _group.ToString());
                node.Add(attribute);
            }

            if (!string.IsNullOrEmpty(_subGroup))
            {
                attribute = new XAttribute("subGroup", _subGroup.ToString());
                node.Add(attribute);
            }

            // When the policy is BASIC the inBasicView attribute has already been written above,
            // so it is not added a second time.
            if (_inBasicView && _elementPolicy != ELEMENT_POLICY.BASIC)
            {
                attribute = new XAttribute("inBasicView", _inBasicView.ToString());
                node.Add(attribute);
            }

            //Add XML children
            if (_children != null)
            {
                foreach (XNode childXmlNode in this.Children)
                {
                    // The child nodes are added to the new element as they are, without copying.
                    // XElement.Add copies a node that already has a parent, so the stored children
                    // are not moved out of their current tree.
                    node.Add(childXmlNode);
                }
            }

            if (_showDB)
            {
                attribute = new XAttribute("showDB", "true");
                node.Add(attribute);
            }

            if (_groupIndexElementsList != null)
            {
                foreach (XNode groupIndexXmlNode in _groupIndexElementsList)
                {
                    node.Add(groupIndexXmlNode);
                }
            }
            if (_groupSet.HasValue)
            {
                attribute = new XAttribute("groupSet", ConverterUtils.ConvertUInt32ToString(_groupSet.Value));
                node.Add(attribute);
            }
            if (_linkedToElementsForDynamicArr != null)
            {
                foreach (var element in _linkedToElementsForDynamicArr)
                {
                    XElement linkToXml = new XElement("LINK_TO");

                    // Only these two dynamic array types supply a name. Any other type gets a
                    // LINK_TO element with no name attribute.
                    var arr = element as StructArrayDynamic;
                    var sub = element as ConfigElementArrayDynamic;
                    if (arr != null)
                    {
                        attribute = new XAttribute("name", arr.Name);
                        linkToXml.Add(attribute);
                    }
                    else if (sub != null)
                    {
                        attribute = new XAttribute("name", sub.Name);
                        linkToXml.Add(attribute);
                    }

                    attribute = new XAttribute("type", "CONFIG_ELEMENT_SEQUENCE");
                    XAttribute attribute2 = new XAttribute("times", element.ArrayLenFormulaStr);
                    linkToXml.Add(attribute);
                    linkToXml.Add(attribute2);
                    node.Add(linkToXml);
                }
            }

            return true;
        }

        /// <summary>
        /// Fill some commn member variable from attriute
        /// </summary>
        protected static bool ParseCommonAvsAttribute(XAttribute attribute, ref ConfigElement configElement)
        {
            bool isSuccess = true;
            switch (attribute.Name.LocalName)
            {
                case "name":
                    configElement._name = attribute.Value;
                    break;

                case "displayName":
                    configElement._displayName = attribute.Value;
                    break;

                case "visibility":
                    string tempVisibility = attribute.Value;
                    tempVisibility = tempVisibility.ToLower();
                    if (tempVisibility.Equals("hide"))
                    {
                        configElement._isHidden = true;
                    }
                    break;

                case "policy":
                    string tempPolicy = attribute.Value;
                    tempPolicy = tempPolicy.ToLower();
                    if (tempPolicy.Equals("basic"))
                    {
                        configElement._elementPolicy = ELEMENT_POLICY.BASIC;
                    }
                    break;

                case "displayType":
                    string tempDisplayType = attribute.Value;
                    tempDisplayType = tempDisplayType.ToLower();

                    switch (tempDisplayType)
                    {
                        case "textbox": configElement._displayType = DISPLAY_TYPE.TEXTBOX;
                            break;

                        case "slider": configElement._displayType = DISPLAY_TYPE.SLIDER;
                            break;

                        case "dropdown": configElement._displayType = DISPLAY_TYPE.DROPDOWN;
                            break;

                        case "checkbox": configElement._displayType = DISPLAY_TYPE.CHECKBOX;
                            break;

                        case "dump": configElement._displayType = DISPLAY_TYPE.DUMP;
                            break;

                        case "bitfield": configElement._displayType = DISPLAY_TYPE.BITFIELD;
                            break;

                        case "qformatted": configElement._displayType = DISPLAY_TYPE.QFORMATTED_VALUE;
                            break;

                        case "file": configElement._displayType = DISPLAY_TYPE.FILE;
                            break;

                        case "dbtextbox": configElement._displayType = DISPLAY_TYPE.DB_TEXTBOX;
                            break;

                        case "formula": configElement._displayType = DISPLAY_TYPE.FORMULA;
                            break;

                        default: Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Unknown display type found: " + tempDisplayType);
                            break;
                    }

                    break;

                case "description":
                    configElement._description = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                    break;

                case "dataFormat":
                    try
                    {
                        // The first character, the "Q" prefix, is dropped. For example, "Q15"
                        // gives "15". A value that is empty after trimming throws and is logged.
                        configElement._qFormatValue = attribute.Value.Trim().Substring(1);
                    }
                    catch
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Unknown data format: " + attribute.Value);
                    }

                    break;

                case "readOnly":
                    string tempId = attribute.Value;
                    tempId = tempId.ToLower();
                    if (tempId.Equals("true"))
                    {
                        configElement._isReadOnly = true;
                    }
                    break;

                case "showDB":
                    if ("true".Equals(attribute.Value.ToLower()))
                    {
                        configElement._showDB = true;
                    }
                    break;

                case "arrayDefault":
                    try
                    {
                        string strDefaultValue = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                        byte[] defaultValue = ConverterUtils.ConvertHexStringToBytes(strDefaultValue);
                        configElement._defaultValue = new DefaultData(true, defaultValue);
                    }
                    catch (Exception)
                    {
                        // Any failure to convert the hex string is turned into an exception that
                        // names the attribute, which stops parsing of the element.
                        throw new Exception("Default value for following node is invalid:\r\n" + attribute.Name + " " + attribute.Value);
                    }

                    break;

                case "hide":
                    string tempHide = attribute.Value;
                    tempHide = tempHide.ToLower();
                    if (tempHide.Equals("true"))
                    {
                        configElement._isHidden = true;
                    }
                    break;

                case "formula":
                    string tempFormula = attribute.Value;
                    tempFormula = tempFormula.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, false, tempFormula))
                    {
                        isSuccess = false;
                    }
                    break;

                case "formula_revs":
                    string tempFormula_revs = attribute.Value;
                    tempFormula_revs = tempFormula_revs.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, true, tempFormula_revs))
                    {
                        isSuccess = false;
                    }
                    break;

                case "uiValPrecision":
                    try
                    {
                        configElement._uiValPrecision = UInt32.Parse(attribute.Value);
                    }
                    catch (Exception)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Invalid UIValPrecision: " + attribute.Value);
                    }
                    break;

                case "unit":
                    configElement._unitStr = attribute.Value;
                    break;

                case "group":
                    configElement._group = attribute.Value;
                    break;

                case "subGroup":
                case "subgroup":
                    configElement._subGroup = attribute.Value;
                    break;

                case "variableArraySize":
                    string tempVariableArraySize = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                    tempVariableArraySize = tempVariableArraySize.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, false, tempVariableArraySize))
                    {
                        isSuccess = false;
                    }
                    break;

                case "dependent":
                    configElement._dependentStr = attribute.Value.ToLower();
                    break;
                case "inBasicView":
                    string tempInBasicView = attribute.Value;
                    tempInBasicView = tempInBasicView.ToLower().Trim();
                    if (tempInBasicView.Equals("true"))
                    {
                        configElement.BasicView = true;
                    }
                    else
                    {
                        configElement.BasicView = false;
                    }
                    break;

                case "plottype":
                    configElement._rtmPlotType = attribute.Value;
                    break;

                case "channel":
                    // A channel of 0 or less is stored as null, meaning no channel, and is then
                    // not written back by GenerateXml.
                    configElement._channel = configElement._channel = (ConverterUtils.ConvertIDStrToUInt32(attribute.Value) > 0) ? ConverterUtils.ConvertIDStrToUInt32(attribute.Value) : null;
                    break;

                case "groupSet":
                    configElement._groupSet = (ConverterUtils.ConvertIDStrToUInt32(attribute.Value));
                    break;

                //Ignore the attribute as it complicates the QfileParser
                case "type":
                //Ignore the attribute as it complicates the QfileParser
                case "typeUnSigned":
                //Ignore the attribute as it complicates the QfileParser
                case "increment":
                //Ignore the attribute as it complicates the QfileParser
                case "defaultFile":
                    break;

                // An unknown attribute returns false, so the caller decides whether to reject the
                // element.
                default:
                    isSuccess = false;
                    break;
            }

            return isSuccess;
        }

        /// <summary>
        /// Fill some commn member variable from attriute
        /// </summary>
        protected static bool ParseCommonQWSPAttribute(XAttribute attribute, ref ConfigElement configElement)
        {
            bool isSuccess = true;
            switch (attribute.Name.LocalName)
            {
                case "name":
                    configElement._name = attribute.Value; break;

                case "displayName":
                    configElement._displayName = attribute.Value;
                    break;

                case "inBasicView":
                    string tempPolicy = attribute.Value;
                    tempPolicy = tempPolicy.ToLower();
                    if (tempPolicy.Equals("true"))
                    {
                        configElement._elementPolicy = ELEMENT_POLICY.BASIC;
                    }
                    break;

                case "readonly":
                    string tempReadOnly = attribute.Value;
                    tempReadOnly = tempReadOnly.ToLower();
                    if (tempReadOnly.Equals("true"))
                    {
                        configElement._isReadOnly = true;
                    }
                    break;

                case "hide":
                    string tempHide = attribute.Value;
                    tempHide = tempHide.ToLower();
                    if (tempHide.Equals("true"))
                    {
                        configElement._isHidden = true;
                    }
                    break;

                case "displayType":
                    string tempDisplayType = attribute.Value;
                    // An unrecognised name falls back to TEXTBOX without logging. The AVS parser
                    // logs an error instead.
                    configElement._displayType = ConvertStringToDisplayType(tempDisplayType);
                    break;

                case "dataFormat":
                    string tempQFormat = attribute.Value;
                    tempQFormat = tempQFormat.ToLower().Trim();
                    try
                    {
                        configElement._qFormatValue = tempQFormat.Substring(1);
                    }
                    catch
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Unknown data format: " + tempQFormat);
                    }
                    break;

                case "description":
                    configElement._description = attribute.Value;
                    break;

                case "showDB":
                    if ("true".Equals(attribute.Value.ToLower()))
                    {
                        configElement._showDB = true;
                    }
                    break;

                case "arrayDefault":
                    try
                    {
                        string strDefaultValue = AvsFileParser.ClearCommentsInDescription(attribute.Value);
                        byte[] defaultValue = ConverterUtils.ConvertHexStringToBytes(strDefaultValue);
                        configElement._defaultValue = new DefaultData(true, defaultValue);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Default value for following node is invalid:\r\n" + attribute.Name + " " + attribute.Value);
                    }

                    break;

                case "formula":
                    string tempFormula = attribute.Value;
                    tempFormula = tempFormula.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, false, tempFormula))
                    {
                        isSuccess = false;
                    }
                    break;

                case "formula_revs":
                    string tempFormula_revs = attribute.Value;
                    tempFormula_revs = tempFormula_revs.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, true, tempFormula_revs))
                    {
                        isSuccess = false;
                    }
                    break;

                case "uiValPrecision":
                    try
                    {
                        configElement._uiValPrecision = UInt32.Parse(attribute.Value);
                    }
                    catch (Exception)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib", "Invalid UIValPrecision: " + attribute.Value);
                    }
                    break;

                case "unit":
                    configElement._unitStr = attribute.Value;
                    break;

                case "group":
                    configElement._group = attribute.Value;
                    break;

                case "subGroup":
                case "subgroup":
                    configElement._subGroup = attribute.Value;
                    break;

                case "variableArraySize":
                    string tempVariableArraySize = attribute.Value.ToLower().Trim();
                    if (!ParseFormulaAttribute(ref configElement, false, tempVariableArraySize))
                    {
                        isSuccess = false;
                    }
                    break;

                case "dependent":
                    configElement._dependentStr = attribute.Value.ToLower();
                    break;

                case "plottype":
                    configElement.RTMPlotType = attribute.Value;
                    break;

                case "channel":
                    configElement.Channel = (ConverterUtils.ConvertIDStrToUInt32(attribute.Value) > 0) ? ConverterUtils.ConvertIDStrToUInt32(attribute.Value) : null;
                    break;

                case "groupSet":
                    configElement._groupSet = (ConverterUtils.ConvertIDStrToUInt32(attribute.Value));
                    break;

                default:
                    isSuccess = false;
                    break;
            }

            return isSuccess;
        }

        protected static void ParseCommonChildNodes(ref XElement configElementNode, ref ConfigElement configElement)
        {
            // The children are copied into a list first because removing nodes while enumerating
            // Elements() would skip some of them.
            List<XElement> childElements = new List<XElement>(configElementNode.Elements());
            foreach (XElement childElement in childElements)
            {
                if (childElement.Name == "GROUP" && childElement.Attribute("group") != null)
                {
                    configElement._group = childElement.Attribute("group").Value;
                    childElement.Remove();
                }
                else if (childElement.Name == "SUBGROUP" && childElement.Attribute("subgroup") != null)
                {
                    configElement._subGroup = childElement.Attribute("subgroup").Value;
                    childElement.Remove();
                }
                else if (childElement.Name == "RTMPLOTTYPES" && childElement.Attribute("plottype") != null)
                {
                    configElement._rtmPlotType = childElement.Attribute("plottype").Value;
                    childElement.Remove();
                }
                else if (childElement.Name == "CHANNEL" && childElement.Attribute("channel") != null)
                {
                    uint? channel = ConverterUtils.ConvertStringToUI32(childElement.Attribute("channel").Value);
                    configElement._channel = ((channel > 0) ? channel : null);
                    childElement.Remove();
                }
                else if (childElement.Name == "GROUPINDEX")
                {
                    // Duplicate GROUPINDEX nodes, checked with XNode.DeepEquals, are added only
                    // once.
                    if (configElement._groupIndexElementsList.FirstOrDefault(item => XNode.DeepEquals(item, childElement)) == null)
                    {
                        configElement._groupIndexElementsList.Add(childElement);
                        var groupIndexInfo = GroupIndexInfo.GetGroupIndexInfoInstance(childElement);
                        if (groupIndexInfo != null)
                        {
                            configElement._groupIndexInfoList.Add(groupIndexInfo);
                        }
                    }
                    // Handled child nodes are removed from the source XML, so the remaining
                    // children are what is left for the caller.
                    childElement.Remove();
                }
            }
        }

        protected static DISPLAY_TYPE ConvertStringToDisplayType(string str)
        {
            var kvp = DisplayTypeToAttributeValueMap.FirstOrDefault(item => item.Value.ToString().ToLower().Equals(str.ToLower()));
            // FirstOrDefault gives a default pair, TEXTBOX with null, when nothing matches, so an
            // unknown name maps to TEXTBOX.
            if (kvp.Equals(default(KeyValuePair<DISPLAY_TYPE, string>)))
            {
                return DISPLAY_TYPE.TEXTBOX;
            }
            return kvp.Key;
        }
        #endregion Public static methods

        #region Internal Helper functions

        /// <summary>
        /// Copies common members from parameter to new parameter
        /// </summary>
        internal void CopyCommonAttributes(ConfigElement newConfigElement)
        {
            newConfigElement._qFormatValue = _qFormatValue;
            newConfigElement._elementType = _elementType;

            if (_children != null)
            {
                List<XElement> temp = new List<XElement>();
                foreach (XElement childXmlNode in this._children)
                {
                    temp.Add(XElement.Parse(childXmlNode.ToString()));
                }
                newConfigElement._children = temp;
            }
            else
            {
                newConfigElement._children = null;
            }

            if (_groupIndexElementsList != null)
            {
                List<XElement> temp = new List<XElement>();
                foreach (XElement xNode in this._groupIndexElementsList)
                {
                    temp.Add(XElement.Parse(xNode.ToString()));
                }
                newConfigElement._groupIndexElementsList = temp;
            }
            else
            {
                newConfigElement._groupIndexElementsList = null;
            }

            if (this._groupIndexInfoList != null)
            {
                newConfigElement._groupIndexInfoList = new List<GroupIndexInfo>();
                foreach (GroupIndexInfo groupIndexInfo in this._groupIndexInfoList)
                {
                    newConfigElement._groupIndexInfoList.Add(groupIndexInfo.Clone());
                }
            }
            else
            {
                newConfigElement._groupIndexInfoList = null;
            }

            newConfigElement._displayType = _displayType;
            newConfigElement._elementPolicy = _elementPolicy;
            newConfigElement._name = _name;
            newConfigElement._displayName = _displayName;
            newConfigElement._description = _description;
            newConfigElement._isHidden = _isHidden;
            newConfigElement._isReadOnly = _isReadOnly;
            newConfigElement._formulaStr = _formulaStr;
            newConfigElement._formulaRevsStr = _formulaRevsStr;
            newConfigElement._unitStr = _unitStr;
            newConfigElement._group = _group;
            newConfigElement._subGroup = _subGroup;
            newConfigElement._rtmPlotType = _rtmPlotType;
            newConfigElement._channel = _channel;
            newConfigElement._dependentStr = _dependentStr;
            newConfigElement._uiValPrecision = _uiValPrecision;
        }

        /// <summary>
        /// Add Linked To Element with this element, linked To Element will be updated if this element is changed.
        /// </summary>
        public void AddLinkedToElementForDynamicArr(IDynamicArray ele)
        {
            if (_linkedToElementsForDynamicArr == null)
            {
                _linkedToElementsForDynamicArr = new List<IDynamicArray>();
            }
            _linkedToElementsForDynamicArr.Add(ele);
        }

        public void AddLinkedToElementForFormulaOrDependent(IConfigElement ele)
        {
            if (_linkedToElementsForFormulaOrDependent == null)
            {
                _linkedToElementsForFormulaOrDependent = new List<IConfigElement>();
            }

            _linkedToElementsForFormulaOrDependent.Add(ele);
        }

        /// <summary>
        /// Set Default Value in the given dependency with the given value
        /// </summary>
        /// <param name="deftDependency">Default Dependency</param>
        /// <param name="payload">Values to store</param>
        /// <returns></returns>
        public virtual bool SetDefaultValue(DefaultDataDependencies deftDependency, byte[] payload)
        {
            // Any exception from the default data store is reported as false. A null _defaultValue
            // also ends up here.
            try
            {
                _defaultValue.SetDefaultData(deftDependency, false, payload);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Generate payload from the default data as per the required dependency
        /// </summary>
        /// <param name="deftDependency">Dependencies (In many cases only one dependency is of use like ICB-none, CPE-station)</param>
        /// <param name="payload">Payload will be out in this byte array</param>
        public virtual bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            bool tstatus = _defaultValue.GetDefaultDataBytes(deftDependency, out payload);
            return tstatus;
        }

        /// <summary>
        /// Set Linked Element Name and Time in dictionary
        /// </summary>
        protected void AddLinkedToElementNames(string name, string times)
        {
            if (_linkedToElementsNameTime == null)
            {
                _linkedToElementsNameTime = new Dictionary<string, string>();
            }
            // When a name appears twice, the first times value is kept.
            if (!_linkedToElementsNameTime.ContainsKey(name))
            {
                _linkedToElementsNameTime.Add(name, times);
            }
        }

        /// <summary>
        /// Return DefaultData as XMLString representing there different Dependency
        /// </summary>
        public string GetDependencyXmlStr()
        {
            return _defaultValue.DependencyXmlStr;
        }

        #endregion Internal Helper functions

        #region IConfigElement Implementation Methods (SET GET operations : Abstract methods)

        public static Dictionary<DISPLAY_TYPE, string> DisplayTypeToAttributeValueMap = new Dictionary<DISPLAY_TYPE, string>()
        {
            {DISPLAY_TYPE.BITFIELD, "bitfield"},
            {DISPLAY_TYPE.QFORMATTED_VALUE, "qformatted"},
            {DISPLAY_TYPE.CHECKBOX, "checkbox"},
            {DISPLAY_TYPE.DB_TEXTBOX, "dbtextbox"},
            {DISPLAY_TYPE.DROPDOWN, "dropdown"},
            {DISPLAY_TYPE.DUMP, "dump"},
            {DISPLAY_TYPE.FILE, "file"},
            {DISPLAY_TYPE.SLIDER, "slider"},
            {DISPLAY_TYPE.TEXTBOX, "textbox"},
            {DISPLAY_TYPE.FORMULA, "formula"}
        };

        /// <summary>
        /// QFormat of element, this is null if IsQFormatValueApplicable is false, This will be QFormatted values when ValueType is QFORMATEED_VALUE,
        /// This will be dependency Values when we ValueType is DEPENDENCY_SELECTION_BOX, This can also be FILE_NAME when ValueType is FILE etc.
        /// You need to find the actual Mode element using this string value.
        /// </summary>
        public string QFormatValue
        {
            get
            {
                return _qFormatValue;
            }
            set
            {
                _qFormatValue = value;
            }
        }

        /// <summary>
        /// return ELEMENT_TYPE defined in feed, Can be used to generate required ConfigurableElements for data calculations.
        /// </summary>
        public ELEMENT_TYPE ElementType
        {
            get
            {
                return _elementType;
            }
        }

        /// <summary>
        /// This is external element holding XML nodes/XObject which would be used while generation of PayLoads, This structure will be different for
        /// different format types, for example, ELEMENT_TYPE.MODE will return nested structure and ELEMENT_TYPE.DEPENDENCY_SELECTION_BOX may return all
        /// possible drop downs values.
        /// </summary>
        public IList<XElement> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Variable to contain Display Type of the ConfigurableElement as available in GUI.
        /// </summary>
        public DISPLAY_TYPE DisplayType
        {
            get
            {
                return _displayType;
            }
        }

        /// <summary>
        /// This is to determine the parameter policy .this is used to determine if a particular element of a 
        /// module should be QBasic element or QAdvanced element.
        /// </summary>
        public ELEMENT_POLICY Policy
        {
            get
            {
                return _elementPolicy;
            }
            set
            {
                _elementPolicy = value;
            }
        }

        /// <summary>
        /// Name of the IConfigurableElement, must be unique in particular module. If want to have structUnit specific value then use UIName as
        /// generic name and Name with the Struct Unit related value
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                _name = value;
            }
        }

        /// <summary>
        /// DisplayName of the IConfigurableElement, could be generic or specific to particular structUnit. Generally This would be True UI name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            internal set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Description of what this ConfigElement is.
        /// </summary>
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

        /// <summary>
        /// By Default false, If Parameter Feed file is changed in this case true. This is to decide if need to display this ConfigElement or not
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
            }
        }

        /// <summary>
        /// By Default it is false, If Parameter Feed file requirs then true.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
            }
        }

        public IList<XElement> GroupIndexElementsList
        {
            get
            {
                return _groupIndexElementsList;
            }
        }

        public List<IDynamicArray> LinkedToElementsDynamicArr
        {
            get
            {
                return _linkedToElementsForDynamicArr;
            }
        }

        public List<IConfigElement> LinkedToElementsForFormulaOrDependent
        {
            get
            {
                return _linkedToElementsForFormulaOrDependent;
            }
        }

        public Dictionary<string, string> LinkedToElementsNameTime
        {
            get
            {
                return _linkedToElementsNameTime;
            }
        }

        public DefaultData DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }

        public bool ShowDB
        {
            get { return _showDB; }
        }

        public string FormulaStr
        {
            get
            {
                return _formulaStr;
            }
            set
            {
                _formulaStr = value;
            }
        }


        public string FormulaRevsStr
        {
            get
            {
                return _formulaRevsStr;
            }
            set
            {
                _formulaRevsStr = value;
            }
        }

        public uint UIValPrecision
        {
            get
            {
                return _uiValPrecision;
            }
            set
            {
                _uiValPrecision = value;
            }
        }
        public string UnitStr
        {
            get
            {
                return _unitStr;
            }
            set
            {
                _unitStr = value;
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

        public uint RTMLogCode
        {
            get
            {
                return _rtmLogCode;
            }
            set
            {
                _rtmLogCode = value;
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

        public bool BasicView
        {
            get
            {
                return _inBasicView;
            }
            set
            {
                _inBasicView = value;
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
        public string DependentStr
        {
            get
            {
                return _dependentStr;
            }
            set
            {
                _dependentStr = value;
            }
        }

        public IList<IConfigElement> LinkedByElementsForFormulaOrDependent
        {
            get
            {
                return _linkedByElementsForFormula;
            }
        }

        /// <summary>
        /// returns all valid ValueTypes possible for this ConfigElement type. For Example, ElementType.FLOAT will have
        /// [ValueType.FLOAT, ValueType.QFORMATTED_VALUE]. This property can be used to filter the values
        /// which can change this value specific to this ConfigElement.
        /// </summary>
        public abstract IList<DISPLAY_TYPE> ValidDisplayTypes { get; }

        /// <summary>
        /// Returns the min value of the current item (in string format). Return null if not supported by derived types..
        /// </summary>
        public abstract string GetMinValue();

        /// <summary>
        /// Returns the max value of the current item (in string format).
        /// </summary>
        public abstract string GetMaxValue();

        /// <summary>
        /// Set the MinValue from the string passed.
        /// </summary>
        /// <param name="minValueStr"></param>
        /// <returns></returns>
        public abstract bool SetMinValue(string minValueStr);

        /// <summary>
        /// Set the MaxValue from the string passed.
        /// </summary>
        /// <param name="maxValueStr"></param>
        /// <returns></returns>
        public abstract bool SetMaxValue(string maxValueStr);

        /// <summary>
        /// Set the MinMaxValue from the string passed.
        /// </summary>
        /// <param name="minValueStr"></param>
        /// <param name="maxValueStr"></param>
        /// <returns></returns>
        public abstract bool SetMinMaxValue(string minValueStr, string maxValueStr);

        /// <summary>
        /// Returns the string value of the current item.
        /// </summary>
        public abstract string GetValue();

        /// <summary>
        /// Returns the Qformatted value of the current item (in double format).
        /// </summary>
        /// <param name="value">Qformatted value of the current item (in double format)</param>
        public abstract bool GetQFormattedValue(out double value);

        /// <summary>
        /// returns floating point value (qFormatted) from the given Qformatted value
        /// </summary>
        /// <param name="input">Qformatted value of the item</param>
        /// <param name="value">out floating point value for the Qformat </param>
        public abstract bool GetFloatingPointValueForQFormatted(double input, out double value);

        /// <summary>
        /// This function returns the value in string representation for current valueType. Used to get the default value.
        /// !!! NOTE: Default value supported only if ValueType is FLOAT or INTEGET.
        /// </summary>
        /// <param name="dependency"> Default dependency values to be used to pick the proper default data, could be null.</param>
        public abstract string GetDefaultValueStr(DefaultDataDependencies dependency);

        /// <summary>
        /// This function converts and sets the string value to double using appropriate conversion algo.
        /// NOTE: Use case: CommandLine inputs needing string value into double for Ele's
        ///              Like made into ConvVal format & UVal(Multiplied by ConvFac)
        /// </summary>
        /// <param name="valueStr">stringValue</param>
        /// <param name="doubleValue">double</param>
        /// <returns>flag status</returns>
        public abstract bool GetValueInDoubleFormat(string valueStr, out double doubleValue);

        /// <summary>
        /// This function returns the value of element in Db format for expCheck
        /// </summary>
        public abstract double GetDbValue();

        /// <summary>
        /// This function sets the value in string representation for current ValueType.
        /// 1.  (NOTE) For Q Formatted values this function sets the value after converting it to
        ///     floating point value.
        /// 2.  For FormulaRevs Sets the formula reversed Value
        /// </summary>
        /// <param name="valueStr">Input string value needed to be set</param>
        public abstract bool SetValue(string valueStr);

        /// <summary>
        /// This function sets the the double value of the element
        /// 1.  Sets the UVal of the element
        /// 2.  CalC the Converted Value
        /// 3.  Calc the Q Format Value
        /// 4.  This function also calls the UpdateLinkedByFormula function
        /// </summary>
        /// <param name="doubleValue">Value in Double to be set</param>
        public abstract bool SetValue(double doubleValue);

        /// <summary>
        /// This function sets the the UVal and the DB Value of the element
        /// This function also calls the UpdateLinkedByFormula function
        /// </summary>
        /// <param name="doubleValue">Value in Double to be set</param>
        public abstract bool SetValueOnly(double doubleValue);

        /// <summary>
        /// This function sets the value for the element in DBVal. This function is used to set teh values in comission loss
        /// </summary>
        public abstract bool SetDbValue(string doubleValueStr);

        /// <summary>
        /// Utility function to comapre the given value is same as curretn value
        /// </summary>
        /// <param name="otherValueStr">Value checked with</param>
        public abstract bool IsCurrentValueEqualTo(string otherValueStr);

        /// <summary>
        /// Utility function to compare the strings
        /// </summary>
        /// <param name="string1">string constant {payload}</param>
        /// <param name="string2">string variables {map}</param>
        public abstract bool AreValuesEqual(string string1, string string2);

        /// <summary>
        /// This function returns the status of the paramter is equals to the other parameter.
        /// !!! NOTE: This function is only for internal use.
        /// </summary>
        /// <param name="other">IBaseElement interface</param>
        public abstract bool Equals(IBaseElement other);

        /// <summary>
        /// Function returns the status as to whether the Value is Valid for the ConfigElement.
        /// </summary>
        /// <returns>true if the value is valid</returns>
        /// <returns>flase if the value is invalid</returns>
        public abstract bool IsValidValue();

        /// <summary>
        /// Function returns the status as to whether the given value is Valid for the ConfigElement.
        /// </summary>
        /// <returns>true if the value is valid</returns>
        /// <returns>flase if the value is invalid</returns>
        public abstract bool IsValidValue(string valueStr);

        /// <summary>
        /// Function returns the status as to whether the given value is Valid for the ConfigElement.
        /// </summary>
        /// <returns>true if the value is valid</returns>
        /// <returns>flase if the value is invalid</returns>
        public abstract bool IsValidValue(string minValueStr, string maxValueStr, string valueStr);

        /// <summary>
        /// This function returns the byte array (which can be used to send part of payload) of the
        /// current Value of the ConfigElement. NOTE: Used  only internally.
        /// </summary>
        /// <param name="payload">True if payload generated else false</param>
        public abstract bool GeneratePayload(out byte[] payload);

        /// <summary>
        /// Clones the IBaseElement.
        /// </summary>
        /// <returns>Cloned IBaseElement Object</returns>
        public abstract IBaseElement Clone();

        #endregion IConfigElement Implementation Methods (SET GET operations : Virtual methods)

        #region Public Methods

        /// <summary>
        /// This function returns the converted Value of the ConfigElement as defined in the Formula String of the element.
        /// !!! NOTE: This is supported only internally.
        /// </summary>
        public virtual double GetForumlaConvertedValue()
        {
            double qFormValue = 0;
            this.GetQFormattedValue(out qFormValue);
            if (string.IsNullOrEmpty(_formulaStr))
            {
                return qFormValue;
            }

            try
            {
                string formulaStr = _formulaStr;

                //Set undependend elements value
                if (_linkedByElementsForFormula != null)
                {
                    //Set all undependent element values to formulaStr
                    foreach (var item in _linkedByElementsForFormula)
                    {
                        double val = 0;
                        item.GetValueInDoubleFormat(item.GetValue(), out val);
                        // Each linked element placeholder "[name]" is replaced by that element's
                        // value. The lowercase name matches because formulas are lowercased when
                        // parsed. The name is put into the regex without escaping.
                        formulaStr = Regex.Replace(formulaStr, "\\[" + item.Name.ToLower() + "\\]", val.ToString());
                    }
                }

                //Set current element value to formulaStr
                string qFormValueStr = ConverterUtils.ConvertDoubleToString(qFormValue);

                //Replace formulraPost
                formulaStr = Regex.Replace(formulaStr, "x|X", qFormValueStr);

                //Calculate the formula
                double doubleValue = qFormValue;
                bool tstatus = Utilities.CalculateDataForFormula(formulaStr, out doubleValue);
                if (tstatus)
                {
                    return doubleValue;
                }
                else
                {
                    // If the formula cannot be evaluated, the unconverted Q-formatted value is
                    // returned instead of failing.
                    return qFormValue;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = "Failed to calculate value for: " + this.GetValue().ToString()
                                  + " with formula: " + _formulaStr
                                  + Environment.NewLine + ex.Message
                                  + Environment.NewLine + ex.StackTrace;

                Logger.Instance.Log(LogMsgTypes.Error, "ParameterDefinition", errorMsg);

                return qFormValue;
            }
        }

        /// <summary>
        /// This function returns the converted Value (UVal) of the ConfigElement based on the 'Dependent' property of the Element.
        /// !!! NOTE: This is supported only internally.
        /// </summary>
        public virtual bool GetValueBasedOnDependent(out double doubleValue)
        {
            doubleValue = 0;
            if (string.IsNullOrEmpty(_dependentStr))
            {
                return false;
            }

            try
            {
                //Set current element value to formulaRevsStr                 
                string formulaRevsStr = _dependentStr;

                //Set undependend elements value
                if (_linkedByElementsForFormula != null)
                {
                    //Set all undependent element values to formulaStr
                    foreach (var item in _linkedByElementsForFormula)
                    {
                        double val = 0;
                        // Dependent expressions use the linked elements' Q-formatted values. The
                        // forward formula uses their double values instead.
                        item.GetQFormattedValue(out val);
                        formulaRevsStr = Regex.Replace(formulaRevsStr, "\\[" + item.Name.ToLower() + "\\]", val.ToString());
                    }
                }

                //Calculate the formula
                double dWPValue = 0;
                bool tstatus = Utilities.CalculateDataForFormula(formulaRevsStr, out dWPValue);
                if (tstatus)
                {
                    double dependentValue = 0;
                    // The result of the expression is treated as Q-formatted and converted back to
                    // a floating point value before it is returned.
                    GetFloatingPointValueForQFormatted(dWPValue, out dependentValue);
                    doubleValue = dependentValue;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = "Failed to calculate value for: " + this.GetValue().ToString()
                                  + " with formula: " + _formulaStr
                                  + Environment.NewLine + ex.Message
                                  + Environment.NewLine + ex.StackTrace;

                Logger.Instance.Log(LogMsgTypes.Error, "ParameterDefinition", errorMsg);
                return false;
            }
        }

        /// <summary>
        /// This sets the value from the given converted string based on the formula definition for the element.
        /// </summary>
        public bool SetFormulaConvertedValue(string convertedValuestr)
        {
            double convertedValue = 0;
            // The parse status is ignored, so input that cannot be parsed goes on with whatever
            // GetValueInDoubleFormat wrote to the output.
            GetValueInDoubleFormat(convertedValuestr, out convertedValue);

            //if revesed fomula is not defined, set Uval -
            if (string.IsNullOrEmpty(_formulaRevsStr))
            {
                return SetValue(convertedValue);
            }

            try
            {
                // Reached only when ParseFormulaAttribute matched a "20*log10(x*(2^[...]))"
                // formula and stored this marker in place of a real reverse formula. The inverse
                // splits the dB value into a linked coarse exponent plus a fine factor on this
                // element.
                if (_formulaRevsStr == "SpecialFormula1")
                {
                    //SpecialFormula1: 20*log(X*(2^[TP_QSIF_TAC_FIN_COARSE_REG_VAL]))
                    //Set other element values
                    if (_linkedByElementsForFormula != null)
                    {
                        double TP_QSIF_TAC_FIN_COARSE_REG_VAL = 0;
                        double base_3v8 = 0;
                        foreach (var item in _linkedByElementsForFormula)
                        {
                            // base_3v8 is the linear value for the dB input, 10^(dB/20). For
                            // example, 6.0206 dB gives about 2.0.
                            base_3v8 = Math.Pow(10, convertedValue / 20.0);
                            double base1 = 1 / Math.Log(2);
                            // The coarse exponent is floor(log2(linear)) + 1, written as
                            // -(floor(-ln(v)/ln 2) - 1). For v = 2.0 this is -(floor(-1) - 1) = 2.
                            TP_QSIF_TAC_FIN_COARSE_REG_VAL = -(Math.Floor(-Math.Log(base_3v8) * base1) - 1.0); ;
                            // The coarse value is written to the linked element with SetValueOnly
                            // and then pushed onward. If there are several linked elements, each
                            // gets the same exponent, and the last one computed is used below.
                            item.SetValueOnly(TP_QSIF_TAC_FIN_COARSE_REG_VAL);
                            item.UpdateLinkedByEleFormulaRev();
                         }

                        // Si2 SyntheTicGain register = FineGain * 2^(CoarseGain)
                        double res = base_3v8 / Math.Pow(2.0, (TP_QSIF_TAC_FIN_COARSE_REG_VAL));
                        double floatValue = 0;
                        GetFloatingPointValueForQFormatted(res, out floatValue);
                        return SetValue(floatValue);
                    }
                    else
                    {
                        // With no linked elements the coarse exponent cannot be stored, so the
                        // converted value is set as it is.
                        return SetValue(convertedValue);
                    }
                }
                else
                {
                    //Set current element value to formulaRevsStr                 
                    string formulaRevsStr = Regex.Replace(_formulaRevsStr, "x|X", convertedValue.ToString());

                    //Calculate the formula
                    double doubleValue = convertedValue;
                    bool tstatus = Utilities.CalculateDataForFormula(formulaRevsStr, out doubleValue);
                    if (tstatus)
                    {
                        double floatValue = 0;
                        // The reverse formula gives a Q-formatted number, which must be turned
                        // into a floating point value before SetValue.
                        GetFloatingPointValueForQFormatted(doubleValue, out floatValue);
                        return SetValue(floatValue);
                    }
                    else
                    {
                        // If the reverse formula cannot be evaluated, the displayed value is
                        // stored as it is.
                        return SetValue(convertedValue);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = "Failed to calculate value for: " + convertedValuestr
                                  + " with reversed formula: " + _formulaStr
                                  + Environment.NewLine + ex.Message
                                  + Environment.NewLine + ex.StackTrace;

                Logger.Instance.Log(LogMsgTypes.Error, "ParameterDefinition", errorMsg);

                //If error set converted value
                return SetValue(convertedValue);
            }
        }

        /// <summary>
        /// This function returns the unit as defined in the feed file
        /// </summary>
        public string GetUnitString()
        {
            return _unitStr;
        }

        /// <summary>
        /// Sets the qFormatted value in string
        /// </summary>
        /// <param name="qFormattedValuestr">value to be set</param>
        public bool SetQFormattedValue(string qFormattedValuestr)
        {
            double qFormattedValue = 0;
            // The parse status is ignored, the same as in SetFormulaConvertedValue.
            GetValueInDoubleFormat(qFormattedValuestr, out qFormattedValue);

            try
            {
                double floatValue = 0;
                GetFloatingPointValueForQFormatted(qFormattedValue, out floatValue);
                return SetValue(floatValue);
            }
            catch (Exception ex)
            {
                string errorMsg = "Failed to calculate value for QFarmatted value: " + qFormattedValuestr
                                  + Environment.NewLine + ex.Message
                                  + Environment.NewLine + ex.StackTrace;

                Logger.Instance.Log(LogMsgTypes.Error, "ParameterDefinition", errorMsg);

                //If error set qformatted value
                return SetValue(qFormattedValue);
            }
        }
        #endregion Public Methods

        #region Events/Methods for Dependent Calculations

        /// <summary>
        /// Delegate for 
        /// 1. OnLinkedByElementChanged : Need to be called when element is changed
        /// 2. OnLinkedToElementChanged : Need to be called when element is changed
        /// </summary>
        public event OnLinkedByElementChangedDelegate OnLinkedByElementChanged;
        public event OnLinkedToElementChangedDelegate OnLinkedToElementChanged;

        /// <summary>
        /// If element is linked with formula or dependent, and changed then this function 
        /// need to be called to update the linked with elements
        /// </summary>
        public bool UpdateLinkedEleFormulaValue()
        {
            // A subscribed handler takes over the update completely. The dependent expression is
            // evaluated here only when no handler is attached.
            if (OnLinkedByElementChanged != null)
            {
                OnLinkedByElementChanged();
            }
            else
            {
                if (!string.IsNullOrEmpty(_dependentStr))
                {
                    double doubleValue = 0;
                 
                    if (GetValueBasedOnDependent(out doubleValue))
                    {
                         // The return value of SetValue is ignored, so this method always reports
                         // true.
                         SetValue(doubleValue);
                    }
                   
                }

            }
            return true;
        }

        /// <summary>
        /// If element is linked with formula or dependent, and changed then this function 
        /// need to be called to update the linked with elements
        /// </summary>
        public bool UpdateLinkedByEleFormulaRev()
        {
            if (OnLinkedToElementChanged != null)
            {
                OnLinkedToElementChanged();
            }
            return true;
        }

        public void AddLinkedByElementForFormulaOrDependent(IConfigElement ele)
        {
            _linkedByElementsForFormula.Add(ele);
        }
        #endregion Events/Methods for Dependent Calculations

        #region Private Methods

        private static bool ParseFormulaAttribute(ref ConfigElement configElement, bool isReversedFormula, string originalFormulaStr)
        {
            string formulaStr = "X";
            string tempFormulaStr = Regex.Replace(originalFormulaStr, " ", "");
            // "formula where a=..,b=.." splits into the formula and its variable definitions.
            // Spaces were removed first, so "a = 2" becomes "a=2".
            string[] subStrs = Regex.Split(tempFormulaStr, "where", RegexOptions.IgnoreCase);

            //If there is no "where" word in formula, no variables in formula we can use normal ones.
            if (subStrs.Length == 1)
            {
                formulaStr = subStrs[0];

                //This always used for display purpose.
                Match matchDb = Regex.Match(formulaStr.ToLower(), @"20\*log10\(x\*\(2\^\[.*\]\)\)");
                if (matchDb.Success)
                {
                    string str = "SpecialFormula1";
                    configElement._formulaRevsStr = str;
                }
            }

            else if (subStrs.Length == 2)
            {
                string formula = subStrs[0];

                string varDef = subStrs[1];
                //Now we need to replace the variables with actual data
                bool isSpecial = false;
                string formulaRevs = "";
                if (!isReversedFormula)
                {
                    string tempformLower = formula.ToLower();
                    // Known forward formulas get a matching reverse formula, with the same
                    // variables substituted into it. This is done only when parsing a forward
                    // formula, and anything not listed here gets no reverse formula.
                    switch (tempformLower)
                    {
                        case "a*(x+b)": formulaRevs = "X/a-b";
                            isSpecial = true;
                            break;

                        case "b+x/a": formulaRevs = "a*(X-b)";
                            isSpecial = true;
                            break;

                        case "a/(x+b)": formulaRevs = "a/X-b";
                            isSpecial = true;
                            break;

                        case "a*log2(x)": formulaRevs = "2^(X/a)";
                            isSpecial = true;
                            break;

                        case "b-e^(a/x)": formulaRevs = "a/(LOGe(b-X))";
                            isSpecial = true;
                            break;

                        case "a*(x-b)": formulaRevs = "b+X/a";
                            isSpecial = true;
                            break;

                        case "a/loge(b-x)": formulaRevs = "b-e^(a/X)";
                            isSpecial = true;
                            break;

                        case "a*log(x+b)": formulaRevs = "10^(X/a)-b";
                            isSpecial = true;
                            break;

                        case "10^(x/a)-b": formulaRevs = "a*log(X+b)";
                            isSpecial = true;
                            break;

                        default: break;
                    }
                }

                formulaStr = formula;

                string[] varDefs = Regex.Split(varDef, ",", RegexOptions.IgnoreCase);
                foreach (var var in varDefs)
                {
                    string[] actVar = Regex.Split(var, "=", RegexOptions.IgnoreCase);
                    if (actVar.Length == 2)
                    {
                        string varName = actVar[0];
                        string varValue = actVar[1];

                        // The variable name is used as a regex pattern and replaces every match in
                        // the string, not only whole identifiers. For example, a variable "a"
                        // would also change an "a" inside "log".
                        formulaStr = Regex.Replace(formulaStr, varName, varValue);
                        if (isSpecial)
                        {
                            formulaRevs = Regex.Replace(formulaRevs, varName, varValue);
                        }

                    }
                    else
                    {
                        // A definition without exactly one "=" rejects the whole formula. No
                        // formula field is changed in that case, but ParseCommonAvsAttribute and
                        // ParseCommonQWSPAttribute report failure.
                        Logger.Instance.Log(LogMsgTypes.Warning, "ParameterDefinition", "Invalid variable in formula: " + originalFormulaStr
                                            + Environment.NewLine + var + " is invalid!");
                        return false;
                    }
                }

                if (isSpecial)
                {
                    configElement._formulaRevsStr = formulaRevs;
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Warning, "ParameterDefinition", "Invalid formula string: " + originalFormulaStr);
                return false;
            }

            // For a reverse formula this overwrites any reverse formula derived from the forward
            // one. That means the outcome depends on the order of the formula and formula_revs
            // attributes.
            if (isReversedFormula)
            {
                configElement._formulaRevsStr = formulaStr;
            }
            else
            {
                configElement._formulaStr = formulaStr;
            }

            return true;
        }

        #endregion Private Methods

        /// <summary>
        /// Parse the groupingInformationBasedOnIndex from the GroupIndexElements
        /// Parse from ParameterNode to StructArrayDynamic
        /// </summary>
        /// <param name="parentIndex"></param>
        /// <param name="groupSet"></param>
        /// <param name="configElementNameToIndexMap"></param>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex, uint? groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            // Only the group index entry whose Index equals parentIndex is used. With no match the
            // element keeps its current grouping.
            var groupIndexInfo = _groupIndexInfoList.FirstOrDefault(item => item.Index == parentIndex);
            if (groupIndexInfo != null)
            {
                int groupLocalIndex;
                if (groupSet.HasValue)
                {
                    // The group set selects the position in each list, 0 when absent. A list too
                    // short for that position leaves its field unchanged.
                    groupLocalIndex = (int)groupSet.Value;
                }
                else
                {
                    groupLocalIndex = 0;
                }

                if (groupIndexInfo.GroupsList.Count > groupLocalIndex)
                {
                    _group = groupIndexInfo.GroupsList[groupLocalIndex];
                }
                if (groupIndexInfo.SubGroupsList.Count > groupLocalIndex)
                {
                    _subGroup = groupIndexInfo.SubGroupsList[groupLocalIndex];
                }
                if (groupIndexInfo.RtmPlotTypesList.Count > groupLocalIndex)
                {
                    _rtmPlotType = groupIndexInfo.RtmPlotTypesList[groupLocalIndex];
                }
                if (groupIndexInfo.ChannelList.Count > groupLocalIndex)
                {
                    _channel = groupIndexInfo.ChannelList[groupLocalIndex];
                }
            }
        }

        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {
            if (_group != null)
            {
                // The group name match ignores case, and elements with no group are never added.
                if (_group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
                {
                    groupMatchingBaseElements.Add(this);
                }
            }
        }
    }
}

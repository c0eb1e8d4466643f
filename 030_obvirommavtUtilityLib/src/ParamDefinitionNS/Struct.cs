/*
 * Represents one named instance of a struct type as an ordered list of child elements. The two
 * static builders find the type's STRUCT definition in a list of XML nodes, build each member
 * through BaseElementFactory, and then link dynamic-array lengths and formula dependents among the
 * finished children. Payloads are produced by concatenating the children's payloads in order.
 * Cloning rebuilds the child list and reconnects each dynamic array to the elements that control
 * its length. The compare and copy methods walk the two child lists side by side by index, and
 * GetStructureDefinition writes the type definition back out as XML, nested types first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// The constructor is private, so instances come only from the static XML builders or from
    /// Clone.
    /// </summary>
    public class Struct : IStruct
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            // The setter is internal; CopyFrom uses it to take over another struct's name.
            internal set { _name = value; }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Name of the STRUCT definition this instance was built from. It is the lookup key in
        /// structNodesList, the "type" attribute in GenerateXml and the "name" of the node in
        /// GetStructureDefinition.
        /// </summary>
        private string _structureType;
        public string StructureType
        {
            get { return _structureType; }
        }

        private List<IBaseElement> _childrenList;
        public List<IBaseElement> ChildrenList
        {
            get { return _childrenList; }
        }

        /// <summary>
        /// True when at least one direct child dynamic array has a length formula containing "::".
        /// Such an array's length element lies outside this struct. Clone copies this flag, and
        /// CompareTo checks it last.
        /// </summary>
        private bool _hasSubDynamicArrControlledByOutside;
        public bool HasSubDynamicArrControlledByOutside
        {
            get { return _hasSubDynamicArrControlledByOutside; }
        }

        //Struct can be assigned to specific group info
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public string SubGroup
        {
            get { return _subGroup; }
            set { _subGroup = value; }
        }

        public string RTMPlotType
        {
            get { return _rtmPlotType; }
            set { _rtmPlotType = value; }        
        }

        private Nullable<UInt32> _channel;
        public Nullable<UInt32> Channel
        {
            get { return _channel; }
            // value.Value throws InvalidOperationException when null is assigned, so this setter
            // can only store a number.
            set { _channel = value.Value; }
        }

        protected string _group = null;
        protected string _subGroup = null;
        protected string _rtmPlotType = null;
        private Nullable<UInt32> _groupSet = null;
        public Nullable<UInt32> GroupSet
        {
            get { return _groupSet; }
            // As with Channel, assigning null here throws instead of clearing the value.
            set { _groupSet = value.Value; }
        }

        public static Dictionary<Tuple<int, int>, Tuple<string, string, string>> grpSetList =
            new Dictionary<Tuple<int, int>, Tuple<string, string, string>>();
        public bool IsValidValue()
        {
            // Find returns the first child that reports an invalid value, so null means every
            // child is valid. A struct with no children counts as valid.
            return _childrenList.Find(item => !item.IsValidValue()) == null;
        }

        /// <summary>
        /// Children are serialized in list order. The first child that fails makes the whole call
        /// fail with a null payload.
        /// </summary>
        public bool GeneratePayload(out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            byte[] elementPayload;
            foreach (IBaseElement element in _childrenList)
            {
                if (!element.GeneratePayload(out elementPayload))
                {
                    payload = null;
                    return false;
                }
                payloadList.AddRange(elementPayload);
            }

            // The total length is rounded up to a multiple of 4 with zero bytes. For example, 10
            // bytes gives 10 % 4 = 2, so 2 bytes are added to reach 12. An exact multiple gets no
            // padding.
            if (payloadList.Count % 4 != 0)
            {
                int payloadBytesToAdd = 4 - payloadList.Count % 4;
                byte paddingByteValue = 0;
                for (int paddingByte = 0; paddingByte < payloadBytesToAdd; paddingByte++)
                    payloadList.Add(paddingByteValue);
            }
            payload = payloadList.ToArray();

            return true;
        }

        /// <summary>
        /// Unlike GeneratePayload, no 4-byte padding is added, so the result is exactly the
        /// concatenated default payloads of the children.
        /// </summary>
        public bool GenerateDefaultPayload(DefaultDataDependencies deftDependency, out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            byte[] elementPayload;
            foreach (IBaseElement element in _childrenList)
            {
                if (!element.GenerateDefaultPayload(deftDependency, out elementPayload))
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
        /// Writes only a reference to the struct: its name, optional description, optional groupSet
        /// and type. The members are not written here; they belong to the STRUCT node built by
        /// GetStructureDefinition. This method always returns true.
        /// </summary>
        public bool GenerateXml(out XElement node)
        {
            node = new XElement("CONFIG_ELEMENT");
            XAttribute nameAttribute = new XAttribute("name", _name);
            node.Add(nameAttribute);

            if (_description != null)
            {
                XAttribute descriptionAttribute = new XAttribute("description", _description);
                node.Add(descriptionAttribute);
            }

            if (_groupSet != null)
            {
                XAttribute groupSetAttribute = new XAttribute("groupSet", ConverterUtils.ConvertUInt32ToString(_groupSet.Value));
                node.Add(groupSetAttribute);
            }
            XAttribute typeAttribute = new XAttribute("type", _structureType);
            node.Add(typeAttribute);

            return true;
        }

        /// <summary>
        /// Only name, type and description are passed to the new struct, so Group, SubGroup,
        /// RTMPlotType, Channel and GroupSet are left null on the clone. Each child is cloned in
        /// order, and each dynamic array is then reconnected to the elements that drive its length.
        /// </summary>
        public IBaseElement Clone()
        {
            Struct clonedStructure = new Struct(_name, _structureType, _description);
            IBaseElement clonedChildElement;
            IDynamicArray currDynamicArr;
            foreach (IBaseElement childElement in _childrenList)
            {
                clonedChildElement = childElement.Clone();

                if (childElement is StructArrayDynamic || childElement is ConfigElementArrayDynamic)
                {
                    currDynamicArr = childElement as IDynamicArray;                    
                    // A "::" in the length formula means the length comes from an element outside
                    // this struct, so no peer clone can supply it.
                    if (currDynamicArr.ArrayLenFormulaStr.Contains("::"))
                    {

                        //If this is a sub struct/array that is present in a parent array, then
                        //we will directly pass the references of the linked elements and the
                        //outside will take care of the rest
                        foreach (IConfigElement linkedByElement in currDynamicArr.LinkedByElementsDynamicArrSize)
                        {
                            ((IDynamicArray)clonedChildElement).AddLinkedByElementDynamicArrSize((IConfigElement)linkedByElement.Clone());
                            // The original external element also registers the cloned array, so
                            // after this it drives both the original array and the clone.
                            linkedByElement.AddLinkedToElementForDynamicArr((IDynamicArray)clonedChildElement);
                        }
                    }
                    else
                    {
                        // The length comes from a sibling inside this struct, so the link is
                        // rebuilt to that sibling's clone.
                        foreach (IConfigElement linkedByElement in currDynamicArr.LinkedByElementsDynamicArrSize)
                        {
                            //Find the clone of the linked element among the already cloned peers and do the linking.
                            foreach (IBaseElement peerElement in clonedStructure._childrenList)
                            {
                                // Only clones already in the list are searched, so a controlling
                                // sibling must come before the array in _childrenList or no link
                                // is made. The cast requires every peer to implement
                                // IConfigurableElement.
                                if (((IConfigurableElement)peerElement).Name == linkedByElement.Name)
                                {
                                    ((IDynamicArray)clonedChildElement).AddLinkedByElementDynamicArrSize((IConfigElement)peerElement);
                                    ((IConfigElement)peerElement).AddLinkedToElementForDynamicArr((IDynamicArray)clonedChildElement);
                                    break;
                                }
                            }
                        }
                    }
                    ((IDynamicArray)clonedChildElement).ArrayLenFormulaStr = currDynamicArr.ArrayLenFormulaStr;
                }
                clonedStructure._childrenList.Add(clonedChildElement);
            }
            clonedStructure._hasSubDynamicArrControlledByOutside = _hasSubDynamicArrControlledByOutside;
            return clonedStructure;
        }

        /// <summary>
        /// Works like Clone() except for "::" arrays: these are linked by name to elements from the
        /// caller's linkedByElements list, so the caller must pass elements it has already cloned.
        /// A name with no match leaves that link out. Nested children are still cloned with the
        /// parameterless Clone, so only this struct's direct dynamic arrays use the list.
        /// </summary>
        public IBaseElement Clone(IList<IBaseElement> linkedByElements)
        {
            Struct clonedStructure = new Struct(_name, _structureType, _description);
            IBaseElement clonedChildElement;
            IDynamicArray currDynamicArr;
            foreach (IBaseElement childElement in _childrenList)
            {
                clonedChildElement = childElement.Clone();

                if (childElement is StructArrayDynamic || childElement is ConfigElementArrayDynamic)
                {
                    currDynamicArr = childElement as IDynamicArray;                    
                    if (currDynamicArr.ArrayLenFormulaStr.Contains("::"))
                    {                        
                        //Time to link-up the cloned elements as we're at the end of the tree
                        foreach (IConfigElement currOldLinkedByElement in currDynamicArr.LinkedByElementsDynamicArrSize)
                        {
                            foreach (IBaseElement newLinkedByElement in linkedByElements)
                            {
                                // Matching is by exact, case-sensitive name, and the first match
                                // wins.
                                if (((IConfigurableElement)newLinkedByElement).Name ==
                                    currOldLinkedByElement.Name)
                                {
                                    ((IDynamicArray)clonedChildElement).AddLinkedByElementDynamicArrSize((IConfigElement)newLinkedByElement);
                                    ((IConfigElement)newLinkedByElement).AddLinkedToElementForDynamicArr((IDynamicArray)clonedChildElement);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (IConfigElement linkedByElement in currDynamicArr.LinkedByElementsDynamicArrSize)
                        {
                            //Find the clone of the linked element among the already cloned peers and do the linking.
                            foreach (IBaseElement peerElement in clonedStructure._childrenList)
                            {
                                if (((IConfigurableElement)peerElement).Name == linkedByElement.Name)
                                {
                                    ((IDynamicArray)clonedChildElement).AddLinkedByElementDynamicArrSize((IConfigElement)peerElement);
                                    ((IConfigElement)peerElement).AddLinkedToElementForDynamicArr((IDynamicArray)clonedChildElement);
                                    break;
                                }
                            }
                        }
                    }
                    (clonedChildElement as IDynamicArray).ArrayLenFormulaStr = currDynamicArr.ArrayLenFormulaStr;
                }
                // The array clone is added only after its links are made, so it never counts as a
                // peer for itself.
                clonedStructure._childrenList.Add(clonedChildElement);
            }
            clonedStructure._hasSubDynamicArrControlledByOutside = _hasSubDynamicArrControlledByOutside;
            return clonedStructure;
        }

        /// <summary>
        /// Passes the same grouping arguments unchanged to every child; the struct's own group
        /// fields are not set here.
        /// </summary>
        public void ParseGroupingInfoFromGroupIndexInfo(int parentIndex, Nullable<UInt32> groupSet, Dictionary<string, int> configElementNameToIndexMap)
        {
            foreach (IBaseElement childElement in _childrenList)
            {
                childElement.ParseGroupingInfoFromGroupIndexInfo(parentIndex, groupSet, configElementNameToIndexMap);
            }
        }

        /// <summary>
        /// Depth-first search. When this struct's group matches groupName (ignoring case), the
        /// struct itself is added and its children are not searched, so matching members inside it
        /// are not reported separately. A null _group goes straight to the children.
        /// </summary>
        public void AddMatchingGroupElements(string groupName, ref List<IBaseElement> groupMatchingBaseElements)
        {
            if (_group != null && _group.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
            {
                groupMatchingBaseElements.Add(this);
                return;    
            }

            //Still not found?... Check the children
            foreach (IBaseElement childElement in _childrenList)
            {
                childElement.AddMatchingGroupElements(groupName, ref groupMatchingBaseElements);
            }
        }

        /// <summary>
        /// Starts with an empty child list and the outside-controlled flag false; the builders fill
        /// both in afterwards.
        /// </summary>
        private Struct(string name, string structureType, string description)
        {
            _name = name;
            _structureType = structureType;
            _description = description;

            _childrenList = new List<IBaseElement>();
        }

        public override string ToString()
        {
            // For example, an instance named Foo gives "Struct Foo".
            return this.GetType().Name + " " + _name;
        }

        /// <summary>
        /// Checks are made in a fixed order: interface type, name, description, structure type, the
        /// children by index, then the outside-controlled flag. The first difference found is
        /// returned. Children are indexed up to this struct's count, so the other struct must have
        /// at least that many; any extra children it has are not compared.
        /// </summary>
        public DIFF_CODE CompareTo(IBaseElement otherBase)
        {
            if (!(otherBase is IStruct))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IStruct otherQsetStruct = otherBase as IStruct;

            if (this.Name != otherQsetStruct.Name)
            {
                return DIFF_CODE.ELEMENT_NAME;
            }

            if (this.Description != otherQsetStruct.Description)
            {
                return DIFF_CODE.ELEMENT_DESCRIPTION;
            }

            if (this.StructureType != otherQsetStruct.StructureType)
            {
                return DIFF_CODE.ELEMENT_STRUCTURE_TYPE;
            }


            for (int elementChildDef = 0; elementChildDef < this.ChildrenList.Count; elementChildDef++)
            {
                IBaseElement child = this.ChildrenList[elementChildDef];
                IBaseElement otherChild = otherQsetStruct.ChildrenList[elementChildDef];
                DIFF_CODE compareResult = child.CompareTo(otherChild);
                if ((compareResult) != DIFF_CODE.SAME)
                {
                    return compareResult;
                }
            }

            if (this.HasSubDynamicArrControlledByOutside != otherQsetStruct.HasSubDynamicArrControlledByOutside)
            {
                return DIFF_CODE.ELEMENT_STRUCTURE_POLICY;
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Checks only that the other element is an IStruct and that paired children match by
        /// CompareElementType. Name, description, type and the flag are ignored, so two differently
        /// named instances of the same layout compare as SAME.
        /// </summary>
        public DIFF_CODE CompareElementType(IBaseElement otherBase)
        {
            if (!(otherBase is IStruct))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IStruct otherQsetStruct = otherBase as IStruct;

            for (int elementChildDef = 0; elementChildDef < this.ChildrenList.Count; elementChildDef++)
            {
                IBaseElement child = this.ChildrenList[elementChildDef];
                IBaseElement otherChild = otherQsetStruct.ChildrenList[elementChildDef];
                DIFF_CODE compareResult = child.CompareElementType(otherChild);
                if ((compareResult) != DIFF_CODE.SAME)
                {
                    return compareResult;
                }
            }
            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Copies the name and description, then asks each child to copy from the child at the same
        /// index in the other struct. StructureType and the outside-controlled flag are not copied.
        /// Child results are ignored and SAME is always returned once the type check passes. The
        /// other struct needs at least as many children as this one.
        /// </summary>
        public DIFF_CODE CopyFrom(IBaseElement otherBase)
        {
            if (!(otherBase is IStruct))
            {
                return DIFF_CODE.ELEMENT_INTERFACE_TYPE;
            }
            IStruct otherQsetStruct = otherBase as IStruct;

            if (this.Name != otherQsetStruct.Name)
            {
                this.Name = otherQsetStruct.Name;
            }

            if (this.Description != otherQsetStruct.Description)
            {
                this.Description = otherQsetStruct.Description;
            }

            for (int elementChildDef = 0; elementChildDef < this.ChildrenList.Count; elementChildDef++)
            {
                IBaseElement child = this.ChildrenList[elementChildDef];
                IBaseElement otherChild = otherQsetStruct.ChildrenList[elementChildDef];

                child.CopyFrom(otherChild);
            }

            return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Returns null without logging when the element has no name attribute. When a name is
        /// present, a type attribute is required.
        /// </summary>
        public static IStruct GetInstanceFromAvsXml(XElement element, List<XElement> structNodesList)
        {

            XAttribute nameAttribute = element.Attribute("name");
            if (nameAttribute != null)
            {
                string typeStr = element.Attribute("type").Value;
                string name = nameAttribute.Value;

                IStruct generatedStruct = GetInstanceFromAvsXml(name, typeStr, structNodesList);
                XAttribute descirptionAttribute = element.Attribute("description");
                // A description on the referencing element overrides the one taken from the STRUCT
                // definition.
                if (descirptionAttribute != null)
                {
                    generatedStruct.Description = descirptionAttribute.Value;
                }
                return generatedStruct;
            }
            return null;
        }

        /// <summary>
        /// Finds the definition whose "name" attribute equals typeStr; reading .Value requires
        /// every node in structNodesList to have a name attribute. Only CONFIG_ELEMENT children
        /// become members. If any member fails to build, the whole struct is dropped with null and
        /// nothing is logged here. A definition missing its description gives an empty string, not
        /// null.
        /// </summary>
        public static IStruct GetInstanceFromAvsXml(string name, string typeStr, List<XElement> structNodesList)
        {
            XElement structureDefinitionElement = structNodesList.Find(ele => ele.Attribute("name").Value == typeStr);
            IBaseElement generatedElement;
            if (structureDefinitionElement != null)
            {
                XAttribute descirptionAttribute = structureDefinitionElement.Attribute("description");
                string descirption = "";
                if (descirptionAttribute == null)
                    descirption = string.Empty;
                else
                    descirption = descirptionAttribute.Value;
                Struct generatedStruct = new Struct(name, typeStr, descirption);
                foreach (XElement currElement in structureDefinitionElement.Elements())
                {
                    if (currElement.Name == "CONFIG_ELEMENT")
                    {
                        //An array of elements
                        string groupName = "";
                        generatedElement = BaseElementFactory.GetElementAvsXml(currElement, structNodesList, out groupName);
                        if (generatedElement != null)
                        {
                            generatedStruct._childrenList.Add(generatedElement);
                            //Track dynamic arrays inside this struct
                            if (generatedElement is ConfigElementArrayDynamic || generatedElement is StructArrayDynamic)
                            {
                                IDynamicArray dynArr = generatedElement as IDynamicArray;
                                string arrayLenFomulaStr = dynArr.ArrayLenFormulaStr;

                                // One "::" array is enough to mark the whole struct as controlled
                                // from outside.
                                if (arrayLenFomulaStr.Contains("::"))
                                {
                                    generatedStruct._hasSubDynamicArrControlledByOutside = true;
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }

                // Both linking passes run once the full child list exists, so every sibling is
                // available to them. Dynamic-array links are made before formula and dependency
                // links.
                BaseElementFactory.LinkElementsForDynamicArrays(generatedStruct._childrenList);
                BaseElementFactory.LinkElementsForFomulaOrDependent(generatedStruct._childrenList);
                return generatedStruct;
            }
            // An unknown type is logged and null is returned; the caller gets no further detail.
            Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition", "Cannot find struct definition for '" + typeStr + "'.", new string[0]);
            return null;
        }

        /// <summary>
        /// Unlike the AVS builder, the name and type attributes are required here: a missing one
        /// throws rather than returning null. Every child of the definition except TOOL_POLICIES is
        /// treated as a member.
        /// </summary>
        public static IStruct GetInstanceFromQwspXml(XElement element, List<XElement> structNodesList)
        {

            XAttribute nameAttribute = element.Attribute("name");
            string typeStr = element.Attribute("type").Value;
            string name = nameAttribute.Value;

            XElement structureDefinitionElement = structNodesList.Find(ele => ele.Attribute("name").Value == typeStr);
            IBaseElement generatedElement;
            if (structureDefinitionElement != null)
            {
                XAttribute descirptionAttribute = structureDefinitionElement.Attribute("description");
                string descirption = "";
                if (descirptionAttribute == null)
                    descirption = string.Empty;
                else
                    descirption = descirptionAttribute.Value;
                Struct generatedStruct = new Struct(name, typeStr, descirption);
                foreach (XElement currElement in structureDefinitionElement.Elements())
                {
                    // TOOL_POLICIES holds no member data, so it is skipped. Every other child
                    // element must build successfully or the struct is dropped.
                    if (currElement.Name != "TOOL_POLICIES")
                    {
                        //An array of elements
                        generatedElement = BaseElementFactory.GetElementQwspXml(currElement, structNodesList);
                        if (generatedElement != null)
                        {
                            generatedStruct._childrenList.Add(generatedElement);
                            //Track dynamic arrays inside this struct
                            if (generatedElement is ConfigElementArrayDynamic || generatedElement is StructArrayDynamic)
                            {
                                IDynamicArray dynArr = generatedElement as IDynamicArray;
                                string arrayLenFomulaStr = dynArr.ArrayLenFormulaStr;

                                if (arrayLenFomulaStr.Contains("::"))
                                {
                                    generatedStruct._hasSubDynamicArrControlledByOutside = true;
                                }
                            }                            
                        }
                        else
                        {
                            return null;
                        }
                    }

                }
                
                // The instance's own description is applied after the members are built and
                // replaces the one from the definition.
                XAttribute mydescirptionAttribute = element.Attribute("description");
                if (mydescirptionAttribute != null)
                {
                    generatedStruct.Description = mydescirptionAttribute.Value;
                }

                BaseElementFactory.LinkElementsForDynamicArrays(generatedStruct._childrenList);
                BaseElementFactory.LinkElementsForFomulaOrDependent(generatedStruct._childrenList);
                return generatedStruct;
            }
            Logger.Instance.Log(LogMsgTypes.Error, "UtilityLib\\ParameterDefinition", "Cannot find struct definition for '" + typeStr + "'.", new string[0]);
            return null;
        }


        /// <summary>
        /// Builds this type's STRUCT node, with a reference entry from each child's GenerateXml.
        /// Definitions of nested structs and struct arrays are added to structElementList before
        /// this node, so each type's definition comes before the types that use it. Nothing is
        /// removed as a duplicate: a type used by two members produces two copies of its
        /// definition.
        /// </summary>
        public bool GetStructureDefinition(out IList<XElement> structElementList)
        {
            structElementList = new List<XElement>();
            XElement node = new XElement("STRUCT");

            XAttribute nameAttribute = new XAttribute("name", _structureType);
            node.Add(nameAttribute);

            if (_description != null)
            {
                XAttribute descriptionAttribute = new XAttribute("description", _description);
                node.Add(descriptionAttribute);
            }

            {
                foreach (IBaseElement child in ChildrenList)
                {
                    IStruct structElement = child as IStruct;
                    IStructArray structArrayElement = child as IStructArray;

                    if (structElement != null)
                    {
                        IList<XElement> nodeList = null;
                        // If a nested struct cannot produce its definition, its nodes are skipped
                        // silently and the member is still written.
                        if (structElement.GetStructureDefinition(out nodeList))
                        {
                            foreach (XElement e in nodeList)
                            {
                                structElementList.Add(e);
                            }
                        }
                    }

                    if (structArrayElement != null)
                    {

                        IList<XElement> nodeList = null;
                        if (structArrayElement.GetStructureDefinition(out nodeList))
                        {
                            foreach (XElement e in nodeList)
                            {
                                structElementList.Add(e);
                            }
                        }
                    }

                    XElement structMemberNode = null;
                    // The first child whose GenerateXml fails ends the call with false.
                    // structElementList then keeps any nested definitions already collected, but
                    // not this struct's node.
                    if (child.GenerateXml(out structMemberNode))
                    {
                        node.Add(structMemberNode);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // This struct's own node is added last, after all the definitions it depends on.
            structElementList.Add(node);

            return true;
        }
    }
}

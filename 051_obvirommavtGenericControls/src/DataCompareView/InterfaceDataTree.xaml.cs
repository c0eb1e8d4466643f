/*
 * Turns an XML instance of interface data into a tree of view-model nodes for a WPF tree view,
 * each node holding a name, a value, a check state, an expanded flag and a text colour.
 * GenerateDataTree must run first: it stores the base, struct and enum type dictionaries. Every
 * later build step runs on that same instance, so child nodes never hold the dictionaries
 * themselves. GenerateTreeNodes dispatches on the element name to the Create* builders, which
 * recurse back into it. A node is attached to its parent only after its own subtree builds
 * successfully, and red text from a "Diff" attribute is copied upward at each attach.
 */
using System;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using InterfaceDataTypes = ResourcesLibrary.InterfaceDataTypes;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.GenericControls.DataCompareView
{
	public class InterfaceDataTreeViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// Handed on to every child node through the constructor, and used only to range-check
        /// base-type values in CreateElementNode.
        /// </summary>
        Utils _utilsInstance = null;
        private InterfaceDataTreeViewModel m_parent;
        /// <summary>
        /// Starts as false. SetChecked changes only this node; it does not touch the parent or the
        /// children.
        /// </summary>
        private System.Nullable<bool> m_isChecked; //Nullable so that third state possible
        private bool isTreeViewItemExpanded;
        private Brush m_foreColor;
        /// <summary>
        /// Keyed by type name and filled by GenerateDataTree. Only the copies on the instance
        /// GenerateDataTree was called on are read, since the builders all run on that instance.
        /// </summary>
        Dictionary<string, UInt32> baseDef;
        Dictionary<string, string> structDef;
        Dictionary<string, string> enumDef;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fixed at construction. A null parent marks the root, which is what GetRootParent climbs
        /// to.
        /// </summary>
        public InterfaceDataTreeViewModel Parent
        {
            get { return m_parent; }
        }

        public bool IsExpanded
        {
            get { return isTreeViewItemExpanded; }
            set { SetExpanded(value); }
        }

        public string ParamName { get; set; }
        public string ParamValue { get; set; }

        public Brush ForeColor
        {
            get { return m_foreColor; }
            set { SetForeColor(value); }
        }

        public List<InterfaceDataTreeViewModel> Children { get; set; }

        public object Tag { get; set; }

        public System.Nullable<bool> IsChecked
        {
            get { return m_isChecked; }
            set { SetChecked(value); }
        }

        /// <summary>
        /// Setting ForeColor through the property raises PropertyChanged, but nothing can be
        /// subscribed yet at this point.
        /// </summary>
        public InterfaceDataTreeViewModel(Utils utilsInstance, InterfaceDataTreeViewModel nodeParent, string nodeName, string nodeValue)
        {
            _utilsInstance = utilsInstance;
            m_parent = nodeParent;
            ParamName = nodeName;
            ParamValue = nodeValue;
            m_isChecked = false;
            ForeColor = Brushes.Black;
            Children = new List<InterfaceDataTreeViewModel>();
        }

        /// <summary>
        /// Nullable equality treats null and null as equal, so setting the indeterminate state
        /// again raises no notification.
        /// </summary>
        void SetChecked(System.Nullable<bool> value)
        {
            if (value == m_isChecked)
                return;

            m_isChecked = value;
            NotifyPropertyChanged("IsChecked");
        }

        /// <summary>
        /// Notifies only on a real change, so calling ExpandAll on an already open tree raises
        /// nothing.
        /// </summary>
        private void SetExpanded(bool value)
        {
            if (value == isTreeViewItemExpanded)
                return;

            isTreeViewItemExpanded = value;
            NotifyPropertyChanged("IsExpanded");
        }

        //Determines fore color of each item in tree view
        private void SetForeColor(Brush brush)
        {
            // Unlike the other setters, this one notifies even when the same brush is set again.
            m_foreColor = brush;
            NotifyPropertyChanged("ForeColor");
        }
       

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Matches by ParamName, not by reference. With duplicate names the first sibling wins, and
        /// -1 means no match. Example: for children a[0] and a[1], a node named a[1] gives 1.
        /// </summary>
        public int GetIndex(InterfaceDataTreeViewModel child)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i].ParamName == child.ParamName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Follows Parent links recursively up to the node whose parent is null. A null input gives
        /// null.
        /// </summary>
        public static InterfaceDataTreeViewModel GetRootParent(InterfaceDataTreeViewModel node)
        {
            if (node == null) return null;

            if (node.Parent == null) return node;

            return GetRootParent(node.Parent);
        }

        /// <summary>
        /// Each child element of the instance becomes a top-level child of this node, or the
        /// instance itself does when it has no children, and each such element needs a name
        /// attribute. The bool result is ignored here, so one failing top-level element does not
        /// stop the others.
        /// </summary>
        public void GenerateDataTree(XmlElement instance, InterfaceDataTypes metaInfoDef)
        {
            baseDef = metaInfoDef.BaseDataTypeList;
            structDef = metaInfoDef.StructList;
            enumDef = metaInfoDef.EnumsList;
            try
            {
                if (instance.HasChildNodes)
                {
                    foreach (XmlElement child in instance.ChildNodes)
                    {
                        GenerateTreeNodes(child, this, child.Attributes["name"].Value, "");
                    }
                }
                else
                {
                    GenerateTreeNodes(instance, this, instance.Attributes["name"].Value, "");
                }
            }
            catch (Exception err)
            {
                // Every builder level wraps errors this way. An error from deep in the tree
                // therefore arrives with one message-plus-stack-trace layer for each level it
                // passed through.
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
        }

        /// <summary>
        /// Builds one node for an element and attaches it to parentNode if the builder succeeds. A
        /// non-empty varName replaces the element's name attribute, for indexed names such as
        /// list[2], and varType replaces the type of sequence and array members. Returns false for
        /// an unknown element name or a failed builder, which makes the fail-fast container
        /// builders above it fail as well.
        /// </summary>
        private bool GenerateTreeNodes(XmlElement node, InterfaceDataTreeViewModel parentNode, string varName, string varType)
        {
            InterfaceDataTreeViewModel tNode;
            bool result = false;
            try
            {
                // Hidden elements are skipped but report success, so their siblings and parent are
                // still built.
                if ((node.HasAttribute("hide") && node.Attributes["hide"].Value == "true") || (node.HasAttribute("hideUI") && node.Attributes["hideUI"].Value == "true"))
                {
                    return true;
                }

                string ptypename = "";
                if (varName == "")
                    ptypename = node.Attributes["name"].Value;
                else
                    ptypename = varName;
                // The node is created here but stays detached until the switch reports success;
                // the builders fill it in place.
                tNode = new InterfaceDataTreeViewModel(_utilsInstance, parentNode, ptypename, "");

                switch (node.Name)
                {
                    // An INTERFACE with children is a container of elements. Without children it
                    // is a single value or struct, chosen by its type attribute.
                    case "INTERFACE":
                        if (node.HasChildNodes == true)
                        {
                            if (CreateStructureNodes(node, ref tNode) == true)
                                result = true;
                        }
                        else
                        {
                            if (CreateAnyNode(node, ref tNode, "", "") == true)
                                result = true;
                        }
                        break;
                    case "CONFIG_ELEMENT_STRUCT":
                        if (CreateStructureNodes(node, ref tNode) == true)
                            result = true;
                        break;
                    case "CONFIG_ELEMENT":
                        if (CreateAnyNode(node, ref tNode, "", "") == true)
                            result = true;
                        break;
                    case "STRUCT_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_STRUCT_SEQUENCE":
                        if (CreateSequenceNodes(node, ref tNode) == true)
                            result = true;
                        break;
                    // Built as a plain value node. The sequence builder skips these, so this case
                    // is reached only when one appears outside a sequence.
                    case "SEQUENCE_LENGTH":
                        if (CreateElementNode(node, ref tNode, "", "") == true)
                            result = true;
                        break;
                    case "SEQUENCE_ELEMENT":
                        if (CreateAnyNode(node, ref tNode, varName, varType) == true)
                            result = true;
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        if (CreateArrayNodes(node, ref tNode) == true)
                            result = true;
                        break;
                    case "ARRAY_ELEMENT":
                        if (CreateAnyNode(node, ref tNode, varName, varType) == true)
                            result = true;
                        break;
                    case "STRUCT":
                        if (CreateStructNodes(node, ref tNode) == true)
                            result = true;
                        break;
                    case "STRUCT_ELEMENT":
                        if (CreateAnyNode(node, ref tNode, varName, varType) == true)
                            result = true;
                        break;
                }

                // The builder has already attached tNode's own children, so any red child has
                // turned tNode red by now. Copying the colour up at each attach carries it through
                // every ancestor to the root.
                if (result == true)
                {
                    parentNode.Children.Add(tNode);

                    // If PTT changed indication flag is set, set the ForeColor to RED.
                    if(tNode.ForeColor == Brushes.Red)
                    {
                        parentNode.ForeColor = Brushes.Red;
                    }
                }
            }
            catch (Exception err)
            {
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
            return result;
        }
        /// <summary>
        /// Recurses into every child with no name or type override. The first child that fails
        /// stops the loop, so tNode itself never gets attached.
        /// </summary>
        private bool CreateStructureNodes(XmlElement node, ref InterfaceDataTreeViewModel tNode)
        {
            foreach (XmlElement child in node.ChildNodes)
            {
                if (GenerateTreeNodes(child, tNode, "", "") != true)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Needs name and type attributes on the sequence element. Members are named name[index].
        /// Direct SEQUENCE_ELEMENT and STRUCT children share the running index seqLen, while each
        /// SEQUENCE wrapper numbers its own elements from 0. Example: a sequence list of type int
        /// with three direct elements yields list[0], list[1] and list[2], each checked as int.
        /// </summary>
        private bool CreateSequenceNodes(XmlElement node, ref InterfaceDataTreeViewModel tNode)
        {
            bool result = true;
            try
            {
                int seqLen = 0;
                string ptypename = node.Attributes["name"].Value;
                string ptypevalue = node.Attributes["type"].Value;
                foreach (XmlElement child in node.ChildNodes)
                {
                    if (child.Name == "SEQUENCE_LENGTH")
                        continue;
                    else if (child.Name == "SEQUENCE")
                    {
                        int i = 0;
                        foreach (XmlElement seqChild in child.ChildNodes)
                        {
                            if (seqChild.Name != "SEQUENCE_ELEMENT")
                                continue;
                            // A failure here breaks only the inner loop. The outer loop goes on,
                            // but the false result is kept.
                            if (GenerateTreeNodes(seqChild, tNode, ptypename + "[" + i.ToString() + "]", ptypevalue) != true)
                            {
                                result = false;
                                break;
                            }
                            i++;
                        }
                        seqLen++;
                    }
                    else if (child.Name == "SEQUENCE_ELEMENT")
                    {
                        if (GenerateTreeNodes(child, tNode, ptypename + "[" + seqLen.ToString() + "]", ptypevalue) != true)
                        {
                            result = false;
                            break;
                        }
                        seqLen++;
                    }
                    // CONFIG_ELEMENT_STRUCT_SEQUENCE have STRUCT as child
                    else if (child.Name == "STRUCT")
                    {
                        // Struct members get no type override, because the STRUCT case builds them
                        // through CreateStructNodes.
                        if (GenerateTreeNodes(child, tNode, ptypename + "[" + seqLen.ToString() + "]", "") != true)
                        {
                            result = false;
                            break;
                        }
                        seqLen++;
                    }
                }
            }
            catch (Exception err)
            {
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
            return result;
        }
        /// <summary>
        /// Uses the same naming as sequences, with arrLen as the index, and needs name and type
        /// attributes. Example: an array gain of type float with two direct ARRAY_ELEMENT children
        /// yields gain[0] and then gain[1], with arrLen raised after each.
        /// </summary>
        private bool CreateArrayNodes(XmlElement node, ref InterfaceDataTreeViewModel tNode)
        {
            bool result = true;
            try
            {
                int arrLen = 0;
                string ptypename = node.Attributes["name"].Value;
                string ptypevalue = node.Attributes["type"].Value;
                foreach (XmlElement child in node.ChildNodes)
                {
                    // CONFIG_ELEMENT_STRUCT_ARRAY will have only STRUCT as child
                    if (child.Name == "STRUCT")
                    {
                        if (GenerateTreeNodes(child, tNode, ptypename + "[" + arrLen + "]", "") != true)
                        {
                            result = false;
                            break;
                        }
                        arrLen++;
                        continue;
                    }

                    if (child.Name == "ARRAY")
                    {
                        int i = 0;
                        foreach (XmlElement arrChild in child.ChildNodes)
                        {
                            if (arrChild.Name != "ARRAY_ELEMENT")
                                continue;
                            if (GenerateTreeNodes(arrChild, tNode, ptypename + "[" + i + "]", ptypevalue) != true)
                            {
                                result = false;
                                break;
                            }
                            i++;
                        }
                        arrLen++;
                    }
                    else if (child.Name == "ARRAY_ELEMENT")
                    {
                        if (GenerateTreeNodes(child, tNode, ptypename + "[" + arrLen + "]", ptypevalue) != true)
                        {
                            result = false;
                            break;
                        }
                    }
                    arrLen++;
                }
            }
            catch (Exception err)
            {
                result = false;
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
            return result;
        }
        /// <summary>
        /// Builds the members of a struct, either directly under the node or inside STRUCT
        /// wrappers. Only STRUCT_ELEMENT and STRUCT_ELEMENT_SEQUENCE children are built, each under
        /// its own name attribute, and other children are ignored. CreateAnyNode also calls this
        /// for struct-typed values, where tNode keeps the caller's name and an empty value.
        /// </summary>
        private bool CreateStructNodes(XmlElement node, ref InterfaceDataTreeViewModel tNode)
        {
            bool result = true;
            try
            {
                int structLen = 0;
                foreach (XmlElement child in node.ChildNodes)
                {
                    // CONFIG_ELEMENT_STRUCT_SEQUENCE will have STRUCT as child
                    if (child.Name == "STRUCT")
                    {
                        int i = 0;
                        foreach (XmlElement seqChild in child.ChildNodes)
                        {
                            if (seqChild.Name == "STRUCT_ELEMENT")
                            {
                                if (GenerateTreeNodes(seqChild, tNode, "", "") != true)
                                {
                                    result = false;
                                    break;
                                }
                            }
                            else if (seqChild.Name == "STRUCT_ELEMENT_SEQUENCE")
                            {
                                if (GenerateTreeNodes(seqChild, tNode, "", "") != true)
                                {
                                    result = false;
                                    break;
                                }
                            }
                            i++;
                        }
                        structLen++;
                        continue;
                    }

                    if (child.Name == "STRUCT_ELEMENT")
                    {
                        if (GenerateTreeNodes(child, tNode, "", "") != true)
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (child.Name == "STRUCT_ELEMENT_SEQUENCE")
                    {
                        if (GenerateTreeNodes(child, tNode, "", "") != true)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                result = false;
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
            return result;
        }
        /// <summary>
        /// Chooses by the element's own type attribute, which must exist even when varType later
        /// replaces it. Struct types get their members built as children, and any other type
        /// becomes a leaf value.
        /// </summary>
        private bool CreateAnyNode(XmlElement node, ref InterfaceDataTreeViewModel tNode, string varName, string varType)
        {
            bool result = false;
            string ptypevalue = node.Attributes["type"].Value;
            if (IsStructType(ptypevalue) == false)
            {
                if (CreateElementNode(node, ref tNode, varName, varType) == true)
                    result = true;
            }
            else
            {
                if (CreateStructNodes(node, ref tNode) == true)
                    result = true;
            }
            return result;
        }
        /// <summary>
        /// Fills tNode as a leaf. A non-empty varName or varType takes precedence over the
        /// element's attributes.
        /// </summary>
        private bool CreateElementNode(XmlElement node, ref InterfaceDataTreeViewModel tNode, string varName, string varType)
        {
            bool result = false;
            try
            {
                string ptypevalue = "";
                string ptypename = "";
                if (varType == "")
                    ptypevalue = node.Attributes["type"].Value;
                else
                    ptypevalue = varType;
                if (varName == "")
                    ptypename = node.Attributes["name"].Value;
                else
                    ptypename = varName;
                string pval = "";
                // The attribute indexer returns null when "value" is absent, so reading .Value
                // throws. The catch turns that case into an empty value.
                try
                {
                    pval = node.Attributes["value"].Value;
                }
                catch (Exception)
                {
                    pval = "";
                }

                // Booleans are accepted without any check of the value.
                if (ptypevalue == "boolean")
                {
                    result = true;
                }
                else if (IsBaseType(ptypevalue))
                {
                    result = true;
                    // The range check runs only when there is a value and both limits are present.
                    // An exception from the check is shown in a message box, and the node is still
                    // accepted.
                    if (pval != "" && node.HasAttribute("min") && node.HasAttribute("max"))
                    {
                        string errMsg = "";
                        string minval = node.Attributes["min"].Value;
                        string maxval = node.Attributes["max"].Value;
                        try
                        {
                            _utilsInstance.CheckBaseTypeValue(Utils.GetDataType(ptypevalue), pval, ref errMsg, "", minval, maxval);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.Message);
                        }
                    }
                }
                else if (IsEnumType(ptypevalue))
                {
                    // The enum definition is stored as an XML string and is parsed here. The node
                    // is accepted once it loads; a malformed definition throws and is wrapped
                    // below.
                    string ename = enumDef[ptypevalue];
                    XmlDocument enumDoc = new XmlDocument();
                    enumDoc.LoadXml(ename);
                    XmlElement enumLists = (XmlElement)enumDoc.SelectSingleNode("ENUM");
                    result = true;
                }
                else
                {
                    // An unknown type rejects this node, and through the fail-fast loops every
                    // container above it fails too.
                    System.Windows.MessageBox.Show("Unknown data type: " + ptypevalue);
                }
                if (result == true)
                {
                    tNode.ParamName = ptypename;
                    tNode.ParamValue = pval;

                    // Only leaves are marked red here. Containers turn red when such a leaf is
                    // attached beneath them.
                    if (node.HasAttribute("Diff") && node.Attributes["Diff"].Value == "true")
                    {
                        tNode.ForeColor = Brushes.Red;
                    }
                    
                }
            }
            catch (Exception err)
            {
                throw (new ApplicationException(err.Message + "\r\n" + err.StackTrace));
            }
            return result;
        }
        /// <summary>
        /// These lookups read the dictionaries set by GenerateDataTree, so they depend on it having
        /// run on this instance.
        /// </summary>
        private Boolean IsBaseType(string type)
        {
            if (baseDef.ContainsKey(type) != true)
            {
                return false;
            }
            return true;
        }
        private Boolean IsEnumType(string type)
        {
            if (enumDef.ContainsKey(type) != true)
            {
                return false;
            }
            return true;
        }
        private Boolean IsStructType(string type)
        {
            if (structDef.ContainsKey(type) != true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expands depth first, children before their parent.
        /// </summary>
        internal void ExpandAll()
        {
            foreach (InterfaceDataTreeViewModel child in Children)
            {
                child.ExpandAll();
            }

            this.IsExpanded = true;
        }
    }
}

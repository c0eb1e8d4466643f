/*
 * Builds and keeps up to date a WPF-bindable tree of view models from an XML parameter
 * description. GenerateTreeNodes reads each element's name (INTERFACE, STRUCT, sequences, arrays
 * and their elements) and dispatches on it. Containers are built first and then filled through the
 * Create*Nodes helpers, which call back into GenerateTreeNodes. Leaves are built by
 * CreateElementNode, and each node is added to its parent's Children only after it builds
 * successfully. RefreshTreeNodes walks the same XML, skips the same hidden elements and updates
 * existing nodes by their position, so it depends on Children keeping the order in which they were
 * created. Changes to the modified flag and invalid-node reports travel up the Parent chain, while
 * basic/advanced visibility travels down through the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Text.RegularExpressions;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// Base of every node in the tree. It holds the parent link, the ordered child list and the XML
    /// element the node stands for. It also holds display state, and raises PropertyChanged for
    /// DisplayText, IsBasic, IsModified and IsVisible so bound WPF controls refresh.
    /// </summary>
    public abstract class GenericTreeViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// Tag written with every log entry made by this class.
        /// </summary>
        protected const string LOG_TAG = "GenericTreeView";

        /// <summary>
        /// Handed down unchanged to every node the static builders create, and used here for type
        /// checks, enum definitions and tooltip text lookup.
        /// </summary>
        protected Utils _utilsInstance;

        /// <summary>
        /// Static, so it is shared by every tree; it is set to true whenever a basic node is built
        /// and is never set back to false in this class.
        /// </summary>
        public static bool HasBasicNodes { get; set; }
        public static bool IsAdvancedView { get; set; }

        /// <summary>
        /// The XML element this node represents; RefreshTreeNodes swaps in the freshly read
        /// element, and the help keyword and name lookups walk up from it.
        /// </summary>
        public XmlNode Tag { get; set; }

        /// <summary>
        /// Assigned only in the constructor; null marks the root, where the upward-forwarding
        /// methods stop.
        /// </summary>
        private GenericTreeViewModel m_parent;
        public GenericTreeViewModel Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Created in the constructor and never null; its order follows the XML order of the
        /// non-hidden children that built successfully, and RefreshTreeNodes relies on that order
        /// when it looks children up by index.
        /// </summary>
        private ObservableCollection<GenericTreeViewModel> m_children;
        public ObservableCollection<GenericTreeViewModel> Children
        {
            get { return m_children; }
        }

        private Visibility m_isVisible;
        private bool m_isBasic;
        private MODIFIED_STATUS m_isModified;
        /// <summary>
        /// Starts as Normal and becomes Bold when IsBasic is set to true; SetBasicAttribute has no
        /// branch that sets it back to Normal, and no change notification is raised for it.
        /// </summary>
        private FontWeight m_paramFontWeight;
        /// <summary>
        /// Turned on only by SetUserParamMode; the INTERFACE, array and STRUCT builders copy it
        /// from the parent, and CreateElementNode then picks a track bar editor for base-type
        /// leaves under such a parent.
        /// </summary>
        private bool m_UserParamsSupported;
        public bool isUserParamSupported()
        {
            return m_UserParamsSupported;
        }

        /// <summary>
        /// The setter raises DisplayText even when the new text equals the old one.
        /// </summary>
        private string m_displayText = "";
        public string DisplayText
        {
            get
            {
                return m_displayText;
            }
            set
            {
                m_displayText = value;
                NotifyPropertyChanged("DisplayText");
            }
        }

        /// <summary>
        /// Plain auto property without notification; the builders set it to false for raw-data
        /// leaves and for read-only leaves, and the value must be set before binding for the view
        /// to see it.
        /// </summary>
        public bool IsEnabled { get; set; }
        public FontWeight ParamFontWeight
        {
            get { return m_paramFontWeight; }
        }
        /// <summary>
        /// Writes go through SetBasicAttribute, so setting true also makes the font bold.
        /// </summary>
        public bool IsBasic
        {
            get { return m_isBasic; }
            set { SetBasicAttribute(value); }
        }
 
        /// <summary>
        /// Writes go through SetModifiedAttribute, which raises IsModified only when the value
        /// actually changes.
        /// </summary>
        public MODIFIED_STATUS IsModified
        {
            get { return m_isModified; }
            set { SetModifiedAttribute(value); }
        }
        public void SetUserParamMode()
        {
            m_UserParamsSupported = true;
        }
        /// <summary>
        /// Set to true for sequence and array nodes whose XML has paste="true" and whose children
        /// built.
        /// </summary>
        public bool IsCopyPasteNode { get; set; }

        /// <summary>
        /// Starts as Collapsed; the builders and UpdateViewModelWithAdvCheckBoxInfo make it
        /// Visible.
        /// </summary>
        public Visibility IsVisible
        {
            get { return m_isVisible; }
            set { SetVisibility(value); }
        }

        protected ILogger m_logger;

        /// <summary>
        /// Leaves the node collapsed, non-basic, normal weight and enabled, with an empty child
        /// list. It does not add itself to parent.Children; GenerateTreeNodes does that after the
        /// node's own children have built.
        /// </summary>
        public GenericTreeViewModel(Utils utilsInstance,GenericTreeViewModel parent, XmlNode tag, string paramName, MODIFIED_STATUS isModified)
        {
            _utilsInstance = utilsInstance;
            m_logger = Logger.Instance;
            m_parent = parent;
            m_displayText = paramName;
            this.Tag = tag;
            m_isVisible = Visibility.Collapsed;
            m_isBasic = false;
            m_isModified = isModified;
            m_paramFontWeight = FontWeights.Normal;
            m_children = new ObservableCollection<GenericTreeViewModel>();
            IsEnabled = true;
        }

        /// <summary>
        /// Marks this node and every ancestor MODIFIED by recursing through Parent until it reaches
        /// the root. Subclasses can override it to add their own handling.
        /// </summary>
        protected virtual void UpdateDataModifiedFlag()
        {
            IsModified = MODIFIED_STATUS.MODIFIED;
            if (this.Parent != null)
            {
                this.Parent.UpdateDataModifiedFlag();
            }
        }
        /// <summary>
        /// The base implementation only forwards the node upward; at a root that does not override
        /// it the report ends there.
        /// </summary>
        protected virtual void AddInvalidDataNode(DataNodeTreeViewModel node)
        {
            if (this.Parent != null)
            {
                this.Parent.AddInvalidDataNode(node);
            }
        }
        /// <summary>
        /// Mirror of AddInvalidDataNode: forwards the removal up the Parent chain until some
        /// override or the root is reached.
        /// </summary>
        protected virtual void RemoveInvalidDataNode(DataNodeTreeViewModel node)
        {
            if (this.Parent != null)
            {
                this.Parent.RemoveInvalidDataNode(node);
            }
        }

        /// <summary>
        /// Always raises IsBasic, even when the value is unchanged.
        /// </summary>
        private void SetBasicAttribute(bool value)
        {
            m_isBasic = value;
            if (m_isBasic == true)
            {
                m_paramFontWeight = FontWeights.Bold;
            }
            NotifyPropertyChanged("IsBasic");
        }
        private void SetModifiedAttribute(MODIFIED_STATUS value)
        {
            if (value == m_isModified)
            {
                return;
            }
            m_isModified = value;
            NotifyPropertyChanged("IsModified");
        }
        private void SetVisibility(Visibility value)
        {
            if (value == m_isVisible)
            {
                return;
            }
            m_isVisible = value;
            NotifyPropertyChanged("IsVisible");
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name when at least one handler is
        /// attached.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        #region Some publib functions
        /// <summary>
        /// Called after data has been saved. It turns MODIFIED into SAVED on this node and every
        /// descendant, depth-first, and leaves NOT_MODIFIED and SAVED nodes unchanged.
        /// </summary>
        public void SetDataComplete()
        {
            if (IsModified == MODIFIED_STATUS.MODIFIED)
            {
                IsModified = MODIFIED_STATUS.SAVED;
            }
            foreach(GenericTreeViewModel node in Children)
            {
                node.SetDataComplete();
            }
        }
        /// <summary>
        /// Reapplies the basic/advanced view to the whole subtree. In basic view a node is shown
        /// only if IsBasic; in advanced view every node is shown. Each child is updated before its
        /// parent's final decision. For example, in basic view a basic container with two non-basic
        /// children is first set Visible, then both children collapse, canHide stays true and the
        /// container collapses too.
        /// </summary>
        public void UpdateViewModelWithAdvCheckBoxInfo(bool isBasicView)
        {
            if (isBasicView)
            {
                if (this.IsBasic == true)
                {
                    IsVisible = Visibility.Visible;
                }
                else if (this.IsBasic == false)
                {
                    IsVisible = Visibility.Collapsed;
                }
            }
            else
            {
                IsVisible = Visibility.Visible;
            }
            // Becomes false as soon as any child ends up visible after its own update.
            bool canHide = true;
            foreach (GenericTreeViewModel child in this.Children)
            {
                child.UpdateViewModelWithAdvCheckBoxInfo(isBasicView);
                if (child.IsVisible == Visibility.Visible)
                {
                    canHide = false;
                }
            }
            // Only containers are affected here; a node without children keeps the visibility that
            // its own IsBasic gave it.
            if (isBasicView && this.Children.Count > 0)
            {
                if (canHide == true)
                {
                    this.IsVisible = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Fills tooltips for this node and every node below it, using modName as the lookup
        /// prefix.
        /// </summary>
        public void SetToolTip(string modName)
        {
            SetTreeNodeToolTip(modName, this);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// For each DataNodeTreeViewModel in the subtree, builds the key modName + "." + help
        /// keyword. For example, "Amp" with keyword "If.gain" looks up "Amp.If.gain". Non-data
        /// nodes are passed through so their children are still visited.
        /// </summary>
        private void SetTreeNodeToolTip(string modName, GenericTreeViewModel node)
        {
            if (node is DataNodeTreeViewModel)
            {                
                string toolTipKeyword = node.GetHelpKeyword();
                toolTipKeyword = modName + "." + toolTipKeyword;
                string toolTipText = _utilsInstance.GetToolTipText(toolTipKeyword);
                DataNodeTreeViewModel dataNode = (DataNodeTreeViewModel)node;
                // An empty or missing text clears ToolTipText but leaves ToolTipEnabled as it was.
                if (toolTipText != null && toolTipText != "")
                {
                    dataNode.ToolTipText = toolTipText;
                    dataNode.ToolTipEnabled = true;
                }
                else
                {
                    dataNode.ToolTipText = null;
                }                
            }
            foreach (GenericTreeViewModel cnode in node.Children)
            {
                SetTreeNodeToolTip(modName, cnode);
            }
        }
        #endregion

        #region Helper functions/routines
        /// <summary>
        /// True only when inBasicView is present and exactly "true"; the comparison is
        /// case-sensitive.
        /// </summary>
        private static bool IsBasicNode(XmlElement node)
        {
            bool isBasicNode = true;
            if (node.HasAttribute("inBasicView") == true && node.Attributes["inBasicView"].Value == "true")
            {
                isBasicNode = true;
            }
            else
            {
                isBasicNode = false;
            }
            return isBasicNode;
        }
        /// <summary>
        /// Same three hidden checks that GenerateTreeNodes makes inline: hide="true",
        /// hideUI="true", or a name starting with "Reserved" or "reserved". The refresh helpers use
        /// this method to skip exactly the elements that were never built.
        /// </summary>
        public static bool IsHiddenNode(XmlElement node)
        {
            if( (node.HasAttribute("hide") == true && node.Attributes["hide"].Value == "true") ||
                (node.HasAttribute("hideUI") == true && node.Attributes["hideUI"].Value == "true") ||
                (node.HasAttribute("name") == true && (node.Attributes["name"].Value.StartsWith("Reserved") || node.Attributes["name"].Value.StartsWith("reserved"))))
                return true;
            return false;
        }

        /// <summary>
        /// Builds the view model for one XML element and, on success, appends it to
        /// parentNode.Children. It returns true for hidden elements so that the callers' loops keep
        /// going. It returns false when nothing was built, which includes an element name that no
        /// case handles. Any exception is rethrown as ApplicationException carrying the message and
        /// stack trace, so failures deep in the recursion collect one wrapper per level.
        /// </summary>
        public static bool GenerateTreeNodes(Utils utilsInstance,XmlElement node, GenericTreeViewModel parentNode,bool? isBasicNode, 
                            bool isShowAdvNodes, MODIFIED_STATUS isModified,
                            string varName, string varType = "", bool readOnly = false)
        {
            bool createBasicNode = false;
            bool bCreatedOneOrMoreNode = false;
            try
            {
                // Hidden elements are skipped with a true result, so they produce no node and do
                // not stop their siblings.
                if (node.HasAttribute("hide") == true && node.Attributes["hide"].Value == "true")
                    return true;
                if (node.HasAttribute("hideUI") == true && node.Attributes["hideUI"].Value == "true")
                    return true;
                if (node.HasAttribute("name") == true && (node.Attributes["name"].Value.StartsWith("Reserved") || node.Attributes["name"].Value.StartsWith("reserved")))
                    return true;
           
                // Identify if the node is basic or not
                if (isBasicNode == null)
                {
                    // Reached when isBasicNode is null, which is how interface children are passed
                    // in. In that case the XML decides. inBasicView="true" makes a node basic only
                    // for the six element kinds listed below, so a STRUCT carrying the attribute
                    // is not basic here. An element without the attribute takes its parent
                    // element's inBasicView instead.
                    if (node.HasAttribute("inBasicView") == true && node.Attributes["inBasicView"].Value == "true")
                    {
                        if (node.Name == "SEQUENCE_ELEMENT" || node.Name == "ARRAY_ELEMENT" || node.Name == "CONFIG_ELEMENT" ||
                            node.Name == "CONFIG_ELEMENT_ARRAY" || node.Name == "CONFIG_ELEMENT_SEQUENCE" || node.Name == "CONFIG_ELEMENT_STRUCT_SEQUENCE")
                        {
                            createBasicNode = true;
                        }
                        else
                        {
                            createBasicNode = false;
                        }
                    }
                    else if (node.Name == "SEQUENCE_ELEMENT" || node.Name == "ARRAY_ELEMENT")
                    {
                        //Some node under cqv lication have inBasicView but their parent node (Application) do not have it
                        if (((XmlElement)node.ParentNode).HasAttribute("inBasicView") == true && ((XmlElement)node.ParentNode).Attributes["inBasicView"].Value == "true")
                        {
                            // A SEQUENCE_ELEMENT or ARRAY_ELEMENT inherits basic status from its
                            // parent element's inBasicView when it has no attribute of its own;
                            // the cast assumes the parent is an XmlElement.
                            createBasicNode = true;
                        }
                        else
                        {
                            createBasicNode = false;
                        }
                    }
                    else
                    {
                        createBasicNode = false;
                    }
                }
                else
                {
                    // When the caller passes a value, as the sequence, array and struct builders
                    // do with their own status, it overrides any attribute on the element.
                    if(isBasicNode == true)
                    {
                        createBasicNode = true;
                    }
                    else
                    {
                        createBasicNode = false;
                    }
                }
                //HasBasicNodes is used for ShowBasicCheckBox visibility
                //Won't be set back to traige when going from one module to another
                //Since the check box is based on the whole app
                if (createBasicNode == true)
                {
                    HasBasicNodes = true;
                }

                // Generate name;
                string varTextName = "";
                // An empty varName means the XML name attribute is used, and that attribute must
                // then exist. Containers pass names such as "taps[1]" for their elements instead.
                if (varName == "")
                {
                    varTextName = node.Attributes["name"].Value;
                }
                else
                {
                    varTextName = varName;
                }

                // Stays null when no case matches, which also leaves bCreatedOneOrMoreNode false.
                GenericTreeViewModel tNode = null;
                switch (node.Name)
                {
                    case "INTERFACE":
                        // The interface node inherits user-parameter mode from its parent before
                        // its children are built, so leaves below it see the mode when they choose
                        // an editor.
                        tNode = new InterfaceTreeViewModel(utilsInstance,parentNode, node, varTextName, isModified);
                        if (parentNode.isUserParamSupported())
                        {
                            tNode.SetUserParamMode();
                        }                        
                        // An interface with no child nodes is collapsed and leaves
                        // bCreatedOneOrMoreNode false, so it is not added and the caller receives
                        // false.
                        if (node.HasChildNodes == true)
                        {
                            bool allAdvNodes = false;
                            if (CreateInterfaceChildNodes(utilsInstance, node, ref tNode, isShowAdvNodes, isModified,
                                    ref allAdvNodes, readOnly) == true )
                            {
                                bCreatedOneOrMoreNode = true;
                            }
                            // When no child has inBasicView="true", the interface is forced to
                            // non-basic whatever its constructor set.
                            if (allAdvNodes == true)
                            {
                                ((InterfaceTreeViewModel)tNode).IsBasic = false;
                            }
                            // Advanced view shows the interface regardless; basic view shows it
                            // only when it is still basic.
                            if (isShowAdvNodes == true)
                            {
                                tNode.IsVisible = Visibility.Visible;
                            }
                            else
                            {
                                if (tNode.IsBasic == false)
                                {
                                    tNode.IsVisible = Visibility.Collapsed;
                                }
                                else
                                {
                                    tNode.IsVisible = Visibility.Visible;
                                }
                            }
                        }
                        else
                        {
                            tNode.IsVisible = Visibility.Collapsed;
                        }
                        break;
                    // An empty varType makes CreateElementNode read the type from this element's
                    // own type attribute.
                    case "CONFIG_ELEMENT":
                        if (CreateAnyNode(utilsInstance, node, parentNode, ref tNode, createBasicNode,
                                                        isShowAdvNodes, isModified, varTextName,"", readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                        }
                        break;
                    case "STRUCT_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_STRUCT_SEQUENCE":
                        // The node is created before its children so that they can take it as
                        // parent. Unlike the interface, array and struct cases, user-parameter
                        // mode is not copied onto it, so leaves under a sequence never get a track
                        // bar.
                        tNode = new SequenceTreeViewModel(utilsInstance, parentNode, node, varTextName,createBasicNode,
                                                        isShowAdvNodes, isModified);
                        if (CreateSequenceNodes(utilsInstance, node, ref tNode, createBasicNode,
                                                    isShowAdvNodes, isModified, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                            // The count is the raw ChildNodes count, which includes
                            // SEQUENCE_LENGTH and hidden children.
                            if (node.ChildNodes.Count > 2 && node.HasAttribute("paste") == true && node.Attributes["paste"].Value == "true")
                            {
                                string stripMenueText = " for Sequence";
                                string tipLabelText = "";
                                CreateTipsCtrl(tNode, stripMenueText, tipLabelText, node);
                                tNode.IsCopyPasteNode = true;
                            }
                        }
                        break;
                    case "SEQUENCE_ELEMENT":
                        if (CreateAnyNode(utilsInstance, node, parentNode, ref tNode, createBasicNode,
                                           isShowAdvNodes, isModified, varTextName, varType, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                        }
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        // An array node takes the user-parameter mode from its parent before its
                        // elements are built.
                        tNode = new ArrayTreeViewModel(utilsInstance, parentNode, node, varTextName, createBasicNode, isShowAdvNodes, isModified);
                        if (parentNode.isUserParamSupported())
                        {
                            tNode.SetUserParamMode();
                        }                        
                        if (CreateArrayNodes(utilsInstance, node, ref tNode, createBasicNode,
                                                    isShowAdvNodes, isModified, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                            if (node.HasAttribute("paste") == true && node.Attributes["paste"].Value == "true")
                            {
                                string stripMenueText = " for Array";
                                string tipLabelText = "";
                                CreateTipsCtrl(tNode, stripMenueText, tipLabelText, node);
                                tNode.IsCopyPasteNode = true;
                            }
                        }
                        break;
                    case "ARRAY_ELEMENT":
                        if (CreateAnyNode(utilsInstance, node, parentNode, ref tNode, createBasicNode,
                                           isShowAdvNodes, isModified, varTextName, varType, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                        }
                        break;
                    case "STRUCT":
                        // Same order as the array case: create, inherit user-parameter mode, then
                        // build the members under it.
                        tNode = new StructTreeViewModel(utilsInstance, parentNode, node, varTextName, createBasicNode, isShowAdvNodes, isModified);
                        if (parentNode.isUserParamSupported())
                        {
                            tNode.SetUserParamMode();
                        }
                        if (CreateStructNodes(utilsInstance, node, ref tNode, createBasicNode,
                                                    isShowAdvNodes, isModified, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;

                            if (node.HasAttribute("paste") == true && node.Attributes["paste"].Value == "true")
                            {
                                string stripMenueText = " for Structure";
                                string tipLabelText = "";
                                CreateTipsCtrl(tNode, stripMenueText, tipLabelText, node);
                            }
                        }
                        break;
                    case "STRUCT_ELEMENT":
                        if (CreateAnyNode(utilsInstance, node, parentNode, ref tNode, createBasicNode,
                                           isShowAdvNodes, isModified, varTextName, varType, readOnly) == true)
                        {
                            bCreatedOneOrMoreNode = true;
                        }
                        break;
                }                
                // A node is added only when building reported success. Success without a node is
                // logged and turned into an exception named after the variable.
                if (bCreatedOneOrMoreNode == true)
                {
                    //Just to add to create tree, so only added valid node into it.
                    if (tNode != null)
                    {
                        parentNode.Children.Add(tNode);
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to generate for" + varTextName);
                        throw new ApplicationException(varTextName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure, including the ApplicationException thrown above, with its
                // stack trace appended.
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bCreatedOneOrMoreNode;
        }
        //This routine is doing same as GenerateTreeNodes, except that it just updates rather than creates
        //So it has no parameters which have to be passed around in the previous subroutine
        public static bool RefreshTreeNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel parentNode, 
                                            int childIdx, string varName, string varType)
        {
            // Updates the existing node at childIdx under parentNode from a re-read element
            // instead of creating a new one. childIdx must count only non-hidden siblings,
            // matching the positions that GenerateTreeNodes produced. Hidden elements return true.
            bool bRefreshed = false;
            
            try
            {
                // Save time from basic checks in GenerateTreeNodes
                if (IsHiddenNode(node))
                    return true;
                // Generate name;
                string varTextName = "";
                // Same naming rule as GenerateTreeNodes: an empty varName falls back to the name
                // attribute.
                if (varName == "")
                {
                    varTextName = node.Attributes["name"].Value;
                }
                else
                {
                    varTextName = varName;
                }
                if(childIdx >= parentNode.Children.Count)
                {
                    System.Console.Write("Something");
                }
                GenericTreeViewModel tNode = null;
                // An index out of range is swallowed here and leaves tNode null, and the container
                // cases below then receive that null.
                try
                {
                    tNode = parentNode.Children[childIdx];
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
                switch (node.Name)
                {
                    case "INTERFACE":
                        // Only an interface with children is refreshed; otherwise bRefreshed stays
                        // false and the caller's loop stops.
                        if (node.HasChildNodes == true )
                        {
                            if (RefreshInterfaceChildNodes(utilsInstance, node, ref tNode) == true)
                            {
                                bRefreshed = true;
                            }
                        }
                        break;
                    case "CONFIG_ELEMENT":
                        // Leaf kinds are refreshed through the parent and index, because
                        // RefreshAnyNode itself decides between a leaf and a struct.
                        if (RefreshAnyNode(utilsInstance, node, ref parentNode, childIdx, varTextName, "") == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "STRUCT_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_SEQUENCE":
                    case "CONFIG_ELEMENT_STRUCT_SEQUENCE":
                        if (RefreshSequenceNodes(utilsInstance, node, ref tNode) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "SEQUENCE_ELEMENT":
                        if (RefreshAnyNode(utilsInstance, node, ref parentNode, childIdx, varTextName, varType) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "CONFIG_ELEMENT_ARRAY":
                    case "STRUCT_ELEMENT_ARRAY":
                        if (RefreshArrayNodes(utilsInstance, node, ref tNode) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "ARRAY_ELEMENT":
                        if (RefreshAnyNode(utilsInstance, node, ref parentNode, childIdx, varTextName, varType) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "STRUCT":
                        if (RefreshStructNodes(utilsInstance, node, ref tNode) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                    case "STRUCT_ELEMENT":
                        if (RefreshAnyNode(utilsInstance, node, ref parentNode, childIdx, varTextName, varType) == true)
                        {
                            bRefreshed = true;
                        }
                        break;
                }
                // After a successful refresh the node points at the new XML element, and a
                // MODIFIED flag is cleared to NOT_MODIFIED because the value now matches the XML;
                // SAVED is left as it is.
                if (bRefreshed == true)
                {
                    tNode.Tag = node;
                    if (tNode.IsModified == MODIFIED_STATUS.MODIFIED)
                    {
                        tNode.IsModified = MODIFIED_STATUS.NOT_MODIFIED;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRefreshed;
        }

        public static void CreateTipsCtrl( GenericTreeViewModel tNode, string stripMenueText, string tipLabelText, XmlNode node)
        {
        }

        /// <summary>
        /// Builds every child of an interface, passing null so that each child reads its own basic
        /// status from the XML. Every child node must be an XmlElement, or the foreach cast throws.
        /// areAllAdvNodes stays true only if no child has inBasicView="true", and that check
        /// includes hidden children. The loop stops at the first child that fails to build.
        /// </summary>
        private static bool CreateInterfaceChildNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode,
                                             bool isShowAdvNodes, MODIFIED_STATUS isModified, ref bool areAllAdvNodes, bool readOnly)
        {
            areAllAdvNodes = true;
            foreach (XmlElement childNode in node.ChildNodes)
            {
                bool isBasicNode = IsBasicNode(childNode);
                if (GenerateTreeNodes(utilsInstance, childNode, tNode,null, isShowAdvNodes, isModified,
                                        "", "", readOnly) == false)
                {
                    return false;
                }
                if (isBasicNode == true)
                {
                    areAllAdvNodes = false;
                }
            }
            return true;
        }
        /// <summary>
        /// i counts only non-hidden children, so it walks tNode.Children in the same order in which
        /// CreateInterfaceChildNodes added them.
        /// </summary>
        private static bool RefreshInterfaceChildNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode)
        {
            int i = 0;
            foreach (XmlElement childNode in node.ChildNodes)
            {
                if (IsHiddenNode(childNode) == true)
                    continue;
                if (RefreshTreeNodes(utilsInstance, childNode, ref tNode,i,"","") == false)
                {
                    return false;
                }
                i++;
            }
            return true;
        }

        /// <summary>
        /// Requires name and type attributes on the sequence. SEQUENCE_LENGTH children are skipped,
        /// and children with other names are ignored without using an index. SEQUENCE_ELEMENT and
        /// STRUCT children are numbered in order. For a sequence named "taps" with children
        /// SEQUENCE_LENGTH, SEQUENCE_ELEMENT, SEQUENCE_ELEMENT, the names are "taps[0]" and
        /// "taps[1]".
        /// </summary>
        private static bool CreateSequenceNodes(Utils utilsInstance, XmlElement node,
                                                ref GenericTreeViewModel tNode, bool isBasic,
                                                bool isShowAdvNodes,MODIFIED_STATUS isModified,
                                                bool readOnly)
        {
            bool bCreated = true;
            try
            {
                int index = 0;
                string varTextName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (childNode.Name == "SEQUENCE_LENGTH")
                    {
                        continue;
                    }
                    else if (childNode.Name == "SEQUENCE_ELEMENT")
                    {
                        // Elements get the sequence's type as varType, which overrides their own
                        // type attribute in CreateElementNode.
                        if (GenerateTreeNodes(utilsInstance, childNode, tNode, isBasic, isShowAdvNodes, isModified,
                                                varTextName + "[" + index.ToString() + "]",
                                                varType, readOnly) == false)
                        {
                            bCreated = false;
                            break;
                        }
                        index++;
                    }
                    else if (childNode.Name == "STRUCT")
                    {
                        // A STRUCT member gets an empty varType, so its members resolve their own
                        // types.
                        if (GenerateTreeNodes(utilsInstance, childNode, tNode, isBasic, isShowAdvNodes, isModified,
                                                varTextName + "[" + index.ToString() + "]",
                                                "", readOnly) == false)
                        {
                            bCreated = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bCreated;
        }
        /// <summary>
        /// Unlike creation, hidden children are skipped before the index advances. This keeps index
        /// equal to the child's position in tNode.Children, which is what RefreshTreeNodes looks
        /// up.
        /// </summary>
        private static bool RefreshSequenceNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode)
        {
            bool bRefresh = true;
            try
            {
                int index = 0;
                string varTextName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (IsHiddenNode(childNode))
                        continue;
                    if (childNode.Name == "SEQUENCE_LENGTH")
                    {
                        continue;
                    }
                    else if (childNode.Name == "SEQUENCE_ELEMENT")
                    {
                        if (RefreshTreeNodes(utilsInstance, childNode, ref tNode, index, varTextName + "[" + index.ToString() + "]",
                                                varType) == false)
                        {
                            bRefresh = false;
                            break;
                        }
                        index++;
                    }
                    else if (childNode.Name == "STRUCT")
                    {
                        if (RefreshTreeNodes(utilsInstance, childNode, ref tNode, index, varTextName + "[" + index.ToString() + "]",
                                                "") == false)
                        {
                            bRefresh = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRefresh;
        }
        /// <summary>
        /// Every child is handed to GenerateTreeNodes whatever its element name, with names such as
        /// "arr[0]", "arr[1]" and the array's type. When the array has showNUnit, that attribute
        /// and showNUnitlabel are written into each child element. This changes the XML itself, and
        /// it makes CreateElementNode give each element a unit display.
        /// </summary>
        private static bool CreateArrayNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode,
                                            bool isBasic, bool isShowAdvNodes,MODIFIED_STATUS isModified, bool readOnly)
        {
            bool bCreated = true;
            try
            {
                int index = 0;
                string varTextName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (node.HasAttribute("showNUnit"))
                    {
                        // showNUnitlabel must also be present whenever showNUnit is, or the lookup
                        // of its Value throws.
                        childNode.SetAttribute("showNUnit", node.Attributes["showNUnit"].Value.ToString());
                        childNode.SetAttribute("showNUnitlabel", node.Attributes["showNUnitlabel"].Value.ToString());
                    }
                    if (GenerateTreeNodes(utilsInstance, childNode, tNode, isBasic, isShowAdvNodes, isModified,
                                            varTextName + "[" + index.ToString() + "]", varType, readOnly) == false)
                    {
                        bCreated = false;
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                bCreated = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bCreated;
        }
        /// <summary>
        /// Refreshes array children by index, skipping hidden ones so that index matches the
        /// positions in tNode.Children.
        /// </summary>
        private static bool RefreshArrayNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode)
        {
            bool bRefresh = true;
            try
            {
                int index = 0;
                string varTextName = node.Attributes["name"].Value;
                string varType = node.Attributes["type"].Value;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (IsHiddenNode(childNode))
                        continue;
                    if (RefreshTreeNodes(utilsInstance, childNode, ref tNode, index, varTextName + "[" + index.ToString() + "]",
                                            varType) == false)
                    {
                        bRefresh = false;
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                bRefresh = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRefresh;
        }
        /// <summary>
        /// Struct members keep their own XML names and types (empty varName and varType) but
        /// inherit the struct's basic status. The loop stops at the first member that fails to
        /// build.
        /// </summary>
        private static bool CreateStructNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode,
                                             bool isBasic, bool isShowAdvNodes,MODIFIED_STATUS isModified, bool readOnly)
        {
            bool bCreated = true;
            try
            {
                int index = 0;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (GenerateTreeNodes(utilsInstance, childNode, tNode, isBasic, isShowAdvNodes, isModified,
                                            "", "", readOnly) == false)
                    {
                        bCreated = false;
                        break;
                    }                    
                    index++;
                }
            }
            catch (Exception ex)
            {
                bCreated = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bCreated;
        }
        /// <summary>
        /// Refreshes struct members by position, counting only non-hidden members, with their own
        /// names.
        /// </summary>
        private static bool RefreshStructNodes(Utils utilsInstance, XmlElement node, ref GenericTreeViewModel tNode)
        {
            bool bRefresh = true;
            try
            {
                int index = 0;
                foreach (XmlElement childNode in node.ChildNodes)
                {
                    if (IsHiddenNode(childNode))
                        continue;
                    if (RefreshTreeNodes(utilsInstance, childNode, ref tNode, index,"","") == false)
                    {
                        bRefresh = false;
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                bRefresh = false;
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bRefresh;
        }
        /// <summary>
        /// Requires a type attribute on the element. A type that Utils does not report as a struct
        /// becomes a leaf through CreateElementNode. A struct type becomes a StructTreeViewModel
        /// with user-parameter mode inherited, whose members are then built. When tNode is already
        /// set, the method returns true without doing anything.
        /// </summary>
        private static bool CreateAnyNode(Utils utilsInstance, XmlElement node, GenericTreeViewModel parentNode,
                                            ref GenericTreeViewModel tNode, bool isBasic,
                                            bool isShowAdvNodes,MODIFIED_STATUS isModified,
                                            string varName, string varType, bool readOnly)
        {
            if (tNode != null)
                return true;

            bool bCreated = false;
            string elementType = node.Attributes["type"].Value;
            // Check if it is a structure or 'leaf'
            if (!utilsInstance.IsStructType(elementType))
            {
                if (CreateElementNode(utilsInstance, node, parentNode, ref tNode, isBasic, isShowAdvNodes, isModified,
                                        varName,varType, readOnly) == true)
                {
                    bCreated = true;
                }
            }
            else  // it is a structure.
            {
                tNode = new StructTreeViewModel(utilsInstance, parentNode, node, varName, isBasic, isShowAdvNodes, isModified);
                if (parentNode.isUserParamSupported())
                {
                    tNode.SetUserParamMode();
                }
                if (CreateStructNodes(utilsInstance, node, ref tNode,isBasic ,isShowAdvNodes, isModified, readOnly) == true)
                {
                    bCreated = true;
                }
            }
            return bCreated;
        }
        /// <summary>
        /// Chooses between a leaf and a struct from the type attribute in the same way as
        /// CreateAnyNode, then updates the child that already sits at childIdx.
        /// </summary>
        private static bool RefreshAnyNode(Utils utilsInstance, XmlElement node, 
                                           ref GenericTreeViewModel parentNode,int childIdx, string varName, string varType)
        {
            bool bRefresh = false;
            string elementType = node.Attributes["type"].Value;
            // Check if it is a structure or 'leaf'
            if (!utilsInstance.IsStructType(elementType))
            {
                // The as cast yields null when the child at that index is not a data node;
                // RefreshElementNode then returns false.
                DataNodeTreeViewModel tNode = parentNode.Children[childIdx] as DataNodeTreeViewModel;
                if (RefreshElementNode(node, ref tNode, varName, varType) == true)
                {
                    bRefresh = true;
                }
            }
            else  // it is a structure.
            {
                GenericTreeViewModel tNode = parentNode.Children[childIdx];
                if (RefreshStructNodes(utilsInstance, node, ref tNode) == true)
                {
                    bRefresh = true;
                }
            }
            return bRefresh;
        }
        /// <summary>
        /// Picks the editor by priority. First comes a parent with rawData="true" (read-only binary
        /// view), then a boolean attribute (labelled check box), then the types "boolean",
        /// "byteArray" and "rawData". Base types follow: a DB/unit text box when showDB or
        /// showNUnit is set, a track bar under a user-parameter parent, or else a plain text box.
        /// Enums get a combo box. Anything else shows a message box and returns false.
        /// </summary>
        private static bool CreateElementNode(Utils utilsInstance, XmlElement node, GenericTreeViewModel parentNode,
                            ref GenericTreeViewModel tNode, bool isBasic,
                            bool isShowAdvNodes, MODIFIED_STATUS isModified,
                            string varName, string varType, bool readOnly)
        {
            bool bCreated = false;
            try
            {
                // First see if we already have a tree node for this variable, in that case nothing to do here
                if (tNode != null)
                    return false;
                
                DataValueType eType = DataValueType.UNKNOWN;
                string varTextType = "";
                // A varType passed in by a container takes precedence over the element's own type
                // attribute; sequence and array elements are built this way.
                if (varType == "")
                {
                    varTextType = node.Attributes["type"].Value;
                    eType = Utils.GetDataType(node.Attributes["type"].Value);
                }
                else
                {
                    varTextType = varType;
                    eType = Utils.GetDataType(varType);
                }
                if (varName == "")
                {
                    string varTextName = node.Attributes["name"].Value;
                }
                string val = "";
                // A missing value attribute raises an exception on .Value, which is caught here
                // and turns into an empty value.
                try
                {
                    val = node.Attributes["value"].Value;
                }
                catch (Exception ex)
                {
                    val = "";
                }
                // Check if show value as per info of db or unit
                bool bShowDB = false;
                bool bShowUnit = false;
                // by default, need to show the original value.
                bool bRawData = false;
                int base1 = 13;
                // The raw-data check looks at the parent node's XML, not at this element, and
                // matches only the exact string "true".
                if (parentNode.Tag != null && parentNode.Tag.Attributes["rawData"] != null &&
                    parentNode.Tag.Attributes["rawData"].Value.Equals("true") == true)
                {
                    bRawData = true;
                }
                // showDB is checked before showNUnit, so an element with both uses showDB. The
                // first character is dropped and the rest is parsed, so "Q8" gives 8; a suffix
                // that is not numeric throws, and the outer handler wraps that.
                if (node.HasAttribute("showDB") == true)
                {
                    bShowDB = true;
                    string bits = node.Attributes["showDB"].Value;
                    //get the int value for the DB selection, based on the number following 'Q', i.e. Q8 = 8
                    base1 = int.Parse(bits.Substring(1));
                }
                else if (node.HasAttribute("showNUnit") == true)
                {
                    bShowUnit = true;
                    string unit = node.Attributes["showNUnit"].Value;
                    base1 = int.Parse(unit.Substring(1));
                }
                if (bRawData == true)
                {
                    tNode = new BinaryViewTreeViewModel(utilsInstance, parentNode, varName, node, val, eType, isModified);
                    tNode.IsEnabled = false;
                    bCreated = true;
                }
                else if (node.HasAttribute("boolean") == true)
                {
                    // The options are split on '|' with empty entries removed, so "Off||On" and
                    // "Off|On" both give two labels.
                    String[] attrs = node.Attributes["boolean"].Value.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                    tNode = new CheckBoxTreeViewModel(utilsInstance, parentNode, varName, node, attrs, val, eType, isModified);
                    bCreated = true;
                }
                else if (varTextType == "boolean")
                {
                    tNode = new CheckBoxTreeViewModel(utilsInstance, parentNode, varName, node, val, isModified);
                    bCreated = true;
                }
                else if (varTextType == "byteArray")
                {
                    tNode = new HexEditTreeViewModel(utilsInstance, parentNode, varName, node, val, eType, isModified);
                    bCreated = true;
                }
                else if (varTextType == "rawData")
                {
                    tNode = new BinaryViewTreeViewModel(utilsInstance,parentNode, varName, node, val, eType, isModified);
                    tNode.IsEnabled = false;
                    bCreated = true;
                }
                else if (utilsInstance.IsBaseType(varTextType) == true)
                {
                    // A DB or unit display wins over user-parameter mode, which wins over the
                    // plain text box.
                    if (bShowDB == true || bShowUnit == true)
                    {
                        tNode = new TextBoxInDbTreeViewModel(utilsInstance, parentNode, varName, node, val, eType,base1, isModified);
                    }                    
                    else if (parentNode.isUserParamSupported())
                    {
                        tNode = new TrackBarTreeViewModel(utilsInstance, parentNode, varName, node, val, eType, isModified);
                    }
                    else
                    {
                        tNode = new TextBoxTreeViewModel(utilsInstance, parentNode, varName, node, val, eType, isModified);
                    }
                    bCreated = true;
                }
                else if (utilsInstance.IsEnumeType(varTextType) == true)
                {
                    // The enum's definition must exist in EnumXmlDef under this name. Each of its
                    // children must be an element with a name attribute, and those names, in
                    // document order, become the combo box items.
                    string path = "ENUM[@name='" + varTextType + "']";
                    XmlElement enumdefn = (XmlElement)utilsInstance.EnumXmlDef.SelectSingleNode(path);
                    List<string> items = new List<string>();
                    foreach (XmlElement enumItem in enumdefn)
                    {
                        string enumName = enumItem.Attributes["name"].Value;
                        items.Add(enumName);
                    }
                    // The data type is forced to ENUM whatever GetDataType returned for this type
                    // name.
                    eType = DataValueType.ENUM;
                    tNode = new ComboBoxTreeViewModel(utilsInstance, parentNode, varName, node, val, items, varTextType, eType, isModified);
                    bCreated = true;
                }
                else
                {
                    MessageBox.Show("Unknown data type: " + varTextType);
                    bCreated = false;
                }
                if (bCreated == true)
                {
                    // readonly="true" on the element disables it; readOnly is a by-value
                    // parameter, so this does not carry over to siblings.
                    if (node.HasAttribute("readonly") == true &&
                        node.Attributes["readonly"].Value == "true")
                    {
                        readOnly = true;
                    }
                    if (readOnly == true)
                    {
                        tNode.IsEnabled = false;
                    }
                    // Applies the basic status and visibility chosen by the caller to the new
                    // leaf.
                    tNode.SetBasicAndVisibilityForNode(isBasic,isShowAdvNodes);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
            }
            return bCreated;
        }
        /// <summary>
        /// Copies the element's value attribute into the existing data node, using an empty string
        /// when the attribute is missing. It returns false only when there is no data node to
        /// update.
        /// </summary>
        private static bool RefreshElementNode(XmlElement node, ref DataNodeTreeViewModel tNode,
                            string varName, string varType)
        {
            bool bRefreshed = false;
            if (tNode == null)
                return false;

            string val = "";
            try
            {
                val = node.Attributes["value"].Value;
            }
            catch (Exception ex)
            {
                val = "";
            }
            tNode.Value = val;
            bRefreshed = true;
            return bRefreshed;
        }
        /// <summary>
        /// Can only promote a node, never demote it. isBasic true sets IsBasic; the node becomes
        /// Visible if advanced nodes are shown or it is basic. A non-basic node in basic view keeps
        /// its current visibility, which is Collapsed from the constructor.
        /// </summary>
        protected void SetBasicAndVisibilityForNode( bool isBasic, bool isShowAdvNodes) 
        {    
            if (isBasic == true)
            {
              IsBasic = true;
            }
            if (isShowAdvNodes == true)
            {
                IsVisible = Visibility.Visible;
            }
            else
            {
                if (isBasic == true)
                {
                    IsVisible = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Converts value, given in decimal or with a lowercase "0x" hex prefix, and scales it by
        /// times. times is either a whole multiplier or a ratio "a/b". For example, "0x10" with
        /// "3/4" gives 16 × 3 = 48, and 48 % 4 = 0, so output is 12. "10" with "1/3" returns false
        /// because 10 is not divisible by 3, and "10" with "2" gives 20. Unparsable numbers throw
        /// from int.Parse.
        /// </summary>
        protected bool GetValueByTimes(string value, string times, ref int output)
        {
            int iOutput = 0;
            if (value.StartsWith("0x"))
            {
                value = value.Substring(2);
                iOutput = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                iOutput = int.Parse(value);
            }
            if (times.Contains("/") == false)
            {
                output = iOutput * int.Parse(times);
            }
            else
            {
                Regex RationalNumberMatch = new Regex("[0-9]+/[0-9]+");
                if (RationalNumberMatch.IsMatch(times) == true)
                {
                    var sub = times.Split(new char[] { '/' });
                    iOutput = iOutput * int.Parse(sub[0]);
                    // A ratio that does not divide evenly is refused rather than rounded, and
                    // output is left unchanged.
                    if (iOutput % int.Parse(sub[1]) != 0)
                    {
                        return false;
                    }
                    output = iOutput / int.Parse(sub[1]);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reacts to a new value in a sequence-length node. Each LINK_TO child of its XML, which
        /// needs name, type, defaultvalue and times attributes, gives a new length computed by
        /// GetValueByTimes. The first child of this node whose name matches is then resized through
        /// UpdateOneAssociatedSeqNode. When the times conversion fails, a message box is shown and
        /// an error is logged.
        /// </summary>
        public void UpdateSequenceLengthDependentData(DataNodeTreeViewModel seqLenNode)
        {
            foreach (XmlElement node in seqLenNode.Tag.ChildNodes)
            {
                if (node.Name == "LINK_TO")
                {
                    string linkedTo = node.Attributes["name"].Value;
                    string type = node.Attributes["type"].Value;
                    // Passed on to the resized node so that it can fill any entries it adds.
                    string defaultvalue = node.Attributes["defaultvalue"].Value;
                    
                    int length = 0;
                    if (GetValueByTimes(seqLenNode.Value, node.Attributes["times"].Value, ref length) == true)
                    {
                        // Nested case: the matched child's SubSeqInfo must have the form
                        // "prefix:n" and contain a colon, or Substring throws. For example,
                        // "items:4" with length 6 becomes "items:6", and that same string is
                        // stored as seqLen on every grandchild except SEQUENCE_LENGTH.
                        if (node.HasAttribute("isSubSeqLen") == true)//Search nested node
                        {
                            foreach (GenericTreeViewModel child in this.Children)
                            {
                                if (child.Tag.Attributes["name"].Value == linkedTo)
                                {
                                    string SubSeqInfo = child.Tag.Attributes["SubSeqInfo"].Value;
                                    string linkTo = SubSeqInfo.Substring(0, SubSeqInfo.IndexOf(":"));
                                    string newVal = length.ToString();
                                    string newSubSeqInfo = linkTo + ":" + newVal;
                                    ((XmlElement)child.Tag).SetAttribute("SubSeqInfo", newSubSeqInfo);
                                    foreach (GenericTreeViewModel grandChild in child.Children)
                                    {
                                        if (grandChild.Tag.Name != "SEQUENCE_LENGTH")
                                        {
                                            ((XmlElement)grandChild.Tag).SetAttribute("seqLen", newSubSeqInfo);
                                            // Inside each such grandchild, only the first member
                                            // named after the prefix is resized.
                                            foreach (GenericTreeViewModel node1 in grandChild.Children)
                                            {
                                                if (node1.Tag.Attributes["name"].Value == linkTo)
                                                {
                                                    node1.UpdateOneAssociatedSeqNode(length, defaultvalue);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (GenericTreeViewModel child in this.Children)
                            {
                                if (child.Tag.Attributes["name"].Value == linkedTo)
                                {
                                    child.UpdateOneAssociatedSeqNode(length, defaultvalue);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Unable to update data for " + node.Attributes["name"].Value, "Error!");
                        m_logger.Log(LogMsgTypes.Error, LOG_TAG,"Unable to get correct value based on times: " + node.Attributes["type"].Value);
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing in the base class; derived nodes that can resize override it to resize to
        /// newLength.
        /// </summary>
        public virtual void UpdateOneAssociatedSeqNode(int newLength, string defaultValue)
        {
            
        }        
        #endregion


        #region Methods for help and copy
        /// <summary>
        /// Returns a label for container kinds only; every other node type, including leaves, gets
        /// an empty string.
        /// </summary>
        public string GetNodeTypeText()
        {
            string nodeTypetext = "";
            if (this is ModuleTreeViewModel)
            {
                nodeTypetext = "Module";
            }
            else if (this is InterfaceTreeViewModel)
            {
                nodeTypetext = "Parameters";
            }
            else if (this is SequenceTreeViewModel)
            {
                nodeTypetext = "Sequence";
            }
            else if (this is ArrayTreeViewModel)
            {
                nodeTypetext = "Array";
            }
            return nodeTypetext;
        }

        /// <summary>
        /// Walks up the XML ancestors and prepends path segments to prefixText. INTERFACE prepends
        /// its name and ends the walk. A named STRUCT prepends "name.". Any element whose name
        /// contains SEQUENCE or ARRAY prepends "name[]". Other elements add nothing, and the walk
        /// also ends when there is no further parent.
        /// </summary>
        private void GetHelpKeywordFromTag(XmlNode tag, ref string prefixText)
        {
            if (tag == null)
            {
                return;
            }
            if (tag.Name == "INTERFACE")
            {
                prefixText = tag.Attributes["name"].Value + "." + prefixText;
                return;
            }
            if (tag.Name == "STRUCT")
            {
                if (tag.Attributes["name"] != null)
                {
                    prefixText = tag.Attributes["name"].Value + "." + prefixText;
                }
            }
            else if (tag.Name.Contains("SEQUENCE"))
            {
                // The "[]" suffix replaces any per-element index, so all entries of a sequence
                // share one help keyword.
                if (prefixText != "")
                {
                    prefixText = tag.Attributes["name"].Value + "[]." + prefixText;
                }
                else
                {
                    prefixText = tag.Attributes["name"].Value + "[]";
                }
            }
            else if (tag.Name.Contains("ARRAY"))
            {
                if (prefixText != "")
                {
                    prefixText = tag.Attributes["name"].Value + "[]." + prefixText;
                }
                else
                {
                    prefixText = tag.Attributes["name"].Value + "[]";
                }
            }
            GetHelpKeywordFromTag(tag.ParentNode, ref prefixText);
        }

        /// <summary>
        /// Starts from this node's own name passed through Utils.GetTextWithoutArrayIndex, then
        /// adds the parent path. For example, "gain" inside STRUCT "stage", inside
        /// CONFIG_ELEMENT_SEQUENCE "stages", inside INTERFACE "Amp" becomes
        /// "Amp.stages[].stage.gain". A null Tag yields an empty string.
        /// </summary>
        public string GetHelpKeyword()
        {
            if (Tag == null)
            {
                return "";
            }
            string nameText = "";

            if (Tag.Attributes["name"] != null)
            {
                nameText = Utils.GetTextWithoutArrayIndex(Tag.Attributes["name"].Value);
            }
            XmlNode tNode = Tag;
            // The walk starts at the parent, so this node's own element kind never adds brackets
            // or a dot.
            GetHelpKeywordFromTag(tNode.ParentNode, ref nameText);
            return nameText;
        }

        //Copy is implemented only for DataNodeTreeViewModel
        public virtual void DoCopy(StringBuilder sb, bool isBasic, string prefix = "")
        {
            // In basic mode a non-basic child is skipped together with its whole subtree;
            // otherwise every child is visited, in order.
            foreach (GenericTreeViewModel node in this.Children)
            {
                if ((isBasic && node.IsBasic) || (!isBasic))
                {
                    node.DoCopy(sb, isBasic, prefix);
                }
            }
        }

        //Copy is implemented only for DataNodeTreeViewModel and its derived class
        public virtual void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix = "")
        {
            // Same filtering and order as DoCopy; the pairs are appended to the caller's list.
            foreach (GenericTreeViewModel node in this.Children)
            {
                if ((isBasic && node.IsBasic) || (!isBasic))
                {
                    node.GetNameValuePairsList(nameValuePairsList, isBasic, prefix);
                }
            }
        }

        /// <summary>
        /// Returns the name of the nearest INTERFACE, counting the given node itself, or an empty
        /// string when none is found before the top of the document.
        /// </summary>
        protected static string GetInterfaceName(XmlNode configNode)
        {
            while (configNode != null)
            {
                if (configNode.Name == "INTERFACE")
                {
                    return configNode.Attributes["name"].Value;
                }
                else
                {
                    configNode = configNode.ParentNode;
                }
            }
            return string.Empty;
        }
        #endregion
    }
}

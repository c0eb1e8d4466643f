/*
 * Root of one module's parameter tree, where change and validation reports from the whole tree are
 * gathered. Initialize builds child nodes from the instance XML, skipping elements marked hide or
 * hideUI. Refresh later walks the same elements by position to update the existing nodes.
 * Descendants report through the overridden hooks: edits mark the module modified and raise
 * DataModified, and invalid data nodes are tracked in a list whose changes raise InvaliData with
 * false or true. The group methods add, refresh and remove parameter-group children built from an
 * organization XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.GenericControls.GenericTreeView;
using obviro.mm.avt.GenericControls.Utility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class ModuleTreeViewModel : GenericTreeViewModel
    {
        #region Fields
        string _moduleName;
        public event DataModifiedDelegate DataModified;
        public event InvalidDataDelegate InvaliData;
        /// <summary>
        /// Holds each invalid node once. InvaliData(false) fires when a node is added, and
        /// InvaliData(true) fires when the list is or becomes empty.
        /// </summary>
        private List<DataNodeTreeViewModel> m_invalidDataNodeList = new List<DataNodeTreeViewModel>();
        #endregion

        #region Constructors
        public ModuleTreeViewModel(Utils utilsInstance, string paramName, XmlNode tag, MODIFIED_STATUS isModified)
            : base(utilsInstance, null, tag, paramName, isModified)
        {
            _moduleName = paramName;
            IsBasic = true;
            IsVisible = Visibility.Visible;
            IsCopyPasteNode = true;
        }
        #endregion
        
        #region Functions
        public bool Initialize(XmlNode instance, bool isAdvChecked)
        {
            // Every child node of instance must be an XmlElement, because the foreach cast throws
            // InvalidCastException on a comment or text node.
            foreach (XmlElement interfaceNode in instance.ChildNodes)
            {
                if (interfaceNode.HasAttribute("hide") && interfaceNode.Attributes["hide"].Value == "true")
                    continue;

                // Hide something on the UI
                if (interfaceNode.HasAttribute("hideUI") && interfaceNode.Attributes["hideUI"].Value == "true")
                    continue;                

                bool isReadonly = false;
                if (interfaceNode.HasAttribute("readonly") && interfaceNode.Attributes["readonly"].Value == "true")
                {
                    isReadonly = true;
                }

                Boolean ret;
                // Each visible interface element is expanded with this module as parent, an unset
                // basic flag and NOT_MODIFIED status. Its name attribute becomes the parameter
                // name, and readonly="true" is passed through. The first failure returns false and
                // leaves nodes already added in place.
                ret = GenerateTreeNodes(_utilsInstance, interfaceNode, this,
                    default(bool?), isAdvChecked, MODIFIED_STATUS.NOT_MODIFIED,
                    interfaceNode.Attributes["name"].Value, "", isReadonly);
                if (!ret)
                    return false;
            }

            // The tips control is created only when at least one interface produced a child node.
            if(this.Children.Count > 0)
            {
                CreateTipsCtrl(this, " Module", "", instance);
            }            

            return true;
        }

        internal void RefreshGroups(XmlNode organizationXml, bool showAdvancedParams)
        {
            // Every child must be a ParamGroupTreeViewModel, because the foreach cast throws for
            // any other child type.
            foreach (ParamGroupTreeViewModel node in Children)
            {
                node.Refresh(organizationXml, showAdvancedParams);
            }

        }

        internal void AddGroup(string groupName, XmlNode organizationXml)
        {
            ParamGroupTreeViewModel gNode = new ParamGroupTreeViewModel(_utilsInstance, groupName, this, MODIFIED_STATUS.NOT_MODIFIED);
            // The group is initialized with the current advanced-view setting before it is added
            // to Children.
            gNode.Initialize(organizationXml, IsAdvancedView);
            Children.Add(gNode);
            gNode.SetToolTip(_moduleName);
        }
        internal void RemoveGroup(string groupName)
        {
            System.Collections.Generic.List<GenericTreeViewModel> list = new System.Collections.Generic.List<GenericTreeViewModel>();
            // Matches are collected first and removed afterwards, because removing from Children
            // while enumerating it would invalidate the enumerator. Every child whose DisplayText
            // equals groupName is removed.
            foreach (GenericTreeViewModel node in Children)
            {
                if (node.DisplayText == groupName)
                {
                    list.Add(node);
                }
            }

            foreach (GenericTreeViewModel node in list)
            {
                Children.Remove(node);
            }
        }
        internal bool Refresh(XmlNode instance)
        {
            int i = 0;
            // Clearing first raises InvaliData(true), so validity is reset before any node is
            // refreshed.
            ClearInvalidDataNodes();
            foreach (XmlElement interfaceNode in instance.ChildNodes)
            {
                if (interfaceNode.HasAttribute("hide") && interfaceNode.Attributes["hide"].Value == "true")
                    continue;

                // Hide something on the UI
                if (interfaceNode.HasAttribute("hideUI") && interfaceNode.Attributes["hideUI"].Value == "true")
                    continue;   

                // node is reset to this module for each element and passed by ref, so
                // RefreshTreeNodes may move it. i counts only elements that are not hidden, which
                // keeps it aligned with the order in which Initialize, using the same skip rules,
                // created nodes.
                GenericTreeViewModel node = this;
                    
                bool ret = RefreshTreeNodes(_utilsInstance, interfaceNode, ref node, i, 
                    interfaceNode.Attributes["name"].Value, "");
                ++i;
                if (!ret)
                    return false;
            }

            return true;
        }
        #endregion

        #region IGenericTreeViewModel Interface Implementation
        protected override void UpdateDataModifiedFlag()
        {
            // Any modification reported from the tree marks the whole module modified before
            // listeners are told.
            IsModified = MODIFIED_STATUS.MODIFIED;

            if (DataModified != null)
                DataModified();
        }

        protected override void AddInvalidDataNode(DataNodeTreeViewModel node)
        {
            // Duplicates are ignored, so InvaliData(false) fires once for each node that newly
            // becomes invalid.
            if (!m_invalidDataNodeList.Contains(node))
            {
                m_invalidDataNodeList.Add(node);
                if (InvaliData != null)
                    InvaliData(false);
            }
        }

        protected override void RemoveInvalidDataNode(DataNodeTreeViewModel node)
        {
            if (m_invalidDataNodeList.Contains(node))
                m_invalidDataNodeList.Remove(node);

            // This check runs even when the node was not in the list, so a valid report on an
            // empty list still raises InvaliData(true).
            if (m_invalidDataNodeList.Count == 0 && InvaliData != null)
                InvaliData(true);
        }

        public void ClearInvalidDataNodes()
        {
            // InvaliData(true) fires after clearing, even if the list was already empty.
            if (null != m_invalidDataNodeList)
                m_invalidDataNodeList.Clear();

            if (InvaliData != null)
                InvaliData(true);
        }
        #endregion 
    }
}

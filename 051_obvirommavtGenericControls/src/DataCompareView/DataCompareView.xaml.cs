/*
 * A WPF control that shows two XML interface instances side by side as trees and flags values that
 * differ between them. The constructor loads type definitions, parses both XML strings, passes
 * each INTERFACE element with its payload to XmlParser, marks differences, and only then builds
 * the two tree view models. Expanding, collapsing or scrolling one tree is mirrored on the other.
 * Nodes are paired by their child-index path from the root, and m_isTriggerFromUI stops a mirrored
 * change from being mirrored back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using obviro.mm.avt.GenericControls.Utility.XmlParser;
using InterfaceDataTypes = ResourcesLibrary.InterfaceDataTypes;

namespace obviro.mm.avt.GenericControls.DataCompareView
{
	/// <summary>
	/// Interaction logic for DataCompareView.xaml
	/// </summary>
    public partial class DataCompareView : UserControl
    {
        /// <summary>
        /// Stored as the Tag of each root so a handler can tell which tree a node came from and
        /// pick the opposite root.
        /// </summary>
        const string LEFT_TREEVIEW_NAME = "m_leftDataView";
        const string RIGHT_TREEVIEW_NAME = "m_rightDataView";

        InterfaceDataTypes _interfaceDataTypeDb;
        Utils _utilsInstance;

        /// <summary>
        /// True while events come from the user; cleared around programmatic expand or collapse so
        /// the handlers skip mirroring.
        /// </summary>
        bool m_isTriggerFromUI = true;
        InterfaceDataTreeViewModel m_leftRoot;
        InterfaceDataTreeViewModel m_rightRoot;

        public DataCompareView(string tabRootText, IXmlDefinitionsDatabase xmlDefDB, String leftXmlStr, String rightXmlStr,
                                                    byte[] leftPayload, byte[] rightPayload)
        {
            this.InitializeComponent();

            _interfaceDataTypeDb = new InterfaceDataTypes();
            _interfaceDataTypeDb.AddBaseDataTypes(xmlDefDB.GetBaseTypeDefinitionsInXml());
            _interfaceDataTypeDb.AddEnumList(xmlDefDB.GetEnumTypeDefinitionsInXml());
            _interfaceDataTypeDb.AddStructDefs(xmlDefDB.GetStructDefinitionsInXml());

            _utilsInstance = new Utils(xmlDefDB);

            m_leftRoot = new InterfaceDataTreeViewModel(_utilsInstance, null, tabRootText, "");
            m_leftRoot.Tag = LEFT_TREEVIEW_NAME;
            m_rightRoot = new InterfaceDataTreeViewModel(_utilsInstance, null, tabRootText, "");
            m_rightRoot.Tag = RIGHT_TREEVIEW_NAME;


            XmlDocument leftXmlDoc = new XmlDocument();
            leftXmlDoc.LoadXml(leftXmlStr);
            // Selecting from the document node returns the root element only when it is named
            // INTERFACE; otherwise the result is null.
            XmlElement leftInterfaceElement = (XmlElement)leftXmlDoc.SelectSingleNode("INTERFACE");

            XmlDocument rightXmlDoc = new XmlDocument();
            rightXmlDoc.LoadXml(rightXmlStr);
            XmlElement rightInterfaceElement = (XmlElement)rightXmlDoc.SelectSingleNode("INTERFACE");

            // Both elements go through this call before DiffInstances, so the comparison sees them
            // as this call leaves them.
            XmlParser.GetXmlInOrgFormat(_utilsInstance, leftInterfaceElement, leftPayload);
            XmlParser.GetXmlInOrgFormat(_utilsInstance, rightInterfaceElement, rightPayload);

            // Diff attributes are set before GenerateDataTree so that both trees are built from
            // the already marked elements.
            DiffInstances(leftInterfaceElement,rightInterfaceElement);

            m_leftRoot.GenerateDataTree(leftInterfaceElement, _interfaceDataTypeDb);
            m_rightRoot.GenerateDataTree(rightInterfaceElement, _interfaceDataTypeDb);

            m_treeViewDataLeft.Items.Add(m_leftRoot);
            m_treeViewDataRight.Items.Add(m_rightRoot);

            // ExpandAll raises Expanded events on both trees; with the flag cleared those events
            // do not try to mirror onto the other tree.
            m_isTriggerFromUI = false;
            m_leftRoot.ExpandAll();
            m_rightRoot.ExpandAll();
            m_isTriggerFromUI = true;
        }

        /// <summary>
        /// Walks both elements in parallel. It descends when both have children and neither first
        /// child is LINK_TO, so isDifferent really means "recurse". Children are paired by index up
        /// to the shorter count, and extras on the longer side are ignored. Otherwise, when both
        /// elements share one of the five tags and both carry a value attribute with unequal
        /// strings, both get Diff="true". Example: CONFIG_ELEMENT value="3" against value="4" marks
        /// both; a side without a value attribute is never marked.
        /// </summary>
        private void DiffInstances(XmlElement left, XmlElement right)
        {
            bool isDifferent = false;
            if (left.HasChildNodes && right.HasChildNodes && left.FirstChild.Name != "LINK_TO" && right.FirstChild.Name != "LINK_TO")
            {
                isDifferent = true;
            }

            if (isDifferent == true)
            {
                int count = left.ChildNodes.Count < right.ChildNodes.Count ? left.ChildNodes.Count : right.ChildNodes.Count;
                for (int i = 0; i < count; i++)
                {
                    DiffInstances((XmlElement)left.ChildNodes[i], (XmlElement)right.ChildNodes[i]);
                }
            }
            else
            {
                if (    (left.Name == "CONFIG_ELEMENT" && right.Name == "CONFIG_ELEMENT")
                        || (left.Name == "SEQUENCE_ELEMENT" && right.Name == "SEQUENCE_ELEMENT")
                        || (left.Name == "ARRAY_ELEMENT" && right.Name == "ARRAY_ELEMENT")
                        || (left.Name == "INTERFACE" && right.Name == "INTERFACE")
                        || (left.Name == "STRUCT_ELEMENT" && right.Name == "STRUCT_ELEMENT"))
                {
                    if (left.HasAttribute("value") && right.HasAttribute("value") && left.Attributes["value"].Value != right.Attributes["value"].Value)
                    {
                        left.SetAttribute("Diff", "true");
                        right.SetAttribute("Diff", "true");
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Maps a node to the node at the same position in the other tree. Its index path is
        /// collected bottom-up by inserting at the front. For the second child of the root's first
        /// child, the path is [0,1], so the result is root.Children[0].Children[1]. If the shapes
        /// differ and an index is out of range, the exception is caught and null is returned.
        /// </summary>
        private InterfaceDataTreeViewModel FindAnotherTreeNode(InterfaceDataTreeViewModel clickedNode, InterfaceDataTreeViewModel root)
        {
            try
            {
                InterfaceDataTreeViewModel curr = clickedNode;

                //  obtain a sequence of node index from the bottom up till the root
                List<int> nodeIdxPathToRoot = new List<int>();
                while (curr.Parent != null)
                {
                    nodeIdxPathToRoot.Insert(0, curr.Parent.GetIndex(curr));

                    curr = curr.Parent;
                }

                //  now locate the correct node in the other tree view according to the 
                //  sequence of index just obtained 
                InterfaceDataTreeViewModel other = null;
                other = root;
                for (int i = 0; i < nodeIdxPathToRoot.Count; i++)
                {
                    other = other.Children[nodeIdxPathToRoot[i]];
                }

                return other;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Any tag other than the two tree names yields null, and the handlers then do nothing.
        /// </summary>
        private InterfaceDataTreeViewModel GetOtherTreeRootBasedOnName(string treeViewName)
        {
            InterfaceDataTreeViewModel otherRoot = null;
            switch (treeViewName)
            {
                case LEFT_TREEVIEW_NAME:
                    otherRoot = m_rightRoot;
                    break;

                case RIGHT_TREEVIEW_NAME:
                    otherRoot = m_leftRoot;
                    break;
            }
            return otherRoot;
        }

        /// <summary>
        /// Mirrors a user collapse onto the matching node in the other tree.
        /// </summary>
        private void OnTreeCollapsed(object sender, RoutedEventArgs e)
        {
            if (m_isTriggerFromUI 
                && sender is TreeViewItem)
            {
                TreeViewItem item = (TreeViewItem)sender;
                if (item.HasHeader == false)    // Hide the placeholder "Loading.." item
                {
                    return;
                }

                // Each item's header is its view model, whose root parent carries the tree name in
                // Tag.
                InterfaceDataTreeViewModel clickedNode = (InterfaceDataTreeViewModel)item.Header;

                // Find the other tree's counterpart node of this node
                InterfaceDataTreeViewModel otherRoot = GetOtherTreeRootBasedOnName((string)InterfaceDataTreeViewModel.GetRootParent(clickedNode).Tag);
                if (otherRoot == null)
                {
                    return;
                }

                // Cleared so that collapsing the counterpart does not re-enter this handler and
                // mirror back.
                m_isTriggerFromUI = false;
                InterfaceDataTreeViewModel node_other_tree = FindAnotherTreeNode(clickedNode, otherRoot);

                // Changed only when the states differ, and skipped when no counterpart was found.
                if (node_other_tree != null
                    && node_other_tree.IsExpanded == true)
                {
                    node_other_tree.IsExpanded = false;
                }
                m_isTriggerFromUI = true;

            }
            
            // Marks the routed event handled so it stops bubbling past this item.
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors a user expand onto the matching node in the other tree, guarded in the same way
        /// as OnTreeCollapsed.
        /// </summary>
        private void OnTreeExpanded(object sender, RoutedEventArgs e)
        {
            if (m_isTriggerFromUI 
                && sender is TreeViewItem)
            {
                TreeViewItem item = (TreeViewItem)sender;
                if (item.HasHeader == false)    // Hide the placeholder "Loading.." item
                {
                    return;
                }

                InterfaceDataTreeViewModel clickedNode = (InterfaceDataTreeViewModel)(item.Header);

                // Find the other tree's counterpart node of this node
                InterfaceDataTreeViewModel otherRoot = GetOtherTreeRootBasedOnName((string)InterfaceDataTreeViewModel.GetRootParent(clickedNode).Tag);
                if (otherRoot == null)
                {
                    return;
                }

                m_isTriggerFromUI = false;
                InterfaceDataTreeViewModel node_other_tree = FindAnotherTreeNode(clickedNode, otherRoot);

                if (node_other_tree != null
                    && node_other_tree.IsExpanded == false)
                {
                    node_other_tree.IsExpanded = true;
                }
                m_isTriggerFromUI = true;
            }
            e.Handled = true;
        }
        
        /// <summary>
        /// Keeps the right tree's vertical offset equal to the left one's. The ScrollViewer is
        /// looked up by name in the right tree's template, and nothing happens if it is absent.
        /// </summary>
        private void m_leftDataTreeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = m_treeViewDataRight.Template.FindName("_tv_scrollviewer_", this.m_treeViewDataRight) as ScrollViewer;
            if (sv != null)
            {
                // Scrolling only on a real difference ends the echo: the right tree's own
                // ScrollChanged then finds the left offset already equal and stops.
                if (Math.Abs(sv.VerticalOffset - e.VerticalOffset) > 0)
                    sv.ScrollToVerticalOffset(e.VerticalOffset);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of the left handler, pushing the right tree's vertical offset onto the left tree.
        /// </summary>
        private void m_rightDataTreeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = m_treeViewDataLeft.Template.FindName("_tv_scrollviewer_", this.m_treeViewDataLeft) as ScrollViewer;
            if (sv != null)
            {
                if (Math.Abs(sv.VerticalOffset - e.VerticalOffset) > 0)
                    sv.ScrollToVerticalOffset(e.VerticalOffset);
            }
            e.Handled = true;
        }
    }
}

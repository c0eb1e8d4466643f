using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QACT_v3.QACTView
{
    /// <summary>
    /// class defines one node may expanded or collapsed
    /// </summary>
    /// <param name="isExpanded"> the node is expanded or not</param>
    /// <param name="node"> the node themselves</param>
    internal delegate void OneNodeExpandOrCollapsed(bool isExpanded, TreeViewModel node);

    /// <summary>
    /// class defines file node as the base class node following an INavigationNodeViewModel. 
    /// which has id  nodes(IDs), children nodes(childNodeList), node Type(nodeType) 
    /// </summary>
    internal class TreeViewModel : BaseNavigationNodeViewModel 
    {
        #region public variables

        /// <summary>
        /// if one node is either expanded and collapsed,
        /// and it has no child node, then the event will be triggered
        /// </summary>
        public event OneNodeExpandOrCollapsed NodeExpandOrCollapsed; 
        
        /// <summary>
        /// read only public type for property m_nodeType
        /// </summary>
        public TABLE_INDEX NodeType  
        {
            get { return m_nodeType; }
        }
        
        /// <summary>
        /// read only property whether the node is in the primary tree or seconary tree
        /// </summary>
        public bool IsPrimary
        {
            get { return m_isPrimary; }
        }

        /// <summary>
        /// read only property whether the node is expanded or collapsed
        /// </summary>
        public bool IsExpanded
        {
            // There is no public setter, so this value changes only through OnExpandCollapsed.
            get { return m_isExpanded; }            
        }

        /// <summary>
        /// property whether the node is selected or unselected
        /// </summary>
        public bool IsSelected  
        {
            get { return m_isSelected; }
            // Setting this does not raise any notification here. It is read by the pruning check
            // to decide whether a removed branch held the selection.
            set { m_isSelected = value; }
        }

        /// <summary>
        /// read only public type for property m_childNodeList
        /// </summary>
        public ObservableCollection<INavigationNodeViewModel> ChildNodeList
        {
            get { return m_childNodeList; }
        }
        #endregion

        #region private variables
        /// <summary>
        /// child tree node in the current tree node
        /// </summary>
        private ObservableCollection<INavigationNodeViewModel> m_childNodeList;

        /// <summary>
        /// private variable stores current node type
        /// </summary>
        private TABLE_INDEX m_nodeType;

        /// <summary>
        /// flag about whether the node is in the primary tree or not
        /// </summary>
        private bool m_isPrimary;

        /// <summary>
        /// flag about whther the node is expanded or not
        /// </summary>
        private bool m_isExpanded;

        /// <summary>
        /// flag about whether the node is selected or not
        /// </summary>
        private bool m_isSelected;
        #endregion

        #region public functions
        /// <summary>
        /// class defines the node which has id  nodes(IDs), children nodes(childNodeList), node Type(nodeType) 
        /// </summary>
        /// <param name="nodeName">node name of this node</param>
        /// <param name="nodeIds">the indexes list to represent the tree structure of this node</param>
        /// <param name="parentNode">the parent node of this node</param>
        /// <param name="nodeType">the node type that this node represents</param>
        /// <param name="isPrimary">whether the node is in the primary tree or the secondary tree</param>
        public TreeViewModel(string nodeName, IndicesList nodeIds, BaseNavigationNodeViewModel parentNode, TABLE_INDEX nodeType, bool isPrimary)
            : base(nodeName, nodeIds, null, parentNode)
        {
            m_childNodeList = new ObservableCollection<INavigationNodeViewModel>();
            // The base class receives a read-only view over the same collection, so inserts and
            // removals here show through ChildNodes. It must be created before Initialize is
            // called.
            base.Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_childNodeList));
            m_nodeType = nodeType;
            m_isPrimary = isPrimary;
        }

        /// <summary>
        /// get a child node if its child node contains the id nodes
        /// </summary>
        /// <param name="ids">the index list to represents the tree structure of the child node</param>
        /// <returns>the matching child node, or null</returns>
        public TreeViewModel GetAChildViewModel(IndicesList ids)
        {
            // Every child is cast to TreeViewModel. A child of any other INavigationNodeViewModel
            // type throws InvalidCastException here, and in the casts below.
            foreach (TreeViewModel itemViewModel in m_childNodeList)
            {
                if (itemViewModel.IDs == ids)
                {
                    return itemViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// add a new child node into the tree structure
        /// </summary>
        /// <param name="childViewModel"> the new child node that will be added</param>
        /// <returns>add successfully or not</returns>
        public Boolean AddAChildViewModel(TreeViewModel childViewModel)
        {
            // can contain this child node already exists, return false
            if (GetAChildViewModel(childViewModel.IDs) != null)
            {
                return false;
            }
          
            // compare the new child node with the existing child node in the m_childNodeList,
            // put the child node with new child node in alphabet order
            for (int i = 0; i < m_childNodeList.Count; i++)
            {
                // The new child goes before the first child whose text sorts after it, using the
                // culture-sensitive string.CompareTo. A text equal to an existing one lands after
                // it, and a text that sorts last falls through to Add.
                if (childViewModel.DisplayText.CompareTo(m_childNodeList[i].DisplayText) < 0)
                {
                    m_childNodeList.Insert(i, childViewModel);
                    return true; 
                }
            }           
           
            m_childNodeList.Add(childViewModel);

            return true;       
        }

        /// <summary> 
        /// compare two tree nodes with same nodeIds but different dispay text
        /// the same stage on both FTM mode devices doesn't have same display text
        /// </summary>
        /// <param name="childViewModel">the new child node that will be added</param>
        /// <returns>add successfully or not</returns>
        public Boolean UpdateAChildViewModelDisplayText(TreeViewModel childViewModel)
        {
            // compare the new child node with the existing child node
            for (int i = 0; i < m_childNodeList.Count; i++)
            {
                // Only the first child with equal IDs and different text is renamed. When the IDs
                // match but the text is already the same, the method returns false, just as when
                // no IDs match.
                if ((childViewModel.IDs == m_childNodeList[i].IDs) && (childViewModel.DisplayText != m_childNodeList[i].DisplayText))
                {
                    m_childNodeList[i].DisplayText = childViewModel.DisplayText;
                    return true;
                }
            }
           return false;
        }

        /// <summary>
        /// check whether the node curently contains its children node with
        /// the given node indexes
        /// </summary>
        /// <param name="nodeName">the node name</param>
        /// <param name="nodeIds">the index list</param>
        /// <returns>contain child node or not</returns>
        public bool ContainsAChild(string nodeName, List<uint> nodeIds)
        {
            // for each child node, check
            foreach (var childNode in m_childNodeList)
            {
                // A child is a candidate only when its display text matches and its path has the
                // same length as nodeIds. After that, values are compared one by one in order.
                if (((TreeViewModel)childNode).DisplayText == nodeName && ((TreeViewModel)childNode).IDs.IdxValueList.Length == nodeIds.Count)
                {
                    int loopIndex = 0;
                    foreach (uint idValue in nodeIds)
                    {
                        if (idValue != ((TreeViewModel)childNode).IDs.IdxValueList[loopIndex])
                        {
                            return false;
                        }
                        loopIndex++;
                    }

                    // The result comes from the first child with a matching name and length; later
                    // children are not examined.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// remove current node's child nodes that are not in the passed in node ids 
        /// </summary>
        /// <param name="IDs_shouldKeep">the node indexes of the child nodes that should be kept</param>
        /// <returns>whether a removed child node contained a selected node</returns>
        public Boolean RemoveChildNodes(List<List<uint>> IDs_shouldKeep)
        {
            // If IDs_shouldKeep is empty, every child is removed, and the result only reports
            // whether any of them held a selection.
            bool containsSelectedChildNode = false;
            // remove child node in the m_childNodeList and should not be filtered
            for (int i = m_childNodeList.Count - 1; i >= 0; i--)
            {
                List<uint> t_Ids_current = new List<uint>(m_childNodeList[i].IDs.IdxValueList);
                bool filterFind = false;
                foreach (List<uint> t_Ids_shouldKeep in IDs_shouldKeep)
                {
                    // Paths are compared as sets, so order and repeated values are ignored. For
                    // example, keep path [1,2] and child path [2,1,1] give an empty symmetric
                    // difference, so that child is kept.
                    var symmetricDifference = ((t_Ids_shouldKeep.Except(t_Ids_current)).Union(t_Ids_current.Except(t_Ids_shouldKeep)));
                    if (symmetricDifference.ToList().Count == 0)
                    {
                        filterFind = true;
                        break;
                    } 
                }

                // some node not in passed in node indexes are removed
                if (filterFind == false)
                {
                    // Check for a selected node before RemoveAt, while the child is still part of
                    // the tree. One selected child is enough to make the whole call return true.
                    if(ContainSelectedChildNode(((TreeViewModel)m_childNodeList[i])))
                    {
                        containsSelectedChildNode = true;
                    }
                    m_childNodeList.RemoveAt(i);    
                }
            }

            return containsSelectedChildNode;
        }

        /// <summary>
        /// check whether the node is selected or contains a selected child node
        /// if the queried node is expanded, then call the method
        /// to check on all its child node
        /// if the queried node is collapsed, then only check the node itself
        /// </summary>
        /// <param name="node">the queried child node</param>
        /// <returns>has selected node or not</returns>
        private Boolean ContainSelectedChildNode(TreeViewModel node)
        {
            Boolean childNodeSelected = false;   
            if (node.IsSelected)
            {
                childNodeSelected = true;
            }
            else if (node.HasChildNodes && node.IsExpanded) // when a child node is collapsed programmatically, there is an assert exception, so check if its expanded first
            {
                foreach (TreeViewModel childNode in node.ChildNodeList)
                {
                    if (ContainSelectedChildNode(childNode))
                    {
                        childNodeSelected = true;
                        break;
                    }
                }
            }

            return childNodeSelected;
        }
        #endregion

        /// <summary>
        /// override the base node expand/collapsed function 
        /// if there is not child node and the node is either expanded
        /// or collapsed, then trigger the event
        /// </summary>
        /// <param name="isExpanded">expanded or collapsed </param>
        protected override void OnExpandCollapsed(object isExpanded)
        {
             
            // create a tempory event for thread safe invocation
            OneNodeExpandOrCollapsed tempNodeExpanded = NodeExpandOrCollapsed;  
            
            // The event fires only while no children are loaded, so the handler can fill them in.
            // Once children exist, expanding or collapsing raises nothing. The local copy keeps
            // the handler from turning null between the check and the call.
            if (ChildNodes.Count == 0 && tempNodeExpanded != null)
            {
                tempNodeExpanded((bool)isExpanded, this);
            }
            // The flag is stored after the handler runs, so during the callback IsExpanded still
            // holds the previous state.
            m_isExpanded = (bool)isExpanded;
        }
    }
}

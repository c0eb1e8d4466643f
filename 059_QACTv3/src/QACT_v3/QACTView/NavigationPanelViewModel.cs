/*
 * Navigation tree model that builds table nodes through TableViewModelDataBase and forwards that
 * object's lookups to its own events, so the owner supplies names, modules and indices. On a
 * selection change it first asks SetDataToACDB to commit the current view, and on failure lets the
 * user return to the previous node. For a leaf node it then collects the persist ID, primary
 * indices and secondary indices by walking parent links, and raises NavigationTreeNodeSeletected.
 * m_curSelectedTreeNode remembers the last handled node so RefreshNavigationPanelViewModel can
 * replay that selection.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using QACT;
using QACT.QACTView;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace QACT_v3.QACTView
{
    class NavigationPanelViewModel : BaseNavigationPanelViewModel
    {
        TableViewModelDataBase m_tableViewModelDataBase;
        INavigationNodeViewModel m_curSelectedTreeNode;

        public event GETINDEXNAME GetIndexName;

        public event GetModuleName GetModuleName;

        public event GETSECONDAYINDICES GetSecondaryIndices;

        public event NavigationNodeSelected NavigationTreeNodeSeletected;

        public event GETADVANCEDONLYMODULES GetAdvancedModules;

        public event SetDataToACDBDelegate SetDataToACDB;

        /// <summary>
        /// Each forwarder below passes straight to the matching event on this class. Ref lists are
        /// handed through, so the owner's handler fills the caller's list.
        /// </summary>
        public NavigationPanelViewModel(DatabaseViewLayoutInfo layoutInfo, bool isBasicMode, bool isInstanceIdDisplayed)
        {
            m_tableViewModelDataBase = new TableViewModelDataBase(layoutInfo, isBasicMode, isInstanceIdDisplayed);
            m_tableViewModelDataBase.GetIndexName += TableViewModelDataBase_GetIndexName;
            m_tableViewModelDataBase.GetModuleName += TableViewModelDataBase_GetModuleName;
            m_tableViewModelDataBase.GetSecondaryIndices += TableViewModelDataBase_GetSecondaryIndices;
            m_tableViewModelDataBase.GetAdvancedOnlyModules += TableViewModelDataBase_GetAdvancedOnlyModules;
        }

        void TableViewModelDataBase_GetAdvancedOnlyModules(uint tblID, Dictionary<TABLE_INDEX, uint> selectedNavIndices, ref List<uint> basicModuleList)
        {
            GetAdvancedModules(tblID, selectedNavIndices, ref basicModuleList);
        }

        /// <summary>
        /// Reinitialises the database from the given tables and exposes its list as the tree's
        /// nodes.
        /// </summary>
        public void UpdateNavigationPanelViewModel(List<CalDataTable> calDataTables)
        {
            m_tableViewModelDataBase.Initialize(calDataTables);
            NavigationNodes = m_tableViewModelDataBase.TableViewModelsList;
        }

        /// <summary>
        /// When RefreshView returns true, the remembered node is cleared and nothing is replayed.
        /// Otherwise the last node is handled again as a fresh selection with no previous node,
        /// which skips the commit check. The method returns RefreshView's result.
        /// </summary>
        public bool RefreshNavigationPanelViewModel(List<CalDataTable> calDataTables, bool isBasicMode, bool isInstanceIdDisplayed)
        {
            if (m_tableViewModelDataBase.RefreshView(calDataTables, isBasicMode, isInstanceIdDisplayed))
            {
                m_curSelectedTreeNode = null;

                return true;
            }

            if (m_curSelectedTreeNode != null)
            {
                SelectedNodeChanged(null, m_curSelectedTreeNode);
            }           

            return false;
        }

        string TableViewModelDataBase_GetIndexName(TABLE_INDEX indexType, uint IndexValue)
        {
            return GetIndexName(indexType, IndexValue);
        }

        string TableViewModelDataBase_GetModuleName(uint tblID, Indices idx)
        {
            return GetModuleName(tblID, idx);
        }

        bool TableViewModelDataBase_GetSecondaryIndices(uint tblID, PrimaryIndices primeIdx, ref List<SecondaryIndices> secIdxList)
        {
            return GetSecondaryIndices(tblID, primeIdx, ref secIdxList);
        }

        /// <summary>
        /// previousSelectedNode is null on replay calls, which skips both the commit check and the
        /// deselection of an old node.
        /// </summary>
        public override void SelectedNodeChanged(INavigationNodeViewModel previousSelectedNode, INavigationNodeViewModel presentSelectedNode)
        {
            TreeViewModel previousNode = (TreeViewModel)previousSelectedNode;
            TreeViewModel presentNode = (TreeViewModel)presentSelectedNode;

            // Every time refresh the Tree View, we will call this function
            if (previousNode != null)
            {
                // Choosing Yes restores the old node's selection and stops, leaving the invalid
                // data in view to be fixed. Choosing No first handles the previous node as a fresh
                // selection without a commit check, then goes on to handle the new node.
                if (SetDataToACDB(false) == false)
                {
                    MessageBoxResult rst = MessageBox.Show("There is invalid data in the view.\r\n\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.", "Warning!",
                                                            MessageBoxButton.YesNo);

                    if (rst == MessageBoxResult.Yes)
                    {
                        presentNode.IsSelected = false;
                        previousNode.IsSelected = true;

                        // Update the m_curSelectedTreeNode to make progress for next change
                        m_curSelectedTreeNode = previousNode;

                        return;
                    }
                    else
                    {
                        SelectedNodeChanged(null, previousNode);
                    }
                }
            }

            uint selectedPersistId = 0;
            PrimaryIndices prevPrimeIdx = null;
            Dictionary<TABLE_INDEX, uint> prevSecIndices_dic = new Dictionary<TABLE_INDEX, uint>();
            Dictionary<TABLE_INDEX, uint> curSecIndices_dic = new Dictionary<TABLE_INDEX, uint>();

            // Only leaf nodes raise NavigationTreeNodeSeletected. Selecting a branch node only
            // updates the selection flags and the remembered node.
            if (!presentNode.HasChildNodes) // The only node we need to support is the table node or lowest node
            {
                INavigationNodeViewModel curNode = presentNode;

                // We have go through all the nodes to get the previous Primary indices
                while (curNode != null)
                {
                    // Walks from the leaf up through Parent and stops at the first Persist_ID
                    // node, taking its first value. Primary nodes feed prevPrimeIdx, which is
                    // overwritten at each one, so the primary node nearest the root below that
                    // stop wins. Other nodes feed curSecIndices_dic.
                    if (((TreeViewModel)curNode).NodeType == TABLE_INDEX.Persist_ID)
                    {
                        selectedPersistId = curNode.IDs.IdxValueList[0];
                        break;
                    }

                    if (((TreeViewModel)curNode).IsPrimary)
                    {
                        prevPrimeIdx = new PrimaryIndices(curNode.IDs.IdxValueList);
                        prevSecIndices_dic.Add(((TreeViewModel)curNode).NodeType, curNode.IDs.IdxValueList[0]);

                        // A Handset_RF_Mode node with at least two values also supplies
                        // Handset_RF_Path from its second value. An Upsell_Feature_Option node
                        // supplies Custom_Indice1 the same way. Add rejects a type that repeats
                        // along the path.
                        if (((TreeViewModel)curNode).NodeType == TABLE_INDEX.Handset_RF_Mode && curNode.IDs.IdxValueList.Length > 1)
                        {
                            prevSecIndices_dic.Add(TABLE_INDEX.Handset_RF_Path, curNode.IDs.IdxValueList[1]);
                        }

                        if (((TreeViewModel)curNode).NodeType == TABLE_INDEX.Upsell_Feature_Option && curNode.IDs.IdxValueList.Length > 1)
                        {
                            prevSecIndices_dic.Add(TABLE_INDEX.Custom_Indice1, curNode.IDs.IdxValueList[1]);
                        }
                    }
                    else
                    {
                        // On non-primary nodes, only Upsell_Feature_Option contributes a second
                        // key, Custom_Indice1. Handset_RF_Path is not added here.
                        curSecIndices_dic.Add(((TreeViewModel)curNode).NodeType, curNode.IDs.IdxValueList[0]);

                        if (((TreeViewModel)curNode).NodeType == TABLE_INDEX.Upsell_Feature_Option && curNode.IDs.IdxValueList.Length > 1)
                        {
                            curSecIndices_dic.Add(TABLE_INDEX.Custom_Indice1, curNode.IDs.IdxValueList[1]);
                        }
                    }

                    curNode = curNode.Parent;
                }

                // selectedPersistId stays 0 and prevPrimeIdx stays null when the path has no such
                // nodes.
                NavigationTreeNodeSeletected(selectedPersistId, prevPrimeIdx, prevSecIndices_dic, curSecIndices_dic);

                presentNode.IsSelected = true;
            }

            if (previousNode != null)
            {
                previousNode.IsSelected = false;
            }

            // Recorded for branch nodes too, so a later refresh replays whatever node was chosen
            // last.
            m_curSelectedTreeNode = presentSelectedNode;
        }
    }
}

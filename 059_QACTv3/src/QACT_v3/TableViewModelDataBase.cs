/*
 * Maintains the navigation tree of calibration data tables: one root node per visible table, with
 * deeper levels built only when a node is expanded. Initialize or RefreshView fills the root list
 * from the current tables. Each non-leaf node's expand event runs NodeExpandOrCollapsed, which
 * walks up to the root to collect the index values already chosen, asks the layout info which
 * index comes next, and has CreateNextLevelNavigationNodes add the matching children. RefreshView
 * reruns the same selection logic over subtrees that are already expanded through
 * RefreshOneTreeNode, adding missing children and pruning ones the data no longer supports. Index
 * names, secondary rows, module names and advanced-only modules come from the four events, which
 * need handlers before any expansion or refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using QACT.QACTView;

namespace QACT_v3
{
    namespace QACTView
    {
        /// <summary>
        /// Owns the root node collection, the current tables, the layout and the display flags.
        /// Every node it creates is a TreeViewModel, and the code casts INavigationNodeViewModel
        /// items back to that type throughout, so foreign node types in the list would throw
        /// InvalidCastException.
        /// </summary>
        class TableViewModelDataBase : INotifyPropertyChanged
        {
            /// <summary>
            /// Invoked without a null check whenever node text is built, so a handler must be
            /// attached before any node is expanded or refreshed. It receives an index type and a
            /// value and returns the label for that value.
            /// </summary>
            public event GETINDEXNAME GetIndexName;
            /// <summary>
            /// Asked for a module label from the table ID and the merged primary-plus-secondary
            /// indices. A null or empty result keeps the text that GetIndexName produced.
            /// </summary>
            public event GetModuleName GetModuleName;
            /// <summary>
            /// Fills the ref list with the secondary index rows stored for a table under a primary
            /// key. A false return skips the secondary level entirely, so no children are added or
            /// recorded.
            /// </summary>
            public event GETSECONDAYINDICES GetSecondaryIndices;      
            /// <summary>
            /// Fills the ref list with module values that basic mode hides, given the table ID and
            /// every index value chosen on the path. It is only invoked when the next level is
            /// MODULE_TYPE.
            /// </summary>
            public event GETADVANCEDONLYMODULES GetAdvancedOnlyModules;

            /// <summary>
            /// Read-only switch consulted only when refresh builds module nodes from primary
            /// indices; when true, the node text gets "&amp;" plus the GetIndexName text of the
            /// instance value.
            /// </summary>
            readonly bool SHOW_INSTANCE_ID_FOR_ALL_MODULES;
            /// <summary>
            /// When true, the secondary-index paths append "_" and the numeric instance ID to
            /// module node text. The constructor and every RefreshView set it, so a change relabels
            /// module nodes that are refreshed afterwards.
            /// </summary>
            bool m_showInstanceIdForAllModules;

            /// <summary>
            /// Read-only view of the root table nodes for binding. It wraps
            /// m_tableViewModelsInternalList, so inserts and removals made there reach listeners of
            /// this collection through its change notifications.
            /// </summary>
            public ReadOnlyObservableCollection<INavigationNodeViewModel> TableViewModelsList
            {
                get
                {
                    return m_tableViewModelsList;
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public TableViewModelDataBase(DatabaseViewLayoutInfo layoutInfo, bool isBasicMode, bool isInstanceIdDisplayed)
            {
                // The wrapper is built over the internal list once, here. Later code only mutates
                // the internal list and never reassigns either field, so the exposed view stays
                // live.
                this.m_tableViewModelsInternalList = new ObservableCollection<INavigationNodeViewModel>();
                this.m_tableViewModelsList = new ReadOnlyObservableCollection<INavigationNodeViewModel>(this.m_tableViewModelsInternalList);
                m_layoutInfo = layoutInfo;
                this.m_isBasicMode = isBasicMode;
                m_showInstanceIdForAllModules = isInstanceIdDisplayed;
            }
            /// <summary>
            /// Called at beginning to initialize navigation and data window treeviews
            /// </summary>
            /// <param name="calDataTables">a list containing one calibration data table in single mode or multiple data tables in compare mode</param>
            public void Initialize(List<CalDataTable> calDataTables)
            {
                // The tables are stored first because CreateNavigationTreeViewModel reads
                // m_curCalDataTblList, together with the m_isBasicMode value the constructor set.
                this.m_curCalDataTblList = calDataTables;
                CreateNavigationTreeViewModel();
            }

            /// <summary>
            /// refresh NavigationTreeView and DataWindowTreeView
            /// </summary>
            /// <param name="calDataTables">a list containing one calibration data table in single mode or multiple data tables in compare mode</param>
            /// <param name="isBasicMode">basic mode or advanced mode</param>
            /// <returns>true if data window view is changed; false otherwise</returns>
            public bool RefreshView(List<CalDataTable> calDataTables, bool isBasicMode, bool isInstanceIdDisplayed)
            {
                bool isDataWndVwChanged = false;
                // Mode, tables and the instance-ID flag are replaced before any node work, because
                // both CreateNavigationTreeViewModel and RefreshOneTreeNode read these fields.
                m_isBasicMode = isBasicMode;
                m_curCalDataTblList = calDataTables;
                m_showInstanceIdForAllModules = isInstanceIdDisplayed;

                if (this.m_tableViewModelsInternalList != null)
                {
                    if (isBasicMode)
                    {
                        // Basic mode only prunes roots: the 15 table IDs that
                        // CreateNavigationTreeViewModel also excludes are removed, and no new
                        // tables are added. A root's single ID value is its table ID. Iterating
                        // from the end keeps RemoveAt from shifting nodes that have not been
                        // visited yet; for example, removing index 3 of 5 leaves indices 0 to 2
                        // where they were for the next steps.
                        for (int tableIdx = m_tableViewModelsInternalList.Count - 1; tableIdx >= 0; tableIdx--)
                        {
                            uint tblID = m_tableViewModelsInternalList[tableIdx].IDs.IdxValueList[0];
                            if (tblID == 14 || tblID == 44 || tblID == 8 || tblID == 15 || 
                                tblID == 17 || tblID == 13 || tblID == 16 || tblID == 3 || 
                                tblID == 9 || tblID == 42 || tblID == 4 || tblID == 43 || 
                                tblID == 7 || tblID == 25 || tblID == 45)
                            {
                                m_tableViewModelsInternalList.RemoveAt(tableIdx);
                            }
                        }
                    }
                    else
                    {
                        // Advanced mode adds roots for tables not yet shown, including any removed
                        // earlier in basic mode. Existing roots are kept, so their expanded
                        // subtrees survive the switch.
                        CreateNavigationTreeViewModel();
                    }
                    // Each remaining root is refreshed recursively. The result is true if the
                    // RemoveChildNodes call for any node in any subtree returned true.
                    foreach (INavigationNodeViewModel oneTableViewModel in this.m_tableViewModelsInternalList)
                    {
                        if (RefreshOneTreeNode((TreeViewModel)oneTableViewModel))
                        {
                            isDataWndVwChanged = true;
                        }
                    }
                }
                return isDataWndVwChanged;
            }

            /// <summary>
            /// Refresh one tree node by removing node which is not available in navigation tree or by merging new nodes if not exist
            /// </summary>
            /// <param name="curTreeNodeModel">current node to be refreshed</param>
            /// <returns>true if data view window needs to be refreshed; false otherwise</returns>
            private bool RefreshOneTreeNode(TreeViewModel curTreeNodeModel)
            {
                var retVal = false;
                // Nodes that were never expanded, and leaves, have no children, so refresh only
                // touches subtrees the user has already opened. Their next level is still built
                // lazily when they are expanded.
                if (!curTreeNodeModel.HasChildNodes || curTreeNodeModel.ChildNodeList.Count == 0)
                {
                    return retVal;
                }
                UInt32 tblID = 0;
                Dictionary<TABLE_INDEX, UInt32> selectedIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();
                Dictionary<TABLE_INDEX, UInt32> selectedPrmryIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();
                Dictionary<TABLE_INDEX, UInt32> selectedScndryIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();
                INavigationNodeViewModel pModel;
                // Same upward walk as NodeExpandOrCollapsed. It starts at this node and stops at
                // the root (NodeType UNKNOWN, whose one ID is the table ID). Each node adds its
                // type and first ID to the full map and, by IsPrimary, to the primary or secondary
                // map. MODE nodes with two IDs also add FREQ_TYPE, and MODULE nodes with two IDs
                // also add INSTANCE, here in the primary map as well. Dictionary.Add throws on a
                // repeated key, so each index type may occur only once per path. Example:
                // root→MODE[2,5]→MODULE[7,1] yields {MODULE:7, INSTANCE:1, MODE:2, FREQ_TYPE:5}.
                for (pModel = curTreeNodeModel; pModel != null; pModel = pModel.Parent)
                {
                    if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.UNKNOWN)
                    {
                        tblID = pModel.IDs.IdxValueList[0];
                        break;
                    }
                    if (((TreeViewModel)pModel).IsPrimary)
                    {
                        selectedPrmryIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                        if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODE_TYPE && (pModel.IDs.IdxValueList.Length > 1))
                        {
                            selectedPrmryIndicesTypeValueDic.Add(TABLE_INDEX.FREQ_TYPE, pModel.IDs.IdxValueList[1]);
                        }
                        if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODULE_TYPE && (pModel.IDs.IdxValueList.Length > 1))
                        {
                            selectedPrmryIndicesTypeValueDic.Add(TABLE_INDEX.INSTANCE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                    else
                    {
                        selectedScndryIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                        if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODULE_TYPE && (pModel.IDs.IdxValueList.Length > 1))
                        {
                            selectedScndryIndicesTypeValueDic.Add(TABLE_INDEX.INSTANCE, pModel.IDs.IdxValueList[1]);
                        }
                    }

                    selectedIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                    if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODE_TYPE)
                    {
                        if (pModel.IDs.IdxValueList.Length > 1)
                        {
                            selectedIndicesTypeValueDic.Add(TABLE_INDEX.FREQ_TYPE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                    else if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODULE_TYPE)
                    {
                        if (pModel.IDs.IdxValueList.Length > 1)
                        {
                            selectedIndicesTypeValueDic.Add(TABLE_INDEX.INSTANCE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                }

                IndicesLayoutInfo tblLayoutInfo = null;
                // The table must have an entry in Tbl_IndicesInfo; otherwise TryGetValue leaves
                // tblLayoutInfo null and the next line throws.
                m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tblID, out tblLayoutInfo);
                // Records whether the layout lists INSTANCE as its own navigation level. That
                // decides whether module nodes, which already carry the instance as their second
                // ID, are the last real level.
                bool hasMdlInstnIdInfoInNavVw = tblLayoutInfo.NavViewIndicesInfoList.Find(item => item.Type == TABLE_INDEX.INSTANCE) != null;

                IndexLayoutInfo nextLevelIndxInfoShouldInView = null;
                bool isLeafNode = false;
                int nextLvlIndxInViewInfoLstIdx = 0;
                // The next level is the first layout entry whose type is not yet on the path. Its
                // children are leaves if that entry is the last one, or the second-to-last one
                // when INSTANCE is listed. Example: layout [MODE, MODULE, INSTANCE] with only MODE
                // chosen. MODULE sits at position 1 = 3 − 2 and INSTANCE is listed, so module
                // children get no expand handler and HasChildNodes false.
                foreach (IndexLayoutInfo oneIndxInfo in tblLayoutInfo.NavViewIndicesInfoList)
                {
                    uint tmpPearl = 0;
                    if (!selectedIndicesTypeValueDic.TryGetValue(oneIndxInfo.Type, out tmpPearl))
                    {
                        if (nextLevelIndxInfoShouldInView == null)
                        {
                            nextLevelIndxInfoShouldInView = oneIndxInfo;
                            if (nextLvlIndxInViewInfoLstIdx != tblLayoutInfo.NavViewIndicesInfoList.Count - 1 && 
                                    (!hasMdlInstnIdInfoInNavVw || nextLvlIndxInViewInfoLstIdx != tblLayoutInfo.NavViewIndicesInfoList.Count - 2))
                            {
                                break;
                            }
                            else
                            {
                                isLeafNode = true;
                                break;
                            }
                        }
                    }
                    ++nextLvlIndxInViewInfoLstIdx;
                }

                // When every layout level is already on the path, nothing is added or pruned here;
                // the loop at the end still visits any children.
                if (nextLevelIndxInfoShouldInView != null)
                {
                    List<uint> advancedOnlyModuleList = new List<uint>();
                    if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE)
                    {
                        GetAdvancedOnlyModules(tblID, selectedIndicesTypeValueDic, ref advancedOnlyModuleList);
                    }
                    // The table must still be among the current tables. If it is not, this subtree
                    // is left as it is, and the method returns false without visiting the
                    // children.
                    CalDataTable calDataTable = m_curCalDataTblList.Find(x => x.TableDefinition.TableID == tblID);
                    if (calDataTable == null)
                    {
                        return retVal;
                    }
                    bool isInstanceIdInPrimaryIndexFld;
                    int instanceIdIndex;
                    // GetIndexSequence gives the position of an index type in the table's primary
                    // or secondary value list and tells whether that type is primary. A SUCCESS
                    // result for INSTANCE means the table has an instance field at all.
                    bool isInstnceIdFldExisting = calDataTable.TableDefinition.GetIndexSequence(TABLE_INDEX.INSTANCE, out isInstanceIdInPrimaryIndexFld, out instanceIdIndex) == QSM_RESULT.SUCCESS;
                    int oemModuleTypeSeq;
                    bool isOEMModuleIndexField;
                    calDataTable.TableDefinition.GetIndexSequence(TABLE_INDEX.MODULE_TYPE, out isOEMModuleIndexField, out oemModuleTypeSeq);
                    // Collects one entry for each distinct child key the current data still
                    // supports. It is later handed to RemoveChildNodes so that children not listed
                    // can be dropped.
                    List<List<uint>> tableData = new List<List<uint>>();
                    if (nextLevelIndxInfoShouldInView.IsPrimary)
                    {
                        // A primary row is kept only if, for every chosen primary type, the value
                        // at that type's position equals the chosen value. When nothing has been
                        // chosen yet, every row passes. Several rows often share the next-level
                        // value, so ContainsAChild and the duplicate check below keep one node and
                        // one tableData entry per key.
                        foreach (PrimaryIndices calDataPrmryIndices in calDataTable.PrimaryIndicesList)
                        {
                            bool isDataMatched = true;
                            foreach (TABLE_INDEX tmpIndxType in selectedPrmryIndicesTypeValueDic.Keys)
                            {
                                int curIdxTpSeqInPrmryIndxLst = 0;
                                bool dummyVar = true;
                                calDataTable.TableDefinition.GetIndexSequence(tmpIndxType, out dummyVar, out curIdxTpSeqInPrmryIndxLst);
                                if (calDataPrmryIndices.IdxValueList[curIdxTpSeqInPrmryIndxLst] != selectedPrmryIndicesTypeValueDic[tmpIndxType])
                                {
                                    isDataMatched = false;
                                }
                            }
                            if (isDataMatched)
                            {
                                List<uint> newRowData = new List<uint>();
                                // Seq is the next level's position within the primary value list.
                                newRowData.Add(calDataPrmryIndices.IdxValueList[nextLevelIndxInfoShouldInView.Seq]);
                                string displayText = GetIndexName(nextLevelIndxInfoShouldInView.Type, calDataPrmryIndices.IdxValueList[nextLevelIndxInfoShouldInView.Seq]);
                                // When the table defines FREQ_TYPE among its primary indices, the
                                // frequency is read from the slot right after the mode, so one
                                // node covers a mode/frequency pair. For example, mode 3 with
                                // frequency 9 gives IDs [3, 9] and text name(3)&name(9).
                                if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODE_TYPE)
                                {
                                    bool isFreqIndexExist = false;
                                    foreach (TABLE_INDEX_INFO tmpPrmryIndxInfo in calDataTable.TableDefinition.PrimaryIndicesType)
                                    {
                                        if (tmpPrmryIndxInfo.TableIndex == TABLE_INDEX.FREQ_TYPE)
                                        {
                                            isFreqIndexExist = true;
                                            break;
                                        }
                                    }
                                    if (isFreqIndexExist)
                                    {
                                        UInt32 freqVal = calDataPrmryIndices.IdxValueList[nextLevelIndxInfoShouldInView.Seq + 1];
                                        newRowData.Add(freqVal);
                                        displayText += "&" + GetIndexName(TABLE_INDEX.FREQ_TYPE, freqVal);
                                    }
                                }
                                else if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE)
                                {
                                    // With INSTANCE among the primary indices, the instance value
                                    // sits right after the module and becomes the node's second
                                    // ID. The upward walk later reads it back as INSTANCE.
                                    bool isOemInstnIndxExist = false;
                                    foreach (TABLE_INDEX_INFO tmpPrmryIndxInfo in calDataTable.TableDefinition.PrimaryIndicesType)
                                    {
                                        if (tmpPrmryIndxInfo.TableIndex == TABLE_INDEX.INSTANCE)
                                        {
                                            isOemInstnIndxExist = true;
                                            break;
                                        }
                                    }
                                    if (isOemInstnIndxExist)
                                    {
                                        uint instanceIdVal = calDataPrmryIndices.IdxValueList[nextLevelIndxInfoShouldInView.Seq + 1];
                                        newRowData.Add(instanceIdVal);
                                        if (SHOW_INSTANCE_ID_FOR_ALL_MODULES)
                                        {
                                            displayText += "&" + GetIndexName(TABLE_INDEX.INSTANCE, instanceIdVal);
                                        }
                                    }                                    
                                }
                                // Only missing children are added; existing ones, together with
                                // their expanded subtrees, are kept. ContainsAChild is asked with
                                // both the text and the ID values.
                                if (!curTreeNodeModel.ContainsAChild(displayText, newRowData))
                                {
                                    IndicesList newIndices = new IndicesList(newRowData.ToArray());
                                    TreeViewModel newTableViewModel = new TreeViewModel(displayText, newIndices, curTreeNodeModel, nextLevelIndxInfoShouldInView.Type, true);
                                    // Leaf children get no expand handler and HasChildNodes false,
                                    // so RefreshOneTreeNode returns at once for them.
                                    if (!isLeafNode)
                                    {
                                        newTableViewModel.NodeExpandOrCollapsed += NodeExpandOrCollapsed;
                                    }
                                    else
                                    {
                                        newTableViewModel.HasChildNodes = false;
                                    }
                                    curTreeNodeModel.AddAChildViewModel(newTableViewModel);
                                }
                                bool isRowDupicated = false;
                                foreach (List<uint> rowData in tableData)
                                {
                                    // Rows are compared as sets through their symmetric
                                    // difference. [4, 1] and [1, 4] give an empty result and count
                                    // as one row. Because Except and Union drop repeats, [5, 5]
                                    // and [5] also count as equal.
                                    IEnumerable<uint> intersection = rowData.Except(newRowData).Union(newRowData.Except(rowData));
                                    if (intersection.ToList().Count == 0)
                                    {
                                        isRowDupicated = true;
                                        break;
                                    }
                                }
                                if (!isRowDupicated)
                                {
                                    tableData.Add(newRowData);
                                }
                            }
                        }
                    }
                    else // secondary indices
                    {
                        // The chosen primary values are packed, by position, into a PrimaryIndices
                        // key in the order the dictionary yields its keys. The GetSecondaryIndices
                        // handler then returns the secondary rows stored under that key.
                        List<UInt32> curLevelIndicesValues = new List<UInt32>();
                        foreach (TABLE_INDEX tmpIndxType in selectedPrmryIndicesTypeValueDic.Keys)
                        {
                            curLevelIndicesValues.Add(selectedPrmryIndicesTypeValueDic[tmpIndxType]);
                        }
                        var primaryIndices = new PrimaryIndices(curLevelIndicesValues.ToArray());

                        List<SecondaryIndices> associatedSecondaryIndicesList = null;
                        bool rlstSuccess = GetSecondaryIndices(tblID, primaryIndices, ref associatedSecondaryIndicesList);
                        if (rlstSuccess)
                        {
                            if (isInstnceIdFldExisting)
                            {
                                GetModuleIdToInstanceIdsMap(associatedSecondaryIndicesList, oemModuleTypeSeq, instanceIdIndex);
                            }
                            foreach (SecondaryIndices calDataSecondaryIndices in associatedSecondaryIndicesList)
                            {
                                Indices fullIndices;
                                // The full index joins the primary key with this secondary row.
                                // GetModuleName receives it to name the module.
                                calDataTable.TableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, calDataSecondaryIndices, out fullIndices);

                                if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE)
                                {
                                    uint moduleID = calDataSecondaryIndices.IdxValueList[(int)nextLevelIndxInfoShouldInView.Seq];
                                    // In basic mode, modules reported as advanced-only are
                                    // skipped. They are neither added nor entered into tableData.
                                    if (m_isBasicMode && advancedOnlyModuleList.Contains(moduleID))
                                    {
                                        continue;
                                    }
                                    // As on expansion, this module is hidden only when table 24
                                    // or 47 is among the loaded tables.
                                    if (moduleID == 70518 && m_curCalDataTblList.Find(x => x.TableDefinition.TableID == 24 || x.TableDefinition.TableID == 47) != null)
                                    {
                                        continue;
                                    }
                                }

                                bool isIndxValueMatched = true;
                                // A secondary row must match every chosen secondary value. The
                                // position GetIndexSequence returns for each type is applied to
                                // the secondary row's value list.
                                foreach (TABLE_INDEX tmpIndxType in selectedScndryIndicesTypeValueDic.Keys)
                                {
                                    int curIdxTpSeqInPrmryIndxLst = 0;
                                    bool dummyVar = false;
                                    calDataTable.TableDefinition.GetIndexSequence(tmpIndxType, out dummyVar, out curIdxTpSeqInPrmryIndxLst);
                                    if (calDataSecondaryIndices.IdxValueList[curIdxTpSeqInPrmryIndxLst] != selectedScndryIndicesTypeValueDic[tmpIndxType])
                                    {
                                        isIndxValueMatched = false;
                                    }
                                }

                                if (isIndxValueMatched)
                                {
                                    uint curNodeVal = calDataSecondaryIndices.IdxValueList[(int)nextLevelIndxInfoShouldInView.Seq];
                                    string displayText = GetIndexName(nextLevelIndxInfoShouldInView.Type, curNodeVal);
                                    List<uint> newRowData = new List<uint>();
                                    // Module nodes of tables with an instance field carry [module,
                                    // instance] as their IDs, with the instance taken from this
                                    // secondary row. The label is the handler's module name when
                                    // it gives one. For example, "ModA" with instance 2 becomes
                                    // "ModA_2" when m_showInstanceIdForAllModules is set.
                                    if ((nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE) 
                                        && (isInstnceIdFldExisting != false))
                                    {
                                        string tmpModuleName = GetModuleName(tblID, fullIndices);
                                        if (!string.IsNullOrEmpty(tmpModuleName))
                                        {
                                            displayText = tmpModuleName;
                                        }
                                        UInt32 tmpInstanceId = calDataSecondaryIndices.IdxValueList[instanceIdIndex];
                                        newRowData.Add(curNodeVal);
                                        newRowData.Add(tmpInstanceId);
                                        if (m_showInstanceIdForAllModules)
                                        {
                                            displayText += "_" + tmpInstanceId;
                                        }
                                    }
                                    else
                                    {
                                        newRowData.Add(curNodeVal);
                                    }
                                    if (!curTreeNodeModel.ContainsAChild(displayText, newRowData))
                                    {
                                        IndicesList newIndices = new IndicesList(newRowData.ToArray());
                                        TreeViewModel newTableViewModel = new TreeViewModel(displayText, newIndices, curTreeNodeModel, nextLevelIndxInfoShouldInView.Type, false);
                                        if (!isLeafNode)
                                        {
                                            newTableViewModel.NodeExpandOrCollapsed += NodeExpandOrCollapsed;
                                        }
                                        else
                                        {
                                            newTableViewModel.HasChildNodes = false;
                                        }
                                        // ContainsAChild failed, so an existing child with the
                                        // same IDs means only its text differs. For example,
                                        // toggling m_showInstanceIdForAllModules adds or drops the
                                        // "_" suffix while the IDs stay [module, instance]. That
                                        // child's text is updated before the add call.
                                        if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE && isInstnceIdFldExisting)
                                        {
                                            TreeViewModel existingChild = curTreeNodeModel.GetAChildViewModel(newTableViewModel.IDs);
                                            if (existingChild != null)
                                            {
                                                curTreeNodeModel.UpdateAChildViewModelDisplayText(newTableViewModel);
                                            }
                                        }
                                        curTreeNodeModel.AddAChildViewModel(newTableViewModel);
                                    }
                                    bool isRowDupicated = false;
                                    foreach (List<uint> rowData in tableData)
                                    {
                                        IEnumerable<uint> intersection = rowData.Except(newRowData).Union(newRowData.Except(rowData));
                                        if (intersection.ToList().Count == 0)
                                        {
                                            isRowDupicated = true;
                                            break;
                                        }
                                    }
                                    if (!isRowDupicated)
                                    {
                                        tableData.Add(newRowData);
                                    }
                                }
                            }
                        }
                    }


                    bool noNeedToRemove = false;
                    // Pruning is attempted only when there are more children than distinct
                    // supported keys, for example 4 children against 3 keys. This node reports
                    // true when RemoveChildNodes returns true.
                    if ((curTreeNodeModel.ChildNodeList.Count > tableData.Count))
                    {
                        noNeedToRemove = curTreeNodeModel.RemoveChildNodes(tableData);
                        if (noNeedToRemove)
                        {
                            retVal = true;
                        }
                    }
                }

                // continue to resolve child node first and then its sibling nodes
                foreach (INavigationNodeViewModel child in curTreeNodeModel.ChildNodeList)
                {
                    bool tmpVal = false;
                    // Every child is refreshed, even after a change has been found, so the whole
                    // opened subtree is brought up to date. Children just added have no children
                    // yet and return false at once.
                    tmpVal = RefreshOneTreeNode((TreeViewModel)child);
                    if (tmpVal)
                    {
                        retVal = true;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Find the top level table node with the given table ID
            /// </summary>
            /// <param name="tableId">table ID</param>
            /// <returns>the table node if found; null otherwise</returns>
            private TreeViewModel GetTableViewModelByID(uint tableId)
            {
                // Linear search over the roots by their single ID value, which is the table ID.
                // The cast assumes every root is a TreeViewModel.
                foreach (TreeViewModel tableViewModel in m_tableViewModelsList)
                {
                    if (tableViewModel.IDs.IdxValueList[0] == tableId)
                    {
                        return tableViewModel;
                    }
                }
                return null;
            }

            /// <summary>
            /// Create the table nodes of the navigation tree which are not yet existing, sorted by display text
            /// </summary>
            private void CreateNavigationTreeViewModel()
            {
                foreach (CalDataTable calDataTable in m_curCalDataTblList)
                {
                    uint tblID = calDataTable.TableDefinition.TableID;
                    // A table gets no root node if it has no primary rows, is hidden in any of the
                    // three ways, or is in the basic-mode exclusion list.
                    if (calDataTable.PrimaryIndicesList.Count == 0 || calDataTable.TableDefinition.IsHidden ||
                        calDataTable.TableDefinition.IsHiddenInNavigation || calDataTable.TableDefinition.HideExternal)
                    {
                        continue;
                    }
                    if (m_isBasicMode)
                    {
                        // These 15 IDs must stay identical to the list in RefreshView, which
                        // removes the same roots when the view switches to basic mode.
                        if (tblID == 14 || tblID == 44 || tblID == 8 || tblID == 15 || 
                            tblID == 17 || tblID == 13 || tblID == 16 || tblID == 3 || 
                            tblID == 9 || tblID == 42 || tblID == 4 || tblID == 43 || 
                            tblID == 7 || tblID == 25 || tblID == 45)
                        {
                            continue;
                        }
                    }
                    string tableName = calDataTable.TableDefinition.TableName;
                    // A root that already exists for this table is left untouched, so calling this
                    // again only adds roots for new tables.
                    TreeViewModel tableViewModel = GetTableViewModelByID(tblID);
                    if (tableViewModel == null)
                    {
                        IndicesList tableIndices = new IndicesList(new uint[] { tblID });
                        // Roots are the only nodes with NodeType UNKNOWN and no parent. Both
                        // upward walks stop at this type and read the table ID from the node's
                        // single ID value.
                        tableViewModel = new TreeViewModel("TABLE_" + tableName, tableIndices, null, TABLE_INDEX.UNKNOWN, true);
                        tableViewModel.NodeExpandOrCollapsed += NodeExpandOrCollapsed;
                        bool isInserted = false;
                        // The new root goes before the first root whose text compares greater
                        // under string.CompareTo, which is culture-sensitive, so the list stays
                        // sorted and equal texts go after existing ones. Example: with TABLE_A and
                        // TABLE_C present, TABLE_B is inserted at index 1, while TABLE_D finds no
                        // greater text and is appended.
                        for (int tableIdx = 0; tableIdx < m_tableViewModelsInternalList.Count; tableIdx++)
                        {
                            if (tableViewModel.DisplayText.CompareTo(m_tableViewModelsInternalList[tableIdx].DisplayText) < 0)
                            {
                                m_tableViewModelsInternalList.Insert(tableIdx, tableViewModel);
                                isInserted = true;
                                break;
                            }
                        }
                        if (!isInserted)
                        {
                            m_tableViewModelsInternalList.Add(tableViewModel);
                        }
                    }
                }
            }

            /// <summary>
            /// Expand node or collapse node event handler. Data window treeview needs to be updated in either case.
            /// </summary>
            /// <param name="isExpanded">true for expanded event; false for collapsed event</param>
            /// <param name="tvModel">current node</param>
            /// <returns>Nothing</returns>
            private void NodeExpandOrCollapsed(bool isExpanded, TreeViewModel tvModel)
            {
                // don't expand the tree automatically if it's a collapsed event
                if (isExpanded == false)
                {
                    return;
                }
                UInt32 tblID = 0;
                Dictionary<TABLE_INDEX, UInt32> selectedIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();
                Dictionary<TABLE_INDEX, UInt32> selectedPrmryIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();
                Dictionary<TABLE_INDEX, UInt32> selectedScndryIndicesTypeValueDic = new Dictionary<TABLE_INDEX, UInt32>();

                // Unlike the refresh walk, a primary MODULE node here adds no INSTANCE to the
                // primary map. MODE and MODULE nodes still add their second ID to the full map,
                // which is used to find the next level.
                for (INavigationNodeViewModel pModel = tvModel; pModel != null; pModel = pModel.Parent)
                {
                    if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.UNKNOWN)
                    {
                        tblID = pModel.IDs.IdxValueList[0];
                        break;
                    }

                    if (((TreeViewModel)pModel).IsPrimary)
                    {
                        selectedPrmryIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                        if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODE_TYPE && (pModel.IDs.IdxValueList.Length > 1))
                        {
                            selectedPrmryIndicesTypeValueDic.Add(TABLE_INDEX.FREQ_TYPE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                    else
                    {
                        selectedScndryIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                        if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODULE_TYPE && (pModel.IDs.IdxValueList.Length > 1))
                        {
                            selectedScndryIndicesTypeValueDic.Add(TABLE_INDEX.INSTANCE, pModel.IDs.IdxValueList[1]);
                        }
                    }

                    selectedIndicesTypeValueDic.Add(((TreeViewModel)pModel).NodeType, pModel.IDs.IdxValueList[0]);
                    if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODE_TYPE)
                    {
                        if (pModel.IDs.IdxValueList.Length > 1)
                        {
                            selectedIndicesTypeValueDic.Add(TABLE_INDEX.FREQ_TYPE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                    else if (((TreeViewModel)pModel).NodeType == TABLE_INDEX.MODULE_TYPE)
                    {
                        if (pModel.IDs.IdxValueList.Length > 1)
                        {
                            selectedIndicesTypeValueDic.Add(TABLE_INDEX.INSTANCE, pModel.IDs.IdxValueList[1]);
                        }
                    }
                }

                IndicesLayoutInfo tblLayoutInfo = null;
                // As in refresh, the table must have a layout entry, or the following line throws
                // on a null tblLayoutInfo.
                m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tblID, out tblLayoutInfo);
                bool hasMdlInstnIdInfoInNavVw = tblLayoutInfo.NavViewIndicesInfoList.Find(item => item.Type == TABLE_INDEX.INSTANCE) != null;

                IndexLayoutInfo nextLevelIndxInfoShouldInView = null;
                bool isOEMModuleTypeLeafNode = false;
                int nextLvlIndxInViewInfoLstIdx = 0;
                // The leaf rule is the same as in RefreshOneTreeNode, and the result is passed on
                // as isLeafNode.
                foreach (IndexLayoutInfo tmpInfo in tblLayoutInfo.NavViewIndicesInfoList)
                {
                    uint tmpPearl = 0;
                    if (!selectedIndicesTypeValueDic.TryGetValue(tmpInfo.Type, out tmpPearl))
                    {
                        if (nextLevelIndxInfoShouldInView == null)
                        {
                            nextLevelIndxInfoShouldInView = tmpInfo;                        
                            if (nextLvlIndxInViewInfoLstIdx != tblLayoutInfo.NavViewIndicesInfoList.Count - 1 && 
                                    (!hasMdlInstnIdInfoInNavVw || nextLvlIndxInViewInfoLstIdx != tblLayoutInfo.NavViewIndicesInfoList.Count - 2))
                            {
                                break;
                            }
                            else
                            {
                                isOEMModuleTypeLeafNode = true;
                                break;
                            }
                        }
                    }
                    ++nextLvlIndxInViewInfoLstIdx;
                }

                if (nextLevelIndxInfoShouldInView != null)
                {
                    List<uint> advancedOnlyModuleList = new List<uint>();
                    if (nextLevelIndxInfoShouldInView.Type == TABLE_INDEX.MODULE_TYPE)
                    {
                        // The advanced-only list is fetched only when modules are the next level.
                        // CreateNextLevelNavigationNodes uses it only in basic mode.
                        GetAdvancedOnlyModules(tblID, selectedIndicesTypeValueDic, ref advancedOnlyModuleList);
                    }
                    CreateNextLevelNavigationNodes(tblID, tvModel, selectedPrmryIndicesTypeValueDic, selectedScndryIndicesTypeValueDic, nextLevelIndxInfoShouldInView, advancedOnlyModuleList, isOEMModuleTypeLeafNode);
                }
                // else, this is the leaf node and nothing needs to be done here.
            }

            /// <summary>
            /// Create next level navigation tree nodes. This function will be called by nodes expanded event.
            /// </summary>
            /// <param name="tblID">Current Table ID</param>
            /// <param name="parent">Parent node</param>
            /// <param name="selectedPrmryIndicesTypeValueDic">primary indices and its value that are available for current selection</param>
            /// <param name="selectedScndryIndicesTypeValueDic">secondary indices and its value that are available for current selection</param>
            /// <param name="nextLevelIndexInfoShouldInNavView">the level indices will be next expanded from current node</param>
            /// <param name="advancedOnlyModuleList">advanced only modules; Only used when the next indices type is module type</param>
            /// <param name="isLeafNode">true if the current node will be the parent of the leaf nodes; false otherwise.</param>
            /// <returns>Nothing</returns>
            void CreateNextLevelNavigationNodes(uint tblID, TreeViewModel parent, 
                Dictionary<TABLE_INDEX, UInt32> selectedPrmryIndicesTypeValueDic, Dictionary<TABLE_INDEX, UInt32> selectedScndryIndicesTypeValueDic,
                IndexLayoutInfo nextLevelIndexInfoShouldInNavView, List<uint> advancedOnlyModuleList, bool isLeafNode)
            {
                // A table that is no longer in the current list gets no children.
                CalDataTable calDataTable = m_curCalDataTblList.Find(x => x.TableDefinition.TableID == tblID);
                if (calDataTable == null)
                {
                    return;
                }

                bool isInstanceIdInPrimaryIndexFld;
                int instanceIdIndex;
                bool isInstnceIdFldExisting = calDataTable.TableDefinition.GetIndexSequence(TABLE_INDEX.INSTANCE, out isInstanceIdInPrimaryIndexFld, out instanceIdIndex) == QSM_RESULT.SUCCESS;

                bool isOEMModuleTypeInPrimaryIndexFld;
                int oemModuleTypeSeq;
                calDataTable.TableDefinition.GetIndexSequence(TABLE_INDEX.MODULE_TYPE, out isOEMModuleTypeInPrimaryIndexFld, out oemModuleTypeSeq);

                if (nextLevelIndexInfoShouldInNavView.IsPrimary) // primary indices
                {
                    // Every primary row matching all chosen primary values yields one child. This
                    // loop does no duplicate check of its own before AddAChildViewModel.
                    foreach (PrimaryIndices calDataPrmryIndices in calDataTable.PrimaryIndicesList)
                    {
                        bool isIndxValueMatched = true;
                        foreach (TABLE_INDEX tmpIndxType in selectedPrmryIndicesTypeValueDic.Keys)
                        {
                            int curIdxTpSeqInPrmryIndxLst = 0;
                            bool dummyVar = true;
                            calDataTable.TableDefinition.GetIndexSequence(tmpIndxType, out dummyVar, out curIdxTpSeqInPrmryIndxLst);
                            if (calDataPrmryIndices.IdxValueList[curIdxTpSeqInPrmryIndxLst] != selectedPrmryIndicesTypeValueDic[tmpIndxType])
                            {
                                isIndxValueMatched = false;
                            }
                        }
                        if( isIndxValueMatched )
                        {
                            List<uint> tmpIndxValues = new List<uint>();
                            tmpIndxValues.Add(calDataPrmryIndices.IdxValueList[nextLevelIndexInfoShouldInNavView.Seq]);
                            string displayText = GetIndexName(nextLevelIndexInfoShouldInNavView.Type, calDataPrmryIndices.IdxValueList[nextLevelIndexInfoShouldInNavView.Seq]);
                            if (nextLevelIndexInfoShouldInNavView.Type == TABLE_INDEX.MODE_TYPE)
                            {
                                bool isFreqIndexExist = false;
                                foreach (TABLE_INDEX_INFO tmpPrmryIndxInfo in calDataTable.TableDefinition.PrimaryIndicesType)
                                {
                                    if (tmpPrmryIndxInfo.TableIndex == TABLE_INDEX.FREQ_TYPE )
                                    {
                                        isFreqIndexExist = true;
                                        break;
                                    }
                                }
                                if (isFreqIndexExist)
                                {
                                    UInt32 freqVal = calDataPrmryIndices.IdxValueList[nextLevelIndexInfoShouldInNavView.Seq + 1];
                                    tmpIndxValues.Add(freqVal);
                                    displayText += "&" + GetIndexName(TABLE_INDEX.FREQ_TYPE, freqVal);
                                }
                            }
                            
                            // For module nodes, the value right after the module becomes the
                            // second ID whenever the table has an instance field, whether that
                            // field is primary or secondary.
                            if (isInstnceIdFldExisting)
                            {
                                if (nextLevelIndexInfoShouldInNavView.Type == TABLE_INDEX.MODULE_TYPE)
                                {
                                    tmpIndxValues.Add(calDataPrmryIndices.IdxValueList[nextLevelIndexInfoShouldInNavView.Seq + 1]);
                                }
                            }
                            IndicesList newIndices = new IndicesList(tmpIndxValues.ToArray());
                            TreeViewModel newTableViewModel = new TreeViewModel(displayText, newIndices, parent, nextLevelIndexInfoShouldInNavView.Type, true);
                            if (!isLeafNode)
                            {
                                newTableViewModel.NodeExpandOrCollapsed += NodeExpandOrCollapsed;
                            }
                            else
                            {
                                newTableViewModel.HasChildNodes = false;
                            }
                            parent.AddAChildViewModel(newTableViewModel);
                        }
                    }
                }
                else // secondary indices
                {
                    // Builds the primary key from the chosen primary values, the same way as in
                    // RefreshOneTreeNode.
                    List<uint> curLevelIndicesValues = new List<uint>();
                    foreach (TABLE_INDEX tmpIndxType in selectedPrmryIndicesTypeValueDic.Keys)
                    {
                        curLevelIndicesValues.Add(selectedPrmryIndicesTypeValueDic[tmpIndxType]);
                    }
                    var curIndices = new PrimaryIndices(curLevelIndicesValues.ToArray());

                    List<SecondaryIndices> associatedSecondaryIndicesList = null;
                    if (GetSecondaryIndices(tblID, curIndices, ref associatedSecondaryIndicesList))
                    {
                        if (isInstnceIdFldExisting)
                        {
                            GetModuleIdToInstanceIdsMap(associatedSecondaryIndicesList, oemModuleTypeSeq, instanceIdIndex);
                        }
                        foreach (SecondaryIndices calDataSecondaryIndices in associatedSecondaryIndicesList)
                        {
                            Indices indices;
                            calDataTable.TableDefinition.MergePrimaryAndSecondaryToIndices(curIndices, calDataSecondaryIndices, out indices);
                            if (nextLevelIndexInfoShouldInNavView.Type == TABLE_INDEX.MODULE_TYPE)
                            {
                                uint tmpMdlTypeVal = calDataSecondaryIndices.IdxValueList[(int)nextLevelIndexInfoShouldInNavView.Seq];
                                // In basic mode, advanced-only modules get no node.
                                if (m_isBasicMode && advancedOnlyModuleList.Contains(tmpMdlTypeVal))
                                {
                                    continue;
                                }
                                // Module 70518 is skipped whenever table 24 or 47 is among the
                                // current tables.
                                if (tmpMdlTypeVal == 70518)
                                {
                                    CalDataTable lpMapTable = m_curCalDataTblList.Find(x => x.TableDefinition.TableID == 24 || x.TableDefinition.TableID == 47);
                                    if (lpMapTable != null)
                                    {
                                        continue;
                                    }
                                }
                            }
                            bool isIndxValueMatched = true;
                            foreach (TABLE_INDEX tmpIndxType in selectedScndryIndicesTypeValueDic.Keys)
                            {
                                int curIdxTpSeqInPrmryIndxLst = 0;
                                bool dummyVar = false;
                                calDataTable.TableDefinition.GetIndexSequence(tmpIndxType, out dummyVar, out curIdxTpSeqInPrmryIndxLst);
                                if (calDataSecondaryIndices.IdxValueList[curIdxTpSeqInPrmryIndxLst] != selectedScndryIndicesTypeValueDic[tmpIndxType])
                                {
                                    isIndxValueMatched = false;
                                }
                            }

                            if (isIndxValueMatched)
                            {
                                uint curNodeVal = calDataSecondaryIndices.IdxValueList[(int)nextLevelIndexInfoShouldInNavView.Seq];
                                string displayText = GetIndexName(nextLevelIndexInfoShouldInNavView.Type, curNodeVal);
                                IndicesList newIndices;
                                // The instance comes from the chosen primary values when the
                                // instance field is primary, which needs an INSTANCE entry in that
                                // map or a KeyNotFoundException follows. Otherwise it comes from
                                // this secondary row at the instance field's position.
                                if (nextLevelIndexInfoShouldInNavView.Type == TABLE_INDEX.MODULE_TYPE && isInstnceIdFldExisting != false)
                                {
                                    string tmpModuleName = GetModuleName(tblID, indices);
                                    if (!string.IsNullOrEmpty(tmpModuleName))
                                    {
                                        displayText = tmpModuleName;
                                    }
                                    uint tmpInstanceId;
                                    if (isInstanceIdInPrimaryIndexFld)
                                    {
                                        tmpInstanceId = selectedPrmryIndicesTypeValueDic[TABLE_INDEX.INSTANCE];
                                    }
                                    else
                                    {
                                        tmpInstanceId = calDataSecondaryIndices.IdxValueList[instanceIdIndex];
                                    }
                                    newIndices = new IndicesList(new uint[] { curNodeVal, tmpInstanceId });
                                    if (m_showInstanceIdForAllModules)
                                    {
                                        displayText += "_" + tmpInstanceId;
                                    }
                                }
                                else
                                {
                                    newIndices = new IndicesList(new uint[] { curNodeVal });
                                }
                                // Secondary children are created with IsPrimary false. The upward
                                // walks use that flag to route their values into the secondary
                                // map.
                                TreeViewModel newTableViewModel = new TreeViewModel(displayText, newIndices, parent, nextLevelIndexInfoShouldInNavView.Type, false);

                                if (!isLeafNode)
                                {
                                    newTableViewModel.NodeExpandOrCollapsed += NodeExpandOrCollapsed;
                                }
                                else
                                {
                                    newTableViewModel.HasChildNodes = false;
                                }
                                parent.AddAChildViewModel(newTableViewModel);
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Groups the secondary rows' instance IDs by module ID, keeping each instance once and
            /// in first-seen order. For example, rows (7,1), (7,2), (7,1), (9,1) give {7: [1, 2],
            /// 9: [1]}. Both positions index each row's value list directly, so they must be valid
            /// for every row.
            /// </summary>
            static Dictionary<uint, IList<uint>> GetModuleIdToInstanceIdsMap(List<SecondaryIndices> sndryIndicesList, int moduleIdSequenceNumber, int instanceIdSequenceNumber)
            {
                Dictionary<uint, IList<uint>> moduleIdToInstanceIdsMap = new Dictionary<uint, IList<uint>>();
                foreach (SecondaryIndices sndryIndices in sndryIndicesList)
                {
                    uint moduleId = sndryIndices.IdxValueList[moduleIdSequenceNumber];
                    uint instanceId = sndryIndices.IdxValueList[instanceIdSequenceNumber];
                    if (!moduleIdToInstanceIdsMap.ContainsKey(moduleId))
                    {
                        moduleIdToInstanceIdsMap.Add(moduleId, new List<uint>());
                    }
                    if (!moduleIdToInstanceIdsMap[moduleId].Contains(instanceId))
                    {
                        moduleIdToInstanceIdsMap[moduleId].Add(instanceId);
                    }
                }
                return moduleIdToInstanceIdsMap;
            }

            #region member variables
            /// <summary>
            /// Root table nodes in display order. Only this class inserts or removes items, and it
            /// does so through this list.
            /// </summary>
            private ObservableCollection<INavigationNodeViewModel> m_tableViewModelsInternalList;
            private ReadOnlyObservableCollection<INavigationNodeViewModel> m_tableViewModelsList;
            /// <summary>
            /// The tables of the current view, replaced by Initialize and RefreshView and searched
            /// by table ID at every build step.
            /// </summary>
            List<CalDataTable> m_curCalDataTblList;
            /// <summary>
            /// Layout per table ID: the ordered navigation levels whose types, IsPrimary flags and
            /// Seq positions drive every build and refresh.
            /// </summary>
            DatabaseViewLayoutInfo m_layoutInfo;
            /// <summary>
            /// When true, the 15 excluded tables get no root, and modules reported as advanced-only
            /// are skipped.
            /// </summary>
            bool m_isBasicMode;
            #endregion
        }
    }
}

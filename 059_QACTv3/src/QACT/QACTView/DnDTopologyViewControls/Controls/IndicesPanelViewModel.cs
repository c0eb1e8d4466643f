/*
 * Builds and maintains a chain of cascading index selectors for one table. Each IndiceViewModel
 * lists the entries for one index type, and each IndiceEntryViewModel links through
 * NextIndiceViewModel to the level for the next type, so the levels form a tree rooted at
 * CurrentIndiceViewModel. The Update methods merge lists of index tuples into that tree, and
 * InitializeViewModel(persist_dic) then walks down the selected path, filling the visible level
 * list and m_curSelectedIndicesMap. When a level's selection changes, OnIndiceSelectionChanged
 * asks SetDataToACDB subscribers to allow it, rebuilds the visible levels below, and raises
 * IndicesItemChanged with the selection map. The other Initialize methods build flat panels for
 * app types or volume steps, or assemble levels taken from other panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels;
using ResourcesLibrary;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// IndicesPanelViewModel
    /// </summary>
    public class IndicesPanelViewModel : BaseIndicePanelViewModel
    {

        /// <summary>
        /// Subscribers of GetIndexName. The Update methods invoke this delegate directly to turn an
        /// index type and value into the display name of each new entry. A handler must therefore
        /// be attached before any Update call adds an entry.
        /// </summary>
        GETINDEXNAME m_GetIndexNameDelegate;
        public event GETINDEXNAME GetIndexName
        {
            add { m_GetIndexNameDelegate += value; }
            remove { m_GetIndexNameDelegate -= value; }
        }

        /// <summary>
        /// Subscribers of IndicesItemChanged. OnIndiceSelectionChanged invokes them with the whole
        /// selection map after a change has been applied, and skips the call when none are
        /// attached.
        /// </summary>
        IndicesViewItemChanged m_IndicesViewItemChangedDelegate;
        public event IndicesViewItemChanged IndicesItemChanged
        {
            add { m_IndicesViewItemChangedDelegate += value; }
            remove { m_IndicesViewItemChangedDelegate -= value; }
        }

        /// <summary>
        /// Subscribers of SetDataToACDB. OnIndiceSelectionChanged calls them with false before
        /// applying a selection, and a false result stops the change before the map or the visible
        /// levels are touched. As with any multicast delegate that returns a value, only the last
        /// handler's result is seen.
        /// </summary>
        SetDataToACDBDelegate m_SetDataToACDBDelegate;
        public event SetDataToACDBDelegate SetDataToACDB
        {
            add { m_SetDataToACDBDelegate += value; }
            remove { m_SetDataToACDBDelegate -= value; }
        }

        /// <summary>
        /// Root level of the index tree. Once it is set, each Update call merges into this same
        /// object instead of building a new root. ClearIndices empties its entries but keeps the
        /// object itself.
        /// </summary>
        IndiceViewModel m_currentIndiceViewModel;
        internal IndiceViewModel CurrentIndiceViewModel
        {
            get
            {
                return m_currentIndiceViewModel;
            }
            // Raising the notification on every assignment lets bindings to the root refresh, even
            // when the same object is assigned again at the end of an Update call.
            set
            {
                m_currentIndiceViewModel = value;
                RaisePropertyChanged("CurrentIndiceViewModel");
            }
        }

        /// <summary>
        /// Holds the per-table layout that the Update methods read to learn the order, names, types
        /// and tuple positions of each table's index levels.
        /// </summary>
        ViewLayoutInfo m_layoutInfo;
        /// <summary>
        /// Maps each index type to the value currently selected at its level.
        /// InitializeViewModel(persist_dic) rebuilds it, and OnIndiceSelectionChanged updates it
        /// and also reads it as the last choice per type when lower levels are re-selected.
        /// CurSelectedIndices exposes this same instance.
        /// </summary>
        Dictionary<TABLE_INDEX, uint> m_curSelectedIndicesMap;
        internal Dictionary<TABLE_INDEX, uint> CurSelectedIndices { get {return m_curSelectedIndicesMap; } }
        internal IndicesPanelViewModel(ViewLayoutInfo layoutInfo, Orientation orientation = Orientation.Horizontal)
            : base(orientation)
        {
            m_layoutInfo = layoutInfo;
            m_curSelectedIndicesMap = new Dictionary<TABLE_INDEX, uint>();
        }

        /// <summary>
        /// Beyond the base clearing, this detaches every root entry from its child level and then
        /// empties the root. Deeper levels are only reachable through root entries, so they drop
        /// out of the tree, and the next Update rebuilds them under the same root object.
        /// </summary>
        public override void ClearIndices()
        {
            base.ClearIndices();
            if (null != m_currentIndiceViewModel)
            {
                foreach (IndiceEntryViewModel ent in m_currentIndiceViewModel.IndiceEntries)
                {
                    ent.NextIndiceViewModel = null;
                }
                m_currentIndiceViewModel.ClearIndiceEntries();
            }
        }


        /// <summary>
        /// UpdateIndicesViewModel
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="scndIndicesList"></param>
        /// <param name="idNameMap"></param>
        /// <param name="tableIdxMap"></param>
        public void UpdateIndicesViewModel(uint tableId, List<SecondaryIndices> scndIndicesList, Dictionary<TABLE_INDEX, string> idNameMap = null, Dictionary<TABLE_INDEX, TABLE_INDEX> tableIdxMap = null)
        {
            // A null or empty tuple list returns at once and leaves the tree as it was.
            if (scndIndicesList == null || scndIndicesList.Count == 0) return;

            // Get Table Indices infomation
            IndicesLayoutInfo indicesLayoutInfo = null;
            // The table's layout supplies IndicesViewIndicesInfoList, whose order is the display
            // order of the levels. Each item carries Type, Name and Seq, the position of that
            // index inside a tuple's IdxValueList.
            m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tableId, out indicesLayoutInfo);
            if (indicesLayoutInfo.IndicesViewIndicesInfoList == null || indicesLayoutInfo.IndicesViewIndicesInfoList.Count == 0) return;

            IndiceViewModel newViewModel;
            // The root is created only when none exists yet. Later calls add to the existing root,
            // so repeated calls with different lists accumulate entries.
            if (null == CurrentIndiceViewModel)
            {
                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                // A first level of type MODULE is built collapsed; otherwise it is visible.
                if (indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type == TABLE_INDEX.MODULE)
                    vis = System.Windows.Visibility.Collapsed;

                string IndicenName="";
                // The label comes from idNameMap when it is given and has the type; otherwise the
                // layout Name is used.
                if (idNameMap != null && idNameMap.ContainsKey(indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type))
                {
                    IndicenName = idNameMap[indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type];
                }
                else
                {
                    IndicenName = indicesLayoutInfo.IndicesViewIndicesInfoList[0].Name;
                }
                TABLE_INDEX idx;
                // tableIdxMap can replace the type stored on the level. Both maps are keyed by the
                // layout type, and entry names are still requested with the layout type.
                if (tableIdxMap != null && tableIdxMap.ContainsKey(indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type))
                {
                    idx = tableIdxMap[indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type];
                }
                else
                {
                    idx = indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type;
                }
                newViewModel = new IndiceViewModel(IndicenName, idx, vis, OnIndiceSelectionChanged);
            }
            else
            {                
                newViewModel = CurrentIndiceViewModel;
            }

            IndiceViewModel viewModel = null;
            // Each tuple walks down from the root. At level j it reads the value at that level's
            // Seq, finds or creates the entry with that value, then steps into that entry's child
            // level. Example: levels A(Seq 0) and B(Seq 2) with tuples (1,x,5) and (1,y,7). The
            // first tuple creates A-entry 1 with a B child holding 5. The second finds A-entry 1
            // and adds 7 to the same child, so B shows 5 and 7 under A=1.
            for (int i = 0; i < scndIndicesList.Count; i++)
            {
                viewModel = newViewModel;
                var indices = scndIndicesList[i];
                for (int j = 0; j < indicesLayoutInfo.IndicesViewIndicesInfoList.Count; j++)
                {
                    var curIndex = indicesLayoutInfo.IndicesViewIndicesInfoList[j];
                    // Seq maps display order to tuple position, so the level order can differ from
                    // the order of values in IdxValueList.
                    uint indiceIdValue = indices.IdxValueList[(int)curIndex.Seq];

                    IndiceEntryViewModel tmpEntry = null;
                    // A linear search by value. If several entries had the same value, the last
                    // one found is used.
                    foreach (IndiceEntryViewModel ent in viewModel.IndiceEntries)
                    {
                        if (ent.IndiceValue == indiceIdValue)
                        {
                            tmpEntry = ent;
                        }
                    }
                    // Only a value not yet present at this level gets a name lookup and a child
                    // level. An existing entry is reused together with its whole subtree.
                    if (null == tmpEntry)
                    {
                        String indiceName = m_GetIndexNameDelegate(curIndex.Type, indiceIdValue);
                        tmpEntry = new IndiceEntryViewModel(indiceName, (int)indiceIdValue, viewModel);
                        viewModel.AddIndiceEntryIfNotExists(tmpEntry);

                        // Do not create the next for the last one!
                        if (indicesLayoutInfo.IndicesViewIndicesInfoList.Count - 1 > j)
                        {
                            // The child level is described by the layout item that follows level
                            // j. For the last level no child is made, so its entries end the
                            // chain.
                            int nextIndex = -1;
                            nextIndex = j + 1;
                            if (nextIndex > 0)
                            {
                                IndexLayoutInfo nextIndexInfo = indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex];
                                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                                // Child levels of type CAL_ID, COPP_ID, POPP_ID, ASM_ID, PASM_ID
                                // or MODULE are built collapsed. They are still part of the tree,
                                // and the walks in InitializeViewModel and
                                // OnIndiceSelectionChanged still select in them.
                                if (indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.CAL_ID ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.COPP_ID ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.POPP_ID ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.ASM_ID ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.PASM_ID ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type == TABLE_INDEX.MODULE)
                                    vis = System.Windows.Visibility.Collapsed;
                                // The guard keeps any child level the entry already has rather
                                // than replacing it.
                                if (null == tmpEntry.NextIndiceViewModel)
                                {
                                    string IndicenName = "";
                                    if (idNameMap != null && idNameMap.ContainsKey(indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type))
                                    {
                                        IndicenName = idNameMap[indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type];
                                    }
                                    else
                                    {
                                        IndicenName = indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Name;
                                    }
                                    TABLE_INDEX idx;
                                    if (tableIdxMap != null && tableIdxMap.ContainsKey(indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type))
                                    {
                                        idx = tableIdxMap[indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type];
                                    }
                                    else
                                    {
                                        idx = indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type;
                                    }
                                    tmpEntry.NextIndiceViewModel = new IndiceViewModel(IndicenName, idx,
                                        vis, OnIndiceSelectionChanged);
                                }
                            }
                        }
                    }

                    // Descends one level for the current tuple. For entries on the last level this
                    // is null, which happens exactly when the inner loop ends.
                    viewModel = tmpEntry.NextIndiceViewModel;
                }
            }

            // Assigning the root again raises the notification, whether or not a new root was
            // made.
            CurrentIndiceViewModel = newViewModel;
        }

        /// <summary>
        /// UpdateIndicesViewModel
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="indicesList"></param>
        /// <param name="idNameMap"></param>
        public void UpdateIndicesViewModel(uint tableId, List<Indices> indicesList, Dictionary<TABLE_INDEX, string> idNameMap = null)
        {
            // Same merge as the overload above, but each tuple is an Indices dictionary keyed by
            // index type. The levels come from IndicesInSeq, every child level is visible, and
            // there is no type substitution.
            if (indicesList == null || indicesList.Count == 0) return;

            // Get Table Indices infomation
            IndicesLayoutInfo indicesLayoutInfo = null;
            m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tableId, out indicesLayoutInfo);
            if (indicesLayoutInfo.IndicesInSeq == null || indicesLayoutInfo.IndicesInSeq.Count == 0) return;

            IndiceViewModel newViewModel;
            if (null == CurrentIndiceViewModel)
            {
                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                if (indicesLayoutInfo.IndicesInSeq[0] == TABLE_INDEX.MODULE)
                    vis = System.Windows.Visibility.Collapsed;

                string IndicenName="";
                if (idNameMap != null && idNameMap.ContainsKey(indicesLayoutInfo.IndicesInSeq[0]))
                {
                    IndicenName = idNameMap[indicesLayoutInfo.IndicesInSeq[0]];
                }
                else
                {
                    // Without an idNameMap entry, the label is the enum member name.
                    IndicenName = indicesLayoutInfo.IndicesInSeq[0].ToString();
                }
                newViewModel = new IndiceViewModel(IndicenName, 
                        indicesLayoutInfo.IndicesInSeq[0], vis, OnIndiceSelectionChanged);
            }
            else
            {                
                newViewModel = CurrentIndiceViewModel;
            }

            IndiceViewModel viewModel = null;
            for (int i = 0; i < indicesList.Count; i++)
            {
                viewModel = newViewModel;
                for (int j = 0; j < indicesLayoutInfo.IndicesInSeq.Count; j++)
                {
                    TABLE_INDEX key = indicesLayoutInfo.IndicesInSeq[j];
                    // The value is read by type from the tuple's dictionary. Every tuple needs a
                    // key for each type in IndicesInSeq, or the indexer throws
                    // KeyNotFoundException.
                    uint indiceIdValue = indicesList[i].IndicesList[key];

                    IndiceEntryViewModel tmpEntry = null;
                    foreach (IndiceEntryViewModel ent in viewModel.IndiceEntries)
                    {
                        if (ent.IndiceValue == indiceIdValue)
                        {
                            tmpEntry = ent;
                        }
                    }
                    if (null == tmpEntry)
                    {
                        String indiceName = m_GetIndexNameDelegate(key, indiceIdValue);
                        tmpEntry = new IndiceEntryViewModel(indiceName, (int)indiceIdValue, viewModel);
                        viewModel.AddIndiceEntryIfNotExists(tmpEntry);

                        // Do not create the next for the last one!
                        if (indicesLayoutInfo.IndicesInSeq.Count - 1 > j)
                        {
                            int nextIndex = -1;
                            nextIndex = j + 1;
                            if (nextIndex > 0)
                            {
                                // Unlike the other overloads, child levels here are always
                                // visible.
                                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                                if (null == tmpEntry.NextIndiceViewModel)
                                {
                                    string IndicenName="";
                                    if (idNameMap != null && idNameMap.ContainsKey(indicesLayoutInfo.IndicesInSeq[nextIndex]))
                                    {
                                        IndicenName = idNameMap[indicesLayoutInfo.IndicesInSeq[nextIndex]];
                                    }
                                    else
                                    {
                                        IndicenName = indicesLayoutInfo.IndicesInSeq[nextIndex].ToString();
                                    }
                                    tmpEntry.NextIndiceViewModel = new IndiceViewModel(IndicenName, indicesLayoutInfo.IndicesInSeq[nextIndex], 
                                        vis, OnIndiceSelectionChanged);
                                }
                            }
                        }
                    }

                    viewModel = tmpEntry.NextIndiceViewModel;
                }
            }

            CurrentIndiceViewModel = newViewModel;
        }

        /// <summary>
        /// UpdateDependentIndicesViewModel
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="scndIndicesList"></param>
        /// <param name="indicesToShow"></param>
        /// <param name="moduleList"></param>
        public void UpdateDependentIndicesViewModel(uint tableId, List<SecondaryIndices> scndIndicesList, 
            List<TABLE_INDEX> indicesToShow, List<uint> moduleList)
        {
            // Merges only tuples whose MODULE value appears in moduleList. The levels come from
            // IndicesViewDependentIndicesInfoList, and a level is visible only when its type is in
            // indicesToShow.
            if (scndIndicesList == null || scndIndicesList.Count == 0) return;

            // Get Table Indices infomation
            IndicesLayoutInfo indicesLayoutInfo = null;
            m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tableId, out indicesLayoutInfo);
            if (indicesLayoutInfo.IndicesViewDependentIndicesInfoList == null || indicesLayoutInfo.IndicesViewDependentIndicesInfoList.Count == 0) return;

            IndiceViewModel newViewModel;
            if (null == CurrentIndiceViewModel)
            {
                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                // Types missing from indicesToShow still get a level; it is only collapsed.
                if (!indicesToShow.Contains(indicesLayoutInfo.IndicesViewDependentIndicesInfoList[0].Type))
                    vis = System.Windows.Visibility.Collapsed;

                // Labels here always come from the layout Name; there is no name map.
                newViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewDependentIndicesInfoList[0].Name, 
                        indicesLayoutInfo.IndicesViewDependentIndicesInfoList[0].Type, vis, OnIndiceSelectionChanged);
            }
            else
            {
                newViewModel = CurrentIndiceViewModel;
            }

            IndiceViewModel viewModel = null;
            // The MODULE position is taken from the main IndicesViewIndicesInfoList, so the
            // dependent list does not have to contain MODULE itself.
            var idxModuleID = indicesLayoutInfo.IndicesViewIndicesInfoList.Find(x => x.Type == TABLE_INDEX.MODULE);
            for (int i = 0; i < scndIndicesList.Count; i++)
            {
                // Example: with moduleList {10}, a tuple holding 10 at the MODULE position is
                // merged, while one holding 11 is skipped entirely and adds no entries at any
                // level.
                bool isValid = moduleList.Contains(scndIndicesList[i].IdxValueList[(int)idxModuleID.Seq]);

                if (isValid)
                {
                    viewModel = newViewModel;
                    for (int j = 0; j < indicesLayoutInfo.IndicesViewDependentIndicesInfoList.Count; j++)
                    {
                        var curIndex = indicesLayoutInfo.IndicesViewDependentIndicesInfoList[j];
                        uint indiceIdValue = scndIndicesList[i].IdxValueList[(int)curIndex.Seq];

                        IndiceEntryViewModel tmpEntry = null;
                        foreach (IndiceEntryViewModel ent in viewModel.IndiceEntries)
                        {
                            if (ent.IndiceValue == indiceIdValue)
                            {
                                tmpEntry = ent;
                            }
                        }
                        if (null == tmpEntry)
                        {
                            String indiceName = m_GetIndexNameDelegate(curIndex.Type, indiceIdValue);
                            tmpEntry = new IndiceEntryViewModel(indiceName, (int)indiceIdValue, viewModel);
                            viewModel.AddIndiceEntryIfNotExists(tmpEntry);

                            // Do not create the next for the last one!
                            if (indicesLayoutInfo.IndicesViewDependentIndicesInfoList.Count - 1 > j)
                            {
                                int nextIndex = -1;
                                nextIndex = j + 1;
                                if (nextIndex > 0)
                                {
                                    System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                                    // The visibility of a child level follows indicesToShow in the
                                    // same way as the root's.
                                    if (!indicesToShow.Contains(indicesLayoutInfo.IndicesViewDependentIndicesInfoList[nextIndex].Type))
                                        vis = System.Windows.Visibility.Collapsed;
                                    if (null == tmpEntry.NextIndiceViewModel)
                                    {
                                        tmpEntry.NextIndiceViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewDependentIndicesInfoList[nextIndex].Name, 
                                            indicesLayoutInfo.IndicesViewDependentIndicesInfoList[nextIndex].Type, 
                                            vis, OnIndiceSelectionChanged);
                                    }
                                }
                            }
                        }

                        viewModel = tmpEntry.NextIndiceViewModel;
                    }
                }
            }

            CurrentIndiceViewModel = newViewModel;
        }

        /// <summary>
        /// UpdateIndicesViewModel
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="indicesList"></param>
        /// <param name="indicesToShow"></param>
        /// <param name="moduleList"></param>
        public void UpdateIndicesViewModel(uint tableId,List<Indices> indicesList, 
            List<TABLE_INDEX> indicesToShow, List<uint> moduleList)
        {
            // Same module filtering and indicesToShow visibility as
            // UpdateDependentIndicesViewModel, but for Indices dictionaries and the main
            // IndicesViewIndicesInfoList level order.
            if (indicesList == null || indicesList.Count == 0) return;

            // Get Table Indices infomation
            IndicesLayoutInfo indicesLayoutInfo = null;
            m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tableId, out indicesLayoutInfo);
            if (indicesLayoutInfo.IndicesViewIndicesInfoList == null || indicesLayoutInfo.IndicesViewIndicesInfoList.Count == 0) return;

            IndiceViewModel newViewModel;
            if (null == CurrentIndiceViewModel)
            {
                System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                if (!indicesToShow.Contains(indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type))
                    vis = System.Windows.Visibility.Collapsed;
                newViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewIndicesInfoList[0].Name, 
                        indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type, vis, OnIndiceSelectionChanged);
            }
            else
            {
                newViewModel = CurrentIndiceViewModel;
            }

            IndiceViewModel viewModel = null;
            var idxModuleID = indicesLayoutInfo.IndicesViewIndicesInfoList.Find(x => x.Type == TABLE_INDEX.MODULE);
            for (int i = 0; i < indicesList.Count; i++)
            {
                // The module test reads the MODULE key directly from the tuple, so each tuple
                // needs a MODULE entry.
                bool isValid = moduleList.Contains(indicesList[i].IndicesList[TABLE_INDEX.MODULE]);

                if (isValid)
                {
                    viewModel = newViewModel;
                    for (int j = 0; j < indicesLayoutInfo.IndicesViewIndicesInfoList.Count; j++)
                    {
                        var curIndex = indicesLayoutInfo.IndicesViewIndicesInfoList[j];
                        TABLE_INDEX key = curIndex.Type;
                        // Values are read by each level's type, so every tuple must hold a key for
                        // every level type.
                        uint indiceIdValue = indicesList[i].IndicesList[key];

                        IndiceEntryViewModel tmpEntry = null;
                        foreach (IndiceEntryViewModel ent in viewModel.IndiceEntries)
                        {
                            if (ent.IndiceValue == indiceIdValue)
                            {
                                tmpEntry = ent;
                            }
                        }
                        if (null == tmpEntry)
                        {
                            String indiceName = m_GetIndexNameDelegate(key, indiceIdValue);
                            tmpEntry = new IndiceEntryViewModel(indiceName, (int)indiceIdValue, viewModel);
                            viewModel.AddIndiceEntryIfNotExists(tmpEntry);

                            // Do not create the next for the last one!
                            if (indicesLayoutInfo.IndicesViewIndicesInfoList.Count - 1 > j)
                            {
                                int nextIndex = -1;
                                nextIndex = j + 1;
                                if (nextIndex > 0)
                                {
                                    System.Windows.Visibility vis = System.Windows.Visibility.Visible;
                                    if (!indicesToShow.Contains(indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type))
                                        vis = System.Windows.Visibility.Collapsed;
                                    if (null == tmpEntry.NextIndiceViewModel)
                                    {
                                        // New child levels take their label and type straight from
                                        // the layout item for the next level.
                                        tmpEntry.NextIndiceViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Name, 
                                            indicesLayoutInfo.IndicesViewIndicesInfoList[nextIndex].Type, 
                                            vis, OnIndiceSelectionChanged);
                                    }
                                }
                            }
                        }

                        viewModel = tmpEntry.NextIndiceViewModel;
                    }
                }
            }

            CurrentIndiceViewModel = newViewModel;
        }

        /// <summary>
        /// InitializeViewModel
        /// </summary>
        /// <param name="viewModelsToMerge"></param>
        /// <param name="indicesToAdd"></param>
        public void InitializeViewModel(List<IndicesPanelViewModel> viewModelsToMerge, List<TABLE_INDEX> indicesToAdd)
        {
            // Clear previous ViewModels 
            m_indiceViewModelsList.Clear();
            // The visible levels and the selection map are cleared first. This method never
            // refills the map, so CurSelectedIndices stays empty afterwards until a selection
            // change writes into it.
            m_curSelectedIndicesMap.Clear();

            // Takes levels from the visible lists of other panels. For each type in indicesToAdd,
            // only the first level found is kept, scanning panels in list order and then levels in
            // order. The taken levels keep the selection callback they were constructed with.
            // Example: panels [MODULE, CAL_ID] and [CAL_ID, APPTYPE] with indicesToAdd [CAL_ID,
            // APPTYPE] give CAL_ID from the first panel and APPTYPE from the second.
            List<TABLE_INDEX> addedTypes = new List<TABLE_INDEX>();
            foreach (IndicesPanelViewModel vm in viewModelsToMerge)
            {
                foreach (IIndiceViewModel idv in vm.IndiceViewModelsList)
                {
                    // The cast requires every level in the other panels' lists to be an
                    // IndiceViewModel.
                    IndiceViewModel idxv = (IndiceViewModel)idv;
                    TABLE_INDEX type = idxv.Index_Type;
                    if (indicesToAdd.Contains(type) && !addedTypes.Contains(type))
                    {
                        AddIndice(idv);
                        addedTypes.Add(idxv.Index_Type);
                    }
                }
            }
        }


        /// <summary>
        /// InitializeAppTypeViewModel
        /// </summary>
        /// <param name="usecase"></param>
        /// <param name="glbInfoList"></param>
        /// <param name="persist_dic"></param>
        public void InitializeAppTypeViewModel(AUDIO_USECASE usecase, GlobalPropertyInfo glbInfoList, Dictionary<TABLE_INDEX, uint> persist_dic)
        {
            // Clear previous ViewModels 
            m_indiceViewModelsList.Clear();
            // Replaces the panel with one APPTYPE level and clears the selection map. The map is
            // not refilled here.
            m_curSelectedIndicesMap.Clear();

            // 1. Create a fake indice panel
            AppTypeInfoList appTypeInfoList = glbInfoList.GetAppTypeList();
            // This level is built with no selection callback, unlike the tree levels, so changes
            // on it do not go through OnIndiceSelectionChanged.
            IndiceViewModel tmpIndiceViewModel = new IndiceViewModel("AppType", TABLE_INDEX.APPTYPE, System.Windows.Visibility.Visible, null);
            foreach (AppTypeInfo appTypeInfo in appTypeInfoList.AppTypeList)
            {
                // PLAYBACK keeps app types whose direction is not Tx, and every other use case
                // keeps those whose direction is not Rx. The empty then-branch falls through to
                // the add, and the else branch skips the item.
                if (usecase == AUDIO_USECASE.PLAYBACK)
                {
                    if (appTypeInfo.Direction != APPTYPEDIRECTION.Tx)
                    { }
                    else
                        continue;
                }
                else
                {
                    if (appTypeInfo.Direction != APPTYPEDIRECTION.Rx)
                    { }
                    else
                        continue;
                }

                // Each entry shows the app type name and uses its ID as the value.
                IndiceEntryViewModel tmpEntry = new IndiceEntryViewModel(appTypeInfo.Name, (int)appTypeInfo.ID);
                tmpIndiceViewModel.AddIndiceEntry(tmpEntry);
            }

            bool isSetByPersist = false;
            {
                // A persisted APPTYPE value selects the entry with that value. Without one, or
                // with no match, the first entry is selected, which requires at least one app type
                // to pass the direction filter.
                if (persist_dic != null)
                {
                    uint val = 0;
                    if (persist_dic.TryGetValue(tmpIndiceViewModel.Index_Type, out val))
                    {
                        foreach (IIndiceEntryViewModel entry in tmpIndiceViewModel.IndiceEntries)
                        {
                            if (entry.IndiceValue == val)
                            {
                                isSetByPersist = true;
                                tmpIndiceViewModel.SelectedIndiceEntry = entry;
                                break;
                            }
                        }
                    }
                }

                if(!isSetByPersist)
                    tmpIndiceViewModel.SelectedIndiceEntry = tmpIndiceViewModel.IndiceEntries[0];
                AddIndice(tmpIndiceViewModel);
            }
        }

        /// <summary>
        /// InitializeVolumeViewModel
        /// </summary>
        /// <param name="type"></param>
        /// <param name="glbInfoList"></param>
        /// <param name="persist_dic"></param>
        public void InitializeVolumeViewModel(VIEW_TYPE type, GlobalPropertyInfo glbInfoList, Dictionary<TABLE_INDEX, uint> persist_dic)
        {
            // Clear previous ViewModels 
            m_indiceViewModelsList.Clear();
            // Replaces the panel with a single volume-step level and clears the selection map.
            // VOICE reads the voice level count and uses VOC_VOL_STEP, and AUDIO reads the audio
            // count and uses AUD_VOL_STEP.
            m_curSelectedIndicesMap.Clear();

            VolumeLevels volumeLevels = null;
            if (type == VIEW_TYPE.VOICE)
            {
                volumeLevels = glbInfoList.GetVoiceVolumeLevels();
            }
            else if (type == VIEW_TYPE.AUDIO)
            {
                volumeLevels = glbInfoList.GetAudioVolumeLevels();
            }

            // 1. Create a fake indice panel
            IndiceViewModel tmpIndiceViewModel = null;
            if (type == VIEW_TYPE.VOICE)
            {
                // The volume level is built with no selection callback, as with the app type
                // panel.
                tmpIndiceViewModel = new IndiceViewModel("vol_step", TABLE_INDEX.VOC_VOL_STEP, System.Windows.Visibility.Visible, null);
            }
            else if (type == VIEW_TYPE.AUDIO)
            {
                tmpIndiceViewModel = new IndiceViewModel("vol_step", TABLE_INDEX.AUD_VOL_STEP, System.Windows.Visibility.Visible, null);
            }

            String entiryName = "NA";
            IndiceEntryViewModel tmpEntry = null;
            // VOICE lists start with an "NA" entry whose value is -1, ahead of the steps.
            if (type == VIEW_TYPE.VOICE)
            {
                tmpEntry = new IndiceEntryViewModel(entiryName, -1);
                tmpIndiceViewModel.AddIndiceEntry(tmpEntry);
            }

            // One entry is added per level, with the step number as its value. Example:
            // VolumeLevel 3 gives STEP_0, STEP_1 and STEP_2 with values 0 to 2. For VOICE these
            // follow NA, so the default first entry is NA for voice and STEP_0 for audio.
            for (int i = 0; i < volumeLevels.VolumeLevel; i++)
            {
                entiryName = "STEP_" + i;
                tmpEntry = new IndiceEntryViewModel(entiryName, i);
                tmpIndiceViewModel.AddIndiceEntry(tmpEntry);
            }

            bool isSetByPersist = false;
            // A persisted value for this level's type picks the matching entry. Otherwise the
            // first entry is the default.
            if (persist_dic != null)
            {
                uint val = 0;
                if (persist_dic.TryGetValue(tmpIndiceViewModel.Index_Type, out val))
                {
                    foreach (IIndiceEntryViewModel entry in tmpIndiceViewModel.IndiceEntries)
                    {
                        if (entry.IndiceValue == val)
                        {
                            isSetByPersist = true;
                            tmpIndiceViewModel.SelectedIndiceEntry = entry;
                            break;
                        }
                    }
                }
            }

            if (!isSetByPersist)
                tmpIndiceViewModel.SelectedIndiceEntry = tmpIndiceViewModel.IndiceEntries[0];
            AddIndice(tmpIndiceViewModel);
        }

        /// <summary>
        /// InitializeViewModel
        /// </summary>
        /// <param name="persist_dic"></param>
        public void InitializeViewModel(Dictionary<TABLE_INDEX, uint> persist_dic)
        {
            // Clear previous ViewModels 
            m_indiceViewModelsList.Clear();
            // Walks from the root down the tree. At each level it selects the entry whose value
            // matches the persisted value for that type, or entry 0 when there is none. It records
            // the choice in the map, marks the entry selected, adds the level to the visible list,
            // and descends into that entry's child. The walk stops at a level with no entries or
            // at a null child.
            m_curSelectedIndicesMap.Clear();

            IndiceViewModel viewModel = CurrentIndiceViewModel;
            while (viewModel != null)
            {
                int entryIdx = 0;
                if (persist_dic != null)
                {
                    uint tmpIndValue = 0;
                    if (persist_dic.TryGetValue(viewModel.Index_Type, out tmpIndValue))
                    {
                        for (int i = 0; i < viewModel.IndiceEntries.Count; i ++)
                        {
                            // Example: persisted {MODULE: 5} with root entries [3, 5] gives
                            // entryIdx 1. A child level whose type is not persisted keeps entryIdx
                            // 0.
                            if (viewModel.IndiceEntries[i].IndiceValue == (int)tmpIndValue)
                            {
                                entryIdx = i;
                                break;
                            }
                        }
                    }
                }

                if (viewModel.IndiceEntries.Count > 0)
                {
                    viewModel.SelectedIndiceEntry = viewModel.IndiceEntries[entryIdx];

                    // Dictionary.Add throws on a repeated key, so each level on the selected path
                    // must have a distinct Index_Type.
                    m_curSelectedIndicesMap.Add(viewModel.Index_Type, (uint)viewModel.IndiceEntries[entryIdx].IndiceValue);
                    viewModel.IndiceEntries[entryIdx].IsSelected = true;
                    m_indiceViewModelsList.Add(viewModel);
                    viewModel = ((IndiceEntryViewModel)viewModel.SelectedIndiceEntry).NextIndiceViewModel;
                }
                else
                {
                    viewModel = null;
                }
            }

            // Reports the change starting from the first visible level.
            RaiseSelectedIndicesChanged(0);
        }

        /// <summary>
        /// ChangeSelection
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="selectedIndiceEntry"></param>
        public void ChangeSelection(TABLE_INDEX idx, IndiceEntryViewModel selectedIndiceEntry)
        {
            // Finds the first visible level of type idx and selects its entry with the same value
            // as selectedIndiceEntry. Nothing changes when the type is not visible or no value
            // matches.
            for (int k = 0; k < m_indiceViewModelsList.Count; k++)
            {
                IndiceViewModel theViewModel = (IndiceViewModel)m_indiceViewModelsList[k];
                TABLE_INDEX tmpIdxType = theViewModel.Index_Type;
                if (tmpIdxType == idx)
                {
                    foreach (IIndiceEntryViewModel tmpEntry in theViewModel.IndiceEntries)
                    {
                        if (tmpEntry.IndiceValue == selectedIndiceEntry.IndiceValue)
                        {
                            theViewModel.ChangeSelectedIndiceEntry(tmpEntry);
                            break;
                        }
                    }
                    break;
                }
            }
        }

         /// <summary>
         /// Handles a selection made on any tree level built by this panel. It checks for a veto,
         /// records the new value, then rebuilds the visible levels below the changed one, carrying
         /// earlier choices across by type, and finally notifies listeners.
         /// </summary>
         private void OnIndiceSelectionChanged(IIndiceViewModel indiceViewModel)
         {
             if (null != m_SetDataToACDBDelegate)
             {
                 // A false result from the subscribers abandons the change, leaving the map and
                 // the visible levels as they were.
                 if (!m_SetDataToACDBDelegate(false)) return;
             }

             // The map is written before the changed level is looked up in the visible list. So
             // the value is recorded even if that level is not visible and nothing else follows.
             m_curSelectedIndicesMap[((IndiceViewModel)indiceViewModel).Index_Type] = (uint)indiceViewModel.SelectedIndiceEntry.IndiceValue;

             for (int i = 0; i < m_indiceViewModelsList.Count; i++)
             {
                 if (m_indiceViewModelsList[i] == indiceViewModel)
                 {
                     // Refresh the models Validate the new selection
                     int idx = i;
                     IndiceViewModel theModel = CurrentIndiceViewModel;
                     // The loop below appends every level under the new selection to the visible
                     // list again, one by one.
                     RemoveIndicesAfter(idx);
                     // Steps idx + 1 times from the root through selected entries to reach the
                     // child of the changed level. Example: with idx 1, root goes to level 1, and
                     // level 1's selected child is the first level to re-add. Every level from the
                     // root to idx must have a selected entry.
                     for (int k = 0; k < (idx + 1); k++)
                     {
                         theModel = ((IndiceEntryViewModel)theModel.SelectedIndiceEntry).NextIndiceViewModel;
                     }

                     while (theModel != null)
                     {
                         uint lastSelectedValue;
                         // The last value chosen for this type, possibly under a different parent.
                         // It is 0 when the type has never been recorded.
                         m_curSelectedIndicesMap.TryGetValue(theModel.Index_Type, out lastSelectedValue);
                         m_indiceViewModelsList.Add(theModel);

                         // If the level has no selection, or a different one, the entry with the
                         // remembered value is chosen, else the first entry. Example: MODULE
                         // changes from 3 to 5 while the map holds CAL_ID = 2; if 5's CAL_ID child
                         // has value 2 it is kept, otherwise the first entry is chosen.
                         if (theModel.SelectedIndiceEntry == null || theModel.SelectedIndiceEntry.IndiceValue != lastSelectedValue)
                         {
                             int selectIdx = 0;
                             for (int nn = 0; nn < theModel.IndiceEntries.Count; nn++)
                             {
                                 if (theModel.IndiceEntries[nn].IndiceValue == lastSelectedValue)
                                 {
                                     selectIdx = nn;
                                     break;
                                 }
                             }
                             // Requires the level to have at least one entry, since selectIdx
                             // falls back to 0.
                             theModel.ChangeSelectedIndiceEntryProgrammably(theModel.IndiceEntries[selectIdx]);
                         }

                         // Records the level's actual selection, so the map follows what is now
                         // shown.
                         m_curSelectedIndicesMap[theModel.Index_Type] = (uint)theModel.SelectedIndiceEntry.IndiceValue;

                         theModel = ((IndiceEntryViewModel)theModel.SelectedIndiceEntry).NextIndiceViewModel;
                     }

                     // This method removes no keys from the map, so the map passed to listeners
                     // can still hold values for types no longer on the current path.
                     RaiseSelectedIndicesChanged(idx);

                     if (null != m_IndicesViewItemChangedDelegate)
                         m_IndicesViewItemChangedDelegate(m_curSelectedIndicesMap);

                     break;
                 }
             }
         }

        /// <summary>
        /// Builds a fresh map only from the currently visible levels, unlike
        /// m_curSelectedIndicesMap. Each visible level needs a selected entry, and no two may share
        /// a type, or Add throws.
        /// </summary>
        internal Dictionary<TABLE_INDEX, uint> CollectAllSelectedIndices()
        {
            Dictionary<TABLE_INDEX, uint> ret = new Dictionary<TABLE_INDEX, uint>();
            foreach (IIndiceViewModel entry in IndiceViewModelsList)
            {
                IndiceViewModel theViewModel = (IndiceViewModel)entry;
                TABLE_INDEX tmpIdxType = theViewModel.Index_Type;
                ret.Add(tmpIdxType, (uint)theViewModel.SelectedIndiceEntry.IndiceValue);
            }
            return ret;
        }
    }
}

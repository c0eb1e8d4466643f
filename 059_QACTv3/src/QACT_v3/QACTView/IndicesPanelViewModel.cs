/*
 * Builds and drives a chain of indice selector levels for one table. UpdateViewModel turns the
 * table's secondary index tuples into a tree of IndiceViewModel levels, linked through each
 * entry's NextIndiceViewModel. It then walks the selected path to fill m_indiceViewModelsList and
 * m_curSelectedIndices_dic. When a level's selection changes, OnIndiceSelectionChanged first asks
 * SetDataToACDB to commit, then rebuilds the visible levels below that level, keeping earlier
 * values by index type where possible, and raises IndicesItemChanged with the selection map.
 * GetIndexName, SetDataToACDB and IndicesItemChanged are invoked directly, so handlers are
 * attached before these methods run.
 */
using Microsoft.Win32;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using QACT;
using QACT.QACTView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT_v3.QACTView
{
    public class IndicesPanelViewModel : BaseIndicePanelViewModel
    {
        readonly DatabaseViewLayoutInfo m_layoutInfo;

        IndiceViewModel m_currentIndiceViewModel;
        /// <summary>
        /// Holds the selected IndiceValue per index type along the visible chain. It is rebuilt in
        /// UpdateViewModel and kept across selection changes, so lower levels can restore a
        /// matching value.
        /// </summary>
        readonly Dictionary<TABLE_INDEX, uint> m_curSelectedIndices_dic;

        public event GETINDEXNAME GetIndexName;

        public event IndicesViewItemChanged IndicesItemChanged;

        public event SetDataToACDBDelegate SetDataToACDB;

        internal IndiceViewModel CurrentIndiceViewModel
        {
            get
            {
                return m_currentIndiceViewModel;
            }
            set
            {
                m_currentIndiceViewModel = value;
                RaisePropertyChanged("CurrentIndiceViewModel");
            }
        }

        internal Dictionary<TABLE_INDEX, uint> CurSelectedIndices_dic
        {
            get { return m_curSelectedIndices_dic; }
        }


        internal IndicesPanelViewModel(DatabaseViewLayoutInfo layoutInfo)
        {
            m_layoutInfo = layoutInfo;
            m_curSelectedIndices_dic = new Dictionary<TABLE_INDEX, uint>();
        }


        /// <summary>
        /// persist_dic gives the values to preselect for each index type. isVolumeModule leaves
        /// AUD_VOL_STEP and DEVICE levels out of the tree. The method returns without change when
        /// there are no tuples or the table's layout has no levels.
        /// </summary>
        public void UpdateViewModel(uint tableId, List<SecondaryIndices> scndIndicesList, Dictionary<TABLE_INDEX, uint> persist_dic, bool isVolumeModule)
        {
            if (scndIndicesList == null || scndIndicesList.Count == 0)
            {
                return;
            }

            IndicesLayoutInfo indicesLayoutInfo = null;
            m_layoutInfo.Tbl_IndicesInfo.TryGetValue(tableId, out indicesLayoutInfo);

            if (indicesLayoutInfo.IndicesViewIndicesInfoList == null || indicesLayoutInfo.IndicesViewIndicesInfoList.Count == 0)
            {
                return;
            }

            // Setup the firstIndiceEntries instance corresponding with the root HeaderText which is the first Indice
            IndiceViewModel firstIndiceViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewIndicesInfoList[0].Name, indicesLayoutInfo.IndicesViewIndicesInfoList[0].Type, OnIndiceSelectionChanged);

            int i;

            IndiceViewModel curIndiceViewModel = null;

            // Each tuple is threaded from the root level. At every level its value selects or
            // creates an entry, and that entry's NextIndiceViewModel becomes the level for the
            // next layout item. Tuples sharing a prefix reuse the same entries: tuples (1,5) and
            // (1,7) give one root entry 1, whose next level holds 5 and 7.
            foreach (SecondaryIndices childIndices in scndIndicesList)
            {
                curIndiceViewModel = firstIndiceViewModel;

                for (i = 0; i < indicesLayoutInfo.IndicesViewIndicesInfoList.Count; i++)
                {
                    IndexLayoutInfo curChildIndexLayoutInfo = indicesLayoutInfo.IndicesViewIndicesInfoList[i];

                    if (isVolumeModule && (curChildIndexLayoutInfo.Type == TABLE_INDEX.AUD_VOL_STEP || curChildIndexLayoutInfo.Type == TABLE_INDEX.DEVICE))
                    {
                        continue;
                    }

                    // Seq picks where this level's value sits inside the tuple, so layout order
                    // and tuple order can differ.
                    uint idValue = childIndices.IdxValueList[(int)curChildIndexLayoutInfo.Seq];
                    IndiceEntryViewModel foundIndiceEntryViewModel = null;

                    foreach (IndiceEntryViewModel indiceEntryViewMode in curIndiceViewModel.IndiceEntries)
                    {
                        if (indiceEntryViewMode.IndiceValue == idValue)
                        {
                            foundIndiceEntryViewModel = indiceEntryViewMode;
                        }
                    }

                    // A next level is created only together with a new entry. Later tuples that
                    // reach the same entry reuse that level.
                    if (foundIndiceEntryViewModel == null)
                    {
                        string ID = GetIndexName(curChildIndexLayoutInfo.Type, idValue);
                        foundIndiceEntryViewModel = new IndiceEntryViewModel(ID, (int)idValue, curIndiceViewModel);
                        curIndiceViewModel.AddIndiceEntryIfNotExists(foundIndiceEntryViewModel);

                        // Set up the next level IndiceViewModel for basic mode when it have the volume level type and device type type
                        if (indicesLayoutInfo.IndicesViewIndicesInfoList.Count - 1 > i)
                        {
                            // by default
                            int indicesViewIndicesInfoOffset = -1;

                            // For volume modules, a next level of type AUD_VOL_STEP or DEVICE is
                            // jumped over by looking two items ahead. If the jumped level is the
                            // last one, the offset stays -1 and the entry ends its chain. Example:
                            // layout [A, DEVICE, B] at i=0 gives offset 2 (level B), while layout
                            // [A, DEVICE] gives no next level.
                            if (isVolumeModule)
                            {
                                if (indicesLayoutInfo.IndicesViewIndicesInfoList[i + 1].Type == TABLE_INDEX.AUD_VOL_STEP ||
                                    indicesLayoutInfo.IndicesViewIndicesInfoList[i + 1].Type == TABLE_INDEX.DEVICE)
                                {
                                    if (i < indicesLayoutInfo.IndicesViewIndicesInfoList.Count - 2)
                                    {
                                        indicesViewIndicesInfoOffset = i + 2;
                                    }
                                }
                                else
                                {
                                    indicesViewIndicesInfoOffset = i + 1;
                                }
                            }
                            else
                            {
                                indicesViewIndicesInfoOffset = i + 1;
                            }

                            if (indicesViewIndicesInfoOffset > 0)
                            {
                                foundIndiceEntryViewModel.NextIndiceViewModel = new IndiceViewModel(indicesLayoutInfo.IndicesViewIndicesInfoList[indicesViewIndicesInfoOffset].Name, indicesLayoutInfo.IndicesViewIndicesInfoList[indicesViewIndicesInfoOffset].Type, OnIndiceSelectionChanged);
                            }
                        }
                    }

                    // Descends to the chosen entry's child level, which serves the next layout
                    // item of the same tuple.
                    curIndiceViewModel = foundIndiceEntryViewModel.NextIndiceViewModel;
                }
            }

            // The root is published first, which raises PropertyChanged before the visible list
            // below is rebuilt.
            CurrentIndiceViewModel = firstIndiceViewModel;

            m_indiceViewModelsList.Clear();
            m_curSelectedIndices_dic.Clear();

            // Walks the selected path from the root. Each level selects the entry whose value
            // persist_dic holds for its index type, or index 0 when there is no match. It records
            // that entry and follows the entry's next level, and an empty level ends the walk.
            // Example: persist_dic {DEVICE:3} on a level holding values 1 and 3 selects position
            // 1.
            curIndiceViewModel = firstIndiceViewModel;
            while (curIndiceViewModel != null)
            {
                int seleted = 0;
                if (persist_dic != null)
                {
                    uint id = 0; //just to initialize
                    if (persist_dic.TryGetValue(curIndiceViewModel.Index_Type, out id))
                    {
                        for (int x = 0; x < curIndiceViewModel.IndiceEntries.Count; x++)
                        {
                            if (curIndiceViewModel.IndiceEntries[x].IndiceValue == (int)id)
                            {
                                seleted = x;
                                break;
                            }
                        }
                    }
                }


                if (curIndiceViewModel.IndiceEntries.Count > 0)
                {
                    curIndiceViewModel.SelectedIndiceEntry = curIndiceViewModel.IndiceEntries[seleted];
                    // Each index type can appear only once along the path, since Dictionary.Add
                    // rejects a repeated key.
                    m_curSelectedIndices_dic.Add(curIndiceViewModel.Index_Type, (uint)curIndiceViewModel.IndiceEntries[seleted].IndiceValue);
                    curIndiceViewModel.IndiceEntries[seleted].IsSelected = true;
                    m_indiceViewModelsList.Add(curIndiceViewModel);
                    curIndiceViewModel = ((IndiceEntryViewModel)curIndiceViewModel.SelectedIndiceEntry).NextIndiceViewModel;
                }
                else
                {
                    curIndiceViewModel = null;
                }
            }

            // Level 0 is passed because every level was just rebuilt.
            RaiseSelectedIndicesChanged(0);
        }

        /// <summary>
        /// This handler is given to every IndiceViewModel. If SetDataToACDB(false) returns false,
        /// the new value is not recorded and no lower level is rebuilt.
        /// </summary>
        void OnIndiceSelectionChanged(IIndiceViewModel indiceViewModel)
        {
            if (SetDataToACDB(false) == false) return;

            m_curSelectedIndices_dic[((IndiceViewModel)indiceViewModel).Index_Type] = (uint)indiceViewModel.SelectedIndiceEntry.IndiceValue;

            // Finds the changed level's position among the visible levels. A level not in the list
            // gets its value recorded, but nothing is rebuilt or raised.
            for (int i = 0; i < m_indiceViewModelsList.Count; i++)
            {
                if (m_indiceViewModelsList[i] == indiceViewModel)
                {
                    int currentIndicesLevel = i;
                    IndiceViewModel curIndiceViewModel = CurrentIndiceViewModel;

                    // Drops the visible levels below the changed one before the new path under it
                    // is added back.
                    RemoveIndicesAfter(currentIndicesLevel);

                    // Follows currentIndicesLevel+1 selected entries from the root to reach the
                    // first level below the changed one. Example: a change at level 1 follows the
                    // root's selection and then level 1's selection, landing on level 2.
                    for (int j = 0; j < currentIndicesLevel + 1; j++)
                    {
                        curIndiceViewModel = ((IndiceEntryViewModel)curIndiceViewModel.SelectedIndiceEntry).NextIndiceViewModel;
                    }

                    // Each lower level tries to keep the value stored for its index type, and
                    // falls back to index 0 when no entry matches. When the type is missing from
                    // the map, TryGetValue leaves 0, so an entry with value 0 is matched. Example:
                    // with DEVICE=4 stored, a level holding 2 and 4 keeps 4, while a level holding
                    // 2 and 6 picks 2.
                    while (curIndiceViewModel != null)
                    {
                        uint indexMapValue;
                        m_curSelectedIndices_dic.TryGetValue(curIndiceViewModel.Index_Type, out indexMapValue);

                        m_indiceViewModelsList.Add(curIndiceViewModel);

                        if (curIndiceViewModel.SelectedIndiceEntry == null || curIndiceViewModel.SelectedIndiceEntry.IndiceValue != indexMapValue)
                        {
                            int indiceEntryIndex = 0;
                            for (int j = 0; j < curIndiceViewModel.IndiceEntries.Count; j++)
                            {
                                if (curIndiceViewModel.IndiceEntries[j].IndiceValue == indexMapValue)
                                {
                                    indiceEntryIndex = j;
                                    break;
                                }
                            }
                            curIndiceViewModel.ChangeSelectedIndiceEntryProgrammably(curIndiceViewModel.IndiceEntries[indiceEntryIndex]);
                        }

                        // The map is overwritten with the value actually selected, so it reflects
                        // any fallback to index 0.
                        m_curSelectedIndices_dic[curIndiceViewModel.Index_Type] = (uint)curIndiceViewModel.SelectedIndiceEntry.IndiceValue;

                        curIndiceViewModel = ((IndiceEntryViewModel)curIndiceViewModel.SelectedIndiceEntry).NextIndiceViewModel;
                    }

                    RaiseSelectedIndicesChanged(currentIndicesLevel);
                    // The field's own dictionary is passed rather than a copy, so handlers see the
                    // map that later changes update.
                    IndicesItemChanged(m_curSelectedIndices_dic);
                    return;
                }
            }
        }
    }
}

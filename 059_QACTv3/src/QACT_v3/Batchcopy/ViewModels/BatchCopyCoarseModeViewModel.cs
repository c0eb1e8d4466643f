/*
 * Keeps one coarse-mode view model per source table, built from the source table definitions and
 * the target indices, and exposes them to binding through a read-only collection.
 * SetInputIndicesDef has to be called before UpdateViewModel, because each table view model
 * receives the index, PID and MID maps when it is created. Selection work is handed to every table
 * view model in list order: UpdateSelection and SelectFirstIndiceEntry set selection,
 * ClearSelection clears it, and GetSelectedTargetIndices and GetSelectedIndices collect the
 * results from all tables.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace QACT_v3.Batchcopy.ViewModels
{
    class BatchCopyCoarseModeViewModel : INotifyPropertyChanged
    {
        #region Member variables

        /// <summary>
        /// Set by SetInputIndicesDef and passed to each table view model that UpdateViewModel
        /// creates; these stay null until SetInputIndicesDef runs.
        /// </summary>
        Dictionary<TABLE_INDEX, Dictionary<uint, string>> m_indicesMap;
        Dictionary<uint, string> m_PIDDefMap;
        Dictionary<uint, string> m_MIDDefMap;

        IList<ITableDefinition> m_sourceTableDefinitionsList;
        IList<BatchCopyIndices> m_targetIndices;
        
        /// <summary>
        /// Backing list for TableViewModelsList; the read-only wrapper below sees every change made
        /// here, so outside code can watch the list but cannot add or remove entries.
        /// </summary>
        ObservableCollection<TableCoarseModeViewModel> m_tableViewModelsList = null;
        ReadOnlyObservableCollection<TableCoarseModeViewModel> m_readOnlyTableViewModelsList = null;

        #endregion

        #region Properties

        public ReadOnlyObservableCollection<TableCoarseModeViewModel> TableViewModelsList
        {
            get
            {
                return m_readOnlyTableViewModelsList;
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Constructor

        public BatchCopyCoarseModeViewModel()
        {
            m_tableViewModelsList = new ObservableCollection<TableCoarseModeViewModel>();
            m_readOnlyTableViewModelsList = new ReadOnlyObservableCollection<TableCoarseModeViewModel>(m_tableViewModelsList);
        }

        #endregion

        #region helpers

        /// <summary>
        /// Rebuilds the table list from scratch, so any previous table view models and their
        /// selection are discarded. A table whose view model's UpdateViewModel returns false is
        /// left out of the list.
        /// </summary>
        public void UpdateViewModel(IList<ITableDefinition> sourceTableDefsList, IList<BatchCopyIndices> targetIndices, bool isVolumeModule, bool addSimilarModSecondaryIndices)
        {
            m_sourceTableDefinitionsList = sourceTableDefsList;
            m_targetIndices = targetIndices;

            m_tableViewModelsList.Clear();

            foreach (ITableDefinition tableDefinition in m_sourceTableDefinitionsList)
            {
                TableCoarseModeViewModel tableCoarseModeViewModel = new TableCoarseModeViewModel();

                // Passes the maps that were current when this call runs; a later
                // SetInputIndicesDef call changes only the fields here and does not reach table
                // view models that already exist.
                tableCoarseModeViewModel.SetInputIndicesDef(m_indicesMap, m_PIDDefMap, m_MIDDefMap);

                if (tableCoarseModeViewModel.UpdateViewModel(tableDefinition, targetIndices, isVolumeModule, addSimilarModSecondaryIndices))
                {
                    m_tableViewModelsList.Add(tableCoarseModeViewModel);
                }
            }
        }

        /// <summary>
        /// Joins each table's selected target indices in list order, with no merging or removal of
        /// duplicates; with no tables it returns an empty list.
        /// </summary>
        public IList<BatchCopyIndices> GetSelectedTargetIndices(IList<uint> selectedPIds)
        {
            List<BatchCopyIndices> targetIndices = new List<BatchCopyIndices>();

            foreach (TableCoarseModeViewModel tableCoarseModeViewModel in m_tableViewModelsList)
            {
                targetIndices.AddRange(tableCoarseModeViewModel.GetSelectedTargetIndices(selectedPIds));
            }

            return targetIndices;
        }

        public void SetInputIndicesDef(
                Dictionary<TABLE_INDEX, Dictionary<uint, string>> indicesMap,
                Dictionary<uint, string> PIDDefMap,
                Dictionary<uint, string> MIDDefMap
                )
        {
            m_indicesMap = indicesMap;
            m_PIDDefMap = PIDDefMap;
            m_MIDDefMap = MIDDefMap;
        }

        /// <summary>
        /// Tables whose TableID is not a key in the map are skipped, so their current selection is
        /// kept rather than cleared.
        /// </summary>
        internal void UpdateSelection(Dictionary<uint, Dictionary<string, List<string>>> tblID_IdxSeq_IdxValueListMap)
        {
            foreach (TableCoarseModeViewModel tableCoarseModeViewModel in m_tableViewModelsList)
            {
                if (tblID_IdxSeq_IdxValueListMap.ContainsKey(tableCoarseModeViewModel.SourceTableDefiniton.TableID))
                {
                    tableCoarseModeViewModel.UpdateSelection(tblID_IdxSeq_IdxValueListMap[tableCoarseModeViewModel.SourceTableDefiniton.TableID]);
                }
            }
        }

        internal void SelectFirstIndiceEntry()
        {
            foreach (TableCoarseModeViewModel tableCoarseModeViewModel in m_tableViewModelsList)
            {
                tableCoarseModeViewModel.SelectFirstIndiceEntry();
            }
        }

        /// <summary>
        /// Keyed by TableID; Dictionary.Add throws ArgumentException if two table view models share
        /// a TableID.
        /// </summary>
        internal Dictionary<uint, Dictionary<string, Dictionary<string, string>>> GetSelectedIndices()
        {
            Dictionary<uint, Dictionary<string, Dictionary<string, string>>> finalDict = new Dictionary<uint, Dictionary<string, Dictionary<string, string>>>();

            foreach (TableCoarseModeViewModel tableCoarseModeViewModel in this.TableViewModelsList)
            {
                finalDict.Add(tableCoarseModeViewModel.SourceTableDefiniton.TableID, tableCoarseModeViewModel.GetSelectedIndices());
            }
            return finalDict;
        }

        public void ClearSelection()
        {
            foreach (TableCoarseModeViewModel view in m_tableViewModelsList)
            {
                view.ClearSelection();
            }
        }
    #endregion
    }
}

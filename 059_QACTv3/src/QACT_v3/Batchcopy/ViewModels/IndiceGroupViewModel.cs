/*
 * Holds one selectable group of index entries for the batch-copy coarse view. It keeps a header,
 * the index sequence the group stands for, a visibility flag and the entries shown under it.
 * Entries are added only through AddIndiceEntryIfNotExists, which drops duplicates by their
 * generated ids and keeps certain index types ordered by text. The public list is a read-only
 * wrapper over the same collection, so bound views see every insert. GetSelectedIndiceEntries
 * reads the IsSelected flags that other code sets on the entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT_v3.Batchcopy.ViewModels
{
    internal class IndiceGroupViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, until a caller collapses the group.
        /// </summary>
        private Visibility m_groupVisibility;
        /// <summary>
        /// Index sequence numbers this group covers; callers compare it element by element to find
        /// the group for a stored selection.
        /// </summary>
        private uint[] m_sequenceArray;
        public Visibility GroupVisibility
        {
            get { return m_groupVisibility; }
            set { this.m_groupVisibility = value; RaisePropertyChanged("GroupVisibility"); }
        }
        public uint[] SequenceArray
        {
            get { return m_sequenceArray; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string                                              m_headerText;
        public string HeaderText { get { return m_headerText; } }

        private ObservableCollection<IndiceEntryViewModel>          m_indiceEntriesList;
        private ReadOnlyObservableCollection<IndiceEntryViewModel>  m_readOnlyIndiceEntriesList;

        public ReadOnlyObservableCollection<IndiceEntryViewModel> IndiceEntriesList
        {
            get { return m_readOnlyIndiceEntriesList; }
        }

        public IndiceGroupViewModel(string headerText, uint[] sequenceArray)
        {
            this.m_headerText               = headerText;
            this.m_sequenceArray            = sequenceArray;
            this.m_indiceEntriesList        = new ObservableCollection<IndiceEntryViewModel>();
            // The wrapper shares the inner collection, so each insert here notifies anything bound
            // to IndiceEntriesList.
            this.m_readOnlyIndiceEntriesList = new ReadOnlyObservableCollection<IndiceEntryViewModel>(m_indiceEntriesList);
        }

        public void AddIndiceEntryIfNotExists(IndiceEntryViewModel indiceEntryViewModel)
        {
            // A new entry whose GenerateIds output equals an existing one element by element is
            // ignored, so a repeated target never shows twice.
            foreach (IndiceEntryViewModel ivm in m_readOnlyIndiceEntriesList)
            {
                if (System.Linq.Enumerable.SequenceEqual(ivm.GenerateIds(), indiceEntryViewModel.GenerateIds()))
                    return;
            }

            //sorted insert
            if (indiceEntryViewModel.IndexType == TABLE_INDEX.ACDS_ABSTRACT_DEVICE_MANUFACTURER_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDS_ABSTRACT_DEVICE_PAIR_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDS_ABSTRACT_DEVICE_PATH_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDB_ABSTRACT_MODULE_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDB_ABSTRACT_PATH_PERSISTENT_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDB_ABSTRACT_PATH_PROPERTY_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.ACDB_ATTRIBUTE_SUB_GRAPH_INDEX ||
                indiceEntryViewModel.IndexType == TABLE_INDEX.VOL_SYSTEM_VOLUME_INDEX)
            {
                // Inserts before the first entry whose Text sorts after the new one, e.g. "beta"
                // into "alpha","gamma" lands at position 1; if none sorts after, control falls
                // through to Add.
                for (int i = 0; i < m_indiceEntriesList.Count; i++)
                {
                    if (indiceEntryViewModel.Text.CompareTo(m_indiceEntriesList[i].Text) < 0)
                    {
                        m_indiceEntriesList.Insert(i, indiceEntryViewModel);
                        return;
                    }
                }
            }
            // Types not listed above keep their arrival order.
            m_indiceEntriesList.Add(indiceEntryViewModel);
        }

        /// <summary>
        /// Returns a new list in display order, empty when nothing is selected.
        /// </summary>
        public IList<IndiceEntryViewModel> GetSelectedIndiceEntries()
        {
            List<IndiceEntryViewModel> selectedIndiceEntries = new List<IndiceEntryViewModel>();
            foreach (IndiceEntryViewModel ievm in m_indiceEntriesList)
            {
                if (ievm.IsSelected)
                    selectedIndiceEntries.Add(ievm);
            }
            return selectedIndiceEntries;
        }
    }
}

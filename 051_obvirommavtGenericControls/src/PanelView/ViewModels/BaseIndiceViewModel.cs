using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Base class where all common properties and logic are added 
    /// </summary>
    public class BaseIndiceViewModel : IIndiceViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Action to invoke when currently selected indiceEntry is changed
        /// </summary>
        private Action<IIndiceViewModel> m_OnIndiceSelectionChanged;

        /// <summary>
        /// Text to be shown in the label if no items are selected
        /// </summary>
        protected string m_headerText;

        /// <summary>
        /// Underlying indice entry list collection used mainly to achieve fast add operations
        /// </summary>
        protected ObservableCollection<IIndiceEntryViewModel> m_indiceEntries;

        /// <summary>
        /// Underlying indice entry list readonly collection used mainly for data binding to the views
        /// </summary>
        private ReadOnlyObservableCollection<IIndiceEntryViewModel> m_readOnlyIndiceEntries;

        /// <summary>
        /// Currently selected indiceEntry
        /// </summary>
        protected IIndiceEntryViewModel m_selectedIndiceEntry;
        #region protected methods

        /// <summary>
        /// Method to be called by the subclasses whenever a property value has been changed
        /// </summary>
        /// <param name="propertyName">property name where it was changed</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }       

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="onIndiceSelectionChanged">Action to invoke when currently selected indiceEntry is changed</param>
        protected BaseIndiceViewModel(string headerText, Action<IIndiceViewModel> onIndiceSelectionChanged)
        {
            // The read-only wrapper views this same collection. Entries added here show up in
            // IndiceEntries at once, but code bound to IndiceEntries cannot add or remove them.
            m_indiceEntries = new ObservableCollection<IIndiceEntryViewModel>();
            m_readOnlyIndiceEntries = new ReadOnlyObservableCollection<IIndiceEntryViewModel>(m_indiceEntries);
            this.m_headerText = headerText;
            this.m_OnIndiceSelectionChanged = onIndiceSelectionChanged;
        }

        #endregion
        #region public properties

        /// <summary>
        /// Text to be shown in the label if no items are selected
        /// </summary>
        public virtual string HeaderText
        {
            get { return m_headerText; }
        }

        /// <summary>
        /// Indice Entries 
        /// </summary>
        public virtual ReadOnlyObservableCollection<IIndiceEntryViewModel> IndiceEntries
        {
            get { return m_readOnlyIndiceEntries; }
        }

        /// <summary>
        /// Gets or sets currently selected indice entry
        /// </summary>
        public virtual IIndiceEntryViewModel SelectedIndiceEntry
        {
            get { return m_selectedIndiceEntry; }
            set 
            {
                // This raises PropertyChanged even when the value is the same. It does not touch
                // the entries' IsSelected flags or invoke the selection callback. The combo box
                // binds SelectedItem here, so a selection made there takes this path only.
                m_selectedIndiceEntry = value;
                RaisePropertyChanged("SelectedIndiceEntry");
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Add indice entry to indice entry viewmodel list if it doesnt exists already
        /// </summary>
        /// <param name="indiceEntryViewModel">indice entry viewmodel object to be added</param>
        public virtual void AddIndiceEntry(IIndiceEntryViewModel indiceEntryViewModel)
        {
            // Duplicates are judged only by IndiceValue. A later entry with the same value is
            // dropped without notice, even if its DisplayText differs. Each add scans the whole
            // list.
            foreach (IIndiceEntryViewModel ieVM in m_indiceEntries)
            {
                if (ieVM.IndiceValue == indiceEntryViewModel.IndiceValue)
                {
                    return;
                }
            }
            m_indiceEntries.Add(indiceEntryViewModel);
        }

        /// <summary>
        /// Change currently selected indice entry to the one passed in the parameter
        /// </summary>
        /// <param name="indiceEntryViewModel">indice entry view model to be seleced</param>
        public virtual void ChangeSelectedIndiceEntry(IIndiceEntryViewModel indiceEntryViewModel)
        {
            // The chosen entry is flagged first, and the loop skips it by reference. An entry not
            // in IndiceEntries still becomes selected, but it is not added to the list.
            indiceEntryViewModel.IsSelected = true;
            foreach (IIndiceEntryViewModel ieVM in IndiceEntries)
            {
                if (ieVM != indiceEntryViewModel)
                    ieVM.IsSelected = false;
            }
            // The property is set before the callback runs, so the callback can read the new
            // choice from SelectedIndiceEntry. It receives this view model, not the entry.
            SelectedIndiceEntry = indiceEntryViewModel;

            //notify the change
            if (m_OnIndiceSelectionChanged != null)
                m_OnIndiceSelectionChanged(this);
        }

        /// <summary>
        /// This makes the same single-selection change as ChangeSelectedIndiceEntry but never
        /// invokes the selection callback. Changes made from code are therefore not reported back.
        /// </summary>
        public virtual void ChangeSelectedIndiceEntryProgrammably(IIndiceEntryViewModel indiceEntryViewModel)
        {
            indiceEntryViewModel.IsSelected = true;
            foreach (IIndiceEntryViewModel ieVM in IndiceEntries)
            {
                if (ieVM != indiceEntryViewModel)
                    ieVM.IsSelected = false;
            }
            SelectedIndiceEntry = indiceEntryViewModel;
        }

        #endregion

        #region Property Changed event

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}

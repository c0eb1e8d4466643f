using System.Collections.ObjectModel;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Base class of an indices panel: the list of indices (each with its entries) that the panel
    /// shows, in display order.
    /// </summary>
    public class BaseIndicePanelViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Underlying indice list, filled by the subclasses
        /// </summary>
        protected ObservableCollection<IIndiceViewModel> m_indiceViewModelsList;

        /// <summary>
        /// Read-only view of the indice list, for data binding
        /// </summary>
        private ReadOnlyObservableCollection<IIndiceViewModel> m_readOnlyIndiceViewModelsList;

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
        protected BaseIndicePanelViewModel()
        {
            m_indiceViewModelsList = new ObservableCollection<IIndiceViewModel>();
            m_readOnlyIndiceViewModelsList = new ReadOnlyObservableCollection<IIndiceViewModel>(m_indiceViewModelsList);
        }

        /// <summary>
        /// Removes the indices shown after the given level (0 is the first indice), keeping the
        /// indice at that level and those before it.
        /// </summary>
        /// <param name="level">Position of the last indice to keep</param>
        protected virtual void RemoveIndicesAfter(int level)
        {
            while (m_indiceViewModelsList.Count > level + 1)
            {
                m_indiceViewModelsList.RemoveAt(m_indiceViewModelsList.Count - 1);
            }
        }

        /// <summary>
        /// Tells the bindings that the selection changed at the given level and so the indices
        /// shown from there on; the whole indice list is reported as changed. Then hands the
        /// values selected in every indice shown to SelectedIndicesChanged.
        /// </summary>
        /// <param name="level">Position of the indice whose selection changed</param>
        protected virtual void RaiseSelectedIndicesChanged(int level)
        {
            RaisePropertyChanged("IndiceViewModelsList");
            if (SelectedIndicesChanged != null)
            {
                System.Collections.Generic.List<uint> selectedIndices = new System.Collections.Generic.List<uint>();
                foreach (IIndiceViewModel indiceViewModel in m_indiceViewModelsList)
                {
                    if (indiceViewModel.SelectedIndiceEntry != null)
                        selectedIndices.Add((uint)indiceViewModel.SelectedIndiceEntry.IndiceValue);
                }
                SelectedIndicesChanged(this, new SelectedInidcesEventArgs(selectedIndices));
            }
        }

        /// <summary>
        /// Raised when the selection of the indices shown changes
        /// </summary>
        public event System.EventHandler<SelectedInidcesEventArgs> SelectedIndicesChanged;

        #endregion
        #region public properties

        /// <summary>
        /// Indices shown by the panel
        /// </summary>
        public virtual ReadOnlyObservableCollection<IIndiceViewModel> IndiceViewModelsList
        {
            get { return m_readOnlyIndiceViewModelsList; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Appends an indice to the panel
        /// </summary>
        public virtual void AddIndice(IIndiceViewModel indiceViewModel)
        {
            m_indiceViewModelsList.Add(indiceViewModel);
        }

        /// <summary>
        /// Removes every indice from the panel
        /// </summary>
        public virtual void ClearIndices()
        {
            m_indiceViewModelsList.Clear();
        }

        #endregion

        #region Property Changed event

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}

using System;
using System.Windows;

namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels
{
    /// <summary>
    /// Base class of an indice shown in a combo box panel: the PanelView indice, which the panel
    /// may also hide.
    /// </summary>
    public class BaseIndiceViewModel : PanelView.ViewModels.BaseIndiceViewModel, IIndiceViewModel
    {
        private Visibility m_visibility;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerText">Text shown before the entries</param>
        /// <param name="visibility">Whether the panel shows this indice</param>
        /// <param name="onIndiceSelectionChanged">Action to invoke when the selected entry is changed; may be null</param>
        protected BaseIndiceViewModel(string headerText, Visibility visibility, Action<IIndiceViewModel> onIndiceSelectionChanged)
            : base(headerText, onIndiceSelectionChanged == null ? null :
                  new Action<PanelView.ViewModels.IIndiceViewModel>(indice => onIndiceSelectionChanged((IIndiceViewModel)indice)))
        {
            m_visibility = visibility;
        }

        /// <summary>
        /// Whether the panel shows this indice
        /// </summary>
        public Visibility Visibility
        {
            get { return m_visibility; }
            set
            {
                m_visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Removes every entry
        /// </summary>
        public virtual void ClearIndiceEntries()
        {
            m_indiceEntries.Clear();
        }
    }
}

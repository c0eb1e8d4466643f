using System.Collections.ObjectModel;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// An indice with its entries, of which one is the current selection.
    /// </summary>
    public interface IIndiceViewModel
    {
        /// <summary>
        /// Indice entries
        /// </summary>
        ReadOnlyObservableCollection<IIndiceEntryViewModel> IndiceEntries { get; }

        /// <summary>
        /// Currently selected indice entry
        /// </summary>
        IIndiceEntryViewModel SelectedIndiceEntry { get; set; }

        /// <summary>
        /// Makes the given entry the only selected one and reports the change.
        /// </summary>
        void ChangeSelectedIndiceEntry(IIndiceEntryViewModel indiceEntryViewModel);
    }
}

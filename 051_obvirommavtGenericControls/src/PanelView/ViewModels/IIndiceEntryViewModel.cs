namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// One selectable value of an indice, as the indices panel shows it.
    /// </summary>
    public interface IIndiceEntryViewModel
    {
        /// <summary>
        /// false: unselected. true: selected
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// UI text which will be displayed for the entry
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Indice value for this entry
        /// </summary>
        int IndiceValue { get; }
    }
}

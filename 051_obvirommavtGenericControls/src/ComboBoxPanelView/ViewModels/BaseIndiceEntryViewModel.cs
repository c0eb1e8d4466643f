namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels
{
    /// <summary>
    /// Base class of the entries of an indice shown in a combo box panel
    /// </summary>
    public class BaseIndiceEntryViewModel : PanelView.ViewModels.BaseIndiceEntryViewModel, IIndiceEntryViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayText">Text shown for the entry</param>
        /// <param name="indiceValue">Indice value for this entry</param>
        /// <param name="parentIndiceViewModel">Indice to which this entry belongs</param>
        protected BaseIndiceEntryViewModel(string displayText, int indiceValue, IIndiceViewModel parentIndiceViewModel)
            : base(displayText, indiceValue, parentIndiceViewModel)
        {
        }
    }
}

namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels
{
    /// <summary>
    /// One entry of an indice shown in a combo box panel; see
    /// PanelView.ViewModels.IIndiceEntryViewModel.
    /// </summary>
    public interface IIndiceEntryViewModel : PanelView.ViewModels.IIndiceEntryViewModel
    {
    }
}

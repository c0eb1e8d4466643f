namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels
{
    /// <summary>
    /// An indice shown in a combo box panel; see PanelView.ViewModels.IIndiceViewModel.
    /// </summary>
    public interface IIndiceViewModel : PanelView.ViewModels.IIndiceViewModel
    {
    }
}

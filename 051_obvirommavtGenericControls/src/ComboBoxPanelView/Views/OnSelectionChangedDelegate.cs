using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.Views
{
    /// <summary>
    /// Raised with the combo box whose selection changed.
    /// </summary>
    public delegate void OnSelectionChangedDelegate(ComboBox comboBox);
}

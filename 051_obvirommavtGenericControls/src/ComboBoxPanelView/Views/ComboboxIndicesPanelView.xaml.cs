using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.Views
{
    /// <summary>
    /// Interaction logic for ComboboxIndicesPanelView.xaml
    /// This class displays ComboBox with the provided IIndicesFilterView   
    /// </summary>
    public partial class ComboboxIndicesPanelView : UserControl
    {
        /// <summary>
        /// Property to notify whether the selected Ids are changed.
        /// </summary>
        public event OnSelectionChangedDelegate OnSelectionChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public ComboboxIndicesPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This function gets notified when the selection in the combobox is changed.
        /// </summary>
        /// <param name="sender">Combobox</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler is attached only to the template's ComboBox. Any other sender would
            // throw InvalidCastException here.
            ComboBox combobox = (ComboBox)sender;

            if (OnSelectionChanged != null)
            {
                // Subscribers get the ComboBox and must read its SelectedItem. This also fires
                // when the bound SelectedIndiceEntry changes from code. The entries' IsSelected
                // flags and the view model's callback are not updated by this path.
                OnSelectionChanged(combobox);
            }
        }
    }
}

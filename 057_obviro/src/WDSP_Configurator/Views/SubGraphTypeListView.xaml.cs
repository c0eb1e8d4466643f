using System.Windows.Controls;

namespace WDSP_Configurator.Views
{
    /// <summary>
    /// Interaction logic for SubGraphTypeListView.xaml
    /// </summary>
    public partial class SubGraphTypeListView : UserControl
    {
        public SubGraphTypeListView()
        {
            // Loads the paired XAML; the named ListView exists only afterwards.
            InitializeComponent();
        }
    }
}

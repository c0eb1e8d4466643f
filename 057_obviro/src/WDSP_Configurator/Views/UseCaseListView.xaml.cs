using System.Windows.Controls;

namespace WDSP_Configurator.Views
{
    /// <summary>
    /// Interaction logic for UsecaseListView.xaml
    /// </summary>
    public partial class UseCaseListView : UserControl
    {
        public UseCaseListView()
        {
            // Loads the paired XAML; the named ListView exists only afterwards.
            InitializeComponent();
        }
    }
}

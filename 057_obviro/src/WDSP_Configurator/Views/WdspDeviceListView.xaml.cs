using System.Windows.Controls;

namespace WDSP_Configurator.Views
{
    /// <summary>
    /// Interaction logic for WDSPDeviceListView.xaml
    /// </summary>
    public partial class WdspDeviceListView : UserControl
    {
        public WdspDeviceListView()
        {
            // Loads the paired XAML; the named ListView exists only afterwards.
            InitializeComponent();
        }
    }
}

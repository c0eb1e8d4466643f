/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace WDSP_Configurator.Views
{
    /// <summary>
    /// Interaction logic for WDSP_ConfiguratorView.xaml
    /// </summary>
    public partial class WDSP_ConfiguratorView : UserControl
    {
        public WDSP_ConfiguratorView()
        {
            InitializeComponent();
        }
        
    }
}

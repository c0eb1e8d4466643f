/*
 * Code-behind for the config element list view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for ConfigElementListView.xaml
    /// </summary>
    public partial class ConfigElementListView : UserControl
    {
        public ConfigElementListView()
        {
            InitializeComponent();
        }
    }
}

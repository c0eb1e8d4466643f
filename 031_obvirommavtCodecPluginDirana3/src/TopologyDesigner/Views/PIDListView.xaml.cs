/*
 * Code-behind for the PID list view; the constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for PIDListView.xaml
    /// </summary>
    public partial class PIDListView : UserControl
    {
        public PIDListView()
        {
            InitializeComponent();
        }
    }
}

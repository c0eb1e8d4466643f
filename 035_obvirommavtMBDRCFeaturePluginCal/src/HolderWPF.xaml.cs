/*
 * Wraps a Windows Forms control in a WPF user control by making it the child of the markup's
 * winFormsHost element.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for HolderWPF.xaml
    /// </summary>
    public partial class HolderWPF : UserControl
    {
        public HolderWPF(System.Windows.Forms.Control winformControl)
        {
            InitializeComponent();
            winFormsHost.Child = winformControl;
        }
    }
}

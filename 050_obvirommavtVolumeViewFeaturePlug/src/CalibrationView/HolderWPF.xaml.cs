/*
 * Shows a Windows Forms control inside WPF by making it winFormsHost's child.
 */
using System.Windows.Controls;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    public partial class HolderWPF : UserControl
    {
        public HolderWPF(System.Windows.Forms.Control winformControl)
        {
            InitializeComponent();
            winFormsHost.Child = winformControl;
        }
    }
}

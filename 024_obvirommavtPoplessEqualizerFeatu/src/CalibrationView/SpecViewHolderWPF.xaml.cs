/*
 * A WPF user control that hosts a given Windows Forms control as the child of its winFormsHost
 * element, assigned after InitializeComponent has created that element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for SpecViewHolderWPF.xaml
    /// </summary>
    partial class SpecViewHolderWPF : System.Windows.Controls.UserControl
    {
        public SpecViewHolderWPF(System.Windows.Forms.Control winformControl)
        {
            InitializeComponent();

            this.winFormsHost.Child = winformControl;
        }


    }
}

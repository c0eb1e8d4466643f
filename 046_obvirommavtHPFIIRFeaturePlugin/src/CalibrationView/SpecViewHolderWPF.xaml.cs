/*
 * Hosts a WinForms control inside a WPF UserControl by placing it as the child of the winFormsHost
 * element that InitializeComponent creates.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for SpecViewHolderWPF.xaml
    /// </summary>
    internal partial class SpecViewHolderWPF : UserControl
    {
        public SpecViewHolderWPF(System.Windows.Forms.Control winformControl)
        {
            InitializeComponent();

            this.winFormsHost.Child = winformControl;
                        
        }
    }
}

/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for CodecProfileADIEDesignerView.xaml
    /// </summary>
    public partial class CodecProfileADIEDesignerView : UserControl
    {
        public CodecProfileADIEDesignerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This handler has an empty body, so key presses in the list run no code here.
        /// </summary>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}

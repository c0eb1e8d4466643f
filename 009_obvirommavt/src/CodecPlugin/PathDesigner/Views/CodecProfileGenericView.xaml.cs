/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for CodecProfileGenericView.xaml
    /// </summary>
    public partial class CodecProfileGenericView : UserControl
    {
        public CodecProfileGenericView()
        {
            InitializeComponent();
        }
    }
}

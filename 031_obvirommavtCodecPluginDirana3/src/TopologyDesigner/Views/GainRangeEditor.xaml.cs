/*
 * Code-behind for the gain range editor; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for GainrangeEditor.xaml
    /// </summary>
    public partial class GainRangeEditor : UserControl
    {
        public GainRangeEditor()
        {
            InitializeComponent();
        }
    }
}

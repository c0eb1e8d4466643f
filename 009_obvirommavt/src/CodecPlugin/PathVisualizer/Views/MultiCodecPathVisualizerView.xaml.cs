/*
 * Code-behind that only initializes its XAML markup.
 */
using obviro.mm.avt.GenericControls;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.PathVisualizer.Views
{    
    public partial class MultiCodecPathVisualizerView : UserControl
    {
        public MultiCodecPathVisualizerView()
        {
            InitializeComponent();
        }
    }
}

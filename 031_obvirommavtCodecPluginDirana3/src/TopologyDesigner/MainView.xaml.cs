using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner
{
    /// <summary>
    /// Interaction logic for MainView.xaml: the designer window of one codec block; its
    /// DataContext is a MainViewModel.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}

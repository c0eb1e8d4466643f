/*
 * A UserControl built from markup that also declares a public tab-control SelectionChanged handler
 * with the WPF SelectionChanged signature.
 */
using System.Windows.Controls;


namespace CodecPlugin
{
    public partial class CodecProfileViewWPF : UserControl
    {
        public CodecProfileViewWPF()
        {
            InitializeComponent();
        }

        public void CodecPluginProfileTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}

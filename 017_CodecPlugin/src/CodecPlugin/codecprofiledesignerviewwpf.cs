/*
 * A UserControl whose layout is defined in markup and built by its constructor.
 */
using System.Windows.Controls;

namespace CodecPlugin
{
    public partial class CodecProfileDesignerViewWPF : UserControl
    {
        public CodecProfileDesignerViewWPF()
        {
            InitializeComponent();
        }


    }
}

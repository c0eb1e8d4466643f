/*
 * Code-behind for the real-time tuning view; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning
{
    public partial class RealtimeTuningView : UserControl
    {



        public RealtimeTuningView()
        {
            InitializeComponent();
        }
    }
}

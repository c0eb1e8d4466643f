/*
 * A UserControl whose whole layout comes from its markup, built in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace CodecPlugin
{
    public partial class ANCProfileViewWPF : UserControl
    {
        public ANCProfileViewWPF()
        {
            InitializeComponent();
        }
    }
}

/*
 * Wraps a Windows Forms user control in a WPF UserControl by placing it inside the host element
 * declared in XAML.
 */
using obviro.mm.avt.FluenceCustomControls.Properties;
using System.Windows.Controls;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Interaction logic for WinformUserControlHolder.xaml
    /// </summary>
    public partial class WinformUserControlHolderWPF : UserControl
    {
        public WinformUserControlHolderWPF(global::System.Windows.Forms.UserControl winformUserControl)
        {
            InitializeComponent();
            // This has to come after InitializeComponent, because that call creates
            // m_afCoeffsHost.
            m_afCoeffsHost.Child = winformUserControl;
        }
    }
}

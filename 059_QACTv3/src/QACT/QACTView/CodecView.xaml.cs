/*
 * Builds a view from two caller-supplied user controls, hosting one in the navigation area and one
 * in the data area.
 */
using System.Windows.Controls;

namespace QACT.QACTView {
    /// <summary>
    /// Interaction logic for CodecView.xaml
    /// </summary>
    public partial class CodecView : UserControl {
        public CodecView(UserControl navigationPanel, UserControl dataViewPanel) {
            // Must run first, since the XAML-declared m_navigationPanel and m_dataPanel exist only
            // after this call.
            this.InitializeComponent();
            m_navigationPanel.Content = navigationPanel;
            m_dataPanel.Content = dataViewPanel;
        }
    }
}

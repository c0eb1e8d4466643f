using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.PanelView.Views
{
    /// <summary>
    /// Interaction logic for IndicesPanelView.xaml
    /// This class displays panel with clickable text with the proivded FilterView
    /// </summary>
    public partial class IndicesPanelView : UserControl
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public IndicesPanelView()
        {
            // No code-behind logic. Each entry's text triggers that entry's OnClickCommand through
            // a left-click binding, so the DataContext must expose HeaderText and IndiceEntries.
            InitializeComponent();
        }
    }
}

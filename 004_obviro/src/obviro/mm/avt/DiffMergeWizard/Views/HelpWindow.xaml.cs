using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DiffMergeWizard.Views
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        /// <summary>
        /// No logic of its own; all content comes from the XAML.
        /// </summary>
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the log list control: its context-menu handlers copy the selected entry or clear
 * the list by forwarding to the LogListViewModel set as DataContext, and do nothing when the
 * DataContext is anything else.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.Diagnostics.Logging.LogViewControl
{
    public partial class LogListView : UserControl
    {
        public LogListView()
        {
            InitializeComponent();
        }

        private void CopuMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as LogListViewModel;

            if (dataContext != null)
            {
                dataContext.CopySelectedLogMessage();
            }
        }

        private void ClearAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as LogListViewModel;

            if (dataContext != null)
            {
                dataContext.ClearAll();
            }
        }

    }
}

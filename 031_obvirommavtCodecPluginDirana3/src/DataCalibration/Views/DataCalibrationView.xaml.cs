/*
 * The code-behind for the data calibration view. It tells the view model which tab is active.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.Views
{
    /// <summary>
    /// Interaction logic for DataCalibrationView.xaml
    /// </summary>
    public partial class DataCalibrationView : UserControl 
    {
        public DataCalibrationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SelectionChanged is a routed event and can bubble up from selectors inside the tabs, so
        /// the handler reads the tab state each time rather than using the event arguments.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataCalibrationViewModel calMgrMdlVM = this.DataContext as DataCalibrationViewModel;
            // The null checks cover the handler running before the named tabs are assigned. The
            // flag is set before RefreshView so the refresh sees the new mode.
            if (GenView != null && GenView.IsSelected)
            {
                calMgrMdlVM.isGenView = true;
                calMgrMdlVM.RefreshView();
            }
            if (UserView != null && UserView.IsSelected)
            {
                // Switching to the user tab only clears the flag and does not refresh.
                calMgrMdlVM.isGenView = false;
            }
        }

    }
}

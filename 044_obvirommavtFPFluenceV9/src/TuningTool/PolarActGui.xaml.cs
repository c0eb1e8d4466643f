/*
 * User control that draws polar points by pushing the latest stored buffer into its view model on
 * a background-priority timer. UpdateRtmDataToView only stores the data and id. Each timer tick
 * hands whatever is stored to UpdatePolarPoints, so data arrival and UI refresh stay separate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GraphView;

namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    /// <summary>
    /// Interaction logic for PolarActGui.xaml
    /// </summary>
    public partial class PolarActGui : UserControl
    {
        #region private member variables

        private const UInt32 MIN_FRAME_MSEC = 10000;

        private DispatcherTimer _dTimer = null;
        private PolarActGuiViewModel _viewModel = null;
        private Byte[] _monitorParameterData = null;
        private UInt32 _parameterID = 0;

        #endregion

        #region constructors and destructor

        public PolarActGui()
        {
            // Initialize View's UI - UI Component are loaded
            InitializeComponent();

            // Create the ViewModel and Associate with UI
            DataContext = _viewModel = new PolarActGuiViewModel();

            _dTimer = new DispatcherTimer(DispatcherPriority.Background);
            // TimeSpan(long) counts 100-nanosecond ticks, so 10000 gives a 1 ms interval.
            _dTimer.Interval = new TimeSpan(MIN_FRAME_MSEC);
            _dTimer.Tick += new EventHandler(_dTimer_Tick);
        }

        #endregion

        #region private member functions

        void _dTimer_Tick(Object sender, EventArgs e)
        {
            //if data not null, update UI
            if (null != _monitorParameterData)
            {
                // The same stored buffer is redrawn on every tick until UpdateRtmDataToView
                // replaces it.
                _viewModel.UpdatePolarPoints(_monitorParameterData, _parameterID);
            }
        }

        #endregion

        #region public member functions

        /// <summary>
        /// Start and stop check IsEnabled first, so repeated calls do nothing.
        /// </summary>
        public void StartPolarActDispatcher()
        {
            if (!_dTimer.IsEnabled)
            {
                _dTimer.Start();
            }
        }

        public void StopPolarActDispatcher()
        {
            if (_dTimer.IsEnabled)
            {
                _dTimer.Stop();
            }
        }

        public void UpdateRtmDataToView(Byte[] data, UInt32 pId)
        {
            // Only the reference is kept, so later changes to the caller's array show on the next
            // tick.
            _monitorParameterData = data;
            _parameterID = pId;
        }

        #endregion
    }
}

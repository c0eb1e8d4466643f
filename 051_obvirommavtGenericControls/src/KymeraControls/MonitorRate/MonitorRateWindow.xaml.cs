#region Using Directives

using System.Globalization;
using System.Windows;

#endregion // Using Directives

namespace obviro.mm.avt.GenericControls.KymeraControls.MonitorRate
{
    #region MonitorRateWindow

    /// <summary>
    /// Dialog that asks for the monitoring refresh rate in seconds.
    /// </summary>
    public partial class MonitorRateWindow : System.Windows.Window
    {
        /// <summary>
        /// Refresh rate in seconds; keeps the value given to SetMonitorRate unless OK accepts a new one.
        /// </summary>
        public double MonitorTime { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorRateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the rate, in seconds, that the dialog shows.
        /// </summary>
        public void SetMonitorRate(int seconds)
        {
            MonitorTime = seconds;
            rateTextBox.Text = seconds.ToString(CultureInfo.CurrentCulture);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            double seconds;
            if (!double.TryParse(rateTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out seconds) || seconds <= 0)
            {
                MessageBox.Show(this, "Enter a refresh rate greater than zero.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MonitorTime = seconds;
            this.DialogResult = true;
        }
    }

    #endregion // MonitorRateWindow
}

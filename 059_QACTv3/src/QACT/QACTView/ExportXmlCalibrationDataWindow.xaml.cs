using System.Windows;
using obviro.mm.avt.QACT.Controller;

namespace QACT.QACTView
{
    /// <summary>
    /// Asks which data the XML export writes: the calibration data or the device data.
    /// </summary>
    internal partial class ExportXmlCalibrationDataWindow : Window
    {
        public ExportXmlCalibrationDataWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The data chosen to export.
        /// </summary>
        public EXPORTCALIBRATIONDATA GetSeletedExportDataType()
        {
            return m_deviceDataRadioButton.IsChecked == true ? EXPORTCALIBRATIONDATA.DEVICE_DATA : EXPORTCALIBRATIONDATA.CALIB_DATA;
        }

        private void m_okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}

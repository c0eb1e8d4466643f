/*
 * Code-behind that creates this control's view model from the editability flag, designer host and
 * per-file device data map and sets it as the data context. The view model is handed the control
 * itself so it can call back into it to show warnings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View
{
    /// <summary>
    /// Interaction logic for WHSContentDesigner.xaml
    /// </summary>
    internal partial class WHSContentDesigner : UserControl
    {
        public WHSContentDesigner(bool areDevicesEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            InitializeComponent();

            DataContext = new WHSContentDesignerViewModel(this, areDevicesEditable, deviceDesignerHost, acdbFileToDeviceDesignerDataMap);
        }

        public void ShowWarningMessage(string warningMessage)
        {
            // Owning the box by the containing window keeps the warning modal to that window.
            MessageBox.Show(Window.GetWindow(this), warningMessage, "WHS Device Designer", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}

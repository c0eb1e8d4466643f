/*
 * Fills two content controls declared in the XAML, one with a device designer and one with a
 * content designer. Both are built from the same editability flag and host, and receive the same
 * dictionary instance of per-file device data.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View
{
    /// <summary>
    /// Interaction logic for WHSDesignersHolder.xaml
    /// </summary>
    public partial class WHSDesignersHolder : UserControl
    {

        public WHSDesignersHolder(bool areDevicesEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the named content controls it fills
            // exist only once the XAML has been loaded.
            InitializeView(areDevicesEditable, deviceDesignerHost, acdbFileToDeviceDesignerDataMap);
        }

        private void InitializeView(bool areDevicesEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            deviceDesignerContentControl.Content = new WHSDeviceDesigner(areDevicesEditable, deviceDesignerHost, acdbFileToDeviceDesignerDataMap);
            contentDesignerContentControl.Content = new WHSContentDesigner(areDevicesEditable, deviceDesignerHost, acdbFileToDeviceDesignerDataMap);
        }
    }
}

/*
 * Shows device details in read-only boxes, read once from the controller's online handle while the
 * form is built; the OK button only closes it.
 */
using System;
using System.Windows.Forms;
using obviro.mm.avt.OBPM.Controller;
using com.obviro.mm.avt.qact;
using OBPMSessionManager = com.obviro.mm.avt.qact.OBPMSessionManager;

namespace OBPM.OBPMView.FormViewControls
{
	#region DeviceInfoForm
	public partial class DeviceInfoForm : Form
	{
		public DeviceInfoForm(IBaseController controller)
		{
			InitializeComponent();
			// With a null controller or no device info returned, every box stays empty.
			if (controller != null)
			{
				OBPMSessionManager.KymeraDeviceInfo deviceInfo;
				controller.OnlineControllerHandle.ReadDeviceInfo(out deviceInfo);
				if (deviceInfo != null)
				{
					textBoxDeviceName.Text = deviceInfo.DeviceName;
					textBoxChipVer.Text = deviceInfo.ChipVersion;
					textBoxChipName.Text = deviceInfo.ChipName;
					// The designer hides this box and its label, so this value is set but not
					// shown.
					textBoxFirmVer.Text = deviceInfo.FirmwareVersion;
					textBoxKymeraVer.Text = deviceInfo.KymeraVer;
					textBoxKymeraBuild.Text = deviceInfo.KymeraBuildVer;

				}
			}
		}
		private void OK_Click(object sender, EventArgs e)
		{
			Close();
		}

	}
	#endregion
}

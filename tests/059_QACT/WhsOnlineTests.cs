using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.Controller;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The stand-in WHS device of stubs/ThesyconCom, found through the connection manager (020) and
    // taken online by the main application's tool plugin and online controller.
    public class WhsOnlineTests
    {
        private static IConnectedDeviceInfo WhsDevice(ConnectionManager manager)
        {
            List<IConnectedDeviceInfo> devices;
            manager.GetConnectedDeviceList("<ConfigSection name=\"ConnectionPluginConfig\" />", out devices);
            return devices.Single(d => d.DeviceName == "USB_Device_0");
        }

        [Fact]
        public void OnlineOnTheWhsDeviceTheCodecsAndTheAdieRtcVersionAreReadAndTheImageIsPushed()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                // The device holds an ACDB image (put there after erasing what other tests wrote);
                // the workspace names it as the controller saves it on download.
                string dir = WorkspaceOpenTests.NewFolder(), image = Path.Combine(dir, "WHS_ACDB.img");
                string acdb = ACDBV3FileTests.WriteGlobalFile(2, false, 9);
                ACDBImageFileTests.WriteImage(image, Path.GetFileName(acdb), File.ReadAllBytes(acdb));
                string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", WorkspaceOpenTests.Definitions, image);
                IConnectedDeviceInfo device = WhsDevice(manager);
                // The tool plugin takes the WHS device online.
                Assert.True(new global::QACTLib.QACTToolPlugin().IsSupported_Connect(device.ConnectionType));
                manager.ConnectToDevice(ref device);
                IWHS_ConnectionPlugin plugin = (IWHS_ConnectionPlugin)device.ConnectionPluginRef;
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.EraseData(0, 0x100000, 0x1000).Code);
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.PushImageData(0x400, File.ReadAllBytes(image)).Code);

                OnlineController controller = new OnlineController(device.ConnectionType);
                controller.OnOnlineRequestWorkspaceFile += (s, e) => { e.FileParams.FilePath = wsp; e.FileParams.FileOpenResult = new QACTRESULT(); };
                ManualResetEvent done = new ManualResetEvent(false);
                controller.OnOnlineConnectionComplete += (s, e) => done.Set();
                Assert.Equal(RESULT.SUCCESS, controller.ConnectToPhoneAsync(device).Result);
                Assert.True(done.WaitOne(60000));
                // The session is named after the device only when the connection counts as made.
                Assert.Equal("USB_Device_0", controller.SessionName);

                List<ADIECodecInfoV2> codecs;
                Assert.Equal(RESULT.SUCCESS, controller.GetCodecInfo_V2(out codecs).Result);
                Assert.Equal(new uint[] { 0, 1 }, codecs.Select(c => c.CodecHandle));
                uint major, minor;
                Assert.Equal(RESULT.SUCCESS, controller.GetADIERTCVersions(out major, out minor).Result);
                Assert.Equal(new uint[] { 1, 1 }, new[] { major, minor });

                // The session's image is pushed to the device; a push the device refuses (it is
                // gone) is reported as such.
                Assert.True(controller.UpdateWHSDataOnline());
                plugin.DisconnectFromDevice();
                Assert.False(controller.UpdateWHSDataOnline());
                plugin.ReconnectToDevice(false);
                controller.DisconnectFromPhone();
            }
        }

        // The codec info request fails on a WHS connection that was never opened.
        [Fact]
        public void TheV2AdieHelperTellsOfAFailedCodecInfoRequest()
        {
            object plugin = Activator.CreateInstance(typeof(WHS_ConnectionPlugin), true);
            Type helper = typeof(global::QACTLib.QACTToolPlugin).Assembly.GetType("QACT_v3.CodecPluginHost.ADIERegisterCommunicator_WHS_V2");
            object communicator = Activator.CreateInstance(helper, plugin, 1u, 2u);
            Assert.False((bool)helper.GetMethod("InitializeTargetInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(communicator, null));
        }
    }
}

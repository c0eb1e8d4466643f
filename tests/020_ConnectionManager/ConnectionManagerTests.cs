/*
 * Runs the real ConnectionManager over configuration text that the test writes into a temporary
 * folder. The manager lists the WHS and Kymera devices, and each test connects one through the
 * shared Connect helper. The WHS tests check an image round trip and that every connection's link
 * check ends with a single disconnect event, including across reconnect and Dispose. The Kymera
 * tests write parameters and persistent entries and read them back, together with version and
 * memory figures. All tests use the same device, so they erase or overwrite what they check first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using Xunit;

namespace QACT.Tests.ConnectionManagerParts
{
    /// <summary>
    /// The connection manager with the plugins it creates, against the stand-in WHS device and
    /// Kymera chip of stubs/ (no phone transport on this machine).
    /// </summary>
    public class ConnectionManagerTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test writes its files into its
        /// own folder.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "qact-cm-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The ConnectionPluginConfig section of qact.cfg: WHS plugin with its simulation folder,
        /// Kymera plugin with the KalAccess library and a workspace file, plus any extra nodes.
        /// </summary>
        private string WriteConfiguration(string extraNodes = "", params string[] simulationDlls)
        {
            // Each name passed in becomes an empty file under sim/target_dll, and the WHS
            // simulation lists each file as a device, as in "Sim1 [./Sim1.dll]".
            string simFolder = Path.Combine(m_folder, "sim");
            Directory.CreateDirectory(Path.Combine(simFolder, "target_dll"));
            foreach (string dll in simulationDlls)
                File.WriteAllText(Path.Combine(simFolder, "target_dll", dll), "");
            string workspace = Path.Combine(m_folder, "chip.x2w");
            // An empty workspace file, written so that the path handed to the Kymera plugin
            // exists.
            File.WriteAllText(workspace, "");
            // The Kymera plugin is pointed at libKalAccess.so in the directory of the assembly
            // that holds KymeraPluginConfiguration.
            string kalAccess = Path.Combine(Path.GetDirectoryName(typeof(KymeraPluginConfiguration).Assembly.Location), "libKalAccess.so");
            // The extra nodes go last inside the section, after the two plugin configurations.
            return "<ConfigSection name=\"ConnectionPluginConfig\">" +
                   "<PluginConfig name=\"WHSSimPlugin\">" +
                   "<PluginConfigElement name=\"EnableSimulation\" value=\"True\" />" +
                   "<PluginConfigElement name=\"SimulationBaseFolder\" value=\"" + simFolder + "\" /></PluginConfig>" +
                   "<PluginConfig name=\"KymeraPlugin\">" +
                   "<PluginConfigElement name=\"KalAccessDLLPath\" value=\"" + kalAccess + "\" />" +
                   "<PluginConfigElement name=\"WorkspaceFilePath\" value=\"" + workspace + "\" /></PluginConfig>" +
                   extraNodes + "</ConfigSection>";
        }

        private static IConnectedDeviceInfo Single(List<IConnectedDeviceInfo> devices, CONNECTION_TYPE type, string name)
        {
            // Single throws when there is no match and when there are several, so each call also
            // asserts that the device is unique.
            return devices.Single(d => d.ConnectionType == type && d.DeviceName == name);
        }

        /// <summary>
        /// Lists the devices of the configuration, connects the named one and returns its plugin.
        /// </summary>
        private object Connect(ConnectionManager manager, CONNECTION_TYPE type, string name)
        {
            List<IConnectedDeviceInfo> devices;
            // Each call writes a fresh configuration; the device is then found by type and name
            // and connected.
            manager.GetConnectedDeviceList(WriteConfiguration(), out devices);
            IConnectedDeviceInfo device = Single(devices, type, name);
            Assert.Equal(CMResult.CM_RESULT.CM_SUCCESS, manager.ConnectToDevice(ref device).Code);
            // The manager fills in the device's plugin reference; callers cast it to the interface
            // they test.
            return device.ConnectionPluginRef;
        }

        [Fact]
        public void DeviceListHoldsTheStandInDevicesAndReportsTheMissingPhoneTransport()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                List<IConnectedDeviceInfo> devices;
                CMResult result = manager.GetConnectedDeviceList(WriteConfiguration(), out devices);

                // Only the WHS and Kymera devices appear; the MSM plugin contributes none.
                Assert.Equal(2, devices.Count);
                Assert.IsAssignableFrom<IWHS_ConnectionPlugin>(Single(devices, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0").ConnectionPluginRef);
                Assert.IsAssignableFrom<IKymera_ConnectionPlugin>(Single(devices, CONNECTION_TYPE.CT_SPI_KYMERA, "Kymera_StandIn_0").ConnectionPluginRef);
                // The MSM plugin finds no phone transport: a partial success that names it.
                Assert.Equal(CMResult.CM_RESULT_TYPE.WARNING, result.Type);
                // The warning's description names the plugin that found no transport.
                Assert.Contains("MSMConnectionPlugin", result.Description);
            }
        }

        [Fact]
        public void ConfigurationParsingSkipsUnknownPluginsAndDropsAConfigurationWithAnUnnamedPlugin()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                List<IConnectedDeviceInfo> devices;
                // A named PluginConfig for which no plugin exists is skipped, and the WHS
                // simulation still lists Sim1.dll.
                manager.GetConnectedDeviceList(WriteConfiguration("<PluginConfig name=\"OtherPlugin\" />", "Sim1.dll"), out devices);
                // The WHS configuration keeps its simulation plugin, which lists the DLL.
                Single(devices, CONNECTION_TYPE.CT_HID_WHS, "Sim1 [./Sim1.dll]");
            }
            using (ConnectionManager manager = new ConnectionManager())
            {
                List<IConnectedDeviceInfo> devices;
                // A PluginConfig without a name attribute drops the whole configuration, so the
                // WHS plugin gets no simulation folder and no Sim1 device.
                manager.GetConnectedDeviceList(WriteConfiguration("<PluginConfig />", "Sim1.dll"), out devices);
                // Without configuration the simulation plugins are removed, the rest still answer.
                Assert.DoesNotContain(devices, d => d.DeviceName.StartsWith("Sim1"));
                Single(devices, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0");
            }
        }

        [Fact]
        public void WhsDeviceGivesBackTheImagePushedToIt()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                IWHS_ConnectionPlugin plugin = (IWHS_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0");

                // The one stand-in device is shared by the tests: what others wrote is erased first.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.EraseData(0, 0x100000, 0x1000).Code);
                // More than two USB packages, so the image goes out and comes back in chunks.
                byte[] image = Enumerable.Range(0, 130).Select(i => (byte)(i * 7)).ToArray();
                // Pushes the image at address 0x200; the read-back below must report that address
                // and exactly these bytes.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.PushImageData(0x200, image).Code);
                ImgFileInfo fileInfo;
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetImageFileFromDevice(out fileInfo).Code);

                Assert.Equal(0x200u, fileInfo.ImgFileAddress);
                Assert.Equal(image, File.ReadAllBytes(fileInfo.TempFilePath));
                // Disconnects before the manager is disposed at the end of the using block.
                manager.DisconnectFromDevice();
            }
        }

        [Fact]
        public void WhsReconnectWhileConnectedLeavesOneLinkCheckToStop()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                IWHS_ConnectionPlugin plugin = (IWHS_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0");
                // A second connect on a live connection; if it started another link check, that
                // check would outlive the disconnect below.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReconnectToDevice(false).Code);
                int disconnects = 0;
                // Subscribes after the reconnect and before the disconnect, so that only
                // disconnect events from then on count.
                plugin.OnDeviceDisconnected += (sender, e) => disconnects++;
                manager.DisconnectFromDevice();
                // A second link check would report the lost link at its next check, 5 s apart.
                System.Threading.Thread.Sleep(5500);
                Assert.Equal(1, disconnects);
            }
        }

        [Fact]
        public void WhsReconnectRightAfterADisconnectGetsALinkCheckOfItsOwn()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                IWHS_ConnectionPlugin plugin = (IWHS_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0");
                int disconnects = 0;
                plugin.OnDeviceDisconnected += (sender, e) => disconnects++;
                manager.DisconnectFromDevice();
                // Reconnecting after a disconnect must start a new link check, because the first
                // one ended with the disconnect.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReconnectToDevice(false).Code);
                manager.DisconnectFromDevice();
                // Each disconnect has ended the link check of its own connection.
                SpinWait.SpinUntil(() => disconnects == 2, 2000);
                Assert.Equal(2, disconnects);
            }
        }

        [Fact]
        public void WhsDisposeDuringALinkCheckWaitsForThatCheckToEnd()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                // Cast to the concrete class for Dispose and for reading private fields by
                // reflection.
                WHS_ConnectionPlugin plugin = (WHS_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_HID_WHS, "USB_Device_0");
                // Another command holds the transporter, so the link check that comes due after
                // 5 s waits for it.
                object transporter = typeof(WHS_ConnectionPlugin).GetField("m_transporter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
                // Reads the transporter's occupied event through reflection, since the field is
                // not public.
                AutoResetEvent occupied = (AutoResetEvent)transporter.GetType().GetField("m_TransporterOccupiedEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(transporter);
                // Taking the AutoResetEvent leaves it unsignalled, which blocks the link check
                // just as a running command would. The assert also proves that the transporter was
                // free.
                Assert.True(occupied.WaitOne(1000));
                // Waits past the 5-second interval, so that the link check is due and blocked on
                // the event.
                Thread.Sleep(5500);
                int disconnects = 0;
                plugin.OnDeviceDisconnected += (sender, e) => disconnects++;
                // Dispose runs on another task because it waits for the blocked check; run here,
                // it would never return, since Set comes later on this thread.
                Task dispose = Task.Run(() => plugin.Dispose());
                // 200 ms lets Dispose start waiting before the transporter is released.
                Thread.Sleep(200);
                occupied.Set();
                // Dispose can return only once the released link check has finished; the check
                // then reports exactly one disconnect.
                dispose.Wait();
                SpinWait.SpinUntil(() => disconnects == 1, 2000);
                Assert.Equal(1, disconnects);
            }
        }

        [Fact]
        public void KymeraParametersWrittenAreReadBackAndAnUnknownOperatorFails()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                IKymera_ConnectionPlugin plugin = (IKymera_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_SPI_KYMERA, "Kymera_StandIn_0");

                Dictionary<uint, uint> operators;
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetOperatorList(out operators).Code);
                // Uses the first operator in the list.
                uint opID = operators.Keys.First();

                // One block: offset 2, two parameters of two 16-bit words each.
                List<uint> values = new List<uint> { 0x0012, 0x3456, 0x0078, 0x9ABC };
                // Block header: offset 2, then a parameter count of 2, followed by the four 16-bit
                // words.
                List<uint> block = new List<uint> { 2, 2 };
                block.AddRange(values);
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.WriteParam(opID, 1, block).Code);
                List<uint> read;
                // Reads 2 parameters from offset 2, which must return the four words written.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReadParam(opID, out read, 2, 2).Code);
                Assert.Equal(values, read);

                // 0x7FFF is not in the operator list, so the read fails with TC_CMD_FAILURE
                // instead of returning data.
                Assert.Equal(CPResult.CP_RESULT.TC_CMD_FAILURE, plugin.ReadParam(0x7FFF, out read, 2, 0).Code);
                manager.DisconnectFromDevice();
            }
        }

        [Fact]
        public void KymeraBuildIsReadBackAndEachMemoryUsageReadStartsFromClearedWatermarks()
        {
            using (ConnectionManager manager = new ConnectionManager())
            {
                IKymera_ConnectionPlugin plugin = (IKymera_ConnectionPlugin)Connect(manager, CONNECTION_TYPE.CT_SPI_KYMERA, "Kymera_StandIn_0");

                string build, version;
                // The build and version strings read from the chip.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetKymeraVersion(out build, out version).Code);
                Assert.Equal("standin-kymera01", build);
                Assert.Equal("1,0,0", version);

                string usage;
                int heapFree, heapSize, heapMin, poolFree, poolSize, poolMin;
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetMemoryUsage(out usage, out heapFree, out heapSize, out heapMin, out poolFree, out poolSize, out poolMin).Code);
                // Baseline free heap, taken before the persistent writes.
                int before = heapFree;
                // A persistence entry of 40 words, then 10 in its place: the heap's low point lies 40 words down.
                List<uint> entry = Enumerable.Range(1, 10).Select(i => (uint)i).ToList();
                // The 40-word entry lowers the heap by 40 words; the 10-word entry written in its
                // place leaves a net drop of 10.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.WritePersistent(0x77, 1, Enumerable.Repeat(9u, 40).ToList()).Code);
                // A copy is passed, so the comparison at the end uses the list as built here.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.WritePersistent(0x77, 1, new List<uint>(entry)).Code);
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetMemoryUsage(out usage, out heapFree, out heapSize, out heapMin, out poolFree, out poolSize, out poolMin).Code);
                // A net drop of exactly 10 words shows that the second write replaced the first
                // rather than adding to it.
                Assert.Equal(before - 10, heapFree);
                // The plug-in clears the watermarks before it reads, so the low point starts again here.
                Assert.Equal(heapFree, heapMin);
                List<uint> stored;
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReadPersistent(0x77, 1, out stored).Code);
                // The stored entry is the 10-word one, not the earlier 40 words.
                Assert.Equal(entry, stored);
                manager.DisconnectFromDevice();
            }
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.QACT.Controller;
using Xunit;

namespace QACT.Tests.MBDRCCalibrationView
{
    // 035 as the build places it in plugin/featureplugin beside the program. Mono can't read the
    // MEF attributes of the plug-in's WPF view types, so the importer's catalog of the whole
    // assembly skips it here; the catalog is built over the exported plug-in class alone and read
    // through the importer's module-ID metadata.
    public class MBDRCFeaturePluginTests
    {
        [Fact]
        public void TheFolderOffersThePluginForTheAudioMBDRCv3ModuleWithItsInterfaces()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(PluginViewManager).Assembly.Location),
                "plugin", "featureplugin", "obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView.dll");
            var container = new CompositionContainer(new TypeCatalog(Assembly.LoadFrom(path).GetType("obviro.mm.avt.MBDRCFeaturePlugin.FeaturePlugin", true)));

            var offered = container.GetExports<IFeaturePlugin, PluginImporter.IFPMultiMeta>().Where(p => p.Metadata.MID.Contains(0x1090Bu)).ToList();
            Assert.Single(offered);
            Assert.Equal(new uint[] { 0x1090B, 0x10F23, 69362, 69363 }, offered[0].Metadata.MID);

            IFeaturePlugin plugin = offered[0].Value;
            Assert.NotNull(plugin.hCalibrationView);
            IDictionary<uint, uint?> pids;
            Assert.Equal(FPResult.ERROR_CODE.SUCCESS, plugin.GetPIDVersionMap(CALIBRATION_MODE.CM_OFFLINE, 0x1090B, 0, out pids).Code);
            // The view reads the second interface as the config param that names the MBDRC version.
            Assert.Equal(new uint[] { 0x10C07, 0x1090C, 0x1090D }, pids.Keys);
        }
    }
}

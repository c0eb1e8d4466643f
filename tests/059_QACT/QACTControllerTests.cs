/*
 * Holds three tests. The first is a round trip in which a workspace built by helpers of other test
 * classes is opened, read, changed, saved and reopened. The second compiles two plugins at run
 * time from PluginSource into a test folder and points a PluginViewManager at that folder. The
 * third checks that a module gets no view when the licence does not cover it. The plugin assembly
 * is not referenced at build time, so its static Asked list is read back through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The main application's offline controller, as the tool plugin creates it: it loads the
    // feature plugins and opens workspaces through the session manager (060).
    public class QACTControllerTests
    {
        [Fact]
        public void AWorkspaceOpensReadsAndSavesTheChangedValue()
        {
            string dir = WorkspaceOpenTests.NewFolder();
            // The offline open refuses software versions below 9: the file's version is 9.2.3.
            string acdb = ACDBV3FileTests.WriteGlobalFile(2, false, 9);
            string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", WorkspaceOpenTests.Definitions, acdb);
            // The same module and param IDs are given two ways: split into primary and secondary
            // indices for GetData, and as one Indices map for SetData.
            PrimaryIndices module = new PrimaryIndices(0x100u);
            SecondaryIndices param = new SecondaryIndices(0x200u);
            Indices both = new Indices(new Dictionary<TABLE_INDEX, uint> { { TABLE_INDEX.MODULE, 0x100u }, { TABLE_INDEX.PARAM, 0x200u } });
            byte[] data;

            OfflineController controller = new OfflineController();
            QACTRESULT opened = controller.OpenFile(wsp);
            // Either result counts as opened, and the result message becomes the failure text so a
            // failed open shows its reason.
            Assert.True(opened.Result == RESULT.SUCCESS || opened.Result == RESULT.CODECPLUGIN_UNINITIALIZED, opened.Message);
            Assert.Equal(wsp, controller.SessionName);
            // Reads the value the generated global file holds for this module and param pair,
            // under the same first argument that SetData uses below.
            Assert.Equal(RESULT.SUCCESS, controller.GetData(0xC, module, param, out data).Result);
            Assert.Equal(new byte[] { 11, 12, 13, 14 }, data);
            // Three bytes replace four, so the read after reopening also shows that the stored
            // length follows the new value.
            Assert.Equal(RESULT.SUCCESS, controller.SetData(0xC, both, new byte[] { 9, 8, 7 }).Result);
            Assert.Equal(RESULT.SUCCESS, controller.SaveFile().Result);

            // The saved workspace is encrypted with a key this checkout does not hold, so the
            // workspace XML is written again and the saved .acdb file beside it is opened.
            WorkspaceOpenTests.WriteWorkspace(dir, "7", WorkspaceOpenTests.Definitions, acdb);
            OfflineController reopened = new OfflineController();
            // This open's result is not checked; the GetData result below shows whether it worked.
            reopened.OpenFile(wsp);
            Assert.Equal(RESULT.SUCCESS, reopened.GetData(0xC, module, param, out data).Result);
            Assert.Equal(new byte[] { 9, 8, 7 }, data);
        }

        // Two feature plugins, built into a folder of the test: one for the module 0x10F03 and the
        // default one (uint.MaxValue). Each notes in Asked which plugin was asked for a view.
        private const string PluginSource = @"
using System; using System.Collections.Generic; using System.Collections.ObjectModel; using System.ComponentModel.Composition; using System.Xml;
using obviro.mm.avt.FeaturePlugin; using obviro.mm.avt.FeaturePluginHost;
public abstract class TestPlugin : IFeaturePlugin, IFP_CalibrationView
{
    public static List<string> Asked = new List<string>();
    static FPResult No() { return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, """"); }
    public string Description { get { return GetType().Name; } }
    public Version_Info Version { get { return null; } }
    public ReadOnlyCollection<IModuleInfo> SupportedModules { get { return null; } }
    public FPResult GetPIDVersionMap(CALIBRATION_MODE m, uint mid, uint v, out IDictionary<uint, uint?> map) { map = null; return No(); }
    public FPResult GetModuleDataViewXml(uint mid, uint v, out XmlNode x) { x = null; return No(); }
    public FPResult GetPIDDefinitions(CALIBRATION_MODE m, uint mid, uint v, out IList<XmlNode> x) { x = null; return No(); }
    public FPResult GetPIDDefinition(uint id, uint? v, out string x) { x = null; return No(); }
    public FPResult GetPIDName(uint pid, out string x) { x = null; return No(); }
    public FPResult GetBatchCopySimilarModules(uint mid, uint v, out IDictionary<uint, List<uint>> x) { x = null; return No(); }
    public IFP_DefaultData hDefaultData { get { return null; } }
    public IFP_CalibrationView hCalibrationView { get { return this; } }
    public IFP_DiffMerge hDiffMerge { get { return null; } }
    public FPResult GetCalibrationView(ICalViewDataContext c, IFeaturePluginHost h, Dictionary<CALTABLE_INDEX, uint> i, IModuleData d, out ICalViewControl v) { Asked.Add(GetType().Name); v = null; return No(); }
    public FPResult GetTopologyViewBlock(ICalViewDataContext c, IFeaturePluginHost h, Dictionary<CALTABLE_INDEX, uint> i, bool s, IModuleData d, out TopologyBlockControl b) { b = null; return No(); }
}
[Export(typeof(IFeaturePlugin))] [FeaturePlugin(0x10F03)] public class IirPlugin : TestPlugin { }
[Export(typeof(IFeaturePlugin))] [FeaturePlugin(0xFFFFFFFF)] public class DefaultPlugin : TestPlugin { }
";

        // The plugin interface names a WPF control type, so the plugins compile against the WPF
        // reference assemblies of the net48 targeting pack (a package the build restores).
        private static string WpfReference(string file)
        {
            // NUGET_PACKAGES overrides the global packages folder; otherwise the per-user
            // .nuget/packages folder is used, the same fallback NuGet itself applies.
            string packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES");
            if (string.IsNullOrEmpty(packages))
                packages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
            // The package version and framework folder are fixed in the path, so a restore that
            // puts the package elsewhere leaves these files missing and the compile fails.
            return Path.Combine(packages, "microsoft.netframework.referenceassemblies.net48", "1.0.3", "build", ".NETFramework", "v4.8", file);
        }

        [Fact]
        public void APluginInTheFolderIsPickedForItsModuleAndTheDefaultPluginForAnyOther()
        {
            string dir = WorkspaceOpenTests.NewFolder();
            // References are the base libraries, the plugin interface assembly located from its
            // loaded type, and the WPF reference assemblies. The output goes to TestPlugins.dll in
            // the folder later given to the manager.
            var options = new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.ComponentModel.Composition.dll",
                typeof(obviro.mm.avt.FeaturePlugin.IFeaturePlugin).Assembly.Location,
                WpfReference("PresentationFramework.dll"), WpfReference("PresentationCore.dll"), WpfReference("WindowsBase.dll"), WpfReference("System.Xaml.dll") },
                Path.Combine(dir, "TestPlugins.dll"));
            var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, PluginSource);
            // Compiler errors are joined into the failure message so a broken plugin source shows
            // why.
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<object>()));

            PluginViewManager plugins = new PluginViewManager(CALMODE.CM_OFFLINE, new OfflineController());
            // The folder list must be set before InitializePluginManager, which loads plugins from
            // it.
            plugins.PluginPathList = new[] { dir };
            plugins.InitializePluginManager();
            var context = new CalibrationViewDataContext(new global::QACT.QACTView.DBViewContext { CalibrationMode = CALMODE.CM_RTCRTM });
            obviro.mm.avt.FeaturePlugin.ICalViewControl view;
            // The second module ID matches no plugin's attribute, so the lookup has to fall back
            // to the default plugin.
            plugins.GetWDSPCalibrationView(context, new Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> { { obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.MODULE, 0x10F03u } }, null, out view);
            plugins.GetWDSPCalibrationView(context, new Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> { { obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.MODULE, 0x1234u } }, null, out view);

            // The manager loaded the plugin assembly itself, so Asked is found by assembly name
            // among those of the current AppDomain and read as a static field.
            var asked = (List<string>)AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "TestPlugins")
                .GetType("TestPlugin").GetField("Asked").GetValue(null);
            // Both views come back null with an error, so the order of entries in Asked is the
            // only record of which plugin served each request.
            Assert.Equal(new[] { "IirPlugin", "DefaultPlugin" }, asked);
        }

        [Fact]
        public void AModuleTheLicenceDoesNotCoverGetsNoCalibrationView()
        {
            // No workspace is opened and no plugin folder is set; the controller's own view
            // manager is cast to PluginViewManager to reach GetADSPCalibrationView.
            OfflineController controller = new OfflineController();
            var views = controller.CalibrationViewManager;
            obviro.mm.avt.FeaturePlugin.ICalViewControl view;
            QACTRESULT result = ((PluginViewManager)views).GetADSPCalibrationView(
                new global::QACT.QACTView.DBViewContext { CalibrationMode = CALMODE.CM_OFFLINE },
                new Dictionary<TABLE_INDEX, uint> { { TABLE_INDEX.MODULE, 0x10F03u } }, null, out view);

            // The refusal comes back as a failure whose message names the licence, with the view
            // left null.
            Assert.Equal(RESULT.FAILURE, result.Result);
            Assert.Contains("not licensed", result.Message);
            Assert.Null(view);
        }
    }
}

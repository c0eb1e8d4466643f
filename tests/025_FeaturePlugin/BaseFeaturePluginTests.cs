/*
 * Builds BaseFeaturePlugin from three XML strings (module definitions, interface definitions and
 * similar-module groups), then checks how it turns them into module lists, PID version maps, PID
 * definitions and batch-copy groups. ModuleData is filtered by each parameter's tool policy for
 * offline and real-time modes. CalView exposes the protected lookups of BaseFPCalibrationView, so
 * the tests can reach version matching and definition lookup by payload version.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using Xunit;
using IModuleInfo = obviro.mm.avt.FeaturePluginHost.IModuleInfo;

namespace QACT.Tests.FeaturePluginFramework
{
    public class BaseFeaturePluginTests
    {
        /// <summary>
        /// One module with two VERSION elements. Version 1 has a DATA_VIEW with a versioned and an
        /// unversioned interface, plus an RT_VIEW; version 2 has only a DATA_VIEW. Versions are
        /// written in hex ("0x2").
        /// </summary>
        private const string ModuleDefinitions =
            "<DEFINITIONS><MODULE_LIST>" +
            "<MODULE ID=\"0x00010001\" name=\"EQ\" type=\"RX\">" +
            "<VERSION version=\"1\">" +
            "<DATA_VIEW><INTERFACE I_id=\"0x00020001\" version=\"0x2\" /><INTERFACE I_id=\"0x00020002\" /></DATA_VIEW>" +
            "<RT_VIEW><INTERFACE I_id=\"0x00020003\" version=\"0x1\" /></RT_VIEW>" +
            "</VERSION>" +
            "<VERSION version=\"2\"><DATA_VIEW><INTERFACE I_id=\"0x00020002\" /></DATA_VIEW></VERSION>" +
            "</MODULE>" +
            "</MODULE_LIST></DEFINITIONS>";

        /// <summary>
        /// 0x00020001 is listed in two versions, so the version lookups below must pick between
        /// them.
        /// </summary>
        private const string InterfaceDefinitions =
            "<DEFINITIONS><INTERFACE_LIST>" +
            "<INTERFACE I_id=\"0x00020001\" version=\"0x1\" name=\"Gain\" />" +
            "<INTERFACE I_id=\"0x00020001\" version=\"0x2\" name=\"Gain\" />" +
            "<INTERFACE I_id=\"0x00020002\" version=\"0x1\" name=\"Enable\" />" +
            "<INTERFACE I_id=\"0x00020003\" version=\"0x1\" name=\"Stats\" />" +
            "</INTERFACE_LIST></DEFINITIONS>";

        /// <summary>
        /// One group holding the module under test and two versions of module 0x00010005.
        /// </summary>
        private const string SimilarModules =
            "<DEFINITIONS><SIMILAR_MODULES_LIST><MODULE_GROUP>" +
            "<MODULE ID=\"0x00010001\" version=\"1\" /><MODULE ID=\"0x00010005\" version=\"3\" /><MODULE ID=\"0x00010005\" version=\"4\" />" +
            "</MODULE_GROUP></SIMILAR_MODULES_LIST></DEFINITIONS>";

        private class Plugin : BaseFeaturePlugin
        {
            public Plugin() : base(ModuleDefinitions, InterfaceDefinitions, SimilarModules) { }

            public override string Description { get { return "test"; } }
        }

        [Fact]
        public void TheModuleDefinitionsBecomeOneSupportedModulePerVersion()
        {
            var modules = new Plugin().SupportedModules;

            // Two entries, one for each VERSION element, in document order.
            Assert.Equal(2, modules.Count);
            Assert.Equal(0x00010001u, modules[0].MIDinfo.MID);
            Assert.Equal(1u, modules[0].MIDinfo.Version);
            Assert.Equal(obviro.mm.avt.FeaturePluginHost.MODULE_TYPE.RX, modules[0].MIDinfo.Type);
            Assert.Equal("EQ", modules[1].ModuleName);
            Assert.Equal(2u, modules[1].MIDinfo.Version);
        }

        [Fact]
        public void OfflineReadsTheDataViewAndRealTimePrefersTheRealTimeView()
        {
            var plugin = new Plugin();
            IDictionary<uint, uint?> map;

            Assert.Equal(FPResult.ERROR_CODE.SUCCESS, plugin.GetPIDVersionMap(CALIBRATION_MODE.CM_OFFLINE, 0x00010001, 1, out map).Code);
            // An INTERFACE without a version attribute maps to null; "0x2" is read as 2.
            Assert.Equal(new Dictionary<uint, uint?> { { 0x00020001, 2 }, { 0x00020002, null } }, map);

            plugin.GetPIDVersionMap(CALIBRATION_MODE.CM_RTCRTM, 0x00010001, 1, out map);
            // For version 1, real time uses only the RT_VIEW and ignores the DATA_VIEW.
            Assert.Equal(new Dictionary<uint, uint?> { { 0x00020003, 1 } }, map);

            // Version 2 has no RT_VIEW, so real time falls back to its DATA_VIEW.
            plugin.GetPIDVersionMap(CALIBRATION_MODE.CM_RTCRTM, 0x00010001, 2, out map);
            Assert.Equal(new Dictionary<uint, uint?> { { 0x00020002, null } }, map);

            // Version 9 is not defined: the call returns an ERROR result and a null map.
            FPResult unknown = plugin.GetPIDVersionMap(CALIBRATION_MODE.CM_OFFLINE, 0x00010001, 9, out map);
            Assert.Equal(FPResult.RESULT_TYPE.ERROR, unknown.Type);
            Assert.Null(map);
        }

        [Fact]
        public void APidDefinitionIsFoundByIdAndVersion()
        {
            var plugin = new Plugin();
            string xml;

            Assert.Equal(FPResult.ERROR_CODE.SUCCESS, plugin.GetPIDDefinition(0x00020001, 2, out xml).Code);
            Assert.Contains("version=\"0x2\"", xml);

            plugin.GetPIDDefinition(0x00020001, null, out xml);
            // With no version asked for, the lookup returns the 0x1 entry.
            Assert.Contains("version=\"0x1\"", xml);

            // An unknown version of a known PID gives UNSUPPORTED_PID and a null definition.
            Assert.Equal(FPResult.ERROR_CODE.UNSUPPORTED_PID, plugin.GetPIDDefinition(0x00020001, 7, out xml).Code);
            Assert.Null(xml);
        }

        [Fact]
        public void SimilarModulesMapTheOtherModulesToTheirVersions()
        {
            IDictionary<uint, List<uint>> similar;

            new Plugin().GetBatchCopySimilarModules(0x00010001, 1, out similar);

            // The queried module is left out of the map, and the two versions of 0x00010005 are
            // gathered under one key.
            Assert.Single(similar);
            Assert.Equal(new List<uint> { 3, 4 }, similar[0x00010005]);
        }

        [Fact]
        public void OfflineModuleDataDropsTheRunTimeOnlyPids()
        {
            var payloads = new Dictionary<uint, byte[]> { { 1, new byte[] { 1 } }, { 2, new byte[] { 2 } }, { 3, new byte[] { 3 } }, { 4, new byte[] { 4 } }, { 5, new byte[] { 5 } } };
            IModuleDefinition definition = new DSPModuleDefinition(0x00010001, null, "EQ", "EQ", "", null, new List<uint>(), null, null,
                obviro.mm.avt.UtilityLib.ModuleDefinitionNS.MODULE_TYPE.RX, null, TOOL_POLICY.CALIBRATION,
                new List<IParamDefinition> { Param(1, TOOL_POLICY.CALIBRATION), Param(2, TOOL_POLICY.RTC), Param(3, TOOL_POLICY.RTM),
                                             Param(4, TOOL_POLICY.CALIBRATION_AND_RTC), Param(5, TOOL_POLICY.RTC_READONLY) });

            // Offline keeps only the PIDs whose policy includes calibration (1 and 4). Real time
            // keeps all five, including RTM-only and read-only RTC.
            var offline = new ModuleData(payloads);
            offline.FilterModuleDataBasedOnCalMode(CALIBRATION_MODE.CM_OFFLINE, definition);
            var realTime = new ModuleData(payloads);
            realTime.FilterModuleDataBasedOnCalMode(CALIBRATION_MODE.CM_RTCRTM, definition);

            Dictionary<uint, byte[]> kept;
            offline.GetAllPIDData(out kept);
            Assert.Equal(new uint[] { 1, 4 }, kept.Keys.OrderBy(k => k));
            realTime.GetAllPIDData(out kept);
            Assert.Equal(5, kept.Count);
        }

        private class CalView : BaseFPCalibrationView
        {
            /// <summary>
            /// Passes the module list and the interface definitions to the base view.
            /// </summary>
            public CalView(string definitions, ReadOnlyCollection<IModuleInfo> modules = null) : base(modules, definitions) { }

            public XmlNode Definition(uint interfaceId, byte[] payload) { return GetInterfaceDefinition(interfaceId, payload); }

            public bool Version(uint moduleId, Dictionary<uint, byte[]> payloads, out uint version) { return GetMIDVersion(CALIBRATION_MODE.CM_OFFLINE, moduleId, payloads, out version); }
        }

        [Fact]
        public void AModuleVersionIsMatchedAfterAnEarlierCandidateHidesOneOfItsInterfaces()
        {
            var modules = new List<IModuleInfo>
            {
                new ModuleInfo("EQ", new MIDInfo(0x00010001, 1, obviro.mm.avt.FeaturePluginHost.MODULE_TYPE.RX),
                    "<VERSION version=\"1\"><DATA_VIEW><INTERFACE I_id=\"0x00020001\" hide=\"true\" /><INTERFACE I_id=\"0x00020002\" /><INTERFACE I_id=\"0x00020003\" /></DATA_VIEW></VERSION>"),
                new ModuleInfo("EQ", new MIDInfo(0x00010001, 2, obviro.mm.avt.FeaturePluginHost.MODULE_TYPE.RX),
                    "<VERSION version=\"2\"><DATA_VIEW><INTERFACE I_id=\"0x00020001\" /><INTERFACE I_id=\"0x00020002\" /></DATA_VIEW></VERSION>"),
            };
            var view = new CalView("<DEFINITIONS><INTERFACE_LIST /></DEFINITIONS>", modules.AsReadOnly());
            // Only two payloads. Version 1 lists a third interface, 0x00020003, and hides
            // 0x00020001, so it does not match, while version 2 lists exactly these two.
            var payloads = new Dictionary<uint, byte[]> { { 0x00020001, new byte[] { 1 } }, { 0x00020002, new byte[] { 2 } } };
            uint version;

            Assert.True(view.Version(0x00010001, payloads, out version));
            Assert.Equal(2u, version);
            // The payload dictionary still holds both entries, so matching neither adds nor
            // removes any.
            Assert.Equal(2, payloads.Count);
        }

        [Fact]
        public void APayloadVersionBelowEveryStoredOneGetsTheRawDefinition()
        {
            // The version-1 entry reads a payload's version from bytes 0 to 3. No version 2 is
            // stored, so version 2 must resolve to the next lower one.
            var view = new CalView("<DEFINITIONS><INTERFACE_LIST>" +
                "<INTERFACE I_id=\"0x00020001\" version=\"1\" versionBytesStart=\"0\" versionBytesLength=\"4\" name=\"Gain\" />" +
                "<INTERFACE I_id=\"0x00020001\" version=\"3\" name=\"Gain\" />" +
                "</INTERFACE_LIST></DEFINITIONS>");

            // The bytes 2, 0, 0, 0, read little-endian, give version 2; with no exact entry the
            // lookup walks down to version 1.
            Assert.Equal("1", view.Definition(0x00020001, new byte[] { 2, 0, 0, 0 }).Attributes["version"].Value);

            // Version 0 has nothing below it; the walk down must not wrap round to uint.MaxValue.
            var lookup = Task.Run(() => view.Definition(0x00020001, new byte[] { 0, 0, 0, 0 }));
            Assert.True(lookup.Wait(10000));
            // With no version at or below 0, the lookup returns the definition marked
            // rawData="true".
            Assert.Equal("true", lookup.Result.Attributes["rawData"].Value);
        }

        private static IParamDefinition Param(uint pid, TOOL_POLICY policy)
        {
            // Only the PID, the name ("P" followed by the PID) and the tool policy vary; every
            // other argument is the same for each parameter.
            return new DSPParamDefinition(pid, "P" + pid, "", null, 4, policy, new List<IBaseElement>(), null, null, false,
                new List<obviro.mm.avt.UtilityLib.DefaultDataNS.DefaultDataDependencies>(), null, false, false);
        }
    }
}

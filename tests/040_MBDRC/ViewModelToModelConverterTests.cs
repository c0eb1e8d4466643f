using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;
using obviro.mm.avt.MBDRCFeaturePlugin;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using Xunit;
using MBDRCResources = obviro.mm.avt.MBDRCFeaturePlugin.Resources;

namespace QACT.Tests.MBDRC
{
    /// <summary>
    /// 040's ViewModelToModelConverter reading the plug-in's own MBDRC v4 definition; the DSP words
    /// are turned into UI values by the C-sim library (061), which the test copies itself into
    /// Plugin\QCPlugin under a temporary working folder.
    /// </summary>
    public class ViewModelToModelConverterTests : IDisposable
    {
        private readonly string _previousDirectory = Environment.CurrentDirectory;

        // The library client loads the C-sim library from the folder "Plugin\QCPlugin" under
        // the current directory, as the program does from its own folder.
        public ViewModelToModelConverterTests()
        {
            string workDirectory = Path.Combine(Path.GetTempPath(), "qact-mbdrc-" + Guid.NewGuid().ToString("N"));
            string pluginDirectory = Path.Combine(workDirectory, "Plugin\\QCPlugin");
            Directory.CreateDirectory(pluginDirectory);
            string library = typeof(MBDRCCsimPluginNS.MBDRCCsimPlugin).Assembly.Location;
            File.Copy(library, Path.Combine(pluginDirectory, Path.GetFileName(library)));
            Environment.CurrentDirectory = workDirectory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousDirectory;
        }

        private static IModuleDefinition Parse(string xml)
        {
            DSP_TYPE dspType;
            List<IModuleDefinition> modules;
            ParseResult result = AvsFileParser.ParseFile(XDocument.Parse(xml), out dspType, out modules);
            Assert.True(result.Code == ParseResult.ERROR_CODE.SUCCESS, result.Description);
            return modules.Single();
        }

        [Fact]
        public void IIRDefaultsComeFromTheFirstChannelsFilterStructure()
        {
            var filter = new PerBandIIRCoeffs();

            Assert.True(ViewModelToModelConverter.UpdateViewModelWithDefaultData(Parse(MBDRCResources.MBDRCv4Definition), filter));

            Assert.Equal(2u, filter.Num_even_stages);
            Assert.Equal(1u, filter.Num_odd_stages);
            Assert.Equal(new int[10], filter.IIRCoeffs);
        }

        // The host's supported channel types: all channels (0), left (1) and right (2).
        private class SupportedChannels : IFPH_DefinitionsManager
        {
            public FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary)
            {
                ChannelMappingDictionary = new Dictionary<uint, string> { { 0, "All" }, { 1, "Left" }, { 2, "Right" } };
                return new FPResult();
            }
            public FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr) { throw new NotSupportedException(); }
            public FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition) { throw new NotSupportedException(); }
            public FPResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition) { throw new NotSupportedException(); }
            public FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr) { throw new NotSupportedException(); }
            public FPResult SetModuleDefinition(IModuleDefinition moduleDefinition) { throw new NotSupportedException(); }
        }

        // A stored module whose crossover mask names left (1) and a channel the host does not
        // support (6), its first crossover at 2000 Hz. The config param is left out (its values go
        // through the C-sim library, which the plug-in host does not load here), so the view
        // starts with no channels of its own.
        [Fact]
        public void LoadingSkipsACrossoverChannelTheHostDoesNotSupport()
        {
            XDocument doc = XDocument.Parse(MBDRCResources.MBDRCv4Definition);
            doc.Descendants("PARAMETER").Where(p => (string)p.Attribute("name") == "MBDRC_CONFIG").Remove();
            IModuleDefinition module = Parse(doc.ToString());
            foreach (IParamDefinition param in module.ParamDefinitions)
            {
                Assert.True(param.ApplyDefaultDataToValues(null));
            }
            IParamDefinition xover = module.ParamDefinitions.Single(p => p.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY);
            IStruct xoverChannel = ((IStructArray)xover.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.STRUCT_ARRAY_INDEX]).StructsList[0];
            ((IConfigElement)xoverChannel.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_1_INDEX]).SetValue("0x42");
            ((IConfigElementArray)xoverChannel.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.XOVER_FREQ_IN_HZ_ARRAY]).ConfigElementsList[0].SetValue("2000");

            MBDRCv4ModelView viewModel = new MBDRCv4ModelView(CALIBRATION_MODE.CM_OFFLINE,
                new Dictionary<CALTABLE_INDEX, uint> { { CALTABLE_INDEX.TABLE_INDEX, 0 }, { CALTABLE_INDEX.SAMPLERATE, 48000 } }, new SupportedChannels());
            viewModel.ChannelTypeList = new List<ChannelConfigItem>();
            viewModel.UpdateViewModel(module);

            Assert.Equal(new uint[] { 1 }, viewModel.XOverFrequencies.ChannelTypeList.Select(c => c.Id).ToArray());
            Assert.Equal(2000u, viewModel.XOverFrequencies.ChannelData[1].XOverFrequencies[0].XOverFreq);
        }

        // A 2-band payload below 32 kHz (header, 2-byte count 97, sub-band block, 97 crossover
        // entries, 4 trailing bytes) batch-copied to 48 kHz and back comes back as it was.
        [Fact]
        public void BatchCopyToAHighRateAndBackKeepsThePayload()
        {
            byte[] low = new byte[12 + 2 + 130 + 194 + 4];
            for (int i = 0; i < low.Length; i++)
                low[i] = (byte)(i * 7 + 1);
            low[0] = 2; low[1] = 0; low[12] = 97; low[13] = 0;
            MBDRCv4CalibrationView view = new MBDRCv4CalibrationView(new ReadOnlyCollection<IModuleDefinition>(new List<IModuleDefinition>()));
            MethodInfo copy = typeof(MBDRCv4CalibrationView).GetMethod("HandleSpecialCaseForMBDRC", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<uint, Dictionary<CALTABLE_INDEX, uint>> rate = r => new Dictionary<CALTABLE_INDEX, uint>
                { { CALTABLE_INDEX.MODULE, 0x10943 }, { CALTABLE_INDEX.PARAM, MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG }, { CALTABLE_INDEX.SAMPLERATE, r } };

            object[] up = { rate(16000), rate(48000), low, null };
            Assert.True((bool)copy.Invoke(view, up));
            object[] down = { rate(48000), rate(16000), up[3], null };
            Assert.True((bool)copy.Invoke(view, down));

            Assert.Equal(low, (byte[])down[3]);
        }

        [Fact]
        public void DefaultsFailWithoutTheConfigParameter()
        {
            string enableOnly = MBDRCResources.MBDRCv4Definition;
            XDocument doc = XDocument.Parse(enableOnly);
            doc.Descendants("PARAMETER").Where(p => (string)p.Attribute("name") == "MBDRC_CONFIG").Remove();

            Assert.False(ViewModelToModelConverter.UpdateViewModelWithDefaultData(Parse(doc.ToString()),
                new LimiterConfigUIParam.PerChannelLimiterConfig(), 48000));
        }
    }
}

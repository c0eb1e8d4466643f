using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.MBDRCFeaturePlugin;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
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

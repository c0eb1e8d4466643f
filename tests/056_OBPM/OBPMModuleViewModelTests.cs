/*
 * Tests how OBPMModuleViewModel follows the statistics of its Capability. A helper puts one
 * operator on a one-path online graph and takes its view model from the use-case view model. Each
 * test then pushes statistic bytes through the capability and reads them back through the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using OBPM.OBPMView.GraphEditorControls;
using Xunit;

namespace QACT.Tests.OBPM
{
    public class OBPMModuleViewModelTests
    {
        // The view model of the given operator, the only one on the online graph's audio path.
        private static OBPMModuleViewModel ModuleOnTheOnlineGraph(Capability capability)
        {
            SubGraphData path = new SubGraphData(1, "Audio Path");
            path.AddModuleData(capability);
            UseCaseGraphData graph = new UseCaseGraphData(new UsecaseInfo(0, "ONLINE"));
            graph.AddSubGraphData(path);
            OBPMUsecaseDataViewModel usecase = new OBPMUsecaseDataViewModel(0, graph, STREAM_DIRECTION.LEFT_TO_RIGHT, new List<IModuleInfo>());
            // Single also asserts that the path yields exactly one module view model.
            return (OBPMModuleViewModel)usecase.SubGraphDataViewModelsList.Single().ModuleViewModelsList.Single();
        }

        [Fact]
        public void StatisticsFromTheDeviceBelongToTheModuleAndLaterOnesToo()
        {
            // An operator with one statistic on the online graph.
            Capability capability = new Capability(new ModuleInfo(0x01, "GAIN", new List<Port>(), new List<Port>()), 0x4040, 0, 0,
                new ObservableCollection<IStatistic> { new StatisticModel("Count") });
            OBPMModuleViewModel module = ModuleOnTheOnlineGraph(capability);

            // Four bytes holding 7 fill the one statistic, and the view model shows it as the text
            // "7".
            capability.UpdateStatistics(BitConverter.GetBytes(7u));
            // A statistic added later through the view model must get the same parent module as
            // the first one.
            module.Statistics.Add(new StatisticModel("Peak"));

            Assert.Equal("7", module.Statistics[0].Value);
            Assert.All(module.Statistics, s => Assert.Same(module, s.ParentModule));
        }

        [Fact]
        public void AStatisticsNoticeForAModuleWithoutStatisticsLeavesItEmpty()
        {
            Capability capability = new Capability(new ModuleInfo(0x01, "GAIN", new List<Port>(), new List<Port>()), 0x4040, 0, 0,
                new ObservableCollection<IStatistic>());
            OBPMModuleViewModel module = ModuleOnTheOnlineGraph(capability);

            // The bytes have no statistic to land in; the update must neither throw nor add an
            // entry.
            capability.UpdateStatistics(BitConverter.GetBytes(7u));

            Assert.Empty(module.Statistics);
        }
    }
}

using System.Collections.Generic;
using GraphControl;
using Xunit;

namespace QACT.Tests.GraphControlTests
{
    public class EQGraphControlTests
    {
        [Fact]
        public void EqualizerPointsReachTheOwnerOnlyWhenAskedFor()
        {
            List<uint[]> raised = new List<uint[]>();
            using (EQGraphControl eq = new EQGraphControl())
            {
                eq.XMin = 20;
                eq.XMax = 4000;
                eq.FreqGainValuesChanged += (freqs, gains) => raised.Add(freqs);

                // Computed points are shown without redesigning the filter.
                eq.FreqencyPoints = 3;
                eq.SetEqualizerData(new uint[] { 20, 1000, 4000 }, new float[] { 0, -3, 2 }, false);
                Assert.Empty(raised);

                // Imported points are handed on, index by index.
                eq.SetEqualizerData(new uint[] { 20, 500, 4000 }, new float[] { 1, 2, 3 }, true);
                Assert.Single(raised);
                Assert.Equal(new uint[] { 20, 500, 4000 }, raised[0]);

                // Reset spreads the points over the X range at 0 dB and hands them on.
                eq.Reset();
                Assert.Equal(2, raised.Count);
                Assert.Equal(new uint[] { 20, 2010, 4000 }, raised[1]);
            }
        }
    }
}

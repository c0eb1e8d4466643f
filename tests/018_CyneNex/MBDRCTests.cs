using CyneNex;
using Xunit;

namespace QACT.Tests.CyneNexTests
{
    public class MBDRCTests
    {
        [Fact]
        public void DelaysAboveWhatTheRateAllowsAreLoweredAndHandedOn()
        {
            MBDRCUIStruct drc = new MBDRCUIStruct();
            drc.MBDRCDelay = new float[] { 300, 10, 10, 10, 10 };
            drc.DownSampleLevel = new ushort[] { 1, 2, 3, 4, 8 };
            float[] handedOn = null;
            using (MBDRCDataPanel panel = new MBDRCDataPanel())
            {
                panel.SetMBDRCData(drc);
                // The struct takes the levels of all five bands, and the panel loads them.
                Assert.Equal(new ushort[] { 1, 2, 3, 4, 8 }, panel.DownSampleLevel);
                panel.DrcDelayValuesChanged += values => handedOn = values;

                // At 48 kHz 300 ms fits in the target's 16-bit sample count.
                panel.ResetDRCDelayInitialvalues(48000);
                Assert.Null(handedOn);

                // At 192 kHz at most 32767 samples, 170.66 ms, fit.
                panel.ResetDRCDelayInitialvalues(192000);
                Assert.NotNull(handedOn);
                Assert.Equal(170.66f, handedOn[0], 2);
                Assert.Equal(10f, handedOn[1]);
            }
        }
    }
}

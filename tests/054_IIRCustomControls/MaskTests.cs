/*
 * Round-trips masks through their saved forms. The first test writes a file and reads it back with
 * the path constructor; the other two turn a mask into text with ToString and feed that text to
 * Parse on a fresh mask. Each test then compares the loaded description, limit points or chart
 * range with the source mask. The first test also runs the send-side consistency check, both as
 * loaded and after an extra point is added.
 */
using System;
using System.IO;
using obviro.mm.avt.IIRCustomControls.MaskControls;
using Xunit;

namespace QACT.Tests.IIRCustomControlsTests
{
    public class MaskTests
    {
        [Fact]
        public void SavedMaskLoadsBackWithItsLimitsAndChecks()
        {
            // A fresh GUID in the name keeps repeated or parallel runs from reading each other's
            // file.
            string path = Path.Combine(Path.GetTempPath(), "qact-mask-" + Guid.NewGuid().ToString("N") + ".msk");
            Mask mask = new Mask(4000);
            mask.Description = "test mask";
            mask.send_upper_limit.AddFrequencyPoint(1000, 3);
            mask.SaveToFile(path);

            Mask loaded = new Mask(path, 4000);
            Assert.Equal("test mask", loaded.Description);
            Assert.Equal(mask.send_upper_limit.Frequency, loaded.send_upper_limit.Frequency);
            Assert.Equal(mask.send_upper_limit.Limit, loaded.send_upper_limit.Limit);
            // The receive lower limit was never edited, so this checks that untouched limit lists
            // also survive the round trip.
            Assert.Equal(mask.recieve_lower_limit.Frequency, loaded.recieve_lower_limit.Frequency);
            Assert.Equal(MaskConsistencyFailType.SUCCESS, loaded.CheckSendParamConsistency());

            // A lower limit above the upper one is an overlap.
            loaded.send_lower_limit.AddFrequencyPoint(1000, 5);
            // The added lower point at 1000 (5) lies above the upper point at the same frequency
            // (3).
            Assert.Equal(MaskConsistencyFailType.LOWER_UPPER_OVERLAP, loaded.CheckSendParamConsistency());
            File.Delete(path);
        }

        [Fact]
        public void AChartRangeAboveTheDefaultMaximumLoadsBack()
        {
            Mask mask = new Mask(4000);
            // Maximum is assigned before Minimum, so Minimum becomes 15 while the maximum is
            // already 20.
            mask.SendGraphicParam.Maximum = 20;
            mask.SendGraphicParam.Minimum = 15;

            Mask loaded = new Mask(4000);
            loaded.Parse(mask.ToString());
            Assert.Equal(15, loaded.SendGraphicParam.Minimum);
            Assert.Equal(20, loaded.SendGraphicParam.Maximum);
        }

        [Fact]
        public void AMultiLineDescriptionLoadsBackWhole()
        {
            Mask mask = new Mask(4000);
            // The CR LF pair checks that Parse keeps text past the first line break.
            mask.Description = "handset mask\r\nwideband";

            Mask loaded = new Mask(4000);
            loaded.Parse(mask.ToString());
            Assert.Equal("handset mask\r\nwideband", loaded.Description);
            Assert.Equal(mask.send_upper_limit.Frequency, loaded.send_upper_limit.Frequency);
        }
    }
}

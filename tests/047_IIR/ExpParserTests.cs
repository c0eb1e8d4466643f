/*
 * Checks ExpParser.Parse, which reads a tab-separated audio-analyzer export into frequency and
 * gain arrays. It sets the format from the unit text in the first header line. On an unrecognised
 * unit or a pair that is not numeric, it returns false and leaves the ref arrays as they were.
 */
using obviro.mm.avt.IIRFeaturePlugin.Model;
using Xunit;

namespace QACT.Tests.IIR
{
    public class ExpParserTests
    {
        [Fact]
        public void AbsoluteExportGivesTheTabSeparatedPairsAfterTheTwoHeaderLines()
        {
            string data = "Frequency\tLevel dBPa/V\r\n1.5\t9.9\r\n100\t-3.25\r\n1000.5\t6\r\nnote\r\n2000\t1\t2\r\n";
            double[] freq = null;
            double[] gain = null;
            Audio_Analyzer_Format format = Audio_Analyzer_Format.NONE;

            // Of the five lines after the headers, only "100 -3.25" and "1000.5 6" are kept. The
            // "1.5 9.9" line is the second header, "note" has one field and "2000 1 2" has three.
            Assert.True(ExpParser.Parse(data, ref freq, ref gain, ref format));

            // The second line is a header too, whatever it holds; lines without exactly two
            // fields are skipped.
            Assert.Equal(Audio_Analyzer_Format.UPL16_ABSOLUTE, format);
            Assert.Equal(new double[] { 100, 1000.5 }, freq);
            Assert.Equal(new double[] { -3.25, 6 }, gain);
        }

        [Fact]
        public void UnknownUnitOrNonNumericPairFailsAndLeavesTheArrays()
        {
            double[] freq = { 7 };
            double[] gain = { 8 };
            Audio_Analyzer_Format format = Audio_Analyzer_Format.NONE;

            // "Level dBV" is not a recognised unit, so the parse fails and format keeps NONE.
            Assert.False(ExpParser.Parse("Frequency\tLevel dBV\r\n\r\n100\t1\r\n", ref freq, ref gain, ref format));
            Assert.Equal(Audio_Analyzer_Format.NONE, format);

            // "abc" is not a number. After this failure freq and gain still hold {7} and {8}, so
            // nothing partial is written to them.
            Assert.False(ExpParser.Parse("Frequency\tdBV/Pa\r\n\r\n100\t1\r\nabc\t2\r\n", ref freq, ref gain, ref format));
            Assert.Equal(new double[] { 7 }, freq);
            Assert.Equal(new double[] { 8 }, gain);
        }
    }
}

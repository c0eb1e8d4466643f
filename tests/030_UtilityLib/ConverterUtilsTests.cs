/*
 * Checks UtilityLib's conversion helpers: ID strings to and from uint, hex strings to and from
 * bytes, summary text kept as bytes, byte-array equality, array length formulas, and a Zip and
 * Unzip round trip.
 */
using System;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using Xunit;

namespace QACT.Tests.UtilityLib
{
    public class ConverterUtilsTests
    {
        [Fact]
        public void IdStringsReadHexOrDecimalAndWriteBackAsHex()
        {
            Assert.Equal(0x1A2Bu, "0x1A2B".ConvertIDStrToUInt32());
            Assert.Equal(6699u, "6699".ConvertIDStrToUInt32());
            // Output is always hex with a 0x prefix and eight digits.
            Assert.Equal("0x00001A2B", 0x1A2Bu.ConvertIDUInt32ToStr());
            // Hex digits without the 0x prefix are refused, not read as decimal, and the message
            // quotes the input.
            Exception e = Assert.ThrowsAny<Exception>(() => "1A2B".ConvertIDStrToUInt32());
            Assert.Contains("1A2B", e.Message);
        }

        [Fact]
        public void HexStringAndBytesConvertBothWays()
        {
            byte[] bytes = "0A1BFF".ConvertHexStringToBytes();
            Assert.Equal(new byte[] { 0x0A, 0x1B, 0xFF }, bytes);
            Assert.Equal("0A1BFF", bytes.ConvertBytesToHexString());
        }

        [Fact]
        public void UpdateSummaryAppendsEachStepToTheSummaryBytes()
        {
            // The summary starts null, so the first UpdateSummary call must create the buffer.
            byte[] summary = null;
            ConverterUtils.UpdateSummary("Step one" + ConverterUtils.BREAKLINE, ref summary);
            ConverterUtils.UpdateSummary("Step two", ref summary);

            // BREAKLINE shows as \par between the two steps in the decoded text.
            Assert.Equal(@"Step one\par Step two", ConverterUtils.ConvertBytesToString(summary));
        }

        [Fact]
        public void ByteArrayCompareMatchesOnlyEqualArraysOfEqualLength()
        {
            Assert.True(Utilities.ByteArrayCompare(new byte[] { 1, 2, 3 }, new byte[] { 1, 2, 3 }));
            Assert.False(Utilities.ByteArrayCompare(new byte[] { 1, 2, 3 }, new byte[] { 1, 2, 4 }));
            // A shorter array compares unequal even when it matches the start of the longer one.
            Assert.False(Utilities.ByteArrayCompare(new byte[] { 1, 2 }, new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void ArrayLengthFormulasHonourBracketsAndRejectGarbage()
        {
            int len;
            Assert.True(Utilities.ParseArrayLenFormulaStr("2 * (3 + 4)", out len));
            Assert.Equal(14, len);
            // 10 - 2 * 3 gives 4, so multiplication binds before subtraction.
            Assert.True(Utilities.ParseArrayLenFormulaStr("10 - 2 * 3", out len));
            Assert.Equal(4, len);
            // A name in the formula makes the parse fail.
            Assert.False(Utilities.ParseArrayLenFormulaStr("n + 1", out len));
        }

        [Fact]
        public void ZipThenUnzipGivesTheOriginalText()
        {
            string text = "<WORKSPACE>" + new string('a', 500) + "</WORKSPACE>";
            Assert.Equal(text, Utilities.Unzip(Utilities.Zip(text)));
        }
    }
}

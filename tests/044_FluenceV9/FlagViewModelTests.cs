/*
 * Checks that FlagViewModel, built from a CONFIG_ELEMENT node and a starting value, keeps an edit
 * to Value only when the edit passes the element's type and range checks. A float edit inside a
 * range written as hex words is kept. A byteArray edit with non-hex letters after 0x is refused,
 * and the value given to the constructor stays.
 */
using System.Xml;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views;
using Xunit;

namespace QACT.Tests.FluenceV9
{
    public class FlagViewModelTests
    {
        [Fact]
        public void FloatFlagWithHexRangeTakesAnEditInsideTheRange()
        {
            // The range bytes are read in machine byte order, like hex float values: 00002042 is
            // 40.0 on a little-endian host.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<CONFIG_ELEMENT name=\"tuning_flag\" type=\"float\" min=\"0x00000000\" max=\"0x00002042\" />");
            FlagViewModel flag = new FlagViewModel(doc.DocumentElement, null, "1");

            flag.Value = "2.5";

            Assert.Equal("2.5", flag.Value);
        }

        [Fact]
        public void ByteArrayFlagRefusesHexPrefixedTextWithNonHexLetters()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<CONFIG_ELEMENT name=\"tuning_flag\" type=\"byteArray\" min=\"\" max=\"\" />");
            FlagViewModel flag = new FlagViewModel(doc.DocumentElement, null, "0x12");

            // The 0x prefix alone does not make the text valid: the "zz" after it gets the whole
            // edit refused, so Value stays "0x12".
            flag.Value = "0x12zz";

            Assert.Equal("0x12", flag.Value);
        }
    }
}

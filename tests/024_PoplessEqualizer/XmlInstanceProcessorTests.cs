/*
 * Tests XmlInstanceProcessor.UpdataSequenceNodesBasedOnSeqLenNode, which resizes a
 * CONFIG_ELEMENT_SEQUENCE when its linked length element changes, and tests Utils' conversions
 * between dB and linear gain. Instance loads enum, struct and base-type definitions into Utils'
 * static fields. It then builds an interface whose numBands element links to gains with a times
 * ratio of 3/2 and a default of 0. Members reads one attribute of each sequence element in
 * document order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility;
using Xunit;

namespace QACT.Tests.PoplessEqualizer
{
    public class XmlInstanceProcessorTests
    {
        private static XmlDocument Instance(string lengthType)
        {
            var definitions = new XmlDocument();
            definitions.LoadXml("<DEFINITIONS><ENUMS_LIST><ENUM name='BandCount'><ENUM_ELEMENT name='3' value='0x5' /></ENUM></ENUMS_LIST><STRUCT_LIST /><BASE_DATA_TYPE_LIST /></DEFINITIONS>");
            // These are static fields, so every call to Instance resets them for whatever runs
            // after it.
            Utils.EnumXmlDef = definitions.SelectSingleNode("DEFINITIONS/ENUMS_LIST");
            Utils.StructXmlDef = definitions.SelectSingleNode("DEFINITIONS/STRUCT_LIST");
            Utils.BaseDataTypeXmlDef = definitions.SelectSingleNode("DEFINITIONS/BASE_DATA_TYPE_LIST");

            var doc = new XmlDocument();
            doc.LoadXml(
                "<INTERFACE>" +
                "<CONFIG_ELEMENT name='numBands' value='2' type='uint32'>" +
                "<LINK_TO name='gains' type='CONFIG_ELEMENT_SEQUENCE' defaultvalue='0' times='3/2' /></CONFIG_ELEMENT>" +
                "<CONFIG_ELEMENT_SEQUENCE name='gains' type='int16'>" +
                "<SEQUENCE_LENGTH value='0x2' type='" + lengthType + "' />" +
                "<SEQUENCE_ELEMENT index='0' value='5' /><SEQUENCE_ELEMENT index='1' value='6' />" +
                "</CONFIG_ELEMENT_SEQUENCE></INTERFACE>");
            return doc;
        }

        private static string[] Members(XmlDocument doc, string attribute)
        {
            return doc.SelectNodes("INTERFACE/CONFIG_ELEMENT_SEQUENCE/SEQUENCE_ELEMENT").Cast<XmlElement>().Select(e => e.GetAttribute(attribute)).ToArray();
        }

        [Fact]
        public void TheLinkedListFollowsTheScaledLength()
        {
            XmlDocument doc = Instance("uint32");
            XmlNode lengthNode = doc.SelectSingleNode("INTERFACE/CONFIG_ELEMENT");
            var processor = new XmlInstanceProcessor();

            // A count of 4 times 3/2 gives 6, so the length becomes 6, the values 5 and 6 stay,
            // and four new elements take the default 0.
            processor.UpdataSequenceNodesBasedOnSeqLenNode("4", lengthNode);
            Assert.Equal("6", doc.SelectSingleNode("INTERFACE/CONFIG_ELEMENT_SEQUENCE/SEQUENCE_LENGTH/@value").Value);
            Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, Members(doc, "index"));
            Assert.Equal(new[] { "5", "6", "0", "0", "0", "0" }, Members(doc, "value"));

            // Hex 0x2 reads as 2 and scales to 3, so shrinking keeps the first three values.
            processor.UpdataSequenceNodesBasedOnSeqLenNode("0x2", lengthNode);
            Assert.Equal(new[] { "5", "6", "0" }, Members(doc, "value"));

            // A length typed by an enum takes the value of the enum element named by the count.
            doc = Instance("BandCount");
            processor.UpdataSequenceNodesBasedOnSeqLenNode("2", doc.SelectSingleNode("INTERFACE/CONFIG_ELEMENT"));
            // The count 2 scales to 3, the enum element named '3' has the value 0x5, and so five
            // elements result.
            Assert.Equal(5, Members(doc, "index").Length);
        }

        [Fact]
        public void ALengthThatDoesNotScaleToAWholeNumberIsRefused()
        {
            XmlDocument doc = Instance("uint32");
            // The count 3 times 3/2 is 4.5, which is not whole, so the call throws a plain
            // Exception.
            Assert.Throws<Exception>(() => new XmlInstanceProcessor().UpdataSequenceNodesBasedOnSeqLenNode("3", doc.SelectSingleNode("INTERFACE/CONFIG_ELEMENT")));
            // The refused call leaves the sequence at its two elements.
            Assert.Equal(2, Members(doc, "index").Length);
        }

        [Fact]
        public void ADbValueShownOnACommaLocaleConvertsBackToTheSameGain()
        {
            // CurrentCulture is per thread, so the finally block restores it to keep the comma
            // locale from reaching later tests on this thread.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The de-DE culture writes the decimal separator as a comma, which the dB text
                // must survive.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The dB box shows this text, and an edit of it is converted back to the stored value.
                string dB = Utils.GetStringdBValueFromLinearValue("int16", 14, "0x2000");
                string linear = Utils.GetStringLinearValueFromdBValue("int16", 14, dB);
                // Rounding in the conversion may be off by one unit, so 0x2000 plus or minus one
                // passes.
                Assert.InRange(Convert.ToInt32(linear, 16), 0x2000 - 1, 0x2000 + 1);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}

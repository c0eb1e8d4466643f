using System.Linq;
using System.Xml;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.Dirana3;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using Xunit;

namespace QACT.Tests.Dirana3
{
    /// <summary>
    /// The DIRANA3 definition database on a topology definition XML text that the test gives.
    /// </summary>
    public class CodecXmlDefinitionDatabaseTests
    {
        /// <summary>
        /// CB_CDSP has two topologies and one area, and CB_ANC has one topology. CB_LSM is absent,
        /// which gives an empty list rather than an error.
        /// </summary>
        private const string TopologyXml =
            "<CodecOpenDSP>" +
            "  <CODEC_BLOCK_LIST>" +
            "    <CODEC_BLOCK ID='CB_CDSP'><TOPOLOGY_LIST><TOPOLOGY ID='0x1'/><TOPOLOGY ID='0x2'/></TOPOLOGY_LIST>" +
            "      <AREA_LIST><AREA ID='0x10'/></AREA_LIST></CODEC_BLOCK>" +
            "    <CODEC_BLOCK ID='CB_ANC'><TOPOLOGY_LIST><TOPOLOGY ID='0x3'/></TOPOLOGY_LIST></CODEC_BLOCK>" +
            "  </CODEC_BLOCK_LIST>" +
            "  <INTERFACE_LIST><INTERFACE ID='0x100'/></INTERFACE_LIST>" +
            "</CodecOpenDSP>";

        [Fact]
        public void GivenDefinitionIsQueriedPerCodecBlock()
        {
            CodecXmlDefinitionDatabase database = new CodecXmlDefinitionDatabase(TopologyXml);

            Assert.Equal(2, database.GetTopologyListInXml(CodecBlocks.CB_CDSP).Count);
            Assert.Equal("0x3", database.GetTopologyListInXml(CodecBlocks.CB_ANC).Item(0).Attributes["ID"].Value);
            Assert.Empty(database.GetTopologyListInXml(CodecBlocks.CB_LSM));
            Assert.Single(database.GetAreaListInXml(CodecBlocks.CB_CDSP));
            Assert.Single(database.GetInterfacesListInXml());
            // The static codec block list exists even when a definition is given.
            Assert.NotNull(database.GetStaticCodecBlocksListNodeInXml());
        }

        [Fact]
        public void WithoutDefinitionTheStaticCodecBlockListIsUsed()
        {
            // Without a definition, the codec block list is the static one and there are no
            // interfaces.
            CodecXmlDefinitionDatabase database = new CodecXmlDefinitionDatabase(null);

            XmlNode blocks = database.GetCodecBlocksListNodeInXml();
            Assert.NotNull(blocks);
            Assert.Equal(database.GetStaticCodecBlocksListNodeInXml().OuterXml, blocks.OuterXml);
            Assert.Empty(database.GetInterfacesListInXml());
        }
    }

    /// <summary>
    /// A PID definition of the designer's database, read from and written back to its XML.
    /// </summary>
    public class PIDDefinitionTests
    {
        private static PIDDefinition Parse(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return PIDDefinition.Parse(document.DocumentElement, true);
        }

        [Fact]
        public void ACommentAndASequenceWithoutLengthAreReadOnceAndWrittenBack()
        {
            // Empty min and max are accepted. The XML comment is not read as an element. A
            // sequence with no length is written back without SEQUENCE_LENGTH, and the element
            // list survives the round trip.
            PIDDefinition definition = Parse(
                "<INTERFACE I_id='0x00010001' name='Gains' maxSize='8' hexStr='0000'>" +
                "  <CONFIG_ELEMENT name='Mode' type='uint16' min='' max=''/>" +
                "  <!-- the gain list follows -->" +
                "  <CONFIG_ELEMENT_SEQUENCE name='Gains' type='int16'/>" +
                "</INTERFACE>");

            Assert.Equal(new[] { "Mode", "Gains" }, definition.ConfigElementsList.Select(e => e.ElementName).ToArray());

            XmlNode written = definition.Generate();
            Assert.Null(written.SelectSingleNode("descendant::SEQUENCE_LENGTH"));
            Assert.Equal(new[] { "Mode", "Gains" }, Parse(written.OuterXml).ConfigElementsList.Select(e => e.ElementName).ToArray());
        }

        [Fact]
        public void AnInt8ElementKeepsItsNegativeMinimum()
        {
            // The minimum stays -128 as a signed byte and the hex maximum 0x7F reads as 127. min
            // is written back in decimal.
            PIDDefinition definition = Parse(
                "<INTERFACE I_id='0x00010002' name='Trim' maxSize='2' hexStr='0000'>" +
                "  <CONFIG_ELEMENT name='Trim' type='int8' min='-128' max='0x7F'/>" +
                "</INTERFACE>");

            ConfigElement trim = definition.ConfigElementsList.Single();
            Assert.Equal((sbyte)-128, trim.MinimumValue);
            Assert.Equal((sbyte)127, trim.MaximumValue);
            Assert.Equal("-128", definition.Generate().SelectSingleNode("CONFIG_ELEMENT").Attributes["min"].Value);
        }
    }
}

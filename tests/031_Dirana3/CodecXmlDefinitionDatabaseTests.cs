using System.Xml;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.Dirana3;
using Xunit;

namespace QACT.Tests.Dirana3
{
    /// <summary>
    /// The DIRANA3 definition database on a topology definition XML text that the test gives.
    /// </summary>
    public class CodecXmlDefinitionDatabaseTests
    {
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
            Assert.NotNull(database.GetStaticCodecBlocksListNodeInXml());
        }

        [Fact]
        public void WithoutDefinitionTheStaticCodecBlockListIsUsed()
        {
            CodecXmlDefinitionDatabase database = new CodecXmlDefinitionDatabase(null);

            XmlNode blocks = database.GetCodecBlocksListNodeInXml();
            Assert.NotNull(blocks);
            Assert.Equal(database.GetStaticCodecBlocksListNodeInXml().OuterXml, blocks.OuterXml);
            Assert.Empty(database.GetInterfacesListInXml());
        }
    }
}

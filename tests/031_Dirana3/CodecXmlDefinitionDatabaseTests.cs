/*
 * Tests three parts of the DIRANA3 codec plug-in. The definition database is built over an XML
 * text or over null and queried per codec block; when no text is given it falls back to its static
 * codec block list. PID definitions are parsed from INTERFACE elements and generated back to XML
 * for round trips. Calibration devices build the index combinations of their tables, either from a
 * definitions document alone or after InitializeDeviceProperties is given a stub database of
 * topologies and modules. One test adds a key to a static map shared by every test and removes it
 * again in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPlugin.Dirana3;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using Xunit;

namespace QACT.Tests.Dirana3
{
    /// <summary>
    /// The DIRANA3 definition database on a topology definition XML text that the test gives.
    /// </summary>
    public class CodecXmlDefinitionDatabaseTests
    {
        /// <summary>
        /// CB_CDSP has two topologies and one area, CB_ANC has one topology and no area list,
        /// CB_LSM has no entry at all, and one interface sits beside the codec block list.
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
            // A codec block missing from the definition gives an empty list, not null.
            Assert.Empty(database.GetTopologyListInXml(CodecBlocks.CB_LSM));
            Assert.Single(database.GetAreaListInXml(CodecBlocks.CB_CDSP));
            Assert.Single(database.GetInterfacesListInXml());
            // The static list is available even when a definition was given.
            Assert.NotNull(database.GetStaticCodecBlocksListNodeInXml());
        }

        [Fact]
        public void WithoutDefinitionTheStaticCodecBlockListIsUsed()
        {
            // With no definition text the database answers from its static codec block list.
            CodecXmlDefinitionDatabase database = new CodecXmlDefinitionDatabase(null);

            XmlNode blocks = database.GetCodecBlocksListNodeInXml();
            Assert.NotNull(blocks);
            // Comparing the outer XML checks that the returned node has the same content as the
            // static list.
            Assert.Equal(database.GetStaticCodecBlocksListNodeInXml().OuterXml, blocks.OuterXml);
            // Without a definition there is no interface list, and an empty list is returned in
            // place of null.
            Assert.Empty(database.GetInterfacesListInXml());
        }

        [Fact]
        public void NewAreaAndTopologyListsAreSetOnTheGivenDefinition()
        {
            CodecXmlDefinitionDatabase database = new CodecXmlDefinitionDatabase(TopologyXml);
            XmlDocument lists = new XmlDocument();
            lists.LoadXml("<LISTS><AREA_LIST><AREA ID='0x20'/></AREA_LIST><TOPOLOGY_LIST><TOPOLOGY ID='0x4'/></TOPOLOGY_LIST></LISTS>");

            // Both setters return true for a node taken from another document.
            Assert.True(database.SetAreaListInXml(lists.DocumentElement.SelectSingleNode("AREA_LIST")));
            Assert.True(database.SetTopologyListInXml(lists.DocumentElement.SelectSingleNode("TOPOLOGY_LIST")));
            // Replacing the area and topology lists leaves the interface list of the given
            // definition as it was.
            Assert.Single(database.GetInterfacesListInXml());
        }
    }

    /// <summary>
    /// A PID definition of the designer's database, read from and written back to its XML.
    /// </summary>
    public class PIDDefinitionTests
    {
        /// <summary>
        /// Loads the text into a fresh document and parses its root element, passing true as the
        /// second argument.
        /// </summary>
        private static PIDDefinition Parse(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return PIDDefinition.Parse(document.DocumentElement, true);
        }

        [Fact]
        public void ACommentAndASequenceWithoutLengthAreReadOnceAndWrittenBack()
        {
            // The comment node between the two elements must not be read as a config element, and
            // the sequence carries no length element.
            PIDDefinition definition = Parse(
                "<INTERFACE I_id='0x00010001' name='Gains' maxSize='8' hexStr='0000'>" +
                "  <CONFIG_ELEMENT name='Mode' type='uint16' min='' max=''/>" +
                "  <!-- the gain list follows -->" +
                "  <CONFIG_ELEMENT_SEQUENCE name='Gains' type='int16'/>" +
                "</INTERFACE>");

            Assert.Equal(new[] { "Mode", "Gains" }, definition.ConfigElementsList.Select(e => e.ElementName).ToArray());

            XmlNode written = definition.Generate();
            // A sequence read without a length is written back with no SEQUENCE_LENGTH element
            // anywhere below the interface.
            Assert.Null(written.SelectSingleNode("descendant::SEQUENCE_LENGTH"));
            // Parsing the generated XML again yields the same element names, so the round trip
            // keeps each element exactly once.
            Assert.Equal(new[] { "Mode", "Gains" }, Parse(written.OuterXml).ConfigElementsList.Select(e => e.ElementName).ToArray());
        }

        [Fact]
        public void AnInt8ElementKeepsItsNegativeMinimum()
        {
            // The minimum is given in decimal and the maximum in hex, and both are read as sbyte
            // values, -128 and 127.
            PIDDefinition definition = Parse(
                "<INTERFACE I_id='0x00010002' name='Trim' maxSize='2' hexStr='0000'>" +
                "  <CONFIG_ELEMENT name='Trim' type='int8' min='-128' max='0x7F'/>" +
                "</INTERFACE>");

            ConfigElement trim = definition.ConfigElementsList.Single();
            Assert.Equal((sbyte)-128, trim.MinimumValue);
            Assert.Equal((sbyte)127, trim.MaximumValue);
            // Generating writes the minimum back in decimal as -128.
            Assert.Equal("-128", definition.Generate().SelectSingleNode("CONFIG_ELEMENT").Attributes["min"].Value);
        }
    }

    /// <summary>
    /// The index combinations that a calibration device builds for a new table.
    /// </summary>
    public class CalibrationDeviceTests
    {
        [Fact]
        public void ADataIndexKeepsTheCombinationsBuiltBeforeIt()
        {
            // The map is static and shared by every test, so the key added here is removed in
            // finally even when an assertion fails; Add throws if the key is already present.
            TableDefinition.IndiceNamesToTableIndicesMap.Add("DataIndex", TABLE_INDEX.DATAINDEX);
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml("<DEFINITIONS><TABLE_LIST><TABLE ID='0x7' name='Data'>" +
                    "<INDEX def='Device'/><INDEX def='Samplerate'/><INDEX def='DataIndex'/></TABLE></TABLE_LIST></DEFINITIONS>");
                // Device value 0x20, topology 0x1 and two sample rates, 48000 then 44100.
                DeviceDefinition device = new DeviceDefinition(DEVICE_CATEGORY_INFO.Speaker, "Speaker", 0x20, 0x1,
                    new List<uint> { 48000, 44100 }, 0, 0, new Dictionary<uint, uint>(), 0, new uint[0]);
                CalibrationDevice calibrationDevice = new CalibrationDevice(null, document, device,
                    new Dictionary<uint, Range>(), new Dictionary<GAIN_TYPE, uint>());

                // Table 0x7 is indexed by device, sample rate and DataIndex. One entry per sample
                // rate is expected, in the listed order, so the DataIndex index neither multiplies
                // nor drops the combinations built before it.
                List<CodecPPData> entries = calibrationDevice.GetIndicesForaNewTable(0x7);

                Assert.Equal(new uint[] { 48000, 44100 }, entries.Select(entry => entry.Indices.IdxIDValMap[TABLE_INDEX.SAMPLERATE]).ToArray());
                // Every combination keeps the device value given to the definition.
                Assert.All(entries, entry => Assert.Equal(0x20u, entry.Indices.IdxIDValMap[TABLE_INDEX.DEVICE]));
            }
            finally
            {
                TableDefinition.IndiceNamesToTableIndicesMap.Remove("DataIndex");
            }
        }

        // A topology (0x5) whose one module (0x7) has only a module-level VOLUME gain type, and a
        // topology (0x6) whose one module (0x8) has no gain type.
        private class GainTopology : ICDSPDefinitionsDataBase
        {
            /// <summary>
            /// Loads the text and returns the child nodes of its root element, the form in which
            /// the parsers below take their lists.
            /// </summary>
            private static XmlNodeList Nodes(string xml)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                return document.DocumentElement.ChildNodes;
            }
            /// <summary>
            /// An empty list, passed for every input the stub's topologies and modules do not need.
            /// </summary>
            private static readonly XmlNodeList None = Nodes("<LIST/>");
            public void InitializeDefinitions(string xmlTopoDefinition) { }
            public CodecBlockDatabase GetCodecBlockDataBase() { return null; }
            public AreaDataBase GetAreaDataBase(CodecBlocks codecBlock) { return null; }
            /// <summary>
            /// Topology 0x5 holds block 0x7 with gain type VOLUME on the block itself, and topology
            /// 0x6 holds block 0x8 with no gain type.
            /// </summary>
            public TopologyDataBase GetTopologyDataBase(CodecBlocks codecBlock)
            {
                return TopologyDataBase.Parse(None, Nodes("<LIST><TOPOLOGY ID='0x5' name='Main' type='RX'>" +
                    "<BLOCK ID='0x7' seqIdx='0' gain_type='VOLUME'/></TOPOLOGY>" +
                    "<TOPOLOGY ID='0x6' name='Other' type='RX'><BLOCK ID='0x8' seqIdx='0'/></TOPOLOGY></LIST>"), this);
            }
            public ModuleDataBase GetModuleDataBase()
            {
                // Both modules share data view 0x1, which holds interface 0x100.
                return ModuleDataBase.Parse(None, None, Nodes("<LIST><Block ID='0x7' name='Volume' type='RX' dataView_ID='0x1'/>" +
                    "<Block ID='0x8' name='Mixer' type='RX' dataView_ID='0x1'/></LIST>"),
                    Nodes("<LIST><AB_VIEW dataView_ID='0x1'><DATA_VIEW><INTERFACE I_id='0x100'/></DATA_VIEW></AB_VIEW></LIST>"), this);
            }
            public PIDDataBase GetPIDDataBase() { return null; }
            public bool CanDeletePIDDefinition(uint pIdId) { return true; }
            public bool CanDeleteModuleDefinition(uint moduleId) { return true; }
            public bool CanDeleteTopologyDefinition(uint topologyId) { return true; }
        }

        [Fact]
        public void AModuleLevelGainTypeBuildsTheGainDependentTables()
        {
            XmlDocument document = new XmlDocument();
            // Table 0x1 is indexed by block only; table 0x2 is marked gain-dependent and is
            // indexed by gain type and block.
            document.LoadXml("<DEFINITIONS><TABLE_LIST><TABLE ID='0x1' name='Data'><INDEX def='Block'/></TABLE>" +
                "<TABLE ID='0x2' name='Gain' gainDepTable='yes'><INDEX def='GainType'/><INDEX def='Block'/></TABLE></TABLE_LIST></DEFINITIONS>");
            // Topology 0x5 selects the topology whose module carries the VOLUME gain type.
            DeviceDefinition device = new DeviceDefinition(DEVICE_CATEGORY_INFO.Speaker, "Speaker", 0x20, 0x5,
                new List<uint> { 48000 }, 0, 0, new Dictionary<uint, uint>(), 0, new uint[0]);
            CalibrationDevice calibrationDevice = new CalibrationDevice(null, document, device,
                new Dictionary<uint, Range>(), new Dictionary<GAIN_TYPE, uint>());

            Assert.True(calibrationDevice.InitializeDeviceProperties(new GainTopology()));

            // The test expects the gain-dependent table 0x2 after table 0x1, because module 0x7
            // carries a module-level gain type.
            Assert.Equal(new uint[] { 0x1, 0x2 }, calibrationDevice.TableList.Select(table => table.TableDef.TableID).ToArray());
        }

        [Fact]
        public void AModuleOfAnEarlierTopologyGetsNoEntriesAfterATopologyChange()
        {
            XmlDocument document = new XmlDocument();
            // A single table indexed by block, whose entries follow the modules of the current
            // topology.
            document.LoadXml("<DEFINITIONS><TABLE_LIST><TABLE ID='0x1' name='Data'><INDEX def='Block'/></TABLE></TABLE_LIST></DEFINITIONS>");
            DeviceDefinition device = new DeviceDefinition(DEVICE_CATEGORY_INFO.Speaker, "Speaker", 0x20, 0x5,
                new List<uint> { 48000 }, 0, 0, new Dictionary<uint, uint>(), 0, new uint[0]);
            CalibrationDevice calibrationDevice = new CalibrationDevice(null, document, device,
                new Dictionary<uint, Range>(), new Dictionary<GAIN_TYPE, uint>());
            // First initialisation with topology 0x5, whose only module is 0x7.
            Assert.True(calibrationDevice.InitializeDeviceProperties(new GainTopology()));

            // Switching the device to topology 0x6 and initialising again must replace the module
            // set, not add to it.
            device.UpdateGatewayTopologyId(0x6);
            Assert.True(calibrationDevice.InitializeDeviceProperties(new GainTopology()));

            // Only module 0x8 of the new topology is expected, and no entry remains for module
            // 0x7.
            Assert.Equal(new uint[] { 0x8 }, calibrationDevice.GetIndicesForaNewTable(0x1).Select(entry => entry.Indices.IdxIDValMap[TABLE_INDEX.MODULE]).ToArray());
        }
    }
}

/*
 * Tests that feed small definition XML fragments to NameDB and XMLPredefinitionContext, then read
 * the result back through the context's getters. Each test builds a fresh context with null
 * constructor arguments, imports only the lists it needs, applies one change (deprecation,
 * topology removal, module version update), and checks the stored definitions. The Xml helper
 * returns the root element of the parsed text, so each fragment must be a single well-formed
 * element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // The predefinition context of the definitions manager, fed with definition XML.
    public class DefinitionContextTests
    {
        /// <summary>
        /// Returns the document element, so the fragment's outer element is what the context
        /// receives.
        /// </summary>
        private static XmlNode Xml(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            return doc.DocumentElement;
        }

        [Fact]
        public void TheNextIndexIdIsPastTheLargestListedId()
        {
            NameDB names = new NameDB();
            // IDs are listed as 2 then 1, so the next ID must come from the largest value, not the
            // last one listed.
            names.InitFromXMLDefinition(Xml("<INDEX_LIST><INDEX name=\"Dynamic\"><VOCODER ID=\"0x2\" name=\"B\"/><VOCODER ID=\"0x1\" name=\"A\"/></INDEX></INDEX_LIST>"), null);

            uint next;
            Assert.True(names.GetNextIndexID(TABLE_INDEX.VOCODER, out next));
            // The largest ID is 2, so the next is 2 + 1 = 3.
            Assert.Equal(3u, next);
        }

        [Fact]
        public void AParameterWhoseVersionIsListedIsDeprecated()
        {
            XMLPredefinitionContext context = new XMLPredefinitionContext(null, null);
            // Block 0x10 refers to interface 0x00010216, which is defined at version 0x1.
            context.ImportBlockAndInterfaceDefinitions(
                Xml("<BLOCK_LIST><BLOCK ID=\"0x10\" name=\"M\"><DATA_VIEW><INTERFACE I_id=\"0x00010216\"/></DATA_VIEW></BLOCK></BLOCK_LIST>"),
                Xml("<INTERFACE_LIST><INTERFACE I_id=\"0x00010216\" name=\"P\" version=\"0x1\" maxSize=\"0x4\"/></INTERFACE_LIST>"));
            // Maps the parameter ID to the versions to deprecate; version 1 matches the
            // interface's defined version.
            Dictionary<uint, List<uint>> versions = new Dictionary<uint, List<uint>> { { 0x00010216u, new List<uint> { 1u } } };

            Assert.Equal(QSM_RESULT.SUCCESS, context.DeprecateParameter(DSP_TYPE.ADSP, 0x00010216u, versions));
            IList<IModuleDefinition> blocks;
            context.GetADSPBlockInfo(out blocks);
            // The flag must be set on the parameter definition that the ADSP block holds.
            Assert.True(blocks.Single().ParamDefinitions.Single().Deprecated);
        }

        [Fact]
        public void EveryListedTopologyOfAnAreaIsRemoved()
        {
            XMLPredefinitionContext context = new XMLPredefinitionContext(null, null);
            // One area holding three topologies, of which two will be removed.
            context.AreaListXML = Xml("<AREA_LIST><AREA type=\"RX\" name=\"AUDIO_COPP_RX\">"
                + "<TOPOLOGY ID=\"0x10001\" name=\"A\"/><TOPOLOGY ID=\"0x10002\" name=\"B\"/><TOPOLOGY ID=\"0x10003\" name=\"C\"/></AREA></AREA_LIST>");

            // Only the keys name topologies to remove; the values are all zero here.
            context.RemoveTopology(new Dictionary<uint, uint> { { 0x10001u, 0u }, { 0x10002u, 0u } });
            // Both listed IDs go, not only the first, and 0x10003 is left.
            Assert.Equal(new uint[] { 0x10003u }, context.AreaDefinitions.AreaDefs.Single().TopologyDefList.Select(t => t.TopologyID));
        }

        [Fact]
        public void AWdspModuleVersionUpdateReplacesTheStoredDefinition()
        {
            XMLPredefinitionContext context = new XMLPredefinitionContext(null, null);
            context.ImportWDSPBlockDefinitions(Xml("<BLOCK_LIST><BLOCK ID=\"0x10\" name=\"Old\"/></BLOCK_LIST>"));

            // The stored block 0x10 is replaced by the new element with the same ID.
            Assert.Equal(QSM_RESULT.SUCCESS, context.UpdateModuleVersion(DSP_TYPE.WDSP, 0x10u, Xml("<BLOCK ID=\"0x10\" name=\"New\"/>"), false));
            string name;
            context.GetWdspAlgorithmBlockName(0x10u, out name);
            // The name lookup sees "New", so the old definition no longer answers.
            Assert.Equal("New", name);
        }

        [Fact]
        public void AModuleIsReportedInTheDirectionOfTheTopologyThatHoldsIt()
        {
            XMLPredefinitionContext context = new XMLPredefinitionContext(null, null);
            // Block 0x10 sits in a TX topology and block 0x20 in an RX one.
            context.ImportOpenDSPTopolgyDefinitions(Xml("<TOPOLOGY_LIST><TOPOLOGY ID=\"0x1\" name=\"T\" type=\"TX\"><Block ID=\"0x10\" name=\"A\"/></TOPOLOGY>"
                + "<TOPOLOGY ID=\"0x2\" name=\"R\" type=\"RX\"><Block ID=\"0x20\" name=\"B\"/></TOPOLOGY></TOPOLOGY_LIST>"));

            ResourcesLibrary.DIRECTION direction;
            context.GetModuleDirectionFromTopology(1u, 2u, 0x10u, null, out direction);
            // The direction follows the type of the topology that holds the module.
            Assert.Equal(ResourcesLibrary.DIRECTION.TX, direction);
            context.GetModuleDirectionFromTopology(1u, 2u, 0x20u, null, out direction);
            Assert.Equal(ResourcesLibrary.DIRECTION.RX, direction);
        }

        [Fact]
        public void ADspTypeNotImportedIsReportedNotFound()
        {
            XMLPredefinitionContext context = new XMLPredefinitionContext(null, null);
            // Only OpenDSP is imported, and its lists are empty, so no RV definitions exist.
            context.ImportxDSPBlockDefinitions(DSP_TYPE.OpenDSP, Xml("<BLOCK_LIST/>"), Xml("<INTERFACE_LIST/>"));

            string name;
            IModuleDefinition module;
            // RV was never imported, so the lookup reports not found.
            Assert.Equal(QSM_RESULT.ERROR_DATA_NOT_FOUND, context.GetxDSPModuleName(DSP_TYPE.RV, 0x10BEFu, out name));
            // Even on failure, the name is filled with the ID as eight hex digits after 0x.
            Assert.Equal("0x00010BEF", name);
            Assert.Equal(QSM_RESULT.ERROR_DATA_NOT_FOUND, context.GetxDSPModuleDefinition(DSP_TYPE.RV, 0x10BEFu, false, out module));
            // An update for a DSP type that was never imported is also reported as not found.
            Assert.Equal(QSM_RESULT.ERROR_DATA_NOT_FOUND, context.UpdatexDSPModuleDefinition(DSP_TYPE.RV, ACTION_TYPE.ADD, null));
        }
    }
}

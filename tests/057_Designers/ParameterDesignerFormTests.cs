/*
 * Drives ParameterDesignerForm through its buttons on one interface definition, then inspects the
 * XML the form wrote back. The parameter's first list item is selected, edited, finished and
 * accepted with OK. After that, the SEQUENCE_LENGTH under the sequence must carry the same min and
 * max as the count element that its linkto names. The definitions and the lookup of controls by
 * name come from TopologyDesignerFormTests.
 */
using System.Windows.Forms;
using System.Xml;
using QACT_v3.OpenDspDesigners;
using Xunit;

namespace QACT.Tests.ObteRaTests
{
    public class ParameterDesignerFormTests
    {
        [Fact]
        public void EditedSequenceTakesTheRangeOfItsLengthVariable()
        {
            ResourcesLibrary.Utils.InitializeUtils();
            // A count (default 1, at most 10) and a sequence of int16 gains whose length it holds.
            TopologyDesignerFormTests.Definitions definitions = new TopologyDesignerFormTests.Definitions(
                "<DEFS><BLOCK_LIST/><TOPOLOGY_LIST/><AREA_LIST/><INTERFACE_LIST>" +
                "<INTERFACE name='GAINS' I_id='0x10000001' NewAdded='true' hexStr='01000500'>" +
                "<CONFIG_ELEMENT name='count' type='uint16' min='0x0' max='0xA'/>" +
                "<CONFIG_ELEMENT_SEQUENCE name='gains' type='int16' linkto='count' min='0xFF9C' max='0x64'/>" +
                "</INTERFACE></INTERFACE_LIST></DEFS>");

            using (ParameterDesignerForm form = new ParameterDesignerForm(definitions, false, null))
            {
                // Showing the form creates its controls; PerformClick does nothing on a button
                // that cannot be selected.
                form.Show();
                TopologyDesignerFormTests.Find<ListView>(form, "m_paramListView").Items[0].Selected = true;
                TopologyDesignerFormTests.Find<Button>(form, "editButton").PerformClick();
                TopologyDesignerFormTests.Find<Button>(form, "doneButton").PerformClick();
                TopologyDesignerFormTests.Find<Button>(form, "OKButton").PerformClick();

                // The XPath is relative to INTERFACE_LIST, the node InterfaceDefXml returns. It
                // only finds the edits if OK wrote them into the document the test built.
                XmlNode parameter = definitions.InterfaceDefXml.SelectSingleNode("INTERFACE[@I_id='0x10000001']");
                XmlNode count = parameter.SelectSingleNode("CONFIG_ELEMENT[@name='count']");
                XmlNode length = parameter.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='gains']/SEQUENCE_LENGTH");
                Assert.Equal(count.Attributes["min"].Value, length.Attributes["min"].Value);
                Assert.Equal(count.Attributes["max"].Value, length.Attributes["max"].Value);
            }
        }
    }
}

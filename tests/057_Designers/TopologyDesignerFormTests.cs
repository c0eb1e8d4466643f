/*
 * Tests the topology designer through its two constructors. The editing one lists user topologies
 * and applies a deletion to the definitions only on OK. The area one offers the topologies fitting
 * an area's type and hands out the checked ones. Both read DEFINITIONS through Definitions, an
 * in-memory IOpenDSPXmlDefinitions. Definitions and Find are internal so other designer tests can
 * reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using QACT_v3.OpenDspDesigners;
using Xunit;

namespace QACT.Tests.ObteRaTests
{
    public class TopologyDesignerFormTests
    {
        /// <summary> Open DSP definitions read from one XML document </summary>
        internal class Definitions : IOpenDSPXmlDefinitions
        {
            /// <summary>
            /// Each list property selects its node from this one document on every call, so a
            /// change a form makes through one property shows through all of them.
            /// </summary>
            private readonly XmlDocument m_doc = new XmlDocument();

            public Definitions(string xml) { m_doc.LoadXml(xml); }

            public XmlNode InterfaceDefXml { get { return m_doc.SelectSingleNode("DEFS/INTERFACE_LIST"); } }
            /// <summary>
            /// No AB view list is served, and the flags below are fixed, with only IsEditable true.
            /// </summary>
            public XmlNode XmlABViewList { get { return null; } }
            public XmlNode XmlBlockList { get { return m_doc.SelectSingleNode("DEFS/BLOCK_LIST"); } }
            public XmlNode XmlTopologyList { get { return m_doc.SelectSingleNode("DEFS/TOPOLOGY_LIST"); } }
            public XmlNode XMLAreaList { get { return m_doc.SelectSingleNode("DEFS/AREA_LIST"); } }
            public bool IsPerVocoderCalibrationSupported { get { return false; } }
            public bool IsOpenDSPLsmSupported { get { return false; } }
            public bool IsVoiceCustomTopologySupported { get { return false; } }
            public bool IsEditable { get { return true; } }
            public int ParamDesignerVers { get { return 1; } }
            public int WorkspaceFileVers { get { return 1; } }
        }

        /// <summary>
        /// One predefined RX topology holding a block, plus user topologies of type TX, RX and
        /// BOTH. The single RX area already references USER_RX.
        /// </summary>
        private const string DEFINITIONS =
            "<DEFS><INTERFACE_LIST/><BLOCK_LIST/>" +
            "<AREA_LIST><AREA name='VOICE_COPP_RX' type='RX'><TOPOLOGY ID='0x10000002'/></AREA></AREA_LIST>" +
            "<TOPOLOGY_LIST>" +
            "<TOPOLOGY name='VOICE_RX_Default' ID='0x00010F8B' type='RX'><Block name='RX_GAIN' ID='0x00010F20'/></TOPOLOGY>" +
            "<TOPOLOGY name='USER_TX' ID='0x10000001' type='TX'/>" +
            "<TOPOLOGY name='USER_RX' ID='0x10000002' type='RX'/>" +
            "<TOPOLOGY name='USER_BOTH' ID='0x10000003' type='BOTH'/>" +
            "</TOPOLOGY_LIST></DEFS>";

        internal static T Find<T>(Form form, string name) where T : Control
        {
            // The true argument searches all descendants, and the first match is taken. An unknown
            // name throws, because Find then returns an empty array.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static string[] IDs(IEnumerable<XmlNode> topologies)
        {
            // Any node without an ID attribute makes this throw.
            return topologies.Select(item => item.Attributes["ID"].Value).ToArray();
        }

        [Fact]
        public void TopologyDesignerHandsOnUserTopologiesAndAppliesADeletionOnOK()
        {
            Definitions definitions = new Definitions(DEFINITIONS);
            using (TopologyDesignerForm form = new TopologyDesignerForm(definitions, false, "", "", new List<uint>(), false, false))
            {
                form.Show();
                // Predefined (Talvavan) topologies are not handed on to the session.
                Assert.Equal(new[] { "0x10000001", "0x10000002", "0x10000003" }, IDs(form.GetOpenDspTopologyList()));

                ListView topologies = Find<ListView>(form, "m_topologyListView");
                // Column 1 of each row holds the topology ID, so the row is picked by ID rather
                // than by its position.
                topologies.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == "0x10000001").Selected = true;
                Find<Button>(form, "delTopButton").PerformClick();
                // The definitions change only on OK.
                Assert.Equal(3, form.GetOpenDspTopologyList().Count);

                Find<Button>(form, "OKButton").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(new[] { "0x10000002", "0x10000003" }, IDs(form.GetOpenDspTopologyList()));
                // The deletion must reach the shared XML document itself, not only the list the
                // form returns.
                Assert.Null(definitions.XmlTopologyList.SelectSingleNode("TOPOLOGY[@ID='0x10000001']"));
            }
        }

        [Fact]
        public void TopologyDesignerOffersTheTopologiesOfTheAreaTypeAndHandsOutTheCheckedOnes()
        {
            Definitions definitions = new Definitions(DEFINITIONS);
            XmlNode area = definitions.XMLAreaList.FirstChild;
            // Passing the area node, its name and the type "RX" selects the area constructor,
            // whose type decides which topologies are offered.
            using (TopologyDesignerForm form = new TopologyDesignerForm(definitions, area, true, "VOICE_COPP_RX", "RX", false, false))
            {
                form.Show();
                ListView topologies = Find<ListView>(form, "m_topologyListView");
                // For an RX area the predefined RX topology and the RX and BOTH user ones are
                // offered, but not USER_TX. USER_RX stays listed even though the area already
                // holds it.
                Assert.Equal(new[] { "0x00010F8B", "0x10000002", "0x10000003" },
                             topologies.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToArray());

                topologies.Items[0].Checked = true;
                Find<Button>(form, "OKButton").PerformClick();
                Assert.Equal(new[] { "0x00010F8B" }, IDs(form.SelectedTopologyList));
                // The returned node keeps its Block child, so the whole topology element is handed
                // out, not just its ID.
                Assert.Equal("Block", form.SelectedTopologyList[0].FirstChild.Name);
            }
        }
    }
}

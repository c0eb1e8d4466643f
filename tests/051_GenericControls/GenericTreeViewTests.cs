/*
 * Checks that editing a TextBoxTreeViewModel writes the new text straight into its XML element's
 * value attribute, with no error shown. The field tested is a uint16 marked needSpecialhandling
 * inside an interface of version 3.
 */
using System.Xml;
using obviro.mm.avt.GenericControls.GenericTreeView;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using Xunit;

namespace QACT.Tests.GenericControls
{
    public class GenericTreeViewTests
    {
        /// <summary>
        /// The value checks of Utils need no type definitions.
        /// </summary>
        private class NoDefinitions : IXmlDefinitionsDatabase
        {
            public XmlNode GetBaseTypeDefinitionsInXml() { return null; }
            public XmlNode GetEnumTypeDefinitionsInXml() { return null; }
            public XmlNode GetConstantDefinitionsInXml() { return null; }
            public XmlNode GetStructDefinitionsInXml() { return null; }
        }

        [Fact]
        public void EditOfASpecialHandlingFieldInAnOlderContainerVersionIsSaved()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<INTERFACE name='Aec' I_id='0x00010E1C' version='3'>" +
                        "<CONFIG_ELEMENT name='aec_cfg0_sflen_L16' type='uint16' value='8' needSpecialhandling='true'/>" +
                        "</INTERFACE>");
            XmlElement element = (XmlElement)doc.DocumentElement.FirstChild;
            // The node receives the element it edits, its current text "8", the UINT16 type and
            // NOT_MODIFIED status. The second argument is passed as null.
            TextBoxTreeViewModel node = new TextBoxTreeViewModel(new Utils(new NoDefinitions()), null, "aec_cfg0_sflen_L16",
                                                                 element, "8", DataValueType.UINT16, MODIFIED_STATUS.NOT_MODIFIED);

            node.Value = "6";

            // The element's attribute, and not only the node's Value, must hold the new text,
            // since the attribute is what the test treats as saved.
            Assert.Equal("6", element.GetAttribute("value"));
            Assert.False(node.ShowError);
        }
    }
}

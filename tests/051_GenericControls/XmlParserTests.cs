/*
 * Checks the round trip between a binary parameter payload and an INTERFACE element.
 * XmlParser.GetXmlInOrgFormat fills each CONFIG_ELEMENT with a value read from the bytes, sizing
 * each field by the base types that Utils gets from the definitions database.
 * CollectBinPayloadForOnePID writes the element values back into bytes. The tests cover
 * little-endian reading, two's complement writing, and how leftover or short payloads are kept for
 * versioned interfaces. They also cover the padding rule for unversioned interfaces and the single
 * raw hex field used when an interface has no definition.
 */
using System;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using Xunit;

namespace QACT.Tests.GenericControls
{
    public class XmlParserTests
    {
        /// <summary>
        /// The type definitions a plugin's definitions database hands to Utils.
        /// </summary>
        private class DefinitionsDatabase : IXmlDefinitionsDatabase
        {
            private readonly XmlDocument _doc = new XmlDocument();

            public DefinitionsDatabase()
            {
                // Only four base types are defined, each with its byte size. The enum, constant
                // and struct lists are present but empty.
                _doc.LoadXml(
                    "<DEFINITIONS>" +
                    "<BASE_DATA_TYPE_LIST>" +
                    "<BASE_DATA_TYPE name='byte' sizeInBytes='1'/>" +
                    "<BASE_DATA_TYPE name='uint16' sizeInBytes='2'/>" +
                    "<BASE_DATA_TYPE name='uint32' sizeInBytes='4'/>" +
                    "<BASE_DATA_TYPE name='int8' sizeInBytes='1'/>" +
                    "</BASE_DATA_TYPE_LIST>" +
                    "<ENUMS_LIST/><CONSTANT_LIST/><STRUCT_LIST/>" +
                    "</DEFINITIONS>");
            }

            public XmlNode GetBaseTypeDefinitionsInXml() { return _doc.SelectSingleNode("DEFINITIONS/BASE_DATA_TYPE_LIST"); }
            public XmlNode GetEnumTypeDefinitionsInXml() { return _doc.SelectSingleNode("DEFINITIONS/ENUMS_LIST"); }
            public XmlNode GetConstantDefinitionsInXml() { return _doc.SelectSingleNode("DEFINITIONS/CONSTANT_LIST"); }
            public XmlNode GetStructDefinitionsInXml() { return _doc.SelectSingleNode("DEFINITIONS/STRUCT_LIST"); }
        }

        /// <summary>
        /// Builds a Gain interface inside a Volume module with a 2-byte Level and a 4-byte Mask, so
        /// a full payload is 6 bytes. The caller's attributes, such as version or padding, go on
        /// the INTERFACE tag.
        /// </summary>
        private static XmlElement Interface(string attributes)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<MODULE name='Volume'><INTERFACE name='Gain' " + attributes + ">" +
                        "<CONFIG_ELEMENT name='Level' type='uint16'/>" +
                        "<CONFIG_ELEMENT name='Mask' type='uint32'/>" +
                        "</INTERFACE></MODULE>");
            return (XmlElement)doc.DocumentElement.FirstChild;
        }

        [Fact]
        public void PayloadIsReadLittleEndianAndAnEditedValueIsWrittenBack()
        {
            Utils utils = new Utils(new DefinitionsDatabase());
            XmlElement pid = Interface("");

            // Bytes 34 12 become Level and 05 00 00 00 become Mask, each read low byte first.
            XmlParser.GetXmlInOrgFormat(utils, pid, new byte[] { 0x34, 0x12, 0x05, 0x00, 0x00, 0x00 });

            XmlElement level = (XmlElement)pid.SelectSingleNode("CONFIG_ELEMENT[@name='Level']");
            Assert.Equal("0x1234", level.GetAttribute("value"));
            Assert.Equal("0x05", ((XmlElement)pid.SelectSingleNode("CONFIG_ELEMENT[@name='Mask']")).GetAttribute("value"));

            // Decimal text is accepted on write: 300 is 0x012C, stored as 2C 01. Mask keeps the
            // bytes it was parsed from.
            level.SetAttribute("value", "300");
            Assert.Equal(new byte[] { 0x2C, 0x01, 0x05, 0x00, 0x00, 0x00 },
                         XmlParser.CollectBinPayloadForOnePID(utils, pid, false));
        }

        [Fact]
        public void NegativeInt8ValueIsWrittenAsTwosComplement()
        {
            Utils utils = new Utils(new DefinitionsDatabase());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<MODULE name='Volume'><INTERFACE name='Trim'><CONFIG_ELEMENT name='Offset' type='int8'/></INTERFACE></MODULE>");
            XmlElement pid = (XmlElement)doc.DocumentElement.FirstChild;
            XmlParser.GetXmlInOrgFormat(utils, pid, new byte[] { 0x05 });

            ((XmlElement)pid.FirstChild).SetAttribute("value", "-1");

            // -1 in one byte is 0xFF in two's complement.
            Assert.Equal(new byte[] { 0xFF }, XmlParser.CollectBinPayloadForOnePID(utils, pid, false));
        }

        [Fact]
        public void VersionedInterfaceKeepsBytesOfANewerLayoutAndAnOlderShortPayload()
        {
            Utils utils = new Utils(new DefinitionsDatabase());
            XmlElement newer = Interface("version='1'");
            // Eight bytes arrive against a six-byte layout, so AA BB lie beyond what this version
            // defines.
            XmlParser.GetXmlInOrgFormat(utils, newer, new byte[] { 1, 0, 2, 0, 0, 0, 0xAA, 0xBB });

            // The parse adds two elements marked hide='true', and writing back reproduces all
            // eight bytes, so the extra bytes travel through the XML.
            Assert.Equal(2, newer.SelectNodes("CONFIG_ELEMENT[@hide='true']").Count);
            Assert.Equal(new byte[] { 1, 0, 2, 0, 0, 0, 0xAA, 0xBB },
                         XmlParser.CollectBinPayloadForOnePID(utils, newer, false));

            XmlElement older = Interface("version='1'");
            // Only two bytes arrive, enough for Level alone. The Mask element is removed rather
            // than filled, and the write gives back just those two bytes.
            XmlParser.GetXmlInOrgFormat(utils, older, new byte[] { 7, 0 });

            Assert.Null(older.SelectSingleNode("CONFIG_ELEMENT[@name='Mask']"));
            Assert.Equal(new byte[] { 7, 0 }, XmlParser.CollectBinPayloadForOnePID(utils, older, false));
        }

        [Fact]
        public void UnversionedInterfaceAcceptsOnlyPaddingAsLeftover()
        {
            Utils utils = new Utils(new DefinitionsDatabase());

            XmlElement padded = Interface("padding='true'");
            // With padding='true', two trailing zero bytes past the six-byte layout are accepted
            // and written back.
            XmlParser.GetXmlInOrgFormat(utils, padded, new byte[] { 1, 0, 2, 0, 0, 0, 0, 0 });
            Assert.Equal(new byte[] { 1, 0, 2, 0, 0, 0, 0, 0 },
                         XmlParser.CollectBinPayloadForOnePID(utils, padded, false));

            // Without version or padding, a seventh byte (9) throws, and so does a three-byte
            // payload, which is too short for Level plus Mask.
            Assert.Throws<Exception>(() =>
                XmlParser.GetXmlInOrgFormat(utils, Interface(""), new byte[] { 1, 0, 2, 0, 0, 0, 9 }));
            Assert.Throws<Exception>(() =>
                XmlParser.GetXmlInOrgFormat(utils, Interface(""), new byte[] { 1, 0, 2 }));
        }

        [Fact]
        public void InterfaceWithoutDefinitionIsShownAsOneReadOnlyHexField()
        {
            Utils utils = new Utils(new DefinitionsDatabase());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<MODULE name='Volume'><INTERFACE name='Unknown' UnknownDef='true'/></MODULE>");
            XmlElement pid = (XmlElement)doc.DocumentElement.FirstChild;

            // The INTERFACE has no CONFIG_ELEMENT children, so the parse creates one to hold the
            // two bytes as hex text.
            XmlParser.GetXmlInOrgFormat(utils, pid, new byte[] { 0xDE, 0xAD });

            XmlElement raw = (XmlElement)pid.SelectSingleNode("CONFIG_ELEMENT");
            Assert.Equal(1, pid.ChildNodes.Count);
            // The test compares in upper case, so either case of hex digits passes.
            Assert.Equal("DEAD", raw.GetAttribute("value").ToUpperInvariant());
            Assert.Equal("true", raw.GetAttribute("readonly"));
        }
    }
}

/*
 * Builds an XMLDefinitionDatabase from inline XML and reads sections by path: the struct list is
 * found, the missing enum list gives null, and the profile interface ID comes back as 0x132D0 out
 * of two listed.
 */
using obviro.mm.avt.CodecPlugin;
using Xunit;

namespace QACT.Tests.CodecPlugin
{
    public class XMLDefinitionDatabaseTests
    {
        [Fact]
        public void SectionsAndTheProfileInterfaceAreReadFromTheirPaths()
        {
            var database = new XMLDefinitionDatabase(
                "<DEFINITIONS><INTERFACE_DB>" +
                "<STRUCT_LIST><STRUCT name=\"s\"/></STRUCT_LIST>" +
                "<INTERFACE_LIST><INTERFACE I_id=\"0x000132D0\"/><INTERFACE I_id=\"0x1\"/></INTERFACE_LIST>" +
                "</INTERFACE_DB></DEFINITIONS>");

            Assert.Equal("STRUCT_LIST", database.GetStructDefinitionsInXml().Name);
            Assert.Null(database.GetEnumTypeDefinitionsInXml());
            // The zero-padded hex I_id reads as the uint 0x132D0.
            Assert.Equal(0x132D0u, database.GetADIEProfileInterfaceId());
        }
    }
}

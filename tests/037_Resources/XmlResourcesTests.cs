using System.Xml;
using ResourcesLibrary;
using Xunit;

namespace QACT.Tests.Resources
{
    public class XmlResourcesTests
    {
        [Theory]
        [InlineData(ResourceLibrary.RESOURCE_DEFINITION_VERSIONS_NAME, "VERSION_INFO")]
        [InlineData(ResourceLibrary.RESOURCE_DEFINITION_VERSIONS_V2_NAME, "VERSION_INFO")]
        [InlineData(ResourceLibrary.RESOURCE_DEFINITION_ID_INFO_NAME, "DEFINITIONS")]
        [InlineData(ResourceLibrary.RESOURCE_DEFINITION_VOCODER_USECASES_NAME, "USECASES_DEFS")]
        public void EachDefinitionResourceTheCodeNamesIsEmbeddedAndParses(string resourceName, string rootName)
        {
            XmlDocument doc = null;

            Assert.True(ResourceLibrary.ReadResource(resourceName, ref doc));
            Assert.Equal(rootName, doc.DocumentElement.Name);
        }

        [Fact]
        public void AVersionTheDefinitionsDoNotListIsReportedAsNotFound()
        {
            Assert.Null(XmlResourcesUtility.GetDefinitionVersionInfo("LA", 1, 2, 3, null, "WCD9335"));
            Assert.Null(XmlResourcesUtility.GetDefinitionVersionInfoV2("LA", 1, 2, 3, 4, "WCD9335"));
            Assert.Null(XmlResourcesUtility.GetDefinitionInfo("TABLE_LIST", "1"));
            Assert.Null(XmlResourcesUtility.GetAMDBDefinitionInfo("0", "1"));
        }
    }
}

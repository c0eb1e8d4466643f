using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The main application's model behind the offline controller.
    public class QACTModelTests
    {
        [Fact]
        public void ReadingDataWithNoTableDefinitionsReportsAFailureAndNoData()
        {
            // Nothing is open, so the session holds no table definitions.
            OfflineController controller = new OfflineController();
            byte[] data;

            QACTRESULT result = controller.GetData(0xC, new PrimaryIndices(0x100u), new SecondaryIndices(0x200u), out data);

            Assert.Equal(RESULT.FAILURE, result.Result);
            Assert.Null(data);
        }
    }
}

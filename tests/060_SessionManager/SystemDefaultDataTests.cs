using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // Default data queried from a session whose workspace cannot prepare it.
    public class SystemDefaultDataTests
    {
        [Fact]
        public void ADefaultDataQueryOnAWorkspaceWithoutVoiceVolumeLevelsReturnsAnError()
        {
            // The global file holds no voice volume levels, so preparing the default data fails.
            string wsp = WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7", WorkspaceOpenTests.Definitions, ACDBV3FileTests.WriteGlobalFile(2, false));
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);

            byte[] payload;
            QSMResult result = ((ISystemDefaultDataProcessor)session).GetSystemDefaultData(new AcdbTableDefaultDataInfo { TableID = 0xC }, out payload);
            Assert.NotEqual(QSM_RESULT.SUCCESS, result.Code);
            Assert.Null(payload);
        }
    }
}

/*
 * Checks two default-data paths. A session opened on a workspace whose global file lacks voice
 * volume levels must fail a default-data query and return no payload. A private static
 * multichannel FIR builder, reached through reflection, must produce no bytes for a nonzero pid
 * version and 20 bytes for version zero.
 */
using System.Reflection;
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
            // Opening must succeed first, so a later failure comes from the default-data query
            // rather than from opening the workspace.
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);

            byte[] payload;
            // The session is cast to the default-data interface, and its result code and out
            // payload are checked separately.
            QSMResult result = ((ISystemDefaultDataProcessor)session).GetSystemDefaultData(new AcdbTableDefaultDataInfo { TableID = 0xC }, out payload);
            Assert.NotEqual(QSM_RESULT.SUCCESS, result.Code);
            Assert.Null(payload);
        }

        [Fact]
        public void TheOldFirPidBuildsNoPayloadForANonzeroVersionSoTheFallbackRuns()
        {
            MethodInfo build = typeof(SystemDefaultDataManager).GetMethod("GetDefaultData_MCHAN_FIR_data", BindingFlags.NonPublic | BindingFlags.Static);
            // Arguments: size (out), pid, pid version, channels, channel types.
            object[] args = { 0u, 0x10923u, 1u, 2u, new uint[] { 1, 2 } };
            // Invoke writes the out size back into args[0], so the array is read after the call.
            build.Invoke(null, args);
            Assert.Equal(0u, (uint)args[0]);

            args = new object[] { 0u, 0x10923u, 0u, 2u, new uint[] { 1, 2 } };
            // With pid version 0 and two channels, both the returned array length and the reported
            // size are 20.
            Assert.Equal(20, ((byte[])build.Invoke(null, args)).Length);
            Assert.Equal(20u, (uint)args[0]);
        }
    }
}

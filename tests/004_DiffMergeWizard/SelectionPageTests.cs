/*
 * Opens a workspace made of the shared definitions and a single global file, reads its diff/merge
 * capabilities through the same session, and checks which compare choices the selection page
 * derives from them.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.DiffMergeWizard.Views.NavigationPages;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.DiffMergeWizard
{
    // The wizard's selection page offers what the diff/merge capabilities of the files allow.
    public class SelectionPageTests
    {
        [Fact]
        public void AWorkspaceWithAdspDefinitionsOffersTheAdspDefinitionsCompare()
        {
            string wsp = WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7", WorkspaceOpenTests.Definitions, ACDBV3FileTests.WriteGlobalFile(2, false));
            // The one session object is used through both IACDBDataProcessor and
            // IDiffMergeDataProcessor, so the capabilities describe the workspace it has just
            // opened.
            object session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, ((IACDBDataProcessor)session).OpenFile(wsp, true).Code);
            IList<DIFF_CAPABILITIES> capabilities;
            Assert.Equal(QSM_RESULT.SUCCESS, ((IDiffMergeDataProcessor)session).GetDiffMergeCapabilities(out capabilities).Code);

            bool adsp, wdsp, acdbDelta;
            // For this workspace, only the ADSP choice is expected; WDSP and ACDB delta stay off.
            SelectionPageChoices.GetChoices(capabilities, out adsp, out wdsp, out acdbDelta);
            Assert.True(adsp);
            Assert.False(wdsp);
            Assert.False(acdbDelta);
        }
    }
}

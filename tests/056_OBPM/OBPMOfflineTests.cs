/*
 * Checks the OBPM tool's offline path. Workspaces are built as XML text and written to temporary
 * .qwsp files, then given to OBPMToolPlugin.IsSupported_OpenFile. A claimed file is also opened
 * through an OfflineController's handle, which then lists its modules. The controller is closed
 * before the assertions run, so CalibrationMode and SessionName are expected to stay set after
 * Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.UtilityLib;
using OBPMLib;
using Xunit;

namespace QACT.Tests.OBPM
{
    /// <summary>
    /// The second tool's offline path: OBPMToolPlugin claims a workspace, and the offline
    /// controller it creates opens it through the OBPM session manager.
    /// </summary>
    public class OBPMOfflineTests
    {
        /// <summary>
        /// The ToolPlugin attribute decides which tool claims the file. The version text is pasted
        /// in raw after it, so a caller must supply its leading space. MIXER (0x0002) is listed
        /// before GAIN (0x0001) so that ID order can be told apart from document order.
        /// </summary>
        private static string Workspace(string toolPlugin, string version = " WSVersID=\"1\"")
        {
            return "<WorkSpace_Data ToolPlugin=\"" + toolPlugin + "\"" + version + ">" +
                   "<KYMERA MajorMinor=\"1_0\"><BLOCK_LIST>" +
                   "<ALGORITHM_BLOCK name=\"MIXER\" ID=\"0x0002\" />" +
                   "<ALGORITHM_BLOCK name=\"GAIN\" ID=\"0x0001\" />" +
                   "</BLOCK_LIST></KYMERA></WorkSpace_Data>";
        }

        private static string Write(string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "obpm-" + Guid.NewGuid().ToString("N") + ".qwsp");
            // The content is plain ASCII, so the Default encoding writes the same bytes as any
            // ASCII-compatible one.
            File.WriteAllText(path, text, System.Text.Encoding.Default);
            return path;
        }

        [Fact]
        public void AClaimedWorkspaceOpensOfflineWithItsModulesInIdOrder()
        {
            string path = Write(Workspace("OBPM"));
            Assert.True(new OBPMToolPlugin().IsSupported_OpenFile(path));

            IBaseController controller = new OfflineController();
            OBPMRESULT opened = controller.OfflineControllerHandle.OpenFile(path);
            List<ModulelInfoStruct> modules;
            OBPMRESULT listed = controller.OfflineControllerHandle.GetModuleList(out modules);
            controller.Close();

            Assert.Equal(RESULT.SUCCESS, opened.Result);
            Assert.Equal(CALMODE.CM_OFFLINE, controller.CalibrationMode);
            Assert.Equal(Path.GetFileName(path), controller.SessionName);
            Assert.Equal(RESULT.SUCCESS, listed.Result);
            // GAIN comes before MIXER because the list follows ascending block ID, the reverse of
            // their order in the file.
            Assert.Equal(new[] { "GAIN", "MIXER" }, modules.Select(m => m.Name));
        }

        [Fact]
        public void OnlyWorkspacesOfThisToolArePlainOrCompressedAreClaimed()
        {
            OBPMToolPlugin plugin = new OBPMToolPlugin();
            // Utilities.Zip output is written to disk as is, so the plugin must also recognise the
            // compressed form of a workspace.
            Assert.True(plugin.IsSupported_OpenFile(Write(Utilities.Zip(Workspace("OBPM")))));
            Assert.False(plugin.IsSupported_OpenFile(Write(Workspace("QACT"))));
            // A workspace with no ToolPlugin attribute at all is refused too.
            Assert.False(plugin.IsSupported_OpenFile(Write("<WorkSpace_Data WSVersID=\"1\" />")));
            // A path that does not exist gives false rather than an exception.
            Assert.False(plugin.IsSupported_OpenFile(Path.Combine(Path.GetTempPath(), "obpm-missing.qwsp")));
        }
    }
}

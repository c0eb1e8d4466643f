/*
 * Drives the conversion wizard at three levels: the whole form through its buttons and named
 * controls, the version page on its own, and the controller's OpenFile, GetConversionList, Convert
 * and Close calls. Each test builds its inputs in a fresh folder: ACDB files are written with the
 * ACDBV3FileTests helpers, moved in, and listed in a workspace by
 * WorkspaceOpenTests.WriteWorkspace. Outputs are checked by reading the version chunk back from
 * the saved files. Controller tests call OpenFile, then GetConversionList, then Convert, and Close
 * last. Convert only accepts a target that the conversion list offered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using ConversionWizardController;
using QACT.Tests.ObteRaTests;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.ConversionWizard
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the constructor and Dispose give every test
    /// its own folder and remove it afterwards.
    /// </summary>
    public class ConversionWizardTests : IDisposable
    {
        /// <summary>
        /// Folder holding every input, output and shadow copy of one test; TempPath and the Write
        /// helpers all resolve into it.
        /// </summary>
        private readonly string m_dir;

        public ConversionWizardTests()
        {
            m_dir = WorkspaceOpenTests.NewFolder();
        }

        public void Dispose()
        {
            // The delete is recursive. An IOException is swallowed so that a file still held open
            // cannot turn cleanup into a test failure.
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        private string TempPath(string name)
        {
            return Path.Combine(m_dir, name);
        }

        /// <summary>
        /// Writes an uncompressed ACDB file of the given type holding only the software product
        /// name, version, codec name and device category chunks.
        /// </summary>
        private string WriteAcdb(string name, uint fileType, string swp, uint major, uint minor, uint revision, string codec)
        {
            string path = TempPath(name);
            // WriteFile returns the path it wrote. Moving the file gives it the requested name in
            // the test folder, which is the name the workspace refers to. Each chunk call adds one
            // chunk with the given id and payload bytes.
            File.Move(ACDBV3FileTests.WriteFile(2, fileType, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes(swp));
                // U packs the three numbers into the version chunk; ReadVersion later reads them
                // back as Major, Minor and Revision.
                chunk(ACDBChunkIds.SWVERSCHUNKID, ACDBV3FileTests.U(major, minor, revision));
                chunk(ACDBChunkIds.CODECNAMECHUNKID, Encoding.ASCII.GetBytes(codec));
                // The device category payload is U(1) followed by the ASCII name, joined into one
                // array.
                chunk(ACDBChunkIds.DEVCATCHUNKID, ACDBV3FileTests.U(1).Concat(Encoding.ASCII.GetBytes("Handset")).ToArray());
            }), path);
            return path;
        }

        /// <summary>
        /// Writes a workspace with an audio/voice and a global ACDB file of the given version,
        /// and with empty definition lists.
        /// </summary>
        private string WriteWorkspace(string swp, uint major, uint minor, uint revision, string codec)
        {
            // Both ACDB files carry the same product, version and codec, so every file in the
            // workspace reports one version. The controller test relies on this when it expects a
            // single distinct version.
            return WorkspaceOpenTests.WriteWorkspace(m_dir, "7", "<DEFINITIONS><TABLE_LIST /><INDEX_LIST /><DEVICE_PROPERTIES /><GLOBAL_PROPERTIES /><PROCID_LIST /><VOCODER_LIST /></DEFINITIONS><ADSP />",
                WriteAcdb("av.acdb", ACDBFileTypes.AUDIOVOICE, swp, major, minor, revision, codec),
                WriteAcdb("global.acdb", ACDBFileTypes.GLOBAL, swp, major, minor, revision, codec));
        }

        /// <summary>
        /// Reads major, minor and revision from the version chunk of a saved ACDB file.
        /// </summary>
        private static uint[] ReadVersion(string path)
        {
            AcdbVersionInfo version = null;
            // Asserting the result here makes a failed read show at this call rather than as a
            // null reference on the next line.
            Assert.Equal(QSM_RESULT.SUCCESS, ACDBV3File.GetACDBVersionInfo(path, ref version));
            return new[] { version.Major, version.Minor, version.Revision };
        }

        // The launcher's Conversion Wizard button: 059's wizard asking 058 for the file's version.
        [Fact]
        public void TheWizardConvertsAWorkspaceThatTheLauncherClassesForTheSession()
        {
            // The input is at 12.0.4. The asserts below show that choosing list item 1 converts it
            // to 12.0.5.
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            // The output folder has to exist beforehand. AFailedSaveIsToldInTheSummary shows that
            // a missing folder makes the save fail.
            Directory.CreateDirectory(Path.Combine(m_dir, "out"));
            // Shadow copies are cached under m_dir, so Dispose removes them together with the test
            // files.
            AppDomain launcher = AppDomain.CreateDomain("launcher", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(LauncherVersionCheck).Assembly.Location), ShadowCopyFiles = "true", CachePath = m_dir, ApplicationName = "launcher" });
            // LauncherVersionCheck derives from MarshalByRefObject, so check is a proxy. Each call
            // on it runs in the launcher domain.
            LauncherVersionCheck check = (LauncherVersionCheck)launcher.CreateInstanceAndUnwrap(typeof(LauncherVersionCheck).Assembly.FullName, typeof(LauncherVersionCheck).FullName);
            using (QACT.ConversionWizard.ConversionWizardForm wizard = new QACT.ConversionWizard.ConversionWizardForm(false, null, null))
            {
                // The form asks for each file's version through this event; here the answer comes
                // from the launcher's own method.
                wizard.GetACDBVersion += check.GetQACTVersionOfFile;
                wizard.Show();
                // The one Next button is clicked three times: to leave the first page, after the
                // file name is entered, and after the target version and output path are set.
                Button next = TopologyDesignerFormTests.Find<Button>(wizard, "m_buttonNext");
                next.PerformClick();
                TopologyDesignerFormTests.Find<TextBox>(wizard, "m_textBoxFileName").Text = input;
                next.PerformClick();
                // Item 0 is the file's own version, item 1 the next one.
                TopologyDesignerFormTests.Find<ComboBox>(wizard, "m_wspComboBox").SelectedIndex = 1;
                // The converted ACDB files are saved next to the output workspace under their own
                // names, which is why out/av.acdb and out/global.acdb are read below.
                TopologyDesignerFormTests.Find<TextBox>(wizard, "m_outputTextBox").Text = TempPath(Path.Combine("out", "in.qwsp"));
                next.PerformClick();

                Assert.Contains("Conversion successful", TopologyDesignerFormTests.Find<RichTextBox>(wizard, "m_richTextBoxSummary").Text);
            }
            // The domain is unloaded only after the form is disposed, because the form's event
            // still holds the proxy until then.
            AppDomain.Unload(launcher);
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "av.acdb"))));
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "global.acdb"))));
            // The input file in m_dir keeps 12.0.4, so conversion writes new files and leaves the
            // source unchanged.
            Assert.Equal(new uint[] { 12, 0, 4 }, ReadVersion(TempPath("av.acdb")));
        }

        // One version offered for two codecs reads alike in the ACDB version list.
        [Fact]
        public void TheVersionPickedInTheListIsTheOneConvertedTo()
        {
            // The first two targets differ only in codec. The third is the only 12.0.6 entry.
            List<AcdbVersion_CW> targets = new List<AcdbVersion_CW> { new AcdbVersion_CW("SDM855.LA.1.0", 12, 0, 5, "WCD9340"),
                new AcdbVersion_CW("SDM855.LA.1.0", 12, 0, 5, "WCD9335"), new AcdbVersion_CW("SDM855.LA.1.0", 12, 0, 6, "WCD9340") };
            using (QACT.ConversionWizard.ConfigureVersionsPage page = new QACT.ConversionWizard.ConfigureVersionsPage(FileType_CW.ACDB,
                new List<FileInfo_CW> { new FileInfo_CW("in.acdb", "SDM855.LA.1.0", 12, 0, 4, "WCD9340") }, targets, ConversionType_CW.ACDB))
            {
                ComboBox versions = (ComboBox)page.Controls.Find("m_wspComboBox", true)[0];
                // The item is chosen by its text. ToVersion has to be the very object from the
                // target list at that position, not one rebuilt from the text.
                versions.SelectedIndex = versions.Items.IndexOf("v12.0.6");
                // Assert.Same checks reference identity, so an equal copy would fail.
                Assert.Same(targets[2], page.ToVersion);
            }
        }

        // A newer software product with no codec choices, then back to the file's own version.
        [Fact]
        public void GoingBackToTheInputVersionDropsTheVersionLeft()
        {
            // ConversionType_CW.SWP with a single newer-product target puts the page into software
            // product conversion.
            List<AcdbVersion_CW> targets = new List<AcdbVersion_CW> { new AcdbVersion_CW("SDM855.LA.2.0", 12, 0, 5, "WCD9340") };
            using (QACT.ConversionWizard.ConfigureVersionsPage page = new QACT.ConversionWizard.ConfigureVersionsPage(FileType_CW.ACDB,
                new List<FileInfo_CW> { new FileInfo_CW("in.acdb", "SDM855.LA.1.0", 12, 0, 4, "WCD9340") }, targets, ConversionType_CW.SWP))
            {
                // The empty handler leaves files, convList and msg exactly as they are passed in,
                // so the page receives no codec choices for the new product.
                page.GetCodecConversionsListforSWP += (AcdbVersion_CW swp, FileType_CW fileType, ConversionType_CW convType,
                    ref List<FileInfo_CW> files, ref List<AcdbVersion_CW> convList, ref string msg) => { };
                ComboBox versions = (ComboBox)page.Controls.Find("m_wspComboBox", true)[0];
                // Item 1 is the newer product; item 0 is the file's own version.
                versions.SelectedIndex = 1;
                versions.SelectedIndex = 0;
                // After returning to item 0, the page must no longer be in product conversion
                // mode.
                Assert.False(page.IsConvertSWP);
                // ToVersion.ToString joins the product name with major, minor and revision:
                // "SDM855.LA.1.0" plus ".12.0.4".
                Assert.Equal("SDM855.LA.1.0.12.0.4", page.ToVersion.ToString());
            }
        }

        [Fact]
        public void AcdbConversionListWalksTheConverterChainFromTheFileVersion()
        {
            // Writes a 12.0.4 workspace so that the converter chain has a known starting point.
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";

            // The controller's error text is the assert message, so a failure shows the
            // controller's reason.
            Assert.True(controller.OpenFile(input, ref error), error);
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error), error);
            // The lists have already been returned, so Close can run before they are checked.
            controller.Close();

            // Distinct collapses the per-file keys. Exactly one key remaining means all three
            // entries report the same version.
            Assert.Equal(new[] { "SDM855.LA.1.0.12.0.4" }, files.Select(f => f.Swp + "." + f.Major + "." + f.Minor + "." + f.Revision).Distinct());
            // Three entries: the two ACDB files plus the workspace itself, which comes last.
            Assert.Equal(3, files.Count);
            Assert.True(files.Last().IsWorkspaceFile);
            // The targets start one step above the file's own version, 12.0.5, and run in order up
            // to 12.0.10, all on the same product.
            Assert.Equal(new[] { "12.0.5", "12.0.6", "12.0.7", "12.0.8", "12.0.9", "12.0.10" },
                targets.Select(t => t.Major + "." + t.Minor + "." + t.Revision));
            // The codec of the input is kept for every target.
            Assert.All(targets, t => Assert.Equal("WCD9340", t.Codec));
        }

        [Fact]
        public void ConvertingToAVersionThatWasNotOfferedFails()
        {
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.OpenFile(input, ref error), error);
            // The return value is not checked here;
            // AcdbConversionListWalksTheConverterChainFromTheFileVersion covers it.
            controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error);

            string summary = "";
            // The target is built fresh, with an empty product name and a codec that is not on the
            // list, rather than taken from targets.
            bool converted = controller.Convert(ConversionType_CW.ACDB, TempPath("out.qwsp"), new AcdbVersion_CW("", 12, 0, 5, "WCD9335"), ref summary);
            controller.Close();

            Assert.False(converted);
            // A refused conversion writes no output workspace.
            Assert.False(File.Exists(Path.Combine(m_dir, "out.qwsp")));
        }

        [Fact]
        public void AFailedSaveIsToldInTheSummary()
        {
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.OpenFile(input, ref error), error);
            // The conversion list must be built before Convert, as in the other controller tests.
            controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error);

            // The output folder does not exist, so the converted files can't be saved.
            string summary = "";
            // targets[0] is a version that was offered, so the missing folder is the only reason
            // for Convert to fail.
            bool converted = controller.Convert(ConversionType_CW.ACDB, TempPath(Path.Combine("missing", "out.qwsp")), targets[0], ref summary);
            controller.Close();

            Assert.False(converted);
            // The failure is reported through the summary text as well as the false return.
            Assert.Contains("Failed to save converted files.", summary);
        }

        // APQ8009 workspaces hold an AMDB file, which 9.0.4 to 9.0.5 stamps "AMDB" 0.1.5.
        [Fact]
        public void ConvertingTo905StampsTheFilesAfterTheAmdbFileWithTheTargetVersion()
        {
            // An AMDB file at 0.1.4 whose built-in and custom chunks are both empty.
            string amdb = TempPath("amdb.acdb");
            File.Move(ACDBV3FileTests.WriteFile(2, ACDBFileTypes.AMDB, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("AMDB"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, ACDBV3FileTests.U(0, 1, 4));
                chunk(ACDBChunkIds.AMDBBUILTINCHUNKID, new byte[0]);
                chunk(ACDBChunkIds.AMDBCUSTOMCHUNKID, new byte[0]);
            }), amdb);
            // The file order is av, amdb, global, so global.acdb is listed after the AMDB file.
            string input = WorkspaceOpenTests.WriteWorkspace(m_dir, "7", "<DEFINITIONS><TABLE_LIST /><INDEX_LIST /><DEVICE_PROPERTIES /><GLOBAL_PROPERTIES /><PROCID_LIST /><VOCODER_LIST /></DEFINITIONS><ADSP />",
                WriteAcdb("av.acdb", ACDBFileTypes.AUDIOVOICE, "APQ8009.LA.1.0", 9, 0, 4, "WCD9340"),
                amdb,
                WriteAcdb("global.acdb", ACDBFileTypes.GLOBAL, "APQ8009.LA.1.0", 9, 0, 4, "WCD9340"));
            Directory.CreateDirectory(Path.Combine(m_dir, "out"));
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.OpenFile(input, ref error), error);
            Assert.True(controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error), error);

            string summary = "";
            // Single throws unless exactly one offered target has minor 0 and revision 5. Here
            // that target is 9.0.5.
            bool converted = controller.Convert(ConversionType_CW.ACDB, TempPath(Path.Combine("out", "in.qwsp")), targets.Single(t => t.Minor == 0 && t.Revision == 5), ref summary);
            controller.Close();

            // On failure, the summary becomes the assert message.
            Assert.True(converted, summary);
            // The AMDB file gets its own stamp, 0.1.5, while the file after it gets the target
            // version, 9.0.5.
            Assert.Equal(new uint[] { 0, 1, 5 }, ReadVersion(TempPath(Path.Combine("out", "amdb.acdb"))));
            Assert.Equal(new uint[] { 9, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "global.acdb"))));
        }
    }

    /// <summary>
    /// The launcher's version handler, run in a domain of its own. The runner's domain binds Mono's
    /// WindowsBase, with which the launcher's window class does not load; a domain based in the
    /// test folder binds the WPF assemblies beside the tests, and shadow copies keep it from
    /// reusing the bindings of the images already loaded.
    /// </summary>
    public class LauncherVersionCheck : MarshalByRefObject
    {
        public QACT.QACTView.QACT_VERSION GetQACTVersionOfFile(string filePath, ref string errorMsg)
        {
            // The method reads nothing of the window, which is not built here.
            MethodInfo method = typeof(Launcher.MainFormWPF).GetMethod("GetQACTVersionOfFile", BindingFlags.NonPublic | BindingFlags.Instance);
            // Binding the non-public instance method to a null target yields a delegate with the
            // wizard's own signature. The method therefore runs with no MainFormWPF object behind
            // it. Delegate.CreateDelegate requires the method's parameters and return type to
            // match that delegate.
            return ((QACT.ConversionWizard.ConversionWizardForm.GetACDBVersionDelegate)Delegate.CreateDelegate(
                typeof(QACT.ConversionWizard.ConversionWizardForm.GetACDBVersionDelegate), null, method))(filePath, ref errorMsg);
        }
    }
}

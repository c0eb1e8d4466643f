using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ConversionWizardController;
using Xunit;

namespace QACT.Tests.ConversionWizard
{
    public class ConversionWizardTests : IDisposable
    {
        private readonly string m_dir;

        public ConversionWizardTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "cw_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        private string TempPath(string name)
        {
            return Path.Combine(m_dir, name);
        }

        /// <summary>
        /// Writes an uncompressed audio/voice ACDB file holding only the software product name,
        /// version and codec name chunks.
        /// </summary>
        private string WriteAcdb(string name, string fileType, string swp, uint major, uint minor, uint revision, string codec)
        {
            List<byte> chunks = new List<byte>();
            AddChunk(chunks, "SWPNAME ", Encoding.ASCII.GetBytes(swp));
            List<byte> vers = new List<byte>();
            vers.AddRange(BitConverter.GetBytes(major));
            vers.AddRange(BitConverter.GetBytes(minor));
            vers.AddRange(BitConverter.GetBytes(revision));
            AddChunk(chunks, "SWPVERS ", vers.ToArray());
            AddChunk(chunks, "CDCNAME ", Encoding.ASCII.GetBytes(codec));
            List<byte> category = new List<byte>(BitConverter.GetBytes(1u));
            category.AddRange(Encoding.ASCII.GetBytes("Handset"));
            AddChunk(chunks, "DEVCATIN", category.ToArray());

            List<byte> file = new List<byte>();
            file.AddRange(Encoding.ASCII.GetBytes("QCMSNDDB"));
            file.AddRange(BitConverter.GetBytes(2u));
            file.AddRange(BitConverter.GetBytes(0u));
            file.AddRange(Encoding.ASCII.GetBytes(fileType));
            file.AddRange(BitConverter.GetBytes(0u));
            file.AddRange(BitConverter.GetBytes((uint)chunks.Count));
            file.AddRange(BitConverter.GetBytes((uint)chunks.Count));
            file.AddRange(chunks);

            string path = TempPath(name);
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        /// <summary>
        /// Writes a workspace with an audio/voice and a global ACDB file of the given version,
        /// and with empty definition lists.
        /// </summary>
        private string WriteWorkspace(string swp, uint major, uint minor, uint revision, string codec)
        {
            WriteAcdb("av.acdb", "AVDB", swp, major, minor, revision, codec);
            WriteAcdb("global.acdb", "GCDB", swp, major, minor, revision, codec);
            string path = TempPath("in.qwsp");
            File.WriteAllText(path, "<WorkSpace_Data WSVersID=\"7\"><ACDBFile_Paths><ACDBFile path=\"av.acdb\"/><ACDBFile path=\"global.acdb\"/></ACDBFile_Paths><DEFINITIONS><TABLE_LIST /><INDEX_LIST /><DEVICE_PROPERTIES /><GLOBAL_PROPERTIES /><PROCID_LIST /><VOCODER_LIST /></DEFINITIONS><ADSP /></WorkSpace_Data>");
            return path;
        }

        /// <summary>
        /// Reads major, minor and revision from the version chunk of a saved ACDB file.
        /// </summary>
        private static uint[] ReadVersion(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            byte[] data = new byte[BitConverter.ToUInt32(file, 24)];
            if (BitConverter.ToUInt32(file, 20) == 1)
            {
                using (var inflate = new System.IO.Compression.DeflateStream(new MemoryStream(file, 32, file.Length - 32), System.IO.Compression.CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < data.Length && (n = inflate.Read(data, read, data.Length - read)) > 0) read += n;
                }
            }
            else
            {
                Buffer.BlockCopy(file, 32, data, 0, data.Length);
            }
            for (int pos = 0; pos + 12 <= data.Length; pos += 12 + (int)BitConverter.ToUInt32(data, pos + 8))
            {
                if (Encoding.ASCII.GetString(data, pos, 8) == "SWPVERS ")
                {
                    return new[] { BitConverter.ToUInt32(data, pos + 12), BitConverter.ToUInt32(data, pos + 16), BitConverter.ToUInt32(data, pos + 20) };
                }
            }
            return null;
        }

        private static void AddChunk(List<byte> chunks, string id, byte[] data)
        {
            chunks.AddRange(Encoding.ASCII.GetBytes(id));
            chunks.AddRange(BitConverter.GetBytes((uint)data.Length));
            chunks.AddRange(data);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        // The launcher's Conversion Wizard button: 059's wizard asking 058 for the file's version.
        [Fact]
        public void TheWizardConvertsAWorkspaceThatTheLauncherClassesForTheSession()
        {
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            Directory.CreateDirectory(Path.Combine(m_dir, "out"));
            AppDomain launcher = AppDomain.CreateDomain("launcher", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(LauncherVersionCheck).Assembly.Location), ShadowCopyFiles = "true", CachePath = m_dir, ApplicationName = "launcher" });
            LauncherVersionCheck check = (LauncherVersionCheck)launcher.CreateInstanceAndUnwrap(typeof(LauncherVersionCheck).Assembly.FullName, typeof(LauncherVersionCheck).FullName);
            using (QACT.ConversionWizard.ConversionWizardForm wizard = new QACT.ConversionWizard.ConversionWizardForm(false, null, null))
            {
                wizard.GetACDBVersion += check.GetQACTVersionOfFile;
                wizard.Show();
                Button next = Find<Button>(wizard, "m_buttonNext");
                next.PerformClick();
                Find<TextBox>(wizard, "m_textBoxFileName").Text = input;
                next.PerformClick();
                // Item 0 is the file's own version, item 1 the next one.
                Find<ComboBox>(wizard, "m_wspComboBox").SelectedIndex = 1;
                Find<TextBox>(wizard, "m_outputTextBox").Text = TempPath(Path.Combine("out", "in.qwsp"));
                next.PerformClick();

                Assert.Contains("Conversion successful", Find<RichTextBox>(wizard, "m_richTextBoxSummary").Text);
            }
            AppDomain.Unload(launcher);
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "av.acdb"))));
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "global.acdb"))));
        }

        [Fact]
        public void AcdbConversionListWalksTheConverterChainFromTheFileVersion()
        {
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";

            Assert.True(controller.OpenFile(input, ref error), error);
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error), error);
            controller.Close();

            Assert.Equal(new[] { "SDM855.LA.1.0.12.0.4" }, files.Select(f => f.Swp + "." + f.Major + "." + f.Minor + "." + f.Revision).Distinct());
            Assert.Equal(3, files.Count);
            Assert.True(files.Last().IsWorkspaceFile);
            Assert.Equal(new[] { "12.0.5", "12.0.6", "12.0.7", "12.0.8", "12.0.9", "12.0.10" },
                targets.Select(t => t.Major + "." + t.Minor + "." + t.Revision));
            Assert.All(targets, t => Assert.Equal("WCD9340", t.Codec));
        }

        [Fact]
        public void AcdbConversionWritesTheConvertedFileBesideTheOutput()
        {
            string input = WriteWorkspace("SDM855.LA.1.0", 12, 0, 4, "WCD9340");
            Directory.CreateDirectory(Path.Combine(m_dir, "out"));
            string output = TempPath(Path.Combine("out", "in.qwsp"));
            ConversionWizardController.ConversionWizardController controller = new ConversionWizardController.ConversionWizardController();
            string error = "";
            List<FileInfo_CW> files;
            List<AcdbVersion_CW> targets;
            Assert.True(controller.OpenFile(input, ref error), error);
            Assert.True(controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error), error);

            string summary = "";
            bool converted = controller.Convert(ConversionType_CW.ACDB, output, targets.First(t => t.Revision == 5), ref summary);
            controller.Close();

            Assert.True(converted, summary);
            Assert.Contains("Conversion successful", summary);
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "av.acdb"))));
            Assert.Equal(new uint[] { 12, 0, 5 }, ReadVersion(TempPath(Path.Combine("out", "global.acdb"))));
            Assert.Equal(new uint[] { 12, 0, 4 }, ReadVersion(TempPath("av.acdb")));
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
            controller.GetConversionList(input, FileType_CW.QWSP, ConversionType_CW.ACDB, out files, out targets, ref error);

            string summary = "";
            bool converted = controller.Convert(ConversionType_CW.ACDB, TempPath("out.qwsp"), new AcdbVersion_CW("", 12, 0, 5, "WCD9335"), ref summary);
            controller.Close();

            Assert.False(converted);
            Assert.False(File.Exists(Path.Combine(m_dir, "out.qwsp")));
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
            return ((QACT.ConversionWizard.ConversionWizardForm.GetACDBVersionDelegate)Delegate.CreateDelegate(
                typeof(QACT.ConversionWizard.ConversionWizardForm.GetACDBVersionDelegate), null, method))(filePath, ref errorMsg);
        }
    }
}

/*
 * Runs the OBPM session manager on temporary workspace files. Data is set on one instance and the
 * file is closed, then a fresh instance reopens the file and reads it back, so only what was saved
 * to disk counts. One theory runs this on a zipped and on a plain copy of the same minimal
 * workspace. Another test checks that equal blobs stored under two module IDs share one Data node.
 * The last test checks the result codes for a missing path, a wrong extension and a workspace
 * without WSVersID.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.UtilityLib;
using Xunit;

namespace QACT.Tests.OBPMSessionManager
{
    public class OBPMWorkspaceTests
    {
        /// <summary>
        /// Minimal workspace: a version attribute and one KYMERA element with an empty block list.
        /// </summary>
        private const string Workspace =
            "<WorkSpace_Data WSVersID=\"1\"><KYMERA MajorMinor=\"1_0\"><BLOCK_LIST /></KYMERA></WorkSpace_Data>";

        private static string TempPath(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "qact-obpm-" + Guid.NewGuid().ToString("N") + extension);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UIPersistDataSurvivesSaveAndReopenOfAZippedOrPlainWorkspace(bool zipped)
        {
            string path = TempPath(".qwsp");
            // Encoding.Default is used here and in the final read, so the zipped text is read back
            // in the encoding it was written in.
            File.WriteAllText(path, zipped ? Utilities.Zip(Workspace) : Workspace, System.Text.Encoding.Default);
            // The value 250 is above 127, so a byte outside the ASCII range must survive the save.
            byte[] data = new byte[] { 1, 2, 3, 4, 250 };

            IOBPMSessionManager session = OBPMSessionManagerUtility.CreateInstance();
            Assert.Equal(OBPM_QSM_RESULT.SUCCESS, session.OpenFile(path).Code);
            session.SetCalViewUIPersistData(0x1234, data);
            session.CloseFile();

            IOBPMSessionManager reopened = OBPMSessionManagerUtility.CreateInstance();
            Assert.Equal(OBPM_QSM_RESULT.SUCCESS, reopened.OpenFile(path).Code);
            byte[] read;
            reopened.GetCalViewUIPersistData(0x1234, out read);
            reopened.CloseFile();

            Assert.Equal(data, read);
            // Plain XML starts with '<' after leading whitespace and zipped text does not, so the
            // save must keep the form the file was opened in.
            Assert.Equal(zipped, !File.ReadAllText(path, System.Text.Encoding.Default).TrimStart().StartsWith("<"));
        }

        [Fact]
        public void UIPersistDataSharedByTwoModulesIsStoredOnceAcrossSaves()
        {
            string path = TempPath(".qwsp");
            File.WriteAllText(path, Workspace);
            byte[] shared = new byte[] { 7, 7, 7 };
            byte[] other = new byte[] { 9 };

            IOBPMSessionManager session = OBPMSessionManagerUtility.CreateInstance();
            Assert.Equal(OBPM_QSM_RESULT.SUCCESS, session.OpenFile(path).Code);
            session.SetCalViewUIPersistData(0x10, shared);
            session.SetCalViewUIPersistData(0x20, shared);
            session.CloseFile();

            IOBPMSessionManager reopened = OBPMSessionManagerUtility.CreateInstance();
            Assert.Equal(OBPM_QSM_RESULT.SUCCESS, reopened.OpenFile(path).Code);
            // A new blob forces a second save, which must not duplicate the shared blob loaded
            // from the first save.
            reopened.SetCalViewUIPersistData(0x30, other);
            reopened.CloseFile();

            // One Data node per distinct blob: the shared one and the other one.
            XDocument doc = XDocument.Load(path);
            Assert.Equal(2, doc.Descendants("Unique_Data").Elements("Data").Count());
        }

        [Fact]
        public void OpenFileRefusesAMissingFileAWrongExtensionAndAWorkspaceWithoutVersion()
        {
            OpenFileResult openResult;
            IOBPMSessionManager session = OBPMSessionManagerUtility.CreateInstance();

            // The path is new and never written, so the file does not exist.
            Assert.Equal(OBPM_QSM_RESULT.ERROR_INVALID_FILE_PATH, session.OpenFile(TempPath(".qwsp"), out openResult).Code);
            Assert.Equal(OPEN_FILE_RESULT.INVALID_FILE_PATH_WSP, openResult.Result);

            string text = TempPath(".txt");
            File.WriteAllText(text, Workspace);
            Assert.Equal(OBPM_QSM_RESULT.ERROR_INVALID_FILE_TYPE, session.OpenFile(text, out openResult).Code);
            Assert.Equal(OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, openResult.Result);

            string noVersion = TempPath(".xml");
            // The root carries no WSVersID, so the file is refused as a malformed workspace.
            File.WriteAllText(noVersion, "<WorkSpace_Data><KYMERA MajorMinor=\"1_0\" /></WorkSpace_Data>");
            Assert.NotEqual(OBPM_QSM_RESULT.SUCCESS, session.OpenFile(noVersion, out openResult).Code);
            Assert.Equal(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, openResult.Result);
        }
    }
}

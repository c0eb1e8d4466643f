using System.Collections.Generic;
using System.IO;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using QACT.Tests.SessionManager;
using QACT_v3.ImageFileWizard;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The image file wizard writing the ACDB files of a loaded image back out as a workspace.
    public class ImageFileProcessorTests
    {
        [Fact]
        public void AnAcdbFileSavedOverALongerEarlierCopyHoldsOnlyItsOwnBytes()
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(WorkspaceOpenTests.NewFolder());
            try
            {
                // a.acdb is taken, so the file is saved as a_copy.acdb, left longer by an earlier save.
                File.WriteAllBytes("a.acdb", new byte[] { 9 });
                File.WriteAllBytes("a_copy.acdb", new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 });
                ImageFile image = new ImageFile("in.img");
                image.ImgEntryList.Add(new ImgFileEntry { FileNameBytes = ConverterUtils.ConvertStringToBytes("a.acdb"), FlavorID = 5, AcdbData = new byte[] { 1, 2, 3 } });

                // The processor is internal to the main application; the wizard calls it when saving.
                string message = (string)typeof(ImageFile).Assembly.GetType("QACT_v3.ImageFileWizard.ImageFileProcessor")
                    .GetMethod("SaveWspAcdbFilesForAnImg").Invoke(null, new object[] { image, new Dictionary<uint, string> { { 5, "out.qwsp" } } });

                Assert.StartsWith("Image file", message);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes("a_copy.acdb"));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}

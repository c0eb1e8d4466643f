using System;
using System.IO;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // An ACDB image: one 28672-byte file holding the ACDB files of a workspace.
    public class ACDBImageFileTests
    {
        // An image holding one file: header (magic, revision 1.0, count), the 140-byte entry
        // (name, offset, size), the file's bytes, zeros.
        internal static void WriteImage(string image, string fileName, byte[] data)
        {
            byte[] name = Encoding.Unicode.GetBytes(fileName);
            using (BinaryWriter w = new BinaryWriter(File.Create(image)))
            {
                w.Write(ACDBImageFileManagerFactory.ACDBIMAGE_HEADER);
                w.Write((ushort)1);
                w.Write((ushort)0);
                w.Write(1);
                w.Write(name.Length);
                w.Write(name);
                w.Write(new byte[128 - name.Length]);
                w.Write(16 + 140);
                w.Write(data.Length);
                w.Write(data);
                w.Write(new byte[28672 - 16 - 140 - data.Length]);
            }
        }

        [Fact]
        public void SavingAnImageThatGrewPastItsSizeLeavesTheReadOnlyImageAsItWas()
        {
            string image = Path.Combine(WorkspaceOpenTests.NewFolder(), "cal.img");
            WriteImage(image, "a.acdb", new byte[] { 1, 2, 3 });
            byte[] before = File.ReadAllBytes(image);
            new FileInfo(image).IsReadOnly = true;

            IACDBImageFileManager manager = ACDBImageFileManagerFactory.GetACDBImageFileManager(image);
            Assert.Equal(QSM_RESULT.SUCCESS, manager.ParseAndInitializeHeaders().Code);
            // The ACDB file of the image was saved larger than an image can hold.
            File.WriteAllBytes(manager.GetACDBFilePaths()[0], new byte[30000]);

            Assert.NotEqual(QSM_RESULT.SUCCESS, manager.SaveCompleteImageFile().Code);
            Assert.Equal(before, File.ReadAllBytes(image));
            Assert.True(new FileInfo(image).IsReadOnly);
            manager.Dispose();
        }
    }
}

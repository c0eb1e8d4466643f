/*
 * Picks a reader for an image file by checking its header and version: the first eight bytes must
 * match the expected signature, and the two 16-bit revision numbers after it choose the manager
 * class. Only revision 1.0 is supported; any other file gives null.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.IO;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS
{
    internal static class ACDBImageFileManagerFactory
    {
        /// <summary>
        /// Only the first eight bytes of the nine-character ASCII string are used, giving the
        /// 64-bit value that a file's first eight bytes must equal.
        /// </summary>
        public static readonly UInt64 ACDBIMAGE_HEADER =        
            BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACDBIMAGE"), 0);
        /// <summary>
        /// A missing file makes File.OpenRead throw. A file shorter than the header makes
        /// BitConverter throw on the short byte array.
        /// </summary>
        public static IACDBImageFileManager GetACDBImageFileManager(String imageFilePath)
        {
            if (IsInputValidACDBImageFile(imageFilePath))
            {
                UInt16 majorRevision, minorRevision;
                ReadMajorMinorRevisionBytes(imageFilePath, out majorRevision, out minorRevision);

                switch (majorRevision)
                {
                    case 0x0001:
                        switch (minorRevision)
                        {
                            case 0x0000:
                                return new WHSACDBImageFileManager(imageFilePath, majorRevision, minorRevision);

                            default:
                                break;
                        }
                        break;

                    default:
                        break;
                }
            }
            return null;
        }

        private static bool IsInputValidACDBImageFile(String imageFilePath)
        {
            bool bIsValid = false;
            using (BinaryReader br = new BinaryReader(File.OpenRead(imageFilePath)))
            {
                UInt64 header = BitConverter.ToUInt64(br.ReadBytes(Marshal.SizeOf(typeof(UInt64))), 0);
                bIsValid = (header == ACDBIMAGE_HEADER);
            }

            return bIsValid;
        }

        private static void ReadMajorMinorRevisionBytes(String imageFilePath, out UInt16 majorRevision, out UInt16 minorRevision)
        {
            using (BinaryReader br = new BinaryReader(File.OpenRead(imageFilePath)))
            {
                // Skips the eight-byte signature; major and then minor revision follow, each a
                // 16-bit value read in machine byte order.
                br.BaseStream.Seek(8, SeekOrigin.Begin);
                majorRevision = BitConverter.ToUInt16(br.ReadBytes(Marshal.SizeOf(typeof(UInt16))), 0);
                minorRevision = BitConverter.ToUInt16(br.ReadBytes(Marshal.SizeOf(typeof(UInt16))), 0);
            }
        }
    }
}

using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Represents the information regarding the image file
    /// </summary>
    public class ImgFileInfo
    {
        /// <summary>
        /// Name of the image file
        /// </summary>
        public string FileName
        {
            // The name is fixed, so every instance reports the same file name whatever address or
            // size it describes.
            get { return "WHS_ACDB.img"; }
        }

        /// <summary>
        /// The full path to the temporary file created
        /// </summary>
        public string TempFilePath { get; set; }

        /// <summary>
        /// Address of the image file in the device
        /// </summary>
        public uint ImgFileAddress { get; private set; }

        /// <summary>
        /// Size of the image file
        /// </summary>
        public uint ImgFileSize { get; private set; }

        /// <summary>
        /// Constructor used to initialize the image file information
        /// </summary>
        /// <param name="imgFileAddress">The address of the image file</param>
        /// <param name="imgFileSize">Size of the image file</param>
        public ImgFileInfo(uint imgFileAddress, uint imgFileSize)
        {
            // Address and size are set only here; only TempFilePath can change after construction.
            this.ImgFileAddress = imgFileAddress;
            this.ImgFileSize = imgFileSize;
        }

        /// <summary>
        /// Create a temporary binary file with the given content
        /// </summary>
        internal void CreateTempImgFile(byte[] allBytes)
        {
            // FileMode.Create truncates an existing file at TempFilePath, so TempFilePath must be
            // set before this call.
            FileStream fs = new FileStream(this.TempFilePath, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(allBytes);
            bw.Flush();
            // Closing the writer also closes the underlying FileStream; if Write throws, neither
            // is closed here.
            bw.Close();
        }
    }
}

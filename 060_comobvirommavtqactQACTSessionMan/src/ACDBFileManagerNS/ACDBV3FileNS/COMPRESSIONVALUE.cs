namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS
{
    /// <summary>
    /// The order gives the numeric values: UNCOMPRESSED is 0 and COMPRESSED is 1, matching the
    /// IsCompressed field of the header.
    /// </summary>
    public enum COMPRESSIONVALUE
    {
        UNCOMPRESSED,
        COMPRESSED
    }
        /// <summary>
        /// Header fields of an ACDB file, in the order they are declared. Reordering the fields
        /// changes the layout this struct describes.
        /// </summary>
        public struct FileHeader
    {
        /// <summary>
        /// 64-bit file id field.
        /// </summary>
        public ulong FileId;                    //ACDB
        public uint FileVerMaj;                 //0x02
        public uint FileVerMin;                 //0x00     
        public uint FileType;                   //PDD = 0x01,AUDIO_ACHM ,VOICE_ACHM = 0x03
                                                //Global = 0x06,GE=0x11,Auto Speaker Cal = 0x12
        public uint IsCompressed;                // 0 - UNCOMPRESSED, 1 - COMPRESSED
        /// <summary>
        /// Length of the data once it is uncompressed. When IsCompressed is 0 it is expected to
        /// equal DataLen.
        /// </summary>
        public uint UncompressedLen;
        /// <summary>
        /// Length of the data as it is stored after the header.
        /// </summary>
        public uint DataLen;

    }
}

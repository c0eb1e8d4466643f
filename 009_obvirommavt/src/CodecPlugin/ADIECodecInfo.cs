namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Identity of one ADIE codec on the target (or one that a plugin supports): its handle, ID and
    /// major and minor revision.
    /// </summary>
    public class ADIECodecInfo
    {
        public uint CodecHandle { get; private set; }

        public uint CodecId { get; private set; }

        public uint CodecMajorRevision { get; private set; }

        public uint CodecMinorRevision { get; private set; }

        public ADIECodecInfo(uint codecHandle, uint codecId, uint codecMajorRevision, uint codecMinorRevision)
        {
            CodecHandle = codecHandle;
            CodecId = codecId;
            CodecMajorRevision = codecMajorRevision;
            CodecMinorRevision = codecMinorRevision;
        }
    }
}

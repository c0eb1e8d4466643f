using System;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS
{
    /// <summary>
    /// Each value is a four-character ASCII header tag read as a 32-bit number, so comparing it to
    /// a header word matches the tag.
    /// </summary>
    public class ACDBFileTypes
    {
        /// <summary>
        /// Constants, so that they can be used as case labels: each is the tag's four ASCII
        /// characters read as a little-endian number, the first character in the lowest byte.
        /// </summary>
        public const uint GLOBAL = 0x42444347;      // "GCDB"
        public const uint CODEC = 0x42444343;       // "CCDB"
        public const uint AUDIOVOICE = 0x42445641;  // "AVDB"
        public const uint AMDB = 0x42444D41;        // "AMDB"
        public const uint WHDB = 0x42444857;        // "WHDB"
    }
}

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
        /// BitConverter uses machine byte order; on little-endian hosts the first tag character
        /// becomes the lowest byte.
        /// </summary>
        public static readonly uint GLOBAL = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("GCDB"), 0);
        public static readonly uint CODEC = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("CCDB"), 0);
        public static readonly uint AUDIOVOICE = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("AVDB"), 0);
        public static readonly uint AMDB = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("AMDB"), 0);
        public static readonly uint WHDB = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("WHDB"), 0);            
    }
}

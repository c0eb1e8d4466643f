/*
 * Holds an ACDB V3 chunk header: a 64-bit ID and a 32-bit data length, both set once in the
 * constructor and then read-only. Two headers count as equal when their IDs match, whatever their
 * lengths.
 */
using System;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS
{
    /// <summary>
    /// ACDB V3 Chunk Header
    /// </summary>
    public class ACDBV3Chunk : IEquatable<ACDBV3Chunk>
    {
        #region Private Attributes

        private UInt64 m_chunkID;
        private UInt32 m_chunkDataLength;
        #endregion

        #region Public Attributes

        public UInt32 Length
        {
            get
            {
                return this.m_chunkDataLength;
            }
        }

        public UInt64 ID
        {
            get
            {
                return this.m_chunkID;
            }
        }

        #endregion

        #region Constructor

        public ACDBV3Chunk(UInt64 chunkId, UInt32 length)
        {
            this.m_chunkID = chunkId;
            this.m_chunkDataLength = length;
        }

        #endregion

        public override string ToString()
        {
            // The ID's eight bytes, in this machine's byte order, are read as ASCII characters
            // rather than printed as a number.
            string chunkDataStr =
                "ID = " + Encoding.ASCII.GetString(BitConverter.GetBytes(this.m_chunkID)) + ", " +
                "Length = " + this.m_chunkDataLength.ToString();

            return chunkDataStr;
        }

        /// <summary>
        /// Only the ID is compared, so the Length property plays no part in equality.
        /// </summary>
        public Boolean Equals(ACDBV3Chunk otherChunk)
        {
            if (this.ID == otherChunk.ID)
            {
                return true;
            }

            return false;
        }
    }
}

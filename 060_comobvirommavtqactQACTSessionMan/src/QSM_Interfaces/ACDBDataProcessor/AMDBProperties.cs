/*
 * Holds one chunk's identifier, fixed in the constructor, and its byte payload, which is filled
 * later through SetAMDBProperty. Both SetAMDBProperty and GetAMDBProperty copy the array, so the
 * caller's buffer and the stored one never share memory.
 */
using System;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// This class will hold the information of a particular chunk in AMDB file.
    /// This includes Chunk Id and all chunk's (Data and Size) pairs.
    /// </summary>
    public class AMDBProperties : BaseProperties
    {
        private ulong m_chunkId;
       
        /// <summary>
        /// ChunkData returns this array itself, so edits made through it reach the stored payload,
        /// unlike the copy GetAMDBProperty hands out.
        /// </summary>
        public byte[] m_chunkdata;
       
        public ulong ChunkID
        {
            get { return m_chunkId;}
        }
     
        public byte[] ChunkData
        {
            get { return m_chunkdata;}
        }
     
        public AMDBProperties(ulong chunkId)
        {
            m_chunkId = chunkId;
            m_chunkdata = null;
        }
    
        internal void SetAMDBProperty(ulong chunkID,byte[] array)
        {
            // A null input clears the payload instead of throwing.
            if (array == null)
            {
                m_chunkdata = null;
                return;
            }
            m_chunkdata = new byte[array.Length];
            Array.Copy(array, m_chunkdata, array.Length);
        }

        internal void GetAMDBProperty(ulong chunkID, ref byte[] array)
        {
            if (m_chunkdata == null)
            {
                array = null;
                return;
            }
            // Copy so that later changes to the returned array leave the stored payload as it is.
            array = new byte[m_chunkdata.Length];
            Array.Copy(m_chunkdata, array, m_chunkdata.Length);
        }
    }
}

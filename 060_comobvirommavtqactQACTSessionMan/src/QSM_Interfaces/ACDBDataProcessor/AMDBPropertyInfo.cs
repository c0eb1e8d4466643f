/*
 * Keeps a list of AMDBProperties entries, one per chunk ID. SetAMDBData creates an entry the first
 * time an ID is seen and stores the byte array in it. GetAMDBData reads one entry back, and
 * GetProperties copies every entry into a new dictionary.
 */
using System;
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class AMDBPropertyInfo
    {
        private List<AMDBProperties> m_amdbInfoList;

        public AMDBPropertyInfo()
        {
            m_amdbInfoList = new List<AMDBProperties>();
        }

        internal void SetAMDBData(ulong chunkID, byte[] array)
        {
            // The entry for this chunk ID is reused, so each ID appears once in the list; a new ID
            // gets a fresh entry appended.
            AMDBProperties chunkInfo = m_amdbInfoList.Find(delegate(AMDBProperties x) { return (x.ChunkID == chunkID); });
            if (chunkInfo == null)
            {
                chunkInfo = new AMDBProperties(chunkID);
                m_amdbInfoList.Add(chunkInfo);
            }
            chunkInfo.SetAMDBProperty(chunkID, array);
        }

        internal void GetProperties(out  Dictionary<ulong, byte[]> chunkData)
        {
            chunkData = new Dictionary<ulong, byte[]>();
            foreach (AMDBProperties chunkInfo in m_amdbInfoList)
            {
                // SetAMDBData adds each chunk ID only once, so Add does not meet a duplicate key.
                chunkData.Add(chunkInfo.ChunkID, chunkInfo.ChunkData);

            }
        }
        internal void GetAMDBData(ulong chunkID, ref byte[] chunkdata)
        {
            AMDBProperties chunkInfo = m_amdbInfoList.Find(delegate(AMDBProperties x) { return (x.ChunkID == chunkID); });
            if (chunkInfo == null)
            {
                // An unknown chunk ID sets the caller's array to null rather than leaving it
                // unchanged.
                chunkdata = null;
                return;
            }
            chunkInfo.GetAMDBProperty(chunkID, ref chunkdata);
        }
    }
}

/*
 * Collects VfsidGlobalConfigData entries and serializes them as a 4-byte count. After the count,
 * each entry contributes its fsid, its name length in bytes and its UTF-16LE name bytes.
 * getPayloadSize sizes the buffer up front using the same layout that GeneratePayload writes.
 */
using System;
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class VfsidGlobalConfigDataList : PropertyData
    {
        private List<VfsidGlobalConfigData> m_fsidConfigList;

        public List<VfsidGlobalConfigData> VFSIDConfigList
        {
            get { return m_fsidConfigList; }
        }

        public VfsidGlobalConfigDataList()
        {
            m_fsidConfigList = new List<VfsidGlobalConfigData>();
        }

        public void Add(VfsidGlobalConfigData data)
        {
            m_fsidConfigList.Add(data);
        }

        private int getPayloadSize()
        {
            int payloadSize = 0;
            payloadSize += 4; // count
            foreach (var configData in m_fsidConfigList)
            {
                payloadSize += sizeof(uint);
                payloadSize += sizeof(uint);
                // Encoding.Unicode writes two bytes for each char of the string, so the string
                // length times 2 equals the encoded byte count.
                payloadSize += configData.FsidName.Length*2; // 2 bytes per char
            }
            return payloadSize;
        }

        public override byte[] GeneratePayload()
        {
            var payload = new byte[getPayloadSize()];
            int index = 0;
            byte[] countBytes = BitConverter.GetBytes(m_fsidConfigList.Count);
            Array.Copy(countBytes, 0, payload, index, countBytes.Length);
            index += countBytes.Length;

            foreach (var fsidData in m_fsidConfigList)
            {
                byte[] fsid = BitConverter.GetBytes(fsidData.Fsid);
                Array.Copy(fsid, 0, payload, index, fsid.Length);
                index += fsid.Length;

                // The length field is in bytes. For example, an entry named "Tx" adds 4 + 4 + 4 =
                // 12 bytes to the payload.
                byte[] fsidNameSize = BitConverter.GetBytes(fsidData.FsidName.Length*2);
                
                Array.Copy(fsidNameSize, 0, payload, index, fsidNameSize.Length);
                index += fsidNameSize.Length;

                byte[] fsidName = System.Text.Encoding.Unicode.GetBytes(fsidData.FsidName);
                Buffer.BlockCopy(fsidName, 0, payload, index, fsidName.Length);
                index += fsidName.Length;
            }

            return payload;
        }
    }
}

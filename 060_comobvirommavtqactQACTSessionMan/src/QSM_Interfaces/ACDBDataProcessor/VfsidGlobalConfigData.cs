/*
 * Holds an fsid value and its name, which is decoded from UTF-16LE bytes at construction. Both are
 * read-only afterwards, and VfsidGlobalConfigDataList serializes them.
 */
using System;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class VfsidGlobalConfigData
    {
        private uint m_fsid;
        private String m_fsidName;

        public uint Fsid
        {
            get { return m_fsid; }
        }

        public String FsidName
        {
            get { return m_fsidName; }
        }

        public VfsidGlobalConfigData(uint fsid, byte[] fsidName)
        {
            m_fsid = fsid;
            m_fsidName = Encoding.Unicode.GetString(fsidName);
        }
    }
}

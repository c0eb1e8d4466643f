/*
 * Holds plain per-module records (name, ID, change and existence flags, UCID, OPID) and one
 * process-wide MD5 instance that UIPersistData uses to hash module IDs and UI data blobs into Guid
 * strings.
 */
using System;
using System.Security.Cryptography;

using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class ModulelInfoStruct
    {
        string m_name;
        UInt32 m_id;
        bool m_parameterHasChanges;
        bool m_bParameterExists;
        uint m_ucid;
        uint m_opid;
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public UInt32 ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>
        /// Sets only name and ID. The flags start false and UCID and OPID start at zero until their
        /// setters are called.
        /// </summary>
        public ModulelInfoStruct(string name, UInt32 id)
        {
            m_name = name;
            m_id = id;
        }

        public bool ParameterHasChanges
        {
            get { return m_parameterHasChanges; }
            set { m_parameterHasChanges = value; }
        }
        public bool ParameterExists
        {
            get { return m_bParameterExists; }
            set { m_bParameterExists = value; }
        }


        public UInt32 UCID
        {
            get { return m_ucid; }
            set { m_ucid = value; }
        }
        public UInt32 OPID
        {
            get { return m_opid; }
            set { m_opid = value; }
        }
    }

    public static class GlobalMD5Hash
    {
        /// <summary>
        /// A single static instance is shared by every caller. Its 16-byte digest is what lets
        /// callers pass each hash straight to the Guid(byte[]) constructor, which requires exactly
        /// 16 bytes.
        /// </summary>
        public static MD5 Md5CryptoServiceObj = new MD5CryptoServiceProvider();
    }
}

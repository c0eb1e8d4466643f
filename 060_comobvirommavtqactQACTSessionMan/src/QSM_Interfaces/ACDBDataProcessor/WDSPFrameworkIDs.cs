/*
 * Holds six uint IDs decoded from a byte buffer and writes them back in the same layout. The
 * constructor reads six 4-byte values at offsets 0 to 20, and GeneratePayload writes them back in
 * the same order, so a round trip reproduces the first 24 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class WDSPFrameworkIDs : PropertyData
    {
        uint m_version;
        uint m_mid_fwk;
        uint m_iid_fwk;
        uint m_pid_fwk_moduleInfo;
        uint m_pid_fwk_connect;
        uint m_pid_fwk_disconnect;

        public uint MID_FWK { get { return m_mid_fwk; } }
        public uint IID_FWK { get { return m_iid_fwk; } }

        public uint PID_FWK_ModInfo { get { return m_pid_fwk_moduleInfo; } }
        public uint PID_FWK_Con { get { return m_pid_fwk_connect; } }
        public uint PID_FWK_Discon { get { return m_pid_fwk_disconnect; } }

        /// <summary>
        /// The buffer must hold at least 24 bytes. A shorter one makes BitConverter throw before
        /// the object is built.
        /// </summary>
        public WDSPFrameworkIDs(Byte[] bytes)
        {
            this.m_version = BitConverter.ToUInt32(bytes, 0);
            this.m_mid_fwk = BitConverter.ToUInt32(bytes, 4);
            this.m_iid_fwk = BitConverter.ToUInt32(bytes, 8);
            this.m_pid_fwk_moduleInfo = BitConverter.ToUInt32(bytes, 12);
            this.m_pid_fwk_connect = BitConverter.ToUInt32(bytes, 16);
            this.m_pid_fwk_disconnect = BitConverter.ToUInt32(bytes, 20);
        }

        /// <summary>
        /// Always returns 24 bytes, using the same machine byte order BitConverter used when
        /// reading.
        /// </summary>
        public override byte[] GeneratePayload()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(this.m_version));
            bytes.AddRange(BitConverter.GetBytes(this.m_mid_fwk));
            bytes.AddRange(BitConverter.GetBytes(this.m_iid_fwk));
            bytes.AddRange(BitConverter.GetBytes(this.m_pid_fwk_moduleInfo));
            bytes.AddRange(BitConverter.GetBytes(this.m_pid_fwk_connect));
            bytes.AddRange(BitConverter.GetBytes(this.m_pid_fwk_disconnect));
            return bytes.ToArray();
        }
    }
}

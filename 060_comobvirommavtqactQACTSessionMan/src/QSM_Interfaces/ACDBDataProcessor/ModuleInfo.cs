/*
 * Represents one module record: a module ID, a UseLPM value and a 16-byte parameter block. It is
 * decoded from a 24-byte layout or created empty for a given ID, and Clone copies the parameter
 * block.
 */
using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class ModuleInfo
    {
        const int DATASIZE = 16;

        private UInt32 m_modID;
        private UInt32 m_useLPM;
        private byte[] m_init_params;

        public UInt32 ModID
        {
            get { return m_modID; }
        }

        public UInt32 UseLPM
        {
            get { return m_useLPM; }
            set { m_useLPM = value; }
        }

        public byte[] Init_params
        {
            get { return m_init_params; }
        }

        public ModuleInfo(byte[] data)
        {
            try
            {
                // The ID is read from bytes 0 to 3, UseLPM from bytes 4 to 7 and the parameters
                // from bytes 8 to 23. A buffer under 24 bytes makes a read throw, and it is
                // rethrown with a hex dump.
                m_modID = BitConverter.ToUInt32(data, 0);
                m_useLPM = BitConverter.ToUInt32(data, 4);

                m_init_params = new byte[DATASIZE];
                Buffer.BlockCopy(data, 8, m_init_params, 0, DATASIZE);

            }
            catch (Exception)
            {
                throw new Exception("The ModuleInfo contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public ModuleInfo(UInt32 mID)
        {
            m_modID = mID;
            m_useLPM = 0x00;
            // A new module starts with UseLPM 0 and 16 zero bytes of parameters.
            m_init_params = new byte[DATASIZE];
        }

        internal ModuleInfo Clone()
        {
            ModuleInfo cloned = new ModuleInfo(m_modID);
            try
            {
                cloned.m_modID = m_modID;
                cloned.m_useLPM = m_useLPM;

                // A fresh array is filled, so the clone and the original never share parameter
                // bytes.
                cloned.m_init_params = new byte[DATASIZE];
                Buffer.BlockCopy(m_init_params, 0, cloned.m_init_params, 0, DATASIZE);
            }
            catch (Exception)
            {
                throw new Exception("The ModuleInfo contains wrong data.\r\n");
            }
            return cloned;
        }
    }
}

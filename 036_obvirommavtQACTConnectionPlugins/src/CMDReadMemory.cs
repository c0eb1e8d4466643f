/*
 * Memory-read command where the address and length travel in inherited fields rather than payload
 * words, and any non-empty response becomes the read data.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Collections.Generic;

    public class CMDReadMemory : BaseKymeraCommand
    {
        uint m_uiMemoryAddress;
        uint m_uiMemoryLength;

        public List<uint> m_listMemoryData;

        public CMDReadMemory(uint Address, uint length)
        {
            m_uiMemoryAddress = Address;
            m_uiMemoryLength = length;
            CommandMsgType = ECmdType.CMD_MEMORY; ;
        }

        protected override bool ConstructCommandPayload()
        {
            memoryAddress = m_uiMemoryAddress;          
            memoryLength = m_uiMemoryLength;

            // Reset before each send so that a failed or empty response leaves an empty list
            // rather than data from an earlier read.
            m_listMemoryData = new List<uint>();

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            bool bStatus = false;

            if (m_listRespPayload.Count > 0)
            {
                // Shares the response list itself, not a copy.
                m_listMemoryData = m_listRespPayload;
                 bStatus = true;
            }

            return bStatus;

        }

    }
}

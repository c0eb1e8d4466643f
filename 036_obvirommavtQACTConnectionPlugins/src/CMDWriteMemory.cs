/*
 * Memory-write command: the address goes in an inherited field, the data list becomes the payload,
 * and any response counts as success.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Collections.Generic;

    public class CMDWriteMemory : BaseKymeraCommand
    {
        uint m_uiMemoryAddress; 

        public List<uint> m_listMemoryData;

        public CMDWriteMemory(uint Address, List<uint> data)
        {
            m_uiMemoryAddress = Address;
            m_listMemoryData = data;
            CommandMsgType = ECmdType.CMD_MEMORY; ;
        }

        protected override bool ConstructCommandPayload()
        {
            memoryAddress = m_uiMemoryAddress;
            // Replaces the payload with the caller's list object itself, so later changes to that
            // list reach the payload.
            m_listCmdPayload = m_listMemoryData;

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            return true;
        }

    }
}

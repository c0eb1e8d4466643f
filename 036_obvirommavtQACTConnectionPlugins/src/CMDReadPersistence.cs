/*
 * Kymera message that reads persisted data for a capability and UCID, using request ID 18761 and
 * response ID 18762. The request is four words. The reply has four leading words dropped and is
 * checked for message and payload errors before it lands in m_listPersistence.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    
    public class CMDReadPersistence : BaseKymeraCommand
    {
        uint m_ulCapID;
        uint m_ulUCID;
        uint m_ulSubID;
        public List<uint> m_listPersistence;


        public CMDReadPersistence(uint capID, uint UCID)
        {
            m_ulRequestID = 18761u;
            m_ulResponseID = 18762u;
            m_ulCapID = capID;
            m_ulUCID = UCID;
            m_ulSubID = 0;
            // Stays empty when parsing fails, since only a successful parse replaces it.
            m_listPersistence = new System.Collections.Generic.List<uint>();
            CommandMsgType = ECmdType.CMD_MSG_KYMERA; ;
        }

        protected override bool ConstructCommandPayload()
        {
            
            m_listCmdPayload.Add(m_ulCapID);
            m_listCmdPayload.Add(m_ulUCID);
            m_listCmdPayload.Add(m_ulSubID); 

            // The fourth word is 3 here, where the write command sends 2 in the same position.
            m_listCmdPayload.Add(3);

            return true;
        }

        protected override bool ParseResponsePayload()
        {

            bool bStatus = false;

            // to skip the req ID, size, CapID & UCID & size, because offset of 3 items is of NO Interest.
            if (m_listRespPayload.Count() > 4)
            {

                // Each call removes the first element, because First() returns it and List.Remove
                // deletes the first match; a 6-word reply leaves 2 words.
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());

                bool bError = CheckForMessageError(18761u, 0, ref m_listRespPayload, ref strPayloadError);

                if (bError == false)
                {
                    //Check for payload error
                    bError = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
                    if (bError == false)
                    {
                        m_listPersistence = m_listRespPayload;
                        bStatus = true;
                    }
                }
            }
            return bStatus;
        }

    }
}

/*
 * Kymera message with request ID 18504 and response ID 18505 that writes persistence words for a
 * capability and UCID. The payload mirrors the read command's header with 2 in the fourth word,
 * followed by the caller's words, and the reply is parsed the same way as the read reply.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Collections.Generic;
    using System.Linq;

    public class CMDWritePersistence : BaseKymeraCommand
    {
        uint m_ulCapID;
        uint m_ulUCID;
        uint m_ulSubID;
        List<uint> m_listPersistence = new List<uint>();

        public CMDWritePersistence(uint capID, uint UCID, List<uint> ListPersistenceInfo)
        {
            m_ulRequestID = 18504u; 
            m_ulResponseID = 18505u; 
            m_ulCapID = capID;
            m_ulUCID = UCID;
            m_ulSubID = 0;
            // Replaces the field initializer's list; the caller's list is kept by reference, not
            // copied.
            m_listPersistence = ListPersistenceInfo;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA; ;
        }


        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(m_ulCapID);
            m_listCmdPayload.Add(m_ulUCID);
            m_listCmdPayload.Add(m_ulSubID);

            m_listCmdPayload.Add(2);

            //Add the persistence information so that is can be persisted in memory
            foreach (uint persistenceInfo in m_listPersistence)
            {
                // Example: two persistence words give a six-word payload of capID, UCID, 0, 2,
                // then both words.
                m_listCmdPayload.Add(persistenceInfo);
            }

            return true;
        }

        protected override bool ParseResponsePayload()
        {

            bool bStatus = false;

            // to skip the req ID, size, CapID & UCID & size, because offset of 3 items is of NO Interest.
            if (m_listRespPayload.Count > 4)
            {
                // Removing First() four times drops the four leading words; the Count > 4 check
                // leaves at least one word for the error checks.
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());
                m_listRespPayload.Remove(m_listRespPayload.First());

                bool bError = CheckForMessageError(18504u, 0, ref m_listRespPayload, ref strPayloadError);

                if (bError == false)
                {
                    //Check for payload error
                    bError = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
                    if (bError == false)
                    {
                        // On success the stored list is swapped for the reply, so the caller's
                        // original list is no longer referenced.
                        m_listPersistence = m_listRespPayload;
                        bStatus = true;
                    }
                }
            }

            return bStatus;
        }

    }
}

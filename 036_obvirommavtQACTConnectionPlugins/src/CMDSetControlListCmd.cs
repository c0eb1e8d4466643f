/*
 * Operator message 8194 whose payload is exactly the caller's list of words, in order; unlike the
 * single-control command, no header words are added.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Collections.Generic;

    public class CMDSetControlListCmd : BaseKymeraCommand
    {
        List<uint> m_cmdListValues;

        public CMDSetControlListCmd(uint opID, List<uint> listCmdValues)
        {

            m_ulCommandID = 8194u;
            m_cmdListValues = listCmdValues;
            m_OperatorID = opID;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR; ;
        }

        protected override bool ConstructCommandPayload()
        {
            // The caller's list is read at build time, not at construction, so later changes to it
            // are sent; a null list makes foreach throw NullReferenceException.
            foreach (uint cmdValue in m_cmdListValues)
            {
                m_listCmdPayload.Add(cmdValue);
            }

            return true;

        }

        protected override bool ParseResponsePayload()
        {
            bool bResult = false;

            //Check for payload error
            bool bError = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
            if (bError == false)
            {
                bResult = true;
            }
            return bResult;
        }

    }
}

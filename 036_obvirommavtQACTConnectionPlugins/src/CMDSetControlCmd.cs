/*
 * Operator message 8194 that sets one control to a value and can flag the control with the 0x8000
 * override bit; success means no payload error was found.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public class CMDSetControlCmd : BaseKymeraCommand
    {
        uint m_ControlID;
        uint m_CtrlValue;
        bool m_bIsDisableOverrideCmd;
        uint OPMSG_CONTROL_OBPM_OVERRIDE = 0x8000;

        public CMDSetControlCmd(uint opID, ushort ctrlControlD, uint ctrlValue, bool bIsDisableOverrideCmd)
        {
            m_ulCommandID = 8194u;
            m_ControlID = ctrlControlD;
            m_OperatorID = opID;
            m_CtrlValue = ctrlValue;
            m_bIsDisableOverrideCmd = bIsDisableOverrideCmd;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;   ;
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(1);

            // Setting the bit in the field is idempotent, so rebuilding the payload gives the same
            // word: control 0x0005 becomes 0x8005 either way.
            if (m_bIsDisableOverrideCmd)
            {
                m_ControlID |= OPMSG_CONTROL_OBPM_OVERRIDE;
            }

            // The payload is always four words: 1, control ID, 0, value.
            m_listCmdPayload.Add(m_ControlID);
            m_listCmdPayload.Add(0);
            m_listCmdPayload.Add(m_CtrlValue);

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

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System.Linq;

    /// <summary>
    /// Reads operator default parameter values; on success m_listDefParameters holds the reply with
    /// its three leading header words removed.
    /// </summary>
    public class CMDReadDefaults : BaseKymeraCommand
    {
        ushort m_usParameterCount;
        ushort m_usOffset;
        int m_iPayloadCount;

        public System.Collections.Generic.List<uint> m_listDefParameters;

        public CMDReadDefaults(uint opID, ushort count, ushort offset)
        { 
            m_ulCommandID = 8196u;
            m_OperatorID = opID;
            m_usParameterCount = count;
            m_usOffset = offset;
            m_listDefParameters = new System.Collections.Generic.List<uint>();
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR; ;
        }

        protected override bool ConstructCommandPayload()
        {
            uint val = 1u; 
            // The first word carries the MANGLE_32 bits combined with the value 1.
            m_listCmdPayload.Add(MANGLE_32 | val);

            m_listCmdPayload.Add(m_usOffset);
            m_listCmdPayload.Add(m_usParameterCount);

            //Number of items in the payload. Also the number of items in the response package...
            m_iPayloadCount = ((m_usParameterCount * 2) + 3);

            //Set payload entities to 0 since these values are never used in the response on read commands
            for (ushort i = 0; i < m_iPayloadCount; i++)
            {
                m_listCmdPayload.Add(0);
            }

            return true;
        }

        protected override bool ParseResponsePayload()
        {
            bool bStatus = false;

            //Should be the count of the items written +3
            if (m_listRespPayload.Count() >= m_iPayloadCount)
            {
                //Check for payload error, if no error, then remove the first 3 data entites of the payload which contain the operator ID
                bool bError = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
                if (bError == false)
                {
                    //Remove operator ID
                    m_listRespPayload.RemoveRange(0, 3);
                    //Return the list of params
                    m_listDefParameters = m_listRespPayload;
                    bStatus = true;
                }
            }
            return bStatus;
        }
        
    }
}

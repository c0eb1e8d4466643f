/*
 * Builds the operator-message commands and the licence-status signal command on top of
 * BaseKymeraCommand. Each constructor sets the command or request/response IDs, the message type
 * and any arguments. BaseKymeraCommand.GenerateCmdBuffer then calls ConstructCommandPayload to
 * fill the outgoing word list. ParseResponseBuffer stores the reply in m_listRespPayload and calls
 * ParseResponsePayload, which copies results into public fields. Most parsers first pass the reply
 * to CheckForPayloadError, which edits the list in place and empties it on a reported error (the
 * not-ready parameter state excepted), so later indexes count from what is left. Several commands
 * pass lists around by reference rather than copying them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;

/// This file contains all the OPERATOR Command class respresentations that derive form base Command Class.

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Command to get Operator UCID and SUBID of the Operator currently running
    /// </summary>
    public class CMDGetUseCaseID : BaseKymeraCommand
    {
        public UInt32 m_ulUCID;
        public UInt32 m_ulPSID;

        public CMDGetUseCaseID(uint opID)
        {
            m_ulCommandID = (uint)EOPMSGCommonIDCmds.OPMSG_COMMON_ID_GET_LOGICAL_PS_ID;
            m_ulUCID = 0;
            m_ulPSID = 0;
            m_OperatorID = opID;
            m_expectRespPayloadSize = 3;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
        }

        /// <summary>
        /// Accepts only a reply of exactly three words. After the status check has edited the list,
        /// the first two remaining words become the UCID and PSID. On an error status they keep
        /// their previous values, yet the method still returns true, because validity here depends
        /// only on the word count.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bValid = false;
            if (m_listRespPayload.Count == m_expectRespPayloadSize)
            {
                bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
                if (Iserr == false)
                {
                    m_ulUCID = m_listRespPayload[0];
                    m_ulPSID = m_listRespPayload[1];
                }
                bValid = true;

            }

            return bValid;
        }
    }

    public class CMDSetUseCaseID : BaseKymeraCommand
    {
        public UInt32 m_ulUCID;
        public UInt32 m_ulPSID;

        public CMDSetUseCaseID(uint opID, uint UCID)
        {
            m_ulCommandID = (uint)EOPMSGCommonIDCmds.OPMSG_COMMON_ID_SET_UCID;
            m_ulUCID = UCID;
            m_OperatorID = opID;
            m_expectRespPayloadSize = 3;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
        }

        /// <summary>
        /// Sends a single word, the UCID given to the constructor; the operator ID is kept
        /// separately in OperatorID rather than in the payload.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(m_ulUCID);
            return true;
        }

        /// <summary>
        /// Success means only that no error status was found; the reply has no size check and
        /// nothing else is read from it.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bValid = false;
            bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
            if (Iserr == false)
                bValid = true;

            return bValid;
        }
    }

    public class CMDGetLicensing : BaseKymeraCommand
    {
        private const int       OBPM_LICENCE_STATUS_REQ_PROD_ID_WORD_OFFSET = 0;


        public string m_strLicensed;

        private List<UInt32> m_listLicense;

        public CMDGetLicensing(List<UInt32> listLicense)
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_LICENCE_STATUS_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_LICENCE_STATUS_RES;
            m_listLicense = new List<UInt32>();
            // The caller's list is kept as the same object, so later changes made by the caller
            // show up in the payload.
            m_listLicense = listLicense;
            m_strLicensed = "";
            m_expectRespPayloadSize = 1;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        /// <summary>
        /// Uses the caller's licence list itself as the payload; an empty list makes construction
        /// fail, which GenerateCmdBuffer logs as an error.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            bool bReqValue = false;
            if (m_listLicense.Count > 0)
            {
                m_listCmdPayload = m_listLicense;
                bReqValue = true;
            }
            return bReqValue;
            
        }

        /// <summary>
        /// The first reply word is the licence status; any further words are ignored.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bRegValue = false;
            if (m_listRespPayload.Count > 0)
            {
                uint Licstatus = m_listRespPayload[0];
                m_strLicensed = GetLicensedStatusStr(Licstatus);
                bRegValue = true;
            }
            return bRegValue;
        }

        /// <summary>
        /// Values outside the four listed statuses fall through to "No Licensing".
        /// </summary>
        private string GetLicensedStatusStr(uint licensevalue)
        {
               string strValue = "No Licensing";
                switch (licensevalue)
                {
                    case (uint)LICENCING_STATUS.LICENCING_STATUS_INVALID:
                        strValue = "Unlicensed";
                        break;
                    case (uint)LICENCING_STATUS.LICENCING_STATUS_VALID:
                        strValue = "Licensed";
                        break;
                    case (uint)LICENCING_STATUS.LICENCING_STATUS_PENDING:
                        strValue = "License Pending";
                        break;
                    case (uint)LICENCING_STATUS.LICENCING_STATUS_NOT_UNDER_LICENSE:
                        strValue = "Not Under License";
                        break;
                }
                return strValue;
            
        }

    }

    public class CMDReadVersion : BaseKymeraCommand
    {
        public string m_strMajor;
        public string m_strMinor;
        public CMDReadVersion(uint opID)
        {
            // The command ID is the MANGLE_32 bit on its own, with no other bits set.
            m_ulCommandID = MANGLE_32;
            m_OperatorID = opID;
            m_expectRespPayloadSize = 2;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
        }

        /// <summary>
        /// Needs exactly two words, major then minor, each turned into a decimal string; no status
        /// check is made, so both words are taken as version numbers.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bValid = false;
            if (m_listRespPayload.Count == m_expectRespPayloadSize)
            {
                    m_strMajor = m_listRespPayload[0].ToString();
                    m_strMinor = m_listRespPayload[1].ToString();
                    bValid = true;
            }

            return bValid;
        }
    }

    public class CMDReadStatus : BaseKymeraCommand
    {
        private uint m_uiStatisticsCount;
        public List<uint> m_listStatistics;
        private uint m_PayloadCount;
        public CMDReadStatus(uint opID, uint count)
        {
            m_ulCommandID = 0x2006;
            m_OperatorID = opID;
            m_uiStatisticsCount = count;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
            m_listStatistics = new List<uint>();
        }

        /// <summary>
        /// Asks for count statistics: the first word is MANGLE_32 OR'd with the count, then
        /// count*2+3 zero words reserve room for the reply. For count 2 the payload is 0x1002
        /// followed by seven zeros, eight words in all.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(MANGLE_32 | m_uiStatisticsCount);
            m_PayloadCount = m_uiStatisticsCount * 2 + 3;

            for (int i = 0; i < m_PayloadCount; i++)
            {
                m_listCmdPayload.Add(0);
            }
            return true;
        }
        /* 4 fields are returned with the response type (kymera response type, not cmd) and status:
        uint16 CapabilityID;
        uint8 StatisticCount; 
        uint8 : 8; 
        uint16 PreservedSize; 
        uint16 EphemeralSize; 
        uint16 other statistic1; 
        uint16 other statistic2; 
        ... */
        protected override bool ParseResponsePayload()
        {
            bool bValid = false;
        
            string strErr="";
            if (m_listRespPayload.Count() > 0)
            {
                /*
                 * Looking for 3 responses words and n = (StatisticCount*2) words
                 status: 48, 0x86, ID[0], ID[1], LENGTH, LENGTH, PRESERVED, PRESERVED, EPHEMERAL, EPHEMERAL, RUN_TIME_LOW, RUN_TIME_HIGH
                  We received as list of integers
                 */
                bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strErr);
                if (Iserr == false)
                {
                    //Remove the unwanted first element
                    m_listRespPayload.RemoveAt(0);
                    // After the status check one more leading word is dropped, and
                    // m_listStatistics becomes the same list object as the response payload, not a
                    // copy. An empty reply returns false without any check.
                    m_listStatistics = m_listRespPayload;
                    bValid = true;
                }
                else
                    bValid = false;
            }

            return bValid;
        }
    }

    public class CMDReadParam : BaseKymeraCommand
    {

        private UInt16 m_usParameterCount;
        private UInt16 m_usOffset;
        private Int32 m_iPayloadCount;
        public List<uint> m_listParameters;
        public CMDReadParam(uint opID, UInt16 paramcount, UInt16 offset)
        {
            m_ulCommandID = (uint)EOPMSGCommonIDCmds.OPMSG_COMMON_ID_GET_PARAMS;
            m_OperatorID = opID;
            m_usParameterCount = paramcount;
            m_usOffset = offset;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
            m_listCmdPayload = new List<uint>();
        }

        /// <summary>
        /// Requests one parameter block: 0x1001 (MANGLE_32 OR'd with the block count 1), then the
        /// offset, the parameter count, and count*2+3 zero words. For 4 parameters at offset 0 that
        /// is 0x1001, 0, 4 and eleven zeros, fourteen words.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            uint uiNoOfBlocks = 0x01;

            m_listCmdPayload.Add(MANGLE_32 | uiNoOfBlocks);
            m_listCmdPayload.Add(m_usOffset);
            m_listCmdPayload.Add(m_usParameterCount);
            // This value is also the threshold ParseResponsePayload checks, so construction has to
            // run before parsing; otherwise the threshold stays 0.
            m_iPayloadCount = m_usParameterCount *2 + 3;

            for (int i = 0; i < (uint)m_iPayloadCount; i++)
            {
                m_listCmdPayload.Add(0);
            }

            return true;
        }

        /// <summary>
        /// A reply is accepted only if it is longer than the reserved zero-word count. After the
        /// status check, three more leading words are removed and the remainder, still the same
        /// list object, is exposed as m_listParameters.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bRegValue = false;
            //Error Check
            if (m_listRespPayload.Count() > m_iPayloadCount)
            {
                bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
                if (Iserr == false)
                {
                    m_listRespPayload.RemoveRange(0, 3);
                    m_listParameters = m_listRespPayload;
                    bRegValue = true;
                }
            }
            return bRegValue;
        }
    }

    public class CMDWriteParam : BaseKymeraCommand
    {
        private bool m_bResetToDefaults;

        private UInt32 m_uiNumBlocks;

        private List<uint> m_listParamData;

        public CMDWriteParam(UInt32 opID, UInt32 numBlocks, List<uint> listParamData, bool bResetToDefaults)
        {
            m_ulCommandID = (uint)EOPMSGCommonIDCmds.OPMSG_COMMON_ID_SET_PARAMS;
            m_OperatorID = opID;
            m_bResetToDefaults = bResetToDefaults;
            m_listParamData = listParamData;
            m_uiNumBlocks = numBlocks;
            CommandMsgType = ECmdType.CMD_MSG_OPERATOR;
        }

        /// <summary>
        /// Non-empty parameter data is required even when resetting. A reset sends MANGLE_32 and
        /// two zero words. Otherwise the caller's list becomes the payload and numBlocks OR'd with
        /// MANGLE_32 is inserted at its front; being the same object, the caller's list gains that
        /// header word too. For numBlocks 1 and data [a, b] the payload is [0x1001, a, b].
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            if (m_listParamData.Count > 0)
            {
                if (m_bResetToDefaults)
                {
                    m_listCmdPayload.Add(MANGLE_32);
                    m_listCmdPayload.Add(0);
                    m_listCmdPayload.Add(0);
                }
                else
                {
                    m_listCmdPayload = m_listParamData;
                    m_listCmdPayload.Insert(0, m_uiNumBlocks | MANGLE_32);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the error status decides the result; no other reply data is used here.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bValid = false;
            bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strPayloadError);
            if (Iserr == false)
            {
                bValid = true;
            }
            
            return bValid;
        }
    }
}

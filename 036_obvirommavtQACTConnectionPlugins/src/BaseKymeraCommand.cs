using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
     /// <summary>
     ///  BaseKymeraCommand - The base Class from which all the Kymera Commands Inherit from. 
     /// </summary>
    public class BaseKymeraCommand : IKymeraCommand
    {
        /// <summary>
        /// The Expected Command Result when the command sent Successfully.
        /// </summary>
        protected const int CMD_RESULT_SUCCESS = 1;
        /// <summary>
        /// The Expected Command Result when the command Fails.
        /// </summary>
        protected const int CMD_RESULT_FAILURE = 0;
        /// <summary>Kalimba messages and VM messages both use the same (MANGLE_32) bit to mangle
        ///  and de-mangle messages, but have their own enums. E.g. Kalimba message mangled bits
        ///  are known as MSG_MESSAGE_BODY and VM message mangled bits are known as
        ///  VM_MESSAGE_BODY. The two enums are defined as equals of each other.
        /// </summary>
        protected const uint MANGLE_32 = 0x1000;
        /// <summary>
        /// Command ID of The Kymera Command being Called.
        /// </summary>
        protected uint m_ulRequestID;
        /// <summary>
        /// ID of The command.
        /// </summary>
        protected uint m_ulCommandID;
        /// <summary>
        /// Response ID of the Kymera Command being Called.
        /// </summary>
        protected uint m_ulResponseID;
        /// <summary>
        /// Operator ID. In case when Operator Command is being Called.
        /// </summary>
        protected uint m_OperatorID;
        /// <summary>
        /// List of DEBUG reads requests one wants to make.
        /// </summary>
        protected List<uint> m_listCmdPayload;
        /// <summary>
        /// List of DEBUG variable Parsed from reponse that comes back from the Sync Response.
        /// </summary>
        protected List<uint> m_listRespPayload;

        /// <summary>
        /// Expected number of response words. Commands compare it with the reply count in different
        /// ways: an exact match, a lower bound, or only a guard.
        /// </summary>
        protected ushort m_expectRespPayloadSize;

        
        protected ECmdType objECmdMsgType;

        protected string strPayloadError;

        protected uint memoryAddress; // address in memory destination

        protected uint memoryLength; // length of memory block
        

        /// <summary>
        /// Stores the KymeraComand for Chip Info Command
        /// </summary>
        protected ECmdChipInfoType eCmdChipType;

        /// <summary>
        /// String to allow transferring kymera response within components. Rather than a full reference to the cmd object
        /// </summary>
        protected string strChipResponseInfo;

        /// <summary>
        /// Integer result of the send, holding CMD_RESULT_SUCCESS or CMD_RESULT_FAILURE. It is
        /// separate from CommandResult, which covers the parsed payload.
        /// </summary>
        public int ResultCode { get; protected set; }   // Result of executed command (passed/failed)

        public bool CommandResult { get; protected set; } //Result of Payload Once it has been parsed.

        /// <summary>
        ///Constructor that Initializes all the Everything
        /// </summary>
        internal BaseKymeraCommand()
        {
            // Every ID starts at zero, so a subclass that never sets its request or command ID
            // sends zero.
            m_ulRequestID = 0;
            m_ulCommandID = 0;
            m_ulResponseID = 0;
            m_OperatorID = 0;
            m_listCmdPayload = new List<uint>();
            m_listRespPayload = new List<uint>();
            memoryAddress = 0;
            memoryLength = 0;
            strChipResponseInfo = "";
            eCmdChipType = ECmdChipInfoType.CMD_NONE;
        }

        /// <summary>
        /// The setter replaces the whole list. Subclasses that assign a caller's list here share
        /// that list with the caller, and later edits show up on both sides.
        /// </summary>
        public virtual List<uint> CommandPayload
        {
            get { return m_listCmdPayload; }
            set { m_listCmdPayload = value; }
        }

        public virtual List<uint> ResponsePayload
        {
            get { return m_listRespPayload; }
            set{ m_listRespPayload = value; }
        }

        public virtual uint RequestID
        {
            get { return m_ulRequestID; }
        }

        public virtual uint CommandID
        {
            get { return m_ulCommandID; }
        }

        public virtual uint ResponseID
        {
            get { return m_ulResponseID; }
            set { m_ulResponseID = value; }
        }

        public virtual ECmdType CommandMsgType
        {
            get { return objECmdMsgType; }
            set { objECmdMsgType = value; }
        }

        public virtual uint OperatorID
        {
            get { return m_OperatorID; }
        }

        public virtual uint MemoryAddress { get { return memoryAddress; } }

        public virtual uint MemoryLength { get { return memoryLength; } }

        public virtual string ChipResponseInfo { get { return strChipResponseInfo; } set { strChipResponseInfo = value; } }

        public virtual ECmdChipInfoType ChipInfoCmdType { get { return eCmdChipType; } }

        public string PrintCommandBuffer()
        {
            string strOut = "";
            string retCmdBuff = "";
            if (m_listCmdPayload != null)
            {
                for (int i = 0; i < m_listCmdPayload.Count(); i++)
                {
                    // The value is formatted as a string first, so the X4 specifier has no effect
                    // and each word prints in decimal inside the brackets.
                    retCmdBuff += string.Format("[{0:X4}]", m_listCmdPayload[i].ToString());
                }
            }

            strOut = retCmdBuff;
            return strOut;
        }

        public string PrintResponseBuffer()
        {
            /* Print the Payload */
            string strOut = "ResponseBuffer:";
            string retRespBuff = "";
            if (m_listRespPayload != null)
            {
                for (int i = 0; i < m_listRespPayload.Count(); i++)
                {
                    retRespBuff += string.Format("[{0:X4}]", m_listRespPayload[i]);
                }
            }

            strOut = retRespBuff;

            return (strOut);
        }

        protected virtual bool ParseResponsePayload()
        {
            return true;
        }

        protected virtual bool ConstructCommandPayload()
        {
            return true;
        }


        /// <summary>
        /// Resolves a readable command name for logging, then lets the subclass build its payload.
        /// It returns false on a null command or a failed build. For message types other than
        /// operator and Kymera, strCMDID is left unchanged.
        /// </summary>
        public static bool GenerateCmdBuffer(ref BaseKymeraCommand cmdObj, ref string strCMDID)
        {
            bool gencmdResult = false;
            if (cmdObj == null)
                return false;

            if (cmdObj.CommandMsgType == ECmdType.CMD_MSG_OPERATOR)
            {
                strCMDID = GetOPMSGCmdIDString(cmdObj.CommandID);
            }
            else if (cmdObj.CommandMsgType == ECmdType.CMD_MSG_KYMERA ||
                     cmdObj.CommandMsgType == ECmdType.CMD_MSG_KYMERA_PACKETIZED)
            {
                strCMDID = GetKymeraSignalReqResIDStr(cmdObj.RequestID);
            }

            gencmdResult = cmdObj.ConstructCommandPayload();
            if (gencmdResult == false)
            {
                string strerr = string.Format("[{0}:0x{1:X}]Failed to construct command payload", strCMDID, cmdObj.CommandID);
                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strerr);
                return false;
            }
            else
                return true;

        }

        /// <summary>
        /// Stores the reply on the command and runs the subclass parser. Exceptions thrown by the
        /// parser, such as index errors on short replies, are logged and returned as false. They
        /// are not rethrown.
        /// </summary>
        public static bool ParseResponseBuffer(ref BaseKymeraCommand cmdObj, List<uint> respListBuffer)
        {
            string strCmdID = "";
            string strError = "";
            bool bResult = false;
            // On a null buffer the command is marked failed and its response list is set to null.
            // After that, PrintResponseBuffer still works because it checks for null.
            if (respListBuffer == null || cmdObj == null)
            {
                if (cmdObj != null)
                {
                    cmdObj.CommandResult = false;
                    cmdObj.ResponsePayload = null;
                }
                bResult = false;
            }
            else if (respListBuffer.Count >= 0)
            {
                try
                {
                    cmdObj.ResponsePayload = respListBuffer;

                    // The string this returns is discarded. The call has no effect on parsing.
                    cmdObj.PrintResponseBuffer();

                    bool parsereturnval = cmdObj.ParseResponsePayload();
                    
                    // After Parsing the Response Payload. Check for the Payload Errors. However, Every command is expected to 
                    // check for the payload error. a Parse Response Payload should never be Lazy

                    if (cmdObj.objECmdMsgType == (int)ECmdType.CMD_MSG_OPERATOR)
                    {
                        strCmdID = GetOPMSGCmdIDString(cmdObj.CommandID);
                    }
                    else if (cmdObj.objECmdMsgType == ECmdType.CMD_MSG_KYMERA_PACKETIZED
                        || cmdObj.objECmdMsgType == ECmdType.CMD_MSG_KYMERA)
                    {
                        strCmdID = GetKymeraSignalReqResIDStr(cmdObj.ResponseID);
                    }

                    if (parsereturnval == false)
                    {
                        strError = string.Format("[{0}:0x{1:X}]Failed to parse response payload : {2} ", strCmdID, cmdObj.CommandID, cmdObj.strPayloadError);
                        Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strError);
                        bResult = false;
                    }
                    else
                        bResult = true;
                }
        
                catch (Exception e)
                {
                    string strOut = cmdObj.PrintResponseBuffer();
                    Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strOut + " " + e.ToString());
                    bResult = false;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Enum.ToObject does not throw for values that are not defined, so an unknown ID is
        /// returned as its plain number rather than the fallback text.
        /// </summary>
        internal static string GetOPMSGCmdIDString(uint CommandID)
        {
            try
            {
                return (Enum.ToObject(typeof(EOPMSGCommonIDCmds), CommandID).ToString());
            }
            catch (Exception)
            {
                // The "0x" prefix sits in front of a decimal number, because there is no X format
                // specifier.
                return string.Format("CMDID: 0x{0}", CommandID);
            }
        }
        internal static string GetKymeraSignalReqResIDStr(uint CommandID)
        {
            try
            {
                return (Enum.ToObject(typeof(EOBPMSignalReqResIDs), CommandID).ToString());
            }
            catch (Exception)
            {
                return string.Format("CMDID: 0x{0}", CommandID);
            }
        }

        /**********************************/
        protected bool CheckForPayloadError(ref List<uint> data, ref string strError)
        {
            // A non-zero first word is treated as an error code; the cases below set a readable
            // message for the known ones.
            bool isError = false;
            strError = "Unknown Error (%X)";
            // data:   A)8200 CMD_UCID                           - Command that caused error message
            //         B)04 OPMSG_RESULT_STATES_INVALID_PARAMETER - Error (payload packet 0)
            //         C)01                                       - Operator Error status bit mask (payload packet 1)
            //         D)FF                                       - Additional info specific to error case (payload packet 2 onwards)
            
            if (data.Count() > 0)
            {
                EOPMSGResultStates error = (EOPMSGResultStates)Enum.ToObject(typeof(EOPMSGResultStates), data[0]);

                if (error != EOPMSGResultStates.OPMSG_RESULT_STATES_NORMAL_STATE)
                {
                    isError = true;

                    switch (error)
                    {
                        case EOPMSGResultStates.OPMSG_RESULT_STATES_MESSAGE_TOO_BIG:    // The message buffer passed in to the capability was too small, as declared in its capability file.
                            strError = "Message buffer was too small.";
                            break;
                        case EOPMSGResultStates.OPMSG_RESULT_STATES_PARAMETER_STATE_NOT_READY:    // Data from the persistence store has not arrived before the request
                            // A parameter state that is not ready is reported but not treated as a
                            // failure. Only the status word is removed, and the data after it is
                            // kept.
                            strError = "Operator data not from Persistence.";
                            // Operator data not from Persistence, its optional, continue anyway
                            isError = false;

                            break;
                        case EOPMSGResultStates.OPMSG_RESULT_STATES_INVALID_PARAMETER:    // Attempt to set a parameter with an invalid value
                            strError = "The parameter is invalid.";
                            break;
                        case EOPMSGResultStates.OPMSG_RESULT_STATES_UNSUPPORTED_CONTROL:    // Attempt to set a control which isn't supported
                            strError = "The control is unsupported.";
                            break;
                        case EOPMSGResultStates.OPMSG_RESULT_STATES_INVALID_CONTROL_VALUE:    // Attempt to set a control which isn't supported
                            strError = "The control value is unsupported.";
                            break;
                        default:
                            if (data.Count > 4)
                                strError = string.Format("{0}", data[4].ToString());
                            else
                                strError = "0";
                            break;
                    }

                    // Clear the vector on error, otherwise the caller would start using data from it.
                    if (isError == false)
                        data.RemoveAt(0);
                    else
                        data.Clear();
                }
                else
                    data.Remove(0);
            }
            return isError;
        }

        /// <summary>
        /// Reads a status word at the given offset and fills strErr for any status other than
        /// STATUS_OK. An offset past the end of the list is treated as no error.
        /// </summary>
        protected bool CheckForMessageError(uint cmd, short offset, ref List<uint> data, ref string strErr)
        {
            bool isError = false;

            if (data.Count > offset)
            {
                EOPMSGCmdStatus status = (EOPMSGCmdStatus)Enum.ToObject(typeof(EOPMSGCmdStatus), data.ElementAt(offset));

                if (status != EOPMSGCmdStatus.STATUS_OK)
                {
                    isError = true;

                    switch (status)
                    {
                        case EOPMSGCmdStatus.STATUS_CMD_FAILED:
                            strErr = string.Format("The command {0:X} failed.\n", cmd);
                            break;
                        case EOPMSGCmdStatus.STATUS_UNKNOWN_COMMAND:
                            strErr = string.Format("The command {0:X} is unknown.\n", cmd);
                            break;
                        case EOPMSGCmdStatus.STATUS_UNSUPPORTED_COMMAND:
                            strErr = string.Format("The command {0:X} is unsupported.\n", cmd);
                            break;
                        case EOPMSGCmdStatus.STATUS_INVALID_CMD_PARAMS:
                            strErr = string.Format("The command {0:X} has invalid parameters.\n", cmd);
                            break;
                        case EOPMSGCmdStatus.STATUS_INVALID_CMD_LENGTH:
                            strErr = string.Format("The command {0:X} message is the wrong length.\n", cmd);
                            break;
                        case EOPMSGCmdStatus.STATUS_INVALID_CONNECTION_ID:
                            strErr = string.Format("The command {0:X} has been misdirected.\n", cmd);
                            break;
                        default:
                            // The unknown case prints data[1] rather than the word at the given
                            // offset.
                            strErr =  string.Format("Unknown error {0:X} for command {1:X}.\n", data.ElementAt(1), cmd);
                            break;
                    }
                }
            }
            return isError;
        }
        protected static string TCLogTag = "Kymera_ConnectionPlugin";
    }
}

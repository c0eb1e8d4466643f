/*
 * Reads one variable out of a parameter stored in a .qwsp workspace and prints its value in hex.
 * ParseArguments reads key=value arguments into the path and ID properties. ExecuteCommand opens
 * an offline session, checks the module with IsModuleWhiteListed and fetches the parameter's
 * payload for table 38 or 12 through m_QSMObject.GetData. It then works out where the requested
 * variable sits in that payload and which element type it has, and closes the session.
 * PrintcommandOutput reads the value from PID_Payload at PID_Variable_Offset using
 * PID_Variable_Type, so ExecuteCommand must set all three first.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    [CMDUsageAttrib(new string[] {
        "get_data  file=<InputFilePath> table=<table_ID> device=<device_ID> mid=<MID> pid=<PID> param=<PID_VARIABLE>",
        "InputFilePath       : Input file path of  *.qwsp",
        "table_ID            : tableID in hex value",
        "device_ID           : an ANC deviceID or ACDB deviceID in hex value",
        "MID                 : moduleID in hex value",
        "PID                 : parameterID in hex value",
        "PID_VARIABLE        : PID variable in string, whose value is being queried",
        "Example             : QACTUtility.exe get_data file=D:\\BoltWsp.qwsp table=0x00000026 device=0x21000000 mid=0x0x00013279 pid=0x0001327A param=WHS_ANC_PID.left.anc_usecase"
    })]
    [CMDOptionAttrib("gd", "get_data", 6, 100,
        HelpText = "Get Data from ACDB")]
    class GetDataCommand : OfflineBaseCommand
    {
        private string InputFilePath
        {
            get;
            set;
        }

        // The name given after param=. It is resolved to an offset through the module definition,
        // except in the device-config case, which does not use it.
        private string PID_Variable
        {
            get;
            set;
        }

        // Set from table=. ExecuteCommand handles only 38 and 12 and rejects any other value,
        // including the default 0 when table= is missing.
        private uint tableID
        {
            get;
            set;
        }

        // Used only as the DEVICE index for table 38.
        private uint DeviceID
        {
            get;
            set;
        }

        private uint MID
        {
            get;
            set;
        }

        private uint PID
        {
            get;
            set;
        }

        // Used only in the device-config payload scan. It stays 0 when event= is not given, so
        // that scan then looks for an entry whose event ID is 0.
        private uint EventID
        {
            get;
            set;
        }

        // Chooses how PrintcommandOutput reads the value. Types other than UINT8, UINT32, UINT16
        // and INT16 leave the output message unset.
        private ELEMENT_TYPE PID_Variable_Type
        {
            get;
            set;
        }

        // Byte index into PID_Payload. In the device-config scan, 0 also means no match, because a
        // found entry always gives at least 28.
        private int PID_Variable_Offset
        {
            get;
            set;
        }

        // The whole payload returned by GetData, not just the variable's bytes.
        private byte[] PID_Payload
        {
            get;
            set;
        }

        /// <summary>
        /// This function parses the input arguments provided with the command, 
        /// validates them and initialises the object
        /// </summary>
        /// <param name="args">The arguments list of the command to be executed</param>
        /// <param name="errorMessage">The error is returned in this string</param>
        /// <returns></returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Arguments may come in any order. Each one is split at '=' and its key picks a case
            // below. A repeated key overwrites the earlier value, and a missing key leaves its
            // property at the default.
            if (args.Length >= 5)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // Only the text between the first and second '=' is used as the value, so a
                    // value that contains '=' is cut short.
                    string[] tempArg = args[i].Split('=');
                    switch (tempArg[0])
                    {
                        case "file":
                            string filePath = tempArg[1];
                            if (!Path.IsPathRooted(filePath))
                            {
                                filePath = Path.GetFullPath(filePath);
                            }
                            if (!File.Exists(filePath))
                            {
                                errorMessage = "Invalid input file path: '" + filePath + "'";
                                return false;
                            }
                            // Only workspace files are accepted here, not .acdb files.
                            if ( !filePath.EndsWith(".qwsp") )
                            {
                                errorMessage = "Invalid input file format. Only *.qwsp formats are supported.";
                                return false;
                            }
                            InputFilePath = filePath;
                            break;
                        case "param":
                            PID_Variable = tempArg[1];
                            if (PID_Variable == null || PID_Variable == "")
                            {
                                errorMessage = "Empty parameter";
                                return false;
                            }
                            break;
                        case "table":
                            string tableID = tempArg[1];
                            try
                            {
                                // The usage example table=0x00000026 is the hex form of 38, the
                                // first table ExecuteCommand handles. Any exception from the
                                // conversion is reported as an invalid table ID.
                                this.tableID = ConverterUtils.ConvertIDStrToUInt32(tableID);
                            }
                            catch (Exception)
                            {
                                errorMessage = "Invalid table ID: " + tableID;
                                return false;
                            }
                            break;
                        case "device":
                            string DeviceID = tempArg[1];
                            try
                            {
                                this.DeviceID = ConverterUtils.ConvertIDStrToUInt32(DeviceID);
                            }
                            catch (Exception)
                            {
                                errorMessage = "Invalid device ID: " + DeviceID;
                                return false;
                            }
                            break;
                        case "mid":
                            string MID = tempArg[1];
                            try
                            {
                                this.MID = ConverterUtils.ConvertIDStrToUInt32(MID);
                            }
                            catch (Exception)
                            {
                                errorMessage = "Invalid module ID: " + MID;
                                return false;
                            }
                            break;
                        case "pid":
                            string PID = tempArg[1];
                            try
                            {
                                this.PID = ConverterUtils.ConvertIDStrToUInt32(PID);
                            }
                            catch (Exception)
                            {
                                errorMessage = "Invalid parameter ID: " + PID;
                                return false;
                            }
                            break;
                        case "event":
                            try
                            {
                                EventID = ConverterUtils.ConvertIDStrToUInt32(tempArg[1]);
                            }
                            catch (Exception)
                            {
                                errorMessage = "Invalid event ID: " + tempArg[1];
                                return false;
                            }
                            break;
                        default:
                            errorMessage = "Invalid argument: " + tempArg[0];
                            return false;
                    }
                }
                // Reaching here means every given argument was recognised; whether file, mid or
                // pid were given at all is not checked.
                return true;
            }
            errorMessage = "Invalid number of arguments: " + args.Length;
            return false;
        }

        /// <summary>
        /// This function executes the command
        /// </summary>
        /// <param name="errorMessage">The error is returned in this string</param>
        /// <returns>Returns true if command execution is successfull. Returns false if the command fails</returns>
        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool retVal = true;
            retVal = CreateOfflineSession(InputFilePath, ref errorMessage);
            if (!retVal)
            {
                return retVal;
            }
            if (!IsModuleWhiteListed(MID, ref errorMessage))
            {
                return false;
            }

            Dictionary<TABLE_INDEX, uint> tableIndDic = new Dictionary<TABLE_INDEX, uint>();

            // Table 38 is indexed by device, module and parameter; table 12, below, by module and
            // parameter only.
            if (tableID == 38)
            {
                tableIndDic.Add(TABLE_INDEX.DEVICE, DeviceID);
                tableIndDic.Add(TABLE_INDEX.MODULE, MID);
                tableIndDic.Add(TABLE_INDEX.PARAM, PID);
                Indices indices = new Indices(tableIndDic);
                byte[] resultPayload;
                QSMResult subResult = m_QSMObject.GetData(tableID, indices, out resultPayload);

                if (subResult.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = subResult.LogMessage;
                    return false;
                }
                // The device-config parameter is read as a list of event/value pairs instead of
                // through a module definition.
                if (MID == WHS_ANC_Info.WHS_DEVICE_CONFIG_MID && PID == WHS_ANC_Info.WHS_DEVICE_CONFIG_PID)
                {
                    // The pair count is a 32-bit value at byte 20. The pairs follow from byte 24,
                    // 8 bytes each: the event ID first, then its 32-bit value. BitConverter reads
                    // them in the machine's byte order.
                    int offset = 20;
                    uint NumPairs = BitConverter.ToUInt32(resultPayload, offset);
                    offset += 4;
                    // Stops after NumPairs entries or at the end of the payload, whichever comes
                    // first. For example, the third pair (i = 2) starts at 24 + 2*8 = 40, so a
                    // match there sets the offset to 44.
                    for (int i = 0; i < NumPairs && offset < resultPayload.Length; offset += 8, i++)
                    {
                        uint nEventID = BitConverter.ToUInt32(resultPayload, offset);
                        if (nEventID == EventID)
                        {
                            PID_Variable_Type = ELEMENT_TYPE.UINT32;
                            PID_Variable_Offset = offset + 4;
                            PID_Payload = resultPayload;
                            break;
                        }
                    }
                    // No pair had the requested event ID.
                    if (PID_Variable_Offset == 0)
                    {
                        errorMessage = "Could not find the eventID: " + EventID;
                        return false;
                    }

                }
                else
                {
                    IModuleDefinition mDef = null;
                    // The module definition is needed to locate PID_Variable within the
                    // parameter's bytes.
                    QSM_RESULT result = m_QSMObject.WHSDataProcessorHandle.GetModuleDefinition(MID, out mDef);

                    if (result != QSM_RESULT.SUCCESS)
                    {
                        errorMessage = subResult.LogMessage;
                        return false;
                    }

                    int offset;
                    ELEMENT_TYPE eType;

                    // compute_pid_variable_offset gives the offset and element type later used to
                    // read PID_Payload; false means the variable name was not found for this
                    // module and PID.
                    if (!(WHS_ANC_Info.compute_pid_variable_offset(mDef, PID, PID_Variable, out offset, out eType)))
                    {
                        errorMessage = "Could not find the definition for " + PID_Variable;
                        return false;
                    }
                    PID_Variable_Type = eType;
                    PID_Variable_Offset = offset;
                    PID_Payload = resultPayload;
                }
                // retVal is still true here, so true is passed, the same flag the export commands
                // pass. The result of the close becomes the command's result.
                retVal = SaveAndCloseSession(retVal, ref errorMessage);
                return retVal;
            }
            else if (tableID == 12)
            {
                // Table 12 has no device index, so DeviceID is not used on this path. The rest
                // repeats the module-definition path of table 38.
                tableIndDic.Add(TABLE_INDEX.MODULE, MID);
                tableIndDic.Add(TABLE_INDEX.PARAM, PID);
                Indices indices = new Indices(tableIndDic);

                byte[] resultPayload;
                QSMResult qResult = m_QSMObject.GetData(tableID, indices, out resultPayload);

                if (qResult.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = qResult.LogMessage;
                    return false;
                }

                IModuleDefinition mDef = null;
                QSM_RESULT result = m_QSMObject.WHSDataProcessorHandle.GetModuleDefinition(MID, out mDef);

                if (result != QSM_RESULT.SUCCESS)
                {
                    errorMessage = qResult.LogMessage;
                    return false;
                }

                int offset;
                ELEMENT_TYPE eType;

                if (!(WHS_ANC_Info.compute_pid_variable_offset(mDef, PID, PID_Variable, out offset, out eType)))
                {
                    errorMessage = "Could not find the definition for " + PID_Variable;
                    return false;
                }
                PID_Variable_Type = eType;
                PID_Variable_Offset = offset;
                PID_Payload = resultPayload;
                retVal = SaveAndCloseSession(retVal, ref errorMessage);
                return retVal;
            }

            // Reached for any table other than 38 or 12.
            errorMessage = "The command is not supported for tableID : " + tableID;
            return false;
        }

        /// <summary>
        /// This function prints the output message of this command
        /// </summary>
        /// <param name="OutputMessage">The output message of this command is stored in this string object</param>
        /// <returns></returns>
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            // Each supported type is formatted with X8, so narrower values are zero-padded to
            // eight hex digits. For example, an INT16 of -2 prints as 0x0000FFFE.
            if (PID_Variable_Type == ELEMENT_TYPE.UINT8)
            {
                // A Uint8 variable is read as the single byte at its offset.
                OutputMessage = string.Format("Value: 0x{0:X8}", PID_Payload[PID_Variable_Offset]);
            }
            else if (PID_Variable_Type == ELEMENT_TYPE.UINT32)
            {
                // Reads four bytes at the offset. In the device-config case, these are the value
                // just after the matched event ID.
                OutputMessage = string.Format("Value: 0x{0:X8}", BitConverter.ToUInt32(PID_Payload, PID_Variable_Offset));
            }
            else if (PID_Variable_Type == ELEMENT_TYPE.UINT16)
            {
                OutputMessage = string.Format("Value: 0x{0:X8}", BitConverter.ToUInt16(PID_Payload, PID_Variable_Offset));
            }
            else if (PID_Variable_Type == ELEMENT_TYPE.INT16)
            {
                OutputMessage = string.Format("Value: 0x{0:X8}", BitConverter.ToInt16(PID_Payload, PID_Variable_Offset));
            }

            // Returns true whatever the type, even when no branch set OutputMessage.
            return true;
        }
    }
}

/*
 * Handles the set_data command, which changes one value inside a stored calibration entry of a
 * .qwsp workspace opened offline. ParseArguments reads key=value arguments into private
 * properties. ExecuteCommand then opens the session, checks the module, and reads the entry
 * selected by the table, device, module and parameter IDs. It patches bytes in the returned array
 * and writes the whole array back, then saves and closes. Only tables 38 (0x26) and 12 (0x0C) are
 * handled; the device-config pair in table 38 is located by event ID, and every other case by
 * variable name through the module definition.
 */
using System;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.utils.cmdline.QACTUtility;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows;
using System.IO;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    // Desc : set PID_Variable
    // syntax : set_data file=<FilePath> table=<tableID> device=<deviceID> mid=<MID> pid=<PID_VARIABLE>
    //                  val=<PID_VARIABLE_VALUE>
    //
    // Example through automation: QACTUtility.exe set_data file=workspace3.qwsp table=0x00000026 device=0x21000000 mid=0x00013279 pid=0x0001327A
    //                              param="WHS_ANC_PID.left.anc_usecase" val=<0x00000001>
    //
    // filepath : Input sampleapp.qwsp file path
    // 
    // table : tableID in hex format

    // device : deviceID in hex format
    //
    // eventID : eventID in hex format
    //
    // mid: moduleID in hex format
    //
    // PID: PID in hex format
    //
    // PID_VARIABLE: PID Variable in string, whose value is being queried
    //
    // PID_VARIABLE_VALUE: PID variable value in hex format to be set on the device

    [CMDUsageAttrib(new String[] {   "set_data file=<InputFilePath> table=<table_ID>  device=<device_ID> mid=<MID>  pid=<PID>  param=<PID_VARIABLE> val=<PID_VARIABLE_VALUE>",
                                      "InputFilePath       : Input file path of  *.qwsp",
                                      "table_ID            : tableID in hex value",
                                      "device_ID           : an ANC deviceID or ACDB deviceID in hex value",
                                      "MID                 : moduleID in hex value",
                                      "PID                 : parameterID in hex value",
                                      "PID_VARIABLE        : PID variable in string, whose value is being queried",
                                      "PID_VARIABLE_VALUE  : Value to be set to PID_VARIABLE in hex",
                                      "Example             : QACTUtility.exe set_data file=D:\\BoltWsp.qwsp (full path and not relative path) table=0x00000026 device=0x21000000 mid=0x0x00013279 pid=0x0001327A param=WHS_ANC_PID.left.anc_usecase val=0x01"})]
    [CMDOptionAttrib("sd", "set_data", 7, 100, HelpText = "Set Data to ACDB")]
    class SetDataCommand : OfflineBaseCommand
    {
        // Full path of the workspace, made absolute and checked to exist and end in .qwsp before
        // it is stored.
        private string InputFilePath { get; set; }
        // Variable name from param=, passed to compute_pid_variable_offset; the event-ID path
        // never reads it.
        private string PID_Variable { get; set; }
        private UInt32 tableID { get; set; }
        private UInt32 DeviceID { get; set; }
        // Set only by event=; when that argument is absent it stays 0, and the event-ID search
        // then looks for a pair whose ID is 0.
        private UInt32 EventID { get; set; }
        private UInt32 MID { get; set; }
        private UInt32 PID { get; set; }
        private ELEMENT_TYPE PID_Variable_Type { get; set; }
        // Byte position inside the fetched entry where the new value is written. On the event-ID
        // path its default 0 also means "not found", since a match always gives 28 or more.
        private int PID_Variable_Offset { get; set; }
        // Kept as raw text and converted only in ExecuteCommand, once the type of the target field
        // is known.
        private string PID_Variable_Value { get; set; }

        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Only the count is checked: at least five arguments. Keys may come in any order, and
            // a repeated key overwrites the earlier one. A key never given leaves its property at
            // its default: 0 for IDs, null for text.
            if (args.Length >= 5)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // elements[0] is the key and elements[1] is the text between the first and
                    // second '='.
                    string[] elements = args[i].Split('=');
                    string filepath;
                    switch (elements[0])
                    {
                        case "file":
                            {
                                //
                                // 1. offtarget filepath
                                //
                                filepath = elements[1];
                                // A relative path is resolved against the process's current
                                // directory.
                                if (!Path.IsPathRooted(filepath))
                                {
                                    filepath = Path.GetFullPath(filepath);
                                }

                                if (!File.Exists(filepath))
                                {
                                    errorMessage = "Invalid input file path: '" + filepath + "'";
                                    // Returning here stops parsing, so later arguments are not
                                    // read.
                                    return false;
                                }
                                // The extension check is case-sensitive, so a name ending in .QWSP
                                // is refused.
                                if (!filepath.EndsWith(".qwsp"))
                                {
                                    errorMessage = "Invalid input file format. Only *.qwsp formats are supported.";
                                    return false;
                                }
                                this.InputFilePath = filepath;

                                break;
                            }
                        case "param":
                            {
                                this.PID_Variable = elements[1];
                                // An argument of just param= gives an empty string and is refused
                                // here.
                                if (PID_Variable == null || PID_Variable == "")
                                {
                                    errorMessage = "Empty parameter";
                                    return false;
                                }
                                break;
                            }
                        case "table":
                            {
                                String temptableID = elements[1];
                                try
                                {
                                    // ConvertIDStrToUInt32 parses each ID; any exception it throws
                                    // becomes a false return that names the bad text.
                                    this.tableID = ConverterUtils.ConvertIDStrToUInt32(temptableID);
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid table ID: " + temptableID;
                                    return false;
                                }
                                break;
                            }
                        case "device":
                            {
                                String tempDeviceID = elements[1];
                                try
                                {
                                    this.DeviceID = ConverterUtils.ConvertIDStrToUInt32(tempDeviceID);
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid device ID: " + tempDeviceID;
                                    return false;
                                }
                                break;
                            }
                        case "mid":
                            {
                                String tempMID = elements[1];
                                try
                                {
                                    this.MID = ConverterUtils.ConvertIDStrToUInt32(tempMID);
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid module ID: " + tempMID;
                                    return false;
                                }
                                break;
                            }
                        case "pid":
                            {
                                String tempPID = elements[1];
                                try
                                {
                                    this.PID = ConverterUtils.ConvertIDStrToUInt32(tempPID);
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid parameter ID: " + tempPID;
                                    return false;
                                }

                                break;
                            }
                        case "event":
                            {
                                try
                                {
                                    this.EventID = ConverterUtils.ConvertIDStrToUInt32(elements[1]);
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid event ID: " + elements[1];
                                    return false;
                                }
                                break;
                            }
                        case "val":
                            {
                                try
                                {
                                    // No conversion happens here; a bad number shows up only when
                                    // ExecuteCommand parses it for the field's type.
                                    this.PID_Variable_Value = elements[1];
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = "Invalid value : " + elements[1];
                                    return false;
                                }
                                break;
                            }
                        // Any key other than those above, including one in different case, fails
                        // the whole parse.
                        default:
                            {
                                errorMessage = "Invalid argument: " + elements[0];
                                return false;
                            }
                    }

                }
                // Reached only when every argument matched a known key and converted.
                return true;
            }
            else
            {
                errorMessage = "Invalid number of arguments: " + args.Length;
                return false;
            }
        }

        public override bool ExecuteCommand(ref String errorMessage)
        { // Example : QACTUtility.exe set_data file=workspace3.qwsp table=0x00000026 device=0x21000000 mid=0x0001327A pid=0x0001327A param="WHS_ANC_PID.left.anc_usecase" val=<0x00000001>
            // Cleared so that a true result carries no leftover message.
            errorMessage = "";
            bool success = true;

            // The session must exist before m_QSMObject is used below; on failure its message is
            // returned unchanged.
            success = CreateOfflineSession(InputFilePath, ref errorMessage);
            if (!success)
            {
                return success;
            }

            // Stops before any table access when the module is not on the accepted list; the
            // message comes from that call.
            if (!IsModuleWhiteListed(this.MID, ref errorMessage))
            {
                return false;
            }

            Dictionary<TABLE_INDEX, UInt32> indexDictionary = new Dictionary<TABLE_INDEX, UInt32>();

            // 38 is 0x26, as in the usage example. This table is keyed by device, module and
            // parameter, while table 12 below leaves out the device.
            if (this.tableID == 38)
            {

                indexDictionary.Add(TABLE_INDEX.DEVICE, this.DeviceID);
                indexDictionary.Add(TABLE_INDEX.MODULE, this.MID);
                indexDictionary.Add(TABLE_INDEX.PARAM, this.PID);
                Indices indices = new Indices(indexDictionary);

                byte[] bytesModPara = null;

                // bytesModPara holds the whole stored entry. Both branches change bytes in place
                // and then write the full array back with SetData, so every other byte stays as
                // read.
                QSMResult results = m_QSMObject.GetData(this.tableID, indices, out bytesModPara);
                if (results.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = results.LogMessage;
                    return false;
                }

                // Extra parsing needed for WHS_DEVICE_CONFIG
                if (this.MID == WHS_ANC_Info.WHS_DEVICE_CONFIG_MID &&
                    PID == WHS_ANC_Info.WHS_DEVICE_CONFIG_PID)
                {
                    // Layout read here: a 32-bit count at byte 20, then that many 8-byte pairs of
                    // event ID and value, starting at byte 24.
                    int startOffset_whsDevConfig = 20; //Start at mod_common
                    uint numWhsDev = BitConverter.ToUInt32(bytesModPara, startOffset_whsDevConfig);

                    // move past numWHSdev field and go to first wsh_dev_id field
                    startOffset_whsDevConfig = startOffset_whsDevConfig + 4;
                    int i = 0;

                    // look for the right event ID
                    while (((uint)i < numWhsDev) && (startOffset_whsDevConfig < bytesModPara.Length))
                    {
                        uint dev_event_id = BitConverter.ToUInt32(bytesModPara, startOffset_whsDevConfig);
                        if (dev_event_id == EventID)
                        {
                            // The value sits 4 bytes after its event ID within the pair.
                            PID_Variable_Offset = startOffset_whsDevConfig + 4;
                            break;
                        }
                        else
                        {
                            // Skips this pair's ID and value, 4 bytes each.
                            startOffset_whsDevConfig += 8;
                        }
                        i++;
                    }

                    // return if offset could not be computed
                    if (PID_Variable_Offset == 0)
                    {
                        // Also reached when the count is 0 or the array ends before any pair
                        // matches.
                        errorMessage = "Could not find the eventID: " + EventID;
                        return false;
                    }

                    // The value is always taken as an unsigned 32-bit number on this path,
                    // whatever the field holds.
                    uint tempvalue = ConverterUtils.ConvertIDStrToUInt32(this.PID_Variable_Value);
                    Byte[] tempBytes = BitConverter.GetBytes(tempvalue);
                    // Overwrites 4 bytes in the machine's byte order, as BitConverter produces
                    // them.
                    Buffer.BlockCopy(tempBytes, 0, bytesModPara, PID_Variable_Offset, 4);

                    results = m_QSMObject.SetData(this.tableID, indices, bytesModPara, false);
                    if (results.Code != QSM_RESULT.SUCCESS)
                    {
                        errorMessage = results.LogMessage;
                        return false;
                    }

                }// end of WHS_DEVICE_CONFIG_MID && WHS_DEVICE_CONFIG_PID
                else
                {

                    IModuleDefinition tempModDef = null;
                    // The module definition describes how the module's parameters are laid out;
                    // the variable's offset and type are worked out from it.
                    QSM_RESULT tempSuccess = m_QSMObject.WHSDataProcessorHandle.GetModuleDefinition(this.MID, out tempModDef);
                    if (tempSuccess != QSM_RESULT.SUCCESS)
                    {
                        errorMessage = results.LogMessage;
                        return false;
                    }

                    int pid_variable_offset;
                    ELEMENT_TYPE pid_variable_type;
                    // Yields the byte offset of the named variable within this parameter's entry
                    // and its element type; false means the name was not found.
                    if (!WHS_ANC_Info.compute_pid_variable_offset(tempModDef, this.PID, this.PID_Variable, out pid_variable_offset, out pid_variable_type))
                    {
                        errorMessage = "Could not find the definition for " + this.PID_Variable;
                        return false;
                    }
                    byte[] pid_variable_data = null;
                    // Stored on the instance, though only this method reads them.
                    this.PID_Variable_Type = pid_variable_type;
                    this.PID_Variable_Offset = pid_variable_offset;

                    // The 32-bit and 16-bit types are handled as in table 12. Any other type is
                    // refused before anything is written.
                    if (pid_variable_type == ELEMENT_TYPE.INT32)
                    {
                        // Each type has its own converter, so the text is parsed according to the
                        // width and sign of the field.
                        int tempvalueint = ConverterUtils.ConvertIDStrToInt32(this.PID_Variable_Value);
                        pid_variable_data = BitConverter.GetBytes(tempvalueint); ;
                    }
                    else if (pid_variable_type == ELEMENT_TYPE.UINT32)
                    {
                        uint tempvalueUint = ConverterUtils.ConvertIDStrToUInt32(this.PID_Variable_Value);
                        pid_variable_data = BitConverter.GetBytes(tempvalueUint);
                    }
                    else if (pid_variable_type == ELEMENT_TYPE.INT16)
                    {
                        Int16 tempValueByte = ConverterUtils.ConvertStringToI16(this.PID_Variable_Value);
                        pid_variable_data = BitConverter.GetBytes(tempValueByte);
                    }
                    else if (pid_variable_type == ELEMENT_TYPE.UINT16)
                    {
                        ushort tempValueByte = ConverterUtils.ConvertIDStrToUInt16(this.PID_Variable_Value);
                        pid_variable_data = BitConverter.GetBytes(tempValueByte);
                    }
                    else
                    {
                        errorMessage = "Setting a variable of type " + pid_variable_type + " is not supported: " + this.PID_Variable;
                        return false;
                    }

                    // Copies as many bytes as the field takes, four or two, so the field must fit
                    // within the entry.
                    Buffer.BlockCopy(pid_variable_data, 0, bytesModPara, this.PID_Variable_Offset, pid_variable_data.Length);

                    results = m_QSMObject.SetData(this.tableID, indices, bytesModPara, false);

                    if (results.Code != QSM_RESULT.SUCCESS)
                    {
                        errorMessage = results.LogMessage;
                        return false;
                    }
                }// end of if not WHS_DEVICE_CONFIG_MID && WHS_DEVICE_CONFIG_PID

                // success is still true at this point, so false is passed, which means save and
                // then close. A false result is reported as a save failure.
                success = SaveAndCloseSession(!success, ref errorMessage);

                if (!success)
                {
                    errorMessage = "Unable to save data. Please make sure file is not read-only";
                }

                return success;

            } // end of if tableID == 38

            else if (this.tableID == 12) // Device Config

            {
                // Device Config entries are keyed by module and parameter only, so DeviceID and
                // EventID are parsed but unused on this path.
                indexDictionary.Add(TABLE_INDEX.MODULE, this.MID);
                indexDictionary.Add(TABLE_INDEX.PARAM, this.PID);
                Indices indices = new Indices(indexDictionary);

                byte[] bytesModPara = null;

                QSMResult results = m_QSMObject.GetData(this.tableID, indices, out bytesModPara);
                if (results.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = results.LogMessage;
                    return false;
                }

                IModuleDefinition tempModDef = null;
                // Same lookup as on the table 38 path: the offset and type come from the module
                // definition.
                QSM_RESULT tempSuccess = m_QSMObject.WHSDataProcessorHandle.GetModuleDefinition(this.MID, out tempModDef);
                if (tempSuccess != QSM_RESULT.SUCCESS)
                {
                    errorMessage = results.LogMessage;
                    return false;
                }

                int pid_variable_offset;
                ELEMENT_TYPE pid_variable_type;
                if (!WHS_ANC_Info.compute_pid_variable_offset(tempModDef, this.PID, this.PID_Variable, out pid_variable_offset, out pid_variable_type))
                {
                    errorMessage = "Could not find the definition for " + this.PID_Variable;
                    return false;
                }
                byte[] pid_variable_data = null;
                this.PID_Variable_Type = pid_variable_type;
                this.PID_Variable_Offset = pid_variable_offset;

                if (pid_variable_type == ELEMENT_TYPE.INT32)
                {
                    // Signed 32-bit values go through ConvertStringToI32 here, unlike the 38
                    // path, which uses ConvertIDStrToInt32. So the same text may parse differently
                    // depending on the table.
                    int tempvalueint = ConverterUtils.ConvertStringToI32(this.PID_Variable_Value);
                    // BitConverter gives 4 bytes for 32-bit values and 2 for 16-bit ones.
                    pid_variable_data = BitConverter.GetBytes(tempvalueint);
                }
                else if (pid_variable_type == ELEMENT_TYPE.UINT32)
                {
                    uint tempvalueUint = ConverterUtils.ConvertIDStrToUInt32(this.PID_Variable_Value);
                    pid_variable_data = BitConverter.GetBytes(tempvalueUint);
                }
                else if (pid_variable_type == ELEMENT_TYPE.INT16)
                {
                    Int16 tempValueByte = ConverterUtils.ConvertStringToI16(this.PID_Variable_Value);
                    pid_variable_data = BitConverter.GetBytes(tempValueByte);
                }
                else if (pid_variable_type == ELEMENT_TYPE.UINT16)
                {
                    ushort tempValueByte = ConverterUtils.ConvertIDStrToUInt16(this.PID_Variable_Value);
                    pid_variable_data = BitConverter.GetBytes(tempValueByte);
                }
                else
                {
                    errorMessage = "Setting a variable of type " + pid_variable_type + " is not supported: " + this.PID_Variable;
                    return false;
                }

                // The number of bytes copied follows the field type: four for 32-bit types, two
                // for 16-bit.
                if (PID_Variable_Type == ELEMENT_TYPE.UINT32 || PID_Variable_Type == ELEMENT_TYPE.INT32)
                {
                    // Overwrites the old value in bytesModPara at the offset taken from the module
                    // definition.
                    Buffer.BlockCopy(pid_variable_data, 0, bytesModPara, this.PID_Variable_Offset, 4);
                }
                else if (PID_Variable_Type == ELEMENT_TYPE.UINT16 || PID_Variable_Type == ELEMENT_TYPE.INT16)
                {
                    Buffer.BlockCopy(pid_variable_data, 0, bytesModPara, this.PID_Variable_Offset, 2);
                }

                results = m_QSMObject.SetData(this.tableID, indices, bytesModPara, false);

                if (results.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = results.LogMessage;
                    return false;
                }


                // As on the table 38 path, the session is saved and closed only after SetData
                // succeeded.
                success = SaveAndCloseSession(!success, ref errorMessage);

                if (!success)
                {
                    errorMessage = "Unable to save data. Please make sure file is not read-only";
                }

                return success;

            } // end of if tableID == 12
            else
            {
                // Any other table ID is refused only after the session was opened and the module
                // checked.
                errorMessage = "The command is not supported for tableID : " + this.tableID;
                return false;
            }
        }
    }

}

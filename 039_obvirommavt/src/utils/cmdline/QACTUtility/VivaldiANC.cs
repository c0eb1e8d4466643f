/*
 * Reads or writes the left and right ANC gains of one device in an offline workspace or ACDB file.
 * Both commands take positional arguments, open a session, and choose the parameter ID and byte
 * offsets from the first seven characters of the first ACDB file's codec name. Each then fetches
 * the whole entry from the ANC table. SetANCGainCommand overwrites the two 32-bit gain fields and
 * writes the entry back, while GetANCGainCommand reads them into properties that
 * PrintcommandOutput formats. Each ends by saving and closing the session, which is told to skip
 * saving when an earlier step failed.
 */
using System;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.utils.cmdline.QACTUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Windows;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    // Desc : set Q6 ANC gain
    // syntax : QACTUtility.exe set_anc_gain <InputFilePath> <ANC_device_ID> <left gain> <right gain>
    //
    // Example: QACTUtility.exe set_anc_gain wsp.qwsp 0x21000041 5 5
    //
    // InputFilePath: Input sampleapp.qwsp file path
    // 
    // ANC_device_ID: ANC device ID with special ANC feature channel ID
    //
    // left gain: linear gain in hex to increase/decrease the left ANC gain
    //
    // right gain: linear gain in hex to increase/decrease the right ANC gain

    [CMDUsageAttrib(new String[] {   "set_anc_gain <InputFilePath> <ANC_device_ID> <left_gain> <right_gain>",
                                      "InputFilePath    : Input file path of  *.qwsp or *.acdb",
                                      "ANC_device_ID    : an ANC device ID",
                                      "left_gain        : a hex value will be increased/decreased for left ANC gain",
                                      "right_gain       : a hex value will be increased/decreased for right ANC gain",
                                      "Example          : QACTUtility.exe set_anc_gain D:\\ACDB\\workspace.qwsp 0x1E 0x2 0x2"})]
    [CMDOptionAttrib("sag", "set_anc_gain", 4, 100, HelpText = "Set ANC left and right gains for a selected ANC device ID")]
    class SetANCGainCommand : OfflineBaseCommand
    {
        // Absolute path, checked to exist and to end in .acdb or .qwsp.
        private string InputFilePath { get; set; }
        private uint ANCDeviceID { get; set; }
        // Written as-is over the stored left gain: it replaces the old value and is not added to
        // it.
        private int ANCGainLeft { get; set; }
        private int ANCGainRight { get; set; }

        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Exactly four positional arguments, in the order file, device, left gain, right gain.
            if (args.Length == 4)
            {
                //
                // 1. Off-target filepath
                //
                string tempFilepath = args[0];
                // A relative path is resolved against the process's current directory.
                if (!Path.IsPathRooted(tempFilepath))
                {
                    tempFilepath = Path.GetFullPath(tempFilepath);
                }

                if (!File.Exists(tempFilepath))
                {
                    errorMessage = "Invalid input file path: '" + tempFilepath + "'";
                    return false;
                }
                
                //
                // Capture file extension
                //
                if (!tempFilepath.EndsWith(".acdb") && !tempFilepath.EndsWith(".qwsp"))
                {
                    // The check is case-sensitive, and only these two extensions are accepted.
                    errorMessage = "Invalid input file format. Only *.acdb, *.qwsp formats are supported.";
                    return false;
                }

                this.InputFilePath = tempFilepath;

                //
                // 2. ANC device ID i.e. ANC device ID + channel ID
                //
                String tempANCDeviceID = args[1];
                try
                {
                    // Parsed as an unsigned 32-bit number and used later as the DEVICE index.
                    this.ANCDeviceID = ConverterUtils.ConvertIDStrToUInt32(tempANCDeviceID);
                }
                catch (Exception ex)
                {
                    errorMessage = "Invalid ANC Device ID: " + tempANCDeviceID;
                    return false;
                }

                //
                // 3. ANC left gain
                //
                String tempANCGainLeft = args[2];
                try
                {
                    // Parsed to a signed 32-bit integer, the same width as the field it will fill.
                    this.ANCGainLeft = ConverterUtils.ConvertIDStrToInt32(tempANCGainLeft);
                }
                catch (Exception ex)
                {
                    errorMessage = "Invalid left ANC gain: " + tempANCGainLeft;
                    return false;
                }

                //
                // 4. ANC right gain
                //
                String tempANCGainRight = args[3];
                try
                {
                    this.ANCGainRight = ConverterUtils.ConvertIDStrToInt32(tempANCGainRight);
                }
                catch (Exception ex)
                {
                    errorMessage = "Invalid right ANC gain delta: " + tempANCGainRight;
                    return false;
                }

                return true;
            }
            else
            {
                errorMessage = "Invalid number of argument: " + args.Length;
                return false;
            }
        }

        public override bool ExecuteCommand(ref String errorMessage)
        {
            errorMessage = "";
            bool success = true;

            // Opens the file; on failure nothing else runs and the session's message is returned.
            success = CreateOfflineSession(this.InputFilePath, ref errorMessage);

            if (!success)
            {
                return success;
            }

            List<CalDataTable> tableList;
            m_QSMObject.GetTableList(out tableList);

            List<IACDBFileInfo> acdbFilesInfo = null;
            // Only the first entry of this list decides the codec, by the first seven characters
            // of its name.
            m_QSMObject.GetACDBFilesInfo(out acdbFilesInfo);

            Dictionary<TABLE_INDEX, UInt32> indexDictionary = new Dictionary<TABLE_INDEX, UInt32>();
            // WCD9335 uses the tasha PID and offsets, and WCD9330 and WCD9320 share the taiko PID
            // with the plain offsets. Any other codec is refused before any data is read.
            if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
            {
                indexDictionary.Add(TABLE_INDEX.DEVICE, this.ANCDeviceID);
                indexDictionary.Add(TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_tasha_PID);
            }
            else if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9330" ||
                acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9320")
            {
                indexDictionary.Add(TABLE_INDEX.DEVICE, this.ANCDeviceID);
                indexDictionary.Add(TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_taiko_PID);
            }
            else
            {
                errorMessage = "This command is not supported for codec: " + acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString();
                return false;
            }
            // Entries in the ANC table are keyed by device and parameter.
            Indices indices = new Indices(indexDictionary);
            //Get the data for the PID

            byte[] ANCPIDdata = null;

            // ANCPIDdata receives the whole entry, which is patched and written back so the bytes
            // around the gains stay as stored.
            QSMResult results = m_QSMObject.GetData(B_Family_ADIE_ANC_Info.ANCTblID, indices, out ANCPIDdata);
            if (results.Code != QSM_RESULT.SUCCESS)
            {
                errorMessage = results.LogMessage;
                // Marking failure instead of returning lets the session still be closed below.
                success = false;
            }
            else
            {
                // The codec is compared again so that the offsets match the PID chosen above.
                if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
                {
                    // Copy updated bytes for left gain
                    byte[] temp = BitConverter.GetBytes(this.ANCGainLeft);
                    // Each gain takes 4 bytes in the machine's byte order, as BitConverter
                    // produces them.
                    Buffer.BlockCopy(temp, 0, ANCPIDdata, B_Family_ADIE_ANC_Info.leftGainOffset_tasha, 4);
                    // Copy updated bytes for right gain
                    byte[] temp2 = BitConverter.GetBytes(this.ANCGainRight);
                    Buffer.BlockCopy(temp2, 0, ANCPIDdata, B_Family_ADIE_ANC_Info.rightGainOffset_tasha, 4);
                }
                else
                {
                    // Copy updated bytes for left gain
                    byte[] temp = BitConverter.GetBytes(this.ANCGainLeft);
                    Buffer.BlockCopy(temp, 0, ANCPIDdata, B_Family_ADIE_ANC_Info.leftGainOffset, 4);
                    // Copy updated bytes for right gain
                    byte[] temp2 = BitConverter.GetBytes(this.ANCGainRight);
                    Buffer.BlockCopy(temp2, 0, ANCPIDdata, B_Family_ADIE_ANC_Info.rightGainOffset, 4);
                }

                //Set the updated data
                results = m_QSMObject.SetData(B_Family_ADIE_ANC_Info.ANCTblID, indices, ANCPIDdata, false);
                if (results.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage = results.LogMessage;
                    // A failed write leaves success false, so the session is closed without
                    // saving.
                    success = false;
                }
            }

            // Passing !success tells the session to close without saving when a step failed. A
            // failed step, save or close returns false.
            success = SaveAndCloseSession(!success, ref errorMessage) && success;

            return success;
        }
    }


    // Desc : Get the ANC left and right gain for a selected ANC device ID
    // syntax : QACTUtility.exe get_anc_gain <InputFilePath> <ANC_device_ID>
    //
    // Example: QACTUtility.exe get_anc_gain wsp.qwsp 0x21000041
    //
    // InputFilePath: Input sampleapp.qwsp file path
    // 
    // ANC_device_ID: ANC device ID with special ANC feature channel ID
    //
    // Output: left_gain right_gain. left_gain, right_gain is 32bit hex number.
    [CMDOptionAttrib("gag", "get_anc_gain", 2, 100, HelpText = "Get ANC left and right gains for a selected ANC device ID")]
    [CMDUsageAttrib(new String[] { "get_anc_gain <InputFilePath> <ANC_device_ID>",
                                      "InputFilePath    : Input file path of  *.qwsp or *.acdb",
                                      "ANC_device_ID    : an ANC device ID",
                                      "Output           : left_gain right_gain",
                                      "Example          : QACTUtility.exe get_anc_gain D:\\ACDB\\workspace.qwsp 0x1E"})]
    class GetANCGainCommand : OfflineBaseCommand
    {
        private string InputFilePath { get; set; }
        private uint ANCDeviceID { get; set; }
        // Filled by ExecuteCommand and printed by PrintcommandOutput.
        private int ANCGainLeft { get; set; }
        private int ANCGainRight { get; set; }

        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Exactly two positional arguments: the file, then the device ID.
            if (args.Length == 2)
            {
                //
                // 1. Off-target filepath
                //
                string tempFilepath = args[0];
                if (!Path.IsPathRooted(tempFilepath))
                {
                    tempFilepath = Path.GetFullPath(tempFilepath);
                }

                if (!File.Exists(tempFilepath))
                {
                    errorMessage = "Invalid input file path: '" + tempFilepath + "'";
                    return false;
                }

                //
                // Capture file extension
                //
                if (!tempFilepath.EndsWith(".acdb") && !tempFilepath.EndsWith(".qwsp"))
                {
                    errorMessage = "Invalid input file format. Only *.acdb, *.qwsp formats are supported.";
                    return false;
                }

                this.InputFilePath = tempFilepath;

                //
                // 2. ANC device ID i.e. ANC device ID + channel ID
                //
                String tempANCDeviceID = args[1];
                try
                {
                    // Same conversion as in SetANCGainCommand; a failure is reported with the
                    // given text.
                    this.ANCDeviceID = ConverterUtils.ConvertIDStrToUInt32(tempANCDeviceID);
                }
                catch (Exception ex)
                {
                    errorMessage = "Invalid ANC Device ID: " + tempANCDeviceID;
                    return false;
                }

                return true;
            }
            else
            {
                errorMessage = "Invalid number of argument: " + args.Length;
                return false;
            }
        }

        public override bool ExecuteCommand(ref String errorMessage)
        {
            errorMessage = "";
            bool success = true;

            success = CreateOfflineSession(this.InputFilePath, ref errorMessage);

            if (!success)
            {
                return success;
            }

            List<CalDataTable> tableList;
            m_QSMObject.GetTableList(out tableList);

            List<IACDBFileInfo> acdbFilesInfo = null;
            m_QSMObject.GetACDBFilesInfo(out acdbFilesInfo);

            Dictionary<TABLE_INDEX, UInt32> indexDictionary = new Dictionary<TABLE_INDEX, UInt32>();
            // Same codec choice as in SetANCGainCommand, so reads and writes use the same PID and
            // offsets.
            if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
            {
                indexDictionary.Add(TABLE_INDEX.DEVICE, this.ANCDeviceID);
                indexDictionary.Add(TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_tasha_PID);
            }
            else if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9330" ||
                acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9320")
            {
                indexDictionary.Add(TABLE_INDEX.DEVICE, this.ANCDeviceID);
                indexDictionary.Add(TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_taiko_PID);
            }
            else
            {
                errorMessage = "This command is not supported for codec: " + acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString();
                return false;
            }

            Indices indices = new Indices(indexDictionary);
            //Get the data for the PID

            byte[] ANCPIDdata = null;

            // The entry is only read; this command changes no bytes.
            QSMResult results = m_QSMObject.GetData(B_Family_ADIE_ANC_Info.ANCTblID, indices, out ANCPIDdata);
            if (results.Code != QSM_RESULT.SUCCESS)
            {
                errorMessage = results.LogMessage;
                success = false;
            }
            else
            {
                success = true;
                // Each gain is read as a signed 4-byte integer, from either the tasha offsets or
                // the plain ones.
                if (acdbFilesInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
                {
                    // Get updated bytes for left gain
                    this.ANCGainLeft = BitConverter.ToInt32(ANCPIDdata, B_Family_ADIE_ANC_Info.leftGainOffset_tasha);

                    // Get updated bytes for right gain
                    this.ANCGainRight = BitConverter.ToInt32(ANCPIDdata, B_Family_ADIE_ANC_Info.rightGainOffset_tasha);
                }
                else
                {
                    // Get updated bytes for left gain
                    this.ANCGainLeft = BitConverter.ToInt32(ANCPIDdata, B_Family_ADIE_ANC_Info.leftGainOffset);

                    // Get updated bytes for right gain
                    this.ANCGainRight = BitConverter.ToInt32(ANCPIDdata, B_Family_ADIE_ANC_Info.rightGainOffset);
                }
            }

            // No data changed, yet the session is closed through the same call. The && success
            // keeps a failed read false even when closing works.
            success = SaveAndCloseSession(!success, ref errorMessage) && success;
            return success;
        }

        // Formats each gain as 8 hex digits of its two's-complement bits, so 5 prints 0x00000005
        // and -2 prints 0xFFFFFFFE.
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            // Uses the values stored by ExecuteCommand; printed only after it succeeded.
            OutputMessage = string.Format("left_gain: 0x{0:X8} right_gain: 0x{1:X8}",
                                          this.ANCGainLeft,
                                          this.ANCGainRight);
            return true;
        }
    }
}

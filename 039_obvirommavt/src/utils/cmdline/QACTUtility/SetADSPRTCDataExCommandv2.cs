/*
 * Implements a command that writes one parameter payload to an ADSP module instance over a device
 * connection. ParseArguments must run first: it takes seven positional arguments and fills the COM
 * port, the five numeric IDs and Payload, which it reads from a binary file. ExecuteCommand then
 * connects through the base class and checks the module ID against a whitelist. Next it packs the
 * IDs into a TABLE_INDEX-keyed dictionary, passes that and Payload to the RTC controller's
 * SetDataRTC, and disconnects. PrintcommandOutput only prints a confirmation line.
 */
using System;
using System.IO;
using System.Collections.Generic;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.utils.cmdline.QACTUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    // Short and long names by which the parser can select this command; the usage example shows
    // the seven arguments ParseArguments expects, with IID fifth.
    [CMDOptionAttrib("srdexv2",
                        "set_ADSP_RTC_data_exv2", 7, 5,
                         HelpText = "Set ADSP RTC data for a MID/PID from a binary file. Payload should be in little endian format.")]
    [CMDUsageAttrib(
                            new string[] {
                                            "set_ADSP_RTC_data_exv2 <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID> <PID data file>",
                                            "PortNumber : COM port number on which phone connected",
                                            "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info ",
                                            "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                            "MID: Module ID for which data is being queried",
                                            "IID: Module instance ID for which data is being queried",
                                            "PID: PID for which data is being queried",
                                            "PID data file: A binary file path from which PID payload to be read",                                            
                                            "Example    : QACTUtility.exe set_ADSP_RTC_data_exv2 COM31  0x07 0x02 0x00010BFE 0x0 0x00010C29 D:\\PID_data.bin"
                                         }
                    )
    ]
    class SetADSPRTCDataExCommandv2 : RTCBaseCommand
    {
        public string COMPort { get; private set; }
        public uint ServiceID { get; private set; }
        public uint COPPorPOPPID { get; private set; }
        public uint MID { get; private set; }
        public uint IID { get; private set; }
        public uint PID { get; private set; }
        public string PIDFileName { get; private set; }
        // Private and set only by ParseArguments; it is sent as-is, so the file must already hold
        // the little-endian byte layout the help text asks for.
        private byte[] Payload { get; set; }

        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            bool bReturn = true;

            // Exactly seven arguments are required; leaving out the IID, for example, gives six
            // and the message "Invalid number of argument: 6".
            if (args.Length == 7)
            {
                COMPort = args[0];

                // Each ID is parsed in its own try, so every field is checked, but errorMessage
                // keeps only the last failure: a bad MID and a bad PID together report "Invalid
                // PID". A field that fails keeps its default of 0.
                try
                {
                    this.ServiceID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    bReturn = false;
                }

                try
                {
                    this.COPPorPOPPID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    bReturn = false;
                }
                try
                {
                    this.MID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    bReturn = false;
                }
                try
                {
                    this.IID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Module instance ID";
                    bReturn = false;
                }
                try
                {
                    this.PID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(args[5]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    bReturn = false;
                }
                try
                {                    
                    // A missing file is reported without throwing; the catch below handles files
                    // that exist but cannot be opened or read.
                    if (System.IO.File.Exists(args[6]))
                    {
                        this.PIDFileName = args[6];
                        System.IO.BinaryReader brPIDData = new System.IO.BinaryReader(System.IO.File.Open(PIDFileName, FileMode.Open));
                        // Reads the whole file. An empty file yields a zero-length payload, and
                        // because the length is cast to int, the file size must fit in the int
                        // range.
                        Payload = brPIDData.ReadBytes((int)brPIDData.BaseStream.Length);
                    }
                    else
                    {
                        errorMessage = "Could not find the file: " + args[6];
                        bReturn = false;
                    }
                }
                catch (Exception e)
                {
                    // PIDFileName is assigned before the open, so the message names the file that
                    // failed.
                    errorMessage = "Failed to read PID data from file: " + PIDFileName;
                    errorMessage += "\r\n" + e.Message;
                    bReturn = false;
                }
            }
            else
            {
                errorMessage = "Invalid number of argument: " + args.Length;
                bReturn = false;
            }
            return bReturn;
        }

        public override bool ExecuteCommand(ref string errorMessage)
        {
            // Cleared first so only this run's failure text reaches Main.
            errorMessage = "";
            bool bReturn = true;

            // A failed connection returns at once, with the reason left in errorMessage by
            // ConnectToPhone.
            bReturn = ConnectToPhone(this.COMPort, ref errorMessage);
            if (bReturn == false)
            {
                return bReturn;
            }            

            // The MID must pass IsModuleWhiteListed before any data is sent; on rejection false is
            // returned with its reason in errorMessage.
            if (IsModuleWhiteListed(this.MID, ref errorMessage) == false)
            {
                return false;
            }            


            // The five IDs are keyed by TABLE_INDEX: the service and COPP/POPP IDs as
            // AV_SERVICE_ID and AV_HANDLE_ID, then MODULE, INSTANCE and PARAM. With the usage
            // example these are 0x07, 0x02, 0x00010BFE, 0x0 and 0x00010C29.
            Dictionary<TABLE_INDEX, uint> servicePIDs = new Dictionary<TABLE_INDEX, uint>();
            servicePIDs.Add(TABLE_INDEX.AV_SERVICE_ID, this.ServiceID);
            servicePIDs.Add(TABLE_INDEX.AV_HANDLE_ID, this.COPPorPOPPID);
            servicePIDs.Add(TABLE_INDEX.MODULE, this.MID);
            servicePIDs.Add(TABLE_INDEX.INSTANCE, this.IID);
            servicePIDs.Add(TABLE_INDEX.PARAM, this.PID);

            
            // Sends Payload with the ID dictionary; only RESULT.SUCCESS counts as success, and any
            // other result copies the controller's message out.
            QACTRESULT rtcResult = this.m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV, servicePIDs, this.Payload);

            if (rtcResult.Result == RESULT.SUCCESS)
            {
                bReturn = true;
            }
            else
            {
                bReturn = false;
                errorMessage = rtcResult.Message;
            }
            // Reached after both a successful and a failed set, so the connection is released
            // after every attempted set.
            DisconnectFromPhone();
            return bReturn;
        }

        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            // Returns false with nothing printed when no device is attached; Main ignores this
            // return value.
            if (m_ConnectedDevice == null)
            {
                return false;
            }
            // Writes straight to the console and leaves OutputMessage untouched, so Main then
            // prints an empty line.
            System.Console.WriteLine("Data set to ADSP.");
            return true;
        }

    }
}

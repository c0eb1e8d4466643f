/*
 * Reads one parameter's data from a live ADSP session over a COM-port connection and prints it as
 * hex. ParseArguments stores the port and four numeric IDs. ExecuteCommand connects, checks the
 * module with IsModuleWhiteListed, builds a four-key index from the IDs and asks m_RTCController
 * for the data, keeping it in Payload before it disconnects. PrintcommandOutput then prints
 * Payload. The usage text says the service and COPP/POPP IDs come from the output of the
 * get_active_ADSP_RTC_info command.
 */
using System;

using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    [CMDOptionAttrib("grd", "get_ADSP_RTC_data", 5, 5,
        HelpText = "Get ADSP RTC data for a MID/PID")]
    [CMDUsageAttrib(new string[] {
        "get_ADSP_RTC_data <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID>",
        "PortNumber : COM port number on which phone connected",
        "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info ",
        "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
        "MID: Module ID for which data is being queried",
        "PID: PID for which data is being queried",
        "Example    : QACTUtility.exe get_ADSP_RTC_data COM31 0x00000007 0x00000002 0x00010C2A 0x00010C49"
    })]
    class GetADSPRTCDataCommand : RTCBaseCommand
    {
        // Kept as typed, for example COM31, and passed to ConnectToPhone unchanged; it is not
        // checked here.
        public String COMPort
        {
            get;
            private set;
        }

        public uint ServiceID
        {
            get;
            private set;
        }

        // Sent to the controller under the AV_HANDLE_ID index key.
        public uint COPPorPOPPID
        {
            get;
            private set;
        }

        public uint MID
        {
            get;
            private set;
        }

        public uint PID
        {
            get;
            private set;
        }

        // Set only by ExecuteCommand: the returned bytes on success, null on a failed query. It
        // stays null if the command returns before the query.
        public byte[] Payload
        {
            get;
            private set;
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
            // All four conversions run even after one fails, so errorMessage ends up holding the
            // message of the last invalid ID. For example, a bad ServiceID and a bad PID report
            // only "Invalid PID".
            bool retVal = true;
            if (args.Length == 5)
            {
                COMPort = args[0];
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    retVal = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    retVal = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    retVal = false;
                }
                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    retVal = false;
                }
                // False here means at least one ID could not be converted; a property whose
                // conversion failed keeps its previous value.
                return retVal;
            }

            errorMessage = "Invalid number of argument: " + args.Length;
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
            // Nothing is queried without a connection; on failure ConnectToPhone's message is
            // returned as it is.
            retVal = ConnectToPhone(COMPort, ref errorMessage);

            if (!retVal)
            {
                return retVal;
            }

            // MID is checked before the index dictionary is built, so a module that is not listed
            // returns false with the message left by IsModuleWhiteListed.
            if (!IsModuleWhiteListed(MID, ref errorMessage))
            {
                return false;
            }

            // Each of the four IDs goes under its own key. Add throws on a repeated key, but every
            // key here is distinct.
            Dictionary<TABLE_INDEX, uint> tableIndDic = new Dictionary<TABLE_INDEX, uint>();
            tableIndDic.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            tableIndDic.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            tableIndDic.Add(TABLE_INDEX.MODULE, MID);
            tableIndDic.Add(TABLE_INDEX.PARAM, PID);
            byte[] payload = null;
            // payload starts as null and is filled through the ref parameter; only a SUCCESS
            // result is kept as data.
            QACTRESULT qactResult = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV, tableIndDic, ref payload);
            if (qactResult.Result == RESULT.SUCCESS )
            {
                Payload = payload;
                retVal = true;
            }
            else
            {
                Payload = null;
                retVal = false;
                errorMessage = qactResult.Message;
            }
            // Runs after both a successful and a failed query, once the result has been stored.
            DisconnectFromPhone();
            return retVal;
        }

        /// <summary>
        /// This function prints the output message of this command
        /// </summary>
        /// <param name="OutputMessage">The output message of this command is stored in this string object</param>
        /// <returns></returns>
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            // No device is recorded as connected, so nothing is printed.
            if ( m_ConnectedDevice == null )
            {
                return false;
            }

            if (Payload == null)
            {
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {
                // On success the whole payload is printed as one hex string.
                Console.WriteLine(ConverterUtils.ConvertBytesToHexString( Payload ));
            }
            return true;
        }
    }
}

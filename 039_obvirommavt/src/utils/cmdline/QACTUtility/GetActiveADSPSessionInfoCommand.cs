using System;

using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT;
using obviro.mm.avt.QACT.Controller;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    /// <summary>
    /// Command "get_active_ADSP_RTC_info" (short form "gari"). It connects to the phone on the
    /// given COM port and fetches the real-time session description.
    /// </summary>
    [CMDUsageAttrib(new string[] {
        "get_active_ADSP_RTC_info <portNumber>",
        "PortNumber : COM port number on which phone connected",
        "Example    : QACTUtility.exe get_active_ADSP_RTC_info COM31"
    })]
    [CMDOptionAttrib("gari", "get_active_ADSP_RTC_info", 1, 5,
        HelpText = "Get active ADSP sessions information " )]
    class GetActiveADSPSessionInfoCommand : RTCBaseCommand
    {
        public String COMPort
        {
            get;
            private set;
        }

        public String RTCSessionData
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
            if (args.Length == 1)
            {
                // The port string is passed on unchecked. An invalid port only fails later, in
                // ConnectToPhone.
                COMPort = args[0];
                return true;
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
            retVal = ConnectToPhone(COMPort, ref errorMessage);
            if (!retVal)
            {
                return retVal;
            }

            string rtcSessionData;
            // On failure errorMessage stays empty, and RTCSessionData is set to null so that the
            // output reports no sessions.
            QACTRESULT qactresult = m_RTCController.GetRTCSessionData(out rtcSessionData, false);
            if ( qactresult.Result == RESULT.SUCCESS )
            {
                RTCSessionData = rtcSessionData;
                retVal = true;
            }
            else
            {
                RTCSessionData = null;
                retVal = false;
            }
            // The phone is disconnected on both the success and failure paths, but not when the
            // connection fails.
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
            // A null device means the connection never succeeded, so nothing is printed and false
            // is returned.
            if ( m_ConnectedDevice == null )
            {
                return false;
            }

            if (RTCSessionData == null)
            {
                Console.WriteLine("No active sessions found in ADSP");
            }
            else
            {
                Console.WriteLine("Active ADSP session info for the phone connected to COM port: {0}", COMPort);
                Console.WriteLine(RTCSessionData);
            }
            return true;
        }
    }
}

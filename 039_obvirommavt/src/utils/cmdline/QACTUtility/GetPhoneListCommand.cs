using System;
using System.Text;

using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.utils.cmdline;
using obviro.mm.avt.utils.cmdline.QACTUtility;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    /// <summary>
    /// Command "get_phone_list" (short form "gpl"). It takes no arguments and lists the phones
    /// currently connected.
    /// </summary>
    [CMDUsageAttrib(new string[] {
        "get_phone_list",
        "Example          : QACTUtility.exe get_phone_list"
    })]
    [CMDOptionAttrib("gpl", "get_phone_list", 0, 5,
        HelpText = "Get phone list")]
    class GetPhoneListCommand : RTCBaseCommand
    {
        /// <summary>
        /// This function parses the input arguments provided with the command, 
        /// validates them and initialises the object
        /// </summary>
        /// <param name="args">The arguments list of the command to be executed</param>
        /// <param name="errorMessage">The error is returned in this string</param>
        /// <returns></returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            if (args.Length == 0)
            {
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
            retVal = GetConnectedPhones(ref errorMessage);
            // The disconnect runs even when the list query failed, and no single phone was
            // connected by this command.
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
            // A null list means the query did not produce one, so false is returned. An empty list
            // prints a count of 0 and no braces.
            if ( m_lstConnectedDevices != null )
            {
                Console.WriteLine("ConnectedPhoneCount: {0}", m_lstConnectedDevices.Count);
                if (m_lstConnectedDevices.Count > 0)
                {
                    StringBuilder tmpStr = new StringBuilder();
                    tmpStr.Append("{");
                    int i = 0;
                    foreach (IConnectedDeviceInfo connectedDeviceInfo in m_lstConnectedDevices)
                    {
                        // The separator goes before every name except the first, giving output
                        // such as {A,B,C} with no trailing comma.
                        if (i++ > 0)
                        {
                            tmpStr.Append(",");
                        }
                        tmpStr.Append(connectedDeviceInfo.DeviceName);
                    }
                    tmpStr.Append("}");
                    Console.WriteLine(tmpStr.ToString());
                }
                return true;
            }
            return false;
        }
    }
}

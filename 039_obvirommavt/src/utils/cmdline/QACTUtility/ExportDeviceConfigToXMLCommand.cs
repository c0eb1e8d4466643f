using System;
using System.IO;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    using com.obviro.mm.avt.qact.QACTSessionManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using obviro.mm.avt.QACT.Controller;

    /// <summary>
    /// Command "export_dev_config_to_xml". It writes device-configuration data to XML through the
    /// controller interface, not the session manager. It uses the same short form "etx" as
    /// export_to_xml.
    /// </summary>
    [CMDUsageAttrib(new string[] {
        "export_dev_config_to_xml <InputFilePath> <OutputFilePath>",
        "InputFilePath    : Input file path of  *.qwsp or *.acdb",
        "OutputFilePath   : A *.xml output file path",
        "Example          : QACTUtility.exe export_dev_config_to_xml D:\\ACDB\\workspace.qwsp D:\\ACDB\\export_file.xml"
    })]
    [CMDOptionAttrib("etx", "export_dev_config_to_xml", 2, 100,
        HelpText = "Export Device configuration data to an XML file")]
    class ExportDeviceConfigToXMLCommand : OfflineControllerBaseCommand
    {
        private string InputFilePath
        {
            get;
            set;
        }

        private string OutputFilePath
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
            // Exactly two positional arguments are expected. The input must exist and end in .acdb
            // or .qwsp, and the output path is only made absolute.
            if (args.Length == 2)
            {
                string filePath = args[0];

                if ( !Path.IsPathRooted(filePath) )
                {
                    filePath = Path.GetFullPath(filePath);
                }
                if ( !File.Exists(filePath) )
                {
                    errorMessage = "Invalid input file path: '" + filePath + "'";
                    return false;
                }

                if ( !filePath.EndsWith(".acdb") && !filePath.EndsWith(".qwsp") )
                {
                    errorMessage = "Invalid input file format. Only *.acdb, *.qwsp formats are supported.";
                    return false;
                }

                InputFilePath = filePath;
                OutputFilePath = args[1];

                if ( !Path.IsPathRooted(OutputFilePath) )
                {
                    OutputFilePath = Path.GetFullPath(OutputFilePath);
                }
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
            retVal = CreateOfflineSession(InputFilePath, ref errorMessage);
            if (!retVal)
            {
                return retVal;
            }
            Console.WriteLine("Please wait while exporting to XML file ...");
            // This uses the controller set up by CreateOfflineSession. Its result type and success
            // check differ from the session-manager commands.
            QACTRESULT qactRes = m_controller.ExportCalibrationData(EXPORTCALIBRATIONDATA.DEVICE_DATA, OutputFilePath);
            
            if ( qactRes.Result == RESULT.SUCCESS )
            {
                errorMessage = "Exported to xml file : " + OutputFilePath;
                retVal = true;
            }
            else
            {
                errorMessage = qactRes.Message;
                retVal = false;
            }

            // The session closes without saving; a failed export or close returns false.
            retVal = SaveAndCloseSession(true, ref errorMessage) && retVal;
            return retVal;
        }

        /// <summary>
        /// This function prints the output message of this command
        /// </summary>
        /// <param name="OutputMessage">The output message of this command is stored in this string object</param>
        /// <returns></returns>
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            return true;
        }
    }
}

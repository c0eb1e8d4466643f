using System;
using System.IO;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    /// <summary>
    /// Command "export_to_xml" (short form "etx"). It exports the calibration data of a workspace
    /// or database file to XML.
    /// </summary>
    [CMDUsageAttrib(new string[] {
        "export_to_xml <InputFilePath> <OutputFilePath>",
        "InputFilePath    : Input file path of  *.qwsp or *.acdb",
        "OutputFilePath   : A *.xml output file path",
        "Example          : QACTUtility.exe export_to_xml D:\\ACDB\\workspace.qwsp D:\\ACDB\\export_file.xml"
    })]
    [CMDOptionAttrib("etx", "export_to_xml", 2, 100,
        HelpText = "Export ACDB calibration data to an XML file")]
    class ExportToXMLCommand : OfflineBaseCommand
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
            // Exactly two positional arguments are expected: the input file and the output file.
            // The output path is made absolute but is not checked for existence, so it may be a
            // new file.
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

                // The extension check is case-sensitive.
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
            // The export runs inside an offline session opened on the input file, so that session
            // must be created first.
            QSMResult resetStatus = m_QSMObject.ExportTuningDataToXML(OutputFilePath);
            if ( resetStatus.Code == QSM_RESULT.SUCCESS )
            {
                errorMessage = "Exported to xml file : " + OutputFilePath;
                retVal = true;
            }
            else
            {
                errorMessage = resetStatus.LogMessage;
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

using System;
using System.IO;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    /// <summary>
    /// Command "import_from_xml" (short form "ifx"). XML data is imported into an existing .acdb or
    /// .qwsp file, which is opened as the offline session.
    /// </summary>
    [CMDUsageAttrib(new string[] {
        "export_to_xml <InputFilePath> <OutputFilePath>",
        "InputFilePath    : A *.xml input file path",
        "OutputFilePath   : Output file path of  *.qwsp or *.acdb into which XML calibration data to be imported",
        "Example          : QACTUtility.exe import_from_xml D:\\ACDB\\export_file.xml D:\\ACDB\\workspace.qwsp"
    })]
    [CMDOptionAttrib("ifx", "import_from_xml", 2, 100,
        HelpText = "Import ACDB calibration data from an XML file" )]
    class ImportFromXMLCommand : OfflineBaseCommand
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

                if ( !filePath.EndsWith(".xml") )
                {
                    errorMessage = "Invalid input file format. Only *.xml format are supported.";
                    return false;
                }

                string outputFilePath = args[1];
                if ( !Path.IsPathRooted(outputFilePath) )
                {
                    outputFilePath = Path.GetFullPath(outputFilePath);
                }
                // Unlike the export commands, the target file must already exist, because the
                // import writes into a session opened on it.
                if ( !File.Exists(outputFilePath) )
                {
                    errorMessage = "Invalid output file path: '" + outputFilePath + "'";
                    return false;
                }

                if ( !outputFilePath.EndsWith(".acdb") && !outputFilePath.EndsWith(".qwsp") )
                {
                    errorMessage = "Invalid output file format. Only *.acdb, *.qwsp formats are supported.";
                    return false;
                }
                InputFilePath = filePath;
                OutputFilePath = outputFilePath;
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
            // The session is opened on the output file, since that is the file being modified.
            retVal = CreateOfflineSession(OutputFilePath, ref errorMessage);
            if (!retVal)
            {
                return retVal;
            }
            Console.WriteLine("Please wait while importing XML file ...");
            QSMResult resetStatus = m_QSMObject.ImportTuningDataFromXML(InputFilePath);
            if ( resetStatus.Code == QSM_RESULT.SUCCESS )
            {
                errorMessage = "Imported to xml file : " + OutputFilePath;
                retVal = true;
            }
            else
            {
                errorMessage = resetStatus.LogMessage;
                retVal = false;
            }

            // A failed import closes without saving and is reported as failure, as is a failed
            // save or close.
            retVal = SaveAndCloseSession(!retVal, ref errorMessage) && retVal;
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

/*
 * Opens a workspace file given on the command line. ParseArguments requires exactly one argument,
 * resolves it to a full path, and checks that the file exists and ends in .qwsp. On success it
 * creates the main window, which ExecuteCommand then loads the file into and shows. App also
 * builds this command directly when a lone argument fails normal parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Linq;
using System.Windows;

namespace Launcher
{
    [CMDOptionAttrib("o", "open", 1, 100, HelpText = "Open the workspace file")]
    [CMDUsageAttrib("open <InputFilePath>",
                    "InputFilePath    : workspace file path (*.qwsp) to be opened",
                    "Example          : QACTLauncher.exe open D:\\workspace.qwsp")]
    class LoadWorkSpaceCommand : BaseCommand
    {
        /// <summary>
        /// Created only by a successful ParseArguments. While it is null, ExecuteCommand fails with
        /// -8.
        /// </summary>
        MainFormWPF form = null;

        public string InputFilePath
        {
            get;
            set;
        }

        public override string successMg
        {
            get { return "File opened: " + InputFilePath; }
        }

        public override bool ParseArguments(string[] args, out KeyValuePair<short,string>? errorCode)
        {
            errorCode = null;

            // check number of arguments
            if (args.Length == 1)
            {
                string inputFilePath = args[0];
                // create full input path
                if (!Path.IsPathRooted(inputFilePath))
                {
                    // Relative paths resolve against the current directory. For example, ws\a.qwsp
                    // run from D:\work gives D:\work\ws\a.qwsp.
                    inputFilePath = Path.GetFullPath(inputFilePath);
                }

                // check file existence
                if (!File.Exists(inputFilePath))
                {
                    errorCode = new KeyValuePair<short, string>(-6, "Invalid input file path: " + inputFilePath);
                    return false;
                }

                // check valid file format
                if (!inputFilePath.EndsWith(".qwsp"))
                {
                    errorCode = new KeyValuePair<short, string>(-7, "Invalid input file format. Only *.qwsp formats are supported.");
                    return false;
                }

                InputFilePath = inputFilePath;

                // create commandline based viewer
                form = new MainFormWPF();
            }
            else
            {
                // Any count other than one, including zero, fails with -3.
                errorCode = new KeyValuePair<short, string>(-3, "Unable to launch QACT from command Line!!");
                return false;
            }

            return true;
        }

        public override bool ExecuteCommand(out KeyValuePair<short,string>? errorCode)
        {
            errorCode = null;
            bool result = true;
           
            if (form != null)
            {
                form.OpenAFile(InputFilePath);
                form.Show();
            }
            else
            {
                errorCode = new KeyValuePair<short,string>(-8, "Unable to launch QACT from command Line!!");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Leaves the message unchanged, so SuccessConsoleSetting prints an empty line after the
        /// Success line.
        /// </summary>
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            bool rc = true;

            return rc;
        }
    }
}

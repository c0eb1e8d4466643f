/*
 * Prints usage text on request. With no argument it lists every registered command; with one name
 * it shows that command's usage. Two or more arguments fail parsing with -99. Execution reports
 * false when printing does not succeed, so App exits with -1.
 */
using System;
using System.Collections.Generic;

namespace Launcher
{
    [CMDOptionAttrib("h", "help", 1, 100, HelpText = "Display help for a command")]
    [CMDUsageAttrib("help [CommandName]", "CommandName    : Name of the command for which help need to be displayed", "Example        :  QACTLauncher.exe help open")]
    class HelpCommand : BaseCommand
    {
        /// <summary>
        /// A null value means every command is listed.
        /// </summary>
        private string CommandName { get; set; }

        public override string successMg
        {
            get { return String.Empty; }
        }

        public override bool ParseArguments(string[] args, out KeyValuePair<short,string>? errorCode)
        {
            errorCode = null;
            // check number of arguments

            if (args.Length == 0)
            {
                // pass empty argument
                CommandName = null;
            }
            else if (args.Length == 1)
            {
                CommandName = args[0];
            }
            else
            {
                errorCode = new KeyValuePair<short,string>(_baseInvalidParams, "Invalid number of argument: " + args.Length);
                return false;
            }

            return true;
        }

        public override bool ExecuteCommand(out KeyValuePair<short,string>? errorCode)
        {
            errorCode = null;
            bool valid = false;

            if (CommandName == null)
            {
                // print all command syntax and usage
                if (CommandLineArgumentManager.PrintAllCmdUsage() ==
                    CLP_RESULT_CODE.SUCCESS)
                {
                    valid = true;
                }
            }
            else
            {
                // print specific command syntax and usage
                if (CommandLineArgumentManager.PrintACommandUsage(CommandName) ==
                    CLP_RESULT_CODE.SUCCESS)
                {
                    valid = true;
                }
            }

            return valid;
        }
    }
}

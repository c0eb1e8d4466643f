/*
 * Entry point of a command-line tool that registers a fixed set of command types with
 * CommandLineArgumentManager, parses the arguments into command objects and runs each in turn.
 * With no arguments it prints the banner and every command's usage, then exits with USAGE_ERROR.
 * Otherwise it starts file logging. On a parse failure it prints the error and the usage text and
 * logs the failure. On success it logs the command line, calls ExecuteCommand on each command and,
 * for non-help commands, PrintcommandOutput. The returned int is a CLP_RESULT_CODE value and
 * serves as the process exit code.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Controller;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    class Program
    {
        /// <summary>
        /// start Copyright text
        /// </summary>
        static string CopyrightText = "Copyright (c) 2012-2017 Example Audio Tools, Inc.  All Rights Reserved.\r\n" +
                                      "Example Audio Tools Proprietary and Confidential.";

        

        /// <summary>
        /// start Details text
        /// </summary>
        static string BannerText = "This utility allows the user to exercise some of QACT functionality through command line.\r\n" +
                                   "The basic syntax for commands is as follows: QACTUtility.exe <command> <command parameters> ";

       
                
        
        static int Main(string[] args)
        {
            // SetWindowSize can throw where the console cannot be resized, such as when output is
            // redirected or the size exceeds the screen; the failure is swallowed so the command
            // still runs.
            try
            {
                Console.SetWindowSize(160, 50);
                Console.Title = "QACTUtility";
            }
            catch (Exception)
            {

            }

            //register all command and its callback function with command line parser
            CommandLineArgumentManager.RegisterCommand(typeof(GetDataCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(SetDataCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(SetANCGainDeltaCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(SetANCGainCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetANCGainCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(ExportToXMLCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(ImportFromXMLCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetPhoneListCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetActiveADSPSessionInfoCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetADSPRTCDataCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(SetADSPRTCDataCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetADSPRTCDataExCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(SetADSPRTCDataExCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(HelpCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(GetADSPRTCDataCommandv2));
            CommandLineArgumentManager.RegisterCommand(typeof(SetADSPRTCDataCommandv2));
            CommandLineArgumentManager.RegisterCommand(typeof(GetADSPRTCDataExCommandv2));
            CommandLineArgumentManager.RegisterCommand(typeof(SetADSPRTCDataExCommandv2));
            CommandLineArgumentManager.RegisterCommand(typeof(ExportDeviceConfigToXMLCommand));

            // Starts as UNKNONW_EXCEPTION; every path through the try overwrites it, and the catch
            // sets it again explicitly.
            CLP_RESULT_CODE result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            try
            {
                // With no arguments nothing is parsed and the logger is never initialized; the
                // tool only shows help and exits with -4.
                if (args.Length == 0)
                {
                    CommandLineArgumentManager.PrintBanner("QACT Commandline Utility", CopyrightText, BannerText);
                    CommandLineArgumentManager.PrintAllCmdUsage();
                    result = CLP_RESULT_CODE.USAGE_ERROR;
                    return (int)result;
                }

                // The version comes from the assembly that defines BaseController, not from this
                // executable, and ends up in the log file name.
                Version assemblyVersion = Assembly.GetAssembly(typeof(BaseController)).GetName().Version;

                //start initialize logger
                InitializeLogger(assemblyVersion);

                string ErrorMessage = "";

                List<BaseCommand> commandList;
                // Parsing may yield several commands; on failure result holds the specific error
                // code, which decides below which usage text is shown.
                result = CommandLineArgumentManager.ParseCommandLineArguments(args, out commandList, out ErrorMessage);
                if (result == CLP_RESULT_CODE.SUCCESS)
                {
                    //log command.
                    string cmd = "QACTUtility.exe ";
                    // Always true here because the empty case returned earlier; the arguments are
                    // rejoined with single spaces, so any original quoting is not reproduced in
                    // the log.
                    if (args.Length > 0)
                    {
                        cmd += String.Join(" ", args);
                    }
                    Logger.Instance.Log(LogMsgTypes.Information, "QLAN", "Received command: " + cmd);

                    //Execute command
                    foreach (BaseCommand command in commandList)
                    {
                        // ErrorMessage is passed by ref so a failing command can leave its reason
                        // there for printing; result reflects only the last command run, so a
                        // failure followed by a success ends as SUCCESS.
                        bool bStatus = command.ExecuteCommand(ref ErrorMessage);
                        if (bStatus == true)
                        {
                            result = CLP_RESULT_CODE.SUCCESS;

                            // HelpCommand is kept out of the success banner and the output step;
                            // only other commands reach them.
                            if (command.GetType() != typeof(HelpCommand))
                            {
                                // The colour is saved and restored so later console text keeps the
                                // user's colour; status lines go to stderr, leaving stdout for
                                // command output.
                                ConsoleColor oldColor = Console.ForegroundColor;
                                Console.ForegroundColor = ConsoleColor.Green;
                                Console.Error.WriteLine("SUCESS: Command executed successfully!!");
                                Console.ForegroundColor = oldColor;

                                string commandOutput = "";
                                command.PrintcommandOutput(ref commandOutput);
                                // An empty commandOutput still prints a blank line here.
                                Console.WriteLine(commandOutput);
                            }
                        }
                        else
                        {
                            ConsoleColor oldColor = Console.ForegroundColor;
                            Console.ForegroundColor = ConsoleColor.Red;
                            Console.Error.WriteLine("FAILURE: Failed to execute command");
                            Console.ForegroundColor = oldColor;
                            Console.Error.WriteLine(ErrorMessage);
                            result = CLP_RESULT_CODE.COMMAND_FAILURE;
                        }
                    }
                }
                else
                {
                    ConsoleColor oldColor = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.Error.WriteLine(ErrorMessage);
                    Console.ForegroundColor = oldColor;

                    // An unknown command gets the full usage list; any other parse error shows
                    // usage for args[0] alone, which exists because the empty case returned
                    // earlier.
                    if (result == CLP_RESULT_CODE.UNKNOWN_COMMAND)
                    {
                        Console.WriteLine();
                        CommandLineArgumentManager.PrintAllCmdUsage();

                    }
                    else
                    {
                        Console.WriteLine();
                        CommandLineArgumentManager.PrintACommandUsage(args[0]);
                    }

                    //log command with error description
                    string cmd = "QACTUtility.exe ";
                    if (args.Length > 0)
                    {
                        cmd += String.Join(" ", args);
                    }
                    // Parse failures are logged as errors with the code name and the rebuilt
                    // command line, with the parser's message passed as detail.
                    Logger.Instance.LogEx(LogMsgTypes.Error, "QLAN", "Failed to process commandline arguments. Error: " + result.ToString() + "\r\n" +
                                     cmd, ErrorMessage);

                }
            }
            catch (Exception e)
            {
                // Any exception, including one from logger setup or from a command, maps to exit
                // code -5, and its message and stack trace go to stdout.
                result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
                Console.WriteLine("Failed to excute the command for following reason:\r\n" + e.Message + "\r\n" + e.StackTrace);
            }
            return (int)result;
        }

        /// <summary>
        /// Sets up the shared Logger singleton; it runs before the Logger.Instance.Log calls in
        /// Main.
        /// </summary>
        private static void InitializeLogger(Version assemblyVer)
        {
            string FileNamePrefix = String.Format("QACT_v{0}.{1}.{2}.{3}", assemblyVer.Major, assemblyVer.Minor, assemblyVer.Build,
                                                                          assemblyVer.MinorRevision);

            LogLevels maxlogLevel = LogLevels.Verbose;

            string sFilePath = "QACTLogs";

            // Instance is cast to the concrete Logger to reach InitializeLogger; if it held
            // another type the cast would throw and Main's catch would report it.
            Logger mloggerInstance = (Logger)Logger.Instance;
            // SourceLevels.All passes every trace level, and Verbose is given as the maximum log
            // level.
            mloggerInstance.InitializeLogger(sFilePath, FileNamePrefix, maxlogLevel, SourceLevels.All);
        }
    }
}

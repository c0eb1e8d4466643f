/*
 * Starts the application in one of two modes, chosen by whether any command-line arguments were
 * given. After attaching to the parent console and printing the banner, running with no arguments
 * shows the splash screen and the main window. With arguments, they are parsed into commands and
 * executed, and if parsing fails a lone argument is retried as a workspace path. On the
 * command-line path every failure ends the process through ReleaseResoure. That method exits with
 * the code stored in shutDownCode, so each branch must set the field before calling it.
 */
using System;
using System.Threading;

using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Launcher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private readonly string CopyrightText = "Copyright (c) 2012-2019 Talvavan Technologies, Inc.  All Rights Reserved.\r\nTalvavan Technologies Proprietary and Confidential.";
        private readonly string BannerText = "Usage: QACTLauncher.exe <command> <command parameters>\nFor more help use: QACTLauncher.exe help";

        private MainFormWPF form = null;
        public static bool IsConsoleAttached = false;

        /// <summary>
        /// Exit code handed to Environment.Exit. It stays 0 unless a failure branch assigns it.
        /// </summary>
        int shutDownCode = 0;

        /// <summary>
        /// With -1 (the parent process) this returns false when the parent has no console; the
        /// result is kept in IsConsoleAttached.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool AttachConsole(Int32 processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int FreeConsole();

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AttachToParentConsole();

            CommandLineArgumentManager.PrintBanner("QACT", this.CopyrightText, this.BannerText);

            if (e.Args.Length > 0)
            {
                InitiateCmdLineProcess(e.Args);
            }
            else
            {
                // A failure here is swallowed, so the main window still opens. That includes the
                // exception ShowSplashScreen throws on a non-zero splash result.
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

                    SplashScreen splashScreenObj = SplashScreen.GetSplashScreenInstance();
                    splashScreenObj.ShowSplashScreen();
                }
                catch (Exception)
                {
                }

                form = new MainFormWPF();
                this.MainWindow = form;
                form.Show();
            }

        }

        private void InitiateCmdLineProcess(string[] Args)
        {
            CLP_RESULT_CODE result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            try
            {
                // Parsing looks names up in the static registry, so registration must come first.
                CommandLineArgumentManager.RegisterCommand(typeof(LoadWorkSpaceCommand));
                CommandLineArgumentManager.RegisterCommand(typeof(HelpCommand));

                KeyValuePair<short, string>? errorCode;
                List<BaseCommand> commandList;

                result = CommandLineArgumentManager.ParseCommandLineArguments(Args, out commandList, out errorCode);

                if (result == CLP_RESULT_CODE.SUCCESS)
                {
                    foreach (BaseCommand cmd in commandList)
                    {
                        // ExecuteCommand returns true on success. The first failing command ends
                        // the process, so later commands in the list never run.
                        bool inValid = cmd.ExecuteCommand(out errorCode);
                        if (inValid)
                        {
                            result = CLP_RESULT_CODE.SUCCESS;
                            // Help prints its own text, so it gets no Success line.
                            if (!(cmd.GetType() == typeof(HelpCommand)))
                            {
                                SuccessConsoleSetting(cmd);
                            }
                        }
                        else
                        {
                            ConsoleColor originalColor = Console.ForegroundColor;
                            Console.ForegroundColor = ConsoleColor.Red;
                            Console.ForegroundColor = originalColor;

                            if (errorCode.HasValue)
                            {
                                Console.Error.WriteLine("[Error Code :" + errorCode.Value.Key + "]-" + errorCode.Value.Value);
                                // The command's own code becomes the exit code, for example -6
                                // from LoadWorkSpaceCommand for a missing file.
                                shutDownCode = errorCode.Value.Key;
                            }
                            else
                            {
                                // A failure without an error code exits with -1. An example is
                                // help for an unknown name.
                                result = CLP_RESULT_CODE.COMMAND_FAILURE;
                                shutDownCode = -1;
                            }

                            ReleaseResoure();
                        }
                    }

                    // Help alone opens no window, so nothing would end the application.
                    if (this.Windows.Count == 0)
                    {
                        ReleaseResoure();
                    }
                }
                else
                {
                    // Reached when parsing fails. For example, a sole argument D:\a.qwsp is popped
                    // as the command name, matches no entry and gives UNKNOWN_COMMAND; here it is
                    // retried as an open command on Args[0].
                    BaseCommand cmd = new LoadWorkSpaceCommand
                    {
                        InputFilePath = Args[0]
                    };

                    // With more than one argument, ParseArguments is skipped and errorCode keeps
                    // the error from ParseCommandLineArguments, such as -2 for an unknown name.
                    if (Args.Length == 1 && cmd.ParseArguments(Args, out errorCode))
                    {
                        bool inValid = cmd.ExecuteCommand(out errorCode);
                        if (!inValid)
                        {
                            ConsoleColor originalColor = Console.ForegroundColor;
                            Console.ForegroundColor = ConsoleColor.Red;
                            Console.ForegroundColor = originalColor;

                            if (errorCode.HasValue)
                            {
                                Console.Error.WriteLine("[Error Code :" + errorCode.Value.Key + "]-" + errorCode.Value.Value);
                                shutDownCode = errorCode.Value.Key;
                            }
                            else
                            {
                                result = CLP_RESULT_CODE.COMMAND_FAILURE;
                                shutDownCode = -1;
                            }

                            ReleaseResoure();
                        }
                        else
                        {
                            // On success the process keeps running, held open by the window that
                            // ExecuteCommand showed.
                            SuccessConsoleSetting(cmd);
                        }
                    }
                    else
                    {
                        ConsoleColor originalColor = Console.ForegroundColor;
                        Console.ForegroundColor = ConsoleColor.Red;
                        if (errorCode.HasValue)
                        {
                            Console.Error.WriteLine("[Error Code :" + errorCode.Value.Key + "]-" + errorCode.Value.Value);
                            shutDownCode = errorCode.Value.Key;
                        }
                        else
                        {
                            // Without an error code, the parse result cast to int becomes the exit
                            // code.
                            shutDownCode = (int)result;
                        }

                        Console.ForegroundColor = originalColor;


                        // An unknown name lists every registered command; any other parse failure
                        // shows the usage for Args[0].
                        if (result == CLP_RESULT_CODE.UNKNOWN_COMMAND)
                        {
                            Console.WriteLine();
                            CommandLineArgumentManager.PrintAllCmdUsage();
                        }
                        else
                        {
                            Console.WriteLine();
                            CommandLineArgumentManager.PrintACommandUsage(Args[0]);
                        }

                        ReleaseResoure();
                        cmd.ExecuteCommand(out errorCode);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the process with the UNKNONW_EXCEPTION value as its exit
                // code.
                result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
                Console.WriteLine("Failed to excute the command for following reason:" + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                shutDownCode = (int)result;
                ReleaseResoure();
            }

        }

        /// <summary>
        /// Writes the success message in green to standard error, then writes to standard output
        /// whatever PrintcommandOutput puts in the ref string. With the shown implementations that
        /// is an empty line.
        /// </summary>
        private static void SuccessConsoleSetting(BaseCommand cmd)
        {
            ConsoleColor originalColor = Console.ForegroundColor;

            Console.ForegroundColor = ConsoleColor.Green;
            Console.Error.WriteLine("Success: " + cmd.successMg);
            Console.ForegroundColor = originalColor;

            string outputMsg = "";
            cmd.PrintcommandOutput(ref outputMsg);
            //To display in the QACTLauncher console
            Console.WriteLine(outputMsg);

        }
        /// <summary>
        /// Environment.Exit does not return, so nothing after a call to this method runs, and
        /// shutDownCode must already hold the wanted code.
        /// </summary>
        private void ReleaseResoure()
        {
            IsConsoleAttached = false;
            Console.WriteLine("Press Enter key to exit");
            FreeConsole();
            Environment.Exit(shutDownCode);
        }

        /// <summary>
        /// Standard output is rewrapped with AutoFlush so each write is pushed out at once rather
        /// than buffered.
        /// </summary>
        private void AttachToParentConsole()
        {
            IsConsoleAttached = AttachConsole(-1);
            TextWriter writer = new StreamWriter(Console.OpenStandardOutput())
            {AutoFlush = true};
            Console.SetOut(writer);
        }
    }
}

/*
 * Maps command-line words to command classes through attributes. RegisterCommand reads each
 * class's CMDOptionAttrib into a static registry keyed by short name, long name and order.
 * ParseCommandLineArguments groups the arguments: a token with a -, -- or / prefix starts a new
 * group, and any other token joins the current one. ConstructCommand turns each group into an
 * instance by looking up its first word and passing the rest to that command's ParseArguments. The
 * finished list is sorted through BaseCommand.Compare. The usage printers read the same attributes
 * back to show names, help text and usage lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;


namespace Launcher
{
    /// <summary>
    /// Attribute for command option name
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class CMDOptionAttrib : Attribute
    {
        // short CMD property
        public string ShortCMD { get; set; }

        // descriptive CMD property
        public string DescriptiveCMD { get; set; }

        // argument count property
        public int ArgumentCount { get; set; }

        // help text property
        public string HelpText { get; set; }
        /// <summary>
        /// Sort key read by BaseCommand.Compare; lower values run first.
        /// </summary>
        public int Order { get; set; }

        // constructor
        public CMDOptionAttrib(string shortCMD, string descriptiveCMD, int argCount, int CMDOrder)
        {
            Order = CMDOrder;
            this.ShortCMD = shortCMD;
            this.DescriptiveCMD = descriptiveCMD;
            this.ArgumentCount = argCount;
        }

    }

    /// <summary>
    /// Attribute for command usage
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class CMDUsageAttrib : Attribute
    {
        // usage property
        public string[] UsageLines {get; set;}

        // constructor
        public CMDUsageAttrib(params string[] usageLines)
        {
            // Printed one per line under a Usage: header by PrintACommandUsage.
            this.UsageLines = usageLines;
        }
    }

    /// <summary>
    /// All state is in the static registry, so registrations persist for the whole process and are
    /// shared by every caller.
    /// </summary>
    class CommandLineArgumentManager
    {
        #region Private Members

        // dictionary to hold the registry of CMDlines and CMD class types
        private static Dictionary<CMDOptionKey, Type> m_CMDClassRegistry = new Dictionary<CMDOptionKey,Type>();
        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// Register the command class which may be invoked from command  line
        /// </summary>
        /// <param name="cmdClassType">command class type</param>
        /// <returns>true if class registered successfully. false if class is not BaseCommand derived or already registered</returns>
        public static bool RegisterCommand(Type cmdClassType)
        {
            // get command options
            object[] customAttributes = cmdClassType.GetCustomAttributes(true);
            // AttributeUsage leaves AllowMultiple unset, so a class carries at most one
            // CMDOptionAttrib. A type without one is not registered, yet the method still returns
            // true.
            for (int i = 0; i < customAttributes.Length; i++)
            {
                if (customAttributes[i] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdOptAttrib = (CMDOptionAttrib)customAttributes[i];
                    CMDOptionKey cmdkey = new CMDOptionKey(cmdOptAttrib.ShortCMD, cmdOptAttrib.DescriptiveCMD, cmdOptAttrib.Order);
                    // CMDOptionKey has no Equals or GetHashCode override, so Add never rejects a
                    // repeated name; registering a type twice just adds a second entry.
                    m_CMDClassRegistry.Add(cmdkey, cmdClassType);
                }
            }

            return true;
        }


        /// <summary>
        /// Parse command line arguments. Executes the respective classes
        /// </summary>
        /// <param name="args">Arguments array</param>
        /// <param name="commandList">Output list of commands</param>
        /// <param name="errorCodeInternal">Output internally translated error code</param>
        /// <returns>CLP_RESULT_CODE</returns>
        public static CLP_RESULT_CODE ParseCommandLineArguments(string[] args, out List<BaseCommand> commandList, out KeyValuePair<short,string>? errorCodeInternal)
        {
            // Set before any early return, so the out values are always defined.
            errorCodeInternal = null;
            commandList = new List<BaseCommand>();

            CLP_RESULT_CODE result = CLP_RESULT_CODE.SUCCESS;
            // Matches a leading -, -- or /. For example, --open splits into an empty piece and
            // open, which leaves just open after filtering.
            Regex rxCmdParser = new Regex(@"^-{1,2}|^/", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // Strips at most one leading and one trailing quote, single or double. For example,
            // "D:\my ws.qwsp" becomes D:\my ws.qwsp.
            Regex rxDoubleQuotes = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // Holds the current group, with the command name at the bottom and its arguments above
            // it.
            Stack<string> cmdArgStack = new Stack<string>();
            foreach (string argument in args)
            {
                // Removing empty pieces leaves one piece for both "-open" and "open", so a
                // prefixed argument is recognised by matching the prefix itself. Arguments without
                // a prefix are added to the current command.
                string[] bits = rxCmdParser.Split(argument).Where(s => s != String.Empty).ToArray();

                // A prefixed argument starts a new command: arguments gathered so far are built
                // into the previous command first.
                if (rxCmdParser.IsMatch(argument) && bits.Length == 1)
                {
                    if (cmdArgStack.Count > 0)
                    {
                        BaseCommand cmd = null;
                        // A failed earlier group stops parsing at once and its result code is
                        // returned.
                        result = ConstructCommand(cmdArgStack, ref cmd, out errorCodeInternal);
                        if (result == CLP_RESULT_CODE.SUCCESS && cmd != null)
                        {
                            commandList.Add(cmd);
                        }
                        else
                        {
                            return result;
                        }
                    }
                    cmdArgStack.Push(bits[0]);
                }
                else
                {
                    // Unprefixed tokens are pushed as arguments. When no prefix is used at all,
                    // the first one ends up at the bottom of the stack and is read as the command
                    // name, so open D:\a.qwsp works as well as -open D:\a.qwsp.
                    string argWithoutDoubleQuotes = rxDoubleQuotes.Replace(argument, "$1");
                    cmdArgStack.Push(argWithoutDoubleQuotes);
                }
            }

            // The last group has no following prefix to trigger it, so it is built here.
            if (cmdArgStack.Count > 0)
            {
                BaseCommand cmd = null;
                result = ConstructCommand(cmdArgStack, ref cmd, out errorCodeInternal);
                if (result == CLP_RESULT_CODE.SUCCESS && cmd != null)
                {
                    commandList.Add(cmd);
                }
                else
                {
                    return result;
                }
            }

            result = SortCommands(ref commandList);
            return result;
        }

        private static CLP_RESULT_CODE SortCommands(ref List<BaseCommand> commandList)
        {
            if (commandList.Count() > 0)
            {
                // Compare reads only the attributes of its two arguments, so any instance can
                // serve as the comparer.
                commandList.Sort(commandList[0]);
            }
            return CLP_RESULT_CODE.SUCCESS;
        }
        /// <summary>
        /// Parses command and instantiate the command object for the command
        /// </summary>
        /// <param name="cmdArgStack">Command arguments stack</param>
        /// <param name="cmd">Output command object</param>
        /// <param name="errorCodeInternal">Output internally translated error code</param>
        /// <returns>CLP_RESULT_CODE</returns>
        private static CLP_RESULT_CODE ConstructCommand(Stack<string> cmdArgStack, ref BaseCommand cmd, out KeyValuePair<short,string>? errorCodeInternal)
        {
            // Pops the stack until empty. The final pop is the command name and earlier pops are
            // arguments in reverse order. For example, pushes of open then a.qwsp pop as a.qwsp
            // (argument) and then open (name).
            errorCodeInternal = null;
            CLP_RESULT_CODE result = CLP_RESULT_CODE.SUCCESS;
            List<string> argList = new List<string>();

            while (cmdArgStack.Count > 0)
            {
                string cmdPart = cmdArgStack.Pop();

                // Last one is cmd string
                if (cmdArgStack.Count == 0)
                {
                    // find command type
                    List<Type> cmdClassTypes = (from p in m_CMDClassRegistry where (p.Key.ShortCMD == cmdPart || p.Key.DescriptiveCMD == cmdPart) select p).Select(kvp => kvp.Value).ToList();
                    if (cmdClassTypes.Count > 0)
                    {
                        // Needs a parameterless constructor on the registered type.
                        cmd = (BaseCommand)Activator.CreateInstance(cmdClassTypes[0]);
                    }
                    else
                    {
                        errorCodeInternal = new KeyValuePair<short, string>(-2, "Unsupported command option: " + cmdPart);
                        result = CLP_RESULT_CODE.UNKNOWN_COMMAND;
                        return result;
                    }
                }
                else
                {
                    argList.Add(cmdPart);
                }
            }

            // cmd stays null only when the stack was empty on entry, which falls to
            // INVALID_ARGUMENT.
            if (result == CLP_RESULT_CODE.SUCCESS && cmd != null)
            {
                // Popping reversed the order, so reversing restores command-line order: pops y, x
                // become x, y.
                argList.Reverse();
                bool cmdValid = cmd.ParseArguments(argList.ToArray(), out errorCodeInternal);

                if (!cmdValid)
                {
                    // errorCodeInternal keeps the command's own error, for example -3 for a wrong
                    // argument count to open.
                    result = CLP_RESULT_CODE.INVALID_ARGUMENT;
                    return result;
                }
            }
            else
            {
                result = CLP_RESULT_CODE.INVALID_ARGUMENT;
            }

            return result;
        }

        /// <summary>
        /// Prints all commands and usage
        /// </summary>
        /// <returns>CLP_RESULT_CODE</returns>
        public static CLP_RESULT_CODE PrintAllCmdUsage()
        {
            CLP_RESULT_CODE result = CLP_RESULT_CODE.SUCCESS;
            try
            {
                foreach (KeyValuePair<CMDOptionKey, Type> keyValuePair in m_CMDClassRegistry)
                {
                    // The inner call catches its own exceptions and its result is discarded, so
                    // this normally reports SUCCESS.
                    PrintACommandUsage(keyValuePair.Value);
                }
            }
            catch (Exception)
            {
                result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            }

            return result;
        }

        /// <summary>
        /// Prints specific command usage
        /// </summary>
        /// <param name="cmdClassType">command Class type</param>
        /// <returns>CLP_RESULT_CODE</returns>
        public static CLP_RESULT_CODE PrintACommandUsage(Type cmdClassType)
        {
            // Saved before the try so the normal path can restore it after the yellow usage lines.
            ConsoleColor originalColor = Console.ForegroundColor;

            CLP_RESULT_CODE result = CLP_RESULT_CODE.SUCCESS;
            try
            {
                // get command usage
                object[] customArttributes = cmdClassType.GetCustomAttributes(typeof(CMDOptionAttrib), true);
                if (customArttributes != null && customArttributes.Length > 0)
                {
                    CMDOptionAttrib cmdOption = (CMDOptionAttrib)customArttributes[0];
                    Console.WriteLine("Command: {0} or {1}", cmdOption.ShortCMD, cmdOption.DescriptiveCMD);
                    Console.WriteLine("Description: {0}", cmdOption.HelpText);
                }

                // get command usage
                customArttributes = cmdClassType.GetCustomAttributes(typeof(CMDUsageAttrib), true);
                if (customArttributes != null && customArttributes.Length > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    CMDUsageAttrib cmdUsage = (CMDUsageAttrib)customArttributes[0];
                    // The header is printed only when there are lines to follow.
                    if (cmdUsage.UsageLines.Length > 0)
                    {
                        Console.WriteLine("Usage: ");
                    }
                    foreach (string usageLine in cmdUsage.UsageLines)
                    {
                        Console.WriteLine(usageLine);
                    }
                }

                Console.ForegroundColor = originalColor;
                Console.WriteLine();
            }
            catch (Exception)
            {
                result = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            }

            return result;
        }

        public static CLP_RESULT_CODE PrintBanner(string cmdWindowTitle, string copyright, string bannerText)
        {
            try
            {
                Console.Title = cmdWindowTitle;
                ConsoleColor originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine(copyright);
                Console.ForegroundColor = originalColor;
                Console.WriteLine();
                Console.WriteLine(bannerText);
                Console.WriteLine();
                return CLP_RESULT_CODE.SUCCESS;
            }
            catch (Exception)
            {
                return CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            }
        }
        #endregion Public Methods

        #region Internal Methods
        /// <summary>
        /// Uses the same case-sensitive short-or-long match as ConstructCommand. An unknown name
        /// prints a red message and returns UNKNOWN_COMMAND.
        /// </summary>
        internal static CLP_RESULT_CODE PrintACommandUsage(string CommandName)
        {
            CLP_RESULT_CODE result = CLP_RESULT_CODE.UNKNOWN_COMMAND;

            List<Type> cmdClassTypes = (from p in m_CMDClassRegistry where (p.Key.ShortCMD == CommandName || p.Key.DescriptiveCMD == CommandName) select p).Select(kvp => kvp.Value).ToList();

            if (cmdClassTypes.Count > 0)
            {
                result = PrintACommandUsage(cmdClassTypes[0]);
            }
            else
            {
                result = CLP_RESULT_CODE.UNKNOWN_COMMAND;

                ConsoleColor originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Unknown command: " + CommandName);
                Console.ForegroundColor = originalColor;
                Console.WriteLine();
            }

            return result;
        }
        #endregion Internal Methods

        #region Internal Class Defs
        /// <summary>
        /// Keys compare by reference, so name lookups scan every registry entry instead of using
        /// the dictionary's own lookup.
        /// </summary>
        private class CMDOptionKey
        {
            // short CMD property
            public string ShortCMD { get; set; }

            // descriptive CMD property
            public string DescriptiveCMD { get; set; }
            public int Order { get; set; }
            // constructor
            public CMDOptionKey(string shortCMD, string descriptiveCMD, int order)
            {
                this.ShortCMD = shortCMD;
                this.DescriptiveCMD = descriptiveCMD;
                Order = order;
            }
        }
        #endregion Internal Class Defs
    }
}

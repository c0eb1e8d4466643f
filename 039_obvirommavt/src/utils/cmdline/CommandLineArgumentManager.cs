using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

namespace obviro.mm.avt.utils.cmdline
{
    /// <summary>
    /// Marks a command class with a short-command option and a usage help string
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class CMDOptionAttrib : Attribute
    {
        /// <summary>
        /// Short command option string
        /// </summary>
        public string ShortCMD
        {
            // Matched exactly and case-sensitively against the option text after its leading dash
            // or slash is removed.
            get;
            set;
        }

        /// <summary>
        /// Descriptive command option string
        /// </summary>
        public string DescriptiveCMD
        {
            get;
            set;
        }
        /// <summary>
        /// Any specific parameter count which can be asserted against when 
        /// the command is being used with an option
        /// </summary>
        public int ArgumentCount
        {
            // Stored for commands to check their own argument count; the manager does not enforce
            // it.
            get;
            set;
        }

        /// <summary>
        /// Help string for describing the command
        /// </summary>
        public string HelpText
        {
            get;
            set;
        }

        /// <summary>
        /// Order in which the commands should be handled. Lower to higher order
        /// </summary>
        public int Order
        {
            // Becomes part of the registry key; the sort in SortCommands is done by the command's
            // own comparer, not by this value.
            get;
            set;
        }
        /// <summary>
        /// Constructor for creating a command option attribute object
        /// </summary>
        /// <param name="shortCMD">Short command string</param>
        /// <param name="descriptiveCMD">Descriptive command string</param>
        /// <param name="argCount">number of actual params</param>
        /// <param name="CMDOrder">execution order</param>
        public CMDOptionAttrib(string shortCMD, string descriptiveCMD, int argCount, int CMDOrder)
        {
            Order = CMDOrder;
            ShortCMD = shortCMD;
            DescriptiveCMD = descriptiveCMD;
            ArgumentCount = argCount;
        }
    }

    /// <summary>
    /// Attaches usage string to a command class 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class CMDUsageAttrib : Attribute
    {
        /// <summary>
        /// Usage lines
        /// </summary>
        public string[] UsageLines
        {
            get;
            set;
        }
        /// <summary>
        /// Constructor for creating a command usage attribute object
        /// </summary>
        /// <param name="usageLines">Usage lines</param>
        public CMDUsageAttrib(params string[] usageLines)
        {
            // With params, an attribute written with no lines gives an empty array, so no "Usage:"
            // header is printed.
            UsageLines = usageLines;
        }
    }

    /// <summary>
    /// Manages multiple command objects which can be registered, instantiated,
    /// validated and executed
    /// </summary>
    class CommandLineArgumentManager
    {

        /// <summary>
        /// The registry key. Equals and GetHashCode are not overridden, so two keys with the same
        /// strings are still different entries and lookups scan all entries by name.
        /// </summary>
        private class CMDOptionKey
        {
            public string ShortCMD { get; set; }
            public string DescriptiveCMD { get; set; }
            public int Order { get; set; }
            public CMDOptionKey(string shortCMD, string descriptiveCMD, int order)
            {
                ShortCMD = shortCMD;
                DescriptiveCMD = descriptiveCMD;
                Order = order;
            }
        }

        /// <summary>
        /// Static and shared by the whole process; commands must be registered before parsing or
        /// printing usage.
        /// </summary>
        static Dictionary<CMDOptionKey, Type> m_CMDClassRegistry = new Dictionary<CMDOptionKey, Type>();

        /// <summary>
        /// Registers a command class in the command-line argument manager class
        /// </summary>
        /// <param name="cmdClassType">Type of the command class</param>
        /// <returns>true if registration was successful</returns>
        public static bool RegisterCommand(Type cmdClassType)
        {
            // Inherited attributes are included. Registering the same type twice adds a second
            // entry instead of throwing, because each key is a new object.
            object[] attrs = cmdClassType.GetCustomAttributes(true);
            for (int attrIndex = 0; attrIndex < attrs.Length; ++attrIndex)
            {
                if (attrs[attrIndex] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdOption = (CMDOptionAttrib)attrs[attrIndex];
                    CMDOptionKey cmdOptionKey = new CMDOptionKey(cmdOption.ShortCMD, cmdOption.DescriptiveCMD, cmdOption.Order);
                    m_CMDClassRegistry.Add(cmdOptionKey, cmdClassType);
                }
            }
            // Always true, even when the type has no CMDOptionAttrib and nothing was registered.
            return true;
        }

        /// <summary>
        /// Parses input arguments and creates command object class types that
        /// are input arguments
        /// </summary>
        /// <param name="args">Input argument array</param>
        /// <param name="commandList">List of command instances that were constructed</param>
        /// <param name="errorString">Error string in case of any error</param>
        /// <returns>Success if command could be built correctly and provide such command option objects</returns>
        public static CLP_RESULT_CODE ParseCommandLineArguments(string[] args, out List<BaseCommand> commandList, out string errorString)
        {
            errorString = "";
            commandList = new List<BaseCommand>();
            CLP_RESULT_CODE clpResult = CLP_RESULT_CODE.SUCCESS;

            // Matches one or two leading dashes or one leading slash, used to tell an option from
            // a value.
            Regex rxArgIndicator = new Regex(@"^-{1,2}|^/",
                                     RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips one optional leading and one optional trailing quote of either kind, e.g.
            // 'abc' and "abc" both become abc.
            Regex rxRemoveQuotes = new Regex(@"^['""]?(.*?)['""]?$",
                                     RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Holds the current option and its values; the option sits at the bottom, so it is the
            // last item popped.
            Stack<string> argStack = new Stack<string>();

            foreach (var arg in args)
            {
                // Empty pieces are dropped so the split leaves only the text parts of the
                // argument.
                string[] cmdParts = rxArgIndicator.Split(arg).Where(s => s != string.Empty).ToArray();
                // An argument starts a new option only when exactly two parts remain; any other
                // argument is taken as a value of the option being collected.
                if (cmdParts.Length == 2)
                {
                    // Reaching a new option closes off the previous one, which is built before the
                    // new option is pushed.
                    if (argStack.Count > 0)
                    {
                        BaseCommand cmd = null;
                        clpResult = ConstructCommand(argStack, ref cmd, ref errorString);
                        if (clpResult == CLP_RESULT_CODE.SUCCESS &&
                            cmd != null)
                        {
                            commandList.Add(cmd);
                        }
                        else
                        {
                            // Parsing stops at the first bad command; commands built before it
                            // stay in commandList, but the error code is returned.
                            return clpResult;
                        }
                    }
                    argStack.Push(cmdParts[1]);
                }
                else
                {
                    // A value with quotes has them removed before it is stored.
                    string arg2 = rxRemoveQuotes.Replace(arg, @"$1");
                    argStack.Push(arg2);
                }
            }

            //push final command to the list
            if (argStack.Count > 0)
            {
                //finish up the rest
                BaseCommand finalCmd = null;
                // The last option has no later option to close it, so it is built here.
                clpResult = ConstructCommand(argStack, ref finalCmd, ref errorString);
                if (clpResult == CLP_RESULT_CODE.SUCCESS &&
                    finalCmd != null)
                {
                    commandList.Add(finalCmd);
                }
                else
                {
                    return clpResult;
                }
            }
            // Commands run in sorted order, not in the order typed.
            clpResult = SortCommands(ref commandList);
            return clpResult;
        }

        private static CLP_RESULT_CODE SortCommands(ref List<BaseCommand> commandList)
        {
            if (commandList.Count() > 0)
            {
                // The first command acts as the comparer for the whole list, so all commands must
                // compare compatibly. Empty and single lists are left as they are.
                commandList.Sort(commandList[0]);
            }
            return CLP_RESULT_CODE.SUCCESS;
        }

        /// <summary>
        /// Pops the stack until it is empty. With pushes "opt","a","b", it pops b then a as
        /// arguments and opt last as the command; reversing gives the arguments [a, b].
        /// </summary>
        private static CLP_RESULT_CODE ConstructCommand(Stack<string> cmdArgStack, ref BaseCommand cmd, ref string errorString)
        {
            CLP_RESULT_CODE clpResult = CLP_RESULT_CODE.SUCCESS;
            List<string> cmdArgList = new List<string>();
            while (cmdArgStack.Count > 0)
            {
                string cmdPart = cmdArgStack.Pop();
                // The bottom item of the stack is always the command name.
                if (cmdArgStack.Count == 0)
                {
                    // this is the command
                    //find command
                    List<Type> typeList = m_CMDClassRegistry
                                    .Where((p) => { return p.Key.ShortCMD == cmdPart || p.Key.DescriptiveCMD == cmdPart; })
                                    .Select((kvp) => { return kvp.Value; }).ToList();
                    if (typeList.Count > 0)
                    {
                        // Only the first matching registration is used; the class needs a public
                        // parameterless constructor for CreateInstance.
                        cmd = (BaseCommand)(Activator.CreateInstance(typeList[0]));
                    }
                    else
                    {
                        errorString = "Unsupported command option: " + cmdPart;
                        clpResult = CLP_RESULT_CODE.UNKNOWN_COMMAND;
                        // Returns at once; the stack has already been emptied by the pops above.
                        return clpResult;
                    }
                }
                else
                {
                    cmdArgList.Add(cmdPart);
                }
            }
            if (clpResult == CLP_RESULT_CODE.SUCCESS && cmd != null)
            {
                //reverse the argument list
                cmdArgList.Reverse();
                // The command checks its own arguments and writes any message into errorString.
                bool result = cmd.ParseArguments(cmdArgList.ToArray(), ref errorString);
                if (!result)
                {
                    clpResult = CLP_RESULT_CODE.INVALID_ARGUMENT;
                    return clpResult;
                }
            }
            else
            {
                // Reached when no command was created, for example when the stack was empty.
                clpResult = CLP_RESULT_CODE.INVALID_ARGUMENT;
            }
            return clpResult;
        }

        /// <summary>
        /// Prints all registered command class' help to the console
        /// </summary>
        /// <returns>Success</returns>
        public static CLP_RESULT_CODE PrintAllCmdUsage()
        {
            CLP_RESULT_CODE clpResult = CLP_RESULT_CODE.SUCCESS;
            try
            {
                // Lists commands in registry order. A type registered under several keys is
                // printed once per key.
                foreach (var cmdReg in m_CMDClassRegistry)
                {
                    PrintACommandUsage(cmdReg.Value);
                }
            }
            catch (Exception)
            {
                clpResult = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            }
            return clpResult;
        }

        /// <summary>
        /// Prints command-line help for a specific command class
        /// </summary>
        /// <param name="cmdClassType">the command class type</param>
        /// <returns>Success</returns>
        public static CLP_RESULT_CODE PrintACommandUsage(Type cmdClassType)
        {
            // The console colour is saved so it can be restored after the yellow usage lines.
            ConsoleColor foregroundConsoleColor = Console.ForegroundColor;
            CLP_RESULT_CODE clpResult = CLP_RESULT_CODE.SUCCESS;
            try
            {
                object[] attrs = cmdClassType.GetCustomAttributes(typeof(CMDOptionAttrib), true);
                //print the command options
                if (attrs != null && attrs.Length > 0)
                {
                    // Only the first option attribute is printed, even if the class has more.
                    CMDOptionAttrib cmdAttr = (CMDOptionAttrib)attrs[0];
                    Console.WriteLine("Command: {0} or {1}", cmdAttr.ShortCMD, cmdAttr.DescriptiveCMD);
                    Console.WriteLine("Description: {0}", cmdAttr.HelpText);
                }

                attrs = cmdClassType.GetCustomAttributes(typeof(CMDUsageAttrib), true);
                //print the usage lines
                if (attrs != null && attrs.Length > 0)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    CMDUsageAttrib cmdAttr = (CMDUsageAttrib)attrs[0];
                    if (cmdAttr.UsageLines.Length > 0)
                    {
                        Console.WriteLine("Usage: ");
                    }
                    foreach (var usageLine in cmdAttr.UsageLines)
                    {
                        Console.WriteLine(usageLine);
                    }
                }
                // Restored on the normal path only; if an exception is thrown, the colour is left
                // as it is.
                Console.ForegroundColor = foregroundConsoleColor;
                Console.WriteLine();
            }
            catch (Exception)
            {
                clpResult = CLP_RESULT_CODE.UNKNONW_EXCEPTION;
            }
            return clpResult;
        }
        
        /// <summary>
        /// Prints the application banner
        /// </summary>
        /// <param name="cmdWindowTitle">Command window title</param>
        /// <param name="copyright">copyright string</param>
        /// <param name="bannerText">Banner text</param>
        /// <returns>success</returns>
        public static CLP_RESULT_CODE PrintBanner(string cmdWindowTitle, string copyright, string bannerText)
        {
            try
            {
                // Setting Console.Title can throw when no console window exists; the catch turns
                // that into a result code.
                Console.Title = cmdWindowTitle;
                ConsoleColor prefentry = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine(copyright);
                Console.ForegroundColor = prefentry;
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

        internal static CLP_RESULT_CODE PrintACommandUsage(string CommandName)
        {
            CLP_RESULT_CODE clpResult = CLP_RESULT_CODE.UNKNOWN_COMMAND;
            // Uses the same short or descriptive name match as parsing, so help is found under
            // either form.
            var typeList = m_CMDClassRegistry.Where((p) => { return p.Key.ShortCMD == CommandName || p.Key.DescriptiveCMD == CommandName; })
                                    .Select((kvp) => { return kvp.Value; }).ToList();
            if (typeList.Count > 0)
            {
                clpResult = PrintACommandUsage(typeList[0]);
            }
            else
            {
                clpResult = CLP_RESULT_CODE.UNKNOWN_COMMAND;
                // The red error text is followed by resetting the colour so later output keeps the
                // caller's colour.
                ConsoleColor preConsole = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Unknown command: " + CommandName);
                Console.ForegroundColor = preConsole;
                Console.WriteLine();
            }
            return clpResult;
        }
    }
}

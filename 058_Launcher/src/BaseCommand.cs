/*
 * Defines the contract for command-line commands: parse arguments, execute, and optionally produce
 * output text. The default parse and execute both fail with code -100, so a subclass must override
 * them to be usable. The class also acts as the comparer that orders a parsed command list by the
 * Order value of each type's CMDOptionAttrib.
 */
using System.Collections.Generic;

namespace Launcher
{
    /// <summary>
    /// Base class of all commands which may be invoked from command line
    /// </summary>
    abstract class BaseCommand : IComparer<BaseCommand>
    {
        private readonly short _baseErrorCode = -100;
        /// <summary>
        /// Error key that subclasses report for a wrong argument count, as HelpCommand does.
        /// </summary>
        protected readonly short _baseInvalidParams = -99;

        // message printed after successful execution
        public abstract string successMg
        {
            get;
        }

        public virtual bool ParseArguments(string[] argumentList, out KeyValuePair<short, string>? errorCode)
        {
            errorCode = new KeyValuePair<short, string>(_baseErrorCode, "Not implemented in BaseCommand");
            return false;
        }

        public virtual bool ExecuteCommand(out KeyValuePair<short, string>? errorCode)
        {
            errorCode = new KeyValuePair<short, string>(_baseErrorCode, "Not implemented in BaseCommand");
            return false;
        }

        /// <summary>
        /// Leaves the message unchanged and reports true, so callers print whatever string they
        /// passed in.
        /// </summary>
        public virtual bool PrintcommandOutput(ref string OutputMessage)
        {
            return true;
        }

        /// <summary>
        /// Compares two commands by the order of their command option
        /// </summary>
        public int Compare(BaseCommand x, BaseCommand y)
        {
            // A type without CMDOptionAttrib sorts as if its Order were 100.
            int xOrder = 100;
            int yOrder = 100;

            object[] xAttributes = x.GetType().GetCustomAttributes(true);
            for (int i = 0; i < xAttributes.Length; i++)
            {
                if (xAttributes[i] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdOptAttrib = (CMDOptionAttrib)xAttributes[i];
                    xOrder = cmdOptAttrib.Order;
                    break;
                }
            }

            object[] yAttributes = y.GetType().GetCustomAttributes(true);
            for (int i = 0; i < yAttributes.Length; i++)
            {
                if (yAttributes[i] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdOptAttrib = (CMDOptionAttrib)yAttributes[i];
                    yOrder = cmdOptAttrib.Order;
                    break;
                }
            }

            // Both shown commands use Order 100, so for them the result is 0, and List.Sort, being
            // unstable, may change their relative order.
            return xOrder - yOrder;
        }
    }
}

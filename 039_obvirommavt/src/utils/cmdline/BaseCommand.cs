using System.Collections.Generic;
using obviro.mm.avt.utils.cmdline;

namespace obviro.mm.avt.utils.cmdline
{
    /// <summary>
    /// Abstract class from which commands have to be derived.
    /// Common attribute to be defined id defined in here
    /// </summary>
    abstract class BaseCommand : IComparer<BaseCommand>
    {
        #region Public member functions

        /// <summary>
        /// Validate the command.
        /// </summary>
        /// <returns> boolean type</returns>
        public virtual bool ParseArguments(string[] argumentList, ref string errorMessage)
        {
            // The base reports failure so that a command that does not override parsing is
            // rejected rather than run.
            errorMessage = "Not implemented in BaseCommand";
            return false;
        }

        /// <summary>
        /// Execute a command.
        /// This executed only once even if the command is specified multiple times.
        /// </summary>
        /// <returns> boolean type</returns>
        public virtual bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "Not implemented in BaseCommand";
            return false;
        }

        /// <summary>
        /// Output Generating Command (Optional)
        /// </summary>
        /// <returns> boolean type</returns>
        public virtual bool PrintcommandOutput(ref string OutputMessage)
        {
            return true;
        }

        #endregion

        #region IComparer interface
        public int Compare(BaseCommand x, BaseCommand y)
        {
            // A command type without a CMDOptionAttrib sorts with order 100, the same as a command
            // that declares 100.
            int xOrder = 100, yOrder = 100;
            object[] custAttribs;

            custAttribs = x.GetType().GetCustomAttributes(true);
            for (int cnt = 0; cnt < custAttribs.Length; cnt++)
            {
                if (custAttribs[cnt] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdAttrib = (CMDOptionAttrib)custAttribs[cnt];
                    xOrder = cmdAttrib.Order;
                    break;
                }
            }
            custAttribs = y.GetType().GetCustomAttributes(true);
            for (int cnt = 0; cnt < custAttribs.Length; cnt++)
            {
                if (custAttribs[cnt] is CMDOptionAttrib)
                {
                    CMDOptionAttrib cmdAttrib = (CMDOptionAttrib)custAttribs[cnt];
                    yOrder = cmdAttrib.Order;
                    break;
                }
            }
            // Ascending by Order: a lower Order sorts first. Subtraction is used as the result, so
            // Order values are expected to stay small enough not to overflow.
            return (xOrder - yOrder);
        }
        #endregion
    }
}

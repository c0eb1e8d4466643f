/*
 * Result codes where zero marks success and every failure kind has its own distinct negative
 * value.
 */
using obviro.mm.avt.Diagnostics.Logging;

namespace Launcher
{
    /// <summary>
    /// Defines CLP results codes
    /// </summary>
    public enum CLP_RESULT_CODE
    {
        SUCCESS = 0,
        COMMAND_FAILURE = -1,
        UNKNOWN_COMMAND = -2,
        INVALID_ARGUMENT = -3,
        USAGE_ERROR = -4,
        UNKNONW_EXCEPTION = -5,
        INVALID_FILE_PATH = -6,
        INVALID_FILE_FORMAT = -7,
        QACT_LAUNCH_ISSUE = -8
    }

 }

/*
 * Process exit codes: zero for success, a distinct negative value for each failure kind.
 */
namespace obviro.mm.avt.utils.cmdline
{
    public enum CLP_RESULT_CODE
    {
        SUCCESS = 0,
        COMMAND_FAILURE = -1,
        UNKNOWN_COMMAND = -2,
        INVALID_ARGUMENT = -3,
        USAGE_ERROR = -4,
        UNKNONW_EXCEPTION = -5
    }
}

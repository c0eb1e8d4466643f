namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Result codes that the phone's sub-systems return in a command reply; the values are those of
    /// the result constants in Constants (AR_* and INVALID_COMMAND).
    /// </summary>
    public enum ACPHSubSysCommandResult
    {
        SUBSYS_RESULT_ERR_INVALID_CMD = Constants.INVALID_COMMAND,
        SUBSYS_RESULT_ERR_DISABLED = Constants.AR_MODULE_DISABLED,
        SUBSYS_RESULT_ERR_PATH = Constants.AR_INVALID_FILE_PATH,
        SUBSYS_RESULT_ERR_LENGTH = Constants.AR_INVALID_REC_DURATION,
        SUBSYS_RESULT_ERR_NO_ACTIVE_SESS = Constants.AR_NO_ACTIVE_SESSION_FOUND,
        SUBSYS_RESULT_ERR_ACTIVE_SESS = Constants.AR_ACTIVE_SESSION_FOUND
    }
}

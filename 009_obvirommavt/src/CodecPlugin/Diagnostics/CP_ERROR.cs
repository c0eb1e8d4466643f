namespace obviro.mm.avt.CodecPlugin.Diagnostics
{
    /// <summary>
    /// This enum defines various Error codes used in the CP Framework.
    /// </summary>
    public enum CP_ERROR
    {
        /// <summary>
        /// Only zero means success.
        /// </summary>
        CP_ERR_NONE = 0, //No error

        CP_ERR_UNKNOWN,

        CP_ERR_PHONE_NOT_CONNECTED,
    }
}

namespace obviro.mm.avt.OBPM.Controller
{
    // Enumeration value for Target connection status.
    public enum STATUS
    {
        /// <summary>
        /// NONE is 0 and is the default.
        /// </summary>
        NONE, // Default init/invalid status. Target disconnected.
        FILE_OPENED, // Status after a file has been opened by the OBPM but a Target has not yet been connected.
        TARGET_CONNECT,// Target Connect status.
    }
}

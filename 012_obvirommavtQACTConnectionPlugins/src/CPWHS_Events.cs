namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Enumeration of connection plugin event types.
    /// </summary>
    public enum CPWHS_Events
    {
        /// <summary>
        /// Zero is the default value, so an event that was never set reads as TCE_UNKNOWN.
        /// </summary>
        TCE_UNKNOWN = 0,
        TCE_PHONE_DISCONNECTED,
        TCE_BROKEN_PHONE_CONNECTION,
        TCE_FILE_DOWNLOAD_STARTED,
        TCE_FILE_DOWNLOAD_COMPLETE
    }
}

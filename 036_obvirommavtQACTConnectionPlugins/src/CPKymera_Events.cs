namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Enumeration of connection plugin event types.
    /// </summary>
    public enum CPKymera_Events
    {
        /// <summary>
        /// Zero is the default value, so an event that was never set reads as TCE_UNKNOWN.
        /// </summary>
        TCE_UNKNOWN = 0,
        TCE_DEVICE_DISCONNECTED
    }
}

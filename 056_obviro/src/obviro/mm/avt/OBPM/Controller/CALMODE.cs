namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// CM_UNKNOWN is 0, so a default value means the mode is not yet known.
    /// </summary>
    public enum CALMODE
    {
        CM_UNKNOWN = 0,
        CM_OFFLINE, // CAL in offline mode.
        CM_ONLINE,  // CAL in online mode.
        CM_RTCRTM, // RTC file is opened and CAL connected to Target
        CM_RTCONLY,// RTC file is opened and CAL not connected to Target
    }
}

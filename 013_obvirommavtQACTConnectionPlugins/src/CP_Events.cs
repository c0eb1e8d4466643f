/*
 * Lists the event kinds a connection plugin can report. TCE_UNKNOWN is fixed at zero, and the
 * members after it count up from one.
 */
using obviro.mm.avt.QACT.ConnectionManager;
using System.Runtime.CompilerServices;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public enum CP_Events
    {
        TCE_UNKNOWN = 0,
        TCE_PHONE_DISCONNECTED,
        TCE_BROKEN_PHONE_CONNECTION,
        TCE_ALL_FILES_DOWNLOAD_STARTED,
        TCE_ONE_FILE_DOWNLOADED,
        TCE_ALL_FILES_DOWNLOAD_COMPLETE,
        TCE_LOGPACKET_RECEIVED,
        TCE_RTM_SUPPORTED,
        TCE_RTC_SESSION_INFO
    };
}

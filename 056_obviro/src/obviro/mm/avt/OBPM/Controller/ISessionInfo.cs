using obviro.mm.avt.UtilityLib.ConfigManager;

namespace obviro.mm.avt.OBPM.Controller
{
    // Interface to access session related Information.
    public interface ISessionInfo
    {
        /// <summary>
        /// Offline or online state, including whether an RTC file is open.
        /// </summary>
        CALMODE CalibrationMode { get; }                                  // Offline / Online mode flag.
        string SessionName { get; }                                       // Active session name.
        QACTConfigManager ConfigManager { get; }                          // Configmanager for accessing configuration data.
    }
}

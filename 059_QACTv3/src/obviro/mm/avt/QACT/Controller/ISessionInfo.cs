namespace obviro.mm.avt.QACT.Controller
{
    // Do not implement INotifyPropertyChanged unless the property itself changes.
    public interface ISessionInfo
    {
        // Calibration mode
        CALMODE CalibrationMode { get; }

        // Session Name, Acdb filename currently we are not supporting multiple session file (Workspace will contain more then one acdb file)
        // which will be stored on SessionInfo.
        string SessionName { get; }

        // Application configuration.
        obviro.mm.avt.UtilityLib.ConfigManager.QACTConfigManager ConfigManager { get; }

    }
}

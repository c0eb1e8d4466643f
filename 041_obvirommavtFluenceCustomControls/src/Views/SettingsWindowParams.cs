namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Size of the RTM settings window and whether it shows the advanced parameters; the caller
    /// keeps one instance, so the window opens the next time as the user left it.
    /// </summary>
    public class SettingsWindowParams
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public bool ShowAdvanced { get; set; }
    }
}

namespace QACTLib
{
    /// <summary>
    /// What the launcher asks of the calibration tool plugin beyond a tool plugin: the quick tip
    /// items of the view's menus follow the launcher's quick tip window.
    /// </summary>
    public interface IQACTToolPlugin
    {
        /// <summary>
        /// Enables or disables the "show quick tip on start" menu item of the view.
        /// </summary>
        void EnableShowQuickTipOnStartMenu(bool b);

        /// <summary>
        /// Enables or disables the view quick tip menu item of the view.
        /// </summary>
        void EnableViewQuickTipToolStripMenuItem(bool b);
    }
}

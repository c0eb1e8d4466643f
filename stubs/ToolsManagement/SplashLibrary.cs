// Stand-in for ToolsManagement.SplashLibrary of the outside tools-management library: the
// launcher asks it to show the splash picture before the main window opens.
namespace ToolsManagement
{
    public static class SplashLibrary
    {
        /// <summary>
        /// Shows no splash; returns 0, the code of a splash that was launched.
        /// </summary>
        public static int LaunchSplash(string applicationName, string splashFileName, bool isGui, string customText, bool isSilentSplash, int extraMs)
        {
            return 0;
        }
    }
}

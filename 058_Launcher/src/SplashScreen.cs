/*
 * Shows the splash screen through a splash library and then starts analytics reporting, using a
 * single shared instance. ShowSplashScreen throws when the splash launch returns a non-zero code,
 * and analytics are then never set up. SendAnalytiscsData finishes analytics only if setup
 * happened, and it swallows any error.
 */
using System;
using System.Reflection;

namespace Launcher
{
    public class SplashScreen
    {
        private const string APPLICATION_NAME = "Talvavan Audio Calibration Tool";
        private const string SPLASH_FILENAME = "QACTSplashScreen.png";
        private const bool IS_GUI = true;
        private const string CUSTOM_TEXT = "";
        private const bool IS_SILENT_SPLASH = false;
        private const int EXTRA_MS = 0;
        /// <summary>
        /// Created on the first GetSplashScreenInstance call and returned by every later call.
        /// </summary>
        private static SplashScreen m_SplashScreenInstance = null;

        ToolsManagement.AnalyticsManager m_analyticsMgr = null;

        private SplashScreen()
        {

        }

        public static SplashScreen GetSplashScreenInstance()
        {
            if (m_SplashScreenInstance == null)
            {
                m_SplashScreenInstance = new SplashScreen();
            }
            return m_SplashScreenInstance;
        }

        public void ShowSplashScreen()
        {
            int splashResult = ToolsManagement.SplashLibrary.LaunchSplash(APPLICATION_NAME, SPLASH_FILENAME, IS_GUI, CUSTOM_TEXT, IS_SILENT_SPLASH, EXTRA_MS);
            // Any non-zero launch result is a failure. The thrown exception is caught by the
            // startup handler, which still opens the main window.
            if (splashResult != 0)
            {
                //Splash Library Failed to launch
                String errorMsg = "QACT application cannot be launched! Please Contact Talvavan Tools Support.\r\n" +
                    "Error Code: " + splashResult.ToString();
                throw new Exception(errorMsg);
            }

            String cmdDir = AppDomain.CurrentDomain.BaseDirectory;
            m_analyticsMgr = new ToolsManagement.AnalyticsManager(cmdDir);
            Version execVersion = Assembly.GetExecutingAssembly().GetName().Version;
            String protectedString = "v" + execVersion.Major + "." + execVersion.Minor + "." + execVersion.Build + "." + execVersion.MinorRevision;
            m_analyticsMgr.setupAnalytics(true, APPLICATION_NAME, protectedString, "", "", "");
        }

        /// <summary>
        /// Does nothing when analytics were never set up, and ignores any exception from finishing
        /// them.
        /// </summary>
        public void SendAnalytiscsData()
        {
            try
            {
                if (m_analyticsMgr != null)
                {
                    m_analyticsMgr.analyticsFinished();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

// Stand-in for ToolsManagement.AnalyticsManager of the outside tools-management library: a usage
// analytics service. This stand-in sends nothing anywhere; it only keeps what it is given.
namespace ToolsManagement
{
    public class AnalyticsManager
    {
        private readonly string m_baseDirectory;
        private string m_applicationName;
        private string m_version;
        private bool m_running;

        public AnalyticsManager(string baseDirectory)
        {
            m_baseDirectory = baseDirectory;
        }

        public void setupAnalytics(bool isGui, string applicationName, string version, string arg1, string arg2, string arg3)
        {
            m_applicationName = applicationName;
            m_version = version;
            m_running = true;
        }

        public void analyticsFinished()
        {
            m_running = false;
        }
    }
}

// Stand-in for ToolsManagement.AnalyticsManager of the outside tools-management library: a usage
// analytics service. This stand-in sends nothing anywhere and ignores what it is given.
namespace ToolsManagement
{
    public class AnalyticsManager
    {
        public AnalyticsManager(string baseDirectory)
        {
        }

        public void setupAnalytics(bool isGui, string applicationName, string version, string arg1, string arg2, string arg3)
        {
        }

        public void analyticsFinished()
        {
        }
    }
}

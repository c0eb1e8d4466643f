/*
 * Lists a plugin's tuning tools and opens the WPF Window for a chosen tool ID.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows;

namespace obviro.mm.avt.FeaturePlugin
{
    public interface IFP_TuningTool
    {
        FPResult GetTuningToolsList(out IList<ITuningToolInfo> tuningToolsInfoList);
        FPResult GetTuningToolWindow(uint tuningToolId, IFeaturePluginHost iFPH, out Window TTWindow);
    };
} 

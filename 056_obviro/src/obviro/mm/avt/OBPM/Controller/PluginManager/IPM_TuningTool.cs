/*
 * Lists tuning tools as a nested uint-keyed map of names, and returns a WPF Window for a plugin
 * key and tool ID.
 */
using System.Collections.Generic;
using System.Windows;

namespace obviro.mm.avt.OBPM.Controller.PluginManager
{
    // Interface to Plugin Manager, Get Tuning Tool.
    public interface IPM_TuningTool
    {
        OBPMRESULT GetTuningToolList(out Dictionary<uint, Dictionary<uint, string>> FPDLLName_TTNameList_Map);
        OBPMRESULT GetTuningToolWindow(uint featurePluginKey, uint tuningToolId, out Window TTWindow);
    }
}

/*
 * Contract for getting a nested map of uint keys to strings, and for getting a WPF Window chosen
 * by two uint keys, each call returning a QACTRESULT.
 */
using System.Collections.Generic;
using System.Windows;

namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    public interface IPM_TuningTool
    {

        QACTRESULT GetTuningToolList(out Dictionary<uint, Dictionary<uint, string>> FPDLLName_TTNameList_Map);

        QACTRESULT GetTuningToolWindow(uint featurePluginKey, uint tuningToolId, out Window TTWindow);
    }
}

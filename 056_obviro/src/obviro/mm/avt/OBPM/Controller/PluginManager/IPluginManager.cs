/*
 * Initializes, uninitializes and reinitializes plugins, reporting success as a bool;
 * reinitialization takes a map of uint lists.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.OBPM.Controller.PluginManager
{
    // Interface to Plugin Manager.
    public interface IPluginManager
    {
        bool InitializePluginManager();
        bool UninitializePluginManager();
        bool ReinitializePlugins(Dictionary<uint, List<uint>> InUseMID_VersionMap);
    }
}

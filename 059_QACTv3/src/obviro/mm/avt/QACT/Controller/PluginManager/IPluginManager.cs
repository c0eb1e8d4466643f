namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    /// <summary>
    /// Provides all the method calls for interacting with the Plugin Manager.
    /// </summary>
    public interface IPluginManager
    {
        /// <summary>
        /// Initializes the PluginManager module.
        /// Loads all the FeaturePlugins from the configured FeaturePlugins directory path.
        /// It returns only the True when all the FeaturePlugin Dll's are successfully Loaded.
        /// It returns False even if one of the FeaturePlugin fails loading.
        /// </summary>
        /// <returns>bool indicating success of failure of the operation.</returns>
        bool InitializePluginManager();

        /// <summary>
        /// Un-initializes the PluginManager module. Removes all the references of FeaturePlugin objects from memory.
        /// It returns True if all the FeaturePlugins are uninitialized successfully.
        /// Even if one of the FeaturePlugin fails to uninitialize the it retruns False.
        /// </summary>
        /// <returns>bool indicating success of failure of the operation.</returns>
        bool UninitializePluginManager();

        /// <summary>
        /// Re-Initializes the PluginManager module. Loads all deployed plugins not loaded not loaded in InUseMID_VersionMap
        /// </summary>
        /// <param name="InUseMID_VersionMap">BKT File structure, as MID and list of PIDs and their versions</param>
        bool ReinitializePlugins(System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<uint>> InUseMID_VersionMap);
    }
}

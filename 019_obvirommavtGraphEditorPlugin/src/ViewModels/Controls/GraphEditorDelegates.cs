namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Raised when the calibration view of one module instance is to be opened.
    /// </summary>
    public delegate void OnModuleCalViewRequestedDelegate(uint moduleId, uint instanceId);

    /// <summary>
    /// Raised when the instances of a module are to be listed; instanceId is null for
    /// ALL_INSTANCES.
    /// </summary>
    public delegate void OnShowModuleInstancesRequestedDelegate(SHOW_MODULE_TYPE type, uint moduleId, ushort? instanceId);
}

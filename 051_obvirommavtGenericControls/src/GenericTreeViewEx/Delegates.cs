using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx
{
    /// <summary>
    /// Raised with the module definition whose display configuration was changed (or whose change
    /// was dropped).
    /// </summary>
    public delegate void ModuleDisplayConfigModifiedDelegate(IModuleDefinition moduleDefinition);

    /// <summary>
    /// Raised when a tree node is expanded (true) or collapsed (false).
    /// </summary>
    public delegate void OnExpandedCollapsedDelegate(BaseTreeViewModel baseTreeViewModel, bool isExpanded);
}

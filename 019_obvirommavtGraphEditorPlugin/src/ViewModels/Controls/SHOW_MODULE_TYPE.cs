namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Which instances of a module a show-instances request asks for.
    /// </summary>
    public enum SHOW_MODULE_TYPE
    {
        ALL_INSTANCES,
        PARTICULAR_INSTANCE
    }
}

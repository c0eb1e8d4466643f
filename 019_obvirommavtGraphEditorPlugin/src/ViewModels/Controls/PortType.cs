namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// Side of a module a port sits on; Undefined until the port is added to a module.
    /// </summary>
    public enum PortType
    {
        Undefined,
        Input,
        Output
    }
}

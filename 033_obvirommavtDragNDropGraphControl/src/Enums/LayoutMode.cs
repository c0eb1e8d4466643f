namespace obviro.mm.avt.DragNDropGraphControl.Enums
{
    /// <summary>
    /// Auto re-arranges the nodes on every size change; Manual keeps the positions the user or
    /// the caller gave them.
    /// </summary>
    public enum LayoutMode
    {
        Auto,
        Manual
    }
}

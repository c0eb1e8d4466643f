namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// One step of a connection route: ROUTE_X and ROUTE_Y choose the axis of the next segment,
    /// ROUTE_LEFT, ROUTE_RIGHT, ROUTE_UP and ROUTE_DOWN the way along it. ROUTE_NONE means the
    /// point is already level with the target on that axis.
    /// </summary>
    public enum ROUTE_DIRECTION
    {
        ROUTE_NONE,
        ROUTE_X,
        ROUTE_Y,
        ROUTE_LEFT,
        ROUTE_RIGHT,
        ROUTE_UP,
        ROUTE_DOWN
    }
}

namespace obviro.mm.avt.DragNDropGraphControl.Enums
{
    /// <summary>
    /// Outline of a node made by NodesFactory: Rectangle has square corners, Rounded has rounded
    /// corners.
    /// </summary>
    public enum Shapes
    {
        Rectangle,
        Rounded
    }
}

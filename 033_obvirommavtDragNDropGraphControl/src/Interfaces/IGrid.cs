namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// The grid cell, column and row, in which a node is placed.
    /// </summary>
    public interface IGrid
    {
        int Column { get; }
        int Row { get; }
    }
}

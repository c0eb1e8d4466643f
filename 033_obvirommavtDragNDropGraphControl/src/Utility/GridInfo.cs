using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Utility
{
    /// <summary>
    /// Column and row given to a node by GraphAlgorithms.GetGridInfoForNodes.
    /// </summary>
    public class GridInfo : IGrid
    {
        public int Column { get; internal set; }
        public int Row { get; internal set; }

        public GridInfo(int column, int row)
        {
            Column = column;
            Row = row;
        }
    }
}

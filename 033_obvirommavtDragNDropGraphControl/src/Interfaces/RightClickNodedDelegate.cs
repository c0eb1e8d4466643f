/*
 * Handler signature taking a RightClickNodeEventArgs from the Controls namespace imported above.
 */
using obviro.mm.avt.DragNDropGraphControl.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public delegate void RightClickNodedDelegate(RightClickNodeEventArgs rightClickNodeEventArgs);
}

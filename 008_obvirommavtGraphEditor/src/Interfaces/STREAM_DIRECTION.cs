/*
 * A two-value enum that names the direction of a stream.
 */
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditor.Interfaces
{
    public enum STREAM_DIRECTION
    {
        LEFT_TO_RIGHT,
        RIGHT_TO_LEFT
    }
}

using System.Runtime.InteropServices;

namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// One plotted point as the graph canvases write it to their memory-mapped point file: the X
    /// and then the Y pixel position, each a double.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PointVal
    {
        public double X;
        public double Y;
    }
}

/*
 * Declares a scroll event delegate that takes Windows Forms ScrollEventArgs, and a struct whose
 * seven int fields follow the order of the Win32 SCROLLINFO record.
 */
using System.Windows.Forms;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{
    public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);

    public struct ScrollInfoStruct
    {
        public int cbSize;
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;
    }
}

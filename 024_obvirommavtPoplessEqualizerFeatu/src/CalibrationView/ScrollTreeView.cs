/*
 * A TreeView that tells listeners about its vertical scroll position. Three message types trigger
 * a query of the vertical bar through GetScrollInfo: vertical scroll, set-scroll-info and mouse
 * wheel. Every key press does the same. The result is wrapped in a ScrollEventArgs and raised
 * through Scroll, so handlers get raw scroll data rather than an item or pixel offset.
 * ScrollEventArgs only carries that SINFO value from RaiseScrollEvent to the handlers.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{

    public class ScrollEventArgs : EventArgs
    {

        private ScrollInfoStruct _si;

        public ScrollEventArgs()
        {

        }
        public ScrollInfoStruct SINFO
        {
            get { return _si; }
            set { _si = value; }
        }        
    }

    public class ScrollTreeView : TreeView
    {
        public event ScrollEventHandler Scroll;

        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if (Scroll != null)
            {
                Scroll(this, e);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Exceptions thrown by Scroll handlers or by base processing are logged under the
            // "ScrollTreeView" tag and not rethrown. If RaiseScrollEvent throws, base.WndProc is
            // skipped for that message.
            try
            {

                // The event is raised before base processing, so the snapshot can hold the
                // position from before this message moves it.
                if (m.Msg == NativeMethods.WM_VSCROLL  || m.Msg == NativeMethods.SBM_SETSCROLLINFO || m.Msg == NativeMethods.WM_MOUSEWHEEL)
                {
                    RaiseScrollEvent(m.HWnd);
                }
               
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "ScrollTreeView", "Exception in scroll event" + ex.Message +ex.StackTrace);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Raised after base.OnKeyDown for every key, whether or not the key moved the view, so
            // listeners can receive an unchanged position.
            base.OnKeyDown(e);
            RaiseScrollEvent(this.Handle);
        }

        internal sealed class NativeMethods
        {
            public const int SBM_SETSCROLLINFO = 233;
            public const int WM_VSCROLL = 277;
            public const int WM_MOUSEWHEEL = 522;
            public const int SB_VERT = 1;
            public const int SB_THUMBTRACK = 5;
            public const int SIF_TRACKPOS = 16;
            public const int SIF_RANGE = 1;
            public const int SIF_POS = 4;
            public const int SIF_PAGE = 2;
            /// <summary>
            /// SIF_ALL is the sum of the four SIF_ flags above (1+2+4+16), so one GetScrollInfo
            /// call fills the range, page, position and track position.
            /// </summary>
            public const int SIF_ALL = 23;
            [DllImport("user32.dll", EntryPoint = "GetScrollInfo", SetLastError = true)]
            internal static extern int GetScrollInfo(IntPtr hWnd, int n, ref ScrollInfoStruct lpScrollInfo);

        }

        /// <summary>
        /// This is a method to raise a scroll event.
        /// </summary>
        /// <param name="handle"></param>
        private void RaiseScrollEvent(IntPtr handle)
        {
            var si = new ScrollInfoStruct();
            si.fMask = NativeMethods.SIF_ALL;
            // GetScrollInfo reads cbSize to learn the structure's size, so it must hold the
            // marshalled size before the call.
            si.cbSize = Marshal.SizeOf(si);
            // On the message path the handle is m.HWnd; on the key path it is this.Handle.
            ScrollTreeView.NativeMethods.GetScrollInfo(handle, NativeMethods.SB_VERT, ref si);
            ScrollEventArgs e = new ScrollEventArgs();
            e.SINFO = si;
            this.OnScroll(e);
        }

    }
}

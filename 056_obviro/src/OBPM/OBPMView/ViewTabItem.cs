using System.Windows.Controls;
using obviro.mm.avt.OBPM.Controller;

namespace OBPM.OBPMView
{
    /// <summary>
    /// Tab of the view holder that keeps the calibration mode with its view.
    /// </summary>
    class ViewTabItem : TabItem
    {
        private CALMODE m_mode;

        public CALMODE Mode
        {
            get { return m_mode; }
        }

        /// <summary>
        /// Null if Content was replaced by anything that is not a BaseOBPMViewWpf.
        /// </summary>
        public BaseOBPMViewWpf View
        {
            get { return Content as BaseOBPMViewWpf; }
        }

        public ViewTabItem(CALMODE mode, string header, BaseOBPMViewWpf control)
        {
            m_mode = mode;
            Header = header;
            Content = control;
        }
    }
}

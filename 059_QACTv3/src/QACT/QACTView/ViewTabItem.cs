using System.Windows.Controls;
namespace QACT.QACTView
{
    /// <summary>
    /// Internal Class to keep track of associating the corrective mode and its
    /// corresponding control
    /// </summary>
    class ViewTabItem : TabItem
    {
        private obviro.mm.avt.QACT.Controller.CALMODE m_mode;
        public obviro.mm.avt.QACT.Controller.CALMODE Mode
        {
            get { return m_mode; }
        }
        public BaseViewWpf View
        {
            // Returns null if Content was replaced by anything that is not a BaseViewWpf.
            get { return Content as BaseViewWpf; }
        }
        /// <summary>
        /// Mode is fixed at construction; the tab cannot be moved to another calibration mode
        /// afterwards.
        /// </summary>
        public ViewTabItem(obviro.mm.avt.QACT.Controller.CALMODE mode, string header, BaseViewWpf control)
        {
            m_mode = mode;
            Header = header;
            Content = control;
        }
    }
}

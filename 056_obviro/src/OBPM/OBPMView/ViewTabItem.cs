using System.Windows.Controls;
using obviro.mm.avt.OBPM.Controller;
using OBPM.OBPMView.GraphEditorControls;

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
        /// The database view this tab holds, or null on the graph tab.
        /// </summary>
        public DatabaseView View
        {
            get { return Content as DatabaseView; }
        }

        /// <summary>
        /// The graph view this tab holds, or null on the database tab.
        /// </summary>
        public OBPMGraphEditorControl GraphView
        {
            get { return Content as OBPMGraphEditorControl; }
        }

        public ViewTabItem(CALMODE mode, string header, BaseOBPMViewWpf control)
        {
            m_mode = mode;
            Header = header;
            Content = control;
        }
    }
}

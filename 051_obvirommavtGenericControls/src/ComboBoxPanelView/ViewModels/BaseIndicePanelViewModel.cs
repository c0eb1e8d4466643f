using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels
{
    /// <summary>
    /// Base class of a combo box indices panel: the PanelView indices panel, laid out in the given
    /// orientation.
    /// </summary>
    public class BaseIndicePanelViewModel : PanelView.ViewModels.BaseIndicePanelViewModel
    {
        private Orientation m_orientation;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orientation">Direction in which the indices follow each other</param>
        protected BaseIndicePanelViewModel(Orientation orientation)
        {
            m_orientation = orientation;
        }

        /// <summary>
        /// Direction in which the indices follow each other
        /// </summary>
        public Orientation Orientation
        {
            get { return m_orientation; }
        }
    }
}

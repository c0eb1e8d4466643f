using System;
using System.Collections.Generic;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Event data of an indices panel's selection change: the values of the entries selected in
    /// the indices shown, in display order.
    /// </summary>
    public class SelectedInidcesEventArgs : EventArgs
    {
        private List<uint> m_selectedIndices;

        public SelectedInidcesEventArgs(List<uint> selectedIndices)
        {
            m_selectedIndices = selectedIndices;
        }

        /// <summary>
        /// Values of the selected entries, one per indice shown
        /// </summary>
        public List<uint> SelectedIndices
        {
            get { return m_selectedIndices; }
        }
    }
}

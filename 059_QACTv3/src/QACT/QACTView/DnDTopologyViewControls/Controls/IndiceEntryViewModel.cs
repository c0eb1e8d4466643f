/*
 * An index-list entry that adds a link to a following index list to the base display text and
 * integer value; the link starts unset.
 */
using obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    public class IndiceEntryViewModel : BaseIndiceEntryViewModel
    {
        /// <summary>
        /// Both constructors leave this null, so a following list exists only once a caller sets
        /// NextIndiceViewModel.
        /// </summary>
        private IndiceViewModel m_nextIndiceViewModel;
        public IndiceViewModel NextIndiceViewModel
        {
            get
            {
                return m_nextIndiceViewModel;
            }
            set
            {
                m_nextIndiceViewModel = value;
            }
        }

        public IndiceEntryViewModel(string displayText, int indiceValue)
            : this(displayText, indiceValue, null)
        {
        }

        public IndiceEntryViewModel(string displayText, int indiceValue, IIndiceViewModel indiceViewModel)
            : base(displayText, indiceValue, indiceViewModel)
        {
            m_nextIndiceViewModel = null;
        }

        /// <summary>
        /// WPF lists and combo boxes that show the entry as plain text call this, so they display
        /// the entry's display text.
        /// </summary>
        public override string ToString()
        {
            return m_displayText;
        }
    }
}

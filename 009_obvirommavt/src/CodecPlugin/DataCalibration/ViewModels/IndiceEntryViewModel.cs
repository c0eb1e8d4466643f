/*
 * Extends the generic panel entry with a link to the next level of choices, so that picking this
 * entry can lead to the IndiceViewModel listing the values beneath it.
 */
using obviro.mm.avt.GenericControls.PanelView.ViewModels;

namespace obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels
{
    public class IndiceEntryViewModel : BaseIndiceEntryViewModel
    {
        private IndiceViewModel m_nextIndiceViewModel;
        public IndiceViewModel NextIndiceViewModel
        {
            get { return m_nextIndiceViewModel; }
            set { m_nextIndiceViewModel = value; }
        }

        public IndiceEntryViewModel(string displayText, int indiceValue) : this(displayText, indiceValue, null)
        {
        }

        public IndiceEntryViewModel(string displayText, int indiceValue, IIndiceViewModel indiceViewModel) : base(displayText, indiceValue, indiceViewModel)
        {
            // Starts with no next level. IndicesViewModel assigns one only to entries that are not
            // on the last index level.
            m_nextIndiceViewModel = null;
        }
    }
}

/*
 * An index entry that can point to the IndiceViewModel that follows it. When no indice view model
 * is given, the two-argument constructor passes null to the base class.
 */
using obviro.mm.avt.GenericControls.PanelView.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class IndiceEntryViewModel : BaseIndiceEntryViewModel
    {
        private IndiceViewModel m_nextIndiceViewModel;

        /// <summary>
        /// This link is null until a caller sets it. It is a plain field with no change
        /// notification.
        /// </summary>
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

    }
}

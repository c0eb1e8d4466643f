/*
 * An entry in one indice level's list. It can link to the IndiceViewModel for the next level, so
 * entries chain into a tree that IndicesPanelViewModel builds and walks.
 */
using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;

namespace QACT_v3.QACTView
{
    public class IndiceEntryViewModel : BaseIndiceEntryViewModel
    {
        /// <summary>
        /// Stays null for entries at the last level, and for entries where no next level was built.
        /// Only IndicesPanelViewModel.UpdateViewModel assigns it.
        /// </summary>
        IndiceViewModel m_nextIndiceViewModel;

        public IndiceViewModel NextIndiceViewModel
        {
            get { return m_nextIndiceViewModel; }
            set { m_nextIndiceViewModel = value; }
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

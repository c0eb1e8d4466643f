/*
 * One level of the indice selector, tagged with the TABLE_INDEX kind it shows. Entries are added
 * here without duplicating an indice value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;

namespace QACT_v3.QACTView
{
    public class IndiceViewModel : BaseIndiceViewModel
    {
        readonly TABLE_INDEX m_indexType;

        public TABLE_INDEX Index_Type
        {
            get { return m_indexType; }
        }

        /// <summary>
        /// Only IndiceValue is compared, so a later entry with the same value but different text is
        /// dropped. An entry whose text is exactly "COMMON MODULES" goes to the front. All other
        /// entries keep their insertion order.
        /// </summary>
        public void AddIndiceEntryIfNotExists(IndiceEntryViewModel indiceEntryViewModel)
        {
            foreach (IndiceEntryViewModel curIndiceEntryViewModel in m_indiceEntries)
            {
                if (curIndiceEntryViewModel.IndiceValue == indiceEntryViewModel.IndiceValue)
                {
                    return;
                }
            }

            if (indiceEntryViewModel.DisplayText == "COMMON MODULES")
            {
                m_indiceEntries.Insert(0, indiceEntryViewModel);
            }
            else
            {
                m_indiceEntries.Add(indiceEntryViewModel);
            }
        }

        public IndiceViewModel(string headerText, TABLE_INDEX indexType,
            Action<IIndiceViewModel> onIndiceSelectionChanged)
            : base(headerText, onIndiceSelectionChanged)
        {
            m_indexType = indexType;
        }
    }
}

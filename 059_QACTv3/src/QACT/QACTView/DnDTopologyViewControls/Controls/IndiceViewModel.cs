/*
 * An index list tied to one TABLE_INDEX kind. AddIndiceEntryIfNotExists keeps the entries unique
 * by integer value, puts an entry labelled "COMMON MODULES" first and appends the rest in arrival
 * order. The header, visibility and selection callback pass straight to the base class.
 */
using System;
using obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Windows;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    public class IndiceViewModel : BaseIndiceViewModel
    {
        public TABLE_INDEX Index_Type
        {
            get
            {
                return m_indexType;
            }
        }
        private TABLE_INDEX m_indexType;
        /// <summary>
        /// Checks every existing entry, so a duplicate value is dropped even when its display text
        /// differs; adding ("A", 3) and then ("B", 3) keeps only "A".
        /// </summary>
        public void AddIndiceEntryIfNotExists(IndiceEntryViewModel indiceEntryViewModel)
        {
            foreach (IndiceEntryViewModel localIndiceEntryViewModel in m_indiceEntries)
            {
                if (localIndiceEntryViewModel.IndiceValue == indiceEntryViewModel.IndiceValue)
                {
                    return;
                }
            }

            // The text match is exact and case-sensitive. Each match goes to position 0, so if
            // several such entries with different values arrive, the latest one ends up first.
            if (indiceEntryViewModel.DisplayText == "COMMON MODULES")
            {
                m_indiceEntries.Insert(0, indiceEntryViewModel);
            }
            else
            {
                m_indiceEntries.Add(indiceEntryViewModel);
            }
        }

        public IndiceViewModel(string headerText, TABLE_INDEX indexType, Visibility isVisible, Action<IIndiceViewModel> onIndiceSelectionChanged)
            : base(headerText, isVisible, onIndiceSelectionChanged)
        {
            m_indexType = indexType;
        }

        /// <summary>
        /// An index list that reports no selection change, for panels that only show the
        /// chosen entry.
        /// </summary>
        public IndiceViewModel(string headerText, TABLE_INDEX indexType, Visibility isVisible)
            : this(headerText, indexType, isVisible, null)
        {
        }
    }
}

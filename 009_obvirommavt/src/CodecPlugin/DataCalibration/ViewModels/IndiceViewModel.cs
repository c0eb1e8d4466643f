/*
 * Represents one level of index choices: a header text plus entries that each pair a display name
 * with an integer value. GetInstance fills the entries from an XML index definition.
 * AddIndiceEntryIfNotExists adds them one at a time and keeps their values unique.
 */
using System;
using System.Xml;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;


namespace obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels
{
    public class IndiceViewModel : BaseIndiceViewModel
    {
        /// <summary>
        /// Scans the entries linearly and compares IndiceValue only. A new entry whose value
        /// already exists is dropped silently, even if its display text differs.
        /// </summary>
        public void AddIndiceEntryIfNotExists(IndiceEntryViewModel indiceEntryViewModel)
        {
            foreach(IndiceEntryViewModel eachIndiceEntryViewModel in m_indiceEntries)
            {
                if (eachIndiceEntryViewModel.IndiceValue == indiceEntryViewModel.IndiceValue)
                {
                    return;
                }
            }
            m_indiceEntries.Add(indiceEntryViewModel);
        }

        public IndiceViewModel(string headerText) : this(headerText, null)
        {
        }

        public IndiceViewModel(string headerText, Action<IIndiceViewModel> onIndiceSelectionChanged) : base(headerText, onIndiceSelectionChanged)
        {
        }

        public static IndiceViewModel GetInstance(XmlNode indexDefinitionXml)
        {
            IndiceViewModel returnValue = new IndiceViewModel(indexDefinitionXml.Attributes["name"].Value);

            foreach (XmlNode entryNode in indexDefinitionXml.ChildNodes)
            {
                // The ID attribute is parsed as base 16, so "1A" and "0x1A" both give 26. Entries
                // added here skip the duplicate check.
                IndiceEntryViewModel indiceEntryViewModel = new IndiceEntryViewModel(entryNode.Attributes["name"].Value, Convert.ToInt32(entryNode.Attributes["ID"].Value, 16), returnValue);
                returnValue.m_indiceEntries.Add(indiceEntryViewModel);
            }

            return returnValue;
        }
    }
}

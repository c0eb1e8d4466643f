/*
 * One level of the index selection panel: a header plus a list of entries, each with a name and a
 * numeric value. A level is built either empty and filled without duplicate values, or all at once
 * from an INDEX XML element.
 */
using System;
using System.Xml;

using obviro.mm.avt.GenericControls.PanelView.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class IndiceViewModel : BaseIndiceViewModel
    {
        
        /// <summary>
        /// Linear scan by value; when a value is already present the new entry is dropped, so the
        /// first entry added for that value wins.
        /// </summary>
        public void AddIndiceEntryIfNotExists(IndiceEntryViewModel indiceEntryViewModel)
        {
            foreach (IndiceEntryViewModel indiceEntryVM in m_indiceEntries)
            {
                if (indiceEntryVM.IndiceValue == indiceEntryViewModel.IndiceValue)
                {
                    return;
                }
            }
            this.m_indiceEntries.Add(indiceEntryViewModel);
        }

        #region Constructors
        public IndiceViewModel(string headerText)
            : this(headerText, null)
        {

        }

        public IndiceViewModel(string headerText, Action<IIndiceViewModel> onIndiceSelectionChanged)
            : base(headerText, onIndiceSelectionChanged)
        {

        }

        #endregion
        /// <summary>
        /// Every child node must carry a name and an ID attribute, with ID read as hexadecimal.
        /// Unlike AddIndiceEntryIfNotExists, this path does not filter out duplicate values.
        /// </summary>
        public static IndiceViewModel GetInstance(XmlNode indexDefinitionXml)
        {
            IndiceViewModel instance = new IndiceViewModel(indexDefinitionXml.Attributes["name"].Value);

            foreach (XmlNode childNode in indexDefinitionXml.ChildNodes)
            {
                IndiceEntryViewModel indiceEntryViewModel = new IndiceEntryViewModel(childNode.Attributes["name"].Value, Convert.ToInt32(childNode.Attributes["ID"].Value, 16), instance);
                instance.m_indiceEntries.Add(indiceEntryViewModel);
            }

            return instance;
        }
    }
}

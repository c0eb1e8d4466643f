/*
 * Turns a table's entries into a chain of index levels. Each level lists the distinct values of
 * one index type marked indexView='true', and each value points to the next level, which is built
 * only from entries sharing the values chosen above it. The visible list holds the levels along
 * the selected path. Changing a selection drops the levels below the changed one and follows the
 * new entry's chain down, selecting the first entry where none is chosen, and then reports the
 * level at which the change began.
 */
using System.Collections.ObjectModel;
using System.Xml;

using System.Windows.Threading;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;


namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class IndicesViewModel : BaseIndicePanelViewModel
    {
        #region PrivateFields
        private XmlNode m_tableDefinitionsXml;
        private XmlNode m_indexDefinitionsXml;
        private IndiceViewModel m_currentIndiceViewModel;
        #endregion
        #region PublicProperties
        public IndiceViewModel CurrentIndiceViewModel
        {
            get { return m_currentIndiceViewModel; }
            set
            {
                m_currentIndiceViewModel = value;
                RaisePropertyChanged("CurrentIndiceViewModel");
            }
        }
        
        #endregion

        #region PublicMethods
        public IndicesViewModel(XmlNode tableDefinitionsXml, XmlNode indicesDefitionsXml)
        {
            this.m_tableDefinitionsXml = tableDefinitionsXml;
            this.m_indexDefinitionsXml = indicesDefitionsXml;
        }

        /// <summary>
        /// Each entry is walked through the levels: at each level the entry matching its value is
        /// found, or created together with the level below it. For index types A and B and entries
        /// (1,5), (1,6), (2,5), the root holds 1 and 2, the level under 1 holds 5 and 6, and the
        /// level under 2 holds 5.
        /// </summary>
        public void UpdateViewModel(uint tableId, ReadOnlyCollection<CodecPPData> codecPPDataList)
        {
            XmlNode selectedTableDefinitionXml = m_tableDefinitionsXml.SelectSingleNode("TABLE[@ID='0x" + tableId.ToString("X8") + "']");

            XmlNodeList indexTypeNodes = selectedTableDefinitionXml.SelectNodes("IndexType[@indexView='true']");

            IndiceViewModel rootIndiceViewModel = new IndiceViewModel(indexTypeNodes[0].Attributes["def"].Value, OnIndiceSelectionChanged);

            IndiceViewModel indiceViewModel = null;

            foreach (CodecPPData codecPPData in codecPPDataList)
            {
                indiceViewModel = rootIndiceViewModel;
                for (int i = 0; i < indexTypeNodes.Count; i++)
                {
                    IndiceEntryViewModel selectedIndiceEntry = null;
                    var indexTypeNode = indexTypeNodes[i];

                    // The IndexType's def name maps to the TABLE_INDEX whose value places this
                    // entry at the current level.
                    uint indexValue = codecPPData.Indices.IdxIDValMap[TableDefinition.IndiceNamesToTableIndicesMap[indexTypeNode.Attributes["def"].Value]]; 
                    
                    foreach (var indiceEntry in indiceViewModel.IndiceEntries)
                    {
                        if (indiceEntry.IndiceValue == indexValue)
                        {
                            selectedIndiceEntry = (IndiceEntryViewModel)indiceEntry;
                        }
                    }

                    if (selectedIndiceEntry == null)
                    {
                        // The entry's label comes from the index definitions: def "Mode" with
                        // value 3 looks up INDEX[@name='Mode']/Index_Node[@ID='0x00000003'].
                        var indexDefinitionXml = m_indexDefinitionsXml.SelectSingleNode("INDEX[@name='" + indexTypeNode.Attributes["def"].Value + "']/Index_Node[@ID='0x" + indexValue.ToString("X8") + "']");

                        selectedIndiceEntry = new IndiceEntryViewModel(indexDefinitionXml.Attributes["name"].Value, (int)indexValue, indiceViewModel);
                        indiceViewModel.AddIndiceEntryIfNotExists(selectedIndiceEntry);
                        
                        // Only levels before the last get a next level, so entries on the last
                        // level end the chain with null.
                        if (indexTypeNodes[indexTypeNodes.Count - 1] != indexTypeNode)
                        {
                            selectedIndiceEntry.NextIndiceViewModel = new IndiceViewModel(indexTypeNodes[i + 1].Attributes["def"].Value, OnIndiceSelectionChanged);
                        }
                    }

                    indiceViewModel = selectedIndiceEntry.NextIndiceViewModel;
                }
            }

            this.CurrentIndiceViewModel = rootIndiceViewModel;

            // Starts with the first entry selected at every level and the visible list holding
            // that path from the root down. An empty data list leaves the root without entries,
            // and it is shown empty with nothing selected.
            this.m_indiceViewModelsList.Clear();

            indiceViewModel = rootIndiceViewModel;
            while (indiceViewModel != null)
            {
                if (indiceViewModel.IndiceEntries.Count == 0)
                {
                    this.m_indiceViewModelsList.Add(indiceViewModel);
                    break;
                }
                indiceViewModel.SelectedIndiceEntry = indiceViewModel.IndiceEntries[0];
                indiceViewModel.IndiceEntries[0].IsSelected = true;
                this.m_indiceViewModelsList.Add(indiceViewModel);
                indiceViewModel = ((IndiceEntryViewModel)(indiceViewModel.SelectedIndiceEntry)).NextIndiceViewModel;
            }

            // The whole path was rebuilt, so the change is reported from level 0.
            RaiseSelectedIndicesChanged(0);
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Finds the changed level by reference in the visible list; a level that is not listed
        /// changes nothing. The levels after it are removed, then the walk starts at the root and
        /// takes i+1 steps through the selected entries to reach the level just below the changed
        /// one, which works because the visible list mirrors the chain from the root. From there
        /// the levels are appended down to the end.
        /// </summary>
        private void OnIndiceSelectionChanged(IIndiceViewModel indiceViewModel)
        {
            for (int i = 0; i < m_indiceViewModelsList.Count; i++)
            {
                if (m_indiceViewModelsList[i] == indiceViewModel)
                {
                    int lastMatchingIndiceIndex = i;
                    IndiceViewModel currentIndiceViewModel = this.CurrentIndiceViewModel;

                    RemoveIndicesAfter(lastMatchingIndiceIndex);

                    for (int j = 0; j <= lastMatchingIndiceIndex; j++)
                    {
                        currentIndiceViewModel = ((IndiceEntryViewModel)(currentIndiceViewModel.SelectedIndiceEntry)).NextIndiceViewModel;
                    }

                    while (currentIndiceViewModel != null)
                    {
                        m_indiceViewModelsList.Add(currentIndiceViewModel);
                        // Levels visited before keep their earlier choice; only a level with no
                        // selection gets its first entry.
                        if(currentIndiceViewModel.SelectedIndiceEntry==null)
                        {
                            currentIndiceViewModel.SelectedIndiceEntry = currentIndiceViewModel.IndiceEntries[0];
                            currentIndiceViewModel.IndiceEntries[0].IsSelected = true;
                        }

                        currentIndiceViewModel = ((IndiceEntryViewModel)(currentIndiceViewModel.SelectedIndiceEntry)).NextIndiceViewModel;
                    }

                    RaiseSelectedIndicesChanged(lastMatchingIndiceIndex);
                    break;
                }
            }
        }
        #endregion
    }
}

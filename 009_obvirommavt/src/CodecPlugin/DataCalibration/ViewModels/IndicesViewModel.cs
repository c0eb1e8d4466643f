/*
 * Turns a flat list of calibration records into a chain of dependent selection levels for one
 * table. UpdateViewModel reads from the table definitions XML which index types the table shows.
 * It builds a tree in which each entry points to the level of choices beneath it, selects the
 * first entry on every level, and records the chain of visible levels. When a selection changes on
 * some level, OnIndiceSelectionChanged rebuilds the levels below it by following the currently
 * selected entries down the tree.
 */
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels
{
    public class IndicesViewModel : BaseIndicePanelViewModel
    {
        private XmlNode m_tableDefinitionsXml;
        private XmlNode m_indexDefinitionsXml;

        // Top-level IndiceViewModel in the list
        private IndiceViewModel m_currentIndiceViewModel;
        public IndiceViewModel CurrentIndiceViewModel
        {
            get { return m_currentIndiceViewModel; }
            set
            {
                m_currentIndiceViewModel = value;
                RaisePropertyChanged("CurrentIndiceViewModel");
            }
        }

        public IndicesViewModel(XmlNode tableDefinitionsXml, XmlNode indicesDefitionsXml)
        {
            m_tableDefinitionsXml = tableDefinitionsXml;
            m_indexDefinitionsXml = indicesDefitionsXml;
        }

        /// <summary>
        /// Example with index types A then B and records (A=1,B=5), (A=1,B=6) and (A=2,B=5). The
        /// top level gets entries 1 and 2. Entry 1 leads to a B level holding 5 and 6, and entry 2
        /// leads to a separate B level holding only 5.
        /// </summary>
        public void UpdateViewModel(uint tableId, ReadOnlyCollection<CodecPPData> codecPPDataList)
        {
            // Get the applicable IndexTypes from the TableDefinition file
            var tableDefinition = m_tableDefinitionsXml.SelectSingleNode("TABLE[@ID='0x" + tableId.ToString("X8") + "']");
            // The document order of the IndexType elements fixes the order of the levels, top
            // first.
            XmlNodeList indexTypeNodes = tableDefinition.SelectNodes("IndexType[@indexView='true']");

            IndiceViewModel topLevelIndiceViewModel = new IndiceViewModel(indexTypeNodes[0].Attributes["def"].Value, OnIndiceSelectionChanged);

            IndiceViewModel currentIndiceViewModel = null;
            foreach (var codecPPData in codecPPDataList)
            {
                currentIndiceViewModel = topLevelIndiceViewModel;
                for (int indiceNumber = 0; indiceNumber < indexTypeNodes.Count; indiceNumber++)
                {
                    IndiceEntryViewModel foundIndiceEntryViewModel = null;
                    var indexTypeNode = indexTypeNodes[indiceNumber];
                    // Reads this record's value for the current level by translating the index
                    // type name into a table index.
                    uint indexValue = codecPPData.Indices.IdxIDValMap[TableDefinition.IndiceNamesToTableIndicesMap[indexTypeNode.Attributes["def"].Value]];

                    // Find the IndiceEntryViewModel with value = indexValue
                    foreach (var indiceEntryViewModel in currentIndiceViewModel.IndiceEntries)
                    {
                        // The loop has no break, so a later match would replace an earlier one.
                        // Values stay unique here because new entries go through
                        // AddIndiceEntryIfNotExists.
                        if (indiceEntryViewModel.IndiceValue == indexValue)
                        {
                            foundIndiceEntryViewModel = indiceEntryViewModel as IndiceEntryViewModel;
                        }
                    }
                    if (foundIndiceEntryViewModel == null)
                    {
                        // Finds the display name by index name and by the value written as 0x plus
                        // eight uppercase hex digits, for example 26 becomes 0x0000001A.
                        var indiceEntryNode = m_indexDefinitionsXml.SelectSingleNode("INDEX[@name='" + indexTypeNode.Attributes["def"].Value + "']/Index_Node[@ID='0x" + indexValue.ToString("X8") + "']");
                        foundIndiceEntryViewModel = new IndiceEntryViewModel(indiceEntryNode.Attributes["name"].Value, (int)indexValue, currentIndiceViewModel);
                        currentIndiceViewModel.AddIndiceEntryIfNotExists(foundIndiceEntryViewModel);

                        // Compares node references to detect the last level. Entries on the last
                        // level keep a null NextIndiceViewModel.
                        if (indexTypeNodes[indexTypeNodes.Count - 1] != indexTypeNode) // If not last node, create the NextIndiceViewModel
                        {
                            foundIndiceEntryViewModel.NextIndiceViewModel = new IndiceViewModel(indexTypeNodes[indiceNumber + 1].Attributes["def"].Value, OnIndiceSelectionChanged);
                        }
                    }
                    // On the last level this becomes null, but the inner loop ends at the same
                    // moment, so the null is never dereferenced.
                    currentIndiceViewModel = foundIndiceEntryViewModel.NextIndiceViewModel;
                }
            }
            CurrentIndiceViewModel = topLevelIndiceViewModel;
            // The visible chain is rebuilt from scratch. It holds one IndiceViewModel per shown
            // level, top first.
            m_indiceViewModelsList.Clear();

            // Initial selections
            currentIndiceViewModel = topLevelIndiceViewModel;
            // Walks down, selecting the first entry on each level. A level with no entries can
            // only occur when there were no records; it is still added, and the walk stops there.
            while (currentIndiceViewModel != null)
            {
                if (currentIndiceViewModel.IndiceEntries.Count == 0)
                {
                    m_indiceViewModelsList.Add(currentIndiceViewModel);
                    break;
                }
                currentIndiceViewModel.SelectedIndiceEntry = currentIndiceViewModel.IndiceEntries[0];
                (currentIndiceViewModel.IndiceEntries[0] as BaseIndiceEntryViewModel).IsSelected = true;
                m_indiceViewModelsList.Add(currentIndiceViewModel);
                currentIndiceViewModel = (currentIndiceViewModel.SelectedIndiceEntry as IndiceEntryViewModel).NextIndiceViewModel;
            }
            // Reports a change from level 0 because every level has been replaced.
            RaiseSelectedIndicesChanged(0);
        }

        /// <summary>
        /// Reached through the callback handed to every IndiceViewModel built here. Only levels in
        /// the visible chain are handled; a callback from any other level does nothing.
        /// </summary>
        private void OnIndiceSelectionChanged(IIndiceViewModel indiceViewModel)
        {
            for (int indiceNumber = 0; indiceNumber < m_indiceViewModelsList.Count; indiceNumber++)
            {
                if (m_indiceViewModelsList[indiceNumber] == indiceViewModel)
                {
                    int selectedIndiceNumber = indiceNumber;

                    // Update the current selected tree
                    IndiceViewModel currentIndiceViewModel = CurrentIndiceViewModel;
                    RemoveIndicesAfter(selectedIndiceNumber);

                    // Takes selectedIndiceNumber + 1 steps down from the top along the selected
                    // entries, arriving just below the changed level. For example, a change on
                    // level 0 takes one step, to the level under its newly selected entry.
                    for (int currentIndiceNumber = 0; currentIndiceNumber < selectedIndiceNumber + 1; currentIndiceNumber++)
                    {
                        currentIndiceViewModel = (currentIndiceViewModel.SelectedIndiceEntry as IndiceEntryViewModel).NextIndiceViewModel;
                    }
                    // Each lower level keeps its earlier SelectedIndiceEntry, so returning to a
                    // branch restores what was chosen there. A level never visited before gets its
                    // first entry selected.
                    while (currentIndiceViewModel != null)
                    {
                        m_indiceViewModelsList.Add(currentIndiceViewModel);
                        if (currentIndiceViewModel.SelectedIndiceEntry == null)
                        {
                            currentIndiceViewModel.SelectedIndiceEntry = currentIndiceViewModel.IndiceEntries[0];
                            (currentIndiceViewModel.IndiceEntries[0] as BaseIndiceEntryViewModel).IsSelected = true;
                        }
                        currentIndiceViewModel = (currentIndiceViewModel.SelectedIndiceEntry as IndiceEntryViewModel).NextIndiceViewModel;
                    }
                    RaiseSelectedIndicesChanged(selectedIndiceNumber);
                    break;
                }
            }
        }
    }
}

/*
 * Keeps one fine-mode and one coarse-mode view model and passes inputs and selection queries to
 * them. SetInputIndices and SetInputIndicesDef go first; UpdateViewModel then builds both modes
 * and creates the profile manager. Until UpdateViewModel has run, the profile methods do nothing
 * or return false. A profile maps table ID to group key (the comma-joined sequence array) to
 * selected entries. Saving stores entry text with its IDs; applying matches on the text only.
 * Setting ProfileText to a listed name applies that profile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using QACT_v3.BatchCopy;

namespace QACT_v3.Batchcopy.ViewModels
{
    /// <summary>
    /// View model of the batch copy window. The targets are offered in coarse mode (groups of index
    /// values per table) or in fine mode (a tree of the target indices); the coarse selection can
    /// be saved as a named profile per table and is restored from the default profile.
    /// </summary>
    class BatchCopyViewModel : INotifyPropertyChanged
    {
        #region Member variables

        private List<string> m_srcTreeNodeNameList;
        /// <summary>
        /// Only the keys are used: they are the parameter IDs passed to the modes as the parameters
        /// to copy.
        /// </summary>
        private Dictionary<uint, string> m_pidNameMap;
        /// <summary>
        /// Empty defaults let UpdateViewModel run even if SetInputIndices was never called.
        /// </summary>
        private IList<ITableDefinition> m_tableDefList = new List<ITableDefinition>();
        private IList<BatchCopyIndices> m_targetIndices = new List<BatchCopyIndices>();
        private bool m_isVolumeModule;

        /// <summary>
        /// Null until UpdateViewModel; every profile method checks this.
        /// </summary>
        private BCProfileManager m_profileManager;
        /// <summary>
        /// Read-only and only cleared and refilled, so anything bound to ProfilesList keeps the
        /// same collection.
        /// </summary>
        private readonly ObservableCollection<string> m_profilesList = new ObservableCollection<string>();
        private string m_profileText;
        /// <summary>
        /// GetSelectedTargetIndices looks only at FineModeSelected. The two flags are set
        /// independently, and nothing here keeps them opposite.
        /// </summary>
        private bool m_fineModeSelected;
        private bool m_coarseModeSelected = true;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public BatchCopyViewModel()
        {
            // Both mode view models exist from construction and are only set here.
            BatchCopyFineModeVMInstance = new BatchCopyFineModeViewModel();
            BatchCopyCoarseModeVMInstance = new BatchCopyCoarseModeViewModel();
        }

        #region Properties

        public BatchCopyFineModeViewModel BatchCopyFineModeVMInstance { get; private set; }

        public BatchCopyCoarseModeViewModel BatchCopyCoarseModeVMInstance { get; private set; }

        public bool FineModeSelected
        {
            get { return m_fineModeSelected; }
            set { m_fineModeSelected = value; RaisePropertyChanged("FineModeSelected"); }
        }

        public bool CoarseModeSelected
        {
            get { return m_coarseModeSelected; }
            set { m_coarseModeSelected = value; RaisePropertyChanged("CoarseModeSelected"); }
        }

        public ObservableCollection<string> ProfilesList
        {
            get { return m_profilesList; }
        }

        public string ProfileText
        {
            get { return m_profileText; }
            set
            {
                m_profileText = value;
                RaisePropertyChanged("ProfileText");
                // Text that is not a profile name, such as a new name about to be saved, is only
                // stored. A listed name selects that profile's coarse values again.
                if (value != null && m_profilesList.Contains(value))
                {
                    ApplyProfile(value);
                }
            }
        }

        #endregion

        #region Input

        public void SetInputIndices(List<string> srcTreeNodeNameList, Dictionary<uint, string> PID_NameMap, IList<ITableDefinition> tableDefList,
            IList<BatchCopyIndices> targetIndices, bool isVolumeMod)
        {
            m_srcTreeNodeNameList = srcTreeNodeNameList;
            // Null inputs become empty collections, so the later Keys and Select calls do not
            // throw.
            m_pidNameMap = PID_NameMap ?? new Dictionary<uint, string>();
            m_tableDefList = tableDefList ?? new List<ITableDefinition>();
            m_targetIndices = targetIndices ?? new List<BatchCopyIndices>();
            m_isVolumeModule = isVolumeMod;
        }

        public void SetInputIndicesDef(Dictionary<TABLE_INDEX, Dictionary<uint, string>> indicesMap, Dictionary<uint, string> PIDDefMap, Dictionary<uint, string> MIDDefMap)
        {
            BatchCopyFineModeVMInstance.SetInputIndicesDef(indicesMap, PIDDefMap, MIDDefMap);
            BatchCopyCoarseModeVMInstance.SetInputIndicesDef(indicesMap, PIDDefMap, MIDDefMap);
        }

        /// <summary>
        /// Builds both modes from the input and restores the default profile of the tables.
        /// </summary>
        public void UpdateViewModel()
        {
            BatchCopyFineModeVMInstance.UpdateViewModel(m_tableDefList, m_targetIndices, m_isVolumeModule, false);
            BatchCopyCoarseModeVMInstance.UpdateViewModel(m_tableDefList, m_targetIndices, m_isVolumeModule, false);

            // A new manager, limited to the table IDs of the current input, replaces any earlier
            // one on each call.
            m_profileManager = new BCProfileManager(m_tableDefList.Select(x => x.TableID).ToList());
            m_profileManager.LoadProfiles();

            List<string> profileNames;
            string defaultProfileName;
            // The list is cleared first, so it stays empty when GetProfileNames fails.
            m_profilesList.Clear();
            if (m_profileManager.GetProfileNames(out profileNames, out defaultProfileName))
            {
                // Distinct keeps a repeated name from showing twice.
                foreach (string name in profileNames.Distinct())
                {
                    m_profilesList.Add(name);
                }
                if (!string.IsNullOrEmpty(defaultProfileName))
                {
                    ApplyProfile(defaultProfileName);
                    // Sets the field directly instead of ProfileText, so the profile just applied
                    // is not applied a second time. The raised change still lets the view show the
                    // name.
                    m_profileText = defaultProfileName;
                    RaisePropertyChanged("ProfileText");
                }
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// The targets chosen in the active mode, for every parameter of the source module.
        /// </summary>
        public IList<BatchCopyIndices> GetSelectedTargetIndices()
        {
            // Every parameter ID of the source module, or none when there is no map.
            IList<uint> selectedPIDs = m_pidNameMap == null ? new List<uint>() : m_pidNameMap.Keys.ToList();
            if (FineModeSelected)
            {
                return BatchCopyFineModeVMInstance.GetSelectedTargetIndices(selectedPIDs);
            }
            return BatchCopyCoarseModeVMInstance.GetSelectedTargetIndices(selectedPIDs);
        }

        public void ClearSelection()
        {
            BatchCopyFineModeVMInstance.ClearSelection();
            BatchCopyCoarseModeVMInstance.ClearSelection();
        }

        /// <summary>
        /// Counts, per table, the combinations of the selected coarse values for which the table
        /// holds no target; validTblAndCombinationFound tells whether any selected combination has
        /// a target.
        /// </summary>
        public void GetInvalidCombinationsInfo(out uint invalidCount, out bool validTblAndCombinationFound, out StringBuilder invalidCombinations)
        {
            invalidCount = 0;
            validTblAndCombinationFound = false;
            invalidCombinations = new StringBuilder();
            IList<uint> selectedPIDs = m_pidNameMap == null ? new List<uint>() : m_pidNameMap.Keys.ToList();

            foreach (TableCoarseModeViewModel tableViewModel in BatchCopyCoarseModeVMInstance.TableViewModelsList)
            {
                // A target with secondary indices counts once per secondary entry, and a target
                // without them counts once. For example, 6 combinations with one target holding 3
                // secondary entries plus one holding none gives validCount 4, so 2 are invalid and
                // "Name: 2 combination(s) without a target" is added.
                int combinationCount = tableViewModel.GetAllIndiceCombinations().Count();
                int validCount = 0;
                foreach (BatchCopyIndices target in tableViewModel.GetSelectedTargetIndices(selectedPIDs))
                {
                    validCount += target.secondaryIndices.Count > 0 ? target.secondaryIndices.Count : 1;
                }
                if (validCount > 0)
                {
                    validTblAndCombinationFound = true;
                }
                // Only a shortfall is counted, so the cast to uint below never sees a negative
                // number.
                if (combinationCount > validCount)
                {
                    uint tableInvalid = (uint)(combinationCount - validCount);
                    invalidCount += tableInvalid;
                    invalidCombinations.AppendLine(tableViewModel.SourceTableDefiniton.TableName + ": " + tableInvalid + " combination(s) without a target");
                }
            }
        }

        #endregion

        #region Profiles

        /// <summary>
        /// Saves the coarse selection under the given name.
        /// </summary>
        public void SaveSelection(string profileName)
        {
            // Before UpdateViewModel nothing is saved and the name is not listed.
            if (m_profileManager == null)
            {
                return;
            }
            m_profileManager.SaveProfile(profileName, GetCoarseSelection());
            // Saving over an existing name keeps a single list entry.
            if (!m_profilesList.Contains(profileName))
            {
                m_profilesList.Add(profileName);
            }
        }

        /// <summary>
        /// Keeps the coarse selection of a batch copy as the last selected items and makes the
        /// chosen profile the default of the tables.
        /// </summary>
        public void SaveDefaultProfile(string profileName)
        {
            if (m_profileManager == null)
            {
                return;
            }
            // The selection always goes under the fixed name "DefaultProfile", whatever
            // profileName is. profileName only becomes the default if it is already listed.
            m_profileManager.SaveProfile("DefaultProfile", GetCoarseSelection());
            if (!string.IsNullOrEmpty(profileName) && m_profilesList.Contains(profileName))
            {
                m_profileManager.SetDefaultProfile(profileName);
            }
        }

        public bool DeleteProfile(string profileName)
        {
            // Returns false and leaves the list unchanged when there is no manager or the manager
            // refuses the deletion.
            if (m_profileManager == null || !m_profileManager.DeleteProfile(profileName))
            {
                return false;
            }
            m_profilesList.Remove(profileName);
            return true;
        }

        public void SaveProfilesToDisk()
        {
            if (m_profileManager != null)
            {
                // Profile changes stay in the manager until this writes them; no other method here
                // calls SaveProfiles.
                m_profileManager.SaveProfiles();
            }
        }

        /// <summary>
        /// Per table, per group of index sequences, the selected values: text to IDs.
        /// </summary>
        private Dictionary<uint, Dictionary<string, Dictionary<string, string>>> GetCoarseSelection()
        {
            // Covers every table and group of the coarse view; a group with nothing selected still
            // gets an empty entry. Each selected entry's IDs are joined with commas; for example,
            // IDs 1 and 2 become "1,2".
            Dictionary<uint, Dictionary<string, Dictionary<string, string>>> selection = new Dictionary<uint, Dictionary<string, Dictionary<string, string>>>();
            foreach (TableCoarseModeViewModel tableViewModel in BatchCopyCoarseModeVMInstance.TableViewModelsList)
            {
                Dictionary<string, Dictionary<string, string>> groups = new Dictionary<string, Dictionary<string, string>>();
                foreach (IndiceGroupViewModel group in tableViewModel.IndiceGroupsList)
                {
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    foreach (IndiceEntryViewModel entry in group.GetSelectedIndiceEntries())
                    {
                        // If two entries of a group share a text, the later one wins.
                        values[entry.Text] = string.Join(",", entry.GenerateIds());
                    }
                    groups[GetSequenceKey(group)] = values;
                }
                selection[tableViewModel.SourceTableDefiniton.TableID] = groups;
            }
            return selection;
        }

        /// <summary>
        /// Selects the coarse values that the profile holds for each table.
        /// </summary>
        private void ApplyProfile(string profileName)
        {
            Dictionary<uint, Dictionary<string, List<string>>> profile;
            if (m_profileManager == null || !m_profileManager.GetProfile(profileName, out profile))
            {
                return;
            }
            foreach (TableCoarseModeViewModel tableViewModel in BatchCopyCoarseModeVMInstance.TableViewModelsList)
            {
                Dictionary<string, List<string>> groups;
                // Tables the profile does not hold keep their current selection.
                if (!profile.TryGetValue(tableViewModel.SourceTableDefiniton.TableID, out groups))
                {
                    continue;
                }
                foreach (IndiceGroupViewModel group in tableViewModel.IndiceGroupsList)
                {
                    List<string> selectedTexts;
                    // Groups missing from the profile keep their selection. In a group that is
                    // found, every entry is set, so entries not listed get deselected.
                    if (groups.TryGetValue(GetSequenceKey(group), out selectedTexts))
                    {
                        foreach (IndiceEntryViewModel entry in group.IndiceEntriesList)
                        {
                            // Matching is on the display text; the IDs stored on save are not read
                            // here.
                            entry.IsSelected = selectedTexts.Contains(entry.Text);
                        }
                    }
                }
            }
        }

        private static string GetSequenceKey(IndiceGroupViewModel group)
        {
            // For example, a sequence array of 0 and 2 gives "0,2", so a group only matches a
            // saved one with the same sequences in the same order.
            return string.Join(",", group.SequenceArray);
        }

        #endregion

        /// <summary>
        /// The secondary indices of a table that belong to none of its layers, in sequence order.
        /// </summary>
        public static TABLE_INDEX_INFO[] GetSecondaryIndicesSeqInfoNotPartOfLayer(ITableDefinition tableDefinition)
        {
            // Every sequence number in any layer. For example, layers holding 1 and 2 with
            // secondary sequences 0 to 3 leave 0 and 3, in that order.
            HashSet<uint> layeredSequences = new HashSet<uint>(tableDefinition.LayerSequence.Values.SelectMany(x => x));
            return tableDefinition.SecondaryIndicesType
                .Where(x => !layeredSequences.Contains(x.Sequence))
                .OrderBy(x => x.Sequence)
                .ToArray();
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

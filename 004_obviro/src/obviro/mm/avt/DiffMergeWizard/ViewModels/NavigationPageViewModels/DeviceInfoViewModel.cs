/*
 * Builds the tree node for one device, whose children are use-case nodes coloured by the diff
 * result for each use case, and lets a search filter expand or collapse that subtree. The
 * constructor turns each key of usecaseGraphData into a UsecaseInfoViewModel and passes
 * diffUsecaseDefinitions on, so each use case can build its own subgraph children. FilterData
 * matches the device's own name or hex id, then runs the filter on every use case, and expands the
 * device when anything below it matched. ExpandAll and CollapseAll walk the whole Children tree
 * below the device without changing the device itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Windows.Controls;
using System.Windows.Media;


namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    public class DeviceInfoViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// Holds the same use-case nodes that are added to Children, in the same order, but is left
        /// null when the constructor gets no use-case data.
        /// </summary>
        private List<UsecaseInfoViewModel> _usecaseDefinitionList;
        private string _deviceName;
        private uint _deviceId;
        private bool _isEnabled;
        private bool _isVisible;
        private string _additionalInfo;
        ContextMenu _contextMenu;

        public List<UsecaseInfoViewModel> UsecaseDefinitionList
        {
            get { return _usecaseDefinitionList; }
        }

        public string DeviceName
        {
            get { return _deviceName; }
        }

        public uint DeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// usecaseGraphData maps each use case of this device to how it differs.
        /// diffUsecaseDefinitions is handed unchanged to every UsecaseInfoViewModel, which reads it
        /// without a null check.
        /// </summary>
        public DeviceInfoViewModel(string dName, uint dId, Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseGraphData, Dictionary<IUseCaseGraphData, IUseCaseGraphData> diffUsecaseDefinitions)
            : base(null)
        {
            _deviceName = dName;
            _deviceId = dId;
            this.IsSelected = false;
            _isVisible = true;
            IsExpanded = false;
            _isEnabled = true;
            _additionalInfo = string.Empty;

            if (null != usecaseGraphData)
            {
                _usecaseDefinitionList = new List<UsecaseInfoViewModel>();
                foreach (IUseCaseGraphData data in usecaseGraphData.Keys)
                {
                    UsecaseInfoViewModel ucData = new UsecaseInfoViewModel(this, data, diffUsecaseDefinitions);
                    DIFF_TYPE diffType =  usecaseGraphData[data];
                    // The brush is stored for every use case. ApplyForeground is called with it
                    // only when the diff type is not NOT_FOUND, so a NOT_FOUND use case keeps the
                    // red brush in ForegroundBrush without that call.
                    ucData.ForegroundBrush = GetBrushBasedOnDiffType(diffType);
                    if (diffType != DIFF_TYPE.NOT_FOUND)
                    {
                        ucData.ApplyForeground(ucData.ForegroundBrush);
                    }
                    _usecaseDefinitionList.Add(ucData);
                    Children.Add(ucData);
                }
            }
            this.DisplayName = _deviceName;
        }

        /// <summary>
        /// Red for NOT_FOUND, blue for NEW, gray for DIFFERENT, black for any other value.
        /// </summary>
        private static SolidColorBrush GetBrushBasedOnDiffType(DIFF_TYPE diffType)
        {
            switch (diffType)
            {
                case DIFF_TYPE.NOT_FOUND:
                    return Brushes.Red;
                case DIFF_TYPE.NEW:
                    return Brushes.Blue;
                case DIFF_TYPE.DIFFERENT:
                    return Brushes.Gray;
                default:
                    return Brushes.Black;
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public string AdditionalInfo
        {
            get { return _additionalInfo; }
            set
            {
                _additionalInfo = value;
                RaisePropertyChanged("AdditionalInfo");
            }
        }

        public ContextMenu ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged("ContextMenu");
            }
        }

        internal bool FilterData(string searchTextValLowerCase)
        {
            bool found = false;
            // Ids are matched in their 8-digit hex form: id 26 gives "0000001A", which lowercases
            // to "0000001a", so the search "1a" matches it.
            if (DeviceName.ToLower().Contains(searchTextValLowerCase) ||
                DeviceId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
            {
                // Every string contains "", so without this check an empty search would mark every
                // device as found. With it, an empty search finds nothing at this level.
                if (searchTextValLowerCase != "")
                {
                    found = true;
                }
            }

            // The ?? guard covers the null list left when the constructor got no use-case data.
            // The loop has no early exit, so every use case runs its own filter and sets its own
            // expansion state.
            foreach (UsecaseInfoViewModel model in UsecaseDefinitionList ?? Enumerable.Empty<UsecaseInfoViewModel>())
            {
                if (true == model.FilterData(searchTextValLowerCase))
                {
                    found = true;
                }
            }

            // A device with no match is collapsed, so clearing the search text collapses all
            // devices.
            if (found == true)
            {
                IsExpanded = true;
            }
            else
            {
                IsExpanded = false;
            }

            return found;
        }
    

        /// <summary>
        /// Expands every node below this device.
        /// </summary>
        internal void ExpandAll()
        {
            SetExpanded(Children, true);
        }

        /// <summary>
        /// Collapses every node below this device.
        /// </summary>
        internal void CollapseAll()
        {
            SetExpanded(Children, false);
        }

        /// <summary>
        /// Sets each node before recursing into its children, so every descendant at any depth gets
        /// the same state.
        /// </summary>
        private static void SetExpanded(IEnumerable<TreeViewItemViewModel> nodes, bool isExpanded)
        {
            foreach (TreeViewItemViewModel node in nodes)
            {
                node.IsExpanded = isExpanded;
                SetExpanded(node.Children, isExpanded);
            }
        }
    }
}

/*
 * Builds the tree node for one use case, with one SGTViewModel child per subgraph. When
 * diffUsecaseDefinitions contains a use case with the same id, the children come from the subgraph
 * diff map that CompareTo returns and are coloured by their DIFF_TYPE. Otherwise the children are
 * built from the current subgraph list and left uncoloured. FilterData matches the use case's name
 * or hex id, then runs the filter on each subgraph child, expanding the node when anything
 * matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    public class UsecaseInfoViewModel:TreeViewItemViewModel
    {
        private string _usecaseName;
        private uint _usecaseId;
        private IList<ISubGraphData> _subgraphData;
        private IList<ISubGraphConnectionInfo> _subgraphConnInfo;
        /// <summary>
        /// Unlike in DeviceInfoViewModel, the constructor sets neither of these two flags, so both
        /// start as false.
        /// </summary>
        private bool _isEnabled;
        private bool _isVisible;
        private string _additionalInfo;

        public string UsecaseName
        {
            get { return _usecaseName; }
        }

        public uint UsecaseId
        {
            get { return _usecaseId; }
        }

        public IList<ISubGraphData> SubgraphData
        {
            get { return _subgraphData; }
        }

        public IList<ISubGraphConnectionInfo> SubgraphConnInfo
        {
            get { return _subgraphConnInfo; }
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

        public UsecaseInfoViewModel(TreeViewItemViewModel parent, IUseCaseGraphData currentGraphdata, Dictionary<IUseCaseGraphData, IUseCaseGraphData> diffUsecaseDefinitions)
            : base(parent)
        {
            // UsecaseInfo, SubGraphsList and SubGraphConnectionList are read from
            // currentGraphdata, so it must not be null.
            _usecaseId = currentGraphdata.UsecaseInfo.UsecaseId;
            _usecaseName = currentGraphdata.UsecaseInfo.UsecaseName;
            _subgraphData = currentGraphdata.SubGraphsList;
            _subgraphConnInfo = currentGraphdata.SubGraphConnectionList;

            this.IsSelected = false;
            // Matches by UsecaseId only, not by reference. If several keys share the id, the first
            // one the enumeration yields is used.
            IUseCaseGraphData usecaseData = diffUsecaseDefinitions.Keys.FirstOrDefault(X => X.UsecaseInfo.UsecaseId == _usecaseId);
            if (null != usecaseData)
            {
                IUseCaseGraphData diffUsecaseData = diffUsecaseDefinitions[usecaseData];

                Dictionary<ISubGraphData, DIFF_TYPE> subGraphDiffMap = null;
                Dictionary<ISubGraphConnectionInfo, DIFF_TYPE> connForDiffMap = null;
                // The comparison runs on the matched key and its mapped value, not on
                // currentGraphdata. The subgraph children are then taken from the keys of
                // subGraphDiffMap.
                usecaseData.CompareTo(diffUsecaseData, out subGraphDiffMap, out connForDiffMap);

                foreach (ISubGraphData sgData in subGraphDiffMap.Keys)
                {
                    SGTViewModel sgtViewModel = new SGTViewModel(this, sgData);
                    DIFF_TYPE diffType = subGraphDiffMap[sgData];
                    // Only ForegroundBrush is set here. ApplyForeground is not called for subgraph
                    // nodes.
                    sgtViewModel.ForegroundBrush = GetBrushBasedOnDiffType(diffType);
                    Children.Add(sgtViewModel);
                }
            }
            else
            {
                // With no matching entry in the diff map, every subgraph of the current data
                // becomes a child with its default brush.
                foreach (ISubGraphData subgraphData in currentGraphdata.SubGraphsList)
                {
                    SGTViewModel sgtViewModel = new SGTViewModel(this, subgraphData);
                    Children.Add(sgtViewModel);
                }
            }

            this.DisplayName = _usecaseName;
        }


        /// <summary>
        /// Uses the same colour mapping as DeviceInfoViewModel: red for NOT_FOUND, blue for NEW,
        /// gray for DIFFERENT, black otherwise.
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

        internal bool FilterData(string searchTextValLowerCase)
        {
            bool found = false;
            if (UsecaseName.ToLower().Contains(searchTextValLowerCase) ||
                UsecaseId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
            {
                // An empty search never counts as a match for the use case itself, because every
                // string contains "".
                if (searchTextValLowerCase != "")
                {
                    found = true;
                }
            }

            // Only SGTViewModel children are asked, and every one of them is visited, so each
            // subgraph and its modules update their own expansion state.
            foreach (TreeViewItemViewModel sgtViewModel in Children)
            {
                SGTViewModel modViewModel = sgtViewModel as SGTViewModel;
                if (null != modViewModel)
                {
                    if (true == modViewModel.FilterData(searchTextValLowerCase))
                    {
                        found = true;
                    }
                }
            }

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
    }
}

/*
 * Presents a supported module list through a WPF collection view that a UI can search, filter by
 * port category and sort. The constructor stores the list, and InitializeViewModel wraps it in the
 * default collection view, hooks ModuleListFilter as that view's filter and applies the default
 * sort by module id. Changing FilterString or SelectedSortByIndex rebuilds the sort and refreshes
 * the view. ButtonCommand passes its parameter to SetFilter, which picks a category, clears the
 * search text and refreshes. Property changes are announced through PropertyChanged for binding.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    public class ModuleChooserViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// SelectedSortByIndex casts its int straight to this enum, so the value order must match
        /// SortByList: 0 is "Module Id", 1 is "Name".
        /// </summary>
        public enum MODULELIST_SORTTYPE
        {
            SORTBY_MID = 0,
            SORTBY_NAME,
        };

        public enum MODULELIST_FILTERTYPE
        {
            FILTER_ALL = 0,
            FILTER_SOURCE,
            FILTER_SINK,
            FILTER_PROCESSING
        };

        /// <summary>
        /// The filter and sort act on a view over this list, so the list's own item order is left
        /// unchanged.
        /// </summary>
        protected IList<IModuleInfo> _supportedModuleInfoList;

        protected MODULELIST_FILTERTYPE _filterType;

        protected ICollectionView _moduleListView;
        /// <summary>
        /// This is set once to the full list count and is not updated when the filter hides items.
        /// </summary>
        protected int _moduleInfoCount;
        protected MODULELIST_SORTTYPE _selectedSortByIndex;
        protected string _filterString;
        protected ModuleViewModel _selectedModule;
        protected ICommand _ButtonCommand;

        public IList<string> SortByList
        {
            get
            {
                // A new list is built on each get, and its positions line up with the
                // MODULELIST_SORTTYPE values.
                return new List<string> { "Module Id", "Name" };
            }
        }

        public ICollectionView ModuleListView
        {
            get { return _moduleListView; }
        }

        public int ModuleInfoCount
        {
            get
            {
                return _moduleInfoCount;
            }
            set
            {
                if (_moduleInfoCount == value)
                {
                    return;
                }

                _moduleInfoCount = value;
                RaisePropertyChanged("ModuleInfoCount");
            }
        }

        public int SelectedSortByIndex
        {
            get { return (int)_selectedSortByIndex; }
            set
            {
                if ((int)_selectedSortByIndex == value)
                {
                    return;
                }

                // No range check is done here, so a value outside the enum reaches UpdateSort's
                // default branch and leaves the view unsorted.
                _selectedSortByIndex = (MODULELIST_SORTTYPE)value;
                RaisePropertyChanged("SelectedSortByIndex");
                UpdateSort();
            }
        }

        public string FilterString
        {
            get { return _filterString; }
            set
            {
                if (_filterString == value)
                {
                    return;
                }

                _filterString = value;
                RaisePropertyChanged("FilterString");
                // UpdateSort ends with Refresh, which makes the view run ModuleListFilter again
                // with the new text.
                UpdateSort();
            }
        }

        public MODULELIST_FILTERTYPE FilterType
        {
            get { return _filterType; }
            set
            {
                if (_filterType == value)
                {
                    return;
                }

                // Unlike the other setters, this one does not refresh the view, so the new
                // category shows only after a refresh such as the one in SetFilter.
                _filterType = value;
                RaisePropertyChanged("FilterType");
            }
        }

        public void SetFilter(object obj)
        {
            // A null parameter throws here, and any text not listed below falls back to showing
            // all modules.
            string mode = obj.ToString();
            switch (mode)
            {
                case "ShowAll": FilterType = MODULELIST_FILTERTYPE.FILTER_ALL; break;
                case "ShowSources": FilterType = MODULELIST_FILTERTYPE.FILTER_SOURCE; break;
                case "ShowSinks": FilterType = MODULELIST_FILTERTYPE.FILTER_SINK; break;
                case "ShowProcessing": FilterType = MODULELIST_FILTERTYPE.FILTER_PROCESSING; break;
                default: FilterType = MODULELIST_FILTERTYPE.FILTER_ALL; break;
            }
            FilterString = "";
            // The FilterString setter refreshes only when the text actually changes, so this call
            // is still needed when the search box was already empty.
            _moduleListView.Refresh();
        }

        public void UpdateSort()
        {
            // Clearing first keeps exactly one sort key active.
            _moduleListView.SortDescriptions.Clear();
            switch (_selectedSortByIndex)
            {
                case MODULELIST_SORTTYPE.SORTBY_MID:
                    _moduleListView.SortDescriptions.Add(new SortDescription("ModuleId", ListSortDirection.Ascending));
                    break;
                case MODULELIST_SORTTYPE.SORTBY_NAME:
                    _moduleListView.SortDescriptions.Add(new SortDescription("ModuleName", ListSortDirection.Ascending));
                    break;
                default:
                    break;
            }
            _moduleListView.Refresh();
        }

        protected bool ModuleListFilter(object item)
        {
            bool nameFilter = false;

            IModuleInfo moduleInfo = item as IModuleInfo;

            string filterString = _filterString;
            // An empty search or a lone "*" matches every module, and the category check below
            // still applies.
            if (string.IsNullOrEmpty(filterString) ||
                 (filterString.CompareTo("*") == 0))
            {
                nameFilter = true;
            }
            else
            {
                string tmpFilterString = filterString;
                // The id is matched as uppercase hex after any "0x" prefix is removed, so "0x1a"
                // finds module id 26 ("0x1A") while the name is searched with the unmodified text.
                tmpFilterString = tmpFilterString.Replace("0x", "");
                tmpFilterString = tmpFilterString.Replace("0X", "");
                string tmpModuleId = string.Format("0x{0:X}", moduleInfo.ModuleId);
                nameFilter = moduleInfo.ModuleName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0 ||
                             tmpModuleId.IndexOf(tmpFilterString, StringComparison.OrdinalIgnoreCase) >= 0;
                             
            }

            switch (_filterType)
            {
                case MODULELIST_FILTERTYPE.FILTER_SOURCE:
                    // Sources have no input ports, sinks have no output ports, and processing
                    // modules need both kinds; these tests are combined with the text match.
                    nameFilter &= moduleInfo.InputPorts.Count == 0;
                    break;

                case MODULELIST_FILTERTYPE.FILTER_SINK:
                    nameFilter &= moduleInfo.OutputPorts.Count == 0;
                    break;

                case MODULELIST_FILTERTYPE.FILTER_PROCESSING:
                    nameFilter &= (moduleInfo.InputPorts.Count > 0) && (moduleInfo.OutputPorts.Count > 0);
                    break;

                case MODULELIST_FILTERTYPE.FILTER_ALL:
                default:
                    break;
            }

            return nameFilter;
        }

        public ModuleViewModel SelectedModule
        {
            get
            {
                return _selectedModule;
            }
            set
            {
                if (_selectedModule == value)
                {
                    return;
                }
                _selectedModule = value;
                RaisePropertyChanged("SelectedModule");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="supportedModuleInfoList"></param>
        public ModuleChooserViewModel(IList<IModuleInfo> supportedModuleInfoList)
        {
            _supportedModuleInfoList = supportedModuleInfoList;
            InitializeViewModel();
        }

        protected virtual void InitializeViewModel()
        {
            _moduleInfoCount = _supportedModuleInfoList.Count;
            // The filter is attached before the first Refresh, so hidden items are never shown
            // unfiltered.
            _moduleListView = CollectionViewSource.GetDefaultView(_supportedModuleInfoList);

            _moduleListView.Filter = ModuleListFilter;

            FilterType = MODULELIST_FILTERTYPE.FILTER_ALL;
            // The backing field is set directly, so no change event or extra sort happens during
            // setup.
            _filterString = "";

            // The sort key must be set before UpdateSort so the initial order is ascending module
            // id.
            _selectedSortByIndex = MODULELIST_SORTTYPE.SORTBY_MID;
            UpdateSort();

            _moduleListView.Refresh();

            ButtonCommand = new RelayCommand(arg => SetFilter(arg));
        }

        public ICommand ButtonCommand
        {
            get { return _ButtonCommand; }
            set { _ButtonCommand = value; }
        }

        #region RaisePropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The event is raised only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}

/*
 * Abstract tree-node view model holding a read-only label, a Visibility that raises change
 * notifications and a child collection, while subclasses supply selection clearing, collection of
 * selected checkbox nodes and filter-driven visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    public abstract class BaseTreeViewModel:INotifyPropertyChanged
    {       
        private string _displayText = null;
        /// <summary>
        /// Nodes start collapsed, so one stays hidden until a caller or filter pass sets
        /// Visibility.
        /// </summary>
        private Visibility _isVisible = Visibility.Collapsed;
        public string DisplayText
        {
            get { return _displayText; }
        }

        public Visibility Visibility
        {
            get { return _isVisible; }
            // Every assignment raises a notification, even when the value is unchanged.
            set
            {
                _isVisible = value;
                NotifyPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Replacing this collection raises no notification, because the auto-setter never calls
        /// NotifyPropertyChanged.
        /// </summary>
        public ObservableCollection<BaseTreeViewModel> Children { get; set; }

        #region PropertyChangeNotifier

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        protected BaseTreeViewModel(string displayText)
        {
            _displayText = displayText;
            _isVisible = Visibility.Collapsed;
            Children = new ObservableCollection<BaseTreeViewModel>();            
        }

        public abstract void ClearAllSelection();
        /// <summary>
        /// The list is passed by ref, so implementations may append to it or replace it.
        /// </summary>
        public abstract void AddSelectedCheckBoxTreeViewModels(ref List<CheckBoxTreeViewModelV2> checkBoxTreeViewModelList);
        public abstract void UpdateVisibilityBasedOnFilterParams(bool showOnlyBasic, string searchText, string parentNodePath);        
    }
}

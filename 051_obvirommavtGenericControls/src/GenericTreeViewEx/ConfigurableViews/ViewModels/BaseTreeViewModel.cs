/*
 * Abstract base for the nodes of a checkable tree. Each node keeps a parent link and an observable
 * list of children, and raises change notifications for expansion and check state. Checking a node
 * pushes the value down to every descendant, then asks the parent to recompute its state from its
 * children, which can climb to the root. Subclasses supply the text and font weight, and must call
 * InitializeViewModel before the children list is used, since the constructor only stores the
 * parent. Dispose tears down the subtree below this node.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal abstract class BaseTreeViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Fields
        //--------------------------------------------------------------

        private BaseTreeViewModel _parentNode;

        private bool _isExpanded;

        /// <summary>
        /// Holds three states: true, false, or null when the children disagree.
        /// </summary>
        private Nullable<bool> _isChecked;
        protected ObservableCollection<BaseTreeViewModel> _childNodes; 
        #endregion
        #region Properties
        //--------------------------------------------------------------
        public abstract string DisplayText { get; }
        public abstract string DescriptionText { get; set;}
        public abstract FontWeight FontWeight { get; }

        public Visibility Visibility { get { return Visibility.Visible; } }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; RaisePropertyChanged("IsExpanded"); }
        }

        public Nullable<bool> IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true);/*pass updateChildren as true and updateParent as true*/ }
        }

        /// <summary>
        /// Returning when the value is unchanged ends both the downward and the upward walk once
        /// nothing changes. A null value is never pushed to children, so marking a parent
        /// indeterminate leaves their own states as they are.
        /// </summary>
        void SetIsChecked(Nullable<bool> value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked) { return; }

            _isChecked = value;

            if (updateChildren && _isChecked.HasValue)
            {
                foreach (BaseTreeViewModel child in _childNodes)
                { child.SetIsChecked(_isChecked, true, false);  /*pass updateChildren as true and updateParent as false to avoid loop*/ }
            }
            if (updateParent && _parentNode != null)
            { _parentNode.VerifyCheckState(); /*update CheckState of all the Parent Nodes*/ }
            RaisePropertyChanged("IsChecked");
        }

        /// <summary>
        /// Reduces the children to one value: all true gives true, all false gives false, and any
        /// mix gives null and stops the scan. With no children the loop never runs and the result
        /// is null. The result is applied without touching the children, then passed further up.
        /// </summary>
        void VerifyCheckState()
        {
            Nullable<bool> checkState = null;
            for (int i = 0; i < _childNodes.Count; ++i)
            {
                Nullable<bool> current = _childNodes[i].IsChecked;
                if (i == 0) //if first child - set the checkstate as first child CheckState
                { checkState = current; }
                else if (checkState != current) //if any other child is having different check state - possible only in case of true or false
                { checkState = null; break; }
            }
            SetIsChecked(checkState, false, true);
        }

        public ObservableCollection<BaseTreeViewModel> ChildNodes
        {
            get { return _childNodes; }
        }

        #endregion
        #region Events
        //--------------------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Functions
        //--------------------------------------------------------------
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected BaseTreeViewModel(BaseTreeViewModel parentNode)
        {
            _parentNode = parentNode;
        }

        protected virtual void InitializeViewModel()
        {
            _isChecked = false;
            _isExpanded = true;
            _childNodes = new ObservableCollection<BaseTreeViewModel>();
        }

        /// <summary>
        /// Clears the child nodes and calls child node's Dispose
        /// </summary>
        public virtual void Dispose()
        {
            // The loop runs over a copy because removing items from the ObservableCollection while
            // enumerating it directly would throw.
            List<BaseTreeViewModel> allChildren = new List<BaseTreeViewModel>(_childNodes);

            allChildren.ForEach(item =>
                { 
                    _childNodes.Remove(item);
                    item.Dispose();
                }
            );
        }
        #endregion
    }
}

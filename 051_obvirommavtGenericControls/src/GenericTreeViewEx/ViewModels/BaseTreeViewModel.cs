using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    //Delegate to handle data modified event
    public delegate void DataModifiedDelegate();
    //Delegate to handle Invalid data added/removed event
    public delegate void InvalidDataDelegate(bool isInvalidDataPresent);
    //Delegate to handle visibility changed event
    public delegate void VisibilityChangedDelegate(Visibility visibility);

    // BaseTreeViewModel is the ViewModel that will be shown in the generic Tree view
    // This is a base class for all nodes of TreeView and offers base functionality additional Info, Basic Info, Basic Setting etc
    // nodes
    public abstract class BaseTreeViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Parent Node of the current node
        /// </summary>
        protected BaseTreeViewModel _parentNode = null; 
        /// <summary>
        /// Properties of the Node, relevant for the UI
        /// </summary>
        protected string _groupName = null;
        protected string _subGroupName = null;

        //Data modified event
        public event DataModifiedDelegate OnDataModified;
        //Invalid data added/removed event
        public event InvalidDataDelegate OnInvalidDataAddedRemoved;
        //Visibility changed event
        public event VisibilityChangedDelegate OnVisibilityChanged;

        protected string _toolTipString = null;
        protected bool _isToolTipEnabled = false;
        protected Brush _foregroundBrush;
        protected Visibility _visibility;
        /// <summary>
        /// A public field: writing it directly skips the ModifiedStatus change notification, which
        /// only the property setter raises.
        /// </summary>
        public MODIFIED_STATUS _modifiedStatus;
        protected bool _isExpanded;
        protected bool _hasInvalidData;
        protected ObservableCollection<BaseTreeViewModel> _childNodes;
        /// <summary>
        /// Abstract properties for the inheriting children
        /// </summary>
        public abstract string AutomationIdStr { get;}
        public abstract string DisplayText { get; }

        /// <summary>
        /// Nodes without an override return String.Empty.
        /// </summary>
        public virtual string GetHelpKeyword() { return String.Empty; }

        public BaseTreeViewModel ParentNode
        {
            get { return _parentNode; }
        }

        public string GroupName
        {
            get { return _groupName; }
        }
        public string SubGroupName
        {
            get { return _subGroupName; }
        }
        /// <summary>
        /// ToolTip Related properties
        /// </summary>
        /// 
        public string ToolTipString
        {
            get { return _toolTipString; }
        }
        public bool IsToolTipEnabled
        {
            get { return _isToolTipEnabled; }
        }
        public Brush ForegroundBrush
        {
            get { return _foregroundBrush; }
            set
            {
                _foregroundBrush = value;
                this.RaisePropertyChanged("ForegroundBrush");
            }
        }

        /// <summary>
        /// Node Visibility
        /// </summary>
        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                this.RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Method to refresh the text displayed, triggers a property changed with propertyname = "DisplayText"
        /// Called by ModelToViewModelConverter in a model based Tree.  
        /// </summary>
        public void RefreshDisplayText()
        {
            this.RaisePropertyChanged("DisplayText");
        }


        //Method to retrieve payload from viewmodel, override this method of all corresponding viewmodel
        public abstract byte[] GetPayload();

        //Method to refresh viewmodel data from payload, override this methos for all corresponding viewmodel classes
        public abstract void RefreshViewFromPayload();

        //Releases the resources held by the viewmodel, implemented by all corresponding viewmodel classes
        public abstract void Dispose();

        public MODIFIED_STATUS ModifiedStatus
        {
            get { return _modifiedStatus; }
            // This setter and the other setters raise PropertyChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                _modifiedStatus = value;
                this.RaisePropertyChanged("ModifiedStatus");
            }
        }

        /// <summary>
        /// IsExpanded property of the node, used with TWO way binding with the Tree nodes
        /// to expand a tree node in the view.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                this.RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Check for invalid Data.
        /// </summary>
        public bool HasInvalidData
        {
            get { return _hasInvalidData; }
            // Setting this raises only PropertyChanged. OnInvalidDataAddedRemoved is a separate
            // event raised through RaiseInvalidDataAddedRemovedEvent.
            protected set
            {
                _hasInvalidData = value;
                this.RaisePropertyChanged("HasInvalidData");
            }
        }

        /// <summary>
        /// Child nodes of the node
        /// </summary>
        public ObservableCollection<BaseTreeViewModel> ChildNodes
        {
            get { return _childNodes; }
        }

        /// <summary>
        /// Name / value pair support is an instance data specific property and will 
        /// only be supported by NV item tree view model classes and some subclasses. 
        /// This method is defined here (not in NvItemViewModel) so that the recursion 
        /// logic for adding name value pairs to a list works without having to add 
        /// extra properties to the tree after hitting an exception in recursion (e.g. CMMB, 
        /// MBMS nodes do not have the definition of AddNameValuePairsToList method).
        /// </summary>
        /// <param name="nameValuePairsList"></param>
        /// <param name="onlyBasic">Flag to include only basic items for name value pairs (Hex & QCN formats)</param>
        /// <param name="prefix">Optional string to prepend to all generated names</param>
        internal abstract void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList,  bool onlyBasic, string prefix);

        /// <summary>
        /// Overriden and implemented by viewmodels that are editable
        /// It is used to get copy/paste specific information.
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="isContainerViewModel"></param>
        /// <returns></returns>
        internal abstract bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel);

        #region event methods

        /// <summary>
        /// Raise Event to view that Data has been modified.
        /// </summary>
        protected void RaiseDataModifiedEvent()
        {
            // Handlers run synchronously on the calling thread. With no subscriber the call does
            // nothing.
            if (OnDataModified != null)
            {
                OnDataModified();
            }
        }

        /// <summary>
        /// Raises event if there are and are no invalid data inside the node
        /// </summary>
        /// <param name="isInvalidDataPresent"></param>
        protected void RaiseInvalidDataAddedRemovedEvent(bool isInvalidDataPresent)
        {
            if (OnInvalidDataAddedRemoved != null)
            {
                OnInvalidDataAddedRemoved(isInvalidDataPresent);
            }
        }

        /// <summary>
        /// To raise visibility changed event.
        /// </summary>
        /// <param name="visibility"></param>
        protected void RaiseVisibilityChangedEvent(Visibility visibility)
        { 
            if(OnVisibilityChanged != null)
            {
                OnVisibilityChanged(visibility);
            }
        }

        #endregion

        // ReadOnly nodes
        /// <summary>
        /// Sets the readonly attribute of this object to reflect its children 
        /// in setting access attributes
        /// </summary>
        /// <param name="isReadOnly"></param>
        public virtual void SetReadOnly(bool isReadOnly)
        {
            // The base only forwards the flag. A node with no override and no children does
            // nothing.
            foreach (BaseTreeViewModel child in _childNodes)
            {
                child.SetReadOnly(isReadOnly);
            }
        }

        internal virtual void UpdateVisibilityBasedOnFilterParams(FilterConfiguration filterConfiguration, string parentNodePath)
        {
            foreach (BaseTreeViewModel child in _childNodes)
            {
                // Each level appends its own DisplayText to the path handed down. With
                // parentNodePath "Root" and DisplayText "A", the children receive "Root.A". An
                // empty starting path gives ".A". The base node does not change its own Visibility
                // here.
                child.UpdateVisibilityBasedOnFilterParams(filterConfiguration, parentNodePath + "." + this.DisplayText);
            }
        }

        /// <summary>
        /// Sets data as received from device i.e. data changes saved.
        /// </summary>
        public virtual void SetDataComplete()
        {
            // Leaf case: only MODIFIED moves to SAVED. A leaf that is UNMODIFIED or already SAVED
            // keeps its status.
            if (_childNodes.Count == 0)
            {
                if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
                {
                    ModifiedStatus = MODIFIED_STATUS.SAVED;
                }
                return;
            }

            // Children are settled first so the check below sees their final status after this
            // save pass.
            foreach (var child in _childNodes)
            {
                child.SetDataComplete();
            }
            // This holds the first child that is SAVED after the recursion, or null when none is.
            var modifiedNodes = _childNodes.FirstOrDefault(
                item => item._modifiedStatus == MODIFIED_STATUS.SAVED);
            // No child was saved: a node that was MODIFIED itself becomes SAVED, and any other
            // status, including an earlier SAVED, resets to UNMODIFIED.
            if (modifiedNodes == null)
            {
                if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
                {
                    ModifiedStatus = MODIFIED_STATUS.SAVED;
                }
                else
                {
                    ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                }
            }
            else
            {
                ModifiedStatus = MODIFIED_STATUS.SAVED;
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented for InotifyPropertyChanged Event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // take a copy to prevent thread issues
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Only the parent link is set here. The brush, invalid-data flag and child collection come
        /// from InitializeViewModel.
        /// </summary>
        protected BaseTreeViewModel(BaseTreeViewModel parentNode)
        {
            //tooltip is displayed dynamic based on the displayed text.
            _toolTipString = null;
            _parentNode = parentNode;
        }

        /// <summary>
        /// Initializes ViewModel
        /// </summary>
        protected virtual void InitializeViewModel()
        {
            _foregroundBrush = Brushes.Black;

            _hasInvalidData = false;

            // The child collection exists only after this runs, and the constructor does not call
            // it. SetReadOnly, SetDataComplete, filtering and expand/collapse all iterate
            // _childNodes, so a derived type must call InitializeViewModel first.
            _childNodes = new ObservableCollection<BaseTreeViewModel>();
        }
        #region Expand/Collapse Support

        public void ExpandAllNodes()
        {
            // Children are expanded before this node, so the node's own IsExpanded change is
            // raised last.
            foreach (BaseTreeViewModel child in _childNodes)
            {
                child.ExpandAllNodes();
            }
            this.IsExpanded = true;
        }

        public void CollapseAllNodes()
        {
            // Same order as ExpandAllNodes: the subtree is collapsed before this node.
            foreach (BaseTreeViewModel child in _childNodes)
            {
                child.CollapseAllNodes();
            }
            this.IsExpanded = false;
        }
        #endregion

        #region Helper Methods

        protected virtual string GetInterfaceName()
        {
            BaseTreeViewModel curParent = this;
            // The search starts at this node itself, not its parent, and returns the nearest
            // InterfaceTreeViewModel going up. It returns String.Empty when no ancestor is one.
            while (curParent != null)
            {
                InterfaceTreeViewModel interfaceViewModel = curParent as InterfaceTreeViewModel;
                if (interfaceViewModel != null)
                {
                    return interfaceViewModel.InterfaceName;
                }
                curParent = curParent.ParentNode;
            }
            return String.Empty;
        }
        #endregion
    }
}

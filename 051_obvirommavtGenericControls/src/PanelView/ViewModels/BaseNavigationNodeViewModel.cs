using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Base navigation node datacontext model
    /// </summary>
    public class BaseNavigationNodeViewModel : INavigationNodeViewModel, INotifyPropertyChanged
    {
        #region private methods

        /// <summary>
        /// Method to be called by the subclasses whenever a property value has been changed
        /// </summary>
        /// <param name="propertyName">property name where it was changed</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region protected methods

        /// <summary>
        /// Initialize the base class
        /// To be used when the Class constructor doesnt have childnodes
        /// </summary>
        /// <param name="childNodes">Readonly collecction of child node items</param>
        protected void Initialize(ReadOnlyObservableCollection<INavigationNodeViewModel> childNodes)
        {
            //kept hadchildnodes as true as we cant have onlay one item which doesnt have child nodes to have an expander (due to UI alignment issue)
            m_hasChildNodes = true;
            // Only Initialize sets the child nodes and the expand command. The constructors
            // without a child collection leave ChildNodes and OnExpandedOrCollapsed null and
            // HasChildNodes false. The view skips the command when it is null, so double-clicking
            // such a node does nothing.
            m_childNodes = childNodes;
            // The view passes a bool, boxed as object, for the requested expanded state. The base
            // OnExpandCollapsed does nothing, so subclasses override it to react.
            m_OnExpandedOrCollapsed = new RelayCommand(new Action<object>(OnExpandCollapsed));
        }
        #endregion
        #region public properties

        private string m_displayText;
        private bool m_hasChildNodes;
        /// <summary>
        /// A node is keyed either by one uint ID or by an IndicesList. Each constructor family sets
        /// one and leaves the other at its default, 0 or null.
        /// </summary>
        private uint m_Id;

        /// <summary>
        /// Title to be displayed on the particular node
        /// </summary>
        public string DisplayText
        {
            get
            {
                return m_displayText;

            }
            set
            {
                m_displayText = value;
                RaisePropertyChanged("DisplayText");
            }
        }

        /// <summary>
        /// false: no child nodes. true: has child nodes
        /// </summary>
        public bool HasChildNodes
        {
            get
            {
                return m_hasChildNodes;
            }
            set
            {
                m_hasChildNodes = value;
                RaisePropertyChanged("HasChildNodes");
            }
        }

        /// <summary>
        /// Id of the node
        /// </summary>
        public uint ID
        {
            get { return m_Id; }
        }

        /// <summary>
        /// IndicesList for the node
        /// </summary>
        public IndicesList IDs
        {
            get { return m_Ids; }
        }

        /// <summary>
        /// Any data associated with this node will be kept as Tag.
        /// On selection of this item, this data can sent to the actionprovider
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            // The Tag setter raises no PropertyChanged, so bindings on Tag will not see the
            // change.
            set { m_tag = value; }
        }

        /// <summary>
        /// Parent/null in case of root node
        /// </summary>
        public INavigationNodeViewModel Parent
        {
            get { return m_parentNode; }
        }
        
        private IndicesList m_Ids;
        private object m_tag;
        private INavigationNodeViewModel m_parentNode; 
        private ReadOnlyObservableCollection<INavigationNodeViewModel> m_childNodes;
        private ICommand m_OnExpandedOrCollapsed;

        /// <summary>
        /// ChildNodes
        /// </summary>
        public ReadOnlyObservableCollection<INavigationNodeViewModel> ChildNodes
        {
            get { return m_childNodes; }
        }

        /// <summary>
        /// Expand / collapse command
        /// </summary>
        public ICommand OnExpandedOrCollapsed
        {
            get { return m_OnExpandedOrCollapsed; }
        }
        #endregion

        #region public methods
        
        /// <summary>
        /// Gets called when a particular node is expanded or collaped
        /// </summary>
        /// <param name="isExpanded">bool value indicating if the node is expanded or collapsed</param>
        protected virtual void OnExpandCollapsed(object isExpanded)
        {
            
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Class constructor
        /// </summary>
        protected BaseNavigationNodeViewModel(string displayText, uint id, object Tag, BaseNavigationNodeViewModel parentNode, ReadOnlyObservableCollection<INavigationNodeViewModel> childNodes)
        {
            m_displayText = displayText;
            m_Id = id;
            m_tag = Tag;
            // The parent is null for a root node. It is taken as the base class but exposed
            // through the interface.
            this.m_parentNode = parentNode;
            Initialize(childNodes);
        }

        /// <summary>
        /// ID-based node without children. IDs stays null, ChildNodes and the expand command stay
        /// null.
        /// </summary>
        protected BaseNavigationNodeViewModel(string displayText, uint id, object Tag, BaseNavigationNodeViewModel parentNode)
        {
            m_displayText = displayText;
            m_Id = id;
            m_tag = Tag;
            this.m_parentNode = parentNode;
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        protected BaseNavigationNodeViewModel(string displayText, IndicesList ids, object Tag, BaseNavigationNodeViewModel parentNode, ReadOnlyObservableCollection<INavigationNodeViewModel> childNodes)
        {
            // IndicesList-based node. ID stays 0.
            m_displayText = displayText;
            m_Ids = ids;
            m_tag = Tag;
            this.m_parentNode = parentNode;
            Initialize(childNodes);
        }

        protected BaseNavigationNodeViewModel(string displayText, IndicesList ids, object Tag, BaseNavigationNodeViewModel parentNode)
        {
            m_displayText = displayText;
            m_Ids = ids;
            m_tag = Tag;
            this.m_parentNode = parentNode;
        }
        #endregion
        #region Property Changed event

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}

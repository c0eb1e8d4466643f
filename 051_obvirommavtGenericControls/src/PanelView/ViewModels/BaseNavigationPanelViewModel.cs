using System.Collections.ObjectModel;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Navigation logic must contain ViewModel class for views
    /// </summary>
    public class BaseNavigationPanelViewModel : INavigationPanelViewModel, INotifyPropertyChanged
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
        /// Class constructor
        /// </summary>
        protected BaseNavigationPanelViewModel(ReadOnlyObservableCollection<INavigationNodeViewModel> navigationNodes)
        {
            Initialize(navigationNodes);
        }

        /// <summary>
        /// With this constructor NavigationNodes stays null, and the tree shows nothing, until
        /// Initialize or the setter is called.
        /// </summary>
        protected BaseNavigationPanelViewModel()
        {
        }

        protected void Initialize(ReadOnlyObservableCollection<INavigationNodeViewModel> navigationNodes)
        {
            // This assigns the field without raising PropertyChanged, so it suits construction
            // only. Replace the nodes later through the NavigationNodes setter so bound views
            // refresh.
            m_navigationNodes = navigationNodes;
        }

        #endregion
        #region public properties

        private ReadOnlyObservableCollection<INavigationNodeViewModel> m_navigationNodes;

        /// <summary>
        /// Navigation nodes collection
        /// </summary>
        public ReadOnlyObservableCollection<INavigationNodeViewModel> NavigationNodes
        {
            get { return m_navigationNodes; }
            set
            {
                // This replaces the whole collection. Changes to items inside it are reported by
                // the collection itself, not here.
                m_navigationNodes = value;
                RaisePropertyChanged("NavigationNodes");
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// UI item/node selection changed event handler
        /// </summary>
        /// <param name="previousSelectedNode">Previously selected node model</param>
        /// <param name="presentSelectedNode">Currently selected node model</param>
        public virtual void SelectedNodeChanged(INavigationNodeViewModel previousSelectedNode, INavigationNodeViewModel presentSelectedNode)
        {
        }
        #endregion
        #region Property Changed event

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}

using System.Collections.ObjectModel;
using System.Windows.Input;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// A node of the navigation panel tree.
    /// </summary>
    public interface INavigationNodeViewModel
    {
        /// <summary>
        /// UI text of the node
        /// </summary>
        string DisplayText { get; set; }

        /// <summary>
        /// Id of the node, for nodes made with one id
        /// </summary>
        uint ID { get; }

        /// <summary>
        /// Ids of the node, for nodes made with a list of ids
        /// </summary>
        IndicesList IDs { get; }

        /// <summary>
        /// Parent node; null for a root node
        /// </summary>
        INavigationNodeViewModel Parent { get; }

        /// <summary>
        /// Child nodes; null for a leaf node
        /// </summary>
        ReadOnlyObservableCollection<INavigationNodeViewModel> ChildNodes { get; }

        /// <summary>
        /// Command run with the new expanded state when the node is expanded or collapsed
        /// </summary>
        ICommand OnExpandedOrCollapsed { get; }
    }
}

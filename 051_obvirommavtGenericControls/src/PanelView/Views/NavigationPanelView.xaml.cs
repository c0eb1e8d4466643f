/*
 * Forwards tree item mouse input to the view models. A left-button release on an item records that
 * item's node as the current selection and reports both the previous and the new node to the panel
 * view model taken from DataContext. A double-click runs the node's expand/collapse command.
 */
using System.Windows.Input;

namespace obviro.mm.avt.GenericControls.PanelView.Views
{
    /// <summary>
    /// Navigationk panel view user control.
    /// It will take INavigationPanelViewModel as datacontext to represent it in the UI
    /// </summary>
    public partial class NavigationPanelView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Node last reported as selected. It stays null until the first click, so the first report
        /// passes null as the previous node.
        /// </summary>
        obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationNodeViewModel m_currentSelectedNode;
        
        /// <summary>
        /// Navigation panel view constructor
        /// </summary>
        public NavigationPanelView()
        {            
            InitializeComponent();
        }
        
        private void treeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TreeViewItem treeViewItem = (System.Windows.Controls.TreeViewItem)sender;
            // Marking the event handled stops it bubbling to enclosing tree items, so only the
            // innermost clicked item is reported.
            e.Handled = true;
            obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationPanelViewModel viewModel = this.DataContext as obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationPanelViewModel;
            if (viewModel != null)
            {
                obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationNodeViewModel previousNode = m_currentSelectedNode;
                // If the item's DataContext is not a node, the selection becomes null.
                m_currentSelectedNode = treeViewItem.DataContext as obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationNodeViewModel;
                viewModel.SelectedNodeChanged(previousNode, m_currentSelectedNode);
            }
        }

        private void OnInterfaceNodeMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.TreeViewItem treeViewItem = (System.Windows.Controls.TreeViewItem)sender;

            var viewModel = treeViewItem.DataContext as obviro.mm.avt.GenericControls.PanelView.ViewModels.INavigationNodeViewModel;
            if (viewModel != null && viewModel.OnExpandedOrCollapsed != null)
            {
                // Passes the opposite of the current state. For example, a collapsed item sends
                // true.
                viewModel.OnExpandedOrCollapsed.Execute(!treeViewItem.IsExpanded);
            }
        }
    }
}

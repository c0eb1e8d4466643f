namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// View model of the navigation panel: it is told when the user selects another node.
    /// </summary>
    public interface INavigationPanelViewModel
    {
        /// <summary>
        /// Called by the panel view when the user selects a node.
        /// </summary>
        void SelectedNodeChanged(INavigationNodeViewModel previousSelectedNode, INavigationNodeViewModel presentSelectedNode);
    }
}

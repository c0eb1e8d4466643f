/*
 * Contract for a tree node: children, parent, an expansion flag and a nullable, three-valued
 * selection state.
 */
using System.Collections.ObjectModel;
namespace obviro.mm.avt.DiffMergeWizard.Interfaces
{
    internal interface ITreeViewItemViewModel
    {
        ObservableCollection<ViewModels.TreeViewItemViewModel> Children { get; }
        bool IsExpanded { get; set; }

        bool? IsSelected { get; set; }

        ViewModels.TreeViewItemViewModel Parent { get; }
    }
}

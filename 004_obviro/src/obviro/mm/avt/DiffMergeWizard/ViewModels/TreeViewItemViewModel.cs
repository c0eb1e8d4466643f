/*
 * Base node for bindable trees: each node holds its parent, fixed at construction, and an
 * observable list of children that callers fill through Children, plus bindable text, colour,
 * check state and expansion. Every setter raises PropertyChanged without an equality check.
 * ApplyForeground walks the subtree depth first, so one call recolours a node and all its
 * descendants.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using obviro.mm.avt.DiffMergeWizard.Interfaces;

namespace obviro.mm.avt.DiffMergeWizard.ViewModels
{
    /// <summary>
    /// Base of the wizard's tree nodes (device, use case, subgraph, module, param): the node's
    /// text, colour, check state and expansion, its parent and its children.
    /// </summary>
    public class TreeViewItemViewModel : ITreeViewItemViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Readonly and created here, so the collection instance a view binds to never changes;
        /// only its contents do.
        /// </summary>
        private readonly ObservableCollection<TreeViewItemViewModel> _children = new ObservableCollection<TreeViewItemViewModel>();
        private readonly TreeViewItemViewModel _parent;
        private bool _isExpanded;
        private bool? _isSelected;
        private string _displayName;
        private Brush _foregroundBrush;

        /// <summary>
        /// Protected, so nodes exist only as subclasses; pass null for a root. The parent does not
        /// learn about the child here, so the caller must also add the node to the parent's
        /// Children.
        /// </summary>
        protected TreeViewItemViewModel(TreeViewItemViewModel parent)
        {
            _parent = parent;
        }

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public Brush ForegroundBrush
        {
            get { return _foregroundBrush; }
            set
            {
                _foregroundBrush = value;
                RaisePropertyChanged("ForegroundBrush");
            }
        }

        /// <summary>
        /// Gives the brush to this node and to every node below it.
        /// </summary>
        public void ApplyForeground(Brush brush)
        {
            ForegroundBrush = brush;
            // Each node is recoloured before its children, top down, and the recursion goes as
            // deep as the tree.
            foreach (TreeViewItemViewModel child in _children)
            {
                child.ApplyForeground(brush);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

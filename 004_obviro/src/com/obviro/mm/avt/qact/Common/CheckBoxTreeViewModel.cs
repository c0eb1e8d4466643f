namespace com.obviro.mm.avt.qact.Common
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using global::QACT.Common.DiffMergeV2;

    /// <summary>
    /// A node of the DiffMerge trees: a name with a tri-state check box, the colour of its
    /// difference and the colour of the last merge.
    /// </summary>
    public class CheckBoxTreeViewModel : INotifyPropertyChanged
    {
        private bool? m_isChecked = false;
        private ColorVal m_foreColor = ColorVal.Black;
        private ColorVal m_mergeColor = ColorVal.Transparent;
        private FontStyleEnum m_fontStyle = FontStyleEnum.Normal;
        private bool m_isExpanded;
        private bool m_isSelected;
        private bool m_isLoading;
        private string m_loadingText;
        private ColorVal m_backColor = ColorVal.Transparent;
        private bool m_isEnabled = true;

        public CheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText)
        {
            Parent = parent;
            DisplayText = displayText;
            Name = displayText;
            Children = new CheckBoxTreeViewModelList();
        }

        public CheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText, bool hasCompleteData)
            : this(parent, displayText)
        {
            HasCompleteData = hasCompleteData;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The text shown for the node.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// The node's name; a root is named after the TreeView it is shown in.
        /// </summary>
        public string Name { get; set; }

        public CheckBoxTreeViewModel Parent { get; private set; }

        public CheckBoxTreeViewModelList Children { get; private set; }

        public List<uint> Indices { get; set; }

        public bool HasCompleteData { get; set; }

        public bool IsParsed { get; set; }

        public object Tag { get; set; }

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set { m_isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public ColorVal ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; OnPropertyChanged("ForeColor"); }
        }

        public ColorVal MergeColor
        {
            get { return m_mergeColor; }
            set { m_mergeColor = value; OnPropertyChanged("MergeColor"); }
        }

        public FontStyleEnum FontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; OnPropertyChanged("FontStyle"); }
        }

        public ColorVal BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; OnPropertyChanged("BackColor"); }
        }

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set { m_isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set { m_isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set { m_isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public bool IsLoading
        {
            get { return m_isLoading; }
            set { m_isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        public string LoadingText
        {
            get { return m_loadingText; }
            set { m_loadingText = value; OnPropertyChanged("LoadingText"); }
        }

        /// <summary>
        /// Compares this node's index values with the given ones, element by element; 0 means equal.
        /// </summary>
        public int CompareIndices(List<uint> indices)
        {
            if (Indices == null || indices == null)
                return (Indices == indices) ? 0 : (Indices == null ? -1 : 1);
            for (int i = 0; i < Indices.Count && i < indices.Count; i++)
            {
                if (Indices[i] != indices[i])
                    return Indices[i].CompareTo(indices[i]);
            }
            return Indices.Count.CompareTo(indices.Count);
        }

        public void ClearIndices()
        {
            Indices = null;
        }

        /// <summary>
        /// The position of child among this node's children, or -1.
        /// </summary>
        public int GetIndex(CheckBoxTreeViewModel child)
        {
            int index = 0;
            foreach (CheckBoxTreeViewModel node in Children)
            {
                if (node == child)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Removes all children.
        /// </summary>
        public void Clear()
        {
            Children.Clear();
        }

        /// <summary>
        /// The ID of the table this node belongs to (the nearest table node at or above it).
        /// </summary>
        public uint GetTblNodeVal()
        {
            for (CheckBoxTreeViewModel node = this; node != null; node = node.Parent)
            {
                TableCheckBoxTreeViewModel tblNode = node as TableCheckBoxTreeViewModel;
                if (tblNode != null)
                    return tblNode.TableID;
            }
            return 0;
        }

        /// <summary>
        /// The primary indices of the nearest primary-indices node at or above this node.
        /// </summary>
        public PrimaryIndices GetPrimeNodeVal()
        {
            for (CheckBoxTreeViewModel node = this; node != null; node = node.Parent)
            {
                PrimaryIndicesCheckBoxTreeViewModel primeNode = node as PrimaryIndicesCheckBoxTreeViewModel;
                if (primeNode != null)
                    return primeNode.PrimaryIndices;
            }
            return null;
        }

        /// <summary>
        /// The root above node (or node itself when it is a root).
        /// </summary>
        public static RootCheckBoxTreeViewModel GetRootParent(CheckBoxTreeViewModel node)
        {
            while (node != null && node.Parent != null)
                node = node.Parent;
            return node as RootCheckBoxTreeViewModel;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The children of a node, kept in the order they are added.
    /// </summary>
    public class CheckBoxTreeViewModelList : LinkedList<CheckBoxTreeViewModel>
    {
        public void Add(CheckBoxTreeViewModel node)
        {
            AddLast(node);
        }
    }

    /// <summary>
    /// The root node of a tree; it keeps the name of the TreeView it is shown in.
    /// </summary>
    public class RootCheckBoxTreeViewModel : CheckBoxTreeViewModel
    {
        public RootCheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText, string treeViewName)
            : base(parent, displayText)
        {
            Name = treeViewName;
        }
    }

    /// <summary>
    /// A table node; it keeps the table's ID.
    /// </summary>
    public class TableCheckBoxTreeViewModel : CheckBoxTreeViewModel
    {
        public TableCheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText, uint tableID)
            : base(parent, displayText)
        {
            TableID = tableID;
        }

        public uint TableID { get; private set; }
    }

    /// <summary>
    /// A node holding one set of primary indices of a table.
    /// </summary>
    public class PrimaryIndicesCheckBoxTreeViewModel : CheckBoxTreeViewModel
    {
        private readonly PrimaryIndices m_primaryIndices;

        public PrimaryIndicesCheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText, PrimaryIndices primaryIndices)
            : base(parent, displayText)
        {
            m_primaryIndices = primaryIndices;
        }

        public PrimaryIndices PrimaryIndices
        {
            get { return m_primaryIndices; }
        }
    }

    /// <summary>
    /// A leaf holding one set of secondary indices (the parameter data) under a primary-indices node.
    /// </summary>
    public class ParamDataCheckBoxTreeViewModel : CheckBoxTreeViewModel
    {
        public ParamDataCheckBoxTreeViewModel(CheckBoxTreeViewModel parent, string displayText, SecondaryIndices secIndices)
            : base(parent, displayText)
        {
            SecIndices = secIndices;
        }

        public SecondaryIndices SecIndices { get; private set; }

    }

    /// <summary>
    /// A node of the workspace trees; Tag holds the file it stands for.
    /// </summary>
    public class CheckBoxQwspTreeViewModel : CheckBoxTreeViewModel
    {
        public CheckBoxQwspTreeViewModel(CheckBoxTreeViewModel parent, string displayText)
            : base(parent, displayText)
        {
        }

        /// <summary>
        /// Unchecks every other child of the item's parent, so one file per side stays chosen.
        /// </summary>
        public static void ClearAllSiblings(CheckBoxQwspTreeViewModel item)
        {
            if (item == null || item.Parent == null)
                return;
            foreach (CheckBoxTreeViewModel sibling in item.Parent.Children)
            {
                if (sibling != item)
                    sibling.IsChecked = false;
            }
        }
    }
}

/*
 * A tree node view model that wraps an XmlNode and raises PropertyChanged when its display text,
 * tooltip, basic flag, selection or visibility changes, so bound WPF controls refresh. Each node
 * holds a parent link and an observable list of children. GetFullPath climbs the parent links to
 * build a slash-separated path, and FindPath descends the children one segment at a time. New
 * nodes start collapsed, enabled, not basic and in normal font weight.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Xml;

namespace QACT.QACTView
{
    internal class GenericTreeViewModel: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private GenericTreeViewModel _parent;
        private ObservableCollection<GenericTreeViewModel> _children;
        private Visibility m_isVisible;
        private bool m_isBasic;
        private bool m_isSelected;
        private System.Windows.FontWeight m_paramFontWeight;
        private string m_displayText = "";
        private string m_tooltipText;
        private bool m_UserParamsSupported = false;

        /// <summary>
        /// These two flags are static, so one value is shared by every node in every tree.
        /// </summary>
        public static bool HasBasicNodes { get; set; }
        public static bool IsAdvancedView {get; set;}
        public XmlNode Tag { get; set; }
        public GenericTreeViewModel Parent
        {
            get { return _parent; }
        }
        public ObservableCollection<GenericTreeViewModel> Children
        {
            get { return _children; }
        }

        public bool isUserParamSupported()
        {
            return m_UserParamsSupported;
        }
        public string DisplayText
        {
            get { return m_displayText; }
            set { m_displayText = value; this.NotifyPropertyChanged("DisplayText"); }
        }
        public string ToolTipText
        {
            get { return m_tooltipText; }
            set { m_tooltipText = value; this.NotifyPropertyChanged("ToolTipText"); }
        }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// This raises no change notification of its own and only changes inside SetBasicAttribute;
        /// once IsBasic is set true the weight stays Bold even if IsBasic is later cleared.
        /// </summary>
        public System.Windows.FontWeight ParamFontWeight { get { return m_paramFontWeight; } }
        public bool IsBasic
        {
            get { return m_isBasic; }
            set { SetBasicAttribute(value); }
        }
        public bool IsSelected
        {
            get { return m_isSelected; }
            set { SetSelectedAttribute(value); }
        }
        public bool IsCopyPasteNode { get; set; }
        public Visibility IsVisible
        {
            get { return m_isVisible; }
            set { SetVisibility(value); }
        }

        public GenericTreeViewModel(GenericTreeViewModel parent, XmlNode tag, string paramName)
        {
            _parent = parent;
            m_displayText = paramName;
            this.Tag = tag;
            m_isVisible = Visibility.Collapsed;
            m_isBasic = false;
            m_paramFontWeight = System.Windows.FontWeights.Normal;
            _children = new ObservableCollection<GenericTreeViewModel>();
            IsEnabled = true;
        }

        private void SetBasicAttribute(bool value)
        {
            m_isBasic = value;

            if (m_isBasic)
            {
                m_paramFontWeight = System.Windows.FontWeights.Bold;
            }

            this.NotifyPropertyChanged("IsBasic");
        }

        private void SetSelectedAttribute(bool value)
        {
            m_isSelected = value;
            this.NotifyPropertyChanged("IsSelected");
        }
        private void SetVisibility(Visibility value)
        {
            // An unchanged value returns early, so bound controls are not notified again for the
            // same visibility.
            if (value == m_isVisible)
            {
                return;
            }
            m_isVisible = value;
            this.NotifyPropertyChanged("IsVisible");
            return;
        }

        /// <summary>
        /// Bindings re-read the property named by info; with no handler attached nothing happens.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// The root, whose Parent is null, adds nothing, so paths start below it. For root &gt; A
        /// &gt; B, calling this on B with an empty string gives "B" and then "A/B" before the root
        /// stops the recursion.
        /// </summary>
        internal void GetFullPath(ref string strText)
        {
            if(Parent == null)
            {
                return;
            }

            // A null or empty start takes this node's text without a leading slash; otherwise the
            // text is prepended to what the callers below have built.
            if (strText == "" || strText == null)
            {
                strText = DisplayText;
            }
            else
            {
                strText = DisplayText + "/" + strText;
            }

            Parent.GetFullPath(ref strText);
        }

        /// <summary>
        /// Walks down from this node one path segment per level, starting at paths[depth]. It
        /// returns the first node without children it reaches, the node reached when the segments
        /// run out, or null when no child matches the current segment.
        /// </summary>
        internal GenericTreeViewModel FindPath(string[] paths, int depth)
        {
            GenericTreeViewModel matchedChild = null;
            // Reaching a leaf or using up every segment both return this node, so a path longer
            // than the tree still returns the deepest node reached.
            if (Children.Count == 0 || depth >= paths.Length)
            {
                return this;
            }

            foreach (GenericTreeViewModel child in Children)
            {
                // The match is a case-sensitive substring test, so "Par" matches "Param1", and the
                // first child in collection order wins.
                if (child.DisplayText.Contains(paths[depth]))
                {
                    matchedChild = child;
                    break;
                }
            }

            if (matchedChild != null)
            {
                // The pre-increment passes the next segment's index to the child.
                return matchedChild.FindPath(paths, ++depth);
            }
            else
            {
                return null;
            }
        }

    }
}

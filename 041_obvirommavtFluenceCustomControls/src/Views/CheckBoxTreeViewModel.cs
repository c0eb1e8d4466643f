using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using obviro.mm.avt.FluenceCustomControls.Utility;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Node of the RTM settings tree: a group (block, sub block or array) made from its text alone,
    /// or a plottable parameter with its block, its offset in the block's configuration elements
    /// (ConfigEleOffset), its array index (ArrayOffset, -1 when it is no array element), its RTM
    /// interface and plot type.
    /// </summary>
    public class CheckBoxTreeViewModel : INotifyPropertyChanged
    {
        private bool? m_isChecked = false;
        private Visibility m_isCtrlVisible = Visibility.Visible;
        private Color m_rectColor;
        private Visibility m_rectVisibility = Visibility.Collapsed;

        public string DisplayText { get; private set; }

        public string BlockName { get; private set; }

        public int ConfigEleOffset { get; private set; }

        public int ArrayOffset { get; private set; }

        public uint InterfaceId { get; private set; }

        public FLUENCE_RTM_PLOT_TYPE PlotType { get; private set; }

        /// <summary>
        /// Shown when only the basic parameters are; groups always are.
        /// </summary>
        public bool IsBasic { get; private set; }

        public ObservableCollection<CheckBoxTreeViewModel> Children { get; private set; }

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (value == m_isChecked)
                    return;
                m_isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        public Visibility IsCtrlVisible
        {
            get { return m_isCtrlVisible; }
            set
            {
                m_isCtrlVisible = value;
                NotifyPropertyChanged("IsCtrlVisible");
            }
        }

        public Color RectColor
        {
            get { return m_rectColor; }
            set
            {
                m_rectColor = value;
                NotifyPropertyChanged("RectColor");
            }
        }

        public Visibility RectVisibility
        {
            get { return m_rectVisibility; }
            set
            {
                m_rectVisibility = value;
                NotifyPropertyChanged("RectVisibility");
            }
        }

        /// <summary>
        /// A group node.
        /// </summary>
        public CheckBoxTreeViewModel(string displayText)
        {
            DisplayText = displayText;
            IsBasic = true;
            ConfigEleOffset = -1;
            ArrayOffset = -1;
            Children = new ObservableCollection<CheckBoxTreeViewModel>();
        }

        /// <summary>
        /// A parameter node. The colour rectangle shows only when it starts checked.
        /// </summary>
        public CheckBoxTreeViewModel(string blockName, int configEleOffset, int arrayOffset, string displayText, uint interfaceId,
            FLUENCE_RTM_PLOT_TYPE plotType, bool isBasic, bool? isChecked, Visibility isCtrlVisible, Color rectColor)
            : this(displayText)
        {
            BlockName = blockName;
            ConfigEleOffset = configEleOffset;
            ArrayOffset = arrayOffset;
            InterfaceId = interfaceId;
            PlotType = plotType;
            IsBasic = isBasic;
            m_isChecked = isChecked;
            m_isCtrlVisible = isCtrlVisible;
            m_rectColor = rectColor;
            m_rectVisibility = (isChecked == true) ? Visibility.Visible : Visibility.Collapsed;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Parameters are the same one when they belong to the same block and interface and have the
    /// same text.
    /// </summary>
    public class CheckBoxTreeViewModelComparer : IEqualityComparer<CheckBoxTreeViewModel>
    {
        public bool Equals(CheckBoxTreeViewModel x, CheckBoxTreeViewModel y)
        {
            return x.BlockName == y.BlockName && x.InterfaceId == y.InterfaceId && x.DisplayText == y.DisplayText;
        }

        public int GetHashCode(CheckBoxTreeViewModel obj)
        {
            return obj.DisplayText.GetHashCode();
        }
    }
}

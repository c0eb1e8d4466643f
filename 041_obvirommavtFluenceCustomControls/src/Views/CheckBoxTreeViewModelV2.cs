using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using obviro.mm.avt.FluenceCustomControls.Utility;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Tree leaf for one plottable parameter. Most fields are fixed at construction; only QFormat,
    /// RectColor, RectVisibility, IsEnabled and IsChecked can change afterwards, and their setters
    /// raise PropertyChanged.
    /// </summary>
    public class CheckBoxTreeViewModelV2 : BaseTreeViewModel, INotifyPropertyChanged
    {
        #region Data Properties
        private Type _configEleType;
        /// <summary>
        /// Property to hold the Type of class which has information regarding configurable parameters
        /// related to node associated with _dataObject.
        /// To pass this information to ModuleConfigEditor for showing Configurable params.
        /// </summary>
        public Type ConfigEleType
        {
            get { return _configEleType; }
        }

        private string _description = "";
        
        private string _blockName;
        /// <summary>
        /// This we will use for displaying RTM graph.
        /// </summary>
        public string BlockName
        {
            get { return _blockName; }
        }

        private uint? _channel = null;
        public int Channel
        {
            // A null channel reads as 0, and Description omits the channel text for 0, so "no
            // channel" and "channel 0" look the same in the tooltip.
            get { return (!_channel.HasValue) ? 0 : (int)_channel.Value; }
        }

        private uint? _qformat = null;
        public uint? QFormat
        {
            get { return _qformat; }
            set
            {
                // The lower bound never fails for a uint?. A null value passes both comparisons
                // and is stored, clearing the format.
                if (!(value < 0) && !(value > 31))
                {
                    _qformat = value;
                    NotifyPropertyChanged("QFormat");
                }
                else
                {
                    MessageBox.Show("Error! Out of range 0-31. Reverting to previous value", "Invalid input", MessageBoxButton.OK, MessageBoxImage.Error);
                    // The change is still announced when the value is rejected so that a bound
                    // editor reads back the previous value and drops the invalid text.
                    NotifyPropertyChanged("QFormat");
                }
            }
        }

        public string QFormatText
        {
            get { return _qformat.ToString(); }
            set 
            {
                uint val;
                // Negative numbers, empty text and values above uint.MaxValue all fail the parse
                // and take the message path. Values that parse but exceed 31 are rejected by the
                // QFormat setter.
                if (uint.TryParse(value, out  val))
                {
                    QFormat = val;
                    NotifyPropertyChanged("QFormatText");
                }
                else
                {
                    MessageBox.Show("Please enter a number in the range 0-31", "Invalid input", MessageBoxButton.OK, MessageBoxImage.Error);
                    NotifyPropertyChanged("QFormatText");
                }
            }
        }

        public string QFormatString
        {
            // For example, a qformat of 15 gives "Q15", and null gives null, so Description leaves
            // out the data format line.
            get { return (!_qformat.HasValue) ? null : "Q" + _qformat.ToString(); }
        }

        public string Description
        {
            get
            {
                // Example tooltip for description "Gain", Q15, NEAR_END, channel 2: "Gain\nData
                // Format: Q15\nPlotted on: Near End channel 2".
                string qformat = (string.IsNullOrEmpty(QFormatString)) ? "" : "Data Format: " + QFormatString + "\n";

                string plottedOn = "Plotted on: ";
                string channelStr = (Channel != 0) ? " channel " + Channel : "";
                // Only NEAR_END, FAR_END and the three plain RTM kinds produce a "Plotted on"
                // line. Every other enum value, including the per-mic and Q-suffixed kinds, falls
                // to default and shows none.
                switch (m_plotType)
                {
                    case FLUENCE_RTM_PLOT_TYPE.NEAR_END:
                        plottedOn += "Near End" + channelStr;
                        break;
                    case FLUENCE_RTM_PLOT_TYPE.FAR_END:
                        plottedOn += "Far End" + channelStr;
                        break;
                    case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT:
                    case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10:
                    case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10:
                        plottedOn += "RTM State";
                        break;
                    default:
                        plottedOn = "";
                        break;
                }

                string description = _description + "\n" + qformat + plottedOn;
                return description;
            }
        }

        private FLUENCE_RTM_PLOT_TYPE m_plotType = FLUENCE_RTM_PLOT_TYPE.NONE;
        public FLUENCE_RTM_PLOT_TYPE PlotType
        {
            get { return m_plotType; }
        }

        //Data
        private bool m_isBasic = true;
        /// <summary>
        /// Flag to tell whether this parameter to be shown when "Basic Filter on"
        /// true - shown when "Basic Filter" is on
        /// false - shown only when "Basic Filter" is off 
        /// </summary>
        public bool IsBasic
        {
            get
            {
                return m_isBasic;
            }
        }

        private uint m_interfaceId;
        public uint InterfaceId
        {
            get
            {
                return m_interfaceId;
            }
        }

        private int _dataOffset;
        /// <summary>
        /// Position of the interested param in the returned results.
        /// Useful if no associated ConfigEleType was provided.
        /// </summary>
        public int DataOffset
        {
            get { return _dataOffset; }
        }

        private Color m_rectColor;
        public Color RectColor
        {
            get { return m_rectColor; }
            set { SetRectColor(value); }
        }

        private Visibility m_rectVisibility = Visibility.Collapsed;
        public Visibility RectVisibility
        {
            get { return m_rectVisibility; }
            set { SetRectVisibility(value); }
        }

        //Properties
        private bool m_isEnabled = true;
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set { m_isEnabled = value; SetEnable(value); }
        }

        private bool? m_isChecked = false;
        public bool? IsChecked
        {
            get { return m_isChecked; }
            set { SetChecked(value); }
        }
        #endregion

        #region Constructor
        /// <param name="blockName">block name associated with this CheckBox</param>
        /// <param name="description">description shown when pointed by the mouse over this CheckBox</param>
        /// <param name="dataOffset">offset of the param of interest returned with the RTM plotting</param>
        /// <param name="displayText">Name displayed besides the CheckBox</param>
        /// <param name="qformat">Interpret the interested data as Q format provider</param>
        /// <param name="channel">If the data block has multiple channels, this parameter specifies which one. Default is 0.</param>
        /// <param name="plotType">RTM, Near End or Far End</param>
        /// <param name="isBasic">true - view this in basic mode. false - view only in advanced mode</param>
        public CheckBoxTreeViewModelV2(string blockName, string description, uint? dataOffset, 
                                       string displayText, uint interfaceId, uint? qformat, uint? channel, 
                                       FLUENCE_RTM_PLOT_TYPE plotType, bool isBasic, bool? isChecked, Color rectColor, Type configEleType) :
            base(displayText)
        {
            _blockName = blockName;
            _description = description;
            // -1 marks "no offset given". An offset above int.MaxValue would become negative in
            // this cast.
            _dataOffset = (dataOffset.HasValue) ? (int)dataOffset.Value : -1;
            m_interfaceId = interfaceId;
            _qformat = qformat;
            _channel = channel;
            m_plotType = plotType;
            m_isBasic = isBasic;

            m_isChecked = isChecked;
            // A null (indeterminate) state is treated like unchecked, so the colour rectangle is
            // shown only for an explicit true. In the other case rectColor is not stored, so
            // RectColor keeps the default colour until it is set.
            if(m_isChecked == true)    // it should be specifically  "== true", not "default()"
            {
                m_rectColor = rectColor;
                m_rectVisibility = Visibility.Visible;
            }
            else
            {
                m_rectVisibility = Visibility.Collapsed;
            }

            _configEleType = configEleType;
        }
        #endregion

        #region Property Methods
        private void SetEnable(bool value)
        {
            // Enabling or disabling also forces the checked state to match, so a disabled node is
            // always unchecked after this setter runs.
            if (value == m_isChecked) return;
            m_isChecked = value;
            NotifyPropertyChanged("IsChecked");
        }

        private void SetChecked(bool? value)
        {
            //These are done to avoid any infinite loops if the values are same.
            if (value == m_isChecked)
                return;
            m_isChecked = value;
            NotifyPropertyChanged("IsChecked");
        }

        private void SetRectVisibility(Visibility value)
        {
            m_rectVisibility = value;
            NotifyPropertyChanged("RectVisibility");
        }

        private void SetRectColor(Color color)
        {
            m_rectColor = color;
            NotifyPropertyChanged("RectColor");
        }
        
        #endregion

        #region public methods

        public override void ClearAllSelection()
        {
            if (IsChecked == true)
                IsChecked = false;
        }

        /// <summary>
        /// Add checked CheckBoxTreeViewModel to the provided list
        /// </summary>
        /// <param name="checkBoxTreeViewModelList"></param>
        public override void AddSelectedCheckBoxTreeViewModels(ref System.Collections.Generic.List<CheckBoxTreeViewModelV2> checkBoxTreeViewModelList)
        {
            if (IsChecked == true)
                checkBoxTreeViewModelList.Add(this);
        }

        /// <summary>
        /// Based on the filter criteria, update the Visibility field of each 
        /// CheckBoxTreeViewModel accordingly.
        /// </summary>
        /// <param name="showOnlyBasic"></param>
        /// <param name="searchText"></param>
        public override void UpdateVisibilityBasedOnFilterParams(bool showOnlyBasic, string searchText, string parentNodePath)
        {
            Visibility vis;

            if (
                (string.IsNullOrEmpty(searchText)) ||
                (DisplayText.ToLower().Contains(searchText)) ||
                (parentNodePath.ToLower().Contains(searchText))
                )
            {
                // The basic filter only applies to nodes that already match the search. A
                // non-basic node stays hidden while showOnlyBasic is on.
                if (showOnlyBasic && !IsBasic)
                    vis = Visibility.Collapsed;
                else
                    vis = Visibility.Visible;
            }
            else
            {
                vis = Visibility.Collapsed;
            }

            // The assignment is made only on a real change, which avoids redundant change
            // notifications across the tree.
            if (vis != Visibility) Visibility = vis;
        }

        #endregion
    }




    /// <summary>
    /// Nodes are treated as equal by DisplayText alone, ignoring the parent. Two leaves with the
    /// same text under different blocks therefore collapse into one key.
    /// </summary>
    public class CheckBoxTreeViewModelV2Comparer : System.Collections.Generic.IEqualityComparer<CheckBoxTreeViewModelV2>
    {
        #region IEqualityComparer for sorting _selectedEl (element in source plots treeview that is checked)
        public bool Equals(CheckBoxTreeViewModelV2 x, CheckBoxTreeViewModelV2 y)
        {
            // assumption: keys for the sorted data structure must have same 
            // DisplayText _and_ same parent. we are not comparing parents
            if (x.DisplayText == y.DisplayText)
                return true;
            else
                return false;
        }

        public int GetHashCode(CheckBoxTreeViewModelV2 obj)
        {
            // Using the text length as the hash is consistent with Equals, because equal texts
            // have equal lengths. A null DisplayText throws in both members.
            return obj.DisplayText.Length;
        }
        #endregion
    }

    public delegate void BlockCheckChangedEventHandler(string blockName, bool isChecked);
}

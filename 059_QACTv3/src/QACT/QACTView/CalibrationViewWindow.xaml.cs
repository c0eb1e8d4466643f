using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;


namespace QACT.QACTView
{
    #region OnGetDataClick

    internal delegate bool OnGetDataClick(
        CalibrationViewWindow win);
    #endregion

    #region OnSetDataClick

    internal delegate bool OnSetDataClick(
        CalibrationViewWindow win);
    #endregion

    #region OnBatchCopyClick

    /// <summary>
    /// doFwdCopy is true only for the CM_RTCRTM mode window.
    /// </summary>
    internal delegate bool OnBatchCopyClick(
        CalibrationViewWindow win,bool doFwdCopy);
    #endregion

    /// <summary>
    /// Interaction logic for CalibrationViewWindow.xaml
    /// </summary>
    internal partial class CalibrationViewWindow : Window
    {
        #region Events

        public event OnGetDataClick GetDataEvent;

        public event OnSetDataClick SetDataEvent;

        public event OnBatchCopyClick BatchCopyEvent;
        #endregion
        #region Public properties

        /// <summary>
        /// Mirrors the Get button state only when changed through UpdateGetButtons; setting it
        /// directly leaves the button untouched.
        /// </summary>
        public bool EnableGetStatus{get;set;}

        public bool EnableSetStatus { get; set; }

        public CalViewDataContext Context
        {
            get { return m_context; }
        }
        #endregion
        #region Public methods

        public CalibrationViewWindow()
        {
            InitializeComponent();

            this.EnableGetStatus = true;

            this.EnableSetStatus = true;

            m_SetDataStatus = false;
        }

        /// <summary>
        /// context must not be null, as IsModuleRequired is read below.
        /// </summary>
        public CalibrationViewWindow(CALMODE Mode, CalViewDataContext context)
        {
            InitializeComponent();

            m_Mode = Mode;

            m_context = context;

            // The real-time mode gets distinct colours and button labels that name the DSP and
            // ACDB as targets.
            if (Mode == CALMODE.CM_RTCRTM)
            {
                this.Background = Brushes.LightYellow;

                this.Foreground = Brushes.LightGray;

                this.BorderBrush = Brushes.LightGreen;

                this.m_calViewContent.Background = Brushes.LightYellow;

                this.m_GetButton.Content = "Get from DSP";

                this.m_SetButton.Content = "Set to DSP";

                this.m_BatchCopyButton.Content = "Batch copy to ACDB";
            }

            this.EnableGetStatus = true;

            this.EnableSetStatus = true;

            m_SetDataStatus = false;

            // The label notes that the module type is not used, so it shows only when the context
            // does not need one.
            if (!context.IsModuleRequired)
            {
                this.ModuleUsage_lb.Visibility = Visibility.Visible;
            }
            else
            {
                this.ModuleUsage_lb.Visibility = Visibility.Collapsed;
            }


        }

        /// <summary>
        /// Hides the operations panel and, when disabling, removes the grid's last row so it takes
        /// no space; enabling adds that row back.
        /// </summary>
        public void SetDataOperationsStatus(bool isEnabled)
        {
            this.m_DataOperationsPanel.IsEnabled = isEnabled;

            m_DataOperationsPanel.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;

            // Assumes the last row definition is the operations row; calling this after the row
            // was removed would pick a different row.
            var index = m_CalViewDataOpsGrid.RowDefinitions.Count - 1;

            RowDefinition rowToRemove = m_CalViewDataOpsGrid.RowDefinitions.ElementAt(index);

            if (isEnabled)
            {
                if (m_DataOperationsRow != null && !m_CalViewDataOpsGrid.RowDefinitions.Contains(m_DataOperationsRow))
                {
                    m_CalViewDataOpsGrid.RowDefinitions.Add(m_DataOperationsRow);
                }
            }
            else
            {
                // The row is stashed and removed only on the first disable; later disables do
                // nothing because the stash is already set.
                if (m_DataOperationsRow == null)
                {
                    m_DataOperationsRow = rowToRemove;

                    m_CalViewDataOpsGrid.RowDefinitions.Remove(rowToRemove);
                }
            }
        }
        #endregion
        #region Event Handlers

        private void SetData(object sender, RoutedEventArgs e)
        {
            // Marked before the handlers run so they can read GetSetStatus and reset it through
            // SetStatus.
            m_SetDataStatus = true;

            if (SetDataEvent != null)
            {
                this.SetDataEvent(this);
            }
        }

        private void GetData(object sender, RoutedEventArgs e)
        {
            if (GetDataEvent != null)
            {
                this.GetDataEvent(this);
            }
        }

        private void BatchCopy(object sender, RoutedEventArgs e)
        {
            if (BatchCopyEvent != null)
            {
                // Forward copy is requested only in CM_RTCRTM mode.
                this.BatchCopyEvent(this, (m_Mode == CALMODE.CM_RTCRTM));
            }
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Update the Get button as per the state.
        /// </summary>
        internal void UpdateGetButtons(bool isEnable)
        {
            EnableGetStatus = isEnable;

            m_GetButton.IsEnabled = isEnable;
        }

        /// <summary>
        /// Update the Set button as per the state.
        /// </summary>
        internal void UpdateSetButtons(bool isEnable)
        {
            EnableSetStatus = isEnable;

            m_SetButton.IsEnabled = isEnable;
        }

        internal bool GetSetStatus()
        {
            return m_SetDataStatus;
        }

        internal void SetStatus(bool isDataSet)
        {
            m_SetDataStatus = isDataSet;
        }
        #endregion
        #region private members
        private CALMODE m_Mode;

        private bool m_SetDataStatus;

        private CalViewDataContext m_context;

        private RowDefinition m_DataOperationsRow;
        #endregion
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Brings the window to the front once its content has been drawn.
            this.Activate();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Detaches the hosted view so it is no longer parented to this closed window.
            m_calViewContent.Content = null;

            if (this.Owner != null)
            {
                // Returns focus to the owner, which would otherwise not be guaranteed to regain
                // it.
                this.Owner.Focus();
            }
        }

        private void m_closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    #region CalViewDataContext

    /// <summary>
    /// The CalViewDataContext class contains all the relevant data for the
    /// RTC ACDB Calibration View Dialog
    /// </summary>
    internal class CalViewDataContext
    {
        #region Public Members

        /// <summary>
        /// The top level node for RTC Module from the backbone
        /// </summary>
        public uint TopologyId;

        /// <summary>
        /// The Table ID
        /// </summary>
        public uint TblID;

        /// <summary>
        /// The type of RTC module
        /// </summary>
        public RTC_MODULE_TYPE RtcModuleType;

        /// <summary>
        /// The PID from each of the Calibration Tables associated with the
        /// RTC Module
        /// </summary>
        public Dictionary<TABLE_INDEX, uint> SelectedIndicesWithoutPID;

        /// <summary>
        /// The PID list from each of the Calibration Tables associated with the
        /// RTC Module. There will be one PID possibility for each table associated
        /// with the node
        /// </summary>
        public List<uint> PIDListForSelectedModule;

        /// <summary>
        /// Whether this RTC Module node requires the module type for Calibration
        /// purposes
        /// </summary>
        public bool IsModuleRequired;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for CalViewDataContext
        /// </summary>
        public CalViewDataContext(RTC_MODULE_TYPE moduleType, uint topologyId, bool isModuleRequired,
            Dictionary<TABLE_INDEX, uint> allSelectedIndicesWithoutPID, 
            List<uint> pIDListForSelectedModule)
        {
            // TblID keeps its default of zero with this constructor.
            RtcModuleType = moduleType;

            TopologyId = topologyId;

            IsModuleRequired = isModuleRequired;

            // A null dictionary leaves SelectedIndicesWithoutPID null, and isExists will then
            // throw.
            if (allSelectedIndicesWithoutPID != null)
            {
                SelectedIndicesWithoutPID
                    = new Dictionary<TABLE_INDEX, uint>(allSelectedIndicesWithoutPID);
            }

            // The PID list is copied, so a null list throws here; later changes to the caller's
            // list do not reach this context.
            PIDListForSelectedModule = new List<uint>(pIDListForSelectedModule);
        }

        public CalViewDataContext(uint curTblID, uint topologyId, bool isModuleRequired,
            Dictionary<TABLE_INDEX, uint> allSelectedIndicesWithoutPID, 
            List<uint> pIDListForSelectedModule)
        {
            // RtcModuleType keeps its default value with this constructor.
            TblID = curTblID;

            TopologyId = topologyId;

            IsModuleRequired = isModuleRequired;

            if (allSelectedIndicesWithoutPID != null)
            {
                SelectedIndicesWithoutPID
                    = new Dictionary<TABLE_INDEX, uint>(allSelectedIndicesWithoutPID);
            }

            PIDListForSelectedModule 
                = new List<uint>(pIDListForSelectedModule);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Compares the selected table indices of the ACDB RTC Calibration View to see if 
        /// this instance is the same as the instance referred to by the other.
        /// </summary>
        /// <param name="mode">CALMODE_RTCRTM or CALMODE_MMSTATIC</param>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool isExists(CALMODE mode, CalViewDataContext other)
        {
            #region Count

            // Equal counts plus every key of this one matching in other means both dictionaries
            // hold the same pairs.
            if (this.SelectedIndicesWithoutPID.Count != other.SelectedIndicesWithoutPID.Count)
            {
                return false;

            }

            foreach (TABLE_INDEX key in this.SelectedIndicesWithoutPID.Keys)
            {
                // If one of the table is missing clearly not the same context
                if (other.SelectedIndicesWithoutPID.ContainsKey(key) == false)
                    return false;

                // If the value does not match then clearly not the same context
                // data
                if (this.SelectedIndicesWithoutPID[key] != other.SelectedIndicesWithoutPID[key])
                    return false;
            }
            #endregion

            // The mode argument, TopologyId and the PID list take no part in the comparison; two
            // empty selections are equal.
            return true;
        }
        #endregion
    }
    #endregion
}

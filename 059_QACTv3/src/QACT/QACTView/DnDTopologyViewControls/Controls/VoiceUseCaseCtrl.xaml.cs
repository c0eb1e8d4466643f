/*
 * Builds and refreshes a voice calibration view for one TX/RX device pair. Indices panels list the
 * table index choices, and graph controls draw the COPP, AFE, sidetone, POPP and WDSP module
 * graphs. Each graph node is filled with data read through the currently selected indices. Refresh
 * takes an item whose Tag is a device-index dictionary and rebuilds indices, WDSP graphs and
 * topology graphs in that order; RefreshRtc takes a VoiceRtcInfo and reads through RTC index sets
 * built from it. The cached index dictionaries are shared state: CollectSelectedIndices copies
 * panel choices into them before table reads, and node loops overwrite their MODULE and INSTANCE
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.ComboBoxPanelView.Views;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.GenericControls.Windows;
using ResourcesLibrary;
using DragNDropGraphControlWrapper;
using FlowDirection = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// Interaction logic for VoiceUseCaseCtrl.xaml
    /// </summary>
    internal partial class VoiceUseCaseCtrl : BaseUseCaseCtrl
    {
        /// <summary>
        /// Last combo box item passed to Refresh. EditTopology hands it back to Refresh after the
        /// designer window closes, so the view is rebuilt for the same device pair. It stays null
        /// until Refresh has been called with a non-null item.
        /// </summary>
        private ComboBoxItemVal m_currenntComboBox;

        #region Fields

        /// <summary>
        /// Table IDs of the two sidetone tables, passed directly to GetSecondaryIndices,
        /// GetParamListForModule and GetDataForSelectedModule. Unlike the VOCPROC, AFE and stream
        /// tables, these IDs do not switch with instance-ID support; that switch lives in
        /// GetTablesToQuery.
        /// </summary>
        private const UInt32 ADIE_SIDETONE_TABLE    = 16;
        private const UInt32 AFE_SIDETONE_TABLE     = 8; 
        /// <summary>
        /// Tag written with every Logger call in this class, so its error lines can be filtered
        /// together.
        /// </summary>
        private const String _TAG                   = "VoiceUseCaseCtrl";

        /// <summary>
        /// Current index values for the sidetone tables, keyed by index type.
        /// InitializeSidetoneData creates it once from the ADIE table's non-PARAM indices, each set
        /// to 0. CollectSelectedIndices writes the device pair into it, and
        /// RefreshSidetoneViewFromFeaturePlugins writes MODULE before each read. The same
        /// dictionary serves both the ADIE and the AFE sidetone table.
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedSidetoneIndices;
        /// <summary>
        /// Current AFE table index values for the TX device and the RX device. InitializeAfeCmnData
        /// creates both at once. CollectSelectedIndices writes DEVICE and
        /// TI_MATCHING_MEDIAFMT_INDEX, and RefreshAfeViewFromFeaturePlugins writes MODULE and
        /// INSTANCE into both for every node it visits.
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedafeCmnTxIndices;
        private Dictionary<TABLE_INDEX, UInt32> m_selectedafeCmnRxIndices;
        /// <summary>
        /// Current VOCPROC dynamic table indices. CollectSelectedIndices refills this dictionary
        /// for one direction at a time, so its content depends on the last direction collected.
        /// InitializeTopologyData copies it for that reason before the TX and RX values overwrite
        /// each other.
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedVocProcDynamicIndices;
        /// <summary>
        /// Current VOCPROC static table indices. Sample-rate choices and VENC module data reads use
        /// this set, and it is the fallback set when a module finds no data in the dynamic table.
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedVocProcStaticIndices;
        /// <summary>
        /// Current stream table indices used for the POPP graphs. The CKV choice and the POPP panel
        /// choices are copied into it, and the refresh takes a fresh copy per node before reading
        /// data.
        /// </summary>
        private Dictionary<TABLE_INDEX, UInt32> m_selectedVocStrmIndices;
        private List<IndicesPanelViewModel> m_volStepViewModelList;
       
        /// <summary>
        /// View models behind the indices panels. The VOCPROC static/dynamic and AFE common models
        /// are never bound to a control; they are only passed as inputs to the sample-rate and misc
        /// models. The others become the DataContext of the matching panel in
        /// InitializeTopologyData. Each is created on the first Refresh and reused on every later
        /// one.
        /// </summary>
        private IndicesPanelViewModel m_vocProcStaticPanelViewModel;
        private IndicesPanelViewModel m_vocProcDynamicPanelViewModel;
        private IndicesPanelViewModel m_afeCmnTxPanelViewModel;
        private IndicesPanelViewModel m_afeCmnRxPanelViewModel;
        private IndicesPanelViewModel m_indicesPanelDependentViewModel;
        private IndicesPanelViewModel m_indicesPanelMiscViewModel;
        private IndicesPanelViewModel m_txSamplingRateViewModel;
        private IndicesPanelViewModel m_rxSamplingRateViewModel;
        private IndicesPanelViewModel m_volStepViewModel;
        private IndicesPanelViewModel m_txIndicesPanelViewModel;
        private IndicesPanelViewModel m_rxIndicesPanelViewModel;
        private IndicesPanelViewModel m_poppIndicesPanelViewModel;
        
        /// <summary>
        /// Index types that CollectSelectedIndices takes from the dependent panel. Other types that
        /// panel may report are ignored there. Both VOCPROC sets receive the accepted values.
        /// </summary>
        private List<TABLE_INDEX> DEPENDENT_INDICES_PANEL_INDICES = new List<TABLE_INDEX> 
        { 
             TABLE_INDEX.TI_CKV_INDEX,
             TABLE_INDEX.TI_COPP_MODE            
        };

        /// <summary>
        /// Index types shown in the misc panel. The same list filters what CollectSelectedIndices
        /// copies from that panel.
        /// </summary>
        private List<TABLE_INDEX> MISC_INDICES_PANEL_INDICES = new List<TABLE_INDEX>
        {
            TABLE_INDEX.TI_VOCPROC_INTERNAL_MODULE_ID,
        };

         /// <summary>
         /// Single-entry lists passed to the TX and RX sample-rate models' InitializeViewModel.
         /// They pick the one index each panel shows out of the VOCPROC and AFE common models.
         /// </summary>
         private List<TABLE_INDEX> TX_SAMPLING_RATE_PANEL_INDICES = new List<TABLE_INDEX>
        {
            TABLE_INDEX.AFE_SAMPLERATE_TX
        };
         private List<TABLE_INDEX> RX_SAMPLING_RATE_PANEL_INDICES = new List<TABLE_INDEX>
        {
            TABLE_INDEX.AFE_SAMPLERATE_RX
        };
         private List<TABLE_INDEX> VOLUME_STEP_PANEL_INDICES = new List<TABLE_INDEX>
        {
            TABLE_INDEX.VOC_VOL_STEP
        };
         
         /// <summary>
         /// Index sets for RTC mode, one per data source. RefreshRtcTopologyData clears and refills
         /// them from a VoiceRtcInfo, and RefreshVoiceRtcViewFromFeaturePlugins overwrites MODULE
         /// and INSTANCE per node before each read. The COPP set serves both COPP graphs, the POPP
         /// set both POPP graphs, and the TX AFE set also serves the AFE sidetone graph.
         /// </summary>
         Dictionary<TABLE_INDEX, UInt32> m_selectedCoppRtcIndices = new Dictionary<TABLE_INDEX, UInt32>();
         Dictionary<TABLE_INDEX, UInt32> m_selectedTxAfeRtcIndices = new Dictionary<TABLE_INDEX, UInt32>();
         Dictionary<TABLE_INDEX, UInt32> m_selectedRxAfeRtcIndices = new Dictionary<TABLE_INDEX, UInt32>();
         Dictionary<TABLE_INDEX, UInt32> m_selectedAdieSidetoneRtcIndices = new Dictionary<TABLE_INDEX, UInt32>();
         Dictionary<TABLE_INDEX, UInt32> m_selectedPoppRtcIndices = new Dictionary<TABLE_INDEX, UInt32>();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the XAML tree and adapts it to the calibration mode. Edit-topology buttons are
        /// hidden unless the mode is offline. RTC mode tints the background, hides both WDSP areas
        /// and returns before any panel handler is attached or the instance-ID check runs. Other
        /// modes attach the selection handlers. The buttons are also hidden when the controller
        /// reports no instance-ID support.
        /// </summary>
        public VoiceUseCaseCtrl(DBViewContext viewContext, IBaseController controller)
            : base(viewContext, controller, VIEW_TYPE.VOICE)
        {
            // Must run first: the named XAML elements used below are null until
            // InitializeComponent has built them.
            InitializeComponent();

            if(viewContext.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                 HideEditTopologyButtons();
            }

            if (viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                // Change the back ground color
                this.Background = Brushes.LightGoldenrodYellow;

                HideWdspTxControls();
                HideWdspRxControls();
                return;
            }
            else
            {
                // The dependent panel has its own handler because its choice is also pushed into
                // the COPP TX and RX panels. Every other panel shares
                // m_indicesPanel_OnSelectionChanged.
                m_dependentIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
                m_miscIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_txSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_rxSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppTxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppRxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voicePoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_volStepViewModelList = new List<IndicesPanelViewModel>();
            }

           bool isInstanceIdsSupported;

            m_controller.GetIsInstanceIdsSupported(out isInstanceIdsSupported);

            // Offline topology loads later set these buttons again from IsCustomTopology. So this
            // hide holds only until InitializeVoiceCoppTopologyDefinition or
            // InitializeAfeTopologyDefinition runs in offline mode.
            if (!isInstanceIdsSupported)
            {
                HideEditTopologyButtons();
            }
        }

         /// <summary>
         /// Hides the AFE TX/RX and voice COPP TX/RX edit buttons. Visibility.Hidden keeps their
         /// layout space, so the surrounding layout does not shift.
         /// </summary>
         private void HideEditTopologyButtons()
         {
             // Hide AFE RX and TX Topology Buttons
             m_afeTxEditTopBtn.Visibility = Visibility.Hidden;
             m_afeRxEditTopBtn.Visibility = Visibility.Hidden;
             // Hide Voice RX and TX Topology Buttons 
             m_voiceCoppTxEditTopBtn.Visibility = Visibility.Hidden;
             m_voiceCoppRxEditTopBtn.Visibility = Visibility.Hidden;
         }
        #endregion

        /// <summary>
        /// Shows or hides the preview area. Hidden rather than Collapsed keeps its layout slot. It
        /// reports true in both cases.
        /// </summary>
        public override bool TogglePreviewWindow(bool showPreviewWindow)
        {
            if (showPreviewWindow)
            {
                m_previewWindow.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_previewWindow.Visibility = System.Windows.Visibility.Hidden;
            }
            return true;
        }

         /// <summary>
         /// Decides whether an incoming calibration data context belongs to this view. Outside RTC
         /// mode every context is accepted. In RTC mode the eight graphs are tried in turn with
         /// IsActiveCalViewRtc, each against its RTC index set, and the search stops at the first
         /// match. When no graph matches, the method returns true as well.
         /// </summary>
         public override bool IsActiveCalView(CalViewDataContext datacontext)
         {
             if (m_viewContext.CalibrationMode != CALMODE.CM_RTCRTM)
             {
                 return true;
             }

             // Both COPP graphs are checked against the shared COPP set. The AFE sidetone graph is
             // checked with the TX AFE set, the same pairing its RTC refresh uses.
             bool isIdMatched = this.IsActiveCalViewRtc(datacontext, m_voiceCoppTxGraphControl, m_selectedCoppRtcIndices);

             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_voiceCoppRxGraphControl, m_selectedCoppRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_adieSidetoneGraphControl, m_selectedAdieSidetoneRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_afeSidetoneGraphControl, m_selectedTxAfeRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_afeTxGraphControl, m_selectedTxAfeRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_afeRxGraphControl, m_selectedRxAfeRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_voicePoppTxGraphControl, m_selectedPoppRtcIndices);
             }
             if (!isIdMatched)
             {
                 isIdMatched = this.IsActiveCalViewRtc(datacontext, m_voicePoppRxGraphControl, m_selectedPoppRtcIndices);
                 if (!isIdMatched)
                 {
                     return true;
                 }
             }

             return isIdMatched;
         }
  
         /// <summary>
         /// Re-reads RTC data into every graph area. Each helper skips an area whose graph has not
         /// been installed yet. A datacontext limits the update to nodes whose module ID equals its
         /// MODULE index.
         /// </summary>
         public override void RefreshRtcTopologyBlock(CalViewDataContext datacontext)
         {
             this.RefreshVoiceRtcCoppTxView(datacontext);
             this.RefreshVoiceRtcCoppRxView(datacontext);
             this.RefreshVoiceRtcSidetoneView(datacontext);
             this.RefreshVoiceRtcAfeTxView(datacontext);
             this.RefreshVoiceRtcAfeRxView(datacontext);
             this.RefreshVoiceRtcPoppView(datacontext);
         }

         /// <summary>
         /// Table-data counterpart of RefreshRtcTopologyBlock. The COPP, AFE and POPP helpers
         /// collect the current panel choices before reading. The sidetone helper does nothing
         /// unless both sidetone graphs exist.
         /// </summary>
         public override void RefreshTopologyBlock(CalViewDataContext datacontext)
         {
             this.RefreshVoiceCoppTxView(datacontext);
             this.RefreshVoiceCoppRxView(datacontext); 
             this.RefreshVoiceSidetoneView(datacontext);
             this.RefreshVoiceAfeTxView(datacontext);
             this.RefreshVoiceAfeRxView(datacontext);
             this.RefreshVoicePoppView(datacontext);
         }

        #region Public Methods

        /// <summary>
        /// Rebuilds the view for the device pair in the item's Tag, which must be a dictionary
        /// holding DEVICE_TX and DEVICE_RX. A missing key throws from the dictionary indexer. The
        /// steps run in a fixed order: table list, layout info, primary indices, indices data, WDSP
        /// graphs, then topology graphs. Each later step reads m_primaryIndices and the index
        /// caches set up by the earlier ones.
        /// </summary>
        public override bool Refresh(ComboBoxItemVal comboBoxItemVal)
        {
            // Initialize the View
            if (comboBoxItemVal == null)
                return true; // empty case

            m_currenntComboBox = comboBoxItemVal;

            bool status = true;
            List<CalDataTable> allTableListData;

            // Nothing else can be built without the table list. A failed call therefore returns
            // false before layout, indices or handlers are touched.
            QACTRESULT result = m_controller.GetTableList(out allTableListData);

            if (result.Result != RESULT.SUCCESS)
                return false;

            // Layout info is rebuilt from the fresh table list on every refresh.
            m_layoutInfo = new ViewLayoutInfo(allTableListData);

            // The primary indices hold the device pair as [TX, RX], and the rest of the class
            // reads IdxValueList[0] as TX and [1] as RX. Example: a Tag with DEVICE_TX = 3 and
            // DEVICE_RX = 7 gives IdxValueList {3, 7}.
            UInt32[] idxVals = new UInt32[2];
            Dictionary<TABLE_INDEX, UInt32> selectedIndices =  ((Dictionary<TABLE_INDEX, UInt32>)comboBoxItemVal.Tag);
            idxVals[0] = selectedIndices[TABLE_INDEX.DEVICE_TX];
            idxVals[1] = selectedIndices[TABLE_INDEX.DEVICE_RX];
            m_primaryIndices = new PrimaryIndices(idxVals);
            // The handlers are detached while the panels are repopulated, so choices set during
            // initialisation cannot trigger graph refreshes on half-built state. Removing with a
            // new delegate instance works because delegates compare equal when they share the same
            // target and method.
            m_dependentIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
            m_miscIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_txSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_rxSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppTxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppRxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voicePoppIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_volStepIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);

            // Initialize topology data
            status = InitializeTopologyData(allTableListData);
            // When any step before the topology step fails, the method returns with the handlers
            // still detached. They are reattached only after the WDSP step has succeeded.
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize indices!");
                 return status;
            }


            status = InitializeWDSPSupport();
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize WDSP info!");
                return status;
            }
            // The topology step's status becomes the return value, but the handlers are reattached
            // whatever that status is.
            status = InitializeTopologyDefinitions();

            m_dependentIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
            m_miscIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_txSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_rxSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppTxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppRxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voicePoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged); 
            m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged); 
            
            return status;
        }

        /// <summary>
        /// RTC counterpart of Refresh. The item's Tag is expected to be a VoiceRtcInfo. The index
        /// sets are rebuilt first because the graph step reads data through them. Any other Tag
        /// type makes the first step return false, and nothing is redrawn.
        /// </summary>
        public override bool RefreshRtc(ComboBoxItemVal comboBoxItemVal)
        {
            // Initialize the View
            if (comboBoxItemVal == null)
            {
                return true; // empty case
            }

            bool status = true;
            status = this.RefreshRtcTopologyData(comboBoxItemVal.Tag);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize indices!");
                return status;
            }
            
            status = this.RefreshRtcTopologyDefinitions(comboBoxItemVal.Tag);
            return status;
        }

        /// <summary>
        /// Rebuilds the RTC index sets from the handles in the tag. All five sets are cleared
        /// first, so values from a previous session cannot linger and the Add calls below cannot
        /// throw on duplicate keys. Example: a COPP handle with port info, under instance support,
        /// yields COPP {AV_HANDLE_ID, AV_SERVICE_ID, DEVICE_RX, DEVICE_TX, MODULE 0, INSTANCE 0}.
        /// Both AFE sets then hold {both port IDs, MODULE 0, INSTANCE 0}.
        /// </summary>
        private bool RefreshRtcTopologyData(object rtcTagInfo)
        {
            m_selectedCoppRtcIndices.Clear();
            m_selectedPoppRtcIndices.Clear();
            m_selectedTxAfeRtcIndices.Clear();
            m_selectedRxAfeRtcIndices.Clear();
            m_selectedAdieSidetoneRtcIndices.Clear();

            bool isInstanceIdsSupported;
            m_controller.GetIsInstanceIdsSupported(out isInstanceIdsSupported);

            if (rtcTagInfo is VoiceRtcInfo)
            {
                VoiceRtcInfo rtcInfo = (VoiceRtcInfo)rtcTagInfo;

                // Without a COPP handle, the COPP set keeps only MODULE (plus INSTANCE), and the
                // AFE sets get no port IDs.
                if (rtcInfo.COPPHandle != null)
                {
                    m_selectedCoppRtcIndices.Add(TABLE_INDEX.AV_HANDLE_ID, rtcInfo.COPPHandle.COPPID);
                    // The COPP set uses AV_SERVICE_ID 6 and the POPP set uses 5; both values are
                    // kept as they stand.
                    m_selectedCoppRtcIndices.Add(TABLE_INDEX.AV_SERVICE_ID, 6);
                    m_selectedCoppRtcIndices.Add(TABLE_INDEX.DEVICE_RX, rtcInfo.ActiveDevPair.RX_ID);
                    m_selectedCoppRtcIndices.Add(TABLE_INDEX.DEVICE_TX, rtcInfo.ActiveDevPair.TX_ID);

                    if (rtcInfo.COPPHandle.AFEPortInfo != null)
                    {
                        // Both AFE sets receive both port IDs. Which graph a set serves is decided
                        // by the callers of RefreshVoiceRtcViewFromFeaturePlugins, not by these
                        // keys.
                        m_selectedRxAfeRtcIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, (uint)rtcInfo.COPPHandle.AFEPortInfo.TX_PORT_ID);
                        m_selectedRxAfeRtcIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, (uint)rtcInfo.COPPHandle.AFEPortInfo.RX_PORT_ID);

                        m_selectedTxAfeRtcIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, (uint)rtcInfo.COPPHandle.AFEPortInfo.TX_PORT_ID);
                        m_selectedTxAfeRtcIndices.Add(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, (uint)rtcInfo.COPPHandle.AFEPortInfo.RX_PORT_ID);
                    }
                }

                if (rtcInfo.POPPHandle != null)
                {
                    m_selectedPoppRtcIndices.Add(TABLE_INDEX.AV_HANDLE_ID, rtcInfo.POPPHandle.POPPID);
                    m_selectedPoppRtcIndices.Add(TABLE_INDEX.AV_SERVICE_ID, 5);   
                }

                // MODULE starts at 0 as a placeholder that the per-node loop overwrites before
                // each read. These keys are added even when a handle is missing, so each of the
                // four sets has them. The ADIE sidetone set gets MODULE only later, through
                // indexer assignment in the node loop.
                m_selectedCoppRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                m_selectedPoppRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                m_selectedRxAfeRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                m_selectedTxAfeRtcIndices.Add(TABLE_INDEX.MODULE, 0);

                // INSTANCE is added only when the controller reports instance-ID support. The
                // per-node loop then overwrites it only for modules that carry an instance ID, so
                // modules without one read with 0 or the previous node's instance.
                if (isInstanceIdsSupported)
                {
                    m_selectedCoppRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                    m_selectedPoppRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                    m_selectedRxAfeRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                    m_selectedTxAfeRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                }


            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Prepares all indices panels for the current device pair. On later refreshes it first
        /// snapshots the previous selections for TX and RX, then clears and reloads the panels from
        /// the COPP, sidetone, AFE and stream tables. Finally it initialises each panel with the
        /// matching snapshot or cache. On the first refresh the snapshots are null, and the panels
        /// start without a prior selection.
        /// </summary>
        private bool InitializeTopologyData(
            List<CalDataTable> allTableListData)
        {
        
            // This map reconstructs the PID sequence per module in the Voice Stream Topology table
            m_midPidMap.Clear();

            // VOCPROC Static View Model Index
            if (m_vocProcStaticPanelViewModel == null)
            {
                // Each model is created once, and its GetIndexName handler is attached at
                // creation. Reusing the instance on later refreshes avoids attaching the same
                // handler twice.
                m_vocProcStaticPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_vocProcStaticPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            // VOCPROC Dynamic View Model Index
            if (m_vocProcDynamicPanelViewModel == null)
            {
                m_vocProcDynamicPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_vocProcDynamicPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            // AFE Common TX View Model Index
            if (m_afeCmnTxPanelViewModel == null)
            {
                m_afeCmnTxPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_afeCmnTxPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            // AFE Common RX View Model Index
            if (m_afeCmnRxPanelViewModel == null)
            {
                m_afeCmnRxPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_afeCmnRxPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            // Voice Stream Dependent View Model Index
            if (m_indicesPanelDependentViewModel == null)
            {
                // Panels with a visible control also get IndicesItemChanged and become that
                // control's DataContext. CollectSelectedIndices casts each panel's DataContext
                // back to IndicesPanelViewModel, so these bindings must exist before it runs.
                m_indicesPanelDependentViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Vertical);
                m_indicesPanelDependentViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_indicesPanelDependentViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_dependentIndicesPanel.DataContext = m_indicesPanelDependentViewModel;
            }

            
            // Voice Stream Misc View Model Index
            if (m_indicesPanelMiscViewModel == null)
            {
                m_indicesPanelMiscViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Vertical);
                m_indicesPanelMiscViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_indicesPanelMiscViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_miscIndicesPanel.DataContext = m_indicesPanelMiscViewModel;
            }

            
            // Tx sampling rate View Model Index
            if (m_txSamplingRateViewModel == null)
            {
                m_txSamplingRateViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_txSamplingRateViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_txSamplingRateViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_txSampleRateIndicesPanel.DataContext = m_txSamplingRateViewModel;
            }

            
            // Rx sampling rate View Model Index
            if (m_rxSamplingRateViewModel == null)
            {
                m_rxSamplingRateViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_rxSamplingRateViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_rxSamplingRateViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_rxSampleRateIndicesPanel.DataContext = m_rxSamplingRateViewModel;
            }

            
            // Volume Step View Model Index
            if (m_volStepViewModel == null)
            {
                m_volStepViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_volStepViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_volStepViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_volStepIndicesPanel.DataContext = m_volStepViewModel;
            }

            
             // Tx samplerate View Model Index
            if (m_txIndicesPanelViewModel == null)
            {
                m_txIndicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_txIndicesPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_txIndicesPanelViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_voiceCoppTxIndicesPanel.DataContext = m_txIndicesPanelViewModel;
            }

           
            // Rx samplerate View Model Index
            if (m_rxIndicesPanelViewModel == null)
            {
                m_rxIndicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_rxIndicesPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_rxIndicesPanelViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_voiceCoppRxIndicesPanel.DataContext = m_rxIndicesPanelViewModel;
            }

            
            // Popp indices View Model Index
            if (m_poppIndicesPanelViewModel == null)
            {
                m_poppIndicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_poppIndicesPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_poppIndicesPanelViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_voicePoppIndicesPanel.DataContext = m_poppIndicesPanelViewModel;
            }


            Dictionary<TABLE_INDEX, UInt32> selectedDataTable = null;
            Dictionary<TABLE_INDEX, UInt32> currentVocDynamicIndices = null;
            Dictionary<TABLE_INDEX, UInt32> currentRxVocDynamicIndices = null;

            // Both VOCPROC caches are null on the first refresh, so this block is skipped.
            // Afterwards, CollectSelectedIndices runs once per direction because it writes
            // direction-specific choices into the same dictionaries. The TX pass yields the static
            // snapshot and the TX dynamic snapshot; the RX pass yields the RX dynamic snapshot.
            if (m_selectedVocProcStaticIndices != null && m_selectedVocProcDynamicIndices != null)
            {
                CollectSelectedIndices(DIRECTION.TX);
                selectedDataTable = new Dictionary<TABLE_INDEX, UInt32>(m_selectedVocProcStaticIndices);
                // Copy the current indices from the cache
               currentVocDynamicIndices = new Dictionary<TABLE_INDEX, UInt32>(m_selectedVocProcDynamicIndices);

                // The copies matter: the RX pass rewrites m_selectedVocProcDynamicIndices in
                // place, and a TX snapshot sharing that instance would change with it.
                CollectSelectedIndices(DIRECTION.RX);
                currentRxVocDynamicIndices = new Dictionary<TABLE_INDEX, UInt32>(m_selectedVocProcDynamicIndices);
            }

            // Each loader in this chain logs and returns on failure. Panels it has already cleared
            // stay empty until the next successful refresh.
            bool status = InitializeVoiceCoppData(
                allTableListData,
                ref m_indicesPanelDependentViewModel,
                ref m_txIndicesPanelViewModel,
                ref m_rxIndicesPanelViewModel,
                ref m_vocProcStaticPanelViewModel, 
                ref m_vocProcDynamicPanelViewModel);

            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize voice copp topology data!");
                return status;
            }

            status = InitializeSidetoneData(allTableListData);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize afe topology data!");
                return status;
            }

            status = InitializeAfeCmnData(
                allTableListData,
                ref m_afeCmnTxPanelViewModel, 
                ref m_afeCmnRxPanelViewModel);

            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize afe topology data!");
                return status;
            }

            status = InitializeVoicePoppData(allTableListData, ref m_poppIndicesPanelViewModel);

            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize afe topology data!");
                return status;
            }

            // Clear the panels so that this is reinitialized
            m_txSamplingRateViewModel.ClearIndices();
            m_rxSamplingRateViewModel.ClearIndices();
            m_volStepViewModel.ClearIndices();
            m_indicesPanelMiscViewModel.ClearIndices();

            // if the data is being initialized for the first time then there are no indices in the cache
            // Indices panel used to display the VOCPROC static index
            m_vocProcStaticPanelViewModel.InitializeViewModel(selectedDataTable);
            
            // Indices panel used to display the VOCPROC dynamic index
            m_vocProcDynamicPanelViewModel.InitializeViewModel(currentVocDynamicIndices);
            
            // Indices panel used to display the AFE common tx index
            m_afeCmnTxPanelViewModel.InitializeViewModel(m_selectedafeCmnTxIndices);

            // Indices panel used to display the AFE common rx index
            m_afeCmnRxPanelViewModel.InitializeViewModel(m_selectedafeCmnRxIndices);
            // The sample-rate panels draw their choices from both VOCPROC models plus the AFE
            // common model of their own direction. The misc panel uses only the two VOCPROC
            // models.
            List<IndicesPanelViewModel> listIndicesViewModelDependent = new List<IndicesPanelViewModel>
            {
                m_vocProcStaticPanelViewModel,
                m_vocProcDynamicPanelViewModel
            };

            List<IndicesPanelViewModel> listIndicesViewModel0 = new List<IndicesPanelViewModel>
             {
                 m_vocProcStaticPanelViewModel,
                 m_vocProcDynamicPanelViewModel, 
                 m_afeCmnTxPanelViewModel
             };


            List<IndicesPanelViewModel> listIndicesViewModel1 = new List<IndicesPanelViewModel>
             {
                 m_vocProcStaticPanelViewModel,
                 m_vocProcDynamicPanelViewModel,
                 m_afeCmnRxPanelViewModel
             };

            // Indices panel used to display the Tx and Rx samplerates
            
            m_txSamplingRateViewModel.InitializeViewModel(listIndicesViewModel0, TX_SAMPLING_RATE_PANEL_INDICES);
            m_rxSamplingRateViewModel.InitializeViewModel(listIndicesViewModel1, RX_SAMPLING_RATE_PANEL_INDICES);
            
            // Indices panel used to display the Volume step values
            GlobalPropertyInfo allGlobalProperties;
            // The volume-step panel is built from the view type and the global properties and
            // preselected with the RX dynamic snapshot. CollectSelectedIndices reads that panel
            // only on its non-TX pass.
            m_controller.GetAllGlobalProperties(out allGlobalProperties);
            
            m_volStepViewModel.InitializeVolumeViewModel(m_viewType, allGlobalProperties, currentRxVocDynamicIndices);

            //Misc
            m_indicesPanelMiscViewModel.InitializeViewModel(listIndicesViewModelDependent, MISC_INDICES_PANEL_INDICES);
            
            //Dependent
            m_indicesPanelDependentViewModel.InitializeViewModel(currentVocDynamicIndices);
            
            //Tx 
            m_txIndicesPanelViewModel.InitializeViewModel(currentVocDynamicIndices);
            
            //Rx
            m_rxIndicesPanelViewModel.InitializeViewModel(currentRxVocDynamicIndices);

           // Indices panel used to display the Poppler
            m_poppIndicesPanelViewModel.InitializeViewModel(m_selectedVocStrmIndices);

            return true;
        }


        /// <summary>
        /// Rebuilds the microphone (TX) or speaker (RX) icon row from the device's channel count.
        /// Up to two channels give one small icon per channel; more give one combined icon labelled
        /// with the count. Example: a count of 2 adds two icons, and a count of 6 adds one icon
        /// marked "(6)". A count of 0 leaves the row empty. A missing device list or device shows a
        /// single icon.
        /// </summary>
        private void InitializeIcons(
            UInt32 devId, 
            DIRECTION dir)
        {
            if (dir == DIRECTION.RX)
            {
                m_spkrIconStackPanel.Children.Clear();
            }
            else if (dir == DIRECTION.TX)
            {
                m_micIconStackPanel.Children.Clear();
            }
            List<DeviceProperties> deviceInfo;
            m_controller.GetAllDeviceInfo(out deviceInfo);

            if (deviceInfo == null)
            {
                AddIconImage(dir);
                return;
            }
            DeviceProperties foundDeviceProperties = deviceInfo.Find(delegate(DeviceProperties x)
            {
                return x.DeviceId == devId;
            });

            if (foundDeviceProperties == null)
            {
                AddIconImage(dir);
                return;
            }

            UInt32 channelConfig = foundDeviceProperties.GetChannelConfig();
            
            if (channelConfig <= 2)
            {
                for (int i = 0; i < channelConfig; i++)
                {
                    AddIconImage(dir);
                }
            }
            else
            {
               AddMultiIconImage(dir, channelConfig);
            }

        }
        /// <summary>
        /// Composes a multi-channel icon as a drawing. The bitmap is drawn in a 256×256 box, and
        /// the count is drawn in parentheses as black 50-pt Verdana text at x 210, y 0, near the
        /// top-right corner. The drawing is then shown at width 70, against 30 for single icons,
        /// with a 10-unit margin.
        /// </summary>
        private void AddMultiIconImage(DIRECTION dir, uint channelConfig)
        {
            Image image = new Image();

            BitmapImage bitmapImage = null;

            if (dir == DIRECTION.RX)
            {
                bitmapImage = m_multiSpkrBitmap;
            }
            else if (dir == DIRECTION.TX)
            {
                bitmapImage = m_multiMicBitmap;
            }
           
                DrawingVisual drawingVisual = new DrawingVisual();

                using (DrawingContext context = drawingVisual.RenderOpen())
                {
                    FormattedText text = new FormattedText("(" + channelConfig.ToString() + ")", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                       System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 50, Brushes.Black);
                    text.SetForegroundBrush(new SolidColorBrush(Colors.Black));

                   
                    double x = 210;
                    double y = 0;

                    context.DrawImage(bitmapImage, new Rect(0, 0,256, 256));
                    context.DrawText(text, new Point(x, y));
                }

                // The image gets a source only when a bitmap was picked for the direction. A
                // direction other than TX or RX also skips both rows below, so the image is never
                // shown.
                if (bitmapImage != null)
                {
                    image.Source = new DrawingImage(drawingVisual.Drawing);
                }

            image.Width = 70;
            
            image.Margin = new Thickness(10);

            if (dir == DIRECTION.TX)
            {
                m_micIconStackPanel.Children.Add(image);
            }
            else if (dir == DIRECTION.RX)
            {
                m_spkrIconStackPanel.Children.Add(image);
            }

        }
        /// <summary>
        /// Adds one single-channel icon, 30 wide with a 10-unit margin, to the row for the
        /// direction. For any other direction the image is built but not added.
        /// </summary>
        private void AddIconImage(DIRECTION dir)
        {
            Image image = new Image();

            BitmapImage bitmapImage = null;

            if (dir == DIRECTION.RX)
            {
                bitmapImage = m_SpkrBitmap;
            }
            else if (dir == DIRECTION.TX)
            {
                bitmapImage = m_micBitmap;
            }

            if (bitmapImage != null)
            {
                image.Source = bitmapImage;
            }

            image.Width = 30;

            image.Margin = new Thickness(10);

            if (dir == DIRECTION.TX)
            {
                m_micIconStackPanel.Children.Add(image);
            }
            else if (dir == DIRECTION.RX)
            {
                m_spkrIconStackPanel.Children.Add(image);
            }

        }

        /// <summary>
        /// For each device of the pair, shows a WDSP graph when the device supports WDSP and hides
        /// that WDSP area otherwise. TX is handled before RX, so a failure on RX leaves the TX part
        /// already set up. A device missing from the device list returns false. A failed graph
        /// lookup returns the lookup's own status, which is true when only the graph came back
        /// null.
        /// </summary>
        private bool InitializeWDSPSupport()
        {
            bool status = true;

            UInt32 txDevId = m_primaryIndices.IdxValueList[0];
            UInt32 rxDevId = m_primaryIndices.IdxValueList[1];
            List<DeviceProperties> deviceInfo;
            m_controller.GetAllDeviceInfo(out deviceInfo);

            DeviceProperties txInfo = deviceInfo.Find(delegate(DeviceProperties x)
            {
                return x.DeviceId == txDevId;
            });
            if (txInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + txDevId);
                return false;
            }

            if (txInfo.SupportWDSP())
            {
                IGraphInfo wdspGraphInfo = null;
                status = this.GetWdspGraphDefinition(txDevId, out wdspGraphInfo);
                if (!status || wdspGraphInfo == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get WDSP graph definition for deviceID: " + txDevId);
                    return status;
                }

                // A new graph control replaces the host's previous content on each refresh. Its
                // double-click handler opens the codec plugin's WDSP editor.
                GraphControl txWdspGraphControl = new GraphControl();
                txWdspGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(wdspGraphControl_OnNodeDoubleClick);

                txWdspGraphControl.SetGraphData(wdspGraphInfo);
                m_txWdspGraphControl.Content = txWdspGraphControl;

                m_wdspTxBorder.Visibility = Visibility.Visible;
                m_wdspTxTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                HideWdspTxControls();
            }

            DeviceProperties rxInfo = deviceInfo.Find(delegate(DeviceProperties x)
            {
                return x.DeviceId == rxDevId;
            });
            if (rxInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + rxDevId);
                return false;
            }

            if (rxInfo.SupportWDSP())
            {
                IGraphInfo wdspGraphInfo = null;
                status = this.GetWdspGraphDefinition(rxDevId, out wdspGraphInfo);
                if (!status || wdspGraphInfo == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get WDSP graph definition for deviceID: " + rxDevId);
                    return status;
                }

                GraphControl rxWdspGraphControl = new GraphControl();
                rxWdspGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(wdspGraphControl_OnNodeDoubleClick);

                rxWdspGraphControl.SetGraphData(wdspGraphInfo);
                m_rxWdspGraphControl.Content = rxWdspGraphControl;

                m_wdspRxBorder.Visibility = Visibility.Visible;
                m_wdspRxTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                HideWdspRxControls();
            }

            return status;
        }

        private void HideWdspRxControls()
        {
            m_wdspRxBorder.Visibility = Visibility.Hidden;
            m_wdspRxTextBlock.Visibility = Visibility.Hidden;
        }

        private void HideWdspTxControls()
        {
            m_wdspTxBorder.Visibility = Visibility.Hidden;
            m_wdspTxTextBlock.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the codec plugin's WDSP editor for the clicked node. The node's Tag must box a
        /// UInt32 device ID; an unboxing cast from any other type throws. A failed plugin lookup or
        /// control request shows a message box and returns. Otherwise the editor opens in a modal
        /// 1100×600 window titled with the codec version name.
        /// </summary>
        private void wdspGraphControl_OnNodeDoubleClick(INode nodeReference)
        {
            UInt32 devId = (UInt32)nodeReference.Tag;

            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecPluginHandle;
            QACTRESULT res = m_controller.GetCodecPluginHost(out codecPluginHandle);
            if (res.Result != RESULT.SUCCESS)
            {
                MessageBox.Show("Unable to get the Propery CodecPlugin to show the Graph Control");
                return;
            }
           
            Control contentControl;
            bool status = false;

            
            // The plugin receives the node's device ID and the current calibration mode and
            // supplies the editor control.
            status = codecPluginHandle.GetWDSPGraphControl(devId, m_viewContext.CalibrationMode, out contentControl);
            if (status == false)
            {
                MessageBox.Show("Unable to Display the Graph Control", "Topology View", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string WindowTitle = codecPluginHandle.CodecVersion.Name;
            Window ddw = new DesignerWindow(WindowTitle, contentControl, 1100, 600);
            ddw.ShowDialog();
        }
        /// <summary>
        /// Clears the five COPP-related panels and refills them from the VOCPROC static and dynamic
        /// tables, static first. For each table it queries the secondary indices under the current
        /// device pair, seeds the matching cache once, and updates the matching VOCPROC model. It
        /// then fills the dependent, TX and RX panels and hands the list to GetParamListForModule.
        /// A dependent-index failure stops the loop and returns its status.
        /// </summary>
        private bool InitializeVoiceCoppData(
            List<CalDataTable> allTableListData,
            ref IndicesPanelViewModel indicesPanelDependentViewModel,
            ref IndicesPanelViewModel txIndicesPanelViewModel,
            ref IndicesPanelViewModel rxIndicesPanelViewModel,
            ref IndicesPanelViewModel vocProcStaticPanelViewModel,
            ref IndicesPanelViewModel vocProcDynamicPanelViewModel)
        {
            // Clear all the indices of the Voice Stream Dependent Indices
            indicesPanelDependentViewModel.ClearIndices();

            // Clear all the indices of the TX index panel
            txIndicesPanelViewModel.ClearIndices();

            // Clear all the indices of the RX index panel
            rxIndicesPanelViewModel.ClearIndices();

            // Clears all the indices in the VocProc static table
            vocProcStaticPanelViewModel.ClearIndices();

            // Clears all the indices in the VocProc dynamic table
            vocProcDynamicPanelViewModel.ClearIndices();

            UInt32 staticTblId, dynamicTblId, afeTblId, vocStrmTblId;

            GetTablesToQuery(out staticTblId, out dynamicTblId, out afeTblId, out vocStrmTblId);

            List<UInt32> tableList = new List<UInt32> {staticTblId, dynamicTblId};

            foreach (UInt32 tableID in tableList)
            {
                List<SecondaryIndices> secondaryIndicesList = null;
                m_controller.GetSecondaryIndices(tableID, m_primaryIndices, ref secondaryIndicesList);
                if (tableID == staticTblId)
                {
                    // VOCPROC Static
                    CalDataTable vocProcStaticTable = allTableListData.Find(x => x.TableDefinition.TableID == tableID);
                    // The cache is built only when it is still null, so later refreshes keep the
                    // previous values. Example: a table whose indices are DEVICE_TX, DEVICE_RX,
                    // MODULE and PARAM gives {DEVICE_TX 0, DEVICE_RX 0, MODULE 0}, with PARAM
                    // skipped.
                    if (m_selectedVocProcStaticIndices == null)
                    {
                        m_selectedVocProcStaticIndices = new Dictionary<TABLE_INDEX, UInt32>();
                        for (UInt32 i = 0; i < vocProcStaticTable.TableDefinition.NumberOfIndices; i++)
                        {
                            bool isMandatory;
                            TABLE_INDEX indexType;
                            vocProcStaticTable.TableDefinition.GetIndexInfo(i, out isMandatory, out indexType);
                            if (indexType != TABLE_INDEX.PARAM)
                                m_selectedVocProcStaticIndices.Add(indexType, 0);
                        }
                    }
                    vocProcStaticPanelViewModel.UpdateIndicesViewModel(tableID, secondaryIndicesList, null, null);
                }

                if (tableID == dynamicTblId)
                {
                    // VOCPROC Dynamic
                    CalDataTable vocProcDynamicTable = allTableListData.Find(x => x.TableDefinition.TableID == tableID);

                    if (m_selectedVocProcDynamicIndices == null)
                    {
                        m_selectedVocProcDynamicIndices = new Dictionary<TABLE_INDEX, UInt32>();
                        for (UInt32 i = 0; i < vocProcDynamicTable.TableDefinition.NumberOfIndices; i++)
                        {
                            bool isMandatory;
                            TABLE_INDEX indexType;
                            vocProcDynamicTable.TableDefinition.GetIndexInfo(i, out isMandatory, out indexType);
                            if (indexType != TABLE_INDEX.PARAM)
                                m_selectedVocProcDynamicIndices.Add(indexType, 0);
                        }
                    }

                    vocProcDynamicPanelViewModel.UpdateIndicesViewModel(tableID, secondaryIndicesList, null, null);
                }

                // This runs for both tables, so the dependent, TX and RX panels receive entries
                // from the static table and from the dynamic table.
                bool status = InitializeVoiceCoppDependentIndices(tableID, allTableListData, secondaryIndicesList, 
                    ref indicesPanelDependentViewModel, ref txIndicesPanelViewModel, ref rxIndicesPanelViewModel);
                
                if (!status)
                {
                    return status;
                }


                GetParamListForModule(tableID, secondaryIndicesList);
            }
            return true;
        }

        /// <summary>
        /// Hands the secondary indices of both sidetone tables, under the current device pair, to
        /// GetParamListForModule. It then builds the shared sidetone cache once from the ADIE
        /// table's definition. It returns true in every case.
        /// </summary>
        private bool InitializeSidetoneData(
              List<CalDataTable> allTableListData)
        {
            // Update the AFE Sidetone indices here
            List<SecondaryIndices> sidetoneIndicesList = null;
            m_controller.GetSecondaryIndices(ADIE_SIDETONE_TABLE, m_primaryIndices, ref sidetoneIndicesList);
            GetParamListForModule(ADIE_SIDETONE_TABLE, sidetoneIndicesList);

            sidetoneIndicesList = null;
            m_controller.GetSecondaryIndices(AFE_SIDETONE_TABLE, m_primaryIndices, ref sidetoneIndicesList);
            GetParamListForModule(AFE_SIDETONE_TABLE, sidetoneIndicesList);

            // Sidetone 
            CalDataTable sidetoneTable = allTableListData.Find(x => x.TableDefinition.TableID == ADIE_SIDETONE_TABLE);

            if (m_selectedSidetoneIndices == null)
            {
                m_selectedSidetoneIndices = new Dictionary<TABLE_INDEX, UInt32>();
                for (UInt32 i = 0; i < sidetoneTable.TableDefinition.NumberOfIndices; i++)
                {
                    bool isMandatory;
                    TABLE_INDEX indexType;
                    sidetoneTable.TableDefinition.GetIndexInfo(i, out isMandatory, out indexType);
                    if (indexType != TABLE_INDEX.PARAM)
                        m_selectedSidetoneIndices.Add(indexType, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the AFE table separately per device. The TX panel is filled from indices queried
        /// under a one-element primary index holding the TX device, and the RX panel likewise with
        /// the RX device. Each panel is told that TI_MATCHING_MEDIAFMT_INDEX depends on its
        /// direction's AFE sample rate, the same pairing CollectSelectedIndices uses when copying
        /// the sample-rate choice.
        /// </summary>
        private bool InitializeAfeCmnData(List<CalDataTable> allTableListData, ref IndicesPanelViewModel txPanelViewModel, ref IndicesPanelViewModel rxPanelViewModel)
        {


            // Clear all the indices of the TX index panel
            txPanelViewModel.ClearIndices();

            // Clear all the indices of the RX index panel
            rxPanelViewModel.ClearIndices();


            UInt32 staticTblId, dynamicTblId, AFE_TABLE_ID, vocStrmTblId;

            GetTablesToQuery(out staticTblId, out dynamicTblId, out AFE_TABLE_ID, out vocStrmTblId);


            //TX,RX samplerates,media-format

            UInt32[] txDevId = new UInt32[1];
            txDevId[0] = m_primaryIndices.IdxValueList[0];
            UInt32[] rxDevId = new UInt32[1];
            rxDevId[0] = m_primaryIndices.IdxValueList[1];
            
            Dictionary<TABLE_INDEX, TABLE_INDEX> txdependentindices = new Dictionary<TABLE_INDEX, TABLE_INDEX>();
            txdependentindices.Add(TABLE_INDEX.TI_MATCHING_MEDIAFMT_INDEX, TABLE_INDEX.AFE_SAMPLERATE_TX);

            Dictionary<TABLE_INDEX, TABLE_INDEX> rxdependentindices = new Dictionary<TABLE_INDEX, TABLE_INDEX>();
            rxdependentindices.Add(TABLE_INDEX.TI_MATCHING_MEDIAFMT_INDEX, TABLE_INDEX.AFE_SAMPLERATE_RX);
  
                //TX
                List<SecondaryIndices> txsecondaryIndicesList = null;
                // A fresh PrimaryIndices with only the TX device is used here instead of
                // m_primaryIndices, which holds both devices.
                m_controller.GetSecondaryIndices(AFE_TABLE_ID, new PrimaryIndices(txDevId), ref txsecondaryIndicesList);
                GetParamListForModule(AFE_TABLE_ID, txsecondaryIndicesList);

                txPanelViewModel.UpdateIndicesViewModel(AFE_TABLE_ID, txsecondaryIndicesList, null, txdependentindices);

                //RX

                List<SecondaryIndices> rxsecondaryIndicesList = null;
                m_controller.GetSecondaryIndices(AFE_TABLE_ID, new PrimaryIndices(rxDevId), ref rxsecondaryIndicesList);
                GetParamListForModule(AFE_TABLE_ID, rxsecondaryIndicesList);

                rxPanelViewModel.UpdateIndicesViewModel(AFE_TABLE_ID, rxsecondaryIndicesList, null, rxdependentindices);

          
            // Afe Common
            CalDataTable afeTable = allTableListData.Find(x => x.TableDefinition.TableID == AFE_TABLE_ID);

            // Both caches are created together, and only when both are null. Each starts with
            // every non-PARAM index of the AFE table set to 0.
            if (m_selectedafeCmnTxIndices == null && m_selectedafeCmnRxIndices == null)
            {
                m_selectedafeCmnTxIndices = new Dictionary<TABLE_INDEX, UInt32>();
                m_selectedafeCmnRxIndices = new Dictionary<TABLE_INDEX, UInt32>();
                for (UInt32 i = 0; i < afeTable.TableDefinition.NumberOfIndices; i++)
                {
                    bool isMandatory;
                    TABLE_INDEX indexType;
                    afeTable.TableDefinition.GetIndexInfo(i, out isMandatory, out indexType);

                    if (indexType != TABLE_INDEX.PARAM)
                    {
                        m_selectedafeCmnTxIndices.Add(indexType, 0);
                        m_selectedafeCmnRxIndices.Add(indexType, 0);
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Unlike the device-keyed tables, the stream table is read across all of its primary index
        /// entries. For each entry it merges primary and secondary indices into full rows and
        /// collects the entry's module ID into a list without duplicates. The rows go to
        /// GetParamListForModule and the POPP panel, with SAMPLERATE_TX marked dependent and the
        /// module list passed along. The cache is seeded once from the table definition.
        /// </summary>
        private bool InitializeVoicePoppData(
            List<CalDataTable> allTableListData,
            ref IndicesPanelViewModel poppIndicesPanelViewModel)
        {
           
            // Clear all the indices of the TX index panel
            poppIndicesPanelViewModel.ClearIndices();

            UInt32 staticTblId, dynamicTblId, AFE_TABLE_ID, vocStrmTblId;
            GetTablesToQuery(out staticTblId, out dynamicTblId, out AFE_TABLE_ID, out vocStrmTblId);

            CalDataTable popperTable = allTableListData.Find(x => x.TableDefinition.TableID == vocStrmTblId);


            List<PrimaryIndices> primaryIndicesList = popperTable.PrimaryIndicesList;
            List<Indices> popperIndicesList = new List<Indices>();
            List<uint> popperDependentIndices = new List<uint>();
            foreach (PrimaryIndices primaryIndex in primaryIndicesList)
            {
                
                List<SecondaryIndices> popperSecondaryIndicesList = null;
                m_controller.GetSecondaryIndices(vocStrmTblId, primaryIndex, ref popperSecondaryIndicesList);
                // Looks up the position of MODULE among the table's primary indices and uses it to
                // read each entry's module ID. Example: if MODULE is at position 0 and the entries
                // hold modules A, B, A, the dependent list ends as A, B.
                int MID_INDEX = -1;
                GetIDIndexSequenceBasedOnIndexType(vocStrmTblId, TABLE_INDEX.MODULE, true, out MID_INDEX);
                if (!popperDependentIndices.Contains(primaryIndex.IdxValueList[MID_INDEX]))
                {
                    popperDependentIndices.Add(primaryIndex.IdxValueList[MID_INDEX]);
                }

                foreach (SecondaryIndices secondaryIndex in popperSecondaryIndicesList)
                {
                    Indices fullIndex;
                    // Each full row combines this entry's primary values with one secondary row.
                    // Example: an entry with three secondary rows adds three full rows.
                    popperTable.TableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndex, secondaryIndex, out fullIndex);
                    popperIndicesList.Add(fullIndex); 
                }
                
            }

            GetParamListForModule(vocStrmTblId, popperIndicesList);

            List<TABLE_INDEX> poppDependentIndicesList = new List<TABLE_INDEX> { TABLE_INDEX.SAMPLERATE_TX };
            poppIndicesPanelViewModel.UpdateIndicesViewModel(vocStrmTblId, popperIndicesList, poppDependentIndicesList, popperDependentIndices);
            
            if (m_selectedVocStrmIndices == null)
            {
                m_selectedVocStrmIndices = new Dictionary<TABLE_INDEX, UInt32>();
                for (UInt32 i = 0; i < popperTable.TableDefinition.NumberOfIndices; i++)
                {
                    bool isMandatory;
                    TABLE_INDEX indexType;
                    popperTable.TableDefinition.GetIndexInfo(i, out isMandatory, out indexType);
                    if (indexType != TABLE_INDEX.PARAM)
                        m_selectedVocStrmIndices.Add(indexType, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the COPP TX and RX topologies for the device pair and lists their module IDs. The
        /// dependent panel is fed CKV index and COPP mode with the TX module list. The TX and RX
        /// panels are fed the two sample rates and the matching media format, each with its own
        /// direction's module list. A failed or null topology returns early with the lookup status,
        /// which is true when only the definition was null.
        /// </summary>
        private bool InitializeVoiceCoppDependentIndices(
            UInt32 tableID,
            List<CalDataTable> allTableListData,
            List<SecondaryIndices> secondaryIndicesList,
            ref IndicesPanelViewModel indicesPanelViewModel,
            ref IndicesPanelViewModel txIndicesPanelViewModel,
            ref IndicesPanelViewModel rxIndicesPanelViewModel)
        {
            CalDataTable tableData = allTableListData.Find(x => x.TableDefinition.TableID == tableID);
            
            UInt32 txDevId = m_primaryIndices.IdxValueList[0];
            UInt32 rxDevId = m_primaryIndices.IdxValueList[1];

            ITopologyDefinition txTopologyDefinition = null;
            ITopologyDefinition rxTopologyDefinition = null;
            bool status = GetTopologyDefinition(txDevId, AREA.VOICE_COPP_TX, out txTopologyDefinition);
            if (!status || txTopologyDefinition == null)
            {
                return status;
            }
            status = GetTopologyDefinition(rxDevId, AREA.VOICE_COPP_RX, out rxTopologyDefinition);

            if (!status || rxTopologyDefinition == null)
            {
                return status;
            }
            List<UInt32> txtopologyModuleId =  new List<UInt32>();;
            List<UInt32> rxtopologyModuleId = new List<UInt32>();
            foreach (IModuleDescription moduleDesc in txTopologyDefinition.ModuleList)
            {
                txtopologyModuleId.Add(moduleDesc.ModuleId);
            }
            foreach (IModuleDescription moduleDesc in rxTopologyDefinition.ModuleList)
            {
                rxtopologyModuleId.Add(moduleDesc.ModuleId);
            }
            List<TABLE_INDEX> indicesList = new List<TABLE_INDEX>{
                TABLE_INDEX.TI_CKV_INDEX,   
                TABLE_INDEX.TI_COPP_MODE};
            
            indicesPanelViewModel.UpdateDependentIndicesViewModel(tableID, secondaryIndicesList,indicesList, txtopologyModuleId);
            
            List<TABLE_INDEX> indicesList1 = new List<TABLE_INDEX>{
                TABLE_INDEX.SAMPLERATE_RX,
                TABLE_INDEX.SAMPLERATE_TX,
                TABLE_INDEX.TI_COPP_MATCHING_MEDIAFMT_INDEX};

            txIndicesPanelViewModel.UpdateDependentIndicesViewModel(tableID, secondaryIndicesList, indicesList1, txtopologyModuleId);
            rxIndicesPanelViewModel.UpdateDependentIndicesViewModel(tableID, secondaryIndicesList, indicesList1, rxtopologyModuleId);
           

            return true;
        }

        /// <summary>
        /// RTC counterpart of InitializeTopologyDefinitions. COPP graphs come first, then the AFE
        /// and POPP areas are made visible, then the AFE, sidetone and POPP graphs are drawn. Each
        /// step stops the chain on failure. In the helpers below, a step fails only when the tag is
        /// not a VoiceRtcInfo.
        /// </summary>
        private bool RefreshRtcTopologyDefinitions(object rtcTagInfo)
        {
            bool status = this.RefreshVoiceRtcCoppTopologyDefinition(rtcTagInfo);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            this.UpdateVisibilityAfeTopologyDefinition(System.Windows.Visibility.Visible);
            this.UpdateVisibilityVoicePoppTopologyDefinition(System.Windows.Visibility.Visible);

            status = this.RefreshAfeRtcTopologyDefinition(rtcTagInfo);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            status = this.RefreshSidetoneRtcTopologyDefinition(rtcTagInfo);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            status = this.RefreshVoiceRtcPoppTopologyDefinition(rtcTagInfo);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            return status;
        }

        /// <summary>
        /// Draws the COPP graphs for the active device pair. When the pair carries device IDs, the
        /// device-based loader used by Refresh draws them. Otherwise TX_ID and RX_ID go to
        /// GetAdspTopologyGraphDefinition and also serve as the topology ID for node data. The
        /// graphs are then built here with TX flowing left to right and RX right to left, and each
        /// node is filled through the COPP RTC set before the control redraws.
        /// </summary>
        private bool RefreshVoiceRtcCoppTopologyDefinition(object rtcTagInfo)
        {
            bool status = true;

            if (rtcTagInfo is VoiceRtcInfo)
            {
                VoiceRtcInfo rtcInfo = (VoiceRtcInfo)rtcTagInfo;

                if (rtcInfo.ActiveDevPair != null)
                {
                    IGraphInfo txGraphInfo = null;
                    IGraphInfo rxGraphInfo = null;

                    if (rtcInfo.ActiveDevPair.HasDeviceIDs)
                    {
                        this.InitializeVoiceCoppTopologyDefinition(rtcInfo.ActiveDevPair.TX_ID, rtcInfo.ActiveDevPair.RX_ID);
                    }
                    else
                    {
                        this.GetAdspTopologyGraphDefinition(AREA.VOICE_COPP_TX, rtcInfo.ActiveDevPair.TX_ID, out txGraphInfo);
                        this.GetAdspTopologyGraphDefinition(AREA.VOICE_COPP_RX, rtcInfo.ActiveDevPair.RX_ID, out rxGraphInfo);

                        txGraphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
                        rxGraphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
 
                        GraphControl txGraphControl = new GraphControl();
                        txGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

                        txGraphControl.SetGraphData(txGraphInfo);
                        m_voiceCoppTxGraphControl.Content = txGraphControl;

                        m_voiceCoppTxTextBlock.Text = txGraphInfo.DisplayText;

                        this.RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AV, rtcInfo.ActiveDevPair.TX_ID, m_selectedCoppRtcIndices);
                        
                        txGraphControl.Refresh();

                        GraphControl rxGraphControl = new GraphControl();
                        rxGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

                        rxGraphControl.SetGraphData(rxGraphInfo);
                        m_voiceCoppRxGraphControl.Content = rxGraphControl;

                        m_voiceCoppRxTextBlock.Text = rxGraphInfo.DisplayText;

                        this.RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AV, rtcInfo.ActiveDevPair.RX_ID, m_selectedCoppRtcIndices);
                        
                        rxGraphControl.Refresh();
                    }
                }
            }
            else
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// AFE graphs are drawn only when the active pair has device IDs. Otherwise the AFE area
        /// keeps whatever graph it already showed.
        /// </summary>
        private bool RefreshAfeRtcTopologyDefinition(object rtcTagInfo)
        {
            bool status = true;

            if (rtcTagInfo is VoiceRtcInfo)
            {
                VoiceRtcInfo rtcInfo = (VoiceRtcInfo)rtcTagInfo;

                if (rtcInfo.ActiveDevPair != null && rtcInfo.ActiveDevPair.HasDeviceIDs)
                {
                    this.InitializeAfeTopologyDefinition(rtcInfo.ActiveDevPair.TX_ID, rtcInfo.ActiveDevPair.RX_ID);
                }
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// The ADIE sidetone graph needs codec handle info and the AFE sidetone graph needs AFE
        /// port info on the COPP handle. Without a COPP handle, neither is drawn and the method
        /// still returns true.
        /// </summary>
        private bool RefreshSidetoneRtcTopologyDefinition(object rtcTagInfo)
        {
            bool status = true;

            if (rtcTagInfo is VoiceRtcInfo)
            {
                VoiceRtcInfo rtcInfo = (VoiceRtcInfo)rtcTagInfo;

                if (rtcInfo.COPPHandle != null)
                {
                    if (rtcInfo.COPPHandle.CodecHanldeInfo != null)
                    {
                        this.InitializeAdieSidetoneTopologyDefinition(rtcInfo.ActiveDevPair.TX_ID, rtcInfo.ActiveDevPair.RX_ID);
                    }

                    if (rtcInfo.COPPHandle.AFEPortInfo != null)
                    {
                        this.InitializeAfeSidetoneTopologyDefinition(rtcInfo.ActiveDevPair.TX_ID, rtcInfo.ActiveDevPair.RX_ID);
                    }
                }
            }
            else
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// POPP graphs are drawn only when a POPP handle exists. The graph itself does not depend
        /// on the device pair.
        /// </summary>
        private bool RefreshVoiceRtcPoppTopologyDefinition(object rtcTagInfo)
        {
            bool status = true;

            if (rtcTagInfo is VoiceRtcInfo)
            {
                VoiceRtcInfo rtcInfo = (VoiceRtcInfo)rtcTagInfo;

                if (rtcInfo.POPPHandle != null)
                {
                    this.InitializeVoicePoppTopologyDefinition();
                }
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Fills the nodes of a graph with RTC data; with a datacontext, only the node whose module
        /// matches its MODULE index is filled. The parameter IDs come from the module definition,
        /// keeping only parameters with one of four tool policies. Without a definition they come
        /// from the online controller's RTC block for the module. The index set then points at the
        /// node's module and instance, the data is read, and both go to SetModuleTopologyBlock. The
        /// set is changed in place and ends pointing at the last node handled.
        /// </summary>
        private void RefreshVoiceRtcViewFromFeaturePlugins(GraphControl graphControl, RTC_MODULE_TYPE moduleType, UInt32 topologyId, Dictionary<TABLE_INDEX, UInt32> selectedIndices, CalViewDataContext datacontext = null)
        {
            foreach (INode node in graphControl.Nodes)
            {
                IModuleDescription moduleDesc = (IModuleDescription)node.Tag;
                if (datacontext != null && datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] != moduleDesc.ModuleId)
                {
                    continue;
                }

                List<UInt32> moduleParams = new List<UInt32>();

                IModuleDefinition moduleDefinition = null;
                // A module without a processor ID is looked up as an ADSP module; otherwise its
                // ProcId value is cast to DSP_TYPE.
                if (moduleDesc.ProcId == null)
                {
                   m_controller.GetModuleDefinition(DSP_TYPE.ADSP, moduleDesc.ModuleId, out moduleDefinition);
                }
                else
                {
                    m_controller.GetModuleDefinition((DSP_TYPE)moduleDesc.ProcId.Value, moduleDesc.ModuleId, out moduleDefinition);
                }

                if (moduleDefinition != null)
                {
                    foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
                    {
                        if (paramDefinition.ToolPolicy == TOOL_POLICY.NOT_PROTECTED_VALIDATION_NONE || paramDefinition.ToolPolicy == TOOL_POLICY.PROTECTED_QDART ||
                            paramDefinition.ToolPolicy == TOOL_POLICY.READ_ONLY || paramDefinition.ToolPolicy == TOOL_POLICY.PROTECTED_ANC)
                        {
                            moduleParams.Add(paramDefinition.ParamId);
                        }
                    }
                }
                else
                {
                    DIRECTION direction;
                    IList<UInt32> idList;

                    // The direction returned by this lookup is not used. A null ID list leaves
                    // moduleParams empty.
                    m_controller.OnlineControllerHandle.GetAlgorithmBlockDefinitionRTC(moduleDesc.ModuleId, out direction, out idList);
                    if (idList != null)
                    {
                        moduleParams.AddRange(idList);
                    }
                }
                selectedIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                // INSTANCE is overwritten only when the module has one. Otherwise the set keeps
                // its earlier value: 0 from RefreshRtcTopologyData, or the instance of the
                // previous node.
                if (moduleDesc.InstanceId != null)
                {
                    selectedIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }

                Dictionary<UInt32, Byte[]> data = null;

                this.GetDataRtcForSelectedModule(moduleType, selectedIndices, moduleParams, out data);

                this.SetModuleTopologyBlock(moduleType, topologyId, selectedIndices, moduleParams, moduleDesc, data, node);
            }
        }

        /// <summary>
        /// Draws the topology graphs for the device pair in a fixed order: COPP, ADIE sidetone, AFE
        /// sidetone, AFE, then POPP. The AFE and POPP areas are made visible right after COPP. The
        /// first failing step is logged and its status returned, and later areas keep the graphs
        /// from the previous refresh.
        /// </summary>
        private bool InitializeTopologyDefinitions()
        {
            UInt32 txDevId = m_primaryIndices.IdxValueList[0];
            UInt32 rxDevId = m_primaryIndices.IdxValueList[1];

            bool status = InitializeVoiceCoppTopologyDefinition(txDevId, rxDevId);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }
            UpdateVisibilityAfeTopologyDefinition(System.Windows.Visibility.Visible);
            UpdateVisibilityVoicePoppTopologyDefinition(System.Windows.Visibility.Visible);

            status = InitializeAdieSidetoneTopologyDefinition(txDevId, rxDevId);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Adie Sidetone Topology info!");
                return status;
            }

            status = InitializeAfeSidetoneTopologyDefinition(txDevId, rxDevId);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Afe Sidetone Topology info!");
                return status;
            }

            status = InitializeAfeTopologyDefinition(txDevId, rxDevId);
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            status = InitializeVoicePoppTopologyDefinition();
            if (!status)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return status;
            }

            return status;
        }

        /// <summary>
        /// Shows or hides the AFE grid and its TX and RX labels together, so they cannot get out of
        /// step.
        /// </summary>
        private void UpdateVisibilityAfeTopologyDefinition(System.Windows.Visibility visibility)
        {
            m_afeGrid.Visibility = visibility;
            m_afeTxTextBlock.Visibility = visibility;
            m_afeRxTextBlock.Visibility = visibility;
        }

        /// <summary>
        /// Shows or hides the POPP border and its TX and RX labels together.
        /// </summary>
        private void UpdateVisibilityVoicePoppTopologyDefinition(System.Windows.Visibility visibility)
        {
            m_poppBorder.Visibility = visibility;
            m_poppTxTextBlock.Visibility = visibility;
            m_poppRxTextBlock.Visibility = visibility;
        }

        private void ClearVoicePoppTopologyDefinition()
        {
            m_voicePoppTxGraphControl.Content = null;
            m_voicePoppRxGraphControl.Content = null;

            if (m_poppIndicesPanelViewModel != null)
            {
                m_poppIndicesPanelViewModel.ClearIndices();
            }
        }

        private void ClearAfeTopologyDefinition()
        {
            m_afeTxGraphControl.Content = null;
            m_afeRxGraphControl.Content = null;

            m_afeCmnTxTextBlock.Text = "";
            m_afeCmnTxTextBlock.Tag = null;
            m_afeCmnRxTextBlock.Text = "";
            m_afeCmnRxTextBlock.Tag = null;
        }
        private void ClearAfeSidetoneTopologyDefinition()
        {
            m_afeSidetoneGraphControl.Content = null;
        }
        private void ClearAdieSidetoneTopologyDefinition()
        {
            m_adieSidetoneGraphControl.Content = null;
        }

        /// <summary>
        /// Redraws the device icons, then the COPP TX graph, then the COPP RX graph. For each
        /// direction it resolves the topology ID and graph for the device, sets the edit button
        /// from IsCustomTopology in offline mode, and installs a new graph control. It then stores
        /// the topology ID in the label's Tag and fills the nodes with RTC or table data according
        /// to the calibration mode. A TX failure returns before RX is touched.
        /// </summary>
        private bool InitializeVoiceCoppTopologyDefinition(UInt32 txDevId, UInt32 rxDevId)
        {
            bool status = true;

            InitializeIcons(txDevId, DIRECTION.TX);
            InitializeIcons(rxDevId, DIRECTION.RX);

            IGraphInfo txGraphInfo = null;
            IGraphInfo rxGraphInfo = null;

            UInt32 topIdTx = 0;
            status = GetGraphDefinition(txDevId, AREA.VOICE_COPP_TX, out topIdTx,  out txGraphInfo);

            //Disabled the button if the topology is not custom:
            ITopologyDefinition topologyDefinitionTx;
            // The button visibility is set before the graph result is checked, from whatever
            // topology ID the lookup produced. It is changed only when a definition exists and the
            // mode is offline.
            m_controller.GetTopologyDefinition(AREA.VOICE_COPP_TX, topIdTx, out topologyDefinitionTx);
            if (topologyDefinitionTx != null && m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                if (topologyDefinitionTx.IsCustomTopology == false)
                {
                    m_voiceCoppTxEditTopBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_voiceCoppTxEditTopBtn.Visibility = Visibility.Visible;
                }
            }

            if (!status || txGraphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get topology definition for deviceID: " + txDevId);
                return status;
            }

            GraphControl txGraphControl = new GraphControl();
            txGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            txGraphControl.SetGraphData(txGraphInfo);
            m_voiceCoppTxGraphControl.Content = txGraphControl;

            m_voiceCoppTxTextBlock.Text = txGraphInfo.DisplayText;
            // EditTopology reads this Tag back as the UInt32 topology ID. A label whose Tag is
            // still null makes it show an error instead.
            m_voiceCoppTxTextBlock.Tag = topIdTx;

            // In RTC mode the nodes are filled through the COPP RTC set with this topology ID.
            // Otherwise they are filled from the VOCPROC tables through the current panel choices.
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AV, topIdTx, m_selectedCoppRtcIndices);
            }
            else
            {
                RefreshVoiceCoppViewFromFeaturePlugins(txGraphControl, DIRECTION.TX);
            }
            
            txGraphControl.Refresh();

            UInt32 topIdRx = 0;
            status = GetGraphDefinition(rxDevId, AREA.VOICE_COPP_RX, out topIdRx, out rxGraphInfo);

            //Disabled the button if the topology is not Custom:
            ITopologyDefinition topologyDefinitionRx;
            m_controller.GetTopologyDefinition(AREA.VOICE_COPP_RX, topIdRx, out topologyDefinitionRx);
            if (topologyDefinitionRx != null && m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                if (topologyDefinitionRx.IsCustomTopology == false)
                {
                    m_voiceCoppRxEditTopBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_voiceCoppRxEditTopBtn.Visibility = Visibility.Visible;
                }
            }
           
            if (!status || rxGraphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get topology definition for deviceID: " + rxDevId);
                return status;
            }

            GraphControl rxGraphControl = new GraphControl();
            rxGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            rxGraphControl.SetGraphData(rxGraphInfo);
            m_voiceCoppRxGraphControl.Content = rxGraphControl;
          
         
            m_voiceCoppRxTextBlock.Text = rxGraphInfo.DisplayText;
            m_voiceCoppRxTextBlock.Tag = topIdRx;

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AV, topIdRx, m_selectedCoppRtcIndices);
            }
            else
            {
                RefreshVoiceCoppViewFromFeaturePlugins(rxGraphControl, DIRECTION.RX);
            }

            rxGraphControl.Refresh();


            return true;
        }

        /// <summary>
        /// Builds both sidetone graph definitions but keeps only the ADIE one. RTC mode fills its
        /// nodes with topology ID 0 and the ADIE RTC set. The table path passes null for the AFE
        /// graph, so only this graph is filled. GetSidetoneGraphDefinition returns true in every
        /// case, so a missing ADIE graph also ends this method with true.
        /// </summary>
        private bool InitializeAdieSidetoneTopologyDefinition(UInt32 txDevId, UInt32 rxDevId)
        {
            bool status = false;

            IGraphInfo adieSidetoneGraphInfo = null;
            IGraphInfo afeSidetoneGraphInfo = null;

             status = GetSidetoneGraphDefinition(txDevId, rxDevId, out adieSidetoneGraphInfo, out afeSidetoneGraphInfo);
             if (!status || adieSidetoneGraphInfo == null)
             {
                 Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get sidetone topology definition!");
                 return status;
             }

             GraphControl adieSidetoneGraphControl = new GraphControl();
             adieSidetoneGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

             adieSidetoneGraphControl.SetGraphData(adieSidetoneGraphInfo);
             m_adieSidetoneGraphControl.Content = adieSidetoneGraphControl;

             if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
             {
                 RefreshVoiceRtcViewFromFeaturePlugins(adieSidetoneGraphControl, RTC_MODULE_TYPE.ADIESIDETONE, 0, m_selectedAdieSidetoneRtcIndices);
             }
             else
             {
                 RefreshSidetoneViewFromFeaturePlugins(adieSidetoneGraphControl, null);
             }
             
             adieSidetoneGraphControl.Refresh();

            return status;
        }

        /// <summary>
        /// Counterpart of the ADIE method for the AFE sidetone graph. Both sidetone tables are
        /// queried again here. The RTC path reads through the TX AFE set with topology ID 0, and
        /// the table path passes null for the ADIE graph.
        /// </summary>
        private bool InitializeAfeSidetoneTopologyDefinition(UInt32 txDevId, UInt32 rxDevId)
        {
            bool status = false;

            IGraphInfo adieSidetoneGraphInfo = null;
            IGraphInfo afeSidetoneGraphInfo = null;

            status = GetSidetoneGraphDefinition(txDevId, rxDevId, out adieSidetoneGraphInfo, out afeSidetoneGraphInfo);
            if (!status || afeSidetoneGraphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get sidetone topology definition!");
                return status;
            }


            GraphControl afeSidetonGraphControl = new GraphControl();
            afeSidetonGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            afeSidetonGraphControl.SetGraphData(afeSidetoneGraphInfo);
            m_afeSidetoneGraphControl.Content = afeSidetonGraphControl;

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(afeSidetonGraphControl, RTC_MODULE_TYPE.AFE, 0, m_selectedTxAfeRtcIndices);
            }
            else
            {
                RefreshSidetoneViewFromFeaturePlugins(null, afeSidetonGraphControl);
            }

            afeSidetonGraphControl.Refresh();
            return status;
        }

        /// <summary>
        /// Follows the COPP loader's pattern for the AFE TX and RX areas, storing the topology IDs
        /// in the AFE common labels for the edit buttons. The area is made visible before any
        /// lookup, so it shows even when a lookup fails. A TX failure returns before RX is drawn.
        /// </summary>
        private bool InitializeAfeTopologyDefinition(UInt32 txDevId, UInt32 rxDevId)
        {
            UpdateVisibilityAfeTopologyDefinition(System.Windows.Visibility.Visible);

            bool status = true;

            IGraphInfo afeTxGraphInfo = null;
            IGraphInfo afeRxGraphInfo = null;

            UInt32 topIdTx = 0;
            status = GetGraphDefinition(txDevId, AREA.AFE_TX, out topIdTx, out afeTxGraphInfo);

            //Disabled the button if the topology is not custom:
            ITopologyDefinition topologyDefinitionTx;
            m_controller.GetTopologyDefinition(AREA.AFE_TX, topIdTx, out topologyDefinitionTx);
            if (topologyDefinitionTx != null && m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                if (topologyDefinitionTx.IsCustomTopology == false)
                {
                    m_afeTxEditTopBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_afeTxEditTopBtn.Visibility = Visibility.Visible;
                }
            }
            
            if (!status || afeTxGraphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get AFE topology definition for deviceID: " + txDevId);
                return status;
            }

            GraphControl txGraphControl = new GraphControl();
            txGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            txGraphControl.SetGraphData(afeTxGraphInfo);
            m_afeTxGraphControl.Content = txGraphControl;

            m_afeCmnTxTextBlock.Text = afeTxGraphInfo.DisplayText;
            m_afeCmnTxTextBlock.Tag = topIdTx;
            
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AFE, topIdTx, m_selectedTxAfeRtcIndices);
            }
            else
            {
                RefreshAfeViewFromFeaturePlugins(txGraphControl, DIRECTION.TX);
            }
            
            txGraphControl.Refresh();

            UInt32 topIdRx = 0;
            status = GetGraphDefinition(rxDevId, AREA.AFE_RX, out topIdRx, out afeRxGraphInfo);

            //Disabled the button if the topology is not custom:
            ITopologyDefinition topologyDefinitionRx;
            m_controller.GetTopologyDefinition(AREA.AFE_RX, topIdRx, out topologyDefinitionRx);
            if (topologyDefinitionRx != null && m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                if (topologyDefinitionRx.IsCustomTopology == false) 
                {
                    m_afeRxEditTopBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_afeRxEditTopBtn.Visibility = Visibility.Visible;
                }
            }
            
            if (!status || afeRxGraphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get AFE topology definition for deviceID: " + rxDevId);
                return status;
            }

            GraphControl rxGraphControl = new GraphControl();
            rxGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            rxGraphControl.SetGraphData(afeRxGraphInfo);
            m_afeRxGraphControl.Content = rxGraphControl;

            m_afeCmnRxTextBlock.Text = afeRxGraphInfo.DisplayText;
            m_afeCmnRxTextBlock.Tag = topIdRx;
            
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AFE, topIdRx, m_selectedRxAfeRtcIndices);
            }
            else
            {
                RefreshAfeViewFromFeaturePlugins(rxGraphControl, DIRECTION.RX);
            }
            
            rxGraphControl.Refresh();


            return status;
        }

        /// <summary>
        /// Builds the POPP TX and RX graphs from the fixed module lists in
        /// GetVoicePoppGraphDefinition; they do not depend on the device pair. RTC mode fills both
        /// through the POPP RTC set with topology ID 0. A failed TX lookup returns before RX is
        /// drawn.
        /// </summary>
        private bool InitializeVoicePoppTopologyDefinition()
        {
            bool status = false;

            IGraphInfo graphInfo = null;

            status = GetVoicePoppGraphDefinition(DIRECTION.TX, out graphInfo);
            if (!status || graphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get voice popp topology definition for Tx");
                return status;
            }

            GraphControl txPoppGraphControl = new GraphControl();
            txPoppGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            txPoppGraphControl.SetGraphData(graphInfo);
            m_voicePoppTxGraphControl.Content = txPoppGraphControl;

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(txPoppGraphControl, RTC_MODULE_TYPE.AV, 0, m_selectedPoppRtcIndices);
            }
            else
            {
                RefreshVoicePoppViewFromFeaturePlugins(txPoppGraphControl);
            }

            txPoppGraphControl.Refresh();

            status = GetVoicePoppGraphDefinition(DIRECTION.RX, out graphInfo);
            if (!status || graphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get voice popp topology definition for Rx");
                return status;
            }

            GraphControl rxPoppGraphControl = new GraphControl();
            rxPoppGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);

            rxPoppGraphControl.SetGraphData(graphInfo);
            m_voicePoppRxGraphControl.Content = rxPoppGraphControl;

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshVoiceRtcViewFromFeaturePlugins(rxPoppGraphControl, RTC_MODULE_TYPE.AV, 0, m_selectedPoppRtcIndices);
            }
            else
            {
                RefreshVoicePoppViewFromFeaturePlugins(rxPoppGraphControl);
            } 
            rxPoppGraphControl.Refresh();

            return status;
        }

        /// <summary>
        /// These refresh helpers work on graphs already installed by the initialise methods. The
        /// explicit cast expects the host content to be a GraphControl or null, and null content
        /// skips the update.
        /// </summary>
        private void RefreshVoiceRtcCoppTxView(CalViewDataContext datacontext)
        {
            GraphControl txGraphControl = (GraphControl)m_voiceCoppTxGraphControl.Content;
            if (txGraphControl != null)
            {                
                // Here the topology ID comes from the datacontext, not from the label Tag set at
                // load time.
                this.RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AV, datacontext.TopologyId, m_selectedCoppRtcIndices, datacontext);
            }
        }

        private void RefreshVoiceRtcCoppRxView(CalViewDataContext datacontext)
        {
            GraphControl rxGraphControl = (GraphControl)m_voiceCoppRxGraphControl.Content;
            if (rxGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AV, datacontext.TopologyId, m_selectedCoppRtcIndices, datacontext);
            }
        }

        private void RefreshVoiceRtcSidetoneView(CalViewDataContext datacontext)
        {
            GraphControl adieSidetoneGraphControl = (GraphControl)m_adieSidetoneGraphControl.Content;
            if (adieSidetoneGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(adieSidetoneGraphControl, RTC_MODULE_TYPE.ADIESIDETONE, 0, m_selectedAdieSidetoneRtcIndices, datacontext);
            }

            GraphControl afeSidetoneGraphControl = (GraphControl)m_afeSidetoneGraphControl.Content;
            if (afeSidetoneGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(afeSidetoneGraphControl, RTC_MODULE_TYPE.AFE, 0, m_selectedTxAfeRtcIndices, datacontext);
            }
        }

        private void RefreshVoiceRtcAfeTxView(CalViewDataContext datacontext)
        {
            GraphControl txGraphControl = (GraphControl)m_afeTxGraphControl.Content;
            if (txGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AFE, datacontext.TopologyId, m_selectedTxAfeRtcIndices, datacontext);
            }
        }

        private void RefreshVoiceRtcAfeRxView(CalViewDataContext datacontext)
        {
            GraphControl rxGraphControl = (GraphControl)m_afeRxGraphControl.Content;
            if (rxGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AFE, datacontext.TopologyId, m_selectedRxAfeRtcIndices, datacontext);
            }
        }

        /// <summary>
        /// The POPP helpers use 'as', so host content of another type is skipped instead of
        /// throwing.
        /// </summary>
        private void RefreshVoiceRtcPoppView(CalViewDataContext datacontext)
        {
            GraphControl txGraphControl = m_voicePoppTxGraphControl.Content as GraphControl;
            if (txGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(txGraphControl, RTC_MODULE_TYPE.AV, 0, m_selectedPoppRtcIndices, datacontext);
            }

            GraphControl rxGraphControl = m_voicePoppRxGraphControl.Content as GraphControl;
            if (rxGraphControl != null)
            {
                this.RefreshVoiceRtcViewFromFeaturePlugins(rxGraphControl, RTC_MODULE_TYPE.AV, 0, m_selectedPoppRtcIndices, datacontext);
            }
        }

        private void RefreshVoiceCoppTxView(CalViewDataContext datacontext = null)
        {
            GraphControl txGraphControl = (GraphControl)m_voiceCoppTxGraphControl.Content;
            if (txGraphControl != null)
            {                
                this.RefreshVoiceCoppViewFromFeaturePlugins(txGraphControl, DIRECTION.TX, datacontext);
            }
        }

        private void RefreshVoiceCoppRxView(CalViewDataContext datacontext = null)
        {
            GraphControl rxGraphControl = (GraphControl)m_voiceCoppRxGraphControl.Content;
            if (rxGraphControl != null)
            {
                this.RefreshVoiceCoppViewFromFeaturePlugins(rxGraphControl, DIRECTION.RX, datacontext);
            }
        }

        /// <summary>
        /// Both sidetone graphs must be installed; if either is missing, neither is refreshed.
        /// </summary>
        private void RefreshVoiceSidetoneView(CalViewDataContext datacontext)
        {
            GraphControl adieSidetoneGraphControl = (GraphControl)m_adieSidetoneGraphControl.Content;
            GraphControl afeSidetoneGraphControl = (GraphControl)m_afeSidetoneGraphControl.Content;
            if (adieSidetoneGraphControl != null && afeSidetoneGraphControl != null)
            {
                this.RefreshSidetoneViewFromFeaturePlugins(adieSidetoneGraphControl, afeSidetoneGraphControl, datacontext);
            }
        }

        private void RefreshVoiceAfeTxView(CalViewDataContext datacontext)
        {
            GraphControl txGraphControl = (GraphControl)m_afeTxGraphControl.Content;
            if (txGraphControl != null)
            {                
                this.RefreshAfeViewFromFeaturePlugins(txGraphControl, DIRECTION.TX, datacontext);
            }
        }

        private void RefreshVoiceAfeRxView(CalViewDataContext datacontext)
        {
            GraphControl rxGraphControl = (GraphControl)m_afeRxGraphControl.Content;
            if (rxGraphControl != null)
            {
                this.RefreshAfeViewFromFeaturePlugins(rxGraphControl, DIRECTION.RX, datacontext);
            }
        }

        private void RefreshVoicePoppView(CalViewDataContext datacontext = null)
        {           
            GraphControl txGraphControl = (GraphControl)m_voicePoppTxGraphControl.Content;
            if (txGraphControl != null)
            {
                RefreshVoicePoppViewFromFeaturePlugins(txGraphControl, datacontext);
            }

            GraphControl rxGraphControl = (GraphControl)m_voicePoppRxGraphControl.Content;
            if (rxGraphControl != null)
            {
                RefreshVoicePoppViewFromFeaturePlugins(rxGraphControl, datacontext);
            }
        }

        /// <summary>
        /// Fills COPP nodes with table data. It first collects the current panel choices for the
        /// direction. For each node, or only the datacontext's module, MODULE and INSTANCE go into
        /// both VOCPROC caches, and the table follows the vocoder module type: VENC reads the
        /// static table, VDEC the dynamic one. Any other module tries the dynamic table and falls
        /// back to static when no data came back. A module missing from m_midPidMap gets null data
        /// and null parameter IDs.
        /// </summary>
        private void RefreshVoiceCoppViewFromFeaturePlugins(GraphControl graphInfo, DIRECTION dir, CalViewDataContext datacontext = null)
        {
            if (graphInfo == null)
            {
                return;
            }

            CollectSelectedIndices(dir);

            UInt32 staticTblId, dynamicTblId, afeTblId, vocStrmTblId, currentTblId = 0;

            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleDesc = (IModuleDescription)node.Tag;
                if (datacontext != null && datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] != moduleDesc.ModuleId)
                {
                    continue;
                }
                
                // Both caches are written in place, so after the loop they point at the last node
                // handled.
                m_selectedVocProcStaticIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                if (moduleDesc.InstanceId != null)
                {
                    m_selectedVocProcStaticIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }
                
                m_selectedVocProcDynamicIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                if (moduleDesc.InstanceId != null)
                {
                    m_selectedVocProcDynamicIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }
                
                GetTablesToQuery(out staticTblId, out dynamicTblId, out afeTblId, out vocStrmTblId);
                

                if (moduleDesc != null)
                {
                        
                    Dictionary<UInt32, Byte[]> data = null;
                    Dictionary<TABLE_INDEX, UInt32> refinedindices = null;
                    List<UInt32> pids = null;
                    
                    if (moduleDesc.VocoderModuleType == VOCODER_MODULE_TYPE.VENC)
                    {
                        currentTblId = staticTblId;
                        refinedindices = m_selectedVocProcStaticIndices;

                        // The map key includes INSTANCE only when the dictionary holds it.
                        // Example: module 7 with INSTANCE 1 looks up (7, 1), while a dictionary
                        // without INSTANCE looks up (7, null).
                        UInt32? instanceId = null;
                        if (refinedindices.ContainsKey(TABLE_INDEX.INSTANCE))
                        {
                            instanceId = refinedindices[TABLE_INDEX.INSTANCE];
                        }

                        var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, instanceId);
                        if (m_midPidMap.ContainsKey(midPid))
                        {
                            GetDataForSelectedModule(currentTblId, refinedindices, m_midPidMap[midPid], out data);
                            pids = m_midPidMap[midPid];
                        }
                    }
                    else if (moduleDesc.VocoderModuleType == VOCODER_MODULE_TYPE.VDEC)
                    {
                        currentTblId = dynamicTblId;
                        refinedindices = m_selectedVocProcDynamicIndices;

                        UInt32? instanceId = null;
                        if (refinedindices.ContainsKey(TABLE_INDEX.INSTANCE))
                        {
                            instanceId = refinedindices[TABLE_INDEX.INSTANCE];
                        }

                        var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, instanceId);
                        if (m_midPidMap.ContainsKey(midPid))
                        {
                            GetDataForSelectedModule(currentTblId, refinedindices, m_midPidMap[midPid], out data);
                            pids = m_midPidMap[midPid];
                        }
                    }
                    else
                    {
                        currentTblId = dynamicTblId;
                        refinedindices = m_selectedVocProcDynamicIndices;

                        UInt32? instanceId = null;
                        if (refinedindices.ContainsKey(TABLE_INDEX.INSTANCE))
                        {
                            instanceId = refinedindices[TABLE_INDEX.INSTANCE];
                        }

                        var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, instanceId);
                        if (m_midPidMap.ContainsKey(midPid))
                        {
                            GetDataForSelectedModule(currentTblId, refinedindices, m_midPidMap[midPid], out data);
                            pids = m_midPidMap[midPid];
                        }

                        // Example: a module with no data in the dynamic table under the current
                        // indices has data == null here. It is retried against the static table
                        // with the same parameter IDs, and SetModuleTopologyBlock then receives
                        // the static table ID and static indices.
                        if (data == null)
                        {
                            currentTblId = staticTblId;
                            refinedindices = m_selectedVocProcStaticIndices;
                            if (m_midPidMap.ContainsKey(midPid))
                            {
                                GetDataForSelectedModule(currentTblId, m_selectedVocProcStaticIndices, m_midPidMap[midPid], out data);
                                pids = m_midPidMap[midPid];
                            }    
                        }
                    }

                    SetModuleTopologyBlock(currentTblId, refinedindices, pids, moduleDesc, data, node);
                }
            }
        }

        /// <summary>
        /// AFE version of the node refresh. MODULE and INSTANCE are written into both the TX and
        /// the RX AFE caches for every node. Only the cache for the given direction is used for the
        /// read, and the table is the AFE table from GetTablesToQuery.
        /// </summary>
        private void RefreshAfeViewFromFeaturePlugins(GraphControl graphInfo, DIRECTION dir, CalViewDataContext datacontext = null)
        {
            if (graphInfo == null)
            {
                return;
            }

            CollectSelectedIndices(dir);

            UInt32 staticTblId, dynamicTblId, afeTblId, vocStrmTblId, currentTblId = 0;

            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleDesc = (IModuleDescription)node.Tag;
                if (datacontext != null && datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] != moduleDesc.ModuleId)
                {
                    continue;
                }

                
                m_selectedafeCmnTxIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                if (moduleDesc.InstanceId != null)
                {
                    m_selectedafeCmnTxIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }

                m_selectedafeCmnRxIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                if (moduleDesc.InstanceId != null)
                {
                    m_selectedafeCmnRxIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }

                GetTablesToQuery(out staticTblId, out dynamicTblId, out afeTblId, out vocStrmTblId);

                if (moduleDesc != null)
                {
                    Dictionary<UInt32, Byte[]> data = null;
                    List<UInt32> pids = null;
                    Dictionary<TABLE_INDEX, UInt32> refinedindices = null;

                    currentTblId = afeTblId;
                    if(dir == DIRECTION.TX)
                    {
                        refinedindices  = m_selectedafeCmnTxIndices;
                    }
                    else
                    {
                        refinedindices = m_selectedafeCmnRxIndices;
                    }

                    UInt32? instanceId = null;
                    if (refinedindices.ContainsKey(TABLE_INDEX.INSTANCE))
                    {
                        instanceId = refinedindices[TABLE_INDEX.INSTANCE];
                    }

                    var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, instanceId);
                    if (m_midPidMap.ContainsKey(midPid))
                    {
                        GetDataForSelectedModule(currentTblId, refinedindices, m_midPidMap[midPid], out data);
                        pids = m_midPidMap[midPid];
                    }

                    SetModuleTopologyBlock(currentTblId, refinedindices, pids, moduleDesc, data, node);
                }
            }
        }

        /// <summary>
        /// Stream-table version of the node refresh. It takes a copy of m_selectedVocStrmIndices
        /// per node, so the dictionary passed to SetModuleTopologyBlock for one node is not changed
        /// when later nodes update the cache.
        /// </summary>
        private void RefreshVoicePoppViewFromFeaturePlugins(GraphControl graphInfo, CalViewDataContext datacontext = null)
        {   
            if (graphInfo == null)
            {
                return;
            }

            // CKV and the POPP panel choices are collected for any direction, so UNKNOWN is enough
            // here.
            CollectSelectedIndices(DIRECTION.UNKNOWN);

            UInt32 staticTblId, dynamicTblId, afeTblId, vocStrmTblId, currentTblId = 0;

            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleDesc = (IModuleDescription)node.Tag;
                if (datacontext != null && datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] != moduleDesc.ModuleId)
                {
                    continue;
                }

                
                m_selectedVocStrmIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;
                if (moduleDesc.InstanceId != null)
                {
                    m_selectedVocStrmIndices[TABLE_INDEX.INSTANCE] = (UInt32)moduleDesc.InstanceId;
                }

                
                GetTablesToQuery(out staticTblId, out dynamicTblId, out afeTblId, out vocStrmTblId);
                
                if (moduleDesc != null)
                {
                    Dictionary<UInt32, Byte[]> data = null;
                    
                    Dictionary<TABLE_INDEX, UInt32> currentIndices = new Dictionary<TABLE_INDEX, UInt32>(m_selectedVocStrmIndices);
                    
                    List<UInt32> pids = null;

                    currentTblId = vocStrmTblId;

                    UInt32? instanceId = null;
                    if (currentIndices.ContainsKey(TABLE_INDEX.INSTANCE))
                    {
                        instanceId = currentIndices[TABLE_INDEX.INSTANCE];
                    }

                    var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, instanceId);
                    if (m_midPidMap.ContainsKey(midPid))
                    {
                        GetDataForSelectedModule(currentTblId, currentIndices, m_midPidMap[midPid], out data);
                        pids = m_midPidMap[midPid];
                    }

                    SetModuleTopologyBlock(currentTblId, currentIndices, pids, moduleDesc, data, node);
                }
            }
        }

        /// <summary>
        /// Walks the ADIE table and then the AFE sidetone table, each with its own graph; a null
        /// graph skips that table. Both tables share the one sidetone cache, so the device pair
        /// from CollectSelectedIndices and the last MODULE written carry across them.
        /// </summary>
        private void RefreshSidetoneViewFromFeaturePlugins(GraphControl adieSidetoneGraphInfo, GraphControl afeSidetoneGraphInfo, CalViewDataContext datacontext = null)
        {
            CollectSelectedIndices(DIRECTION.UNKNOWN);

            List<UInt32> tableList = new List<UInt32> { ADIE_SIDETONE_TABLE, AFE_SIDETONE_TABLE };
            foreach (UInt32 tabId in tableList)
            {
                GraphControl sidetoneGraphInfo;
                if (tabId == ADIE_SIDETONE_TABLE)
                {
                    sidetoneGraphInfo = adieSidetoneGraphInfo;
                }
                else if (tabId == AFE_SIDETONE_TABLE)
                {
                    sidetoneGraphInfo = afeSidetoneGraphInfo;
                }
                else
                {
                    continue;
                }

                if (sidetoneGraphInfo == null)
                {
                    continue;
                }

                foreach (INode node in sidetoneGraphInfo.Nodes)
                {
                    IModuleDescription moduleDesc = (IModuleDescription)node.Tag;
                    if (datacontext != null && datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] != moduleDesc.ModuleId)
                    {
                        continue;
                    }

                    
                    // Only MODULE is written per node here; sidetone nodes do not write INSTANCE.
                    m_selectedSidetoneIndices[TABLE_INDEX.MODULE] = moduleDesc.ModuleId;

                    if (moduleDesc != null)
                    {
                        Dictionary<UInt32, Byte[]> data = null;
                        List<UInt32> pids = null;
                        // The map key always uses a null instance for sidetone modules.
                        var midPid = new KeyValuePair<UInt32, UInt32?>(moduleDesc.ModuleId, null);
                        if (m_midPidMap.ContainsKey(midPid))
                        {
                            GetDataForSelectedModule(tabId, m_selectedSidetoneIndices, m_midPidMap[midPid], out data);
                            pids = m_midPidMap[midPid];
                        }

                        SetModuleTopologyBlock(tabId, m_selectedSidetoneIndices, pids, moduleDesc, data, node);
                    }
                }
            }
        }


        #endregion

        #region Get Graph Defns.

        /// <summary>
        /// Maps instance-ID support to the IDs of the four table kinds. With support: static 47,
        /// dynamic 46, AFE 42, stream 45. Without it: 24, 23, 9 and 25. The controller is asked on
        /// every call.
        /// </summary>
        private void GetTablesToQuery(out UInt32 staticTblId, out UInt32 dynamicTblId, out UInt32 afeTblId, out UInt32 vocStrmTblId)
        {
            bool instanceIdSupported = false;
            m_controller.GetIsInstanceIdsSupported(out instanceIdSupported);

            if (instanceIdSupported)
            {
                staticTblId = 47;
                dynamicTblId = 46;
                afeTblId = 42;
                vocStrmTblId = 45;
            }
            else
            {
                staticTblId = 24;
                dynamicTblId = 23;
                afeTblId = 9;
                vocStrmTblId = 25;
            }
        }

        /// <summary>
        /// Copies the current choices of the indices panels into the caches that the node refresh
        /// methods read. It needs every cache non-null and every panel DataContext bound, which
        /// holds once InitializeTopologyData has completed. The order matters: later copies
        /// overwrite earlier ones under the same key.
        /// </summary>
        private void CollectSelectedIndices(DIRECTION dir)
        {
            m_selectedVocProcStaticIndices[TABLE_INDEX.DEVICE_TX] = m_primaryIndices.IdxValueList[0];
            m_selectedVocProcDynamicIndices[TABLE_INDEX.DEVICE_TX] = m_primaryIndices.IdxValueList[0];
            m_selectedSidetoneIndices[TABLE_INDEX.DEVICE_TX] = m_primaryIndices.IdxValueList[0];
            m_selectedVocProcStaticIndices[TABLE_INDEX.DEVICE_RX] = m_primaryIndices.IdxValueList[1];
            m_selectedVocProcDynamicIndices[TABLE_INDEX.DEVICE_RX] = m_primaryIndices.IdxValueList[1];
            m_selectedSidetoneIndices[TABLE_INDEX.DEVICE_RX] = m_primaryIndices.IdxValueList[1];
               
            // Sample-rate panel values go only into the static set here. The AFE sets receive them
            // further down under a different key.
            IndicesPanelViewModel vm1 = (IndicesPanelViewModel)m_txSampleRateIndicesPanel.DataContext;
            var collectedIndices = vm1.CollectAllSelectedIndices();
            foreach (TABLE_INDEX ti in collectedIndices.Keys)
            {
                m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
            }
            
            IndicesPanelViewModel vm2 = (IndicesPanelViewModel)m_rxSampleRateIndicesPanel.DataContext;
            collectedIndices = vm2.CollectAllSelectedIndices();

            foreach (TABLE_INDEX ti in collectedIndices.Keys)
            {
                m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
            }

            IndicesPanelViewModel vm3 = (IndicesPanelViewModel)m_dependentIndicesPanel.DataContext;

            collectedIndices = vm3.CollectAllSelectedIndices();
            // Only CKV index and COPP mode are taken from the dependent panel, and both VOCPROC
            // sets receive them.
            List<TABLE_INDEX> indicesPanelDependentIndicesPanelList = DEPENDENT_INDICES_PANEL_INDICES;
            foreach (TABLE_INDEX ti in collectedIndices.Keys)
            {
                if (indicesPanelDependentIndicesPanelList.Contains(ti))
                {
                    m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                    m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
                }
            }

            IndicesPanelViewModel vm4 = (IndicesPanelViewModel)m_miscIndicesPanel.DataContext;

            collectedIndices = vm4.CollectAllSelectedIndices();
            indicesPanelDependentIndicesPanelList = MISC_INDICES_PANEL_INDICES;
            foreach (TABLE_INDEX ti in collectedIndices.Keys)
            {
                if (indicesPanelDependentIndicesPanelList.Contains(ti))
                {
                    // TI_VOCPROC_INTERNAL_MODULE_ID goes only into the dynamic set.
                    if (ti == TABLE_INDEX.TI_VOCPROC_INTERNAL_MODULE_ID)
                    {
                        m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                    }
                    else
                    {
                        m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                        m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
                    }
                }
            }

            // TX reads the COPP TX panel. Any other direction, including UNKNOWN, takes the RX
            // branch and also reads the volume-step panel.
            if (dir == DIRECTION.TX)
            {
                IndicesPanelViewModel vm5 = (IndicesPanelViewModel)m_voiceCoppTxIndicesPanel.DataContext;
                collectedIndices = vm5.CollectAllSelectedIndices();
                foreach (TABLE_INDEX ti in collectedIndices.Keys)
                {
                    m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                    m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
                }

                // Assigning the volume step index to 0xFFFFFFFF so that all graph elements conditions are true.
                m_selectedVocProcDynamicIndices[TABLE_INDEX.VOC_VOL_STEP] = uint.MaxValue;

            }
            else
            {
                IndicesPanelViewModel vm5 = (IndicesPanelViewModel)m_voiceCoppRxIndicesPanel.DataContext;
                collectedIndices = vm5.CollectAllSelectedIndices();
                foreach (TABLE_INDEX ti in collectedIndices.Keys)
                {
                    m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                    m_selectedVocProcStaticIndices[ti] = collectedIndices[ti];
                }

                // On this branch the volume-step panel's values go only into the dynamic set,
                // overwriting any value the TX branch left under the same keys.
                IndicesPanelViewModel vm9 = (IndicesPanelViewModel)m_volStepIndicesPanel.DataContext;
                collectedIndices = vm9.CollectAllSelectedIndices();

                foreach (TABLE_INDEX ti in collectedIndices.Keys)
                {
                    m_selectedVocProcDynamicIndices[ti] = collectedIndices[ti];
                }

            }

            // For Multi dep. calculation
            m_selectedafeCmnTxIndices[TABLE_INDEX.DEVICE] = m_primaryIndices.IdxValueList[0];
            m_selectedafeCmnRxIndices[TABLE_INDEX.DEVICE] = m_primaryIndices.IdxValueList[1];

            vm1 = (IndicesPanelViewModel)m_txSampleRateIndicesPanel.DataContext;
            collectedIndices = vm1.CollectAllSelectedIndices();
            // The AFE sample-rate choice is stored as the AFE set's TI_MATCHING_MEDIAFMT_INDEX,
            // matching the dependency registered in InitializeAfeCmnData. Example: a TX
            // sample-rate value of 2 sets m_selectedafeCmnTxIndices[TI_MATCHING_MEDIAFMT_INDEX] =
            // 2.
            if ((collectedIndices.ContainsKey(TABLE_INDEX.AFE_SAMPLERATE_TX)))
            {
                m_selectedafeCmnTxIndices[TABLE_INDEX.TI_MATCHING_MEDIAFMT_INDEX] = collectedIndices[TABLE_INDEX.AFE_SAMPLERATE_TX];
            }
     
            vm2 = (IndicesPanelViewModel)m_rxSampleRateIndicesPanel.DataContext;
            collectedIndices = vm2.CollectAllSelectedIndices();
                
             if ((collectedIndices.ContainsKey(TABLE_INDEX.AFE_SAMPLERATE_RX)))
             {
                m_selectedafeCmnRxIndices[TABLE_INDEX.TI_MATCHING_MEDIAFMT_INDEX] = collectedIndices[TABLE_INDEX.AFE_SAMPLERATE_RX];
             }  

            vm3 = (IndicesPanelViewModel)m_dependentIndicesPanel.DataContext;

            collectedIndices = vm3.CollectAllSelectedIndices();

            // CKV is the only dependent-panel value copied into the stream set.
            if ((collectedIndices.ContainsKey(TABLE_INDEX.TI_CKV_INDEX)))
            {
                m_selectedVocStrmIndices[TABLE_INDEX.TI_CKV_INDEX] = collectedIndices[TABLE_INDEX.TI_CKV_INDEX];
            }

            
            // Poppler
            IndicesPanelViewModel vm6 = (IndicesPanelViewModel)m_voicePoppIndicesPanel.DataContext;

            // The POPP panel values are copied last, so they overwrite the CKV value if that panel
            // also reports TI_CKV_INDEX.
            collectedIndices = vm6.CollectAllSelectedIndices();
            foreach (TABLE_INDEX ti in collectedIndices.Keys)
            {
                m_selectedVocStrmIndices[ti] = collectedIndices[ti];
            }

        }
        
        // Gets the graph definition for voice popp currently
        // only this is supported since the AudioPP graph has the source device coded in
        private bool GetVoicePoppGraphDefinition(DIRECTION dir, out IGraphInfo graphInfo)
        {
            // Builds a chain graph from a fixed module list for the direction. A module becomes a
            // node only if it has an entry in the stream table and its index name contains "TX" or
            // "RX" to match the direction. Each node is a 120×80 rectangle with one input and one
            // output port. Consecutive nodes are connected in list order. Returns false only when
            // the stream table is missing.
            graphInfo = null;

            UInt32 staticTblId, dynamicTblId, afeTblId, vocStrmTblId;
            GetTablesToQuery(out staticTblId, out dynamicTblId, out afeTblId, out vocStrmTblId);

            List<CalDataTable> allTableListData;
            m_controller.GetTableList(out allTableListData);
            CalDataTable vocStrmTable = allTableListData.Find(x => x.TableDefinition.TableID == vocStrmTblId);
            if (vocStrmTable == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get voice popp data!");
                return false;
            }

            List<INode> nodes = new List<INode>();
            List<IConnection> connections = new List<IConnection>();

            List<UInt32> popList;  

            if(dir == DIRECTION.TX)
            {
                // The list order is the chain order: the position of each surviving module decides
                // which nodes it connects to.
                popList = new List<UInt32> { 0x10f15, 0x10f13};
            }
            else
            {
                popList = new List<UInt32> { 0x10ee3, 0x10eec, 0x10f0b };
            }

            foreach (UInt32 mid in popList)
            {
                // The module ID is matched against the first primary index value of each entry. A
                // module without an entry is left out of the graph.
                PrimaryIndices primaryIndicesItem = vocStrmTable.PrimaryIndicesList.Find(x => x.IdxValueList[0] == mid);
                if (primaryIndicesItem == null)
                {
                    continue;
                }
                string moduleName = "";
                m_controller.GetIndexName(TABLE_INDEX.MODULE, mid, out moduleName);

                UInt32[] modArray = new UInt32[1] {mid};
                // The node Guid is the MD5 hash of the module ID's bytes, so the same module ID
                // gives the same Guid on every build.
                Guid nodeGuid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(modArray)));

                INode node = NodesFactory.GetNodeInstance(nodeGuid, Shapes.Rectangle);
                node.AutomationId = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(mid);

                IModuleDefinition moduleDef = null;
                m_controller.GetModuleDefinition(DSP_TYPE.ADSP, mid, out moduleDef);

                // Fall back mechanism
                if (moduleDef == null)
                {
                    IModuleDescription moduleDefinition = null;
                    m_controller.GetModuleDescriptionFromXml(mid, out moduleDefinition);
                    node.Tag = moduleDefinition;
                }
                else
                {
                    node.Tag = moduleDef;
                }

                FrameworkElement nodeControl = node.GetControl();
                nodeControl.Width = 120;
                nodeControl.Height = 80;

                ConnectionPort inputPort = new ConnectionPort();
                ConnectionPort outputPort = new ConnectionPort();

                node.InputPorts.Add(inputPort);
                node.OutputPorts.Add(outputPort);
                string devDir = "";
                if (dir == DIRECTION.TX)
                {
                    devDir = "TX";
                }
                else
                {
                    devDir = "RX";
                }
                // The name test runs after the node is built, so a module whose name lacks the
                // direction text is dropped at this point. The match is case-sensitive.
                if (moduleName.Contains(devDir))
                {
                    nodes.Add(node);
                }
            }
            
            // Example: surviving nodes A, B and C give connections A→B and B→C. A single node
            // gives none, and no nodes give an empty graph that is still reported as success.
            for (int nodeCount = 0; nodeCount < (nodes.Count - 1); nodeCount++)
            {
                INode sourceNode = nodes[nodeCount];
                INode destinationNode = nodes[nodeCount + 1];

                ConnectionListBoxItem connection = 
                    new ConnectionListBoxItem(sourceNode, sourceNode.OutputPorts[0], destinationNode, destinationNode.InputPorts[0]);
                connections.Add(connection);
            }

            graphInfo = new GraphInfo(nodes, connections);
            // Set the direction
            if (dir == DIRECTION.TX)
            {
                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
            }
            else
            {
                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
            }
            return true;
        }

        /// <summary>
        /// Queries both sidetone tables under the device pair and turns each successful result into
        /// a bidirectional graph. A failed or empty query is logged and leaves that output null.
        /// The method returns true in every case, so callers can tell success apart only by the
        /// outputs.
        /// </summary>
        private bool GetSidetoneGraphDefinition(UInt32 txDevId, UInt32 rxDevId, out IGraphInfo adieSidetonGraphInfo, out IGraphInfo afeSidetoneGraphInfo)
        {

            adieSidetonGraphInfo = null;
            afeSidetoneGraphInfo = null;

            PrimaryIndices primaryIndices = new PrimaryIndices(new UInt32[]{txDevId, rxDevId});
            List<SecondaryIndices> secondaryIndicesList = null;

            QACTRESULT result = m_controller.GetSecondaryIndices(ADIE_SIDETONE_TABLE, primaryIndices, ref secondaryIndicesList);
            if (result.Result != RESULT.SUCCESS
                || secondaryIndicesList == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get ADIE Sidetone data!");
            }
            else
            {
                GetGraphDefinitionFromData(ADIE_SIDETONE_TABLE, secondaryIndicesList, out adieSidetonGraphInfo);
            }


            secondaryIndicesList = null;
            result = m_controller.GetSecondaryIndices(AFE_SIDETONE_TABLE, primaryIndices, ref secondaryIndicesList);

            if (result.Result != RESULT.SUCCESS
                || secondaryIndicesList == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get AFE Sidetone data!");
            }
            else
            {
                GetGraphDefinitionFromData(AFE_SIDETONE_TABLE, secondaryIndicesList, out afeSidetoneGraphInfo);
            }

            if (adieSidetonGraphInfo != null) 
            {
                adieSidetonGraphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.Bidirection;
            }

            if (afeSidetoneGraphInfo != null) 
            {
                afeSidetoneGraphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.Bidirection;
            }


            return true;
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Handles a choice in any panel other than the dependent one. It sets the wait cursor,
        /// detaches all handlers so the work below cannot re-enter them, and lets the chosen entry
        /// run its own OnSelectionChanged. It then refreshes the COPP TX, COPP RX and POPP graphs
        /// and reattaches the handlers. The AFE and sidetone graphs are not refreshed here.
        /// </summary>
        private void m_indicesPanel_OnSelectionChanged(ComboBox sender)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IndiceEntryViewModel viewItem = (IndiceEntryViewModel)sender.SelectedItem;

            m_dependentIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
            m_miscIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_txSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_rxSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppTxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppRxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voicePoppIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_volStepIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            if (viewItem != null)
            {
                viewItem.OnSelectionChanged();
            }
            
            this.RefreshVoiceCoppTxView(null);
            this.RefreshVoiceCoppRxView(null);
            this.RefreshVoicePoppView(null);


            m_dependentIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
            m_miscIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_txSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_rxSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppTxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voiceCoppRxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_voicePoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Handles the dependent panel, and only when the sender's DataContext is an
        /// IndiceViewModel. The new choice is pushed into the COPP TX and RX panels under the same
        /// index type, keeping those panels in step. Unlike the general handler, it reattaches the
        /// handlers before refreshing the COPP graphs, and it does not refresh POPP.
        /// </summary>
        private void m_dependentIndicesPanel_OnSelectionChanged(ComboBox sender)
        {
            if (sender.DataContext is IndiceViewModel)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                IndiceViewModel indexViewModel = (IndiceViewModel)sender.DataContext;
                IndiceEntryViewModel viewItem = (IndiceEntryViewModel)sender.SelectedItem;
                m_dependentIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
                m_miscIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_txSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_rxSampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppTxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppRxIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voicePoppIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_volStepIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                if (viewItem != null)
                {
                    viewItem.OnSelectionChanged();
                }

                IndicesPanelViewModel vm6 = (IndicesPanelViewModel)m_voiceCoppTxIndicesPanel.DataContext;
                vm6.ChangeSelection(indexViewModel.Index_Type, viewItem);
                IndicesPanelViewModel vm7 = (IndicesPanelViewModel)m_voiceCoppRxIndicesPanel.DataContext;
                vm7.ChangeSelection(indexViewModel.Index_Type, viewItem);

                m_dependentIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_dependentIndicesPanel_OnSelectionChanged);
                m_miscIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_txSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_rxSampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppTxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voiceCoppRxIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_voicePoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_indicesPanel_OnSelectionChanged);
                this.RefreshVoiceCoppTxView(null);
                this.RefreshVoiceCoppRxView(null);
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The header text follows IsExpanded, so one handler serves both expanding and collapsing.
        /// </summary>
        private void Expander_ExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            if (m_indicesExpander.IsExpanded)
            {
                m_indicesExpander.Header = "Click to collapse indices";
            }
            else
            {
                m_indicesExpander.Header = "Click to expand indices";
            }
        }

        /// <summary>
        /// Opens the topology designer for the topology ID stored in the label's Tag by the
        /// initialise methods. The designer works on a clone of the definition together with the
        /// designer version. After the modal window closes, Refresh rebuilds the whole view from
        /// the last combo box item. An ID with no definition does nothing.
        /// </summary>
        private void EditTopology(AREA area, TextBlock textBlock)
        {
            if (textBlock.Tag == null)
            {
                MessageBox.Show("Error getting Audio Copp topology ID!", "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The Tag holds a boxed UInt32, so the unboxing cast needs exactly that type.
            UInt32 topId = (UInt32)textBlock.Tag;

            ITopologyDefinition tpDefn;
            m_controller.GetTopologyDefinition(area, topId, out tpDefn);

            if (tpDefn != null)
            {
                UInt32 versionId;
                m_controller.GetTopologyDesignerVersion(out versionId);

                TopologyDesignerController tpController = new TopologyDesignerController(m_controller);
                EditTopologyWindow window = new EditTopologyWindow(tpController, area, tpDefn.Clone(), versionId);
                window.Owner = System.Windows.Window.GetWindow(this);
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.ShowDialog();

                // This runs however the window was closed, so the view is rebuilt even when
                // nothing changed.
                Refresh(m_currenntComboBox);
            }
        }
        #endregion

        #region TopologyDefinition Event handlers

        /// <summary>
        /// Each edit button pairs its area with the label whose Tag holds that area's topology ID.
        /// </summary>
        private void m_afeTxEditTopBtn_Click(object sender, RoutedEventArgs e)
        {
            EditTopology(AREA.AFE_TX, m_afeCmnTxTextBlock);
        }

        private void m_afeRxEditTopBtn_Click(object sender, RoutedEventArgs e)
        {
            EditTopology(AREA.AFE_RX, m_afeCmnRxTextBlock);
        }

        private void m_voiceCoppTxEditTopBtn_Click(object sender, RoutedEventArgs e)
        {
            EditTopology(AREA.VOICE_COPP_TX, m_voiceCoppTxTextBlock);
        }

        private void m_voiceCoppRxEditTopBtn_Click(object sender, RoutedEventArgs e)
        {
            EditTopology(AREA.VOICE_COPP_RX, m_voiceCoppRxTextBlock);
        }


        #endregion

    }
}

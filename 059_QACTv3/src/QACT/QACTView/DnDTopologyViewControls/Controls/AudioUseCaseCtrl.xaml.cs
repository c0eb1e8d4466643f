/*
 * Shows an audio record or playback path as a chain of graph sections (an optional WDSP section,
 * then AFE, COPP and POPP) and fills each module node with calibration values for the indices
 * currently selected. Outside RTC mode, Refresh takes a combo-box item that holds a device index
 * and loads the index panels from the COPP, gain-dependent, AFE and stream tables. It then builds
 * each section's graph from the device and the app types chosen in the panels, and later panel
 * selection events rebuild or refresh single sections. In RTC mode, RefreshRtc instead takes COPP
 * and POPP handle data from the item's tag, fills separate RTC index dictionaries and reads module
 * values through the RTC calls. The selected-index dictionaries, the panel view models and the
 * graph controls placed in the section content hosts are state shared by all these paths, so
 * Refresh or RefreshRtc must run before the per-section refresh methods and selection handlers
 * have anything to work on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Windows.Media.Imaging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Input;
using obviro.mm.avt.GenericControls.ComboBoxPanelView.Views;
using obviro.mm.avt.GenericControls.ComboBoxPanelView.ViewModels;
using obviro.mm.avt.GenericControls.Windows;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using System.Globalization;
using obviro.mm.avt.CodecPluginHost;
using ResourcesLibrary;
using FlowDirection = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// Interaction logic for AudioUseCaseCtrl.xaml
    /// </summary>
    internal partial class AudioUseCaseCtrl : BaseUseCaseCtrl
    {
        #region Private Data Members

        /// <summary>
        /// Source tag passed with every log message written by this control.
        /// </summary>
        private const string _TAG = "AudioUseCaseCtrl";
        /// <summary>
        /// Caption for the app type column of the COPP tables. In RTC mode it is also the caption
        /// of the single-entry COPP app type panel.
        /// </summary>
        private const string COPP_APPTYPE = "Copp AppType";
        /// <summary>
        /// Caption for the app type column of the stream table. In RTC mode it is also the caption
        /// of the single-entry POPP app type panel.
        /// </summary>
        private const string POPP_APPTYPE = "Popp AppType";
        /// <summary>
        /// Tells what are all indices to be refreshed 
        /// when copp or popp is changed
        /// </summary>
        private List<TABLE_INDEX> INDICES_PANEL_INDICES = new List<TABLE_INDEX> { TABLE_INDEX.APPTYPE };

        /// <summary>
        /// The index shown by the sampling-rate panel, which pushes its selection into the fixed
        /// COPP and AFE view models.
        /// </summary>
        private List<TABLE_INDEX> SAMPLING_RATE_PANEL_INDICES = new List<TABLE_INDEX> { TABLE_INDEX.SAMPLERATE };
        /// <summary>
        /// The item last given to Refresh. It is kept so that EditTopology can reload the whole
        /// view with the same device after the editor closes.
        /// </summary>
        private ComboBoxItemVal m_currenntComboBox = null;
        /// <summary>
        /// Record or playback. This value picks every TX or RX area, the arrow glyphs, the
        /// microphone or speaker icons, and whether the volume step panel is filled.
        /// </summary>
        private AUDIO_USECASE m_usecase;

        /// <summary>
        /// Selected values for the COPP processing table. The keys are taken once from that table's
        /// definition with PARAM left out, and every value starts at 0. Later code overwrites the
        /// values with panel selections and with the module or instance of the node being read.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAudProcIndices;
        /// <summary>
        /// The same kind of map for the gain-dependent COPP table, used for vocoder encoder/decoder
        /// nodes and for volume step selections.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAudProcGainDepIndices;
        /// <summary>
        /// The same kind of map for the AFE table; it receives the device and, when present, the
        /// sampling rate.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedafeCmnIndices;
        /// <summary>
        /// The same kind of map for the stream (POPP) table; only its APPTYPE is taken from the
        /// POPP panel.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAudStrmIndices;

        /// <summary>
        /// RTC-only selections for the COPP section. They are cleared and rebuilt from the handle
        /// data on each RTC refresh, and each node read overwrites MODULE and INSTANCE.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAudCoppRtcIndices = new Dictionary<TABLE_INDEX, uint>();
        /// <summary>
        /// RTC-only selections for the AFE section. The map stays empty unless the COPP handle
        /// carries version 2 AFE port info.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAfeRtcIndices = new Dictionary<TABLE_INDEX, uint>();
        /// <summary>
        /// RTC-only selections for the POPP section, built the same way as the COPP map.
        /// </summary>
        private Dictionary<TABLE_INDEX, uint> m_selectedAudPoppRtcIndices = new Dictionary<TABLE_INDEX, uint>();
        
        // Indices panel view models to init the indices panel view.
        private IndicesPanelViewModel m_audProcPanelViewModel;
        /// <summary>
        /// Created once and refilled on each Refresh. It is not bound to a visible panel; the
        /// sampling-rate panel drives it as one of its fixed view models.
        /// </summary>
        private IndicesPanelViewModel m_audProcGainDepPanelViewModel;
        private IndicesPanelViewModel m_afeCmnPanelViewModel;
        private IndicesPanelViewModel m_audStrmPanelViewModel;

        /// <summary>
        /// The next four view models are bound as DataContext to their panels when first created.
        /// They are cleared at the start of every Refresh and filled again at its end.
        /// </summary>
        private IndicesPanelViewModel m_samplingRateViewModel;
        private IndicesPanelViewModel m_coppIndicesPanelViewModel;
        private IndicesPanelViewModel m_volStepViewModel;
        private IndicesPanelViewModel m_poppIndicesPanelViewModel;

        #endregion Private Data Members

        #region Constructors

        /// <summary>
        /// Constructs the control for one use case and one view context. The event wiring differs
        /// by calibration mode because RTC mode returns before the offline selection handlers are
        /// attached.
        /// </summary>
        public AudioUseCaseCtrl(AUDIO_USECASE usecase, DBViewContext viewContext, IBaseController controller)
            : base(viewContext, controller, VIEW_TYPE.AUDIO)
        {
            InitializeComponent();
            m_usecase = usecase;
            // Record shows the arrows pointing right and playback shows them pointing left, which
            // matches the graph directions set later: TX flows left to right and RX flows right to
            // left.
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                m_arrowToWdsp.Text = "▶";
                m_arrowWdspToAfe.Text = "▶";
                m_arrowAfeToAudCopp.Text = "▶";
                m_arrowAudCoppToAudPopp.Text = "▶";
            }
            else if (m_usecase == AUDIO_USECASE.PLAYBACK)
            {
                m_arrowToWdsp.Text = "◀";
                m_arrowWdspToAfe.Text = "◀";
                m_arrowAfeToAudCopp.Text = "◀";
                m_arrowAudCoppToAudPopp.Text = "◀";
            }
            // Topology editing is offered only in offline mode, so every other mode hides the
            // three edit buttons at once.
            if (viewContext.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                HideEditTopologyButtons();
            }
            // RTC views get a distinct background and no WDSP section. The sampling-rate panel is
            // collapsed because RTC selections come from handle data, not from table indices.
            if (viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                Background = Brushes.LightGoldenrodYellow;
                HideWdspButtons();
                //In RTC hide the samplerate indexpanel.
                m_sampleRateIndicesPanel.Visibility = Visibility.Collapsed;
                // The early return skips the subscriptions below. RefreshRtc later attaches only
                // the COPP and POPP handlers.
                return;
            }
            m_sampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);
            m_audioCoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_audioCoppPanel_OnSelectionChanged);
            m_audioPoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_audioPoppIndicesPanel_OnSelectionChanged);
            // The volume step panel shares the sampling-rate handler, so either change refreshes
            // the values in the existing COPP graph without rebuilding it.
            m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);
            bool isSupported;
            m_controller.GetIsInstanceIdsSupported(out isSupported);
            // Edit buttons are hidden when instance IDs are not supported, even in offline mode.
            if (!isSupported)
            {
                HideEditTopologyButtons();
            }
        }

        /// <summary>
        /// Collapses the AFE, COPP and POPP edit buttons. Later offline loads can make them visible
        /// again for custom topologies.
        /// </summary>
        private void HideEditTopologyButtons()
        {
            m_afeTopEditBtn.Visibility = Visibility.Collapsed;
            m_audioCoppTopEditBtn.Visibility = Visibility.Collapsed;
            m_audioPoppTopEditBtn.Visibility = Visibility.Collapsed;
        }

        #endregion Constructors


        /// <summary>
        /// Shows or collapses the preview area. It returns true for both values of the flag.
        /// </summary>
        public override bool TogglePreviewWindow(bool showPreviewWindow)
        {
            if (showPreviewWindow)
            {
                m_previewWindow.Visibility = Visibility.Visible;
            }
            else
            {
                m_previewWindow.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        /// <summary>
        /// In RTC mode the view is active when any of the three sections matches the data context.
        /// The checks run in the order COPP, AFE, POPP and stop at the first match. Every other
        /// mode reports the view as active.
        /// </summary>
        public override bool IsActiveCalView(CalViewDataContext datacontext)
        {
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                bool isActive = IsActiveCalViewRtc(datacontext, m_audioCoppGraphControl, m_selectedAudCoppRtcIndices);
                if (!isActive)
                {
                    isActive = IsActiveCalViewRtc(datacontext, m_afeCmnGraphControl, m_selectedAfeRtcIndices);
                }

                if (!isActive)
                {
                    isActive = IsActiveCalViewRtc(datacontext, m_audioPoppGraphControl, m_selectedAudPoppRtcIndices);
                }

                return isActive;
            }

            return true;
        }

        /// <summary>
        /// Re-reads RTC values for all three sections. Each section is skipped when its graph has
        /// not been built yet.
        /// </summary>
        public override void RefreshRtcTopologyBlock(CalViewDataContext datacontext)
        {
            RefreshAudioRtcCoppView(datacontext);
            RefreshAudioRtcAfeCmnView(datacontext);
            RefreshAudioRtcPoppView(datacontext);
        }

        /// <summary>
        /// Re-reads offline table values for all three sections. Sections without a graph are
        /// skipped.
        /// </summary>
        public override void RefreshTopologyBlock(CalViewDataContext datacontext)
        {
            RefreshAudioCoppView(datacontext);
            RefreshAfeCmnView(datacontext);
            RefreshAudioPoppView(datacontext);
        }

        /// <summary>
        /// Full offline reload for the device in the item's tag. A null item is a no-op that
        /// reports success. The steps run in the order indices, WDSP, topology graphs, and the
        /// first failure stops the rest.
        /// </summary>
        public override bool Refresh(ComboBoxItemVal comboBoxItemVal)
        {
            if (comboBoxItemVal == null)
            {
                return true;
            }

            m_currenntComboBox = comboBoxItemVal;
            bool sucess = true;
            List<CalDataTable> allTableListData;
            QACTRESULT result1 = m_controller.GetTableList(out allTableListData);
            if (result1.Result != RESULT.SUCCESS)
            {
                return false;
            }

            // The layout is rebuilt from the fresh table list before any view model is created,
            // because new view models take it in their constructors.
            m_layoutInfo = new ViewLayoutInfo(allTableListData);
            uint[] primaryIndicesValues = new uint[1];
            
            // The tag must be a TABLE_INDEX-to-uint dictionary containing DEVICE; a different type
            // makes the cast throw. Only the device value becomes the primary index.
            Dictionary<TABLE_INDEX, uint> data = (Dictionary<TABLE_INDEX, uint>)comboBoxItemVal.Tag;

            primaryIndicesValues[0] = data[TABLE_INDEX.DEVICE];
            m_primaryIndices = new PrimaryIndices(primaryIndicesValues);

            // Unregsiter before refreshing indices. Otherwise we get unwated events of the other comboboxes changing.
            m_sampleRateIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);
            m_audioCoppIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_audioCoppPanel_OnSelectionChanged);
            m_audioPoppIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_audioPoppIndicesPanel_OnSelectionChanged);
            m_volStepIndicesPanel.OnSelectionChanged -= new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);

            // Panels are cleared and refilled here, which would fire selection events; with the
            // handlers detached, those events cannot start graph rebuilds against half-filled
            // data.
            sucess = InitializeTopologyData(allTableListData);

            m_sampleRateIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);
            m_audioCoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_audioCoppPanel_OnSelectionChanged);
            m_audioPoppIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_audioPoppIndicesPanel_OnSelectionChanged);
            m_volStepIndicesPanel.OnSelectionChanged += new OnSelectionChangedDelegate(m_sampleRateIndicesPanel_OnSelectionChanged);

            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize indices!");
                return sucess;
            }
			
			// The WDSP section depends only on the device, so it is set up after the index data is
			// known to be valid.
			sucess = InitializeWDSPSupport();
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize WDSP info!");
                return sucess;
            }

            sucess = InitializeTopologyDefinitions();

            return sucess;
        }

        /// <summary>
        /// RTC counterpart of Refresh. The item's tag must be an AudioRtcInfo, otherwise the index
        /// step fails and the method returns false. Only the COPP and POPP handlers are toggled,
        /// because the other two are never attached in RTC mode.
        /// </summary>
        public override bool RefreshRtc(ComboBoxItemVal comboBoxItemVal)
        {
            if (comboBoxItemVal == null)
            {
                return true;
            }

            bool sucess = true;

            // Unregsiter before refreshing indices. Otherwise we get unwated events of the other comboboxes changing.
            m_audioCoppIndicesPanel.OnSelectionChanged -= m_audioCoppPanel_OnSelectionChanged;
            m_audioPoppIndicesPanel.OnSelectionChanged -= m_audioPoppIndicesPanel_OnSelectionChanged;

            // Index dictionaries are filled before the graphs are built, because graph building
            // reads module values with these dictionaries.
            sucess = RefreshRtcTopologyData(comboBoxItemVal.Tag);

            m_audioCoppIndicesPanel.OnSelectionChanged += m_audioCoppPanel_OnSelectionChanged;
            m_audioPoppIndicesPanel.OnSelectionChanged += m_audioPoppIndicesPanel_OnSelectionChanged;

            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize indices!");
                return sucess;
            }

            sucess = RefreshRtcTopologyDefinitions(comboBoxItemVal.Tag);

            return sucess;
        }

        /// <summary>
        /// Rebuilds the three RTC selection maps from the handle data. A COPP handle gives the
        /// handle ID, a fixed service ID of 8, the AFE port entries and, when present, the device.
        /// A POPP handle gives its ID and a fixed service ID of 7. Both COPP and POPP then get
        /// MODULE, plus INSTANCE when instance IDs are supported, each starting at 0.
        /// </summary>
        private bool RefreshRtcTopologyData(object rtcTagInfo)
        {
            // Clearing is required because Dictionary.Add throws on an existing key, and every RTC
            // refresh adds the same keys again.
            m_selectedAudCoppRtcIndices.Clear();
            m_selectedAudPoppRtcIndices.Clear();
            m_selectedAfeRtcIndices.Clear();

            bool isInstanceSupported;
            m_controller.GetIsInstanceIdsSupported(out isInstanceSupported);

            if (rtcTagInfo is AudioRtcInfo)
            {
                AudioRtcInfo rtcdata = (AudioRtcInfo)rtcTagInfo;
                if (rtcdata.COPPHandle != null)
                {
                    uint? appTypeId = rtcdata.COPPHandle.GetAppTypeId();
                    // With an app type, the COPP panel shows it as one fixed entry. Without one,
                    // the panel is collapsed, since there is nothing to select.
                    if (appTypeId != null)
                    {
                        UpdateCoppHandleAppTypeInUi(appTypeId.Value);
                    }
                    else
                    {
                        m_audioCoppIndicesPanel.Visibility = Visibility.Collapsed;
                    }

                    m_selectedAudCoppRtcIndices.Add(TABLE_INDEX.AV_HANDLE_ID, rtcdata.COPPHandle.COPPID);
                    m_selectedAudCoppRtcIndices.Add(TABLE_INDEX.AV_SERVICE_ID, 8);

                    UpdateAfeRtcIndicesInfo(isInstanceSupported, rtcdata);

                    if (rtcdata.COPPHandle.HasDeviceId)
                    {
                        m_selectedAudCoppRtcIndices.Add(TABLE_INDEX.DEVICE, rtcdata.COPPHandle.GetDeviceId().Value);
                    }
                }

                if (rtcdata.POPPHandle != null)
                {
                    uint? appTypeId = rtcdata.POPPHandle.GetAppTypeId();
                    if (appTypeId != null)
                    {
                        UpdatePoppHandleDataInUi(appTypeId);
                    }
                    else
                    {
                        m_audioPoppIndicesPanel.Visibility = Visibility.Collapsed;
                    }

                    m_selectedAudPoppRtcIndices.Add(TABLE_INDEX.AV_HANDLE_ID, rtcdata.POPPHandle.GetPoppId());
                    m_selectedAudPoppRtcIndices.Add(TABLE_INDEX.AV_SERVICE_ID, 7);
                }

                // MODULE and INSTANCE are placeholders here; RefreshAudioRtcViewFromFeaturePlugins
                // overwrites them for each node through the indexer.
                m_selectedAudCoppRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                if (isInstanceSupported)
                {
                    m_selectedAudCoppRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                }

                m_selectedAudPoppRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                if (isInstanceSupported)
                {
                    m_selectedAudPoppRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                }
            }
            else
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Replaces the POPP panel's DataContext with a one-column, one-entry view model. The entry
        /// is the handle's app type, shown under the name the controller returns for it and already
        /// selected.
        /// </summary>
        private void UpdatePoppHandleDataInUi(uint? appTypeId)
        {
            string displayName = appTypeId.ToString();
            // The app type must be non-null here; the only caller checks this before calling.
            m_controller.GetIndexName(TABLE_INDEX.APPTYPE, appTypeId.Value, out displayName);

            IndicesPanelViewModel viewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
            viewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            
            IndiceViewModel indiceViewModel = new IndiceViewModel(POPP_APPTYPE, TABLE_INDEX.APPTYPE, Visibility.Visible);
            IndiceEntryViewModel indiceEntryViewModel = new IndiceEntryViewModel(displayName, (int)appTypeId.Value);
            indiceViewModel.AddIndiceEntry(indiceEntryViewModel);
            indiceViewModel.SelectedIndiceEntry = indiceEntryViewModel;
            viewModel.AddIndice(indiceViewModel);

            m_audioPoppIndicesPanel.DataContext = viewModel;
        }

        /// <summary>
        /// Fills the AFE RTC map only when the COPP handle is the version 2 type and carries
        /// version 2 AFE port info. In every other case the map stays empty after the clear.
        /// </summary>
        private void UpdateAfeRtcIndicesInfo(bool isInstanceSupported, AudioRtcInfo rtcdata)
        {
            if (rtcdata.COPPHandle is AudioRTCCOPPTopologyHandlesInfoV2)
            {
                AudioRTCCOPPTopologyHandlesInfoV2 coppHandle = (AudioRTCCOPPTopologyHandlesInfoV2)rtcdata.COPPHandle;
                if ((coppHandle.AudioAFEPortInfo != null) && (coppHandle.AudioAFEPortInfo is AudioRTCAFEPortInfoV2))
                {
                    // The cast goes through object so the port info can be converted to the
                    // concrete version 2 type whatever its declared type.
                    AudioRTCAFEPortInfoV2 afeInfo = (AudioRTCAFEPortInfoV2)(object)coppHandle.AudioAFEPortInfo;

                    m_selectedAfeRtcIndices.Add(TABLE_INDEX.AFE_AUDIO_PORT_ID, afeInfo.PORT_ID);
                    m_selectedAfeRtcIndices.Add(TABLE_INDEX.MODULE, 0);
                    if (isInstanceSupported)
                    {
                        m_selectedAfeRtcIndices.Add(TABLE_INDEX.INSTANCE, 0);
                    }
                }
            }
        }

        /// <summary>
        /// COPP version of UpdatePoppHandleDataInUi. It shows the app type as one preselected entry
        /// under the COPP caption.
        /// </summary>
        private void UpdateCoppHandleAppTypeInUi(uint appTypeId)
        {
            string displayName = appTypeId.ToString();
            m_controller.GetIndexName(TABLE_INDEX.APPTYPE, appTypeId, out displayName);

            IndicesPanelViewModel viewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
            viewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);

            IndiceViewModel indiceViewModel = new IndiceViewModel(COPP_APPTYPE, TABLE_INDEX.APPTYPE, Visibility.Visible);
            IndiceEntryViewModel indiceEntryViewModel = new IndiceEntryViewModel(displayName, (int)appTypeId);
            indiceViewModel.AddIndiceEntry(indiceEntryViewModel);
            indiceViewModel.SelectedIndiceEntry = indiceEntryViewModel;
            viewModel.AddIndice(indiceViewModel);

            m_audioCoppIndicesPanel.DataContext = viewModel;
        }

        /// <summary>
        /// Prepares all index view models for a new device, then loads the COPP, AFE and stream
        /// tables in that order. It stops at the first loader that fails, and finally seeds the
        /// panels from the selected-index maps.
        /// </summary>
        private bool InitializeTopologyData(List<CalDataTable> allTableListData)
        {
            // The module/instance-to-parameter map is emptied before the table loaders run, so
            // entries from a previous device are not kept.
            m_midPidMap.Clear();
            // Each view model is created only once, which means the handlers below are attached
            // once and not stacked on every Refresh.
            if (m_audProcPanelViewModel == null)
            {
                m_audProcPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_audProcPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            if (m_audProcGainDepPanelViewModel == null)
            {
                m_audProcGainDepPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_audProcGainDepPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            if (m_afeCmnPanelViewModel == null)
            {
                m_afeCmnPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_afeCmnPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            if (m_audStrmPanelViewModel == null)
            {
                m_audStrmPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_audStrmPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
            }

            if (m_samplingRateViewModel == null)
            {
                m_samplingRateViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_samplingRateViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_samplingRateViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_sampleRateIndicesPanel.DataContext = m_samplingRateViewModel;
            }

            if (m_coppIndicesPanelViewModel == null)
            {
                m_coppIndicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_coppIndicesPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_coppIndicesPanelViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_audioCoppIndicesPanel.DataContext = m_coppIndicesPanelViewModel;
            }

            if (m_volStepViewModel == null)
            {
                m_volStepViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_volStepViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_volStepViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);
                m_volStepIndicesPanel.DataContext = m_volStepViewModel;
            }

            if (m_poppIndicesPanelViewModel == null)
            {
                m_poppIndicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo, Orientation.Horizontal);
                m_poppIndicesPanelViewModel.GetIndexName += new GETINDEXNAME(NavigationPanelModel_GetIndexName);
                m_poppIndicesPanelViewModel.IndicesItemChanged += new IndicesViewItemChanged(IndicesPanelViewModel_IndicesItemChanged);

                m_audioPoppIndicesPanel.DataContext = m_poppIndicesPanelViewModel;
            }

            // Only the four panel-bound view models are cleared here. The other four are cleared
            // inside their own loaders.
            m_samplingRateViewModel.ClearIndices();
            m_coppIndicesPanelViewModel.ClearIndices();
            m_poppIndicesPanelViewModel.ClearIndices();
            m_volStepViewModel.ClearIndices();

            bool sucess = InitializeAudioCoppData(allTableListData, ref m_audProcPanelViewModel, ref m_audProcGainDepPanelViewModel);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize voice copp topology data!");
                return sucess;
            }

            sucess = InitializeAfeCoppData(allTableListData, ref m_afeCmnPanelViewModel);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize afe topology data!");
                return sucess;
            }

            sucess = InitializeAudioPoppData(allTableListData, ref m_audStrmPanelViewModel);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize audio popp topology data!");
                return sucess;
            }

            // Both COPP view models are seeded from the processing-table selections, including the
            // gain-dependent one.
            m_audProcPanelViewModel.InitializeViewModel(m_selectedAudProcIndices);
            m_audProcGainDepPanelViewModel.InitializeViewModel(m_selectedAudProcIndices);
            m_afeCmnPanelViewModel.InitializeViewModel(m_selectedafeCmnIndices);
            m_audStrmPanelViewModel.InitializeViewModel(m_selectedAudStrmIndices);

            // The sampling-rate panel drives these fixed view models, while the POPP app type
            // panel drives the stream view model listed next.
            List<IndicesPanelViewModel> fixedViewModels = new List<IndicesPanelViewModel>() { m_audProcPanelViewModel, m_audProcGainDepPanelViewModel, m_afeCmnPanelViewModel };

            List<IndicesPanelViewModel> imageClickViewModels = new List<IndicesPanelViewModel>() { m_audStrmPanelViewModel };
            GlobalPropertyInfo globalProp;
            m_controller.GetAllGlobalProperties(out globalProp);

            m_samplingRateViewModel.InitializeViewModel(fixedViewModels, SAMPLING_RATE_PANEL_INDICES);
            // The COPP app type panel is filled from the global properties for this use case, not
            // from the table's own index list.
            m_coppIndicesPanelViewModel.InitializeAppTypeViewModel(m_usecase, globalProp, m_selectedAudProcIndices);
            m_poppIndicesPanelViewModel.InitializeViewModel(imageClickViewModels, INDICES_PANEL_INDICES);

            // Volume steps apply only to playback. For record, the volume step view model stays
            // cleared.
            if (m_usecase == AUDIO_USECASE.PLAYBACK)
            {
                m_volStepViewModel.InitializeVolumeViewModel(m_viewType, globalProp, m_selectedAudProcGainDepIndices);
            }

            return true;
        }

        /// <summary>
        /// Redraws the device icons from the device's channel count. For example, 1 or 2 channels
        /// give that many single icons, 0 gives none, and 6 gives one combined icon marked "(6)".
        /// When the device list or the device is missing, one single icon is drawn.
        /// </summary>
        private void InitializeIcons(uint devId)
        {
            m_iconStackPanel.Children.Clear();

            List<DeviceProperties> devList;
            m_controller.GetAllDeviceInfo(out devList);

            if (devList == null)
            {
                AddIconImage();
                return;
            }

            DeviceProperties prop = devList.Find(x => x.DeviceId == devId);
            if (prop == null)
            {
                AddIconImage();
                return;
            }

            uint channelConfig = prop.GetChannelConfig();

            if (channelConfig <= 2)
            {
                for (int icon = 0; icon < channelConfig; icon++)
                {
                    AddIconImage();
                }
            }
            else
            {
                AddMultiIconImage(channelConfig);
            }
        }

        /// <summary>
        /// Draws the multi-channel bitmap for the use case into a 256 by 256 drawing, with the
        /// channel count as 50-point text at (210, 0), the top right. The result is shown 80 units
        /// wide.
        /// </summary>
        private void AddMultiIconImage(uint channelConfig)
        {
            Image iconImage = new Image();
            BitmapImage bitmapSource = null;
            if (m_usecase == AUDIO_USECASE.PLAYBACK)
            {
                bitmapSource = m_multiSpkrBitmap;
            }
            else if (m_usecase == AUDIO_USECASE.RECORD)
            {
                bitmapSource = m_multiMicBitmap;
            }

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {

                FormattedText formattedText = new FormattedText(
                  "(" + channelConfig.ToString() + ")",
                  CultureInfo.GetCultureInfo("en-us"),
                  System.Windows.FlowDirection.LeftToRight,
                  new Typeface("Verdana"),
                  50,
                  Brushes.Black);

                formattedText.SetForegroundBrush(new SolidColorBrush(Colors.Black));
                double y = 210;
                double x = 0;

                drawingContext.DrawImage(bitmapSource, new Rect(0, 0, 256, 256));
                drawingContext.DrawText(formattedText, new Point(y, x));
            }

            // The image source is assigned only when a bitmap was chosen for the use case, so any
            // other use case leaves an empty image in the panel.
            if (bitmapSource != null)
            {
                iconImage.Source = new DrawingImage(drawingVisual.Drawing);
            }

            iconImage.Width = 80;
            iconImage.Margin = new System.Windows.Thickness(10);
            m_iconStackPanel.Children.Add(iconImage);
        }

        /// <summary>
        /// Adds one speaker (playback) or microphone (record) icon, 30 units wide, to the icon
        /// panel.
        /// </summary>
        private void AddIconImage()
        {
            Image iconImage = new Image();
            BitmapImage bitmapSource = null;
            if (m_usecase == AUDIO_USECASE.PLAYBACK)
            {
                bitmapSource = m_SpkrBitmap;
            }
            else if (m_usecase == AUDIO_USECASE.RECORD)
            {
                bitmapSource = m_micBitmap;
            }
            if (bitmapSource != null)
            {
                iconImage.Source = bitmapSource;
            }

            iconImage.Width = 30;
            iconImage.Margin = new System.Windows.Thickness(10);
            m_iconStackPanel.Children.Add(iconImage);
        }

        /// <summary>
        /// Shows the WDSP section when the selected device supports it and hides it otherwise. A
        /// device missing from the device list fails the whole Refresh.
        /// </summary>
        private bool InitializeWDSPSupport()
        {
            bool ret = true;
            uint devId = m_primaryIndices.IdxValueList[0];
            List<DeviceProperties> devList;
            m_controller.GetAllDeviceInfo(out devList);
            DeviceProperties prop = devList.Find(x => x.DeviceId == devId);
            if(prop == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + devId);
                return false;
            }

            if(prop.SupportWDSP())
            {
                IGraphInfo graphInfoWdsp = null;
                // The WDSP graph is keyed by the device ID alone. A failed or empty lookup is
                // logged and ends the method before anything is shown.
                ret = GetWdspGraphDefinition(devId, out graphInfoWdsp);
                if (!ret || graphInfoWdsp == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get WDSP graph definition for deviceID: " + devId);
                    return ret;
                }
                
                GraphControl wdspGraphControl = new GraphControl();
                // A node double-click opens the codec plugin's own editor for that module instead
                // of the calibration view.
                wdspGraphControl.OnNodeDoubleClick += wdspGraphControl_OnNodeDoubleClick;
                wdspGraphControl.SetGraphData(graphInfoWdsp);
                m_wdspGraphControl.Content = wdspGraphControl;
                m_wdspBorder.Visibility = Visibility.Visible;
                m_arrowWdspToAfe.Visibility = Visibility.Visible;
            }
            else
            {
                HideWdspButtons();
            }
            
            return ret;
        }

        /// <summary>
        /// The node's Tag must hold a boxed uint module ID, otherwise the unboxing cast throws.
        /// Each failure shows a message box and returns without opening anything.
        /// </summary>
        private void wdspGraphControl_OnNodeDoubleClick(INode nodeReference)
        {
            uint moduleId = (uint)nodeReference.Tag;

            QACTCodecPluginHost codecPluginHost;
            QACTRESULT result = m_controller.GetCodecPluginHost(out codecPluginHost);

            if (result.Result != RESULT.SUCCESS)
            {
                System.Windows.MessageBox.Show("Unable to get the Propery CodecPlugin to show the Graph Control");
                return;
            }

            Control ctrl = null;
            bool retVal = codecPluginHost.GetWDSPGraphControl(moduleId, m_viewContext.CalibrationMode, out ctrl);
            if (!retVal)
            {
                System.Windows.MessageBox.Show("Unable to Display the Graph Control", "Topology View", System.Windows.MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string codecVersion = codecPluginHost.CodecVersion.Name;
            // The window receives the codec version name, the plugin control and a size of 1100 by
            // 600. It is modal, so this handler returns only when the window closes.
            DesignerWindow window = new DesignerWindow(codecVersion, ctrl, 1100, 600);
            window.ShowDialog();
        }

        private void HideWdspButtons()
        {
            m_wdspBorder.Visibility = Visibility.Collapsed;
            m_arrowWdspToAfe.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the COPP processing table and the gain-dependent table for the current device. For
        /// each table it reads the secondary index combinations, creates the selection map on first
        /// use, and fills that table's view model. The ref parameters are the class fields
        /// themselves.
        /// </summary>
        private bool InitializeAudioCoppData(List<CalDataTable> allTableListData, ref IndicesPanelViewModel audProcViewModel, ref IndicesPanelViewModel audProcGainDepViewModel)
        {
            Dictionary<TABLE_INDEX, string> appType = new Dictionary<TABLE_INDEX, string>();
            appType.Add(TABLE_INDEX.APPTYPE, COPP_APPTYPE);

            audProcViewModel.ClearIndices();
            audProcGainDepViewModel.ClearIndices();
            uint audProcTblId = 0;
            uint audProcGainDepTblId = 0;
            uint afeCmnTblId, audPoppTblId;
            // Table IDs depend on whether instance IDs are supported; see GetTablesToQuery. Only
            // the first two are used here.
            GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeCmnTblId, out audPoppTblId);
            List<uint> tablesList = new List<uint>() { audProcTblId, audProcGainDepTblId };
            foreach (uint tableID in tablesList)
            {
                List<SecondaryIndices> secondaryIndex = null;

                // Secondary indices are looked up under the current device, so each panel lists
                // only combinations that exist for that device.
                m_controller.GetSecondaryIndices(tableID, m_primaryIndices, ref secondaryIndex);

                if (tableID == audProcTblId)
                {
                    CalDataTable table = allTableListData.Find(x => x.TableDefinition.TableID == tableID); ;

                    // Populate only first time.
                    if (m_selectedAudProcIndices == null)
                    {
                        m_selectedAudProcIndices = new Dictionary<TABLE_INDEX, uint>();
                        // For example, a definition with indices DEVICE, APPTYPE, MODULE and PARAM
                        // produces {DEVICE:0, APPTYPE:0, MODULE:0}. PARAM is left out because
                        // parameters are read per module and are not selected.
                        for (uint tblOffset = 0; tblOffset < table.TableDefinition.NumberOfIndices; tblOffset++)
                        {
                            bool isUserSelectable;
                            TABLE_INDEX tblIndex;
                            table.TableDefinition.GetIndexInfo(tblOffset, out isUserSelectable, out tblIndex);

                            if (tblIndex != TABLE_INDEX.PARAM)
                            {
                                m_selectedAudProcIndices.Add(tblIndex, 0);
                            }
                        }
                    }

                    audProcViewModel.UpdateIndicesViewModel(tableID, secondaryIndex, appType);
                }

                if (tableID == audProcGainDepTblId)
                {
                    CalDataTable table = allTableListData.Find(x => x.TableDefinition.TableID == tableID);

                    // Populate only first time.
                    if (m_selectedAudProcGainDepIndices == null)
                    {
                        m_selectedAudProcGainDepIndices = new Dictionary<TABLE_INDEX, uint>();
                        for (uint tblOffset = 0; tblOffset < table.TableDefinition.NumberOfIndices; tblOffset++)
                        {
                            bool isUserSelectable;
                            TABLE_INDEX tblIndex;
                            table.TableDefinition.GetIndexInfo(tblOffset, out isUserSelectable, out tblIndex);

                            if (tblIndex != TABLE_INDEX.PARAM)
                            {
                                m_selectedAudProcGainDepIndices.Add(tblIndex, 0);
                            }
                        }
                    }
                    audProcGainDepViewModel.UpdateIndicesViewModel(tableID, secondaryIndex, appType);
                }

                // Parameter lists are gathered for both tables using the same secondary index list
                // read above.
                GetParamListForModule(tableID, secondaryIndex);
            }

            return true;
        }

        /// <summary>
        /// Loads the AFE table for the current device. It gets no app-type caption, because the AFE
        /// section is chosen by device alone.
        /// </summary>
        private bool InitializeAfeCoppData(List<CalDataTable> allTableListData, ref IndicesPanelViewModel afeCmnPanelViewModel)
        {
            uint afeCmnTblId;
            afeCmnPanelViewModel.ClearIndices();

            uint audProcTblId = 0;
            uint audProcGainDepTblId = 0;
            uint audStrmTblId;
            GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeCmnTblId, out audStrmTblId);
        
            // A fresh PrimaryIndices holding only the device value is built for this query,
            // separate from the m_primaryIndices object.
            uint[] primaryIndicesValues = new uint[1];
            primaryIndicesValues[0] = m_primaryIndices.IdxValueList[0];
            List<SecondaryIndices> secondaryIndex = null;
            m_controller.GetSecondaryIndices(afeCmnTblId, new PrimaryIndices(primaryIndicesValues), ref secondaryIndex);

            GetParamListForModule(afeCmnTblId, secondaryIndex);
            CalDataTable table;
            table = allTableListData.Find(x => x.TableDefinition.TableID == afeCmnTblId);

            if (m_selectedafeCmnIndices == null)
            {
                m_selectedafeCmnIndices = new Dictionary<TABLE_INDEX, uint>(); ;
                for (uint tblOffset = 0; tblOffset < table.TableDefinition.NumberOfIndices; tblOffset++)
                {
                    bool isUserSelectable;
                    TABLE_INDEX tblIndex;
                    table.TableDefinition.GetIndexInfo(tblOffset, out isUserSelectable, out tblIndex);

                    if (tblIndex != TABLE_INDEX.PARAM)
                    {
                        m_selectedafeCmnIndices.Add(tblIndex, 0);
                    }
                }
            }

            afeCmnPanelViewModel.UpdateIndicesViewModel(afeCmnTblId, secondaryIndex);

            return true;
        }

        /// <summary>
        /// This lists the stream-table index combinations whose app type appears in a POPP topology
        /// that exists in this use case's area. The area is RX POPP for playback and TX POPP for
        /// record. Entries with other app types are dropped, so the POPP panel only offers app
        /// types that have a graph.
        /// </summary>
        private bool InitializeAudioPoppData(List<CalDataTable> allTableListData, ref IndicesPanelViewModel audStrmPanelViewModel)
        {
            Dictionary<TABLE_INDEX, string> appType = new Dictionary<TABLE_INDEX, string>();
            appType.Add(TABLE_INDEX.APPTYPE, POPP_APPTYPE);

            audStrmPanelViewModel.ClearIndices();
            uint audProcTblId = 0;
            uint audProcGainDepTblId = 0;
            uint afeCmnTblId, audStrmTblId;
            GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeCmnTblId, out audStrmTblId);

            GlobalPropertyInfo gProps;
            m_controller.GetAllGlobalProperties(out gProps);

            if (gProps == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get global properties! ");
                return false;
            }

            AreaDefinitions areaDefs;

            IAreaDefinition areaDef = null;
            m_controller.GetAllAreaDefinitions(out areaDefs);

            if (areaDefs == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get area definitions! ");
                return false;
            }

            if (m_usecase == AUDIO_USECASE.PLAYBACK)
            {
                areaDef = areaDefs.AreaDefs.Find(x => x.AreaType == AREA.AUDIO_POPP_RX);
            }
            else if (m_usecase == AUDIO_USECASE.RECORD)
            {
                areaDef = areaDefs.AreaDefs.Find(x => x.AreaType == AREA.AUDIO_POPP_TX);
            }

            if (areaDef == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get area for usecase: " + m_usecase.ToString());
                return false;
            }

            // An app type is kept at most once. A topology whose ID is not in this area's topology
            // list adds nothing.
            AudioTopologyList audioPoppTopologyList = gProps.GetAudioPoppTopologyList();
            List<uint> appTypeList = new List<uint>();
            foreach (AudioTopology top in audioPoppTopologyList)
            {
                ITopologyDefinition topDef = areaDef.TopologyDefList.Find(x => x.TopologyID == top.TopologyId);
                if (topDef != null)
                {
                    if (!appTypeList.Contains(top.AppTypeId))
                    {
                        appTypeList.Add(top.AppTypeId);
                    }
                }
            }

            uint tableID = audStrmTblId;
            CalDataTable tbl = allTableListData.Find(x => x.TableDefinition.TableID == tableID);

            List<PrimaryIndices> primaryIndices = tbl.PrimaryIndicesList;
            List<Indices> indicesList = new List<Indices>();
            List<uint> primaryList = new List<uint>();
            // Unlike the COPP and AFE loaders, this one walks every primary index set stored in
            // the stream table, not only the current device.
            foreach (PrimaryIndices p in primaryIndices)
            {
                List<SecondaryIndices> secondaryIndices = null;
                m_controller.GetSecondaryIndices(tableID, p, ref secondaryIndices);

                foreach (SecondaryIndices s in secondaryIndices)
                {
                    int index = -1;
                    // Finds the position of MODULE within the secondary index values, so the
                    // module value can be read out of each combination.
                    GetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.MODULE, false, out index);

                    if (!primaryList.Contains(s.IdxValueList[index]))
                    {
                        primaryList.Add(s.IdxValueList[index]);
                    }

                    Indices idx;
                    // Primary and secondary values are merged into one Indices so that APPTYPE can
                    // be read by name whichever part holds it.
                    tbl.TableDefinition.MergePrimaryAndSecondaryToIndices(p, s, out idx);
                    uint appTypeId = idx.IndicesList[TABLE_INDEX.APPTYPE];

                    if (appTypeList.Contains(appTypeId))
                    {
                        indicesList.Add(idx);
                    }
                }
            }

            audStrmPanelViewModel.UpdateIndicesViewModel(tableID, indicesList, appType);

            //Get params for the module so we can get data for its features
            GetParamListForModule(tableID, indicesList);
            // Created on first load only, like the other selection maps, with PARAM left out.
            if (m_selectedAudStrmIndices == null)
            {
                m_selectedAudStrmIndices = new Dictionary<TABLE_INDEX, uint>();
                for (uint tblOffset = 0; tblOffset < tbl.TableDefinition.NumberOfIndices; tblOffset++)
                {
                    bool isUserSelectable;
                    TABLE_INDEX tblIndex;
                    tbl.TableDefinition.GetIndexInfo(tblOffset, out isUserSelectable, out tblIndex);

                    if (tblIndex != TABLE_INDEX.PARAM)
                    {
                        m_selectedAudStrmIndices.Add(tblIndex, 0);
                    }
                }
            }

            return true;
        }

        
        /// <summary>
        /// Builds the RTC graphs in the order COPP, AFE, POPP. The AFE and POPP sections are made
        /// visible only once the COPP step has succeeded.
        /// </summary>
        private bool RefreshRtcTopologyDefinitions(object rtcTagInfo)
        {
            bool sucess = RefreshRtcAudioCoppTopologyDefinition(rtcTagInfo);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }

            UpdateVisibilityAfeTopologyDefinition(Visibility.Visible);
            UpdateVisibilityAudioPoppTopologyDefinition(Visibility.Visible);
            sucess = RefreshRtcAfeTopologyDefinition(rtcTagInfo);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }

            sucess = RefreshRtcAudioPoppTopologyDefinition(rtcTagInfo);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }
            
            return sucess;
        }

        /// <summary>
        /// Builds the RTC COPP graph. Without a device ID, the graph comes straight from the
        /// handle's topology ID. With a device ID, the offline-style loader is used with the device
        /// and app type. A tag of another type returns false; a missing COPP handle returns true
        /// without drawing anything.
        /// </summary>
        private bool RefreshRtcAudioCoppTopologyDefinition(object rtcTagInfo)
        {
            bool sucess = true;
            if (rtcTagInfo is AudioRtcInfo)
            {
                AudioRtcInfo rtcdata = (AudioRtcInfo)rtcTagInfo;
                if (rtcdata.COPPHandle != null)
                {
                    IGraphInfo graphInfo = null;
                    AREA area = AREA.AUDIO_COPP_RX;
                    if (m_usecase == AUDIO_USECASE.RECORD)
                    {
                        area = AREA.AUDIO_COPP_TX;
                    }

                    if (!rtcdata.COPPHandle.HasDeviceId)
                    {
                        uint? topId = rtcdata.COPPHandle.GetTopologyId();
                        // A handle without a device ID is expected to carry a topology ID; reading
                        // Value on a null one throws.
                        uint topologyId = topId.Value;

                        var result = GetAdspTopologyGraphDefinition(area, topologyId, out graphInfo);
                        if (result.Result != RESULT.SUCCESS || graphInfo == null)
                        {
                            sucess = false;
                            Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get topology definition for topID: " + topologyId);
                            return sucess;
                        }

                        // TX graphs flow left to right and RX graphs flow right to left, matching
                        // the arrows set in the constructor.
                        if (area == AREA.AUDIO_COPP_TX)
                        {
                            graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
                        }
                        else if (area == AREA.AUDIO_COPP_RX)
                        {
                            graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
                        }

                        GraphControl graphControl = new GraphControl();
                        graphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);
                        graphControl.SetGraphData(graphInfo);
                        m_audioCoppGraphControl.Content = graphControl;
                        m_audioCoppTextBlock.Text = graphInfo.DisplayText;

                        // Module values are read from the RTC selection map built by
                        // RefreshRtcTopologyData, which must therefore have run first.
                        RefreshAudioRtcViewFromFeaturePlugins(graphControl, RTC_MODULE_TYPE.AV, topologyId, m_selectedAudCoppRtcIndices);
                        graphControl.Refresh();
                        // Only one icon is added in this branch, because without a device there is
                        // no channel count to use.
                        AddIconImage();
                    }
                    else
                    {
                        uint devId = rtcdata.COPPHandle.GetDeviceId().Value;
                        uint? appTypeId = rtcdata.COPPHandle.GetAppTypeId();
                        if (appTypeId == null)
                        {
                            // When the handle has no app type, a fixed default app type is used so
                            // that a COPP graph can still be looked up for the device.
                            appTypeId = Convert.ToUInt32("0x00011130", 16);
                        }

                        InitializeAudioCoppTopologyDefinition(devId, appTypeId.Value);
                    }
                }
            }
            else
            {
                sucess = false;
            }

            return sucess;
        }

        /// <summary>
        /// For each node of a built graph, it gathers the module's RTC-visible parameter IDs,
        /// points the selection map at that module and instance, reads the values, and updates the
        /// node block. With a data context, only nodes whose module matches the context's MODULE
        /// index are processed; with null, every node is.
        /// </summary>
        private void RefreshAudioRtcViewFromFeaturePlugins(GraphControl graphControl, RTC_MODULE_TYPE moduleType, uint topologyId, Dictionary<TABLE_INDEX, uint> selectedIndices, CalViewDataContext datacontext = null)
        {
            foreach (INode node in graphControl.Nodes)
            {
                IModuleDescription moduleInfo = (IModuleDescription)node.Tag;
                if (datacontext == null || datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] == moduleInfo.ModuleId)
                {
                    List<uint> paramIds = new List<uint>();
                    IModuleDefinition moduleDef;
                    // A module description without a processor ID is looked up as an ADSP module.
                    // Otherwise the processor ID is cast to DSP_TYPE.
                    if (moduleInfo.ProcId == null)
                    {
                        m_controller.GetModuleDefinition(DSP_TYPE.ADSP, moduleInfo.ModuleId, out moduleDef);
                    }
                    else
                    {
                        m_controller.GetModuleDefinition((DSP_TYPE)moduleInfo.ProcId.Value, moduleInfo.ModuleId, out moduleDef);
                    }

                    if (moduleDef != null)
                    {
                        foreach (IParamDefinition paramDef in moduleDef.ParamDefinitions)
                        {
                            // Only parameters with one of these four tool policies are read; any
                            // other policy is skipped.
                            if (paramDef.ToolPolicy == TOOL_POLICY.RTC ||
                                paramDef.ToolPolicy == TOOL_POLICY.RTC_READONLY ||
                                paramDef.ToolPolicy == TOOL_POLICY.CALIBRATION ||
                                paramDef.ToolPolicy == TOOL_POLICY.RTC_WRITEONLY)
                            {
                                paramIds.Add(paramDef.ParamId);
                            }
                        }
                    }
                    else
                    {
                        // When no module definition is known, the parameter IDs come from the
                        // online controller's RTC block definition, and the returned direction is
                        // not used.
                        DIRECTION direction;
                        IList<uint> rtcParamIds;
                        m_controller.OnlineControllerHandle.GetAlgorithmBlockDefinitionRTC(moduleInfo.ModuleId, out direction, out rtcParamIds);
                        if (rtcParamIds != null)
                        {
                            paramIds.AddRange(rtcParamIds);
                        }
                    }

                    // The selection map passed in is a shared field, so after the loop it holds
                    // the last processed node's module and instance. The indexer adds INSTANCE
                    // when the key is missing.
                    selectedIndices[TABLE_INDEX.MODULE] = moduleInfo.ModuleId;
                    if (moduleInfo.InstanceId != null)
                    {
                        selectedIndices[TABLE_INDEX.INSTANCE] = moduleInfo.InstanceId.Value;
                    }

                    Dictionary<uint, byte[]> valBytes = null;
                    GetDataRtcForSelectedModule(moduleType, selectedIndices, paramIds, out valBytes);
                    SetModuleTopologyBlock(moduleType, topologyId, selectedIndices, paramIds, moduleInfo, valBytes, node);
                }
            }
        }

        /// <summary>
        /// Builds the RTC AFE graph from the topology ID in the version 2 AFE port info of the COPP
        /// handle. In any other case nothing is drawn, the previous AFE content stays, and the
        /// result is still true.
        /// </summary>
        private bool RefreshRtcAfeTopologyDefinition(object rtcTagInfo)
        {
            bool sucess = true;
            if (rtcTagInfo is AudioRtcInfo)
            {
                AudioRtcInfo rtcdata = (AudioRtcInfo)rtcTagInfo;
                if (rtcdata.COPPHandle != null)
                {
                    if (rtcdata.COPPHandle is AudioRTCCOPPTopologyHandlesInfoV2)
                    {
                        AudioRTCCOPPTopologyHandlesInfoV2 coppHandle = (AudioRTCCOPPTopologyHandlesInfoV2)rtcdata.COPPHandle;
                        if ((coppHandle.AudioAFEPortInfo != null) && (coppHandle.AudioAFEPortInfo is AudioRTCAFEPortInfoV2))
                        {
                            AudioRTCAFEPortInfoV2 afeInfo = (AudioRTCAFEPortInfoV2)(object)coppHandle.AudioAFEPortInfo;

                            uint topologyId = afeInfo.TopologyID;

                            IGraphInfo graphInfo = null;
                            AREA area = AREA.AFE_RX;
                            if (m_usecase == AUDIO_USECASE.RECORD)
                            {
                                area = AREA.AFE_TX;
                            }
                            // A failed lookup is logged and the method returns without changing
                            // the AFE section.
                            QACTRESULT result = GetAdspTopologyGraphDefinition(area, topologyId, out graphInfo);
                            if (result.Result != RESULT.SUCCESS || graphInfo == null)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get AFE topology definition for topID: " + topologyId);
                                return sucess;
                            }

                            if (area == AREA.AFE_TX)
                            {
                                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
                            }
                            else if (area == AREA.AFE_RX)
                            {
                                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
                            }
                            else
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
                            }

                            GraphControl afeGraphControl = new GraphControl();
                            afeGraphControl.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);
                            afeGraphControl.SetGraphData(graphInfo);
                            m_afeCmnGraphControl.Content = afeGraphControl;
                            m_afeCmnTextBlock.Text = graphInfo.DisplayText;
                            // The topology ID is stored in the Tag so that EditTopology can find
                            // the topology later.
                            m_afeCmnTextBlock.Tag = topologyId;
                            RefreshAudioRtcViewFromFeaturePlugins(afeGraphControl, RTC_MODULE_TYPE.AFE, topologyId, m_selectedAfeRtcIndices);

                            afeGraphControl.Refresh();
                        }
                    }
                }
            }

            return sucess;
        }

        /// <summary>
        /// Builds the RTC POPP graph. When the handle has an app type, it uses the same app-type
        /// path as offline mode. Without one, it picks a topology only when the COPP handle is the
        /// AudioRTCCOPPHandles type.
        /// </summary>
        private bool RefreshRtcAudioPoppTopologyDefinition(object rtcTagInfo)
        {
            bool sucess = true;

            if (rtcTagInfo is AudioRtcInfo)
            {
                AudioRtcInfo rtcdata = (AudioRtcInfo)rtcTagInfo;
                if (rtcdata.POPPHandle != null)
                {
                    uint? appTypeId = rtcdata.POPPHandle.GetAppTypeId();
                    if (appTypeId != null)
                    {
                        InitializeAudioPoppTopologyDefinition(appTypeId.Value);
                    }
                    else
                    {
                        IGraphInfo graphInfo;
                        AREA area = AREA.AUDIO_POPP_RX;
                        if (m_usecase == AUDIO_USECASE.RECORD)
                        {
                            area = AREA.AUDIO_POPP_TX;
                        }

                        if (rtcdata.COPPHandle is AudioRTCCOPPHandles)
                        {
                            uint topologyId = GetPoppTopologyIdForRtcV_1_2();
                            // Success is judged only by whether a graph came back; a null graph
                            // ends the method with false.
                            GetAdspTopologyGraphDefinition(area, topologyId, out graphInfo);
                            if (graphInfo == null)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error receiving graph definition!");
                                return false;
                            }

                            if (area == AREA.AUDIO_POPP_TX)
                            {
                                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
                            }
                            else if (area == AREA.AUDIO_POPP_RX)
                            {
                                graphInfo.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
                            }
                            else
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
                            }

                            InitializeAudioPoppTopologyDefinition(area, topologyId, graphInfo);
                        }
                    }
                }
            }
            else
            {
                sucess = false;
            }

            return sucess;
        }

        /// <summary>
        /// Returns the first fixed topology ID when the controller's topology list contains a
        /// topology with that ID, and the second fixed ID otherwise.
        /// </summary>
        private uint GetPoppTopologyIdForRtcV_1_2()
        {
            uint topID = 0x00010BE4;

            IList<ITopologyDefinition> topologies;
            m_controller.GetAllTopologyDefinitions(out topologies);
            var topo = topologies.FirstOrDefault(x => x.TopologyID == topID);
            if (topo != null)
            {
                return topID;
            }

            return 0x00010C68;
        }

        /// <summary>
        /// Offline graph build after the index data is loaded. Selections are collected first so
        /// that the app types read below match the panels.
        /// </summary>
        private bool InitializeTopologyDefinitions()
        {
            CollectSelectedIndices();
            
            // The first argument passed on is the primary index value and the second is the
            // selected COPP app type. This fits the callee's parameter order (devId, apptypid)
            // whatever the local names say.
            uint apptypId = m_primaryIndices.IdxValueList[0];
            uint devId = m_selectedAudProcIndices[TABLE_INDEX.APPTYPE];
            bool sucess = InitializeAudioCoppTopologyDefinition(apptypId, devId);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }

            // The AFE and POPP sections are shown only after the COPP graph loads; after a COPP
            // failure they keep their earlier visibility.
            UpdateVisibilityAfeTopologyDefinition(Visibility.Visible);
            UpdateVisibilityAudioPoppTopologyDefinition(Visibility.Visible);
            sucess = InitializeAfeCoppTopologyDefinition();
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }
            
            // The POPP graph is chosen by the app type selected in the stream map.
            uint topid = m_selectedAudStrmIndices[TABLE_INDEX.APPTYPE];
            sucess = InitializeAudioPoppTopologyDefinition(topid);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
                return sucess;
            }

            return sucess;
        }

        /// <summary>
        /// Shows or hides the AFE border together with the arrow that joins it to COPP.
        /// </summary>
        private void UpdateVisibilityAfeTopologyDefinition(Visibility visibility)
        {
            m_afeBorder.Visibility = visibility;
            m_arrowAfeToAudCopp.Visibility = visibility;
        }

        /// <summary>
        /// Shows or hides the POPP border together with the arrow that joins COPP to it.
        /// </summary>
        private void UpdateVisibilityAudioPoppTopologyDefinition(Visibility visibility)
        {
            m_audioPoppBorder.Visibility = visibility;
            m_arrowAudCoppToAudPopp.Visibility = visibility;
        }

        /// <summary>
        /// Empties the POPP section. Clearing the Tag makes a later edit request report a missing
        /// topology ID.
        /// </summary>
        private void ClearAudioPoppTopologyDefinition()
        {
            m_audioPoppGraphControl.Content = null;
            m_audioPoppTextBlock.Text = "";
            m_audioPoppTextBlock.Tag = null;
            if (m_poppIndicesPanelViewModel != null)
            {
                m_poppIndicesPanelViewModel.ClearIndices();
            }
        }

        /// <summary>
        /// Empties the AFE section and its stored topology ID.
        /// </summary>
        private void ClearAfeCoppTopologyDefinition()
        {
            m_afeCmnGraphControl.Content = null;
            m_afeCmnTextBlock.Text = "";
            m_afeCmnTextBlock.Tag = null;
        }

        /// <summary>
        /// This loads the device-processing stage for a device and app type. The area is COPP RX
        /// for playback and COPP TX for record. The device icons are redrawn first, so they update
        /// even when the graph lookup fails.
        /// </summary>
        private bool InitializeAudioCoppTopologyDefinition(uint devId, uint apptypid)
        {
            bool ret = true;
            InitializeIcons(devId);
            IGraphInfo graphInfo = null;
            AREA area = AREA.AUDIO_COPP_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AUDIO_COPP_TX;
            }
            uint topologyId;
            // The topology ID returned with the graph is also used for the edit-button check
            // below, which runs before the graph result is tested.
            ret = GetGraphDefinition(devId, apptypid, area, out topologyId, out graphInfo);
            ITopologyDefinition topDef;

            m_controller.GetTopologyDefinition(area, topologyId, out topDef);
            // Only offline views touch the edit button: custom topologies show it and built-in
            // ones hide it.
            if ((topDef != null) && (m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE))
            {
                if (!topDef.IsCustomTopology)
                {
                    m_audioCoppTopEditBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_audioCoppTopEditBtn.Visibility = Visibility.Visible;
                }
            }

            if (!ret || graphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get topology definition for deviceID: " + devId);
                return ret;
            }
            
            GraphControl cnt = new GraphControl();
            cnt.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);
            cnt.SetGraphData(graphInfo);
            m_audioCoppGraphControl.Content = cnt;
            m_audioCoppTextBlock.Text = graphInfo.DisplayText;
            m_audioCoppTextBlock.Tag = topologyId;

            // This loader serves both modes. In RTC mode it reads RTC values with the COPP RTC
            // map, and otherwise it reads table values from the selected indices.
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshAudioRtcViewFromFeaturePlugins(cnt, RTC_MODULE_TYPE.AV, topologyId, m_selectedAudCoppRtcIndices);
            }
            else
            {
                RefreshAudioCoppViewFromFeaturePlugins(cnt);
            }

            cnt.Refresh();
            return ret;
        }

        /// <summary>
        /// Builds the offline AFE graph from the device alone, in the TX or RX area chosen by the
        /// use case.
        /// </summary>
        private bool InitializeAfeCoppTopologyDefinition()
        {
            bool ret = true;
            uint id = m_primaryIndices.IdxValueList[0];

            IGraphInfo graphInfo = null;
            AREA area = AREA.AFE_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AFE_TX;
            }
            uint topologyId;
            ret = GetGraphDefinition(id, area, out topologyId, out graphInfo);
            ITopologyDefinition topDef;

            m_controller.GetTopologyDefinition(area, topologyId, out topDef);
            // Offline only: the AFE edit button is shown for custom topologies and hidden for
            // built-in ones.
            if ((topDef != null) && (m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE))
            {
                if (!topDef.IsCustomTopology)
                {
                    m_afeTopEditBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_afeTopEditBtn.Visibility = Visibility.Visible;
                }
            }

            if (!ret || graphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get AFE topology definition for deviceID: " + id);
                return ret;
            }
            
            GraphControl cnt = new GraphControl();
            cnt.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);
            cnt.SetGraphData(graphInfo);
            m_afeCmnGraphControl.Content = cnt;
            m_afeCmnTextBlock.Text = graphInfo.DisplayText;
            m_afeCmnTextBlock.Tag = topologyId;

            // AFE values are always read from the tables here, with no RTC branch.
            RefreshAfeCoppViewFromFeaturePlugins(cnt);

            cnt.Refresh();

            return ret;
        }

        /// <summary>
        /// Finds the POPP graph for an app type in the use case's area and hands it to the shared
        /// builder below. It fails only when the lookup fails or returns no graph.
        /// </summary>
        private bool InitializeAudioPoppTopologyDefinition(uint apptypid)
        {
            bool ret = true;
            IGraphInfo graphInfo = null;

            AREA area = AREA.AUDIO_POPP_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AUDIO_POPP_TX;
            }

            uint topologyId;
            ret = GetPoppGraphDefinition(apptypid, area, out topologyId, out graphInfo);
            if (!ret || graphInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get topology definition for apptypeID: " + apptypid);
                return ret;
            }

            InitializeAudioPoppTopologyDefinition(area, topologyId, graphInfo);
            return true;
        }

        /// <summary>
        /// Shared POPP builder used by both the offline and the RTC paths. It sets the edit button,
        /// installs a new graph control, stores the topology ID, and reads values according to the
        /// calibration mode.
        /// </summary>
        private void InitializeAudioPoppTopologyDefinition(AREA area, uint topologyId, IGraphInfo graphInfo)
        {
            ITopologyDefinition topDef;

            m_controller.GetTopologyDefinition(area, topologyId, out topDef);
            if ((topDef != null) && (m_viewContext.CalibrationMode == CALMODE.CM_OFFLINE))
            {
                if (!topDef.IsCustomTopology)
                {
                    m_audioPoppTopEditBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_audioPoppTopEditBtn.Visibility = Visibility.Visible;
                }
            }

            GraphControl cnt = new GraphControl();
            cnt.OnNodeDoubleClick += new MouseDoubleClickDelegate(GraphControl_OnNodeDoubleClick);
            cnt.SetGraphData(graphInfo);
            m_audioPoppGraphControl.Content = cnt;
            m_audioPoppTextBlock.Text = graphInfo.DisplayText;
            m_audioPoppTextBlock.Tag = topologyId;

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                RefreshAudioRtcViewFromFeaturePlugins(cnt, RTC_MODULE_TYPE.AV, topologyId, m_selectedAudPoppRtcIndices);
            }
            else
            {
                RefreshAudioPoppViewFromFeaturePlugins(cnt);
            }

            cnt.Refresh();
        }

        /// <summary>
        /// Re-reads RTC values into the existing COPP graph for the module in the data context. The
        /// topology ID is taken from the context, not from the section.
        /// </summary>
        private void RefreshAudioRtcCoppView(CalViewDataContext datacontext)
        {
            var graphControl = (GraphControl)m_audioCoppGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAudioRtcViewFromFeaturePlugins(graphControl, RTC_MODULE_TYPE.AV, datacontext.TopologyId, m_selectedAudCoppRtcIndices, datacontext);
            }
        }

        private void RefreshAudioRtcAfeCmnView(CalViewDataContext datacontext)
        {
            var graphControl = (GraphControl)m_afeCmnGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAudioRtcViewFromFeaturePlugins(graphControl, RTC_MODULE_TYPE.AFE, datacontext.TopologyId, m_selectedAfeRtcIndices, datacontext);
            }
        }

        private void RefreshAudioRtcPoppView(CalViewDataContext datacontext) 
        {
            var graphControl = (GraphControl)m_audioPoppGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAudioRtcViewFromFeaturePlugins(graphControl, RTC_MODULE_TYPE.AV, datacontext.TopologyId, m_selectedAudPoppRtcIndices, datacontext);
            }
        }

        /// <summary>
        /// Each of these three methods casts the section's content to GraphControl and does nothing
        /// when no graph has been built yet.
        /// </summary>
        private void RefreshAudioCoppView(CalViewDataContext datacontext = null)
        {
            var graphControl = (GraphControl)m_audioCoppGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAudioCoppViewFromFeaturePlugins(graphControl, datacontext);
            }
        }

        private void RefreshAudioPoppView(CalViewDataContext datacontext = null)
        {
            var graphControl = (GraphControl)m_audioPoppGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAudioPoppViewFromFeaturePlugins(graphControl, datacontext);
            }
        }

        private void RefreshAfeCmnView(CalViewDataContext datacontext = null) 
        {
            var graphControl = (GraphControl)m_afeCmnGraphControl.Content;
            if (graphControl != null)
            {
                RefreshAfeCoppViewFromFeaturePlugins(graphControl, datacontext);
            }
        }

        //Refresh the display according to indices selected.
        private void RefreshAudioCoppViewFromFeaturePlugins(GraphControl graphInfo, CalViewDataContext datacontext = null)
        {
            // Panel selections are gathered again on every refresh, so values match what the
            // panels show at this moment.
            CollectSelectedIndices();
            uint tableID = 0;
            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleInfo = (IModuleDescription)node.Tag;
                if (datacontext == null || datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] == moduleInfo.ModuleId)
                {
                    m_selectedAudProcIndices[TABLE_INDEX.MODULE] = moduleInfo.ModuleId;
                    if (moduleInfo.InstanceId != null)
                    {
                        m_selectedAudProcIndices[TABLE_INDEX.INSTANCE] = moduleInfo.InstanceId.Value;
                    }

                    m_selectedAudProcGainDepIndices[TABLE_INDEX.MODULE] = moduleInfo.ModuleId;
                    if (moduleInfo.InstanceId != null)
                    {
                        m_selectedAudProcGainDepIndices[TABLE_INDEX.INSTANCE] = moduleInfo.InstanceId.Value;
                    }

                    uint audProcTblId = 0;
                    uint audProcGainDepTblId = 0;
                    uint afeTblId, audStrmTblId;
                    GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeTblId, out audStrmTblId);

                    if (moduleInfo != null)
                    {
                        Dictionary<uint,byte[]> valBytes = null;
                        List<uint> fixedModuleList = null;
                        Dictionary<TABLE_INDEX, uint> selectedIndices;
                        // Vocoder encoder/decoder modules are read from the gain-dependent table
                        // with its own selections, and all other modules from the processing
                        // table.
                        if (moduleInfo.VocoderModuleType == VOCODER_MODULE_TYPE.VOC_ENCODER_DECODER)
                        {
                            tableID = audProcGainDepTblId;
                            selectedIndices = m_selectedAudProcGainDepIndices;
                            // The parameter map key is (module ID, instance or null). For example,
                            // module 5 with INSTANCE 2 in the map gives key (5, 2); when the map
                            // has no INSTANCE key, the key is (5, null).
                            if (m_midPidMap.ContainsKey(new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcGainDepIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcGainDepIndices[TABLE_INDEX.INSTANCE] : null)))
                            {
                                GetDataForSelectedModule(tableID, m_selectedAudProcGainDepIndices,
                                                         m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcGainDepIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcGainDepIndices[TABLE_INDEX.INSTANCE] : null)],
                                                         out valBytes);
                                fixedModuleList = m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcGainDepIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcGainDepIndices[TABLE_INDEX.INSTANCE] : null)];
                            }
                        }
                        else
                        {
                            tableID = audProcTblId;
                            selectedIndices = m_selectedAudProcIndices;
                            if (m_midPidMap.ContainsKey(new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcIndices[TABLE_INDEX.INSTANCE] : null)))
                            {
                                GetDataForSelectedModule(tableID, m_selectedAudProcIndices,
                                                         m_midPidMap[
                                                             new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcIndices[TABLE_INDEX.INSTANCE] : null)
                                                             ], out valBytes);
                                fixedModuleList = m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudProcIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudProcIndices[TABLE_INDEX.INSTANCE] : null)];
                            }
                        }

                        SetModuleTopologyBlock(tableID, selectedIndices, fixedModuleList, moduleInfo, valBytes, node);
                    }
                }
            }
        }

        //Refresh the display according to indices selected.
        private void RefreshAfeCoppViewFromFeaturePlugins(GraphControl graphInfo, CalViewDataContext datacontext = null)
        {
            CollectSelectedIndices();
            uint tableID = 0;
            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleInfo = (IModuleDescription)node.Tag;
                if (datacontext == null || datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] == moduleInfo.ModuleId)
                {
                    m_selectedafeCmnIndices[TABLE_INDEX.MODULE] = moduleInfo.ModuleId;
                    if (moduleInfo.InstanceId != null)
                    {
                        m_selectedafeCmnIndices[TABLE_INDEX.INSTANCE] = moduleInfo.InstanceId.Value;
                    }

                    uint audProcTblId = 0;
                    uint audProcGainDepTblId = 0;
                    uint afeTblId, audStrmTblId;
                    GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeTblId, out audStrmTblId);

                    if (moduleInfo != null)
                    {
                        Dictionary<uint, byte[]> valBytes = null;
                        List<uint> fixedModuleList = null;
                        tableID = afeTblId;

                        if (m_midPidMap.ContainsKey(new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedafeCmnIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedafeCmnIndices[TABLE_INDEX.INSTANCE] : null)))
                        {
                            GetDataForSelectedModule(tableID, m_selectedafeCmnIndices, m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedafeCmnIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedafeCmnIndices[TABLE_INDEX.INSTANCE] : null)], out valBytes);
                                       fixedModuleList = m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedafeCmnIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedafeCmnIndices[TABLE_INDEX.INSTANCE] : null)];
                        }

                        SetModuleTopologyBlock(tableID, m_selectedafeCmnIndices, fixedModuleList, moduleInfo, valBytes, node);
                    }
                }
            }
        }

        // Refresh the display according to indices selected.
        private void RefreshAudioPoppViewFromFeaturePlugins(GraphControl graphInfo, CalViewDataContext datacontext = null)
        {
            CollectSelectedIndices();
            uint tableID = 0;
            foreach (INode node in graphInfo.Nodes)
            {
                IModuleDescription moduleInfo = (IModuleDescription)node.Tag;

                if (datacontext == null || datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE] == moduleInfo.ModuleId)
                {
                    m_selectedAudStrmIndices[TABLE_INDEX.MODULE] = moduleInfo.ModuleId;
                    if (moduleInfo.InstanceId != null)
                    {
                        m_selectedAudStrmIndices[TABLE_INDEX.INSTANCE] = moduleInfo.InstanceId.Value;
                    }

                    uint audProcTblId = 0;
                    uint audProcGainDepTblId = 0;
                    uint afeTblId, audStrmTblId;
                    GetTablesToQuery(out audProcTblId, out audProcGainDepTblId, out afeTblId, out audStrmTblId);

                    if (moduleInfo != null)
                    {
                        Dictionary<uint, byte[]> valBytes = null;
                        List<uint> fixedModuleList = null;
                        tableID = audStrmTblId;
                        if (m_midPidMap.ContainsKey(new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudStrmIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudStrmIndices[TABLE_INDEX.INSTANCE] : null)))
                        {
                            GetDataForSelectedModule(tableID, m_selectedAudStrmIndices,
                                                     m_midPidMap[
                                                         new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudStrmIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudStrmIndices[TABLE_INDEX.INSTANCE] : null)
                                                         ], out valBytes);
                            fixedModuleList = m_midPidMap[new KeyValuePair<uint, uint?>(moduleInfo.ModuleId, m_selectedAudStrmIndices.ContainsKey(TABLE_INDEX.INSTANCE) ? m_selectedAudStrmIndices[TABLE_INDEX.INSTANCE] : null)];
                        }
                        
                        SetModuleTopologyBlock(tableID, m_selectedAudStrmIndices, fixedModuleList, moduleInfo, valBytes, node);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current panel selections into the selected-index maps, which must already
        /// exist. DEVICE always comes from the primary index. The sampling-rate panel feeds every
        /// index it has into the processing map. Only APPTYPE is taken from the COPP panel (into
        /// both COPP maps) and from the POPP panel (into the stream map). The volume step panel
        /// feeds the gain-dependent map.
        /// </summary>
        private void CollectSelectedIndices()
        {
            m_selectedAudProcIndices[TABLE_INDEX.DEVICE] = m_primaryIndices.IdxValueList[0];
            m_selectedAudProcGainDepIndices[TABLE_INDEX.DEVICE] = m_primaryIndices.IdxValueList[0];

            IndicesPanelViewModel viewModel = (IndicesPanelViewModel)m_sampleRateIndicesPanel.DataContext;
            var retDic = viewModel.CollectAllSelectedIndices();

            foreach (TABLE_INDEX key in retDic.Keys)
            {
                m_selectedAudProcIndices[key] = retDic[key];
            }

            viewModel = (IndicesPanelViewModel)m_audioCoppIndicesPanel.DataContext;
            retDic = viewModel.CollectAllSelectedIndices();
            // INDICES_PANEL_INDICES holds only APPTYPE, so any other index the COPP panel reports
            // is ignored.
            List<TABLE_INDEX> audProcGainDepList = INDICES_PANEL_INDICES;
            foreach (TABLE_INDEX key in retDic.Keys)
            {
                if (audProcGainDepList.Contains(key))
                {
                    m_selectedAudProcIndices[key] = retDic[key];
                    m_selectedAudProcGainDepIndices[key] = retDic[key];
                }
            }

            // The type test lets the volume step panel be skipped when its DataContext is not an
            // index view model.
            if (m_volStepIndicesPanel.DataContext is IndicesPanelViewModel)
            {
                viewModel = (IndicesPanelViewModel)m_volStepIndicesPanel.DataContext;
                if (viewModel != null)
                {
                    retDic = viewModel.CollectAllSelectedIndices();
                    foreach (TABLE_INDEX key in retDic.Keys)
                    {
                        m_selectedAudProcGainDepIndices[key] = retDic[key];
                    }
                }
            }
            
            m_selectedafeCmnIndices[TABLE_INDEX.DEVICE] = m_primaryIndices.IdxValueList[0];
            viewModel = (IndicesPanelViewModel)m_sampleRateIndicesPanel.DataContext;
            retDic = viewModel.CollectAllSelectedIndices();
            // The AFE map takes only SAMPLERATE from the sampling-rate panel, and only when the
            // panel reports it.
            if (retDic.ContainsKey(TABLE_INDEX.SAMPLERATE))
            {
                m_selectedafeCmnIndices[TABLE_INDEX.SAMPLERATE] = retDic[TABLE_INDEX.SAMPLERATE];
            }
            
            viewModel = (IndicesPanelViewModel)m_audioPoppIndicesPanel.DataContext;
            retDic = viewModel.CollectAllSelectedIndices();

            List<TABLE_INDEX> afeCmnAndAudStrmList = INDICES_PANEL_INDICES;
            foreach (TABLE_INDEX key in retDic.Keys)
            {
                if (afeCmnAndAudStrmList.Contains(key))
                {
                    m_selectedAudStrmIndices[key] = retDic[key];
                }
            }
        }
        
        /// <summary>
        /// Returns the four table IDs to query. With instance IDs supported they are 40, 41, 42 and
        /// 43 (processing, gain-dependent, AFE, stream); without, they are 1, 2, 9 and 4. The
        /// controller is asked again on every call.
        /// </summary>
        private void GetTablesToQuery(out uint audProcTblId, out uint audProcGainDepTblId, out uint afeTblId, out uint audStrmTblId)
        {
            var isInstanceSupported = false;
            m_controller.GetIsInstanceIdsSupported(out isInstanceSupported);

            if(isInstanceSupported)
            {
                audProcTblId = 40;
                audProcGainDepTblId = 41;
                afeTblId = 42;
                audStrmTblId = 43;
            }
            else
            {
                audProcTblId = 1;
                audProcGainDepTblId = 2;
                afeTblId = 9;
                audStrmTblId = 4;
            }
        }

        /// <summary>
        /// A new POPP app type rebuilds only the POPP graph. The wait cursor is shown while it runs
        /// and reset at the end.
        /// </summary>
        private void m_audioPoppIndicesPanel_OnSelectionChanged(ComboBox sender)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            CollectSelectedIndices();

            uint topid = m_selectedAudStrmIndices[TABLE_INDEX.APPTYPE];
            bool sucess = InitializeAudioPoppTopologyDefinition(topid);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Popp Topology info!");
            }
            
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Shared by the sampling-rate and volume step panels. It re-reads COPP values into the
        /// existing graph without rebuilding it.
        /// </summary>
        private void m_sampleRateIndicesPanel_OnSelectionChanged(ComboBox sender)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            RefreshAudioCoppView();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// A new COPP app type rebuilds the COPP graph and redraws the device icons, in the same
        /// argument order as InitializeTopologyDefinitions.
        /// </summary>
        private void m_audioCoppPanel_OnSelectionChanged(ComboBox sender)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            CollectSelectedIndices();
            
            uint apptypId = m_primaryIndices.IdxValueList[0];
            uint devId = m_selectedAudProcIndices[TABLE_INDEX.APPTYPE];
            bool sucess = InitializeAudioCoppTopologyDefinition(apptypId, devId);
            if (!sucess)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to initialize Copp Topology info!");
            }
            
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Keeps the expander header text in step with its current state.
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
        /// Opens the modal topology editor for the topology whose ID is stored in the section's
        /// text block Tag, working on a clone of its definition. Once the editor closes, the whole
        /// view is reloaded with the last Refresh item. A missing Tag shows an error and stops; a
        /// missing definition does nothing.
        /// </summary>
        private void EditTopology(AREA area, TextBlock textBlock)
        {
            if (textBlock.Tag == null)
            {
                MessageBox.Show("Error getting Audio Copp topology ID!", "Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            uint topID = (uint)textBlock.Tag;
            ITopologyDefinition topDef;
            m_controller.GetTopologyDefinition(area, topID, out topDef);

           if ((topDef != null))
           {
               uint version;
               m_controller.GetTopologyDesignerVersion(out version);

               EditTopologyWindow win = new EditTopologyWindow(new TopologyDesignerController(m_controller), area, topDef.Clone(), version);
               win.Owner = Window.GetWindow(this);
               win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
               win.ShowDialog();

               // Reloading rebuilds every section, so changes to the topology show up. If Refresh
               // was never called, the stored item is null and this call does nothing.
               Refresh(m_currenntComboBox);
           }
        }

        /// <summary>
        /// Edits the AFE topology in the TX or RX area that matches the use case.
        /// </summary>
        private void m_afeTopEditBtn_Click(object sender, RoutedEventArgs e)
        {
            AREA area = AREA.AFE_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AFE_TX;
            }

            EditTopology(area, m_afeCmnTextBlock);
        }

        /// <summary>
        /// Edits the COPP topology in the TX or RX area that matches the use case.
        /// </summary>
        private void m_audioCoppTopEditBtn_Click(object sender, RoutedEventArgs e)
        {
            AREA area = AREA.AUDIO_COPP_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AUDIO_COPP_TX;
            }

            EditTopology(area, m_audioCoppTextBlock);
        }

        /// <summary>
        /// Edits the POPP topology in the TX or RX area that matches the use case.
        /// </summary>
        private void m_audioPoppTopEditBtn_Click(object sender, RoutedEventArgs e)
        {
            AREA area = AREA.AUDIO_POPP_RX;
            if (m_usecase == AUDIO_USECASE.RECORD)
            {
                area = AREA.AUDIO_POPP_TX;
            }

            EditTopology(area, m_audioPoppTextBlock);
        }
    }
}

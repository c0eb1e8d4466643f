/*
 * Implements a WPF view for browsing calibration tables and reading and writing module data for
 * the selected indices. Refresh loads the table list and device info and builds the navigation
 * tree view model, wiring its callbacks back into this view. Selecting a tree node filters that
 * table's secondary indices, builds the indices panel, and merges all chosen index values into
 * m_allSelectedIndicesWithoutPID and the PID list. It then reads each PID's payload (per volume
 * step for volume tables) and shows the calibration view. Writes go through
 * SetDataAndUpdateCalibrationView, which checks the view status, asks the user and sets each PID's
 * data; closing, switching views and batch copy call it first. A node must be selected before Get,
 * Set or batch copy can do anything, because m_curTblID, the merged selection, the PID list and
 * m_curMaxVolSteps are all set by that selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;

using obviro.mm.avt.GenericControls.PanelView.Views;

using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.Enums;
using System.Diagnostics.CodeAnalysis;
using QACT_v3.QACTView;
using System.Xml;
namespace QACT.QACTView
{
    /// <summary>
    /// Interaction logic for DatabaseView.xaml
    /// </summary>
    internal partial class DatabaseView : BaseViewWpf
    {
        /// <summary>
        /// Tag passed to Logger for entries written by this view.
        /// </summary>
        private const string LOG_TAG = "DatabaseView";
        /// <summary>
        /// Grid column that holds the navigation panel; the expander handlers change its minimum
        /// width.
        /// </summary>
        private const int NAVIGATIONVIEW_COLUMN = 0;
        /// <summary>
        /// False until the first navigation tree is built, so the first Refresh always builds the
        /// tree even when createNewTree is false.
        /// </summary>
        private bool m_isInitialized;
        /// <summary>
        /// Replaced whenever the tree is rebuilt; the old instance has its handlers removed first.
        /// </summary>
        private NavigationPanelViewModel m_navigationPanelModel;
        /// <summary>
        /// A new instance is created on each tree selection that has secondary indices, so it stays
        /// null until then and Refresh checks it before clearing.
        /// </summary>
        private IndicesPanelViewModel m_indicesPanelViewModel;
        private delegate void SetDataOperationsStatusDelegate(List<uint> pidPayloadDict);
        /// <summary>
        /// Largest volume step value among the filtered secondary indices of the selected volume
        /// table; GetPayloadForASelectedVolumeModule reads every step from 0 up to it.
        /// </summary>
        private uint m_curMaxVolSteps;
        /// <summary>
        /// Maps a table ID to the secondary index values last chosen in the indices panel for that
        /// table. IndicesItemChanged writes it, and a later selection of the same table passes it
        /// to the panel so those choices come back.
        /// </summary>
        Dictionary<uint, Dictionary<TABLE_INDEX, uint>> m_cur_tbl_Index_ID_persist_dic;
        /// <summary>
        /// The grid row removed when data operations are disabled, kept so the same row can be
        /// added back when they are enabled again.
        /// </summary>
        private RowDefinition m_DataOperationsRow;

        /// <summary>
        /// Set by the instance toggle button and passed to the navigation model on each
        /// non-rebuilding Refresh.
        /// </summary>
        protected bool m_isInstanceIdDisplayed;

       /// <summary>
       /// Shows a placeholder prompt and disables Get, Set and batch copy; they are enabled only
       /// when GetDataAndShowCalibrationView loads a view. The closing Refresh builds the tree
       /// because m_isInitialized is still false.
       /// </summary>
       public DatabaseView(Window ownerWindow, DBViewContext viewContext, IBaseController controller)
            : base(ownerWindow, viewContext, controller)
        {
            InitializeComponent();
            // Created before any tree selection, since IndicesItemChanged and the node handler
            // both read this dictionary without a null check.
            m_cur_tbl_Index_ID_persist_dic = new Dictionary<uint, Dictionary<TABLE_INDEX, uint>>();
            m_isInitialized = false;
            TextBlock tBlock = new TextBlock();
            tBlock.FontSize = 14;
            tBlock.FontWeight = FontWeights.Bold;
            tBlock.Text  = @"Please select a module to start calibration!";
            tBlock.HorizontalAlignment = HorizontalAlignment.Center;
            tBlock.VerticalAlignment = VerticalAlignment.Center;
            m_calViewContentPresenter.Content =tBlock;
            m_getButton.IsEnabled = false;
            m_setButton.IsEnabled = false;
            m_batchCopyButton.IsEnabled = false;
            Refresh(false);            
        }
        #region Interface
        /// <summary>
        /// Refreshes the tree in place after the first build; rebuilding needs Refresh(true).
        /// </summary>
        public override bool Refresh()
        {
            return Refresh(false);
        }
        /// <summary>
        /// Returns false and keeps the current tree if either the table list or the device info
        /// cannot be read; otherwise returns true. The tree is rebuilt on the first call or when
        /// createNewTree is true, and refreshed in place otherwise.
        /// </summary>
        public bool Refresh(bool createNewTree = false)
        {
            bool bRet = true;
            QACTRESULT rslt = null;
            //Fill Data to the Controller.
            rslt = m_controller.GetTableList(out m_curCalDataTblList);
            if (rslt.Result != RESULT.SUCCESS)
            {
                return false;
            }

            // The same layout info is shared with the navigation model here and with each indices
            // model created on selection.
            m_layoutInfo = new DatabaseViewLayoutInfo(m_curCalDataTblList);
            rslt = m_controller.GetAllDeviceInfo(out m_curDevInfoList);
            if (rslt.Result != RESULT.SUCCESS)
            {
                return false;
            }

            if (!m_isInitialized || createNewTree)
            {
                #region initialize navigation view

                // Handlers are removed from the old model before it is dropped, so it no longer
                // calls back into this view.
                if (m_navigationPanelModel != null)
                {
                    m_navigationPanelModel.GetIndexName -= NavigationPanelModel_GetIndexName;
                    m_navigationPanelModel.GetModuleName -= NavigationPanelModel_GetModuleName;
                    m_navigationPanelModel.GetSecondaryIndices -= NavigationPanelModel_GetSecondaryIndices;
                    m_navigationPanelModel.NavigationTreeNodeSeletected -= NavigationPanelModel_NavigationTreeNodeSeletected;
                    m_navigationPanelModel.GetAdvancedModules -= GetAdvancedOnlyModuleListForADevTopology;
                    m_navigationPanelModel.SetDataToACDB -= SetDataAndUpdateCalibrationView;
                    m_navigationPanelModel = null;
                }

                m_navigationPanelModel = new NavigationPanelViewModel(m_layoutInfo, false, false);
                m_navigationPanelModel.GetIndexName += NavigationPanelModel_GetIndexName;
                m_navigationPanelModel.GetModuleName += NavigationPanelModel_GetModuleName;
                m_navigationPanelModel.GetSecondaryIndices += NavigationPanelModel_GetSecondaryIndices;
                m_navigationPanelModel.NavigationTreeNodeSeletected += NavigationPanelModel_NavigationTreeNodeSeletected;
                m_navigationPanelModel.GetAdvancedModules += GetAdvancedOnlyModuleListForADevTopology;
                m_navigationPanelModel.SetDataToACDB += SetDataAndUpdateCalibrationView;
                // Handlers are attached before the model is filled, so callbacks raised while it
                // is filled reach this view.
                m_navigationPanelModel.UpdateNavigationPanelViewModel(m_curCalDataTblList);
                m_navigationPanel.DataContext = m_navigationPanelModel;

                // The toggle is only ever made visible here; it stays visible after later
                // rebuilds.
                if (m_isInstanceIdsSupported)
                {
                    m_instanceToggleButton.Visibility = Visibility.Visible;
                }
                m_isInitialized = true;
                #endregion
            }
            else
            {
                // When the in-place refresh returns true, the indices panel is emptied and the
                // calibration view removed; with false both stay as they were.
                if (m_navigationPanelModel.RefreshNavigationPanelViewModel(m_curCalDataTblList, false,m_isInstanceIdDisplayed))
                {
                    if (m_indicesPanelViewModel != null)
                    {
                        m_indicesPanelViewModel.ClearIndices();
                    }

                    if (m_controller.CalibrationViewManager != null)
                    {
                        m_calViewContentPresenter.Content = null;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// Offers to save unsaved data but ignores the answer, so closing always goes ahead.
        /// </summary>
        public override bool Close()
        {
            SetDataAndUpdateCalibrationView(false);
            return true;
        }
        /// <summary>
        /// Returns false only when the user chooses Yes on the invalid-data prompt or no PID data
        /// is available to set; the caller uses this to decide whether to leave the view.
        /// </summary>
        public override bool GetViewSwitchStatus()
        {
            return SetDataAndUpdateCalibrationView(false);
        }
        #endregion
        #region  NavigationPanel Interactions
        /// <summary>
        /// Also used by the indices panel. The controller's status is ignored and whatever name it
        /// writes to the out value is returned.
        /// </summary>
        private string NavigationPanelModel_GetIndexName(TABLE_INDEX indexType, uint indexValue)
        {
            string retStr = "";
            m_controller.GetIndexName(indexType, indexValue, out retStr);
            return retStr;
        }
        private string NavigationPanelModel_GetModuleName(uint tblID, Indices idx)
        {
            string retStr = "";

            m_controller.GetModuleName(tblID,idx,out retStr);
            return retStr;
        }
        /// <summary>
        /// Reduces the controller result to a bool for the navigation model; the list passed by ref
        /// is filled by the controller.
        /// </summary>
        private bool NavigationPanelModel_GetSecondaryIndices(uint tblID, PrimaryIndices primeIdx, ref List<SecondaryIndices> secIdxList)
        {
            QACTRESULT rslt = m_controller.GetSecondaryIndices(tblID, primeIdx, ref secIdxList);

            if (rslt.Result == RESULT.SUCCESS)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Runs when a tree node is picked. It fetches all secondary index sets under the primary
        /// indices, keeps those that match the secondary values picked in the tree, builds the
        /// indices panel, merges every selected value into the shared selection, builds the PID
        /// list and loads the calibration view.
        /// </summary>
        private void NavigationPanelModel_NavigationTreeNodeSeletected(uint tableID, PrimaryIndices selectedPrmryIndices, Dictionary<TABLE_INDEX, uint> selectedPrmryIndicesDic, Dictionary<TABLE_INDEX, uint> selectedSndryIndicesDic)
        {
            List<SecondaryIndices> retSndryIdxList = null;
            //Get All the Secondary Indices for a Selected Primary Indices
            m_controller.GetSecondaryIndices(tableID, selectedPrmryIndices,
                ref retSndryIdxList);
            // With no secondary index sets nothing changes: the previous table, selection and view
            // stay.
            if (retSndryIdxList != null && retSndryIdxList.Count > 0)
            {
                // Set before the calibration view is loaded, because GetDataAndShowCalibrationView
                // reads the current table from this field.
                m_curTblID = tableID;
                #region Make sure only the full matched SIs can be created to list for retSndryIdxList
                List<SecondaryIndices> retSndryIdxListForCreatingUIOnly = new List<SecondaryIndices>();
                if (selectedSndryIndicesDic != null  && selectedSndryIndicesDic.Count >0)
                {
                    // Maps a position in IdxValueList to the value the tree requires there. Index
                    // types whose position cannot be found are skipped and do not filter. Example:
                    // tree value 5 at position 1 keeps only sets whose IdxValueList[1] is 5.
                    Dictionary<int, uint> seq_to_siValue_dic = new Dictionary<int, uint>();
                    int seqdex = -1;
                    foreach (TABLE_INDEX ti in selectedSndryIndicesDic.Keys)
                    {
                        seqdex = -1;
                        if( GetIDIndexSequenceBasedOnIndexType(tableID, ti ,false, out seqdex))
                        {
                            seq_to_siValue_dic.Add(seqdex, selectedSndryIndicesDic[ti]);
                        }
                    }
                    bool bFullMatch;
                    foreach (SecondaryIndices si in retSndryIdxList)
                    {
                        bFullMatch = true;
                        foreach (int seq in seq_to_siValue_dic.Keys)
                        {
                            if (si.IdxValueList[seq] != seq_to_siValue_dic[seq])
                            {
                                bFullMatch = false;
                                break;
                            }
                        }
                        if (bFullMatch)
                        {
                            retSndryIdxListForCreatingUIOnly.Add(si);
                        }
                    }
                }
                else
                {
                    // With no secondary values picked in the tree, every set is kept; the same
                    // list instance is used.
                    retSndryIdxListForCreatingUIOnly = retSndryIdxList;
                }
                #endregion
                
                // Each selection gets a new indices model; it shares the navigation model's
                // index-name handler and its SetDataToACDB event leads to the same save routine.
                m_indicesPanelViewModel = new IndicesPanelViewModel(m_layoutInfo);

                m_indicesPanelViewModel.GetIndexName += NavigationPanelModel_GetIndexName;
                m_indicesPanelViewModel.IndicesItemChanged += IndicesPanelViewModel_IndicesItemChanged;
                m_indicesPanelViewModel.SetDataToACDB += SetDataAndUpdateCalibrationView;


                #region Max Vol Step Logic
                bool bUnderTableVol = false;
                bool bUnderAudioBasedVol = false;
                IsCurrentSelectedModuleUnderVolumeTable(ref bUnderTableVol, ref bUnderAudioBasedVol);
                if (bUnderTableVol)
                {
                    // Reset only for volume tables; on the non-volume path the old value is left
                    // but is not read.
                    m_curMaxVolSteps = 0;
                    int seqdex = -1;
                    if (bUnderAudioBasedVol)
                    {
                        GetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.AUD_VOL_STEP, false, out seqdex);
                    }
                    else
                    {
                        GetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.VOC_VOL_STEP, false, out seqdex);
                    }
                    // If the step key has no position, the maximum stays 0 and only step 0 is read
                    // later. Example: kept sets with steps 0 to 15 give 15, so 16 steps are read.
                    if (seqdex != -1)
                    {
                        foreach (SecondaryIndices si in retSndryIdxListForCreatingUIOnly)
                        {
                            if (si.IdxValueList[seqdex] > m_curMaxVolSteps)
                            {
                                m_curMaxVolSteps = si.IdxValueList[seqdex];
                            }
                        }
                    }
                }
                #endregion

                Dictionary<TABLE_INDEX, uint> persist_index_dic = null;
                // Leaves null when this table has no saved panel choices; null is passed on as is.
                m_cur_tbl_Index_ID_persist_dic.TryGetValue(tableID, out persist_index_dic);

                // The volume flag is passed on so the panel can treat this table as a volume
                // table.
                m_indicesPanelViewModel.UpdateViewModel(
                    tableID, 
                    retSndryIdxListForCreatingUIOnly,
                     persist_index_dic,
                     bUnderTableVol);
       
                m_indicesPanel.DataContext = m_indicesPanelViewModel;
                //Fill All the indices & values to m_allSelectedIndicesWithoutPID. It is the complete data here.
                m_allSelectedIndicesWithoutPID.Clear();
                // Values are written in order primary, tree secondary, then panel choices, so a
                // later source wins for the same key. The primary dictionary is read without a
                // null check, while the secondary one may be null.
                foreach (TABLE_INDEX tIdx in selectedPrmryIndicesDic.Keys)
                {
                    m_allSelectedIndicesWithoutPID[tIdx] = selectedPrmryIndicesDic[tIdx];
                }
                if (selectedSndryIndicesDic!= null)
                {
                    foreach (TABLE_INDEX tIdx in selectedSndryIndicesDic.Keys)
                    {
                        m_allSelectedIndicesWithoutPID[tIdx] = selectedSndryIndicesDic[tIdx];
                    }
                }
                // The panel's current choices, including any restored from the saved dictionary,
                // override the tree's values for the same index.
                if (m_indicesPanelViewModel.CurSelectedIndices_dic.Count > 0)
                {
                    foreach (TABLE_INDEX tIdx in m_indicesPanelViewModel.CurSelectedIndices_dic.Keys)
                    {
                        m_allSelectedIndicesWithoutPID[tIdx] = m_indicesPanelViewModel.CurSelectedIndices_dic[tIdx];
                    }
                }

                //================for pid
                m_pIDListForSelectedModule.Clear();
                int pidSeq = 0;
                // The PID list comes from the filtered secondary indices at the PARAM
                // position, in the order first seen and without duplicates. If the table has no
                // such key, the list stays empty and no per-PID data is read.
                bool bPIndexExists = GetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.PARAM, false, out pidSeq);
                
                if (bPIndexExists)
                {
                    foreach (SecondaryIndices sndryidx in retSndryIdxListForCreatingUIOnly)
                    {
                        uint pid = sndryidx.IdxValueList[pidSeq];
                        if (!m_pIDListForSelectedModule.Contains(pid))
                        {
                            m_pIDListForSelectedModule.Add(pid);
                        }
                    }
                }
                #region Set Calibration View
                // Uses the table ID, merged selection, PID list and volume maximum that this
                // handler has just set.
                GetDataAndShowCalibrationView();
                #endregion
            }
        }

        /// <summary>
        /// Adds to the list the module IDs that a device topology marks as shown only in the
        /// advanced view: children of the topology definition without an inBasicView attribute. A
        /// null or empty selection returns without touching the list, and table IDs not listed
        /// below leave it unchanged.
        /// </summary>
        private void GetAdvancedOnlyModuleListForADevTopology(uint tblID, Dictionary<TABLE_INDEX, uint> selectedNavIndices, 
            ref List<uint> advancedOnlyModuleList)
        {
            if (selectedNavIndices == null || selectedNavIndices.Keys.Count ==0)
            {
                return;
            }
            // Entries already in a list supplied by the caller are kept; new IDs are appended
            // without duplicates.
            if ( advancedOnlyModuleList == null)
            {
                advancedOnlyModuleList = new List<uint>();
            }

            uint devID;
            switch (tblID)
            {
                case 1:
                case 2:
                case 40:
                case 41:
                    {
                        // The selection must hold DEVICE and CALIDX_PKEY_7 for these tables; a
                        // missing key throws from the indexer.
                        devID = selectedNavIndices[TABLE_INDEX.DEVICE];
                        uint topoIdx = selectedNavIndices[TABLE_INDEX.CALIDX_PKEY_7];
                        DeviceProperties devProp = m_curDevInfoList.Find(x => x.DeviceId == devID);
                        if (devProp == null)
                        {
                            break;
                        }
                        // The selected index picks one topology from the device's audio
                        // topologies, and its TopologyId is used to fetch the definition.
                        AudioTopology topo = devProp.GetAudioTopology().GetAudioTopology(topoIdx);
                        uint topoID = topo.TopologyId;
                        AREA curArea = AREA.AUDIO_COPP_RX;
                        // The device's direction picks the RX or TX area; anything other than TX
                        // is treated as RX.
                        if (devProp.GetDirection() == ResourcesLibrary.DIRECTION.TX)
                        {
                            curArea = AREA.AUDIO_COPP_TX;
                        }

                        XmlNode topoDefNode = null;
                        // The result status is not checked; only whether a definition node came
                        // back decides what happens next.
                        QACTRESULT rslt = m_controller.GetTopologyDefinition(devID, curArea, topoID, out topoDefNode);
                        if (topoDefNode != null)
                        {
                            // Definitions carrying a NewAdded attribute contribute no modules.
                            if (topoDefNode.Attributes["NewAdded"] == null)
                            {
                                foreach (XmlNode node in topoDefNode)
                                {
                                    if (node.Attributes["inBasicView"] == null)
                                    {
                                        // Each child must carry an ID attribute; its text is
                                        // turned into a module ID by ConvertIDStrToUInt32.
                                        uint pID = ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value);
                                        if (!advancedOnlyModuleList.Contains(pID))
                                        {
                                            advancedOnlyModuleList.Add(pID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case 5:
                case 6:
                case 18:
                case 23:
                case 24:
                case 46:
                case 47:
                    {
                        // For these tables the values under CALIDX_PKEY_2 and CALIDX_PKEY_3 are
                        // used as device IDs, and both devices' voice topologies are scanned.
                        uint voiceTopoIdx = selectedNavIndices[TABLE_INDEX.CALIDX_PKEY_2];
                        uint volumeTopoIdx = selectedNavIndices[TABLE_INDEX.CALIDX_PKEY_3];

                        foreach (var topoIdx in new List<uint>{ voiceTopoIdx, volumeTopoIdx })
                        {
                            uint devIDIdx = topoIdx;

                            // A value that matches no known device is skipped, and the other one
                            // is still processed. If both values are equal, the same device is
                            // scanned twice and the duplicate check keeps the list free of
                            // repeats.
                            var devProp = m_curDevInfoList.Find(x => x.DeviceId == devIDIdx);
                            if (devProp == null)
                            {
                                continue;
                            }
                            {
                                // Voice uses the device's single voice topology, unlike the audio
                                // case, which picks one by index.
                                uint topoID = devProp.GetVoiceTopology().TopologyId;
                                AREA curArea = AREA.VOICE_COPP_RX;
                                if (devProp.GetDirection() == ResourcesLibrary.DIRECTION.TX)
                                {
                                    curArea = AREA.VOICE_COPP_TX;
                                }
                                XmlNode topoDefNode = null;
                                QACTRESULT rslt = m_controller.GetTopologyDefinition(devIDIdx, curArea, topoID, out topoDefNode);
                                if (topoDefNode != null)
                                {
                                    if (topoDefNode.Attributes["NewAdded"] == null)
                                    {
                                        foreach (XmlNode node in topoDefNode)
                                        {
                                            if (node.Attributes["inBasicView"] == null)
                                            {
                                                uint pID = ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value);
                                                if (!advancedOnlyModuleList.Contains(pID))
                                                {
                                                    advancedOnlyModuleList.Add(pID);
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs when the user changes a value in the indices panel. Each changed value goes into
        /// the shared selection and into the saved choices for the current table, and then the
        /// calibration view is reloaded for the new selection.
        /// </summary>
        private void IndicesPanelViewModel_IndicesItemChanged(Dictionary<TABLE_INDEX, uint> selectedSndryIndicesDic)
        {

            foreach (TABLE_INDEX tIdx in selectedSndryIndicesDic.Keys)
            {
                m_allSelectedIndicesWithoutPID[tIdx] = selectedSndryIndicesDic[tIdx];


                uint tableID = m_curTblID;
                Dictionary<TABLE_INDEX, uint> persist_index_dic = null;
                // The per-table dictionary is created on the first change for that table and then
                // reused across later selections of it.
                if (!m_cur_tbl_Index_ID_persist_dic.TryGetValue(tableID, out persist_index_dic))
                {
                    persist_index_dic = new Dictionary<TABLE_INDEX, uint>();
                    m_cur_tbl_Index_ID_persist_dic.Add(tableID, persist_index_dic);
                }
                persist_index_dic[tIdx] = selectedSndryIndicesDic[tIdx];
            }

            GetDataAndShowCalibrationView();
        }

        /// <summary>
        /// Checks the calibration view status for the current selection and, when there are unsaved
        /// edits, writes each PID's payload for the selection. With settingData true (Set button)
        /// it writes without asking; with false it asks first. Returns false only on Yes at the
        /// invalid-data prompt or when no PID data is available; every other path, including failed
        /// writes and exceptions, returns true.
        /// </summary>
        private bool SetDataAndUpdateCalibrationView(bool settingData)
        {
            try
            {
                CALVIEW_STATUS status;

                m_controller.CalibrationViewManager.GetCalibrationViewStatus(m_viewContext.CalibrationMode, m_allSelectedIndicesWithoutPID,
                  out status);
                // Yes returns false so the caller stays on the data; No skips any write and
                // returns true at the end.
                if (status == CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    string message = @"Invalid data!";
                    MessageBoxResult rslt = MessageBox.Show(message + "\r\n" +
                        " -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.", "There is invalid data!!" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo, MessageBoxImage.Hand);

                    if (rslt == MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
                else if (status == CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    bool setDataForMe = false;
                    // Only the Set button passes true, so closing, switching, batch copy and the
                    // model events all ask before writing.
                    if (!settingData)
                    {
                        MessageBoxResult rslt = MessageBox.Show("Data for this selected module has been modified. \r\n" +
                            @"Do you want to set the modified data?", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                        MessageBoxButton.YesNo);
                        if (rslt == MessageBoxResult.Yes)
                        {
                            setDataForMe = true;
                        }
                        else
                        {
                            setDataForMe = false;
                        }
                    }
                    else
                    {
                        setDataForMe = true;
                    }

                    if (setDataForMe)
                    {
                        #region Actually hanle Setting Data here
                        bool audioBasedVol = false;
                        bool underVolTable = false;
                        // Picks the non-volume or volume write path below.
                        IsCurrentSelectedModuleUnderVolumeTable(ref underVolTable, ref audioBasedVol);
                        uint tableID = m_curTblID;

                        bool allSet = true;
                        StringBuilder messageString = new StringBuilder();

                        QACTRESULT rslt = null;
                        IModuleData retData;
                        // The module data comes from the calibration view manager, for the current
                        // mode and merged selection.
                        rslt = m_controller.CalibrationViewManager.GetModuleData(m_viewContext.CalibrationMode, m_allSelectedIndicesWithoutPID, out retData);
                        if (rslt.Result == RESULT.SUCCESS)
                        {
                            // Each PID is written with its own index set: a copy of the selection
                            // with PARAM set to that PID. The shared selection is never changed.
                            if (!underVolTable)
                            { 
                                #region Normal Module
                            Dictionary<uint, byte[]> allPIDData = null;
                            retData.GetAllPIDData(out allPIDData);
                            if (allPIDData == null)
                            {
                                MessageBox.Show(@"Cannot set data for this node. Please check log file for details.", "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                return false;
                            }

                            // The log text lists the table, every selected index value, then one
                            // line per PID.
                            messageString.Append("Set data for: [" + ConverterUtils.ConvertIDUInt32ToStr(m_curTblID) + @"]");
                            foreach (uint idValue in m_allSelectedIndicesWithoutPID.Values)
                            {
                                messageString.Append(@"[" + ConverterUtils.ConvertIDUInt32ToStr(idValue) + @"] ");
                            }
                            messageString.AppendLine();
                            foreach (uint pid in allPIDData.Keys)
                            {
                                messageString.Append(@"PID: [" + ConverterUtils.ConvertIDUInt32ToStr(pid) + "]: ");

                                Dictionary<TABLE_INDEX, uint> idxDic = new Dictionary<TABLE_INDEX, uint>(m_allSelectedIndicesWithoutPID);
                                idxDic.Add(TABLE_INDEX.PARAM, pid);
                                Indices idx = new Indices(idxDic);
                                byte[] data = null;
                                if (allPIDData.TryGetValue(pid, out data))
                                {
                                    if (m_controller.SetData(tableID, idx, data).Result == RESULT.SUCCESS)
                                    {
                                        // Only payloads under 10000 bytes are logged as hex;
                                        // larger ones log an empty line. Example: a 12-byte
                                        // payload appears as its hex string.
                                        if (data.Length < 10000)
                                        {
                                            messageString.Append(ConverterUtils.ConvertBytesToHexString(data) + "\r\n");
                                        }
                                        else
                                        {
                                            messageString.Append("\r\n");
                                        }
                                    }
                                    else
                                    {
                                        allSet = false;
                                        messageString.Append(@"Failed to set data." + "\r\n");
                                    }

                                }
                            }
                            #endregion
                            }
                            else if (retData is IVolumeModuleData)
                            {
                                #region Volume Module
                                // The volume data is keyed by volume step, then by PID. This path
                                // adds nothing to the log text, so its log entry carries only the
                                // title.
                                IVolumeModuleData volData = (IVolumeModuleData)retData;
                                Dictionary<uint, Dictionary<uint, byte[]>> PIDPayload_DictionaryOfDicts;
                                volData.GetAllPIDData(out PIDPayload_DictionaryOfDicts);
                                foreach (uint volStep in PIDPayload_DictionaryOfDicts.Keys)
                                {
                                    Dictionary<uint, byte[]> pidDict = PIDPayload_DictionaryOfDicts[volStep];
                                    foreach (uint pid in pidDict.Keys)
                                    {
                                        //Convert the individual dictionary into a usable indices key
                                        Dictionary<TABLE_INDEX, uint> idxDic = new Dictionary<TABLE_INDEX, uint>(m_allSelectedIndicesWithoutPID);
                                        Indices idx = new Indices(idxDic);
                                        byte[] data = null;
                                        if (pidDict.TryGetValue(pid, out data))
                                        {
                                            // underVolTable is always true in this branch, so the
                                            // step key is always set; it is AUD_VOL_STEP or
                                            // VOC_VOL_STEP, the same key used when the data is
                                            // read.
                                            idxDic.Add(TABLE_INDEX.PARAM, pid);
                                            if (underVolTable)
                                            {
                                                if (audioBasedVol)
                                                {
                                                    idxDic[TABLE_INDEX.AUD_VOL_STEP] = volStep;
                                                }
                                                else
                                                {
                                                    idxDic[TABLE_INDEX.VOC_VOL_STEP] = volStep;
                                                }
                                            }

                                            if (m_controller.SetData(tableID, idx, data).Result != RESULT.SUCCESS)
                                            {
                                                allSet = false;
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                // Module data that is neither the normal kind nor volume data
                                // counts as a failed write.
                                allSet = false;
                            }
                        }
                        else
                        {
                            allSet = false;
                        }
                        // Only after every write succeeds are the UI persist data saved and the
                        // manager told that setting is complete. A failure to save the UI data is
                        // only added to the log text, and the entry is still logged as successful.
                        if (allSet)
                        {
                            byte[] uiData = null;
                            retData.GetCalViewUIPersistData(out uiData);
                            if (uiData != null)
                            {
                                // UI persist data is stored under the selection alone, without a
                                // PID or step.
                                Dictionary<TABLE_INDEX, uint> idxDic = new Dictionary<TABLE_INDEX, uint>(m_allSelectedIndicesWithoutPID);
                                Indices idx = new Indices(idxDic);
                              if (m_controller.SetCalViewUIPersistData(tableID, idx, uiData).Result != RESULT.SUCCESS)
                                {
                                    messageString.Append("Failed to set UI meta data.");
                                }
                            }
                            m_controller.CalibrationViewManager.SetDataComplete(m_viewContext.CalibrationMode, m_allSelectedIndicesWithoutPID);
                            UpdateLogWindow("'Set Data' was successful", messageString.ToString(), LogMsgTypes.Information);
                        }
                        else
                        {
                            // On any failure SetDataComplete is not called, and the log keeps
                            // whatever text was built.
                            UpdateLogWindow("'Set Data' was failed", messageString.ToString(), LogMsgTypes.Error);
                        }
                        #endregion
                    }
                }
                else if(settingData)
                {
                    UpdateLogWindow("Nothing is set since there is no data changed from UI.", LogMsgTypes.Information);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the method still returns true.
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to set data as Ecnountered Exception = " + ex.Message, ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Shows the usage label when the module is in m_DisabledModuleList and hides it otherwise,
        /// including when that list is null.
        /// </summary>
        public void SetModuleUsage(uint moduleID)
        {
            try
            {
                if (m_DisabledModuleList != null && m_DisabledModuleList.Contains(moduleID))
                {
                    m_moduleUsageLabel.Visibility = Visibility.Visible; 
                }
                else
                {
                    m_moduleUsageLabel.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the payloads for the current table and selection and asks the calibration view
        /// manager for a view, which replaces the content area. It stores the topology ID in the
        /// view context before the view is requested, and switches to the wait cursor for the
        /// duration.
        /// </summary>
        private void GetDataAndShowCalibrationView()
        {
            //handle the waiting cursor
            Cursor = Cursors.Wait;
            QACTRESULT rslt = null;
            try
            {
                uint tableID = m_curTblID;
                // If no payload dictionary is returned, this result is never replaced and
                // retCalView stays null, so the error text shows this lookup's message.
                rslt = m_controller.GetTopologyIDfromTableandIndices(tableID, new Indices(m_allSelectedIndicesWithoutPID), out m_curTopologyId);
                m_viewContext.TopologyId = m_curTopologyId;

                ICalViewControl retCalView = null;
                #region Get Calibration View based on the PID selected.
                bool bUnderTableVol = false;
                bool bUnderAudioBasedVol = false;
                IsCurrentSelectedModuleUnderVolumeTable(ref bUnderTableVol, ref bUnderAudioBasedVol);
                // Volume tables are read per step and per PID; other modules are read per PID
                // only.
                if (bUnderTableVol)
                {
                    Dictionary<uint, Dictionary<uint, byte[]>> PIDPayload_DictionaryOfDicts = GetPayloadForASelectedVolumeModule(bUnderAudioBasedVol);
                    if (PIDPayload_DictionaryOfDicts != null)
                    {
                        VolumeModuleData modeData = new VolumeModuleData(PIDPayload_DictionaryOfDicts);
                        rslt = m_controller.CalibrationViewManager.GetADSPCalibrationView(m_viewContext,
                                 m_allSelectedIndicesWithoutPID, modeData, out retCalView);                         
                    }
                }
                else
                {
                        Dictionary<uint, byte[]> PIDPayload_Dictionary = GetPayloadForASelectedModule();
                        if (PIDPayload_Dictionary != null)
                        {
                            ModuleData modeData = new ModuleData(PIDPayload_Dictionary);
                             rslt = m_controller.CalibrationViewManager.GetADSPCalibrationView(m_viewContext, 
                                 m_allSelectedIndicesWithoutPID,    modeData, out retCalView);
                        }
                }
                #endregion

                // Success enables Get, Set and batch copy (never disabled again here), shows the
                // new view and updates the usage label for the selected module.
                if (rslt != null && rslt.Result == RESULT.SUCCESS && retCalView != null)
                {
                    if (!m_getButton.IsEnabled)
                    {
                        m_getButton.IsEnabled = true;
                    }
                    if (!m_setButton.IsEnabled)
                    {
                        m_setButton.IsEnabled = true;
                    }
                    if (!m_batchCopyButton.IsEnabled)
                    {
                        m_batchCopyButton.IsEnabled = true;
                    }
                    m_calViewContentPresenter.Content = null;
                    m_calViewContentPresenter.Content = retCalView.GetCalibrationView();
                    // The selection must contain MODULE; if it does not, the indexer throws and
                    // the catch below shows the generic error.
                    SetModuleUsage(m_allSelectedIndicesWithoutPID[TABLE_INDEX.MODULE]);
                }
                else
                {
                    // Any failure replaces the content with a red error line carrying the last
                    // result's message.
                    TextBlock tBlock = new TextBlock();
                    tBlock.FontSize = 14;
                    tBlock.FontWeight = FontWeights.Bold;
                    tBlock.Foreground = new SolidColorBrush(Colors.Red);
                    tBlock.Text = @"Error: " + rslt.Message;
                    tBlock.HorizontalAlignment = HorizontalAlignment.Center;
                    tBlock.VerticalAlignment = VerticalAlignment.Center;
                    m_calViewContentPresenter.Content = tBlock;
                }
            }
            catch (Exception ex)
            {
                string message = "Unknown error for getting data!\r\n";
                MessageBox.Show(message, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK, MessageBoxImage.Hand);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, message + ex.Message, ex.StackTrace);
            }
            finally
            {
                // The cursor is restored even when an exception was caught.
                Cursor = null;
            }
        }



        /// <summary>
        /// Routine to handle correctly sorting the returned PIDs based on the volume index
        /// Necessary because some topologies are shared across multiple volumes, and when a set
        /// occurs, all data must be provided for the full range of volume steps.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, byte[]>> GetPayloadForASelectedVolumeModule(bool forAudio)
        {
            // Reads every PID at every volume step and groups the payloads by step, then by PID.
            // Steps whose reads all fail get no entry. Example: a maximum of 3 with 2 PIDs gives
            // up to 8 reads, for steps 0, 1, 2 and 3.
            Dictionary<uint, Dictionary<uint, byte[]>> curVol_curPID_payload_dict = new Dictionary<uint, Dictionary<uint, byte[]>>();
            uint[] steps;            
            // uint.MaxValue plus one would not fit a uint, so that value is read as a single step.
            if (m_curMaxVolSteps == uint.MaxValue)
            {
                steps = new uint[1] {m_curMaxVolSteps};
            }
            else
            {
                steps= new uint[m_curMaxVolSteps + 1];
                for (int q = 0; q < m_curMaxVolSteps + 1; q++)
                {
                    steps[q] = (uint)q;
                }
            }
            foreach (uint volStep in steps) 
            {
                // One log entry is written per step; failed reads are logged with the Information
                // type as well.
                StringBuilder messageString = new StringBuilder();
                bool allSet = true;
                messageString.Append("Data received for: [" + ConverterUtils.ConvertIDUInt32ToStr(m_curTblID) + "]");
                foreach (uint idValue in m_allSelectedIndicesWithoutPID.Values)
                {
                    messageString.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(idValue) + "] ");
                }
                messageString.AppendLine();

                foreach (uint pid in m_pIDListForSelectedModule)
                {
                    string pidStr = ConverterUtils.ConvertIDUInt32ToStr(pid);
                    messageString.Append("PID: [" + pidStr + "]: ");
                    #region NewIndices

                    // The PID and volume-step keys are added to a copy, so the shared selection
                    // dictionary never holds a PID. Add would throw if the selection already
                    // contained PARAM.
                    Dictionary<TABLE_INDEX, uint> dic_for_inPlaceIndices = new Dictionary<TABLE_INDEX, uint>(m_allSelectedIndicesWithoutPID);
                    dic_for_inPlaceIndices.Add(TABLE_INDEX.PARAM, pid);
                    // Audio-based volume tables use AUD_VOL_STEP as the step key and the others
                    // use VOC_VOL_STEP. This must match the key used to compute m_curMaxVolSteps
                    // and the key used when the data is set.
                    if (forAudio)
                    {
                        dic_for_inPlaceIndices[TABLE_INDEX.AUD_VOL_STEP] = volStep; 
                    }
                    else
                    {
                        dic_for_inPlaceIndices[TABLE_INDEX.VOC_VOL_STEP] = volStep;
                    }
                    Indices inPlaceIndices = new Indices(dic_for_inPlaceIndices);
#endregion

                    byte[] data;

                    QACTRESULT rslt = m_controller.GetData(m_curTblID, inPlaceIndices, out data);
                    if (rslt.Result == RESULT.SUCCESS)
                    {
                        if (!curVol_curPID_payload_dict.ContainsKey(volStep))
                        {
                            curVol_curPID_payload_dict.Add(volStep, new Dictionary<uint, byte[]>());
                        }
                        // The PID list holds each PID once, so this Add never meets a duplicate
                        // key within a step.
                        curVol_curPID_payload_dict[volStep].Add(pid, data);

                        if (data.Length < 10000)
                        {
                            messageString.Append(ConverterUtils.ConvertBytesToHexString(data) + "\r\n");
                        }
                        else
                        {
                            messageString.Append("\r\n");
                        }
                    }
                    else
                    {
                        allSet = false;
                        messageString.Append("No data received.\r\n");                        
                    }                    
                }

                if (allSet)
                {
                    UpdateLogWindow("'Get Data' was successful", messageString.ToString(), LogMsgTypes.Information);
                }
                else
                {
                    UpdateLogWindow("'Get Data' was failed", messageString.ToString(), LogMsgTypes.Information);
                }
            }
            return curVol_curPID_payload_dict;
        }

        /// <summary>
        /// Rereads data from the controller and rebuilds the view without first checking for
        /// unsaved edits.
        /// </summary>
        private void m_getButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_curTblID == 0)//means no data selected
            {
                MessageBox.Show("Please select a module!!", "Warning");
                return;
            }

            //change the mouse cursor.
        	Mouse.OverrideCursor = Cursors.Wait;
            GetDataAndShowCalibrationView();

            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Passes true so unsaved edits are written without asking. The cursor override is cleared
        /// afterwards because the save routine catches its own exceptions.
        /// </summary>
        private void m_setButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_curTblID == 0)//means no data selected
            {
                MessageBox.Show("Please select a module!!", "Warning");
                return;
            }
            //change the mouse cursor.
            Mouse.OverrideCursor = Cursors.Wait;
            SetDataAndUpdateCalibrationView(true);

            Mouse.OverrideCursor = null;

        }
        /// <summary>
        /// Batch copy starts only when the save check returns true, that is, when the user has not
        /// chosen to stay on invalid data. The view is reread afterwards so it reflects the data
        /// after the copy.
        /// </summary>
        private void m_batchCopyButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_curTblID == 0)//means no data selected
            {
                MessageBox.Show("Please select a module!!", "Warning");
                return;
            }
            
                if (SetDataAndUpdateCalibrationView(false))
                {
                    StartBatchcopy();
                    GetDataAndShowCalibrationView();
                }
        }
        /// <summary>
        /// An expanded navigation panel keeps a 100-pixel minimum width; collapsing drops it to 0
        /// so the column can shrink. Both sizes are left to Auto.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 100;
                m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;

        }
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 0;
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;

        }
        #endregion



      
        /// <summary>
        /// Shows or hides the data-operations panel and adds or removes the grid's last row. The
        /// grid must have at least one row, since the last row is read on every call.
        /// </summary>
        public void SetDataOperationsStatus(bool isEnabled)
        {
            m_DataOperationsPanel.IsEnabled = isEnabled;
            // Hidden keeps the panel's layout space; removing the row below is what lets the space
            // collapse.
            m_DataOperationsPanel.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
            int rowCount = m_CalViewDataOpsGrid.RowDefinitions.Count - 1;
            RowDefinition lastRow = m_CalViewDataOpsGrid.RowDefinitions[rowCount];

            if (isEnabled)
            {
                if (m_DataOperationsRow != null && !m_CalViewDataOpsGrid.RowDefinitions.Contains(m_DataOperationsRow))
                {
                    m_CalViewDataOpsGrid.RowDefinitions.Add(m_DataOperationsRow);
                }
            }
            else
            {
                if (m_DataOperationsRow == null)
                {
                    // The row is captured on the first disable and reused after that, so enabling
                    // always restores that same row at the end of the grid.
                    m_DataOperationsRow = lastRow;
                }
                m_CalViewDataOpsGrid.RowDefinitions.Remove(m_DataOperationsRow);
            }
        }

        /// <summary>
        /// Flips the instance-ID display flag and the button caption, then refreshes the existing
        /// tree in place with the new flag.
        /// </summary>
        private void m_instanceToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!m_isInstanceIdDisplayed)
            {
                m_isInstanceIdDisplayed = true;
                m_instanceToggleButton.Content = "Hide Instance Ids";
            }
            else
            {
                m_isInstanceIdDisplayed = false;
                m_instanceToggleButton.Content = "Show Instance Ids";
            }


            Refresh(false);
        }
    }//class
}//namespace

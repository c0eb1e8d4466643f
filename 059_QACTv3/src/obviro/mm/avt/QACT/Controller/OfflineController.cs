/*
 * Acts as the offline-mode controller that forwards file, calibration-data, topology and
 * diff/merge requests to the model held in the inherited m_qactModel field, or for parameter
 * comparison views to the static DiffMergeManager. Every operation reports its outcome as a
 * QACTRESULT rather than by throwing, except the plain pass-throughs, which let model exceptions
 * reach the caller. The setters that edit offline content first read
 * m_qactModel.OfflineModelHandle; if it is null they return a failure without touching anything,
 * and if the call throws they convert the exception into a FAILURE result and log the message and
 * stack trace. OpenFile and the three-argument SaveFileAs are the only members that change
 * controller state: m_status and the m_filePath reported by SessionName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using System.Windows.Controls;
using System.Windows;
using System.Xml;
using System.Collections;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Serves several roles at once: a calibration controller through BaseController, a diff/merge
    /// data source through IDiffMergeDataProcessor, and a diff/merge controller through
    /// IDMW_Controller. Each role reaches the same underlying model, so a merge issued through one
    /// interface sees edits made through another.
    /// </summary>
    public class OfflineController : BaseController, IDiffMergeDataProcessor,
        IDMW_Controller, IOfflineController
    {
        /// <summary>
        /// Holds the path last opened or saved. It stays null until OpenFile or a successful
        /// three-argument SaveFileAs assigns it, and a later failed open does not clear it.
        /// </summary>
        private string m_filePath = null;

        /// <summary>
        /// Passes CM_OFFLINE as the calibration mode. CONNECTION_TYPE is given its default value,
        /// the enum's zero member, because no device connection is used offline.
        /// </summary>
        public OfflineController()
            : base(CALMODE.CM_OFFLINE, default(CONNECTION_TYPE))
        {
        }

        #region FileOperations

        /// <summary>
        /// Returns the stored path as the session name. It is null before the first successful open
        /// or save, so callers showing it must handle null.
        /// </summary>
        public override string SessionName
        {
            get
            {
                return m_filePath;
            }
        }

        /// <summary>
        /// Read from the model on every access rather than cached, so it always reflects whatever
        /// session manager the model holds at that moment.
        /// </summary>
        public IQACTSessionManager SessionManager { get { return m_qactModel.SessionManager; } }
        public ICodecPluginHost CodecPluginHost { get { return m_qactModel.CodecPluginHost; } }

        /// <summary>
        /// Delegates loading to the model and then decides from the result code whether the
        /// controller now counts as having a file open. Any exception is turned into a FAILURE
        /// result and logged; in that case m_status and m_filePath keep their earlier values.
        /// </summary>
        public QACTRESULT OpenFile(string filePath)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                result = m_qactModel.OpenFile(filePath);
                // Four codes count as a usable open, not only SUCCESS. For example,
                // CODECPLUGIN_UNINITIALIZED still marks the file as opened, leaving codec-plugin
                // setup to be handled separately, and the two REQUIRE_WSP_FOR_OPENDSP codes also
                // mark it opened while signalling that a workspace file is needed for OpenDSP
                // content.
                if (result.Result == RESULT.SUCCESS || result.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP ||
                    result.Result == RESULT.CODECPLUGIN_UNINITIALIZED || result.Result == RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP)
                {
                    // The status and the path are set together, so SessionName only changes when
                    // the open is accepted.
                    m_status = STATUS.FILE_OPENED;
                    m_filePath = filePath;
                }
                else
                {
                    // Only the status is reset here; m_filePath keeps any earlier path, so
                    // SessionName can still return the previous file after a rejected open.
                    m_status = STATUS.NONE;
                }
            }
            catch (Exception ex)
            {
                // The exception message is placed before the fixed text so the caller sees the
                // specific cause first.
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error opening files.\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error opening files.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Lets the base class perform the save, then updates the session path only when the result
        /// is exactly SUCCESS. With a single file, that file becomes the session path. With several
        /// files, the first entry whose IsWorkspaceFile is true is used. If no entry is a workspace
        /// file, or the list is empty, m_filePath keeps its previous value.
        /// </summary>
        public override QACTRESULT SaveFileAs(List<QSMFileTypeInfo> fileList, bool saveAsAligned, List<QSMFileTypeInfo> deletedFileList)
        {
            QACTRESULT result = base.SaveFileAs(fileList, saveAsAligned, deletedFileList);

            if (result.Result == RESULT.SUCCESS)
            {
                if (fileList.Count == 1)
                    m_filePath = fileList[0].FilePath;
                else
                {
                    // The break keeps the first workspace entry. For a list of [data, workspace A,
                    // workspace B], the path becomes workspace A.
                    foreach (QSMFileTypeInfo info in fileList)
                    {
                        if (info.IsWorkspaceFile)
                        {
                            m_filePath = info.FilePath;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion //File Operations

        #region DataOperations

        /// <summary>
        /// Hands the device-designer XML to the model unchanged. Any exception becomes a logged
        /// FAILURE result instead of propagating.
        /// </summary>
        public QACTRESULT SetDeviceDesignerInfo(XmlNode devDsgnrXml)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                result = m_qactModel.SetDeviceDesignerInfo(devDsgnrXml);

            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting device info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting device info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Unlike its neighbours, this call has no try/catch, so an exception from the model
        /// reaches the caller. The QACTRESULT created first is always replaced by the model's
        /// result.
        /// </summary>
        public QACTRESULT SetGlobalTblData(List<IModuleDefinition> oldModuleList,List<IModuleDefinition> newModuleList)
        {

            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.SetGlobalTblData(oldModuleList, newModuleList);
            return result;
        }

        /// <summary>
        /// Follows the pattern shared by the offline-only setters: obtain the offline model handle,
        /// fail without side effects when it is null, and otherwise return the model's own result.
        /// </summary>
        public QACTRESULT SetOpenDSPItems(ModifiedOpenDSPItem item, List<XmlNode> openDSPDefList)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                // A null handle means the model is not holding offline content, so the request
                // cannot be applied.
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.SetOpenDSPItems(item, openDSPDefList);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Invalid mode setting open dsp info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting open dsp info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting open dsp info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Forwards topology sequence XML to the offline model's SetSequenceGlobalData, using the
        /// same null-handle and exception handling as the other offline setters.
        /// </summary>
        public QACTRESULT SetTopologySequenceInfoXml(XmlNode topologySeqInfoXml)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.SetSequenceGlobalData(topologySeqInfoXml);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Invalid mode setting open dsp info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting topology sequence info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting topology sequence info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Applies topology definitions grouped by action type. resultSummary reports a
        /// per-topology success flag for each action type.
        /// </summary>
        public QACTRESULT SetTopologyDefinitions(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap, out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            QACTRESULT result = new QACTRESULT();

            // Assigned before the try so the out parameter is defined on every path; it stays null
            // when the handle is null or an exception occurs.
            resultSummary = null;

            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    // On this path the summary comes entirely from the offline model, which can
                    // overwrite the null assigned above.
                    result = model.SetTopologyDefinitions(actionTypeToTopologiesListMap, out resultSummary);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error setting open dsp info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting openDSP info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting openDSP info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Stores UI layout information for the topology with the given id through the offline
        /// model.
        /// </summary>
        public QACTRESULT SetTopologyUIInfo(uint topologyId, ITopologyUIInfo topologyUIInfo)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.SetTopologyUIInfo(topologyId, topologyUIInfo);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error setting open dsp topology UI info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting openDSP topology UI info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting openDSP info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Works like SetTopologyDefinitions, except the input is keyed first by AREA. The summary
        /// is still keyed by action type and then by topology, and it is null when the handle is
        /// missing or an exception occurs.
        /// </summary>
        public QACTRESULT SetAreaDefinitions(Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap, out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            QACTRESULT result = new QACTRESULT();
            // Set up front for the same reason as in SetTopologyDefinitions: the out parameter
            // must be assigned even if the model is never called.
            resultSummary = null;
            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.SetAreaDefinitions(actionTypeToAreaListMap, out resultSummary);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error setting open dsp info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error setting openDSP info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting openDSP info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Changes the instance id of one module within one topology from oldInstanceId to
        /// newInstanceId. Which topologies and modules exist is checked by the offline model, not
        /// here.
        /// </summary>
        public QACTRESULT ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.ModifyInstanceIdForModuleInTopology(topologyId, moduleId, oldInstanceId, newInstanceId);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error modifying module instance info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error modifying module instance info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error modifying module instance info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Passes the custom CVD data straight to the model with no exception handling.
        /// </summary>
        public QACTRESULT SetCustomCVDData(CustomCVDCombinationsList newCustomCVDData)
        {
            return m_qactModel.SetCustomCVDData(newCustomCVDData);
        }

        /// <summary>
        /// The support answer is carried in the returned QACTRESULT itself; there is no separate
        /// out value. A null offline handle yields FAILURE.
        /// </summary>
        public QACTRESULT IsADSP_MDW_Supported()
        {
            QACTRESULT result = new QACTRESULT();
            try
            {
                OfflineModel model = m_qactModel.OfflineModelHandle;
                if (model != null)
                {
                    result = model.IsADSP_MDW_Supported();
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Invalid mode getting ADSP MDW info!\r\nPlease check logs for more information.");
                }
            }
            catch (Exception ex)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting ADSP MDW info!\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting ADSP MDW info! ", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Reads every global property and extracts only the custom CVD configuration.
        /// customCVDData is filled only when the result is exactly SUCCESS; for any other result it
        /// stays null, so callers must check the result before using it.
        /// </summary>
        public QACTRESULT GetCustomCVDGlobalPropertyData(out CustomCVDCombinationsList customCVDData)
        {
            QACTRESULT result = new QACTRESULT();
            customCVDData = null;
            GlobalPropertyInfo globalPropInfo = null;

            result = m_qactModel.GetAllGlbalProperties(out globalPropInfo);
            if (result.Result == RESULT.SUCCESS)
                customCVDData = globalPropInfo.GetCustomCVDConfigData();

            return result;
        }

        /// <summary>
        /// Pure pass-through; the first QACTRESULT is replaced by the model's result, and
        /// adspModuleList is whatever the model assigns.
        /// </summary>
        public QACTRESULT GetAllADSPModules(out List<IModuleDefinition> adspModuleList)
        {
            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.GetAllADSPModuleDefinitions(out adspModuleList);
            return result;
        }

        /// <summary>
        /// Pure pass-through to the model's global-table module query.
        /// </summary>
        public QACTRESULT GetGlobalTblModules(out List<IModuleDefinition> glblTblModulesList)
        {
            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.GetGlobalTblModules(out glblTblModulesList);
            return result;
        }
        /// <summary>
        /// The boolean out value comes straight from the model; this method does not interpret it.
        /// </summary>
        public QACTRESULT IsGlobalTableConfigSupported(out bool isGlobalTblConfigSupported)
        {
            QACTRESULT result = new QACTRESULT();
            result = m_qactModel.IsGlobalTableConfigSupported(out isGlobalTblConfigSupported);
            return result;
        }
        #endregion //Data Operations 

        #region UI Methods

        /// <summary>
        /// Delegates workspace import to the model.
        /// </summary>
        public QACTRESULT ImportWorkspace(string strQWSPFilePath)
        {
            return m_qactModel.ImportWorkspace(strQWSPFilePath);
        }

        /// <summary>
        /// Delegates codec-definition import to the model with no arguments.
        /// </summary>
        public QACTRESULT ImportCodecDefinitions()
        {
            return m_qactModel.ImportCodecDefinitions();
        }

        /// <summary>
        /// This single-argument overload goes straight to the model. It skips the base-class save
        /// and never updates m_filePath, so SessionName stays the same after using it.
        /// </summary>
        public QACTRESULT SaveFileAs(List<QSMFileTypeInfo> FileTypeList)
        {
            return m_qactModel.SaveFileAs(FileTypeList);
        }

        /// <summary>
        /// Lists the primary index sets stored in the given file for table tblID.
        /// </summary>
        public QACTRESULT GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID,
            out List<PrimaryIndices> primaryIndicesList)
        {
            return m_qactModel.GetPrimaryIndicesList(fileInfo, tblID, out primaryIndicesList);
        }

        /// <summary>
        /// Returns the raw calibration bytes for one table entry, identified by the table id plus
        /// its primary and secondary indices.
        /// </summary>
        public QACTRESULT GetData(uint tablID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices,
           out byte[] baCalData)
        {
            return m_qactModel.GetData(tablID, primaryIndices, secondaryIndices, out baCalData);
        }

        public QACTRESULT GetTableDefinitions(out List<TableDefinition> lstTableDefs)
        {
            return m_qactModel.GetTableDefinitions(out lstTableDefs);
        }

        public QACTRESULT GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo)
        {
            return m_qactModel.GetAllDeviceInfo(fileInfo, out deviceInfo);
        }

        /// <summary>
        /// Compares one primary-index data set in this session (left) with one in another session
        /// (right). The other side is read through otherSessionManager, so the two files can belong
        /// to different sessions.
        /// </summary>
        public QACTRESULT ComparePrimaryIndicesData(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,
                                                    QSMFileTypeInfo otherFileInfo,
                                                    IQACTSessionManager otherSessionManager, uint otherTblID,
                                                    PrimaryIndices rightDataSet,
                                                    out ComparisionInfo masterComparisonInfo)
        {
            return m_qactModel.ComparePrimaryIndicesData(fileInfo, tblID, leftDataSet,
                                                         otherFileInfo, otherSessionManager,
                                                         otherTblID, rightDataSet, out masterComparisonInfo);
        }

        /// <summary>
        /// Same arguments as ComparePrimaryIndicesData, but asks the model for a delta comparison
        /// result instead of a full one.
        /// </summary>
        public QACTRESULT ComparePrimaryIndicesDelta(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,
                                                     QSMFileTypeInfo otherFileInfo,
                                                     IQACTSessionManager otherSessionManager, uint otherTblID,
                                                     PrimaryIndices rightDataSet,
                                                     out DeltaComparisionInfo _deltaComparisonInfo)
        {
            return m_qactModel.ComparePrimaryIndicesDelta(fileInfo, tblID, leftDataSet,
                                                         otherFileInfo, otherSessionManager,
                                                         otherTblID, rightDataSet, out _deltaComparisonInfo);
        }

        /// <summary>
        /// Resolves the value of one TABLE_INDEX for the entry identified by table id and index
        /// sets.
        /// </summary>
        public QACTRESULT GetIndexValue(uint tblID, PrimaryIndices primaryIds, SecondaryIndices secIds, TABLE_INDEX idx, out uint idVal)
        {
            return m_qactModel.GetIndexValue(tblID, primaryIds, secIds, idx, out idVal);
        }

        /// <summary>
        /// isLongName defaults to false, so callers get the short name unless they ask for the long
        /// form.
        /// </summary>
        public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName, bool isLongName=false)
        {
            return m_qactModel.GetIndexName(indexType, IndexValue, out indexName, isLongName);
        }

        /// <summary>
        /// Copies data from an entry in this session to an entry in the target processor. The
        /// target can be any IDiffMergeDataProcessor, including another OfflineController.
        /// </summary>
        public QACTRESULT MergeIndicesData(uint fromTblID, PrimaryIndices fromPrimaryIds, SecondaryIndices fromSecIds,
                                           IDiffMergeDataProcessor toSessionManager, uint toTblID,
                                           PrimaryIndices toPrimaryIds, SecondaryIndices toSecIds)
        {
            return m_qactModel.MergeIndicesData(fromTblID, fromPrimaryIds, fromSecIds,
                                                toSessionManager, toTblID, toPrimaryIds, toSecIds);
        }

        /// <summary>
        /// Builds the comparison control purely from the two byte arrays through the static
        /// DiffMergeManager; neither the model nor the session is involved.
        /// </summary>
        public QACTRESULT GetComparisionView(uint MID, uint PID, Byte[] LeftPIDData, Byte[] RightPIDData, out Control CompareViewControl)
        {
            return DiffMergeManager.CompareModuleData(MID, PID, LeftPIDData, RightPIDData, out CompareViewControl);
        }

        /// <summary>
        /// Overload that also supplies parameter definitions for each side, so the two sides can be
        /// decoded with different definitions.
        /// </summary>
        public QACTRESULT GetComparisionView(uint MID, uint PID, Byte[] LeftPIDData, IParamDefinition leftParamDefinition, Byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control CompareViewControl)
        {
            return DiffMergeManager.CompareModuleData(MID, PID, LeftPIDData, leftParamDefinition, RightPIDData, rightParamDefinition, out CompareViewControl);
        }

        /// <summary>
        /// Forwards to the model's GetAllTopologyDefinitions.
        /// </summary>
        public QACTRESULT GetTopologyDefinitions(out IList<ITopologyDefinition> topologyList)
        {
            return m_qactModel.GetAllTopologyDefinitions(out topologyList);
        }

        /// <summary>
        /// Merges topologies taken from otherSessionManager into this session. diffTopoModuleMap
        /// gives, per topology key, the module differences to apply, and resultSummary reports
        /// per-topology success for each action type.
        /// </summary>
        public QACTRESULT SetTopologyList(IQACTSessionManager otherSessionManager,
            Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
            Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            return m_qactModel.SetTopologyList(otherSessionManager, actionTypeToTopologyListMap, diffTopoModuleMap,
                out resultSummary);
        }

        public QACTRESULT GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> capabilities)
        {
            return m_qactModel.GetDiffMergeCapabilities(out capabilities);
        }

        /// <summary>
        /// Converts the model's boolean status into a QACTRESULT: false gives FAILURE and true
        /// gives SUCCESS, each with a fixed message. moduleDefinitions is whatever the model
        /// assigned, even on failure.
        /// </summary>
        public QACTRESULT GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions)
        {
            QACTRESULT result = new QACTRESULT();
            bool bStatus = m_qactModel.GetDefinitionsFromSession(dspType, out moduleDefinitions);
            if (!bStatus)
                result.SetResult(RESULT.FAILURE, "Error getting definitions from session!");
            else
                result.SetResult(RESULT.SUCCESS, "Got definitions from session successfully!");
            return result;
        }

        /// <summary>
        /// Returns use-case graph data grouped by device, then by a uint key within each device.
        /// </summary>
        public QACTRESULT GetUsecaseDefinitions(out Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> usecaseDefinitions)
        {
            return m_qactModel.GetUsecaseDefinitions(out usecaseDefinitions);
        }

        /// <summary>
        /// Applies use-case changes for one device. referenceController is the other side of the
        /// comparison, and the reference and target maps let the model look up graphs by key.
        /// </summary>
        public QACTRESULT SetDeviceUsecaseData(
            IDMW_Controller referenceController, uint deviceId,
            Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData,
            Dictionary<uint, IUseCaseGraphData> refUsecaseData,
            Dictionary<uint, IUseCaseGraphData> targetUsecaseData)
        {
            return m_qactModel.SetDeviceUsecaseData(
                referenceController,deviceId, usecaseData,refUsecaseData,targetUsecaseData);
        }

        /// <summary>
        /// Builds a comparison control from two parameter definitions alone, without raw data,
        /// through DiffMergeManager.
        /// </summary>
        public QACTRESULT GetParamDataCompareControl(uint moduleId, uint paramId, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out Control dataCompareView)
        {
            return DiffMergeManager.CompareModuleData(moduleId, paramId, leftParamDefinition, rightParamDefinition, out dataCompareView);
        }

        /// <summary>
        /// Writes an ACDB delta file from the comparison data in one step; the generated file names
        /// come back in acdbDeltaFileNames.
        /// </summary>
        public QACTRESULT CreateAcdbDeltaFile(QSMFileTypeInfo targetFileInfo, List<ParamTableInfo> comparisonData, string acdbDeltaFilePath, out string acdbDeltaFileNames)
        {
            return m_qactModel.CreateAcdbDeltaFile(targetFileInfo, comparisonData, acdbDeltaFilePath, out acdbDeltaFileNames);
        }

        /// <summary>
        /// The manager is passed by ref, so the model may assign a different ACDBDeltaFileManager
        /// back to the caller's variable. Callers should keep using whatever instance the variable
        /// holds after the call.
        /// </summary>
        public QACTRESULT SetAcdbDeltaFileData(QSMFileTypeInfo targetFileInfo, DeltaParamTableInfo comparisonData, ref ACDBDeltaFileManager acdbDeltaFileManager)
        {
            return m_qactModel.SetAcdbDeltaFileData(targetFileInfo, comparisonData, ref acdbDeltaFileManager);
        }

        /// <summary>
        /// Writes the contents gathered in acdbDeltaFileManager to acdbDeltaFilePath, returning the
        /// names of the files produced.
        /// </summary>
        public QACTRESULT SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath, ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames)
        {
            return m_qactModel.SaveAcdbDeltaFileData(fileInfo, acdbDeltaFilePath, acdbDeltaFileManager, out acdbDeltaFileNames);
        }
        #endregion //UI Methods 

    }
}

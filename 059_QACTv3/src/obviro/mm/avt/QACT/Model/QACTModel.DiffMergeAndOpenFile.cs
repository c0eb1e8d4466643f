/*
 * Acts as the model's bridge to the session manager and the codec plugin host, and turns each
 * session manager result (QSMResult or QSM_RESULT) into a QACTRESULT for the controller. Most
 * methods forward to m_qactSessionManager, and on any code other than SUCCESS they mark the result
 * as FAILURE, with the session manager's log message or a fixed text. The constructor creates the
 * session manager and subscribes to its CDSP table-definition request before any file is opened.
 * OpenFile opens files offline and then initialises the codec plugin. ImportCodecDefinitions,
 * GetDiffMergeCapabilities and OpenFile also read the codec plugin host, which is held in
 * m_codecPluginHost. Dispose releases the session manager's system default data and then drops the
 * reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QACT_v3.CodecPluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using Enums = obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.QACT.Model
{
    public abstract partial class QACTModel : ICodecPluginDataProcessor
    {
        /// <summary>
        /// Releases the session manager's system default data and clears the field, so a second
        /// call finds null and does nothing.
        /// </summary>
        public void Dispose()
        {
            // This part of code needs to be added as part of clean up activity
            // and hence function in QACTSessionManager need to be called.
            if (m_qactSessionManager != null)
            {
                m_qactSessionManager.DisposeSystemDefaultData();
                m_qactSessionManager = null;
            }
        }

        #region CodecPlugin Methods

        /// <summary>
        /// Copies codec definitions into model fields and the session manager, but only when a
        /// plugin host exists, is initialised and supports the codec data view. Otherwise the newly
        /// constructed result is returned untouched and no field changes.
        /// </summary>
        public QACTRESULT ImportCodecDefinitions()
        {
            QACTRESULT result = new QACTRESULT();

            // The && chain short-circuits, so the host's properties are never read when
            // m_codecPluginHost is null.
            if (m_codecPluginHost != null && true == m_codecPluginHost.IsCodecPluginInitialized && true == m_codecPluginHost.IsCodecDataViewSupported())
            {
                string strCodecXml;
                // The topology XML from the plugin is parsed into its own document. The interface
                // and block lists are then selected under the CodecOpenDSP root.
                m_codecPluginHost.GetAllTopologyDefinitions(out strCodecXml);

                XmlDocument codecDefinitionsDoc = new XmlDocument();
                codecDefinitionsDoc.LoadXml(strCodecXml);

                XmlDocument allDefinitionsDoc = new XmlDocument();
                // The host's table definitions are parsed again from OuterXml, so the INDEX_LIST
                // node handed to the session manager belongs to this new document rather than the
                // host's.
                allDefinitionsDoc.LoadXml(m_codecPluginHost.CodecTableXmlDefinitions.OuterXml);

                m_codecDataTypesXmlNode = m_codecPluginHost.GetStaticDefinitionsInXml();
                // SelectSingleNode returns null when the path is absent, so these fields can end
                // up null if the plugin XML lacks either list.
                m_codecInterfaceListXmlNode = codecDefinitionsDoc.SelectSingleNode("CodecOpenDSP/INTERFACE_LIST");
                m_codecBlockListXmlNode = codecDefinitionsDoc.SelectSingleNode("CodecOpenDSP/BLOCK_LIST");

                XmlNode codecIndexNode = allDefinitionsDoc.SelectSingleNode("DEFINITIONS/INDEX_LIST");
                // Adds the codec index list to the session manager's index definitions. This needs
                // the session manager to still be present, since it is null after Dispose.
                m_qactSessionManager.AppendCodecIndexDefitions(codecIndexNode);
            }
            return result;
        }
        #endregion

        #region Diff Merge related functionality
        /// <summary>
        /// Compares a primary-index data set of this session's table with one from another session
        /// manager's table. The comparison output comes straight from the session manager, and a
        /// failure carries its log message.
        /// </summary>
        public QACTRESULT ComparePrimaryIndicesData(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet, QSMFileTypeInfo otherFileInfo,
                                                    IQACTSessionManager otherSessionManager,
                                                    uint otherTblID, PrimaryIndices rightDataSet, out ComparisionInfo masterComparisonInfo)
        {
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.ComparePrimaryIndicesData(fileInfo, tblID,
                                                  leftDataSet, otherFileInfo, otherSessionManager,
                                                  otherTblID, rightDataSet, out masterComparisonInfo);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }
            return qactResult;
        }

        /// <summary>
        /// Same pattern as ComparePrimaryIndicesData, but asks the session manager for a delta
        /// comparison instead of a full one.
        /// </summary>
        public QACTRESULT ComparePrimaryIndicesDelta(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,
                                                     QSMFileTypeInfo otherFileInfo,
                                                     IQACTSessionManager otherSessionManager, uint otherTblID,
                                                     PrimaryIndices rightDataSet, out DeltaComparisionInfo _deltaComparisonInfo)
        {
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.ComparePrimaryIndicesDelta(fileInfo, tblID, leftDataSet, otherFileInfo,
                                                    otherSessionManager, otherTblID, rightDataSet,out _deltaComparisonInfo);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }
            return qactResult;
        }

        /// <summary>
        /// Merges from this model's session (fromTblID and its indices) into the target processor's
        /// session manager, which is read from toSessionManager.SessionManager. The target
        /// therefore must expose a session manager.
        /// </summary>
        public QACTRESULT MergeIndicesData(uint fromTblID,
                                          PrimaryIndices fromPrimaryIds,
                                          SecondaryIndices fromSecIds,
                                          Controller.IDiffMergeDataProcessor toSessionManager, uint toTblID,
                                          PrimaryIndices toPrimaryIds, SecondaryIndices toSecIds)
        {
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.MergeIndicesData(fromTblID, fromPrimaryIds, fromSecIds,
                                                                   toSessionManager.SessionManager, toTblID, toPrimaryIds, toSecIds);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }
            return qactResult;
        }

        //On QCT usecase, the capabilities should be fed to Viewers from here
        public QACTRESULT GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> capabilities)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // The list is created before any call, so the out parameter is assigned on every path,
            // including the early failure return.
            capabilities = new List<DIFF_CAPABILITIES>();

            IList<DIFF_CAPABILITIES> codecCapabilities;
            bool bCodecCaps = m_codecPluginHost.GetDiffMergeCapabilities(out  codecCapabilities);
            // When the plugin reports false, its capabilities are skipped and only the session
            // manager's are added.
            if (bCodecCaps)
            {
                foreach (DIFF_CAPABILITIES codecCap in codecCapabilities)
                {
                    capabilities.Add(codecCap);
                }
            }

            //get the capabilities from session manager and MERGE it
            IList<DIFF_CAPABILITIES> sessionManagerCapabilities;
            QSMResult qsmResult = m_qactSessionManager.GetDiffMergeCapabilities(out  sessionManagerCapabilities);
            // On failure the method returns at once, and capabilities still holds any codec
            // entries already added. For example, two codec entries followed by a failed session
            // manager call give a FAILURE result with a list of two.
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
                return qactResult;
            }

            foreach (DIFF_CAPABILITIES sessionManagerCap in sessionManagerCapabilities)
            {
                capabilities.Add(sessionManagerCap);
            }
            return qactResult;
        }

        //This function geenrates the topology list from sessionmanager for diff/merge topology selection based on the capability
        public QACTRESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topologyList)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // This session manager call returns a bare QSM_RESULT rather than a QSMResult, so
            // there is no log message and a fixed text is used.
            QSM_RESULT resultCode = m_qactSessionManager.GetAllTopologyDefinitions(out topologyList);
            if (resultCode != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Error getting topology definitions!");
            }
            return qactResult;
        }

        public QACTRESULT GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // Same as above: a bare code, so the failure text is fixed.
            QSM_RESULT resultCode = m_qactSessionManager.GetAllTopologyUIInfo(out topologyUIInfoMap);
            if (resultCode != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Error getting topology UI info!");
            }
            return qactResult;
        }
        /// <summary>
        /// Applies the per-action topology lists against another session manager. The summary of
        /// which topology succeeded for each action is filled by the session manager, and a failure
        /// only reports a fixed message.
        /// </summary>
        public QACTRESULT SetTopologyList(IQACTSessionManager otherSessionManager,
            Dictionary<Enums.ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
            Dictionary<uint, Dictionary<IModuleDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE>> diffTopoModuleMap,
            out Dictionary<Enums.ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.SetTopologyList(otherSessionManager, actionTypeToTopologyListMap,
                                                            diffTopoModuleMap, out resultSummary);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Error setting topology definitions!");
            }
            return qactResult;
        }

        /// <summary>
        /// Writes delta files in a single step, from a list of parameter table comparisons. The
        /// session manager returns the names of the files it wrote.
        /// </summary>
        public QACTRESULT CreateAcdbDeltaFile(QSMFileTypeInfo fileInfo, List<ParamTableInfo> comparisonData, string acdbDeltaFilePath, out string acdbDeltaFileNames)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.SaveAcdbDeltaFile(fileInfo, comparisonData, acdbDeltaFilePath, out acdbDeltaFileNames);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to save acdbdelta file(s)");
            }
            return result;
        }

        /// <summary>
        /// Loads one delta comparison into an ACDBDeltaFileManager. The manager is passed by ref,
        /// so the session manager may replace the caller's instance. That same manager is the input
        /// SaveAcdbDeltaFileData takes.
        /// </summary>
        public QACTRESULT SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo, DeltaParamTableInfo comparisonData, ref ACDBDeltaFileManager acdbDeltaFileManager)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.SetAcdbDeltaFileData(fileInfo, comparisonData, ref acdbDeltaFileManager);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to SET acdbdelta file data.");
            }
            return result;
        }

        /// <summary>
        /// Writes the contents of a delta file manager, such as one filled by SetAcdbDeltaFileData,
        /// to the given path and returns the resulting file names.
        /// </summary>
        public QACTRESULT SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath, ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.SaveAcdbDeltaFileData(fileInfo, acdbDeltaFilePath, acdbDeltaFileManager, out acdbDeltaFileNames);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to save acdbdelta file(s)");
            }
            return result;
        }
        #endregion

        #region PluginBatchCopyProgressDelegatesToModel
        public event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;
        public event QSMDelegateBatchCopyProgress BatchCopyProgressEvent;
        #endregion

        /// <summary>
        /// Creating the session manager and attaching the CDSP table-definition handler here means
        /// the handler is already in place when OpenFile asks the session manager to open a file.
        /// </summary>
        public QACTModel()
        {
            m_qactSessionManager = QACTSessionManagerUtility.CreateInstance();
            m_qactSessionManager.OnCDSPTableDefRequired += new QSMDelegateOpenFileCDSPDefRequired(m_qactSessionManager_OnCDSPTableDefRequired);
            m_pluginBatchCopyManager = new PluginBatchCopyManager();
        }

        #region Properties
        public CodecPluginHost.QACTCodecPluginHost CodecPluginHost
        {
            get
            {
                return m_codecPluginHost;
            }
        }
        /// <summary>
        /// Returns this instance as an OfflineModel, or null when the concrete model is of another
        /// type. The two handles below follow the same rule for IOnlineModel and RTCModel.
        /// </summary>
        public OfflineModel OfflineModelHandle
        {
            get
            {
                if (this is OfflineModel)
                    return this as OfflineModel;
                return null;
            }
        }
        public IOnlineModel OnlineModelHandle
        {
            get
            {
                if (this is IOnlineModel)
                    return this as IOnlineModel;
                return null;
            }
        }
        public RTCModel RTCModelHandle
        {
            get
            {
                if (this is RTCModel)
                    return this as RTCModel;
                return null;
            }
        }
        #endregion

        #region File Actions
        /// <summary>
        /// Opens the file through the session manager as an offline model, since the online flag is
        /// always false here. It then maps the outcome to a QACTRESULT. Both success and a
        /// required-workspace warning go on to initialise the codec plugin, while error codes are
        /// mapped straight to failures.
        /// </summary>
        public QACTRESULT OpenFile(string filePath)
        {
            OpenFileResult openFileResult;
            bool bOnlineModel = false;
            QSMResult qsmResult = m_qactSessionManager.OpenFile(filePath, bOnlineModel, out openFileResult);
            // Both results wrap the same open-file result. adieResult is handed to
            // InitializeCodecPlugin to receive its status, while result is what the caller gets
            // back.
            QACTRESULT result = new OpenFileQACTRESULT(openFileResult);
            QACTRESULT adieResult = new OpenFileQACTRESULT(openFileResult);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                //Initialize the codec plugin dll
                bool bInitCodec = InitializeCodecPlugin(ref adieResult);
                // An unsupported ADIE RTC status wins over the plugin's boolean return, so such an
                // open is reported the same way whether initialisation returned true or false.
                if (adieResult.Result == RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED)
                {
                    result.SetResult(RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED, "ADIE RTC Unsupported");
                    return result;
                }
                if (bInitCodec)
                {
                    // The extension test is case-sensitive. For example, "setup.qwsp" is parsed as
                    // a workspace but "SETUP.QWSP" is not, though both still report SUCCESS.
                    string extension = Path.GetExtension(filePath);
                    if (extension.Equals(".qwsp"))
                    {
                        m_codecPluginHost.ParseWorkspaceFile(filePath);
                    }
                    result.SetResult(RESULT.SUCCESS, "File Open Successfully");
                    return result;
                }
                // A successful file open with a codec plugin that failed to initialise is reported
                // as CODECPLUGIN_UNINITIALIZED rather than as a failure.
                result.SetResult(RESULT.CODECPLUGIN_UNINITIALIZED, "Require Workspace file");
                return result;
            }
            else if (qsmResult.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
            {
                // Here the session manager wants a workspace file. The plugin status goes into a
                // plain QACTRESULT, the outcomes map to the REQUIRE_WSP_FOR_OPENDSP variants, and
                // no workspace file is parsed.
                QACTRESULT adieResult1 = new QACTRESULT();

                bool bInitCodec = InitializeCodecPlugin(ref adieResult1);
                if (adieResult1.Result == RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED)
                {
                    result.SetResult(RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED, "ADIE RTC Unsupported");
                    return result;
                }
                if (bInitCodec)
                {
                    result.SetResult(RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP, "File Open Successfully");
                    return result;
                }
                result.SetResult(RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP, "Require Workspace file");
                return result;
            }
            else if (qsmResult.Code == QSM_RESULT.ERROR_INVALID_FILE_CONTENT)
            {
                // Invalid file content is reported as a failure with a warning, using the session
                // manager's own message.
                result.SetResult(RESULT.FAILURE_WITH_WARNING, qsmResult.LogMessage);
            }
            else if (qsmResult.Code == QSM_RESULT.ERROR_CANNOT_OPEN_INDIVIDUAL_ACDB_FILE)
            {
                // This case attaches a specific error code, so callers can tell it apart from the
                // generic failure below.
                result.SetResult(RESULT.FAILURE, ERROR_CODE.ERROR_CANNOT_OPEN_INDIVIDUAL_ACDB_FILE, qsmResult.LogMessage);
            }
            else
            {
                // Any other session manager code ends up here, with its log message appended to a
                // fixed prefix.
                result.SetResult(RESULT.FAILURE, "Unable to Open the File(s). " + qsmResult.LogMessage);
            }
            return result;
        }
        #endregion

        #region Global Tables fucntionality
        public QACTRESULT GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // The module definition comes back as an XML string, and the failure message includes
            // the requested module id.
            QSMResult qsmResult = m_qactSessionManager.GetADSPModuleDefinition(moduleId, out moduleDefXmlStr);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get Module Definition for Module Id: " + moduleId + " " + qsmResult.LogMessage);
            }
            return qactResult;

        }
        /// <summary>
        /// The out list is null on failure. On success it is a new List copied from the session
        /// manager's IList of ADSP definitions, so adding to or removing from it leaves the source
        /// collection unchanged.
        /// </summary>
        public QACTRESULT GetAllADSPModuleDefinitions(out List<IModuleDefinition> adspModuleList)
        {
            QACTRESULT qactResult = new QACTRESULT();
            adspModuleList = null;
            IList<IModuleDefinition> allModuleList = null;
            QSMResult qsmResult = m_qactSessionManager.GetDefinitionsFromSession(Enums.DSP_TYPE.ADSP, out allModuleList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get all Module Definitions:" + qsmResult.LogMessage);
            }
            else
            {
                adspModuleList = new List<IModuleDefinition>(allModuleList);
            }
            return qactResult;
        }
        //returns all the Modules of Global Tbl. The modules whose name has: "Global" as its suffix is treated as GlobalTbl;
        //GeUI for cvd module, if present needs to be added by the caller
        public QACTRESULT GetGlobalTblModules(out List<IModuleDefinition> glblTblModulesList)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // The session manager fills the list directly, so its content on failure depends on
            // the session manager.
            QSMResult qsmResult = m_qactSessionManager.GetGlobalTblModules(out glblTblModulesList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get all Module Definitions:" + qsmResult.LogMessage);
            }
            return qactResult;
        }
        //returns true if Topo is fetched from Topo.xml
        public QACTRESULT IsGlobalTableConfigSupported(out bool isGlobalTblConfigSupported)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // On failure the out flag is still whatever the session manager set, so callers should
            // check the result first.
            QSMResult qsmResult = m_qactSessionManager.IsGlobalTableConfigSupported(out isGlobalTblConfigSupported);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get Global table configuration supported or not:" + qsmResult.LogMessage);
            }
            return qactResult;
        }
        #endregion

        #region OnlineOffline Functions
        #region Utility Functions

        public QACTRESULT GetModuleDefinition(Enums.DSP_TYPE dspType, uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // Looks a module up by DSP type and module id. The failure message names the requested
            // id.
            QSMResult qsmResult = m_qactSessionManager.GetModuleDefinition(dspType, moduleId, out wDspModuleDefinition);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get Module Definition for Module Id: " + moduleId + " " + qsmResult.LogMessage);
            }
            return qactResult;
        }

        public QACTRESULT GetModuleDefinition(UInt32 topologyId, UInt32 moduleId, UInt32 instanceId,
                                              out IModuleDefinition moduleDefinition)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // The out parameter is set to null first, and the session manager's call then assigns
            // it. The failure text is joined to the log message without a separator.
            moduleDefinition = null;
            QSMResult qsmResult = m_qactSessionManager.GetModuleDefinition(topologyId, moduleId, instanceId,
                                                                           out moduleDefinition);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get module definition from indices!" +
                                                     qsmResult.LogMessage);
            }

            return qactResult;
        }

        public QACTRESULT GetAllAreaDefinitions(out AreaDefinitions areaDefinitions)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // Returns a bare result code like GetAllTopologyDefinitions, so a failure carries only
            // the fixed message.
            QSM_RESULT resultCode = m_qactSessionManager.GetAllAreaDefinitions(out areaDefinitions);
            if (resultCode != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to get Area definitions");
            }
            return qactResult;
        }
        #endregion
        #endregion
    }
}

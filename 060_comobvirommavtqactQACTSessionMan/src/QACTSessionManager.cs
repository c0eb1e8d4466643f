/*
 * Manages one open calibration-data session. OpenFile validates a workspace or ACDB file in up to
 * four stages, creates the workspace file manager and loads table definitions into the definitions
 * manager, then parses the file in JIT mode. Most other public methods forward to those two
 * managers, and they read the fields without null checks, so a successful OpenFile must come
 * before them. A non-null m_qwspFileManager marks a session as open. CloseFile disposes both
 * managers and clears both fields. The private XML helpers each write one piece of an export
 * document to a writer supplied by the caller, and some of them leave their element open for the
 * caller to close.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.IO;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region Universal Macros
        private const uint ADIE_PROFILE_TABLE_ID_FAMILY_A = 32;

        private const uint ADIE_PROFILE_TABLE_ID_FAMILY_B = 11;

        private const uint WDSP_DYNAMIC_MODULEINFO_TABLE_ID = 36;
        #endregion

        private const string _MDTAG = "Module Discovery Wizard";

        #region ConversionWizard Macros
        private const uint MIN_WSP_VERSION_SUPPORTED = 4;
        #endregion

        #region OpenFile Macros
        private const short ACDB_FILE_SIGNATURE_LENGTH = 4;
        #endregion

        #region API Macros

        private const string WSP_PASSWORD = "<WSP_PASSWORD>";
        #endregion

        #region DiffMerge bug fix

        private const string _DMW_LOG = "DMW";

        #endregion
        #region DS Macros
        private const global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE _dspType = global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP;
        #endregion

        #region MetaInfo Macros
        private const uint META_INFO_TABLE_ID = 0x16;
        #endregion

        #region OpenDSP Macros
        private const string _OPENDSP_LOG = "OPENDSP";
        #endregion

        private TableDefinition m_currentTableDefinition;

        private DefaultDataContext _defaultDataContext;

        /// <summary>
        /// Null means no session is open. OpenFile refuses to run while this is set, and each of
        /// its failure paths after stage 0 resets it to null so a later OpenFile can try again.
        /// </summary>
        private IWorkspaceFileManager m_qwspFileManager = null;

        /// <summary>
        /// Created by OpenFile when missing, and disposed and cleared by CloseFile. GetTableList,
        /// GetData and SetData read it directly, so they need an open session with definitions
        /// loaded.
        /// </summary>
        private DefinitionsManager m_definitionsManager;

        private LicenseManager m_licenseManager;

        private SystemDefaultDataManager m_systemDefaultDataManager;

        /// <summary>
        /// Raised again by QWSPMgr_OnCDSPTableDefRequired whenever the workspace file manager
        /// raises its own event of the same type.
        /// </summary>
        public event QSMDelegateOpenFileCDSPDefRequired OnCDSPTableDefRequired;

        /// <summary>
        /// Convenience overload that discards the detailed OpenFileResult. With the default true,
        /// ignoreAcdbVersion is passed on to stage 1 workspace validation.
        /// </summary>
        public QSMResult OpenFile(string strFilePath, bool ignoreAcdbVersion = true)
        {
            OpenFileResult openFileResult;
            return this.OpenFile(strFilePath, ignoreAcdbVersion, out openFileResult);
        }

        /// <summary>
        /// The steps run in this order: stage 0 validation on the path alone, creation of the
        /// manager, selection of the first non-AMDB version info, stage 1 and the version update
        /// for workspace files, definition loading, stage 2, handler subscription, parsing, and
        /// stage 3. openFileResult holds whatever the last stage that ran assigned to it.
        /// </summary>
        public QSMResult OpenFile(string strFilePath, bool ignoreAcdbVersion, out OpenFileResult openFileResult)
        {
            QSMResult qSMResult = new QSMResult();
            uint workspaceVersion = 0u;
            AcdbVersionInfo acdbVersionInfo = null;
            if (this.m_qwspFileManager == null)
            {
                // Stage 0 runs before any manager exists, so on failure there is nothing to
                // dispose and the field only needs clearing.
                openFileResult = this.ValidateWorkspaceFileStage0(strFilePath, ref qSMResult);
                if (qSMResult.Code != QSM_RESULT.SUCCESS)
                {
                    qSMResult.LogError(qSMResult.Code, "Workspace Stage 0 validation failed. Cannot Open file: " + strFilePath);
                    this.m_qwspFileManager = null;
                    return qSMResult;
                }
                // workspaceVersion receives the workspace file version; it picks the definition set further
                // down and can be raised by update_wkspVer_for_online_connection.
                this.m_qwspFileManager = WorkspaceFileManager.CreateInstance(strFilePath, ref qSMResult, out workspaceVersion, out openFileResult);
                // If creation does not succeed, control skips to the final return of this branch
                // and passes back the creation result unchanged.
                if (qSMResult.Code == QSM_RESULT.SUCCESS && this.m_qwspFileManager != null)
                {
                    // CloseFile drops the definitions manager, so an open after it needs a new one.
                    if (this.m_definitionsManager == null)
                    {
                        this.m_definitionsManager = new DefinitionsManager();
                    }
                    this.m_definitionsManager.SetWorkspaceFileVersion((int)workspaceVersion);
                    // Takes the version info of the first file whose SWP name is not "AMDB". If
                    // every file is AMDB, or the info is not an AcdbVersionInfo, acdbVersionInfo
                    // stays null.
                    foreach (IACDBFileManager current in this.m_qwspFileManager.ACDBFileManagerList)
                    {
                        if (!(current.FileInfo.VersionInfo.SWPName == "AMDB"))
                        {
                            acdbVersionInfo = (current.FileInfo.VersionInfo as AcdbVersionInfo);
                            break;
                        }
                    }
                    Dictionary<uint, IACDBFileInfo> aCDBFileInfoList = this.m_qwspFileManager.ACDBFileInfoList;
                    if (this.m_qwspFileManager.IsWorkspaceFile)
                    {
                        openFileResult = this.ValidateWorkspaceFileStage1(aCDBFileInfoList, ignoreAcdbVersion, ref qSMResult);
                        if (qSMResult.Code != QSM_RESULT.SUCCESS)
                        {
                            this.m_qwspFileManager = null;
                            return qSMResult;
                        }
                        // Must run after stage 1 and before InitPredefinitions, because it can
                        // raise workspaceVersion, and workspaceVersion selects the definition overload.
                        this.update_wkspVer_for_online_connection(ref workspaceVersion, acdbVersionInfo);
                    }
                    else
                    {
                        // A single ACDB file with major version 9 or higher must be opened through
                        // a .qwsp file. For example, major 8 continues and major 9 is rejected.
                        // Major is read only when the list is non-empty and the file is not AMDB.
                        if (this.m_qwspFileManager.ACDBFileManagerList.Count > 0 && !this.m_qwspFileManager.IsAMDBFile && acdbVersionInfo.Major >= 9u)
                        {
                            string message = string.Format("Cannot Open individual ACDB file(s) {0}.\r\nPlease try open workspace file (.qwsp) instead. ", strFilePath);
                            qSMResult.LogError(QSM_RESULT.ERROR_CANNOT_OPEN_INDIVIDUAL_ACDB_FILE, message);
                            this.m_qwspFileManager = null;
                            openFileResult = new OpenFileResult(OPEN_FILE_RESULT.CANNOT_OPEN_INDIVIDUAL_ACDB_FILE);
                            return qSMResult;
                        }
                    }
                    // Sessions made only of AMDB files skip definition loading entirely.
                    if (!this.m_qwspFileManager.IsAMDBFile)
                    {
                        QSM_RESULT resultCode = QSM_RESULT.SUCCESS;
                        // Version 7 and up load definitions by ACDB version and workspace version,
                        // versions 4 to 6 by ACDB version alone, and versions 0 to 3 from the file
                        // info list. For example, workspaceVersion = 5 goes to the single-argument ACDB version
                        // overload.
                        if (workspaceVersion >= 7u)
                        {
                            resultCode = this.m_definitionsManager.InitPredefinitions(acdbVersionInfo, workspaceVersion);
                        }
                        else
                        {
                            if (workspaceVersion > 3u)
                            {
                                resultCode = this.m_definitionsManager.InitPredefinitions(acdbVersionInfo);
                            }
                            else
                            {
                                resultCode = this.m_definitionsManager.InitPredefinitions(aCDBFileInfoList);
                            }
                        }
                        if (resultCode != QSM_RESULT.SUCCESS)
                        {
                            qSMResult.LogError(resultCode, "Unable to initialize definitions. Cannot Open file: " + strFilePath);
                            this.m_qwspFileManager = null;
                            openFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unable to initialize definitions. Cannot Open file: " + strFilePath);
                            return qSMResult;
                        }
                    }
                    // Stage 2 runs only for workspace files, after definitions are loaded. On
                    // failure the manager is dropped without being disposed here.
                    if (this.m_qwspFileManager.IsWorkspaceFile)
                    {
                        openFileResult = this.ValidateWorkspaceFileStage2(aCDBFileInfoList, ref qSMResult);
                        if (qSMResult.Code != QSM_RESULT.SUCCESS)
                        {
                            qSMResult.LogError(qSMResult.Code, "Workspace validation failed. Cannot Open file: " + strFilePath);
                            this.m_qwspFileManager = null;
                            return qSMResult;
                        }
                    }
                    // The handler is attached before ParseFile, so a definition request that the
                    // manager raises while parsing is forwarded to this class's subscribers.
                    this.m_qwspFileManager.OnCDSPTableDefRequired += new QSMDelegateOpenFileCDSPDefRequired(this.QWSPMgr_OnCDSPTableDefRequired);
                    this.m_qwspFileManager.ParseFile(this.m_definitionsManager, ref qSMResult, PARSE_MODE.JIT);
                    if (qSMResult.Code == QSM_RESULT.SUCCESS)
                    {
                        qSMResult.LogSuccess("File opened successfully");
                        if (this.m_qwspFileManager.IsWorkspaceFile)
                        {
                            // Stage 3 reads ACDBFileInfoList again from the manager after parsing,
                            // not the list captured before ParseFile.
                            openFileResult = this.ValidateWorkspaceFileStage3(this.m_qwspFileManager.ACDBFileInfoList, ref qSMResult);
                            if (qSMResult.Code != QSM_RESULT.SUCCESS)
                            {
                                qSMResult.LogError(qSMResult.Code, "Workspace validation 3 failed. Cannot Open file: " + strFilePath);
                                this.m_qwspFileManager = null;
                                return qSMResult;
                            }
                        }
                        return qSMResult;
                    }
                    // This warning keeps the session open. ImportWorkspace depends on an open
                    // session whose manager reports that a workspace file is required.
                    if (qSMResult.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
                    {
                        qSMResult.LogWarning(qSMResult.Code, "File opened with warnings");
                        return qSMResult;
                    }
                    else
                    {
                        qSMResult.LogError(qSMResult.Code, "Failed to open file: " + strFilePath);
                        // On other parse errors the whole session is torn down, and that includes
                        // disposing m_definitionsManager and setting it to null. After this, the
                        // definition calls in this class have no manager to use until the next
                        // OpenFile makes a new one.
                        this.CloseFile(true);
                        return qSMResult;
                    }
                }
                return qSMResult;
            }
            else
            {
                // When a session is already open, openFileResult is null and the existing session
                // is left untouched.
                openFileResult = null;
                qSMResult.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "A file is already opened");
                return qSMResult;
            }
        }

        /// <summary>
        /// Raises only workspace versions below 4, chosen by ACDB major version: major 9 becomes 4
        /// and major 10 becomes 5. Any other major leaves the version unchanged. For example,
        /// version 2 with major 10 becomes 5, which makes OpenFile use the single-argument
        /// InitPredefinitions. The new ID is also written into the workspace file manager.
        /// </summary>
        private void update_wkspVer_for_online_connection(ref uint workspaceVersion, AcdbVersionInfo currentVersionInfo)
        {
            if (workspaceVersion < 4u)
            {
                if (currentVersionInfo.Major == 9u)
                {
                    this.m_qwspFileManager.UpdateWSPVersionID("4");
                    workspaceVersion = 4u;
                    return;
                }
                if (currentVersionInfo.Major == 10u)
                {
                    this.m_qwspFileManager.UpdateWSPVersionID("5");
                    workspaceVersion = 5u;
                }
            }
        }

        /// <summary>
        /// Relays the workspace manager's event to this class's subscribers. It does nothing when
        /// no one has subscribed.
        /// </summary>
        private void QWSPMgr_OnCDSPTableDefRequired(OFCDSPDefinitionRequiredEventArgs eventArgs)
        {
            if (this.OnCDSPTableDefRequired != null)
            {
                this.OnCDSPTableDefRequired(eventArgs);
            }
        }

        /// <summary>
        /// Succeeds only when a file is open and the manager reports that a workspace file is still
        /// required. Both other cases return ERROR_INVALID_SESSION_STATE.
        /// </summary>
        public QSMResult ImportWorkspace(string strQWSPFilePath)
        {
            QSMResult qSMResult = new QSMResult();
            if (this.m_qwspFileManager == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "No ACDB file is opened to import a workspace file");
            }
            else
            {
                if (!this.m_qwspFileManager.IsWorkspaceFileRequired)
                {
                    qSMResult.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "A workspace file is already opened. Cannot import a workspace file");
                }
                else
                {
                    this.m_qwspFileManager.ImportWorkspaceFile(strQWSPFilePath, ref qSMResult);
                }
            }
            return qSMResult;
        }

        /// <summary>
        /// The output path is always "WorkspaceFile.qwsp" inside dirPath, and it is set even when
        /// generation fails. The file is generated with version ID "6". This method needs no open
        /// session.
        /// </summary>
        public QSMResult GenerateDefaultWspFileForOnlineMode(string dirPath, List<string> acdbFileNameList, ref string defaultWspFilePath)
        {
            defaultWspFilePath = Path.Combine(dirPath, "WorkspaceFile.qwsp");
            return WorkspaceFileManager.GenerateDefaultWspFile(defaultWspFilePath, "6", acdbFileNameList);
        }

        /// <summary>
        /// Pairs every table definition with its primary indices from the open file. It stops at
        /// the first table whose lookup fails and then clears the output, so on failure the caller
        /// receives an empty list and never a partial one.
        /// </summary>
        public QSMResult GetTableList(out List<CalDataTable> lstCalDataTables)
        {
            QSMResult qSMResult = new QSMResult();
            lstCalDataTables = new List<CalDataTable>();
            List<TableDefinition> list;
            QSM_RESULT resultCode = this.m_definitionsManager.GetAllTableDefinitions(out list);
            if (resultCode == QSM_RESULT.SUCCESS)
            {
                foreach (TableDefinition current in list)
                {
                    List<PrimaryIndices> primaryIndicesList = this.m_qwspFileManager.GetPrimaryIndicesList(current.TableID, ref qSMResult);
                    if (qSMResult.Code != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                    CalDataTable item = new CalDataTable(current, primaryIndicesList);
                    lstCalDataTables.Add(item);
                }
                list.Clear();
                if (qSMResult.Code == QSM_RESULT.SUCCESS)
                {
                    qSMResult.LogSuccess("Returning table list Successfully");
                }
                else
                {
                    qSMResult.LogError(qSMResult.Code, "Failed to return table lits");
                    lstCalDataTables.Clear();
                }
            }
            else
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not get table definitions");
            }
            return qSMResult;
        }

        /// <summary>
        /// A plain pass-through that adds no log entry of its own, unlike GetSecondaryIndicesList.
        /// </summary>
        public QSMResult GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, out List<PrimaryIndices> primaryIndicesList)
        {
            QSMResult qSMResult = new QSMResult();
            primaryIndicesList = this.m_qwspFileManager.GetPrimaryIndicesList(fileInfo, tblID, ref qSMResult);
            return qSMResult;
        }

        public QSMResult GetSecondaryIndicesList(uint tableID, PrimaryIndices primaryIdx, out List<SecondaryIndices> lstSecondaryIndices)
        {
            QSMResult qSMResult = new QSMResult();
            lstSecondaryIndices = this.m_qwspFileManager.GetSecondaryIndicesList(tableID, primaryIdx, ref qSMResult);
            if (qSMResult.Code != QSM_RESULT.SUCCESS)
            {
                qSMResult.LogError(qSMResult.Code, "Failed to return SecondaryIndices");
            }
            return qSMResult;
        }

        /// <summary>
        /// Turns the separate primary and secondary indices into one Indices according to the
        /// table's definition, then delegates to the Indices overload. If the definition is missing
        /// or the merge fails, baCalData stays null.
        /// </summary>
        public QSMResult GetData(uint tablID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, out byte[] baCalData)
        {
            baCalData = null;
            QSMResult qSMResult = new QSMResult();
            TableDefinition tableDefinition = null;
            QSM_RESULT resultCode = this.m_definitionsManager.GetTableDefinition(tablID, out tableDefinition);
            if (resultCode == QSM_RESULT.SUCCESS && tableDefinition != null)
            {
                Indices indices;
                resultCode = tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices);
                if (resultCode == QSM_RESULT.SUCCESS)
                {
                    return this.GetData(tablID, indices, out baCalData);
                }
                qSMResult.LogError(resultCode, "Unable to understand the indices as per table definition. Table ID: " + tablID);
            }
            else
            {
                qSMResult.LogError(resultCode, "Could not get Table Definition for Table ID: " + tablID);
            }
            return qSMResult;
        }

        public QSMResult GetDataGuid(QSMFileTypeInfo fileInfo, uint dataOffset, out Guid calDataGuid)
        {
            return this.m_qwspFileManager.GetCalDataGuid(fileInfo, dataOffset, out calDataGuid);
        }

        /// <summary>
        /// Uses the same merge as the matching GetData, then writes through the Indices overload
        /// with CreateIfNotExists set to false.
        /// </summary>
        public QSMResult SetData(uint tablID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, byte[] baCalData)
        {
            QSMResult qSMResult = new QSMResult();
            TableDefinition tableDefinition = null;
            QSM_RESULT resultCode = this.m_definitionsManager.GetTableDefinition(tablID, out tableDefinition);
            if (resultCode == QSM_RESULT.SUCCESS && tableDefinition != null)
            {
                Indices indices;
                resultCode = tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices);
                if (resultCode == QSM_RESULT.SUCCESS)
                {
                    return this.SetData(tablID, indices, baCalData, false);
                }
                qSMResult.LogError(resultCode, "Unable to understand the indices as per table definition. Table ID: " + tablID);
            }
            else
            {
                qSMResult.LogError(resultCode, "Could not get Table Definition for Table ID: " + tablID);
            }
            return qSMResult;
        }

        public QSMResult IsFileModified(out bool isModified)
        {
            return this.m_qwspFileManager.IsFileModified(out isModified);
        }

        /// <summary>
        /// Error results get an error log and INFO results a success log. Results of any other
        /// type, such as warnings, are returned without an added entry.
        /// </summary>
        public QSMResult SaveFile()
        {
            QSMResult qSMResult = this.m_qwspFileManager.SaveFile();
            if (qSMResult.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
            {
                qSMResult.LogError(qSMResult.Code, "Failed to save file");
            }
            else
            {
                if (qSMResult.Type == QSMResult.QSM_RESULT_TYPE.INFO)
                {
                    qSMResult.LogSuccess("Saved the file successfully");
                }
            }
            return qSMResult;
        }

        /// <summary>
        /// Applies the same result handling as SaveFile, but to the manager's save of every file in
        /// the session.
        /// </summary>
        public QSMResult SaveAllFiles()
        {
            QSMResult qSMResult = this.m_qwspFileManager.SaveAllFiles();
            if (qSMResult.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
            {
                qSMResult.LogError(qSMResult.Code, "Failed to save file");
            }
            else
            {
                if (qSMResult.Type == QSMResult.QSM_RESULT_TYPE.INFO)
                {
                    qSMResult.LogSuccess("Saved the file successfully");
                }
            }
            return qSMResult;
        }

        /// <summary>
        /// Disposes the workspace manager first and then the definitions manager, clearing each
        /// field. Unsaved changes are not checked here. It reports success even when nothing was
        /// open.
        /// </summary>
        public QSMResult CloseFile(bool ignoreIfUnsaved = false)
        {
            QSMResult qSMResult = new QSMResult();
            if (this.m_qwspFileManager != null)
            {
                this.m_qwspFileManager.Dispose();
                this.m_qwspFileManager = null;
            }
            if (this.m_definitionsManager != null)
            {
                this.m_definitionsManager.Dispose();
                this.m_definitionsManager = null;
            }
            qSMResult.LogSuccess("Closed the session successfully");
            return qSMResult;
        }

        /// <summary>
        /// The Indices overloads below forward straight to the workspace manager, so they need an
        /// open session. They do not look up a table definition.
        /// </summary>
        public QSMResult GetData(uint tableID, Indices indicesList, out byte[] baCalData)
        {
            return this.m_qwspFileManager.GetCalData(tableID, indicesList, out baCalData);
        }

        public QSMResult GetModuleData(uint tableID, Indices indicesList, out Dictionary<uint, byte[]> baCalDataMap)
        {
            return this.m_qwspFileManager.GetModuleCalData(tableID, indicesList, out baCalDataMap);
        }

        public QSMResult SetData(uint tableID, Indices indicesList, byte[] baCalData, bool CreateIfNotExists = false)
        {
            return this.m_qwspFileManager.SetCalData(tableID, indicesList, baCalData, CreateIfNotExists);
        }

        public QSMResult DeleteData(uint tableId, Indices indicesList)
        {
            return this.m_qwspFileManager.RemoveCalData(tableId, indicesList);
        }

        public QSMResult GetACDBFilesInfo(out List<IACDBFileInfo> ACDBFileInfoList)
        {
            ACDBFileInfoList = null;
            return this.m_qwspFileManager.GetACDBFilesInfo(out ACDBFileInfoList);
        }

        public QSMResult SaveFileAs(List<QSMFileTypeInfo> FileTypeList, bool isWordAligned = false, List<QSMFileTypeInfo> deletedFileList = null)
        {
            return this.m_qwspFileManager.SaveFileAs(FileTypeList, isWordAligned, deletedFileList);
        }

        public QSMResult GetSessionFileList(out List<QSMFileTypeInfo> FileTypeList)
        {
            FileTypeList = null;
            return this.m_qwspFileManager.GetFileList(out FileTypeList);
        }

        public QSMResult GetOpenedFilesList(out List<QSMFileTypeInfo> FileTypeList)
        {
            FileTypeList = null;
            return this.m_qwspFileManager.GetOpenedFilesList(out FileTypeList);
        }

        /// <summary>
        /// Reads the manager's AMDB flag and always returns a new default result.
        /// </summary>
        public QSMResult IsOnlyAMDBFileLoaded(out bool stat)
        {
            stat = this.m_qwspFileManager.IsAMDBFile;
            return new QSMResult();
        }

        /// <summary>
        /// WriteStartDocument(true) writes an XML declaration with standalone="yes". The
        /// CALIBERATION_DATA root element, with version "2", is left open for the later writers,
        /// and the caller must close it.
        /// </summary>
        private QSMResult WriteXMLFileHeader(ref XmlWriter xWriter)
        {
            QSMResult qSMResult = new QSMResult();
            if (xWriter == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL XMLWriter received");
                return qSMResult;
            }
            xWriter.WriteStartDocument(true);
            xWriter.WriteComment("Copyright (c) 2016 Northwind Audio Labs, Inc.All Rights Reserved.\r\nNorthwind Audio Labs Proprietary and Confidential.");
            xWriter.WriteStartElement("CALIBERATION_DATA");
            xWriter.WriteAttributeString("version", "2");
            qSMResult.LogSuccess("Export to XML: Header created");
            return qSMResult;
        }

        /// <summary>
        /// Writes ACDB_FILES_INFO with one ACDB_FILE_INFO child per file, holding the category, SWP
        /// name, version numbers and codec. Unlike the other helpers, it closes its own element.
        /// </summary>
        private QSMResult WriteCalDataFileInfoToXML(List<ExportFileData> calDataFileList, ref XmlWriter xWriter)
        {
            QSMResult qSMResult = new QSMResult();
            if (xWriter == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL XMLWriter received");
                return qSMResult;
            }
            xWriter.WriteStartElement("ACDB_FILES_INFO");
            foreach (ExportFileData current in calDataFileList)
            {
                string category = current.fileInfo.DeviceCategory.ToString();
                // An INVALID device category is written as an empty category attribute rather than
                // as the enum name.
                if (current.fileInfo.DeviceCategory == ResourcesLibrary.DeviceCategoryInfo.INVALID)
                {
                    category = "";
                }
                xWriter.WriteStartElement("ACDB_FILE_INFO");
                xWriter.WriteAttributeString("category", category);
                xWriter.WriteAttributeString("SWP", current.fileInfo.VersionInfo.SWPName);
                xWriter.WriteAttributeString("major", current.fileInfo.VersionInfo.Major.ToString());
                xWriter.WriteAttributeString("minor", current.fileInfo.VersionInfo.Minor.ToString());
                xWriter.WriteAttributeString("revision", current.fileInfo.VersionInfo.Revision.ToString());
                xWriter.WriteAttributeString("codec", current.fileInfo.VersionInfo.CodecName);
                xWriter.WriteEndElement();
            }
            xWriter.WriteEndElement();
            qSMResult.LogSuccess();
            return qSMResult;
        }

        /// <summary>
        /// Opens a TABLE element whose ID is formatted by ConvertIDUInt32ToStr and whose name comes
        /// from the definition. The element is left open so that cal data nodes can be written
        /// inside it before the caller closes it.
        /// </summary>
        private QSMResult WriteStartTableNode(ref TableDefinition curTblDef, ExportTableData tblData, ref XmlWriter xWriter)
        {
            QSMResult qSMResult = new QSMResult();
            if (xWriter == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL XMLWriter received");
                return qSMResult;
            }
            xWriter.WriteStartElement("TABLE");
            xWriter.WriteAttributeString("ID", global::obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(tblData.m_tblID));
            xWriter.WriteAttributeString("name", curTblDef.TableName);
            qSMResult.LogSuccess("Export to XML: Table node header wrote for table: " + curTblDef.TableName);
            return qSMResult;
        }

        /// <summary>
        /// Serializes the XElement to a string and copies it into the writer through an XmlReader.
        /// The second WriteNode argument also copies default attributes.
        /// </summary>
        private QSMResult WriteCalDataNodeToXml(System.Xml.Linq.XElement calDataNode, ref XmlWriter xWriterCalDataList)
        {
            QSMResult qSMResult = new QSMResult();
            if (xWriterCalDataList == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL XMLWriter received");
                return qSMResult;
            }
            if (calDataNode == null)
            {
                qSMResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Export to XML: NULL calDataNode received");
                return qSMResult;
            }
            XmlReader reader = XmlReader.Create(new StringReader(calDataNode.ToString()));
            xWriterCalDataList.WriteNode(reader, true);
            qSMResult.LogSuccess();
            return qSMResult;
        }
    }
}

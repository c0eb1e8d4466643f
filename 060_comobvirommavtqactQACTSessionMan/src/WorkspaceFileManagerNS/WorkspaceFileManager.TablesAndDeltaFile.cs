/*
 * Routes workspace-level requests to the per-file managers kept in m_ACDBFileManagerMap, picking
 * them by file category, by file name, or by whether they expose global data. Codec file creation
 * and removal edit that map directly. Table, chunk and device queries forward to matching managers
 * and fold their codes into a QSMResult. Delta export works through each comparison entry marked
 * DIFF: it reads the current calibration value through GetCalData and hands it to an
 * ACDBDeltaFileManager whose format is chosen from the source file's version. The delta work runs
 * either in one call through SaveAcdbDeltaFile, or in steps: SetAcdbDeltaFileData once per table,
 * then SaveAcdbDeltaFileData once with the same manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        /// <summary>
        /// Builds a codec file manager beside the open workspace file and registers it in the
        /// manager map under a free key. It fails early with an invalid-session error when no
        /// workspace file is open. When CreateCodecInstance reports a failure, the map is left
        /// untouched and its result is returned as is.
        /// </summary>
        public QSMResult CreateCodecAcdbFileInstance()
        {
            QSMResult result = new QSMResult();
            if (!m_IsWorkspaceFile)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE,
                    "No workspace file is opened to create codec file.");
                return result;
            }
            // The codec file always lives in the workspace file's directory under the fixed name,
            // so a second call targets the same path.
            string fileLoc = Path.GetDirectoryName(m_FilePath);
            string fullPath = Path.Combine(fileLoc, "Codec_cal.acdb");
            //This is to ensure latest version format is used while creating CODEC file
            IACDBVersionInfo acdbVersionInfo;
            GetLatestACDBFileVersion(out acdbVersionInfo);

            // The latest version is copied field by field into a concrete AcdbVersionInfo for the
            // new file, and the same interface object is then set as the new manager's software
            // version.
            AcdbVersionInfo fileVersion = new AcdbVersionInfo(acdbVersionInfo.SWPName, acdbVersionInfo.Major,
                                                              acdbVersionInfo.Minor, acdbVersionInfo.Revision,
                                                              acdbVersionInfo.CodecName, acdbVersionInfo.CplInfo);

            IACDBFileManager codecFileManager = ACDBFileManager.CreateCodecInstance(fullPath, fileVersion,
                                                                                    m_DefinitionsManager, ref result);
            if (QSM_RESULT.SUCCESS == result.Code)
            {
                codecFileManager.SetSoftwareVersionInfo(acdbVersionInfo);
                // The key search starts at the current count and moves up until it finds an unused
                // key, because earlier removals can leave gaps and the count may already be in
                // use. Example: keys {0, 1, 3} give a count of 3, which is taken, so the codec
                // manager goes in at 4.
                uint countOfFileManagerMap = (uint) m_ACDBFileManagerMap.Count;
                while (true)
                {
                    if (!m_ACDBFileManagerMap.ContainsKey(countOfFileManagerMap))
                    {
                        m_ACDBFileManagerMap.Add(countOfFileManagerMap, codecFileManager);
                        result.LogSuccess("Created Codec file Instance");
                        break;
                    }
                    countOfFileManagerMap++;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the first codec manager found in the map and leaves all other managers alone. If
        /// no codec manager is found, the result is returned without a success being logged.
        /// </summary>
        public QSMResult RemoveCodecAcdbFileInstance()
        {
            QSMResult result = new QSMResult();
            if (!m_IsWorkspaceFile)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE,
                    "No workspace file is opened to create codec file.");
                return result;
            }
            foreach (uint key in m_ACDBFileManagerMap.Keys)
            {
                IACDBFileManager fileManager = m_ACDBFileManagerMap[key];
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    // The break right after Remove matters: going on through Keys after changing
                    // the dictionary would throw InvalidOperationException.
                    m_ACDBFileManagerMap.Remove(key);
                    result.LogSuccess();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Drops the cached WDSP node and raises the workspace modified flag, so the removal counts
        /// as an unsaved change. Unlike the codec methods, it does not check that a workspace file
        /// is open.
        /// </summary>
        public QSMResult RemoveWdspInfoFromWorkspace()
        {
            QSMResult result = new QSMResult();
            m_WDSPInfoNode = null;
            m_IsWorkspaceFileModified = true;
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Adds the table to every manager of the given category and stops at the first one that
        /// fails. Managers already updated keep the table, as nothing is rolled back. If no manager
        /// matches the category, the code stays ERROR_UNKNOWN and an error is logged.
        /// </summary>
        public QSMResult AddTable(FILE_CATEGORY fileCategory, uint tblID)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT fileMgrResult = QSM_RESULT.ERROR_UNKNOWN;
            foreach (KeyValuePair<uint, IACDBFileManager> kvp in m_ACDBFileManagerMap)
            {
                if (kvp.Value.FileInfo.FileType == fileCategory)
                {
                    fileMgrResult = kvp.Value.AddTable(tblID);
                    if (fileMgrResult != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                }
            }
            if (fileMgrResult != QSM_RESULT.SUCCESS)
            {
                result.LogError(fileMgrResult, "Error adding tables to file!");
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as AddTable, for chunk IDs: every manager of the category is
        /// updated until one fails, and no match at all ends as an ERROR_UNKNOWN error.
        /// </summary>
        public QSMResult AddChunk(FILE_CATEGORY fileCategory, ulong chunkId)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT fileMgrResult = QSM_RESULT.ERROR_UNKNOWN;
            foreach (KeyValuePair<uint, IACDBFileManager> kvp in m_ACDBFileManagerMap)
            {
                if (kvp.Value.FileInfo.FileType == fileCategory)
                {
                    fileMgrResult = kvp.Value.AddChunk(chunkId);
                    if (fileMgrResult != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                }
            }
            if (fileMgrResult != QSM_RESULT.SUCCESS)
            {
                result.LogError(fileMgrResult, "Error adding chunks to file!");
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }

        /// <summary>
        /// These private pass-throughs return the WDSP use-case and sub-graph-type nodes straight
        /// from the definitions manager.
        /// </summary>
        private XmlNode CollectWDSPUseCases()
        {
            return m_DefinitionsManager.CollectWDSPUseCases();
        }

        private XmlNode CollectWDSPSubGraphTypes()
        {
            return m_DefinitionsManager.CollectWDSPSubGraphTypes();
        }

        /// <summary>
        /// Both WDSP setters only forward the definition node to the definitions manager; nothing
        /// is kept in this class.
        /// </summary>
        public void SetDevicePropertiesDefWDSP(XmlNode defNode)
        {
            m_DefinitionsManager.SetWDSPDevPropertiesDef(defNode);
        }

        public void SetGlobalPropertiesDefWDSP(XmlNode defNode)
        {
            m_DefinitionsManager.SetWDSPGlobalPropertiesDef(defNode);
        }

        /// <summary>
        /// Asks the first codec manager in the map for its WDSP device list. Success is logged only
        /// when that list comes back non-null. With no codec manager, or a null list, the output is
        /// null and the result stays as constructed.
        /// </summary>
        public QSMResult GetAllWdspDeviceInfo(out List<WDSPDeviceProperties> wdspDevInfoList)
        {
            wdspDevInfoList = null;
            QSMResult result = new QSMResult();
            IACDBFileManager codecFileMngr = null;
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    codecFileMngr = fileManager;
                    break;
                }
            }
            if (codecFileMngr != null)
            {
                codecFileMngr.GetAllWdspDeviceInfo(out wdspDevInfoList);
                if (wdspDevInfoList != null)
                {
                    result.LogSuccess();
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the table from every manager of the category and halts on the first failure,
        /// without restoring managers already changed. With no matching manager, the result is an
        /// ERROR_UNKNOWN error.
        /// </summary>
        public QSMResult RemoveTable(FILE_CATEGORY fileCategory, uint tblID)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT fileMgrResult = QSM_RESULT.ERROR_UNKNOWN;
            foreach (KeyValuePair<uint, IACDBFileManager> kvp in m_ACDBFileManagerMap)
            {
                if (kvp.Value.FileInfo.FileType == fileCategory)
                {
                    fileMgrResult = kvp.Value.RemoveTable(tblID);
                    if (fileMgrResult != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                }
            }
            if (fileMgrResult != QSM_RESULT.SUCCESS)
            {
                result.LogError(fileMgrResult, "Error removing table from file!");
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }


        /// <summary>
        /// Returns the first codec manager in enumeration order. The code is set directly on the
        /// result, so, unlike the public methods, no success or error message is logged.
        /// </summary>
        internal QSMResult GetCodecACDBFileManager(out IACDBFileManager codecFileMgr)
        {
            QSMResult result = new QSMResult();
            codecFileMgr = null;
            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                if (fileMgr.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    codecFileMgr = fileMgr;
                    result.Code = QSM_RESULT.SUCCESS;
                    return result;
                }
            }
            result.Code = QSM_RESULT.ERROR_CODEC_FILE_NOT_FOUND;
            return result;
        }

        /// <summary>
        /// UI persistence data is held in m_uiPersistData, keyed by table ID and the full index
        /// set; these two methods only forward to it.
        /// </summary>
        public void GetUIPersistData(uint tblID, Indices indices, out byte[] binData)
        {
            binData = m_uiPersistData.GetUIPersistData(tblID, indices);
        }

        public void SetUIPersistData(uint tblID, Indices indices, byte[] binData)
        {
            m_uiPersistData.SetUIPersistData(tblID, indices, binData);
        }

        /// <summary>
        /// Writes the UI persistence data under a GUI_Data child of the given parent, reusing an
        /// existing child rather than adding a duplicate. When the conversion yields null, nothing
        /// is appended, which leaves an empty GUI_Data element if one was just created. Each call
        /// appends a new data node, so two calls on the same parent leave two nodes.
        /// </summary>
        internal void SaveUIPersistData(XElement parentNode)
        {
            XElement uiDataNode = parentNode.Element("GUI_Data");
            if (uiDataNode == null)
            {
                uiDataNode = new XElement("GUI_Data");
                parentNode.Add(uiDataNode);
            }
            XElement data = m_uiPersistData.ConvertUIPersistDataToXmlNode();
            if (data != null)
            {
                uiDataNode.Add(data);
            }
        }


        /// <summary>
        /// Takes the vocoder library for the version of whichever manager the map enumerates first;
        /// the loop exits after one entry. With an empty map the output stays null, yet the
        /// returned result still reports SUCCESS.
        /// </summary>
        public QSMResult GetVocoderLibrary(out VocoderLib vocLibrary)
        {
            vocLibrary = null;

            foreach (KeyValuePair<uint, IACDBFileManager> fileManager in m_ACDBFileManagerMap)
            {
                m_DefinitionsManager.GetVocoderLib(fileManager.Value.FileInfo.VersionInfo, out vocLibrary);
                break;
            }
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
        }

        /// <summary>
        /// Uses the first manager with global data access and returns that manager's own result.
        /// Support is true only when the call succeeds with a value whose first byte is 1; any
        /// other first byte means false. When no manager has global data access, a
        /// global-property-not-found error is returned.
        /// </summary>
        public QSMResult IsInstanceIdsSupported(out bool isSupported)
        {
            isSupported = false;
            byte[] value;
            foreach (IACDBFileManager fileMngr in m_ACDBFileManagerMap.Values)
            {
                if (fileMngr.HasGlobalDataAccess)
                {
                    QSMResult result = fileMngr.GetInstanceIdSupportedInfo(out value);
                    if (result.Code == QSM_RESULT.SUCCESS && null != value)
                    {
                        isSupported = (value[0] == 1);
                    }
                    return result;
                }
            }
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND, "Unable to find the Global File in Session List");
        }

        /// <summary>
        /// Uses the same lookup as IsInstanceIdsSupported, but here a successful call with any
        /// non-null value counts as supported; the bytes themselves are not inspected.
        /// </summary>
        public QSMResult ProcIDSupported(out bool isSupported)
        {
            isSupported = false;
            byte[] value;
            foreach (IACDBFileManager fileMngr in m_ACDBFileManagerMap.Values)
            {
                if (fileMngr.HasGlobalDataAccess)
                {
                    QSMResult result = fileMngr.GetProcIdSupportedInfo(out value);
                    if (result.Code == QSM_RESULT.SUCCESS && null != value)
                    {
                        isSupported = true;
                    }
                    return result;
                }
            }
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND, "Unable to find the Global File in Session List");
        }

        /// <summary>
        /// Produces the full binary image in three steps: save the workspace files, save the
        /// complete image through the image file manager, then read that image file from disk. Any
        /// failure returns its code and leaves the output null. A missing image manager yields
        /// ERROR_DATA_NOT_FOUND, but only after the save has already run.
        /// </summary>
        public QSM_RESULT GetWholeACDBBinaryData(out byte[] binData)
        {
            binData = null;
            QSMResult result = SaveFile(false, false, false);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result.Code;
            }

            if (_acdbImageFileManager == null)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            if (QSM_RESULT.SUCCESS == result.Code)
            {
                result = _acdbImageFileManager.SaveCompleteImageFile();
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result.Code;
                }
                // The bytes come from the image file on disk, so they reflect the
                // SaveCompleteImageFile call just above.
                binData = File.ReadAllBytes(_acdbImageFileManager.ImageFilePath);

                return QSM_RESULT.SUCCESS;

            }
            return result.Code;
        }

        /// <summary>
        /// Builds and writes a delta file in one pass from a list of comparison results. Only
        /// entries marked DIFF, in tables from the list below, contribute. Their current
        /// calibration values are read back through GetCalData and added to a new delta manager,
        /// which is then saved. A failure to read any payload aborts the whole export before
        /// anything is written.
        /// </summary>
        public QSMResult SaveAcdbDeltaFile(QSMFileTypeInfo fileInfo, List<ParamTableInfo> comparisonData,
            string acdbDeltaFilePath, out string acdbDeltaFileNames)
        {
            // Table IDs outside this list are skipped without error.
            List<uint> supportedTableIds = new List<uint>
                {
                    1, 2, 9, 4, 40, 41, 42, 43, 24, 23, 25, 47, 46, 45
                };
            QSMResult result = new QSMResult();
            acdbDeltaFileNames = null;
            IACDBVersionInfo acdbFileVersion = null;
            // The version comes from the open file whose name matches fileInfo.FileName. If none
            // matches, an error is returned.
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                string fileName = Path.GetFileName(fileManager.FileInfo.FilePath);
                if (fileName == fileInfo.FileName)
                {
                    acdbFileVersion = fileManager.FileInfo.VersionInfo;
                    break;
                }
            }

            if (acdbFileVersion == null)
            {
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "No open file matches the given file name.");
                return result;
            }

            // The delta format is chosen from the source version: a major of 12 or higher gives
            // 1.0, a lower major with CplInfo present gives 0.1, and anything else gives 0.0.
            // Example: major 11 with CplInfo set selects (0, 1).
            ACDBDeltaFileManager acdbDeltaManager;
            if (acdbFileVersion.Major >= 12)
            {
                acdbDeltaManager = new ACDBDeltaFileManager(1, 0);
            }
            else if (acdbFileVersion.CplInfo.HasValue)
            {
                acdbDeltaManager = new ACDBDeltaFileManager(0, 1);
            }
            else
            {
                acdbDeltaManager = new ACDBDeltaFileManager(0, 0);
            }

            foreach (ParamTableInfo tableInfo in comparisonData)
            {
                if (!supportedTableIds.Contains(tableInfo.TableID))
                {
                    continue;
                }
                PrimaryIndices primaryIndices = tableInfo.primaryIndices;
                foreach (Guid compareKey in tableInfo.comparisionInfo.Data.Keys)
                {
                    ParamCompareInfo compareInfo = tableInfo.comparisionInfo.Data[compareKey];
                    if (compareInfo.DiffCode != DiffCodes.DIFF)
                    {
                        continue;
                    }
                    // The left side of the comparison supplies the secondary indices. These are
                    // merged with the table's primary indices into the full key used to read the
                    // payload.
                    SecondaryIndices secondaryIndices = tableInfo.comparisionInfo.Data[compareKey].LeftACDBData;
                    TableDefinition tableDefinition;
                    // An entry whose table has no definition is skipped silently.
                    if (m_DefinitionsManager.GetTableDefinition(tableInfo.TableID, out tableDefinition) != QSM_RESULT.SUCCESS)
                    {
                        continue;
                    }
                    Indices indices;
                    tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices);
                    byte[] payLoad;
                    result = GetCalData(tableInfo.TableID, indices, out payLoad);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        // The error is logged on top of the failed GetCalData result and returned,
                        // so no delta file is saved.
                        result.LogError(QSM_RESULT.ERROR_INVALID_PAYLOAD, "getting payload failed");
                        return result;
                    }

                    // Module and param IDs default to 0 when the merged indices have no such
                    // entry.
                    uint moduleId = 0;
                    uint paramId = 0;
                    foreach (KeyValuePair<TABLE_INDEX, uint> index in indices.IndicesList)
                    {
                        if (index.Key == TABLE_INDEX.MODULE)
                        {
                            moduleId = index.Value;
                        }
                        else if (index.Key == TABLE_INDEX.PARAM)
                        {
                            paramId = index.Value;
                        }
                    }

                    // The table ID picks one of three writers: the first group goes to the voice
                    // writer along with the primary indices, the second to the voice stream
                    // writer, and every other supported ID to the audio writer.
                    if (tableInfo.TableID == 24 || tableInfo.TableID == 23 || tableInfo.TableID == 47 || tableInfo.TableID == 46)
                    {
                        SetACDBDeltaDataForVoiceTBLs(acdbFileVersion, acdbDeltaManager, tableInfo, indices, payLoad,
                            moduleId, paramId, primaryIndices);
                    }
                    else if (tableInfo.TableID == 25 || tableInfo.TableID == 45)
                    {
                        SetAcdbDeltaDataForVoiceStreamTBLs(acdbFileVersion, acdbDeltaManager, tableInfo, indices, payLoad,
                            moduleId, paramId);
                    }
                    else
                    {
                        SetAcdbDeltaDataForAudioTBLs(acdbDeltaManager, tableInfo, tableDefinition, indices, payLoad,
                            moduleId, paramId);
                    }
                }
            }

            // This save runs even when no entry contributed, so an empty comparison list still
            // leads to a save call.
            result = acdbDeltaManager.SaveDeltaDataFile(fileInfo, acdbDeltaFilePath, acdbFileVersion, out acdbDeltaFileNames);
            return result;
        }

        /// <summary>
        /// Incremental form of SaveAcdbDeltaFile: adds the DIFF entries of one table to a delta
        /// manager that the caller keeps between calls and later passes to SaveAcdbDeltaFileData.
        /// Secondary indices come from ACDBData, and the V2 writers are used.
        /// </summary>
        public QSMResult SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo, DeltaParamTableInfo comparisonData,
            ref ACDBDeltaFileManager acdbDeltaFileManager)
        {
            List<uint> supportedTableIds = new List<uint>
                {
                    1, 2, 9, 4, 40, 41, 42, 43, 24, 23, 25, 47, 46, 45
                };
            QSMResult result = new QSMResult();
            IACDBVersionInfo acdbFileVersion = null;
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                string fileName = Path.GetFileName(fileManager.FileInfo.FilePath);
                if (fileName == fileInfo.FileName)
                {
                    acdbFileVersion = fileManager.FileInfo.VersionInfo;
                    break;
                }
            }

            if (acdbFileVersion == null)
            {
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "No open file matches the given file name.");
                return result;
            }

            // The manager is created only on the first call, from the version of the file matched
            // on that call. Later calls reuse it as passed, whatever file they name.
            if (acdbDeltaFileManager == null)
            {
                if (acdbFileVersion.Major >= 12)
                {
                    acdbDeltaFileManager = new ACDBDeltaFileManager(1, 0);
                }
                else if (acdbFileVersion.CplInfo.HasValue)
                {
                    acdbDeltaFileManager = new ACDBDeltaFileManager(0, 1);
                }
                else
                {
                    acdbDeltaFileManager = new ACDBDeltaFileManager(0, 0);
                }
            }

            // An unsupported table returns the result as constructed, though the manager may
            // already have been created above.
            if (!supportedTableIds.Contains(comparisonData.TableID))
            {
                return result;
            }

            PrimaryIndices primaryIndices = comparisonData.primaryIndices;
            foreach (Guid compareKey in comparisonData.comparisionInfo.Data.Keys)
            {
                DeltaParamCompareInfo compareInfo = comparisonData.comparisionInfo.Data[compareKey];
                if (compareInfo.DiffCode != DiffCodes.DIFF)
                {
                    continue;
                }
                SecondaryIndices secondaryIndices = comparisonData.comparisionInfo.Data[compareKey].ACDBData;
                TableDefinition tableDefinition;
                if (m_DefinitionsManager.GetTableDefinition(comparisonData.TableID, out tableDefinition) != QSM_RESULT.SUCCESS)
                {
                    continue;
                }
                Indices indices;
                tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices);
                byte[] payLoad;
                // A payload read failure returns at once, but entries added to the shared manager
                // earlier in this call or in previous calls stay in it.
                result = GetCalData(comparisonData.TableID, indices, out payLoad);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    result.LogError(QSM_RESULT.ERROR_INVALID_PAYLOAD, "getting payload failed");
                    return result;
                }

                uint moduleId = 0;
                uint paramId = 0;
                foreach (KeyValuePair<TABLE_INDEX, uint> index in indices.IndicesList)
                {
                    if (index.Key == TABLE_INDEX.MODULE)
                    {
                        moduleId = index.Value;
                    }
                    else if (index.Key == TABLE_INDEX.PARAM)
                    {
                        paramId = index.Value;
                    }
                }

                if (comparisonData.TableID == 24 || comparisonData.TableID == 23 || comparisonData.TableID == 47 || comparisonData.TableID == 46)
                {
                    SetACDBDeltaDataV2ForVoiceTBLs(acdbFileVersion, acdbDeltaFileManager, comparisonData, indices, payLoad,
                        moduleId, paramId, primaryIndices);
                }
                else if (comparisonData.TableID == 25 || comparisonData.TableID == 45)
                {
                    SetAcdbDeltaDataV2ForVoiceStreamTBLs(acdbFileVersion, acdbDeltaFileManager, comparisonData, indices,
                        payLoad, moduleId, paramId);
                }
                else
                {
                    SetAcdbDeltaDataV2ForAudioTBLs(acdbDeltaFileManager, comparisonData, tableDefinition, indices, payLoad,
                        moduleId, paramId);
                }
            }

            // The returned result is the last GetCalData result, or the one constructed at the
            // start when no entry was DIFF.
            return result;
        }

        /// <summary>
        /// Writes the delta data gathered by SetAcdbDeltaFileData, using the version of the open
        /// file named by fileInfo. With no matching file, the names output is null and nothing is
        /// saved.
        /// </summary>
        public QSMResult SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath,
            ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames)
        {
            QSMResult result = new QSMResult();
            IACDBVersionInfo acdbFileVersion = null;
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                string fileName = Path.GetFileName(fileManager.FileInfo.FilePath);
                if (fileName == fileInfo.FileName)
                {
                    acdbFileVersion = fileManager.FileInfo.VersionInfo;
                    break;
                }
            }
            if (acdbFileVersion == null)
            {
                acdbDeltaFileNames = null;
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "No open file matches the given file name.");
                return result;
            }
            result = acdbDeltaFileManager.SaveDeltaDataFile(fileInfo, acdbDeltaFilePath, acdbFileVersion, out acdbDeltaFileNames);
            return result;
        }

        /// <summary>
        /// Adds one audio-table delta entry, with the index values reordered into the table
        /// definition's sequence.
        /// </summary>
        private static void SetAcdbDeltaDataForAudioTBLs(ACDBDeltaFileManager acdbDeltaManager,
            ParamTableInfo tableInfo, TableDefinition tableDefinition, Indices indicesList,
            byte[] payLoad, uint moduleId, uint paramId)
        {
            uint[] indicesArray = null;
            tableDefinition.GetIndicesInTableSequenceOrder(indicesList.IndicesList, out indicesArray);

            //Need to do special handling for V1 and V2
            //V2 format takes only Key index samples, Module and Param id's.
            if (1 == acdbDeltaManager.m_FileMajor
                && 0 == acdbDeltaManager.m_FileMinor)
            {
                acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, indicesArray, payLoad);
            }
            else
            {
                List<uint> idxSampleList = new List<uint>();
                // The last two ordered entries are left out here, while module and param go in as
                // separate arguments. Example: [a, b, c, m, p] gives [a, b, c], and an array
                // shorter than two gives an empty list.
                for (int idxLoopVar = 0; idxLoopVar < indicesArray.Length - 2; idxLoopVar++)
                {
                    idxSampleList.Add(indicesArray[idxLoopVar]);
                }

                acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, idxSampleList.ToArray(), moduleId,
                    paramId, payLoad);
            }
        }

        /// <summary>
        /// Adds one voice stream delta entry, but only for the module IDs in the map below; any
        /// other module ID is skipped without a message.
        /// </summary>
        private void SetAcdbDeltaDataForVoiceStreamTBLs(IACDBVersionInfo acdbFileVersion,
            ACDBDeltaFileManager acdbDeltaManager, ParamTableInfo tableInfo, Indices indicesList, byte[] payLoad,
            uint moduleId, uint paramId)
        {
            // Each supported module ID is tied to a path string, which is passed to the vocoder
            // library along with the vocoder indices to get the stream indices.
            Dictionary<uint, string> supportedModuleMap = new Dictionary<uint, string>
                {
                    {0x10ee3, "RX"},
                    {0x10eec, "RX"},
                    {0x10f0b, "RX"},
                    {0x10f13, "TX"},
                    {0x10f15, "TX"}
                };
            VocoderLib vocLib;
            m_DefinitionsManager.GetVocoderLib(acdbFileVersion, out vocLib);

            // Slot 0 holds the network index and slot 1 the voice bandwidth index; either one
            // stays 0 when it is absent from the merged indices.
            uint[] dspVocoderMap = new uint[2];
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.NETWORK))
            {
                dspVocoderMap[0] = indicesList.IndicesList[TABLE_INDEX.NETWORK]; //NetworkId
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
            {
                dspVocoderMap[1] = indicesList.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH]; //Voice_BW
            }

            foreach (KeyValuePair<uint, string> moduleIdVSPath in supportedModuleMap)
            {
                if (moduleIdVSPath.Key == moduleId)
                {
                    List<uint> idxSampleList = new List<uint>();
                    uint[] vsIndices = vocLib.getStreamTableIndices(dspVocoderMap, moduleIdVSPath.Value);
                    // For format 1.0, the stream indices are followed by module, instance and
                    // param from the merged indices. All three must be present, as the dictionary
                    // indexer throws KeyNotFoundException otherwise.
                    if (1 == acdbDeltaManager.m_FileMajor
                        && 0 == acdbDeltaManager.m_FileMinor)
                    {
                        idxSampleList.AddRange(vsIndices);
                        idxSampleList.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                        idxSampleList.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                        idxSampleList.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);
                        acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, idxSampleList.ToArray(), payLoad);
                    }
                    else
                    {
                        acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, vsIndices, moduleId, paramId, payLoad);
                    }
                    break;
                }
            }
            
        }

    }
}

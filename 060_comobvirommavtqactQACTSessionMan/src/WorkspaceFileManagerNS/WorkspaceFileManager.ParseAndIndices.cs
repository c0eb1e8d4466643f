/*
 * Loads the session's ACDB files into the definitions manager and answers index and property
 * queries across every file in m_ACDBFileManagerMap. ParseFile runs a fixed sequence: import
 * definition and DSP info nodes, parse each file header, ask for missing CDSP table definitions
 * through OnCDSPTableDefRequired, read global info, parse calibration tables, rebuild the name
 * database, set up the dynamic vocoder library, and validate each file. One QSMResult is passed by
 * reference through most of these steps, so each step's code decides whether the next runs.
 * ParseFile stores the definitions manager in m_DefinitionsManager, and the refresh methods and
 * GetPidVersions use it later. Query methods either merge results from all files or stop at the
 * first file that matches or answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib;
using System.IO;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        #region IWorkspaceFileManager Members

        /// <summary>
        /// Header parsing, table parsing and validation all write into the caller's result, and the
        /// GetGlobalInfo step replaces it outright. parseMode is only passed on to ParseCalTables.
        /// </summary>
        public void ParseFile(DefinitionsManager definitionManager, ref QSMResult result, PARSE_MODE parseMode = PARSE_MODE.JIT)
        {
            // The field is set before any import because every later step, including
            // InitializeNameDB and the refresh methods, reaches the definitions manager through
            // it.
            m_DefinitionsManager = definitionManager;            

            //! Import SSR Server Definitions
            if (m_DefinitionsNode != null)
            {
                // The definitions node is imported without a result check, ahead of all DSP info
                // nodes.
                m_DefinitionsManager.ImportDefinitions(m_DefinitionsNode);
            }
            //! Import ADSP Information Node
            if (m_ADSPInfoNode != null)
            {
                QSM_RESULT tmpResult = m_DefinitionsManager.ImportADSPInfo(m_ADSPInfoNode);
                // A failed import is logged on result, but SupportADSP is still set below, so the
                // flag tracks only that the node was present.
                if (tmpResult != QSM_RESULT.SUCCESS)
                {
                    result.LogError(tmpResult, "Unable to import ADSP information");
                }
                m_DefinitionsManager.SupportADSP= true;
            }
            //! Import WDSP Information Node
            if (m_WDSPInfoNode != null)
            {
                QSM_RESULT tmpResult = m_DefinitionsManager.ImportWDSPInfo(m_WDSPInfoNode);
                if (tmpResult != QSM_RESULT.SUCCESS)
                {
                    result.LogError(tmpResult, "Unable to import WDSP information");
                }
                // As with ADSP, the support flag is set whether or not the import succeeded.
                m_DefinitionsManager.SupportWDSP = true;
            }
            //! Import WHS Information Node
            if (m_WHSInfoNode != null)
            {
                QSM_RESULT tmpResult = m_DefinitionsManager.ImportWHSInfo(m_WHSInfoNode);
                if (tmpResult != QSM_RESULT.SUCCESS)
                {
                    result.LogError(tmpResult, "Unable to import WHS information");
                }
                 // Set even when the WHS import logged an error above.
                 m_DefinitionsManager.SupportWHS = true;
            }
            //DSPs should be handled dynamically. The previous 3 DSPs are handled separately for backward compatibility
            foreach (DSP_TYPE dspType in m_xDSPNodes.Keys)
            {
                // Each DSP type is imported on its own. A failure logs an error naming that type,
                // and the remaining types are still imported.
                QSM_RESULT tmpResult = m_DefinitionsManager.ImportxDSPInfo(dspType, m_xDSPNodes[dspType]);
                if (tmpResult != QSM_RESULT.SUCCESS)
                {
                    String msg = String.Format("Unable to import {0} information", dspType.ToString());
                    result.LogError(tmpResult, msg);
                }
            }

            //! Continue parsing the file: Get File properties

            bool bHasCDSPDef = false;
            {
                // Each codec name is collected once. Example: three headers for codecs A, A and B
                // all needing tables give the list [A, B], so the request event fires twice, not
                // three times.
                List<String> codecNameWithoutCDSPTable = new List<string>();
                //retrieve file properties from file parse.
                foreach (var item in m_ACDBFileManagerMap)
                {
                    (item.Value as ACDBFileManager).ParseHeader(definitionManager, ref result);
                    // The CDSP warning does not stop header parsing. Any other code that is not
                    // SUCCESS ends the loop, and later files keep unparsed headers.
                    if (result.Code == QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF)
                    {
                         bHasCDSPDef = true;
                         if (!codecNameWithoutCDSPTable.Contains(item.Value.FileInfo.VersionInfo.CodecName))
                         {
                             codecNameWithoutCDSPTable.Add(item.Value.FileInfo.VersionInfo.CodecName);
                         }
                    }
                    else if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                }
                // AMDB sessions stop here, after headers only. No CDSP prompt, table parse, name
                // database or validation runs, and result keeps whatever the header parse left,
                // without the final logging at the end of this method.
                if(m_IsAMDBFile)
                    return;
                // The prompt happens only when a handler is subscribed. With none, codecs lacking
                // table definitions go on without a prompt and without the info log below.
                if (bHasCDSPDef && OnCDSPTableDefRequired != null)
                {
                    foreach (String codecName in codecNameWithoutCDSPTable)
                    {
                        OFCDSPDefinitionRequiredEventArgs requestArg = new OFCDSPDefinitionRequiredEventArgs(QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF);
                        requestArg.CodecName = codecName;
                        // The handler runs before the next line and answers by setting
                        // EventResponse and CDSPTableDefinition on this same args object.
                        OnCDSPTableDefRequired(requestArg);

                        if (requestArg.EventResponse == OFCDSPDefinitionRequiredEventArgs.OpenFileEventResponse.OFER_CANCEL_FILE_OPEN)//if file type is ACDB and user has cancelled
                        {
                            // Cancelling stops the prompts for any remaining codecs. The error
                            // type then skips all later parsing at the next check and ends in the
                            // error branch at the bottom.
                            result.LogError(QSM_RESULT.ERROR_FILE_OPEN_USER_CANCELED, "Requested to cancel file open operation as no CDSP Table Definition available");
                            break;
                        }
                        else if (requestArg.EventResponse == OFCDSPDefinitionRequiredEventArgs.OpenFileEventResponse.OFER_FILE_OPEN_WITH_CDSP_TABLE_DEF
                            && requestArg.CDSPTableDefinition != null)
                        {
                            // Definitions from several responses pile up in the definitions
                            // manager, which hands them to the table parse through
                            // GetTableDefinitions.
                            definitionManager.AppendCDSPTableDefinitions(requestArg.CDSPTableDefinition);
                        }
                        else// file type is SND or GLOBAL or ACDB and user chooses to continuiing file open operation without CDSP definition
                        {
                            // A response that asks to open with definitions but supplies a null
                            // definition also ends up here.
                            QSMResult.LogInfo("No CDSP Table Definition available. Continuing to open file without CDSP Table Definition for codec: " + codecName);
                        }
                    }
                }

                //! Get Global Info
                GlobalPropertyInfo globalInfo;

                //! Parse Other stuff
                if (result.Type != QSMResult.QSM_RESULT_TYPE.ERROR)
                {
                    // The caller's result becomes the object GetGlobalInfo returns, so header
                    // warnings such as the CDSP warning no longer reach the final check.
                    result = GetGlobalInfo(out globalInfo);
                    if (result.Code == QSM_RESULT.SUCCESS && globalInfo != null)
                    {
                        m_DefinitionsManager.ImportCustomTopologiesFromGlobapProperties(globalInfo);
                    }
                    //! Update the sequence number of static topologies
                    m_DefinitionsManager.UpdateSequenceForStaticTopologies(globalInfo);

                    // An error from global info skips table parsing, the name database and vocoder
                    // setup, but validation below still runs.
                    if (result.Type != QSMResult.QSM_RESULT_TYPE.ERROR)
                    {
                        foreach (var item in m_ACDBFileManagerMap)
                        {
                            // AMDB entries in a mixed map had their headers parsed above and are
                            // left out of table parsing.
                            if (item.Value.FileInfo.FileType != FILE_CATEGORY.AMDB)//skip for AMDB files except for Parsing Headers.
                            {
                                TableDefinitions tableDef;
                                // Definitions are fetched per file, after the CDSP responses, so
                                // any appended CDSP tables are part of what each parse receives.
                                QSM_RESULT status = m_DefinitionsManager.GetTableDefinitions(out tableDef);
                                //If definitions failed to be imported, can't happen, but, better safe than sorry
                                if (status == QSM_RESULT.SUCCESS)
                                {
                                    // The shared result is passed in, so the first failing file's
                                    // code is what the check below sees.
                                    item.Value.ParseCalTables(ref result, tableDef, parseMode);
                                    if (result.Code != QSM_RESULT.SUCCESS)
                                    {
                                        // The first table-parse failure stops the loop, and that
                                        // result is what the file open reports.
                                        break;//stop parsing
                                    }
                                }
                            }
                        }
                        // Name database failures are only logged. The table-parse result is kept,
                        // so a parse error fails the file open.
                        QSMResult nameDBResult = InitializeNameDB();
                        // Only failures returned in the result are logged here. An exception
                        // thrown inside InitializeNameDB, such as one for a repeated device ID,
                        // leaves ParseFile.
                        if (nameDBResult.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
                        {
                            QSMResult.LogInfo("Failed to initialize NameDB");
                        }
                        if (globalInfo != null)
                        {
                            // The vocoder library gets a payload only when global info exists and
                            // holds custom CVD combinations. The other two cases both pass null.
                            CustomCVDCombinationsList cvdCllist = globalInfo.GetCustomCVDConfigData();
                            if (cvdCllist == null)
                            {
                                m_DefinitionsManager.InitializeDynamicVocoderLib(null);
                            }
                            else
                            {
                                m_DefinitionsManager.InitializeDynamicVocoderLib(cvdCllist.GeneratePayload());
                            }
                        }
                        else
                        {
                            m_DefinitionsManager.InitializeDynamicVocoderLib(null);
                        }
                    }

                    //! Validate Properties
                    if (this._acdbImageFileManager != null)
                    {
                        // Every file is validated, AMDB entries included. The workspace warning
                        // sets the flag and the loop goes on, while an error stops it. Because
                        // result is shared, the code left afterwards belongs to the last file
                        // validated.
                        foreach (var item in m_ACDBFileManagerMap)
                        {
                            item.Value.ValidateProperties(ref result);
                            if (result.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
                            {
                                // This field is only set to true in this file and never cleared
                                // here, so once set it stays set for later ParseFile calls on the
                                // same instance.
                                m_IsWorkspaceRequired = true;
                            }
                            else if (result.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
                            {
                                QSMResult.LogError("Failed to validate ACDB File(s). Aborting File Open operation!!", QSM_RESULT.ERROR_UNKNOWN);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Same validation loop as above, with the same handling of the workspace
                        // warning and of errors.
                        foreach (var item in m_ACDBFileManagerMap)
                        {
                            item.Value.ValidateProperties(ref result);
                            if (result.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
                            {
                                m_IsWorkspaceRequired = true;
                            }
                            else if (result.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
                            {
                                QSMResult.LogError("Failed to validate ACDB File(s). Aborting File Open operation!!", QSM_RESULT.ERROR_UNKNOWN);
                                break;
                            }
                        }
                    }
                }
            }

            // An exact OK code, or the workspace warning of the last validated file, counts as
            // success. Any other warning left at this point is reported through the error path,
            // using that warning's code.
            if (result.Code == QSM_RESULT.SUCCESS || (m_IsWorkspaceRequired && result.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE))
            {
                // Example: the first file returns the workspace warning and the second leaves the
                // code at SUCCESS. The flag is true, so the warning is still reported and the
                // caller is asked to open the workspace file.
                if (m_IsWorkspaceRequired)
                {
                    result.LogWarning(QSM_RESULT.WARNING_REQUIRE_QWSP_FILE, "Please open workspace file");
                }
                else
                    result.LogSuccess();
            }
            else
            {
                result.LogError(result.Code, "Failed to parse file: " + m_FilePath);
            }
        }

        #region Private Methods
        /// <summary>
        /// Builds the name database in order: InitNameDB, device names, codec path names, global
        /// properties, then the WDSP refreshes. Each step reassigns result without checking it, so
        /// the value returned reflects only the global-property step.
        /// </summary>
        private QSMResult InitializeNameDB()
        {
            QSMResult result = new QSMResult();
            result = m_DefinitionsManager.InitNameDB();

            //Refresh Device names
            List<DeviceProperties> deviceInfos;
            result = GetAllDeviceInfo(out deviceInfos);
            Dictionary<uint, string> deviceNameFromACDBFile = new Dictionary<uint, string>();
            // The device list is walked without checking whether the device query succeeded.
            foreach (DeviceProperties info in deviceInfos)
            {
                try
                {
                    // Dictionary.Add throws on a repeated device ID. The catch rethrows it as a
                    // plain Exception carrying the message and stack trace text, so a duplicate
                    // ends name database setup and leaves ParseFile.
                    deviceNameFromACDBFile.Add(info.DeviceId, info.GetDeviceName());
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + ex.StackTrace);
                }
            }
            m_DefinitionsManager.RefreshDeviceNames(deviceNameFromACDBFile);

            //Refresh codec path names
            List<CodecProperties> codecPathInfos ;
            result = GetAllCodecInfo(out codecPathInfos);
            Dictionary<UInt32, string> codecPathNameFromACDBFile  = new Dictionary<UInt32, string>();
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                foreach (CodecProperties info in codecPathInfos)
                {
                    // A repeated codec ID throws ArgumentException here without being wrapped. If
                    // the query failed, an empty map is still passed on below.
                    codecPathNameFromACDBFile.Add(info.CodecId, info.GetCodecName());
                }
            }
            m_DefinitionsManager.RefreshCodecPathNames(codecPathNameFromACDBFile);

            //Refresh from GPI
            GlobalPropertyInfo globalInfo;
            result = GetGlobalInfo(out globalInfo);
            if (result.Code == QSM_RESULT.SUCCESS && globalInfo != null)
            {
                m_DefinitionsManager.RefreshFromGlobalProperty(globalInfo);
            }
            else if (result.Type == QSMResult.QSM_RESULT_TYPE.WARNING)
            {
                // A warning from global info is turned into success, while an error is returned as
                // it is.
                result.LogSuccess();
            }
            //WDSP Refresh
            m_DefinitionsManager.RefreshWdspUsecaseDefintions();
            m_DefinitionsManager.RefreshWdspSubgraphDefintions();

            return result;
        }

        /// <summary>
        /// Rebuilds only the device names and always reports success, whatever the device query
        /// returned. A repeated device ID throws ArgumentException out of this method unwrapped,
        /// unlike in InitializeNameDB.
        /// </summary>
        public QSMResult RefreshDevicePropertiesNameDB()
        {
            QSMResult result = new QSMResult();

            List<DeviceProperties> deviceInfos;
            result = GetAllDeviceInfo(out deviceInfos);
            Dictionary<uint, string> deviceNameFromACDBFile = new Dictionary<uint, string>();
            foreach (DeviceProperties info in deviceInfos)
            {
                deviceNameFromACDBFile.Add(info.DeviceId, info.GetDeviceName());
            }
            m_DefinitionsManager.RefreshDeviceNames(deviceNameFromACDBFile);
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// A failed codec query still refreshes with an empty map, and the method then reports
        /// success.
        /// </summary>
        public QSMResult RefreshCodecPathPropertiesNameDB()
        {
            QSMResult result = new QSMResult();

            List<CodecProperties> codecPaths ;
            result = GetAllCodecInfo(out codecPaths);
            Dictionary<UInt32, string> codecPathNameFromACDBFile = new Dictionary<UInt32, string>();
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                foreach (CodecProperties info in codecPaths)
                {
                    codecPathNameFromACDBFile.Add(info.CodecId, info.GetCodecName());
                }
            }
            m_DefinitionsManager.RefreshCodecPathNames(codecPathNameFromACDBFile);
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// The refresh is skipped when global info is missing or failed, yet success is reported
        /// either way.
        /// </summary>
        public QSMResult RefreshGlobalPropertiesNameDB()
        {
            QSMResult result = new QSMResult();
            GlobalPropertyInfo globalInfo;
            result = GetGlobalInfo(out globalInfo);
            if (result.Code == QSM_RESULT.SUCCESS && globalInfo != null)
            {
                m_DefinitionsManager.RefreshFromGlobalProperty(globalInfo);
            }
            result.LogSuccess();
            return result;
        }

        #endregion

        #region Get Information

        /// <summary>
        /// Merges the primary indices for one table from every file. Example: file A gives [x, y]
        /// and file B gives [y, z]. If the two y entries compare equal, the result is [x, y, z].
        /// </summary>
        public List<PrimaryIndices> GetPrimaryIndicesList(uint tblID, ref QSMResult result)
        {
            List<PrimaryIndices> primaryIndicesList = new List<PrimaryIndices>();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                List<PrimaryIndices> primaryIndices;
                try
                {
                    item.GetPrimeIndicesList(tblID, out primaryIndices);
                    if (primaryIndices != null)
                    {
                        // Union uses PrimaryIndices' default equality, keeps first-seen order, and
                        // also drops duplicates within a single list. Files that return null add
                        // nothing.
                        primaryIndicesList = primaryIndicesList.Union(primaryIndices).ToList();
                    }
                }
                catch (Exception ex)
                {
                    string error = string.Format("Could not query primary indices for table 0x{0:X8} in file: {1}\r\n \t{2} ", tblID, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                    // One failing file discards everything merged so far. The caller gets an empty
                    // list plus the error, never a partial merge.
                    primaryIndicesList.Clear();
                    return primaryIndicesList;
                }

            }
            result.LogSuccess();
            return primaryIndicesList;
        }

        /// <summary>
        /// Only the first GLOBAL file is queried, and later GLOBAL files are ignored. With no
        /// GLOBAL file, the list is empty and result is left as the caller passed it.
        /// </summary>
        public List<PrimaryIndices> GetPrimaryIndicesListGlobalFile(uint tblID, ref QSMResult result)
        {
            List<PrimaryIndices> primaryIndicesList = new List<PrimaryIndices>();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                if (item.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    List<PrimaryIndices> primaryIndices;
                    try
                    {
                        item.GetPrimeIndicesList(tblID, out primaryIndices);
                        if (primaryIndices != null)
                        {
                            primaryIndicesList = primaryIndicesList.Union(primaryIndices).ToList();
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = string.Format("Could not query primary indices for table 0x{0:X8} in file: {1}\r\n \t{2} ", tblID, item.FileInfo.FilePath, ex.Message);
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                        primaryIndicesList.Clear();
                        return primaryIndicesList;
                    }
                    result.LogSuccess();
                    return primaryIndicesList;
                }
            }
            return primaryIndicesList;
        }

        /// <summary>
        /// Queries only the first file whose type and device category both match. With no match,
        /// the list is empty and result is left untouched.
        /// </summary>
        public List<PrimaryIndices> GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, ref QSMResult result)
        {
            List<PrimaryIndices> primaryIndicesList = new List<PrimaryIndices>();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                if (item.FileInfo.FileType == fileInfo.FileType
                    && item.FileInfo.DeviceCategory == fileInfo.DeviceCategory)
                {
                    List<PrimaryIndices> primaryIndices;
                    try
                    {
                        item.GetPrimeIndicesList(tblID, out primaryIndices);
                        if (primaryIndices != null)
                        {
                            primaryIndicesList = primaryIndicesList.Union(primaryIndices).ToList();
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = string.Format("Could not query primary indices for table 0x{0:X8} in file: {1}\r\n \t{2} ", tblID, item.FileInfo.FilePath, ex.Message);
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                        primaryIndicesList.Clear();
                        return primaryIndicesList;
                    }
                    result.LogSuccess();
                    break;
                }
            }
            return primaryIndicesList;
        }

        public Dictionary<UInt32, UInt32> GetPidVersions(QSMFileTypeInfo fileInfo, ref QSMResult result)
        {
            Dictionary<UInt32, UInt32> pidMap = new Dictionary<UInt32, UInt32>();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                if (item.FileInfo.FileType == fileInfo.FileType
                    && item.FileInfo.DeviceCategory == fileInfo.DeviceCategory)
                {
                    try
                    {
                        // The versions come from the definitions manager, not from the file. The
                        // matching file only gates the call and names the path in the error text,
                        // so any match gives the same map.
                        m_DefinitionsManager.GetPIDsVersions(out pidMap);
                    }
                    catch (Exception ex)
                    {
                        string error = string.Format("Could not query PID version list in file: {0}\r\n \t{1} ",  item.FileInfo.FilePath, ex.Message);
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);

                        // Failure returns null here, whereas the index queries return an empty
                        // list.
                        return null;
                    }
                    result.LogSuccess();
                    break;
                }
            }
            return pidMap;
        }

        /// <summary>
        /// Queries every file and merges with Union, as for primary indices. The out call replaces
        /// the initial list, and a null result makes Union throw ArgumentNullException inside the
        /// try, which is reported like any other query failure.
        /// </summary>
        public List<SecondaryIndices> GetSecondaryIndicesList(uint tblID, PrimaryIndices primeIdx, ref QSMResult result)
        {
            List<SecondaryIndices> secondaryIndicesList = new List<SecondaryIndices>();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                List<SecondaryIndices> secondaryIndices = new List<SecondaryIndices>();
                try
                {
                    item.GetSecondaryIndicesList(tblID, primeIdx, out secondaryIndices);
                    secondaryIndicesList = secondaryIndicesList.Union(secondaryIndices).ToList();
                }
                catch (Exception ex)
                {
                    string error = string.Format("Could not query secondary indices for table 0x{0:X8} with Primary indices [{1}]in file: {2}\r\n \t{3} ", tblID ,primeIdx.ToString(), item.FileInfo.FilePath,ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                    secondaryIndicesList.Clear();
                    return secondaryIndicesList;
                }
            }
            result.LogSuccess("");
            return secondaryIndicesList;
        }

        /// <summary>
        /// The first file that fills devProperties wins. An exception from one file is logged and
        /// the search moves on to the next file.
        /// </summary>
        public QSMResult GetDeviceInfo(UInt32 devId, out DeviceProperties devProperties)
        {
            QSMResult result = new QSMResult();
            devProperties = null;
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    item.GetDeviceInfo(devId, ref devProperties);
                    if (devProperties != null)
                    {
                        string log = String.Format("Returning Device info for Device ID: 0x{0:X8}", devId);
                        result.LogSuccess(log);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while querying  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", devId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            // Turns a search that found nothing into an error, even when no file threw.
            if (result.Code != QSM_RESULT.SUCCESS || devProperties == null)
            {
                string error = string.Format("Could not find device info for Device ID: 0x{0:X8}", devId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }
        /// <summary>
        /// Only files with WDSP data access are asked. The first that returns data wins, and
        /// exceptions are logged while the search continues.
        /// </summary>
        public QSMResult GetCodecGlobalProperty(uint prptyId, out QSM_Interfaces.ACDBDataProcessor.PropertyData prptyData)
        {
            QSMResult result = new QSMResult();
            prptyData = null;
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (item.HasWDSPDataAccess == true)
                    {
                        item.GetCodecGlobalProperty(prptyId,  ref prptyData);
                        if (prptyData != null)
                        {
                            String log = String.Format("Returning Codec Global property for Property ID: 0x{0:X8}", prptyId);
                            result.LogSuccess(log);
                            break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while querying  global info for Property ID: 0x{0:X8} from file: {1}\r\n \t{2}", prptyId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS || prptyData == null)
            {
                string error = string.Format("Could not find global info for Property ID: 0x{0:X8}", prptyId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }
        /// <summary>
        /// Writes to every file with WDSP data access, with no early exit. One file's exception is
        /// logged and the others still get the value. A null prptyData is reported as an error even
        /// after the writes.
        /// </summary>
        public QSMResult SetCodecGlobalProperty(uint prptyId, QSM_Interfaces.ACDBDataProcessor.PropertyData prptyData)
        {
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (item.HasWDSPDataAccess == true)
                    {
                        item.SetCodecGlobalProperty(prptyId, prptyData);
                        result.LogSuccess();
                    }

                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while querying  global info for Property ID: 0x{0:X8} from file: {1}\r\n \t{2}", prptyId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS || prptyData == null)
            {
                string error = string.Format("Could not find global info for Property ID: 0x{0:X8}", prptyId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }

        /// <summary>
        /// Same first-answer rule as GetCodecGlobalProperty, keyed by device and property ID, and
        /// only over files with WDSP data access.
        /// </summary>
        public QSMResult GetCodecDeviceProperty(UInt32 devId, uint prptyId, out QSM_Interfaces.ACDBDataProcessor.PropertyData prptyData)
        {
            QSMResult result = new QSMResult();
            prptyData = null;
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (item.HasWDSPDataAccess == true)
                    {
                        item.GetCodecDeviceProperty(devId, prptyId, ref prptyData);
                        if (prptyData != null)
                        {
                            String log = String.Format("Returning Codec Device property for Device ID: 0x{0:X8}", devId);
                            result.LogSuccess(log);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while querying  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", devId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS || prptyData == null)
            {
                string error = string.Format("Could not find device info for Device ID: 0x{0:X8}", devId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }
        /// <summary>
        /// Only the first WDSP-access file that accepts the property without an exception receives
        /// it. If that file throws, the next WDSP-access file is tried.
        /// </summary>
        public QSMResult AddCodecDeviceProperty(UInt32 devId, uint prptyId, QSM_Interfaces.ACDBDataProcessor.PropertyData prptyData)
        {
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (item.HasWDSPDataAccess == true)
                    {
                        item.AddCodecDeviceProperty(devId, prptyId, prptyData);
                        result.LogSuccess();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while setting  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", devId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS || prptyData == null)
            {
                string error = string.Format("Could not find device info for Device ID: 0x{0:X8}", devId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }
        /// <summary>
        /// Writes to the first WDSP-access file that succeeds, unlike SetCodecGlobalProperty, which
        /// writes to all of them. A null prptyData is still reported as an error after the write.
        /// </summary>
        public QSMResult SetCodecDeviceProperty(UInt32 devId, uint prptyId, QSM_Interfaces.ACDBDataProcessor.PropertyData prptyData)
        {
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager item in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (item.HasWDSPDataAccess == true)
                    {
                        item.SetCodecDeviceProperty(devId, prptyId, prptyData);
                        result.LogSuccess();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    string error = string.Format("Exception while setting  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", devId, item.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS || prptyData == null)
            {
                string error = string.Format("Could not find device info for Device ID: 0x{0:X8}", devId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, error);
            }
            return result;
        }
        #endregion
        #endregion


    }
}

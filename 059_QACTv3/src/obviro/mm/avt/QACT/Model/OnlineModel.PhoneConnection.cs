/*
 * Connects the model to a phone through m_TargetCommunicator, copies the phone's downloaded files
 * into m_tempDirectory, opens the workspace among them, and then loads heap calibration entries
 * into m_heapData. ConnectToPhoneThreadFunc has no return value and reports its outcome only
 * through m_connectParams.ConnectionResult, so its caller must read that field when it ends.
 * GetData later reads values online, removes the matching tuples from m_heapData, and writes the
 * phone's payload into the session when it differs from the stored one. The disconnect handler
 * removes the two subscriptions that both the connect path and ReconnectToPhone add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;

using QACTResult = obviro.mm.avt.QACT.Controller.QACTRESULT;

using System.Runtime.InteropServices;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using System.Windows.Forms;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using obviro.mm.avt.QACT.Controller;
using ResourcesLibrary;
using System.Windows.Controls;
using System.Security.Permissions;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        /// <summary>
        /// Runs the whole connect sequence in order: connect, version check, ACPH info, file
        /// download, workspace open, heap read. Each failure stops at its step, and every exit path
        /// stores a result in m_connectParams.ConnectionResult before returning.
        /// </summary>
        void ConnectToPhoneThreadFunc()
        {
            obviro.mm.avt.QACT.Controller.QACTRESULT ConnectionResult;
            ConnectionResult = new obviro.mm.avt.QACT.Controller.QACTRESULT();
            // A fresh m_connectParams is made on each call, so results from an earlier attempt
            // never leak into this one; "UnInitialized" stays as the phone name unless the device
            // connects.
            m_connectParams = new ConnectToPhoneParams("UnInitialized");

            //Connect to device
            CPResult codePlugRes = m_TargetCommunicator.ConnectToDevice(ref m_ConnectedDevInfo);

            // ConnectToDevice fills m_ConnectedDevInfo through its ref argument, and its
            // DeviceName becomes the reported phone name.
            if (codePlugRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                m_connectParams.PhoneName = m_ConnectedDevInfo.DeviceName;
                //check the target version to check if current Target Communicator is updated to live target
                TGTV tgtv = TGTV.UNKNOWN;
                // tgtv starts as UNKNOWN, so a successful call that leaves it unchanged still
                // fails later with "Unknown target version received."
                codePlugRes = m_TargetCommunicator.GetTargetVersion(ref tgtv);
                if (codePlugRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {

                    if (tgtv != TGTV.UNKNOWN)
                    {
                        // These two handlers are attached only after the target version is known;
                        // m_TrgtCmnctr_OnPhoneDisconnected removes the same pair again.
                        m_TargetCommunicator.OnPhoneDisconnected += new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);
                        m_TargetCommunicator.OnLogpacketReceived += new EventHandler<CPLogPacketReceivedEventArg>(m_TargetCommunicator_OnLogpacketReceived);

                        // The ACPH version and the maximum buffer size are kept in fields; a
                        // failure of either call ends the connect with FAILED_CONNECT_TARGET and
                        // the communicator's description.
                        codePlugRes = m_TargetCommunicator.GetACPHVersionInfo(out m_ACPHVer);
                        if (codePlugRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, codePlugRes.Description);
                            ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, codePlugRes.Description);
                            m_connectParams.ConnectionResult = ConnectionResult;
                            return;
                        }
                        codePlugRes = m_TargetCommunicator.GetMaxACPHBufferSize(out m_ACPHMaxBufferSize);
                        if (codePlugRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, codePlugRes.Description);
                            ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, codePlugRes.Description);
                            m_connectParams.ConnectionResult = ConnectionResult;
                            return;
                        }


                        //To get the phone data and store it in a temp file
                        m_TargetCommunicator.OnAllFilesDownloadStarted += new EventHandler<CPAllFileDownloadStartEventArg>(m_TrgtCmnctr_OnAllFilesDownloadStarted);
                        m_TargetCommunicator.OnFileDownloadComplete += new EventHandler<CPOneFileDownloadeCompleteEventArg>(m_TrgtCmnctr_OnFileDownloadComplete);
                        m_TargetCommunicator.OnAllFilesDownloadCompleted += new EventHandler<CPAllFilesDownloadeCompleteEventArg>(m_TrgtCmnctr_OnAllFilesDownloadCompleted);

                        List<IFileInfo> liFileInfo;
                        codePlugRes = m_TargetCommunicator.GetAllFilesFromPhone(out liFileInfo);

                        // The download progress handlers are detached before the result is
                        // checked, so they are removed whether or not GetAllFilesFromPhone
                        // succeeded, and they only forward messages during this download.
                        m_TargetCommunicator.OnAllFilesDownloadStarted -= new EventHandler<CPAllFileDownloadStartEventArg>(m_TrgtCmnctr_OnAllFilesDownloadStarted);
                        m_TargetCommunicator.OnFileDownloadComplete -= new EventHandler<CPOneFileDownloadeCompleteEventArg>(m_TrgtCmnctr_OnFileDownloadComplete);
                        m_TargetCommunicator.OnAllFilesDownloadCompleted -= new EventHandler<CPAllFilesDownloadeCompleteEventArg>(m_TrgtCmnctr_OnAllFilesDownloadCompleted);

                        if (codePlugRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, codePlugRes.Description);
                            ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, codePlugRes.Description);
                            m_connectParams.ConnectionResult = ConnectionResult;
                            return;
                        }

                        // The temp directory is deleted recursively and recreated because
                        // File.Copy without an overwrite flag throws when the target file already
                        // exists, which would happen with files left from a previous connection.
                        if (Directory.Exists(m_tempDirectory))
                            Directory.Delete(m_tempDirectory, true);
                        Directory.CreateDirectory(m_tempDirectory);

                        List<string> strsDownloadedFiles = new List<string>();

                        bool bWSPPresent = false;
                        string wspFile = "";

                        // Each downloaded file is copied from its TempFilePath into the temp
                        // directory under its ReadableFileName. A failed copy ends the connect
                        // with FAILED_TO_GET_FILEINFO.
                        foreach (IFileInfo fileInfo in liFileInfo)
                        {
                            string strCopyTo = Path.Combine(m_tempDirectory, fileInfo.ReadableFileName);
                            try
                            {
                                System.IO.File.Copy(fileInfo.TempFilePath, strCopyTo);
                            }
                            catch (Exception excp)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to copy downloaded ACDB file. " + excp.Message);
                                ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, "Failed to copy downloaded ACDB file");
                                m_connectParams.ConnectionResult = ConnectionResult;
                                return;
                            }
                            strsDownloadedFiles.Add(fileInfo.ReadableFileName);
                            // The match ignores case, so "Cal.QWSP" counts as a workspace. If
                            // several files match, wspFile keeps the last one seen.
                            if (fileInfo.ReadableFileName.EndsWith(".qwsp", true, null))
                            {
                                bWSPPresent = true;
                                wspFile = fileInfo.ReadableFileName;
                            }
                            
                        }
                        // Without a downloaded workspace, the user is asked for one through
                        // OnOnlineConnectionRequestWorkspaceFile. If nothing is subscribed,
                        // wspFile stays empty and that empty name is passed to OpenFile.
                        if (!bWSPPresent)
                        {
                            if (OnOnlineConnectionRequestWorkspaceFile != null)
                            {
                                WorkspaceFileParams wsf = new WorkspaceFileParams()
                                { FilePath = null, FileOpenResult = null };
                                OnOnlineConnectionRequestWorkspaceFile(wsf);
                                // The handler must fill FilePath and FileOpenResult on the same
                                // wsf object, since FileOpenResult starts as null and is read
                                // here.
                                if (wsf.FileOpenResult.Result == RESULT.SUCCESS)
                                {
                                    FileInfo f = new FileInfo(wsf.FilePath);
                                    // The chosen workspace is copied into the temp directory under
                                    // its own file name, so it opens next to the downloaded files.
                                    wspFile = m_tempDirectory + "\\" + f.Name;
                                    try
                                    {
                                        System.IO.File.Copy(wsf.FilePath, wspFile);
                                    }
                                    catch (Exception excp)
                                    {
                                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to copy imported .qwsp file. " + excp.Message);
                                        ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, "Failed to copy imported .qwsp file");
                                        m_connectParams.ConnectionResult = ConnectionResult;
                                        return;
                                    }
                                }
                                else
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Error receiving .qwsp file from user!");
                                    ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Error receiving .qwsp file from user!");
                                    m_connectParams.ConnectionResult = ConnectionResult;
                                    return;
                                }
                            }
                        }
                        else
                        {                        
                            // The workspace name found among the downloads is turned into a full
                            // path inside the temp directory, the same form the imported-workspace
                            // branch builds.
                            wspFile = m_tempDirectory + "\\" + wspFile;
                        }

                        if (OnOnlineConnectionProgressChanged != null)
                        {
                            OnOnlineConnectionProgressChanged("Opening downloaded files...");
                        }
                        // OpenFile's result replaces ConnectionResult. On the success path this is
                        // the value finally stored, so a completed connect can report one of the
                        // accepted non-SUCCESS values listed below.
                        ConnectionResult = OpenFile(wspFile);

                        // Five results count as a usable open: SUCCESS,
                        // SUCCESS_REQUIRE_WSP_FOR_OPENDSP, the two CODECPLUGIN_UNINITIALIZED
                        // variants and SUCCESS_ADIE_RTC_UNSUPPORTED. Any other result disconnects
                        // and passes OpenFile's own result back.
                        if (ConnectionResult.Result != RESULT.SUCCESS && ConnectionResult.Result != RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP &&
                            ConnectionResult.Result != RESULT.CODECPLUGIN_UNINITIALIZED && 
                            ConnectionResult.Result != RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP &&
                            ConnectionResult.Result != RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED)
                        {
                            m_TargetCommunicator.DisconnectFromDevice();
                            m_connectParams.ConnectionResult = ConnectionResult;
                            return;
                        }

                        if (OnOnlineConnectionProgressChanged != null)
                        {
                            OnOnlineConnectionProgressChanged("Downloading caldata from phone heap ...");
                        }

                        try
                        {
                            // The returned QACTRESULT is not looked at; only an exception turns
                            // this step into FAILED_TO_GET_HEAP_DATA, and the progress text is
                            // then cleared with an empty string.
                            UpdateSessionWithPhoneHeapData(OnOnlineConnectionProgressChanged);
                        }
                        catch (Exception excp)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to get Heap data. " + excp.Message);
                            ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_HEAP_DATA, "Failed to get heap data");
                            if (OnOnlineConnectionProgressChanged != null)
                                OnOnlineConnectionProgressChanged("");
                            m_connectParams.ConnectionResult = ConnectionResult;
                            return;
                        }


                        if (OnOnlineConnectionProgressChanged != null)
                        {
                            OnOnlineConnectionProgressChanged("Completed downloading heap data.");
                        }

                    }
                    else
                    {
                        // A successful version call that leaves tgtv at UNKNOWN is treated as a
                        // failed connection.
                        ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Unknown target version received.");
                        m_connectParams.ConnectionResult = ConnectionResult;
                        return;
                    }
                }
                else
                {
                    // When the version query fails, the device is disconnected before the failure
                    // is logged and stored.
                    m_TargetCommunicator.DisconnectFromDevice();
                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, codePlugRes.Description);
                    ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, codePlugRes.Description);
                    m_connectParams.ConnectionResult = ConnectionResult;
                    return;
                }

            }
            else
            {
                // When ConnectToDevice itself fails, DisconnectFromDevice is still called before
                // the error is logged and stored.
                m_TargetCommunicator.DisconnectFromDevice();
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, codePlugRes.Description);
                ConnectionResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, codePlugRes.Description);
                m_connectParams.ConnectionResult = ConnectionResult;
                return;
            }
            // Reached only after every step succeeded; ConnectionResult here holds OpenFile's
            // result.
            m_connectParams.ConnectionResult = ConnectionResult;
        }

        /// <summary>
        /// Fills m_heapData as table ID, then primary indices, then the full raw index tuple,
        /// mapped to the payload read from the phone. The handler, when one is given, is invoked
        /// for every entry.
        /// </summary>
        private QACTRESULT UpdateSessionWithPhoneHeapData(DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged)
        {
            // QActResult is never changed, so callers always receive a new default result.
            // Failures are logged and the affected table or entry is skipped instead of being
            // returned.
            QACTRESULT QActResult = new QACTRESULT();
            List<TableDefinition> tblDefs;
            // If the table definitions cannot be read, no table is visited and m_heapData stays as
            // it was.
            QSMResult QSMres = m_qactSessionManager.GetTableDefinitions(out tblDefs);
            if (QSMres.Code == QSM_RESULT.SUCCESS)
            {
                foreach (var tblDef in tblDefs)
                {
                    uint curTableId = tblDef.TableID;
                    List<uint> liHeapEntries;
                    CPResult cpRes = m_TargetCommunicator.GetHeapEntriesForTable(curTableId, out liHeapEntries);
                    if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        string errDesc = string.Format("Failed to get heap entries for Table ID: 0x{0:X}", curTableId);
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errDesc);
                        continue;
                    }

                    // Tables with no heap entries are skipped before their index count is asked
                    // for.
                    if (liHeapEntries.Count == 0)
                        continue;

                    int numOfIndices;
                    QSM_RESULT indicesRes = tblDef.GetNumberOfRawIndices(out numOfIndices);
                    if (indicesRes != QSM_RESULT.SUCCESS)
                    {
                        string errDesc = string.Format("Error to get number of indices for Table ID: 0x{0:X}", curTableId);
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errDesc);
                        continue;
                    }

                    // The heap list is flat, with consecutive groups of numOfIndices raw values.
                    // For example, 7 values with 3 indices give 2 entries, and the one value left
                    // over is ignored by integer division. A count of zero throws
                    // DivideByZeroException, which the caller's catch turns into
                    // FAILED_TO_GET_HEAP_DATA.
                    int numOfEntries = (liHeapEntries.Count / numOfIndices);
                    for (uint i = 0; i < numOfEntries; i++)
                    {
                        // i is zero-based, so the messages run from 0/N to (N-1)/N.
                        if (OnOnlineConnectionProgressChanged != null)
                            OnOnlineConnectionProgressChanged(string.Format("Downloading caldata from phone heap ...Table ID: 0x{0:X} Entry:{1}/{2}", curTableId, i, numOfEntries));

                        uint[] curIndices = new uint[numOfIndices];
                        for (uint j = 0; j < numOfIndices; j++)
                        {
                            // Entry i takes elements i*numOfIndices through
                            // i*numOfIndices+numOfIndices-1; with 3 indices, entry 1 reads
                            // elements 3, 4 and 5.
                            curIndices[j] = liHeapEntries[(int)(i * numOfIndices + j)];
                        }
                        byte[] payload;
                        cpRes = m_TargetCommunicator.GetACDBData(curTableId, curIndices, out payload);
                        if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            string indexresult = string.Concat(curIndices.Select(p => { return string.Format("0x{0:X8}]", p); }));
                            string errDesc = string.Format("Failed to get data for heap entry [TableID: 0x{0:X}][Indices: {1}] ", curTableId, indexresult);
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errDesc);
                            continue;
                        }
                        // Ignore the entries which are not recogizable (i.e. these doesn't correspond to any index-based record
                        PrimaryIndices primaryindices = null;
                        // Tuples whose raw IDs cannot be mapped to primary indices are dropped
                        // without logging, even though their payload was already read.
                        QSMres = m_qactSessionManager.GetPrimaryIndicesFromRawIds(curTableId, curIndices, out primaryindices);
                        if (QSMres.Code != QSM_RESULT.SUCCESS)
                        {
                            continue;
                        }

                        // The nested maps are made lazily: table ID first, then the primary
                        // indices key inside it.
                        if (!m_heapData.ContainsKey(curTableId))
                            m_heapData.Add(curTableId, new Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>>());

                        try
                        {
                            if (!m_heapData[curTableId].ContainsKey(primaryindices))
                                m_heapData[curTableId].Add(primaryindices, new Dictionary<IndexIds, byte[]>());

                            // Dictionary.Add throws when the same IndexIds key is already present.
                            // The catch logs it as a duplicate, and the first payload stored for
                            // that key is kept.
                            m_heapData[curTableId][primaryindices].Add(new IndexIds(curIndices), payload);
                        }
                        catch (Exception excp)
                        {
                            Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Duplicate entries found in heap data", excp.Message + "\r\n" + excp.StackTrace);
                        }
                    }
                }
            }
            return QActResult;
        }

        /// <summary>
        /// Forwards the all-files-complete outcome to the log and to the progress delegate, if one
        /// is attached; IsSuccess only chooses between the two messages.
        /// </summary>
        void m_TrgtCmnctr_OnAllFilesDownloadCompleted(object sender, CPAllFilesDownloadeCompleteEventArg e)
        {
            string strMsg = "";
            if (e.IsSuccess == true)
            {
                strMsg = "All Files download complete. ";
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            else
            {
                strMsg = "Atleast one file download failed!!! ";
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            if (OnOnlineConnectionProgressChanged != null)
            {
                OnOnlineConnectionProgressChanged(strMsg);
            }
        }

        /// <summary>
        /// Reports one file's download result by its ReadableFileName, both in the main log and to
        /// the progress delegate.
        /// </summary>
        void m_TrgtCmnctr_OnFileDownloadComplete(object sender, CPOneFileDownloadeCompleteEventArg e)
        {
            string strMsg = "";
            if (e.IsSuccess == true)
            {
                strMsg = "File: " + e.FileInfo.ReadableFileName + " download complete.";
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            else
            {
                strMsg = "Failed to download file:" + e.FileInfo.ReadableFileName;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            if (OnOnlineConnectionProgressChanged != null)
            {
                OnOnlineConnectionProgressChanged(strMsg);
            }
        }

        /// <summary>
        /// Reports the start of the download; on success the message includes the number of files
        /// the event reports.
        /// </summary>
        void m_TrgtCmnctr_OnAllFilesDownloadStarted(object sender, CPAllFileDownloadStartEventArg e)
        {
            string strMsg = "";
            if (e.IsSuccess == true)
            {
                strMsg = "Files download from phone started. Number of files to download: " + e.FileCount;
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            else
            {
                strMsg = "Failed to start download files from phone.";
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, strMsg, Logger.Instance.MainLogControlId);
            }
            if (OnOnlineConnectionProgressChanged != null)
            {
                OnOnlineConnectionProgressChanged(strMsg);
            }
        }

        /// <summary>
        /// Removes the disconnect and log-packet handlers before notifying listeners, so a later
        /// connect or reconnect that adds them again does not double them. Removing with a new
        /// delegate works because delegates compare equal by target and method.
        /// </summary>
        void m_TrgtCmnctr_OnPhoneDisconnected(object sender, CPBaseEventArg e)
        {
            m_TargetCommunicator.OnLogpacketReceived -= new EventHandler<CPLogPacketReceivedEventArg>(m_TargetCommunicator_OnLogpacketReceived);
            m_TargetCommunicator.OnPhoneDisconnected -= new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);
            if (NotifyTargetDisconnect != null)
            {
                NotifyTargetDisconnect();
            }
            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Phone disconnected. Reason: " + e.Event.ToString());
        }

        /// <summary>
        /// Reconnect to the device which has been disconnected from the same port/target
        /// </summary>
        /// <returns></returns>
        public QACTResult ReconnectToPhone(int indexOfConnectedTargets, bool isRTCActive, ref string strPhoneName)
        {
            QACTResult QActResult = new QACTResult();
            string strErrorMsg = "";
            try
            {
                try
                {
                    // A successful reconnect attaches the same two handlers that the disconnect
                    // handler removed. On failure nothing is attached and the communicator's
                    // description is added to the message.
                    CPResult cpResult = m_TargetCommunicator.ReconnectToDevice(isRTCActive);
                    if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        m_TargetCommunicator.OnPhoneDisconnected += new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);
                        m_TargetCommunicator.OnLogpacketReceived += new EventHandler<CPLogPacketReceivedEventArg>(m_TargetCommunicator_OnLogpacketReceived);
                    }
                    else
                    {
                        QActResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Cannot connect a target. " + cpResult.Description);
                    }
                }
                catch (Exception excp)
                {
                    // Exceptions from ReconnectToDevice are logged with their stack trace but
                    // reported to the caller only as "Cannot connect a target."
                    strErrorMsg = "Cannot connect a target.";
                    Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, strErrorMsg, excp.Message + "\r\n" + excp.StackTrace);
                    QActResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, strErrorMsg);
                    return QActResult;
                }
            }
            catch (Exception excp)
            {
                strErrorMsg = "Failed to initialize TargetCommunicator";
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, strErrorMsg, excp.Message + "\r\n" + excp.StackTrace);
                QActResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, strErrorMsg);
                return QActResult;
            }
            return QActResult;
        }

        /// <summary>
        /// Reads the value from the phone, removes those tuples from m_heapData, and then syncs the
        /// session. After a successful read the returned result comes from base.GetData or
        /// base.SetData, not from the online read.
        /// </summary>
        public override QACTResult GetData(UInt32 tblID, Indices allIndices, out byte[] payload, bool printLogs = true)
        {
            QACTResult QActResult = new QACTResult();
            payload = null;

            StringBuilder sb = new StringBuilder();

            // Convert Indices to a tuple of UInt32.
            PrimaryIndices primaryIndices;
            SecondaryIndices secondaryIndices;
            List<UInt32[]> allIndicesRawValues;
            // The conversion gives the primary indices plus a list of raw ID tuples. Only the
            // first tuple is sent to the phone, but every tuple is used later when heap entries
            // are removed.
            QSMResult conversionResult = m_qactSessionManager.GetRawIdsFromIndices(tblID, allIndices, out primaryIndices, out secondaryIndices, out allIndicesRawValues);
            if (conversionResult.Code != QSM_RESULT.SUCCESS)
            {
                QActResult.SetResult(RESULT.FAILURE, conversionResult.LogMessage);
                return QActResult;
            }
            UInt32[] allindices = allIndicesRawValues[0];

            // With printLogs false, no log text is built here and nothing is logged after the
            // read.
            if (printLogs)
            {
                sb.Append("Get data online for ");
                foreach (UInt32 id in allindices)
                    sb.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(id) + "] ");
                sb.AppendLine();
            }

            CPResult cpResult = m_TargetCommunicator.GetACDBData(tblID, allindices, out payload);

            // When the read fails, its code is translated with
            // TranslateErrorCodeCPResultToQACTResult, and neither m_heapData nor the session is
            // touched.
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                ERROR_CODE errCode = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                QActResult.SetResult(RESULT.FAILURE, errCode, cpResult.Description);
                return QActResult;
            }
            
            if (printLogs)
            {
                sb.AppendLine(ConverterUtils.ConvertBytesToHexString(payload));
                Logger.Instance.LogEx(LogMsgTypes.Information, ModelLogTag, "Get Data' was successful.", sb.ToString());
            }

            bool containsEntry = true;
            // Heap data is kept only for tables that had recognised heap entries when the
            // connection was made, so a missing table ID simply means there is nothing to remove.
            if (!m_heapData.ContainsKey(tblID))
            {
                // No entries in phone heap for this table Id
                containsEntry = false;
            }
            if (containsEntry)
            {
                var heapForTable = m_heapData[tblID];
                // Clear-up the entry from Phone heap data
                if (heapForTable.ContainsKey(primaryIndices))
                {
                    // Every raw tuple under these primary indices is removed from the heap map,
                    // not just the one read. The primary indices key itself stays, even if its
                    // inner map becomes empty.
                    foreach (UInt32[] curIndices in allIndicesRawValues)
                    {
                        IndexIds indexIds = new IndexIds(curIndices);
                        if (heapForTable[primaryIndices].ContainsKey(indexIds))
                        {
                            heapForTable[primaryIndices].Remove(indexIds);
                        }
                    }
                }
            }

            byte[] existingPayload = null;
            // The session value is always read with logging on, whatever printLogs was, so it can
            // be compared with the phone's payload.
            QActResult = base.GetData(tblID, allIndices, out existingPayload, true);

            // Each payload is reduced to an MD5 hash, and its 16 bytes fill a Guid exactly so the
            // two hashes can be compared with one equality test. If base.GetData failed, its
            // failure is returned and nothing is written.
            if (QActResult.Result == RESULT.SUCCESS)
            {
                // Compare the GetData results with that of the existing entry in session. If there is a difference, only then
                // perform the Set operation to reduce the total set time.
                Guid onlineData = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(payload));
                Guid existingData = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(existingPayload));
                // The session is written only when the hashes differ, which saves set time; in
                // that case the result of SetData becomes the returned value.
                if (onlineData != existingData)
                {
                    QActResult = base.SetData(tblID, allIndices, payload, true);
                }
            }

            return QActResult;
        }
    }
}

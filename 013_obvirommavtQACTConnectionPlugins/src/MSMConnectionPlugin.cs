/*
 * Wraps a DiagOverATLASTransporter in one shared plugin object that the other parts of this class
 * build on. Nearly every public method creates one ACPH command object and passes it by ref to
 * m_Transporter.SendCommand. On TC_SUCCESS it copies fields out of the typed command; on failure
 * it leaves defaults and returns the transporter's CPResult, sometimes with a new Description.
 * ConnectToDevice records the device and, when no check thread is polling, starts a background
 * thread. That thread sends a connection check every few seconds and raises OnPhoneDisconnected
 * when it is stopped or when a check gets TC_INVALID_RESPONSE. File downloads land in a randomly
 * named folder under the system temp path, which is emptied before each full download and at
 * Dispose.
 */
using obviro.mm.avt.QACT.ConnectionManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using obviro.mm.avt.Diagnostics.Logging;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public partial class MSMConnectionPlugin : IMSM_ConnectionPlugin, IBaseConnectionPlugin, IMSM_ConnectionPluginOnlineRTC, IMSM_MediaControlServices, IMSM_RealtimeMonitor, IDisposable
    {
        #region Constants
        /// <summary>
        /// Milliseconds CheckConnectionThread waits on its stop event between two connection
        /// checks. A stop takes effect at once, but a broken link is noticed only at the next
        /// check.
        /// </summary>
        protected const int CONNECTION_CHECK_INTERVAL = 5000;
        /// <summary>
        /// Milliseconds the RTC session thread waits on its stop event between polls, and between
        /// pause checks while paused.
        /// </summary>
        protected const int DSP_RTC_REFRESH_INTERVAL = 3000;
        protected const int RTM_VERIFY_WAIT_INTERVAL = 1000;
        protected const int ADIE_REGADD_CHIPID_BYTE0 = 0x4;
        protected const int ADIE_REGADD_CHIPID_BYTE1 = 0x5;
        protected const int ADIE_REGADD_CHIPID_BYTE2 = 0x6;
        protected const int ADIE_REGADD_CHIPID_BYTE3 = 0x7;
        /// <summary>
        /// Module ID that GetADIESidetone and SetADIESidetone expect in the second-to-last ID slot;
        /// any other value there is rejected with TC_INVALID_INPUT.
        /// </summary>
        protected const uint MID_ADIE_SIDETONE = 0x00012A07;
        /// <summary>
        /// Module ID that, when found in the second-to-last ID slot, sends the AFE data and
        /// instance-data methods to the dedicated AFE sidetone commands instead of the generic AFE
        /// commands.
        /// </summary>
        protected const uint MID_AFE_SIDETONE = 0x0001270E;
        /// <summary>
        /// Target-side result codes 1 to 4. TranslateMCSFTSResultCode matches them against a
        /// command's ResultCode and replaces the CPResult code and description.
        /// </summary>
        private const int PUSH_TARGET_FAILED = 1;
        private const int UNSUPPORTED_TARGET = 2;
        private const int STOP_RECORDING_FAILED = 3;
        private const int START_PLAYRECORDING_FAILED = 4;
        #endregion

        #region Private variables

        /// <summary>
        /// The diag pluging supporting over QACT transporter
        /// </summary>
        internal DiagOverATLASTransporter m_Transporter;
        /// <summary>
        /// Tag passed with every log message written by the methods of this class.
        /// </summary>
        protected string CPLogTag = "MSMConnectionPlugin";
        /// <summary>
        /// The one shared instance, created on the first GetInstance and dropped by DeleteInstance.
        /// </summary>
        private static MSMConnectionPlugin m_singletonInstance;
        /// <summary>
        /// Set by StopCheckConnectionThread and waited on by CheckConnectionThread. Being an
        /// AutoResetEvent, the wait that sees the signal also clears it. It is created once and
        /// reused by later threads.
        /// </summary>
        private AutoResetEvent m_ConnectionCheckThreadStopEvent;
        /// <summary>
        /// True from the start of a connection check thread until its loop ends, so a reconnect
        /// while that thread still polls starts no second one.
        /// </summary>
        private volatile bool m_ConnectionCheckThreadRunning;
        /// <summary>
        /// Same role as the check-thread stop event, for the RTC session thread; created once and
        /// reset on each start.
        /// </summary>
        private AutoResetEvent m_DSPCalibrationThreadStopEvent;
        /// <summary>
        /// True from the start of an RTC session thread until its loop ends.
        /// </summary>
        private volatile bool m_DSPRTCThreadRunning;
        /// <summary>
        /// Set by PauseDSPCalibration and cleared by ResumeDSPCalibration. While it is set, the RTC
        /// thread sends no queries but still honours the stop event.
        /// </summary>
        private bool m_pauseDspThread;
        /// <summary>
        /// Temporary directory as target for downloading all files
        /// </summary>
        protected string m_tempDownloadDirectory;
        /// <summary>
        /// Last device that connected successfully; ReconnectToDevice connects to it again.
        /// </summary>
        protected IConnectedDeviceInfo m_ConnectedDeviceInfo;

        #endregion

        #region Singleton methods
        /// <summary>
        /// Protected, so instances come from GetInstance or a subclass. The download folder name is
        /// chosen here, but the folder itself is only created by CleanupTempDownloadDirectory.
        /// </summary>
        protected MSMConnectionPlugin()
        {
            m_Transporter = new DiagOverATLASTransporter();
            m_tempDownloadDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>
        /// Creates the instance lazily and returns the same object on every call until
        /// DeleteInstance clears it.
        /// </summary>
        public static MSMConnectionPlugin GetInstance()
        {
            if (m_singletonInstance == null)
            {
                m_singletonInstance = new MSMConnectionPlugin();
            }
            return m_singletonInstance;
        }

        /// <summary>
        /// Disposes the instance before clearing the field, so the check thread is signalled, the
        /// download folder is reset and the transporter is disposed. The next GetInstance builds a
        /// fresh object with a new folder name.
        /// </summary>
        public static void DeleteInstance()
        {
            if (m_singletonInstance != null)
            {
                m_singletonInstance.Dispose();
                m_singletonInstance = null;
            }
        }
        #endregion

        #region IBaseConnectionPlugin interface methods
        /// <summary>
        /// Lists the phones the transporter reports, pairing each with this plugin and with the
        /// simulation configuration, if there is one. On failure or a null dictionary, devInfoList
        /// is empty and the transporter's result is returned unchanged.
        /// </summary>
        public virtual CPResult GetConnectedDeviceList(List<IPluginConfiguration> lstConPluginConfigs, out List<IConnectedDeviceInfo> devInfoList)
        {
            IPluginConfiguration MSMSimPluginConfig = null;
            if (lstConPluginConfigs != null)
            {
                // Removes null entries from the caller's own list, not from a copy, so the Find
                // below cannot dereference null.
                lstConPluginConfigs.RemoveAll(p => p == null);
                // Matches the exact type only, so a subclass of MSMSimPluginConfiguration is not
                // picked; with no match, the config passed on is null.
                MSMSimPluginConfig = lstConPluginConfigs.Find(p => p.GetType() == typeof(MSMSimPluginConfiguration));
            }

            devInfoList = new List<IConnectedDeviceInfo>();
            Dictionary<int, string> connectedDevices;
            // Goes through this object's own transporter, so the simulation subclass lists its
            // simulation DLLs.
            CPResult result = m_Transporter.GetConnectedPhoneList(MSMSimPluginConfig, out connectedDevices);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && connectedDevices != null)
            {
                MSMConnectedDeviceInfo aDeviceInfo;
                foreach (KeyValuePair<int, string> pair in connectedDevices)
                {
                    // The key is the phone index later passed to ConnectToPhone; the value is the
                    // device name.
                    aDeviceInfo = new MSMConnectedDeviceInfo(pair.Key, pair.Value);
                    aDeviceInfo.ConnectionPluginRef = this;
                    aDeviceInfo.PluginConfiguration = MSMSimPluginConfig;
                    devInfoList.Add(aDeviceInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Requires a non-null deviceInfo, since its PluginConfiguration is read first. Only an
        /// MSMConnectedDeviceInfo is connected; any other type returns TC_GENERAL_FAILURE naming
        /// that type.
        /// </summary>
        public virtual CPResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo)
        {
            MSMSimPluginConfiguration pluginConfig = null;
            if (deviceInfo.PluginConfiguration is MSMSimPluginConfiguration)
            {
                pluginConfig = (MSMSimPluginConfiguration)deviceInfo.PluginConfiguration;
                // Phone communication recording follows the simulation config; without such a
                // config, the transporter keeps its current setting.
                this.m_Transporter.RecordPhoneCommunication = pluginConfig.IsPhoneComRecordingEnabled;
            }

            if (deviceInfo is MSMConnectedDeviceInfo)
            {
                MSMConnectedDeviceInfo aDeviceInfo = (MSMConnectedDeviceInfo)deviceInfo;
                string name = aDeviceInfo.DeviceName;
                // The transporter may rewrite the name through ref; it is copied back into the
                // device info only on success.
                CPResult result = this.m_Transporter.ConnectToPhone(aDeviceInfo.PhoneIndex, ref name);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    aDeviceInfo.DeviceName = name;
                    //update the known device list
                    m_ConnectedDeviceInfo = aDeviceInfo;
                    // A connect starts a check thread and adds the handlers only when no check
                    // thread is polling; while one is, its handlers are still attached. The
                    // disconnect handler removes them when that thread ends.
                    if (!m_ConnectionCheckThreadRunning)
                    {
                        StartCheckConnectionThread();
                        OnPhoneDisconnected += new EventHandler<CPBaseEventArg>(MSMConnectionPlugin_OnPhoneDisconnected);
                        // Log packets from the transporter are forwarded to this plugin's
                        // OnLogpacketReceived subscribers.
                        this.m_Transporter.OnLogpacketReceived += new EventHandler<CPLogPacketReceivedEventArg>(m_Transporter_OnLogpacketReceived);
                    }
                }

                return result;
            }
            else
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Unexpected deviceinfo of type: " + deviceInfo.GetType().Name);
            }

        }
        /// <summary>
        /// Runs when the check thread ends and detaches both handlers that ConnectToDevice attached
        /// together. Removing them with a new delegate works because delegates with the same target
        /// and method compare equal.
        /// </summary>
        protected void MSMConnectionPlugin_OnPhoneDisconnected(object sender, CPBaseEventArg e)
        {
            OnPhoneDisconnected -= new EventHandler<CPBaseEventArg>(MSMConnectionPlugin_OnPhoneDisconnected);
            this.m_Transporter.OnLogpacketReceived -= new EventHandler<CPLogPacketReceivedEventArg>(m_Transporter_OnLogpacketReceived);
        }
        /// <summary>
        /// Reconnects to the phone incase of any comm failure
        /// </summary>
        /// <param name="startDSPRTC">Indicates if DSP RTC thread needs to be restarted.
        /// Exclusively used by CalibrationManager and needed because CalibrationManager
        /// will explicitly issue close DSP command and lose the hooks into DSP</param>
        /// <returns></returns>
        public virtual CPResult ReconnectToDevice(bool startDSPRTC)
        {
            // Reuses the stored device info; ConnectToDevice leaves a check thread that is already
            // polling as it is.
            CPResult result = ConnectToDevice(ref m_ConnectedDeviceInfo);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // An RTC thread that still polls is kept, so no second one is started.
                if (startDSPRTC && !m_DSPRTCThreadRunning)
                {
                    StartDSPRTCThread();
                }
            }

            return result;
        }

        /// <summary>
        /// Signals both polling threads without waiting for them to exit, then disconnects. On
        /// seeing the signal, the check thread raises OnPhoneDisconnected with
        /// TCE_PHONE_DISCONNECTED.
        /// </summary>
        public virtual CPResult DisconnectFromDevice()
        {
            StopCheckConnectionThread();
            StopDSPRTCThread();

            CPResult result = m_Transporter.DisconnectFromPhone();
            return result;
        }

        /// <summary>
        /// Sends one connection check. A transport failure reports isConnected as false, and the
        /// failing CPResult is still returned.
        /// </summary>
        public virtual CPResult IsPhoneConnected(ref bool isConnected)
        {
            CMDCheckConnection cmdObject = new CMDCheckConnection();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                isConnected = cmdObject.isConnected;
            }
            else
            {
                isConnected = false;
            }

            return result;
        }

        /// <summary>
        /// On transport failure TargetVersion is not written, since it is passed by ref.
        /// </summary>
        public CPResult GetTargetVersion(ref TGTV TargetVersion)
        {
            CMDGetTGTV cmdObject = new CMDGetTGTV();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Starts from UNKNOWN so the caller gets a defined value even if the
                // conversion below throws.
                TargetVersion = TGTV.UNKNOWN;

                try
                {
                    TargetVersion = (TGTV)Enum.ToObject(typeof(TGTV), cmdObject.TGTV);
                }
                catch (Exception)
                {
                    // The raw value is shown as eight hex digits, for example 0x1A as 0x0000001A.
                    string message = string.Format("Unknown Target Version 0x{0:X8} received.", cmdObject.TGTV);
                    result.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, message);
                }
            }

            return result;
        }

        public CPResult GetACPHVersionInfo(out TCVersionInfo ACPHVersion)
        {
            CMDACPHVersion cmdObject = new CMDACPHVersion();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                ACPHVersion = new TCVersionInfo(cmdObject.Major, cmdObject.Minor);
            }
            else
            {
                // Callers get null, never a partial version object, when the query fails.
                ACPHVersion = null;
            }

            return result;
        }

        /// <summary>
        /// Downloads every file the phone lists into the temp folder, one part request after
        /// another. It returns the full list, including files that failed or were skipped. It
        /// raises OnAllFilesDownloadStarted, then OnFileDownloadComplete for each file, then
        /// OnAllFilesDownloadCompleted. If the list query fails, only the start event fires, with
        /// count 0 and false, and fileInfoList stays null.
        /// </summary>
        public CPResult GetAllFilesFromPhone(out List<IFileInfo> fileInfoList)
        {
            fileInfoList = null;
            CMDGetFileInfo cmdObject = new CMDGetFileInfo();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            // Cleared by any skipped or failed file. It decides the final result, because result
            // itself is overwritten by every part request.
            bool AllFilesDownloadedSuccessfully = true;
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                if (OnAllFilesDownloadStarted != null)
                {
                    CPAllFileDownloadStartEventArg eventargs = new CPAllFileDownloadStartEventArg((uint)cmdObject.FileInfoList.Count(), true);
                    OnAllFilesDownloadStarted(this, eventargs);
                }

                // Empties the folder so files from an earlier download are not mixed in; errors
                // here are only logged.
                CleanupTempDownloadDirectory();
                uint maxBufferSize = 0;
                // The return value is ignored; on failure maxBufferSize stays 0, and that is what
                // each part request carries.
                GetMaxACPHBufferSize(out maxBufferSize);

                FileStream fs;
                BinaryWriter writer;
                bool fileDownloadedSuccessfully;
                foreach (FileInfo aFileInfo in cmdObject.FileInfoList)
                {
                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "Downloading file: " + aFileInfo.PhoneFilePath);
                    uint bytesDownloaded = 0;
                    // Path.Combine returns the second path alone when it is rooted, and a name
                    // with .. segments can resolve outside the folder. So the resolved path is
                    // checked before any file is created.
                    string tempFilePath = System.IO.Path.Combine(m_tempDownloadDirectory, aFileInfo.ReadableFileName);
                    if (!IsInsideTempDownloadDirectory(tempFilePath))
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, "Skipping file with invalid name: " + aFileInfo.ReadableFileName);
                        // A rejected name counts as a failed file and gets its own completion
                        // event with false; then the loop moves on.
                        AllFilesDownloadedSuccessfully = false;
                        if (OnFileDownloadComplete != null)
                        {
                            CPOneFileDownloadeCompleteEventArg failedEventArgs = new CPOneFileDownloadeCompleteEventArg(aFileInfo, false);
                            OnFileDownloadComplete(this, failedEventArgs);
                        }
                        continue;
                    }
                    aFileInfo.TempFilePath = tempFilePath;
                    fs = new FileStream(aFileInfo.TempFilePath, FileMode.Create);
                    writer = new BinaryWriter(fs);
                    fileDownloadedSuccessfully = true;
                    // Each request asks for data starting at the bytes received so far. A
                    // zero-length file makes no request and yields an empty temp file.
                    while (bytesDownloaded < aFileInfo.FileLength)
                    {
                        CMDGetFilePart cmdGetFilePart = new CMDGetFilePart(aFileInfo, bytesDownloaded, maxBufferSize);
                        BaseACPHCommand commandObjGetFilePart = cmdGetFilePart;
                        result = m_Transporter.SendCommand(ref commandObjGetFilePart);

                        if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            writer.Write(cmdGetFilePart.FilePart);
                            // The offset advances by the length actually received, not by the
                            // requested size. Example: FileLength 10000 with 4096-byte replies
                            // gives requests at 0, 4096 and 8192, and the last returns 1808 bytes.
                            bytesDownloaded += (uint)cmdGetFilePart.FilePart.Length;
                            writer.Flush();
                        }
                        else
                        {
                            // A failed part stops this file only; the partial file stays on disk
                            // and the next file is still tried.
                            fileDownloadedSuccessfully = false;
                            AllFilesDownloadedSuccessfully = false;
                            break;
                        }
                    }

                    writer.Close(); //fs is closed together with the writer

                    if (OnFileDownloadComplete != null)
                    {
                        CPOneFileDownloadeCompleteEventArg eventargs = new CPOneFileDownloadeCompleteEventArg(aFileInfo, fileDownloadedSuccessfully);
                        OnFileDownloadComplete(this, eventargs);
                    }
                }

                // Built from the command's list, so it includes every file the phone reported,
                // whatever its outcome.
                fileInfoList = new List<IFileInfo>(cmdObject.FileInfoList);

                if (OnAllFilesDownloadCompleted != null)
                {
                    CPAllFilesDownloadeCompleteEventArg eventargs = new CPAllFilesDownloadeCompleteEventArg(new List<IFileInfo>(cmdObject.FileInfoList), AllFilesDownloadedSuccessfully);
                    OnAllFilesDownloadCompleted(this, eventargs);
                }

                if (!AllFilesDownloadedSuccessfully)
                {
                    // Overrides whatever the last part request returned, so one failed file makes
                    // the whole call an error.
                    result.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Failed to download all files");
                }
            }
            else
            {
                if (OnAllFilesDownloadStarted != null)
                {
                    CPAllFileDownloadStartEventArg eventargs = new CPAllFileDownloadStartEventArg(0, false);
                    OnAllFilesDownloadStarted(this, eventargs);
                }

                // The failing code from the list query is kept; only the description changes.
                result.Description = "Failed to start downloading files from phone";
            }

            return result;
        }

        /// <summary>
        /// Reads the entry count first, then requests entries in batches, each starting at the
        /// number read so far. Example: a count of 250 answered by batches of 100, 100 and 50 takes
        /// requests at offsets 0, 100 and 200. If a batch fails, the entries read until then stay
        /// in indicesList.
        /// </summary>
        public CPResult GetHeapEntriesForTable(uint tableID, out List<uint> indicesList)
        {
            indicesList = new List<uint>();
            CMDGetTableHeapEntriesCount cmdObject = new CMDGetTableHeapEntriesCount(tableID);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                CMDGetTableHeapEntries cmdObjectGetHeapEntries;
                BaseACPHCommand commandObjGetHeapEntries;
                uint numEntriesRead = 0;
                while (numEntriesRead < cmdObject.TableHeapEntriesCount)
                {
                    cmdObjectGetHeapEntries = new CMDGetTableHeapEntries(tableID, numEntriesRead);
                    commandObjGetHeapEntries = cmdObjectGetHeapEntries;
                    result = m_Transporter.SendCommand(ref commandObjGetHeapEntries);
                    if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        numEntriesRead += cmdObjectGetHeapEntries.ReceivedHeapEntriesCount;
                        indicesList.AddRange(cmdObjectGetHeapEntries.HeapEntriesReceived);
                    }
                    else
                    {
                        result.Description = "Failed to receive all heap entries";
                        return result;
                    }
                }
                return result;
            }
            else
            {
                result.Description = "Failed to receive heap entries count";
            }

            return result;
        }

        public CPResult IsPersistenceSupported(out bool isSupported)
        {
            // False is the answer whenever the query fails.
            isSupported = false;
            CMDPersistenceSupport cmdObject = new CMDPersistenceSupport();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                isSupported = cmdObject.IsSupported;
                result.Description = "Queried successfully";
            }
            else
            {
                result.Description = "Failed to query Persistance support. Retruning default value";
            }
            return result;
        }

        public CPResult DeleteDeltaFilesOnTarget(ref int resultCode)
        {
            CMDDeleteDeltaFiles cmdObject = new CMDDeleteDeltaFiles();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            // resultCode keeps the caller's value when the command fails.
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                resultCode = cmdObject.ResultCode;

            return result;
        }

        /// <summary>
        /// MaxACPHbuffersize is used when reading data from DSP (reading files/heaps) 
        /// or when querying ACDB data. Depending on MaxACPHbuffersize, the corresponding 
        /// request is broken into multiple data packets and sent separately.
        /// </summary>
        /// <param name="MaxACPHBuffer"></param>
        /// <returns></returns>
        public CPResult GetMaxACPHBufferSize(out uint MaxACPHBuffer)
        {
            CMDGetMaxACPHBufferSize cmdObject = new CMDGetMaxACPHBufferSize();
            BaseACPHCommand commandObj = cmdObject;

            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                MaxACPHBuffer = cmdObject.MaxACPHBuffer;
            }
            else
            {
                // 0 on failure. PushFileToTarget returns before using it, while
                // GetAllFilesFromPhone passes it on.
                MaxACPHBuffer = 0;
            }

            return result;
        }



        /// <summary>
        /// PIDData is null unless the query succeeds; tableID and rawIDs go to the command as
        /// given.
        /// </summary>
        public CPResult GetACDBData(uint tableID, uint[] rawIDs, out byte[] PIDData)
        {
            PIDData = null;
            CMDGetACDBDataOnline cmdObject = new CMDGetACDBDataOnline(tableID, rawIDs);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                PIDData = cmdObject.PIDData;
                result.Description = "Get ACDB Data success";
            }
            else
            {
                result.Description = "Failed to Get ACDB Data";
            }

            return result;
        }

        /// <summary>
        /// Sends the data in one command; only the Description of the transporter's result is
        /// changed.
        /// </summary>
        public CPResult SetACDBData(uint tableID, uint[] rawIDs, byte[] PIDData)
        {
            CMDSetACDBDataOnline cmdObject = new CMDSetACDBDataOnline(tableID, rawIDs, PIDData);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "Get ACDB Data success";
            }
            else
            {
                result.Description = "Failed to Get ACDB Data";
            }

            return result;
        }

        /// <summary>
        /// Sends the source payload and all target index arrays in a single command and returns the
        /// transporter's result as it is.
        /// </summary>
        public CPResult BatchSetOnline(uint tblID, byte[] srcPayload, uint[][] targetIndicesList)
        {
            CMDBatchSet cmdObject = new CMDBatchSet(tblID, srcPayload, targetIndicesList);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS && cmdObject.FailedIndicesList != null && cmdObject.FailedIndicesList.Length > 0)
            {
                uint[][] failedIndices = cmdObject.FailedIndicesList.Select(a => a.ToArray()).ToArray();
            }

            return result;
        }
        #endregion

        #region Events and EventHandlers
        /// <summary>
        /// Raised on the check thread itself, once per thread. It carries TCE_PHONE_DISCONNECTED
        /// after a stop signal or TCE_BROKEN_PHONE_CONNECTION after an invalid response.
        /// </summary>
        public event EventHandler<CPBaseEventArg> OnPhoneDisconnected;
        /// <summary>
        /// Triggered when an add-all file transfer is initiated with the phone
        /// </summary>
        public event EventHandler<CPAllFileDownloadStartEventArg> OnAllFilesDownloadStarted;
        /// <summary>
        /// Triggered when an add-all file transfer is complete with the phone
        /// </summary>
        public event EventHandler<CPAllFilesDownloadeCompleteEventArg> OnAllFilesDownloadCompleted;
        /// <summary>
        /// Triggered when an add-file file transfer is complete with the phone
        /// </summary>
        public event EventHandler<CPOneFileDownloadeCompleteEventArg> OnFileDownloadComplete;

        /// <summary>
        /// Raised on the RTC session thread whenever the XML form of the session handles differs
        /// from the last one delivered.
        /// </summary>
        public event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;
        #endregion

        #region Private functions
        /// <summary>
        /// Reset clears a Set left by a stop that found no running thread; otherwise it would end
        /// the new thread at its first wait. The running flag is set before Start so that a connect
        /// during start-up sees it. The thread is a background thread, so it does not keep the
        /// process alive.
        /// </summary>
        private void StartCheckConnectionThread()
        {
            if (m_ConnectionCheckThreadStopEvent == null)
                m_ConnectionCheckThreadStopEvent = new AutoResetEvent(false);
            else
                m_ConnectionCheckThreadStopEvent.Reset();

            Thread aThread = new Thread(CheckConnectionThread);
            aThread.IsBackground = true;
            m_ConnectionCheckThreadRunning = true;
            aThread.Start();
        }

        /// <summary>
        /// Only signals and does not wait for the thread. With no thread running, the signal stays
        /// set until the next start resets it.
        /// </summary>
        private void StopCheckConnectionThread()
        {
            if (m_ConnectionCheckThreadStopEvent != null)
            {
                m_ConnectionCheckThreadStopEvent.Set();
            }
        }

        /// <summary>
        /// Reuses one check command for every poll. Only TC_INVALID_RESPONSE counts as a broken
        /// link; every other result, failures included, keeps the loop polling. The event argument
        /// chosen inside the loop is raised after it.
        /// </summary>
        private void CheckConnectionThread()
        {
            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Started thread.");
            CMDCheckConnection cmdObject = new CMDCheckConnection();
            BaseACPHCommand commandObj = cmdObject;
            CPBaseEventArg eventArgs;
            while (true)
            {
                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Waiting for next check.");
                // True means the stop event was set; the AutoResetEvent clears itself on this
                // return.
                if (m_ConnectionCheckThreadStopEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
                {
                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Received stop thread event.");
                    eventArgs = new CPBaseEventArg(CP_Events.TCE_PHONE_DISCONNECTED);
                    break;
                }

                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Sending CheckConnection command....");
                CPResult result = m_Transporter.SendCommand(ref commandObj);
                // Other failure codes, such as a timeout reported differently, are logged as a
                // successful check and polling goes on.
                if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    //broken connection. Close the thread and notify users
                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Reporting broken connection");
                    eventArgs = new CPBaseEventArg(CP_Events.TCE_BROKEN_PHONE_CONNECTION);
                    break;
                }
                else
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Connected checked successfully");
                }
                continue;
            }
            // Cleared before the event is raised, so a reconnect made from a handler starts a
            // fresh thread rather than being skipped.
            m_ConnectionCheckThreadRunning = false;

            if (OnPhoneDisconnected != null)
            {
                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Notifying phone is disconnected...");
                OnPhoneDisconnected(this, eventArgs);
            }

            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Closing thread");
        }

        /// <summary>
        /// Resolves both paths to full form and requires the base folder plus a trailing separator
        /// as a case-insensitive prefix. Example with base C:\T\abc: C:\T\abc\f.bin passes, while
        /// C:\T\abcd\f.bin and the base folder itself fail, so an empty file name is rejected too.
        /// </summary>
        private bool IsInsideTempDownloadDirectory(string path)
        {
            string baseDir = Path.GetFullPath(m_tempDownloadDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes the folder with its contents, then creates it empty. Any exception is logged and
        /// swallowed, so callers go on either way.
        /// </summary>
        private void CleanupTempDownloadDirectory()
        {
            try
            {
                if (Directory.Exists(m_tempDownloadDirectory))
                {
                    Directory.Delete(m_tempDownloadDirectory, true);
                }
                Directory.CreateDirectory(m_tempDownloadDirectory);
            }
            catch (Exception ex)
            {
                string message = "Failed to cleanup temp download directory: " + m_tempDownloadDirectory;
                message += "\r\n" + ex.Message;
                Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, message);
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Signals the check thread, resets the download folder (which leaves it existing and
        /// empty) and disposes the transporter. The RTC session thread is not signalled here;
        /// DisconnectFromDevice and StopDSPCalibration do that.
        /// </summary>
        public virtual void Dispose()
        {
            StopCheckConnectionThread();
            CleanupTempDownloadDirectory();

            m_Transporter.Dispose();
        }
        #endregion
    }
}

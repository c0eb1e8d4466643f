/*
 * Connects to one device through its connection plugin and keeps it open as an online session. A
 * background worker connects, checks the target version, downloads the image file, copies it into
 * a private temp directory, and asks a subscriber for a workspace file, which the inherited
 * OpenFile then opens. The outcome reaches the caller through OnOnlineConnectionComplete. A named
 * mutex per device index lets other instances see that the target is taken; it is created after a
 * successful connect and released by DisconnectFromPhone or Close. Once connected, each accepted
 * calibration change rebuilds the whole ACDB binary and pushes it to the image address read from
 * the device. The services of the MSM targets answer with fixed not-supported results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using System.Threading;

namespace obviro.mm.avt.QACT.Model
{
    /// <summary>
    /// Online model bound to one device at a time. Most methods call m_connectionPlugin without a
    /// null check, so ConnectToPhoneASync must have run first.
    /// </summary>
    public class OnlineModel_WHS : QACTModel, IOnlineModel
    {
        /// <summary>
        /// Set from ConnectionPluginRef of the device passed to ConnectToPhoneASync, cast to
        /// IWHS_ConnectionPlugin. Every device operation below goes through it.
        /// </summary>
        private IWHS_ConnectionPlugin m_connectionPlugin = null;
        /// <summary>
        /// Passed by ref to ConnectToDevice, so the plugin may replace it; DeviceName and
        /// PluginConfiguration are read from it afterwards.
        /// </summary>
        private IConnectedDeviceInfo m_ConnectedDevInfo = null;

        /// <summary>
        /// Used only by GetCodecInfo; the rest of the class logs under ModelLogTag.
        /// </summary>
        String LOG_TAG = "OnlineModel_WHS";
        /// <summary>
        /// Destination address for PushImageData. It stays 0 until a connection has opened its
        /// workspace, and only then is it copied from the downloaded image info.
        /// </summary>
        private UInt32 m_imgFileAddress = 0;

        public event Action NotifyTargetDisconnect;
        public event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;
        public event DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged;

        public event DelegateOnlineConnectionComplete OnOnlineConnectionComplete;

        public event DelegateOnlineConnectionRequestWorkspaceFile OnOnlineConnectionRequestWorkspaceFile;

        private const string TARGET_CONNECT_STR = "QACT_TargetConnect";
        /// <summary>
        /// Reassigned on each connect to the base name plus "_" and the device index, so device
        /// index 2 gives "QACT_TargetConnect_2". This yields one system-wide named mutex per
        /// device.
        /// </summary>
        private string TARGET_CONNECT_SEMAPHORE_NAME = "QACT_TargetConnect";

        ConnectToPhoneParams m_connectParams = null;

        // used to select multiple targets during connect time.
        private Mutex m_targetConnectMutex = null;

        /// <summary>
        /// A random folder name under the system temp path, fixed for the lifetime of this
        /// instance. It is only built here; the folder is created during each connection and
        /// deleted in Close.
        /// </summary>
        private string m_tempDirectory;

        /// <summary>
        /// Only sets up state; no device is touched until ConnectToPhoneASync.
        /// </summary>
        public OnlineModel_WHS(QACT_v3.CodecPluginHost.ICodecPluginDataProcessor codecPluginDataProcessor)
        {
            this.m_mode = MODELMODE.ONLINE;
            this.m_codecPluginHost = new QACTCodecPluginHost(true, codecPluginDataProcessor); 
            m_tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>
        /// Tears down in order: detach the disconnect handler, disconnect and dispose the plugin,
        /// release the target mutex, delete the temp folder, drop the cached image, then close the
        /// base model.
        /// </summary>
        public override QACTRESULT Close()
        {
            QACTRESULT res = new QACTRESULT();
            if (m_connectionPlugin != null)
            {
                // Detaching first keeps the disconnect below from reaching
                // m_ConnectionPlugin_OnDeviceDisconnected, and through it NotifyTargetDisconnect.
                m_connectionPlugin.OnDeviceDisconnected -= m_ConnectionPlugin_OnDeviceDisconnected;
                m_connectionPlugin.DisconnectFromDevice();
                m_connectionPlugin.Dispose();
            }

            if (m_targetConnectMutex != null)
            {
                m_targetConnectMutex.ReleaseMutex();
                m_targetConnectMutex.Close();
                m_targetConnectMutex = null;
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
            }

            try
            {
                // Recursive delete. If no connection ever created the folder, Directory.Delete
                // throws, and that error is only logged.
                Directory.Delete(m_tempDirectory, true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Error deleting temp directory: ", ex.Message + "\r\n" + ex.StackTrace);
            }
            
            // Drops the cached image bytes before the base model closes.
            m_curWhsImageBinData = null;
            
            return base.Close();
        }

        /// <summary>
        /// Returns at once. An empty result only means the worker was started; the real outcome
        /// comes later through OnOnlineConnectionComplete. It fails synchronously only when the
        /// device's named mutex already exists.
        /// </summary>
        public QACTRESULT ConnectToPhoneASync(IConnectedDeviceInfo connectedDevInfo)
        {

            bool alreadyExists = false;
            try
            {
                m_ConnectedDevInfo = connectedDevInfo;
                m_connectionPlugin = (IWHS_ConnectionPlugin)m_ConnectedDevInfo.ConnectionPluginRef;
                // The device info must be a WHSConnectedDeviceInfo, because DeviceIndex is what
                // makes the mutex name unique per device.
                TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR + "_" + ((WHSConnectedDeviceInfo)m_ConnectedDevInfo).DeviceIndex;
                // check whether another instance of target connection exists
                Mutex.OpenExisting(TARGET_CONNECT_SEMAPHORE_NAME).Close();
                // Mutex.OpenExisting throws when no mutex of that name exists, so this line is
                // reached only if another holder created it. The handle is closed right away
                // because the call is only a probe.
                alreadyExists = true;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Mutex for target connection alrady exists: " + TARGET_CONNECT_SEMAPHORE_NAME);
            }
            catch
            {
                // does not exist
            }

            // Any exception in the try above lands in the same empty catch, including a failed
            // cast, and leaves alreadyExists false.
            if (alreadyExists)
            {
                // Handling Dual Instance of connection with same phone
                string message = String.Format("Target is already connected to another instance of QACT.\r\n");
                Logger.Instance.Log(LogMsgTypes.Critical, ModelLogTag, message);
                QACTRESULT reslt = new QACTRESULT();
                reslt.SetResult(RESULT.FAILURE, message);
                return reslt;
            }

            // Runs ConnectToPhoneThreadFunc off the calling thread. worker_RunWorkerCompleted then
            // reads m_connectParams, which the worker fills.
            BackgroundWorker connectionWorker = new BackgroundWorker();
            connectionWorker.DoWork += connectionWorker_DoWork;
            connectionWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
            connectionWorker.RunWorkerAsync();

            QACTRESULT res = new QACTRESULT();
            return res;
        }

        /// <summary>
        /// Raises OnOnlineConnectionComplete for success and failure alike; the subscriber tells
        /// them apart by m_connectParams.ConnectionResult.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_connectParams.ConnectionResult.Result == RESULT.SUCCESS)
            {
                string phoneName = m_connectParams.PhoneName;

                // Connection is successful. Now create the mutex
                m_targetConnectMutex = new Mutex(true, TARGET_CONNECT_SEMAPHORE_NAME);
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Created Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
            }

            OnOnlineConnectionComplete(m_connectParams);
        }

        /// <summary>
        /// Runs on a thread-pool thread. The progress and workspace-request events raised during
        /// the connection are invoked on that thread.
        /// </summary>
        void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ConnectToPhoneThreadFunc();
        }

        /// <summary>
        /// Holds the downloaded image bytes, is replaced after each successful push in
        /// UpdateWHSDataOnline, and is cleared in Close.
        /// </summary>
        byte[] m_curWhsImageBinData = null;

        /// <summary>
        /// Connection steps in order: connect, read the target version, download the image, copy it
        /// into the temp folder, obtain a workspace file, open it, and record the image address.
        /// Each failure stores a result in m_connectParams.ConnectionResult and returns.
        /// </summary>
        private void ConnectToPhoneThreadFunc()
        {
            // connect to phone first using connection plugin
            QACTRESULT reslt = new QACTRESULT();
            CPResult cpResult = m_connectionPlugin.ConnectToDevice(ref m_ConnectedDevInfo);
            // Created right after ConnectToDevice and before any early return, so
            // worker_RunWorkerCompleted always finds a fresh m_connectParams. The name is read
            // from the device info the plugin may have updated.
            m_connectParams = new ConnectToPhoneParams(m_ConnectedDevInfo.DeviceName);

            // On a failed connect the plugin is told to disconnect, and FAILED_CONNECT_TARGET
            // carries the plugin's description.
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                // connection with target failed
                m_connectionPlugin.DisconnectFromDevice();
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
                m_connectParams.ConnectionResult = reslt;
                return;
            }

            // Get target version
            TGTV tgtv = TGTV.UNKNOWN;

            // tgtv starts as UNKNOWN, so a call that succeeds but leaves it unchanged is still
            // rejected by the check below.
            cpResult = m_connectionPlugin.GetTargetVersion(ref tgtv);
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                // connection with target failed
                m_connectionPlugin.DisconnectFromDevice();
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
                m_connectParams.ConnectionResult = reslt;
                return;
            }
            
            if (tgtv == TGTV.UNKNOWN)
            {
                reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Unknown target version received");
                m_connectParams.ConnectionResult = reslt;
                return;
            }

            // The disconnect handler is attached only once the version checks pass. The download
            // handlers stay attached only while GetImageFileFromDevice runs, so their progress
            // messages reach the UI only during the download.
            m_connectionPlugin.OnDeviceDisconnected += m_ConnectionPlugin_OnDeviceDisconnected;
            m_connectionPlugin.OnFileDownloadStarted += m_connectionPlugin_OnFileDownloadStarted;
            m_connectionPlugin.OnFileDownloadComplete += m_connectionPlugin_OnFileDownloadComplete;

            ImgFileInfo imgFileInfo;
            cpResult = m_connectionPlugin.GetImageFileFromDevice(out imgFileInfo);
            m_connectionPlugin.OnFileDownloadStarted -= m_connectionPlugin_OnFileDownloadStarted;
            m_connectionPlugin.OnFileDownloadComplete -= m_connectionPlugin_OnFileDownloadComplete;

            // An image download failure maps to FAILED_TO_GET_FILEINFO rather than
            // FAILED_CONNECT_TARGET.
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                // connection with target failed
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, cpResult.Description);
                m_connectParams.ConnectionResult = reslt;
                return;
            }

            // The folder is wiped and recreated because File.Copy without overwrite throws if the
            // destination already exists, for example if an earlier connection left the same image
            // name behind.
            if (Directory.Exists(m_tempDirectory))
            {
                Directory.Delete(m_tempDirectory, true);
            }

            // The same folder also receives the copied workspace file below.
            Directory.CreateDirectory(m_tempDirectory);



            // Copy the downloaded file to the temp folder. To avoid any conflicts while 
            // opening it later
            String downloadedFile = Path.Combine(m_tempDirectory, imgFileInfo.FileName);
            try
            {
                // The copy keeps the plugin's own temp file untouched; the session works only on
                // the copy in m_tempDirectory.
                File.Copy(imgFileInfo.TempFilePath, downloadedFile);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to copy downloaded Image file. " + e.Message);
                reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, "Failed to copy downloaded Image file");
                m_connectParams.ConnectionResult = reslt;
                return;

            }

            // cache image info for future use
            m_curWhsImageBinData = File.ReadAllBytes(downloadedFile);

            // Ask user to import .qwsp file
            bool isAutoWSPDownloaded = false;
            String adspWspFilePath = "";

            // adspWspFilePath stays empty unless a subscriber supplies a file. With no subscriber,
            // no file is requested and OpenFile receives the empty path.
            if (!isAutoWSPDownloaded)
            {
                // download was not supported. Ask from user
                if (OnOnlineConnectionRequestWorkspaceFile != null)
                {
                    // The subscriber must fill FileOpenResult, and FilePath on success.
                    // FileOpenResult starts as null and is read right after the event returns.
                    WorkspaceFileParams wspFile= new WorkspaceFileParams();
                    wspFile.FilePath = null;
                    wspFile.FileOpenResult = null;
                    OnOnlineConnectionRequestWorkspaceFile(wspFile);
                    FileInfo wspInfo;
                    // Three outcomes: success copies the chosen file into the temp folder, a
                    // cancellation passes the subscriber's result and message through, and
                    // anything else is reported as FAILED_CONNECT_TARGET.
                    if (wspFile.FileOpenResult.Result == RESULT.SUCCESS)
                    {
                        // Copy the selected file to the temp folder. To avoid any conflicts while 
                        // opening it later
                        wspInfo = new FileInfo(wspFile.FilePath);
                        adspWspFilePath = m_tempDirectory + "\\" + wspInfo.Name;
                        try
                        {
                            File.Copy(wspFile.FilePath, adspWspFilePath);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to copy imported .qwsp file. " + e.Message);
                            reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_FILEINFO, "Failed to copy imported .qwsp file");
                            m_connectParams.ConnectionResult = reslt;
                            return;
                        }
                    }
                    else if (wspFile.FileOpenResult.Result == RESULT.OPERATION_CANCLED)
                    {
                        reslt.SetResult(wspFile.FileOpenResult.Result, wspFile.FileOpenResult.Message);
                        m_connectParams.ConnectionResult = reslt;
                        return;
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Error receiving .qwsp file from user!");
                        reslt.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Error receiving .qwsp file from user!");
                        m_connectParams.ConnectionResult = reslt;
                        return;
                    }
                }
            }
            else
            {
                // use the temporarily downloaded file
                adspWspFilePath = m_tempDirectory + "\\" + adspWspFilePath;
            }

            // give control back to UI for updating progress. Otherwise user may think connection is hanged
            if (OnOnlineConnectionProgressChanged != null)
            {
                // Raised before OpenFile, which may take a while, so the UI can show what is
                // happening.
                OnOnlineConnectionProgressChanged("Opening downloaded files...");
            }
                                              
            // OpenFile is inherited. Its result replaces reslt and becomes the connection result
            // when accepted.
            reslt = OpenFile(adspWspFilePath);

            // Five results count as an open connection, including an uninitialized codec plugin
            // and unsupported ADIE RTC; the caller sees which one through ConnectionResult. Any
            // other result disconnects the device.
            if (reslt.Result != RESULT.SUCCESS &&
                reslt.Result != RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP &&
                reslt.Result != RESULT.CODECPLUGIN_UNINITIALIZED &&
                reslt.Result != RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP &&
                reslt.Result != RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED 
                )
            {
                // failed to open .qwsp file
                m_connectionPlugin.DisconnectFromDevice();
                m_connectParams.ConnectionResult = reslt;
                return;
            }
            // We are successfully downloaded image files from device and opened .qwsp file.
            // set status info        
            m_imgFileAddress = imgFileInfo.ImgFileAddress;

            m_connectParams.ConnectionResult = reslt;
        }

        // handle download file started event from connection plugin
        void m_connectionPlugin_OnFileDownloadStarted(object sender, CPWHSFileDownloadStartEventArg e)
        {
            String msg = "";
            if (e.IsSuccess)
            {
                msg = "Files download from phone started. Number of files to download: " + e.FileCount;

                // send the log to Main log
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, msg, new string[] { Logger.Instance.MainLogControlId });
            }
            else
            {
                msg = "Failed to start download files from phone.";
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, msg, new string[] { Logger.Instance.MainLogControlId });
            }

            if (OnOnlineConnectionProgressChanged != null)
            {
                OnOnlineConnectionProgressChanged(msg);
            }
        }

        // handle download file complete event from connection plugin
        void m_connectionPlugin_OnFileDownloadComplete(object sender, CPWHSFileDownloadeCompleteEventArg e)
        {
            String msg = "";
            if (e.IsSuccess)
            {
                msg = "File: " + e.FileInfo.FileName + " download complete.";

                // send the log to Main log
                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, msg, new string[] { Logger.Instance.MainLogControlId });
            }
            else
            {
                msg = "Failed to download file:" + e.FileInfo.FileName;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, msg, new string[] { Logger.Instance.MainLogControlId });
            }

            if (OnOnlineConnectionProgressChanged != null)
            {
                OnOnlineConnectionProgressChanged(msg);
            }
        }

        // handle device disconnection event from connection plugin
        void m_ConnectionPlugin_OnDeviceDisconnected(object sender, CPWHSBaseEventArg e)
        {
            m_connectionPlugin.OnDeviceDisconnected -= m_ConnectionPlugin_OnDeviceDisconnected;
            if (NotifyTargetDisconnect != null)
            {
                NotifyTargetDisconnect();
            }
            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Phone disconnected. Reason: "+e.Event.ToString());
        }

        /// <summary>
        /// Re-raises a log packet with this model as sender when OnLogpacketReceived has
        /// subscribers.
        /// </summary>
        void m_TargetCommunicator_OnLogpacketReceived(object sender, CPLogPacketReceivedEventArg e)
        {
            if (OnLogpacketReceived != null)
            {
                OnLogpacketReceived(this, e);
            }
        }

        /// <summary>
        /// Only isRTCActive is passed on, to ReconnectToDevice. On success it reattaches the
        /// disconnect handler. Each successful call adds one more subscription, so the handler must
        /// already be detached, as it is after a disconnect event. The target mutex is neither
        /// checked nor recreated here.
        /// </summary>
        public QACTRESULT ReconnectToPhone(int indexOfConnectedTargets, bool isRTCActive, ref String strPhoneName)
        {
            QACTRESULT res = new QACTRESULT();
            String msg = "";
            try
            {
                    try
                    {
                        // Assuming isRTC is Active and trying to acquire Target
                        CPResult res1 = m_connectionPlugin.ReconnectToDevice(isRTCActive);
                        if (res1.Code == CPResult.CP_RESULT.TC_SUCCESS)
                        {
                            m_connectionPlugin.OnDeviceDisconnected += m_ConnectionPlugin_OnDeviceDisconnected;
                        }
                        else
                        {
                            // On a failed reconnect the plugin description is appended to the
                            // message, and the method still reaches the final return.
                            res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Cannot connect a target. " + res1.Description);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from the plugin is logged with its stack trace and turned
                        // into a FAILED_CONNECT_TARGET result instead of propagating.
                        msg = "Cannot connect a target.";
                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, msg,ex.Message + "\r\n" + ex.StackTrace);
                        res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, msg);
                        return res;
                    }
            }
            catch (Exception ex)
            {
                msg = "Failed to initialize TargetCommunicator";
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, msg, ex.Message + "\r\n" + ex.StackTrace);
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, msg);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Queries the plugin with only the current device's configuration. It maps DeviceIndex to
        /// DeviceName for every WHSConnectedDeviceInfo and skips other device info types. On
        /// failure, targetInfo is left as the caller passed it.
        /// </summary>
        public QACTRESULT GetConnectedPhoneList(ref ConnectedTargetInfo targetInfo)
        {
            QACTRESULT res = new QACTRESULT();

            // get connected phone list
            List<IConnectedDeviceInfo> connectedDevList = null;

            List<IPluginConfiguration> listPluginConfig = new List<IPluginConfiguration>();
            listPluginConfig.Add(m_ConnectedDevInfo.PluginConfiguration);

            CPResult connectRes = m_connectionPlugin.GetConnectedDeviceList(listPluginConfig, out connectedDevList);

            if (connectRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                Dictionary<int, string> dict = new Dictionary<int, string>();
                foreach (IConnectedDeviceInfo connectedInfo in connectedDevList)
                {
                    if (connectedInfo is WHSConnectedDeviceInfo)
                    {
                        WHSConnectedDeviceInfo whsConnectInfo = (WHSConnectedDeviceInfo)connectedInfo;
                        // Dictionary.Add throws ArgumentException if two devices report the same
                        // DeviceIndex.
                        dict.Add(whsConnectInfo.DeviceIndex, whsConnectInfo.DeviceName);
                    }
                }

                targetInfo = new ConnectedTargetInfo(dict);
            }
            else
            {
                string errMsg = "Cannot Connect to phone. " + connectRes.Description;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errMsg);
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_FIND_CONNECTED_TARGET, errMsg);
            }
            return res;
        }

        /// <summary>
        /// The target mutex is released only when the plugin reports a successful disconnect. If
        /// the disconnect fails, the mutex stays held and other instances still see the target as
        /// taken.
        /// </summary>
        public QACTRESULT DisconnectFromPhone()
        {
            QACTRESULT res = new QACTRESULT();
            string msg = "";
            
            // try disconnecting from phone
            var cpResult = m_connectionPlugin.DisconnectFromDevice();
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                msg = "Cannot disconnect the target."+cpResult.Description;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, msg);
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_DISCONNECT, msg);
            }
            else
            {
                // release the Mutex which is holding for this target
                if (m_targetConnectMutex != null)
                {
                    try
                    {
                        // ReleaseMutex throws when the calling thread does not own the mutex. Here
                        // that is only logged, and the handle is still closed and cleared.
                        m_targetConnectMutex.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Information, ModelLogTag, "Exception received while releasing Mutex for target connection: "
                            + TARGET_CONNECT_SEMAPHORE_NAME, ex.Message + "\r\n" + ex.StackTrace);
                    }
                    m_targetConnectMutex.Close();
                    m_targetConnectMutex = null;
                    Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
                }
            }
            return res;
        }

        // Description: Called when user modifies CVD parameters during Online mode.
        // tableId – Id of the ACDB table where calibration parameters are to be committed. 
        // ids – Collections of unique table Ids associated with a device entry
        // payload - Blob from Model (cast to byte[]).
        // return - true: if data is set and the WHS data is updated online, false: otherwise. 
        public override bool SetCalData(uint tableId, obviro.mm.avt.CodecPlugin.Indices ids, byte[] payload, bool CreateIfNotExists)
        {
            bool res = false;
            if (base.SetCalData(tableId, ids, payload, CreateIfNotExists))
            {
                res = UpdateWHSDataOnline();
            }

            return res;
        }

        /// <summary>
        /// Rebuilds the complete ACDB binary through GetWHSAcdbFileBinaryData and writes it to
        /// m_imgFileAddress in one push. The cache is replaced only when the push succeeds, so it
        /// keeps the last data the device accepted.
        /// </summary>
        public override bool UpdateWHSDataOnline()
        {
            bool res = false;
            byte[] curWHSdata = null;

            if(GetWHSAcdbFileBinaryData(out curWHSdata))
            {
                var cpRes = m_connectionPlugin.PushImageData(m_imgFileAddress, curWHSdata);
                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    res = true;

                    // store the latest data as cache
                    m_curWhsImageBinData = curWHSdata;
                }
            }
            return res;
        }


        /// <summary>
        /// fileIsModified and the result come from the base model; only the heap flag is forced to
        /// false.
        /// </summary>
        public override QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists)
        {
            QACTRESULT res = base.IsSessionModified(out fileIsModified, out doesHeapDataExists);
            //  no need to give out .heap file in Online Mode
            doesHeapDataExists = false;
            
            return res;
        }

        public override QACTRESULT SaveFile()
        {
            return base.SaveFile();
        }
        public override QACTRESULT SaveFileAs(List<QSMFileTypeInfo> lstModifiedFiles, bool saveAsAligned, List<QSMFileTypeInfo> deletedFileList) 
        {
            return base.SaveFileAs(lstModifiedFiles,saveAsAligned,deletedFileList);
        }



       
        /// <summary>
        /// Returns false when the session has no ACDB files. Otherwise it initialises the codec
        /// plugin host with the codec name of the first file that is not UNIFIED_QDSP. For files
        /// [UNIFIED_QDSP, codec "A", codec "B"], only "A" is used. If every file is UNIFIED_QDSP,
        /// it returns true without initialising the host.
        /// </summary>
        protected override bool InitializeCodecPlugin(ref QACTRESULT reslt)
        {
            bool isSuccessful = true;


            List<IACDBFileInfo> acdbFileInfos;
            m_qactSessionManager.GetACDBFilesInfo(out acdbFileInfos);

            if (acdbFileInfos.Count > 0)
            {
                bool isAnyNonUnifiedQdspFilesPresent = false;
                foreach (IACDBFileInfo acdbInfo in acdbFileInfos)
                {
                    // Checking whether atleast one non unified qdsp files are present
                    if (acdbInfo.FileType != FILE_CATEGORY.UNIFIED_QDSP)
                    {
                        isAnyNonUnifiedQdspFilesPresent = true;
                        string tableSubName = acdbInfo.VersionInfo.CodecName;
                        // The connection plugin is handed to the codec plugin host here, so codec
                        // register access uses the same device link.
                        isSuccessful = m_codecPluginHost.InitCodecPluginHost(tableSubName, m_connectionPlugin, ref reslt);
                        break;
                    }
                }
                if (isAnyNonUnifiedQdspFilesPresent)
                    return isSuccessful;
                return true;
            
            }
            else
            {
                return false;
            }
        }


         #region IOnlineModel Members

        /// <summary>
        /// The control comes from the codec plugin host set up in InitializeCodecPlugin.
        /// </summary>
        public QACTRESULT GetAdieRtcUserControl(out System.Windows.Controls.Control control)
        {
            return m_codecPluginHost.GetRegisterTuningControl(out control);
        }

        #endregion
        public event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;

        void targCommunicator_OnRTCSessionInfoChanged(object sender, CPRTCSessionInfoEventArg e)
        {
            if (OnRTCSessionInfoChanged != null)
            {
                OnRTCSessionInfoChanged(this, e);
            }
        }

        #region QDSS Changes

        /// <summary>
        /// A Wrapper API to get codec info from the target
        /// </summary>
        public CPResult GetCodecInfo(out List<uint> codecList)
        {
            // On a failed driver version query, the plugin result is returned as it is and
            // codecList stays null.
            codecList = null;
            CPResult res = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "");
            string errorMsg = "";

            //getting adie driver version 
            uint majorDriverVer, minorDriverVer;
            res = m_connectionPlugin.GetDriverServiceVersion(out majorDriverVer, out minorDriverVer);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                return res;
            }

            // Selects the query from the driver version: 1.0 uses GetCodecInfo, 1.1 uses
            // GetCodecInfoV2. Any other minor version under major 1, and any other major version,
            // returns TC_UNSUPPORTED_VERSION with a logged message.
            switch (majorDriverVer)
            {
                case 1:
                    switch (minorDriverVer)
                    {
                        case 0:
                            // PMIC or WCD with version 1.0 [Codec handle always treated as 0]
                            res = m_connectionPlugin.GetCodecInfo(out codecList);
                            // Places a 0 at the front of the list; a plugin list of [5, 7] becomes
                            // [0, 5, 7].
                            codecList.Insert(0, 0);
                            break;
                        case 1:
                            // WCD with version 1.1 or higher
                            res = m_connectionPlugin.GetCodecInfoV2(out codecList);
                            break;
                        default:
                            errorMsg = "Unsupported ADIE RTC Driver Minor Revision = " + minorDriverVer + " where as Driver Major Revision = " + majorDriverVer;
                            // The unsupported branches overwrite Code and Description on the
                            // result returned by the driver query rather than building a new one.
                            res.Description = errorMsg;
                            res.Code = CPResult.CP_RESULT.TC_UNSUPPORTED_VERSION;
                            Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, errorMsg);
                            return res;
                    }
                    break;
                default:
                    errorMsg = "Unsupported ADIE RTC Driver Major Revision = " + majorDriverVer;
                    res.Description = errorMsg;
                    res.Code = CPResult.CP_RESULT.TC_UNSUPPORTED_VERSION;
                    Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, errorMsg);
                    return res;
            }
            return res;
        }

        /// <summary>
        /// Version 1 register access carries no codec handle; the V2 calls below take the handle as
        /// an argument.
        /// </summary>
        public CPResult GetADIERegisterV1(ref RegisterInfo regInfo)
        {
            return m_connectionPlugin.GetRegisterValue(ref regInfo);
        }

        public CPResult SetADIERegisterV1(RegisterInfo regInfo)
        {
            return m_connectionPlugin.SetRegisterValue(regInfo);   
        }
        
        /// <summary>
        /// Calls the plugin's V2 query directly, without the driver version check that GetCodecInfo
        /// performs.
        /// </summary>
        public CPResult GetCodecInfoV2(out List<uint> codecList)
        {
            return m_connectionPlugin.GetCodecInfoV2(out codecList);
        }
        

        /// <summary>
        /// codecHandle selects the codec, using a value from the list that GetCodecInfo or
        /// GetCodecInfoV2 returns.
        /// </summary>
        public CPResult GetADIERegisterV2(uint codecHandle, ref RegisterInfo regInfo)
        {
            return m_connectionPlugin.GetRegisterValueV2(codecHandle,ref regInfo);
        }

        public CPResult SetADIERegisterV2(uint codecHandle, RegisterInfo regInfo)
        {
            return m_connectionPlugin.SetRegisterValueV2(codecHandle, regInfo); 
        }

        #endregion

        /// <summary>
        /// Passed straight to the plugin; flag and devID are not checked here.
        /// </summary>
        public CPResult EnableANC(bool flag, uint devID)
        {
            return m_connectionPlugin.EnableANC(flag, devID);
        }

        /// <summary>
        /// prevAudioTerminalID is whatever the plugin reports.
        /// </summary>
        public CPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID)
        {
            return m_connectionPlugin.UpdateEndpointIDs(refEndpoint, srcID, sinkID, out prevAudioTerminalID);
            
        }

        #region Services of the MSM targets

        // A WHS device offers none of the real-time calibration, monitoring, recording and file
        // services of the MSM targets; these calls report that the device does not support them.
        // Only the ADIE RTC version is answered: for a WHS device it is the driver service version.

        private const string NOT_SUPPORTED_BY_WHS = "Not supported by the connected WHS device.";

        /// <summary>
        /// Builds a new result on each call, so a caller that changes one does not affect the next.
        /// </summary>
        private static QACTRESULT NotSupportedResult()
        {
            QACTRESULT result = new QACTRESULT();
            result.SetResult(RESULT.FAILURE, NOT_SUPPORTED_BY_WHS);
            return result;
        }

        /// <summary>
        /// CPResult-returning services report TC_INVALID_COMMAND as an error type, sharing the same
        /// message as the QACTRESULT variant.
        /// </summary>
        private static CPResult NotSupportedCPResult()
        {
            return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_COMMAND, NOT_SUPPORTED_BY_WHS);
        }

        public QACTRESULT InitRTMInfo()
        {
            return NotSupportedResult();
        }

        public QACTRESULT StartDspCalibration()
        {
            return NotSupportedResult();
        }

        public QACTRESULT StopDspCalibration()
        {
            return NotSupportedResult();
        }

        /// <summary>
        /// Both out values are null, so callers must check the result before using them.
        /// </summary>
        public QACTRESULT GetRTCInfo(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtHandles)
        {
            DSPRTCVersion = null;
            rtHandles = null;
            return NotSupportedResult();
        }

        public QACTRESULT GetRTCInfo(ref System.Xml.XmlNode rtcInfoXml)
        {
            return NotSupportedResult();
        }

        public QACTRESULT GetRTCInfo(TCVersionInfo versionInfo, string tcRtcInfo, ref System.Xml.XmlNode rtcInfoXml)
        {
            return NotSupportedResult();
        }

        public QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> idsMap, ref byte[] payload)
        {
            return NotSupportedResult();
        }

        public QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> idsMap, byte[] payload)
        {
            return NotSupportedResult();
        }

        public QACTRESULT SubscribeRTMData(Int16 LogCode)
        {
            return NotSupportedResult();
        }

        public QACTRESULT UnsubscribeRTMData(Int16 Logcode)
        {
            return NotSupportedResult();
        }

        public QACTRESULT SetDeltaFileData(uint tblID, uint[] indices, byte[] payload)
        {
            return NotSupportedResult();
        }

        /// <summary>
        /// Uses the same driver service query as GetCodecInfo, so the version reported here is the
        /// one that picks the codec query there. For major 1 and minor 1 it returns
        /// TCVersionInfo(1, 1); on failure ADIERTCVersion stays null.
        /// </summary>
        public CPResult GetADIERTCVersionInfo(out TCVersionInfo ADIERTCVersion)
        {
            ADIERTCVersion = null;
            uint major, minor;
            CPResult res = m_connectionPlugin.GetDriverServiceVersion(out major, out minor);
            if (res.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                ADIERTCVersion = new TCVersionInfo(major, minor);
            }
            return res;
        }

        /// <summary>
        /// Nothing is sent to the device; the ref argument is returned unchanged.
        /// </summary>
        public CPResult GetCodecType(ref string CodecType)
        {
            return NotSupportedCPResult();
        }

        public CPResult GetCodecVersion(ref string CodecVers)
        {
            return NotSupportedCPResult();
        }

        public CPResult PushFileToTarget(Byte[] fileDataToWrite, string phoneFilePath)
        {
            return NotSupportedCPResult();
        }

        /// <summary>
        /// The recording and playback parameters are ignored, and no device call is made.
        /// </summary>
        public CPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string filepath)
        {
            return NotSupportedCPResult();
        }

        public CPResult StopRecording()
        {
            return NotSupportedCPResult();
        }

        public CPResult StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode)
        {
            return NotSupportedCPResult();
        }

        public CPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode)
        {
            return NotSupportedCPResult();
        }

        #endregion
    }
}

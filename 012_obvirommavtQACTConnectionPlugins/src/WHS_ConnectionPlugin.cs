/*
 * Finds devices through a single USB transporter, connects to one, and turns each public call into
 * a command object. Each command goes through m_transporter: SetData sends a request and GetData
 * reads the reply. ConnectToDevice starts a background thread that polls the link every five
 * seconds. Disconnect and Dispose stop that thread before they touch the transport. The instance
 * also keeps a temp directory of its own for downloaded image files. Image transfers move in
 * chunks of at most 56 bytes, and writes erase the target range first and split chunks at 256-byte
 * boundaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using obviro.mm.avt.QACT.ConnectionManager;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using System.Threading;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Plugin that finds devices through a single ThesyconUSBTransporter and sends it commands.
    /// Nearly every command returns TC_ERR_NO_TRANSPORTER until GetConnectedDeviceList
    /// has set m_transporter.
    /// </summary>
    public class WHS_ConnectionPlugin : IWHS_ConnectionPlugin
    {

        #region Constants

        /// <summary>
        /// Tag passed with every log entry this class writes.
        /// </summary>
        protected const string CPLogTag = "WHS_ConnectionPlugin";

        /// <summary>
        /// Polling period of the check thread in milliseconds. It is the timeout given to the stop
        /// event's WaitOne, so a stop request ends the wait at once instead of after the full
        /// period.
        /// </summary>
        protected const int CONNECTION_CHECK_INTERVAL = 5000;

        /// <summary>
        /// Write chunks in PushImageData are cut so that none crosses a multiple of this many
        /// bytes, counted from the first byte pushed.
        /// </summary>
        private const uint SPI_PAGE_SIZE = 256;
        /// <summary>
        /// Largest number of bytes one read or write chunk carries. GetData and PushImageData both
        /// split their transfers by it.
        /// </summary>
        private const uint USB_PACKAGE_PAYLOAD_SIZE = 56;
        /// <summary>
        /// Block size handed to EraseData when PushImageData clears the range it is about to write.
        /// </summary>
        private const uint BLOCK_SIZE = 16;

        #endregion 


        #region IBaseConnectionPlugin Methods

        /// <summary>
        /// Lists the devices found by the transporters and keeps the first transporter that reports
        /// any devices in m_transporter. Returns TC_SUCCESS with an empty list when nothing is found,
        /// not a failure.
        /// </summary>
        public virtual CPResult GetConnectedDeviceList(List<IPluginConfiguration> lstConPluginConfigs, out List<IConnectedDeviceInfo> deviceInfoList)
        {
            // Stays null when no configuration of the exact WHSPluginConfiguration type is given.
            // A null configuration is still passed on to the transporter and stored on each device
            // info.
            IPluginConfiguration myPluginConfig = null;
            // The caller's list is changed in place: null entries are removed from it before the
            // search.
            if (lstConPluginConfigs != null)
            {
                //make sure there's no null entries
                lstConPluginConfigs.RemoveAll(pc => pc == null);
                // Matches the exact runtime type only, so an instance of a subclass of
                // WHSPluginConfiguration would not be found.
                myPluginConfig = lstConPluginConfigs.Find(p => p.GetType() == typeof(WHSPluginConfiguration));
            }

            // Stays null if the transporter cannot be obtained or an exception is caught, so
            // callers must check the result before using the list.
            deviceInfoList = null;

            List<ITransporter> transportersList = new List<ITransporter>();

            //Add new transporters here
            var thesyconUSBTransporter = ThesyconUSBTransporter.GetInstance((WHSPluginConfiguration)myPluginConfig);
            // A null transporter ends the call with TC_GENERAL_FAILURE before any list is built
            // and leaves m_transporter as it was.
            if (thesyconUSBTransporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Cannot initialize Thesycon dll!");
            }

            transportersList.Add(thesyconUSBTransporter);

            try
            {
                // Holds the list from the last transporter queried. The result message after the
                // loop is built from it.
                Dictionary<int, string> phoneList = null;
                deviceInfoList = new List<IConnectedDeviceInfo>();

                foreach (ITransporter transp in transportersList)
                {
                    //get all connected device list with the current transporter
                    CPResult resDevList = transp.GetConnectedDeviceList(out phoneList);
                    // A transporter that answers with success but an empty list is left open, and
                    // m_transporter keeps whatever value it had before.
                    if (resDevList.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        if (phoneList != null && phoneList.Count > 0)
                        {
                            // The first transporter that reports devices becomes the one all later
                            // commands use.
                            m_transporter = transp;
                            // Device infos are built only for the Thesycon type. ConnectToDevice
                            // later casts m_transporter to ThesyconUSBTransporter and depends on
                            // this.
                            if (transp.Transporter_Type != TRANSPORTER_TYPE.THESYCON)
                            {
                                break;
                            }

                            //create phone info
                            foreach (KeyValuePair<int, string> entry in phoneList)
                            {
                                // The dictionary key becomes the device index that ConnectToDevice
                                // passes back to the transporter, and the value becomes the device
                                // name.
                                WHSConnectedDeviceInfo devInfo = new WHSConnectedDeviceInfo(entry.Key, entry.Value, CONNECTION_TYPE.CT_HID_WHS);
                                // Each device info points back to this plugin and to the
                                // configuration found above. ConnectToDevice reads that
                                // configuration again to set up recording.
                                devInfo.ConnectionPluginRef = this;
                                devInfo.PluginConfiguration = myPluginConfig;
                                deviceInfoList.Add(devInfo);
                            }

                            break;
                        }
                    }
                    else
                    {
                        // A transporter whose query fails is closed, and m_transporter is cleared
                        // so command methods return TC_ERR_NO_TRANSPORTER.
                        transp.Close();
                        m_transporter = null;
                    }
                }

                StringBuilder resMsg = new StringBuilder();
                CPResult result;

                //if no connected device was found
                if (phoneList == null || phoneList.Count == 0)
                {
                    resMsg.Append("WHS: no connected device is found.");

                    result = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, resMsg.ToString());
                }
                else
                {
                    resMsg.AppendLine("WHS: connected device list...");
                    foreach (KeyValuePair<int, string> entry in phoneList)
                    {
                        // For example, entry {0, "X"} adds "Phone index: 0 Phone Name: X." as one
                        // line of the message.
                        resMsg.AppendFormat("Phone index: {0} Phone Name: {1}.", entry.Key, entry.Value);
                        resMsg.AppendLine();
                    }

                    result = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, resMsg.ToString());
                }

                Logger.Instance.LogToVerbose(LogMsgTypes.Information, CPLogTag, resMsg.ToString());
                return result;
            }
            catch (Exception e)
            {
                // Any exception in the listing is logged and returned as TC_GENERAL_FAILURE. In
                // that case deviceInfoList may hold the entries added before the throw.
                string errorMessage = string.Format("Unknown Exception \r\n Error: {0}", e.Message);
                Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, errorMessage);
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, errorMessage);
            }
        }

        /// <summary>
        /// Connects through m_transporter using the index and name stored in a
        /// WHSConnectedDeviceInfo. On success it remembers the device for ReconnectToDevice and
        /// copies the recording setting from the device's configuration. Any other kind of device
        /// info gets TC_GENERAL_FAILURE.
        /// </summary>
        public virtual CPResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo)
        {

            if (deviceInfo is WHSConnectedDeviceInfo)
            {
                if (m_transporter == null)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
                }
                WHSConnectedDeviceInfo whsDevInfo = deviceInfo as WHSConnectedDeviceInfo;
                // The name is passed by reference to the transporter. Whatever value comes back is
                // not copied into whsDevInfo.
                string deviceNameInOut = whsDevInfo.DeviceName;
                CPResult res = m_transporter.ConnectToDevice(whsDevInfo.DeviceIndex, ref deviceNameInOut);
                if (res.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // Set only on a successful connect. ReconnectToDevice connects again with this
                    // value.
                    m_ConnectedDeviceInfo = whsDevInfo;
                    var thesyconTransp = (ThesyconUSBTransporter)m_transporter;
                    var thesyconConfig = (WHSPluginConfiguration)deviceInfo.PluginConfiguration;
                    // With no configuration, the transporter's RecordPhoneCommunication setting is
                    // left unchanged.
                    if (thesyconConfig != null)
                    {
                        thesyconTransp.RecordPhoneCommunication = thesyconConfig.IsPhoneComRecordingEnabled;
                    }

                    // A connect starts a check thread and adds the handler only when no check
                    // thread is polling; the handler removes itself on the first disconnect it
                    // sees, when that thread ends.
                    if (!m_ConnectionCheckThreadRunning)
                    {
                        //start check connection thread
                        StartCheckConnectionThread();
                        OnDeviceDisconnected += WHSConnectionPlugin_OnDeviceDisconnected;
                    }
                }

                // The transporter's result is returned as is, success or failure.
                return res;
            }

            return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Unexpected deviceinfo of type: " + deviceInfo.GetType().Name);
        }


        /// <summary>
        /// Runs when the check thread ends and raises OnDeviceDisconnected. It detaches itself, so
        /// a later connect that starts a new check thread adds it again without it being attached
        /// twice.
        /// </summary>
        protected void WHSConnectionPlugin_OnDeviceDisconnected(object sender, CPWHSBaseEventArg e)
        {
            //remove notifications since we don't want to notify that the phone was lost
            OnDeviceDisconnected -= WHSConnectionPlugin_OnDeviceDisconnected;
        }


        /// <summary>
        /// The startDSPRTC argument is not read. The call repeats ConnectToDevice with the device
        /// from the last successful connect.
        /// </summary>
        public virtual CPResult ReconnectToDevice(bool startDSPRTC)
        {
            return ConnectToDevice(ref m_ConnectedDeviceInfo);
        }

        /// <summary>
        /// Stops the check thread before the transport disconnects, and waits for its check loop to
        /// end, so no check is in progress while the disconnect runs.
        /// </summary>
        public CPResult DisconnectFromDevice()
        {
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }


            // Stopping first means the check thread is no longer sending its poll command when the
            // transporter disconnects.
            StopCheckConnectionThread();

            CPResult res = m_transporter.DisconnectFromDevice();
            return res;
        }

        #endregion

        #region IVADConnectionPlugin Methods

        /// <summary>
        /// Sends one CMDCheckConnection, the same command the check thread uses, and copies its
        /// flag. Whenever the result is not success, isConnected is false.
        /// </summary>
        public CPResult IsPhoneConnected(ref bool isConnected)
        {
            if (m_transporter == null)
            {
                isConnected = false;
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDCheckConnection pCmd = new CMDCheckConnection();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                isConnected = pCmd.isConnected;
            }
            else
            {
                isConnected = false;
            }

            return cpRes;
        }

        /// <summary>
        /// Reads the target version number from the device and converts it to the TGTV enum. The
        /// result message is replaced with a short text of its own.
        /// </summary>
        public CPResult GetTargetVersion(ref TGTV TargetVersion)
        {
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDGetTGTV pCmd = new CMDGetTGTV();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Reset first, so an exception in the conversion leaves TargetVersion at the
                // enum's default instead of its old value.
                TargetVersion = default(TGTV);
                try
                {
                    TargetVersion = (TGTV)Enum.ToObject(typeof(TGTV), pCmd.TGTV);
                    string strResMsg = string.Format("Get TGTV successfully.");
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                    cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
                }
                catch (Exception)
                {
                    // Any exception during conversion becomes TC_INVALID_INPUT, and the raw number
                    // is shown as eight hex digits.
                    string strResMsg = string.Format("Unknown Target Version 0x{0:X8} received.", pCmd.TGTV);
                    cpRes.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strResMsg);
                }
            }
            else
            {
                string strResMsg = string.Format("Failed to Get TGTV.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }

            return cpRes;
        }

        /// <summary>
        /// Asks the device where its image file is and how large it is, reads those bytes with
        /// GetData, and writes them to a file in the temp directory. OnFileDownloadStarted is
        /// raised before the query. OnFileDownloadComplete is raised only when both steps succeed.
        /// </summary>
        public CPResult GetImageFileFromDevice(out ImgFileInfo fileInfo)
        {
            fileInfo = null;

            // This check comes before OnFileDownloadStarted, so without a transporter no download
            // event is raised.
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            if (OnFileDownloadStarted != null)
            {
                CPWHSFileDownloadStartEventArg e = new CPWHSFileDownloadStartEventArg(1, true);
                OnFileDownloadStarted(this, e);
            }

            UInt32 addr = 0;
            UInt32 size = 0;

            //before downloading fresh image file - cleanup old downloaded files
            CleanupTempDownloadDirectory();

            CMDGetImageFileInfo pCmd = new CMDGetImageFileInfo();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                addr = pCmd.ImgFileAddress;
                // The reported address and size are also kept in fields, holding the values from
                // the most recent successful query.
                m_imgFileAddress = pCmd.ImgFileAddress;
                size = pCmd.ImgFileSize;
                m_imgFileSize = pCmd.ImgFileSize;
                string strResMsg = string.Format("Get image file information successfully.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                byte[] payload = null;
                // If the read fails, GetData's result is returned as is, fileInfo stays null and
                // no completion event is raised.
                cpRes = GetData(addr, size, out payload);

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    fileInfo = new ImgFileInfo(addr, size);

                    // The file name comes from ImgFileInfo, and the path is placed under the
                    // per-instance temp directory.
                    fileInfo.TempFilePath = Path.Combine(m_tempDownloadDirectory, fileInfo.FileName);
                    fileInfo.CreateTempImgFile(payload);

                    if (OnFileDownloadComplete != null)
                    {
                        CPWHSFileDownloadeCompleteEventArg e = new CPWHSFileDownloadeCompleteEventArg(fileInfo, true);
                        OnFileDownloadComplete(this, e);
                    }
                }
            }
            else
            {
                string strResMsg = string.Format("Failed to Get image file information.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }
            return cpRes;
        }

        /// <summary>
        /// Reads size bytes starting at address in chunks of at most USB_PACKAGE_PAYLOAD_SIZE. Each
        /// chunk sends its address and length with SetData, then reads the bytes with GetData on
        /// the same command object, and the bytes are appended in order. For example, size 130 at
        /// 0x1000 reads 56 bytes at 0x1000, 56 at 0x1038 and 18 at 0x1070.
        /// </summary>
        public CPResult GetData(UInt32 address, UInt32 size, out byte[] payload)
        {
            payload = null;
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            List<byte> temp_payload = new List<byte>();

            StringBuilder resMsg = new StringBuilder();
            // One command object is reused for every chunk. Only its Address and Size are changed
            // before each request.
            CMDGetImageData pCmd = new CMDGetImageData(address, size);
            BaseACPHCommand baseCmd = pCmd;
            UInt32 usbPackageSize = USB_PACKAGE_PAYLOAD_SIZE;
            UInt32 total_size = size;

            UInt32 currentAddress = address;
            // When size is 0 the loop does not run, and the method returns success with an empty
            // array.
            while (size > 0)
            {
                UInt32 package_size = 0;
                if (size > usbPackageSize)
                {
                    package_size = usbPackageSize;
                }
                else
                {
                    package_size = size;
                }
                pCmd.Address = currentAddress;
                pCmd.Size = package_size;

                CPResult cpRes = m_transporter.SetData(ref baseCmd);
                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // The reply is read only if the request was accepted, so a failed SetData
                    // skips GetData and ends the read.
                    cpRes = m_transporter.GetData(ref baseCmd);
                }

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    temp_payload.AddRange(pCmd.Data);
                }
                else
                {
                    // The failure message names the whole requested range, not the chunk that
                    // failed, and the bytes already read are dropped.
                    resMsg.AppendFormat("GetData failed for Address: 0x{0:X}, Size: {1}", address, total_size);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, resMsg.ToString());
                    cpRes.SetResult(cpRes.Type, cpRes.Code, resMsg.ToString());
                    return cpRes;
                }

                currentAddress += package_size;
                size -= package_size;
            }

            payload = temp_payload.ToArray();
            resMsg.AppendFormat("GetData successfully for Address: 0x{0:X}, Size: {1}", address, total_size);
            Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, resMsg.ToString());
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, resMsg.ToString());
        }

        /// <summary>
        /// Erases the target range, then writes payload in chunks of at most
        /// USB_PACKAGE_PAYLOAD_SIZE bytes, each sent with one SetData. The first chunk that fails
        /// ends the call, leaving the range partly written.
        /// </summary>
        public CPResult PushImageData(UInt32 address, byte[] payload)
        {
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            StringBuilder resMsg = new StringBuilder();

            uint size = (uint)payload.Length;

            uint total_size = size;

            CPResult res;


            // The whole range is erased with BLOCK_SIZE before any byte is written. If the erase
            // fails, its result is returned and nothing is written.
            res = EraseData(address, size, BLOCK_SIZE);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                return res;
            }

            // The command is built with the full payload, but its Data, Address and Size are
            // replaced with the current chunk before each send.
            CMDSetImageData pCmd = new CMDSetImageData(address, size, payload);
            BaseACPHCommand baseCmd = pCmd;
            UInt32 usbPackageSize = USB_PACKAGE_PAYLOAD_SIZE;
            UInt32 currentAddress = address;

            int payload_start_index = 0;
            int current_check_page_size = 0;
            while (size > 0)
            {
                UInt32 package_size = 0;
                if (size > usbPackageSize)
                {
                    package_size = usbPackageSize;
                }
                else
                {
                    package_size = size;
                }
                // Counts the bytes sent since the last 256-byte boundary. When a chunk would pass
                // the boundary, it is shortened to end exactly on it and the count starts again.
                // For example, four 56-byte chunks reach 224; the fifth would reach 280, so it is
                // cut by 24 to 32 bytes and the next chunk starts at offset 256.
                current_check_page_size += (int)package_size;
                if (current_check_page_size > SPI_PAGE_SIZE)
                {
                    package_size -= (uint)(current_check_page_size - SPI_PAGE_SIZE);
                    current_check_page_size = 0;
                }
                pCmd.Address = currentAddress;
                pCmd.Size = package_size;
                byte[] package_payload = new byte[package_size];
                // Copies the chunk out of the caller's array from payload_start_index. This index
                // advances by the possibly shortened chunk size, so no byte is skipped or sent
                // twice.
                System.Buffer.BlockCopy(payload, payload_start_index, package_payload, 0, (int)package_size);
                pCmd.Data = package_payload;

                CPResult cpRes = m_transporter.SetData(ref baseCmd);
                if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    resMsg.AppendFormat("PushImageData failed for Address: 0x{0:X}, Size: {1}", address, total_size);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, resMsg.ToString());
                    cpRes.SetResult(cpRes.Type, cpRes.Code, resMsg.ToString());
                    return cpRes;
                }

                currentAddress += package_size;
                size -= package_size;
                payload_start_index += (int)package_size;

            }

            resMsg.AppendFormat("PushImageData successfully for Address: 0x{0:X}, Size: {1}", address, total_size);
            Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, resMsg.ToString());
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, resMsg.ToString());
        }

        /// <summary>
        /// Sends one erase request for the range and block size, and replaces the result message
        /// with one that names all three values.
        /// </summary>
        public CPResult EraseData(UInt32 address, UInt32 size, UInt32 blockSize)
        {
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDEraseImageData pCmd = new CMDEraseImageData(address, size, blockSize);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResMsg = string.Format("Erase data successfully for Address: 0x{0:X}, Size: {1}, BlockSize: {2}",
                    address, size, blockSize);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to erase data for Address: 0x{0:X}, Size: {1}, BlockSize: {2}",
                    address, size, blockSize);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }

            return cpRes;
        }

        /// <summary>
        /// Sends one CMDEnableANC with the flag and device ID through SetData. The result message
        /// names only the flag.
        /// </summary>
        public CPResult EnableANC(bool flag, UInt32 devID)
        {
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDEnableANC pCmd = new CMDEnableANC(flag,devID);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResMsg = string.Format("Enable ANC successfully for Flag: {0}.",flag);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to enable ANC for Flag: {0}.",flag);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }

            return cpRes;
        }

        /// <summary>
        /// Sends the new endpoint IDs, then reads back the audio terminal ID that was in use
        /// before. prevAudioTerminalID stays 0 unless both steps succeed.
        /// </summary>
        public CPResult UpdateEndpointIDs(UInt32 refEndpoint, UInt32 srcID, UInt32 sinkID, out UInt32 prevAudioTerminalID)
        {
            prevAudioTerminalID = 0;
            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }


            CMDUpdateEndpointIDs pCmd = new CMDUpdateEndpointIDs(refEndpoint, srcID, sinkID);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // If this read fails, its result is returned without a log entry and with the
                // transporter's own message.
                cpRes = m_transporter.GetData(ref baseCmd);
                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string strResMsg = string.Format("Updated Endpoint IDs successfully using {0} as a reference. Previous audio terminal ID: {1}", refEndpoint, pCmd.PreviousAudioTerminalID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                    cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);

                    prevAudioTerminalID = pCmd.PreviousAudioTerminalID;
                }
            }
            else
            {
                string strResMsg = string.Format("Failed to Updated Endpoint IDs using {0} as a reference", refEndpoint);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes.SetResult(cpRes.Type, cpRes.Code, strResMsg);
            }

            return cpRes;
        }

        /// <summary>
        /// On success, codecList holds three values in this order: codec ID, major version, minor
        /// version. The list is created before the transporter check, so callers never get null.
        /// </summary>
        public CPResult GetCodecInfo(out List<UInt32> codecList)
        {
            codecList = new List<uint>();

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDGetCodecInfo pCmd = new CMDGetCodecInfo();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                codecList.Add(pCmd.CodecID);
                codecList.Add(pCmd.MajorVers);
                codecList.Add(pCmd.MinorVers);
                string strResMsg = string.Format("Get codec info successfully.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to get codec info.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }
            return cpRes;
        }

        /// <summary>
        /// Sends a register read request built from regInfo, then reads the reply with the same
        /// command object. regInfo itself is not reassigned here.
        /// </summary>
        public CPResult GetRegisterValue(ref RegisterInfo regInfo)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDGetRegisterData pCmd = new CMDGetRegisterData(regInfo);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // A failing read returns its result without a log entry. Only a failed request is
                // logged as an error.
                cpRes = m_transporter.GetData(ref baseCmd);
                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string strResMsg = string.Format("Get register value successfully for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                }
            }
            else
            {
                string strResMsg = string.Format("Failed to get register value for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Writes one register with a single SetData. The transporter's result message is returned
        /// unchanged.
        /// </summary>
        public CPResult SetRegisterValue(RegisterInfo regInfo)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDSetRegisterData pCmd = new CMDSetRegisterData(regInfo);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);

            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResMsg = string.Format("Set register value successfully for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to set register value for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }
            return cpRes;

        }


        /// <summary>
        /// On success the list is flat, with four values per codec: handle, ID, major revision,
        /// minor revision. For example, two codecs give eight entries, and the handle of the second
        /// codec is at index 4.
        /// </summary>
        public CPResult GetCodecInfoV2(out List<UInt32> codecList)
        {
            codecList = new List<uint>();

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDGetCodecInfoV2 pCmd = new CMDGetCodecInfoV2();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                for (int codecCount = 0; codecCount < pCmd.Codecs.Count; codecCount++)
                {
                    codecList.Add(pCmd.Codecs[codecCount].Handle);
                    codecList.Add(pCmd.Codecs[codecCount].ID);
                    codecList.Add(pCmd.Codecs[codecCount].MajorRev);
                    codecList.Add(pCmd.Codecs[codecCount].MinorRev);
                }
                string strResMsg = string.Format("Get codec info successfully.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to get codec info.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }
            return cpRes;
        }

        /// <summary>
        /// Same request and reply steps as GetRegisterValue, with the codec handle added to the
        /// command so the register is read on that codec.
        /// </summary>
        public CPResult GetRegisterValueV2(UInt32 codecHandle, ref RegisterInfo regInfo)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDGetRegisterDataV2 pCmd = new CMDGetRegisterDataV2(codecHandle, regInfo);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                cpRes = m_transporter.GetData(ref baseCmd);
                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string strResMsg = string.Format("Get register value successfully for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                }
            }
            else
            {
                string strResMsg = string.Format("Failed to get register value for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Same single SetData as SetRegisterValue, aimed at the codec given by codecHandle.
        /// </summary>
        public CPResult SetRegisterValueV2(UInt32 codecHandle, RegisterInfo regInfo)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDSetRegisterDataV2 pCmd = new CMDSetRegisterDataV2(codecHandle, regInfo);
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.SetData(ref baseCmd);

            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResMsg = string.Format("Set register value successfully for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to set register value for: Address ({0})", regInfo.ID);
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }
            return cpRes;

        }


        /// <summary>
        /// Reads each register in turn, and a failure does not stop the loop. An empty list returns
        /// success. The returned result has only a summary; details of each failure go to the log.
        /// </summary>
        public CPResult GetRegisterValueMutiple(ref List<RegisterInfo> regInfoList)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CPResult cpRes = null;
            StringBuilder resMsg = new StringBuilder();

            foreach (RegisterInfo regInfo in regInfoList)
            {

                CMDGetRegisterData pCmd = new CMDGetRegisterData(regInfo);
                BaseACPHCommand baseCmd = pCmd;
                // Only a failed request adds text to resMsg. A failed GetData after an accepted
                // request leaves resMsg unchanged.
                cpRes = m_transporter.SetData(ref baseCmd);

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    cpRes = m_transporter.GetData(ref baseCmd);
                    if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        string strResMsg = string.Format("Get register value successfully for: Address ({0})", regInfo.ID);
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                    }
                }
                else
                {
                    string strResMsg = string.Format("Failed to get register value for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                    resMsg.Append(strResMsg);
                }
            }

            // One failure is enough to turn the whole call into TC_GENERAL_FAILURE, even if the
            // other registers succeeded.
            if (resMsg.Length > 0)
            {
                string strResMsg = "Failed to get data for all registers!\r\n";
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg + resMsg.ToString());
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Get multiple register values successfully.)");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Writes each register with one SetData and goes on past failures. If any write failed,
        /// the call returns TC_GENERAL_FAILURE. An empty list returns success.
        /// </summary>
        public CPResult SetRegisterValueMutiple(List<RegisterInfo> regInfoList)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CPResult cpRes = null;
            StringBuilder resMsg = new StringBuilder();

            foreach (RegisterInfo regInfo in regInfoList)
            {

                CMDSetRegisterData pCmd = new CMDSetRegisterData(regInfo);
                BaseACPHCommand baseCmd = pCmd;
                cpRes = m_transporter.SetData(ref baseCmd);

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string strResMsg = string.Format("Set register value successfully for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                }
                else
                {
                    string strResMsg = string.Format("Failed to set register value for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                    resMsg.Append(strResMsg);
                }

            }

            if (resMsg.Length > 0)
            {
                string strResMsg = "Failed to set data for all registers.";
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg + resMsg.ToString());
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Set multiple register values successfully.)");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Codec-handle version of GetRegisterValueMutiple. Its loop, failure gathering and result
        /// rules are the same.
        /// </summary>
        public CPResult GetRegisterValueMutipleV2(UInt32 codecHandle, ref List<RegisterInfo> regInfoList)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CPResult cpRes = null;
            StringBuilder resMsg = new StringBuilder();

            foreach (RegisterInfo regInfo in regInfoList)
            {

                CMDGetRegisterDataV2 pCmd = new CMDGetRegisterDataV2(codecHandle, regInfo);
                BaseACPHCommand baseCmd = pCmd;
                cpRes = m_transporter.SetData(ref baseCmd);

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    cpRes = m_transporter.GetData(ref baseCmd);
                    if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        string strResMsg = string.Format("Get register value successfully for: Address ({0})", regInfo.ID);
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                    }
                }
                else
                {
                    string strResMsg = string.Format("Failed to get register value for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                    resMsg.Append(strResMsg);
                }
            }

            if (resMsg.Length > 0)
            {
                string strResMsg = "Failed to get data for all registers!\r\n";
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg + resMsg.ToString());
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Get multiple register values successfully.)");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Codec-handle version of SetRegisterValueMutiple. Each register is written on the codec
        /// given by codecHandle.
        /// </summary>
        public CPResult SetRegisterValueMutipleV2(UInt32 codecHandle, List<RegisterInfo> regInfoList)
        {

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CPResult cpRes = null;
            StringBuilder resMsg = new StringBuilder();

            foreach (RegisterInfo regInfo in regInfoList)
            {

                CMDSetRegisterDataV2 pCmd = new CMDSetRegisterDataV2(codecHandle, regInfo);
                BaseACPHCommand baseCmd = pCmd;
                cpRes = m_transporter.SetData(ref baseCmd);

                if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string strResMsg = string.Format("Set register value successfully for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
                }
                else
                {
                    string strResMsg = string.Format("Failed to set register value for: Address ({0})", regInfo.ID);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                    resMsg.Append(strResMsg);
                }

            }

            if (resMsg.Length > 0)
            {
                string strResMsg = "Failed to set data for all registers.";
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg + resMsg.ToString());
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Set multiple register values successfully.)");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
                cpRes = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, strResMsg);
            }

            return cpRes;

        }

        /// <summary>
        /// Both revisions are set to 0 first, so on any failure the caller gets zeros instead of
        /// leftover values.
        /// </summary>
        public CPResult GetDriverServiceVersion(out UInt32 majorRevision, out UInt32 minorRevision)
        {

            majorRevision = 0; minorRevision = 0;

            if (m_transporter == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "Transporter is not initialized!");
            }

            CMDDriverServiceVersion pCmd = new CMDDriverServiceVersion();
            BaseACPHCommand baseCmd = pCmd;
            CPResult cpRes = m_transporter.GetData(ref baseCmd);

            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                majorRevision = pCmd.Major;
                minorRevision = pCmd.Minor;

                string strResMsg = string.Format("Successfuly retrieved Driver Service Version");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, strResMsg);
            }
            else
            {
                string strResMsg = string.Format("Failed to retrieve Driver Service Version.");
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strResMsg);
            }
            return cpRes;
        }


        #endregion

        #region Variables

        /// <summary>
        /// Created on the first GetInstance call and cleared by DeleteInstance after Dispose.
        /// </summary>
        private static WHS_ConnectionPlugin m_singletonInstance;

        /// <summary>
        /// Set by GetConnectedDeviceList and cleared by it or by Dispose. Command methods and the
        /// check thread use it.
        /// </summary>
        internal ITransporter m_transporter;

        /// <summary>
        /// Address and size of the last image file reported by the device.
        /// </summary>
        private UInt32 m_imgFileAddress;
        private UInt32 m_imgFileSize;

        //stop event for m_ConnectionCheckThread
        private AutoResetEvent m_ConnectionCheckThreadStopEvent;
        /// <summary>
        /// True from the start of a connection check thread until its loop ends, so a reconnect
        /// while that thread still polls starts no second one.
        /// </summary>
        private volatile bool m_ConnectionCheckThreadRunning;

        /// <summary>
        /// The device of the last successful ConnectToDevice, used by ReconnectToDevice.
        /// </summary>
        protected IConnectedDeviceInfo m_ConnectedDeviceInfo;

        /// <summary>
        /// Random folder name under the system temp path, fixed for the life of the instance. It is
        /// created and emptied by CleanupTempDownloadDirectory, not by the constructor.
        /// </summary>
        protected string m_tempDownloadDirectory;

        #endregion


        #region CTOR

        /// <summary>
        /// Protected, so outside code gets an instance through GetInstance or a derived class.
        /// </summary>
        protected WHS_ConnectionPlugin()
        {
            m_tempDownloadDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        #endregion

        #region Instance Singleton
        /// <summary>
        /// Creates the instance lazily on the first call. Later calls return the same object until
        /// DeleteInstance clears it.
        /// </summary>
        public static WHS_ConnectionPlugin GetInstance()
        {
            if (m_singletonInstance == null)
            {
                m_singletonInstance = new WHS_ConnectionPlugin();
            }
            return m_singletonInstance;
        }

        /// <summary>
        /// Disposes the instance before clearing the reference, so the check thread is stopped and
        /// the transport closed. The next GetInstance then builds a fresh object with a new temp
        /// directory.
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


        #region Events

        /// <summary>
        /// Raised on the check thread when its loop ends, either from a stop request or from a
        /// failed poll. Handlers run on that thread.
        /// </summary>
        public event EventHandler<CPWHSBaseEventArg> OnDeviceDisconnected;

        /// <summary>
        /// Raised by GetImageFileFromDevice before it asks the device for the image location.
        /// </summary>
        public event EventHandler<CPWHSFileDownloadStartEventArg> OnFileDownloadStarted;

        /// <summary>
        /// Raised only after the image bytes have been written to the temp file.
        /// </summary>
        public event EventHandler<CPWHSFileDownloadeCompleteEventArg> OnFileDownloadComplete;

        #endregion

        #region general method

        /// <summary>
        /// Order: stop the check thread, remove the temp files, then close the transport. The check
        /// loop has ended before m_transporter is closed and set to null.
        /// </summary>
        public virtual void Dispose()
        {
            StopCheckConnectionThread();

            CleanupTempDownloadDirectory();

            if (m_transporter != null)
            {
                m_transporter.Close();
                m_transporter = null;
            }
        }

        #region Thread: m_ConnectionCheckThread

        /// <summary>
        /// Starts a polling thread. The running flag is set before the thread starts, so
        /// StopCheckConnectionThread and ConnectToDevice see it as true from the moment it is
        /// started.
        /// </summary>
        private void StartCheckConnectionThread()
        {
            // The stop event is created once and reused by later threads.
            if (m_ConnectionCheckThreadStopEvent == null)
            {
                m_ConnectionCheckThreadStopEvent = new AutoResetEvent(false);
            }
            else
            {
                // If an earlier thread ended on a failed poll, a later stop request sets the event
                // with no thread waiting on it. Without this reset, the new thread's first WaitOne
                // would return at once and the thread would end.
                m_ConnectionCheckThreadStopEvent.Reset();

            }

            Thread thread = new Thread(CheckConnectionThread);
            m_ConnectionCheckThreadRunning = true;
            thread.Start();
        }

        /// <summary>
        /// Signals the stop event and spins until the thread clears its running flag. With no
        /// thread running the flag is already false, so this returns at once and the event stays
        /// set until the next start resets it.
        /// </summary>
        private void StopCheckConnectionThread()
        {
            if (m_ConnectionCheckThreadStopEvent != null)
            {
                m_ConnectionCheckThreadStopEvent.Set();
                // Waits for the check loop to end, so m_transporter is no longer in use; the
                // disconnect event raised after the loop is not waited for.
                SpinWait.SpinUntil(() => !m_ConnectionCheckThreadRunning);
            }
        }

        /// <summary>
        /// Polls the device with CMDCheckConnection every CONNECTION_CHECK_INTERVAL until the stop
        /// event is set or a poll fails. It then clears the running flag and raises
        /// OnDeviceDisconnected with an event type that tells which of the two ended it.
        /// </summary>
        private void CheckConnectionThread()
        {
            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Started thread.");

            //Totally unnecessary to allocate memory for this every time, but not a big deal 
            //and this is the only thread in which we're touching this object so no need to put locks.
            CMDCheckConnection pCmd = new CMDCheckConnection();
            BaseACPHCommand baseCmd = pCmd;

            CPWHSBaseEventArg arg;

            while (true)
            {
                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Waiting for next check.");
                //Check for connection once per CONNECTION_CHECK_INTERVAL
                if (m_ConnectionCheckThreadStopEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
                {
                    //stop checking for connection - exit thread
                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Received stop thread event.");

                    //When the user disconnected manually
                    arg = new CPWHSBaseEventArg(CPWHS_Events.TCE_PHONE_DISCONNECTED);
                    break;
                }

                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Sending CheckConnection command....");

                // The transporter's CheckingConnection flag is true only while this poll is in
                // progress.
                m_transporter.CheckingConnection = true;
                CPResult cpRes = m_transporter.GetData(ref baseCmd);

                m_transporter.CheckingConnection = false;

                //if we failed to get connection cmd - maybe we got disconnected
                if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Reporting broken connection");
                    //report to whoever is listening that the phone was disconnected
                    arg = new CPWHSBaseEventArg(CPWHS_Events.TCE_BROKEN_PHONE_CONNECTION);

                    //At this point connection is broken so we stop checking for connection
                    break;
                }
                else
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread] Connected checked successfully");
                }

            }
            // Cleared before the event is raised, so StopCheckConnectionThread can return before
            // the handlers have run.
            m_ConnectionCheckThreadRunning = false;

            if (OnDeviceDisconnected != null)
            {
                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Notifying phone is disconnected...");
                // The argument is TCE_PHONE_DISCONNECTED after a stop request and
                // TCE_BROKEN_PHONE_CONNECTION after a failed poll.
                OnDeviceDisconnected.Invoke(this, arg);
            }

            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[CheckConnectionThread]Closing thread");
        }

        #endregion Thread: m_ConnectionCheckThread


        #region File Handling
        /// <summary>
        /// Deletes the temp directory with all its contents and then creates it again empty. Any
        /// error is caught and logged, so callers go on whether or not it worked.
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
            catch (Exception e)
            {
                string strErrMsg = "Failed to cleanup temp download directory: " + m_tempDownloadDirectory;
                strErrMsg += "\r\n" + e.Message;
                Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, strErrMsg);
            }
        }
        #endregion File Handling

        #endregion general method
    }
}

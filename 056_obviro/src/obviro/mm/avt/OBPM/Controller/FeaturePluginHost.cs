/*
 * Serves as the single host object that a feature plugin talks to. It implements the host service
 * interfaces it declares and hands itself out through each accessor. Most service calls are
 * forwarded to the base controller it was given: it uses the online controller handle when one
 * exists, and otherwise falls back to the offline handle or returns an error. Each controller
 * outcome is mapped onto an FPResult, and online-only operations report NO_PHONE_CONNECTED or
 * UNSUPPORTED_SERVICES when no online handle exists. The only state is the two references taken by
 * the constructor.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using com.obviro.mm.avt.qact.OBPMSessionManager;


namespace obviro.mm.avt.OBPM.Controller
{
    internal partial class FeaturePluginHost : IFeaturePluginHost, IFPH_ACDBDataEnumerator, IFPH_CodecRealtimeTuning, IFPH_FileTransferService, IFPH_MediaControlService, IFPH_DSPRealtimeTuning, IFPH_QCCDataEnumerator, IDisposable
    {

        #region Constructors


        /// <summary>
        /// Both references are stored as given, with no null check. Most methods read
        /// m_baseController and its online and offline handles on every call instead of caching
        /// them, so the controller must be non-null and the presence of those handles decides
        /// behaviour at call time.
        /// </summary>
        public FeaturePluginHost(IBaseController baseController, IFPH_DefinitionsManager definitionsManager)
        {
            m_baseController = baseController;
            _definitionsManager = definitionsManager;
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Shared by all forwarding methods; it is set once in the constructor and cleared by
        /// Dispose.
        /// </summary>
        private IBaseController m_baseController;

        #endregion

        #region IPluginHost Interfaces
        /// <summary>
        /// Exposes the same controller the host forwards to, so a plugin can reach it directly as
        /// well as through the host services.
        /// </summary>
        public IBaseController hBaseController
        {
            get
            {
                return m_baseController;
            }
        }

        public IFPH_DefinitionsManager hDefinitionsManager
        {
            get
            {
                return _definitionsManager;
            }
        }

        /// <summary>
        /// This accessor and the five below each return the host itself, cast to one service
        /// interface, so every service handle a plugin receives is the same object with the same
        /// controller reference.
        /// </summary>
        public IFPH_DSPRealtimeTuning hDSPRealtimeTuning
        {
            get { return this; }
        }

        public IFPH_ACDBDataEnumerator hACDBDataEnumerator
        {
            get { return this; }
        }

        public IFPH_CodecRealtimeTuning hCodecRealtimTuning
        {
            get { return this; }
        }

        public IFPH_FileTransferService hFileTransferService
        {
            get { return this; }
        }

        public IFPH_MediaControlService hMediaControlService
        {
            get { return this; }
        }

        public IFPH_QCCDataEnumerator hQCCDataEnumerator
        {
            get { return this; }
        }

        #endregion

        #region Local Data structure

        /// <summary>
        /// Definitions manager passed to the constructor and handed out unchanged through
        /// hDefinitionsManager.
        /// </summary>
        private IFPH_DefinitionsManager _definitionsManager;
        #endregion

        #region Realtime control

        public FPResult IsPhoneConnected(out bool isConnected, out string connectionName)
        {
            FPResult fpResult = new FPResult();

            // When an online handle exists, the device counts as connected unless its calibration
            // mode is CM_OFFLINE. An offline handle therefore yields isConnected false, a
            // filled-in name and a result built by the parameterless constructor; only a missing
            // handle sets an error.
            IOnlineController oc = m_baseController.OnlineControllerHandle;
            if (oc == null)
            {
                // Out parameters must be assigned on every path, so this branch fills them with
                // empty and false before flagging the error.
                connectionName = "";
                isConnected = false;
                fpResult.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            else
            {
                isConnected = (m_baseController.OnlineControllerHandle.CalibrationMode != CALMODE.CM_OFFLINE);
                connectionName = m_baseController.OnlineControllerHandle.ConnDevicename;
            }

            return fpResult;
        }

        #endregion

        #region IPluginListener_ADCBDataEnumerator Interfaces Methods

        /// <summary>
        /// Only the controller reference is dropped; the controller itself is not disposed here,
        /// and the definitions manager reference stays in place.
        /// </summary>
        public void Dispose()
        {
            if (m_baseController != null)
            {
                m_baseController = null;
            }
        }

        /// <summary>
        /// Get device list.
        /// </summary>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public FPResult GetDeviceList(out List<IDeviceProperties> lstDevice)
        {
            FPResult fpResult = new FPResult();

            // The list starts empty and is returned empty whether or not a device is online. Only
            // the result differs, carrying NO_PHONE_CONNECTED when there is no online handle.
            lstDevice = new List<IDeviceProperties>();

            IOnlineController oc = m_baseController.OnlineControllerHandle;
            if (oc == null)
            {
                fpResult.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            return fpResult;
        }

        /// <summary>
        /// Get calibration data for the operator given in the indices.
        /// </summary>
        /// <param name="calTable"></param>
        /// <param name="indices"></param>
        /// <param name="PID_DataMap"></param>
        /// <returns></returns>
        public FPResult GetCalData(ACDB_CALTABLE calTable, Dictionary<CALTABLE_INDEX, UInt32> indices,
            out Dictionary<UInt32, byte[]> PID_DataMap)
        {
            IModuleData md;
            // Reads CURRENT data for the module named by indices[MODULE], so that key must be
            // present or the dictionary indexer throws KeyNotFoundException. An online handle gets
            // the real-time read; otherwise the offline controller is asked.
            IOnlineController oc = m_baseController.OnlineControllerHandle;
            if (oc != null)
            {
                oc.GetCalibrationDataRTC(indices[CALTABLE_INDEX.MODULE], CALIBDATATYPE.CURRENT, out md);
            }
            else
            {
                m_baseController.OfflineControllerHandle.GetCalibrationData(indices[CALTABLE_INDEX.MODULE], CALIBDATATYPE.CURRENT, out md);
            }

            // Success is judged only by whether module data came back, not by the read's return
            // value. On failure the out map is null rather than empty.
            if (md != null)
            {
                md.GetAllPIDData(out PID_DataMap);
                return new FPResult("Got calibration data");
            }
            else
            {
                PID_DataMap = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to get data");
            }
        }

        public FPResult SetCalData(ACDB_CALTABLE calTable, Dictionary<CALTABLE_INDEX, UInt32> indices, Dictionary<UInt32, byte[]> PID_DataMap)
        {
            OBPMRESULT res;
            // The caller's PID map is wrapped in a ModuleData and written to the module given by
            // indices[MODULE]. The write uses the real-time call when online and the offline
            // controller otherwise.
            IModuleData md = new ModuleData(PID_DataMap);
            if (md != null)
            {
                IOnlineController oc = m_baseController.OnlineControllerHandle;
                if (oc != null)
                {
                    res = oc.SetCalibrationDataRTC(indices[CALTABLE_INDEX.MODULE], md);
                }
                else
                {
                    res = m_baseController.OfflineControllerHandle.SetCalibrationData(indices[CALTABLE_INDEX.MODULE], md);
                }

                // Only RESULT.SUCCESS counts; every other outcome falls through to the shared
                // failure result below.
                if (res.Result == RESULT.SUCCESS)
                {
                    return new FPResult("Set calibration data");
                }
            }

            // A failed write reports UNKOWN, as a failed read in GetCalData does, so callers cannot
            // tell read and write failures apart by code.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to set data");
        }
        #endregion

        #region IPluginListener_CodecRealtimeTuning Interfaces Methods

        public FPResult GetCodecNameInCurrentSession(out string codecName)
        {
            // Returns a fixed codec name and a result from the parameterless constructor, whatever
            // the session or controller state.
            codecName = "QCC5150";
            FPResult fpResult = new FPResult();
            return fpResult;
        }

        #endregion

        #region IPluginListener_FileTransferService Interfaces Methods
        /// <summary>
        /// Tells whether instance IDs are supported
        /// </summary>
        /// <param name="isInstanceIDSupported"></param>
        /// <returns></returns>
        public FPResult IsInstanceIDSupported(out bool isInstanceIDSupported)
        {
            // Always reports no instance-ID support, without consulting the controller.
            isInstanceIDSupported = false;
            FPResult fpResult = new FPResult();
            return fpResult;
        }

        /// <summary>
        /// Receives the notification for loading the captured fine Tune multiple config files.
        /// </summary>
        /// <param name="moduleId">Module ID</param>
        /// <returns>Returns FPResult</returns>
        public FPResult LoadHTF(UInt32 moduleId)
        {
            FPResult fpResult = new FPResult();
            // The HTF load is delegated to the base controller as a whole. On failure the
            // controller's own message is passed through instead of fixed text, with UNKOWN as the
            // code.
            OBPMRESULT result = m_baseController.LoadHTF();

            if (result.Result == RESULT.SUCCESS)
            {
                fpResult.SetResult(FPResult.RESULT_TYPE.SUCESS, FPResult.ERROR_CODE.SUCCESS, "Loaded HTF file successfully");
            }
            else
            {
                fpResult.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, result.Message);
            }

            return fpResult;
        }

        /// <summary>
        /// receives the notification that the feature plugin has captured
        /// a fine tuning multiple config and wishes to save it
        /// </summary>
        /// <param name="moduleId">module id</param>
        public FPResult SaveHTF(UInt32 moduleId)
        {
            FPResult fpResult = new FPResult();
            // Mirrors LoadHTF: success gets fixed text, and failure forwards the controller's
            // message under UNKOWN.
            OBPMRESULT result = m_baseController.SaveHTF();
            if (result.Result == RESULT.SUCCESS)
            {
                fpResult.SetResult(FPResult.RESULT_TYPE.SUCESS, FPResult.ERROR_CODE.SUCCESS, "Saved HTF file successfully.");
            }
            else
            {
                fpResult.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, result.Message);
            }
            return fpResult;
        }
        #endregion

        #region IPluginListener_MediaControlService Interfaces Methods

        ///<summary>
        /// Start Recording Api
        /// <param name="txdeviceID">uint</param>
        /// <param name="write">uint</param>
        /// <param name="bitwidth">uint</param>
        /// <param name="duration">Int32</param>
        /// <returns>Operationresult</returns>
        ///</summary>
        public FPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, Int32 duration, uint channel, uint samplerate, string filepath)
        {
            //Kymera's ANC does not support Recording
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ANC on Kymera does not support Recording control");
        }

        ///<summary>
        /// Start Playback Api
        /// <param name="rxdeviceID">uint</param>
        /// <param name="bitwidth">uint</param>
        /// <param name="duration">Int32</param>
        /// <returns>Operationresult</returns>
        ///</summary>
        public FPResult StartPlayback(uint rxdeviceID, uint bitwidth, Int32 duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode)
        {
            //Kymera's ANC does not support Recording
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ANC on Kymera does not support Recording control");
        }

        ///<summary>
        /// Start Play Recording Api
        /// <param name="rxdeviceID">uint</param>
        /// <param name="txdeviceID">uint</param>
        /// <param name="write">uint</param>
        /// <param name="bitwidth">uint</param>
        /// <param name="duration">Int32</param>
        /// <returns>Operationresult</returns>
        ///</summary>
        public FPResult StartPlayRecording(
          uint rxdeviceID, uint txdeviceID,
          uint write, uint bitwidth,
          Int32 duration, uint channel,
          uint samplerate, string Playfilepath,
          string Recfilepath, uint PlaybackMode)
        {
            //Kymera's ANC does not support Recording
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ANC on Kymera does not support Recording control");
        }

        /// <summary>
        /// Stop Recording Api
        /// <returns>Operationresult</returns>
        ///</summary>
        public FPResult StopCurrentRecording()
        {
            //Kymera's ANC does not support Recording
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ANC on Kymera does not support Recording control");
        }

        #endregion

        #region "OBPM_controls or commands"

        /// <summary>
        /// Retrieves data from Persistence
        /// <param name="moduleId">Module ID</param>
        /// <returns>FPResult</returns>
        /// </summary>
        public FPResult ReadPersist(UInt32 moduleId)
        {
            IOnlineController oc = m_baseController.OnlineControllerHandle;
            if (oc != null)
            {
                // The cast to ushort keeps only the low 16 bits in the default unchecked context,
                // so 0x12345 becomes 0x2345. The read always passes true as its second argument.
                OBPMRESULT obpmResult = m_baseController.OnlineControllerHandle.ReadPersistence((ushort)moduleId, true);

                if (obpmResult.Result == RESULT.SUCCESS)
                {
                    return new FPResult("Read from Persistence was successful");
                }
                else
                {
                    // Failure forwards the controller's message; success uses fixed text.
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, obpmResult.Message);
                }
            }
            // Offline read returns UNSUPPORTED_SERVICES, unlike the offline write below, which
            // returns UNKOWN.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "Access to Persistence only availabe in Online mode");
        }

        /// <summary>
        /// Writes data to Persistence
        /// <param name="moduleId">Module ID</param>
        /// <param name="bWriteAllParam">Write All Params</param>
        /// <returns>FPResult</returns>
        /// </summary>
        public FPResult WritePersist(UInt32 moduleId, bool bWriteAllParam)
        {
            IOnlineController oc = m_baseController.OnlineControllerHandle;
            if (oc != null)
            {
                // Same 16-bit cast as ReadPersist. bWriteAllParam is passed through unchanged to
                // choose between writing all parameters and the narrower write.
                OBPMRESULT obpmResult = m_baseController.OnlineControllerHandle.WritePersistence((ushort)moduleId, bWriteAllParam);

                if (obpmResult.Result == RESULT.SUCCESS)
                {
                    return new FPResult("Wrote to Persistence");
                }
                else
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, obpmResult.Message);
                }
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Access to Persistence only available in Online mode");
        }

        /// <summary>
        /// Gets overide control string along with overide control id
        /// <param name="moduleID">Module ID</param>
        /// <param name="ctrlStringsValueMap">out Ctrl String Map</param>
        /// <param name="statSymbolValueMap">out Stat Symbol Value Map</param>
        /// </summary>
        public FPResult GetControls(UInt32 moduleID, out Dictionary<string, Dictionary<string, UInt16>> ctrlStringsValueMap, out Dictionary<string, UInt16> statSymbolValueMap)
        {
            string strReadOverrideControl = "Read Override controls information was ";

            // Fresh empty maps are assigned first, so the offline path returns non-null, empty
            // dictionaries. On the online path the call's out arguments replace them.
            ctrlStringsValueMap = new Dictionary<string, Dictionary<string, UInt16>>();
            statSymbolValueMap = new Dictionary<string, UInt16>();

            if (m_baseController.OnlineControllerHandle != null)
            {
                OBPMRESULT result = m_baseController.OnlineControllerHandle.GetOverrideCtrlStringInfo(moduleID, out ctrlStringsValueMap, out statSymbolValueMap);
                if (result.Result == RESULT.SUCCESS)
                {
                    // The message is the shared prefix plus "Success" or "Failed"; on failure the
                    // maps hold whatever the controller call assigned.
                    return new FPResult(strReadOverrideControl + "Success");
                }
                else
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadOverrideControl + "Failed");
                }
            }
            // With no online handle this returns UNSUPPORTED_SERVICES, while ControlMessage below
            // returns NO_PHONE_CONNECTED for the same condition.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "Access to Statistics Overide Controls information only available in Online mode");
        }

        /// <summary>
        /// Sends Override control string along with overide control symbol
        /// <param name="moduleID">Module ID</param>
        /// <param name="ctrlSymbol">ctrl Symbol</param>
        /// <param name="ctrlCmd">Ctrl Command</param>
        /// </summary>
        public FPResult ControlMessage(UInt32 moduleID, string ctrlSymbol, string ctrlCmd)
        {
            // Online only; offline returns an error, and the send result decides success.
            if (m_baseController.OnlineControllerHandle == null)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // Module ID, symbol and command go to the online handle unchanged; unlike the
            // persistence calls, no 16-bit cast is applied to the module ID.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.SendOverrideCtrlCommand(moduleID, ctrlSymbol, ctrlCmd);
            if (result.Result != RESULT.SUCCESS)
            {
                // The failure text is fixed, so the controller's own message is not passed on.
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to send control message");
            }
            return new FPResult("Sent control message");
        }

        /// <summary>
        /// Gets the Desired Default Parameter information
        /// <param name="moduleId">Module ID</param>
        /// <returns>FPRESULT</returns>
        /// </summary>
        public FPResult GetDefaultParameter(uint moduleId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            string strReadDefaultParameter = "Read Default Parameters was ";
            IModuleData mDataOut = null;

            PID_DataMap = null;
            // mDataOut and res start as null so the check below still works when neither handle
            // exists. mDataOut stays null, the && stops before res.Result is read, and the Failed
            // result is returned.
            OBPMRESULT res = null;
            // Reads DEFAULT rather than CURRENT data, online first and then offline, using
            // GetCalibrationData instead of the real-time read that GetCalData uses.
            if (m_baseController.OnlineControllerHandle != null)
            {
                res = m_baseController.OnlineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.DEFAULT, out mDataOut);
            }
            else if (m_baseController.OfflineControllerHandle != null)
            {
                res = m_baseController.OfflineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.DEFAULT, out mDataOut);
            }

            // Both a module data object and a SUCCESS result are required; on any failure the out
            // map stays null.
            if (mDataOut != null && res.Result == RESULT.SUCCESS)
            {
                mDataOut.GetAllPIDData(out PID_DataMap);
                return new FPResult(strReadDefaultParameter + "Success");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadDefaultParameter + "Failed");
            }
        }

        /// <summary>
        /// Sends Control Command  message along with oprator ID
        /// <param name="moduleID">Module ID</param>
        /// <returns>FPResult</returns>
        /// </summary>
        public FPResult SendCtrlMsgCommand(UInt32 moduleID, List<UInt32> listcmdData)
        {
            string strSendCtrlMessage = "Send Control Cmd Message ";
            // Online only; offline returns an error result.
            if (m_baseController.OnlineControllerHandle == null)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // The command words are forwarded as the caller's list, with no length or content
            // checks here.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.SendCtrlMsgCommand(moduleID, listcmdData);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strSendCtrlMessage + "Success");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strSendCtrlMessage + "Failed");
            }
        }

        /// <summary>
        /// Read Terminal information message along with module ID
        /// <param name="moduleID">Module ID</param>
        /// <param name="lstInputTerminals">out List of Input Terminals</param>
        /// <param name="lstOutputTerminals">out List of Output Terminals</param>
        /// </summary>
        public FPResult ReadTerminalInfo(uint moduleID, out List<string> lstInputTerminals, out List<string> lstOutputTerminals)
        {
            string strReadTerminalInfo = "Read Terminal information was ";
            lstInputTerminals = new List<string>();
            lstOutputTerminals = new List<string>();
            string strReadStatus = "";
            // Goes through the base controller itself rather than the online handle, so there is
            // no online check and the outcome rests on ReadPinInfo alone. The lists created above
            // are replaced by its out values.
            OBPMRESULT result = m_baseController.ReadPinInfo(moduleID, out lstInputTerminals, out lstOutputTerminals, out strReadStatus);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strReadTerminalInfo + "successful");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadTerminalInfo + "failed");
            }
        }

        /// <summary>
        /// Read Statistics information message along with module ID
        /// <param name="moduleID">Module ID</param>
        /// <param name="PID_StatDataMap">out Statistics Information Map</param>
        /// </summary>
        public FPResult GetStatistics(uint moduleID, out Dictionary<UInt32, byte[]> PID_StatDataMap)
        {
            string strReadStatistics = "Read Statistics information was ";
            // Online only; offline returns an error result.
            if (m_baseController.OnlineControllerHandle == null)
            {
                // Out parameters must be assigned before returning, so the map is set to null on
                // the offline path.
                PID_StatDataMap = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // The statistics map comes straight from the online handle; on failure it holds
            // whatever the call left in it.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.GetStatistics(moduleID, out PID_StatDataMap);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strReadStatistics + "successful");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadStatistics + "failed");
            }
        }

        /// <summary>
        /// Read Module information message along with module ID. This may include HasLicense information, Version, SampleRate.
        /// <param name="moduleID">Module ID</param>
        /// <param name="moduleName">Module Name</param>
        /// <param name="strModuleInfo">out Module Information</param>
        /// </summary>
        public FPResult GetModuleInfo(uint moduleID, string moduleName, out string strModuleInfo)
        {
            strModuleInfo = String.Empty;
            FPResult result = new FPResult("Got Module Information");
            OBPMRESULT obpmResult = new OBPMRESULT();
            CapabilityData capData = new CapabilityData();
            uint opID = 0;

            if (m_baseController.OnlineControllerHandle != null)
            {

                // The online read also returns an operator ID. The offline read below needs the
                // module name as well as the ID.
                obpmResult = m_baseController.OnlineControllerHandle.ReadCapabilityInfoRTC(moduleID, out capData, out opID);
            }
            else
            {
                obpmResult = m_baseController.OfflineControllerHandle.ReadCapabilityInfo(moduleID, moduleName, out capData);
            }

            // Any non-SUCCESS read ends here with fixed text, and strModuleInfo stays empty.
            if (obpmResult.Result != RESULT.SUCCESS)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Module Information Read failed");

            }
            // The label is built piece by piece. For moduleID 0x1A in online mode, with OPID 0x40
            // and UCID 3, it becomes " [0x001A:0x0040:0x03]"; in other modes it is just "
            // [0x001A]". The extra fields depend on CalibrationMode, not on which handle was read.
            string strModuleID = String.Format(" [0x{0:X4}", moduleID);
            if (m_baseController.CalibrationMode == CALMODE.CM_ONLINE)
            {
                strModuleID += String.Format(":0x{0:X4}:0x{1:X2}", capData.OPID, capData.UCID);
            }
            strModuleID += "]";
            // With Version "2" and SampleRate "48000", these pieces give " v2.0 " and " 48000 Hz".
            // With moduleName "EQ" in online mode, the full text is "EQ [0x001A:0x0040:0x03] v2.0
            // 48000 Hz CONNECTED " followed by HasLicense's string form.
            string strVersion = String.Format(" v{0:S}.0 ", capData.Version);
            string strSampleRate = String.Format(" {0:S} Hz", capData.SampleRate);
            // The CONNECTED or UNCONNECTED word follows the base controller's calibration mode.
            string licenseStatus = " UNCONNECTED ";
            if (m_baseController.CalibrationMode == CALMODE.CM_ONLINE)
                licenseStatus = " CONNECTED ";
            strModuleInfo = moduleName + strModuleID + strVersion + strSampleRate + licenseStatus + capData.HasLicense;
            return result;
        }

        /// <summary>
        /// Read MIPS information message along with module ID
        /// <param name="moduleID">Module ID</param>
        /// <param name="strMIPS">out MIPS</param>
        /// </summary>
        public FPResult ReadMIPS(uint moduleID, out string strMIPS)
        {
            string strReadMIPSInfo = "Read MIPS information was ";
            // Online only; offline returns an error result.
            if (m_baseController.OnlineControllerHandle == null)
            {
                // Out parameters must be assigned, so strMIPS is set to empty on the offline path.
                strMIPS = String.Empty;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // The MIPS text comes from the online handle as a string; on failure strMIPS holds
            // whatever the call set.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.GetMIPS(moduleID, out strMIPS);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strReadMIPSInfo + "successful");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadMIPSInfo + "failed");
            }
        }

        /// <summary>
        /// Read Memory Usage message along with module ID
        /// <param name="strMemoryUsage">out Memory Usage</param>
        /// </summary>
        public FPResult ReadMemoryUsage(out string strMemoryUsage)
        {
            string strReadMemoryUsage = "Read memory usage information was ";
            // Online only, like the other statistics queries; offline returns an error result.
            if (m_baseController.OnlineControllerHandle == null)
            {
                strMemoryUsage = String.Empty;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // The memory report is not per module, so no module ID is passed; the text comes back
            // as returned by the online handle.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.ReadMemoryUsage(out strMemoryUsage);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strReadMemoryUsage + "successful");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strReadMemoryUsage + "failed");
            }
        }

        /// <summary>
        /// Shows capability view message along with oprator ID
        /// <param name="stroperatorID">Operator ID</param>
        /// </summary>
        public FPResult ShowCapabilityView(string stroperatorID)
        {

            string strShowCapabilityView = "Show Capability view was ";
            // Online only; offline returns an error result.
            if (m_baseController.OnlineControllerHandle == null)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No connected device");
            }
            // The operator ID is passed as the caller's string, with no parsing or validation
            // here.
            OBPMRESULT result = m_baseController.OnlineControllerHandle.ShowCapabilityView(stroperatorID);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult(strShowCapabilityView + "successful");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, strShowCapabilityView + "failed");
            }
        }

        #endregion

        public event OnLogPacketReceivedDelegate OnLogPacketReceived;
    }
}

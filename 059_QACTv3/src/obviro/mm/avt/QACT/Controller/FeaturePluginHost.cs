/*
 * Adapts the session controller to the feature plugin host interfaces so that plugins can read
 * device and calibration data, tune codecs and DSP modules in real time, push files and drive
 * recording and playback. One object serves every service handle, because each service property
 * returns this. A plugin call arrives with plugin-side types such as CALTABLE_INDEX, DSPRTC_INDEX
 * or IRegisterData, which are converted to the controller's types. The call is then forwarded to
 * the base controller or to its online controller handle, and the QACTRESULT that comes back
 * becomes an FPResult through one shared translator. Log packets flow the other way: the
 * constructor subscribes to the online controller's event, and each packet is re-raised through
 * OnLogPacketReceived until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// A single instance implements the host interface and all six service interfaces, so the state
    /// below is shared by every service a plugin obtains from it.
    /// </summary>
    internal class FeaturePluginHost : IDisposable, IFeaturePluginHost,
                                        IFPH_ACDBDataEnumerator,
                                        IFPH_CodecRealtimeTuning,
                                        IFPH_FileTransferService,
                                        IFPH_MediaControlService,
                                        IFPH_DSPRealtimeTuning,
                                        IFPH_QCCDataEnumerator
    {
        #region Private member Variables
        /// <summary>
        /// Handed in by the constructor and only returned through hDefinitionsManager; no other
        /// method in this class uses it.
        /// </summary>
        private IFPH_DefinitionsManager _definitionsManager = null;
        /// <summary>
        /// Source of every controller call in this class. Dispose sets it to null, after which only
        /// the two subscription methods and Dispose itself check for that case.
        /// </summary>
        private IBaseController m_baseController = null;
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// The log packet subscription is made against whatever OnlineControllerHandle returns at
        /// construction time. A host built during an offline session therefore never forwards log
        /// packets, even if a connection is made later.
        /// </summary>
        public FeaturePluginHost(IBaseController baseController, IFPH_DefinitionsManager definitionsManager)
        {
            this.m_baseController = baseController;
            this._definitionsManager = definitionsManager;
            // Assigning the online controller handle to an IRealTimeController compiles without a
            // cast, so the online controller type converts implicitly to the real-time controller
            // type that raises log packet events.
            IRealTimeController realtimeController = m_baseController.OnlineControllerHandle;
            // With no online controller there is nothing to subscribe to, and OnLogPacketReceived
            // will then never fire for this instance.
            if (realtimeController != null)
                realtimeController.OnLogpacketReceived +=  new EventHandler<ConnectionPlugins.MSMConnectionPlugin.CPLogPacketReceivedEventArg>(realtimeController_OnLogpacketReceived);
        }
        #endregion

        #region IFeaturePluginHost Implementation

        /// <summary>
        /// Returns the manager passed to the constructor unchanged.
        /// </summary>
        public IFPH_DefinitionsManager hDefinitionsManager
        {
            get { return this._definitionsManager; }
        }

        /// <summary>
        /// Each service handle returns this same object, so a plugin holding several handles is
        /// talking to one host instance and its one controller reference.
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

        /// <summary>
        /// Any calibration mode other than CM_OFFLINE counts as connected. The return value carries
        /// only a message in both branches, so callers must read isConnected rather than the result
        /// to tell the cases apart.
        /// </summary>
        public FPResult IsPhoneConnected(out bool isConnected, out string connectionName)
        {
            isConnected = (m_baseController.CalibrationMode == CALMODE.CM_OFFLINE) ? false : true;
            if (isConnected)
            {
                connectionName = m_baseController.SessionName;
                return new FPResult("Connected to phone: " + connectionName);
            }
            else
            {
                // The name is set to an empty string rather than null, so callers can use it
                // without a null check.
                connectionName = "";
                return new FPResult("Not in online mode.");
            }
        }

        #region IFPH_ACDBDataEnumerator Implementation
        #region Private Helper class
        /// <summary>
        /// A plain holder for device data copied out of the controller's DeviceProperties.
        /// PairedRXDeviceIds and SupportedSampleRates stay null when the source gave none,
        /// AfeTopologyV2 stays null when the device has no AFE topology, and VoiceTopologyID stays
        /// 0 when there is no voice topology.
        /// </summary>
        internal class FPHDeviceProperties : IDeviceProperties
        {
            public uint ID { get; set; }
            public DeviceCategoryInfo Category { get; set; }
            public Direction Direction { get; set; }
            public uint Channels { get; set; }
            public uint[] ChannelTypes { get; set; }
            public List<uint> SupportedSampleRates { get; set; }
            public List<uint> PairedRXDeviceIds { get; set; }
            public string Name { get; set; }
            public bool IsListionDevice { get; set; }
            public bool IsANCDevice { get; set; }
            public bool IsInvFirTestDevice { get; set; }
            public bool IsAANCDevice { get; set; }
            public uint? AfeTopologyV2 { get; set; }
            public uint VoiceTopologyID { get; set; }
        }
        #endregion

        /// <summary>
        /// Copies each controller device into a new FPHDeviceProperties so that plugins only see
        /// the interface type. On failure the out list is still a valid empty list, and the error
        /// is the translated controller result.
        /// </summary>
        public FPResult GetDeviceList(out List<IDeviceProperties> lstDevice)
        {
            lstDevice = new List<IDeviceProperties>();
            List<DeviceProperties> qactDevices;
            QACTRESULT qactResult= this.m_baseController.GetAllDeviceInfo(out qactDevices);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                #region Populate Devices
                FPHDeviceProperties fpDevice;
                foreach (DeviceProperties qactDevice in qactDevices)
                {
                    fpDevice = new FPHDeviceProperties();
                    // Category and Direction are plain enum casts between the controller's enums
                    // and the plugin host's enums, so they rely on both enums using the same
                    // numeric values.
                    fpDevice.Category = (obviro.mm.avt.FeaturePluginHost.DeviceCategoryInfo)qactDevice.DeviceCategory;
                    fpDevice.Channels = qactDevice.GetChannelConfig();
                    fpDevice.ChannelTypes = qactDevice.GetChannelTypes();
                    fpDevice.Direction = (obviro.mm.avt.FeaturePluginHost.Direction)qactDevice.GetDirection();
                    VoiceTopology afeTopologyV2 = qactDevice.GetAfeTopologyV2();
                    // A device without an AFE topology keeps AfeTopologyV2 as null rather than 0,
                    // which lets plugins tell "none" apart from topology id 0.
                    if(afeTopologyV2 != null)
                        fpDevice.AfeTopologyV2 = afeTopologyV2.TopologyId;
                    fpDevice.ID = qactDevice.DeviceId;
                    fpDevice.IsANCDevice = qactDevice.IsANCDevice();
                    fpDevice.IsInvFirTestDevice = qactDevice.IsInvFirTestDevice();
                    fpDevice.IsAANCDevice = qactDevice.IsAANCDevice();
                    fpDevice.IsListionDevice = qactDevice.IsPowerListionDevice();
                    fpDevice.Name = qactDevice.GetDeviceName();
                    // The getter is called twice here, once to test for null and once to copy. The
                    // copy gives the plugin its own list instead of the controller's collection.
                    if (qactDevice.GetPairedRxDeviceIds() != null)
                        fpDevice.PairedRXDeviceIds = new List<uint>(qactDevice.GetPairedRxDeviceIds());
                    #region check for null samplerate list
                    if (qactDevice.GetSupportedSampleRates() != null)
                        fpDevice.SupportedSampleRates = new List<uint>(qactDevice.GetSupportedSampleRates());
                    #endregion
                    // The voice topology id falls back to 0 when the device has none, unlike
                    // AfeTopologyV2, which is nullable.
                    VoiceTopology voiceTopology = qactDevice.GetVoiceTopology();
                    if (voiceTopology != null)
                        fpDevice.VoiceTopologyID = voiceTopology.TopologyId;
                    lstDevice.Add(fpDevice);
                }
                #endregion
                return new FPResult();
            }
            else
            {
                return TraslateQACTResultToFPResult(qactResult, "Failed to query DeviceInfo");
            }
        }

        /// <summary>
        /// Reads one parameter's data from a calibration table. The PARAM index must be present:
        /// its value is the PID and becomes the only key of the returned map. For example, indices
        /// {PARAM: 5, …} with a successful read give PID_DataMap {5: caldata}. Without PARAM the
        /// call does no read and reports INVALID_INPUT_DATA.
        /// </summary>
        public FPResult GetCalData(ACDB_CALTABLE calTable,        
                                    Dictionary<CALTABLE_INDEX, uint> indices, 
                                    out Dictionary<uint, byte[]> PID_DataMap)
        {
            FPResult retVal = new FPResult();
            PID_DataMap = new Dictionary<uint, byte[]>();
            //TRANSLATING FROM FP TABLE_INDEX TO QACT TABLE_INDEX
            #region PID is not currently supported
            //NOTE: PID IS NOT CURRENTLY SUPPORTED BY QACT
            //      FEATURE PLUGIN MUST SEND PID TOGETHER WITH DATA

            if (indices.ContainsKey(CALTABLE_INDEX.PARAM))
            {
                //convert each index in indices that from FPH CALTABLE_INDEX into
                //   QACT's ACDBFileManagerNS.TABLE_INDEX
                Dictionary<TABLE_INDEX, uint> qactIndices = indices.ToDictionary(x => (TABLE_INDEX)x.Key,
                                                                                 x => x.Value);
                // Every plugin index, including PARAM, is cast numerically to TABLE_INDEX, so both
                // enums must share values. The whole set, with the PID inside it, is what the
                // controller uses to locate the data.
                Indices qactCollIndices = new Indices(qactIndices);
                byte[] caldata;
                QACTRESULT qactResult = this.m_baseController.GetData((uint)calTable, qactCollIndices, out caldata);
                if (qactResult.Result == RESULT.SUCCESS)
                {
                    // On failure the map is left empty, and the caller gets the translated error
                    // instead.
                    PID_DataMap.Add(indices[CALTABLE_INDEX.PARAM], caldata);
                }
                else
                {
                    retVal = TraslateQACTResultToFPResult(qactResult, "Failed to get data");
                }
            }
            else
            {
                retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                 FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                 "GetCalData() is not implemented completely. As per current implementation, feature plugin need to send PID also");
            }
            #endregion
            return retVal;
        }

        /// <summary>
        /// Writes each PID's data with its own SetData call, each using a fresh copy of the shared
        /// indices. A failed write does not stop the loop. The returned result reflects the latest
        /// failing PID, and a later successful write does not clear it.
        /// </summary>
        public FPResult SetCalData(ACDB_CALTABLE calTable,       
                                    Dictionary<CALTABLE_INDEX, uint> indices, 
                                    Dictionary<uint, byte[]> PID_DataMap)
        {
            //TRANSLATING FROM FP TABLE_INDEX TO QACT TABLE_INDEX
            Dictionary<TABLE_INDEX, uint> qactIndices = indices.ToDictionary(x => (TABLE_INDEX)x.Key,
                                                                             x => x.Value);
            FPResult retVal = new FPResult();
            Dictionary<TABLE_INDEX, uint> qactIndicesNew;
            Indices qactCollIndices;
            QACTRESULT qactResult;
            foreach (KeyValuePair<uint, byte[]> dataKeyValuePair in PID_DataMap)
            {
                //QACT SetData() uses POPP ID being given in Indices argument along with Index values
                //      as FEATURE PLUGIN supports POPP ID so explicitly adding PID in Indices
                //      it seemed to be better way
                qactIndicesNew = new Dictionary<TABLE_INDEX, uint>(qactIndices);

                // PARAM is added only when the PID value does not already appear anywhere among
                // the index values. For example, with indices {TABLE_A: 3} and PID 7 the call uses
                // {TABLE_A: 3, PARAM: 7}, but with PID 3 the indices are passed as they are.
                if (!qactIndicesNew.ContainsValue(dataKeyValuePair.Key))
                {
                    qactIndicesNew.Add(TABLE_INDEX.PARAM, dataKeyValuePair.Key);
                }
                
                qactCollIndices = new Indices(qactIndicesNew);
                qactResult = this.m_baseController.SetData((uint)calTable, qactCollIndices, dataKeyValuePair.Value);
                if (qactResult.Result != RESULT.SUCCESS)
                {
                    retVal = TraslateQACTResultToFPResult(qactResult, "Failed to set data");
                }
            }
            return retVal;
        }

        /// <summary>
        /// Scans the ACDB files in order and returns the first non-empty codec name, cut to its
        /// first seven characters. If no file has a codec name, the "No codec name found" message
        /// goes to the translator together with the successful query result, so the outcome follows
        /// that result's ErrorCode.
        /// </summary>
        public FPResult GetCodecNameInCurrentSession(out string codecName)
        {
            codecName = "";
            List<IACDBFileInfo> lstFilesInfo = null;
            QACTRESULT qactResult = m_baseController.GetACDBFilesInfo(out lstFilesInfo);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                foreach (IACDBFileInfo fileInfo in lstFilesInfo)
                {
                    if (fileInfo.VersionInfo.CodecName != null && fileInfo.VersionInfo.CodecName != "")
                    {
                        // Substring(0, 7) keeps exactly seven characters and throws
                        // ArgumentOutOfRangeException for a shorter name. The ToString call
                        // returns the same string.
                        codecName = fileInfo.VersionInfo.CodecName.Substring(0, 7).ToString();
                        FPResult retVal = new FPResult();
                        return retVal;
                    }
                }
                return TraslateQACTResultToFPResult(qactResult, "No codec name found");
            }
            else
            {
                return TraslateQACTResultToFPResult(qactResult, "Failed to query ACDB files info");
            }
        }

        /// <summary>
        /// isInstanceIDSupported is set to false first so that it has a defined value before the
        /// controller call, which also writes it through its own out parameter.
        /// </summary>
        public FPResult IsInstanceIDSupported(out bool isInstanceIDSupported)
        {
            FPResult retVal = new FPResult();
            isInstanceIDSupported = false;

            QACTRESULT qactResult = m_baseController.GetIsInstanceIdsSupported(out isInstanceIDSupported);
            if (qactResult.Result != RESULT.SUCCESS)
            {
                retVal = TraslateQACTResultToFPResult(qactResult, "Failed to query Instance ID support");
            }
            return retVal;
        }
        #endregion

        #region IFPH_CodecRealtimeTuning Implementation

        /// <summary>
        /// Reads one codec register. When the plugin supplies a codec handle, a RegisterDataV2
        /// carries it so the right codec is addressed; otherwise the plain register form is used.
        /// Only RegisterValue is written back into regData, while the address, mask and handle stay
        /// as given.
        /// </summary>
        public FPResult GetRegister(ref IRegisterData regData)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if(onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            RegisterData qactRegData;
            // CodecHandle is nullable, and null selects the older addressing form that has no
            // handle.
            if (regData.CodecHandle != null)
            {
                qactRegData = new RegisterDataV2();
                ((RegisterDataV2)qactRegData).CodecHandle = regData.CodecHandle.Value;
            }
            else
                qactRegData = new RegisterData();

            qactRegData.RegisterAddress = regData.RegisterAddress;
            qactRegData.RegisterMask = regData.RegisterMask;
            QACTRESULT qactResult = onlineController.GetRegister(ref qactRegData);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                regData.RegisterValue = qactRegData.RegisterValue;
                return new FPResult();
            }
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to query register value");
        }

        /// <summary>
        /// Mirrors GetRegister but also copies the value to write. Nothing is written back to the
        /// caller's object.
        /// </summary>
        public FPResult SetRegister(IRegisterData regData)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            RegisterData qactRegData;
            if (regData.CodecHandle != null)
            {
                qactRegData = new RegisterDataV2();
                ((RegisterDataV2)qactRegData).CodecHandle = regData.CodecHandle.Value;
            }
            else
                qactRegData = new RegisterData();

            qactRegData.RegisterAddress = regData.RegisterAddress;
            qactRegData.RegisterMask = regData.RegisterMask;
            qactRegData.RegisterValue = regData.RegisterValue;
            QACTRESULT qactResult = onlineController.SetRegister(qactRegData);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                return new FPResult();
            }
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to set register value");
        }

        /// <summary>
        /// Reads each register in the list through GetRegister and goes on after failures, so every
        /// register that can be read gets its value. Any single failure makes the overall result
        /// UNKOWN, while the successful entries still hold fresh values.
        /// </summary>
        public FPResult GetMultipleRegister(ref List<IRegisterData> regDataLst)
        {
            bool isOperationSuccess = true;
            if (regDataLst != null && regDataLst.Count > 0)
            {
                IRegisterData regData;
                FPResult result;
                foreach (IRegisterData regDataObj in regDataLst)
                {
                    // regData refers to the same object as regDataObj. It is passed by ref because
                    // GetRegister takes a ref parameter, and GetRegister writes the value into
                    // that same object.
                    regData = regDataObj;
                    result = GetRegister(ref regData);
                    // Success is judged by Code here, while SetMultipleRegister judges failure by
                    // Type.
                    if (result.Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        regDataObj.RegisterValue = regData.RegisterValue;
                    }
                    else
                    {
                        isOperationSuccess = false;
                    }
                }
                if (isOperationSuccess)
                    return new FPResult();
                else
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to get some registers");
            }
            else
            {
                // A null list and an empty list are both rejected as invalid input, and no
                // register is touched.
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "null or no register list received");
            }
        }

        /// <summary>
        /// Writes the registers in list order and keeps going past failures, so a partial failure
        /// can leave some registers written and others not. The result only says that some write
        /// failed, not which one.
        /// </summary>
        public FPResult SetMultipleRegister(List<IRegisterData> regDataLst)
        {
            bool isOperationSuccess = true;
            if (regDataLst != null && regDataLst.Count > 0)
            {
                FPResult result;
                foreach (IRegisterData regData in regDataLst)
                {
                    result = SetRegister(regData);
                    if (result.Type == FPResult.RESULT_TYPE.ERROR)
                    {
                        isOperationSuccess = false;
                    }
                }
                if (isOperationSuccess)
                    return new FPResult();
                else
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Failed to set some registers");
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "null or no register list received");
            }
        }

        /// <summary>
        /// Both versions start at 0, so callers see 0.0 when there is no online session.
        /// </summary>
        public FPResult GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.GetADIERTCVersions(out majorVersion, out minorVersion);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult();
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to get ADIE RTC version");
        }

        #region GetCodecInfo_V2 helper class
        /// <summary>
        /// A holder whose setters are internal: only code in this assembly, such as
        /// GetCodecInfo_V2, fills it, and plugins can only read it.
        /// </summary>
        internal class FPADIECodecInfoV2 : IADIECodecInfoV2
        {
            public uint CodecId
            {
                get;
                internal set; 
            }

            public uint CodecMajorRevision
            {
                get;
                internal set;
            }

            public uint CodecMinorRevision
            {
                get;
                internal set;
            }

            public uint CodecHandle
            {
                get;
                internal set;
            }
        }
        #endregion
        /// <summary>
        /// Copies each controller codec record into a plugin-visible holder, field by field. On
        /// failure or with no online session, the out list is empty rather than null.
        /// </summary>
        public FPResult GetCodecInfo_V2(out List<IADIECodecInfoV2> adieCodecInfoList)
        {
            adieCodecInfoList = new List<IADIECodecInfoV2>();
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            List<ADIECodecInfoV2> qactList;

            QACTRESULT qactResult = onlineController.GetCodecInfo_V2(out qactList);

            if (qactResult.Result == RESULT.SUCCESS)
            {
                FPADIECodecInfoV2 info;
                foreach (ADIECodecInfoV2 qactInfo in qactList)
                {
                    info = new FPADIECodecInfoV2();
                    info.CodecHandle = qactInfo.CodecHandle;
                    info.CodecId = qactInfo.CodecId;
                    info.CodecMajorRevision = qactInfo.CodecMajorRevision;
                    info.CodecMinorRevision = qactInfo.CodecMinorRevision;
                    adieCodecInfoList.Add(info);
                }

                return new FPResult();
            }
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to get CodecInfo");
        }

        /// <summary>
        /// Unlike the other online calls, a missing connection is reported here as UNKOWN, not
        /// NO_PHONE_CONNECTED. The success path also goes through the translator, which leaves the
        /// default result unchanged when ErrorCode is NONE.
        /// </summary>
        public FPResult GetADIERTCControl(out Control adieRtcControl)
        {
            FPResult fpResult;

            if (m_baseController.OnlineControllerHandle != null)
            {
                QACTRESULT qactResult = m_baseController.OnlineControllerHandle.GetAdieRtcControl(out adieRtcControl);
                fpResult = TraslateQACTResultToFPResult(qactResult, "Failed to get ADIE RTC Control from CodecPlugin");
            }
            else
            {
                adieRtcControl = null;
                fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Online Connection not present");
            }
            return fpResult;
        }
        /// <summary>
        /// flag and devID are passed through unchanged. Whether flag enables or disables ANC is
        /// decided by the online controller.
        /// </summary>
        public FPResult EnableANC(bool flag, uint devID)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.EnableANC(flag, devID);

            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult();
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to enable/disable ANC");
        }

        /// <summary>
        /// prevAudioTerminalID is 0 unless the controller call writes it, so a caller reading it
        /// after a failure gets whatever the controller left or 0.
        /// </summary>
        public FPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID)
        {
            prevAudioTerminalID = 0;
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.UpdateEndpointIDs(refEndpoint, srcID, sinkID, out prevAudioTerminalID);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult();
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to update audio endpoint IDs");
        }
        #endregion

        #region IFPH_FileTransferService implementation
        /// <summary>
        /// fileData and phonePath go to the controller unchanged. Path and push failures come back
        /// through the translator as INVALID_FILE_PATH or PUSH_FILE_TO_TARGET_FAILED.
        /// </summary>
        public FPResult PushFileToPhone(byte[] fileData, string phonePath)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.PushFileToPhone(fileData, phonePath);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("File pushed to phone successfully");
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to push file to phone");
        }
        #endregion

        #region IFPH_MediaControl Implementation
        /// <summary>
        /// Every recording parameter is forwarded as given, with no range checks here. For
        /// instance, a bad duration can only come back from the controller as INVALID_REC_DURATION.
        /// </summary>
        public FPResult StartRecording(uint txdeviceID, uint write, uint bitwidth,
            int duration, uint channel, uint samplerate, string filepath)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.StartRecording(txdeviceID, write, bitwidth, duration,
                                                                     channel, samplerate, filepath);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Recording started successfully");
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to start recording");

        }

        /// <summary>
        /// Like StartRecording, this checks for an online session and then forwards every argument,
        /// including PlaybackMode, unchanged.
        /// </summary>
        public FPResult StartPlayback(uint rxdeviceID, uint bitwidth,
            int duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.StartPlayback(rxdeviceID, bitwidth, duration,
                                                                    channel, samplerate, Playfilepath, PlaybackMode);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Playback started successfully");
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to start Playback");
        }

        /// <summary>
        /// Starts playback and recording in one controller call. A controller-side start failure
        /// maps to FAILED_TO_START_PLAYRECORDING.
        /// </summary>
        public FPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth,
            int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.StartPlayRecording(rxdeviceID, txdeviceID, write, bitwidth,
                                                                      duration, channel, samplerate, Playfilepath,
                                                                      Recfilepath, PlaybackMode);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Playbackrecording started successfully");
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to start Playbackrecording");
        }

        /// <summary>
        /// No session handle is passed: the controller stops whatever recording it considers
        /// current, and NO_ACTIVE_SESSION_FOUND or FAILED_TO_STOP_RECORDING come back through the
        /// translator.
        /// </summary>
        public FPResult StopCurrentRecording()
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            QACTRESULT qactResult = onlineController.StopCurrentRecording();
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Stopped current recording successfully");
            else
                return TraslateQACTResultToFPResult(qactResult, "Failed to stop current recording");
        }
        #endregion

        #region IFPH_DSPRealtimeTuning Implementation
        /// <summary>
        /// Raised when a log packet subscribed to on the connected phone is received.
        /// </summary>
        public event OnLogPacketReceivedDelegate OnLogPacketReceived;

        /// <summary>
        /// Converts plugin index keys to TABLE_INDEX by numeric cast and keeps the values. The keys
        /// stay unique because the source keys are unique. A null indicesList throws when the loop
        /// reads it.
        /// </summary>
        private void TranlateFpSelectedIndices(Dictionary<CALTABLE_INDEX, uint> indicesList, out Dictionary<TABLE_INDEX, uint> allSelectedIndices)
        {
            allSelectedIndices = new Dictionary<TABLE_INDEX, uint>();
            TABLE_INDEX key;
            foreach (var item in indicesList)
            {
                key = (TABLE_INDEX)item.Key;
                allSelectedIndices.Add(key, item.Value);
            }
        }


        /// <summary>
        /// Asks the phone to start sending packets for one log code. Packets then arrive through
        /// the handler wired up in the constructor, not through this method.
        /// </summary>
        public FPResult SubscribeRTMData(short LogCode)
        {
            // m_baseController is null after Dispose, and that case is reported as "No phone
            // connected" instead of throwing.
            if (m_baseController != null)
            {
                IOnlineController onlineController = m_baseController.OnlineControllerHandle;
                if (onlineController == null)
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

                IRealTimeController controller = onlineController;
                QACTRESULT qactResult = controller.SubscribeRTMData(LogCode);
                if (qactResult.Result == RESULT.SUCCESS)
                    return new FPResult("Successfully subscribed to logcode: " + LogCode);
                else
                {
                    return TraslateQACTResultToFPResult(qactResult, "Failed to subscrib to logcode: " + LogCode);
                }
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No phone connected");

        }

        /// <summary>
        /// Re-raises a controller log packet to plugin subscribers with just the log code and data.
        /// The null check skips raising when no plugin has subscribed, which would otherwise throw
        /// NullReferenceException.
        /// </summary>
        void realtimeController_OnLogpacketReceived(object sender, ConnectionPlugins.MSMConnectionPlugin.CPLogPacketReceivedEventArg e)
        {
            if (OnLogPacketReceived != null)
                OnLogPacketReceived(e.LogCode,e.LogPacketData);
        }

        /// <summary>
        /// Counterpart of SubscribeRTMData, with the same null and offline handling and the same
        /// translator on failure.
        /// </summary>
        public FPResult UnsubscribeRTMData(short Logcode)
        {
            if (m_baseController != null)
            {
                IOnlineController onlineController = m_baseController.OnlineControllerHandle;
                if (onlineController == null)
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

                IRealTimeController controller = onlineController;
                QACTRESULT qactResult = controller.UnsubscribeRTMData(Logcode);
                if (qactResult.Result == RESULT.SUCCESS)
                    return new FPResult("Successfully Unsubsribed Logcode:" + Logcode);
                else
                {
                    return TraslateQACTResultToFPResult(qactResult, "Failed to Unsubsrib Logcode:" + Logcode);
                }
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "No phone connected");
        }

        /// <summary>
        /// The plugin's selected indices are converted to TABLE_INDEX before the call. Any failure
        /// becomes UNKOWN with a fixed message; the translator is not used, so the controller's
        /// specific error code is dropped.
        /// </summary>
        public FPResult UpdateGetRtcButton(bool isEnable, IFP_RTCInfo rtcInfo)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            Dictionary<TABLE_INDEX, uint> indicesList;
            TranlateFpSelectedIndices(rtcInfo.Indices, out indicesList);
            QACTRESULT qactResult = onlineController.UpdateGetRtcButton(isEnable, indicesList);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Updated Get RTC button.");
            else
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Error updating Get RTC button.");
        }

        /// <summary>
        /// Same flow as UpdateGetRtcButton, but for the set button.
        /// </summary>
        public FPResult UpdateSetRtcButton(bool isEnable, IFP_RTCInfo rtcInfo)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            Dictionary<TABLE_INDEX, uint> indicesList;
            TranlateFpSelectedIndices(rtcInfo.Indices, out indicesList);
            QACTRESULT qactResult = onlineController.UpdateSetRtcButton(isEnable, indicesList);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Updated Set RTC button.");
            else
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Error updating Set RTC button.");
        }

        /// <summary>
        /// Despite the name, this sets the auto-refresh mode rather than querying it: isEnable and
        /// the converted indices go to the controller, and failures become UNKOWN.
        /// </summary>
        public FPResult IsAutoRefreshRtc(bool isEnable, IFP_RTCInfo rtcInfo)
        {
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            Dictionary<TABLE_INDEX, uint> indicesList;
            TranlateFpSelectedIndices(rtcInfo.Indices, out indicesList);
            QACTRESULT qactResult = onlineController.IsAutoRefreshRtc(isEnable, indicesList);
            if (qactResult.Result == RESULT.SUCCESS)
                return new FPResult("Updated AutoRefresh mode.");
            else
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Error updating AutoRefresh mode.");
        }

        /// <summary>
        /// Returns the controller's session node serialized with OuterXml, so the plugin gets the
        /// node's own element, not just its children. The string stays empty on failure or offline.
        /// </summary>
        public FPResult GetRTCSessionInfo(out String strXMLSessionInfo)
        {
            strXMLSessionInfo = "";
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            IRealTimeController controller = onlineController;
            System.Xml.XmlNode xmlSessionNode;
            QACTRESULT qactResult = controller.GetRtcSessionData(out xmlSessionNode);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                strXMLSessionInfo = xmlSessionNode.OuterXml;
                return new FPResult("Successfully returned RTC session info");
            }
            else
            {
                return TraslateQACTResultToFPResult(qactResult, "Failed to return RTC session info");
            }

        }

        /// <summary>
        /// DSP module keys are converted by name: each DSPRTC_INDEX is turned to text and parsed as
        /// TABLE_INDEX. Both enums must therefore share member names, and a name with no match
        /// makes Enum.Parse throw ArgumentException. This conversion runs before the online check.
        /// The module type, by contrast, is a numeric cast. payload is passed by ref so the
        /// controller can replace it with the data it read.
        /// </summary>
        public FPResult GetCalData(DSPRTC_MODULE_TYPE moduleType,
                                   Dictionary<DSPRTC_INDEX, uint> rtcIDMap,
                                   ref byte[] payload)
        {
            Dictionary<TABLE_INDEX, uint> dicIndex = rtcIDMap.ToDictionary(x => (TABLE_INDEX)Enum.Parse(typeof(TABLE_INDEX), x.Key.ToString()),
                                                                           x => x.Value); 
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            IRealTimeController controller = onlineController;
            QACTRESULT qactResult = controller.GetDataRTC((RTC_MODULE_TYPE)moduleType, dicIndex, ref payload);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                return new FPResult("Successfully returning caldata");
            }
            else
            {
                return TraslateQACTResultToFPResult(qactResult, "Failed to return caldata");
            }
        }
        /// <summary>
        /// Uses the same by-name index conversion as the read path. The payload goes to the
        /// controller as given.
        /// </summary>
        public FPResult SetCalData(DSPRTC_MODULE_TYPE moduleType,
                                   Dictionary<DSPRTC_INDEX, uint> rtcIDMap,
                                   byte[] payload)
        {
            Dictionary<TABLE_INDEX, uint> dicIndex = rtcIDMap.ToDictionary(x => (TABLE_INDEX)Enum.Parse(typeof(TABLE_INDEX), x.Key.ToString()),
                                                                           x => x.Value); 
            IOnlineController onlineController = m_baseController.OnlineControllerHandle;
            if (onlineController == null)
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED, "Not an online session");

            IRealTimeController controller = onlineController;
            QACTRESULT qactResult = controller.SetDataRTC((RTC_MODULE_TYPE)moduleType, dicIndex, payload);
            if (qactResult.Result == RESULT.SUCCESS)
            {
                return new FPResult("Successfully set caldata");
            }
            else
            {
                return TraslateQACTResultToFPResult(qactResult, "Failed to set caldata");
            }
        }        
        #region DSPRT Tunning Dummy Calls
        /// <summary>
        /// Every call in this region fills its out parameters with null and returns
        /// UNSUPPORTED_SERVICES without touching the controller, so plugins must treat these
        /// services as absent.
        /// </summary>
        public FPResult LoadHTF(uint moduleId)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "LoadHTF() is not supported");
        }

        public FPResult SaveHTF(uint moduleId)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "SaveHTF() is not supported");
        }

        public FPResult ReadPersist(uint moduleId)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ReadPersist() is not supported");
        }

        public FPResult WritePersist(uint moduleId, bool bWriteAllParam)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "WritePersist() is not supported");
        }

        public FPResult GetControls(uint moduleId, out Dictionary<string, Dictionary<string, ushort>> ctrlStringsValueMap, out Dictionary<string, ushort> statSymbolValueMap)
        {
            ctrlStringsValueMap = null;
            statSymbolValueMap = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "GetControls() is not supported");
        }

        public FPResult ControlMessage(uint moduleId, string ctrlSymbol, string ctrlCmd)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ControlMessage() is not supported");
        }

        public FPResult GetDefaultParameter(uint moduleId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            PID_DataMap = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "GetDefaultParameter() is not supported");
        }

        public FPResult SendCtrlMsgCommand(uint moduleID, List<uint> listcmdData)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "SendCtrlMsgCommand() is not supported");
        }

        public FPResult ReadTerminalInfo(uint moduleID, out List<string> listInpTer, out List<string> listOutTer)
        {
            listInpTer = null;
            listOutTer = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ReadTerminalInfo() is not supported");
        }

        public FPResult GetStatistics(uint moduleID, out Dictionary<uint, byte[]> PID_StatDataMap)
        {
            PID_StatDataMap = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "GetStatistics() is not supported");
        }

        #endregion
        #endregion

        #region IFPH_CoverageMatrixViewer Implementation
        /// <summary>
        /// Stub: no module info is ever produced, and the out string is null.
        /// </summary>
        public FPResult GetModuleInfo(uint moduleID, string moduleName, out string strModuleInfo)
        {
            strModuleInfo = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "GetModuleInfo() is not supported");
        }

        public FPResult ReadMIPS(uint moduleID, out string strMIPS)
        {
            strMIPS = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ReadMIPS() is not supported");
        }

        public FPResult ReadMemoryUsage(out string strMemoryUsage)
        {
            strMemoryUsage = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ReadMemoryUsage() is not supported");
        }
        /// <summary>
        /// Returns UNSUPPORTED_SERVICES whatever the operator id is.
        /// </summary>
        public FPResult ShowCapabilityView(string stroperatorID)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "ShowCapabilityView() is not supported");
        }
        #endregion

        #region Error Message Translator
        /// <summary>
        /// Maps a controller error code to the matching plugin error code and prefixes the caller's
        /// message. For example, CONNECTION_BROKEN with "Failed to set data" gives
        /// NO_PHONE_CONNECTED and "Failed to set data: No phone connection found". ERROR_CODE.NONE
        /// leaves the default result, the same one the methods above return on success. The check
        /// looks only at ErrorCode, not at Result.
        /// </summary>
        private FPResult TraslateQACTResultToFPResult(QACTRESULT qactResult, string strDefaultMessage)
        {
            // Starting from the default result is what makes the NONE case return it unchanged.
            FPResult retVal = new FPResult();
            switch (qactResult.ErrorCode)
            {
                case ERROR_CODE.CONNECTION_BROKEN:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.NO_PHONE_CONNECTED,
                                     (strDefaultMessage + ": No phone connection found"));
                    break;
                case ERROR_CODE.INVALID_FILE_PATH:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.INVALID_FILE_PATH,
                                     strDefaultMessage + ": Invalid file path provided to push to phone");
                    break;
                case ERROR_CODE.PUSH_FILE_TO_TARGET_FAILED:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.PUSH_FILE_TO_TARGET_FAILED,
                                     strDefaultMessage + ": Failed to push file to phone");
                    break;

                case ERROR_CODE.UNSUPPORTED_SERVICES:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                                     strDefaultMessage + ": Unsupported services.");
                    break;
                case ERROR_CODE.ACTIVE_SESSION_FOUND:
                    // An active session found is still reported as an error, even though the
                    // session it names is found and started (code ACTIVE_SESSION_FOUND).
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.ACTIVE_SESSION_FOUND,
                                     strDefaultMessage + ": Active session found.");
                    break;
                case ERROR_CODE.INVALID_REC_DURATION:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.INVALID_REC_DURATION,
                                     strDefaultMessage + ": Invalid record duration");
                    break;
                case ERROR_CODE.NO_ACTIVE_SESSION_FOUND:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.NO_ACTIVE_SESSION_FOUND,
                                     strDefaultMessage + ": No active session found");
                    break;
                case ERROR_CODE.FAILED_TO_START_PLAYRECORDING:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.FAILED_TO_START_PLAYRECORDING,
                                     strDefaultMessage + ": Failed to start playback recording");
                    break;
                case ERROR_CODE.FAILED_TO_STOP_RECORDING:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.FAILED_TO_STOP_RECORDING,
                                     strDefaultMessage + ": Failed to stop recording");
                    break;
                case ERROR_CODE.NONE:
                    break;
                // Any unlisted controller code becomes UNKOWN, and the text of the whole
                // controller result is appended so the detail is not lost.
                default:
                    retVal.SetResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.UNKOWN,
                                     strDefaultMessage + ": " + qactResult.ToString());
                    break;
            }
            return retVal;
        }
        #endregion
        /// <summary>
        /// Removes the log packet handler and drops the controller reference, so a second call does
        /// nothing. Removal with a new delegate instance works because delegates with the same
        /// target and method compare equal. It only detaches from the online controller that is
        /// current at Dispose time.
        /// </summary>
        public void Dispose()
        {
            if (m_baseController != null)
            {
                IRealTimeController realtimeController = m_baseController.OnlineControllerHandle;
                if (realtimeController != null)
                    realtimeController.OnLogpacketReceived -= new EventHandler<ConnectionPlugins.MSMConnectionPlugin.CPLogPacketReceivedEventArg>(realtimeController_OnLogpacketReceived);
                // Clearing the reference makes later subscription calls report "No phone
                // connected". Most other methods dereference m_baseController directly.
                m_baseController = null;
            }
        }
        #endregion
    }
}

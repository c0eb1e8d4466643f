/*
 * Builds the calibration views for a multichannel FIR module and keeps per-channel UI state stored
 * alongside the module data. GetCalibrationView resolves a device from the calibration table
 * indices and topology, and parses the payload into the shared mc_fir_data. It lets the base class
 * build the view holder, then adds a spec view tab and an inverse filter designer tab, both
 * initialized from one MCFIR_UIPersistData object built from saved UI bytes. On a tab switch, the
 * payload read from the view being left is pushed into the view being shown, and batch copy merges
 * per-channel filter parameters into a destination payload. MCFIR_UIPersistData reads and writes a
 * versioned byte layout of per-channel EQ points (EQPoint) and inverse filter settings
 * (InverseFIRUIData).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MC_FIR_FeaturePlugin.Properties;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Extends the base calibration view with FIR-specific view construction, checkbox handling for
    /// the enable parameter, and a batch copy routine for the multichannel FIR module.
    /// </summary>
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        #region CONSTANTS

        /// <summary>
        /// Tab header under which the multichannel FIR spec view controller is added to the view
        /// holder.
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        /// <summary>
        /// Tab header for the inverse filter designer controller, which is added after the spec
        /// view tab.
        /// </summary>
        private const string INVERSE_FIR_VIEW_TAB_HEADER = "Inverse Filter Designer";
        /// <summary>
        /// PID whose payload byte at index 4 backs the enable checkbox; batch copy copies this
        /// payload byte for byte.
        /// </summary>
        private const UInt32 AUDIO_FIR_ENABLE_PID = 0x00010922;

        #endregion CONSTANTS

        #region internal MEMEBRS

        /// <summary>
        /// Filled by Utility.ParsePayload on every GetCalibrationView call and handed to both
        /// controllers; the inverse filter controller receives it by ref.
        /// </summary>
        MC_FIR_Data mc_fir_data;

        #endregion

        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList) :
            base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            // Registers the enable PID with the base class so that checkbox state for it is read
            // and written through the two checkbox overrides below.
            this._checkBoxEnablePIds= new List<UInt32> { AUDIO_FIR_ENABLE_PID };
        }

        /// <summary>
        /// Returns an error with no view holder when the MODULE index is missing. It falls back to
        /// the plain base view when no matching device or module version is found. Otherwise it
        /// adds the spec view and inverse filter tabs to the holder the base created. The returned
        /// result is that of the last view update.
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context,
            IFeaturePluginHost featurePluginHost,
            Dictionary<CALTABLE_INDEX, UInt32> indices,
            IModuleData moduleData,
            out ICalViewsHolder calViewHolder)
        {

            uint? version = null;

            // The MODULE index is required because it is later used to read the module version and
            // to look up the module name.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                    "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                    "Could Not Find Index for Type Module in indices Dictionary");
            }

            Dictionary<UInt32, Byte[]> payloadData;
            // Payload bytes keyed by PID; the same map is parsed into mc_fir_data and passed to
            // both controllers.
            moduleData.GetAllPIDData(out payloadData);

            List<IDeviceProperties> devices = null;
            // The result is kept so that channel ids are collected only when the device list was
            // read successfully.
            var res = featurePluginHost.hACDBDataEnumerator.GetDeviceList(out devices);

            IDeviceProperties device = null;
            // A DEVICE index takes priority. Otherwise, RX and TX candidates are accepted only
            // when their voice topology matches the context, and TX is checked second. For
            // example, if both an RX and a TX device match topology 5, the TX device is used.
            if (indices.ContainsKey(CALTABLE_INDEX.DEVICE))
            {
                var deviceID = indices[CALTABLE_INDEX.DEVICE];
                device = devices.Find(X => X.ID == deviceID);
            }
            else
            {
                if (indices.ContainsKey(CALTABLE_INDEX.DEVICE_RX))
                {
                    var deviceRx = indices[CALTABLE_INDEX.DEVICE_RX];
                    var currDeviceRx = devices.Find(X => X.ID == deviceRx);
                    if (currDeviceRx != null && currDeviceRx.VoiceTopologyID == context.TopologyId)
                    {
                        device = currDeviceRx;
                    }
                }
                if (indices.ContainsKey(CALTABLE_INDEX.DEVICE_TX))
                {
                    var deviceTx = indices[CALTABLE_INDEX.DEVICE_TX];
                    var currDeviceTx = devices.Find(X => X.ID == deviceTx);
                    if (currDeviceTx != null && currDeviceTx.VoiceTopologyID == context.TopologyId)
                    {
                        device = currDeviceTx;
                    }
                }
            }

            // Without a device, no FIR tabs can be built, so only the base view is returned.
            if (device == null)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                    "Could Not Find Device matching the indices and topology");
                return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            }

            UInt32 channels = device.Channels;
            var channelTypes = device.ChannelTypes;
            Console.WriteLine(channels);
            // Parses all PID payloads into mc_fir_data, the source of the channel ids below and of
            // the data both controllers start from.
            Utility.ParsePayload(payloadData, out mc_fir_data);
            Dictionary<UInt32, string> supportedChannelTypes = null;
            List<uint> inputChannels = new List<uint>();
            // When device enumeration fails, inputChannels stays empty and supportedChannelTypes
            // stays null, and both are still passed to the controllers.
            if (res.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                //Get all channel Ids for the device
                var channelIds = mc_fir_data.GetChannelIds().ToArray();
                int count = channelIds.Length;
                featurePluginHost.hDefinitionsManager.GetSupportedChannelTypes(out supportedChannelTypes);
                for (int i = 0; i < count; i++)
                {
                    inputChannels.Add(channelIds[i]);
                }
            }
            // The module version is read from the payload through GetMIDVersion; if it cannot be
            // read, the base view is returned without the FIR tabs.
            if (version == null)
            {
                UInt32 currModVersion;
                bool retVal = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE],
                    payloadData, out currModVersion);
                if (retVal)
                {
                    version = currModVersion;
                }
                else
                {
                    this._logger.Log(LogMsgTypes.Warning, GetType().Name,
                        "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }
            // The base builds calViewHolder; the FIR tabs are added to it only when this succeeds.
            var result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                UInt32 moduleId = indices[CALTABLE_INDEX.MODULE];
                string moduleName = base.GetModuleName(moduleId);
                // The inverse filter controller is created before the spec controller but is added
                // as the second tab.
                SpecViewController_InverseFIR specViewController_InverseFIR = new SpecViewController_InverseFIR(context, this._utilsInstance,
                        featurePluginHost, moduleName, context.Mode, indices, payloadData,
                        inputChannels.ToArray(), supportedChannelTypes, ref mc_fir_data, device);

                #region MC_FIR Spec View controller

                GetInterfaceIdToXmlDefMap(context.Mode, moduleId, version, payloadData);
                Dictionary<XmlNode, byte[]> subPayloadInfo = new Dictionary<XmlNode, byte[]>();
                MultiChannelFIRSpecViewController channelFilterController =
                    new MultiChannelFIRSpecViewController(this._utilsInstance, calViewHolder,
                    moduleName, context.Mode, indices, payloadData, supportedChannelTypes, mc_fir_data, device);

                Byte[] persistData = null;
                // Saved UI bytes for this module; when they are null, MCFIR_UIPersistData gives
                // every channel default inverse filter settings and no EQ points.
                moduleData.GetCalViewUIPersistData(out persistData);
                List<uint> channelList = new List<uint>(inputChannels);
                // A single persist-data object is passed by ref to both controllers, so the spec
                // view and the inverse filter view start from the same per-channel state.
                MCFIR_UIPersistData data = new MCFIR_UIPersistData(channelList, persistData);
                channelFilterController.InitializeUIData(ref data);

                // result is overwritten by each view update, so the result returned is that of the
                // inverse filter view.
                result = channelFilterController.UpdatePayloadToView(payloadData);
                // The spec view is added first, so it is the first tab in the holder.
                calViewHolder.AddView(channelFilterController, SPEC_VIEW_TAB_HEADER);


                #endregion MC_FIR Spec View controller


                specViewController_InverseFIR.InitializeUIData(ref data);

                result = specViewController_InverseFIR.UpdatePayloadToView(payloadData);

                calViewHolder.AddView(specViewController_InverseFIR, INVERSE_FIR_VIEW_TAB_HEADER);


            }
            return result;
        }

        /// <summary>
        /// Keeps the two tabs consistent. The payload is read from the view being left and, if that
        /// read succeeds, written into the view being shown, so edits made in one tab appear in the
        /// other. Only the first controller in each list is used.
        /// </summary>
        protected override void OnCalViewTabSelectionChanged(ICalViewsHolder calviewholder,
            CalViewTabSelectionChangedEventArgs e)
        {
            if (calviewholder != null)
            {
                IList<ICalViewController> removedCalViews = e.RemovedCalViewControllers;

                // Nothing is transferred unless one view was left and another was shown.
                if (removedCalViews.Count == 0 || (e.AddedCalViewControllers.Count == 0))
                {
                    return;
                }

                Dictionary<uint, Byte[]> pidPayloadDictionary = new Dictionary<uint, Byte[]>();
                ICalViewController controllerToBeAdded = e.AddedCalViewControllers[0];

                if (removedCalViews != null && removedCalViews[0].GetPayloadFromView(out pidPayloadDictionary).Code ==
                    FPResult.ERROR_CODE.SUCCESS)
                {
                    controllerToBeAdded.UpdatePayloadToView(pidPayloadDictionary);
                }
            }
        }

        /// <summary>
        /// Modifications are not propagated from here; payloads move between views only on tab
        /// changes.
        /// </summary>
        protected override void OnCalViewHolderCalibDataModified(ICalViewsHolder calViewsHolder,
            ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return;
        }

        /// <summary>
        /// Batch copy is offered only for the multichannel FIR module; a null delegate is returned
        /// for any other module.
        /// </summary>
        protected override CopyModuleDataDelegate GetBatchCopyFunctionPointer(
            CALIBRATION_MODE mode, UInt32 moduleID)
        {
            if (moduleID == Utility.MID_AUDIO_MULTICHAN_FIR)
            {
                return new CopyModuleDataDelegate(CopyModuleData);
            }

            return null;
        }




        /// <summary>
        /// Function to get the Check Box check status from pay load data .
        /// Implementation is topology specific.
        /// Any implementing class must provide topology specific implementation.
        /// </summary>
        /// <param name="checkBoxPId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        protected override bool GetCheckBoxCheckStatusBasedOnPayload(uint checkBoxPId, byte[] payload)
        {
            // For the enable PID, the box is checked only when byte 4 equals 1; any other value
            // reads as unchecked. The payload must therefore be at least five bytes long.
            switch (checkBoxPId)
            {
                case AUDIO_FIR_ENABLE_PID:
                    return payload[4] == 1;
                default:
                    return base.GetCheckBoxCheckStatusBasedOnPayload(checkBoxPId, payload);
            }
        }

        /// <summary>
        /// Function to update the check box status to payload .
        /// Implementation is topology specific.
        /// Any implementing class must provide topology specific implementation.
        /// </summary>
        /// <param name="isChecked"></param>
        /// <param name="checkBoxInterfaceId"></param>
        /// <param name="payload"></param>
        protected override void checkBoxTopologyControl_OnCheckBoxValueChanged(bool isChecked, uint checkBoxInterfaceId, byte[] payload)
        {
            // Writes the checkbox state into the caller's payload array in place, as 1 or 0 at
            // index 4; other PIDs are handled by the base.
            switch (checkBoxInterfaceId)
            {
                case AUDIO_FIR_ENABLE_PID:
                    if (isChecked)
                    {
                        payload[4] = 1;
                    }
                    else
                    {
                        payload[4] = 0;
                    }
                    break;

                default:
                    base.checkBoxTopologyControl_OnCheckBoxValueChanged(isChecked, checkBoxInterfaceId, payload);
                    break;
            }
        }

        /// <summary>
        /// For the multichannel FIR module, the enable PID and any unlisted PID copy
        /// dstPayload.Length bytes from the source, so the source must be at least that long. The
        /// max tap length and filter config PIDs merge per channel and replace dstPayload with a
        /// rebuilt array. For other modules, the copy succeeds only when both payloads are the same
        /// length.
        /// </summary>
        private bool CopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload,
            ref string errorMesg)
        {
            var moduleID = metaInfo.DestinationIndices[CALTABLE_INDEX.MODULE];

            if (moduleID == Utility.MID_AUDIO_MULTICHAN_FIR)  // MCFIR
            {
                var supportedChannelTypes = metaInfo.DestinationDeviceProperties.ChannelTypes;
                var pid = metaInfo.DestinationIndices[CALTABLE_INDEX.PARAM];

                switch (pid)
                {
                    // The enable PID shares the default branch, a straight byte copy over the
                    // existing destination array.
                    case AUDIO_FIR_ENABLE_PID:   // Enable check box
                    default:
                        Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, dstPayload.Length);
                        break;

                    case Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID:                        /* For PID_AUDPROC_FIR_MAX_TAP_LENGTH  - Array of audproc_fir_max_tap_length_cfg_t*/
                        {
                            Dictionary<UInt32, audproc_fir_max_tap_length_cfg_t> srcFir_Int_MaxTapLengthMap;
                            Utility.ExpandMaxTapLengthParam(srcPayload, out srcFir_Int_MaxTapLengthMap);
                            Dictionary<UInt32, audproc_fir_max_tap_length_cfg_t> dstFir_Int_MaxTapLengthMap;
                            Utility.ExpandMaxTapLengthParam(dstPayload, out dstFir_Int_MaxTapLengthMap);

                            // Only channels present in both payloads take source values;
                            // destination-only channels keep theirs and source-only channels are
                            // dropped. Example: source channels {1,2} and destination {2,3} give 2
                            // from source and 3 unchanged.
                            foreach (var channelId in srcFir_Int_MaxTapLengthMap.Keys)
                            {
                                if (dstFir_Int_MaxTapLengthMap.ContainsKey(channelId))
                                {
                                    dstFir_Int_MaxTapLengthMap[channelId] = srcFir_Int_MaxTapLengthMap[channelId];
                                }
                            }
                            // The instance id used to rebuild the destination is read from the
                            // first four bytes of the source payload.
                            UInt32 dstFir_InstanceId = BitConverter.ToUInt32(srcPayload, 0);
                            byte[] dstFirMaxTapLengthParamBytes;
                            // The merged map is serialized back into a new byte array, which
                            // replaces the destination payload through the ref parameter.
                            Utility.OptimizeMaxTapLengthParamData(dstFir_InstanceId, dstFir_Int_MaxTapLengthMap,
                                out dstFirMaxTapLengthParamBytes);
                            dstPayload = dstFirMaxTapLengthParamBytes;
                            break;
                        }

                    case Utility.AUDIO_FIR_FILTER_CONFIG_PID:            /* For PID_AUDPROC_FIR_FILTER_CFG - array of audproc_fir_filter_cfg_t*/
                        {
                            Dictionary<UInt32, audproc_fir_filter_cfg_t> srcFirIntConfigMap;
                            Utility.ExpandFirFilterConfigParam(srcPayload, out srcFirIntConfigMap);
                            Dictionary<UInt32, audproc_fir_filter_cfg_t> dstFirIntConfigMap;
                            Utility.ExpandFirFilterConfigParam(dstPayload, out dstFirIntConfigMap);

                            // Same per-channel merge as for max tap length: entries are
                            // overwritten only for channel ids the destination already contains.
                            foreach (var channelId in srcFirIntConfigMap.Keys)
                            {
                                if (dstFirIntConfigMap.ContainsKey(channelId))
                                {
                                    dstFirIntConfigMap[channelId] = srcFirIntConfigMap[channelId];
                                }
                            }
                            // The rebuilt filter config payload again takes its instance id from
                            // the first four bytes of the source.
                            UInt32 dstFir_InstanceId = BitConverter.ToUInt32(srcPayload, 0);
                            byte[] dstFirIntConfigParamsBytes;
                            Utility.OptimizeFirFilterConfigParamData(dstFir_InstanceId, dstFirIntConfigMap,
                                out dstFirIntConfigParamsBytes);
                            dstPayload = dstFirIntConfigParamsBytes;
                            break;
                        }
                }
            }
            else
            {
                // Outside this module, there is no per-channel knowledge, so mismatched lengths
                // are rejected rather than truncated.
                if (dstPayload.Length == srcPayload.Length)
                {
                    Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }


    /// <summary>
    /// Per-channel EQ points and inverse filter settings for a fixed channel list. Version 1
    /// layout: version u32, channel count u32, then per channel: id u32, point count u32, points
    /// (frequency u32, amplifier float), inverse data length i32 and that many bytes.
    /// </summary>
    internal class MCFIR_UIPersistData
    {
        #region MEMBER_VARIABLES

        /// <summary>
        /// Defaults to 1 and is overwritten by the first four bytes of saved data;
        /// CollectAllUIPeristData returns null for any version other than 1.
        /// </summary>
        private UInt32 _dataFormatVersion = 1;

        /// <summary>
        /// Holds entries only for channels that had at least one saved point or that were copied
        /// in; a channel absent here is written with zero points.
        /// </summary>
        internal Dictionary<UInt32, List<EQPoint>> Channel_EQPoints_Map;
        /// <summary>
        /// After construction, every channel in the list has an entry here, filled from saved bytes
        /// or with default settings.
        /// </summary>
        internal Dictionary<UInt32, InverseFIRUIData> Channel_InvFirUIData_Map;
        /// <summary>
        /// Decides which channels are serialized and in what order, and which channels receive
        /// default inverse data.
        /// </summary>
        internal List<uint> _channels;

        #endregion MEMBER_VARIABLES

        #region Internal   

        internal MCFIR_UIPersistData(List<uint> channels, byte[] uiPersistData)
        {
            _channels = channels;
            Channel_EQPoints_Map = new Dictionary<uint, List<EQPoint>>();
            Channel_InvFirUIData_Map = new Dictionary<uint, InverseFIRUIData>();
            
            // With saved bytes, the version is read first and parsing is dispatched on it;
            // otherwise each channel gets default inverse settings and the EQ map stays empty.
            if (uiPersistData != null)
            {
                _dataFormatVersion = BitConverter.ToUInt32(uiPersistData, 0);
                ParseUIPersistDataBytes(channels, uiPersistData);
            }
            else
            {
                InverseFIRUIData invFIRUIData;
                foreach (var channel in channels)
                {
                    invFIRUIData = new InverseFIRUIData(null);
                    // Skips repeated channel ids in the list so that Add does not throw.
                    if (!Channel_InvFirUIData_Map.ContainsKey(channel))
                    {
                        Channel_InvFirUIData_Map.Add(channel, invFIRUIData);
                    }
                }
            }
        }

        void ParseUIPersistDataBytes(List<uint> channels, byte[] binData)
        {
            InverseFIRUIData invFIRUIData;
            // Only version 1 is understood; any other version ignores the saved bytes and gives
            // each channel default inverse settings.
            switch (_dataFormatVersion)
            {
                case 1:
                    ParseUIPersistData_v1(channels, binData);
                    break;

                default:
                    foreach (var channel in channels)
                    {
                        invFIRUIData = new InverseFIRUIData(null);
                        Channel_InvFirUIData_Map.Add(channel, invFIRUIData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Prefixes the version-1 body with the format version so the constructor can dispatch on
        /// it when the bytes are read back.
        /// </summary>
        internal byte[] CollectAllUIPeristData()
        {
            List<Byte> persistData = null;
            switch (_dataFormatVersion)
            {
                case 1:
                    byte[] rawData = CollectUIPersistDataBytes_v1();
                    if (rawData != null)
                    {
                        persistData = new List<byte>();
                        persistData.AddRange(BitConverter.GetBytes(_dataFormatVersion));
                        persistData.AddRange(rawData);
                    }
                    break;
            }
            return persistData != null ? persistData.ToArray() : null;
        }

        /// <summary>
        /// Reads past each saved channel even when it is not in the current list, so offsets stay
        /// aligned. If a read fails partway, entries parsed so far are kept. Example: a channel
        /// with 2 points and a 50-byte inverse block occupies 4+4+16+4+50 = 78 bytes.
        /// </summary>
        void ParseUIPersistData_v1(List<uint> channels, byte[] binData)
        {
            try
            {
                // Offset 4 skips the format version that the constructor already read.
                int offset = 4;
                UInt32 numChannels = BitConverter.ToUInt32(binData, offset);
                offset += 4;
                for (int i = 0; i < numChannels; i++)
                {
                    UInt32 channelId = BitConverter.ToUInt32(binData, offset);
                    offset += 4;
                    UInt32 numPoints = BitConverter.ToUInt32(binData, offset);
                    offset += 4;
                    int j = 0;
                    EQPoint point;
                    List<EQPoint> eqPointList = new List<EQPoint>();
                    for (; j < numPoints; j++)
                    {
                        uint freq = BitConverter.ToUInt32(binData, offset);
                        offset += 4;
                        float amp = BitConverter.ToSingle(binData, offset);
                        offset += 4;
                        point = new EQPoint(freq, amp);
                        eqPointList.Add(point);
                    }
                    // A channel with zero saved points gets no EQ map entry, matching how absent
                    // entries are written back.
                    if (channels.Contains(channelId) && numPoints != 0)
                    {
                        Channel_EQPoints_Map.Add(channelId, eqPointList);
                    }
                    // A zero length yields an empty array; the InverseFIRUIData constructor then
                    // keeps its default settings.
                    int invDataLength = BitConverter.ToInt32(binData, offset);
                    offset += 4;
                    byte[] invFirUIData = new byte[invDataLength];
                    Buffer.BlockCopy(binData, offset, invFirUIData, 0, invDataLength);
                    offset += invDataLength;
                    InverseFIRUIData invDataObj = new InverseFIRUIData(invFirUIData);
                    // Inverse data for channels outside the current list is read but discarded.
                    if (channels.Contains(channelId))
                    {
                        Channel_InvFirUIData_Map.Add(channelId, invDataObj);
                    }
                }
            }
            catch (Exception ex)
            {
                ;
            }
            // Every listed channel that still has no inverse data, because it was not saved or
            // because parsing stopped, gets default settings.
            InverseFIRUIData invFIRUIData;
            foreach (var channel in channels)
            {
                if (!Channel_InvFirUIData_Map.ContainsKey(channel))
                {
                    invFIRUIData = new InverseFIRUIData(null);
                    Channel_InvFirUIData_Map.Add(channel, invFIRUIData);
                }
            }

        }

        /// <summary>
        /// Writes channels in _channels order with int counts and lengths, which the parser reads
        /// back as 4-byte values. The channel count is inserted at the front after the loop, once
        /// it is known; with no channels, the body is empty.
        /// </summary>
        byte[] CollectUIPersistDataBytes_v1()
        {
            List<Byte> collectedData = new List<byte>();
            int numChannels = 0;
            List<EQPoint> eqData;
            InverseFIRUIData invFIRData;
            byte[] invFIRUIData;
            foreach (var channelId in _channels)
            {
                numChannels++;
                eqData = new List<EQPoint>();
                if(Channel_EQPoints_Map.ContainsKey(channelId))
                {
                    eqData = Channel_EQPoints_Map[channelId];
                }
                invFIRData = null;
                if(this.Channel_InvFirUIData_Map.ContainsKey(channelId))
                {
                    invFIRData = Channel_InvFirUIData_Map[channelId];
                }
                collectedData.AddRange(BitConverter.GetBytes(channelId));
                collectedData.AddRange(BitConverter.GetBytes(eqData.Count));
                foreach (var _eqPoint in eqData)
                {
                    // Each point takes 8 bytes, a 4-byte unsigned frequency followed by a 4-byte
                    // float, in the order the parser reads them.
                    collectedData.AddRange(BitConverter.GetBytes(_eqPoint.Frequency));
                    collectedData.AddRange(BitConverter.GetBytes(_eqPoint.Amplifier));
                }

                // Inverse data is written only when it is not default; otherwise a zero length is
                // stored and the reader falls back to defaults.
                if (invFIRData != null && !invFIRData.IsDefault())
                {
                    invFIRUIData = invFIRData.GetAllBytes();
                    collectedData.AddRange(BitConverter.GetBytes(invFIRUIData.Length));
                    collectedData.AddRange(invFIRUIData);
                }
                else
                {
                    int length = 0;
                    collectedData.AddRange(BitConverter.GetBytes(length));
                }
            }

            if (numChannels > 0)
            {
                collectedData.InsertRange(0, BitConverter.GetBytes(numChannels));
            }
            return collectedData.ToArray();
        }

        /// <summary>
        /// Replaces every EQ entry with copies of the other object's points, so later edits to
        /// either object do not affect the other; inverse filter data is not touched.
        /// </summary>
        internal void CopyFrom(MCFIR_UIPersistData oldUIPersistData)
        {
            Channel_EQPoints_Map.Clear();
            List<EQPoint> points;
            EQPoint newPoint;
            foreach (var oldChannelId in oldUIPersistData.Channel_EQPoints_Map.Keys)
            {
                points = new List<EQPoint>();
                foreach (var oldPoint in oldUIPersistData.Channel_EQPoints_Map[oldChannelId])
                {
                    newPoint = new EQPoint(oldPoint);
                    points.Add(newPoint);
                }
                Channel_EQPoints_Map.Add(oldChannelId, points);
            }
        }

        /// <summary>
        /// Copies inverse settings into existing entries; every channel in the source must already
        /// have an entry here, or the indexer throws.
        /// </summary>
        internal void CopyInvFirDataFrom(MCFIR_UIPersistData oldUIPersistData)
        {
            InverseFIRUIData oldInvFIRData;
            foreach (var channelId in oldUIPersistData.Channel_InvFirUIData_Map.Keys)
            {
                oldInvFIRData = oldUIPersistData.Channel_InvFirUIData_Map[channelId];
                this.Channel_InvFirUIData_Map[channelId].CopyFrom(oldInvFIRData);
            }
        }

        /// <summary>
        /// Clears this object's EQ map, then rebuilds it with new EQPoint copies of each channel's
        /// points from the other object.
        /// </summary>
        internal void CopyMCFirUIDataFrom(MCFIR_UIPersistData oldUIPersistData)
        {
            this.Channel_EQPoints_Map.Clear();
            List<EQPoint> eqPointList;
            foreach(var channelId in oldUIPersistData.Channel_EQPoints_Map.Keys)
            {
                eqPointList = oldUIPersistData.Channel_EQPoints_Map[channelId];
                if (Channel_EQPoints_Map.ContainsKey(channelId))
                {
                    Channel_EQPoints_Map[channelId].Clear();
                }
                else
                {
                    Channel_EQPoints_Map[channelId] = new List<EQPoint>();
                }
                foreach(var eqPoint in eqPointList)
                {
                    Channel_EQPoints_Map[channelId].Add(new  EQPoint(eqPoint));
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A frequency and amplifier pair; the copy constructor is used wherever point lists are
    /// duplicated between persist-data objects.
    /// </summary>
    internal class EQPoint
    {
        internal EQPoint(UInt32 freq, float amp)
        {
            Frequency = freq;
            Amplifier = amp;
        }
        public EQPoint(EQPoint eq)
        {
            Frequency = eq.Frequency;
            Amplifier = eq.Amplifier;
        }
        internal UInt32 Frequency;
        internal float Amplifier;
        
    }

    /// <summary>
    /// Inverse filter design settings, serialized as six doubles at offsets 0 to 40 and a UInt16 at
    /// offset 48, 50 bytes in all. Null input keeps the defaults; a short array keeps the fields
    /// read before the failure and defaults for the rest.
    /// </summary>
    internal class InverseFIRUIData
    {
        internal InverseFIRUIData()
        {
        }

        internal InverseFIRUIData(Byte[] binData)
        {
            try
            {
                if (binData != null)
                {
                    _max_Gain = BitConverter.ToDouble(binData, 0);
                    _min_Gain = BitConverter.ToDouble(binData, 8);
                    _offset = BitConverter.ToDouble(binData, 16);
                    _regularization_Strength = BitConverter.ToDouble(binData, 24);
                    _start = BitConverter.ToDouble(binData, 32);
                    _stop = BitConverter.ToDouble(binData, 40);
                    _invFirLen = BitConverter.ToUInt16(binData, 48);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Field initializers supply the defaults that any field not read from binData keeps.
        /// </summary>
        Double _max_Gain = 6d;
        Double _min_Gain = -6d;
        Double _offset = 0d;
        Double _regularization_Strength = 0.3d;
        Double _start = 100d;
        Double _stop = 20000d;
        UInt16 _invFirLen = 256;

        /// <summary>
        /// Writes the fields in the same order and widths the byte-array constructor reads, so the
        /// output parses back unchanged.
        /// </summary>
        internal byte[] GetAllBytes()
        {
            List<Byte> allBytes = new List<byte>();
            allBytes.AddRange(BitConverter.GetBytes(_max_Gain));
            allBytes.AddRange(BitConverter.GetBytes(_min_Gain));
            allBytes.AddRange(BitConverter.GetBytes(_offset));
            allBytes.AddRange(BitConverter.GetBytes(_regularization_Strength));
            allBytes.AddRange(BitConverter.GetBytes(_start));
            allBytes.AddRange(BitConverter.GetBytes(_stop));
            allBytes.AddRange(BitConverter.GetBytes(_invFirLen));
            return allBytes.ToArray();
        }

        /// <summary>
        /// Returns true only when max gain, min gain, offset and regularization strength are all
        /// zero and start, stop and length are 100, 20000 and 256. When it returns true, the v1
        /// writer stores a zero length.
        /// </summary>
        internal bool IsDefault()
        {
            if (_max_Gain != 0 || _min_Gain != 0 || _offset != 0 || _regularization_Strength != 0 ||
                _start != 100 || _stop != 20000 || _invFirLen != 256)
            {
                return false;
            }
            return true;
        }

        internal Double Max_Gain
        {
            get
            {
                return _max_Gain;
            }
            set
            {
                _max_Gain = value;
            }
        }
        internal Double Min_Gain
        {
            get
            {
                return _min_Gain;
            }
            set
            {
                _min_Gain = value;
            }
        }
        internal Double Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }
        internal Double Regularization_Strength
        {
            get
            {
                return _regularization_Strength;
            }
            set
            {
                // Values outside 0 to 1 are ignored, and the previous strength is kept.
                if (value >= 0 && value <= 1)
                {
                    _regularization_Strength = value;
                }
            }
        }
        internal UInt16 InvFirLen
        {
            get
            {
                return _invFirLen;
            }
            set
            {
                _invFirLen = value;
            }
        }
        internal Double Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }
        internal Double Stop
        {
            get
            {
                return _stop;
            }
            set
            {
                _stop = value;
            }
        }

        /// <summary>
        /// Copies all seven settings by value, so the two objects remain independent afterward.
        /// </summary>
        internal void CopyFrom(InverseFIRUIData oldData)
        {
            _max_Gain = oldData._max_Gain;
            _min_Gain = oldData._min_Gain;
            _offset = oldData._offset;
            _regularization_Strength = oldData._regularization_Strength;
            _start = oldData._start;
            _stop = oldData._stop;
            _invFirLen = oldData._invFirLen;
            
        }
    }
}

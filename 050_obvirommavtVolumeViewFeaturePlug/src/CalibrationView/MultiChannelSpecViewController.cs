/*
 * Connects a MultiChannelSpecView to the host's ICalViewControl contract and provides the
 * batch-copy merge for per-channel gain payloads. Payloads move as dictionaries keyed by gain step
 * and PID, wrapped in VolumeModuleData on the way out. They are checked for a multichannel PID on
 * every gain step on the way in. Status, completion and disposal go straight to the view.
 * BatchCopyModuleData parses both payloads through MultiChannelVolumePayload and ChannelTypeGain
 * when the PIDs match. It copies source gains onto destination entries of the same channel type
 * and regenerates the destination bytes; otherwise it copies the source bytes whole.
 */
using System;
using System.Collections.Generic;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    internal class MultiChannelSpecViewController
        : ICalViewControl
    {
        /// <summary>
        /// Param IDs of the fixed eight-channel layout and of the variable-length V2 layout. The
        /// same values appear in MultiChannelVolumePayload and DefaultDataHandle.
        /// </summary>
        private const UInt32 MultiChannelSpecDataPID = 78417;
        private const UInt32 MultiChannelSpec_V2DataPID = 78644;

        /// <summary>
        /// Private copy of the constructor's list. GetBatchCopyAllowedPIDList hands out further
        /// copies of it.
        /// </summary>
        private List<UInt32> _batchCopyAllowedPIdList;
        private MultiChannelSpecView _multiChannelSpecView;

        #region ICalViewControl Members

        public System.Windows.Controls.Control GetCalibrationView()
        {
            // The view itself is the control, and the same instance is returned on every call.
            return _multiChannelSpecView;
        }

        public FPResult GetPayloadFromView(out IModuleData moduleData)
        {
            Dictionary<UInt32, Dictionary<UInt32, byte[]>> dPayloads = null;

            // On failure no module data is built and the out parameter is null.
            bool isSuccess = _multiChannelSpecView.GetPayloadFromView(out dPayloads);

            if (isSuccess)
            {
                moduleData = new VolumeModuleData(dPayloads);
                return new FPResult();
            }
            else
            {
                moduleData = null;
                return new FPResult
                    (FPResult.RESULT_TYPE.ERROR,
                    FPResult.ERROR_CODE.UNKOWN,
                    "Unable to Get Payload from MultiChannel Spec View");
            }
        }

        public FPResult UpdatePayloadToView(IModuleData moduleData)
        {
            IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;
            // Only IVolumeModuleData is accepted, because the view is updated with every gain
            // step's payloads in a single call.
            if (volumeModuleData == null)
            {
                return new FPResult
                    (FPResult.RESULT_TYPE.ERROR,
                     FPResult.ERROR_CODE.UNKOWN,
                     "Need Data for all Steps at Once");
            }
            Dictionary<UInt32, Dictionary<UInt32, byte[]>> dGainStepPIDPayload = null;
            volumeModuleData.GetAllPIDData(out dGainStepPIDPayload);

            // Every gain step must hold a payload for at least one of the two PIDs. The first step
            // lacking both ends the call before the view is touched.
            foreach (UInt32 gainStep in dGainStepPIDPayload.Keys)
            {
                if (!dGainStepPIDPayload[gainStep].ContainsKey(MultiChannelSpecDataPID) &&
                    !dGainStepPIDPayload[gainStep].ContainsKey(MultiChannelSpec_V2DataPID))
                {
                    return new FPResult
                         (FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                         "Unable to find Data for PID = " + ConverterUtils.ConvertIDUInt32ToStr(MultiChannelSpecDataPID) +
                         " for Gain Step = " + gainStep);
                }
            }
            // The view's own bool decides the result. An empty dictionary passes the check loop
            // and goes straight to the view.
            if(_multiChannelSpecView.UpdatePayloadToView(dGainStepPIDPayload))
            {
                return new FPResult();
            }
            else
            {
                return new FPResult
                    (FPResult.RESULT_TYPE.ERROR,
                     FPResult.ERROR_CODE.UNKOWN,
                     "Unable to Update View with the Input Payload");
            }
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Status is read directly from the view's property, so this call never reports an
            // error.
            viewStatus = _multiChannelSpecView.CalViewStatus;
            return new FPResult();
        }

        public FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg)
        {
            _multiChannelSpecView.SetDataComplete(isSetDataSuccess, errorMsg);
            return new FPResult();
        }

        public FPResult GetSelectedIndiceInfo(out uint selectedIndice)
        {
            selectedIndice = 0;
            return new FPResult
                (FPResult.RESULT_TYPE.ERROR,
                 FPResult.ERROR_CODE.UNKOWN,
                 "Selected Indice Info is not supported");
        }

        public FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList)
        {
            // A fresh copy is returned on each call, so callers cannot change the controller's
            // list.
            pidList = new List<uint>(_batchCopyAllowedPIdList);
            return new FPResult();
        }

        public FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData)
        {
            // The host receives BatchCopyModuleData as the delegate that merges a source payload
            // into a destination payload.
            fpCopyModuleData = BatchCopyModuleData;
            return new FPResult();
        }

        public FPResult Dispose()
        {
            _multiChannelSpecView.Dispose();
            return new FPResult();
        }
        #endregion

        public MultiChannelSpecViewController(Dictionary<uint, string> channelMappingDictionary,
            IList<uint> batchCopyAllowedPIdList)
        {
            // The channel mapping is passed only to the view it constructs.
            _batchCopyAllowedPIdList = new List<UInt32>(batchCopyAllowedPIdList);
            _multiChannelSpecView = new MultiChannelSpecView(channelMappingDictionary);
        }

        /// <summary>
        /// Returns false with errorMesg set and dstPayload untouched when any parse fails. On
        /// success dstPayload is replaced by newly generated bytes.
        /// </summary>
        private bool BatchCopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload, ref string errorMesg)
        {
            // Gains are merged only when both sides use the fixed eight-channel PID. Mixed or
            // other PID pairs fall through to the plain copy at the end.
            if (metaInfo.DestinationIndices[CALTABLE_INDEX.PARAM] == MultiChannelSpecDataPID &&
                metaInfo.SourceIndices[CALTABLE_INDEX.PARAM] == MultiChannelSpecDataPID)
            {
                // Null here means the bytes are not 68 long, claim more than eight channels, or
                // hold an unreadable entry.
                MultiChannelVolumePayload sourcePayload = MultiChannelVolumePayload.ParsePayload(srcPayload);
                if(sourcePayload == null)
                {
                    errorMesg = "Unable to Parse the Source Module Payload";
                    return false;
                }
                MultiChannelVolumePayload destinationPayload = MultiChannelVolumePayload.ParsePayload(dstPayload);
                if(destinationPayload == null)
                {
                    errorMesg = "Unable to Parse the Destination Module Payload";
                    return false;
                }

                // Parse each channel in Source Payload.
                // If there is a mapping with channel type in Destination Payload,
                // then Replace the Gain value corresponding to that Channel Type in Destination Payload.
                for (int srcChIndex = 0; srcChIndex < sourcePayload.NumOfChannels; srcChIndex++)
                {
                    // Example: source entries (type 1, gain 100) and (type 2, gain 200) with
                    // destination (type 2, gain 50) and (type 3, gain 70). The destination becomes
                    // (type 2, gain 200) and (type 3, gain 70). Unmatched destination types keep
                    // their gains, and every destination entry sharing a type is replaced.
                    byte srcChType = sourcePayload.ChannelTypeGains[srcChIndex].ChannelType;
                    // Only the first NumOfChannels entries on each side are compared. Entries past
                    // the count stay as parsed and are still written by GeneratePayload, which
                    // emits all eight.
                    for (int dstChIndex = 0; dstChIndex < destinationPayload.NumOfChannels; dstChIndex++)
                    {
                        if (destinationPayload.ChannelTypeGains[dstChIndex].ChannelType == srcChType)
                        {
                            // Round-tripping through GeneratePayload and ParsePayload yields a
                            // separate object, so the destination array does not share the
                            // source's entry.
                            ChannelTypeGain dstChTypeGain =
                                ChannelTypeGain.ParsePayload(sourcePayload.ChannelTypeGains[srcChIndex].GeneratePayload());
                            if (dstChTypeGain == null)
                            {
                                errorMesg = "Unable to Parse the Channel Type Gain Payload for Source Channel Index = " + srcChIndex.ToString();
                                return false;
                            }

                            destinationPayload.ChannelTypeGains[dstChIndex] = dstChTypeGain;
                        }
                    }
                }

                // Regenerate the Destination Payload
                dstPayload = destinationPayload.GeneratePayload();

                return true;
            }
            else if (metaInfo.DestinationIndices[CALTABLE_INDEX.PARAM] == MultiChannelSpec_V2DataPID &&
                metaInfo.SourceIndices[CALTABLE_INDEX.PARAM] == MultiChannelSpec_V2DataPID)
            {
                // Same merge as the fixed path, but ParsePayload_V2 returns entry arrays holding
                // exactly NumOfChannels items.
                MultiChannelVolumePayload sourcePayload = MultiChannelVolumePayload.ParsePayload_V2(srcPayload);
                if(sourcePayload == null)
                {
                    errorMesg = "Unable to Parse the Source Module Payload";
                    return false;
                }
                MultiChannelVolumePayload destinationPayload = MultiChannelVolumePayload.ParsePayload_V2(dstPayload);
                if (destinationPayload == null)
                {
                    errorMesg = "Unable to Parse the Destination Module Payload";
                    return false;
                }

                // Parse each channel in Source Payload.
                // If there is a mapping with channel type in Destination Payload,
                // then Replace the Gain value corresponding to that Channel Type in Destination Payload.
                for (int srcChIndex = 0; srcChIndex < sourcePayload.NumOfChannels; srcChIndex++)
                {
                    byte srcChType = sourcePayload.ChannelTypeGains[srcChIndex].ChannelType;
                    for (int dstChIndex = 0; dstChIndex < destinationPayload.NumOfChannels; dstChIndex++)
                    {
                        if (destinationPayload.ChannelTypeGains[dstChIndex].ChannelType == srcChType)
                        {
                            ChannelTypeGain dstChTypeGain =
                                ChannelTypeGain.ParsePayload(sourcePayload.ChannelTypeGains[srcChIndex].GeneratePayload());
                            if (dstChTypeGain == null)
                            {
                                errorMesg = "Unable to Parse the Channel Type Gain Payload for Source Channel Index = " + srcChIndex.ToString();
                                return false;
                            }

                            destinationPayload.ChannelTypeGains[dstChIndex] = dstChTypeGain;
                        }
                    }
                }

                // Regenerate the Destination Payload
                dstPayload = destinationPayload.GeneratePayloadV2();

                // GeneratePayloadV2 keeps the destination's channel count, so the result is 4 plus
                // 8 bytes per destination channel.
                return true;
            }
            else
            {
                // Any other PID pairing replaces the destination with a byte-for-byte copy of the
                // source, whatever it held before. A new array is assigned rather than writing
                // into the old one.
                dstPayload = new byte[srcPayload.Length];
                System.Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, dstPayload.Length);
                return true;
            }
        }
    }
}

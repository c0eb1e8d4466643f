using System;
using System.Collections.Generic;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.BaseFeaturePluginV2NS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// CalibrationView for MBDRCFeaturePlugin
    /// </summary>
    internal class MBDRCv4CalibrationView : BaseFPCalibrationViewV2
    {
        #region Constants

        private const string SPEC_VIEW_TAB_HEADER = "MBDRC V4 Spec View";
        private const uint PARAM_ID_IIR_MBDRC_ENABLE = 0x00010944;

        #endregion Constants

          #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal MBDRCv4CalibrationView(System.Collections.ObjectModel.ReadOnlyCollection<IModuleDefinition> moduleDefinitionsList)
            : base(moduleDefinitionsList)
        {
            // Registers the enable parameter ID, the only ID the two check-box overrides below act
            // on.
            _checkBoxEnablePIds = new List<uint>() { PARAM_ID_IIR_MBDRC_ENABLE };
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Method to get calibration view(s) for the requested target(s)
        /// </summary>
        /// <param name="context">Device information for requested target</param>
        /// <param name="featurePluginHost">Host of the feature plugin</param>
        /// <param name="indices">Indices of the requested target</param>
        /// <param name="moduleData">Data of the module</param>
        /// <param name="calViewHolder">Holder of calibration view(s)</param>
        /// <returns>FPResult</returns>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            // No definition can be looked up without the module type, so this fails and leaves the
            // holder null.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }

            uint moduleType = indices[CALTABLE_INDEX.MODULE];
            Dictionary<uint, byte[]> pIDDataMap;
            // Read before the base call; this map is what fills the spec view.
            moduleData.GetAllPIDData(out pIDDataMap);

            FPResult fpResult = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

            // Since Module ID for Spec View and FTM View for MBDRC are the same we are having same topology number in the definition File
            // And hence the requirement of Getting Module Definition based on Usecase/Typeof stream as was in MBDRCFeaturePlugin.cs
            IModuleDefinition iModuleDef = null;
            bool success = false;
            if (indices.ContainsKey(CALTABLE_INDEX.USECASE))
            {
                success = GetModuleDefinition(context.TopologyId, moduleType, indices[CALTABLE_INDEX.USECASE],
                                                    featurePluginHost.hDefinitionsManager, out iModuleDef);
            }
            else
            {
                success = GetModuleDefinition(moduleType, featurePluginHost.hDefinitionsManager, out iModuleDef);
            }

            // The spec tab is added only when the base view succeeded and a definition was found.
            // Otherwise the base result is returned with no spec tab.
            if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (success && (iModuleDef != null))
                {
                    // Step 4: create spec view control
                    MBDRCv4SpecViewController specViewController = new MBDRCv4SpecViewController(context.Mode, indices, featurePluginHost.hDefinitionsManager, iModuleDef);
                    // This result replaces the base result, but the view is added even if the
                    // update failed.
                    fpResult = specViewController.UpdatePayloadToView(pIDDataMap);
                    calViewHolder.AddView(specViewController, SPEC_VIEW_TAB_HEADER);
                }
            }
          
            return fpResult;
        }

        /// <summary>
        /// Method to notify plugin view data has been modified
        /// </summary>
        /// <param name="calViewsHolder">View holder that holds the instance(s) of CalibrationContainerCustomControl</param>
        /// <param name="calViewController">The instance of CalibrationContainerCustomControl that's data has been modified</param>
        /// <param name="interfaceIdToPayloadMap">Map containing Interface ID vs. Payload</param>
        protected override void OnCalViewHolderCalibDataModified(ICalViewsHolder calViewsHolder, ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            //changes in the MBDRC Specview/FTMview will cause the calibration data modified
            //no need to do anything here
        }

        /// <summary>
        /// Handling of the calibration view's tab view change
        /// </summary>
        /// <param name="calviewholder"></param>
        /// <param name="e"></param>
        protected override void OnCalViewTabSelectionChanged(ICalViewsHolder calviewholder, CalViewTabSelectionChangedEventArgs e)
        {
            if (calviewholder != null)
            {
                IList<ICalViewController> removedCalViewControllers = e.RemovedCalViewControllers;
                // Nothing was removed, so there is no payload to carry over. Returning here also
                // keeps the [0] access below in range.
                if (removedCalViewControllers.Count == 0)
                {
                    return;
                }
                Dictionary<uint, byte[]> pIDDataMap = new Dictionary<uint, byte[]>();

                // This is the newly selected controller. The payload from the tab being left is
                // pushed into it, so both tabs show the same data.
                ICalViewController oldController = calviewholder.GetSelectedCalViewController();
                if (removedCalViewControllers != null && removedCalViewControllers[0].GetPayloadFromView(out pIDDataMap).Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    //need to update when create a new MBDRCv4SpecViewController or when the spec view is selected again
                  oldController.UpdatePayloadToView(pIDDataMap);
                }
            }
        }

        /// <summary>
        /// Update enableModule's payload in specview
        /// </summary>
        /// <param name="isChecked"></param>
        /// <param name="checkBoxInterfaceId"></param>
        /// <param name="payload"></param>
        protected override void checkBoxTopologyControl_OnCheckBoxValueChanged(bool isChecked, uint checkBoxInterfaceId, byte[] payload)
        {
            // The enable flag is the byte at offset 4 of the payload. Payloads shorter than 5
            // bytes and other IDs are left unchanged.
            if (checkBoxInterfaceId == PARAM_ID_IIR_MBDRC_ENABLE && payload.Length >= 5)
            {
                payload[4] = isChecked ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// get if it should check based on payload of all ckecked ckbox
        /// </summary>
        /// <param name="checkBoxPId"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        protected override bool GetCheckBoxCheckStatusBasedOnPayload(uint checkBoxPId, byte[] payload)
        {
            // Reads as checked only for the enable ID when byte 4 is exactly 1. Any other value,
            // or a payload under 5 bytes, reads as unchecked.
            return ((checkBoxPId == PARAM_ID_IIR_MBDRC_ENABLE) && (payload.Length >= 5)) && (payload[4] == 0x01);
        }

        protected override CopyModuleDataDelegate GetBatchCopyFunctionPointer(CALIBRATION_MODE mode, uint moduleId)
        {
            // MBDRC Module Id : Since Module Id for Spec View and FTM View for MBDRC are the same for Old Definitions
            // We are having same topology number in the definition File and hence we need to override GetBatchCopyFunctionPointer for MBDRC
            // Override the Batch Copy Call For MBDRC to call the Specific Copy Module Data

            if (moduleId == 0x00010943)
            {
                return new CopyModuleDataDelegate(CopyModuleData);
            }
            return null;
        }

        /// <summary>
        /// Returns the sample rate found in the indices, or 0 when none is present. For four module
        /// types it prefers SAMPLE_RATE_275, then falls back to SAMPLE_RATE_353 mapped through
        /// getVoiceSampleRate; other types use SAMPLE_RATE_222. TYPE_MODULE must be present, or the
        /// indexer throws.
        /// </summary>
        private uint GetSamplerateMBDRC(Dictionary<CALTABLE_INDEX, uint> indices)
        {
            uint val = 0;
            if (indices[CALTABLE_INDEX.MODULE] == 0x00010EE6 ||
                indices[CALTABLE_INDEX.MODULE] == 0x00010F23 || 
                indices[CALTABLE_INDEX.MODULE] == 0x00010EF2 || 
                indices[CALTABLE_INDEX.MODULE] == 0x00010EF3)
            {
                uint value;
                // TryGetValue leaves 0 when the key is missing, so a missing key and a stored 0
                // both fall through to the voice rate.
                indices.TryGetValue(CALTABLE_INDEX.VOICE_SAMPLERATE_RX, out value);
                if (value != 0)
                {
                    val = value;
                }
                else
                {
                    uint voicesampleratevalue;
                    if (indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out voicesampleratevalue))
                    {
                        // The SAMPLE_RATE_353 value is not used directly. It is turned into a
                        // string ID, mapped by getVoiceSampleRate, and parsed back to a number.
                        val = ConverterUtils.ConvertStringToUI32(UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(voicesampleratevalue)));
                    }
                }
            }
            else
            {
                uint samples;
                indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out samples);
                val = samples;
            }
            return val;
        }

        /// <summary>
        /// Converts an MBDRC payload between the layout used below 32 kHz and the one used at 32
        /// kHz and above. Each layout is a 12-byte header, a crossover entry count (2 bytes below
        /// 32 kHz, 4 bytes at 32 kHz and above), a sub-band block of 2 + 64 * numBands bytes, a
        /// crossover area of two bytes per entry, and then the trailing bytes unchanged. The
        /// source count is replaced by the destination's.
        /// </summary>
        private bool HandleSpecialCaseForMBDRC(Dictionary<CALTABLE_INDEX, uint> srcIDList, 
                                               Dictionary<CALTABLE_INDEX, uint> dstIDList, 
                                               byte[] srcPayload, 
                                               ref byte[] dstPayload)
        {
            //copy module data
            uint srcSrate = GetSamplerateMBDRC(srcIDList);
            // A source rate of 0, meaning no rate index was found, also counts as the low layout.
            bool boolSReql32kSrc = (srcSrate < 32000);

            //write the payload to destination
            uint dstParamId = 0;            
            uint newDstModuleType = 0;
            dstIDList.TryGetValue(CALTABLE_INDEX.PARAM, out dstParamId);
            dstIDList.TryGetValue(CALTABLE_INDEX.MODULE, out newDstModuleType);
            // Only this destination parameter ID, the MBDRC config, gets layout conversion. Any
            // other destination is copied byte for byte into its existing buffer.
            if (dstParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG)
            {
                uint dstSrate = GetSamplerateMBDRC(dstIDList);
                // With no destination rate, both sides share the source rate, so no conversion
                // happens and the source is used as is.
                if (dstSrate == 0)
                {   //Copy Feature to Feature from source
                    dstSrate = srcSrate;
                }

                int numBands = 1;
                // The band count is the little-endian 16-bit value at offset 0; a source shorter
                // than two bytes throws.
                numBands = System.BitConverter.ToUInt16(srcPayload, 0);
                if (numBands == 1) // Same type of Band config, hence just COpy the payload
                {
                    // dstPayload now refers to the same array as srcPayload, not a copy, so later
                    // writes to either show in both.
                    dstPayload = srcPayload;
                }
                else
                {
                    int nHeaderSize = 12;
                    if (boolSReql32kSrc && (dstSrate >= 32000))
                    {   //Copy from Feature to Voice
                        uint nSrcXOversLength = 0;
                        uint nDstXOversLength = 0;
                        switch (numBands)
                        {
                            case 2:
                                nSrcXOversLength = 97;
                                nDstXOversLength = 141;
                                break;
                            case 3:
                                nSrcXOversLength = 130;
                                nDstXOversLength = 222;
                                break;
                            case 4:
                                nSrcXOversLength = 163;
                                nDstXOversLength = 283;
                                break;
                            case 5:
                                nSrcXOversLength = 196;
                                nDstXOversLength = 344;
                                break;
                            // Band counts outside 2 to 5 have no layout sizes here, so the whole
                            // copy reports failure.
                            default:
                                return false;
                        }
                        List<byte> newSrcPayload = new List<byte>();
                        byte[] byteHeader = new byte[nHeaderSize];
                        Buffer.BlockCopy(srcPayload, 0, byteHeader, 0, byteHeader.Length);
                        newSrcPayload.AddRange(byteHeader);
                        // This count is in entries, not bytes; the crossover area that follows
                        // holds twice as many bytes.
                        newSrcPayload.AddRange(BitConverter.GetBytes(nDstXOversLength)); //Add one fourbyte number
                        byte[] byteSubBandStruct = new byte[2 + 64 * numBands];
                        // In the source, the sub-band block starts at offset 14, past the header
                        // and two more bytes.
                        Buffer.BlockCopy(srcPayload, nHeaderSize + 2, byteSubBandStruct, 0, byteSubBandStruct.Length);
                        newSrcPayload.AddRange(byteSubBandStruct);
                        // Counts the bytes after the source crossover area, which are carried over
                        // as they are. For 2 bands this is srcPayload.Length - 12 - 2 - 130 - 194.
                        // A source shorter than those 338 bytes makes this negative, and the
                        // allocation or copy throws.
                        int nSrcTrimmedNBytes = (int)(srcPayload.Length - byteHeader.Length - 2 - byteSubBandStruct.Length - nSrcXOversLength * 2);
                        // The new array starts zero-filled. Going from 97 to 141 entries leaves 88
                        // zero bytes between the copied crossovers and the trailing bytes. For 2
                        // bands the output is 12 + 4 + 130 + 282 + trimmed = 428 + trimmed bytes.
                        byte[] byteSrcXovArr = new byte[nDstXOversLength * 2 + nSrcTrimmedNBytes];
                        Buffer.BlockCopy(srcPayload, byteHeader.Length + 2 + byteSubBandStruct.Length, byteSrcXovArr, 0, (int)nSrcXOversLength * 2);
                        Buffer.BlockCopy(srcPayload, srcPayload.Length - nSrcTrimmedNBytes, byteSrcXovArr, byteSrcXovArr.Length - nSrcTrimmedNBytes, nSrcTrimmedNBytes);
                        newSrcPayload.AddRange(byteSrcXovArr); // consists of source's xover then trimmed contents
                        dstPayload = newSrcPayload.ToArray();
                    }
                    else if ((!boolSReql32kSrc) && dstSrate < 32000)
                    {
                        uint nSrcXOversLength = 0;
                        uint nDstXOversLength = 0;
                        switch (numBands)
                        {
                            case 2:
                                nSrcXOversLength = 141;
                                nDstXOversLength = 97;
                                break;
                            case 3:
                                nSrcXOversLength = 222;
                                nDstXOversLength = 130;
                                break;
                            case 4:
                                nSrcXOversLength = 283;
                                nDstXOversLength = 163;
                                break;
                            case 5:
                                nSrcXOversLength = 344;
                                nDstXOversLength = 196;
                                break;
                            default:
                                return false;
                        }
                        List<byte> newSrcPayload = new List<byte>();
                        byte[] byteHeader = new byte[nHeaderSize];
                        Buffer.BlockCopy(srcPayload, 0, byteHeader, 0, byteHeader.Length);
                        newSrcPayload.AddRange(byteHeader);
                        newSrcPayload.AddRange(BitConverter.GetBytes((ushort)nDstXOversLength)); //Add one twobyte number
                        byte[] byteSubBandStruct = new byte[2 + 64 * numBands];
                        Buffer.BlockCopy(srcPayload, nHeaderSize + 4, byteSubBandStruct, 0, byteSubBandStruct.Length);
                        newSrcPayload.AddRange(byteSubBandStruct);
                        int nSrcTrimmedNBytes = (int)(srcPayload.Length - byteHeader.Length - 4 - byteSubBandStruct.Length - nSrcXOversLength * 2);
                        byte[] byteSrcXovArr = new byte[nDstXOversLength * 2 + nSrcTrimmedNBytes];
                        // Only the first nDstXOversLength entries are kept. For 2 bands that is
                        // the first 194 of 282 crossover bytes; the rest is dropped.
                        Buffer.BlockCopy(srcPayload, byteHeader.Length + 4 + byteSubBandStruct.Length, byteSrcXovArr, 0, (int)nDstXOversLength * 2);
                        Buffer.BlockCopy(srcPayload, srcPayload.Length - nSrcTrimmedNBytes, byteSrcXovArr, byteSrcXovArr.Length - nSrcTrimmedNBytes, nSrcTrimmedNBytes);
                        newSrcPayload.AddRange(byteSrcXovArr); // consists of source's xover then trimmed contents
                        dstPayload = newSrcPayload.ToArray();
                    }
                    else
                    {   //Same contents, just use source
                        // dstPayload shares the source array here as well.
                        dstPayload = srcPayload;
                    }
                }
                return true;
            }
            else if (dstPayload.Length == srcPayload.Length)
            {
                Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// errorMesg is never set here, so a failed conversion reports only false.
        /// </summary>
        private bool CopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload, ref string errorMesg)
        {
            return HandleSpecialCaseForMBDRC(metaInfo.SourceIndices, metaInfo.DestinationIndices, srcPayload, ref dstPayload);
        }
        #endregion
    }
}

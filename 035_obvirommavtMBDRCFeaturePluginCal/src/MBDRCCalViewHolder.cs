/*
 * Wraps a calibration view holder for a dynamic range compression module and forwards nearly every
 * view call to it unchanged. Events from the inner holder are re-raised under this object as
 * sender. The constructor subscribes those handlers and Dispose removes them. Its own logic is
 * batch copy: for two module IDs it hands out a delegate that rewrites a source payload into the
 * destination layout. When the source and destination sample rates fall on opposite sides of 32000
 * Hz, it changes the gain and pass-time section sizes by band count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.ComponentModel.Composition;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Linq;
using System.Text;
using static obviro.mm.avt.UtilityLib.Tokens;

namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Presents the inner ICalViewsHolder's views, payloads and events as its own, and adds a copy
    /// routine for multi-band payloads moving between narrowband and wideband tables.
    /// </summary>
    internal class MBDRCCalViewHolder : IConfigurableCalViewsHolder, IWinformSpecViewHolder
    {
        private CALIBRATION_MODE _calMode;
        /// <summary>
        /// Every forwarding member relies on this being non-null. The constructor subscribes to its
        /// events at once, so passing null throws there.
        /// </summary>
        private ICalViewsHolder _calViewsHolder;
        /// <summary>
        /// Supplies the source sample rate from the view when the source indices yield none.
        /// </summary>
        private SpecViewController _specViewController;
        /// <summary>
        /// Module ID from construction; GetBatchCopyFunctionPointer checks it to decide whether a
        /// copy delegate is offered.
        /// </summary>
        private uint _moduleId;

        public string ModuleName
        {
            get
            {
                return _calViewsHolder.ModuleName;
            }
        }

        public void AddView(ICalViewController calViewController, string headerText)
        {
            _calViewsHolder.AddView(calViewController, headerText);
        }

        public void ClearAllViews()
        {
            _calViewsHolder.ClearAllViews();
        }

        public void SetErrorMessage(string errorMsg)
        {
            _calViewsHolder.SetErrorMessage(errorMsg);
        }

        public void Notification(string notificationName, NOTIFICAION_OP opcode, string msg = "")
        {
            _calViewsHolder.Notification(notificationName, opcode, msg);
        }

        public void SetHelpButtonVisibility(Visibility visibility)
        {
            _calViewsHolder.SetHelpButtonVisibility(visibility);
        }

        public ICalViewController GetSelectedCalViewController()
        {
            return _calViewsHolder.GetSelectedCalViewController();
        }

        public event Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs> OnCalViewTabSelectionChanged;

        public event Action<ICalViewsHolder, ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public event Action<string> OnHelpRequested;

        public ReadOnlyCollection<ICalViewController> CalViewControllersList
        {
            get
             {
                  return _calViewsHolder.CalViewControllersList;
              }
        }

        public Control GetCalibrationView()
        {
            return _calViewsHolder.GetCalibrationView();
        }

        public FPResult GetPayloadFromView(out IModuleData moduleData)
        {
            return _calViewsHolder.GetPayloadFromView(out moduleData);
        }

        public FPResult UpdatePayloadToView(IModuleData moduleData)
        {
            return _calViewsHolder.UpdatePayloadToView(moduleData);
        }

        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, IModuleData moduleData)
        {
            // The inner holder may implement only ICalViewsHolder. In that case the module
            // definition is not passed on and a default-constructed FPResult is returned, as in
            // the two methods below.
            IConfigurableCalViewsHolder viewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (viewHolder != null)
            {
                return viewHolder.UpdatePayloadToView(moduleDefinition, moduleData);
            }
            return new FPResult();
        }

        public FPResult RefreshPayloadToView(IModuleData moduleData)
        {
            IConfigurableCalViewsHolder viewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (viewHolder != null)
            {
                return viewHolder.RefreshPayloadToView(moduleData);
            }
            return new FPResult();
        }

        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            IConfigurableCalViewsHolder viewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (viewHolder != null)
            {
                return viewHolder.UpdateModuleDefinitionToView(moduleDefinition);
            }
            return new FPResult();
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _calViewsHolder.GetCalibrationViewStatus(out viewStatus);
        }

        public FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg)
        {
            return _calViewsHolder.SetDataComplete(isSetDataSuccess, errorMsg);
        }

        public FPResult GetSelectedIndiceInfo(out uint selectedIndice)
        {
            return _calViewsHolder.GetSelectedIndiceInfo(out selectedIndice);
        }

        public FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList)
        {
            return _calViewsHolder.GetBatchCopyAllowedPIDList(out pidList);
        }

        /// <summary>
        /// Gives CopyModuleData only for the audio V3 and RX voice V2 modules. For any other module
        /// ID it sets the out parameter to null but still returns a default FPResult, so callers
        /// must test the delegate, not the result.
        /// </summary>
        public FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData)
        {
            if ((_moduleId == Constants.MID_AUDIO_MBDRC_V3 || _moduleId == Constants.MID_RX_VOICE_MBDRC_V2))
            {
                fpCopyModuleData = new CopyModuleDataDelegate(CopyModuleData);
            }
            else
            {
                fpCopyModuleData = null;
            }

            return new FPResult();
        }

        /// <summary>
        /// Unsubscribes before disposing the inner holder, so an event raised during its teardown
        /// does not reach this wrapper's subscribers.
        /// </summary>
        public FPResult Dispose()
        {
            _calViewsHolder.OnCalibrationDataModified -= _calViewsHolder_OnCalibrationDataModified;
            _calViewsHolder.OnCalViewTabSelectionChanged -= _calViewsHolder_OnCalViewTabSelectionChanged;
            _calViewsHolder.OnHelpRequested -= _calViewsHolder_OnHelpRequested;

            return _calViewsHolder.Dispose();
        }

        /// <summary>
        /// Stores the collaborators first and then subscribes, so the handlers can never run with
        /// unset fields.
        /// </summary>
        public MBDRCCalViewHolder(CALIBRATION_MODE calMode, uint moduleId, ICalViewsHolder calViewsHolder, SpecViewController specViewController)
        {
            _calMode = calMode;
            _calViewsHolder = calViewsHolder;
            _specViewController = specViewController;
            _moduleId = moduleId;
            
            _calViewsHolder.OnCalibrationDataModified += _calViewsHolder_OnCalibrationDataModified;
            _calViewsHolder.OnCalViewTabSelectionChanged += _calViewsHolder_OnCalViewTabSelectionChanged;
            _calViewsHolder.OnHelpRequested += _calViewsHolder_OnHelpRequested;
        }

        /// <summary>
        /// Re-raises the inner holder's help request. With no subscriber the keyword is dropped.
        /// </summary>
        void _calViewsHolder_OnHelpRequested(string keyword)
        {
            if (OnHelpRequested != null)
            {
                OnHelpRequested(keyword);
            }
        }

        /// <summary>
        /// Passes the inner holder through as the sender, not this wrapper, so subscribers see the
        /// same sender whether or not they hold the wrapper.
        /// </summary>
        void _calViewsHolder_OnCalViewTabSelectionChanged(ICalViewsHolder calViewsHolder, CalViewTabSelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (OnCalViewTabSelectionChanged != null)
            {
                OnCalViewTabSelectionChanged(calViewsHolder, selectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Forwards the modified payload map keyed by interface ID without copying or changing it.
        /// </summary>
        void _calViewsHolder_OnCalibrationDataModified(ICalViewsHolder calViewsHolder, ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(calViewsHolder, calViewController, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Finds a sample rate from a table's index set, returning 0 when none is found. The MODULE
        /// key must be present, because the dictionary indexer throws KeyNotFoundException when it
        /// is missing. Only the four listed module IDs use the voice keys; all other modules read
        /// SAMPLERATE.
        /// </summary>
        private uint GetSamplerateMBDRC(Dictionary<CALTABLE_INDEX, uint> indices)
        {
            uint uiSourceSamplerate = 0;
            // MBDRCNB and MBDRCNBV05 need to search sample rate by index 15, MBDRCWB and MBDRCWBV05 search index 22 for its sample rate
            if (indices[CALTABLE_INDEX.MODULE] == 0x10EE6 /*MBDRC nb v5*/ || indices[CALTABLE_INDEX.MODULE] == 0x10F23 /* MBDRC nb v5 dynamic */ ||
                indices[CALTABLE_INDEX.MODULE] == 0x10EF2 /* MBDRC wb v5 */ || indices[CALTABLE_INDEX.MODULE] == 0x10EF3) /* MBDRC wb v5 dynamic */
            {
                //optional
                uint uiSourceAcdbID = 0;
                // TryGetValue leaves 0 when the key is absent, so an absent key and a stored 0
                // both fall through to the bandwidth lookup.
                indices.TryGetValue(CALTABLE_INDEX.VOICE_SAMPLERATE_RX, out uiSourceAcdbID);
                if (uiSourceAcdbID != 0)
                {
                    uiSourceSamplerate = uiSourceAcdbID;
                }
                else
                {
                    uint uiRCDBID = 0;
                    // The bandwidth ID is turned into text, mapped to a rate string by the
                    // utility, then parsed back to a number. If this key is also absent, the
                    // result stays 0.
                    if (indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out uiRCDBID))
                    {
                        uiSourceSamplerate = ConverterUtils.ConvertStringToUI32(UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(uiRCDBID)));
                    }
                }
            }
            else
            {
                uint index = 0;
                // A missing SAMPLERATE key gives 0, which callers treat as "unknown".
                indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out index);
                uiSourceSamplerate = index;
            }
            return uiSourceSamplerate;
        }

        /// <summary>
        /// Rebuilds srcPayload into dstPayload for batch copy and returns whether the copy took
        /// place. Only the destination's MBDRC config parameters for audio V3 or voice V2 are
        /// resized. Any other destination is copied byte for byte only when both arrays are already
        /// the same length.
        /// </summary>
        private bool HandleSpecialCaseForMBDRC(Dictionary<CALTABLE_INDEX, uint> srcIDList, Dictionary<CALTABLE_INDEX, uint> dstIDList, byte[] srcPayload, ref byte[] dstPayload)
        {
            uint uiSourceSamplerate = GetSamplerateMBDRC(srcIDList);
            // A zero rate means the indices did not resolve one, so the rate shown in the view is
            // used.
            if (uiSourceSamplerate == 0)
            {
                uiSourceSamplerate = _specViewController.GetSourceSamplerateFromView();
            }

            // A source below 32000 Hz counts as narrowband. For example 16000 counts as narrowband
            // and 48000 as wideband.
            bool isSourcePayloadNB = (uiSourceSamplerate < 32000) ? true : false;

            uint uiDestTID = 0;
            uint uiDestIID = 0;
            
            dstIDList.TryGetValue(CALTABLE_INDEX.PARAM, out uiDestTID);
            dstIDList.TryGetValue(CALTABLE_INDEX.MODULE, out uiDestIID);

            if (uiDestIID == Constants.MID_AUDIO_MBDRC_V3 || uiDestIID == Constants.MID_RX_VOICE_MBDRC_V2)
            {
                if (uiDestTID == Constants.PID_AUDIO_MBDRC_CONFIG_PARAM_V3 || uiDestTID == Constants.PID_VOICE_MBDRC_V2_CONFIG_PARAM)
                {
                    // When the destination rate is unknown, it takes the source rate. The two
                    // rates then fall on the same side of 32000, and the payload is copied
                    // unchanged by the final else branch.
                    uint uiDestSourceSamplerate = GetSamplerateMBDRC(dstIDList);
                    if (uiDestSourceSamplerate == 0)
                    {
                        uiDestSourceSamplerate = uiSourceSamplerate;
                    }

                    UInt16 nBands = 1;
                    if (uiDestTID == Constants.PID_VOICE_MBDRC_V2_CONFIG_PARAM)
                    {
                        // The band count is read from byte offset 4 in machine byte order. A
                        // single band needs no resizing.
                        nBands = BitConverter.ToUInt16(srcPayload, 4);
                        // if bands count is 1, directly copy payload, otherwise, resample Band Gn
                        if (nBands == 1)
                        {
                            dstPayload = srcPayload;
                        }
                        else
                        {
                            // header size 16 + (band gains + band passtime) : num of bands * 64
                            int intBand = 16 + 64 * nBands;
                            // Narrowband to wideband. Per band count, the source holds uGainNum
                            // 2-byte entries and the destination needs uPasstimeNum of them. Band
                            // counts outside 2 to 5 return false and leave dstPayload as it was.
                            if (isSourcePayloadNB && uiDestSourceSamplerate >= 32000)
                            {
                                // Band Gain number and Band PassTime number for upsampling based on band number
                                UInt16 uGainNum = 0;
                                UInt16 uPasstimeNum = 0;

                                switch (nBands)
                                {
                                    case 2:
                                        uGainNum = 0x61; // 97 Band Gain Numbers
                                        uPasstimeNum = 0x8D; //141 Band Pass Time Numbers
                                        break;
                                    case 3:
                                        uGainNum = 0x82; //130 Band Gain Numbers 
                                        uPasstimeNum = 0xDE; // 222 Band Pass Time Numbers
                                        break;
                                    case 4:
                                        uGainNum = 0xA3; //163 Band Gain Numbers
                                        uPasstimeNum = 0x11B; // 283 Band Pass Time Numbers
                                        break;
                                    case 5:
                                        uGainNum = 0xC4; // 196 Band Gain Numbers
                                        uPasstimeNum = 0x158; // 344 Band Pass Time Numbers
                                        break;
                                    default:
                                        // dstPayload is left untouched here, so the caller keeps
                                        // the destination's existing payload.
                                        return false; // user hasn't change the defalt payload, for safety, we should keep.
                                }

                                // Builds the result in order: the header and band block, a new
                                // 2-byte count, the resized entry block, then the unchanged tail.
                                List<byte> lAryDstPayload = new List<byte>();
                                byte[] aryHeaderBands = new byte[intBand];
                                Buffer.BlockCopy(srcPayload, 0, aryHeaderBands, 0, aryHeaderBands.Length);
                                lAryDstPayload.AddRange(aryHeaderBands);
                                // Replaces the source's own 2-byte count at offset intBand. The
                                // source count is skipped when the entries are read from intBand +
                                // 2.
                                lAryDstPayload.AddRange(BitConverter.GetBytes(uPasstimeNum));

                                // ilTabrem is the tail after the source entries. For example, with
                                // 2 bands intBand is 144, so ilTabrem is srcPayload.Length minus
                                // 144, minus 2, minus 194.
                                int ilTabrem = srcPayload.Length - intBand - 2 - uGainNum * 2;
                                // The entry block grows to uPasstimeNum entries. Source gains fill
                                // the front, the tail goes at the end, and the gap stays zero.
                                // With 2 bands that is 282 bytes, of which 88 stay zero, so the
                                // result is 88 bytes longer than the source.
                                byte[] Gains_PassTimes = new byte[uPasstimeNum * 2 + ilTabrem];
                                // copy band gains from src
                                Buffer.BlockCopy(srcPayload, intBand + 2, Gains_PassTimes, 0, uGainNum * 2);
                                // copy the padding data from src
                                Buffer.BlockCopy(srcPayload, srcPayload.Length - ilTabrem, Gains_PassTimes, Gains_PassTimes.Length - ilTabrem, ilTabrem);
                                
                                lAryDstPayload.AddRange(Gains_PassTimes);
  
                                dstPayload = lAryDstPayload.ToArray();
                            }
                            else if (!isSourcePayloadNB && uiDestSourceSamplerate < 32000)
                            {
                                UInt16 uiKeepGainNum = 0;
                                UInt16 uiKeepPasstimeNum = 0;
                                switch (nBands)
                                {
                                    case 2:
                                        uiKeepGainNum = 141; //97 Band Gain Numbers
                                        uiKeepPasstimeNum = 97; //141 Band Pass Time Numbers
                                        break;
                                    case 3:
                                        uiKeepGainNum = 222; //130 Band Gain Numbers 
                                        uiKeepPasstimeNum = 130; // 222 Band Pass Time Numbers 
                                        break;
                                    case 4:
                                        uiKeepGainNum = 283; //163 Band Gain Numbers
                                        uiKeepPasstimeNum = 163; // 283 Band Pass Time Numbers
                                        break;
                                    case 5:
                                        uiKeepGainNum = 344; // 196 Band Gain Numbers
                                        uiKeepPasstimeNum = 196; // 344 Band Pass Time Numbers
                                        break;
                                    default:
                                        return false;
                                }

                                List<byte> lAryDstPayload = new List<byte>();
                                byte[] aryHeaderBands = new byte[intBand];
                                Buffer.BlockCopy(srcPayload, 0, aryHeaderBands, 0, aryHeaderBands.Length);
                                lAryDstPayload.AddRange(aryHeaderBands);
                                // The smaller count is written as the new entry count.
                                lAryDstPayload.AddRange(BitConverter.GetBytes(uiKeepPasstimeNum));

                                // With 2 bands: ilTabrem is srcPayload.Length minus 144, minus 2,
                                // minus 282. The 194 kept entry bytes plus the tail make the
                                // result 88 bytes shorter than the source.
                                int ilTabrem = srcPayload.Length - intBand - 2 - uiKeepGainNum * 2;
                                byte[] Gains_PassTimes = new byte[uiKeepPasstimeNum * 2 + ilTabrem];
                                // copy data from src
                                Buffer.BlockCopy(srcPayload, intBand + 2, Gains_PassTimes, 0, uiKeepPasstimeNum * 2);
                                Buffer.BlockCopy(srcPayload, srcPayload.Length - ilTabrem, Gains_PassTimes, Gains_PassTimes.Length - ilTabrem, ilTabrem);

                                lAryDstPayload.AddRange(Gains_PassTimes);
                                dstPayload = lAryDstPayload.ToArray();
                            }
                            else
                            {
                                // Both rates are on the same side of 32000, so the layouts match
                                // and the source array itself is assigned.
                                dstPayload = srcPayload;
                            }
                        }
                    }
                    else if (uiDestTID == Constants.PID_AUDIO_MBDRC_CONFIG_PARAM_V3)
                    {
                        // For this table the band count is the second 4-byte header field, at byte offset 4.
                        nBands = BitConverter.ToUInt16(srcPayload, 4);
                        if (nBands == 1)
                        {
                            dstPayload = srcPayload;
                        }
                        else
                        {
                            // header:  only processing of Band Gains and Bands Pass time is needed = 3 * 4 bytes     Width of Packet Buffer + Num of Bands + Delay of Play back = 12 bytes
                            int intBand = 12;
                            // Same narrowband-to-wideband table as the voice branch. For example,
                            // with 3 bands the cutoff block is 194 bytes, the gains are 260 bytes
                            // read from offset 208, and ilTabrem is srcPayload.Length minus 468.
                            // The result is then 184 bytes longer.
                            if (isSourcePayloadNB && uiDestSourceSamplerate >= 32000)
                            {
                                UInt16 uGainNum = 0;
                                UInt16 uPasstimeNum = 0;
                                switch (nBands)
                                {
                                    case 2:
                                        uGainNum = 0x61; // 97 Band Gain Numbers
                                        uPasstimeNum = 0x8D; //141 Band Pass Time Numbers
                                        break;
                                    case 3:
                                        uGainNum = 0x82; //130 Band Gain Numbers 
                                        uPasstimeNum = 0xDE; // 222 Band Pass Time Numbers
                                        break;
                                    case 4:
                                        uGainNum = 0xA3; //163 Band Gain Numbers
                                        uPasstimeNum = 0x11B; // 283 Band Pass Time Numbers
                                        break;
                                    case 5:
                                        uGainNum = 0xC4; // 196 Band Gain Numbers
                                        uPasstimeNum = 0x158; // 344 Band Pass Time Numbers
                                        break;
                                    default:
                                        return false;
                                }
                                List<byte> lAryDstPayload = new List<byte>();
                                byte[] byDataHeader = new byte[intBand];
                                Buffer.BlockCopy(srcPayload, 0, byDataHeader, 0, byDataHeader.Length);
                                lAryDstPayload.AddRange(byDataHeader);
                                // padding data Current Parameter length
                                lAryDstPayload.AddRange(BitConverter.GetBytes(uPasstimeNum));
                                // padding data Band Cutoff Frequencies 
                                byte[] byBandCutoffFreqs = new byte[2 + 64 * nBands];
                                // The cutoff block is copied whole from offset 14, right after the
                                // skipped source count.
                                Buffer.BlockCopy(srcPayload, intBand + 2, byBandCutoffFreqs, 0, byBandCutoffFreqs.Length);
                                lAryDstPayload.AddRange(byBandCutoffFreqs);

                                int ilTabrem = srcPayload.Length - byDataHeader.Length - 2 - byBandCutoffFreqs.Length - uGainNum * 2;
                                // Source gains fill the front and the tail is placed at the end.
                                // The gap between them stays zero.
                                byte[] bands_gainspasstimes = new byte[uPasstimeNum * 2 + ilTabrem];
                                Buffer.BlockCopy(srcPayload, byDataHeader.Length + 2 + byBandCutoffFreqs.Length, bands_gainspasstimes, 0, uGainNum * 2);
                                Buffer.BlockCopy(srcPayload, srcPayload.Length - ilTabrem, bands_gainspasstimes, bands_gainspasstimes.Length - ilTabrem, ilTabrem);
                                //padding data band gains
                                lAryDstPayload.AddRange(bands_gainspasstimes);
  
                                dstPayload = lAryDstPayload.ToArray();
                            }
                            else if (!isSourcePayloadNB && uiDestSourceSamplerate < 32000)
                            {
                                UInt16 uiKeepGainNum = 0;
                                UInt16 uiKeepPasstimeNum = 0;
                                switch (nBands)
                                {
                                    case 2:
                                        uiKeepGainNum = 141; //97 Band Gain Numbers
                                        uiKeepPasstimeNum = 97; //141 Band Pass Time Numbers
                                        break;
                                    case 3:
                                        uiKeepGainNum = 222; //130 Band Gain Numbers 
                                        uiKeepPasstimeNum = 130; // 222 Band Pass Time Numbers 
                                        break;
                                    case 4:
                                        uiKeepGainNum = 283; //163 Band Gain Numbers
                                        uiKeepPasstimeNum = 163; // 283 Band Pass Time Numbers
                                        break;
                                    case 5:
                                        uiKeepGainNum = 344; // 196 Band Gain Numbers
                                        uiKeepPasstimeNum = 196; // 344 Band Pass Time Numbers
                                        break;
                                    default:
                                        return false;
                                }
                                List<byte> lAryDstPayload = new List<byte>();
                                byte[] byDataHeader = new byte[intBand];
                                Buffer.BlockCopy(srcPayload, 0, byDataHeader, 0, byDataHeader.Length);
                                lAryDstPayload.AddRange(byDataHeader);
                                // padding data  Current Parameter length
                                lAryDstPayload.AddRange(BitConverter.GetBytes(uiKeepPasstimeNum));
                                // padding data Band Cutoff Frequencies 
                                byte[] byBandCutoffFreqs = new byte[2 + 64 * nBands];
                                Buffer.BlockCopy(srcPayload, intBand + 2, byBandCutoffFreqs, 0, byBandCutoffFreqs.Length);
                                lAryDstPayload.AddRange(byBandCutoffFreqs);

                                // The tail size is measured after all uiKeepGainNum source
                                // entries, so the dropped entries are excluded from the result.
                                int ilTabrem = srcPayload.Length - byDataHeader.Length - 2 - byBandCutoffFreqs.Length - uiKeepGainNum * 2;
                                byte[] bands_gainspasstimes = new byte[uiKeepPasstimeNum * 2 + ilTabrem];
                                Buffer.BlockCopy(srcPayload, byDataHeader.Length + 2 + byBandCutoffFreqs.Length, bands_gainspasstimes, 0, uiKeepPasstimeNum * 2);
                                Buffer.BlockCopy(srcPayload, srcPayload.Length - ilTabrem, bands_gainspasstimes, bands_gainspasstimes.Length - ilTabrem, ilTabrem);
                                //padding data band gains
                                lAryDstPayload.AddRange(bands_gainspasstimes);
                                
                                dstPayload = lAryDstPayload.ToArray();
                            }
                            else
                            {
                                dstPayload = srcPayload;
                            }
                        }
                    }
                    // Reached after every resize or same-rate copy. Only an unsupported band count
                    // returns false earlier.
                    return true;
                }
            }

            // For other destinations, the source bytes are copied into the existing destination
            // array, and only when the lengths match. This needs dstPayload to be non-null.
            // Different lengths give false and leave the destination unchanged.
            if (dstPayload.Length == srcPayload.Length)
            {
                Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                return true;
            }

            return false;

        }

        /// <summary>
        /// Matches CopyModuleDataDelegate so GetBatchCopyFunctionPointer can hand it out. errorMesg
        /// is never set, so a false return comes with no message.
        /// </summary>
        private bool CopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload, ref string errorMesg)
        {
            return HandleSpecialCaseForMBDRC(metaInfo.SourceIndices, metaInfo.DestinationIndices, srcPayload, ref dstPayload);
        }

        /// <summary>
        /// Forwarded. Help requests the inner holder raises still reach subscribers through the
        /// handler subscribed in the constructor.
        /// </summary>
        public void ClearHelpRequestedFlag()
        {
            _calViewsHolder.ClearHelpRequestedFlag();
        }

        /// <summary>
        /// The inner holder raises the event, and this wrapper then re-raises it through
        /// _calViewsHolder_OnHelpRequested.
        /// </summary>
        public void RaiseHelpRequestedEvent(string keyword)
        {
            _calViewsHolder.RaiseHelpRequestedEvent(keyword);
        }
    }
}

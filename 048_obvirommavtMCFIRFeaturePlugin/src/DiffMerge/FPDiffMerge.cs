/*
 * Merges one multichannel FIR parameter payload from a source into a destination payload by
 * overriding BaseFPDiffMerge.MergeModuleData. The method picks a branch by parameter ID, and each
 * branch first compares the 4-byte version at the start of both payloads; it does nothing unless
 * the versions match. For the enable parameter, the source bytes after the version are copied over
 * the destination. For the two per-channel parameters, both payloads are expanded into
 * channel-number maps with ParseChannelMaskValues, and source values overwrite channels the
 * destination already has. The Optimize helpers then regroup channels into masked entries for a
 * new destination payload.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MC_FIR_FeaturePlugin.DiffMerge;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
	    #region Diff merge module IDs
		/// <summary>
		/// Module ID of the multichannel FIR module; same value as Utility.MID_AUDIO_MULTICHAN_FIR.
		/// </summary>
		public const uint MID_AUDIO_MULTICHAN_FIR = 0x10921;    
		#endregion
		
	    #region Diff merge parameter IDs
		/// <summary>
		/// Parameter IDs switched on in MergeModuleData; they equal Utility's AUDIO_FIR_*_PID
		/// values, so both classes read the same payloads.
		/// </summary>
		public const uint PID_AUDIO_MULTICHAN_FIR_ENABLE = 0x10922;
        public const uint PID_AUDIO_MULTICHAN_FIR_MAX_TAP_LENGTH = 0x10923;
        public const uint PID_AUDIO_MULTICHAN_FIR_CONFIG = 0x10924;		
		#endregion
	    
        /// <summary>
        /// Passes the plugin's interface definitions resource to the base class.
        /// </summary>
        public FPDiffMerge() : base(Properties.Resources.InterfaceDefinitions)
            { }

        /// <summary>
        /// Returns true only when the parameter ID is one of the three FIR parameters and both
        /// payloads carry the same version; otherwise it returns false and dstPayload is left as it
        /// was. dstPayload is passed by ref because the two per-channel branches replace it with a
        /// newly built array whose length can differ from the original.
        /// </summary>
        protected override bool MergeModuleData(IDiffMergeMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload)
        {
            uint paramId = metaInfo.ParamID;
            bool retVal = false;

            switch(paramId)
            {
                // Enable payload: 4-byte version followed by the enable data.
                case PID_AUDIO_MULTICHAN_FIR_ENABLE:
                    {
                        int srcDataStrPtr = 0;
                        uint srcParam_Version = BitConverter.ToUInt32(srcPayload, srcDataStrPtr);
                        // The destination version is read at the same offset 0, through the source
                        // cursor.
                        uint destParam_Version = BitConverter.ToUInt32(dstPayload, srcDataStrPtr);
                        srcDataStrPtr += 4;
                        // A version mismatch skips the merge and leaves retVal false.
                        if (srcParam_Version == destParam_Version)
                        {
                            //version in both files should be same to merge
                            Buffer.BlockCopy(srcPayload, srcDataStrPtr, dstPayload, srcDataStrPtr, srcPayload.Length - srcDataStrPtr);
                            retVal = true;
                        }
                        break;
                    }
                // Max tap length payload: version, 4-byte entry count, then 12-byte entries of
                // channel mask LSB word, channel mask MSB word and max tap length.
                case PID_AUDIO_MULTICHAN_FIR_MAX_TAP_LENGTH:
                    {
                        int srcDataStrPtr = 0;
                        uint srcParam_Version = BitConverter.ToUInt32(srcPayload, srcDataStrPtr);
                        uint destParam_Version = BitConverter.ToUInt32(dstPayload, srcDataStrPtr);
                        srcDataStrPtr += 4;
                        // Each payload gets its own cursor after the shared 4-byte version, since
                        // the two entry lists can differ in length.
                        int srcTotChPtr = srcDataStrPtr;
                        int dstTotChPtr = srcDataStrPtr;
                        if (srcParam_Version == destParam_Version)
                        {
                            uint num_fir_configs_src = BitConverter.ToUInt32(srcPayload, srcTotChPtr);
                            srcTotChPtr += 4;
                            uint num_fir_configs_dst = BitConverter.ToUInt32(dstPayload, dstTotChPtr);
                            dstTotChPtr += 4;
                            // A channel set in two entries of the same payload keeps the first
                            // entry's max tap length.
                            Dictionary<int, uint> srcChDic = new Dictionary<int, uint>();
                            // Each entry maps every channel in its 64-bit mask to its tap length,
                            // e.g. LSB 0x5 and MSB 0x1 with length 512 give channels 0, 2 and 32,
                            // each mapped to 512.
                            for (int configNum = 0; configNum < num_fir_configs_src; configNum++)
                            {
                                //parse channel masks and get actual values
                                int chanMaskLsb_src = BitConverter.ToInt32(srcPayload, srcTotChPtr);
                                srcTotChPtr += 4;
                                int chanMaskMsb_src = BitConverter.ToInt32(srcPayload, srcTotChPtr);
                                srcTotChPtr += 4;
                                uint fir_max_tap_length_src = BitConverter.ToUInt32(srcPayload, srcTotChPtr);
                                srcTotChPtr += 4;
                                List<int> channelVals = ParseChannelMaskValues(chanMaskLsb_src, chanMaskMsb_src);
                                foreach (int chanVal in channelVals)
                                {
                                    if (!srcChDic.ContainsKey(chanVal))
                                        srcChDic.Add(chanVal, fir_max_tap_length_src);
                                }
                            }
                            // The destination is expanded the same way so the two can be compared
                            // channel by channel.
                            Dictionary<int, uint> dstChDic = new Dictionary<int, uint>();
                            for (int configNum = 0; configNum < num_fir_configs_dst; configNum++)
                            {
                                //parse channel masks and get actual values
                                int chanMaskLsb_dst = BitConverter.ToInt32(dstPayload, dstTotChPtr);
                                dstTotChPtr += 4;
                                int chanMaskMsb_dst = BitConverter.ToInt32(dstPayload, dstTotChPtr);
                                dstTotChPtr += 4;
                                uint fir_max_tap_length_dst = BitConverter.ToUInt32(dstPayload, dstTotChPtr);
                                dstTotChPtr += 4;
                                List<int> channelVals = ParseChannelMaskValues(chanMaskLsb_dst, chanMaskMsb_dst);
                                foreach (int chanVal in channelVals)
                                {
                                    if (!dstChDic.ContainsKey(chanVal))
                                        dstChDic.Add(chanVal, fir_max_tap_length_dst);
                                }
                            }
                            //updating destination dictionary
                            foreach (int srcCh in srcChDic.Keys)
                            {
                                // Only channels the destination already has are updated; source
                                // channels it lacks are dropped, e.g. source {0:256, 5:128}
                                // against destination {0:512, 1:512} gives {0:256, 1:512}.
                                if (dstChDic.ContainsKey(srcCh))
                                {
                                    //updating dictionary
                                    dstChDic[srcCh] = srcChDic[srcCh];
                                }
                            }
                            //creating payload
                            byte[] optimizedPayload = OptimizeFirMaxTapLegPayload(dstChDic);

                            // The rebuilt payload puts the destination version, equal to the
                            // source version here, ahead of the regrouped entries.
                            List<byte> mergedPayload = new List<byte>();
                            mergedPayload.AddRange(BitConverter.GetBytes(destParam_Version));
                            mergedPayload.AddRange(optimizedPayload);
                            dstPayload = mergedPayload.ToArray();
                            retVal = true;
                        }
                        break;
                    }
                // Filter config payload: version, entry count, then variable-size entries of two
                // 4-byte channel masks, a 4-byte coefficient width, 2-byte Q factor, 2-byte tap
                // count, 4-byte delay and num_taps 4-byte coefficients.
                case PID_AUDIO_MULTICHAN_FIR_CONFIG:
                    {
                        int srcDataStrPtr = 0;
                        uint srcParam_Version = BitConverter.ToUInt32(srcPayload, srcDataStrPtr);
                        uint destParam_Version = BitConverter.ToUInt32(dstPayload, srcDataStrPtr);
                        srcDataStrPtr += 4;
                        int srcTotChPtr = srcDataStrPtr;
                        int dstTotChPtr = srcDataStrPtr;
                        if (srcParam_Version == destParam_Version)
                        {
                            uint num_fir_configs_src = BitConverter.ToUInt32(srcPayload, srcTotChPtr);
                            srcTotChPtr += 4;
                            uint num_fir_configs_dst = BitConverter.ToUInt32(dstPayload, dstTotChPtr);
                            dstTotChPtr += 4;
                            Dictionary<int, byte[]> srcChDic = new Dictionary<int, byte[]>();
                            for (int configNum = 0; configNum < num_fir_configs_src; configNum++)
                            {
                                //parse channel masks and get actual values
                                int chanMaskLsb_src = BitConverter.ToInt32(srcPayload, srcTotChPtr);
                                srcTotChPtr += 4;
                                int chanMaskMsb_src = BitConverter.ToInt32(srcPayload, srcTotChPtr);
                                srcTotChPtr += 4;
                                // Marks where the filter settings start, so everything after the
                                // masks can be copied as one block.
                                int fir_config_start_ptr = srcTotChPtr;
                                //Parse numTaps and get filter payload size
                                srcTotChPtr += 6;
                                // Six bytes past the masks is the tap count, after the 4-byte
                                // coefficient width and 2-byte Q factor.
                                ushort num_taps_src = BitConverter.ToUInt16(srcPayload, srcTotChPtr);
                                // Skips the tap count (2 bytes), the delay (4 bytes) and the
                                // coefficients to reach the next entry.
                                srcTotChPtr += 6 + num_taps_src * 4;
                                // 12 bytes of fixed fields plus 4 per tap, e.g. 3 taps give 24
                                // bytes.
                                int filterConfigSize = 12 + 4 * num_taps_src;

                                byte[] filterConfigInfo_src = new byte[filterConfigSize];
                                Buffer.BlockCopy(srcPayload, fir_config_start_ptr, filterConfigInfo_src, 0, filterConfigSize);

                                List<int> channelVals = ParseChannelMaskValues(chanMaskLsb_src, chanMaskMsb_src);
                                foreach (int chanVal in channelVals)
                                {
                                    // Every channel of one entry maps to the same array instance,
                                    // which OptimizeFirConfigPayload relies on to regroup them. A
                                    // channel that appears in two entries makes Add throw
                                    // ArgumentException.
                                    srcChDic.Add(chanVal, filterConfigInfo_src);
                                }
                            }
                            Dictionary<int, byte[]> dstChDic = new Dictionary<int, byte[]>();
                            for (int configNum = 0; configNum < num_fir_configs_dst; configNum++)
                            {
                                //parse channel masks and get actual values
                                int chanMaskLsb_dst = BitConverter.ToInt32(dstPayload, dstTotChPtr);
                                dstTotChPtr += 4;
                                int chanMaskMsb_dst = BitConverter.ToInt32(dstPayload, dstTotChPtr);
                                dstTotChPtr += 4;
                                int fir_config_start_ptr = dstTotChPtr;
                                dstTotChPtr += 6;
                                ushort num_taps_dst = BitConverter.ToUInt16(dstPayload, dstTotChPtr);
                                dstTotChPtr += 6 + num_taps_dst * 4;
                                int filterConfigSize = 12 + 4 * num_taps_dst;
                                byte[] filterConfigInfo_dst = new byte[filterConfigSize];
                                Buffer.BlockCopy(dstPayload, fir_config_start_ptr, filterConfigInfo_dst, 0, filterConfigSize);
                                List<int> channelVals = ParseChannelMaskValues(chanMaskLsb_dst, chanMaskMsb_dst);
                                foreach (int chanVal in channelVals)
                                {
                                    // Same mapping for the destination; each array here is a fresh
                                    // copy of that entry's bytes.
                                    dstChDic.Add(chanVal, filterConfigInfo_dst);
                                }
                            }
                            //updating destination dictionary
                            foreach (int srcCh in srcChDic.Keys)
                            {
                                // Source arrays replace destination arrays for shared channels
                                // only, so afterwards the channels of one destination entry can
                                // point to different instances.
                                if (dstChDic.ContainsKey(srcCh))
                                {
                                    //updating dictionary
                                    dstChDic[srcCh] = srcChDic[srcCh];
                                }
                            }
                            //creating payload
                            byte[] optimizedPayload = OptimizeFirConfigPayload(dstChDic);

                            // Prefixes the destination version to the regrouped entries to form
                            // the new payload.
                            List<byte> mergedPayload = new List<byte>();
                            mergedPayload.AddRange(BitConverter.GetBytes(destParam_Version));
                            mergedPayload.AddRange(optimizedPayload);
                            dstPayload = mergedPayload.ToArray();
                            retVal = true;
                        }
                        break;
                    }
            }
            // Parameter IDs other than the three FIR ones fall through the switch and report
            // false.
            return retVal;
        }

        /// <summary>
        /// Turns the two 32-bit halves of a channel mask into channel numbers in ascending order:
        /// bit i of the LSB word is channel i, and bit i of the MSB word is channel 32 + i. For
        /// example, LSB 0x80000001 and MSB 0x2 give 0, 31 and 33.
        /// </summary>
        private List<int> ParseChannelMaskValues(int chanMaskLsb, int chanMaskMsb)
        {
            List<int> chanVals = new List<int>();
            for (int i = 0; i < 32; i++)
            {
                // At i = 31, 1 << i is int.MinValue; the AND is still nonzero when that bit is
                // set, so channel 31 is found.
                int maskVal = chanMaskLsb & (1 << i);
                if (maskVal != 0)
                {
                    chanVals.Add(i);
                }
            }
            for (int i = 0; i < 32; i++)
            {
                int maskVal = chanMaskMsb & (1 << i);
                if (maskVal != 0)
                {
                    chanVals.Add(32 + i);
                }
            }
            return chanVals;
        }

        /// <summary>
        /// Inverts a channel-to-length map into one entry per distinct max tap length, whose mask
        /// covers all channels with that length. The result starts with the 4-byte entry count and
        /// has no version, because the caller prepends it. E.g. {0:512, 1:512, 33:256} gives count
        /// 2 and the entries (0x3, 0x0, 512) and (0x0, 0x2, 256).
        /// </summary>
        private byte[] OptimizeFirMaxTapLegPayload(Dictionary<int, uint> chan_maxTapLen_dic)
        {
            Dictionary<uint, List<int>> chanMaxTapLenDic = new Dictionary<uint, List<int>>();

            foreach (int chanNo in chan_maxTapLen_dic.Keys)
            {
                uint maxTapLen = chan_maxTapLen_dic[chanNo];
                if (!chanMaxTapLenDic.ContainsKey(maxTapLen))
                {
                    List<int> chanList = new List<int>();
                    chanList.Add(chanNo);
                    chanMaxTapLenDic.Add(maxTapLen, chanList);
                }
                else
                {
                    List<int> chanList = null;
                    chanMaxTapLenDic.TryGetValue(maxTapLen, out chanList);
                    if (!chanList.Contains(chanNo))
                    {
                        chanList.Add(chanNo);
                    }
                }
            }
            List<byte> payload = new List<byte>();
            int totalChannelFilterConfigs = chanMaxTapLenDic.Keys.Count;
            payload.AddRange(BitConverter.GetBytes(totalChannelFilterConfigs));
            foreach (uint maxTapLen in chanMaxTapLenDic.Keys)
            {
                List<int> chanList = chanMaxTapLenDic[maxTapLen];
                int chanMask_LSB = 0;
                int chanMask_MSB = 0;
                foreach (int chanNo in chanList)
                {
                    // Channels 32 to 63 set bit (channel − 32) of the MSB word; lower channels set
                    // their own bit in the LSB word.
                    if (chanNo > 31)
                        chanMask_MSB |= (1 << (chanNo - 32));
                    else
                        chanMask_LSB |= (1 << (chanNo));
                }
                payload.AddRange(BitConverter.GetBytes(chanMask_LSB));
                payload.AddRange(BitConverter.GetBytes(chanMask_MSB));
                payload.AddRange(BitConverter.GetBytes(maxTapLen));
            }
            return payload.ToArray();
        }

        /// <summary>
        /// Regroups channels by filter array for the config payload: it writes the count, then for
        /// each group its two masks followed by the array's bytes. The byte[] key uses reference
        /// equality, so channels share an entry only when they hold the same array instance, such
        /// as the channels of one destination entry that the source did not overwrite. Identical
        /// bytes in separate arrays stay separate entries.
        /// </summary>
        private byte[] OptimizeFirConfigPayload(Dictionary<int, byte[]> chan_payload_dic)
        {
            Dictionary<byte[], List<int>> chanFilterDic = new Dictionary<byte[], List<int>>();

            foreach (int chanNo in chan_payload_dic.Keys)
            {
                byte[] filter = chan_payload_dic[chanNo];
                if (!chanFilterDic.ContainsKey(filter))
                {
                    List<int> chanList = new List<int>();
                    chanList.Add(chanNo);
                    chanFilterDic.Add(filter, chanList);
                }
                else
                {
                    List<int> chanList = null;
                    chanFilterDic.TryGetValue(filter, out chanList);
                    if (!chanList.Contains(chanNo))
                    {
                        chanList.Add(chanNo);
                    }
                }
            }

            List<byte> payload = new List<byte>();
            int totalChannelFilterConfigs = chanFilterDic.Keys.Count;
            payload.AddRange(BitConverter.GetBytes(totalChannelFilterConfigs));
            foreach (byte[] filter in chanFilterDic.Keys)
            {
                List<int> chanList = chanFilterDic[filter];
                int chanMask_LSB = 0;
                int chanMask_MSB = 0;
                foreach (int chanNo in chanList)
                {
                    if (chanNo > 31)
                        chanMask_MSB |= (1 << (chanNo - 32));
                    else
                        chanMask_LSB |= (1 << (chanNo));
                }
                payload.AddRange(BitConverter.GetBytes(chanMask_LSB));
                payload.AddRange(BitConverter.GetBytes(chanMask_MSB));
                // The stored array already holds the full filter settings in wire order, so it is
                // appended unchanged.
                payload.AddRange(filter);
            }
            return payload.ToArray();
        }
        
    }

}

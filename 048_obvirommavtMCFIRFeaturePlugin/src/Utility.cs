/*
 * Converts the multichannel FIR parameter payloads between their packed wire form and per-channel
 * dictionaries. The Expand methods read a payload of version, entry count and channel-masked
 * entries, and give each channel number its own copy of the entry with a single-bit mask. The
 * Optimize methods do the reverse, grouping channels with equal settings back into one masked
 * entry behind the given version. ParsePayload runs the expansion over a map of parameter IDs to
 * payloads and builds an MC_FIR_Data, and GetOptimizedPayload turns such an object back into the
 * three payloads. audproc_fir_filter_cfg_t compares by settings and coefficients alone, which is
 * what lets the grouping merge channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin
{
    class Utility
    {
        /// <summary>
        /// Skips the version, then reads a 4-byte entry count and 12-byte entries into a
        /// channel-number map, taking channels 0 to 31 from the LSB word and 32 to 63 from the MSB
        /// word. Returns true on every path; a payload shorter than its count claims makes
        /// BitConverter throw instead.
        /// </summary>
        public static bool ExpandMaxTapLengthParam(byte[] payload, out Dictionary<uint, audproc_fir_max_tap_length_cfg_t> max_tap_length_param_dataSource)
        {
            bool bResult = true;
            max_tap_length_param_dataSource = new Dictionary<uint, audproc_fir_max_tap_length_cfg_t>();
            int startIndex = 0;
            startIndex += 4; //Skip param version
            uint totalChannelFilterConfigs = BitConverter.ToUInt32(payload, startIndex);
            startIndex += 4;
            // All entries are read first and expanded afterwards, in payload order.
            List<audproc_fir_max_tap_length_cfg_t> payload_config_dic = new List<audproc_fir_max_tap_length_cfg_t>();
            //Parsing and forming a dictionary in this format <Channel_mask, <fir_max_tap_length>>
            for (int i = 0; i < totalChannelFilterConfigs; i++)
            {
                uint ChanMask_Lsb = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                uint ChanMask_Msb = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                uint fir_max_tap_length = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                audproc_fir_max_tap_length_cfg_t configData = new audproc_fir_max_tap_length_cfg_t(ChanMask_Lsb,ChanMask_Msb,fir_max_tap_length);
                payload_config_dic.Add(configData);
            }

            foreach (audproc_fir_max_tap_length_cfg_t configData in payload_config_dic)
            {
                //Extracting chan mask values
                String stringValueLSB = Convert.ToString(configData.Channel_mask_lsb, 2);
                String stringValueMSB = Convert.ToString(configData.Channel_mask_msb, 2);

                for (int i = stringValueLSB.Length - 1, j = 0; i >= 0; i--, j++)
                {
                    if (stringValueLSB[i] == '1' && !max_tap_length_param_dataSource.ContainsKey((uint)j))
                    {
                        // Each channel gets its own single-bit mask. When two entries name the
                        // same channel, the first entry wins.
                        max_tap_length_param_dataSource.Add((uint)j, new audproc_fir_max_tap_length_cfg_t((uint)(Math.Pow(2, j)), 0, configData.fir_max_tap_length));
                    }
                }
                // MSB bits become channels j + 32 with a mask set only in the MSB word, e.g. MSB 1
                // gives channel 32 with masks (0, 1).
                for (int i = stringValueMSB.Length - 1, j = 0; i >= 0; i--, j++)
                {
                    if (stringValueMSB[i] == '1' && !max_tap_length_param_dataSource.ContainsKey((uint)(j + 32)))
                    {
                        max_tap_length_param_dataSource.Add((uint)(j + 32), new audproc_fir_max_tap_length_cfg_t(0, (uint)(Math.Pow(2, j)), configData.fir_max_tap_length));
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Same expansion for the filter config payload, whose entries hold two masks, a 4-byte
        /// coefficient width, a 2-byte Q factor, a 2-byte tap count, a 4-byte delay and num_taps
        /// signed 4-byte coefficients. The first entry naming a channel wins, and true is returned
        /// on every path.
        /// </summary>
        public static bool ExpandFirFilterConfigParam(byte[] payload, out Dictionary<uint, audproc_fir_filter_cfg_t> fir_filter_config_param_dataSource)
        {
            bool bResult = true;
            fir_filter_config_param_dataSource = new Dictionary<uint, audproc_fir_filter_cfg_t>();
            int startIndex = 0;
            startIndex += 4; //Skip param version
            uint totalChannelFilterConfigs = BitConverter.ToUInt32(payload, startIndex);
            startIndex += 4;
            List<audproc_fir_filter_cfg_t> payload_config_dic = new List<audproc_fir_filter_cfg_t>();
            //Parsing and forming a dictionary in this format <Channel_mask, <filer_config>>
            for (int i = 0; i < totalChannelFilterConfigs; i++)
            {
                uint ChanMask_Lsb = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                uint ChanMask_Msb = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                uint coef_width = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                ushort coef_Q_Factor = BitConverter.ToUInt16(payload, startIndex);
                startIndex += 2;
                ushort num_taps = BitConverter.ToUInt16(payload, startIndex);
                startIndex += 2;
                uint filter_delay_in_samples = BitConverter.ToUInt32(payload, startIndex);
                startIndex += 4;
                List<int> filter_coeffs = new List<int>();
                // The tap count read from the payload decides how many coefficients belong to this
                // entry and where the next entry starts.
                for (int j = 0; j < num_taps; j++)
                {
                    filter_coeffs.Add(BitConverter.ToInt32(payload, startIndex));
                    startIndex += 4;
                }
                audproc_fir_filter_cfg_t configData = new audproc_fir_filter_cfg_t(ChanMask_Lsb, ChanMask_Msb, coef_width, coef_Q_Factor, num_taps, filter_delay_in_samples, filter_coeffs);
                payload_config_dic.Add(configData);
            }

            foreach (audproc_fir_filter_cfg_t configData in payload_config_dic)
            {
                //Extracting chan mask values
                String stringValueLSB = Convert.ToString(configData.Channel_mask_lsb, 2);
                String stringValueMSB = Convert.ToString(configData.Channel_mask_msb, 2);

                for (int i = stringValueLSB.Length - 1, j = 0; i >= 0; i--, j++)
                {
                    if (stringValueLSB[i] == '1' && !fir_filter_config_param_dataSource.ContainsKey((uint)j))
                    {
                        // Each channel gets its own copy of the coefficient list, so editing one
                        // channel's coefficients does not change another's.
                        fir_filter_config_param_dataSource.Add((uint)j, new audproc_fir_filter_cfg_t((uint)(Math.Pow(2, j)), 0, configData.coef_width,
                            configData.coef_Q_Factor, configData.num_taps, configData.filter_delay_in_samples,
                            new List<int>(configData.filter_coeffs)));
                    }
                }
                for (int i = stringValueMSB.Length - 1, j = 0; i >= 0; i--, j++)
                {
                    if (stringValueMSB[i] == '1' && !fir_filter_config_param_dataSource.ContainsKey((uint)(j + 32)))
                    {
                        fir_filter_config_param_dataSource.Add((uint)(j + 32), new audproc_fir_filter_cfg_t(0, (uint)(Math.Pow(2, j)),
                            configData.coef_width, configData.coef_Q_Factor, configData.num_taps, configData.filter_delay_in_samples,
                            new List<int>(configData.filter_coeffs)));
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Groups channels by max tap length and writes the version, the entry count and one (LSB
        /// mask, MSB mask, length) entry per distinct length. Masks are rebuilt from the dictionary
        /// keys, not from the stored per-channel masks. E.g. {0:512, 1:512, 40:256} gives count 2
        /// with entries (0x3, 0, 512) and (0, 0x100, 256).
        /// </summary>
        public static bool OptimizeMaxTapLengthParamData(uint max_tap_length_param_version, 
            Dictionary<uint, audproc_fir_max_tap_length_cfg_t> max_tap_length_param_dataSource, out byte[] payload)
        {
            bool bResult = true;
            List<byte> mergedPayload = new List<byte>();
            uint totalChannelFilterConfigs = 0;
            Dictionary<uint, List<uint>> chan_config_dic = new Dictionary<uint, List<uint>>();

            //Reverse dictionary for easier conversion
            //firMaxTapLength as a key, list of channels as value
            foreach (uint i in max_tap_length_param_dataSource.Keys)
            {
                if (!chan_config_dic.ContainsKey(max_tap_length_param_dataSource[i].fir_max_tap_length))
                {
                    chan_config_dic.Add(max_tap_length_param_dataSource[i].fir_max_tap_length, new List<uint>());
                    // Counts distinct lengths, which is the entry count written after the version.
                    totalChannelFilterConfigs++;
                }
                chan_config_dic[max_tap_length_param_dataSource[i].fir_max_tap_length].Add(i);
            }

            mergedPayload.AddRange(BitConverter.GetBytes(max_tap_length_param_version));
            mergedPayload.AddRange(BitConverter.GetBytes(totalChannelFilterConfigs));
            foreach (uint fir_max_tap_length in chan_config_dic.Keys)
            {
                List<uint> chan_list = chan_config_dic[fir_max_tap_length];
                uint chanMask_LSB = 0;
                uint chanMask_MSB = 0;
                foreach (uint chanVal in chan_list)
                {
                    // Channels above 31 set bit (channel − 32) in the MSB word; the 1u shifts keep
                    // both words unsigned.
                    if (chanVal > 31u)
                        chanMask_MSB |= (1u << ((int)chanVal - 32));
                    else
                        chanMask_LSB |= (1u << (int)chanVal);
                }
                mergedPayload.AddRange(BitConverter.GetBytes(chanMask_LSB));
                mergedPayload.AddRange(BitConverter.GetBytes(chanMask_MSB));
                mergedPayload.AddRange(BitConverter.GetBytes(fir_max_tap_length));
            }

            payload = mergedPayload.ToArray();
            return bResult;
        }

        /// <summary>
        /// Groups channels whose filter settings are equal under audproc_fir_filter_cfg_t.Equals,
        /// which ignores channel masks. Channels expanded from one entry, or later set to identical
        /// values, are therefore written back as a single entry. Fields are written in the order
        /// ExpandFirFilterConfigParam reads them.
        /// </summary>
        public static bool OptimizeFirFilterConfigParamData(uint fir_filter_config_param_version, 
            Dictionary<uint, audproc_fir_filter_cfg_t> fir_filter_config_param_dataSource, out byte[] payload)
        {
            bool bResult = true;
            List<byte> mergedPayload = new List<byte>();
            uint totalChannelFilterConfigs = 0;
            // Keyed by the config objects, so lookups use the overridden Equals and GetHashCode
            // rather than reference identity.
            Dictionary<audproc_fir_filter_cfg_t, List<uint>> chan_config_dic = new Dictionary<audproc_fir_filter_cfg_t, List<uint>>();

            //Reverse dictionary for easier conversion
            //Channel config as key, list of channels as value
            foreach (uint i in fir_filter_config_param_dataSource.Keys)
            {
                audproc_fir_filter_cfg_t payload_config = fir_filter_config_param_dataSource[i];
                if (!chan_config_dic.ContainsKey(payload_config))
                {
                    chan_config_dic.Add(payload_config, new List<uint>());
                    totalChannelFilterConfigs++;
                }
                chan_config_dic[payload_config].Add(i);
            }
            mergedPayload.AddRange(BitConverter.GetBytes(fir_filter_config_param_version));
            mergedPayload.AddRange(BitConverter.GetBytes(totalChannelFilterConfigs));
            foreach (audproc_fir_filter_cfg_t filterConfig in chan_config_dic.Keys)
            {
                List<uint> chan_list = chan_config_dic[filterConfig];
                uint chanMask_LSB = 0;
                uint chanMask_MSB = 0;
                foreach (uint chanVal in chan_list)
                {
                    if (chanVal > 31u)
                        chanMask_MSB |= (1u << ((int)chanVal - 32));
                    else
                        chanMask_LSB |= (1u << (int)chanVal);
                }
                mergedPayload.AddRange(BitConverter.GetBytes(chanMask_LSB));
                mergedPayload.AddRange(BitConverter.GetBytes(chanMask_MSB));
                mergedPayload.AddRange(BitConverter.GetBytes(filterConfig.coef_width));
                // Q factor and tap count are ushort, so GetBytes writes 2 bytes for each, matching
                // the parse.
                mergedPayload.AddRange(BitConverter.GetBytes(filterConfig.coef_Q_Factor));
                // The tap count comes from the field and the coefficients from the list; both are
                // written as stored, and the parse reads as many coefficients as the tap count
                // says.
                mergedPayload.AddRange(BitConverter.GetBytes(filterConfig.num_taps));
                mergedPayload.AddRange(BitConverter.GetBytes(filterConfig.filter_delay_in_samples));
                foreach (var val in filterConfig.filter_coeffs)
                {
                    // Casting to uint keeps the same 32 bits, so negative coefficients come back
                    // unchanged through ToInt32.
                    var temp = (uint)val;
                    mergedPayload.AddRange(BitConverter.GetBytes(temp));
                }
            }
            payload = mergedPayload.ToArray();
            return bResult;
        }

        /// <summary>
        /// Expands each known parameter payload in the map and ignores other IDs. A parameter
        /// missing from the map leaves its version 0 and its data null in the result. Returns true
        /// on every path.
        /// </summary>
        internal static bool ParsePayload(Dictionary<uint, byte[]> PID_DataMap, out MC_FIR_Data mc_fir_data)
        {
            bool retVal = false;
            Dictionary<uint, audproc_fir_filter_cfg_t> fir_config_param_data = null;
            uint fir_config_param_version = 0;
            uint max_tap_length_param_version = 0;
            Dictionary<uint, audproc_fir_max_tap_length_cfg_t> max_tap_length_param_data = null;
            foreach (uint interfaceID in PID_DataMap.Keys)
            {
                switch (interfaceID)
                {
                    case AUDIO_FIR_ENABLE_PID:
                        {
                            byte[] payload = PID_DataMap[interfaceID];
                            // The enable payload holds the version at offset 0 and the flag at
                            // offset 4; only the value 1 counts as enabled.
                            int IsEnabled = BitConverter.ToInt32(payload, 4);
                            if (IsEnabled == 1)
                            {
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                            }
                        }
                        break;

                    case AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID:
                        {
                            byte[] payload = PID_DataMap[interfaceID];
                            // Versions are kept so the Optimize methods can write them back.
                            max_tap_length_param_version = BitConverter.ToUInt32(payload, 0);
                            ExpandMaxTapLengthParam(payload, out max_tap_length_param_data);
                        }
                        break;

                    case AUDIO_FIR_FILTER_CONFIG_PID:
                        {
                            byte[] payload = PID_DataMap[interfaceID];
                            fir_config_param_version = BitConverter.ToUInt32(payload, 0);
                            ExpandFirFilterConfigParam(payload, out fir_config_param_data);
                        }
                        break;
                }
            }
            mc_fir_data = new MC_FIR_Data(retVal,
                                                    max_tap_length_param_version,
                                                    max_tap_length_param_data,
                                                    fir_config_param_version,
                                                    fir_config_param_data);
            return true;
        }

        /// <summary>
        /// Builds the three payloads from an MC_FIR_Data. Both parameter dictionaries are
        /// enumerated, so neither may be null here.
        /// </summary>
        internal static void GetOptimizedPayload(MC_FIR_Data _mc_fir_data, out Dictionary<uint, byte[]> interfacesData)
        {
            interfacesData = new Dictionary<uint, byte[]>();

            // 8 zeroed bytes: the version stays 0, and bytes 4 to 7 hold 1 only when enabled, so a
            // disabled module gets all zeros.
            byte[] firEnablePayload = new byte[8];
            if (_mc_fir_data.IsEnabled)
            {
                Array.Copy(BitConverter.GetBytes(1), 0, firEnablePayload, 4, 4);
            }
            interfacesData.Add(AUDIO_FIR_ENABLE_PID, firEnablePayload);

            byte[] max_tap_length_param_payload = null;
            OptimizeMaxTapLengthParamData(_mc_fir_data.Max_tap_length_param_version,
                    _mc_fir_data.Max_tap_length_param_data, out max_tap_length_param_payload);
            
            interfacesData.Add(AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, max_tap_length_param_payload);

            byte[] fir_config_param_payload = null;
            OptimizeFirFilterConfigParamData(_mc_fir_data.Fir_config_param_version,
                    _mc_fir_data.Filter_config_param_data, out fir_config_param_payload);

            interfacesData.Add(AUDIO_FIR_FILTER_CONFIG_PID, fir_config_param_payload);
        }

        #region Multichannel FIR
        //Multichannel FIR
        public const uint AUDIO_FIR_ENABLE_PID = 0x010922;
        /// <summary>
        /// These IDs equal FPDiffMerge's MID and PID constants.
        /// </summary>
        public const uint AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID = 0x010923;
        public const uint AUDIO_FIR_FILTER_CONFIG_PID = 0x010924;
        public const uint MID_AUDIO_MULTICHAN_FIR = 0x010921;
        #endregion
    }

    /// <summary>
    /// Holds one max tap length entry: the two 32-bit halves of a 64-bit channel mask and the
    /// length. After expansion each instance has a single mask bit set.
    /// </summary>
    public class audproc_fir_max_tap_length_cfg_t
    {
        //Bitmask for the channel(s) to apply the filter
        internal uint Channel_mask_lsb;
        internal uint Channel_mask_msb;
        //FIR filter maximum tap length
        internal uint fir_max_tap_length;

        public audproc_fir_max_tap_length_cfg_t(uint Channel_mask_lsb, uint Channel_mask_msb, uint fir_max_tap_length)
        {
            this.Channel_mask_lsb = Channel_mask_lsb;
            this.Channel_mask_msb = Channel_mask_msb;
            this.fir_max_tap_length = fir_max_tap_length;
        }
    }
    /// <summary>
    /// Holds one filter config entry. Equality and hashing cover the scalar settings and
    /// coefficients but not the channel masks, so two channels with the same filter compare equal;
    /// the grouping in OptimizeFirFilterConfigParamData depends on this.
    /// </summary>
    public class audproc_fir_filter_cfg_t
    {
        //Bitmask for the channel(s) to apply the filter
        internal uint Channel_mask_lsb;
        internal uint Channel_mask_msb;
        //FIR filter coefficient width
        internal uint coef_width;
        //Q-factor of the FIR filter coefficients
        internal ushort coef_Q_Factor;
        //FIR number of filter taps
        internal ushort num_taps;
        //Lookahead delay of the FIR filter in number of samples
        internal uint filter_delay_in_samples;
        //Array of FIR filter coefficients
        internal List<int> filter_coeffs;

        public audproc_fir_filter_cfg_t(uint Channel_mask_lsb, uint Channel_mask_msb, uint coef_width, ushort coef_Q_Factor,
            ushort num_taps, uint filter_delay_in_samples, List<int> filter_coeffs)
        {
            this.Channel_mask_lsb = Channel_mask_lsb;
            this.Channel_mask_msb = Channel_mask_msb;
            this.coef_width = coef_width;
            this.coef_Q_Factor = coef_Q_Factor;
            this.num_taps = num_taps;
            this.filter_delay_in_samples = filter_delay_in_samples;
            this.filter_coeffs = filter_coeffs;
        }

        /// <summary>
        /// XOR of the four scalar fields: equal objects agree on all four, so they hash alike, and
        /// the coefficients are left to Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return coef_width.GetHashCode() ^ coef_Q_Factor.GetHashCode() ^ num_taps.GetHashCode() ^ filter_delay_in_samples.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            audproc_fir_filter_cfg_t configData = obj as audproc_fir_filter_cfg_t;
            if (configData == null)
            {
                return false;
            }
            if (coef_width != configData.coef_width)
                return false;
            if (coef_Q_Factor != configData.coef_Q_Factor)
                return false;
            if (num_taps != configData.num_taps)
                return false;
            if (filter_delay_in_samples != configData.filter_delay_in_samples)
                return false;
            // Both coefficient lists must be non-null; a length mismatch ends the comparison
            // early, otherwise coefficients are compared element by element in order.
            if (filter_coeffs.Count != configData.filter_coeffs.Count)
                return false;
            for (int i = 0; i < filter_coeffs.Count; i++)
            {
                if (filter_coeffs[i] != configData.filter_coeffs[i])
                    return false;
            }
            return true;
        }
    }
}

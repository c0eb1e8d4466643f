/*
 * Holds an enable flag and two dictionaries keyed by channel ID: maximum tap lengths and filter
 * configurations, each with a version number. The constructor keeps the given dictionaries without
 * copying them, and the version numbers can only be read after that. The tap-length dictionary
 * supplies the channel list and the per-channel limits, while SetInvFirData writes coefficients
 * into the filter configurations.
 */
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin
{
    public class MC_FIR_Data
    {
        bool enable;
        uint max_tap_length_param_version;
        Dictionary<uint, audproc_fir_max_tap_length_cfg_t> max_tap_length_param_data;
        Dictionary<uint, audproc_fir_filter_cfg_t> fir_filter_config_param_data;
        uint fir_config_param_version;

        public bool IsEnabled
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;

            }
        }

        

        public uint Max_tap_length_param_version
        {
            get
            {
                return max_tap_length_param_version;
            }
        }


        public Dictionary<uint, audproc_fir_max_tap_length_cfg_t> Max_tap_length_param_data
        {
            get
            {
                return max_tap_length_param_data;
            }
        }

        public uint Fir_config_param_version
        {
            get
            {
                return fir_config_param_version;
            }
        }


        public Dictionary<uint, audproc_fir_filter_cfg_t> Filter_config_param_data
        {
            get
            {
                return fir_filter_config_param_data;
            }
        }

        public MC_FIR_Data(bool enable,
            uint max_tap_length_param_version,
            Dictionary<uint, audproc_fir_max_tap_length_cfg_t> max_tap_length_param_data,
            uint fir_config_param_version,
            Dictionary<uint, audproc_fir_filter_cfg_t> fir_filter_config_param_data)
        {
            this.enable = enable;
            this.max_tap_length_param_version = max_tap_length_param_version;
            this.max_tap_length_param_data = max_tap_length_param_data;
            this.fir_config_param_version = fir_config_param_version;
            this.fir_filter_config_param_data = fir_filter_config_param_data;
        }

        /// <summary>
        /// Returns 0 when the tap-length dictionary is empty. Otherwise it indexes by the channel
        /// directly, so a channel missing from a non-empty dictionary throws KeyNotFoundException.
        /// </summary>
        internal uint GetFirMaxTapLength(uint selectedChannelID)
        {
            if (max_tap_length_param_data.Count == 0)
            { //no tap length config file is there
                return 0;
            }
            return max_tap_length_param_data[selectedChannelID].fir_max_tap_length;
        }

        /// <summary>
        /// Lists the keys of the tap-length dictionary in enumeration order. A null dictionary
        /// gives an empty list.
        /// </summary>
        internal List<uint> GetChannelIds()
        {
            List<uint> channalIds = new List<uint>();
            if (max_tap_length_param_data != null)
            {
                foreach (uint channelId in max_tap_length_param_data.Keys)
                {
                    channalIds.Add(channelId);
                }
            }
            return channalIds;
        }

        /// <summary>
        /// Channels with no filter configuration are ignored. For a known channel, the config
        /// fetched for it gets the coefficient count and a new list of the coefficients.
        /// </summary>
        internal void SetInvFirData(uint channel, int[] firCoeffs)
        {
            if (Filter_config_param_data.ContainsKey(channel))
            {
                audproc_fir_filter_cfg_t filterConfig = Filter_config_param_data[channel];
                // The count is cut to 16 bits, so 65536 coefficients would store 0.
                filterConfig.num_taps = (ushort)firCoeffs.Length;
                filterConfig.filter_coeffs = firCoeffs.ToList();
            }
        }

        /// <summary>
        /// Copies from the argument into this instance. Both dictionaries are shared by reference,
        /// not duplicated, and the two version numbers keep their own values.
        /// </summary>
        internal void CopyTo(MC_FIR_Data mc_fir_data)
        {
            this.IsEnabled = mc_fir_data.IsEnabled;
            this.fir_filter_config_param_data = mc_fir_data.fir_filter_config_param_data;
            this.max_tap_length_param_data = mc_fir_data.max_tap_length_param_data;
        }
    }
}

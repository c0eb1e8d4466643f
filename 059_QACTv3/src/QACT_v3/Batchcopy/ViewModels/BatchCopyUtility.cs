namespace QACT_v3.Batchcopy.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

    /// <summary>
    /// This class is a collection of methods used for calculation
    /// </summary>
    internal class BatchCopyUtility
    {
        /// <summary>
        /// Maps a table index to the text used as its prefix.
        /// </summary>
        private static Dictionary<TABLE_INDEX, string> tableIndexToStringMap = new Dictionary<TABLE_INDEX, string>()
        {
            { TABLE_INDEX.UNKNOWN, "Unknown" },
            { TABLE_INDEX.DEVICE, "Device" },
            { TABLE_INDEX.DEVICE_TX, "TxDevice" },
            { TABLE_INDEX.DEVICE_RX, "RxDevice" },
            { TABLE_INDEX.CODEC_PATH, "CodecPath" },
            { TABLE_INDEX.MODULE, "Block" },
            { TABLE_INDEX.PARAM, "Param" },
            { TABLE_INDEX.APPTYPE, "ApplicationType" },
            { TABLE_INDEX.SAMPLERATE, "Samplerate" },
            { TABLE_INDEX.SAMPLERATE_TX, "TxSampleRate" },
            { TABLE_INDEX.SAMPLERATE_RX, "RxSampleRate" },
            { TABLE_INDEX.NETWORK, "Network" },
            { TABLE_INDEX.AFE_SAMPLERATE_TX, "AFE_tx_sampleRate" },
            { TABLE_INDEX.AFE_SAMPLERATE_RX, "AFE_rx_sampleRate" },
            { TABLE_INDEX.VOICE_SAMPLERATE_TX, "tx_Voice_sampleRate" },
            { TABLE_INDEX.VOICE_SAMPLERATE_RX, "rx_Voice_sampleRate" },
            { TABLE_INDEX.AUD_VOL_STEP, "audvol_step" },
            { TABLE_INDEX.VOC_VOL_STEP, "vocvol_step" },
            { TABLE_INDEX.LSM_APPTYPE, "LSMApplicationType" },
            { TABLE_INDEX.VFSID, "FeatureSet" },
            { TABLE_INDEX.KEY, "Key" },
            { TABLE_INDEX.VOCODER_CLASS, "VocoderClass" },
            { TABLE_INDEX.VOICE_BANDWIDTH, "VoiceBandwidth" },
            { TABLE_INDEX.VOCODER, "Vocoder" },
            { TABLE_INDEX.BWE, "BBWE" },
            { TABLE_INDEX.OVER_SAMPLERATE, "OverSampleRate" },
            { TABLE_INDEX.CODEC_PATH_FREQ_PLAN, "CodecPathFreqPlan" },
            { TABLE_INDEX.CODEC_PATH_OVER_SAMPLERATE, "CodecPathOverSampleRate" },
            { TABLE_INDEX.CDSP_GAIN_TYPE, "CodecGainType" },
            { TABLE_INDEX.CDSP_GAIN_STEP, "CodecGainStep" },
            { TABLE_INDEX.INSTANCE, "Instance" }
        };

        /// <summary>
        /// Returns the prefix text for a table index.
        /// </summary>
        /// <param name="tableIndex">table index to look up.</param>
        /// <returns>the mapped text, or the enum name when no mapping exists.</returns>
        public static string GetPrefixText(TABLE_INDEX tableIndex)
        {
            // Looks the key up before reading it, so that a table index with no entry does not
            // throw a KeyNotFoundException.
            if (tableIndexToStringMap.ContainsKey(tableIndex))
            {
                return tableIndexToStringMap[tableIndex];
            }

            // Falls back to the enum member name, so a newly added index still gets a readable
            // prefix. A value that matches no member comes back as its number instead.
            return tableIndex.ToString();
        }

        /// <summary>
        /// Utility function computing the cartesian product of several sequences.
        /// </summary>
        /// <typeparam name="T">T data</typeparam>
        /// <param name="sequences">data to be checked.</param>
        /// <returns>return cartesian products of the selections, with each sequence being considered an alternate axis value.</returns>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(IEnumerable<IEnumerable<T>> sequences)
        {
            // Seeded with one empty combination so that folding with no sequences yields exactly
            // one empty result, not zero results. If any input sequence is empty, the product has
            // no combinations at all.
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            // Each step pairs every combination built so far with every item of the next sequence.
            // For example, {A,B} and {1,2,3} give 2 x 3 = 6 combinations, in input order. The
            // result is lazy, so each input sequence is enumerated again every time the result is
            // walked.
            return sequences.Aggregate(emptyProduct, (accumulator, sequence) => accumulator.SelectMany(accseq => sequence, (accseq, item) => accseq.Concat(new[] { item })));
        }               
    }
}

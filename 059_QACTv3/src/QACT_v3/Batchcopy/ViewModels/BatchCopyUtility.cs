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
            { TABLE_INDEX.TX_DEVICE, "TxDevice" },
            { TABLE_INDEX.RX_DEVICE, "RxDevice" },
            { TABLE_INDEX.CODEC_PATH, "CodecPath" },
            { TABLE_INDEX.BLOCK, "Block" },
            { TABLE_INDEX.PARAM, "Param" },
            { TABLE_INDEX.APPLICATION_TYPE, "ApplicationType" },
            { TABLE_INDEX.SAMPLE_RATE, "Samplerate" },
            { TABLE_INDEX.TX_SAMPLE_RATE, "TxSampleRate" },
            { TABLE_INDEX.RX_SAMPLE_RATE, "RxSampleRate" },
            { TABLE_INDEX.NETWORK, "Network" },
            { TABLE_INDEX.AFE_TX_SAMPLE_RATE, "AFE_tx_sampleRate" },
            { TABLE_INDEX.AFE_RX_SAMPLE_RATE, "AFE_rx_sampleRate" },
            { TABLE_INDEX.TX_VOICE_SAMPLE_RATE, "tx_Voice_sampleRate" },
            { TABLE_INDEX.RX_VOICE_SAMPLE_RATE, "rx_Voice_sampleRate" },
            { TABLE_INDEX.AUDVOL_STEP, "audvol_step" },
            { TABLE_INDEX.VOCVOL_STEP, "vocvol_step" },
            { TABLE_INDEX.LSM_APPLICATION_TYPE, "LSMApplicationType" },
            { TABLE_INDEX.FEATURE_SET, "FeatureSet" },
            { TABLE_INDEX.KEY, "Key" },
            { TABLE_INDEX.VOCODER_CLASS, "VocoderClass" },
            { TABLE_INDEX.VOICE_BANDWIDTH, "VoiceBandwidth" },
            { TABLE_INDEX.VOCODER, "Vocoder" },
            { TABLE_INDEX.BBWE, "BBWE" },
            { TABLE_INDEX.OVER_SAMPLE_RATE, "OverSampleRate" },
            { TABLE_INDEX.CODEC_PATH_FREQ_PLAN, "CodecPathFreqPlan" },
            { TABLE_INDEX.CODEC_PATH_OVER_SAMPLE_RATE, "CodecPathOverSampleRate" },
            { TABLE_INDEX.CODEC_GAIN_TYPE, "CodecGainType" },
            { TABLE_INDEX.CODEC_GAIN_STEP, "CodecGainStep" },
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

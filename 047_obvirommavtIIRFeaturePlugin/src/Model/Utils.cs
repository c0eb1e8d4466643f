/*
 * Turns a voice-bandwidth ID into a sampling rate and holds the default list of sampling rates.
 * SpecViewController uses both when it picks the rates to offer the spec view.
 */
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.IIRFeaturePlugin.Model
{
    static class Utils
    {
        /// <summary>
        /// Gets the sample rate from the specified voc_bandwidth id
        /// </summary>
        /// <param name="vocBandWidth"></param>
        /// <returns></returns>
        public static uint GetVoiceSampleRateBasedOnVoiceBandWidth(uint vocBandWidth)
        {
            // Any ID not listed in a case falls to the default of 8000. Examples: 18 maps to
            // 32000, 23 maps to 48000 and 3 maps to 8000.
            uint samplingRate = 8000;
            switch (vocBandWidth)
            {
                case 1:
                case 6:
                case 13:
                case 15:
                case 20:
                    {
                        samplingRate = 8000;
                        break;
                    }
                case 2:
                case 5:
                case 7:
                case 11:
                case 14:
                case 16:
                case 17:
                case 21:
                case 24:
                    {
                        samplingRate = 16000;
                        break;
                    }
                case 18:
                case 22:
                    {
                        samplingRate = 32000;
                        break;
                    }
                case 19:
                case 23:
                    {
                        samplingRate = 48000;
                        break;
                    }
                default:
                    {
                        samplingRate = 8000;
                        break;
                    }
            }

            return samplingRate;

        }

        /// <summary>
        /// A mutable static list of eleven rates, from 8000 to 192000. Callers that use it as a
        /// fallback receive this same instance, so any change made through one reference is seen by
        /// all later callers.
        /// </summary>
        public static List<uint> SupportedSamplingRates = new List<uint>() { 
            8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000, 96000, 192000
        };
    }
}

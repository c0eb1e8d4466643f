/*
 * Maps a voice bandwidth code to a sampling rate in Hz; SpecViewController calls it when a table
 * is indexed by voice bandwidth.
 */
namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.Model
{
    static class Utils
    {
        /// <summary>
        /// Listed codes map to 16000, 32000 or 48000. Any other code returns 8000, whether it is
        /// listed in the 8000 group or falls to default: for example, 3 returns 8000 and 22 returns
        /// 32000.
        /// </summary>
        public static uint GetVoiceSampleRateBasedOnVoiceBandWidth(uint vocBandWidth)
        {
            uint sampleRate = 8000;

            switch (vocBandWidth)
            {
                case 1:

                case 6:

                case 13:

                case 15:

                case 20:
                    sampleRate = 8000;
                    break;

                case 2:

                case 5:

                case 7:

                case 11:

                case 14:

                case 16:

                case 17:

                case 21:

                case 24:
                    sampleRate = 16000;
                    break;

                case 18:

                case 22:
                    sampleRate = 32000;
                    break;

                case 19:

                case 23:
                    sampleRate = 48000;
                    break;

                default:
                    sampleRate = 8000;
                    break;
            }

            return sampleRate;
        }
    }
}

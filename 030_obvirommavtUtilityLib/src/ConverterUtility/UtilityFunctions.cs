/*
 * Maps a voice bandwidth ID to a sampling rate in Hz and lists the fixed set of sampling-rate IDs
 * as text. The string entry point converts the ID with ConverterUtils, maps it through the uint
 * switch, and converts the rate back to an ID string.
 */
using System.Linq;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows;

namespace obviro.mm.avt.UtilityLib.ConverterUtility
{
    public static class UtilityFunctions
    {
        #region Voice Sampling Rate Utility Functions

        /// <summary>
        /// The result's string format comes entirely from ConverterUtils, so it matches whatever
        /// format ConvertIDStrToUInt32 accepts on the way in.
        /// </summary>
        public static string getVoiceSampleRate(string vocBandWidth)
        {
            uint sampleRate = GetVoiceSampleRateBasedOnVoiceBandWidth (ConverterUtils.ConvertIDStrToUInt32(vocBandWidth));
            string wVoiceSamplingRate = ConverterUtils.ConvertIDUInt32ToStr(sampleRate); 
            return wVoiceSamplingRate;            
        }

        public static uint GetVoiceSampleRateBasedOnVoiceBandWidth(uint vocBandWidth)
        {
            // The starting value and the default branch are both 8000, so any unlisted ID,
            // including 0, gives 8000 Hz rather than an error. For example, 0x12 gives 32000 and
            // 0x17 gives 48000.
            uint voiceSamplingRate = 8000;
            switch (vocBandWidth)
            {
                case 0x00000001:
                case 0x00000006:
                case 0x0000000D:
                case 0x0000000F:
                case 0x00000014:
                    voiceSamplingRate = 8000;
                    break;
                case 0x00000002:
                case 0x00000005:
                case 0x00000007:
                case 0x0000000B:
                case 0x0000000E:
                case 0x00000010:
                case 0x00000011:

                case 0x00000015:
                case 0x00000018:
                    voiceSamplingRate = 16000;
                    break;
                case 0x00000012:
                case 0x00000016:
                    voiceSamplingRate = 32000;
                    break;
                case 0x00000013:
                case 0x00000017:
                    voiceSamplingRate = 48000;
                    break;
                default:
                    voiceSamplingRate = 8000;
                    break;
            }
            return voiceSamplingRate;
        }

        /// <summary>
        /// Builds one constant string of eleven hex IDs joined by "|", with no separator after the
        /// last one. Splitting it on '|' therefore yields exactly eleven entries and no empty
        /// trailing item.
        /// </summary>
        public static string CollectAllSamplingRatesInRTC()
        {
            System.Text.StringBuilder tempStrBuilder = new StringBuilder();
            tempStrBuilder.Append("0x00001F40" + "|");
            tempStrBuilder.Append("0x00002B11" + "|");
            tempStrBuilder.Append("0x00002EE0" + "|");
            tempStrBuilder.Append("0x00003E80" + "|");
            tempStrBuilder.Append("0x00005622" + "|");
            tempStrBuilder.Append("0x00005DC0" + "|");
            tempStrBuilder.Append("0x00007D00" + "|");
            tempStrBuilder.Append("0x0000AC44" + "|");
            tempStrBuilder.Append("0x0000BB80" + "|");
            tempStrBuilder.Append("0x00017700" + "|");
            tempStrBuilder.Append("0x0002EE00");
            return tempStrBuilder.ToString();
        }
        #endregion
    }
}

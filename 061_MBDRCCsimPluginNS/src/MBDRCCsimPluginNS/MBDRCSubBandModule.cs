using System;

namespace MBDRCCsimPluginNS
{
    /// <summary>
    /// Conversions of the multi-band DRC sub-band parameters between the values the user edits
    /// (ms, dB, ratios) and the fixed-point words the DSP holds. A set function returns the DSP
    /// word (held in an Int32); the matching get function turns a word back into the UI value.
    /// Formats: delay Int16 samples, RMS averaging UL16Q16, hysterisis UL16Q14 (linear), makeup
    /// gain UL16Q12 (linear), expander minimum gain L32Q23 (dB), threshold L16Q7 (dB), expander
    /// slope L16Q8, compressor slope UL16Q16, attack and release UL32Q31. A slope is
    /// 1 - 1/ratio; an averaging, attack or release coefficient is 1 - exp(-1/(t * rate)), with
    /// t the time and rate the sampling rate divided by the down sample level.
    /// </summary>
    internal static class MBDRCSubBandModule
    {
        #region UI to DSP

        public static int drcUI_set_delay(double delayMs, double sampleRate)
        {
            return (int)Clamp(Math.Round(delayMs * sampleRate / 1000.0), short.MinValue, short.MaxValue);
        }

        public static int drcUI_set_rmsTAV(double rmsTavMs, double sampleRate)
        {
            return (int)Clamp(Math.Round(TimeToCoefficient(rmsTavMs, sampleRate) * 65536.0), 0, ushort.MaxValue);
        }

        public static int drcUI_set_hysterisis(double hysterisisDb)
        {
            return (int)Clamp(Math.Round(Math.Pow(10, hysterisisDb / 20.0) * 16384.0), 0, ushort.MaxValue);
        }

        public static int drcUI_set_makeup_gain(double gainDb)
        {
            return (int)Clamp(Math.Round(Math.Pow(10, gainDb / 20.0) * 4096.0), 0, ushort.MaxValue);
        }

        public static int drcUI_set_expa_min_gain(double minGainDb)
        {
            return (int)Clamp(Math.Round(minGainDb * 8388608.0), int.MinValue, int.MaxValue);
        }

        public static int drcUI_set_threshold(double thresholdDb)
        {
            return (int)Clamp(Math.Round(thresholdDb * 128.0), short.MinValue, short.MaxValue);
        }

        public static int drcUI_set_expa_ratio(double ratio)
        {
            return (int)Clamp(Math.Round(RatioToSlope(ratio) * 256.0), short.MinValue, short.MaxValue);
        }

        public static int drcUI_set_comp_ratio(double ratio)
        {
            return (int)Clamp(Math.Round(RatioToSlope(ratio) * 65536.0), 0, ushort.MaxValue);
        }

        public static uint drcUI_set_at_rt(double timeMs, double sampleRate, double downSampleLevel)
        {
            double rate = sampleRate / (downSampleLevel >= 1 ? downSampleLevel : 1);
            return (uint)Clamp(Math.Round(TimeToCoefficient(timeMs, rate) * 2147483648.0), 0, int.MaxValue);
        }

        #endregion

        #region DSP to UI

        public static double drcUI_get_delay(double delaySamples, double sampleRate)
        {
            return sampleRate > 0 ? delaySamples * 1000.0 / sampleRate : 0;
        }

        public static double drcUI_get_rmsTAV(double rmsTavUL16Q16, double sampleRate)
        {
            return CoefficientToTime(rmsTavUL16Q16 / 65536.0, sampleRate);
        }

        public static double drcUI_get_hysterisis(double hysterisisUL16Q14)
        {
            return LinearToDb(hysterisisUL16Q14 / 16384.0);
        }

        public static double drcUI_get_makeup_gain(double gainUL16Q12)
        {
            return LinearToDb(gainUL16Q12 / 4096.0);
        }

        public static double drcUI_get_expa_min_gain(double minGainL32Q23)
        {
            return minGainL32Q23 / 8388608.0;
        }

        public static double drcUI_get_threshold(double thresholdL16Q7)
        {
            return thresholdL16Q7 / 128.0;
        }

        public static double drcUI_get_expa_ratio(double slopeL16Q8)
        {
            return SlopeToRatio(slopeL16Q8 / 256.0);
        }

        public static double drcUI_get_comp_ratio(double slopeUL16Q16)
        {
            return SlopeToRatio(slopeUL16Q16 / 65536.0);
        }

        public static double drcUI_get_at_rt(double coefficientUL32Q31, double sampleRate, double downSampleLevel)
        {
            double rate = sampleRate / (downSampleLevel >= 1 ? downSampleLevel : 1);
            return CoefficientToTime(coefficientUL32Q31 / 2147483648.0, rate);
        }

        #endregion

        #region Helpers

        internal static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// A time of 0 (or no rate) gives the coefficient 1: no averaging.
        /// </summary>
        private static double TimeToCoefficient(double timeMs, double rate)
        {
            if (timeMs <= 0 || rate <= 0)
                return 1.0;
            return 1.0 - Math.Exp(-1000.0 / (timeMs * rate));
        }

        private static double CoefficientToTime(double coefficient, double rate)
        {
            if (coefficient >= 1.0 || coefficient <= 0 || rate <= 0)
                return 0;
            return -1000.0 / (rate * Math.Log(1.0 - coefficient));
        }

        private static double RatioToSlope(double ratio)
        {
            return ratio > 0 ? 1.0 - 1.0 / ratio : short.MinValue;
        }

        private static double SlopeToRatio(double slope)
        {
            return slope < 1.0 ? 1.0 / (1.0 - slope) : double.PositiveInfinity;
        }

        internal static double LinearToDb(double linear)
        {
            return linear > 0 ? 20.0 * Math.Log10(linear) : double.NegativeInfinity;
        }

        #endregion
    }
}

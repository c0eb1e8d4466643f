using System;
using System.Numerics;

namespace MBDRCCsimPluginNS
{
    /// <summary>
    /// Conversions of the MBDRC limiter parameters between the UI values and the DSP words, and
    /// the design of the crossover IIR filters. Formats: limiter threshold, hard threshold and
    /// makeup gain L32Q27 (linear from dB), gain coefficient L32Q15, delay and maximum wait L32Q15
    /// seconds (UI in ms), attack and release times UL32Q31 coefficients 1 - exp(-1/(t * rate)),
    /// attack and release coefficients UL32Q31.
    /// </summary>
    internal static class MBDRCLimiterModule
    {
        private const double Q15 = 32768.0;
        private const double Q27 = 134217728.0;
        private const double Q30 = 1073741824.0;
        private const double Q31 = 2147483648.0;

        public const int NUM_IIR_COEFFS = 10;

        #region UI to DSP

        public static int limUI_set_db_linear(double db)
        {
            return (int)MBDRCSubBandModule.Clamp(Math.Round(Math.Pow(10, db / 20.0) * Q27), int.MinValue, int.MaxValue);
        }

        public static int limUI_set_q15(double value)
        {
            return (int)MBDRCSubBandModule.Clamp(Math.Round(value * Q15), int.MinValue, int.MaxValue);
        }

        public static int limUI_set_time_q15(double timeMs)
        {
            return limUI_set_q15(timeMs / 1000.0);
        }

        public static uint limUI_set_coeff(double coefficient)
        {
            return (uint)MBDRCSubBandModule.Clamp(Math.Round(coefficient * Q31), 0, uint.MaxValue);
        }

        public static uint limUI_set_at_rt(double timeMs, double sampleRate)
        {
            return MBDRCSubBandModule.drcUI_set_at_rt(timeMs, sampleRate, 1);
        }

        #endregion

        #region DSP to UI

        public static double limUI_get_db_linear(double linearL32Q27)
        {
            return MBDRCSubBandModule.LinearToDb(linearL32Q27 / Q27);
        }

        public static double limUI_get_q15(double valueQ15)
        {
            return valueQ15 / Q15;
        }

        public static double limUI_get_time_q15(double timeQ15)
        {
            return timeQ15 / Q15 * 1000.0;
        }

        public static double limUI_get_coeff(double coefficientUL32Q31)
        {
            return coefficientUL32Q31 / Q31;
        }

        public static double limUI_get_at_rt(double coefficientUL32Q31, double sampleRate)
        {
            return MBDRCSubBandModule.drcUI_get_at_rt(coefficientUL32Q31, sampleRate, 1);
        }

        #endregion

        #region Crossover filter

        /// <summary>
        /// Designs the crossover at crossoverHz as a 5th-order Butterworth low pass split into two
        /// parallel all-pass branches (low = (A0 + A1) / 2, high = (A0 - A1) / 2). The poles of the
        /// bilinear-transformed prototype, ordered by their distance from the real axis, go to the
        /// branches in turn. The even stages are the second-order all-pass sections (a1, a2 each),
        /// the odd stages the first-order ones (a each); the coefficients follow in that order as
        /// L32Q30 words, the unused slots 0. Returns false for a frequency outside (0, rate / 2).
        /// </summary>
        public static bool mbdrc_iir_coeffs(double sampleRate, double crossoverHz, int[] coeffs, out uint evenStages, out uint oddStages)
        {
            evenStages = 0;
            oddStages = 0;
            if (sampleRate <= 0 || crossoverHz <= 0 || crossoverHz >= sampleRate / 2)
                return false;

            const int order = 5;
            double warped = 2.0 * sampleRate * Math.Tan(Math.PI * crossoverHz / sampleRate);
            // Analog poles in the left half plane with Im >= 0 (the conjugates are implied).
            Complex[] poles = new Complex[(order + 1) / 2];
            for (int k = 0; k < poles.Length; k++)
            {
                double angle = Math.PI * (2 * k + order + 1) / (2.0 * order);
                Complex s = warped * Complex.Exp(new Complex(0, angle));
                Complex z = (2.0 * sampleRate + s) / (2.0 * sampleRate - s);
                poles[poles.Length - 1 - k] = z;
            }
            Array.Sort(poles, (a, b) => Math.Abs(a.Imaginary).CompareTo(Math.Abs(b.Imaginary)));

            int index = 0;
            // Second-order sections first: every pole pair.
            for (int k = 0; k < poles.Length; k++)
            {
                if (Math.Abs(poles[k].Imaginary) < 1e-12)
                    continue;
                coeffs[index++] = ToQ30(-2.0 * poles[k].Real);
                coeffs[index++] = ToQ30(poles[k].Magnitude * poles[k].Magnitude);
                evenStages++;
            }
            for (int k = 0; k < poles.Length; k++)
            {
                if (Math.Abs(poles[k].Imaginary) >= 1e-12)
                    continue;
                coeffs[index++] = ToQ30(-poles[k].Real);
                oddStages++;
            }
            for (; index < coeffs.Length; index++)
            {
                coeffs[index] = 0;
            }
            return true;
        }

        private static int ToQ30(double value)
        {
            return (int)MBDRCSubBandModule.Clamp(Math.Round(value * Q30), int.MinValue, int.MaxValue);
        }

        #endregion
    }
}

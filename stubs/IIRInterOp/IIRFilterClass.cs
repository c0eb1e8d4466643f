// Stand-in for the IIRInterOp COM server's IIRFilterClass (the IIR filter math that the filter
// plug-ins 028, 046, 047 and 048 and the EQ view of 021 call), which can't be had here. Only the
// members that they call, computed from what they pass: a stage is six doubles b0, b1, b2, a0 (1),
// a1, a2 with the transfer function (b0 + b1 z^-1 + b2 z^-2) / (1 + a1 z^-1 + a2 z^-2); responses
// are in dB.
using System;
using System.Collections.Generic;

namespace IIRInterOp
{
    public class IIRFilterClass
    {
        /// <summary>
        /// Magnitude response in dB of the cascade of numStages stages (six values each), times
        /// gain, at numPoints frequencies spaced evenly from 0 Hz up to Nyquist (one per Hz when
        /// numPoints is half the rate).
        /// </summary>
        public void GetFreqRespForCoeffs(ref double[] coeffs, double gain, ref short numStages, int numPoints,
            double sampleRate, ref double[] resp, ref double[] freqHz)
        {
            for (int i = 0; i < numPoints; i++)
            {
                double f = i * (sampleRate / 2.0) / numPoints;
                double mag = Math.Abs(gain);
                for (int s = 0; s < numStages; s++)
                    mag *= StageMagnitude(coeffs, s * 6, f, sampleRate);
                freqHz[i] = f;
                resp[i] = 20.0 * Math.Log10(mag);
            }
        }

        /// <summary>
        /// Smooths a response to 1/order octave bands: band centres 1000 * 2^(k/order) Hz from the
        /// lowest given frequency up to Nyquist, each the mean gain of the points inside the band.
        /// Empty bands are left out; at most outFreq.Length bands are written.
        /// </summary>
        public void GetNthOctaveResp(uint sampleRate, int order, int numPoints, ref int[] freq, ref float[] amp,
            ref int outCount, ref int[] outFreq, ref float[] outAmp)
        {
            outCount = 0;
            if (order <= 0 || numPoints <= 0)
                return;
            int minFreq = int.MaxValue;
            for (int i = 0; i < numPoints; i++)
                minFreq = Math.Min(minFreq, freq[i]);
            double nyquist = sampleRate / 2.0;
            double halfBand = Math.Pow(2.0, 1.0 / (2.0 * order));
            int k = (int)Math.Floor(order * Math.Log(Math.Max(minFreq, 1) / 1000.0, 2.0)) - 1;
            for (; outCount < outFreq.Length; k++)
            {
                double centre = 1000.0 * Math.Pow(2.0, (double)k / order);
                if (centre > nyquist)
                    break;
                double lower = centre / halfBand, upper = centre * halfBand;
                double sum = 0;
                int count = 0;
                for (int i = 0; i < numPoints; i++)
                {
                    if (freq[i] >= lower && freq[i] < upper)
                    {
                        sum += amp[i];
                        count++;
                    }
                }
                if (count == 0)
                    continue;
                outFreq[outCount] = (int)Math.Round(centre);
                outAmp[outCount] = (float)(sum / count);
                outCount++;
            }
        }

        /// <summary>
        /// Picks up to numOut equalizer points from a response: frequencies spaced evenly on a log
        /// scale over the given range, each taking the gain of the nearest given point, rounded to
        /// significantDigits decimals.
        /// </summary>
        public void GetEQPoints(int numPoints, int significantDigits, int numOut, ref int[] freq, ref float[] gain,
            ref int outCount, ref int[] outFreq, ref float[] outGain)
        {
            outCount = 0;
            if (numPoints <= 0 || numOut <= 0)
                return;
            int count = Math.Min(Math.Min(numOut, numPoints), Math.Min(outFreq.Length, outGain.Length));
            double lo = Math.Log(Math.Max(freq[0], 1));
            double hi = Math.Log(Math.Max(freq[numPoints - 1], 1));
            int last = -1;
            for (int p = 0; p < count; p++)
            {
                double target = count == 1 ? Math.Exp(lo) : Math.Exp(lo + (hi - lo) * p / (count - 1));
                int best = 0;
                for (int i = 1; i < numPoints; i++)
                {
                    if (Math.Abs(freq[i] - target) < Math.Abs(freq[best] - target))
                        best = i;
                }
                if (best == last)
                    continue;
                last = best;
                outFreq[outCount] = freq[best];
                outGain[outCount] = (float)Math.Round(gain[best], Math.Max(0, Math.Min(15, significantDigits)));
                outCount++;
            }
        }

        /// <summary>
        /// One parametric band as fixed-point coefficients: filterType 1 is a low shelf (bass), 3 a
        /// high shelf (treble), 5 a peaking band. An even filterType is taken as the raw index, so 0
        /// is a low shelf and 2 a peaking band; the raw high-shelf index 1 is odd and so gives a low
        /// shelf. gain and preGain in dB. num gets b0, b1, b2 scaled by 2^(32 - shift), den gets a1,
        /// a2 scaled by 2^30, shift[0] the shift.
        /// </summary>
        public void calccoefsPEQ(double gainDb, int freq, double sampleRate, short filterType, float qFactor,
            int preGainDb, ref int[] num, ref int[] den, ref short[] shift)
        {
            int kind = (filterType % 2 == 1) ? (filterType - 1) / 2 : filterType;
            double[] c = Biquad(kind, gainDb, freq, sampleRate, qFactor <= 0 ? 0.707 : qFactor);
            double pre = Math.Pow(10.0, preGainDb / 20.0);
            double[] b = { c[0] * pre, c[1] * pre, c[2] * pre };
            short numShift = 0, zeroShift = 0;
            GetIIRShiftFactor(ref b, 3, ref num, ref zeroShift, ref numShift);
            den[0] = (int)(c[4] * (1 << 30));
            den[1] = (int)(c[5] * (1 << 30));
            if (den.Length > 2)
                den[2] = 0;
            shift[0] = numShift;
        }

        /// <summary>
        /// Fits numStages biquads to the target points (frequency in Hz, gain in dB): each stage is
        /// a peaking band placed where the cascade so far misses the target most. Writes six values
        /// per stage to coeffs and the response in dB at numRespPoints frequencies up to Nyquist.
        /// error is 0, or -1 for unusable input.
        /// </summary>
        public void DesignIIR(ref short numStages, double sampleRate, short numTargets, ref double[] targetFreq,
            ref double[] targetGain, int numRespPoints, ref double[] coeffs, ref double[] resp, ref double[] respFreq,
            ref short error)
        {
            if (numStages <= 0 || numTargets <= 0 || sampleRate <= 0)
            {
                error = -1;
                return;
            }
            var stages = new List<double[]>();
            for (int s = 0; s < numStages; s++)
            {
                int worst = -1;
                double worstErr = 0;
                for (int i = 0; i < numTargets; i++)
                {
                    double f = targetFreq[i];
                    if (f <= 0 || f >= sampleRate / 2)
                        continue;
                    double err = targetGain[i] - CascadeDb(stages, f, sampleRate);
                    if (Math.Abs(err) > Math.Abs(worstErr))
                    {
                        worstErr = err;
                        worst = i;
                    }
                }
                stages.Add(worst < 0 ? new double[] { 1, 0, 0, 1, 0, 0 }
                    : Biquad(2, worstErr, targetFreq[worst], sampleRate, 1.0));
            }
            for (int s = 0; s < stages.Count; s++)
                Array.Copy(stages[s], 0, coeffs, s * 6, 6);
            for (int i = 0; i < numRespPoints; i++)
            {
                respFreq[i] = i * (sampleRate / 2.0) / numRespPoints;
                resp[i] = CascadeDb(stages, respFreq[i], sampleRate);
            }
            error = 0;
        }

        /// <summary>
        /// Converts count numerator values to 32-bit fixed point with one shared shift: the smallest
        /// shift (at least 1) for which every value times 2^(32 - shift) fits in an int.
        /// </summary>
        public void GetIIRShiftFactor(ref double[] values, int count, ref int[] shifted, ref short zeroShift,
            ref short numShift)
        {
            double max = 0;
            for (int i = 0; i < count; i++)
                max = Math.Max(max, Math.Abs(values[i]));
            short shift = 1;
            while (shift < 31 && max * Math.Pow(2, 32 - shift) > int.MaxValue)
                shift++;
            for (int i = 0; i < count; i++)
                shifted[i] = (int)(values[i] * Math.Pow(2, 32 - shift));
            zeroShift = 0;
            numShift = shift;
        }

        /// <summary>
        /// Magnitude response in dB of the cascade of numStages stages (six values each) plus
        /// gainDb, at numPoints frequencies spaced evenly from 0 Hz up to Nyquist.
        /// </summary>
        public void GetGainFromCoeffs(ref double[] coeffs, double gainDb, ref short numStages, int numPoints,
            double sampleRate, ref double[] resp, ref double[] freqHz)
        {
            GetFreqRespForCoeffs(ref coeffs, Math.Pow(10.0, gainDb / 20.0), ref numStages, numPoints, sampleRate,
                ref resp, ref freqHz);
        }

        /// <summary>
        /// One stage of the coefficient form (filterType 0 high pass, 1 peaking, 2 low pass, other
        /// types pass through) as fixed point: num gets b0, b1, b2 and den a1, a2, each scaled by
        /// 2^(31 - shift), with the smallest shift (at least 1) that makes all five fit. The
        /// pre-gain is applied apart from the stages (the caller's master gain), so it is not
        /// folded into the coefficients.
        /// </summary>
        public void TranslateStagePEQ(short filterType, double gainDb, int sampleRate, int freq, float qFactor,
            float preGainDb, ref int[] num, ref int[] den, ref short shift)
        {
            double q = qFactor <= 0 ? 0.707 : qFactor;
            double[] c;
            switch (filterType)
            {
                case 0: c = SecondOrder(1, freq, sampleRate, q); break;
                case 1: c = Biquad(2, gainDb, freq, sampleRate, q); break;
                case 2: c = SecondOrder(0, freq, sampleRate, q); break;
                default: c = new double[] { 1, 0, 0, 1, 0, 0 }; break;
            }
            ToFixedPoint(c, num, den, ref shift);
        }

        /// <summary>
        /// One stage of the settings form, in the same fixed point as TranslateStagePEQ. filterType:
        /// 0 bypass; 1 to 6 first order low pass, high pass, all pass, low shelf, high shelf, tilt;
        /// 7 to 12 the same in second order; 13 peaking. A tilt has -gain/2 dB at 0 Hz and
        /// +gain/2 dB at Nyquist. Q is used by the second order types only; the pre-gain is applied
        /// apart from the stages.
        /// </summary>
        public void TranslateStageMMEQ(short filterType, double gainDb, int sampleRate, int freq, float qFactor,
            float preGainDb, ref int[] num, ref int[] den, ref short shift)
        {
            double q = qFactor <= 0 ? 0.707 : qFactor;
            double v = Math.Pow(10.0, gainDb / 20.0);
            double k = Math.Tan(Math.PI * Math.Min(Math.Max(freq, 1), sampleRate / 2.0 - 1) / sampleRate);
            double[] c;
            switch (filterType)
            {
                case 1: c = FirstOrder(k, k, k); break;
                case 2: c = FirstOrder(k, 1, -1); break;
                case 3: c = FirstOrder(k, k - 1, k + 1); break;
                case 4: c = FirstOrder(k, 1 + v * k, v * k - 1); break;
                case 5: c = FirstOrder(k, v + k, k - v); break;
                case 6: c = Scale(FirstOrder(k, v + k, k - v), 1 / Math.Sqrt(v)); break;
                case 7: c = SecondOrder(0, freq, sampleRate, q); break;
                case 8: c = SecondOrder(1, freq, sampleRate, q); break;
                case 9: c = SecondOrder(2, freq, sampleRate, q); break;
                case 10: c = Biquad(0, gainDb, freq, sampleRate, q); break;
                case 11: c = Biquad(1, gainDb, freq, sampleRate, q); break;
                case 12: c = Scale(Biquad(1, gainDb, freq, sampleRate, q), 1 / Math.Sqrt(v)); break;
                case 13: c = Biquad(2, gainDb, freq, sampleRate, q); break;
                default: c = new double[] { 1, 0, 0, 1, 0, 0 }; break;
            }
            ToFixedPoint(c, num, den, ref shift);
        }

        /// <summary>
        /// The reverse of TranslateStagePEQ: from b0, b1, b2 (num) and a1, a2 (den) in fixed point
        /// with the given shift, the stage's frequency, Q and (peaking only) gain. preGainDb gets
        /// the stage's own pass level (at 0 Hz, at Nyquist for a high pass), which is 0 dB for a
        /// stage that TranslateStagePEQ made. Other filter types leave the values as they are.
        /// </summary>
        public void ReverseStagePEQ(short filterType, ref double gainDb, int sampleRate, ref int freq, ref float qFactor,
            ref float preGainDb, int[] num, int[] den, short shift)
        {
            if (filterType < 0 || filterType > 2)
                return;
            double scale = Math.Pow(2, 31 - shift);
            double b0 = num[0] / scale, b1 = num[1] / scale, b2 = num[2] / scale;
            double a1 = den[0] / scale, a2 = den[1] / scale;
            // All three types share the denominator (1 + a1 z^-1 + a2 z^-2) of an audio EQ biquad
            // whose unnormalised a0 is 2 / (1 + a2).
            double a0 = 2.0 / (1 + a2);
            double cw = Math.Max(-1, Math.Min(1, -a1 / (1 + a2)));
            double w0 = Math.Acos(cw);
            double level = filterType == 0 ? (b0 - b1 + b2) / (1 - a1 + a2) : (b0 + b1 + b2) / (1 + a1 + a2);
            preGainDb = (float)(20.0 * Math.Log10(Math.Abs(level)));
            double alpha;
            if (filterType == 1)
            {
                // Peaking: alpha / A = a0 - 1 and alpha * A = b0 * a0 - 1 once the level is taken out.
                double alphaOverA = a0 - 1, alphaTimesA = b0 / level * a0 - 1;
                double a = Math.Sqrt(alphaTimesA / alphaOverA);
                alpha = Math.Sqrt(alphaTimesA * alphaOverA);
                gainDb = 40.0 * Math.Log10(a);
            }
            else
            {
                alpha = a0 - 1;
                gainDb = 0;
            }
            freq = (int)Math.Round(w0 * sampleRate / (2 * Math.PI));
            qFactor = (float)(Math.Sin(w0) / (2 * alpha));
        }

        // b0, b1, b2 into num and a1, a2 into den, scaled by 2^(31 - shift); den[2] is not used.
        private static void ToFixedPoint(double[] c, int[] num, int[] den, ref short shift)
        {
            double max = 0;
            foreach (int i in new[] { 0, 1, 2, 4, 5 })
                max = Math.Max(max, Math.Abs(c[i]));
            short s = 1;
            while (s < 31 && max * Math.Pow(2, 31 - s) > int.MaxValue)
                s++;
            double scale = Math.Pow(2, 31 - s);
            num[0] = (int)Math.Round(c[0] * scale);
            num[1] = (int)Math.Round(c[1] * scale);
            num[2] = (int)Math.Round(c[2] * scale);
            den[0] = (int)Math.Round(c[4] * scale);
            den[1] = (int)Math.Round(c[5] * scale);
            if (den.Length > 2)
                den[2] = 0;
            shift = s;
        }

        // First order bilinear stage (n0 + n1 z^-1) / ((1 + k) + (k - 1) z^-1) with k = tan(w0 / 2).
        private static double[] FirstOrder(double k, double n0, double n1)
        {
            double a0 = 1 + k;
            return new[] { n0 / a0, n1 / a0, 0.0, 1.0, (k - 1) / a0, 0.0 };
        }

        // Audio EQ second order low pass (kind 0), high pass (1) or all pass (2), normalised to a0 = 1.
        private static double[] SecondOrder(int kind, double freq, double sampleRate, double q)
        {
            double w0 = 2 * Math.PI * freq / sampleRate;
            double cw = Math.Cos(w0), alpha = Math.Sin(w0) / (2 * q);
            double a0 = 1 + alpha;
            double b0, b1, b2;
            if (kind == 0)
            {
                b0 = (1 - cw) / 2; b1 = 1 - cw; b2 = b0;
            }
            else if (kind == 1)
            {
                b0 = (1 + cw) / 2; b1 = -(1 + cw); b2 = b0;
            }
            else
            {
                b0 = 1 - alpha; b1 = -2 * cw; b2 = 1 + alpha;
            }
            return new[] { b0 / a0, b1 / a0, b2 / a0, 1.0, -2 * cw / a0, (1 - alpha) / a0 };
        }

        private static double[] Scale(double[] c, double factor)
        {
            c[0] *= factor;
            c[1] *= factor;
            c[2] *= factor;
            return c;
        }

        private static double StageMagnitude(double[] c, int o, double f, double sampleRate)
        {
            double w = 2 * Math.PI * f / sampleRate;
            double cos1 = Math.Cos(w), sin1 = Math.Sin(w), cos2 = Math.Cos(2 * w), sin2 = Math.Sin(2 * w);
            double a0 = c[o + 3] == 0 ? 1 : c[o + 3];
            double nr = c[o] + c[o + 1] * cos1 + c[o + 2] * cos2, ni = -(c[o + 1] * sin1 + c[o + 2] * sin2);
            double dr = a0 + c[o + 4] * cos1 + c[o + 5] * cos2, di = -(c[o + 4] * sin1 + c[o + 5] * sin2);
            return Math.Sqrt((nr * nr + ni * ni) / (dr * dr + di * di));
        }

        private static double CascadeDb(List<double[]> stages, double f, double sampleRate)
        {
            double db = 0;
            foreach (double[] s in stages)
                db += 20.0 * Math.Log10(StageMagnitude(s, 0, f, sampleRate));
            return db;
        }

        // Audio EQ biquads (kind 0 low shelf, 1 high shelf, otherwise peaking), normalised to a0 = 1.
        private static double[] Biquad(int kind, double gainDb, double freq, double sampleRate, double q)
        {
            double A = Math.Pow(10.0, gainDb / 40.0);
            double w0 = 2 * Math.PI * freq / sampleRate;
            double cw = Math.Cos(w0), alpha = Math.Sin(w0) / (2 * q);
            double b0, b1, b2, a0, a1, a2;
            if (kind == 0 || kind == 1)
            {
                double sq = 2 * Math.Sqrt(A) * alpha;
                double sign = kind == 0 ? 1 : -1;
                b0 = A * ((A + 1) - sign * (A - 1) * cw + sq);
                b1 = sign * 2 * A * ((A - 1) - sign * (A + 1) * cw);
                b2 = A * ((A + 1) - sign * (A - 1) * cw - sq);
                a0 = (A + 1) + sign * (A - 1) * cw + sq;
                a1 = -sign * 2 * ((A - 1) + sign * (A + 1) * cw);
                a2 = (A + 1) + sign * (A - 1) * cw - sq;
            }
            else
            {
                b0 = 1 + alpha * A;
                b1 = -2 * cw;
                b2 = 1 - alpha * A;
                a0 = 1 + alpha / A;
                a1 = -2 * cw;
                a2 = 1 - alpha / A;
            }
            return new[] { b0 / a0, b1 / a0, b2 / a0, 1.0, a1 / a0, a2 / a0 };
        }
    }
}

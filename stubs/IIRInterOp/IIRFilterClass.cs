// Stand-in for the IIRInterOp COM server's IIRFilterClass (the IIR filter math that the filter
// plug-ins 028, 046, 047 and 048 call), which can't be had here. Only the members that they call,
// computed from what they pass: a stage is six doubles b0, b1, b2, a0 (1), a1, a2 with the
// transfer function (b0 + b1 z^-1 + b2 z^-2) / (1 + a1 z^-1 + a2 z^-2); responses are in dB.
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
        /// One parametric band as fixed-point coefficients: filterType 1 (or 0 in the raw index form)
        /// is a low shelf (bass), 3 (or 1) a high shelf (treble), 5 (or 2) a peaking band; gain and
        /// preGain in dB. num gets b0, b1, b2 scaled by 2^(32 - shift), den gets a1, a2 scaled by 2^30,
        /// shift[0] the shift.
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

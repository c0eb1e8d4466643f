// Stand-in for the FIRInterOp COM server's FIRFilterClass (the FIR filter math that the filter
// plug-ins 028 and 048 call), which can't be had here. Only the members that they call, computed
// from what they pass: a linear-phase frequency-sampling design with a Hamming window, and the
// magnitude response in dB.
using System;

namespace FIRInterOp
{
    public class FIRFilterClass
    {
        /// <summary>
        /// Designs numTaps coefficients whose magnitude follows the numPoints target points
        /// (frequency in Hz ascending from 0 to Nyquist, gain in dB, linear between points).
        /// designGain gets the scale that the caller applies to every coefficient (1 here), and
        /// status 0, or 1 for unusable input.
        /// </summary>
        public void FirDesign(int numTaps, short numPoints, double sampleRate, ref double[] freq, ref double[] gainDb,
            ref double[] coeffs, ref double designGain, ref short status)
        {
            designGain = 1.0;
            if (numTaps <= 0 || numPoints < 2 || sampleRate <= 0)
            {
                status = 1;
                return;
            }
            int grid = 1024;
            while (grid < 4 * numTaps)
                grid *= 2;
            double nyquist = sampleRate / 2.0;
            var mag = new double[grid + 1];
            for (int k = 0; k <= grid; k++)
                mag[k] = Math.Pow(10.0, Interpolate(freq, gainDb, numPoints, nyquist * k / grid) / 20.0);
            double centre = (numTaps - 1) / 2.0;
            for (int n = 0; n < numTaps; n++)
            {
                double sum = mag[0] + mag[grid] * Math.Cos(Math.PI * (n - centre));
                for (int k = 1; k < grid; k++)
                    sum += 2 * mag[k] * Math.Cos(Math.PI * k * (n - centre) / grid);
                double window = numTaps == 1 ? 1.0 : 0.54 - 0.46 * Math.Cos(2 * Math.PI * n / (numTaps - 1));
                coeffs[n] = sum / (2.0 * grid) * window;
            }
            status = 0;
        }

        /// <summary>
        /// Per coefficient, the left shifts that bring it into [-1, 1) (zero when already inside),
        /// and the largest and smallest coefficient in Q14.
        /// </summary>
        public void GetFIRShiftFactor(ref double[] coeffs, short numTaps, ref int[] shiftFactor, ref short globalMax,
            ref short globalMin)
        {
            double max = double.MinValue, min = double.MaxValue;
            for (int i = 0; i < numTaps; i++)
            {
                int shift = 0;
                for (double v = Math.Abs(coeffs[i]); v >= 1.0 && shift < 31; v /= 2)
                    shift++;
                shiftFactor[i] = shift;
                max = Math.Max(max, coeffs[i]);
                min = Math.Min(min, coeffs[i]);
            }
            globalMax = ToQ14(max);
            globalMin = ToQ14(min);
        }

        /// <summary>
        /// Magnitude response in dB at numPoints frequencies spaced sampleRate / numPoints apart
        /// from 0 Hz (one per Hz when numPoints is the rate; the points above Nyquist mirror the
        /// ones below).
        /// </summary>
        public void FirFreqencyResponse2(ref double[] coeffs, short numTaps, int numPoints, double sampleRate,
            ref double[] resp, ref double[] freq)
        {
            for (int i = 0; i < numPoints; i++)
            {
                double f = i * sampleRate / numPoints;
                double w = 2 * Math.PI * f / sampleRate;
                double re = 0, im = 0;
                for (int n = 0; n < numTaps; n++)
                {
                    re += coeffs[n] * Math.Cos(w * n);
                    im -= coeffs[n] * Math.Sin(w * n);
                }
                freq[i] = f;
                resp[i] = 20.0 * Math.Log10(Math.Sqrt(re * re + im * im));
            }
        }

        private static double Interpolate(double[] freq, double[] gain, int count, double f)
        {
            if (f <= freq[0])
                return gain[0];
            for (int i = 1; i < count; i++)
            {
                if (f <= freq[i])
                {
                    double span = freq[i] - freq[i - 1];
                    return span <= 0 ? gain[i] : gain[i - 1] + (gain[i] - gain[i - 1]) * (f - freq[i - 1]) / span;
                }
            }
            return gain[count - 1];
        }

        private static short ToQ14(double v)
        {
            return (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(v * (1 << 14))));
        }
    }
}

// Stand-in for the inv_FIR_designer_COMInterOp COM server's InvFIRDesigner (the inverse FIR
// designer engine that 048's InverseFIRDesignerInstance calls), which can't be had here. Only the
// members that 048 calls, computed from what it passes: the device response is estimated from the
// played white noise and its recording (averaged cross spectra), and a regularised inverse of it,
// limited to the configured gain range inside the Start..Stop band, is designed as a linear-phase
// FIR of InvFirLen taps. Error values: 0 success, 1 a call before the data it needs, 2 bad input.
using System;

namespace inv_FIR_designer_COMInterOp
{
    public class InvFIRDesigner
    {
        private const int ERR_NONE = 0, ERR_NOT_READY = 1, ERR_INPUT = 2;

        private uint _maxWavDataLen;
        private int _numFreqPoints;
        private double _sampleRate;
        private double[] _origRe, _origIm;
        private double[] _invCoeffs;
        private double _start, _stop, _maxGain, _minGain, _regularization;
        private ushort _invFirLen;
        private bool _designed;

        /// <summary>
        /// Sizes the engine. 048 sizes it for 20 seconds at the recording's rate, so the rate is
        /// taken as maxWavDataLen / 20; numFreqPoints is the number of frequency bins from 0 Hz to
        /// just below Nyquist.
        /// </summary>
        public void InitializeLibrary(uint maxWavDataLen, uint numFreqPoints, ref int error)
        {
            if (maxWavDataLen == 0 || numFreqPoints == 0 || (numFreqPoints & (numFreqPoints - 1)) != 0)
            {
                error = ERR_INPUT;
                return;
            }
            _maxWavDataLen = maxWavDataLen;
            _numFreqPoints = (int)numFreqPoints;
            _sampleRate = maxWavDataLen / 20.0;
            _origRe = _origIm = null;
            _designed = false;
            error = ERR_NONE;
        }

        /// <summary>
        /// Takes the played noise and the recording and estimates the device response H = Sxy / Sxx
        /// over Hann-windowed half-overlapping segments of twice numFreqPoints samples.
        /// </summary>
        public void SetRecordedWhiteNoise(uint noiseLen, ref double[] noise, uint recordedLen, ref double[] recorded,
            ref int error)
        {
            if (_numFreqPoints == 0)
            {
                error = ERR_NOT_READY;
                return;
            }
            int segment = 2 * _numFreqPoints;
            int length = (int)Math.Min(Math.Min(noiseLen, recordedLen), _maxWavDataLen);
            if (noise == null || recorded == null || length < segment)
            {
                error = ERR_INPUT;
                return;
            }
            var sxyRe = new double[segment];
            var sxyIm = new double[segment];
            var sxx = new double[segment];
            var xr = new double[segment];
            var xi = new double[segment];
            var yr = new double[segment];
            var yi = new double[segment];
            for (int startIdx = 0; startIdx + segment <= length; startIdx += segment / 2)
            {
                for (int n = 0; n < segment; n++)
                {
                    double w = 0.5 - 0.5 * Math.Cos(2 * Math.PI * n / segment);
                    xr[n] = noise[startIdx + n] * w;
                    yr[n] = recorded[startIdx + n] * w;
                    xi[n] = yi[n] = 0;
                }
                Fft(xr, xi, false);
                Fft(yr, yi, false);
                for (int k = 0; k < segment; k++)
                {
                    // Y * conj(X)
                    sxyRe[k] += yr[k] * xr[k] + yi[k] * xi[k];
                    sxyIm[k] += yi[k] * xr[k] - yr[k] * xi[k];
                    sxx[k] += xr[k] * xr[k] + xi[k] * xi[k];
                }
            }
            _origRe = new double[segment];
            _origIm = new double[segment];
            for (int k = 0; k < segment; k++)
            {
                double d = sxx[k] > 0 ? sxx[k] : double.Epsilon;
                _origRe[k] = sxyRe[k] / d;
                _origIm[k] = sxyIm[k] / d;
            }
            _designed = false;
            error = ERR_NONE;
        }

        /// <summary>
        /// Sets the design limits (band in Hz, gains and offset in dB) and designs the inverse FIR.
        /// The offset is not used in the design; it is left to the caller.
        /// </summary>
        public void SetInvFIRConfigData(double start, double stop, double maxGain, double minGain, double offset,
            double regularizationStrength, ushort invFirLen, ref int error)
        {
            if (_origRe == null)
            {
                error = ERR_NOT_READY;
                return;
            }
            if (invFirLen == 0 || stop <= start || maxGain < minGain || regularizationStrength < 0)
            {
                error = ERR_INPUT;
                return;
            }
            _start = start;
            _stop = stop;
            _maxGain = maxGain;
            _minGain = minGain;
            _regularization = regularizationStrength;
            _invFirLen = invFirLen;
            DesignInverse();
            _designed = true;
            error = ERR_NONE;
        }

        public void GetOrigTimeDomainCoeffs(ref double[] coeffs, ref uint len, ref int error)
        {
            if (_origRe == null)
            {
                error = ERR_NOT_READY;
                return;
            }
            ImpulseResponse(_origRe, _origIm, ref coeffs, ref len);
            error = ERR_NONE;
        }

        public void GetCompTimeDomainCoeffs(ref double[] coeffs, ref uint len, ref int error)
        {
            double[] re, im;
            if (!Compensated(out re, out im))
            {
                error = ERR_NOT_READY;
                return;
            }
            ImpulseResponse(re, im, ref coeffs, ref len);
            error = ERR_NONE;
        }

        public void GetOrigFreqDomainResp(ref double[] mag, ref uint magLen, ref double[] phase, ref uint phaseLen,
            ref double[] freq, ref uint freqLen, ref int error)
        {
            if (_origRe == null)
            {
                error = ERR_NOT_READY;
                return;
            }
            FrequencyResponse(_origRe, _origIm, ref mag, ref magLen, ref phase, ref phaseLen, ref freq, ref freqLen);
            error = ERR_NONE;
        }

        public void GetCompFreqDomainResp(ref double[] mag, ref uint magLen, ref double[] phase, ref uint phaseLen,
            ref double[] freq, ref uint freqLen, ref int error)
        {
            double[] re, im;
            if (!Compensated(out re, out im))
            {
                error = ERR_NOT_READY;
                return;
            }
            FrequencyResponse(re, im, ref mag, ref magLen, ref phase, ref phaseLen, ref freq, ref freqLen);
            error = ERR_NONE;
        }

        public void GetInvFIRTimeDomainCoeffs(ref double[] coeffs, ref uint len, ref int error)
        {
            if (!_designed)
            {
                error = ERR_NOT_READY;
                return;
            }
            len = Math.Min(Math.Min(len, (uint)coeffs.Length), (uint)_invCoeffs.Length);
            Array.Copy(_invCoeffs, coeffs, (int)len);
            error = ERR_NONE;
        }

        public void GetInvFIRFreqDomainResp(ref double[] mag, ref uint magLen, ref double[] phase, ref uint phaseLen,
            ref double[] freq, ref uint freqLen, ref int error)
        {
            double[] re, im;
            if (!InverseSpectrum(out re, out im))
            {
                error = ERR_NOT_READY;
                return;
            }
            FrequencyResponse(re, im, ref mag, ref magLen, ref phase, ref phaseLen, ref freq, ref freqLen);
            error = ERR_NONE;
        }

        /// <summary>
        /// The inverse FIR in fixed point: each tap times 2^qFactor, rounded and saturated to a
        /// signed coeffWidth-bit value.
        /// </summary>
        public void GetDspFIRConfig_32(uint coeffWidth, ushort qFactor, ushort firLen, ref int[] coeffs, ref int error)
        {
            if (!_designed)
            {
                error = ERR_NOT_READY;
                return;
            }
            for (int i = 0; i < firLen && i < coeffs.Length; i++)
                coeffs[i] = (int)Fixed(i, coeffWidth == 0 || coeffWidth > 32 ? 32 : coeffWidth, qFactor);
            error = ERR_NONE;
        }

        public void GetDspFIRConfig_16(uint coeffWidth, ushort qFactor, ushort firLen, ref short[] coeffs, ref int error)
        {
            if (!_designed)
            {
                error = ERR_NOT_READY;
                return;
            }
            for (int i = 0; i < firLen && i < coeffs.Length; i++)
                coeffs[i] = (short)Fixed(i, coeffWidth == 0 || coeffWidth > 16 ? 16 : coeffWidth, qFactor);
            error = ERR_NONE;
        }

        public void Close()
        {
            _origRe = _origIm = null;
            _invCoeffs = null;
            _designed = false;
            _numFreqPoints = 0;
        }

        private long Fixed(int tap, uint width, ushort qFactor)
        {
            double value = tap < _invCoeffs.Length ? _invCoeffs[tap] : 0.0;
            long max = (1L << (int)(width - 1)) - 1, min = -(1L << (int)(width - 1));
            return Math.Max(min, Math.Min(max, (long)Math.Round(value * Math.Pow(2, qFactor))));
        }

        // Target magnitude of the inverse: |H| / (|H|^2 + beta) with H normalised to its mean power in
        // the band, in dB limited to [minGain, maxGain] inside the band and 0 dB outside it.
        private void DesignInverse()
        {
            int segment = _origRe.Length;
            double bandPower = 0;
            int bandCount = 0;
            for (int k = 0; k <= segment / 2; k++)
            {
                double f = k * _sampleRate / segment;
                if (f >= _start && f <= _stop)
                {
                    bandPower += _origRe[k] * _origRe[k] + _origIm[k] * _origIm[k];
                    bandCount++;
                }
            }
            double norm = bandCount > 0 && bandPower > 0 ? Math.Sqrt(bandPower / bandCount) : 1.0;
            var targetDb = new double[segment / 2 + 1];
            for (int k = 0; k <= segment / 2; k++)
            {
                double f = k * _sampleRate / segment;
                if (f < _start || f > _stop)
                    continue;
                double h = Math.Sqrt(_origRe[k] * _origRe[k] + _origIm[k] * _origIm[k]) / norm;
                double inv = h / (h * h + _regularization);
                double db = inv > 0 ? 20 * Math.Log10(inv) : _maxGain;
                targetDb[k] = Math.Max(_minGain, Math.Min(_maxGain, db));
            }
            int taps = _invFirLen;
            double centre = (taps - 1) / 2.0;
            int grid = segment / 2;
            var targetMag = new double[grid + 1];
            for (int k = 0; k <= grid; k++)
                targetMag[k] = Math.Pow(10, targetDb[k] / 20.0);
            _invCoeffs = new double[taps];
            for (int n = 0; n < taps; n++)
            {
                double sum = 0;
                for (int k = 0; k <= grid; k++)
                {
                    double m = targetMag[k];
                    double weight = (k == 0 || k == grid) ? 1 : 2;
                    sum += weight * m * Math.Cos(Math.PI * k * (n - centre) / grid);
                }
                double window = taps == 1 ? 1.0 : 0.54 - 0.46 * Math.Cos(2 * Math.PI * n / (taps - 1));
                _invCoeffs[n] = sum / (2.0 * grid) * window;
            }
        }

        private bool InverseSpectrum(out double[] re, out double[] im)
        {
            re = im = null;
            if (!_designed)
                return false;
            int segment = _origRe.Length;
            re = new double[segment];
            im = new double[segment];
            Array.Copy(_invCoeffs, re, Math.Min(_invCoeffs.Length, segment));
            Fft(re, im, false);
            return true;
        }

        private bool Compensated(out double[] re, out double[] im)
        {
            if (!InverseSpectrum(out re, out im))
                return false;
            for (int k = 0; k < re.Length; k++)
            {
                double r = _origRe[k] * re[k] - _origIm[k] * im[k];
                double i = _origRe[k] * im[k] + _origIm[k] * re[k];
                re[k] = r;
                im[k] = i;
            }
            return true;
        }

        private static void ImpulseResponse(double[] specRe, double[] specIm, ref double[] coeffs, ref uint len)
        {
            var re = (double[])specRe.Clone();
            var im = (double[])specIm.Clone();
            Fft(re, im, true);
            len = Math.Min(Math.Min(len, (uint)coeffs.Length), (uint)re.Length);
            Array.Copy(re, coeffs, (int)len);
        }

        // Magnitude in dB (plus the configured offset is left to the caller), phase in radians,
        // frequency in Hz, for the bins from 0 Hz up to just below Nyquist.
        private void FrequencyResponse(double[] re, double[] im, ref double[] mag, ref uint magLen,
            ref double[] phase, ref uint phaseLen, ref double[] freq, ref uint freqLen)
        {
            int count = Math.Min(re.Length / 2, Math.Min(mag.Length, Math.Min(phase.Length, freq.Length)));
            for (int k = 0; k < count; k++)
            {
                double m = Math.Sqrt(re[k] * re[k] + im[k] * im[k]);
                mag[k] = 20 * Math.Log10(m > 0 ? m : double.Epsilon);
                phase[k] = Math.Atan2(im[k], re[k]);
                freq[k] = k * _sampleRate / re.Length;
            }
            magLen = phaseLen = freqLen = (uint)count;
        }

        // In-place radix-2 FFT; the inverse is scaled by 1/N.
        private static void Fft(double[] re, double[] im, bool inverse)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = 2 * Math.PI / len * (inverse ? 1 : -1);
                double wRe = Math.Cos(angle), wIm = Math.Sin(angle);
                for (int i = 0; i < n; i += len)
                {
                    double curRe = 1, curIm = 0;
                    for (int j = 0; j < len / 2; j++)
                    {
                        int a = i + j, b = i + j + len / 2;
                        double tRe = re[b] * curRe - im[b] * curIm;
                        double tIm = re[b] * curIm + im[b] * curRe;
                        re[b] = re[a] - tRe; im[b] = im[a] - tIm;
                        re[a] += tRe; im[a] += tIm;
                        double nRe = curRe * wRe - curIm * wIm;
                        curIm = curRe * wIm + curIm * wRe;
                        curRe = nRe;
                    }
                }
            }
            if (inverse)
            {
                for (int i = 0; i < n; i++)
                {
                    re[i] /= n;
                    im[i] /= n;
                }
            }
        }
    }
}

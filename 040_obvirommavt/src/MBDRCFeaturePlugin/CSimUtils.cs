/*
 * Converts sub-band DRC and limiter parameters between UI values and DSP words by sending each
 * conversion to the MBDRC C-sim library through one shared client. Each public method names a
 * parameter ID and forwards its value, plus any rates it needs, to Set or Get as a list of
 * doubles. Set, Get and CalculateIIRCoeffs all go through Execute, which serializes the doubles
 * and sends them with an opcode and the parameter ID. Set reads back a 4-byte integer that the
 * typed wrappers narrow, with range checks for the short types, while Get reads back an 8-byte
 * double. Whenever a step fails, the public outputs keep the values they had.
 */
using System;
using System.IO;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Conversions of the sub-band DRC values between the UI units (ms, dB, ratios) and the DSP
    /// words. Each one is a command to the MBDRC C-sim QC library loaded through QCLibPluginClient:
    /// the set opcode turns a UI value into a DSP word, the get opcode turns a DSP word back into
    /// the UI value. A conversion returns false when the library fails or its answer does not fit
    /// the DSP word's type.
    /// </summary>
    internal static class CSimUtils
    {
        /// <summary>
        /// One client serves every conversion; it is created when the class is first used.
        /// </summary>
        private static readonly QCLibPluginClient s_qcLibClient = new QCLibPluginClient();

        #region UI to DSP

        /// <summary>
        /// Delay depends on the sampling rate, so both are sent; 10 ms at 48000 Hz goes out as two
        /// doubles, 16 bytes, and the answer must fit a short.
        /// </summary>
        public static bool ConvertUItoDSP_Delay(double delayMs, double samplingRate, ref short dspValue)
        {
            return SetShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_DELAY, ref dspValue, delayMs, samplingRate);
        }

        /// <summary>
        /// The RMS averaging time also depends on the sampling rate, and the answer must lie within
        /// 0 to 65535.
        /// </summary>
        public static bool ConvertUItoDSP_RMSTav(double rmsTavMs, double samplingRate, ref ushort dspValue)
        {
            return SetUShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_RMSTAV, ref dspValue, rmsTavMs, samplingRate);
        }

        /// <summary>
        /// Values with no rate send a single double, 8 bytes.
        /// </summary>
        public static bool ConvertUItoDSP_hysterisis(double hysterisisDb, ref ushort dspValue)
        {
            return SetUShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_HYSTERISIS, ref dspValue, hysterisisDb);
        }

        public static bool ConvertUItoDSP_MakeupGain(double makeupGainDb, ref ushort dspValue)
        {
            return SetUShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_MAKEUP_GAIN, ref dspValue, makeupGainDb);
        }

        /// <summary>
        /// The answer is stored as an int, so any 4-byte answer is accepted without a range check.
        /// </summary>
        public static bool ConvertUItoDSP_expa_min_gain(double minGainDb, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_EXPA_MIN_GAIN, ref dspValue, minGainDb);
        }

        /// <summary>
        /// Threshold words are signed, so an answer below -32768 or above 32767 makes the
        /// conversion fail.
        /// </summary>
        public static bool ConvertUItoDSP_threshold(double thresholdDb, ref short dspValue)
        {
            return SetShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_THRESHOLD, ref dspValue, thresholdDb);
        }

        public static bool ConvertUItoDSP_expa_ratio(double ratio, ref short dspValue)
        {
            return SetShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_EXPA_RATIO, ref dspValue, ratio);
        }

        public static bool ConvertUItoDSP_comp_ratio(double ratio, ref ushort dspValue)
        {
            return SetUShort(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_COMP_RATIO, ref dspValue, ratio);
        }

        /// <summary>
        /// The downsample level is widened to a double and sent third, so this command is 24 bytes.
        /// </summary>
        public static bool ConvertUItoDSP_at_rt(double timeMs, double samplingRate, short downSampleLevel, ref uint dspValue)
        {
            return SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_AT_RT, ref dspValue, timeMs, samplingRate, downSampleLevel);
        }

        #endregion

        #region DSP to UI

        /// <summary>
        /// Each DSP to UI conversion widens the DSP word to a double, sends it first and follows it
        /// with any rates; the result is the library's double.
        /// </summary>
        public static bool ConvertDSPtoUI_Delay(short dspValue, double samplingRate, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_DELAY, ref uiValue, dspValue, samplingRate);
        }

        public static bool ConvertDSPtoUI_RMSTav(ushort dspValue, double samplingRate, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_RMSTAV, ref uiValue, dspValue, samplingRate);
        }

        public static bool ConvertDSPtoUI_hysterisis(ushort dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_HYSTERISIS, ref uiValue, dspValue);
        }

        public static bool ConvertDSPtoUI_MakeupGain(ushort dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_MAKEUP_GAIN, ref uiValue, dspValue);
        }

        public static bool ConvertDSPtoUI_expa_min_gain(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_EXPA_MIN_GAIN, ref uiValue, dspValue);
        }

        public static bool ConvertDSPtoUI_threshold(short dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_THRESHOLD, ref uiValue, dspValue);
        }

        public static bool ConvertDSPtoUI_expa_ratio(short dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_EXPA_RATIO, ref uiValue, dspValue);
        }

        public static bool ConvertDSPtoUI_comp_ratio(ushort dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_COMP_RATIO, ref uiValue, dspValue);
        }

        /// <summary>
        /// Sends word, rate and downsample level in the same order as ConvertUItoDSP_at_rt sends
        /// time, rate and level.
        /// </summary>
        public static bool ConvertDSPtoUI_at_rt(uint dspValue, double samplingRate, short downSampleLevel, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_AT_RT, ref uiValue, dspValue, samplingRate, downSampleLevel);
        }

        #endregion

        #region Limiter

        /// <summary>
        /// Limiter conversions come in pairs that share one parameter ID; the set half picks the
        /// DSP word type, and the get half sends the word as a double.
        /// </summary>
        public static bool ConvertUItoDSP_limiter_delay(double delayMs, ref uint dspValue)
        {
            return SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_DELAY, ref dspValue, delayMs);
        }

        public static bool ConvertDSPtoUI_limiter_delay(uint dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_DELAY, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_threshold(double thresholdDb, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_THRESHOLD, ref dspValue, thresholdDb);
        }

        public static bool ConvertDSPtoUI_limiter_threshold(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_THRESHOLD, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_makeup_gain(double makeupGainDb, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_MAKEUP_GAIN, ref dspValue, makeupGainDb);
        }

        public static bool ConvertDSPtoUI_limiter_makeup_gain(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_MAKEUP_GAIN, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_gc(double gainCoeff, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_GC, ref dspValue, gainCoeff);
        }

        public static bool ConvertDSPtoUI_limiter_gc(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_GC, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_max_wait(double maxWaitMs, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_MAX_WAIT, ref dspValue, maxWaitMs);
        }

        public static bool ConvertDSPtoUI_limiter_max_wait(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_MAX_WAIT, ref uiValue, dspValue);
        }

        /// <summary>
        /// The uint sampling rate is converted to a double for the argument list.
        /// </summary>
        public static bool ConvertUItoDSP_lim_at_rt(double timeMs, uint samplingRate, ref uint dspValue)
        {
            return SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_AT_RT, ref dspValue, timeMs, samplingRate);
        }

        public static bool ConvertDSPtoUI_lim_at_rt(uint dspValue, uint samplingRate, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_AT_RT, ref uiValue, dspValue, samplingRate);
        }

        /// <summary>
        /// Attack and release coefficients use SetUInt, so a negative 4-byte answer is
        /// reinterpreted, not rejected; -1 becomes 4294967295.
        /// </summary>
        public static bool ConvertUItoDSP_limiter_attak_coeff(double attackCoeff, ref uint dspValue)
        {
            return SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_ATTACK_COEFF, ref dspValue, attackCoeff);
        }

        public static bool ConvertDSPtoUI_limiter_attak_coeff(uint dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_ATTACK_COEFF, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_release_coeff(double releaseCoeff, ref uint dspValue)
        {
            return SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_RELEASE_COEFF, ref dspValue, releaseCoeff);
        }

        public static bool ConvertDSPtoUI_limiter_release_coeff(uint dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_RELEASE_COEFF, ref uiValue, dspValue);
        }

        public static bool ConvertUItoDSP_limiter_hard_threshold(double hardThresholdDb, ref int dspValue)
        {
            return SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_HARD_THRESHOLD, ref dspValue, hardThresholdDb);
        }

        public static bool ConvertDSPtoUI_limiter_hard_threshold(int dspValue, ref double uiValue)
        {
            return Get(QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_LIM_HARD_THRESHOLD, ref uiValue, dspValue);
        }

        #endregion

        #region Crossover filter

        /// <summary>
        /// Asks the library (get opcode, IIR coefficient ID) for the crossover filter at
        /// xOverFreqHz. The answer holds the even and odd stage counts and the coefficient words,
        /// 4 bytes each.
        /// </summary>
        public static bool CalculateIIRCoeffs(int samplingRate, int xOverFreqHz, ref int[] coeffs, ref uint evenStages, ref uint oddStages)
        {
            byte[] response;
            // The answer must hold at least the two stage counts and a whole number of 4-byte
            // words; anything else fails and leaves the outputs untouched.
            if (!Execute(QCLibPluginClient.MBDRC_OPCODES.MCIIR_MBDRC_GET_OPCODE, QCLibPluginClient.MBDRC_PARAMETER_IDS.MBDRC_PARAM_IIR_COEFF,
                    new double[] { samplingRate, xOverFreqHz }, out response) || response.Length < 8 || response.Length % 4 != 0)
            {
                return false;
            }
            // A 24-byte answer gives evenStages from bytes 0-3, oddStages from bytes 4-7 and four
            // coefficients from bytes 8-23, read in the machine's byte order.
            evenStages = BitConverter.ToUInt32(response, 0);
            oddStages = BitConverter.ToUInt32(response, 4);
            coeffs = new int[(response.Length - 8) / 4];
            for (int i = 0; i < coeffs.Length; i++)
            {
                coeffs[i] = BitConverter.ToInt32(response, 8 + 4 * i);
            }
            return true;
        }

        #endregion

        #region Library commands

        private static bool SetInt(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, ref int dspValue, params double[] arguments)
        {
            long value;
            if (!Set(paramId, out value, arguments))
            {
                return false;
            }
            // Set already read a 4-byte signed value, so this cast cannot lose bits.
            dspValue = (int)value;
            return true;
        }

        private static bool SetUInt(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, ref uint dspValue, params double[] arguments)
        {
            long value;
            if (!Set(paramId, out value, arguments))
            {
                return false;
            }
            // unchecked stops an overflow exception even when the project enables checked
            // arithmetic, so negative answers wrap to large unsigned values.
            dspValue = unchecked((uint)value);
            return true;
        }

        private static bool SetShort(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, ref short dspValue, params double[] arguments)
        {
            long value;
            // Rejects answers that do not fit; 40000 fails instead of wrapping to a negative
            // short.
            if (!Set(paramId, out value, arguments) || value < short.MinValue || value > short.MaxValue)
            {
                return false;
            }
            dspValue = (short)value;
            return true;
        }

        private static bool SetUShort(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, ref ushort dspValue, params double[] arguments)
        {
            long value;
            // Negative answers fail here, since ushort.MinValue is 0; -5, for example, is
            // rejected.
            if (!Set(paramId, out value, arguments) || value < ushort.MinValue || value > ushort.MaxValue)
            {
                return false;
            }
            dspValue = (ushort)value;
            return true;
        }

        /// <summary>
        /// Sends the UI value (and the rates it depends on) with the set opcode. The library answers
        /// with the DSP word as a 4-byte integer; attack and release words are unsigned (SetUInt).
        /// </summary>
        private static bool Set(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, out long dspValue, params double[] arguments)
        {
            // Set to 0 first because an out parameter must be assigned on every path.
            dspValue = 0;
            byte[] response;
            if (!Execute(QCLibPluginClient.MBDRC_OPCODES.MCIIR_MBDRC_SET_OPCODE, paramId, arguments, out response) || response.Length < 4)
            {
                return false;
            }
            // Only the first 4 bytes are read, in the machine's byte order, and sign-extended into
            // the long.
            dspValue = BitConverter.ToInt32(response, 0);
            return true;
        }

        /// <summary>
        /// Sends the DSP word (and the rates it depends on) with the get opcode. The library answers
        /// with the UI value as an 8-byte double.
        /// </summary>
        private static bool Get(QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, ref double uiValue, params double[] arguments)
        {
            byte[] response;
            if (!Execute(QCLibPluginClient.MBDRC_OPCODES.MCIIR_MBDRC_GET_OPCODE, paramId, arguments, out response) || response.Length < 8)
            {
                return false;
            }
            // Reads the first 8 bytes in the machine's byte order and ignores any bytes after
            // them.
            double value = BitConverter.ToDouble(response, 0);
            // NaN and infinities count as failures, so uiValue keeps its old value.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return false;
            }
            uiValue = value;
            return true;
        }

        private static bool Execute(QCLibPluginClient.MBDRC_OPCODES opcode, QCLibPluginClient.MBDRC_PARAMETER_IDS paramId, double[] arguments, out byte[] response)
        {
            byte[] command;
            // BinaryWriter writes each double as 8 little-endian bytes, so n arguments make an
            // 8n-byte command.
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                foreach (double argument in arguments)
                {
                    writer.Write(argument);
                }
                // Flushing before ToArray puts every written byte into the stream.
                writer.Flush();
                command = stream.ToArray();
            }
            response = null;
            uint responseLength = 0;
            // The opcode and parameter ID travel as a pair of words beside the command bytes.
            uint[] ids = new uint[] { (uint)opcode, (uint)paramId };
            // The command ID is fixed; success also needs a non-null response, so callers can
            // check its length and then index it.
            return s_qcLibClient.Execute((uint)QCLibPluginClient.MBDRC_COMMANDS.MC_IIR_MBDRC_CMD_ID, ids, command, (uint)command.Length, ref response, ref responseLength)
                && response != null;
        }

        #endregion
    }
}

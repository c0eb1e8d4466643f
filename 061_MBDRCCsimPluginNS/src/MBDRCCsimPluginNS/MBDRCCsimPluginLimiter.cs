using System;
using System.IO;

namespace MBDRCCsimPluginNS
{
    public partial class MBDRCCsimPlugin
    {
        // Sub-ids beyond the sub-band ones (1 to 9): 0 designs the crossover IIR filter (get
        // only), 10 to 18 convert the limiter values.
        private const UInt32 SUBID_IIR_COEFF = 0;
        private const UInt32 SUBID_LIM_THRESHOLD = 10;
        private const UInt32 SUBID_LIM_MAKEUP_GAIN = 11;
        private const UInt32 SUBID_LIM_GC = 12;
        private const UInt32 SUBID_LIM_MAX_WAIT = 13;
        private const UInt32 SUBID_LIM_AT_RT = 14;
        private const UInt32 SUBID_LIM_ATTACK_COEFF = 15;
        private const UInt32 SUBID_LIM_RELEASE_COEFF = 16;
        private const UInt32 SUBID_LIM_HARD_THRESHOLD = 17;
        private const UInt32 SUBID_LIM_DELAY = 18;

        /// <summary>
        /// Set for the limiter sub-ids: reads the UI value (and for the attack and release times
        /// the sampling rate) and returns the DSP word, 4 bytes. Any other sub-id gives 0.
        /// </summary>
        private static Int32 mbdrc_set_limiter(UInt32 subid, BinaryReader commandBinary, ref UInt32 responseLength)
        {
            switch (subid)
            {
                case SUBID_LIM_THRESHOLD:
                case SUBID_LIM_MAKEUP_GAIN:
                case SUBID_LIM_HARD_THRESHOLD:
                    responseLength = 4;
                    return MBDRCLimiterModule.limUI_set_db_linear(commandBinary.ReadDouble());
                case SUBID_LIM_GC:
                    responseLength = 4;
                    return MBDRCLimiterModule.limUI_set_q15(commandBinary.ReadDouble());
                case SUBID_LIM_MAX_WAIT:
                case SUBID_LIM_DELAY:
                    responseLength = 4;
                    return MBDRCLimiterModule.limUI_set_time_q15(commandBinary.ReadDouble());
                case SUBID_LIM_AT_RT:
                    responseLength = 4;
                    return unchecked((Int32)MBDRCLimiterModule.limUI_set_at_rt(commandBinary.ReadDouble(), commandBinary.ReadDouble()));
                case SUBID_LIM_ATTACK_COEFF:
                case SUBID_LIM_RELEASE_COEFF:
                    responseLength = 4;
                    return unchecked((Int32)MBDRCLimiterModule.limUI_set_coeff(commandBinary.ReadDouble()));
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Get for the limiter sub-ids (the UI value as an 8-byte double) and for the crossover
        /// IIR filter (rate and crossover frequency in; the even and odd stage counts and the ten
        /// coefficients out, 4 bytes each). Returns false for any other sub-id or a design that
        /// fails.
        /// </summary>
        private static bool mbdrc_get_limiter(UInt32 subid, BinaryReader commandBinary, ref Byte[] pResponseStruct, ref UInt32 nResponseStructLength)
        {
            double value;
            switch (subid)
            {
                case SUBID_IIR_COEFF:
                    int[] coeffs = new int[MBDRCLimiterModule.NUM_IIR_COEFFS];
                    uint evenStages, oddStages;
                    if (!MBDRCLimiterModule.mbdrc_iir_coeffs(commandBinary.ReadDouble(), commandBinary.ReadDouble(), coeffs, out evenStages, out oddStages))
                        return false;
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        writer.Write(evenStages);
                        writer.Write(oddStages);
                        foreach (int coeff in coeffs)
                            writer.Write(coeff);
                        writer.Flush();
                        pResponseStruct = stream.ToArray();
                    }
                    nResponseStructLength = (UInt32)pResponseStruct.Length;
                    return true;
                case SUBID_LIM_THRESHOLD:
                case SUBID_LIM_MAKEUP_GAIN:
                case SUBID_LIM_HARD_THRESHOLD:
                    value = MBDRCLimiterModule.limUI_get_db_linear(commandBinary.ReadDouble());
                    break;
                case SUBID_LIM_GC:
                    value = MBDRCLimiterModule.limUI_get_q15(commandBinary.ReadDouble());
                    break;
                case SUBID_LIM_MAX_WAIT:
                case SUBID_LIM_DELAY:
                    value = MBDRCLimiterModule.limUI_get_time_q15(commandBinary.ReadDouble());
                    break;
                case SUBID_LIM_AT_RT:
                    value = MBDRCLimiterModule.limUI_get_at_rt(commandBinary.ReadDouble(), commandBinary.ReadDouble());
                    break;
                case SUBID_LIM_ATTACK_COEFF:
                case SUBID_LIM_RELEASE_COEFF:
                    value = MBDRCLimiterModule.limUI_get_coeff(commandBinary.ReadDouble());
                    break;
                default:
                    return false;
            }
            pResponseStruct = BitConverter.GetBytes(value);
            nResponseStructLength = 8;
            return true;
        }
    }
}

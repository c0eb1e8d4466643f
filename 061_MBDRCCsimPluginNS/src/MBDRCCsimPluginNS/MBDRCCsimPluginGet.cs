using System;
using System.IO;

namespace MBDRCCsimPluginNS
{
    public partial class MBDRCCsimPlugin
    {
        /// <summary>
        /// The get counterpart of mbdrc_set: ids[1] picks the parameter with the same sub-ids,
        /// CommandStruct holds little-endian doubles, the DSP word first and then, where the
        /// conversion needs them, the sampling rate and the down sample level. The response is
        /// the UI value as an 8-byte double. An unknown sub-id sets result to 1 and leaves the
        /// response untouched.
        /// </summary>
        private void mbdrc_get(UInt32[] ids, Byte[] CommandStruct, UInt32 nCommandStructLength, ref Byte[] pResponseStruct, ref UInt32 nResponseStructLength, ref UInt32 result)
        {
            UInt32 subid = ids[1];
            double value;
            using (BinaryReader commandBinary = new BinaryReader(new MemoryStream(CommandStruct)))
            {
                switch (subid)
                {
                    case 1:
                        value = MBDRCSubBandModule.drcUI_get_delay(commandBinary.ReadDouble(), commandBinary.ReadDouble());
                        break;
                    case 2:
                        value = MBDRCSubBandModule.drcUI_get_rmsTAV(commandBinary.ReadDouble(), commandBinary.ReadDouble());
                        break;
                    case 3:
                        value = MBDRCSubBandModule.drcUI_get_hysterisis(commandBinary.ReadDouble());
                        break;
                    case 4:
                        value = MBDRCSubBandModule.drcUI_get_makeup_gain(commandBinary.ReadDouble());
                        break;
                    case 5:
                        value = MBDRCSubBandModule.drcUI_get_expa_min_gain(commandBinary.ReadDouble());
                        break;
                    case 6:
                        value = MBDRCSubBandModule.drcUI_get_threshold(commandBinary.ReadDouble());
                        break;
                    case 7:
                        value = MBDRCSubBandModule.drcUI_get_expa_ratio(commandBinary.ReadDouble());
                        break;
                    case 8:
                        value = MBDRCSubBandModule.drcUI_get_comp_ratio(commandBinary.ReadDouble());
                        break;
                    case 9:
                        value = MBDRCSubBandModule.drcUI_get_at_rt(commandBinary.ReadDouble(), commandBinary.ReadDouble(), commandBinary.ReadDouble());
                        break;
                    default:
                        if (!mbdrc_get_limiter(subid, commandBinary, ref pResponseStruct, ref nResponseStructLength))
                            result = 1;
                        return;
                }
            }
            pResponseStruct = BitConverter.GetBytes(value);
            nResponseStructLength = 8;
        }
    }
}

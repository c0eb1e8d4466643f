/*
 * Implements a plugin command interface whose IOCTL entry point routes config-parameter requests
 * by ids[0] to a get or a set routine. The set routine picks a DRC setting by ids[1] and reads
 * that setting's double arguments from the command buffer. It passes them to MBDRCSubBandModule
 * and returns the Int32 status as four bytes plus a reported length. The init, dispose and
 * error-description entries return 0 and write nothing.
 */
using System;
using System.Text;

using System.IO;

namespace MBDRCCsimPluginNS
{
    public partial class MBDRCCsimPlugin
    {
        /// <summary>
        /// phContext is never assigned, so the caller keeps whatever handle value it passed in.
        /// </summary>
        public int QCLib_Init(ref UInt32 phContext)
        {
            return 0;
        }

        public int QCLib_Dispose(UInt32 hContext)
        {
            return 0;
        }

        /// <summary>
        /// Only cmdid 7 is handled. Any other command, or an ids[0] other than 100 or 101, returns
        /// 0 and leaves pResponseStruct and nResponseStructLength untouched. ids needs at least one
        /// element here, and mbdrc_set also reads ids[1].
        /// </summary>
        public int QCLib_IOCTL(UInt32 hContext, UInt32 cmdid, UInt32[] ids, Byte[] CommandStruct, UInt32 nCommandStructLength, ref Byte[] pResponseStruct, ref UInt32 nResponseStructLength)
        {
            // Only the get routine can change this through ref; mbdrc_set never assigns it and
            // reports its status inside the response bytes instead.
            UInt32 QC_Status = 0;

            if (cmdid == 7)//cmdid == QC_IOCTL_CONFIG_PARAM -- 0x07
            {
                switch (ids[0])
                {
                    case 100: //MBDRC_PARAM -- Get
                        mbdrc_get(ids, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength, ref QC_Status);
                        break;
                    case 101: //MBDRC_PARAM -- Set
                        mbdrc_set(ids, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength, ref QC_Status);
                        break;
                }
            }
            return (int)QC_Status;
        }

        public int QCLib_GetSupportedCommandListSize(ref UInt32 pnCount)
        {
            pnCount = 1;
            return 0;
        }

        /// <summary>
        /// Writes index 0 only, so the caller's array must already have at least the one slot that
        /// QCLib_GetSupportedCommandListSize reports.
        /// </summary>
        public int QCLib_SupportedCommandList(ref UInt32[] pnSupportedCommandIDsList, ref UInt32 pnCount)
        {
            pnCount = 1;
            pnSupportedCommandIDsList[0] = 7;//QC_IOCTL_CONFIG_PARAM -- 0x07
            return 0;
        }

        /// <summary>
        /// Neither pointer is written, so the caller's string buffer and length stay as they were.
        /// </summary>
        public unsafe int QCLib_ErrorDescription(int nErrorCode, System.SByte* pcErrorString, UInt32* nErrorStringLength)
        {
            return 0;
        }

        /// <summary>
        /// BinaryReader reads the arguments in sequence, and each ReadDouble consumes 8
        /// little-endian bytes. A buffer shorter than the case needs throws EndOfStreamException,
        /// since nCommandStructLength is never consulted.
        /// </summary>
        private void mbdrc_set(UInt32[] ids, Byte[] CommandStruct, UInt32 nCommandStructLength, ref Byte[] pResponseStruct, ref UInt32 nResponseStructLength, ref UInt32 result)
        {
            UInt32 subid = ids[1];
            MemoryStream stream = new MemoryStream(CommandStruct);
            BinaryReader commandBinary = new BinaryReader(stream);
            UInt32 responseLength = 8;  // Default response result length 8
            Int32 status = 0;
            // subid is unsigned, so subid 1 maps to case 0 (delay) and subid 9 maps to case 8
            // (attack/release). subid 0 wraps to UInt32.MaxValue under default unchecked
            // arithmetic and, like subid 10 and above, falls to the limiter routine.
            switch(subid - 1)
            {
                case 0 :
                    double delaySampleRate;
                    double delayMs;
                    // The delay time comes before the sampling rate in the buffer, so the two reads
                    // cannot be swapped.
                    delayMs = commandBinary.ReadDouble();
                    delaySampleRate =  commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_delay(delayMs, delaySampleRate);
                    responseLength = 2;
                    break;
                case 1 :
                    double rmsTavSampleRate;
                    double rmsTav;
                    // The RMS averaging time comes first and the sampling rate second.
                    rmsTav = commandBinary.ReadDouble();
                    rmsTavSampleRate = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_rmsTAV(rmsTav, rmsTavSampleRate);
                    responseLength = 2;
                    break;
                case 2 :
                    double hyst;
                    hyst = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_hysterisis(hyst);
                    responseLength = 2;
                    break;
                case 3 :
                    double gain;
                    gain = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_makeup_gain(gain);
                    responseLength = 2;
                    break;
                case 4:
                    double minGain;
                    minGain = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_expa_min_gain(minGain);
                    responseLength = 4;
                    break;
                case 5 :
                    double threshold;
                    threshold = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_threshold(threshold);
                    responseLength = 2;
                    break;
                case 6 :
                    double ratio1;
                    ratio1 = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_expa_ratio(ratio1);
                    responseLength = 2;
                    break;
                case 7 :
                     double ratio2;
                    ratio2 = commandBinary.ReadDouble();
                    status = MBDRCSubBandModule.drcUI_set_comp_ratio(ratio2);
                    responseLength = 2;
                    break;
                case 8 :
                    double timeMs;
                    double atRtSampleRate;
                    double downSampleLevel;
                    // Takes 24 bytes, three doubles in the order attack or release time, sampling
                    // rate, down sample level.
                    timeMs = commandBinary.ReadDouble();
                    atRtSampleRate = commandBinary.ReadDouble();
                    downSampleLevel = commandBinary.ReadDouble();
                    status = (Int32)MBDRCSubBandModule.drcUI_set_at_rt(timeMs, atRtSampleRate, downSampleLevel);
                    responseLength = 4;
                    break;   
                default:
                    // responseLength goes by ref so the limiter routine can replace the default of
                    // 8.
                    status = mbdrc_set_limiter(subid, commandBinary, ref responseLength);
                    break;
            }
            // The status is always sent as the four bytes of an Int32, while nResponseStructLength
            // carries the length chosen in the switch; the delay case, for example, yields 4 bytes
            // and reports 2.
            pResponseStruct = BitConverter.GetBytes(status);
            nResponseStructLength = responseLength;
            stream.Close();
            commandBinary.Close();
        }

        
    }
}

/*
 * Numeric ids for the plugin; the two MID values also serve as FeaturePlugin registrations.
 */
using System;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin
{
    class Constants
    {
        public const UInt32 MID_TX_VOICE_HPF = 0x10F11;
        public const UInt32 MID_RX_VOICE_HPF = 0x10F12;

        public const UInt32 PID_VOICE_IIR_PARAM = 0x10E09;
    }
}

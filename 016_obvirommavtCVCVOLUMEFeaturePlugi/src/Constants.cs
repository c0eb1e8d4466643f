/*
 * Holds the module IDs the plugin registers for and the bit layout of one channel's aux route
 * word. The layout has four 5-bit priority fields from bit 0 upward, NDVC at bit 20 and boost
 * clipper at bit 21.
 */
using System;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin
{
    class Constants
    {
        public const UInt32 MODULE_ID_VOLUME = 0x00000048;
        public const UInt32 MODULE_ID_VOLUME_DOWNLOAD = 0x00004054;

        public const uint VOL_CTRL_NUM_CHANNELS = 8;
        public const uint VOL_CTRL_AUX_PRIORITY_NUM_BITS = 5;
        public const uint VOL_CTRL_AUX_NUM_PRIORITIES = 4;
        /// <summary>
        /// Within each priority field, bits 0-2 hold the routed channel (0-7), bit 3 is mute and
        /// bit 4 is valid.
        /// </summary>
        public const uint VOL_CTRL_AUX_PRIORITY_MASK = 0x1F;
        public const uint VOL_CTRL_AUX_PRIORITY_CHANNEL_MASK = 0x7;
        /// <summary>
        /// Priority n's field is 0x1F shifted left by 5*(n-1); for example, priority 3 gives 0x1F
        /// &lt;&lt; 10 = 0x7C00.
        /// </summary>
        public const uint VOL_CTRL_AUX_PRIORITY1_MASK = 0x0000001F;
        public const uint VOL_CTRL_AUX_PRIORITY2_MASK = 0x000003E0;
        public const uint VOL_CTRL_AUX_PRIORITY3_MASK = 0x00007C00;
        public const uint VOL_CTRL_AUX_PRIORITY4_MASK = 0x000F8000;
        public const uint VOL_CTRL_AUX_PRIORITY_MUTE_BIT = 0x00000008;
        public const uint VOL_CTRL_AUX_PRIORITY_VALID_BIT = 0x00000010;
        public const uint VOL_CTRL_CHAN_NDVC_ENABLE_BIT = 0x00100000;
        public const uint VOL_CTRL_CHAN_BOOST_CLIP_ENABLE_BIT = 0x00200000;
    }
}

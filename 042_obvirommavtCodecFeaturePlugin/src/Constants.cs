/*
 * Declares compile-time constants shared across the plugin: two numeric identifiers and four
 * element-name strings.
 */
using System;

namespace obviro.mm.avt.CodecFeaturePlugin
{
    class Constants
     {
        /// <summary>
        /// Consecutive identifiers; the first is the one FeaturePlugin passes to its
        /// FeaturePluginAttribute.
        /// </summary>
        public const uint WHS_DEVICE_CONFIG_MID = 0x132CF;               //78455 
        public const uint WHS_DEVICE_CONFIG_PID = 0x132D0;               //78456

        public const string CODEC_PROFILE_CONFIG_ELEMENT_NAME = "codec_profile";
        public const string NUMBER_OF_PROFILES_CONFIG_ELEMENT_NAME = "num_of_profiles";
        public const string ACTIONTYPE_STRUCT_ELEMENT_NAME = "ActionType";
        public const string ACTION_STRUCT_ELEMENT_NAME = "Action";
    }
}

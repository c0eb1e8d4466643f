namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    using System;
    using System.Collections.Generic;
    
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

    /// <summary>
    /// Utility class to provide the utilities that are needed while handling the Areas
    /// </summary>
    internal static class AreaUtility
    {
        /// <summary>
        /// Gets the areas based on topology direction.
        /// </summary>
        /// <param name="topologyDirection">The topology direction.</param>
        /// <returns>A list of areas.</returns>
        public static IList<AREA> GetAreasBasedOnTopologyDirection(TOPOLOGY_DIRECTION topologyDirection)
        {
            // RX gives four areas and TX gives five, including VOICE_POPP. Any other direction
            // returns null, which callers must handle.
            if (topologyDirection == TOPOLOGY_DIRECTION.RX)
            {
                return new List<AREA>()
                           {
                               AREA.AUDIO_POPP_RX, AREA.AUDIO_COPP_RX, AREA.AFE_RX, AREA.VOICE_COPP_RX
                           };
            }
            else if (topologyDirection == TOPOLOGY_DIRECTION.TX)
            {
                return new List<AREA>()
                           {
                               AREA.AUDIO_POPP_TX, AREA.AUDIO_COPP_TX, AREA.AFE_TX, AREA.VOICE_COPP_TX, AREA.VOICE_POPP
                           };
            }
            return null;
        }

        /// <summary>
        /// Determines whether the area is an audio area.
        /// </summary>
        /// <param name="areaType">Type of the area.</param>
        /// <returns>True if the area type is an audio area.</returns>
        public static bool IsAudioArea(AREA areaType)
        {
            // An area can be both an audio area and an RX or TX area. GetNameModuleTypePairsList
            // relies on that overlap.
            if ((areaType == AREA.AUDIO_COPP_RX)
                || (areaType == AREA.AUDIO_COPP_TX)
                || (areaType == AREA.AFE_RX)
                || (areaType == AREA.AFE_TX))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified area type is a voice area.
        /// </summary>
        /// <param name="areaType">Type of the area.</param>
        /// <returns>True if the area type is a voice area.</returns>
        public static bool IsVoiceArea(AREA areaType)
        {
            // VOICE_POPP (the voice stream area) counts as voice and is in the TX set, so it gets the
            // TX voice pairs below.
            if ((areaType == AREA.VOICE_COPP_RX)
                || (areaType == AREA.VOICE_COPP_TX)
                || (areaType == AREA.VOICE_POPP))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified area type is along arx path.
        /// </summary>
        /// <param name="areaType">Type of the area.</param>
        /// <returns>
        ///   <c>true</c> if the specified area type is along rx path; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsRxArea(AREA areaType)
        {
            if ((areaType == AREA.AUDIO_COPP_RX)
                || (areaType == AREA.VOICE_COPP_RX)
                || (areaType == AREA.AFE_RX)
                || (areaType == AREA.AUDIO_POPP_RX))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified area type is along a tx path.
        /// </summary>
        /// <param name="areaType">Type of the area.</param>
        /// <returns>
        ///   <c>true</c> if the specified area type is along tx path; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTxArea(AREA areaType)
        {
            if ((areaType == AREA.VOICE_COPP_TX)
                || (areaType == AREA.AUDIO_COPP_TX)
                || (areaType == AREA.AFE_TX)
                || (areaType == AREA.VOICE_POPP)
                || (areaType == AREA.AUDIO_POPP_TX))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the name module type pairs list.
        /// </summary>
        /// <param name="areaType">Type of the area.</param>
        /// <returns>Name Module Type Pairs List</returns>
        public static IList<NameModuleTypePair> GetNameModuleTypePairsList(this AREA areaType)
        {
            // Checked in order: RX audio, then RX voice, then TX voice. TX audio areas fall
            // through to the common-only default.
            if (IsAudioArea(areaType) && IsRxArea(areaType))
            {
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.STATIC), new NameModuleTypePair("Gain Dependant", VOCODER_MODULE_TYPE.VOLUME)
                           };
            }
            else if (IsVoiceArea(areaType) && IsRxArea(areaType))
            {
                // "Volume" maps to the same VOLUME type that RX audio labels "Gain Dependant".
                // Only the display name differs.
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.STATIC), new NameModuleTypePair("Volume", VOCODER_MODULE_TYPE.VOLUME), new NameModuleTypePair("Dynamic", VOCODER_MODULE_TYPE.DYNAMIC)
                           };
            }
            else if (IsVoiceArea(areaType) && IsTxArea(areaType))
            {
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.STATIC), new NameModuleTypePair("Dynamic", VOCODER_MODULE_TYPE.DYNAMIC)
                           };
            }
            // Default for every other area, including TX audio and the audio stream
            // areas. The list is never empty.
            return new List<NameModuleTypePair>()
                       {
                           new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.STATIC)
                       };
        }
    }
}

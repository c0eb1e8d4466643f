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
            // RX gives four areas and TX gives five, including AREA_TX_VENC. Any other direction
            // returns null, which callers must handle.
            if (topologyDirection == TOPOLOGY_DIRECTION.TOPOLOGY_DIRECTION_RX)
            {
                return new List<AREA>()
                           {
                               AREA.AREA_RX_STREAM_PRE_MUX, AREA.AREA_RX_AUDIO, AREA.AREA_RX_ADEC, AREA.AREA_RX_VOICE
                           };
            }
            else if (topologyDirection == TOPOLOGY_DIRECTION.TOPOLOGY_DIRECTION_TX)
            {
                return new List<AREA>()
                           {
                               AREA.AREA_TX_STREAM_PRE_DEMUX, AREA.AREA_TX_AUDIO, AREA.AREA_TX_ENDPOINT_DEC, AREA.AREA_TX_VOICE, AREA.AREA_TX_VENC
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
            if ((areaType == AREA.AREA_RX_AUDIO)
                || (areaType == AREA.AREA_TX_AUDIO)
                || (areaType == AREA.AREA_RX_ADEC)
                || (areaType == AREA.AREA_TX_ENDPOINT_DEC))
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
            // AREA_VOICE counts as voice but is in neither the RX nor the TX set, so it gets only
            // the common pair below.
            if ((areaType == AREA.AREA_RX_VOICE)
                || (areaType == AREA.AREA_TX_VOICE)
                || (areaType == AREA.AREA_VOICE))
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
            if ((areaType == AREA.AREA_RX_AUDIO)
                || (areaType == AREA.AREA_RX_VOICE)
                || (areaType == AREA.AREA_RX_ADEC)
                || (areaType == AREA.AREA_RX_STREAM_PRE_MUX))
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
            if ((areaType == AREA.AREA_TX_VOICE)
                || (areaType == AREA.AREA_TX_AUDIO)
                || (areaType == AREA.AREA_TX_ENDPOINT_DEC)
                || (areaType == AREA.AREA_TX_VENC)
                || (areaType == AREA.AREA_TX_STREAM_PRE_DEMUX))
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
        public static IList<NameModuleTypePair> GetNameModuleTypePairsList(AREA areaType)
        {
            // Checked in order: RX audio, then RX voice, then TX voice. TX audio areas fall
            // through to the common-only default.
            if (IsAudioArea(areaType) && IsRxArea(areaType))
            {
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_COMMON), new NameModuleTypePair("Gain Dependant", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_GAIN_DEP)
                           };
            }
            else if (IsVoiceArea(areaType) && IsRxArea(areaType))
            {
                // "Volume" maps to the same GAIN_DEP type that RX audio labels "Gain Dependant".
                // Only the display name differs.
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_COMMON), new NameModuleTypePair("Volume", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_GAIN_DEP), new NameModuleTypePair("Dynamic", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_DYNAMIC)
                           };
            }
            else if (IsVoiceArea(areaType) && IsTxArea(areaType))
            {
                return new List<NameModuleTypePair>()
                           {
                               new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_COMMON), new NameModuleTypePair("Dynamic", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_DYNAMIC)
                           };
            }
            // Default for every other area, including AREA_VOICE, TX audio and the stream and VENC
            // areas. The list is never empty.
            return new List<NameModuleTypePair>()
                       {
                           new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.VOCODER_MODULE_TYPE_COMMON)
                       };
        }
    }
}

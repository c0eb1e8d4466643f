/*
 * Holds the numeric module, interface, tap point and log-code IDs, plus the XML attribute names,
 * that the plugin's classes share.
 */
using System;
using System.Collections.Generic;

namespace obviro.mm.avt.SMECNSFeaturePlugin
{
    class Constants
    {
        /// <summary>
        /// These three module IDs are the ones FeaturePlugin registers through its FeaturePlugin
        /// attributes.
        /// </summary>
        public const uint MODULE_ID_SMECNS = 0x00010EE0;
        public const uint MODULE_ID_DMECNS = 0x00010EE1;
        public const uint MODULE_ID_SMECNS_V2 = 0x00010F1F;
        public const short RTM_STATE_LOG_CODE = 0x184B;
        public const short PCM_LOG_CODE = 0x158A;

        /// <summary>
        /// Only SMECNS_V2 has an entry, so using the indexer with any other ECNS_MODULE value
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ECNS_MODULE, uint> FLUENCEMODULE_ID_MAP
            = new Dictionary<ECNS_MODULE, uint>
                        {
                            { ECNS_MODULE.SMECNS_V2, MODULE_ID_SMECNS_V2}
                        };

        public const uint INTERFACE_ID_VOICE_MOD_ENABLE = 0x00010E00;
        public const uint INTERFACE_ID_AF_COEFF = 0x00010E19;
        /// <summary>
        /// Both calibration user controls check this interface's version to decide whether
        /// EC_REF_HPF is always selected.
        /// </summary>
        public const uint INTERFACE_ID_SMECNS_V2_EC = 0x00010E61;
        public const uint INTERFACE_ID_SMECNS_V2_EC_STATE = 0x00010E64;
        public const uint INTERFACE_ID_SMECNS_V2_NS_STATE = 0x00010E65;
        public const uint INTERFACE_ID_FLUENCE_FLEC = 0x00010EAB;
        public const uint INTERFACE_ID_FLUENCE_FLEC_STATE = 0x00010EAC;
        public const uint NEAR_END_TAP_POINT = 0x00010F60;
        public const uint FAR_END_TAP_POINT = 0x00010F61;
        public const uint OUT_TAP_POINT =   0x00010F62;
        public const uint PCM_DATA_PID = 0x00010EB2;
        public const String XML_LIBVERSIONBYTESSTART_ATTRIBUTE = "libVersionBytesStart";
        public const String XML_LIBVERSIONBYTESLENGTH_ATTRIBUTE = "libVersionBytesLength";
    }
}

/*
 * Holds the numeric module identifiers for the receive variants and a lookup from ECNS_MODULE to
 * those identifiers. FeaturePlugin registers itself under the same twelve identifiers through its
 * attributes.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.CVCRECVFeaturePlugin
{
    internal class Constants
    {
        /// <summary>
        /// Lower and upper bounds of the PEQ range.
        /// </summary>
        public const int PEQ_MIN_RANGE = -21;
        public const int PEQ_MAX_RANGE = 12;

        /// <summary>
        /// Identifiers of the standard variants; FE sits at 27, below NB.
        /// </summary>
        public const uint MODULE_ID_CVC_RCV_NB = 29;
        public const uint MODULE_ID_CVC_RCV_WB = 31;
        public const uint MODULE_ID_CVC_RCV_UWB = 83;
        public const uint MODULE_ID_CVC_RCV_SWB = 84;
        public const uint MODULE_ID_CVC_RCV_FB = 85;
        public const uint MODULE_ID_CVC_RCV_FE = 27;

        /// <summary>
        /// Download variants have their own identifiers. Numerically, FE (16394) lies between WB
        /// and UWB, so the order differs from the enum order.
        /// </summary>
        public const uint MODULE_ID_CVC_RCV_NB_DOWNLOAD = 16392;
        public const uint MODULE_ID_CVC_RCV_WB_DOWNLOAD = 16393;
        public const uint MODULE_ID_CVC_RCV_UWB_DOWNLOAD = 16395;
        public const uint MODULE_ID_CVC_RCV_SWB_DOWNLOAD = 16396;
        public const uint MODULE_ID_CVC_RCV_FB_DOWNLOAD = 16397;
        public const uint MODULE_ID_CVC_RCV_FE_DOWNLOAD = 16394;

        /// <summary>
        /// Holds one entry for each enum value except UNKNOWN, so indexing with UNKNOWN throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ECNS_MODULE, uint> MODULE_ID_MAP = new Dictionary<ECNS_MODULE, uint>
        {
            { ECNS_MODULE.NB, MODULE_ID_CVC_RCV_NB },
            { ECNS_MODULE.WB, MODULE_ID_CVC_RCV_WB },
            { ECNS_MODULE.UWB, MODULE_ID_CVC_RCV_UWB },
            { ECNS_MODULE.SWB, MODULE_ID_CVC_RCV_SWB },
            { ECNS_MODULE.FB, MODULE_ID_CVC_RCV_FB },
            { ECNS_MODULE.FE, MODULE_ID_CVC_RCV_FE },
            { ECNS_MODULE.DOWNLOAD_NB, MODULE_ID_CVC_RCV_NB_DOWNLOAD },
            { ECNS_MODULE.DOWNLOAD_WB, MODULE_ID_CVC_RCV_WB_DOWNLOAD },
            { ECNS_MODULE.DOWNLOAD_UWB, MODULE_ID_CVC_RCV_UWB_DOWNLOAD },
            { ECNS_MODULE.DOWNLOAD_SWB, MODULE_ID_CVC_RCV_SWB_DOWNLOAD },
            { ECNS_MODULE.DOWNLOAD_FB, MODULE_ID_CVC_RCV_FB_DOWNLOAD },
            { ECNS_MODULE.DOWNLOAD_FE, MODULE_ID_CVC_RCV_FE_DOWNLOAD }
        };
    }
}

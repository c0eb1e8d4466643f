/*
 * Lists the MMEQ module kinds and their numeric module IDs, maps each kind except UNKNOWN to its
 * ID, and holds the PEQ value range.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.MMEQFeaturePlugin
{
    #region ModuleDefinitions
    internal enum ECNS_MODULE
    {
        UNKNOWN,
        MM_EQ,
        MM_EQ_DOWNLOAD
    }
    #endregion

    class Constants
    {
        /// <summary>
        /// The PEQ range spans 12 − (−21) = 33 units.
        /// </summary>
        public const int PEQ_MIN_RANGE = -21;
        public const int PEQ_MAX_RANGE = 12;

        public const uint MODULE_ID_MM_EQ = 0x49;
        public const uint MODULE_ID_MM_EQ_DOWNLOAD = 0x405C;

        //instanceID to ModuleID map [for early integration all the instanceID are same as moduleID]
        public static Dictionary<ECNS_MODULE, uint> MODULE_ID_MAP = new Dictionary<ECNS_MODULE, uint>
        {
            { ECNS_MODULE.MM_EQ, Constants.MODULE_ID_MM_EQ},
            { ECNS_MODULE.MM_EQ_DOWNLOAD, Constants.MODULE_ID_MM_EQ_DOWNLOAD }
        };
    }
}

/*
 * Groups numeric identifiers as constant fields in three holder classes: framework module,
 * instance and parameter IDs, device property IDs, and calibration table IDs.
 * WDSP_MODULE_CAL_TBL_ID is the table that the plugin's payload lookup reads calibration data
 * from.
 */
using System;

namespace CodecPlugin
{
    class WDSPGlobalPropertyPIDs
    {
        public const UInt32 MODULE_FRAMEWORK = 0x00020001;
        public const UInt32 INSTANCE_FRAMEWORK = 0x00000000;
        public const UInt32 PARAM_FRAMEWORK_CONNECTION = 0x00020003;
        public const UInt32 PARAM_FRAMEWORK_MODULE_LIST = 0x00020002; 
    }

    class WDSPDevicePropertyPIDs
    {
        public const UInt32 USECASE_SGT_INFO = 0x13240;
        public const UInt32 DEVICE_SGT_COMBINATIONS_INFO = 0x13244;
    }

    class ACDBCalTableIds
    {
        public const UInt32 WDSP_MODULE_CAL_TBL_ID = 0x21;
        public const UInt32 WDSP_MOD_INFO_DATA_TBL_ID = 0x25;
        public const UInt32 WDSP_MODULE_CONN_TBL_ID = 0x22;
        public const UInt32 WDSP_SUBGRAPH_CONN_TBL_ID = 0x23;
    }
}

/*
 * Collects the property IDs for device, global and codec properties as uint constants, plus a
 * small holder that pairs a name with an ID string. The ID classes keep no state and only group
 * the numbers. The Index class keeps both strings exactly as given and lets either be replaced
 * later. Several numbers appear in both the device and the global set, so a bare value can't tell
 * which set it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ResourcesLibrary
{
    public class ACDBV3DevicePropertyPIDS
    {
        /// <summary>
        /// GROUP_DEVICE_CONFIG_PID, TDM_SLOT_SYNC_CONFIG_PID and GROUP_TDM_CONFIG_PID share their
        /// values (0x000130F6, 0x000131A0, 0x000131EA) with global properties below, so code that
        /// matches on these numbers must already know whether it is reading device or global data.
        /// </summary>
        public const uint
            DEVICE_NAME = 0x000113B8,
            //Module Persistence Info List
            DEVPAIR = 0x000113A9,
            ANCDEVPAIR = 0x000113AC,
            AUDPROC_CMN_TOPID = 0x000113AD,
            VOCPROC_CMN_TOPID = 0x000113AF,
            AFE_CMN_TOPID = 0x000113B0,
            AUDIOREC_EC_DEVICEPAIR = 0x000113B2,
            AUDIOREC_EC_DEVICEPAIR_TXTOANY = 0x0001324F,
            APQ_MDM_COMP_DEVID = 0x000113B3,
            ISANC = 0x000113B4,
            IS_INVERSE_FIR_TEST_DEVICE = 0x00013256,
            ISTTY = 0x000113B5,
            DEVICE_CMN_INFO = 0x000113B6,
            DEVICE_CMN_INFO_MULTIPLE_INTERFACE = 0x000130F5,
            DEVICE_SPEC_INFO = 0x000113B7,
            //LSM Caal
            SUPPORT_LISTEN = 0x00012E11,
            SUPPORT_HIGH_POWER_LISTEN = 0x00012EF6,
            LSM_TOPID = 0x00012E12,
            //SPKR_PROT_CAL
            SUPPORT_TX_SPKR_PROT_FB = 0x00012E0E,
            SUPPORT_RX_SPKR_PROT_FB = 0x00012E0F,
            SPKR_PROT_FB_DEVICEPAIR = 0x00012E10,
            //AANC
            SUPPORT_TX_AANC = 0x00012E52,
            SUPPORT_RX_AANC = 0x00012E53,
            AANC_DEVICEPAIR = 0x00012E54,
            //VFCLID
            VFSID_DEV_LIST = 0x00012ECD,
            //AV SYZNC DELAY
            AV_SYNC_DELAY = 0x00012EED,
            CHANNEL_TYPE = 0x00012A4B,
            //v2
            LSM_TOPID_V2 = 0x000130E0,
            AFE_CMN_TOPID_V2 = 0x00013150,
            GATEWAY_TOPID = 0x000130FD,
            GROUP_DEVICES_PID = 0x0001314E,
            GROUP_DEVICE_CONFIG_PID = 0x000130F6,
            //TDM Device config
            TDM_SLOT_CONFIG_PID = 0x0001319F,
            TDM_SLOT_CONFIG_V2_PID = 0x00013337,
            TDM_SLOT_SYNC_CONFIG_PID = 0x000131A0,
            //group TDM Device config
            GROUP_TDM_CONFIG_PID = 0x000131EA,
            SUPPORT_WDSP_PID = 0x0001323E,
            DEVICE_DIRECTION_PID = 0x00013260,
            DEVICE_CHANNELS_PID = 0x00013261,
            // Verion 4
            CHANNEL_TYPE_V2 = 0x000132B9;
    }
    public class ACDBV3GlobalPropertyPIDS
    {
        /// <summary>
        /// AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY and its _V2 and _V3 forms are three distinct IDs
        /// rather than flags on one ID, so code that handles topology info has to check for each of
        /// them separately.
        /// </summary>
        public const uint
            APPTYPE_INFO = 0x00012ED4,
        AUD_VOL_STEPS = 0x000113AA,
        VOC_VOL_STEPS = 0x000113AB,
        AUDPROC_STRM_TOPID = 0x000113AE,
        VFSID_GLB_CONFIG = 0x00012ECC,
        GLB_MID_PID_MAXLEN = 0x00012EFE,
        CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY = 0x0001308F,
        LSMAPPTYPE_GLOBAL_PROPERTY = 0x00013151,
        AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY = 0x000131A7,
        GROUP_DEVICE_CONFIG_LIST_GLOBAL_PROPERTY = 0x000130F6,
        // Changed TDM slot configuration to global from customized pair
        TDM_SLOT_SYNC_CONFIG_GLOBAL_PROPERTY = 0x000131A0,
        // Version 4
        GAIN_BLOCKS_GLOBAL_PROPERTY = 0x0001314C,
        PPSEQUENCE_GLB_PID = 0x0001314D,
        GROUP_TDM_GLB_PID = 0x000131EA,
        CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY = 0x0001325F,
        AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V2 = 0x0001327E,
        INSTANCE_ID_GLOBAL_PROPERTY_INFO = 0x0001327F,
        // Version 5
        AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3 = 0x000132AC,
        TDM_LANE_CONFIG_GLB_PID = 0x00013364;
    }
    public class ACDBV3CodecPropertyPIDS
    {
        public const uint
            CODEC_NAME = 0x00012A09;
    }

    /// <summary>
    /// Pairs a name with an ID that is kept as a string, not parsed to a number; both start as
    /// given to the constructor, null included, and either can be overwritten through its setter.
    /// </summary>
    public class Index
    {
        string m_name = null;
        string m_id = null;
        public Index(String name, String id)
        {
            this.m_name = name;
            this.m_id = id;
        }
        public String Name 
        {
            set { m_name = value; }
            get { return m_name; }
        }
        public String ID
        {
            set { m_id = value; }
            get { return m_id; }
        }
    }
}

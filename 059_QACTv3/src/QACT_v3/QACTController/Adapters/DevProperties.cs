using ResourcesLibrary;

namespace QACT_v3.QACTController.Adapters
{
    /// <summary>
    /// Per-device property IDs as the device designer adapter names them. Each member is the
    /// ID that ResourcesLibrary.ACDBV3DevicePropertyPIDS holds for the same property (the XML
    /// element the adapter reads or writes for it is noted where the names differ), so the
    /// adapter and the session manager's DeviceProperties getters agree on every ID.
    /// </summary>
    public enum DevProperties : uint
    {
        DEVICE_NAME = ACDBV3DevicePropertyPIDS.DEVICE_NAME,
        /// <summary>DEVICE_PAIR element.</summary>
        AUD_DEVICE_PAIRS = ACDBV3DevicePropertyPIDS.DEVPAIR,
        ANC_DEVICE_PAIR = ACDBV3DevicePropertyPIDS.ANCDEVPAIR,
        AUD_TOPOLOGY = ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID,
        VOICE_COPP_TOPOLOGY = ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID,
        VOICE_AFE_TOPOLOGY = ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID,
        /// <summary>AUDIO_REC_DEVICE_PAIR element.</summary>
        AUD_REC_DEVICE_PAIR = ACDBV3DevicePropertyPIDS.AUDIOREC_EC_DEVICEPAIR,
        /// <summary>AUDIO_REC_DEVICE_PAIR_TXTOANY element.</summary>
        AUD_REC_DEVICE_PAIR_TXTOANY = ACDBV3DevicePropertyPIDS.AUDIOREC_EC_DEVICEPAIR_TXTOANY,
        /// <summary>APQ_MDM_DEVICE_PAIR element.</summary>
        APQ_MDM_DEVICEPAIR = ACDBV3DevicePropertyPIDS.APQ_MDM_COMP_DEVID,
        /// <summary>IS_INVERSE_FIR_TEST_DEVICE element.</summary>
        DEVICE_INVERSE_FIR_FEATURE = ACDBV3DevicePropertyPIDS.IS_INVERSE_FIR_TEST_DEVICE,
        DEVICE_SPECIFIC_INFO = ACDBV3DevicePropertyPIDS.DEVICE_SPEC_INFO,
        /// <summary>SUPPORT_LISTEN element.</summary>
        DEVICE_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_LISTEN,
        /// <summary>SUPPORT_HIGH_POWER_LISTEN element.</summary>
        DEVICE_HIGH_POWER_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_HIGH_POWER_LISTEN,
        LSM_TOPOLOGY = ACDBV3DevicePropertyPIDS.LSM_TOPID,
        LSM_TOPOLOGY_V2 = ACDBV3DevicePropertyPIDS.LSM_TOPID_V2,
        /// <summary>SUPPORT_SPKR_PROT_FB_TX element.</summary>
        DEVICE_SPKR_PROT_FB_TX_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_TX_SPKR_PROT_FB,
        /// <summary>SUPPORT_SPKR_PROT_FB_RX element.</summary>
        DEVICE_SPKR_PROT_FB_RX_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_RX_SPKR_PROT_FB,
        SPKR_PROT_FB_DEVICE_PAIR = ACDBV3DevicePropertyPIDS.SPKR_PROT_FB_DEVICEPAIR,
        /// <summary>IS_AANC_TX element.</summary>
        DEVICE_AANCTX_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_TX_AANC,
        /// <summary>IS_AANC_RX element.</summary>
        DEVICE_AANCRX_FEATURE = ACDBV3DevicePropertyPIDS.SUPPORT_RX_AANC,
        AANC_DEVICE_PAIR = ACDBV3DevicePropertyPIDS.AANC_DEVICEPAIR,
        FSID_DEVICE_CONFIG = ACDBV3DevicePropertyPIDS.VFSID_DEV_LIST,
        AV_SYNC_INFO = ACDBV3DevicePropertyPIDS.AV_SYNC_DELAY,
        CHANNEL_INFO = ACDBV3DevicePropertyPIDS.CHANNEL_TYPE,
        CHANNEL_INFO_V2 = ACDBV3DevicePropertyPIDS.CHANNEL_TYPE_V2,
        AFE_COMMON_TOPOLOGY_V2 = ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID_V2,
        GATEWAY_TOPOLOGY = ACDBV3DevicePropertyPIDS.GATEWAY_TOPID,
        /// <summary>GROUP_DEVICES element.</summary>
        GROUPDEVICE_TOPOLOGY = ACDBV3DevicePropertyPIDS.GROUP_DEVICES_PID,
        DEVICE_GROUPDEV_CONFIG = ACDBV3DevicePropertyPIDS.GROUP_DEVICE_CONFIG_PID,
        DEVICE_TDM_SLOT_CONFIG = ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_PID,
        DEVICE_TDM_SLOT_CONFIG_V2 = ACDBV3DevicePropertyPIDS.TDM_SLOT_CONFIG_V2_PID,
        DEVICE_TDM_GROUPDEV_CONFIG = ACDBV3DevicePropertyPIDS.GROUP_TDM_CONFIG_PID,
        /// <summary>SUPPORT_WDSP element.</summary>
        DEVICE_IS_WDSP = ACDBV3DevicePropertyPIDS.SUPPORT_WDSP_PID,
        /// <summary>
        /// A device ANC feature apart from the IS_ANC flag (GlobalProperties.DEVICE_ANC_INFO,
        /// which carries ISANC). No file of the project gives it an ID and nothing writes it;
        /// the value was chosen for this project, apart from every other property ID, so data
        /// with the ISANC ID is never read as this property.
        /// </summary>
        DEVICE_ANC_FEATURE = 0x00013421,
    }
}

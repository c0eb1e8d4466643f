using ResourcesLibrary;

namespace QACT_v3.QACTController.Adapters
{
    /// <summary>
    /// Global property IDs as the device designer adapter names them, plus the device-level
    /// properties the adapter files under this name (DEVICE_COMMON_INFO, DEVICE_ANC_INFO). Each
    /// member is the ID that ResourcesLibrary.ACDBV3GlobalPropertyPIDS or
    /// ACDBV3DevicePropertyPIDS holds for the same property.
    /// </summary>
    public enum GlobalProperties : uint
    {
        AVS_CAL_AUDIO_STREAM_VOLUME_LEVELS = ACDBV3GlobalPropertyPIDS.AUD_VOL_STEPS,
        AVS_CAL_VOICE_STREAM_VOLUME_LEVELS = ACDBV3GlobalPropertyPIDS.VOC_VOL_STEPS,
        AUDIO_AFE_POPP_TOPOLOGY_LIST = ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID,
        AVS_GLOBAL_DEF_APPTYPES = ACDBV3GlobalPropertyPIDS.APPTYPE_INFO,
        AVS_GOBAL_LSM_ATTRIBUTES_OBJS = ACDBV3GlobalPropertyPIDS.LSMAPPTYPE_GLOBAL_PROPERTY,
        GLOBAL_RESERVED_FSIDS = ACDBV3GlobalPropertyPIDS.VFSID_GLB_CONFIG,
        GROUP_DEVICE_CONFIG_LIST = ACDBV3GlobalPropertyPIDS.GROUP_DEVICE_CONFIG_LIST_GLOBAL_PROPERTY,
        GROUP_TDM_DEVICE_CONFIG_LIST = ACDBV3GlobalPropertyPIDS.GROUP_TDM_GLB_PID,
        TDM_SLOT_SYNC_CONFIG = ACDBV3GlobalPropertyPIDS.TDM_SLOT_SYNC_CONFIG_GLOBAL_PROPERTY,
        /// <summary>Device common info, read per device beside DEVICE_SPECIFIC_INFO.</summary>
        DEVICE_COMMON_INFO = ACDBV3DevicePropertyPIDS.DEVICE_CMN_INFO,
        /// <summary>IS_ANC element of a device.</summary>
        DEVICE_ANC_INFO = ACDBV3DevicePropertyPIDS.ISANC,
        /// <summary>
        /// The global ANC range list (a record count, then ID, min and max per record). No file
        /// of the project gives it an ID; the value was chosen for this project, apart from
        /// every other property ID.
        /// </summary>
        GLOBAL_ANC_INFO_AFE = 0x00013422,
    }
}

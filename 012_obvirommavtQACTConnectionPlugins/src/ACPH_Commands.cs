using System;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Values after 0x3E9 (1001) increase by one each, which gives 1001 to 1012. The numbering
    /// restarts at 1201 for the second group.
    /// </summary>
    public enum TargetCommands
    {
        CMD_GET_TARGETVERSION = 0x3E9,  ///< 1001 Used To Query target FW version
        CMD_CHECK_CONNECTION,           ///< 1002 Used to check whether we are connected to the right target
        CMD_QUERY_DRIVER_SVC_VERSION,   ///< 1003 Used To Query the version of driver services of the target
        CMD_GET_DATA,                   ///< 1004
        CMD_SET_DATA,                   ///< 1005
        CMD_ERASE_DATA,                 ///< 1006
        CMD_GET_CODEC_INFO,             ///< 1007
        CMD_GET_REG_DATA,               ///< 1008
        CMD_SET_REG_DATA,               ///< 1009
        CMD_GET_CODEC_INFO_V2,          ///< 1010
        CMD_GET_REG_DATA_V2,            ///< 1011
        CMD_SET_REG_DATA_V2,            ///< 1012
        /// <summary>
        /// The ids from 1201 on fall in the range named as driver service in
        /// AcphTargetCommandsRange, while this name and the comments say audio and driver the other
        /// way round.
        /// </summary>
        CMD_QUERY_AUDIO_SVC_VERSION = 1201,
        CMD_GET_IMAGE_INFO,             ///< 1202 Used To Get the image path of the target which is streamed by driver service
        CMD_ENABLE_ANC,                 ///< 1203 Used To Enable ANC or for starting calibration
        CMD_UPDATE_EP_IDS,              ///< 1204 Used To Update the endpoint IDs for E2E routing if required
    }
    /// <summary>
    /// This enum represents Target Commands Range
    /// </summary>
    public enum AcphTargetCommandsRange
    {
        /// <summary>
        /// Start of audio service command ID
        /// </summary>
        ACPH_WHS_AUDIO_SERVICE_CMD_ID_START = 1000,

        /// <summary>
        /// End of Audio service command ID
        /// </summary>
        ACPH_WHS_AUDIO_SERVICE_CMD_ID_END = 1200,

        /// <summary>
        /// Start of Driver service command ID
        /// </summary>
        ACPH_WHS_DRIVER_SERVICE_CMD_ID_START = 1201,

        /// <summary>
        /// END of Driver service command ID
        /// </summary>
        ACPH_WHS_DRIVER_SERVICE_CMD_ID_END = 1400,
    }
    /// <summary>
    /// Major/minor pair, set only through the constructor.
    /// </summary>
    class ServiceVersion
    {
        internal uint Major { get; private set; }
        internal uint Minor { get; private set; }
        internal ServiceVersion(uint major, uint minor)
        {
            this.Major = major;
            this.Minor = minor;
        }
    }
}

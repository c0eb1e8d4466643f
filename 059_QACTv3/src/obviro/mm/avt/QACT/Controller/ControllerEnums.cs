/*
 * Enumerations shared by the controller interfaces: the calibration mode, the error codes and the
 * kinds of calibration export. None of them sets a value after its first member, so each value is
 * its position in the list. Inserting or reordering members shifts the numbers of every member
 * after that point. Code that stores or exchanges these as integers would then read them
 * differently.
 */
namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// The values run from CM_UNKNOWN 0, CM_OFFLINE 1 and CM_ONLINE 2 to CM_RTCRTM 3 and CM_RTCONLY
    /// 4.
    /// </summary>
    public enum CALMODE
    {
        CM_UNKNOWN = 0,
        CM_OFFLINE,
        CM_ONLINE,
        CM_RTCRTM,
        CM_RTCONLY
    }

    /// <summary>
    /// NONE is 0 and each following member is one higher. For example, UNKOWN is 1 and
    /// FILE_NOT_EXIST is 2.
    /// </summary>
    public enum ERROR_CODE
    {
        NONE = 0,
        UNKOWN,
        FILE_NOT_EXIST,
        FILE_FORMAT_NOT_SUPPORT,
        FILE_FORMAT_NOT_CORRECT,
        NO_ACDB_FILE_PARSED,
        NOT_ALL_ACDB_FILE_PARSED,
        ACDB_FILES_CONTENT_NOT_MATCH,
        FAILED_GENERATE_ORG,
        NO_FILE_OPENED_OR_TARGET_CONNECTED,
        FAILED_GET_CAL_DATA,
        FAILED_SET_CAL_DATA,
        FAILED_APPEND_CAL_DATA,
        FAILED_SAVE_AS,
        FAILED_SAVE,
        NOT_ALL_FILE_SAVED,
        FAILED_GET_DEVDESIGNER_INFO,
        FAILED_SET_DEVDESIGNER_INFO,
        FAILED_CONNECT_TARGET,
        FAILED_GET_TGTV,
        TGTV_NOT_SUPPORT,
        FAILED_GET_ACDBFILE_ONLINE,
        FAILED_SET_DATA_ONLINE,
        FAILED_GET_DATA_ONLINE,
        FAILED_OPEN_IMAGE,
        FAILED_SAVE_IMAGE,
        FAILED_TO_FIND_CONNECTED_TARGET,
        FAILED_TO_GET_RTCINFO,
        FAILED_SET_DATA_RTC,
        FAILED_GET_DATA_RTC,
        FAILED_GET_ADIE_INFO,
        FAILED_GET_ADIE_DEF,
        FAILED_GET_DATA_ADIERTC,
        FAILED_SET_DATA_ADIERTC,
        FAILED_GET_MULTI_DATA_ADIERTC,
        FAILED_SET_MULTI_DATA_ADIERTC,
        FAILED_TO_BATCH_COPY,
        FAILED_TO_GET_RTC_VERS,
        RTC_VERSION_NOT_SUPPORT,
        FAILED_TO_GET_FILEINFO,
        CONNECTION_BROKEN,
        FAILED_GET_CONVERSION_LIST,
        FAILED_GET_CDCDESIGNER_INFO,
        FAILED_SET_CDCDESIGNER_INFO,
        FAILED_CONVERSION,
        FAILED_PARSE_ACDBDATA,
        FAILED_IMPORT_WSP,
        NO_OPENDSPINFO_FOUND_IN_LOADED_WSP,
        FAILED_GET_GLOBAL_DATA,
        FAILED_MERGE_OPENDSPINFO_FROM_WSP,
        FAILED_TO_FIND_DEVICE,
        FAILED_TO_FIND_DEVICE_PAIR,
        FAILED_GET_MODULES_FOR_TOPOLOGY,
        FAILED_GET_BASIC_MODULES_FOR_DEVICE,
        FAILED_CONNECT_SIMULATOR,
        FAILED_GET_DATA_AFE_RTC,
        FAILED_SET_DATA_AFE_RTC,
        FAILED_GET_DATA_ADIE_SIDETONE_RTC,
        FAILED_SET_DATA_ADIE_SIDETONE_RTC,
        RTC_ACTIVE_TOPOLOGY_CONFLICT,
        RTC_NO_ACTIVE_APPTYPE,
        FAILED_TO_UPDATE_RTC_DATA,
        ERROR_IN_UPDATEOPENDSP_ITEMS,
        FAILED_TO_GET_META_DESIGNER_DATA,
        FAILED_TO_SET_META_DESIGNER_DATA,
        FAILED_TO_DISCONNECT,
        FAILED_TO_IMPORT_ACDB,
        INVALID_INPUT_DATA,
        INVALID_RESPONSE_RECEIVED,
        INVALID_SESSION_STATE,
        INVALID_FILE_PATH,
        UNSUPPORTED_SERVICES,
        PUSH_FILE_TO_TARGET_FAILED,
        ACTIVE_SESSION_FOUND,
        NO_ACTIVE_SESSION_FOUND,
        INVALID_REC_DURATION,
        FAILED_TO_START_PLAYRECORDING,
        FAILED_TO_STOP_RECORDING,
        ERROR_CANNOT_OPEN_INDIVIDUAL_ACDB_FILE,
        /// <summary>
        /// Being the eightieth member counted from NONE, this has the value 79.
        /// </summary>
        FAILED_TO_GET_HEAP_DATA
    }

    /// <summary>
    /// CALIB_DATA is 0 and DEVICE_DATA is 1.
    /// </summary>
    public enum EXPORTCALIBRATIONDATA
    {
        CALIB_DATA = 0,
        DEVICE_DATA
    }
}

using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// This is the result of any function call with qact session manager components
    /// </summary>
    public enum QSM_RESULT
    {
        /// <summary>
        /// SUCCESS is zero, and the numeric value of each entry follows its position. Insert
        /// nothing in the middle, or every later code changes value.
        /// </summary>
        SUCCESS,
        ERROR_UNKNOWN,
        WARNING_REQUIRE_QWSP_FILE,
        WARNING_REQUIRE_CDSP_TABLE_DEF,
        WARNING_NO_GLOBAL_FILE_OPENED,
        WARNING_IMPORT_XML_PARTIAL_FAILURE,
        WARNING_MODULE_NAME_NOT_UPDATED, // PAD module names were not updated when tuning with product file
        ERROR_FILE_OPEN_USER_CANCELED,
        ERROR_INVALID_SESSION_STATE,
        ERROR_INVALID_FILE_PATH,
        ERROR_DATAPOOL_NOT_FOUND,
        ERROR_LENGTH_MISMATCH,
        ERROR_FILE_TYPE_NOT_FOUND,
        ERROR_DATA_NOT_FOUND,
        ERROR_INPUT_LENGTH_MISMATCH,
        ERROR_DEVICE_PROPERTY_NOT_FOUND,
        ERROR_GLOBAL_PROPERTY_NOT_FOUND,
        ERROR_CODEC_PROPERTY_NOT_FOUND,
        ERROR_INVALID_FILE_FORMAT,
        ERROR_ACCESS_DENIED,
        ERROR_VERSION_NOT_FOUND,
        ERROR_XML_DEFINITIONS_NOT_FOUND,
        ERROR_INVALID_FILE_CONTENT,
        ERROR_TABLE_DEFINITION_NOT_FOUND,
        ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND,
        ERROR_TABLE_DEFINITION_EXISTS,
        ERROR_TABLE_TYPE_NOT_FOUND,
        ERROR_CORRUPTED_PARAM_DEFINITION,
        ERROR_CHUNK_NOT_FOUND,
        ERROR_CHUNK_ALREADY_PRESENT,
        ERROR_AREA_NOT_FOUND,
        ERROR_TOPOLOGY_NOT_FOUND,
        ERROR_INDICES_NOT_FOUND,
        ERROR_INTERFACE_DEF_NOT_FOUND,
        ERROR_INDEX_TYPE_NOT_FOUND,
        ERROR_INDEX_ID_NOT_FOUND,
        ERROR_INVALID_FILE_TYPE,
        ERROR_DEVDESIGNER_VERSION_NOT_MATCHING, // AVT Version / DevDesigner version not matching in the qwsp or xml file 
        FAILED_SET_DEVDESIGNER_INFO, // Failed to initialize xml with valid DevDesigner information
        ERROR_NO_VOICE_TOPOLOGY,
        ERROR_NO_AFE_TOPOLOGY,
        INFO_FEATURE_NOTSUPPORTED,
        ERROR_CODEC_FILE_NOT_FOUND,
        ERROR_VOCODER_DEFINITIONS_NOT_FOUND,
        INFO_NO_DATA_NEED_TO_BE_ADDED,
        INFO_NO_DATAVIEW_FOR_A_MODULE,
        ERROR_AMDB_FILE_NOT_FOUND,
        ERROR_QACTVERSION_NOT_SUPPORTED,
        ERROR_FEATUREPLUGIN_NOT_FOUND,
        INFO_NO_SPECIAL_CASE,
        ERROR_PID_DEFAULTDATA_NOT_FOUND,
        ERROR_CANNOT_OPEN_INDIVIDUAL_ACDB_FILE,
        INFO_WDSP_NOT_SUPPORTED,
        WARNIG_UIPERSISTDATA_NO_UNIQUEDATA,
        WARNIG_UIPERSISTDATA_NO_INDIECSDATA,
        ERROR_UIPERSISTDATA_UNKNOWN,
        ERROR_INVALID_PAYLOAD,
        ERROR_INVALID_DIFFCODE,
        ERROR_MDW_UNHANDLED_TABLE_TYPE,
        ERROR_MDW_MODULE_NOT_FOUND,
        ERROR_MDW_PARAM_MERGE,
        ERROR_MDW_PARSE_PARAM,
        ERROR_MDW_MODULE_NOT_FOUND_IN_TOPOLOGY,
        ERROR_MODULE_ALREADY_PRESENT,
        ERROR_UNKNOWN_AREA,
        ERROR_FEATURE_NOT_SUPPORTED,
        FAILED_SET_ACDB_DELTA_CAL_DATA,
        WARNING_SET_ACDB_DELTA_CAL_DATA,
        WARNING,
        ERROR_MDW_MULTIPLE_MODULE_INSTANCES_FOUND,
        ERROR_DELETING_NONE_TOPOLOGY,
        ERROR_UNABLE_TO_INITIALIZE_DEFAULT_DATA_LIBRARY,
        /// <summary>
        /// Add new result codes after this entry.
        /// </summary>
        ERROR_TOPOLOGY_IN_USE
    }

    /// <summary>
    /// Describes how the prime index of a table is built
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// The order of these values sets their numeric values, starting with NONE at zero.
        /// </summary>
        PRIME_INDEX_NONE,
        PRIME_INDEX_DEVID,
        PRIME_INDEX_DEVPAIR
    }

    /// <summary>
    /// Describes the kind of a volume module
    /// </summary>
    public enum VOLUME_MODULE_TYPE
    {
        /// <summary>
        /// VMT_NONE is zero; VMT_UNKNOWN is a separate value from it.
        /// </summary>
        VMT_NONE,
        VMT_AUDIO,
        VMT_VOICE,
        VMT_UNKNOWN
    }

}

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Values are explicit; 8 is not assigned, so UNKNOWN is 9 and the later codes count from
    /// there.
    /// </summary>
    public enum RESULT
    {
        /// <summary>
        /// FAILURE is 0, so a default value reads as failure.
        /// </summary>
        FAILURE = 0, // Indicates Function failure.
        SUCCESS = 1, // Indicates Function success.
        SUCCESS_WITH_WARNING = 2,// Indicate Success but something should be noted.
        SUCCESS_REQUIRE_WSP_FOR_OPENDSP = 3,//Indicates for a successful call where later a WSP import is needed on target for OPENDSP.
        INVALID_USECASE = 4, // Indicates specified Usecase is invalid so no action is performed.
        //GetCalibrationData calls return this status value when executed in CodecPlugin has not been supplied with configuration so no read/write actions will be processed
        CODECPLUGIN_UNINITIALIZED = 5,
        CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP = 6,
        FAILURE_WITH_WARNING = 7,//indicates failure something should be noted
        //Internal
        UNKNOWN = 9,
        UNKNOWN_FILE_EXTENSION = 10,
        UNSUPPORTED_AUDIO_TYPE = 11,
        EMPTY_FILE = 12,
        LOAD_SUCCESS = 13,
        INCOMPLETE_DECODE_OPERATION = 14,
        INCOMPLETE_ENCODE_OPERATION = 15,
        DECODE_SUCCESS = 16,
        SELECTION_NONE = 17,
        WRITE_SUCCESS = 18,
        HTF_FILE_CREATION_FAILED = 19,
        INVALID_ARGUMENT = 20,	//INVALID_ARGUMENT returned to indicate an invalid argument was specified in the call.
        OVERWRITE_DECLINED = 21, //Exporting features declined overwriting existing file(s).
        OPERATION_CANCELLED = 22, //Exporting features canceled operation.
        //Additional Administration Codes
        EMPTY_MODULE_LIST = 23,	//Indicates an empty module list on a ReplaceModuleList call.
        PARAMETERS_SAVE_NONE = 24, //Parameters supplied for an Apply operation are all marked to not store.
        DEFAULTS_EMPTY = 25, //SaveParamsToDefaults return if supplied empty file string.
        INVALID_FILE = 26, //Indicates the file was missing or invalid.
        BLOCKS_EMPTY = 27,//Indicates that Module Blocks list is empty on an ApplyBlocksToTarget call
        INVALID_OPERATOR_ID_LIST = 28, //Indicates the operator ID list is invalid on an ApplyBlocksToTarget
        DUPLICATE_OPERATOR_ID = 29, //Indicates one of the operator IDs is a duplicate of an existing ID
        INVALID_OPERATOR_ID = 30,     //Indicates an invalid operator ID is in the list for ApplyBlocksToTarget
        DUPLICATE_UCID = 31, //RetVal returned by SetModuleList in case of duplicate ucids.
        UNIQUE_PSID_OFFLINE = 32, //RetVal returned by SetModuleList in case of duplicate PSIDs for a multi-block module IN OFFLINE MODE.
        UNIQUE_PSID_ONLINE = 33, //RetVal returned by SetModuleList in case of duplicate PSIDs for a multi-block module IN ONLINE MODE.
    }
}

using System;
using com.obviro.mm.avt.qact.OBPMSessionManager.WorkSpaceFileManager;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// Status codes held in OBPMSMResult.Code; only SUCCESS is 0, and the numeric values should
    /// stay fixed for callers that compare them.
    /// </summary>
    public enum OBPM_QSM_RESULT
    {
        SUCCESS = 0,                            // Success
        ERROR_UNKNOWN = 1,                      // Unknown Error 
        WARNING_REQUIRE_QWSP_FILE = 2,          //Need .qwsp file and uses cannot not opne this file type
        WARNING_NO_GLOBAL_FILE_OPENED = 3,      // user aborted opening Global file
        WARNING_IMPORT_XML_PARTIAL_FAILURE = 4, // importing a system diagram file succeeded, but encounterd missing / erroneous items
        ERROR_FILE_OPEN_USER_CANCELED = 5,      // User cancled the file open dialog box
        ERROR_INVALID_SESSION_STATE = 6,        // Invalid session state
        ERROR_INVALID_FILE_PATH = 7,            // Invalid file path
        ERROR_LENGTH_MISMATCH = 8,              // Input/response sizes mismatch with commands
        ERROR_FILE_TYPE_NOT_FOUND = 9,          // SDF file type is not known
        ERROR_DATA_NOT_FOUND = 10,              //Data given is not found
        ERROR_INPUT_LENGTH_MISMATCH = 11,       // Input Length(of Property structure)Mismatches with actual data lengths of properties .
        ERROR_DEVICE_PROPERTY_NOT_FOUND = 12,   // Device PropertyNot Found.
        ERROR_GLOBAL_PROPERTY_NOT_FOUND = 13,   // Global Device PropertyNot Found.
        ERROR_CODEC_PROPERTY_NOT_FOUND = 14,    // Codec PropertyNot Found.
        /// <summary>
        /// Returned by workspace parsing both for XML that cannot be read and for required
        /// attributes that are missing.
        /// </summary>
        ERROR_INVALID_FILE_FORMAT = 15,         // Invalid file format.
        /// <summary>
        /// Workspace saving reports every failure with this code, not only permission errors.
        /// </summary>
        ERROR_ACCESS_DENIED = 16,               // Access Denied.
        ERROR_VERSION_NOT_FOUND = 17,           // No Version Found.
        ERROR_XML_DEFINITIONS_NOT_FOUND = 18,   //Xml Definiitions Not Found.
        ERROR_INVALID_FILE_CONTENT = 19,        // Contents of the file is not valid
        ERROR_CORRUPTED_PARAM_DEFINITION = 20,  // The description of the area fields are wrong.
        ERROR_AREA_NOT_FOUND = 21,              // Area Node is not found.
        ERROR_TOPOLOGY_NOT_FOUND = 22,          // Topology Node is not found.
        ERROR_INDICES_NOT_FOUND = 23,           // Indices Node is not found.
        ERROR_INTERFACE_DEF_NOT_FOUND = 24,     // Interface Definition Node not found.
        ERROR_INDEX_TYPE_NOT_FOUND = 25,        // Index Type specified is not in the range.
        ERROR_INDEX_ID_NOT_FOUND = 26,          // Index Id isnot found
        ERROR_INVALID_FILE_TYPE = 27,           // Invalid type of File.
        ERROR_DEVDESIGNER_VERSION_NOT_MATCHING = 28, // No Xml Version matching between devdesigner and description file.
        INFO_NO_DATAVIEW_FOR_A_MODULE = 29,     // Dataview information is not available for the Module.
        ERROR_OBPMVERSION_NOT_SUPPORTED = 30, // Higher version of XML is detected(Maximum supported version is 1.2.X).
        ERROR_FEATUREPLUGIN_NOT_FOUND = 31,     // Specified Feature Plugin not found for the Module.
        INFO_NO_SPECIAL_CASE = 32,              // Specific case is not found..
        ERROR_PID_DEFAULTDATA_NOT_FOUND = 33,   // The default data for the specified PID is not found.
        INFO_WDSP_NOT_SUPPORTED = 34,           // Returns that Kymera is not supported offline
        /// <summary>
        /// The WARNIG spelling is part of the member names; renaming it breaks callers.
        /// </summary>
        WARNIG_UIPERSISTDATA_NO_UNIQUEDATA = 35,      // UI persist data initialized without unique data for a module
        WARNIG_UIPERSISTDATA_NO_INDIECSDATA = 36,     // UI persist data initialized without indievig and csdata not present
        ERROR_UIPERSISTDATA_UNKNOWN = 37,       // unknwon error while trying to init/process ui persist data
        ERROR_INVALID_PAYLOAD = 38,             // relays the error if the packed payload or the response is not correct
        ERROR_INVALID_DIFFCODE = 39             // indicates an incorrect Diff Code enum has been used to create a cal regression set.
    }
}

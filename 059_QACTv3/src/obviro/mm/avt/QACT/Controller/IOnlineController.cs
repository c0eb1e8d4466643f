/*
 * Declares the controller contract for a session connected to a device. It combines file access,
 * data views, target connection, real-time tuning, file transfer and media control, and adds
 * connection events and two device calls. It also defines the open-result, result and status
 * enums.
 */
using System;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace obviro.mm.avt.QACT.Controller
{

    public interface IOnlineController : IBaseController, ISessionInfo
                                      , IFileAccess
                                      , IDataViewAccess
                                      , IAMDBManager
                                      , ITargetConnect
                                      , IRealTimeController
                                      , ICodecRealtimeTuning
                                      , IFileTransferService
                                      , IMediaControlService
    {
        /// <summary>
        /// The three events report connection progress, connection completion and a request for a
        /// workspace file, each with its own EventArgs type.
        /// </summary>
        event EventHandler<ConnectionProgressEventArgs> OnOnlineConnectionProgressChanged;
        event EventHandler<ConnectionCompleteEventArgs> OnOnlineConnectionComplete;
        event EventHandler<ConnectionRequestWorkspaceFileArgs> OnOnlineRequestWorkspaceFile;

        QACTRESULT EnableANC(bool flag, uint devID);

        /// <summary>
        /// Besides the new source and sink IDs for refEndpoint, the previous audio terminal ID
        /// comes back through prevAudioTerminalID.
        /// </summary>
        QACTRESULT UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID);
    }
    //========================
    public enum QACT_OPEN_FILE_RESULT
    {
        /// <summary>
        /// UNKNOWN is the first member, so it is the enum's default value (0).
        /// </summary>
        UNKNOWN,
        SUCCESS,
        UNKNOWN_FILE_EXTENSION,
        NEED_LOWER_QACT_VERSION,
        NEED_HIGHER_QACT_VERSION,
        INVALID_ACDB_FILE_HEADER_FORMAT,
        INVALID_ACDB_FILE_HEADER_CONTENT,
        UNSUPPORTED_ACDB_VERSION,
        CORRUPTED_FILE_DATA,
        INVALID_ACDB_FILE_PATH,
        INVALID_XML_FORMAT_WSP,
        INCOMPATIBLE_ACDB_VERSION_WSP,
        GLOBAL_FILE_NOT_FOUND,
        CANNOT_OPEN_INDIVIDUAL_ACDB_FILE,
    }
    //========================
    public enum RESULT
    {
        /// <summary>
        /// FAILURE comes first, so a default-initialised RESULT reads as failure rather than
        /// success.
        /// </summary>
        FAILURE,
        SUCCESS,
        SUCCESS_WITH_WARNING,
        SUCCESS_REQUIRE_WSP_FOR_OPENDSP,
        INVALID_USECASE,
        CODECPLUGIN_UNINITIALIZED,
        CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP,
        FAILURE_WITH_WARNING,
        SUCCESS_ADIE_RTC_UNSUPPORTED,
        WARNING,
        OPERATION_CANCLED,
        FILE_NOT_FOUND_ERROR,
        FILE_PARSE_ERROR,
    }
    //========================
    public enum STATUS
    {
        /// <summary>
        /// NONE is the default (0) value.
        /// </summary>
        NONE,
        FILE_OPENED,
        TARGET_CONNECT
    }
}

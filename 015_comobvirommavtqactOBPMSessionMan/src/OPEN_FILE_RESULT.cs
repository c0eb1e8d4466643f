/*
 * Codes that an OpenFileResult carries to say how opening a workspace ended. UNKNOWN is 0, so it
 * is the enum's default value.
 */
namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public enum OPEN_FILE_RESULT
    {
        UNKNOWN = 0,
        SUCCESS = 1,
        UNKNOWN_FILE_EXTENSION = 2,
        NEED_LOWER_OBPM_VERSION = 3,
        NEED_HIGHER_OBPM_VERSION = 4,
        CORRUPTED_FILE_DATA = 5,
        INVALID_XML_FORMAT_WSP = 6,
        GLOBAL_FILE_NOT_FOUND = 7,
        INVALID_FILE_PATH_WSP = 8
    }
}

namespace obviro.mm.avt.OBPM.Controller
{
    // Enumeration value for offline Open File.
    // Specified WSP/ZIP File opening statuses.
    public enum OBPM_OPEN_FILE_RESULT
    {
        /// <summary>
        /// UNKNOWN is 0 so a default value never reads as success; INVALID_XML_FORMAT_WSP is 4.
        /// </summary>
        UNKNOWN = 0, // Default return value.
        SUCCESS, // File was successfully loaded.
        UNKNOWN_FILE_EXTENSION, // Unknown File type was specified.
        CORRUPTED_FILE_DATA, // Data in the requested file is corrupted.
        INVALID_XML_FORMAT_WSP,
    }
}

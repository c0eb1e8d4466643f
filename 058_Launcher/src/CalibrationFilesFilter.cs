/*
 * File-type filter choices for calibration files, numbered from one rather than zero.
 */
namespace Launcher
{
    internal enum CalibrationFilesFilter
    {
        ALL_FILES       = 1,
        WORKSPACE_FILES = 2,
        ACDB_FILES      = 3,
        SOURCE_FILES    = 4,
        IMAGE_FILES     = 5,
        HEADER_FILES    = 6
    }
}

/*
 * Numbers warning kinds from 1, so the default value 0 names no member.
 */
namespace ResourcesLibrary
{
    public enum WarningType
    {
        FILE_OPENING_5_0_X = 1,
        DEVICE_DESIGNER_DEVICE_CHECK_5_0_X,
        APP_FRIENDLY_WARNINGS
    }
}

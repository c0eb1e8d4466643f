/*
 * Lists monitor modes; UNKNOWN is 0, so it is the enum's default value.
 */
namespace ResourcesLibrary
{
    public enum MONITORMODE
    {
        UNKNOWN = 0,
        RTC,
        RTM       
    }
}

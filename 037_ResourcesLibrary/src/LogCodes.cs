/*
 * Holds a single log code, kept as a short constant.
 */
namespace ResourcesLibrary
{
    public static class LogCodes
    {
        public const short RTM_LOG_CODE = 0x184B;
    }
}

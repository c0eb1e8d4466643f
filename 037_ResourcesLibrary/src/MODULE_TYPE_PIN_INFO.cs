/*
 * Marks module pin info as STATIC (0) or DYNAMIC (1).
 */
namespace ResourcesLibrary
{
    public enum MODULE_TYPE_PIN_INFO
    {
        STATIC,
        DYNAMIC
    }
}

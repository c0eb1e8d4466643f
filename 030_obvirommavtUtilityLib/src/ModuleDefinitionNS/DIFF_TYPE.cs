/*
 * Difference kinds for single items; SAME is 0, so it is the default.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public enum DIFF_TYPE
    {
        SAME = 0,
        NEW = 1,
        DIFFERENT = 2,
        NOT_FOUND = 3,
        REPLACE = 4,
    }
}

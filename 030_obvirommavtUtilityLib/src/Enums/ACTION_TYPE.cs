/*
 * ADD has no initializer, so it takes 1, the value after UNKNOWN.
 */
namespace obviro.mm.avt.UtilityLib.Enums
{
    public enum ACTION_TYPE
    { 
        UNKNOWN=0,
        ADD, 
        DELETE=2,
        UPDATE=3,
        OVERWRITE=4,
        REFRESHED=5,
        ACTION_BIT_AREA_SET=6,
        ACTION_BIT_AREA_CLEAR=7
    }
}

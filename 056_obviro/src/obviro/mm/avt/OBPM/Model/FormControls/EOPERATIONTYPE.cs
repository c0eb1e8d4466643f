/*
 * Operation kinds: load, save, UCID manipulation, OPID selection, and validation detail.
 */
namespace obviro.mm.avt.OBPM.Model.FormControls
{
    public enum EOPERATIONTYPE
    {
        LOAD,
        SAVE,
        UCID_MANIPULATION,
        OPID_SELECTION,
        VALIDATION_DETAIL
    }
}

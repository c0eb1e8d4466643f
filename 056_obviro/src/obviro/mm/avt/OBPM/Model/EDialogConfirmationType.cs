/*
 * Kinds of confirmation dialog: file exists, override confirmation, and PC/DSP variance.
 */
namespace obviro.mm.avt.OBPM.Model
{
    public enum EDialogConfirmationType
    {
        FILE_EXISTS,
        OVERRIDE_CONFIRMATION,
        PC_DSP_VARIANCE
    }
}

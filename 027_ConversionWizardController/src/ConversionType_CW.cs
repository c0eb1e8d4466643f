/*
 * Declares two enums: the kinds of input file and the kinds of conversion.
 */
namespace ConversionWizardController
{
    public enum FileType_CW
    {
        QWSP,
        ACDB,
        IMG,
        UNKNOWN
    };

    public enum ConversionType_CW
    {
        NONE,
        ACDB,
        SWP,
        CODEC
    };
}

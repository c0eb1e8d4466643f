/*
 * Local enums: DSP choices with display descriptions, and the kinds of comparison offered.
 */
using System.ComponentModel;

namespace obviro.mm.avt.DiffMergeWizard.Views.Utility
{
    enum DSPTYPE
    {
        [DescriptionAttribute("DSP0 (ADSP)")]
        ADSP = 0,
        [DescriptionAttribute("DSP1 (WDSP)")]
        WDSP,
    };

    enum DIFFTYPE
    {
        DEFINITIONS = 0,
        DATA,
        ACDBDELTA,
    };
}

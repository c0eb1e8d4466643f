/*
 * Declares eight named values, numbered 0 to 7 in declaration order because none has an explicit
 * value.
 */
namespace obviro.mm.avt.DiffMergeEngineNS
{
    public enum DIFF_CAPABILITIES
    {
        ADSP_DEFINITIONS,
        ADSP_INSTANCE_DEFINITIONS,
        WDSP_DEFINITIONS,
        ACDBDELTA_FILES,  
        DSP_INSTANCE_IDS_SUPPORTED,
        DSP_INSTANCE_IDS_NOT_SUPPORTED,
        WHS_NOT_SUPPORTED,
        USECASE,
    };      
}

namespace obviro.mm.avt.DiffMergeEngineNS
{
    public enum DIFF_CAPABILITIES
    {
        ADSP_DEFINITIONS,
        ADSP_INSTANCE_DEFINITIONS,
        WDSP_DEFINITIONS,
        ACDBDELTA_FILES,  
    };      
}

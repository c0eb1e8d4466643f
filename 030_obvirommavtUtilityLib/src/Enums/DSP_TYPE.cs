namespace obviro.mm.avt.UtilityLib.Enums
{
    /// <summary>
    /// UNKOWN is the zero default, so an uninitialized DSP_TYPE reads as unknown.
    /// </summary>
    public enum DSP_TYPE
    {
        UNKOWN = 0,
        ADSP = 1,
        MDSP = 2,
        SDSP = 3,
        CDSP = 4,
        WDSP = 5,
        WHS = 6,
        KYMERA = 7,
        // Processor kinds named by the session manager (060).
        LPASS_0 = 8,
        LPASS_1 = 9,
        OpenDSP = 10,
        RV = 11,
        VV = 12,
        SW = 15,
        TALVAVAN = 16,
        COMMON = 17,
        DSP_MODULE_DEFINITION = 18,
        // Processor kinds named by the main application (059); values chosen here.
        GDSP = 19,
        ADSP_AVT = 20,
        // Processor kind named by the diff/merge window (004); value chosen here.
        COHO = 21,
    }
}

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
    }
}

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    /// <summary>
    /// Which side of the response a mask limit bounds: Min is the lower limit, Max the upper.
    /// </summary>
    public enum LimitType
    {
        Min,
        Max
    }

    /// <summary>
    /// Result of the upper/lower mask consistency check.
    /// </summary>
    public enum MaskConsistencyFailType
    {
        SUCCESS,
        NON_EQUAL_FREQUENCY_LIMIT_COUNT,
        LOWER_UPPER_OVERLAP
    }

    /// <summary>
    /// Where Mask.Parse stands in a mask file: before any section, in the graphic section or one
    /// of its blocks, in the mask section or one of its limit blocks.
    /// </summary>
    internal enum MaskFileReaderState
    {
        START,
        GRAPHIC_CONFIG,
        GRAPHIC_CONFIG_IN,
        MASK_CONFIG,
        MASK_CONFIG_IN
    }
}

/*
 * Declares the enumerations used when comparing two sides of calibration data: per-entry
 * difference codes, which entries to show, which side was clicked, and how strictly devices are
 * matched.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    public enum DiffCodes
    {
        SAME,
        DIFF,
        LEFT_UNIQUE,
        RIGHT_UNIQUE,
        LEFT_INTERNAL,
        RIGHT_INTERNAL,
        IGNORE,
        BLACKLIST,
        /// <summary>
        /// None of these enums set explicit values, so members number from zero in order; this one
        /// is 8, and reordering would change any stored numbers.
        /// </summary>
        eDiffCalVerifyModify
    };

    /// <summary>
    /// NONE has the value 2.
    /// </summary>
    public enum DiffShowType
    {
        ALL,
        DIFFERENCES,
        NONE,
        DiffShowTypeSecondaryOnly,
        DiffShowTypePrimaryOnly
    }


    public enum DiffClick
    {
        ON_LEFT,
        ON_RIGHT
    }

    public enum DiffCompareType
    {
        ALL,
        IGNORE_DEVICE,
        IGNORE_DEVICE_PAIR
    }



}

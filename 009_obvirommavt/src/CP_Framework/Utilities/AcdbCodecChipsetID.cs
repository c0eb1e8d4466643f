/*
 * Numeric codec chipset IDs: values count up by one from 1, except where an explicit value jumps
 * ahead.
 */
namespace obviro.mm.avt.CP_Framework.Utilities
{
    public enum AcdbCodecChipsetID
    {
        MSM8X52 = 1,
        WCD9335,
        WSA881X_ANALOG,
        WSA881X_SOUNDWIRE,
        WSA881X,
        MSM8909,
        WCD9330,
        WCD9326,
        WCD9320,
        WCD9310,
        WCD9306,
        WCD9302,
        MSM8X16,
        MSM8X10,
        /// <summary>
        /// This explicit value leaves 15 unused, and WCD9341 then takes 17.
        /// </summary>
        WCD9340 = 16,
        WCD9341,
        WHS9410 = 21,
        WHS9420 = 22,
        CODEC_UNDEFINED = 0xFFFE
    }
}

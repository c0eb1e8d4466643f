/*
 * Lists the six receive variants and their download counterparts. UNKNOWN is zero and has no
 * identifier in Constants.MODULE_ID_MAP.
 */
namespace obviro.mm.avt.CVCRECVFeaturePlugin
{
    internal enum ECNS_MODULE
    {
        UNKNOWN = 0,
        NB = 1,
        WB = 2,
        UWB = 3,
        SWB = 4,
        FB = 5,
        FE = 6,
        DOWNLOAD_NB = 7,
        DOWNLOAD_WB = 8,
        DOWNLOAD_UWB = 9,
        DOWNLOAD_SWB = 10,
        DOWNLOAD_FB = 11,
        DOWNLOAD_FE = 12,
    }
}

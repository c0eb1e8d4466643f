/*
 * Declares the numeric module identifiers shared with CVC Send as an int-backed enum. Every member
 * except None has an explicit value, so renaming or reordering members leaves the numbers
 * unchanged, while editing a number changes what gets matched. The list is grouped by name, not
 * sorted by value. No two members share a value, so each value maps back to exactly one name.
 */
using Microsoft.Win32;
using obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Serialization;



namespace obviro.mm.avt.CVCSendFeaturePlugin
{
    #region EMODULEID
    //THIS MUST BE SAME AS WHATS DEFINED IN CVC Send SO DONT CHANGE!
    public enum EMODULEID
    {
        /// <summary>
        /// None takes the implicit value 0, which is also the default of an uninitialised EMODULEID
        /// field; no other member uses 0.
        /// </summary>
        None,
        /// <summary>
        /// Values without DOWNLOAD lie between 28 and 125 and leave gaps (29, 31, 34, 43, 44, 72 to
        /// 74, 83 to 85). Casting an int from a gap still compiles, but it yields a value with no
        /// name, and Enum.IsDefined reports it as undefined.
        /// </summary>
        CVC_SEND_1M_HS_NB = 35,
        CVC_SEND_1M_HS_WB = 36,
        CVC_SEND_2M_HSE_NB = 37,
        CVC_SEND_2M_HSE_WB = 38,
        CVC_SEND_2M_HSB_NB = 39,
        CVC_SEND_2M_HSB_WB = 40,
        CVC_SEND_1M_SPKR_NB = 41,
        CVC_SEND_1M_SPKR_WB = 42,
        CVC_SEND_2M_SPKRB_NB = 45,
        CVC_SEND_2M_SPKRB_WB = 46,
        /// <summary>
        /// This group, at 28 to 33, sits numerically below the members declared above it, so
        /// declaration order does not follow value order; any code that compares or sorts these
        /// values must not assume list order.
        /// </summary>
        CVC_SEND_1M_AUTO_NB = 28,
        CVC_SEND_1M_AUTO_WB = 30,
        CVC_SEND_2M_AUTO_NB = 32,
        CVC_SEND_2M_AUTO_WB = 33,
        CVC_SEND_3M_SPKRB_NB = 68,
        CVC_SEND_3M_SPKRB_WB = 69,
        CVC_SEND_4M_SPKRB_NB = 70,
        CVC_SEND_4M_SPKRB_WB = 71,
        CVC_SEND_3M_HSE_NB = 75,
        CVC_SEND_3M_HSE_WB = 76,
        CVC_SEND_3M_HSB_NB = 77,
        CVC_SEND_3M_HSB_WB = 78,
        CVC_SEND_3M_SPKRCIRC_NB = 79,
        CVC_SEND_3M_SPKRCIRC_WB = 80,
        CVC_SEND_4M_SPKRCIRC_NB = 81,
        CVC_SEND_4M_SPKRCIRC_WB = 82,
        /// <summary>
        /// From 86 on, the values run without gaps up to 125, three per name stem in the order UWB,
        /// SWB, FB: for example, 1M_AUTO takes 86, 87 and 88, and 2M_AUTO takes 89, 90 and 91.
        /// </summary>
        CVC_SEND_1M_AUTO_UWB = 86,
        CVC_SEND_1M_AUTO_SWB = 87,
        CVC_SEND_1M_AUTO_FB = 88,
        CVC_SEND_2M_AUTO_UWB = 89,
        CVC_SEND_2M_AUTO_SWB = 90,
        CVC_SEND_2M_AUTO_FB = 91,
        CVC_SEND_1M_HS_UWB = 92,
        CVC_SEND_1M_HS_SWB = 93,
        CVC_SEND_1M_HS_FB = 94,
        CVC_SEND_2M_HSE_UWB = 95,
        CVC_SEND_2M_HSE_SWB = 96,
        CVC_SEND_2M_HSE_FB = 97,
        CVC_SEND_2M_HSB_UWB = 98,
        CVC_SEND_2M_HSB_SWB = 99,
        CVC_SEND_2M_HSB_FB = 100,
        CVC_SEND_3M_HSE_UWB = 101,
        CVC_SEND_3M_HSE_SWB = 102,
        CVC_SEND_3M_HSE_FB = 103,
        CVC_SEND_3M_HSB_UWB = 104,
        CVC_SEND_3M_HSB_SWB = 105,
        CVC_SEND_3M_HSB_FB = 106,
        CVC_SEND_1M_SPKR_UWB = 107,
        CVC_SEND_1M_SPKR_SWB = 108,
        CVC_SEND_1M_SPKR_FB = 109,
        CVC_SEND_2M_SPKRB_UWB = 110,
        CVC_SEND_2M_SPKRB_SWB = 111,
        CVC_SEND_2M_SPKRB_FB = 112,
        CVC_SEND_3M_SPKRB_UWB = 113,
        CVC_SEND_3M_SPKRB_SWB = 114,
        CVC_SEND_3M_SPKRB_FB = 115,
        CVC_SEND_4M_SPKRB_UWB = 116,
        CVC_SEND_4M_SPKRB_SWB = 117,
        CVC_SEND_4M_SPKRB_FB = 118,
        CVC_SEND_3M_SPKRCIRC_UWB = 119,
        CVC_SEND_3M_SPKRCIRC_SWB = 120,
        CVC_SEND_3M_SPKRCIRC_FB = 121,
        CVC_SEND_4M_SPKRCIRC_UWB = 122,
        CVC_SEND_4M_SPKRCIRC_SWB = 123,
        CVC_SEND_4M_SPKRCIRC_FB = 124,
        CVC_SEND_3M_SPKRCIRC_VA_WB = 125,
        /// <summary>
        /// Every DOWNLOAD value is 16384 or higher, so none collides with the values above. No
        /// fixed offset links a member to its DOWNLOAD twin: 1M_HS_NB is 35 against 16402, a gap of
        /// 16367, while 1M_AUTO_NB is 28 against 16398, a gap of 16370, so one value cannot be
        /// computed from the other.
        /// </summary>
        CVC_SEND_1M_HS_NB_DOWNLOAD = 16402,
        CVC_SEND_1M_HS_WB_DOWNLOAD = 16403,
        CVC_SEND_2M_HSE_NB_DOWNLOAD = 16404,
        CVC_SEND_2M_HSE_WB_DOWNLOAD = 16405,
        CVC_SEND_2M_HSB_NB_DOWNLOAD = 16406,
        CVC_SEND_2M_HSB_WB_DOWNLOAD = 16407,
        CVC_SEND_1M_SPKR_NB_DOWNLOAD = 16408,
        /// <summary>
        /// 16387 is the lowest DOWNLOAD value and breaks the rising run around it, which goes from
        /// 16408 down to 16387 and then back up to 16409.
        /// </summary>
        CVC_SEND_1M_SPKR_WB_DOWNLOAD = 16387,
        CVC_SEND_2M_SPKRB_NB_DOWNLOAD = 16409,
        CVC_SEND_2M_SPKRB_WB_DOWNLOAD = 16410,
        CVC_SEND_1M_AUTO_NB_DOWNLOAD = 16398,
        CVC_SEND_1M_AUTO_WB_DOWNLOAD = 16399,
        CVC_SEND_2M_AUTO_NB_DOWNLOAD = 16400,
        CVC_SEND_2M_AUTO_WB_DOWNLOAD = 16401,
        CVC_SEND_3M_SPKRB_NB_DOWNLOAD = 16411,
        CVC_SEND_3M_SPKRB_WB_DOWNLOAD = 16412,
        CVC_SEND_4M_SPKRB_NB_DOWNLOAD = 16413,
        CVC_SEND_4M_SPKRB_WB_DOWNLOAD = 16414,
        CVC_SEND_3M_HSE_NB_DOWNLOAD = 16415,
        CVC_SEND_3M_HSE_WB_DOWNLOAD = 16416,
        CVC_SEND_3M_HSB_NB_DOWNLOAD = 16417,
        CVC_SEND_3M_HSB_WB_DOWNLOAD = 16418,
        CVC_SEND_3M_SPKRCIRC_NB_DOWNLOAD = 16419,
        CVC_SEND_3M_SPKRCIRC_WB_DOWNLOAD = 16420,
        CVC_SEND_4M_SPKRCIRC_NB_DOWNLOAD = 16421,
        CVC_SEND_4M_SPKRCIRC_WB_DOWNLOAD = 16422,
        /// <summary>
        /// From here the DOWNLOAD values rise by one per member through 16461, following the same
        /// UWB, SWB, FB order per stem as the block without DOWNLOAD.
        /// </summary>
        CVC_SEND_1M_AUTO_UWB_DOWNLOAD = 16423,
        CVC_SEND_1M_AUTO_SWB_DOWNLOAD = 16424,
        CVC_SEND_1M_AUTO_FB_DOWNLOAD = 16425,
        CVC_SEND_2M_AUTO_UWB_DOWNLOAD = 16426,
        CVC_SEND_2M_AUTO_SWB_DOWNLOAD = 16427,
        CVC_SEND_2M_AUTO_FB_DOWNLOAD = 16428,
        CVC_SEND_1M_HS_UWB_DOWNLOAD = 16429,
        CVC_SEND_1M_HS_SWB_DOWNLOAD = 16430,
        CVC_SEND_1M_HS_FB_DOWNLOAD = 16431,
        CVC_SEND_2M_HSE_UWB_DOWNLOAD = 16432,
        CVC_SEND_2M_HSE_SWB_DOWNLOAD = 16433,
        CVC_SEND_2M_HSE_FB_DOWNLOAD = 16434,
        CVC_SEND_2M_HSB_UWB_DOWNLOAD = 16435,
        CVC_SEND_2M_HSB_SWB_DOWNLOAD = 16436,
        CVC_SEND_2M_HSB_FB_DOWNLOAD = 16437,
        CVC_SEND_3M_HSE_UWB_DOWNLOAD = 16438,
        CVC_SEND_3M_HSE_SWB_DOWNLOAD = 16439,
        CVC_SEND_3M_HSE_FB_DOWNLOAD = 16440,
        CVC_SEND_3M_HSB_UWB_DOWNLOAD = 16441,
        CVC_SEND_3M_HSB_SWB_DOWNLOAD = 16442,
        CVC_SEND_3M_HSB_FB_DOWNLOAD = 16443,
        CVC_SEND_1M_SPKR_UWB_DOWNLOAD = 16444,
        CVC_SEND_1M_SPKR_SWB_DOWNLOAD = 16445,
        CVC_SEND_1M_SPKR_FB_DOWNLOAD = 16446,
        CVC_SEND_2M_SPKRB_UWB_DOWNLOAD = 16447,
        CVC_SEND_2M_SPKRB_SWB_DOWNLOAD = 16448,
        CVC_SEND_2M_SPKRB_FB_DOWNLOAD = 16449,
        CVC_SEND_3M_SPKRB_UWB_DOWNLOAD = 16450,
        CVC_SEND_3M_SPKRB_SWB_DOWNLOAD = 16451,
        CVC_SEND_3M_SPKRB_FB_DOWNLOAD = 16452,
        CVC_SEND_4M_SPKRB_UWB_DOWNLOAD = 16453,
        CVC_SEND_4M_SPKRB_SWB_DOWNLOAD = 16454,
        CVC_SEND_4M_SPKRB_FB_DOWNLOAD = 16455,
        CVC_SEND_3M_SPKRCIRC_UWB_DOWNLOAD = 16456,
        CVC_SEND_3M_SPKRCIRC_SWB_DOWNLOAD = 16457,
        CVC_SEND_3M_SPKRCIRC_FB_DOWNLOAD = 16458,
        CVC_SEND_4M_SPKRCIRC_UWB_DOWNLOAD = 16459,
        CVC_SEND_4M_SPKRCIRC_SWB_DOWNLOAD = 16460,
        CVC_SEND_4M_SPKRCIRC_FB_DOWNLOAD = 16461,
        /// <summary>
        /// Stands alone at 16518, leaving 16462 to 16517 unused; its counterpart without DOWNLOAD
        /// is CVC_SEND_3M_SPKRCIRC_VA_WB at 125.
        /// </summary>
        CVC_SEND_3M_SPKRCIRC_VA_WB_DOWNLOAD =16518

    }
    #endregion
}

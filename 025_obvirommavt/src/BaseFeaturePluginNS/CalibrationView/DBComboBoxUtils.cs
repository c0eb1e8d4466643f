/*
 * Holds two fixed lookup tables that pair a decibel gain label, written as text, with an integer
 * gain value. One table is scaled so that the 0.0 label holds 8192 and the other so that it holds
 * 4096. Both lists run from the highest gain, 18.0, downwards in 0.5 steps, so the 0.0 entry sits
 * at position 36 in each. In both lists the values fall strictly as the labels fall, so no value
 * appears twice. The lists are built by static field initializers, and the class has no methods.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView {
    /// <summary>
    /// The class keeps no state besides the two lists and offers no lookup, so a caller that wants
    /// the value for a label, or the label for a value, has to scan the list itself.
    /// </summary>
    static class DBComboBoxUtils {
        /// <summary>
        /// Entries step by 0.5 from 18.0 down to -56.0, and values in that range match 8192 ×
        /// 10^(dB/20) with the fraction dropped. For example, 6.0 gives 8192 × 1.9953 = 16345.2,
        /// stored as 16345; -0.5 gives 7733.7, stored as 7733; -20.0 gives 819.2, stored as 819.
        /// The largest value, 65071 at 18.0, still fits in an unsigned 16-bit number. Below -56.0
        /// the labels skip steps while the values count down 11, 10 and so on to 1, one entry each,
        /// ending at -72.5. There is no entry for the value 0.
        /// </summary>
        public static List<IndicesInfoStruct> GainDb2Q13ValueMapping = new List<IndicesInfoStruct> {
            new IndicesInfoStruct("18.0", 65071), new IndicesInfoStruct("17.5", 61431), new IndicesInfoStruct("17.0", 57994), new IndicesInfoStruct("16.5", 54750),
            new IndicesInfoStruct("16.0", 51688), new IndicesInfoStruct("15.5", 48796), new IndicesInfoStruct("15.0", 46067), new IndicesInfoStruct("14.5", 43490),
            new IndicesInfoStruct("14.0", 41057), new IndicesInfoStruct("13.5", 38760), new IndicesInfoStruct("13.0", 36592), new IndicesInfoStruct("12.5", 34545),
            new IndicesInfoStruct("12.0", 32612), new IndicesInfoStruct("11.5", 30788), new IndicesInfoStruct("11.0", 29066), new IndicesInfoStruct("10.5", 27440),
            new IndicesInfoStruct("10.0", 25905), new IndicesInfoStruct("9.5", 24456), new IndicesInfoStruct("9.0", 23088), new IndicesInfoStruct("8.5", 21796),
            new IndicesInfoStruct("8.0", 20577), new IndicesInfoStruct("7.5", 19426), new IndicesInfoStruct("7.0", 18339), new IndicesInfoStruct("6.5", 17313),
            new IndicesInfoStruct("6.0", 16345), new IndicesInfoStruct("5.5", 15430), new IndicesInfoStruct("5.0", 14567), new IndicesInfoStruct("4.5", 13752),
            new IndicesInfoStruct("4.0", 12983), new IndicesInfoStruct("3.5", 12257), new IndicesInfoStruct("3.0", 11571), new IndicesInfoStruct("2.5", 10924),
            new IndicesInfoStruct("2.0", 10313), new IndicesInfoStruct("1.5", 9736), new IndicesInfoStruct("1.0", 9191), new IndicesInfoStruct("0.5", 8677),
            new IndicesInfoStruct("0.0", 8192), new IndicesInfoStruct("-0.5", 7733), new IndicesInfoStruct("-1.0", 7301), new IndicesInfoStruct("-1.5", 6892),
            new IndicesInfoStruct("-2.0", 6507), new IndicesInfoStruct("-2.5", 6143), new IndicesInfoStruct("-3.0", 5799), new IndicesInfoStruct("-3.5", 5475),
            new IndicesInfoStruct("-4.0", 5168), new IndicesInfoStruct("-4.5", 4879), new IndicesInfoStruct("-5.0", 4606), new IndicesInfoStruct("-5.5", 4349),
            new IndicesInfoStruct("-6.0", 4105), new IndicesInfoStruct("-6.5", 3876), new IndicesInfoStruct("-7.0", 3659), new IndicesInfoStruct("-7.5", 3454),
            new IndicesInfoStruct("-8.0", 3261), new IndicesInfoStruct("-8.5", 3078), new IndicesInfoStruct("-9.0", 2906), new IndicesInfoStruct("-9.5", 2744),
            new IndicesInfoStruct("-10.0", 2590), new IndicesInfoStruct("-10.5", 2445), new IndicesInfoStruct("-11.0", 2308), new IndicesInfoStruct("-11.5", 2179),
            new IndicesInfoStruct("-12.0", 2057), new IndicesInfoStruct("-12.5", 1942), new IndicesInfoStruct("-13.0", 1833), new IndicesInfoStruct("-13.5", 1731),
            new IndicesInfoStruct("-14.0", 1634), new IndicesInfoStruct("-14.5", 1543), new IndicesInfoStruct("-15.0", 1456), new IndicesInfoStruct("-15.5", 1375),
            new IndicesInfoStruct("-16.0", 1298), new IndicesInfoStruct("-16.5", 1225), new IndicesInfoStruct("-17.0", 1157), new IndicesInfoStruct("-17.5", 1092),
            new IndicesInfoStruct("-18.0", 1031), new IndicesInfoStruct("-18.5", 973), new IndicesInfoStruct("-19.0", 919), new IndicesInfoStruct("-19.5", 867),
            new IndicesInfoStruct("-20.0", 819), new IndicesInfoStruct("-20.5", 773), new IndicesInfoStruct("-21.0", 730), new IndicesInfoStruct("-21.5", 689),
            new IndicesInfoStruct("-22.0", 650), new IndicesInfoStruct("-22.5", 614), new IndicesInfoStruct("-23.0", 579), new IndicesInfoStruct("-23.5", 547),
            new IndicesInfoStruct("-24.0", 516), new IndicesInfoStruct("-24.5", 487), new IndicesInfoStruct("-25.0", 460), new IndicesInfoStruct("-25.5", 434),
            new IndicesInfoStruct("-26.0", 410), new IndicesInfoStruct("-26.5", 387), new IndicesInfoStruct("-27.0", 365), new IndicesInfoStruct("-27.5", 345),
            new IndicesInfoStruct("-28.0", 326), new IndicesInfoStruct("-28.5", 307), new IndicesInfoStruct("-29.0", 290), new IndicesInfoStruct("-29.5", 274),
            new IndicesInfoStruct("-30.0", 259), new IndicesInfoStruct("-30.5", 244), new IndicesInfoStruct("-31.0", 230), new IndicesInfoStruct("-31.5", 217),
            new IndicesInfoStruct("-32.0", 205), new IndicesInfoStruct("-32.5", 194), new IndicesInfoStruct("-33.0", 183), new IndicesInfoStruct("-33.5", 173),
            new IndicesInfoStruct("-34.0", 163), new IndicesInfoStruct("-34.5", 154), new IndicesInfoStruct("-35.0", 145), new IndicesInfoStruct("-35.5", 137),
            new IndicesInfoStruct("-36.0", 129), new IndicesInfoStruct("-36.5", 122), new IndicesInfoStruct("-37.0", 115), new IndicesInfoStruct("-37.5", 109),
            new IndicesInfoStruct("-38.0", 103), new IndicesInfoStruct("-38.5", 97), new IndicesInfoStruct("-39.0", 91), new IndicesInfoStruct("-39.5", 86),
            new IndicesInfoStruct("-40.0", 81), new IndicesInfoStruct("-40.5", 77), new IndicesInfoStruct("-41.0", 73), new IndicesInfoStruct("-41.5", 68),
            new IndicesInfoStruct("-42.0", 65), new IndicesInfoStruct("-42.5", 61), new IndicesInfoStruct("-43.0", 57), new IndicesInfoStruct("-43.5", 54),
            new IndicesInfoStruct("-44.0", 51), new IndicesInfoStruct("-44.5", 48), new IndicesInfoStruct("-45.0", 46), new IndicesInfoStruct("-45.5", 43),
            new IndicesInfoStruct("-46.0", 41), new IndicesInfoStruct("-46.5", 38), new IndicesInfoStruct("-47.0", 36), new IndicesInfoStruct("-47.5", 34),
            new IndicesInfoStruct("-48.0", 32), new IndicesInfoStruct("-48.5", 30), new IndicesInfoStruct("-49.0", 29), new IndicesInfoStruct("-49.5", 27),
            new IndicesInfoStruct("-50.0", 25), new IndicesInfoStruct("-50.5", 24), new IndicesInfoStruct("-51.0", 23), new IndicesInfoStruct("-51.5", 21),
            new IndicesInfoStruct("-52.0", 20), new IndicesInfoStruct("-52.5", 19), new IndicesInfoStruct("-53.0", 18), new IndicesInfoStruct("-53.5", 17),
            new IndicesInfoStruct("-54.0", 16), new IndicesInfoStruct("-54.5", 15), new IndicesInfoStruct("-55.0", 14), new IndicesInfoStruct("-55.5", 13),
            new IndicesInfoStruct("-56.0", 12), new IndicesInfoStruct("-57.0", 11), new IndicesInfoStruct("-57.5", 10), new IndicesInfoStruct("-58.5", 9),
            new IndicesInfoStruct("-59.5", 8), new IndicesInfoStruct("-60.5", 7), new IndicesInfoStruct("-62.0", 6), new IndicesInfoStruct("-63.5", 5),
            new IndicesInfoStruct("-65.0", 4), new IndicesInfoStruct("-67.5", 3), new IndicesInfoStruct("-70.5", 2), new IndicesInfoStruct("-72.5", 1)
        };


        /// <summary>
        /// Same layout on a 4096 scale: 0.5 steps from 18.0 down to -50.0, with values matching
        /// 4096 × 10^(dB/20) with the fraction dropped. For example, 18.0 gives 32535.7, stored as
        /// 32535, and -0.5 gives 3866.9, stored as 3866. At equal labels a value is about half the
        /// one in GainDb2Q13ValueMapping, but not always exactly half, because each table drops its
        /// own fraction: at 6.0 this table holds 8172 and the other holds 16345. The top value,
        /// 32535, fits in a signed 16-bit number. Below -50.0 the labels skip steps while the
        /// values count down 11 to 1, ending at -70.0, so this list is shorter than the other.
        /// </summary>
        public static List<IndicesInfoStruct> GainDb2Q12ValueMapping = new List<IndicesInfoStruct> {
           new IndicesInfoStruct("18.0", 32535), new IndicesInfoStruct("17.5", 30715), new IndicesInfoStruct("17.0", 28997), new IndicesInfoStruct("16.5", 27375),
            new IndicesInfoStruct("16.0", 25844), new IndicesInfoStruct("15.5", 24398), new IndicesInfoStruct("15.0", 23033), new IndicesInfoStruct("14.5", 21745),
            new IndicesInfoStruct("14.0", 20528), new IndicesInfoStruct("13.5", 19380), new IndicesInfoStruct("13.0", 18296), new IndicesInfoStruct("12.5", 17272),
            new IndicesInfoStruct("12.0", 16306), new IndicesInfoStruct("11.5", 15394), new IndicesInfoStruct("11.0", 14533), new IndicesInfoStruct("10.5", 13720),
            new IndicesInfoStruct("10.0", 12952), new IndicesInfoStruct("9.5", 12228), new IndicesInfoStruct("9.0", 11544), new IndicesInfoStruct("8.5", 10898),
            new IndicesInfoStruct("8.0", 10288), new IndicesInfoStruct("7.5", 9713), new IndicesInfoStruct("7.0", 9169), new IndicesInfoStruct("6.5", 8656),
            new IndicesInfoStruct("6.0", 8172), new IndicesInfoStruct("5.5", 7715), new IndicesInfoStruct("5.0", 7283), new IndicesInfoStruct("4.5", 6876),
            new IndicesInfoStruct("4.0", 6491), new IndicesInfoStruct("3.5", 6128), new IndicesInfoStruct("3.0", 5785), new IndicesInfoStruct("2.5", 5462),
            new IndicesInfoStruct("2.0", 5156), new IndicesInfoStruct("1.5", 4868), new IndicesInfoStruct("1.0", 4595), new IndicesInfoStruct("0.5", 4338),
            new IndicesInfoStruct("0.0", 4096), new IndicesInfoStruct("-0.5", 3866), new IndicesInfoStruct("-1.0", 3650), new IndicesInfoStruct("-1.5", 3446),
            new IndicesInfoStruct("-2.0", 3253), new IndicesInfoStruct("-2.5", 3071), new IndicesInfoStruct("-3.0", 2899), new IndicesInfoStruct("-3.5", 2737),
            new IndicesInfoStruct("-4.0", 2584), new IndicesInfoStruct("-4.5", 2439), new IndicesInfoStruct("-5.0", 2303), new IndicesInfoStruct("-5.5", 2174),
            new IndicesInfoStruct("-6.0", 2052), new IndicesInfoStruct("-6.5", 1938), new IndicesInfoStruct("-7.0", 1829), new IndicesInfoStruct("-7.5", 1727),
            new IndicesInfoStruct("-8.0", 1630), new IndicesInfoStruct("-8.5", 1539), new IndicesInfoStruct("-9.0", 1453), new IndicesInfoStruct("-9.5", 1372),
            new IndicesInfoStruct("-10.0", 1295), new IndicesInfoStruct("-10.5", 1222), new IndicesInfoStruct("-11.0", 1154), new IndicesInfoStruct("-11.5", 1089),
            new IndicesInfoStruct("-12.0", 1028), new IndicesInfoStruct("-12.5", 971), new IndicesInfoStruct("-13.0", 916), new IndicesInfoStruct("-13.5", 865),
            new IndicesInfoStruct("-14.0", 817), new IndicesInfoStruct("-14.5", 771), new IndicesInfoStruct("-15.0", 728), new IndicesInfoStruct("-15.5", 687),
            new IndicesInfoStruct("-16.0", 649), new IndicesInfoStruct("-16.5", 612), new IndicesInfoStruct("-17.0", 578), new IndicesInfoStruct("-17.5", 546),
            new IndicesInfoStruct("-18.0", 515), new IndicesInfoStruct("-18.5", 486), new IndicesInfoStruct("-19.0", 459), new IndicesInfoStruct("-19.5", 433),
            new IndicesInfoStruct("-20.0", 409), new IndicesInfoStruct("-20.5", 386), new IndicesInfoStruct("-21.0", 365), new IndicesInfoStruct("-21.5", 344),
            new IndicesInfoStruct("-22.0", 325), new IndicesInfoStruct("-22.5", 307), new IndicesInfoStruct("-23.0", 289), new IndicesInfoStruct("-23.5", 273),
            new IndicesInfoStruct("-24.0", 258), new IndicesInfoStruct("-24.5", 243), new IndicesInfoStruct("-25.0", 230), new IndicesInfoStruct("-25.5", 217),
            new IndicesInfoStruct("-26.0", 205), new IndicesInfoStruct("-26.5", 193), new IndicesInfoStruct("-27.0", 182), new IndicesInfoStruct("-27.5", 172),
            new IndicesInfoStruct("-28.0", 163), new IndicesInfoStruct("-28.5", 153), new IndicesInfoStruct("-29.0", 145), new IndicesInfoStruct("-29.5", 137),
            new IndicesInfoStruct("-30.0", 129), new IndicesInfoStruct("-30.5", 122), new IndicesInfoStruct("-31.0", 115), new IndicesInfoStruct("-31.5", 108),
            new IndicesInfoStruct("-32.0", 102), new IndicesInfoStruct("-32.5", 97), new IndicesInfoStruct("-33.0", 91), new IndicesInfoStruct("-33.5", 86),
            new IndicesInfoStruct("-34.0", 81), new IndicesInfoStruct("-34.5", 77), new IndicesInfoStruct("-35.0", 72), new IndicesInfoStruct("-35.5", 68),
            new IndicesInfoStruct("-36.0", 64), new IndicesInfoStruct("-36.5", 61), new IndicesInfoStruct("-37.0", 57), new IndicesInfoStruct("-37.5", 54),
            new IndicesInfoStruct("-38.0", 51), new IndicesInfoStruct("-38.5", 48), new IndicesInfoStruct("-39.0", 45), new IndicesInfoStruct("-39.5", 43),
            new IndicesInfoStruct("-40.0", 40), new IndicesInfoStruct("-40.5", 38), new IndicesInfoStruct("-41.0", 36), new IndicesInfoStruct("-41.5", 34),
            new IndicesInfoStruct("-42.0", 32), new IndicesInfoStruct("-42.5", 30), new IndicesInfoStruct("-43.0", 28), new IndicesInfoStruct("-43.5", 27),
            new IndicesInfoStruct("-44.0", 25), new IndicesInfoStruct("-44.5", 24), new IndicesInfoStruct("-45.0", 23), new IndicesInfoStruct("-45.5", 21),
            new IndicesInfoStruct("-46.0", 20), new IndicesInfoStruct("-46.5", 19), new IndicesInfoStruct("-47.0", 18), new IndicesInfoStruct("-47.5", 17),
            new IndicesInfoStruct("-48.0", 16), new IndicesInfoStruct("-48.5", 15), new IndicesInfoStruct("-49.0", 14), new IndicesInfoStruct("-49.5", 13),
            new IndicesInfoStruct("-50.0", 12), new IndicesInfoStruct("-51.0", 11), new IndicesInfoStruct("-51.5", 10), new IndicesInfoStruct("-52.5", 9),
            new IndicesInfoStruct("-53.5", 8), new IndicesInfoStruct("-55.0", 7), new IndicesInfoStruct("-56.0", 6), new IndicesInfoStruct("-57.5", 5),
            new IndicesInfoStruct("-59.0", 4), new IndicesInfoStruct("-61.5", 3), new IndicesInfoStruct("-64.5", 2), new IndicesInfoStruct("-70.0", 1)
        };
    }

}

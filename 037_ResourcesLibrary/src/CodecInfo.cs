/*
 * Names codec variants as string constants, each value matching its identifier with underscores
 * written as dots; for example, WCD9306_1_0 holds "WCD9306.1.0".
 */
namespace ResourcesLibrary
{
    public static class CODECINFO
    {
        /// <summary>
        /// WCD9320 and WCD9310 carry no ".1.0" version suffix, unlike every other constant here.
        /// </summary>
        public const string WCD9320 = "WCD9320";
        public const string WCD9302_1_0 = "WCD9302.1.0";
        public const string MSM8X10_1_0 = "MSM8X10.1.0";
        public const string WCD9306_1_0 = "WCD9306.1.0";
        public const string WCD9310 = "WCD9310";
        public const string WCD9330_1_0 = "WCD9330.1.0";
        public const string MSM8X09_1_0 = "MSM8X09.1.0";
        public const string WCD9335_1_0 = "WCD9335.1.0";
        public const string WCD9340_1_0 = "WCD9340.1.0";
        public const string WCD9326_1_0 = "WCD9326.1.0";
        public const string MSM8X52_1_0 = "MSM8X52.1.0";
        public const string WHS9410_1_0 = "WHS9410.1.0";
        public const string SDM660_1_0 = "SDM660.1.0";
        public const string QCC1110_1_0 = "QCC1110.1.0";
    }
}

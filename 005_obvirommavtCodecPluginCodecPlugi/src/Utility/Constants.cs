namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.Utility
{
    /// <summary>
    /// Fixed ids and display names for the three calibration tables. Each id pairs with the name of
    /// the same table, so changing one without the other mismatches lookups that compare by id or
    /// by name.
    /// </summary>
    internal static class Constants
    {

        /// <summary>
        /// Constant GLOBAL table id
        /// </summary>
        public const uint GLOBAL_TBL_ID = 0x0C;

        /// <summary>
        /// Constant DevProc table id
        /// </summary>
        public const uint DEVPROC_TBL_ID = 0x26;

        /// <summary>
        /// Constant DevPairProc table id
        /// </summary>
        public const uint DEVPAIRPROC_TBL_ID = 0x27;

        /// <summary>
        /// Constant Global table name
        /// </summary>
        public const string GLOBAL_TBL_NAME = "Global";

        /// <summary>
        /// Constant DevProc table name
        /// </summary>
        public const string DEVPROC_TBL_NAME = "DevProc";

        /// <summary>
        /// Constant DevPairProc table name
        /// </summary>
        public const string DEVPAIRPROC_TBL_NAME = "DevPairProc";
    }
}

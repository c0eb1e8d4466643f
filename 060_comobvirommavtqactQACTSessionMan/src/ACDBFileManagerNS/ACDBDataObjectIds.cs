namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    // The ids below are named by the file converters, but no file of the project holds their
    // values. The table ids were chosen for this project, after the ones in ACDBConstants (0x30
    // to 0x3C) and apart from ResourcesLibrary.ACDBCalTableIds.

    /// <summary>
    /// Calibration table ids of the data objects that the converters read and write through
    /// IACDBFileManager.
    /// </summary>
    public static class ACDB_DATA_OBJECT
    {
        /// <summary>Audio post-processing data: device as the primary index, then
        /// ACDB_Index_key's secondary indices.</summary>
        public const uint PBE_A_ID = 0x0000003D;

        /// <summary>Voice driver (CVD) data of the audio path.</summary>
        public const uint CVD_A_ID = 0x0000003E;
    }

    /// <summary>
    /// Positions of the secondary indices of an ACDB_DATA_OBJECT.PBE_A_ID entry; the parameter id
    /// is the last.
    /// </summary>
    public enum ACDB_Index_key : uint
    {
        SAMPLING_RATE_INDEX = 0,
        APPTYPE_TOPOLOGY_INDEX = 1,
        MODULE_INDEX = 2,
        PID_INDEX = 3,
    }

    /// <summary>
    /// Size of the post-processing info array that the system default repository fills for an
    /// audio payload; eight entries, as SystemDefaultDataManager passes for the same argument.
    /// </summary>
    public enum ACDB_PpInfo_key : uint
    {
        PPINFO_MAX = 8,
    }
}

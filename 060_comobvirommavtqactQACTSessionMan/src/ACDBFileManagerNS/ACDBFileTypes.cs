using System.IO;
using System;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Read-only facts about the opened ACDB file for the layers above. Only setFilePath changes
    /// it.
    /// </summary>
    public interface IACDBFileInfo
    {
        /// <summary>
        /// Gets the acdb file opened path
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Get the acdb version information
        /// </summary>
        IACDBVersionInfo VersionInfo { get; }

        /// <summary>
        /// This will get the last modified date time of the acdb file
        /// </summary>
        DateTime LastModified { get; }

        /// <summary>
        /// This will get whether the acdb file is global data or not
        /// </summary>
        FILE_CATEGORY FileType { get; }

        /// <summary>
        /// Gets the TFF device category information stored in the file
        /// </summary>
        DeviceCategoryInfo DeviceCategory { get; }
        
        /// <summary>
        /// Gets the acdb id field in the ACDB V3 File Header
        /// In case of V2 or V1 files, this function will just return 0
        /// </summary>
        ulong FileTypeID { get; }
        /// <summary>
        /// Changes the path this object reports through FilePath. Nothing in this interface
        /// requires the file to be reopened.
        /// </summary>
        void setFilePath(string filePath);
    }

    /// <summary>
    /// This structure defines the software image file or xml version clearly so that any AVT release will
    /// be compatible with this SWP version the image was built with
    /// </summary>
    public interface IACDBVersionInfo:IComparable
    {
        /// <summary>
        /// Returns the AudioSWP number when the objct is the V3 object. Otherwise the SWP name
        /// returned will be empty.
        /// </summary>
        string SWPName { get; }

        /// <summary>
        /// Returns the SWP name 2 number when the objct is the V3 object. Otherwise the SWP name
        /// returned will be empty.
        /// </summary>
        string SWPName2 { get; }
        
        /// <summary>
        /// Specifies if the swp name and/or swp name2 can be edited actually
        /// </summary>
        bool IsSWPNameEditable { get; }

        /// <summary>
        /// Software version major This will specify the SWP's major version number. 
        ///To the level of being able to detect the swp version.
        /// <code> SWPName = 30467, Major = 3, Minor = 6, Revision = 9 </code>
        /// </summary>
        uint Major { get; }

        /// <summary>
        /// This specifies the minor version information from the message SWP version in ACDB File
        /// </summary>
        uint Minor { get; }

        /// <summary>
        /// This specifies the rev. information from the message SWP version in ACDB File
        /// </summary>
        uint Revision { get; }

        /// <summary>
        /// This is valid in case the CplInfo is available. Indicates the CPL number for the file. This is only available
        /// from V3/V4 built files. pcmd/sto built files will not have this information.
        /// This information is not editable
        /// </summary>
        uint? CplInfo { get; }

        /// <summary>
        /// This is valid only in case of Codec definition file type. Otherwise it will just be empty string ""
        /// This information cannot be edited
        /// </summary>
        string CodecName { get; }

        /// <summary>
        /// Compares two version objects in the manner of IComparer, returning a negative number,
        /// zero or a positive number. This is separate from CompareTo, which comes from
        /// IComparable.
        /// </summary>
        int Compare(IACDBVersionInfo x, IACDBVersionInfo y);
    }

    #region Free Type Definitions for the ACDB File structure

    /// <summary>
    /// Describes how the calibration tables are parsed
    /// </summary>
    public enum PARSE_MODE
    {
        /// <summary>
        /// Just-in-time parsing is the only mode, and it is the default value of the parse mode
        /// parameter of ParseCalTables.
        /// </summary>
        JIT
    };

    /// <summary>
    /// The kind of change made to the file. NONE is zero, which means unmodified.
    /// </summary>
    internal enum MODIFIED_TYPE
    {
        NONE,
        EDIT_DATA,
        EDIT_PROPERTIES,
        ADD_DATA
    };

    /// <summary>
    /// Selects how the indices of a table are mapped to its data.
    /// </summary>
    internal enum MapProfileType
    {
        COMMON,
        SPECIAL1,
        VOCODER_OFFSET,
        VOCODER_COMMON
    };

    /// <summary>
    /// The kind of offset table a lookup goes through.
    /// </summary>
    internal enum OFFSET_TYPE
    {
        CDFT,
        CDOT,
        OFST,
        CVD
    };
    
    /// <summary>
    /// Describes the table definition type
    /// </summary>
    public enum TABLE_TYPE
    {
        /// <summary>
        /// Zero value, used when the table type is not known.
        /// </summary>
        UNKNOWN,
        DEVICE_BASED,                //Indexed by Media iD
        DEVICE_PAIR_BASED,           //Indexed by TX Media ID and RX Media ID
        APPTYPE_BASED,               //Indexed by RX/TX pair and Device ID and Device ID
        MODULE_BASED,                //Indexed by Module ID, Param ID and DatalenPayload length value
        CODEC_BASED,                 //Indexed by Codec ID in case of Codec DB file
        GLOBAL_BASED,                //CLIC and PP Preamp globals are under this type FOR AUDIO FILE
        MODULE_TYPE_BASED,
        MODULE_INSTANCE_BASED
    };

    /// <summary>
    /// This is the range of files categories available within this acdb file manager as of today
    /// </summary>
    public enum SUBSYSTEM_CATEGORY
    {
        UNKNOWN,                     //Note: UNKNOWN = Audio
        AUDIO,
        VOICE,
        AFE,
        CODEC,
        GLOBAL,
        SUBSYSTEM_CATEGORY_CAL       //Tables of the CAL subsystem
    };

    /// <summary>
    /// Describes the all possible index types in the calibration indexing scheme as of today
    /// </summary>
    public enum TABLE_INDEX
    {
        /// <summary>
        /// The numeric value of each entry follows its position, so append new entries only after
        /// the last one. UNKNOWN is zero.
        /// </summary>
        UNKNOWN,                     //To represent any error conditions
        DEVICE,                      // <Media ID>
        DEVICE_TX,                   // <Media ID>
        DEVICE_RX,                   // <Media ID>
        CODEC_PATH,
        MODULE,
        PARAM,
        APPTYPE,
        SAMPLERATE,
        SAMPLERATE_TX,
        SAMPLERATE_RX,
        NETWORK,
        AFE_SAMPLERATE_TX,           //Only used in case of AFE_ACHM table
        AFE_SAMPLERATE_RX,           //Only used in case of AFE_ACHM table
        VOICE_SAMPLERATE_TX,         //Only used in case of AFE_ACHM table
        VOICE_SAMPLERATE_RX,         //Only used in case of AFE_ACHM table
        AUD_VOL_STEP,                //Only used in case of AFE_ACHM table
        VOC_VOL_STEP,                //Only used in case of AFE_ACHM table
        LSM_APPTYPE,
        VFSID,
        KEY,
        VOCODER_CLASS,
        VOICE_BANDWIDTH,
        VOCODER,
        BWE,

        /// <summary>
        /// Entries from here on were appended after BWE; adding them at the end keeps the earlier
        /// values unchanged.
        /// </summary>
        OVER_SAMPLERATE,             // Only used in case of AUDIO_ACHM and VOICE_ACHM tables
        CODEC_PATH_FREQ_PLAN,        // Only used in case of AUDIO_ACHM and VOICE_ACHM tables
        CODEC_PATH_OVER_SAMPLERATE,  // Only used in case of AUDIO_ACHM and VOICE_ACHM tables

        CDSP_GAIN_TYPE,
        CDSP_GAIN_STEP,
        /// <summary>
        /// An index whose value is itself a table index.
        /// </summary>
        TABLE_INDEX,

        // # Used for WHALE
        USECASE,
        /// <summary>
        /// From here on, the index types of subgraph-based tables.
        /// </summary>
        SUBGRAPH,
        SUBGRAPH_SRC,
        SUBGRAPH_DEST,
        INSTANCE,
        MODULE_TYPE,
        AV_SERVICE_ID,
        AV_HANDLE_ID,
        AFE_AUDIO_PORT_ID,
        AFE_VOICE_PORT_ID_TX,
        AFE_VOICE_PORT_ID_RX,
        ADIE_HANDLE_ID,
        /// <summary>
        /// Index types of the main application's views, batch copy and RTC screens. Their values
        /// are chosen here (nothing in the tree gives them): they start at 53 because 43 to 52 are
        /// taken by CALTABLE_INDEX's RTM and Fluence members, so a cast between the two enums keeps
        /// its meaning.
        /// </summary>
        ACDB_ABSTRACT_MODULE_INDEX = 53,
        ACDB_ABSTRACT_PATH_PERSISTENT_INDEX,
        ACDB_ABSTRACT_PATH_PROPERTY_INDEX,
        ACDB_ATTRIBUTE_SUB_GRAPH_INDEX,
        ACDS_ABSTRACT_DEVICE_MANUFACTURER_INDEX,
        ACDS_ABSTRACT_DEVICE_PAIR_INDEX,
        ACDS_ABSTRACT_DEVICE_PATH_INDEX,
        ASM_ID,
        AUDIO_ACDB_CAL_ID_IDX,
        BLOCK_ID,
        CALIDX_PKEY_2,
        CALIDX_PKEY_3,
        CALIDX_PKEY_7,
        CAL_ID,
        COPP_ID,
        Custom_Indice1,
        DSP_ID,
        ENTIRE_TABLE,
        FREQ_TYPE,
        Handset_RF_Mode,
        Handset_RF_Path,
        MODE_TYPE,
        PASM_ID,
        POPP_ID,
        PRIMARY_INDEX,
        PRIMARY_INDEX_CONCATENATION,
        Persist_ID,
        RTC_RSYNC_ID,
        RTC_TSYNC_ID,
        SECONDARY_INDEX_1,
        SECONDARY_INDEX_2,
        SECONDARY_INDEX_3,
        SECONDARY_INDEX_4,
        SECONDARY_INDEX_5,
        SECONDARY_INDEX_CONCATENATION,
        SYS_PATH_10_CAPABILITY_INDEX,
        SYS_PATH_11_CAPABILITY_INDEX,
        TABLE_INDEX_BT_ID,
        TABLE_INDEX_CAL_PERSIST,
        TI_CKV_INDEX,
        TI_COPP_MATCHING_MEDIAFMT_INDEX,
        TI_COPP_MODE,
        TI_MATCHING_MEDIAFMT_INDEX,
        TI_VOCPROC_INTERNAL_MODULE_ID,
        Upsell_Feature_Option,
        VOL_SYSTEM_VOLUME_INDEX,
        // Named by the diff/merge window (004).
        eSFTWR_MT,
    };
    #endregion
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ResourcesLibrary;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// ACDBFileInfo class provide all information about an ACDB file.
    /// An instance of this class is used in AFM class
    /// </summary>
    class ACDBFileInfo : IACDBFileInfo
    {
        /// <summary>
        /// FilePath of the ACDB file
        /// </summary>
        private string m_strFilePath;
        /// <summary>
        /// OEM info which indicates if the file is sample or production file.
        /// </summary>
        private string m_OEMInfo;
        /// <summary>
        /// SWP version infomation which includes all the version information 
        /// from SWP_name x.y.z - codec
        /// </summary>
        private AcdbVersionInfo m_ACDBVerInfo;
        /// <summary>
        /// File last modified information which is used to determine if ACDB files in local/remote
        /// are the same or different
        /// </summary>
        private DateTime m_lastModified;
        /// <summary>
        /// This is the type of the file : AFE or CODEC.
        /// </summary>
        private FILE_CATEGORY m_fileType;
        /// <summary>
        /// This device category indicates if the file is 8x or 8x25 or generic or none.
        /// </summary>
        private DeviceCategoryInfo m_deviceCategory;

        /// <summary>
        /// Constructor for ACDBFileInfo
        /// </summary>
        /// <param name="strFilePath">ACDB File path</param>
        /// <param name="VersionInfo">Verion Infomation from SWP_name x.y.z - codec</param>
        public ACDBFileInfo(string strFilePath, AcdbVersionInfo VersionInfo)
        {
            // The version object is kept by reference. SetSoftwareVersionInfo(major, minor,
            // revision) changes it in place, so the caller sees those changes.
            m_strFilePath = strFilePath;
            m_ACDBVerInfo = VersionInfo;
            // Stays "NotSet" until OEMInfo is assigned.
            m_OEMInfo = "NotSet";
            // This is construction time, not the file's real modification time. Callers comparing
            // files must assign LastModified first.
            m_lastModified = System.DateTime.Now;
            // UNKNOWN maps to a file type id of 0 in getFileType.
            m_fileType = FILE_CATEGORY.UNKNOWN;
        }

        #region IACDBFileInfo implementation
        /// <summary>
        /// Get AFE File path
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_strFilePath;
            }
            internal set
            {
                m_strFilePath = value;
            }
        }

        /// <summary>
        /// Get SWP version infomation which includes all 
        /// the version information from SWP_name x.y.z - codec
        /// </summary>
        public IACDBVersionInfo VersionInfo
        {
            get
            {
                return m_ACDBVerInfo;
            }
        }

        /// <summary>
        /// Get or Set the OEM Information : "sample" or "production"
        /// </summary>
        public string OEMInfo
        {
            get
            {
                return m_OEMInfo;
            }
            set
            {
                m_OEMInfo = value;
            }
        }

        /// <summary>
        /// Get or set the last modified datetime
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                return m_lastModified;
            }
            set
            {
                m_lastModified = value;
            }
        }

        /// <summary>
        /// Gets or sets the ACDB file type: AFE or CODEC
        /// </summary>
        public FILE_CATEGORY FileType
        {
            get
            {
                return m_fileType;
            }
            set
            {
                m_fileType = value;
            
            }
        }

        /// <summary>
        /// Gets the device category: 8x or 8x25
        /// </summary>
        public DeviceCategoryInfo DeviceCategory
        {
            get
            {
                return m_deviceCategory;
            }
            set
            {
                m_deviceCategory = value;
            }
        }
        /// <summary>
        /// Get the file type id : 32bit file type "AFDB" + 32 bit device category "GENERIC/8x/8X25"
        /// </summary>
        public ulong FileTypeID
        {
            get
            {
                // The low 32 bits hold the category tag and the high 32 bits hold the device
                // category. For example, a device category of 2 with tag T gives T |
                // 0x0000000200000000.
                uint fileType = getFileType(this.m_fileType);
                uint intDevCat = (uint)this.m_deviceCategory;
                ulong fileTypeID = fileType | (((ulong)intDevCat) << 32);
                return fileTypeID;
            }
            internal set
            {
                ulong fileTypeID = value;
                // Only the device category is restored from the high half. The low 32 bits are
                // ignored and FileType is left unchanged.
                m_deviceCategory = (DeviceCategoryInfo)((fileTypeID >> 32) & 0xffffffff);
                
            }
        }
        #endregion

        /// <summary>
        /// This function converts File_Category to an 32 bit interger file type id
        /// </summary>
        /// <param name="devCategory"> File category: AFE or CODEC</param>
        /// <returns>32 bit file type id</returns>
        private uint getFileType(FILE_CATEGORY devCategory)
        {
            uint fileType = 0;

            switch (devCategory)
            {
                case FILE_CATEGORY.AUDIOVOICE:
                    // The four ASCII bytes are read as a uint in machine byte order, so the tag
                    // value depends on BitConverter.IsLittleEndian.
                    fileType = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("AVDB"), 0);
                    break;
                case FILE_CATEGORY.CODEC:
                    fileType = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("CCDB"), 0);
                    break;
                case FILE_CATEGORY.GLOBAL:
                    fileType = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("GCDB"), 0);
                    break;
                case FILE_CATEGORY.AMDB:
                    fileType = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("AMDB"), 0);
                    break;
                default:
                    // Any category without a tag, including UNKNOWN, yields 0 in the low half of
                    // FileTypeID.
                    fileType = 0;
                    break;
            }

            return fileType;
        }

        /// <summary>
        /// Update software version. appVersion is not updated.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="revision"></param>
        /// <returns></returns>
        public bool SetSoftwareVersionInfo(uint major, uint minor, uint revision)
        {
            // Changes the shared version object in place. SWP names, codec name and CPL are left
            // unchanged.
            m_ACDBVerInfo.Major = major;
            m_ACDBVerInfo.Minor = minor;
            m_ACDBVerInfo.Revision = revision;
            return true;
        }

        /// <summary>
        /// sets empty Filepath
        /// </summary>
        /// <param name="filePath">New File path of this file</param>
        public void setFilePath(string filePath)
        {
            this.m_strFilePath = filePath;
        }

        /// <summary>
        /// Update software version. appVersion is not updated.        
        /// </summary>
        /// <param name="toVersion"> new Acdb version based on toVersion</param>
        /// <returns></returns>
        internal bool SetSoftwareVersionInfo(IACDBVersionInfo toVersion)
        {
            uint? CPLInfo = toVersion.CplInfo;
            // Both branches pass CplInfo through unchanged, so a null CPL stays null.
            if (CPLInfo == null)
            {
                // This constructor sets SWPName2 equal to SWPName and IsSWPNameEditable to false,
                // so a separate SWPName2 on toVersion is not carried over.
                m_ACDBVerInfo = new AcdbVersionInfo(toVersion.SWPName, toVersion.Major, toVersion.Minor,
                    toVersion.Revision, toVersion.CodecName,
                     null);
            }
            else
            {
                m_ACDBVerInfo = new AcdbVersionInfo(toVersion.SWPName, toVersion.Major, toVersion.Minor,
                    toVersion.Revision, toVersion.CodecName,
                     CPLInfo);
            }
            // Always returns true. Nothing here can report a failure.
            return true;
        }
    }

    /// <summary>
    /// An instance of this class provides information about Acdb Software which include all 
    /// the version information from SWP_name x.y.z - codec
    /// </summary>
    public class AcdbVersionInfo : IACDBVersionInfo, IComparable, IComparer<IACDBVersionInfo>
    {
        #region IACDBVersionInfo

        /// <summary>
        /// SWP_NAME1 Version. Get property returns SWPNAME1 (x)
        /// </summary>
        public string SWPName { get; set; }

        /// <summary>
        /// SWP_NAME2 Version. Get property returns SWPNAME2 (y)
        /// </summary>
        public string SWPName2 { get; set; }

        /// <summary>
        /// This flag indicates if an SWP_name is editable or not
        /// True: Editable
        /// False: Not editable
        /// </summary>
        public bool IsSWPNameEditable { get; private set; }

        /// <summary>
        /// Major Version Info. Get returns the major version info (a)
        /// </summary>
        public uint Major { get; set; }

        /// <summary>
        /// Minor Version Info. Get returns the minor version info (b)
        /// </summary>
        public uint Minor { get; set; }

        /// <summary>
        /// Revision number. Geta returns revision version info (c)
        /// </summary>
        public uint Revision { get; set; }

        /// <summary>
        /// CPL Version. Get returns the CPL version info. 
        /// </summary>
        public uint? CplInfo { get; set; }

        /// <summary>
        /// Codec Name info. Get returns codec name.
        /// </summary>
        public string CodecName { get; set; }

        /// <summary>
        /// Constructor to create AcdbVersion info object 
        /// </summary>
        /// <param name="swp">SWP_NAME1 (default file)</param>
        /// <param name="swp2">SWP_NAME2 (auto algo file)</param>
        /// <param name="major">Major Version (a)</param>
        /// <param name="minor">Minor Version (b)</param>
        /// <param name="revision">Revision (c)</param>
        /// <param name="codec">Codec name (codecname)</param>
        /// <param name="cpl">CPL value (cplInfo) - optional argument. Pass null if no cpl info should be present</param>
        public AcdbVersionInfo(string swp, string swp2, uint major, uint minor, uint revision, string codec, uint? cpl = null)
        {
            // Only this constructor, which takes two separate SWP names, marks the name editable.
            IsSWPNameEditable = true;
            this.SWPName = swp;
            this.SWPName2 = swp2;
            this.Major = major;
            this.Minor = minor;
            this.Revision = revision;
            this.CplInfo = cpl;
            this.CodecName = codec;
        }

        /// <summary>
        /// Constructor to create AcdbVersion info object 
        /// </summary>
        /// <param name="swp">SWP_NAME1 (default file)</param>
        /// <param name="major">Major Version (a)</param>
        /// <param name="minor">Minor Version (b)</param>
        /// <param name="revision">Revision (c)</param>
        /// <param name="codec">Codec name (codecname)</param>
        /// <param name="cpl">CPL value (cplInfo) - optional argument. Pass null if no cpl info should be present</param>
        public AcdbVersionInfo(string swp, uint major, uint minor, uint revision, string codec, uint? cpl = null)
        {
            IsSWPNameEditable = false;
            this.SWPName = swp;
            // With one name given, both SWP name fields hold the same value.
            this.SWPName2 = swp;
            this.Major = major;
            this.Minor = minor;
            this.Revision = revision;
            this.CplInfo = cpl;
            this.CodecName = codec;
        }

        /// <summary>
        /// Constructor to create AcdbVersion info object when codec name is not specified
        /// </summary>
        /// <param name="swp">SWP_NAME1 (default file)</param>
        /// <param name="major">Major Version (a)</param>
        /// <param name="minor">Minor Version (b)</param>
        /// <param name="revision">Revision (c)</param>
        public AcdbVersionInfo(string swp, uint major, uint minor, uint revision)
        {
            IsSWPNameEditable = false;
            this.SWPName = swp;
            this.SWPName2 = swp;
            this.Major = major;
            this.Minor = minor;
            this.Revision = revision;
            // CplInfo is left at its default of null here.
            this.CodecName = "";
        }

        /// <summary>
        /// Get the string representation of the class.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses SWPName2, not SWPName. The CPL is not included. DictionaryKeyComparer hashes
            // this string.
            string version = string.Format("{0}.{1}.{2}.{3} - {4}", this.SWPName2, this.Major, this.Minor, this.Revision,this.CodecName);
            return version;
        }
        #endregion

        #region IComparable
        /// <summary>
        /// Returns the sign of x compared with y. It compares directly and does not subtract, so
        /// large uint values cannot overflow.
        /// </summary>
        private int CheckVal(uint x, uint y)
        {
            if (x > y)
                return 1;
            else if (x < y)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// This function determines version comparison between two ACDBVersion instances
        /// </summary>
        /// <param name="x">Acdb version x</param>
        /// <param name="y">Acdb version y</param>
        /// <returns>1: if x is greater than y; -1: if x is less than y; 0: if x is equal to y</returns>
        public int Compare(IACDBVersionInfo x, IACDBVersionInfo y)
        {
            // compare the version
            int comparison = CheckVal(x.Major, y.Major);
            // Comparison is by major, then minor, then revision. SWP names, codec and CPL do not
            // affect the order. For example, 2.0.5 is greater than 1.9.9.
            if (comparison == 0)
            {
                comparison = CheckVal(x.Minor, y.Minor);
                if (comparison == 0)
                {
                    comparison = CheckVal(x.Revision, y.Revision);
                }
            }

            return comparison;
        }

        /// <summary>
        /// Overrride CompareTo method
        /// </summary>
        /// <param name="obj">The object being compared</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException if obj is not an AcdbVersionInfo. A null obj
            // fails on the member access below.
            AcdbVersionInfo acdbVersion = (AcdbVersionInfo)obj;
            if ((this.SWPName.CompareTo(acdbVersion.SWPName) == 0) && (this.SWPName2.CompareTo(acdbVersion.SWPName2) == 0) && (this.Major.CompareTo(acdbVersion.Major) == 0) && (this.Minor.CompareTo(acdbVersion.Minor) == 0) && (this.Revision.CompareTo(acdbVersion.Revision) == 0)) { return 0; }
            return -1;
        }

        /// <summary>
        /// This comparer overrides default Hash code for implementing key into Dictionary.
        /// We are using this class instance as key which uses Default hash code that caused
        /// exception while adding the class instance key to a dictionary.
        /// </summary>
        internal class DictionaryKeyComparer : IEqualityComparer<IACDBVersionInfo>
        {
            #region IEqualityComparer<IACDBVersionInfo> Members

            /// <summary>
            /// Two versions that differ only in CplInfo count as equal keys.
            /// </summary>
            public bool Equals(IACDBVersionInfo x, IACDBVersionInfo y)
            {
                if ((x.CodecName == y.CodecName) &&
                    (x.SWPName == y.SWPName) &&
                    (x.SWPName2 == y.SWPName2) &&
                    (x.Major == y.Major) &&
                    (x.Minor == y.Minor) &&
                    (x.Revision == y.Revision)
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public int GetHashCode(IACDBVersionInfo obj)
            {
                // The hash comes from ToString, which covers SWPName2, major, minor, revision and
                // codec. Every field in that string is also checked in Equals, so equal keys
                // produce equal hashes.
                return obj.ToString().GetHashCode();
            }
            #endregion
        }
        #endregion
    }
}

using System.ComponentModel.Composition;
using System.IO;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Defines a QSM File type info
    /// </summary>
    public class QSMFileTypeInfo
    {
        DeviceCategoryInfo m_DeviceCategory;
        FILE_CATEGORY m_FileCategory;
        string m_FilePath;
        bool m_IsWorkspaceFile;

        /// <summary>
        /// Gets: The device category.
        /// </summary>
        public DeviceCategoryInfo DeviceCategory
        {
            get { return m_DeviceCategory; }

        }

       /// <summary>
       /// Gets: the file type
       /// </summary>
       public FILE_CATEGORY FileType
       {
           get { return m_FileCategory; }
      }

       /// <summary>
       /// Gets: the file Name
       /// </summary>
       public string FileName
       {
           get { return Path.GetFileName(m_FilePath); }
       }

       /// <summary>
       /// Gets: the file path
       /// </summary>
       public string FilePath
       {
           get { return m_FilePath; }
           set { m_FilePath = value; }
       }

       /// <summary>
       /// Is the Current File a Work Space File?
       /// </summary>
       public bool IsWorkspaceFile
       {
           get { return m_IsWorkspaceFile; }
       }

        /// <summary>
        /// Constructor for Work Space
        /// </summary>
        /// <param name="FilePath">Absolute Path of File</param>
        public QSMFileTypeInfo(string FilePath)
        {
            this.m_FilePath = FilePath;
            this.m_IsWorkspaceFile = true;
        }

        /// <summary>
        /// Returned when we have an ACDB File, but have not yet done a ACDB Get
        /// </summary>
        /// <param name="fileID">File ID Returned by Platform</param>
        /// <param name="filePath">Absolute Path of File</param>
        public QSMFileTypeInfo(ulong fileID, string  filePath )
        {
            // Goes through the FileID setter, which splits the ID into file category (low 32 bits)
            // and device category (high 32 bits).
            this.FileID = fileID;
            this.m_FilePath = filePath;
            this.m_IsWorkspaceFile = false;
        }

        /// <summary>
        /// metadata for ACDB/ HW DB File
        /// </summary>
        /// <param name="acdbFileInfo"></param>
        public QSMFileTypeInfo(IACDBFileInfo acdbFileInfo)
        {
            this.m_DeviceCategory = acdbFileInfo.DeviceCategory;
            this.m_FileCategory = acdbFileInfo.FileType;
            this.m_FilePath = acdbFileInfo.FilePath;
            this.m_IsWorkspaceFile = false;
        }

        internal QSMFileTypeInfo(DeviceCategoryInfo deviceCategory, FILE_CATEGORY fileCategory, string filePath, bool isWorkspaceFile)
        {
            this.m_DeviceCategory = deviceCategory;
            this.m_FileCategory = fileCategory;
            this.m_FilePath = filePath;
            this.m_IsWorkspaceFile = isWorkspaceFile;
        }


        /// <summary>
        /// Get / Sets the File ID as a read only property
        /// </summary>
        public ulong FileID
        {
            get {
                // The names are swapped against their contents: uiDeviceCat holds the file
                // category and fills the low 32 bits, uiFileCat holds the device category and
                // fills the high 32 bits. E.g. file category 2 and device category 1 give
                // 0x0000000100000002.
                uint uiDeviceCat = (uint)m_FileCategory ;
                uint uiFileCat = (uint)m_DeviceCategory ;
                ulong ulFileID = (ulong) uiDeviceCat & 0xFFFFFFFF | (ulong) uiFileCat <<32;
                return ulFileID;
            }
            internal set
            {
                ulong x = value;
                this.m_FileCategory = (FILE_CATEGORY) ((x) & 0xFFFFFFFF);
                this.m_DeviceCategory = (DeviceCategoryInfo)((x >> 32) & 0xFFFFFFFF);
                }
        }

        /// <summary>
        /// Checks whether the file is read only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Reads the file system on every access; the result reflects the file's attributes
                // right now, not when this object was built.
                FileInfo fileInfo = new FileInfo(m_FilePath);
                return fileInfo.IsReadOnly;
            }
        }
    }

}

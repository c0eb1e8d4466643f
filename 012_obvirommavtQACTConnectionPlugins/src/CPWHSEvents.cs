using System;



namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Base for the plugin's event arguments; derived classes fix the event type through the base
    /// constructor.
    /// </summary>
    public class CPWHSBaseEventArg : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private CPWHS_Events m_EventType;

        /// <summary>
        /// Virtual so a derived argument can report a different event type than the one passed to
        /// the constructor.
        /// </summary>
        public virtual CPWHS_Events Event { get { return m_EventType; } }

        /// <summary>
        /// Initializes the CPWHSBaseEventArg. Serves as the base class for other Event Arguments.
        /// </summary>
        /// <param name="EventType">Represents the type of the event</param>
        public CPWHSBaseEventArg(CPWHS_Events EventType)
        {
            // No check is made here, so any CPWHS_Events value is accepted.
            m_EventType = EventType;
        }
    }

    /// <summary>
    /// Represents the File Download Start event
    /// </summary>
    public class CPWHSFileDownloadStartEventArg : CPWHSBaseEventArg
    {
        /// <summary>
        /// Indicates whether all the file transfers were started in the Modem.
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Represents the file count used in the file download start command
        /// </summary>
        public uint FileCount { get; private set; }

        /// <summary>
        /// Initializes all the members of the event argument.
        /// </summary>
        /// <param name="fileCount">Represents the file count used in the file download start command</param>
        /// <param name="isSuccess">Indicates whether all the file transfers were started in the Modem.</param>
        public CPWHSFileDownloadStartEventArg(uint fileCount, bool isSuccess)
            : base(CPWHS_Events.TCE_FILE_DOWNLOAD_STARTED)
        {
            // IsSuccess and FileCount are independent; a failed start still carries the requested
            // file count.
            this.IsSuccess = isSuccess;
            this.FileCount = fileCount;
        }
    }

    /// <summary>
    /// Represents the File Download Complete event
    /// </summary>
    public class CPWHSFileDownloadeCompleteEventArg : CPWHSBaseEventArg
    {
        /// <summary>
        /// Indicates whether the file transfer has been completed in the Modem.
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Represents the file information
        /// </summary>
        public ImgFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Initializes all the members of the event argument.
        /// </summary>
        /// <param name="fileInfo">Represents the image file information</param>
        /// <param name="isSuccess">Indicates whether the file transfer has been completed in the Modem.</param>
        public CPWHSFileDownloadeCompleteEventArg(ImgFileInfo fileInfo, bool isSuccess)
            : base(CPWHS_Events.TCE_FILE_DOWNLOAD_COMPLETE)
        {
            // FileInfo is stored as given and may be null; receivers should check IsSuccess before
            // using it.
            this.IsSuccess = isSuccess;
            this.FileInfo = fileInfo;
        }
    }
}

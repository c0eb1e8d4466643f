using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// holds event type
    /// </summary>
    public class CPBaseEventArg : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so an event argument never changes its event type after
        /// creation.
        /// </summary>
        CP_Events m_EventType;
        public virtual CP_Events Event
        {
            get { return m_EventType; }
        }

        public CPBaseEventArg(CP_Events EventType)
        {
            m_EventType = EventType;
        }
    }

    /// <summary>
    /// Provides data associated with the TCE_ONE_FILE_DOWNLOADED event.
    /// </summary>
    public class CPOneFileDownloadeCompleteEventArg : CPBaseEventArg
    {
        /// <summary>
        /// FiledInfo
        /// </summary>
        public IFileInfo FileInfo { get; private set; }
        /// <summary>
        /// true if the download file is successful, otherwise false
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Stores the file info reference as given; a null file info is not rejected here.
        /// </summary>
        public CPOneFileDownloadeCompleteEventArg(IFileInfo fileInfo, bool isSuccess)
            : base(CP_Events.TCE_ONE_FILE_DOWNLOADED)
        {
            IsSuccess = isSuccess;
            this.FileInfo = fileInfo;
        }
    }
    /// <summary>
    /// Provides data associated with the TCE_ALL_FILE_DOWNLOADED event.
    /// </summary>
    public class CPAllFilesDownloadeCompleteEventArg : CPBaseEventArg
    {
        /// <summary>
        /// List of file Names
        /// </summary>
        public List<IFileInfo> FileInfoList { get; private set; }
        /// <summary>
        /// true if all file download is successful, otherwise false
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// The list is stored by reference, so changes the caller makes to it later are visible
        /// through FileInfoList.
        /// </summary>
        public CPAllFilesDownloadeCompleteEventArg(List<IFileInfo> fileInfo, bool isSuccess)
            : base(CP_Events.TCE_ALL_FILES_DOWNLOAD_COMPLETE)
        {
            IsSuccess = isSuccess;
            this.FileInfoList = fileInfo;
        }
    }
    /// <summary>
    /// Provides data associated with the TCE_ALL_FILE_DOWNLOAD_START event.
    /// </summary>
    public class CPAllFileDownloadStartEventArg : CPBaseEventArg
    {
        /// <summary>
        /// TC Count
        /// </summary>
        public uint FileCount { get; private set; }
        /// <summary>
        /// set if all file download is successful, otherwise false
        /// </summary>
        public bool IsSuccess { get; private set; }

        public CPAllFileDownloadStartEventArg(uint fileCount, bool isSuccess)
            : base(CP_Events.TCE_ALL_FILES_DOWNLOAD_STARTED)
        {
            IsSuccess = isSuccess;
            this.FileCount = fileCount;
        }
    }
    /// <summary>
    /// Provides data associated with the TCE_LOGPACKET_RECEIVED event.
    /// </summary>
    public class CPLogPacketReceivedEventArg : CPBaseEventArg
    {
        /// <summary>
        /// Log Packet data length in bytes
        /// </summary>
        public int LogDataLength { get; private set; }
        /// <summary>
        /// Log Packet Data in byte array
        /// </summary>
        public byte[] LogPacketData { get; private set; }
        /// <summary>
        /// Log Packet log code
        /// </summary>
        public short LogCode { get; private set; }

        public CPLogPacketReceivedEventArg(short logCode, int dataLength, byte[] logData)
            : base(CP_Events.TCE_LOGPACKET_RECEIVED)
        {
            this.LogCode = logCode;
            this.LogDataLength = dataLength;
            // The data is copied into a new array, so later changes to the caller's buffer do not
            // reach event handlers. LogDataLength is stored as passed and is not checked against
            // the array length.
            this.LogPacketData = new byte[logData.Length];
            Array.Copy(logData, this.LogPacketData, logData.Length);
        }
    }
    /// <summary>
    /// Provides data associated with the TCE_RTM_SUPPORTED event.
    /// </summary>
    public class CPRTMSupportVerifiedEventArg : CPBaseEventArg
    {
        /// <summary>
        /// Log code that was verified
        /// </summary>
        public short LogCode { get; private set; }
        /// <summary>
        /// true if RTM is supported for the log code, otherwise false
        /// </summary>
        public bool IsRTMSupported { get; private set; }

        public CPRTMSupportVerifiedEventArg(short logcode, bool isSupported)
            : base(CP_Events.TCE_RTM_SUPPORTED)
        {
            this.LogCode = logcode;
            IsRTMSupported = isSupported;
        }
    }

    /// <summary>
    /// Carries the RTC version and the current session handles for the TCE_RTC_SESSION_INFO event;
    /// both setters are internal so code in this assembly can update them after construction.
    /// </summary>
    public class CPRTCSessionInfoEventArg : CPBaseEventArg
    {
        /// <summary>
        /// DSP RTC Version
        /// </summary>
        public TCVersionInfo DSPRTCVersion { get; internal set; }

        /// <summary>
        /// Current Session Information 
        /// </summary>
        public RTCSessionHandlesBase DSPRTCSessionInfo { get; internal set; }

        public CPRTCSessionInfoEventArg(TCVersionInfo rtcVersion, RTCSessionHandlesBase RTCSessionInfo)
            : base(CP_Events.TCE_RTC_SESSION_INFO)
        {
            this.DSPRTCVersion = rtcVersion;
            this.DSPRTCSessionInfo = RTCSessionInfo;
        }
    }
}

/*
 * Declares contracts only: command ID ranges, a command object with request and response buffers,
 * media record and playback calls, log-packet monitoring, an online calibration surface and RTC
 * session-handle queries. Results come back through CPResult returns, out or ref parameters and
 * events, so implementers decide all behaviour. Session handles form a small tree: audio COPP
 * entries each list their own POPP entries, beside a flat list of voice POPP entries.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;
using System.Runtime.CompilerServices;
using obviro.mm.avt.QACT.ConnectionPlugins;
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// The five blocks sit back to back, so each START is the previous END plus one (0x00fa then
    /// 0x00fb). If both ends are inclusive, the first three blocks hold 250 IDs each (1–250,
    /// 251–500, 501–750) and the last two hold 50 each (751–800, 801–850).
    /// </summary>
    public enum AcphTargetCommandsRange
    {
        ACPH_ONLINE_CMD_ID_START = 0x0001,
        ACPH_ONLINE_CMD_ID_END = 0x00fa,
        ACPH_DSP_RTC_CMD_ID_START = 0x00fb,
        ACPH_DSP_RTC_CMD_ID_END = 0x01f4,
        ACPH_ADIE_RTC_CMD_ID_START = 0x01f5,
        ACPH_ADIE_RTC_CMD_ID_END = 0x02ee,
        ACPH_FILE_TRANSFER_CMD_ID_START = 0x02ef,
        ACPH_FILE_TRANSFER_CMD_ID_END = 0x0320,
        ACPH_MEDIA_CONTROL_CMD_ID_START = 0x0321,
        ACPH_MEDIA_CONTROL_CMD_ID_END = 0x0352
    };


    /// <summary>
    /// This interface has no access modifier, so it is internal to the assembly. Only
    /// CommandPayload has a setter: a caller fills the request, while the ID, result flag, result
    /// code and response stay read-only to it.
    /// </summary>
    interface IACPHCommand
    {
        /// <summary>
        /// Int16 holds every value in AcphTargetCommandsRange, since the largest one, 0x0352, is
        /// 850.
        /// </summary>
        Int16 CommandID
        {
            get;
        }
        byte[] CommandPayload
        {
            get;
            set;
        }
        bool CommandResult
        {
            get;
        }
        int ResultCode
        {
            get;
        }
        byte[] ResponsePayload
        {
            get;
        }

        String PrintCommandBuffer();
        String PrintResponseBuffer();
    }

    public interface IMSM_MediaControlServices
    {
        QACT.ConnectionManager.CPResult StartRecording(UInt32 txdeviceID,
                                                       UInt32 write,
                                                       UInt32 bitwidth,
                                                       Int32 duration,
                                                       UInt32 channel,
                                                       UInt32 samplerate,
                                                       String filepath);
        QACT.ConnectionManager.CPResult StopRecording();
        QACT.ConnectionManager.CPResult PushFileToTarget(byte[] fileDataToWrite,
                                                         String phoneFilePath);
        /// <summary>
        /// This call covers both directions at once. It takes an rx and a tx device, separate
        /// playback and recording paths, and a PlaybackMode of the same type as StartPlayback's.
        /// </summary>
        QACT.ConnectionManager.CPResult StartPlayRecording(UInt32 rxdeviceID,
                                                           UInt32 txdeviceID,
                                                           UInt32 write,
                                                           UInt32 bitwidth,
                                                           Int32 duration,
                                                           UInt32 channel,
                                                           UInt32 samplerate,
                                                           String Playfilepath,
                                                           String Recfilepath,
                                                           UInt32 PlaybackMode);
        QACT.ConnectionManager.CPResult StartPlayback(UInt32 rxdeviceID,
                                                      UInt32 bitwidth,
                                                      Int32 duration,
                                                      UInt32 channel,
                                                      UInt32 samplerate,
                                                      String Playfilepath,
                                                      UInt32 PlaybackMode);
    }

    /// <summary>
    /// Log codes are Int16 here. Received packets and RTM support are exposed through events beside
    /// the CPResult-returning calls.
    /// </summary>
    public interface IMSM_RealtimeMonitor
    {
        event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;
        event EventHandler<CPRTMSupportVerifiedEventArg> OnRTMSupportVerified;
        QACT.ConnectionManager.CPResult RegisterLogCodeEx(Int16 logCode);
        QACT.ConnectionManager.CPResult DeregisterLogCode(Int16 logCode);
        QACT.ConnectionManager.CPResult VerifyRTMSupport(Int16 logcode);
    }

    public interface IMSM_ConnectionPluginOnlineRTC
    {
        event EventHandler<CPBaseEventArg> OnPhoneDisconnected;
        event EventHandler<CPAllFileDownloadStartEventArg> OnAllFilesDownloadStarted;
        event EventHandler<CPAllFilesDownloadeCompleteEventArg> OnAllFilesDownloadCompleted;
        event EventHandler<CPOneFileDownloadeCompleteEventArg> OnFileDownloadComplete;
        event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;
        /// <summary>
        /// TargetVersion is passed by ref, so the caller must assign it before the call. The three
        /// version getters below use out, so the implementer must assign those instead.
        /// </summary>
        QACT.ConnectionManager.CPResult GetTargetVersion(ref QACT.ConnectionManager.TGTV TargetVersion);
        QACT.ConnectionManager.CPResult GetACPHVersionInfo(out TCVersionInfo ACPHVersion);
        QACT.ConnectionManager.CPResult GetDSPRTCVersionInfo(out TCVersionInfo RTCVersion);
        QACT.ConnectionManager.CPResult GetADIERTCVersionInfo(out TCVersionInfo ADIERTCVersion);
        QACT.ConnectionManager.CPResult GetAllFilesFromPhone(out List<IFileInfo> fileInfoList);
        CPResult GetHeapEntriesForTable(UInt32 tableID,
                                               out List<UInt32> indicesList);
        CPResult IsPersistenceSupported(out bool isSupported);
        CPResult DeleteDeltaFilesOnTarget(ref Int32 resultCode);

        CPResult GetACDBData(UInt32 tableID,
                                 UInt32[] rawIDs,
                                 out byte[] PIDData);
        CPResult SetACDBData(UInt32 tableID,
                                 UInt32[] rawIDs,
                                 byte[] PIDData);
        /// <summary>
        /// targetIndicesList is a jagged array, so each inner UInt32 array can have its own length.
        /// One srcPayload goes with the whole set for table tblID.
        /// </summary>
        CPResult BatchSetOnline(UInt32 tblID,
                                  byte[] srcPayload,
                                  UInt32[][] targetIndicesList);
        CPResult GetMaxACPHBufferSize(out UInt32 MaxACPHBuffer);

        CPResult StartDSPCalibration();

        CPResult StopDSPCalibration();

        /// <summary>
        /// This call returns the DSP RTC version together with handles typed as the base
        /// RTCSessionHandlesBase. GetRTHandles_v3_AANC returns the handles without a version.
        /// </summary>
        CPResult GetRTHandlesAnyVersion(out TCVersionInfo DSPRTCVersion,
                                               out RTCSessionHandlesBase rtcHandles);

        CPResult GetRTHandles_v3_AANC(out RTCSessionHandlesBase rtcHandles);

        CPResult GetDataFromDSP(UInt32[] IDs, out byte[] payload);
        CPResult SetDataToDSP(UInt32[] IDs, byte[] payload);
        CPResult GetDataFromAFE(UInt32[] IDs, out byte[] payload);
        CPResult SetDataToAFE(UInt32[] IDs, byte[] payload);

        CPResult GetAFESidetone(uint PortID, out uint AFESidetone);
        /// <summary>
        /// Reading takes one port, but writing takes a tx and rx port pair.
        /// </summary>
        CPResult SetAFESidetone(uint txPortID, uint rxPortID,
                                       uint AFESidetone);

        CPResult GetADIESidetone(UInt32[] IDs, out byte[] payload);
        CPResult SetADIESidetone(UInt32[] IDs, byte[] payload);

        CPResult GetInstanceDataFromDSP(UInt32[] IDs, out byte[] payload);
        CPResult SetInstanceDataToDSP(UInt32[] IDs, byte[] payload);
        CPResult GetInstanceDataFromAFE(UInt32[] IDs, out byte[] payload);
        CPResult SetInstanceDataToAFE(UInt32[] IDs, byte[] payload);

        CPResult PauseDSPCalibration();

        CPResult ResumeDSPCalibration();

        CPResult GetCodecType(ref string CodecType);

        CPResult GetCodecVersion(ref string CodecVers);

        CPResult GetADIERegisterV1(ref RegisterInfo regInfo);

        CPResult SetADIERegisterV1(RegisterInfo regInfo);

        /// <summary>
        /// The list is passed by ref, so an implementation may fill the caller's list or replace
        /// the reference outright. The Set counterparts take the list by value.
        /// </summary>
        CPResult GetADIERegisterMultipleV1(ref List<RegisterInfo> regInfoList);

        CPResult SetADIERegisterMultipleV1(List<RegisterInfo> regInfoList);

        /// <summary>
        /// The V2 methods mirror V1 except for the extra leading CodecHandle.
        /// </summary>
        CPResult GetADIERegisterV2(UInt32 CodecHandle, ref RegisterInfo regInfo);

        CPResult SetADIERegisterV2(UInt32 CodecHandle, RegisterInfo regInfo);

        CPResult GetADIERegisterMultipleV2(UInt32 CodecHandle, ref List<RegisterInfo> regInfoList);

        CPResult SetADIERegisterMultipleV2(UInt32 CodecHandle, List<RegisterInfo> regInfoList);

        CPResult GetCodecInfo(out List<UInt32> codecList);
    }

    public interface IVoiceRtcPoppInfo
    {
        UInt32 GetPoppHandle();

        UInt32 GetPoppId();
    }

    /// <summary>
    /// Unlike the voice variant, topology and app type are UInt32?, so null can mark a missing
    /// value. The POPP ID is non-nullable.
    /// </summary>
    public interface IAudioRtcPoppInfo
    {
        UInt32 GetPoppId();

        UInt32? GetTopologyId();

        UInt32? GetAppTypeId();
    }

    /// <summary>
    /// HasDeviceId sits beside a nullable GetDeviceId. GetAllRtcPopInfoInstances gives the POPP
    /// entries under this one COPP.
    /// </summary>
    public interface IAudioRtcCoppInfo
    {
        UInt32 COPPID { get; }

        bool HasDeviceId { get; }

        UInt32? GetTopologyId();

        UInt32? GetDeviceId();

        UInt32? GetAppTypeId();

        IList<IAudioRtcPoppInfo> GetAllRtcPopInfoInstances();
    }

    /// <summary>
    /// Handles are split by kind. Audio entries come as COPP nodes with nested POPP lists, while
    /// voice entries are a flat list of POPP handle and ID pairs.
    /// </summary>
    public interface IRtcSessionHandle
    {
        IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles();

        IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles();
    }
}

using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using System.Windows.Controls;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.QACT.Model
{
    /// <summary>
    /// Mode the model runs in. OFFLINE works without a target, ONLINE is connected to a phone, and
    /// RTCONLY is a connection limited to real-time calibration.
    /// </summary>
    public enum MODELMODE
    {
        OFFLINE,
        ONLINE,
        RTCONLY
    }

    /// <summary>
    /// Receives progress text while ConnectToPhoneASync runs. Because the connection is
    /// asynchronous, a handler may be called off the UI thread and needs to marshal to the WPF
    /// dispatcher before it touches controls.
    /// </summary>
    public delegate void DelegateOnlineConnectionProgressMessage(string strStatusMessage);
    /// <summary>
    /// Called once the asynchronous connection finishes, carrying the parameters that were used to
    /// connect.
    /// </summary>
    public delegate void DelegateOnlineConnectionComplete(ConnectToPhoneParams connectionParams);
    /// <summary>
    /// Raised during connection when the model needs workspace file contents from the host. The
    /// fileParams value describes which file is wanted.
    /// </summary>
    public delegate void DelegateOnlineConnectionRequestWorkspaceFile(WorkspaceFileParams fileParams);

    /// <summary>
    /// Kinds of file that can be requested from the host during an online connection.
    /// </summary>
    public enum FILETYPE
    {
        WORKSPACE,
        ACDB,
        IMAGE
    }

    /// <summary>
    /// Contract for the live-device model. It covers connecting to a phone, real-time calibration
    /// get and set, real-time monitoring subscriptions, codec register access, and recording and
    /// playback. Most calls return QACTRESULT or CPResult instead of throwing, so callers must
    /// check the result before using any out or ref values.
    /// </summary>
    public interface IOnlineModel
    {
        /// <summary>
        /// Notifies Controller on Target Disconnect, possibly due to RB cable disconnect.
        /// </summary>
        event Action NotifyTargetDisconnect;

        /// <summary>
        /// Notify the Real Time Info has changed from TC.
        /// </summary>
        event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;

        /// <summary>
        /// Occurs when a connection to a phone object is underway. This is used by the Callee to pass state information back to the client application.
        /// Raised when the Actual connection has been established.
        /// </summary>
        event DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged;

        /// <summary>
        /// Delegate called when the asynchronous task is complete.
        /// </summary>
        event DelegateOnlineConnectionComplete OnOnlineConnectionComplete;

        /// <summary>
        /// Raised by Model API to update the file contents from Host.
        /// </summary>
        event DelegateOnlineConnectionRequestWorkspaceFile OnOnlineConnectionRequestWorkspaceFile;

        /// <summary>
        /// gets the list of connected phones
        /// </summary>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetConnectedPhoneList(ref ConnectedTargetInfo targetInfo);

        /// <summary>
        /// Disconnects from the currently connected Phone.
        /// </summary>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT DisconnectFromPhone();

        /// <summary>
        /// Asynchronous 
        /// to get the Mobile database from Q6 live
        /// </summary>
        /// <param name="connectedDevInfo">Connected device info</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT ConnectToPhoneASync(IConnectedDeviceInfo connectedDevInfo);

        /// <summary>
        /// Reconnect to the currently connected Phone.
        /// </summary>
        /// <param name="indexOfConnectedTargets">Indext</param>
        /// <param name="isRTCActive">is RTC Available true else false.</param>
        /// <param name="strPhoneName">Phone Name</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT ReconnectToPhone(int indexOfConnectedTargets, bool isRTCActive, ref string strPhoneName);

        /// <summary>
        /// Trigger RTM Init GetRTCInfo 
        /// </summary>
        QACTRESULT InitRTMInfo();

        /// <summary>
        /// To start the DSP aCalibration
        /// </summary>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT StartDspCalibration();

        /// <summary>
        /// To stop the DSP aCalibration
        /// </summary>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT StopDspCalibration();

        /// <summary>
        /// Gets the RTC Information from the currently connected Phone.
        /// </summary>
        /// <param name="DSPRTCVersion">Version of the A of A1 DSP</param>
        /// <param name="rtHandles">RTC session and audio handles</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetRTCInfo(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtHandles);

        /// <summary>
        /// Gets the one DSP RTC Configuration from the Live target.
        /// </summary>
        /// <param name="rtcInfoXml">RTC XML Node</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetRTCInfo(ref XmlNode rtcInfoXml);

        /// <summary>
        /// Gets the one DSP RTC Configuration from the given rtc xml.
        /// </summary>
        /// <param name="versionInfo">Version of the DSP RTC</param>
        /// <param name="rtcInfoXml">RTC XML Node</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetRTCInfo(TCVersionInfo versionInfo, string tcRtcInfo, ref XmlNode rtcInfoXml);

        /// <summary>
        /// Gets the Adie RTC user Control
        /// </summary>
        /// <param name="control">The source user control</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetAdieRtcUserControl(out Control control);
        
        /// <summary>
        /// Passes the Data RTC request
        /// </summary>
        /// <param name="moduleType">RTC Module Type</param>
        /// <param name="idsMap">Index Map</param>
        /// <param name="payload">RTC Payload</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, ref byte[] payload);

        /// <summary>
        /// Passes the Data RTC request
        /// </summary>
        /// <param name="moduleType">RTC Module Type</param>
        /// <param name="idsMap">Index Map</param>
        /// <param name="payload">RTC Payload</param>
        /// <returns>QACTRESULT.SUCCESS or failure message</returns>
        QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, byte[] payload);

        /// <summary>
        /// Subscribe RTM Data
        /// </summary>
        /// <param name="LogCode">LogCode</param>
        QACTRESULT SubscribeRTMData(Int16 LogCode);

        /// <summary>
        /// Unsubscribe RTM Data
        /// </summary>
        /// <param name="Logcode">LogCode</param>
        QACTRESULT UnsubscribeRTMData(Int16 Logcode);

        /// <summary>
        /// Notfied when the client subscribed to log event recived the log event.
        /// </summary>
        event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;

        //Adie Codec API 

        CPResult GetADIERegisterV2(uint hanle, ref RegisterInfo regInfo);
        /// <summary>
        /// The V1 and V2 register accessors are separate versions of the codec interface. V2 takes
        /// a codec handle and V1 does not, so GetADIERTCVersionInfo is the call to use when
        /// deciding which pair applies.
        /// </summary>
        CPResult GetADIERegisterV1(ref RegisterInfo regInfo);
        /// <summary>
        /// Write counterpart of GetADIERegisterV2 and takes the same codec handle. RegisterInfo is
        /// passed by value here, so nothing read back from the device is returned through it.
        /// </summary>
        CPResult SetADIERegisterV2(uint CodecHandle, RegisterInfo regInfo);
        /// <summary>
        /// Write counterpart of GetADIERegisterV1, with no codec handle.
        /// </summary>
        CPResult SetADIERegisterV1(RegisterInfo regInfo);
        /// <summary>
        /// Reports the codec real-time calibration version, which is the value to check when
        /// choosing between the V1 and V2 register calls.
        /// </summary>
        CPResult GetADIERTCVersionInfo(out TCVersionInfo ADIERTCVersion);

        //Audio Record API
        CPResult GetCodecType(ref string CodecType);
        /// <summary>
        /// The result is returned through the ref string, so the caller's variable is overwritten
        /// only as far as the implementation assigns it.
        /// </summary>
        CPResult GetCodecVersion(ref string CodecVers);
        /// <summary>
        /// The list is an out parameter and is only meaningful on a successful CPResult.
        /// </summary>
        CPResult GetCodecInfo(out List<uint> codecList);
        /// <summary>
        /// Writes the given bytes to phoneFilePath on the target, for example a file that
        /// StartPlayback will later play.
        /// </summary>
        CPResult PushFileToTarget(Byte[] fileDataToWrite, string phoneFilePath);
        /// <summary>
        /// Starts capture on a transmit device. duration is the only signed parameter, so any
        /// special meaning for zero or negative values belongs to the implementation. Recording is
        /// ended with StopRecording.
        /// </summary>
        CPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string filepath);
        /// <summary>
        /// Ends a recording that was started with StartRecording.
        /// </summary>
        CPResult StopRecording();
        /// <summary>
        /// Plays Playfilepath on a receive device. The file has to be on the target already, for
        /// example pushed there with PushFileToTarget.
        /// </summary>
        CPResult StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode);
        /// <summary>
        /// Combines playback and recording in a single call. It takes separate rx and tx device ids
        /// and separate play and record file paths, and the bitwidth, channel, sample rate and
        /// duration are shared by both directions.
        /// </summary>
        CPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode);
        /// <summary>
        /// flag selects whether ANC is enabled or disabled on the device given by devID.
        /// </summary>
        CPResult EnableANC(bool flag, uint devID);
        /// <summary>
        /// Replaces the endpoint ids. The previous audio terminal id is returned so the caller can
        /// restore it later.
        /// </summary>
        CPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID);

        /// <summary>
        /// The table id plus its indices select the entry, and payload is the delta data written to
        /// it.
        /// </summary>
        QACTRESULT SetDeltaFileData(uint tblID, uint[] indices, byte[] payload);
    }
}

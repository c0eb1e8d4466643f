/*
 * Host service methods for codec register and real-time tuning, file transfer and DSP real-time
 * calibration that do no work: every method returns an error result with the unsupported-services
 * code, built by one helper with a message that names the service. Out parameters get placeholder
 * values (zero, an empty list, null or an empty string) before the return, as C# requires. Ref
 * parameters and inputs are never read or changed. No state is shared, and the methods can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Host services of codec register tuning, DSP real-time calibration and file transfer, which
    /// a Kymera session does not offer; each answers with an unsupported-service error.
    /// </summary>
    internal partial class FeaturePluginHost
    {
        /// <summary>
        /// Each call builds a new FPResult with a message of a fixed prefix plus the service text,
        /// so no result object is shared between callers.
        /// </summary>
        private static FPResult Unsupported(string service)
        {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "Kymera does not support " + service);
        }

        #region IFPH_CodecRealtimeTuning

        /// <summary>
        /// The ref object is handed back exactly as it was passed, with nothing read into it.
        /// </summary>
        public FPResult GetRegister(ref IRegisterData regData)
        {
            return Unsupported("codec register access");
        }

        public FPResult SetRegister(IRegisterData regData)
        {
            return Unsupported("codec register access");
        }

        /// <summary>
        /// The caller's list is neither replaced nor filled.
        /// </summary>
        public FPResult GetMultipleRegister(ref List<IRegisterData> regDataLst)
        {
            return Unsupported("codec register access");
        }

        public FPResult SetMultipleRegister(List<IRegisterData> regDataLst)
        {
            return Unsupported("codec register access");
        }

        public FPResult GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            // Both versions come back as 0, which carries no meaning beyond the error result.
            majorVersion = 0;
            minorVersion = 0;
            return Unsupported("codec real-time tuning");
        }

        public FPResult GetCodecInfo_V2(out List<IADIECodecInfoV2> adieCodecInfoList)
        {
            // An empty list rather than null, so a caller that iterates it without checking the
            // result simply sees no codecs.
            adieCodecInfoList = new List<IADIECodecInfoV2>();
            return Unsupported("codec real-time tuning");
        }

        public FPResult GetADIERTCControl(out Control adieRtcControl)
        {
            // No control is created, so a caller that places it in the UI must check the result
            // first.
            adieRtcControl = null;
            return Unsupported("codec real-time tuning");
        }

        public FPResult EnableANC(bool flag, uint devID)
        {
            return Unsupported("ANC control through the codec");
        }

        public FPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID)
        {
            // No endpoint changes, so there is no previous terminal ID to report, and 0 is
            // returned.
            prevAudioTerminalID = 0;
            return Unsupported("endpoint updates through the codec");
        }

        #endregion

        #region IFPH_FileTransferService

        /// <summary>
        /// Neither the file bytes nor the path are read, and nothing is sent.
        /// </summary>
        public FPResult PushFileToPhone(Byte[] fileData, string phonePath)
        {
            return Unsupported("file transfer to the target");
        }

        #endregion

        #region IFPH_DSPRealtimeTuning

        /// <summary>
        /// Subscribing and unsubscribing both fail, so this host never records a monitoring
        /// subscription.
        /// </summary>
        public FPResult SubscribeRTMData(short LogCode)
        {
            return Unsupported("real-time monitoring log packets");
        }

        public FPResult UnsubscribeRTMData(short Logcode)
        {
            return Unsupported("real-time monitoring log packets");
        }

        public FPResult UpdateGetRtcButton(bool isEnable, IFP_RTCInfo RtcInfo)
        {
            return Unsupported("DSP real-time calibration");
        }

        public FPResult UpdateSetRtcButton(bool isEnable, IFP_RTCInfo RtcInfo)
        {
            return Unsupported("DSP real-time calibration");
        }

        public FPResult IsAutoRefreshRtc(bool isEnable, IFP_RTCInfo RtcInfo)
        {
            return Unsupported("DSP real-time calibration");
        }

        public FPResult GetRTCSessionInfo(out string strXMLSessionInfo)
        {
            // An empty string, so a caller that parses the XML gets no content.
            strXMLSessionInfo = "";
            return Unsupported("DSP real-time calibration");
        }

        /// <summary>
        /// The payload buffer is left as the caller passed it.
        /// </summary>
        public FPResult GetCalData(DSPRTC_MODULE_TYPE moduleType, Dictionary<DSPRTC_INDEX, uint> rtcIDMap, ref byte[] payload)
        {
            return Unsupported("DSP real-time calibration");
        }

        public FPResult SetCalData(DSPRTC_MODULE_TYPE moduleType, Dictionary<DSPRTC_INDEX, uint> rtcIDMap, byte[] payload)
        {
            return Unsupported("DSP real-time calibration");
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Controls;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// UNKNOWN comes last, so inserting a new member before it changes its numeric value.
    /// </summary>
    public enum RTC_MODULE_TYPE
    {
        AV,
        AFE,
        ADIESIDETONE,
        UNKNOWN
    }
    public interface IRealTimeController
    {

        event EventHandler<CPRTCSessionInfoEventArg> OnRTCSessionInfoChanged;

        #region RTC Tab Control

        QACTRESULT StartDspCalibration();
        QACTRESULT StopDspCalibration();
        /// <summary>
        /// This overload returns version and handle objects, while the other two return the session
        /// as XML.
        /// </summary>
        QACTRESULT GetRtcSessionData(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtHandles);

        QACTRESULT GetRtcSessionData(out XmlNode sessionData);
        /// <summary>
        /// Builds the session XML from a version and info string the caller supplies, rather than
        /// from the current connection.
        /// </summary>
        QACTRESULT GetRtcSessionData(TCVersionInfo versionInfo, string tcRtcInfo, out XmlNode sessionData);

        #endregion

        #region Common for both Connect Audio and Analysis

        // Get current Calibration mode -  None/WPS/OpenDSP
        CALMODE CalibrationMode { get; }

        // Returns the block definition of an algorithm module.
        // From ModuleData.Algorithm BlockDefinition struct, map Direction of Tx is to Bit1 and Rx to Bit0
        // Parameter Id list: gather all the module pids in the algorithm dataform.xml.
        QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, out ResourcesLibrary.DIRECTION dir, out IList<uint> pidList);

        /// <summary>
        /// Purpose: Get complete data payload chunk for the selected Algorithm Module or Audio Module.
        /// Connect Audio - Connect Audio takes current Topology ID and Data PID values.
        /// - For connect audio the use case will always be EC and SWM 
        /// Analysis View - Analysis sets switch 2 or 4 line to EC and NS respectively.
        /// Also instance IDs and Leeway Index value are sent.
        /// Also for Algorithm modules, profile ID is always set to '0'
        /// From dataformat_util:
        ///<data_format>
        ///   <u32 value="MID">
        ///      <u32 description="Module ID"/>
        ///      <u8 value="Instance ID">
        ///        <u8 description="Instance ID (2 bytes)"/>
        ///        <u8 value="Leeway index" >
        ///           <u8 description="Leeway Index Value"/>
        ///           <u8 value="Data">
        ///              <block_generic description="Data Payload"/>
        ///           </u8>
        ///        </u8>
        ///      </u8>
        ///   </u32>
        ///</data_format>
        ///</summary>
        QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, UInt32> idsMap, ref byte[] payload);

        /// <summary>
        /// Takes the same arguments as GetDataRTC, but the payload is passed by value because
        /// nothing is returned in it.
        /// </summary>
        QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, UInt32> idsMap, byte[] payload);

        #endregion

        #region connect audio mode only
        /// <summary>
        /// These three calls take the same arguments as the delegates below, so they match the
        /// events they raise.
        /// </summary>
        QACTRESULT UpdateGetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, UInt32> selectedIndices);
        QACTRESULT UpdateSetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, UInt32> selectedIndices);
        QACTRESULT IsAutoRefreshRtc(bool isEnable, Dictionary<TABLE_INDEX, UInt32> selectedIndices);
        event UpdateGetSetRtcButtonDelegate UpdateGetRtcButtonEvent;
        event UpdateGetSetRtcButtonDelegate UpdateSetRtcButtonEvent;
        event IsAutoRefreshRtcDelegate IsAutoRefreshRtcEvent;
        #endregion

        #region rtm mode only

        /// <summary>
        /// Subscribe Log Data
        /// </summary>
        /// <param name="LogCode">0xF003 - CPSX_RTM_LOGCODE_DFIT_PKT, 0xF004 - DSPLogcodes.CPSX_EVENT_LOG_DSP_IN_EVT_PKT, 0xF005 - DSPLogcodes.CPSX_EVENT_LOG_DSP_IN_OUT_EVT_PKT</param>
        QACTRESULT SubscribeRTMData(short LogCode);
        /// <summary>
        /// UnSubscribe Log Data
        /// </summary>
        /// <param name="Logcode">0xF003 - CPSX_RTM_LOGCODE_DFIT_PKT, 0xF004 - DSPLogcodes.CPSX_EVENT_LOG_DSP_IN_EVT_PKT, 0xF005 - DSPLogcodes.CPSX_EVENT_LOG_DSP_IN_OUT_EVT_PKT</param>
        QACTRESULT UnsubscribeRTMData(short Logcode);
        /// <summary>
        /// Occurs when [on log packet received].
        /// </summary>
        event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;
        #endregion

        // get adie rtc control
        QACTRESULT GetAdieRtcControl(out Control control);

    }

    // Get and Set RTC delegate handler
    public delegate void UpdateGetSetRtcButtonDelegate(bool isEnable, Dictionary<TABLE_INDEX, UInt32>selectedIndices);
    /// <summary>
    /// Shares its signature with UpdateGetSetRtcButtonDelegate but is a separate type, so handlers
    /// cannot be assigned across the two directly.
    /// </summary>
    public delegate void IsAutoRefreshRtcDelegate(bool isEnable, Dictionary<TABLE_INDEX, UInt32> selectedIndices);
}

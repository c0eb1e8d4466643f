/*
 * Runs the online real-time calibration polling and builds the session-handle snapshots it
 * reports. A started thread asks for the DSP RTC version on each poll, and GetRTHandlesAnyVersion
 * picks one of the v1 to v5 builders from it. Each builder joins an audio query and a voice query
 * into one handles object; when its XML differs from the last one delivered,
 * OnRTCSessionInfoChanged fires. Throughout, TC_INVALID_RESPONSE is treated as a broken link and
 * returned at once up to the thread, which then ends. Unsupported commands (TC_INVALID_COMMAND
 * and, in places, TC_INVALID_INPUT or TC_CMD_FAILURE) fall back to older commands.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Online RealTime Calibration related functionality
    /// </summary>
    public partial class MSMConnectionPlugin
    {
        #region Online Calibration methods

        public QACT.ConnectionManager.CPResult GetDSPRTCVersionInfo(out TCVersionInfo RTCVersion)
        {
            CMDDSPRTCVersion cmdObject = new CMDDSPRTCVersion();
            BaseACPHCommand commandObj = cmdObject;
            QACT.ConnectionManager.CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == QACT.ConnectionManager.CPResult.CP_RESULT.TC_SUCCESS)
            {
                RTCVersion = new TCVersionInfo(cmdObject.Major, cmdObject.Minor);
            }
            else
            {
                // A failed query reports version 1.0. GetRTHandlesAnyVersion discards it, because
                // it checks the result code first.
                RTCVersion = new TCVersionInfo(1, 0);
            }
            return result;
        }

        /// <summary>
        /// Starts a thread without consulting m_DSPRTCThreadRunning, unlike ReconnectToDevice. It
        /// returns the result of a connection check, not of the start.
        /// </summary>
        public virtual QACT.ConnectionManager.CPResult StartDSPCalibration()
        {
            StartDSPRTCThread();

            bool isConnected = false;
            return IsPhoneConnected(ref isConnected);
        }

        private void StartDSPRTCThread()
        {
            if (m_DSPCalibrationThreadStopEvent == null)
                m_DSPCalibrationThreadStopEvent = new AutoResetEvent(false);
            else
                m_DSPCalibrationThreadStopEvent.Reset();

            // Not marked as background, unlike the check thread, so it keeps the process alive
            // until it is stopped or the link breaks.
            Thread aThread = new Thread(CheckDSPRTCSessionInfoThread);
            // Set before Start, so ReconnectToDevice sees a thread as running from this point.
            m_DSPRTCThreadRunning = true;
            aThread.Start();
        }

        /// <summary>
        /// Each pass runs a pause check, a wait (skipped on the first pass), one full handle query
        /// and a change test. Only the stop event or TC_INVALID_RESPONSE ends the loop; other
        /// failures just wait for the next poll.
        /// </summary>
        private void CheckDSPRTCSessionInfoThread()
        {
            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[RTC Connection Thread] Started thread.");
            string previousValue = "";
            bool isFirstPoll = true;
            while (true)
            {
                // While paused the thread only waits, and a stop still ends it at once. Example:
                // resuming just after a paused wait has begun costs up to two intervals, about 6
                // s, before the next query.
                if (m_pauseDspThread)
                {
                    if (m_DSPCalibrationThreadStopEvent.WaitOne(DSP_RTC_REFRESH_INTERVAL))
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[RTC Connection Thread] Received stop thread event");
                        break;
                    }
                    continue;
                }

                // Only the first query runs at once. Every later one waits, also after a failed
                // query or a value no handler took, so the loop never spins past the stop event.
                if (!isFirstPoll)
                {
                    if (m_DSPCalibrationThreadStopEvent.WaitOne(DSP_RTC_REFRESH_INTERVAL))
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[RTC Connection Thread] Received stop thread event");
                        break;
                    }
                }
                isFirstPoll = false;

                TCVersionInfo DSPRTCVersion;
                RTCSessionHandlesBase Info;

                // Each pass reads the DSP RTC version again, so a version change between polls
                // selects a different builder.
                CPResult result = GetRTHandlesAnyVersion(out DSPRTCVersion, out Info);

                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // Change is found by comparing XML strings. previousValue moves only when a
                    // handler exists, so the first subscriber after a change still gets that
                    // change. With no change nothing fires, even for a new subscriber.
                    string curValue = Info.GetXMLFormat();
                    if (previousValue != curValue)
                    {
                        if (OnRTCSessionInfoChanged != null)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[RTC Connection Thread] RTC info changed. Notifying...");
                            previousValue = curValue;
                            CPRTCSessionInfoEventArg eventArgs = new CPRTCSessionInfoEventArg(DSPRTCVersion, Info);
                            OnRTCSessionInfoChanged(this, eventArgs);
                        }
                    }
                }
                else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    // A broken link ends polling; nothing here starts the thread again.
                    break;
                }
            }
            // Cleared on exit, so ReconnectToDevice with startDSPRTC can start a new thread.
            m_DSPRTCThreadRunning = false;

            Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[RTC Connection Thread] Closing thread");
        }

        public virtual QACT.ConnectionManager.CPResult StopDSPCalibration()
        {
            // Only signals; the thread exits at its next wait. The call reports success whether or
            // not a thread was running.
            StopDSPRTCThread();
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "DSPCalibration stopped");
        }

        private void StopDSPRTCThread()
        {
            if (m_DSPCalibrationThreadStopEvent != null)
            {
                m_DSPCalibrationThreadStopEvent.Set();
            }
        }


        public virtual QACT.ConnectionManager.CPResult PauseDSPCalibration()
        {
            // Only a flag is set; the call does not wait for the thread, and a query already under
            // way completes.
            m_pauseDspThread = true;
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "DSPCalibration suspended");
        }

        public virtual QACT.ConnectionManager.CPResult ResumeDSPCalibration()
        {
            m_pauseDspThread = false;
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "DSPCalibration resumed");
        }

        /// <summary>
        /// Dispatches by DSP RTC version: 1.0 goes to v1, 1.1 to v2, 1.2 to v3, 1.3 to v4, and both
        /// 1.5 and 1.6 to v5. Any other version, 1.4 for instance, returns TC_UNSUPPORTED_VERSION
        /// with rtcHandles null and DSPRTCVersion still set.
        /// </summary>
        public CPResult GetRTHandlesAnyVersion(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtcHandles)
        {
            DSPRTCVersion = null;
            rtcHandles = null;

            // The version is queried afresh on each call, and a failure here returns before any
            // handle query.
            CPResult ret = GetDSPRTCVersionInfo(out DSPRTCVersion);
            if (ret.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Overrides the 1.0 fallback that GetDSPRTCVersionInfo writes, so callers see null
                // on failure.
                DSPRTCVersion = null;
                ret.Description = "Failed to query DSP RTC Version";
                return ret;
            }

            if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 0))
            {
                RTCSessionHandlesV1 rtcHandlesV1;
                ret = GetRTHandles_v1(out rtcHandlesV1);
                rtcHandles = rtcHandlesV1;
            }
            else if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 1))
            {
                RTCSessionHandlesV2 rtcHandlesV2;
                ret = GetRTHandles_v2(out rtcHandlesV2);
                rtcHandles = rtcHandlesV2;
            }
            else if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 2))
            {
                RTCSessionHandlesV3 rtcHandlesV3;
                ret = GetRTHandles_v3(out rtcHandlesV3);
                rtcHandles = rtcHandlesV3;
            }
            else if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 3))
            {
                RTCSessionHandlesV4 rtcHandlesV4;
                ret = GetRTHandles_v4(out rtcHandlesV4);
                rtcHandles = rtcHandlesV4;
            }
            else if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 5))
            {
                RTCSessionHandlesV5 rtcHandlesV5;
                ret = GetRTHandles_v5(out rtcHandlesV5);
                rtcHandles = rtcHandlesV5;
            }
            else if ((DSPRTCVersion.Major == 1) && (DSPRTCVersion.Minor == 6))
            {
                RTCSessionHandlesV5 rtcHandlesV5;
                ret = GetRTHandles_v5(out rtcHandlesV5);
                rtcHandles = rtcHandlesV5;
            }
            else
            {
                string message = string.Format("Unknown DSP version Major:{0}, Minor{1}",
                    DSPRTCVersion.Major, DSPRTCVersion.Minor);
                ret = new QACT.ConnectionManager.CPResult(QACT.ConnectionManager.CPResult.CP_RESULT_TYPE.ERROR, QACT.ConnectionManager.CPResult.CP_RESULT.TC_UNSUPPORTED_VERSION, message);
                return ret;
            }
            // A builder failure discards any partly filled handles object and replaces the
            // description; the failing code is kept.
            if (ret.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles = null;
                ret.Description = "Failed to query RTC session info";
            }

            return ret;
        }

        /// <summary>
        /// Audio query first, then voice. Only TC_INVALID_RESPONSE from audio returns early. Any
        /// other audio failure leaves the audio list unset, and the returned result is that of the
        /// voice query.
        /// </summary>
        internal CPResult GetRTHandles_v1(out RTCSessionHandlesV1 rtcHandles)
        {
            rtcHandles = new RTCSessionHandlesV1();

            List<AudioRTCCOPPHandles> audioRTCCOPPInfoList;
            CPResult ret = GetAudioRTCSessionHandlesV1(out audioRTCCOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.AudioRTCCOPPInfoList = audioRTCCOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            List<VoiceRTCPOPPInfo> voiceRTCPOPPInfoList;
            ret = GetVoiceRTCSessionHandlesV1(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Same as v1, but with the V2 audio query, which also falls back on TC_INVALID_INPUT and
        /// tries V2 POPP handles for each COPP.
        /// </summary>
        internal CPResult GetRTHandles_v2(out RTCSessionHandlesV2 rtcHandles)
        {
            rtcHandles = new RTCSessionHandlesV2();

            List<AudioRTCCOPPHandles> audioRTCCOPPInfoList;
            CPResult ret = GetAudioRTCSessionHandlesV2(out audioRTCCOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.AudioRTCCOPPInfoList = audioRTCCOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            List<VoiceRTCPOPPInfo> voiceRTCPOPPInfoList;
            ret = GetVoiceRTCSessionHandlesV1(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// To comply with CalibrationLib.H and CalibrationLib.c
        /// RTCSessionHandlesV3 and RTCSessionHandlesV2 are the same one. 
        /// They're replicated to minimize the impact on existing code and CalibrationManager.
        /// These will be refactored together when ANC and POPP versioning are brought in
        /// </summary>
        /// <param name="rtcHandles"></param>
        /// <returns></returns>
        internal CPResult GetRTHandles_v3(out RTCSessionHandlesV3 rtcHandles)
        {
            // Audio comes from the V2 audio query and voice from GetVoiceRTCSessionHandlesV2,
            // which adds AFE port and codec handle lookups; failure handling matches v1.
            rtcHandles = new RTCSessionHandlesV3();

            List<AudioRTCCOPPHandles> audioRTCCOPPInfoList;
            CPResult ret = GetAudioRTCSessionHandlesV2(out audioRTCCOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.AudioRTCCOPPInfoList = audioRTCCOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList;
            ret = GetVoiceRTCSessionHandlesV2(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Audio comes from GetAudioRTCSessionHandlesV3 and is stored in AudioRTCCOPPInfoV2List;
        /// voice comes from GetVoiceRTCSessionHandlesV2.
        /// </summary>
        internal CPResult GetRTHandles_v4(out RTCSessionHandlesV4 rtcHandles)
        {
            rtcHandles = new RTCSessionHandlesV4();

            List<AudioRTCCOPPTopologyHandlesInfoV2> audioRTCCOPPInfoList;
            CPResult ret = GetAudioRTCSessionHandlesV3(out audioRTCCOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.AudioRTCCOPPInfoV2List = audioRTCCOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList;
            ret = GetVoiceRTCSessionHandlesV2(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Voice handles only, in an ANCRTCSessionHandlesV3. rtcHandles stays null unless the voice
        /// query succeeds, and GetRTHandlesAnyVersion does not call this method.
        /// </summary>
        public CPResult GetRTHandles_v3_AANC(out RTCSessionHandlesBase rtcHandles)
        {
            rtcHandles = null;
            ANCRTCSessionHandlesV3 ancRTCSessionHandlesV3 = new ANCRTCSessionHandlesV3();

            List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList;
            CPResult ret = GetVoiceRTCSessionHandlesV2(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                ancRTCSessionHandlesV3.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
                rtcHandles = ancRTCSessionHandlesV3;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// To comply with CalibrationLib.H and CalibrationLib.c
        /// RTCSessionHandlesV4 and RTCSessionHandlesV3 are the same one. 
        /// They're replicated to minimize the impact on existing code and CalibrationManager.
        /// These will be refactored together when ANC and POPP versioning are brought in
        /// </summary>
        /// <param name="rtcHandles"></param>
        /// <returns></returns>
        internal CPResult GetRTHandles_v5(out RTCSessionHandlesV5 rtcHandles)
        {
            // Audio comes from GetAudioRTCSessionHandlesV3 and voice from
            // GetVoiceRTCSessionHandlesV3, the only voice query with an AFE port V2-to-V1
            // fallback.
            rtcHandles = new RTCSessionHandlesV5();

            List<AudioRTCCOPPTopologyHandlesInfoV2> audioRTCCOPPInfoList;
            CPResult ret = GetAudioRTCSessionHandlesV3(out audioRTCCOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.AudioRTCCOPPInfoV2List = audioRTCCOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList;
            ret = GetVoiceRTCSessionHandlesV3(out voiceRTCPOPPInfoList);
            if (ret.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                rtcHandles.VoiceRTCPOPPInfoList = voiceRTCPOPPInfoList;
            }
            else if (ret.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return ret;
            }

            return ret;
        }
        #endregion

        #region Session handle queries
        /// <summary>
        /// Gets COPP device handles, falling back to topology handles on TC_INVALID_COMMAND, then
        /// sends one POPP request per COPP entry. Any POPP failure returns at once, with
        /// audioRTCCOPPInfoList already holding the COPP list. An empty COPP list returns the COPP
        /// query's success.
        /// </summary>
        private CPResult GetAudioRTCSessionHandlesV1(out List<AudioRTCCOPPHandles> audioRTCCOPPInfoList)
        {
            audioRTCCOPPInfoList = new List<AudioRTCCOPPHandles>();

            CMDGetAudioRTCCOPPDeviceHandles cmdDeviceHandles = new CMDGetAudioRTCCOPPDeviceHandles();
            BaseACPHCommand commandObj = cmdDeviceHandles;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                audioRTCCOPPInfoList = cmdDeviceHandles.AudioRTCCOPPInfoList;
            }
            else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                // Returned without a new description, so callers recognise a broken link by its
                // code alone.
                return result;
            }
            else if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
            {
                //older targets only report topology handles
                CMDGetAudioRTCCOPPTopologyHandles cmdTopologyHandles = new CMDGetAudioRTCCOPPTopologyHandles();
                commandObj = cmdTopologyHandles;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    audioRTCCOPPInfoList = cmdTopologyHandles.AudioRTCCOPPInfoList;
                }
                else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    return result;
                }
                else
                {
                    result.Description = "[GetAudioRTCSessionHandles]Error while querying Audio COPP handles";
                    return result;
                }
            }
            else
            {
                result.Description = "[GetAudioRTCSessionHandles]Error while querying Audio COPP handles";
                return result;
            }

            for (int index = 0; index < audioRTCCOPPInfoList.Count; index++)
            {
                AudioRTCCOPPHandles coppHandles = audioRTCCOPPInfoList[index];
                CMDGetAudioRTCPOPPHandles cmdPOPPHandles = new CMDGetAudioRTCPOPPHandles(ref coppHandles);
                commandObj = cmdPOPPHandles;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    result.Description = "[GetAudioRTCSessionHandles]Error while querying Audio POPP handles";
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Like V1, but TC_INVALID_INPUT also triggers the topology fallback. Each COPP tries the
        /// V2 POPP command first and the V1 POPP command only on TC_INVALID_COMMAND; any other POPP
        /// failure, TC_INVALID_RESPONSE included, ends the call.
        /// </summary>
        private CPResult GetAudioRTCSessionHandlesV2(out List<AudioRTCCOPPHandles> audioRTCCOPPInfoList)
        {
            audioRTCCOPPInfoList = new List<AudioRTCCOPPHandles>();

            CMDGetAudioRTCCOPPDeviceHandles cmdDeviceHandles = new CMDGetAudioRTCCOPPDeviceHandles();
            BaseACPHCommand commandObj = cmdDeviceHandles;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                audioRTCCOPPInfoList = cmdDeviceHandles.AudioRTCCOPPInfoList;
            }
            else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                return result;
            }
            else if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND || result.Code == CPResult.CP_RESULT.TC_INVALID_INPUT)
            {
                CMDGetAudioRTCCOPPTopologyHandles cmdTopologyHandles = new CMDGetAudioRTCCOPPTopologyHandles();
                commandObj = cmdTopologyHandles;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    audioRTCCOPPInfoList = cmdTopologyHandles.AudioRTCCOPPInfoList;
                }
                else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    return result;
                }
                else
                {
                    result.Description = "[GetAudioRTCSessionHandlesV2]Error while querying Audio COPP handles";
                    return result;
                }
            }
            else
            {
                result.Description = "[GetAudioRTCSessionHandlesV2]Error while querying Audio COPP handles";
                return result;
            }

            for (int index = 0; index < audioRTCCOPPInfoList.Count; index++)
            {
                AudioRTCCOPPHandles coppHandles = audioRTCCOPPInfoList[index];
                CMDGetAudioRTCPOPPHandlesV2 cmdPOPPHandlesV2 = new CMDGetAudioRTCPOPPHandlesV2(ref coppHandles);
                commandObj = cmdPOPPHandlesV2;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    continue;

                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
                {
                    CMDGetAudioRTCPOPPHandles cmdPOPPHandles = new CMDGetAudioRTCPOPPHandles(ref coppHandles);
                    commandObj = cmdPOPPHandles;
                    result = m_Transporter.SendCommand(ref commandObj);
                    if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        result.Description = "[GetAudioRTCSessionHandlesV2]Error while querying Audio POPP handles";
                        return result;
                    }
                }
                else
                {
                    result.Description = "[GetAudioRTCSessionHandlesV2]Error while querying Audio POPP handles";
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Falls back to topology handles when the V2 device command is unsupported, out of range,
        /// or returned an empty list. The loop below walks the list of whichever command answered.
        /// </summary>
        private CPResult GetAudioRTCSessionHandlesV3(out List<AudioRTCCOPPTopologyHandlesInfoV2> audioCOPPInfoV2List)
        {
            audioCOPPInfoV2List = new List<AudioRTCCOPPTopologyHandlesInfoV2>();

            CMDGetAudioRTCCOPPDeviceHandlesV2 cmdDeviceHandles = new CMDGetAudioRTCCOPPDeviceHandlesV2();
            BaseACPHCommand commandObj = cmdDeviceHandles;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            // Read before the result is checked, because an empty device list on a failed reply
            // also triggers the fallback. Example: TC_CMD_FAILURE with Count 0 falls back, but the
            // same code with a null list does not. A successful reply with an empty list is kept
            // and yields an empty result.
            List<AudioRTCCOPPTopologyHandlesInfoV2> coppInfoList = cmdDeviceHandles.AudioRTCCOPPInfoV2List;
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    return result;
                }

                // The device list is null when no reply was parsed, as when the phone did not answer.
                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND || result.Code == CPResult.CP_RESULT.TC_INVALID_INPUT
                    || (coppInfoList != null && coppInfoList.Count == 0))
                {
                    CMDGetAudioRTCCOPPTopologyHandlesV2 cmdTopologyHandles = new CMDGetAudioRTCCOPPTopologyHandlesV2();
                    commandObj = cmdTopologyHandles;
                    result = m_Transporter.SendCommand(ref commandObj);
                    // The fallback reply's list replaces the device list whatever the fallback's
                    // outcome; a failure is caught by the check below.
                    coppInfoList = cmdTopologyHandles.AudioRTCCOPPInfoV2List;
                }
            }

            // One check covers both paths: after a fallback it tests the topology reply, otherwise
            // the original failure, which then ends the call.
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    return result;
                }
                result.Description = "[GetAudioRTCSessionHandlesV3]Error while querying Audio COPP handles";
                return result;
            }

            // For each COPP, the V3 POPP request must succeed. Then AFE ports are asked with the
            // V2 command, falling back to the V1 command on TC_INVALID_COMMAND.
            for (int index = 0; index < coppInfoList.Count; index++)
            {
                AudioRTCCOPPTopologyHandlesInfoV2 coppInfo = coppInfoList[index];
                CMDGetAudioRTCPOPPHandlesV3 cmdPOPPHandles = new CMDGetAudioRTCPOPPHandlesV3(ref coppInfo);
                commandObj = cmdPOPPHandles;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    result.Description = "[GetAudioRTCSessionHandlesV3]Error while querying Audio POPP handles";
                    return result;
                }

                CMDGetAudioRTCAFEPortsInfoV2 cmdAFEPortsInfoV2 = new CMDGetAudioRTCAFEPortsInfoV2(ref coppInfo);
                commandObj = cmdAFEPortsInfoV2;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    continue;

                if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                {
                    result.Description = "[GetAudioRTCSessionHandlesV3]Error while querying Active AFE Port info";
                    return result;
                }

                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
                {
                    CMDGetAudioRTCAFEPortsInfo cmdAFEPortsInfo = new CMDGetAudioRTCAFEPortsInfo(ref coppInfo);
                    commandObj = cmdAFEPortsInfo;
                    result = m_Transporter.SendCommand(ref commandObj);
                    if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                    {
                        result.Description = "[GetAudioRTCSessionHandlesV3]Error while querying Active AFE Port info";
                        return result;
                    }
                }

                // Every AFE outcome that reaches this point, including the fallback's success, is
                // logged with the last command's ResultCode in hex. It is then turned into an INFO
                // success, so the loop goes on to the next COPP.
                string message = string.Format("[GetAudioRTCSessionHandlesV3]Error while querying Active AFE Port info. ErrorCode: 0x{0:X}", commandObj.ResultCode);
                Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, message);
                result = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, message);
            }

            // A non-corrupt AFE failure leaves the result a success, as the list is complete.
            audioCOPPInfoV2List = coppInfoList;
            return result;
        }

        /// <summary>
        /// Gets voice POPP handles, then COPP handles for each POPP, then device-pair info for each
        /// COPP, with a topology fallback on TC_INVALID_COMMAND. A failed COPP query for one POPP
        /// only changes the description, and the loop continues, so the returned result is whatever
        /// the last command gave.
        /// </summary>
        private CPResult GetVoiceRTCSessionHandlesV1(out List<VoiceRTCPOPPInfo> voiceRTCPOPPInfoList)
        {
            voiceRTCPOPPInfoList = new List<VoiceRTCPOPPInfo>();

            CMDGetVoiceRTCPOPPHandles cmdPOPPHandles = new CMDGetVoiceRTCPOPPHandles();
            BaseACPHCommand commandObj = cmdPOPPHandles;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                for (int poppIndex = 0; poppIndex < cmdPOPPHandles.VoicePOPPList.Count; poppIndex++)
                {
                    VoiceRTCPOPPInfo poppInfo = cmdPOPPHandles.VoicePOPPList[poppIndex];
                    CMDGetVoiceRTCCOPPHandles cmdCOPPHandles = new CMDGetVoiceRTCCOPPHandles(ref poppInfo);
                    commandObj = cmdCOPPHandles;
                    result = m_Transporter.SendCommand(ref commandObj);
                    if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        for (int coppIndex = 0; coppIndex < poppInfo.VoiceCOPPInfoList.Count; coppIndex++)
                        {
                            VoiceRTCCOPPHandleInfo coppInfo = poppInfo.VoiceCOPPInfoList[coppIndex];
                            CMDGetVoiceRTCCOPPDevicePairInfo cmdDevicePair = new CMDGetVoiceRTCCOPPDevicePairInfo(ref coppInfo);
                            commandObj = cmdDevicePair;
                            result = m_Transporter.SendCommand(ref commandObj);
                            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                                continue;

                            if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
                            {
                                CMDGetVoiceRTCCOPPTopologyInfo cmdTopology = new CMDGetVoiceRTCCOPPTopologyInfo(ref coppInfo);
                                commandObj = cmdTopology;
                                result = m_Transporter.SendCommand(ref commandObj);
                                if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                {
                                    result.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC device topology info";
                                    return result;
                                }
                            }
                            else
                            {
                                result.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC devicepair IDs";
                                return result;
                            }
                        }
                    }
                    else
                    {
                        // Only the description records this failure; the next POPP is tried, and a
                        // later command may overwrite result.
                        result.Description = "[GetVoiceRTCSessionHandlesV2] Failed to get Voice COPP handles";
                    }
                }
                // The command's POPP list is returned even when some of its COPP queries failed.
                voiceRTCPOPPInfoList = cmdPOPPHandles.VoicePOPPList;
            }
            else
            {
                result.Description = "[GetVoiceRTCSessionHandlesV2] Failed to get Voice stream handles";
            }

            return result;
        }

        /// <summary>
        /// Like V1 with V2 commands, plus an ADIE RTC version check up front and, for each COPP, an
        /// AFE port query and an optional codec handle query.
        /// </summary>
        private CPResult GetVoiceRTCSessionHandlesV2(out List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList)
        {
            voiceRTCPOPPInfoList = new List<VoiceRTCPOPPInfoV2>();
            bool codecHandlesSupported = false;

            CMDGetADIERTCVersion cmdADIEVersion = new CMDGetADIERTCVersion();
            BaseACPHCommand commandObj = cmdADIEVersion;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            // Only a broken link ends the call here; any other version failure just leaves codec
            // handles off.
            if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                result.Description = "[GetVoiceRTCSessionHandlesV2] Failed to get ADIERTC version";
                return result;
            }
            // Codec handles are asked for only when both parts pass: 1.1 and 1.2 enable them, 1.0
            // does not.
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && cmdADIEVersion.Major >= 1 && cmdADIEVersion.Minor >= 1)
            {
                codecHandlesSupported = true;
            }

            CMDGetVoiceRTCPOPPHandlesV2 cmdPOPPHandles = new CMDGetVoiceRTCPOPPHandlesV2();
            commandObj = cmdPOPPHandles;
            result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                for (int poppIndex = 0; poppIndex < cmdPOPPHandles.VoicePOPPList.Count; poppIndex++)
                {
                    VoiceRTCPOPPInfoV2 poppInfo = cmdPOPPHandles.VoicePOPPList[poppIndex];
                    CMDGetVoiceRTCCOPPHandlesV2 cmdCOPPHandles = new CMDGetVoiceRTCCOPPHandlesV2(ref poppInfo);
                    commandObj = cmdCOPPHandles;
                    result = m_Transporter.SendCommand(ref commandObj);
                    if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        for (int coppIndex = 0; coppIndex < poppInfo.VoiceCOPPInfoList.Count; coppIndex++)
                        {
                            VoiceRTCCOPPHandleInfoV2 coppInfo = poppInfo.VoiceCOPPInfoList[coppIndex];
                            // The V2 COPP entry goes to the device-pair and topology commands
                            // through a VoiceRTCCOPPHandleInfo variable, the type those commands
                            // take by ref.
                            VoiceRTCCOPPHandleInfo coppBaseInfo = coppInfo;
                            CMDGetVoiceRTCCOPPDevicePairInfo cmdDevicePair = new CMDGetVoiceRTCCOPPDevicePairInfo(ref coppBaseInfo);
                            commandObj = cmdDevicePair;
                            result = m_Transporter.SendCommand(ref commandObj);
                            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                // Unlike V1, TC_INVALID_INPUT and TC_CMD_FAILURE also trigger the
                                // topology fallback here.
                                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND || result.Code == CPResult.CP_RESULT.TC_INVALID_INPUT
                                    || result.Code == CPResult.CP_RESULT.TC_CMD_FAILURE)
                                {
                                    CMDGetVoiceRTCCOPPTopologyInfo cmdTopology = new CMDGetVoiceRTCCOPPTopologyInfo(ref coppBaseInfo);
                                    commandObj = cmdTopology;
                                    result = m_Transporter.SendCommand(ref commandObj);
                                    if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                    {
                                        result.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC device topology info";
                                        return result;
                                    }
                                }
                                else
                                {
                                    result.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC devicepair IDs";
                                    return result;
                                }
                            }

                            CMDGetVoiceRTCAFEPortInfo cmdAFEPortInfo = new CMDGetVoiceRTCAFEPortInfo(ref coppInfo);
                            commandObj = cmdAFEPortInfo;
                            result = m_Transporter.SendCommand(ref commandObj);
                            // An AFE port failure never ends the call. A broken link only sets the
                            // description, other codes are logged, and the loop goes on to the
                            // codec query.
                            if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                            {
                                result.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC AFE Port info";
                            }
                            else if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC AFE Port info");
                            }

                            if (codecHandlesSupported)
                            {
                                CMDGetVoiceRTCCodecHandles cmdCodecHandles = new CMDGetVoiceRTCCodecHandles(ref coppInfo);
                                commandObj = cmdCodecHandles;
                                // Kept in its own variable so a codec failure does not overwrite
                                // result. Only TC_INVALID_RESPONSE is returned; other failures are
                                // logged.
                                CPResult codecResult = m_Transporter.SendCommand(ref commandObj);
                                if (codecResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                {
                                    if (codecResult.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                                    {
                                        codecResult.Description = "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC ADIE Codec Handles";
                                        return codecResult;
                                    }
                                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[GetVoiceRTCSessionHandlesV2]Failed to get VoiceRTC ADIE Codec Handles.");
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Description = "[GetVoiceRTCSessionHandlesV2] Failed to get Voice COPP handles";
                    }
                }
                // As in V1, the list is returned even when queries for some POPPs failed.
                voiceRTCPOPPInfoList = cmdPOPPHandles.VoicePOPPList;
            }
            else
            {
                result.Description = "[GetVoiceRTCSessionHandlesV2] Failed to get Voice stream handles";
            }

            return result;
        }

        /// <summary>
        /// Same flow as GetVoiceRTCSessionHandlesV2, except that AFE port info is first asked with
        /// the V2 command and repeated with the V1 command on TC_INVALID_COMMAND.
        /// </summary>
        private CPResult GetVoiceRTCSessionHandlesV3(out List<VoiceRTCPOPPInfoV2> voiceRTCPOPPInfoList)
        {
            voiceRTCPOPPInfoList = new List<VoiceRTCPOPPInfoV2>();
            bool codecHandlesSupported = false;

            CMDGetADIERTCVersion cmdADIEVersion = new CMDGetADIERTCVersion();
            BaseACPHCommand commandObj = cmdADIEVersion;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
            {
                result.Description = "[GetVoiceRTCSessionHandlesV3] Failed to get ADIERTC version";
                return result;
            }
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && cmdADIEVersion.Major >= 1 && cmdADIEVersion.Minor >= 1)
            {
                codecHandlesSupported = true;
            }

            CMDGetVoiceRTCPOPPHandlesV2 cmdPOPPHandles = new CMDGetVoiceRTCPOPPHandlesV2();
            commandObj = cmdPOPPHandles;
            result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                for (int poppIndex = 0; poppIndex < cmdPOPPHandles.VoicePOPPList.Count; poppIndex++)
                {
                    VoiceRTCPOPPInfoV2 poppInfo = cmdPOPPHandles.VoicePOPPList[poppIndex];
                    CMDGetVoiceRTCCOPPHandlesV2 cmdCOPPHandles = new CMDGetVoiceRTCCOPPHandlesV2(ref poppInfo);
                    commandObj = cmdCOPPHandles;
                    result = m_Transporter.SendCommand(ref commandObj);
                    if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        for (int coppIndex = 0; coppIndex < poppInfo.VoiceCOPPInfoList.Count; coppIndex++)
                        {
                            VoiceRTCCOPPHandleInfoV2 coppInfo = poppInfo.VoiceCOPPInfoList[coppIndex];
                            VoiceRTCCOPPHandleInfo coppBaseInfo = coppInfo;
                            CMDGetVoiceRTCCOPPDevicePairInfo cmdDevicePair = new CMDGetVoiceRTCCOPPDevicePairInfo(ref coppBaseInfo);
                            commandObj = cmdDevicePair;
                            result = m_Transporter.SendCommand(ref commandObj);
                            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND || result.Code == CPResult.CP_RESULT.TC_CMD_FAILURE
                                    || result.Code == CPResult.CP_RESULT.TC_INVALID_INPUT)
                                {
                                    CMDGetVoiceRTCCOPPTopologyInfo cmdTopology = new CMDGetVoiceRTCCOPPTopologyInfo(ref coppBaseInfo);
                                    commandObj = cmdTopology;
                                    result = m_Transporter.SendCommand(ref commandObj);
                                    if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                    {
                                        result.Description = "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC device topology info";
                                        return result;
                                    }
                                }
                                else
                                {
                                    result.Description = "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC devicepair IDs";
                                    return result;
                                }
                            }

                            CMDGetVoiceRTCAFEPortInfoV2 cmdAFEPortInfoV2 = new CMDGetVoiceRTCAFEPortInfoV2(ref coppInfo);
                            commandObj = cmdAFEPortInfoV2;
                            result = m_Transporter.SendCommand(ref commandObj);
                            // No AFE outcome ends the call. A broken link sets the description,
                            // other failures are logged, and the codec query still runs.
                            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                if (result.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
                                {
                                    CMDGetVoiceRTCAFEPortInfo cmdAFEPortInfo = new CMDGetVoiceRTCAFEPortInfo(ref coppInfo);
                                    commandObj = cmdAFEPortInfo;
                                    result = m_Transporter.SendCommand(ref commandObj);
                                    if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                                    {
                                        result.Description = "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC AFE Port info";
                                    }
                                    else if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                    {
                                        Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC AFE Port info");
                                    }
                                }
                                else if (result.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                                {
                                    result.Description = "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC devicepair IDs";
                                }
                                else
                                {
                                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC devicepair IDs");
                                }
                            }

                            if (codecHandlesSupported)
                            {
                                CMDGetVoiceRTCCodecHandles cmdCodecHandles = new CMDGetVoiceRTCCodecHandles(ref coppInfo);
                                commandObj = cmdCodecHandles;
                                CPResult codecResult = m_Transporter.SendCommand(ref commandObj);
                                if (codecResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                {
                                    if (codecResult.Code == CPResult.CP_RESULT.TC_INVALID_RESPONSE)
                                    {
                                        codecResult.Description = "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC ADIE Codec Handles";
                                        return codecResult;
                                    }
                                    Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, "[GetVoiceRTCSessionHandlesV3]Failed to get VoiceRTC ADIE Codec Handles.");
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Description = "[GetVoiceRTCSessionHandlesV3] Failed to get Voice COPP handles";
                    }
                }
                voiceRTCPOPPInfoList = cmdPOPPHandles.VoicePOPPList;
            }
            else
            {
                result.Description = "[GetVoiceRTCSessionHandlesV3] Failed to get Voice stream handles";
            }

            return result;
        }
        #endregion
    }
}

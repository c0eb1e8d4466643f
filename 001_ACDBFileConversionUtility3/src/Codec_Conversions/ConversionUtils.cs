/*
 * Static helpers that converters use to edit a session's ACDB data, reporting each action as
 * RTF-style summary text. One group deletes every codec profile and then resets the profile IDs
 * kept in device info. The other removes one feature's calibration tables and device properties
 * from each device flagged for that feature. Each helper writes lines starting with "-->" and
 * ending in \par, and returns false on failure without undoing earlier edits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    public static class ConversionUtils
    {
        /// <summary>
        /// Deletes codec profiles one at a time and stops at the first failed delete; profiles
        /// already deleted stay deleted. If GetAllCodecInfo does not succeed, the loop is skipped,
        /// but the method still reports removal and goes on to the device-info reset, whose result
        /// it returns.
        /// </summary>
        public static bool ResetCodecProfiles(IQACTSessionManager sessionManager, ref string summary)
        {
            IEnumerator<CodecProfile> codec_Iter = null;
            QSM_RESULT qsm_Ret = sessionManager.GetAllCodecInfo(out codec_Iter);
            if (qsm_Ret == QSM_RESULT.SUCCESS)
            {
                while (codec_Iter.MoveNext())
                {
                    if (sessionManager.DeleteCodecData(codec_Iter.Current) != QSM_RESULT.SUCCESS)
                    {
                        summary += "--> Failed to reset all codec profiles \\par ";
                        return false;
                    }
                }
            }
            summary += "--> Removed all codec profiles \\par ";

            return ResetCodecProfileIDInDeviceInfo(sessionManager, ref summary);
        }

        /// <summary>
        /// Catches any exception from TryResetCodecProfileInDevInfo, appends its message without a
        /// trailing \par, and returns false.
        /// </summary>
        public static bool ResetCodecProfileIDInDeviceInfo(IQACTSessionManager sessionManager, ref string summary)
        {
            bool retStatus = true;
            try
            {
                sessionManager.TryResetCodecProfileInDevInfo();
                summary += "--> Reset all codec profile IDs in device properties. \\par ";
                if (summary != "")
                {
                    summary += "\\par ";
                }
            }
            catch (Exception e)
            {
                summary += e.Message;
                retStatus = false;
            }
            return retStatus;
        }

        /// <summary>
        /// Features the RemoveFeature dispatcher accepts; only three of them have removal code.
        /// </summary>
        public enum FeatureName
        {
            LOW_POWER_LISTEN = 0,
            SPKR_PROT_FB,
            ANC,
            AANC,
            CDSP_TOPOLOGY_SUPPORT,
            CDSP_GAIN_RANGE_SUPPORT
        }

        /// <summary>
        /// Sends the request to the matching remover. SPKR_PROT_FB, CDSP_TOPOLOGY_SUPPORT and
        /// CDSP_GAIN_RANGE_SUPPORT fall to the default case and return false with an empty summary.
        /// </summary>
        public static bool RemoveFeature(IACDBFileManager acdbFilePro, FeatureName feat,out string summary)
        {
            summary = "";
            bool retStatus = false;
            switch (feat)
            {
                case FeatureName.LOW_POWER_LISTEN:
                    retStatus = RemoveListenFeature(acdbFilePro,out summary);
                    break;
                case FeatureName.ANC:
                    retStatus = RemoveANCFeature(acdbFilePro, out summary);
                    break;
                case FeatureName.AANC:
                    retStatus = RemoveAdaptiveANCFeature(acdbFilePro, out summary);
                    break;
                default:
                    break;
            }
            return retStatus;
        }

        /// <summary>
        /// Strips low-power-listen data from each device that reports it. It removes calibration
        /// tables 9, 15 and 14 by device ID. It rewrites the sink endpoint property only if table 9
        /// was removed, and drops GPIO_MAP_WSA only if table 14 was removed. It then drops property
        /// 77329 whatever the earlier results were. retStatus is overwritten for each device, so
        /// the result follows the last matching device; with no such device it is true and the
        /// summary is empty.
        /// </summary>
        private static bool RemoveListenFeature(IACDBFileManager acdbFilePro,out string summary)
        {
            summary = "";
            bool retStatus = true;
            const uint GPIO_MAP_WSA = 78048;
            const uint SINK_EP_SELECT_ID = 78160;
            const uint HANDSET_LISTEN_EP = 70395;
            const uint HEADSET_LISTEN_EP = 70396;
            const uint UINTSIZE = 4;
            List<DeviceProperties> devProList;
            acdbFilePro.GetAllDeviceInfo(out devProList);
            DIRECTION dir;
            foreach (DeviceProperties devPro in devProList)
            {
                if (devPro.IsLowPowerListenDevice())
                {
                    dir = devPro.GetDirection();
                    try
                    {
                        int epValue = 0;
                        // Every table and property below is keyed by this device ID alone.
                        PrimaryIndices pi = new PrimaryIndices(new uint[] { devPro.DeviceId });
                        // The sink endpoint property is rewritten only when the table-9 removal
                        // succeeds. A TX device gets the headset endpoint and any other direction
                        // gets 0. DIRECTION has no handset member, so the handset branch never runs.
                        if (acdbFilePro.RemoveCalData(9, pi) == QSM_RESULT.SUCCESS)
                        {
                            if (dir == DIRECTION.TX)
                            {
                                epValue = (int)HEADSET_LISTEN_EP;
                            }
                            else if (dir == DIRECTION.TX)
                            {
                                epValue = (int)HANDSET_LISTEN_EP;
                            }
                            else
                            {
                                epValue = 0;
                            }
                            // The endpoint is written as a 4-byte int in BitConverter's platform
                            // byte order; for example, a TX device stores HEADSET_LISTEN_EP
                            // (70396) as its four bytes.
                            byte[] tempBuf = new byte[UINTSIZE];
                            byte[] valueBuf = BitConverter.GetBytes(epValue);
                            valueBuf.CopyTo(tempBuf, 0);
                            acdbFilePro.SetDevicePropertyData(devPro.DeviceId, SINK_EP_SELECT_ID, tempBuf);
                        }
                        acdbFilePro.RemoveCalData(15, pi);
                        if (acdbFilePro.RemoveCalData(14, pi) == QSM_RESULT.SUCCESS)
                        {
                            acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, GPIO_MAP_WSA);
                        }
                        acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, 77329);
                        // The header is written only for the first device; each device then adds
                        // its name and " , ". Devices A and B give "--> Removed Low Power Listen
                        // support for following device IDs: A , B , " before the closing \par.
                        if (summary == "")
                            summary += "--> Removed Low Power Listen support for following device IDs: ";
                        summary += devPro.GetDeviceName() + " , ";
                        retStatus = true;
                    }
                    catch (Exception e)
                    {
                        // An exception skips the rest of this device's removals. Its message is
                        // appended, and the loop moves on to the next device.
                        summary += e.Message;
                        retStatus = false;
                    }
                }
            }
            if (summary != "")
            {
                summary += "\\par ";
            }
            return retStatus;
        }

        /// <summary>
        /// Follows the same per-device pattern for ANC devices. It removes table 10, drops
        /// PARAM_ID_NOTCH only if that removal succeeded, and drops PARAM_ID only if the device's
        /// properties already hold it.
        /// </summary>
        private static bool RemoveANCFeature(IACDBFileManager acdbFilePro,out string summary)
        {
            summary = "";
            bool retStatus = true;
            const uint PARAM_ID = 70572;
            const uint PARAM_ID_NOTCH = 70580;
            List<DeviceProperties> devProList;
            acdbFilePro.GetAllDeviceInfo(out devProList);
            foreach (DeviceProperties devPro in devProList)
            {
                if (devPro.IsANCDevice())
                {
                    try
                    {
                        PrimaryIndices pi = new PrimaryIndices(new uint[] { devPro.DeviceId });
                        if (acdbFilePro.RemoveCalData(10, pi) == QSM_RESULT.SUCCESS)
                        {
                            acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, PARAM_ID_NOTCH);
                        }
                        PropertyData propData = devPro.GetPropertyData(PARAM_ID);
                        if (propData != null)
                        {
                            acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, PARAM_ID);
                        }
                        if (summary == "")
                            summary += "--> Removed ANC support for following device IDs: ";
                        summary += devPro.GetDeviceName() + " , ";
                        retStatus = true;
                    }
                    catch (Exception e)
                    {
                        summary += e.Message;
                        retStatus = false;
                    }
                }
            }
            if (summary != "")
            {
                summary += "\\par ";
            }
            return retStatus;
        }

        /// <summary>
        /// Handles devices that are AANC, RX AANC or both. A device that passes IsAANCDevice takes
        /// the first branch (table 17, then ID_RX_AANC_SETTINGS) even if it is also RX AANC; the
        /// others lose table 10 and ID_AANC_BLOCK. Both kinds then lose ID_TX_AANC_SETTINGS if they
        /// have it.
        /// </summary>
        private static bool RemoveAdaptiveANCFeature(IACDBFileManager acdbFilePro,out string summary)
        {
            summary = "";
            const uint ID_TX_AANC_SETTINGS = 77396;
            const uint ID_RX_AANC_SETTINGS = 77394;
            const uint ID_AANC_BLOCK = 77395;
            bool retStatus = true;
            List<DeviceProperties> devProList;
            acdbFilePro.GetAllDeviceInfo(out devProList);
            foreach (DeviceProperties devPro in devProList)
            {
                if (devPro.IsAANCDevice() || devPro.IsRxAANCDevice())
                {
                    try
                    {
                        PrimaryIndices pi = new PrimaryIndices(new uint[] { devPro.DeviceId });
                        if (devPro.IsAANCDevice())
                        {
                            if (acdbFilePro.RemoveCalData(17, pi) == QSM_RESULT.SUCCESS)
                            {
                                acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, ID_RX_AANC_SETTINGS);
                            }
                        }
                        else
                        {
                            if (acdbFilePro.RemoveCalData(10, pi) == QSM_RESULT.SUCCESS)
                                acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, ID_AANC_BLOCK);
                        }
                        PropertyData propData = devPro.GetPropertyData(ID_TX_AANC_SETTINGS);
                        
                        if (propData != null)
                        {
                            acdbFilePro.RemoveDeviceProperty(devPro.DeviceId, ID_TX_AANC_SETTINGS);
                        }
                        if (summary == "")
                            summary += "--> Removed Adaptive ANC support for following device IDs: ";
                        summary += devPro.GetDeviceName() + " , ";
                        retStatus = true;
                    }
                    catch (Exception e)
                    {
                        summary += e.Message;
                        retStatus = false;
                    }
                }
            }
            if (summary != "")
            {
                summary += "\\par ";
            }
            return retStatus;
        }
    }
}

/*
 * Connects codec register tuning to a target connection. It reads the target's codec list as flat
 * groups of four values, picks a codec plugin by probing plugin assemblies, and forwards single
 * and batched register reads and writes over the connection. GetSuitableCodecPlugin must run
 * first, since it fills both the target codec list and the map of plugins that declined but listed
 * their supported codecs. GetSecondaryCodecPlugin then scores those plugins against the target
 * list and may replace the list with the closest matches, which GetRegisterTuningControl hands to
 * the chosen plugin.
 */
using System;
using System.Collections.Generic;
using System.Text;

using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

using System.Reflection;
using System.Windows.Controls;
using System.Windows;

namespace QACT_v3.CodecPluginHost
{
    /// <summary>
    /// One object serves as register communicator, realtime tuning host and path visualizer host,
    /// so a plugin probed with this instance as host can read the codec list back through
    /// GetCodecInfo_V2.
    /// </summary>
    class ADIERegisterCommunicator_WHS_V2 : IADIERegisterCommunicator, ICPH_RealtimeTuning, ICPH_PathVisualizer
    {
        /// <summary>
        /// Every register call and the codec info query go through this connection.
        /// </summary>
        IWHS_ConnectionPlugin m_targetCommunicator;
        /// <summary>
        /// Set once by the constructor and reported by the MajorRevision property and
        /// GetADIERTCVersions.
        /// </summary>
        uint m_majorRevision;
        uint m_minorRevision;
        /// <summary>
        /// Codecs reported by the target, in response order. The list starts empty, is rebuilt by
        /// InitializeTargetInfo, and may be replaced by GetSecondaryCodecPlugin with matched
        /// definitions that keep the target handles.
        /// </summary>
        List<ADIECodecInfo> m_adieCodecInfosList = new List<ADIECodecInfo>();
        /// <summary>
        /// Holds the plugins that declined in IsSupportedPlugin but returned a non-null supported
        /// codec list; GetMatchingCodecPlugin later scores them.
        /// </summary>
        Dictionary<ICodecPlugin, List<ADIECodecInfo>> m_bCPToSupportedCodecsMap;
        private string LogTag = "ADIERegisterCommunicator";
        public uint MajorRevision
        {
            get { return m_majorRevision; }
        }

        public uint MinorRevision
        {
            get { return m_minorRevision; }
        }

        public ADIERegisterCommunicator_WHS_V2(IWHS_ConnectionPlugin baseTargetCommunicator, uint majorRevision, uint minorRevision)
        {
            this.m_targetCommunicator = baseTargetCommunicator;
            this.m_majorRevision = majorRevision;
            this.m_minorRevision = minorRevision;
            this.m_bCPToSupportedCodecsMap = new Dictionary<ICodecPlugin, List<ADIECodecInfo>>();
        }

        /// <summary>
        /// GetCodecInfoV2 returns a flat response with four values per codec: handle, id, major,
        /// minor. For example, 8 values give 2 codecs, read from indices 0–3 and 4–7. A failed
        /// call, or a length that is not a multiple of four, is logged and returns false, leaving
        /// the previous list untouched.
        /// </summary>
        private bool InitializeTargetInfo()
        {
            int expectedCountPerCodecInfo = 4;
            List<uint> responseData;
            CPResult cpResult;
            cpResult = m_targetCommunicator.GetCodecInfoV2(out responseData);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // A response of zero values passes this check and yields an empty list and a true
                // result.
                if ((responseData.Count % expectedCountPerCodecInfo) == 0)
                {
                    m_adieCodecInfosList = new List<ADIECodecInfo>();
                    uint noCodecs;
                    noCodecs = (uint)responseData.Count / ((uint)expectedCountPerCodecInfo);
                    for (int i = 0; i < noCodecs; i++)
                    {
                        uint codecHandle = responseData[expectedCountPerCodecInfo * i];
                        uint codecId     = responseData[expectedCountPerCodecInfo * i + 1];
                        uint majorVer    = responseData[expectedCountPerCodecInfo * i + 2];
                        uint minorVer    = responseData[expectedCountPerCodecInfo * i + 3];
                        m_adieCodecInfosList.Add(new ADIECodecInfo(codecHandle, codecId, majorVer, minorVer));
                    }
                    return true;
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Unable to Initialize Codec Information. Unexpected response received.");
                    return false;
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Unable to Initialize Codec Information. Error: " + cpResult.Description);
                return false;
            }
        }

        /// <summary>
        /// Returns the first plugin, in assembly path order, that accepts this host, or null if
        /// none does; every plugin that declines before the winner is recorded in the map.
        /// </summary>
        public ICodecPlugin GetSuitableCodecPlugin()
        {
            // This must run before any plugin is probed, because plugins can query the codec list
            // through this host during IsSupportedPlugin. Its return value is ignored, so on
            // failure the list stays as it was before (empty on first use).
            InitializeTargetInfo();

            List<string> assemblyPathList = QACTCodecPluginHost.GetAssemblyPathsList();
            ICodecPlugin matchingCodecPlugin;

            foreach (string assemblyPath in assemblyPathList)
            {
                // If Assembly.LoadFrom fails on a path, the exception propagates out of this
                // method.
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                if (HasSuitableCodecPlugin(assembly, this, m_bCPToSupportedCodecsMap, out matchingCodecPlugin))
                    return matchingCodecPlugin;
            }
            return null;
        }

        /// <summary>
        /// Each concrete class whose interfaces include one with ICodecPlugin's full name is
        /// created through its parameterless constructor and asked IsSupportedPlugin with the given
        /// host. The first acceptance ends the scan. A plugin that declines and lists supported
        /// codecs is added to the map, so the map grows with each probe before the winner.
        /// </summary>
        private static bool HasSuitableCodecPlugin(Assembly codecPluginAssembly, ICPH_RealtimeTuning realtimeTuningHost,
            Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecsMaps, out ICodecPlugin baseCodecPlugin)
        {
            Type[] typeList = codecPluginAssembly.GetTypes();

            foreach (Type oneType in typeList)
            {
                if (oneType.IsClass && !oneType.IsAbstract)
                {
                    Type[] interfaceList = oneType.GetInterfaces();

                    foreach (Type oneInterface in interfaceList)
                    {
                        if (oneInterface.FullName == typeof(ICodecPlugin).FullName) // should be comparing across assemblies
                        {
                            try
                            {
                                // Classes that only implement ICodecPlugin without deriving from
                                // BaseCodecPlugin are skipped.
                                BaseCodecPlugin bcp = Activator.CreateInstance(oneType) as BaseCodecPlugin;
                                if (bcp == null)
                                {
                                    continue;
                                }

                                // The first argument is passed as null; the host is the second
                                // argument.
                                if (bcp.IsSupportedPlugin(null, realtimeTuningHost))
                                {
                                    baseCodecPlugin = bcp;
                                    return true;
                                }
                                else
                                {
                                    List<ADIECodecInfo> supportedCodecs = bcp.GetSupportedADIECodecs_V2();
                                    if (supportedCodecs != null)
                                    {
                                        bcpToSupportedCodecsMaps.Add(bcp, supportedCodecs);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                                
                            }
                        }
                    }
               }
            }

            baseCodecPlugin = null;
            return false;
        }

        /// <summary>
        /// Reads one register by address and mask. RegisterValue is updated only on success; on
        /// failure it stays as passed in, and the error is logged and returned as false.
        /// </summary>
        public bool GetRegister(ref RegisterData registerData)
        {
            RegisterInfo regInfo = new RegisterInfo(registerData.RegisterAddress,registerData.RegisterMask);
            CPResult cpResult = m_targetCommunicator.GetRegisterValueV2(registerData.CodecHandle, ref regInfo);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                registerData.RegisterValue = regInfo.Value;
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data.\r\n" + cpResult.Description);
                return false;
            }
        }

        /// <summary>
        /// Sends address, mask and value in one call. A failure is logged and returned as false
        /// rather than thrown.
        /// </summary>
        public bool SetRegister(RegisterData registerData)
        {
            RegisterInfo regInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue);
            CPResult cpResult = m_targetCommunicator.SetRegisterValueV2(registerData.CodecHandle, regInfo);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot set ADIE RTC data.\r\n" + cpResult.Description);
                return false;
            }
        }

        /// <summary>
        /// Reads a batch in one call, sending every entry to the codec handle of the first entry,
        /// so handles on later entries are not used. Values are copied back by position only when
        /// the response count equals the request count. A successful call with a different count
        /// leaves the values unchanged and still returns true. Exceptions are logged with their
        /// stack trace and return false.
        /// </summary>
        public bool GetMultipleRegister(ref List<RegisterData> registerDataList)
        {
            try
            {
                // An empty list is sent with handle 0 and no registers.
                uint i2cAddress = 0;
                if (registerDataList.Count > 0)
                {
                    i2cAddress = registerDataList[0].CodecHandle;
                }
                bool flag = true; // flag used to return value to the calling function and to set whether some output registers are got correctly or not.
                List<RegisterInfo> regInfoList = new List<RegisterInfo>();
                foreach (var registerData in registerDataList)
                {
                    regInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask));
                }
                CPResult cpResult = m_targetCommunicator.GetRegisterValueMutipleV2(i2cAddress, ref regInfoList);
                if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    if (regInfoList.Count == registerDataList.Count)
                    {                       
                        for (int i = 0; i < registerDataList.Count; i++)
                        {
                            registerDataList[i].RegisterValue = regInfoList[i].Value;
                        }
                    }
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                    flag = false;
                }
                return flag;
            }
            catch (Exception ex)
            {
                string message = "Cannot get ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, message + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Writes a batch in one call to the first entry's codec handle, with each entry's address,
        /// mask and value in list order. A non-success result returns false; exceptions are caught,
        /// logged and also return false.
        /// </summary>
        public bool SetMultipleRegister(List<RegisterData> registerDataList)
        {
            try
            {
                uint i2cAddress = 0;
                if (registerDataList.Count > 0)
                {
                    i2cAddress = registerDataList[0].CodecHandle;
                }
                bool flag = true;//flag used to return value to the calling function and to set whether all ouput register are set correctly or not.
                List<RegisterInfo> regInfoList = new List<RegisterInfo>();
                foreach (var registerData in registerDataList)
                {
                    regInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue));
                }
                CPResult cpResult = m_targetCommunicator.SetRegisterValueMutipleV2(i2cAddress, regInfoList);
                if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                    flag = false;
                }
                return flag; 
            }
            catch (Exception ex)
            {
                string message = "Cannot set ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, message + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Both outputs are always set to string.Empty.
        /// </summary>
        public void GetCodecInfo(out string codecId, out string codecVersion)
        {
            codecId = string.Empty;
            codecVersion = string.Empty;
        }

        /// <summary>
        /// Returns the revisions given to the constructor.
        /// </summary>
        public void GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            majorVersion = this.m_majorRevision;
            minorVersion = this.m_minorRevision;
        }

        #region ICPH_RealtimeTuning Members

        /// <summary>
        /// Hands out a copy of the list, so callers, including plugins probed during
        /// GetSuitableCodecPlugin, cannot change the stored list. The ADIECodecInfo items
        /// themselves are shared.
        /// </summary>
        public void GetCodecInfo_V2(out List<ADIECodecInfo> adieCodecInfoList)
        {
            adieCodecInfoList =new List<ADIECodecInfo>(m_adieCodecInfosList);
        }

        #endregion

        #region ICPH_PathVisualizer Members

        /// <summary>
        /// Picks the best-scoring recorded plugin and shows a warning box for codecs without a
        /// definition or with a different revision. Only when every target codec found a match,
        /// shown by equal counts, does it adopt the matched list and return the plugin. Otherwise
        /// it returns null, and the list stays as read from the target. With no recorded plugins
        /// and no target codecs, both counts are zero, the list becomes empty and cp is null.
        /// </summary>
        public ICodecPlugin GetSecondaryCodecPlugin()
        {
            ICodecPlugin cp;
            List<ADIECodecInfo> closestCodecs;
            GetMatchingCodecPlugin(m_bCPToSupportedCodecsMap, m_adieCodecInfosList, out cp, out closestCodecs);
            string warningText = GetWarningText(m_adieCodecInfosList, closestCodecs);

            if (warningText.Length > 0)
            {
                MessageBox.Show(warningText, "ADIE RTC", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (m_adieCodecInfosList.Count == closestCodecs.Count)
            {
                // The replacement list keeps the target handles but carries the plugin's ids and
                // revisions, so the tuning control built later uses definitions the plugin knows.
                m_adieCodecInfosList = closestCodecs;
                return cp;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// For each plugin, sums the best per-codec score over every target codec and keeps the
        /// plugin with the strictly highest total. On a tie, the plugin enumerated earlier is kept.
        /// A plugin totalling 0 is never chosen, so with no match bcp is null and commonCodecs is
        /// empty. Example: target codecs A 1.2 and B 2.0, with a plugin defining A 1.2 (1000) and B
        /// 2.1 (990), total 1990.
        /// </summary>
        private static void GetMatchingCodecPlugin(Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecMaps, List<ADIECodecInfo> codecsOnTarget, out ICodecPlugin bcp, out List<ADIECodecInfo> commonCodecs)
        {
            uint highestMatchingScore = 0;
            bcp = null;
            commonCodecs = new List<ADIECodecInfo>();

            foreach (ICodecPlugin codecPlugin in bcpToSupportedCodecMaps.Keys)
            {
                List<ADIECodecInfo> matchingCodecs = new List<ADIECodecInfo>();
                uint matchingScore = 0;
                uint scrTemporary;
                ADIECodecInfo closestCodec;
                foreach (ADIECodecInfo codecInfoOnTarget in codecsOnTarget)
                {
                    GetClosestCodec(codecInfoOnTarget, bcpToSupportedCodecMaps[codecPlugin], out scrTemporary, out closestCodec);
                    matchingScore += scrTemporary;
                    if (closestCodec != null)
                    {
                        // A matched entry takes the target's handle with the definition's id and
                        // revisions. An unmatched target codec adds nothing, which leaves this
                        // list shorter than the target list.
                        matchingCodecs.Add(new ADIECodecInfo(codecInfoOnTarget.CodecHandle, closestCodec.CodecId, closestCodec.CodecMajorRevision, closestCodec.CodecMinorRevision));
                    }
                }
                if (matchingScore > highestMatchingScore)
                {
                    highestMatchingScore = matchingScore;
                    commonCodecs = matchingCodecs;
                    bcp = codecPlugin;
                }
            }
        }

        /// <summary>
        /// Returns the supported codec with the highest score for one target codec; on a tie, the
        /// first one wins. If no candidate scores above 0, the outputs are 0 and null.
        /// </summary>
        private static void GetClosestCodec(ADIECodecInfo adieCodecInfo, List<ADIECodecInfo> supportedCodecs, out uint matchingScore, out ADIECodecInfo closestCodec)
        {
            matchingScore = 0;
            closestCodec = null;

            uint tempMatchingScore;
            foreach (ADIECodecInfo codecToTest in supportedCodecs)
            {
                tempMatchingScore = GetMatchingScore(adieCodecInfo, codecToTest);
                if (tempMatchingScore > matchingScore)
                {
                    matchingScore = tempMatchingScore;
                    closestCodec = codecToTest;
                }
            }
        }

        /// <summary>
        /// Only codecs with equal ids score. Each version is flattened as major*10+minor, and each
        /// step of distance costs 10 from 1000. Example: target 2.3 (23) against supported 2.1 (21)
        /// gives distance 2, tempValue 20 and score 980. Different ids score 0.
        /// </summary>
        private static uint GetMatchingScore(ADIECodecInfo targetCodecInfo, ADIECodecInfo supportedCodecInfo)
        {
            uint matchingScore = 0;
            if (supportedCodecInfo.CodecId == targetCodecInfo.CodecId)
            {
                int versionSimilarityScore = ((int)supportedCodecInfo.CodecMajorRevision * 10 + (int)supportedCodecInfo.CodecMinorRevision - ((int)targetCodecInfo.CodecMajorRevision * 10 + (int)targetCodecInfo.CodecMinorRevision));
                uint tempValue = (uint)Math.Abs(versionSimilarityScore) * 10;
                // A version distance of 100 or more scores 0.
                matchingScore = tempValue < 1000 ? 1000 - tempValue : 0;
            }

            return matchingScore;
        }

        /// <summary>
        /// Builds warning lines by matching codecs on handle. When the counts differ, it lists
        /// target codecs that have no matched definition. When the counts agree, it lists each
        /// codec whose matched revision differs from the target's. An empty result means no box is
        /// shown.
        /// </summary>
        private static string GetWarningText(List<ADIECodecInfo> codecsOnTarget, List<ADIECodecInfo> codecsOnQACT)
        {
            StringBuilder messageText;
            if (codecsOnQACT.Count != codecsOnTarget.Count)
            {
                messageText = new StringBuilder();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    ADIECodecInfo codecOnQAC = codecsOnQACT.Find(codec => codec.CodecHandle == codecOnTarget.CodecHandle);
                    if (codecOnQAC == null)
                    {
                        messageText.AppendLine("Unable to find Codec Defintion for Codec with Id = " + codecOnTarget.CodecId + ", Handle = " + codecOnTarget.CodecHandle);
                    }
                }
                return messageText.ToString();
            }
            messageText = new StringBuilder();
            foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
            {
                ADIECodecInfo codecOnQAC = codecsOnQACT.Find(codec => codec.CodecHandle == codecOnTarget.CodecHandle);
                if ((codecOnQAC.CodecMajorRevision != codecOnTarget.CodecMajorRevision) ||
                    (codecOnQAC.CodecMinorRevision != codecOnTarget.CodecMinorRevision))
                {
                    messageText.AppendLine("Displaying Codec with Major Revision = " + codecOnQAC.CodecMajorRevision + " Minor Revision = " + codecOnQAC.CodecMinorRevision + " instead of Codec With Major Revision = "+codecOnTarget.CodecMajorRevision+" Minor Revision = "+codecOnTarget.CodecMinorRevision);
                }
            }
            return messageText.ToString();
        }

        

        /// <summary>
        /// Shows an exclamation box and returns null when no target codecs are known. Otherwise it
        /// asks the plugin's register tuning handle for a control built from the current codec
        /// list, returning null if the handle declines.
        /// </summary>
        public System.Windows.Controls.UserControl GetRegisterTuningControl(ICodecPlugin baseCodecPlugin)
        {
            if (m_adieCodecInfosList.Count == 0)
            {
                MessageBox.Show("Unable to find any codec Information on target side.\nMay be permissions for Codec Registers are not given.", "QACT", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }

            UserControl registerTuningControl;
            if (baseCodecPlugin.RegisterTuningHandle.GetRegisterTuningControl(m_adieCodecInfosList, out registerTuningControl))
            {
                return registerTuningControl;
            }
            else
            {
                return null;
            }
        }

        #endregion

        
    }
}

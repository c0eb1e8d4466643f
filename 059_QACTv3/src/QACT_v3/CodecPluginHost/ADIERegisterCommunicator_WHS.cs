/*
 * Connects codec plug-ins to a target reached through a WHS connection plug-in, and passes
 * register reads and writes to that target. GetSuitableCodecPlugin reads the target's codec list
 * first. It then loads each plug-in assembly and returns the first plug-in whose IsSupportedPlugin
 * check passes with this object as host; plug-ins that fail the check but list supported codecs
 * are kept in a map. GetSecondaryCodecPlugin must run after that search: it scores the kept
 * plug-ins against the target codecs, warns about gaps, and on a full match replaces the stored
 * codec list with the plug-in's definitions. GetRegisterTuningControl hands that stored list to a
 * plug-in, and the register methods turn RegisterData into RegisterInfo for each target call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using System.Windows;
using obviro.mm.avt.Diagnostics.Logging;
using System.Windows.Controls;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionManager;
namespace QACT_v3.CodecPluginHost
{
    internal class ADIERegisterCommunicator_WHS : IADIERegisterCommunicator,ICPH_RealtimeTuning,ICPH_PathVisualizer
    {
        #region Constants

        private string LogTag = "ADIERegisterCommunicator";
        /// <summary>
        /// Codecs reported by the target. InitializeTargetInfo fills it, and
        /// GetSecondaryCodecPlugin may replace it with plug-in definitions that keep the target
        /// handles. GetRegisterTuningControl refuses to build a control while it is empty.
        /// </summary>
        List<ADIECodecInfo> m_adieCodecInfosList = new List<ADIECodecInfo>();
        /// <summary>
        /// The major and minor revision given to the constructor; they are only reported back
        /// through the properties and GetADIERTCVersions.
        /// </summary>
        private uint m_majorRevision;
        private uint m_minorRevision;
        #endregion
        /// <summary>
        /// Every target call in this class goes through this connection. The constructor stores it
        /// without checking for null.
        /// </summary>
        private IWHS_ConnectionPlugin m_targetCommunicator = null;

        /// <summary>
        /// Plug-ins that failed the IsSupportedPlugin check, each with the codec list it reports.
        /// It is filled during the search and never cleared, so repeated searches add further
        /// instances.
        /// </summary>
        private Dictionary<ICodecPlugin, List<ADIECodecInfo>> m_bCPToSupportedCodecsMap = null;

        #region IADIERegisterCommunicator

        public uint MajorRevision
        {
            get { return m_majorRevision; }
        }
        public uint MinorRevision
        {
            get { return m_minorRevision; }
        }
        public ADIERegisterCommunicator_WHS(IWHS_ConnectionPlugin baseTargetCommunicator, uint majorRevision, uint minorRevision)
        {
            m_targetCommunicator = baseTargetCommunicator;
            m_majorRevision = majorRevision;
            m_minorRevision = minorRevision;
            m_bCPToSupportedCodecsMap = new Dictionary<ICodecPlugin, List<ADIECodecInfo>>();
        }

        /// <summary>
        /// Reads the target codec list as a flat sequence of triples: handle, id, revision. For
        /// example, six values give two codecs, the first made from values 0 to 2 and the second
        /// from values 3 to 5. On any failure it logs, returns false and leaves the stored list as
        /// it was.
        /// </summary>
        private bool InitializeTargetInfo()
        {
            List<uint> codecInfoList=null;
         CPResult cpResult= m_targetCommunicator.GetCodecInfo(out codecInfoList);

         if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
         {
             //It should come in the multiples of 3.
             if ((codecInfoList.Count % 3) == 0)
             {
                 // A new list is made so that a repeated read replaces earlier results instead of
                 // appending to them.
                 m_adieCodecInfosList = new List<ADIECodecInfo>();
                 int count = codecInfoList.Count / 3;
                 for (int i = 0; i < count; i++)
                 {
                     uint codecHandle = codecInfoList[i * 3];
                     uint codecId = codecInfoList[i * 3 + 1];
                     uint codecRevision = codecInfoList[i * 3 + 2];
                     // The target gives one revision value, unlike the major/minor pair on plug-in
                     // definitions; it is taken as the major revision with minor revision 0.
                     m_adieCodecInfosList.Add(new ADIECodecInfo(codecHandle, codecId, codecRevision, 0));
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
        /// Assemblies are searched in the order the host lists them, and loading stops at the first
        /// one holding a supported plug-in. Returns null when none qualifies; the map is then
        /// filled from every assembly for GetSecondaryCodecPlugin.
        /// </summary>
        public ICodecPlugin GetSuitableCodecPlugin()
        {
            // Return value is ignored; on failure m_adieCodecInfosList keeps its previous value,
            // which is an empty list on first use.
            InitializeTargetInfo();
            List<string> assemblyPathsList = QACTCodecPluginHost.GetAssemblyPathsList();
            foreach (string path in assemblyPathsList)
            {
                Assembly bcpAssesmbly = Assembly.LoadFrom(path);
                ICodecPlugin baseCodecPlugin;
                if (HasSuitableCodecPlugin(bcpAssesmbly, this, m_bCPToSupportedCodecsMap, out baseCodecPlugin))
                {
                    return baseCodecPlugin;
                }
            }
            return null;
        }

        /// <summary>
        /// Instantiates every concrete class that implements ICodecPlugin, using its parameterless
        /// constructor. It returns on the first that passes IsSupportedPlugin and records the codec
        /// lists of the others, so the map holds only the plug-ins examined before a match.
        /// Exceptions from construction or from plug-in calls reach the caller.
        /// </summary>
        private static bool HasSuitableCodecPlugin(Assembly codecPluginAssembly, ICPH_RealtimeTuning realtimeTuningHost, Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecsMaps, out ICodecPlugin baseCodecPlugin)
        {
            Type[] types = codecPluginAssembly.GetTypes();
            foreach (Type type in types)
            {
                if (type.IsClass && !type.IsAbstract)
                {
                    Type[] interfaceTypes = type.GetInterfaces();
                    foreach (Type iType in interfaceTypes)
                    {
                        // Compared by full name, so a match does not depend on the two Type
                        // objects being the same instance.
                        if (iType.FullName == typeof(ICodecPlugin).FullName)
                        {
                            try
                            {
                                // Classes that only implement ICodecPlugin without deriving from
                                // BaseCodecPlugin are skipped.
                                BaseCodecPlugin bcp = Activator.CreateInstance(type) as BaseCodecPlugin;
                                if (bcp == null)
                                {
                                    continue;
                                }
                                // This communicator is passed as the realtime-tuning host, so the
                                // plug-in decides with this object available to it.
                                if (bcp.IsSupportedPlugin(null, realtimeTuningHost))
                                {
                                    baseCodecPlugin = bcp;
                                    return true;
                                }
                                else
                                {
                                    List<ADIECodecInfo> supportedADIECodecsList = bcp.GetSupportedADIECodecs_V2();

                                    if (null != supportedADIECodecsList)
                                    {
                                        // Plug-ins that return a null codec list are not kept and
                                        // cannot be chosen as secondary.
                                        bcpToSupportedCodecsMaps.Add(bcp, supportedADIECodecsList);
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




        #endregion


        #region ICPH_RealtimeTuning

        /// <summary>
        /// Builds a request from the address and mask, and copies the returned value into
        /// registerData only on success. On failure it logs the target's description and leaves
        /// registerData unchanged.
        /// </summary>
        public bool GetRegister(ref RegisterData registerData)
        {
            RegisterInfo registerInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask);
            CPResult cpResult=  m_targetCommunicator.GetRegisterValue(ref registerInfo);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                registerData.RegisterValue = registerInfo.Value;
                return true;
            }
            Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data." + "\r\n" + cpResult.Description );
            return false;
        }

        /// <summary>
        /// Sends address, mask and value in one request; any result other than TC_SUCCESS is logged
        /// and reported as false.
        /// </summary>
        public bool SetRegister(RegisterData registerData)
        {
            RegisterInfo registerInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue);
            CPResult cpResult = m_targetCommunicator.SetRegisterValue(registerInfo);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return true;
            }
            Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot set ADIE RTC data." + "\r\n" + cpResult.Description);
            return false;
        }





        /// <summary>
        /// Reads all registers in one target call. Results are paired with the inputs by index.
        /// </summary>
        public bool GetMultipleRegister(ref List<RegisterData> registerDataList)
        {
            try
            {
                bool isSuccess = true;

                List<RegisterInfo> registerInfoList = new List<RegisterInfo>();
                foreach (RegisterData registerData in registerDataList)
                {
                    registerInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask));
                }

                CPResult cpResult = m_targetCommunicator.GetRegisterValueMutiple(ref registerInfoList);
                if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // If the target returns a different number of entries, no values are copied,
                    // yet the method still returns true.
                    if (registerInfoList.Count == registerDataList.Count)
                    {
                        for (int i = 0; i < registerDataList.Count; i++)
                        {
                            registerDataList[i].RegisterValue = registerInfoList[i].Value;
                        }
                    }
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                    isSuccess = false;
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                string message = "Cannot get ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, message + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Writes all registers in one target call and reports only the overall result. A thrown
        /// exception is logged with its stack trace and turned into false.
        /// </summary>
        public bool SetMultipleRegister(List<RegisterData> registerDataList)
        {
            try
            {
                bool isSuccess = true;
                List<RegisterInfo> registerInfoList = new List<RegisterInfo>();

                foreach (RegisterData registerData in registerDataList)
                {
                    registerInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue));
                }

                CPResult cpResult = m_targetCommunicator.SetRegisterValueMutiple(registerInfoList);
                if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                    isSuccess = false;
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                string message = "Cannot set ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, message + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Always yields empty strings; per-codec details come from GetCodecInfo_V2.
        /// </summary>
        public void GetCodecInfo(out string codecId, out string codecVersion)
        {
            codecId = string.Empty;
            codecVersion = string.Empty;
        }


        public void GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            majorVersion = m_majorRevision;
            minorVersion = m_minorRevision;
        }




        public void GetCodecInfo_V2(out List<ADIECodecInfo> adieCodecInfoList)
        {
            // Returns a copy so callers cannot change the stored list; it is empty until target
            // info has been read.
            adieCodecInfoList = new List<ADIECodecInfo>(m_adieCodecInfosList);
        }

        /// <summary>
        /// Uses the map and codec list left by GetSuitableCodecPlugin, so it must be called after
        /// it. A warning box appears whenever the text is non-empty. The plug-in is returned only
        /// if every target codec matched; if the target list is empty, the best plug-in is null and
        /// null is returned.
        /// </summary>
        public ICodecPlugin GetSecondaryCodecPlugin()
        {
            ICodecPlugin baseCodecPlugin;
            List<ADIECodecInfo> commonCodecs;
            GetMatchingCodecPlugin(m_bCPToSupportedCodecsMap, m_adieCodecInfosList, out baseCodecPlugin, out commonCodecs);

            string warning = GetWarningText(m_adieCodecInfosList, commonCodecs);
            if (warning.Length > 0)
            {
                MessageBox.Show(warning, "ADIE RTC", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (m_adieCodecInfosList.Count == commonCodecs.Count)
            {
                // From here the stored list holds the plug-in's codec ids and revisions, keyed by
                // the target's handles. The tuning control and later warnings use these values.
                m_adieCodecInfosList = commonCodecs;
                return baseCodecPlugin;
            }

            return null;
        }

        /// <summary>
        /// Sums each plug-in's best per-codec scores, and keeps the plug-in with the highest total.
        /// A tie keeps the one enumerated first. When every total is 0, bcp stays null and
        /// commonCodecs stays empty.
        /// </summary>
        private static void GetMatchingCodecPlugin(Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecMaps, List<ADIECodecInfo> codecsOnTarget, out ICodecPlugin bcp, out List<ADIECodecInfo> commonCodecs)
        {
            uint score = 0;
            bcp = null;
            commonCodecs = new List<ADIECodecInfo>();
            foreach (BaseCodecPlugin supportedBCP in bcpToSupportedCodecMaps.Keys)
            {
                uint tempScore = 0;
                List<ADIECodecInfo> tempCommonCodecs = new List<ADIECodecInfo>();
                foreach (ADIECodecInfo adieCodecInfo in codecsOnTarget)
                {
                    uint matchingScore;
                    ADIECodecInfo closestCodec;
                    GetClosestCodec(adieCodecInfo, bcpToSupportedCodecMaps[supportedBCP], out matchingScore, out closestCodec);
                    tempScore += matchingScore;
                    if (closestCodec != null)
                    {
                        // The target handle is kept so the entry can still be matched to the
                        // target codec in GetWarningText.
                        tempCommonCodecs.Add(new ADIECodecInfo(adieCodecInfo.CodecHandle, closestCodec.CodecId, closestCodec.CodecMajorRevision, closestCodec.CodecMinorRevision));
                    }
                }

                if (tempScore > score)
                {
                    score = tempScore;
                    commonCodecs = tempCommonCodecs;
                    bcp = supportedBCP;
                }
            }
        }

        /// <summary>
        /// Picks the supported codec with the highest score. Because the comparison is strict, the
        /// first of equal scores wins, and a codec scoring 0 is never chosen, so closestCodec stays
        /// null when no id matches.
        /// </summary>
        private static void GetClosestCodec(ADIECodecInfo adieCodecInfo, List<ADIECodecInfo> supportedCodecs, out uint matchingScore, out ADIECodecInfo closestCodec)
        {
            matchingScore = 0;
            closestCodec = null;
            foreach (ADIECodecInfo supportedCodecInfo in supportedCodecs)
            {
                uint tempMatchingScore = GetMatchingScore(adieCodecInfo, supportedCodecInfo);
                if (tempMatchingScore > matchingScore)
                {
                    matchingScore = tempMatchingScore;
                    closestCodec = supportedCodecInfo;
                }
            }
        }

        /// <summary>
        /// Scores only codecs with the same id, by folding each revision into major*10+minor.
        /// Example: supported 2.1 against target 3.0 gives 21-30 = -9, then 90, so the score is
        /// 910. An exact match scores 1000.
        /// </summary>
        private static uint GetMatchingScore(ADIECodecInfo targetCodecInfo, ADIECodecInfo supportedCodecInfo)
        {
            uint matchingScore = 0;
            if (supportedCodecInfo.CodecId == targetCodecInfo.CodecId)
            {
                int minorRevisionDifference = ((int)(supportedCodecInfo.CodecMajorRevision) * 10 + (int)supportedCodecInfo.CodecMinorRevision) - ((int)targetCodecInfo.CodecMajorRevision * 10 + (int)targetCodecInfo.CodecMinorRevision);

                uint revisionDifference = (uint)(Math.Abs(minorRevisionDifference) * 10);
                // A revision gap of 100 or more folded units (difference of 1000 or more) scores 0.
                matchingScore = revisionDifference < 1000 ? 1000 - revisionDifference : 0;
            }
            return matchingScore;

        }

        /// <summary>
        /// With unequal counts, it lists each target codec whose handle has no match. With equal
        /// counts, every handle was matched, and it lists each one whose shown revision differs
        /// from the target's. An empty result means there is nothing to warn about.
        /// </summary>
        private static string GetWarningText(List<ADIECodecInfo> codecsOnTarget, List<ADIECodecInfo> codecsOnQACT)
        {
            if (codecsOnQACT.Count != codecsOnTarget.Count)
            {
                StringBuilder message = new StringBuilder();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    ADIECodecInfo codecOnQACT = codecsOnQACT.Find((ADIECodecInfo codec) => codec.CodecHandle == codecOnTarget.CodecHandle);
                    if (codecOnQACT == null)
                    {
                        message.AppendLine("Unable to find Codec Defintion for Codec with Id = " + codecOnTarget.CodecId + ", Handle = " + codecOnTarget.CodecHandle);
                    }
                }
                return message.ToString();
            }
            else
            {
                StringBuilder message = new StringBuilder();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    ADIECodecInfo codecOnQACT = codecsOnQACT.Find((ADIECodecInfo codec) => codec.CodecHandle == codecOnTarget.CodecHandle);
                    if (!(codecOnQACT.CodecMajorRevision == codecOnTarget.CodecMajorRevision && codecOnQACT.CodecMinorRevision == codecOnTarget.CodecMinorRevision))
                    {
                        message.AppendLine("Displaying Codec with Major Revision = " + codecOnQACT.CodecMajorRevision + " Minor Revision = " + codecOnQACT.CodecMinorRevision + " instead of Codec With Major Revision = " + codecOnTarget.CodecMajorRevision + " Minor Revision = " + codecOnTarget.CodecMinorRevision);
                    }
                }

                return message.ToString();
            }
        }

        /// <summary>
        /// Needs a non-empty codec list; otherwise it shows a warning and returns null. The
        /// plug-in's tuning handle builds the control from the current list, and null is returned
        /// if it reports failure.
        /// </summary>
        public UserControl GetRegisterTuningControl(ICodecPlugin baseCodecPlugin)
        {
            if (m_adieCodecInfosList.Count == 0)
            {
                MessageBox.Show("Unable to find any codec Information on target side.\nMay be permissions for Codec Registers are not given.", "QACT", MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            UserControl registerControl;
            if (baseCodecPlugin.RegisterTuningHandle.GetRegisterTuningControl(m_adieCodecInfosList, out registerControl))
            {
                return registerControl;
            }

            return null;
        }

        #endregion

    }
}

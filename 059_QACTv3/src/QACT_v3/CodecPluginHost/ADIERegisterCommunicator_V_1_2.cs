/*
 * Wraps a target connection plugin so that ADIE codec registers can be read and written, and so
 * that the host can pick a codec plugin and its tuning control for the codecs that the target
 * reports. GetSuitableCodecPlugin must run first: it reads the target's codec list, then loads
 * each plugin assembly and keeps the first plugin that declares itself supported. While it
 * searches, it records the supported codecs of every plugin that declines. GetSecondaryCodecPlugin
 * then scores those recorded plugins against the target codecs, revision by revision.
 * GetRegisterTuningControl and GetCodecInfo_V2 read the codec list that this sequence leaves
 * behind. The register methods pass each request through to the target connection and report
 * success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Reflection;
using System.Windows;

using QACT_v3.CodecPluginHost;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin;

namespace QACT_v3.CodecPluginHost
{
    /// <summary>
    /// Class specific to communicator
    /// </summary>
    class ADIERegisterCommunicator_V_1_2 : IADIERegisterCommunicator, ICPH_RealtimeTuning, ICPH_PathVisualizer
    {
        #region Local Variables

        //Target ccmmunicator
        private IMSM_ConnectionPlugin m_targetCommunicator = null;

        //Version
        private uint m_majorRevision;
        private uint m_minorRevision;

        /// <summary>
        /// Target codecs, one entry per codec handle; filled by InitializeTargetInfo, reset to
        /// empty when that fails, and replaced by plugin-matched entries in
        /// GetSecondaryCodecPlugin.
        /// </summary>
        private List<ADIECodecInfo> m_adieCodecInfosList = null;

        /// <summary>
        /// Plugins that declined IsSupportedPlugin during the search, each with its own non-null
        /// supported-codec list; read later by GetSecondaryCodecPlugin to find the closest match.
        /// </summary>
        private Dictionary<ICodecPlugin, List<ADIECodecInfo>> m_bCPToSupportedCodecsMap = null;

        #endregion

        #region Properties

        /// <summary>
        /// Major Revision
        /// </summary>
        public uint MajorRevision
        {
            get { return m_majorRevision; }
        }

        /// <summary>
        /// Minor Revision
        /// </summary>
        public uint MinorRevision
        {
            get { return m_minorRevision; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Tag passed to every Logger call in this class except the exception log in
        /// HasSuitableCodecPlugin, which uses its own tag.
        /// </summary>
        private string LogTag = "ADIERegisterCommunicator";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseTargetCommunicator">target side communicator</param>
        public ADIERegisterCommunicator_V_1_2(IMSM_ConnectionPlugin baseTargetCommunicator, uint majorRevision, uint minorRevision)
        {
            m_targetCommunicator = baseTargetCommunicator;
            m_majorRevision = majorRevision;
            m_minorRevision = minorRevision;
            // The map starts empty here and is filled only as a side effect of
            // GetSuitableCodecPlugin.
            m_bCPToSupportedCodecsMap = new Dictionary<ICodecPlugin, List<ADIECodecInfo>>();
        }

        /// <summary>
        /// Initialize target information for this common ADIE Register Communicator
        /// </summary>
        /// <returns></returns>
        private bool InitializeTargetInfo()
        {
            List<UInt32> adieCodecInfoList;
            // The target answers with a flat list of UInt32 values, which is decoded below in
            // groups of four.
            CPResult result = m_targetCommunicator.GetCodecInfo(out adieCodecInfoList);
            if (result.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Unable to Initialize Codec Information for 1.2 Interface. Error: " + result.Description);
                return false;
            }
            else if (adieCodecInfoList.Count % 4 != 0)
            {
                // A length that is not a multiple of four cannot be split into complete records,
                // so the whole response is rejected and no list is built.
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Unable to Initialize Codec Information for 1.2 Interface. Unexpected response received.");
                return false;
            }
            //Got Uint32 Ids list. Have to convert it into proper Codec Info Object
            m_adieCodecInfosList = new List<ADIECodecInfo>();
            // For example, 8 values give 2 codecs, and the second codec is read from indexes 4 to
            // 7; an empty response gives 0 codecs and still returns true.
            uint numCodecs = (uint)adieCodecInfoList.Count / 4;
            for (int lCodecInfoIter = 0; lCodecInfoIter < numCodecs; ++lCodecInfoIter)
            {
                // The order inside each group of four is fixed: handle, codec id, major revision,
                // minor revision.
                uint lCodecHandle = adieCodecInfoList[lCodecInfoIter * 4];
                uint lCodecId = adieCodecInfoList[lCodecInfoIter * 4 + 1];
                uint lCodecMajorRev = adieCodecInfoList[lCodecInfoIter * 4 + 2];
                uint lCodecMinorRev = adieCodecInfoList[lCodecInfoIter * 4 + 3];
                m_adieCodecInfosList.Add(new ADIECodecInfo(lCodecHandle, lCodecId, lCodecMajorRev, lCodecMinorRev));
            }

            return true;
        }

        /// <summary>
        /// Returns the first plugin, in assembly order, that accepts this communicator as its host,
        /// or null if there is none; plugins that decline are left in m_bCPToSupportedCodecsMap for
        /// GetSecondaryCodecPlugin.
        /// </summary>
        public ICodecPlugin GetSuitableCodecPlugin()
        {
            // If reading codec info fails, m_adieCodecInfosList is reset to an empty list and no
            // plugin is returned.
            if (!InitializeTargetInfo())
            {
                // Leaves a non-null empty list so that later calls such as
                // GetRegisterTuningControl see zero codecs instead of a missing list.
                m_adieCodecInfosList = new List<ADIECodecInfo>();
                return null;
            }
            List<string> lCPList = QACTCodecPluginHost.GetAssemblyPathsList();

            foreach (string curCodecPluginPath in lCPList)
            {
                // Each path from the host's list is loaded in turn, and the search stops at the
                // first assembly that yields a supported plugin, so assemblies after it are not
                // loaded.
                Assembly assem = Assembly.LoadFrom(curCodecPluginPath);

                ICodecPlugin lBCP;
                if (HasSuitableCodecPlugin(assem, this, m_bCPToSupportedCodecsMap, out lBCP))
                {
                    return lBCP;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans all types in one assembly, creates an instance of each concrete class that
        /// implements ICodecPlugin, and asks it whether it supports the given host; this
        /// communicator is passed as that host.
        /// </summary>
        private static bool HasSuitableCodecPlugin(Assembly codecPluginAssembly, ICPH_RealtimeTuning realtimeTuningHost, Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecsMaps, out ICodecPlugin baseCodecPlugin)
        {
            Type[] TypesArr = codecPluginAssembly.GetTypes();
            foreach (Type t in TypesArr)
            {
                // Abstract types and interfaces are skipped because Activator.CreateInstance
                // cannot build them.
                if (t.IsClass && !t.IsAbstract)
                {
                    Type[] interfaces = t.GetInterfaces();
                    foreach (Type interface_ in interfaces)
                    {
                        // The interface is matched by full name instead of by Type identity, so
                        // the check still works when the plugin assembly binds to its own load of
                        // the contract type.
                        if (interface_.FullName == "obviro.mm.avt.CodecPlugin.ICodecPlugin")
                        {
                            try
                            {
                                // Classes that only implement ICodecPlugin without deriving from
                                // BaseCodecPlugin are skipped.
                                BaseCodecPlugin bcp = Activator.CreateInstance(t) as BaseCodecPlugin;
                                // The as-cast gives null for types that do not derive from
                                // BaseCodecPlugin, and those are skipped without an error.
                                if (bcp == null)
                                {
                                    continue;
                                }
                                // The first argument is passed as null; the plugin decides from
                                // the host alone, and the first plugin that agrees ends the whole
                                // search.
                                if (bcp.IsSupportedPlugin(null, realtimeTuningHost))
                                {
                                    baseCodecPlugin = bcp;
                                    return true;
                                }
                                else
                                {
                                    //Getting all other supported codecs and storing them for getting most suitable by finding closest match
                                    List<ADIECodecInfo> lBCPSupportedCodecs = bcp.GetSupportedADIECodecs_V2();
                                    // Only plugins that report a list are recorded, so every value
                                    // in the map is non-null.
                                    if (lBCPSupportedCodecs != null)
                                    {
                                        bcpToSupportedCodecsMaps.Add(bcp, lBCPSupportedCodecs);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.LogEx(LogMsgTypes.Information, "ADIECommFact", "exception", ex.Message + "\r\n" + ex.StackTrace);
                                // The exception is logged and then raised again, so a plugin
                                // constructor or query that throws ends GetSuitableCodecPlugin
                                // with that exception instead of a null result.
                                throw ex;
                            }
                        }
                    }
                }
            }
            // The out parameter must be assigned on every path; null here means that no plugin in
            // this assembly accepted the host.
            baseCodecPlugin = null;
            return false;
        }

        #endregion

        #region IADIERegisterCommunicator Interface

        /// <summary>
        /// Get value of the register specified
        /// </summary>
        /// <param name="registerData">Register Data to Get</param>
        /// <returns></returns>
        public bool GetRegister(ref RegisterData registerData)
        {
            // Only address and mask are sent; the value that the target returns comes back through
            // the same RegisterInfo passed by ref.
            RegisterInfo lregInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask);
            CPResult lresult = m_targetCommunicator.GetADIERegisterV2(registerData.CodecHandle, ref lregInfo);
            if (lresult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // The value is written into the caller's RegisterData only on success; on failure
                // the field keeps whatever it held before.
                registerData.RegisterValue = lregInfo.Value;
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Cannot get ADIE RTC data.\r\n" + lresult.Description);
                return false;
            }
        }

        /// <summary>
        /// Set value of the register specified
        /// </summary>
        /// <param name="registerData">Register Data to set</param>
        /// <returns></returns>
        public bool SetRegister(RegisterData registerData)
        {
            // Unlike GetRegister, the value goes into RegisterInfo as well, and the struct is
            // passed by value because nothing comes back.
            RegisterInfo lregInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue);
            CPResult lresult = m_targetCommunicator.SetADIERegisterV2(registerData.CodecHandle, lregInfo);
            if (lresult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Cannot set ADIE RTC data.\r\n" + lresult.Description);
                return false;
            }
        }

        /// <summary>
        /// Get multiple registers in bulk
        /// </summary>
        /// <param name="registerDataList"></param>
        /// <returns></returns>
        public bool GetMultipleRegister(ref List<RegisterData> registerDataList)
        {
            try
            {
                // Sort Registers depending on what I2C Address they refer to
                Dictionary<uint, List<RegisterData>> MultipleRegisterDataToFroupBasedOnI2CAddress = new Dictionary<uint, List<RegisterData>>();
                // Requests are grouped by CodecHandle so that each codec gets one bulk call;
                // within a group the input order is kept, and the results below depend on that
                // order.
                foreach (RegisterData lregData in registerDataList)
                {
                    if (!MultipleRegisterDataToFroupBasedOnI2CAddress.ContainsKey(lregData.CodecHandle))
                    {
                        MultipleRegisterDataToFroupBasedOnI2CAddress.Add(lregData.CodecHandle, new List<RegisterData>());
                    }
                    MultipleRegisterDataToFroupBasedOnI2CAddress[lregData.CodecHandle].Add(lregData);
                }
                bool lresult = true;
                foreach (uint lI2CAddress in MultipleRegisterDataToFroupBasedOnI2CAddress.Keys)
                {
                    List<RegisterData> lMultipleRegisterDataToGet = MultipleRegisterDataToFroupBasedOnI2CAddress[lI2CAddress];
                    // Get Specified
                    List<RegisterInfo> lregInfoList = new List<RegisterInfo>();
                    foreach (RegisterData lregisterData in lMultipleRegisterDataToGet)
                    {
                        // Each RegisterInfo sits at the same index as its RegisterData in the
                        // group, so results can be copied back by position.
                        lregInfoList.Add(new RegisterInfo(lregisterData.RegisterAddress, lregisterData.RegisterMask));
                    }
                    // The group key, which is the codec handle, is passed as the address argument
                    // of the bulk call.
                    CPResult lCPResult = m_targetCommunicator.GetADIERegisterMultipleV2(lI2CAddress, ref lregInfoList);
                    if (lCPResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        // Values are copied only when the reply has one entry per request;
                        // otherwise the group's RegisterData objects keep their old values.
                        if (lregInfoList.Count == lMultipleRegisterDataToGet.Count)
                        {
                            for (int lregInfoListIter = 0; lregInfoListIter < lMultipleRegisterDataToGet.Count; ++lregInfoListIter)
                            {
                                // This assignment through a list element compiles only because
                                // RegisterData is a reference type, so the new values reach the
                                // caller's own objects in registerDataList.
                                lMultipleRegisterDataToGet[lregInfoListIter].RegisterValue = lregInfoList[lregInfoListIter].Value;
                            }
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                        // A failed group marks the overall result false, but the remaining groups
                        // are still read.
                        lresult = false;
                    }
                }
                // True means that every group's bulk call reported success; an empty input list
                // also gives true.
                return lresult;
            }
            catch (Exception GetMultipleEx)
            {
                String lstrFinalErrorMessage = "Cannot get ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, lstrFinalErrorMessage + "\r\n" + GetMultipleEx.Message + "\r\n" + GetMultipleEx.StackTrace);
                // Any exception while grouping or calling the target is logged and turned into
                // false, so callers never see it.
                return false;
            }
        }

        /// <summary>
        /// Set multiple registers in bulk
        /// </summary>
        /// <param name="registerDataList"></param>
        /// <returns></returns>
        public bool SetMultipleRegister(List<RegisterData> registerDataList)
        {
            try
            {
                // Sort Registers depending on what I2C Address they refer to
                Dictionary<uint, List<RegisterData>> MultipleRegisterDataToFroupBasedOnI2CAddress = new Dictionary<uint, List<RegisterData>>();
                // Same grouping as GetMultipleRegister: one SetADIERegisterMultipleV2 call per
                // codec handle, with registers in input order.
                foreach (RegisterData lregData in registerDataList)
                {
                    if (!MultipleRegisterDataToFroupBasedOnI2CAddress.ContainsKey(lregData.CodecHandle))
                    {
                        MultipleRegisterDataToFroupBasedOnI2CAddress.Add(lregData.CodecHandle, new List<RegisterData>());
                    }
                    MultipleRegisterDataToFroupBasedOnI2CAddress[lregData.CodecHandle].Add(lregData);
                }
                bool lresult = true;
                foreach (uint lI2CAddress in MultipleRegisterDataToFroupBasedOnI2CAddress.Keys)
                {
                    List<RegisterData> lMultipleRegisterDataToSet = MultipleRegisterDataToFroupBasedOnI2CAddress[lI2CAddress];
                    // Get Specified
                    List<RegisterInfo> lregInfoList = new List<RegisterInfo>();
                    foreach (RegisterData lregisterData in lMultipleRegisterDataToSet)
                    {
                        lregInfoList.Add(new RegisterInfo(lregisterData.RegisterAddress, lregisterData.RegisterMask, lregisterData.RegisterValue));
                    }
                    CPResult lCPResult = m_targetCommunicator.SetADIERegisterMultipleV2(lI2CAddress, lregInfoList);
                    if (lCPResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, LogTag, "Cannot get ADIE RTC data for all registers.\r\n");
                        // As with reads, one failed codec makes the result false, but the writes
                        // for other codecs are still sent.
                        lresult = false;
                    }
                }
                return lresult;
            }
            catch (Exception SetMultipleEx)
            {
                String lstrFinalErrorMessage = "Cannot set ADIE RTC data for all registers.";
                Logger.Instance.Log(LogMsgTypes.Information, LogTag, lstrFinalErrorMessage + "\r\n" + SetMultipleEx.Message + "\r\n" + SetMultipleEx.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Get Codec Info
        /// </summary>
        /// <param name="codecId"></param>
        /// <param name="codecVersion"></param>
        public void GetCodecInfo(out string codecId, out string codecVersion)
        {
            // This older interface form always returns empty strings; codec details come from
            // GetCodecInfo_V2.
            codecId = String.Empty;
            codecVersion = String.Empty;
        }

        /// <summary>
        /// Get ADIE RTC Version
        /// </summary>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        public void GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            // These are the revisions given to the constructor, not values read from the target.
            majorVersion = m_majorRevision;
            minorVersion = m_minorRevision;
        }

        /// <summary>
        /// Get Codec Info
        /// </summary>
        /// <param name="adieCodecInfoList"></param>
        public void GetCodecInfo_V2(out List<ADIECodecInfo> adieCodecInfoList)
        {
            // Returns a new list, so callers can change it without changing the stored list; the
            // ADIECodecInfo objects themselves are shared.
            adieCodecInfoList = new List<ADIECodecInfo>(m_adieCodecInfosList);
        }
        #endregion

        #region Functions not part of Interface

        /// <summary>
        /// Load Codec Plugin based on ADIE Registers Information retrieved from Target
        /// If codec plugin with matching codec id not found, Selects the most suitable codec info from plugin by plugin codec registers and codecs registers retrieved
        /// </summary>
        /// <returns></returns>
        public ICodecPlugin GetSecondaryCodecPlugin()
        {
            ICodecPlugin bcp;
            List<ADIECodecInfo> commonCodecs;
            // Uses the map and codec list left by GetSuitableCodecPlugin, so it gives a meaningful
            // result only after that call.
            GetMatchingCodecPlugin(m_bCPToSupportedCodecsMap, m_adieCodecInfosList, out bcp, out commonCodecs);
            // The warning is shown before the accept-or-reject decision, so the user sees it in
            // both cases.
            string lstrWarning = GetWarningText(m_adieCodecInfosList, commonCodecs);
            if (lstrWarning.Length > 0)
            {
                MessageBox.Show(lstrWarning, "ADIE RTC", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // The match is accepted only when every target codec got a counterpart; an empty
            // target list also gives equal counts, but no plugin can score above zero then, so bcp
            // is null.
            if (m_adieCodecInfosList.Count == commonCodecs.Count)
            {
                // From here on, the stored list holds the plugin's codec ids and revisions under
                // the target's handles, and the tuning control is built from these entries.
                m_adieCodecInfosList = commonCodecs;
                return bcp;
            }
            else
            {
                // Let it false so that main code can catch this
                return null;
            }
        }

        /// <summary>
        /// Find the codec plugin whose supported codecs best match the codecs on target
        /// </summary>
        /// <param name="bcpToSupportedCodecMaps"></param>
        /// <param name="codecsOnTarget"></param>
        /// <param name="bcp"></param>
        /// <param name="commonCodecs"></param>
        private static void GetMatchingCodecPlugin(Dictionary<ICodecPlugin, List<ADIECodecInfo>> bcpToSupportedCodecMaps, List<ADIECodecInfo> codecsOnTarget, out ICodecPlugin bcp, out List<ADIECodecInfo> commonCodecs)
        {
            // Only a total above the current best replaces it, so a plugin scoring 0 is never
            // picked, and on a tie the plugin met first in the dictionary's order wins.
            uint lbestScore = 0;
            bcp = null;
            commonCodecs = new List<ADIECodecInfo>();
            foreach (BaseCodecPlugin lBCP in bcpToSupportedCodecMaps.Keys)
            {
                uint lpluginScore = 0;
                List<ADIECodecInfo> lpluginCodecs = new List<ADIECodecInfo>();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    uint lcodecScore;
                    ADIECodecInfo lclosestCodec;
                    // Each target codec is matched separately against this plugin's list, and the
                    // plugin's score is the sum over all target codecs.
                    GetClosestCodec(codecOnTarget, bcpToSupportedCodecMaps[lBCP], out lcodecScore, out lclosestCodec);
                    lpluginScore += lcodecScore;
                    if (lclosestCodec != null)
                    {
                        // The entry keeps the target's handle, so registers still address the
                        // right device, but it takes the plugin's id and revisions; codecs with no
                        // match are left out, which makes the list shorter.
                        lpluginCodecs.Add(new ADIECodecInfo(codecOnTarget.CodecHandle, lclosestCodec.CodecId, lclosestCodec.CodecMajorRevision, lclosestCodec.CodecMinorRevision));
                    }
                }
                // For example, with target codecs on handles 1 and 2, a plugin that matches only
                // handle 1 with a score of 980 yields one common codec, and
                // GetSecondaryCodecPlugin then rejects it.
                if (lpluginScore > lbestScore)
                {
                    lbestScore = lpluginScore;
                    commonCodecs = lpluginCodecs;
                    bcp = lBCP;
                }
            }
        }

        /// <summary>
        /// Find the supported codec closest to the codec on target
        /// </summary>
        /// <param name="adieCodecInfo"></param>
        /// <param name="supportedCodecs"></param>
        /// <param name="matchingScore"></param>
        /// <param name="closestCodec"></param>
        private static void GetClosestCodec(ADIECodecInfo adieCodecInfo, List<ADIECodecInfo> supportedCodecs, out uint matchingScore, out ADIECodecInfo closestCodec)
        {
            // Starting at 0 with a strict comparison means that candidates scoring 0 are never
            // chosen and ties go to the earlier entry; closestCodec stays null when nothing
            // scores.
            matchingScore = 0;
            closestCodec = null;
            foreach (ADIECodecInfo supportedCodec in supportedCodecs)
            {
                uint lscore = GetMatchingScore(adieCodecInfo, supportedCodec);
                if (lscore > matchingScore)
                {
                    matchingScore = lscore;
                    closestCodec = supportedCodec;
                }
            }
        }

        /// <summary>
        /// Score how close a supported codec is to the codec on target. Zero if codec ids differ
        /// </summary>
        /// <param name="targetCodecInfo"></param>
        /// <param name="supportedCodecInfo"></param>
        /// <returns></returns>
        private static uint GetMatchingScore(ADIECodecInfo targetCodecInfo, ADIECodecInfo supportedCodecInfo)
        {
            uint lscore = 0;
            // A different codec id always scores 0, whatever the revisions are.
            if (supportedCodecInfo.CodecId == targetCodecInfo.CodecId)
            {
                // Revisions are folded into a single number, major times ten plus minor; for
                // example, target 2.1 gives 21 and supported 2.3 gives 23, a difference of 2.
                int lrevisionDiff = ((int)supportedCodecInfo.CodecMajorRevision * 10 + (int)supportedCodecInfo.CodecMinorRevision)
                    - ((int)targetCodecInfo.CodecMajorRevision * 10 + (int)targetCodecInfo.CodecMinorRevision);
                // A difference of 100 steps or more scores 0.
                uint lpenalty = (uint)(Math.Abs(lrevisionDiff) * 10);
                // Continuing the example: a penalty of 20 gives a score of 980, an exact match
                // scores 1000, and a penalty of 1000 or more is clamped to 0 instead of
                // underflowing the uint.
                lscore = lpenalty < 1000 ? 1000 - lpenalty : 0;
            }
            return lscore;
        }

        /// <summary>
        /// Let user know if there is significant change in Codec Definition
        /// </summary>
        /// <param name="codecsOnTarget"></param>
        /// <param name="codecsOnQACT"></param>
        /// <returns></returns>
        private static string GetWarningText(List<ADIECodecInfo> codecsOnTarget, List<ADIECodecInfo> codecsOnQACT)
        {
            // Unequal counts mean that some target codecs got no plugin counterpart, so only the
            // missing handles are reported in that case.
            if (codecsOnQACT.Count != codecsOnTarget.Count)
            {
                //Counts do not match. Some Codecs are missing. That means some codecs could not be found
                StringBuilder lMissingCodecDefinitionsStr = new StringBuilder();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    // Entries are paired by CodecHandle, because GetMatchingCodecPlugin copies the
                    // target's handle into each common codec.
                    ADIECodecInfo codecFound = codecsOnQACT.Find(codec => codec.CodecHandle == codecOnTarget.CodecHandle);
                    if (codecFound == null)
                    {
                        lMissingCodecDefinitionsStr.AppendLine("Unable to find Codec Defintion for Codec with Id = " + codecOnTarget.CodecId + ", Handle = " + codecOnTarget.CodecHandle);
                    }
                }
                // Returns one line per missing codec; an empty string means that there is nothing
                // to warn about.
                return lMissingCodecDefinitionsStr.ToString();
            }
            else
            {
                // Counts is also matching. Check if Codecs are different.If yes throw a warning.
                StringBuilder lresult = new StringBuilder();
                foreach (ADIECodecInfo codecOnTarget in codecsOnTarget)
                {
                    ADIECodecInfo codecFound = codecsOnQACT.Find(codec => codec.CodecHandle == codecOnTarget.CodecHandle);
                    // Ids are not compared here, because a match requires equal ids, so only a
                    // revision difference between plugin and target is reported.
                    if (codecFound.CodecMajorRevision != codecOnTarget.CodecMajorRevision || codecFound.CodecMinorRevision != codecOnTarget.CodecMinorRevision)
                    {
                        lresult.AppendLine("Displaying Codec with Major Revision = " + codecFound.CodecMajorRevision + " Minor Revision = " + codecFound.CodecMinorRevision +
                            " instead of Codec With Major Revision = " + codecOnTarget.CodecMajorRevision + " Minor Revision = " + codecOnTarget.CodecMinorRevision);
                    }
                }
                return lresult.ToString();
            }
        }


        /// <summary>
        /// Get Register Tuning Control from Codec Plugin from matched one
        /// </summary>
        /// <param name="baseCodecPlugin"></param>
        /// <returns></returns>
        public UserControl GetRegisterTuningControl(ICodecPlugin baseCodecPlugin)
        {
            // An empty list covers both a failed codec read and a target that reported no codecs,
            // and the user is warned instead of getting an empty control.
            if (m_adieCodecInfosList.Count == 0)
            {
                MessageBox.Show("Unable to find any codec Information on target side.\nMay be permissions for Codec Registers are not given.", "QACT", MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            // The plugin builds the control from the stored codec list, which
            // GetSecondaryCodecPlugin may have replaced with plugin revisions.
            UserControl tuningControl;
            // Call function to create RTC controls
            if (baseCodecPlugin.RegisterTuningHandle.GetRegisterTuningControl(m_adieCodecInfosList, out tuningControl))
            {
                // Null is returned whenever the plugin reports failure, so callers need only check
                // for null.
                return tuningControl;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}

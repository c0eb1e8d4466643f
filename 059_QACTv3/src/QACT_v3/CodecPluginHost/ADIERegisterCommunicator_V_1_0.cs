/*
 * Talks to a target's ADIE codec registers over an MSM connection plugin, using the V1 single and
 * multiple register calls, and finds the codec plugin that will tune it. GetSuitableCodecPlugin
 * must run first: it reads the codec id and version from the target, loads each plugin assembly,
 * returns the first plugin that accepts this host, and records which other plugins offer ADIE
 * codecs. GetSecondaryCodecPlugin then lets the user choose from those recorded codecs, and
 * GetRegisterTuningControl passes that choice, with the codec id and version, to a plugin to build
 * its tuning control.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using QACT;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using QACT_v3.ADIEViews;
namespace QACT_v3.CodecPluginHost
{
    /// <summary>
    /// The same object serves as the register communicator, the realtime tuning host handed to
    /// plugins, and the path visualizer host.
    /// </summary>
    class ADIERegisterCommunicator_V_1_0 : IADIERegisterCommunicator, ICPH_RealtimeTuning, ICPH_PathVisualizer
    {
        private const string LogTag = "ADIERegisterCommunicator";
        private IMSM_ConnectionPlugin m_targetCommunicator = null;
        /// <summary>
        /// These defaults apply only until the constructor stores the revision the factory passes
        /// in.
        /// </summary>
        private uint m_majorRevision = 1;
        public uint MajorRevision
        {
            get { return m_majorRevision; }
        }
        private uint m_minorRevision = 0;
        public uint MinorRevision
        {
            get { return m_minorRevision; }
        }
        private string m_codecId;
        private string m_codecVersion;
        /// <summary>
        /// Stays null until GetSecondaryCodecPlugin runs. It becomes an empty string if the user
        /// cancels there, and is then passed as-is to GetRegisterTuningControl.
        /// </summary>
        private string m_externalCodecName = null;
        /// <summary>
        /// Maps an ADIE codec name to the plugin that first listed it. It is filled as a side
        /// effect of GetSuitableCodecPlugin and read by GetSecondaryCodecPlugin.
        /// </summary>
        Dictionary<string, ICodecPlugin> m_adieCodecsBCPSupportedMap = null;
        public ADIERegisterCommunicator_V_1_0(IMSM_ConnectionPlugin baseTargetCommunicator, uint majorRevision, uint minorRevision)
        {
            m_targetCommunicator = baseTargetCommunicator;
            m_majorRevision = majorRevision;
            m_minorRevision = minorRevision;
            m_adieCodecsBCPSupportedMap = new Dictionary<string, ICodecPlugin>();
        }
        /// <summary>
        /// Returns true in every case. A failed query is logged and leaves that field as an empty
        /// string rather than null.
        /// </summary>
        private bool InitializeTargetInfo()
        {
            string err = string.Empty;
            string codecType = "";
            CPResult tcResult = m_targetCommunicator.GetCodecType(ref codecType);
            if (tcResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                m_codecId = codecType;
            }
            else
            {
                m_codecId = string.Empty;
                err = "Cannot get codec type.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, err + "\r\n" + tcResult.Description);
            }
            string codecVersion = "";
            tcResult = m_targetCommunicator.GetCodecVersion(ref codecVersion);
            if (tcResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                m_codecVersion = codecVersion;
            }
            else
            {
                m_codecVersion = string.Empty;
                err = "Cannot get codec version.";
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, err + "\r\n" + tcResult.Description);
            }
            return true;
        }
        /// <summary>
        /// Plugins are tried assembly by assembly, and the first that accepts this host ends the
        /// search. Assemblies after that one are never loaded, so their ADIE codecs are not
        /// recorded in the map.
        /// </summary>
        public ICodecPlugin GetSuitableCodecPlugin()
        {
            ICodecPlugin baseCodecPlugin = null;
            InitializeTargetInfo();
            List<string> assemblyPathsList = QACTCodecPluginHost.GetAssemblyPathsList();
            foreach (string assemblyPath in assemblyPathsList)
            {
                // A path that fails to load throws out of this method, and no later assembly is
                // tried.
                Assembly codecPluginAssembly = Assembly.LoadFrom(assemblyPath);
                if (HasSuitableCodecPlugin(codecPluginAssembly, this, m_adieCodecsBCPSupportedMap, out baseCodecPlugin))
                    return baseCodecPlugin;
            }
            return null;
        }
        /// <summary>
        /// Instantiates every non-abstract class implementing ICodecPlugin by full name. Each must
        /// have a public parameterless constructor, or the exception propagates; classes that do
        /// not derive from BaseCodecPlugin are skipped.
        /// </summary>
        private static bool HasSuitableCodecPlugin(Assembly codecPluginAssembly, ICPH_RealtimeTuning realtimeTuningHost, Dictionary<string, ICodecPlugin> adieCodecsBCPSupportedMap, out ICodecPlugin baseCodecPlugin)
        {
            Type[] availableTypes = codecPluginAssembly.GetTypes();
            foreach (Type aType in availableTypes)
            {
                if (aType.IsClass && !aType.IsAbstract)
                {
                    Type[] interfaces = aType.GetInterfaces();
                    foreach (Type type in interfaces)
                    {
                        // The interface is matched by its full name string, not by type identity.
                        if (type.FullName == "obviro.mm.avt.CodecPlugin.ICodecPlugin")
                        {
                            try
                            {
                                BaseCodecPlugin bcp = Activator.CreateInstance(aType) as BaseCodecPlugin;
                                if (bcp == null)
                                {
                                    // Types that implement the interface without deriving from
                                    // BaseCodecPlugin are not offered to the host.
                                    continue;
                                }
                                // A plugin that accepts this host is returned at once and does not
                                // add its ADIE codecs to the map.
                                if (bcp.IsSupportedPlugin(null, realtimeTuningHost))
                                {
                                    baseCodecPlugin = bcp;
                                    return true;
                                }
                                List<string> adieCodecs = bcp.GetSupportedADIECodecs();
                                if (adieCodecs != null)
                                {
                                    foreach (string s in adieCodecs)
                                    {
                                        // The first plugin to list a codec keeps it. If plugins A
                                        // and B both list the same name, later lookups of that
                                        // name return A.
                                        if (!adieCodecsBCPSupportedMap.ContainsKey(s))
                                        {
                                            adieCodecsBCPSupportedMap.Add(s, bcp);
                                        }
                                    }
                                }
                            }
                            catch (Exception classException)
                            {
                                throw classException;
                            }
                        }
                    }
                }
            }
            baseCodecPlugin = null;
            return false;
        }
        /// <summary>
        /// Only the address and mask are sent. On failure, registerData keeps its previous value
        /// and false is returned.
        /// </summary>
        public bool GetRegister(ref RegisterData registerData)
        {
            RegisterInfo registerInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask);
            CPResult result = m_targetCommunicator.GetADIERegisterV1(ref registerInfo);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                registerData.RegisterValue = registerInfo.Value;
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data.\r\n" + result.Description);
                return false;
            }
        }
        public bool SetRegister(RegisterData registerData)
        {
            RegisterInfo registerInfo = new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue);
            CPResult result = m_targetCommunicator.SetADIERegisterV1(registerInfo);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot set ADIE RTC data.\r\n" + result.Description);
                return false;
            }
        }
        /// <summary>
        /// Requests and replies are paired by index, so the target must return one entry per
        /// request in the same order. If three registers are asked for and two come back, nothing
        /// is written and false is returned. An empty list succeeds with no writes if the target
        /// call succeeds.
        /// </summary>
        public bool GetMultipleRegister(ref List<RegisterData> registerDataList)
        {
            List<RegisterInfo> registerInfoList = new List<RegisterInfo>();
            foreach (RegisterData registerData in registerDataList)
            {
                registerInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask));
            }
            CPResult result = m_targetCommunicator.GetADIERegisterMultipleV1(ref registerInfoList);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && registerInfoList.Count == registerDataList.Count)
            {
                for (int count = 0; count < registerDataList.Count; count++)
                {
                    registerDataList[count].RegisterValue = registerInfoList[count].Value;
                }
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.");
                return false;
            }
        }
        /// <summary>
        /// The whole list is written in one call, and only the overall result code is checked.
        /// </summary>
        public bool SetMultipleRegister(List<RegisterData> registerDataList)
        {
            List<RegisterInfo> registerInfoList = new List<RegisterInfo>();
            foreach (RegisterData registerData in registerDataList)
            {
                registerInfoList.Add(new RegisterInfo(registerData.RegisterAddress, registerData.RegisterMask, registerData.RegisterValue));
            }
            CPResult result = m_targetCommunicator.SetADIERegisterMultipleV1(registerInfoList);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Cannot get ADIE RTC data for all registers.");
                return false;
            }
        }
        /// <summary>
        /// The codec id and version are set only by InitializeTargetInfo. Calling this before
        /// GetSuitableCodecPlugin leaves them null, and ToString then throws.
        /// </summary>
        public void GetCodecInfo(out string codecId, out string codecVersion)
        {
            codecId = m_codecId.ToString();
            codecVersion = m_codecVersion.ToString();
        }
        public void GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            majorVersion = this.m_majorRevision;
            minorVersion = this.m_minorRevision;
        }
        /// <summary>
        /// This revision has no per-codec info list, so callers always receive null.
        /// </summary>
        public void GetCodecInfo_V2(out List<ADIECodecInfo> adieCodecInfoList)
        {
            adieCodecInfoList = null;
        }
        /// <summary>
        /// Shows a modal selection dialog even when the map is empty. In that case nothing can be
        /// chosen and the method returns null.
        /// </summary>
        public ICodecPlugin GetSecondaryCodecPlugin()
        {
            m_externalCodecName = GetCodecName(new List<string>(m_adieCodecsBCPSupportedMap.Keys));
            if (m_externalCodecName == string.Empty)
                return null;
            else
                return m_adieCodecsBCPSupportedMap[m_externalCodecName];
        }
        private string GetCodecName(List<string> codecNames)
        {
            ADIESelection adieSelectionWindow = new ADIESelection();
            if (codecNames != null)
            {
                adieSelectionWindow.adieSelectionListBox.Items.AddRange(codecNames.ToArray());
                // Preselects the last name; with three names the index is 2. With none, Count - 1
                // gives -1, meaning no selection, which the check below turns into an empty
                // string.
                adieSelectionWindow.adieSelectionListBox.SelectedIndex = adieSelectionWindow.adieSelectionListBox.Items.Count - 1;
                DialogResult result = adieSelectionWindow.ShowDialog();
                if (result == DialogResult.OK && adieSelectionWindow.adieSelectionListBox.SelectedIndex >= 0)
                {
                    int selectedIndex = adieSelectionWindow.adieSelectionListBox.SelectedIndex;
                    // The list box items were added in the same order as codecNames, so the
                    // selected index maps straight back to the name.
                    return codecNames[selectedIndex];
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// The plugin builds the control from the chosen external codec name and the target's codec
        /// id and version. Null is returned when the plugin reports that it cannot build one.
        /// </summary>
        public System.Windows.Controls.UserControl GetRegisterTuningControl(ICodecPlugin baseCodecPlugin)
        {
            System.Windows.Controls.UserControl ucRegTool;
            if (baseCodecPlugin.RegisterTuningHandle.GetRegisterTuningControl(m_externalCodecName, m_codecId, m_codecVersion, out ucRegTool))
            {
                return ucRegTool;
            }
            return null;
        }
    }
}

/*
 * Connects the graph editor to the calibration controllers: it builds the use case, sub graph and
 * module data the editor draws, answers the editor's data requests through the online or offline
 * controller according to the calibration mode, and refuses graph edits. In online and RTCRTM
 * modes the constructor reads the target's operators, capabilities and connections into use case
 * 0. That use case is split into source endpoints, audio path and sink endpoints, and the
 * constructor then subscribes to the controller's callbacks. The callbacks queue work on the UI
 * dispatcher that updates the path module selected through OnGraphModified, pushes statistics into
 * calibration views registered by GetCalibrationView, and rebuilds the whole graph when the
 * connection changes. Offline, an empty default use case 1 is served and data calls go to the
 * offline controller.
 */
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.GraphEditor.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleInfo;
using Kymera_ConnectionPlugin = obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using ModuleData = obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleData;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.QACT.ConnectionPlugins;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics.Logging;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// Signature of OnOnlineGraphEditorConnChanged, raised after a connection change has rebuilt
    /// the graph, with the module id and operator id that were current when the rebuild started;
    /// the module id is 0 when that operator is not in OPIDModuleIDMap.
    /// </summary>
    internal delegate void DelegateOnlineConnectionChanged(uint ModuleId, uint OperatorId);

    /// <summary>
    /// Serves the graph editor through IGraphEditorHost: each query is routed to the online or
    /// offline controller by calibration mode, and notifications from the editor are answered in
    /// OnGraphModified. Online, it also keeps the shown path modules current from controller
    /// callbacks.
    /// </summary>
    internal class OBPMGraphEditorHost : IGraphEditorHost
    {
        /// <summary>
        /// Source of calibration mode, tab view, controller handles and the calibration view
        /// manager; every method reads it, so the constructor needs a non-null controller.
        /// </summary>
        private IBaseController m_controller;
        /// <summary>
        /// Returned as-is by GetUseCaseList; filled in step with m_dictUsecaseGraphData by
        /// CreateUseCaseData and cleared together with it on a connection change.
        /// </summary>
        private IList<IUsecaseInfo> m_usecasesList;
        /// <summary>
        /// Graph data by use case id: 0 holds the online graph, 1 the offline default. The online
        /// callbacks index key 0 directly, so it must exist while they run.
        /// </summary>
        private Dictionary<uint, IUseCaseGraphData> m_dictUsecaseGraphData;
        string LOG_TAG = "OBPMGraphEditorHost";
        /// <summary>
        /// Set to true only on the online constructor path; until then
        /// OnlineControllerHandle_OnUpdateStatistics queues actions that do nothing.
        /// </summary>
        bool m_ObjLockCalibViewUpdate = false;
        /// <summary>
        /// Module and instance id of the module last selected in the editor, written when
        /// ModuleSelectedEventArgs reaches OnGraphModified. The MCPS, heap and MIPS callbacks
        /// update the path module whose InstanceId equals m_operatorID.
        /// </summary>
        private uint m_moduleID;
        private uint m_operatorID;
        /// <summary>
        /// Online module list from GetModuleListRTC: replaced by LoadGraphData and reused by
        /// GetSupportedModuleList as long as it is not empty.
        /// </summary>
        private IList<IModuleInfo> m_lstAllModulesInfo;

        /// <summary>
        /// Backing delegate for the event below; the explicit add and remove keep it a private
        /// field so OnGraphModified can raise it directly. The three events that follow use the
        /// same pattern.
        /// </summary>
        private Action<bool> mEventEnablePersistenceMenu = null;
        /// <summary>
        /// Event used to enable/disable persistence menu control
        /// </summary>
        public event Action<bool> EventEnablePersistenceMenu
        {
            add { mEventEnablePersistenceMenu += value; }
            remove { mEventEnablePersistenceMenu -= value; }
        }

        private Action<bool> mEventEnableUseDefaultParam = null;
        /// <summary>
        /// Event used to enable/disable use default parameter menu control
        /// </summary>
        public event Action<bool> EventEnableUseDefaultParam
        {
            add { mEventEnableUseDefaultParam += value; }
            remove { mEventEnableUseDefaultParam -= value; }
        }

        private Action<bool, bool> mEventEnableWritePersistenceSubMenus = null;
        /// <summary>
        /// Event used to enable/disable persistence sub menus control
        /// Using sub menus for "persistence menu control"
        /// </summary>
        public event Action<bool, bool> EventEnableWritePersistenceSubMenus
        {
            add { mEventEnableWritePersistenceSubMenus += value; }
            remove { mEventEnableWritePersistenceSubMenus -= value; }
        }

        /// <summary>
        /// Event to Enable/Disable menu Controls
        /// </summary>
        private Action mEventEnableMenuControls = null;
        public event Action EventEnableMenuControls
        {
            add { mEventEnableMenuControls += value; }
            remove { mEventEnableMenuControls -= value; }
        }

        /// <summary>
        /// Raised from OnlineControllerHandle_OnConnChanged on the dispatcher thread, only after
        /// the graph has been rebuilt.
        /// </summary>
        private DelegateOnlineConnectionChanged mOnOnlineGraphEditorConnChanged = null;
        public event DelegateOnlineConnectionChanged OnOnlineGraphEditorConnChanged
        {
            add { mOnOnlineGraphEditorConnChanged += value; }
            remove { mOnOnlineGraphEditorConnChanged -= value; }
        }

        /// <summary>
        /// Backed by the same field the online callbacks match against, so setting it changes which
        /// path module receives MCPS, heap and MIPS updates.
        /// </summary>
        public uint OperatorID
        {
            get { return m_operatorID; }
            set { m_operatorID = value; }
        }

        public uint ModuleID
        {
            get { return m_moduleID; }
            set { m_moduleID = value; }
        }

        /// <summary>
        /// Open calibration views by operator id. GetCalibrationView registers them in online modes
        /// and CalWindowClosedEventArgs removes them; OnlineControllerHandle_OnUpdateStatistics
        /// pushes new statistics into the view found here.
        /// </summary>
        protected Dictionary<uint, IConfigurableCalViewControl> m_mapOPIDCalConfControl;

        /// <summary>
        /// Builds the use case store for the controller's mode. Online and RTCRTM get use case 0
        /// loaded right away from the target and subscribe to the seven online controller events.
        /// Offline gets use case 1 with only its three empty sub graphs. Any other mode creates no
        /// use case at all.
        /// </summary>
        public OBPMGraphEditorHost(IBaseController controller)
        {
            m_controller = controller;
            m_usecasesList = new List<IUsecaseInfo>();
            m_dictUsecaseGraphData = new Dictionary<uint, IUseCaseGraphData>();
            m_mapOPIDCalConfControl = new Dictionary<uint, IConfigurableCalViewControl>();
            m_lstAllModulesInfo = new List<IModuleInfo>();

            // RTCRTM is treated like online here: both build the graph from the target and listen
            // for its updates.
            if ((m_controller.CalibrationMode == CALMODE.CM_ONLINE || m_controller.CalibrationMode == CALMODE.CM_RTCRTM))
            {
                // The graph is loaded before the handlers below are attached, so none of these
                // callbacks reaches this host before use case 0 exists.
                UseCaseGraphData ucgd = CreateUseCaseData(0, "ONLINE");
                LoadGraphData(ucgd);

                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMCPS += new DelegateOnlineContrUpdateMCPS(OnlineControllerHandle_OnUpdateMCPS);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateHeap += new DelegateOnlineContrUpdateHeap(OnlineControllerHandle_OnUpdateHeap);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMIPSMemory += new DelegateOnlineContrUpdateMIPSMemory(OnlineControllerHandle_OnUpdateMIPSMemory);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateStatistics += new DelegateOnlineContrUpdateStatistics(OnlineControllerHandle_OnUpdateStatistics);
                m_controller.OnlineControllerHandle.OnOnlineContrEventConnChanged += new DelegateOnlineCntrConnChanged(OnlineControllerHandle_OnConnChanged);
                m_controller.OnlineControllerHandle.OnOnlineContrShowCapabilityView += new DelegateOnlineContrShowCapabilityView(OnlineControllerHandle_OnShowCapabilityView);
                m_controller.OnlineControllerHandle.OnOnlineContrTargetNotReady += new DelegateOnlineContrTargetNotReady(OnlineControllerHandle_TargetNotReady);
                m_ObjLockCalibViewUpdate = true;
            }
            else if ((m_controller.CalibrationMode == CALMODE.CM_OFFLINE))
            {
                // The returned graph is not passed to LoadGraphData, so offline the use case keeps
                // its empty sub graphs.
                CreateUseCaseData(1, "DEFAULT");
            }
        }

        /// <summary>
        /// Detaches the same seven handlers in online modes. Removing a freshly created delegate
        /// works because delegates compare equal when they wrap the same method on the same target.
        /// </summary>
        ~OBPMGraphEditorHost()
        {
            if (m_controller.CalibrationMode == CALMODE.CM_ONLINE || m_controller.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMCPS -= new DelegateOnlineContrUpdateMCPS(OnlineControllerHandle_OnUpdateMCPS);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateHeap -= new DelegateOnlineContrUpdateHeap(OnlineControllerHandle_OnUpdateHeap);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMIPSMemory -= new DelegateOnlineContrUpdateMIPSMemory(OnlineControllerHandle_OnUpdateMIPSMemory);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateStatistics -= new DelegateOnlineContrUpdateStatistics(OnlineControllerHandle_OnUpdateStatistics);
                m_controller.OnlineControllerHandle.OnOnlineContrEventConnChanged -= new DelegateOnlineCntrConnChanged(OnlineControllerHandle_OnConnChanged);
                m_controller.OnlineControllerHandle.OnOnlineContrShowCapabilityView -= new DelegateOnlineContrShowCapabilityView(OnlineControllerHandle_OnShowCapabilityView);
                m_controller.OnlineControllerHandle.OnOnlineContrTargetNotReady -= new DelegateOnlineContrTargetNotReady(OnlineControllerHandle_TargetNotReady);
            }
        }

        /// <summary>
        /// Create Default Use Case Data
        /// </summary>
        private UseCaseGraphData CreateUseCaseData(uint ucid, string name)
        {
            // The use case id is narrowed to UInt16 for UsecaseInfo, while the full uint stays the
            // dictionary key.
            UsecaseInfo usecaseInfo = new UsecaseInfo((UInt16)ucid, name);
            // Both the list and the dictionary are appended to, so a caller that rebuilds must
            // clear both first, as OnlineControllerHandle_OnConnChanged does.
            m_usecasesList.Add(usecaseInfo);
            UseCaseGraphData ucgd = new UseCaseGraphData(usecaseInfo);

            //create Source Sub Graph
            SubGraphData srcSubGraph= new SubGraphData(0, "EndPoint Sources");
            // Sub graph ids 0, 1 and 2 are fixed. LoadGraphData and the online callbacks look the
            // sub graphs up by these ids, with target operators in 1 and endpoint modules in 0 and
            // 2.
            ucgd.AddSubGraphData(srcSubGraph);
            //create Path Sub Graph
            SubGraphData pathSubGraph = new SubGraphData(1, "Audio Path");
            ucgd.AddSubGraphData(pathSubGraph);
            //create Sink Sub Graph
            SubGraphData snkSubGraph = new SubGraphData(2, "EndPoint Sinks");
            ucgd.AddSubGraphData(snkSubGraph);

            // Dictionary.Add throws ArgumentException if ucid is already a key, so a second call
            // for the same id without clearing fails.
            m_dictUsecaseGraphData.Add(ucid, ucgd);

            return ucgd;
        }

        /// <summary>
        /// Fills the given online use case from the target: first one path module per operator
        /// whose module is known, then one connection per entry of OPIDConnectionMap. Outside
        /// online and RTCRTM it does nothing. Any exception is logged, and the graph keeps whatever
        /// was added before it.
        /// </summary>
        private void LoadGraphData(UseCaseGraphData ucgd)
        {
            try
            {
                if ((m_controller.CalibrationMode == CALMODE.CM_ONLINE || m_controller.CalibrationMode == CALMODE.CM_RTCRTM))
                {
                    // The list is emptied first; the out argument below then replaces the field
                    // with the list returned by the controller.
                    m_lstAllModulesInfo.Clear();
                    // These are the three sub graphs made by CreateUseCaseData; the casts give
                    // access to the add methods on the concrete type.
                    SubGraphData srcSub = ucgd.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 0) as SubGraphData;
                    SubGraphData PathSub = ucgd.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 1) as SubGraphData;
                    SubGraphData SnkSub = ucgd.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 2) as SubGraphData;

                    m_controller.OnlineControllerHandle.GetModuleListRTC(out m_lstAllModulesInfo);
                    uint opID = 0;

                    // Groups the operator-to-module map by module id and keeps only groups with
                    // more than one operator, that is, module ids shared by several operators.
                    // Example: the map {3: 7, 4: 7, 5: 9} gives one group, key 7, holding
                    // operators 3 and 4.
                    IEnumerable<IGrouping<uint, KeyValuePair<uint, uint>>> dupliactes =
                    m_controller.OnlineControllerHandle.OPIDModuleIDMap.ToLookup(x => x.Value).Where(x => x.Count() > 1);

                    // Walks every operator in the target's operator-to-module map; the path
                    // modules are added in the map's enumeration order.
                    foreach (KeyValuePair<uint, uint> kvp in m_controller.OnlineControllerHandle.OPIDModuleIDMap)
                    {
                        opID = kvp.Key;

                        if (m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(opID))
                        {
                            // For an operator whose module id is shared, SwitchOperator is called
                            // with its id before the capability read below, which is passed the
                            // module id only.
                            if (dupliactes.Count() > 0)
                            {
                                foreach (IGrouping<uint, KeyValuePair<uint, uint>> dup in dupliactes)
                                {
                                    if (kvp.Value == dup.Key)
                                    {
                                        m_controller.OnlineControllerHandle.SwitchOperator(opID);
                                        break;
                                    }
                                }
                            }

                            // Only operators whose module appears in the RTC module list are
                            // placed on the graph; the others are skipped and the load goes on.
                            IModuleInfo modInfo = m_lstAllModulesInfo.FirstOrDefault(m => m.ModuleId == kvp.Value);
                            if (modInfo != null)
                            {
                                CapabilityData capData = new CapabilityData();
                                uint MID = 0;

                                // MID comes back from the target and becomes the fourth Capability
                                // argument. If the read fails, the operator is left off the path
                                // sub graph.
                                OBPMRESULT result = m_controller.OnlineControllerHandle.ReadCapabilityInfoRTC(modInfo.ModuleId, out capData, out MID);

                                if (result.Result == RESULT.SUCCESS)
                                {
                                    ObservableCollection<IStatistic> StatList = new ObservableCollection<IStatistic>();

                                    IModuleDefinition modDef = null;
                                    // The module definition is used only to name statistics.
                                    // Without it, or without a parameter whose name contains
                                    // Statistics in any letter case, the module gets an empty
                                    // statistics list.
                                    result = m_controller.GetModuleDefinition(modInfo.ModuleId, out modDef);

                                    if (result.Result == RESULT.SUCCESS && modDef != null)
                                    {
                                        IParamDefinition statParam =
                                            modDef.ParamDefinitions.FirstOrDefault(item =>
                                            item.ParamName.IndexOf("Statistics", StringComparison.OrdinalIgnoreCase) >= 0);

                                        if (statParam != null)
                                        {
                                            // Each element of the statistics parameter gives one
                                            // StatisticModel named after it, in element order. The
                                            // as cast yields null for an element that is not an
                                            // IConfigElement, and reading Name then throws into
                                            // the outer catch.
                                            foreach (IConfigurableElement eachElement in statParam.ElementsList)
                                            {
                                                IConfigElement ConfigElementObj = eachElement as IConfigElement;

                                                StatList.Add(new StatisticModel(ConfigElementObj.Name));
                                            }
                                        }
                                    }

                                    // The operator id and MID are narrowed to ushort here. The
                                    // instance id given is the operator id, which is what the
                                    // online callbacks match InstanceId against.
                                    Capability capInfo = new Capability(modInfo, (ushort)opID, 0, (ushort)MID, StatList);
                                    // The license flag comes from the capability read, not from
                                    // the module definition.
                                    capInfo.License = capData.HasLicense;
                                    PathSub.AddModuleData(capInfo);
                                }
                            }
                        }
                    }

                    // Each connection takes one of four shapes, decided by whether the masked
                    // source and sink ids are keys of OPIDModuleIDMap. If both are known, the link
                    // stays inside the path sub graph. Otherwise each unknown end becomes an
                    // endpoint module in sub graph 0 or 2, joined by a sub graph connection.
                    foreach (Kymera_ConnectionPlugin.structConnection con in m_controller.OnlineControllerHandle.OPIDConnectionMap.Values)
                    {
                        //mask out any source/sink Index info
                        ushort src_opid = (ushort)(con.Source & 0x5FC0);
                        // The upper mask keeps the operator part, and the lower six bits below are
                        // the terminal. Example: Source 0x4042 gives src_opid 0x4040 and src_term
                        // 0x0002.
                        ushort snk_opid = (ushort)(con.Snk & 0x5FC0);

                        //mask out any opID information on source/snk
                        ushort src_term = (ushort)(con.Source & 0x003F);
                        ushort snk_term = (ushort)(con.Snk & 0x003F);

                        ushort srcModID = 0;
                        ushort snkModID = 0;
                        ushort unityPort = 0;
                        ushort endPort = 0;
                        // The lookup uses the masked value, so a connection matches its operator
                        // whatever its terminal bits are.
                        bool bsrcExists = m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(src_opid);
                        if (bsrcExists)
                        {
                            srcModID = (ushort)m_controller.OnlineControllerHandle.OPIDModuleIDMap[src_opid];
                        }

                        bool bsnkExists = m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(snk_opid);
                        if (bsnkExists)
                        {
                            snkModID = (ushort)m_controller.OnlineControllerHandle.OPIDModuleIDMap[snk_opid];
                        }

                        if (bsrcExists && bsnkExists)
                        {
                            // Both ends are operators, so the connection stays inside the path sub
                            // graph, carrying module, operator and terminal for each side.
                            ModuleConnectionInfo modConnInfo = new ModuleConnectionInfo(srcModID, src_opid, src_term, snkModID, snk_opid, snk_term);
                            PathSub.AddModuleConnection(modConnInfo);
                        }
                        else if (!bsrcExists && bsnkExists)
                        {
                            //add Unity module in src subgraph
                            obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData modInfo = CreateModuleFromEndpointID(con.Source, true, srcSub, out endPort);
                            // The endpoint module is looked up with the unmasked Source in
                            // EPIDTermMap. The endpoint side is sub graph 0 with instance 0 and
                            // the endpoint's terminal number; the operator side is sub graph 1
                            // with its masked id and terminal.
                            SubGraphConnectionInfo sgConnInfo = new SubGraphConnectionInfo(0, modInfo.ModuleId, 0, endPort, 1, snkModID, snk_opid, snk_term);
                            ucgd.AddSubGraphConnectionData(sgConnInfo);
                        }
                        else if (bsrcExists && !bsnkExists)
                        {
                            //add Unity module in snk subgraph
                            obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData modInfo = CreateModuleFromEndpointID(con.Snk, false, SnkSub, out unityPort);
                            // Mirror case: a path operator in sub graph 1 feeds an endpoint module
                            // in sub graph 2, with instance 1 on the endpoint side.
                            SubGraphConnectionInfo sgConnInfo = new SubGraphConnectionInfo(1, srcModID, src_opid, src_term, 2, modInfo.ModuleId, 1, unityPort);
                            ucgd.AddSubGraphConnectionData(sgConnInfo);
                        }
                        else
                        {
                            // Neither end is an operator, so endpoint modules are created or
                            // reused on both sides and joined directly from sub graph 0 to sub
                            // graph 2.
                            obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData modInfoSrc = CreateModuleFromEndpointID(con.Source, true, srcSub, out endPort);
                            obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData modInfoSnk = CreateModuleFromEndpointID(con.Snk, false, SnkSub, out unityPort);
                            SubGraphConnectionInfo sgConnInfo = new SubGraphConnectionInfo(0, modInfoSrc.ModuleId, 0, endPort, 2, modInfoSnk.ModuleId, 1, unityPort);
                            ucgd.AddSubGraphConnectionData(sgConnInfo);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Caught here, so the constructor and the connection-change handler carry on with
                // a partly filled graph.
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Failed to load Graph information" + e.ToString(), new string[]{});
            }
        }

        /// <summary>
        /// Finds or makes the endpoint module for an endpoint id. The module id is the terminal's
        /// usEndType, so all endpoints of one type in a sub graph share one module, each reached
        /// through its own port number returned in endPort. When the id is not in EPIDTermMap, the
        /// result is null and endPort is 0; the callers in LoadGraphData then read ModuleId from
        /// null, which throws into their catch.
        /// </summary>
        private obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData CreateModuleFromEndpointID(ushort opid, bool bSrc, ISubGraphData sg, out ushort endPort)
        {
            endPort = 0;
            obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData res = null;
            if (m_controller.OnlineControllerHandle.EPIDTermMap.ContainsKey(opid))
            {
                Kymera_ConnectionPlugin.structTerminal t = m_controller.OnlineControllerHandle.EPIDTermMap[opid];
                // The reuse check looks only within the given sub graph, so a source and a sink of
                // the same type become two modules, one in each endpoint sub graph.
                res = (sg.ModuleList.FirstOrDefault(m => m.ModuleId == t.usEndType));
                if (res == null)
                {
                    List<IPort> inPortList = new List<IPort>();
                    List<IPort> outPortList = new List<IPort>();
                    // Four ports, numbered and named 0 to 3, are built for one side; the other
                    // port list stays empty.
                    for (ushort i = 0; i < 4; ++i)
                    {
                        inPortList.Add(new Port(i, i.ToString()));
                    }

                    ObservableCollection<IStatistic> epList = new ObservableCollection<IStatistic>();

                    // For a source the empty list comes first and the four ports second; for a
                    // sink the order is reversed. The second argument is 0 for a source and 1 for
                    // a sink.
                    if (bSrc)
                    {
                        res = new Capability(t.usEndType, 0, t.usEndType, t.szTermName, 0, outPortList, inPortList, epList);
                    }
                    else
                    {
                        res = new Capability(t.usEndType, 1, t.usEndType, t.szTermName, 0, inPortList, outPortList, epList);
                    }
                    ((SubGraphData)sg).AddModuleData((ModuleData)res);
                }
                // Set whether the module was found or created, so every endpoint sharing a module
                // keeps its own port.
                endPort = t.usTermNum;
            }
            return res;
        }

        #region IGraphEditorHost implementation

        /// <summary>
        /// Any mode other than offline reports the connected device name from the online
        /// controller; the result is success in every case.
        /// </summary>
        public GEResult GetDeviceName(uint deviceId, out string deviceName)
        {
            deviceName = "UNKNOWN";

            if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                deviceName = m_controller.OnlineControllerHandle.ConnDevicename;
            }
            else
            {
                deviceName = "OFFLINE";
            }

            return new GEResult();
        }

        /// <summary>
        /// Reads capability info from the target or, offline, with an empty implementation path.
        /// The name is copied out even when the read fails, so on error it holds whatever the
        /// returned CapabilityData carries.
        /// </summary>
        public GEResult GetModuleName(uint moduleID, out string moduleName)
        {
            OBPMRESULT err;

            CapabilityData capData = new CapabilityData();
            string implPath = "";
            uint MID = 0;
            if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                err = m_controller.OnlineControllerHandle.ReadCapabilityInfoRTC(moduleID, out capData, out MID);
            }
            else
            {
                err = m_controller.OfflineControllerHandle.ReadCapabilityInfo(moduleID, implPath, out capData);
            }
            
            moduleName = capData.CapabilityName;

            if (err.Result == RESULT.SUCCESS)
            {
                return new GEResult();
            }
            else
            {
                return new GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR,
                                    GEResult.ERROR_CODE.UNKNOWN,
                                    "Failed GraphEditorHost.GetModuleName");
            }
        }

        /// <summary>
        /// Returns the host's own list rather than a copy, so the caller sees the clear and refill
        /// done on a connection change.
        /// </summary>
        public GEResult GetUseCaseList(uint deviceId, out IList<IUsecaseInfo> usecasesList)
        {
            GEResult result = new GEResult();
            usecasesList = m_usecasesList;

            return result;
        }

        /// <summary>
        /// Online, the answer is use case 0 whatever usecaseId is asked for. Offline, an unknown id
        /// falls back to use case 1, the one the constructor creates.
        /// </summary>
        public GEResult GetUseCaseGraphData(uint deviceId, uint usecaseId, out IUseCaseGraphData usecaseGraphData)
        {
            //Since Onlines use case are not available. Hence for time being we will show
            //only one usecase which is Default usecase
            usecaseGraphData = null;

            if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                usecaseGraphData = m_dictUsecaseGraphData[0];
            }
            else if (m_dictUsecaseGraphData != null && m_dictUsecaseGraphData.ContainsKey(usecaseId))
            {
                usecaseGraphData = m_dictUsecaseGraphData[usecaseId];
            }
            else
            {
                usecaseGraphData = m_dictUsecaseGraphData[1];
            }

            if (usecaseGraphData != null)
            {
                return new GEResult();
            }
            else
            {
                return new GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR,
                                    GEResult.ERROR_CODE.UNKNOWN,
                                    "Failed GraphEditorHost.GetModuleName");
            }

        }

        /// <summary>
        /// Reads the module's current calibration data, then its capability info for the name and
        /// operator id, and asks the calibration view manager for a view. In online modes the view
        /// is registered by operator id so that statistics can reach it, and the id is added to the
        /// controller's OPIDList; CalWindowClosedEventArgs undoes both.
        /// </summary>
        public FPResult GetCalibrationView(CALIBRATION_MODE mode,
                                           uint moduleId,
                                           uint instaceId,
                                           out ICalViewControl calViewControl)
        {
            FPResult result = new FPResult();
            obviro.mm.avt.FeaturePlugin.IModuleData modData = null;
            OBPMRESULT err = new OBPMRESULT();
            calViewControl = null;
            try
            {
                if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
                {
                    err = m_controller.OfflineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.CURRENT, out modData);
                }
                else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                {
                    if (m_controller.CalibrationMode != CALMODE.CM_RTCRTM)
                    {
                        err = m_controller.OnlineControllerHandle.GetCalibrationDataRTC(moduleId, CALIBDATATYPE.CURRENT, out modData);
                    }
                    else
                    {
                        err = m_controller.OnlineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.CURRENT, out modData);
                    }
                }

                // If data was read but err reports failure, no view is built and the result stays
                // the default FPResult created above.
                if (modData != null && err.Result == RESULT.SUCCESS)
                {
                    CapabilityData data = new CapabilityData();
                    string strEmptyPath = "";
                    uint mid = 0;
                    if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
                    {
                        err = m_controller.OnlineControllerHandle.ReadCapabilityInfoRTC(moduleId, out data, out mid);
                    }
                    else
                    {
                        err = m_controller.OfflineControllerHandle.ReadCapabilityInfo(moduleId, strEmptyPath, out data);
                    }

                    // The table index holds only the module id.
                    Dictionary<CALTABLE_INDEX, uint> hashIndexToValue = new Dictionary<CALTABLE_INDEX, uint>
                    {
                        {CALTABLE_INDEX.MODULE, moduleId}
                    };

                    // The caller's mode is overridden only for plain online; for other controller
                    // modes the mode passed in is kept.
                    if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                        mode = CALIBRATION_MODE.CM_ONLINE;

                    ICalViewDataContext calViewDataContext = new obviro.mm.avt.OBPM.Controller.CalibrationViewDataContext
                        (data.CapabilityName, mode);
                    err = m_controller.CalibrationViewManager.GetCalibrationView
                        (DSP_TYPE.ADSP, calViewDataContext, hashIndexToValue,data.OPID, modData,
                        out calViewControl, ECALIBRATIOVIEWACTION.UPDATE);

                    if (m_controller.CalibrationMode == CALMODE.CM_ONLINE || m_controller.CalibrationMode == CALMODE.CM_RTCRTM)
                    {
                        // Dictionary.Add throws if a view for the same operator id is still
                        // registered. The catch below logs that, and calViewControl has already
                        // been set by then.
                        m_mapOPIDCalConfControl.Add(data.OPID, calViewControl as IConfigurableCalViewControl);

                        m_controller.OnlineControllerHandle.OPIDList.Add(data.OPID); 
                    }
                }
                else if (modData == null)
                {
                    // With no calibration data, the caller gets INVALID_INPUT_DATA and the user
                    // sees a message box naming the module id.
                    result = new FPResult(obviro.mm.avt.FeaturePlugin.FPResult.RESULT_TYPE.ERROR,
                                            FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                            "No Parameters to tune for capability ID " + moduleId.ToString());
                    MessageBox.Show("No Parameters to tune for capability ID " + moduleId.ToString());
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged, and the method returns whatever result held at that
                // point.
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "ShowCalibrationView fails = " + e.Message, new string[] {  });
            }
            return result;

        }

        /// <summary>
        /// Returns the module's current payloads keyed by parameter id, read through the offline
        /// controller or, for plain online, through the RTC read. For any mode not handled, or on a
        /// failed read, PID_DataMap stays null and the result carries ERROR.
        /// </summary>
        public GEResult GetData(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            GEResult result = new GEResult();
            OBPMRESULT err = new OBPMRESULT();

            PID_DataMap = null;
            obviro.mm.avt.FeaturePlugin.IModuleData modData = null;

            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {

               err = m_controller.OfflineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.CURRENT, out modData);
            }
            else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
            {
                if (m_controller.CalibrationMode != CALMODE.CM_RTCRTM)
                {
                    err = m_controller.OnlineControllerHandle.GetCalibrationDataRTC(moduleId, CALIBDATATYPE.CURRENT, out modData);
                }
                else
                {
                    err = m_controller.OnlineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.CURRENT, out modData);
                }
            }

            if (modData != null && err.Result == RESULT.SUCCESS)
            {
                Dictionary<uint, byte[]> retDictInner = null;
                // The map is passed on to the caller exactly as GetAllPIDData returns it.
                modData.GetAllPIDData(out retDictInner);
                PID_DataMap = retDictInner;
            }
            else
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Failed GraphEditorHost.GetData");
            }
            return result;
        }

        /// <summary>
        /// Same flow as GetData, but it reads the DEFAULT data type, so it yields the module's
        /// default payloads.
        /// </summary>
        public GEResult GetDefaults(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            GEResult result = new GEResult();
            OBPMRESULT err = new OBPMRESULT();
            PID_DataMap = null;
            obviro.mm.avt.FeaturePlugin.IModuleData modData = null;
            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                err = m_controller.OfflineControllerHandle.GetCalibrationData(moduleId,CALIBDATATYPE.DEFAULT, out modData);
            }
            else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
            {
                if (m_controller.CalibrationMode != CALMODE.CM_RTCRTM)
                {
                    err = m_controller.OnlineControllerHandle.GetCalibrationDataRTC(moduleId, CALIBDATATYPE.DEFAULT, out modData);
                }
                else
                {
                    err = m_controller.OnlineControllerHandle.GetCalibrationData(moduleId, CALIBDATATYPE.DEFAULT, out modData);
                }
            }

            if (modData != null && err.Result == RESULT.SUCCESS)
            {
                Dictionary<uint, byte[]> retDictInner = null;
                modData.GetAllPIDData(out retDictInner);
                PID_DataMap = retDictInner;
            }
            else
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Failed GraphEditorHost.GetDefaults");
            }
            return result;
        }

        /// <summary>
        /// Wraps the payload map in a controller ModuleData and writes it for the module. Unlike
        /// the getters, the target is picked by whether OnlineControllerHandle is null, not by
        /// calibration mode.
        /// </summary>
        public GEResult SetData(uint moduleId, uint instanceId, Dictionary<uint, byte[]> PID_DataMap, bool CreateIfNotExists = false)
        {
            GEResult result = new GEResult();
            OBPMRESULT err;

            obviro.mm.avt.FeaturePlugin.IModuleData modData = new obviro.mm.avt.OBPM.Controller.ModuleData(PID_DataMap);

            if (modData != null)
            {
                // The index table holds only the module id, which is read straight back for the
                // write calls.
                Dictionary<CALTABLE_INDEX, uint> hashIndexToValue = new Dictionary<CALTABLE_INDEX, uint>
                {
                    {CALTABLE_INDEX.MODULE, moduleId}
                };

                IOnlineController OnlineHanlde = m_controller.OnlineControllerHandle;
                //Online
                if (OnlineHanlde != null)
                {
                    err = m_controller.OnlineControllerHandle.SetCalibrationDataRTC(hashIndexToValue[CALTABLE_INDEX.MODULE], modData);
                }
                else//offline
                {
                    err = m_controller.OfflineControllerHandle.SetCalibrationData(hashIndexToValue[CALTABLE_INDEX.MODULE], modData);
                }

                // Only a failed write changes the result; on success the default GEResult is
                // returned.
                if (err.Result != RESULT.SUCCESS)
                {
                    result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Failed GraphEditorHost.SetData");
                }
            }
            return result;
        }

        /// <summary>
        /// Online, the list is fetched from the target only while the cached list is empty;
        /// otherwise the cached list is returned and err keeps the value from the constructor call
        /// above. Offline, the controller is asked every time.
        /// </summary>
        public GEResult GetSupportedModuleList(out IList<IModuleInfo> moduleList)
        {
            OBPMRESULT err = new OBPMRESULT();
            if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                if(m_lstAllModulesInfo.Count < 1)
                    err = m_controller.OnlineControllerHandle.GetModuleListRTC(out m_lstAllModulesInfo);
                moduleList = m_lstAllModulesInfo;
            }
            else
            {
                err = m_controller.OfflineControllerHandle.GetModuleList(out moduleList);
            }
            
            if (err.Result == RESULT.SUCCESS)
            {
                return new GEResult();
            }
            else
            {
                return new GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR,
                                    GEResult.ERROR_CODE.UNKNOWN,
                                    "Failed GraphEditorHost.GetModuleName");
            }

        }

        /// <summary>
        /// Reports the call as unsupported, with ERROR and a null list; GetInstanceIdsInUse,
        /// AddUsecaseData and UpdateUsecaseData below follow the same pattern.
        /// </summary>
        public GEResult GetDeviceCombinationsForMid(uint moduleId, uint instanceId,
            out List<IDeviceUsecaseSgtInfo> deviceUsecaseSgtList)
        {
            GEResult result = new GEResult(GEResult.RESULT_TYPE.ERROR,
                                GEResult.ERROR_CODE.UNKNOWN,
                                "GraphEditorHost.GetDeviceCombinationsForMid unsupported");
            deviceUsecaseSgtList = null;
            return result;
        }

        public GEResult GetInstanceIdsInUse(uint moduleId, out List<uint> instanceIdList)
        {
            GEResult result = new GEResult(GEResult.RESULT_TYPE.ERROR,
                                GEResult.ERROR_CODE.UNKNOWN,
                                "GraphEditorHost.GetInstanceIdsInUse unsupported");
            instanceIdList = null;
            return result;
        }

        /// <summary>
        /// Returns success without storing the bytes anywhere.
        /// </summary>
        public GEResult SetCalViewUIPersistData(uint moduleId, uint instanceId, byte[] calViewUiPersistDataBytes)
        {
            GEResult result = new GEResult();
            return result;
        }

        public GEResult AddUsecaseData(uint deviceId,
                                       IUseCaseGraphData usecase,
                                       Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping)
        {
            GEResult result = new GEResult(GEResult.RESULT_TYPE.ERROR,
                                GEResult.ERROR_CODE.UNKNOWN,
                                "GraphEditorHost.AddUsecaseData unsupported");
            return result;
        }

        public GEResult UpdateUsecaseData(uint deviceId,
                                          IUseCaseGraphData refUsecase,
                                          IUseCaseGraphData targetUsecase,
                                          Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping)
        {
            GEResult result = new GEResult(GEResult.RESULT_TYPE.ERROR,
                                GEResult.ERROR_CODE.UNKNOWN,
                                "GraphEditorHost.UpdateUsecaseData unsupported");
            return result;
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Forwards the editor's notification to OnGraphModified unchanged.
        /// </summary>
        public void OBPMGraphEditorHost_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            OnGraphModified(e);
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Answers editor notifications by filling in the event args. Every structural edit
        /// (module, module connection, sub graph connection, instance id, meta data) is refused
        /// with its flag false and a message that depends on the mode. A selection enables the
        /// menus and records which module the online callbacks update, and a closed calibration
        /// window unregisters its view.
        /// </summary>
        internal void OnGraphModified(BaseGraphModifiedEventArgs e)
        {
            bool isModified = false;
            string errorString = "";
            if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
            {
                isModified = false;
                errorString = "Graph cannot be modified while online (functionality not yet implemented)";
            }
            else
            {
                isModified = false;
                errorString = "Graph modifications will not be saved while offline (functionality not yet implemented)";
            }

            if (e is ModuleAddedEventArgs)
            {
                ModuleAddedEventArgs args = (ModuleAddedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsAdded = isModified;
            }
            else if (e is ModuleDeletedEventArgs)
            {
                ModuleDeletedEventArgs args = (ModuleDeletedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsDeleted = isModified;
            }
            else if (e is ModuleConnectionAddedEventArgs)
            {
                ModuleConnectionAddedEventArgs args = (ModuleConnectionAddedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsAdded = isModified;
            }
            else if (e is ModuleConnectionDeletedEventArgs)
            {
                ModuleConnectionDeletedEventArgs args = (ModuleConnectionDeletedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsDeleted = isModified;
            }
            else if (e is SubGraphConnectionAddedEventArgs)
            {
                SubGraphConnectionAddedEventArgs args = (SubGraphConnectionAddedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsAdded = isModified;
            }
            else if (e is SubGraphConnectionDeletedEventArgs)
            {
                SubGraphConnectionDeletedEventArgs args = (SubGraphConnectionDeletedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsDeleted = isModified;
            }
            else if (e is InstanceIdModifiedEventArgs)
            {
                InstanceIdModifiedEventArgs args = (InstanceIdModifiedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsModified = isModified;
            }
            else if (e is MetaDataModifiedEventArgs)
            {
                MetaDataModifiedEventArgs args = (MetaDataModifiedEventArgs)e;
                args.ErrorMessage = errorString;
                args.IsModified = isModified;
            }
            else if (e is ModuleSelectedEventArgs)
            {
                ModuleSelectedEventArgs args = (ModuleSelectedEventArgs)e;

                // Each delegate is checked for null because invoking a delegate with no
                // subscribers would throw.
                if (mEventEnablePersistenceMenu != null)
                {
                    mEventEnablePersistenceMenu(true);
                }

                if (mEventEnableUseDefaultParam != null)
                {
                    mEventEnableUseDefaultParam(true);
                }
                
                if (mEventEnableWritePersistenceSubMenus != null)
                {
                    mEventEnableWritePersistenceSubMenus(true,true);
                }

                if (mEventEnableMenuControls != null)
                {
                    mEventEnableMenuControls();
                }
                // From here on, the MCPS, heap and MIPS callbacks update the module with this
                // instance id.
                m_moduleID = args.ModuleId;
                m_operatorID = args.InstanceId;

            }
            else if (e is CalWindowClosedEventArgs)
            {
                CalWindowClosedEventArgs args = (CalWindowClosedEventArgs)e;
                // Dictionary.Remove returns false for a missing key, so a window closed without a
                // registered view does not throw here.
                m_mapOPIDCalConfControl.Remove(args.InstanceID);
                if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
                {
                    m_controller.OnlineControllerHandle.OPIDList.Remove(args.InstanceID);
                }
            }
            else
            {
                // Any other args type is not handled and gets only an error message.
                e.ErrorMessage = "Unknown type!";
            }
        }

        /// <summary>
        /// Call back function to be called by Online Controller on event of update of MCPS and Free MCPS for the selected node
        /// </summary>
        /// <param name="mcps"></param>
        /// <param name="free"></param>
        void OnlineControllerHandle_OnUpdateMCPS(double mcps, double free)
        {
            // The tab is checked before dispatching, to skip the work while the graph view is
            // hidden, and again inside the queued action, because the tab can change before the
            // action runs.
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                 return;

            try
            {
                // The update is queued on the application's UI dispatcher at Background priority,
                // so the Capability change happens on the UI thread. This try covers only the
                // queuing; exceptions inside the action are raised later on the dispatcher,
                // outside this catch.
                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                    {
                        if (m_controller.TabViewType == obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                        {
                            IUseCaseGraphData ucd1 = this.m_dictUsecaseGraphData[0];
                            ISubGraphData sg1 = ucd1.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 1);
                            // Only the selected operator's module in the path sub graph is
                            // updated. Before any selection m_operatorID is 0, and it matches only
                            // a module whose instance id is 0.
                            Capability com = sg1.ModuleList.FirstOrDefault(c => c.InstanceId == m_operatorID) as Capability;
                            if (com != null)
                            {
                                MCPS mcps1 = new MCPS(mcps, free);
                                com.MCPS = mcps1;
                            }
                        }

                        return;
                    }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MCPSMemory Update: " + e.ToString(), new string[] { });
            }
        }


        void OnlineControllerHandle_OnUpdateHeap(int hCur, int hSize, int hMin,
            int pCur, int pSize, int pMin)
        {
            // Same flow as the MCPS handler, building a Heap from the six values passed in.
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                return;

            try
            {

                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                    {
                        if (m_controller.TabViewType == obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                        {
                            IUseCaseGraphData ucd1 = this.m_dictUsecaseGraphData[0];

                            ISubGraphData sg1 = ucd1.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 1);
                            // The path sub graph is checked for null here before its modules are
                            // searched.
                            if (sg1 != null)
                            {
                                Capability com = sg1.ModuleList.FirstOrDefault(c => c.InstanceId == m_operatorID) as Capability;
                                if (com != null)
                                {
                                    Heap heap1 = new Heap(hCur, hSize, hMin,
            pCur, pSize, pMin);
                                    com.Heap = heap1;
                                }
                            }
                        }
                        return;
                    }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MCPSMemory Update: " + e.ToString(), new string[] { });
            }
        }

        /// <summary>
        /// Call back function to be called by Online Controller on event of update of MIPS and Memory for the selected node
        /// </summary>
        /// <param name="strMIPSMemory"></param>
        void OnlineControllerHandle_OnUpdateMIPSMemory(string strMIPSMemory)
        {
            // Same flow again, storing the text as given on the selected module.
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                return;

            try
            {
                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                    {
                        if (m_controller.TabViewType == obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                        {
                            IUseCaseGraphData ucd1 = this.m_dictUsecaseGraphData[0];
                            ISubGraphData sg1 = ucd1.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 1);
                            Capability com = sg1.ModuleList.FirstOrDefault(c => c.InstanceId == m_operatorID) as Capability;
                            if (com != null)
                            {
                                com.MIPSMemory = strMIPSMemory;
                            }
                        }

                        return;
                    }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MCPSMemory Update: " + e.ToString(), new string[] { });
            }
        }

        /// <summary>
        /// Call back function to be called by Online Controller on event of update of Statistics for the selected node
        /// </summary>
        /// <param name="statInterfaceID"></param>
        /// <param name="statData"></param>
        void OnlineControllerHandle_OnUpdateStatistics(uint statInterfaceID, byte[] statData)
        {
            // Unlike the other updates, this one is routed by statistics interface id rather than
            // by the selected module, so it can reach any operator's module and any open
            // calibration view.
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW)
                return;

            try
            {
                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                {
                    if (m_controller.TabViewType == obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW && m_ObjLockCalibViewUpdate == true)
                    {
                        // The operator is the key of the first OPIDStatisticsDataMap entry whose
                        // ID equals statInterfaceID. With no match, FirstOrDefault gives a default
                        // pair and opID is 0.
                        uint opID = m_controller.OnlineControllerHandle.OPIDStatisticsDataMap.FirstOrDefault(x => x.Value.ID == statInterfaceID).Key;
                        IUseCaseGraphData ucd1 = this.m_dictUsecaseGraphData[0];
                        ISubGraphData sg1 = ucd1.SubGraphsList.FirstOrDefault(X => X.SubGraphId == 1);
                        // com is null when no path module has that instance id; the module rows
                        // are then skipped and only an open calibration view is refreshed.
                        Capability com = sg1.ModuleList.FirstOrDefault(c => c.InstanceId == opID) as Capability;
                        if (com != null)
                        {
                            com.UpdateStatistics(statData);
                        }

                        /*-------- Refresh the open calibration view of this operator with the new statistics --------*/
                        obviro.mm.avt.FeaturePlugin.IModuleData modData = new obviro.mm.avt.OBPM.Controller.ModuleData(new Dictionary<uint, byte[]> { { statInterfaceID, statData } });
                        // The payload is a one-entry map, {statInterfaceID: statData}, so the view
                        // receives only that entry.
                        if (modData != null)
                        {
                            // A view is refreshed only if GetCalibrationView registered one for
                            // this operator and it has not been closed since.
                            if (m_mapOPIDCalConfControl.ContainsKey(opID))
                            {
                                IConfigurableCalViewControl calViewControl = m_mapOPIDCalConfControl[opID];
                                if (calViewControl != null)
                                {
                                    calViewControl.RefreshPayloadToView(modData);
                                }
                            }
                        }
                    }

                    return;
                }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MIPSMemory Update: " + e.ToString(), new string[] { });
            }
        }

        /// <summary>
        /// Rebuilds the online graph after the target's connection changes. The current operator
        /// and its module id are captured first, and statistics monitoring is paused if it is
        /// running. The use cases are then cleared, use case 0 is recreated and reloaded, and
        /// subscribers are told; monitoring resumes only if it had been on.
        /// </summary>
        void OnlineControllerHandle_OnConnChanged()
        {
            try
            {
                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                    {
                        // Read before the rebuild, so subscribers get the operator that was
                        // current when the change was handled.
                        uint opID = m_controller.OnlineControllerHandle.GetCurOperatorID();
                        uint MID = 0;
                        if (m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(opID))
                        {
                            MID = m_controller.OnlineControllerHandle.OPIDModuleIDMap[opID];
                        }

                        bool procStat = m_controller.OnlineControllerHandle.GetMonitorStatisticStatus();
                        if (procStat == true)
                        {
                            m_controller.OnlineControllerHandle.MonitorStatistics(false);
                        }

                        // Clearing both collections keeps them in step and frees key 0 for the
                        // CreateUseCaseData call that follows.
                        m_usecasesList.Clear();
                        m_dictUsecaseGraphData.Clear();
                        UseCaseGraphData ucgd = CreateUseCaseData(0, "ONLINE");

                        LoadGraphData(ucgd);

                        if (mOnOnlineGraphEditorConnChanged != null)
                        {
                            mOnOnlineGraphEditorConnChanged(MID, opID);
                        }

                        // procStat was read before the rebuild, so monitoring returns to its
                        // earlier state rather than being switched on in every case.
                        if (procStat == true)
                        {
                            m_controller.OnlineControllerHandle.MonitorStatistics(true);
                        }

                        return;
                    }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during Updating Operators change information: " + e.ToString(), new string[] { });
            }
        }

        void OnlineControllerHandle_OnShowCapabilityView(string strOperatorID)
        {
        }       

        /// <summary>
        /// Logs a device-not-ready error to the main log control from the UI dispatcher; the outer
        /// catch covers only the queuing.
        /// </summary>
        void OnlineControllerHandle_TargetNotReady(bool bReady)
        {
            try
            {
                Dispatcher curDisp = Application.Current.Dispatcher;
                curDisp.BeginInvoke(new Action(() =>
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Device Not Ready", new string[] { Logger.Instance.MainLogControlId });
                        return;
                    }), DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during Target Disconnection: " + e.ToString(), new string[] { });
            }
           
        }
        #endregion

    }
}

/*
 * Serves as the shared base for use-case controls that draw calibration topologies as graphs of
 * module nodes and let the user edit the data behind each node. A graph is built by finding a
 * topology id in device properties or in the global properties, fetching that topology definition
 * from the controller, and turning each module into a rectangular node with one input port and one
 * output port, chained in sequence order. SetModuleTopologyBlock then fills a node with a topology
 * block. Edits to that block come back through TopViewBlockDataModified, which writes them per
 * parameter id, online when in RTC mode. Index positions and module data are fetched through
 * events that a host must subscribe to, and m_midPidMap collects parameter ids per module and
 * instance across calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using obviro.mm.avt.QACT.Model;
using System;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Security.Cryptography;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using FlowDirection = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
	/// <summary>
	/// class BaseUseCaseCtrl define the base class of the derived UseCaseControl classes
	/// </summary>
	internal class BaseUseCaseCtrl : UserControl, IUseCaseUserControl
	{
        #region SERVICE ID DECLARATIONS

        protected const uint SERVICE_ID_ADSP_VSM = 5;
        protected const uint SERVICE_ID_ADSP_VPM = 6;
        protected const uint SERVICE_ID_ADSP_ASM = 7;
        protected const uint SERVICE_ID_ADSP_ADM = 8;
        #endregion

        /// <summary>
        /// Passed as the tag on every log message written by this class, so its errors can be told
        /// apart in the shared logger.
        /// </summary>
        private const string _TAG = "BaseUseCaseCtrl";

		/// <summary>
		/// dataContext defines DB view context
		/// </summary>
		protected DBViewContext m_viewContext;

        /// <summary>
        /// Every navpane, graph and data method here calls through this controller, so it must be
        /// set before any of them runs.
        /// </summary>
        protected IBaseController m_controller;

		/// <summary>
		/// viewType defines view type/ use case id - VOICE, AUDIO, SOURCETRACKING etc
		/// </summary>
		protected VIEW_TYPE m_viewType;

		/// <summary>
		/// layoutInfo defines information about the graph control view like topology block size etc
		/// </summary>
		protected ViewLayoutInfo m_layoutInfo;

        protected PrimaryIndices m_primaryIndices;

        /// <summary>
        /// Passed to the calibration view manager each time a topology block is built, so a change
        /// takes effect only for blocks built after it.
        /// </summary>
        protected bool m_isInstanceIdDisplayed;

        public bool IsInstanceIdDisplayed
        {
            get { return m_isInstanceIdDisplayed; }
            set { m_isInstanceIdDisplayed = value; }
        }

        /// <summary>
        /// dictionary to hold (MID, PID) mapping
        /// </summary>
        protected Dictionary<KeyValuePair<uint, uint?>, List<uint>> m_midPidMap = new Dictionary<KeyValuePair<uint, uint?>, List<uint>>();

        /// <summary>
        /// BaseUseCaseCtrl constructor
        /// </summary>
        /// <param name="viewContext">DB view context</param>
        /// <param name="controller">Controller</param>
        /// <param name="type">View type / use case Id</param>
        public BaseUseCaseCtrl(DBViewContext viewContext, IBaseController controller, VIEW_TYPE type)
        {
            // The constructor only stores the references it is given and checks none of them; a
            // null controller shows up at the first controller call, not here.
            m_viewContext = viewContext;
            m_controller = controller;
            m_viewType = type;
        }

		/// <summary>
		/// Virtual method to see the preview window
		/// </summary>
		/// <param name="showPreviewWindow">bool value to activate preview window</param>
		/// <returns>status</returns>
		public virtual bool TogglePreviewWindow(bool showPreviewWindow){
            // The base version throws NotImplementedException, so each concrete use case that can
            // be asked to toggle its preview must override this.
            throw new System.NotImplementedException();
		}

		/// <summary>
		/// Refresh the DrawingCanvas graph control with the device and apptype selected by the user in the combo box.
		/// </summary>
		/// <param name="comboBoxItemVal">Device and apptype value from the combo box</param>
		/// <returns>status</returns>
		public virtual bool Refresh(ComboBoxItemVal comboBoxItemVal)
		{
            // As with the other base virtuals here, calling this without an override throws, so
            // derived controls supply the real refresh logic.
            throw new System.NotImplementedException();
		}

        /// <summary>
        /// Refresh RTC DrawingCanvas graph control with the device and apptype selected by the user in the combo box.
        /// </summary>
        /// <param name="comboBoxItemVal">Device and apptype value from the combo box</param>
        /// <returns>status</returns>
        public virtual bool RefreshRtc(ComboBoxItemVal comboBoxItemVal)
        {
            throw new System.NotImplementedException();
        }

		/// <summary>
		/// RefreshTopologyBlock refersh the topology graph and get data. This function to be called to update the 
		/// topology view based on navigation pane selection/index/device switch.
		/// </summary>
		/// <param name="datacontext"></param>
		public virtual void RefreshTopologyBlock(CalViewDataContext datacontext){
            throw new System.NotImplementedException();
		}

        public virtual void RefreshRtcTopologyBlock(CalViewDataContext datacontext)
        {
            throw new System.NotImplementedException();
        }

		/// <summary>
		/// Checks whether the present use case is the active use case based on index chage (tableId can change index)
		/// </summary>
		/// <param name="datacontext"></param>
		/// <returns></returns>
		public virtual bool IsActiveCalView(CalViewDataContext datacontext)
		{
            throw new System.NotImplementedException();
		}

        /// <summary>
        /// Checks whether the present use case is the active use case based on index chage (tableId can change index)
        /// </summary>
        /// <param name="datacontext"></param>
        /// <returns></returns>
        protected bool IsActiveCalViewRtc(CalViewDataContext datacontext, ContentControl contentGraphControl, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            // Starts as true and is cleared by the first non-module, non-instance index in the
            // incoming context that is missing from selectedIndices or differs from it. Module and
            // instance are not compared here, because one view holds many modules; they are
            // matched against the graph nodes below instead. Example: context {DEVICE:1,
            // MODULE:0x100} against selected {DEVICE:1} passes this loop and goes on to the node
            // search.
            bool isActiveCalView = true;
            // The cast throws if the content holds some other type; empty content gives a null
            // graphControl, and the method then returns false.
            var graphControl = (GraphControl)contentGraphControl.Content;

            foreach (TABLE_INDEX t in datacontext.SelectedIndicesWithoutPID.Keys)
            {
                if (t == TABLE_INDEX.MODULE ||
                    t == TABLE_INDEX.INSTANCE)
                    continue;

                //check the index key-value pair with the indices list in the active use case
                if (selectedIndices.ContainsKey(t))
                {
                    if (datacontext.SelectedIndicesWithoutPID[t] != selectedIndices[t])
                    {
                        isActiveCalView = false;
                        break;
                    }
                }
                else
                {
                    isActiveCalView = false;
                    break;
                }
            }

            if (isActiveCalView)
            {
                // The module index is read without a key check, so once the other indices match,
                // the context must contain TABLE_INDEX.MODULE.
                uint newModServiceId = datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE];
                //compare instanceid's too
                ushort? newInstId = null;
                // With no INSTANCE entry, newInstId stays null and the comparison below is made
                // against null instead of against a real instance id.
                if (datacontext.SelectedIndicesWithoutPID.ContainsKey(TABLE_INDEX.INSTANCE))
                    newInstId = (ushort)datacontext.SelectedIndicesWithoutPID[TABLE_INDEX.INSTANCE];
                if (graphControl != null)
                {
                    foreach (var item in graphControl.Nodes)
                    {
                        // Node tags are cast to IModuleDescription, which is how
                        // CreateGraphDefinition tags them; a node tagged with any other type makes
                        // the cast throw.
                        IModuleDescription moduleDescription = (IModuleDescription)item.Tag;
                        if (newModServiceId == moduleDescription.ModuleId)
                        {
                            if (moduleDescription.InstanceId == newInstId)
                                return true;
                        }
                    }
                }            
            }

            // Reached when an index differs or is missing, when there is no graph control, or when
            // no node matches both the module id and the instance id.
            return false;
        }

        #region NAVPANE RELATED FUNCTIONS

        /// <summary>
        /// Finds the topology id in the device's voice topology for VSM and VPM, or in its AFE
        /// topology for AFE_V2 and AFE_V3, then builds the graph and sets its direction. For any
        /// other area topologyId stays 0, and a graph is still requested for that id.
        /// </summary>
        internal bool GetGraphDefinition(uint devId, AREA area, out uint topologyId, out IGraphInfo graphDef)
        {
            topologyId = 0;
            graphDef = null;

            List<DeviceProperties> devprops;
            // devprops is used without a null check, so GetAllDeviceInfo is expected to fill it;
            // Find returns null when no entry has the requested device id.
            m_controller.GetAllDeviceInfo(out devprops);
            DeviceProperties currDevProp = devprops.Find(x => x.DeviceId == devId);
            if (currDevProp == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + devId);
                return false;
            }


            if (area == AREA.AVTAREA_VSM || area == AREA.AVTAREA_VPM)
            {
                VoiceTopology devtopo = currDevProp.GetVoiceTopology();
                if (devtopo == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting voice topology for deviceID: " + devId);
                    return false;
                }
                topologyId = devtopo.TopologyId;
            }
            else if (area == AREA.AVTAREA_AFE_V2 || area == AREA.AVTAREA_AFE_V3)
            {
                VoiceTopology devtopo = currDevProp.GetAfeTopologyV2();
                if (devtopo == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting voice topology for deviceID: " + devId);
                    return false;
                }
                topologyId = devtopo.TopologyId;
            }

            // Get graph for selected use-case  
            GetAdspTopologyGraphDefinition(area, topologyId, out graphDef);

            if (null == graphDef)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error receiving graph definition!");
                return false;
            }

            // VSM and AFE_V2 are drawn left to right, VPM and AFE_V3 right to left. Any other area
            // is only logged: the method still returns true and keeps the direction the graph
            // already had.
            if (area == AREA.AVTAREA_VSM || area == AREA.AVTAREA_AFE_V2)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
            }
            else if (area == AREA.AVTAREA_VPM || area == AREA.AVTAREA_AFE_V3)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
            }

            return true;
        }

        /// <summary>
        /// Builds a placeholder graph for a device: one bold text node and no connections. This
        /// method always returns true.
        /// </summary>
        internal bool GetWdspGraphDefinition(uint devId, out IGraphInfo graphDef)
        {
            // Initialize output
            graphDef = null;

            uint[] devIdArray = new uint[] { devId };

            List<INode> nodesList = new List<INode>();
            List<IConnection> connList = new List<IConnection>();

            // MD5 yields exactly the 16 bytes that the Guid byte-array constructor needs, so a
            // given device id maps to the same node Guid on every call.
            Guid nodeGuid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(devIdArray)));
            INode devNode = NodesFactory.GetNodeInstance(nodeGuid, Shapes.Rectangle);
            // Here the Tag holds the raw device id, not a module description as on the module
            // nodes built elsewhere in this class.
            devNode.Tag = devId;
            TextBlock wdspBlock = new TextBlock();
            wdspBlock.VerticalAlignment = VerticalAlignment.Center;
            wdspBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            wdspBlock.Text = "WDSP GRAPH";
            wdspBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            devNode.Content = wdspBlock;

            var ctrl = devNode.GetControl();
            // Uses the same 120 by 80 size as the module nodes, so the placeholder lays out like a
            // single module.
            ctrl.Width = 120;
            ctrl.Height = 80;

            nodesList.Add(devNode);
            
            graphDef = new DragNDropGraphControlWrapper.GraphInfo(nodesList, connList);
            return true;
        }

        /// <summary>
        /// Get the graph definition for the given device and app type
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="apptypeId"></param>
        /// <returns></returns>
        internal bool GetGraphDefinition(uint devId, uint apptypeId, AREA area, out uint topologyId, out IGraphInfo graphDef)
        {
            // Unlike the voice overload, this one selects a topology by app type within the
            // device's audio topology list.
            List<DeviceProperties> devprops;
            DeviceProperties currDevProp;


            graphDef = null;
            topologyId = 0;
            
            m_controller.GetAllDeviceInfo(out devprops);
            currDevProp = devprops.Find(x => x.DeviceId == devId);
            if (currDevProp == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + devId);
                return false;
            }


            // Only ADM and ASM resolve a topology id; for any other area topologyId stays 0 and
            // the graph lookup below uses that value.
            if (area == AREA.AVTAREA_ADM || area == AREA.AVTAREA_ASM)
            {
                AudioTopologyList devAudioTopologyList = currDevProp.GetAudioTopology();
                if (devAudioTopologyList == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting audio topology for deviceID: " + devId);
                    return false;
                }
                // If several entries share the app type, the first one in list order is used.
                AudioTopology audioTopology = devAudioTopologyList.FirstOrDefault(x => x.AppTypeId == apptypeId);
                if (audioTopology == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting audio topology for deviceID: " + devId + " apptypeId: " + apptypeId);
                    return false;
                }
                topologyId = audioTopology.TopologyId;
            }

            // Get graph for selected use-case 
            GetAdspTopologyGraphDefinition(area, topologyId, out graphDef);

            if (null == graphDef)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error receiving graph definition!");
                return false;
            }

            // ASM is drawn left to right and ADM right to left; any other area is only logged, and
            // the method still returns true.
            if (area == AREA.AVTAREA_ASM)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
            }
            else if (area == AREA.AVTAREA_ADM)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
            }

            return true;
        }

        /// <summary>
        /// Looks up the app type in the global POPP audio topology list, not in per-device
        /// properties, so no device id is needed.
        /// </summary>
        internal bool GetPoppGraphDefinition(uint apptypeId, AREA area, out uint topologyId, out IGraphInfo graphDef)
        {
            graphDef = null;
            topologyId = 0;

            GlobalPropertyInfo gPropInfo;
            // gPropInfo is checked for null before use, and so is the POPP list taken from it;
            // either being null ends the method with false.
            m_controller.GetAllGlobalProperties(out gPropInfo);
            if (gPropInfo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting global properties!");
                return false;
            }

            AudioTopologyList audPoppTopologyList = gPropInfo.GetAudioPoppTopologyList();
            if (audPoppTopologyList == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting popp audio properties");
                return false;
            }

            AudioTopology audioTopology = audPoppTopologyList.FirstOrDefault(x => x.AppTypeId == apptypeId);
            if (audioTopology == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting audio popp topology for apptypeID: " + apptypeId + " apptypeId: " + apptypeId);
                return false;
            }

            topologyId = audioTopology.TopologyId;

            // Get graph for selected use-case 
            GetAdspTopologyGraphDefinition(area, topologyId, out graphDef);

            if (null == graphDef)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error receiving graph definition!");
                return false;
            }

            // AUDIO_POPP_TX is drawn left to right and AUDIO_POPP_RX right to left; any other area
            // is only logged.
            if (area == AREA.AUDIO_POPP_TX)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT;
            }
            else if (area == AREA.AUDIO_POPP_RX)
            {
                graphDef.Direction = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown area to determine direction!");
            }

            return true;
        }

        /// <summary>
        /// Always uses the device's voice topology id, whatever the area. It returns true once the
        /// device and its voice topology are found, even if the controller leaves topologyDef null.
        /// </summary>
        internal bool GetTopologyDefinition(uint devId, AREA area, out ITopologyDefinition topologyDef)
        {
            // Initialize output
            topologyDef = null;

            List<DeviceProperties> deviceProperties;
            m_controller.GetAllDeviceInfo(out deviceProperties);

            DeviceProperties currDevProp = deviceProperties.Find(x => x.DeviceId == devId);
            if (currDevProp == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting device properties for deviceID: " + devId);
                return false;
            }


            VoiceTopology devtopo = currDevProp.GetVoiceTopology();
            if (devtopo == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Error getting topology for deviceID: " + devId);
                return false;
            }

            // Get topology definition from controller
            m_controller.GetTopologyDefinition(area, devtopo.TopologyId, out topologyDef);

            return true;
        }

        /// <summary>
        /// Get the graph for the given topology ID
        /// </summary>
        /// <param name="area"></param>
        /// <param name="topologyID"></param>
        /// <param name="graphDef"></param>
        /// <returns></returns>
        internal QACTRESULT GetAdspTopologyGraphDefinition(AREA area, uint topologyID, out IGraphInfo graphDef)
        {
            // ret starts as a default QACTRESULT and is replaced by the controller's result. A
            // failed result or a null definition is returned with graphDef still null, and the
            // callers test graphDef for that.
            QACTRESULT ret = new QACTRESULT();

            // Initialize output
            graphDef = null;

            ITopologyDefinition topologyDef;

            // Get T-def from Controller
            ret = m_controller.GetTopologyDefinition(area, topologyID, out topologyDef);

            if (ret.Result != RESULT.SUCCESS || null == topologyDef)
            {
                // Nothing to do!
                return ret;
            }

            // Call function to create graph definition
            ret = CreateGraphDefinition(topologyDef, out graphDef);

            return ret;
        }

        /// <summary>
        /// Creates the graph definition from the given topology definition
        /// </summary>
        /// <param name="topologyDef">Topology definition for which graph is to be created</param>
        /// <param name="graphDef">Graph to be returned</param>
        /// <returns>Result of the graph creation.</returns>
        private QACTRESULT CreateGraphDefinition(ITopologyDefinition topologyDef, out IGraphInfo graphDef)
        {
            // Works in two passes: first one node per module in ModuleList, then one connection
            // for each neighbouring pair in ModuleSequenceList.
            QACTRESULT ret = new QACTRESULT();

            // Initialize output
            List<INode> nodesList = new List<INode>();
            List<IConnection> connList = new List<IConnection>();

            #region Process modules
            foreach (IModuleDescription mod in topologyDef.ModuleList)
            {
                uint[] moduleIdArray = new uint[] { mod.ModuleId };
                // The node Guid is the MD5 hash of the module id's bytes, so a module id maps to
                // the same Guid on every build; two instances of one module id get equal Guids.
                Guid nodeGuid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(moduleIdArray)));
                INode newModuleNode = NodesFactory.GetNodeInstance(nodeGuid, Shapes.Rectangle);
                // Gives UI automation a name per module, built from the module id's string form.
                newModuleNode.AutomationId = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(mod.ModuleId);
                // Tagging the node with its module description is what FindNode and
                // IsActiveCalViewRtc rely on when they cast Tag back.
                newModuleNode.Tag = mod;
                var ctrl = newModuleNode.GetControl();
                ctrl.Width = 120;
                ctrl.Height = 80;

                // Each node gets exactly one 6 by 6 input port and one 6 by 6 output port; the
                // connection code reads index 0 of each port list.
                ConnectionPort cp1 = new ConnectionPort();
                ConnectionPort cp2 = new ConnectionPort();
                cp1.Width = 6;
                cp1.Height = 6;
                cp2.Width = 6;
                cp2.Height = 6;

                newModuleNode.InputPorts.Add(cp1);
                newModuleNode.OutputPorts.Add(cp2);

                nodesList.Add(newModuleNode);
            }
            #endregion

            #region Process connections

            // The Count - 1 bound keeps i + 1 in range. N sequence entries give N - 1 connections:
            // modules A, B, C yield A to B and B to C, and zero or one entry yields none.
            for (int i = 0; i < topologyDef.ModuleSequenceList.Count - 1; i++)
            {
                ModuleSequenceInfo moduleSequenceInfo1 = topologyDef.ModuleSequenceList[i];
                ModuleSequenceInfo moduleSequenceInfo2 = topologyDef.ModuleSequenceList[i + 1];

                // Nodes are found by module id and instance id together, so each sequence entry
                // needs a matching module in ModuleList for its ports to be reachable.
                INode n1 = FindNode(moduleSequenceInfo1, nodesList);
                INode n2 = FindNode(moduleSequenceInfo2, nodesList);

                ConnectionListBoxItem conn = new ConnectionListBoxItem(n1, n1.OutputPorts[0], n2, n2.InputPorts[0]);
                connList.Add(conn);
            }
            #endregion

            graphDef = new DragNDropGraphControlWrapper.GraphInfo(nodesList, connList);
            // The topology name becomes the graph's display text.
            graphDef.DisplayText = topologyDef.TopologyName;
            return ret;
        }

        /// <summary>
        /// Get the graph for the modules found in the given table data
        /// </summary>
        /// <param name="tblId"></param>
        /// <param name="secIdxList"></param>
        /// <param name="graphInfo"></param>
        /// <returns></returns>
        internal void GetGraphDefinitionFromData(uint tblId, List<SecondaryIndices> secIdxList, out IGraphInfo graphInfo)
        {
            // Initialize output
            graphInfo = null;

            // Builds a chain of distinct modules in the order they first appear in the table rows,
            // without any topology definition.
            List<INode> nodesList = new List<INode>();
            List<IConnection> connList = new List<IConnection>();

            List<uint> allMids = new List<uint>();
            foreach (SecondaryIndices secondaryIndice in secIdxList)
            {
                int mIndex = -1;
                // A negative module position stops the whole build with graphInfo still null, even
                // if some nodes were already created.
                GetIDIndexSequenceBasedOnIndexType(tblId, TABLE_INDEX.MODULE, false, out mIndex);
                if (mIndex < 0)
                {
                    return;
                }

                // allMids skips module ids already seen, so each module appears once. Rows with
                // module ids 5, 7, 5 give nodes 5 and 7 only.
                uint mId = secondaryIndice.IdxValueList[mIndex];
                if (!allMids.Contains(mId))
                {
                    uint[] moduleIdArray = new uint[] { mId };
                    Guid nodeGuid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(ConverterUtils.ConvertUInt32ArrayToBytes(moduleIdArray)));
                    INode newModuleNode = NodesFactory.GetNodeInstance(nodeGuid, Shapes.Rectangle);
                    newModuleNode.AutomationId = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(mId);

                    IModuleDefinition moduleDef;
                    // The ADSP module definition is preferred as the node Tag; if there is none,
                    // the description read from XML is used.
                    m_controller.GetModuleDefinition(DSP_TYPE.ADSP, mId, out moduleDef);

                    if (moduleDef == null)
                    {
                        IModuleDescription modDesc;
                        m_controller.GetModuleDescriptionFromXml(mId, out modDesc);

                        newModuleNode.Tag = modDesc;
                    }
                    else
                    {
                        newModuleNode.Tag = moduleDef;
                    }
                    var ctrl = newModuleNode.GetControl();
                    ctrl.Width = 120;
                    ctrl.Height = 80;

                    // Same port layout as CreateGraphDefinition: one input and one output each,
                    // read at index 0 by the chaining loop below.
                    ConnectionPort cp1 = new ConnectionPort();
                    ConnectionPort cp2 = new ConnectionPort();
                    cp1.Width = 6;
                    cp1.Height = 6;
                    cp2.Width = 6;
                    cp2.Height = 6;

                    newModuleNode.InputPorts.Add(cp1);
                    newModuleNode.OutputPorts.Add(cp2);

                    nodesList.Add(newModuleNode);
                    allMids.Add(mId);
                }
            }

            // Connections follow the order of first appearance in the rows, not any topology
            // sequence; one or no distinct module gives no connection.
            for (int i = 0; i < nodesList.Count - 1; i++)
            {
                INode n1 = nodesList[i];
                INode n2 = nodesList[i + 1];

                ConnectionListBoxItem conn = new ConnectionListBoxItem(n1, n1.OutputPorts[0], n2, n2.InputPorts[0]);
                connList.Add(conn);
            }
            graphInfo = new DragNDropGraphControlWrapper.GraphInfo(nodesList, connList);            
        }

        /// <summary>
        /// Translates the calibration table indices into a new dictionary of table indices.
        /// </summary>
        /// <param name="indicesList"></param>
        /// <param name="allSelectedIndicesWithoutPID"></param>
        internal void TranlateSelectedIndices(Dictionary<CALTABLE_INDEX, uint> indicesList, out Dictionary<TABLE_INDEX, uint> allSelectedIndicesWithoutPID)
        {
            // TABLE_INDEX values are taken directly from CALTABLE_INDEX keys by the shared helper.
            PluginViewManager.TranslateSelectedIndices(indicesList, out allSelectedIndicesWithoutPID);
        }

        /// <summary>
        /// Sets the content of the given node to the topology block of the module
        /// </summary>
        /// <param name="rtcModuleType">RTC module type</param>
        /// <param name="topologyId">topology id</param>
        /// <param name="selectedIndices">selected indices</param>
        /// <param name="pidList"></param>
        /// <param name="moduleDesc"></param>
        /// <param name="pid_payload">input data</param>
        /// <param name="node">node on canvas control</param>
        internal void SetModuleTopologyBlock(RTC_MODULE_TYPE rtcModuleType, uint topologyId, Dictionary<TABLE_INDEX, uint> selectedIndices, List<uint> pidList, 
            IModuleDescription moduleDesc, Dictionary<uint, byte[]> pid_payload, INode node)
        {
            // If payload data exists, an editable topology block is built and wired to
            // TopViewBlockDataModified. If not, the node gets a disabled block that shows only the
            // module name, with a dark gray border.
            if (null != pid_payload)
            {
                // The payload holds one byte array per parameter id, wrapped so the view manager
                // can show it.
                ModuleData modData = new ModuleData(pid_payload);

                TopologyBlockControl topologyBlockCtrl;

                // The copy keeps the dictionary handed to the view manager and stored in the block
                // separate from the caller's own.
                Dictionary<TABLE_INDEX, uint> tmpSelectedIndices = new Dictionary<TABLE_INDEX, uint>(selectedIndices);
                bool enableControlButtons = true;
                List<uint> disabledModuleIdStringList;
                // A module in the disabled list still gets a block, but with its control buttons
                // off; a null list leaves the buttons on.
                m_controller.GetDisabledModuleContent(out disabledModuleIdStringList);
                if (disabledModuleIdStringList != null)
                {
                    if(disabledModuleIdStringList.Contains(moduleDesc.ModuleId))
                    {
                        enableControlButtons = false;
                    }
                }

                // The topology id is written into the shared view context before the block is
                // requested, so the view manager builds against this module's topology.
                m_viewContext.TopologyId = topologyId;
                QACTRESULT ret = m_controller.CalibrationViewManager.GetTopologyViewBlock(m_viewContext, tmpSelectedIndices, m_isInstanceIdDisplayed, modData, out topologyBlockCtrl);
                // If the result is a failure or the block is null, the method returns with the
                // node unchanged.
                if ((ret.Result == RESULT.SUCCESS) && (null != topologyBlockCtrl))
                {
                    bool isAppMid = true;
                    VOCODER_MODULE_TYPE vocType; 

                    //if we calling this functions for all the modules in the cal data (QACT_GD_View)
                    if (m_viewType == VIEW_TYPE.VIEW_CAL_DATA && moduleDesc.VocoderModuleType == VOCODER_MODULE_TYPE.VOCODER_ENCDEC_MODULE_IN_CHAIN)
                    {
                        vocType = VOCODER_MODULE_TYPE.NOT_VOCODER_MODULE;
                    }
                    else
                    {
                        vocType = moduleDesc.VocoderModuleType;
                    }

                        // Every edit made in this block is routed to TopViewBlockDataModified,
                        // which writes it back per parameter id.
                        topologyBlockCtrl.DataModified += TopViewBlockDataModified;

                        // The wrapper keeps the topology id, index copy and pid list, which
                        // GraphControl_OnNodeDoubleClick reads back when the node is
                        // double-clicked.
                        TopologyBlockCtrl tbc = new TopologyBlockCtrl(isAppMid, topologyId, tmpSelectedIndices, pidList, topologyBlockCtrl, vocType, rtcModuleType, enableControlButtons);
                        tbc.Cursor = Cursors.Hand;

                        node.Content = tbc;
                        node.BorderBrush = Brushes.Black;
                        node.GetControl().IsEnabled = true;
                    return;

                }
            }
            else
            {
                // A block with no data shows only the module name and carries no indices or pid
                // list.
                TextBlockTopologyControl textBlock = new TextBlockTopologyControl(moduleDesc.ModuleName);
                if (textBlock == null)
                {
                    return;
                }

                bool isAppMid = false;
                // isAppMid false, null indices and a null pid list mark this block as having no
                // data behind it; its buttons stay enabled.
                TopologyBlockCtrl topologyBlockCtrl = new TopologyBlockCtrl(isAppMid, topologyId, null, null, textBlock, moduleDesc.VocoderModuleType, rtcModuleType, true);
                topologyBlockCtrl.Cursor = Cursors.Arrow;

                node.Content = topologyBlockCtrl;
                node.BorderBrush = Brushes.DarkGray;
                // The node control is disabled, so in WPF it gets no mouse input and cannot be
                // double-clicked into editing.
                node.GetControl().IsEnabled = false;
            }
        }

        /// <summary>
        /// Finds the topology id from the table and indices, then adds the table id under
        /// AUDIO_ACDB_CAL_ID_IDX so the block carries it. GraphControl_OnNodeDoubleClick later
        /// reads that key and removes it again. Dictionary.Add throws if selectedIndices already
        /// contains the key.
        /// </summary>
        internal void SetModuleTopologyBlock(uint tblId, Dictionary<TABLE_INDEX, uint> selectedIndices, List<uint> pidList, IModuleDescription moduleDesc, Dictionary<uint, byte[]> pid_payload, INode node)
        {
            uint topologyId;
            m_controller.GetTopologyIDfromTableandIndices(tblId, new Indices(selectedIndices), out topologyId);
            // Creates a new Dictionary to hold the primary key (table ID) and secondary keys in a Dictionary<TABLE_INDEX, uint>
            Dictionary<TABLE_INDEX, uint> tmpSelectedIndices = new Dictionary<TABLE_INDEX, uint>(selectedIndices);

            // Add table ID as a dictionary TABLE_INDEX, uint to the duplicate dictionary object.
            // Table ID in this case will be the primary key. To get the table ID, need to get the current sequence item.
            tmpSelectedIndices.Add(TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX, tblId);

            // RTC module type UNKNOWN is what this table-based overload passes on.
            SetModuleTopologyBlock(RTC_MODULE_TYPE.UNKNOWN, topologyId, tmpSelectedIndices, pidList, moduleDesc, pid_payload, node);
        }

        #endregion NAVPANE RELATED FUNCTIONS

        #region GRAPH CONTROL RELATED FUNCTIONS

        /// <summary>
        /// Rebuilds a CalViewDataContext from the TopologyBlockCtrl held in the node's Content and
        /// raises OnNodeDoubleClicked with it.
        /// </summary>
        protected void GraphControl_OnNodeDoubleClick(INode nodeReference)
        {
            if (null == nodeReference)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _TAG, "Error getting node reference from control!");
                return;
            }

            CalViewDataContext curdataContext = null;
            bool enableControlButtons = true;
            List<uint> disabledModuleIdStringList;
            m_controller.GetDisabledModuleContent(out disabledModuleIdStringList);
            // In RTC mode the context carries the block's RTC module type. Otherwise it carries
            // the table id taken out of the block's indices.
            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                // Content must be the TopologyBlockCtrl that SetModuleTopologyBlock placed there;
                // any other content makes the cast throw.
                TopologyBlockCtrl topologyBlockCtrl = (TopologyBlockCtrl)nodeReference.Content;

                // The block's indices and pid list are copied, so the new context cannot change
                // the values stored in the block.
                Dictionary<TABLE_INDEX, uint> tmpSelectedIndices = new Dictionary<TABLE_INDEX, uint>(topologyBlockCtrl.SelectedIndices);
                List<uint> tmpPidList = new List<uint>(topologyBlockCtrl.PidList);
                if (disabledModuleIdStringList != null)
                {
                    // With no MODULE index, module id 0 is checked against the disabled list.
                    uint moduleId = 0;
                    if (tmpSelectedIndices.ContainsKey(TABLE_INDEX.MODULE))
                    {
                        moduleId = tmpSelectedIndices[TABLE_INDEX.MODULE];
                    }
                    if(disabledModuleIdStringList.Contains(moduleId))
                    {
                        enableControlButtons = false;
                    }
                }
                curdataContext = new CalViewDataContext(topologyBlockCtrl.RtcModuleType, topologyBlockCtrl.TopologyId, enableControlButtons, tmpSelectedIndices, tmpPidList);
            }
            else
            {
                TopologyBlockCtrl topologyBlockCtrl = (TopologyBlockCtrl)nodeReference.Content;

                Dictionary<TABLE_INDEX, uint> allSelectedIndicesWithoutPID = new Dictionary<TABLE_INDEX, uint>(topologyBlockCtrl.SelectedIndices);
                List<uint> pidList = new List<uint>(topologyBlockCtrl.PidList);

                uint tableId;
                // The table id was added by the table-based SetModuleTopologyBlock. It is removed
                // here so the topology lookup and the context see only secondary indices; a block
                // without it is logged and nothing is raised.
                if (allSelectedIndicesWithoutPID.ContainsKey(TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX))
                {
                    tableId = allSelectedIndicesWithoutPID[TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX];
                    allSelectedIndicesWithoutPID.Remove(TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX);
                }
                else
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _TAG, "Error getting table id from control!");
                    return;
                }
                if (disabledModuleIdStringList != null)
                {
                    uint moduleId = 0;
                    if (allSelectedIndicesWithoutPID.ContainsKey(TABLE_INDEX.MODULE))
                    {
                        moduleId = allSelectedIndicesWithoutPID[TABLE_INDEX.MODULE];
                    }
                    if (disabledModuleIdStringList.Contains(moduleId))
                    {
                        enableControlButtons = false;
                    }
                }
                uint topologyId;
                // The topology id is found again from the table and the remaining indices, not
                // taken from the block.
                m_controller.GetTopologyIDfromTableandIndices(tableId, new Indices(allSelectedIndicesWithoutPID), out topologyId);
                curdataContext = new CalViewDataContext(tableId, topologyId, enableControlButtons, allSelectedIndicesWithoutPID, pidList);
            }

            if (null != curdataContext)
            {
                OnNodeDoubleClickedEvent(curdataContext);
            }
        }

        internal string NavigationPanelModel_GetIndexName(TABLE_INDEX indexType, uint indexValue)
        {
            string indexName = "";

            // The result is whatever the controller writes to its out parameter; the empty initial
            // value is always overwritten by that call.
            m_controller.GetIndexName(indexType, indexValue, out indexName);

            return indexName;
        }

        /// <summary>
        /// Handler for index selection changes of the indices panel; no action is taken here.
        /// </summary>
        /// <param name="selectedSndryIndicesDic"></param>
        internal void IndicesPanelViewModel_IndicesItemChanged(Dictionary<TABLE_INDEX, uint> selectedSndryIndicesDic)
        {

        }

        /// <summary>
        /// TopViewBlockDataModified event handler to handle changes from various kind of calibration views
        /// Common event handler for all possible calibration view
        /// </summary>
        /// <param name="calmode">calibration mode</param>
        /// <param name="Calindices">selected calibration indices</param>
        /// <param name="modData">modified data</param>
        internal void TopViewBlockDataModified(CALIBRATION_MODE calmode, Dictionary<CALTABLE_INDEX, uint> Calindices, IModuleData modData)
        {
            // Splits the modified module data into one write per parameter id. In RTC mode it
            // writes online through SetDataRTC; otherwise it writes through SetData, using the
            // table id taken from the translated indices.
            StringBuilder sb = new StringBuilder();
            bool rc = true;

            //Get all data elements - ModuleID,ParamId,ParamLen,Data...
            Dictionary<uint, byte[]> data = null;
            // data is iterated without a null check, so GetAllPIDData is expected to fill it.
            modData.GetAllPIDData(out data);

            if (m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                foreach (uint pid in data.Keys)
                {

                    Dictionary<TABLE_INDEX, uint> tmpSelectedIndices = new Dictionary<TABLE_INDEX, uint>();
                    // The indices are translated again for each pid because PARAM is added per
                    // pid. A PARAM key already present in Calindices is kept as is.
                    TranlateSelectedIndices(Calindices, out tmpSelectedIndices);

                    if (!tmpSelectedIndices.ContainsKey(TABLE_INDEX.PARAM))
                    {
                        tmpSelectedIndices.Add(TABLE_INDEX.PARAM, pid);
                    }

                    byte[] payload = null;
                    if (data.TryGetValue(pid, out payload))
                    {
                        // RTC writes always use module type AV, whatever the block's own RTC type.
                        if (m_controller.OnlineControllerHandle.SetDataRTC(RTC_MODULE_TYPE.AV, tmpSelectedIndices, payload).Result == RESULT.SUCCESS)
                        {
                            rc = true;
                        }
                        else
                        {
                            rc = false; // Setting to false will have no effect here now, but keeping it for future scenarios
                        }
                    }
                }
            }
            else
            {
                //Now we have each PID+Data, make the Set call
                foreach (uint pid in data.Keys)
                {
                    byte[] payload = null;
                    if (data.TryGetValue(pid, out payload))
                    {
                        //Prepare the data indices
                        Dictionary<TABLE_INDEX, uint> tmpSelectedIndices = new Dictionary<TABLE_INDEX, uint>();
                        TranlateSelectedIndices(Calindices, out tmpSelectedIndices);

                        uint tblId;
                        // If the key is missing, TryGetValue leaves tblId at 0. The key is then
                        // removed, so the Indices sent hold only secondary indices plus PARAM.
                        tmpSelectedIndices.TryGetValue(TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX, out tblId);
                        tmpSelectedIndices.Remove(TABLE_INDEX.AUDIO_ACDB_CAL_ID_IDX);

                        if (!tmpSelectedIndices.ContainsKey(TABLE_INDEX.PARAM))
                        {
                            tmpSelectedIndices.Add(TABLE_INDEX.PARAM, pid);
                        }

                        // Indices are built only after PARAM is added, so each write addresses a
                        // single parameter.
                        Indices cIndx = new Indices(tmpSelectedIndices);

                        if (m_controller.SetData(tblId, cIndx, payload).Result == RESULT.SUCCESS)
                        {
                            // A successful write of a payload under 10000 bytes is added to sb as
                            // a hex string; a larger one adds only a line break.
                            if (payload.Length < 10000)
                            {
                                sb.Append(ConverterUtils.ConvertBytesToHexString(payload) + "\r\n");
                            }
                            else
                            {
                                sb.Append("\r\n");
                            }
                        }
                        else
                        {
                            // A failed write adds a failure line to sb and moves on to the next
                            // pid.
                            sb.Append("Failed to set data.\r\n");
                        }
                    }
                }
            }
        }

        #endregion GRAPH CONTROL RELATED FUNCTIONS
        #region UTILITY

        /// <summary>
        /// Linear search that matches module id and instance id together and returns null when no
        /// node matches. Every node Tag must be an IModuleDescription, or the cast throws.
        /// </summary>
        private INode FindNode(ModuleSequenceInfo mid, List<INode> nodesList)
        {
            foreach (INode node in nodesList)
            {
                IModuleDescription modDesc = (IModuleDescription)node.Tag;
                if (modDesc.ModuleId == mid.ModuleId)
                {
                    if (modDesc.InstanceId == mid.InstanceId)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        #endregion UTILITY

        #region EVENT HANDLERS NAVPANE TO USECASEUSERCTRL

        /// <summary>
        /// The GetIDIndexSequenceBasedOnIndexType wrapper calls this event without a null check, so
        /// it needs a subscriber before that wrapper or GetGraphDefinitionFromData runs.
        /// </summary>
        public event GetIDIndexSequenceBasedOnIndexTypeDelegate OnGetIDIndexSequenceBasedOnIndexType;
        /// <summary>
        /// Collects the parameter IDs of each module (and module instance) found in the given secondary indices.
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="secondaryIndicesList"></param>
        internal void GetParamListForModule(uint tableID, List<SecondaryIndices> secondaryIndicesList)
        {
            // Keys m_midPidMap by (module id, instance id or null) and adds each parameter id only
            // once per key. The map grows across calls and nothing in this class clears it.
            // Example: rows (mid 5, inst 0, pid 1), (5, 0, 2), (5, 0, 1) give key (5, 0) mapped to
            // [1, 2].
            if (null != secondaryIndicesList && secondaryIndicesList.Count > 0)
            {
                int mod_service_idx = -1, param_id_idx = -1, instance_id_idx = -1;
                // Without a subscriber no positions can be found, and nothing is collected.
                if (OnGetIDIndexSequenceBasedOnIndexType != null)
                {
                    OnGetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.MODULE, false, out mod_service_idx);
                    OnGetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.PARAM, false, out param_id_idx);
                    OnGetIDIndexSequenceBasedOnIndexType(tableID, TABLE_INDEX.INSTANCE, false, out instance_id_idx);

                    foreach (SecondaryIndices secIdx in secondaryIndicesList)
                    {
                        // The module and parameter positions are used without a check, so the
                        // table must have both columns; only the instance position may be -1.
                        uint mid = secIdx.IdxValueList[mod_service_idx];
                        uint pid = secIdx.IdxValueList[param_id_idx];
                        uint? instanceId=null;
                        // An instance position of -1 means the table has no instance column; the
                        // key then becomes (mid, null).
                        if(instance_id_idx != -1)
                        {
                            instanceId = secIdx.IdxValueList[instance_id_idx];
                        }
                            
                        KeyValuePair<uint, uint?> tempMap = new KeyValuePair<uint, uint?>(mid, instanceId);
                        if (!m_midPidMap.ContainsKey(tempMap))
                        {
                            m_midPidMap.Add(tempMap, new List<uint>());
                        }
                        if (!m_midPidMap[tempMap].Contains(pid))
                        {
                            m_midPidMap[tempMap].Add(pid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the parameter IDs of each module (and module instance) found in the given indices.
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indicesList"></param>
        internal void GetParamListForModule(uint tableID, List<Indices> indicesList)
        {
            // Updates the map the same way as the row-based overload but reads ids by key. MODULE
            // and PARAM must both be present, or the indexer throws KeyNotFoundException.
            if (null != indicesList && indicesList.Count > 0)
            {
                foreach (Indices currentIndices in indicesList)
                {
                    uint mid = currentIndices.IndicesList[TABLE_INDEX.MODULE];
                    uint pid = currentIndices.IndicesList[TABLE_INDEX.PARAM];
                    uint? instanceId = null;
                    // INSTANCE is optional here; without it the key's instance part is null, the
                    // same as in the row-based overload.
                    if(currentIndices.IndicesList.ContainsKey(TABLE_INDEX.INSTANCE))
                    {
                            instanceId = currentIndices.IndicesList[TABLE_INDEX.INSTANCE];
                    }
                    KeyValuePair<uint, uint?> tempMap = new KeyValuePair<uint, uint?>(mid, instanceId);
                    if (!m_midPidMap.ContainsKey(tempMap))
                    {
                        m_midPidMap.Add(tempMap, new List<uint>());
                    }
                    if (!m_midPidMap[tempMap].Contains(pid))
                    {
                        m_midPidMap[tempMap].Add(pid);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Static fields, so each image is loaded once when the type is initialised and is shared
        /// by every use-case control instance.
        /// </summary>
        public static BitmapImage m_micBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/microphone_2a2b2c_128.png"));
        public static BitmapImage m_SpkrBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/speaker-left_2a2b2c_128.png"));
        public static BitmapImage m_multiMicBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/microphone_multiple.png"));
        public static BitmapImage m_multiSpkrBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/speaker_multiple.png"));

        #region EVENT HADLERS NAVPANE TO USECASEUSERCTRL
        /// <summary>
        /// OnGetDataForSelectedModule event delegate instance
        /// </summary>
        public event GetDataForSelectedModuleDelegate OnGetDataForSelectedModule;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="selectedIndicesWithoutPid"></param>
        /// <param name="pidList"></param>
        /// <param name="pid_payload"></param>
        internal void GetDataForSelectedModule(uint tableId, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload)
        {
            // With no subscriber, pid_payload stays null; passed on to SetModuleTopologyBlock,
            // that null draws a disabled block showing only the module name.
            pid_payload = null;
            if (OnGetDataForSelectedModule != null)
            {
                OnGetDataForSelectedModule(tableId, selectedIndicesWithoutPid, pidList, out pid_payload);
            }
        }

        public event GetDataRtcForSelectedModuleDelegate OnGetDataRtcForSelectedModule;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="selectedIndicesWithoutPid"></param>
        /// <param name="pidList"></param>
        /// <param name="pid_payload"></param>
        internal void GetDataRtcForSelectedModule(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload)
        {
            // Same pattern as the non-RTC fetch: pid_payload stays null when no subscriber is
            // attached.
            pid_payload = null;

            if (OnGetDataRtcForSelectedModule != null)
            {
                OnGetDataRtcForSelectedModule(moduleType, selectedIndicesWithoutPid, pidList, out pid_payload);
            }
        }

        #endregion EVENT HADLERS NAVPANE TO USECASEUSERCTRL

        #region EVENT DELEGATES and HANDLERS
        /// <summary>
        /// OnNodeDoubleClicked event delegate instance
        /// </summary>
        public event OnNodeDoubleClickedDelegate OnNodeDoubleClicked;

        /// <summary>
        /// Gets the position of the given index type in the index sequence of the table
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="type"></param>
        /// <param name="isPrimary"></param>
        /// <param name="index"></param>
        internal void GetIDIndexSequenceBasedOnIndexType(uint tableId, TABLE_INDEX type, bool isPrimary, out int index)
        {
            // Forwards to the event subscriber, which must exist; index is whatever the subscriber
            // writes, and -1 is treated by callers as a missing column.
            OnGetIDIndexSequenceBasedOnIndexType(tableId, type, isPrimary, out index);
        }

        /// <summary>
        /// OnNodeDoubleClickedEvent event handler triggers OnNodeDoubleClicked event to notify the node double clicked event in the graph control
        /// </summary>
        /// <param name="curdataContext"></param>
        internal void OnNodeDoubleClickedEvent(CalViewDataContext curdataContext)
        {
            // Raises OnNodeDoubleClicked directly, so a subscriber must be attached before any
            // node can be double-clicked.
            OnNodeDoubleClicked(curdataContext);
        }

        #endregion EVENT DELEGATES and HANDLERS
    }
}

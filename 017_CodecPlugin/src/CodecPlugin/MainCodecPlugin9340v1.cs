/*
 * Provides the WCD9340 codec plugin. It fixes the codec name, version and default event, and once
 * initialized it holds a graph editor host, a data update wizard host, and the register tuning and
 * path designer controllers. Each graph request (control, data, add, update) creates a fresh
 * GraphEditorPluginEx over the shared graph host and converts the resulting GEResult to a CPResult
 * through Utilities. Adding or updating a usecase first collects each module instance's
 * calibration payloads into a module, instance and parameter map that is handed to the graph
 * editor. Register tuning support is decided by matching the reported codecs against the embedded
 * register definition XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WCD9340;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPlugin.WDSPTuning;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CP_Framework.Utilities;
using System.Runtime.InteropServices;

namespace CodecPlugin
{
    public class MainCodecPlugin9340v1 : BaseCodecPlugin
    {
        #region Constants
        const string CODEC_DESIGNER_VERSION = "WCD9340";
        /// <summary>
        /// Names of embedded resources read through XmlReadResource; RealtimeTuningController loads
        /// the register definitions under the same name.
        /// </summary>
        const string WCD9340_ADIE_DEF = "CodecPlugin.Resources.ADIE_Register_Definitions.xml";
        const string WCD9340_SUPPORTED_CODEC_FEATURES = "CodecPlugin.Resources.Supported_Codec_Features.xml";
        #endregion

        #region Variables

        private GraphEditorPluginHost m_graphPluginHost;
        private DataUpdateWizardHost m_dataUpdateWizardHost;

        /// <summary>
        /// Fixed identifier returned by CodecIdentifier, the same for every instance.
        /// </summary>
        Guid guid = new Guid("6840E619-31B8-4052-8343-CCA6FAE87E8F");

        #endregion

        #region Constructor
        /// <summary>
        /// Fills the identity fields that the base class exposes; the default event text comes from
        /// the embedded default_event_9340 string resource.
        /// </summary>
        public MainCodecPlugin9340v1()
        {
            m_CodecName = "WCD9340.1.0";
            m_CodecVerInfo = new VersionInfo("WCD9340.1.0", 1, 0, 0);
            m_DefaultEvent = Properties.Resources.default_event_9340;

            m_IsQCInternalMode = false;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before any graph, module list or usecase method, because those use
        /// m_graphPluginHost and m_dataUpdateWizardHost, which stay null until this method sets
        /// them.
        /// </summary>
        public override void InitializePlugin(ICodecPluginHost iCPHost)
        {
            base.InitializePlugin(iCPHost);

            #region Initializing GraphEditorPluginHover object

            m_graphPluginHost = new GraphEditorPluginHost(m_iCPH);

            // Built after the graph host because it takes that host as an argument.
            m_dataUpdateWizardHost = new DataUpdateWizardHost(m_iCPH, m_graphPluginHost);

            #endregion

            #region Initializing real time tuning and path designer controls

            // Both controllers are built from host handles after the base call; the path designer
            // receives the current value of m_targetConnected as a bool copy.
            m_realtimeTuningController = new RealtimeTuningController(m_iCPH.cphRegisterTuningHandle);
            m_pathDesignerController = new obviro.mm.avt.CodecPlugin.CodecPlugins.WCD9340.PathDesignerController(m_iCPH.cphCodecPathDesignerHandle, m_targetConnected);

            #endregion
        }

        public Guid CodecIdentifier
        {
            get { return guid; }
        }
        public override string CodecName
        {
            get { return m_CodecName; }
        }

        /// <summary>
        /// Returns this instance, so the plugin object itself serves the tuning interface; the next
        /// two handles work the same way.
        /// </summary>
        public override obviro.mm.avt.CodecPlugin.IRealtimeTuning RegisterTuningHandle
        {
            get { return this; }
        }

        public override obviro.mm.avt.CodecPlugin.ICodecPathDesigner CodecPathDesignerHandle
        {
            get { return this; }
        }

        public override obviro.mm.avt.CodecPlugin.IWDSPTuning WDSPTuningHandle
        {
            get { return this; }
        }

        public override bool GetRegisterTuningControl(List<obviro.mm.avt.CodecPlugin.ADIECodecInfo> adieCodecInfoList, out UserControl registerTuningControl)
        {
            return base.GetRegisterTuningControl(adieCodecInfoList, out registerTuningControl);
        }

        /// <summary>
        /// Returns true only when the host reports a codec list and every codec in it matches an
        /// external definition node. A reported but empty list gives true because the loop never
        /// runs; a null list gives false.
        /// </summary>
        protected override bool IsADIECodecSupported_1_2(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            List<obviro.mm.avt.CodecPlugin.ADIECodecInfo> adieCodecList;
            XmlDocument codecDefinitionsDocument = null;

            h_registerRTCTuning.GetCodecInfo_V2(out adieCodecList);
            if (adieCodecList != null)
            {
                XmlReadResource.ReadResource(WCD9340_ADIE_DEF, ref codecDefinitionsDocument);

                bool isCodecSupported = true;
                for (int i = 0, count = adieCodecList.Count; i < count; i++)
                {
                    // Example: codec ID 5, major 1, minor 0 selects
                    // DEFINITIONS/CODEC_DEF[@ID_V_1_2='5' and @MajorRevision='1' and
                    // @MinorRevision='0' and @internal='false']; one miss ends the loop.
                    XmlNode codecNode = codecDefinitionsDocument.SelectSingleNode("DEFINITIONS/CODEC_DEF[@ID_V_1_2='" + adieCodecList[i].CodecId.ToString() + "' and @MajorRevision='" + adieCodecList[i].CodecMajorRevision.ToString() + "' and @MinorRevision='" + adieCodecList[i].CodecMinorRevision.ToString() + "' and @internal='false']");
                    if (codecNode == null)
                    {
                        isCodecSupported = false;
                        break;
                    }
                }

                return isCodecSupported;
            }

            return false;
        }

        public override CPResult GetGraphControl(uint deviceId, obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calibrationMode, out System.Windows.Controls.Control control)
        {
            //Currently the wizard is loaded from inside the GraphPlugin
            IGraphEditorPlugin graphEditorPlugin = new GraphEditorPluginEx(m_graphPluginHost);

            //Get the graph control clicked
            IGraphControl graphControl;
            GEResult result = graphEditorPlugin.GetGraphControl(deviceId, calibrationMode, out graphControl);

            // Modification events are subscribed only on a control that was actually returned;
            // otherwise control is set to null and the editor's result is passed back converted.
            if (graphControl != null)
                graphControl.OnGraphModified += new EventHandler<BaseGraphModifiedEventArgs>(graphControl_OnGraphModified);
            else
            {
                control = null;
                return Utilities.GetCPResultFromGEResult(result);
            }

            //Get the WPF control
            result = graphControl.GetWPFControl(out control);     
            return Utilities.GetCPResultFromGEResult(result);
        }

        public override CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            return m_dataUpdateWizardHost.SetModuleList(actionTypeToModuleListMap, out resultSummary);
        }

        public override CPResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData)
        {
            IGraphEditorPlugin graphEditorPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            GEResult geGetResult = graphEditorPlugin.GetGraphData(deviceId, out usecaseGraphData);
            return Utilities.GetCPResultFromGEResult(geGetResult);            
        }

        /// <summary>
        /// Each call makes a new graph editor wrapper over the shared graph host, then collects
        /// payloads through the host passed in.
        /// </summary>
        public override CPResult AddUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId, IUseCaseGraphData usecase)
        {
            IGraphEditorPlugin graphEditorPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            
            Dictionary<UInt32, Dictionary<UInt16, Dictionary<UInt32, byte[]>>> payloadMapping = null;
            GetPayloadMapping(codecPluginHost, usecase, out payloadMapping);
            GEResult addResult = graphEditorPlugin.AddUsecaseData(deviceId, usecase, payloadMapping);
            return Utilities.GetCPResultFromGEResult(addResult);
        }

        /// <summary>
        /// Builds a map keyed by module ID, then instance ID, then parameter ID, whose values are
        /// raw calibration bytes from WDSP_MODULE_CAL_TBL_ID. It returns a default CPResult in
        /// every case, so lookups that fail show up only as missing entries.
        /// </summary>
        private CPResult GetPayloadMapping(ICodecPluginHost codecPluginHost, IUseCaseGraphData usecase, out Dictionary<UInt32, Dictionary<UInt16, Dictionary<UInt32, byte[]>>> payloadMapping)
        {
            payloadMapping = new Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>>();

            foreach (ISubGraphData sgtr in usecase.SubGraphsList)
            {
                foreach (IModuleData mdTemp in sgtr.ModuleList)
                {
                    // Each module entry is created once and shared by all instances of that module
                    // across subgraphs.
                    if(!payloadMapping.ContainsKey(mdTemp.ModuleId))
                    {
                         Dictionary<ushort, Dictionary<uint, byte[]>> iidPayload = new Dictionary<ushort, Dictionary<uint, byte[]>>();
                         payloadMapping.Add(mdTemp.ModuleId, iidPayload);
                    }

                    // Each module and instance pair must appear only once across the subgraphs,
                    // since Dictionary.Add throws on a repeated instance key.
                    payloadMapping[mdTemp.ModuleId].Add(mdTemp.InstanceId, new Dictionary<uint, byte[]>());
                    IList<UInt32> params_temp = null;
                    // The parameter list is read through the host passed in, while the payloads
                    // below are read through m_iCPH.
                    bool getResult = codecPluginHost.cphWdspTuningHandle.GetParamListForWDSPModule(mdTemp.ModuleId, out params_temp);
                    // If the parameter list cannot be read, the instance keeps an empty payload
                    // map.
                    if (getResult)
                    {
                        foreach (UInt32 param in params_temp)
                        {
                            Indices indices_bongo = new Indices(new Dictionary<TABLE_INDEX, UInt32> { { TABLE_INDEX.MODULE, mdTemp.ModuleId }, { TABLE_INDEX.INSTANCE, mdTemp.InstanceId }, { TABLE_INDEX.PARAM, param } });
                            byte[] payload_bongo = null;
                            getResult = m_iCPH.cphWdspTuningHandle.GetCalData(ACDBCalTableIds.WDSP_MODULE_CAL_TBL_ID, indices_bongo, out payload_bongo);
                            // A parameter whose cal data cannot be read is left out rather than
                            // stored as null.
                            if (getResult)
                                payloadMapping[mdTemp.ModuleId][mdTemp.InstanceId].Add(param, payload_bongo);
                        }

                        // Example: an instance with three parameters whose reads all fail ends
                        // with zero entries and is removed, while its module entry stays even if
                        // that leaves it empty.
                        if (payloadMapping[mdTemp.ModuleId][mdTemp.InstanceId].Count == 0)
                            payloadMapping[mdTemp.ModuleId].Remove(mdTemp.InstanceId);
                    }
                }
            }
            return new CPResult();
        }

        /// <summary>
        /// Payloads are collected from refUsecase only, then passed to the graph editor together
        /// with both usecases.
        /// </summary>
        public override CPResult UpdateUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase)
        {
            IGraphEditorPlugin graphEditorPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            
            Dictionary<UInt32, Dictionary<UInt16, Dictionary<UInt32, byte[]>>> payloadMapping = null;
            GetPayloadMapping(codecPluginHost, refUsecase, out payloadMapping);
            GEResult updateResult = graphEditorPlugin.UpdateUsecaseData(deviceId, refUsecase, targetUsecase, payloadMapping);
            return Utilities.GetCPResultFromGEResult(updateResult); 
        }

        #endregion

        #region Event Fired Methods and Handlers

        /// <summary>
        /// Subscribed in GetGraphControl for each control handed out there; the event arguments are
        /// passed on unchanged.
        /// </summary>
        void graphControl_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            // redirect events to upper layer
            m_graphPluginHost.OnGraphModified(e);
        }

        //get the list of supported codec features in the form of .xml
        public override System.Xml.XmlNode GetCodecSupportedFeatures()
        {
            // Returns the SUPPORTED_CODEC_FEATURES node of the embedded features file, or null
            // when that element is absent, since SelectSingleNode returns null when nothing
            // matches.
            XmlDocument temp = null;
            XmlReadResource.ReadResource(WCD9340_SUPPORTED_CODEC_FEATURES, ref temp);
            return temp.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
        }
        #endregion
    }
}

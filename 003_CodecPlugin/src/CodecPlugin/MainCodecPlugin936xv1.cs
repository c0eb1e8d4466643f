/*
 * Codec plug-in for the WCD9360.1.0 profile that connects the codec host to the graph editor and
 * to register and WDSP tuning. InitializePlugin must run before any other call here, because it
 * creates the graph editor host, the data update wizard host and the real-time tuning controller
 * that the other methods use. Each graph call builds a fresh GraphEditorPluginEx over the shared
 * graph host and converts its GEResult into a CPResult through Utilities. Codec support is checked
 * against an embedded register definition XML. Adding or updating a usecase first gathers the
 * current parameter payloads of its modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using System.Xml;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.GraphEditorPlugin;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;

namespace CodecPlugin
{
    public class MainCodecPlugin936xv1 : BaseCodecPlugin
    {
        #region Private_Members

        #region Profile_Name_V1
        /// <summary>
        /// Used both as the codec name and as the name inside the 1.0.0 version info.
        /// </summary>
        private const string CODEC_DESIGNER_VERSION = "WCD9360.1.0";
        #endregion

        #region Resource_File_V1
        /// <summary>
        /// Embedded resource that holds the CODEC_DEF entries; it is read again on each support
        /// check.
        /// </summary>
        private const string WCD936x_ADIE_DEF = @"CodecPlugin.Resources.ADIE_Register_Definitions.xml";

        // Supported Codec Features
        private const string WCD936x_SUPPORTED_CODEC_FEATURES = @"CodecPlugin.Resources.Supported_Codec_Features.xml";
        #endregion

        // plug-in host for graph editor calls from code
        GraphEditorPluginHost m_graphPluginHost;

        /// <summary>
        /// Created in InitializePlugin from the same host and graph host; SetModuleList forwards to
        /// it.
        /// </summary>
        DataUpdateWizardHost m_dataUpdateWizardHost;

        /// <summary>
        /// Fixed identity returned by CodecIdentifier; it is the same for every instance.
        /// </summary>
        Guid guid = new Guid("6840E619-31B8-4052-8343-CCA6FAE87E8F");

        #endregion

        #region Constructors
        public MainCodecPlugin936xv1()
        {
            m_CodecName = CODEC_DESIGNER_VERSION;
            m_CodecVerInfo = new VersionInfo(CODEC_DESIGNER_VERSION, 1, 0, 0);
            m_IsQCInternalMode = false;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Base initialisation runs first. The three helpers are then built from m_iCPH, and the
        /// wizard host is given the same graph host instance.
        /// </summary>
        public override void InitializePlugin(obviro.mm.avt.CodecPluginHost.ICodecPluginHost iCPHost)
        {
            base.InitializePlugin(iCPHost);
            m_graphPluginHost = new GraphEditorPluginHost(m_iCPH);
            m_dataUpdateWizardHost = new DataUpdateWizardHost(m_iCPH, m_graphPluginHost);
            m_realtimeTuningController = new RealtimeTuningController(m_iCPH.cphRegisterTuningHandle);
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
        /// Both tuning handles return the plug-in itself, so callers reach the base class
        /// implementations through this object.
        /// </summary>
        public override IRealtimeTuning RegisterTuningHandle { get { return this; } }
        public override IWDSPTuning WDSPTuningHandle { get { return this; } }

        public override bool GetRegisterTuningControl(List<ADIECodecInfo> adieCodecInfoList,
                                                   out UserControl registerTuningControl)
        {
            return base.GetRegisterTuningControl(adieCodecInfoList, out registerTuningControl);
        }

        /// <summary>
        /// Returns true only when the host reports a non-null codec list and every codec in it
        /// matches a non-internal CODEC_DEF by ID, major revision and minor revision. An empty list
        /// therefore counts as supported, and a null list as not supported.
        /// </summary>
        protected override bool IsADIECodecSupported_1_2(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            List<ADIECodecInfo> adieCodecInfoList;
            h_registerRTCTuning.GetCodecInfo_V2(out adieCodecInfoList);
            
            if (adieCodecInfoList != null)
            {
                XmlDocument adieDefinition = null;
                XmlReadResource.ReadResource(WCD936x_ADIE_DEF, ref adieDefinition); 

                bool isSupported = true;

                for (int i = 0, n = adieCodecInfoList.Count; i < n; i++)
                {
                    // For a codec with ID 5, major 1 and minor 0 this builds
                    // DEFINITIONS/CODEC_DEF[@ID_V_1_2='5' and @MajorRevision='1' and
                    // @MinorRevision='0' and @internal='false'].
                    XmlNode adieDefinitionNode = adieDefinition.SelectSingleNode("DEFINITIONS/CODEC_DEF[" +
                                                                                  "@ID_V_1_2=" + "'" + adieCodecInfoList[i].CodecId.ToString() + "'" + " and " +
                                                                                  "@MajorRevision=" + "'" + adieCodecInfoList[i].CodecMajorRevision.ToString() + "'" + " and " +
                                                                                  "@MinorRevision=" + "'" + adieCodecInfoList[i].CodecMinorRevision.ToString() + "'" + " and " +
                                                                                  "@internal=" + "'" + "false" + "'" +
                                                                                  "]");

                    if (adieDefinitionNode == null)
                    {
                        isSupported = false;
                        // One unmatched codec makes the whole list unsupported, so the remaining
                        // entries are not checked.
                        break;
                    }
                }
                return isSupported;
            }

            return false;
        }

        #region IGEP_External Implementation

        /// <summary>
        /// When the graph editor yields no control, control is null and only the converted result
        /// is returned. Otherwise the control's OnGraphModified is hooked before the WPF control is
        /// taken, so edits made in it reach the shared graph host.
        /// </summary>
        public override CPResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out System.Windows.Controls.Control control)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            IGraphControl graphControl;
            GEResult geResult = graphPlugin.GetGraphControl(deviceId, calibrationMode, out graphControl);
            if (graphControl == null)
            {
                control = null;
                return Utilities.GetCPResultFromGEResult(geResult);
            }
            graphControl.OnGraphModified += new EventHandler<BaseGraphModifiedEventArgs>(graphControl_OnGraphModified);
            geResult = graphControl.GetWPFControl(out control);
            return Utilities.GetCPResultFromGEResult(geResult);
        }

        public override CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            return m_dataUpdateWizardHost.SetModuleList(actionTypeToModuleListMap, out resultSummary);
        }

        /// <summary>
        /// Reads usecase graph data straight from a new GraphEditorPluginEx; nothing is cached
        /// here.
        /// </summary>
        public override CPResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            GEResult geResult = graphPlugin.GetGraphData(deviceId, out usecaseGraphData);
            return Utilities.GetCPResultFromGEResult(geResult);
        }

        public override CPResult AddUsecaseData(ICodecPluginHost codecPluginHost,
                                               uint deviceId,
                                               IUseCaseGraphData usecase)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping = null;
            // The payload map is built before the graph editor call, and its CPResult is not
            // checked.
            GetPayloadMapping(codecPluginHost, usecase, out payloadMapping);
            GEResult geResult = graphPlugin.AddUsecaseData(deviceId, usecase, payloadMapping);

            return Utilities.GetCPResultFromGEResult(geResult);
        }

        /// <summary>
        /// Builds a map of module ID to instance ID to parameter ID to payload bytes for every
        /// module in every subgraph of the usecase. Each module/instance pair is filled once: the
        /// first occurrence gets an entry and its parameters, and later occurrences of the same
        /// pair are skipped. Parameter IDs come from the passed host's WDSP handle, while payloads
        /// are read through m_iCPH. A parameter whose read fails is left out, and an instance whose
        /// parameter list cannot be read keeps an empty map. The result is a new CPResult whatever
        /// happens.
        /// </summary>
        private CPResult GetPayloadMapping(ICodecPluginHost codecPluginHost, IUseCaseGraphData usecase, out Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping)
        {
            payloadMapping = new Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>>();
            foreach (ISubGraphData subGraphData in usecase.SubGraphsList)
            {
                foreach (IModuleData modData in subGraphData.ModuleList)
                {
                    // The module is already present from an earlier entry, so only an instance
                    // that has not been seen yet is added and filled.
                    if (payloadMapping.ContainsKey(modData.ModuleId))
                    {
                        if (!payloadMapping[modData.ModuleId].ContainsKey(modData.InstanceId))
                        {
                            Dictionary<ushort, Dictionary<uint, byte[]>> parameterMapping = new Dictionary<ushort, Dictionary<uint, byte[]>>();
                            payloadMapping[modData.ModuleId].Add(modData.InstanceId, new Dictionary<uint, byte[]>());
                            IList<UInt32> paramIdList = null;
                            if (codecPluginHost.cphWdspTuningHandle.GetParamListForWDSPModule(modData.ModuleId, out paramIdList))
                            {
                                foreach (uint paramId in paramIdList)
                                {
                                    Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>()
                                    { {TABLE_INDEX.MODULE, modData.ModuleId},
                                      {TABLE_INDEX.INSTANCE, modData.InstanceId},
                                      {TABLE_INDEX.PARAM, paramId} });

                                    byte[] paramPayloadData = null;
                                    // Each parameter is requested with its module, instance and
                                    // parameter indices; only successful reads are stored.
                                    if (m_iCPH.cphWdspTuningHandle.GetCalData(0x21, indices, out paramPayloadData))
                                    {
                                        payloadMapping[modData.ModuleId][modData.InstanceId].Add(paramId, paramPayloadData);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // First occurrence of this module: create its instance map, then the empty
                        // parameter map for this instance.
                        Dictionary<ushort, Dictionary<uint, byte[]>> parameterMapping = new Dictionary<ushort, Dictionary<uint, byte[]>>();
                        payloadMapping.Add(modData.ModuleId, parameterMapping);
                        payloadMapping[modData.ModuleId].Add(modData.InstanceId, new Dictionary<uint, byte[]>());
                        IList<UInt32> paramIdList = null;
                        if (codecPluginHost.cphWdspTuningHandle.GetParamListForWDSPModule(modData.ModuleId, out paramIdList))
                        {
                            foreach (uint paramId in paramIdList)
                            {
                                Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>()
                                { {TABLE_INDEX.MODULE, modData.ModuleId},
                                  {TABLE_INDEX.INSTANCE, modData.InstanceId},
                                  {TABLE_INDEX.PARAM, paramId} });

                                byte[] paramPayloadData = null;
                                if (m_iCPH.cphWdspTuningHandle.GetCalData(0x21, indices, out paramPayloadData))
                                {
                                    payloadMapping[modData.ModuleId][modData.InstanceId].Add(paramId, paramPayloadData);
                                }
                            }
                        }
                    }
                }
            }

            return new CPResult();
        }

        public override CPResult UpdateUsecaseData(ICodecPluginHost codecPluginHost,
                                                   uint deviceId,
                                                   IUseCaseGraphData refUsecase,
                                                   IUseCaseGraphData targetUsecase)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping = null;
            // Payloads are gathered from the reference usecase only, then passed together with
            // both usecases to the graph editor.
            GetPayloadMapping(codecPluginHost, refUsecase, out payloadMapping);
            GEResult geResult = graphPlugin.UpdateUsecaseData(deviceId, refUsecase, targetUsecase, payloadMapping);
            return Utilities.GetCPResultFromGEResult(geResult);
        }

        /// <summary>
        /// Forwards graph edits from any control created by GetGraphControl to the shared graph
        /// host.
        /// </summary>
        void graphControl_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            m_graphPluginHost.OnGraphModified(e);
        }

        /// <summary>
        /// Reads the embedded feature list on each call and returns its SUPPORTED_CODEC_FEATURES
        /// node, which is null if the document has no such root.
        /// </summary>
        public override XmlNode GetCodecSupportedFeatures()
        {
            XmlDocument xmlDoc = null;
            XmlReadResource.ReadResource(WCD936x_SUPPORTED_CODEC_FEATURES, ref xmlDoc);
            return xmlDoc.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
        }
        #endregion
        #endregion
    }
}

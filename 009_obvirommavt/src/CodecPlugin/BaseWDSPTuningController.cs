/*
 * Exposes WDSP graph editing and data-update operations to the codec plugin host by routing them
 * to a graph-editor plugin and a data-update wizard. The constructor builds one
 * GraphEditorPluginHost from the codec plugin host and hands that same instance to the
 * DataUpdateWizardHost, so both work over shared graph state. Each graph call creates a new
 * GraphEditorPluginEx over the shared host and converts its GEResult into a CPResult. Before a use
 * case is added or updated, its calibration payloads are read through the host's WDSP tuning
 * handle and passed along. Edits made in a returned graph control are forwarded back to the graph
 * host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Pipes;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.CodecPlugin.RealtimeTuning;
using obviro.mm.avt.GraphEditorPlugin;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Base implementation meant for subclassing, since its only constructor is protected.
    /// </summary>
    public class BaseWDSPTuningController : IWDSPTuningController
    {
        #region Properties

        /// <summary>
        /// Codec plugin host whose WDSP tuning handle supplies module definitions, per-module
        /// parameter lists and calibration payloads.
        /// </summary>
        private ICodecPluginHost _cPHost;

        /// <summary>
        /// Shared by every GraphEditorPluginEx this class creates and by the wizard host, and the
        /// receiver of forwarded graph-modified events.
        /// </summary>
        WDSPTuning.GraphEditorPluginHost m_graphPluginHost;
        WDSPTuning.DataUpdateWizardHost m_dataUpdateWizardHost;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the WPF control for a device's graph in the given calibration mode. If the
        /// plugin yields no graph control, control is set to null and the plugin's converted result
        /// is returned. Otherwise the handler is attached before the WPF control is fetched, so
        /// each call adds one subscription on the graph control it gets back.
        /// </summary>
        public virtual CPResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out System.Windows.Controls.Control control)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            IGraphControl graphControl;
            GEResult geResult = graphPlugin.GetGraphControl(deviceId, calibrationMode, out graphControl);
            if (graphControl == null)
            {
                control = null;
                return WDSPTuning.Utilities.GetCPResultFromGEResult(geResult);
            }

            // register for OnGraphModified events here
            if (graphControl != null)
                graphControl.OnGraphModified += new EventHandler<BaseGraphModifiedEventArgs>(graphControl_OnGraphModified);

            geResult = graphControl.GetWPFControl(out control);
            return WDSPTuning.Utilities.GetCPResultFromGEResult(geResult);
        }

        /// <summary>
        /// The plugin fills the per-use-case dictionary itself, and only its result code is
        /// converted.
        /// </summary>
        public virtual CPResult GetGraphData(uint deviceId, out Dictionary<uint, IUseCaseGraphData> usecaseGraphData)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            GEResult geResult = graphPlugin.GetGraphData(deviceId, out usecaseGraphData);

            return WDSPTuning.Utilities.GetCPResultFromGEResult(geResult);
        }

        /// <summary>
        /// The WDSP module definitions of the session, and the parameter definitions they hold.
        /// </summary>
        public virtual CPResult GetDefinitionsFromSession(out IList<IModuleDefinition> moduleList, out IList<IParamDefinition> paramList)
        {
            // Set first so that it is null when the host call fails, while moduleList holds
            // whatever that call wrote.
            paramList = null;
            if (!_cPHost.cphWdspTuningHandle.GetDefinitionsFromSession(DSP_TYPE.WDSP, out moduleList))
            {
                return new CPResult(CPResult.RESULT_TYPE.ERROR,
                    CPResult.ERROR_CODE.UNKNOWN,
                    "Unable to get Module Definitions from Host Side");
            }
            // Flattens parameter definitions in module order, so a definition reachable from two
            // modules appears once for each module.
            paramList = moduleList.SelectMany(module => module.ParamDefinitions).ToList();
            return new CPResult();
        }

        /// <summary>
        /// Passed straight to the wizard host, which reports for each action type whether each
        /// module was accepted.
        /// </summary>
        public virtual CPResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result)
        {
            return m_dataUpdateWizardHost.SetModuleList(actionTypeToModuleListMap, out result);
        }

        public virtual CPResult AddUsecaseData(uint deviceId,IUseCaseGraphData usecase)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping = null;
            // The CPResult returned here is not checked, so the mapping holds whatever payloads
            // could be read.
            GetPayloadMapping(_cPHost, usecase, out payloadMapping);
            GEResult geResult = graphPlugin.AddUsecaseData(deviceId, usecase, payloadMapping);
            return WDSPTuning.Utilities.GetCPResultFromGEResult(geResult);
        }

        public virtual CPResult UpdateUsecaseData(uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase)
        {
            IGraphEditorPlugin graphPlugin = new GraphEditorPluginEx(m_graphPluginHost);
            Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping = null;
            // Payloads are gathered from the reference use case, not the target, and are handed
            // over with the update.
            GetPayloadMapping(_cPHost, refUsecase, out payloadMapping);
            GEResult geResult = graphPlugin.UpdateUsecaseData(deviceId, refUsecase, targetUsecase, payloadMapping);
            return WDSPTuning.Utilities.GetCPResultFromGEResult(geResult);
        }

        #endregion

        #region NonPublic Methods

        /// <summary>
        /// Relays edits made in a graph control obtained from GetGraphControl to the shared graph
        /// host.
        /// </summary>
        private void graphControl_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            // call graph plugin method
            m_graphPluginHost.OnGraphModified(e);
        }

        /// <summary>
        /// Builds a moduleId → instanceId → paramId → payload map covering every module in every
        /// subgraph of the use case. The first time a module/instance pair appears, the host is
        /// asked for that module's parameter IDs, and each one is read with MODULE, INSTANCE and
        /// PARAM indices. Later repeats of the pair are skipped, so each payload is read once.
        /// Example: subgraphs holding module 10 instance 1 twice and module 10 instance 2 once give
        /// one module key with two instance entries. Only a success result is returned.
        /// </summary>
        private CPResult GetPayloadMapping(ICodecPluginHost codecPluginHost, IUseCaseGraphData usecase, out Dictionary<uint, Dictionary<UInt16, Dictionary<uint, byte[]>>> payloadMapping)
        {
            payloadMapping = new Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>>();
            foreach (ISubGraphData subGraph in usecase.SubGraphsList)
            {
                foreach (IModuleData module in subGraph.ModuleList)
                {
                    // The module was already seen, so only an instance not yet listed under it
                    // gets filled in.
                    if (payloadMapping.ContainsKey(module.ModuleId))
                    {
                        if (!payloadMapping[module.ModuleId].ContainsKey(module.InstanceId))
                        {
                            Dictionary<ushort, Dictionary<uint, byte[]>> pMapping = new Dictionary<ushort, Dictionary<uint, byte[]>>();
                            payloadMapping[module.ModuleId].Add(module.InstanceId, new Dictionary<uint, byte[]>());
                            IList<uint> paramIdsList = null;
                            // If the host has no parameter list for the module, the instance entry
                            // stays empty.
                            if (codecPluginHost.cphWdspTuningHandle.GetParamListForWDSPModule(module.ModuleId, out paramIdsList))
                            {
                                foreach (uint paramId in paramIdsList)
                                {
                                    Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>()
                                {
                                    {TABLE_INDEX.MODULE,module.ModuleId},
                                    {TABLE_INDEX.INSTANCE,module.InstanceId},
                                    {TABLE_INDEX.PARAM,paramId}
                                });

                                    byte[] payload = null;
                                    // Parameters whose calibration data cannot be read are left
                                    // out rather than stored as null.
                                    if (_cPHost.cphWdspTuningHandle.GetCalData(33, indices, out payload))
                                    {
                                        payloadMapping[module.ModuleId][module.InstanceId].Add(paramId, payload);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // This is the first sighting of the module ID, so its instance level is
                        // created before the instance is filled.
                        Dictionary<ushort, Dictionary<uint, byte[]>> pMapping = new Dictionary<ushort, Dictionary<uint, byte[]>>();
                        payloadMapping.Add(module.ModuleId, pMapping);

                        payloadMapping[module.ModuleId].Add(module.InstanceId, new Dictionary<uint, byte[]>());
                        IList<uint> paramIdsList = null;
                        if (codecPluginHost.cphWdspTuningHandle.GetParamListForWDSPModule(module.ModuleId, out paramIdsList))
                        {
                            foreach (uint paramId in paramIdsList)
                            {
                                Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>()
                                {
                                    {TABLE_INDEX.MODULE,module.ModuleId},
                                    {TABLE_INDEX.INSTANCE,module.InstanceId},
                                    {TABLE_INDEX.PARAM,paramId}
                                });

                                byte[] payload = null;
                                if (_cPHost.cphWdspTuningHandle.GetCalData(33, indices, out payload))
                                {
                                    payloadMapping[module.ModuleId][module.InstanceId].Add(paramId, payload);
                                }
                            }
                        }
                    }
                }
            }

            return new CPResult();
        }
        #endregion

        #region constructor

        /// <summary>
        /// The graph host must exist before the wizard host, because the wizard host receives it.
        /// </summary>
        protected BaseWDSPTuningController(ICodecPluginHost iCPH)
        {
            _cPHost = iCPH;
            m_graphPluginHost = new WDSPTuning.GraphEditorPluginHost(iCPH);
            m_dataUpdateWizardHost = new WDSPTuning.DataUpdateWizardHost(iCPH, m_graphPluginHost);
        }

        #endregion constructor

    }

}

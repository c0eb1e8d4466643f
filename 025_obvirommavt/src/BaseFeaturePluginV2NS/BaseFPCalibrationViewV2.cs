/*
 * Builds calibration (data) views and topology summary blocks for modules. Each module's
 * definition is looked up through the host's definitions manager first, falling back to the
 * plugin's own definition list. The public GetCalibrationView hands volume data to a
 * VolumeCalViewsHolder after building controllers from its first PID group, and both branches wire
 * holder events to virtual handlers that sync sibling controllers and open help.
 * GetTopologyViewBlock renders a check box when any payload PID is in _checkBoxEnablePIds and a
 * text block otherwise. Most members are virtual so subclasses can replace individual steps.
 */
using System.Windows.Controls;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using static obviro.mm.avt.UtilityLib.Tokens;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;

namespace obviro.mm.avt.BaseFeaturePluginV2NS
{
    /// <summary>
    /// Base calibration-view implementation; the constructor is protected, so instances come only
    /// from subclasses.
    /// </summary>
    public class BaseFPCalibrationViewV2 : IFP_CalibrationView
    {
        /// <summary>
        /// Fallback definitions consulted only when the host lookup fails, matched by ModuleId
        /// alone.
        /// </summary>
        protected ReadOnlyCollection<IModuleDefinition> _moduleDefinitionsList;
        /// <summary>
        /// PIDs whose presence in a module payload turns its topology block into a check box;
        /// nothing in this class adds to it, so it stays empty unless a subclass fills it.
        /// </summary>
        protected List<uint> _checkBoxEnablePIds;

        protected ILogger _logger;
        protected string _mainLogControlId;

        protected Utils _utilsInstance;


        /// <summary>
        /// The definitions collection is stored as passed in, and the shared logger singleton is
        /// captured once for every later log call.
        /// </summary>
        protected BaseFPCalibrationViewV2(ReadOnlyCollection<IModuleDefinition> moduleDefinitionsList)
        {
            _logger = Logger.Instance;
            _mainLogControlId = _logger.MainLogControlId;
            _checkBoxEnablePIds = new List<uint>();
            _moduleDefinitionsList = moduleDefinitionsList;
        }

        public virtual FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl CalViewControl)
        {
            // Volume data is a map of PID groups; its first group stands in for the module data,
            // while the full map is handed to the volume holder.
            if (moduleData is IVolumeModuleData)
            {
                var volumeModData = moduleData as IVolumeModuleData;
                Dictionary<uint, Dictionary<uint, byte[]>> volumeData;
                volumeModData.GetAllPIDData(out volumeData);

                // First needs at least one group in the map; only that group's payloads feed the
                // generic view.
                var moduleData_n = new ModuleData(volumeData.First().Value);
                ICalViewsHolder calViewHolder;
                // The out parameter's type selects the protected overload that builds the actual
                // holder, so this is not a recursive call.
                var res = GetCalibrationView(context, featurePluginHost, indices, moduleData_n, out calViewHolder);
                if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    var volumeCalViewHolder = new VolumeCalViewsHolder(calViewHolder, volumeData);
                    volumeCalViewHolder.OnCalibrationDataModified += OnCalViewHolderCalibDataModified;
                    volumeCalViewHolder.OnCalViewTabSelectionChanged += OnCalViewTabSelectionChanged;
                    volumeCalViewHolder.OnHelpRequested += OnHelpRequested;
                    CalViewControl = volumeCalViewHolder;
                }
                else
                {
                    CalViewControl = null;
                }
                return res;
            }
            else
            {
                ICalViewsHolder calViewHolder;
                var res = GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                // Events are hooked only when a holder exists, so a failing or null result yields
                // a null control.
                if (res.Code == FPResult.ERROR_CODE.SUCCESS && calViewHolder != null)
                {
                    calViewHolder.OnCalibrationDataModified += OnCalViewHolderCalibDataModified;
                    calViewHolder.OnCalViewTabSelectionChanged += OnCalViewTabSelectionChanged;
                    calViewHolder.OnHelpRequested += OnHelpRequested;
                    CalViewControl = calViewHolder;
                }
                else
                {
                    CalViewControl = null;
                }
                return res;
            }
        }

        protected virtual void OnCalViewTabSelectionChanged(ICalViewsHolder calViewsHolder, CalViewTabSelectionChangedEventArgs selectionChangedEventArgs)
        {
        }

        /// <summary>
        /// Pushes the edited payloads to every controller except the one that raised the change, so
        /// the source view is not overwritten with its own edit.
        /// </summary>
        protected virtual void OnCalViewHolderCalibDataModified(ICalViewsHolder calViewsHolder, ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            foreach (var viewController in calViewsHolder.CalViewControllersList)
            {
                if (viewController != calViewController)
                {
                    viewController.UpdatePayloadToView(interfaceIdToPayloadMap);
                }
            }
        }


        protected virtual void OnHelpRequested(string keyword)
        {
            HelpWindowUtils.GetInstance().ShowHelpWindow(keyword);
        }

        /// <summary>
        /// This method generates and returns the topology block control which will be the view for summarized view of the Module
        /// </summary>
        /// <param name="TPViewBlockControl"> Output Topology Block Control</param>
        /// <returns> Possible Errors are
        /// 1. Invalid Module Id 
        /// </returns>
        public virtual FPResult GetTopologyViewBlock(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, bool showInstanceId, IModuleData moduleData, out TopologyBlockControl TPViewBlockControl)
        {
            // A missing MODULE index is the only case here that returns an error result.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                TPViewBlockControl = null;
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            var moduleId = indices[CALTABLE_INDEX.MODULE];
            IModuleDefinition moduleDefinition;
            bool bPass;
            // The topology-aware lookup needs both an INSTANCE index and a nonzero TopologyId;
            // otherwise only the module id is used.
            if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE) && context.TopologyId != 0)
            {
                bPass = GetModuleDefinition(context.TopologyId, moduleId, indices[CALTABLE_INDEX.INSTANCE], featurePluginHost.hDefinitionsManager, out moduleDefinition);
            }
            else
            {
                bPass = GetModuleDefinition(moduleId, featurePluginHost.hDefinitionsManager, out moduleDefinition);
            }

            // An unknown module still gets a block labelled "Module_" plus the converted id, and a
            // default FPResult is returned instead of the error GetCalibrationView gives.
            if (!bPass || moduleDefinition == null)
            {
                var textBlockControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, "Module_" + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                TPViewBlockControl = textBlockControl;
                return new FPResult();
            }

            // An empty display name falls back to ModuleName; with showInstanceId and instance 3,
            // "Gain" becomes "Gain_3".
            var modName = (!string.IsNullOrEmpty(moduleDefinition.ModuleDisplayName) ? moduleDefinition.ModuleDisplayName : moduleDefinition.ModuleName);

            if (showInstanceId && indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
            {
                modName = modName + "_" + indices[CALTABLE_INDEX.INSTANCE];
            }

            Dictionary<uint, byte[]> modPayloadMap;
            moduleData.GetAllPIDData(out modPayloadMap);

            // Without payload data no check box can be chosen, so a plain text block is returned,
            // also without the deprecation notice.
            if (modPayloadMap == null)
            {
                var textBlockControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, modName);
                TPViewBlockControl = textBlockControl;
                return new FPResult();
            }

            bool hasCheckBoxId = false;
            uint checkBoxPId = 0;
            // Keys are scanned in the dictionary's order and the first one listed in
            // _checkBoxEnablePIds is used; later matches are ignored.
            foreach (var pid in modPayloadMap.Keys)
            {
                if (_checkBoxEnablePIds.Contains(pid))
                {
                    checkBoxPId = pid;
                    hasCheckBoxId = true;
                    break;
                }
            }

            if (hasCheckBoxId)
            {
                var isChecked = GetCheckBoxCheckStatusBasedOnPayload(checkBoxPId, modPayloadMap[checkBoxPId]);
                var checkBoxControl = new CheckBoxTopologyControl(context.Mode, indices, moduleData, checkBoxPId, isChecked, modName);
                // The notice is shown whenever Deprecated has a value, passing true or false
                // through.
                if (moduleDefinition.Deprecated != null)
                    checkBoxControl.ShowDeprecationNotification(moduleDefinition.Deprecated.Value);
                checkBoxControl.OnCheckBoxValueChanged += checkBoxTopologyControl_OnCheckBoxValueChanged;
                // A read-only parameter definition for the check box PID leaves the box visible
                // but disabled.
                var paramDef = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == checkBoxPId);
                if (paramDef != null && paramDef.IsReadOnly)
                {
                    checkBoxControl.IsEnabled = false;
                }
                TPViewBlockControl = checkBoxControl;
            }
            else
            {
                var textBlockControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, modName);
                if (moduleDefinition.Deprecated != null)
                    textBlockControl.ShowDeprecationNotification(moduleDefinition.Deprecated.Value);
                TPViewBlockControl = textBlockControl;
            }

            return new FPResult();
        }

        /// <summary>
        /// Writes 1 or 0 into byte 0 of the array the control supplies, changing it in place; the
        /// other bytes are left as they were.
        /// </summary>
        protected virtual void checkBoxTopologyControl_OnCheckBoxValueChanged(bool isChecked, uint checkBoxInterfaceId, byte[] payload)
        {
            var value = isChecked ? ((byte)1) : ((byte)0);
            payload[0] = value;
        }

        /// <summary>
        /// Only a first byte of exactly 1 counts as checked, so 0 or 2 both read as unchecked; an
        /// empty array has no byte 0 to read.
        /// </summary>
        protected virtual bool GetCheckBoxCheckStatusBasedOnPayload(uint checkBoxPId, byte[] payload)
        {
            return payload[0] == 1;
        }


        /// <summary>
        /// This method generates and returns the Calibration View (Data View) for the module.
        /// </summary>
        /// <param name="context"> Calibration Data Context containing module definition and module Information </param>
        /// <param name="featurePluginHost"> Feature Plugin Host </param>
        /// <param name="calViewHolder">Output Calibration View Holder</param>
        /// <returns>Possible Errors are
        /// 1. Invalid Module Id 
        /// </returns>
        protected virtual FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            var moduleId = indices[CALTABLE_INDEX.MODULE];
            IModuleDefinition moduleDefinition;
            bool bPass;
            // Same definition lookup as GetTopologyViewBlock, but here a missing definition is an
            // error with a null holder.
            if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE) && context.TopologyId != 0)
            {
                bPass = GetModuleDefinition(context.TopologyId, moduleId, indices[CALTABLE_INDEX.INSTANCE], featurePluginHost.hDefinitionsManager, out moduleDefinition);
            }
            else
            {
                bPass = GetModuleDefinition(moduleId, featurePluginHost.hDefinitionsManager, out moduleDefinition);
            }
            if (!bPass || moduleDefinition == null)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Module Definition Either On Host Side or Feature Plugin Side");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Module Definition Either On Host Side or Feature Plugin Side");
            }

            Dictionary<uint, byte[]> modPayloadMap;
            moduleData.GetAllPIDData(out modPayloadMap);
            // The base hook returns null, so the holder gets no batch-copy function unless a
            // subclass supplies one.
            CopyModuleDataDelegate batchCopyDelegate = GetBatchCopyFunctionPointer(context.Mode, moduleId);
            List<uint> batchCopyAllowedPIdsList;
            GetBatchCopyAllowedPIdsList(moduleDefinition, out batchCopyAllowedPIdsList);
            // The holder title uses ModuleDisplayName directly, without the ModuleName fallback
            // the topology block applies.
            calViewHolder = new CalViewsHolder(moduleDefinition.ModuleDisplayName, batchCopyAllowedPIdsList, batchCopyDelegate);


            var errorNotification = string.Empty;

            // The deprecation notification is added or removed only when Deprecated has a value; a
            // null leaves the holder's notifications untouched.
            if (moduleDefinition.Deprecated != null)
            {
                if (moduleDefinition.Deprecated.Value)
                {
                    calViewHolder.Notification("N_DEPRECATED", NOTIFICAION_OP.ADD, "This module will be deprecated soon");
                }
                else
                {
                    calViewHolder.Notification("N_DEPRECATED", NOTIFICAION_OP.REMOVE, "This module will be deprecated soon");
                }
            }

            // errorNotification is still empty here, so this just clears any N_ERROR notification.
            calViewHolder.Notification("N_ERROR", NOTIFICAION_OP.REMOVE, errorNotification);

            // Exactly one controller, titled "Generic View", is registered; the result of loading
            // moduleData into it becomes the method's result.
            ICalViewController defaultViewController = new GenericCalViewExController(calViewHolder, moduleDefinition, featurePluginHost.hDefinitionsManager, context.Mode);
            calViewHolder.AddView(defaultViewController, "Generic View");
            FPResult genericRes = calViewHolder.UpdatePayloadToView(moduleData);

            return genericRes;
        }


        /// <summary>
        /// Hook for subclasses to supply a batch-copy function per calibration mode and module.
        /// </summary>
        protected virtual CopyModuleDataDelegate GetBatchCopyFunctionPointer(CALIBRATION_MODE mode, uint moduleId)
        {
            return null;
        }

        protected virtual void GetBatchCopyAllowedPIdsList(IModuleDefinition moduleDefinition, out List<uint> batchCopyAllowedPIdsList)
        {
            // Only parameters under the three calibration tool policies can be batch copied; the
            // list is empty if none match.
            batchCopyAllowedPIdsList = new List<uint>(moduleDefinition.ParamDefinitions.Where(item => item.ToolPolicy == TOOL_POLICY.CALIBRATION || item.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC
                || item.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY).Select(item => item.ParamId));
        }

        /// <summary>
        /// Host definitions take priority; a non-success code or a null definition triggers the
        /// local lookup, and false means neither source knew the module.
        /// </summary>
        protected virtual bool GetModuleDefinition(uint moduleId, IFPH_DefinitionsManager hDefinitionsProvider, out IModuleDefinition moduleDefinition)
        {
            var moduleDefinitionResult = hDefinitionsProvider.GetModuleDefinition(moduleId, out moduleDefinition);
            if (moduleDefinitionResult.Code == FPResult.ERROR_CODE.SUCCESS && moduleDefinition != null)
            {
                return true;
            }
            else
            {
                moduleDefinition = _moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == moduleId);
                return moduleDefinition != null;
            }
        }

        /// <summary>
        /// The fallback ignores topologyId and instanceId, returning the first local definition
        /// with a matching ModuleId.
        /// </summary>
        protected virtual bool GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, IFPH_DefinitionsManager hDefinitionsProvider, out IModuleDefinition moduleDefinition)
        {
            var moduleDefinitionResult = hDefinitionsProvider.GetModuleDefinition(topologyId, moduleId, instanceId, out moduleDefinition);
            if (moduleDefinitionResult.Code == FPResult.ERROR_CODE.SUCCESS && moduleDefinition != null)
            {
                return true;
            }
            else
            {
                moduleDefinition = _moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == moduleId);
                return moduleDefinition != null;
            }
        }
    }
}

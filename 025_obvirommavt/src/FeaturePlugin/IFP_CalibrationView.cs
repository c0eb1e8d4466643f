/*
 * Plugin-facing contracts for calibration views. IFP_CalibrationView creates a view control or a
 * topology block for a module from a data context, the host, caltable indices and an IModuleData;
 * ICalViewControl is the returned control, trading payloads as IModuleData;
 * IConfigurableCalViewControl adds a refresh and module-definition updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Windows.Controls;

namespace obviro.mm.avt.FeaturePlugin
{
    public interface IFP_CalibrationView
    {
        FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl CalViewControl);
        FPResult GetTopologyViewBlock(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, bool showInstanceId, IModuleData moduleData, out TopologyBlockControl TPViewBlockControl);
    }
    
    /// <summary>
    /// Unlike ICalViewController, payloads here travel as IModuleData, and Dispose reports an
    /// FPResult.
    /// </summary>
    public interface ICalViewControl
    {
        Control GetCalibrationView();
        FPResult GetPayloadFromView(out IModuleData moduleData);
        FPResult UpdatePayloadToView(IModuleData moduleData);
        FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus);
        FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg);
        FPResult GetSelectedIndiceInfo(out UInt32 selectedIndice);
        FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList);
        /// <summary>
        /// Batch copy is offered as a list of allowed PIDs plus a copy delegate obtained from the
        /// view.
        /// </summary>
        FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData);
        FPResult Dispose();
    }

    public interface IConfigurableCalViewControl : ICalViewControl
    {
        FPResult RefreshPayloadToView(IModuleData moduleData);
        FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, IModuleData moduleData);
        FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition);
    }

}

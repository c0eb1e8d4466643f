using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.OBPM.Model;

namespace obviro.mm.avt.OBPM.Controller.PluginManager
{
    // Interface to Plugin Manager, Get Calibration View.
    public interface IPM_CalibrationView
    {
        //History info and cache are saved in CalibrationViewManager, and if model data available,the model data is set to ModuleData when return
        OBPMRESULT GetModuleData(CALMODE calMode, Dictionary<com.obviro.mm.avt.qact.OBPMSessionManager.TABLE_INDEX, uint> indices, uint opID, out IModuleData moduleData);
        /// <summary>
        /// Builds or reuses the view control for one operator; calibviewAction chooses whether to
        /// update, refresh or do nothing.
        /// </summary>
        OBPMRESULT GetCalibrationView(DSP_TYPE dspType, ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, uint> indices, uint opID, IModuleData moduleData, out ICalViewControl calViewControl, ECALIBRATIOVIEWACTION calibviewAction);
        /// <summary>
        /// Reports the view status for the same calMode, indices and opID used to get the data.
        /// </summary>
        OBPMRESULT GetCalibrationViewStatus(CALMODE calMode, Dictionary<com.obviro.mm.avt.qact.OBPMSessionManager.TABLE_INDEX, uint> indices, uint opID, out CALVIEW_STATUS viewStatus );

        /// <summary>
        /// Marks the data for these indices and operator as fully set.
        /// </summary>
        OBPMRESULT SetDataComplete(CALMODE calMode, Dictionary<com.obviro.mm.avt.qact.OBPMSessionManager.TABLE_INDEX, uint> indices, uint opID);
    }
}

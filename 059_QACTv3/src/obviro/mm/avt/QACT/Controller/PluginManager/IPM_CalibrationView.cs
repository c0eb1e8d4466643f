using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.Model;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;//Indices

namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    /// <summary>
    /// Provides the methods and Events for Calibration View opration.
    /// </summary>
    public interface IPM_CalibrationView
    {
        /// <summary>
        /// Gets Module Data from the FeaturePlugin
        /// </summary>
        /// <param name="calMode">cal mode</param>
        /// <param name="indices">table indices</param>
        /// <param name="moduleData">Module data of the FeaturePlugin</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetModuleData(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out obviro.mm.avt.FeaturePlugin.IModuleData moduleData);

        /// <summary>
        /// Gets the Calibration View Control from FeaturePlugin
        /// </summary>
        /// <param name="context">DB view context</param>
        /// <param name="indices">table indices</param>
        /// <param name="moduleData">Module data of the FeaturePlugin</param>
        /// <param name="CalViewControl">FeaturePlugin ICalViewControl Ref</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetADSPCalibrationView(global::QACT.QACTView.DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, obviro.mm.avt.FeaturePlugin.IModuleData moduleData, out obviro.mm.avt.FeaturePlugin.ICalViewControl CalViewControl);

        /// <summary>
        /// Updates All the Control with new Calibration Data.
        /// </summary>
        /// <param name="dspType">DSP Type from Enums.DSP_TYPE</param>
        /// <param name="moduleId">MID of Plugin</param>
        void UpdateAllCalibrationViews(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType, uint moduleId);

        /// <summary>
        /// Clears all the Calibration Controls
        /// </summary>
        /// <param name="dspType">DSP Type from Enums.DSP_TYPE</param>
        /// <param name="moduleId">MID of Plugin</param>
        void ClearAllCalibrationViews(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType, uint moduleId);

        /// <summary>
        /// Removes the ICalViewControl for the specified indices from memory. 
        /// Should be called when Sub configuration is being changed.
        /// </summary>
        /// <param name="context">DB view context</param>
        /// <param name="indices">table indices for which we need to remove the FeaturePlugin CV Control</param>
        QACTRESULT RemoveCalibrationView(global::QACT.QACTView.DBViewContext context, Dictionary<TABLE_INDEX, uint> indices);

        /// <summary>
        /// Gets the TopologyViewBlock control from the FeaturePlugin of a given module.
        /// </summary>
        /// <param name="context">DB view context</param>
        /// <param name="indices">table indices</param>
        /// <param name="showInstanceId">Whether the instance ID is shown</param>
        /// <param name="moduleData">Module data of the FeaturePlugin</param>
        /// <param name="TPViewBlockControl">FeauturePlugin Topology Block View Control Ref</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetTopologyViewBlock(global::QACT.QACTView.DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, bool showInstanceId, obviro.mm.avt.FeaturePlugin.IModuleData moduleData, out obviro.mm.avt.FeaturePlugin.TopologyBlockControl TPViewBlockControl);

        /// <summary>
        /// Gets the Calibration View status of the Module from FeaturePlugin.
        /// </summary>
        /// <param name="calMode">cal mode</param>
        /// <param name="indices">table indices</param>
        /// <param name="viewStatus">out variable of CALVIEW_STATUS</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetCalibrationViewStatus(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS viewStatus);

        /// <summary>
        /// Gets the Batch copy allowed PID list from Feature.
        /// </summary>
        /// <param name="context">DB view context</param>
        /// <param name="indices">table indices</param>
        /// <param name="mid">ModuleID</param>
        /// <param name="moduleData">Module data of the FeaturePlugin</param>
        /// <param name="pidList">List of UInt32 PIDS</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetBatchCopyAllowedPIDList(global::QACT.QACTView.DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, uint mid, obviro.mm.avt.FeaturePlugin.IModuleData moduleData, out List<uint> pidList);

        /// <summary>
        /// GEt's the copy module data function pointer to the Feature for Instance ID special case handling.
        /// </summary>
        /// <param name="context">DB view context</param>
        /// <param name="indices">table indices</param>
        /// <param name="fpCopyModuleData">Function pointer to CopyModuleData method iplemented in Feature.</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT IsBatchCopySpecialCase(global::QACT.QACTView.DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, out obviro.mm.avt.FeaturePluginHost.CopyModuleDataDelegate fpCopyModuleData);

        /// <summary>
        /// Gets the Selected Index of table list from the Module Feature.
        /// </summary>
        /// <param name="calMode">cal mode</param>
        /// <param name="indices">table indices</param>
        /// <param name="selectedIndice">Selected Index</param>
        /// <returns>Retruns QACTRESULT.SUCCESS if the data is retrieved Succcssfull else Returns failure message</returns>
        QACTRESULT GetSelectedIndice(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out uint? selectedIndice);

        /// <summary>
        /// Clears all Calibration Controls.
        /// </summary>
        QACTRESULT ClearAllCalibrationViews();

        /// <summary>
        /// Sets the Data to complete if the user inputs a valid Model number. 
        /// </summary>
        /// <param name="calMode">cal mode</param>
        /// <param name="indices">table indices</param>
        /// <returns >retruns Success if the Request succeeds.</returns>
        QACTRESULT SetDataComplete(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices);

        /// <summary>
        /// Raised by feature to get persisted value of an UI control with inputs as Control X Path and returning the data.
        /// </summary>
        event DelegetGetUIPersistData GetUIPersistDataEvent;
    }
}

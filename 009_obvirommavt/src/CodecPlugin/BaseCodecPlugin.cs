/*
 * Serves as a base codec plugin. It holds the codec name, version and target-connection state, and
 * reports null handles and null definitions by default. Each path designer, topology, CDSP,
 * realtime, WDSP, WHS tuning and WHS calibration call is forwarded to a matching protected
 * controller field, and the base class never assigns those fields, so a derived class must set
 * each one before the calls that use it. InitializePlugin must run before the host reference and
 * target state are filled in. IsSupportedPlugin decides support either from the ADIE realtime
 * tuning version the host reports or, when no such handle is given, from an exact codec-name
 * match.
 */
#region Using directives

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Controls;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Diagnostics;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.CodecPlugin.Utility;

#endregion

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// This class provides the base skeleton for codec plugins and all other features required by the host plugin
    /// It provides base classes for important services and also initalizes references to the important hosts.
    /// The externally exposed codec plugin method set is defined in the same assembly as formal host-plugin contract.
    /// Derived classes are allowed to override some of these methods to add functionality, but not required.
    /// </summary>
    public class BaseCodecPlugin : ICodecPlugin, ICodecPathDesigner, ICDSPTopologyData, ICDSPTopologyDesigner, IRealtimeTuning, IWDSPTuning, IWHSTuning, IWHSCalibrationData
    {
        #region Members

        #region Implementation specific members

        /// <summary>
        /// Read once from the host in InitializePlugin and not refreshed by this class afterwards;
        /// it stays false until that call.
        /// </summary>
        protected bool m_targetConnected;
        /// <summary>
        /// IsSupportedPlugin compares this with == (ordinal, case-sensitive), so a plugin that
        /// keeps this default only matches a host asking for exactly "Unknown Codec".
        /// </summary>
        protected string m_CodecName = "Unknown Codec";
        protected string m_DefaultEvent = String.Empty;
        protected VersionInfo m_CodecVerInfo;
        /// <summary>
        /// Host reference stored by InitializePlugin; it is null before that call.
        /// </summary>
        protected ICodecPluginHost m_iCPH;
        /// <summary>
        /// Returned by IsQCInternalMode; the constructor sets it to false and nothing in this class
        /// changes it.
        /// </summary>
        protected bool m_IsQCInternalMode;
        #endregion

        #region Controllers
        /// <summary>
        /// Receives every topology designer call; while it is null, those calls throw
        /// NullReferenceException.
        /// </summary>
        protected ICodecTopologyDesignerController m_topologyDesignerController;
        /// <summary>
        /// Receives the GetCodecPathDesignerView call and has the same null rule as the topology
        /// controller.
        /// </summary>
        protected ICodecPathDesignerController m_pathDesignerController;
        /// <summary>
        /// Receives the CDSP device calls (create, update properties, edit ID, delete, data views).
        /// </summary>
        protected ICDSPDataController m_CDSPDataController;
        /// <summary>
        /// Like the fields above, each of these controllers stays null in the base class and must
        /// be set before its interface methods are called.
        /// </summary>
        protected IRealtimeTuningController m_realtimeTuningController;
        protected IWDSPTuningController m_wdspTuningController;
        protected IWHSTuningController m_whsTuningController;
        protected IWHSCalibrationDataController m_whsCalibrationDataController;
        #endregion

        #endregion

        #region Implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseCodecPlugin()
        {
            m_CodecName = "Unknown Codec";

            m_IsQCInternalMode = false;

            // Version that CodecVersion reports until a derived class replaces m_CodecVerInfo.
            m_CodecVerInfo = new VersionInfo("UNKNOWN", 0, 0, 0); ;
        }

        #endregion

        #region ICodecPlugin methods
        /// <summary>
        /// Every handle property here returns null, so a plugin exposes one of these interfaces
        /// through its handle only by overriding that property.
        /// </summary>
        public virtual IRealtimeTuning RegisterTuningHandle { get { return null; } }

        public virtual ICodecPathDesigner CodecPathDesignerHandle { get { return null; } }

        public virtual ICDSPTopologyData CDSPTopologyDataHandle { get { return null; } }

        public virtual ICDSPTopologyDesigner CDSPTopologyDesignerHandle { get { return null; } }

        public virtual IWDSPTuning WDSPTuningHandle { get { return null; } }

        public virtual IWHSTuning WHSTuningHandle { get { return null; } }

        public virtual IWHSCalibrationData WHSCalibrationDataHandle { get { return null; } }


        /// <summary>
        /// These three read the fields directly, so a derived class can change what they report
        /// either by setting the fields or by overriding the properties.
        /// </summary>
        public virtual VersionInfo CodecVersion { get { return m_CodecVerInfo; } }

        public virtual string CodecName { get { return m_CodecName; } }

        public virtual bool IsQCInternalMode { get { return m_IsQCInternalMode; } }

        // Initialize the codec plugin
        public virtual void InitializePlugin(ICodecPluginHost iCPHost)
        {
            // Must run before any call that needs the host, because m_iCPH and m_targetConnected
            // are only filled in here.
            m_iCPH = iCPHost;

            // Get operating mode
            m_targetConnected = iCPHost.IsTargetConnected();
        }

        /// <summary>
        /// With a realtime tuning handle, the answer comes only from the ADIE version check and
        /// strCodecName is ignored; without one, it is a name match. Example: with a null handle
        /// and the default m_CodecName, "Unknown Codec" gives true and "unknown codec" gives false.
        /// </summary>
        public virtual bool IsSupportedPlugin(string strCodecName, ICPH_RealtimeTuning h_registerRTCTuning)
        {
            bool bSupportedPlugin = false;

            if (h_registerRTCTuning != null)
            {
                if (IsADIECodecSupported(h_registerRTCTuning))
                {
                    bSupportedPlugin = true;
                }
            }
            else
            {
                if (strCodecName == m_CodecName)
                {
                    bSupportedPlugin = true;
                }
            }

            return bSupportedPlugin;
        }

        #endregion

        #region ICodecPathDesigner methods
        public virtual void UpdateCustomTopologyDefinitions(string customTopologyXmlDefinitions)
        {
            // Nothing to do here. Plugin which supports custom topologies should implement this function.
        }

        /// <summary>Returns the static definitions available in the plugin</summary>
        public virtual XmlNode GetStaticDefinitions()
        {
            // The base plugin has no static definitions; this and the two methods below return
            // null, not an empty node, unless they are overridden.
            return null;
        }

        public virtual XmlNode GetCodecTableDefinitions()
        {
            return null;
        }

        public virtual XmlNode GetCodecSupportedFeatures()
        {
            return null;
        }

        /// <summary>
        /// Forwards the call; ucTopologyDesigner is whatever control the topology controller
        /// assigns.
        /// </summary>
        public virtual void GetTopologyDesignerWindow(CodecBlocks codecBlock, out UserControl ucTopologyDesigner)
        {
            m_topologyDesignerController.GetTopologyDesignerWindow(codecBlock,
                out ucTopologyDesigner);
        }

        public virtual void GetTopologyDefinition(out string xmlTopoDefinition)
        {
            m_topologyDesignerController.GetTopologyDefinition(out xmlTopoDefinition);
        }

        /// <summary>
        /// A custom topology request is answered by the controller's OpenDSP topology definition
        /// method.
        /// </summary>
        public virtual void GetCustomTopologyDefinition(out string xmlCustomTopoDefinition)
        {
            m_topologyDesignerController.GetOpenDSPTopologyDefinition(out xmlCustomTopoDefinition);
        }

        /// <summary>
        /// The returned control comes entirely from the path designer controller.
        /// </summary>
        public virtual void GetCodecPathDesignerView(IEnumerator<CodecProfile> codecProfileEnumerator, out UserControl codecDesignerViewControl)
        {
            m_pathDesignerController.GetCodecPathDesignerView(codecProfileEnumerator, out codecDesignerViewControl);
        }

        /// <summary>
        /// This and the next two methods throw NotSupportedException instead of returning false, so
        /// callers need an override or must catch the exception.
        /// </summary>
        public virtual void GetCodecProfileView(CodecProfile codecProfile, out UserControl profileViewUserControl)
        {
            throw new NotSupportedException();
        }

        public virtual bool GetAllCodecProfiles()
        {
            throw new NotSupportedException();
        }

        public virtual bool GetActiveCodecProfile(out CodecProfile codecProfile)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ICDSP methods
        /// <summary>
        /// Each CDSP device operation passes its arguments straight through and returns the
        /// controller's bool unchanged.
        /// </summary>
        public virtual bool CreateDevice(obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.DeviceDefinition deviceDefintion)
        {
            return m_CDSPDataController.CreateDevice(deviceDefintion);
        }

        public virtual bool UpdateDeviceProperties(obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.DeviceDefinition deviceDefinition, IList<DEVICE_PROPERTY> updateDeviceProperties)
        {
            return m_CDSPDataController.UpdateDeviceProperties(deviceDefinition, updateDeviceProperties);
        }

        public virtual bool EditDeviceId(uint oldDeviceId, uint newDeviceId)
        {
            return m_CDSPDataController.EditDeviceId(oldDeviceId, newDeviceId);
        }

        public virtual bool DeleteDevice(uint devID)
        {
            return m_CDSPDataController.DeleteDevice(devID);
        }

        public virtual bool GenerateDataViewControls(out UserControl navigationPanel, out UserControl dataViewPanel)
        {
            return m_CDSPDataController.GenerateDataViewControls(out navigationPanel, out dataViewPanel);
        }
        #endregion

        #region IRealtimeTuning methods
        /// <summary>
        /// The single-codec overload selects a codec by external name, ID and version.
        /// </summary>
        public virtual bool GetRegisterTuningControl(string externalCodecName, string codecId, string codecVersion, out UserControl registerTuningControl)
        {
            return m_realtimeTuningController.GetRegisterTuningControl(externalCodecName, codecId, codecVersion, out registerTuningControl);
        }
        #endregion

        #region IRealtimeTuning_v11 methods
        /// <summary>
        /// The multi-codec overload passes the whole ADIE codec list to the controller.
        /// </summary>
        public virtual bool GetRegisterTuningControl(List<ADIECodecInfo> adieCodecInfoList, out UserControl registerTuningControl)
        {
            return m_realtimeTuningController.GetRegisterTuningControl(adieCodecInfoList, out registerTuningControl);
        }
        #endregion

        #region IWDSPTuning Methods


        /// <summary>
        /// The WDSP methods return the controller's CPResult unchanged; the out values are whatever
        /// the controller sets.
        /// </summary>
        public virtual CPResult GetGraphControl(uint deviceId, CALIBRATION_MODE calibrationMode, out Control graphControl)
        {
            return m_wdspTuningController.GetGraphControl(deviceId, calibrationMode, out graphControl);
        }

        public virtual CPResult GetGraphData(
            uint deviceId,
            out Dictionary<uint /* usecaseId */, UtilityLib.GraphDefinitionNS.IUseCaseGraphData> usecaseGraphData)
        {
            return m_wdspTuningController.GetGraphData(deviceId, out usecaseGraphData);
        }


        /// <summary>
        /// This public two-list version serves IWDSPTuning; the one-list GetDefinitionsFromSession
        /// for IWHSTuning is implemented explicitly further down.
        /// </summary>
        public virtual CPResult GetDefinitionsFromSession(
            out IList<UtilityLib.ModuleDefinitionNS.IModuleDefinition> moduleList,
            out IList<UtilityLib.ParamDefinitionNS.IParamDefinition> paramList)
        {
            return m_wdspTuningController.GetDefinitionsFromSession(out moduleList, out paramList);
        }

        /// <summary>
        /// When requested by host, sets module list to plugin
        /// </summary>
        public virtual CPResult SetModuleList(
            Dictionary<ACTION_TYPE, IList<UtilityLib.ModuleDefinitionNS.IModuleDefinition>> actionTypeToModuleListMap,
            out Dictionary<ACTION_TYPE, Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDefinition, bool>> result)
        {
            return m_wdspTuningController.SetModuleList(actionTypeToModuleListMap, out result);
        }

        public virtual CPResult AddUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId,
            UtilityLib.GraphDefinitionNS.IUseCaseGraphData usecase)
        {
            return m_wdspTuningController.AddUsecaseData(deviceId, usecase);
        }

        public virtual CPResult UpdateUsecaseData(ICodecPluginHost codecPluginHost, uint deviceId,
            UtilityLib.GraphDefinitionNS.IUseCaseGraphData refUsecase, UtilityLib.GraphDefinitionNS.IUseCaseGraphData targetUsecase)
        {
            return m_wdspTuningController.UpdateUsecaseData(deviceId, refUsecase, targetUsecase);
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Picks a version hook from the host's ADIE RTC version. Major 1 with minor 2 calls the
        /// 1.2 hook. Major 1 with any other minor, for example 1.0 or 1.5, calls the 1.0 hook. Any
        /// other major, for example 2.0, returns false without calling either hook.
        /// </summary>
        private bool IsADIECodecSupported(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            uint major = 0, minor = 0;
            h_registerRTCTuning.GetADIERTCVersions(out major, out minor);

            switch (major)
            {
                case 1:
                    {
                        switch (minor)
                        {
                            case 2:
                                {
                                    return IsADIECodecSupported_1_2(h_registerRTCTuning);
                                }
                            // Default falls back to 1.0
                            default:
                                {
                                    return IsADIECodecSupported_1_0(h_registerRTCTuning);
                                }
                        }
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Derived class should override this method in order to take decision based on 
        /// Codec version.
        /// </summary>
        /// <param name="h_registerRTCTuning"></param>
        /// <returns></returns>
        protected virtual bool IsADIECodecSupported_1_0(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            // Both version hooks return false here, so unless they are overridden,
            // IsSupportedPlugin returns false whenever a realtime tuning handle is passed.
            return false;
        }

        /// <summary>
        /// Derived class should override this method in order to take decision based on 
        /// Codec version.
        /// </summary>
        /// <param name="h_registerRTCTuning"></param>
        /// <returns></returns>
        protected virtual bool IsADIECodecSupported_1_2(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            return false;
        }
        #endregion

        public virtual List<string> GetSupportedADIECodecs()
        {
            // Both supported-codec lists are null rather than empty unless overridden, so callers
            // must check for null.
            return null;
        }


        #region 2.3 Changes
        public virtual List<ADIECodecInfo> GetSupportedADIECodecs_V2()
        {
            return null;
        }
        #endregion


        #region IWHSTuning Methods
        /// <summary>
        /// An explicit implementation is reachable only through an IWHSTuning reference and cannot
        /// be overridden by derived classes; it is the one-list counterpart of the public WDSP
        /// method.
        /// </summary>
        CPResult IWHSTuning.GetDefinitionsFromSession(out IList<UtilityLib.ModuleDefinitionNS.IModuleDefinition> moduleDefinitionsList)
        {
            return m_whsTuningController.GetDefinitionsFromSession(out moduleDefinitionsList);
        }

        CPResult IWHSTuning.SetModulesListToSession(Dictionary<ACTION_TYPE, IList<UtilityLib.ModuleDefinitionNS.IModuleDefinition>> actionTypeToModuleListMap, Dictionary<uint, uint> replaceModuleIdMap, Dictionary<uint, Dictionary<UtilityLib.ParamDefinitionNS.IParamDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDefinition, bool>> result)
        {
            // The three maps and the out result are passed through to the WHS tuning controller
            // unchanged.
            return m_whsTuningController.SetModulesListToSession(actionTypeToModuleListMap, replaceModuleIdMap, diffModuleParamMap, out result);
        }

        #endregion

        #region IWHSCalibrationData Implementation
        CPResult IWHSCalibrationData.GetCalibrationView(CALIBRATION_MODE calibrationMode, out Control calibrationViewControl)
        {
            // The IWHSCalibrationData members are also explicit and forward to
            // m_whsCalibrationDataController, which must be set first.
            return m_whsCalibrationDataController.GetCalibrationView(calibrationMode, out calibrationViewControl);
        }
        CPResult IWHSCalibrationData.RefreshCalibrationView()
        {
            return m_whsCalibrationDataController.RefreshCalibrationView();
        }

        bool IWHSCalibrationData.CloseCalibrationView()
        {
            // Unlike its neighbours, this one returns the controller's bool rather than a
            // CPResult.
            return m_whsCalibrationDataController.CloseCalibrationView();
        }

        #endregion

    }
}

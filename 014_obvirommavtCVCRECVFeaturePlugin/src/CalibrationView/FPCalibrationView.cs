/*
 * Builds a module's calibration views. The base class supplies its standard views, and a spec view
 * tab is added when the module ID is one of the values of Constants.MODULE_ID_MAP. The module
 * version is read from the module's payloads. That version and the module ID select an XML
 * interface definition for each interface ID, and the payloads are then loaded into the spec view
 * through a SpecViewController. InterfaceNameVersion pairs an alias with a version shown as hex
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Reflection;
using System.Resources;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Xml;
namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView
{
    /// <summary>
    /// This class represents the information about the Interface:
    /// Alias Name
    /// Version
    /// </summary>
    class InterfaceNameVersion
    {
        string _aliasName;
        uint _version;

        public string AliasName
        {
            get { return _aliasName; }
        }
        public string Version
        {
            // X4 sets only the minimum width, so version 18 gives "0x0012" and values above 0xFFFF
            // print more digits.
            get { return "0x" + _version.ToString("X4"); }
        }

        public InterfaceNameVersion(string aliasName, uint version)
        {
            _aliasName = aliasName;
            _version = version;
        }
    }

    /// <summary>
    /// This class creates a Calibration View and populates it with corresponding Calibration Data
    /// </summary>
    class FPCalibrationView : BaseFPCalibrationView
    {
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleInfoList">List of module information</param>
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Properties.Resources.InterfaceDefinitions)
        {
            _checkBoxEnablePIds = new List<uint>();
        }

        

        /// <summary>
        /// This method parses calibration data and interface definition database, and creates a tree view control using this data
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {


	    uint? moduleVersion = null;
            // Every later step needs the module index. Without it no view is built at all: the
            // holder is set to null and an error result is returned instead of the base views.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            Dictionary<uint, byte[]> _interfaceIdToPayloadMap;
            List<uint> _interfaceIds = null;
            // All of the module's payloads, keyed by interface ID. The key list goes to the spec
            // view, and the map is used both to read the version and to fill the view.
            moduleData.GetAllPIDData(out _interfaceIdToPayloadMap);
            _interfaceIds = new List<uint>(_interfaceIdToPayloadMap.Keys);
            uint moduleVer;
            if (!moduleVersion.HasValue)
            {
                // The version is derived from the payloads at the module index in the current
                // calibration mode. If that fails, a warning is logged and only the base views are
                // returned, so the module gets no spec view tab.
                if (GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], _interfaceIdToPayloadMap, out moduleVer))
                    moduleVersion = moduleVer;
                else
                {
                    _logger.Log(LogMsgTypes.Warning, this.GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }
            uint moduleId = indices[CALTABLE_INDEX.MODULE];

            // The spec view is built only when the base views succeed; any other base result is
            // returned unchanged.
            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
               
	            Dictionary<uint, 
	            XmlNode> interfaceIdToDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, moduleVersion, _interfaceIdToPayloadMap);
                ICollection<uint> mappedModuleIds = Constants.MODULE_ID_MAP.Values;
				// Modules missing from the map's values keep only the base views and the base
				// result.
				if (mappedModuleIds.Contains(moduleId))
				{
                    SpecViewController RCVCalViewController = new SpecViewController(calViewHolder, _utilsInstance, context.Mode, featurePluginHost, interfaceIdToDefMap, GetModuleName(moduleId, null), moduleId, _interfaceIds, _interfaceDefDb, moduleData);
                    // The result of loading the payloads into the spec view replaces the base
                    // success result. The tab is added to the holder whatever that outcome is.
                    result = RCVCalViewController.UpdatePayloadToView(_interfaceIdToPayloadMap);
                    // Add the calibration view to holder.
                    calViewHolder.AddView(RCVCalViewController, SPEC_VIEW_TAB_HEADER);
				}

                
            }

            return result;

        }
    }
}

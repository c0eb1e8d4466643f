/*
 * Builds the codec calibration views for one module. GetCalibrationView checks that a module index
 * is present, reads the module version from the PID payloads, runs the base view setup, and then
 * finds the module definition that matches both the id and the version. GetSpecViewControllers
 * uses that definition's SPEC_VIEW name and the calibration mode to decide which designer
 * controllers to create. Each controller is loaded from the PID payload map and added to the view
 * holder under its tab header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using static obviro.mm.avt.UtilityLib.Common;
using System.Collections.ObjectModel;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Xml.Linq;
using obviro.mm.avt.CodecFeaturePlugin.Properties;
using obviro.mm.avt.CodecPlugin.PathDesigner;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView
{
    /**
     * Represents the Codec's Calibration View
     **/ 
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        /**
         * Constructor
         **/ 
        internal FPCalibrationView(
            ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
        }

        /**
         * Overrides the GetCalibration View Function
         **/ 
        protected override FPResult GetCalibrationView(
             ICalViewDataContext context,
             IFeaturePluginHost featurePluginHost,
             Dictionary<CALTABLE_INDEX, uint> indices,
             IModuleData moduleData,
             out ICalViewsHolder calViewHolder)
        {
            // Starts as null, so the version is always read from the payload below before any
            // module lookup.
            uint? MIDVersion = default(uint?);
            // Without a module index neither the version nor the module definition can be
            // resolved, so the method returns an error with no view holder.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }

            Dictionary<UInt32, byte[]> pidDataMap;
            moduleData.GetAllPIDData(out pidDataMap);

            if (!MIDVersion.HasValue)
            {
                uint ver = 0;
                //Check to Read the Version from the Payload
                bool isSuccess = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], pidDataMap, out ver);
                if (isSuccess)
                {
                    MIDVersion = ver;
                }
                else
                {
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }

            // The base call creates calViewHolder, so it is already assigned when the error
            // returns below leave this method.
            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                uint moduleId = indices[CALTABLE_INDEX.MODULE];
                string moduleName = GetModuleName(moduleId);

                // The module must match on both MID and version; the same MID with another version
                // is not accepted.
                IModuleInfo moduleInfo = _moduleInfosList.FirstOrDefault(
                    delegate(IModuleInfo mInfo)
                    { return (mInfo.MIDinfo.MID == moduleId && mInfo.MIDinfo.Version == MIDVersion); });

                if (moduleInfo == null)
                {
                    _logger.Log(LogMsgTypes.Error, GetType().Name,
                        string.Format("Could Not Find Module with Module Id = 0x{0:X8} and Version = {1}", moduleId, MIDVersion));
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Unable to find Proper Module Definition");
                }

                // Interface definitions are chosen by mode, module and version, and are shared
                // with the controllers built next.
                Dictionary<uint, XmlNode> interfaceIdToDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, MIDVersion, pidDataMap);

                var specViewControllers = GetSpecViewControllers(moduleInfo.ModuleDefinition, context.Mode, featurePluginHost,
                    interfaceIdToDefMap, indices, moduleId, moduleName, pidDataMap);

                try
                {
                    // Each controller fills itself from the payload map before it is added. The
                    // returned result becomes the last controller's result, replacing the base
                    // result.
                    foreach (var calViewController in specViewControllers)
                    {
                        result = calViewController.Value.UpdatePayloadToView(pidDataMap);
                        calViewHolder.AddView(calViewController.Value, calViewController.Key);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged; the method still returns the last result set,
                    // and views added before the failure stay in the holder.
                    _logger.LogEx(LogMsgTypes.Error, GetType().Name, "Encountered Exception = " + ex.Message, ex.StackTrace);
                }
            }

            return result;
        }

        private IList<KeyValuePair<string, ICalViewController>> GetSpecViewControllers(
            string moduleDefXml,
            CALIBRATION_MODE calMode,
            IFeaturePluginHost featurePluginHost,
            Dictionary<uint, XmlNode> interfaceIdToDefMap,
            Dictionary<CALTABLE_INDEX, uint> indices,
            uint moduleId,
            string moduleName,
            Dictionary<uint, byte[]> PID_DataMap)
        {
            // Parses the module definition XML on every call; a missing SPEC_VIEW element or name
            // attribute throws when accessed below.
            XElement xMainNode = XElement.Parse(moduleDefXml);
            IList<KeyValuePair<string, ICalViewController>> specViewControllers = new List<KeyValuePair<string, ICalViewController>>();

            // The designer view is built only in the offline and online modes. Other modes get an
            // empty list.
            if (calMode == CALIBRATION_MODE.CM_OFFLINE ||
                calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                XElement xSpecViewNode = xMainNode.Element("SPEC_VIEW");
                string specViewName = xSpecViewNode.Attribute("name").Value;

                switch (specViewName)
                {
                    // Only the ADIE_DESIGNER spec view has a controller; any other name leaves the
                    // list empty.
                    case SPEC_VIEW_NAME:
                        SpecViewController controller = new SpecViewController(_utilsInstance, calMode, featurePluginHost,
                            interfaceIdToDefMap, PID_DataMap, moduleName, indices, moduleId, moduleDefXml, false);
                        // The list pairs each controller with the tab header text shown for it in
                        // the holder.
                        specViewControllers.Add(new KeyValuePair<string, ICalViewController>(SPEC_VIEW_TAB_HEADER, controller));
                        break;
                }
            }

            return specViewControllers;
        }

        /**
         * Constants.
         **/
        private const string SPEC_VIEW_TAB_HEADER = "ADIE Designer";
        private const string SPEC_VIEW_NAME = "ADIE_DESIGNER";
    }
}

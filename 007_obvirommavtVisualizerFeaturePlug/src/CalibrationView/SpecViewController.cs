/*
 * Adapts the Visualizer_wpf control to the ICalViewController interface used by CalViewsHolder.
 * The constructor keeps the caller's interface-definition map, loads the plugin's own
 * InterfaceDefinitions XML and creates the control. When payloads arrive, each interface ID in the
 * map is matched by ID and version against that XML, and the matched nodes go to the control
 * together with the payloads. Reading the payload back and the status query are both delegated to
 * the control.
 */
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.VisualizerFeaturePlugin;
using System;
using System.Collections.Generic;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

using System.Xml;
using xmlparser = obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser;

using System.Windows.Controls;

namespace obviro.mm.avt.VisualizerFeaturePlugin.CalibrationView
{
    class SpecViewController : ICalViewController
    {
        XmlDocument _specViewInterfaceXmlDoc;
        Visualizer_wpf specview;
        Dictionary<UInt32, XmlNode> _interfaceIdToDefMap;

        /// <summary>
        /// Subscribers receive the controller and a map from PID to payload bytes.
        /// </summary>
        public event Action<ICalViewController, Dictionary<UInt32, Byte[]>> OnCalibrationDataModified;

        public String GetHelpKeywordAtPoint(Int32 x, Int32 y)
        {
            // No help keywords are offered: every point yields an empty string.
            return "";
        }

        public Control GetCalibrationView()
        {
            return specview;
        }

        public FPResult UpdatePayloadToView(Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap)
        {
            if (!UpdateInterfaceDefAndPayloadToSpecView(_interfaceIdToDefMap, interfaceIdToPayloadMap))
            {
                return (new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to Update view with input Payload"));
            }
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out Dictionary<UInt32, Byte[]> PID_DataMap)
        {
            // This empty dictionary is replaced by the one the control returns through its out
            // parameter.
            PID_DataMap = new Dictionary<uint, byte[]>();
            if (specview.GetPayloadFromView(out PID_DataMap))
            {
                return (new FPResult());
            }
            else
            {
                return (new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to get payload from View"));
            }
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // The control's status overwrites this default.
            viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;

            if (specview.GetCalibrationViewStatus(out viewStatus))
            {
                return new FPResult();
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to get Calibration View Status from View");
            }
        }

        public void SetDataComplete()
        {
            
        }

        public void Dispose()
        { 
        
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // No UI state is persisted: callers always get an ERROR result with an empty message
            // and null data.
            FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "");
            uiPersistData = null;
            return fpResult;
        }

        #region helperfunctions
        public SpecViewController(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, Utils utilsInstance, Dictionary<CALTABLE_INDEX, uint> indices, CALIBRATION_MODE calMode)
        {
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _specViewInterfaceXmlDoc = new XmlDocument();
            // The spec view is matched against this document, not against the nodes in the
            // caller's map; the map only supplies IDs and versions.
            _specViewInterfaceXmlDoc.LoadXml(Properties.Resources.InterfaceDefinitions);

            OnCalibrationDataModified += new Action<ICalViewController, Dictionary<UInt32, Byte[]>>(_specviewCalViewController_OnCalibrationDataModified);
            // The control receives the calibration mode and index map, from which it derives its
            // sample rate.
            specview = new Visualizer_wpf(utilsInstance, calMode, indices);
        }

        void _specviewCalViewController_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<UInt32, Byte[]> PID_DataMap)
        {
            OnCalibrationDataModified(this, PID_DataMap);
        }
        /// <summary>
        /// Matches each definition in the caller's map to the node with the same ID and version in
        /// the plugin's own XML, then passes the matched nodes and all payloads to the control. It
        /// returns true once the control has been updated.
        /// </summary>
        Boolean UpdateInterfaceDefAndPayloadToSpecView(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap)
        {
            Dictionary<UInt32, System.Xml.XmlNode> interfaceIdToXmlDefInPayloadMap = new Dictionary<uint, XmlNode>();

            foreach (UInt32 interfaceId in interfaceIdToDefMap.Keys)
            {
                // Each definition node must carry a version attribute; without it the indexer
                // yields null and reading Value throws.
                String interfaceVersion = interfaceIdToDefMap[interfaceId].Attributes["version"].Value;
                String xPath = @"DEFINITIONS/INTERFACE_LIST/INTERFACE[@I_id='" + ConverterUtils.ConvertIDUInt32ToStr(interfaceId) + "' and @version='" + interfaceVersion + "']";
                XmlNode interfaceNode = _specViewInterfaceXmlDoc.SelectSingleNode(xPath);
                // IDs with no match in the plugin XML are dropped silently, and the control then
                // throws when it looks up one of its three required PIDs.
                if (interfaceNode != null)
                {
                    interfaceIdToXmlDefInPayloadMap.Add(interfaceId, interfaceNode);
                }
            }
            specview.UpdateUIValuesFromXmlInstance(interfaceIdToXmlDefInPayloadMap, interfaceIdToPayloadMap);
            return true;
        }
        #endregion

    }
}

/*
 * Implements ICalViewController for the volume spec view by passing each view, payload, status and
 * completion call to a CVCVolumeSpecView created in the constructor. The view's modified event is
 * re-raised with this controller as the sender, so listeners see the controller, not the inner
 * view. Dispose only detaches that handler. UI persistence is not supported and returns an error
 * result.
 */
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView
{
    class SpecViewController : ICalViewController
    {

        CVCVolumeSpecView _volumeCtrl;
        Dictionary<UInt32, byte[]> _interfaceIdToPayloadMap = new Dictionary<UInt32, byte[]>();
        InterfaceDefinitionsDatabase _interfaceDefDb;

        public event Action<ICalViewController, Dictionary<UInt32, byte[]>> OnCalibrationDataModified;

        public SpecViewController(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<UInt32, XmlNode> interfaceIdToDefMap, String moduleName, UInt32 moduleId, InterfaceDefinitionsDatabase xmlDefinitionDatabase)
        {
            _interfaceDefDb = xmlDefinitionDatabase;
            _volumeCtrl = new CVCVolumeSpecView(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, moduleName, moduleId,xmlDefinitionDatabase);
            // Subscribed here and detached in Dispose; without Dispose the view keeps a reference
            // to this controller.
            _volumeCtrl.OnCalibrationDataModified += VolumeCtrlpecView_OnCalibrationDataModified;
        }

        public Control GetCalibrationView()
        {
            return _volumeCtrl.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // Returns no help keyword, wherever the point is.
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap)
        {
            return _volumeCtrl.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult GetPayloadFromView(out Dictionary<UInt32, byte[]> PID_DataMap)
        {
            return _volumeCtrl.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _volumeCtrl.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _volumeCtrl.SetDataComplete();
        }

        public void Dispose()
        {
            _volumeCtrl.OnCalibrationDataModified -= VolumeCtrlpecView_OnCalibrationDataModified;
        }

        /// <summary>
        /// Returns an INVALID_INPUT_DATA error with null bytes.
        /// </summary>
        public FPResult GetUIPersistData(out Byte[] uiPersistDataBytes)
        {
            FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "");
            uiPersistDataBytes = null;
            return fpResult;
        }

        /// <summary>
        /// The inner sender is dropped and this controller is passed instead, together with the
        /// same payload map.
        /// </summary>
        void VolumeCtrlpecView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }



    }
}

/*
 * Turns a VolumeView into the host's ICalViewControl contract. The constructor builds the view
 * from the given utilities, calibration mode and indices, and keeps the interface-ID-to-XML-node
 * map. GetCalibrationView wraps that view in a HolderWPF for display. The payload calls move
 * dictionaries keyed by gain step, then PID, then payload bytes, between the host's module data
 * and the view. Status reads go to the view, while selected-indice info is reported as
 * unsupported. Batch copy offers the stored PID list but no copy delegate. The view-related calls
 * depend on the view the constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    internal class CalViewController : ICalViewControl
    {
        /// <summary>
        /// PIDs reported to the host as eligible for batch copy, held in a list copied from the
        /// constructor argument.
        /// </summary>
        private List<UInt32> _batchCopyAllowedPIdList;
        private XmlDocument _specViewInterfaceXmlDoc;
        private VolumeView specview;
        private HolderWPF Holder = null;
        /// <summary>
        /// Definition map supplied at construction and reused on every
        /// UpdatePayloadToView(IModuleData) call.
        /// </summary>
        private Dictionary<uint, XmlNode> m_interfaceIdToDefMap = null;

        public Control GetCalibrationView()
        {
            // Each call builds a new HolderWPF around the same VolumeView and keeps only the
            // latest one in Holder.
            Holder = new HolderWPF(specview);
            return Holder;
        }
        public FPResult UpdatePayloadToView(IModuleData moduleData)
        {
            // The module data must be IVolumeModuleData so that GetAllPIDData can hand over every
            // gain step's PID payloads in one dictionary.
            IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;

            Dictionary<uint, Dictionary<uint, byte[]>> payLoad;
            volumeModuleData.GetAllPIDData(out payLoad);

            return UpdatePayloadToView(m_interfaceIdToDefMap, payLoad);
        }

        public FPResult GetPayloadFromView(out IModuleData data)
        {
            Dictionary<uint, Dictionary<uint, byte[]>> dGainStep_PIDPayloadList = new Dictionary<uint, Dictionary<uint, byte[]>>();
            // On success the view fills the out dictionary, keyed by gain step and then by PID,
            // and it replaces the empty one built above.
            bool isSuccess = specview.GetPayloadFromView(out dGainStep_PIDPayloadList);
            if (isSuccess)
            {
                data = new VolumeModuleData(dGainStep_PIDPayloadList);
                return new FPResult();
            }
            else
            {
                data = null;
                return new FPResult
                    (FPResult.RESULT_TYPE.ERROR,
                    FPResult.ERROR_CODE.UNKOWN,
                    "Unable to get payload from View");
            }
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // The view's out argument replaces this preset value. The preset only ensures the
            // parameter is assigned before the call.
            viewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
            if (specview.GetCalibrationViewStatus(out viewStatus))
            {
                return new FPResult();
            }
            else
            {
                return new FPResult
                    (FPResult.RESULT_TYPE.ERROR,
                    FPResult.ERROR_CODE.UNKOWN,
                    "Unable to get Calibration View Status from View");
            }
        }

        public FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg)
        {
            return new FPResult();
        }

        public FPResult GetSelectedIndiceInfo(out UInt32 selectedIndice)
        {
            selectedIndice = 0;
            // Always an error with index 0, whatever the view holds.
            return new FPResult
                (FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.UNKOWN,
                "Selected Indice Info is not supported");
        }

        public FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList)
        {
            pidList = _batchCopyAllowedPIdList;
            return new FPResult();
        }

        public FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData)
        {
            // Reports success but supplies no copy delegate.
            fpCopyModuleData = null;
            return new FPResult();
        }

        public FPResult Dispose()
        {
            return new FPResult();
        }

        public CalViewController(Utils utilsInstance, IXmlDefinitionsDatabase xmlDefinitionDatabase,
            Dictionary<CALTABLE_INDEX, uint> indices, CALIBRATION_MODE calMode, Dictionary<uint, XmlNode> interfaceIdToDefMap, IList<uint> batchCopyAllowedPIdList)
        {
            // Parses the embedded interface-definition XML resource. LoadXml throws if that
            // resource is not well-formed XML.
            _specViewInterfaceXmlDoc = new XmlDocument();
            _batchCopyAllowedPIdList = new List<uint>(batchCopyAllowedPIdList);
            _specViewInterfaceXmlDoc.LoadXml(Properties.Resources.InterfaceDefinitions);
            m_interfaceIdToDefMap = interfaceIdToDefMap;
            // The view is created only here, so GetCalibrationView and the payload and status
            // calls rely on construction having completed.
            specview = new VolumeView(utilsInstance, calMode, indices);
        }

        internal FPResult UpdatePayloadToView
            (Dictionary<uint, XmlNode> interfaceIdToDefMap,
            Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            // Success is returned whatever the view does, because no result from it is checked.
            specview.UpdateUIValuesFromXmlInstance(interfaceIdToDefMap, gainStep_PIDPayloadMap);
            return new FPResult();
        }
    }
}

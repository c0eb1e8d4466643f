/*
 * Prepares a batch copy for a feature plugin and hands the work to a caller-supplied copy
 * delegate. The destination index map from the header is rekeyed to calibration-table indices, and
 * the source map whose PARAM value matches the destination's is picked from the header's list. The
 * destination device's properties are copied into a plugin-host device object. All of these, with
 * the volume module type, go into a BatchcopyMetaInfo that the delegate receives along with the
 * source payload.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace obviro.mm.avt.QACT.Model
{
    public class PluginBatchCopyManager
    {
        public PluginBatchCopyManager()
        {
        }

        /// <summary>
        /// Rebuilds a map keyed by TABLE_INDEX as one keyed by CALTABLE_INDEX, casting each key by
        /// its numeric value and keeping its value. An empty map gives an empty map, and Add meets
        /// no duplicate because the keys come from a dictionary.
        /// </summary>
        private void TranlateSelectedIndices(Dictionary<TABLE_INDEX, uint> m_allSelectedIndicesWithoutPID, out Dictionary<CALTABLE_INDEX, uint> indicesList)
        {
            indicesList = new Dictionary<CALTABLE_INDEX, uint>();
            
            foreach (KeyValuePair<TABLE_INDEX, uint> item in m_allSelectedIndicesWithoutPID)
            {
                TABLE_INDEX table_index = item.Key;
                indicesList.Add((CALTABLE_INDEX)table_index, item.Value);
            }
        }
        /// <summary>
        /// Returns true only when the destination indices hold a PARAM entry and the delegate is
        /// non-null and reports success; dstPayload and errorMesg hold whatever the delegate leaves
        /// in them.
        /// </summary>
        public bool HandleBatchCopySpecialCase(CopyModuleDataDelegate fpCopyModuleData, QACT_v3.BatchCopy.BatchCopyHeader bcHeader, byte[] payload, ref byte[] dstPayload, ref string errorMesg)
        {
            Dictionary<CALTABLE_INDEX, uint> dstIndices;
            TranlateSelectedIndices(bcHeader.dstIndices, out dstIndices);

            Dictionary<TABLE_INDEX, uint> srcIndicesWithoutPID = null;

            Dictionary<CALTABLE_INDEX, uint> srcIndices = null;
            // The destination's PARAM value picks the source map: with destination PARAM 5 and
            // maps whose PARAM values are 3 and 5, the second map is used. The first match wins;
            // with no match, or no destination PARAM, SourceIndices stays null.
            if (bcHeader.dstIndices.ContainsKey(TABLE_INDEX.PARAM))
            {
                uint pidId = bcHeader.dstIndices[TABLE_INDEX.PARAM];
                foreach (Dictionary<TABLE_INDEX, uint> indexTypeValues in bcHeader.IndexTypeValueMapList)
                {
                    if (indexTypeValues.ContainsKey(TABLE_INDEX.PARAM) && indexTypeValues[TABLE_INDEX.PARAM] == pidId)
                    {
                        srcIndicesWithoutPID = indexTypeValues;
                        break;
                    }
                }
            }

            if (srcIndicesWithoutPID != null)
            {
                TranlateSelectedIndices(srcIndicesWithoutPID, out srcIndices);
            }

            // Category and direction are cast across enums by numeric value.
            obviro.mm.avt.QACT.Controller.FeaturePluginHost.FPHDeviceProperties deviceProperties = new obviro.mm.avt.QACT.Controller.FeaturePluginHost.FPHDeviceProperties();
            deviceProperties.Category = (obviro.mm.avt.FeaturePluginHost.DeviceCategoryInfo)bcHeader.dstDevProperties.DeviceCategory;
            deviceProperties.Channels = bcHeader.dstDevProperties.GetChannelConfig();
            deviceProperties.Direction = (obviro.mm.avt.FeaturePluginHost.Direction)bcHeader.dstDevProperties.GetDirection();
            VoiceTopology vtopo = bcHeader.dstDevProperties.GetAfeTopologyV2();
            // Without a topology object, the topology id is set to null rather than a default.
            if (vtopo != null)
                deviceProperties.AfeTopologyV2 = vtopo.TopologyId;
            else
                deviceProperties.AfeTopologyV2 = null;


            deviceProperties.ID = bcHeader.dstDevProperties.DeviceId;
            deviceProperties.IsANCDevice = bcHeader.dstDevProperties.IsANCDevice();
            deviceProperties.IsAANCDevice = bcHeader.dstDevProperties.IsAANCDevice();
            deviceProperties.IsListionDevice = bcHeader.dstDevProperties.IsPowerListionDevice();
            deviceProperties.Name = bcHeader.dstDevProperties.GetDeviceName();
            List<uint> rxDevices = bcHeader.dstDevProperties.GetPairedRxDeviceIds();
            // The paired RX list is a fresh copy, and a null list becomes an empty one.
            if (rxDevices != null)
                deviceProperties.PairedRXDeviceIds = new List<uint>(rxDevices);
            else
                deviceProperties.PairedRXDeviceIds = new List<uint>();
            deviceProperties.SupportedSampleRates = new List<uint>(bcHeader.dstDevProperties.GetSupportedSampleRates());

            BatchcopyMetaInfo bcInfo = new BatchcopyMetaInfo();
            bcInfo.SourceIndices = srcIndices;
            bcInfo.DestinationDeviceProperties = deviceProperties;
            bcInfo.DestinationIndices = dstIndices;
            // The header and the plugin host use one enum, so a voice or audio volume type is
            // passed on as it is; any other value (VMT_UNKNOWN included) becomes VMT_NONE.
            if (bcHeader.volModuleType == obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE.VMT_VOICE ||
                bcHeader.volModuleType == obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE.VMT_AUDIO)
                bcInfo.VolumeModuleType = bcHeader.volModuleType;
            else
                bcInfo.VolumeModuleType = obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE.VMT_NONE;


            // This check runs after the meta info is built; without a destination PARAM the
            // delegate is never called and dstPayload is left as passed in.
            uint pid;
            if (!dstIndices.TryGetValue(CALTABLE_INDEX.PARAM, out pid))
                return false;

            // A null delegate is treated as failure.
            if (fpCopyModuleData != null && fpCopyModuleData.Invoke(bcInfo, payload, ref dstPayload, ref errorMesg))
                return true;

            return false;
        }
    }

    /// <summary>
    /// Plain holder passed to the copy delegate; it checks nothing, so SourceIndices may be null as
    /// set above.
    /// </summary>
    public class BatchcopyMetaInfo : IBatchcopyMetaInfo
    {
        #region IBatchcopyMetaInfo Members

        public IDeviceProperties DestinationDeviceProperties
        {
            get;
            set;
        }

        public Dictionary<CALTABLE_INDEX, uint> DestinationIndices
        {
            get;
            set;
        }

        public Dictionary<CALTABLE_INDEX, uint> SourceIndices
        {
            get;
            set;
        } 

        public obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE VolumeModuleType
        {
            get;
            set;
        }
        #endregion
    }
}

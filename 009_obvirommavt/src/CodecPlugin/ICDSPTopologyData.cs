/*
 * Declares the same five device operations, with the same signatures, as ICDSPDataController.
 * ICodecPlugin exposes an instance of it through CDSPTopologyDataHandle.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPlugin
{
    public interface ICDSPTopologyData
    {
        bool CreateDevice(DeviceDefinition deviceDefintion);
        bool UpdateDeviceProperties(DeviceDefinition deviceDefintion, IList<DEVICE_PROPERTY> updateDeviceProperties);
        bool EditDeviceId(uint oldDeviceId, uint newDeviceId);
        bool DeleteDevice(uint devID);
        bool GenerateDataViewControls(out UserControl navigationPanel, out UserControl dataViewPanel);
    }
}

/*
 * Declares the device-side contract for CDSP data: create, update, re-ID and delete devices, plus
 * building a navigation panel and a data view panel as WPF UserControls. Each call returns a bool
 * result.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin
{
    public enum DEVICE_PROPERTY
    {
        /// <summary>
        /// Numbering starts at 1, so default(DEVICE_PROPERTY), which is 0, names no member.
        /// </summary>
        ID = 1,
        NAME,
        TOPOLOGY,
        SAMPLERATE,
        VOCODER,
        DEVICE_CONFIG
    }

    public interface ICDSPDataController
    {
        bool CreateDevice(DeviceDefinition deviceDefinition);
        /// <summary>
        /// The list names which DEVICE_PROPERTY values of the definition the call covers.
        /// </summary>
        bool UpdateDeviceProperties(DeviceDefinition deviceDefinition, IList<DEVICE_PROPERTY> updateDeviceProperties);
        bool EditDeviceId(uint oldDeviceId, uint newDeviceId);
        bool DeleteDevice(uint devID);
        bool GenerateDataViewControls(out UserControl navigationPanel, out UserControl dataViewPanel);
    }
}

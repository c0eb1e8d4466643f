/*
 * Provides a shared lookup from stream device type to a readable name.
 */
using System.Collections.Generic;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using System.Windows.Forms;
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Static Map to translate Stream DEvice IDd to STring/Plain English Replesenations
    /// </summary>
    public static class EndPointTerminal
    {
        /// <summary>
        /// Fourteen ESTREAM_DEVICE members have entries; looking up any other value with the
        /// indexer throws KeyNotFoundException, so TryGetValue or ContainsKey is needed for
        /// unlisted values. The dictionary is public and mutable, so every caller sees changes made
        /// by any other.
        /// </summary>
        public static Dictionary<ESTREAM_DEVICE, string> stEndpointTypesMap = new Dictionary<ESTREAM_DEVICE, string> { { ESTREAM_DEVICE.STREAM_DEVICE_UNKNOWN, "Unknown Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_PCM, "PCM Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_I2S, "I2S Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_CODEC, "CODEC Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_SPDIF, "SPDIF Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_DIGITAL_MIC, "Digital MIC Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_SHUNT, "SHUNT Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_SCO, "SCO Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_FILE, "File Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_APPDATA, "App Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_L2CAP, "L2CAP Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_OPERATOR, "Operator Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_TESTER, "Test Device" },
{ ESTREAM_DEVICE.STREAM_DEVICE_RAW_BUFFER, "RAW Device" }};
       
    }
}

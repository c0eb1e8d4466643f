// Stand-in for the SystemDefaultDataUtilityInterOp COM library (the system default data
// repository), which can't be had here. It holds no system default data and answers "no default"
// (a null object and size 0) to every request.
using System.Runtime.InteropServices;

namespace SystemDefaultDataUtilityInterOp
{
    /// <summary>
    /// The repository calls the callers make. Each returns the payload (a byte[] in an object)
    /// and its size; size 0 means there is no default for the request.
    /// </summary>
    public interface ISystemDefaultDataRepository
    {
        object get_legacy_system_default_data_payload(out uint size, uint pid, uint pidVersion);

        object get_aud_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, uint scrLowLatencyEnable, uint moduleId, uint afeTopologyId, ref uint[] channelTypes);

        object get_voc_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId = 0);

        object get_voc_system_default_data_payload_v2(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            SYSDEF_VOCODERCLASS_TYPE vocoderClass,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId);

        object get_codec_system_default_data(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, SYSDEF_CODEC_TYPE codec, uint moduleId, uint topologyOrNetworkId, ref uint[] requestedVersions);

        object get_acdb_system_default_CodecPP_data(out uint size, uint pid, uint pidVersion, uint gatewayTopologyId, int gainStep);
    }

    /// <summary>
    /// The library's coclass name: callers write new SystemDefaultDataRepository() and get a
    /// SystemDefaultDataRepositoryClass.
    /// </summary>
    [ComImport, Guid("330DC26D-4FA5-4871-903B-EE7C485A8F37"), CoClass(typeof(SystemDefaultDataRepositoryClass))]
    public interface SystemDefaultDataRepository : ISystemDefaultDataRepository
    {
    }

    /// <summary>
    /// Holds no system default data: every request gets a null object and size 0.
    /// </summary>
    public class SystemDefaultDataRepositoryClass : SystemDefaultDataRepository
    {
        public object get_legacy_system_default_data_payload(out uint size, uint pid, uint pidVersion)
        {
            size = 0;
            return null;
        }

        public object get_aud_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, uint scrLowLatencyEnable, uint moduleId, uint afeTopologyId, ref uint[] channelTypes)
        {
            size = 0;
            return null;
        }

        public object get_voc_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId = 0)
        {
            size = 0;
            return null;
        }

        public object get_voc_system_default_data_payload_v2(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            SYSDEF_VOCODERCLASS_TYPE vocoderClass,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId)
        {
            size = 0;
            return null;
        }

        public object get_codec_system_default_data(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, SYSDEF_CODEC_TYPE codec, uint moduleId, uint topologyOrNetworkId, ref uint[] requestedVersions)
        {
            size = 0;
            return null;
        }

        public object get_acdb_system_default_CodecPP_data(out uint size, uint pid, uint pidVersion, uint gatewayTopologyId, int gainStep)
        {
            size = 0;
            return null;
        }
    }
}

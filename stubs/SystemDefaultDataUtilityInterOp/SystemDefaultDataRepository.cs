// Stand-in for the SystemDefaultDataUtilityInterOp COM library (the system default data
// repository), which can't be had here. See SYSDEF_Enums.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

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
    /// Answers from the payloads of its data file, matched by kind, parameter id and version.
    /// </summary>
    public class SystemDefaultDataRepositoryClass : SystemDefaultDataRepository
    {
        private class PayloadEntry
        {
            public string Kind;
            public uint Pid;
            public uint? Version;
            public byte[] Payload;
        }

        private static List<PayloadEntry> s_entries;
        private static readonly object s_lock = new object();

        private static List<PayloadEntry> Entries
        {
            get
            {
                lock (s_lock)
                {
                    if (s_entries == null)
                    {
                        s_entries = Load();
                    }
                    return s_entries;
                }
            }
        }

        private static uint ParseUInt(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return uint.Parse(text, CultureInfo.InvariantCulture);
        }

        private static List<PayloadEntry> Load()
        {
            List<PayloadEntry> entries = new List<PayloadEntry>();
            using (Stream stream = typeof(SystemDefaultDataRepositoryClass).Assembly.GetManifestResourceStream("SystemDefaultDataUtilityInterOp.SystemDefaultData.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(stream);
                foreach (XmlElement node in doc.SelectNodes("/SystemDefaultData/Payload"))
                {
                    PayloadEntry entry = new PayloadEntry();
                    entry.Kind = node.HasAttribute("kind") ? node.GetAttribute("kind") : null;
                    entry.Pid = ParseUInt(node.GetAttribute("pid"));
                    entry.Version = node.HasAttribute("version") ? (uint?)ParseUInt(node.GetAttribute("version")) : null;
                    string hex = node.InnerText.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "");
                    entry.Payload = new byte[hex.Length / 2];
                    for (int i = 0; i < entry.Payload.Length; i++)
                    {
                        entry.Payload[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    }
                    entries.Add(entry);
                }
            }
            return entries;
        }

        /// <summary>
        /// The best match: an entry of the same kind and version before one that leaves either
        /// open. Returns a copy, so a caller may change it.
        /// </summary>
        private static object Find(out uint size, string kind, uint pid, uint pidVersion)
        {
            PayloadEntry best = null;
            int bestScore = -1;
            foreach (PayloadEntry entry in Entries)
            {
                if (entry.Pid != pid) continue;
                if (entry.Kind != null && entry.Kind != kind) continue;
                if (entry.Version.HasValue && entry.Version.Value != pidVersion) continue;
                int score = (entry.Kind != null ? 2 : 0) + (entry.Version.HasValue ? 1 : 0);
                if (score > bestScore)
                {
                    best = entry;
                    bestScore = score;
                }
            }
            if (best == null || best.Payload.Length == 0)
            {
                size = 0;
                return null;
            }
            size = (uint)best.Payload.Length;
            return best.Payload.Clone();
        }

        public object get_legacy_system_default_data_payload(out uint size, uint pid, uint pidVersion)
        {
            return Find(out size, "legacy", pid, pidVersion);
        }

        public object get_aud_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, uint scrLowLatencyEnable, uint moduleId, uint afeTopologyId, ref uint[] channelTypes)
        {
            return Find(out size, "aud", pid, pidVersion);
        }

        public object get_voc_system_default_data_payload(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId = 0)
        {
            return Find(out size, "voc", pid, pidVersion);
        }

        public object get_voc_system_default_data_payload_v2(out uint size, uint pid, uint pidVersion,
            SYSDEF_VOCPROC_SAMPLERATE vocSampleRate, SYSDEF_DIRECTION direction, uint txChannels, uint rxChannels,
            SYSDEF_DEVICE_CATEGORY txDeviceCategory, SYSDEF_DEVICE_CATEGORY rxDeviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_SAMPLERATE txSampleRate, SYSDEF_SAMPLERATE rxSampleRate,
            SYSDEF_VOCODERCLASS_TYPE vocoderClass,
            uint subModuleId, uint isAvcsVocVersion, uint venusSelector, uint networkId, uint moduleId, uint afeTopologyId)
        {
            return Find(out size, "voc", pid, pidVersion);
        }

        public object get_codec_system_default_data(out uint size, uint pid, uint pidVersion,
            SYSDEF_DIRECTION direction, uint channels, SYSDEF_DEVICE_CATEGORY deviceCategory,
            SYSDEF_DUAL_MIC_DEVICE_MODE dualMicMode, SYSDEF_APPTYPE appType, SYSDEF_SAMPLERATE sampleRate,
            uint payloadVersion, SYSDEF_CODEC_TYPE codec, uint moduleId, uint topologyOrNetworkId, ref uint[] requestedVersions)
        {
            return Find(out size, "codec", pid, pidVersion);
        }

        public object get_acdb_system_default_CodecPP_data(out uint size, uint pid, uint pidVersion, uint gatewayTopologyId, int gainStep)
        {
            return Find(out size, "codecpp", pid, pidVersion);
        }
    }
}

/*
 * Checks the batch copy of MC FIR max-tap-length data. The copy is reached by reflection on
 * FPCalibrationView's non-public CopyModuleData, using stub device and meta-info objects. Source
 * and destination payloads are built from 32-bit words. The copy leaves its result in the
 * destination slot of the argument array, and Utility.ExpandMaxTapLengthParam splits that result
 * into entries keyed by index. This lets the test see which tap length came from the source and
 * which was kept from the destination.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MC_FIR_FeaturePlugin;
using obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView;
using Xunit;

namespace QACT.Tests.MCFIR
{
    public class BatchCopyTests
    {
        /// <summary>
        /// A two-channel destination device with channel types 0 and 1. Every other property
        /// returns a fixed stub value or null.
        /// </summary>
        private class Device : IDeviceProperties
        {
            public uint ID { get { return 1; } }
            public DeviceCategoryInfo Category { get { return default(DeviceCategoryInfo); } }
            public Direction Direction { get { return default(Direction); } }
            public uint Channels { get { return 2; } }
            public uint VoiceTopologyID { get { return 0; } }
            public uint[] ChannelTypes { get { return new uint[] { 0, 1 }; } }
            public List<uint> SupportedSampleRates { get { return null; } }
            public List<uint> PairedRXDeviceIds { get { return null; } }
            public string Name { get { return "dst"; } }
            public bool IsListionDevice { get { return false; } }
            public bool IsANCDevice { get { return false; } }
            public bool IsInvFirTestDevice { get { return false; } }
            public bool IsAANCDevice { get { return false; } }
            public uint? AfeTopologyV2 { get { return null; } }
        }

        /// <summary>
        /// Only the destination side carries data. SourceIndices is never set by the test, so it
        /// stays null. DestinationIndices builds a new dictionary with fixed module and parameter
        /// ids on each read.
        /// </summary>
        private class MetaInfo : IBatchcopyMetaInfo
        {
            public Dictionary<CALTABLE_INDEX, uint> SourceIndices { get; set; }
            public IDeviceProperties DestinationDeviceProperties { get { return new Device(); } }
            public Dictionary<CALTABLE_INDEX, uint> DestinationIndices
            {
                get { return new Dictionary<CALTABLE_INDEX, uint> { { CALTABLE_INDEX.MODULE, 0x10921 }, { CALTABLE_INDEX.PARAM, 0x10923 } }; }
            }
            public VOLUME_MODULE_TYPE VolumeModuleType { get { return VOLUME_MODULE_TYPE.VMT_NONE; } }
        }

        private static byte[] Words(params uint[] values)
        {
            List<byte> bytes = new List<byte>();
            foreach (uint v in values)
                bytes.AddRange(System.BitConverter.GetBytes(v));
            return bytes.ToArray();
        }

        [Fact]
        public void MaxTapCopyKeepsTheDestinationOnlyChannel()
        {
            FPCalibrationView view = new FPCalibrationView(new ReadOnlyCollection<IModuleInfo>(new List<IModuleInfo>()));
            // The second word matches the number of entries that follow: the source has 1 entry,
            // with tap length 256, and the destination has 2, with tap lengths 128 and 64.
            byte[] src = Words(0, 1, 0x1, 0, 256);
            byte[] dst = Words(0, 2, 0x1, 0, 128, 0x2, 0, 64);
            object[] args = { new MetaInfo(), src, dst, "" };

            // MethodInfo.Invoke copies ref and out values back into args, which is why the copied
            // destination is read from args[2] afterwards.
            typeof(FPCalibrationView).GetMethod("CopyModuleData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, args);

            Dictionary<uint, audproc_fir_max_tap_length_cfg_t> copied;
            Utility.ExpandMaxTapLengthParam((byte[])args[2], out copied);
            Assert.Equal(256u, copied[0].fir_max_tap_length);
            // 64 is the destination's second tap length. The source has no entry for it, so it is
            // kept, while the first entry's 128 is replaced by the source's 256.
            Assert.Equal(64u, copied[1].fir_max_tap_length);
        }
    }
}

/*
 * Round-trip tests for the multichannel FIR payload utility. Words builds raw PID payloads.
 * Utility.ParsePayload expands their channel-masked entries into per-channel data, and
 * Utility.GetOptimizedPayload packs that data back into masked entries. The tests fix which entry
 * a channel keeps when two entries name it, how edited coefficients change the packed tap count,
 * and that a channel absent from the payloads is not added. They also check what the designer view
 * model keeps when an update carries no entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.MC_FIR_FeaturePlugin;
using obviro.mm.avt.MC_FIR_FeaturePlugin.Views;
using Xunit;

namespace QACT.Tests.MCFIR
{
    public class MC_FIR_PayloadTests
    {
        /// <summary>
        /// Concatenates each value's bytes in the machine's byte order: a ushort gives 2 bytes and
        /// an int 4. Anything else is unboxed as uint, so a boxed value of any other type throws
        /// InvalidCastException.
        /// </summary>
        private static byte[] Words(params object[] values)
        {
            List<byte> bytes = new List<byte>();
            foreach (object v in values)
            {
                if (v is ushort)
                    bytes.AddRange(BitConverter.GetBytes((ushort)v));
                else if (v is int)
                    bytes.AddRange(BitConverter.GetBytes((int)v));
                else
                    bytes.AddRange(BitConverter.GetBytes((uint)v));
            }
            return bytes.ToArray();
        }

        [Fact]
        public void PackedPayloadsExpandPerChannelAndPackBackUnchanged()
        {
            // Each payload starts with a leading word and then an entry count; in the enable
            // payload that second word is the enable flag. A max-tap entry is LSB mask, MSB mask
            // and length. A filter entry is two masks, a word, two 16-bit fields whose second is
            // the coefficient count (2 and 1 here), a word, then that many 32-bit coefficients.
            byte[] enable = Words(0u, 1u);
            // Channels 0, 2 and 32 (bit 0 of the MSB mask) share one max tap length.
            byte[] maxTaps = Words(2u, 1u, 0x5u, 0x1u, 512u);
            // Channel 0 has its own filter; channels 2 and 32 share the other one.
            byte[] filters = Words(3u, 2u,
                0x1u, 0u, 32u, (ushort)27, (ushort)2, 5u, 100, -100,
                0x4u, 0x1u, 16u, (ushort)15, (ushort)1, 0u, -7);
            Dictionary<uint, byte[]> pidData = new Dictionary<uint, byte[]>
            {
                { Utility.AUDIO_FIR_ENABLE_PID, enable },
                { Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, maxTaps },
                { Utility.AUDIO_FIR_FILTER_CONFIG_PID, filters },
            };

            MC_FIR_Data data;
            Assert.True(Utility.ParsePayload(pidData, out data));

            Assert.True(data.IsEnabled);
            // LSB mask 0x5 sets bits 0 and 2 and MSB bit 0 is channel 32, giving channels 0, 2 and
            // 32 in ascending order.
            Assert.Equal(new List<uint> { 0, 2, 32 }, data.GetChannelIds());
            Assert.Equal(512u, data.GetFirMaxTapLength(32));
            // Channel 32 takes the second filter entry's single coefficient, and its per-channel
            // data keeps the MSB mask bit that named it.
            Assert.Equal(new List<int> { -7 }, data.Filter_config_param_data[32].filter_coeffs);
            Assert.Equal(1u, data.Filter_config_param_data[32].Channel_mask_msb);

            Dictionary<uint, byte[]> packed;
            // Packing groups channels with identical values back into one masked entry each, so
            // the bytes match the input, including the leading words 2 and 3.
            Utility.GetOptimizedPayload(data, out packed);
            // The enable payload is rebuilt with a zero version word.
            Assert.Equal(enable, packed[Utility.AUDIO_FIR_ENABLE_PID]);
            Assert.Equal(maxTaps, packed[Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID]);
            Assert.Equal(filters, packed[Utility.AUDIO_FIR_FILTER_CONFIG_PID]);
        }

        [Fact]
        public void FirstFilterEntryWinsAndNewCoefficientsSetTheTapCount()
        {
            // Both entries name channel 1: mask 0x3 gives channels 0 and 1, and mask 0x2 gives
            // channel 1 again, with coefficients 11 and 22.
            byte[] filters = Words(1u, 2u,
                0x3u, 0u, 32u, (ushort)27, (ushort)1, 0u, 11,
                0x2u, 0u, 32u, (ushort)27, (ushort)1, 0u, 22);
            Dictionary<uint, byte[]> pidData = new Dictionary<uint, byte[]>
            {
                // Only an enable word of exactly 1 enables the filter.
                { Utility.AUDIO_FIR_ENABLE_PID, Words(0u, 2u) },
                { Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, Words(1u, 0u) },
                { Utility.AUDIO_FIR_FILTER_CONFIG_PID, filters },
            };

            MC_FIR_Data data;
            Utility.ParsePayload(pidData, out data);
            Assert.False(data.IsEnabled);
            // The max-tap payload has zero entries, so channel 1 reads a length of 0.
            Assert.Equal(0u, data.GetFirMaxTapLength(1));
            // Channel 1 keeps the first entry's 11; the later 22 is not applied.
            Assert.Equal(new List<int> { 11 }, data.Filter_config_param_data[1].filter_coeffs);

            // New coefficients split channel 1 from the entry it shared with channel 0. Channel 9
            // appears in no payload, so its data is not taken in.
            data.SetInvFirData(1, new[] { 1, -2, 3 });
            data.SetInvFirData(9, new[] { 4 });

            Dictionary<uint, byte[]> packed;
            Utility.GetOptimizedPayload(data, out packed);
            // Channel 0 alone keeps the first entry, now mask 0x1 with 11. Channel 1 gets its own
            // entry, mask 0x2, with the count field at 3 and then 1, -2, 3. The leading word 1 is
            // kept.
            byte[] expected = Words(1u, 2u,
                0x1u, 0u, 32u, (ushort)27, (ushort)1, 0u, 11,
                0x2u, 0u, 32u, (ushort)27, (ushort)3, 0u, 1, -2, 3);
            Assert.Equal(expected, packed[Utility.AUDIO_FIR_FILTER_CONFIG_PID]);
            Assert.False(data.Filter_config_param_data.ContainsKey(9));
        }

        [Fact]
        public void ChannelNamedInTwoMaxTapEntriesKeepsTheFirstEntry()
        {
            Dictionary<uint, byte[]> pidData = new Dictionary<uint, byte[]>
            {
                { Utility.AUDIO_FIR_ENABLE_PID, Words(0u, 1u) },
                // Channel 1 is set in both entries' LSB masks.
                { Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, Words(0u, 2u, 0x3u, 0u, 256u, 0x2u, 0u, 512u) },
                { Utility.AUDIO_FIR_FILTER_CONFIG_PID, Words(0u, 0u) },
            };

            MC_FIR_Data data;
            Utility.ParsePayload(pidData, out data);
            Assert.Equal(new List<uint> { 0, 1 }, data.GetChannelIds());
            // Channel 1 keeps the first entry's 256; the second entry's 512 is not applied.
            Assert.Equal(256u, data.GetFirMaxTapLength(1));
        }

        [Fact]
        public void APayloadWithoutChannelEntriesKeepsTheDesignersChannel()
        {
            // The starting data holds only channel 1 (mask 0x2), with length 256 and one filter.
            Dictionary<uint, byte[]> pidData = new Dictionary<uint, byte[]>
            {
                { Utility.AUDIO_FIR_ENABLE_PID, Words(0u, 1u) },
                { Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, Words(0u, 1u, 0x2u, 0u, 256u) },
                { Utility.AUDIO_FIR_FILTER_CONFIG_PID, Words(0u, 1u, 0x2u, 0u, 32u, (ushort)27, (ushort)1, 0u, 11) },
            };
            MC_FIR_Data data;
            Utility.ParsePayload(pidData, out data);
            InverseFIRDesignerViewModel designer = new InverseFIRDesignerViewModel(new uint[] { 1 }, new Dictionary<uint, string> { { 1, "Left" } }, ref data, null);

            // Every payload in this update has zero entries.
            designer.UpdateData(new Dictionary<uint, byte[]>
            {
                { Utility.AUDIO_FIR_ENABLE_PID, Words(0u, 1u) },
                { Utility.AUDIO_FIR_FILTER_MAX_TAP_LENGTH_PID, Words(0u, 0u) },
                { Utility.AUDIO_FIR_FILTER_CONFIG_PID, Words(0u, 0u) },
            });

            // The tap-length choices are unchanged, and channel 1 stays selected although the
            // update names no channel.
            Assert.Equal(new ushort[] { 96, 128, 256, 512 }, designer.FilterTapsList);
            Assert.Equal(1u, designer.SelectedChannel.Key);
        }
    }
}

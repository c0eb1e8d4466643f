/*
 * Checks MultiChannelVolumePayload.ParsePayload, which reads a 32-bit channel count followed by
 * 8-byte slots, each holding a channel type and a gain. The parameter id picks the layout: one id
 * uses eight fixed slots with the count naming how many are in use, the other expects as many
 * slots as the count says, and an unknown id gives null. Parsed objects are written back by
 * GeneratePayload or GeneratePayloadV2, which zero the pad bytes. Payloads whose size or count
 * does not fit the chosen layout are refused with null.
 */
using System;
using System.Linq;
using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;
using Xunit;

namespace QACT.Tests.VolumeView
{
    public class MultiChannelVolumePayloadTests
    {
        /// <summary>
        /// Parameter ids of the two layouts the tests exercise.
        /// </summary>
        private const uint FIXED_LAYOUT_PID = 78417;
        private const uint COUNTED_LAYOUT_PID = 78644;

        /// <summary>
        /// Slot i gets channel type i+1 in its first byte, 0xEE in its second and gain 0x2000+i in
        /// its last four. For example, slot 6 holds type 7 and gain 0x2006.
        /// </summary>
        private static byte[] Payload(uint count, int slots)
        {
            byte[] payload = new byte[4 + slots * 8];
            BitConverter.GetBytes(count).CopyTo(payload, 0);
            for (int i = 0; i < slots; i++)
            {
                payload[4 + i * 8] = (byte)(i + 1);
                payload[4 + i * 8 + 1] = 0xEE; // pad bytes are skipped on parse and written back as zero
                BitConverter.GetBytes((uint)(0x2000 + i)).CopyTo(payload, 4 + i * 8 + 4);
            }
            return payload;
        }

        [Fact]
        public void TheParameterIdChoosesTheLayoutAndEachRoundTrips()
        {
            MultiChannelVolumePayload fixedLayout = MultiChannelVolumePayload.ParsePayload(Payload(2, 8), FIXED_LAYOUT_PID);
            Assert.Equal(2u, fixedLayout.NumOfChannels);
            Assert.Equal(8, fixedLayout.ChannelTypeGains.Length);
            Assert.Equal(7, fixedLayout.ChannelTypeGains[6].ChannelType);
            Assert.Equal(0x2006u, fixedLayout.ChannelTypeGains[6].Gain);
            fixedLayout.ChannelTypeGains[1].SetGain(0x1234);
            byte[] written = fixedLayout.GeneratePayload();
            // The 4 count bytes plus 8 slots of 8 bytes give 68.
            Assert.Equal(68, written.Length);
            Assert.Equal(0, written[4 + 8 + 1]);
            Assert.Equal(0x1234u, BitConverter.ToUInt32(written, 4 + 8 + 4));

            // The five spare bytes after the three counted slots are dropped, so the V2 output is
            // 4 + 3*8 = 28 bytes.
            MultiChannelVolumePayload counted = MultiChannelVolumePayload.ParsePayload(Payload(3, 3).Concat(new byte[5]).ToArray(), COUNTED_LAYOUT_PID);
            Assert.Equal(3, counted.ChannelTypeGains.Length);
            Assert.Equal(4 + 3 * 8, counted.GeneratePayloadV2().Length);

            // An id outside both layouts gives null, even for a payload the fixed layout accepts.
            Assert.Null(MultiChannelVolumePayload.ParsePayload(Payload(2, 8), 0x13250u));
        }

        [Fact]
        public void PayloadsThatDoNotFitTheirLayoutAreRefused()
        {
            // A count of 9 cannot fit in eight slots, and seven slots do not fill the fixed
            // layout.
            Assert.Null(MultiChannelVolumePayload.ParsePayload(Payload(9, 8), FIXED_LAYOUT_PID));
            Assert.Null(MultiChannelVolumePayload.ParsePayload(Payload(2, 7), FIXED_LAYOUT_PID));
            // A count of 4 needs 4 + 4*8 = 36 bytes, but only three slots follow. Three bytes
            // cannot even hold the count word.
            Assert.Null(MultiChannelVolumePayload.ParsePayload(Payload(4, 3), COUNTED_LAYOUT_PID));
            Assert.Null(MultiChannelVolumePayload.ParsePayload(new byte[3], COUNTED_LAYOUT_PID));
            Assert.Null(ChannelTypeGain.ParsePayload(new byte[9]));
        }
    }
}

/*
 * Parses and builds multichannel volume payloads as a 4-byte channel count followed by 8-byte
 * ChannelTypeGain entries. There are two layouts. The fixed layout is always 68 bytes with eight
 * entries, whatever the count. The V2 layout holds exactly as many entries as the count states.
 * ParsePayload(byte[], uint) picks the parser by param ID. Payloads parsed with ParsePayload
 * should be regenerated with GeneratePayload, and V2 ones with GeneratePayloadV2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.Utility
{
    internal class MultiChannelVolumePayload
    {
        public const int NUM_OF_CHANNELS = 8;

        private const uint MultiChannelSpecDataPID = 78417;
        private const uint MultiChannelSpec_V2DataPID = 78644;
        /// <summary>
        /// 4 bytes of count plus eight 8-byte entries: 4 + 8 × 8 = 68 bytes.
        /// </summary>
        private const int MultiChannelSpecDataPayloadSize = 4 + NUM_OF_CHANNELS * ChannelTypeGain.PAYLOAD_LENGTH;

        private UInt32 _numOfChannels;
        public UInt32 NumOfChannels
        {
            get { return _numOfChannels; }
        }

        private ChannelTypeGain[] _channelTypeGains;
        public ChannelTypeGain[] ChannelTypeGains
        {
            get { return _channelTypeGains; }
        }

        private MultiChannelVolumePayload(UInt32 numOfChannels, ChannelTypeGain[] channelTypeGains)
        {
            _numOfChannels = numOfChannels;
            _channelTypeGains = channelTypeGains;
        }

        /// <summary>
        /// All eight entries are written whatever the count, so this needs an eight-item array such
        /// as ParsePayload builds. The output is 68 bytes.
        /// </summary>
        public byte[] GeneratePayload()
        {
            List<byte> bPayload = new List<byte>();
            bPayload.AddRange(BitConverter.GetBytes(_numOfChannels));
            for (int index = 0; index < NUM_OF_CHANNELS; index++)
            {
                bPayload.AddRange(_channelTypeGains[index].GeneratePayload());
            }
            return bPayload.ToArray();
        }

        public byte[] GeneratePayloadV2()
        {
            List<byte> bPayload = new List<byte>();
            bPayload.AddRange(BitConverter.GetBytes(_numOfChannels));
            // Only the first NumOfChannels entries are written, so a V2 payload with 3 channels
            // regenerates to 4 + 3 × 8 = 28 bytes.
            for (int index = 0; index < _numOfChannels; index++)
            {
                bPayload.AddRange(_channelTypeGains[index].GeneratePayload());
            }
            return bPayload.ToArray();
        }

        /// <summary>
        /// PIDs other than the two layouts give null.
        /// </summary>
        public static MultiChannelVolumePayload ParsePayload(byte[] payload, uint pID)
        {
            if(pID == MultiChannelSpecDataPID)
            {
                return ParsePayload(payload);
            }
            else if(pID == MultiChannelSpec_V2DataPID)
            {
                return ParsePayload_V2(payload);
            }
            else
            {
                return null;
            }
        }

        public static MultiChannelVolumePayload ParsePayload(byte[] payload)
        {
            // Lengths other than 68 give null, and a null payload throws.
            if (payload.Length == MultiChannelSpecDataPayloadSize)
            {
                int offset = 0;
                UInt32 numOfChannels = BitConverter.ToUInt32(payload, 0);
                offset += 4;
                // A count above eight is rejected, but a lower count still leaves all eight
                // entries parsed below.
                if (numOfChannels > NUM_OF_CHANNELS)
                {
                    return null;
                }

                ChannelTypeGain[] chTypeGains = new ChannelTypeGain[NUM_OF_CHANNELS];
                // Entries past the count are parsed and kept, so GeneratePayload can write them
                // back unchanged.
                for (int channelIndex = 0; channelIndex < NUM_OF_CHANNELS; channelIndex++)
                {
                    byte[] chTypeGainB = new byte[ChannelTypeGain.PAYLOAD_LENGTH];
                    Buffer.BlockCopy(payload, offset, chTypeGainB, 0, ChannelTypeGain.PAYLOAD_LENGTH);
                    offset += ChannelTypeGain.PAYLOAD_LENGTH;
                    ChannelTypeGain chTypeGain = ChannelTypeGain.ParsePayload(chTypeGainB);
                    if (chTypeGain != null)
                    {
                        chTypeGains[channelIndex] = chTypeGain;
                    }
                    else
                    {
                        return null;
                    }
                }
                return new MultiChannelVolumePayload(numOfChannels, chTypeGains);
            }            
            return null;
        }

        public static MultiChannelVolumePayload ParsePayload_V2(byte[] payload)
        {
            // Anything shorter than the 4-byte count gives null.
            if (payload.Length >= 4)
            {
                int offset = 0;
                UInt32 numOfChannels = BitConverter.ToUInt32(payload, 0);
                offset += 4;
                // The long product keeps a huge count from overflowing. A count of 2 needs at
                // least 16 bytes after the header, so length 20 passes and 19 gives null. Bytes
                // beyond the last entry are accepted and dropped.
                if ((long)numOfChannels * ChannelTypeGain.PAYLOAD_LENGTH > payload.Length - offset)
                {
                    return null;
                }

                // The array is sized exactly to the count, so a count of 0 yields an empty payload
                // object.
                ChannelTypeGain[] chTypeGains = new ChannelTypeGain[numOfChannels];
                for (int channelIndex = 0; channelIndex < numOfChannels; channelIndex++)
                {
                    byte[] chTypeGainB = new byte[ChannelTypeGain.PAYLOAD_LENGTH];
                    Buffer.BlockCopy(payload, offset, chTypeGainB, 0, ChannelTypeGain.PAYLOAD_LENGTH);
                    offset += ChannelTypeGain.PAYLOAD_LENGTH;
                    ChannelTypeGain chTypeGain = ChannelTypeGain.ParsePayload(chTypeGainB);
                    if (chTypeGain != null)
                    {
                        chTypeGains[channelIndex] = chTypeGain;
                    }
                    else
                    {
                        return null;
                    }
                }
                return new MultiChannelVolumePayload(numOfChannels, chTypeGains);
            }
            return null;
        }
    }
}

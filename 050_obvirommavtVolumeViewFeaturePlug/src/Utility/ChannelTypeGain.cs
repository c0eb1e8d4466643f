/*
 * Holds one channel entry of a multichannel volume payload: a channel type and a gain. It converts
 * to and from an 8-byte block. Byte 0 is the type, bytes 1 to 3 are zero padding, and bytes 4 to 7
 * are the gain in BitConverter's byte order. Instances come only from ParsePayload or Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.Utility
{
    internal class ChannelTypeGain
    {
        public const int PAYLOAD_LENGTH = 8;

        private byte _channelType;
        public byte ChannelType
        {
            get { return _channelType; }
        }

        private UInt32 _gain;
        public UInt32 Gain
        {
            get { return _gain; }
        }

        private ChannelTypeGain(byte channelType, UInt32 gain)
        {
            _channelType = channelType;
            _gain = gain;
        }

        public void SetGain(UInt32 gain)
        {
            _gain = gain;
        }

        public byte[] GeneratePayload()
        {
            List<byte> bPayload = new List<byte> ();
            bPayload.Add (_channelType);
            bPayload.Add (0);
            bPayload.Add (0);
            bPayload.Add (0);
            bPayload.AddRange(BitConverter.GetBytes(_gain));
            return bPayload.ToArray ();
        }

        public static ChannelTypeGain ParsePayload(byte[] payload)
        {
            // Any length other than 8 gives null. Bytes 1 to 3 are ignored on read and written
            // back as zero by GeneratePayload. A null payload throws here.
            if (payload.Length == PAYLOAD_LENGTH)
            {
                Byte channelType = payload[0];
                UInt32 gain = BitConverter.ToUInt32 (payload, 4);
                return new ChannelTypeGain(channelType, gain);
            }
            return null;
        }

        public ChannelTypeGain Clone()
        {
            return new ChannelTypeGain(_channelType, _gain);
        }
    }
}

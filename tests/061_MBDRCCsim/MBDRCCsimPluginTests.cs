/*
 * Calls the MBDRC plugin's IOCTL entry with a set or get opcode and a parameter id, passing UI
 * values as little-endian 8-byte doubles. It checks the conversion from UI values to DSP words and
 * back.
 */
using System;
using System.IO;
using MBDRCCsimPluginNS;
using Xunit;

namespace QACT.Tests.MBDRCCsim
{
    public class MBDRCCsimPluginTests
    {
        private const uint CONFIG_PARAM_CMD = 7;
        private const uint MBDRC_GET = 100;
        private const uint MBDRC_SET = 101;

        private static byte[] Doubles(params double[] values)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (double value in values)
                writer.Write(value);
            return stream.ToArray();
        }

        /// <summary>
        /// Each call uses a new plugin instance, and the opcode and parameter id travel together in
        /// the uint array. response and length start out as null and 0.
        /// </summary>
        private static int Ioctl(uint opcode, uint paramId, byte[] command, out byte[] response, out uint length)
        {
            response = null;
            length = 0;
            return new MBDRCCsimPlugin().QCLib_IOCTL(0, CONFIG_PARAM_CMD, new uint[] { opcode, paramId }, command, (uint)command.Length, ref response, ref length);
        }

        [Fact]
        public void SetConvertsUiValuesToDspWordsOfTheirSize()
        {
            byte[] response;
            uint length;

            // 10 ms at 48 kHz is 480 samples, a 16-bit word.
            Assert.Equal(0, Ioctl(MBDRC_SET, 1, Doubles(10, 48000), out response, out length));
            // 10 ms at 48000 samples per second is 480 samples.
            Assert.Equal(480, BitConverter.ToInt32(response, 0));
            Assert.Equal(2u, length);

            // -10 dB in L16Q7.
            Ioctl(MBDRC_SET, 6, Doubles(-10), out response, out length);
            // Q7 scales by 2^7 = 128, so -10 becomes -1280.
            Assert.Equal(-1280, BitConverter.ToInt32(response, 0));

            // Compression ratio 4 is the slope 0.75 in UL16Q16.
            Ioctl(MBDRC_SET, 8, Doubles(4), out response, out length);
            // A ratio of 4 gives the slope 1 - 1/4 = 0.75, and 0.75 × 65536 = 49152.
            Assert.Equal(49152, BitConverter.ToInt32(response, 0));
        }

        [Fact]
        public void GetTurnsTheDspWordBackIntoTheUiValue()
        {
            byte[] response;
            uint length;

            // Attack of 5 ms at 48 kHz with down sample level 2, there and back.
            Ioctl(MBDRC_SET, 9, Doubles(5, 48000, 2), out response, out length);
            // The set result is a 4-byte word, read here as its bit pattern.
            uint word = (uint)BitConverter.ToInt32(response, 0);
            Assert.Equal(4u, length);

            // The get command passes that DSP word as a double, with the same sample rate and down
            // sample level.
            Assert.Equal(0, Ioctl(MBDRC_GET, 9, Doubles(word, 48000, 2), out response, out length));
            // The get response is the UI value as one 8-byte double, compared to 3 decimal places.
            Assert.Equal(8u, length);
            Assert.Equal(5.0, BitConverter.ToDouble(response, 0), 3);

            // An unknown parameter fails.
            Assert.NotEqual(0, Ioctl(MBDRC_GET, 42, Doubles(1), out response, out length));
        }
    }
}

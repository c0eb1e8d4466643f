using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FluenceCustomControls.Utility;
using Xunit;

namespace QACT.Tests.FluenceCustomControls
{
    public class LogCodeParsersTests
    {
        // A data-logging (0x184B) packet: group size, channel count and version (no SET), then one
        // record of module id, param id, size, sub-size and the param's bytes.
        [Fact]
        public void DataLoggingPacketWithAGroupSizeOtherThanTwoGivesItsParamPayload()
        {
            byte[] data = BitConverter.GetBytes((ushort)1)
                .Concat(BitConverter.GetBytes((ushort)2))
                .Concat(BitConverter.GetBytes((ushort)0))
                .Concat(BitConverter.GetBytes(0x10EB0u))
                .Concat(BitConverter.GetBytes(0x10EB2u))
                .Concat(BitConverter.GetBytes((ushort)4))
                .Concat(BitConverter.GetBytes((ushort)0))
                .Concat(new byte[] { 1, 2, 3, 4 }).ToArray();

            Dictionary<uint, byte[]> payloads = LogCodeParsers.ParseLogCode_0x184B(data);

            Assert.Equal(new uint[] { 0x10EB2 }, payloads.Keys.ToArray());
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, payloads[0x10EB2]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using Xunit;

namespace QACT.Tests.MSMConnectionPlugin
{
    /// <summary>
    /// The frames that DiagOverATLASTransporter sends and reads: command ID, payload length and
    /// payload out; command ID, length, result flag, then payload or error code back.
    /// </summary>
    public class ACPHFramingTests
    {
        /// <summary>
        /// A reply is a 2-byte command ID, a 4-byte length of 5 and a 1-byte result flag. A 4-byte
        /// int follows as the payload or the error code.
        /// </summary>
        private static byte[] Frame(short commandID, byte result, int value)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(commandID);
            // 5 is the result byte plus the 4-byte value.
            writer.Write(5u);
            writer.Write(result);
            writer.Write(value);
            return stream.ToArray();
        }

        [Fact]
        public void RequestFrameCarriesCommandIDAndPayloadLength()
        {
            byte[] frame;
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMDGetTGTV(), out frame));
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            Assert.Equal((short)TargetCommands.CMD_GET_TARGETVERSION, reader.ReadInt16());
            Assert.Equal(0u, reader.ReadUInt32());
            // 6 is the 2-byte ID plus the 4-byte length, since the version request has no payload.
            Assert.Equal(6, frame.Length);
        }

        [Fact]
        public void ResponseFrameGivesThePayloadOnSuccessAndTheErrorCodeOnFailure()
        {
            CMDGetTGTV command = new CMDGetTGTV();
            BaseACPHCommand baseCommand = command;
            // Result flag 1 means success, and the four bytes are read as the target version.
            Assert.True(BaseACPHCommand.ParseResponseBuffer(Frame(command.CommandID, 1, 0x012A7B), ref baseCommand));
            Assert.True(command.CommandResult);
            Assert.Equal(0x012A7B, command.TGTV);

            command = new CMDGetTGTV();
            baseCommand = command;
            // A failed command: its parser refuses the reply and the error code is kept.
            Assert.False(BaseACPHCommand.ParseResponseBuffer(Frame(command.CommandID, 0, 23), ref baseCommand));
            Assert.False(command.CommandResult);
            Assert.Equal(23, command.ResultCode);
        }

        [Fact]
        public void FileNamesAreSentWithTheirUtf8ByteCount()
        {
            // Playback: six 4-byte settings, the name length, then the 256-byte name field.
            MCSStartPlaybackInput input = new MCSStartPlaybackInput();
            input.FileName = "/sdcard/\u00e9t\u00e9.wav";
            byte[] frame;
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMD_MCS_StartPlayback(input), out frame));
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            reader.ReadInt16();
            // 24 + 4 + 256 = 284, so the name field is sent at its full size whatever the name's
            // length.
            Assert.Equal(24u + 4 + 256, reader.ReadUInt32());
            reader.ReadBytes(24);
            // "/sdcard/été.wav" is 15 characters but 17 UTF-8 bytes, because each é takes two
            // bytes.
            Assert.Equal(17, reader.ReadInt32());
            Assert.Equal(input.FileName, Encoding.UTF8.GetString(reader.ReadBytes(17)));

            // Open file on the phone: the length counts the name's bytes and the trailing zero.
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMD_FTS_OpenFile("\u00e9t\u00e9.bin"), out frame));
            reader = new BinaryReader(new MemoryStream(frame));
            reader.ReadInt16();
            reader.ReadUInt32();
            // "été.bin" is 9 UTF-8 bytes, and the trailing zero makes 10.
            Assert.Equal(10, reader.ReadInt32());
            // The 10 bytes before the name are the 2-byte ID, the 4-byte payload length and the
            // 4-byte name length.
            Assert.Equal(10, frame.Length - 10);
            Assert.Equal(0, frame[frame.Length - 1]);
        }

        [Fact]
        public void AfeParameterOf32KBytesIsRead()
        {
            // 0x8000 is 32768 bytes, one more than a signed 16-bit length can hold. The last byte
            // is marked so that a short read shows.
            byte[] data = new byte[0x8000];
            data[0x7FFF] = 0x5A;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((short)TargetCommands.CMD_GET_DATA_AFE_RT);
            // 1 result byte, 12 header bytes (two IDs and two 16-bit fields), then the data.
            writer.Write((uint)(1 + 12 + data.Length));
            writer.Write((byte)1);
            writer.Write(0x10001u);
            writer.Write(0x10002u);
            writer.Write((ushort)data.Length);
            writer.Write((ushort)0);
            writer.Write(data);

            CMDGetDataFromAFE command = new CMDGetDataFromAFE(new List<uint> { 0x10001, 0x10002 });
            BaseACPHCommand baseCommand = command;
            Assert.True(BaseACPHCommand.ParseResponseBuffer(stream.ToArray(), ref baseCommand));
            // The PID is the second ID of the header.
            Assert.Equal(0x10002u, command.PID);
            Assert.Equal(data, command.Payload);
        }
    }
}

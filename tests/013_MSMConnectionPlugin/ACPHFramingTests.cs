/*
 * Builds request and reply frames byte by byte with BinaryWriter and BinaryReader, in the
 * little-endian order those classes use, and checks that BaseACPHCommand.GenerateCmdBuffer and
 * ParseResponseBuffer agree with that layout, including UTF-8 name lengths and a 32 KB payload.
 * The second class drives MSMPlugin through FakeTransporter, which records every command ID it is
 * sent and answers through a delegate that each test can swap. TestPlugin puts that transporter
 * into the plugin's m_Transporter field. Reply builds a success frame and parses it straight into
 * the command object, so a test's answer looks like data that came from the phone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using Xunit;
using MSMPlugin = obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.MSMConnectionPlugin;

namespace QACT.Tests.MSMConnectionPlugin
{
    /// <summary>
    /// The frames that DiagOverATLASTransporter sends and reads: command ID, payload length and
    /// payload out; command ID, length, result flag, then payload or error code back.
    /// </summary>
    public class ACPHFramingTests
    {
        /// <summary>
        /// Builds a reply to a command: Int16 ID, UInt32 length, result byte, Int32 value. The
        /// length is fixed at 5 (the result byte plus the 4-byte value), so value must stay an int;
        /// Frame(id, 1, 0x012A7B) gives 2 + 4 + 1 + 4 = 11 bytes.
        /// </summary>
        private static byte[] Frame(short commandID, byte result, int value)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(commandID);
            writer.Write(5u);
            writer.Write(result);
            writer.Write(value);
            return stream.ToArray();
        }

        [Fact]
        public void RequestFrameCarriesCommandIDAndPayloadLength()
        {
            byte[] frame;
            // The command being tested carries no payload, so the frame it produces is only the
            // header.
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMDGetTGTV(), out frame));
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            Assert.Equal((short)TargetCommands.CMD_GET_TARGETVERSION, reader.ReadInt16());
            Assert.Equal(0u, reader.ReadUInt32());
            // 6 = 2 bytes of command ID + 4 bytes of length, which confirms that nothing follows
            // the zero length.
            Assert.Equal(6, frame.Length);
        }

        [Fact]
        public void ResponseFrameGivesThePayloadOnSuccessAndTheErrorCodeOnFailure()
        {
            CMDGetTGTV command = new CMDGetTGTV();
            BaseACPHCommand baseCommand = command;
            // With flag 1 the parser hands the four value bytes to the command, which shows them
            // as TGTV. The asserts read the typed variable, so they rely on the parser filling in
            // the object it is passed through ref.
            Assert.True(BaseACPHCommand.ParseResponseBuffer(Frame(command.CommandID, 1, 0x012A7B), ref baseCommand));
            Assert.True(command.CommandResult);
            Assert.Equal(0x012A7B, command.TGTV);

            // A fresh command, so the result and value from the successful parse cannot carry over
            // into the failure case.
            command = new CMDGetTGTV();
            baseCommand = command;
            // A failed command: its parser refuses the reply and the error code is kept.
            Assert.False(BaseACPHCommand.ParseResponseBuffer(Frame(command.CommandID, 0, 23), ref baseCommand));
            // With flag 0 the same four bytes are read as ResultCode (23) rather than as payload.
            Assert.False(command.CommandResult);
            Assert.Equal(23, command.ResultCode);
        }

        [Fact]
        public void FileNamesAreSentWithTheirUtf8ByteCount()
        {
            // Playback: six 4-byte settings, the name length, then the 256-byte name field.
            MCSStartPlaybackInput input = new MCSStartPlaybackInput();
            // The name is 15 characters long but 17 bytes in UTF-8, because each é takes two
            // bytes: 8 for "/sdcard/", 5 for "été" and 4 for ".wav".
            input.FileName = "/sdcard/\u00e9t\u00e9.wav";
            byte[] frame;
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMD_MCS_StartPlayback(input), out frame));
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            // Skips the 2-byte command ID.
            reader.ReadInt16();
            // The payload length is fixed at 284 whatever the name's length, because the name
            // always sits in a 256-byte field.
            Assert.Equal(24u + 4 + 256, reader.ReadUInt32());
            // Skips the six settings and leaves the reader at the name length.
            reader.ReadBytes(24);
            // A character count would give 15 here; 17 proves that the byte count is sent.
            Assert.Equal(17, reader.ReadInt32());
            Assert.Equal(input.FileName, Encoding.UTF8.GetString(reader.ReadBytes(17)));

            // Open file on the phone: the length counts the name's bytes and the trailing zero.
            Assert.True(BaseACPHCommand.GenerateCmdBuffer(new CMD_FTS_OpenFile("\u00e9t\u00e9.bin"), out frame));
            // Reads "été.bin": 5 UTF-8 bytes for "été", 4 for ".bin" and the trailing zero, 10 in
            // all.
            reader = new BinaryReader(new MemoryStream(frame));
            reader.ReadInt16();
            reader.ReadUInt32();
            Assert.Equal(10, reader.ReadInt32());
            // The header (6 bytes) and the length field (4 bytes) take the first 10 bytes, so
            // exactly the 10 name bytes follow. Unlike playback, this name is not padded to a
            // fixed field.
            Assert.Equal(10, frame.Length - 10);
            Assert.Equal(0, frame[frame.Length - 1]);
        }

        [Fact]
        public void AfeParameterOf32KBytesIsRead()
        {
            // 0x8000 = 32768 bytes, one above short.MaxValue. The last byte is given a nonzero
            // marker, so a payload cut short or shifted by one fails the comparison.
            byte[] data = new byte[0x8000];
            data[0x7FFF] = 0x5A;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((short)TargetCommands.CMD_GET_DATA_AFE_RT);
            // Length = 1 result byte + 12 header bytes (two UInt32 words and two UInt16 words) +
            // 32768 data bytes.
            writer.Write((uint)(1 + 12 + data.Length));
            writer.Write((byte)1);
            writer.Write(0x10001u);
            writer.Write(0x10002u);
            // The size field holds 32768 as an unsigned 16-bit value, which is the edge this test
            // covers.
            writer.Write((ushort)data.Length);
            writer.Write((ushort)0);
            writer.Write(data);

            CMDGetDataFromAFE command = new CMDGetDataFromAFE(new List<uint> { 0x10001, 0x10002 });
            BaseACPHCommand baseCommand = command;
            // The asserts expect PID to come from the second header word and Payload to hold all
            // 32768 bytes.
            Assert.True(BaseACPHCommand.ParseResponseBuffer(stream.ToArray(), ref baseCommand));
            Assert.Equal(0x10002u, command.PID);
            Assert.Equal(data, command.Payload);
        }
    }

    /// <summary>
    /// The plugin over a stand-in phone transport whose commands are answered by the test.
    /// </summary>
    public class MSMConnectionPluginTests
    {
        /// <summary>
        /// Every connect succeeds; a command gets what Answer gives (no reply by default). Once
        /// Broken, every command gets a corrupt packet, which ends the plugin's threads.
        /// </summary>
        internal class FakeTransporter : DiagOverATLASTransporter
        {
            /// <summary>
            /// The default answers every command with TC_UNKNOWN, which is how a phone that never
            /// replies looks. Tests replace this field to script replies for each command.
            /// </summary>
            public Func<BaseACPHCommand, CPResult> Answer = command => Result(CPResult.CP_RESULT.TC_UNKNOWN);
            /// <summary>
            /// A concurrent queue, because plugin threads such as the RTC poll call SendCommand
            /// while the test thread counts the entries.
            /// </summary>
            public readonly ConcurrentQueue<short> Sent = new ConcurrentQueue<short>();
            /// <summary>
            /// Volatile, so that plugin threads see the test thread's write when they send their
            /// next command.
            /// </summary>
            public volatile bool Broken;

            /// <summary>
            /// Every connect succeeds whatever the index, and the phone name is left as passed.
            /// </summary>
            internal override CPResult ConnectToPhone(int index, ref string strPhoneName)
            {
                return Result(CPResult.CP_RESULT.TC_SUCCESS);
            }

            internal override CPResult SendCommand(ref BaseACPHCommand cmdObject)
            {
                // Recorded before the answer is chosen, so commands sent after Broken is set are
                // counted too.
                Sent.Enqueue(cmdObject.CommandID);
                return Broken ? Result(CPResult.CP_RESULT.TC_INVALID_RESPONSE) : Answer(cmdObject);
            }

            public void LogPacket()
            {
                // Raises the transporter's log-packet event once, with an empty payload; tests
                // count how often the plugin passes it on.
                RaiseOnLogpacketReceived(new CPLogPacketReceivedEventArg(1, 0, new byte[0]));
            }

            public int Count(TargetCommands command)
            {
                // Counts every matching ID recorded so far, across all threads.
                return Sent.Count(id => id == (short)command);
            }
        }

        internal class TestPlugin : MSMPlugin
        {
            internal TestPlugin(DiagOverATLASTransporter transporter)
            {
                // The plugin's own constructor runs first. Putting the transporter in the field
                // afterwards makes every plugin call go through FakeTransporter.
                m_Transporter = transporter;
            }
        }

        private static CPResult Result(CPResult.CP_RESULT code)
        {
            // Success is reported as INFO and every other code as ERROR, both with an empty
            // description.
            return new CPResult(code == CPResult.CP_RESULT.TC_SUCCESS ? CPResult.CP_RESULT_TYPE.INFO : CPResult.CP_RESULT_TYPE.ERROR, code, "");
        }

        /// <summary>A success reply with the given payload words, parsed into the command.</summary>
        private static CPResult Reply(BaseACPHCommand command, params uint[] words)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(command.CommandID);
            // Reply(command, 1, 0x10, 0x11, 0x12, 0x13, 0) writes 6 words, so the length is 1 + 24
            // = 25.
            writer.Write((uint)(1 + 4 * words.Length));
            writer.Write((byte)1);
            foreach (uint word in words)
                writer.Write(word);
            // The asserting parse fails the test at once if the command refuses the reply. Success
            // is returned only after the command holds the data.
            Assert.True(BaseACPHCommand.ParseResponseBuffer(stream.ToArray(), ref command));
            return Result(CPResult.CP_RESULT.TC_SUCCESS);
        }

        private static TestPlugin Connected(FakeTransporter transporter)
        {
            TestPlugin plugin = new TestPlugin(transporter);
            IConnectedDeviceInfo device = new MSMConnectedDeviceInfo(0, "Phone");
            // The connect goes through ConnectToPhone, which always succeeds, so this only fails
            // if the plugin itself rejects the device.
            Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ConnectToDevice(ref device).Code);
            return plugin;
        }

        [Fact]
        public void ReconnectWhileConnectedForwardsEachLogPacketOnce()
        {
            FakeTransporter transporter = new FakeTransporter();
            TestPlugin plugin = Connected(transporter);
            try
            {
                // Reconnects while still connected, the case in which the plugin could hook the
                // transporter's events a second time.
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReconnectToDevice(false).Code);
                int packets = 0;
                // Subscribes after the reconnect, so that only the plugin's own forwarding counts.
                // Forwarding hooked twice would give 2.
                plugin.OnLogpacketReceived += (sender, e) => packets++;
                transporter.LogPacket();
                Assert.Equal(1, packets);
            }
            finally
            {
                // Set before DisconnectFromDevice so that threads started by the test stop on
                // their next command instead of polling on.
                transporter.Broken = true;
                plugin.DisconnectFromDevice();
            }
        }

        [Fact]
        public void RtcPollWaitsAfterAFailedQueryAndAReconnectStartsNoSecondPoll()
        {
            // The phone does not answer, so every RTC query fails.
            FakeTransporter transporter = new FakeTransporter();
            TestPlugin plugin = Connected(transporter);
            try
            {
                // Starts the RTC poll. Because of the default answer, its query of the DSP RTC
                // version fails.
                plugin.StartDSPCalibration();
                Assert.Equal(CPResult.CP_RESULT.TC_SUCCESS, plugin.ReconnectToDevice(true).Code);
                // 500 ms lets any poll thread run. A second thread, or a retry without a wait,
                // would add a second CMD_GET_DSP_RTC_VERSION to the count.
                Thread.Sleep(500);
                // One poll thread, which queried once and now waits for the next round.
                Assert.Equal(1, transporter.Count(TargetCommands.CMD_GET_DSP_RTC_VERSION));
            }
            finally
            {
                transporter.Broken = true;
                plugin.DisconnectFromDevice();
            }
        }

        [Fact]
        public void AudioCoppHandlesComeFromTheTopologyReplyWhenTheDeviceQueryIsUnsupported()
        {
            FakeTransporter transporter = new FakeTransporter();
            TestPlugin plugin = new TestPlugin(transporter);
            RTCSessionHandlesV4 handles;
            // No reply to the device query: a failure, not a crash.
            Assert.NotEqual(CPResult.CP_RESULT.TC_SUCCESS, plugin.GetRTHandles_v4(out handles).Code);
            Assert.Null(handles.AudioRTCCOPPInfoV2List);

            // Refusing the device query as an invalid command sends the plugin to the topology
            // query. In its reply, after the leading 1, the asserts take TopologyID from the first
            // word and COPPID from the fourth.
            transporter.Answer = command =>
            {
                if (command.CommandID == (short)TargetCommands.CMD_GET_AUD_DEVICE_COPP_HANDLES_V2)
                    return Result(CPResult.CP_RESULT.TC_INVALID_COMMAND);
                if (command.CommandID == (short)TargetCommands.CMD_GET_AUD_TOPOLOGY_COPP_HANDLES_V2)
                    return Reply(command, 1, 0x10, 0x11, 0x12, 0x13, 0);
                // The POPP and AFE port queries succeed but carry no payload, so nothing is parsed
                // from them.
                if (command is CMDGetAudioRTCPOPPHandlesV3 || command is CMDGetAudioRTCAFEPortsInfoV2)
                    return Result(CPResult.CP_RESULT.TC_SUCCESS);
                return Result(CPResult.CP_RESULT.TC_UNKNOWN);
            };
            plugin.GetRTHandles_v4(out handles);
            // Assert.Single also proves that the fallback produced exactly one entry.
            AudioRTCCOPPTopologyHandlesInfoV2 copp = Assert.Single(handles.AudioRTCCOPPInfoV2List);
            Assert.Equal(0x10u, copp.TopologyID);
            Assert.Equal(0x13u, copp.COPPID);
        }

        [Fact]
        public void AudioCoppHandlesAreKeptWhenTheOptionalAfePortInfoIsRefused()
        {
            FakeTransporter transporter = new FakeTransporter();
            TestPlugin plugin = new TestPlugin(transporter);
            transporter.Answer = command =>
            {
                if (command.CommandID == (short)TargetCommands.CMD_GET_AUD_DEVICE_COPP_HANDLES_V2)
                    return Result(CPResult.CP_RESULT.TC_INVALID_COMMAND);
                if (command.CommandID == (short)TargetCommands.CMD_GET_AUD_TOPOLOGY_COPP_HANDLES_V2)
                    return Reply(command, 1, 0x10, 0x11, 0x12, 0x13, 0);
                // POPP handles succeed, but unlike the test above, the AFE port query falls
                // through to TC_UNKNOWN.
                if (command is CMDGetAudioRTCPOPPHandlesV3)
                    return Result(CPResult.CP_RESULT.TC_SUCCESS);
                // The phone refuses the AFE port info of the one (so the last) COPP entry.
                return Result(CPResult.CP_RESULT.TC_UNKNOWN);
            };
            RTCSessionHandlesV4 handles;
            plugin.GetRTHandles_v4(out handles);
            // The COPP entry survives the refused optional query.
            Assert.Equal(0x13u, Assert.Single(handles.AudioRTCCOPPInfoV2List).COPPID);
        }

        [Fact]
        public void BatchSetWithoutReplyReportsTheFailure()
        {
            TestPlugin plugin = new TestPlugin(new FakeTransporter());
            // The default answer is TC_UNKNOWN, and the plugin must return that code rather than
            // report success.
            CPResult result = plugin.BatchSetOnline(1, new byte[4], new[] { new uint[] { 1 } });
            Assert.Equal(CPResult.CP_RESULT.TC_UNKNOWN, result.Code);
        }

        [Fact]
        public void VoiceDevicePairIsLabelledAsDeviceIDsInTextAsInXml()
        {
            VoiceRTCCOPPHandleInfo copp = new VoiceRTCCOPPHandleInfo();
            // The command fills in copp, which it takes through ref. Reply parses into it
            // directly, with no plugin or transporter involved.
            BaseACPHCommand command = new CMDGetVoiceRTCCOPPDevicePairInfo(ref copp);
            // One pair: RX ID 2, TX ID 0x10.
            Reply(command, 1, 2, 0x10);

            string text = copp.GetQACTUtilityFormat();
            Assert.Contains("DeviceID_TXRX", text);
            Assert.DoesNotContain("TopologyID", text);
            XElement node;
            copp.GetXMLFormat(out node);
            // The XML marks the entry as not a topology, matching the text label that names device
            // IDs.
            Assert.Equal("false", node.Element("ACTIVE_DEVICE").Attribute("Is_Topology").Value);
        }
    }
}
